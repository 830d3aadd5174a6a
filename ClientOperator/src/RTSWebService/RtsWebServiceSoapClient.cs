namespace Velvotra.Client.Operator.RTSWebService {
    using System.Diagnostics;
    using System.ComponentModel;
    using System;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RtsWebServiceSoapClient : System.ServiceModel.ClientBase<Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap>, Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap {
        
        public RtsWebServiceSoapClient() {
        }
        
        public RtsWebServiceSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public RtsWebServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RtsWebServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public RtsWebServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.AuthorizationResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.Authorization(Velvotra.Client.Operator.RTSWebService.AuthorizationRequest request) {
            return base.Channel.Authorization(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse Authorization(string indetifkey, string login, string password) {
            Velvotra.Client.Operator.RTSWebService.AuthorizationRequest inValue = new Velvotra.Client.Operator.RTSWebService.AuthorizationRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.AuthorizationRequestBody();
            inValue.Body.indetifkey = indetifkey;
            inValue.Body.login = login;
            inValue.Body.password = password;
            Velvotra.Client.Operator.RTSWebService.AuthorizationResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).Authorization(inValue);
            return retVal.Body.AuthorizationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.AuthorizationPublicResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.AuthorizationPublic(Velvotra.Client.Operator.RTSWebService.AuthorizationPublicRequest request) {
            return base.Channel.AuthorizationPublic(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse AuthorizationPublic(string indetifkey) {
            Velvotra.Client.Operator.RTSWebService.AuthorizationPublicRequest inValue = new Velvotra.Client.Operator.RTSWebService.AuthorizationPublicRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.AuthorizationPublicRequestBody();
            inValue.Body.indetifkey = indetifkey;
            Velvotra.Client.Operator.RTSWebService.AuthorizationPublicResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).AuthorizationPublic(inValue);
            return retVal.Body.AuthorizationPublicResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.UploadDocResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.UploadDoc(Velvotra.Client.Operator.RTSWebService.UploadDocRequest request) {
            return base.Channel.UploadDoc(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDoc(string uniqueToken, string fileName, string description, byte[] fileBytes, string sign) {
            Velvotra.Client.Operator.RTSWebService.UploadDocRequest inValue = new Velvotra.Client.Operator.RTSWebService.UploadDocRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.UploadDocRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileName = fileName;
            inValue.Body.description = description;
            inValue.Body.fileBytes = fileBytes;
            inValue.Body.sign = sign;
            Velvotra.Client.Operator.RTSWebService.UploadDocResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).UploadDoc(inValue);
            return retVal.Body.UploadDocResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.UploadDocExResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.UploadDocEx(Velvotra.Client.Operator.RTSWebService.UploadDocExRequest request) {
            return base.Channel.UploadDocEx(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocEx(string uniqueToken, string fileName, string description, byte[] fileBytes, string sign, bool ValidateSign) {
            Velvotra.Client.Operator.RTSWebService.UploadDocExRequest inValue = new Velvotra.Client.Operator.RTSWebService.UploadDocExRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.UploadDocExRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileName = fileName;
            inValue.Body.description = description;
            inValue.Body.fileBytes = fileBytes;
            inValue.Body.sign = sign;
            inValue.Body.ValidateSign = ValidateSign;
            Velvotra.Client.Operator.RTSWebService.UploadDocExResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).UploadDocEx(inValue);
            return retVal.Body.UploadDocExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.UploadDocExternalResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.UploadDocExternal(Velvotra.Client.Operator.RTSWebService.UploadDocExternalRequest request) {
            return base.Channel.UploadDocExternal(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocExternal(string uniqueToken, string fileName, string description, byte[] fileBytes, string sign, string externalFileID) {
            Velvotra.Client.Operator.RTSWebService.UploadDocExternalRequest inValue = new Velvotra.Client.Operator.RTSWebService.UploadDocExternalRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.UploadDocExternalRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileName = fileName;
            inValue.Body.description = description;
            inValue.Body.fileBytes = fileBytes;
            inValue.Body.sign = sign;
            inValue.Body.externalFileID = externalFileID;
            Velvotra.Client.Operator.RTSWebService.UploadDocExternalResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).UploadDocExternal(inValue);
            return retVal.Body.UploadDocExternalResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.UploadDocExternalExResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.UploadDocExternalEx(Velvotra.Client.Operator.RTSWebService.UploadDocExternalExRequest request) {
            return base.Channel.UploadDocExternalEx(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocExternalEx(string uniqueToken, string fileName, string description, byte[] fileBytes, string sign, string externalFileID, bool ValidateSign) {
            Velvotra.Client.Operator.RTSWebService.UploadDocExternalExRequest inValue = new Velvotra.Client.Operator.RTSWebService.UploadDocExternalExRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.UploadDocExternalExRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileName = fileName;
            inValue.Body.description = description;
            inValue.Body.fileBytes = fileBytes;
            inValue.Body.sign = sign;
            inValue.Body.externalFileID = externalFileID;
            inValue.Body.ValidateSign = ValidateSign;
            Velvotra.Client.Operator.RTSWebService.UploadDocExternalExResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).UploadDocExternalEx(inValue);
            return retVal.Body.UploadDocExternalExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.UploadDocWithoutSignValidation(Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationRequest request) {
            return base.Channel.UploadDocWithoutSignValidation(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocWithoutSignValidation(string uniqueToken, string fileName, string description, byte[] fileBytes, string sign, string externalFileID) {
            Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationRequest inValue = new Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileName = fileName;
            inValue.Body.description = description;
            inValue.Body.fileBytes = fileBytes;
            inValue.Body.sign = sign;
            inValue.Body.externalFileID = externalFileID;
            Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).UploadDocWithoutSignValidation(inValue);
            return retVal.Body.UploadDocWithoutSignValidationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.RegisterDocumentResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.RegisterDocument(Velvotra.Client.Operator.RTSWebService.RegisterDocumentRequest request) {
            return base.Channel.RegisterDocument(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocument(string uniqueToken, string xmlData, string sign, string documentType) {
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentRequest inValue = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.xmlData = xmlData;
            inValue.Body.sign = sign;
            inValue.Body.documentType = documentType;
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).RegisterDocument(inValue);
            return retVal.Body.RegisterDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.RegisterDocumentExResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.RegisterDocumentEx(Velvotra.Client.Operator.RTSWebService.RegisterDocumentExRequest request) {
            return base.Channel.RegisterDocumentEx(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentEx(string uniqueToken, string xmlData, string sign, string documentType, bool ValidateSign) {
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentExRequest inValue = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentExRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentExRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.xmlData = xmlData;
            inValue.Body.sign = sign;
            inValue.Body.documentType = documentType;
            inValue.Body.ValidateSign = ValidateSign;
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentExResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).RegisterDocumentEx(inValue);
            return retVal.Body.RegisterDocumentExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.RegisterDocumentWithoutSignValidation(Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationRequest request) {
            return base.Channel.RegisterDocumentWithoutSignValidation(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentWithoutSignValidation(string uniqueToken, string xmlData, string sign, string documentType) {
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationRequest inValue = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.xmlData = xmlData;
            inValue.Body.sign = sign;
            inValue.Body.documentType = documentType;
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).RegisterDocumentWithoutSignValidation(inValue);
            return retVal.Body.RegisterDocumentWithoutSignValidationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.RegisterDocumentExt(Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtRequest request) {
            return base.Channel.RegisterDocumentExt(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentExt(string uniqueToken, string documentType) {
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtRequest inValue = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.documentType = documentType;
            Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).RegisterDocumentExt(inValue);
            return retVal.Body.RegisterDocumentExtResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetDocumentsResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetDocuments(Velvotra.Client.Operator.RTSWebService.GetDocumentsRequest request) {
            return base.Channel.GetDocuments(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetDocuments(string uniqueToken, string query, int pageNumber, int pageSize) {
            Velvotra.Client.Operator.RTSWebService.GetDocumentsRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetDocumentsRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetDocumentsRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            inValue.Body.pageNumber = pageNumber;
            inValue.Body.pageSize = pageSize;
            Velvotra.Client.Operator.RTSWebService.GetDocumentsResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetDocuments(inValue);
            return retVal.Body.GetDocumentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetDocumentResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetDocument(Velvotra.Client.Operator.RTSWebService.GetDocumentRequest request) {
            return base.Channel.GetDocument(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetDocument(string uniqueToken, int documentID) {
            Velvotra.Client.Operator.RTSWebService.GetDocumentRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetDocumentRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetDocumentRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.documentID = documentID;
            Velvotra.Client.Operator.RTSWebService.GetDocumentResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetDocument(inValue);
            return retVal.Body.GetDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetFileResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetFile(Velvotra.Client.Operator.RTSWebService.GetFileRequest request) {
            return base.Channel.GetFile(request);
        }
        
        public byte[] GetFile(string uniqueToken, System.Guid fileId) {
            Velvotra.Client.Operator.RTSWebService.GetFileRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetFileRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetFileRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileId = fileId;
            Velvotra.Client.Operator.RTSWebService.GetFileResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetFile(inValue);
            return retVal.Body.GetFileResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetFileExResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetFileEx(Velvotra.Client.Operator.RTSWebService.GetFileExRequest request) {
            return base.Channel.GetFileEx(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetFileEx(string uniqueToken, System.Guid fileId) {
            Velvotra.Client.Operator.RTSWebService.GetFileExRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetFileExRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetFileExRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.fileId = fileId;
            Velvotra.Client.Operator.RTSWebService.GetFileExResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetFileEx(inValue);
            return retVal.Body.GetFileExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetAllOKDPResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetAllOKDP(Velvotra.Client.Operator.RTSWebService.GetAllOKDPRequest request) {
            return base.Channel.GetAllOKDP(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetAllOKDP(string uniqueToken, string query) {
            Velvotra.Client.Operator.RTSWebService.GetAllOKDPRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetAllOKDPRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetAllOKDPRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            Velvotra.Client.Operator.RTSWebService.GetAllOKDPResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetAllOKDP(inValue);
            return retVal.Body.GetAllOKDPResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetCustomerResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetCustomer(Velvotra.Client.Operator.RTSWebService.GetCustomerRequest request) {
            return base.Channel.GetCustomer(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCustomer(string uniqueToken) {
            Velvotra.Client.Operator.RTSWebService.GetCustomerRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetCustomerRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetCustomerRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            Velvotra.Client.Operator.RTSWebService.GetCustomerResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetCustomer(inValue);
            return retVal.Body.GetCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetCustomerExResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetCustomerEx(Velvotra.Client.Operator.RTSWebService.GetCustomerExRequest request) {
            return base.Channel.GetCustomerEx(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCustomerEx(string uniqueToken, string INN, string KPP) {
            Velvotra.Client.Operator.RTSWebService.GetCustomerExRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetCustomerExRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetCustomerExRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.INN = INN;
            inValue.Body.KPP = KPP;
            Velvotra.Client.Operator.RTSWebService.GetCustomerExResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetCustomerEx(inValue);
            return retVal.Body.GetCustomerExResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetResponsibleOrg(Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgRequest request) {
            return base.Channel.GetResponsibleOrg(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetResponsibleOrg(string uniqueToken, string query) {
            Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetResponsibleOrg(inValue);
            return retVal.Body.GetResponsibleOrgResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetSpecOrgResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetSpecOrg(Velvotra.Client.Operator.RTSWebService.GetSpecOrgRequest request) {
            return base.Channel.GetSpecOrg(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetSpecOrg(string uniqueToken, string query) {
            Velvotra.Client.Operator.RTSWebService.GetSpecOrgRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetSpecOrgRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetSpecOrgRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            Velvotra.Client.Operator.RTSWebService.GetSpecOrgResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetSpecOrg(inValue);
            return retVal.Body.GetSpecOrgResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetPrincipalResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetPrincipal(Velvotra.Client.Operator.RTSWebService.GetPrincipalRequest request) {
            return base.Channel.GetPrincipal(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPrincipal(string uniqueToken) {
            Velvotra.Client.Operator.RTSWebService.GetPrincipalRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetPrincipalRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetPrincipalRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            Velvotra.Client.Operator.RTSWebService.GetPrincipalResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetPrincipal(inValue);
            return retVal.Body.GetPrincipalResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetPurchasesResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetPurchases(Velvotra.Client.Operator.RTSWebService.GetPurchasesRequest request) {
            return base.Channel.GetPurchases(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchases(string uniqueToken) {
            Velvotra.Client.Operator.RTSWebService.GetPurchasesRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetPurchasesRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetPurchasesRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            Velvotra.Client.Operator.RTSWebService.GetPurchasesResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetPurchases(inValue);
            return retVal.Body.GetPurchasesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetPurchaseResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetPurchase(Velvotra.Client.Operator.RTSWebService.GetPurchaseRequest request) {
            return base.Channel.GetPurchase(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchase(string uniqueToken, int PurchID) {
            Velvotra.Client.Operator.RTSWebService.GetPurchaseRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetPurchaseRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetPurchaseRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.PurchID = PurchID;
            Velvotra.Client.Operator.RTSWebService.GetPurchaseResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetPurchase(inValue);
            return retVal.Body.GetPurchaseResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetPswHashResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetPswHash(Velvotra.Client.Operator.RTSWebService.GetPswHashRequest request) {
            return base.Channel.GetPswHash(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPswHash(string uniqueToken, string password) {
            Velvotra.Client.Operator.RTSWebService.GetPswHashRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetPswHashRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetPswHashRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.password = password;
            Velvotra.Client.Operator.RTSWebService.GetPswHashResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetPswHash(inValue);
            return retVal.Body.GetPswHashResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetCommentNewRequestList(Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequest request) {
            return base.Channel.GetCommentNewRequestList(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentNewRequestList(string uniqueToken, string query) {
            Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetCommentNewRequestList(inValue);
            return retVal.Body.GetCommentNewRequestListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetCommentRequestListResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetCommentRequestList(Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequest request) {
            return base.Channel.GetCommentRequestList(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentRequestList(string uniqueToken, string query) {
            Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.query = query;
            Velvotra.Client.Operator.RTSWebService.GetCommentRequestListResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetCommentRequestList(inValue);
            return retVal.Body.GetCommentRequestListResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetXsdResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetXsd(Velvotra.Client.Operator.RTSWebService.GetXsdRequest request) {
            return base.Channel.GetXsd(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetXsd(string uniqueToken, string documentType) {
            Velvotra.Client.Operator.RTSWebService.GetXsdRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetXsdRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetXsdRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.documentType = documentType;
            Velvotra.Client.Operator.RTSWebService.GetXsdResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetXsd(inValue);
            return retVal.Body.GetXsdResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.GetPurchaseByNum(Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequest request) {
            return base.Channel.GetPurchaseByNum(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchaseByNum(string uniqueToken, string PurchNum) {
            Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequest inValue = new Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequestBody();
            inValue.Body.uniqueToken = uniqueToken;
            inValue.Body.PurchNum = PurchNum;
            Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).GetPurchaseByNum(inValue);
            return retVal.Body.GetPurchaseByNumResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.ZXmlDocParsingTest(Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequest request) {
            return base.Channel.ZXmlDocParsingTest(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZXmlDocParsingTest() {
            Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequest inValue = new Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequestBody();
            Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).ZXmlDocParsingTest(inValue);
            return retVal.Body.ZXmlDocParsingTestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.ZWebMethodsTest(Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequest request) {
            return base.Channel.ZWebMethodsTest(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZWebMethodsTest() {
            Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequest inValue = new Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequestBody();
            Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).ZWebMethodsTest(inValue);
            return retVal.Body.ZWebMethodsTestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.ZFunctionsTestResponse Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.ZFunctionsTest(Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequest request) {
            return base.Channel.ZFunctionsTest(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTest() {
            Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequest inValue = new Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequest();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequestBody();
            Velvotra.Client.Operator.RTSWebService.ZFunctionsTestResponse retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).ZFunctionsTest(inValue);
            return retVal.Body.ZFunctionsTestResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2Response Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap.ZFunctionsTest2(Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2Request request) {
            return base.Channel.ZFunctionsTest2(request);
        }
        
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTest2() {
            Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2Request inValue = new Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2Request();
            inValue.Body = new Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2RequestBody();
            Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2Response retVal = ((Velvotra.Client.Operator.RTSWebService.RtsWebServiceSoap)(this)).ZFunctionsTest2(inValue);
            return retVal.Body.ZFunctionsTest2Result;
        }
    }
}
