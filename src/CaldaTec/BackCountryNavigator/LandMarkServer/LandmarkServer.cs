#pragma warning disable 1591

namespace CaldaTec.BackCountryNavigator.LandMarkServer {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LandmarkPoint))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraserver-usa.com/LandmarkServer/")]
    public partial class LandmarkBase {
        
        /// <remarks/>
        public string Type;
        
        /// <remarks/>
        public string Name;
        
        /// <remarks/>
        public string FipsCode;
        
        /// <remarks/>
        public string TypeDescription;
        
        /// <remarks/>
        public ShapeType ShapeType;
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraserver-usa.com/LandmarkServer/")]
    public partial class BoundingRect {
        
        /// <remarks/>
        public LonLatPt UpperLeft;
        
        /// <remarks/>
        public LonLatPt LowerRight;
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraserver-usa.com/LandmarkServer/")]
    public partial class LandmarkPoint : LandmarkBase {
        
        /// <remarks/>
        public LonLatPt Point;
    }
}
