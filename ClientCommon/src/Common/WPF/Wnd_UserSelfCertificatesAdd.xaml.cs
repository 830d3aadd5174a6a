/*
 * Lets the user load a certificate from a file into Certificate and link it to their account.
 * BAddFromFile_OnClick reads the chosen file, up to a size limit, and parses it into an
 * X509Certificate2; any error is shown in a message box. ButtonBase_OnClick takes a last, first
 * and middle name from the certificate subject and compares them, ignoring case, with the three
 * words of the operator's user name. Only on a match and after confirmation does it send the raw
 * bytes to the server. It sets Saved and closes only when the server accepts, and the caller reads
 * Saved after ShowDialog.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF
{
    public partial class Wnd_UserSelfCertificatesAdd : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public Wnd_UserSelfCertificatesAdd()
        {
            InitializeComponent();
        }

        public bool Saved { get; set; }

        public X509Certificate2 Certificate { get; set; }

        /// <summary>
        /// 100 * 1024 = 102400 bytes; a larger file is rejected before its content is read.
        /// </summary>
        private const int _MAX_CERT_SIZE = 100 * 1024;

        private void BAddFromFile_OnClick(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog())
            {
                ofd.Filter = "Security Certificate (*.cer;*.crt)|*.cer;*.crt|P7B certificates (*.p7b)|*.p7b";
                if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var certFileName = ofd.FileName;
                    if (File.Exists(certFileName) == false)
                        throw new FileNotFoundException("Файл не найден", certFileName);

                    try
                    {
                        using (FileStream fs = new FileStream(certFileName, FileMode.Open, FileAccess.Read))
                        {
                            // The length is checked before the byte array is allocated, so the
                            // buffer size stays within the limit.
                            if (fs.Length > _MAX_CERT_SIZE)
                                throw new NotSupportedException("Размер файла сертификата не может превышать 10 килобайт");
                            var rawData = new byte[fs.Length];
                            fs.Read(rawData, 0, rawData.Length);

                            // If parsing fails, the catch below shows the error and Certificate
                            // keeps whatever value it had before.
                            Certificate = new X509Certificate2(rawData);
                        }
                    }
                    catch (Exception ex)
                    {
                        DXMessageBox.Show(this, "Ошибка открытия файла сертификата:\r\n" + ex.Message + "\r\nФайл: " + certFileName,
                            "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
            // This is also raised after a cancelled dialog or a failed load, so the bindings
            // always reread the current value.
            OnPropertyChanged("Certificate");
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // ФИО пользователя
            var fullName = GlobalOperatorInfo.UserInfo.UserName;
            var certificateFullName = X509Utils.ParseDistiguishedName(Certificate.Subject);
            string firstName = string.Empty;
            string lastName = string.Empty;
            string middleName = string.Empty;
            try
            {
                // CN is read as a person's name only when O is present and differs from CN. For
                // example, CN "Smith John Lee" splits into three parts: last name Smith, first
                // name John, middle name Lee. A CN with any other number of space-separated parts,
                // such as one with a double space, fills nothing here.
                if (!string.IsNullOrWhiteSpace(certificateFullName["O"]) &&
                    !string.IsNullOrWhiteSpace(certificateFullName["CN"]) &&
                    certificateFullName["O"] != certificateFullName["CN"])
                {
                    var validateString = certificateFullName["CN"].Split(' ');
                    if (validateString.Length == 3)
                    {
                        lastName = (validateString[0] == string.Empty) ? string.Empty : validateString[0];
                        firstName = (validateString[1] == string.Empty) ? string.Empty : validateString[1];
                        middleName = (validateString[2] == string.Empty) ? string.Empty : validateString[2];
                    }
                }
            }
            catch (Exception)
            {
                // An exception while reading the attributes resets all three parts, so the SN and
                // G fallbacks below decide the name.
                middleName = lastName = firstName = string.Empty;
            }

            // SN fills the last name only when CN did not supply one.
            if (!string.IsNullOrWhiteSpace(certificateFullName["SN"]) && string.IsNullOrWhiteSpace(lastName))
            {
                lastName = certificateFullName["SN"];
            }

            if (!string.IsNullOrWhiteSpace(certificateFullName["G"]))
            {
                // G is read as a first name, optionally followed by a middle name, each filling
                // only a part still empty. For example, G "John Lee" gives first John and middle
                // Lee.
                var nameAndLastName = certificateFullName["G"].Split(' ');
                if (!string.IsNullOrWhiteSpace(nameAndLastName[0]) && string.IsNullOrWhiteSpace(firstName))
                {
                    firstName = nameAndLastName[0];
                }

                if (nameAndLastName.Length > 1 && !string.IsNullOrWhiteSpace(nameAndLastName[1]) && string.IsNullOrWhiteSpace(middleName))
                {
                    middleName = nameAndLastName[1];
                }
            }
            // Split() with no arguments splits on whitespace. A user name of fewer than three
            // words always fails, and words after the third are not compared; "SMITH john Lee"
            // matches Smith/John/Lee.
            var fullNameAr = fullName.Split();
            if (fullNameAr.Length < 3 || fullNameAr[0].ToLower()!=lastName.ToLower()||fullNameAr[1].ToLower()!=firstName.ToLower()||fullNameAr[2].ToLower()!=middleName.ToLower())
            {
                DXMessageBox.Show(this, $"ФИО сертификата не совпадает с ФИО пользователя", "Ошибка", MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }
            if (DXMessageBox.Show(this, $"Добавить выбранный сертификат?", "Подтверждение действия",
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // A false result leaves Saved unset and the window open, so the user can pick
                // another file.
                if (ServerProxyCommon.Instance.AddSelfUserSertificate(Certificate.RawData))
                {
                    // The certificate list window reads Saved after ShowDialog to decide whether
                    // to reload.
                    Saved = true;
                    Close();
                }
                else
                {
                    DXMessageBox.Show(this, $"Данный сертфикаn невозможно привязать к пользователю", "Ошибка", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
    }
}
