/*
 * Renders a logout control that, on each render, writes a stylesheet link and builds a per-request
 * Hashtable of context objects, a request counter and state data. It then reads the posted form
 * keys to decide whether its Log Out button was pressed. If it was, it blanks the TOKEN cookie and
 * hands off to LogonRequest.Logout with the Redirect URL; otherwise LogonRequest emits the button.
 * Output fragments gathered in a shared ArrayList are logged through History, written to the
 * response in order, and then cleared along with the hash.
 */
using Config = Serf.c;
namespace Serf {
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Data.SqlClient;
	[ToolboxData("<{0}:Logout runat=server></{0}:Logout>")]
	[Designer(typeof(SerfLogoutDesigner)), DefaultProperty("Redirect"), Description("Serf Logout control.")]
	public class Logout : Control {
		/// <summary>
		/// Empty by default; passed unchanged to LogonRequest.Logout as the destination after
		/// logout.
		/// </summary>
		private string sRedirect = "";
		[Bindable(true), Category("Misc"), Browsable(true), Description("URL to which the logged out user will be redirected")]
		public string Redirect {
			get { return this.sRedirect; }
			set { this.sRedirect = value; }
		}
		// This exists so the information in the button's HttpRequest will be available during the HttpResponse
		// Of course, the button will be displayed while the control is rendering, so the HttpResponse will occur
		// before the HttpRequest.
		// And we need to handle the PostBack.
		private string sCommandFromForm = "";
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
			// this is not pretty, but it's part of handling the Logout event 
			Hashtable shrayThisRequest = new Hashtable();
			ArrayList alBuildResponse = new ArrayList(512); // initial capacity
			// Hashtable.Add throws on a duplicate key, and Remove on an absent key does nothing,
			// so the Remove/Add pairs give each key exactly one entry.
			shrayThisRequest.Remove("RBAL");
			shrayThisRequest.Add("RBAL", alBuildResponse);
			shrayThisRequest.Remove("HttpResponse");
			shrayThisRequest.Add("HttpResponse", Context.Response);
			shrayThisRequest.Remove("HttpRequest");
			shrayThisRequest.Add("HttpRequest", Context.Request);
			shrayThisRequest.Add("HttpContext", Context);
			// Give a request counter to this session
			int iCounter = ++Config.iRequestCounter;
			shrayThisRequest.Add("RequestCounter", iCounter);
			int iUserID = 0, iUserType = 0, iChosenLevel = 0;
			int iCourse = 0, iSyllabus = 0, iEvent = 0, iStyle = 0, iCalendar = 0;
			string sUserHostAddress = Context.Request.UserHostAddress;
			States s = new States();
			// The returned long becomes the TOKEN cookie value below.
			long lTime = s.recordStateInfo(iUserID, sUserHostAddress, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, shrayThisRequest);
			HttpCookie myCookie = new HttpCookie("TOKEN", lTime.ToString());
			// TimeSpan(0,0,m,0) means m minutes, so an iCookieTime of 30 expires the cookie 30
			// minutes from now; with RAM cookies no expiry is set and it lasts only for the
			// browser session.
			if (! Config.bRamCookies ) myCookie.Expires = DateTime.Now.Add(new System.TimeSpan(0,0,Config.iCookieTime,0));
			// Expiring the response immediately keeps browsers from reusing a cached copy of the
			// page.
			Context.Response.ExpiresAbsolute = DateTime.Now;
			shrayThisRequest.Add("ID", iUserID);
			JavaDate jdateNow = new JavaDate();
			shrayThisRequest.Add("SessionBeginTime", jdateNow);
			string sUniqueID = this.UniqueID; // ID of this control
			shrayThisRequest.Add("UniqueID", sUniqueID);
			u.InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers (shrayThisRequest);
			u.LoadCustomStyleSubstitutionsFromHashForMenuBarControlPanelBannerTrailer (shrayThisRequest);
			shrayThisRequest.Add("Command", sCommandFromForm);
			// The button posts a form key of the form "UniqueID:command"; for example, with a
			// UniqueID of "Logout1", the key "Logout1:logout" yields "logout". If several keys
			// match, the last one wins.
			if (sCommandFromForm.Length == 0) {
				string sPrefix = sUniqueID + ":";
				for (int i = 0; i < Context.Request.Form.Count; i++) {
					string sOff = Context.Request.Form.GetKey(i);
					if (sOff != null && sOff.StartsWith(sPrefix)) sCommandFromForm = sOff.Substring(sPrefix.Length);
				}
			}
			// ToLower makes the match case-insensitive, so "LOGOUT" also logs the user out.
			if (sCommandFromForm.ToLower().CompareTo("logout") == 0) {
				s.isUserTrusted(shrayThisRequest, false);
				u.FillHashWithStyleParameters(0, shrayThisRequest, shrayThisRequest, alBuildResponse);
				// The cookie is appended and then its value is set to empty, so the response
				// carries a blank TOKEN.
				Context.Response.AppendCookie(myCookie);
				Context.Response.Cookies[myCookie.Name].Value = "";
				LogonRequest logon = new LogonRequest();
				logon.Logout(true, sRedirect, shrayThisRequest, alBuildResponse);
			} else {
				LogonRequest logon = new LogonRequest();
				logon.DisplayLogoutButtonForLogoutControl(sUniqueID, shrayThisRequest, alBuildResponse);
			}
			History h = new History();
			h.logThisRequestIntoHistory(shrayThisRequest, alBuildResponse);
			// Fragments are written in the order the helpers appended them.
			for (int asdf = 0; asdf < alBuildResponse.Count; asdf++) {
				sStyle = (String) alBuildResponse[asdf];
				Context.Response.Write(sStyle);
			}
			alBuildResponse.Clear();
			shrayThisRequest.Clear();
		}
	}
	public class SerfLogoutDesigner : ControlDesigner {
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			// Sets up a skeletal configuration so the preview can render even when none exists
			// yet.
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string GetDesignTimeHtml;
			GetDesignTimeHtml = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">" +
				"<tr>" +
				"<td>" +
				"<img src=\"Logout.bmp\">" +
				"&nbsp;" +
				"<b>Serf Logout</b> displays a Log Out button that logs the user out and sends the user to the redirect screen specified in the control's properties." +
				"</td>" +
				"</tr>" +
				"</table>";
			return GetDesignTimeHtml;
		} // GetDesignTimeHtml
	} // SerfLogoutDesigner
} // Serf
