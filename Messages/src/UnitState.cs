namespace Velvotra
{
    /// <summary>
    /// Состояние объекта относительно сохранённого на сервере. Пишется в поток как Int32.
    /// Undefined означает "состояние не задано" (например, "оставить как у источника" при копировании).
    /// </summary>
    public enum UnitState
    {
        Unchanged = 0,
        Added = 1,
        Changed = 2,
        Deleted = 3,
        Undefined = -1,
        // имена, под которыми часть кода (ClientOperator, ClientCommon) пишет те же состояния
        New = Added,
        Insert = Added,
        Delete = Deleted,
        None = Unchanged,
        NoAction = Unchanged,
        Add = Added,
        Modified = Changed,
        Unmodified = Unchanged,
        // заявка и позиция заявки (Order, OrderPosition) — без изменений
        NotChanged = Unchanged,
        NoChanges = Unchanged,
        // Unstate у сущностей WPF — "состояние сброшено": строка не считается изменённой
        Unstate = Unchanged,
        // Default у связей строки плана (PreferenceView) — отменить пометку удаления
        Default = Unchanged,
        // строка плана (PlanPosEdit): Original — как получено с сервера, PropertiesChanged — копия для сравнения изменений,
        // ForAdding — заготовка строки в таблице, ещё не добавленная (только на клиенте)
        Original = Unchanged,
        PropertiesChanged = Changed,
        ForAdding = 4,
        // замечание по заявке, отменённое до сохранения (OrderRemarksForm не отправляет его на сервер)
        Canceled = 5,
        // ответ общественного обсуждения, ставший неактуальным (в ленте не показывается); код сервера нигде не виден, взят следующий свободный
        IsObsolite = 6
    }
}
