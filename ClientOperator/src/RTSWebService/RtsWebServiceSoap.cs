namespace Velvotra.Client.Operator.RTSWebService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://rts-tender.ru/", ConfigurationName="Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap")]
    public interface RtsWebServiceSoap {
        
        // CODEGEN: Generating message contract since the wrapper name (Authorization) of message Authorization does not match the default value (Authorization)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/Authorization", ReplyAction="*")]
        AuthorizationResponse Authorization(AuthorizationRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (AuthorizationPublic) of message AuthorizationPublic does not match the default value (AuthorizationPublic)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/AuthorizationPublic", ReplyAction="*")]
        AuthorizationPublicResponse AuthorizationPublic(AuthorizationPublicRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (UploadDoc) of message UploadDoc does not match the default value (UploadDoc)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/UploadDoc", ReplyAction="*")]
        UploadDocResponse UploadDoc(UploadDocRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (UploadDocEx) of message UploadDocEx does not match the default value (UploadDocEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/UploadDocEx", ReplyAction="*")]
        UploadDocExResponse UploadDocEx(UploadDocExRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (UploadDocExternal) of message UploadDocExternal does not match the default value (UploadDocExternal)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/UploadDocExternal", ReplyAction="*")]
        UploadDocExternalResponse UploadDocExternal(UploadDocExternalRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (UploadDocExternalEx) of message UploadDocExternalEx does not match the default value (UploadDocExternalEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/UploadDocExternalEx", ReplyAction="*")]
        UploadDocExternalExResponse UploadDocExternalEx(UploadDocExternalExRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (UploadDocWithoutSignValidation) of message UploadDocWithoutSignValidation does not match the default value (UploadDocWithoutSignValidation)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/UploadDocWithoutSignValidation", ReplyAction="*")]
        UploadDocWithoutSignValidationResponse UploadDocWithoutSignValidation(UploadDocWithoutSignValidationRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterDocument) of message RegisterDocument does not match the default value (RegisterDocument)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/RegisterDocument", ReplyAction="*")]
        RegisterDocumentResponse RegisterDocument(RegisterDocumentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterDocumentEx) of message RegisterDocumentEx does not match the default value (RegisterDocumentEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/RegisterDocumentEx", ReplyAction="*")]
        RegisterDocumentExResponse RegisterDocumentEx(RegisterDocumentExRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterDocumentWithoutSignValidation) of message RegisterDocumentWithoutSignValidation does not match the default value (RegisterDocumentWithoutSignValidation)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/RegisterDocumentWithoutSignValidation", ReplyAction="*")]
        RegisterDocumentWithoutSignValidationResponse RegisterDocumentWithoutSignValidation(RegisterDocumentWithoutSignValidationRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (RegisterDocumentExt) of message RegisterDocumentExt does not match the default value (RegisterDocumentExt)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/RegisterDocumentExt", ReplyAction="*")]
        RegisterDocumentExtResponse RegisterDocumentExt(RegisterDocumentExtRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDocuments) of message GetDocuments does not match the default value (GetDocuments)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetDocuments", ReplyAction="*")]
        GetDocumentsResponse GetDocuments(GetDocumentsRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetDocument) of message GetDocument does not match the default value (GetDocument)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetDocument", ReplyAction="*")]
        GetDocumentResponse GetDocument(GetDocumentRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetFile) of message GetFile does not match the default value (GetFile)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetFile", ReplyAction="*")]
        GetFileResponse GetFile(GetFileRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetFileEx) of message GetFileEx does not match the default value (GetFileEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetFileEx", ReplyAction="*")]
        GetFileExResponse GetFileEx(GetFileExRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetAllOKDP) of message GetAllOKDP does not match the default value (GetAllOKDP)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetAllOKDP", ReplyAction="*")]
        GetAllOKDPResponse GetAllOKDP(GetAllOKDPRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCustomer) of message GetCustomer does not match the default value (GetCustomer)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetCustomer", ReplyAction="*")]
        GetCustomerResponse GetCustomer(GetCustomerRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCustomerEx) of message GetCustomerEx does not match the default value (GetCustomerEx)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetCustomerEx", ReplyAction="*")]
        GetCustomerExResponse GetCustomerEx(GetCustomerExRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetResponsibleOrg) of message GetResponsibleOrg does not match the default value (GetResponsibleOrg)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetResponsibleOrg", ReplyAction="*")]
        GetResponsibleOrgResponse GetResponsibleOrg(GetResponsibleOrgRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetSpecOrg) of message GetSpecOrg does not match the default value (GetSpecOrg)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetSpecOrg", ReplyAction="*")]
        GetSpecOrgResponse GetSpecOrg(GetSpecOrgRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPrincipal) of message GetPrincipal does not match the default value (GetPrincipal)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetPrincipal", ReplyAction="*")]
        GetPrincipalResponse GetPrincipal(GetPrincipalRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPurchases) of message GetPurchases does not match the default value (GetPurchases)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetPurchases", ReplyAction="*")]
        GetPurchasesResponse GetPurchases(GetPurchasesRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPurchase) of message GetPurchase does not match the default value (GetPurchase)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetPurchase", ReplyAction="*")]
        GetPurchaseResponse GetPurchase(GetPurchaseRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPswHash) of message GetPswHash does not match the default value (GetPswHash)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetPswHash", ReplyAction="*")]
        GetPswHashResponse GetPswHash(GetPswHashRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCommentNewRequestList) of message GetCommentNewRequestList does not match the default value (GetCommentNewRequestList)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetCommentNewRequestList", ReplyAction="*")]
        GetCommentNewRequestListResponse GetCommentNewRequestList(GetCommentNewRequestListRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetCommentRequestList) of message GetCommentRequestList does not match the default value (GetCommentRequestList)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetCommentRequestList", ReplyAction="*")]
        GetCommentRequestListResponse GetCommentRequestList(GetCommentRequestListRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetXsd) of message GetXsd does not match the default value (GetXsd)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetXsd", ReplyAction="*")]
        GetXsdResponse GetXsd(GetXsdRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (GetPurchaseByNum) of message GetPurchaseByNum does not match the default value (GetPurchaseByNum)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/GetPurchaseByNum", ReplyAction="*")]
        GetPurchaseByNumResponse GetPurchaseByNum(GetPurchaseByNumRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ZXmlDocParsingTest) of message ZXmlDocParsingTest does not match the default value (ZXmlDocParsingTest)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/ZXmlDocParsingTest", ReplyAction="*")]
        ZXmlDocParsingTestResponse ZXmlDocParsingTest(ZXmlDocParsingTestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ZWebMethodsTest) of message ZWebMethodsTest does not match the default value (ZWebMethodsTest)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/ZWebMethodsTest", ReplyAction="*")]
        ZWebMethodsTestResponse ZWebMethodsTest(ZWebMethodsTestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ZFunctionsTest) of message ZFunctionsTest does not match the default value (ZFunctionsTest)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/ZFunctionsTest", ReplyAction="*")]
        ZFunctionsTestResponse ZFunctionsTest(ZFunctionsTestRequest request);
        
        // CODEGEN: Generating message contract since the wrapper name (ZFunctionsTest2) of message ZFunctionsTest2 does not match the default value (ZFunctionsTest2)
        [System.ServiceModel.OperationContractAttribute(Action="http://rts-tender.ru/ZFunctionsTest2", ReplyAction="*")]
        ZFunctionsTest2Response ZFunctionsTest2(ZFunctionsTest2Request request);
    }
}
