/*
 * Edits a tree of criteria in a grid and saves it to the server. The first content render loads
 * the catalog, wraps it in Wnd_CatalogCriteriaContextVM and builds OosCodeDictionary for display.
 * Add, Copy and Remove change the view-model list and the underlying data together. Save runs
 * Check's three structural tests before sending only modified rows. Closing with unsaved changes
 * asks whether to save. A successful Save_Click reloads everything.
 */
using Velvotra.Common.WPF.Criteria.ViewModel;
using DevExpress.Xpf.Grid;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

#nullable disable
namespace Velvotra.Common.WPF.Criteria
{
    public partial class Wnd_CatalogCriteria : DevExpress.Xpf.Core.DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Guards OnContentRendered so LoadMainData runs once, on the first render only.
        /// </summary>
        private bool _OnContentRendered_ignore;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler to a local first so a subscriber removed between the null test and
        /// the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged == null)
                return;
            propertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public object OwnerAny
        {
            set => GlobalOperatorInfo.Owner(this, value);
        }

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            // On the first call the flag is false, so the assignment sets it to true and the
            // negation makes the condition false, and loading proceeds. Every later call returns
            // at the first operand.
            if (_OnContentRendered_ignore || !(_OnContentRendered_ignore = true))
                return;
            this.mwindow_Loaded(this, null);
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e) => this.LoadMainData();

        public Wnd_CatalogCriteria()
        {
            this.InitializeComponent();
            // These calls follow InitializeComponent because gridcntrl exists only after the
            // markup is loaded.
            GlobalOperatorInfo.SetStartPosAndSize(this);
            GlobalOperatorInfo.SetColWidths(this, this.gridcntrl);
        }

        private Dictionary<string, string> _oosCodeDictionary = null;

        public Dictionary<string, string> OosCodeDictionary
        {
            get => this._oosCodeDictionary;
            set
            {
                this._oosCodeDictionary = value;
                // Raises the event so that bindings on the lookup refresh when it is replaced by a
                // reload.
                this.OnPropertyChanged(nameof(OosCodeDictionary));
            }
        }

        public Wnd_CatalogCriteriaContextVM Wnd_CatalogCriteriaContextVM { get; set; }

        private void LoadMainData()
        {
            Wnd_CatalogCriteriaContext data = null;
            // data is assigned inside the delegate passed to
            // GlobalOperatorInfo.ThrowNewAsyncAction, and is read on the next line.
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка справочника АРМ", () => data = ServerProxyCommon.Instance.GetWnd_CatalogCriteria());
            this.Wnd_CatalogCriteriaContextVM = new Wnd_CatalogCriteriaContextVM(data);
            this.Wnd_CatalogCriteriaContextVM.GetData().HasChanges_Prepare(true);
            // A blank code is inserted so the lookup offers an empty choice. It is added after
            // HasChanges_Prepare has been called.
            data.CriteriaOosCodes.Insert(0, new CriteriaOosCode()
            {
                Code = "",
                Name = ""
            });
            // Each label is the bracketed code followed by the name, so Code "A1" and Name "X"
            // give "[A1]X", and the blank entry gives "[]". A repeated code makes ToDictionary
            // throw ArgumentException.
            this.OosCodeDictionary = data.CriteriaOosCodes.ToDictionary<CriteriaOosCode, string, string>(x => x.Code, x => "[" + x.Code + "]" + x.Name);
            this.OnPropertyChanged("Wnd_CatalogCriteriaContextVM");
        }

        private bool Check()
        {
            // Only rows that are not deleted or detached take part in the checks.
            CriteriaVM[] liveCriterias = this.Wnd_CatalogCriteriaContextVM.Criterias.Where<CriteriaVM>(x => !x.GetData().IsDeletedOrDetachedState()).ToArray<CriteriaVM>();
            // First rule: an actual folder must sit at the root. A null Parent counts as the root
            // marker -1, so only folders with a real parent are collected here.
            CriteriaVM[] foldersWithParent = liveCriterias.ToArray<CriteriaVM>().Where<CriteriaVM>(x => x.IsFolder).ToArray<CriteriaVM>().Where<CriteriaVM>(x => x.Actual).Where<CriteriaVM>(x =>
            {
                int? parent = x.Parent;
                int rootMarker = -1;
                return (parent ?? rootMarker) != rootMarker;
            }).ToArray<CriteriaVM>();
            if (foldersWithParent.Count<CriteriaVM>() != 0)
            {
                // Parent names are cut to 15 characters and the whole list to 300. Answering Yes
                // ignores this rule and goes on to the next check, while No stops the save.
                MessageBoxResult messageBoxResult = DevExpress.Xpf.Core.DXMessageBox.Show((FrameworkElement)this, "шаблон должен быть только корневым элементом \r\n" + string.Join("\r\n", (foldersWithParent.Select<CriteriaVM, string>(x => x.GetData()?.GetCriteriaParent()?.Criteria_Name?.Truncate(15, false) + " -> " + x.Criteria_Name)).ToArray<string>()).Truncate(300, false), "Игнорировать ошибку?", MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.No)
                    return false;
            }
            // Second rule: every actual root must be a folder.
            CriteriaVM[] rootsNotFolders = liveCriterias.ToArray<CriteriaVM>().Where<CriteriaVM>(x =>
            {
                int? parent = x.Parent;
                int rootMarker = -1;
                return (parent ?? rootMarker) == rootMarker;
            }).ToArray<CriteriaVM>().Where<CriteriaVM>(x => x.Actual).Where<CriteriaVM>(x => !x.IsFolder).ToArray<CriteriaVM>();
            if (rootsNotFolders.Count<CriteriaVM>() != 0)
            {
                MessageBoxResult messageBoxResult = DevExpress.Xpf.Core.DXMessageBox.Show((FrameworkElement)this, "корневым элементом должен быть только шаблон \r\n" + string.Join("\r\n", (rootsNotFolders.Select<CriteriaVM, string>(x => x.Criteria_Name)).ToArray<string>()).Truncate(300, false), "Игнорировать ошибку?", MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.No)
                    return false;
            }
            CriteriaVM[] actualIndicators = liveCriterias.Where<CriteriaVM>(x => x.Actual && x.IsIndicator).ToArray<CriteriaVM>();
            // Third rule: an actual indicator may not have another actual indicator as its parent.
            // The parent is found by matching its Id to the child's Parent with lifted nullable
            // equality, so two nulls also count as a match.
            CriteriaVM[] indicatorsUnderIndicators = actualIndicators.Where<CriteriaVM>(x => actualIndicators.FirstOrDefault<CriteriaVM>(y =>
            {
                int? id = y.Id;
                int? parent = x.Parent;
                return id.GetValueOrDefault() == parent.GetValueOrDefault() & id.HasValue == parent.HasValue;
            })?.IsIndicator ?? false).ToArray<CriteriaVM>();
            if (indicatorsUnderIndicators.Count<CriteriaVM>() != 0)
            {
                MessageBoxResult messageBoxResult = DevExpress.Xpf.Core.DXMessageBox.Show((FrameworkElement)this, "показатель не может быть дочерним показателю \r\n" + string.Join("\r\n", (indicatorsUnderIndicators.Select<CriteriaVM, string>(x => x.Criteria_Name)).ToArray<string>()).Truncate(300, false), "Игнорировать ошибку?", MessageBoxButton.YesNo);
                if (messageBoxResult == MessageBoxResult.No)
                    return false;
            }
            // Reached when no rule fails or the user chooses to ignore every failure.
            return true;
        }

        private bool Save()
        {
            if (!this.Check())
                return false;
            // Unmodified rows are dropped before sending, so only changes go to the server.
            this.Wnd_CatalogCriteriaContextVM.GetData().RemoveNonModified();
            bool retofexec = false;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение", () => retofexec = ServerProxyCommon.Instance.SetWnd_CatalogCriteria(this.Wnd_CatalogCriteriaContextVM.GetData()));
            // Returns the server's result, or false when Check was declined.
            return retofexec;
        }

        private void wndEdit_Closing(object sender, CancelEventArgs e)
        {
            // A window without changes closes with no prompt.
            if (this.Wnd_CatalogCriteriaContextVM.GetData().HasChanges(true) == DataRowState.Unchanged)
                return;
            switch (DevExpress.Xpf.Core.DXMessageBox.Show((FrameworkElement)this, "Сохранить?", "Сохранение", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.None:
                    break;
                case MessageBoxResult.OK:
                    break;
                case MessageBoxResult.Cancel:
                    // Cancel keeps the window open.
                    e.Cancel = true;
                    break;
                case MessageBoxResult.Yes:
                    // A failed or declined save keeps the window open.
                    if (!this.Save())
                        e.Cancel = true;
                    this.DialogResult = new bool?(true);
                    break;
                case MessageBoxResult.No:
                    // No closes without saving.
                    this.DialogResult = new bool?(false);
                    break;
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            CriteriaVM sel = this.gridcntrl.SelectedItem as CriteriaVM;
            // Replaces the selection with the view model of the selected row's parent, so the
            // command receives the parent, or null when nothing matches.
            sel = this.Wnd_CatalogCriteriaContextVM.Criterias.FirstOrDefault<CriteriaVM>(x => x.GetData() == sel?.GetData()?.GetCriteriaParent());
            this.Wnd_CatalogCriteriaContextVM.AddNewRootUniformLotCriteriaCommand.Execute(sel);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (!this.Save())
                return;
            // After a successful save the data is reloaded from the server, replacing the view
            // model and the lookup.
            this.LoadMainData();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            CriteriaVM criteriaVm = this.gridcntrl.SelectedItems.OfType<CriteriaVM>().FirstOrDefault<CriteriaVM>();
            if (criteriaVm == null)
                return;
            // Only rows in the added state, which have never been saved, can be removed. Any other
            // row only produces a message.
            if (!criteriaVm.GetData().IsAddedState())
            {
                DevExpress.Xpf.Core.DXMessageBox.Show((FrameworkElement)this, "Удаление допустимо только для несохранённых элементов");
            }
            else
            {
                // The row is marked deleted or detached and then dropped from the view-model list.
                criteriaVm.GetData().SetDeletedOrDetachedState();
                this.Wnd_CatalogCriteriaContextVM.Criterias.Remove(criteriaVm);
            }
        }

        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            CriteriaVM input = this.gridcntrl.SelectedItems.OfType<CriteriaVM>().FirstOrDefault<CriteriaVM>();
            if (input == null)
                return;
            this.Copy(input, null);
        }

        /// <summary>
        /// Deep-copies input and its subtree. Each copy gets the added state, a new Id and the
        /// given parent, with null for the top copy. The copy is added to both the data and the
        /// view-model collections, and then the method recurses on each child.
        /// </summary>
        private void Copy(CriteriaVM input, Velvotra.Messages.Entities.Criteria parent)
        {
            Velvotra.Messages.Entities.Criteria data = input.GetData().CreateCopy<Velvotra.Messages.Entities.Criteria>();
            data.SetAddedStateAndGenerateId();
            data.SetCriteriaParent(parent);
            this.Wnd_CatalogCriteriaContextVM.GetData().Criterias.Add(data);
            this.Wnd_CatalogCriteriaContextVM.Criterias.Add(new CriteriaVM(data));
            // Children are matched to the source Id using lifted nullable equality. The array is
            // built first so that the copies the recursion adds to Criterias do not disturb this
            // enumeration.
            foreach (CriteriaVM child in this.Wnd_CatalogCriteriaContextVM.Criterias.Where<CriteriaVM>(x =>
            {
                int? childParent = x.Parent;
                int? id = input.Id;
                return childParent.GetValueOrDefault() == id.GetValueOrDefault() & childParent.HasValue == id.HasValue;
            }).ToArray<CriteriaVM>().ToArray<CriteriaVM>())
                this.Copy(child, data);
        }
    }
}
