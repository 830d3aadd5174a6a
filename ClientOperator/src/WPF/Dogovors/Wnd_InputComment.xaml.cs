// Written from its callers: the comment dialog with a caller's title.
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.CommonForms
{
    /// <summary>
    /// Ввод комментария; введённый текст в Comment после DialogResult == true.
    /// С AllowEdit = false только показывает заданный Comment.
    /// </summary>
    public partial class Wnd_InputComment : DXWindow
    {
        public Wnd_InputComment(string title)
        {
            InitializeComponent();
            Title = title;
        }

        public string Comment
        {
            get { return tbComment.Text; }
            set { tbComment.Text = value; }
        }

        public bool AllowEdit
        {
            get { return !tbComment.IsReadOnly; }
            set
            {
                tbComment.IsReadOnly = !value;
                btnOk.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
