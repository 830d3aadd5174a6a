/*
 * Code-behind that only loads the XAML layout through InitializeComponent; all behaviour comes
 * from the bound DataContext.
 */
using System.Windows.Controls;

namespace Velvotra.Common.WPF.AttachedDocuments.Control
{
    /// <summary>
    /// Редактор вложенного документа (DataContext - VmAttachedDocumentsDesignerEdit)
    /// </summary>
    public partial class UC_AttachedDocumentsDesignerEdit : UserControl
    {
        public UC_AttachedDocumentsDesignerEdit()
        {
            InitializeComponent();
        }
    }
}
