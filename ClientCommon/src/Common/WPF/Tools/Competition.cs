/*
 * Models a competition ("торги") that owns LotComp lots and exposes their totals and change flags
 * to bindings. Lots should enter through AddLot or InsertLot. These set each lot's ParentComp and
 * subscribe to its Changed event, so any lot change re-raises this object's OnChanged.
 * CompetitionCollection subscribes to this object in the same way when the competition is added to
 * it. After cloning, Fix must run to point lots and their positions back at the new parents.
 * AllPropertyChanged refreshes the derived flags and totals, and Update refreshes the plain data
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Tools
{
    public class Competition : BaseObjForCollection
    {
        public Competition()
        {
            // A new instance is neither marked new nor linked to an order, so IsAdded and
            // CanRemove stay false until IsNew is set.
            SourceOrder = null;
            IsNew = false;
            Lots = new ObservableCollection<LotComp>();
        }
        public override string GetName()
        {
            return "Торги:" + CompCode + " \""+Name+"\"" ;
        }
        public bool HasNumericAmount { get; set; }
        public bool ForJointTrades { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string CompCode { get; set; }
        public ObservableCollection<LotComp> Lots { get; set; }
        public int LotsCount { get { return Lots.Count; } }
        /// <summary>
        /// A lot without a sum counts as 0, so the total is never null: lots of 100, null and 40
        /// give 140.
        /// </summary>
        public decimal? LotsSumm { get { return Lots.Sum(lot=> lot.Summ ?? 0 ); } }
        public int Type { get; set; }
        public int MaxLotNumber
        {
            get
            {
                // The empty case returns 0 directly. With lots present, the extra 0 in the
                // sequence also turns all-negative numbers into 0; lots numbered 2 and 5 give 5.
                if (Lots.Count <= 0)
                {
                    return 0;
                }
                return Lots.Select(l => l.Number).Concat(new int[] { 0 }).Max();
            } 
        }
        public int DeliveryWorks { get; set; }
        public string UserId { get; set; }
        public DateTime? PublicDate { get; set; }
        public override string ToString()
        {
            return "Торги: " + Name;
        }
        public Order SourceOrder { get; set; }
        /// <summary>
        /// Set by CompetitionCollection.Add and Insert to the collection that holds this
        /// competition.
        /// </summary>
        internal CompetitionCollection Colection { get; set; }

        /// <summary>
        /// Новые торги, созданные из заявки
        /// </summary>
        public bool IsAdded
        {
            get
            {
                // True only when the competition is marked new and was built from an order.
                return IsNew && SourceOrder != null;
            }
        }

        /// <summary>
        /// Есть ли в торгах измененные или новые лоты
        /// </summary>
        public bool IsChanged
        {
            get
            {
                // A lot counts when it is itself new or when it has new positions.
                return Lots.Any(lot=>lot.IsChanged||lot.IsNew);
            }
        }

        /// <summary>
        /// Новые торги
        /// </summary>
        public bool IsNew { get; set; }
        /// <summary>
        /// Можно ли удалить
        /// </summary>
        public bool CanRemove
        {
            // Only competitions still marked new may be removed.
            get { return IsNew; }
        }

        /// <summary>
        /// Коды заказчиков
        /// </summary>
        public string CustomersID { get; set; }

        /// <summary>
        /// Заказчики
        /// </summary>
        public string Customers { get; set; }

        /// <summary>
        /// Добавление лота в торги
        /// </summary>
        /// <param name="lot">Добавляемый лот</param>
        public void AddLot(LotComp lot)
        {
            // The handler is attached before the lot is added, so the lot's later changes
            // propagate up. OnChanged is then raised once for the addition itself.
            lot.Changed += (sender, args) => { OnChanged(null, null); };
            lot.ParentComp = this;
            Lots.Add(lot);
            OnChanged(null, null);
        }

        /// <summary>
        /// Вставляет лот в торги
        /// </summary>
        /// <param name="index">Индекс лота</param>
        public void InsertLot(int index, LotComp lot)
        {
            Lots.Insert(index, lot);
            lot.Changed += (sender, args) => { OnChanged(null, null); };

            lot.ParentComp = this;
            // Unlike AddLot, an inserted lot is marked new, which makes this competition's
            // IsChanged true.
            lot.IsNew = true;
            OnChanged(null, null);
        }

        /// <summary>
        /// Удаление лота из торгов
        /// </summary>
        /// <param name="lot">Удаляемый лот</param>
        public void RemoveLot(LotComp lot)
        {
            // The removed lot keeps its ParentComp.
            Lots.Remove(lot);
            OnChanged(null, null);
        }

        /// <summary>
        /// Востановление parent поля всех объектов после клонирования
        /// </summary>
        public void Fix()
        {
            foreach (var lot in Lots)
            {
                lot.ParentComp = this;
                // Each lot also rebinds the Parent of its own positions.
                lot.Fix();
            }
        }

        public override void AllPropertyChanged()
        {
            // These values are computed from the lots, so bindings need an explicit notification
            // after lots change.
            OnPropertyChanged("LotsSumm");
            OnPropertyChanged("CanRemove");
            OnPropertyChanged("IsChanged");
        }

        public void Update()
        {
            // Notifies the stored fields together with LotsCount and MaxLotNumber, for use after
            // they were changed in place.
            OnPropertyChanged("Name");
            OnPropertyChanged("FullName");
            OnPropertyChanged("CompCode");
            OnPropertyChanged("LotsCount");
            OnPropertyChanged("Type");
            OnPropertyChanged("MaxLotNumber");
            OnPropertyChanged("DeliveryWorks");
            OnPropertyChanged("UserId");
            OnPropertyChanged("PublicDate");
        }
    }
}
