/*
 * Renders a course-switching form for a signed-in user, or performs the switch when a posted key
 * for this control carries a command starting with "switchCourse". Before dispatching, it records
 * a new state and returns its number in the TOKEN cookie. It also puts the user's ID, type and
 * course into the parameters passed to Course. Output collects in an ArrayList under "RBAL", is
 * logged to history and is then written to the response.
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
	    ToolboxData("<{0}:Switcher runat=server></{0}:Switcher>"),
		Description("Serf Switcher control."),
		Designer(typeof(Serf.SerfSwitcherDesigner))
	]

	public class Switcher : Control
	{
		/// <summary>
		/// Only the form-key scan in Render sets this field, since this control has no postback
		/// handler.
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
			// When there is no state, the user gets the same refusal message as user 0.
			if (st != null && st.Count > 0)
			{
				// Unboxing needs the exact stored types. The two Int16 fields widen to int, and a
				// missing key throws.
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
					output.Write("Unauthenticated users cannot switch channels.");
					return;
				}
				
				string users_ip = Context.Request.UserHostAddress;
				States states = new States();
				long state = states.recordStateInfo(userID,users_ip,userType,level,course,syllabus,eventSt,calendar,style,parameters);
				HttpCookie tokenCookie = new HttpCookie("TOKEN",state.ToString());
				if (!c.bRamCookies) 
				{
					DateTime dt = DateTime.Now;
					// iCookieTime is in minutes: TimeSpan(0,0,30,0) is 30 minutes. With
					// c.bRamCookies set, the cookie gets no expiry and lasts only for the browser
					// session.
					TimeSpan ts = new TimeSpan(0,0,c.iCookieTime,0);
					tokenCookie.Expires = dt.Add(ts);
				}
				Context.Response.AppendCookie(tokenCookie);
				// An absolute expiry of now keeps the browser from showing a cached copy.
				Context.Response.ExpiresAbsolute = DateTime.Now;
				
				parameters.Add("ID",userID);
				parameters.Add("Type",userType);
				parameters.Add("Course",course);
				parameters.Add("HttpRequest",Context.Request);
				parameters.Add("HttpContext",Context);

				JavaDate now = new JavaDate();
				parameters.Add("SessionBeginTime",now);
				string uniqueID = this.UniqueID;
				parameters.Add("UniqueID",uniqueID);

				//override with explicit command, if any
			
				if (sCommandFromForm.Length == 0)
				{
					// A key like "Switcher1:switchCourse" yields "switchCourse". If several keys
					// match, the last one wins.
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

				Course co = new Course();            

				// This is a prefix test, so any command beginning with "switchCourse" performs the
				// switch. Everything else, including no command, shows the form.
				if (sCommandFromForm.StartsWith("switchCourse"))
				{
					co.switchCourse(parameters,responseBackAL);
				}

				else
				{
					co.displaySwitchCourseForm(true,parameters,responseBackAL);
				}

				History h = new History();
				// History sees the finished list before it is written and both collections are
				// cleared.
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
				output.Write("Unauthenticated users cannot switch channels.");
			}
		}
	}
	public class SerfSwitcherDesigner : System.Web.UI.Design.ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string designerContent = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">"
				+ "<tr>"
				+ "<td>"
				+ "<img src=\"GetEmail.bmp\">&nbsp;"
				+ "<b>Serf Switcher</b> prompts authenticated Serf users to change channels or courses in which the logged on user is rostered."
				+ "</td>"
				+ "</tr>"
				+ "</table>";

			return designerContent;
		}
	}
}
