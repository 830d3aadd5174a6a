/*
 * A user control whose code-behind does nothing beyond loading its markup through
 * InitializeComponent in the constructor.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Messages.Entities;
using System.Windows.Threading;

#nullable disable
namespace Velvotra.Common.WPF.CustomerAgreements.Performers.Control
{
    public partial class UC_PerformersDesigner : UserControl
    {
        public UC_PerformersDesigner()
        {
            InitializeComponent();
        }
    }
}
