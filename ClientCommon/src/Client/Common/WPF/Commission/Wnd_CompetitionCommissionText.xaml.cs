/*
 * Shows the text passed in, and optionally a title, in the tb_main box. The caller gets the edited
 * text back through the Text property, and DialogResult tells whether Save or Cancel closed the
 * window.
 */
using System.Windows;

namespace Velvotra.Client.Common.WPF.Commission
{
    public partial class Wnd_CompetitionCommissionText
    {
        public Wnd_CompetitionCommissionText()
        {
            InitializeComponent();
        }

        public Wnd_CompetitionCommissionText(string text)
            : this()
        {
            tb_main.Text = text;
        }

        public Wnd_CompetitionCommissionText(string text,string title)
            : this()
        {
            tb_main.Text = text;
            this.Title = title;
        }

        public string Text
        {
            get { return tb_main.Text; }
            set { tb_main.Text = value; }
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns this value to the caller. WPF throws if DialogResult is set on a
            // window that was not opened with ShowDialog.
            DialogResult = true;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }
    }
}
