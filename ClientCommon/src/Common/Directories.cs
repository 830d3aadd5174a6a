/*
 * Serves six reference lists fetched from the server proxy, each loaded on first read and then
 * kept for the life of the process. Every property follows one pattern: a null check without a
 * lock, then a lock, a second check, and a single server call whose result is copied into a new
 * List. All six take the same lock, so a first load of one list waits on a first load of any
 * other.
 */
using System.Collections.Generic;
using Velvotra.Messages;

namespace Velvotra.Common
{
    public static class Directories
    {
        /// <summary>
        /// Null until the first successful load of Areas and never reset here, so changes made on
        /// the server afterwards are not seen.
        /// </summary>
        private static IList<Area> _areas;
        public static IList<Area> Areas
        {
            get
            {
                if (_areas == null)
                {
                    // The second check inside the lock stops two threads that both saw null from
                    // each calling the server.
                    lock (typeof(Directories))
                    {
                        if (_areas == null)
                        {
                            // If the server call throws, the field stays null and the next read
                            // tries the load again.
                            _areas = new List<Area>(ServerProxyCommon.Instance.GetAreas());
                        }
                    }
                }

                // Every caller gets this same list instance, so a change made through it is seen
                // by all callers.
                return _areas;
            }
        }

        private static IList<Region> _regions;
        public static IList<Region> Regions
        {
            get
            {
                if (_regions == null)
                {
                    lock (typeof(Directories))
                    {
                        if (_regions == null)
                        {
                            // Regions load with the same once-only pattern as Areas.
                            _regions = new List<Region>(ServerProxyCommon.Instance.GetRegions());
                        }
                    }
                }

                return _regions;
            }
        }

        private static IList<MunicipalType> _municipalTypes;
        public static IList<MunicipalType> MunicipalTypes
        {
            get
            {
                if (_municipalTypes == null)
                {
                    lock (typeof(Directories))
                    {
                        if (_municipalTypes == null)
                        {
                            _municipalTypes = new List<MunicipalType>(ServerProxyCommon.Instance.GetMunicipalTypes());
                        }
                    }
                }

                return _municipalTypes;

            }
        }

        private static IList<CustomerFinanceType> _customerFinanceTypes;
        public static IList<CustomerFinanceType> FinanceTypes
        {
            get
            {
                if (_customerFinanceTypes == null)
                {
                    lock (typeof(Directories))
                    {
                        if (_customerFinanceTypes == null)
                        {
                            _customerFinanceTypes = new List<CustomerFinanceType>(ServerProxyCommon.Instance.GetCustomerFinanceTypes());
                        }
                    }
                }

                return _customerFinanceTypes;
            }
        }

        private static IList<LegalAct> _legalActs;
        public static IList<LegalAct> LegalActs
        {
            get
            {
                if (_legalActs == null)
                {
                    lock (typeof(Directories))
                    {
                        if (_legalActs == null)
                        {
                            _legalActs = new List<LegalAct>(ServerProxyCommon.Instance.GetLegalActs());
                        }
                    }
                }

                return _legalActs;
            }
        }

        private static IList<Customer> _customers;
        public static IList<Customer> Customers
        {
            get
            {
                if (_customers == null)
                {
                    lock (typeof(Directories))
                    {
                        if (_customers == null)
                        {
                            // Customers are cached like the other lists, so customers added on the
                            // server after the first read never appear here.
                            _customers = new List<Customer>(ServerProxyCommon.Instance.GetCustomers());
                        }
                    }
                }

                return _customers;
            }
        }

    }
}
