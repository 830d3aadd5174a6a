/*
 * Shows one mail message in a WPF user control: a new Message built from the argument is bound to
 * the display grid, its attachments become rows of an attachment grid, and its signatures become
 * rows of a signature grid. Each signature is checked against the message bytes, and the combined
 * result is bound to a summary panel. The To box works as a list of ';'-separated addresses. Its
 * key and selection handlers stop typing and always select a whole address. A download button
 * writes an attachment's stored bytes to a temp file and decompresses them to a path the user
 * picks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Message = Velvotra.Messages.Entities.MailObjects.Message;
using Microsoft.Win32;
using System.IO;
using Velvotra.Messages.Entities.MailObjects;
using Velvotra.Mail.CommonData;
using Velvotra.Mail.Objects;
using Velvotra.Cryptography.Providers;
using Velvotra.Cryptography;
using System.Linq;

namespace Velvotra.Mail.Controls
{
    /// <summary>
    /// Логика взаимодействия для UC_Message.xaml
    /// </summary>
    public partial class UC_Message : UserControl
    {
        /// <summary>
        /// Message shown by the control; the display grid binds to it, and signature checks read
        /// its bytes.
        /// </summary>
        private Message _message;
        private Boolean _isEditingAvailable;
        /// <summary>
        /// Start and length of the address block last selected in ToTextBox; the key handler reads
        /// the start to find the neighbouring block.
        /// </summary>
        int _selectionIndexStart;
        int _selectionLength;
        /// <summary>
        /// Cleared while the code calls Select itself, so the SelectionChanged that call raises
        /// does not re-enter the block selection.
        /// </summary>
        private Boolean _allowHandleChangeOfSelection = true;
        /// <summary>
        /// Zero-based number of the selected address, counted from ';' before the caret; -1 while
        /// the box is empty.
        /// </summary>
        int _indexOfSelectedAddress = -1;
        long _lengthInBytes;
        /// <summary>
        /// Setting the total also rewrites the size label. For example, 5767168 bytes gives 5 whole
        /// MiB and a 524288-byte remainder, which is 512 KiB, so the label reads "5.512 Мб (Max 100
        /// Мб)". The part after the dot is KiB, not a decimal fraction.
        /// </summary>
        long _LengthInBytes
        {
            get
            {
                return _lengthInBytes;
            }

            set
            {
                _lengthInBytes = value;
                LabelAttachmentsMaxSize.Content = string.Format("{0}.{1} Мб (Max {2} Мб)",
                     _lengthInBytes / 1024 / 1024,
                     (_lengthInBytes % (1024 * 1024)) / 1024,
                     _availableLengthInBytes / 1024 / 1024);
            }
        }
        /// <summary>
        /// Keys are the attachment grid's rows; a row's download button carries its key in Tag to
        /// look up the attachment.
        /// </summary>
        private Dictionary<AttachmentInList, Attachment> _mapNamesToAttachments = new Dictionary<AttachmentInList, Attachment>();
        private Dictionary<SignatureInList, Signature> _mapNamesToSignatures = new Dictionary<SignatureInList, Signature>();


        private Int64 _availableLengthInBytes = 104857600;        // 100 Мб

        #region Сигнатуры

        /// <summary>
        /// Starts false and is overwritten by every signature check; it becomes the summary panel's
        /// DataContext.
        /// </summary>
        private AllSignaturesVerification AllSignaturesVerificationResult = new AllSignaturesVerification() { AllSignaturesVerificationResult = false};

        #endregion //Сигнатуры




        public UC_Message(Message message)
        {
            InitializeComponent();

            //сообщение
            _message = new Message(message);
            GridDisplayMessage.DataContext = _message;

            ToTextBox.ContextMenu = null;

            //информация о вложениях
            _mapNamesToAttachments = new Dictionary<AttachmentInList, Attachment>();
            foreach (Attachment item in _message.Attachments)
            {
                try
                {
                    // Passing false keeps the Data and Length already stored in the message, so no
                    // file is read or compressed here.
                    this.addAttachment(item, false);
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    CommonFunctions.ShowMessageToUser(ex.Message);
                }
            }

            //Сигнатуры
            _mapNamesToSignatures = new Dictionary<SignatureInList, Signature>();
            foreach (Signature signature in _message.Signatures)
            {
                // The "true" shown here is replaced with the real outcome when
                // updateListOfSignaturesOnWindow runs the check below.
                SignatureInList sec = new SignatureInList(signature.NameOfSubscriber, signature.DateTimeOfSubscription.ToString(), "true");
                _mapNamesToSignatures.Add(sec, signature);
            }

            // The grid is bound to the live key collection of the map.
            this.DataGridAttachments.ItemsSource = _mapNamesToAttachments.Keys;

            this.updateListOfSignaturesOnWindow();

            // With no signatures the check still reports true, so the panel is hidden to avoid
            // showing that result.
            if (_mapNamesToSignatures.Count > 0)
            {
                StackPanelAllSignaturesVerification.Visibility = Visibility.Visible;
            }
            else
            {
                StackPanelAllSignaturesVerification.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Selects the whole address under the caret. For "a@x;b@y" with the caret at 1, the back
        /// scan stops at 0, the forward scan stops at the ';' at 3, and the length is 3-(0-1)=4,
        /// which selects "a@x;".
        /// </summary>
        private void selectBlockInToAddresses()
        {
            _indexOfSelectedAddress = -1;
            if (ToTextBox.Text.Length > 0)
            {
                _indexOfSelectedAddress = 0;
                _selectionIndexStart = ToTextBox.CaretIndex;
                // A caret after the last character is moved onto it, so indexing the text stays in
                // range.
                if (_selectionIndexStart == ToTextBox.Text.Length)
                {
                    _selectionIndexStart--;
                }

                // A caret on a separator is treated as belonging to the address before it.
                if (ToTextBox.Text[_selectionIndexStart] == ';')
                {
                    _selectionIndexStart--;
                }

                for (int i = _selectionIndexStart; i > 0; i--)
                {
                    if (ToTextBox.Text[i] == ';')
                    {
                        _indexOfSelectedAddress++;
                    }
                }
                // Holds the caret position for now; the forward scan below turns it into the
                // block's end index.
                _selectionLength = _selectionIndexStart;
                while (_selectionIndexStart > 0 &&
                    ToTextBox.Text[_selectionIndexStart] != ';')
                {
                    _selectionIndexStart--;
                }
                if (ToTextBox.Text[_selectionIndexStart] == ';')
                {
                    _selectionIndexStart++;
                }



                while (_selectionLength < ToTextBox.Text.Length &&
                    ToTextBox.Text[_selectionLength] != ';')
                {
                    _selectionLength++;
                }
                // Converts the end index into a length that counts both ends.
                _selectionLength -= _selectionIndexStart - 1;
                _allowHandleChangeOfSelection = false;
                ToTextBox.Select(_selectionIndexStart, _selectionLength);
                _allowHandleChangeOfSelection = true;
            }
        }

        private void ToTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Deletions never reach the text; the key only reselects the current address.
            if (e.Key == Key.Delete ||
                e.Key == Key.Back)
            {
                this.selectBlockInToAddresses();
                e.Handled = true;
                return;
            }
            // Moving the caret before the block start raises SelectionChanged, which selects the
            // previous address.
            if (e.Key == Key.Left)
            {
                if (_selectionIndexStart > 0)
                {
                    ToTextBox.CaretIndex = _selectionIndexStart - 1;
                }
                return;
            }
            if (e.Key == Key.Right)
            {
                // Scans from the block start to just past the next ';', or to the end of the text,
                // and selects the address found there.
                int index = _selectionIndexStart;
                while (index < ToTextBox.Text.Length)
                {
                    index++;
                    if (index < ToTextBox.Text.Length && ToTextBox.Text[index] == ';')
                    {
                        index++;
                        break;
                    }
                }
                ToTextBox.CaretIndex = index;
                this.selectBlockInToAddresses();
                return;
            }
            // Every other key is swallowed, so the box cannot be typed into, but modifiers, Home
            // and End still work.
            if (e.Key != Key.LeftCtrl &&
                e.Key != Key.LeftShift &&
                e.Key != Key.RightCtrl &&
                e.Key != Key.RightShift &&
                e.Key != Key.End &&
                e.Key != Key.Home)
            {
                e.Handled = true;
            }
        }

        private void ToTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (_allowHandleChangeOfSelection)
            {
                this.selectBlockInToAddresses();
            }
        }

        private void DownloadAttachmentButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag must hold an AttachmentInList key of the map; any other value makes
            // the lookup throw.
            Attachment attachment = _mapNamesToAttachments[(sender as Button).Tag as AttachmentInList];

            Microsoft.Win32.SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = CommonFunctions.GetPathToApplicationDirectory();
            saveFileDialog.FileName = attachment.Name;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = Path.GetExtension(attachment.Name);
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.Title = "Сохранить как";

            if (saveFileDialog.ShowDialog() == true)
            {
                // The stored bytes are the compressed form made in addAttachment; they are written
                // out first so that DecompressFile can read them from a file.
                String tempFilePath = Path.Combine(CommonFunctions.GetPathToApplicationTempDirectory(), Path.GetFileName(attachment.Name));
                using (FileStream fileStream = File.Create(tempFilePath))
                {
                    fileStream.Write(attachment.Data, 0, attachment.Data.Length);
                }
                CommonFunctions.DecompressFile(new FileInfo(tempFilePath), saveFileDialog.FileName);
                File.Delete(tempFilePath);
            }
        }

        //Добавить новое вложение
        private Boolean addAttachment(Attachment attachment, Boolean loadDataFromDisk)
        {
            Boolean result = true;

            // When loading from disk, Data and Length take the compressed file's bytes and size,
            // not the original file's.
            if (loadDataFromDisk)
            {
                FileInfo fileInfo = new FileInfo(attachment.Path);
                String zippedTempPath = Path.Combine(CommonFunctions.GetPathToApplicationTempDirectory(), attachment.Name);
                String resultFilePath;
                CommonFunctions.CompressFile(fileInfo, zippedTempPath, out resultFilePath);
                using (FileStream fileStream = new FileStream(resultFilePath, FileMode.Open))
                {
                    // Convert.ToInt32 throws OverflowException for a stream longer than
                    // Int32.MaxValue bytes.
                    Int32 size = System.Convert.ToInt32(fileStream.Length);
                    attachment.Data = new byte[size];
                    fileStream.Read(attachment.Data, 0, size);
                    attachment.Length = fileStream.Length;
                }
                File.Delete(resultFilePath);
            }

            try
            {
                // Adds to the running total through the property, so the size label refreshes at
                // the same time.
                _LengthInBytes += attachment.Length;
                _mapNamesToAttachments.Add(new AttachmentInList(attachment.Name,
                    String.Format("{0}.{1} Мб", attachment.Length / (1024 * 1024), (attachment.Length % (1024 * 1024)) / 1024), Visibility.Hidden, Visibility.Visible), attachment);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // The failure is reported to the user and shown by returning false instead of
                // throwing.
                CommonFunctions.ShowMessageToUser(ex.Message);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Обновление списка подписей на окне
        /// </summary>
        private void updateListOfSignaturesOnWindow()
        {
            // Setting null first makes the grid rebind to the same key collection, because
            // Dictionary key collections send no change notifications.
            DataGridSignatures.ItemsSource = null;
            DataGridSignatures.ItemsSource = _mapNamesToSignatures.Keys;

            this.checkSignatures();
        }

        /// <summary>
        /// Проверка подписей на истинность
        /// </summary>
        private void checkSignatures()
        {
            Boolean result = true;

            // The i-th key in enumeration order is checked against the message bytes that
            // ToBytesArray(i) returns.
            for(int i = 0; i < _mapNamesToSignatures.Keys.Count; i++)
            {
                Boolean resultshort = false;
                try
                {
                    resultshort = CryptoProProvider.VerifyDetachedMessageSignature(_message.ToBytesArray(i),
                    _mapNamesToSignatures[_mapNamesToSignatures.Keys.ElementAt(i)].BytesArray);
                }
                catch {
                    // A failed verification call counts as a failed signature; resultshort stays
                    // false.
                    result = false;
                }
                if (!resultshort)
                {
                    result = false;
                }
                // Stores Boolean.ToString, "True" or "False", in the row's VerificationResult.
                _mapNamesToSignatures.Keys.ElementAt(i).VerificationResult = resultshort.ToString();
            }

            // True only when every signature verified; with zero signatures it stays true.
            AllSignaturesVerificationResult.AllSignaturesVerificationResult = result;

            // The same object is assigned again on each check, so the panel binds to the latest
            // result.
            StackPanelAllSignaturesVerification.DataContext = AllSignaturesVerificationResult;


        }


    }
}
