/*
 * Exposes named operations as typed methods on the partial ServerProxyCommon class. Each method
 * packs its parameters into an object array in declaration order, passes the array with the
 * operation name to CallMethod, and casts the returned object to the declared result type. Methods
 * without parameters use the CallMethod overload that takes only the name, and void methods ignore
 * whatever comes back. The name string alone selects the operation, so overloads that share a name
 * differ only in how many arguments they send and in what order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Velvotra.Common;
using Velvotra.CompetitionDocuments;
using Velvotra.Integration.Units;
using Velvotra.MailCore;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Candidates;
using Velvotra.Messages.ContractProjects;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.ForAuxiliaryMethods;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Messages.OpenAuction;
using Velvotra.Messages.Orders;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// The byte array goes in as a single element of the argument array, not spread into
        /// separate arguments; the result of CallMethod is ignored.
        /// </summary>
        public void AddCertificate(byte[] rawData)
        {
            CallMethod("AddCertificate", new object[] { rawData });
        }

        /// <summary>
        /// Sends the id, raw data, signature and Guid in that order; the string cast lets a null
        /// result through unchanged.
        /// </summary>
        public string AddCompetitionDocSign(int id, byte[] rawData, byte[] signature, Guid value)
        {
            return (string)CallMethod("AddCompetitionDocSign", new object[] { id, rawData, signature, value });
        }

        /// <summary>
        /// The two ints are boxed in the order value, fileId; the compiler cannot catch a call site
        /// that swaps them.
        /// </summary>
        public void AddContractFile(int value, int fileId)
        {
            CallMethod("AddContractFile", new object[] { value, fileId });
        }

        /// <summary>
        /// Sends the document id followed by the data bytes and the signature bytes, each array as
        /// one element; nothing is returned.
        /// </summary>
        public void AddOrderDocSign(int selectedDocumentId, byte[] rawData, byte[] signature)
        {
            CallMethod("AddOrderDocSign", new object[] { selectedDocumentId, rawData, signature });
        }

        /// <summary>
        /// The result is unboxed to bool, so a null result throws NullReferenceException and a
        /// value boxed as any other type throws InvalidCastException.
        /// </summary>
        public bool AddSelfUserSertificate(byte[] rawData)
        {
            return (bool)CallMethod("AddSelfUserSertificate", new object[] { rawData });
        }

        /// <summary>
        /// The int array is one element of the argument array; the result must be exactly
        /// List&lt;MyItems&gt;, because generic lists do not convert between element types.
        /// </summary>
        public List<MyItems> AreTradePublished(int[] id)
        {
            return (List<MyItems>)CallMethod("AreTradePublished", new object[] { id });
        }

        /// <summary>
        /// Sends id, new status, text and the SignDataClass object in that order; a null string
        /// result is returned as null.
        /// </summary>
        public string BeforeOrderChangeStatus(int id, string newStatus, string text, SignDataClass signDataClass)
        {
            return (string)CallMethod("BeforeOrderChangeStatus", new object[] { id, newStatus, text, signDataClass });
        }

        /// <summary>
        /// Requires a boxed bool back; a null or a differently typed result makes the cast throw.
        /// </summary>
        public bool CanSign(int selectedDocumentId)
        {
            return (bool)CallMethod("CanSign", new object[] { selectedDocumentId });
        }

        /// <summary>
        /// The serial number string follows the document id; the result is a string or null.
        /// </summary>
        public string CanSignCompetitionDocument(int competitionDocId, string serialNumber)
        {
            return (string)CallMethod("CanSignCompetitionDocument", new object[] { competitionDocId, serialNumber });
        }

        /// <summary>
        /// Shares its operation name with the two-argument overload below; CallMethod sees only a
        /// one-element array here.
        /// </summary>
        public string CancelLockCompetitionFile(int id)
        {
            return (string)CallMethod("CancelLockCompetitionFile", new object[] { id });
        }

        /// <summary>
        /// Same operation name as the one-argument overload, with the flag added as a second
        /// element.
        /// </summary>
        public string CancelLockCompetitionFile(int id, bool flag)
        {
            return (string)CallMethod("CancelLockCompetitionFile", new object[] { id, flag });
        }

        /// <summary>
        /// The result must be a DataSet or null; any other object throws InvalidCastException.
        /// </summary>
        public DataSet CancelLockDoc(int id, int competition)
        {
            return (DataSet)CallMethod("CancelLockDoc", new object[] { id, competition });
        }

        /// <summary>
        /// Returns the OrderDocument that comes back; a null result passes the cast.
        /// </summary>
        public OrderDocument CancelOrderDocEditing(int id)
        {
            return (OrderDocument)CallMethod("CancelOrderDocEditing", new object[] { id });
        }

        /// <summary>
        /// Takes no parameters and so uses the name-only CallMethod overload; the result must be a
        /// DataTable or null.
        /// </summary>
        public DataTable CandidateRecordSource()
        {
            return (DataTable)CallMethod("CandidateRecordSource");
        }

        /// <summary>
        /// The single-id form sends three elements; the array form below uses the same name and
        /// adds a flag, sending four.
        /// </summary>
        public string ChangeCompetitionDocumentStatus(int id, string newStatusID, string comment)
        {
            return (string)CallMethod("ChangeCompetitionDocumentStatus", new object[] { id, newStatusID, comment });
        }

        /// <summary>
        /// The int array is a single element, followed by status, comment and flag, so the argument
        /// array has four entries whatever the number of ids.
        /// </summary>
        public string ChangeCompetitionDocumentStatus(int[] id, string status, string comment, bool flag)
        {
            return (string)CallMethod("ChangeCompetitionDocumentStatus", new object[] { id, status, comment, flag });
        }

        /// <summary>
        /// All ids and all research dates travel as one element each, so their lengths are not
        /// compared with each other here.
        /// </summary>
        public string ChangeCompetitionStatus(string newStatus, int[] competitionIds, DateTime[] researchDates, string noticeModification)
        {
            return (string)CallMethod("ChangeCompetitionStatus", new object[] { newStatus, competitionIds, researchDates, noticeModification });
        }

        /// <summary>
        /// Wraps the single id in a one-element array and delegates, so both overloads reach the
        /// same operation; for competitionId 7 the call sends new[] { 7 }.
        /// </summary>
        public string ChangeCompetitionStatus(string newStatus, int competitionId, DateTime[] researchDates, string noticeModification)
        {
            return ChangeCompetitionStatus(newStatus, new[] { competitionId }, researchDates, noticeModification);
        }

        /// <summary>
        /// The id array goes in as one element and the result is cast to int[]; a null result
        /// passes through.
        /// </summary>
        public int[] ChangeCompetitionStatusGetInfo(int[] id)
        {
            return (int[])CallMethod("ChangeCompetitionStatusGetInfo", new object[] { id });
        }

        /// <summary>
        /// Sends the id array, one date and the modification number; nothing is returned.
        /// </summary>
        public void ChangeCompetitionStatusWriteInfo(int[] id, DateTime date, int modificationNumber)
        {
            CallMethod("ChangeCompetitionStatusWriteInfo", new object[] { id, date, modificationNumber });
        }

        /// <summary>
        /// Two ints in the order complainId, statusId; the result is ignored.
        /// </summary>
        public void ChangeComplainStatus(int complainId, int statusId)
        {
            CallMethod("ChangeComplainStatus", new object[] { complainId, statusId });
        }

        /// <summary>
        /// The id array and the new owner string are the two elements.
        /// </summary>
        public void ChangeOrderOwner(int[] id, string newOwner)
        {
            CallMethod("ChangeOrderOwner", new object[] { id, newOwner });
        }

        /// <summary>
        /// Sends id, new status and the saved text in that order; nothing comes back.
        /// </summary>
        public void ChangeStatusRegistrationRequest(int id, string newStatus, string savedTextValue)
        {
            CallMethod("ChangeStatusRegistrationRequest", new object[] { id, newStatus, savedTextValue });
        }

        /// <summary>
        /// Unlike CheckCompetitionBeforeVoiting, which expects an array, this result must be
        /// exactly a List&lt;ErrorMessage&gt;.
        /// </summary>
        public List<ErrorMessage> CheckCompetition(int compId, string newStatus, bool forStautusChange)
        {
            return (List<ErrorMessage>)CallMethod("CheckCompetition", new object[] { compId, newStatus, forStautusChange });
        }

        /// <summary>
        /// The result must be an ErrorMessage array; a List&lt;ErrorMessage&gt; would fail the
        /// cast.
        /// </summary>
        public ErrorMessage[] CheckCompetitionBeforeVoiting(int id)
        {
            return (ErrorMessage[])CallMethod("CheckCompetitionBeforeVoiting", new object[] { id });
        }

        /// <summary>
        /// Unboxes a bool result; a null result throws NullReferenceException.
        /// </summary>
        public bool CheckContractEnabled(int value)
        {
            return (bool)CallMethod("CheckContractEnabled", new object[] { value });
        }

        /// <summary>
        /// Five arguments: the competition id, then the dates in the order beginning, ending,
        /// considering, auction; the string result is returned as is.
        /// </summary>
        public string CheckDatesForElectrAuc(int compId, DateTime dateBiginning, DateTime dateEnding, DateTime dateConsidering, DateTime dateAuction)
        {
            return (string)CallMethod("CheckDatesForElectrAuc", new object[] { compId, dateBiginning, dateEnding, dateConsidering, dateAuction });
        }

        /// <summary>
        /// Same shape as CheckDatesForElectrAuc but with only the beginning and ending dates.
        /// </summary>
        public string CheckDatesForQueryQuotation(int compId, DateTime dateBiginning, DateTime dateEnding)
        {
            return (string)CallMethod("CheckDatesForQueryQuotation", new object[] { compId, dateBiginning, dateEnding });
        }

        /// <summary>
        /// Name-only call; the result is cast to DataSet.
        /// </summary>
        public DataSet CheckForCompetitionDoc()
        {
            return (DataSet)CallMethod("CheckForCompetitionDoc");
        }

        /// <summary>
        /// Id торгов, по которым есть неотвеченные запросы на разъяснения
        /// </summary>
        public int[] CheckForExplanationRequests()
        {
            // The result must be an int array; a null result passes through.
            return (int[])CallMethod("CheckForExplanationRequests");
        }

        /// <summary>
        /// A null id is boxed as a null element, so the argument array always has exactly one
        /// entry; a non-null id is boxed as a plain int.
        /// </summary>
        public DataTable CheckForNewComplains(int? id)
        {
            return (DataTable)CallMethod("CheckForNewComplains", new object[] { id });
        }

        /// <summary>
        /// The long value and the status string are sent in that order; the result is cast to
        /// DataTable.
        /// </summary>
        public DataTable CheckForNewDoc(long lastNewDocDate, string docStatusesString)
        {
            return (DataTable)CallMethod("CheckForNewDoc", new object[] { lastNewDocDate, docStatusesString });
        }

        /// <summary>
        /// Same argument layout as CheckForNewDoc, under a different operation name.
        /// </summary>
        public DataTable CheckForNewOrders(long lastNewOrdersDate, string orderStatusesString)
        {
            return (DataTable)CallMethod("CheckForNewOrders", new object[] { lastNewOrdersDate, orderStatusesString });
        }

        /// <summary>
        /// Отклоненные торги: [0] - новые с прошлой проверки пользователя, [1] - все.
        /// </summary>
        public long[] CheckForReturnedTrades()
        {
            // Name-only call; the result must be a long array.
            return (long[])CallMethod("CheckForReturnedTrades");
        }

        /// <summary>
        /// One id in, and an ErrorMessage array or null back.
        /// </summary>
        public ErrorMessage[] CheckOrderBeforeCompetitionReCreation(int compIdV)
        {
            return (ErrorMessage[])CallMethod("CheckOrderBeforeCompetitionReCreation", new object[] { compIdV });
        }

        /// <summary>
        /// Shares its name with the four-argument overload below, which expects ErrorMessage[]
        /// instead of string[]; a result of the wrong shape throws InvalidCastException.
        /// </summary>
        public string[] CheckOrderBeforeSend(int order_Id, string newStatus, bool flag)
        {
            return (string[])CallMethod("CheckOrderBeforeSend", new object[] { order_Id, newStatus, flag });
        }

        /// <summary>
        /// Four elements, with the two check flags following the status; the result is cast to
        /// ErrorMessage[].
        /// </summary>
        public ErrorMessage[] CheckOrderBeforeSend(int orderId, string newStatus, bool needProviderPeriodCheck, bool needQualifyingBasisCheck)
        {
            return (ErrorMessage[])CallMethod("CheckOrderBeforeSend", new object[] { orderId, newStatus, needProviderPeriodCheck, needQualifyingBasisCheck });
        }

        /// <summary>
        /// Name-only call returning a DataTable.
        /// </summary>
        public DataTable CheckOrdersConsideration()
        {
            return (DataTable)CallMethod("CheckOrdersConsideration");
        }

        /// <summary>
        /// The Guid is boxed as a value type; it is the same type that SendDocumentFirstPart and
        /// SendDocumentToFolderFirstPart return.
        /// </summary>
        public void CleanTempFileData(Guid value)
        {
            CallMethod("CleanTempFileData", new object[] { value });
        }

        /// <summary>
        /// Name-only call; the result must be a NotificationMessage array.
        /// </summary>
        public NotificationMessage[] ClientNotificationFetchForUser()
        {
            return (NotificationMessage[])CallMethod("ClientNotificationFetchForUser");
        }

        /// <summary>
        /// Sends the order id only and ignores the result.
        /// </summary>
        public void CommitNewDocuments(int orderId)
        {
            CallMethod("CommitNewDocuments", new object[] { orderId });
        }

        /// <summary>
        /// The file body goes in as one byte-array element after the id; the updated OrderDocument
        /// comes back.
        /// </summary>
        public OrderDocument CommitOrderDocChanges(int id, byte[] fileBody)
        {
            return (OrderDocument)CallMethod("CommitOrderDocChanges", new object[] { id, fileBody });
        }

        /// <summary>
        /// A DataTable argument is placed whole in the array; the bool result is unboxed, so null
        /// throws.
        /// </summary>
        public bool CompItog(int compId, DataTable dtTypeAll)
        {
            return (bool)CallMethod("CompItog", new object[] { compId, dtTypeAll });
        }

        /// <summary>
        /// The dictionary is one element after the competition id; the result is cast to
        /// ErrorMessage[].
        /// </summary>
        public ErrorMessage[] CompetitionCalendarSave(int competitionId, Dictionary<string, object> dictionarystringobject)
        {
            return (ErrorMessage[])CallMethod("CompetitionCalendarSave", new object[] { competitionId, dictionarystringobject });
        }

        /// <summary>
        /// Unboxing needs a boxed int; a result boxed as long or short would throw
        /// InvalidCastException even if the value fits.
        /// </summary>
        public int CopyComplain(int id)
        {
            return (int)CallMethod("CopyComplain", new object[] { id });
        }

        /// <summary>
        /// Sends the id and the flag; nothing is returned.
        /// </summary>
        public void CopyOrder(int id, bool flag)
        {
            CallMethod("CopyOrder", new object[] { id, flag });
        }

        /// <summary>
        /// Four ints in the order id, id2, id3, id4; the compiler cannot tell a swapped pair apart.
        /// </summary>
        public void CopyOrderHeadToCompHead(int id, int id2, int id3, int id4)
        {
            CallMethod("CopyOrderHeadToCompHead", new object[] { id, id2, id3, id4 });
        }

        /// <summary>
        /// The row array, competition id and third id are sent in that order.
        /// </summary>
        public void CopyOrderLotToComp(int[] int_row, int comp_id, int id)
        {
            CallMethod("CopyOrderLotToComp", new object[] { int_row, comp_id, id });
        }

        public void CopyOrderPosToComp(int[] op_id, int lot_id, bool @checked)
        {
            CallMethod("CopyOrderPosToComp", new object[] { op_id, lot_id, @checked });
        }

        /// <summary>
        /// Three-argument form; the five-argument overload below shares the operation name.
        /// </summary>
        public string CreateCompFromOrder(int item, int conkurs_id, bool forJoint)
        {
            return (string)CallMethod("CreateCompFromOrder", new object[] { item, conkurs_id, forJoint });
        }

        /// <summary>
        /// The decimal sum is boxed as a decimal between the two ids, making five elements in all.
        /// </summary>
        public string CreateCompFromOrder(int[] empt, int comp_id, int id, decimal sum, int id2)
        {
            return (string)CallMethod("CreateCompFromOrder", new object[] { empt, comp_id, id, sum, id2 });
        }

        /// <summary>
        /// The DataTable argument and the DataTable result are separate objects as far as this
        /// method goes; the returned one is whatever CallMethod yields.
        /// </summary>
        public DataTable CreateCompetition(DataTable dataTable)
        {
            return (DataTable)CallMethod("CreateCompetition", new object[] { dataTable });
        }

        /// <summary>
        /// Sends the order ids and the joint flag; the result is ignored.
        /// </summary>
        public void CreateCompetitionFromOrderByBlock(int[] ordersId, bool forJoint)
        {
            CallMethod("CreateCompetitionFromOrderByBlock", new object[] { ordersId, forJoint });
        }

        /// <summary>
        /// The result must be a CreationReply or null.
        /// </summary>
        public CreationReply CreateContractProject(int competitionId)
        {
            return (CreationReply)CallMethod("CreateContractProject", new object[] { competitionId });
        }

        /// <summary>
        /// Each Create*Info method takes only the competition id and differs in operation name and
        /// result type.
        /// </summary>
        public Protocol1 CreateProtocol1Info(int comp_id)
        {
            return (Protocol1)CallMethod("CreateProtocol1Info", new object[] { comp_id });
        }

        /// <summary>
        /// Cast to Protocol2; a Protocol1 result would throw.
        /// </summary>
        public Protocol2 CreateProtocol2Info(int comp_id)
        {
            return (Protocol2)CallMethod("CreateProtocol2Info", new object[] { comp_id });
        }

        /// <summary>
        /// Cast to Purchase; a null result passes through.
        /// </summary>
        public Purchase CreatePurchaseInfo(int comp_id)
        {
            return (Purchase)CallMethod("CreatePurchaseInfo", new object[] { comp_id });
        }

        /// <summary>
        /// Contract id then document ids; the bool result is unboxed.
        /// </summary>
        public bool DeleteContractProjectDocuments(int contractId, int[] docIds)
        {
            return (bool)CallMethod("DeleteContractProjectDocuments", new object[] { contractId, docIds });
        }

        /// <summary>
        /// Two elements, the mailbox string and the message id array, the array kept whole.
        /// </summary>
        public void DeleteMailMessages(string mailbox, string[] messages)
        {
            CallMethod("DeleteMailMessages", new object[] { mailbox, messages });
        }

        /// <summary>
        /// Sends one id and ignores the result.
        /// </summary>
        public void DeleteOffer(int id)
        {
            CallMethod("DeleteOffer", new object[] { id });
        }

        /// <summary>
        /// Sends one id and ignores the result.
        /// </summary>
        public void DeleteOrderDocument(int id)
        {
            CallMethod("DeleteOrderDocument", new object[] { id });
        }

        /// <summary>
        /// The type is written out in full because both Velvotra.Messages and
        /// Velvotra.Integration.Units are imported and each has a Customer type; this method takes
        /// the Messages one.
        /// </summary>
        public void DeletePriorityCustomer(Velvotra.Messages.Customer info)
        {
            CallMethod("DeletePriorityCustomer", new object[] { info });
        }

        /// <summary>
        /// Name-only call with no result.
        /// </summary>
        public void DeleteReportRequestAll()
        {
            CallMethod("DeleteReportRequestAll");
        }

        /// <summary>
        /// One id in, nothing back.
        /// </summary>
        public void DeleteTemplate(int id)
        {
            CallMethod("DeleteTemplate", new object[] { id });
        }

        /// <summary>
        /// One id in, nothing back.
        /// </summary>
        public void DeleteWordDocPattern(int id)
        {
            CallMethod("DeleteWordDocPattern", new object[] { id });
        }

        /// <summary>
        /// Void form; DetachCompetitionDocSign below reports a bool instead.
        /// </summary>
        public void DetachAllCompetitionDocSign(int competitionDocId)
        {
            CallMethod("DetachAllCompetitionDocSign", new object[] { competitionDocId });
        }

        /// <summary>
        /// The bool result is unboxed, so a null result throws.
        /// </summary>
        public bool DetachCompetitionDocSign(int competitionDocId)
        {
            return (bool)CallMethod("DetachCompetitionDocSign", new object[] { competitionDocId });
        }

        /// <summary>
        /// Same pattern as DetachCompetitionDocSign, keyed by an order document id.
        /// </summary>
        public bool DetachOrderDocSign(int id)
        {
            return (bool)CallMethod("DetachOrderDocSign", new object[] { id });
        }

        /// <summary>
        /// The whole file arrives as one byte array; a null result passes the cast.
        /// </summary>
        public byte[] DownloadContractProjectDocument(int id)
        {
            return (byte[])CallMethod("DownloadContractProjectDocument", new object[] { id });
        }

        /// <summary>
        /// Returns the attachment as a single byte array or null.
        /// </summary>
        public byte[] DownloadExplanationRequestAttachment(int id)
        {
            return (byte[])CallMethod("DownloadExplanationRequestAttachment", new object[] { id });
        }

        /// <summary>
        /// Looks the file up by its name string rather than by an id.
        /// </summary>
        public byte[] DownloadSubstantiationSourceFile(string serverFileName)
        {
            return (byte[])CallMethod("DownloadSubstantiationSourceFile", new object[] { serverFileName });
        }

        /// <summary>
        /// Name-only call; the result must be a ClientInitialInfo.
        /// </summary>
        public ClientInitialInfo FetchClientInitialInfo()
        {
            return (ClientInitialInfo)CallMethod("FetchClientInitialInfo");
        }

        /// <summary>
        /// The result must be the Data type imported from the contract-projects messages.
        /// </summary>
        public Data FetchContractProjectData(int contractId)
        {
            return (Data)CallMethod("FetchContractProjectData", new object[] { contractId });
        }

        /// <summary>
        /// A null competition id is sent as a null element before the filters object, so the array
        /// always has two entries.
        /// </summary>
        public FetchListReply FetchContractProjectsList(int? competitionId, Filters filters)
        {
            return (FetchListReply)CallMethod("FetchContractProjectsList", new object[] { competitionId, filters });
        }

        /// <summary>
        /// Order id then type id; the result is an OrderDocument array.
        /// </summary>
        public OrderDocument[] FetchCoopOrderDocListOnType(int orderId, int id)
        {
            return (OrderDocument[])CallMethod("FetchCoopOrderDocListOnType", new object[] { orderId, id });
        }

        /// <summary>
        /// Returns an ExplanationRequestMessage array for one competition id.
        /// </summary>
        public ExplanationRequestMessage[] FetchExplanationRequests(int competitionId)
        {
            return (ExplanationRequestMessage[])CallMethod("FetchExplanationRequests", new object[] { competitionId });
        }

        /// <summary>
        /// Name-only counterpart of FetchClientInitialInfo with its own result type.
        /// </summary>
        public OperatorInitialInfo FetchOperatorInitialInfo()
        {
            return (OperatorInitialInfo)CallMethod("FetchOperatorInitialInfo");
        }

        /// <summary>
        /// Returns the document file body as one byte array.
        /// </summary>
        public byte[] FetchOrderDocFileBody(int id)
        {
            return (byte[])CallMethod("FetchOrderDocFileBody", new object[] { id });
        }

        /// <summary>
        /// Returns one OrderDocument for the given id.
        /// </summary>
        public OrderDocument FetchOrderDocForEdit(int id)
        {
            return (OrderDocument)CallMethod("FetchOrderDocForEdit", new object[] { id });
        }

        /// <summary>
        /// The name pattern string is sent as is.
        /// </summary>
        public DataSet FindCatalogByStrName(string namePattern)
        {
            return (DataSet)CallMethod("FindCatalogByStrName", new object[] { namePattern });
        }

        /// <summary>
        /// String result for a candidate id.
        /// </summary>
        public string GenerateCandidateReestrNumber(int candidateId)
        {
            return (string)CallMethod("GenerateCandidateReestrNumber", new object[] { candidateId });
        }

        /// <summary>
        /// String result for a competition id.
        /// </summary>
        public string GenerateCompetitionCode(int competition)
        {
            return (string)CallMethod("GenerateCompetitionCode", new object[] { competition });
        }

        /// <summary>
        /// String result for an order id.
        /// </summary>
        public string GenerateOrderCode(int orderId)
        {
            return (string)CallMethod("GenerateOrderCode", new object[] { orderId });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetAreasFullList()
        {
            return (DataSet)CallMethod("GetAreasFullList");
        }

        /// <summary>
        /// Name-only call; the result must be a CompetitionDateInfo array.
        /// </summary>
        public CompetitionDateInfo[] GetCalendarInfo()
        {
            return (CompetitionDateInfo[])CallMethod("GetCalendarInfo");
        }

        /// <summary>
        /// Pairs with GetCandidateAccDocFilePart, which takes the same id plus a part number.
        /// </summary>
        public DownloadFileInfo GetCandidateAccDocFileInfo(int id)
        {
            return (DownloadFileInfo)CallMethod("GetCandidateAccDocFileInfo", new object[] { id });
        }

        /// <summary>
        /// Each call yields one byte array for the given id and part number; joining the parts in
        /// order is left to the caller.
        /// </summary>
        public byte[] GetCandidateAccDocFilePart(int id, int partNumber)
        {
            return (byte[])CallMethod("GetCandidateAccDocFilePart", new object[] { id, partNumber });
        }

        /// <summary>
        /// Candidate id in, DataSet out.
        /// </summary>
        public DataSet GetCandidateCertificatesInfo(int candidateId)
        {
            return (DataSet)CallMethod("GetCandidateCertificatesInfo", new object[] { candidateId });
        }

        /// <summary>
        /// Result must be a RequiredDocumentsData or null.
        /// </summary>
        public RequiredDocumentsData GetCandidateCompetitionRequiredDocs(int competitionId)
        {
            return (RequiredDocumentsData)CallMethod("GetCandidateCompetitionRequiredDocs", new object[] { competitionId });
        }

        /// <summary>
        /// Name-only call; SaveCandidateDocumentsTypes sends the same type back.
        /// </summary>
        public DocumentTypesData GetCandidateDocumentsTypes()
        {
            return (DocumentTypesData)CallMethod("GetCandidateDocumentsTypes");
        }

        /// <summary>
        /// Competition id in, DataSet out.
        /// </summary>
        public DataSet GetCandidateToCompetitionDocumentsData(int competitionId)
        {
            return (DataSet)CallMethod("GetCandidateToCompetitionDocumentsData", new object[] { competitionId });
        }

        /// <summary>
        /// Looks candidates up by the INN string; the result is a CandidatesShort array.
        /// </summary>
        public CandidatesShort[] GetCandidatesForIntegralINNHistory(string inn)
        {
            return (CandidatesShort[])CallMethod("GetCandidatesForIntegralINNHistory", new object[] { inn });
        }

        /// <summary>
        /// The search text and the int array filter are two elements; the WPF variant further down
        /// adds two more.
        /// </summary>
        public DataSet GetCandidatesLikeCriteria(string text, int[] occFilter)
        {
            return (DataSet)CallMethod("GetCandidatesLikeCriteria", new object[] { text, occFilter });
        }

        /// <summary>
        /// One candidate id in, DataSet out.
        /// </summary>
        public DataSet GetCard(int inpt_candidateId)
        {
            return (DataSet)CallMethod("GetCard", new object[] { inpt_candidateId });
        }

        /// <summary>
        /// Result must be a CatalogTruPosition or null.
        /// </summary>
        public CatalogTruPosition GetCatalogTruPosition(int truId)
        {
            return (CatalogTruPosition)CallMethod("GetCatalogTruPosition", new object[] { truId });
        }

        /// <summary>
        /// Name-only call returning a DataTable.
        /// </summary>
        public DataTable GetCatalogTypes()
        {
            return (DataTable)CallMethod("GetCatalogTypes");
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetComissionSampleMembers(int comissionSample)
        {
            return (DataSet)CallMethod("GetComissionSampleMembers", new object[] { comissionSample });
        }

        /// <summary>
        /// A null authorizedAgency is sent as a null element, keeping two entries in the array.
        /// </summary>
        public DataSet GetComissionSamplesData(int comissionSampleId, int? authorizedAgency)
        {
            return (DataSet)CallMethod("GetComissionSamplesData", new object[] { comissionSampleId, authorizedAgency });
        }

        /// <summary>
        /// Two ints, comp_Id then id.
        /// </summary>
        public DataSet GetCompHeadDefault(int comp_Id, int id)
        {
            return (DataSet)CallMethod("GetCompHeadDefault", new object[] { comp_Id, id });
        }

        /// <summary>
        /// A status string then two long values, in that order.
        /// </summary>
        public DataSet GetCompNewDocList(string status, long ts, long ts2)
        {
            return (DataSet)CallMethod("GetCompNewDocList", new object[] { status, ts, ts2 });
        }

        /// <summary>
        /// Competition id then document id.
        /// </summary>
        public DataSet GetCompWordDoc(int competition, int id)
        {
            return (DataSet)CallMethod("GetCompWordDoc", new object[] { competition, id });
        }

        /// <summary>
        /// One id in, DataTable out.
        /// </summary>
        public DataTable GetCompetitionCalendar(int compId)
        {
            return (DataTable)CallMethod("GetCompetitionCalendar", new object[] { compId });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCompetitionCategoriesWithColors()
        {
            return (DataSet)CallMethod("GetCompetitionCategoriesWithColors");
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCompetitionDates()
        {
            return (DataSet)CallMethod("GetCompetitionDates");
        }

        /// <summary>
        /// Name-only call; UpdateCompetitionDatesRestrictions sends a DataTable back.
        /// </summary>
        public DataSet GetCompetitionDatesRestrictions()
        {
            return (DataSet)CallMethod("GetCompetitionDatesRestrictions");
        }

        /// <summary>
        /// Two ints in, DataSet out.
        /// </summary>
        public DataSet GetCompetitionDocumentBookmarksData(int compId, int id)
        {
            return (DataSet)CallMethod("GetCompetitionDocumentBookmarksData", new object[] { compId, id });
        }

        /// <summary>
        /// GetCompetitionDocumentFilePart takes the same id and isPublic flag plus a part number.
        /// </summary>
        public DownloadFileInfo GetCompetitionDocumentFileInfo(int id, bool isPublic)
        {
            return (DownloadFileInfo)CallMethod("GetCompetitionDocumentFileInfo", new object[] { id, isPublic });
        }

        /// <summary>
        /// Three elements: id, part number, isPublic; each call returns one byte array.
        /// </summary>
        public byte[] GetCompetitionDocumentFilePart(int id, int partNumber, bool isPublic)
        {
            return (byte[])CallMethod("GetCompetitionDocumentFilePart", new object[] { id, partNumber, isPublic });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCompetitionDocumentStartData()
        {
            return (DataSet)CallMethod("GetCompetitionDocumentStartData");
        }

        /// <summary>
        /// Sixteen arguments go into the array in declaration order; the nullable dates and tpId
        /// become null elements when empty, and organizationID is always a plain int.
        /// </summary>
        public DataSet GetCompetitionDocumentsList(string statuses, string hDimFilter, DateTime? startDate, DateTime? finishDate, string user, string reestrNumber, string competitionTypes, DateTime? startSentToMediaDate, DateTime? finishSentToMediaDate, DateTime? startPlannedPublicDate, DateTime? finishPlannedPublicDate, string hDimFilterCriteria, string documentTypes, int? tpId, string reestrNumberOS, int organizationID)
        {
            return (DataSet)CallMethod("GetCompetitionDocumentsList", new object[] { statuses, hDimFilter, startDate, finishDate, user, reestrNumber, competitionTypes, startSentToMediaDate, finishSentToMediaDate, startPlannedPublicDate, finishPlannedPublicDate, hDimFilterCriteria, documentTypes, tpId, reestrNumberOS, organizationID });
        }

        /// <summary>
        /// Name-only call; the result must be a CatalogNode array.
        /// </summary>
        public CatalogNode[] GetCompetitionGroupCatalog()
        {
            return (CatalogNode[])CallMethod("GetCompetitionGroupCatalog");
        }

        /// <summary>
        /// The nullable agency id becomes a null element when absent.
        /// </summary>
        public DataSet GetCompetitionInfo(int id, int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetCompetitionInfo", new object[] { id, authorizedAgencyId });
        }

        /// <summary>
        /// Result must be a CompetitionRequests object; UpdateCompetitionRequestes returns the same
        /// type.
        /// </summary>
        public CompetitionRequests GetCompetitionRequestes(int competitionId)
        {
            return (CompetitionRequests)CallMethod("GetCompetitionRequestes", new object[] { competitionId });
        }

        /// <summary>
        /// A null id is still sent as one element.
        /// </summary>
        public DataSet GetCompetitionsAdditionalDataWPF(int? id)
        {
            return (DataSet)CallMethod("GetCompetitionsAdditionalDataWPF", new object[] { id });
        }

        /// <summary>
        /// Filter, optional customer id, page number and page size in that order; several paged
        /// queries below use the same four-argument shape.
        /// </summary>
        public DataSet GetCompetitionsDataWPF(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetCompetitionsDataWPF", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// The int result is unboxed, so null or a non-int box throws.
        /// </summary>
        public int GetComplainLotCompId(int id)
        {
            return (int)CallMethod("GetComplainLotCompId", new object[] { id });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetComplainsAdditionalData()
        {
            return (DataSet)CallMethod("GetComplainsAdditionalData");
        }

        /// <summary>
        /// Paged query without a customer id: filter, page number, page size.
        /// </summary>
        public DataSet GetComplainsDataWPF(FilterDictionary filter, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetComplainsDataWPF", new object[] { filter, pageNumber, pageSize });
        }

        /// <summary>
        /// Returns a ContractServiceUser array; SaveContractServiceForCustomer sends the same type
        /// back.
        /// </summary>
        public ContractServiceUser[] GetContractServiceForCustomer(int custId)
        {
            return (ContractServiceUser[])CallMethod("GetContractServiceForCustomer", new object[] { custId });
        }

        /// <summary>
        /// Name-only call; the result must be a CrossCompGroupCatalog array.
        /// </summary>
        public CrossCompGroupCatalog[] GetCrossCompGroupCatalog()
        {
            return (CrossCompGroupCatalog[])CallMethod("GetCrossCompGroupCatalog");
        }

        /// <summary>
        /// The int result is unboxed; a null result throws NullReferenceException.
        /// </summary>
        public int GetCustIdByCompId(int comp_Id)
        {
            return (int)CallMethod("GetCustIdByCompId", new object[] { comp_Id });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCustomerAdditionalData()
        {
            return (DataSet)CallMethod("GetCustomerAdditionalData");
        }

        /// <summary>
        /// Sends no arguments at all, whereas GetCustomerData(null) below sends a one-element array
        /// holding null; the two are distinct calls to CallMethod.
        /// </summary>
        public CustomerData GetCustomerData()
        {
            return (CustomerData)CallMethod("GetCustomerData");
        }

        /// <summary>
        /// The customer id may be null and is then sent as a null element.
        /// </summary>
        public CustomerData GetCustomerData(int? customer)
        {
            return (CustomerData)CallMethod("GetCustomerData", new object[] { customer });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCustomerDocTypes()
        {
            return (DataSet)CallMethod("GetCustomerDocTypes");
        }

        /// <summary>
        /// Same four-argument paged shape as GetCompetitionsDataWPF.
        /// </summary>
        public DataSet GetCustomerReportsData(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetCustomerReportsData", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCustomerReportsStartData()
        {
            return (DataSet)CallMethod("GetCustomerReportsStartData");
        }

        /// <summary>
        /// The result must be a DateTime array.
        /// </summary>
        public DateTime[] GetDayOff()
        {
            return (DateTime[])CallMethod("GetDayOff");
        }

        /// <summary>
        /// Name-only call returning a DataTable.
        /// </summary>
        public DataTable GetDaysType()
        {
            return (DataTable)CallMethod("GetDaysType");
        }

        /// <summary>
        /// Document id then flag; the file comes back as a byte array.
        /// </summary>
        public byte[] GetDocumentFile(int competitionDocId, bool flag)
        {
            return (byte[])CallMethod("GetDocumentFile", new object[] { competitionDocId, flag });
        }

        /// <summary>
        /// Name-only call; the result must be a PlanningCompetition array.
        /// </summary>
        public PlanningCompetition[] GetFreePlanningPositions()
        {
            return (PlanningCompetition[])CallMethod("GetFreePlanningPositions");
        }

        /// <summary>
        /// Name-only call; the result must be a MeasureUnitGroup array.
        /// </summary>
        public MeasureUnitGroup[] GetFullMeasureUnitsList()
        {
            return (MeasureUnitGroup[])CallMethod("GetFullMeasureUnitsList");
        }

        /// <summary>
        /// One offer id in, DataSet out.
        /// </summary>
        public DataSet GetFullOfferPosByOfferId(int offerId)
        {
            return (DataSet)CallMethod("GetFullOfferPosByOfferId", new object[] { offerId });
        }

        /// <summary>
        /// Name-only call; SetHolidays sends a DataSet the other way.
        /// </summary>
        public DataSet GetHolidaysCalendar()
        {
            return (DataSet)CallMethod("GetHolidaysCalendar");
        }

        /// <summary>
        /// Name-only overload; the one below sends a single possibly null id instead.
        /// </summary>
        public DataSet GetInitalDataForOrderList()
        {
            return (DataSet)CallMethod("GetInitalDataForOrderList");
        }

        /// <summary>
        /// A null id is boxed as a null element, so this is not the same call as the parameterless
        /// overload.
        /// </summary>
        public DataSet GetInitalDataForOrderList(int? id)
        {
            return (DataSet)CallMethod("GetInitalDataForOrderList", new object[] { id });
        }

        /// <summary>
        /// Name-only call whose int result is unboxed; null throws.
        /// </summary>
        public int GetKSDocNumer()
        {
            return (int)CallMethod("GetKSDocNumer");
        }

        /// <summary>
        /// Paged query: filter, page number, page size.
        /// </summary>
        public DataSet GetLimitsDataWPF(FilterDictionary filter, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetLimitsDataWPF", new object[] { filter, pageNumber, pageSize });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetLimitsInfoWPF()
        {
            return (DataSet)CallMethod("GetLimitsInfoWPF");
        }

        /// <summary>
        /// The nullable agency id is the only element.
        /// </summary>
        public DataSet GetListWordDocPattern(int? selectedAuthorizedAgencyId)
        {
            return (DataSet)CallMethod("GetListWordDocPattern", new object[] { selectedAuthorizedAgencyId });
        }

        /// <summary>
        /// One lot id in, DataSet out.
        /// </summary>
        public DataSet GetLotCard(int lotId)
        {
            return (DataSet)CallMethod("GetLotCard", new object[] { lotId });
        }

        /// <summary>
        /// Lot id in; SetLotCriteria sends a DataTable of changes back.
        /// </summary>
        public DataSet GetLotCriteria(int lotId)
        {
            return (DataSet)CallMethod("GetLotCriteria", new object[] { lotId });
        }

        /// <summary>
        /// One lot id in, DataSet out.
        /// </summary>
        public DataSet GetLotHeadByLot(int lotId)
        {
            return (DataSet)CallMethod("GetLotHeadByLot", new object[] { lotId });
        }

        /// <summary>
        /// Competition id then agency id, both plain ints.
        /// </summary>
        public DataSet GetLotPosWithComps(int comp_id, int aaId)
        {
            return (DataSet)CallMethod("GetLotPosWithComps", new object[] { comp_id, aaId });
        }

        /// <summary>
        /// Name-only call; the result must be a MailAddressBook.
        /// </summary>
        public MailAddressBook GetMailAddressBook()
        {
            return (MailAddressBook)CallMethod("GetMailAddressBook");
        }

        /// <summary>
        /// Mailbox name in, Pop3ListItem array out.
        /// </summary>
        public Pop3ListItem[] GetMailHeaders(string mailbox)
        {
            return (Pop3ListItem[])CallMethod("GetMailHeaders", new object[] { mailbox });
        }

        /// <summary>
        /// The id array stays one element after the mailbox; the result is a string array.
        /// </summary>
        public string[] GetMailMessages(string mailbox, string[] ids)
        {
            return (string[])CallMethod("GetMailMessages", new object[] { mailbox, ids });
        }

        /// <summary>
        /// The id array and a nullable agency id are two elements.
        /// </summary>
        public OrderRegistrationData[] GetManyOrdersRegistrationData(int[] id, int? authorizedAgency)
        {
            return (OrderRegistrationData[])CallMethod("GetManyOrdersRegistrationData", new object[] { id, authorizedAgency });
        }

        /// <summary>
        /// Returns a string, or null when CallMethod returns null.
        /// </summary>
        public string GetMessageForCompDoc(int id)
        {
            return (string)CallMethod("GetMessageForCompDoc", new object[] { id });
        }

        /// <summary>
        /// One candidate id in, DataSet out.
        /// </summary>
        public DataSet GetOccupationData(int candidateId)
        {
            return (DataSet)CallMethod("GetOccupationData", new object[] { candidateId });
        }

        /// <summary>
        /// Name-only call; the result must be an OccupationsList.
        /// </summary>
        public OccupationsList GetOccupationsList()
        {
            return (OccupationsList)CallMethod("GetOccupationsList");
        }

        /// <summary>
        /// One competition id in, DataSet out.
        /// </summary>
        public DataSet GetOffers(int competitionId)
        {
            return (DataSet)CallMethod("GetOffers", new object[] { competitionId });
        }

        /// <summary>
        /// Looked up by file name; GetOosFilesFilePart takes the same name plus a part number.
        /// </summary>
        public DownloadFileInfo GetOosFilesFileInfo(string fileName)
        {
            return (DownloadFileInfo)CallMethod("GetOosFilesFileInfo", new object[] { fileName });
        }

        /// <summary>
        /// File name then part number; one byte array per call.
        /// </summary>
        public byte[] GetOosFilesFilePart(string fileName, int pid)
        {
            return (byte[])CallMethod("GetOosFilesFilePart", new object[] { fileName, pid });
        }

        /// <summary>
        /// A nullable id becomes a null element when empty.
        /// </summary>
        public DataSet GetOrderClausesAdditionalData(int? id)
        {
            return (DataSet)CallMethod("GetOrderClausesAdditionalData", new object[] { id });
        }

        /// <summary>
        /// The int result is unboxed; null throws.
        /// </summary>
        public int GetOrderCustomer(int orderId)
        {
            return (int)CallMethod("GetOrderCustomer", new object[] { orderId });
        }

        /// <summary>
        /// The id array is one element; the result is a DataTable.
        /// </summary>
        public DataTable GetOrderDepartment(int[] ordersId)
        {
            return (DataTable)CallMethod("GetOrderDepartment", new object[] { ordersId });
        }

        /// <summary>
        /// Document id then flag; byte array result.
        /// </summary>
        public byte[] GetOrderDocumentFile(int orderDocId, bool flag)
        {
            return (byte[])CallMethod("GetOrderDocumentFile", new object[] { orderDocId, flag });
        }

        /// <summary>
        /// Pairs with GetOrderDocumentFilePart for the same document id.
        /// </summary>
        public DownloadFileInfo GetOrderDocumentFileInfo(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetOrderDocumentFileInfo", new object[] { docId });
        }

        /// <summary>
        /// Id then part number; returns one byte array.
        /// </summary>
        public byte[] GetOrderDocumentFilePart(int id, int partNumber)
        {
            return (byte[])CallMethod("GetOrderDocumentFilePart", new object[] { id, partNumber });
        }

        /// <summary>
        /// One order id in, DataSet out.
        /// </summary>
        public DataSet GetOrderPosWithOrders(int order_id)
        {
            return (DataSet)CallMethod("GetOrderPosWithOrders", new object[] { order_id });
        }

        /// <summary>
        /// The int result is unboxed; a result boxed as another numeric type throws
        /// InvalidCastException.
        /// </summary>
        public int GetOrderPositionCountByComp(int compIdV)
        {
            return (int)CallMethod("GetOrderPositionCountByComp", new object[] { compIdV });
        }

        /// <summary>
        /// Result must be an OrderRemarksData or null.
        /// </summary>
        public OrderRemarksData GetOrderRemarksList(int orderId)
        {
            return (OrderRemarksData)CallMethod("GetOrderRemarksList", new object[] { orderId });
        }

        /// <summary>
        /// Eleven arguments in declaration order; priori, ts and ts2 become null elements when
        /// empty, and the two bool flags are sent whatever the values they accompany.
        /// </summary>
        public DataSet GetOrders(string statuses, bool useDatesFilter, DateTime startDate, DateTime endDate, int id, int compId, int? priori, bool useTS, long? ts, long? ts2, int aaSelectedID)
        {
            return (DataSet)CallMethod("GetOrders", new object[] { statuses, useDatesFilter, startDate, endDate, id, compId, priori, useTS, ts, ts2, aaSelectedID });
        }

        /// <summary>
        /// Same four-argument paged shape as the other WPF queries.
        /// </summary>
        public DataSet GetOrdersWPF(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetOrdersWPF", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// The cast needs exactly List&lt;KeyValuePair&lt;int, string&gt;&gt;; a dictionary or
        /// array result throws.
        /// </summary>
        public List<KeyValuePair<int, string>> GetPostInContractServiceList()
        {
            return (List<KeyValuePair<int, string>>)CallMethod("GetPostInContractServiceList");
        }

        /// <summary>
        /// Competition id with a nullable agency id; SaveProvisionData takes the same pair after
        /// the data.
        /// </summary>
        public DataSet GetProvisionData(int competition, int? authorizedAgency)
        {
            return (DataSet)CallMethod("GetProvisionData", new object[] { competition, authorizedAgency });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetPublicDoc(int id)
        {
            return (DataSet)CallMethod("GetPublicDoc", new object[] { id });
        }

        /// <summary>
        /// A nullable id becomes a null element when absent.
        /// </summary>
        public DataSet GetPurchaseTemplateAdditionalData(int? id)
        {
            return (DataSet)CallMethod("GetPurchaseTemplateAdditionalData", new object[] { id });
        }

        /// <summary>
        /// The QuotationQuery object is sent whole as one element.
        /// </summary>
        public QuotationCoverData GetQuotationQueryCover(QuotationQuery querry)
        {
            return (QuotationCoverData)CallMethod("GetQuotationQueryCover", new object[] { querry });
        }

        /// <summary>
        /// Looked up by a competition code string.
        /// </summary>
        public QuotationCoverStartData GetQuotationQueryCoverStartData(string compCode)
        {
            return (QuotationCoverStartData)CallMethod("GetQuotationQueryCoverStartData", new object[] { compCode });
        }

        /// <summary>
        /// Three ints in the order comp, candidate, cover.
        /// </summary>
        public DataSet GetQuotationQueryOffers(int comp_Id, int candidate_Id, int cover_Id)
        {
            return (DataSet)CallMethod("GetQuotationQueryOffers", new object[] { comp_Id, candidate_Id, cover_Id });
        }

        /// <summary>
        /// One id in; SetQuotationQueryRequestProperties sends a DataTable back and returns
        /// another.
        /// </summary>
        public DataTable GetQuotationQueryRequestProperties(int comp_id)
        {
            return (DataTable)CallMethod("GetQuotationQueryRequestProperties", new object[] { comp_id });
        }

        /// <summary>
        /// Order id then the user id string.
        /// </summary>
        public DataSet GetRQData(int orderId, string userId)
        {
            return (DataSet)CallMethod("GetRQData", new object[] { orderId, userId });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetRegistrationRequestAdditionalData()
        {
            return (DataSet)CallMethod("GetRegistrationRequestAdditionalData");
        }

        /// <summary>
        /// Paged query: filter, page number, page size.
        /// </summary>
        public DataSet GetRegistrationRequests(FilterDictionary filter, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetRegistrationRequests", new object[] { filter, pageNumber, pageSize });
        }

        /// <summary>
        /// One int in, DataTable out.
        /// </summary>
        public DataTable GetRemindersForOrders(int wId)
        {
            return (DataTable)CallMethod("GetRemindersForOrders", new object[] { wId });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetReportTemplatesAdditionalDataWPF()
        {
            return (DataSet)CallMethod("GetReportTemplatesAdditionalDataWPF");
        }

        /// <summary>
        /// Paged query: filter, page number, page size.
        /// </summary>
        public DataSet GetReportTemplatesData(FilterDictionary filter, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetReportTemplatesData", new object[] { filter, pageNumber, pageSize });
        }

        /// <summary>
        /// Result must be a RequestQuotation or null.
        /// </summary>
        public RequestQuotation GetRequestQuotation(int requestQuotationId)
        {
            return (RequestQuotation)CallMethod("GetRequestQuotation", new object[] { requestQuotationId });
        }

        /// <summary>
        /// Same four-argument paged shape, with an optional customer id.
        /// </summary>
        public DataSet GetRequestQuotationsData(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetRequestQuotationsData", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetRequestQuotationsStartData()
        {
            return (DataSet)CallMethod("GetRequestQuotationsStartData");
        }

        /// <summary>
        /// The text is sent as the single element.
        /// </summary>
        public DataTable GetSettings(string text)
        {
            return (DataTable)CallMethod("GetSettings", new object[] { text });
        }

        /// <summary>
        /// Four-argument paged shape with an optional customer id.
        /// </summary>
        public DataSet GetStandardTemplates(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetStandardTemplates", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// Sends just the customer id; GetStartOrderData(5) sends one element, GetStartOrderData(5,
        /// null) two.
        /// </summary>
        public DataSet GetStartOrderData(int customerID)
        {
            return (DataSet)CallMethod("GetStartOrderData", new object[] { customerID });
        }

        /// <summary>
        /// The nullable id follows the customer id and is sent even when null.
        /// </summary>
        public DataSet GetStartOrderData(int customerId, int? id)
        {
            return (DataSet)CallMethod("GetStartOrderData", new object[] { customerId, id });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetTemplates()
        {
            return (DataSet)CallMethod("GetTemplates");
        }

        /// <summary>
        /// Name-only call; the result must be a TradeType array.
        /// </summary>
        public TradeType[] GetTradeTypes()
        {
            return (TradeType[])CallMethod("GetTradeTypes");
        }

        /// <summary>
        /// Both keys are strings, the table name first.
        /// </summary>
        public WebJournalHistory GetWebDocJournalContractProcedureData(string tableName, string reestrNumber)
        {
            return (WebJournalHistory)CallMethod("GetWebDocJournalContractProcedureData", new object[] { tableName, reestrNumber });
        }

        /// <summary>
        /// Description string then id.
        /// </summary>
        public WebJournalHistory GetWebDocJournalDataByDescription(string description, int id)
        {
            return (WebJournalHistory)CallMethod("GetWebDocJournalDataByDescription", new object[] { description, id });
        }

        /// <summary>
        /// Table name string then an int.
        /// </summary>
        public WebJournalHistory GetWebDocJournalRootData(string tableName, int value)
        {
            return (WebJournalHistory)CallMethod("GetWebDocJournalRootData", new object[] { tableName, value });
        }

        /// <summary>
        /// One competition id in, DataSet out.
        /// </summary>
        public DataSet GetWordDocAndPattern(int competition)
        {
            return (DataSet)CallMethod("GetWordDocAndPattern", new object[] { competition });
        }

        /// <summary>
        /// One id in, DataTable out.
        /// </summary>
        public DataTable GetWordDocPattern(int id)
        {
            return (DataTable)CallMethod("GetWordDocPattern", new object[] { id });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetZMOCompetitionsAdditionalDataWPF()
        {
            return (DataSet)CallMethod("GetZMOCompetitionsAdditionalDataWPF");
        }

        /// <summary>
        /// Four-argument paged shape with an optional customer id.
        /// </summary>
        public DataSet GetZMOCompetitionsDataWPF(FilterDictionary filter, int? customerId, int pageNumber, int pageSize)
        {
            return (DataSet)CallMethod("GetZMOCompetitionsDataWPF", new object[] { filter, customerId, pageNumber, pageSize });
        }

        /// <summary>
        /// The bool result is unboxed; null throws NullReferenceException.
        /// </summary>
        public bool IsExistsCertificate(string serialNumber)
        {
            return (bool)CallMethod("IsExistsCertificate", new object[] { serialNumber });
        }

        /// <summary>
        /// Bool result unboxed from CallMethod's return.
        /// </summary>
        public bool IsItHaveToSign(int selectedDocumentId)
        {
            return (bool)CallMethod("IsItHaveToSign", new object[] { selectedDocumentId });
        }

        /// <summary>
        /// Same layout as LimitsContractsDetails and LimitsDogovorsDetails: two dates, a year and a
        /// qualifier code; only the operation name differs.
        /// </summary>
        public DataSet LimitsCompetitionsDetails(DateTime date, DateTime date2, int year, string qualifierCode)
        {
            return (DataSet)CallMethod("LimitsCompetitionsDetails", new object[] { date, date2, year, qualifierCode });
        }

        /// <summary>
        /// Same four arguments as LimitsCompetitionsDetails.
        /// </summary>
        public DataSet LimitsContractsDetails(DateTime date, DateTime date2, int year, string qualifierCode)
        {
            return (DataSet)CallMethod("LimitsContractsDetails", new object[] { date, date2, year, qualifierCode });
        }

        /// <summary>
        /// Same four arguments as LimitsCompetitionsDetails.
        /// </summary>
        public DataSet LimitsDogovorsDetails(DateTime date, DateTime date2, int year, string qualifierCode)
        {
            return (DataSet)CallMethod("LimitsDogovorsDetails", new object[] { date, date2, year, qualifierCode });
        }

        /// <summary>
        /// The array is one element; the result is an ErrorMessage array.
        /// </summary>
        public ErrorMessage[] ListGWSSave(ListGWSTable[] nodeTableList)
        {
            return (ErrorMessage[])CallMethod("ListGWSSave", new object[] { nodeTableList });
        }

        /// <summary>
        /// Child id in, DataSet out; LoadBranchByParentId uses a parent id instead.
        /// </summary>
        public DataSet LoadBranchByChildId(int id)
        {
            return (DataSet)CallMethod("LoadBranchByChildId", new object[] { id });
        }

        /// <summary>
        /// One parent id in, DataSet out.
        /// </summary>
        public DataSet LoadBranchByParentId(int parentId)
        {
            return (DataSet)CallMethod("LoadBranchByParentId", new object[] { parentId });
        }

        /// <summary>
        /// A null agency is sent as a null element; SaveFullComissionInfo uses the same pair after
        /// the changes.
        /// </summary>
        public DataSet LoadFullComissionInfo(int competitionId, int? authorizedAgency)
        {
            return (DataSet)CallMethod("LoadFullComissionInfo", new object[] { competitionId, authorizedAgency });
        }

        /// <summary>
        /// Bool result unboxed; a null result throws.
        /// </summary>
        public bool LockCompetitionFile(int id)
        {
            return (bool)CallMethod("LockCompetitionFile", new object[] { id });
        }

        /// <summary>
        /// Returns the OrderDocument that comes back for the id.
        /// </summary>
        public OrderDocument LockOrderDocument(int id)
        {
            return (OrderDocument)CallMethod("LockOrderDocument", new object[] { id });
        }

        /// <summary>
        /// Order ids and the joint flag in; a string result out.
        /// </summary>
        public string MakeCompetitionFromOrder(int[] ordersId, bool forJoint)
        {
            return (string)CallMethod("MakeCompetitionFromOrder", new object[] { ordersId, forJoint });
        }

        /// <summary>
        /// The single string argument is sent unchanged.
        /// </summary>
        public DataSet NewCandidate(string createNewOrgWindow_Result)
        {
            return (DataSet)CallMethod("NewCandidate", new object[] { createNewOrgWindow_Result });
        }

        /// <summary>
        /// Result must be an OpenAuctionData; the update call below returns the same type.
        /// </summary>
        public OpenAuctionData OpenAuctionGetData(int competitionId)
        {
            return (OpenAuctionData)CallMethod("OpenAuctionGetData", new object[] { competitionId });
        }

        /// <summary>
        /// Competition id, the data object and the summarize flag are sent in that order.
        /// </summary>
        public OpenAuctionData OpenAuctionUpdateData(int competitionId, OpenAuctionData openAuctionData, bool summarize)
        {
            return (OpenAuctionData)CallMethod("OpenAuctionUpdateData", new object[] { competitionId, openAuctionData, summarize });
        }

        /// <summary>
        /// The int result is unboxed; null throws.
        /// </summary>
        public int OrderDocumentActualSigns(int orderDocId)
        {
            return (int)CallMethod("OrderDocumentActualSigns", new object[] { orderDocId });
        }

        /// <summary>
        /// String result for one competition id.
        /// </summary>
        public string PublicCompetitionCode(int conkurs_id)
        {
            return (string)CallMethod("PublicCompetitionCode", new object[] { conkurs_id });
        }

        /// <summary>
        /// Sends one id and ignores any result.
        /// </summary>
        public void RecreateCompetitionFromOrder(int compIdV)
        {
            CallMethod("RecreateCompetitionFromOrder", new object[] { compIdV });
        }

        /// <summary>
        /// String result for one competition id.
        /// </summary>
        public string RefreshCompetitionPreferenceByLots(int conkurs_id)
        {
            return (string)CallMethod("RefreshCompetitionPreferenceByLots", new object[] { conkurs_id });
        }

        /// <summary>
        /// The Purchase object is sent whole; nothing is returned.
        /// </summary>
        public void RegisterChangePurchase(Purchase purchase)
        {
            CallMethod("RegisterChangePurchase", new object[] { purchase });
        }

        /// <summary>
        /// The ExchangeFile array is one element.
        /// </summary>
        public void RegisterPublicCompetitionDocument(ExchangeFile[] exchangeFile)
        {
            CallMethod("RegisterPublicCompetitionDocument", new object[] { exchangeFile });
        }

        /// <summary>
        /// Same argument shape as RegisterChangePurchase under another operation name.
        /// </summary>
        public void RegisterPublicPurchase(Purchase purchase)
        {
            CallMethod("RegisterPublicPurchase", new object[] { purchase });
        }

        /// <summary>
        /// Name-only call with no result.
        /// </summary>
        public void ReloadAnalytics()
        {
            CallMethod("ReloadAnalytics");
        }

        /// <summary>
        /// Returns the OrderDocument that comes back for the id.
        /// </summary>
        public OrderDocument RemoveActualOrderDocument(int id)
        {
            return (OrderDocument)CallMethod("RemoveActualOrderDocument", new object[] { id });
        }

        /// <summary>
        /// Changes, competition id and document id in that order.
        /// </summary>
        public DataSet SaveAndGetCompWordDoc(DataSet changes, int competition, int id)
        {
            return (DataSet)CallMethod("SaveAndGetCompWordDoc", new object[] { changes, competition, id });
        }

        /// <summary>
        /// Competition id then the data; the returned RequiredDocumentsData is whatever CallMethod
        /// yields.
        /// </summary>
        public RequiredDocumentsData SaveCandidateCompetitionRequiredDocs(int competitionId, RequiredDocumentsData data)
        {
            return (RequiredDocumentsData)CallMethod("SaveCandidateCompetitionRequiredDocs", new object[] { competitionId, data });
        }

        /// <summary>
        /// Sends and returns a DocumentTypesData.
        /// </summary>
        public DocumentTypesData SaveCandidateDocumentsTypes(DocumentTypesData data)
        {
            return (DocumentTypesData)CallMethod("SaveCandidateDocumentsTypes", new object[] { data });
        }

        /// <summary>
        /// filterArgs is itself an object array but stays one element, so its contents are not
        /// merged into the outer argument array.
        /// </summary>
        public DataSet SaveComissionMembersDataWPF(object[] filterArgs, DataSet comissionInfoDS, int? authorizedAgency)
        {
            return (DataSet)CallMethod("SaveComissionMembersDataWPF", new object[] { filterArgs, comissionInfoDS, authorizedAgency });
        }

        /// <summary>
        /// One-argument form; the overload below appends a flag.
        /// </summary>
        public void SaveCompetitionDocument(CompetitionDocumentInfo compDocInfo)
        {
            CallMethod("SaveCompetitionDocument", new object[] { compDocInfo });
        }

        /// <summary>
        /// Same operation name with the flag as a second element.
        /// </summary>
        public void SaveCompetitionDocument(CompetitionDocumentInfo document, bool flag)
        {
            CallMethod("SaveCompetitionDocument", new object[] { document, flag });
        }

        /// <summary>
        /// Takes an array but expects a single CompetitionDocumentInfo back; an array result would
        /// fail the cast.
        /// </summary>
        public CompetitionDocumentInfo SaveCompetitionDocuments(CompetitionDocumentInfo[] competitionDocumentInfo)
        {
            return (CompetitionDocumentInfo)CallMethod("SaveCompetitionDocuments", new object[] { competitionDocumentInfo });
        }

        /// <summary>
        /// Same as above with a flag appended.
        /// </summary>
        public CompetitionDocumentInfo SaveCompetitionDocuments(CompetitionDocumentInfo[] competitionDocumentInfo, bool flag)
        {
            return (CompetitionDocumentInfo)CallMethod("SaveCompetitionDocuments", new object[] { competitionDocumentInfo, flag });
        }

        /// <summary>
        /// Sends a Data object and expects a Data object back.
        /// </summary>
        public Data SaveContractProjectData(Data dataMessage)
        {
            return (Data)CallMethod("SaveContractProjectData", new object[] { dataMessage });
        }

        /// <summary>
        /// Lot card id then the DataSet.
        /// </summary>
        public void SaveLotCard(int lotCardId, DataSet data)
        {
            CallMethod("SaveLotCard", new object[] { lotCardId, data });
        }

        /// <summary>
        /// The occupations array is one element after the candidate id.
        /// </summary>
        public DataSet SaveOccupationData(int candidateId, int[] occupations)
        {
            return (DataSet)CallMethod("SaveOccupationData", new object[] { candidateId, occupations });
        }

        /// <summary>
        /// Array in, single OrderDocument expected back.
        /// </summary>
        public OrderDocument SaveOrderDocuments(OrderDocument[] orderDocument)
        {
            return (OrderDocument)CallMethod("SaveOrderDocuments", new object[] { orderDocument });
        }

        /// <summary>
        /// The list is sent as one element; nothing is returned.
        /// </summary>
        public void SaveOrderRemarks(List<OrderRemark> changes)
        {
            CallMethod("SaveOrderRemarks", new object[] { changes });
        }

        /// <summary>
        /// Uses the Velvotra.Messages Customer type, written in full because both imported
        /// namespaces define a Customer.
        /// </summary>
        public void SavePriorityCustomers(Velvotra.Messages.Customer[] customer)
        {
            CallMethod("SavePriorityCustomers", new object[] { customer });
        }

        /// <summary>
        /// Data, competition id, then a nullable agency id.
        /// </summary>
        public void SaveProvisionData(DataSet provisionData, int competitionId, int? authorizedAgency)
        {
            CallMethod("SaveProvisionData", new object[] { provisionData, competitionId, authorizedAgency });
        }

        /// <summary>
        /// Sends the data object and ignores the result; SaveAllVoitingResultData takes the same
        /// type.
        /// </summary>
        public void SaveVoitingResultData(VoitingResultExtensionData data)
        {
            CallMethod("SaveVoitingResultData", new object[] { data });
        }

        /// <summary>
        /// Changes then competition id; DataSet result.
        /// </summary>
        public DataSet SaveWordDoc(DataSet changes, int competition)
        {
            return (DataSet)CallMethod("SaveWordDoc", new object[] { changes, competition });
        }

        /// <summary>
        /// Result must be a SendToEtpReply or null.
        /// </summary>
        public SendToEtpReply SendContractProjectToETP(int contractId)
        {
            return (SendToEtpReply)CallMethod("SendContractProjectToETP", new object[] { contractId });
        }

        /// <summary>
        /// The cast to Guid? accepts null or a boxed Guid, so a missing result comes back as null
        /// instead of throwing.
        /// </summary>
        public Guid? SendDocumentFirstPart(string belongsTo, string fileName, byte[] filepart, int partscount)
        {
            return (Guid?)CallMethod("SendDocumentFirstPart", new object[] { belongsTo, fileName, filepart, partscount });
        }

        /// <summary>
        /// Takes a Guid of the type SendDocumentFirstPart returns, plus the next byte array; the
        /// bool result is unboxed.
        /// </summary>
        public bool SendDocumentPart(Guid value, byte[] filepart)
        {
            return (bool)CallMethod("SendDocumentPart", new object[] { value, filepart });
        }

        /// <summary>
        /// Like SendDocumentFirstPart with a folder name inserted before the file name; the result
        /// is a Guid or null.
        /// </summary>
        public Guid? SendDocumentToFolderFirstPart(string belongsTo, string folderName, string fileName, byte[] partCurrent, int partsCount)
        {
            return (Guid?)CallMethod("SendDocumentToFolderFirstPart", new object[] { belongsTo, folderName, fileName, partCurrent, partsCount });
        }

        /// <summary>
        /// Cover id then the raw data bytes.
        /// </summary>
        public void SendQuotationQueryOffer(int cover_Id, byte[] rawData)
        {
            CallMethod("SendQuotationQueryOffer", new object[] { cover_Id, rawData });
        }

        /// <summary>
        /// Returns the OrderDocument that comes back for the id.
        /// </summary>
        public OrderDocument SetActualOrderDocument(int id)
        {
            return (OrderDocument)CallMethod("SetActualOrderDocument", new object[] { id });
        }

        /// <summary>
        /// Document id then competition id.
        /// </summary>
        public void SetCancelSentToMediaHistory(int wordDocId, int compId)
        {
            CallMethod("SetCancelSentToMediaHistory", new object[] { wordDocId, compId });
        }

        /// <summary>
        /// Competition id then the DataTable of changes; DataSet result.
        /// </summary>
        public DataSet SetCandidateToCompetitionDocuments(int competitionId, DataTable changes)
        {
            return (DataSet)CallMethod("SetCandidateToCompetitionDocuments", new object[] { competitionId, changes });
        }

        /// <summary>
        /// Competition id then the table.
        /// </summary>
        public void SetCompetitionCalendar(int compId, DataTable table)
        {
            CallMethod("SetCompetitionCalendar", new object[] { compId, table });
        }

        /// <summary>
        /// String result for one competition id.
        /// </summary>
        public string SetCompetitionCategory(int conkurs_id)
        {
            return (string)CallMethod("SetCompetitionCategory", new object[] { conkurs_id });
        }

        /// <summary>
        /// Sends the DataSet whole and ignores the result.
        /// </summary>
        public void SetHolidays(DataSet data)
        {
            CallMethod("SetHolidays", new object[] { data });
        }

        /// <summary>
        /// Sends the DataTable whole and ignores the result.
        /// </summary>
        public void SetLotCriteria(DataTable changes)
        {
            CallMethod("SetLotCriteria", new object[] { changes });
        }

        /// <summary>
        /// String result for one id.
        /// </summary>
        public string SetNextOrderOwner(int id)
        {
            return (string)CallMethod("SetNextOrderOwner", new object[] { id });
        }

        /// <summary>
        /// Table then competition id.
        /// </summary>
        public void SetOfferMark(DataTable dt, int comp_id)
        {
            CallMethod("SetOfferMark", new object[] { dt, comp_id });
        }

        /// <summary>
        /// One-element form; the overload below also sends a competition id.
        /// </summary>
        public void SetOperatorOffer(DataSet changes)
        {
            CallMethod("SetOperatorOffer", new object[] { changes });
        }

        /// <summary>
        /// Same operation name with a second element.
        /// </summary>
        public void SetOperatorOffer(DataSet changes, int competitionId)
        {
            CallMethod("SetOperatorOffer", new object[] { changes, competitionId });
        }

        /// <summary>
        /// The result must be exactly List&lt;ErrorMessage&gt;.
        /// </summary>
        public List<ErrorMessage> SetPurchasePlanAsRejectedByFinanceControl(int value, string comment)
        {
            return (List<ErrorMessage>)CallMethod("SetPurchasePlanAsRejectedByFinanceControl", new object[] { value, comment });
        }

        /// <summary>
        /// Changes then cover id.
        /// </summary>
        public void SetQuotationQueryOffers(DataSet changes, int cover_Id)
        {
            CallMethod("SetQuotationQueryOffers", new object[] { changes, cover_Id });
        }

        /// <summary>
        /// Competition id then the changes table; a DataTable result.
        /// </summary>
        public DataTable SetQuotationQueryRequestProperties(int comp_id, DataTable changes)
        {
            return (DataTable)CallMethod("SetQuotationQueryRequestProperties", new object[] { comp_id, changes });
        }

        /// <summary>
        /// Two ints, id then comp_Id.
        /// </summary>
        public void SetSentToMediaHistory(int id, int comp_Id)
        {
            CallMethod("SetSentToMediaHistory", new object[] { id, comp_Id });
        }

        /// <summary>
        /// Id, competition, the document bytes, then the position string.
        /// </summary>
        public void SetWordDoc(int id, int competition, byte[] dataDoc, string pos)
        {
            CallMethod("SetWordDoc", new object[] { id, competition, dataDoc, pos });
        }

        /// <summary>
        /// Order id then document id; a List&lt;ErrorMessage&gt; result.
        /// </summary>
        public List<ErrorMessage> SpreadOrderDocumentToIncludedOrders(int orderId, int id)
        {
            return (List<ErrorMessage>)CallMethod("SpreadOrderDocumentToIncludedOrders", new object[] { orderId, id });
        }

        /// <summary>
        /// The id array is one element.
        /// </summary>
        public void ToCompetitionSum(int[] id)
        {
            CallMethod("ToCompetitionSum", new object[] { id });
        }

        /// <summary>
        /// Returns the OrderDocument that comes back for the id.
        /// </summary>
        public OrderDocument UnlockOrderDocument(int id)
        {
            return (OrderDocument)CallMethod("UnlockOrderDocument", new object[] { id });
        }

        /// <summary>
        /// Sends the changes and ignores the result.
        /// </summary>
        public void UpdateAreas(DataSet changes)
        {
            CallMethod("UpdateAreas", new object[] { changes });
        }

        /// <summary>
        /// String result for a DataSet argument.
        /// </summary>
        public string UpdateCandidateDetails(DataSet ds)
        {
            return (string)CallMethod("UpdateCandidateDetails", new object[] { ds });
        }

        /// <summary>
        /// Sends a DataSet and returns whatever DataSet comes back.
        /// </summary>
        public DataSet UpdateCatalog(DataSet ds)
        {
            return (DataSet)CallMethod("UpdateCatalog", new object[] { ds });
        }

        /// <summary>
        /// Uses the Velvotra.Integration.Units Customer type, not the Messages one used by the
        /// priority-customer methods.
        /// </summary>
        public void UpdateChildCustomersList(Velvotra.Integration.Units.Customer[] customer)
        {
            CallMethod("UpdateChildCustomersList", new object[] { customer });
        }

        /// <summary>
        /// The DataSet is the only element.
        /// </summary>
        public void UpdateCompAttrib1(DataSet main_dataset)
        {
            CallMethod("UpdateCompAttrib1", new object[] { main_dataset });
        }

        /// <summary>
        /// Seven arguments in declaration order: competition, document bytes, id, text, position,
        /// code, id2.
        /// </summary>
        public DataSet UpdateCompPublicWordDoc(int competition, byte[] dataDoc, int id, string text, string pos, string code, int id2)
        {
            return (DataSet)CallMethod("UpdateCompPublicWordDoc", new object[] { competition, dataDoc, id, text, pos, code, id2 });
        }

        /// <summary>
        /// Counterpart of GetCompetitionDatesRestrictions, sending a DataTable back.
        /// </summary>
        public void UpdateCompetitionDatesRestrictions(DataTable dataTable)
        {
            CallMethod("UpdateCompetitionDatesRestrictions", new object[] { dataTable });
        }

        /// <summary>
        /// Competition id then the changes; the same type is expected back.
        /// </summary>
        public CompetitionRequests UpdateCompetitionRequestes(int competitionId, CompetitionRequests changes)
        {
            return (CompetitionRequests)CallMethod("UpdateCompetitionRequestes", new object[] { competitionId, changes });
        }

        /// <summary>
        /// DataSet in, DataSet out.
        /// </summary>
        public DataSet UpdateCompetitions(DataSet dsComp)
        {
            return (DataSet)CallMethod("UpdateCompetitions", new object[] { dsComp });
        }

        /// <summary>
        /// Id then a string value.
        /// </summary>
        public void UpdateContractFile(int id, string value)
        {
            CallMethod("UpdateContractFile", new object[] { id, value });
        }

        /// <summary>
        /// Sends the CustomerData object whole.
        /// </summary>
        public void UpdateCustomer(CustomerData data)
        {
            CallMethod("UpdateCustomer", new object[] { data });
        }

        /// <summary>
        /// Lot id then the table; a DataTable result.
        /// </summary>
        public DataTable UpdateLotHead(int lotId, DataTable dt)
        {
            return (DataTable)CallMethod("UpdateLotHead", new object[] { lotId, dt });
        }

        /// <summary>
        /// Sends the DataSet and ignores the result.
        /// </summary>
        public void UpdateOfferPosAfterReduce(DataSet ds)
        {
            CallMethod("UpdateOfferPosAfterReduce", new object[] { ds });
        }

        /// <summary>
        /// Changes and an OrderData object in; the int result is unboxed, so null throws.
        /// </summary>
        public int UpdateOrder(DataSet changes, OrderData orderData)
        {
            return (int)CallMethod("UpdateOrder", new object[] { changes, orderData });
        }

        /// <summary>
        /// Sends the owners table whole.
        /// </summary>
        public void UpdateOrderOwnersData(DataTable ordersOwners)
        {
            CallMethod("UpdateOrderOwnersData", new object[] { ordersOwners });
        }

        /// <summary>
        /// The array is one element.
        /// </summary>
        public void UpdateOrderRegistrationDataForManyOrder(OrderRegistrationData[] orderRegistrationData)
        {
            CallMethod("UpdateOrderRegistrationDataForManyOrder", new object[] { orderRegistrationData });
        }

        /// <summary>
        /// Two tables in declaration order.
        /// </summary>
        public void UpdateOrdersRegistrationData(DataTable ordersDataTable, DataTable dataTable)
        {
            CallMethod("UpdateOrdersRegistrationData", new object[] { ordersDataTable, dataTable });
        }

        /// <summary>
        /// Pattern id, bytes, pattern word and extension in that order.
        /// </summary>
        public void UpdateWordDocPattern(int patternid, byte[] b, string patternword, string patternext)
        {
            CallMethod("UpdateWordDocPattern", new object[] { patternid, b, patternword, patternext });
        }

        /// <summary>
        /// The result type is written with its full namespace; a null result passes the cast.
        /// </summary>
        public Velvotra.Messages.ContractProjects.Document UploadContractProjectDoc(int contractProjectId, int docTypeId, string userFileName, byte[] fileContent)
        {
            return (Velvotra.Messages.ContractProjects.Document)CallMethod("UploadContractProjectDoc", new object[] { contractProjectId, docTypeId, userFileName, fileContent });
        }

        /// <summary>
        /// The bytes then the extension string; a string result.
        /// </summary>
        public string UploadSubstantiationSourceFile(byte[] readBytes, string extension)
        {
            return (string)CallMethod("UploadSubstantiationSourceFile", new object[] { readBytes, extension });
        }

        /// <summary>
        /// The operation name starts with a lowercase letter and is sent exactly as written.
        /// </summary>
        public DataSet getLotsAndOrderPos(int comp_id, int order_id, int aaId)
        {
            return (DataSet)CallMethod("getLotsAndOrderPos", new object[] { comp_id, order_id, aaId });
        }

        /// <summary>
        /// Differs from GetRegions further down only in the case of the name string and in the
        /// result type, DataSet here and Region[] there.
        /// </summary>
        public DataSet getRegions()
        {
            return (DataSet)CallMethod("getRegions");
        }

        /// <summary>
        /// Lowercase operation name sent as written; the DataSet is the only element.
        /// </summary>
        public void updRegions(DataSet dsRegions)
        {
            CallMethod("updRegions", new object[] { dsRegions });
        }

        /// <summary>
        /// String result for one order id.
        /// </summary>
        public string AcceptOrders(int orderId)
        {
            return (string)CallMethod("AcceptOrders", new object[] { orderId });
        }

        /// <summary>
        /// The int result is unboxed from CallMethod's return.
        /// </summary>
        public int AddAttribute(Attributes attribute)
        {
            return (int)CallMethod("AddAttribute", new object[] { attribute });
        }

        /// <summary>
        /// Same pattern as AddAttribute for a Template.
        /// </summary>
        public int AddTemplate(Template template)
        {
            return (int)CallMethod("AddTemplate", new object[] { template });
        }

        /// <summary>
        /// Sends the object whole and ignores the result.
        /// </summary>
        public void ChangeAttribute(Attributes attribute)
        {
            CallMethod("ChangeAttribute", new object[] { attribute });
        }

        /// <summary>
        /// Sends the template whole and ignores the result.
        /// </summary>
        public void ChangeTemplate(Template template)
        {
            CallMethod("ChangeTemplate", new object[] { template });
        }

        /// <summary>
        /// One id in, nothing back.
        /// </summary>
        public void DeleteAttribute(int attributeId)
        {
            CallMethod("DeleteAttribute", new object[] { attributeId });
        }

        /// <summary>
        /// One id in, nothing back.
        /// </summary>
        public void DeleteCross(int crossId)
        {
            CallMethod("DeleteCross", new object[] { crossId });
        }

        /// <summary>
        /// Seven arguments in declaration order, ending with the read-only flag and the type id.
        /// </summary>
        public Velvotra.Messages.Orders.OrderDocument AddOrderDocument(int orderId, string documentName, string extension, string description, byte[] fileBody, bool readOnly, int documentTypeId)
        {
            return (Velvotra.Messages.Orders.OrderDocument)CallMethod("AddOrderDocument", new object[] { orderId, documentName, extension, description, fileBody, readOnly, documentTypeId });
        }

        /// <summary>
        /// Sends a remark and expects an OrderRemark back.
        /// </summary>
        public OrderRemark AddOrderRemark(OrderRemark remark)
        {
            return (OrderRemark)CallMethod("AddOrderRemark", new object[] { remark });
        }

        /// <summary>
        /// Order id, certificate bytes, report body and signature in that order.
        /// </summary>
        public string AddOrderSign(int orderId, byte[] certData, byte[] reportBody, byte[] sign)
        {
            return (string)CallMethod("AddOrderSign", new object[] { orderId, certData, reportBody, sign });
        }

        /// <summary>
        /// The id array is one element; a Messages Customer array is expected back.
        /// </summary>
        public Velvotra.Messages.Customer[] AddPriorityCustomer(int[] custIds)
        {
            return (Velvotra.Messages.Customer[])CallMethod("AddPriorityCustomer", new object[] { custIds });
        }

        /// <summary>
        /// Name-only call returning a Messages Customer array.
        /// </summary>
        public Velvotra.Messages.Customer[] GetPriorityCustomers()
        {
            return (Velvotra.Messages.Customer[])CallMethod("GetPriorityCustomers");
        }

        /// <summary>
        /// One session id in, nothing back.
        /// </summary>
        public void AutoCreateVoitingResults(int sessionId)
        {
            CallMethod("AutoCreateVoitingResults", new object[] { sessionId });
        }

        /// <summary>
        /// Sends the result object whole.
        /// </summary>
        public void DeleteVoitingResults(VoitingResultData result)
        {
            CallMethod("DeleteVoitingResults", new object[] { result });
        }

        /// <summary>
        /// Same argument type as DeleteVoitingResults.
        /// </summary>
        public void RestoreVoitingResults(VoitingResultData result)
        {
            CallMethod("RestoreVoitingResults", new object[] { result });
        }

        /// <summary>
        /// Takes the same data type as SaveVoitingResultData under a different operation name.
        /// </summary>
        public void SaveAllVoitingResultData(VoitingResultExtensionData data)
        {
            CallMethod("SaveAllVoitingResultData", new object[] { data });
        }

        /// <summary>
        /// Four-argument form; the overload below omits the sign data and sends three elements.
        /// </summary>
        public string ChangeOrderStatus(int orderId, string newStatus, string comment, SignDataClass textSign)
        {
            return (string)CallMethod("ChangeOrderStatus", new object[] { orderId, newStatus, comment, textSign });
        }

        /// <summary>
        /// Same operation name with three elements.
        /// </summary>
        public string ChangeOrderStatus(int orderId, string newStatus, string comment)
        {
            return (string)CallMethod("ChangeOrderStatus", new object[] { orderId, newStatus, comment });
        }

        /// <summary>
        /// Order id then certificate bytes; an ErrorMessage array result.
        /// </summary>
        public ErrorMessage[] CheckIfUserCanSign(int orderId, byte[] certData)
        {
            return (ErrorMessage[])CallMethod("CheckIfUserCanSign", new object[] { orderId, certData });
        }

        /// <summary>
        /// The rules array is one element.
        /// </summary>
        public ErrorMessage[] CompetitionCalendarRuleSave(CalendarRuleTable[] rules)
        {
            return (ErrorMessage[])CallMethod("CompetitionCalendarRuleSave", new object[] { rules });
        }

        /// <summary>
        /// Name-only call; the result must be a Competition_TypeTable array.
        /// </summary>
        public Competition_TypeTable[] CompetitionTypeFetch()
        {
            return (Competition_TypeTable[])CallMethod("CompetitionTypeFetch");
        }

        /// <summary>
        /// The ids arrive as one string; the int result is unboxed.
        /// </summary>
        public int CreateOrderFromPlan(string planPosIds)
        {
            return (int)CallMethod("CreateOrderFromPlan", new object[] { planPosIds });
        }

        /// <summary>
        /// Cast to int?, so a null result comes back as null instead of throwing like the plain int
        /// casts.
        /// </summary>
        public int? DeleteAllOrderSign(int orderId, string comment)
        {
            return (int?)CallMethod("DeleteAllOrderSign", new object[] { orderId, comment });
        }

        /// <summary>
        /// Same nullable int handling as DeleteAllOrderSign.
        /// </summary>
        public int? DeleteOrderSign(int orderId, string comment)
        {
            return (int?)CallMethod("DeleteOrderSign", new object[] { orderId, comment });
        }

        /// <summary>
        /// One id in, nothing back.
        /// </summary>
        public void DeleteReportRequest(int id)
        {
            CallMethod("DeleteReportRequest", new object[] { id });
        }

        /// <summary>
        /// Result must be an OrderDocument array.
        /// </summary>
        public Velvotra.Messages.Orders.OrderDocument[] FetchOrderDocList(int orderId)
        {
            return (Velvotra.Messages.Orders.OrderDocument[])CallMethod("FetchOrderDocList", new object[] { orderId });
        }

        /// <summary>
        /// Name-only call returning a SubstantiationSourceType array.
        /// </summary>
        public Velvotra.Messages.SubstantiationSourceType[] GetAllSubstantiationsTypes()
        {
            return (Velvotra.Messages.SubstantiationSourceType[])CallMethod("GetAllSubstantiationsTypes");
        }

        /// <summary>
        /// Name-only call returning an Area array, unlike GetAreasFullList, which returns a
        /// DataSet.
        /// </summary>
        public Area[] GetAreas()
        {
            return (Area[])CallMethod("GetAreas");
        }

        /// <summary>
        /// Differs from getRegions above only in the case of the name string; this one expects a
        /// Region array.
        /// </summary>
        public Region[] GetRegions()
        {
            return (Region[])CallMethod("GetRegions");
        }

        /// <summary>
        /// Name-only call; the result must be a LegalAct array.
        /// </summary>
        public LegalAct[] GetLegalActs()
        {
            return (LegalAct[])CallMethod("GetLegalActs");
        }

        /// <summary>
        /// Name-only call; the result must be a MunicipalType array.
        /// </summary>
        public MunicipalType[] GetMunicipalTypes()
        {
            return (MunicipalType[])CallMethod("GetMunicipalTypes");
        }

        /// <summary>
        /// Name-only call; the result must be a CustomerFinanceType array.
        /// </summary>
        public CustomerFinanceType[] GetCustomerFinanceTypes()
        {
            return (CustomerFinanceType[])CallMethod("GetCustomerFinanceTypes");
        }

        /// <summary>
        /// Name-only call; the result must be a TradePlatform array.
        /// </summary>
        public TradePlatform[] GetTradePlatforms()
        {
            return (TradePlatform[])CallMethod("GetTradePlatforms");
        }

        /// <summary>
        /// Name-only call; the result must be an OrderRemarksType array.
        /// </summary>
        public OrderRemarksType[] GetOrderRemarksTypes()
        {
            return (OrderRemarksType[])CallMethod("GetOrderRemarksTypes");
        }

        /// <summary>
        /// One document id in; an OrderDocSign array out.
        /// </summary>
        public Velvotra.Messages.OrderDocuments.OrderDocSign[] ListOrderDocSigns(int orderDocId)
        {
            return (Velvotra.Messages.OrderDocuments.OrderDocSign[])CallMethod("ListOrderDocSigns", new object[] { orderDocId });
        }

        /// <summary>
        /// The flag is the only element.
        /// </summary>
        public DataSet GetAttributesList(bool forCompetition)
        {
            return (DataSet)CallMethod("GetAttributesList", new object[] { forCompetition });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetCompAttrib(int compId)
        {
            return (DataSet)CallMethod("GetCompAttrib", new object[] { compId });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetCustomerDetails(int custId)
        {
            return (DataSet)CallMethod("GetCustomerDetails", new object[] { custId });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetOfferMarkInfo(int compId)
        {
            return (DataSet)CallMethod("GetOfferMarkInfo", new object[] { compId });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet GetOfferPosForReduceOrder(int compId)
        {
            return (DataSet)CallMethod("GetOfferPosForReduceOrder", new object[] { compId });
        }

        /// <summary>
        /// A null agency id is sent as a null element.
        /// </summary>
        public DataSet GetWordDocType(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetWordDocType", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCompetitionGroups()
        {
            return (DataSet)CallMethod("GetCompetitionGroups");
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetCompetitionsGroupsForUse()
        {
            return (DataSet)CallMethod("GetCompetitionsGroupsForUse");
        }

        /// <summary>
        /// One customer id in, DataSet out.
        /// </summary>
        public DataSet GetCustomerDepartmentsData(int customerId)
        {
            return (DataSet)CallMethod("GetCustomerDepartmentsData", new object[] { customerId });
        }

        /// <summary>
        /// Same argument as GetCustomerDepartmentsData under another name.
        /// </summary>
        public DataSet GetUserForCustomerDepartmentsData(int customerId)
        {
            return (DataSet)CallMethod("GetUserForCustomerDepartmentsData", new object[] { customerId });
        }

        /// <summary>
        /// Same argument as GetCustomerDepartmentsData under another name.
        /// </summary>
        public DataSet GetUserInCustomerDepartmentsData(int customerId)
        {
            return (DataSet)CallMethod("GetUserInCustomerDepartmentsData", new object[] { customerId });
        }

        /// <summary>
        /// Name-only call, unlike GetFullMeasureUnitsList, which returns a typed array.
        /// </summary>
        public DataSet GetMeasureUnits()
        {
            return (DataSet)CallMethod("GetMeasureUnits");
        }

        /// <summary>
        /// Name-only call returning a DataSet.
        /// </summary>
        public DataSet GetOrderCategoriesWithColors()
        {
            return (DataSet)CallMethod("GetOrderCategoriesWithColors");
        }

        /// <summary>
        /// One lot id in, DataSet out.
        /// </summary>
        public DataSet GetLot_Poses(int lotId)
        {
            return (DataSet)CallMethod("GetLot_Poses", new object[] { lotId });
        }

        /// <summary>
        /// Two dates then a filter string.
        /// </summary>
        public DataSet GetCompetitionsAndLotsForSelection(DateTime startDate, DateTime endDate, string filter)
        {
            return (DataSet)CallMethod("GetCompetitionsAndLotsForSelection", new object[] { startDate, endDate, filter });
        }

        /// <summary>
        /// Organization name then the update flag.
        /// </summary>
        public DataSet NewCustomer(string organizationName, bool updateCustomerByOOS)
        {
            return (DataSet)CallMethod("NewCustomer", new object[] { organizationName, updateCustomerByOOS });
        }

        /// <summary>
        /// Changes, competition id, then a nullable agency id.
        /// </summary>
        public DataSet SaveFullComissionInfo(DataSet changes, int competitionId, int? authorizedAgency)
        {
            return (DataSet)CallMethod("SaveFullComissionInfo", new object[] { changes, competitionId, authorizedAgency });
        }

        /// <summary>
        /// Changes, sample id, then a nullable agency id.
        /// </summary>
        public DataSet UpdateComissionSamplesData(DataSet changes, int comissionSampleId, int? authorizedAgency)
        {
            return (DataSet)CallMethod("UpdateComissionSamplesData", new object[] { changes, comissionSampleId, authorizedAgency });
        }

        /// <summary>
        /// Changes then offer id.
        /// </summary>
        public DataSet UpdateOfferPositions(DataSet changes, int offerId)
        {
            return (DataSet)CallMethod("UpdateOfferPositions", new object[] { changes, offerId });
        }

        /// <summary>
        /// Changes then node id.
        /// </summary>
        public DataSet UpdateCatalogReturnBranch(DataSet changes, int nodeId)
        {
            return (DataSet)CallMethod("UpdateCatalogReturnBranch", new object[] { changes, nodeId });
        }

        /// <summary>
        /// Changes then a nullable agency id; nothing returned.
        /// </summary>
        public void UpdateWordDocTypes(DataSet changes, int? authorizedAgencyId)
        {
            CallMethod("UpdateWordDocTypes", new object[] { changes, authorizedAgencyId });
        }

        /// <summary>
        /// One sample id in, DataSet out.
        /// </summary>
        public DataSet GetComissionSampleMembersWPF(int comissionSampleId)
        {
            return (DataSet)CallMethod("GetComissionSampleMembersWPF", new object[] { comissionSampleId });
        }

        /// <summary>
        /// Extends GetCandidatesLikeCriteria with the onlyActual flag and an integration int, four
        /// elements in all.
        /// </summary>
        public DataSet GetCandidatesLikeCriteriaWPF(string searchText, int[] occupations, bool onlyActual, int integration)
        {
            return (DataSet)CallMethod("GetCandidatesLikeCriteriaWPF", new object[] { searchText, occupations, onlyActual, integration });
        }

        /// <summary>
        /// Name-only call returning a DataTable.
        /// </summary>
        public DataTable GetOrderDocTypes()
        {
            return (DataTable)CallMethod("GetOrderDocTypes");
        }

        /// <summary>
        /// Name-only call returning a DataTable.
        /// </summary>
        public DataTable GetCatalogOkopfBaseDataTable()
        {
            return (DataTable)CallMethod("GetCatalogOkopfBaseDataTable");
        }

        /// <summary>
        /// Looked up by the INN string.
        /// </summary>
        public CandidateRejectionsEnt[] GetCandidateRejections(string inn)
        {
            return (CandidateRejectionsEnt[])CallMethod("GetCandidateRejections", new object[] { inn });
        }

        /// <summary>
        /// Returns one byte array for the id.
        /// </summary>
        public byte[] GetCoverDocument(int id)
        {
            return (byte[])CallMethod("GetCoverDocument", new object[] { id });
        }

        /// <summary>
        /// The List&lt;int&gt; is one element, followed by competition id, order id and type
        /// string.
        /// </summary>
        public CustomerAccount[] GetCustomerAccounts(List<int> customers, int competitionId, int orderId, string type)
        {
            return (CustomerAccount[])CallMethod("GetCustomerAccounts", new object[] { customers, competitionId, orderId, type });
        }

        /// <summary>
        /// One competition id in; a CustomerAccount array out.
        /// </summary>
        public CustomerAccount[] GetCustomerAccountsAllTypes(int competitionId)
        {
            return (CustomerAccount[])CallMethod("GetCustomerAccountsAllTypes", new object[] { competitionId });
        }

        /// <summary>
        /// Pairs with GetCustomerDocumentFilePart for the same id.
        /// </summary>
        public DownloadFileInfo GetCustomerDocumentFileInfo(int id)
        {
            return (DownloadFileInfo)CallMethod("GetCustomerDocumentFileInfo", new object[] { id });
        }

        /// <summary>
        /// Id then part number; one byte array per call.
        /// </summary>
        public byte[] GetCustomerDocumentFilePart(int id, int partNumber)
        {
            return (byte[])CallMethod("GetCustomerDocumentFilePart", new object[] { id, partNumber });
        }

        /// <summary>
        /// String result, or null.
        /// </summary>
        public string GetCustomerName(int customerId)
        {
            return (string)CallMethod("GetCustomerName", new object[] { customerId });
        }

        /// <summary>
        /// Name-only call; the result must be a DeliveryWorks array.
        /// </summary>
        public DeliveryWorks[] GetDeliveryWorksStructVersionList()
        {
            return (DeliveryWorks[])CallMethod("GetDeliveryWorksStructVersionList");
        }

        /// <summary>
        /// Returns one byte array for a sign id.
        /// </summary>
        public byte[] GetDocumentSignedFile(int competitionDocSignId)
        {
            return (byte[])CallMethod("GetDocumentSignedFile", new object[] { competitionDocSignId });
        }

        /// <summary>
        /// Pairs with GetFilePartFromListGWS for the same document id.
        /// </summary>
        public DownloadFileInfo GetDownloadFileInfoFromListGWS(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromListGWS", new object[] { docId });
        }

        /// <summary>
        /// Pairs with GetFilePartFromPurchasePlan223 for the same document id.
        /// </summary>
        public DownloadFileInfo GetDownloadFileInfoFromPurchasePlan223(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromPurchasePlan223", new object[] { docId });
        }

        /// <summary>
        /// Pairs with GetFilePartFromRegistrationRequest for the same document id.
        /// </summary>
        public DownloadFileInfo GetDownloadFileInfoFromRegistrationRequest(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromRegistrationRequest", new object[] { docId });
        }

        /// <summary>
        /// Document id then part number; one byte array per call.
        /// </summary>
        public byte[] GetFilePartFromListGWS(int docId, int part)
        {
            return (byte[])CallMethod("GetFilePartFromListGWS", new object[] { docId, part });
        }

        /// <summary>
        /// Document id then part number; one byte array per call.
        /// </summary>
        public byte[] GetFilePartFromPurchasePlan223(int docId, int part)
        {
            return (byte[])CallMethod("GetFilePartFromPurchasePlan223", new object[] { docId, part });
        }

        /// <summary>
        /// Document id then part number; one byte array per call.
        /// </summary>
        public byte[] GetFilePartFromRegistrationRequest(int docId, int part)
        {
            return (byte[])CallMethod("GetFilePartFromRegistrationRequest", new object[] { docId, part });
        }

        /// <summary>
        /// String result for one document id.
        /// </summary>
        public string GetExtensionAccDocFile(int docId)
        {
            return (string)CallMethod("GetExtensionAccDocFile", new object[] { docId });
        }

        /// <summary>
        /// Name-only call; the result must be an OosTypeBudget array.
        /// </summary>
        public OosTypeBudget[] GetOosTypeBudgets()
        {
            return (OosTypeBudget[])CallMethod("GetOosTypeBudgets");
        }

        /// <summary>
        /// Name-only call; the result must be a PlacingWay array.
        /// </summary>
        public PlacingWay[] GetPlacingWays()
        {
            return (PlacingWay[])CallMethod("GetPlacingWays");
        }

        /// <summary>
        /// The cast needs exactly a List&lt;PlacementFeature&gt;, not an array.
        /// </summary>
        public List<PlacementFeature> GetPlacementFeatures()
        {
            return (List<PlacementFeature>)CallMethod("GetPlacementFeatures");
        }

        /// <summary>
        /// Table name then id; an OrderRejectionHistory result.
        /// </summary>
        public OrderRejectionHistory GetOrderRejectionHistory(string tableName, int id)
        {
            return (OrderRejectionHistory)CallMethod("GetOrderRejectionHistory", new object[] { tableName, id });
        }

        /// <summary>
        /// Table name then id; a WebJournalHistory result.
        /// </summary>
        public WebJournalHistory GetWebDocJournalAllHistoryOrderApprovals(string tableName, int id)
        {
            return (WebJournalHistory)CallMethod("GetWebDocJournalAllHistoryOrderApprovals", new object[] { tableName, id });
        }

        /// <summary>
        /// Same arguments and result type as the call above under a different name.
        /// </summary>
        public WebJournalHistory GetWebDocJournalRootTableAndMessageId(string tableName, int id)
        {
            return (WebJournalHistory)CallMethod("GetWebDocJournalRootTableAndMessageId", new object[] { tableName, id });
        }

        /// <summary>
        /// Name-only call returning a string.
        /// </summary>
        public string GetPreviousOrderContactPersonName()
        {
            return (string)CallMethod("GetPreviousOrderContactPersonName");
        }

        /// <summary>
        /// The result type is written with its full namespace.
        /// </summary>
        public Velvotra.Messages.Entities.UITableSettings.RegisterDataClass[] GetRegistersData()
        {
            return (Velvotra.Messages.Entities.UITableSettings.RegisterDataClass[])CallMethod("GetRegistersData");
        }

        /// <summary>
        /// Name-only call; the result must be a CompetitionGroup array.
        /// </summary>
        public CompetitionGroup[] GetCompetitionGroupName()
        {
            return (CompetitionGroup[])CallMethod("GetCompetitionGroupName");
        }

        /// <summary>
        /// Competition id then mode; nothing returned.
        /// </summary>
        public void OfferMarkItog(int compId, int mode)
        {
            CallMethod("OfferMarkItog", new object[] { compId, mode });
        }

        /// <summary>
        /// Cast to bool?, so a null result is returned as null rather than throwing.
        /// </summary>
        public bool? SaveCompetitionGroupCatalog(CrossCompGroupCatalog[] messages)
        {
            return (bool?)CallMethod("SaveCompetitionGroupCatalog", new object[] { messages });
        }

        /// <summary>
        /// The users array is one element.
        /// </summary>
        public void SaveContractServiceForCustomer(ContractServiceUser[] users)
        {
            CallMethod("SaveContractServiceForCustomer", new object[] { users });
        }

        /// <summary>
        /// Three elements: recipient, period id, comment.
        /// </summary>
        public List<ErrorMessage> SetPlanAsRejectedByFinanceControl(int recipient, int planPeriodsId, string comment)
        {
            return (List<ErrorMessage>)CallMethod("SetPlanAsRejectedByFinanceControl", new object[] { recipient, planPeriodsId, comment });
        }

        /// <summary>
        /// The array goes in as one element; the bool result is unboxed, so null throws.
        /// </summary>
        public bool UpdateExplanationRequests(ExplanationRequestMessage[] messages)
        {
            return (bool)CallMethod("UpdateExplanationRequests", new object[] { messages });
        }

        /// <summary>
        /// The reason object is sent whole.
        /// </summary>
        public void UpdateRejectReason(Velvotra.Messages.Votings.RejectReason reason)
        {
            CallMethod("UpdateRejectReason", new object[] { reason });
        }

        /// <summary>
        /// Six arguments in declaration order, the nullable agency id second.
        /// </summary>
        public void SetCompetitionInfo(int competitionId, int? authorizedAgencyId, DataSet data, DataSet lotsData, DataSet verificationData, DataSet risks)
        {
            CallMethod("SetCompetitionInfo", new object[] { competitionId, authorizedAgencyId, data, lotsData, verificationData, risks });
        }

        /// <summary>
        /// One row id in; an AttachedDocument array out.
        /// </summary>
        public AttachedDocument[] ListGWSRowDocumentFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod("ListGWSRowDocumentFetch", new object[] { rowId });
        }

        /// <summary>
        /// Same result type as ListGWSRowDocumentFetch.
        /// </summary>
        public AttachedDocument[] RegistrationRequestDocumentFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod("RegistrationRequestDocumentFetch", new object[] { rowId });
        }

        /// <summary>
        /// Name-only call; the result must be an AttachedDocumentType array.
        /// </summary>
        public AttachedDocumentType[] DummyDocumentTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod("DummyDocumentTypeFetch");
        }

        /// <summary>
        /// Name-only call with the same result type.
        /// </summary>
        public AttachedDocumentType[] PurchasePlan223DocumentTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod("PurchasePlan223DocumentTypeFetch");
        }

        /// <summary>
        /// Name-only call with the same result type.
        /// </summary>
        public AttachedDocumentType[] RegistrationRequestDocumentTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod("RegistrationRequestDocumentTypeFetch");
        }

        /// <summary>
        /// One row id in; an AttachedDocumentSign array out.
        /// </summary>
        public AttachedDocumentSign[] PurchasePlan223RowDocumentSignFetch(int rowId)
        {
            return (AttachedDocumentSign[])CallMethod("PurchasePlan223RowDocumentSignFetch", new object[] { rowId });
        }

        /// <summary>
        /// The document array is one element; an ErrorMessage array comes back.
        /// </summary>
        public ErrorMessage[] PurchasePlan223DocumentSignDetach(AttachedDocument[] docs)
        {
            return (ErrorMessage[])CallMethod("PurchasePlan223DocumentSignDetach", new object[] { docs });
        }

        /// <summary>
        /// The dictionary, keyed by document with Guid values, goes in as one element.
        /// </summary>
        public ErrorMessage[] TempFilesListGWSDocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            return (ErrorMessage[])CallMethod("TempFilesListGWSDocumentSave", new object[] { docs });
        }

        /// <summary>
        /// Same argument shape as TempFilesListGWSDocumentSave.
        /// </summary>
        public ErrorMessage[] TempFilesPurchasePlan223DocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            return (ErrorMessage[])CallMethod("TempFilesPurchasePlan223DocumentSave", new object[] { docs });
        }

        /// <summary>
        /// Same argument shape as TempFilesListGWSDocumentSave.
        /// </summary>
        public ErrorMessage[] TempFilesRegistrationRequestDocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            return (ErrorMessage[])CallMethod("TempFilesRegistrationRequestDocumentSave", new object[] { docs });
        }

        /// <summary>
        /// Keyed by AttachedDocumentSign instead of AttachedDocument.
        /// </summary>
        public ErrorMessage[] TempFilesPurchasePlan223DocumentSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns)
        {
            return (ErrorMessage[])CallMethod("TempFilesPurchasePlan223DocumentSignSave", new object[] { docSigns });
        }

        /// <summary>
        /// Session id in; a VoitingResultExtensionData or null out.
        /// </summary>
        public VoitingResultExtensionData GetVoitingResultData(int sessionId)
        {
            return (VoitingResultExtensionData)CallMethod("GetVoitingResultData", new object[] { sessionId });
        }

        /// <summary>
        /// Unlike most agency parameters here, authorizedAgencyId is a plain int, so it is never
        /// sent as null.
        /// </summary>
        public DataSet GetOrdersRegistrationData(int[] ordersId, int authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetOrdersRegistrationData", new object[] { ordersId, authorizedAgencyId });
        }

        /// <summary>
        /// One id in, DataSet out.
        /// </summary>
        public DataSet LoadComissionCustomerMembersInfo(int comissionMembersId)
        {
            return (DataSet)CallMethod("LoadComissionCustomerMembersInfo", new object[] { comissionMembersId });
        }

        /// <summary>
        /// Changes then members id.
        /// </summary>
        public DataSet SaveComissionCustomerMembersInfo(DataSet changes, int comissionMembersId)
        {
            return (DataSet)CallMethod("SaveComissionCustomerMembersInfo", new object[] { changes, comissionMembersId });
        }

        /// <summary>
        /// Returns CallMethod's result uncast, so callers get a plain object and must cast it
        /// themselves.
        /// </summary>
        public object SendMailMessage(string mailbox, string[] receivers, string message)
        {
            return CallMethod("SendMailMessage", new object[] { mailbox, receivers, message });
        }
    }
}
