/*
 * Downloads a requested report from the server in numbered chunks to a local file, then opens it.
 * StartNewDownload builds a DownloadProgress and calls Start. Start wires up a BackgroundWorker,
 * optionally shows a progress form, picks the target path and launches the worker.
 * PiecemealDownloadReport runs on the worker, pausing the request watcher and writing the chunks,
 * while ProgressChanged feeds the form. OnCompleted closes the form, resumes the watcher and opens
 * the file on success, and closing the form cancels the worker instead of closing it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    public static class ReportDownloader
    {
        public static DownloadProgress StartNewDownload(
            ReportRequestMessage request, 
            bool withdeleteRequestFromList = true, 
            string overridefileName = null, 
            bool dontopen = false, bool showprogressbarForm = true)
        {
            // Returns the started instance, so the caller can poll IsEnded and read
            // ReportFilePath.
            return new DownloadProgress(request, withdeleteRequestFromList, overridefileName, dontopen).Start(showprogressbarForm);
        }

        public class DownloadProgress
        {
            private ReportRequestMessage _reportRequest;
            private BackgroundWorker _worker;
            private ReportDownloadProgress _progressForm;

            private string _reportFilePath;
            public string ReportFilePath { get { return _reportFilePath; } }

            private bool _withdeleteRequestFromList;
            private string _overridefileName;
            private bool _dontopen;

            /// <summary>
            /// Set by the worker when it finishes or aborts, by OnCompleted, and by a user cancel.
            /// </summary>
            private bool _IsEnded;

            public bool IsEnded { get { return _IsEnded; } }

            public DownloadProgress(ReportRequestMessage request, bool withdeleteRequestFromList, string overridefileName, bool dontopen)
            {
                _reportRequest = request;
                _withdeleteRequestFromList = withdeleteRequestFromList;
                _overridefileName = overridefileName;
                _dontopen = dontopen;
            }

            public DownloadProgress Start(bool showprogressbarForm)
            {
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.WorkerSupportsCancellation = true;
                _worker.DoWork += PiecemealDownloadReport;
                _worker.ProgressChanged += ProgressChanged;
                _worker.RunWorkerCompleted += OnCompleted;
                if (showprogressbarForm)
                {
                    _progressForm = new ReportDownloadProgress();
                    _progressForm.Text = string.Format("Получение отчета \"{0}\"", _reportRequest.Description);
                    _progressForm.FormClosing += OnCancelDownloading;
                    _progressForm.Show();
                }

                // An override path wins; otherwise a temp file name gets the extension of the
                // report format whose name matches the request's, and First throws if none
                // matches.
                if (!string.IsNullOrWhiteSpace(_overridefileName))
                {
                    _reportFilePath = _overridefileName;
                }
                else
                {
                    var format = ReportFormat.List.Cast<ReportFormat>().First(f => f.Name == _reportRequest.Format);
                    _reportFilePath = Path.GetTempFileName() + format.Extension;
                }

                // The path must be set before the worker starts, because the worker writes to it.
                _worker.RunWorkerAsync();

                return this;
            }

            public void PiecemealDownloadReport(object sender, DoWorkEventArgs e)
            {
                // Paired with Resume in OnCompleted, which runs whether the work finishes, is
                // cancelled or throws.
                ReportRequestsWatcher.Suspend();
                
                var downloading = ServerProxyCommon.Instance.StartReportDownloading(_reportRequest.Id);
                // With no download session the worker exits without writing, so OnCompleted shows
                // the missing-file message when no file exists at the path.
                if (downloading == null)
                {
                    _IsEnded = true;
                    return;
                }
                // Create truncates any existing file before writing.
                using (var ostream = File.Create(_reportFilePath))
                {
                    for (var chunkNumber = 0; chunkNumber < downloading.ChunksCount; chunkNumber++)
                    {
                        // Cancellation is checked before each chunk; the partly written file is
                        // closed by the using block and left in place.
                        if (_worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        var chunkData = ServerProxyCommon.Instance.DownloadReportChunk(downloading, chunkNumber);
                        // A failed chunk deletes the partial file, so OnCompleted finds no file
                        // and reports the failure.
                        if (chunkData == null)
                        {
                            _IsEnded = true;
                            ostream.Close();
                            File.Delete(_reportFilePath);
                            return;
                        }
                        ostream.Write(chunkData, 0, chunkData.Length);
                        // Percent done after each chunk, e.g. with 3 chunks it reports 33, 66 and
                        // 100.
                        _worker.ReportProgress((chunkNumber + 1) * 100 / downloading.ChunksCount);
                        System.Threading.Thread.Sleep(50);
                    }
                }

                // Reached only after every chunk is written, passing along whether the request
                // should be removed from the list.
                ServerProxyCommon.Instance.FinishReportDownloading(downloading, _withdeleteRequestFromList);
                _IsEnded = true;
            }

            public void ProgressChanged(object sender, ProgressChangedEventArgs e)
            {
                // There is no form when the download was started without a progress bar.
                if (_progressForm == null)
                {
                    return;
                }
                _progressForm.SetProgress(e.ProgressPercentage);
            }


            public void TryKillWindow()
            {
                if (_progressForm == null)
                {
                    return;
                }
                try
                {
                    // Unhooked first so that closing from code is not treated as a user cancel,
                    // which would stop the form from closing.
                    _progressForm.FormClosing -= OnCancelDownloading;
                    _progressForm.Close();
                }
                catch (Exception)
                {
                }
            }

            public void OnCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                TryKillWindow();
                ReportRequestsWatcher.Resume();
                // Cancelled or failed downloads skip the handled notice and never open the file.
                if (!e.Cancelled && e.Error == null)
                {
                    ReportRequestsWatcher.RequestHandled();
                
                    if (!File.Exists(_reportFilePath))
                    {
                        MessageBox.Show("файл не загружен или загружен с ошибкой");
                        return;
                    }
                    if(!_dontopen)
                    {
                        // Opens the file with the program associated with its extension.
                        Process.Start(_reportFilePath);
                    }
                }
                _IsEnded = true;
            }

            public void OnCancelDownloading(object sender, FormClosingEventArgs e)
            {
                // A user close only requests cancellation; the form stays open until OnCompleted
                // closes it, and IsEnded is already true while the worker winds down.
                _worker.CancelAsync();
                e.Cancel = true;
                _IsEnded = true;
            }
        }
    }
}
