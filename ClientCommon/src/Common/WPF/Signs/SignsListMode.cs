namespace Velvotra.Common.WPF.Signs
{
    /// <summary>
    /// Режим открытия формы "Подписи"
    /// </summary>
    public enum SignsListMode
    {
        /// <summary>
        /// Подписи к заявке
        /// </summary>
        Order,

        /// <summary>
        /// Подписи к договору
        /// </summary>
        Contract,

        /// <summary>
        /// Подписи к плану
        /// </summary>
        Plan,

        /// <summary>
        /// Подписи к плану закупок
        /// </summary>
        PurchasePlan,

        /// <summary>
        /// Подписи к плану закупок
        /// </summary>
        PurchasePlanDoc,

        /// <summary>
        /// Подписи к строке плана закупок  по 223 фз
        /// </summary>
        PurchasePlan223Row,

        /// <summary>
        /// Подписи к плану закупок
        /// </summary>
        PurchasePlan223,

        /// <summary>
        /// Подписи к плану закупок
        /// </summary>
        PurchasePlan223Doc,

        /// <summary>
        /// Подписи к документу договора
        /// </summary>
        DogovorDocument,

        /// <summary>
        /// Подписи к документу плана
        /// </summary>
        PlanDocument,
        
        /// <summary>
        /// Подписи к соглашению с заказчиком по ведомственному перечню
        /// </summary>
        CustomerAgreement,

        /// <summary>
        /// Подписи к уведомлению о включении заказчика в план закупок
        /// </summary>
        CustomerNotification,

        /// <summary>
        /// Подписи к нормативу пересчета
        /// </summary>
        Rationing,

        /// <summary>
        /// Подписи к экземпляру шаблона документа
        /// </summary>
        CoopCompTemplateDocument,

        /// <summary>
        /// Подписи к договору (до реализации договоров)
        /// </summary>
        Dogovor,

        /// <summary>
        /// Подписи к проекту Контракта из заявки
        /// </summary>
        OrderClauses,

        /// <summary>
        /// Подписи конкурса
        /// </summary>
        Competition,

        /// <summary>
        /// Подписи к пункту чек-листа из прикрепленных документов
        /// </summary>
        CheckListDoc,

        /// <summary>
        /// Подписи к чек-листу
        /// </summary>
        CheckList,

        /// <summary>
        /// Подписи к документам плана конкурсной закупки
        /// </summary>
        TenderPlanDoc,

        /// <summary>
        /// Подписи к документам заседания межидела
        /// </summary>
        InterdepartmentalComissionSessionDoc,

        /// <summary>
        /// Подписи к договору (реестр договоров)
        /// </summary>
        Dogovors

    }
}
