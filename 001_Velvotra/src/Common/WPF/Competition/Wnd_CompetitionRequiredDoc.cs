// Written from its callers (declared nowhere in the first commit): the documents a competition requires from its candidates (UC_Competitions).
using System;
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
	}
}
