namespace Velvotra.Messages
{
    /// <summary>
    /// Unknown is -1, so default(FilterControlType) is TextEditType, not Unknown.
    /// </summary>
    public enum FilterControlType
    {
        Unknown = -1,
        TextEditType = 0,
        ButtonEditType = 1,
        DatePeriodType = 2,
        ComboBoxType = 3,
        DecimalPeriodType = 4,
        CheckBoxType = 5,
        ListBoxType = 6,
        KBKType = 7,
        SpinEditType = 8,
        ImageListType = 9,
        DocumentStatusChangeType = 10,
        StringArrayType = 11,
        ComboBoxTypeOnlyOne = 12,
        NumericEditType = 13,
        DoublePeriodType = 14,
        CatalogType = 15,
        // Виды фильтров панели реестров WPF (CustomFilterControl: ключи шаблонов совпадают с именами)
        NotSet,
        InputText,
        InputTextWithButton,
        MultiLineTextControl,
        StrictControl,
        ButInpUd,
        BoolBtn,
        DateTime,
        ComboBox,
        ButtonCheckBox,
        ChechBox,
        DecimalPeriod,
        DoublePeriod,
        KBKControl,
        TextWithSpinEdit,
        ComboBoxMulty,
        // Текстовый фильтр с условием (UC_Plan: наименования заказчиков, ОКПД, проекта)
        TextCondition,
        // Виды фильтров реестров закупок, документации, шаблонов, проверочных листов и шаблонов отчетов
        AutoSearchControl,
        NumberControl,
        CheckBoxListBoxEdit,
        Alphanumeric,
        MultiText,
        CheckBoxList,
        akTextBox,
        akMultiEdit,
        AutoCompleteTextBox,
        Single,
        // Виды фильтров реестров оператора (UC_Limits, UC_Complains, UC_PurchasePlan, UC_CustomerReports, UC_AnalyticsReestr, UC_PreliminaryOrder, UC_RequestQuotations)
        Value,
        EnumType,
        KBK,
        CustomersDataCeil,
        EisReestrNumber,
        DropDownList,
        TextComparison,
        ButtonEdit,
        NumberAndList,
        Button,
        // Виды фильтров реестров документов заказов, общественных обсуждений, предложений и договоров (UC_OrderDocuments, UC_PublicDiscussions, UC_OfferPrice, UC_DogovorQualifiers)
        CheckListBox,
        StringPart,
        String,
        AutoCompletedComboBox,
        YearMonth,
        // Номера в реестре контрактов (UC_ContractsDirectory)
        CustomNumbers,
        // Текстовый фильтр реестра заявок (UCOrders: реестровый номер, ИКЗ, годы)
        Text,
        // Текстовый фильтр с отменой ввода (UC_Ticket: наименование заказчика)
        TextBoxUndo,
        // Список целых через запятую (MainForm: реестровые номера заявок)
        ListBoxInt
    }
}
