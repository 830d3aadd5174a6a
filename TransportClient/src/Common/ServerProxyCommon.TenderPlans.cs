/*
 * Gives client code typed methods for uniform heads, competition execution, drug and catalog
 * lookups, plan positions, tender plans, cooperation, plan documents and signatures, and plan
 * export. Every method forwards its arguments to CallMethod under a string equal to its own name
 * and casts the returned object to its declared type. None of them keeps state, checks its inputs
 * or catches errors, so validation and failures come from the remote side or from the cast.
 * Overloads share one remote name and differ only in the number and types of the values they send.
 * Nothing here makes a Check method run before the action it is named after; any such order is
 * left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Velvotra.Transport.Client;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        #region Uniform_Head
        
		/// <summary>
		/// The enum is cast to int before sending, so the remote side receives a plain number, not
		/// the enum. Both values travel in an explicit object array. A null reply passes through
		/// the array cast as null, while a reply of any other type throws InvalidCastException.
		/// </summary>
		public Uniform_Head[] GetUniform_Head(Uniform_Head.TypeEnum type, int entityId)
        {
            return (Uniform_Head[])CallMethod("GetUniform_Head", new object[] { (int)type, entityId });
        }
		/// <summary>
		/// The reply is unboxed to bool, so a null reply throws NullReferenceException here instead
		/// of reading as false. The type is again sent as its int value, matching the read above.
		/// </summary>
		public bool SetUniform_Head(Uniform_Head.TypeEnum type, int entityId, Uniform_Head[] values)
        {
            return (bool)CallMethod("SetUniform_Head", new object[] { (int)type, entityId, values });
        }
        #endregion

        #region CompetitionExecution and drug list

        /// <summary>
        /// Reads by a competition id, while the matching setter below takes an entity id. A null
        /// reply comes back as a null array.
        /// </summary>
        public PaymentCalendar[] GetCompetitionExecution(int compId)
        {
            return (PaymentCalendar[])CallMethod("GetCompetitionExecution", compId);
        }

        /// <summary>
        /// Any value CallMethod returns is dropped, so success cannot be read from this method's
        /// result.
        /// </summary>
        public void SetCompetitionExecution(int entityId, PaymentCalendar[] values)
        {
            CallMethod("SetCompetitionExecution", entityId, values);
        }

        /// <summary>
        /// Start row and row count reach the remote side unchanged, with no range check here. For
        /// example, selectRowCount 0 or a negative start is sent as is. The DataSet's table layout
        /// is defined remotely.
        /// </summary>
        public DataSet GetDrugList(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetDrugList", new object[] { filterCollection, startRowNumber, selectRowCount });
        }

        #endregion

        #region MnnCatalogItem entity
        /// <summary>
        /// Uses the same filter, start row and row count shape as the drug list, but the reply is
        /// cast to the typed MnnCatalogData container instead of a DataSet.
        /// </summary>
        public MnnCatalogData GetMnnCatalogItems(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (MnnCatalogData)CallMethod("GetMnnCatalogItems", new object[] { filterCollection, startRowNumber, selectRowCount });            
        }

        #endregion

        #region MNNTradeName Entity
        public MNNTradeNameData GetMNNTradeNameData(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (MNNTradeNameData)CallMethod("GetMNNTradeNameData", new object[] { filterCollection, startRowNumber, selectRowCount });
        }
        #endregion

        #region CommonDrugPurchasePosition entity

        /// <summary>
        /// Paged query into a typed container. The by-id read below returns a single position, and
        /// the interchange-group query takes the same three arguments under a different remote
        /// name.
        /// </summary>
        public CommonDrugPurchasePositionData GetCommonDrugPurchasePositions(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (CommonDrugPurchasePositionData)CallMethod("GetCommonDrugPurchasePositions", new object[] { filterCollection, startRowNumber, selectRowCount });
        }

        public CommonDrugPurchasePosition GetCommonDrugPurchasePosition(int id)
        {
            return (CommonDrugPurchasePosition)CallMethod("GetCommonDrugPurchasePosition", id);
        }

        /// <summary>
        /// The argument list is identical to GetCommonDrugPurchasePositions, so only the remote
        /// name decides which grouping is applied.
        /// </summary>
        public CommonDrugPurchasePositionData GetCommonDrugPurchasePositionsByInterchangeGroup(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (CommonDrugPurchasePositionData)CallMethod("GetCommonDrugPurchasePositionsByInterchangeGroup", new object[] { filterCollection, startRowNumber, selectRowCount });
        }

        #endregion        

        #region TRUCatalogItem Entity
        public TRUCatalogData GetTRUCatalogData(FilterDictionary filterCollection, int startRowNumber, int selectRowCount)
        {
            return (TRUCatalogData)CallMethod("GetTRUCatalogData", new object[] { filterCollection, startRowNumber, selectRowCount });
        }
        #endregion
                        
        #region Plan methods
        
        /// <summary>
        /// The reply is cast to int?, so a null reply yields null rather than an exception. This
        /// differs from the plain int methods in this class.
        /// </summary>
        public int? CreateCopyPlanPos(int planPosId, bool change)
        {            
            return (int?)CallMethod("CreateCopyPlanPos", planPosId, change);
        }

        /// <summary>
        /// The reply must be a List&lt;ErrorMessage&gt;; an array or another collection type would
        /// fail the cast.
        /// </summary>
        public List<ErrorMessage> CheckPlanPosBeforeCopy(int planPosId)
        {
            return (List<ErrorMessage>)CallMethod("CheckPlanPosBeforeCopy", planPosId);
        }
        
        /// <summary>
        /// A null agency is forwarded as null. The reply is cast to the full package type.
        /// </summary>
        public SimplePlanPosFullPackage CreateAndReturnCopyPlanPos(int planPosId, int? Agency)
        {
            return (SimplePlanPosFullPackage)CallMethod("CreateAndReturnCopyPlanPos", planPosId, Agency);
        }

        /// <summary>
        /// Shares the remote name "ChangePlanPos" with the two-argument overload further down,
        /// which returns int? instead of a package. The remote side tells them apart only by the
        /// argument count.
        /// </summary>
        public SimplePlanPosFullPackage ChangePlanPos(int planPosId, int? agency, bool byEconomy)
        {            
            return (SimplePlanPosFullPackage)CallMethod("ChangePlanPos", planPosId, agency, byEconomy);
        }

        public SimplePlanPosFullPackage GetSimplePlanDataWithInfo(int planPosId, int? agency)
        {
            return (SimplePlanPosFullPackage)CallMethod("GetSimplePlanDataWithInfo", planPosId, agency);
        }

        /// <summary>
        /// The agency is the only value sent, null included. The caller reads the returned DataSet
        /// by table and column names defined remotely.
        /// </summary>
        public DataSet GetPlanningInfoWPF(int? agency)
        {
            return (DataSet)CallMethod("GetPlanningInfoWPF", agency);
        }

        /// <summary>
        /// The nullable authorizedId sits between the filter and the paging values. Callers must
        /// keep this order, because the array is positional.
        /// </summary>
        public DataSet GetPlan(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetPlan", new object[]{filterDictionary, authorizedId, startRowNumber, selectRowCount});
        }

        /// <summary>
        /// The ids travel as one string that is not parsed or checked here, so its format is
        /// whatever the remote method accepts.
        /// </summary>
        public int GetPlanPositionCount(string planPosIds)
        {
            return (int)CallMethod("GetPlanPositionCount", planPosIds);
        }

        public int GetPlanPositionCountByOrder(int id)
        {
            return (int)CallMethod("GetPlanPositionCountByOrder", id);
        }

        public int GetCoopOrderNewPositionCount(int id)
        {
            return (int)CallMethod("GetCoopOrderNewPositionCount", id);
        }        
        #endregion

        #region Cooperation methods

        /// <summary>
        /// Unlike the other paged calls, the filters come last and the row values follow the
        /// customer id and flag. The order must match the remote signature.
        /// </summary>
        public DataSet GetCooperativeCompPositions(int cust_id, bool onlyactual, int startRowNumber, int rowsInPage, FilterDictionary filters)
        {
            return (DataSet)CallMethod("GetCooperativeCompPositions", cust_id, onlyactual, startRowNumber, rowsInPage, filters);
        }

        /// <summary>
        /// Sends the DataSet of changes whole and drops any reply.
        /// </summary>
        public void UpdateCooperativeCompPositions(DataSet changes)
        {
            CallMethod("UpdateCooperativeCompPositions", changes);
        }

        #endregion

        #region TenderPlan Methods
                   
        /// <summary>
        /// Returns the default head attributes for a template id as an array. A null reply gives
        /// null.
        /// </summary>
        public PlanHeadAttrib[] GetPlanHeadDefault(int templateId)
        {
            return (PlanHeadAttrib[])CallMethod("GetPlanHeadDefault", templateId);
        }

        public TenderPlanWithInfo GetTenderPlanWithInfo(int custId, int periodId)
        {
            return (TenderPlanWithInfo)CallMethod("GetTenderPlanWithInfo", custId, periodId);
        }
                        
        /// <summary>
        /// The result is the TenderPlan found in the reply, cast from object.
        /// </summary>
        public TenderPlan SaveSingleTenderPlan(TenderPlan tenderPlan)
        {
            return (TenderPlan)CallMethod("SaveSingleTenderPlan", tenderPlan);
        }

        /// <summary>
        /// Returns a TenderPlan object. By contrast, ChangeTenderPlan2020 further down returns only
        /// a bool.
        /// </summary>
        public TenderPlan ChangeTenderPlan(int tenderPlanId)
        {
            return (TenderPlan)CallMethod("ChangeTenderPlan", tenderPlanId);
        }

        public List<ErrorMessage> CheckTenderPlanBeforeChange(int tenderPlanId)
        {
            return (List<ErrorMessage>)CallMethod("CheckTenderPlanBeforeChange", tenderPlanId);
        }

        public TenderPlan[] GetTenderPlanChanges(int tenderPlanId)
        {
            return (TenderPlan[])CallMethod("GetTenderPlanChanges", tenderPlanId);
        }

        /// <summary>
        /// One remote method serves both outcomes; the restore flag is the only value that tells
        /// them apart here. The reply is a string, which may be null.
        /// </summary>
        public String RestoreOrDeleteLastTenderPlanChange(int tenderPlanId, bool restore)
        {
            return (String)CallMethod("RestoreOrDeleteLastTenderPlanChange", tenderPlanId, restore);
        }

        /// <summary>
        /// Forwards four values, of which agency, templateId and templatePosition may be null, in
        /// this fixed order.
        /// </summary>
        public SimplePlanPosFullPackage CreatePlanPosFromPurchasePlanPos(int posId, int? agency, int? templateId, string templatePosition)
        {            
            return (SimplePlanPosFullPackage)CallMethod("CreatePlanPosFromPurchasePlanPos", posId, agency, templateId, templatePosition);
        }

        /// <summary>
        /// The certificate bytes are sent unchanged alongside the customer and period.
        /// </summary>
        public List<ErrorMessage> CheckPlanBeforeConfirm(int customerId, int periodId, byte[] certData)
        {
            return (List<ErrorMessage>)CallMethod("CheckPlanBeforeConfirm", customerId, periodId, certData);
        }

        /// <summary>
        /// The reply must be exactly a Dictionary&lt;Int32, String&gt; for the cast to succeed.
        /// </summary>
        public Dictionary<Int32, String> GetPlanPosToConfirm(int customerId, int periodId)
        {
            return (Dictionary<Int32, String>)CallMethod("GetPlanPosToConfirm", customerId, periodId);
        }

        /// <summary>
        /// The "Old" variant returns the full SimplePlanPosData. RecreatePlanPosFromTemplate below
        /// returns only a nullable id for the same input.
        /// </summary>
        public SimplePlanPosData RecreatePlanPosFromTemplateOld(int planPosId)
        {
            return (SimplePlanPosData)CallMethod("RecreatePlanPosFromTemplateOld", planPosId);
        }

        public int? RecreatePlanPosFromTemplate(int planPosId)
        {
            return (int?)CallMethod("RecreatePlanPosFromTemplate", planPosId);
        }

        /// <summary>
        /// As with the recreate pair, this variant returns data and its sibling below returns an
        /// int? id. A null newTemplateId is forwarded as null.
        /// </summary>
        public SimplePlanPosData ChangeTemplateInPlanPosOld(int planPosId, int? newTemplateId)
        {
            return (SimplePlanPosData)CallMethod("ChangeTemplateInPlanPosOld", planPosId, newTemplateId);
        }

        public int? ChangeTemplateInPlanPos(int planPosId, int? newTemplateId)
        {
            return (int?)CallMethod("ChangeTemplateInPlanPos", planPosId, newTemplateId);
        }
        
        /// <summary>
        /// The ids are sent as one unparsed string, and the reply is cast to a List of intervals.
        /// </summary>
        public List<ReferencePriceInterval> GetReferencePriceIntervals (string ids)
        {
            return (List<ReferencePriceInterval>)CallMethod("GetReferencePriceIntervals", ids);
        }

        public String GetPlanPosStatus(int id)
        {
            return (String)CallMethod("GetPlanPosStatus", id);
        }

        public DataTable GetAllowedPlanPosEditRezume(int? actId)
        {
            return (DataTable)CallMethod("GetAllowedPlanPosEditRezume", actId);
        }

        /// <summary>
        /// Returns a single ErrorMessage, not a list, unlike CheckPlanPosBeforeCopy; a null reply
        /// gives null.
        /// </summary>
        public ErrorMessage CheckPlanPosBeforeChange(int planPosId, bool byEconomy)
        {
            return (ErrorMessage)CallMethod("CheckPlanPosBeforeChange", planPosId, byEconomy);
        }

        /// <summary>
        /// Certificate, plan data and signature bytes are forwarded in this order. A null reply
        /// would throw while unboxing to bool.
        /// </summary>
        public bool AddPlanPosSign(int planPosId, byte[] certData, byte[] planData, byte[] sign)
        {
            return (bool)CallMethod("AddPlanPosSign", planPosId, certData, planData, sign);
        }

        /// <summary>
        /// Lists the signatures of a plan position. The sign ids in these results feed
        /// GetSignedPlanPosData and CheckPlanPosSignatureValidation.
        /// </summary>
        public SignDataClass[] GetPlanPosSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetPlanPosSignsList", id);
        }

        public byte[] GetSignedPlanPosData(int signId)
        {
            return (byte[])CallMethod("GetSignedPlanPosData", signId);
        }

        public bool CheckPlanPosSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckPlanPosSignatureValidation", signId);
        }

        public ErrorMessage CheckPlanPosBeforeCancel(int posId)
        {
            return (ErrorMessage)CallMethod("CheckPlanPosBeforeCancel", posId);
        }

        /// <summary>
        /// A null rezumeId is forwarded as is. The bool unboxing throws on a null reply.
        /// </summary>
        public bool CancelOrRevertPlanPos(int posId, int? rezumeId)
        {
            return (bool)CallMethod("CancelOrRevertPlanPos", posId, rezumeId);
        }

        /// <summary>
        /// The three-state bool? result lets a null reply pass through. The changes map is sent
        /// whole.
        /// </summary>
        public bool? CopyPlanDataByVersion(int sourcePlanId, int targetPlanId, Dictionary<int, int> changes)
        {
            return (bool?)CallMethod("CopyPlanDataByVersion", sourcePlanId, targetPlanId, changes);
        }

        public CopyPlanDataByVersionData GetPlanDataByVersionToCopy(int planRootId)
        {
            return (CopyPlanDataByVersionData)CallMethod("GetPlanDataByVersionToCopy", planRootId);
        }

        public List<CatalogCrossLink> GetPlanOkvedByVersion(int rootId)
        {
            return (List<CatalogCrossLink>)CallMethod("GetPlanOkvedByVersion", rootId);
        }

        /// <summary>
        /// Accepts a null id and forwards it unchanged. The result may be saved back through
        /// SavePlanPosData, which returns the saved id as int?.
        /// </summary>
        public PlanPos2020Data GetPlanPos2020Data(int? id)
        {
            return (PlanPos2020Data)CallMethod("GetPlanPos2020Data", id);
        }

        public int? SavePlanPosData(PlanPos2020Data data)
        {
            return (int?)CallMethod("SavePlanPosData", data);
        }

        public PlanPos2020Dictionaries GetPlanPos2020Dictionaries(int? id, int? agency, int? custId)
        {
            return (PlanPos2020Dictionaries)CallMethod("GetPlanPos2020Dictionaries", id, agency, custId);
        }

        public TenderPlan2020Collection GetTenderPlanByCustomer(int? custId)
        {
            return (TenderPlan2020Collection)CallMethod("GetTenderPlanByCustomer", custId);
        }

        /// <summary>
        /// The reply must be a List&lt;ISubsecYearAct&gt;; a list of a concrete element type would
        /// fail the cast.
        /// </summary>
        public List<ISubsecYearAct> GetPlanPosSubsecYearActForCustomer(int custId)
        {
            return (List<ISubsecYearAct>)CallMethod("GetPlanPosSubsecYearActForCustomer", custId);
        }

        public int? GetPlanPosPurchaseNumber(int? id, int? parentId)
        {
            return (int?)CallMethod("GetPlanPosPurchaseNumber", id, parentId);
        }

        /// <summary>
        /// The three values go in the order parentId, eisCode, id, the same order used by
        /// GetPlanSpecialGroupTotalQualifiers.
        /// </summary>
        public TenderPlan2020SpecialGroupData GetTenderPlanSpecialGroup(int parentId, String eisCode, int id)
        {
            return (TenderPlan2020SpecialGroupData)CallMethod("GetTenderPlanSpecialGroup", parentId, eisCode, id);
        }

        public List<QualifierYear> GetPlanSpecialGroupTotalQualifiers(int parentId, String eisCode, int id)
        {
            return (List<QualifierYear>)CallMethod("GetPlanSpecialGroupTotalQualifiers", parentId, eisCode, id);
        }

        public int? SaveTenderPlanData(TenderPlan2020Data tenderPlanData)
        {
            return (int?)CallMethod("SaveTenderPlanData", tenderPlanData);
        }

        /// <summary>
        /// A single ErrorMessage is returned, and it may be null.
        /// </summary>
        public ErrorMessage SentTenderPlanToOOS(int tenderPlanId)
        {
            return (ErrorMessage)CallMethod("SentTenderPlanToOOS", tenderPlanId);
        }

        /// <summary>
        /// A null reply throws on unboxing.
        /// </summary>
        public bool ChangeTenderPlan2020(int tenderPlanId)
        {
            return (bool)CallMethod("ChangeTenderPlan2020", tenderPlanId);
        }

        /// <summary>
        /// Uses the same remote name as the three-argument ChangePlanPos above. Only the shorter
        /// argument list separates the calls.
        /// </summary>
        public int? ChangePlanPos(int planPosId, bool byEconomy)
        {
            return (int?)CallMethod("ChangePlanPos", planPosId, byEconomy);
        }

        /// <summary>
        /// The optional values are always sent. For example, GetTenderPlan2020Data(5) sends 5,
        /// null, null, so the remote side always receives three arguments.
        /// </summary>
        public TenderPlan2020Data GetTenderPlan2020Data(int? id, int? recipientId = null, int? year = null)
        {
            return (TenderPlan2020Data)CallMethod("GetTenderPlan2020Data", id, recipientId, year);
        }

        public TenderPlan2020Dictionaries GetTenderPlan2020Dictionaries(int? id, int? recipientId)
        {
            return (TenderPlan2020Dictionaries)CallMethod("GetTenderPlan2020Dictionaries", id, recipientId);
        }

        public PlanPos2020Data CreatePlanPosFromLimit(int limitId)
        {
            return (PlanPos2020Data)CallMethod("CreatePlanPosFromLimit", limitId);
        }

        /// <summary>
        /// The nullable year is forwarded as null when absent.
        /// </summary>
        public List<QualifierYear> GetLimitListForPlanPos(int custId, String kvr, int? year)
        {
            return (List<QualifierYear>)CallMethod("GetLimitListForPlanPos", custId, kvr, year);
        }

        public List<ErrorMessage> CheckOrderBeforePlanPosCreation(List<int> orderIds)
        {
            return (List<ErrorMessage>)CallMethod("CheckOrderBeforePlanPosCreation", orderIds);
        }

        /// <summary>
        /// The order ids are sent as a List&lt;int&gt;, and the reply is cast to a single
        /// PlanPos2020Data.
        /// </summary>
        public PlanPos2020Data CreatePlanPosFromOrders(List<int> orderIds)
        {
            return (PlanPos2020Data)CallMethod("CreatePlanPosFromOrders", orderIds);
        }

        /// <summary>
        /// Sends the tender plan id and the chosen position ids together. The reply is cast to
        /// List&lt;MyItems&gt;.
        /// </summary>
        public List<MyItems> CreatePlanPosForNextYear(int tenderPlanId, List<int> planposes)
        {
            return (List<MyItems>)CallMethod("CreatePlanPosForNextYear", tenderPlanId, planposes);
        }

        public NextYearTenderPlanData GetPlanPosToNextYearCopy(int tenderPlanId)
        {
            return (NextYearTenderPlanData)CallMethod("GetPlanPosToNextYearCopy", tenderPlanId);
        }

        public AttachedDocument[] TenderPlanDocumentFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod("TenderPlanDocumentFetch", rowId);
        }

        public ErrorMessage[] TenderPlanDocumentSave(AttachedDocument[] attachedDocuments)
        {
            return (ErrorMessage[])CallMethod("TenderPlanDocumentSave", attachedDocuments);
        }

        /// <summary>
        /// The map from document to Guid is forwarded whole. Its keys and values are not checked
        /// here.
        /// </summary>
        public ErrorMessage[] TempFilesTenderPlanDocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            return (ErrorMessage[])CallMethod("TempFilesTenderPlanDocumentSave", docs);
        }

        /// <summary>
        /// Sends only the method name, with no arguments.
        /// </summary>
        public AttachedDocumentType[] TenderPlanDocumentTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod("TenderPlanDocumentTypeFetch");
        }

        public AttachedDocumentSign[] TenderPlanDocumentSignFetch(int rowId)
        {
            return (AttachedDocumentSign[])CallMethod("TenderPlanDocumentSignFetch", rowId);
        }

        /// <summary>
        /// Shares the remote name with the row-id overload above. Here an array of documents is
        /// sent instead of an int.
        /// </summary>
        public AttachedDocumentSign[] TenderPlanDocumentSignFetch(AttachedDocument[] documents)
        {
            return (AttachedDocumentSign[])CallMethod("TenderPlanDocumentSignFetch", documents);
        }

        public ErrorMessage[] TenderPlanDocumentSignSave(AttachedDocumentSign[] attachedSigns)
        {
            return (ErrorMessage[])CallMethod("TenderPlanDocumentSignSave", attachedSigns);
        }

        public ErrorMessage[] TempFilesTenderPlanDocumentSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns)
        {
            // Like the document variant, it forwards a Guid-valued map and returns any errors as
            // an array.
            return (ErrorMessage[])CallMethod("TempFilesTenderPlanDocumentSignSave", docSigns);
        }

        public ErrorMessage[] TenderPlanDocumentSignDetach(AttachedDocument[] attachedDocuments)
        {
            return (ErrorMessage[])CallMethod("TenderPlanDocumentSignDetach", attachedDocuments);
        }

        public DownloadFileInfo GetDownloadFileInfoFromTenderPlan(int docId)
        {
            return (DownloadFileInfo)CallMethod("GetDownloadFileInfoFromTenderPlan", docId);
        }

        /// <summary>
        /// Fetches one part per call. Looping over part numbers and joining the bytes is left to
        /// the caller, for example after reading DownloadFileInfo.
        /// </summary>
        public byte[] GetFilePartFromTenderPlan(int docId, int partNumber)
        {
            return (byte[])CallMethod("GetFilePartFromTenderPlan", docId, partNumber);
        }

        public SignDataClass[] GetTenderPlanDocSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetTenderPlanDocSignsList", id);
        }

        public byte[] GetSignedTenderPlanDocData(int signId)
        {
            return (byte[])CallMethod("GetSignedTenderPlanDocData", signId);
        }

        public bool CheckTenderPlanDocSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckTenderPlanDocSignatureValidation", signId);
        }

        public List<ErrorMessage> CheckPlanPosBeforePreliminaryOrderCreation(int planRootId)
        {
            return (List<ErrorMessage>)CallMethod("CheckPlanPosBeforePreliminaryOrderCreation", planRootId);
        }

        public PreliminaryOrderData CreatePreliminaryOrderFromPlanPos(int planRootId)
        {
            return (PreliminaryOrderData)CallMethod("CreatePreliminaryOrderFromPlanPos", planRootId);
        }

        /// <summary>
        /// Overloaded with the dictionary form below, which sends a different argument shape under
        /// the same remote name and expects a bool instead of a string.
        /// </summary>
        public String ChangePlanPosStatus(Int32[] planPosId, String newStatus, String[] rejectComment)
        {
            return (String)CallMethod("ChangePlanPosStatus", planPosId, newStatus, rejectComment);
        }

        /// <summary>
        /// The bool unboxing throws if the remote side replies with null.
        /// </summary>
        public bool ChangePlanPosStatus(Dictionary<Int32, String> ids, String newStatus)
        {
            return (bool)CallMethod("ChangePlanPosStatus", ids, newStatus);
        }

        public SimplePlanPosData SaveAndReturnPlanPos(SimplePlanPosData data)
        {
            return (SimplePlanPosData)CallMethod("SaveAndReturnPlanPos", data);
        }

        public int? SavePlanPos(SimplePlanPosData data)
        {
            return (int?)CallMethod("SavePlanPos", data);
        }

        /// <summary>
        /// Returns a string for a single position. The array overload below returns a list of
        /// errors.
        /// </summary>
        public String CheckIfUserCanSignPlan(int planPosId, byte[] certData)
        {
            return (String)CallMethod("CheckIfUserCanSignPlan", planPosId, certData);
        }

        /// <summary>
        /// Check before sign
        /// </summary>
        /// <param name="planPosIds"></param>
        /// <param name="certData"></param>
        /// <returns>list of errors</returns>
        public List<ErrorMessage> CheckIfUserCanSignPlan(Int32[] planPosIds, byte[] certData)
        {
            // Both overloads use the same remote name, so only the array-versus-int argument
            // selects the remote behaviour.
            return (List<ErrorMessage>)CallMethod("CheckIfUserCanSignPlan", planPosIds, certData);
        }

        public int? DeletePlanSign(Int32 planPosId, String comment)
        {
            return (int?)CallMethod("DeletePlanSign", planPosId, comment);
        }

        /// <summary>
        /// The dictionary overload returns per-call errors as a list, while the single-id form
        /// above returns an int?.
        /// </summary>
        public List<ErrorMessage> DeletePlanSign(Dictionary<Int32, String> planPosId, String comment)
        {
            return (List<ErrorMessage>)CallMethod("DeletePlanSign", planPosId, comment);
        }

        public int? DeleteAllPlanSign(Int32 planPosId, String comment)
        {
            return (int?)CallMethod("DeleteAllPlanSign", planPosId, comment);
        }

        /// <summary>
        /// Same pattern as DeletePlanSign: the dictionary form returns a list and the single-id
        /// form returns an int?.
        /// </summary>
        public List<ErrorMessage> DeleteAllPlanSign(Dictionary<Int32, String> poses, String comment)
        {
            return (List<ErrorMessage>)CallMethod("DeleteAllPlanSign", poses, comment);
        }

        /// <summary>
        /// Takes the certificate serial number as a string, whereas the other sign checks send raw
        /// certificate bytes.
        /// </summary>
        public String CanSignPlanDocument (int documentId, String certificateSerialNumber)
        {
            return (String)CallMethod("CanSignPlanDocument", documentId, certificateSerialNumber);
        }


        public String AddPlanDocSign(int documentId, int planPosId, byte[] certData, byte[] signData)
        {
            return (String)CallMethod("AddPlanDocSign", documentId, planPosId, certData, signData);
        }

        public bool DetachPlanDocumentSign(int documentId)
        {
            return (bool)CallMethod("DetachPlanDocumentSign", documentId);
        }

        public SignDataClass[] GetPlanDocumentSignsList(int documentId)
        {
            return (SignDataClass[])CallMethod("GetPlanDocumentSignsList", documentId);
        }

        public byte[] GetSignedPlanDocumentData(int signId)
        {
            return (byte[])CallMethod("GetSignedPlanDocumentData", signId);
        }


        public bool CheckPlanDocumentSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckPlanDocumentSignatureValidation", signId);
        }

        /// <summary>
        /// The nullable trade date is sent as null when absent. The generated number comes back as
        /// a string.
        /// </summary>
        public String GeneratePlanPosNumber(int rootId, int PBS_Id, int planPeriodId, DateTime? tradeDate)
        {
            return (String)CallMethod("GeneratePlanPosNumber", rootId, PBS_Id, planPeriodId, tradeDate);
        }

        public List<ErrorMessage> CheckPlanPos(Int32 planPosId, String newStatus, bool changeStatus)
        {
            return (List<ErrorMessage>)CallMethod("CheckPlanPos", planPosId, newStatus, changeStatus);
        }

        /// <summary>
        /// Optional orderId defaults to null and is always sent as the second value.
        /// </summary>
        public ErrorMessage[] CheckPlanPosBeforeOrderCreation(String planPosId, int? orderId = null)
        {
            return (ErrorMessage[])CallMethod("CheckPlanPosBeforeOrderCreation", planPosId, orderId);
        }

        /// <summary>
        /// The root ids travel as one unparsed string. Unlike the order-creation check, orderId
        /// here has no default.
        /// </summary>
        public ErrorMessage[] CheckPlanPosBeforeLotCreation(String planRootIds, int? orderId)
        {
            return (ErrorMessage[])CallMethod("CheckPlanPosBeforeLotCreation", planRootIds, orderId);
        }

        public ErrorMessage[] CheckPlanPosBeforeDogovorCreation(String planPosId)
        {
            return (ErrorMessage[])CallMethod("CheckPlanPosBeforeDogovorCreation", planPosId);
        }

        public SimplePlanPos[] GetPlanChanges(int rootId)
        {
            return (SimplePlanPos[])CallMethod("GetPlanChanges", rootId);
        }

        /// <summary>
        /// Works on a root id. The parallel tender plan call above combines delete and restore
        /// behind one flag.
        /// </summary>
        public String DeleteLastPlanChange(int rootId)
        {
            return (String)CallMethod("DeleteLastPlanChange", rootId);
        }

        public String RestoreLastPlanChange(int rootId)
        {
            return (String)CallMethod("RestoreLastPlanChange", rootId);
        }

        /// <summary>
        /// Any reply is discarded, unlike DeletePlanPoses, which returns a string.
        /// </summary>
        public void DeletePlanPos(Int32 planPosId)
        {
            CallMethod("DeletePlanPos", planPosId);
        }

        public String DeletePlanPoses(Int32[] plan)
        {
            return (String)CallMethod("DeletePlanPoses", plan);
        }
        #endregion

        #region IdenticalPlaceNames
        
        /// <summary>
        /// Sends no arguments beyond the name.
        /// </summary>
        public IdenticalPlaceNames[] GetIdenticalPlaceNames()
        {
            return (IdenticalPlaceNames[])CallMethod("GetIdenticalPlaceNames");
        }
        #endregion
        #region CompetitionPlan Entity

        public CompetitionPlanData GetCompetitionPlan(int compId, int? agency)
        {
            return (CompetitionPlanData)CallMethod("GetCompetitionPlan", compId, agency);
        }

        /// <summary>
        /// Sends the CompPlan array whole and drops any reply.
        /// </summary>
        public void SaveCompetitionPlan(CompPlan[] plan)
        {
            CallMethod("SaveCompetitionPlan", plan);
        }
        #endregion

        #region IntegrationPlan entity

        /// <summary>
        /// The XML comes back as raw bytes, with no decoding here.
        /// </summary>
        public byte[] GetXmlForPlan(int planIntegrationId)
        {
            return (byte[])CallMethod("GetXmlForPlan", planIntegrationId);
        }

        /// <summary>
        /// Overloaded with the SendPlanDate version below. Both use the same remote name and differ
        /// only in the type of the single argument.
        /// </summary>
        public ErrorMessage SetReadyPlanToOOS(TenderPlan tenderPlan)
        {
            return (ErrorMessage)CallMethod("SetReadyPlanToOOS", tenderPlan);
        }

        public ErrorMessage SetReadyPlanToOOS(SendPlanDate sendPlanDate)
        {
            return (ErrorMessage)CallMethod("SetReadyPlanToOOS", sendPlanDate);
        }
        
        /// <summary>
        /// The reply must be a List&lt;ErrorMessage&gt;. It is separate from SetReadyPlanToOOS, and
        /// nothing here calls one before the other.
        /// </summary>
        public List<ErrorMessage> CheckTenderPlanBeforeSend(TenderPlan tenderPlan)
        {
            return (List<ErrorMessage>)CallMethod("CheckTenderPlanBeforeSend", tenderPlan);
        }
        
        #endregion
        }
}
