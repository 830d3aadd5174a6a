/*
 * Hosts a WPF window for viewing, editing, signing and sending one mail message, working on its
 * own Message instance bound to the form. Attachments are kept compressed in a dictionary keyed by
 * their grid rows, and a running byte total caps their size. Signatures live in a second
 * dictionary that is kept in step with MessageToEdit.Signatures and re-verified whenever that list
 * changes. UpdateControlsAvailability must run after any change to signatures or permissions,
 * because it locks the fields of a signed message and rebuilds the attachment rows. Closing or
 * sending hands the result to subscribers through MessageEditedEvent.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Velvotra.Mail.CommonData;
using Velvotra.Mail.Objects;
using Velvotra.Messages.Entities.MailObjects;

namespace Velvotra.Mail.Windows
{
    public partial class MessageEditingWindow : Window
    {
        /// <summary>
        /// Receives the edited message, the original and its copy as passed to the constructor,
        /// whether the message is to be sent, and the folder id given at construction.
        /// </summary>
        public delegate void MessageEditedDelegate(Message messageEdited, Message messageOriginal, Message messageOriginalCopy, bool shouldBeSend, long messagesFolderID);

        /// <summary>
        /// Raised from SendButton_Click before the window closes, and from Window_Closing when the
        /// user confirms saving changes.
        /// </summary>
        public event MessageEditedDelegate MessageEditedEvent;

        /// <summary>
        /// The message the form is bound to and edits; attachments and signatures are copied back
        /// into it from the two dictionaries before it is handed to subscribers.
        /// </summary>
        public Message MessageToEdit;
        private AddressBook _addressBook;

        public bool ShouldBeSend;

        /// <summary>
        /// Compared with MessageToEdit in Window_Closing to decide whether to ask about saving;
        /// both originals are otherwise only passed through to the event.
        /// </summary>
        private Message _messageOriginal;
        private Message _messageOriginalCopy;

        /// <summary>
        /// Set from the same constructor argument as _allowEdit; _isEditingAvailable drives field
        /// locking and _allowEdit decides whether attachment rows offer removal.
        /// </summary>
        private bool _isEditingAvailable;
        private bool _allowSend;
        private bool _allowAnswer;
        private bool _allowForward;
        private bool _allowEdit;

        /// <summary>
        /// Keys are the row objects shown by DataGridAttachments and carry the size label and
        /// button visibilities; values hold the compressed data.
        /// </summary>
        readonly Dictionary<AttachmentInList, Attachment> _mapNamesToAttachments = new Dictionary<AttachmentInList, Attachment>();
        /// <summary>
        /// Sum of the stored attachment lengths, always changed through _LengthInBytes so the limit
        /// check runs.
        /// </summary>
        private long _lengthInBytes;
        private long _availableLengthInBytes = 104857600; // max 100 Mb

        /// <summary>
        /// Signatures are read by position through ElementAt, and position i is verified against
        /// MessageToEdit.ToBytesArray(i), so order must match MessageToEdit.Signatures.
        /// </summary>
        readonly Dictionary<SignatureInList, Signature> _mapNamesToSignatures = new Dictionary<SignatureInList, Signature>();

        // Переменные, отвечающие за обработку выделения в поле "To"
        private bool _allowHandleChangeOfSelection = true;
        /// <summary>
        /// Start and length of the address block last selected in ToTextBox, and its zero-based
        /// position among the ';'-separated addresses, or -1 when the box is empty.
        /// </summary>
        private int _selectionIndexStart;
        private int _selectionLength;
        private int _indexOfSelectedAddress = -1;

        /// <summary>
        /// Copied into every new AttachmentInList; until UpdateControlsAvailability assigns them
        /// they hold the default Visibility value, so rows built in the constructor are rebuilt
        /// there.
        /// </summary>
        private Visibility allowUserRemoveAttachmentsFromList;
        private Visibility allowUserDownloadAttachmentsFromList;

        private long _messagesFolderID = -1;

        private CommonData.CommonData _commonData;

        /// <summary>
        /// Bound to StackPanelAllSignaturesVerification by checkSignatures and starts as false.
        /// </summary>
        private Objects.AllSignaturesVerification AllSignaturesVerificationResult = new Objects.AllSignaturesVerification() { AllSignaturesVerificationResult = false };

        /// <summary>
        /// Attachments are loaded before UpdateControlsAvailability sets the row visibilities, so
        /// that method rebuilds the rows; signatures are listed last so their verification results
        /// are filled in.
        /// </summary>
        public MessageEditingWindow(Message messageToEdit, Message messageOriginal, Message messageOriginalCopy, bool allowEdit, AddressBook addressBook, CommonData.CommonData commonData, bool allowSend, bool allowAnswer, bool allowForward, long messagesFolderID)
        {
            _commonData = commonData;
            InitializeComponent();
            // The title comes from the original message, not from the copy being edited.
            Title = !String.IsNullOrEmpty(messageOriginal.Title) ? String.Format("Сообщение '{0}'", messageOriginal.Title) : "Сообщение '<без темы>'";
            _isEditingAvailable = allowEdit;
            _allowSend = allowSend;
            _allowEdit = allowEdit;
            _allowAnswer = allowAnswer;
            _allowForward = allowForward;
            _addressBook = addressBook;
            _messagesFolderID = messagesFolderID;
            _lengthInBytes = 0;
            PreviewKeyDown += HandleEsc;
            _messageOriginal = messageOriginal;
            _messageOriginalCopy = messageOriginalCopy;
            // Edits go to a new Message built from messageToEdit, while the attachment and
            // signature loops below read from messageToEdit itself.
            MessageToEdit = new Message(messageToEdit);
            GridDisplayMessage.DataContext = MessageToEdit;
            ToTextBox.ContextMenu = null;
            _mapNamesToAttachments.Clear();
            // Existing attachments are taken as already compressed (loadDataFromDisk is false),
            // and each one still counts toward the size limit.
            foreach (Attachment attachment in messageToEdit.Attachments)
            {
                try
                {
                    addAttachment(attachment, false);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    CommonFunctions.ShowMessageToUser(e.Message);
                }
            }
            _mapNamesToSignatures.Clear();
            foreach (Signature signature in messageToEdit.Signatures)
            {
                // "true" is only an initial verification text; updateListOfSignaturesOnWindow
                // replaces it with the real result.
                _mapNamesToSignatures.Add(new SignatureInList(signature.NameOfSubscriber, signature.DateTimeOfSubscription.ToString(), "true"), signature);
            }

            UpdateControlsAvailability();
            DataGridAttachments.ItemsSource = _mapNamesToAttachments.Keys;
            updateListOfSignaturesOnWindow();
        }

        #region Документы.
        /// <summary>
        /// False when the parameter is absent; otherwise the stored value is converted to bool.
        /// </summary>
        public bool CanAttachDocuments
        {
            get
            {
                return _commonData.Parametrs.ContainsKey("CanAttachDocumentsInMail") && Convert.ToBoolean(_commonData.Parametrs["CanAttachDocumentsInMail"]);
            }
        }

        public Visibility CanAttachDocumentsVisibility
        {
            get
            {
                if (!CanAttachDocuments)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }
        #endregion

        /// <summary>
        /// Throws before storing, so an over-limit value leaves the total and label unchanged. The
        /// label shows whole megabytes, a dot, then whole kilobytes of the remainder: 1572864 bytes
        /// gives 1, remainder 524288, 512 KB, so "1.512 Мб (Max 100 Мб)".
        /// </summary>
        private long _LengthInBytes
        {
            get { return _lengthInBytes; }
            set
            {
                if (value > _availableLengthInBytes)
                {
                    throw new ArgumentOutOfRangeException(String.Format("Размер вложений не должен превышать {0} Мегабайт.",
                                                                        _availableLengthInBytes/1048576));
                }
                _lengthInBytes = value;
                LabelAttachmentsMaxSize.Content = String.Format("{0}.{1} Мб (Max {2} Мб)", _lengthInBytes / 1048576,
                                                                _lengthInBytes % 1048576 / 1024,
                                                                _availableLengthInBytes / 1048576);
            }
        }

        /// <summary>
        /// Moving focus between the two text boxes lets a box whose binding updates on lost focus
        /// commit its pending text before MessageToEdit is read.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TitleTextBox.Focus();
            ToTextBox.Focus();
            MessageToEdit.Attachments = new List<Attachment>(_mapNamesToAttachments.Values);
            MessageToEdit.Signatures = new List<Signature>(_mapNamesToSignatures.Values);

            // Asks only when something changed and the message is not being sent. Yes raises the
            // event and closes, No closes without it, and dismissing the dialog (null) cancels the
            // close; the date is stamped before asking.
            if (!_messageOriginal.CompareFieldsValues(MessageToEdit) && !ShouldBeSend)
            {
                MessageToEdit.Date = CommonFunctions.GetCurrentDateAndTime();
                bool? result = CommonFunctions.ConfirmUsingWindow("Сохранение изменений", "Сохранить изменения?");
                if (result != null)
                {
                    if (result == true)
                    {
                        if (MessageEditedEvent != null)
                        {
                            MessageEditedEvent(MessageToEdit, _messageOriginal, _messageOriginalCopy, ShouldBeSend, _messagesFolderID);
                        }
                    }
                    return;
                }
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Attached to PreviewKeyDown in the constructor, so Escape closes from any focused control
        /// and goes through Window_Closing.
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// The From text box is shown only when editing is off. A message with at least one
        /// signature has its title, text and attachment list locked whatever the edit permission
        /// is, so the signed content cannot change under the signatures.
        /// </summary>
        private void UpdateControlsAvailability()
        {
            FromTextBox.Visibility = _isEditingAvailable ? Visibility.Collapsed : Visibility.Visible;
            FromTextBox.IsReadOnly = !_isEditingAvailable;
            FromTextBlock.Visibility = FromTextBox.Visibility;
            ToTextBox.IsReadOnly = !_isEditingAvailable;
            ToButton.IsEnabled = _isEditingAvailable;

            ImportanceTextBlock.Visibility = Visibility.Hidden;
            ImportanceTextBlock.IsEnabled = false;
            ImportanceCheckBox.Visibility = Visibility.Hidden;
            ImportanceCheckBox.IsEnabled = false;

            LabelAttachmentsMaxSize.Visibility = _isEditingAvailable ? Visibility.Visible : Visibility.Collapsed;
            AddAttachmentButton.Visibility = LabelAttachmentsMaxSize.Visibility;

            SendButton.IsEnabled = _allowSend;
            AnswerButton.IsEnabled = _allowAnswer;
            ForwardButton.IsEnabled = _allowForward;

            SignButton.Visibility = _isEditingAvailable ? Visibility.Visible : Visibility.Collapsed;
            SignButton.IsEnabled = _isEditingAvailable;
            RemoveAllSignaturesButton.Visibility = _isEditingAvailable ? Visibility.Visible : Visibility.Collapsed;
            RemoveLastSignatureButton.Visibility = _isEditingAvailable ? Visibility.Visible : Visibility.Collapsed;

            // Download is offered on every row; only removal depends on permissions and
            // signatures.
            allowUserDownloadAttachmentsFromList = Visibility.Visible;
            
            if (MessageToEdit.Signatures.Count > 0)
            {
                TitleTextBox.IsReadOnly = true;
                TextTextBox.IsReadOnly = true;
                // Shows the current total, since a signed message keeps its attachments.
                LabelAttachmentsMaxSize.Content = String.Format("{0}.{1} Мб (Max {2} Мб)", _lengthInBytes / 1048576,
                                                                _lengthInBytes % 1048576 / 1024,
                                                                _availableLengthInBytes / 1048576);
                AddAttachmentButton.IsEnabled = false;
                ForwardWithSubsciptionsButton.IsEnabled = _allowForward;
                RemoveAllSignaturesButton.IsEnabled = _isEditingAvailable;
                RemoveLastSignatureButton.IsEnabled = _isEditingAvailable;
                allowUserRemoveAttachmentsFromList = Visibility.Collapsed;
                StackPanelAllSignaturesVerification.Visibility = Visibility.Visible;
            }
            else
            {
                TitleTextBox.IsReadOnly = !_isEditingAvailable;
                TextTextBox.IsReadOnly = !_isEditingAvailable;
                // Shows zero here even when attachments exist; the rebuild below then rewrites the
                // label with the real total through _LengthInBytes.
                LabelAttachmentsMaxSize.Content = String.Format("0.0 Мб (Max {0} Мб)", _availableLengthInBytes / 1048576);
                AddAttachmentButton.IsEnabled = true;
                ForwardWithSubsciptionsButton.IsEnabled = false;
                RemoveAllSignaturesButton.IsEnabled = false;
                RemoveLastSignatureButton.IsEnabled = false;
                if (_allowEdit)
                {
                    allowUserRemoveAttachmentsFromList = Visibility.Visible;
                }
                else
                {
                    allowUserRemoveAttachmentsFromList = Visibility.Collapsed;
                }
                StackPanelAllSignaturesVerification.Visibility = Visibility.Hidden;
            }
            // Rebuilding recreates every row so it picks up the visibility values set above.
            if (_mapNamesToAttachments.Values.Count > 0)
            {
                updateAttachmentsWithControls();
            }
        }

        /// <summary>
        /// With loadDataFromDisk, attachment.Path is compressed into the temp folder and the
        /// compressed bytes become Data and Length, so the limit counts compressed size. Returns
        /// false only when the limit is exceeded, with the message already shown; other errors,
        /// such as an invalid name from getTempFilePath or file errors, propagate.
        /// </summary>
        private bool addAttachment(Attachment attachment, bool loadDataFromDisk)
        {
            bool result = true;
            if (loadDataFromDisk)
            {
                // 1. Загружаем объект FileInfo для существующего файла (в виде Attachment).
                FileInfo fileInfoExisting = new FileInfo(attachment.Path);

                // 2. Формируем путь к временному файлу.
                string fileNameTemp = getTempFilePath(attachment.Name);

                // 3. Сжимаем существующий файл во временный файл и получаем результат.
                string compressInfoRes = "";
                // The compressed file is opened at the path reported through compressInfoRes, not
                // at fileNameTemp.
                CommonFunctions.CompressFile(fileInfoExisting, fileNameTemp, out compressInfoRes);
                using (FileStream fileStreamTemp = new FileStream(compressInfoRes, FileMode.Open))
                {
                    // Convert.ToInt32 throws OverflowException for files above int.MaxValue bytes.
                    int lengthOfBytesArray = Convert.ToInt32(fileStreamTemp.Length);
                    attachment.Data = new byte[lengthOfBytesArray];
                    fileStreamTemp.Read(attachment.Data, 0, lengthOfBytesArray);
                    attachment.Length = fileStreamTemp.Length;
                }
                File.Delete(compressInfoRes); // Удаляем файл.
            }
            try
            {
                // The setter throws before Add, so a rejected attachment leaves the map and total
                // unchanged.
                _LengthInBytes += attachment.Length;
                // The row label uses the same megabyte.kilobyte form as the total.
                _mapNamesToAttachments.Add(new AttachmentInList(attachment.Name, String.Format("{0}.{1} Мб", attachment.Length / 1048576, attachment.Length % 1048576 / 1024), 
                    allowUserRemoveAttachmentsFromList, allowUserDownloadAttachmentsFromList), 
                    attachment);
            }
            catch (ArgumentOutOfRangeException e)
            {
                CommonFunctions.ShowMessageToUser(e.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Keeps only the file-name part of attachmentName and requires the full path to lie
        /// directly in the application temp folder, otherwise throws ArgumentException. For
        /// example, null becomes the temp folder itself, whose parent differs, so it throws; ".."
        /// resolves above the folder and throws too.
        /// </summary>
        private static string getTempFilePath(string attachmentName)
        {
            string tempDirectory = Path.GetFullPath(CommonFunctions.GetPathToApplicationTempDirectory()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string filePath = Path.GetFullPath(Path.Combine(tempDirectory, Path.GetFileName(attachmentName ?? String.Empty)));
            string fileDirectory = (Path.GetDirectoryName(filePath) ?? String.Empty).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (!String.Equals(fileDirectory, tempDirectory, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(String.Format("Недопустимое имя вложения: '{0}'.", attachmentName));
            }
            return filePath;
        }

        /// <summary>
        /// Removing alone would leave the total unchanged, so the rebuild recomputes it.
        /// </summary>
        private void removeAttachment(AttachmentInList key)
        {
            _mapNamesToAttachments.Remove(key);
            updateAttachmentsWithControls();
        }

        /// <summary>
        /// Rebuilds every row from the current values: clears the map, resets the total to 0 and
        /// re-adds each attachment without disk access. The grid source is set to null first so the
        /// grid re-reads the keys when the same collection is assigned back.
        /// </summary>
        private void updateAttachmentsWithControls()
        {
            DataGridAttachments.ItemsSource = null;
            List<Attachment> listOfAttachments = new List<Attachment>(_mapNamesToAttachments.Values);
            _mapNamesToAttachments.Clear();
            _LengthInBytes = 0;
            foreach (Attachment attachment in listOfAttachments)
            {
                addAttachment(attachment, false);
            }
            DataGridAttachments.ItemsSource = _mapNamesToAttachments.Keys;
        }

        private void RemoveAttachmentButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must carry the row's AttachmentInList key; the cast yields null
            // otherwise.
            removeAttachment((sender as Button).Tag as AttachmentInList);
            MessageToEdit.Attachments = new List<Attachment>(_mapNamesToAttachments.Values);
        }

        /// <summary>
        /// Data is stored compressed, so it is written to a temp file and decompressed into the
        /// path the user chose, then the temp file is deleted.
        /// </summary>
        private void DownloadAttachmentButton_Click(object sender, RoutedEventArgs e)
        {
            Attachment attachment = _mapNamesToAttachments[(sender as Button).Tag as AttachmentInList];
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = CommonFunctions.GetPathToApplicationDirectory();
            saveFileDialog.FileName = attachment.Name;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = Path.GetExtension(attachment.Name);
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = "Сохранить как";
            bool? result = saveFileDialog.ShowDialog();
            if (result == true)
            {
                string fileNameTemp = getTempFilePath(attachment.Name);
                using (FileStream fileStream = File.Create(fileNameTemp))
                {
                    fileStream.Write(attachment.Data, 0, attachment.Data.Length);
                }
                CommonFunctions.DecompressFile(new FileInfo(fileNameTemp), saveFileDialog.FileName);
                File.Delete(fileNameTemp);
            }
        }

        /// <summary>
        /// SafeFileNames supplies the display name and FileNames the full path of each chosen file.
        /// </summary>
        private void AddAttachmentButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.CheckPathExists = true;
            bool? result = openFileDialog.ShowDialog();
            if (result == true)
            {
                bool isOK = false;
                for (int i = 0; i < openFileDialog.FileNames.GetLength(0); i++)
                {
                    // isOK is OR-combined, so it stays true after the first success; the loop
                    // stops early only when the first file is rejected, and later rejections are
                    // shown by addAttachment and skipped.
                    isOK |= addAttachment(new Attachment(openFileDialog.SafeFileNames[i], openFileDialog.FileNames[i]), true);
                    if (!isOK)
                    {
                        break;
                    }
                }

                // The grid and MessageToEdit.Attachments are refreshed only if some file was
                // added.
                if (isOK)
                {
                    DataGridAttachments.ItemsSource = null;
                    DataGridAttachments.ItemsSource = _mapNamesToAttachments.Keys;
                    MessageToEdit.Attachments = new List<Attachment>(_mapNamesToAttachments.Values);
                }
            }
        }

        /// <summary>
        /// Verifies each signature i against the message bytes for index i, the same index
        /// SignButton_Click used when creating it. A thrown verification counts as invalid. Each
        /// row's VerificationResult becomes "True" or "False", and the overall result is true only
        /// if all pass, so an empty list gives true.
        /// </summary>
        private void checkSignatures()
        {
            bool allSignaturesVerificationResult = true;
            for (int i = 0; i < _mapNamesToSignatures.Keys.Count; i++)
            {
                bool isValid = false;
                try
                {
                    isValid = Velvotra.Cryptography.Providers.CryptoProProvider.VerifyDetachedMessageSignature(MessageToEdit.ToBytesArray(i), _mapNamesToSignatures[_mapNamesToSignatures.Keys.ElementAt(i)].BytesArray);
                }
                catch
                {
                    allSignaturesVerificationResult = false;
                }
                _mapNamesToSignatures.Keys.ElementAt(i).VerificationResult = isValid.ToString();
                allSignaturesVerificationResult &= isValid;
            }

            // Посчитать общий результат проверки и забиндить его:
            AllSignaturesVerificationResult.AllSignaturesVerificationResult = allSignaturesVerificationResult;
            // Re-setting DataContext makes the panel pick up the updated result.
            this.StackPanelAllSignaturesVerification.DataContext = this.AllSignaturesVerificationResult;
        }

        /// <summary>
        /// Re-assigning the source refreshes the grid; verification then runs on every refresh.
        /// </summary>
        private void updateListOfSignaturesOnWindow()
        {
            DataGridSignatures.ItemsSource = null;
            DataGridSignatures.ItemsSource = _mapNamesToSignatures.Keys;
            checkSignatures();
        }

        /// <summary>
        /// Keeps the dictionary and MessageToEdit.Signatures in step so positions match for
        /// verification.
        /// </summary>
        private void addSignature(Signature signature)
        {
            _mapNamesToSignatures.Add(new SignatureInList(signature.NameOfSubscriber, signature.DateTimeOfSubscription.ToString(), "true"), signature);
            MessageToEdit.Signatures.Add(signature);
            updateListOfSignaturesOnWindow();
        }

        /// <summary>
        /// Needs at least one signature, since ElementAt(-1) throws on an empty map; the remove
        /// buttons are enabled only while signatures exist.
        /// </summary>
        private void removeLastSignature()
        {
            SignatureInList key = _mapNamesToSignatures.Keys.ElementAt(_mapNamesToSignatures.Count - 1);
            _mapNamesToSignatures.Remove(key);
            MessageToEdit.Signatures.RemoveAt(MessageToEdit.Signatures.Count - 1);
            updateListOfSignaturesOnWindow();
        }

        private void removeAllSignatures()
        {
            _mapNamesToSignatures.Clear();
            MessageToEdit.Signatures.Clear();
            updateListOfSignaturesOnWindow();
        }

        /// <summary>
        /// Signs with a user-chosen container: the certificate must pass the validity-period check,
        /// then each attachment is decompressed to a temp "_d" file and its raw bytes get a
        /// detached signature added to its SignatureDocList. The message is then signed over
        /// ToBytesArray(current signature count) and recorded with SignOrder equal to that count.
        /// Failures inside the try are shown to the user; controls are refreshed afterwards,
        /// locking fields once a signature exists.
        /// </summary>
        private void SignButton_Click(object sender, RoutedEventArgs e)
        {
            // 1. Показать окно выбора контейнера. Получить название провайдера (контейнера) или сообщить об отсутствии выбора.
            string providerName = Velvotra.Cryptography.Providers.CryptoProProvider.ShowSelectContainerDialog();
            // A null provider name means the dialog was closed without a choice, and nothing
            // happens.
            if (providerName != null)
            {
                // 2. Дальше подписываем, если юзер выбрал какой провайдер с контейнером:
                using (Velvotra.Cryptography.Providers.CryptoProProvider cryptoProProvider = new Velvotra.Cryptography.Providers.CryptoProProvider(providerName, false))
                {
                    // Returns before signing anything when the check fails.
                    if (!Velvotra.Common.ServerProxyCommon.Instance.SatisfyCertificateTimeAction(cryptoProProvider.GetProviderCertificate().NotBefore, cryptoProProvider.GetProviderCertificate().NotAfter))
                    {
                        MessageBox.Show("Время действия сертификата уже кончилось, или ещё не наступило.", "Подписание", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    try
                    {
                        Velvotra.Common.ServerProxyCommon.Instance.AddNonTrustCertificate(cryptoProProvider.GetProviderCertificate().RawData);
                        // 2.1 Подписываем документы:
                        foreach (Attachment attachment in MessageToEdit.Attachments)
                        {
                            // Сохраняем файл во временную папку.
                            string fileNameTemp = getTempFilePath(attachment.Name);
                            using (FileStream fileStream = File.Create(fileNameTemp))
                            {
                                fileStream.Write(attachment.Data, 0, attachment.Data.Length);
                            }
                            // РАЗВОРАЧИВАЕМ ФАЙЛ, КОТОРЫЙ ДО ЭТОГО ЗАЖИМАЛИ.
                            // И После этого - подписываем документ.
                            CommonFunctions.DecompressFile(new FileInfo(fileNameTemp), fileNameTemp + "_d");
                            File.Delete(fileNameTemp);
                            // получить его содержимое как поток байтов:
                            byte[] receivedDocumentBytes = File.ReadAllBytes(fileNameTemp + "_d");
                            File.Delete(fileNameTemp + "_d");
                            SignatureDoc signatureDoc = new SignatureDoc();
                            signatureDoc.DateSign = DateTime.Now;
                            signatureDoc.CertSerial = cryptoProProvider.GetProviderCertificate().SerialNumber;
                            // Attachments are signed over their decompressed contents, while the
                            // stored Data stays compressed.
                            signatureDoc.DataSign = Velvotra.Cryptography.Providers.CryptoProProvider.CreateDetachedMessageSignature(receivedDocumentBytes, cryptoProProvider.GetProviderCertificate());
                            attachment.SignatureDocList.Add(signatureDoc);
                        }
                        // 2.2 Подписываем письмо
                        byte[] receivedBytes = Velvotra.Cryptography.Providers.CryptoProProvider.CreateDetachedMessageSignature(MessageToEdit.ToBytesArray(MessageToEdit.Signatures.Count), cryptoProProvider.GetProviderCertificate());
                        X509Certificate2 certFromCryptoPro = cryptoProProvider.GetProviderCertificate();
                        Signature signature = new Signature()
                        {
                            NameOfSubscriber = certFromCryptoPro.GetNameInfo(X509NameType.SimpleName, false),
                            DateTimeOfSubscription = DateTime.Now,
                            BytesArray = receivedBytes,
                            SignOrder = _mapNamesToSignatures.Keys.Count
                        };
                        addSignature(signature);
                        updateListOfSignaturesOnWindow();
                    }
                    catch (Exception exception)
                    {
                        CommonFunctions.ShowMessageToUser(String.Format("Ошибка при подписывании.\n\n{0}", exception.Message));
                    }
                    UpdateControlsAvailability();
                }
            }
        }

        private void RemoveLastSignatureButton_Click(object sender, RoutedEventArgs e)
        {
            removeLastSignature();
            UpdateControlsAvailability();
        }

        private void RemoveAllSignaturesButton_Click(object sender, RoutedEventArgs e)
        {
            removeAllSignatures();
            UpdateControlsAvailability();
        }

        /// <summary>
        /// For each chosen contact, the part of its email before the first '@' goes into ToIDs and
        /// its name into ToNamesList, then the displayed recipient text is refreshed.
        /// </summary>
        private void ToButton_Click(object sender, RoutedEventArgs e)
        {
            AddressBookWindow addressBookWindow = new AddressBookWindow(_addressBook);
            bool? result = addressBookWindow.ShowDialog();
            if (result == true && addressBookWindow.SelectedContacts != null)
            {
                foreach (Contact selectedContact in addressBookWindow.SelectedContacts)
                {
                    MessageToEdit.ToIDs.Add(selectedContact.Email.Split('@')[0]);
                    MessageToEdit.ToNamesList.Add(selectedContact.Name);
                }
                MessageToEdit.UpdateToNamesOnForm();
            }
        }

        /// <summary>
        /// Answering is allowed only if the message permits it for the current user's login.
        /// </summary>
        private void AnswerButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageToEdit.CanBeAnswered(_commonData.DatabaseAdapter.UserLogin))
            {
                _commonData.AnswerMessage(MessageToEdit);
                return;
            }
            CommonFunctions.ShowMessageToUser("Ответить на данное сообщение невозможно");
        }

        private void ForwardButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageToEdit.CanBeForwarded(_commonData.DatabaseAdapter.UserLogin))
            {
                _commonData.ForwardMessage(MessageToEdit, false);
                return;
            }
            CommonFunctions.ShowMessageToUser("Пересылка данного сообщения невозможна");    
        }

        /// <summary>
        /// Same check as ForwardButton_Click, but true is passed so the forward keeps the
        /// signatures.
        /// </summary>
        private void ForwardWithSubsciptionsButton_Click(object sender, RoutedEventArgs e)
        {
            if (MessageToEdit.CanBeForwarded(_commonData.DatabaseAdapter.UserLogin))
            {
                _commonData.ForwardMessage(MessageToEdit, true);
                return;
            }
            CommonFunctions.ShowMessageToUser("Пересылка данного сообщения невозможна"); 
        }

        /// <summary>
        /// The message is stamped and handed over only if IsMessageReadyToBeSend accepts it;
        /// otherwise its explanation is shown. Setting ShouldBeSend first makes Window_Closing skip
        /// the save prompt.
        /// </summary>
        private void SendButton_Click(object sender, RoutedEventArgs e)
        {
            string messageText = "";
            if (CommonFunctions.IsMessageReadyToBeSend(MessageToEdit, out messageText))
            {
                ShouldBeSend = true;
                TitleTextBox.Focus();
                ToTextBox.Focus();
                MessageToEdit.Attachments = new List<Attachment>(_mapNamesToAttachments.Values);
                MessageToEdit.Signatures = new List<Signature>(_mapNamesToSignatures.Values);
                MessageToEdit.Date = CommonFunctions.GetCurrentDateAndTime();
                if (MessageEditedEvent != null)
                {
                    MessageEditedEvent(MessageToEdit, _messageOriginal, _messageOriginalCopy, ShouldBeSend, _messagesFolderID);
                }
                Close();
            }
            else
            {
                CommonFunctions.ShowMessageToUser(messageText); 
            }
        }

        /// <summary>
        /// ToTextBox works as a list of ';'-separated addresses that cannot be typed into. Delete
        /// and Backspace remove the whole selected address through MessageToEdit, Right jumps past
        /// the next ';', Left moves before the current block, and other keys except Ctrl, Shift,
        /// Home and End are swallowed.
        /// </summary>
        private void ToTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                selectBlockInToAddresses();
                if (_isEditingAvailable)
                {
                    if (_indexOfSelectedAddress >= 0)
                    {
                        MessageToEdit.RemoveToAddress(_indexOfSelectedAddress);
                    }
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                // For "a;b" with the block starting at 0, index 1 is ';', so the caret goes to 2
                // and "b" gets selected.
                int tempIndexStart = _selectionIndexStart;
                while (tempIndexStart < ToTextBox.Text.Length)
                {
                    ++tempIndexStart;
                    if (tempIndexStart < ToTextBox.Text.Length && ToTextBox.Text[tempIndexStart] == ';')
                    {
                        ++tempIndexStart;
                        break;
                    }
                }
                ToTextBox.CaretIndex = tempIndexStart;
                selectBlockInToAddresses();
            }
            else if (e.Key == Key.Left)
            {
                if (_selectionIndexStart > 0)
                {
                    // The caret move raises SelectionChanged, which selects the block containing
                    // the new position.
                    ToTextBox.CaretIndex = _selectionIndexStart - 1;
                }
            }
            else
            {
                if (e.Key != Key.LeftCtrl && e.Key != Key.LeftShift && e.Key != Key.RightCtrl && e.Key != Key.RightShift && e.Key != Key.End && e.Key != Key.Home)
                {
                    e.Handled = true;   
                }
            }
        }

        /// <summary>
        /// The flag is cleared while selectBlockInToAddresses calls Select, which raises this event
        /// again.
        /// </summary>
        private void ToTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_allowHandleChangeOfSelection)
            {
                selectBlockInToAddresses();
            }
        }

        /// <summary>
        /// Expands the caret to the whole address around it and records its position. A caret at
        /// the end or on a ';' steps back one character so the preceding address is chosen. For
        /// "ab;cd" with the caret at 1: no ';' lies in indexes 1 down to 1, so the index is 0; the
        /// start stays at 0, the end scan stops at the ';' at 2, and the length becomes 2 - (0 - 1)
        /// = 3, selecting "ab;". An empty box leaves the index at -1, so deleting does nothing.
        /// </summary>
        private void selectBlockInToAddresses()
        {
            _indexOfSelectedAddress = -1;
            if (ToTextBox.Text.Length > 0)
            {
                _indexOfSelectedAddress = 0;
                _selectionIndexStart = ToTextBox.CaretIndex;
                if (_selectionIndexStart == ToTextBox.Text.Length)
                {
                    --_selectionIndexStart;
                }
                if (ToTextBox.Text[_selectionIndexStart] == ';')
                {
                    --_selectionIndexStart;
                }
                // Counts separators from the adjusted caret down to index 1 to get the address's
                // position.
                for (int i = _selectionIndexStart; i > 0; i--)
                {
                    if (ToTextBox.Text[i] == ';')
                    {
                        _indexOfSelectedAddress++;
                    }
                } 
                _selectionLength = _selectionIndexStart;
                while (_selectionIndexStart > 0 && ToTextBox.Text[_selectionIndexStart] != ';')
                {
                    --_selectionIndexStart;
                }
                if (ToTextBox.Text[_selectionIndexStart] == ';')
                {
                    ++_selectionIndexStart;
                }
                while (_selectionLength < ToTextBox.Text.Length && ToTextBox.Text[_selectionLength] != ';')
                {
                    ++_selectionLength;
                }
                // Length is end minus start plus one, so the selection also covers the ';' that
                // ends the block.
                _selectionLength -= (_selectionIndexStart - 1);
                _allowHandleChangeOfSelection = false;
                ToTextBox.Select(_selectionIndexStart, _selectionLength);
                _allowHandleChangeOfSelection = true;
            }
        }
    }
}
