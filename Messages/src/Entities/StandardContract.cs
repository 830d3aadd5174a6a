using System;
using System.Collections.Generic;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Типовой контракт
    /// </summary>
    public class StandardContract : BaseDataClass, ISerializableListItem
    {
        #region Свойства

        /// <summary>Id типового контракта</summary>
        public int StandardContractId { get; set; }

        /// <summary>Номер в реестре типовых контрактов</summary>
        public string ReestrNumber { get; set; }

        /// <summary>Номер документа об утверждении типового контракта</summary>
        public string ApproveDocNumber { get; set; }

        /// <summary>Наименование документа об утверждении типового контракта</summary>
        public string ApproveDocName { get; set; }

        /// <summary>Минимальная цена одной единицы типового контракта в реестре</summary>
        public decimal MinPrice { get; set; }

        /// <summary>Максимальная цена одной единицы типового контракта в реестре</summary>
        public decimal MaxPrice { get; set; }

        /// <summary>Прочие показатели</summary>
        public string OtherIndicators { get; set; }

        /// <summary>Детализация типового контракта</summary>
        public string Description { get; set; }

        /// <summary>Список Id ОКПД</summary>
        public List<int> OKPDIdList { get; set; } = new List<int>();

        /// <summary>Список Id товаров ТРУ</summary>
        public List<int> TRUIdList { get; set; } = new List<int>();

        /// <summary>Список кодов ОКПД</summary>
        public List<string> OKPDCodeList { get; set; } = new List<string>();

        #endregion


        #region Конструкторы

        /// <summary>
        /// Calls the virtual Read from the constructor. Read is sealed here, so no subclass can
        /// change what it does.
        /// </summary>
        public StandardContract(Stream stream) : base()
        {
            this.Read(stream);
        }

        /// <summary>
        /// Each optional string gets a presence flag and is written only when the flag is true. A
        /// null and an empty string both become "absent", so after a round trip an empty string
        /// comes back as null.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write(StandardContractId);
            _writer.Write(!String.IsNullOrEmpty(ReestrNumber));
            if (!String.IsNullOrEmpty(ReestrNumber)) _writer.Write(ReestrNumber);
            _writer.Write(!String.IsNullOrEmpty(ApproveDocNumber));
            if (!String.IsNullOrEmpty(ApproveDocNumber)) _writer.Write(ApproveDocNumber);
            _writer.Write(!String.IsNullOrEmpty(ApproveDocName));
            if (!String.IsNullOrEmpty(ApproveDocName)) _writer.Write(ApproveDocName);
            // Decimals take 16 bytes each, and the reader must take them at this same place.
            _writer.Write(MinPrice);
            _writer.Write(MaxPrice);
            _writer.Write(!String.IsNullOrEmpty(OtherIndicators));
            if (!String.IsNullOrEmpty(OtherIndicators)) _writer.Write(OtherIndicators);
            _writer.Write(!String.IsNullOrEmpty(Description));
            if (!String.IsNullOrEmpty(Description)) _writer.Write(Description);

            _writer.Write(OKPDIdList.Count);
            foreach (var id in OKPDIdList)
            {
                _writer.Write(id);
            }

            _writer.Write(TRUIdList.Count);
            foreach (var id in TRUIdList)
            {
                _writer.Write(id);
            }

            // The codes are written without presence flags, so a null entry in OKPDCodeList makes
            // BinaryWriter throw.
            _writer.Write(OKPDCodeList.Count);
            foreach (var code in OKPDCodeList)
            {
                _writer.Write(code);
            }
        }

        public StandardContract()
        { }

        #endregion


        /// <summary>
        /// Lists are added to, not replaced. If Read is called on an instance that already holds
        /// ids, the old ids stay and the new ones are appended.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            StandardContractId = _reader.ReadInt32();
            if (_reader.ReadBoolean()) ReestrNumber = _reader.ReadString();
            if (_reader.ReadBoolean()) ApproveDocNumber = _reader.ReadString();
            if (_reader.ReadBoolean()) ApproveDocName = _reader.ReadString();
            MinPrice = _reader.ReadDecimal();
            MaxPrice = _reader.ReadDecimal();
            if (_reader.ReadBoolean()) OtherIndicators = _reader.ReadString();
            if (_reader.ReadBoolean()) Description = _reader.ReadString();
            int listLength;
            {
                listLength = _reader.ReadInt32();
                for (int i = 0; i < listLength; i++)
                {
                    int id = _reader.ReadInt32();
                    OKPDIdList.Add(id);
                }
            }
            {
                listLength = _reader.ReadInt32();
                for (int i = 0; i < listLength; i++)
                {
                    int id = _reader.ReadInt32();
                    TRUIdList.Add(id);
                }
            }
            {
                listLength = _reader.ReadInt32();
                for (int i = 0; i < listLength; i++)
                {
                    string code = _reader.ReadString();
                    OKPDCodeList.Add(code);
                }
            }
        }

        /// <summary>
        /// A factory for list deserialization. It reads a new instance from the stream; the current
        /// one is left unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new StandardContract(stream);
        }
    }
}
