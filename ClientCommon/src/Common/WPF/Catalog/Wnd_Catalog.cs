// Written from its callers: the catalog picker (ОКПД, ОКВЭД, ОКТМО, ТРУ ...)
// opened from positions, filters and the main menu. The TRU catalog comes by pages from GetTRUCatalogData.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Tools.InternalControls
{
    /// <summary>
    /// Справочник вида CatalogMetaType: узлы (код, наименование). В режиме выбора двойной щелчок по узлу
    /// закрывает окно с DialogResult = true, узел - в SavedValue/SavedCode/SavedTextValue/SavedClassifier.
    /// Узел, заданный до показа через SavedValue (или SavedCode), выделяется при открытии.
    /// </summary>
    public class Wnd_Catalog : DirectoryWindow
    {
        private static readonly Dictionary<CatalogMetaType, string> Names = new Dictionary<CatalogMetaType, string>
        {
            { CatalogMetaType.OKPD, "ОКПД" },
            { CatalogMetaType.OKDP, "ОКДП" },
            { CatalogMetaType.OKVED, "ОКВЭД" },
            { CatalogMetaType.OKTMO, "ОКТМО" },
            { CatalogMetaType.OKATO, "ОКАТО" },
            { CatalogMetaType.TRU, "ТРУ" },
        };

        private readonly CatalogMetaType _metaType;

        public Wnd_Catalog(CatalogMetaType metaType, int? year = null, bool selectMode = true, object owner = null)
            : base(null, selectMode, () => metaType == CatalogMetaType.TRU ? TruCatalog() : ServerProxyCommon.Instance.GetCatalog(metaType, year))
        {
            _metaType = metaType;
            string name;
            CatalogName = Names.TryGetValue(metaType, out name) ? name : metaType.ToString();
            Title = "Каталог " + CatalogName;
            GlobalOperatorInfo.Owner(this, owner);
            Loaded += (s, e) => SelectSaved();
            Closing += (s, e) =>
            {
                if (DialogResult == true)
                    Save((DataRowView)SelectedItem);
            };
        }

        /// <summary>Наименование справочника</summary>
        public string CatalogName { get; private set; }

        /// <summary>Открыт для выбора значения фильтра (иначе - кода позиции); список узлов в обоих режимах один</summary>
        public bool OpenForFilter { get; set; }

        /// <summary>Уровень дерева, до которого раскрывается справочник; в списке узлов видны все уровни</summary>
        public int TreeLevel { get; set; }

        public int SavedValue { get; set; }
        public string SavedCode { get; set; }
        public string SavedTextValue { get; set; }
        public CatalogCrossLink SavedClassifier { get; private set; }

        /// <summary>
        /// Каталог ТРУ сервер отдает страницами (GetTRUCatalogData: номер первой строки страницы с 1 и число строк):
        /// в окно идут все страницы, пока очередная не придет неполной.
        /// </summary>
        private static object TruCatalog()
        {
            return DirectoryChanges.AllPages((first, count) => ServerProxyCommon.Instance.GetTRUCatalogData(new FilterDictionary(), first, count).TRUCatalogItems, PageRows);
        }

        private void SelectSaved()
        {
            var view = dgMain.ItemsSource as DataView;
            if (view == null)
                return;
            var row = view.Cast<DataRowView>().FirstOrDefault(r => SavedValue > 0
                ? (r["Node_Id"] as int?) == SavedValue
                : !string.IsNullOrEmpty(SavedCode) && r["Code"] as string == SavedCode);
            if (row != null)
            {
                dgMain.SelectedItem = row;
                dgMain.ScrollIntoView(row);
            }
        }

        private void Save(DataRowView row)
        {
            SavedValue = (int)row["Node_Id"];
            SavedCode = row["Code"] as string;
            SavedTextValue = row["Node_Name"] as string;
            SavedClassifier = new CatalogCrossLink
            {
                NodeId = SavedValue,
                Code = SavedCode,
                Name = SavedTextValue,
                MetaType = _metaType,
                CatalogName = CatalogName
            };
        }
    }
}
