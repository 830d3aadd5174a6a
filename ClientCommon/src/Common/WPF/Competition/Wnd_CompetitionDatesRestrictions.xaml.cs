/*
 * Lets a user view the date-interval restrictions for competitions and, with the edit permission,
 * add, change and delete them. On load the window fetches the catalog of dates and builds an
 * in-memory table of the three interval parameters. It then loads the restrictions into
 * MaintDataSet, whose first table feeds the grid through MainDataSource. Add and edit open
 * Wnd_CompetitionDatesRestrictionAdd on a detached row and refuse a result that duplicates another
 * live row, while delete only marks the row. Nothing reaches the server until save, which sends
 * the changed rows and then reloads everything, replacing MaintDataSet.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Competition
    {
    /// <summary>
    /// Логика взаимодействия для Wnd_CompetitionDatesRestrictions.xaml
    /// </summary>
    public partial class Wnd_CompetitionDatesRestrictions : INotifyPropertyChanged
        {
        /// <summary>
        /// Это поле для реализации интерфейса INotifyPropertyChanged для работы привязки
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged so WPF bindings reread the named property; the setters and
        /// RefreshData call it after they replace a data source.
        /// </summary>
        protected void OnPropertyChanged(string name)
            {PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));}

        /// <summary>
        /// Returns the first table of the current MaintDataSet, or null when the set has no tables.
        /// It has no backing field, so bindings see a new table only after RefreshData swaps the
        /// set and raises the notification.
        /// </summary>
        public DataTable MainDataSource {
            get {return (MaintDataSet.Tables.Count > 0) ? MaintDataSet.Tables[0] : null;}
            }

        /// <summary>
        /// Справочник видов соревнований
        /// </summary>
        public Competition_TypeTable[] CompetitionTypesAll {get {return Velvotra.Common.Catalogs.Competition_Types;}}
        /// <summary>
        /// Справочник параметров правил интервала между датами
        /// </summary>
        public DataTable ParametrsDataTable {get{return _parametrsDataTable;}set {_parametrsDataTable = value;OnPropertyChanged("ParametrsDataTable");} }
        /// <summary>
        /// Справочник ограничений по датам, из которых могут формироваться правила
        /// </summary>
        public DataSet DateNamesDS {get{return _dateNamesDS;}set {_dateNamesDS = value;OnPropertyChanged("DateNamesDS");} }
        /// <summary>
        /// Создаем источник данных для грида
        /// </summary>
        public DataSet MaintDataSet = new DataSet();
        private DataTable _parametrsDataTable = new DataTable ();
        private DataSet _dateNamesDS = new DataSet();

        public Wnd_CompetitionDatesRestrictions()
            {InitializeComponent();}
        private void Wnd_CompetitionDatesRestrictions_OnLoaded(object sender, RoutedEventArgs e)
            {
            // Only when this edit right is granted does the window relabel the close button and
            // show the save, add, edit and delete controls.
            if(PermissionSet.LocalPermissions["Competition" ,"EditCompetitionDatesRestrictions"]) // право на редактирование данных
                {
                btnClose.Content = "Отмена";
                btnSave.Visibility = Visibility.Visible;
                btnAdd.IsVisible = true;
                btnEdit.IsVisible = true;
                btnDel.IsVisible = true;
                }
            DateNamesDS = ServerProxyCommon.Instance.GetCompetitionDates();// получаем справочник ограничений по датам

            //Заполняем справочник параметров
            DataTable tab_par = new DataTable();
                // The Name column holds the codes NotBelow, NotAbove and Equal, which are the
                // values the grid's text column matches against DiffParametr. Description holds
                // the text shown to the user.
                tab_par.Columns.Add("Name");
                tab_par.Columns.Add("Description");
                tab_par.Rows.Add(new object[]{"NotBelow","Интрервал между датами не меньше"});
                tab_par.Rows.Add(new object[]{"NotAbove","Интрервал между датами не больше"});
                tab_par.Rows.Add(new object[]{"Equal",   " Интрервал между датами равен"});
            ParametrsDataTable = tab_par;
            RefreshData();
            }
        private void RefreshData()
            {
            MaintDataSet = ServerProxyCommon.Instance.GetCompetitionDatesRestrictions();
            OnPropertyChanged("MainDataSource");
            }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
            {
            // The row comes from the grid's own table, so it has the same columns, but it stays
            // detached until it is added below.
            Wnd_CompetitionDatesRestrictionAdd f = new Wnd_CompetitionDatesRestrictionAdd(DateNamesDS,ParametrsDataTable,MaintDataSet.Tables[0].NewRow());
            f.ShowDialog();
            if (f.AcceptedToSave)   // Если была нажата кнопка Сохранить, то существует новая запись
                {
                DataRow rDateRes = f.RezultRow;
                                    bool fPrEqual = false;
                                    // A row counts as a duplicate only if every column from index
                                    // 1 upward, except index 7, is equal. Deleted rows are skipped
                                    // because they stay in Rows until the save. For example, with
                                    // columns 0 to 8 the loop compares columns 1 to 6 and 8, and
                                    // the first mismatch clears the flag and moves on to the next
                                    // row.
                                    foreach (DataRow r in MaintDataSet.Tables[0].Rows)
                                        {
                                        if (r.RowState == DataRowState.Deleted) continue;
                                        fPrEqual = false;
                                        for (int iX = 1; iX < MaintDataSet.Tables[0].Columns.Count; iX++)
                                            {
                                            if (iX == 7) continue;
                                            // Equals on the boxed values compares by type and
                                            // value, so two DBNull values match.
                                            if (rDateRes[iX].Equals(r[iX]))
                                                fPrEqual = true;
                                            else
                                                {
                                                fPrEqual = false;break;
                                                }
                                            }
                                        if (fPrEqual) break;
                                        }
                                    if (fPrEqual)
                                        {
                                        MessageBox.Show("Добавление невозможно. Ограничение с заданными параметрами уже существует","Ошибка",MessageBoxButton.OK);
                                        return;
                                        }
                // The added row gets the Added state, which GetChanges later reports to the
                // server.
                MaintDataSet.Tables[0].Rows.Add(f.RezultRow);
                }
            }
        private void btnEdit_OnClick(object sender, RoutedEventArgs e)
            {
            DataRowView rowView = gcMain.SelectedItem as DataRowView; // выделенная в гриде строка
            if (rowView != null && rowView.Row != null)
                {
                // The dialog edits a copy built from the row's own table, so cancelling leaves the
                // grid row untouched.
                DataRow rowDateRes = rowView.Row.Table.NewRow();
                rowDateRes.ItemArray = rowView.Row.ItemArray;
                Wnd_CompetitionDatesRestrictionAdd f = new Wnd_CompetitionDatesRestrictionAdd(DateNamesDS,ParametrsDataTable,rowDateRes);
                f.ShowDialog();
                if (f.AcceptedToSave)   // Если была нажата кнопка Сохранить, то существует новая запись
                    {
                    DataRow rDateRes = f.RezultRow;
                    bool fPrEqual = false;
                    // This applies the same duplicate rule as adding: columns from index 1 except
                    // index 7, ignoring deleted rows and the row being edited.
                    foreach (DataRow r in MaintDataSet.Tables[0].Rows)
                        {
                        if (r.Equals(rowView.Row)) continue;// не сравниваем с собой, иначе будет всегда FALSE
                        if (r.RowState == DataRowState.Deleted) continue;
                        fPrEqual = false;
                        for (int iX = 1; iX < MaintDataSet.Tables[0].Columns.Count; iX++)
                            {
                            if (iX == 7) continue;
                            if (rDateRes[iX].Equals(r[iX]))
                                fPrEqual = true;
                            else
                                {fPrEqual = false;break;}
                            }
                            if (fPrEqual) break;
                        }
                    if (fPrEqual)
                        {
                        MessageBox.Show("Изменение невозможно. Ограничение с заданными параметрами уже существует", "Ошибка", MessageBoxButton.OK);
                        return;
                        }

                    // Values are written column by column into the original row found by IndexOf,
                    // so the row keeps its place. It becomes Modified, or stays Added if it was
                    // new, and GetChanges picks it up either way.
                    for(int iY = 0;iY < MaintDataSet.Tables[0].Columns.Count;iY++)
                        {
                        MaintDataSet.Tables[0].Rows[MaintDataSet.Tables[0].Rows.IndexOf(rowView.Row)][iY] = f.RezultRow[iY];
                        }
                    OnPropertyChanged("maintDataSet");
                    }
                }
            }
        /// <summary>
        /// Supplies the text of the unbound DiffParametr2 column from DiffParametr and
        /// DayDifference. For example, NotBelow with DayDifference 3 gives the "not below" phrase
        /// followed by 3. Any code other than the three leaves the value unset.
        /// </summary>
        private void diff_OnCustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
            {
            if (e.Column.FieldName == "DiffParametr2")
                {
                DataRow row = (gcMain.GetRowByListIndex(e.ListSourceRowIndex) as DataRowView).Row;
                if (row != null)
                    {
                    if (e.IsGetData)
                        {
                        if (row["DiffParametr"].ToString() == "NotBelow")
                            {e.Value = "Интрервал между датами не меньше " + Convert.ToInt32(row["DayDifference"]) + " дня/дней";}
                        if (row["DiffParametr"].ToString() == "NotAbove")
                            {e.Value = "Интрервал между датами не больше " + Convert.ToInt32(row["DayDifference"]) + " дня/дней";}
                        }
                    if (row["DiffParametr"].ToString() == "Equal")
                        {e.Value = "Интрервал между датами равен " + Convert.ToInt32(row["DayDifference"]) + " дню/дням";}
                    }
                }
            }

        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
            { // Сохраняем данные обо всех ограничениях и вновь все перечитываем
            // GetChanges returns null when no row was added, modified or deleted, so an untouched
            // table causes no server call and no reload.
            if(MaintDataSet.Tables[0].GetChanges()!= null)
                {
                ServerProxyCommon.Instance.UpdateCompetitionDatesRestrictions(MaintDataSet.Tables[0].GetChanges());
                // Reloading replaces MaintDataSet with fresh server data, which also discards the
                // local row states.
                RefreshData();
                } // Кнопка Закрыть становится "Отмена", но по факту происходит закрыть
            }
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
            {Close();}

        private void BtnDel_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
            {
            DataRowView rowView = gcMain.SelectedItem as DataRowView; // выделенная в гриде строка
            if (rowView != null && rowView.Row != null)
                rowView.Row.Delete();
            }
        }
    }
