/*
 * Renders a form through which a signed-in user views and changes CD drive information.
 * SystemRequest builds the form into an ArrayList of HTML strings, which is then written to the
 * response. The user's state comes from Utility.GetUserStateValuesFromStatesTable, and a new state
 * record is written and its number returned in the TOKEN cookie before any command is handled. The
 * command is taken from a posted form key that starts with the control's UniqueID. The command
 * "cdInfo" applies changes before redisplaying the form.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
	[
		ToolboxData("<{0}:GetLocalDrive runat=server></{0}:GetLocalDrive>"),
		Description("Serf GetLocalDrive control."),
		Designer(typeof(Serf.SerfGetLocalDriveDesigner))
	]
	public class GetLocalDrive : Control
	{
		/// <summary>
		/// Only the form-key scan in Render sets this field.
		/// </summary>
		private string sCommandFromForm = "";
		protected override void Render(HtmlTextWriter output)
		{					    
			Utility u = new Utility();
			string text = "";
			u.setDefaultSerfWebDirectory(Context);			
			text = "<LINK REL=stylesheet HREF=\"" + c.sSerfWebDirectoryURL + "Serf.css\" TYPE=\"text/css\">\r";
			Context.Response.Write(text);
			text = Page.GetPostBackClientHyperlink(this,"whatever");

			Hashtable parameters = new Hashtable();
			ArrayList responseBackAL = new ArrayList(512);
			parameters.Remove("RBAL");
			parameters.Add("RBAL",responseBackAL);
			
			int userID = 0;
			int userType = 0;
			int level = 0;
			long time = 0;
			int course = 0;
			int syllabus = 0;
			int calendar = 0;
			int style = 0;

			//get the user's id from the cookie
			
			Hashtable st = u.GetUserStateValuesFromStatesTable(parameters,Context.Request);
			// A null or empty state table gets the same refusal message as user 0.
			if (st != null && st.Count > 0)
			{
				// Each unbox must match the stored type exactly. iUserType and iChosenLevel are
				// read as Int16 and widened to int, and a missing key or a different type throws.
				userID = (int)st["iUserID"];
				userType = (Int16)st["iUserType"];
				level = (Int16)st["iChosenLevel"];
				time = (long)st["lTime"];
				course = (int)st["iCourse"];
				syllabus = (int)st["iSyllabus"];
				int eventSt = (int)st["iEvent"];
				style = (int)st["iStyle"];
				calendar = (int)st["iCalendar"];
				
				if (userID == 0)
				{
					output.Write("Unauthenticated users cannot register a local drive.");
					return;
				}

				string users_ip = Context.Request.UserHostAddress;
				States states = new States();
				// The returned state number is the value the TOKEN cookie carries to the browser.
				long state = states.recordStateInfo(userID,users_ip,userType,level,course,syllabus,eventSt,calendar,style,parameters);
				HttpCookie tokenCookie = new HttpCookie("TOKEN",state.ToString());
				if (!c.bRamCookies) 
				{
					DateTime dt = DateTime.Now;
					// The arguments are TimeSpan(days, hours, minutes, seconds), so iCookieTime
					// counts minutes: 30 gives an expiry 30 minutes from now. Without Expires, the
					// browser keeps the cookie in memory only.
					TimeSpan ts = new TimeSpan(0,0,c.iCookieTime,0);
					tokenCookie.Expires = dt.Add(ts);
				}
				Context.Response.AppendCookie(tokenCookie);
				// Setting the absolute expiry to now keeps browsers from reusing a cached copy of
				// this page.
				Context.Response.ExpiresAbsolute = DateTime.Now;
				
				parameters.Add("ID",userID);
				parameters.Add("HttpRequest",Context.Request);
				parameters.Add("HttpContext",Context);
				JavaDate now = new JavaDate();
				parameters.Add("SessionBeginTime",now);
				string uniqueID = this.UniqueID;
				parameters.Add("UniqueID",uniqueID);

				string mycd = u.GetCdInfo(parameters);
				parameters.Add("CD",mycd);
				SystemRequest sr = new SystemRequest();

				//override with explicit command, if any
			
				if (sCommandFromForm.Length == 0)
				{
					// A posted key such as "GetLocalDrive1:cdInfo" yields "cdInfo". If several
					// keys match, the last one wins.
					string startsWithMe = this.UniqueID + ":";
					for (int i=0;i<Context.Request.Form.Count;++i)
					{
						string oneKey = Context.Request.Form.GetKey(i);
						if (oneKey != null && oneKey.StartsWith(startsWithMe))
						{
							sCommandFromForm = oneKey.Substring(startsWithMe.Length);
						}
					}					
				}

				//now, decide what to do

				if (sCommandFromForm.Equals("cdInfo"))
				{
					// The change is applied before the form is drawn, so the form comes after it
					// in the response list.
					sr.changeCDinfo(true,parameters,responseBackAL);
					sr.displayCDinfoForm(true,parameters,responseBackAL);
				}

				else //display the form without changing any cd info
				{
					sr.displayCDinfoForm(true,parameters,responseBackAL);
				}

				History h = new History();
				// History is logged with the finished response list, before the list is written
				// out and cleared.
				h.logThisRequestIntoHistory(parameters,responseBackAL);
			
				for (int i=0;i<responseBackAL.Count;++i)
				{
					text = (string)responseBackAL[i];
					Context.Response.Write(text);
				}
				
				responseBackAL.Clear();
				parameters.Clear();
			}
			else
			{
				output.Write("Unauthenticated users cannot register a local drive.");
			}
		}
	}
	public class SerfGetLocalDriveDesigner : System.Web.UI.Design.ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string designerContent = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">"
				+ "<tr>"
				+ "<td>"
				+ "<img src=\"GetLocalDrive.bmp\">&nbsp;"
				+ "<b>Serf Get Local Drive</b> prompts authenticated Serf users to register their local drive for CD and DVD access."
				+ "</td>"
				+ "</tr>"
				+ "</table>";

			return designerContent;
		}
	}
}
