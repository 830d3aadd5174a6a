using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.Provision
{
    /// <summary>
    /// Данные по обеспечению завяки
    /// </summary>
    public class ProvisionDataClass : BaseDataClass, INotifyPropertyChanged
    {
        /// <summary>
        /// Идентификатор лота
        /// </summary>
        public int LotId { get; set; }

        /// <summary>
        /// Номер лота
        /// </summary>
        public int LotNumber { get; set; }

        /// <summary>
        /// Сумма лота
        /// </summary>
        public decimal? LotSumm { get; set; }

        /// <summary>
        /// Данные по обеспечению заявок организаций
        /// </summary>
        public IList<CustomerProvisionDataClass> CustomersProvisionData { get; } = new List<CustomerProvisionDataClass>();

        /// <summary>
        /// Прфильтрованный список данных по обеспечению заявок организаций
        /// </summary>
        public IEnumerable<CustomerProvisionDataClass> FiltredCustomersProvisionData => CustomersProvisionData.Where(provisionData => provisionData.CustomerShortName.Contains(FilterString ?? string.Empty) || provisionData.CustomerFullName.Contains(FilterString ?? string.Empty));

        /// <summary>
        /// Because this uses new, the property hides the base one. Through this type it is true
        /// when the lot or any customer row changed. Code holding a BaseDataClass reference sees
        /// only the base value.
        /// </summary>
        public new bool IsChanged 
        { 
            get => base.IsChanged || CustomersProvisionData.Any(customersProvisionData => customersProvisionData.IsChanged);
            private set
            {
                
            }
        }

        /// <summary>
        /// Строка для фильтра
        /// </summary>
        public string FilterString { get; set; } = string.Empty;

        public ProvisionDataClass() { }

        public ProvisionDataClass(Stream stream) : base(stream) { }

        /// <summary>
        /// Метод принимает изменения в готрид
        /// </summary>
        public override void ApplyChanges()
        {
            // Children are committed after the lot itself, so IsChanged reads false only once
            // every customer row is committed too.
            base.ApplyChanges();

            foreach (var customerProvisionData in CustomersProvisionData)
                customerProvisionData.ApplyChanges();
        }

        /// <summary>
        /// Метод считывает данные из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            LotId = _reader.ReadInt32();

            LotNumber = _reader.ReadInt32();

            // A presence flag is read first, and the decimal follows only when the flag is true.
            LotSumm = _reader.ReadBoolean() ? _reader.ReadDecimal() : (decimal?) null;

            var customersProvisionDataCount = _reader.ReadInt32();

            // Each child reads itself from the same stream, so exactly this many child records
            // must follow the count. Rows are appended to whatever the list already holds.
            for (var i = 0; i < customersProvisionDataCount; i++)
                CustomersProvisionData.Add(new CustomerProvisionDataClass(stream));
        }

        /// <summary>
        /// Метод записывает данные в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(LotId);

            _writer.Write(LotNumber);

            _writer.Write(LotSumm.HasValue);

            if(LotSumm.HasValue)
                _writer.Write(LotSumm.Value);

            // The count goes before the children because Read uses it to know how many records to
            // consume.
            _writer.Write(CustomersProvisionData?.Count ?? 0);
            foreach(var customerProvisionData in CustomersProvisionData)
                customerProvisionData.Write(stream);
        }

        /// <summary>
        /// Метод обновляет отфильтроанный список
        /// </summary>
        public void UpdateFiltredCustomersProvisionData()
        {
            // The filtered list is recomputed on every enumeration, so call this after changing
            // FilterString or the list. An empty filter matches every name because Contains("") is
            // always true.
            OnPropertyChanged(nameof(FiltredCustomersProvisionData));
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
