using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.CommonData
{
    /// <summary>
    /// Класс, описывающий свойства Участника (Заказчика) позиции. 
    /// </summary>
    public class PositionCustomer : BaseDataClass
    {
        /// <summary>
        /// A customer of a position; only a change to CustomerId is tracked, while Name and Inn are
        /// not.
        /// </summary>
        private int _customerId;

        /// <summary>
        /// Наименование участника (Заказчика)
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// ИНН Участника (Заказчика)
        /// </summary>
        public string Inn { get; set; }

        /// <summary>
        /// Ид Участника (Заказчика)
        /// </summary>
        public int CustomerId
        {
            get { return _customerId; }
            set { this.SetState(_customerId, value); _customerId = value; }
        }

        /// <summary>
        /// Проверка, является ли удаленным
        /// </summary>
        public bool IsDeleted => this.RowState == DataRowState.Deleted;

        /// <summary>
        /// Проверка на новый объект
        /// </summary>
        public bool IsNew => this.RowState == DataRowState.Added;

        #region constructors

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="stream"></param>
        public PositionCustomer(Stream stream)
            : base()
        {
            Read(stream);
        }

        /// <summary>
        /// Конструктор для нового объекта
        /// </summary>
        public PositionCustomer()
            : base()
        {
        }

        #endregion

        #region БД

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            // The order of the written fields must match Read.
            writer.Write((int)RowState);
            writer.Write(CustomerId);
            writer.Write(Name ?? string.Empty);
            writer.Write(Inn ?? string.Empty);
        }

        public override void Read(BinaryReader reader)
        {
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            CustomerId = reader.ReadInt32();
            Name = reader.ReadString();
            Inn = reader.ReadString();
            // The stored state is applied last so the CustomerId setter cannot replace it.
            RowState = rowState;
        }

        /// <summary>
        /// Создание копии объекта
        /// </summary>
        /// <param name="asNew">Пометить как новый объект</param>
        /// <returns>Копия объекта</returns>
        public PositionCustomer GetCopy(bool asNew = true)
        {
            // By default the copy is Added, so saving it inserts a new record; pass false to keep
            // the source state.
            return new PositionCustomer()
            {
                CustomerId = this.CustomerId,
                Name = this.Name,
                Inn = this.Inn,
                RowState = asNew ? DataRowState.Added : this.RowState
            };
        }

        #endregion
    }
}
