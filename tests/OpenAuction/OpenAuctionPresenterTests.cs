/*
 * Tests the open-auction presenter and its message classes. Each test gets a fresh
 * Parameters.Instance, and Dispose restores the earlier one. The Parameters collection keeps tests
 * that share that static from running together. The presenter tests reach private fields and the
 * closing handler through reflection, setting up what a data load and a lot change would. The rest
 * check how OpenAuctionData merges and how Lot steps change.
 */
using System;
using System.Reflection;
using Velvotra.Common;
using Velvotra.Common.OpenAuction;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.OpenAuction
{
    /// <summary>
    /// Пульт открытого аукциона: изменения уходят на сервер (OpenAuctionUpdateData) через две секунды по таймеру.
    /// </summary>
    [Collection("Parameters")]
    public class OpenAuctionPresenterTests : IDisposable
    {
        /// <summary>
        /// This field is read at construction, before the constructor body replaces the instance,
        /// and is null if no instance was set.
        /// </summary>
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;

        public OpenAuctionPresenterTests()
        {
            Parameters.Instance = new Parameters();
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
        }

        [Fact]
        public void Closing_within_two_seconds_of_a_change_still_sends_it()
        {
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            string sent = null;
            // AnsweringServer records the method name of each request and answers it with null.
            using (new AnsweringServer(r => { sent = r.Method; return null; }))
            {
                var presenter = new OpenAuctionPresenter(5, "Аукцион");
                // as after the load: the competition's unit of measure is known
                var data = (Velvotra.Messages.OpenAuction.OpenAuctionData)typeof(OpenAuctionPresenter).GetField("_data", flags).GetValue(presenter);
                data.Competition.GetType().GetProperty("MeasureUnit").SetValue(data.Competition, "руб.");
                // SaveData after a lot change: the save timer runs
                ((System.Windows.Forms.Timer)typeof(OpenAuctionPresenter).GetField("_saveDataTimer", flags).GetValue(presenter)).Start();

                // Closing while the save timer still runs is expected to send
                // OpenAuctionUpdateData right away instead of waiting for the tick.
                typeof(OpenAuctionPresenter).GetMethod("_view_Closing", flags).Invoke(presenter, new object[] { null, EventArgs.Empty });
            }

            Assert.Equal("OpenAuctionUpdateData", sent);
        }

        [Fact]
        public void Negative_sum_without_the_sign_setting_shows_in_parentheses()
        {
            var presenter = new OpenAuctionPresenter(5, "Аукцион");
            var format = (System.Globalization.NumberFormatInfo)typeof(OpenAuctionPresenter).GetField("_currencyFormatProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(presenter);
            // as after the load: the competition's unit of measure is the symbol
            format.CurrencySymbol = "руб.";

            // The negative currency pattern puts the amount in parentheses, with a space as the
            // group separator and a comma as the decimal separator.
            Assert.Equal("(1 500,50 руб.)", (-1500.5m).ToString("C", format));
        }

        [Fact]
        public void Merging_into_a_state_without_a_competition_takes_the_competition_and_lots()
        {
            var state = new Velvotra.Messages.OpenAuction.OpenAuctionData();
            var update = new Velvotra.Messages.OpenAuction.OpenAuctionData { Competition = new Velvotra.Messages.OpenAuction.Competition(5, "TRADE") };
            update.Lots.Add(new Velvotra.Messages.OpenAuction.Lot(7));

            state.Merge(update);

            Assert.Equal(5, state.Competition.Id);
            Assert.True(state.Lots.Contains(7));
        }

        [Fact]
        public void Nine_steps_down_from_the_start_step_reach_the_minimal_step()
        {
            // Starting from StartStep, nine NextStep calls on a lot with a sum of 1000 and LotIsUp
            // set must end on the minimal step.
            var lot = new Velvotra.Messages.OpenAuction.Lot(7, 0.05m, 0.005m, 0.005m) { Sum = 1000m, LotIsUp = true };
            lot.CurrentStep = lot.StartStep;
            for (int i = 0; i < 9; i++)
                lot.NextStep();

            Assert.True(lot.StepIsMinimal);
        }
    }
}
