/*
 * Writes a cover document's bytes to disk: either to a uniquely named temporary file, which is
 * then opened with the shell, or to a path the user picks in a save dialog. Both methods use the
 * bytes the document carries and otherwise fetch them from the server by the document's Id. Both
 * stop with an error message when neither source yields bytes. File-system, permission and
 * process-start exceptions are caught and shown as messages rather than thrown. Every message goes
 * through the optional message box service, so with no service they are silently skipped.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Dialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;

using System;
using System.IO;
using System.Diagnostics;
using System.Security.AccessControl;
using System.Security;
using System.ComponentModel;
using DevExpress.Mvvm;
using Velvotra.Messages.Covers2022;
using System.Windows;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    internal class CandidateCoverFileManager : ICandidateCoverFileManager
    {
        public IMessageBoxService MessageBoxService { get; }

        public CandidateCoverFileManager(IMessageBoxService messageBoxService = null)
        {
            MessageBoxService = messageBoxService;
        }
        
        public void OpenDocument(ICandidateCoverDocument doc)
        {
            // The server is asked only when HasBody is false. A null from either source is
            // reported below as a missing file.
            var body = doc.HasBody ? doc.Body : ServerProxyCommon.Instance.GetCoverDocument(doc.Id);

            if (body == null)
            {
                MessageBoxService?.Show("Файл не найден", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var ext = doc.FileExtension;
            try
            {

                // Path.GetTempPath ends with a separator, so plain concatenation gives a name such
                // as <temp>\<guid>_<ticks>.pdf. The GUID plus tick count keeps names distinct
                // across calls. The extension is appended as given, with no dot added.
                var path = $"{Path.GetTempPath()}{System.Guid.NewGuid()}_{System.DateTime.Now.Ticks}{ext}";
                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path) ?? string.Empty))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path) ?? string.Empty);
                }
                // CreateNew throws an IOException if the file already exists, and that exception
                // is handled by the IOException catch below.
                using (FileStream fs = new FileStream(path, FileMode.CreateNew))
                {
                    fs.Write(body, 0, body.Length);
                    fs.Close();
                }

                // Starting a data file path asks the shell to open it with the application
                // registered for its extension. A failed launch surfaces as a Win32Exception.
                Process.Start(path);
            }
            catch (IOException e)
            {
                MessageBoxService?.Show("Ошибка обращения к файлу: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (SecurityException e)
            {
                MessageBoxService?.Show("Недостаточно прав для доступа к папке временных файлов: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (UnauthorizedAccessException e)
            {
                MessageBoxService?.Show("Ошибка доступа к папке временных файлов: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Win32Exception e)
            {
                MessageBoxService?.Show("Ошибка открытия файла: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void SaveDocument(ICandidateCoverDocument doc)
        {
            var body = doc.HasBody ? doc.Body : ServerProxyCommon.Instance.GetCoverDocument(doc.Id);

            if (body == null)
            {
                MessageBoxService?.Show("Файл документации не найден", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var name = doc.CustomName;
            var ext = doc.FileExtension;
            try
            {
                string path = null;

                using (Dialog fd = new Dialog())
                {
                    fd.FileName = Utils.NormalizeFileName(name + ext);
                    fd.CheckPathExists = true;
                    // With an extension such as ".docx" the filter becomes
                    // "*.docx|*.docx|*.*|*.*", which is two display/pattern pairs, and the dialog
                    // appends that extension by default. With no extension, only the all-files
                    // pair is offered.
                    if (!string.IsNullOrEmpty(ext))
                    {
                        fd.DefaultExt = ext;
                        fd.Filter = $"*{ext}|*{ext}|*.*|*.*";
                    }
                    else
                    {
                        fd.Filter = "*.*|*.*";
                    }

                    // Cancelling returns before anything is written. The chosen path is kept in a
                    // local so it outlives the disposed dialog.
                    if (fd.ShowDialog() == DialogResult.OK)
                    {
                        path = fd.FileName;
                    }
                    else
                    {
                        return;
                    }
                }

                if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path) ?? string.Empty))
                {
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path) ?? string.Empty);
                }
                // FileMode.Create truncates any existing file at the chosen path, so an overwrite
                // accepted in the dialog replaces it completely.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    fs.Write(body, 0, body.Length);
                    fs.Close();
                }
            }
            catch (IOException e)
            {
                MessageBoxService?.Show("Ошибка обращения к файлу: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (SecurityException e)
            {
                MessageBoxService?.Show("Недостаточно прав для доступа к папке временных файлов: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (UnauthorizedAccessException e)
            {
                MessageBoxService?.Show("Ошибка доступа к папке временных файлов: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (Win32Exception e)
            {
                MessageBoxService?.Show("Ошибка открытия файла: " + e.Message, "Открытие документа", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
