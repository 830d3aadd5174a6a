// Written from its callers (declared nowhere in the first commit): the documents a competition requires from its candidates (UC_Competitions,
// the order editor), shown in the first commit's CompetitionDocumentForm, which adds, edits (its card CompetitionRequiredDocEditForm) and
// deletes them and saves them by SaveCandidateCompetitionRequiredDocs; or those of a purchase template, which keeps them itself
// (Wnd_CoopCompTemplateEdit: the given list is edited, nothing is saved here).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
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
		private readonly Window _templateWindow;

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
			if (_form == null)
			{
				_templateWindow.Owner = Owner;
				return _templateWindow.ShowDialog();
			}
			using (_form)
				return _form.ShowDialog(OwnerHandle()) == System.Windows.Forms.DialogResult.OK;
		}

		private System.Windows.Forms.IWin32Window OwnerHandle()
		{
			return Owner == null ? null : new WindowHandle { Handle = new WindowInteropHelper(Owner).Handle };
		}

		private class WindowHandle : System.Windows.Forms.IWin32Window
		{
			public IntPtr Handle { get; set; }
		}

		private List<RequiredDocument> _requiredDocuments;
		private DataGrid _templateGrid;

		/// <summary>
		/// Требуемые документы шаблона закупки (вид торгов compType): правка переданного списка; результат - RequiredDocumentsWithChanges по OK.
		/// </summary>
		public Wnd_CompetitionRequiredDoc(int compType, List<RequiredDocument> requiredDocuments)
		{
			_requiredDocuments = requiredDocuments;
			_templateWindow = new Window { Title = "Требуемые документы", Width = 800, Height = 500, WindowStartupLocation = WindowStartupLocation.CenterScreen };
			_templateGrid = new DataGrid { ItemsSource = _requiredDocuments, AutoGenerateColumns = true, CanUserAddRows = false };
			var okButton = new Button { Content = "OK", Width = 100, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
			okButton.Click += (s, e) => _templateWindow.DialogResult = true;
			var panel = new DockPanel();
			DockPanel.SetDock(okButton, Dock.Bottom);
			panel.Children.Add(okButton);
			panel.Children.Add(_templateGrid);
			_templateWindow.Content = panel;
		}

		/// <summary>Правка разрешена (шаблон)</summary>
		public bool AllowEdit
		{
			get { return _templateGrid?.IsReadOnly == false; }
			set { if (_templateGrid != null) _templateGrid.IsReadOnly = !value; }
		}

		/// <summary>Список документов шаблона с правками</summary>
		public List<RequiredDocument> RequiredDocumentsWithChanges => _requiredDocuments;
	}
}
