/*
 * Code-behind for a DevExpress window whose constructor only loads the layout defined in its XAML
 * through InitializeComponent.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.Form
{
    using DevExpress.Xpf.Core;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Окно вложенных документов
    /// </summary>
    public partial class Wnd_AttachedDocumentsDesigner : DXWindow
    {
        public Wnd_AttachedDocumentsDesigner()
        {
            this.InitializeComponent();
        }
    }
}
