/*
 * SOAP client for the imagery service, with synchronous and asynchronous forms of each operation.
 * Each method packs its arguments into an object array in parameter order and hands it to the base
 * protocol class, which sends a document-literal wrapped request. The first element of the reply
 * is then cast to the declared return type. All operations share one endpoint held in Url. The
 * types allow chaining: a point gives a TileMeta, and its Id can be passed to GetTile or
 * GetAreaFromTileId. Every Begin call must be finished by the matching End call on the
 * IAsyncResult it returned.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these thin wrappers. WebServiceBinding
    /// names the SOAP binding and XML namespace that every operation below is sent under.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="TerraServiceSoap", Namespace="http://terraservice-usa.com/")]
    public class TerraService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Sets the default endpoint. Assign Url after construction and before the first call to
        /// target another server, since every Invoke and BeginInvoke reads it.
        /// </summary>
        public TerraService() {
            this.Url = "http://terraserver-usa.com/terraservice2.asmx";
        }
        
        /// <summary>
        /// The action URI, the request and response namespaces and the Literal, Wrapped style fix
        /// the XML shape. The method name becomes the wrapper element, and each parameter becomes a
        /// child element named after the parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/ConvertLonLatPtToNearestPlace", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ConvertLonLatPtToNearestPlace(LonLatPt point) {
            // Invoke finds this method's SOAP attributes by the name string, so the string must
            // equal the method's own name. The array is matched to parameters by position, so its
            // order must follow the signature.
            object[] results = this.Invoke("ConvertLonLatPtToNearestPlace", new object[] {
                        point});
            // results[0] holds the deserialized return element. If the response carried another
            // type, this cast would throw InvalidCastException.
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same request without blocking. The callback runs when the reply arrives, and
        /// asyncState is handed back unchanged through the IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginConvertLonLatPtToNearestPlace(LonLatPt point, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConvertLonLatPtToNearestPlace", new object[] {
                        point}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the request started by BeginConvertLonLatPtToNearestPlace completes. Any
        /// SOAP fault or transport error is thrown here, not from the Begin call.
        /// </summary>
        public string EndConvertLonLatPtToNearestPlace(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Takes one LonLatPt and returns a UtmPt holding a zone number and X and Y doubles. The
        /// pattern of a sync method plus a Begin and End pair repeats for every operation below.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/ConvertLonLatPtToUtmPt", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UtmPt ConvertLonLatPtToUtmPt(LonLatPt point) {
            object[] results = this.Invoke("ConvertLonLatPtToUtmPt", new object[] {
                        point});
            return ((UtmPt)(results[0]));
        }
        
        /// <summary>
        /// The operation name passed here must match the one that EndConvertLonLatPtToUtmPt
        /// expects, because End only casts the results and never checks which call produced them.
        /// </summary>
        public System.IAsyncResult BeginConvertLonLatPtToUtmPt(LonLatPt point, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConvertLonLatPtToUtmPt", new object[] {
                        point}, callback, asyncState);
        }
        
        public UtmPt EndConvertLonLatPtToUtmPt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((UtmPt)(results[0]));
        }
        
        /// <summary>
        /// This is the inverse of ConvertLonLatPtToUtmPt: a UtmPt goes in under the element name
        /// utm and a LonLatPt comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/ConvertUtmPtToLonLatPt", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LonLatPt ConvertUtmPtToLonLatPt(UtmPt utm) {
            object[] results = this.Invoke("ConvertUtmPtToLonLatPt", new object[] {
                        utm});
            return ((LonLatPt)(results[0]));
        }
        
        public System.IAsyncResult BeginConvertUtmPtToLonLatPt(UtmPt utm, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConvertUtmPtToLonLatPt", new object[] {
                        utm}, callback, asyncState);
        }
        
        public LonLatPt EndConvertUtmPtToLonLatPt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LonLatPt)(results[0]));
        }
        
        /// <summary>
        /// Sends a Place, which holds city, state and country strings, and returns a LonLatPt. A
        /// null field in the Place is left out of the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/ConvertPlaceToLonLatPt", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LonLatPt ConvertPlaceToLonLatPt(Place place) {
            object[] results = this.Invoke("ConvertPlaceToLonLatPt", new object[] {
                        place});
            return ((LonLatPt)(results[0]));
        }
        
        public System.IAsyncResult BeginConvertPlaceToLonLatPt(Place place, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ConvertPlaceToLonLatPt", new object[] {
                        place}, callback, asyncState);
        }
        
        public LonLatPt EndConvertPlaceToLonLatPt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LonLatPt)(results[0]));
        }
        
        /// <summary>
        /// The three arguments are sent in the order upperleft, lowerright, ptype. Swapping the two
        /// corners in the array would send each one under the other's element name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/CountPlacesInRect", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int CountPlacesInRect(LonLatPt upperleft, LonLatPt lowerright, PlaceType ptype) {
            object[] results = this.Invoke("CountPlacesInRect", new object[] {
                        upperleft,
                        lowerright,
                        ptype});
            // The count comes back as a boxed int, so the cast unboxes a value type.
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginCountPlacesInRect(LonLatPt upperleft, LonLatPt lowerright, PlaceType ptype, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("CountPlacesInRect", new object[] {
                        upperleft,
                        lowerright,
                        ptype}, callback, asyncState);
        }
        
        public int EndCountPlacesInRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        /// <summary>
        /// Five arguments are sent by position: center, theme, scale, then the pixel width and
        /// height, all in declaration order.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetAreaFromPt", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AreaBoundingBox GetAreaFromPt(LonLatPt center, int theme, Scale scale, int displayPixWidth, int displayPixHeight) {
            object[] results = this.Invoke("GetAreaFromPt", new object[] {
                        center,
                        theme,
                        scale,
                        displayPixWidth,
                        displayPixHeight});
            return ((AreaBoundingBox)(results[0]));
        }
        
        /// <summary>
        /// The async form takes the same five arguments followed by callback and asyncState, which
        /// BeginInvoke uses and does not send.
        /// </summary>
        public System.IAsyncResult BeginGetAreaFromPt(LonLatPt center, int theme, Scale scale, int displayPixWidth, int displayPixHeight, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAreaFromPt", new object[] {
                        center,
                        theme,
                        scale,
                        displayPixWidth,
                        displayPixHeight}, callback, asyncState);
        }
        
        public AreaBoundingBox EndGetAreaFromPt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AreaBoundingBox)(results[0]));
        }
        
        /// <summary>
        /// This is the rectangle form of the area request: two corner points plus a theme and
        /// scale, with no pixel size.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetAreaFromRect", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AreaBoundingBox GetAreaFromRect(LonLatPt upperLeft, LonLatPt lowerRight, int theme, Scale scale) {
            object[] results = this.Invoke("GetAreaFromRect", new object[] {
                        upperLeft,
                        lowerRight,
                        theme,
                        scale});
            return ((AreaBoundingBox)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAreaFromRect(LonLatPt upperLeft, LonLatPt lowerRight, int theme, Scale scale, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAreaFromRect", new object[] {
                        upperLeft,
                        lowerRight,
                        theme,
                        scale}, callback, asyncState);
        }
        
        public AreaBoundingBox EndGetAreaFromRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AreaBoundingBox)(results[0]));
        }
        
        /// <summary>
        /// Builds the area from a TileId, as found in TileMeta.Id, plus a display width and height
        /// in pixels.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetAreaFromTileId", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AreaBoundingBox GetAreaFromTileId(TileId id, int displayPixWidth, int displayPixHeight) {
            object[] results = this.Invoke("GetAreaFromTileId", new object[] {
                        id,
                        displayPixWidth,
                        displayPixHeight});
            return ((AreaBoundingBox)(results[0]));
        }
        
        public System.IAsyncResult BeginGetAreaFromTileId(TileId id, int displayPixWidth, int displayPixHeight, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetAreaFromTileId", new object[] {
                        id,
                        displayPixWidth,
                        displayPixHeight}, callback, asyncState);
        }
        
        public AreaBoundingBox EndGetAreaFromTileId(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AreaBoundingBox)(results[0]));
        }
        
        /// <summary>
        /// The return attribute maps each array item as a non-nillable element, so items are never
        /// written or read as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetLatLonMetrics", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public ThemeBoundingBox[] GetLatLonMetrics(LonLatPt point) {
            object[] results = this.Invoke("GetLatLonMetrics", new object[] {
                        point});
            return ((ThemeBoundingBox[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetLatLonMetrics(LonLatPt point, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetLatLonMetrics", new object[] {
                        point}, callback, asyncState);
        }
        
        public ThemeBoundingBox[] EndGetLatLonMetrics(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ThemeBoundingBox[])(results[0]));
        }
        
        /// <summary>
        /// Looks up one Place and returns a single PlaceFacts with its center point, theme mask,
        /// place type and population.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetPlaceFacts", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PlaceFacts GetPlaceFacts(Place place) {
            object[] results = this.Invoke("GetPlaceFacts", new object[] {
                        place});
            return ((PlaceFacts)(results[0]));
        }
        
        public System.IAsyncResult BeginGetPlaceFacts(Place place, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPlaceFacts", new object[] {
                        place}, callback, asyncState);
        }
        
        public PlaceFacts EndGetPlaceFacts(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PlaceFacts)(results[0]));
        }
        
        /// <summary>
        /// The parameter names placeName, MaxItems and imagePresence become the XML element names
        /// in the wrapped request, so renaming them changes what the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetPlaceList", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public PlaceFacts[] GetPlaceList(string placeName, int MaxItems, bool imagePresence) {
            object[] results = this.Invoke("GetPlaceList", new object[] {
                        placeName,
                        MaxItems,
                        imagePresence});
            return ((PlaceFacts[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetPlaceList(string placeName, int MaxItems, bool imagePresence, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPlaceList", new object[] {
                        placeName,
                        MaxItems,
                        imagePresence}, callback, asyncState);
        }
        
        public PlaceFacts[] EndGetPlaceList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PlaceFacts[])(results[0]));
        }
        
        /// <summary>
        /// Takes four arguments in the order upperleft, lowerright, ptype, MaxItems and returns an
        /// array of PlaceFacts. Items are never nil, because of the same array-item attribute as
        /// GetPlaceList.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetPlaceListInRect", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public PlaceFacts[] GetPlaceListInRect(LonLatPt upperleft, LonLatPt lowerright, PlaceType ptype, int MaxItems) {
            object[] results = this.Invoke("GetPlaceListInRect", new object[] {
                        upperleft,
                        lowerright,
                        ptype,
                        MaxItems});
            return ((PlaceFacts[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetPlaceListInRect(LonLatPt upperleft, LonLatPt lowerright, PlaceType ptype, int MaxItems, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetPlaceListInRect", new object[] {
                        upperleft,
                        lowerright,
                        ptype,
                        MaxItems}, callback, asyncState);
        }
        
        public PlaceFacts[] EndGetPlaceListInRect(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PlaceFacts[])(results[0]));
        }
        
        /// <summary>
        /// The theme is sent as a plain int, and the reply is one ThemeInfo describing that theme.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetTheme", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ThemeInfo GetTheme(int theme) {
            object[] results = this.Invoke("GetTheme", new object[] {
                        theme});
            return ((ThemeInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTheme(int theme, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTheme", new object[] {
                        theme}, callback, asyncState);
        }
        
        public ThemeInfo EndGetTheme(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ThemeInfo)(results[0]));
        }
        
        /// <summary>
        /// Returns TileMeta for the tile that covers the point at the given theme and scale. Its
        /// TileExists and Id fields tell whether, and with what key, GetTile can be called.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetTileMetaFromLonLatPt", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TileMeta GetTileMetaFromLonLatPt(LonLatPt point, int theme, Scale scale) {
            object[] results = this.Invoke("GetTileMetaFromLonLatPt", new object[] {
                        point,
                        theme,
                        scale});
            return ((TileMeta)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTileMetaFromLonLatPt(LonLatPt point, int theme, Scale scale, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTileMetaFromLonLatPt", new object[] {
                        point,
                        theme,
                        scale}, callback, asyncState);
        }
        
        public TileMeta EndGetTileMetaFromLonLatPt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TileMeta)(results[0]));
        }
        
        /// <summary>
        /// Returns the same TileMeta record as GetTileMetaFromLonLatPt, but looks the tile up by
        /// its five-part TileId instead of a point.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetTileMetaFromTileId", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TileMeta GetTileMetaFromTileId(TileId id) {
            object[] results = this.Invoke("GetTileMetaFromTileId", new object[] {
                        id});
            return ((TileMeta)(results[0]));
        }
        
        public System.IAsyncResult BeginGetTileMetaFromTileId(TileId id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTileMetaFromTileId", new object[] {
                        id}, callback, asyncState);
        }
        
        public TileMeta EndGetTileMetaFromTileId(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TileMeta)(results[0]));
        }
        
        /// <summary>
        /// DataType base64Binary tells the serializer that the response element holds base64 text.
        /// The serializer decodes it, so the method returns the raw tile bytes.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://terraservice-usa.com/GetTile", RequestNamespace="http://terraservice-usa.com/", ResponseNamespace="http://terraservice-usa.com/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] GetTile(TileId id) {
            object[] results = this.Invoke("GetTile", new object[] {
                        id});
            return ((byte[])(results[0]));
        }
        
        /// <summary>
        /// The async download. Only EndGetTile gives the decoded bytes, and nothing is available
        /// from the IAsyncResult before then.
        /// </summary>
        public System.IAsyncResult BeginGetTile(TileId id, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetTile", new object[] {
                        id}, callback, asyncState);
        }
        
        /// <summary>
        /// Blocks until the matching BeginGetTile finishes, then returns the decoded byte array or
        /// throws the call's error.
        /// </summary>
        public byte[] EndGetTile(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((byte[])(results[0]));
        }
    }
}
