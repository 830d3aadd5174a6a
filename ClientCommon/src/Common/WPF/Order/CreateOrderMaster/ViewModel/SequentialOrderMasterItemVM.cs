using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Раздел мастера заявок с последовательным вводом: поля раздела (EditingCourse) становятся доступными
    /// по очереди. Для поля X раздел держит свойства XIsEnabled и, при необходимости, XIsDefault
    /// (поле считается заполненным); VisibilityTools.X скрывает поле, AllowEditTools.X запрещает его правку.
    /// </summary>
    public abstract class SequentialOrderMasterItemVM : BaseViewModel, IMasterItem
    {
        private FullOrderData _orderData;
        private bool _isActive;
        private bool _isSelected;
        private bool _isFinished;

        public event Action<string> StateChanged;

        public event Action<string> ElementChanged;

        protected SequentialOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries)
        {
            _orderData = orderData;
            OrderDictionaries = orderDictionaries;
            CreateOrderMasterItemAllowEditTools();
            CreateOrderMasterItemVisibilityTools();
        }

        public FullOrderData OrderData
        {
            get => _orderData;
            set
            {
                _orderData = value;
                OnPropertyChanged(nameof(OrderData));
            }
        }

        public FullOrderDictionaries OrderDictionaries { get; set; }

        public string Title { get; set; }

        public LinkedList<string> EditingCourse { get; set; } = new LinkedList<string>();

        public LinkedListNode<string> CurrentEditingElement { get; set; }

        public OrderMasterItemAllowEditTools AllowEditTools { get; set; }

        public OrderMasterItemVisibilityTools VisibilityTools { get; set; }

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Раздел пройден: мастер узнает об этом по событию StateChanged с заголовком раздела.
        /// </summary>
        public bool IsFinished
        {
            get => _isFinished;
            set
            {
                _isFinished = value;
                OnPropertyChanged(nameof(IsFinished));
                if (value)
                    StateChanged?.Invoke(Title);
            }
        }

        public abstract void CreateOrderMasterItemAllowEditTools();

        public abstract void CreateOrderMasterItemVisibilityTools();

        #region IErrorPage
        public virtual IEnumerable<ErrorMessage> ErrorMessagesList => Enumerable.Empty<ErrorMessage>();

        public virtual string PageErrorType => string.Empty;

        /// <summary>
        /// Тип, если среди ошибок страницы есть сообщение этого типа, иначе null.
        /// </summary>
        public MessageType? GetMessageType(MessageType type)
        {
            return ErrorMessagesList?.Any(x => x.Type == type) == true ? type : (MessageType?)null;
        }
        #endregion

        public virtual void StartEditing()
        {
        }

        public virtual void RefreshData()
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Значение поля изменилось. Поле раздела становится последним введенным; если оно заполнено
        /// (или isFilled), открывается следующее поле раздела.
        /// </summary>
        public void ElementValueChanged([CallerMemberName] string propertyName = null, bool isFilled = false)
        {
            OnPropertyChanged(propertyName);
            SetChangingMark(propertyName);

            var node = EditingCourse?.Find(propertyName);
            if (node == null)
                return;

            ElementChanged?.Invoke(propertyName);
            if (isFilled || IsElementFilled(propertyName))
                CalcEnabledByPropertyName(node.Next);
        }

        /// <summary>
        /// Открывает поле и следующие за ним, пока поля скрыты или уже заполнены; за последним полем
        /// раздел пройден.
        /// </summary>
        protected void CalcEnabledByPropertyName(LinkedListNode<string> node)
        {
            for (; node != null; node = node.Next)
            {
                CurrentEditingElement = node;
                SetIsEnabled(node.Value);
                if (GetIsVisiblePropertyValue(node.Value) != false && !IsElementFilled(node.Value))
                    return;
            }

            IsFinished = true;
        }

        /// <summary>
        /// Открывает поля раздела до указанного включительно. true - поля в разделе нет, раздел открыт весь.
        /// </summary>
        public bool SetEnabledBeforeProperty(string propertyName)
        {
            for (var node = EditingCourse?.First; node != null; node = node.Next)
            {
                CurrentEditingElement = node;
                SetIsEnabled(node.Value);
                if (node.Value == propertyName)
                    return false;
            }

            IsFinished = true;
            return true;
        }

        /// <summary>
        /// Отметка об изменении поля (подсветка связанных полей).
        /// </summary>
        protected virtual void SetChangingMark(string propertyName)
        {
        }

        protected PropertyInfo GetProperty(string propertyName)
        {
            return GetType().GetProperty(propertyName);
        }

        /// <summary>
        /// Видимость поля по VisibilityTools; null - видимость поля не задана.
        /// </summary>
        protected bool? GetIsVisiblePropertyValue(string propertyName)
        {
            return VisibilityTools?.GetType().GetProperty(propertyName)?.GetValue(VisibilityTools, null) as bool?;
        }

        private void SetIsEnabled(string element)
        {
            var allowEdit = AllowEditTools?.GetType().GetProperty(element)?.GetValue(AllowEditTools, null) as bool?;
            var property = GetProperty(element + "IsEnabled");
            if (property != null && property.CanWrite)
                property.SetValue(this, allowEdit ?? true, null);
        }

        /// <summary>
        /// Поле заполнено: XIsDefault == true либо значение задано (не null, не 0, не пустая строка или список).
        /// </summary>
        private bool IsElementFilled(string element)
        {
            if (GetProperty(element + "IsDefault")?.GetValue(this, null) as bool? == true)
                return true;

            var value = GetProperty(element)?.GetValue(this, null);
            switch (value)
            {
                case null:
                    return false;
                case string text:
                    return !string.IsNullOrEmpty(text);
                case int number:
                    return number != 0;
                case IEnumerable items:
                    return items.Cast<object>().Any();
                default:
                    return true;
            }
        }
    }
}
