/*
 * Shows one session's voting results in a DevExpress grid and lets the user review them, edit the
 * final decisions, save or delete them. Data is fetched on a background worker and stored whole in
 * _data. GetData then rebuilds the grid's per-application columns from a single chosen row and
 * rebuilds the summary table through CreateMainResultRow. GetData runs when the window loads,
 * after a save or delete, and after the competition summary dialog closes. Edits come only from
 * the summary-row buttons: they change extension objects reached through _data and set HasChanges,
 * and SaveData sends the whole _data back.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Competitions;
using Velvotra.Common;
using Velvotra.Common.WPF.CompetitionDocuments;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Votings;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Velvotra.Common.WPF
{
    /// <summary>
    /// Логика взаимодействия для Wnd_VoitingResults.xaml
    /// </summary>
    public partial class Wnd_VoitingResults : INotifyPropertyChanged
    {
        /// <summary>
        /// Session whose results are fetched; fixed by the constructor and used by every call to
        /// GetData.
        /// </summary>
        private Int32 _sessionId;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(String name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Dependency property so XAML can bind a busy indicator; it is set true before each
        /// background call and false in its completion callback.
        /// </summary>
        public Boolean IsDataLoading
        {
            get { return (Boolean)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }
        public static readonly DependencyProperty IsDataLoadingProperty = DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(Wnd_VoitingResults), new PropertyMetadata(false));
        /// <summary>
        /// Backing list for Voitings; the same instance is cleared and refilled on each load.
        /// </summary>
        private List<VoitingResultData> _voitingData = new List<VoitingResultData>();
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        /// <summary>
        /// Last server response. SaveData sends this whole object back, so the decisions changed
        /// through the summary buttons are what gets saved. It starts as an empty instance and is
        /// replaced on each successful load.
        /// </summary>
        private VoitingResultExtensionData _data = new VoitingResultExtensionData();

        /// <summary>
        /// Summary table rebuilt by CreateMainResultRow on each load; it is a plain property, so
        /// GetData and the edit handler raise PropertyChanged for it by hand.
        /// </summary>
        public DataTable ItogList { get; set; }

        /// <summary>
        /// Returns a new list on each read, so raising PropertyChanged("Voitings") hands the grid a
        /// fresh collection after the backing list was refilled.
        /// </summary>
        public List<VoitingResultData> Voitings
        {
            get
            {
                return _voitingData.ToList();
            }
        }
        /// <summary>
        /// Set by the caller; it affects only AllowAddDocument.
        /// </summary>
        public Boolean IsSecretary { get; set; }

        /// <summary>
        /// Read from the local permission set on every access; the value is rebound when GetData
        /// raises PropertyChanged for it.
        /// </summary>
        public Boolean AllowEdit
        {
            get
            {
                return PermissionSet.LocalPermissions["Session", "AllowEditVoitingResults"];
            }
        }
        public Boolean AllowDelete
        {
            get
            {
                return PermissionSet.LocalPermissions["Session", "AllowDeleteVoitingResults"];
            }
        }
        /// <summary>
        /// True with the general permission, or with the secretary-only permission when IsSecretary
        /// is set.
        /// </summary>
        public Boolean AllowAddDocument
        {
            get
            {
                return PermissionSet.LocalPermissions["Session", "AllowAddDocument"] ||
                    (IsSecretary && PermissionSet.LocalPermissions["Session", "AllowAddDocumentBySecretary"]);
            }
        }


        /// <summary>
        /// Set by the edit button handler and cleared after each load; it gates btnSave and the
        /// save prompt before a delete.
        /// </summary>
        public Boolean HasChanges { get; set; }

        /// <summary>
        /// Only stores the id; the first fetch waits for the Loaded event.
        /// </summary>
        public Wnd_VoitingResults(Int32 sessionId)
        {
            _sessionId = sessionId;
            InitializeComponent();
        }


        /// <summary>
        /// Loads the session's results and rebuilds both grids and their bindings from them.
        /// </summary>
        private void GetData()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    // Runs on the worker thread and does nothing but the server call; all UI work
                    // is in the completion callback.
                    args.Result = ServerProxyCommon.Instance.GetVoitingResultData(_sessionId);
                },
                (o, args) =>
                {
                    // A null result leaves the previous data and columns on screen and only clears
                    // the loading flag.
                    if (args.Result != null)
                    {
                        _data = args.Result as VoitingResultExtensionData;

                        _voitingData.Clear();
                        if (_data.VoitingResultDataList != null)
                        {
                            _voitingData.AddRange(_data.VoitingResultDataList.ToArray());
                        }
                        //Убираем колонки с данными 
                        if (mgrid.Columns.Count > 3)
                        {
                            for (Int32 i = mgrid.Columns.Count - 1; i > 2; i--)
                            {
                                mgrid.Columns.RemoveAt(i);
                            }
                        }

                        // Picks the row that defines the result columns: first a row whose results
                        // all have a positive VoitingId, otherwise any row with at least one
                        // result. Columns come from this one row only.
                        var schema = _voitingData.FirstOrDefault(v => v.VoitingResults.Count() > 0 && v.VoitingResults.Count(r => r.VoitingId > 0) == v.VoitingResults.Count());
                        if (schema == null)
                        {
                            schema = _voitingData.FirstOrDefault(v => v.VoitingResults.Count() > 0);
                        }
                        //Далбавляем столбцы только по первой строке
                        if (schema != null)
                        {
                            if (!String.IsNullOrWhiteSpace(schema.CompetitiveComissionSessionName))
                            {
                                this.Title = schema.CompetitiveComissionSessionName;
                            }
                            foreach (var result in schema.VoitingResults)
                            {
                                GridColumn newGrid = new GridColumn();
                                newGrid.ReadOnly = true;
                                newGrid.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                                newGrid.Header = "Заявка № " + result.RegNumber;
                                if (!String.IsNullOrWhiteSpace(result.LotNumber))
                                {
                                    newGrid.Header = newGrid.Header?.ToString() + " Лот " + result.LotNumber;
                                }
                                // Binds through the row's two-argument indexer with the voting id
                                // and "Result"; VoitingId 15 gives the path "[15, Result]".
                                newGrid.Binding = new System.Windows.Data.Binding($"[{result.VoitingId}, Result]");
                                // The cell handlers below read this Tag back with Convert.ToInt32
                                // to find the row's result for this column.
                                newGrid.Tag = result.VoitingId;
                                newGrid.CellTemplate = mgrid.Resources["CellWithCommentTemplate"] as DataTemplate;
                                mgrid.Columns.Add(newGrid);
                            }
                            // Built from the same schema row, so the summary columns line up with
                            // the result columns above.
                            CreateMainResultRow(schema);
                        }
                        //Перерисовываем строки
                        HasChanges = false;
                        // The shown data now matches the server, so there is nothing unsaved.
                        this.OnPropertyChanged("HasChanges");
                        this.OnPropertyChanged("ItogList");
                        this.OnPropertyChanged("Voitings");
                        this.OnPropertyChanged("AllowAddDocument");
                        this.OnPropertyChanged("AllowEdit");
                        this.OnPropertyChanged("AllowDelete");
                    }
                    IsDataLoading = false;
                });
        }

        /// <summary>
        /// Builds the summary grid: a fixed 160-wide Title column, then one column per application
        /// in the schema row. It also builds a matching DataTable with three rows: final decision,
        /// registration place and the share of Russian-origin goods.
        /// </summary>
        private void CreateMainResultRow(VoitingResultData shema)
        {
            dgMainResult.Columns.Clear();
            GridColumn gc = new GridColumn();
            gc.ReadOnly = true;
            gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            gc.Header = String.Empty;
            gc.FieldName = @"Title";
            gc.Width = 160;
            gc.Tag = null;
            dgMainResult.Columns.Add(gc);

            foreach (var result in shema.VoitingResults)
            {
                GridColumn newGrid = new GridColumn();
                newGrid.ReadOnly = true;
                newGrid.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                newGrid.Header = "Заявка № " + result.RegNumber;
                if (!String.IsNullOrWhiteSpace(result.LotNumber))
                {
                    newGrid.Header = newGrid.Header?.ToString() + " Лот " + result.LotNumber;
                }
                // The field name must equal the DataTable column name added below; CoverId 42
                // gives "[42]" in both places.
                newGrid.FieldName = "[" + result.CoverId.ToString() + "]";
                // Holds the ExtensionList entry whose Key is this voting id, which the edit button
                // handler later casts and edits.
                newGrid.Tag = _data.ExtensionList.FirstOrDefault(r => r.Key == result.VoitingId);
                newGrid.CellTemplateSelector = mwindow.Resources["VoitingResultsCellTemplateSelector"] as DataTemplateSelector;
                dgMainResult.Columns.Add(newGrid);
            }
            // CellTemplate holds a template key per row for the cell template selector; the place
            // row leaves it unset.
            this.ItogList = new DataTable(@"Itog");
            this.ItogList.Columns.Add(@"CellTemplate");
            this.ItogList.Columns.Add(@"Title");
            foreach (var result in shema.VoitingResults)
            {
                ItogList.Columns.Add(@"[" + result.CoverId.ToString() + "]");
            }
            var itogRow = this.ItogList.NewRow();
            itogRow[@"Title"] = @"Итоговое решение";
            itogRow[@"CellTemplate"] = @"ResultButton";
            foreach (var result in shema.VoitingResults)
            {
                // Reads the final decision for this voting through the _data indexer keyed by
                // VoitingId.
                itogRow["[" + result.CoverId.ToString() + "]"] = this._data[result.VoitingId];
            }
            this.ItogList.Rows.Add(itogRow);
            var placeRow = this.ItogList.NewRow();
            placeRow["Title"] = "Место регистрации участника";
            foreach (var result in shema.VoitingResults)
            {
                placeRow["[" + result.CoverId.ToString() + "]"] = result.CandidateAddressLegal;
            }
            this.ItogList.Rows.Add(placeRow);
            var productRow = this.ItogList.NewRow();
            productRow["Title"] = "Процентное содержание товаров российского происхождения";
            productRow["CellTemplate"] = "DecimalCellTemplate";
            foreach (var result in shema.VoitingResults)
            {
                productRow["[" + result.CoverId.ToString() + "]"] = result.RussianProduct;
            }
            this.ItogList.Rows.Add(productRow);

        }

        /// <summary>
        /// Sends the current _data to the server on the worker thread, then reloads so the grids
        /// and HasChanges reflect the saved state.
        /// </summary>
        private void SaveData()
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    ServerProxyCommon.Instance.SaveVoitingResultData(_data);
                },
                (o, args) =>
                {
                    GetData();
                    IsDataLoading = false;
                });
        }

        /// <summary>
        /// Deletes the given row's results on the server, then reloads.
        /// </summary>
        private void DeleteVoitingResult(VoitingResultData result)
        {
            IsDataLoading = true;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    ServerProxyCommon.Instance.DeleteVoitingResults(result);
                },
                (o, args) =>
                {
                    GetData();
                    IsDataLoading = false;
                });
        }

        private void mwindow_Loaded(object sender, RoutedEventArgs e)
        {
            GetData();
        }

        private void mwindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btnDocumentation_Click(object sender, ItemClickEventArgs e)
        {
            // Competition details exist only after a successful load, so before that the button
            // does nothing.
            if (_data!=null && _data.CompetitionInfo!=null)
            {
                var wndDocuments = new  Wnd_CompetitionDocuments(_data.CompetitionInfo.CompId, _data.CompetitionInfo.CompName, _data.CompetitionInfo.CompCode, _data.CompetitionInfo.CompType, false);
                wndDocuments.OwnerAny = this;
                wndDocuments.ShowDialog();                
            }
        }

        private void btnItogo_Click(object sender, ItemClickEventArgs e)
        {
            if (_data != null && _data.CompetitionInfo != null)
            {
                // A blank registry code is replaced by fixed text in the dialog title.
                var competition = new Wnd_CompetitionItog(_data.CompetitionInfo.CompId, string.IsNullOrWhiteSpace(_data.CompetitionInfo.CompCode)? "(реестровый номер ну задан)": _data.CompetitionInfo.CompCode);
                competition.ShowDialog();
                // Reloads after the summary dialog closes because the results may have changed
                // there.
                GetData();
            }
        }
        private void btnDelete_Click(object sender, ItemClickEventArgs e)
        {
            // Acts on the focused row of the main grid; with no row selected nothing happens.
            var row = mgrid.CurrentItem as VoitingResultData;
            if (row != null)
            {
                // Only an explicit No cancels; the dialog offers just Yes and No.
                if (DXMessageBox.Show(this, "Вы уверены, что хотите удалить результат голосования " + row.CompetitionWorkGroupName + "?", "Удаление результатов голосования", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                //Если есть не сохраненные данные, предлагаем сохранить
                if (HasChanges && AllowEdit)
                {
                    // Yes saves first, No deletes without saving, Cancel aborts the delete.
                    var ret = DXMessageBox.Show(this, "Сохранить изменения перед удалением результата голосования?", "Сохранение изменений", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    if (ret == MessageBoxResult.Cancel)
                    {
                        return;
                    }
                    if (ret == MessageBoxResult.Yes)
                    {
                        SaveData();
                    }
                }

                DeleteVoitingResult(row);

            }

        }

        private void btnSave_Click(object sender, ItemClickEventArgs e)
        {
            if (HasChanges && AllowEdit)
            {
                SaveData();
            }
        }

        /// <summary>
        /// Turns a comment cell into plain, non-clickable black text when the row has no result for
        /// the column, the result's id is not positive, or the vote is Yes; other cells keep the
        /// template's styling.
        /// </summary>
        private void CellWithComment_Loaded(object sender, RoutedEventArgs e)
        {
            var label = sender as Label;
            var row = ((label?.DataContext as EditGridCellData)?.RowData.Row as VoitingResultData);
            var column = ((label?.DataContext as EditGridCellData)?.Column);
            if (row != null && column?.Tag != null)
            {
                var result = row.VoitingResults.FirstOrDefault(r => r.VoitingId == Convert.ToInt32(column.Tag));
                if (result == null || result.VoitingId <= 0 || result.Yes)
                {
                    label.IsEnabled = false;
                    label.FontStyle = FontStyles.Normal;
                    label.FontWeight = FontWeights.Normal;
                    label.Foreground = Brushes.Black;
                    label.Cursor = null;
                }
            }
        }

        /// <summary>
        /// Opens a read-only view of the comment, but only for cells left enabled and only for a No
        /// vote with a positive id.
        /// </summary>
        private void CellWithComment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var label = sender as Label;
            var IsEnabled = label?.IsEnabled;
            if (IsEnabled == true)
            {
                var row = ((label?.DataContext as EditGridCellData)?.RowData.Row as VoitingResultData);
                var column = ((label?.DataContext as EditGridCellData)?.Column);
                if (row != null && column?.Tag != null)
                {
                    VoitingResult result = row.VoitingResults.FirstOrDefault(r => r.VoitingId == Convert.ToInt32(column.Tag));
                    if (result != null && result.VoitingId > 0 && result.No)
                    {
                        var w = new Wnd_TextEdit { WindowStartupLocation = WindowStartupLocation.CenterScreen, Title = String.Format("Комментарий {0} - {1}", row.CompetitionWorkGroupName, column.Header), SavedTextValue = result.Comment, AllowEdit = false };
                        w.ShowDialog();
                    }
                }
            }
        }

        private void btnVotingResultEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // Without edit permission the button click is ignored.
            if (!AllowEdit)
            {
                return;
            }
            var btn = sender as Button;
            if (btn?.Tag != null)
            {
                // A direct cast, so the button's Tag must hold this pair type; a null Value means
                // the voting has no extension and nothing opens.
                var tag = (KeyValuePair<Int32, VotingExtensionBase>)btn.Tag;
                if (tag.Value != null)
                {
                    var hasCont = false;
                    // The extension type decides which reasons list the editor offers; any other
                    // type opens no editor and changes nothing.
                    if (tag.Value is CandidateAccessVotingExtension)
                    {
                        hasCont = new Wnd_VotingLotEditor(_data.CandidateReasons, tag.Value).ShowDialog() == true;
                    }
                    else if (tag.Value is OfferVotingExtension)
                    {
                        hasCont = new Wnd_VotingLotEditor(_data.OffersReasons, tag.Value).ShowDialog() == true;
                    }
                    // Only a dialog result of true counts as a change; closing or cancelling the
                    // editor leaves HasChanges as it was.
                    if (hasCont)
                    {
                        // Shows the edited text at once without a reload; the edit lives in the
                        // extension object until SaveData sends it.
                        btn.Content = tag.Value.Text;
                        this.HasChanges = true;
                        this.OnPropertyChanged("HasChanges");
                        this.OnPropertyChanged("ItogList");
                    }
                }
            }
        }
    }
}
