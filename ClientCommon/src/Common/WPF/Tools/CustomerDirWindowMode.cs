namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Режим отображения формы Диалога выбора заказчика
    /// </summary>
    public enum CustomerDirWindowMode
    {

        /// <summary>
        /// Простой просмотр с учетом доступных заказчику
        /// </summary>
        SimpleView,

        /// <summary>
        /// Добавить дочерние организации к ОДЗ
        /// </summary>
        AddChildOrganizations,

        /// <summary>
        /// Просмотр подчиненных организаций по выбранному ОДЗ 
        /// </summary>
        SubTreeView,

        /// <summary>
        /// Добавить организации-заказчики на основании которых формируется ОДЗ
        /// </summary>
        SelectDependentCustomers,

        /// <summary>
        /// Добавить организации-заказчики которые рассматриваются в ОДЗ
        /// </summary>
        SelectCustomerObservers,

        /// <summary>
        /// Выбор одного ГРБС 
        /// </summary>
        SelectGRBS,

        /// <summary>
        /// Выбор организации проводящей конкурс
        /// </summary>
        SelectOrganizer,

        /// <summary>
        /// Полномочный представитель
        /// </summary>
        AuthorizedAgency,

        /// <summary>
        /// Select an authorized agency for a customer.
        /// </summary>
        SelectCustomerAuthorizedAgency,

        // режимы, которые задают вызывающие окна (из их вызовов)
        AllowEditCustomers,
        Customers,
        Default,
        ModalSelect,
        MultiSelect,
        Normal,
        OnlyCustomer,
        OnlyCustomers,
        OnlyDepartment,
        Selection,
    }

}
