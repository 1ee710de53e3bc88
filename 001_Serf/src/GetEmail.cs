/*
 * Lets a logged-on Serf user register or change an e-mail address. Render loads the caller's
 * stored state and turns away anyone without a state or with a zero user id. Otherwise it records
 * the state again, reissues the TOKEN cookie and fills a request table whose "RBAL" list collects
 * the HTML to send. It finds the posted command from form keys carrying this control's UniqueID
 * prefix. On "registerEmail", Email stores the address and the form is shown again; any other
 * command just shows the form. History then logs the request and the buffered HTML is written to
 * the response.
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
	[System.Web.UI.ToolboxData("<{0}:GetEmail runat=server></{0}:GetEmail>")]
	[Designer(typeof(SerfGetEmailDesigner)), Description("Serf GetEmail control.")]
	public class GetEmail : Control {
		// This is not pretty, but this exists so the information in the button's HttpRequest will be available during the HttpResponse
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
			Hashtable shrayThisRequest = new Hashtable();
			ArrayList alBuildResponse = new ArrayList(512); // initial capacity
			shrayThisRequest.Remove("RBAL");
			shrayThisRequest.Add("RBAL", alBuildResponse);
			// These start at zero and only take stored values when a state row is found.
			int iUserID = 0, iUserType = 0, iChosenLevel = 0;
			int iCourse = 0, iSyllabus = 0, iEvent = 0, iStyle = 0, iCalendar = 0;
			Hashtable hashStates = u.GetUserStateValuesFromStatesTable(shrayThisRequest, Context.Request);
			if ( hashStates != null && hashStates.Count > 0 ) {
				iUserID = (int) hashStates["iUserID"];
				iUserType = (short) hashStates["iUserType"];
				iChosenLevel = (short) hashStates["iChosenLevel"];
				long lTime = (long) hashStates["lTime"];
				iCourse = (int) hashStates["iCourse"];
				iSyllabus = (int) hashStates["iSyllabus"];
				iEvent = (int) hashStates["iEvent"];
				iStyle = (int) hashStates["iStyle"];
				iCalendar = (int) hashStates["iCalendar"];
				// A state row with user id zero still counts as unauthenticated.
				if (iUserID == 0) {
					output.Write("Unauthenticated users cannot register an e-mail address.");
				} else {
					string sUserHostAddress = Context.Request.UserHostAddress;
					States s = new States();
					// The returned time replaces the stored one and becomes the new TOKEN cookie
					// value.
					lTime = s.recordStateInfo(iUserID, sUserHostAddress, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, shrayThisRequest);
					HttpCookie myCookie = new HttpCookie("TOKEN", lTime.ToString());
					// With persistent cookies, the expiry is iCookieTime minutes from now; RAM
					// cookies get no expiry and last only for the browser session.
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
					Email email = new Email();
					// The command is read from a form key named UniqueID plus a colon plus the
					// command: for UniqueID "GetEmail1", the key "GetEmail1:registerEmail" yields
					// "registerEmail". When several keys match, the last one wins.
					if (sCommandFromForm.Length == 0) {
						string sPrefix = sUniqueID + ":";
						for (int i = 0; i < Context.Request.Form.Count; i++) {
							string sOff = Context.Request.Form.GetKey(i);
							if (sOff != null && sOff.StartsWith(sPrefix)) sCommandFromForm = sOff.Substring(sPrefix.Length);
						}
					}
					// The match is case-sensitive; registration runs first, and both branches then
					// show the form again.
					if (sCommandFromForm.Equals("registerEmail")) { 
						email.registerEmailAddress(true, shrayThisRequest, alBuildResponse);
						email.displayRegisterEmailForm(true, shrayThisRequest, alBuildResponse);
					} else {
						email.displayRegisterEmailForm(true, shrayThisRequest, alBuildResponse);
					}
					History h = new History();
					h.logThisRequestIntoHistory(shrayThisRequest, alBuildResponse);
					// Buffered entries are written straight to the response in the order they were
					// added, and each must be a string.
					for (int asdf = 0; asdf < alBuildResponse.Count; asdf++) {
						sStyle = (String) alBuildResponse[asdf];
						Context.Response.Write(sStyle);
					}
					// The buffer and request table are cleared once written.
					alBuildResponse.Clear();
					shrayThisRequest.Clear();
				}
			} else {
				// Reached when no state row exists at all, and gives the same message as the
				// zero-id case.
				output.Write("Unauthenticated users cannot register an e-mail address.");
			}
		}
	}
	public class SerfGetEmailDesigner : ControlDesigner {
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string GetDesignTimeHtml;
			GetDesignTimeHtml = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">" +
				"<tr>" +
				"<td>" +
				"<img src=\"GetEmail.bmp\">" +
				"&nbsp;" +
				"<b>Serf Email Getter</b> prompts authenticated Serf users to register or update their e-mail address." +
				"</td>" +
				"</tr>" +
				"</table>";
			return GetDesignTimeHtml;
		}
	} 
} 
