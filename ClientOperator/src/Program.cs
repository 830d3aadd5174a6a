/*
 * Entry point of the operator client, which hands the work to an OperatorStarter built from the
 * command line. The starter either configures a first run and exits, launches the separate
 * starter, or, when run by the starter, initializes the client and server connection before the
 * main form runs. The starter is closed once: when the main form is first shown, or in the finally
 * block if startup ends earlier.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using System.Windows;
using System.Windows.Markup;

using Velvotra.Client.Common;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.Starter;

namespace Velvotra.Client.Operator
{
    public class Program
    {
        /// <summary>
        /// Shared between Main and mainForm_Shown; setting it to null after Close stops a second
        /// close.
        /// </summary>
        private static OperatorStarter _starter;
        public static Arguments ApplicationArguments { get; set; }

        // WPF types are named only in these two methods, not in Main: a runtime without WPF (Mono) then runs the start up to the main window.
        private static void SetWpfLanguage()
        {
            // Sets the default Language of all FrameworkElements to the current culture, so WPF
            // formats numbers and dates with the user's regional settings. It runs before MainForm
            // is created so that all WPF content picks it up.
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(
                    (XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag))));
        }

        private static void RunMainForm()
        {
            MainForm form = new MainForm();
            form.Shown += mainForm_Shown;
            System.Windows.Forms.Application.Run(form);
        }

        /// <summary>
        /// Both WinForms and WPF windows need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                _starter = new OperatorStarter(args);

                ApplicationArguments = _starter.Arguments;

                // проверяем первый запуск, если да, то делаем инициализацию
                if (_starter.NeedConfigure)
                {
                    _starter.Configure();
                    return;
                }

                if (_starter.RunByStarter)
                {
                    // Visual styles are enabled before any WinForms control is created, which they
                    // need in order to apply.
                    System.Windows.Forms.Application.EnableVisualStyles();

                    _starter.Init();

                    _starter.InitServerConnection();

                    // Запускаем приложение
                    _starter.InitClient();
                    SetWpfLanguage();
                    RunMainForm();
                }
                else
                {
                    // Not started by the starter, so control passes to it and this process creates
                    // no main form.
                    _starter.RunStarter();
                }

            }
            catch (ApplicationException ae)
            {
                System.Diagnostics.Trace.WriteLine(ae.ToString(), "[Error]");
                ErrorMessageBox.Show(null, ae.Message, "Ошибка");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString(), "[CriticalError]");
                if (ex.StackTrace != null)
                {
                    ErrorMessageBox.Show(null, ex.Message, "Критическая ошибка", string.Format("{0}:\r\n{1}", ex.GetType().FullName, ex.StackTrace));
                }
                else
                {
                    ErrorMessageBox.Show(null, ex.Message, "Критическая ошибка");
                }
            }
            finally
            {
                if (_starter != null)
                {
                    _starter.Close();
                    _starter = null;
                }
            }

        }

        private static void mainForm_Shown(object sender, System.EventArgs e)
        {
            // The starter is released once the main form is shown; clearing the field makes the
            // finally block in Main skip a second Close.
            if (_starter != null)
            {
                _starter.Close();
                _starter = null;
            }
        }
    }
}
