/*
 * Supplies the plan-position edit window with XAML helpers. Template selectors pick a grid cell
 * editor from the row's data, and converters decide editability, visibility, year captions and
 * month-end dates from bound values. The editability converters derive from MarkupExtension and
 * return themselves, so markup can create them inline. Each reads its inputs by position in the
 * binding's value array and returns true when the array is too short or a checked slot is null.
 * PlanStaticMethod gathers static helpers over the shared Parameters settings and SystemUUID
 * region flags: settings lists parsed and cached, single-supplier checks, OKPD prefix checks,
 * act-name lookup and document upload.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Velvotra.Client.Operator.WPF.Planning
{
    public partial class PlanPosEdit : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Edit is 0 and the other members are distinct powers of two, so their numeric values do
        /// not overlap.
        /// </summary>
        public enum EditingType
        {
            Edit = 0,
            AddPropose = 1,
            ChangesKBK = 2,
            ChangesDate = 4
        }
    }
    /// <summary>
    /// Выбор шаблона ячейки значения характеристики позиции
    /// </summary>
    public class AttribValueCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The cast expects GridCellData; a null item falls through to the final null, which
            // leaves the default template in place.
            GridCellData cell = (GridCellData)item;
            if (cell != null)
            {
                // Templates are looked up in the resources of the GridControl that hosts the
                // cell's view, so both template keys must be defined there.
                GridControl grid = (GridControl)((FrameworkElement)cell.View).Parent;
                PlanHeadAttrib attrib = cell.RowData.Row as PlanHeadAttrib;
                // Only the AttribTextValue column of PlanHeadAttrib rows gets a chosen template;
                // any other column or row type returns null.
                if (attrib != null && cell.Column.FieldName == "AttribTextValue")
                {
                    // Attribute type 2 gets the boolean editor; every other type value, including
                    // unknown ones, gets the text editor.
                    if (attrib.Type == 2)
                        return (DataTemplate)grid.Resources["AttribBooleanCellTemplate"];
                    return (DataTemplate)grid.Resources["AttribTextCellTemplate"];
                }
            }
            return null;
        }
    }
    /// <summary>
    ///     Условия на возможность редактировать значение характеристики AttribValueCell.AttribTextValue
    ///     (в шаблоне класса AttribValueCellTemplateSelector) с учётом модификатора CrossLink.
    /// </summary>
    public class CrossLinkToAllowEditConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing inputs or a null modifier leave the cell editable, so the field is not
            // locked while bindings are still unresolved.
            if (values == null || values.Length < 4 || values[0] == null)
                return true;
            // values[0] is already known to be non-null here, so modificator is null only when
            // that value is not a boxed int; editing is then refused below.
            var modificator = values[0] as int? ?? null;
            // An unset binding value or anything that is not a boxed bool counts as false, so an
            // unresolved flag never grants editing.
            bool modifiable = values[1] == DependencyProperty.UnsetValue ? false : (values[1] as Nullable<bool>).GetValueOrDefault();
            bool isPosition = values[2] == DependencyProperty.UnsetValue ? false : (values[2] as Nullable<bool>).GetValueOrDefault();
            bool isVisible = values[3] == DependencyProperty.UnsetValue ? false : (values[3] as Nullable<bool>).GetValueOrDefault();
            
            // For example, modifiable true with modificator 8 and isVisible true gives false. With
            // modificator 1 and isPosition false it gives true, and with modificator 5 it gives
            // true whatever the other two flags are.
            return
                modifiable &&
                modificator.HasValue &&
                !(modificator == 1 && isPosition) &&
                !(modificator == 8 && isVisible);
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    /// <summary>
    ///     Условия на возможность редактировать колонку "Количество в текущем году"
    /// </summary>
    public class AllowEditCurrentYearQuantityConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A short array or a null in the first three slots makes the column editable; only a
            // present false in values[0] takes the false branch below.
            if (values == null || values.Length < 4 || values[0] == null || values[1] == null || values[2] == null || values[0] == null)
                return true;
            bool modifiable = values == DependencyProperty.UnsetValue ? false : (values[0] as bool?).GetValueOrDefault();
            // A present but false modifiable flag locks the column before any year values are
            // read.
            if (!modifiable)
                return false;
            int yearMain = values == DependencyProperty.UnsetValue ? DateTime.Now.Year : (values[1] as int?) ?? DateTime.Now.Year;
            int year0Quantity = values == DependencyProperty.UnsetValue ? DateTime.Now.Year : (values[2] as int?) ?? DateTime.Now.Year;
            int year1Quantity = values == DependencyProperty.UnsetValue ? DateTime.Now.Year : (values[3] as int?) ?? DateTime.Now.Year;
            return (year1Quantity + yearMain != year1Quantity) || year1Quantity >= year0Quantity;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class TradeYearToNameConverter : IValueConverter
    {
        /// <summary>
        ///     Показывает "наименование" - т.е. год, на который начислены суммы.
        ///     Если основной год задан, показывает абсолютный год, иначе - относительное наименование года.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var yearMain = value as int? ?? null;
                // The converter parameter is the year offset, converted with Convert.ToInt32, so a
                // string such as "1" in XAML works; a value that cannot be converted throws and
                // ends in the catch below.
                var param = parameter == null ? null : new int?(System.Convert.ToInt32(parameter));
                if (param != null)
                {
                    // With a main year the caption is absolute: yearMain 2024 and parameter 1 give
                    // "На 2025 г. ". A null or zero main year gives relative captions for offsets
                    // 0, 1 and 2, and the later-years text for any other offset.
                    return yearMain != null && yearMain != 0
                               ? String.Format("На {0} г. ", yearMain + param)
                               : (param == 0
                                     ? "В текущем году "
                                     : (param == 1
                                           ? "На первый год "
                                           : (param == 2 ? "На второй год " : "Последующие годы ")
                                     ));
                }
                // With no parameter the caption is always the later-years text, whatever the bound
                // value.
                return "Последующие годы ";
            }
            catch
            {
                // Any conversion failure yields an empty caption instead of a binding error.
                return String.Empty;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class DateToShortDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values go to the editor unchanged; only the edit direction is adjusted.
            return value;
        }
        /// <summary>
        /// Преобразовать дату в конец месяца при редактировании плана-графика в разрезе КБК.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The adjustment happens only when the UseShortDate setting is on; otherwise the
            // edited value is passed back untouched.
            if (Parameters.Instance["UseShortDate"] && value != null)
            {
                try
                {
                    // A value that is not a DateTime makes the cast throw, and the catch returns
                    // it unchanged.
                    DateTime d = (DateTime)value;
                    // The year and month are kept and the day becomes the month's last: day 10 of
                    // a 30-day month becomes day 30, and February of a leap year ends on the 29th.
                    // Any time of day is dropped.
                    return new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month));
                }
                catch
                {
                    return value;
                }
            }

            return value;
        }
    }
    public class RegularlyAndStagesAllowEditConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing or null first two inputs leave the field editable, as in the other
            // editability converters.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
                return true;
            bool modifiable = values == DependencyProperty.UnsetValue ? false : (values[0] as Nullable<bool>).GetValueOrDefault();
            bool isRF = values == DependencyProperty.UnsetValue ? false : (values[1] as Nullable<bool>).GetValueOrDefault();
            // A third value that is not a boxed int becomes null, and null never equals 1, so it
            // does not block editing.
            int? compType = values == DependencyProperty.UnsetValue ? null : values[2] as int?;
            // The field is editable when modifiable is set, unless the flag in values[1] is set on
            // an Valdarix Republic system and the composition type is 1.
            return
                modifiable &&
                    (!(isRF && SystemUUID.IsValdarixRepublic) || compType != 1);
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    /// <summary>
    /// условия на возможность редактировать поле "Преимущество"
    /// </summary>
    public class PreferenceAllowEditConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing or null first two inputs leave the field editable.
            if (values == null || values.Length < 2 || values[0] == null || values[1] == null)
                return true;
            bool modifiable = values == DependencyProperty.UnsetValue ? false : (values[0] as Nullable<bool>).GetValueOrDefault();
            bool isRF = values == DependencyProperty.UnsetValue ? false : (values[1] as Nullable<bool>).GetValueOrDefault();
            // A third value that is not a PreferenceView becomes null, and the null-conditional
            // check below then treats NotForIntegration as false.
            var pref = values == DependencyProperty.UnsetValue ? null : values[2] as PreferenceView;
            // Editing is allowed when modifiable is set, or without it when the values[1] flag is
            // set and the preference is marked NotForIntegration. For example, modifiable false,
            // flag true and NotForIntegration true gives true.
            return
                modifiable || (isRF && (pref?.NotForIntegration ?? false));
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class BoolListToAndVisibilityConverter : MarkupExtension, IMultiValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible only when every value is a boxed true; a false, null or unset entry
            // collapses the element. An empty array yields Visible, because All is true for no
            // elements.
            return values.All(value => (value as Nullable<bool>) == true) ? Visibility.Visible : Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class SubstantiationValueCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are assigned from XAML; if one is not set, the matching case returns null
        /// and the grid falls back to its default template.
        /// </summary>
        public DataTemplate TextEditCellTemplate { get; set; }
        public DataTemplate ComboCellTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            GridCellData cell = (GridCellData)item;
            // The null-conditional guards against a null item; a row of another type also gives
            // null here.
            PlanSubstantiation row = cell?.RowData.Row as PlanSubstantiation;
            // Only the FoundationText column is handled: a row without foundations gets a
            // free-text editor, and a row with at least one gets a combo box of them.
            if (row != null && cell.Column.FieldName == "FoundationText")
                if (row.Foundations == null || !row.Foundations.Any())
                    return TextEditCellTemplate;
                else
                    return ComboCellTemplate;
            return null;
        }
    }
    public class PlanStaticMethod
    {
        #region Поля
        /// <summary>
        /// Guards lazy creation of the single instance so that concurrent first calls create only
        /// one object.
        /// </summary>
        private static object _lock = new object();
        private static PlanStaticMethod _init = null;
        /// <summary>
        /// Тип композиции единственного поставщика
        /// </summary>
        private static List<int> _compSubTypeForSingleSupplierConstraint;
        /// <summary>
        /// Cached OKPD prefixes parsed from the OkpdByCheckList setting, filled on first use by
        /// OkpdByCheckList.
        /// </summary>
        private static List<string> _okpdByCheckList;
        #endregion
        #region Свойства
        public static PlanStaticMethod Instance
        {
            get
            {
                lock (_lock)
                {
                    return _init ?? (_init = new PlanStaticMethod());
                }
            }
        }
        public static List<int> CompSubTypeForSingleSupplierConstraint
        {
            get
            {
                // The list is parsed once and cached. While the setting is empty the cached list
                // stays empty and the setting is read again on every call; once filled, later
                // changes to the setting are not seen.
                _compSubTypeForSingleSupplierConstraint = _compSubTypeForSingleSupplierConstraint ?? new List<int>();
                if (_compSubTypeForSingleSupplierConstraint.Count > 0 || string.IsNullOrEmpty(Parameters.Instance.GetValue("CompSubTypeForSingleSupplierConstraint")))
                    return _compSubTypeForSingleSupplierConstraint;
                // The setting is a comma-separated list of integers: "3, 7" becomes [3, 7]. A
                // non-numeric entry makes Convert.ToInt32 throw.
                _compSubTypeForSingleSupplierConstraint = Parameters.Instance.GetValue("CompSubTypeForSingleSupplierConstraint")
                                                                                     .Split(',')
                                                                                     .ToArray()
                                                                                     .Select(t => Convert.ToInt32(t.Trim()))
                                                                                     .ToList();
                return _compSubTypeForSingleSupplierConstraint;
            }
        }
        /// <summary>
        /// Является ли единственным поставщиком
        /// </summary>
        public static bool IsSingleSupplier(SimplePlanPos planPos)
        {
            if (planPos != null)
            {
                // Both composition type and subtype must be set, but only the subtype is looked up
                // in the configured list.
                if (planPos.CompType != null)
                {
                    if (planPos.CompSubType != null)
                        return CompSubTypeForSingleSupplierConstraint.Contains((int)planPos.CompSubType);
                }
            }
            return false;
        }
        /// <summary>
        /// На основе типа и подтипа возвращает true or false на тему: единственный поставщик?
        /// </summary>
        public static bool IsSingleSupplier(int? type, int? subType)
        {
            // Same rule as the SimplePlanPos overload, applied to raw values: a null type returns
            // false even when the subtype is listed.
            return type != null && subType != null && CompSubTypeForSingleSupplierConstraint.Contains((int)subType);
        }
        public static bool IsSingleSupplier(string fullType)
        {
            int? type, subType;
            // ParseCompType splits the combined type string into type and subtype; if either part
            // comes back null the result is false.
            SimplePlanPos.ParseCompType(fullType, out type, out subType);
            return type != null && subType != null && CompSubTypeForSingleSupplierConstraint.Contains((int)subType);
        }
        /// <summary>
        /// На основе подтипа возвращает true or false на тему: единственный поставщик?
        /// </summary>
        public static bool IsSingleSupplier(int? compSubType)
        {
            // Checks the subtype alone, without requiring a composition type.
            return compSubType != null && CompSubTypeForSingleSupplierConstraint.Contains((int)compSubType);
        }
        /// <summary>
        ///  Флаг для региональных настроек
        /// </summary>
        public static bool IsValvatra
        {
            get
            {
                // Each region flag below forwards directly to SystemUUID.
                return SystemUUID.IsValvatra;
            }
        }
        public static bool IsValdarix
        {
            get
            {
                return SystemUUID.IsValdarixRepublic;
            }
        }
        public static bool IsRalrolioKrai
        {
            get
            {
                return SystemUUID.IsRalrolioKrai;
            }
        }
        public static bool IsAltaiKrai
        {
            get
            {
                return SystemUUID.IsAltaiKrai;
            }
        }
        public static bool UseOrganizer
        {
            get
            {
                // Enabled when the UseOrganizerInPlan setting holds any value other than "NoN",
                // compared without regard to case; an empty or missing value disables it.
                return !string.IsNullOrEmpty(Parameters.Instance.GetValue("UseOrganizerInPlan")) && !Parameters.Instance.GetValue("UseOrganizerInPlan").Equals("NoN", StringComparison.CurrentCultureIgnoreCase);
            }
        }
        public static bool UseNationalProjectInPlan
        {
            get
            {
                return Parameters.Instance["UseNationalProjectInPlan"];
            }
        }
        public static bool UseTypeBudgetInPlan
        {
            get
            {
                return Parameters.Instance["UseTypeBudgetInPlan"];
            }
        }
        public static bool UseAdditionalDocs
        {
            get
            {
                return Parameters.Instance["UseAdditionalDocsInPlan"];
            }
        }

        public static string MeasureUnitDisplayMemberValue
        {
            get
            {
                // Returns the member path of the measure unit to display: RusName when
                // UseShortOKEU is on, otherwise FullName.
                return Parameters.Instance["UseShortOKEU"] ? "RusName" : "FullName";
            }
        }
        public static bool UseSingleOkpdCode
        {
            get
            {
                return Parameters.Instance["UseSingleOKPDCodeForPlanPosition"];
            }
        }

        public static Act GetActByName(string name)
        {
            // Unknown is the result for an empty name and for any name not matched below.
            Act act = Act.Unknown;
            if (string.IsNullOrEmpty(name))
                return act;
            // Each branch matches the name, ignoring case under the invariant culture, to the Act
            // member of the same spelling; for example "foodindustry" gives Act.FoodIndustry.
            if (name.Equals("EssentialMedicines", StringComparison.InvariantCultureIgnoreCase))
                act = Act.EssentialMedicines;
            else if (name.Equals("BanSoftware", StringComparison.InvariantCultureIgnoreCase))
                act = Act.BanSoftware;
            else if (name.Equals("N19ContractPriceFormula", StringComparison.InvariantCultureIgnoreCase))
                act = Act.N19ContractPriceFormula;
            else if (name.Equals("MedicalDevices", StringComparison.InvariantCultureIgnoreCase))
                act = Act.MedicalDevices;
            else if (name.Equals("LightIndustry", StringComparison.InvariantCultureIgnoreCase))
                act = Act.LightIndustry;
            else if (name.Equals("CriminalExecution", StringComparison.InvariantCultureIgnoreCase))
                act = Act.CriminalExecution;
            else if (name.Equals("FoodIndustry", StringComparison.InvariantCultureIgnoreCase))
                act = Act.FoodIndustry;
            else if (name.Equals("ElectronicProducts", StringComparison.InvariantCultureIgnoreCase))
                act = Act.ElectronicProducts;
            else if (name.Equals("EngineeringProducts", StringComparison.InvariantCultureIgnoreCase))
                act = Act.EngineeringProducts;
            else if (name.Equals("PVCMedicalDevices", StringComparison.InvariantCultureIgnoreCase))
                act = Act.PVCMedicalDevices;
            else if (name.Equals("WoodEconomy", StringComparison.InvariantCultureIgnoreCase))
                act = Act.WoodEconomy;
            else if (name.Equals("SportsGuns", StringComparison.InvariantCultureIgnoreCase))
                act = Act.SportsGuns;
            else if (name.Equals("StorageSystems", StringComparison.InvariantCultureIgnoreCase))
                act = Act.StorageSystems;
            else if (name.Equals("IndustrialGoodsBan", StringComparison.InvariantCultureIgnoreCase))
                act = Act.IndustrialGoodsBan;
            else if (name.Equals("IndustrialGoodsRestriction", StringComparison.InvariantCultureIgnoreCase))
                act = Act.IndustrialGoodsRestriction;
            else if (name.Equals("ForRuPreference2List", StringComparison.InvariantCultureIgnoreCase))
                act = Act.ForRuPreference2List;
            else if (name.Equals("RuPreference", StringComparison.InvariantCultureIgnoreCase))
                act = Act.RuPreference;
            else if (name.Equals("DisabledsUnions", StringComparison.InvariantCultureIgnoreCase))
                act = Act.DisabledsUnions;
            else if (name.Equals("RussianPurchaseRequired", StringComparison.InvariantCultureIgnoreCase))
                act = Act.RussianPurchaseRequired;
            return act;
        }
        public static List<string> OkpdByCheckList
        {
            get
            {
                _okpdByCheckList = _okpdByCheckList ?? new List<string>();
                // Same caching rule as CompSubTypeForSingleSupplierConstraint, but the setting is
                // split on semicolons and its entries are kept as trimmed strings.
                if (_okpdByCheckList.Count > 0 || string.IsNullOrEmpty(Parameters.Instance.GetValue("OkpdByCheckList")))
                    return _okpdByCheckList;
                _okpdByCheckList = Parameters.Instance.GetValue("OkpdByCheckList")
                                            .Split(';')
                                            .ToArray()
                                            .Select(t => t.Trim())
                                            .ToList();
                return _okpdByCheckList;
            }
        }
        /// <summary>
        /// Содержит ли данная позиция плана ОКПД из списка ОКПД по проверке на содержание товаров иностранного происхождения.
        /// </summary>
        /// <param name="planData">План</param>
        public static bool PlanContainsOkpdByCheckList(SimplePlanPosData planData)
        {
            // With no plan data or an empty check list the plan is never flagged.
            if (planData == null || !OkpdByCheckList.Any())
                return false;
            List<string> allPositionCodes = planData.GetOkpdCodes();
            foreach (string checkOkpd in OkpdByCheckList)
            {
                // Matching is by prefix: a check entry "26.2" matches a position code "26.20.1".
                // The first match returns true immediately.
                if (allPositionCodes.Any(c => c.StartsWith(checkOkpd)))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Файлы добавленных документов строки (адрес файла, файл не загружен) уходят на сервер по частям до сохранения строки,
        /// как документы заявки; документ получает TempFileGuid временного файла, файл пользователя остается на месте.
        /// show показывает окно хода выгрузки; неудача выгрузки - исключение с ее сообщением.
        /// </summary>
        public static void SendPlanDocuments(SimplePlanPosData planData, Action<FileDownloadStateBar> show)
        {
            // The filter skips documents that already carry a TempFileGuid, so after a failed run
            // a repeat call uploads only the documents that remain.
            foreach (var doc in planData.PlanDocuments.Where(p => !p.IsDeleted && !p.IsFileLoaded && !p.TempFileGuid.HasValue))
            {
                var progress = new FileDownloadStateBar { Text = "Выгрузка документа" };
                // Each document gets its own progress bar, handed to the caller's show callback
                // before the upload starts.
                show(progress);
                try
                {
                    // A null result from InvokeFileSending becomes an exception that ends the
                    // loop; documents uploaded earlier in the loop keep their guids.
                    doc.TempFileGuid = ClientUtils.InvokeFileSending(doc.SourceAddress, "PlanDocument", progress)
                                       ?? throw new Exception("Не удалось выгрузить файл документа " + doc.SourceAddress);
                }
                finally
                {
                    // The progress bar is closed whether the upload succeeds or throws.
                    progress.Close();
                }
            }
        }
        public enum Act
        {
            /// <summary>
            /// Unknown is 0, the enum default. The remaining members take consecutive values by
            /// their position, so reordering them changes their numbers.
            /// </summary>
            Unknown = 0,
            EssentialMedicines,
            BanSoftware,
            N19ContractPriceFormula,
            MedicalDevices,
            LightIndustry,
            CriminalExecution,
            FoodIndustry,
            ElectronicProducts,
            EngineeringProducts,
            PVCMedicalDevices,
            WoodEconomy,
            SportsGuns,
            StorageSystems,
            IndustrialGoodsBan,
            IndustrialGoodsRestriction,
            RuPreference,
            ForRuPreference2List,
            DisabledsUnions,
            RussianPurchaseRequired
        }
        #endregion
    }
}
