/*
 * Holds static helpers shared by the mail windows: opening the confirmation, message and contact
 * editor windows, diffing attachment and signature lists by ID, GZip compressing and decompressing
 * files, locating the program folder and its temp subfolder, and finding groups or folders by ID.
 * Contacts are turned into a "Name <email>;" string by GetStringWithContacts and parsed back by
 * GetListOfContacts, which uses getEmail to take the address out of angle brackets. CompressFile
 * and DecompressFile both move their data through CopyStream.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using Velvotra.Messages;
using Velvotra.Messages.Entities.MailObjects;
using Velvotra.Mail.Windows;
using System.Windows.Forms.Integration;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Compression;

namespace Velvotra.Mail.CommonData
{
    public static class CommonFunctions
    {
        #region Functions

        public static bool? ConfirmUsingWindow()
        {
            return ConfirmUsingWindow("", "");
        }

        /// <summary>
        /// ShowDialog blocks until the user closes the window, so the result is true, false or null
        /// (closed without a choice); the window is then closed before returning.
        /// </summary>
        public static bool? ConfirmUsingWindow(string title, string text)
        {
            ConfirmationWindow window = new ConfirmationWindow(title,text);
            bool? confirmed = window.ShowDialog();
            window.Close();
            return confirmed;
        }

        /// <summary>
        /// Returns as soon as the window is shown, because Show is modeless; the edited result
        /// reaches the caller only through messageEditedDelegate, which is subscribed before Show
        /// so no MessageEditedEvent raised after Show is missed.
        /// </summary>
        public static void EditMessage(Message messageToEdit, Message messageOriginal, Message messageOriginalCopy, bool allowEdit,
                                         AddressBook addressBook, CommonData commonData, MessageEditingWindow.MessageEditedDelegate messageEditedDelegate, bool allowSend,
                                         bool allowAnswer, bool allowForward, long messagesFolderID)
        {
            MessageEditingWindow messageEditingWindow = new MessageEditingWindow(messageToEdit, messageOriginal, messageOriginalCopy, allowEdit, addressBook,
                                                                                commonData, allowSend, allowAnswer, allowForward,messagesFolderID);
            // Lets a WPF window opened from a Windows Forms host receive keyboard input while it
            // stays modeless.
            ElementHost.EnableModelessKeyboardInterop(messageEditingWindow);
            messageEditingWindow.MessageEditedEvent += messageEditedDelegate;
            messageEditingWindow.Show();
        }

        /// <summary>
        /// The passed contact changes only through CopyFrom, and only when the dialog returns true;
        /// on false or null it stays untouched and the method returns false.
        /// </summary>
        public static bool EditContact(Velvotra.Messages.Entities.MailObjects.Contact contact, bool allowEdit)
        {
            bool isChanged = false;
            ContactEditorWindow contactEditorWindow = new ContactEditorWindow(contact, allowEdit);
            var dialogResult = contactEditorWindow.ShowDialog();
            if (dialogResult == true)
            {
                isChanged = true;
                contact.CopyFrom(contactEditorWindow.Contact);
            }
            contactEditorWindow.Close();
            return isChanged;
        }

        /// <summary>
        /// Matches old against new by ID; each match removes one entry from the new list, so
        /// duplicate IDs pair one to one. Example: old IDs {1,2,3}, new {2,4}: 1 has no match and
        /// is marked for deletion, 2 removes new[0] leaving {4}, 3 is marked for deletion; the
        /// result is delete {1,3}, add {4}, both in input order.
        /// </summary>
        public static void CompareListsOfAttachments(IEnumerable<Attachment> oldAttachments, IEnumerable<Attachment> newAttachments,
                                                      out IEnumerable<Attachment> attachmentsToDelete, out IEnumerable<Attachment> attachmentsToAdd)
        {
            List<Attachment> oldAttachmentsList = new List<Attachment>(oldAttachments);
            List<Attachment> newAttachmentsList = new List<Attachment>(newAttachments);

            List<Attachment> probablyAttachmentsToAdd = new List<Attachment>();
            List<Attachment> probablyAttachmentsToDelete = new List<Attachment>();

            for (var i = 0; i < oldAttachmentsList.Count; i++)
            {
                bool hasAttachmentWithSameId = false;
                for (int j = 0; j < newAttachmentsList.Count; j++)
                {
                    if (oldAttachmentsList[i].ID == newAttachmentsList[j].ID)
                    {
                        newAttachmentsList.RemoveAt(j);
                        hasAttachmentWithSameId = true;
                        break;
                    }
                }
                if (!hasAttachmentWithSameId)
                {
                    probablyAttachmentsToDelete.Add(oldAttachmentsList[i]);
                }
            }
            // Whatever is left in the new list had no old entry with the same ID, so it is what
            // must be added.
            attachmentsToAdd = new List<Attachment>(newAttachmentsList);
            attachmentsToDelete = new List<Attachment>(probablyAttachmentsToDelete);
        }

        /// <summary>
        /// Same ID matching as CompareListsOfAttachments, applied to signatures: old entries with
        /// no ID in the new list are to be deleted, and new entries left unmatched are to be added.
        /// </summary>
        public static void CompareListsOfSignatures(IEnumerable<Signature> oldSignatures, IEnumerable<Signature> newSignatures,
                                                      out IEnumerable<Signature> signaturesToDelete, out IEnumerable<Signature> signaturesToAdd)
        {
            List<Signature> oldSignaturesList = new List<Signature>(oldSignatures);
            List<Signature> newSignaturesList = new List<Signature>(newSignatures);

            List<Signature> probablySignaturesToAdd = new List<Signature>();
            List<Signature> probablySignaturesToDelete = new List<Signature>();

            for (var i = 0; i < oldSignaturesList.Count; i++)
            {
                bool hasAttachmentWithSameId = false;
                for (int j = 0; j < newSignaturesList.Count; j++)
                {
                    if (oldSignaturesList[i].ID == newSignaturesList[j].ID)
                    {
                        newSignaturesList.RemoveAt(j);
                        hasAttachmentWithSameId = true;
                        break;
                    }
                }
                if (!hasAttachmentWithSameId)
                {
                    probablySignaturesToDelete.Add(oldSignaturesList[i]);
                }
            }
            signaturesToAdd = new List<Signature>(newSignaturesList);
            signaturesToDelete = new List<Signature>(probablySignaturesToDelete);
        }

        public static void ShowMessageToUser(string text)
        {
            System.Windows.MessageBox.Show(text);
        }

        /// <summary>
        /// Возвращает путь до директории в которой находится программа
        /// </summary>
        public static string GetPathToApplicationDirectory()
        {
            // Falls back to the system temp folder when GetDirectoryName returns null for the
            // assembly location.
            return System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? System.IO.Path.GetTempPath();
        }

        /// <summary>
        /// Creates a "temp" subfolder next to the program the first time it is asked for, so
        /// callers can write to the returned path directly.
        /// </summary>
        public static string GetPathToApplicationTempDirectory()
        {
            string pathToTempFolder = System.IO.Path.Combine(GetPathToApplicationDirectory(), "temp");
            if (!System.IO.Directory.Exists(pathToTempFolder))
            {
                System.IO.Directory.CreateDirectory(pathToTempFolder);
            }
            return pathToTempFolder;
        }


        /// <summary>
        /// The ".gz" extension is appended to pathToSaveCompressedFile, so passing
        /// "C:\out\file.txt" yields "C:\out\file.txt.gz"; an existing file there is overwritten by
        /// File.Create.
        /// </summary>
        public static void CompressFile(FileInfo fileToCompress, string pathToSaveCompressedFile, out string pathToCompressedFile)
        {
            using (System.IO.FileStream sourceFile = fileToCompress.OpenRead())
            {
                string probablyPathToFileCompressed = pathToSaveCompressedFile + ".gz";
                using (System.IO.FileStream targetFile = System.IO.File.Create(probablyPathToFileCompressed))
                {
                    // The GZip stream is disposed before the target FileStream, which lets it
                    // write its final block into the file before the file is closed.
                    using (System.IO.Compression.GZipStream compressedGzipStream = new System.IO.Compression.GZipStream(targetFile,
                                                                                       System.IO.Compression.CompressionMode.Compress))
                    {
                        CopyStream(sourceFile, compressedGzipStream);
                        // Assigned only after the whole copy finishes; if an exception is thrown,
                        // it leaves the method and the caller gets no path.
                        pathToCompressedFile = probablyPathToFileCompressed;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the decompressed data to pathToSaveDecompressedFile, overwriting any file there.
        /// </summary>
        public static void DecompressFile(FileInfo fileToDecompress, string pathToSaveDecompressedFile)
        {
            using (System.IO.FileStream sourceFile = fileToDecompress.OpenRead())
            {
                string probablyPathToFileDecompress = pathToSaveDecompressedFile;
                try
                {
                    using (System.IO.FileStream targetFile = System.IO.File.Create(probablyPathToFileDecompress))
                    {
                        using (System.IO.Compression.GZipStream decompressGzipStream = new System.IO.Compression.GZipStream(sourceFile, System.IO.Compression.CompressionMode.Decompress))
                        {
                            CopyStream(decompressGzipStream, targetFile);
                        }
                    }
                }
                catch
                {
                    // If anything fails while creating or decompressing, the source is copied over
                    // the target unchanged, so input that is not GZip data still ends up at the
                    // target path.
                    System.IO.File.Copy(fileToDecompress.FullName,probablyPathToFileDecompress,true);
                }
            }
        }

        /// <summary>
        /// Asks each root group in turn through GetGroupOnId and returns the first non-null hit; an
        /// empty collection or no match gives null.
        /// </summary>
        public static ContactsGroup GetGroupOnID(long ID, ObservableCollection<ContactsGroup> contactsGroup)
        {
            ContactsGroup group = null;
            foreach (ContactsGroup c in contactsGroup)
            {
                group = c.GetGroupOnId(ID);
                if (group != null)
                    break;
            }
            return group;
        }

        /// <summary>
        /// Same first-hit search as GetGroupOnID, over messages folders through GetFolderOnId.
        /// </summary>
        public static MessagesFolder GetMessagesFolderOnID(long ID, IEnumerable<MessagesFolder> messagesFolders)
        {
            MessagesFolder folder = null;
            foreach (MessagesFolder c in messagesFolders)
            {
                folder = c.GetFolderOnId(ID);
                if (folder != null)
                    break;
            }
            return folder;
        }

        #endregion

        #region Internal functions

        /// <summary>
        /// Copies in 32 KB chunks until Read returns 0 (end of input); it neither flushes nor
        /// closes either stream, so the caller's using blocks do that.
        /// </summary>
        public static void CopyStream(System.IO.Stream input, System.IO.Stream output)
        {
            byte[] buffer = new byte[32768];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Starts with current itself, then walks up the visual tree one parent at a time; returns
        /// null when the root is passed without finding a T.
        /// </summary>
        public static T FindAnchestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Builds the time from its components, so the result has no fraction of a second and its
        /// Kind is Unspecified.
        /// </summary>
        public static DateTime GetCurrentDateAndTime()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.TimeOfDay.Hours,
                                DateTime.Now.TimeOfDay.Minutes, DateTime.Now.TimeOfDay.Seconds);
        }

        /// <summary>
        /// Each contact becomes "Name &lt;email&gt;;" with no space after the semicolon, and the
        /// last one keeps its ';'. An empty sequence gives "". This is the format GetListOfContacts
        /// reads.
        /// </summary>
        public static string GetStringWithContacts(IEnumerable<Contact> contacts)
        {
            var result = "";
            foreach (var contact in contacts)
            {
                result += string.Format("{0} <{1}>;", contact.Name, contact.Email);
            }
            return result;
        }

        public static IEnumerable<Contact> GetListOfContacts(string stringWithContacts)
        {
            List<Contact> result = new List<Contact>();
            string[] contactsStrings = stringWithContacts.Split(';');
            foreach (string contactString in contactsStrings)
            {
                if (contactString!="")
                {
                    string[] records = contactString.Split(' ');
                    string name = "";
                    int i;
                    // Empty words from repeated spaces do not end the loop and are joined in with
                    // a space, so "; B <b>" yields the name " B".
                    for (i = 0; i < records.Length && (records[i].Length == 0 || records[i][0] != '<'); i++)
                    {
                        if (i == 0)
                        {
                            name = records[i];
                        }
                        else
                        {
                            name = name + " " + records[i];
                        }
                    }
                    // Only the first word starting with '<' is used for the address; a part with
                    // no such word gets an empty email.
                    string email = i < records.Length ? getEmail(records[i]) : "";
                    result.Add(new Contact() { Name = name, Email = email });
                }
            }
            return result;
        }

        /// <summary>
        /// The title is checked first, so a message with neither title nor recipients reports the
        /// missing subject. errorMessage stays "" only when true is returned.
        /// </summary>
        public static bool IsMessageReadyToBeSend(Message msg, out string errorMessage)
        {
            errorMessage = "";
            bool onSending = false;
            if (!string.IsNullOrEmpty(msg.Title))
            {
                if (msg.ToIDs.Count != 0)
                {
                    onSending = true;
                }
                else
                {
                    errorMessage = "Отсутствует адресат. Отправка сообщения невозможна.";
                }
            }
            else
            {
                errorMessage = "Отсутствует тема. Отправка сообщения невозможна.";
            }
            return onSending;
        }

        private static string getEmail(string s)
        {
            int left = 0;
            int right = s.Length - 1;
            while (right > 0 && !s[right].Equals('>'))
            {
                right--;
            }
            while (left < right && s[left] != '<')
            {
                left++;
            }
            return s.Substring(left + 1, right - left - 1);
        }

        #endregion
    }
}
