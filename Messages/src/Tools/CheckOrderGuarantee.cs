/*
 * Validates the prepayment and offer guarantee settings of an order and returns one error message
 * per failed rule; an empty list means the order passed. Deleted guarantees and preferences are
 * skipped throughout.
 */
using Velvotra.Messages.Entities;
using System.Linq;
using System.Collections.Generic;
using Velvotra.Common;

namespace Velvotra.Messages.Tools
{
    public static class CheckOrderGuarantee
    {
        /// <summary>
        /// Проверка размера аванса
        /// </summary>
        public static List<ErrorMessage> CheckPrepayment(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            // The limit applies only to product-group orders, and only when SystemUUID.IsZensaVia
            // is true.
            int maxAvansCountPercent = 30;

            var output = new List<ErrorMessage>();
            // The comparison is strict: a prepayment of 30 passes and 31 fails, and at most one
            // message is produced.
            if (order.IsProductCompetitionGroup)
                if (order.Prepayment > maxAvansCountPercent && SystemUUID.IsZensaVia)
                    output.Add(new ErrorMessage($"В случае, если группа закупки входит в группу товаров, размер аванса не может превышать {maxAvansCountPercent}%", MessageType.Error));

            return output;
        }

        /// <summary>
        /// Проверка обеспечения заявки
        /// </summary>
        public static List<ErrorMessage> CheckOfferGuarantee(FullOrderData order, FullOrderDictionaries orderDirectories = null)
        {
            var output = new List<ErrorMessage>();

            // The allowed percent depends on OrderSum: below 20000000 an active offer guarantee
            // must lie within 0.5 to 1, otherwise within 0.5 to 5, bounds included, and one
            // message covers any number of offending guarantees. Example: at 25000000 a 3 percent
            // guarantee passes and 0.4 fails.
            if (((order.OrderSum < 20000000) && order.Guarantees.FirstOrDefault(x => x.IsDeleted == false && x.GuaranteeType == GuaranteeTypes.OfferGuarantee &&
                   (x.Percent < 0.5M || x.Percent > 1)) != null) ||
                ((order.OrderSum >= 20000000) && order.Guarantees.FirstOrDefault(x => x.IsDeleted == false && x.GuaranteeType == GuaranteeTypes.OfferGuarantee &&
                   (x.Percent < 0.5M || x.Percent > 5)) != null))
            {
                output.Add(new ErrorMessage("Размер обеспечения заявки устанавливается в размере 0,5-1%, если НМЦК менее 20 млн. руб., в размере 0,5-5%, если НМЦК более 20 млн. руб", MessageType.Error));
            }
            // Runs apart from the range check: with an active preference whose id is 2, a 3
            // percent guarantee on a 25000000 order passes the range above yet fails here, and
            // both messages can appear together.
            var preference = order.Preferences.FirstOrDefault(x => x.IsDeleted == false && x.PreferenceId == 2);
            if (preference != null)
                if (order.Guarantees.FirstOrDefault(x => x.IsDeleted == false && x.GuaranteeType == GuaranteeTypes.OfferGuarantee && x.Percent > 2) != null)
                {
                    output.Add(new ErrorMessage("При установлении преимуществ для организаций инвалидов и УИС размер обеспечения заявки не может превышать 2% ", MessageType.Error));
                }
            return output;
        }
    }
}
