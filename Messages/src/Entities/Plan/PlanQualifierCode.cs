/*
 * Holds one plan code with its year, budget type, optional national project and a collection of
 * KOSGU child entries, and works out the children's totals and how far they fall short of or
 * exceed the code's own sum. Write emits the base fields, then this class's fields in a fixed
 * order, then the child collection; Read takes them back in that same order, so the two must
 * change together. Read does not link children to their parent; SetCross does that. The row
 * becomes Modified when a child is removed or when CommitChanges finds a changed child.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using Velvotra.Serialization;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Класс кодов ДБКС
    /// </summary>
    public class PlanQualifierCode : BaseDataClass, INotifyPropertyChanged, ISerializableListItem, ISerializable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Код
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Год показателей
        /// </summary>
        public int Year { get; set; }
        /// <summary>
        /// ID типа бюджета
        /// </summary>
        public int BudgetTypeId { get; set; }
     
        /// <summary>
        /// Проект, входящий в состав национального проекта
        /// </summary>
        public string NationalProject { get; set; }

        /// <summary>
        /// ID проекта, входящий в состав национального проекта
        /// </summary>
        public int? NationalProjectId { get; set; }

        public string BudgetTypeText { get; set; } = string.Empty;
        /// <summary>
        /// Сумма по ДБКС с разбивкой по КОСГУ
        /// </summary>
        public decimal Sum { get; set; }
        /// <summary>
        /// Сумма кодов КОСГУ
        /// </summary>
        public decimal KosguSum
        {
            get
            {
                // An empty collection gives zero rather than summing nothing.
                return Kosgus.Any() ? Kosgus.Sum(p => p.Sum) : decimal.Zero;
            }
        }

        /// <summary>
        /// Расхождение
        /// </summary>
        public decimal Discrepancy
        {
            // Example: Sum 100 with children of 30 and 50 gives KosguSum 80 and a discrepancy of
            // 20; the result is negative when the children exceed Sum.
            get { return Sum - KosguSum; }
        }

        /// <summary>
        /// Сумма по договорам из КОСГУ
        /// </summary>
        public decimal DogovorSum
        {
            get { return Kosgus.Any() ? Kosgus.Sum(p => p.DogovorSum) : decimal.Zero; }
        }

        /// <summary>
        /// Коды КОСГУ
        /// </summary>
        public ObservableCollection<PlanQualifierKosgu> Kosgus { get; set; }
        public string UniqueName
        {
            // Example: Code "X" and Year 5 give "X5"; a null Code yields just the year digits.
            get { return $"{Code ?? string.Empty}{Year}"; }
        }

        /// <summary>
        /// The stream constructor does not create an empty Kosgus first, because Read assigns the
        /// collection from the stream.
        /// </summary>
        public PlanQualifierCode(Stream stream)
        {
            Read(stream);
        }

        public PlanQualifierCode()
        {
            Kosgus = new ObservableCollection<PlanQualifierKosgu>();
        }

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Code ?? string.Empty);
            _writer.Write(Year);
            _writer.Write(Sum);
            _writer.Write(BudgetTypeId);
            _writer.Write(BudgetTypeText ?? string.Empty);
            // The flag tells Read whether an id and name follow; the project name is written only
            // together with its id.
            _writer.Write(NationalProjectId.HasValue);
            if (NationalProjectId.HasValue)
            {
                _writer.Write(NationalProjectId.Value);
                _writer.Write(NationalProject ?? string.Empty);
            }

            // The child collection goes last, after every scalar field.
            SetCollectionToStream(Kosgus, stream);
        }

        /// <summary>
        /// Must read in exactly the order Write wrote. When the flag is false, NationalProjectId
        /// and NationalProject are left as they were.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            base.Read(stream);
            Code = _reader.ReadString();
            Year = _reader.ReadInt32();
            Sum = _reader.ReadDecimal();
            BudgetTypeId = _reader.ReadInt32();
            BudgetTypeText = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
                NationalProject = _reader.ReadString();
            }

            Kosgus = GetObservableCollectionFromStream<PlanQualifierKosgu>(stream);
        }

        /// <summary>
        /// Builds a fresh instance from the stream instead of filling this one, so any instance can
        /// create list items.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PlanQualifierCode(stream);
        }

        /// <summary>
        /// Подтверждение изменений
        /// </summary>
        public void CommitChanges()
        {
            // Only raises the state through SetRowStatus; nothing here clears it.
            SetRowStatus();
        }
        public override void ApplyChanges()
        {
            // Applies the base changes first, then each child's.
            base.ApplyChanges();
            foreach (var k in Kosgus)
            {
                k.ApplyChanges();
            }
        }

        /// <summary>
        /// Указать, что строка изменена
        /// </summary>
        /// <param name="standard"></param>
        public void SetRowStatus(PlanQualifierCode standard = null)
        {
            // Comparing with true treats a null collection as unchanged. The state is only ever
            // raised to Modified here, never lowered.
            if (Kosgus?.Any(p => p.IsChanged) == true)
            {
                RowState = DataRowState.Modified;
            }
        }
        
        /// <summary>
        /// Установить ссылки
        /// </summary>
        public void SetCross()
        {
            foreach (var k in Kosgus)
            {
                // Needed after reading, since Read leaves each child's Parent unset.
                k.Parent = this;
            }
        }

        /// <summary>
        /// Удалить запись КОСГУ
        /// </summary>
        /// <param name="kosgu"></param>
        public void RemoveKosgu(PlanQualifierKosgu kosgu)
        {
            Kosgus.Remove(kosgu);
            // Marked here directly because SetRowStatus only inspects children still in the
            // collection.
            RowState = DataRowState.Modified;
        }

        public void OnKosgusChanged()
        {
            // Callers invoke this after changing the collection so bindings re-read Kosgus.
            OnPropertyChanged("Kosgus");
        }
    }
}
