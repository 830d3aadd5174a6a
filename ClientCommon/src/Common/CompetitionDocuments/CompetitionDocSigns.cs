/*
 * A Windows Forms dialog that lists the electronic signatures on one competition document and lets
 * the user sign it, view a signature's certificate or signed file, and remove their own or all
 * signatures. The public constructor stores the document id and file name, hides the remove-all
 * button without the matching local permission, and loads rows at once. RefreshData pulls the
 * signature list from the server into _signs, and FillListOfSigns turns each entry into a row
 * whose Tag holds that entry, which the button handlers read back from the selected row. Signing
 * and removing signatures end by calling RefreshData again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Specialized;
using System.Security.Cryptography.X509Certificates;
using Velvotra.Client.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages.CompetitionDocuments;
using Velvotra.Security;

namespace Velvotra.Common.CompetitionDocuments
{
    public class CompetitionDocSigns : Form
    {


        /// <summary>
        /// Server id of the document; every server call made by the form passes it.
        /// </summary>
        private int _competitionDocId;
        /// <summary>
        /// Used only for its extension when opening a signed copy and as the file name in the
        /// transfer made while signing.
        /// </summary>
        private string _competitionDocName;

        private ToolStrip toolStrip1;
        private ToolStripButton SignCompetitionDocumenttoolStripButton;
        private ToolStripButton viewCertificateButton;
        private ToolStripButton viewSighedCompetitionButtons;
        private ToolStripButton DetachCompetitionDocumentSigntoolStripButton;
        private ToolStripButton DetachAllCompetitionDocumentSignstoolStripButton;
        private ListView signsViewList;
        private ColumnHeader dateColumn;
        private ColumnHeader userColumn;
        private ColumnHeader validColumn;
        private ColumnHeader unsignedByColumn;
        private ColumnHeader unsignedDateColumn;
        private ColumnHeader actualColumn;
        private ColumnHeader customerColumn;
        private ToolStrip toolStrip2;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel countSignsLabel;
        private ColumnHeader ecpColumn;

        /// <summary>
        /// Runs the designer setup; the public constructor chains here so all controls exist before
        /// it touches them.
        /// </summary>
        CompetitionDocSigns()
        {
            InitializeComponent();
        }

        public CompetitionDocSigns(int competitionId, string docName): this()
        {
            _competitionDocId = competitionId;
            _competitionDocName = docName;

            // This only hides the button; its click handler checks the same permission again
            // before acting.
            if (!PermissionSet.LocalPermissions["CompDoc", "UnsignCompetitionDocument"])
            {
                DetachAllCompetitionDocumentSignstoolStripButton.Visible = false;
            }
            // Rows load inside the constructor, so a server call is made before the form is ever
            // shown.
            RefreshData();
            // When SystemUUID.IsFenlador is true, only the signer column header text is replaced;
            // the row data is unchanged.
            if (SystemUUID.IsFenlador)
            {
                userColumn.Text = "Пользователь";
            }
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.SignCompetitionDocumenttoolStripButton = new ToolStripButton();
            this.viewCertificateButton = new ToolStripButton();
            this.viewSighedCompetitionButtons = new ToolStripButton();
            this.DetachCompetitionDocumentSigntoolStripButton = new ToolStripButton();
            this.DetachAllCompetitionDocumentSignstoolStripButton = new ToolStripButton();
            this.signsViewList = new ListView();
            this.dateColumn = new ColumnHeader();
            this.userColumn = new ColumnHeader();
            this.customerColumn = new ColumnHeader();
            this.actualColumn = new ColumnHeader();
            this.validColumn = new ColumnHeader();
            this.unsignedByColumn = new ColumnHeader();
            this.unsignedDateColumn = new ColumnHeader();
            this.toolStrip2 = new ToolStrip();
            this.toolStripLabel1 = new ToolStripLabel();
            this.countSignsLabel = new ToolStripLabel();
            this.ecpColumn = new ColumnHeader();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.SignCompetitionDocumenttoolStripButton,
                this.viewCertificateButton,
                this.viewSighedCompetitionButtons,
                this.DetachCompetitionDocumentSigntoolStripButton,
                this.DetachAllCompetitionDocumentSignstoolStripButton});
            this.toolStrip1.Location = new Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new Size(1019, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // SignCompetitionDocumenttoolStripButton
            // 
            this.SignCompetitionDocumenttoolStripButton.Image = Properties.Resources.sign2;
            this.SignCompetitionDocumenttoolStripButton.ImageTransparentColor = Color.Magenta;
            this.SignCompetitionDocumenttoolStripButton.Name = "SignCompetitionDocumenttoolStripButton";
            this.SignCompetitionDocumenttoolStripButton.Size = new Size(141, 22);
            this.SignCompetitionDocumenttoolStripButton.Text = "Подписать документ";
            this.SignCompetitionDocumenttoolStripButton.Click += new EventHandler(this.SignCompetitionDocumenttoolStripButton_Click);
            // 
            // viewCertificateButton
            // 
            this.viewCertificateButton.Image = Properties.Resources.certificate;
            this.viewCertificateButton.ImageTransparentColor = Color.Magenta;
            this.viewCertificateButton.Name = "viewCertificateButton";
            this.viewCertificateButton.Size = new Size(161, 22);
            this.viewCertificateButton.Text = "Информация о подписи";
            this.viewCertificateButton.Click += new EventHandler(this.viewCertificateButton_Click);
            // 
            // viewSighedCompetitionButtons
            // 
            this.viewSighedCompetitionButtons.Image = Properties.Resources.utilityText_16x16;
            this.viewSighedCompetitionButtons.ImageTransparentColor = Color.Magenta;
            this.viewSighedCompetitionButtons.Name = "viewSighedCompetitionButtons";
            this.viewSighedCompetitionButtons.Size = new Size(160, 22);
            this.viewSighedCompetitionButtons.Text = "Подписанный документ";
            this.viewSighedCompetitionButtons.ToolTipText = "Просмотреть печатную форму заявки, котоаря была подписана пользователем";
            this.viewSighedCompetitionButtons.Click += new EventHandler(this.viewSignedCompetitionDocumentButtons_Click);
            // 
            // DetachCompetitionDocumentSigntoolStripButton
            // 
            this.DetachCompetitionDocumentSigntoolStripButton.Image = Properties.Resources.delete;
            this.DetachCompetitionDocumentSigntoolStripButton.ImageTransparentColor = Color.Magenta;
            this.DetachCompetitionDocumentSigntoolStripButton.Name = "DetachCompetitionDocumentSigntoolStripButton";
            this.DetachCompetitionDocumentSigntoolStripButton.Size = new Size(140, 22);
            this.DetachCompetitionDocumentSigntoolStripButton.Text = "Снять свою подпись";
            this.DetachCompetitionDocumentSigntoolStripButton.Click += new EventHandler(this.DetachCompetitionDocumentSigntoolStripButton_Click);
            // 
            // DetachAllCompetitionDocumentSignstoolStripButton
            // 
            this.DetachAllCompetitionDocumentSignstoolStripButton.Image = Properties.Resources.delete;
            this.DetachAllCompetitionDocumentSignstoolStripButton.ImageTransparentColor = Color.Magenta;
            this.DetachAllCompetitionDocumentSignstoolStripButton.Name = "DetachAllCompetitionDocumentSignstoolStripButton";
            this.DetachAllCompetitionDocumentSignstoolStripButton.Size = new Size(130, 22);
            this.DetachAllCompetitionDocumentSignstoolStripButton.Text = "Снять все подписи";
            this.DetachAllCompetitionDocumentSignstoolStripButton.Click += new EventHandler(this.DetachAllCompetitionDocumentSignstoolStripButton_Click);
            // 
            // signsViewList
            // 
            this.signsViewList.Columns.AddRange(new ColumnHeader[] {
                this.dateColumn,
                this.userColumn,
                this.ecpColumn,
                this.customerColumn,
                this.actualColumn,
                this.validColumn,
                this.unsignedByColumn,
                this.unsignedDateColumn});
            this.signsViewList.Dock = DockStyle.Fill;
            this.signsViewList.FullRowSelect = true;
            this.signsViewList.Location = new Point(0, 25);
            this.signsViewList.MultiSelect = false;
            this.signsViewList.Name = "signsViewList";
            this.signsViewList.Size = new Size(1019, 322);
            this.signsViewList.TabIndex = 3;
            this.signsViewList.UseCompatibleStateImageBehavior = false;
            this.signsViewList.View = View.Details;
            // 
            // dateColumn
            // 
            this.dateColumn.Text = "Дата подписания";
            this.dateColumn.Width = 120;
            // 
            // userColumn
            // 
            this.userColumn.Text = "Подписал";
            this.userColumn.Width = 250;
            // 
            // customerColumn
            // 
            this.customerColumn.Text = "Организация";
            this.customerColumn.Width = 250;
            // 
            // actualColumn
            // 
            this.actualColumn.Text = "Актуальность подписи";
            this.actualColumn.TextAlign = HorizontalAlignment.Center;
            this.actualColumn.Width = 130;
            // 
            // validColumn
            // 
            this.validColumn.Text = "Корректность подписи";
            this.validColumn.TextAlign = HorizontalAlignment.Center;
            this.validColumn.Width = 130;
            // 
            // unsignedByColumn
            // 
            this.unsignedByColumn.Text = "Снял подпись";
            this.unsignedByColumn.Width = 250;
            // 
            // unsignedDateColumn
            // 
            this.unsignedDateColumn.Text = "Дата снятия подписи";
            this.unsignedDateColumn.Width = 140;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = DockStyle.Bottom;
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
                this.toolStripLabel1,
                this.countSignsLabel});
            this.toolStrip2.Location = new Point(0, 347);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new Size(1019, 25);
            this.toolStrip2.TabIndex = 4;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new Size(100, 22);
            this.toolStripLabel1.Text = "Всего подписей: ";
            // 
            // countSignsLabel
            // 
            this.countSignsLabel.Name = "countSignsLabel";
            this.countSignsLabel.Size = new Size(0, 22);
            // 
            // ecpColumn
            // 
            this.ecpColumn.Text = "ЭЦП выдано";
            this.ecpColumn.Width = 250;
            // 
            // CompetitionDocSigns
            // 
            this.ClientSize = new Size(1019, 372);
            this.Controls.Add(this.signsViewList);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.toolStrip1);
            this.Name = "CompetitionDocSigns";
            this.ShowIcon = false;
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Not set by this form; the sign and own-detach handlers use it as the permission key, so
        /// callers must set it before those buttons are used.
        /// </summary>
        public string CompetitionDocStatus { get; set; }

        /// <summary>
        /// Rebuilt from the server on every refresh; it is the source for the rows and the total
        /// count.
        /// </summary>
        List<CompetitionDocSign> _signs;

        void RefreshData()
        {
            CompetitionDocSign[] list = ServerProxyCommon.Instance.ListCompetitionDocSigns(_competitionDocId);
            _signs = new List<CompetitionDocSign>();
            // A null server answer is treated as no signatures, so the list shows empty and the
            // count shows 0.
            if (list != null) _signs.AddRange(list.ToList());            
            // FillListOfSigns only appends rows, so without this clear every refresh would
            // duplicate them.
            signsViewList.Items.Clear();
            FillListOfSigns();
        }
        void FillListOfSigns()
        {
            foreach (var competitionDocSign in _signs)
            {
                ListViewItem item = new ListViewItem();

                item.Tag = competitionDocSign;
                item.Text = competitionDocSign.DateSigned.ToString();

                item.SubItems.Add(competitionDocSign.SignedByUserName);

                // An absent or empty certificate gives no certificate object, so unsigned or legacy
                // rows still get a row in the list.
                X509Certificate2 cert = (competitionDocSign.CertificateData == null || competitionDocSign.CertificateData.Length == 0) ? null : new X509Certificate2(competitionDocSign.CertificateData);
                // StringDictionary returns null for a missing key, and concatenation treats null
                // as empty, so a row without a certificate shows a single space in this column.
                StringDictionary dictionary = X509Utils.ParseDistiguishedName(cert?.Subject ?? string.Empty);
                // Sub-items are positional and must follow the column order set in
                // InitializeComponent: date, signer, certificate holder, organisation, actuality,
                // validity, remover, removal date.
                item.SubItems.Add(dictionary["sn"]+" "+dictionary["g"]);

                item.SubItems.Add(competitionDocSign.CustName);

                item.SubItems.Add(competitionDocSign.Actual ? "Актуальна" : "Не актуальна");

                string validString = competitionDocSign.Valid? "Документ подписан. Подпись верна" : "Документ не подписан. Подпись неверна";
                // Setting ForeColor on the item colors the whole row, since sub-items take the
                // item style by default.
                item.ForeColor = competitionDocSign.Valid? Color.Green : Color.Red;

                item.SubItems.Add(validString);

                item.SubItems.Add(competitionDocSign.UnSignedByUserName);
                // DateTime.MinValue marks a signature that was never removed; the sub-item is then
                // skipped and the last cell stays blank.
                if (!competitionDocSign.DateUnSigned.Equals(DateTime.MinValue)) item.SubItems.Add(competitionDocSign.DateUnSigned.ToString());              

                signsViewList.Items.Add(item);    
            }
            countSignsLabel.Text = _signs.Count().ToString();
        }

        private void viewSignedCompetitionDocumentButtons_Click(object sender, EventArgs e)
        {
            // GetTempFileName creates an empty temp file, and the document extension is appended
            // to get a new path, e.g. tmp1A.tmp plus .pdf gives tmp1A.tmp.pdf, so the right
            // application opens it.
            string path = Path.GetTempFileName() + Path.GetExtension(_competitionDocName);
            if(signsViewList.SelectedItems.Count > 0)
            {
                CompetitionDocSign sign = signsViewList.SelectedItems[0].Tag as CompetitionDocSign;
                if(sign != null)
                {
                    var file = ServerProxyCommon.Instance.GetDocumentSignedFile(sign.CompetitionDocSignId);
                    // When the server returns no bytes the handler ends without any message.
                    if(file == null) return;
                    using (FileStream stream = new FileStream(path, FileMode.Create))
                    {
                        stream.Write(file, 0, file.Length);
                        stream.Close();
                    }
                    // Opens the written file with whatever program is associated with its
                    // extension.
                    Process.Start(path);
                }
            }
            else
            {
                MessageBox.Show(this, 
                    "Необходимо выбрать элемент списка.", 
                    "Ошибка просмотра данных", 
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void viewCertificateButton_Click(object sender, EventArgs e)
        {
            if (signsViewList.SelectedItems.Count == 0)
            {
                MessageBox.Show(this,
                    "Необходимо выбрать элемент списка.",
                    "Ошибка просмотра данных",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                // Every Tag is set to a CompetitionDocSign in FillListOfSigns, which is why a
                // direct cast is used here.
                CompetitionDocSign sign = (CompetitionDocSign) signsViewList.SelectedItems[0].Tag;
                // A null sign passes null certificate data and false for validity to the info
                // window.
                Wnd_SignInformation wnd_SignInformation = new Wnd_SignInformation(sign?.CertificateData, sign?.Valid ?? false);
                wnd_SignInformation.ShowDialog();
            }
        }

        private void SignCompetitionDocumenttoolStripButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Вы действительно хотите подписать документ?", "Подпись документа по торгам", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                SignDocument();
            }
        }

        private void DetachCompetitionDocumentSigntoolStripButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Вы действительно хотите снять свою подпись с документа?",
                    "Снятие подписи с документа по торгам", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                DialogResult.OK)
            {
                // Checked only after the user confirms; the key pairs the action with the current
                // CompetitionDocStatus.
                if (!PermissionSet.LocalPermissions["DetachSignCompetitionDocumentInStatus", CompetitionDocStatus])
                {
                    MessageBox.Show(this, "Недостаточно прав!", "Снятие подписи документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // A false answer is reported as the user having no signature on the document, and
                // the list is not refreshed.
                if (ServerProxyCommon.Instance.DetachCompetitionDocSign(_competitionDocId))
                {
                    RefreshData();
                    MessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи документа");
                }
                else
                {
                    MessageBox.Show(this, "На документе отсутствует ваша подпись.", "Снятие подписи документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void DetachAllCompetitionDocumentSignstoolStripButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "Вы действительно хотите снять ВСЕ подписи с документа?",
                    "Снятие подписей с документа по торгам", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                DialogResult.OK)
            {
                if (!PermissionSet.LocalPermissions["CompDoc", "UnsignCompetitionDocument"])
                {
                    MessageBox.Show(this, "Недостаточно прав!", "Подпись документа по торгам", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The server result is not read here, so the list is refreshed and the success
                // message appears whenever this call returns.
                ServerProxyCommon.Instance.DetachAllCompetitionDocSign(_competitionDocId);
                RefreshData();
                MessageBox.Show(this, "Все подписи успешно сняты.", "Подпись документа");
            }
        }

        void SignDocument()
        {
            // Permission depends on the document status supplied through CompetitionDocStatus.
            bool havePermToSign = PermissionSet.LocalPermissions["SignCompetitionDocumentInStatus", CompetitionDocStatus];

            List<Velvotra.Messages.ErrorMessage> reasons = new List<Velvotra.Messages.ErrorMessage>();
            if (!havePermToSign)
                reasons.Add(new Velvotra.Messages.ErrorMessage("У Вас недостаточно прав для подписи документа.", "Подпись документа по торгам",MessageType.Error));
            // Only the permission check can add a reason, so this branch means no permission; the
            // reasons are shown before the summary error.
            if (reasons.Count > 0)
            {
                GeneralMethods.ShowMessageList(reasons, "");
                MessageBox.Show(this, "Не удалось подписать документ", "Подпись документа по торгам", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string containerNameToUse = CryptoProProvider.ShowSelectContainerDialog();

            // A null container name means the user closed the selection dialog, so nothing is
            // signed.
            if (null == containerNameToUse)
                return;

            // The provider is disposed when signing finishes or any check below returns early.
            using (CryptoProProvider provider = new CryptoProProvider(containerNameToUse, false))
            {   
                // The certificate's validity window is checked by the server before anything else
                // is sent.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore, provider.GetProviderCertificate().NotAfter))
                {
                    MessageBox.Show(this, "Время действия сертификата уже кончилось, или ещё не наступило.", "Подпись документа", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // A non-empty string from the server is the refusal reason and stops signing; null
                // or empty means the certificate may sign.
                string userCanSIgnReason = ServerProxyCommon.Instance.CanSignCompetitionDocument(_competitionDocId , provider.GetProviderCertificate().SerialNumber);
                if(!string.IsNullOrEmpty(userCanSIgnReason))
                {
                    MessageBox.Show(this, userCanSIgnReason, "Подпись документа по торгам", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The unsigned document bytes are fetched, sent as a file transfer, then signed,
                // so the transfer and the detached signature cover the same bytes.
                byte[] data = ServerProxyCommon.Instance.GetDocumentFile(_competitionDocId,false);
                Guid? transferId = ClientUtils.InvokeBlockFileSending(_competitionDocName, data, "Competition");
                // Signing stops silently if the server gave no bytes or the transfer produced no
                // id.
                if (data == null || !transferId.HasValue) return;
                
                byte[] signData = CryptoProProvider.CreateDetachedMessageSignature(data, provider.GetProviderCertificate());

                // The raw certificate, the detached signature and the transfer id go to the server
                // together; a blank answer means success, anything else is the error text shown.
                var answer = ServerProxyCommon.Instance.AddCompetitionDocSign(_competitionDocId, provider.GetProviderCertificate().RawData, signData, transferId.Value);

                if (string.IsNullOrWhiteSpace(answer))
                {
                    MessageBox.Show(this, "Документ успешно подписан.", "Подпись документа");
                }
                else
                {
                    MessageBox.Show(this, answer, "Подпись документа по торгам", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Runs after both success and failure so the list matches what the server now
                // holds.
                RefreshData();
            }
        }

    }
}
