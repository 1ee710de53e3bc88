/*
 * Guards a page so only callers with a stored Serf session get through, checking at render time.
 * It reloads configuration when the config file has never been read or its write time has changed.
 * It then asks Utility for the caller's stored state, passing a table that holds the client
 * address under "URL". A known user has that state recorded again through States and gets a fresh
 * TOKEN cookie carrying the returned time value. Anyone else is redirected to
 * RedirectIfNotAuthenticated.
 */
using Config = Serf.c;
namespace Serf {
	using System;
	using System.Collections;
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.Design;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Data.SqlClient;
	[Designer(typeof(SerfAuthenticatorDesigner)), DefaultProperty("Redirect"), ToolboxData("<{0}:Authenticator runat=server></{0}:Authenticator>"), Description("Serf Authenticator control.")]
	public class Authenticator : Control {
		[Bindable(true), Category("Misc"), Browsable(true), Description("URL to which an unauthenticated user will be redirected")]
		public string RedirectIfNotAuthenticated {
			get { return this.sRedirect; }
			set { this.sRedirect = value; }
		}
		/// <summary>
		/// Redirect target used when the page does not set RedirectIfNotAuthenticated.
		/// </summary>
		string sRedirect = "Default.aspx";
		protected override void Render(HtmlTextWriter output) {
			Utility u = new Utility();
			Hashtable hashCookie = new Hashtable();
			int iUserID = 0, iUserType = 0, iChosenLevel = 0, iCourse = 0, iSyllabus = 0, iEvent = 0, iStyle = 0, iCalendar = 0;
			long lTime = 0;
			string sUserHostAddress = Context.Request.UserHostAddress;
			// Hashtable.Add throws on a duplicate key, so any existing "URL" entry is removed
			// first.
			hashCookie.Remove("URL");
			hashCookie.Add("URL", sUserHostAddress);
			// A null file name means configuration was never loaded; a different last-write time
			// means the file changed since it was read.
			if ( Config.sFilenameOfSerfConfig == null || Config.dtDateTimeOfSerfConfig != File.GetLastWriteTime(Config.sFilenameOfSerfConfig) ) {
				u.ReadConfigurationParameters();
			}
			Hashtable hashStates = u.GetUserStateValuesFromStatesTable(hashCookie, Context.Request);
			if ( hashStates != null && hashStates.Count > 0 ) {
				// The unboxing casts need the stored values to be exactly these boxed types (int,
				// short, long), or an InvalidCastException is thrown; the short values widen to
				// int.
				iUserID = (int) hashStates["iUserID"];
				iUserType = (short) hashStates["iUserType"];
				iChosenLevel = (short) hashStates["iChosenLevel"];
				lTime = (long) hashStates["lTime"];
				iCourse = (int) hashStates["iCourse"];
				iSyllabus = (int) hashStates["iSyllabus"];
				iEvent = (int) hashStates["iEvent"];
				iStyle = (int) hashStates["iStyle"];
				iCalendar = (int) hashStates["iCalendar"];
				// A state row whose user id is zero is treated like having no state at all.
				if (iUserID != 0) {
					States s = new States();
					lTime = s.recordStateInfo(iUserID, sUserHostAddress, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, hashCookie);
					HttpCookie myCookie = new HttpCookie("TOKEN", lTime.ToString());
					// TimeSpan(days, hours, minutes, seconds) takes iCookieTime as minutes, so 30
					// makes the cookie expire 30 minutes from now; with RAM cookies no expiry is
					// set and the cookie ends with the browser session.
					if (! Config.bRamCookies ) myCookie.Expires = DateTime.Now.Add(new System.TimeSpan(0,0,Config.iCookieTime,0));
					Context.Response.AppendCookie(myCookie);
					// Setting the absolute expiry to now keeps the page from being served from a
					// cache on later visits.
					Context.Response.ExpiresAbsolute = DateTime.Now;
					return;
				} else {
					// With endResponse true, Redirect ends the response, so the following return
					// is not normally reached.
					Context.Response.Redirect(sRedirect, true);
					return;
				}
			} else {
				Context.Response.Redirect(sRedirect, true);
				return;
			}
		}
	}
	public class SerfAuthenticatorDesigner : ControlDesigner {
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string GetDesignTimeHtml;
			GetDesignTimeHtml = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">" +
				"<tr>" +
				"<td>" +
				"<img src=\"authenticator.bmp\">" +
				"&nbsp;" +
				"<b>Serf Authenticator</b> redirects unauthenticated Serf users to the location identified by the property RedirectIfNotAuthenticated." +
				"</td>" +
				"</tr>" +
				"</table>";
			return GetDesignTimeHtml;
		}
	} // SerfAuthenticatorDesigner
} // Serf
