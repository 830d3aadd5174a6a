using System;
using System.Data;

namespace Velvotra.Common
{
    /// <summary>
    /// Строка справочника, которую обработчик добавляет, правит или удаляет, и итог действия.
    /// </summary>
    public class DirectoryListEventArgs : EventArgs
    {
        public DataRow Row { get; set; }

        public bool Success { get; set; }

        /// <summary>Строка не выбрана.</summary>
        public bool IsNull
        {
            get { return Row == null; }
        }
    }
}
