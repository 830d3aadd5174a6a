/*
 * Builds a fixed-size dialog entirely in code. It shows a bold line with the signature check
 * result, then either the signer certificate's subject, issuer, serial number and validity period
 * or a note that there is no certificate, and finally a close button.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;

namespace Velvotra.Client.Common.WPF.Signs
{
    /// <summary>
    /// Окно сведений о подписи документа: результат проверки подписи и данные сертификата подписанта.
    /// </summary>
    public class Wnd_SignInformation : Window
    {
        public Wnd_SignInformation(byte[] certificateData, bool valid)
        {
            Title = "Информация о подписи";
            // The window takes the size of its panel and cannot be resized by the user.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;

            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock
            {
                Text = valid ? "Подпись действительна" : "Подпись недействительна",
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(0, 0, 0, 8)
            });

            // A null or empty array skips parsing. Any other bytes go to X509Certificate2, which
            // throws if they are not a readable certificate, and then the window is never built.
            if (certificateData != null && certificateData.Length > 0)
            {
                X509Certificate2 certificate = new X509Certificate2(certificateData);
                AddLine(panel, "Владелец", certificate.Subject);
                AddLine(panel, "Издатель", certificate.Issuer);
                AddLine(panel, "Серийный номер", certificate.SerialNumber);
                // Both validity dates use the pattern day.month.year followed by 24-hour
                // hours:minutes.
                AddLine(panel, "Действителен с", certificate.NotBefore.ToString("dd.MM.yyyy HH:mm"));
                AddLine(panel, "Действителен по", certificate.NotAfter.ToString("dd.MM.yyyy HH:mm"));
            }
            else
            {
                panel.Children.Add(new TextBlock { Text = "Сертификат подписанта отсутствует" });
            }

            // IsCancel закрывает окно, открытое через ShowDialog.
            panel.Children.Add(new Button
            {
                Content = "Закрыть",
                IsCancel = true,
                IsDefault = true,
                Width = 80,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Right
            });
            Content = panel;
        }

        /// <summary>
        /// Each certificate field becomes one text line of the form "caption: value", with a small
        /// margin above and below.
        /// </summary>
        private static void AddLine(StackPanel panel, string caption, string value)
        {
            panel.Children.Add(new TextBlock { Text = caption + ": " + value, Margin = new Thickness(0, 2, 0, 2) });
        }
    }
}
