using System.Data;
using System.Windows.Controls;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Реестр (содержимое вкладки реестра, RegisterDataClass.ContentControl): дополнительные данные -
    /// таблицы справочников для колонок-списков, по имени справочника
    /// </summary>
    public class UC_Register : UserControl
    {
        public DataSet AdditionalDataSet { get; set; }
    }
}
