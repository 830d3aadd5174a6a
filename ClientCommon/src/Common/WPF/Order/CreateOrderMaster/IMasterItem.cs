using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    /// <summary>
    /// One wizard page: its state flags, its error messages and the order of the elements it edits.
    /// </summary>
    public interface IMasterItem : IErrorPage
    {
        bool IsActive { set; get; }
        bool IsSelected { set; get; }
        bool IsFinished { set; get; }

        string Title { get; set; }

        /// <summary>
        /// Ordered names of the elements the user moves through while editing the page.
        /// </summary>
        LinkedList<string> EditingCourse { get; set; }
        /// <summary>
        /// Node of EditingCourse being edited now; moving to the next element follows its Next
        /// link.
        /// </summary>
        LinkedListNode<string> CurrentEditingElement { get; set; }

        /// <summary>
        /// Начать редактирование
        /// </summary>
        void StartEditing();

        /// <summary>
        /// Declared here so pages can be released through the interface without being cast to
        /// IDisposable.
        /// </summary>
        void Dispose();

        /// <summary>
        /// загружает данные
        /// </summary>
        void RefreshData();

        /// <summary>
        /// если свойства существует, то pageType = true, и вызывает событие к сопутствующему компоненту
        /// </summary>
        bool SetEnabledBeforeProperty(string propertyName);

        /// <summary>
        /// Событие меняющее состояние элемента, "Активного по умолчанию" и "Выбранного"
        /// </summary>
        event Action<string> StateChanged;

        /// <summary>
        /// Событие вызываемое при отдельном логическом изменении
        /// </summary>
        event Action<string> ElementChanged;
    }
}
