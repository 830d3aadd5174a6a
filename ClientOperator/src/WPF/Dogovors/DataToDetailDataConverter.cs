/*
 * Turns a bound master row into a filtered view of its detail contracts. It reads the row's
 * qualifier code, recipient and sub-type, and collects the matching Dogovor_Id and PlanPosId
 * values from the DogovorQualifier table. From those IDs it builds a row filter over the Dogovors
 * table in the same DataSet and returns that view. Converting back is not supported.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Velvotra.Client.Operator.WPF.Dogovors
{ 
    public class DataToDetailDataConverter  : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a DataRowView, including null, yields no detail view.
            var dataRowView = value as DataRowView;
            if (dataRowView == null)
                return null;

            // Single quotes are doubled because the code is embedded in quoted string literals in
            // the filter expressions. The already-escaped value is reused in the final filter as
            // well.
            string qualifierCode = dataRowView["qualifierCode"].ToString().Replace("'", "''");
            string recipient = dataRowView["Recipient"].ToString();
            string compSubType = dataRowView["Competition_Type_Sub"].ToString();

            // Recipient and sub-type are inserted without quotes, so the expression reads them as
            // bare literals rather than strings. Rows without a Dogovor_Id are skipped here, just
            // as the next query skips rows without a PlanPosId.
            var dogovors = dataRowView.DataView.Table.DataSet.Tables["DogovorQualifier"]
                .Select("[qualifierCode] like '" + qualifierCode + "' AND [Recipient] = " + recipient + " AND CompSubType =" + compSubType + " AND  Dogovor_Id is not null")
                .Select(p => p["Dogovor_Id"])
                .ToArray();

            var planIds = dataRowView.DataView.Table.DataSet.Tables["DogovorQualifier"]
                .Select("[qualifierCode] like '" + qualifierCode + "' AND [Recipient] = " + recipient + "  AND CompSubType =" + compSubType + " and PlanPosId is not null")
                .Select(p => p["PlanPosId"])
                .ToArray();

            string filter = null;

            // Example: contract IDs 5 and 7 with plan ID 12 give "Dogovor_Id in (5,7) AND … OR
            // PlanPosId in (12) AND …". The qualifier, recipient and sub-type conditions are
            // repeated on each side of the OR.
            if (dogovors.Any() && planIds.Any())
            {
                filter = string.Format("Dogovor_Id in ({0}) AND QualifierCode ='{1}' AND Recipient = {2} AND Competition_Type_Sub_id = {3} OR "
                    + "PlanPosId in ({4}) AND QualifierCode ='{1}' AND Recipient = {2} AND Competition_Type_Sub_id = {3}",
                    string.Join(",", dogovors), qualifierCode, recipient, compSubType, string.Join(",", planIds));
            }
            else if (dogovors.Any())
            {
                 filter = string.Format("Dogovor_Id in ({0}) AND QualifierCode ='{1}'  AND Recipient = {2} AND Competition_Type_Sub_id = {3} ", 
                     string.Join(",", dogovors), qualifierCode, recipient, compSubType);
            }
            else if (planIds.Any())
            {
                filter = string.Format("PlanPosId in ({0}) AND QualifierCode ='{1}'  AND Recipient = {2} AND Competition_Type_Sub_id = {3}",
                   string.Join(",", planIds), qualifierCode, recipient, compSubType);
            }

            // With no matching IDs, filter stays null and the converter returns null instead of an
            // unfiltered view.
            if(!string.IsNullOrEmpty(filter))
            {    
                var dataView = dataRowView.DataView.Table.DataSet.Tables["Dogovors"].AsDataView();
                dataView.RowFilter = filter;
                return dataView;
            }

            return null;
        }

        /// <summary>
        /// Always returns null, so the detail view is never written back to the source row.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
