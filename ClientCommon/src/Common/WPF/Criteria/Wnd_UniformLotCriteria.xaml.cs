/*
 * A dialog window that loads a uniform lot's criteria context from the server, lets the user edit
 * it and saves it back, in the mode passed to the constructor. Loading is deferred to the first
 * ContentRendered, and the data goes into the Context view model. Saving and closing both go
 * through Save. On close, unsaved changes prompt Yes, No or Cancel, and wasSaved becomes the
 * DialogResult, so the caller learns whether any save succeeded while the window was open.
 */
using Velvotra.Common.WPF.Criteria.ViewModel;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Velvotra.Messages.Entities;
using DevExpress.Xpf.PivotGrid;
using System.Windows.Controls.Primitives;

namespace Velvotra.Common.WPF.Criteria
{
    /// <summary>
    /// Interaction logic for Wnd_UniformLotCriteria.xaml
    /// </summary>
    public partial class Wnd_UniformLotCriteria : DXWindow, INotifyPropertyChanged
    {
        int uniformlotid;
        Messages.Entities.UniformLotCriteria.TypeEnum mode;
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsReadOnly { get; set; }

        public DateTime? FirstPublicDate { get; set; }
        /// <summary>
        /// Bound flag passed into Context.Initializate when data is loaded.
        /// </summary>
        public bool IsPublicatedBeforeEisChanges
        {
            get
            {
                // True when the first publication came before the release date. Otherwise it
                // compares the current time with that date, and if the date is null the lifted
                // comparison yields false.
                if (FirstPublicDate.HasValue && Parameters.Is.NewEisChangesReleaseDate.HasValue &&
                    FirstPublicDate.Value < Parameters.Is.NewEisChangesReleaseDate.Value)
                {
                    return true;
                }
                else
                {
                    return DateTime.Now < Parameters.Is.NewEisChangesReleaseDate;
                }
            }
        }

        public object OwnerAny
        {
            set { GlobalOperatorInfo.Owner(this, value); }
        }

        /// <summary>
        /// Guards against running the load more than once if ContentRendered is raised again.
        /// </summary>
        private bool _OnContentRendered_ignore = false;
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            if (_OnContentRendered_ignore)
            {
                return;
            }
            _OnContentRendered_ignore = true;
            // Passes null event args because mwindow_Loaded ignores them.
            mwindow_Loaded(this, null);
        }

        void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMainData(uniformlotid);
        }

        public Wnd_UniformLotCriteriaContextVM Context { get; set; } = new Wnd_UniformLotCriteriaContextVM();
        bool wasSaved = false;
        public Wnd_UniformLotCriteria(int uniformlotid, Messages.Entities.UniformLotCriteria.TypeEnum mode, DateTime? firstPublicDate = null)
        {
            this.uniformlotid = uniformlotid;
            this.mode = mode;
            this.FirstPublicDate = firstPublicDate;
            InitializeComponent();
            GlobalOperatorInfo.SetStartPosAndSize(this);
            // Raised after InitializeComponent so bindings re-read the flag, which depends on
            // FirstPublicDate set just above.
            OnPropertyChanged("IsPublicatedBeforeEisChanges");
        }

        private void LoadMainData(int uniformlotid)
        {
            Messages.Entities.Wnd_UniformLotCriteriaContext context = null;
            // The lambda assigns context, which is read right after this call, so the server fetch
            // must be complete by then.
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка", () =>
            {
                context = ServerProxyCommon.Instance.GetWnd_UniformLotCriteriaContext(uniformlotid, mode);
            });

            Context.Initializate(context, IsPublicatedBeforeEisChanges);
            // Marks the freshly loaded data as the baseline for later change checks.
            context.HasChanges_Prepare(true);
        }

        private bool Save()
        {
            Context.GetData().HasChanges(true);
            bool retofexec = false;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение", () =>
            {
                retofexec = ServerProxyCommon.Instance.SetWnd_UniformLotCriteriaContext(mode, Context.GetData());
            });
            // Keeps any earlier success. For example, a successful save followed by a failed one
            // leaves wasSaved true.
            wasSaved |= retofexec;
            return retofexec;
        }

        private void wndEdit_Closing(object sender, CancelEventArgs e)
        {
            // Only prompts when the context data reports changes, and closes silently otherwise.
            if (Context.GetData().HasChanges(true) != System.Data.DataRowState.Unchanged)
            {
                var res = DXMessageBox.Show(this, "Сохранить?", "Сохранение", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                if (res == MessageBoxResult.Yes)
                {
                    // A failed save cancels the close so the edits are not lost.
                    if (!Save())
                        e.Cancel = true;
                    DialogResult = wasSaved;
                }
                else if (res == MessageBoxResult.No)
                    DialogResult = wasSaved;
                else if (res == MessageBoxResult.Cancel)
                    e.Cancel = true;
            }
            else
                DialogResult = wasSaved;
        }

        private void BbiSave_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Reloads after a successful save so the window shows the server's current state and a
            // fresh change baseline.
            if (Save())
                LoadMainData(uniformlotid);
        }
    }
}
