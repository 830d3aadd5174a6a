/*
 * Holds one customer's provision data within a lot: an id, a sum, two names and up to three
 * optional guarantees (order, contract and warranty). Each guarantee is a
 * ProvisionGuaranteeDataClass that can be absent, present, or present with RowState Deleted.
 * Read-only derived properties turn each guarantee into display values: a sum or placeholder text,
 * a percent and presence flags. None of these properties can notify by itself, so RefreshValues
 * must be called after guarantees change. ApplyChanges drops Deleted guarantees, marks the rest
 * Unchanged and refreshes; Read and Write share a layout in which each guarantee follows a
 * presence flag.
 */
using System.ComponentModel;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Provision
{
    /// <summary>
    /// Данные по обеспечению заявки
    /// </summary>
    public class CustomerProvisionDataClass : BaseDataClass, INotifyPropertyChanged
    {
        public CustomerProvisionDataClass _customerProvisionData { get; set; }

        /// <summary>
        /// Идентификатор организации
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Сокращённое название организации
        /// </summary>
        public string CustomerShortName { get; set; }

        /// <summary>
        /// Полное название организации
        /// </summary>
        public string CustomerFullName { get; set; }

        /// <summary>
        /// Сумма поставщика
        /// </summary>
        public decimal CustomerLotPosSumm { get; set; }

        /// <summary>
        /// Declared with new, so code holding this object as a BaseDataClass sees only
        /// base.IsChanged; through this type it is also true when any non-null guarantee, including
        /// one marked Deleted, reports IsChanged.
        /// </summary>
        public new bool IsChanged
        {
            get => base.IsChanged || 
                OrderGuarantee?.IsChanged == true || 
                ContractGuarantee?.IsChanged == true || 
                WarrantyGuarantee?.IsChanged == true;

            private set
            {

            }
        }

        /// <summary>
        /// Обеспечение по заявке
        /// </summary>
        public ProvisionGuaranteeDataClass OrderGuarantee { get; set; }

        /// <summary>
        /// Parsed as Deleted ? text : ((object)Summ ?? text), since ?: binds looser than ??. A
        /// Deleted or missing guarantee yields the placeholder text, while a present guarantee with
        /// sum 1500 yields a boxed 1500. Bound views therefore receive either a number or a string.
        /// </summary>
        public object GetOrderGuranteeSumm => OrderGuarantee?.RowState == DataRowState.Deleted ? "Добавить" 
            : (object)OrderGuarantee?.Summ ?? "Добавить";

        /// <summary>
        /// Falls back to 0 only when the guarantee is null; a guarantee marked Deleted still
        /// reports its stored percent.
        /// </summary>
        public decimal GetOrderGuranteePercent => OrderGuarantee?.Percent ?? 0;

        /// <summary>
        /// True only for a guarantee that exists and whose RowState is not Deleted.
        /// </summary>
        public bool HasOrderGuarantee => OrderGuarantee != null && OrderGuarantee?.RowState != DataRowState.Deleted;

        /// <summary>
        /// The &amp;&amp; short-circuit stops IsNullGuarantee from being read when the guarantee is
        /// null or deleted.
        /// </summary>
        public bool IsNullOrderGuarantee => HasOrderGuarantee && OrderGuarantee.IsNullGuarantee;

        /// <summary>
        /// Обеспечение по контракту
        /// </summary>
        public ProvisionGuaranteeDataClass ContractGuarantee { get; set; }

        /// <summary>
        /// Same evaluation as the order sum: a Deleted or missing contract guarantee gives the
        /// placeholder text.
        /// </summary>
        public object GetContractGuranteeSumm => ContractGuarantee?.RowState == DataRowState.Deleted ? "Добавить"
            : (object)ContractGuarantee?.Summ ?? "Добавить";

        public decimal GetContractGuranteePercent => ContractGuarantee?.Percent ?? 0;

        public bool HasContractGuarantee => ContractGuarantee != null && ContractGuarantee?.RowState != DataRowState.Deleted;

        public bool IsNullContractGuarantee => HasContractGuarantee && ContractGuarantee.IsNullGuarantee;

        /// <summary>
        /// Обеспечение гарантии
        /// </summary>
        public ProvisionGuaranteeDataClass WarrantyGuarantee { get; set; }

        /// <summary>
        /// Same pattern for the warranty guarantee.
        /// </summary>
        public object GetWarrantyGuranteeSumm => WarrantyGuarantee?.RowState == DataRowState.Deleted ? "Добавить"
            : (object)WarrantyGuarantee?.Summ ?? "Добавить";

        public decimal GetWarrantyGuaranteePercent => WarrantyGuarantee?.Percent ?? 0;

        public bool HasWarrantyGuarantee => WarrantyGuarantee != null && WarrantyGuarantee?.RowState != DataRowState.Deleted;

        public bool IsNullWarrantyGuarantee => HasWarrantyGuarantee && WarrantyGuarantee.IsNullGuarantee;

        public CustomerProvisionDataClass() { }

        public CustomerProvisionDataClass(Stream stream) : base(stream) { }

        /// <summary>
        /// Метод обновляет данные таргетов
        /// </summary>
        public void RefreshValues()
        {
            // Raises PropertyChanged for all twelve derived properties, four per guarantee. Call
            // it after replacing a guarantee or changing its RowState, sum or percent, or bound
            // views keep stale values.
            OnPropertyChanged(nameof(GetOrderGuranteeSumm));

            OnPropertyChanged(nameof(GetOrderGuranteePercent));

            OnPropertyChanged(nameof(HasOrderGuarantee));

            OnPropertyChanged(nameof(IsNullOrderGuarantee));


            OnPropertyChanged(nameof(GetContractGuranteeSumm));

            OnPropertyChanged(nameof(GetContractGuranteePercent));

            OnPropertyChanged(nameof(HasContractGuarantee));

            OnPropertyChanged(nameof(IsNullContractGuarantee));


            OnPropertyChanged(nameof(GetWarrantyGuranteeSumm));

            OnPropertyChanged(nameof(GetWarrantyGuaranteePercent));

            OnPropertyChanged(nameof(HasWarrantyGuarantee));

            OnPropertyChanged(nameof(IsNullWarrantyGuarantee));
        }

        /// <summary>
        /// Метод подтверждает изменения коций
        /// </summary>
        public override void ApplyChanges()
        {
            // A guarantee marked Deleted is dropped; every other existing guarantee is reset to
            // Unchanged.
            base.ApplyChanges();

            // The Deleted check has to run before the Unchanged reset, or a deleted guarantee
            // would be reset and kept instead of cleared.
            if(OrderGuarantee?.RowState == DataRowState.Deleted)
                OrderGuarantee = null;
            if(OrderGuarantee != null)
                OrderGuarantee.RowState = DataRowState.Unchanged;

            if(ContractGuarantee?.RowState == DataRowState.Deleted)
                ContractGuarantee = null;
            if(ContractGuarantee != null)
                ContractGuarantee.RowState = DataRowState.Unchanged;

            if(WarrantyGuarantee?.RowState == DataRowState.Deleted)
                WarrantyGuarantee = null;
            if(WarrantyGuarantee != null)
                WarrantyGuarantee.RowState = DataRowState.Unchanged;

            // Dropping a guarantee changes its sum, percent and presence values, so bound views
            // are notified here.
            RefreshValues();
        }

        /// <summary>
        /// Метод считывает данные из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            // Reads follow Write's order: id, sum, short name, full name, and then each
            // guarantee's flag and data.
            CustomerId = _reader.ReadInt32();

            CustomerLotPosSumm = _reader.ReadDecimal();

            CustomerShortName = _reader.ReadString();

            CustomerFullName = _reader.ReadString();

            // Each flag says whether that guarantee's own data follows in the same stream. A false
            // flag leaves the existing property untouched rather than setting it to null.
            if (_reader.ReadBoolean())
                OrderGuarantee = new ProvisionGuaranteeDataClass(stream);

            if (_reader.ReadBoolean())
                ContractGuarantee = new ProvisionGuaranteeDataClass(stream);

            if (_reader.ReadBoolean())
                WarrantyGuarantee = new ProvisionGuaranteeDataClass(stream);
        }

        /// <summary>
        /// Метод записывает данные в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(CustomerId);

            _writer.Write(CustomerLotPosSumm);

            // Null names are written as empty strings, so they come back empty after Read.
            _writer.Write(CustomerShortName ?? string.Empty);

            _writer.Write(CustomerFullName ?? string.Empty);

            // Each guarantee is written as a presence flag and then, only when present, its data,
            // in the order order, contract, warranty that Read expects.
            _writer.Write(OrderGuarantee != null);

            OrderGuarantee?.Write(stream);

            _writer.Write(ContractGuarantee != null);

            ContractGuarantee?.Write(stream);

            _writer.Write(WarrantyGuarantee != null);

            WarrantyGuarantee?.Write(stream);
        }

        #region Реализация интерфейсов

        /// <summary>
        /// Событие, возникающее при изменении свойства.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Вызывает событие PropertyChanged.
        /// </summary>
        /// <param name="propertyName">Имя изменяемого свойства.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
