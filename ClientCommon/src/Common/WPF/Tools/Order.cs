/*
 * Models an order of LotOrder lots with a tri-state selection and soft deletion, exposing computed
 * counts, sums and flags to bindings. Lots enter through AddLot, which sets ParentOrder and
 * subscribes to the lot's Changed event, so lot changes re-raise this order's OnChanged. Selecting
 * the order pushes the state to its lots through LotOrder.SetSelected, and a lot being deselected
 * calls RestSelection here to clear the whole-order flag. After cloning, Fix must run to point
 * lots and positions back at their new parents. TargetCompetition links the order to a
 * competition.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Tools
{
    public class Order : BaseObjForCollection
    {
        private bool _isDeleted;
        private bool _isSelected;

        public Order()
        {
            TargetCompetition = null;
            IsDeleted = false;
            Lots = new ObservableCollection<LotOrder>();
        }

        public override string GetName()
        {
            return string.Format("Заявка:{0} \"{1}\"", OrderNumber, Name);
        }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string TargetCompetitionNumber
        {
            get
            {
                // Returns an empty string rather than null when no competition is linked.
                return TargetCompetition == null ? string.Empty : TargetCompetition.CompCode;
            }
        }
        public override string ToString()
        {
            return string.Format("Заявка: {0}", Name);
        }
        public ObservableCollection<LotOrder> Lots { get; set; }
        /// <summary>
        /// Deleted lots are left out of the count and of the sum below.
        /// </summary>
        public int LotsCount { get { return Lots.Where(lot=>!lot.IsDeleted).Count(); } }
        public decimal? LotsSumm { get { return 
                                               Lots.Where(lot => !lot.IsDeleted).Sum(lot=>
                                               {
                                                   // A lot with no sum adds 0, so lots of 100, null and
                                                   // a deleted 50 give 100.
                                                   if (lot.Summ == null)
                                                   {
                                                       return 0;
                                                   }
                                                   return lot.Summ.Value;
                                               }); } }
        public string OrderNumber { get; set; }
        public string CustName { get; set; }
        public Competition TargetCompetition { get; set; }

        /// <summary>
        /// Есть ли в заявке измененные или удаленные лоты?
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // True once any lot is deleted or has deleted positions.
                return Lots.Any(lot => lot.IsChanged||lot.IsDeleted);
            }
        }

        /// <summary>
        /// Удаленная заявка
        /// </summary>
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (value != _isDeleted)
                {
                    _isDeleted = value;
                    // Deleting cascades through each lot to its positions and clears the selection
                    // flag directly. Setting the flag back to false does not undelete the lots.
                    if (_isDeleted == true)
                    {
                        foreach (LotOrder lot in Lots)
                        {
                            lot.IsDeleted = true;
                        }
                        _isSelected = false;
                    }
                    OnChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Выбрана ли вся заявка?
        /// </summary>
        public override bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (value != _isSelected)
                {
                    // Lots are updated through SetSelected, which does not call back into
                    // RestSelection while this setter runs.
                    foreach (LotOrder lot in Lots)
                    {
                        lot.SetSelected(value);
                    }
                    _isSelected = value;
                    OnChanged(null, null);
                }
            }
        }
        public override bool? SelectedState
        {
            get
            {
                var selectCount = 0;
                foreach (var lot in Lots)
                {
                    if (lot.IsSelected)
                    {
                        selectCount++;
                    }
                    else
                    {
                        // An unselected lot with some or all of its positions selected makes the
                        // order partial at once.
                        if (lot.SelectedState != false)
                        {
                            return null;
                        }
                    }
                }
                // Otherwise, all lots selected gives true, none gives false and a mix gives null.
                // An empty order gives true, because 0 equals the lot count before the zero check
                // is reached; an empty LotOrder gives false.
                return selectCount == Lots.Count ? true : selectCount == 0 ? (bool?)false : null;
            }
        }

        /// <summary>
        /// true если все лоты выделены
        /// </summary>
        public bool ShowSelectedAll
        {
            get
            {
                // True for an order with no lots.
                return Lots.All(lot => lot.IsSelected);
            }
        }

        /// <summary>
        /// Можно ли удалить
        /// </summary>
        public bool CanRemove
        {
            // Removable only while the order is not deleted and no lot is deleted or has deleted
            // positions.
            get { return !IsDeleted&&!IsChanged; }
        }

        /// <summary>
        /// Добавление лота в заявку
        /// </summary>
        /// <param name="lot">Добавляемый лот</param>
        public void AddLot(LotOrder lot)
        {
            // This subscription lets changes in lots and their positions reach this order.
            lot.Changed += (sender, args) => { OnChanged(null, null); };
            lot.ParentOrder = this;
            Lots.Add(lot);
        }

        /// <summary>
        /// Восстановление свойства parent объектов после клонирования
        /// </summary>
        public void Fix()
        {
            foreach (var lot in Lots)
            {
                lot.ParentOrder = this;
                // Each lot also rebinds its positions' Parent.
                lot.Fix();
            }
        }

        /// <summary>
        /// Удаление лота из заявки
        /// </summary>
        /// <param name="lot">Удаляемый лот</param>
        public void RemoveLot(LotOrder lot)
        {
            // The lot stays in Lots; from now on LotsCount and LotsSumm skip it.
            lot.IsDeleted = true;
        }

        /// <summary>
        /// Меняет флаг выделения элемента при удалении дочернего элемента
        /// </summary>
        public void RestSelection()
        {
            // Clears the flag only when it is set, so repeated calls from several lots raise one
            // notification.
            if (_isSelected)
            {
                _isSelected = false;
                OnChanged(null, null);
            }
            
        }

        public override void AllPropertyChanged()
        {
            // Refreshes the derived values after the lots or the target competition change.
            OnPropertyChanged("TargetCompetitionNumber");
            OnPropertyChanged("CanRemove");
            OnPropertyChanged("IsChanged");
            OnPropertyChanged("IsSelected");
            OnPropertyChanged("SelectedState");
            OnPropertyChanged("ShowSelectedAll");
            OnPropertyChanged("IsDeleted");
        }

        public override void SelectAllItems(bool val)
        {
            foreach (LotOrder lot in Lots)
            {
                // Uses each lot's IsSelected setter, so deselecting a lot also clears this order's
                // flag through RestSelection.
                lot.IsSelected = val;
            }
        }
    }
}
