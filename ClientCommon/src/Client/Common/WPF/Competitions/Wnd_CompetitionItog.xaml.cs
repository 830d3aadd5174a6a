/*
 * Shows a window where the user picks which itog types to run for one competition, then sends the
 * choice to the server through ServerProxyCommon.CompItog. The choices are rows of a DataTable
 * with a bool TypeCheck column that the grid and the select-all checkbox edit. The select-all
 * checkbox sets every row's flag and locks the grid, and unchecking it clears every flag and
 * unlocks the grid. Users without the SelectItogType permission start with select-all on and
 * cannot change it.
 */
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using DevExpress.Xpf.Core;
using Velvotra.Security;

namespace Velvotra.Client.Common.WPF.Competitions
{
    /// <summary>
    /// Логика взаимодействия для Wnd_CompetitionItog.xaml
    /// </summary>
    public partial class Wnd_CompetitionItog : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Competition id from the constructor, passed unchanged to every CompItog call.
        /// </summary>
        private int _compId;

        #region Property

        /// <summary>
        /// Nullable so a three-state checkbox can bind to it; the setter only raises
        /// PropertyChanged when the value actually changes.
        /// </summary>
        private bool? _isSelectAll = false;
        public bool? IsSelectAll
        {
            get
            {
                return _isSelectAll;
            }
            set
            {
                if(_isSelectAll!=value)
                {
                    _isSelectAll = value;
                    OnPropertyChanged("IsSelectAll");
                }
            }
        }

        /// <summary>
        /// One row per itog type: TypeCheck (selected), TypeName (label), TypeValue (code sent to
        /// the server).
        /// </summary>
        private DataTable _dtItogType = new DataTable("CompItog");
        public DataTable ItogTypes
        {
            get { return _dtItogType; }
            set
            {
                _dtItogType = value;
                OnPropertyChanged("ItogTypes");
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Constructor

        public Wnd_CompetitionItog(int compId, string compCode)
        {
            InitializeComponent();

            _compId = compId;
            base.Title = base.Title + " Торги №" + compCode + ".";

            // The column order must match the argument order of the Rows.Add calls below.
            _dtItogType.Columns.Add("TypeCheck", typeof(bool));
            _dtItogType.Columns.Add("TypeName", typeof(string));
            _dtItogType.Columns.Add("TypeValue", typeof(int));

            _dtItogType.Rows.Add(false, "Определение предложений с превышением стартовой цены", 1);
            _dtItogType.Rows.Add(false, "Определение предложений с неполным лотом", 2);
            _dtItogType.Rows.Add(false, "Определение Лотов с  отказом в допуске  всех участников", 3);
            _dtItogType.Rows.Add(false, "Определение Лотов с отсутствием предложений", 4);
            _dtItogType.Rows.Add(false, "Определение Лотов с единственным предложением", 5);
            _dtItogType.Rows.Add(false, "Проставление рейтинга у участников", 10);

            OnPropertyChanged("ItogTypes");
            // Without the permission, select-all is forced to true and its checkbox is disabled,
            // so such users can only run every type.
            this.IsSelectAll = !PermissionSet.LocalPermissions["Competition", "SelectItogType"];
            this.chbAllTypeItog.IsEnabled = PermissionSet.LocalPermissions["Competition", "SelectItogType"];
        }


        #endregion

        #region event handler

        private void btnCompItog_Click(object sender, RoutedEventArgs e)
        {
            bool isItog = false;
            // A null (indeterminate) value counts as not all, so the per-row selection is sent.
            if (IsSelectAll.HasValue && IsSelectAll.Value)
            {
                // Select-all sends a one-row table whose TypeValue is 0 instead of the listed
                // rows.
                DataTable dtTypeAll = new DataTable("CompItog");
                dtTypeAll.Columns.Add("TypeCheck", typeof(bool));
                dtTypeAll.Columns.Add("TypeName", typeof(string));
                dtTypeAll.Columns.Add("TypeValue", typeof(int));
                dtTypeAll.Rows.Add(true, "Обработка всех типов", 0);
                isItog = ServerProxyCommon.Instance.CompItog(_compId, dtTypeAll);
            }
            else
            {
                // Sends the whole table, unchecked rows included; each row carries its TypeCheck
                // flag.
                isItog = ServerProxyCommon.Instance.CompItog(_compId, ItogTypes);
            }

            // A false result is reported as not all offers of the competition having been
            // reviewed.
            if (isItog)
            {
                DXMessageBox.Show("Подведение итогов выполнено!", "Извещение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                DXMessageBox.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void tvItogTypeList_OnCellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // PostEditor commits the checkbox edit to the DataTable right away, so a click on the
            // button straight after still sees the new value.
            var tv = sender as TableView;
            tv?.PostEditor();
        }

        private void chbAllTypeItog_OnChecked(object sender, RoutedEventArgs e)
        {
            // The grid is locked while everything is selected, so no single row can be unchecked.
            this.gcItogTypeList.IsEnabled = false;
            foreach (DataRow row in _dtItogType.Rows)
            {
                row["TypeCheck"] = true;
            }
        }

        private void chbAllTypeItog_OnUnchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking clears every row, so the user starts the selection again from nothing.
            this.gcItogTypeList.IsEnabled = true;
            foreach (DataRow row in _dtItogType.Rows)
            {
                row["TypeCheck"] = false;
            }
        }
        #endregion
    }
}
