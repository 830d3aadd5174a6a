// Written from its caller UC_Certificates: the paging model of a list.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Velvotra.Common.WPF.Certificates
{
    /// <summary>
    /// Модель пейджинга: элементы текущей страницы берутся из PageElementsDelegate при его назначении.
    /// </summary>
    public class PageSelector<T> : INotifyPropertyChanged
    {
        private Func<IEnumerable<T>> _pageElementsDelegate;

        public int ItemsPerPage { get; set; }

        /// <summary>Номер текущей страницы, с 1</summary>
        public int CurrentPage { get; private set; } = 1;

        /// <summary>Всего элементов (сообщает сервер)</summary>
        public int ItemsCount { get; set; }

        public List<T> CurrentItems { get; private set; }

        public Func<IEnumerable<T>> PageElementsDelegate
        {
            get { return _pageElementsDelegate; }
            set
            {
                _pageElementsDelegate = value;
                CurrentItems = value == null ? null : value().ToList();
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentItems"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
