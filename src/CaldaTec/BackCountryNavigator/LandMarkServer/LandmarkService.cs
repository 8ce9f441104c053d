/*
 * Calls a remote SOAP landmark service over HTTP through the base SoapHttpClientProtocol, offering
 * four operations: listing landmark types, counting and fetching landmark points inside a
 * BoundingRect filtered by type names, and counting landmark shapes the same way. Each operation
 * comes as a blocking method plus a Begin/End pair. The blocking and Begin methods pass the
 * operation name and a positional argument array to Invoke or BeginInvoke. The blocking and End
 * methods read the reply from element zero of the returned object array. The endpoint comes from
 * Url, which the constructor sets, so a caller who needs another host changes Url before calling.
 */
#pragma warning disable 1591

namespace CaldaTec.BackCountryNavigator.LandMarkServer {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;

    /// <summary>
    /// The binding name and namespace tie this class to the service's SOAP binding, and XmlInclude
    /// makes the serializer aware of LandmarkBase so that type can appear in requests and replies.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="LandmarkServiceSoap", Namespace="http://terraserver-usa.com/LandmarkServer/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LandmarkBase))]
    public class LandmarkService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets the default endpoint; every call made through this instance goes to whatever Url
        /// holds at call time.
        /// </summary>
        public LandmarkService() {
            this.Url = "http://terraserver-usa.com/landmarkservice.asmx";
        }
        
        /// <summary>
        /// Document/literal wrapped: the request element is named after the operation in the given
        /// namespace, and the SOAPAction URI must match what the server expects or the call faults.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraserver-usa.com/LandmarkServer/GetLandmarkTypes", RequestNamespace="http://terraserver-usa.com/LandmarkServer/", ResponseNamespace="http://terraserver-usa.com/LandmarkServer/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public LandmarkType[] GetLandmarkTypes() {
            // Invoke finds this method by the name string, so the string must match the method
            // name; the empty array matches the operation's zero parameters.
            object[] results = this.Invoke("GetLandmarkTypes", new object[0]);
            // Element zero of the results holds the return value, cast to the declared type.
            return ((LandmarkType[])(results[0]));
        }
        
        /// <summary>
        /// Starts the same call without blocking; callback runs on completion, and
        /// EndGetLandmarkTypes must be called with the returned IAsyncResult to get the result.
        /// </summary>
        public System.IAsyncResult BeginGetLandmarkTypes(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLandmarkTypes", new object[0], callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits for the call if it has not finished and throws any SOAP fault it
        /// produced.
        /// </summary>
        public LandmarkType[] EndGetLandmarkTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LandmarkType[])(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraserver-usa.com/LandmarkServer/CountOfLandmarkPointsByRect", RequestNamespace="http://terraserver-usa.com/LandmarkServer/", ResponseNamespace="http://terraserver-usa.com/LandmarkServer/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CountOfLandmarkPointsByRect(BoundingRect rect, string[] types) {
            // Arguments are positional and must follow the parameter order rect, types.
            object[] results = this.Invoke("CountOfLandmarkPointsByRect", new object[] {
                        rect,
                        types});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginCountOfLandmarkPointsByRect(BoundingRect rect, string[] types, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CountOfLandmarkPointsByRect", new object[] {
                        rect,
                        types}, callback, asyncState);
        }
        
        public int EndCountOfLandmarkPointsByRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Same request shape as the count call above, but the reply is the matching points
        /// themselves rather than their number.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraserver-usa.com/LandmarkServer/GetLandmarkPointsByRect", RequestNamespace="http://terraserver-usa.com/LandmarkServer/", ResponseNamespace="http://terraserver-usa.com/LandmarkServer/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LandmarkPoint[] GetLandmarkPointsByRect(BoundingRect rect, string[] types) {
            object[] results = this.Invoke("GetLandmarkPointsByRect", new object[] {
                        rect,
                        types});
            return ((LandmarkPoint[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetLandmarkPointsByRect(BoundingRect rect, string[] types, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLandmarkPointsByRect", new object[] {
                        rect,
                        types}, callback, asyncState);
        }
        
        public LandmarkPoint[] EndGetLandmarkPointsByRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LandmarkPoint[])(results[0]));
        }
        
        /// <summary>
        /// Counts shapes rather than points for the same rectangle and type filter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraserver-usa.com/LandmarkServer/CountOfLandmarkShapesByRect", RequestNamespace="http://terraserver-usa.com/LandmarkServer/", ResponseNamespace="http://terraserver-usa.com/LandmarkServer/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CountOfLandmarkShapesByRect(BoundingRect rect, string[] types) {
            object[] results = this.Invoke("CountOfLandmarkShapesByRect", new object[] {
                        rect,
                        types});
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginCountOfLandmarkShapesByRect(BoundingRect rect, string[] types, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CountOfLandmarkShapesByRect", new object[] {
                        rect,
                        types}, callback, asyncState);
        }
        
        public int EndCountOfLandmarkShapesByRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
    }
    
}

#pragma warning restore 1591
