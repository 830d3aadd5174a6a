/*
 * Groups the order validation rules into blocks and runs them, gathering every returned
 * ErrorMessage into one list for the caller. Each block method creates a fresh list, appends the
 * results of the specialised checkers in a fixed order and returns it, so messages appear in the
 * order the checks ran. Which OKPD2 checks run depends on the ListOfVisibleOKPDDecrees parameter,
 * read anew through the two private flags every time they are tested.
 */
using Velvotra.Common;
using Velvotra.Messages.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Messages.Tools
{
    public static class CheckOrder
    {
        /// <summary>
        /// Комплексная проверка всех блоков заказа
        /// </summary>
        public static List<ErrorMessage> FullCheck(FullOrderData order, FullOrderDictionaries orderDirectories)
        {
            // Messages keep their check order: prepayment first, then the offer guarantee results,
            // then the CheckOrderQualifiersYear sum check.
            var orderErrors = new List<ErrorMessage>();

            orderErrors.AddRange(CheckOrderGuarantee.CheckPrepayment(order, orderDirectories)); //блок обеспечения гарантии
            orderErrors.AddRange(CheckOrderGuarantee.CheckOfferGuarantee(order, orderDirectories));

            orderErrors.AddRange(CheckOrderGuarantee.CheckOfferGuarantee(order, orderDirectories));

            orderErrors.AddRange(CheckOrderQualifiersYear.CheckSum(order, orderDirectories));

            return orderErrors;
        }

        #region Блок проверки ОКПД2
        /// <summary>
        /// Блок проверки ОКПД2
        /// </summary>
        public static List<ErrorMessage> CheckPositionsOKPD(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            var orderErrors = new List<ErrorMessage>();
            // Decree checks come before preference checks, so their messages lead the list.
            orderErrors.AddRange(CheckOKPDByDecree(order, orderDirectories));
            orderErrors.AddRange(CheckOKPDByPreference(order, orderDirectories));

            return orderErrors;
        }
        /// <summary>
        /// Проверки ОКПД2 по постановлениям
        /// </summary>
        public static List<ErrorMessage> CheckOKPDByDecree(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            var orderErrors = new List<ErrorMessage>();

            // The flags are not exclusive: when the parameter names both decrees, the combined
            // check runs and then each partial check too, giving three calls.
            if (CanContainsCriminalExecution && CanContainsDisabledsUnions)
            {
                orderErrors.AddRange(CheckOrderOKPD.CheckForDisabledsUnionsPlusForCriminalExecution(order));
            }

            if (CanContainsCriminalExecution)
            {
                orderErrors.AddRange(CheckOrderOKPD.CheckPartiallyCriminalExecution(order));
            }

            if (CanContainsDisabledsUnions)
            {
                orderErrors.AddRange(CheckOrderOKPD.CheckPartiallyForDisabledsUnions(order));
            }

            return orderErrors;
        }

        /// <summary>
        /// Проверки ОКПД2 по преимуществам
        /// </summary>
        public static List<ErrorMessage> CheckOKPDByPreference(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            var orderErrors = new List<ErrorMessage>();

            // Example: a parameter value naming only CriminalExecution runs both checks here and
            // skips the disabled unions pair.
            if (CanContainsCriminalExecution)
            {
                orderErrors.AddRange(CheckOrderOKPD.CheckCriminalExecutionWithPreference(order));
                orderErrors.AddRange(CheckOrderOKPD.CheckCriminalExecutionWithoutPreference(order));
            }

            if (CanContainsDisabledsUnions)
            {
                orderErrors.AddRange(CheckOrderOKPD.CheckForDisabledsUnionsWithPreference(order));
                orderErrors.AddRange(CheckOrderOKPD.CheckForDisabledsUnionsWithoutPreference(order));
            }

            return orderErrors;
        }

        #endregion

        #region Блок проверки по обоснованию
        /// <summary>
        /// Блок проверки по обоснованию
        /// </summary>
        public static List<ErrorMessage> CheckSubstantiation(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {

            var orderErrors = new List<ErrorMessage>();
            // Only the order is passed to the sum check; orderDirectories does not reach it.
            orderErrors.AddRange(CheckOrderSubstantiation.CheckSubstantiationSum(order));
            return orderErrors;
        }
        #endregion

        #region Блок параметров

        private static bool CanContainsCriminalExecution
        {
            get
            {
                // Contains is a plain substring test on the parameter string, so the decree name
                // may sit anywhere in it, and the parameter is fetched again on each access.
                return Parameters.Instance.GetValue("ListOfVisibleOKPDDecrees").Contains("CriminalExecution");
            }
        }

        private static bool CanContainsDisabledsUnions
        {
            get
            {
                return Parameters.Instance.GetValue("ListOfVisibleOKPDDecrees").Contains("DisabledsUnions");
            }
        }
        #endregion
    }
}
