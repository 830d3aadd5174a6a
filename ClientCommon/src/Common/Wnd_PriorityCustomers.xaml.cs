/*
 * Lists the priority customers, lets users add them from the customer directory, delete them, or
 * bulk-import them by INN from an Excel file. Every server call runs through one shared background
 * worker. IsDataLoading is set before each call and cleared in its completion callback. The loaded
 * list lives in a plain List, so each change is followed by a Customers notification and an
 * explicit grid refresh. The Excel import reads the first sheet on the worker, sends INNs to the
 * server in batches, and then reloads the whole list from the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Common
{
    public partial class Wnd_PriorityCustomers : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// A plain List raises no collection events, so every mutation below calls
        /// OnPropertyChanged and mgrid.RefreshData by hand.
        /// </summary>
        public List<Customer> Customers { get; } = new List<Customer>();
        /// <summary>
        /// A dependency property defaulting to false. It is set to true before each background call
        /// and reset in its completion callback.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(Wnd_PriorityCustomers), new PropertyMetadata(false));
        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        public bool CanEdit
        {
            get { return PermissionSet.LocalPermissions["Customer", "PriorityEdit"]; }
        }

        public bool CanLoad
        {
            get { return PermissionSet.LocalPermissions["Customer", "PriorityLoad"]; }
        }

        /// <summary>
        /// One worker instance is shared by refresh, add, delete and import.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        public Wnd_PriorityCustomers()
        {
            InitializeComponent();
        }

        private void RefreshData()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) => args.Result = ServerProxyCommon.Instance.GetPriorityCustomers(),
                (o, args) =>
                {
                    // A null result leaves the current list untouched. Otherwise the list is
                    // replaced wholesale with the server's copy.
                    if (args.Result != null)
                    {
                        var result = args.Result as Customer[];
                        Customers.Clear();
                        Customers.AddRange(result);
                        OnPropertyChanged("Customers");
                        mgrid.RefreshData();

                    }
                    IsDataLoading = false;
                });
        }

        private void AddPriorityCustomer(int[] custIds)
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) => args.Result = ServerProxyCommon.Instance.AddPriorityCustomer(custIds),
                (o, args) =>
                {
                    // Appends only the customers the server returns for the requested ids rather
                    // than reloading the whole list.
                    if (args.Result != null)
                    {
                        var result = args.Result as Customer[];
                        Customers.AddRange(result);
                        OnPropertyChanged("Customers");
                        mgrid.RefreshData();
                    }
                    IsDataLoading = false;
                });
        }

        private void DeletePriorityCustomer(Customer info)
        {
            IsDataLoading = true;
           
            _myBackgroundWorker.UseBackgroundWorker((o, args) =>
            {
                ServerProxyCommon.Instance.DeletePriorityCustomer(info);
            },
                                                    (o, args) =>
                                                    {
                                                        // On failure the row stays in the list and the error
                                                        // text is shown. On success the same object is
                                                        // removed locally without refetching.
                                                        if (args.Error != null)
                                                        {
                                                            IsDataLoading = false;
                                                            DXMessageBox.Show("Заказчик не был удален! " + args.Error.Message, "Ошибка",
                                                                              MessageBoxButton.OK, MessageBoxImage.Error);
                                                            return;
                                                        }
                                                        Customers.Remove(info);
                                                        OnPropertyChanged("Customers");
                                                        mgrid.RefreshData();
                                                        IsDataLoading = false;
                                                    });
        }

        private void GetDataFromExml(object sender, DoWorkEventArgs args)
        {
            // Expects the object array built in exportButton_OnItemClick, with the file path at
            // index 0. Any other argument does nothing.
            object[] arg = args.Argument as object[];
            if (arg != null)
            {
                string link = arg[0].ToString();

                var spreadsheetControl = new SpreadsheetControl
                {
                    AllowDrop = false
                };
                
                // Fails the job with a warning if the file cannot be loaded or has no worksheets.
                // The exception becomes the completion handler's error.
                if (!spreadsheetControl.LoadDocument(link) || !(spreadsheetControl.Document?.Worksheets?.Count > 0))
                    throw new WarningException("Неверный формат файла Excel");

                Worksheet workSheet = spreadsheetControl.Document.Worksheets[0];
                List<Customer> customerList = new List<Customer>();
                try
                {
                    var xrange = workSheet.GetUsedRange();
                    int rCnt = 0;
                    // Scans column A for the header cell, normalised by turning CR-LF into a
                    // space, trimming and lower-casing it. The scan stops at row 10, or at the
                    // last used row if the range has 11 rows or fewer. The increment below starts
                    // data on the next row. For example, a header in row 2 means data from row 3.
                    // With no header in a 50-row sheet, reading starts at row 11.
                    while (workSheet.Cells[rCnt, 0].DisplayText.Replace("\r\n", " ").Trim().ToLower() != "инн" && (xrange.RowCount - 1 <= 10 ? rCnt < xrange.RowCount - 1 :rCnt < 10))
                        rCnt++;
                    rCnt++;
                    for (int rw = rCnt; rw <= xrange.RowCount - 1; rw++)
                    {
                        int j = 0;
                        Customer customer = new Customer();
                        try
                        {
                            // Only column A, the INN, is read. A cell that throws yields an empty
                            // INN, and blank INNs are skipped.
                            customer.INN = workSheet.Cells[rw, j++].DisplayText.Replace("\r\n", " ").Trim();

                        }
                        catch
                        {
                            customer.INN = string.Empty;
                        }

                        if (!string.IsNullOrWhiteSpace(customer.INN))
                        {
                            customerList.Add(customer);
                        }

                        // Every 500 collected INNs are sent to the server and the buffer is
                        // cleared, so a 1,200-row file is sent as batches of 500, 500 and 200.
                        if (customerList.Count >= 500)
                        {
                            ServerProxyCommon.Instance.SavePriorityCustomers(customerList.ToArray());
                            customerList.Clear();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Sends whatever is left in the buffer, which may be an empty array. This also
                    // runs when reading stopped on an exception.
                    ServerProxyCommon.Instance.SavePriorityCustomers(customerList.ToArray());
                }
            }
        }

        private void GetDataFromExmlCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            IsDataLoading = false;
            // Success reloads the full list from the server because the import does not return the
            // saved customers.
            if (!string.IsNullOrWhiteSpace(args.Error?.Message))
            {
                DXMessageBox.Show("Данные из файла не были загружены! " + args.Error.Message, "Загрузка Excel файла",
                                  MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                DXMessageBox.Show("Данные из файла успешно загружены!", "Загрузка excel файла", MessageBoxButton.OK,
                                  MessageBoxImage.Information);
                RefreshData();
            }
        }

        private void Wnd_PriorityCustomers_OnLoaded(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void refreshButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            RefreshData();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshData();
        }

        private void btnFilterClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears both the grid-wide filter expression and each column's auto-filter value.
            mgrid.FilterString = string.Empty;

            foreach (var column in mgrid.Columns)
            {
                column.AutoFilterValue = null;
            }
        }

        private void addButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var wnd = new Wnd_CustomerDir
            {
                Title = "Выбор заказчика:",
                AllowSelect = true,
                AllowEdit = false,
                AllowAdd = false,
                AuthorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1,
                WithSubDepartments = true,
                Mode = CustomerDirWindowMode.SimpleView
            };

            if (wnd.ShowDialog() == true)
            {
                if (wnd.SelectedCustomer != null || wnd.SelectedCustomers != null && wnd.SelectedCustomers.Any())
                {
                    // The picker returns ids as a comma-separated string. Ids already in Customers
                    // are dropped, so "3,7" with 3 present sends only [7]. Convert.ToInt32 throws
                    // on a non-numeric entry.
                    var selectedItemIds = wnd.SelectedItemsIDs.Split(',');
                    
                    List<int> custIds= new List<int>();
                    foreach (string id in selectedItemIds)
                    {
                        if (Customers.Count(c => c.Id == Convert.ToInt32(id)) == 0)
                        {
                            custIds.Add(Convert.ToInt32(id));
                        }
                    }

                    // No server call is made when every chosen customer is already a priority
                    // customer.
                    if(custIds.Any())
                        AddPriorityCustomer(custIds.ToArray());
                }
            }
        }

        private void deleteButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var infoRow = mgrid.SelectedItem as Customer;
            if (infoRow == null)
            {
                DXMessageBox.Show("Не выбрана строка для удаления.", "Ошибка", MessageBoxButton.OK,
                                  MessageBoxImage.Error);
                return;
            }
            var res = DXMessageBox.Show("Вы действительно хотите удалить заказчика из списка приоритетных?", "Внимание",
                                        MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
                DeletePriorityCustomer(infoRow);
        }

        private void exportButton_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Runs the Excel import. Anything other than Yes, including Cancel, aborts before a
            // file is chosen.
            if (DXMessageBox.Show("Удостоверьтесь, что в импортуруемом EXCEL файле имеются\r\nвсе перечисленные колонки и они находятся на первом листе в таком порядке:\r\n" +
                                  "1. ИНН\r\n" +
                                  "Продолжить?",
                                  "Внимание", MessageBoxButton.YesNoCancel, MessageBoxImage.Information) !=
                MessageBoxResult.Yes)
                return;

            var dialog = new OpenFileDialog {Filter = "Файл Excel|*.XLSX;*.XLS"};
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                IsDataLoading = true;
                // The file name is wrapped in a one-element array to match how GetDataFromExml
                // reads arg[0].
                _myBackgroundWorker.UseBackgroundWorker(GetDataFromExml, GetDataFromExmlCompleted, new object[] {dialog.FileName});
            }
        }
    }
}
