// Written from its caller: the lookup box the UpdateFilter delegate is called by.
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Выпадающий список выбора из справочника
    /// </summary>
    public class UC_LookupComboBox : ComboBox
    {
    }
}
