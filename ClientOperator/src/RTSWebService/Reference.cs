namespace Velvotra.Client.Operator.RTSWebService {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://rts-tender.ru/")]
    public partial class WebServiceResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string _resultCodeField;
        
        private System.Xml.XmlAttribute[] anyAttrField;
        
        private System.Xml.XmlNode[] anyField;
        
        private string resultField;
        
        private string descriptionField;
        
        /// <remarks/>
        public string _resultCode {
            get {
                return this._resultCodeField;
            }
            set {
                this._resultCodeField = value;
                this.RaisePropertyChanged("_resultCode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
                this.RaisePropertyChanged("AnyAttr");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlNode[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
                this.RaisePropertyChanged("Any");
            }
        }
        
        /// <remarks/>
        public string result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("result");
            }
        }
        
        /// <remarks/>
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
                this.RaisePropertyChanged("Description");
            }
        }
        
        // имена, под которыми читает HTTPMessage: код результата (0 - успех) и XML ответа
        public int Status {
            get {
                return int.Parse(this._resultCodeField);
            }
        }
        
        public string Response {
            get {
                return this.resultField;
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCommentNewRequestListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCommentNewRequestList", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequestBody Body;
        
        public GetCommentNewRequestListRequest() {
        }
        
        public GetCommentNewRequestListRequest(Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCommentNewRequestListRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
        
        public GetCommentNewRequestListRequestBody() {
        }
        
        public GetCommentNewRequestListRequestBody(string uniqueToken, string query) {
            this.uniqueToken = uniqueToken;
            this.query = query;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCommentNewRequestListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCommentNewRequestListResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListResponseBody Body;
        
        public GetCommentNewRequestListResponse() {
        }
        
        public GetCommentNewRequestListResponse(Velvotra.Client.Operator.RTSWebService.GetCommentNewRequestListResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCommentNewRequestListResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentNewRequestListResult;
        
        public GetCommentNewRequestListResponseBody() {
        }
        
        public GetCommentNewRequestListResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentNewRequestListResult) {
            this.GetCommentNewRequestListResult = GetCommentNewRequestListResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCommentRequestListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCommentRequestList", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequestBody Body;
        
        public GetCommentRequestListRequest() {
        }
        
        public GetCommentRequestListRequest(Velvotra.Client.Operator.RTSWebService.GetCommentRequestListRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCommentRequestListRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
        
        public GetCommentRequestListRequestBody() {
        }
        
        public GetCommentRequestListRequestBody(string uniqueToken, string query) {
            this.uniqueToken = uniqueToken;
            this.query = query;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCommentRequestListResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCommentRequestListResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCommentRequestListResponseBody Body;
        
        public GetCommentRequestListResponse() {
        }
        
        public GetCommentRequestListResponse(Velvotra.Client.Operator.RTSWebService.GetCommentRequestListResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCommentRequestListResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentRequestListResult;
        
        public GetCommentRequestListResponseBody() {
        }
        
        public GetCommentRequestListResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCommentRequestListResult) {
            this.GetCommentRequestListResult = GetCommentRequestListResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetXsdRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetXsd", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetXsdRequestBody Body;
        
        public GetXsdRequest() {
        }
        
        public GetXsdRequest(Velvotra.Client.Operator.RTSWebService.GetXsdRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetXsdRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string documentType;
        
        public GetXsdRequestBody() {
        }
        
        public GetXsdRequestBody(string uniqueToken, string documentType) {
            this.uniqueToken = uniqueToken;
            this.documentType = documentType;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetXsdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetXsdResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetXsdResponseBody Body;
        
        public GetXsdResponse() {
        }
        
        public GetXsdResponse(Velvotra.Client.Operator.RTSWebService.GetXsdResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetXsdResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetXsdResult;
        
        public GetXsdResponseBody() {
        }
        
        public GetXsdResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetXsdResult) {
            this.GetXsdResult = GetXsdResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchaseByNumRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchaseByNum", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequestBody Body;
        
        public GetPurchaseByNumRequest() {
        }
        
        public GetPurchaseByNumRequest(Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchaseByNumRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string PurchNum;
        
        public GetPurchaseByNumRequestBody() {
        }
        
        public GetPurchaseByNumRequestBody(string uniqueToken, string PurchNum) {
            this.uniqueToken = uniqueToken;
            this.PurchNum = PurchNum;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchaseByNumResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchaseByNumResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumResponseBody Body;
        
        public GetPurchaseByNumResponse() {
        }
        
        public GetPurchaseByNumResponse(Velvotra.Client.Operator.RTSWebService.GetPurchaseByNumResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchaseByNumResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchaseByNumResult;
        
        public GetPurchaseByNumResponseBody() {
        }
        
        public GetPurchaseByNumResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchaseByNumResult) {
            this.GetPurchaseByNumResult = GetPurchaseByNumResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchasesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchasesResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchasesResponseBody Body;
        
        public GetPurchasesResponse() {
        }
        
        public GetPurchasesResponse(Velvotra.Client.Operator.RTSWebService.GetPurchasesResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchasesResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchasesResult;
        
        public GetPurchasesResponseBody() {
        }
        
        public GetPurchasesResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchasesResult) {
            this.GetPurchasesResult = GetPurchasesResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchaseRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchase", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchaseRequestBody Body;
        
        public GetPurchaseRequest() {
        }
        
        public GetPurchaseRequest(Velvotra.Client.Operator.RTSWebService.GetPurchaseRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchaseRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int PurchID;
        
        public GetPurchaseRequestBody() {
        }
        
        public GetPurchaseRequestBody(string uniqueToken, int PurchID) {
            this.uniqueToken = uniqueToken;
            this.PurchID = PurchID;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchaseResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchaseResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchaseResponseBody Body;
        
        public GetPurchaseResponse() {
        }
        
        public GetPurchaseResponse(Velvotra.Client.Operator.RTSWebService.GetPurchaseResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchaseResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchaseResult;
        
        public GetPurchaseResponseBody() {
        }
        
        public GetPurchaseResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPurchaseResult) {
            this.GetPurchaseResult = GetPurchaseResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPswHashRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPswHash", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPswHashRequestBody Body;
        
        public GetPswHashRequest() {
        }
        
        public GetPswHashRequest(Velvotra.Client.Operator.RTSWebService.GetPswHashRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPswHashRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        public GetPswHashRequestBody() {
        }
        
        public GetPswHashRequestBody(string uniqueToken, string password) {
            this.uniqueToken = uniqueToken;
            this.password = password;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPswHashResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPswHashResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPswHashResponseBody Body;
        
        public GetPswHashResponse() {
        }
        
        public GetPswHashResponse(Velvotra.Client.Operator.RTSWebService.GetPswHashResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPswHashResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPswHashResult;
        
        public GetPswHashResponseBody() {
        }
        
        public GetPswHashResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPswHashResult) {
            this.GetPswHashResult = GetPswHashResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZXmlDocParsingTestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZXmlDocParsingTest", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequestBody Body;
        
        public ZXmlDocParsingTestRequest() {
        }
        
        public ZXmlDocParsingTestRequest(Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ZXmlDocParsingTestRequestBody {
        
        public ZXmlDocParsingTestRequestBody() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZXmlDocParsingTestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZXmlDocParsingTestResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestResponseBody Body;
        
        public ZXmlDocParsingTestResponse() {
        }
        
        public ZXmlDocParsingTestResponse(Velvotra.Client.Operator.RTSWebService.ZXmlDocParsingTestResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class ZXmlDocParsingTestResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZXmlDocParsingTestResult;
        
        public ZXmlDocParsingTestResponseBody() {
        }
        
        public ZXmlDocParsingTestResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZXmlDocParsingTestResult) {
            this.ZXmlDocParsingTestResult = ZXmlDocParsingTestResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZWebMethodsTestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZWebMethodsTest", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequestBody Body;
        
        public ZWebMethodsTestRequest() {
        }
        
        public ZWebMethodsTestRequest(Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ZWebMethodsTestRequestBody {
        
        public ZWebMethodsTestRequestBody() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZWebMethodsTestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZWebMethodsTestResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestResponseBody Body;
        
        public ZWebMethodsTestResponse() {
        }
        
        public ZWebMethodsTestResponse(Velvotra.Client.Operator.RTSWebService.ZWebMethodsTestResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class ZWebMethodsTestResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZWebMethodsTestResult;
        
        public ZWebMethodsTestResponseBody() {
        }
        
        public ZWebMethodsTestResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZWebMethodsTestResult) {
            this.ZWebMethodsTestResult = ZWebMethodsTestResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZFunctionsTestRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZFunctionsTest", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequestBody Body;
        
        public ZFunctionsTestRequest() {
        }
        
        public ZFunctionsTestRequest(Velvotra.Client.Operator.RTSWebService.ZFunctionsTestRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ZFunctionsTestRequestBody {
        
        public ZFunctionsTestRequestBody() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZFunctionsTestResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZFunctionsTestResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZFunctionsTestResponseBody Body;
        
        public ZFunctionsTestResponse() {
        }
        
        public ZFunctionsTestResponse(Velvotra.Client.Operator.RTSWebService.ZFunctionsTestResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class ZFunctionsTestResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTestResult;
        
        public ZFunctionsTestResponseBody() {
        }
        
        public ZFunctionsTestResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTestResult) {
            this.ZFunctionsTestResult = ZFunctionsTestResult;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZFunctionsTest2Request {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZFunctionsTest2", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2RequestBody Body;
        
        public ZFunctionsTest2Request() {
        }
        
        public ZFunctionsTest2Request(Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2RequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class ZFunctionsTest2RequestBody {
        
        public ZFunctionsTest2RequestBody() {
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class ZFunctionsTest2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="ZFunctionsTest2Response", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2ResponseBody Body;
        
        public ZFunctionsTest2Response() {
        }
        
        public ZFunctionsTest2Response(Velvotra.Client.Operator.RTSWebService.ZFunctionsTest2ResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class ZFunctionsTest2ResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTest2Result;
        
        public ZFunctionsTest2ResponseBody() {
        }
        
        public ZFunctionsTest2ResponseBody(Velvotra.Client.Operator.RTSWebService.WebServiceResponse ZFunctionsTest2Result) {
            this.ZFunctionsTest2Result = ZFunctionsTest2Result;
        }
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AuthorizationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Authorization", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.AuthorizationRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class AuthorizationRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string indetifkey;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string login;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string password;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AuthorizationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AuthorizationResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.AuthorizationResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class AuthorizationResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse AuthorizationResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AuthorizationPublicRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AuthorizationPublic", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.AuthorizationPublicRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class AuthorizationPublicRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string indetifkey;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class AuthorizationPublicResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="AuthorizationPublicResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.AuthorizationPublicResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class AuthorizationPublicResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse AuthorizationPublicResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDoc", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] fileBytes;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string sign;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocEx", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] fileBytes;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool ValidateSign;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocExResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocExResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExternalRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocExternal", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExternalRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExternalRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] fileBytes;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string externalFileID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExternalResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocExternalResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExternalResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExternalResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocExternalResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExternalExRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocExternalEx", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExternalExRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExternalExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] fileBytes;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string externalFileID;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool ValidateSign;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocExternalExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocExternalExResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocExternalExResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocExternalExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocExternalExResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocWithoutSignValidationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocWithoutSignValidation", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocWithoutSignValidationRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string fileName;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string description;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public byte[] fileBytes;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string externalFileID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UploadDocWithoutSignValidationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="UploadDocWithoutSignValidationResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.UploadDocWithoutSignValidationResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class UploadDocWithoutSignValidationResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse UploadDocWithoutSignValidationResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocument", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string xmlData;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string documentType;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentExRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentEx", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentExRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string xmlData;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string documentType;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool ValidateSign;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentExResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentExResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentExResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentWithoutSignValidationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentWithoutSignValidation", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentWithoutSignValidationRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string xmlData;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string sign;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string documentType;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentWithoutSignValidationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentWithoutSignValidationResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentWithoutSignValidationResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentWithoutSignValidationResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentWithoutSignValidationResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentExtRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentExt", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentExtRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string documentType;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class RegisterDocumentExtResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterDocumentExtResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.RegisterDocumentExtResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class RegisterDocumentExtResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse RegisterDocumentExtResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDocumentsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDocuments", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetDocumentsRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetDocumentsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int pageNumber;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public int pageSize;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDocumentsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDocumentsResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetDocumentsResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetDocumentsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetDocumentsResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDocument", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetDocumentRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetDocumentRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public int documentID;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetDocumentResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetDocumentResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetDocumentResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetDocumentResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetFileRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetFile", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetFileRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetFileRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid fileId;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetFileResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetFileResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetFileResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetFileResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] GetFileResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetFileExRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetFileEx", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetFileExRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetFileExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.Guid fileId;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetFileExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetFileExResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetFileExResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetFileExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetFileExResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllOKDPRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllOKDP", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetAllOKDPRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetAllOKDPRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetAllOKDPResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetAllOKDPResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetAllOKDPResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetAllOKDPResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetAllOKDPResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCustomerRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCustomer", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCustomerRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCustomerRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCustomerResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCustomerResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCustomerResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCustomerResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCustomerResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCustomerExRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCustomerEx", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCustomerExRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCustomerExRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string INN;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string KPP;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetCustomerExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetCustomerExResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetCustomerExResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetCustomerExResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetCustomerExResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetResponsibleOrgRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetResponsibleOrg", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetResponsibleOrgRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetResponsibleOrgResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetResponsibleOrgResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetResponsibleOrgResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetResponsibleOrgResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetResponsibleOrgResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSpecOrgRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSpecOrg", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetSpecOrgRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetSpecOrgRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string query;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetSpecOrgResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetSpecOrgResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetSpecOrgResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetSpecOrgResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetSpecOrgResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPrincipalRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPrincipal", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPrincipalRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPrincipalRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPrincipalResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPrincipalResponse", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPrincipalResponseBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPrincipalResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public Velvotra.Client.Operator.RTSWebService.WebServiceResponse GetPrincipalResult;
    }
    
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class GetPurchasesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetPurchases", Namespace="http://rts-tender.ru/", Order=0)]
        public Velvotra.Client.Operator.RTSWebService.GetPurchasesRequestBody Body;
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://rts-tender.ru/")]
    public partial class GetPurchasesRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string uniqueToken;
    }
}
