namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public class ThemeInfo {
        
        public int Theme;
        
        public string Name;
        
        public string Description;
        
        public string Supplier;
        
        public Scale LoScale;
        
        public Scale HiScale;
        
        public ProjectionType ProjectionId;
        
        public string ProjectionName;
        
        public string CopyrightNotice;
    }
}
