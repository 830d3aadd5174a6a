/*
 * Models a lot inside a competition, priced in rubles, holding PositionComp positions, auction
 * parameters and lists of preference and constraint ids. Positions enter through AddPosition or
 * InsertPosition. These set the position's Parent and subscribe to its Changed event, so position
 * changes re-raise this lot's OnChanged. The owning Competition does the same for the lot. Fix
 * rebinds positions after cloning, and AllPropertyChanged refreshes the values computed from
 * positions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Цена задается в рублях
    /// </summary>
    public class LotComp : BaseObjForCollection, IHaveParent
    {
        private bool _isNew;
        public LotComp()
        {
            IsNew = false;
            Source = null;
            ParentComp = null;
            Positions = new ObservableCollection<PositionComp>();
            // Both id lists start as a single 0 and keep it until a non-empty string is passed to
            // SetPreferenceIds or SetConstraintIds.
            PreferenceId = new int[]{0};
            ConstraintId = new int[]{0} ;
        }
        public override string GetName()
        {
            return string.Format("Лот:{0} \"{1}\"", Number, Name);
        }
        public string Name { get; set; }
        public int Number { get; set; }
        public decimal? Summ { get; set; }
        public ObservableCollection<PositionComp> Positions { get; set; }
        public int PosCount
        {
            get { return Positions.Count; }
        }
        public decimal Step { get; set; }
        public decimal PosSumm
        {
            // Sums every position in the list; unlike LotOrder, there is no deleted flag to skip.
            get { return Positions.Sum(position => position.Summ); }
        }
        public decimal MaxStep { get; set; }
        public decimal MinStep { get; set; }
        public int[] PreferenceId { get; set; }
        public int[] ConstraintId { get; set; }
        public string PreferenceText { get; set; }
        public string ConstraintText { get; set; }
        public int? OKDPId { get; set; }
        public int? CustomerId { get; set; }
        public int LotStatus { get; set; }
        public int ParentID { get; set; }
        /// <summary>
        /// The order lot this lot was built from, if any; LotOrder.Target holds the link in the
        /// other direction.
        /// </summary>
        public LotOrder Source { get; set; }
        public Competition ParentComp { get; set; }

        /// <summary>
        /// Количество шагов аукциона (от 4 до 9) 
        /// </summary>
        public Int32 StepsCount { get;  set; }

        /// <summary>
        /// Начальная/минимальная цена (только для аукциона) 
        /// </summary>
        public Decimal? StartPrice { get;  set; }

        /// <summary>
        /// Продолжительность 1 этапа подачи ценовых предложений, минут 
        /// </summary>
        public Int32? Period { get;  set; }

        /// <summary>
        /// Процент снижения цены после окончания каждого следующего этапа 
        /// </summary>
        public Decimal PriceCut { get;  set; }

        public bool IsChanged
        {
            get
            {
                // Only new positions count here, not positions flagged IsChanged.
                return Positions.Any(position => position.IsNew);
            }
        }
        public bool IsNew
        {
            get { return _isNew; }
            set
            {
                // OnChanged is raised only on a real change, so assigning the same value again
                // raises nothing.
                if (value != _isNew)
                {
                    _isNew = value;
                    OnChanged(null, null);
                }
            }
        }

        /// <summary>
        /// Добавление позиции в лот
        /// </summary>
        /// <param name="position">Добавляемая позиция</param>
        public void AddPosition(PositionComp position)
        {
            // Unlike InsertPosition, this marks the added position neither new nor changed.
            Positions.Add(position);
            position.Changed += (sender, args) => { OnChanged(null, null); };
            position.Parent = this;
            OnChanged(null, null);
        }

        /// <summary>
        /// Востановление ссылок после клонирования
        /// </summary>
        public void Fix()
        {
            foreach (var position in Positions)
            {
                // Only positions are rebound here; Competition.Fix restores this lot's ParentComp.
                position.Parent = this;
            }
        }

        /// <summary>
        /// Вставка позиции в указанное место лота
        /// </summary>
        /// <param name="index">Вставляемый индекс</param>
        /// <param name="position">Вставляемая позиция</param>
        public void InsertPosition(int index, PositionComp position)
        {
            Positions.Insert(index, position);
            position.Changed += (sender, args) => { OnChanged(null, null); };
            position.Parent = this;
            // An inserted position is marked both new and changed, which makes this lot's
            // IsChanged true. Unlike AddPosition and RemovePosition, no OnChanged call is made
            // here.
            position.IsNew = true;
            position.IsChanged = true;
        }

        /// <summary>
        /// Удаление позиции из лота
        /// </summary>
        /// <param name="position">Удаляемая позиция</param>
        public void RemovePosition(PositionComp position)
        {
            Positions.Remove(position);
            OnChanged(null, null);
        }

        public override void AllPropertyChanged()
        {
            OnPropertyChanged("IsChanged");
            OnPropertyChanged("IsNew");
            OnPropertyChanged("CanRemove");
            OnPropertyChanged("PosSumm");
            OnPropertyChanged("IsPosSummEqualSumm"); 
        }

        public bool IsPosSummEqualSumm
        {
            get
            {
                // Nullable Equals is false when Summ is null and otherwise compares the numbers.
                // Summ 150 with positions of 100 and 50 gives true, and 150.00 equals 150.
                return Summ.Equals(PosSumm);
            }
        }

        /// <summary>
        /// Лекарственный товар для комисии по закупкам
        /// </summary>
        public bool DrugPurchase { get; set; }

        /// <summary>
        /// Медицинское изделие для комиссии по закупкам
        /// </summary>
        public bool MedicalProduct { get; set; }


        public void SetPreferenceIds(string preferenceIds)
        {
            // A null or empty string keeps the current ids.
            if (!String.IsNullOrEmpty(preferenceIds))
            {
                // Empty entries are dropped, so "3,,7" gives {3, 7}. Convert.ToInt32 throws
                // FormatException on a non-numeric entry; the array is assigned only after every
                // entry converts, so the old ids survive that failure.
                var ids = preferenceIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                PreferenceId = ids.Select(id=>Convert.ToInt32(id)).ToArray();
            }            
        }

        public void SetConstraintIds(string constraintIds)
        {
            if (!String.IsNullOrEmpty(constraintIds))
            {
                // Same parsing as SetPreferenceIds, applied to the constraint ids.
                var ids = constraintIds.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                ConstraintId = ids.Select(id => Convert.ToInt32(id)).ToArray();
            } 
        }
    }
}
