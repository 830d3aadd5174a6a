namespace Velvotra.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Вспомогательные методы для получения параметров "Is"
    /// </summary>
    public class ParametersIs
    {
        /// <summary>
        /// Разрешить вводить непатентованное наименование
        /// </summary>
        public bool AllowWriteNameOfMNN => Parameters.Instance["AllowWriteNameOfMNN"];

        /// <summary>
        /// Использовать справочник ТРУ при поиске по выбранной характеристике ТРУ
        /// </summary>
        public bool UseCatalogTRUCharacteristicSearch => Parameters.Instance["UseCatalogTRUCharacteristicSearch"];

        /// <summary>
        /// Использовать справочник потребностей при заполнении непатентованных наименований
        /// </summary>
        public bool UseCatalogMNN => Parameters.Instance["UseCatalogMNN"];

        /// <summary>
        /// Возможность редактирования первой единицы измерения в справочнике непатентованных наименований
        /// </summary>
        public bool EditCatalogMNNPackaging1Quantity => Parameters.Instance["EditCatalogMNNPackaging1Quantity"];

        /// <summary>
        /// Возможность редактирования второй единицы измерения в справочнике непатентованных наименований
        /// </summary>
        public bool UseCatalogMNNPackaging2Quantity => Parameters.Instance["UseCatalogMNNPackaging2Quantity"];

        /// <summary>
        /// Адрес ГРЛС для справочника непатентованных наименований
        /// </summary>
        public string CatalogMNN_GRLSsite => Parameters.Instance.GetValue("CatalogMNN_GRLSsite") ?? "http://grls.rosminzdrav.ru/GRLS.aspx";

        /// <summary>
        /// Использовать мероприятия для регионального онлайн-конкурса
        /// </summary>
        public bool UseForRegionOnlineCompetition => Parameters.Instance["UseForRegionOnlineCompetition"];

        /// <summary>
        /// Показывать справочник ПНВЛП
        /// </summary>
        public bool UseCatalogJNVLP => Parameters.Instance["UseCatalogJNVLP"];

        /// <summary>
        /// Возможность редактирования колонки "Редакция ПФХД"
        /// </summary>
        public bool UsePlanHead2020 => Parameters.Instance["UsePlanHead2020"];

        /// <summary>
        /// Показывать сопутствующие тендеры
        /// </summary>
        public bool ViewJointTrades => Parameters.Instance["ViewJointTrades"];

        /// <summary>
        /// Значение №14 по умолчанию по применению правил интеграции с ЕИС
        /// </summary>
        public string DefaultsForUseOOSIntegration => Parameters.Instance.GetValue("DefaultsForUseOOSIntegration") ?? "0=true| 3= True";

        /// <summary>
        /// Показывать закупки на которые распространяется особенности
        /// </summary>
        public bool ShowPreferenceOnCompetitionForm => Parameters.Instance["ShowPreferenceOnCompetitionForm"];

        /// <summary>
        /// Значение по умолчанию для поля выборки "Информационное поле"
        /// </summary>
        public string DefaultFilterColumnCompetitionsList => Parameters.Instance.GetValue("DefaultFilterColumnCompetitionsList") ?? "DatePublic";

        /// <summary>
        /// Создавать закупку по плановым значениям
        /// </summary>
        public bool CreateCompetitionFromPlan => Parameters.Instance["CreateCompetitionFromPlan"];

        /// <summary>
        /// Максимально возможный объём текста частей 1
        /// </summary>
        public int PartIResumeTextAmount => (Parameters.Instance.GetValue("PartIResumeTextAmount") ?? "2000").TryParseToInt() ?? 2000;

        /// <summary>
        /// Опция создания извещения в реестре ЕИС при создании закупки
        /// </summary>
        public bool SetCompetitionReestrNumberOnCreate => Parameters.Instance["SetCompetitionReestrNumberOnCreate"];

        /// <summary>
        /// Значение по умолчанию для опции "Показывать ссылку на ЕИС в закупке"
        /// </summary>
        public bool ShowOOSLinkOnNumber => Parameters.Instance["ShowOOSLinkOnNumber"];

        /// <summary>
        /// Значение ссылки по умолчанию по закупке в ЕИС
        /// </summary>
        public string DefaultOOSLinkForCompetition => Parameters.Instance.GetValue("DefaultOOSLinkForCompetition");

        /// <summary>
        /// Возможность использования критериев для указанных типов закупок
        /// </summary>
        public bool CompetitionTypeForUsingCriteria(Constants.CompetitionType input)
        {
            // Only these four competition types return true; every other value, including ones
            // added to the enum later, returns false.
            switch (input)
            {
                case Constants.CompetitionType.OpenCompetitionBy504FZ:
                case Constants.CompetitionType.LimitedOpenCompetitionBy504FZ:
                case Constants.CompetitionType.TwoStageOpenCompetitionBy504FZ:
                case Constants.CompetitionType.OffersQueryBy504FZ:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Разрешить задавать собственные критерии оценки
        /// </summary>
        public bool UseCustomCriteria => Parameters.Instance["UseCustomCriteria"];

        /// <summary>
        /// Граничный процент весового коэффицинта для значимых критериев
        /// </summary>
        public int CriteriaHighWeightingFactorLimit => Parameters.Instance.GetValue("CriteriaHighWeightingFactorLimit")?.TryParseToInt() ?? 90;

        /// <summary>
        /// Граничный процент весового коэффицинта для незначимых критериев
        /// </summary>
        public int CriteriaLowWeightingFactorLimit => 100 - CriteriaHighWeightingFactorLimit;

        /// <summary>
        /// Позволить задавать собственный период закрытия лота
        /// </summary>
        public bool CustomLotClosePeriod => Parameters.Instance["CustomLotClosePeriod"];

        /// <summary>
        /// Позволить задавать собственный шаг лота
        /// </summary>
        public bool CustomLotStep => Parameters.Instance["CustomLotStep"];

        /// <summary>
        /// Использовать справочник ОКВЭД для выбора вида деятельности в спецификации лота
        /// </summary>
        public bool UseCatalogOKVEDForLotPos => Parameters.Instance["UseCatalogOKVEDForLotPos"];

        /// <summary>
        /// Разрешить вносить текст комментария к лоту
        /// </summary>
        public bool UseLotComment => Parameters.Instance["UseLotComment"];

        /// <summary>
        /// Использовать окно "Критерии оценки лотов"
        /// </summary>
        public bool UseWnd_UniformLotCriteria => Parameters.Instance.GetValue("UseWnd_UniformLotCriteria")?.TryParseToBool() ?? true;

        /// <summary>
        /// Максимальное количество символов в текстовом поле форме редактирования VelvotraTextEdit
        /// </summary>
        public int TextEditFormTextAmount => Parameters.Instance.GetValue("TextEditFormTextAmount")?.TryParseToInt() ?? 4000;

        /// <summary>
        /// Возвращает список НПА, в которых отображаются поля с ОКПД2
        /// </summary>
        public string[] ListOfVisibleOKPDDecrees => Parameters.Instance.GetValue("ListOfVisibleOKPDDecrees").Split(';');

        /// <summary>
        /// Возвращает список НПА, в которых разрешно редактировать поля с ОКПД2
        /// </summary>
        public string[] ListOfAllowEditOKPDDecrees => Parameters.Instance.GetValue("ListOfAllowEditOKPDDecrees").Split(';');

        /// <summary>
        /// Возвращает список процентов накрутки закупающей организации
        /// </summary>
        public IEnumerable<int> WholesaleCoefficientList => Parameters.Instance.GetValue("WholesaleCoefficientList").Split(',').Select(x => x.Trim().TryParseToInt()).Where(x => x.HasValue).Select(x => x.Value);

        /// <summary>
        /// Возвращает список процентов НДС
        /// </summary>
        public IEnumerable<int> VatCoefficientList => Parameters.Instance.GetValue("VatCoefficientList").Split(',').Select(x => x.Trim().TryParseToInt()).Where(x => x.HasValue).Select(x => x.Value);

        /// <summary>
        /// Возвращает дату релиза новых функций при работе с ЕИС
        /// </summary>
        public DateTime? NewEisChangesReleaseDate
        {
            get
            {
                DateTime parsedNewEisChangesReleaseDateTime;
                // The format puts the day before the month, so "2021-15-03" parses as 15 March
                // 2021. A missing or malformed value yields null.
                if (!DateTime.TryParseExact(Parameters.Instance.GetValue("NewEisChangesReleaseDate"), "yyyy-dd-MM",
                    new CultureInfo("ru-RU"), DateTimeStyles.None, out parsedNewEisChangesReleaseDateTime))
                    return null;
                else
                    return parsedNewEisChangesReleaseDateTime;
            }
        }

        /// <summary>
        /// Исключить спецификацию лотовых позиций без характеристик
        /// </summary>
        public bool ExcludeNoNewFeaturesForOrderPosCharacterictic => Parameters.Instance["ExcludeNoNewFeaturesForOrderPosCharacterictic"];

        /// <summary>
        /// Выводит тултип по колонкам из флажков: "Уточняющая характеристика", "Характеристика"
        /// при наведении на элемент флажка "Использовать непатентованное"
        /// </summary>
        public string UseMnnTradeNameToolTip => Parameters.Instance.GetValue("UseMnnTradeNameToolTip");

        /// <summary>
        /// Отправка запроса на отключении возможности редактировать разрешения в системе
        /// </summary>
        public bool DisableEditPermissionsFromSystem => Parameters.Instance["DisableEditPermissionsFromSystem"];

        /// <summary>
        /// Длина одной части файла
        /// </summary>
        public int FilePartLength => Parameters.Instance.GetValue("FilePartLength")?.TryParseToInt() ?? 1024000;

        /// <summary>
        /// Установить максимальную длину для файлов
        /// </summary>
        public int MaximumDocumentsLength => Parameters.Instance.GetValue("MaximumDocumentsLength")?.TryParseToInt() ?? 1024 * 1024 * 10;

        /// <summary>
        /// Установить признак видимости на сайте для вновь добавляемых позиций
        /// </summary>
        public bool DefaultPositionVisibleWWW => Parameters.Instance["DefaultPositionVisibleWWW"];

        /// <summary>
        /// Отображать в каталоге уровни из свойства CatalogSelectLevel.Если уровни не
        /// указаны то отображать все.
        /// </summary>
        public int CatalogSelectLevel => Parameters.Instance.GetValue("CatalogSelectLevel")?.TryParseToInt() ?? 0;

        /// <summary>
        /// Установить площадку по умолчанию
        /// </summary>
        public int DefaultTradePlatformId => Parameters.Instance.GetValue("DefaultTradePlatformId")?.TryParseToInt() ?? 0;

        /// <summary>
        /// The default "00" is used only when the setting is absent. A stored empty string is
        /// returned as it stands.
        /// </summary>
        public string DefaultNationalProjectCode => Parameters.Instance.GetValue("DefaultNationalProjectCode") ?? "00";

        /// <summary>
        /// Работает по 223 фз
        /// </summary>
        public bool Is223FZ => Parameters.Instance["Is223FZ"];

        /// <summary>
        /// Разрешенные расширения для файлов комиссий
        /// </summary>
        public string AllovedExtensionsForCompDocs => Parameters.Instance.GetValue("allovedExtensionsForCompDocs") ?? "'pdf, doc, docx, rtf, xls, xlsx, jpg, jpeg, bmp, tif, tiff, txt, zip, rar, gif, csv, odp, odf, ods, odt, sxc, sxw, html, htm, xml'";

        /// <summary>
        /// Разрешена ли работа с законом 36-оис          
        /// </summary>
        public bool LotCustomerRequirements_IsPermitForThatPlacingWayCode => Parameters.Instance["LotCustomerRequirements_IsPermitForThatPlacingWayCode"];

        /// <summary>
        /// Учетные записи организации
        /// </summary>
        public string OrganizationCredentialsConfig => Parameters.Instance.GetValue("organizationcredentialsConfig");

        /// <summary>
        /// Окно отправки заявки из мик в систему
        /// </summary>
        public string MikOrderSendWindowConfig => Parameters.Instance.GetValue("MikOrderSendWindowConfig");

        /// <summary>
        /// Плановые
        /// </summary>
        public bool UsePlanForPositions => Parameters.Instance["UsePlanForPositions"];

        /// <summary>
        /// Статус для создания заявок
        /// </summary>
        public Constants.Plan_Status PlanStatusForOrderCreation => Parameters.Instance.GetValue("PlanStatusForOrderCreation").TryEnum<Constants.Plan_Status>();

        /// <summary>
        /// Статус для создания Договора
        /// </summary>
        public Constants.Plan_Status PlanStatusForDogovorCreation => Parameters.Instance.GetValue("PlanStatusForDogovorCreation").TryEnum<Constants.Plan_Status>();

        /// <summary>
        /// Статус для при согласации
        /// </summary>
        public Constants.Plan_Status? PlanStatusForConfirm =>
            Parameters.Instance.GetValue("PlanStatusForConfirm") == null 
            ? (Constants.Plan_Status?)null 
            : Parameters.Instance.GetValue("PlanStatusForConfirm").TryEnumNullable<Constants.Plan_Status>();

        /// <summary>
        /// Ограничение на длину текста частично замененного значения для характеристики
        /// </summary>
        public int TryCharacteristicValueMaxLen => Parameters.Instance.GetValue("TryCharacteristicValueMaxLen") == null 
            ? 0 
            : Parameters.Instance.GetValue("TryCharacteristicValueMaxLen").TryParseToInt().Value;

        /// <summary>
        /// Разрешено ли использовать форму "способ размещения"
        /// </summary>
        public bool UsePlacingWay => Parameters.Instance["UsePlacingWay"];

        /// <summary>
        /// Разрешена ли нацпроекты и национальные цели развития
        /// </summary>
        public bool UseNationalProjectInQualifiers => Parameters.Instance["UseNationalProjectInQualifiers"];

        /// <summary>
        /// Возможность видеть значения характеристик заказа
        /// </summary>
        public bool DocAttribValueVisibleOrder => Parameters.Instance["DocAttribValueVisibleOrder"];

        /// <summary>
        /// Краткое отображение местоположения заказчика в списке
        /// </summary>
        public bool UseShortOKEU => Parameters.Instance["UseShortOKEU"];
    }
}
