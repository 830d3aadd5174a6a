using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Сохранение справочников, для которых в первой версии нет операции

        /// <summary>
        /// Сохраняет изменения реестра лекарственных средств (строки GetDrugList с их состояниями)
        /// </summary>
        public void SaveDrugList(DataTable changes)
        {
            CallMethod("SaveDrugList", new object[] { changes });
        }

        /// <summary>
        /// Сохраняет изменения справочника параметров (строки GetParametersList с их состояниями)
        /// </summary>
        public void SaveParametersList(DataTable changes)
        {
            CallMethod("SaveParametersList", new object[] { changes });
        }

        #endregion
    }
}
