/*
 * Loads, saves and fills a master order through the server proxy, running each call on a
 * background worker and passing results into property setters that raise events for the UI.
 * IsLoaded fires from whichever of the FullOrderDictionaries and FullOrderData setters runs
 * second, so those two requests may finish in either order. Save, intermediate save and Excel
 * import raise InProcess first and report through IsSaved, IsIntermediateSaved and
 * PositionsFromExcelLoaded. Before each save, document files are uploaded in parts, and the
 * temporary Guids returned are stored on the documents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Core;
using DevExpress.XtraSpreadsheet;
using Velvotra.Common.WPF.PriceSubstantiations;
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Messages.Orders;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class MasterOrderService : IMasterOrderService
    {
        #region Fields

        /// <summary>
        /// One worker instance is shared by every request this service makes.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();


        private List<ErrorMessage> _errorMessages = new List<ErrorMessage>();

        private FullOrderDictionaries _fullOrderDictionaries;
        private FullOrderData _fullOrderData;
        private FullOrderData _intermediateOrderData;
        private List<Position> _positionsFromExcel;

        #endregion

        #region Events

        public event Action IsLoaded;
        public event Action IsIntermediateSaved;
        public event Action IsSaved;
        public event Action IsHeadTemplateLoaded;
        public event Action InProcess;
        public event Action IsContractProjectTemplateLoaded;
        public event Action ErrorMessagesChanged;
        public event Action BeforeSave;
        public event Action PositionsFromExcelLoaded;

        #endregion

        #region Properties

        /// <summary>
        /// Neither load flag is reset here, so after the first full load each later assignment of
        /// either data property raises IsLoaded again.
        /// </summary>
        public bool IsOrderDataLoaded { get; set; }

        public bool IsDictionariesLoaded { get; set; }

        /// <summary>
        /// Sent with both the dictionaries request and the start-data request.
        /// </summary>
        public int? PlanPosId { get; set; }

        /// <summary>
        /// Id последнего промежуточного сохранения
        /// </summary>
        public int? SavedId { get; set; }

        public int? CompetitionId { get; set; }

        /// <summary>
        /// Replacing the list through this setter raises ErrorMessagesChanged; changing the
        /// contents of the current list raises nothing.
        /// </summary>
        public List<ErrorMessage> ErrorMessages
        {
            get { return _errorMessages; }
            set
            {
                _errorMessages = value;
                ErrorMessagesChanged?.Invoke();
            }
        }

        public FullOrderDictionaries FullOrderDictionaries
        {
            get { return _fullOrderDictionaries; }
            set
            {
                _fullOrderDictionaries = value;
                IsDictionariesLoaded = true;
                // IsDictionariesLoaded was set just above, so this really waits only on
                // IsOrderDataLoaded.
                if (IsDictionariesLoaded && IsOrderDataLoaded)
                {
                    IsLoaded?.Invoke();
                }
            }
        }

        public FullOrderData FullOrderData
        {
            get { return _fullOrderData; }
            set
            {
                _fullOrderData = value;
                IsOrderDataLoaded = true;
                // IsOrderDataLoaded was just set, so this waits only on the dictionaries.
                if (IsDictionariesLoaded && IsOrderDataLoaded)
                {
                    IsLoaded?.Invoke();
                }
            }
        }

        public FullOrderData IntermediateOrderData
        {
            get { return _intermediateOrderData; }
            set
            {
                _intermediateOrderData = value;
                // A null assignment leaves SavedId unchanged; IsIntermediateSaved is raised in
                // both cases.
                if (_intermediateOrderData != null)
                {
                    SavedId = _intermediateOrderData.OrderId;
                }

                IsIntermediateSaved?.Invoke();
            }
        }

        public List<Position> PositionsFromExcel
        {
            get { return _positionsFromExcel; }
            set
            {
                _positionsFromExcel = value;
                // Also raised after a failed import, with an empty list.
                PositionsFromExcelLoaded?.Invoke();
            }
        }

        #endregion

        #region Methods

        #region Server's Methods

        public void GetFullOrderDictionaries()
        {
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    // The dictionaries request sends PlanPosId and SavedId.
                    args.Result = ServerProxyCommon.Instance.GetFullOrderDictionaries(PlanPosId, SavedId);
                },
                (o, args) =>
                {
                    // A null result leaves the dictionaries unassigned, so IsLoaded does not fire.
                    if (args.Result != null)
                    {
                        FullOrderDictionaries = args.Result as FullOrderDictionaries;
                    }
                });
        }

        public void LoadData()
        {
            InProcess?.Invoke();
            GetFullOrderDictionaries();
            // A null SavedId compares false here. For example, SavedId 15 loads saved order 15,
            // while null or 0 requests start data for PlanPosId.
            if (SavedId > 0)
            {
                GetFullOrderData();
            }
            else
            {
                GetStartFullOrderData();
            }
        }

        private void GetFullOrderData()
        {
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    // Reached only when SavedId > 0, so Value is present.
                    args.Result = ServerProxyCommon.Instance.GetFullOrderData(SavedId.Value);
                },
                (o, args) =>
                {
                    if (args.Result != null)
                    {
                        FullOrderData = args.Result as FullOrderData;
                    }
                });
        }

        public void GetStartFullOrderData()
        {
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    args.Result = ServerProxyCommon.Instance.GetFullOrderStartData(PlanPosId);
                },
                (o, args) =>
                {
                    if (args.Result != null)
                    {
                        FullOrderData = args.Result as FullOrderData;
                    }
                });
        }

        public void SaveFullOrderData(FullOrderData orderData)
        {
            InProcess?.Invoke();
            Tuple<int?, List<ErrorMessage>> result = null;
            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    var errorMessages = new List<ErrorMessage>();

                    var orderId = SaveData(orderData);
                    args.Result = new Tuple<int?, List<ErrorMessage>>(orderId, errorMessages);
                },
                (o, args) =>
                {
                    result = args.Result as Tuple<int?, List<ErrorMessage>>;
                    // SavedId takes the returned id even on failure. For example, a result of (-1,
                    // …) sets SavedId to -1 and shows the error. IsSaved is raised either way, so
                    // listeners must check SavedId themselves.
                    if ((SavedId = result?.Item1) == null || SavedId < 0)
                    {
                        //показываем сообщения
                        GeneralMethods.ShowCheckResults(null, result.Item2);
                        DXMessageBox.Show("Ошибка. Данные не сохранены.", "Ошибка", System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand);
                    }

                    IsSaved?.Invoke();
                });
        }

        /// <summary>
        /// Returns null without calling the server save when any upload reports an error or
        /// anything throws. Through ||, substantiation files are sent only after every order
        /// document succeeded, and they use the same queue.
        /// </summary>
        private int? SaveData(FullOrderData orderData)
        {
            #region uploadfiles

            int? id = null;

            try
            {
                var queue = new ConcurrentQueue<IHasFile>();
                if (SendFiles(queue, orderData) || orderData.Substantiation.SendSubstantiationFiles(queue))
                {
                    return id;
                }
                id = ServerProxyCommon.Instance.SaveFullOrderData(orderData);
            }
            catch
            {
            }

            #endregion

            return id;
        }

        public void IntermediateSaveFullOrderData(FullOrderData orderData)
        {
            #region Save data

            InProcess?.Invoke();

            if (orderData == null)
            {
                return;
            }

            // Unchanged data is not sent. Assigning null raises IsIntermediateSaved and leaves
            // SavedId as it was.
            if (!orderData.IsChanged)
            {
                IntermediateOrderData = null;
                return;
            }

            // BeforeSave fires before the status change and the upload, so listeners can still
            // adjust orderData.
            BeforeSave?.Invoke();
            if (orderData.OrderStatus != "TEMPORARY")
            {
                // Intermediate saves are always sent with status TEMPORARY.
                orderData.OrderStatus = "TEMPORARY";
            }

            _myBackgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    #region uploadfiles

                    try
                    {
                        var queue = new ConcurrentQueue<IHasFile>();
                        if (SendFiles(queue, orderData) || orderData.Substantiation.SendSubstantiationFiles(queue))
                        {
                            // Returning here leaves Result unset, so the completion handler sees
                            // null and reports failure.
                            return;
                        }
                        args.Result = ServerProxyCommon.Instance.IntermediateSaveFullOrderData(orderData);
                    }
                    catch
                    {
                    }

                    #endregion
                },
                (o, args) =>
                {
                    var fullOrderData = args.Result as FullOrderData;
                    if (fullOrderData == null || fullOrderData.OrderId < 0)
                    {
                        DXMessageBox.Show("Ошибка. Данные не сохранены.", "Ошибка", System.Windows.MessageBoxButton.OK,
                            System.Windows.MessageBoxImage.Hand);
                        // On failure the local data becomes IntermediateOrderData, and its setter
                        // copies orderData.OrderId into SavedId.
                        IntermediateOrderData = orderData;
                    }
                    else
                    {
                        IntermediateOrderData = fullOrderData;
                    }
                });

            #endregion
        }

        public void ClearTmpFullOderData(int tmpOrderId)
        {
            // Runs synchronously on the caller's thread, not through the worker.
            ServerProxyCommon.Instance.ClearFullOrderTempData(tmpOrderId);
        }

        /// <summary>
        /// Отправка файлов
        /// </summary>
        public bool SendFiles(ConcurrentQueue<IHasFile> queue, FullOrderData orderData)
        {
            #region Поставить файлы в очередь на отправку

            // Only documents that have a source path and whose file is not yet loaded are queued.
            foreach (var p in from p in orderData.Documents
                              where p != null && !p.IsFileLoaded && !string.IsNullOrEmpty(p.SourceAddress)
                              select p)
            {
                queue.Enqueue(p);
            }

            const string belongsTo = "Order";

            #endregion

            bool errorsOccured = false;
            while (!queue.Empty)
            {
                var fileHolder = queue.Dequeue();
                // A holder that already has a Guid, either from an earlier upload or from the copy
                // loop below, is skipped.
                if (!fileHolder.TempFileGuid.HasValue)
                {
                    var filepath = fileHolder.SourceAddress;
                    try
                    {
                        fileHolder.TempFileGuid = InvokeFileSending(filepath, belongsTo);
                        // The |= keeps the flag true once any upload returns null. Later files are
                        // still tried.
                        errorsOccured |= !fileHolder.TempFileGuid.HasValue;
                    }
                    catch (Exception ex)
                    {
                        fileHolder.SourceAddress = string.Empty;
                        var mt = ex.Message;
                        errorsOccured = true;
                    }
                    finally
                    {
                        try
                        {
                            // The local file is deleted after every attempt, whether the upload
                            // succeeded or not. Delete failures are ignored.
                            File.Delete(filepath);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The Guid is copied to every unloaded document with the same path. After a
                    // successful upload, a duplicate still in the queue already carries the Guid
                    // and is skipped at the check above.
                    foreach (var p in from p in orderData.Documents
                                      where p != null && p.SourceAddress == fileHolder.SourceAddress && !p.IsFileLoaded
                                      select p)
                    {
                        p.TempFileGuid = fileHolder.TempFileGuid;
                    }
                }
            }

            // True means at least one file failed, and the callers then skip the server save.
            return errorsOccured;
        }

        /// <summary>
        /// Uploads a file in parts of FilePartLength bytes. The first part creates a temporary file
        /// on the server and returns its Guid, and each later part is appended under that Guid.
        /// Each part is tried up to FilePartSendingAttempts times, and the method returns null if
        /// any part still fails.
        /// </summary>
        protected static Guid? InvokeFileSending(string filepath, string belongsTo)
        {
            using (var fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                if (string.IsNullOrEmpty(filepath))
                {
                    return null;
                }

                string fileName = Path.GetFileName(filepath) ?? "";
                var filePartLength = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
                // Example: with a 1000-byte part size, a 2500-byte file gives 2500/1000 rounded
                // up = 3 parts, and a 2000-byte file gives 2. An empty file still counts as one part.
                var partsCount = Math.Max(1, (int) ((fs.Length + filePartLength - 1) / filePartLength));
                var filePart = new byte[filePartLength];
                // A single-part file is read whole, so the buffer is sized to the file rather than
                // to a full part.
                if (partsCount == 1)
                {
                    filePart = new byte[fs.Length];
                }

                fs.Read(filePart, 0, filePart.Length);

                int attempt = 0;
                int maxAttempt = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));
                //send first part
                Guid? tmpFileId = null;
                // With 3 attempts, for example, the first part is sent at most three times and
                // stops at the first non-null Guid. With 0 attempts nothing is sent and null is
                // returned.
                for (; (tmpFileId == null) && (attempt < maxAttempt); attempt++)
                {
                    tmpFileId = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, fileName + ".tmp", filePart,
                        partsCount);
                }

                if (tmpFileId == null)
                {
                    return null;
                }

                //send rest of file
                for (int partNumber = 2; filePartLength * (partNumber - 1) < fs.Length; partNumber++)
                {
                    filePart = new byte[filePartLength];
                    int bytesRemained = fs.Read(filePart, 0, filePartLength);

                    // The last part is trimmed to the bytes actually read, so the buffer's zero
                    // tail is not sent.
                    if (bytesRemained < filePartLength)
                    {
                        var temp = new byte[bytesRemained];
                        Array.Copy(filePart, temp, bytesRemained);
                        filePart = temp;
                    }

                    // Restarts at 1 because the call below is this part's first try.
                    attempt = 1;

                    var chunkSend = ServerProxyCommon.Instance.SendDocumentPart(tmpFileId.Value, filePart);
                    while (!chunkSend && attempt < maxAttempt)
                    {
                        attempt++;
                        chunkSend = ServerProxyCommon.Instance.SendDocumentPart(tmpFileId.Value, filePart);
                    }

                    if (!chunkSend)
                    {
                        fs.Close();
                        // Drops the partial temporary file on the server before giving up.
                        ServerProxyCommon.Instance.CleanTempFileData(tmpFileId.Value);
                        return null;
                    }
                }

                return tmpFileId;
            }
        }

        #endregion

        #region ClientCommons' methods

        /// <summary>
        /// Accepts the order, then builds a general competition from it. Either step's error is
        /// shown in a message box and stops the process with false.
        /// </summary>
        public bool CreateCompetition(int orderId)
        {
            var acceptOrderErrorMessage = ClientUtils.AcceptOrders(new[] {orderId});
            if (!string.IsNullOrEmpty(acceptOrderErrorMessage))
            {
                DXMessageBox.Show(
                    acceptOrderErrorMessage,
                    "Ошибка принятия заявки",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
                return false;
            }
            var makeGeneralCompetitionErrorMessage = ClientUtils.MakeGeneralCompetitionFromOrder(
                new[]
                {
                    orderId
                });

            // The accept step fails only on a non-empty message, while this step fails on any
            // non-null message, including an empty one.
            if (makeGeneralCompetitionErrorMessage != null)
            {
                DXMessageBox.Show(makeGeneralCompetitionErrorMessage, "Внимание", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
                return false;
            }

            return true;
        }

        public void GetDataFromExcel(FullOrderData orderData, string fileName)
        {
            InProcess?.Invoke();
            // The argument array order, order data then file name, must match the indices read in
            // GetPositionsFromExcel.
            _myBackgroundWorker.UseBackgroundWorker(GetPositionsFromExcel, GetDataFromExcelCompleted, new object[] {orderData, fileName});
        }

        private void GetDataFromExcelCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // An error or a null result yields an empty list, so listeners of
            // PositionsFromExcelLoaded never receive null.
            PositionsFromExcel = args.Error == null && args.Result != null ? args.Result as List<Position> : new List<Position>();
            if (!String.IsNullOrWhiteSpace(args.Error?.Message))
            {
                DXMessageBox.Show($"Данные из файла не были загружены! {args.Error.Message}", "Загрузка Excel файла", System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Hand);
            }
            else
            {
                DXMessageBox.Show("Данные из файла успешно загружены!", "Загрузка Excel файла", System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Asterisk);
            }            
        }

        /// <summary>
        /// Reads the first worksheet, treating row 0 as the header and each later row as one
        /// position. Columns are fixed: name, OKPD code, quantity, price, sum, unit name,
        /// characteristics, then the TRU code, or the MNN name for drug purchases. Each position
        /// comes from orderData.GetNewPosition and is added both to orderData and to the result.
        /// Exceptions thrown here reach GetDataFromExcelCompleted as args.Error.
        /// </summary>
        public void GetPositionsFromExcel(object sender, DoWorkEventArgs args)
        {
            // Used only when reading the quantity cell throws.
            const int standardQty = 1;

            var positions = new List<Position>();

            if (args.Argument is object[] argument)
            {
                var orderData = argument[0] as FullOrderData;
                var fileName = argument[1].ToString();

                var spreadsheet = new SpreadsheetControl() {AllowDrop = false};

                if (spreadsheet.LoadDocument(fileName) || spreadsheet.Document?.Worksheets?.Count > 0)
                {
                    var worksheet = spreadsheet.Document.Worksheets[0];
                    try
                    {
                        var range = worksheet.GetUsedRange();
                        // A used range of one row or fewer holds no data row under the header, so
                        // it is rejected.
                        if (1 > range.RowCount - 1)
                        {
                            throw new UserErrorException("Не найдена таблица или нарушен порядок столбцов");
                        }

                        for (var i = 1; i <= range.RowCount - 1; i++)
                        {
                            // column++ sits inside each cell expression and is evaluated before
                            // the cell is read. A cell that throws still advances the column, so
                            // later fields keep their places.
                            var column = 0;
                            var position = orderData?.GetNewPosition();

                            if (position != null)
                            {
                                try
                                {
                                    position.Name =
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim();
                                }
                                catch
                                {
                                    position.Name = string.Empty;
                                }

                                try
                                {
                                    position.OkpdCode =
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim();
                                }
                                catch
                                {
                                    position.OkpdCode = string.Empty;
                                }

                                try
                                {
                                    // Text that does not parse leaves the quantity that
                                    // GetNewPosition gave. Only an exception sets standardQty.
                                    if (decimal.TryParse(
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ")
                                            .Trim(),
                                        out var tmpQuant))
                                    {
                                        position.Quantity = tmpQuant;
                                    }
                                }
                                catch
                                {
                                    position.Quantity = standardQty;
                                }

                                try
                                {
                                    if (decimal.TryParse(
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ")
                                            .Trim(),
                                        out var tmpPrice))
                                    {
                                        position.Price = tmpPrice;
                                    }
                                }
                                catch
                                {
                                    position.Price = default(decimal);
                                }

                                try
                                {
                                    if (decimal.TryParse(
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ")
                                            .Trim(),
                                        out var tmpSum))
                                    {
                                        position.Sum = tmpSum;
                                    }
                                }
                                catch
                                {
                                    // Computed only when reading the sum cell throws. For example,
                                    // quantity 3 and price 10.5 give 31.5, and a missing value
                                    // counts as 0.
                                    position.Sum = position.Quantity.GetValueOrDefault() * position.Price.GetValueOrDefault();
                                }

                                try
                                {
                                    position.EnumOkeuName =
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim();
                                    position.SetProperty(PositionProperty.MEASURE_UNITS_PROPERTY_ID,
                                        position.EnumOkeuName);
                                    // The unit name is matched case-insensitively against the
                                    // short or full catalog name, chosen by UseShortOKEU. With no
                                    // match, EnumOkeuId is null while the name is still stored.
                                    position.EnumOkeuId = Catalogs.EnumOKEU.FirstOrDefault(p =>
                                            string.Equals(Parameters.Instance["UseShortOKEU"] ? p?.RusName : p?.FullName,
                                                position.EnumOkeuName,
                                                StringComparison.CurrentCultureIgnoreCase))
                                        ?.Id;
                                }
                                catch
                                {
                                    position.EnumOkeuName = string.Empty;
                                }

                                try
                                {
                                    position.SetProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID,
                                        worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim());
                                }
                                catch
                                {
                                }

                                // A false IsDrugPurchase reads the eighth column as the TRU code;
                                // any other value reads it as the MNN name.
                                if (orderData.IsDrugPurchase == false)
                                {
                                    try
                                    {
                                        position.TruCode =
                                            worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim();
                                    }
                                    catch
                                    {
                                        position.TruCode = string.Empty;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        position.MnnName =
                                            worksheet.Cells[i, column++].DisplayText.Replace("\r\n", " ").Trim();
                                    }
                                    catch
                                    {
                                        position.MnnName = string.Empty;
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(position.TruCode) ||
                                    !string.IsNullOrWhiteSpace(position.OkpdCode))
                                {
                                    // A row with a TRU or OKPD code is replaced by the server's
                                    // enriched position before it is added.
                                    position = ServerProxyCommon.Instance.GetAdditionalPositionData(position);
                                }

                                orderData.AddPosition(position);
                                positions.Add(position);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
                else
                {
                    // Raised when the file neither loads nor yields any worksheet.
                    throw new WarningException("Неверный формат файла Excel");
                }

            }

            args.Result = positions;
        }
        

        #endregion

        #endregion
    }
}
