/*
 * A WPF dialog for entering a competition group's name, its genitive-case name, a code and an
 * availability flag. Callers assign the properties before showing the dialog and read them back
 * after it closes. The properties read and write the text boxes and checkbox directly rather than
 * holding values of their own. Pressing OK checks that both name fields hold text before
 * accepting; cancel always rejects.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Velvotra.Common
{
    /// <summary>
    /// Interaction logic for Wnd_CompetitionGroupEdit.xaml
    /// </summary>
    public partial class Wnd_CompetitionGroupEdit : INotifyPropertyChanged
    {
        #region Constructor

        public Wnd_CompetitionGroupEdit()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The getter trims the box's text, so leading or trailing spaces never reach the caller;
        /// the setter writes the value exactly as given.
        /// </summary>
        public string GroupName
        {
            get { return this.tbGroupName.Text.Trim(); }
            set { this.tbGroupName.Text = value; }
        }

        public string GroupNameGenitiveCase
        {
            get {  return this.tbGroupNameGenitiveCase.Text.Trim(); }
            set { this.tbGroupNameGenitiveCase.Text = value; }
        }

        public string GroupCode
        {
            get { return this.tbGroupCode.Text.Trim(); }
            set { this.tbGroupCode.Text = value; }
        }

        public bool AvailableForUse
        {
            // An indeterminate checkbox (IsChecked null) is read as available.
            get { return this.cbAvailableForUse.IsChecked ?? true; }
            set { this.cbAvailableForUse.IsChecked = value; }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Each name field is tested with IsNullOrWhiteSpace, matching the trimming getters, so "
        /// " counts as empty; an early return leaves the dialog open for correction.
        /// </summary>
        private void bOK_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(this.tbGroupName.Text))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не заполнено наименование группы!", "Добавление группы",
                                          MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (String.IsNullOrWhiteSpace(this.tbGroupNameGenitiveCase.Text))
            {
                DevExpress.Xpf.Core.DXMessageBox.Show(this, "Не заполнено наименование группы в родительном падеже!", "Добавление группы",
                                          MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // On a window shown with ShowDialog, assigning DialogResult closes it and becomes
            // ShowDialog's return value.
            this.DialogResult = true;
        }

        private void bCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first stops a handler removed between the null check
            // and the call from causing a null reference.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
