// Written from its callers: the editor of one commission session row - type, date, place (CommissionMembersForm).
using System;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.Commission
{
	/// <summary>
	/// Правка строки заседания (SessionType_Id, Date, Place); WriteDataFromForm переносит поля в строку после OK.
	/// </summary>
	public class ComissionSessionEditForm : Form
	{
		private readonly ComboBox _sessionType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", ValueMember = "SessionType_Id" };
		private readonly DateTimePicker _date = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm" };
		private readonly TextBox _place = new TextBox();

		public ComissionSessionEditForm(DataRow row, DataView sessionTypes)
		{
			Text = "Заседание комиссии";
			_sessionType.DataSource = sessionTypes;
			EditFormLayout.Build(this, () => { }, "Тип заседания", _sessionType, "Дата", _date, "Место", _place);
			Load += (s, e) =>
			{
				if (!row.IsNull("SessionType_Id"))
					_sessionType.SelectedValue = row["SessionType_Id"];
				if (!row.IsNull("Date"))
					_date.Value = Convert.ToDateTime(row["Date"]);
				_place.Text = row.IsNull("Place") ? string.Empty : row["Place"].ToString();
			};
		}

		public void WriteDataFromForm(DataRow row)
		{
			row["SessionType_Id"] = _sessionType.SelectedValue ?? DBNull.Value;
			row["Date"] = _date.Value;
			row["Place"] = _place.Text;
		}
	}
}
