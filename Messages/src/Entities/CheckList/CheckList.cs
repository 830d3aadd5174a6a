using System;
using System.Data;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.CheckList
{
    /// <summary>
    /// Права редактирования проверочного листа. Определяются индивидуально для каждого пользователя. 
    /// </summary>
    public class CheckListEditAccess : BaseDataClass
    {
        #region variables

        /// <summary>
        /// All stages start as allowed.
        /// </summary>
        private bool _firstStage = true;
        private bool _secondStage = true;
        private bool _thirdStage = true;
        private bool _fourthStage = true;

        #endregion

        #region properties

        /// <summary>
        /// Ид объекта (для новых объектов установленны отрицательные значения)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Ид корневой записи проверочного листа
        /// </summary>
        public int CheckListRootId { get; set; }

        /// <summary>
        /// Реестровый номер проверочного листа (для отображения в интерфейсе)
        /// </summary>
        public string CheckListReestrNumber { get; set; }

        /// <summary>
        /// Разрешен тот или иной этап
        /// </summary>
        public bool FirstStage
        {
            get { return _firstStage; }
            set { SetState(_firstStage, value); _firstStage = value; }
        }

        public bool SecondStage
        {
            get { return _secondStage; }
            set { SetState(_secondStage, value); _secondStage = value; }
        }

        public bool ThirdStage
        {
            get { return _thirdStage; }
            set { SetState(_thirdStage, value); _thirdStage = value; }
        }

        public bool FourthStage
        {
            get { return _fourthStage; }
            set { SetState(_fourthStage, value); _fourthStage = value; }
        }

        /// <summary>
        /// Название проверочного листа
        /// </summary>
        public string ObjectTitle
        {
            get { return CheckList.GetObjectTitle(CheckListRootId, CheckListReestrNumber); }
        }

        /// <summary>
        /// Проверка, разрешены ли все этапы редактирования
        /// </summary>
        public bool AllStage
        {
            // True only when all four stages are allowed.
            get { return ThirdStage && FirstStage && SecondStage && FourthStage; }
        }

        /// <summary>
        /// Проверка, разрешен ли хотя бы один этап редактирования
        /// </summary>
        public bool AnyStage
        {
            get { return ThirdStage || FirstStage || SecondStage || FourthStage; }
        }

        /// <summary>
        /// Проверка, является ли новым объектом
        /// </summary>
        public bool IsNew
        {
            // Records with a zero or negative Id count as new, not only those in the Added state.
            get { return RowState == DataRowState.Added || !(Id > 0); }
        }

        /// <summary>
        /// Проверка, является ли удаленным
        /// </summary>
        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public CheckListEditAccess()
        {
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public CheckListEditAccess(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region DB

        /// <summary>
        /// Запись данных объекта
        /// </summary>
        /// <param name="stream">Выходной поток записи</param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // The fields are written straight to the stream in a fixed order that Read must follow
            // field for field.
            _writer.Write((int)this._rowState);
            _writer.Write(this.Id);
            _writer.Write(this.CheckListRootId);
            _writer.Write(this.CheckListReestrNumber ?? string.Empty);
            _writer.Write(this.FirstStage);
            _writer.Write(this.SecondStage);
            _writer.Write(this.ThirdStage);
            _writer.Write(this.FourthStage);
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            DataRowState dt = (DataRowState)_reader.ReadInt32();
            this.Id = _reader.ReadInt32();
            this.CheckListRootId = _reader.ReadInt32();
            this.CheckListReestrNumber = _reader.ReadString();
            // The stage setters can change the state during loading; the stored state is applied
            // after them.
            this.FirstStage = _reader.ReadBoolean();
            this.SecondStage = _reader.ReadBoolean();
            this.ThirdStage = _reader.ReadBoolean();
            this.FourthStage = _reader.ReadBoolean();
            RowState = dt;
        }

        #endregion
    }


    /// <summary>
    /// Класс, описывающий ссылку из проверочного листа на другие документы: план закупки, план закупки (из плана мероприятий), закупка ТРУ без торгов, контракт
    /// </summary>
    public class CheckListCrossLink : BaseDataClass
    {
        #region variables

        private int? _purchasePlanPosId;
        private int? _planPosId;
        private int? _orderId;
        private int? _competitionId;
        private int? _contractId;

        #endregion

        #region properties

        /// <summary>
        /// Ид позиции плана закупки (в плане мероприятий)
        /// </summary>
        public int? PurchasePlanPosId
        {
            get { return _purchasePlanPosId; }
            set { SetState(_purchasePlanPosId, value); _purchasePlanPosId = value; }
        }

        /// <summary>
        /// Ид позиции плана закупки
        /// </summary>
        public int? PlanPosId
        {
            get { return _planPosId; }
            set { SetState(_planPosId, value); _planPosId = value; }
        }

        /// <summary>
        /// Ид закупки ТРУ без торгов
        /// </summary>
        public int? OrderId
        {
            get { return _orderId; }
            set { SetState(_orderId, value); _orderId = value; }
        }

        /// <summary>
        /// Ид закупки малого объема
        /// </summary>
        public int? CompetitionId
        {
            get { return _competitionId; }
            set { SetState(_competitionId, value); _competitionId = value; }
        }

        /// <summary>
        /// Ид контракта
        /// </summary>
        public int? ContractId
        {
            get { return _contractId; }
            set { SetState(_contractId, value); _contractId = value; }
        }

        /// <summary>
        /// Ид проверочного листа
        /// </summary>
        public int? CheckListId { get; set; }

        /// <summary>
        /// Реестровый номер позиции плана закупки (в плане мероприятий)
        /// </summary>
        public string PurchasePlanPosReestrNumber { get; set; }

        /// <summary>
        /// Реестровый номер позиции плана закупки
        /// </summary>
        public string PlanPosReestrNumber { get; set; }

        /// <summary>
        /// Реестровый номер закупки ТРУ без торгов
        /// </summary>
        public string OrderReestrNumber { get; set; }

        /// <summary>
        /// Реестровый номер закупки малого объема
        /// </summary>
        public string CompetitionReestrNumber { get; set; }

        /// <summary>
        /// Реестровый номер контракта
        /// </summary>
        public string ContractReestrNumber { get; set; }

        /// <summary>
        /// Реестровый номер проверочного листа
        /// </summary>
        public string CheckListReestrNumber { get; set; }

        /// <summary>
        /// Статус позиции плана закупки (в плане мероприятий)
        /// </summary>
        public string PurchasePlanPosStatus { get; set; }

        /// <summary>
        /// Статус позиции плана закупки
        /// </summary>
        public string PlanPosStatus { get; set; }

        /// <summary>
        /// Статус закупки ТРУ без торгов
        /// </summary>
        public string OrderStatus { get; set; }

        /// <summary>
        /// Статус закупки малого объема
        /// </summary>
        public string CompetitionStatus { get; set; }

        /// <summary>
        /// Статус контракта
        /// </summary>
        public string ContractStatus { get; set; }

        /// <summary>
        /// Наименование позиции плана закупки (в плане мероприятий)
        /// </summary>
        public string PurchasePlanPosName { get; set; }

        /// <summary>
        /// Наименование позиции плана закупки
        /// </summary>
        public string PlanPosName { get; set; }

        /// <summary>
        /// Наименование закупки ТРУ без торгов
        /// </summary>
        public string OrderName { get; set; }

        /// <summary>
        /// Наименование закупки малого объема
        /// </summary>
        public string CompetitionName { get; set; }

        /// <summary>
        /// Наименование контракта
        /// </summary>
        public string ContractName { get; set; }

        /// <summary>
        /// Наименование проверочного листа
        /// </summary>
        public string CheckListName { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public CheckListCrossLink()
        {
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public CheckListCrossLink(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region DB

        /// <summary>
        /// Запись данных объекта
        /// </summary>
        /// <param name="stream">Выходной поток записи</param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)this._rowState);

            // Each target is written as a presence flag and, only when the id is set, its id and
            // three strings; null strings are written as empty.
            _writer.Write(this.PurchasePlanPosId.HasValue);

            if (this.PurchasePlanPosId.HasValue)
            {
                _writer.Write(PurchasePlanPosId.Value);
                _writer.Write(this.PurchasePlanPosReestrNumber ?? string.Empty);
                _writer.Write(this.PurchasePlanPosStatus ?? string.Empty);
                _writer.Write(this.PurchasePlanPosName ?? string.Empty);
            }

            _writer.Write(this.PlanPosId.HasValue);

            if (this.PlanPosId.HasValue)
            {
                _writer.Write(PlanPosId.Value);
                _writer.Write(this.PlanPosReestrNumber ?? string.Empty);
                _writer.Write(this.PlanPosStatus ?? string.Empty);
                _writer.Write(this.PlanPosName ?? string.Empty);
            }

            _writer.Write(this.OrderId.HasValue);

            if (this.OrderId.HasValue)
            {
                _writer.Write(OrderId.Value);
                _writer.Write(this.OrderReestrNumber ?? string.Empty);
                _writer.Write(this.OrderStatus ?? string.Empty);
                _writer.Write(this.OrderName ?? string.Empty);
            }

            _writer.Write(this.CompetitionId.HasValue);

            if (this.CompetitionId.HasValue)
            {
                _writer.Write(CompetitionId.Value);
                _writer.Write(this.CompetitionReestrNumber ?? string.Empty);
                _writer.Write(this.CompetitionStatus ?? string.Empty);
                _writer.Write(this.CompetitionName ?? string.Empty);
            }

            _writer.Write(this.ContractId.HasValue);

            if (this.ContractId.HasValue)
            {
                _writer.Write(this.ContractId.Value);
                _writer.Write(this.ContractReestrNumber ?? string.Empty);
                _writer.Write(this.ContractStatus ?? string.Empty);
                _writer.Write(this.ContractName ?? string.Empty);
            }

            // The check list group carries no status, so it has one string fewer than the other
            // groups.
            _writer.Write(this.CheckListId.HasValue);

            if (this.CheckListId.HasValue)
            {
                _writer.Write(this.CheckListId.Value);
                _writer.Write(this.CheckListReestrNumber ?? string.Empty);
                _writer.Write(this.CheckListName ?? string.Empty);
            }
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Groups are read in the same order they are written; any group whose flag is false
            // stays null.
            DataRowState dt = (DataRowState)_reader.ReadInt32();

            //позиция плана закупки (в плане мероприятий)
            if (_reader.ReadBoolean())
            {
                this.PurchasePlanPosId = _reader.ReadInt32();
                this.PurchasePlanPosReestrNumber = _reader.ReadString();
                this.PurchasePlanPosStatus = _reader.ReadString();
                this.PurchasePlanPosName = _reader.ReadString();
            }

            //позиция плана закупки
            if (_reader.ReadBoolean())
            {
                this.PlanPosId = _reader.ReadInt32();
                this.PlanPosReestrNumber = _reader.ReadString();
                this.PlanPosStatus = _reader.ReadString();
                this.PlanPosName = _reader.ReadString();
            }

            //закупка ТРУ без торгов
            if (_reader.ReadBoolean())
            {
                this.OrderId = _reader.ReadInt32();
                this.OrderReestrNumber = _reader.ReadString();
                this.OrderStatus = _reader.ReadString();
                this.OrderName = _reader.ReadString();
            }

            //закупка малого объема
            if (_reader.ReadBoolean())
            {
                this.CompetitionId = _reader.ReadInt32();
                this.CompetitionReestrNumber = _reader.ReadString();
                this.CompetitionStatus = _reader.ReadString();
                this.CompetitionName = _reader.ReadString();
            }

            //контракт
            if (_reader.ReadBoolean())
            {
                this.ContractId = _reader.ReadInt32();
                this.ContractReestrNumber = _reader.ReadString();
                this.ContractStatus = _reader.ReadString();
                this.ContractName = _reader.ReadString();
            }

            //проверочный лист
            if (_reader.ReadBoolean())
            {
                this.CheckListId = _reader.ReadInt32();
                this.CheckListReestrNumber = _reader.ReadString();
                this.CheckListName = _reader.ReadString();
            }

            // The stored state replaces anything the id setters changed.
            RowState = dt;
        }

        #endregion

        #region helper

        /// <summary>
        /// Создание копии (копируются только внутренние свойства класса)
        /// </summary>
        /// <returns>Копия данных</returns>
        public CheckListCrossLink CopyData()
        {
            CheckListCrossLink copy = new CheckListCrossLink();

            // Per the summary, only the properties declared in this class are copied; the copy
            // keeps the row state from its own constructor.
            this.CopyData(this, copy);

            return copy;
        }

        #endregion
    }

    /// <summary>
    /// Класс, описывающий свойства проверочного листа (общие свойства для всех проверочных листов, связанных с одним и тем же корневым объектом)
    /// </summary>
    public class CheckList : BaseDataClass
    {
        #region variables

        private string _name;
        private DateTime? _reestrDate;
        private string _reestrNumber;
        private DateTime? _plannedEndDate;
        private DateTime? _realEndDate;
        private int? _curatorId;
        private int? _recipientId;
        private string _performerId;
        private bool _lockCheckList;

        #endregion

        #region properties

        /// <summary>
        /// Ид объекта (для новых объектов установленны отрицательные значения)
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Ид корневого объекта
        /// </summary>
        public int RootId { get; set; }

        /// <summary>
        /// Статус проверочного листа
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Количество подписей
        /// </summary>
        public int SignCount { get; set; }

        /// <summary>
        /// Отображаемое имя куратора
        /// </summary>
        public string CuratorName { get; set; }

        /// <summary>
        /// Ид куратора
        /// </summary>
        public int? CuratorId
        {
            get { return _curatorId; }
            set { SetState(_curatorId, value); _curatorId = value; }
        }

        /// <summary>
        /// Отображаемое имя получателя услуг (выполнения работ)
        /// </summary>
        public string RecipientName { get; set; }

        /// <summary>
        /// Ид получателя услуг (работ)
        /// </summary>
        public int? RecipientId
        {
            get { return _recipientId; }
            set { SetState(_recipientId, value); _recipientId = value; }
        }

        /// <summary>
        /// Наименование проверочного листа
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetState(_name, value); _name = value; }
        }

        /// <summary>
        /// Адрес
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// Дата регистрации
        /// </summary>
        public DateTime? ReestrDate
        {
            get { return _reestrDate; }
            set { SetState(_reestrDate, value); _reestrDate = value; }
        }

        /// <summary>
        /// Реестровый номер
        /// </summary>
        public string ReestrNumber
        {
            get { return _reestrNumber; }
            set { SetState(_reestrNumber, value); _reestrNumber = value; }
        }

        /// <summary>
        /// Плановая дата окончания
        /// </summary>
        public DateTime? PlannedEndDate
        {
            get { return _plannedEndDate; }
            set { SetState(_plannedEndDate, value); _plannedEndDate = value; }
        }

        /// <summary>
        /// Фактическая дата окончания
        /// </summary>
        public DateTime? RealEndDate
        {
            get { return _realEndDate; }
            set { SetState(_realEndDate, value); _realEndDate = value; }
        }

        /// <summary>
        /// Ид ответственного сотрудника
        /// </summary>
        public string PerformerId
        {
            get { return _performerId; }
            set { SetState(_performerId, value); _performerId = value; }
        }

        /// <summary>
        /// Наименование ответственного сотрудника
        /// </summary>
        public string PerformerName { get; set; }

        /// <summary>
        /// Должность ответственного сотрудника
        /// </summary>
        public string PerformerPost { get; set; }

        /// <summary>
        /// Уровень
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// Параметр для блокировки проверочного листа
        /// </summary>
        public bool LockCheckList
        {
            get { return _lockCheckList; }
            set { SetState(_lockCheckList, value); _lockCheckList = value; }
        }

        /// <summary>
        /// Проверка, является ли новым объектом
        /// </summary>
        public bool IsNew
        {
            // A zero or negative Id counts as new even when the state is not Added.
            get { return RowState == DataRowState.Added || !(Id > 0); }
        }

        /// <summary>
        /// Проверка, является ли удаленным
        /// </summary>
        public bool IsDeleted
        {
            get { return RowState == DataRowState.Deleted; }
        }

        /// <summary>
        /// Общее название проверочного листа (используется в дочерних сущностях проверочного листа)
        /// </summary>
        public string ObjectTitle
        {
            get { return GetObjectTitle(RootId, ReestrNumber); }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public CheckList()
        {
        }

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public CheckList(Stream stream)
        {
            Read(stream);
        }

        #endregion

        #region DB

        /// <summary>
        /// Запись данных объекта
        /// </summary>
        /// <param name="stream">Выходной поток записи</param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write((int)this._rowState);
            _writer.Write(this.Id);
            _writer.Write(this.RootId);
            _writer.Write(this.Level);
            // Status is written with an empty fallback when it is not set.
            _writer.Write(this.Status ?? string.Empty);
            _writer.Write(this.SignCount);

            _writer.Write(this.CuratorId.HasValue);

            if (this.CuratorId.HasValue)
            {
                _writer.Write(this.CuratorId.Value);
                _writer.Write(this.CuratorName ?? string.Empty);
            }

            _writer.Write(this.RecipientId.HasValue);

            if (this.RecipientId.HasValue)
            {
                _writer.Write(this.RecipientId.Value);
                _writer.Write(this.RecipientName ?? string.Empty);
                // The address is stored only together with a recipient id; without a recipient it
                // is not kept.
                _writer.Write(this.Address ?? string.Empty);
            }

            // Name is also written with an empty fallback.
            _writer.Write(this.Name ?? string.Empty);

            _writer.Write(this.ReestrDate.HasValue);

            if (this.ReestrDate.HasValue)
            {
                // Dates are written through IOUtils and must be read back with
                // IOUtils.ReadDateTime.
                IOUtils.Write(_writer, this.ReestrDate.Value);
            }

            _writer.Write(this.ReestrNumber ?? string.Empty);

            _writer.Write(this.PlannedEndDate.HasValue);

            if (this.PlannedEndDate.HasValue)
            {
                IOUtils.Write(_writer, this.PlannedEndDate.Value);
            }

            _writer.Write(this.RealEndDate.HasValue);

            if (this.RealEndDate.HasValue)
            {
                IOUtils.Write(_writer, this.RealEndDate.Value);
            }

            _writer.Write(this.PerformerId ?? string.Empty);
            _writer.Write(this.PerformerName ?? string.Empty);
            _writer.Write(this.PerformerPost ?? string.Empty);
            _writer.Write(this.LockCheckList);
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="stream">Входной поток чтения</param>
        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The fields are read in write order; the stored state is applied last, after the
            // tracked setters.
            DataRowState dt = (DataRowState)_reader.ReadInt32();
            this.Id = _reader.ReadInt32();
            this.RootId = _reader.ReadInt32();
            this.Level = _reader.ReadInt32();
            this.Status = _reader.ReadString();
            this.SignCount = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                this.CuratorId = _reader.ReadInt32();
                this.CuratorName = _reader.ReadString();
            }

            if (_reader.ReadBoolean())
            {
                this.RecipientId = _reader.ReadInt32();
                this.RecipientName = _reader.ReadString();
                this.Address = _reader.ReadString();
            }

            this.Name = _reader.ReadString();

            if (_reader.ReadBoolean())
            {
                this.ReestrDate = IOUtils.ReadDateTime(_reader);
            }

            this.ReestrNumber = _reader.ReadString();

            if (this._reader.ReadBoolean())
            {
                this.PlannedEndDate = IOUtils.ReadDateTime(_reader);
            }

            if (this._reader.ReadBoolean())
            {
                this.RealEndDate = IOUtils.ReadDateTime(_reader);
            }

            this.PerformerId = _reader.ReadString();
            this.PerformerName = _reader.ReadString();
            this.PerformerPost = _reader.ReadString();
            this.LockCheckList = _reader.ReadBoolean();
            RowState = dt;
        }

        #endregion

        #region static

        /// <summary>
        /// Получение общего названия проверочного листа (используется в дочерних сущностях проверочного листа)
        /// </summary>
        public static string GetObjectTitle(int rootId, string reestrNumber)
        {
            // A negative root id marks a check list that has not been saved yet.
            if (rootId < 0)
            {
                return "новый проверочный лист";
            }

            // For example, root 15 with number "A-7" gives "№A-7 (15)", and with no number gives
            // the "номер не присвоен" form with (15).
            return string.IsNullOrEmpty(reestrNumber) 
                ? $"№<номер не присвоен> ({rootId})" 
                : $"№{reestrNumber} ({rootId})";
        }

        #endregion
    }

}
