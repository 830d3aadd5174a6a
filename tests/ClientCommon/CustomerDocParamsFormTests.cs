/*
 * Renames a saved customer document through its parameters form and checks what the OK handler
 * writes back. The name changes, the file name stays, and the state moves from SAVED to UPDATED.
 */
using System;
using System.Data;
using System.Reflection;
using Velvotra.Common;
using Velvotra.CustomerDocuments;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Правка сохраненного документа заказчика (CustomerDocumentsForm, кнопка "Переименовать").
    /// </summary>
    public class CustomerDocParamsFormTests
    {
        [Fact]
        public void RenamingASavedDocumentKeepsItsFile()
        {
            // The column names are the ones the form's document type combo box reads.
            var types = new DataTable();
            types.Columns.Add("CustomerDocType_Id", typeof(int));
            types.Columns.Add("TypeName", typeof(string));
            types.Rows.Add(1, "Устав");
            // DocType 1 matches the only row in the types table, so the combo box has an item to
            // select.
            var doc = new CustomerDocumentInfo { ID = 5, CustID = 15, DocType = 1, DocumentName = "15--Устав", FileName = "ustav.pdf", DocumentState = "SAVED", DateCreate = new DateTime(2026, 1, 10) };
            using (var form = new CustomerDocParamsForm(types, doc))
            {
                Assert.NotNull(form.custDocTypeComboBox.SelectedItem);  // иначе OK покажет окно сообщения
                form.custDocNameTextBox.Text = "Устав 2026";
                // The private OK handler is invoked by reflection, so the form never has to be
                // shown.
                typeof(CustomerDocParamsForm).GetMethod("okButton_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            }

            Assert.Equal("Устав 2026", doc.DocumentName);
            Assert.Equal("ustav.pdf", doc.FileName);
            Assert.Equal("UPDATED", doc.DocumentState);
        }
    }
}
