/*
 * Carries the data of a cell click: the UserControl it came from, one FilterData and a list of
 * FilterData. The list starts empty, not null.
 */
using System;
using System.Collections.Generic;
using Velvotra.Messages;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools
{
    public class CellClickEventArgs : EventArgs
    {
        public UserControl Source { get; set; }
        public FilterData FilterData;
        public List<FilterData> ListFilterData { get; set; } = new List<FilterData> { };
    }
}
