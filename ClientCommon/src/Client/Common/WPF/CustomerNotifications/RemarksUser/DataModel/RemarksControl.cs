using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages.Entities;
using System;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel
{
    /// <summary>
    /// Вспомогательный интерфейс управления данными для замечаний по уведомлениям заказчиков
    /// </summary>
    public abstract class RemarksControl : EntityControlDiagnostics<RemarksEntity>
    {
        /// <summary>
        /// Разрешить обновление данных
        /// </summary>
        public bool AllowRefresh { get; set; } = true;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="entity">Сущность мадели данных</param>
        protected RemarksControl(RemarksEntity entity) : base(entity)
        {
            // Captions the base class uses for the save and refresh operations.
            InfCommit = "Сохранение замечаний";
            InfRefresh = "Обновление замечаний";
        }

        /// <summary>
        /// Идентификатор уведомления заказчику
        /// </summary>
        public int CustomerNotificationId { get; set; }

        /// <summary>
        /// Текущая идентификация пользователя в системе
        /// </summary>
        public string CurrentUserId { get; protected set; }

        /// <summary>
        /// Пользователи
        /// </summary>
        public User[] Users { get; protected set; }

        /// <summary>
        /// Является ли родителем
        /// </summary>
        public bool IsParent { get { return Entity.Parent == null; } }

        /// <summary>
        /// Клонировать модель подчиненного
        /// </summary>
        /// <param name="entity">Модель подчиненного</param>
        public override IEntityControlCustom CreateNew(RemarksEntity entity)
        {
            // Children share the parent's notification id and current user so Author and saving
            // work without a separate fetch.
            RemarksControl control = (RemarksControl)base.CreateNew(entity);

            control.CustomerNotificationId = CustomerNotificationId;
            control.CurrentUserId = CurrentUserId;
            // Copies the array so the child does not share the parent's array; throws if Users was
            // never loaded.
            control.Users = new System.Collections.Generic.List<User>(Users).ToArray();

            return control;
        }
    }

    /// <summary>
    /// Исключение пустого вспомогательного интерфейса управления данными для замечаний по уведомлениям заказчиков
    /// </summary>
    class RemarksControlException : NotImplementedException { }

    /// <summary>
    /// Пустой вспомогательный интерфейс управления данными для замечаний по уведомлениям заказчиков
    /// </summary>
    class RemarksControlEmpty : RemarksControl
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RemarksControlEmpty() : base(new RemarksEntity())
        { }

        /// <summary>
        /// Конструктор
        /// </summary>
        public RemarksControlEmpty(RemarksEntity entity) : base(entity)
        { }

        /// <summary>
        /// Сохранить данные в модели
        /// </summary>
        /// <param name="doWordMainThread">Действие в основном потоке после сохранения</param>
        /// <returns>Флаг успеха операции</returns>
        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            // Placeholder control: any save or refresh fails loudly.
            throw new RemarksControlException();
        }

        /// <summary>
        /// Обновить данные в модели
        /// </summary>
        /// <param name="doWordMainThread">Действие в основном потоке после обновления</param>
        /// <returns>Флаг успеха операции</returns>
        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            throw new RemarksControlException();
        }
    }
}
