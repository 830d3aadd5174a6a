/*
 * Represents one remark attached to an order and tracks its edit state. State records whether the
 * remark is new, changed, unchanged or deleted, and ChangesList gathers one readable note per kind
 * of edit. The Text and Fixed setters move an Unchanged remark to Changed and add their note once.
 * Delete, SetChanged and SetUnchanged set the state directly. Constructors choose the starting
 * state, and a stream constructor and Write carry all fields, including State and ChangesList, in
 * one fixed binary order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Messages.Entities;
using Velvotra.Serialization;

namespace Velvotra.Messages.Orders
{
    [DataContract]
    public class OrderRemark : ISerializable
    {
        #region private /readonly

        /// <summary>
        /// Backing field for Fixed. It is a DataMember, but _deleted and _changesList are not, so
        /// Deleted and ChangesList are carried only in the binary form.
        /// </summary>
        [DataMember(Name = "_fixed")]
        private bool _fixed;
        private bool _deleted;
        private List<string> _changesList;

        #endregion

        #region Properties

        /// <summary>
        /// Null for remarks built by the new-remark constructors. The full-argument constructor and
        /// the stream constructor set it, and Write stores a presence flag for it.
        /// </summary>
        [DataMember(Name = "ID")] public int? ID { get; private set; }

        /// <summary>
        /// ID пользователя - автора
        /// </summary>
        [DataMember(Name = "UserId")]
        public string UserId { get; set; }

        /// <summary>
        /// Имя пользователя - автора
        /// </summary>
        [DataMember(Name = "UserName")]
        public string UserName { get; private set; }

        /// <summary>
        /// Номер телефона пользователя - автора
        /// </summary>
        [DataMember(Name = "UserTelephone")]
        public string UserTelephone { get; private set; }

        /// <summary>
        /// Адрес эл/почты пользователя - автора
        /// </summary>
        [DataMember(Name = "UserEmail")]
        public string UserEmail { get; private set; }

        /// <summary>
        /// Код заказа
        /// </summary>
        [DataMember(Name = "Order")]
        public int Order { get; private set; }

        /// <summary>
        /// Содержание
        /// </summary>
        [DataMember(Name = "Text")]
        public string Text
        {
            get { return _text; }
            set
            {
                // Any assignment, even of the same text, moves an Unchanged remark to Changed.
                // Added and Deleted states are left as they are.
                if (State == UnitState.Unchanged)
                    State = UnitState.Changed;

                // The note is recorded at most once and only when the value really differs. While
                // ChangesList is null, as during the template constructor, no note is kept.
                if (ChangesList != null)
                {
                    if (!ChangesList.Exists(x => x == "Изменен текст замечания") && _text != value)
                        ChangesList.Add("Изменен текст замечания");
                }

                _text = value;
            }
        }

        /// <summary>
        /// Время создания
        /// </summary>
        [DataMember(Name = "Date")]
        public DateTime? Date { get; private set; }

        /// <summary>
        /// Статус заказа, для которого сделано замечание
        /// </summary>
        [DataMember(Name = "OrderStatus")]
        public string OrderStatus { get; private set; }

        /// <summary>
        /// Статус заказа, для которого сделано замечание
        /// </summary>
        [DataMember(Name = "OrderStatusText")]
        public string OrderStatusText { get; set; }

        /// <summary>
        /// ID типа замечания
        /// </summary>
        [DataMember(Name = "TypeId")]
        public int? TypeId { get; set; }

        [DataMember(Name = "TypeName")]
        public string TypeName { get; set; }

        [DataMember(Name = "NMC")]
        public decimal NMC { get; set; }

        [DataMember(Name = "CorrectedNMC")]
        public decimal CorrectedNMC { get; set; }

        /// <summary>
        /// Not a DataMember, so only the binary stream form carries it.
        /// </summary>
        public bool FixedNMC { get; set; }

        /// <summary>
        /// Отметка об исправленном замечании
        /// </summary>
        [DataMember(Name = "Fixed")]
        public bool Fixed
        {
            get { return _fixed; }
            set
            {
                if (State == UnitState.Unchanged)
                    State = UnitState.Changed;

                // Same rule as Text: the note is added once and only for a real change. This
                // setter reads ChangesList without a null check, so the list must exist.
                if (!ChangesList.Exists(x => x == "Отметка об исправленном замечании") && _fixed != value)
                    ChangesList.Add("Отметка об исправленном замечании");

                _fixed = value;
            }
        }

        /// <summary>
        /// Удалить замечание:
        /// true - удалить (отметка замечания заказа удалена)
        /// false - не удалять
        /// </summary>
        public bool Deleted
        {
            get { return _deleted; }
            // Sets only the flag. Unlike Delete(), this setter leaves State unchanged.
            set { _deleted = value; }
        }

        /// <summary>
        /// Только для чтения.
        /// </summary>
        [DataMember(Name = "ReadOnly")]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Принадлежит к плану/отчету
        /// </summary>
        [DataMember(Name = "BelongToPlan")]
        public bool BelongToPlan { get; set; }

        [DataMember(Name = "UnFixed")]
        public bool UnFixed { get; set; }

        /// <summary>
        /// Changed only inside the class: by the constructors, the Text and Fixed setters, Delete,
        /// SetChanged, SetUnchanged and the stream reader.
        /// </summary>
        [DataMember(Name = "State")] public UnitState State { get; private set; }

        /// <summary>
        /// ID расширенного типа
        /// </summary>
        [DataMember(Name = "OrderFormFieldsPromptId")]
        public int? OrderFormFieldsPromptId { get; set; }

        /// <summary>
        /// Дата фиксации(ф-я Ревизора)
        /// </summary>
        [DataMember(Name = "FixDate")]
        public DateTime? FixDate { get; set; }

        /// <summary>
        /// Номер проверки(ф-я Ревизора)
        /// </summary>
        [DataMember(Name = "CheckNumber")]
        public string CheckNumber { get; set; }

        /// <summary>
        /// Комментарии к замечанию по заказу(вид-ть Ревизора)
        /// </summary>
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        public void Delete()
        {
            // Marks the remark deleted in both ways: State for change processing and the Deleted
            // flag.
            State = UnitState.Deleted;
            _deleted = true;
        }

        public List<string> ChangesList
        {
            get { return _changesList; }
            set { _changesList = value; }
        }

        #endregion

        #region Serialization

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            // Resets only State. ChangesList keeps its notes.
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Starts empty, so a new remark has a string for Write, which writes Text with no presence
        /// flag.
        /// </summary>
        private string _text = string.Empty;

        #endregion

        public OrderRemark(int orderId, string orderStatus)
        {
            // A new remark for an order: State is Added, there is no ID, and ChangesList is empty.
            State = UnitState.Added;
            Order = orderId;
            OrderStatus = orderStatus;
            ChangesList = new List<string>();
        }

        public OrderRemark(int id, string userId, string userName, int order, string text, DateTime date,
            string orderStatus, bool isfixed, int? typeId, string typeName, decimal nmc, decimal correctedNMC, bool fixedNMC,
            bool isdeleted, bool readOnly, bool belongToPlan, bool unFixed, string telephone, string email, int? orderFormFieldsPromptId = null, DateTime? fixDate = null, string checkNumber = null,
            string comment = null)
        {
            // Loads an existing remark with State Unchanged. _text and _fixed are set directly,
            // bypassing their setters, so no notes are recorded.
            State = UnitState.Unchanged;
            ID = id;
            UserId = userId;
            UserName = userName;
            this.UserTelephone = telephone;
            this.UserEmail = email;
            Order = order;
            _text = text;
            Date = date;
            _fixed = isfixed;
            OrderStatus = orderStatus;
            TypeId = typeId;
            TypeName = typeName;
            NMC = nmc;
            CorrectedNMC = correctedNMC;
            FixedNMC = fixedNMC;
            _deleted = isdeleted;
            ReadOnly = readOnly;
            BelongToPlan = belongToPlan;
            UnFixed = unFixed;
            OrderFormFieldsPromptId = orderFormFieldsPromptId;
            FixDate = fixDate;
            CheckNumber = checkNumber;
            Comment = comment;
            ChangesList = new List<string>();
        }

        

        public OrderRemark(int orderId, string orderStatus, OftenUsedOrderRemark oftenUsedOrderRemark)
        {
            // Builds a remark from a template. Text goes through its setter while ChangesList is
            // still null, so no note is recorded. State is then set to Added, overriding whatever
            // the setter did.
            Order = orderId;
            OrderStatus = orderStatus;
            TypeId = oftenUsedOrderRemark.OrderRemarksTypeId;
            BelongToPlan = oftenUsedOrderRemark.BelongToPlan;
            OrderFormFieldsPromptId = oftenUsedOrderRemark.OrderFormFieldsPromptId;
            Text = oftenUsedOrderRemark.RemarkText;
            CheckNumber = oftenUsedOrderRemark.CheckNumber;
            State = UnitState.Added;
            ChangesList = new List<string>();
        }

        public OrderRemark()
        {
            State = UnitState.Added;
            ChangesList = new List<string>();
        }

        /// <summary>
        /// Reads fields in the order Write emits them. Text and Fixed are assigned through their
        /// fields so the setters' tracking does not fire. State is restored from the stream near
        /// the end.
        /// </summary>
        public OrderRemark(Stream stream)
        {
            ChangesList = new List<string>();

            var br = new BinaryReader(stream);

            if (br.ReadBoolean())
                ID = br.ReadInt32();

            if (br.ReadBoolean())
                UserId = br.ReadString();

            if (br.ReadBoolean())
                UserName = br.ReadString();

            // Telephone and email have no presence flag. Write sends an empty string for null, so
            // a null value comes back as an empty string.
            UserTelephone = br.ReadString();

            UserEmail = br.ReadString();

            if (br.ReadBoolean())
                OrderStatus = br.ReadString();

            Order = br.ReadInt32();

            _text = br.ReadString();

            if (br.ReadBoolean())
            {
                var ticks = br.ReadInt64();
                Date = new DateTime(ticks);
            }

            _fixed = br.ReadBoolean();

            _deleted = br.ReadBoolean();

            if (br.ReadBoolean())
                TypeId = br.ReadInt32();

            // TypeName, CheckNumber and Comment likewise come back empty rather than null.
            TypeName = br.ReadString();

            NMC = br.ReadDecimal();
            CorrectedNMC = br.ReadDecimal();
            FixedNMC = br.ReadBoolean();

            ReadOnly = br.ReadBoolean();

            BelongToPlan = br.ReadBoolean();

            UnFixed = br.ReadBoolean();

            if (br.ReadBoolean())
                OrderFormFieldsPromptId = br.ReadInt32();

            if (br.ReadBoolean())
                FixDate = new DateTime(br.ReadInt64());

            CheckNumber = br.ReadString();
            Comment = br.ReadString();

            // State is stored as its Int32 enum value.
            State = (UnitState)br.ReadInt32();

            {
                // ChangesList is an Int32 count followed by that many strings, appended to the
                // list created at the top.
                var count = br.ReadInt32();
                for (var i = 0; i < count; i++)
                    ChangesList.Add(br.ReadString());
            }
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);

            bw.Write(ID != null);
            if (ID != null)
                bw.Write(ID.Value);

            // UserId, UserName and OrderStatus are flagged with IsNullOrEmpty. An empty string is
            // therefore written as absent and read back as null.
            bw.Write(!string.IsNullOrEmpty(UserId));
            if (!string.IsNullOrEmpty(UserId))
                bw.Write(UserId);

            bw.Write(!string.IsNullOrEmpty(UserName));
            if (!string.IsNullOrEmpty(UserName))
                bw.Write(UserName);

            bw.Write(UserTelephone ?? string.Empty);

            bw.Write(UserEmail ?? string.Empty);

            bw.Write(!string.IsNullOrEmpty(OrderStatus));
            if (!string.IsNullOrEmpty(OrderStatus))
                bw.Write(OrderStatus);

            bw.Write(Order);

            // Text is written with no presence flag. BinaryWriter.Write(string) rejects null, so
            // Text must be non-null here.
            bw.Write(Text);

            bw.Write(Date != null);
            if (Date != null)
                bw.Write(Date.Value.Ticks);

            bw.Write(_fixed);

            bw.Write(_deleted);

            bw.Write(TypeId != null);
            if (TypeId != null)
                bw.Write(TypeId.Value);

            bw.Write(TypeName ?? string.Empty);

            // Decimals are written in BinaryWriter's 16-byte decimal form and read back by
            // ReadDecimal.
            bw.Write(NMC);
            bw.Write(CorrectedNMC);
            bw.Write(FixedNMC);

            bw.Write(ReadOnly);

            bw.Write(BelongToPlan);

            bw.Write(UnFixed);

            bw.Write(OrderFormFieldsPromptId != null);
            if (OrderFormFieldsPromptId != null)
                bw.Write(OrderFormFieldsPromptId.Value);

            bw.Write(FixDate != null);
            if (FixDate != null)
                bw.Write(FixDate.Value.Ticks);

            bw.Write(CheckNumber ?? string.Empty);

            bw.Write(Comment ?? string.Empty);

            // State goes out as its Int32 value, just before ChangesList.
            bw.Write((int)State);

            bw.Write(ChangesList.Count);
            foreach (string item in ChangesList)
                bw.Write(item);
        }

        /// <summary>
        /// Создает новый экземпляр OrderRemark с полями из оригинала
        /// (в отличии от поведения C# по умолчанию при новом сохранении, когда копия и оригинал имеют общие ссылки)
        /// </summary>
        /// <returns></returns>
        public OrderRemark CreateNewCopy()
        {
            // The copy is a new, unsaved remark: the (order, status) constructor gives it State
            // Added, no ID and a fresh ChangesList. Only text, type, plan flag, prompt id and the
            // two NMC values are copied; author, dates, fixed flags and comments are not. Text
            // goes through its setter after the list exists, and _text starts empty. So copying
            // any non-empty text adds the text-change note to the copy's ChangesList.
            return new OrderRemark(Order, OrderStatus)
            {
                Text = Text,

                TypeId = TypeId,
                TypeName = TypeName,
                BelongToPlan = BelongToPlan,
                OrderFormFieldsPromptId = OrderFormFieldsPromptId,

                NMC = NMC,
                CorrectedNMC = CorrectedNMC
            };
        }
    }
}
