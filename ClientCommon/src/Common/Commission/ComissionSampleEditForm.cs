// Written from its caller: ComissionSamplesForm's handle on the
// template card Wnd_ComissionSampleEdit.
using System.Data;
using Velvotra.Client.Operator.WPF;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Карточка шаблона комиссии: Wnd_ComissionSampleEdit правит копию наименования, полного наименования и описания,
    /// WriteDataFromForm переносит их в строку шаблона. Описание карточка называет Note, таблица шаблонов - Notes.
    /// </summary>
    public class ComissionSampleEditForm : WindowDialogAdapter
    {
        public ComissionSampleEditForm(DataRow row)
            : base(new Wnd_ComissionSampleEdit(Card(row)))
        {
        }

        private static DataRow Card(DataRow row)
        {
            var card = new DataTable();
            card.Columns.Add("Name");
            card.Columns.Add("FullName");
            card.Columns.Add("Note");
            return card.Rows.Add(row["Name"], row["FullName"], row["Notes"]);
        }

        public void WriteDataFromForm(DataRow row)
        {
            DataRow card = ((Wnd_ComissionSampleEdit)Window).ComissionSample;
            row["Name"] = card["Name"];
            row["FullName"] = card["FullName"];
            row["Notes"] = card["Note"];
        }
    }
}
