/*
 * Opens the quotation offers register in a shown host form, with an in-process server that answers
 * only the register query, and double-clicks the first row. The recorded calls must be: the
 * register load, the offers of the row's cover, then a register reload after the card closes. An
 * Application.Idle handler closes every open offer card once the message loop idles, which lets
 * the double-click call return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Messages;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Quotations
{
    /// <summary>
    /// Реестр котировочных заявок (вкладка главного окна, QuotationQuery_UC) и карточка одной заявки (QuotationQueryOffer_Form).
    /// </summary>
    public class QuotationQueryOffersRegisterTests
    {
        [Fact]
        public void Double_clicked_row_opens_the_card_of_its_cover_and_the_register_reloads_after_it()
        {
            var rows = new DataTable("Register");
            rows.Columns.Add("Cover_Id", typeof(int));
            rows.Rows.Add(31);
            var calls = new List<ServerRequest>();
            EventHandler closeCard = (s, e) => Application.OpenForms.OfType<QuotationQueryOffer_Form>().ToList().ForEach(card => card.Close());
            // The server records every request and returns the table only for the register method;
            // every other method gets null.
            using (new AnsweringServer(r => { calls.Add(r); return r.Method == "GetQuotationQueryOffersRegister" ? rows : null; }))
            using (var host = new Form())
            {
                var register = new QuotationQuery_UC(host.Icon, true, false) { Dock = DockStyle.Fill };
                host.Controls.Add(register);
                host.Show();
                Application.Idle += closeCard;
                try
                {
                    // OnCellDoubleClick is protected on DataGridView, so reflection raises the
                    // event the way a user's double-click on cell (0, 0) would.
                    typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(register.Controls.OfType<DataGridView>().Single(), new object[] { new DataGridViewCellEventArgs(0, 0) });
                }
                finally
                {
                    // Removing the handler in finally stops it from closing cards in later tests,
                    // even when the invoke throws.
                    Application.Idle -= closeCard;
                }

                Assert.Equal(new[] { "GetQuotationQueryOffersRegister", "GetQuotationQueryOffers", "GetQuotationQueryOffersRegister" }, calls.Select(c => c.Method));
                // The offers request carries two zeros and then the Cover_Id value 31 taken from
                // the clicked row.
                Assert.Equal(new object[] { 0, 0, 31 }, calls[1].Arguments);
            }
        }
    }
}
