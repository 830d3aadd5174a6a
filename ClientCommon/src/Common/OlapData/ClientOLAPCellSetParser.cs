/*
 * Runs the pivot grid's OLAP queries by sending each command's MDX text to the server proxy and
 * reading the returned DataSet through an IDataReader, instead of querying a cube provider
 * directly. ExecuteReader is the shared path: it asks the server for size figures, then refuses
 * the request, fetches the result in one call, or fetches it in parts that are merged while a
 * shared progress value is updated and a cancel flag is polled. Any failure shows a message box
 * and yields null, so every caller that uses ExecuteReader must handle a null reader.
 * QueryVisibleOrAvailableValues calls the server proxy directly instead. QueryData and
 * QueryMembers reach internal DevExpress types through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using DevExpress.PivotGrid.OLAP;
using DevExpress.PivotGrid.QueryMode;
using DevExpress.XtraPivotGrid;
using Velvotra;
using System.Diagnostics;
using Velvotra.Messages;

namespace Velvotra.Common.OlapData {
    public class ClientOLAPCellSetParser : OLAPCellSetParser {
        /// <summary>
        /// Guards the check-and-reset of the static cancel flag and the progress updates made
        /// inside and after the fetch loop.
        /// </summary>
        object locker = new object();

        public ClientOLAPCellSetParser(IOLAPMetadata owner)
            : base(owner) {
        }

        /// <summary>
        /// Returns null when the request is refused, cancelled before any part is fetched, declined
        /// in the confirmation dialog, or fails with an exception. A cancel during the part loop
        /// returns an empty reader instead.
        /// </summary>
        private IDataReader ExecuteReader(IOLAPCommand command) {
            IDataReader dataReader = null;
            try {
                Velvotra.Messages.ServerOlapCommand olapCommand = ConvertToServerCommand(((ClientOlapCommand)command));
                // Only these uses of the entries appear here: [0] chooses the mode and divides [3]
                // into the part size, [1] bounds the fetch offsets, and [2] is compared with [4] ×
                // [3] to decide whether to ask for confirmation.
                List<Int32> result = ServerProxyCommon.Instance.OlapOverSize(olapCommand);

                if (result[0] == -2) {
                    System.Windows.MessageBox.Show("Выбран слишком большой объем данных, исспользуйте группировку", "Необрабатываемый объем данных", System.Windows.MessageBoxButton.OK);
                    return null;
                }
                else if (result[0] > 0) {
                    DataSet dataSet = new DataSet();
                    // For example, [3] = 1000 and [0] = 3 give 333.33, truncated to 333. A ratio
                    // below one, such as 3 / 5, truncates to 0 and is raised to 1 so that the loop
                    // always advances.
                    int part = (int)(Math.Truncate(((double)result[3]) / ((double)result[0])));
                    if (part < 1)
                        part = 1;
                    Stopwatch stopWatch = new Stopwatch();
                    stopWatch.Start();
                    ///выбираем первый объем данных
                    if (CheckNeedCancel())
                        return null;
                    DataSet tempDataSet = ServerProxyCommon.Instance.GetOLAPUniversalDataSetPart(olapCommand, 0, part);
                    dataSet.Merge(tempDataSet);
                    stopWatch.Stop();
                    TimeSpan ts = stopWatch.Elapsed;
                    // The estimate multiplies the time taken by the first part by the number of
                    // remaining parts. (result[1] - 1) / part is integer division: with [1] =
                    // 1000, part = 100 and a first fetch of 2 s, 999 / 100 = 9 parts, giving 18 s.
                    TimeSpan allTime = TimeSpan.FromTicks((result[1] - 1) / part * ts.Ticks);
                    int hours = (int)allTime.TotalHours;
                    // Hours come from TotalHours but minutes only from the Minutes component, so
                    // 3725 s prints as 1 h, 2 min and 5 s. Hours and minutes are left out when
                    // they are zero; seconds are always printed.
                    string suffixHours = (hours > 0) ? String.Format("{0} ч. ", hours) : String.Empty;
                    string suffixMinutes = (allTime.Minutes > 0) ? String.Format("{0} мин. ", allTime.Minutes) : String.Empty;
                    // Because of the && short-circuit, the dialog appears only when [2] exceeds
                    // [4] × [3]. Choosing Cancel discards the part already fetched.
                    if ((result[2] > (result[4] * result[3])) && (System.Windows.MessageBox.Show(String.Format("Выбран большой объем данных, примерное время ожидания {0}{1}{2} сек. всё равно выбрать данные", suffixHours, suffixMinutes, allTime.Seconds),
                    "Большой объем данных", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Cancel))
                        return null;
                    // Progress after the first part: with part = 100 and [1] = 1000 this is 10.
                    PivotGridControlEx.Progress = (int)(100.0 * ((double)part / (double)result[1]));
                    ///выбираем оставшийся объем данных
                    for (int i = part; i < result[1]; i += part) {
                        // On cancel, the rows are cleared but the merged schema is kept, so
                        // callers get a reader with columns and no rows rather than null.
                        if (CheckNeedCancel()) {
                            dataSet.Tables[0].Rows.Clear();
                            return dataSet.CreateDataReader();
                        }
                        // Offsets run part, 2·part and so on while they stay below [1], and each
                        // request asks for part rows starting at that offset.
                        tempDataSet = ServerProxyCommon.Instance.GetOLAPUniversalDataSetPart(olapCommand, i, part);
                        dataSet.Merge(tempDataSet);
                        lock (locker) {
                            PivotGridControlEx.Progress = (int)(100.0 * ((double)(i + part) / (double)result[1]));
                        }
                    }
                    lock (locker) {
                        PivotGridControlEx.Progress = 100;
                    }
                    dataReader = dataSet.CreateDataReader();
                }
                else {
                    // A value of [0] that is zero, or negative and not -2, means a single unpaged
                    // fetch, which is still skipped if a cancel is pending.
                    if (CheckNeedCancel())
                        return null;
                    dataReader = ServerProxyCommon.Instance.GetOLAPUnivrersalDataSet(olapCommand).CreateDataReader();
                }
            }
            catch {
                // The catch handles any exception from the server calls, the cast to
                // ClientOlapCommand, or the merging, and reports it only through this dialog.
                System.Windows.MessageBox.Show("Ошибка выборки данных", "Выбран слишком большой объем данных, исспользуйте группировку", System.Windows.MessageBoxButton.OK);
                return null;
            }
            return dataReader;
        }
        
        /// <summary>
        /// Преобразоываем клиентскую комманду в серверную
        /// </summary>
        /// <param name="clientCommand">Клиентская команда</param>
        /// <returns>Серверная команда</returns>
        private Velvotra.Messages.ServerOlapCommand ConvertToServerCommand(ClientOlapCommand clientCommand) {
            // Only the command text and the timeout are carried over to the server command.
            return new ServerOlapCommand(clientCommand.CommandText, clientCommand.CommandTimeout);
        }

        /// <summary>
        /// The flag is reset while it is read, under the lock, so one cancel request aborts exactly
        /// one pending check.
        /// </summary>
        private bool CheckNeedCancel() {
            lock (locker) {
                if (PivotGridControlEx.NeedCancel) {
                    PivotGridControlEx.NeedCancel = false;
                    return true;
                }
            }
            return false;
        }

        protected override IOLAPCellSet ExecuteCellSet(IOLAPCommand command, IQueryContext<OLAPCubeColumn> context) {
            return new OleCellSet(this.ExecuteReader((ClientOlapCommand)command), (IOLAPQueryContext)context);
        }

        public override IOLAPRowSet QueryDrillDown(IOLAPCommand command) {
            return DataReaderWrapper.Wrap(this.ExecuteReader(command));
        }

        /// <summary>
        /// Returns null when no reader came back or the result has no columns.
        /// </summary>
        public override CellSet<OLAPCubeColumn> QueryData(IOLAPCommand command, IQueryContext<OLAPCubeColumn> context) {
            using (IDataReader dataReader = this.ExecuteReader(command)) {
                if (dataReader == null)
                    return null;
                if (dataReader.FieldCount == 0)
                    return null;

                // CellSetCreator.CreateCellSet is looked up by name in the assembly that holds
                // OLAPCachedCellSet. If either name is missing, GetType or GetMethod returns null
                // and the next call throws.
                var createCellSetMethod = typeof(OLAPCachedCellSet).Assembly.GetType("DevExpress.PivotGrid.OLAP.CellSetCreator").GetMethod("CreateCellSet");
                CellSet<OLAPCubeColumn> cellSet = (CellSet<OLAPCubeColumn>)createCellSetMethod.Invoke(this,
                    new object[] { 
                        new OLAPCachedCellSet(
                        new ByAreasAxisColumnProvider(context.Areas, (OLAPMetadata)context.Owner.Metadata), 
                        new OleCellSet(dataReader, (IOLAPQueryContext)context)),
                    context,
                    context.Owner
                }); 


                

                // The reader is disposed as soon as this using block ends, right after the cell
                // set is built.
                return cellSet;
            }
        }

        /// <summary>
        /// Because this is an iterator, the server request is sent only when enumeration starts. It
        /// yields the fields of the first row, or nothing if there is no reader or no row.
        /// </summary>
        public override IEnumerable<object> QueryValue(IOLAPCommand command) {
            using (IDataReader dataReader = this.ExecuteReader(command)) {
                if (dataReader != null && dataReader.Read()) {
                    for (int i = 0; i < dataReader.FieldCount; ++i)
                        yield return dataReader.GetValue(i);
                }
            }
        }

        public override PivotOLAPKPIValue QueryKPIValue(IOLAPCommand command, PivotOLAPKPIMeasures measures, string kpiName, OLAPMetadata metadata) {
            PivotOLAPKPIValue result;
            using (IDataReader reader = this.ExecuteReader(command)) {


                // ExecuteReader can return null, in which case the default KPI value is
                // returned; the KPI value is read from the first row only.
                if (reader != null)
                    reader.Read();
                // These defaults stay in place for any KPI part that no column supplies. Each
                // column's name and value go to InitKpiParameters, which can overwrite them by
                // reference.
                object value = null;
                object goal = null;
                int status = 0;
                int trend = 0;
                double weight = double.NaN;
                for (int i = 0; reader != null && i < reader.FieldCount; ++i) {
                    string fieldName = reader.GetName(i);
                    object fieldValue = reader.GetValue(i);
                    this.InitKpiParameters(measures, fieldName, fieldValue, ref value, ref goal, ref status, ref trend, ref weight);
                }

                result = new PivotOLAPKPIValue(value, goal, status, trend, weight);
            }
            return result;
        }
        /// <summary>
        /// This query bypasses ExecuteReader, so no size check, progress or cancel applies. The
        /// server returns strings, which are used as they are when the column filters by unique
        /// name. Otherwise each string is looked up in the column, unknown entries are skipped, and
        /// the result can be shorter than the server's list.
        /// </summary>
        public override List<object> QueryVisibleOrAvailableValues(IOLAPCommand command, OLAPCubeColumn olapColumn) {
            List<string> indexes = ServerProxyCommon.Instance.OlapQueryVisibleOrAvailableValuesCore(ConvertToServerCommand((ClientOlapCommand)command), olapColumn.UniqueName);
            List<object>  result = new List<object>(indexes.Count);
            if (olapColumn.OLAPFilterByUniqueName)
                result.AddRange(indexes);
            else {
                foreach (string index in indexes) {
                    OLAPMember olapMemberExist = olapColumn[index];
                    if (olapMemberExist != null)
                        result.Add(olapMemberExist.Value);
                }
            }
            return result;
        }
        public override List<OLAPMember> QueryMembers(IOLAPCommand command, OLAPMetadataColumn meta, OLAPCubeColumn childColumn, OLAPChildMember olapMember) {

            List<OLAPMember> members;
            using (IDataReader dataReader = ExecuteReader(command)) {
                // With no reader, an empty list is returned and olapMember's child members are
                // left untouched.
                if (dataReader == null)
                    return new List<OLAPMember>();
                // Creates an instance of the internal OleCellSetParser, allowing a non-public
                // constructor, and calls its non-public ReadColumnMembersCore on the reader to
                // build the members.
                var cellSetParserType = typeof(OLAPCellSetParserBase).Assembly.GetType("DevExpress.PivotGrid.OLAP.OleCellSetParser");
                var readColumnMembersCoreMethod = cellSetParserType.GetMethod("ReadColumnMembersCore", BindingFlags.Instance | BindingFlags.NonPublic);
                var cellSetParser = Activator.CreateInstance(cellSetParserType, true);
                members = (List<OLAPMember>)readColumnMembersCoreMethod.Invoke(cellSetParser, new object[] { meta, childColumn, dataReader });

                if (olapMember != null)
                    olapMember.SetChildMembers(members);
            }
            return members;
        }
    }
}
