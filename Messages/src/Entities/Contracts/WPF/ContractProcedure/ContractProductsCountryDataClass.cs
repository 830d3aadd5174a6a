/*
 * Holds one country-of-origin record for a product (identifier, country code and name, OKPD
 * number, code and name, product name) and moves it through a binary stream and an edit-and-commit
 * cycle. Read and Write handle the same fields in the same order, after the base class's part, so
 * a field added to one must be added to the other at the same position. Editing works with a
 * second instance. CreateContractProductsCountryDataClone copies the current values into
 * _productsCountryDataClone. CommitChanges then lets SetRowStatus compare the two objects to pick
 * the row state, and only after that copies the clone's values back onto this object.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Данные о стране происхождения товаров
    /// </summary>
    [DataContract]
    public class ContractProductsCountryDataClass : BaseDataClass
    {
        /// <summary>
        /// Родитеьский контракт исполнения
        /// </summary>
        [DataMember(Name = "Parent")]
        public ContractProcedureExecutionsDataClass Parent { get; set; }

        /// <summary>
        /// Клон данных о стране
        /// </summary>
        [DataMember(Name = "_productsCountryDataClone")]
        private ContractProductsCountryDataClass _productsCountryDataClone;

        /// <summary>
        /// Клон данных о стране
        /// </summary>
        [DataMember(Name = "ProductsCountryDataClone")]
        public ContractProductsCountryDataClass ProductsCountryDataClone
        {
            get { return _productsCountryDataClone; }
            set { _productsCountryDataClone = value; }
        }

        /// <summary>
        /// Идентификатор О стране
        /// </summary>
        [DataMember(Name = "ContractsProductCountryId")]
        public int? ContractsProductCountryId { get; set; }
        /// <summary>
        /// Код страны
        /// </summary>
        [DataMember(Name = "CountryCode")]
        public string CountryCode { get; set; }

        /// <summary>
        /// Код страны - краткое наименование
        /// </summary>
        [DataMember(Name = "CountryFullName")]
        public string CountryFullName { get; set; }
        /// <summary>
        /// Код ОКПД продукта
        /// </summary>
        [DataMember(Name = "OKPD")]
        public int OKPD { get; set; }


        /// <summary>
        /// Код продукта - полное наименование
        /// </summary>
        [DataMember(Name = "OKPDName")]
        public string OKPDName { get; set; }
        /// <summary>
        /// Код продукта - краткий код
        /// </summary>
        [DataMember(Name = "OKPDCode")]
        public string OKPDCode { get; set; }
        /// <summary>
        /// Тип продукта
        /// </summary>
        [DataMember(Name = "ProductName")]
        public string ProductName { get; set; }

        /// <summary>
        /// конструктор
        /// </summary>
        public ContractProductsCountryDataClass()
        {
        }
        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="stream"></param>
        public ContractProductsCountryDataClass(Stream stream)
        {
            // Fills every field straight from the stream. Read must consume exactly what Write
            // produced, or every later field and record in the same stream is misaligned.
            Read(stream);
        }
        /// <summary>
        /// Чтение
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {

            base.Read(stream);
            // A nullable id is stored as a presence flag, followed by the Int32 only when the flag
            // is true. An id of 42 is written as true then 42, while null is written as false
            // alone.
            ContractsProductCountryId = (_reader.ReadBoolean()) ? (int?)_reader.ReadInt32() : null;
            // Write stores a null string as an empty one, so a null CountryCode comes back here as
            // an empty string, not null.
            CountryCode = _reader.ReadString();
            CountryFullName = _reader.ReadString();
            // OKPD is a plain int that is always written, so unlike the id it has no presence
            // flag.
            OKPD = _reader.ReadInt32();
            OKPDName = _reader.ReadString();
            OKPDCode = _reader.ReadString();
            ProductName = _reader.ReadString();
        }
        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            // The base class's data goes first, matching the base.Read call that Read makes before
            // reading its own fields.
            base.Write(stream);
            _writer.Write(ContractsProductCountryId.HasValue);
            if (ContractsProductCountryId.HasValue)
            {
                _writer.Write(ContractsProductCountryId.Value);
            }
            // Null strings are replaced by empty ones because BinaryWriter.Write(string) throws
            // ArgumentNullException on null.
            _writer.Write(CountryCode ?? string.Empty);
            _writer.Write(CountryFullName ?? string.Empty);
            _writer.Write(OKPD);
            _writer.Write(OKPDName ?? string.Empty);
            _writer.Write(OKPDCode ?? string.Empty);
            _writer.Write(ProductName ?? string.Empty);


        }

        /// <summary>
        /// Создает клон
        /// </summary>
        public void CreateContractProductsCountryDataClone()
        {
            // The clone gets every field that SetRowStatus compares, plus RowState. Parent and the
            // clone's own clone stay null. The clone must exist before CommitChanges, or before
            // SetRowStatus is called with a positive id, because both read from it.
            _productsCountryDataClone = new ContractProductsCountryDataClass
            {
                ContractsProductCountryId = ContractsProductCountryId,
                CountryCode = CountryCode,
                CountryFullName = CountryFullName,
                OKPD = OKPD,
                OKPDCode = OKPDCode,
                OKPDName = OKPDName,
                ProductName = ProductName,
                RowState = this.RowState
            };
        }

        /// <summary>
        /// Сохраняет состояние объекта
        /// </summary>
        public void CommitChanges()
        {
            // The row state is decided before the clone's values are copied over. After the copy
            // the two objects would be equal and no change could be detected.
            SetRowStatus();
            //меняем необходимые значения
            ContractsProductCountryId = _productsCountryDataClone.ContractsProductCountryId;
            CountryCode = _productsCountryDataClone.CountryCode;
            CountryFullName = _productsCountryDataClone.CountryFullName;
            OKPD = _productsCountryDataClone.OKPD;
            OKPDCode = _productsCountryDataClone.OKPDCode;
            OKPDName = _productsCountryDataClone.OKPDName;
            ProductName = _productsCountryDataClone.ProductName;
        }

        /// <summary>
        /// Устанавливаетрежим состояния
        /// </summary>
        public void SetRowStatus()
        {
            // A deleted row keeps its Deleted state whatever its field values are.
            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            // A missing or non-positive id marks a record with no stored counterpart, so it
            // becomes Added even if nothing else differs. For example, id 0 gives Added without
            // the clone being consulted.
            if (ContractsProductCountryId == null || ContractsProductCountryId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            // Each field is compared with the clone: strings by value, the nullable id with lifted
            // comparison. For example, id 15 with CountryCode changed gives Modified. If nothing
            // differs, RowState is left as it was, not reset to Unchanged.
            if (ContractsProductCountryId != _productsCountryDataClone.ContractsProductCountryId ||
                CountryCode != _productsCountryDataClone.CountryCode ||
                CountryFullName != _productsCountryDataClone.CountryFullName ||
                OKPD != _productsCountryDataClone.OKPD ||
                OKPDCode != _productsCountryDataClone.OKPDCode ||
                OKPDName != _productsCountryDataClone.OKPDName ||
                ProductName != _productsCountryDataClone.ProductName)
            {
                RowState = DataRowState.Modified;
                return;
            }
        }
    }
}
