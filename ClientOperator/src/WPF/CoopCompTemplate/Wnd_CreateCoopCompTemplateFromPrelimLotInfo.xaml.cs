/*
 * Window that fetches the preliminary need positions of one lot from the server proxy and exposes
 * them through a public property.
 */
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    public partial class Wnd_CreateCoopCompTemplateFromPrelimLotInfo : DXWindow
    {
        public List<PrelimNeedPosition> Positions { get; set; }

        public Wnd_CreateCoopCompTemplateFromPrelimLotInfo(int lotId)
        {
            // Filled before InitializeComponent, so the list is already set when the XAML-defined
            // content is built.
            Positions = Velvotra.Common.ServerProxyCommon.Instance.GetPrelimNeedPositionsFromLot(lotId);
            InitializeComponent();
        }
    }
}
