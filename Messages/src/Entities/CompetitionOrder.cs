/*
 * Two row-state-tracked records built on BaseDataClass: CompetitionOrder describes one order in a
 * competition, and CompetitionOrderData carries the competition's header together with its list of
 * orders. Each one writes its row state first as an Int32 and then its fields in a fixed order,
 * and Read consumes them in that same order. CompetitionOrderData writes its header through its
 * own writer and then passes the same stream to the collection helpers, so the order list follows
 * the header directly.
 */
using System.IO;
using Velvotra.Messages.Entities;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Состав заявок по конкурсу
    /// </summary>
    public class CompetitionOrder : BaseDataClass
    {

        #region Заглушка Id

        public int OrderId { get; set; }

        #endregion

        /// <summary>
        /// Разрешить убрать связь с позицией плаана
        /// </summary>
        public bool AllowDropRelation { get; set; }

        public string OrderName { get; set; }

        public string ReestrNumber { get; set; }

        public int CustId { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// Реестровое значение для вывода в отчетах
        /// </summary>
        public string OutputReestNumber
        {
            get
            {
                // IsNullOrEmpty is used, so a whitespace-only ReestrNumber is still returned as
                // is.
                if (!string.IsNullOrEmpty(ReestrNumber))
                {
                    return ReestrNumber;
                }
                // With an empty ReestrNumber and an OrderId of 15, the output is "15".
                return OrderId.ToString();
            }
        }

        #region Конструкторы

        public CompetitionOrder()
        {

        }

        /// <summary>
        /// Из потока
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionOrder(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region Реализация интерфейса ISerializable

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The row state is held in a local variable and assigned only after every field has
            // been read, so the value from the stream is the last one applied.
            var tmpRowState = (System.Data.DataRowState)_reader.ReadInt32();
            OrderId = _reader.ReadInt32();
            AllowDropRelation = _reader.ReadBoolean();
            OrderName = _reader.ReadString();
            ReestrNumber = _reader.ReadString();
            CustId = _reader.ReadInt32();
            CustomerName = _reader.ReadString();
            RowState = tmpRowState;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(OrderId);
            _writer.Write(AllowDropRelation);
            // These strings are written without null substitution, so OrderName, ReestrNumber and
            // CustomerName must not be null when writing.
            _writer.Write(OrderName);
            _writer.Write(ReestrNumber);
            _writer.Write(CustId);
            _writer.Write(CustomerName);
        }

        #endregion

    }

    /// <summary>
    /// Состав заявок по конкурсу
    /// </summary>
    public class CompetitionOrderData : BaseDataClass
    {

        public int CompId { get; set; }
        public string CompName { get; set; }
        public string CompCode { get; set; }

        public string ReestrNumberOS { get; set; }

        /// <summary>
        /// Данные по заявкам
        /// </summary>
        public System.Collections.Generic.List<CompetitionOrder> CompetitionOrders { get; set; }

        public CompetitionOrderData()
        {
            // Only the parameterless constructor creates an empty list; the stream constructor
            // gets its list from Read.
            CompetitionOrders = new System.Collections.Generic.List<CompetitionOrder>();
        }

        public CompetitionOrderData(Stream stream)
        {
            Read(stream);
        }

        #region Реализация интерфейса ISerializable

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var tmpRowState = (System.Data.DataRowState)_reader.ReadInt32();
            CompId = _reader.ReadInt32();
            CompName = _reader.ReadString();
            CompCode = _reader.ReadString();
            ReestrNumberOS = _reader.ReadString();
            // The order list is read from the same stream right after the header strings, which
            // matches where Write puts it.
            CompetitionOrders = this.GetCollectionFromStream<CompetitionOrder>(stream);
            RowState = tmpRowState;
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int) _rowState);
            _writer.Write(CompId);
            _writer.Write(CompName);
            _writer.Write(CompCode);
            _writer.Write(ReestrNumberOS);
            // The header strings CompName, CompCode and ReestrNumberOS must not be null, and the
            // order list follows immediately after them in the stream.
            this.SetCollectionToStream(CompetitionOrders, stream);
        }

        #endregion

    }
}
