using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.IO;
using Velvotra.Client.Common;
using Velvotra.Common;
using Velvotra.Security;
using Velvotra.Messages.CandidateDocuments;
using DevExpress.Xpf.Core;
using CheckBox = System.Windows.Controls.CheckBox;
using Application = System.Windows.Forms.Application;

namespace Velvotra.Client.Common.WPF.Candidates
{
    /// <summary>
    /// Interaction logic for AccreditationDocuments.xaml
    /// </summary>
    public partial class AccreditationDocuments : Window
    {
        // Переменная, хранящая идентификатор кандидата.
        private int _candId;

        // Список документов по аккредитации кандидата.
        private List<AccreditationDocumentsInfo> datalist;

        /// <summary>
        /// Создает окно документов по аккредитации кандидата.
        /// </summary>
        /// <param name="candId">Идентификатор кандидата.</param>
        public AccreditationDocuments(int candId)
        {
            InitializeComponent();
            // The list is loaded once here, and every later edit goes to this same list, which is
            // what Save sends.
            datalist = ServerProxyCommon.Instance.GetAccreditationDocuments(candId).ToList();
            listViewDoc.ItemsSource = datalist;

            _candId = candId;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Проверка прав по добавлению нового документа.
            if (PermissionSet.LocalPermissions["Candidate", "AddAccreditationDocuments"])
            {
                using (OpenFileDialog opendialog = new OpenFileDialog())
                {
                    opendialog.Multiselect = false;
                    if (opendialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Если файл был выбран, создаем новый тип.
                        AccreditationDocumentsInfo newdoc = new AccreditationDocumentsInfo();

                        // Нужно записать только идентификатор кандидата и новый файл из диалога.
                        newdoc.CandidateId = _candId;

                        // Активность документа.
                        newdoc.Actual = true;

                        // Путь к файлу.
                        newdoc.FilePath = opendialog.FileName;

                        // Получение названия документа
                        string name = opendialog.SafeFileName;
                        // Strips the last extension: "act.v2.pdf" gives "act.v2", a name with no
                        // dot stays whole, and ".profile" becomes empty.
                        int i = name.Length;
                        while(i > 0 && name[i-1] != '.')
                            i--;
                        if (i > 0)
                            name = name.Remove(i-1);
                        newdoc.DocumentName = name;

                        // Нужно заполнить текущую дату.
                        newdoc.DateAdd = DateTime.Now;
                        datalist.Add(newdoc);

                        // Перерисовка содержимого listView.
                        listViewDoc.ItemsSource = null;
                        // List<T> raises no change notifications, so resetting ItemsSource is what
                        // makes the ListView reread it.
                        listViewDoc.ItemsSource = datalist;
                    }
                }
            }
            else
                DXMessageBox.Show(this, "У вас недостаточно прав для добавления документов по аккредитации", "Недостаточно прав", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Метод, отправляющий файл на сервер.
        /// </summary>
        /// <param name="filepath">Путь к файлу.</param>
        /// <param name="belongsTo">Категория файлов.</param>
        public Guid? InvokeFileSending(string filepath, string belongsTo)
        {
            // Получаем имя файла из пути.
            string filename = Path.GetFileName(filepath);

            // Открываем Stream к файлу.
            FileStream stream = null;
            // Errors are collected in GlobalOperatorInfo.ReturnedException instead of thrown, and
            // the caller sees only a null result.
            try
            {
                stream = new FileStream(filepath, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e)
            {
                GlobalOperatorInfo.ReturnedException.Add(e.Message.ToString());
                return null;
            }
            if (stream == null)
            {
                GlobalOperatorInfo.ReturnedException.Add("Не удалось распознать документ, "
                    +"возможно, файл был перемещен, изменен или открыт в другой программе.");
                return null;
            }

            // Получаем длину отправляемых пакетов.
            int filePartlen = int.Parse(Parameters.Instance.GetValue("FilePartLength"));

            // Рассчитываем количество пакетов.
            int partscount = (int)((stream.Length - 1) / filePartlen) + 1;
            // The part count is (length - 1) / part size + 1, so 2500 bytes with 1000-byte parts gives 3
            // parts: 1000, 1000 and 500.
            byte[] filepart = new byte[filePartlen];

            // Если первый пакет единственный, отправляем весь файл.
            if (partscount == 1)
                filepart = new byte[stream.Length];

            // Устанавливаем максимум для индикатора прогресса.
            GlobalOperatorInfo.MaxForProgress = partscount;

            // Считываем первый пакет и отправляем его на сервер.
            stream.Read(filepart, 0, filepart.Length);
            // A 300-byte file with 1000-byte parts has a single part, so the buffer above was
            // sized to the whole 300 bytes.
            int attempts = 0;
            int maxAttempts = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));

            Guid? temp_file_id = null;
            // Each null Guid counts as one failed try, and the loop stops at the first Guid
            // returned. With maxAttempts of 0 or less, nothing is sent and the method returns
            // null.
            while (temp_file_id == null && attempts < maxAttempts)
            {
                // The server gets the name with ".tmp" appended and the total part count, and its
                // Guid identifies the temporary file for every later part.
                temp_file_id = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, filename + ".tmp", filepart, partscount);
                attempts++;
            }

            // Если не удалось отправить первый пакет, добавляем ошибку в список ошибок и выходим из метода.
            if (temp_file_id == null)
            {
                stream.Close();
                GlobalOperatorInfo.ReturnedException.Add("Ошибка. Не удалось сохранить документ.");
                return null;
            }


            // Завершаем отправку файла.
            for (int j = 2; filePartlen * (j - 1) < stream.Length; j++)
            {
                // Part j starts at byte filePartlen*(j-1), and the loop runs while that offset is
                // inside the file. For 2500 bytes and 1000-byte parts, j=2 reads bytes 1000-1999
                // and j=3 reads bytes 2000-2499.
                filepart = new byte[filePartlen];
                int readedLen = stream.Read(filepart, 0, filePartlen);

                // Если считанная длина пакета меньше максимальной, обрезается конец пакета до размера считанных байт.
                if (readedLen < filePartlen)
                {
                    // The short last part is cut to the bytes actually read, so the unused zero
                    // tail of the buffer is not sent.
                    byte[] trimmedpart = new byte[readedLen];
                    Array.Copy(filepart, trimmedpart, readedLen);
                    filepart = trimmedpart;
                }

                // Отправляется пакет с данными на сервер.
                attempts = 1;
                // The attempt counter restarts at 1 because this call is the first try, so each
                // part gets at most maxAttempts calls.
                bool sendingdocpart = ServerProxyCommon.Instance.SendDocumentPart(temp_file_id.Value, filepart);

                // При провале отправки пробуем еще раз столько раз, сколько указано максимальное количество попыток.
                while (!sendingdocpart && attempts < maxAttempts)
                {
                    attempts++;
                    sendingdocpart = ServerProxyCommon.Instance.SendDocumentPart(temp_file_id.Value, filepart);
                }

                // Если за несколько попыток не удалось отправить пакет, выходим из метода и сообщаем об ошибке.
                if (!sendingdocpart)
                {
                    stream.Close();
                    // Просим сервер удалить отправленные части файла.
                    ServerProxyCommon.Instance.CleanTempFileData(temp_file_id.Value);
                    return null;
                }
                else
                    GlobalOperatorInfo.CurForProgress++;
            }

            // Закрываем Stream.
            stream.Close();

            // Saving later sends this Guid with the document, which ties the uploaded data to that
            // document.
            return temp_file_id;
        }

        private void Button_Save(object sender, RoutedEventArgs e)
        {
            foreach (var item in datalist)
            {
                // Only documents with DocId 0 are new and need their file uploaded. Stored ones go
                // to the server with their current Actual and DateSetUnactual values.
                if (item.DocId == 0)
                {
                    item.TempFileGuid = InvokeFileSending(item.FilePath, "CandidateAccDoc");
                    if (item.TempFileGuid == null)
                    {
                        DXMessageBox.Show(this, "Ошибка. Не удалось сохранить документ.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
            ServerProxyCommon.Instance.SaveAccreditationDocuments(datalist.ToArray());
        }

        /// <summary>
        /// Метод, сбрасывающий актуальность документа. Вешается на Unchecked событие CheckBox'а, с привязкой к документу.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // The CheckBox Tag is bound to the row item, which is how the handler finds the
            // document that was unchecked.
            var doc = ((sender as CheckBox).Tag) as AccreditationDocumentsInfo;
            // The time is taken when the box is unchecked; only Unchecked is handled, so checking
            // the box again leaves the date as it is.
            doc.DateSetUnactual = DateTime.Now;
            listViewDoc.ItemsSource = null;
            listViewDoc.ItemsSource = datalist;
        }

        private void btnView_Click(object sender, RoutedEventArgs e)
        {            
            // Если не выбран документ, выход из метода
            if (listViewDoc.SelectedItem == null)
            {
                if (listViewDoc.Items == null) return;
                DXMessageBox.Show(this, "Не выбран ни один документ из списка", "Не выбран документ", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var item = (AccreditationDocumentsInfo)listViewDoc.SelectedItem;
            // The extension comes from the server and is used only for the temporary file name
            // built below.
            string extensionDownloadFile = ServerProxyCommon.Instance.GetExtensionAccDocFile(item.DocId);
            
            // A random name in the temp folder keeps repeated views of the same document from
            // writing over each other.
            string path = Path.GetTempPath() + Path.GetRandomFileName() + extensionDownloadFile;

            // Если у документа уже есть локальный файл, открывается он.
            if (!string.IsNullOrEmpty(item.FilePath))
            {
                if (File.Exists(item.FilePath))
                {
                    System.Diagnostics.Process.Start(item.FilePath);
                    return;
                }
            }
            else
            {
                // Документ сохраняется во временной директории и открывается на просмотр.
                path = DownloadFile(item.DocId, path);
                // DownloadFile returns an empty string when the server gives no file info, and
                // then nothing is opened.
                if (path != string.Empty)
                {
                    // The temp path is kept, so the next view finds the local copy and skips the
                    // download.
                    item.FilePath = path;
                    System.Diagnostics.Process.Start(path);
                }
            }
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            // Если не выбран документ, выход из метода
            if (listViewDoc.SelectedItem == null)
            {
                if (listViewDoc.Items == null) return;
                DXMessageBox.Show(this, "Не выбран ни один документ из списка", "Не выбран документ", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            using (SaveFileDialog saveDialog = new SaveFileDialog())
            {
                var item = (AccreditationDocumentsInfo)listViewDoc.SelectedItem;
                string extensionDownloadFile = ServerProxyCommon.Instance.GetExtensionAccDocFile(item.DocId);
                
                saveDialog.FileName = item.DocumentName;
                // DefaultExt is added only when the user types a name without an extension.
                saveDialog.DefaultExt = extensionDownloadFile;
                saveDialog.InitialDirectory = string.Format("{0}\\AccDocuments\\", Application.StartupPath);

                if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Если у документа уже есть локальный файл, копируется он.
                    if (!string.IsNullOrEmpty(item.FilePath))
                    {
                        if (File.Exists(item.FilePath))
                        {
                            // With overwrite set to true, an existing file chosen in the dialog is
                            // replaced.
                            File.Copy(item.FilePath, saveDialog.FileName, true);
                            // From here on the document points at the saved copy instead of its
                            // earlier local file.
                            item.FilePath = saveDialog.FileName;
                            return;
                        }
                    }
                    else
                    {
                        DownloadFile(item.DocId, saveDialog.FileName);
                    }
                }
            }

        }

        /// <summary>
        /// Скачивание файла документа по аккредитации с сервера
        /// </summary>
        /// <param name="id">Идентификатор документа по аккредитации</param>
        /// <param name="path">Путь сохранения документа</param>
        private string DownloadFile(int id, string path)
        {
            DownloadFileInfo info = ServerProxyCommon.Instance.GetCandidateAccDocFileInfo(id);
            if (info != null)
            {
                // The target folder is created when it is missing, such as AccDocuments under the
                // startup path.
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                int partNum = 0;
                // FileMode.Create truncates any existing file at this path.
                using (FileStream stream = new FileStream(path, FileMode.Create))
                {
                    // info.Parts only sets how many parts are fetched, and parts are requested by
                    // index starting at 0.
                    foreach (var item in info.Parts)
                    {
                        byte[] file_part = ServerProxyCommon.Instance.GetCandidateAccDocFilePart(id, partNum++);
                        // At the first null part the download stops, the partial file is removed
                        // and the user is told.
                        if (file_part == null)
                        {
                            stream.Close();
                            File.Delete(path);
                            DXMessageBox.Show(this, "Ошибка при приёме файла!", "Приём файла", MessageBoxButton.OK, MessageBoxImage.Error);
                            return string.Empty;
                        }

                        stream.Write(file_part, 0, file_part.Length);
                    }
                    stream.Close();
                    return path;
                }
            }
            return string.Empty;
        }
    }
}
