using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Velvotra.Cryptography.Providers.RsaInternals
{
	/// <summary>
	/// Диалог выбора контейнера ключей RSA из сертификатов пользователя.
	/// </summary>
	internal class SelectContainer : Form
	{
		private ListBox _list = new ListBox { Dock = DockStyle.Fill };

		public SelectContainer()
		{
			Text = "Выбор контейнера";
			var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			Controls.Add(_list);
			Controls.Add(ok);
			AcceptButton = ok;

			// Only certificates whose private key is an RSACryptoServiceProvider are listed, so
			// every entry is a CSP key container name.
			var store = new X509Store(StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			foreach (X509Certificate2 certificate in store.Certificates)
			{
				if (certificate.HasPrivateKey && certificate.PrivateKey is RSACryptoServiceProvider key)
					_list.Items.Add(key.CspKeyContainerInfo.KeyContainerName);
			}
			store.Close();
		}

		/// <summary>
		/// Имя выбранного контейнера (null, если выбор не сделан).
		/// </summary>
		public string SelectedName
		{
			// Null both when the dialog closes without OK and when OK is pressed with no item
			// selected.
			get { return DialogResult == DialogResult.OK ? (string)_list.SelectedItem : null; }
		}
	}
}
