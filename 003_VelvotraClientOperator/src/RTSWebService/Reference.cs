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
}
