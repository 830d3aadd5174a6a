/*
 * Exposes typed client methods for tender plans, spending limits, certificates, competitions with
 * their lots and positions, mail folders, messages and contacts, contracts, lot criteria, and the
 * guid-keyed records of the 1c-named methods. Every method passes a string operation name and its
 * arguments, in declared order, to the inherited CallMethod. The two enum parameters are converted
 * to int on the way. Non-void methods cast the returned object to their declared type, and void
 * methods discard it. This part of the class keeps no fields, so its own code imposes no call
 * order; the operation string, not the C# method name, identifies each call.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Data;
using Velvotra.Transport.Client;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.MailObjects;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : Velvotra.Transport.Client.ServerProxyTransport
    {
        /// <summary>
        /// Both overloads send the same operation name and differ only in their single argument, an
        /// int id here and a SendPlanDate below, so that argument's type is all that tells the two
        /// calls apart. The result is cast to List&lt;ErrorMessage&gt;: null passes through
        /// unchanged, and an ErrorMessage[] result would throw InvalidCastException.
        /// </summary>
        public List<ErrorMessage> CheckTenderPlanBeforeSend(int tenderPlanId)
        {
            return (List<ErrorMessage>)CallMethod("CheckTenderPlanBeforeSend", tenderPlanId);
        }

        public List<ErrorMessage> CheckTenderPlanBeforeSend(SendPlanDate sendPlanDate)
        {
            return (List<ErrorMessage>)CallMethod("CheckTenderPlanBeforeSend", sendPlanDate);
        }

        /// <summary>
        /// Whatever CallMethod returns is discarded here, as in every void method of this class, so
        /// a caller learns of a failed fill only if CallMethod throws.
        /// </summary>
        public  void FillQualifiersFromXML(Qualifier[] qualifiers)
        {
            CallMethod("FillQualifiersFromXML", qualifiers);
        }

        public void FillGRBSLiabilities(GRBSLiability[] liabilities)
        {
            CallMethod("FillGRBSLiabilities", liabilities);
        }

        /// <summary>
        /// The whole list goes as one argument together with a single status and comment, so one
        /// call covers any number of limit ids. An empty or null list is forwarded unchanged.
        /// </summary>
        public void ChangeLimitStatus(List<int> limitId, string status, string comment)
        {
            CallMethod("ChangeLimitStatus", limitId, status, comment);
        }

        public DataSet GetLimitStartData()
        {
            return (DataSet)CallMethod("GetLimitStartData");
        }

        /// <summary>
        /// customerId and budgetType are nullable and are forwarded as given, so a null reaches the
        /// operation as null rather than as a default id.
        /// </summary>
        public DataSet GetLimits(int year, int? customerId, bool withChildren, string qualifier, int? budgetType)
        {
            return (DataSet)CallMethod("GetLimits", year, customerId, withChildren, qualifier, budgetType);
        }

        /// <summary>
        /// The cast is to ErrorMessage[], whereas the tender plan checks above cast to
        /// List&lt;ErrorMessage&gt;. Each cast has to match what its own operation returns, or the
        /// call throws InvalidCastException after the operation has already run.
        /// </summary>
        public ErrorMessage[] SaveLimitsFromExcel(LimitFromExcel[] items)
        {
            return (ErrorMessage[])this.CallMethod("SaveLimitsFromExcel", items);
        }

        /// <summary>
        /// The operation name sent is "SaveLimits", not the method name, so renaming this method
        /// does not change the call, and the string must stay as it is. The nine arguments go by
        /// position from gRBSName to budgetCode, and budgetType and the two planning dates may be
        /// null.
        /// </summary>
        public void SaveLimit(string gRBSName, int year, string qualifierCode, decimal sumLimit, int? budgetType, int customerId, int? planningStartDate, int? planningEndDate, string budgetCode)
        {
            CallMethod("SaveLimits", gRBSName, year, qualifierCode, sumLimit, budgetType, customerId, planningStartDate, planningEndDate, budgetCode);
        }

        /// <summary>
        /// Takes the same values as SaveLimit with limitId in front, so the operation receives ten
        /// positional arguments. Swapping two int or int? arguments at the call site still compiles
        /// but silently moves values into the wrong slots.
        /// </summary>
        public void SaveLimitChanges(int limitId, string gRBSName, int year, string qualifierCode, decimal sumLimit, int? budgetType, int customerId, int? planningStartDate, int? planningEndDate, string budgetCode)
        {
            CallMethod("SaveLimitChanges", limitId, gRBSName, year, qualifierCode, sumLimit, budgetType, customerId, planningStartDate, planningEndDate, budgetCode);
        }

        /// <summary>
        /// changesReason is the seventh argument, between budgetType and customerId. From that
        /// position on, the layout differs from SaveLimitChanges, so code that builds both calls
        /// from shared values must follow each method's own order.
        /// </summary>
        public void SaveAcceptedLimitChanges(int limitId, string gRBSName, int year, string qualifierCode, decimal sumLimit, int? budgetType, string changesReason, int customerId, int? planningStartDate, int? planningEndDate, string budgetCode)
        {
            CallMethod("SaveAcceptedLimitChanges", limitId, gRBSName, year, qualifierCode, sumLimit, budgetType, changesReason, customerId, planningStartDate, planningEndDate, budgetCode);
        }

        public DataSet GetCustomerAdditionalDataForLimits(int custId)
        {
            return (DataSet)CallMethod("GetCustomerAdditionalDataForLimits", custId);
        }

        public void DeleteLimit(int limitId)
        {
            CallMethod("DeleteLimit", limitId);
        }

        /// <summary>
        /// Unlike GetLimits, this casts to DataTable; a DataSet result would throw
        /// InvalidCastException rather than yield its first table.
        /// </summary>
        public DataTable GetLimitById(int limitId)
        {
            return (DataTable)CallMethod("GetLimitById", limitId);
        }

        public string GetSignURLForProtocol(int docId, int competitionId)
        {
            return (string)CallMethod("GetSignURLForProtocol", docId, competitionId);
        }

        /// <summary>
        /// The string result is returned as is, and a null result passes through the cast, so
        /// callers of AddCertRole and UpdateCertRole must allow for null.
        /// </summary>
        public string AddCertRole(CertificateRole[] certs)
        {
            return (string)CallMethod("AddCertRole", certs);            
        }

        public string UpdateCertRole(CertificateRole[] certs)
        {
            return (string)CallMethod("UpdateCertRole", certs);
        }

        /// <summary>
        /// Unboxing to int succeeds only for a boxed int. A null result throws
        /// NullReferenceException, and a boxed long or short throws InvalidCastException.
        /// </summary>
        public int GetServerCacheTimeout()
        {
            return (int)CallMethod("GetServerCacheTimeout");
        }

        public CertificateRole[] GetCertificateByCustId(int custId)
        {
            return (CertificateRole[])CallMethod("GetCertificateByCustId", custId);
        }

        public ShortOrderDoc[] GetShortOrderDocs(int compId)
        {
            return (ShortOrderDoc[])CallMethod("GetShortOrderDocs", compId);
        }

        /// <summary>
        /// The orders array and lotId are two arguments; an empty orders array still produces a
        /// call.
        /// </summary>
        public void CopyAllOrderPosesToLot(int[] orders, int lotId)
        {
            CallMethod("CopyAllOrderPosesToLot", orders, lotId);
        }

        public void AddLotPosition(int lotId, LotPosition position)
        {
            CallMethod("AddLotPosition", lotId, position);
        }

        public void InsertRuntimeUserMessages(string title, string text)
        {
            CallMethod("InsertRuntimeUserMessages", title, text);
        }

        public void ImportOrder(Velvotra.Messages.Orders.Order order)
        {
            CallMethod("ImportOrder", order);
        }

        /// <summary>
        /// This class keeps no state between calls, so the caller must track lastReadedMsgId itself
        /// and pass it on each request. The string[] result carries no ids of its own.
        /// </summary>
        public string[] GetRuntimeUserMessages(int lastReadedMsgId, bool getEvery)
        {
            return (string[])CallMethod("GetRuntimeUserMessages", lastReadedMsgId, getEvery);
        }

        /// <summary>
        /// Returns an Order rather than a list of errors, so the caller receives an order object
        /// that it can hand to ImportOrder. This class does not chain the two calls.
        /// </summary>
        public Velvotra.Messages.Orders.Order CheckOrderDataBeforeImport(Velvotra.Messages.Orders.Order order)
        {
            return (Velvotra.Messages.Orders.Order)CallMethod("CheckOrderDataBeforeImport", order);
        }

        /// <summary>
        /// startDate and endDate are forwarded as given, and nothing here requires startDate to
        /// precede endDate.
        /// </summary>
        public System.Data.DataTable GetCompetitionMistakes(System.DateTime startDate, System.DateTime endDate, bool seeAll, int authorizedAgency)
        {
            return (System.Data.DataTable)CallMethod("GetCompetitionMistakes", startDate, endDate, seeAll, authorizedAgency);
        }

        public OrderInLotInfo GetOrderInLotAdditionalData()
        {
            return (OrderInLotInfo)CallMethod("GetOrderInLotAdditionalData");
        }

        public DataSet GetCompLotPosListsWithPropWPF(FilterDictionary filterData, int? authorizedID)
        {
            return (DataSet)CallMethod("GetCompLotPosListsWithPropWPF", filterData, authorizedID);
        }

        public DataSet GetOrderLotPosListsWithPropWPF(FilterDictionary filterData, int? authorizedID)
        {
            return (DataSet)CallMethod("GetOrderLotPosListsWithPropWPF", filterData, authorizedID);
        }

        /// <summary>
        /// Takes the same id as DeleteCompetitionsWPF below; nothing in this class makes a caller
        /// run this check before deleting.
        /// </summary>
        public ErrorMessage[] CheckCompetitionBeforDelete(int id)
        {
            return (ErrorMessage[])CallMethod("CheckCompetitionBeforDelete", id);
        }

        /// <summary>
        /// The bool? cast accepts null as well as true and false, so three outcomes reach the
        /// caller; a boxed int would still throw InvalidCastException.
        /// </summary>
        public bool? DeleteCompetitionsWPF(int id)
        {
            return (bool?)CallMethod("DeleteCompetitionsWPF", id);
        }

        /// <summary>
        /// All lot ids go as one int[] argument, as do the position ids in
        /// DeleteCompetitionPositionsWPF below.
        /// </summary>
        public void DeleteCompetitionLotsWPF(int[] id)
        {
            CallMethod("DeleteCompetitionLotsWPF", id);
        }

        public void DeleteCompetitionPositionsWPF(int[] id)
        {
            CallMethod("DeleteCompetitionPositionsWPF", id);
        }

        public void UpdateCompetitionLotsWPF(DataSet updates)
        {
            CallMethod("UpdateCompetitionLotsWPF", updates);
        }

        public void UpdateCompetitionPositionWPF(LotPosition lotPosition)
        {
            CallMethod("UpdateCompetitionPositionWPF", lotPosition);
        }

        /// <summary>
        /// The int? cast turns a null result into null instead of throwing, unlike the plain int
        /// casts elsewhere in this class.
        /// </summary>
        public int? SaveCompetitionPosition(Position position)
        {
            return (int?)CallMethod("SaveCompetitionPosition", position);
        }

        /// <summary>
        /// A null id is forwarded as null, and a null result passes through the reference cast.
        /// </summary>
        public Position GetCompetitionPosition(int? id)
        {
            return (Position)CallMethod("GetCompetitionPosition", id);
        }

        public LotPosDrug[] GetLotPosDrugs(int positionId)
        {
            return (LotPosDrug[])CallMethod("GetLotPosDrugs", positionId);
        }

        public TruCharacteristic[] GetLotPosCharacteristics(int positionId)
        {
            return (TruCharacteristic[])CallMethod("GetLotPosCharacteristics", positionId);
        }
        
        public int GetCompetitionPlacingWay(int compId)
        {
            return (int)CallMethod("GetCompetitionPlacingWay", compId);
        }

        public string GetINN(string candidateName)
        {
            return (string)CallMethod("GetINN", candidateName);
        }
        
        /// <summary>
        /// MailGetConnected and MailGetLoggedIn unbox to plain bool, so a null result throws
        /// NullReferenceException rather than reading as false.
        /// </summary>
        public bool MailGetConnected()
        {
            return (bool)CallMethod("MailGetConnected");
        }

        public bool MailGetLoggedIn()
        {
            return (bool)CallMethod("MailGetLoggedIn");
        }

        public string MailGetUserLogin()
        {
            return (string)CallMethod("MailGetUserLogin");
        }

        public string MailGetUserPassword()
        {
            return (string)CallMethod("MailGetUserPassword");
        }

        /// <summary>
        /// The cast is to long[] exactly; an int[] result throws InvalidCastException because array
        /// casts do not convert element types.
        /// </summary>
        public long[] MailGetStandartFoldersIDs(string userLogin)
        {
            return (long[])CallMethod("MailGetStandartFoldersIDs", userLogin);
        }
        
        public string[] MailGetUserNameOrganizationRole(string userID)
        {
            return (string[])CallMethod("MailGetUserNameOrganizationRole", userID);
        }

        /// <summary>
        /// Only the login name is sent. No session data is stored here afterwards, which is why the
        /// later mail methods take userLogin explicitly.
        /// </summary>
        public bool MailLogIn(string name)
        {
            return (bool)CallMethod("MailLogIn", name);
        }

        public bool MailLogOut()
        {
            return (bool)CallMethod("MailLogOut");
        }

        public MessagesFolder[] MailGetFolders(string userLogin)
        {
            return (MessagesFolder[])CallMethod("MailGetFolders", userLogin);
        }

        public MessagesFolder MailGetFolder(long id, string userLogin)
        {
            return (MessagesFolder)CallMethod("MailGetFolder", id, userLogin);
        }

        public DataSet MailGetMessageSignAttachments(int MessId)
        {
            return (DataSet)CallMethod("MailGetMessageSignAttachments", MessId);
        }

        /// <summary>
        /// Eight arguments go in declared order, with signData travelling as one byte[] argument.
        /// The meaning of the int type is left to the operation.
        /// </summary>
        public int CopySignOrderDocumentFromMail(int MailDocSignId, int orderId, string currertAttachPath, string docName, string certSerial,
                                                 string signedBy, byte[] signData, int type)
        {
            return (int)CallMethod("CopySignOrderDocumentFromMail", MailDocSignId, orderId, currertAttachPath, docName, certSerial,
                                   signedBy, signData, type);
        }

        public DataSet MailGetHeadersForUser(string UserId)
        {
            return (DataSet)CallMethod("MailGetHeadersForUser", UserId);
        }
        
        public void AddNonTrustCertificate(byte[] certificate)
        {        
            CallMethod("AddNonTrustCertificate", certificate);
        }

        public Message[] MailGetHeaders(long folderID)
        {
            return (Message[])CallMethod("MailGetHeaders", folderID);
        }

        public Message MailGetMessage(long messageID)
        {
            return (Message)CallMethod("MailGetMessage", messageID );
        }

        public  bool  MailUpdateMessages(Message[] msgs, string userLogin)
        {
              return (bool)CallMethod("MailUpdateMessages", msgs, userLogin);
        }

        /// <summary>
        /// The returned long[] is cast as is; this code does not relate its length or order to
        /// msgs.
        /// </summary>
        public long[] MailAddNewMessages(Message[] msgs, long draftFolderId, string userLogin)
        {
            return (long[])CallMethod("MailAddNewMessages", msgs, draftFolderId, userLogin);
        }

        public bool MailRemoveMessages(Message[] msgs, string userLogin)
        {
            return (bool)CallMethod("MailRemoveMessages", msgs, userLogin);
        }

        /// <summary>
        /// draftFolderId comes last here but before userLogin in MailAddNewMessages. Since
        /// destinationFolderID and draftFolderId are both long, swapping them compiles and passes
        /// without error.
        /// </summary>
        public bool MailMoveMessages(Message[] msgs, long destinationFolderID, string userLogin, long draftFolderId)
        {
            return (bool)CallMethod("MailMoveMessages", msgs, destinationFolderID, userLogin, draftFolderId);
        }

        public long[] MailCopyMessages(Message[] msgs, long destinationFolderID, string userLogin)
        {
            return (long[])CallMethod("MailCopyMessages", msgs, destinationFolderID, userLogin);
        }

        /// <summary>
        /// The five values after msgs are forwarded by position with draftFolderID last. userName,
        /// userOrganization and userRole are adjacent strings, so a swap among them gives no
        /// compile error.
        /// </summary>
        public bool MailSendMessages(Message[] msgs, string userLogin, string userName, string userOrganization, string userRole, long draftFolderID)
        {
            return (bool)CallMethod("MailSendMessages", msgs, userLogin, userName, userOrganization, userRole, draftFolderID);
        }

        public AddressBook MailLoadAddressBook(string userLogin)
        {
            return (AddressBook)CallMethod("MailLoadAddressBook", userLogin);
        }

        public bool MailRemoveFolders(MessagesFolder[] folders, string userLogin)
        {
            return (bool)this.CallMethod("MailRemoveFolders", folders, userLogin);
        }

        public long[] MailAddFolders(MessagesFolder[] folders, string userLogin)
        {
            return (long[])CallMethod("MailAddFolders", folders, userLogin);
        }

        public bool MailUpdateMessagesFolders(MessagesFolder[] folders)
        {
            return (bool)CallMethod("MailUpdateMessagesFolders", folders);
        }

        public bool MailAddAttachments(Attachment[] attachments, long messageID, string userLogin)
        {
            return (bool)CallMethod("MailAddAttachments", attachments, messageID, userLogin);
        }

        public bool MailAddDocSignatures(Attachment[] attachments, long messageID, string UserLogin)
        {
            return (bool)CallMethod("MailAddDocSignatures", attachments, messageID, UserLogin);
        }
                
        public bool MailRemoveAttachments(Attachment[] attachments, string userLogin)
        {
            return (bool)CallMethod("MailRemoveAttachments", attachments, userLogin);
        }

        public bool MailAddSignatures(Signature[] signatures, long messageID)
        {
            return (bool)CallMethod("MailAddSignatures", signatures, messageID);
        }

        public bool MailRemoveSignatures(Signature[] signatures)
        {
            return (bool)CallMethod("MailRemoveSignatures", signatures);
        }

        /// <summary>
        /// contactsGroup is a single argument shared by all contacts in the array; the long[]
        /// result is cast exactly, as in MailAddNewMessages.
        /// </summary>
        public long[] MailAddContacts(Contact[] contacts, ContactsGroup contactsGroup)
        {
            return (long[])CallMethod("MailAddContacts", contacts, contactsGroup);
        }

        public bool MailRemoveContacts(Contact[] contacts, ContactsGroup contactsGroup)
        {
            return (bool)CallMethod("MailRemoveContacts", contacts, contactsGroup);
        }

        /// <summary>
        /// The current group comes before the destination group; both have the same type, so
        /// reversing them compiles.
        /// </summary>
        public bool MailMoveContacts(Contact[] contacts, ContactsGroup currentContactsGroup, ContactsGroup destinationContactsGroup)
        {
            return (bool)CallMethod("MailMoveContacts", contacts, currentContactsGroup, destinationContactsGroup);
        }

        public bool MailUpdateContact(Contact contact)
        {
            return (bool)CallMethod("MailUpdateContact", contact);
        }

        /// <summary>
        /// Unboxing to long needs a boxed long; a boxed int result throws InvalidCastException, and
        /// null throws NullReferenceException.
        /// </summary>
        public long MailAddContactsGroup(ContactsGroup contactsGroup, string userLogin)
        {
            return (long)CallMethod("MailAddContactsGroup", contactsGroup, userLogin);
        }

        public bool MailRemoveContactsGroup(ContactsGroup contactsGroupToRemove, string userLogin)
        {
            return (bool)CallMethod("MailRemoveContactsGroup", contactsGroupToRemove, userLogin);
        }

        public bool MailUpdateContactsGroup(ContactsGroup contactsGroupToUpdate)
        {
            return (bool)CallMethod("MailUpdateContactsGroup", contactsGroupToUpdate);
        }

        public bool MailAddNewMailBox(string mailBoxName)
        {
            return (bool)CallMethod("MailAddNewMailBox", mailBoxName);
        }

        public Message[] MailGetSubMessages(long id)
        {
            return (Message[])CallMethod("MailGetSubMessages", id);
        }

        public Message MailGetParentMessage(long id)
        {
            return (Message)CallMethod("MailGetParentMessage", id);
        }

        public int GetCountOfNewMail()
        {
            return (int)CallMethod("GetCountOfNewMail");
        }
        
        public string[] HiOosRobot(string msg)
        {
            return (string[])CallMethod("HiOosRobot", msg);
        }

        public void HiOosRobot_Ok(string res_id)
        {
            CallMethod("HiOosRobot_Ok", res_id);
        }

        /// <summary>
        /// CheckCertificate returns the operation's string as is, while CheckCertificateUser below
        /// unboxes a bool, so only the latter throws on a null result.
        /// </summary>
        public string CheckCertificate(string serialNumber)
        {
            return (string)CallMethod("CheckCertificate", serialNumber);
        }
        
        public bool CheckCertificateUser(string serialNumber, string userId)
        {
            return (bool)CallMethod("CheckCertificateUser", serialNumber, userId);
        }

        public long GetFileSize(string fileName)
        {
            return (long)CallMethod("GetFileSize", fileName);
        }

        public DataTable GetEnumOKEU()
        {
            return (DataTable)CallMethod("GetEnumOKEU");
        }

        public DataSet GetContractInfoWPF(int? agency)
        {
            return (DataSet)CallMethod("GetContractInfoWPF", agency);
        }

        /// <summary>
        /// startRowNumber and selectRowCount are forwarded without range checks, so zero or
        /// negative values reach the operation unchanged.
        /// </summary>
        public DataSet GetContractsDirectoryDataWPF(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetContractsDirectoryDataWPF", filterDictionary, authorizedId, startRowNumber, selectRowCount);
        }

        public int SetIgnoreContracts(ContractError[] contractErrors)
        {
            return (int)CallMethod("SetIgnoreContracts", contractErrors);
        }

        public string CheckCanUserSignContract(int contractId, byte[] certData)
        {
            return (string)CallMethod("CheckCanUserSignContract", contractId, certData);
        }

        /// <summary>
        /// The three contract checks share the (id, newStatus, isStatusChanged) layout but cast
        /// differently: ContractError[] here and ErrorMessage[] in the two procedure checks below.
        /// </summary>
        public ContractError[] CheckContractWPF(int contractId, string newStatus, bool isStatusChanged)
        {
            return (ContractError[])CallMethod("CheckContractWPF", contractId, newStatus, isStatusChanged);
        }

        public ErrorMessage[] CheckContractProcedureBeforeSend(int contractProcedureId, string newStatus, bool isStatusChanged)
        {
            return (ErrorMessage[])CallMethod("CheckContractProcedureBeforeSend", contractProcedureId, newStatus, isStatusChanged);
        }

        public ErrorMessage[] CheckAllContractProcedureBeforeSend(int contractId, string newStatus, bool isStatusChanged)
        {
            return (ErrorMessage[])CallMethod("CheckAllContractProcedureBeforeSend", contractId, newStatus, isStatusChanged);
        }

        public void SendContractProceduresToEIS(int contractId)
        {
            CallMethod("SendContractProceduresToEIS", contractId);
        }

        public int CreateOrderNextStage(int orderId)
        {
            return (int)CallMethod("CreateOrderNextStage", orderId);
        }

        /// <summary>
        /// Nothing is computed locally. The result must come back as a boxed DateTime, since a null
        /// result throws NullReferenceException on unboxing.
        /// </summary>
        public DateTime AddWorkDay(DateTime value, int day)
        {
            return (DateTime)CallMethod("AddWorkDay", value, day);
        }

        /// <summary>
        /// mode is forwarded as a bare int, as it is in GetLotCriteriaForEdit and
        /// GetDefaultLotCriteriaSet below.
        /// </summary>
        public void SaveLotCriteria(LotCriteriaWithComment lotCriteria, int mode)
        {
            CallMethod("SaveLotCriteria", lotCriteria, mode);
        }
        public string[] GetVelvotraHelpProviderTagToPage()
        {
            return (string[])CallMethod("GetVelvotraHelpProviderTagToPage");
        }
        /// <summary>
        /// type is converted to its underlying int before the call, so the value sent depends on
        /// the numeric values of the UniformLotCriteria.TypeEnum members. Renumbering the enum
        /// changes what is sent here and in the setter below, which converts the same way.
        /// </summary>
        public Wnd_UniformLotCriteriaContext GetWnd_UniformLotCriteriaContext(int lotId, UniformLotCriteria.TypeEnum type)
        {
            return (Wnd_UniformLotCriteriaContext)CallMethod("GetWnd_UniformLotCriteriaContext", lotId, (int)type);
        }
        public bool SetWnd_UniformLotCriteriaContext(UniformLotCriteria.TypeEnum type, Wnd_UniformLotCriteriaContext value)
        {
            return (bool)CallMethod("SetWnd_UniformLotCriteriaContext", (int)type, value);
        }
        public Wnd_CatalogCriteriaContext GetWnd_CatalogCriteria()
        {
            return (Wnd_CatalogCriteriaContext)CallMethod("GetWnd_CatalogCriteria");
        }
        public bool SetWnd_CatalogCriteria(Wnd_CatalogCriteriaContext value)
        {
            return (bool)CallMethod("SetWnd_CatalogCriteria", value);
        }

        public void SetOosIntegrationInterface(OosIntegrationInterface[] values)
        {
            CallMethod("SetOosIntegrationInterface", values);
        }
        /// <summary>
        /// comp_id and tenderplan_id are both nullable and forwarded as given, so either or both
        /// may be null.
        /// </summary>
        public OosIntegrationInterface[] GetOosIntegrationInterface(int? comp_id, int? tenderplan_id)
        {
            return (OosIntegrationInterface[])CallMethod("GetOosIntegrationInterface", comp_id, tenderplan_id);
        }
        /// <summary>
        /// передача отчета на интегратор
        /// </summary>
        public string SetOosIntegrationInterface_SendXmlReportAwait(int id, bool checkReject, bool isReportOrSend)
        {
            // checkReject and isReportOrSend are two independent bool flags in this order;
            // swapping them compiles but changes the request.
            return (string)CallMethod("SetOosIntegrationInterface_SendXmlReportAwait", id, checkReject, isReportOrSend);
        }

        public LotCriteriaWithComment GetLotCriteriaForEdit(int lotId, int mode)
        {
            return (LotCriteriaWithComment)CallMethod("GetLotCriteriaForEdit", lotId, mode);
        }
        public LotCriteria[] GetDefaultLotCriteriaSet(int lotId, int mode)
        {
            return (LotCriteria[])CallMethod("GetDefaultLotCriteriaSet", lotId, mode);
        }

        /// <summary>
        /// Возвращает "развязанные" с процедурами позиции плана закупок у которых совпадают категории
        /// планируемых позиций с указанной в параметре и итоговая стоимость которых больше ноля
        /// </summary>
        /// <param name="planPosId">id позиции плана закупок</param>
        public List<PlanningPosition> GetUnusedPlanPositions(int planPosId)
        {
            return (List<PlanningPosition>)CallMethod("GetUnusedPlanPositions", planPosId);
        }

        /// <summary>
        /// Создать процедуру из позиций планирования
        /// </summary>
        /// <param name="planId">id Плана закупок из которого создается процедура</param>
        /// <param name="posIds">идентификаторы позиций плана закупок</param>
        /// <returns>id созданного извещения и id созданного лота</returns>
        public Tuple<int, int> CreateCompetitionFromPlan(int planId, string posIds)
        {
            // posIds is one string rather than an array, so the caller joins the position ids
            // itself. A null result passes through the Tuple<int, int> cast, and reading Item1 on
            // it would throw.
            return (Tuple<int, int>)CallMethod("CreateCompetitionFromPlan", planId, posIds);
            
        }

        /// <summary>
        /// Обновить процедуру по данным позиций плана
        /// </summary>
        /// <param name="compId">id процедуры для обновления</param>
        /// <returns>Номер лота у которого произошло изменение, или null если изменений не было</returns>
        public int? RecreateCompetitionFromPlan(int compId)
        {
            return (int?)CallMethod("RecreateCompetitionFromPlan", compId);
        }

        /// <summary>
        /// Выполняет проверку данных перед созданием процедуры
        /// </summary>
        public List<ErrorMessage> CheckPlanPosBeforeCompetitionCreation(string rootIds, int? compId)
        {
            // rootIds is a single string, like posIds above, and a null compId is forwarded as
            // null.
            return (List<ErrorMessage>)CallMethod("CheckPlanPosBeforeCompetitionCreation", rootIds, compId);
        }

        #region Интеграция с 1с Предприятием

        public DogovorPos[] GetDogovorPosition1c(int dogId)
        {
            return (DogovorPos[])CallMethod("GetDogovorPosition1c", dogId);
        }

        /// <summary>
        /// The array form of the lookup; GetDogovorQualifier1c below takes the same dogId but casts
        /// to a single DogovorQualifier. Choosing the wrong one compiles and then throws
        /// InvalidCastException if the result type differs.
        /// </summary>
        public DogovorQualifier[] GetDogovorQualifiers1c(int dogId)
        {
            return (DogovorQualifier[])CallMethod("GetDogovorQualifiers1c", dogId);
        }

        public DogovorQualifier GetDogovorQualifier1c(int dogId)
        {
            return (DogovorQualifier)CallMethod("GetDogovorQualifier1c", dogId);
        }

        public Velvotra.Messages.Entities.Integration1с.PlanPosInfo1c GetPlanPositionFor1cDogovor(int posId)
        {
            return (Velvotra.Messages.Entities.Integration1с.PlanPosInfo1c)CallMethod("GetPlanPositionFor1cDogovor", posId);
        }

        public string GetGuidKBK(string kbk)
        {
            return (string)CallMethod("GetGuidKBK", kbk);
        }

        public string Get1cOrganisationGuid(int id)
        {
            return (string)CallMethod("Get1cOrganisationGuid", id);
        }

        /// <summary>
        /// Get1cExecDogovorIdByGuid and GetDogovorIdByGuid unbox to int, so a null result throws
        /// NullReferenceException rather than yielding a sentinel. HasGuidDogovor returns a bool
        /// for a guid and can be called first.
        /// </summary>
        public int Get1cExecDogovorIdByGuid(string guid)
        {
            return (int)CallMethod("Get1cExecDogovorIdByGuid", guid);
        }

        public string Get1cExecDogovorGuidById(int id)
        {
            return (string)CallMethod("Get1cExecDogovorGuidById", id);
        }

        public int GetDogovorIdByGuid(string guid)
        {
            return (int)CallMethod("GetDogovorIdByGuid", guid);
        }

        public Velvotra.Messages.Customer Get1cCustomer(int id)
        {
            return (Velvotra.Messages.Customer)CallMethod("Get1cCustomer", id);
        }

        public Velvotra.Messages.Entities.Candidate Get1cContragent(int id)
        {
            return (Velvotra.Messages.Entities.Candidate)CallMethod("Get1cContragent", id);
        }

        public Velvotra.Messages.Entities.Dogovor Get1cDogovor(int id)
        {
            return (Velvotra.Messages.Entities.Dogovor)CallMethod("Get1cDogovor", id);
        }

        public bool HasGuidDogovor(string guid)
        {
            return (bool)CallMethod("HasGuidDogovor", guid);
        }

        /// <summary>
        /// The correlation adders in this region take the guid first and the local id or code
        /// second. AddKBKCorrelation takes two strings, so its arguments can be swapped without a
        /// compile error.
        /// </summary>
        public void AddDogovorCorrelation(string guid, int dogId)
        {
            CallMethod("AddDogovorCorrelation", guid, dogId);
        }

        public void RemoveExecuteDogovorCorrelation1c(string guid)
        {
            CallMethod("RemoveExecuteDogovorCorrelation1c", guid);
        }

        public void AddExecuteDogovorCorrelation1c(string guid, int execId)
        {
            CallMethod("AddExecuteDogovorCorrelation1c", guid, execId);
        }

        public void AddKBKCorrelation(string guid, string kbk)
        {
            CallMethod("AddKBKCorrelation", guid, kbk);
        }

        public void AddIstSredstvCorrelation(string guid, int type)
        {
            CallMethod("AddIstSredstvCorrelation", guid, type);
        }

        /// <summary>
        /// param goes as one Dictionary&lt;string, string&gt; argument, with inn after it as the
        /// last argument. The int result is unboxed, so a null result throws.
        /// </summary>
        public int AddCandidate1c_correlationTable(string Id1c, string name, string fullname, bool IsGroup, Dictionary<string, string> param, string inn)
        {
            return (int)CallMethod("AddCandidate1c_correlationTable", Id1c, name, fullname, IsGroup, param, inn);
        }

        /// <summary>
        /// Takes an existing local id alongside Id1c, unlike AddCandidate1c_correlationTable, which
        /// passes names, details and inn but no id.
        /// </summary>
        public int AddCandidate1c_OnlyCorrelationTable(string Id1c, int id, string name, bool IsGroup)
        {
            return (int)CallMethod("AddCandidate1c_OnlyCorrelationTable", Id1c, id, name, IsGroup);
        }

        public DataSet GetCandidate1c_correlationTable(string Id1c)
        {
            return (DataSet)CallMethod("GetCandidate1c_correlationTable", Id1c);
        }

        public bool Add1cCorrelationOrganisation(string guid, int custId)
        {
            return (bool)CallMethod("Add1cCorrelationOrganisation", guid, custId);
        }

        public int GetOrganisation1c(string guid)
        {
            return (int)CallMethod("GetOrganisation1c", guid);
        }

        public bool Add1cAgencyOrganisation(int cust)
        {
            return (bool)CallMethod("Add1cAgencyOrganisation", cust);
        }

        /// <summary>
        /// timeBegin and timeEnd are forwarded with no ordering check. This variant adds cust as a
        /// third argument; the agency variant below sends only the two dates.
        /// </summary>
        public int[] DogovorsAddOrEditAfterDateOnCustomer(DateTime timeBegin, DateTime timeEnd, int cust)
        {
            return (int[])CallMethod("DogovorsAddOrEditAfterDateOnCustomer", timeBegin, timeEnd, cust);
        }

        public int[] DogovorsAddOrEditAfterDateOnAgency(DateTime timeBegin, DateTime timeEnd)
        {
            return (int[])CallMethod("DogovorsAddOrEditAfterDateOnAgency", timeBegin, timeEnd);
        }

        public DataSet NewCandidate1c(string name)
        {
            return (DataSet)CallMethod("NewCandidate1c", name);
        }

        /// <summary>
        /// Takes the same kind of int type as AddIstSredstvCorrelation; the numeric values are not
        /// defined in this class.
        /// </summary>
        public string GetGuidIstSredstv(int type)
        {
            return (string)CallMethod("GetGuidIstSredstv", type);
        }

        /// <summary>
        /// The whole DataSet of changes goes as one argument, and the string result is returned as
        /// is, null included.
        /// </summary>
        public string UpdateCandidateDetails1c(DataSet changes)
        {
            return (string)CallMethod("UpdateCandidateDetails1c", changes);
        }

        public string Get1cContragentGuid(int id)
        {
            return (string)CallMethod("Get1cContragentGuid", id);
        }

        public string Get1cDogovorGuid(int id)
        {
            return (string)CallMethod("Get1cDogovorGuid", id);
        }

        public string Get1cPlanGuid(int id)
        {
            return (string)CallMethod("Get1cPlanGuid", id);
        }

        public string Get1cPlanPositionGuid(int id)
        {
            return (string)CallMethod("Get1cPlanPositionGuid", id);
        }

        public void Add1cPlanPositionCorrelation(string guid, int planPositionId)
        {
            CallMethod("Add1cPlanPositionCorrelation", guid, planPositionId);
        }

        public void Add1cPlanCorrelation(string guid, int planId)
        {
            CallMethod("Add1cPlanCorrelation", guid, planId);
        }

        public string Get1cBudgetaryCommitmentsGuid(int id)
        {
            return (string)CallMethod("Get1cBudgetaryCommitmentsGuid", id);
        }

        public void Add1cBudgetaryCommitmentsCorrelation(string guid, int id)
        {
            CallMethod("Add1cBudgetaryCommitmentsCorrelation", guid, id);
        }

        public string Get1cDogovorRegistrationGuid(int id)
        {
            return (string)CallMethod("Get1cDogovorRegistrationGuid", id);
        }

        #endregion
    }
}
