/*
 * Shows the digital signatures of one order document in a list and lets the user sign it, remove
 * their own signature or remove all signatures, and view the signed file and a signature's
 * certificate. All data comes from ServerProxyCommon, keyed by the document id given to the
 * constructor. Every action that changes signatures ends in RefreshData, which reloads the list
 * from the server and redraws it. Permissions are read from PermissionSet.LocalPermissions under
 * the "OrderDoc" section before each change is sent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Velvotra.Client.Common.WPF.Signs;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages.OrderDocuments;
using Velvotra.Security;

namespace Velvotra.Common
{
	/// <summary>
    /// Форма отображения подписей документа.
    /// </summary>
    public class OrderDocSigns : Form
	{
		#region Поля
		/// <summary>
		/// Document id passed to every server call on this form.
		/// </summary>
		private int _orderDocId;
		/// <summary>
		/// Used for the window title and for the file extension of the temporary copy that is
		/// opened for viewing.
		/// </summary>
		private string _orderDocName;
		/// <summary>
		/// Replaced with a new list from the server on each RefreshData call.
		/// </summary>
		private List<OrderDocSign> _signs;
		#endregion

		#region Элементы управления
		private System.ComponentModel.IContainer components;
		private ToolStrip toolStrip1;
		private ToolStripButton viewSighedOrderButtons;
		private ToolStripButton viewCertificateButton;
		private ListView signsViewList;
		private ColumnHeader dateColumn;
		private ColumnHeader userColumn;
		private ColumnHeader validColumn;
		private ToolStripButton SignOrderDocumenttoolStripButton;
		private ToolStripButton DetachOrderDocumentSigntoolStripButton;
		private ToolStripButton DetachAllOrderDocumentSignstoolStripButton;
		private ColumnHeader unsignedByColumn;
		private ColumnHeader unsignedDateColumn;
		#endregion

		/// <summary>
		/// Служебный конструктор. Запрещён для вызова.
		/// </summary>
		private OrderDocSigns()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the private constructor so the controls exist before the title is set, a
		/// button is hidden and the list is filled.
		/// </summary>
		public OrderDocSigns(int orderId, string docName)
			: this()
		{
			_orderDocId = orderId;
			_orderDocName = docName;
			Text = String.Format("Подписи документа № {0}", docName);
			// Only the remove-all button is hidden here; the button for removing one's own
			// signature stays visible and checks its permission on click.
			if (!PermissionSet.LocalPermissions["OrderDoc", "UnsignOrderDocument"])
			{
				DetachAllOrderDocumentSignstoolStripButton.Visible = false;
			}
			RefreshData();
		}

		/// <summary>
		/// Обновить списки.
		/// </summary>
		private void RefreshData()
		{
			_signs = new List<OrderDocSign>(ServerProxyCommon.Instance.ListOrderDocSigns(_orderDocId));
			// FillListOfSigns only appends rows, so the list must be cleared first or each refresh
			// would duplicate every row.
			signsViewList.Items.Clear();
			FillListOfSigns();
		}
		/// <summary>
		/// Заполнить список.
		/// </summary>
		private void FillListOfSigns()
		{
			foreach (OrderDocSign os in _signs)
			{
				// Subitems are added in column order: date signed, signer, validity, who removed
				// it, removal date; Tag keeps the signature object for the certificate view.
				ListViewItem item = new ListViewItem();
				item.Tag = os;
				item.Text = os.DateSigned.ToString();
				item.SubItems.Add(os.SignedByUserName);
				string resultString = os.Valid ? "Подпись верна" : "Подпись неверна";
				item.ForeColor = os.Valid ? System.Drawing.Color.Green : System.Drawing.Color.Red;
				item.SubItems.Add(resultString);
				item.SubItems.Add(os.UnSignedByUserName);

				// DateTime.MinValue marks a signature that was never removed, and the last column
				// is then left empty.
				if (!os.DateUnSigned.Equals(DateTime.MinValue))
				{
					item.SubItems.Add(os.DateUnSigned.ToString());
				}

				signsViewList.Items.Add(item);
			}
		}

		private void viewSighedOrderButtons_Click(object sender, EventArgs e)
		{
			// GetTempFileName creates an empty file, and the document's extension is appended so
			// the shell can pick a viewer, e.g. "tmp1A.tmp" plus ".pdf" gives "tmp1A.tmp.pdf".
			string tempFileName = Path.GetTempFileName() + Path.GetExtension(_orderDocName);
			byte[] orderData = ServerProxyCommon.Instance.GetOrderDocumentFile(_orderDocId, false);
			// A null file from the server ends the action without a message.
			if (orderData == null)
				return;
			using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
			{
				fs.Write(orderData, 0, orderData.Length);
				fs.Close();
			}
			System.Diagnostics.Process.Start(tempFileName);
		}

		private void viewCertificateButton_Click(object sender, EventArgs e)
		{
			// MultiSelect is off, so at most one row is selected and index 0 is that row.
			if (signsViewList.SelectedItems.Count == 0)
			{
				MessageBox.Show(this, "Необходимо выбрать элемент списка.", "Ошибка просмотра данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			OrderDocSign currentSign = (OrderDocSign)signsViewList.SelectedItems[0].Tag;
			// If the row's Tag is null, the dialog gets a null certificate and a validity of
			// false.
			Wnd_SignInformation form = new Wnd_SignInformation(currentSign?.CertificateData, currentSign?.Valid ?? false);
			form.ShowDialog();
		}

		private void SignOrderDocumenttoolStripButton_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, "Вы действительно хотите подписать документ?", "Подпись документа по заявке", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				SignDocument();
			}
		}

		private void DetachOrderDocumentSigntoolStripButton_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, "Вы действительно хотите снять свою подпись с документа?", "Снятие подписи с документа по заявке", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return;

			if (!PermissionSet.LocalPermissions["OrderDoc", "SignOrderDocument"])
			{
				MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// A false result is reported to the user as the document having no signature of
			// theirs.
			if (ServerProxyCommon.Instance.DetachOrderDocSign(this._orderDocId))
			{
				RefreshData();
				MessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи документа");
			}
			else
			{
				MessageBox.Show(this, "На документе отсутствует ваша подпись.", "Снятие подписи документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		private void DetachAllOrderDocumentSignstoolStripButton_Click(object sender, EventArgs e)
		{
			if (MessageBox.Show(this, "Вы действительно хотите снять ВСЕ подписи с документа?", "Снятие подписей с документа по заявке", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return;

			if (!PermissionSet.LocalPermissions["OrderDoc", "UnsignOrderDocument"])
			{
				MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Uses the same server call as removing one's own signature, then reloads the list to
			// show the new state.
			ServerProxyCommon.Instance.DetachOrderDocSign(this._orderDocId);
			RefreshData();
			MessageBox.Show(this, "Все подписи успешно сняты.", "Подпись документа");
		}
		#region Методы

		/// <summary>
		/// Подписать документ.
		/// </summary>
		private void SignDocument()
		{
			// Checks run in this order: permission, whether the user may still sign, document
			// type, container choice, certificate period; only then are the file fetched, the
			// signature built and both sent.
			if (!PermissionSet.LocalPermissions["OrderDoc", "SignOrderDocument"])
			{
				MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (!ServerProxyCommon.Instance.CanSign(_orderDocId))
			{
				MessageBox.Show(this, "На документе уже имеется ваша подпись.", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// This message is for information only; signing goes on after it is closed.
			if (!ServerProxyCommon.Instance.IsItHaveToSign(_orderDocId) && !SystemUUID.IsRalrolioKrai && !SystemUUID.IsRalrorex)
			{
				MessageBox.Show(this, "Данный тип документа не требует выполнения процедуры подписания.", "Подпись документа по заявке", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			string containerName = Velvotra.Cryptography.Providers.CryptoProProvider.ShowSelectContainerDialog();
			// A null container name means the user closed the selection dialog without choosing,
			// so nothing is signed.
			if (containerName == null)
				return;

			using (CryptoProProvider pr = new CryptoProProvider(containerName, false))
			{
				// The certificate's NotBefore and NotAfter are sent to the server, which decides
				// whether the signing time falls in that range.
				if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(pr.GetProviderCertificate().NotBefore, pr.GetProviderCertificate().NotAfter))
				{
					MessageBox.Show(this, "Время действия сертификата уже кончилось, или ещё не наступило.", "Подпись документа по заявке");
					return;
				}

				// подписываемый документ
				byte[] orderData = ServerProxyCommon.Instance.GetOrderDocumentFile(_orderDocId, false);

				if (orderData == null)
					return;

				// создаём подпись с использованием текущего сертификата
				byte[] sign = CryptoProProvider.CreateDetachedMessageSignature(orderData, pr.GetProviderCertificate());

				ServerProxyCommon.Instance.AddOrderDocSign(_orderDocId, pr.GetProviderCertificate().RawData, sign);

				RefreshData();
				MessageBox.Show(this, "Документ успешно подписан.", "Подпись документа");
			}
		}
		#endregion

		/// <summary>
		/// Components are released only on an explicit dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The list is added before the tool strip, so the tool strip takes the top edge first and
		/// the list fills the space below it.
		/// </summary>
		private void InitializeComponent()
		{
			toolStrip1 = new ToolStrip();
			SignOrderDocumenttoolStripButton = new ToolStripButton();
			viewCertificateButton = new ToolStripButton();
			viewSighedOrderButtons = new ToolStripButton();
			DetachOrderDocumentSigntoolStripButton = new ToolStripButton();
			DetachAllOrderDocumentSignstoolStripButton = new ToolStripButton();
			signsViewList = new ListView();
			dateColumn = new ColumnHeader();
			userColumn = new ColumnHeader();
			validColumn = new ColumnHeader();
			unsignedByColumn = new ColumnHeader();
			unsignedDateColumn = new ColumnHeader();
			toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			toolStrip1.Items.AddRange(new ToolStripItem[] {
				SignOrderDocumenttoolStripButton,
				viewCertificateButton,
				viewSighedOrderButtons,
				DetachOrderDocumentSigntoolStripButton,
				DetachAllOrderDocumentSignstoolStripButton});
			toolStrip1.Location = new System.Drawing.Point(0, 0);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new System.Drawing.Size(994, 25);
			toolStrip1.TabIndex = 0;
			toolStrip1.Text = "toolStrip1";
			// 
			// SignOrderDocumenttoolStripButton
			// 
			SignOrderDocumenttoolStripButton.Image = Properties.Resources.sign;
			SignOrderDocumenttoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			SignOrderDocumenttoolStripButton.Name = "SignOrderDocumenttoolStripButton";
			SignOrderDocumenttoolStripButton.Size = new System.Drawing.Size(141, 22);
			SignOrderDocumenttoolStripButton.Text = "Подписать документ";
			SignOrderDocumenttoolStripButton.Click += new EventHandler(SignOrderDocumenttoolStripButton_Click);
			// 
			// viewCertificateButton
			// 
			viewCertificateButton.Image = Properties.Resources.infomation_16x16;
			viewCertificateButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			viewCertificateButton.Name = "viewCertificateButton";
			viewCertificateButton.Size = new System.Drawing.Size(161, 22);
			viewCertificateButton.Text = "Информация о подписи";
			viewCertificateButton.Click += new EventHandler(viewCertificateButton_Click);
			// 
			// viewSighedOrderButtons
			// 
			viewSighedOrderButtons.Image = Properties.Resources.utilityText_16x16;
			viewSighedOrderButtons.ImageTransparentColor = System.Drawing.Color.Magenta;
			viewSighedOrderButtons.Name = "viewSighedOrderButtons";
			viewSighedOrderButtons.Size = new System.Drawing.Size(160, 22);
			viewSighedOrderButtons.Text = "Подписанный документ";
			viewSighedOrderButtons.ToolTipText = "Просмотреть печатную форму заявки, котоаря была подписана пользователем";
			viewSighedOrderButtons.Click += new EventHandler(viewSighedOrderButtons_Click);
			// 
			// DetachOrderDocumentSigntoolStripButton
			// 
			DetachOrderDocumentSigntoolStripButton.Image = Properties.Resources.delete;
			DetachOrderDocumentSigntoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			DetachOrderDocumentSigntoolStripButton.Name = "DetachOrderDocumentSigntoolStripButton";
			DetachOrderDocumentSigntoolStripButton.Size = new System.Drawing.Size(140, 22);
			DetachOrderDocumentSigntoolStripButton.Text = "Снять свою подпись";
			DetachOrderDocumentSigntoolStripButton.Click += new EventHandler(DetachOrderDocumentSigntoolStripButton_Click);
			// 
			// DetachAllOrderDocumentSignstoolStripButton
			// 
			DetachAllOrderDocumentSignstoolStripButton.Image = Properties.Resources.delete;
			DetachAllOrderDocumentSignstoolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			DetachAllOrderDocumentSignstoolStripButton.Name = "DetachAllOrderDocumentSignstoolStripButton";
			DetachAllOrderDocumentSignstoolStripButton.Size = new System.Drawing.Size(130, 22);
			DetachAllOrderDocumentSignstoolStripButton.Text = "Снять все подписи";
			DetachAllOrderDocumentSignstoolStripButton.Click += new EventHandler(DetachAllOrderDocumentSignstoolStripButton_Click);
			// 
			// signsViewList
			// 
			signsViewList.Columns.AddRange(new ColumnHeader[] {
				dateColumn,
				userColumn,
				validColumn,
				unsignedByColumn,
				unsignedDateColumn});
			signsViewList.Dock = DockStyle.Fill;
			signsViewList.FullRowSelect = true;
			signsViewList.Location = new System.Drawing.Point(0, 25);
			signsViewList.MultiSelect = false;
			signsViewList.Name = "signsViewList";
			signsViewList.Size = new System.Drawing.Size(994, 358);
			signsViewList.TabIndex = 1;
			signsViewList.UseCompatibleStateImageBehavior = false;
			signsViewList.View = View.Details;
			// 
			// dateColumn
			// 
			dateColumn.Text = "Дата подписания";
			dateColumn.Width = 120;
			// 
			// userColumn
			// 
			userColumn.Text = "Подписал";
			userColumn.Width = 250;
			// 
			// validColumn
			// 
			validColumn.Text = "Актуальность подписи";
			validColumn.TextAlign = HorizontalAlignment.Center;
			validColumn.Width = 130;
			// 
			// unsignedByColumn
			// 
			unsignedByColumn.Text = "Снял подпись";
			unsignedByColumn.Width = 250;
			// 
			// unsignedDateColumn
			// 
			unsignedDateColumn.Text = "Дата снятия подписи";
			unsignedDateColumn.Width = 140;
			// 
			// OrderDocSigns
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(994, 383);
			this.Controls.Add(signsViewList);
			this.Controls.Add(toolStrip1);
			this.Name = "OrderDocSigns";
			this.ShowIcon = false;
			this.Text = "Подписи документа";
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
