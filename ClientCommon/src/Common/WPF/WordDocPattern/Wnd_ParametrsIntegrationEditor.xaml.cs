/*
 * Edits ParametrsIntegration records and their Calcs children, loaded from the server into
 * CurrentParametrsIntegrations. The build action loads uniform head, preference and
 * customer-requirement rows for the chosen type and id. It then hands them, with the selected
 * parameter, to the pieChecker and pieContent preview controls and the three uniform controls.
 * Each entity tracks its own change state, and ChangesCount counts the records that are changed
 * themselves or through any calc. Saving, whether by button or on closing, sends only those
 * records. Build also pushes a parameter list into a static on UC_ParametrsIntegrationElement, and
 * closing resets that class's last-loaded time.
 */
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
namespace Velvotra.Common.WPF.WordDocPattern
{
    public partial class Wnd_ParametrsIntegrationEditor : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Write-only: the assigned value is passed, with this window, to GlobalOperatorInfo.Owner.
        /// </summary>
        public object OwnerAny
        {
            set { GlobalOperatorInfo.Owner(this, value); }
        }

        public ParametrsIntegration[] CurrentParametrsIntegrations { get; set; }

        public string[] UniformTypes
        {
            get
            {
                // build_Click parses the selected string with TryEnum into three enums: the
                // Uniform_Head, Uniform_Preference and Uniform_CustomerRequirement types.
                return new string[] { Uniform_Head.TypeEnum.ForOrder.ToString(),
                    Uniform_Head.TypeEnum.ForCompetition.ToString() };
            }
        }

        public string[] BuildModes
        {
            get
            {
                // build_Click compares these literals directly. "window" uses the in-memory list,
                // including unsaved edits, while "server" fetches a fresh copy.
                return new string[] { "window", "server" };
            }
        }

        public string[] IfMethodNames
        {
            get { return ParametrsIntegrationCalc.IfMethodNames; }
        }

        public string[] ThenMethodNames
        {
            get { return ParametrsIntegrationCalc.ThenMethodNames; }
        }

        public string[] CalcTypes
        {
            get
            {
                return ParametrsIntegration.CalcTypes;
            }
        }

        public Wnd_ParametrsIntegrationEditor()
        {
            InitializeComponent();
        }

        private void wndMain_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the uniform id that build_Click last stored in Parameters.PerInstance.
            tbUniformId.Text = Parameters.PerInstance.Wnd_ParametrsIntegrationEditor_tbUniformId_Text;
            LoadData();
        }

        private void LoadData()
        {
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка параметров", () =>
            {
                CurrentParametrsIntegrations = ServerProxyCommon.Instance.GetParametrsIntegration();
            });
            OnPropertyChanged("CurrentParametrsIntegrations");
        }

        public bool IsCalcSewedCode_Visibility { get; set; }
        private void build_Click(object sender, RoutedEventArgs e)
        {
            // The preview controls are cleared first, so if validation fails they stay empty
            // instead of showing the previous parameter.
            pieChecker.Value_IsChecked = null;
            pieContent.Value = null;
            pieChecker.ParametrName = null;
            pieContent.ParametrName = null;

            ParametrsIntegration pi = dgMain.SelectedItem as ParametrsIntegration;
            // Build needs all three inputs: a uniform type, a non-blank id and a selected grid
            // row.
            if (string.IsNullOrWhiteSpace(cbUniformType.SelectedValue?.ToString()) || string.IsNullOrWhiteSpace(tbUniformId.Text) || pi == null)
            {
                DXMessageBox.Show("не ведены данные");
                return;
            }
            // The id is stored for the next load only after validation passes.
            Parameters.PerInstance.Wnd_ParametrsIntegrationEditor_tbUniformId_Text = tbUniformId.Text;
            var mode = cbUniformType.SelectedValue.ToString().TryEnum<Uniform_Head.TypeEnum>();
            var modePref = cbUniformType.SelectedValue.ToString().TryEnum<Uniform_Preference.TypeEnum>();
            var modeCustReq = cbUniformType.SelectedValue.ToString().TryEnum<Uniform_CustomerRequirement.TypeEnum>();
            var uid = tbUniformId.Text.ToInt();
            Uniform_Head[] heads = null;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка общих требвоаний", () =>
            {
                heads = ServerProxyCommon.Instance.GetUniform_Head(mode, uid);
            });

            Uniform_Preference[] prefs = null;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка преференций", () =>
            {
                prefs = ServerProxyCommon.Instance.GetUniform_Preference(modePref, uid);
            });

            Uniform_CustomerRequirement[] custReq = null;
            GlobalOperatorInfo.ThrowNewAsyncAction(this, "загрузка требований к участникам", () =>
            {
                custReq = ServerProxyCommon.Instance.GetUniform_CustomerRequirement(modeCustReq, uid);
            });


            ParametrsIntegration[] pis = CurrentParametrsIntegrations;
            // The build mode is chosen here but only checked below. Any value other than the two
            // known strings stops the build before any preview control is filled.
            if (cbBuildMode.SelectedValue?.ToString() == "server") pis = ServerProxyCommon.Instance.GetParametrsIntegration();

            if (cbBuildMode.SelectedValue?.ToString() != "window" && cbBuildMode.SelectedValue?.ToString() != "server")
            {
                DXMessageBox.Show("не выбран источник заполнения теста");
                return;
            }

            // The list is handed to a static setter on UC_ParametrsIntegrationElement rather than
            // to a single control instance.
            UC_ParametrsIntegrationElement._parametrsIntegration_Set(pis);

            pieChecker.ParametrName = pi.Name;
            pieContent.ParametrName = pi.Name;
            pieChecker.Document_attribs_HeadAttributes = heads;
            pieContent.Document_attribs_HeadAttributes = heads;
            pieChecker.IsCanEditableByUser = true;
            pieContent.IsCanEditableByUser = true;
            pieChecker.CheckBoxTitle = pi.Name;
            // Each uniform control is initialized in editable mode with its parsed type and loaded
            // rows. The preference and customer-requirement controls also receive the head rows.
            uniform_Head.Initialize(true, mode, heads.ToList());
            uniform_Preference.Initialize(true, modePref, prefs.ToList(), heads.ToList());
            uniform_CustomerRequirement.Initialize(true, modeCustReq, custReq.ToList(), heads.ToList());
            // IsCalcSewedCode_Visibility is a plain auto-property, so its change has to be raised
            // by hand.
            IsCalcSewedCode_Visibility = pieContent.IsCalcSewedCode;
            OnPropertyChanged("IsCalcSewedCode_Visibility");
        }

        private int ChangesCount()
        {
            // A record counts once, whether it changed itself or through one or more calcs. A
            // record with two edited calcs adds 1. Calcs also holds calcs marked deleted, so a
            // deletion counts too.
            return CurrentParametrsIntegrations.Count(x => !x.IsUnchangedState() || x.Calcs.Any(y => !y.IsUnchangedState()));
        }

        private void wndDocumentAttrib_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int changesCount = ChangesCount();
            if (changesCount != 0)
            {
                // Cancel keeps the window open, and No closes without saving. Yes saves and then
                // closes only if the server reports success.
                var dres = DXMessageBox.Show("Есть изменения количество=" + changesCount.ToString() + " сохранить?", "", MessageBoxButton.YesNoCancel);
                if (dres == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (dres == MessageBoxResult.Yes)
                {
                    var saveres = false;
                    GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение", () =>
                    {
                        // Uses the same filter as ChangesCount, so exactly the counted records are
                        // sent.
                        saveres = ServerProxyCommon.Instance.SetParametrsIntegration(CurrentParametrsIntegrations.Where(x => !x.IsUnchangedState() || x.Calcs.Any(y => !y.IsUnchangedState())).ToArray());
                    });

                    if (saveres == false)
                    {
                        DXMessageBox.Show("во время сохранения произошла ошибка");
                        e.Cancel = true;
                        return;
                    }
                }
            }
            // The shared last-loaded time is reset on every close that is not cancelled, including
            // one where changes were discarded.
            UC_ParametrsIntegrationElement.parametrsIntegration_LastLoadedDateTime = DateTime.MinValue;
        }

        private void btnAddCalc_Click(object sender, RoutedEventArgs e)
        {
            ParametrsIntegration pi = dgMain.SelectedItem as ParametrsIntegration;
            if (pi == null) return;
            // Sort is one past the highest Sort among non-deleted calcs, or 1 when there are none.
            // For example, sorts 1, 2 and 5 give 6; a deleted calc's sort is not considered.
            var piCalc = new ParametrsIntegrationCalc() { ParametrsIntegrationId = pi.Id, Sort = (pi.CalcsNonDeleted.Length == 0 ? 0 : pi.CalcsNonDeleted.Max(x => x.Sort)) + 1 };
            // Marking the calc as added gives it the state that ChangesCount and the save filter
            // pick up.
            piCalc.SetAddedStateAndGenerateId();
            pi.Calcs.Add(piCalc);
            // CalcsNonDeleted is derived from Calcs, so the record must announce it for the child
            // grid to refresh.
            pi.OnPropertyChanged("CalcsNonDeleted");
        }

        private void btnDeleteCalc_Click(object sender, RoutedEventArgs e)
        {
            ParametrsIntegration pi = dgMain.SelectedItem as ParametrsIntegration;
            var piCalc = dgMainChilds.SelectedItem as ParametrsIntegrationCalc;
            if (pi == null || piCalc == null) return;
            // The calc stays in Calcs with its state changed. It drops out of CalcsNonDeleted but
            // still counts as a change for saving.
            piCalc.SetDeletedOrDetachedState();
            pi.OnPropertyChanged("CalcsNonDeleted");
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing has changed, no server call is made.
            if (ChangesCount() == 0)
            {
                DXMessageBox.Show("нет изменений");
                return;
            }
            var saveres = false;

            GlobalOperatorInfo.ThrowNewAsyncAction(this, "сохранение", () =>
            {
                saveres = ServerProxyCommon.Instance.SetParametrsIntegration(CurrentParametrsIntegrations.Where(x => !x.IsUnchangedState() || x.Calcs.Any(y => !y.IsUnchangedState())).ToArray());
            });

            if (saveres == false)
            {
                DXMessageBox.Show("во время сохранения произошла ошибка");
                return;
            }
            // After a successful save, CurrentParametrsIntegrations is replaced with a fresh
            // server copy.
            LoadData();
        }
    }
}
