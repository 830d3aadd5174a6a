// Written from its callers: the directory of vital and essential medicines (main menu).
// SaveCatalogJNVLP creates or changes records of the catalog (no deletion): the added and changed rows go
// to it as JNVLPItem, whose properties are named as the catalog's columns.
using System;
using System.Data;
using System.Linq;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF
{
    public class Wnd_CatalogJNVLP : DirectoryWindow
    {
        public Wnd_CatalogJNVLP(bool selectMode)
            : base("Справочник ЖНВЛП", selectMode, AllPages((first, count) => ServerProxyCommon.Instance.GetCatalogJNVLP(first, count, new FilterDictionary())))
        {
            if (!selectMode)
                EnableEditing(changes => ServerProxyCommon.Instance.SaveCatalogJNVLP(changes.ChangedRows.Rows.Cast<DataRow>().Select(ToItem).ToArray()), null, false);
        }

        private static JNVLPItem ToItem(DataRow row)
        {
            return new JNVLPItem
            {
                Id = row.IsNull("Id") ? 0 : Convert.ToInt32(row["Id"]),
                MNN = row["MNN"] as string,
                Name = row["Name"] as string,
                Dosage = row["Dosage"] as string,
                Producer = row["Producer"] as string,
                Quantity = ToDecimal(row, "Quantity"),
                MaxPrice = ToDecimal(row, "MaxPrice"),
                ReestrNumber = row["ReestrNumber"] as string,
                DateReg = row["DateReg"] as string,
                ProducerPrice = ToDecimal(row, "ProducerPrice"),
                WholesalePrice = ToDecimal(row, "WholesalePrice"),
                RetailPrice = ToDecimal(row, "RetailPrice")
            };
        }

        private static decimal? ToDecimal(DataRow row, string column)
        {
            return row.IsNull(column) ? (decimal?)null : Convert.ToDecimal(row[column]);
        }
    }
}
