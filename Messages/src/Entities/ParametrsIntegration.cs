// Written from its callers: a parameter of the document patterns integration and the rules that give
// its value from the head attributes of a document (UC_ParametrsIntegrationElement, Wnd_ParametrsIntegrationEditor).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Параметр интеграции. Вид (CalcType): constanttext - постоянный текст Value; userfreeedittext - текст пользователя
    /// (в окне без права правки - постоянный); document_attribsequence - значения атрибутов шапки, имена полей которых
    /// перечислены в Value через ';'; calc и calcsewedcode - первое по Sort правило Calcs, условие которого выполнено.
    /// </summary>
    public class ParametrsIntegration : BaseDataClass, INotifyPropertyChanged
    {
        /// <summary>
        /// These are the CalcType values the Is* checks recognise. Is compares them ignoring case,
        /// so "Calc" also counts as "calc".
        /// </summary>
        public static readonly string[] CalcTypes = { "constanttext", "userfreeedittext", "document_attribsequence", "calc", "calcsewedcode" };

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// With the empty default, no Is check matches, and GetValue falls through to the stored
        /// Value and Value_IsChecked.
        /// </summary>
        public string CalcType { get; set; } = string.Empty;
        public string Value { get; set; }
        public bool? Value_IsChecked { get; set; }
        public int? MaxLength { get; set; }
        public string ToolTipComment { get; set; }
        public bool Document_AttribSequenceAllowEditIfEmpty { get; set; }
        public List<ParametrsIntegrationCalc> Calcs { get; set; } = new List<ParametrsIntegrationCalc>();

        public ParametrsIntegrationCalc[] CalcsNonDeleted
        {
            // Deleted and detached rules are dropped and the rest are ordered by Sort. OrderBy is
            // stable, so rules with equal Sort keep their list order. The array is rebuilt on
            // every access.
            get { return Calcs.Where(x => !x.IsDeletedOrDetachedState()).OrderBy(x => x.Sort).ToArray(); }
        }

        public string LogicAsString
        {
            // Example: CalcType "calc", Value empty, and one rule give "calc: " followed by a line
            // break and then "1. equals(Status, 2) => text(Yes)".
            get { return CalcType + ": " + Value + string.Concat(CalcsNonDeleted.Select(x => "\r\n" + x)); }
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool Is(string calcType)
        {
            return string.Equals(CalcType, calcType, StringComparison.CurrentCultureIgnoreCase);
        }

        public bool IsConstantText(bool isCanEditableByUser)
        {
            // userfreeedittext counts as constant text when the user may not edit it. For that
            // type, exactly one of IsConstantText and IsUserFreeEditText is true for a given flag.
            return Is("constanttext") || (!isCanEditableByUser && Is("userfreeedittext"));
        }

        public bool IsUserFreeEditText(bool isCanEditableByUser)
        {
            return isCanEditableByUser && Is("userfreeedittext");
        }

        public bool IsDocument_AttribSequence(bool isCanEditableByUser)
        {
            return Is("document_attribsequence");
        }

        public bool IsCalc(bool isCanEditableByUser)
        {
            return Is("calc");
        }

        public bool IsCalcSewedCode(bool isCanEditableByUser)
        {
            return Is("calcsewedcode");
        }

        /// <summary>
        /// Постоянный текст с заданным значением пользователь не меняет
        /// </summary>
        public static bool IsReadOnlySpecialRequirements(ParametrsIntegration p)
        {
            // This is false for a null parameter and for an empty or null Value, so an empty
            // constant can still be filled in.
            return p != null && p.Is("constanttext") && !string.IsNullOrEmpty(p.Value);
        }

        /// <summary>
        /// Значения атрибутов шапки по списку имен полей; null - атрибутов нет
        /// </summary>
        public static Tuple<bool?, string>[] UpdateByDocument_Attrib_GetSequence(ParametrsIntegration p, bool isCanEditableByUser, int? customerId, IEnumerable<Uniform_Head> headAttributes)
        {
            // Null means the parameter or the attributes are absent. An empty array means that no
            // listed field was found.
            if (p == null || headAttributes == null)
                return null;
            // Value "Name;;Code" looks up "Name" and then "Code". Empty pieces are dropped and
            // names are trimmed. Names with no matching attribute are skipped, and the order of
            // Value is kept.
            return (p.Value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => FindAttribute(headAttributes, customerId, name.Trim()))
                .Where(x => x != null)
                .Select(x => Tuple.Create((bool?)x.Attrib_BoolValue, x.Attrib_TextValue))
                .ToArray();
        }

        public static string GetCalcResult(ParametrsIntegration p, bool isCanEditableByUser, int? customerId, IEnumerable<Uniform_Head> headAttributes)
        {
            // No data context is passed, so the rules can only read head attributes, and only the
            // text half of the result is returned.
            return GetCalcSewedCodeResult(p, isCanEditableByUser, customerId, headAttributes, null)?.Item2;
        }

        /// <summary>
        /// Первое по порядку правило, условие которого выполнено; поле ищется в атрибутах шапки, затем в свойствах dataContext
        /// </summary>
        public static Tuple<bool?, string> GetCalcSewedCodeResult(ParametrsIntegration p, bool isCanEditableByUser, int? customerId, IEnumerable<Uniform_Head> headAttributes, object dataContext)
        {
            if (p == null || headAttributes == null)
                return null;
            // The lookup captures customerId, so every rule sees the same customer filter.
            Func<string, Uniform_Head> attribute = name => FindAttribute(headAttributes, customerId, name);
            // Rules are applied lazily in Sort order, and evaluation stops at the first non-null
            // result. A rule whose condition passes but whose "field" target is missing returns
            // null, so the next rule is tried. If nothing matches, the result is null.
            return p.CalcsNonDeleted.Select(x => x.Apply(attribute, dataContext)).FirstOrDefault(x => x != null);
        }

        public static Tuple<bool?, string> GetValue(ParametrsIntegration p, bool isCanEditableByUser, int? customerId, IEnumerable<Uniform_Head> headAttributes, object dataContext)
        {
            if (p == null)
                return null;
            // For an attribute sequence, the result is the first found attribute with non-empty
            // text. It is null when none has text.
            if (p.IsDocument_AttribSequence(isCanEditableByUser))
                return UpdateByDocument_Attrib_GetSequence(p, isCanEditableByUser, customerId, headAttributes)?.FirstOrDefault(x => !string.IsNullOrEmpty(x.Item2));
            if (p.IsCalc(isCanEditableByUser) || p.IsCalcSewedCode(isCanEditableByUser))
                return GetCalcSewedCodeResult(p, isCanEditableByUser, customerId, headAttributes, dataContext);
            // Constant text, free user text and any unrecognised CalcType all return the stored
            // value and checkbox as they are.
            return Tuple.Create(p.Value_IsChecked, p.Value);
        }

        private static Uniform_Head FindAttribute(IEnumerable<Uniform_Head> headAttributes, int? customerId, string fieldName)
        {
            // The field name must match exactly, including case. An attribute with null Cust_Id
            // applies to every customer; otherwise Cust_Id must equal customerId. When customerId
            // is null, only the common attributes match. The first match in sequence order wins.
            return headAttributes.FirstOrDefault(x => x.Document_Attrib_FieldName == fieldName && (x.Cust_Id == null || x.Cust_Id == customerId));
        }
    }

    /// <summary>
    /// Правило вычисления параметра: если (IfMethodName над полем IfField и значением IfValue), то (ThenMethodName с ThenValue)
    /// </summary>
    public class ParametrsIntegrationCalc : BaseDataClass
    {
        /// <summary>
        /// Apply's switch treats "always", and any name it does not know, as a passed condition.
        /// </summary>
        public static readonly string[] IfMethodNames = { "always", "equals", "notempty", "checked" };
        public static readonly string[] ThenMethodNames = { "text", "field" };

        public int ParametrsIntegrationId { get; set; }
        public int Sort { get; set; }
        public string IfMethodName { get; set; } = "always";
        public string IfField { get; set; }
        public string IfValue { get; set; }
        public string ThenMethodName { get; set; } = "text";
        public string ThenValue { get; set; }

        internal Tuple<bool?, string> Apply(Func<string, Uniform_Head> attribute, object dataContext)
        {
            var ifField = Field(attribute, dataContext, IfField);
            bool passed;
            switch (IfMethodName)
            {
                // The text is compared ordinally and with case. Example: with IfValue "2", an
                // attribute whose text is "2" passes; a missing field fails.
                case "equals": passed = ifField != null && ifField.Item2 == IfValue; break;
                case "notempty": passed = !string.IsNullOrEmpty(ifField?.Item2); break;
                // Only a flag that is exactly true passes; false and null both fail.
                case "checked": passed = ifField?.Item1 == true; break;
                default: passed = true; break;
            }
            if (!passed)
                return null;
            // With "field", the rule yields that field's value, or null if the field is missing,
            // so the caller moves on. Any other method returns ThenValue as text with a null flag.
            return ThenMethodName == "field" ? Field(attribute, dataContext, ThenValue) : Tuple.Create((bool?)null, ThenValue);
        }

        private static Tuple<bool?, string> Field(Func<string, Uniform_Head> attribute, object dataContext, string name)
        {
            // An empty name yields null without a lookup, so "always" rules with no IfField still
            // work.
            if (string.IsNullOrEmpty(name))
                return null;
            // A head attribute wins over a data-context property of the same name.
            var head = attribute(name);
            if (head != null)
                return Tuple.Create((bool?)head.Attrib_BoolValue, head.Attrib_TextValue);
            // The property is found by reflection using its exact public name. A missing property
            // or a null value gives null.
            var value = dataContext?.GetType().GetProperty(name)?.GetValue(dataContext);
            // The flag is set only when the property value is a bool. Example: true gives (true,
            // "True"), and 5 gives (null, "5").
            return value == null ? null : Tuple.Create(value as bool?, value.ToString());
        }

        public override string ToString()
        {
            return Sort + ". " + IfMethodName + "(" + IfField + ", " + IfValue + ") => " + ThenMethodName + "(" + ThenValue + ")";
        }
    }
}
