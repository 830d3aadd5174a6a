// Written from its caller NewCustomerDetailForm: lists the certificates registered for a customer.
using System.Windows.Forms;

namespace Velvotra.Common
{
	/// <summary>
	/// Сертификаты заказчика
	/// </summary>
	public class ListCertForm : Form
	{
		/// <summary>
		/// The certificates are requested once, here, by customer id. The list does not refresh
		/// while the window is open.
		/// </summary>
		public ListCertForm(int custId)
		{
			Text = "Сертификаты заказчика";
			Width = 700;
			Height = 400;
			StartPosition = FormStartPosition.CenterParent;
			var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			list.Columns.Add("Ф.И.О.", 200);
			list.Columns.Add("Серийный номер", 180);
			list.Columns.Add("Роль", 120);
			list.Columns.Add("Действует", 80);
			list.Columns.Add("Дата", 90);
			var certs = ServerProxyCommon.Instance.GetCertificateByCustId(custId);
			// A null reply leaves the list empty. A certificate without a date gets an empty date
			// cell.
			if (certs != null)
				foreach (var cert in certs)
					list.Items.Add(new ListViewItem(new[] { cert.FIO, cert.CertSerialNumber, cert.Role, cert.Active ? "Да" : "Нет", cert.CertificateDate?.ToShortDateString() }));
			Controls.Add(list);
		}
	}
}
