namespace Velvotra.Common
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Параметры представления/окна которые необходимо сохранить/открыть после закрытия/запуска программы.
    /// </summary>
    public class ParametersPerInstance
    {
        #region Параметры

        /// <summary>
        /// Показывать/Скрывать колонки с ОКПД2 и разделом законодательства
        /// </summary>
        public bool Wnd_OrderEdit_chShowOKPDLawColumns_IsChecked
        {
            // A stored value that fails to parse as a bool yields null here, so the getter falls
            // back to true just as it does for a missing file.
            get { return Get("WOE_CHSOLC_IC")?.TryParseToBool() ?? true; }
            set { Set("WOE_CHSOLC_IC", value.ToString()); }
        }

        /// <summary>
        /// Раскрывать/Свернуть все характеристики ТРУ
        /// </summary>
        public bool Wnd_TruCharacteristicList_bbiExpandCollapseAll
        {
            get { return Get("WTCL_BECA")?.TryParseToBool() ?? true; }
            set { Set("WTCL_BECA", value.ToString()); }
        }

        /// <summary>
        /// Показывать/Скрывать разрешенное
        /// </summary>
        public bool UC_Uniform_CustomerRequirement_cbHidePermitted_IsChecked
        {
            get { return Get("UUCR_CHP_IC")?.TryParseToBool() ?? true; }
            set { Set("UUCR_CHP_IC", value.ToString()); }
        }

        /// <summary>
        /// Запомнить текст в форме "Разрешения"
        /// </summary>
        public string Wnd_Permissions_beSearchText
        {
            get { return Get("WPermss_ST"); }
            // Null is written as an empty string, so reading it back gives "" and not null. Only a
            // value that was never stored reads as null.
            set { Set("WPermss_ST", value ?? ""); }
        }

        /// <summary>
        /// Запомнить оказывали ли мы сообщение, что изменения разрешений вступают в силу только после перезапуска
        /// программы
        /// </summary>
        public bool Wnd_Permissions_showedMessageAboutReloadPermissions
        {
            get { return Get("WPermss_SMARP")?.TryParseToBool() ?? true; }
            set { Set("WPermss_SMARP", value.ToString()); }
        }

        /// <summary>
        /// Единый идентификатор Свойства
        /// </summary>
        public string Wnd_ParametrsIntegrationEditor_tbUniformId_Text
        {
            get { return Get("WPIE_TUID"); }
            set { Set("WPIE_TUID", value ?? ""); }
        }

        /// <summary>
        /// Последний путь локализации пользовательского отчёта Stimulsoft Reports
        /// </summary>
        public string Wnd_ReportEditor_tbStiReportLocalMachinePath_Text
        {
            // Both missing and empty values read as "", so callers never get null from this
            // property.
            get { return Get("WRESRLMP") ?? ""; }
            set { Set("WRESRLMP", value?.ToString() ?? ""); }
        }

        /// <summary>
        /// Запомнить параметры в форме "Каталог"
        /// </summary>
        public string Wnd_Catalog_beSearch_Text
        {
            get { return Get("WCBST") ?? ""; }
            set { Set("WCBST", value?.ToString() ?? ""); }
        }

        #endregion Параметры
        #region Дополняющие методы

        /// <summary>
        /// Получить значение по параметру, если параметра нет, то вернуть пустую строку. 
        /// </summary>
        /// <param name="input">Параметр</param>
        private string Get(string input)
        {
            // The cache and the lock are static, so every instance shares one set of values and
            // one lock.
            lock (_hashguard)
            {
                // A miss is cached too, as a null entry, so each key touches the disk at most once
                // per process until Set replaces it.
                if (!_hash.ContainsKey(input))
                {
                    // The directory is checked as "params" but files are read from "Params\". The
                    // two names match only on a file system that ignores case, as Windows does by
                    // default.
                    if (!Directory.Exists("params"))
                        Directory.CreateDirectory("params");

                    // Paths are relative, so the files are resolved against the process working
                    // directory and not the executable's folder.
                    if (File.Exists(@"Params\" + input))
                        _hash.Add(input, File.ReadAllText(@"Params\" + input));
                    else
                        _hash.Add(input, null);
                }

                return _hash[input];
            }
        }

        /// <summary>
        /// Запись параметра
        /// </summary>
        /// <param name="input">Параметр</param>
        /// <param name="value">Значение</param>
        private void Set(string input, string value)
        {
            // The comparison runs before the lock is taken, so an unchanged value never rewrites
            // its file.
            if (Get(input) == value)
                return;

            lock (_hashguard)
            {
                // The file is written before the cache is updated. If the write throws, the cache
                // keeps the old value.
                File.WriteAllText(@"Params\" + input, value);
                _hash[input] = value;
            }
        }

        #endregion Дополняющие методы
        #region Параметры экземпляра

        /// <summary>
        /// Защита для хэша
        /// </summary>
        private static object _hashguard = new object();

        /// <summary>
        /// Хэш для кэширования
        /// </summary>
        private static Dictionary<string, string> _hash = new Dictionary<string, string>();

        #endregion Параметры экземпляра
    }
}
