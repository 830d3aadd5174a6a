/*
 * Checks that UpdateData collects the pending changes of an offer data set, and that merging the
 * server's reply swaps a new position's temporary key for the server key.
 */
using System.Data;
using System.Linq;
using Velvotra.DataSets;
using Xunit;

namespace Velvotra.Tests.DataSets
{
    public class UpdateDataTests
    {
        // Сохранение позиций предложения: новая позиция уходит на сервер с временным ключом,
        // ответ сервера с настоящим ключом заменяет её, изменений не остаётся.
        [Fact]
        public void ServerReplyReplacesAddedRowWithServerKey()
        {
            var ds = new OfferDS();
            var offer = (OfferDS.OfferRow)ds.Offer.Rows.Add(7);
            // Accepting the offer row leaves the new position as the only change.
            ds.AcceptChanges();
            var pos = ds.Offer_Pos.NewOffer_PosRow();
            pos.OfferRow = offer;
            pos.Price = 2m;
            pos.Quantity = 3m;
            ds.Offer_Pos.AddOffer_PosRow(pos);
            Assert.True(pos.Offer_Pos_Id < 0);

            var update = new UpdateData(ds);
            Assert.Single(update.Changes.Tables["Offer_Pos"].Rows);

            // The reply copies the sent changes, sets key 42 and accepts them.
            DataSet reply = update.Changes.Copy();
            reply.Tables["Offer_Pos"].Rows[0]["Offer_Pos_Id"] = 42;
            reply.AcceptChanges();
            update.Merge(reply);

            Assert.False(ds.HasChanges());
            Assert.Equal(new[] { 42 }, ds.Offer_Pos.Rows.Cast<OfferDS.Offer_PosRow>().Select(r => r.Offer_Pos_Id));
            // Sum follows from Price 2 times Quantity 3, giving 6.
            Assert.Equal(6m, ds.Offer_Pos.FindByOffer_Pos_Id(42).Sum);
        }
    }
}
