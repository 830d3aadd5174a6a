/*
 * Two plain data holders for open-auction screens. The first gathers the customer, lot, candidate
 * and offer collections together with the selected competition and lot, a format provider, a
 * trade-info flag and a zero-price message. The second carries one candidate inside an event
 * argument. Neither class has any logic: each property only stores and returns what callers
 * assign.
 */
using System;
using System.Collections.Generic;
using Velvotra.Security;

namespace Velvotra.Common.OpenAuction
{
    public class OpenAuctionDisplay
    {
        private IFormatProvider formatProvider;
        /// <summary>
        /// Starts at Lot.Empty rather than null, so Lot returns that value until a caller sets one.
        /// </summary>
        private Velvotra.Messages.OpenAuction.Lot currentLot = Velvotra.Messages.OpenAuction.Lot.Empty;
        /// <summary>
        /// Stays null until assigned, so readers of Competition must handle null.
        /// </summary>
        private Velvotra.Messages.OpenAuction.Competition competition = null;
        private bool displayTradeInfo = false;
        private string _zeroOfferPriceMessage = string.Empty;

        public Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Customer> CustomersList { set; get; }

        public Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Lot> LotsList { set; get; }

        public Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Candidate> CandidatesList { set; get; }

        public Velvotra.Messages.Tools.PrimaryKeyCollection<Velvotra.Messages.OpenAuction.Offer> OffersList { set; get; }

        public Velvotra.Messages.OpenAuction.Competition Competition { get => competition; set => competition = value; }

        public Velvotra.Messages.OpenAuction.Lot Lot { get => currentLot; set => currentLot = value; }

        public bool DisplayTradeInfo { get => displayTradeInfo; set => displayTradeInfo = value; }

        public IFormatProvider FormatProvider { get => formatProvider; set => formatProvider = value; }
        public string ZeroOfferPriceMessage { get => _zeroOfferPriceMessage; set => _zeroOfferPriceMessage = value; }

        /// <summary>
        /// Not initialised here, so RG3Offers returns null until a caller assigns a dictionary.
        /// </summary>
        private Dictionary<int, string> _offerRg3Statuses;
        public Dictionary<int, string> RG3Offers { get => _offerRg3Statuses; set => _offerRg3Statuses = value; }
    }

    public class OpenAuctionEventArgs : EventArgs
    {
        Velvotra.Messages.OpenAuction.Candidate _candidate;

        public Velvotra.Messages.OpenAuction.Candidate Candidate { get => _candidate; set => _candidate = value; }
    }

}
