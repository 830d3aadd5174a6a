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
        CatalogType = 15
    }
}
