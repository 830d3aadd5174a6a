/*
 * Code-behind for a DevExpress window whose constructor just loads the layout declared in its XAML
 * via InitializeComponent.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.Form
{
    using System.Windows;
    using DevExpress.Xpf.Core;

    /// <summary>
    /// Окно вложенных документов
    /// </summary>
    public partial class Wnd_AttachedDocumentsDesignerEdit : DXWindow
    {
        public Wnd_AttachedDocumentsDesignerEdit()
        {
            this.InitializeComponent();
        }
    }
}
