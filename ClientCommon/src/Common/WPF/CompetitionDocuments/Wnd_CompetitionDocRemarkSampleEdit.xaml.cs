/*
 * A dialog that edits the header and text of one remark sample, working on the object passed in by
 * the caller, and saves it to the server only after the user confirms. It reports the outcome
 * through DialogResult, which the caller uses to decide whether to reload its sample list.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Messages.CompetitionDocuments;

namespace Velvotra.Common.WPF.CompetitionDocuments
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionDocRemarkSampleEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionDocRemarkSampleEdit
    {
        private CompetitionDocRemarkSample _workingEnt;

        public Wnd_CompetitionDocRemarkSampleEdit(CompetitionDocRemarkSample sample)
        {
            _workingEnt = sample;
            InitializeComponent();

            // The boxes are filled after InitializeComponent, because the controls exist only from
            // then.
            headerTextBox.Text = _workingEnt.RemarkHeader;
            sampleBodyTextBox.Text = _workingEnt.RemarkText;
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(this, "Сохранить изменения шаблона?", "Редактирование шаблона замечаний к документам по торгам", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
            {
                // Fields are copied only on a confirmed save, so Cancel leaves the passed object
                // untouched.
                _workingEnt.RemarkHeader = headerTextBox.Text;
                _workingEnt.RemarkText = sampleBodyTextBox.Text;
                // An ID of 0 is written as a new sample; any other ID is sent as an edit.
                if (_workingEnt.ID == 0)
                    ServerProxyCommon.Instance.WriteRemarkSample(_workingEnt);
                else
                    ServerProxyCommon.Instance.EditRemarkSample(_workingEnt);

                DialogResult = true;
                this.Close();
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
