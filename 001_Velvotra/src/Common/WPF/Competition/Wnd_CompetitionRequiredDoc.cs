// Written from its callers (declared nowhere in the first commit): the documents a competition requires from its candidates (UC_Competitions),
// or those of a purchase template, which keeps them itself (Wnd_CoopCompTemplateEdit: the given list is edited, nothing is saved here).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages.CandidateDocuments;

namespace Velvotra.Common.WPF.Competition
{
	/// <summary>
	/// Требуемые документы торгов (GetCandidateCompetitionRequiredDocs); при allowEdit - правка и сохранение (SaveCandidateCompetitionRequiredDocs).
	/// </summary>
	public class Wnd_CompetitionRequiredDoc : Window
	{
		private readonly int _competitionId;
		private RequiredDocumentsData _data;

		public Wnd_CompetitionRequiredDoc(int competitionId, Constants.EntityType entityType, bool allowEdit)
		{
			_competitionId = competitionId;
			Title = "Требуемые документы";
			Width = 800;
			Height = 500;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			_data = ServerProxyCommon.Instance.GetCandidateCompetitionRequiredDocs(competitionId);
			var grid = new DataGrid { ItemsSource = _data.RequiredDocuments, AutoGenerateColumns = true, IsReadOnly = !allowEdit, CanUserAddRows = false };
			var saveButton = new Button { Content = "Сохранить", Width = 100, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, IsEnabled = allowEdit };
			saveButton.Click += (s, e) =>
			{
				try
				{
					_data = ServerProxyCommon.Instance.SaveCandidateCompetitionRequiredDocs(_competitionId, _data);
					Close();
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			};
			var panel = new DockPanel();
			DockPanel.SetDock(saveButton, Dock.Bottom);
			panel.Children.Add(saveButton);
			panel.Children.Add(grid);
			Content = panel;
		}

		private List<RequiredDocument> _requiredDocuments;
		private DataGrid _templateGrid;

		/// <summary>
		/// Требуемые документы шаблона закупки (вид торгов compType): правка переданного списка; результат - RequiredDocumentsWithChanges по OK.
		/// </summary>
		public Wnd_CompetitionRequiredDoc(int compType, List<RequiredDocument> requiredDocuments)
		{
			_requiredDocuments = requiredDocuments;
			Title = "Требуемые документы";
			Width = 800;
			Height = 500;
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			_templateGrid = new DataGrid { ItemsSource = _requiredDocuments, AutoGenerateColumns = true, CanUserAddRows = false };
			var okButton = new Button { Content = "OK", Width = 100, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
			okButton.Click += (s, e) => DialogResult = true;
			var panel = new DockPanel();
			DockPanel.SetDock(okButton, Dock.Bottom);
			panel.Children.Add(okButton);
			panel.Children.Add(_templateGrid);
			Content = panel;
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
