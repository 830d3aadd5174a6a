/*
 * Runs a wizard form for one competition, identified by the id and status passed to the public
 * constructor. The user picks an action on the first page: publish, change or cancel an auction,
 * publish protocol 1 or protocol 2, or publish a contract project. The user then enters extra text
 * or a file path and authorizes. Page Next and Prev handlers route between pages and check local
 * permissions keyed by the status. Finish authorizes the shared HTTPMessage, loads data through
 * ServerProxyCommon, and calls one action method. That method uploads files and sends XML through
 * the same HTTPMessage, reading its ResponceXML straight after each call. Each action returns an
 * int code, and that code decides whether the form closes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Linq;

using Velvotra.Common;
using Velvotra.Integration.Units;
using Velvotra.Controls;
using Velvotra.Integration.Utils;
using Velvotra.Security;
using Velvotra.CompetitionDocuments;

namespace Velvotra.Integration
{
    /// <summary>
    /// Holds the competition id and status, the shared HTTPMessage, and the purchase or protocol
    /// objects loaded during Finish. Every action method reads these fields instead of taking
    /// parameters.
    /// </summary>
    public class CompetitionWizard : Form
    {
        /// <summary>
        /// Stays -1 only when the private constructor is used alone, because the public constructor
        /// always overwrites it before the form is shown.
        /// </summary>
        private int _comp_id = -1;
        /// <summary>
        /// Used as the prefix of permission keys in wizardPageAction_Next. For example, status "S"
        /// with the publish action checks "S-PublicOnETP".
        /// </summary>
        private string _status = string.Empty;
        /// <summary>
        /// One connection object serves the whole wizard. Finish sets its user, and every later
        /// upload or send reads msg.ResponceXML, which holds only the reply to the most recent
        /// call.
        /// </summary>
        private HTTPMessage msg = new HTTPMessage();
        /// <summary>
        /// Assigned in Finish only for the non-protocol actions. The auction methods replace it
        /// with a fresh copy when UpdateAuctionDataOnETP reports changes.
        /// </summary>
        private Purchase purchase;
        private Protocol1 protocol1;
        private Protocol2 protocol2;

        private IContainer components = null;
        private Wizard wizardCompetitionActions;
        private WizardPage wizardPageAction;
        private WizardPage wizardPageAuthorize;
        private RadioButton radioButtonCancel;
        private RadioButton radioButtonChange;
        private RadioButton radioButtonPublic;
        private Label label2;
        private Label label1;
        private TextBox authorizePassword;
        private TextBox authorizeLogin;
        private WizardPage wizardPageComment;
        private GroupBox groupBoxDescription;
        private TextBox textBoxDescription;
        private GroupBox groupBoxReason;
        private TextBox textBoxReason;
        private RadioButton protocol1RadioButton;
        private RadioButton protocol2RadioButton;
        private RadioButton ContractPublish;
        private WizardPage wizardPageSelectProjectFile;
        private Button contractSelectFile;
        private TextBox contractFilePath;
        private Label label3;


        /// <summary>
        /// Chained through this() from the public constructor, so all controls exist before the
        /// fields are set.
        /// </summary>
        private CompetitionWizard()
        {
            this.InitializeComponent();
        }

        public CompetitionWizard(int Comp_Id, string Comp_Status) : this()
        {
            _comp_id = Comp_Id;
            _status = Comp_Status;
        }

        /// <summary>
        /// Authorization runs first. If it fails, the method returns with the form still open and
        /// nothing else runs.
        /// </summary>
        private void wizardCompetitionActions_Finish(object sender, EventArgs e)
        {
            msg.setUser(authorizeLogin.Text, authorizePassword.Text);
            if (!msg.Authorize()) return;

            // The time zone id comes from the "ServerTimeZone" parameter. FindSystemTimeZoneById
            // throws for an unknown id, and nothing here catches that exception.
            TimeMachine.ServerTimeZone = TimeZoneInfo.FindSystemTimeZoneById(Parameters.Instance.GetValue("ServerTimeZone").ToString());

            int res = 0;
            if (protocol1RadioButton.Checked)
            {
                res = PublishProtocol1();
            }
            else if (protocol2RadioButton.Checked)
            {
                res = PublishProtocol2();
            }
            else
            {
                // Only the four auction and contract actions load the purchase here and stamp it
                // with the authorized user's organization. The protocol branches load their own
                // objects instead.
                purchase = ServerProxyCommon.Instance.CreatePurchaseInfo(_comp_id);
                purchase.Organization.OrganizationID = msg.ETPUser;
                if (radioButtonPublic.Checked)
                {
                    res = PublishAuction();
                }
                else if (radioButtonChange.Checked)
                {
                    res = ChangeAuction();
                }
                else if (radioButtonCancel.Checked)
                {
                    res = CancelAuction();
                }
                else if (ContractPublish.Checked)
                {
                    // Only this branch is wrapped in a try, because SendContractProjectToETP has
                    // no catch of its own for most errors. After a caught exception res stays 0,
                    // so the form closes.
                    try
                    {
                        res = SendContractProjectToETP();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(this, exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Only -40 and -50 keep the wizard open, so the user can correct the input. For
            // example, an empty description in ChangeAuction returns -50 and the form stays. The
            // codes 0, -51 and -99 all close it.
            if (!(res == -40 || res == -50))
                this.Close();
        }

        private void wizardCompetitionActions_Cancel(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Loads protocol 1 for the competition, uploads its two files, and sends the protocol XML.
        /// Upload failure gives -99. Otherwise the result is 0 whatever SendProtocol1XML returns,
        /// since that method shows its own error messages.
        /// </summary>
        private int PublishProtocol1()
        {
            protocol1 = ServerProxyCommon.Instance.CreateProtocol1Info(_comp_id);

            List<ExchangeFile> list = new List<ExchangeFile>();
            list.Add(protocol1.ProtocolFile);
            list.Add(protocol1.ProtocolFileWithScanDoc);
            // UploadFiles skips any file that already has a FileId, so a second run uploads only
            // what is still missing.
            if (!UploadFiles(list, msg))
                return -99;

            SendProtocol1XML(protocol1, msg, "PurchaseProtocol1");
            return 0;
        }

        /// <summary>
        /// Same flow as PublishProtocol1, applied to protocol 2 and sent with message type
        /// "PurchaseProtocol2".
        /// </summary>
        private int PublishProtocol2()
        {
            protocol2 = ServerProxyCommon.Instance.CreateProtocol2Info(_comp_id);

            List<ExchangeFile> list = new List<ExchangeFile>();
            list.Add(protocol2.ProtocolFile);
            list.Add(protocol2.ProtocolFileWithScanDoc);
            if (!UploadFiles(list, msg))
                return -99;

            SendProtocol2XML(protocol2, msg, "PurchaseProtocol2");
            return 0;
        }

        /// <summary>
        /// A purchase that already has a PurchaseId counts as published. The method then returns
        /// -50 and the wizard stays open.
        /// </summary>
        private int PublishAuction()
        {
            if (purchase.PurchaseId != null)
            {
                MessageBox.Show(this, "Аукцион уже опубликован!",
                    "Публикация", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -50;
            }
            try
            {
                // A result of 1 means customers or files were registered on the server side, so
                // the purchase is reloaded to pick up the new SBAST_Id and FileId values. A result
                // of -99 means an upload failed.
                int res = UpdateAuctionDataOnETP(purchase);
                if (res == 1)
                {
                    purchase = ServerProxyCommon.Instance.CreatePurchaseInfo(_comp_id);
                }
                else if (res == -99)
                {
                    return -99;
                }
                // Runs after the reload, so any customer still lacking an SBAST_Id after
                // UpdateCustomers stops the publish.
                if (!CheckAuction(purchase))
                {
                    return -99;
                }

                // SendXML writes PurchaseId into the purchase from the reply. UpdatePurchase needs
                // that value, because it reads PurchaseId.Value.
                if (SendXML(purchase, msg, "PurchaseRegister"))
                {
                    UpdatePurchase(purchase, msg);
                }
            }
            catch (BusinessLogicException bex)
            {
                MessageBox.Show(bex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Also reached after a caught exception, so errors in this method close the form once
            // the message box is dismissed.
            return 0;
        }

        /// <summary>
        /// Needs a non-empty description and a file of type AuctionChangeFile among the purchase
        /// files before it contacts the server.
        /// </summary>
        private int ChangeAuction()
        {
            if (string.IsNullOrEmpty(textBoxDescription.Text))
            {
                MessageBox.Show(this, "Не указано описание изменения.",
                    "Изменение аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -50;
            }

            // Searches the purchase as loaded in Finish, before any reload by
            // UpdateAuctionDataOnETP.
            ExchangeFile notice = purchase.Files.Find(x => x.Type == FileType.AuctionChangeFile);
            if (notice == null)
            {
                MessageBox.Show(this, "Нет извещения об изменении.",
                    "Изменение аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -51;
            }
            try
            {
                int res = UpdateAuctionDataOnETP(purchase);
                if (res == 1)
                {
                    purchase = ServerProxyCommon.Instance.CreatePurchaseInfo(_comp_id);
                }
                else if (res == -99)
                {
                    return -99;
                }
                if (!CheckAuction(purchase))
                {
                    return -99;
                }

                // These fields are set after the possible reload. Setting them earlier would lose
                // them when the purchase object is replaced.
                purchase.OnChange = true;
                purchase.EditDescription = textBoxDescription.Text;
                if (SendXML(purchase, msg, "PurchaseChange"))
                {
                    ServerProxyCommon.Instance.RegisterChangePurchase(purchase);
                }
            }
            catch (BusinessLogicException bex)
            {
                MessageBox.Show(bex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return 0;
        }

        /// <summary>
        /// Both the description and the reason must be filled, and either one missing returns -50
        /// so the comment page can be edited again.
        /// </summary>
        private int CancelAuction()
        {
            if (string.IsNullOrEmpty(textBoxDescription.Text))
            {
                MessageBox.Show(this, "Не указано описание отмены.",
                    "Отмена аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -50;
            }
            if (string.IsNullOrEmpty(textBoxReason.Text))
            {
                MessageBox.Show(this, "Не указана причина отмены.",
                    "Отмена аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -50;
            }
            try
            {
                int res = UpdateAuctionDataOnETP(purchase);
                if (res == 1)
                { 
                    purchase = ServerProxyCommon.Instance.CreatePurchaseInfo(_comp_id);
                }
                else if (res == -99)
                {
                    return -99;
                }
                if (!CheckAuction(purchase))
                {
                    return -99;
                }

                // These are set after the reload for the same reason as in ChangeAuction.
                purchase.CancelDescription = textBoxDescription.Text;
                purchase.CancelReason = textBoxReason.Text;
                // Sent directly through msg.SendXML rather than the SendXML helper. As a result,
                // the existing PurchaseId is kept and used in the URL with "&mode=cancel".
                XElement purchCancel = purchase.CancelToXElement();
                if (!msg.SendXML(
                    purchCancel.ToString(),
                    SignXML_s(purchCancel), "PurchaseCancel"))
                {
                    MessageBox.Show("Ошибка при передаче XML", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return -99;
                }
                string url = Parameters.Instance.GetValue("UnactiveAuctionsURL") + purchase.PurchaseId + "&mode=cancel";
                Process.Start(url);
                // Prints the raw reply of the cancel request to the console.
                System.Console.WriteLine(msg.ResponceXML);
            }
            catch (BusinessLogicException bex)
            {
                MessageBox.Show(bex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return 0;
        }

        /// <summary>
        /// The steps run in this order: validate, read the local file, save it as a competition
        /// document, link it to the purchase, load the contract, upload the bytes, store the
        /// returned ids, send the contract XML, update the contract, mark the document PUBLIC, and
        /// open the browser.
        /// </summary>
        private int SendContractProjectToETP()
        {
            int res = 0;

            // An empty path returns -50 without a message, so the wizard stays open.
            if (string.IsNullOrEmpty(contractFilePath.Text)) return -50;

            // A contract can only be attached to a purchase that already has a server id. Without
            // one the method returns -99 and the form closes.
            if (purchase.PurchaseId == null) return -99;

            if (!CheckContractEnabled())
            {
                MessageBox.Show(this, "Невозможно создать проект контракта по данным торгам", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -99;
            }

            // Only FileNotFoundException is handled here. Other I/O errors propagate to the catch
            // in Finish.
            FileStream stream;
            try
            {
                stream = new FileStream(contractFilePath.Text, FileMode.Open, FileAccess.Read);
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show(this, ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -50;
            }

            // The document starts in state NEW, and its Body is sized to the whole file. The cast
            // of Length to int in the next read limits the file to int range.
            CompetitionDocumentInfo contractFile = new CompetitionDocumentInfo
            {
                CompId = _comp_id,
                DocumentName = "Проект контракта",
                FileName = Path.GetFileName(contractFilePath.Text),
                Type = 20,
                Mark = true,
                Status = "NEW",
                DocumentState = "NEW",
                Body = new byte[stream.Length]
            };
            // Fills Body with a single Read call, and the stream is closed straight after.
            stream.Read(contractFile.Body, 0, (int)stream.Length);
            stream.Close();

            List<CompetitionDocumentInfo> files = new List<CompetitionDocumentInfo>();
            files.Add(contractFile);

            // The saved document comes back with its server ID, which AddContractFile uses to link
            // it to the purchase before the contract is fetched.
            CompetitionDocumentInfo[] contracts = { ServerProxyCommon.Instance.SaveCompetitionDocuments(files.ToArray()) };
            AddContractFile(contracts[0].ID);

            Contract contract = ServerProxyCommon.Instance.GetContractByPurchase(purchase.PurchaseId.Value);

            XElement file = new XElement("file");
            file.Add(new XElement("filename", contractFile.FileName));

            if (!msg.UploadDoc(contractFile.FileName, "Проект контракта", contractFile.Body, null))
            {
                MessageBox.Show(this, "Ошибка при передаче файла", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -99;
            }
            // These values come from the UploadDoc reply, so they must be read before msg is used
            // again.
            file.Add(new XElement("fileid", msg.ResponceXML.Element("FileID").Value));
            file.Add(new XElement("fileguid", msg.ResponceXML.Element("FileGUID").Value));

            // Treats the last ProjectFiles entry as the one matching this upload.
            contract.ProjectFiles[contract.ProjectFiles.Count - 1].FileId = msg.ResponceXML.Element("FileID").Value;
            contract.ProjectFiles[contract.ProjectFiles.Count - 1].Guid = msg.ResponceXML.Element("FileGUID").Value;

            // Stores the returned GUID against the saved document ID.
            ServerProxyCommon.Instance.UpdateContractFile(contracts[0].ID, msg.ResponceXML.Element("FileGUID").Value);

            XElement contr = contract.ToXElement();
            // The contract XML is sent with a null signature argument.
            if (!msg.SendXML(contr.ToString(), null, "Contract"))
            {
                return -99;
            }
            // The id from the reply is used only when the header has none yet, so an existing
            // ContrId is kept.
            if (string.IsNullOrEmpty(contract.CommonHeader.ContrId))
            {
                contract.CommonHeader.ContrId = msg.ResponceXML.Element("Message").Element("ResultObjectID").Value;
            }
            UpdateContract(contract);

            // After a successful send, the same document is saved again with status changed from
            // NEW to PUBLIC.
            contracts[0].Status = "PUBLIC";
            files.Clear();
            files.Add(contracts[0]);
            ServerProxyCommon.Instance.SaveCompetitionDocuments(files.ToArray());

            Process.Start(string.Format("{0}{1}", Parameters.Instance.GetValue("ContractActionsURL"), contract.CommonHeader.ContrId));
            return res;
        }

        /// <summary>
        /// Reads PurchaseId.Value, which throws when it is null. The only caller checks for null
        /// first.
        /// </summary>
        private bool CheckContractEnabled()
        {
            return ServerProxyCommon.Instance.CheckContractEnabled(purchase.PurchaseId.Value);
        }

        /// <summary>
        /// Links the saved competition document to the purchase, using the same PurchaseId.Value
        /// precondition.
        /// </summary>
        private void AddContractFile(int fileId)
        {
            ServerProxyCommon.Instance.AddContractFile(purchase.PurchaseId.Value, fileId);
        }

        private void UpdateContract(Contract contract)
        {
            ServerProxyCommon.Instance.UpdateContractProject(contract);
        }


        /// <summary>
        /// Returns 1 if either step ran, 0 if nothing was missing, and -99 if an upload failed. For
        /// example, if all customers have an SBAST_Id but one file has no FileId, the file is
        /// uploaded and the result is 1.
        /// </summary>
        private int UpdateAuctionDataOnETP(Purchase purch)
        {
            int res = 0;
            if (purch.Customers.FindAll(x => x.SBAST_Id == null).Count > 0)
            {
                // The result of UpdateCustomers is not checked here. CheckAuction reports any
                // customers still missing an id.
                UpdateCustomers(msg);
                res = 1;
            }

            if (purch.Files.FindAll(x => string.IsNullOrEmpty(x.FileId)).Count > 0)
            {
                if (!UploadFiles(purch.Files, msg))
                {
                    return -99;
                }
                res = 1;
            }
            return res;
        }

        /// <summary>
        /// Reports only the first customer without an SBAST_Id, identified by INN, even when
        /// several are missing.
        /// </summary>
        private bool CheckAuction(Purchase purch)
        {
            if (purch.Customers.FindAll(x => x.SBAST_Id == null).Count > 0)
            {
                MessageBox.Show(this,
                    string.Format("Заказчик с ИНН {0} не зарегистрирован на ЭП.",
                    purch.Customers.Find(x => x.SBAST_Id == null).INN), "Публикация",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// GetPrincipal fills ResponceXML with "row" elements, and each one becomes a Customer. A
        /// missing element or a non-numeric id throws, and the caller's catch handles it. The whole
        /// list is then sent in one update.
        /// </summary>
        private void UpdateCustomers(HTTPMessage msg)
        {
            if (!msg.GetPrincipal())
                return;

            List<Customer> customers = new List<Customer>();
            foreach (XElement cust in msg.ResponceXML.Elements("row"))
            {
                Customer customer = new Customer(cust.Element("buINN").Value);
                customer.KPP = cust.Element("buKPP").Value;
                customer.FullName = cust.Element("buFullname").Value;
                customer.SBAST_Id = int.Parse(cust.Element("id").Value);
                customers.Add(customer);
            }
            ServerProxyCommon.Instance.UpdateChildCustomersList(customers.ToArray());
        }

        private byte[] SignXML(XElement elem)
        {
            return null;
        }

        /// <summary>
        /// Its result is passed as the signature argument to every purchase and protocol send.
        /// </summary>
        private string SignXML_s(XElement elem)
        {
            return null;
        }

        /// <summary>
        /// Uploads only entries with an empty FileId. Each one is downloaded to a folder under
        /// Application.StartupPath, read, and uploaded, and its FileId, Guid and Path are set on
        /// the list's own objects, so the caller sees them. On a failure it returns false at once.
        /// Files already uploaded in this call keep their new ids, but registration happens only
        /// after the loop completes.
        /// </summary>
        public bool UploadFiles(List<ExchangeFile> list, HTTPMessage msg)
        {
            List<ExchangeFile> res = new List<ExchangeFile>();
            foreach (ExchangeFile file in list.FindAll(x => string.IsNullOrEmpty(x.FileId)))
            {
                string filename = Path.GetFileName(file.Uri);
                // Files with the same name share one temporary path. Because the loop is
                // sequential, each download overwrites the previous one before it is read.
                string tmpfile = String.Format(@"{0}\Documents\OnPublic\{1}", Application.StartupPath, filename);
                if (!Directory.Exists(Path.GetDirectoryName(tmpfile)))
                    Directory.CreateDirectory(Path.GetDirectoryName(tmpfile));

                // DownloadDocument returns an empty string when the file info or any part is
                // missing.
                file.Path = DownloadDocument(file.DraftId, tmpfile);
                if (file.Path == string.Empty)
                {
                    MessageBox.Show("Ошибка при передаче файла " + file.Uri, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                using (FileStream stream = new FileStream(tmpfile, FileMode.Open))
                {
                    byte[] body = new byte[stream.Length];
                    stream.Read(body, 0, (int)stream.Length);

                    if (!msg.UploadDoc(filename, file.Description, body, null))
                    {
                        MessageBox.Show("Ошибка при передаче файла " + file.Uri, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }

                    file.FileId = msg.ResponceXML.Element("FileID").Value;
                    file.Guid = msg.ResponceXML.Element("FileGUID").Value;

                    res.Add(file);
                }
            }
            // Nothing is registered when every file already had a FileId.
            if (res.Count > 0)
                ServerProxyCommon.Instance.RegisterPublicCompetitionDocument(res.ToArray());
            return true;
        }
        /// <summary>
        /// Returns an empty string when the server has no file info. Parts are requested by index
        /// 0, 1, 2… once per entry in Parts. For example, 3 parts gives indexes 0, 1 and 2. A null
        /// part also returns an empty string. FileMode.Create overwrites any earlier copy.
        /// </summary>
        private string DownloadDocument(int document, string path)
        {
            // A true argument is passed to both server calls for this document.
            DownloadFileInfo fileinfo = ServerProxyCommon.Instance.GetCompetitionDocumentFileInfo(document, true);
            if (fileinfo == null) return string.Empty;

            if (!Directory.Exists(Path.GetDirectoryName(path)))
                Directory.CreateDirectory(Path.GetDirectoryName(path));

            int part = 0;
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                foreach (DownloadFileInfo file in fileinfo.Parts)
                {
                    byte[] body = ServerProxyCommon.Instance.GetCompetitionDocumentFilePart(document, part++, true);
                    // Returning here leaves a partly written file on disk, and the using block
                    // closes the stream.
                    if (body == null) return string.Empty;
                    stream.Write(body, 0, body.Length);
                }
                stream.Close();
            }
            return path;
        }

        /// <summary>
        /// Sends the purchase XML with the given message type and stores ResultObjectID and DocID
        /// from the reply into purch. A non-numeric value throws, and the catch returns false. Only
        /// "PurchaseChange" adds "&amp;mode=edit" to the opened URL.
        /// </summary>
        private bool SendXML(Purchase purch, HTTPMessage msg, string type)
        {
            try
            {
                XElement purchXML = purch.ToXElement();
                if (!msg.SendXML(purchXML.ToString(), SignXML_s(purchXML), type))
                    return false;
                XElement message = msg.ResponceXML.Element("Message");
                purch.PurchaseId = int.Parse(message.Element("ResultObjectID").Value);
                purch.DocumentId = int.Parse(message.Element("DocID").Value);

                string url = Parameters.Instance.GetValue("UnactiveAuctionsURL") + purch.PurchaseId + (type == "PurchaseChange" ? "&mode=edit" : string.Empty);
                Process.Start(url);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The URL takes the purchase id from protocol1.Purchase. The bool result tells the caller
        /// whether the send and the browser launch both succeeded.
        /// </summary>
        private bool SendProtocol1XML(Protocol1 protocol1, HTTPMessage msg, string type)
        {
            try
            {
                XElement xprotocol = protocol1.ToXElement();
                if (!msg.SendXML(xprotocol.ToString(), SignXML_s(xprotocol), type))
                    return false;

                string url = Parameters.Instance.GetValue("PurchaseProtocol1URL") + protocol1.Purchase.PurchaseId;
                Process.Start(url);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors SendProtocol1XML, using the protocol 2 URL parameter.
        /// </summary>
        private bool SendProtocol2XML(Protocol2 protocol2, HTTPMessage msg, string type)
        {
            try
            {
                XElement xprotocol = protocol2.ToXElement();
                if (!msg.SendXML(xprotocol.ToString(), SignXML_s(xprotocol), type))
                    return false;

                string url = Parameters.Instance.GetValue("PurchaseProtocol2URL") + protocol2.Purchase.PurchaseId;
                Process.Start(url);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches the published purchase by id, merges the reply into the object, and registers
        /// it. If GetPurchase fails, it returns without registering.
        /// </summary>
        private void UpdatePurchase(Purchase purchase, HTTPMessage msg)
        {
            try
            {
                if (!msg.GetPurchase(purchase.PurchaseId.Value))
                    return;

                purchase.Update(msg.ResponceXML);
                ServerProxyCommon.Instance.RegisterPublicPurchase(purchase);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each auction and protocol option needs a local permission. On denial, e.Cancel keeps the
        /// user on this page. Publish and the protocols go straight to authorization, change and
        /// cancel go to the comment page, and the contract option goes to file selection without a
        /// permission check.
        /// </summary>
        private void wizardPageAction_Next(object sender, WizardPageChangeEventArgs e)
        {
            if (radioButtonPublic.Checked)
            {
                // The key is the status plus a suffix. For example, status "S" checks
                // "S-PublicOnETP".
                if (!PermissionSet.LocalPermissions["OnlineCompetitionBy31", _status + "-PublicOnETP"])
                {
                    MessageBox.Show(this, "Недостаточно прав!",
                        "Публикация на площадке", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }
                wizardCompetitionActions.CurrentPage = this.wizardPageAuthorize;
            }
            else if (radioButtonChange.Checked)
            {
                if (!PermissionSet.LocalPermissions["OnlineCompetitionBy31", _status + "-ChangeOnETP"])
                {
                    MessageBox.Show(this, "Недостаточно прав!",
                        "Изменение аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }
                wizardCompetitionActions.CurrentPage = this.wizardPageComment;
            }
            else if (radioButtonCancel.Checked)
            {
                if (!PermissionSet.LocalPermissions["OnlineCompetitionBy31", _status + "-CancelOnETP"])
                {
                    MessageBox.Show(this, "Недостаточно прав!",
                        "Изменение аукциона", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }
                wizardCompetitionActions.CurrentPage = this.wizardPageComment;
            }
            else if (protocol1RadioButton.Checked)
            {
                if (!PermissionSet.LocalPermissions["OnlineCompetitionBy31", _status + "-PublishProtocol1OnETP"])
                {
                    MessageBox.Show(this, "Недостаточно прав для размещения протокола рассмотрения заявок на ЭТП!",
                        "Ошибка размещения протокола рассмотрения заявок", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }
                wizardCompetitionActions.CurrentPage = this.wizardPageAuthorize;
            }
            else if (protocol2RadioButton.Checked)
            {
                if (!PermissionSet.LocalPermissions["OnlineCompetitionBy31", _status + "-PublishProtocol2OnETP"])
                {
                    MessageBox.Show(this, "Недостаточно прав для размещения протокола подведения итогов торгов на ЭТП!",
                        "Ошибка размещения протокола подведения итогов", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return;
                }
                wizardCompetitionActions.CurrentPage = this.wizardPageAuthorize;
            }
            else if (ContractPublish.Checked)
            {
                wizardCompetitionActions.CurrentPage = this.wizardPageSelectProjectFile;
            }
        }

        /// <summary>
        /// Change needs only the description, so the reason box is hidden.
        /// </summary>
        private void radioButtonChange_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxDescription.Visible = true;
            groupBoxReason.Visible = false;
        }

        /// <summary>
        /// Cancel needs both a description and a reason, so both boxes are shown.
        /// </summary>
        private void radioButtonCancel_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxDescription.Visible = groupBoxReason.Visible = true;
        }

        /// <summary>
        /// Publish needs no comment page, so both boxes are hidden.
        /// </summary>
        private void radioButtonPublic_CheckedChanged(object sender, EventArgs e)
        {
            groupBoxReason.Visible = groupBoxDescription.Visible = false;
        }

        /// <summary>
        /// Returns to the action page only for publish. Every other selection goes back to the
        /// comment page.
        /// </summary>
        private void wizardPageAuthorize_Prev(object sender, WizardPageChangeEventArgs e)
        {
            if (radioButtonPublic.Checked)
                wizardCompetitionActions.CurrentPage = this.wizardPageAction;
            else
                wizardCompetitionActions.CurrentPage = this.wizardPageComment;
        }

        /// <summary>
        /// Hides Prev on the comment page by clearing the flag from the Buttons bitmask.
        /// </summary>
        private void wizardPageComment_Load(object sender, EventArgs e)
        {
            wizardCompetitionActions.Buttons &= ~Wizard.WizardButtons.Prev;
        }

        /// <summary>
        /// Shows Prev again on the authorization page, where wizardPageAuthorize_Prev handles it.
        /// </summary>
        private void wizardPageAuthorize_Load(object sender, EventArgs e)
        {
            wizardCompetitionActions.Buttons |= Wizard.WizardButtons.Prev;
        }

        /// <summary>
        /// Prev is hidden on the first page because there is nothing before it.
        /// </summary>
        private void wizardPageAction_Load(object sender, EventArgs e)
        {
            wizardCompetitionActions.Buttons &= ~Wizard.WizardButtons.Prev;
        }

        /// <summary>
        /// Only the chosen path is stored here. The file is opened later, in
        /// SendContractProjectToETP.
        /// </summary>
        private void contractSelectFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                contractFilePath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// The path is not validated here. An empty path is caught at Finish, which returns -50 and
        /// keeps the form open.
        /// </summary>
        private void wizardPageSelectProjectFile_Next(object sender, WizardPageChangeEventArgs e)
        {
            wizardCompetitionActions.CurrentPage = this.wizardPageAuthorize;
        }

        /// <summary>
        /// Disposes the designer container only when disposing explicitly, then lets the base Form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the four wizard pages and their controls, sets which page is current and the
        /// selected index, and wires the Finish, Cancel, page Load, Next and Prev, CheckedChanged
        /// and file button Click handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.wizardCompetitionActions = new Wizard();
            this.wizardPageSelectProjectFile = new WizardPage();
            this.contractSelectFile = new Button();
            this.contractFilePath = new TextBox();
            this.label3 = new Label();
            this.wizardPageAction = new WizardPage();
            this.ContractPublish = new RadioButton();
            this.protocol2RadioButton = new RadioButton();
            this.protocol1RadioButton = new RadioButton();
            this.radioButtonCancel = new RadioButton();
            this.radioButtonChange = new RadioButton();
            this.radioButtonPublic = new RadioButton();
            this.wizardPageComment = new WizardPage();
            this.groupBoxReason = new GroupBox();
            this.textBoxReason = new TextBox();
            this.groupBoxDescription = new GroupBox();
            this.textBoxDescription = new TextBox();
            this.wizardPageAuthorize = new WizardPage();
            this.label2 = new Label();
            this.label1 = new Label();
            this.authorizePassword = new TextBox();
            this.authorizeLogin = new TextBox();
            this.wizardPageSelectProjectFile.SuspendLayout();
            this.wizardPageAction.SuspendLayout();
            this.wizardPageComment.SuspendLayout();
            this.groupBoxReason.SuspendLayout();
            this.groupBoxDescription.SuspendLayout();
            this.wizardPageAuthorize.SuspendLayout();
            this.SuspendLayout();
            // 
            // wizardCompetitionActions
            // 
            this.wizardCompetitionActions.Buttons = Wizard.WizardButtons.Cancel | Wizard.WizardButtons.Finish | Wizard.WizardButtons.Prev | Wizard.WizardButtons.Next;
            this.wizardCompetitionActions.CurrentPage = this.wizardPageSelectProjectFile;
            this.wizardCompetitionActions.Dock = DockStyle.Fill;
            this.wizardCompetitionActions.Location = new System.Drawing.Point(0, 0);
            this.wizardCompetitionActions.Name = "wizardCompetitionActions";
            this.wizardCompetitionActions.Padding = new Padding(0, 60, 0, 0);
            this.wizardCompetitionActions.Pages.Add(this.wizardPageAction);
            this.wizardCompetitionActions.Pages.Add(this.wizardPageComment);
            this.wizardCompetitionActions.Pages.Add(this.wizardPageSelectProjectFile);
            this.wizardCompetitionActions.Pages.Add(this.wizardPageAuthorize);
            this.wizardCompetitionActions.SelectedIndex = 2;
            this.wizardCompetitionActions.Size = new System.Drawing.Size(572, 392);
            this.wizardCompetitionActions.TabIndex = 0;
            this.wizardCompetitionActions.Finish += new EventHandler(this.wizardCompetitionActions_Finish);
            this.wizardCompetitionActions.Cancel += new EventHandler(this.wizardCompetitionActions_Cancel);
            // 
            // wizardPageSelectProjectFile
            // 
            this.wizardPageSelectProjectFile.Controls.Add(this.contractSelectFile);
            this.wizardPageSelectProjectFile.Controls.Add(this.contractFilePath);
            this.wizardPageSelectProjectFile.Controls.Add(this.label3);
            this.wizardPageSelectProjectFile.Description = "Укажите файл проекта контракта";
            this.wizardPageSelectProjectFile.Index = 2;
            this.wizardPageSelectProjectFile.Name = "wizardPageSelectProjectFile";
            this.wizardPageSelectProjectFile.Size = new System.Drawing.Size(572, 292);
            this.wizardPageSelectProjectFile.TabIndex = 0;
            this.wizardPageSelectProjectFile.Text = "Проект контракта";
            this.wizardPageSelectProjectFile.Wizard = this.wizardCompetitionActions;
            this.wizardPageSelectProjectFile.Next += new WizardPageChangeEventHandler(this.wizardPageSelectProjectFile_Next);
            // 
            // contractSelectFile
            // 
            this.contractSelectFile.Location = new System.Drawing.Point(536, 52);
            this.contractSelectFile.Name = "contractSelectFile";
            this.contractSelectFile.Size = new System.Drawing.Size(24, 20);
            this.contractSelectFile.TabIndex = 2;
            this.contractSelectFile.Text = "...";
            this.contractSelectFile.UseVisualStyleBackColor = true;
            this.contractSelectFile.Click += new EventHandler(this.contractSelectFile_Click);
            // 
            // contractFilePath
            // 
            this.contractFilePath.Location = new System.Drawing.Point(153, 52);
            this.contractFilePath.Name = "contractFilePath";
            this.contractFilePath.Size = new System.Drawing.Size(377, 20);
            this.contractFilePath.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(135, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Файл проекта контракта";
            // 
            // wizardPageAction
            // 
            this.wizardPageAction.Controls.Add(this.ContractPublish);
            this.wizardPageAction.Controls.Add(this.protocol2RadioButton);
            this.wizardPageAction.Controls.Add(this.protocol1RadioButton);
            this.wizardPageAction.Controls.Add(this.radioButtonCancel);
            this.wizardPageAction.Controls.Add(this.radioButtonChange);
            this.wizardPageAction.Controls.Add(this.radioButtonPublic);
            this.wizardPageAction.Description = "Выбор действия с аукционом на ЭП";
            this.wizardPageAction.Index = 0;
            this.wizardPageAction.Name = "wizardPageAction";
            this.wizardPageAction.Size = new System.Drawing.Size(572, 292);
            this.wizardPageAction.TabIndex = 0;
            this.wizardPageAction.Text = "Передача данных об аукционе на ЭП";
            this.wizardPageAction.Wizard = this.wizardCompetitionActions;
            this.wizardPageAction.Load += new EventHandler(this.wizardPageAction_Load);
            this.wizardPageAction.Next += new WizardPageChangeEventHandler(this.wizardPageAction_Next);
            // 
            // ContractPublish
            // 
            this.ContractPublish.AutoSize = true;
            this.ContractPublish.Location = new System.Drawing.Point(27, 240);
            this.ContractPublish.Name = "ContractPublish";
            this.ContractPublish.Size = new System.Drawing.Size(223, 17);
            this.ContractPublish.TabIndex = 6;
            this.ContractPublish.TabStop = true;
            this.ContractPublish.Text = "Опубликовать проект контракта на ЭП";
            this.ContractPublish.UseVisualStyleBackColor = true;
            // 
            // protocol2RadioButton
            // 
            this.protocol2RadioButton.AutoSize = true;
            this.protocol2RadioButton.Location = new System.Drawing.Point(27, 200);
            this.protocol2RadioButton.Name = "protocol2RadioButton";
            this.protocol2RadioButton.Size = new System.Drawing.Size(269, 17);
            this.protocol2RadioButton.TabIndex = 5;
            this.protocol2RadioButton.TabStop = true;
            this.protocol2RadioButton.Text = "Разместить протокол подведения итогов на ЭП";
            this.protocol2RadioButton.UseVisualStyleBackColor = true;
            // 
            // protocol1RadioButton
            // 
            this.protocol1RadioButton.AutoSize = true;
            this.protocol1RadioButton.Location = new System.Drawing.Point(27, 157);
            this.protocol1RadioButton.Name = "protocol1RadioButton";
            this.protocol1RadioButton.Size = new System.Drawing.Size(284, 17);
            this.protocol1RadioButton.TabIndex = 4;
            this.protocol1RadioButton.TabStop = true;
            this.protocol1RadioButton.Text = "Разместить протокол рассмотрения заявок на ЭП";
            this.protocol1RadioButton.UseVisualStyleBackColor = true;
            // 
            // radioButtonCancel
            // 
            this.radioButtonCancel.AutoSize = true;
            this.radioButtonCancel.Location = new System.Drawing.Point(27, 116);
            this.radioButtonCancel.Name = "radioButtonCancel";
            this.radioButtonCancel.Size = new System.Drawing.Size(203, 17);
            this.radioButtonCancel.TabIndex = 3;
            this.radioButtonCancel.TabStop = true;
            this.radioButtonCancel.Text = "Отменить размещение извещения";
            this.radioButtonCancel.UseVisualStyleBackColor = true;
            this.radioButtonCancel.CheckedChanged += new EventHandler(this.radioButtonCancel_CheckedChanged);
            // 
            // radioButtonChange
            // 
            this.radioButtonChange.AutoSize = true;
            this.radioButtonChange.Location = new System.Drawing.Point(27, 66);
            this.radioButtonChange.Name = "radioButtonChange";
            this.radioButtonChange.RightToLeft = RightToLeft.No;
            this.radioButtonChange.Size = new System.Drawing.Size(385, 30);
            this.radioButtonChange.TabIndex = 2;
            this.radioButtonChange.TabStop = true;
            this.radioButtonChange.Text = "Изменить извещение\r\nОтправить на ЭП изменение извещения, для его дальнейшей подписи\r\n";
            this.radioButtonChange.UseVisualStyleBackColor = true;
            this.radioButtonChange.CheckedChanged += new EventHandler(this.radioButtonChange_CheckedChanged);
            // 
            // radioButtonPublic
            // 
            this.radioButtonPublic.AutoSize = true;
            this.radioButtonPublic.Checked = true;
            this.radioButtonPublic.Location = new System.Drawing.Point(27, 15);
            this.radioButtonPublic.Name = "radioButtonPublic";
            this.radioButtonPublic.Size = new System.Drawing.Size(330, 30);
            this.radioButtonPublic.TabIndex = 1;
            this.radioButtonPublic.TabStop = true;
            this.radioButtonPublic.Text = "Отправить извещение\r\nРазместить извещение на ЭП для его дальнейшей подписи";
            this.radioButtonPublic.UseVisualStyleBackColor = true;
            this.radioButtonPublic.CheckedChanged += new EventHandler(this.radioButtonPublic_CheckedChanged);
            // 
            // wizardPageComment
            // 
            this.wizardPageComment.Controls.Add(this.groupBoxReason);
            this.wizardPageComment.Controls.Add(this.groupBoxDescription);
            this.wizardPageComment.Description = "Ввод дополнительной информации";
            this.wizardPageComment.Index = 2;
            this.wizardPageComment.Name = "wizardPageComment";
            this.wizardPageComment.Size = new System.Drawing.Size(572, 292);
            this.wizardPageComment.TabIndex = 0;
            this.wizardPageComment.Text = "Передача данных об аукционе на ЭП";
            this.wizardPageComment.Wizard = this.wizardCompetitionActions;
            this.wizardPageComment.Load += new EventHandler(this.wizardPageComment_Load);
            // 
            // groupBoxReason
            // 
            this.groupBoxReason.Controls.Add(this.textBoxReason);
            this.groupBoxReason.Location = new System.Drawing.Point(13, 93);
            this.groupBoxReason.Name = "groupBoxReason";
            this.groupBoxReason.Size = new System.Drawing.Size(550, 76);
            this.groupBoxReason.TabIndex = 2;
            this.groupBoxReason.TabStop = false;
            this.groupBoxReason.Text = "Причина отмены";
            this.groupBoxReason.Visible = false;
            // 
            // textBoxReason
            // 
            this.textBoxReason.Dock = DockStyle.Fill;
            this.textBoxReason.Location = new System.Drawing.Point(3, 16);
            this.textBoxReason.Multiline = true;
            this.textBoxReason.Name = "textBoxReason";
            this.textBoxReason.Size = new System.Drawing.Size(544, 57);
            this.textBoxReason.TabIndex = 0;
            // 
            // groupBoxDescription
            // 
            this.groupBoxDescription.Controls.Add(this.textBoxDescription);
            this.groupBoxDescription.Location = new System.Drawing.Point(10, 3);
            this.groupBoxDescription.Name = "groupBoxDescription";
            this.groupBoxDescription.Size = new System.Drawing.Size(550, 84);
            this.groupBoxDescription.TabIndex = 1;
            this.groupBoxDescription.TabStop = false;
            this.groupBoxDescription.Text = "Описание";
            this.groupBoxDescription.Visible = false;
            // 
            // textBoxDescription
            // 
            this.textBoxDescription.Dock = DockStyle.Fill;
            this.textBoxDescription.Location = new System.Drawing.Point(3, 16);
            this.textBoxDescription.Multiline = true;
            this.textBoxDescription.Name = "textBoxDescription";
            this.textBoxDescription.Size = new System.Drawing.Size(544, 65);
            this.textBoxDescription.TabIndex = 0;
            // 
            // wizardPageAuthorize
            // 
            this.wizardPageAuthorize.Controls.Add(this.label2);
            this.wizardPageAuthorize.Controls.Add(this.label1);
            this.wizardPageAuthorize.Controls.Add(this.authorizePassword);
            this.wizardPageAuthorize.Controls.Add(this.authorizeLogin);
            this.wizardPageAuthorize.Description = "Авторизация";
            this.wizardPageAuthorize.Index = 1;
            this.wizardPageAuthorize.Name = "wizardPageAuthorize";
            this.wizardPageAuthorize.Size = new System.Drawing.Size(572, 292);
            this.wizardPageAuthorize.TabIndex = 0;
            this.wizardPageAuthorize.Text = "Передача данных об аукционе на ЭП";
            this.wizardPageAuthorize.Wizard = this.wizardCompetitionActions;
            this.wizardPageAuthorize.Load += new EventHandler(this.wizardPageAuthorize_Load);
            this.wizardPageAuthorize.Prev += new WizardPageChangeEventHandler(this.wizardPageAuthorize_Prev);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(158, 87);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Пароль";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(158, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(38, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Логин";
            // 
            // authorizePassword
            // 
            this.authorizePassword.Location = new System.Drawing.Point(209, 84);
            this.authorizePassword.Name = "authorizePassword";
            this.authorizePassword.PasswordChar = '*';
            this.authorizePassword.Size = new System.Drawing.Size(175, 20);
            this.authorizePassword.TabIndex = 5;
            // 
            // authorizeLogin
            // 
            this.authorizeLogin.Location = new System.Drawing.Point(209, 58);
            this.authorizeLogin.Name = "authorizeLogin";
            this.authorizeLogin.Size = new System.Drawing.Size(175, 20);
            this.authorizeLogin.TabIndex = 4;
            // 
            // CompetitionWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(572, 392);
            this.Controls.Add(this.wizardCompetitionActions);
            this.Name = "CompetitionWizard";
            this.Text = "Работа с аукционом";
            this.wizardPageSelectProjectFile.ResumeLayout(false);
            this.wizardPageSelectProjectFile.PerformLayout();
            this.wizardPageAction.ResumeLayout(false);
            this.wizardPageAction.PerformLayout();
            this.wizardPageComment.ResumeLayout(false);
            this.groupBoxReason.ResumeLayout(false);
            this.groupBoxReason.PerformLayout();
            this.groupBoxDescription.ResumeLayout(false);
            this.groupBoxDescription.PerformLayout();
            this.wizardPageAuthorize.ResumeLayout(false);
            this.wizardPageAuthorize.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
