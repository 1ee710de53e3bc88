/*
 * Shows a logged-on Serf user the mailto grid for one course chosen at design time.
 * PathToSerfConfigFile copies its path into the static Config. CourseIDConverter reads that path,
 * queries the Courses table, and offers "id. title" strings for CourseID. This is why the path
 * must be set before a course can be picked. At render time the control writes a stylesheet link
 * and parses the course number. It then loads and re-records the user's state, reissues the TOKEN
 * cookie and fills a request table. Affinity and History append HTML to the list stored under
 * "RBAL", and that list is written out in order.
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
	[Designer(typeof(SerfEmailGridDesigner)), DefaultProperty("PathToSerfConfigFile"), ToolboxData("<{0}:EmailGrid runat=server></{0}:EmailGrid>"), Description("Serf EmailGrid control.")]
	public class EmailGrid : Control {
		private string sPathToSerfConfig = "";
		/// <summary>
		/// This default doubles as a sentinel: Render compares CourseID to this exact text to
		/// decide whether to show setup instructions.
		/// </summary>
		private string courseID = "You must first set the path to the Serf.config file";
		[Bindable(true), Category("Misc"), Browsable(true), Description("Path to the Serf.config file, which connects this control to a Serf database")]
		public string PathToSerfConfigFile {
			get { 
				// The getter also writes the static path, so whenever the designer reads the
				// property, the converter sees this instance's path; the static is shared by every
				// instance.
				Config.sControlsPathToSerfConfig = this.sPathToSerfConfig;
				return this.sPathToSerfConfig; 
			}
			set { 
				this.sPathToSerfConfig = value;
				Config.sControlsPathToSerfConfig = this.sPathToSerfConfig;
			}
		}
		[Bindable(true), Category("Misc"), Browsable(true), Description("ID of the course or channel whose users will be displayed"), TypeConverter(typeof(CourseIDConverter))]
		public string CourseID {
			get { return this.courseID; }
			set { this.courseID = value; }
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
			Hashtable shrayThisRequest = new Hashtable();
			// This list is the output buffer: the called display and history methods append
			// strings to it, and Render writes them out afterwards.
			ArrayList alBuildResponse = new ArrayList(512); // initial capacity
			shrayThisRequest.Remove("RBAL");
			shrayThisRequest.Add("RBAL", alBuildResponse);
			string sCourseIDandTitle = this.courseID;
			// For "12. Biology" the dot is at 2 and the space at 3, so the id becomes "12". For
			// the sentinel text, the first space comes before the dot in "Serf.config", so the id
			// stays "-1".
			int iDot = sCourseIDandTitle.IndexOf(".");
			int iSpace = sCourseIDandTitle.IndexOf(" ");
			string sCourseID = "-1";
			if (iDot != -1) { if (iSpace == -1 || iSpace > iDot) { sCourseID = sCourseIDandTitle.Substring(0, iDot); } }
			if (sCourseIDandTitle.Equals("You must first set the path to the Serf.config file")) {
				Context.Response.Write("<br>Before you can use this control, you must do two things.");
				Context.Response.Write("<br>First, you must use the control's property editor to set the control's path to the Serf.config file.");
				Context.Response.Write("<br>Then you use the control's property editor to choose a course or channel.");
			} else {
				int iUserID = 0, iUserType = 0, iChosenLevel = 0;
				int iCourse = 0, iSyllabus = 0, iEvent = 0, iStyle = 0, iCalendar = 0;
				Hashtable hashStates = u.GetUserStateValuesFromStatesTable(shrayThisRequest, Context.Request);
				// There is no else branch, so a caller without stored state gets only the
				// stylesheet link.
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
					if (iUserID != 0) {
						shrayThisRequest.Add("ID", iUserID);
						// An id of "-1" falls back to the course stored in the user's state;
						// otherwise Int32.Parse converts the prefix and throws if it is not
						// numeric.
						shrayThisRequest.Add("Course", sCourseID.Equals("-1") ? iCourse : Int32.Parse(sCourseID));
						shrayThisRequest.Add("Type", iUserType);
						shrayThisRequest.Add("Level", iChosenLevel);
						shrayThisRequest.Add("EmailGridControl", true);
						shrayThisRequest.Add("HttpRequest", Context.Request);
						shrayThisRequest.Add("HttpContext", Context);
						JavaDate jdateNow = new JavaDate();
						shrayThisRequest.Add("SessionBeginTime", jdateNow);
						string sUniqueID = this.UniqueID; // ID of this control
						shrayThisRequest.Add("UniqueID", sUniqueID);
						string sUserHostAddress = Context.Request.UserHostAddress;
						States s = new States();
						// The time returned by recordStateInfo replaces the stored one and becomes
						// the new TOKEN cookie value.
						lTime = s.recordStateInfo(iUserID, sUserHostAddress, iUserType, iChosenLevel, iCourse, iSyllabus, iEvent, iCalendar, iStyle, shrayThisRequest);
						HttpCookie myCookie = new HttpCookie("TOKEN", lTime.ToString());
						if (! Config.bRamCookies ) myCookie.Expires = DateTime.Now.Add(new System.TimeSpan(0,0,Config.iCookieTime,0));
						Context.Response.AppendCookie(myCookie);
						Context.Response.ExpiresAbsolute = DateTime.Now;
						Affinity aff = new Affinity();
						aff.DisplayAffinityEmailGrid(true, shrayThisRequest, alBuildResponse);
						History h = new History();
						h.logThisRequestIntoHistory(shrayThisRequest, alBuildResponse);
						// Each buffered entry is cast to String, so anything else in the list
						// would throw here.
						for (int asdf = 0; asdf < alBuildResponse.Count; asdf++) {
							sStyle = (String) alBuildResponse[asdf];
							Context.Response.Write(sStyle);
						}
						// Both collections are cleared after writing so the buffered HTML and
						// request references are not kept.
						alBuildResponse.Clear();
						shrayThisRequest.Clear();
					}
				}
			}
		}
		public class CourseIDConverter : StringConverter {
			/// <summary>
			/// Holds the collection built by the most recent call to GetStandardValues.
			/// </summary>
			private TypeConverter.StandardValuesCollection realCourseIDs;
			public override bool GetStandardValuesSupported (ITypeDescriptorContext context)
			{
				return true;
			}
			/// <summary>
			/// Returning true for both supported and exclusive makes the property grid show a
			/// drop-down limited to the returned strings.
			/// </summary>
			public override bool GetStandardValuesExclusive (ITypeDescriptorContext context)
			{
				return true;
			}
			public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues (ITypeDescriptorContext context)
			{
				ArrayList arrayCourseIDs = new ArrayList();
				Utility u = new Utility();
				Hashtable hashDesign = new Hashtable();
				// shove the connection string of the sql server database into a static variable
				String sSqlServersPathToSerfConfig = Config.sControlsPathToSerfConfig;
				// This overwrites the shared static connection string with the one read from the
				// design-time config path.
				Config.sSqlConnectionString = u.GetForDesignerSqlConnectionStringFromSerfConfig(sSqlServersPathToSerfConfig);
				try {
					// suck it into a SqlDataReader
					string sql = "select * from Courses order by CourseID";
					SqlDataReader sql_reader = u.SubmitSqlExecuteReader(sql, true, hashDesign);
					if (sql_reader != null) {
						while(sql_reader.Read()) {
							int iID = (int) sql_reader["CourseID"];
							string sTitle = sql_reader["Title"] as string;
							if (sTitle != null) {
								sTitle = sTitle.Trim();
							} else {
								sTitle = "";
							}
							// For course 7 titled "Biology" this yields "7. Biology", the form
							// Render later splits at the first dot.
							string CTID = iID.ToString() + ". " + u.ConvertHtmlHexCodesToChars(sTitle , false);
							arrayCourseIDs.Add(CTID);
						}
						sql_reader.Close();
					} else {
						// A null reader is reported as having no courses; this text has no dot, so
						// Render would use the course from the user's state.
						arrayCourseIDs.Add("no courses exist yet");
					}
				} catch {
					arrayCourseIDs.Add("You must first set the path to the Serf.config file");
				}
				realCourseIDs = new System.ComponentModel.TypeConverter.StandardValuesCollection(arrayCourseIDs);
				return realCourseIDs;
			} // GetStandardValues
		} // CourseIDConverter
	}
	public class SerfEmailGridDesigner : ControlDesigner {
		public override string GetDesignTimeHtml()
		{
			Utility u = new Utility();
			u.CreateForDesignerSkeletalSerfConfigIfSerfConfigDoesNotExist();
			string GetDesignTimeHtml;
			GetDesignTimeHtml = "<table border=1 cellspacing=0 cellpadding=7 width=\"100%\" bgcolor=\"#F0F8FF\">" +
				"<tr>" +
				"<td>" +
				"<img src=\"EmailGrid.bmp\">" +
				"&nbsp;" +
				"<b>Serf E-mail Grid</b> displays the mailto links for the users identified by the property CourseID." +
				"</td>" +
				"</tr>" +
				"</table>";
			return GetDesignTimeHtml;
		}
	} 
} 
