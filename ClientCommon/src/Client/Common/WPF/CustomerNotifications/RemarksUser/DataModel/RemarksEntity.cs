using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using System;
using System.Linq;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel
{
    /// <summary>
    /// Модель данных для замечаний по уведомлению заказчика
    /// </summary>
    public class RemarksEntity : EntityDataCustom<RemarksEntity, CustomerNotificationsRemarksTable>
    {
        private bool _isRevise;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="parent">Родительская модель</param>
        public RemarksEntity(IEntityCustom parent = null) :  base(parent)
        {
            Source = new CustomerNotificationsRemarksTable();

            // Mirrors every entity state change into the row's UnitState, which the server reads
            // when saving.
            StateChanged += (object s, StateChangedEventArgs e) => { OnStateChanged(this, s, e); };
        }

        #region Properties

        /// <summary>
        /// Уникальный идентификатор замечания
        /// </summary>
        public override object UniqueId
        {
            // Unsaved remarks have id 0, so the base identity is used until the database assigns
            // one.
            get { return Remarks_Id == 0 ? base.UniqueId : Remarks_Id; }
        }

        /// <summary>
        /// Уникальный идентификатор замечания в БД
        /// </summary>
        public int Remarks_Id { get => Source.CustomerNotificationsRemarks_Id;
            set => Source.CustomerNotificationsRemarks_Id = value; }

        /// <summary>
        /// Уникальный идентификатор уведомления заказчика в БД
        /// </summary>
        public int CustomerNotifications_Id { get => Source.CustomerNotifications_Id;
            set => Source.CustomerNotifications_Id = value; }

        /// <summary>
        /// Идентификатор пользователя
        /// </summary>
        public string User_Id
        {
            get => Source.User_Id;
            // Setter routes through OnPropertyCached so the change is tracked against the cached
            // value.
            set => Source.User_Id = this.OnPropertyCached(Source.User_Id, value);
        }

        /// <summary>
        /// Текст замечания
        /// </summary>
        public string Comment
        {
            get => Source.Comment;
            set => Source.Comment = this.OnPropertyCached(Source.Comment, value);
        }

        /// <summary>
        /// Признак того, что замечание исправлено
        /// </summary>
        public bool Fixed
        {
            get => Source.Fixed;
            set => Source.Fixed = this.OnPropertyCached(Source.Fixed, value);
        }

        /// <summary>
        /// Дата и время установки замечания
        /// </summary>
        public DateTime TS { get => Source.TS; }

        /// <summary>
        /// Редактирование замечания
        /// </summary>
        public bool IsRevise { get => _isRevise; set { _isRevise = value; OnPropertyChanged(nameof(IsRevise)); } }

        /// <summary>
        /// Управление данными
        /// </summary>
        public RemarksControl Control { get => base.Control as RemarksControl; }

        #endregion

        #region Methods

        /// <summary>
        /// Клонировать модель
        /// </summary>
        /// <returns>Результат выполнения операции</returns>
        protected override object CloneEx()
        {
            RemarksEntity result = base.CloneEx() as RemarksEntity;

            // The handler is attached to the clone, so state changes update the clone's own row,
            // not this one's.
            result.StateChanged += (object s, StateChangedEventArgs e) => { OnStateChanged(result, s, e); };
            // A new row object is created so the clone and the original do not share one Source.
            result.Source = new CustomerNotificationsRemarksTable()
            {
                CustomerNotificationsRemarks_Id = Source.CustomerNotificationsRemarks_Id,
                CustomerNotifications_Id = Source.CustomerNotifications_Id,
                User_Id = Source.User_Id,
                Comment = Source.Comment,
                Fixed = Source.Fixed,
                TS = Source.TS
            };
            return result;
        }

        /// <summary>
        /// Ипортировать данные в модель
        /// </summary>
        /// <param name="source">Источник импортируемых данных</param>
        /// <returns>Флаг успеха операции</returns>
        protected override bool ImportEx(CustomerNotificationsRemarksTable source)
        {
            bool result = base.ImportEx(source);
            // Raised by hand because the bound properties read Source directly.
            OnPropertyChanged(nameof(Comment));
            OnPropertyChanged(nameof(Fixed));
            OnPropertyChanged(nameof(State));
            return result;
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        /// <param name="entity">Модель данных</param>
        protected override bool LoadEx(IEntityCustom<CustomerNotificationsRemarksTable> entity)
        {
            bool result = base.LoadEx(entity);
            OnPropertyChanged(nameof(Comment));
            OnPropertyChanged(nameof(Fixed));
            OnPropertyChanged(nameof(State));
            return result;
        }

        protected static void OnStateChanged(IEntityCustom<CustomerNotificationsRemarksTable> entity, object sender, StateChangedEventArgs e)
        {
            // Entities in Ignore state never touch the row state.
            if (entity.State == EntityState.Ignore)
                return;

            switch (e.State)
            {
                case EntityState.Unstate:
                // These states leave the row state as it was.
                case EntityState.Unconfirm:
                    break;
                case EntityState.Added:
                    entity.Source.State = UnitState.Add;
                    break;
                case EntityState.Deleted:
                    entity.Source.State = UnitState.Delete;
                    break;
                case EntityState.Modified:
                    entity.Source.State = UnitState.Modified;
                    break;
                case EntityState.Unmodified:
                    // An unmodified entity maps back to Unstate so the row is not sent as changed.
                    entity.Source.State = UnitState.Unstate;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Автор замечания
        /// </summary>
        public string Author { get => Control?.Users.FirstOrDefault(x => x.UserId == User_Id)?.UserName; }

        /// <summary>
        /// Дать модели собственное управление данными (копия управления родителя): обновление и сохранение только этого замечания
        /// </summary>
        public void SetControlPersonal()
        {
            (Parent as RemarksEntity)?.Control?.CreateNew(this);
        }

        /// <summary>
        /// Вернуть модели управление данными родителя
        /// </summary>
        public void SetControlParent()
        {
            base.Control = (Parent as RemarksEntity)?.Control;
        }

        #endregion
    }

    /// <summary>
    /// Модель данных для пустой модели замечания
    /// </summary>
    public class RemarksEntityEmpty : RemarksEntity
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RemarksEntityEmpty() : base()
        { }
    }
}
