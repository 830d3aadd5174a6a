/*
 * Moves contract data between the server and an external accounting system as XML files, one
 * button per step. Two handlers ask the server proxy singleton for a byte buffer and write it to a
 * file the user picks. The other two read a file the user picks, build a message object from its
 * elements and send it to the server. The handlers share no state, and each reports success or
 * failure in a message box.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Xml.XPath;
using System.Xml.Linq;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Client.Operator
{
    using Common = Velvotra.Common;
    public partial class ImportContractsForm : Form
    {
        public ImportContractsForm()
        {
            // Creates the four buttons and binds their Click events to the handlers below.
            InitializeComponent();
        }

        /// <summary>
        /// Resolves a customer, asks for confirmation, fetches the contract export for that
        /// customer and saves it to a file.
        /// </summary>
        private void importDogovorsButton_Click(object sender, EventArgs e)
        {
            // Stays null when the picker is cancelled or returns no customer, which stops the
            // handler at the check below.
            int? customerId = null;

            //если только свои заказчики - то используем заказчика текущего организатора
            if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
            {
                // An operator tied to one customer gets that customer directly, with no picker
                // shown.
                customerId = Common.GlobalClientInfo.CustomerId;
            }
            else //иначе - предоставляем пользователю выбрать заказчика из реестра любого Уполномоченного органа
            {
                var ag = Common.GlobalOperatorInfo.SelectedAuthorizedAgency;
                // When no agency is selected, -1 is passed to the picker as its agency id.
                int agId = ag == null ? -1 : ag.Id;
                Common.CustomerDirForm dlg = new Common.CustomerDirForm("Реестр Заказчиков. Выбор заказчика:") { AuthorizedAgency = agId, AllowSelect = true };
                // Both OK and a non-null selection are required; OK with nothing selected still
                // leaves customerId null.
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK && dlg.SelectedCustomer != null)
                {
                    customerId = dlg.SelectedCustomer.Cust_Id;
                }
            }

            if (customerId == null)
            {
                MessageBox.Show(this, "Заказчик не выбран! Отправка данных на ЕИС не возможна!", "Отправка строк плана на ЕИС", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (MessageBox.Show(this, "Все изменные договора в статусе 'Исполнение' сейчас будут выгружены в 1С.\r\nПодтверждаете выгрузку данных?", "Выгрузка договоров в 1С", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // The data is fetched before the save dialog opens, so cancelling that dialog throws
            // the fetched buffer away.
            var buffer = Common.ServerProxyCommon.Instance.ImportDogovors(customerId.Value);

            // A null buffer is the only server failure handled here; this call is outside the try
            // below.
            if (buffer == null)
            {
                MessageBox.Show("Не удалось получить данные с сервера!", "Ошибка выгрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Any exception from the dialog, the directory creation or the write ends in one
            // generic message.
            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                    saveFileDialog.FileName = "Dogovor.xml";
                    // Cancel writes nothing and shows no message.
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        var path = saveFileDialog.FileName;

                        // Creates a missing target folder before the stream is opened.
                        if (!Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                        }

                        // FileMode.Create replaces any existing file at the path, truncating it.
                        using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                        {
                            fileStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Не удалось записать файл!", "Ошибка выгрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Reads a confirmation file whose root holds a confirmation number and a
        /// Contracts/Contract list, and sends it to the server as one message.
        /// </summary>
        private void importContractsConfirmMessageButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "xml files (*.xml)|*.xml";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    var path = openFileDialog.FileName;
                    var message = new ImportContractsConfirmMessage.Root();

                    try
                    {
                        var xml = new XDocument(XElement.Load(path));


                        // A missing element makes XPathSelectElement return null, so .Value
                        // throws; non-integer text makes Convert.ToInt32 throw; both reach the
                        // catch below.
                        message.ConfirmMessageNumber = Convert.ToInt32(xml.Root.XPathSelectElement("./СonfirmMessageNumber").Value);

                        foreach (var xmlElement in xml.Root.XPathSelectElements("./Contracts/Contract"))
                        {
                            var contract = new ImportContractsConfirmMessage.Contract();
                            // The GUID is taken from whatever attribute comes first, whatever its
                            // name, so <Contract Id="abc"> yields "abc"; a contract with no
                            // attributes throws and aborts the whole file.
                            contract.GUID = xmlElement.FirstAttribute.Value.ToString();
                            contract.MessageNumber = Convert.ToInt32(xmlElement.XPathSelectElement("./MessageNumber").Value);

                            message.Contracts.Add(contract);
                        }

                        // Sent only after every contract parsed, so one bad entry means nothing is
                        // sent.
                        Common.ServerProxyCommon.Instance.ImportDogovorsConfirmMessage(message);

                        MessageBox.Show(this, "Файл подтверждения выгрузки загружен.", "Загрузка файла подтверждения выгрузки", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    catch
                    {
                        // Server errors from the send above also end here, with the same text as
                        // parse errors.
                        MessageBox.Show("Не удалось загрузить файл подтверждения выгрузки!", "Ошибка загрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a performance file with a message number, an optional last confirmation number and
        /// a Documents/Document list, and sends it to the server.
        /// </summary>
        private void exportPerformanceContractsButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = "xml files (*.xml)|*.xml";
                if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    var path = openFileDialog.FileName;
                    var message = new ExportPerformanceContracts.Root();

                    try
                    {
                        var xml = new XDocument(XElement.Load(path));

                        // The message number element must exist and hold an integer.
                        message.MessageNumber = Convert.ToInt32(xml.Root.XPathSelectElement("./MessageNumber").Value);
                        // The element itself is still required; only empty text is allowed, and it
                        // leaves the field unset.
                        if (xml.Root.XPathSelectElement("./LastConfirmMessageNumber").Value != string.Empty)
                        {
                            message.LastConfirmMessageNumber = Convert.ToInt32(xml.Root.XPathSelectElement("./LastConfirmMessageNumber").Value);
                        }

                        foreach (var xmlElement in xml.Root.XPathSelectElements("./Documents/Document"))
                        {
                            var document = new ExportPerformanceContracts.Document();
                            // Each of the five document elements must be present, but any may be
                            // empty; an empty one leaves its field unset, while a missing one
                            // throws and aborts the file.
                            if (xmlElement.XPathSelectElement("./ContractGUID").Value != string.Empty)
                            {
                                document.ContractGUID = xmlElement.XPathSelectElement("./ContractGUID").Value;
                            }
                            if (xmlElement.XPathSelectElement("./DocumentGUID").Value != string.Empty)
                            {
                                document.DocumentGUID = xmlElement.XPathSelectElement("./DocumentGUID").Value;
                            }
                            if (xmlElement.XPathSelectElement("./DocumentSumm").Value != string.Empty)
                            {
                                // The file's dot decimal separator is parsed with the invariant
                                // culture, so "1500.25" is read the same on every machine.
                                document.DocumentSumm = Convert.ToDecimal(xmlElement.XPathSelectElement("./DocumentSumm").Value, CultureInfo.InvariantCulture);
                            }
                            if (xmlElement.XPathSelectElement("./DocumentDate").Value != string.Empty)
                            {
                                // Unlike the sum, the date is parsed with the machine's current
                                // culture.
                                document.DocumentDate = Convert.ToDateTime(xmlElement.XPathSelectElement("./DocumentDate").Value);
                            }
                            if (xmlElement.XPathSelectElement("./DocumentNumber").Value != string.Empty)
                            {
                                document.DocumentNumber = xmlElement.XPathSelectElement("./DocumentNumber").Value;
                            }

                            // Every Document element yields an entry, even when all its fields
                            // were empty.
                            message.Documents.Add(document);
                        }

                        // Sent only after all documents parsed; any failure before this point
                        // sends nothing.
                        Common.ServerProxyCommon.Instance.ExportPerformanceContracts(message);

                        MessageBox.Show(this, "Файл исполнения договора загружен.", "Загрузка файла исполнения", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    catch
                    {
                        // Covers parse errors and errors from the server call alike.
                        MessageBox.Show("Не удалось загрузить файл исполнения договора!", "Ошибка загрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the performance receipt from the server, with no customer or file input, and
        /// saves it like the contract export.
        /// </summary>
        private void exportPerformanceContractsConfirmMessageButton_Click(object sender, EventArgs e)
        {
            // This call is outside the try, so an exception from it is not caught by this handler.
            var buffer = Common.ServerProxyCommon.Instance.ExportPerformanceContractsConfirmMessage();

            if (buffer == null)
            {
                MessageBox.Show("Не удалось получить данные с сервера!", "Ошибка выгрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.Filter = "xml files (*.xml)|*.xml";
                    // Suggested file name; the user may change it or cancel, which writes nothing.
                    saveFileDialog.FileName = "ConfirmMessage.xml";
                    if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        var path = saveFileDialog.FileName;

                        if (!Directory.Exists(Path.GetDirectoryName(path)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                        }

                        // An existing file at the chosen path is overwritten.
                        using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                        {
                            fileStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Не удалось записать файл!", "Ошибка выгрузки данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
    }
}
