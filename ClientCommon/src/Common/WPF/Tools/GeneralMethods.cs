/*
 * Static helpers for the WPF client that show lists of ErrorMessage items in a Wnd_MessagesList
 * dialog and read settings from Parameters and SystemUUID as typed properties. The
 * ShowCheckResults overloads, ShowMessageList and ShowMessagesList all end in the owner-taking
 * ShowCheckResults. ShowCheckResultsAndAsk and ShowErrorMessageList build their own dialog and
 * report back whether work may go on. Some lookups are cached in static fields on first successful
 * read and kept for the session: the two OKPD decree lists, the plan status list and the highlight
 * colour. Instance hands out a lazily created singleton, though every other member is static.
 */
using DevExpress.Xpf.Core;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Win32;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.Tools;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Вспомогательный класс
    /// </summary>
    public class GeneralMethods
    {

        /// <summary>
        /// Singleton holder, created on the first read of Instance under _lock.
        /// </summary>
        private static GeneralMethods _init = null;

        private static object _lock = new object();

        public static Color ColorMnnText = new Color();

        /// <summary>
        /// Cache for ColorNotPurchase; it stays null until the NotPurchaseColor parameter yields a
        /// colour, so until then the parameter is looked up again on every read.
        /// </summary>
        private static Color? _colorNotPurchase;

        public static GeneralMethods Instance
        {
            get
            {
                // The lock covers both the null check and the creation, so two threads reading
                // Instance at once cannot each create their own object.
                lock (_lock)
                {
                    if (_init == null)
                    {
                        _init = new GeneralMethods();
                    }
                    return _init;
                }
            }
        }

        /// <summary>
        /// Shows the messages in a modal list window when there are any. Otherwise it shows
        /// altMessage in a DXMessageBox, but only when both altMessage and owner are given, so an
        /// empty list with no owner shows nothing. The title defaults to the report caption.
        /// </summary>
        public static void ShowCheckResults(
            System.Windows.FrameworkElement owner,
            IEnumerable<ErrorMessage> messageArr,
            string altMessage = null,
            string title = null,
            string information = null)
        {
            // A null sequence becomes an empty list, and a sequence that is already an IList is
            // used as is instead of being copied, so it is enumerated at most once before the
            // checks below.
            IList<ErrorMessage> messageList = messageArr != null ? (messageArr as IList<ErrorMessage> ?? messageArr.ToList()) : new List<ErrorMessage>();
            title = String.IsNullOrEmpty(title) ? "Отчёт" : title;
            // The window is always built and filled, but it is only displayed when the list has
            // items.
            var _ = new Wnd_MessagesList
            {
                Title = title,
                Information = information
            };
            _.AddMessages(messageList);
            if (messageList != null && messageList.Any())
            {
                _.ShowDialog();
                return;
            }

            if (!String.IsNullOrEmpty(altMessage))
                if (owner != null)
                    DXMessageBox.Show(owner, altMessage, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        /// <summary>
        /// Passes no owner, so on this path altMessage is never shown.
        /// </summary>
        public static void ShowCheckResults(
            IEnumerable<ErrorMessage> messageArr,
            string altMessage = null,
            string title = null,
            string information = null)
        {
            ShowCheckResults(null, messageArr, altMessage, title, information);
        }

        /// <summary>
        /// Returns true at once for a null or empty list. Otherwise it shows the dialog and returns
        /// true only when no error blocks continuing and the user confirms (DialogResult true).
        /// Errors block unless ignoreErrors is set. Example: one warning and one error with
        /// ignoreErrors false shows errorMessage, disables continuing and returns false whatever
        /// the user clicks.
        /// </summary>
        public static bool ShowCheckResultsAndAsk(
           System.Windows.FrameworkElement owner,
           IList<ErrorMessage> messageList,
           string errorMessage = "",
           string warningMessage = "",
           string title = "",
           bool ignoreErrors = false)
        {
            if (messageList == null || !messageList.Any())
            {
                return true;
            }
            errorMessage = String.IsNullOrEmpty(errorMessage) ? "Имеются ошибки." : errorMessage;
            warningMessage = String.IsNullOrEmpty(warningMessage) ? "Имеются предупреждения, продолжить?" : warningMessage;
            // Becomes true as soon as any message is an Error; the dialog still lists every
            // message, not only the errors.
            var showOnlyErrors = messageList.Any() && messageList.Any(x => x.Type == MessageType.Error);
            var _ = new Wnd_MessagesList
            {
                Title = String.IsNullOrEmpty(title) ? "Отчёт" : title,
                Information = (showOnlyErrors && !ignoreErrors) ? errorMessage : warningMessage,
                CheckBeforeAction = true,
                AllowContinue = !showOnlyErrors || ignoreErrors
            };
            _.AddMessages(messageList);
            _.ShowDialog();
            // Uses the same condition as AllowContinue above, so a dialog that blocked continuing
            // can never report success.
            return (!showOnlyErrors || ignoreErrors) ? _.DialogResult == true : false;
        }

        /// <summary>
        /// Shows every message except those of the ignore type, and returns (hasError, hasWarning)
        /// counting only types that are not ignored. A null list returns (true, false). Example:
        /// with ignore = Warning, one warning and one information message, only the information is
        /// shown and the result is (false, false). The dialog opens only when at least one
        /// non-ignored type is present.
        /// </summary>
        public static Tuple<bool, bool> ShowErrorMessageList(IList<ErrorMessage> messageList, string title = "", MessageType? ignore = null)
        {
            if (messageList == null)
            {
                return new Tuple<bool, bool>(true, false);
            }
            var _ = string.IsNullOrEmpty(title) ? new Wnd_MessagesList() : new Wnd_MessagesList { Title = title };
            // When ignore is null this comparison never matches, so every message is added.
            _.AddMessages(messageList.Where(w => w.Type != ignore));
            var hasError = (MessageType.Error != ignore) && messageList.Any(x => x.Type == MessageType.Error);
            var hasWarning = MessageType.Warning != ignore && messageList.Any(x => x.Type == MessageType.Warning);
            var hasInformation = MessageType.Information != ignore && messageList.Any(x => x.Type == MessageType.Information);
            if (hasError || hasWarning || hasInformation)
            {
                _.ShowDialog();
            }
            return new Tuple<bool, bool>(hasError, hasWarning);
        }

        public static void ShowMessageList(IEnumerable<ErrorMessage> errorMessages, string title = "")
        {
            // Uses the sequence as is when it is already an IList, and otherwise copies it with
            // ToList.
            var list = errorMessages as IList<ErrorMessage>;
            ShowCheckResults(null, list ?? errorMessages.ToList(), title: title);
        }

        public static void ShowMessagesList(System.Windows.FrameworkElement owner, List<string> messageList, string title, MessageType type)
        {
            // Turns each plain string into an ErrorMessage of the one given type before
            // delegating.
            ShowCheckResults(owner, messageList.Select(message => new ErrorMessage(message, type)).ToList(), title: title);
        }

        /// <summary>
        /// Цвет подсветки строки плана-графика не в упп.
        /// Если параметр не задан - цвет по умолчанию
        /// </summary>
        public static Color ColorNotPurchase
        {
            get
            {
                // The parameter is read only while no colour is cached; once parsed, the colour is
                // kept for the session.
                if (_colorNotPurchase == null)
                {
                    var colorStr = Parameters.Instance?.GetValue("NotPurchaseColor");

                    if (!string.IsNullOrEmpty(colorStr))
                    {
                        // ColorConverter accepts named colours and hex strings such as #FFFF0000.
                        var color = ColorConverter.ConvertFromString(colorStr);
                        if (color != null)
                            _colorNotPurchase = (Color)color;
                    }
                }
                // Without a usable parameter this returns the default Color value.
                return _colorNotPurchase.GetValueOrDefault();
            }
            private set => _colorNotPurchase = value;
        }

        public static string MeasureUnitDisplayMember
        {
            get
            {
                // Selects which name property of the measure unit is displayed: RusName when
                // UseShortOKEU is on, FullName otherwise.
                return Parameters.Instance["UseShortOKEU"] ? "RusName" : "FullName";
            }
        }

        /// <summary>
        /// Есть новая версия (результат проверки при входе в программу)
        /// </summary>
        public static bool HasNewVersion { get; set; }
        /// <summary>
        /// Использовать Каталог ТРУ
        /// </summary>

        public static bool UseCatalogTru => Parameters.Instance["UseCatalogTru"];
        /// <summary>
        /// Использовать признак мед. изделия
        /// </summary>
        public static bool UseMedicalDevice => Parameters.Instance["UseMedicalDevice"];


        /// <summary>
        /// These two flags depend on SystemUUID checks rather than on a Parameters value.
        /// </summary>
        public static bool UseMultiplicity => SystemUUID.IsZensaVia;


        public static bool UseCustomerInTemplatePositions => SystemUUID.IsFenlador;
        

        /// <summary>
        /// Использовать планитуремые ЛП
        /// </summary>
        public static bool UsePlannigPositions => Parameters.Instance["UsePlannigPositions"];

        /// <summary>
        /// Использование редактируемой справочной цены. 
        /// </summary>
        public static bool UseEditableReferencePrice => Parameters.Instance["UseEditableReferencePrice"];

        /// <summary>
        /// Максимальная длина значения в Конкретном показателе объекта закупки. 
        /// </summary>
        public static int TryCharacteristicValueMaxLen => !string.IsNullOrEmpty(Parameters.Instance.GetValue("TryCharacteristicValueMaxLen")) ? Convert.ToInt32(Parameters.Instance.GetValue("TryCharacteristicValueMaxLen")) : 0;

        /// <summary>
        /// Тип конкурса, проводимый в соответствии с выбранной ранее главой ФЗ
        /// </summary>
        public static bool CompetitionTypeIsMainFZ(int? competitionType)
        {
            // True only for the eight listed codes; a null argument compares unequal to each of
            // them, so it yields false.
            return competitionType == 13
                    || competitionType == 300
                    || competitionType == 317
                    || competitionType == 318
                    || competitionType == 319
                    || competitionType == 320
                    || competitionType == 321
                    || competitionType == 322;
        }

        /// <summary>
        /// Тип конкурса, проводимый закрытом или открытом виде
        /// </summary>
        public static bool CompetitionTypeIsZMO(int? competitionType)
        {
            // Only two codes qualify, and null yields false.
            return competitionType == 114
                    || competitionType == 307;
        }

        /// <summary>
        /// Filled from Parameters.Is on first use and then kept for the session.
        /// </summary>
        static List<string> _listOfVisibleOkpdDecrees;

        private static List<string> GetListOfVisibleOkpdDecrees()
        {
            // ToList makes a list, so later lookups do not enumerate the parameter source again.
            return _listOfVisibleOkpdDecrees ?? (_listOfVisibleOkpdDecrees = Parameters.Is.ListOfVisibleOKPDDecrees.ToList());
        }

        public static bool GetVisibleOkpdDecrees(string name)
        {
            // The match ignores case under invariant culture rules, so a name differing from a
            // listed entry only in letter case still counts as present.
            return GetListOfVisibleOkpdDecrees().Any(p => p.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Uses the same caching scheme as the visible list, for decree names whose data may be
        /// edited.
        /// </summary>
        static List<string> _listOfAllowEditOkpdDecrees;

        private static List<string> GetListOfAllowEditOkpdDecrees()
        {
            return _listOfAllowEditOkpdDecrees ?? (_listOfAllowEditOkpdDecrees = Parameters.Is.ListOfAllowEditOKPDDecrees.ToList());
        }

        public static bool GetAllowEditOkpdDecrees(string name)
        {
            return GetListOfAllowEditOkpdDecrees().Any(p => p.Equals(name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Cached result of splitting the EditNotFromEisDataPlanStatus parameter.
        /// </summary>
        private static List<string> _listOfEditNotFromEisDataPlanStatus;

        public static List<string> ListOfEditNotFromEisDataPlanStatus =>
            GetListOfEditNotFromEisDataPlanStatus();

        public static List<string> GetListOfEditNotFromEisDataPlanStatus()
        {
            // Splits on ';' and keeps empty entries, so "A;;B" yields three items, one of them
            // empty. The cached list itself is returned, so changes made by one caller are seen by
            // every later caller.
            return _listOfEditNotFromEisDataPlanStatus ?? (_listOfEditNotFromEisDataPlanStatus = Parameters.Instance.GetValue("EditNotFromEisDataPlanStatus").Split(';').ToList());
        }

        /// <summary>
        /// Максимальное кол-во позиций объекта для заказа и для компоновки
        /// В ссылке на все позиции объекта в следующей последовательности
        /// Поля для запрашиваемых позиций:
        /// 1. PlanPosition	Плановая позиция закупки
        /// 2. OrderPosition	Позия заказа
        /// Поля для компоновки:
        /// 1. OrderPositionPopular	Компоновка – популярные позиции; 
        /// 2. CompLink	Компоновка – ссылка на все позиции объекта.
        /// </summary>
        public static int MaxPlanPositionForOrder = 0,
         MaxOrderPositionForOrder = 0, MaxOrderPositionForComp = 0;

        /// <summary>
        /// Вести расширенное обоснование в плане закупок для значимых закупок
        /// (поля Статус расширенного обоснования и
        /// Ссылка на подробное обоснование в плане закупок, Обоснование выбора ОКПД)
        /// </summary>
        public static bool UseExtendedSubstantiationInPlan;
    }
}
