/*
 * Client proxy for a SOAP elevation service queried at a single point. getElevation also names a
 * source layer and an elevation-only flag, while getAllElevations takes only the point and the
 * units. Both operations have a blocking form and a Begin/End asynchronous pair; each takes every
 * argument as a string and returns the reply as one string.
 */
namespace CaldaTec.BackCountryNavigator.net.usgs.gisdata1 {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Web.Services.WebServiceBindingAttribute(Name="TNM_Elevation_ServiceSoap", Namespace="http://gisdata.usgs.gov/XMLWebServices/")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TNM_Elevation_Service : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public TNM_Elevation_Service() {
            // Default endpoint; a caller may set Url on an instance to point it elsewhere.
            this.Url = "http://gisdata.usgs.net/XmlWebServices/TNM_Elevation_service.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://gisdata.usgs.gov/XMLWebServices/getElevation", RequestNamespace="http://gisdata.usgs.gov/XMLWebServices/", ResponseNamespace="http://gisdata.usgs.gov/XMLWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getElevation(string X_Value, string Y_Value, string Elevation_Units, string Source_Layer, string Elevation_Only) {
            // Five arguments in fixed order: X, Y, units, source layer, then the elevation-only
            // flag, all sent as strings.
            object[] results = this.Invoke("getElevation", new object[] {
                        X_Value,
                        Y_Value,
                        Elevation_Units,
                        Source_Layer,
                        Elevation_Only});
            // The reply's only return value sits at index 0, left for the caller to parse.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetElevation(string X_Value, string Y_Value, string Elevation_Units, string Source_Layer, string Elevation_Only, System.AsyncCallback callback, object asyncState) {
            // Returns at once; the result is collected by passing the returned handle to
            // EndgetElevation.
            return this.BeginInvoke("getElevation", new object[] {
                        X_Value,
                        Y_Value,
                        Elevation_Units,
                        Source_Layer,
                        Elevation_Only}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndgetElevation(System.IAsyncResult asyncResult) {
            // Blocks until the reply arrives, and any error from the call is raised here.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://gisdata.usgs.gov/XMLWebServices/getAllElevations", RequestNamespace="http://gisdata.usgs.gov/XMLWebServices/", ResponseNamespace="http://gisdata.usgs.gov/XMLWebServices/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string getAllElevations(string X_Value, string Y_Value, string Elevation_Units) {
            // Only three arguments, in the order X, Y, units.
            object[] results = this.Invoke("getAllElevations", new object[] {
                        X_Value,
                        Y_Value,
                        Elevation_Units});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BegingetAllElevations(string X_Value, string Y_Value, string Elevation_Units, System.AsyncCallback callback, object asyncState) {
            // Same order as getAllElevations; the reply is collected with EndgetAllElevations.
            return this.BeginInvoke("getAllElevations", new object[] {
                        X_Value,
                        Y_Value,
                        Elevation_Units}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndgetAllElevations(System.IAsyncResult asyncResult) {
            // Must receive the handle from BegingetAllElevations; it blocks until the reply is in.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
