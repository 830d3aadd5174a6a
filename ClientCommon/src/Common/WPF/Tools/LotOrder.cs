/*
 * Models a lot inside an Order, priced in percent, holding PositionOrder positions and a tri-state
 * selection. Deletion is soft: removing an item sets its IsDeleted flag, and counts and sums skip
 * deleted items. Selecting the lot pushes the state down to the positions through SetSelected.
 * Deselecting it clears the parent order's flag through RestSelection. Position changes re-raise
 * this lot's OnChanged through the handlers attached in AddPosition.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Цена задается в процентах
    /// </summary>
    public class LotOrder : BaseObjForCollection, IHaveParent
    {
        private bool _isDeleted;
        private bool _isSelected;
        public LotOrder()
        {
            ParentOrder = null;
            Target = null;
            IsDeleted = false;
            Positions = new ObservableCollection<PositionOrder>();
        }
        public override string GetName()
        {
            //  по умолчанию лот может не иметь наименования, выводим его номер
            return string.Format("Лот:{0} \"{1}\"", Number, Name);
        }
        public string Name { get; set; }
        public int Number { get; set; }
        public decimal? Summ { get; set; }
        public ObservableCollection<PositionOrder> Positions { get; set; }

		/// <summary>
		/// Deleted positions are left out of both the count and the sum.
		/// </summary>
		public int PosCount { get { return Positions.Where(position => !position.IsDeleted).Count(); } }
        public decimal PosSumm { get { return Positions.Where(position => !position.IsDeleted).Sum(position => position.Summ); } }
        public int ParentID { get; set; }
        public Order ParentOrder { get; set; }
        public LotComp Target { get; set; }
        public bool IsChanged
        {
            get
            {
                // The lot counts as changed once any of its positions is soft-deleted.
                return Positions.Any(position=>position.IsDeleted);
            }
        }
 
        /// <summary>
        /// Удаленный лот
        /// </summary>
        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                if (value != _isDeleted)
                {
                    _isDeleted = value;
                    // Deleting cascades to every position and clears the selection flag directly,
                    // without changing the positions' selection or notifying the parent order.
                    // Setting the flag back to false does not restore the positions.
                    if (_isDeleted == true)
                    {
                        foreach (PositionOrder pos in Positions)
                        {
                            pos.IsDeleted = true;
                        }
                        _isSelected = false;
                    }
                    OnChanged(null, null);
                }
            }
        }
        public override bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    // Positions are updated before the parent is told. On deselection, the order's
                    // whole-order flag is cleared.
                    foreach (PositionOrder pos in Positions)
                    {
                        pos.SetSelected(value);
                    }
                    if (ParentOrder != null && value == false)
                    {
                        ParentOrder.RestSelection();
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
                // The count includes deleted positions. An empty lot gives false because the zero
                // check comes first; 2 of 3 positions selected gives null.
                var selectCount = Positions.Count(position => position.IsSelected); 

                if (selectCount == 0)
                {
                    return false;
                }
                if (selectCount == Positions.Count)
                {
                    return true;
                }
                return null;
            }
        }

        /// <summary>
        /// true если все позиции выделены
        /// </summary>
        public bool ShowSelectedAll
        {
            get
            {
                // All is true for an empty list, so an empty lot reports everything selected while
                // SelectedState is false.
                return Positions.All(pos => pos.IsSelected);
            }
        }

        /// <summary>
        /// Можно ли удалить
        /// </summary>
        public bool CanRemove
        {
            // Once any position is deleted, the lot can no longer be removed as a whole.
            get { return !IsDeleted &&!IsChanged; }
        }

        /// <summary>
        /// Добавление позиции к лоту
        /// </summary>
        /// <param name="pos">Добавляемая позиция</param>
        public void AddPosition(PositionOrder pos)
        {
            // No OnChanged is raised for the addition itself.
            pos.Changed += (sender, args) => { OnChanged(null, null); };
            pos.Parent = this;
            Positions.Add(pos);
        }

        /// <summary>
        /// Восстановление parent полей после клонирования
        /// </summary>
        public void Fix()
        {
            foreach (var pos in Positions)
            {
                pos.Parent = this;
            }
        }

        /// <summary>
        /// Удаление позиции из лота
        /// </summary>
        /// <param name="position">Удаляемая позиция</param>
        public void RemovePosition(PositionOrder position)
        {
            // The position stays in the list; only its flag changes.
            position.IsDeleted = true;
        }

        public override void AllPropertyChanged()
        {
            OnPropertyChanged("IsChanged");
            OnPropertyChanged("CanRemove");
            OnPropertyChanged("IsDeleted");
            OnPropertyChanged("IsSelected");
            OnPropertyChanged("SelectedState");
            OnPropertyChanged("ShowSelectedAll");
            OnPropertyChanged("PosSumm");
            OnPropertyChanged("LotsSumm");
            OnPropertyChanged("LotsCount");
        }

        public override void SelectAllItems(bool val)
        {
            foreach (PositionOrder position in Positions)
            {
                // This goes through each position's IsSelected property, whereas the lot's own
                // IsSelected setter uses PositionOrder.SetSelected.
                position.IsSelected = val;
            }
        }

        /// <summary>
        /// Меняет флаг выделения элемента при выделении родительского элемента
        /// </summary>
        public void SetSelected(bool val)
        {
            // Called from Order.IsSelected. It updates the positions and raises property
            // notifications, but it neither calls OnChanged nor reports back to the parent order.
            if(val != _isSelected)
            {
                foreach (PositionOrder pos in Positions)
                {
                    pos.SetSelected(val);
                }
                _isSelected = val;
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("SelectedState");
                OnPropertyChanged("SomeItemSelected");
            }
        }

        /// <summary>
        /// Меняет флаг выделения элемента при удалении дочернего элемента
        /// </summary>
        public void RestSelection()
        {
            // Acts only while selected. It clears the parent order first, then itself.
            if(_isSelected)
            {
                if(ParentOrder != null)
                {
                    ParentOrder.RestSelection();
                }
                _isSelected = false;
                OnChanged(null, null);
            }
        }
    }
}
