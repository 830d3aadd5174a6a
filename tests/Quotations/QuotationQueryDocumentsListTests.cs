/*
 * Checks the documents list's delete handler. A saved document deleted in the list comes back
 * marked Deleted when the documents are read, while a document that was only added is left out of
 * the result. The private click handler is called through reflection, with the list box selection
 * set before each call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Client.Operator;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Xunit;

namespace Velvotra.Tests.Quotations
{
    /// <summary>
    /// Документы строки реестра запросов котировок (QuotationQueryRegister, кнопка "Документы").
    /// </summary>
    public class QuotationQueryDocumentsListTests
    {
        [Fact]
        public void DeletedSavedDocumentComesBackDeletedAndNewOneIsDropped()
        {
            var saved = new QuotationQueryDocument { RegisterId = 7, FileName = "a.pdf", State = UnitState.Unchanged };
            var added = new QuotationQueryDocument { RegisterId = 7, FileName = "b.pdf", State = UnitState.Added };
            using (var list = new QuotationQueryDocumentsList())
            {
                list.SetDocuments(new[] { saved, added }.ToList());
                var listBox = list.Controls.OfType<ListBox>().Single();
                // bDelete_Click is private, so it is looked up by name with NonPublic and Instance
                // flags; after a rename GetMethod returns null and the Invoke calls fail.
                var delete = typeof(QuotationQueryDocumentsList).GetMethod("bDelete_Click", BindingFlags.NonPublic | BindingFlags.Instance);

                listBox.SelectedItem = saved;
                delete.Invoke(list, new object[] { null, EventArgs.Empty });
                Assert.Equal(UnitState.Unchanged, saved.State);  // до OK документы вызывающего не меняются
                listBox.SelectedItem = added;
                delete.Invoke(list, new object[] { null, EventArgs.Empty });

                var result = list.GetDocuments().ToList();
                // Only the saved document remains: the added one is dropped rather than returned
                // as Deleted.
                Assert.Equal(new[] { saved }, result);
                Assert.Equal(UnitState.Deleted, saved.State);
            }
        }
    }
}
