/*
 * Exposes server operations as typed methods on the partial ServerProxyCommon class. The
 * operations cover order approval, interdepartmental commissions and their sessions, public
 * discussions, certificates, cooperative competition templates and catalog lookups. Every method
 * passes a string equal to its own name to the inherited CallMethod, followed by its parameters in
 * declaration order. It then casts the returned object to the declared type, or discards it for
 * void methods. No method keeps state, checks arguments or catches exceptions, so calls can come
 * in any order and any exception from CallMethod reaches the caller unchanged.
 */
using Velvotra.Messages;
using Velvotra.Messages.Certificates;
using Velvotra.Messages.Common;
using Velvotra.Messages.Entities;
using System.Collections.Generic;
using Velvotra.Messages.Entities.Orders.InterdepartmentalCommission;
using System;
using System.Data;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Messages.Entities.PublicDiscussion;
using Velvotra.Transport.Client;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        #region order approval
        /// <summary>
        /// This is a paged list query. filterData, authorizedId, startRowNumber and selectRowCount
        /// are forwarded without change, so a null authorizedId or a zero or negative row count
        /// reaches CallMethod exactly as given. The result is cast to DataSet in one step. A null
        /// result passes through as null, and an object of another type throws
        /// InvalidCastException.
        /// </summary>
        public DataSet GetOrderDocuments(FilterDictionary filterData, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetOrderDocuments", filterData, authorizedId, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// A reference-type cast like this one turns a null result into a null DataTable rather
        /// than an exception, so callers should test the return value before reading rows.
        /// </summary>
        public DataTable GetOrderApprovals(int orderId)
        {
            return (DataTable)CallMethod("GetOrderApprovals", orderId);
        }

        /// <summary>
        /// Takes the same orderId as GetOrderApprovals but sends a different method name. The two
        /// tables come back from separate calls, and nothing here merges them.
        /// </summary>
        public DataTable GetOrderApprovalsHistory(int orderId)
        {
            return (DataTable)CallMethod("GetOrderApprovalsHistory", orderId);
        }

        /// <summary>
        /// Whatever CallMethod returns is discarded. The only way this method can signal failure to
        /// its caller is an exception thrown out of CallMethod.
        /// </summary>
        public void SaveOrderApprovals(DataTable changes)
        {
             CallMethod("SaveOrderApprovals", changes);
        }

        /// <summary>
        /// The string is returned as cast. A null result stays null and is not turned into an empty
        /// string.
        /// </summary>
        public string RepeatOrderApproval(int orderId)
        {
            return (string)CallMethod("RepeatOrderApproval", orderId);
        }

        /// <summary>
        /// Singular counterpart of GetOrderApprovals: it takes the same orderId, but the result is
        /// cast to MyItems instead of DataTable.
        /// </summary>
        public MyItems GetOrderApproval(int orderId)
        {
            return (MyItems)CallMethod("GetOrderApproval", orderId);
        }

        /// <summary>
        /// isApproved and AgreedAmountIMCP are nullable, and certificateBytes may be null. All five
        /// values go to CallMethod in this order without checks, so a null in any slot is sent as
        /// null rather than dropped.
        /// </summary>
        public void SaveOrderApproval(int orderId, bool? isApproved, string comment, byte[] certificateBytes, decimal? AgreedAmountIMCP)
        {
             CallMethod("SaveOrderApproval", orderId, isApproved, comment, certificateBytes, AgreedAmountIMCP);
        }

        /// <summary>
        /// Same shape as SaveOrderApproval without the certificate bytes. It is sent under its own
        /// method name, so the argument list shrinks from five values to four.
        /// </summary>
        public void SaveOrderApprovalWithoutCertificate(int orderId, bool? isApproved, string comment, decimal? AgreedAmountIMCP)
        {
             CallMethod("SaveOrderApprovalWithoutCertificate", orderId, isApproved, comment, AgreedAmountIMCP);
        }

        #endregion

        #region InterdepartmentalCommission
        /// <summary>
        /// Keyed only by commission type. It returns a whole DataSet, so a caller must know the
        /// table layout that comes back.
        /// </summary>
        public DataSet GetInterdepartmentalCommissionAdditionalData(int commissionTypeId)
        {
            return (DataSet)CallMethod("GetInterdepartmentalCommissionAdditionalData", commissionTypeId);
        }

        /// <summary>
        /// ordersId is sent as a single int[] argument. The result is unboxed to bool, so a null
        /// return throws NullReferenceException and a boxed value of any other type throws
        /// InvalidCastException.
        /// </summary>
        public bool CheckOrdersNeedInterdepartamentalCommission(int[] ordersId)
        {
            return (bool)CallMethod("CheckOrdersNeedInterdepartamentalCommission", ordersId);
        }

        /// <summary>
        /// Needs only the commission type, unlike GetInterdepartmentalCommissionData, which also
        /// takes an order and an optional session.
        /// </summary>
        public DataTable GetAllInterdepartmentalMembers(int commissionType_Id)
        {
            return (DataTable)CallMethod("GetAllInterdepartmentalMembers", commissionType_Id);
        }

        /// <summary>
        /// Keyed by session rather than by order. The caller must already hold a session id, for
        /// example one returned by GetCurrentInterdepartmentalCommissionSession.
        /// </summary>
        public DataTable GetInterdepartmentalMembersPreviousResults(int sessionId)
        {
            return (DataTable)CallMethod("GetInterdepartmentalMembersPreviousResults", sessionId);
        }

        /// <summary>
        /// sessionId may be null. The null still fills the third slot instead of being left out, so
        /// CallMethod always receives three values after the name.
        /// </summary>
        public DataSet GetInterdepartmentalCommissionData(int orderId, int commissionTypeId, int? sessionId)
        {
            return (DataSet)CallMethod("GetInterdepartmentalCommissionData", orderId, commissionTypeId, sessionId);
        }

        /// <summary>
        /// Takes the same first two keys as GetInterdepartmentalCommissionData, but has no session
        /// parameter and returns a typed object instead of a DataSet.
        /// </summary>
        public InterdepartmentalCommissionsDataClass GetInterdepartmentalCommissionDataClass(int orderId, int commissionTypeId)
        {
            return (InterdepartmentalCommissionsDataClass)CallMethod("GetInterdepartmentalCommissionDataClass", orderId, commissionTypeId);
        }

        /// <summary>
        /// Sends the DataSet as one argument and returns nothing. Any object CallMethod produces is
        /// ignored.
        /// </summary>
        public void SaveInterdepartmentalCommissionData(DataSet changes)
        {
             CallMethod("SaveInterdepartmentalCommissionData", changes);
        }

        /// <summary>
        /// userId is a string here, while the other identifiers in this region are integers. It is
        /// forwarded as given, including null.
        /// </summary>
        public DataTable CheckCanUserVoteLikeVirtualMember(string userId)
        {
            return (DataTable)CallMethod("CheckCanUserVoteLikeVirtualMember", userId);
        }

        /// <summary>
        /// Takes no arguments, so CallMethod receives only the name. An array cast succeeds for an
        /// InterdepartmentalCommissionOrder[] or, by array covariance, an array of a subclass. A
        /// plain object[] throws InvalidCastException.
        /// </summary>
        public InterdepartmentalCommissionOrder[] GetInterdepartmentalCommissionReestr()
        {
            return (InterdepartmentalCommissionOrder[])CallMethod("GetInterdepartmentalCommissionReestr");
        }
        #region InterdepartmentalComissionTemplate

        /// <summary>
        /// custId is nullable and is forwarded in the second slot even when null.
        /// </summary>
        public InterdepartmentalComissionTemplate[] GetInterdepartmentalComissionTemplates(int commissionTypeId, int? custId)
        {
            return (InterdepartmentalComissionTemplate[])CallMethod("GetInterdepartmentalComissionTemplates", commissionTypeId, custId);
        }

        /// <summary>
        /// Parameterless lookup cast to an array of MyItems. A null result stays null.
        /// </summary>
        public MyItems[] GetInterdepartmentalComissionTemplatesAdditionalData()
        {
            return (MyItems[])CallMethod("GetInterdepartmentalComissionTemplatesAdditionalData");
        }

        /// <summary>
        /// Fetches one template by id. This is the single-item form of
        /// GetInterdepartmentalComissionTemplates.
        /// </summary>
        public InterdepartmentalComissionTemplate GetInterdepartmentalComissionTemplateData(int id)
        {
            return (InterdepartmentalComissionTemplate)CallMethod("GetInterdepartmentalComissionTemplateData", id);
        }

        /// <summary>
        /// Void delete: nothing reports whether a row with this id existed, unless CallMethod
        /// throws.
        /// </summary>
        public void DeleteInterdepartmentalComissionTemplate(int id)
        {
             CallMethod("DeleteInterdepartmentalComissionTemplate", id);
        }

        /// <summary>
        /// The int? cast turns a null result into null and unboxes a boxed int. A boxed long would
        /// throw InvalidCastException, because unboxing needs the exact value type.
        /// </summary>
        public int? AddInterdepartmentalComissionTemplate(InterdepartmentalComissionTemplate template)
        {
            return (int?)CallMethod("AddInterdepartmentalComissionTemplate", template);
        }

        /// <summary>
        /// Same return handling as AddInterdepartmentalComissionTemplate. The whole template object
        /// is sent, not just its changed fields.
        /// </summary>
        public int? UpdateInterdepartmentalComissionTemplate(InterdepartmentalComissionTemplate template)
        {
            return (int?)CallMethod("UpdateInterdepartmentalComissionTemplate", template);
        }
        #endregion

        #region InterdepartmentalComissionSession
        /// <summary>
        /// Parameterless lookup whose result is cast to SessionDirectories.
        /// </summary>
        public SessionDirectories GetInterdepartmentalComissionSessionDirectories()
        {
            return (SessionDirectories)CallMethod("GetInterdepartmentalComissionSessionDirectories");
        }

        /// <summary>
        /// Returns null when CallMethod returns null. That is the only way this method can yield no
        /// session, because it has no fallback of its own.
        /// </summary>
        public int? GetCurrentInterdepartmentalCommissionSession(int orderId, int commissionTypeId)
        {
            return (int?)CallMethod("GetCurrentInterdepartmentalCommissionSession", orderId, commissionTypeId);
        }

        /// <summary>
        /// Lists sessions by order, while the add, update and delete calls below work on a single
        /// session object or id.
        /// </summary>
        public InterdepartmentalComissionSession[] GetInterdepartmentalComissionSessions(int orderId)
        {
            return (InterdepartmentalComissionSession[])CallMethod("GetInterdepartmentalComissionSessions", orderId);
        }

        /// <summary>
        /// Void delete by session id, with no result returned to the caller.
        /// </summary>
        public void DeleteInterdepartmentalComissionSession(int id)
        {
             CallMethod("DeleteInterdepartmentalComissionSession", id);
        }

        /// <summary>
        /// Follows the same int? handling as the template add. A boxed int becomes a value, and
        /// null stays null.
        /// </summary>
        public int? AddInterdepartmentalComissionSession(InterdepartmentalComissionSession session)
        {
            return (int?)CallMethod("AddInterdepartmentalComissionSession", session);
        }

        /// <summary>
        /// The whole session object is sent, and the nullable id-like result is cast the same way
        /// as in AddInterdepartmentalComissionSession.
        /// </summary>
        public int? UpdateInterdepartmentalComissionSession(InterdepartmentalComissionSession session)
        {
            return (int?)CallMethod("UpdateInterdepartmentalComissionSession", session);
        }

        /// <summary>
        /// Lists attached documents for the given rowId, cast to AttachedDocument[].
        /// </summary>
        public AttachedDocument[] InterdepartmentalComissionSessionDocumentFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod("InterdepartmentalComissionSessionDocumentFetch", rowId);
        }

        /// <summary>
        /// Parameterless lookup of document types.
        /// </summary>
        public AttachedDocumentType[] InterdepartmentalComissionSessionDocumentTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod("InterdepartmentalComissionSessionDocumentTypeFetch");
        }

        /// <summary>
        /// The dictionary is sent as one argument, keyed by document with a Guid value per entry.
        /// The method returns the ErrorMessage array as cast, which may be null or empty.
        /// </summary>
        public ErrorMessage[] TempFilesInterdepartmentalComissionSessionDocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            return (ErrorMessage[])CallMethod("TempFilesInterdepartmentalComissionSessionDocumentSave", docs);
        }

        /// <summary>
        /// Returns file information for one document. The companion
        /// GetFilePartFromInterdepartmentalComissionSession takes the same docId plus a part
        /// number.
        /// </summary>
        public DownloadFileInfo GetDownloadFileInfoFromInterdepartmentalComissionSession(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromInterdepartmentalComissionSession", docId);
        }

        /// <summary>
        /// Neither docId nor partNumber is checked here. A part number outside whatever range
        /// applies is still sent, and the byte array comes back as cast.
        /// </summary>
        public byte[] GetFilePartFromInterdepartmentalComissionSession(int docId, int partNumber)
        {
            return (byte[])CallMethod("GetFilePartFromInterdepartmentalComissionSession", docId, partNumber);
        }

        /// <summary>
        /// Signature counterpart of InterdepartmentalComissionSessionDocumentFetch, keyed by the
        /// same kind of rowId.
        /// </summary>
        public AttachedDocumentSign[] InterdepartmentalComissionSessionDocSignFetch(int rowId)
        {
            return (AttachedDocumentSign[])CallMethod("InterdepartmentalComissionSessionDocSignFetch", rowId);
        }

        /// <summary>
        /// Same pattern as TempFilesInterdepartmentalComissionSessionDocumentSave, but the
        /// dictionary keys are signatures instead of documents.
        /// </summary>
        public ErrorMessage[] TempFilesInterdepartmentalComissionSessionDocSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns)
        {
            return (ErrorMessage[])CallMethod("TempFilesInterdepartmentalComissionSessionDocSignSave", docSigns);
        }

        /// <summary>
        /// Sends the whole AttachedDocument array as the argument and returns the ErrorMessage
        /// array unchanged.
        /// </summary>
        public ErrorMessage[] InterdepartmentalComissionSessionDocSignDetach(AttachedDocument[] attachedDocuments)
        {
            return (ErrorMessage[])CallMethod("InterdepartmentalComissionSessionDocSignDetach", attachedDocuments);
        }

        /// <summary>
        /// Lists signatures for the given id as SignDataClass[]. The signId values used by the next
        /// two methods come from here.
        /// </summary>
        public SignDataClass[] GetInterdepartmentalComissionSessionDocSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetInterdepartmentalComissionSessionDocSignsList", id);
        }       

        /// <summary>
        /// Returns the signed data as raw bytes for one signId.
        /// </summary>
        public byte[] GetSignedInterdepartmentalComissionSessionDocData(int signId)
        {
            return (byte[])CallMethod("GetSignedInterdepartmentalComissionSessionDocData", signId);
        }

        /// <summary>
        /// Unboxed to bool, so a null result throws NullReferenceException instead of reading as
        /// false.
        /// </summary>
        public bool InterdepartmentalComissionSessionDocSignatureValidation(int signId)
        {
            return (bool)CallMethod("InterdepartmentalComissionSessionDocSignatureValidation", signId);
        }

        /// <summary>
        /// All four values, including the body byte array, are passed in order. Nothing is
        /// returned, so success is shown only by the absence of an exception.
        /// </summary>
        public void AddInterdepartmentalComissionSessionProtocol(int sessionId, string documentName, int docTypeId, byte[] body)
        {
             CallMethod("AddInterdepartmentalComissionSessionProtocol", sessionId, documentName, docTypeId, body);
        }
        #endregion

        #endregion

        #region CompetitionOOSFields
        /// <summary>
        /// Unboxed to int, so a null result throws NullReferenceException and a boxed long throws
        /// InvalidCastException. A count of zero can only come back as a real 0.
        /// </summary>
        public int CountJnvlpByMnn(MnnCatalogItem mnnCatalogItem)
        {
            return (int)CallMethod("CountJnvlpByMnn", mnnCatalogItem);
        }
        #endregion
        #region Public discussion

        /// <summary>
        /// The dictionary is cast directly, and its keys are int. The two status dictionaries that
        /// follow use string keys.
        /// </summary>
        public Dictionary<int, string> GetPublicDiscussionDecisionDictionary()
        {
            return (Dictionary<int, string>)CallMethod("GetPublicDiscussionDecisionDictionary");
        }

        /// <summary>
        /// String-keyed dictionary. A Dictionary with other type arguments would fail the cast with
        /// InvalidCastException.
        /// </summary>
        public Dictionary<string, string> GetPublicDiscussionAnswerStatusesDictionary()
        {
            return (Dictionary<string, string>)CallMethod("GetPublicDiscussionAnswerStatusesDictionary");
        }

        /// <summary>
        /// Same shape as GetPublicDiscussionAnswerStatusesDictionary, sent under its own method
        /// name.
        /// </summary>
        public Dictionary<string, string> GetPublicDiscussionCommentStatusesDictionary()
        {
            return (Dictionary<string, string>)CallMethod("GetPublicDiscussionCommentStatusesDictionary");
        }
        /// <summary>
        /// Fetches one discussion by id. SavePublicDiscussion sends back an object of the same
        /// type.
        /// </summary>
        public PublicDiscussion GetPublicDiscussion(int publicDiscussionId)
        {
            return (PublicDiscussion)CallMethod("GetPublicDiscussion", publicDiscussionId);
        }

        /// <summary>
        /// Both fileName and type are strings forwarded as given, and the file content returns as a
        /// byte array.
        /// </summary>
        public byte[] GetPublicDiscussionDocumentBody(string fileName, string type)
        {
            return (byte[])CallMethod("GetPublicDiscussionDocumentBody", fileName, type);
        }
        /// <summary>
        /// Void save of the whole discussion object.
        /// </summary>
        public void SavePublicDiscussion(PublicDiscussion publicDiscussion)
        {
             CallMethod("SavePublicDiscussion", publicDiscussion);
        }

        /// <summary>
        /// agency is nullable and is forwarded even when null.
        /// </summary>
        public DataSet GetPublicDiscussionsAdditionalData(int? agency)
        {
            return (DataSet)CallMethod("GetPublicDiscussionsAdditionalData", agency);
        }

        /// <summary>
        /// Paged query with the same four-argument shape as GetOrderDocuments. Row numbers and
        /// counts pass through unchecked.
        /// </summary>
        public DataSet GetPublicDiscussions(FilterDictionary filterData, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetPublicDiscussions", filterData, authorizedId, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// changeStatus is forwarded together with newStatus, so one call shape serves both a check
        /// with a status change and a check without one.
        /// </summary>
        public ErrorMessage[] CheckPublicDiscussion(int id, string newStatus, bool changeStatus)
        {
            return (ErrorMessage[])CallMethod("CheckPublicDiscussion", id, newStatus, changeStatus);
        }

        /// <summary>
        /// Takes several ids at once, unlike CheckPublicDiscussion, and returns a single string for
        /// the whole batch.
        /// </summary>
        public string ChangePublicDiscussionStatus(int[] ids, string newStatus)
        {
            return (string)CallMethod("ChangePublicDiscussionStatus", ids, newStatus);
        }
        #endregion
        #region CondoneJustify

        /// <summary>
        /// Загрузка списка объекта классификатора Qualifier
        /// </summary>
        /// <param name="agency">Id учреждения</param>
        /// <returns>Список объектов Qualifier</returns>
        public List<Qualifier> LoadQualifiers(int? agency)
        {
            // agency may be null and is sent as null. The result is cast to List<Qualifier>, so an
            // array of Qualifier would throw InvalidCastException.
            return (List<Qualifier>)CallMethod("LoadQualifiers", agency);
        }

        #endregion

        #region Certificate

        /// <summary>
        /// Возвращает список сертификатов удаленно
        /// </summary>
        public List<CertificateItem> GetCertificates(int rowsPerPage, int pageNumber, string orderBy, CertificateItemFilter filter = null, bool shortversion = false)
        {
            // filter and shortversion are always sent, even when the defaults null and false are
            // used, so CallMethod receives five values after the name.
            return
                (List<CertificateItem>)CallMethod("GetCertificates", rowsPerPage, pageNumber, orderBy, filter, shortversion);
        }
        #endregion
        #region DrugPurchacePosition
        /// <summary>
        /// Получение списка позиций из плана-графика с препаратами с такими Мнн
        /// </summary>
        /// <param name="code">код кода ОКПД</param>
        /// <param name="name">наименование МНН</param>
        public List<DrugPurchasePosition> GetDrugPurchasePositionsByOkpdCodeAndMnnName(int code, string name)
        {
            // The int code and string name are forwarded in this order, and the list is returned
            // as cast.
            return (List<DrugPurchasePosition>)CallMethod("GetDrugPurchasePositionsByOkpdCodeAndMnnName", code, name);
        }
        #endregion

        #region CoopCompTemplate
        /// <summary>
        /// custId and isCooperativeCompetiton are nullable and keep their slots when null.
        /// </summary>
        public CoopCompTemplateData GetCoopCompTemplateData(int id, int? custId, bool? isCooperativeCompetiton)
        {
            return (CoopCompTemplateData)CallMethod("GetCoopCompTemplateData", id, custId, isCooperativeCompetiton);
        }

        /// <summary>
        /// Directories are fetched by template id. GetCoopCompTemplateDocumentsDirectories below
        /// takes no id.
        /// </summary>
        public CoopCompTemplateDirectories GetCoopCompTemplateDirectories(int id)
        {
            return (CoopCompTemplateDirectories)CallMethod("GetCoopCompTemplateDirectories", id);
        }

        /// <summary>
        /// Returns an int?, cast the same way as the other nullable-id results in this class.
        /// </summary>
        public int? SaveCoopCompTemplateData(CoopCompTemplateData data)
        {
            return (int?)CallMethod("SaveCoopCompTemplateData", data);
        }

        /// <summary>
        /// Same argument shape as CheckPublicDiscussion, but returns List&lt;ErrorMessage&gt;
        /// instead of an array.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplate(int id, string status, bool changeStatus)
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplate", id, status, changeStatus);
        }

        /// <summary>
        /// comment defaults to null and is still sent as the third value. The result is unboxed to
        /// bool, so a null return throws.
        /// </summary>
        public bool ChangeCoopCompTemplateStatus(int[] ids, string newStatus, string comment = null)
        {
            return (bool)CallMethod("ChangeCoopCompTemplateStatus", ids, newStatus, comment);
        }

        /// <summary>
        /// posIds is a single string, not an array. It is forwarded together with templateId and
        /// the nullable agencyId.
        /// </summary>
        public PlanPos2020Data CreatePlanPosFromTemplate(int templateId, string posIds, int? agencyId)
        {
            return (PlanPos2020Data)CallMethod("CreatePlanPosFromTemplate", templateId, posIds, agencyId);
        }

        /// <summary>
        /// planRootId defaults to null via default(int?) and is always sent, so callers that omit
        /// it still produce a two-value call.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplateBeforePlanPosCreation(int templateId, int? planRootId = default(int?))
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplateBeforePlanPosCreation", templateId, planRootId);
        }

        /// <summary>
        /// The parameter is named contractId, but it is sent in the only slot after the name, just
        /// like the template ids elsewhere.
        /// </summary>
        public CoopCompTemplateDocumentsData GetCoopCompTemplateDocumentsData(int contractId)
        {
            return (CoopCompTemplateDocumentsData)CallMethod("GetCoopCompTemplateDocumentsData", contractId);
        }

        /// <summary>
        /// Parameterless list lookup of document types.
        /// </summary>
        public List<CoopCompTemplateDocType> GetCoopCompTemplateDocumentsDirectories()
        {
            return (List<CoopCompTemplateDocType>)CallMethod("GetCoopCompTemplateDocumentsDirectories");
        }

        /// <summary>
        /// Void save of the documents object.
        /// </summary>
        public void SaveCoopCompTemplateDocuments(CoopCompTemplateDocumentsData documentsData)
        {
             CallMethod("SaveCoopCompTemplateDocuments", documentsData);
        }

        /// <summary>
        /// Returns the file body bytes for one document id.
        /// </summary>
        public byte[] FetchCoopCompTemplateDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchCoopCompTemplateDocFileBody", documentId);
        }

        /// <summary>
        /// Sends the body bytes, extension and templateId in that order, and returns the string as
        /// cast.
        /// </summary>
        public string UploadCoopCompTemplateDocument(byte[] fileBody, string extension, int templateId)
        {
            return (string)CallMethod("UploadCoopCompTemplateDocument", fileBody, extension, templateId);
        }

        /// <summary>
        /// agency is nullable and is forwarded as given.
        /// </summary>
        public DataSet GetCoopCompTemplatesAdditionalData(int? agency)
        {
            return (DataSet)CallMethod("GetCoopCompTemplatesAdditionalData", agency);
        }

        /// <summary>
        /// This and GetStandardTemplateStatuses have the same shape and differ only in the method
        /// name sent.
        /// </summary>
        public List<ObjectStatus> GetCoopCompTemplateStatuses(int? agency)
        {
            return (List<ObjectStatus>)CallMethod("GetCoopCompTemplateStatuses", agency);
        }

        /// <summary>
        /// Same as GetCoopCompTemplateStatuses, but under a separate name.
        /// </summary>
        public List<ObjectStatus> GetStandardTemplateStatuses(int? agency)
        {
            return (List<ObjectStatus>)CallMethod("GetStandardTemplateStatuses", agency);
        }

        /// <summary>
        /// Paged query shaped like GetOrderDocuments.
        /// </summary>
        public DataSet GetCoopCompTemplates(FilterDictionary filterData, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetCoopCompTemplates", filterData, authorizedId, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// Standard-template counterpart of GetCoopCompTemplatesAdditionalData.
        /// </summary>
        public DataSet GetStandardTemplatesAdditionalData(int? agency)
        {
            return (DataSet)CallMethod("GetStandardTemplatesAdditionalData", agency);
        }

        /// <summary>
        /// Paged query with the same four arguments as GetCoopCompTemplates.
        /// </summary>
        public DataSet GetPurchaseTemplates(FilterDictionary filterData, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetPurchaseTemplates", filterData, authorizedId, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// Cast to bool?, so a null result comes back as null instead of throwing. This differs
        /// from the plain bool casts elsewhere in this class.
        /// </summary>
        public bool? DeleteCoopCompTemplates(int[] ids)
        {
            return (bool?)CallMethod("DeleteCoopCompTemplates", ids);
        }

        /// <summary>
        /// Returns the same type as GetCoopCompTemplateData, but the call takes only the id.
        /// </summary>
        public CoopCompTemplateData GetCoopCompTemplatePositions(int id)
        {
            return (CoopCompTemplateData)CallMethod("GetCoopCompTemplatePositions", id);
        }

        /// <summary>
        /// Reads read-only field settings for one template. SaveCoopCompTemplateReadOnlyFields
        /// sends an object of the same type back.
        /// </summary>
        public PlanReadOnlyFields GetCoopCompTemplateReadOnlyFields(int templateId)
        {
            return (PlanReadOnlyFields)CallMethod("GetCoopCompTemplateReadOnlyFields", templateId);
        }

        /// <summary>
        /// Nullable-id result, cast as in the other save methods.
        /// </summary>
        public int? SaveCoopCompTemplateReadOnlyFields(PlanReadOnlyFields fields)
        {
            return (int?)CallMethod("SaveCoopCompTemplateReadOnlyFields", fields);
        }

        /// <summary>
        /// Returns the copy's result as int?, and null when CallMethod returns null.
        /// </summary>
        public int? CopyCoopCompTemplate(int templateId)
        {
            return (int?)CallMethod("CopyCoopCompTemplate", templateId);
        }

        /// <summary>
        /// This overload and the next send the same method name. They differ only in whether
        /// notificationIds follows templateId, so CallMethod receives one or two values.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplateBeforePurchasePlanPosCreation(int templateId)
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplateBeforePurchasePlanPosCreation", templateId);
        }

        /// <summary>
        /// Two-value form of the check. notificationIds is a single string, and a null string is
        /// sent as null.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplateBeforePurchasePlanPosCreation(int templateId, string notificationIds)
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplateBeforePurchasePlanPosCreation", templateId, notificationIds);
        }

        /// <summary>
        /// Takes the same templateId and notificationIds pair as the two-value check above.
        /// </summary>
        public PurchasePositionData CreatePurchasePlanPosFromTemplate(int templateId, string notificationIds)
        {
            return (PurchasePositionData)CallMethod("CreatePurchasePlanPosFromTemplate", templateId, notificationIds);
        }

        /// <summary>
        /// Three-value overload. methodCode is long?, and a null value is still sent in the second
        /// slot.
        /// </summary>
        public int? CreateOrderFromCoopCompTemplate(int id, long? methodCode, int? customerId)
        {
            return (int?)CallMethod("CreateOrderFromCoopCompTemplate", id, methodCode, customerId);
        }

        /// <summary>
        /// Two-value overload under the same name. Leaving out methodCode changes the argument
        /// count, and nothing here fills in a default for it.
        /// </summary>
        public int? CreateOrderFromCoopCompTemplate(int id, int? customerId)
        {
            return (int?)CallMethod("CreateOrderFromCoopCompTemplate", id, customerId);
        }
        

        /// <summary>
        /// orderId is nullable and keeps its slot when null.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplateBeforeOrderCreation(int id, int? orderId)
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplateBeforeOrderCreation", id, orderId);
        }

        /// <summary>
        /// All three parameters are nullable and are forwarded in order.
        /// </summary>
        public CoopCompTemplateCollection GetCoopCompTemplateForPurchasePlan(int? customerId, bool? forJointTrades, int? posId)
        {
            return (CoopCompTemplateCollection)CallMethod("GetCoopCompTemplateForPurchasePlan", customerId, forJointTrades, posId);
        }

        /// <summary>
        /// Paged lookup without the authorizedId that the DataSet queries take.
        /// </summary>
        public CoopCompTemplateCollection GetCoopCompTemplateForTenderPlan(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return
                (CoopCompTemplateCollection)
                    CallMethod("GetCoopCompTemplateForTenderPlan", filterCollection, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// mode is a plain int forwarded without range checks, alongside the certificate bytes.
        /// </summary>
        public List<ErrorMessage> CheckCoopCompTemplateDocBeforeSign(int documentId, byte[] certData, int mode)
        {
            return (List<ErrorMessage>)CallMethod("CheckCoopCompTemplateDocBeforeSign", documentId, certData, mode);
        }

        /// <summary>
        /// Sends the certificate bytes and signature bytes separately, and returns the result as
        /// int?.
        /// </summary>
        public int? AddCoopCompTemplateDocSign(int documentId, byte[] certData, byte[] signatureMessage)
        {
            return
                (int?)CallMethod("AddCoopCompTemplateDocSign", documentId, certData, signatureMessage);
        }

        /// <summary>
        /// Unboxed to int, so a null result throws NullReferenceException. detachAll is sent as
        /// given.
        /// </summary>
        public int DetachCoopCompTemplateDocSign(int documentId, bool detachAll)
        {
            return (int)CallMethod("DetachCoopCompTemplateDocSign", documentId, detachAll);
        }

        /// <summary>
        /// Each result is a Tuple of int, string and string. A list with other tuple types fails
        /// the cast.
        /// </summary>
        public List<Tuple<int, string, string>> GetMNNsByCodes(List<string> codes)
        {
            return
                (List<Tuple<int, string, string>>)CallMethod("GetMNNsByCodes", codes);
        }

        /// <summary>
        /// Dictionary values are Tuple&lt;string, int, int&gt;, and the exact type arguments must
        /// match for the cast to succeed.
        /// </summary>
        public Dictionary<int, Tuple<string, int, int>> GetProhibitionsForCoopCompTemplateImport()
        {
            return (Dictionary<int, Tuple<string, int, int>>)CallMethod("GetProhibitionsForCoopCompTemplateImport");
        }

        /// <summary>
        /// Parameterless import lookup with an int-keyed string dictionary.
        /// </summary>
        public Dictionary<int, string> GetPreferencesForCoopCompTemplateImport()
        {
            return (Dictionary<int, string>)CallMethod("GetPreferencesForCoopCompTemplateImport");
        }



        /// <summary>
        /// Looks up by names only. GetOKEUsByNamesOrRusNames below sends the same list under a
        /// different method name.
        /// </summary>
        public Dictionary<int, string> GetOKEUsByNames(List<string> names)
        {
            return (Dictionary<int, string>)CallMethod("GetOKEUsByNames", names);
        }

        /// <summary>
        /// Returns the characteristics list for one truId.
        /// </summary>
        public List<TruCharacteristic> GetTruDefaultCharacteristics(int truId)
        {
            return (List<TruCharacteristic>)CallMethod("GetTruDefaultCharacteristics", truId);
        }

        /// <summary>
        /// Same argument and return types as GetOKEUsByNames.
        /// </summary>
        public Dictionary<int, string> GetOKEUsByNamesOrRusNames(List<string> names)
        {
            return (Dictionary<int, string>)CallMethod("GetOKEUsByNamesOrRusNames", names);
        }

        /// <summary>
        /// This and GetTruNodesByCodes take the same list of code strings and return
        /// List&lt;CatalogCrossLink&gt;.
        /// </summary>
        public List<CatalogCrossLink> GetOkpdNodesByCodes(List<string> codes)
        {
            return (List<CatalogCrossLink>)CallMethod("GetOkpdNodesByCodes", codes);
        }

        /// <summary>
        /// Same shape as GetOkpdNodesByCodes, sent under its own name.
        /// </summary>
        public List<CatalogCrossLink> GetTruNodesByCodes(List<string> codes)
        {
            return (List<CatalogCrossLink>)CallMethod("GetTruNodesByCodes", codes);
        }

        /// <summary>
        /// truId is nullable and is sent as null when absent.
        /// </summary>
        public List<CatalogCrossLink> GetOkpdNodesByTru(int? truId)
        {
            return (List<CatalogCrossLink>)CallMethod("GetOkpdNodesByTru", truId);
        }

        #region CoopCompTemplate signs

        /// <summary>
        /// Lists signatures for one document. The signId values used by the next two methods come
        /// from here.
        /// </summary>
        public SignDataClass[] GetCoopCompTemplateDocSignsList(int documentId)
        {
            return (SignDataClass[])CallMethod("GetCoopCompTemplateDocSignsList", documentId);
        }       

        /// <summary>
        /// Returns signed data bytes for one signId.
        /// </summary>
        public byte[] GetSignedCoopCompTemplateDocData(int signId)
        {
            return (byte[])CallMethod("GetSignedCoopCompTemplateDocData", signId);
        }

        /// <summary>
        /// Unboxed to bool, so a null result throws NullReferenceException.
        /// </summary>
        public bool CheckCoopCompTemplateDocSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckCoopCompTemplateDocSignatureValidation", signId);
        }

        #endregion
        #region добавление позиции плана закупок из заявки

        /// <summary>
        /// Parameterless list of plan periods.
        /// </summary>
        public List<PlanPeriod> GetPlanPeriods()
        {
            return (List<PlanPeriod>)CallMethod("GetPlanPeriods");
        }

        /// <summary>
        /// custId is a plain int here, not nullable.
        /// </summary>
        public List<HeadAttrib> GetHeadAttribsForCoopFromPrelimnNeeds(int custId)
        {
            return (List<HeadAttrib>)CallMethod("GetHeadAttribsForCoopFromPrelimnNeeds", custId);
        }

        /// <summary>
        /// Void call linking templateId and lotId, with nothing returned.
        /// </summary>
        public void SaveCoopCompTemplatePrelimNeedLotCross(int templateId, int lotId)
        {
             CallMethod("SaveCoopCompTemplatePrelimNeedLotCross", templateId, lotId);
        }
        /// <summary>
        /// Unboxed to int, so a null result throws instead of yielding 0.
        /// </summary>
        public int GetOkpdIdFromTruId(int truId)
        {
            return (int)CallMethod("GetOkpdIdFromTruId", truId);
        }
        /// <summary>
        /// Same unboxing rule as GetOkpdIdFromTruId.
        /// </summary>
        public int GetOkpdIdFromMnnId(int mnnId)
        {
            return (int)CallMethod("GetOkpdIdFromMnnId", mnnId);
        }

        /// <summary>
        /// eisCode is a string, and the result is int?, which may be null.
        /// </summary>
        public int? GetPlanBankingSupportId(string eisCode)
        {
            return (int?)CallMethod("GetPlanBankingSupportId", eisCode);
        }

        /// <summary>
        /// Cast to long?, so a boxed int result would throw InvalidCastException, because unboxing
        /// needs the exact type.
        /// </summary>
        public long? GetPlacingWayId(int compType)
        {
            return (long?)CallMethod("GetPlacingWayId", compType);
        }

        /// <summary>
        /// Parameterless call that returns an int? id.
        /// </summary>
        public int? GetGosAgencyId()
        {
            return (int?)CallMethod("GetGosAgencyId");
        }

        /// <summary>
        /// Same shape as GetGosAgencyId.
        /// </summary>
        public int? GetMinZdravId()
        {
            return (int?)CallMethod("GetMinZdravId");
        }


        /// <summary>
        /// Lists positions for one lot id.
        /// </summary>
        public List<PrelimNeedPosition> GetPrelimNeedPositionsFromLot(int prelimNeedLotId)
        {
            return (List<PrelimNeedPosition>)CallMethod("GetPrelimNeedPositionsFromLot", prelimNeedLotId);
        }

        /// <summary>
        /// Paged lookup returning a typed list rather than a DataSet.
        /// </summary>
        public List<PrelimNeedLot> GetPrelimNeedLotsForCoompCompTemplate(FilterDictionary filterData, int startRowNumber, int selectRowCount)
        {
            return (List<PrelimNeedLot>)CallMethod("GetPrelimNeedLotsForCoompCompTemplate", filterData, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// Same paging arguments as GetPrelimNeedLotsForCoompCompTemplate, but returns positions.
        /// </summary>
        public List<PrelimNeedPosition> GetPrelimNeedPositionsForCoompCompTemplate(FilterDictionary filterData, int startRowNumber, int selectRowCount)
        {
            return (List<PrelimNeedPosition>)CallMethod("GetPrelimNeedPositionsForCoompCompTemplate", filterData, startRowNumber, selectRowCount);
        }

        /// <summary>
        /// Sends a CoopCompTemplateData object, as SaveCoopCompTemplateData does, but under its own
        /// method name.
        /// </summary>
        public int? CreateCoopCompTemplateDataFromPrelimNeed(CoopCompTemplateData data)
        {
            return (int?)CallMethod("CreateCoopCompTemplateDataFromPrelimNeed", data);
        }

        #endregion
        #endregion

        /// <summary>
        /// This and the next two methods sit outside every region. Each takes no arguments and
        /// returns a typed array.
        /// </summary>
        public AISAttrib[] CompetitionOOSFields_GetAISAttribs()
        {
            return (AISAttrib[])CallMethod("CompetitionOOSFields_GetAISAttribs");
        }

        /// <summary>
        /// Parameterless array lookup, with the result cast to OOSCompType[].
        /// </summary>
        public OOSCompType[] CompetitionOOSFields_GetCompetitionTypes()
        {
            return (OOSCompType[])CallMethod("CompetitionOOSFields_GetCompetitionTypes");
        }

        /// <summary>
        /// Parameterless array lookup, with the result cast to OOSCondition[].
        /// </summary>
        public OOSCondition[] CompetitionOOSFields_GetCompetitionOOSConditions()
        {
            return (OOSCondition[])CallMethod("CompetitionOOSFields_GetCompetitionOOSConditions");
        }
    }
}
