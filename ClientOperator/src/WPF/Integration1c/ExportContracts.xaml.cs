/*
 * Collects a 1C configuration, a customer and a date range, checks them, and runs the XML export
 * on a background worker so the window stays responsive. ButtonOK_Click validates the inputs, then
 * packs the parent object, the two dates, the configuration name and the customer id into an
 * object array. Export1cXML unpacks that array by position and passes the values to
 * Integration1c.export1cXML, whose return value becomes the worker result. Export1cXMLCompleted
 * clears the loading state, re-enables the OK button and reports the outcome.
 */
using DevExpress.Xpf.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SD = System.Data;
using Velvotra.Common;
using Velvotra.Security;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Client.Operator.Integration1с;

namespace Velvotra.Client.Operator.WPF.Integration1c
{
	public partial class ExportContracts : DXWindow, INotifyPropertyChanged
	{
        private void OnPropertyChanged(string name)
        {
            // Checked because the event is null while nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }
        /// <summary>
        /// Defaults to false; it is true only from the start of an export until its completion
        /// handler runs.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(ExportContracts), new PropertyMetadata(false));

        /// <summary>
        /// One worker instance serves every export started from this window.
        /// </summary>
        MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// Kept only so it can be handed unchanged to the export as the first argument.
        /// </summary>
        object _parent;

		public ExportContracts(object parent)
		{
            _parent = parent;
            
            InitializeComponent();

            // Preselects the first configuration, and both date editors start at today, so the
            // default range is a single day.
            cbConfiguration.SelectedIndex = 0;
            dateEnd.EditValue = dateStart.EditValue = DateTime.Now.Date;
		}

        public string[] Configurations
        {
            get
            {
                return new string[] { "Бухгалтерия государственного учреждения, редакция 1.0", "Бухгалтерия государственного учреждения, редакция 2.0" };
            }

        }

        public object SavedCustomerIdValue { get; set; }
        public object SavedCustomerNameValue { get; set; }
        private void beSelectCustomer_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Falls back to -1 when no authorized agency is selected.
                int authorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;

                Velvotra.Common.WPF.Customer.Wnd_CustomerDir wnd_CustomerDir = new Wnd_CustomerDir()
                {
                    Title = "Выбор заказчика:",
                    AllowSelect = true,
                    AllowEdit = false,
                    AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                    WithSubDepartments = false,
                    AuthorizedAgencyId = authorizedAgencyId,
                    Mode = CustomerDirWindowMode.ModalSelect,
                };
                bool? res = wnd_CustomerDir.ShowDialog();

                if (res == true && wnd_CustomerDir.SelectedCustomer != null)
                {
                    // If the selected IDs cannot be converted to an int, the exception lands in
                    // the catch below, and both saved values keep their previous contents.
                    SavedCustomerIdValue = Convert.ToInt32(wnd_CustomerDir.SelectedItemsIDs);
                    SavedCustomerNameValue = wnd_CustomerDir.SelectedItemsText;
                    // Only the name raises a change notification; the id is read directly when OK
                    // is pressed.
                    OnPropertyChanged("SavedCustomerNameValue");
                }
            }
            catch (Exception)
            {
                DXMessageBox.Show(this, "Ошибка при выборе заказчика", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            DateTime SavedDateBegin = new DateTime();
            DateTime SavedDateEnd = new DateTime();

            string selectedConfigurationName = cbConfiguration.SelectedItem as string;
            // Every check runs even after one fails, so the operator may see several messages
            // before the export is refused.
            bool error = false;
            if (selectedConfigurationName == null || string.IsNullOrWhiteSpace(selectedConfigurationName))
            {
                System.Windows.MessageBox.Show("Не выбрана конфигурация", "Выгрузка в 1с", MessageBoxButton.OK, MessageBoxImage.Error);
                error = true;
            }
            if (SavedCustomerIdValue == null)
            {
                System.Windows.MessageBox.Show("Не выбран заказчик", "Выгрузка в 1с", MessageBoxButton.OK, MessageBoxImage.Error);
                error = true;
            }
            try
            {
                // A value that cannot be converted throws and is reported by the catch below as
                // invalid dates.
                SavedDateBegin = Convert.ToDateTime(dateStart.EditValue).Date;
                SavedDateEnd = Convert.ToDateTime(dateEnd.EditValue).Date;
                // The start may equal the end; only a start later than the end is rejected.
                if (SavedDateBegin.Ticks > SavedDateEnd.Ticks)
                {
                    System.Windows.MessageBox.Show("Неверно заполнены даты", "Выгрузка в 1с", MessageBoxButton.OK, MessageBoxImage.Error);
                    error = true;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Неверно заполнены даты", "Выгрузка в 1с", MessageBoxButton.OK, MessageBoxImage.Error);
                error = true;
            }

            if (!error)
            {
                IsDataLoading = true;
                // Disabled so a second export cannot start while one is running; the completion
                // handler enables it again.
                btnOK.IsEnabled = false;
                // The order of this array must match the indices read back in Export1cXML.
                _myBackgroundWorker.UseBackgroundWorker(Export1cXML, Export1cXMLCompleted, new object[] { _parent, SavedDateBegin, SavedDateEnd, selectedConfigurationName, SavedCustomerIdValue });
            }
        }

        void Export1cXML(object sender, DoWorkEventArgs args)
        {
            // If the argument is not an object array, no export runs and the result stays null,
            // which the completion handler reports as a failure.
            object[] arr = args.Argument as object[];
            if (arr != null)
            {
                object parent = arr[0];
                DateTime dateBegin = (DateTime)arr[1];
                DateTime dateEnd = (DateTime)arr[2];
                string configuration = arr[3].ToString();
                // The id was stored as an int by the customer selection handler and is converted
                // back here.
                int customerid = Convert.ToInt32(arr[4]);

                Velvotra.Client.Operator.Integration1с.Integration1c integration = new Velvotra.Client.Operator.Integration1с.Integration1c();
                args.Result = integration.export1cXML(parent, dateBegin, dateEnd, configuration, customerid);
            }

        }

        void Export1cXMLCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // Runs before the outcome is checked, so the window becomes usable again whether the
            // export succeeded or failed.
            IsDataLoading = false;
            btnOK.IsEnabled = true;
            // Success is judged by the absence of an error and a non-blank result text, which is
            // shown to the operator; an error or a null or blank result is reported as a failure,
            // with the error message appended when one is present.
            if (args.Error == null && !string.IsNullOrWhiteSpace(args.Result?.ToString()))
            {
                System.Windows.MessageBox.Show("Данные успешно экспортированы!\r\n" + args.Result.ToString(), "Экспорт 1с", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                System.Windows.MessageBox.Show("Данные не были экспортированы! " + (!string.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : string.Empty), "Экспорт 1с", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
