/*
 * Writes the signed-in user's CD information string, taken from Utility.GetCdInfo, straight into
 * the control's output. When there is no state or the user is 0, it writes nothing. It records no
 * new state and sets no cookie, so it only reads the state the request already carries.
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
		ToolboxData("<{0}:LocalDrive runat=server></{0}:LocalDrive>"),
		Description("Serf LocalDrive control."),
		Designer(typeof(Serf.SerfLocalDriveDesigner))
	]
	public class LocalDrive : Control
	{
		protected override void Render(HtmlTextWriter output)
		{
			Utility u = new Utility();
			Hashtable parameters = new Hashtable();
			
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
			if (st != null && st.Count > 0)
			{
				// Unboxing needs the exact stored types. The two Int16 fields are widened to int,
				// and a missing key throws.
				userID = (int)st["iUserID"];
				userType = (Int16)st["iUserType"];
				level = (Int16)st["iChosenLevel"];
				time = (long)st["lTime"];
				course = (int)st["iCourse"];
				syllabus = (int)st["iSyllabus"];
				int eventSt = (int)st["iEvent"];
				style = (int)st["iStyle"];
				calendar = (int)st["iCalendar"];

				// User 0 counts as not signed in and gets no output. "ID" is the only entry placed
				// in the parameters before GetCdInfo reads them.
				if (userID != 0)
				{
					parameters.Add("ID",userID);
					string mycd = u.GetCdInfo(parameters);
					output.Write(mycd);
				}
			}
		}
	}
	public class SerfLocalDriveDesigner : System.Web.UI.Design.ControlDesigner
	{
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string designerContent = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">"
				+ "<tr>"
				+ "<td>"
				+ "<img src=\"LocalDrive.bmp\">&nbsp;"
				+ "<b>Serf Local Drive</b> inserts the current authenticated user's local drive for CD and DVD access."
				+ "</td>"
				+ "</tr>"
				+ "</table>";

			return designerContent;
		}
	}
}
