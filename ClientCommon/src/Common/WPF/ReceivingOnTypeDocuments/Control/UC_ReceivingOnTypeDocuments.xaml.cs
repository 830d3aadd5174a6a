// Written from the window that hosts it: the view of VmReceivingOnTypeDocuments.
using System.Windows.Controls;

namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.Control
{
    /// <summary>
    /// Тип документов, папка сохранения и ход получения (DataContext - VmReceivingOnTypeDocuments)
    /// </summary>
    public partial class UC_ReceivingOnTypeDocuments : UserControl
    {
        public UC_ReceivingOnTypeDocuments()
        {
            InitializeComponent();
        }
    }
}
