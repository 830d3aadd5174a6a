using DevExpress.Xpf.Grid.LookUp;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Выпадающий выбор в заголовке панели фильтров реестра
    /// </summary>
    public class LookUpEditCommonEventSelect : LookUpEdit
    {
    }
}
