/*
 * Builds a page whose output is a fixed HTML skeleton with a HeadWriter control placed inside the
 * head element and a BodyWriter control inside the container div of the body. The first instance
 * constructed records the page's file dependency in static fields shared by all instances.
 * FrameworkInitialize then builds the control tree in document order and attaches that stored
 * dependency to each page. A small factory class at the end creates new page instances.
 */
#pragma warning disable 1591

namespace ASP {
    
    
    /// <summary>
    /// default_aspx
    /// </summary>
    public class default_aspx : global::System.Web.UI.Page, 
        global::System.Web.SessionState.IRequiresSessionState, 
        global::System.Web.IHttpHandler {
        
        /// <summary>
        /// HeadWriter1 control.
        /// </summary>
        protected global::Serf.HeadWriter HeadWriter1;
        
        /// <summary>
        /// BodyWriter1 control.
        /// </summary>
        protected global::Serf.BodyWriter BodyWriter1;
        
        /// <summary>
        /// Static flag shared by every instance; once set, later constructors skip rebuilding the
        /// dependency list.
        /// </summary>
        private static bool @__initialized;
        
        private static object @__fileDependencies;
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public default_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Default.aspx";
            if ((global::ASP.default_aspx.@__initialized == false)) {
                dependencies = new string[1];
                dependencies[0] = "~/Default.aspx";
                // Wraps the single path "~/Default.aspx" into the form kept in the static field,
                // which FrameworkInitialize hands to AddWrappedFileDependencies on each instance.
                global::ASP.default_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.default_aspx.@__initialized = true;
            }
        }
        
        /// <summary>
        /// Profile property.
        /// </summary>
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                // The explicit cast throws if the context's profile is not a DefaultProfile.
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        protected override bool SupportAutoEvents {
            get {
                // Returning false means handler methods such as Page_Load are not bound to page
                // events by their names.
                return false;
            }
        }
        
        /// <summary>
        /// ApplicationInstance property.
        /// </summary>
        protected global::ASP.global_asax ApplicationInstance {
            get {
                return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::Serf.HeadWriter @__BuildControlHeadWriter1() {
            global::Serf.HeadWriter @__ctrl;
            @__ctrl = new global::Serf.HeadWriter();
            // The field is assigned before the ID so that the protected HeadWriter1 member refers
            // to the same object that is added to the tree.
            this.HeadWriter1 = @__ctrl;
            @__ctrl.ID = "HeadWriter1";
            return @__ctrl;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private global::Serf.BodyWriter @__BuildControlBodyWriter1() {
            global::Serf.BodyWriter @__ctrl;
            @__ctrl = new global::Serf.BodyWriter();
            // Same pattern as the head control: the field and the tree share one BodyWriter
            // instance.
            this.BodyWriter1 = @__ctrl;
            @__ctrl.ID = "BodyWriter1";
            return @__ctrl;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.default_aspx @__ctrl) {
            // The culture is set before any child control is created or added.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            // Children are added in sequence, so output renders as literal, HeadWriter, literal,
            // BodyWriter, closing literal; that order is what puts each writer inside its element.
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<!DOCTYPE HTML>\r\n<html>\r\n\t<head>\r\n\t\t"));
            global::Serf.HeadWriter @__ctrl2;
            @__ctrl2 = this.@__BuildControlHeadWriter1();
            @__parser.AddParsedSubObject(@__ctrl2);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\t</head>\r\n\t<body id=\"page_body\">\r\n\t<div id=\"container\">\r\n\t\t"));
            global::Serf.BodyWriter @__ctrl4;
            @__ctrl4 = this.@__BuildControlBodyWriter1();
            @__parser.AddParsedSubObject(@__ctrl4);
            @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    </div><!-- ends container div -->\r\n\t</body>\r\n</html>\r\n"));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // The tree is built before dependencies are attached, and both steps rely on the
            // constructor having already filled the static dependency field.
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.default_aspx.@__fileDependencies);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            return -1456260891;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(global::System.Web.HttpContext context) {
            // Delegates directly to the base page request handling.
            base.ProcessRequest(context);
        }
    }
}

namespace __ASP {
    
    
    internal class @__FastObjectFactory_app_web_1ymlzvwq {
        
        private @__FastObjectFactory_app_web_1ymlzvwq() {
        }
        
        /// <summary>
        /// Each call returns a new page, and the first call also runs the constructor's one-time
        /// dependency setup.
        /// </summary>
        private static object Create_ASP_default_aspx() {
            return new global::ASP.default_aspx();
        }
    }
}
#pragma warning restore 1591
