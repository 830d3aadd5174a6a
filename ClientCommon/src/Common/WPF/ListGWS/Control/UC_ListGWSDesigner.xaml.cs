/*
 * Two WPF user controls whose constructors only build the content defined in their XAML markup, so
 * their look and behavior come from that markup.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.ListGWS.Control
{
    /// <summary>
    /// Interaction logic for UC_ListGWSDesigner.xaml
    /// </summary>
    public partial class UC_ListGWSDesigner : UserControl
    {
        public UC_ListGWSDesigner()
        {
            InitializeComponent();
        }
    }

    public partial class UC_ListGWSDesignerEdit : UserControl
    {


        public UC_ListGWSDesignerEdit()
        {
            // Named markup elements stay null until this call builds the visual tree, so any later
            // setup code must come after it.
            InitializeComponent();
        }
    }
}
