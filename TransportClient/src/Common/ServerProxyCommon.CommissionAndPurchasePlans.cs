/*
 * Forwards client requests to a remote server. Every method in this part of ServerProxyCommon
 * passes a string operation name and its arguments to CallMethod or CallMethodDuplex, both
 * inherited from ServerProxyTransport. Methods that return a value convert the returned object to
 * the declared type. Nothing here keeps or shares state, and the only other base-class value read
 * is ServerUtcTime. The string, not the C# method name, selects the remote operation, so changing
 * a string changes which operation runs. Casts are explicit: a reply of another type throws
 * InvalidCastException, and a null reply throws when unboxed to int, bool or DateTime.
 */
using Velvotra.CompetitionDocuments;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.CompetitionCommission;
using Velvotra.Messages.Entities.GraphStatus;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Messages.Tools;
using Velvotra.Transport.Client;
using System;
using System.Collections.Generic;
using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        /// <summary>
        /// A null reply passes through this reference-type cast as null. The caller gets null, not
        /// an empty array.
        /// </summary>
        public OOSField[] CompetitionOOSFields_GetCompetitionOOSFields()
            => (OOSField[])CallMethod("CompetitionOOSFields_GetCompetitionOOSFields");

        public OOSFieldText[] CompetitionOOSFields_GetCompetitionOOSFieldTexts()
            => (OOSFieldText[])CallMethod("CompetitionOOSFields_GetCompetitionOOSFieldTexts");

        /// <summary>
        /// The array is wrapped in an object[] so it travels as one argument. A reference-type
        /// array passed bare would itself convert to object[] and be spread out as the argument
        /// list of the variadic call.
        /// </summary>
        public void CompetitionOOSFields_Save(OOSFieldText[] texts)
            => CallMethod("CompetitionOOSFields_Save", new object[] { texts });
        #region Скачивание обеспечения на заявку
        /// <summary>
        /// This is the first half of a chunked download. It returns the file description, and
        /// GetCompComCoverDocumentFilePart below fetches numbered pieces for the same CoverDocId.
        /// </summary>
        public DownloadFileInfo GetCompComCoverDocumentFileInfo(int CoverDocId)
            => (DownloadFileInfo)CallMethod("GetCompComCoverDocumentFileInfo", CoverDocId);

        /// <summary>
        /// Returns one piece per call. The caller picks partNumber and joins the pieces, because
        /// nothing here loops or reassembles.
        /// </summary>
        public byte[] GetCompComCoverDocumentFilePart(int CoverDocId, int partNumber)
            => (byte[])CallMethod("GetCompComCoverDocumentFilePart", CoverDocId, partNumber);
        #endregion
        /// <summary>
        /// Returns an untyped DataTable. Its column names and types come from the server reply and
        /// are not checked here.
        /// </summary>
        public DataTable GetCompComNames()
        {
            return (DataTable)CallMethod("GetCompComNames");
        }
        public DataTable GetCompComNamesWithCheck()
        {
            return (DataTable)CallMethod("GetCompComNamesWithCheck");
        }
        /// <summary>
        /// Unboxing to int needs the reply to be exactly a boxed int. A null reply throws
        /// NullReferenceException, and a boxed long or short throws InvalidCastException.
        /// </summary>
        public int CompDocTypeOnDocType(int docType)
        {
            return (int)CallMethod("CompDocTypeOnDocType", docType);
        }
        /// <summary>
        /// The reply must be exactly a List&lt;CompComProtokolSigned&gt;. An array or another
        /// collection type holding the same items fails the cast.
        /// </summary>
        public List<CompComProtokolSigned> GetComComProtokolSigned(int WordDocId, int CompComSessionId)
        {
            return (List<CompComProtokolSigned>)CallMethod("GetComComProtokolSigned", WordDocId, CompComSessionId);
        }
        public CompetitionDocumentInfo GetCompComProtokol(int CompComSessionId, int CompId)
        {
            return (CompetitionDocumentInfo)CallMethod("GetCompComProtokol", CompComSessionId, CompId);
        }
        public List<CompComUser> GetCompComUsers(int compId)
        {
            return (List<CompComUser>)CallMethod("GetCompComUsers", compId);
        }
        public List<int> GetCompComConnectedUsers(int CompComSessionId)
        {
            return (List<int>)CallMethod("GetCompComConnectedUsers", CompComSessionId);
        }
        /// <summary>
        /// Each inner list holds untyped values, so callers must cast every element themselves.
        /// Nothing here fixes their order or types.
        /// </summary>
        public List<List<object>> GetComissionWaitReply()
        {
            return (List<List<object>>)CallMethod("GetComissionWaitReply");
        }
        public DataTable GetCompComCompetitionInfo(int CompetitionId)
        {
            return (DataTable)CallMethod("GetCompComCompetitionInfo", CompetitionId);
        }
        /// <summary>
        /// From here down to CompComClientAdded the calls go through CallMethodDuplex instead of
        /// CallMethod. The session methods after that return to CallMethod.
        /// </summary>
        public void TestDuplex(string text)
        {
            CallMethodDuplex("TestDuplex", text);
        }
        public void DuplexClientHere()
        {
            CallMethodDuplex("DuplexClientHere");
        }
        /// <summary>
        /// Sends the session id together with ServerUtcTime converted by ToLocalTime into this
        /// machine's time zone. The reply is unboxed as a DateTime.
        /// </summary>
        public DateTime CompComOpen(int CompComSessionId)
        {
            return (DateTime)CallMethodDuplex("CompComOpen", CompComSessionId, ServerUtcTime.ToLocalTime());
        }
        /// <summary>
        /// Same shape as CompComOpen, with the same locally converted server time attached as the
        /// second argument.
        /// </summary>
        public DateTime CompComClosed(int CompComSessionId)
        {
            return (DateTime)CallMethodDuplex("CompComClosed", CompComSessionId, ServerUtcTime.ToLocalTime());
        }
        public void CompComClientDisconnected(int CompComSessionId)
        {
            CallMethodDuplex("CompComClientDisconnected", CompComSessionId);
        }
        public void SaveCompComProtocolSign(int CompComSessionId)
        {
            CallMethodDuplex("SaveCompComProtocolSign", CompComSessionId);
        }
        /// <summary>
        /// The signature, the signed message bytes and the raw certificate are forwarded unchanged.
        /// Nothing here verifies the signature or checks that the three arrays belong together.
        /// </summary>
        public void SaveVotingRezult(int CompComSessionId, int voitingId, byte[] DataSign, byte[] MessageData, CompComVote vote, byte[] CertificateRaw)
        {
            CallMethodDuplex("SaveVotingRezult", CompComSessionId, voitingId, DataSign, MessageData, vote, CertificateRaw);
        }
        /// <summary>
        /// The string cast lets a null reply stay null instead of throwing.
        /// </summary>
        public string SendChatMessage(int CompComSessionId, int ToComMemberId, string message)
        {
            return (string)CallMethodDuplex("SendChatMessage", CompComSessionId, ToComMemberId, message);
        }
        public void CompComProtokolAdded(int CompComSessionId)
        {
            CallMethodDuplex("CompComProtokolAdded", CompComSessionId);
        }
        /// <summary>
        /// The int result is unboxed, so a null reply throws rather than yielding zero.
        /// </summary>
        public int CompComCoverTakeEditVote(int CompComCoverId, int CompComSessionId, int VoitingId, int compWorkGroupId)
        {
            return (int)CallMethodDuplex("CompComCoverTakeEditVote", CompComCoverId, CompComSessionId, VoitingId, compWorkGroupId);
        }
        public int CompComCoverREOpenVote(int CompComCoverId, int CompComSessionId, int VoitingId)
        {
            return (int)CallMethodDuplex("CompComCoverREOpenVote", CompComCoverId, CompComSessionId, VoitingId);
        }
        /// <summary>
        /// Returns nothing, so the caller sees no outcome other than an exception thrown by
        /// CallMethodDuplex.
        /// </summary>
        public void CompComCoverCloseVote(int CompComCoverId, int CompComSessionId, int status)
        {
            CallMethodDuplex("CompComCoverCloseVote", CompComCoverId, CompComSessionId, status);
        }
        /// <summary>
        /// Arguments go out in parameter order: type, cover id, candidate id, then session id.
        /// Reordering the parameters without reordering this list changes what the server receives.
        /// </summary>
        public int CompComCoverOpenVote(int type, int CompComCoverId, int CandidateId, int CompComSessionId)
        {
            return (int)CallMethodDuplex("CompComCoverOpenVote", type, CompComCoverId, CandidateId, CompComSessionId);
        }
        public bool CompComClientAdded(int CompComSessionId)
        {
            return (bool)CallMethodDuplex("CompComClientAdded", CompComSessionId);
        }
        public string GetComissionProtokolNameByType(int type, bool isOneMan)
        {
            // Uses ToString instead of a cast, so any non-null reply becomes a string. A null
            // reply throws NullReferenceException.
            return CallMethod("GetComissionProtokolNameByType", type, isOneMan).ToString();
        }
        public CompComSession GetCompCommissionSession(int CompComSessionId)
        {
            return (CompComSession)CallMethod("GetCompCommissionSession", CompComSessionId);
        }
        /// <summary>
        /// Registration data goes through CallMethod, not CallMethodDuplex, although it takes the
        /// same session id as the duplex calls above.
        /// </summary>
        public void SaveCompComUserRegister(int CompComSessionId, string CertificateId, byte[] DataSign, byte[] MessageData, byte[] CertificateRaw)
        {
            CallMethod("SaveCompComUserRegister", CompComSessionId, CertificateId, DataSign, MessageData, CertificateRaw);
        }
        public CompComUser GetCompComUser(int CompComSessionId)
        {
            return (CompComUser)CallMethod("GetCompComUser", CompComSessionId);
        }



        #region Коды источников финансирования

        /// <summary> Прочитать сущность "Коды источников финансирования" (квалификаторы) </summary>
        public PlanQualifiersData GetPlanQualifiersData(int id)
           => (PlanQualifiersData)CallMethod("GetPlanQualifiersData", id);

        /// <summary> Вернуть справочники для формы "Коды источников финансирования" (квалификаторы) </summary>
        public PlanQualifiersDirectories GetPlanQualifiersDirectories(int id, int? agency)
           => (PlanQualifiersDirectories)CallMethod("GetPlanQualifiersDirectories", id, agency);

        /// <summary> Сохранить данные сущности "Коды источников финансирования" (квалификаторы) </summary>
        public int? ChangePlanQualifiers(PlanQualifiersData data)
           => (int?)CallMethod("ChangePlanQualifiers", data);

        /// <summary> Проверить возможность действий над объектом перед сохранением </summary>
        public List<ErrorMessage> CheckPlanQualifiers(PlanQualifiersData data)
          => (List<ErrorMessage>)CallMethod("CheckPlanQualifiers", data);
        #endregion

        #region Сводный план
        /// <summary> Вернуть данные сводного плана или все корневые позиции </summary>
        public MergePlanPosesData GetMergePlanPosesData(int rootId)
           => (MergePlanPosesData)CallMethod("GetMergePlanPosesData", rootId);

        /// <summary> Проверить позиции на возможность свода по перечню </summary>
        public List<ErrorMessage> CheckPlanPosesBeforeMerge(int planRootId, string ids)
           => (List<ErrorMessage>)CallMethod("CheckPlanPosesBeforeMerge", planRootId, ids);

        /// <summary> Выполнить свод позиций плана по перечню </summary>
        public int? MergePlanPosesByQualifier(int planRootId, string name, string ids)
           => (int?)CallMethod("MergePlanPosesByQualifier", planRootId, name, ids);
        #endregion

        #region Подписание документов вложения
        /// <summary> Получить список подписей из документа плана закупок </summary>
        public SignDataClass[] GetPurchasePlanDocSignsList(int id)
            => (SignDataClass[])CallMethod("GetPurchasePlanDocSignsList", id);
        /// <summary> Получить данные из подписи документа вложения </summary>
        public byte[] GetSignedPurchasePlanDocData(int signId)
            => (byte[])CallMethod("GetSignedPurchasePlanDocData", signId);
        /// <summary> Проверить подпись документа вложения </summary>
        public bool CheckPurchasePlanDocSignatureValidation(int signId)
            => (bool)CallMethod("CheckPurchasePlanDocSignatureValidation", signId);
        #endregion

        #region Документы вложения (DocFlow)
        /// <summary> Вернуть массив документов вложения </summary>
        public AttachedDocument[] PurchasePlanPosDocumentFetch(int rowId)
            => (AttachedDocument[])CallMethod("PurchasePlanPosDocumentFetch", rowId);

        /// <summary> Сохранить документы вложения </summary>
        public ErrorMessage[] PurchasePlanDocumentSave(AttachedDocument[] attachedDocuments)
            => (ErrorMessage[])CallMethod("PurchasePlanDocumentSave", new object[] { attachedDocuments });
        /// <summary> Сохранить документы вложения(временные) </summary>
        public ErrorMessage[] TempFilesPurchasePlanDocumentSave(Dictionary<AttachedDocument, Guid> docs)
            => (ErrorMessage[])CallMethod("TempFilesPurchasePlanDocumentSave", docs);

        /// <summary> Вернуть справочник типов документов вложения </summary>
        public AttachedDocumentType[] PurchasePlanDocumentTypeFetch()
            => (AttachedDocumentType[])CallMethod("PurchasePlanDocumentTypeFetch");

        /// <summary> Вернуть массив подписей к документам позиции плана закупок </summary>
        public AttachedDocumentSign[] PurchasePlanPosDocumentSignFetch(int rowId)
            => (AttachedDocumentSign[])CallMethod("PurchasePlanPosDocumentSignFetch", rowId);

        /// <summary> Вернуть массив подписей к перечню документов </summary>
        public AttachedDocumentSign[] PurchasePlanDocumentSignFetch(AttachedDocument[] documents)
            => (AttachedDocumentSign[])CallMethod("PurchasePlanDocumentSignFetch", new object[] { documents });

        /// <summary> Сохранение подписей документов </summary>
        public ErrorMessage[] PurchasePlanDocumentSignSave(AttachedDocumentSign[] attachedSigns)
            => (ErrorMessage[])CallMethod("PurchasePlanDocumentSignSave", new object[] { attachedSigns });

        /// <summary> Сохранение подписей документов(врем) </summary>
        public ErrorMessage[] TempFilesPurchasePlanDocumentSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns)
            => (ErrorMessage[])CallMethod("TempFilesPurchasePlanDocumentSignSave", docSigns);


        /// <summary> Удаление подписей документов </summary>
        public ErrorMessage[] PurchasePlanDocumentSignDetach(AttachedDocument[] attachedDocuments)
            => (ErrorMessage[])CallMethod("PurchasePlanDocumentSignDetach", new object[] { attachedDocuments });

        /// <summary> Вернуть инф-ию для скачки файла документа позиции плана закупок </summary>
        public DownloadFileInfo GetDownloadFileInfoFromPurchasePlan(int docId)
            => (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromPurchasePlan", docId);

        /// <summary> Вернуть часть файла документа позиции плана закупок </summary>
        public byte[] GetFilePartFromPurchasePlan(int docId, int partNumber)
            => (byte[])CallMethod("GetFilePartFromPurchasePlan", docId, partNumber);

        #endregion

        #region Отчет. план закупок
        /// <summary>
        /// authorizedId is nullable and is sent as null when absent. The tables in the returned
        /// DataSet are defined by the server.
        /// </summary>
        public DataSet GetPurchasePlanAdditionalData(int? authorizedId)
            => (DataSet)CallMethod("GetPurchasePlanAdditionalData", authorizedId);
        #endregion

        #region План закупок
        /// <summary>
        /// Paging values are forwarded as given. Nothing here checks that startRowNumber or
        /// selectRowCount is positive or within range.
        /// </summary>
        public DataSet GetPurchasePlanList(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
            => (DataSet)CallMethod("GetPurchasePlanList", filterDictionary, authorizedId, startRowNumber, selectRowCount);

        /// <summary>
        /// asRootId is passed through untouched. This method does not interpret id itself.
        /// </summary>
        public PurchasePositionData GetPurchasePositionData(int id, bool asRootId)
              => (PurchasePositionData)CallMethod("GetPurchasePositionData", id, asRootId);

        public PurchasePositionDirectories GetPurchasePositionDirectories(int id, int? custId, int? agency, bool asRootId)
             => (PurchasePositionDirectories)CallMethod("GetPurchasePositionDirectories", id, custId, agency, asRootId);

        /// <summary>
        /// Returns an ObjectMessage rather than an id or an error list, unlike SavePurchasePlanData
        /// below, which returns int?.
        /// </summary>
        public ObjectMessage SavePurchasePositionData(PurchasePositionData data)
              => (ObjectMessage)CallMethod("SavePurchasePositionData", data);

        public List<ErrorMessage> CheckPurchasePosition(int id, string status, bool changeStatus)
              => (List<ErrorMessage>)CallMethod("CheckPurchasePosition", id, status, changeStatus);

        /// <summary>
        /// This is the batch form of CheckPurchasePosition. An int[] does not convert to object[],
        /// so it needs no wrapping to stay a single argument.
        /// </summary>
        public List<ErrorMessage> CheckPurchasePositions(int[] ids, string status, bool changeStatus)
             => (List<ErrorMessage>)CallMethod("CheckPurchasePositions", ids, status, changeStatus);

        /// <summary>
        /// The dictionary is sent whole with int keys and string values. The bool reply is unboxed,
        /// so a null reply throws.
        /// </summary>
        public bool ChangePurchasePositionStatus(Dictionary<int, string> ids, string newStatus)
              => (bool)CallMethod("ChangePurchasePositionStatus", ids, newStatus);
        #endregion

        #region Данные Плана закупок

        /// <summary>
        /// Sends id followed by two nulls, three arguments in all. The overload below sends four,
        /// including level, under the same operation name.
        /// </summary>
        public PurchasePlanData GetPurchasePlanData(int? id)
            => (PurchasePlanData)CallMethod("GetPurchasePlanData", id, null, null);

        /// <summary>
        /// For example, a call with id null, custId 5 and level 1 sends null, the year, 5 and 1 in
        /// that order. Nullable values are boxed or left as null.
        /// </summary>
        public PurchasePlanData GetPurchasePlanData(int? id, int? year, int? custId, int level)
            => (PurchasePlanData)CallMethod("GetPurchasePlanData", id, year, custId, level);

        /// <summary>
        /// The cast to int? lets a null reply come back as null instead of throwing.
        /// </summary>
        public int? SavePurchasePlanData(PurchasePlanData data)
            => (int?)CallMethod("SavePurchasePlanData", data);

        public List<ErrorMessage> CheckPurchasePlan(int id, string newStatus, bool changeStatus)
            => (List<ErrorMessage>)CallMethod("CheckPurchasePlan", id, newStatus, changeStatus);

        /// <summary>
        /// Sends the current status and the new one alongside the ids. A single bool reply covers
        /// the whole batch.
        /// </summary>
        public bool ChangePurchasePlanStatus(int[] ids, string status, string newStatus)
            => (bool)CallMethod("ChangePurchasePlanStatus", ids, status, newStatus);

        public PurchasePlanDirectories GetPurchasePlanDirectories(int? id, int? custId)
            => (PurchasePlanDirectories)CallMethod("GetPurchasePlanDirectories", id, custId);

        /// <summary>
        /// bool? allows three outcomes: true, false, or null when the reply is null.
        /// </summary>
        public bool? TestBeforeCreatePurchasePosition(int year, int? custId)
            => (bool?)CallMethod("TestBeforeCreatePurchasePosition", year, custId);
        #endregion

        #region Измениения в плане закупок
        /// <summary>
        /// Returns a single ErrorMessage, not a list, and a null reply passes through the cast as
        /// null.
        /// </summary>
        public ErrorMessage CheckPurchasePlanPosBeforeChange(int posId)
            => (ErrorMessage)CallMethod("CheckPurchasePlanPosBeforeChange", posId);

        /// <summary>
        /// change is forwarded as given, and a null reply yields a null id.
        /// </summary>
        public int? CopyPurchasePlanPos(int posId, bool change)
            => (int?)CallMethod("CopyPurchasePlanPos", posId, change);

        public List<PurchasePositionData> GetPurcasePlanPosChanges(int rootId)
            => (List<PurchasePositionData>)CallMethod("GetPurcasePlanPosChanges", rootId);

        /// <summary>
        /// Passes restore as a flag and returns the server's string, which may be null.
        /// </summary>
        public string RestoreOrDeleteLastPurcasePlanPosChange(int rootId, bool restore)
            => (string)CallMethod("RestoreOrDeleteLastPurcasePlanPosChange", rootId, restore);
        #endregion

        #region Создание позиций плана на основе плана закупок
        public List<ErrorMessage> CheckPurchasePlanPosBeforePlanPosCreation(int posId, int custId)
            => (List<ErrorMessage>)CallMethod("CheckPurchasePlanPosBeforePlanPosCreation", posId, custId);
        #endregion

        #region Подписание позиций плана закупок
        /// <summary>
        /// Both arrays go as separate arguments. Neither converts to object[], so no wrapping is
        /// needed.
        /// </summary>
        public List<ErrorMessage> CheckIfUserCanSignPurchasePlanPos(int[] posIds, byte[] certData)
            => (List<ErrorMessage>)CallMethod("CheckIfUserCanSignPurchasePlanPos", posIds, certData);

        /// <summary>
        /// The position data and its signature are sent as raw bytes with the certificate. The bool
        /// reply is unboxed, so a null reply throws.
        /// </summary>
        public bool AddPurchasePlanPosSign(int posId, byte[] certData, byte[] purchasePlanPosData, byte[] sign)
            => (bool)CallMethod("AddPurchasePlanPosSign", posId, certData, purchasePlanPosData, sign);

        public SignDataClass[] GetPurchasePlanPosSignsList(int id)
           => (SignDataClass[])CallMethod("GetPurchasePlanPosSignsList", id);

        public byte[] GetSignedPurchasePlanPosData(int signId)
            => (byte[])CallMethod("GetSignedPurchasePlanPosData", signId);

        public bool CheckPurchasePlanPosSignatureValidation(int signId)
            => (bool)CallMethod("CheckPurchasePlanPosSignatureValidation", signId);

        /// <summary>
        /// Deletes a single sign by id. Its overload below shares the operation name but takes a
        /// dictionary of positions.
        /// </summary>
        public int? DeletePurchasePlanPosSign(int id, string comment)
            => (int?)CallMethod("DeletePurchasePlanPosSign", id, comment);

        public int? DeleteAllPurchasePlanPosSign(int posId, string comment)
            => (int?)CallMethod("DeleteAllPurchasePlanPosSign", posId, comment);

        /// <summary>
        /// Shares the operation name of the int-based DeletePurchasePlanPosSign above but sends a
        /// dictionary. It expects a list of errors back instead of int?.
        /// </summary>
        public List<ErrorMessage> DeletePurchasePlanPosSign(Dictionary<int, string> poses, string comment)
            => (List<ErrorMessage>)CallMethod("DeletePurchasePlanPosSign", poses, comment);

        /// <summary>
        /// Dictionary overload of DeleteAllPurchasePlanPosSign under the same operation name,
        /// returning a list of errors instead of int?.
        /// </summary>
        public List<ErrorMessage> DeleteAllPurchasePlanPosSign(Dictionary<int, string> poses, string comment)
            => (List<ErrorMessage>)CallMethod("DeleteAllPurchasePlanPosSign", poses, comment);
        #endregion

        #region Замечания по  ППЗ

        /// <summary>
        /// asPosition is forwarded with id. The layout of the returned DataSet is defined by the
        /// server.
        /// </summary>
        public DataSet GetPurchaseRemarkList(int id, bool asPosition)
            => (DataSet)CallMethod("GetPurchaseRemarkList", id, asPosition);

        public PurchaseRemarkData GetPurchaseRemarkData(int remarkId)
            => (PurchaseRemarkData)CallMethod("GetPurchaseRemarkData", remarkId);

        public List<MyItems> GetPurchaseRemarkDirectories(int remarkId)
            => (List<MyItems>)CallMethod("GetPurchaseRemarkDirectories", remarkId);

        public List<PurchasePositionData> GetPurchasePositionList(int purchasePlanId)
            => (List<PurchasePositionData>)CallMethod("GetPurchasePositionList", purchasePlanId);

        public int? SavePurchaseRemark(PurchaseRemarkData data) =>
            (int?)CallMethod("SavePurchaseRemark", data);

        /// <summary>
        /// Overload with the same operation name as the one above. It sends a list of cross links
        /// and reads the reply as bool? instead of int?.
        /// </summary>
        public bool? SavePurchaseRemark(List<PurchaseRemarkCrossLink> list) =>
            (bool?)CallMethod("SavePurchaseRemark", list);

        /// <summary>
        /// An int[] does not convert to object[], so it travels as one argument without wrapping.
        /// </summary>
        public bool? DeletePurchaseRemarks(int[] remarks) =>
            (bool?)CallMethod("DeletePurchaseRemarks", remarks);

        public List<PurchaseRemarkData> GetUnusedPurchaseRemarksByPos(int id) =>
            (List<PurchaseRemarkData>)CallMethod("GetUnusedPurchaseRemarksByPos", id);

        /// <summary>
        /// remarkIds is one string sent as given. Nothing here splits or validates it.
        /// </summary>
        public bool? AddRemarkToPurchasePosition(int id, string remarkIds) =>
            (bool?)CallMethod("AddRemarkToPurchasePosition", id, remarkIds);
        #endregion

        #region Отправка плана закупок в ЕИС

        /// <summary>
        /// curPlanId may be null and is forwarded unchanged.
        /// </summary>
        public DataTable GetPurchasePlanToSend(int? curPlanId) =>
            (DataTable)CallMethod("GetPurchasePlanToSend", curPlanId);

        public DataTable GetTenderPlanToSend(int? customerId, int planPeriodId) =>
            (DataTable)CallMethod("GetTenderPlanToSend", customerId, planPeriodId);

        public List<ErrorMessage> CheckPurchasePlanBeforeSend(int id) =>
            (List<ErrorMessage>)CallMethod("CheckPurchasePlanBeforeSend", id);

        /// <summary>
        /// Перевод плана в состояние "Готово к отправке в ЕИС"
        /// </summary>
        public string SetReadyPurchasePlanToOOS(int id) =>
            (string)CallMethod("SetReadyPurchasePlanToOOS", id);

        /// <summary>
        /// Overload of SetReadyPurchasePlanToOOS under the same operation name, sending a
        /// SendPlanDate object in place of the id.
        /// </summary>
        public string SetReadyPurchasePlanToOOS(SendPlanDate sendPlanDate) =>
            (string)CallMethod("SetReadyPurchasePlanToOOS", sendPlanDate);

        /// <summary>
        /// All three values are nullable and forwarded as given, so any of them may be sent as
        /// null.
        /// </summary>
        public string GenerateReestrNumberForPurchasePos(int? id, int? planId, int? year) =>
            (string)CallMethod("GenerateReestrNumberForPurchasePos", id, planId, year);
        #endregion

        #region Сопоставление позиций ПЗ и ППЗ
        public int? GetPurchasePositionNumber(int posId, int parentId, int compYear, string eisCode, string kvr) =>
            (int?)CallMethod("GetPurchasePositionNumber", posId, parentId, compYear, eisCode, kvr);

        /// <summary>
        /// addedPosIds is a List&lt;int&gt;, not an array, so it always stays one argument.
        /// </summary>
        public List<ErrorMessage> CheckPlanAndPurchaseBeforeBind(int targetPosId, List<int> addedPosIds) =>
            (List<ErrorMessage>)CallMethod("CheckPlanAndPurchaseBeforeBind", targetPosId, addedPosIds);

        public bool? BindPlanAndPurchase(int rootId, List<int> rowIds) =>
            (bool?)CallMethod("BindPlanAndPurchase", rootId, rowIds);

        /// <summary>
        /// ids is one string sent as given, and the reply is a list of errors.
        /// </summary>
        public List<ErrorMessage> UnbindPlanAndPurchase(string ids) =>
            (List<ErrorMessage>)CallMethod("UnbindPlanAndPurchase", ids);

        public BindPlanData GetPlanOrPurchaseListToBind(int rootId) =>
            (BindPlanData)CallMethod("GetPlanOrPurchaseListToBind", rootId);
        #endregion

        #region Подтверждение паспота плана закупок
        public List<ErrorMessage> CheckPurchasePlanBeforeConfirm(int planId, byte[] certData) =>
            (List<ErrorMessage>)CallMethod("CheckPurchasePlanBeforeConfirm", planId, certData);

        /// <summary>
        /// Sends the operation name GetPlanPosToConfirm, which differs from this method's name.
        /// Searching for the method name will not find the remote operation.
        /// </summary>
        public Dictionary<int, string> GetPurchasePlanPosToConfirm(int planId) =>
            (Dictionary<int, string>)CallMethod("GetPlanPosToConfirm", planId);
        #endregion

        #region Подразделы
        /// <summary>
        /// The start and end years are optional and are sent as null when not given.
        /// </summary>
        public List<PurchasePositionQualifier> GetLimitListForPurchasePlanPos(int customerId, string kvr, int? startYear, int? endYear) =>
            (List<PurchasePositionQualifier>)CallMethod("GetLimitListForPurchasePlanPos", customerId, kvr, startYear, endYear);

        /// <summary>
        /// The cast is to a list of the interface type, so the reply must be exactly
        /// List&lt;ISubsecYearAct&gt;. A list of a concrete implementing type fails the cast.
        /// </summary>
        public List<ISubsecYearAct> GetPurchaseSubsecYearActForCustomer(int customerId) =>
            (List<ISubsecYearAct>)CallMethod("GetPurchaseSubsecYearActForCustomer", customerId);
        #endregion

        public OrderRejectionHistory GetPurchasePositionRejectionHistory(int id) =>
            (OrderRejectionHistory)CallMethod("GetPurchasePositionRejectionHistory", id);

        #region Корректировка позиции
        public DataTable GetAllowedPurchasePlanPosEditRezume(int? actId) =>
            (DataTable)CallMethod("GetAllowedPurchasePlanPosEditRezume", actId);

        public ErrorMessage CheckPurchasePlanPosBeforeCancel(int posId) =>
            (ErrorMessage)CallMethod("CheckPurchasePlanPosBeforeCancel", posId);

        /// <summary>
        /// rezumeId may be null. The bool reply is unboxed, so a null reply throws.
        /// </summary>
        public bool CancelOrRevertPurchasePlanPos(int posId, int? rezumeId) =>
            (bool)CallMethod("CancelOrRevertPurchasePlanPos", posId, rezumeId);
        #endregion

        #region Изменение плана закупок
        public List<ErrorMessage> CheckPurchasePlanBeforeChange(int id) =>
            (List<ErrorMessage>)CallMethod("CheckPurchasePlanBeforeChange", id);

        public bool ChangePurchasePlan(int id) =>
            (bool)CallMethod("ChangePurchasePlan", id);

        public List<PurchasePlanData> GetPurchasePlanChanges(int id) =>
            (List<PurchasePlanData>)CallMethod("GetPurchasePlanChanges", id);
        #endregion

        #region Формирование второго этапа ППЗ
        /// <summary>
        /// Returns the new plan's id as int?, which is null when the reply is null.
        /// </summary>
        public int? CreatePurchasePlanForNextYear(int planId) =>
            (int?)CallMethod("CreatePurchasePlanForNextYear", planId);
        #endregion

        #region Периоды планирования закупок
        public List<PurchasePlanPeriod> GetPurchasePlanPeriods(int custId) =>
            (List<PurchasePlanPeriod>)CallMethod("GetPurchasePlanPeriods", custId);
        #endregion
        /// <summary>
        /// The value returned by CallMethod is discarded.
        /// </summary>
        public void SaveQueriesMonitoringData(QueriesMonitoringDataClass queriesMonitoringData)
            => CallMethod("SaveQueriesMonitoringData", queriesMonitoringData);

        /// <summary>
        /// The operation name is GetStateTable, not GetListState. nameTable is forwarded unchanged.
        /// </summary>
        public List<StateDoc> GetListState(string nameTable)
           => (List<StateDoc>)CallMethod("GetStateTable", nameTable);

        public List<PermissionsGraph> GetListPermissions(string nameEntiy)
           => (List<PermissionsGraph>)CallMethod("GetListPermissions", nameEntiy);

        public List<UserDoc> GetListGroup()
            => (List<UserDoc>)CallMethod("GetListGroup");

        public List<UserDoc> GetListUser()
           => (List<UserDoc>)CallMethod("GetListUser");

        /// <summary>
        /// The operation name is GetListUserOptions rather than this method's name.
        /// </summary>
        public List<UserOptions> GetListPermissionsCrossLink(string entityName)
          => (List<UserOptions>)CallMethod("GetListUserOptions", entityName);

        /// <summary>
        /// Additions and deletions go as two separate arrays in that order. With two arguments,
        /// neither array can be taken as the whole argument list.
        /// </summary>
        public void SaveUsersOptions(UserOptions[] listAdd, UserOptions[] listDel)
          => CallMethod("SaveUsersOptions", listAdd, listDel);

        /// <summary>
        /// Same two-array shape as SaveUsersOptions, with additions first and deletions second.
        /// </summary>
        public void SaveStateOptions(PermissionsGraph[] listAdd, PermissionsGraph[] listDel)
            => CallMethod("SaveStateOptions", listAdd, listDel);
    }
}
