/*
 * Provides the dialog for entering or editing a national project's code, name, actual flag and
 * responsible customers, with the caller reading the results back from its public properties. The
 * parent-taking constructor sets the parent fields before the XAML loads. The Loaded handler then
 * announces the bound properties, because none of them raise change notifications on their own. OK
 * closes the dialog with a true result unless the input is empty. The customer picker converts
 * between this window's space-separated id list and the picker's comma-separated one.
 */
using System.ComponentModel;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Common
{
    public partial class Wnd_NationalProjectEdit : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public string NationalProjectCode { get; set; }

        public string ProjectName { get; set; }

        public bool Actual { get; set; }

        public bool IsHeadLevel { get; set; }

        public bool IsHadParent { get; set; }

        public int ParentId { get; set; }

        public bool IsEditForm { get; set; }

        public string CustIds { get; set; }

        public string CustNames { get; set; }

        /// <summary>
        /// The head-level checkbox is offered only for a new project, and only when the chosen
        /// parent is itself a top-level project.
        /// </summary>
        public bool HeadLevelCheckerVisibility
        {
            get { return !IsHadParent && !IsEditForm; }
        }

        public bool UseNationalProjectCustomer
        {
            // Read from the global parameter store on every access, so it is not fixed when the
            // window is created.
            get { return Parameters.Instance["UseNationalProjectCustomer"]; }
        }


        public Wnd_NationalProjectEdit()
        {
            InitializeComponent();
        }

        public Wnd_NationalProjectEdit(NationalProject parent)
        {
            // A parent whose own ParentId is 0 is a top-level project, so a child of it can still
            // be head level. Only a deeper parent sets IsHadParent. A null parent leaves ParentId
            // at 0.
            if (parent != null && parent.ParentId != 0) IsHadParent = true;
            if (parent != null) ParentId = parent.NationalProjectId;
            InitializeComponent();
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Auto-properties assigned after construction but before showing are not seen by
            // bindings until these notifications are raised.
            OnPropertyChanged("NationalProjectCode");
            OnPropertyChanged("ProjectName");
            OnPropertyChanged("Actual");
            OnPropertyChanged("CustNames");
            OnPropertyChanged("HeadLevelCheckerVisibility");
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Saving is refused only when both the code and the name are blank. Filling either one
            // is enough to return a true DialogResult.
            if (string.IsNullOrWhiteSpace(NationalProjectCode) && string.IsNullOrWhiteSpace(ProjectName))
            {
                DXMessageBox.Show(this, "Не заполнены данные!", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        
        private void OnNameEdit_OnClick(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_CustomerDir
            {
                Title = "Ответственный исполнитель",
                AllowSelect = true,
                AllowEdit = PermissionSet.LocalPermissions["Customer", "Edit"],
                AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                WithSubDepartments = true,
                Mode = CustomerDirWindowMode.SimpleView,
                SelectedItemsIDs = !string.IsNullOrWhiteSpace(CustIds) ? CustIds.Replace(' ', ',') : null
            };
            if (wnd.ShowDialog() == true)
            {
                if (wnd.SelectedCustomer != null)
                {
                    if (!string.IsNullOrEmpty(wnd.SelectedItemsIDs))
                    {
                        // The picker's "12,45" is stored back as "12 45". An empty id string from
                        // a confirmed selection is reported as an error instead, leaving the
                        // previous values unchanged.
                        CustIds = wnd.SelectedItemsIDs.Replace(',', ' ');
                        CustNames = wnd.SelectedItemsText;
                        OnPropertyChanged("CustNames");
                    }
                    else
                    {
                        DXMessageBox.Show("Ошибка при выборе", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }
    }
}
