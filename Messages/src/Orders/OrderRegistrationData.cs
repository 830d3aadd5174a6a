/*
 * Holds an order's registration details as pairs of values. Each tracked field has a current copy,
 * which the public setters change, and an original copy, which no public member writes. The main
 * constructor fills both copies from the same argument, so every *Changed property starts false. A
 * flag turns true only when a setter moves the current value away from its original, and
 * HasChanges combines all of them. The class also carries lists of selectable performers,
 * priorities, trade platforms and categories. A binary constructor and Write(BinaryWriter) move
 * the whole state through one fixed field order, so the two must stay in step.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Данные регистрации заказа: номер в реестре, дата, исполнитель, приоритет, торговая площадка.
    /// </summary>
    [DataContract]
    public class OrderRegistrationData : ISerializable
    {
        #region Поля

        /// <summary>
        /// Order identifier. Only the constructors set it, and OrderId exposes it read-only. It has
        /// no original copy and takes no part in change detection.
        /// </summary>
        [DataMember(Name = "_orderId")]
        private int _orderId;

        /// <summary>
        /// Free-text note with no original counterpart. The main constructor leaves it null, and
        /// only the OrderComment setter or the binary reader set it. No *Changed flag or HasChanges
        /// looks at it.
        /// </summary>
        [DataMember(Name = "_orderComment")]
        private string _orderComment;

        /// <summary>
        /// Номер в реестре
        /// </summary>
        [DataMember(Name = "_reestrNumber")]
        private string _reestrNumber;
        /// <summary>
        /// Первоначальный номер в реестре
        /// </summary>
        [DataMember(Name = "_reestrNumberOrigin")]
        private string _reestrNumberOrigin;
        /// <summary>
        /// Дата поступления
        /// </summary>
        [DataMember(Name = "_incomingDate")]
        private DateTime? _incomingDate;
        /// <summary>
        /// Изначальная дата поступления
        /// </summary>
        [DataMember(Name = "_incomingDateOriginal")]
        private DateTime? _incomingDateOriginal;

        /// <summary>
        /// Дата окончания приема заявок
        /// </summary>
        [DataMember(Name = "_publicDeadLineDate")]
        private DateTime? _publicDeadLineDate;
        /// <summary>
        /// Дата окончания приема заявок (начальная)
        /// </summary>
        [DataMember(Name = "_publicDeadLineDateOriginal")]
        private DateTime? _publicDeadLineDateOriginal;

        /// <summary>
        /// Исполнитель
        /// </summary>
        [DataMember(Name = "_performer")]
        private Performer _performer;
        /// <summary>
        /// Первоначальный исполнитель (резервирует изначальный исполнитель заказа)
        /// </summary>
        [DataMember(Name = "_performerOrigin")]
        private Performer _performerOrigin;

        /// <summary>
        /// Приоритет заказа
        /// </summary>
        [DataMember(Name = "_priority")]
        private OrderPriority _priority;
        /// <summary>
        /// Первоначальный приоритет заказа
        /// </summary>
        [DataMember(Name = "_priorityOrigin")]
        private OrderPriority _priorityOrigin;

        /// <summary>
        /// Торговая площадка
        /// </summary>
        [DataMember(Name = "_tradePlatform")]
        private TradePlatform _tradePlatform;
        /// <summary>
        /// Первоначальная торговая площадка
        /// </summary>
        [DataMember(Name = "_tradePlatformOrigin")]
        private TradePlatform _tradePlatformOrigin;

        /// <summary>
        /// Дата архивации заказа
        /// </summary>
        [DataMember(Name = "_archiveDate")]
        private DateTime? _archiveDate;
        /// <summary>
        /// Дата архивации заказа (изначальная)
        /// </summary>
        [DataMember(Name = "_archiveDateOrigin")]
        private DateTime? _archiveDateOrigin;

        /// <summary>
        /// Номер архива
        /// </summary>
        [DataMember(Name = "_archiveNumber")]
        private string _archiveNumber;
        /// <summary>
        /// Номер архива (изначальный)
        /// </summary>
        [DataMember(Name = "_archiveNumberOrigin")]
        private string _archiveNumberOrigin;

        /// <summary>
        /// Категория заказа
        /// </summary>
        [DataMember(Name = "_category")]
        private OrderCategory _category;
        /// <summary>
        /// Категория заказа (изначальная)
        /// </summary>
        [DataMember(Name = "_categoryOrigin")]
        private OrderCategory _categoryOrigin;

        #region Списки

        /// <summary>
        /// Choice lists, each created empty by its initializer. The main constructor leaves them
        /// empty, and the binary constructor appends the items it reads. The properties return
        /// these same list objects, so callers fill them by adding to the returned list.
        /// </summary>
        [DataMember(Name = "_perfomerList")]
        private List<Performer> _perfomerList = new List<Performer>();
        [DataMember(Name = "_priorityList")]
        private List<OrderPriority> _priorityList = new List<OrderPriority>();
        [DataMember(Name = "_tradePlatformList")]
        private List<TradePlatform> _tradePlatformList = new List<TradePlatform>();
        [DataMember(Name = "_categoryList")]
        private List<OrderCategory> _categoryList = new List<OrderCategory>();

        #endregion Списки

        #endregion Поля

        /// <summary>
        /// Every tracked value is written to both its current and its original field, so right
        /// after construction all *Changed properties return false. OrderComment is not a parameter
        /// and stays null.
        /// </summary>
        public OrderRegistrationData(int orderId, string reestrNumber, DateTime? incomingDate, Performer performer, OrderPriority priority, TradePlatform tradePlatform, 
            DateTime? archiveDate, string archiveNumber, DateTime? publicDeadLineDate, OrderCategory category)
        {
            // Priority has no null path. PriorityChanged and Write dereference _priority and
            // _priorityOrigin directly, and the binary format stores priority without a presence
            // flag.
            if (priority == null)
                throw new ArgumentNullException("priority");

            this._orderId = orderId;
            this._reestrNumber = reestrNumber;
            this._reestrNumberOrigin = reestrNumber;
            this._incomingDate = incomingDate;
            this._incomingDateOriginal = incomingDate;
            this._performer = performer;
            this._performerOrigin = performer;
            this._priority = priority;
            this._priorityOrigin = priority;
            this._tradePlatform = tradePlatform;
            this._tradePlatformOrigin = tradePlatform;
            this._archiveDate = archiveDate;
            this._archiveDateOrigin = archiveDate;
            this._archiveNumber = archiveNumber;
            this._archiveNumberOrigin = archiveNumber;
            this._publicDeadLineDate = publicDeadLineDate;
            this._publicDeadLineDateOriginal = publicDeadLineDate;
            this._category = category;
            this._categoryOrigin = category;
        }

        #region Свойства

        /// <summary>
        /// Список доступных исполнителей
        /// </summary>
        [DataMember(Name = "PerformerList")]
        public List<Performer> PerformerList
        {
            get { return _perfomerList; }
            // The private setter ignores its value, so the list always comes from _perfomerList.
            // The other read-only properties below use the same empty setter, which keeps their
            // DataMember attribute while their value stays derived from fields.
            private set {}
        }

        /// <summary>
        /// Список доступных приоритетов
        /// </summary>
        [DataMember(Name = "PriorityList")]
        public List<OrderPriority> PriorityList
        {
            get { return _priorityList; }
            private set {}
        }

        /// <summary>
        /// Список торговых площадок
        /// </summary>
        [DataMember(Name = "TradePlatformList")]
        public List<TradePlatform> TradePlatformList
        {
            get { return _tradePlatformList; }
            private set {}
        }

        /// <summary>
        /// Список категорий заказа
        /// </summary>
        [DataMember(Name = "CategoryList")]
        public List<OrderCategory> CategoryList
        {
            get { return _categoryList; }
            private set { }
        }

        /// <summary>
        /// Идентификатор заказа
        /// </summary>
        [DataMember(Name = "OrderId")]
        public int OrderId
        {
            // The only source of the id is _orderId, which the constructors fill.
            get { return _orderId; }
            private set {}
        }

        /// <summary>
        /// Примечание заказа
        /// </summary>
        [DataMember(Name = "OrderComment")]
        public string OrderComment
        {
            get { return _orderComment; }
            set { _orderComment = value; }
        }

        /// <summary>
        /// Номер в реестре
        /// </summary>
        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber
        {
            get { return _reestrNumber; }
            // Setters change only the current value, never the original. The flags compare values
            // rather than record edits. For example, setting ReestrNumber to other text and then
            // back to the original makes ReestrNumberChanged false again.
            set { _reestrNumber = value; }
        }

        /// <summary>
        /// Дата поступления
        /// </summary>
        [DataMember(Name = "IncomingDate")]
        public DateTime? IncomingDate
        {
            get { return _incomingDate; }
            set { _incomingDate = value; }
        }

        /// <summary>
        /// Дата окончания приема заявок
        /// </summary>
        [DataMember(Name = "PublicDeadLineDate")]
        public DateTime? PublicDeadLineDate
        {
            get { return _publicDeadLineDate; }
            set { _publicDeadLineDate = value; }
        }

        /// <summary>
        /// Исполнитель
        /// </summary>
        [DataMember(Name = "Performer")]
        public Performer Performer
        {
            get { return _performer; }
            set { _performer = value; }
        }

        /// <summary>
        /// Приоритет заказа
        /// </summary>
        [DataMember(Name = "Priority")]
        public OrderPriority Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }

        /// <summary>
        /// Торговая площадка
        /// </summary>
        [DataMember(Name = "TradePlatform")]
        public TradePlatform TradePlatform
        {
            get { return _tradePlatform; }
            set { _tradePlatform = value; }
        }

        /// <summary>
        /// Дата архивации заказа
        /// </summary>
        [DataMember(Name = "ArchiveDate")]
        public DateTime? ArchiveDate
        {
            get { return _archiveDate; }
            set { _archiveDate = value; }
        }

        /// <summary>
        /// Номер архива
        /// </summary>
        [DataMember(Name = "ArchiveNumber")]
        public string ArchiveNumber
        {
            get { return _archiveNumber; }
            set { _archiveNumber = value; }
        }

        /// <summary>
        /// Категория заказа
        /// </summary>
        [DataMember(Name = "Category")]
        public OrderCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Номер реестра был изменен
	    /// </summary>
	    [DataMember(Name = "ReestrNumberChanged")]
        public bool ReestrNumberChanged
        {
            // String inequality compares text, not references. A null original against an empty
            // current string counts as a change.
            get { return (_reestrNumber != _reestrNumberOrigin); }
            private set {}
        }

        /// <summary>
        /// Номер архива был изменен
        /// </summary>
        [DataMember(Name = "ArchiveNumberChanged")]
        public bool ArchiveNumberChanged
        {
            get { return (_archiveNumber != _archiveNumberOrigin); }
            private set { }
        }

        /// <summary>
        /// Дата поступления была изменена
        /// </summary>
        [DataMember(Name = "IncomingDateChanged")]
        public bool IncomingDateChanged
        {
            get
            {
                // Both absent means unchanged.
                if (!_incomingDate.HasValue && !_incomingDateOriginal.HasValue)
                    return false;

                // Only the calendar date is compared. Moving an incoming date from 10:00 to 15:30
                // on the same day gives false, and moving it to the next day gives true.
                if (_incomingDate.HasValue && _incomingDateOriginal.HasValue)
                    return (_incomingDate.Value.Date != _incomingDateOriginal.Value.Date);

                // Exactly one side has a value, for example the date was cleared or set for the
                // first time, and this counts as a change.
                return true;
            }            
            private set { }
        }

        /// <summary>
        /// Дата окончания приема заявок была изменена
        /// </summary>
        [DataMember(Name = "PublicDeadLineDateChanged")]
        public bool PublicDeadLineDateChanged
        {
            get
            {
                // Same rules as IncomingDateChanged: both absent is no change, time of day is
                // ignored, and one side missing is a change.
                if (!_publicDeadLineDate.HasValue && !_publicDeadLineDateOriginal.HasValue)
                    return false;

                if (_publicDeadLineDate.HasValue && _publicDeadLineDateOriginal.HasValue)
                    return (_publicDeadLineDate.Value.Date != _publicDeadLineDateOriginal.Value.Date);

                return true;
            }
            private set { }
        }

        /// <summary>
        /// Дата архивации была изменена
        /// </summary>
        [DataMember(Name = "ArchiveDateChanged")]
        public bool ArchiveDateChanged
        {
            get
            {
                // Unlike the two checks above, nullable equality compares the full value including
                // time of day. The same day at 09:00 and at 18:00 counts as changed, and two nulls
                // are equal and give false.
                if (_archiveDate == _archiveDateOrigin)
                    return false;

                return true;
            }
            private set { }
        }

        /// <summary>
        /// Исполнитель был изменен
        /// </summary>
        [DataMember(Name = "OwnerChanged")]
        public bool OwnerChanged
        {
            get 
            {
                // Performers are compared by UserId, so a different Performer object for the same
                // user is not a change.
                if (_performer != null && _performerOrigin != null)
                    return (_performer.UserId != _performerOrigin.UserId);

                // One side null and the other not is a change. Both null falls through to false.
                if ((_performer != null && _performerOrigin == null) || (_performer == null && _performerOrigin != null))
                    return true;
                    
                return false; 
            }
            private set {}
        }

        /// <summary>
        /// Приоритет была изменен
        /// </summary>
        [DataMember(Name = "PriorityChanged")]
        public bool PriorityChanged
        {
            // Compared by Id. This relies on both fields being non-null, which the constructors
            // establish.
            get { return (_priority.Id != _priorityOrigin.Id); }
            private set {}
        }

        /// <summary>
        /// Торговая площадка была изменена
        /// </summary>
        [DataMember(Name = "TradePlatformChanged")]
        public bool TradePlatformChanged
        {
            get
            {
                // Same Id comparison and null rules as OwnerChanged: both null is unchanged, and
                // one null is changed.
                if (_tradePlatform != null && _tradePlatformOrigin != null)
                    return (_tradePlatform.Id != _tradePlatformOrigin.Id);

                if ((_tradePlatform != null && _tradePlatformOrigin == null) || (_tradePlatform == null && _tradePlatformOrigin != null))
                    return true;

                return false;
            }
            private set {}
        }

        /// <summary>
        /// Категория была изменена
        /// </summary>
        [DataMember(Name = "CategoryChanged")]
        public bool CategoryChanged
        {
            get
            {
                // Category follows the same Id-plus-null rules as TradePlatformChanged.
                if (_category != null && _categoryOrigin != null)
                    return (_category.Id != _categoryOrigin.Id);

                if ((_category != null && _categoryOrigin == null) || (_category == null && _categoryOrigin != null))
                    return true;

                return false;
            }
            private set { }
        }

        /// <summary>
        /// Были внесены изменения
        /// </summary>
        [DataMember(Name = "HasChanges")]
        public bool HasChanges
        {
            get
            {
                // ORs the nine tracked flags, and evaluation stops at the first true one.
                // OrderComment and the choice lists are not part of it.
                return ReestrNumberChanged || IncomingDateChanged || OwnerChanged || PriorityChanged || ArchiveDateChanged || 
                    ArchiveNumberChanged || TradePlatformChanged || PublicDeadLineDateChanged || CategoryChanged;
            }
            private set {}
        } 
        #endregion Свойства

        #region Конструкторы и десириализация

        /// <summary>
        /// Wraps the stream in a BinaryReader and reads the whole object from the stream's current
        /// position.
        /// </summary>
        public OrderRegistrationData(Stream stream) : this(new BinaryReader(stream))
        {
            
        }

        /// <summary>
        /// Reads fields in exactly the order Write(BinaryWriter) emits them: order id, the current
        /// values, their originals, the four lists, the archive pairs, then the comment. A field
        /// whose flag says absent keeps its default null. The lists keep their initializer
        /// instances and receive appended items.
        /// </summary>
        public OrderRegistrationData(BinaryReader br)
        {
            _orderId = br.ReadInt32();
            
            // Each optional field is preceded by a Boolean presence flag, and the value follows
            // only when the flag is true.
            bool reestrNumberExists = br.ReadBoolean();
            if (reestrNumberExists) _reestrNumber = br.ReadString();
            
            bool incomingDateExists = br.ReadBoolean();
            // Dates are stored as Ticks. new DateTime(ticks) restores the instant with
            // DateTimeKind.Unspecified, since the kind is not stored.
            if (incomingDateExists) _incomingDate = new DateTime(br.ReadInt64());
            
            bool performerExists = br.ReadBoolean();
            if (performerExists) _performer = new Performer(br);

            // Priority has no presence flag and is always read, matching Write.
            _priority = new OrderPriority(br);

            bool tradePlatformExists = br.ReadBoolean();
            if (tradePlatformExists) _tradePlatform = new TradePlatform(br);

            bool publicDeadLineDateExists = br.ReadBoolean();
            if (publicDeadLineDateExists) _publicDeadLineDate = new DateTime(br.ReadInt64());

            bool categoryExists = br.ReadBoolean();
            if (categoryExists) _category = new OrderCategory(br);
            
            // Originals follow in the same sequence as the current values. Archive date and number
            // are the exception and come after the lists.
            bool reestrNumberOriginExists = br.ReadBoolean();
            if (reestrNumberOriginExists) _reestrNumberOrigin = br.ReadString();

            bool incomingDateOriginExists = br.ReadBoolean();
            if (incomingDateOriginExists) _incomingDateOriginal = new DateTime(br.ReadInt64());

            bool performerOriginExists = br.ReadBoolean();
            if (performerOriginExists) _performerOrigin = new Performer(br);

            _priorityOrigin = new OrderPriority(br);

            bool tradePlatformOriginExists = br.ReadBoolean();
            if (tradePlatformOriginExists) _tradePlatformOrigin = new TradePlatform(br);

            bool publicDeadLineDateOriginExists = br.ReadBoolean();
            if (publicDeadLineDateOriginExists) _publicDeadLineDateOriginal = new DateTime(br.ReadInt64());

            bool categoryOriginExists = br.ReadBoolean();
            if (categoryOriginExists) _categoryOrigin = new OrderCategory(br);

            // Each list is an Int32 count followed by that many items. A count of 0 reads nothing
            // and leaves the list empty.
            int performerCount = br.ReadInt32();
            for (int i = 0; i < performerCount; i++)
                _perfomerList.Add(new Performer(br));

            int priorityCount = br.ReadInt32();
            for (int i = 0; i < priorityCount; i++)
                _priorityList.Add(new OrderPriority(br));

            int tradePlatformCount = br.ReadInt32();
            for (int i = 0; i < tradePlatformCount; i++)
                _tradePlatformList.Add(new TradePlatform(br));

            int categoryCount = br.ReadInt32();
            for (int i = 0; i < categoryCount; i++)
                _categoryList.Add(new OrderCategory(br));

            // Archive date and number come after the lists in the stream, current value first and
            // then original.
            bool archiveDateExists = br.ReadBoolean();
            if (archiveDateExists) _archiveDate = new DateTime(br.ReadInt64());

            bool archiveNumberExists = br.ReadBoolean();
            if (archiveNumberExists) _archiveNumber = br.ReadString();

            bool archiveDateOriginExists = br.ReadBoolean();
            if (archiveDateOriginExists) _archiveDateOrigin = new DateTime(br.ReadInt64());

            bool archiveNumberOriginExists = br.ReadBoolean();
            if (archiveNumberOriginExists) _archiveNumberOrigin = br.ReadString();

            // The comment is the last field the reader consumes; the stream is left positioned
            // right after it.
            bool orderCommentExists = br.ReadBoolean();
            if (orderCommentExists) _orderComment = br.ReadString();
        }

        /// <summary>
        /// Wraps the stream in a BinaryWriter and writes at the stream's current position.
        /// </summary>
        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        /// <summary>
        /// Emits the layout that the BinaryReader constructor reads. Any field added, removed or
        /// reordered here must change there in the same place. Otherwise every later field is read
        /// from the wrong bytes.
        /// </summary>
        public void Write(BinaryWriter bw)
        {
            bw.Write(_orderId);

            // A string goes out as a presence flag, followed by BinaryWriter's length-prefixed
            // string when present.
            bw.Write(_reestrNumber != null);
            if (_reestrNumber != null) bw.Write(_reestrNumber);

            bw.Write(_incomingDate != null);
            // A nullable date is written as its Ticks, an Int64.
            if (_incomingDate != null) bw.Write(_incomingDate.Value.Ticks);

            bw.Write(_performer != null);
            if (_performer != null) _performer.Write(bw);

            // Written unconditionally with no flag, so both priority fields must be set before
            // Write is called.
            _priority.Write(bw);

            bw.Write(_tradePlatform != null);
            if (_tradePlatform != null) _tradePlatform.Write(bw);

            bw.Write(_publicDeadLineDate != null);
            if (_publicDeadLineDate != null) bw.Write(_publicDeadLineDate.Value.Ticks);

            bw.Write(_category != null);
            if (_category != null) _category.Write(bw);
            
            // The originals repeat the current-value sequence, so the reader can rebuild change
            // tracking on the other side.
            bw.Write(_reestrNumberOrigin != null);
            if (_reestrNumberOrigin != null) bw.Write(_reestrNumberOrigin);

            bw.Write(_incomingDateOriginal != null);
            if (_incomingDateOriginal != null) bw.Write(_incomingDateOriginal.Value.Ticks);

            bw.Write(_performerOrigin != null);
            if (_performerOrigin != null) _performerOrigin.Write(bw);

            _priorityOrigin.Write(bw);

            bw.Write(_tradePlatformOrigin != null);
            if (_tradePlatformOrigin != null) _tradePlatformOrigin.Write(bw);

            bw.Write(_publicDeadLineDateOriginal != null);
            if (_publicDeadLineDateOriginal != null) bw.Write(_publicDeadLineDateOriginal.Value.Ticks);

            bw.Write(_categoryOrigin != null);
            if (_categoryOrigin != null) _categoryOrigin.Write(bw);

            // Each list is written as its count first, then each element's own Write, matching the
            // reader's count loop.
            bw.Write(_perfomerList.Count);
            foreach (Performer s in _perfomerList) s.Write(bw);

            bw.Write(_priorityList.Count);
            foreach (OrderPriority s in _priorityList) s.Write(bw);

            bw.Write(_tradePlatformList.Count);
            foreach (TradePlatform s in _tradePlatformList) s.Write(bw);

            bw.Write(_categoryList.Count);
            foreach (OrderCategory item in _categoryList) item.Write(bw);

            // The archive pairs come after the lists, in the order current date, current number,
            // original date, original number.
            bw.Write(_archiveDate != null);
            if (_archiveDate != null) bw.Write(_archiveDate.Value.Ticks);

            bw.Write(_archiveNumber != null);
            if (_archiveNumber != null) bw.Write(_archiveNumber);

            bw.Write(_archiveDateOrigin != null);
            if (_archiveDateOrigin != null) bw.Write(_archiveDateOrigin.Value.Ticks);

            bw.Write(_archiveNumberOrigin != null);
            if (_archiveNumberOrigin != null) bw.Write(_archiveNumberOrigin);

            // The comment is written last, again as a flag followed by the string.
            bw.Write(_orderComment != null);
            if (_orderComment != null) bw.Write(_orderComment);
        }
        #endregion Конструкторы и десириализация
    }
}
