/*
 * Static helpers for the price substantiation UI: they check that source files can be read, upload
 * them to the server in parts, decide which substantiation method types may still be added, and
 * run the add, edit and delete dialogs for a holder view model. Uploads go from
 * SendSubstantiationFiles through a queue into InvokeFileSending, which sends a first part to get
 * a server Guid and then sends the remaining parts under that Guid. The add, edit and update paths
 * end by raising OnTotalChanged on every row, most of them after rebuilding the view rows from the
 * holder's Substantiation model with RefreshSubstantiationMethodRows. Values from
 * Parameters.Instance set the part size, the retry counts and whether a drug purchase method may
 * be deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.PriceSubstantiations.ViewModel;
using Velvotra.Messages.Entities;
using Velvotra.Messages;

namespace Velvotra.Common.WPF.PriceSubstantiations
{
    public static class PriseSubstantiationExternalMethods
    {
        #region Support methods
        /// <summary>
        /// Checks that the file at fileAddress can be read by reading all its bytes and discarding
        /// them. Returns an empty string when the read succeeds or when the path is null or empty,
        /// and otherwise a user-facing message for the caught exception type. Exception types not
        /// listed below, such as UnauthorizedAccessException, are not caught and reach the caller.
        /// </summary>
        public static string TryUploadFile(string fileAddress)
        {
            // An empty value is the success result.
            string errorText = string.Empty;
            if (!String.IsNullOrEmpty(fileAddress))
            {
                try
                {
                    byte[] data = File.ReadAllBytes(fileAddress);
                }
                catch (ArgumentException)
                {
                    errorText = "Путь к файлу имеет неверный формат.";
                    return errorText;
                }
                catch (NotSupportedException)
                {
                    errorText = "Данный тип файлов не поддерживается операционной системой.";
                    return errorText;
                }
                catch (FileNotFoundException)
                {
                    errorText = "Файл не найден.";
                    return errorText;
                }
                catch (DirectoryNotFoundException)
                {
                    errorText = "Путь не существует.";
                    return errorText;
                }
                catch (PathTooLongException)
                {
                    errorText = "Слишком длинное имя файла.";
                    return errorText;
                }
                catch (IOException)
                {
                    // FileNotFoundException, DirectoryNotFoundException and PathTooLongException
                    // derive from IOException, so they are caught first to get their own messages.
                    // This catch takes every other I/O failure, such as a file locked by another
                    // process.
                    errorText = "Файл не может быть открыт. Возможно он не существует или используется другим приложением.";
                    return errorText;
                }
            }
            return errorText;
        }

        /// <summary>
        /// Returns the entries of info.SubstantiationMethodTypes that may still be added to holder.
        /// A type is dropped if the holder already has a non-deleted method of that type. The
        /// DrugPurchase flag splits the set: a drug purchase holder can only get DrugPurchase, and
        /// any other holder gets every type except DrugPurchase. Example: a non-drug holder with a
        /// live Tariff method and a deleted Normative one gets all types except Tariff and
        /// DrugPurchase, with Normative included.
        /// </summary>
        public static Dictionary<SubstantiationMethodType, string> GetAllowableSubstantiationMethodType(ISubstantiationHolder holder, ISubstantiationDictionary info)
        {
            return info.SubstantiationMethodTypes.Where(type =>
                !holder.Substantiation.SubstantiationMethods.Any(p => !p.IsDeleted && p.MethodType == type.Key)
                && ((holder.DrugPurchase && type.Key == SubstantiationMethodType.DrugPurchase) || (!holder.DrugPurchase && type.Key != SubstantiationMethodType.DrugPurchase))
                ).ToDictionary(type => type.Key, type => type.Value);
        }

        /// <summary>
        /// Uploads the files of substantiation sources that are live, not yet loaded and have an
        /// address, and returns true if any upload threw. Items already in the queue are processed
        /// as well, but only SubstantiationSource items are uploaded. Holders that already have a
        /// TempFileGuid are skipped.
        /// </summary>
        public static bool SendSubstantiationFiles(this PriceSubstantiation substantiation, ConcurrentQueue<IHasFile> queue)
        {
            var result = false;
            foreach (var substSource in substantiation.SubstantiationSources
                .Where(p => !p.IsDeleted && !p.IsFileLoaded && !String.IsNullOrEmpty(p.SourceAddress)))
            {
                queue.Enqueue(substSource);
            }
            while (!queue.Empty)
            {
                var fileHolder = queue.Dequeue();
                // A source whose Guid was filled in by an earlier upload of the same address is
                // skipped here, so each distinct address is sent once.
                if (!fileHolder.TempFileGuid.HasValue)
                {
                    try
                    {
                        if (fileHolder is SubstantiationSource)
                        {
                            fileHolder.TempFileGuid = InvokeFileSending(fileHolder.SourceAddress, "SubstantiationSource");
                        }
                    }
                    catch
                    {
                        // A failed upload clears the address and sets the result flag; the
                        // exception itself is discarded.
                        fileHolder.SourceAddress = string.Empty;
                        result = true;
                    }
                    // Copies the uploaded Guid to every live, not loaded source with the same
                    // address, so duplicates of this file are skipped when they are dequeued.
                    // Example: three sources pointing at one path lead to a single
                    // InvokeFileSending call and three sources sharing one Guid.
                    foreach (var substSource in substantiation.SubstantiationSources
                        .Where(p => p.SourceAddress == fileHolder.SourceAddress && !p.IsDeleted && !p.IsFileLoaded))
                    {
                        substSource.TempFileGuid = fileHolder.TempFileGuid;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the file at filepath to the server in parts of FilePartLength bytes. The first
        /// part goes through SendDocumentFirstPart together with the total part count, and the Guid
        /// it returns is the one SendDocumentPart appends the remaining parts to. Returns that Guid
        /// once every part is accepted, or null if the first part is never accepted or a later part
        /// fails all its attempts. belongsTo is passed to the server as given.
        /// </summary>
        public static Guid? InvokeFileSending(string filepath, string belongsTo)
        {
            FileStream file = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read);
            if (!String.IsNullOrEmpty(filepath))
            {
                string fileName = (Path.GetFileName(filepath)) ?? "";
                int partLength = int.Parse(Parameters.Instance.GetValue("FilePartLength"));
                // Example: with partLength 1000 and a 2500-byte file, countParts is 2500/1000
                // rounded up = 3. An exact multiple, such as 2000 bytes, gives 2. An empty file
                // still counts as one part. The count is computed on the long length.
                int countParts = Math.Max(1, (int)((file.Length + partLength - 1) / partLength));
                // A single-part file gets a buffer of exactly its length, so no padding bytes are
                // sent. Example: with partLength 1000, a 300-byte file sends 300 bytes here, while
                // a 2500-byte file sends 1000.
                var firstPart = new byte[partLength];
                if (countParts == 1)
                {
                    firstPart = new byte[file.Length];
                }
                file.Read(firstPart, 0, firstPart.Length);

                int attemptNumber = 0;
                // FilePartSendingAttempts caps the calls made for each part. The first part is
                // retried while the server returns null; with a value of zero or less it is never
                // sent and the method returns null.
                int attemptsCount = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"));
                Guid? destGuid = null;
                while (destGuid == null && attemptNumber < attemptsCount)
                {
                    destGuid = ServerProxyCommon.Instance.SendDocumentFirstPart(belongsTo, fileName + ".tmp", firstPart, countParts);
                    attemptNumber++;
                }
                if (destGuid != null)
                {
                    // The loop sends parts 2 to countParts, and part i starts at byte partLength *
                    // (i - 1). Example: 2500 bytes with partLength 1000 runs for i = 2 (offset
                    // 1000) and i = 3 (offset 2000, 500 bytes read), then stops at i = 4 because
                    // 3000 is not below 2500.
                    for (int i = 2; partLength * (i - 1) < file.Length; i++)
                    {
                        var part = new byte[partLength];
                        int bytesRead = file.Read(part, 0, partLength);
                        // A short read marks the last part, which is trimmed to the bytes actually
                        // read so the server gets no trailing zeros.
                        if (bytesRead < partLength)
                        {
                            var lastPart = new byte[bytesRead];
                            Array.Copy(part, lastPart, bytesRead);
                            part = lastPart;
                        }

                        // Unlike the first part, each later part is always sent at least once,
                        // then retried until attemptsCount calls have been made in total.
                        attemptNumber = 1;
                        bool commandCompleted = ServerProxyCommon.Instance.
                                    SendDocumentPart(destGuid.Value, part);
                        while (!commandCompleted && attemptNumber < attemptsCount)
                        {
                            attemptNumber++;
                            commandCompleted = ServerProxyCommon.Instance.
                                        SendDocumentPart(destGuid.Value, part);
                        }
                        if (!commandCompleted)
                        {
                            file.Close();
                            // When any later part fails, the partial upload is removed on the
                            // server and null tells the caller the file was not sent.
                            ServerProxyCommon.Instance.CleanTempFileData(destGuid.Value);
                            return null;
                        }
                    }
                    file.Close();
                    return destGuid;
                }
            }
            file.Close();
            return null;
        }
        #endregion

        #region Substantiation methods

        #region Private methods
        //Обновить список строк с методами обоснования
        public static void RefreshSubstantiationMethodRows(ISubstantiationHolderVM holder)
        {
            //Если у holder в методах обоснования присутствуют методы, которых
            //нет у  substantiation, то удаляем строки с такими методами из коллекции
            if (holder.SubstantiationMethods.Any(p => !holder.Substantiation.MethodContains(p.MethodType)))
            {
                //Выделяем строки для удаления
                List<SubstantiationMethodRowVM> rowsForDelete = new List<SubstantiationMethodRowVM>();
                // Rows are gathered into a separate list first because removing items from the
                // collection while Where is still enumerating it would invalidate the enumerator.
                rowsForDelete.AddRange(holder.SubstantiationMethods.Where(p =>
                        !holder.Substantiation.MethodContains(p.MethodType)));
                //Удаляем строки
                foreach (var methodRow in rowsForDelete)
                {
                    holder.SubstantiationMethods.Remove(methodRow);
                }
            }
            //и для каждого метода substantiation
            //(не помеченного как "Удалённый") проверяем, существует ли
            //для него строка в коллекции SubstantiationMethods.
            //Если такой строки нет, создаём её
            foreach (var method in holder.Substantiation.SubstantiationMethods.Where(p => !p.IsDeleted))
            {
                // Rows are matched to model methods by Method.Id, while the removal above matches
                // by MethodType.
                if (holder.SubstantiationMethods.All(p => p.Method.Id != method.Id))
                {
                    holder.AddNewSubstantiationMethodRow(method);
                }
            }
        }
        //Удалить метод обоснования
        public static void DeleteSubstantiation(FrameworkElement owner, ISubstantiationHolderVM holder,
            List<SubstantiationMethodType> methodTypes)
        {
            //Если в  коллекции methodTypes есть методы обоснования, которые необходимо удалить
            if (methodTypes.Count > 0)
            {
                //Проверяем, можно ли удалять методы
                var message = AllowDeleteSubstantiations(holder, methodTypes);
                //если удалять нельзя, то выводим на экран сообщение
                if (!String.IsNullOrEmpty(message))
                {
                    DXMessageBox.Show(owner, message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                //иначе удаляем методы
                else
                {
                    // The question switches between singular and plural wording by
                    // methodTypes.Count, and methods are deleted only when the user answers Yes.
                    if (DXMessageBox.Show(owner,
                            String.Format("Вы действительно хотите удалить {0}?",
                            methodTypes.Count == 1 ? "выбранный метод обоснования" : "выбранные методы обоснования"), "Подтверждение удаления",
                            MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        DeleteSubstantiationMethods(holder, methodTypes);
                    }
                }
            }
        }

        //Проверить, можно ли удалять методы с указанными типами
        private static string AllowDeleteSubstantiations(ISubstantiationHolder holder,
            List<SubstantiationMethodType> methodRowTypes)
        {
            //получаем все позиции для holder, входящие в substantiation
            var substPositions = holder.GetSubstantiationPositions();
            //есть ли у одной из таких позиций признак того, что для неё выбран вид медицинского изделия
            var isMedDevice = substPositions != null &&
                substPositions.Any(p => p.HasMedicalDevice && !p.IsDeleted);
            //если есть
            if (isMedDevice)
            {
                //а среди удаляемых методов есть иной метод,
                if (methodRowTypes.Any(p => p == SubstantiationMethodType.DifferentMedicalDevice))
                {
                    //то удаление методов нельзя
                    return "Для одной или нескольких позиций указан вид мед.изделия, для таких позиций " +
                           "удаление связки с обоснованием НМЦ по иному методу (Метод в соответствии с ч.22 ст.22 44-ФЗ) запрещено.";
                }
            }
            //а для holder проставлен признак того,
            //что позиции не включены в план-график на закупку лекарственных средств 
            if (holder.DrugPurchase)
            {
                //а среди удаляемых методов есть метод обоснования для такого плана-графика
                if (methodRowTypes.Any(p => p == SubstantiationMethodType.DrugPurchase))
                {
                    //если данный метод автоматически прописывается для таких позиций
                    if (Parameters.Instance["AutoSubstantiationByDrugPurchase"] == true)
                    {
                        //то удаление методов нельзя
                        return "Для строк плана-графика на закупку лекарственных средств удаление метода выбранного типа запрещено.";
                    }
                }
            }
            // An empty string means deletion is allowed; DeleteSubstantiation shows any other
            // value as an error and deletes nothing.
            return string.Empty;
        }

        //Удалить методы обоснования 
        private static void DeleteSubstantiationMethods(ISubstantiationHolderVM holder,
            List<SubstantiationMethodType> delMethodTypes)
        {
            //Для каждого идентификатора метода обоснования,
            //проходим по всем строками методов обоснования для holder,
            //и удаляем из ObservableCollection
            //в визуальной части программы строки, соответствующие найденным методам
            for (int i = delMethodTypes.Count - 1; i >= 0; i--)
            {
                //ищем метод
                var methodRow = holder.SubstantiationMethods.FirstOrDefault(p =>
                   p.MethodType == delMethodTypes[i]);
                //если нашли, то удаляем из ObservableCollection
                if (methodRow != null)
                {
                    // Only the first row found for each type is removed.
                    holder.SubstantiationMethods.Remove(methodRow);
                }
            }
            //для каждого идентификатора удаляемого метода обоснования устанавливаем признак "Удалённый"
            //в контейнере методов обоснования для substantiation
            foreach (var methodType in delMethodTypes)
            {
                holder.Substantiation.DeleteMethod(methodType);
            }
        }

        #endregion

        #region Public methods

        //Добавить метод обоснования
        public static bool AddSubstantiation(FrameworkElement owner, ISubstantiationHolderVM holder, bool allowEdit)
        {
            // Returns true only when a method type was chosen and the edit dialog closed with
            // true. The type comes from the private overload, which may show a message or a
            // chooser window instead.
            bool result = false;
            //проверяем, можно ли добавить новое обоснование
            var methodType = PriseSubstantiationExternalMethods.GetAllowableSubstantiationMethodType(owner, holder);
            //если можно
            if (methodType != SubstantiationMethodType.Undetermined)
            {
                //создаём окно ввода данных обоснования НМЦК
                bool? dialogResult = false;
                var applySubstantiationPrice = false;
                // SystemUUID.IsBuriatRepublic picks which edit window is shown. Both windows
                // expose ApplySubstantiationPrice, which is read after the dialog closes and
                // passed on to the holder.
                if (SystemUUID.IsBuriatRepublic)
                {
                    // The repeat-trade field is editable only when editing is allowed and
                    // holder.RepeatTrade is false.
                    var editWnd = new Wnd_SubstantiationEdit(methodType, holder,
                        holder.SubstantiationDictionary)
                    {
                        AllowEditPosition = allowEdit,
                        AllowEditRepeatTrade = allowEdit && !holder.RepeatTrade
                    };
                    dialogResult = editWnd.ShowDialog();
                    applySubstantiationPrice = editWnd.ApplySubstantiationPrice;
                }
                else
                {
                    var editWnd = new Wnd_PriceSubstantiationEdit(methodType, holder, holder.SubstantiationDictionary)
                    {
                        AllowEdit = allowEdit
                    };
                    dialogResult = editWnd.ShowDialog();
                    applySubstantiationPrice = editWnd.ApplySubstantiationPrice;
                }
                // ShowDialog returns bool?, so a null or false result leaves the holder unchanged
                // and the method returns false.
                if (dialogResult == true)
                {
                    ApplySubstantiationPrice(holder, applySubstantiationPrice);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the method rows from the model first, so rows for methods the dialog added
        /// exist before holder.ApplySubstantiation runs and before every row, new ones included,
        /// raises OnTotalChanged.
        /// </summary>
        private static void ApplySubstantiationPrice(ISubstantiationHolderVM holder, bool applySubstantiationPrice)
        {
            RefreshSubstantiationMethodRows(holder);
            holder.ApplySubstantiation(applySubstantiationPrice);
            foreach (var psm in holder.SubstantiationMethods)
            {
                psm.OnTotalChanged();
            }
        }

        //Проверить, можно ли добавить ещё одно обоснование
        /// <summary>
        /// Проверить, можно ли добавить ещё одно обоснование
        /// </summary>
        /// <param name="owner">Владелец окна сообщения</param>
        /// <param name="holder">Объект для обоснования</param>
        /// <returns>Возвращает тип нового обоснования или None, если добавление обоснования запрещено</returns>
        private static SubstantiationMethodType GetAllowableSubstantiationMethodType(FrameworkElement owner, ISubstantiationHolderVM holder)
        {
            // Calls the public overload with the holder's dictionary. When no type is allowed, a
            // message is shown and Undetermined is returned. When several are allowed, a chooser
            // opens, and cancelling it also yields Undetermined. When exactly one is allowed, it
            // is returned without asking.
            var methodTypeResult = GetAllowableSubstantiationMethodType(holder, holder.SubstantiationDictionary);
            SubstantiationMethodType methodType = SubstantiationMethodType.Undetermined;
            if (methodTypeResult.Count == 0)
            {
                DXMessageBox.Show(owner, "Добавлены все доступные методы обоснования НМЦК", "Внимание", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (methodTypeResult.Count > 1)
            {
                var editWnd = new Wnd_SubstantiationMethodType(methodTypeResult);
                if (editWnd.ShowDialog() == true)
                {
                    methodType = editWnd.SelectedMethodType;
                }
            }
            else
            {
                methodType = methodTypeResult.First().Key;
            }
            return methodType;
        }

        //Редактирование данных в окне обоснования НМЦК
        public static bool EditSubstantiationMethod(ISubstantiationHolderVM holder, SubstantiationMethodType methodType, bool allowEdit)
        {
            // Undetermined returns false without opening any window.
            bool result = false;
            if (methodType != SubstantiationMethodType.Undetermined)
            {
                bool dialogResult = false;
                bool applySubstantiationPrice = false;
                // Any exception from the window or from applying the result is swallowed. Because
                // result is set only after ApplySubstantiationPrice finishes, a throw always
                // yields false.
                try
                {
                    if (SystemUUID.IsBuriatRepublic)
                    {
                        var editWnd = new Wnd_SubstantiationEdit(methodType, holder, holder.SubstantiationDictionary)
                        {
                            AllowEdit = allowEdit,
                            AllowEditPosition = allowEdit,
                            AllowEditRepeatTrade = allowEdit && !holder.RepeatTrade
                        };
                        dialogResult = editWnd.ShowDialog() == true;
                        applySubstantiationPrice = editWnd.ApplySubstantiationPrice;
                    }
                    else
                    {
                        var editWnd = new Wnd_PriceSubstantiationEdit(methodType, holder,
                            holder.SubstantiationDictionary) { AllowEdit = allowEdit };
                        dialogResult = editWnd.ShowDialog() == true;
                        applySubstantiationPrice = editWnd.ApplySubstantiationPrice;
                    }
                    if (dialogResult)
                    {
                        ApplySubstantiationPrice(holder, applySubstantiationPrice);
                        result = true;
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        //Редактирование данных основного метода обоснования позиции
        public static bool EditMainSubstantiationMethod(ISubstantiationHolderVM holder, int? positionId, bool allowEdit)
        {
            // Looks up the main method type of the given position in the model and edits that
            // method. An Undetermined type makes this a no-op that returns false.
            return EditSubstantiationMethod(holder, holder.Substantiation.GetPositionMainMethodType(positionId),
                allowEdit);
        }

        //Обновить данные для обоснования НМЦК по позиции
        public static void SubstantiationUpdateByPosition(ISubstantiationHolderVM holder,
            ISubstantiationPosition position, bool toDetele)
        {
            // Deleting a position changes only the model and does not rebuild the rows, while an
            // update rebuilds them. Both paths then raise OnTotalChanged on the current rows.
            if (toDetele)
            {
                holder.Substantiation.DeletePlanPosition(position.Id);
            }
            else
            {
                holder.Substantiation.UpdateByPosition(position);
                //Обновить список строк в обосновании НМЦК
                PriseSubstantiationExternalMethods.RefreshSubstantiationMethodRows(holder);
            }
            foreach (var psm in holder.SubstantiationMethods)
            {
                psm.OnTotalChanged();
            }
        }

        //Обновить данные для обоснования НМЦК по позиции
        public static void UpdateByDrugPurchaseType(ISubstantiationHolderVM holder)
        {
            // The model is updated with the current DrugPurchase flag and positions before the
            // rows are rebuilt, so the rebuilt rows follow the model after the change.
            holder.Substantiation.UpdateByDrugPurchaseType(holder.DrugPurchase, holder.GetSubstantiationPositions());
            //Обновить список строк в обосновании НМЦК
            PriseSubstantiationExternalMethods.RefreshSubstantiationMethodRows(holder);
            foreach (var psm in holder.SubstantiationMethods)
            {
                psm.OnTotalChanged();
            }
        }
        #endregion

        #endregion

    }
}
