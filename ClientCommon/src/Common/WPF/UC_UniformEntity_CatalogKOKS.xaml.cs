using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для UC_UniformEntity_CatalogKOKS.xaml: позиции КОКС (UniformEntity_CatalogKOKS)
    /// заявки, закупки или позиции плана, с заказчиком
    /// </summary>
    public partial class UC_UniformEntity_CatalogKOKS : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Строки добавлены, удалены или изменены
        /// </summary>
        public event Action IsChanged;

        public bool AllowEdit { get; set; }

        private UniformEntity_CatalogKOKS.TypeEnum type;

        private List<UniformEntity_CatalogKOKS> _items;
        public List<UniformEntity_CatalogKOKS> Items => _items;

        public UniformEntity_CatalogKOKS[] ItemsNonDeleted => _items?.Where(x => !x.IsDeletedOrDetachedState()).ToArray();

        public CatalogKOKS[] CatalogKOKS { get; private set; }

        public List<MyItems> Customers { get; private set; }

        public UC_UniformEntity_CatalogKOKS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Список хранится по ссылке: добавление и удаление строк идут в список вызывающего.
        /// </summary>
        public void Initialize(bool allowEdit, UniformEntity_CatalogKOKS.TypeEnum type, List<UniformEntity_CatalogKOKS> catalogKOKS, List<MyItems> customers)
        {
            AllowEdit = allowEdit;
            this.type = type;
            _items = catalogKOKS;
            Customers = customers;
            if (CatalogKOKS == null)
                CatalogKOKS = ServerProxyCommon.Instance.GetCatalogKOKS(null, null);
            OnPropertyChanged(nameof(AllowEdit));
            OnPropertyChanged(nameof(CatalogKOKS));
            OnPropertyChanged(nameof(Customers));
            OnPropertyChanged(nameof(ItemsNonDeleted));
        }

        private void btnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            // единственный заказчик подставляется сразу
            var item = new UniformEntity_CatalogKOKS { Cust_Id = Customers?.Count == 1 ? Customers[0].Id : (int?)null };
            item.SetAddedStateAndGenerateId();
            _items.Add(item);
            OnPropertyChanged(nameof(ItemsNonDeleted));
            IsChanged?.Invoke();
        }

        private void btnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var item = dgCatalogKOKS.CurrentItem as UniformEntity_CatalogKOKS;
            if (item == null) return;
            item.SetDeletedOrDetachedState();
            OnPropertyChanged(nameof(ItemsNonDeleted));
            IsChanged?.Invoke();
        }

        private void dgCatalogKOKSView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            (e.Row as UniformEntity_CatalogKOKS)?.SetModify();
            IsChanged?.Invoke();
        }
    }
}
