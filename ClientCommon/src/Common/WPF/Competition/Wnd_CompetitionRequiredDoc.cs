// Written from its callers: the documents a competition requires from its candidates (UC_Competitions,
// the order editor), shown in CompetitionDocumentForm, which adds, edits (its card CompetitionRequiredDocEditForm) and
// deletes them and saves them by SaveCandidateCompetitionRequiredDocs; or those of a purchase template, which keeps them itself
// (Wnd_CoopCompTemplateEdit: the given list is edited in the same form, nothing is saved here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using Velvotra.Common.CandidateToCompetitionDocuments;
using Velvotra.Messages.CandidateDocuments;

namespace Velvotra.Common.WPF.Competition
{
	/// <summary>
	/// Требуемые документы торгов (GetCandidateCompetitionRequiredDocs) в форме CompetitionDocumentForm; при allowEdit - добавление, правка,
	/// удаление и сохранение (SaveCandidateCompetitionRequiredDocs).
	/// </summary>
	public class Wnd_CompetitionRequiredDoc
	{
		private readonly CompetitionDocumentForm _form;
		private readonly RequiredDocumentsData _templateData;

		public Wnd_CompetitionRequiredDoc(int competitionId, Constants.EntityType entityType, bool allowEdit)
		{
			_form = new CompetitionDocumentForm(competitionId, allowEdit);
		}

		/// <summary>Окно-владелец (WPF)</summary>
		public Window Owner { get; set; }

		public void Show()
		{
			_form.Show(OwnerHandle());
		}

		public bool? ShowDialog()
		{
			using (var form = _form ?? new CompetitionDocumentForm(_templateData, AllowEdit))
				return form.ShowDialog(OwnerHandle()) == System.Windows.Forms.DialogResult.OK;
		}

		private System.Windows.Forms.IWin32Window OwnerHandle()
		{
			return Owner == null ? null : new WindowHandle { Handle = new WindowInteropHelper(Owner).Handle };
		}

		private class WindowHandle : System.Windows.Forms.IWin32Window
		{
			public IntPtr Handle { get; set; }
		}

		/// <summary>
		/// Требуемые документы шаблона закупки (вид торгов compType, типы документов - GetCandidateDocumentsTypes): правка переданного
		/// списка; результат - RequiredDocumentsWithChanges по OK.
		/// </summary>
		public Wnd_CompetitionRequiredDoc(int compType, List<RequiredDocument> requiredDocuments)
		{
			_templateData = new RequiredDocumentsData(0, compType, ServerProxyCommon.Instance.GetCandidateDocumentsTypes().Types.ToArray(), null, requiredDocuments.ToArray());
		}

		/// <summary>Правка разрешена (шаблон)</summary>
		public bool AllowEdit { get; set; }

		/// <summary>Список документов шаблона с правками, удалённые (SetDeleted) в нём с их состоянием</summary>
		public List<RequiredDocument> RequiredDocumentsWithChanges => _templateData.RequiredDocuments.Union(_templateData.GetChangedDocuments()).ToList();
	}
}
