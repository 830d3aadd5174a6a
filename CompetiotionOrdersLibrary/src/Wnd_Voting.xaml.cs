/*
 * Wraps the ucVoting control in a dialog window whose result comes from the control, and asks
 * about saving when it is closed while edits are allowed and unconfirmed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace CompetiotionOrdersLibrary {
    /// <summary>
    /// Interaction logic for Wnd_Voting.xaml
    /// </summary>
    public partial class Wnd_Voting : DXWindow {
        public Wnd_Voting() {
            InitializeComponent();

            ucVoting.ParentWindowClose += OnUCVotingOnParentWindowClose;
        }

        private void OnUCVotingOnParentWindowClose(object sender, EventArgs args) {
            // Copied before Close so a true result from the control also skips the save prompt in
            // the Closing handler.
            DialogResult = ucVoting.DialogResult;
            Close();
        }

        private void wndVotings_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (ucVoting.AllowEdit && DialogResult != true) {
                MessageBoxResult result = DXMessageBox.Show("Сохранить внесённые изменения?", "Голосование", MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);
                // No falls through with e.Cancel left false, so the window closes without saving.
                if (result == MessageBoxResult.Cancel) {
                    e.Cancel = true;
                    return;
                }
                else if (result == MessageBoxResult.Yes) {
                    // After a successful save the close proceeds; a failed save keeps the window open.
                    ucVoting.SaveData();
                    e.Cancel = ucVoting.DialogResult != true;
                }
            }
        }
    }
}
