/*
 * Client proxy for a SOAP gazetteer service that looks up place names in three ways: by name, near
 * a point, or by name within a box. Each operation comes in three forms: a blocking call, and a
 * Begin/End pair for asynchronous use. All arguments, including coordinates and paging values,
 * travel as strings. Every reply is a single string that the caller must parse.
 */
namespace CaldaTec.BackCountryNavigator.net.usgs.gisdata.gazeteer {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="TNM_Gazetteer_ServiceSoap", Namespace="http://gisdata.usgs.net/XMLWebServices/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TNM_Gazetteer_Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public TNM_Gazetteer_Service() {
            // Default endpoint; a caller may set Url on an instance to send its requests
            // elsewhere.
            this.Url = "http://gisdata.usgs.net/XmlWebServices/TNM_Gazetteer_service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://gisdata.usgs.net/XMLWebServices/searchName", RequestNamespace="http://gisdata.usgs.net/XMLWebServices/", ResponseNamespace="http://gisdata.usgs.net/XMLWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string searchName(string PlaceName, string PlaceType, string inNumRecords, string inFirstRecord) {
            // Invoke serialises the arguments in array order against the operation's parameter
            // list, so this order must match the method signature. A SOAP fault returned by the
            // server is raised as an exception from this call.
            object[] results = this.Invoke("searchName", new object[] {
                        PlaceName,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord});
            // The reply's only return value sits at index 0.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchName(string PlaceName, string PlaceType, string inNumRecords, string inFirstRecord, System.AsyncCallback callback, object asyncState) {
            // Returns at once. The result is collected later by passing the returned IAsyncResult
            // to EndsearchName, either from the callback or afterwards.
            return this.BeginInvoke("searchName", new object[] {
                        PlaceName,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndsearchName(System.IAsyncResult asyncResult) {
            // Blocks until the call finishes if it is still running. Errors from the call surface
            // here rather than in the Begin method.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://gisdata.usgs.net/XMLWebServices/showGazetteerData", RequestNamespace="http://gisdata.usgs.net/XMLWebServices/", ResponseNamespace="http://gisdata.usgs.net/XMLWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string showGazetteerData(string X_Value, string Y_Value, string PlaceType, string inNumRecords, string inFirstRecord) {
            // Point query: the X and Y values come first, then place type, then the same paging
            // pair that searchName takes, inNumRecords and inFirstRecord.
            object[] results = this.Invoke("showGazetteerData", new object[] {
                        X_Value,
                        Y_Value,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginshowGazetteerData(string X_Value, string Y_Value, string PlaceType, string inNumRecords, string inFirstRecord, System.AsyncCallback callback, object asyncState) {
            // Same argument order as showGazetteerData; the reply is collected with
            // EndshowGazetteerData.
            return this.BeginInvoke("showGazetteerData", new object[] {
                        X_Value,
                        Y_Value,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndshowGazetteerData(System.IAsyncResult asyncResult) {
            // Must receive the handle returned by BeginshowGazetteerData; it blocks until the
            // reply arrives and raises any error from the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://gisdata.usgs.net/XMLWebServices/searchLocalName", RequestNamespace="http://gisdata.usgs.net/XMLWebServices/", ResponseNamespace="http://gisdata.usgs.net/XMLWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string searchLocalName(string Min_X_Value, string Min_Y_Value, string Max_X_Value, string Max_Y_Value, string PlaceName, string PlaceType, string inNumRecords, string inFirstRecord) {
            // Box query with eight values: the minimum corner comes before the maximum corner,
            // followed by name, type and the paging fields.
            object[] results = this.Invoke("searchLocalName", new object[] {
                        Min_X_Value,
                        Min_Y_Value,
                        Max_X_Value,
                        Max_Y_Value,
                        PlaceName,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord});
            // Single string reply at index 0, as with the other operations.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginsearchLocalName(string Min_X_Value, string Min_Y_Value, string Max_X_Value, string Max_Y_Value, string PlaceName, string PlaceType, string inNumRecords, string inFirstRecord, System.AsyncCallback callback, object asyncState) {
            // The argument order must match the synchronous form; the reply is collected with
            // EndsearchLocalName.
            return this.BeginInvoke("searchLocalName", new object[] {
                        Min_X_Value,
                        Min_Y_Value,
                        Max_X_Value,
                        Max_Y_Value,
                        PlaceName,
                        PlaceType,
                        inNumRecords,
                        inFirstRecord}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndsearchLocalName(System.IAsyncResult asyncResult) {
            // Blocks until the reply for this handle is in and rethrows any error from the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
