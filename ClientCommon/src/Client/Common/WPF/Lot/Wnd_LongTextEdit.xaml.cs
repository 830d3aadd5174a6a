/*
 * A modal dialog for editing one block of text. The text is preset through the string constructor
 * and read back through Text. Save closes it with DialogResult true and Cancel with false, which
 * callers use to decide whether to keep the text.
 */
using System.Windows;

namespace Velvotra.Client.Common.WPF.Lot
{
    /// <summary>
    /// Interaction logic for Wnd_LongTextEdit.xaml
    /// </summary>
    public partial class Wnd_LongTextEdit
    {
        public Wnd_LongTextEdit()
        {
            InitializeComponent();
        }

        public Wnd_LongTextEdit(string text) : this()
        {
            tb_main.Text = text;
        }

        public string Text
        {
            get { return tb_main.Text; }
            set { tb_main.Text = value; }
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e) {
			DialogResult = true;
			Close();
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e) {
			DialogResult = false;
			Close();
        }
    }
}
