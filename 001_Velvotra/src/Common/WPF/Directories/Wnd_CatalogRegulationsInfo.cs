// Written from its callers (declared nowhere in the first commit): the directory of legal acts (main menu; picker of the purchase position).
using System.Collections.Generic;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogRegulationsInfo : DirectoryWindow
    {
        public Wnd_CatalogRegulationsInfo(bool selectMode)
            : base("Справочник НПА", selectMode, null)
        {
            Fetch = () =>
            {
                var filter = new FilterDictionary();
                if (CustId.HasValue)
                    filter["CustId"] = new FilterData { FieldName = "CustId", TextValue = CustId.ToString() };
                // уже выбранные акты повторно не предлагаются
                return ServerProxyCommon.Instance.GetRegulationsInfo(1, PageRows, filter).RegulationsInfoList
                    .Where(act => Excluded == null || !Excluded.Contains(act.RegulationsInfoId)).ToList();
            };
        }

        public int? CustId { get; set; }

        public List<int> Excluded { get; set; }

        public IEnumerable<CatalogRegulationsInfo> SelectedRegulationsInfo
        {
            get { return dgMain.SelectedItems.OfType<CatalogRegulationsInfo>(); }
        }
    }
}
