/*
 * Forwards each client operation to a remote service through the inherited CallMethod and hands
 * back its result. Every method passes a fixed operation name string, then its own arguments in
 * the order written. It casts the returned object to the declared type, and void methods ignore
 * any returned value. No method here reads or writes fields, so each call stands alone and any
 * sequencing comes from the caller. A null result stays null for reference and int? returns, but
 * throws NullReferenceException when cast to bool, and a result of another type throws
 * InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;
using Velvotra.Cryptography;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.Contracts.WPF;
using Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure;
using Velvotra.Transport.Client;
using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        /// <summary>
        /// The result of CallMethod is dropped, so this method gives the caller no success value;
        /// the query object goes out as the single argument.
        /// </summary>
        public void PublicCover(QuotationQuery querry)
        {
            CallMethod("PublicCover", querry);
        }

        /// <summary>
        /// Arguments go out in the order INN, name, address, so reordering them here changes what
        /// the remote operation receives. A null result becomes a null array, not an empty one.
        /// </summary>
        public QuotationCoverCandidateData[] SelectCandidatesList(string iNN, string name, string adress)
        {
            return (QuotationCoverCandidateData[])CallMethod("SelectCandidatesList", iNN, name, adress);
        }

        public QuotationCoverCandidateData AddCandidate(string iNN, string name, string adress)
        {
            // Takes the same three strings in the same order as SelectCandidatesList but casts the
            // result to a single candidate record, not an array.
            return (QuotationCoverCandidateData)CallMethod("AddCandidate", iNN, name, adress);
        }

        public void SaveQuotationQueryCover(QuotationCoverData cover)
        {
            CallMethod("SaveQuotationQueryCover", cover);
        }

        /// <summary>
        /// All eleven arguments are always sent in declaration order. Both date ranges travel even
        /// when their search flag is false: with biddingEndDateSearch false, startBiddingEndDate
        /// and endBiddingEndDate are still passed. A null authorizedAgencyId is sent as a null
        /// argument.
        /// </summary>
        public QuotationQueryData GetQuotationQueryRegisterData(DateTime startBiddingEndDate, DateTime endBiddingEndDate, DateTime startOfferConsideringDate, DateTime endOfferConsideringDate, bool biddingEndDateSearch, bool offerConsideringDateSearch, int candidateId, string coverRegNumber, string compCode, string compTypes, int? authorizedAgencyId)
        {
            return (QuotationQueryData)CallMethod("GetQuotationQueryRegisterData", startBiddingEndDate, endBiddingEndDate, startOfferConsideringDate, endOfferConsideringDate, biddingEndDateSearch, offerConsideringDateSearch, candidateId, coverRegNumber, compCode, compTypes, authorizedAgencyId);
        }

        /// <summary>
        /// A null agencyId is forwarded as null rather than being dropped from the argument list.
        /// </summary>
        public QuotationQueryCompetitionInfo[] GetCompCodesForQuotationQueryRegister(int? agencyId)
        {
            return (QuotationQueryCompetitionInfo[])CallMethod("GetCompCodesForQuotationQueryRegister", agencyId);
        }

        /// <summary>
        /// The whole array goes out as one argument followed by posId; AddSubstantiations below
        /// uses the same order.
        /// </summary>
        public void DeleteSubstantiations(SubstantiationSourceMessage[] substantiationSourceMessage, int posId)
        {
            CallMethod("DeleteSubstantiations", substantiationSourceMessage, posId);
        }
        public void AddSubstantiations(SubstantiationSourceMessage[] substantiationSourceMessage,int posId)
        {
            CallMethod("AddSubstantiations", substantiationSourceMessage, posId);
        }
        /// <summary>
        /// Unlike the delete and add calls, this one sends no posId, only the array.
        /// </summary>
        public void UpdateSubstantiations(SubstantiationSourceMessage[] substantiationSourceMessage)
        {
            CallMethod("UpdateSubstantiations", substantiationSourceMessage);
        }
        /// <summary>
        /// Returns whatever string array the remote operation produces for the batch of queries; a
        /// null result stays null.
        /// </summary>
        public string[] CheckRegNumberForDuplicate(QuotationQuery[] quotationQuery)
        {
            return (string[])CallMethod("CheckRegNumberForDuplicate", quotationQuery);
                
        }

        /// <summary>
        /// The result is cast to QuotationQuery[], the same element type as the argument array.
        /// </summary>
        public QuotationQuery[] CheckCandidateExists(QuotationQuery[] quotationQuery)
        {
            return (QuotationQuery[]) CallMethod("CheckCandidateExists", quotationQuery);
        }

        /// <summary>
        /// The value returned is the object the remote operation sends back, cast to
        /// QuotationQueryData; it is a separate return value from the data argument.
        /// </summary>
        public QuotationQueryData SaveQuotationQueryRegisterData(QuotationQueryData data)
        {
            return (QuotationQueryData)CallMethod("SaveQuotationQueryRegisterData", data);
        }

        /// <summary>
        /// The operation name string must stay exactly as written, because it is sent as is;
        /// renaming the C# method does not change it.
        /// </summary>
        public void SentQuotationQueryDataToPerformer(QuotationQueryData quotationQueryList)
        {
            CallMethod("SentQuotationQueryDataToPerformer", quotationQueryList);
        }
        
        /// <summary>
        /// The whole file body goes out in one byte array, together with the extension and query
        /// id, and a string comes back.
        /// </summary>
        public string UploadQuotationQueryDocument(byte[] fileBody, string extension, int queryId)
        {
            return (string)CallMethod("UploadQuotationQueryDocument", fileBody, extension, queryId);
        }

        /// <summary>
        /// The document body comes back as one complete byte array for the given id.
        /// </summary>
        public byte[] FetchQuotationQueryDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchQuotationQueryDocFileBody", documentId);
        }

        /// <summary>
        /// Both bounds are passed through unchanged as strings; no parsing or validation happens
        /// here.
        /// </summary>
        public string GetLastCoverRegNumber(string begin, string end)
        {
            return (string)CallMethod("GetLastCoverRegNumber", begin, end);
        }


        /// <summary>
        /// The group and user lookups below use two different operation names, so the remote side
        /// receives a distinct name for each.
        /// </summary>
        public PerformerRelation[] GetPerformersOfGroup(UserGroup group)
        {
            return (PerformerRelation[])CallMethod("GetPerformersOfGroup", group);
        }

        public PerformerRelation[] GetPerformersOfUser(User user)
        {
            return (PerformerRelation[])CallMethod("GetPerformersOfUser", user);
        }

        /// <summary>
        /// The relations array is sent as one argument, and the operation name is spelled exactly
        /// as the remote side expects it.
        /// </summary>
        public void SaveUserPerfomersChangedRelations(PerformerRelation[] relations)
        {
            CallMethod("SaveUserPerfomersChangedRelations", relations);
        }

        /// <summary>
        /// Sends no arguments; the result is cast to UserPerfomers.
        /// </summary>
        public UserPerfomers GetUserPerfomers()
        {
            return (UserPerfomers)CallMethod("GetUserPerfomers");
        }

        /// <summary>
        /// ToArray copies the list into a new array at call time, so later edits to the list do not
        /// affect what was sent. A null list throws NullReferenceException before CallMethod is
        /// reached.
        /// </summary>
        public void SaveUserPerfomers(List<CrossUserPerfomer> userPerfomers)
        {
            CallMethod("SaveUserPerfomers", userPerfomers.ToArray());
        }

        /// <summary>
        /// Cast to bool unboxes the result, so a null from CallMethod throws here instead of
        /// yielding false.
        /// </summary>
        public bool CheckContractSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckContractSignatureValidation", signId);
        }

        /// <summary>
        /// The three byte arrays are sent in the order raw data, report body, signature message;
        /// swapping two of them would still compile because they share a type.
        /// </summary>
        public bool AddContractSign(int contractId, byte[] rawData, byte[] reportBody, byte[] signatureMessage)
        {
            return (bool)CallMethod("AddContractSign", contractId, rawData, reportBody, signatureMessage);
        }

        /// <summary>
        /// Removes by contract id and takes a comment, like DeleteAllContractSign below; the two
        /// differ only in the operation name sent.
        /// </summary>
        public bool DeleteContractSign(int contractId, string comment)
        {
            return (bool)CallMethod("DeleteContractSign", contractId, comment);
        }

        public bool DeleteAllContractSign(int contractId, string comment)
        {
            return (bool) CallMethod("DeleteAllContractSign", contractId, comment);
        }

        /// <summary>
        /// The list is keyed by contract id, while GetSignedContractData and
        /// CheckContractSignatureValidation take a sign id, so an id from this list is what those
        /// calls expect.
        /// </summary>
        public SignDataClass[] GetContractSignsList(int contractId)
        {
            return (SignDataClass[])CallMethod("GetContractSignsList", contractId);
        }

        public byte[] GetSignedContractData(int signId)
        {
            return (byte[])CallMethod("GetSignedContractData", signId);
        }

        /// <summary>
        /// Passes a one-element object array whose only element is null, not an empty argument
        /// list. The remote operation therefore gets the same argument count as the one-argument
        /// overload called with null.
        /// </summary>
        public System.Data.DataTable GetQualifiers()
        {
            return (System.Data.DataTable)CallMethod("GetQualifiers", new object[1]);
        }

        /// <summary>
        /// This overload and the two others all send the name "GetQualifiers"; they differ only in
        /// how many arguments follow it, here two.
        /// </summary>
        public System.Data.DataTable GetQualifiers(int? agency, int? customer)
        {
            return (System.Data.DataTable)CallMethod("GetQualifiers", agency, customer);
        }

        public System.Data.DataTable GetQualifiers(int? Agency)
        {
            return (System.Data.DataTable)CallMethod("GetQualifiers", Agency);
        }
        
        /// <summary>
        /// A null Agency is forwarded as a null argument.
        /// </summary>
        public ContractInfo GetContractInfo(int? Agency)
        {
            return (ContractInfo)CallMethod("GetContractInfo", Agency);
        }

        /// <summary>
        /// The result is a string; this method does not interpret it.
        /// </summary>
        public string CheckContractForDuplication(Contract contract)
        {
            return (string)CallMethod("CheckContractForDuplication", contract);
        }

        /// <summary>
        /// This overload and the next both send "SaveContractData" and differ only in argument
        /// type. Here the result is cast to int?, so a null result comes back as null; the
        /// ContractDataClass overload casts to bool, where null would throw.
        /// </summary>
        public int? SaveContractData(ContractData data)
        {
            return (int?)CallMethod("SaveContractData", data);
        }

        public bool SaveContractData(ContractDataClass data)
        {
            return (bool)CallMethod("SaveContractData", data);
        }

        /// <summary>
        /// Nothing is returned; the id and reason string go out in that order.
        /// </summary>
        public void SetModificationsToContractProcedure(int contractProcedureId, string modificationReason)
        {
            CallMethod("SetModificationsToContractProcedure", contractProcedureId, modificationReason);
        }

        /// <summary>
        /// The whole procedures list goes out as one argument, and the bool result is unboxed, so a
        /// null result throws.
        /// </summary>
        public bool SaveContractProceduresData(ContractProceduresListDataClass contractProceduresesList)
        {
            return (bool)CallMethod("SaveContractProceduresData", contractProceduresesList);
        }

        public bool ChangeContractProcedureStatus(int contractsProcedureId)
        {
            return (bool)CallMethod("ChangeContractProcedureStatus", contractsProcedureId);
        }

        /// <summary>
        /// This and several other parameterless getters below share ContractAdditionalDataClass as
        /// their result type; only the operation name tells them apart.
        /// </summary>
        public ContractAdditionalDataClass GetContractAdditionalData()
        {
           return (ContractAdditionalDataClass)CallMethod("GetContractAdditionalData");
        }

        public ContractAdditionalDataClass GetContractBudgetData()
        {
            return (ContractAdditionalDataClass)CallMethod("GetContractBudgetData");
        }

        public ContractAdditionalDataClass GetContractOKTMOData()
        {
            return (ContractAdditionalDataClass)CallMethod("GetContractOKTMOData");
        }

        /// <summary>
        /// The int-keyed overload returns ContractDataClass, while the Contract-keyed overload
        /// further down returns ContractData under the same operation name.
        /// </summary>
        public ContractDataClass GetContractData(int contractId)
        {
            return (ContractDataClass)CallMethod("GetContractData", contractId);
        }

        public ContractProceduresListDataClass GetContractProcedureList(int contractId)
        {
            return (ContractProceduresListDataClass)CallMethod("GetContractProcedureList", contractId);
        }

        /// <summary>
        /// Two ids go out in the order procedure id, execution id; both are plain ints, so swapping
        /// them would still compile.
        /// </summary>
        public ContractProcedureDocumentsDataClass GetContractProcedureDocumentsData(int contractProcedureId, int contractExecutionId)
        {
            return (ContractProcedureDocumentsDataClass)CallMethod("GetContractProcedureDocumentsData", contractProcedureId, contractExecutionId);
        }

        public ContractDocumentsDataClass GetContractDocumentsData(int contractId)
        {
            return (ContractDocumentsDataClass)CallMethod("GetContractDocumentsData", contractId);
        }

        public ContractAdditionalDataClass GetContractProcedureDocumentsAdditionalData()
        {
            return (ContractAdditionalDataClass)CallMethod("GetContractProcedureDocumentsAdditionalData");
        }

        public ContractAdditionalDataClass GetContractDocumentsAdditionalData()
        {
            return (ContractAdditionalDataClass)CallMethod("GetContractDocumentsAdditionalData");
        }
       
        public ContractAdditionalDataClass GetContractProcedureAdditionalData()
        {
            return (ContractAdditionalDataClass)CallMethod("GetContractProcedureAdditionalData");
        }

        public ContractData GetContractData(Contract contract)
        {
            return (ContractData)CallMethod("GetContractData", contract);
        }

        /// <summary>
        /// A null agency is forwarded as null alongside the contract id.
        /// </summary>
        public ContractFullPackage GetContractDataWithInfo(int contractId, int? agency)
        {
            return (ContractFullPackage)CallMethod("GetContractDataWithInfo", contractId, agency);
        }

        public Preference[] GetPreferencesCatalog()
        {
            return (Preference[])CallMethod("GetPreferencesCatalog");
        }

        /// <summary>
        /// Obsolete makes the compiler warn at every call site; the call itself still goes out
        /// unchanged.
        /// </summary>
        [Obsolete]
        public Preference[] FetchPreferences()
        {
            return (Preference[])CallMethod("FetchPreferences");
        }

        /// <summary>
        /// Marked Obsolete like FetchPreferences, and its result is likewise cast to Preference[].
        /// </summary>
        [Obsolete]
        public Preference[] FetchConstraint()
        {
            return (Preference[])CallMethod("FetchConstraint");
        }

        public Lot[] GetLotsInfo(int competitionId)
        {
            return (Lot[])CallMethod("GetLotsInfo", competitionId);
        }

        /// <summary>
        /// The int? cast lets a null result pass through as null instead of throwing, so callers
        /// must check HasValue before using the id.
        /// </summary>
        public int? CreateContractFromCompetition(int compId, int lotId)
        {
            return (int?)CallMethod("CreateContractFromCompetition", compId, lotId);
        }

        public MyItems[] GetContractStatuses()
        {
            return (MyItems[])CallMethod("GetContractStatuses");
        }

        /// <summary>
        /// The new status is sent as a string; no check against GetContractStatuses happens here.
        /// </summary>
        public void ChangeContractStatus(int contractId, string newStatus)
        {
            CallMethod("ChangeContractStatus", contractId, newStatus);
        }

        public ContractDocument[] GetContractDocuments(int contractId)
        {
            return (ContractDocument[])CallMethod("GetContractDocuments", contractId);
        }

        public byte[] FetchContractProcedureDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchContractProcedureDocFileBody", documentId);
        }

        public byte[] FetchContractDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchContractDocFileBody", documentId);
        }

        /// <summary>
        /// Sends the file body, extension and contract id, in the same layout as
        /// UploadQuotationQueryDocument, and returns the string result.
        /// </summary>
        public string UploadContractDocument(byte[] fileBody, string extension, int contractId)
        {
            return (string)CallMethod("UploadContractDocument", fileBody, extension, contractId);
        }

        /// <summary>
        /// Two overloads share the name "SaveContractDocuments": this one returns the document
        /// array cast from the result, the next returns bool.
        /// </summary>
        public ContractDocument[] SaveContractDocuments(ContractDocument[] documents)
        {
            return (ContractDocument[])CallMethod("SaveContractDocuments", documents);
        }

        public bool SaveContractDocuments(ContractDocumentsDataClass _contractDocumentsData)
        {
            return (bool)CallMethod("SaveContractDocuments", _contractDocumentsData);
        }

        public bool SaveContractProcedureDocuments(ContractProcedureDocumentsDataClass contractProcedureDocuments)
        {
            return (bool)CallMethod("SaveContractProcedureDocuments", contractProcedureDocuments);
        }

        /// <summary>
        /// The registry number string is forwarded unchanged.
        /// </summary>
        public Contract[] GetContractsChanges(string reestrNumber)
        {
            return (Contract[])CallMethod("GetContractsChanges", reestrNumber);
        }

        #region ДОГОВОРА

        public DogovorStatus[] GetDogovorStatuses()
        {
            return (DogovorStatus[])CallMethod("GetDogovorStatuses");
        }

        /// <summary>
        /// The filters object goes out as the single argument; the result is cast to
        /// DogovorListData.
        /// </summary>
        public DogovorListData GetDogovorListData(DogovorListFilters filters)
        {
            return (DogovorListData)CallMethod("GetDogovorListData", filters);
        }

        public CandidateToDogovor[] GetCandidateForPublicDogovor(int id)
        {
            return (CandidateToDogovor[])CallMethod("GetCandidateForPublicDogovor", id);
        }

        public byte[] FetchOfferDogovorDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchOfferDogovorDocFileBody", documentId);
        }

        /// <summary>
        /// dogovorId defaults to null, and that null is still sent, so the remote operation
        /// receives two arguments even when a caller passes only agency.
        /// </summary>
        public DogovorInfo GetDogovorInfo(int? agency, int? dogovorId = null)
        {
            return (DogovorInfo)CallMethod("GetDogovorInfo", agency, dogovorId);
        }

        /// <summary>
        /// The three arguments go out in the order data, dogovor, updateMethod; the string is
        /// forwarded unchanged.
        /// </summary>
        public SaveDogovorMessage SaveDogovorData(DogovorData data, Dogovor dogovor, string updateMethod)
        {
           return (SaveDogovorMessage) CallMethod("SaveDogovorData", data, dogovor, updateMethod);
        }

        public DogovorData GetDogovorData(int? dogovorId)
        {
            return (DogovorData)CallMethod("GetDogovorData", dogovorId);
        }

        /// <summary>
        /// The result is cast to DogovorPos[] for the given competition id.
        /// </summary>
        public DogovorPos[] GetZMOCompetitionPos(int compId)
        {
           return  (DogovorPos[])CallMethod("GetZMOCompetitionPos", compId);   
        }

        /// <summary>
        /// comment defaults to null and is always sent as the third argument, whether or not the
        /// caller supplies it.
        /// </summary>
        public void ChangeDogovorStatus(int dogovorId, string newStatus, string comment = null)
        {
            CallMethod("ChangeDogovorStatus", dogovorId, newStatus, comment);
        }

        /// <summary>
        /// The cast needs the result to be a List&lt;ErrorMessage&gt; exactly; an ErrorMessage[] or
        /// another collection type would throw InvalidCastException.
        /// </summary>
        public List<ErrorMessage> CheckDogovor(int dogovorId, string newStatus, bool isStatusChanged)
        {
            return (List<ErrorMessage>) CallMethod("CheckDogovor", dogovorId, newStatus, isStatusChanged);
        }

        public PlanningDogovor[] GetFreePlanningPositionsForDogovor()
        {
            return (PlanningDogovor[])CallMethod("GetFreePlanningPositionsForDogovor");
        }

        /// <summary>
        /// Returns the created Dogovor object, while CreateDogovorFromPlan below returns only an
        /// int? id and takes a root id instead.
        /// </summary>
        public Dogovor CreateDogovorFromPlanAndReturn(int planId)
        {
            return (Dogovor)CallMethod("CreateDogovorFromPlanAndReturn", planId);
        }

        public int? CreateDogovorFromPlan(int planRootId)
        {
            return (int?)CallMethod("CreateDogovorFromPlan", planRootId);
        }

        /// <summary>
        /// Five arguments go out in declaration order; the three nullable ints are sent as null
        /// when unset.
        /// </summary>
        public DogovorData CreateDogovorFromQualifier(int recipient, string qualifierCode, int? competitionTypeSub, int? minYear, int? maxYear)
        {
            return (DogovorData)CallMethod("CreateDogovorFromQualifier", recipient, qualifierCode, competitionTypeSub, minYear, maxYear);
        }

        /// <summary>
        /// The int? result passes a null through as null instead of throwing.
        /// </summary>
        public int? CopyDogovor(int dogovorId)
        {
            return (int?)CallMethod("CopyDogovor", dogovorId);
        }


        #region ДОКУМЕНТЫ ДОГОВОРА

        public DogovorDocument[] GetDogovorDocuments(int dogovorId)
        {
            return (DogovorDocument[])CallMethod("GetDogovorDocuments", dogovorId);
        }

        public DogovorDocumentData GetDogovorDocumentData(int dogovorId)
        {
            return (DogovorDocumentData)CallMethod("GetDogovorDocumentData", dogovorId);
        }

        /// <summary>
        /// Several document ids go out in one int array together with a single new status, so one
        /// call covers the whole set.
        /// </summary>
        public void ChangeDogovorDocumentStatus(int[] documentId, string newStatusId)
        {
            CallMethod("ChangeDogovorDocumentStatus", documentId, newStatusId);
        }

        /// <summary>
        /// Returns a string array for the ids and target status.
        /// </summary>
        public string[] CheckDogovorDocumentsBeforeStatusChange(int[] ids, string newStatusId)
        {
            return (string[])CallMethod("CheckDogovorDocumentsBeforeStatusChange", ids, newStatusId);
        }

        public string[] CheckDogovorDocumentsBeforeSign(int[] ids)
        {
            return (string[])CallMethod("CheckDogovorDocumentsBeforeSign", ids);
        }

        /// <summary>
        /// Sends the document id and certificate serial; the string result is returned without
        /// interpretation.
        /// </summary>
        public string CanSignDogovorDocument(int documentId, string certificateSerial)
        {
            return (string)CallMethod("CanSignDogovorDocument", documentId, certificateSerial);
        }

        /// <summary>
        /// Two byte arrays go out in the order certificate data, sign; AddDogovorSign further down
        /// adds a data array between them.
        /// </summary>
        public string AddDogovorDocumentSign(int documentId, byte[] certData, byte[] sign)
        {
            return (string)CallMethod("AddDogovorDocumentSign", documentId, certData, sign);
        }

        public SignDataClass[] GetDogovorDocumentSignsList(int documentId)
        {
            return (SignDataClass[])CallMethod("GetDogovorDocumentSignsList", documentId);
        }

        public byte[] GetSignedDogovorDocumentData(int signId)
        {
            return (byte[])CallMethod("GetSignedDogovorDocumentData", signId);
        }

        public bool CheckDogovorDocumentSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckDogovorDocumentSignatureValidation", signId);
        }

        public bool DetachDogovorDocumentSign(int documentId)
        {
            return (bool)CallMethod("DetachDogovorDocumentSign", documentId);
        }

        public byte[] FetchDogovorDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchDogovorDocFileBody", documentId);
        }

        /// <summary>
        /// Returns the file info for a document, and GetDogovorDocumentFilePart below fetches one
        /// part at a time by number. The part number is passed through without range checks here.
        /// </summary>
        public DownloadFileInfo GetDogovorDocumentFileInfo(int documentId)
        {
            return (DownloadFileInfo)CallMethod("GetDogovorDocumentFileInfo", documentId);
        }

        public Byte[] GetDogovorDocumentFilePart(int docId, int partNumber)
        {
            return (Byte[])CallMethod("GetDogovorDocumentFilePart", docId, partNumber);
        }

        public string UploadDogovorDocument(byte[] fileBody, string extension, int dogovorId)
        {
            return (string)CallMethod("UploadDogovorDocument", fileBody, extension, dogovorId);
        }

        /// <summary>
        /// The batch save returns an array and the single save below returns one document; each
        /// casts to its own type.
        /// </summary>
        public DogovorDocument[] SaveDogovorDocuments(DogovorDocument[] documents)
        {
            return (DogovorDocument[])CallMethod("SaveDogovorDocuments", documents);
        }

        public DogovorDocument SaveDogovorDocument(DogovorDocument document)
        {
            return (DogovorDocument)CallMethod("SaveDogovorDocument", document);
        }

        public void DeleteDogovorDocument(DogovorDocument document)
        {
            CallMethod("DeleteDogovorDocument", document);
        }

        /// <summary>
        /// The document object itself, not its id, is sent as the argument, and the bool result is
        /// unboxed, so a null result throws.
        /// </summary>
        public bool CheckIfCandidateSignedDogovorDocument(DogovorDocument document)
        {
            return (bool)CallMethod("CheckIfCandidateSignedDogovorDocument", document);
        }

        public void SetActualDogovorDocument(DogovorDocument document)
        {
            CallMethod("SetActualDogovorDocument", document);
        }
#endregion

        /// <summary>
        /// The list is fetched by dogovor id, while GetSignedDogovorData and
        /// CheckDogovorSignatureValidation take a sign id.
        /// </summary>
        public SignDataClass[] GetDogovorSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetDogovorSignsList",id);

        }

        public byte[] GetSignedDogovorData(int signId)
        {
            return (byte[])CallMethod("GetSignedDogovorData", signId);
        }

        public bool CheckDogovorSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckDogovorSignatureValidation", signId);
        }

        public bool DetachDogovorSign(int id)
        {
            return (bool)CallMethod("DetachDogovorSign", id);
        }

        /// <summary>
        /// Same argument as DetachDogovorSign; only the operation name sent differs.
        /// </summary>
        public bool DetachALLDogovorSigns(int id)
        {
            return (bool)CallMethod("DetachALLDogovorSigns", id);
        }

        /// <summary>
        /// Like CheckDogovor, the result must be a List&lt;ErrorMessage&gt; or the cast throws.
        /// </summary>
        public List<ErrorMessage> CheckDogovorBeforeSign(int id)
        {
            return (List<ErrorMessage>)CallMethod("CheckDogovorBeforeSign", id);
        }

        /// <summary>
        /// The byte arrays go out in the order certificate data, data, sign; all three are byte[],
        /// so a wrong order would still compile.
        /// </summary>
        public string AddDogovorSign(int id, byte[] certData, byte[] data, byte[] sign)
        {
            return (string)CallMethod("AddDogovorSign", id, certData, data, sign);
        }

        public DogovorError[] GetDogovorErrors(int dogovorId)
        {
            return (DogovorError[]) CallMethod("GetDogovorErrors", dogovorId);
        }

        /// <summary>
        /// Import returns bytes for a customer id, and the confirm call below sends back a
        /// structured Root.
        /// </summary>
        public byte[] ImportDogovors(int custId)
        {
            return (byte[])CallMethod("ImportDogovors", custId);
        }

        public void ImportDogovorsConfirmMessage(ImportContractsConfirmMessage.Root root)
        {
            CallMethod("ImportDogovorsConfirmMessage", root);
        }

        public Qualifier[] GetQualifiersByPlan(int planId)
        {
            return (Qualifier[])CallMethod("GetQualifiersByPlan", planId);
        }

        /// <summary>
        /// The export pair runs the other way from the import pair: here the Root goes out first
        /// and the confirm call returns bytes.
        /// </summary>
        public void ExportPerformanceContracts(ExportPerformanceContracts.Root root)
        {
            CallMethod("ExportPerformanceContracts", root);
        }

        public byte[] ExportPerformanceContractsConfirmMessage()
        {
            return (byte[])CallMethod("ExportPerformanceContractsConfirmMessage");
        }

        #endregion
        /// <summary>
        /// Sends only the lot id, and no result is returned.
        /// </summary>
        public void CopyCriteriasInCurrentCompetition(int lotId)
        {
            CallMethod("CopyCriteriasInCurrentCompetition", lotId);
        }


        #region Tender - Plan

        /// <summary>
        /// A null authorizedId is forwarded as null, and the result is cast to DataSet.
        /// </summary>
        public DataSet GetTenderPlan(int? authorizedId)
        {
            return (DataSet)CallMethod("GetTenderPlan", authorizedId);
        }

        /// <summary>
        /// Like ChangeDogovorDocumentStatus, one call applies a single status string to an array of
        /// ids.
        /// </summary>
        public void ChangeTenderPlanStatus(int[] ids, string newStatus)
        {
            CallMethod("ChangeTenderPlanStatus", ids, newStatus);
        }

        public WebJournalHistory GetTenderPlanHistory(int id)
        {
            return (WebJournalHistory)CallMethod("GetTenderPlanHistory", id);
        }

        #endregion

        #region OOSNotification

       

        /// <summary>
        /// The registry numbers go out as one string array followed by the nullable parent id.
        /// </summary>
        public string SendRobotPlan_PosFromOOSCommand(string[] reestrNumbers, int? parentId)
        {
            return (string)CallMethod("SendRobotPlan_PosFromOOSCommand", reestrNumbers, parentId);
        }



        public System.Data.DataTable GetOosrobotCommandParametrs(string commandName)
        {
            return (System.Data.DataTable)CallMethod("GetOosrobotCommandParametrs", commandName);
        }

        /// <summary>
        /// The result must be a List&lt;string[]&gt; for the cast to succeed.
        /// </summary>
        public List<string[]> GetOosRobotCommandsInfo()
        {
            return (List<string[]>)CallMethod("GetOosRobotCommandsInfo");
        }

        public System.Data.DataTable GetOosRobotUserCommandInfo(string userCommandName)
        {
            return (System.Data.DataTable)CallMethod("GetOosRobotUserCommandInfo", userCommandName);
        }


        public System.Data.DataTable GetOosRobotCommandInfo(string robotCommandName)
        {
            return (System.Data.DataTable)CallMethod("GetOosRobotCommandInfo", robotCommandName);
        }

        /// <summary>
        /// The day count is sent as a decimal, so fractional values reach the remote operation
        /// unchanged.
        /// </summary>
        public System.Data.DataTable GetOosRobotCommands(decimal lastNdays)
        {
            return (System.Data.DataTable)CallMethod("GetOosRobotCommands", lastNdays);
        }

        public System.Data.DataTable GetOosRobotCommandResults(int comId)
        {
            return (System.Data.DataTable)CallMethod("GetOosRobotCommandResults", comId);
        }
        

        /// <summary>
        /// Sends a string array of parameters, while SendOosRobotCommand below sends a single
        /// string; both return a string.
        /// </summary>
        public string SendOosRobotRewriteCommand(string command, string[] parametr, int? parentId)
        {
            return (string)CallMethod("SendOosRobotRewriteCommand", command, parametr, parentId);
        }
        public string SendOosRobotCommand(string command, string parametr, int? parentId)
        {
            return (string)CallMethod("SendOosRobotCommand", command, parametr, parentId);
        }
        /// <summary>
        /// Nothing is returned; the parameter string and nullable parent id go out in that order.
        /// </summary>
        public void SendRobotSeekBadPositionsCommand(string parametr, int? parentId)
        {
            CallMethod("SendRobotSeekBadPositionsCommand", parametr, parentId);
        }
        public void SendRobotCustomerFromOOSCommand(string parametr)
        {
            CallMethod("SendRobotCustomerFromOOSCommand", parametr);
        }
        #endregion

        #region WPF - Competition Documents

        /// <summary>
        /// Получить список документация по конкурсной закупке, соответствующий условиям фильтра.
        /// </summary>
        /// <param name="filterDictionary">Словарь фильтров</param>
        /// <param name="authorizedAgency">Идентификатор Уполномоченного УЗ.</param>
        /// <param name="startRowNumber">Номер позиции в наборе документов, начиная с которой следует получать данные.</param>
        /// <param name="selectRowCount">Количество позиций в наборе документов, начиная с позиции <paramref name="startRowNumber"/>, которые необходимо получить.</param>
        /// <returns>Набор таблиц данных <see cref="DataSet"/> с документацией по конкурсным закупкам.</returns>
        public DataSet GetCompetitionDocumentsWPF(FilterDictionary filterDictionary, int? authorizedAgency, int startRowNumber, int selectRowCount) => (DataSet)CallMethod("GetCompetitionDocumentsWPF", filterDictionary, authorizedAgency, startRowNumber, selectRowCount);

        /// <summary>
        /// Получить список статусов для документации по конкурсным закупкам.
        /// </summary>
        /// <returns>Таблица <see cref="DataTable"/> с перечнем статусов для документации по конкурсным закупкам.</returns>
        public DataTable GetAllowedDocumentsStatuses() => (DataTable)CallMethod("GetAllowedDocumentsStatuses");

        /// <summary>
        /// Получить набор таблиц данных <see cref="DataSet"/> с данными по документации конкурсных закупок, необходимый для фильтра по параметрам.
        /// </summary>
        /// <returns>Набор данных <see cref="DataSet"/> с данными по документации конкурсных закупок, необходимый для фильтра по параметрам.</returns>
        public DataSet GetCompetitionDocumentsFilterDataWPF() => (DataSet)CallMethod("GetCompetitionDocumentsFilterDataWPF");

        #endregion

        #region КОКС

        /// <summary>
        /// This overload and the next both send "GetCatalogKOKS"; here a filter string and a
        /// nullable flag go out, there an id array.
        /// </summary>
        public CatalogKOKS[] GetCatalogKOKS(string filter, bool? actual)
        {
            return (CatalogKOKS[])CallMethod("GetCatalogKOKS", filter, actual);
        }

        public CatalogKOKS[] GetCatalogKOKS(int[] ids)
        {
            return (CatalogKOKS[])CallMethod("GetCatalogKOKS", ids);
        }

        /// <summary>
        /// The enum is cast to int before sending, so the remote operation receives its numeric
        /// value rather than the enum type.
        /// </summary>
        public UniformEntity_CatalogKOKS[] GetUniformEntity_CatalogKOKS(UniformEntity_CatalogKOKS.TypeEnum type, int entityId)
        {
            return (UniformEntity_CatalogKOKS[])CallMethod("GetUniformEntity_CatalogKOKS", (int)type, entityId);
        }

        /// <summary>
        /// Sends the type as int, then entity id, then values, and unboxes the bool result, so a
        /// null result throws.
        /// </summary>
        public bool SetUniformEntity_CatalogKOKS(UniformEntity_CatalogKOKS.TypeEnum type, int entityId, UniformEntity_CatalogKOKS[] values)
        {
            return (bool)CallMethod("SetUniformEntity_CatalogKOKS", (int)type, entityId, values);
        }

        #endregion

        #region 223Расширение

        #region Единые требования к участникам

        /// <summary>
        /// Same pattern as the KOKS pair: the TypeEnum is converted to int and the entity id
        /// follows.
        /// </summary>
        public Uniform_CustomerRequirement[] GetUniform_CustomerRequirement(Uniform_CustomerRequirement.TypeEnum type, int entityId)
        {
            return (Uniform_CustomerRequirement[])CallMethod("GetUniform_CustomerRequirement", (int)type, entityId);
        }
        public bool SetUniform_CustomerRequirement(Uniform_CustomerRequirement.TypeEnum type, int entityId, Uniform_CustomerRequirement[] values)
        {
            return (bool)CallMethod("SetUniform_CustomerRequirement", (int)type, entityId, values);
        }

        #endregion

        #region Ограничения

        /// <summary>
        /// The enum type is sent as its int value, just as in the requirement and preference
        /// methods.
        /// </summary>
        public Uniform_RestrictionSection[] GetUniform_RestrictionSection(Uniform_RestrictionSection.TypeEnum type, int entityId)
        {
            return (Uniform_RestrictionSection[])CallMethod("GetUniform_RestrictionSection", (int)type, entityId);
        }
        public bool SetUniform_RestrictionSection(Uniform_RestrictionSection.TypeEnum type, int entityId, Uniform_RestrictionSection[] values)
        {
            return (bool)CallMethod("SetUniform_RestrictionSection", (int)type, entityId, values);
        }

        #endregion

        #region Преференции

        /// <summary>
        /// The type goes out as int followed by entity id, matching the other uniform getters.
        /// </summary>
        public Uniform_Preference[] GetUniform_Preference(Uniform_Preference.TypeEnum type, int entityId)
        {
            return (Uniform_Preference[])CallMethod("GetUniform_Preference", (int)type, entityId);
        }
        /// <summary>
        /// The setter sends type as int, entity id and values in that order, and returns the
        /// unboxed bool.
        /// </summary>
        public bool SetUniform_Preference(Uniform_Preference.TypeEnum type, int entityId, Uniform_Preference[] values)
        {
            return (bool)CallMethod("SetUniform_Preference", (int)type, entityId, values);
        }
        #endregion

        #endregion
    }
}
