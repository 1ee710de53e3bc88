/*
 * Runs the logon page, and unlike the other controls it needs no existing session. It increments a
 * shared request counter, records state for user id zero, issues the TOKEN cookie and fills a
 * request table whose "RBAL" list collects the HTML output. The command comes from a form key
 * prefixed with this control's UniqueID. Depending on the command, LogonRequest.Exec handles the
 * logon and redirects, VirginRequest shows the starting page, or neither runs. History logging and
 * writing the buffered list happen on every path.
 */
using Config = Serf.c;
namespace Serf {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.Design;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	[DefaultProperty("SucceedRedirect"), ToolboxData("<{0}:Logon runat=server></{0}:Logon>")]
	[Designer(typeof(SerfLogonDesigner)), Description("Serf Logon control.")]
	public class Logon : Control {
		/// <summary>
		/// Both redirect URLs default to empty and are passed unchanged to LogonRequest.Exec.
		/// </summary>
		private string sFailRedirect = "";
		private string sSucceedRedirect = "";
		private string sCommandFromForm = "";
		[Bindable(true), Category("Misc"), Browsable(true), Description("URL to which an unauthenticated user will be redirected")]
		public string RedirectIfNotAuthenticated {
			get { return this.sFailRedirect; }
			set { this.sFailRedirect = value; }
		}
		[Bindable(true), Category("Misc"), Browsable(true), Description("URL to which a successfully authenticated user will be redirected")]
		public string RedirectIfSuccessfullyAuthenticated {
			get { return this.sSucceedRedirect; }
			set { this.sSucceedRedirect = value; }
		}
		protected override void Render(HtmlTextWriter output)
		{
			Utility u = new Utility();
			// Set or learn the location of the serfWebFiles directory
			u.setDefaultSerfWebDirectory(Context);
			// Establish a stylesheet with this application's path.
			string sStyle = "";
			sStyle = "<LINK REL=stylesheet HREF=\"" + Config.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
			Context.Response.Write(sStyle);
			string sPostBackTag = "";
			sPostBackTag = this.Page.GetPostBackClientHyperlink(this, "whatever");
			Hashtable shrayThisRequest = new Hashtable();
			ArrayList alBuildResponse = new ArrayList(512); // initial capacity
			shrayThisRequest.Remove("RBAL");
			shrayThisRequest.Add("RBAL", alBuildResponse);
			// Give a request counter to this session
			int iCounter = ++Config.iRequestCounter;
			shrayThisRequest.Add("RequestCounter", iCounter);
			int iUserID = 0, iUserType = 0, iChosenLevel = 0;
			int iCourse = 0, iSyllabus = 0, iEvent = 0, iStyle = 0, iCalendar = 0;
			string sUserHostAddress = Context.Request.UserHostAddress;
			States s = new States();
			// State is recorded with user id zero because no one is logged on yet; the returned
			// time becomes the TOKEN cookie value.
			long lTime = s.recordStateInfo(iUserID, sUserHostAddress, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, shrayThisRequest);
			HttpCookie myCookie = new HttpCookie("TOKEN", lTime.ToString());
			// With persistent cookies, the expiry is iCookieTime minutes ahead; RAM cookies get
			// none.
			if (! Config.bRamCookies ) myCookie.Expires = DateTime.Now.Add(new System.TimeSpan(0,0,Config.iCookieTime,0));
			Context.Response.AppendCookie(myCookie);
			Context.Response.ExpiresAbsolute = DateTime.Now;
			shrayThisRequest.Add("ID", iUserID);
			shrayThisRequest.Add("HttpRequest", Context.Request);
			shrayThisRequest.Add("HttpContext", Context);
			JavaDate jdateNow = new JavaDate();
			shrayThisRequest.Add("SessionBeginTime", jdateNow);
			string sUniqueID = this.UniqueID; // ID of this control
			shrayThisRequest.Add("UniqueID", sUniqueID);
			// This stores the command as it stands before the form scan below, so on a fresh
			// instance the table holds an empty string here.
			shrayThisRequest.Add("Command", sCommandFromForm);
			if (sCommandFromForm.Length == 0) {
				string sPrefix = sUniqueID + ":";
				// Form keys look like "<UniqueID>:<command>"; for "Logon1:HomePage" the command
				// becomes "HomePage", and the last matching key wins.
				for (int i = 0; i < Context.Request.Form.Count; i++) {
					string sOff = Context.Request.Form.GetKey(i);
					if (sOff != null && sOff.StartsWith(sPrefix)) sCommandFromForm = sOff.Substring(sPrefix.Length);
				}
			}
			// This check must come before the next branch, which also accepts an empty command.
			// PortalID and PortalCourseID are not added by this method, so they must already be in
			// the table.
			if (sCommandFromForm.CompareTo("") == 0 && shrayThisRequest.ContainsKey("PortalID") && shrayThisRequest.ContainsKey("PortalCourseID")) {
				LogonRequest logon = new LogonRequest();
				logon.Exec(shrayThisRequest, Context.Request, Context.Response, false, true, false, sSucceedRedirect, sFailRedirect, alBuildResponse);
			} else if (sCommandFromForm.CompareTo("") == 0 || sCommandFromForm.ToLower().CompareTo("logon") == 0) {
				if (Config.iAuthentication == Config.AUTHENTICATEbyIPADDRESS) s.isUserTrusted(shrayThisRequest, false);
				u.VirginRequest(true, shrayThisRequest, alBuildResponse);
			} else if (sCommandFromForm.CompareTo("HomePage") == 0) {
				LogonRequest logon = new LogonRequest();
				logon.Exec(shrayThisRequest, Context.Request, Context.Response, false, true, false, sSucceedRedirect, sFailRedirect, alBuildResponse);
			}
			History h = new History();
			h.logThisRequestIntoHistory(shrayThisRequest, alBuildResponse);
			for (int asdf = 0; asdf < alBuildResponse.Count; asdf++) {
				sStyle = (String) alBuildResponse[asdf];
				Context.Response.Write(sStyle);
			}
			// The buffer and request table are cleared after their contents are written.
			alBuildResponse.Clear();
			shrayThisRequest.Clear();
		}
	}
	public class SerfLogonDesigner : ControlDesigner {
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string GetDesignTimeHtml;
			GetDesignTimeHtml = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">" +
				"<tr>" +
				"<td>" +
				"<img src=\"Logon.bmp\">" +
				"&nbsp;" +
				"<b>Serf Logon</b> prompts the user to log on." +
				"</td>" +
				"</tr>" +
				"</table>";
			return GetDesignTimeHtml;
		}
	} // SerfLogonDesigner
} // Serf
