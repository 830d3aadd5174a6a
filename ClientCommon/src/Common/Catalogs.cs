/*
 * Holds client-side caches of reference catalogs that are fetched from ServerProxyCommon.Instance
 * and kept in static fields. Most catalogs share one pattern: a guard object, a field that starts
 * null, a property that under that guard returns the field or fills it on first read, and a Clear
 * method that sets it back to null so the next read fetches again. Attribute templates per agency
 * and document attribute enums instead reload once more than ten minutes have passed since their
 * last load. Some catalogs are built from others: placement features are linked to placing ways,
 * visible competition types are filtered from the full list, and the flat measure unit list comes
 * from the unit groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;

namespace Velvotra.Common
{
    public class Catalogs
    {
        private static object _placementFeatures_guard = new object();
        private static PlacementFeature[] _placementFeatures = null;

        public static PlacementFeature[] PlacementFeatures
        {
            get
            {
                // The fetch runs while the lock is held, so concurrent first readers wait and only
                // one request is made; if the fetch throws, the field stays null and the next read
                // tries again.
                lock (_placementFeatures_guard)
                    return _placementFeatures ?? (_placementFeatures = GetPlacementFeatures());
            }
        }

        public static void ClearPlacementFeatures()
        {
            lock (_placementFeatures_guard)
                _placementFeatures = null;
        }

        /// <summary>
        /// Links each feature to its parent and then to placing ways before the array is cached, so
        /// readers never see an unlinked feature; ToArray is called on the same list each time, so
        /// each call gets the same feature objects.
        /// </summary>
        private static PlacementFeature[] GetPlacementFeatures()
        {
            var placementFeatures = ServerProxyCommon.Instance.GetPlacementFeatures();
            PlacementFeature.SetUpLinks_SetPlacementFeatureParent(placementFeatures.ToArray());
            // Reading PlacingWays here may fetch that catalog too, taking its guard while the
            // placement feature guard is still held.
            PlacementFeature.SetUpLinks_SetPlacingWay(placementFeatures.ToArray(), PlacingWays);
            // The codes are replaced with empty arrays only after both linking calls have run.
            placementFeatures.ForEach(x => x.PlacingWayCodes = new string[0]);
            return placementFeatures.ToArray();
        }

        private static object _DeliveryWorks_guard = new object();
        private static DeliveryWorks[] _DeliveryWorks = null;

        public static DeliveryWorks[] DeliveryWorks
        {
            get
            {
                lock (_DeliveryWorks_guard)
                    return _DeliveryWorks ?? (_DeliveryWorks = GetDeliveryWorks());
            }
        }

        private static DeliveryWorks[] GetDeliveryWorks()
        {
            return ServerProxyCommon.Instance.GetDeliveryWorksStructVersionList().ToArray();
        }

        public static void ClearDeliveryWorks()
        {
            lock (_DeliveryWorks_guard)
                _DeliveryWorks = null;
        }

        private static object _criteriaCharacteristicAvail_guard = new object();
        private static List<CriteriaCharacteristicAvail> _criteriaCharacteristicAvails = null;

        public static List<CriteriaCharacteristicAvail> CriteriaCharacteristicAvails
        {
            get
            {
                lock (_criteriaCharacteristicAvail_guard)
                    return _criteriaCharacteristicAvails ?? (_criteriaCharacteristicAvails = GetCriteriaCharacteristicAvails());
            }
        }

        private static List<CriteriaCharacteristicAvail> GetCriteriaCharacteristicAvails()
        {
            return ServerProxyCommon.Instance.GetCriteriaCharacteristicAvails();
        }

        public static void ClearCriteriaCharacteristicAvails()
        {
            lock (_criteriaCharacteristicAvail_guard)
                _criteriaCharacteristicAvails = null;
        }

        private static object _placingWays_guard = new object();
        private static PlacingWay[] _placingWays = null;

        public static PlacingWay[] PlacingWays
        {
            get
            {
                lock (_placingWays_guard)
                    return _placingWays ?? (_placingWays = GetPlacingWays());
            }
        }

        private static PlacingWay[] GetPlacingWays()
        {
            return ServerProxyCommon.Instance.GetPlacingWays().ToArray();
        }

        public static void ClearPlacingWays()
        {
            lock (_placingWays_guard)
                _placingWays = null;
        }

        private static object _oosTypeBudget_guard = new object();
        private static OosTypeBudget[] _oosTypeBudget = null;

        public static OosTypeBudget[] OosTypeBudget
        {
            get
            {
                lock (_oosTypeBudget_guard)
                    return _oosTypeBudget ?? (_oosTypeBudget = GetOosTypeBudget());
            }
        }

        private static OosTypeBudget[] GetOosTypeBudget()
        {
            return ServerProxyCommon.Instance.GetOosTypeBudgets().ToArray();
        }

        public static void ClearOosType()
        {
            lock (_oosTypeBudget_guard)
                _oosTypeBudget = null;
        }

        private static object _competition_Types_guard = new object();
        private static Competition_TypeTable[] _competition_TypesAll = null;

        /// <summary>
        /// Reads the cached full list, which takes the lock, then filters it outside the lock; each
        /// read builds a new array, and the result is null whenever the full list is null.
        /// </summary>
        public static Competition_TypeTable[] Competition_Types
        {
            get
            {
                var allTypes = Competition_TypesAll;
                return allTypes?.Where(x => x.EnableCompetition && x.Visible).ToArray();
            }
        }

        public static Competition_TypeTable[] Competition_TypesAll
        {
            get
            {
                // The list is sorted by Competition_Type_Text once, before it is cached; a null
                // fetch result leaves the field null, so the next read asks the server again.
                lock (_competition_Types_guard)
                    return _competition_TypesAll ?? (_competition_TypesAll
                        = ServerProxyCommon.Instance.CompetitionTypeFetch()?.OrderBy(x => x.Competition_Type_Text).ToArray());
            }
        }

        public static void ClearCompetition_Types()
        {
            lock (_competition_Types_guard)
                _competition_TypesAll = null;
        }

        private static object _OosIntegrationInterfaceStatus_guard = new object();
        private static OosIntegrationInterfaceStatus[] _OosIntegrationInterfaceStatus = null;

        public static OosIntegrationInterfaceStatus[] OosIntegrationInterfaceStatus
        {
            get
            {
                lock (_OosIntegrationInterfaceStatus_guard)
                    return _OosIntegrationInterfaceStatus ?? (_OosIntegrationInterfaceStatus
                        = ServerProxyCommon.Instance.GetOosIntegrationInterfaceStatus());
            }
        }

        public static void ClearOosIntegrationInterfaceStatus()
        {
            lock (_OosIntegrationInterfaceStatus_guard)
                _OosIntegrationInterfaceStatus = null;
        }

        /// <summary>
        /// Among projects with code "00", returns the one with the highest Actual value, or null
        /// when none match or the list is null.
        /// </summary>
        public static NationalProject DefaultNationalProject
        {
            get
            {
                var arr = NationalProjects;
                return arr?
                    .Where(x => x.NationalProjectCode == "00")
                    .OrderByDescending(x => x.Actual)
                    .FirstOrDefault();
            }
        }

        private static object _nationalProjects_guard = new object();
        private static NationalProject[] _nationalProjects = null;

        public static NationalProject[] NationalProjects
        {
            get
            {
                lock (_nationalProjects_guard)
                    return _nationalProjects ?? (_nationalProjects = GetNationalProjects());
            }
        }

        private static NationalProject[] GetNationalProjects()
        {
            // Returns null when the response itself is null, which leaves the cache empty so that
            // the next read retries.
            return ServerProxyCommon.Instance.GetNationalProjects(null)?.NationalProjects.ToArray();
        }

        public static void ClearNationalProjects()
        {
            lock (_nationalProjects_guard)
                _nationalProjects = null;
        }

        private static object _preferences_guard = new object();
        private static Preference[] _preferences = null;

        public static Preference[] Preferences
        {
            get
            {
                lock (_preferences_guard)
                    return _preferences ?? (_preferences = GetPreferences());
            }
        }

        private static Preference[] GetPreferences()
        {
            return ServerProxyCommon.Instance.GetPreferencesCatalog().ToArray();
        }

        public static void ClearPreferences()
        {
            lock (_preferences_guard)
                _preferences = null;
        }

        private static object _prohibition_guard = new object();
        private static Prohibition[] _prohibition = null;
        /// <summary>
        /// Notes share the prohibition guard, but ClearProhibition resets only _prohibition, so
        /// cached notes are never reset by this class.
        /// </summary>
        private static Notes[] _notes = null;

        public static Prohibition[] Prohibitions
        {
            get
            {
                lock (_prohibition_guard)
                    return _prohibition ?? (_prohibition = GetProhibitions());
            }
        }
        
        public static Notes[] Notes
        {
            get
            {
                lock (_prohibition_guard)
                    return _notes ?? (_notes = GetNotes());
            }
        }

        private static Notes[] GetNotes()
        {
            return ServerProxyCommon.Instance.GetNotes().ToArray();
        }


        private static Prohibition[] GetProhibitions()
        {
            var tmpAll = ServerProxyCommon.Instance.GetProhibitions(true);
            // Sorting by Code happens once, when the fetch fills the cache.
            return tmpAll?.OrderBy(x => x.Code).ToArray();
        }

        public static void ClearProhibition()
        {
            lock (_prohibition_guard)
                _prohibition = null;
        }


        /// <summary>
        /// An agency id seen for the first time is stamped DateTime.Minvalue, so the elapsed time
        /// is far above ten minutes and a load is forced. Later calls reload only when more than
        /// ten minutes have passed: for example, a template loaded at minute 0 is served from the
        /// cache at minute 9 and reloaded at minute 11. No lock guards these dictionaries.
        /// </summary>
        public static AttribTemplate AttribTemplate(int AuthorizedAgencyId)
        {
            if (!_AttribTemplate_LastLoadedDateTime.ContainsKey(AuthorizedAgencyId))
                _AttribTemplate_LastLoadedDateTime.Add(AuthorizedAgencyId, DateTime.MinValue);
            if ((DateTime.Now - _AttribTemplate_LastLoadedDateTime[AuthorizedAgencyId]).TotalMinutes > 10)
                RefreshAttribTemplate(AuthorizedAgencyId);
            return _AttribTemplate[AuthorizedAgencyId];
        }
        public static Dictionary<int, DateTime> _AttribTemplate_LastLoadedDateTime = new Dictionary<int, DateTime>();
        private static Dictionary<int, AttribTemplate> _AttribTemplate = new Dictionary<int, AttribTemplate>();
        /// <summary>
        /// Initialize is called on the stored template before the timestamp is written; if
        /// GetTemplate or Initialize throws, the old timestamp stays and the next AttribTemplate
        /// call retries.
        /// </summary>
        public static void RefreshAttribTemplate(int AuthorizedAgencyId)
        {
            _AttribTemplate[AuthorizedAgencyId] = ServerProxyCommon.Instance.GetTemplate(AuthorizedAgencyId);
            _AttribTemplate[AuthorizedAgencyId].Initialize();
            _AttribTemplate_LastLoadedDateTime[AuthorizedAgencyId] = DateTime.Now;
        }

        public static DateTime _DocumentAttribEnums_LastLoadedDateTime = DateTime.MinValue;
        private static DocumentAttribEnums[] _DocumentAttribEnums = null;
        public static DocumentAttribEnums[] DocumentAttribEnums
        {
            get
            {
                // This uses no lock. The timestamp is updated even when the fetch returns null, so
                // a null result is returned for the next ten minutes.
                if ((DateTime.Now - _DocumentAttribEnums_LastLoadedDateTime).TotalMinutes > 10)
                {
                    _DocumentAttribEnums = ServerProxyCommon.Instance.GetDocumentAttribEnums_Struct()?.ToArray();
                    _DocumentAttribEnums_LastLoadedDateTime = DateTime.Now;
                }
                return _DocumentAttribEnums;
            }
        }

        private static object _EnumOKEU_guard = new object();
        private static object _EnumOKEUGroup_guard = new object();

        private static MeasureUnitGroup[] _EnumOKEUGroup = null;
        private static MeasureUnit[] _EnumOKEU = null;
        /// <summary>
        /// Flattens the units of every group and sorts them by FullName. This takes _EnumOKEU_guard
        /// and then, through EnumOKEUGroup, _EnumOKEUGroup_guard. If the groups are null, the field
        /// stays null.
        /// </summary>
        public static MeasureUnit[] EnumOKEU
        {
            get
            {
                lock (_EnumOKEU_guard)
                    return _EnumOKEU ?? (_EnumOKEU = EnumOKEUGroup?.SelectMany(x=>x.List).OrderBy(x=>x.FullName).ToArray() );
            }
        }

        public static MeasureUnitGroup[] EnumOKEUGroup
        {
            get
            {
                lock (_EnumOKEUGroup_guard)
                    return _EnumOKEUGroup ?? (_EnumOKEUGroup = GetEnumOKEUGroup());
            }
        }

        /// <summary>
        /// Sets each unit's MeasureUnitGroup to the group that contains it, so a unit taken from
        /// the flat EnumOKEU list can still reach its group.
        /// </summary>
        private static MeasureUnitGroup[] GetEnumOKEUGroup()
        {
            var mg = ServerProxyCommon.Instance.GetFullMeasureUnitsList();

            mg.ToList().ForEach(x => x.List.ToList().ForEach(y => y.MeasureUnitGroup = x));

            return mg;
        }

        /// <summary>
        /// Both caches are cleared so the flat list is not rebuilt from old groups; the locks are
        /// taken in the same order as in the EnumOKEU getter.
        /// </summary>
        public static void ClearEnumOKEU()
        {
            lock (_EnumOKEU_guard)
            {
                _EnumOKEU = null;
                lock (_EnumOKEUGroup_guard)
                    _EnumOKEUGroup = null;
            }
        }

        private static DataTable _catalogTypes;
        
        public static DataTable CatalogTypes
        {
            // This has no lock. Setting the property to null makes the next read fetch from the
            // server again.
            get => _catalogTypes ?? (_catalogTypes = ServerProxyCommon.Instance.GetCatalogTypes());
            set => _catalogTypes = value;
        }

        public static Dictionary<int, CatalogTruPosition> CatalogTruPositions { get; private set; } = new Dictionary<int, CatalogTruPosition>();

        /// <summary>
        /// The key is written into the position before it is stored, and an existing entry for the
        /// same id is replaced.
        /// </summary>
        public static void AddCatalogTruPosition(int truId, CatalogTruPosition pos)
        {
            pos.TruId = truId;
            if (CatalogTruPositions.ContainsKey(truId))
                CatalogTruPositions[truId] = pos;
            else CatalogTruPositions.Add(truId,pos);
        }

        public static CatalogTruPosition GetCatalogTruPosition(int truId)
        {
            if (CatalogTruPositions.ContainsKey(truId))
                return CatalogTruPositions[truId];
            return null;
        }
        /// <summary>
        /// Checks the local dictionary first and only then asks the server; a result from the
        /// server is not added to the dictionary.
        /// </summary>
        public static CatalogTruPosition FindCatalogTruPosition(int truId)
        {
            return GetCatalogTruPosition(truId)
                   ?? ServerProxyCommon.Instance.GetCatalogTruPosition(truId);
        }

        public static List<MedicalDevice> MedicalDevices { get; private set; } = new List<MedicalDevice>();

        /// <summary>
        /// The existing list instance is cleared and refilled rather than replaced, so any code
        /// that holds a reference to MedicalDevices sees the new contents.
        /// </summary>
        public static void ReplaseMedicalDevices(List<MedicalDevice> devices)
        {
            MedicalDevices.Clear();
            MedicalDevices.AddRange(devices);
        }

        #region   singleton

        private static object Lock = new object();
        private static Catalogs init = null;

        /// <summary>
        /// Every member shown is static, so the lazily created instance carries no state of its
        /// own.
        /// </summary>
        public static Catalogs Instance
        {
            get { lock (Lock) return init ?? (init = new Catalogs()); }
        }
        #endregion

        /// <summary>
        /// These datasets start null and are not assigned anywhere in this class.
        /// </summary>
        public static System.Data.DataSet CatalogOKPD = null;
        public static System.Data.DataSet CatalogOKDP = null;
        public static System.Data.DataSet CatalogOKVED = null;
        public static System.Data.DataSet CatalogOKTMO = null;
        public static System.Data.DataSet CatalogOKATO = null;
        public static System.Data.DataSet CatalogTRU = null;

        #region  Типы дней

        /// <summary>
        /// Nothing is cached, so the server is asked on each call. The first column of each row is
        /// parsed as an int, so a value that is not an integer makes int.Parse throw
        /// FormatException.
        /// </summary>
        public static List<MyItems> DaysType()
        {
            System.Data.DataTable dt = ServerProxyCommon.Instance.GetDaysType();
            var arr = from System.Data.DataRow q in dt.Rows select new MyItems(int.Parse(q.ItemArray[0].ToString()), q.ItemArray[1].ToString());

            return arr.ToList();
        }

        #endregion

        public static List<FilterApplyType> FilterApplyTypes
        {
            // Like CatalogTypes, this has no lock, and setting it to null makes the next read
            // fetch again.
            get => _filterApplyType ?? (_filterApplyType = ServerProxyCommon.Instance.GetFilterApplyType());
            set => _filterApplyType = value;
        }

        private static List<FilterApplyType> _filterApplyType;

    }
}
