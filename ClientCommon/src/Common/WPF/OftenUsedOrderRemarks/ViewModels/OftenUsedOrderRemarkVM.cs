using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using System;
using System.Windows.Input;

namespace Velvotra.Common.WPF.OftenUsedOrderRemarks.ViewModels
{
    /// <summary>
    /// Вьюмодель часто используемого замечания
    /// </summary>
    public class OftenUsedOrderRemarkVM : BaseViewModel
    {
        /// <summary>
        /// Редактируемое замечание
        /// </summary>
        private OftenUsedOrderRemark _source;

        /// <summary>
        /// Ссылка на оригинал внесённых изменений
        /// </summary>
        private OftenUsedOrderRemark _originSource;

        /// <summary>
        /// Комманда применения изменений
        /// </summary>
        public ICommand ApplyCommand { get; }

        /// <summary>
        /// Комманда закрытия формы
        /// </summary>
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Делегат применения изменений
        /// </summary>
        public Action ApplyAction { get; set; }

        /// <summary>
        /// Делегат закрытия формы
        /// </summary>
        public Action CloseAction { get; set; }

        public OrderRemarksDirectories Directories { get; set; }

        public OftenUsedOrderRemark Source
        {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged(nameof(Source));
            }
        }

        public OftenUsedOrderRemarkVM(OftenUsedOrderRemark source, OrderRemarksDirectories directories)
        {
            ApplyCommand = new RelayCommand(x => { Apply(); });
            CloseCommand = new RelayCommand(x => { Close(); });
            Source = source;
            Directories = directories;
        }

        /// <summary>
        /// Создать копию для проведения изменений
        /// </summary>
        public void CreateCopy()
        {
            _originSource = Source;
            Source = Source?.GetCopy();
        }

        /// <summary>
        /// Закрытие формы редактирования: правки копии отбрасываются
        /// </summary>
        private void Close()
        {
            Source = _originSource;
            CloseAction?.Invoke();
        }

        /// <summary>
        /// Применить изменения копии к оригиналу
        /// </summary>
        private void Apply()
        {
            _originSource.CommitChanges(Source);
            Source = _originSource;
            ApplyAction?.Invoke();
        }
    }
}
