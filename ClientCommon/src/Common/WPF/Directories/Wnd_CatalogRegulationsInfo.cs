// Written from its callers: the directory of legal acts (main menu; picker of the purchase position).
// Opened from the menu it is edited and saved by AddCatalogRegulationsInfo, UpdateCatalogRegulationsInfo
// and DeleteCatalogRegulationsInfo.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Loads legal acts from the server page by page, filtered by CustId when it is set, and drops
    /// the acts whose ids are listed in Excluded. Fetch reads CustId and Excluded each time it
    /// runs, so they must be set before the data loads. When the window is not picking an act,
    /// saving sends deleted acts first, then changed, then added ones, one server call per act.
    /// </summary>
    public class Wnd_CatalogRegulationsInfo : DirectoryWindow
    {
        public Wnd_CatalogRegulationsInfo(bool selectMode)
            : base("Справочник НПА", selectMode, null)
        {
            // Fetch is assigned here rather than passed to base, because a base constructor
            // argument cannot refer to the instance properties CustId and Excluded.
            Fetch = () =>
            {
                var filter = new FilterDictionary();
                if (CustId.HasValue)
                    filter["CustId"] = new FilterData { FieldName = "CustId", TextValue = CustId.ToString() };
                // уже выбранные акты повторно не предлагаются
                var acts = (IEnumerable)DirectoryChanges.AllPages((first, count) => ServerProxyCommon.Instance.GetRegulationsInfo(first, count, filter).RegulationsInfoList, PageRows);
                // A null Excluded keeps every act; Excluded = [5] drops only the act whose
                // RegulationsInfoId is 5.
                return acts.Cast<CatalogRegulationsInfo>().Where(act => Excluded == null || !Excluded.Contains(act.RegulationsInfoId)).ToList();
            };
            if (!selectMode)
                EnableEditing(changes =>
                {
                    foreach (CatalogRegulationsInfo act in changes.Deleted.Cast<CatalogRegulationsInfo>())
                        ServerProxyCommon.Instance.DeleteCatalogRegulationsInfo(act);
                    foreach (CatalogRegulationsInfo act in changes.Changed.Cast<CatalogRegulationsInfo>())
                        ServerProxyCommon.Instance.UpdateCatalogRegulationsInfo(act);
                    foreach (CatalogRegulationsInfo act in changes.Added.Cast<CatalogRegulationsInfo>())
                        ServerProxyCommon.Instance.AddCatalogRegulationsInfo(act);
                }, () => new CatalogRegulationsInfo());
        }

        public int? CustId { get; set; }

        public List<int> Excluded { get; set; }

        public IEnumerable<CatalogRegulationsInfo> SelectedRegulationsInfo
        {
            // Reads SelectedItems, so every selected row is returned, not only the current one;
            // items that are not CatalogRegulationsInfo are skipped.
            get { return dgMain.SelectedItems.OfType<CatalogRegulationsInfo>(); }
        }
    }
}
