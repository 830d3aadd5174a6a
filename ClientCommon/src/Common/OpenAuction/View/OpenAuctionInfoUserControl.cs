/*
 * Fills three detail lists for an open auction: customers, lots, and candidates admitted to trade.
 * Each fill method clears its list and adds one row per shown item. The two flags are read at fill
 * time, so set them before calling the fill methods. The customers and lots panels can be resized
 * to fit their rows, while the candidates panel keeps the docked fill area left below them.
 */
using System.Windows.Forms;
using Velvotra.Messages.OpenAuction;
using Velvotra.Messages.Tools;

namespace Velvotra.Common.OpenAuction.View
{
    public partial class OpenAuctionInfoUserControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// When true, lots that are not realized are left out of the lots list, and the flag is
        /// also passed to the customer and accepted-lots text builders.
        /// </summary>
        private bool _ignoreNotRealizedLots = true;
        /// <summary>
        /// When true, the customers and lots panels are resized after each fill to fit their rows.
        /// </summary>
        private bool _needResize = true;

        #endregion Private Fields

        #region Constructor

        public OpenAuctionInfoUserControl()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        public bool IgnoreNotRealizedLots
        {
            get { return _ignoreNotRealizedLots; }
            set { _ignoreNotRealizedLots = value; }
        }

        public bool NeedResize
        {
            get { return _needResize; }
            set { _needResize = value; }
        }

        #endregion

        #region Methods (3) 
        // Public Methods (3)

        public void FillCustomersByTrade(PrimaryKeyCollection<Customer> customerCollection)
        {
            customersByTradeListView.Items.Clear();

            // Numbers run from 1 in collection order, and every customer gets a row.
            var customerSequenceNumber = 1;

            foreach (var customer in customerCollection)
            {
                ListViewItem customerListViewItem = new ListViewItem(customerSequenceNumber.ToString());

                customerListViewItem.SubItems.Add(customer.GetDescription());
                customerListViewItem.SubItems.Add(customer.LotsInString(_ignoreNotRealizedLots));

                customersByTradeListView.Items.Add(customerListViewItem);

                customerSequenceNumber++;
            }

            if (_needResize)
            {
                var itemHeight = customersByTradeListView.Font.Height;
                // The height is (font height + 2) per row for the item count plus three extra
                // rows, then the caption label. For example, a font height of 20, 4 customers and
                // a 23-pixel label give 22 * 7 + 23 = 177 pixels.
                var containerHeight = customersByTradeListView.Items.Count + 3;

                customersByTradePanel.Size = new System.Drawing.Size(customersByTradePanel.Size.Width,
                    ((itemHeight + 2) * containerHeight) + customersLabel.Size.Height);
            }
        }

        public void FillLotsByTrade(PrimaryKeyCollection<Lot> lotCollection, Velvotra.Messages.OpenAuction.Competition competition)
        {
            lotsListView.Items.Clear();

            foreach (var lot in lotCollection)
            {
                // Every lot is shown when the flag is off; otherwise only realized lots are.
                if (!_ignoreNotRealizedLots ||
                    lot.IsRealized)
                {
                    ListViewItem lotListViewItem = new ListViewItem(lot.Number.ToString());

                    // The price uses the "N" numeric format of the current culture and is followed
                    // by the competition's measure unit.
                    lotListViewItem.SubItems.AddRange(new string[]
                        {
                            lot.Name,
                            string.Format("{0} {1}", 
                                lot.StartPrice.ToString("N"), // Форматирование цены контракта
                                competition.MeasureUnit)
                        });

                    lotsListView.Items.Add(lotListViewItem);
                }
            }

            if (_needResize)
            {
                var itemHeight = lotsListView.Font.Height;
                var containerHeight = lotsListView.Items.Count + 3;

                lotsByTradePanel.Size = new System.Drawing.Size(lotsByTradePanel.Size.Width,
                    ((itemHeight + 2) * containerHeight) + lotsLabel.Size.Height);
            }
        }

        public void FillCandidatesByTrade(PrimaryKeyCollection<Candidate> candidateCollection)
        {
            candidateAccessingListView.Items.Clear();

            foreach (var candidate in candidateCollection)
            {
                // Only candidates admitted to trade get a row. This list is never resized and
                // fills the space under the two panels.
                if (candidate.AcceptedToTrade)
                {
                    // A candidate without a card number shows placeholder text instead of a
                    // number.
                    ListViewItem candidateListViewItem = new ListViewItem(
                        candidate.CardNumber != null ? candidate.CardNumber.ToString() : "(не регистрировался)");

                    candidateListViewItem.SubItems.Add(candidate.Description);
                    candidateListViewItem.SubItems.Add(candidate.AcceptedLotsListString(_ignoreNotRealizedLots));
                    // The rejected-lots text does not take the ignore flag.
                    candidateListViewItem.SubItems.Add(candidate.RejectedLotsListString());

                    candidateAccessingListView.Items.Add(candidateListViewItem);
                }
            }
        }

        #endregion Methods
    }
}
