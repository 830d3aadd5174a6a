/*
 * A window that shows one certificate: the CertificateItem is stored in Source and used as
 * DataContext, so the XAML bindings display its fields. One button closes the window. The other
 * writes the certificate's raw bytes to a temporary .crt file and opens that file as a process.
 * When that process exits, the file is deleted and the process object is disposed.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Certificates
{
    /// <summary>
    /// Interaction logic for Wnd_CertificateView.xaml
    /// </summary>
    public partial class Wnd_CertificateView : DXWindow, INotifyPropertyChanged
    {
        #region Source

        private Messages.Certificates.CertificateItem _source;

        /// <summary>
        /// Представление сертификата
        /// </summary>
        public Messages.Certificates.CertificateItem Source
        {
            get { return _source; }
            set
            {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        #endregion

        #region PropertyChanged & OnPropertyChanged

        /// <summary>
        /// свойство изменяется
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        #region definition of constructor
        /// <summary>
        /// Without a certificate the window shows an empty one.
        /// </summary>
        public Wnd_CertificateView() : this(null) {}

        /// <summary>
        /// A constructor that will fill the visible fields with the data.
        /// </summary>
        public Wnd_CertificateView(Messages.Certificates.CertificateItem source)
        {
            // A null argument is replaced by an empty CertificateItem, so the bindings and
            // ShowCertificateFile never see a null Source.
            if (source == null)
                Source = new Messages.Certificates.CertificateItem();
            else
                Source = source;
            // DataContext is set before InitializeComponent so bindings resolve at once; it is set
            // only here, so a later assignment to Source raises PropertyChanged but does not
            // change DataContext.
            DataContext = Source;
            InitializeComponent();
        }
        #endregion

        #region UI_operations
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // The second button opens the raw certificate file instead of closing the window.
            ShowCertificateFile();
        }
        #endregion

        private void ShowCertificateFile()
        {
            // With no byte array (for example a short-version item), the button does nothing.
            if (Source.FyleBytes != null)
            {
                // сохранение файла во временном хранилище
                var path = System.IO.Path.GetTempFileName();
                // The changed extension makes the file open through whatever handler the system
                // links to .crt; FileMode.CreateNew throws if a file already exists at the new
                // path.
                path = System.IO.Path.ChangeExtension(path, "crt");
                using (var fS = new System.IO.FileStream(path, System.IO.FileMode.CreateNew))
                {
                    fS.Write(Source.FyleBytes, 0, Source.FyleBytes.Count());
                }

                // запуск файла и удаление после закрытия просмотра
                var proc = new System.Diagnostics.Process();
                // The file itself is the start target, so no program is named; the association
                // decides what runs.
                proc.StartInfo.FileName = path;

                // Must be set before Start, or Exited is never raised and the file is never
                // deleted.
                proc.EnableRaisingEvents = true;
                proc.Exited += delegate (object sender, System.EventArgs o) {
                    try
                    {
                        System.IO.File.Delete(path);
                    }
                    finally
                    {
                        // The finally block disposes the process even when the viewer still holds
                        // the file and Delete throws.
                        proc.Dispose();
                    }
                };

                proc.Start();
            }
        }
    }
}
