/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace Velvotra.Common.WPF.AttachedDocuments.Control
{
    /// <summary>
    /// Список вложенных документов (DataContext - VmAttachedDocumentsDesigner)
    /// </summary>
    public partial class UC_AttachedDocumentsDesigner : UserControl
    {
        public UC_AttachedDocumentsDesigner()
        {
            InitializeComponent();
        }
    }
}
