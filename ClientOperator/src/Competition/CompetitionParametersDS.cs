/*
 * Hand-built typed DataSet for one competition's parameters and the lookup lists behind its
 * dropdowns. The constructor registers the Competition table and six two-column ListTables under
 * fixed names. DataSet.Merge matches tables by name, so these names must equal the ones in the
 * server data, or the incoming rows go into newly added tables instead. CompetitionRow wraps each
 * Competition column in a cast-based property, with IsXxxNull checks to call before reading
 * nullable columns, and provides one fallback for the registry number shown in headings.
 */
using System;
using System.Data;

namespace Velvotra.DataSets
{
    /// <summary>
    /// Типизированный набор данных параметров торгов (GetCompetitionInfo / UpdateCompetitionInfo): таблицы и столбцы,
    /// которые читает CompetitionParametersEditorForm. Прочие таблицы (CardTypeMapping, EnumOKEU, AuthorizedAgencies,
    /// CompetitionBreaks, CompetitionAutoBreaks) и столбцы приходят при заполнении (Merge).
    /// </summary>
    public class CompetitionParametersDS : DataSet
    {
        /// <summary>
        /// Each property is created once, and that same instance is added to Tables, so reading it
        /// through the property or through Tables gives the same table.
        /// </summary>
        public CompetitionDataTable Competition { get; } = new CompetitionDataTable();
        public ListTable CompetitionGroups { get; } = new ListTable("CompetitionGroups", "Id", typeof(int), "Name", typeof(string));
        public ListTable CompetitionTypes { get; } = new ListTable("CompetitionTypes", "Id", typeof(int), "Text", typeof(string));
        public ListTable MunicipalTypes { get; } = new ListTable("MunicipalTypes", "Id", typeof(int), "Text", typeof(string));
        /// <summary>
        /// Operators is the only list keyed by a string column; the others use int keys.
        /// </summary>
        public ListTable Operators { get; } = new ListTable("Operators", "UserId", typeof(string), "Name", typeof(string));
        public ListTable Preference { get; } = new ListTable("Preference", "Id", typeof(int), "Text", typeof(string));
        public ListTable TradePlatforms { get; } = new ListTable("TradePlatforms", "TradePlatforms_Id", typeof(int), "Name", typeof(string));

        public CompetitionParametersDS()
        {
            DataSetName = "CompetitionParametersDS";
            // Tables.AddRange throws if two tables share a name, so each ListTable here needs its
            // own name.
            Tables.AddRange(new DataTable[] { Competition, CompetitionGroups, CompetitionTypes, MunicipalTypes, Operators, Preference, TradePlatforms });
        }

        /// <summary>Справочник для выпадающего списка: ключ и подпись.</summary>
        public class ListTable : DataTable
        {
            /// <summary>
            /// Columns are added key first, then text, so index 0 is the key and index 1 the
            /// caption; no primary key is set, so duplicate keys are accepted and Rows.Find cannot
            /// be used on these tables.
            /// </summary>
            public ListTable(string name, string key, Type keyType, string text, Type textType) : base(name)
            {
                Columns.Add(key, keyType);
                Columns.Add(text, textType);
            }
        }

        public class CompetitionDataTable : TypedTable<CompetitionRow>
        {
            /// <summary>
            /// Columns are given as alternating name and type pairs; a CompetitionRow property
            /// works only for a column listed here, and its cast must match the listed type, e.g.
            /// PlacingWay_Id is long, so its getter casts to long.
            /// </summary>
            public CompetitionDataTable()
                : base("Competition", b => new CompetitionRow(b), true,
                       "Id", typeof(int), "Type", typeof(int), "Name", typeof(string), "FullName", typeof(string), "Status", typeof(string),
                       "CloseOpen", typeof(int), "DeliveryWorks", typeof(int), "WWWLink", typeof(string), "Owner", typeof(string),
                       "EnumOKEU_Id", typeof(int), "CompetitionGroupId", typeof(int), "PreferenceId", typeof(int), "PlacingWay_Id", typeof(long),
                       "OffersCount", typeof(int), "ToSale", typeof(bool), "LimitTradeBySite", typeof(bool), "HideLotSums", typeof(bool),
                       "LotClosePeriod", typeof(int), "ReesterNumberMask", typeof(string), "ReesterNumber", typeof(string),
                       "ReestrNumberOS", typeof(string), "UrlOS", typeof(string), "ReestrNumberETP", typeof(string),
                       "MunicipalType", typeof(int), "TradePlatforms_Id", typeof(int), "AuthorizedAgencyId", typeof(int),
                       "DatePublic", typeof(DateTime), "Start_Date", typeof(DateTime), "Finish_Date", typeof(DateTime),
                       "DateDocument", typeof(DateTime), "DateCloseOffer", typeof(DateTime), "DateInvitation", typeof(DateTime),
                       "DateItog", typeof(DateTime), "DateOffer", typeof(DateTime), "DateContract", typeof(DateTime),
                       "DatePressPublic", typeof(DateTime), "OfferEstimatingDate", typeof(DateTime))
            { }

            public CompetitionRow FindById(int Id) => Find(Id);
        }

        public class CompetitionRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows are created by the DataRowBuilder-based factory
            /// passed to the table, not by code outside this assembly.
            /// </summary>
            internal CompetitionRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Getters unbox with a direct cast, so a DBNull value throws InvalidCastException, and
            /// so does a stored type that differs from the cast; where a matching Is...Null method
            /// exists, call it first.
            /// </summary>
            public int Id { get => (int)this["Id"]; set => this["Id"] = value; }
            public int Type { get => (int)this["Type"]; set => this["Type"] = value; }
            public string Name { get => (string)this["Name"]; set => this["Name"] = value; }
            public string FullName { get => (string)this["FullName"]; set => this["FullName"] = value; }
            public string Status { get => (string)this["Status"]; set => this["Status"] = value; }
            public int CloseOpen { get => (int)this["CloseOpen"]; set => this["CloseOpen"] = value; }
            public int DeliveryWorks { get => (int)this["DeliveryWorks"]; set => this["DeliveryWorks"] = value; }
            public string WWWLink { get => (string)this["WWWLink"]; set => this["WWWLink"] = value; }
            public string Owner { get => (string)this["Owner"]; set => this["Owner"] = value; }
            /// <summary>
            /// EnumOKEU_Id and OffersCount have no Is...Null helper, so reading either of them
            /// throws if the column holds DBNull.
            /// </summary>
            public int EnumOKEU_Id { get => (int)this["EnumOKEU_Id"]; set => this["EnumOKEU_Id"] = value; }
            public int CompetitionGroupId { get => (int)this["CompetitionGroupId"]; set => this["CompetitionGroupId"] = value; }
            public int PreferenceId { get => (int)this["PreferenceId"]; set => this["PreferenceId"] = value; }
            public long PlacingWay_Id { get => (long)this["PlacingWay_Id"]; set => this["PlacingWay_Id"] = value; }
            public int OffersCount { get => (int)this["OffersCount"]; set => this["OffersCount"] = value; }
            public bool ToSale { get => (bool)this["ToSale"]; set => this["ToSale"] = value; }
            public bool LimitTradeBySite { get => (bool)this["LimitTradeBySite"]; set => this["LimitTradeBySite"] = value; }
            public bool HideLotSums { get => (bool)this["HideLotSums"]; set => this["HideLotSums"] = value; }
            public int LotClosePeriod { get => (int)this["LotClosePeriod"]; set => this["LotClosePeriod"] = value; }
            public string ReesterNumberMask { get => (string)this["ReesterNumberMask"]; set => this["ReesterNumberMask"] = value; }
            public string ReesterNumber { get => (string)this["ReesterNumber"]; set => this["ReesterNumber"] = value; }
            public string ReestrNumberOS { get => (string)this["ReestrNumberOS"]; set => this["ReestrNumberOS"] = value; }
            public string UrlOS { get => (string)this["UrlOS"]; set => this["UrlOS"] = value; }
            public string ReestrNumberETP { get => (string)this["ReestrNumberETP"]; set => this["ReestrNumberETP"] = value; }
            public int MunicipalType { get => (int)this["MunicipalType"]; set => this["MunicipalType"] = value; }
            public int TradePlatforms_Id { get => (int)this["TradePlatforms_Id"]; set => this["TradePlatforms_Id"] = value; }
            public int AuthorizedAgencyId { get => (int)this["AuthorizedAgencyId"]; set => this["AuthorizedAgencyId"] = value; }
            /// <summary>
            /// None of the date columns has an Is...Null helper, so reading an empty date throws.
            /// </summary>
            public DateTime DatePublic { get => (DateTime)this["DatePublic"]; set => this["DatePublic"] = value; }
            public DateTime Start_Date { get => (DateTime)this["Start_Date"]; set => this["Start_Date"] = value; }
            public DateTime Finish_Date { get => (DateTime)this["Finish_Date"]; set => this["Finish_Date"] = value; }
            public DateTime DateDocument { get => (DateTime)this["DateDocument"]; set => this["DateDocument"] = value; }
            public DateTime DateCloseOffer { get => (DateTime)this["DateCloseOffer"]; set => this["DateCloseOffer"] = value; }
            public DateTime DateInvitation { get => (DateTime)this["DateInvitation"]; set => this["DateInvitation"] = value; }
            public DateTime DateItog { get => (DateTime)this["DateItog"]; set => this["DateItog"] = value; }
            public DateTime DateOffer { get => (DateTime)this["DateOffer"]; set => this["DateOffer"] = value; }
            public DateTime DateContract { get => (DateTime)this["DateContract"]; set => this["DateContract"] = value; }
            public DateTime DatePressPublic { get => (DateTime)this["DatePressPublic"]; set => this["DatePressPublic"] = value; }
            public DateTime OfferEstimatingDate { get => (DateTime)this["OfferEstimatingDate"]; set => this["OfferEstimatingDate"] = value; }

            public bool IsWWWLinkNull() => IsNull("WWWLink");
            public bool IsCompetitionGroupIdNull() => IsNull("CompetitionGroupId");
            public bool IsPreferenceIdNull() => IsNull("PreferenceId");
            public bool IsReesterNumberMaskNull() => IsNull("ReesterNumberMask");
            public bool IsReesterNumberNull() => IsNull("ReesterNumber");
            public bool IsReestrNumberOSNull() => IsNull("ReestrNumberOS");
            public bool IsUrlOSNull() => IsNull("UrlOS");
            public bool IsReestrNumberETPNull() => IsNull("ReestrNumberETP");
            public bool IsMunicipalTypeNull() => IsNull("MunicipalType");
            public bool IsTradePlatforms_IdNull() => IsNull("TradePlatforms_Id");
            public bool IsAuthorizedAgencyIdNull() => IsNull("AuthorizedAgencyId");
            /// <summary>
            /// TradePlatforms_Id is the only column that can be cleared through a helper; other
            /// columns need this[name] = DBNull.Value, because the typed setters take only non-null
            /// values.
            /// </summary>
            public void SetTradePlatforms_IdNull() => this["TradePlatforms_Id"] = DBNull.Value;

            /// <summary>Реестровый номер торгов для заголовка; пока он не присвоен — идентификатор торгов.</summary>
            public string GetReestrNumber() => IsReesterNumberNull() || ReesterNumber.Length == 0 ? Id.ToString() : ReesterNumber;
        }
    }
}
