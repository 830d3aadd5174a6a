// Written from its callers: the applications (candidate covers) of an electronic competition, types 317/318 (UC_Competitions).
using System;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Messages.Covers;

namespace Velvotra.Client.Operator.WPF.CompCovers
{
    /// <summary>
    /// Заявки участников торгов (GetCandidateCoversData), сохранение - SaveCandidateCoversData.
    /// </summary>
    public class Wnd_CandidateCoversOpenEComp : Window
    {
        private readonly CandidateCoversData _data;

        public Wnd_CandidateCoversOpenEComp(int competitionId, int competitionType)
        {
            Title = "Заявки участников (" + Enum.GetName(typeof(Constants.CompetitionType), competitionType) + ")";
            Width = 900;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _data = ServerProxyCommon.Instance.GetCandidateCoversData(competitionId);
            var grid = new DataGrid { ItemsSource = _data, AutoGenerateColumns = true, CanUserAddRows = false };
            var btnSave = new Button { Content = "Сохранить", Width = 100, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            btnSave.Click += btnSave_Click;
            var panel = new DockPanel();
            DockPanel.SetDock(btnSave, Dock.Bottom);
            panel.Children.Add(btnSave);
            panel.Children.Add(grid);
            Content = panel;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ServerProxyCommon.Instance.SaveCandidateCoversData(_data);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
