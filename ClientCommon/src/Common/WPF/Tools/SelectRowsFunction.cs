using System.Collections.Generic;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Набор условий отбора строк грида (ресурс разметки реестра)
    /// </summary>
    public class SelectRowsFunction : List<SelectRow>
    {
    }
}
