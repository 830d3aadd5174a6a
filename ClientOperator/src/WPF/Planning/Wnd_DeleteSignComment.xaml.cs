/*
 * Collects a reason as free text: OK copies the text box into Comment and closes with DialogResult
 * true, while any other way of closing leaves Comment null.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Client.Common.WPF.Signs
{
    /// <summary>
    /// Ввод причины снятия подписи; причина в Comment после DialogResult == true
    /// </summary>
    public partial class Wnd_DeleteSignComment : DXWindow
    {
        public string Comment { get; private set; }

        public int CommentLength
        {
            // Length is counted after trimming, so blank input gives 0, and a null Comment gives 0
            // as well.
            get { return Comment?.Trim().Length ?? 0; }
        }

        public Wnd_DeleteSignComment()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Comment = tbComment.Text;
            DialogResult = true;
        }
    }
}
