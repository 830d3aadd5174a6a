using System;

// Общий интерфейс для ViewModel окна вложений с признаками изменения данных
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Общий интерфейс для ViewModel окна вложений с признаками выполнения операций
    /// </summary>
    internal interface IVmAttachedDocumentsCommon {
        /// <summary>
        /// Статус выполняемой операции
        /// </summary>
        String Status {
            // Text of the running operation, shown to the user while IsExecute is true.
            get;
        }
        /// <summary>
        /// Признак выполнения операций
        /// </summary>
        bool IsExecute {
            // True while an operation runs; commands are expected to stay disabled meanwhile.
            get;
        }
        /// <summary>
        /// Данные только для чтения
        /// </summary>
        bool IsReadOnly {
            get;
        }
    }
}
