using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	public partial class Records : Utility
	{
		//<summary>true when the currently selected value of a menu is this option's value</summary>
		public bool doesStringMatch(string sCurrentValue, string sOptionValue)
		{
			return (sCurrentValue != null) && (sOptionValue != null) && (sCurrentValue.CompareTo(sOptionValue) == 0);
		}

		//<summary>the percent with its decimal places dropped (89.83 gives 89)</summary>
		public int TrimFloatIntoIntegerByDroppingDecimalPlaces(float fValue)
		{
			return (int)fValue;
		}

		//<summary>RosterID of the course (0 when none)</summary>
		public int GetRosterIDofCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return new Roster().getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);
		}

		//<summary>true when the user is on the roster</summary>
		public bool IsUserOnRoster(int iUserID, int iRosterID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oCount = SubmitSqlExecuteScalarWithParameters("Select count(*) from Rosters where RosterID = @RosterID and UserID = @UserID",
				new SqlParameter("@RosterID", iRosterID), new SqlParameter("@UserID", iUserID));
			return (oCount != null) && (Convert.ToInt32(oCount) > 0);
		}

		//<summary>true when the user is the instructor of the course</summary>
		public bool IsUserInstructorInCourse(int iCourseID, int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			object oCount = SubmitSqlExecuteScalarWithParameters("Select count(*) from Courses where CourseID = @CourseID and InstructorID = @UserID",
				new SqlParameter("@CourseID", iCourseID), new SqlParameter("@UserID", iUserID));
			return (oCount != null) && (Convert.ToInt32(oCount) > 0);
		}

		//<summary>one column of the course's row in Courses, trimmed; "" when there is no such course</summary>
		string GetCourseColumn(string sColumn, string sCourseID, Hashtable userHash)
		{
			object oValue = SubmitSqlExecuteScalarWithParameters("Select " + sColumn + " from Courses where CourseID = @CourseID",
				new SqlParameter("@CourseID", Convert.ToInt32(sCourseID)));
			return (oValue == null) ? "" : ((string)oValue).Trim();
		}

		//<summary>course prefix, e.g. "Chem"</summary>
		public string GetCoursePrefix(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseColumn("Prefix", sCourseID, userHash);
		}

		//<summary>course suffix (number), e.g. "051"</summary>
		public string GetCourseSuffix(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseColumn("Suffix", sCourseID, userHash);
		}

		//<summary>course section</summary>
		public string GetCourseSection(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseColumn("Sect", sCourseID, userHash);
		}

		//<summary>course term</summary>
		public string GetCourseTerm(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseColumn("Term", sCourseID, userHash);
		}

		//<summary>course title</summary>
		public string GetCourseTitle(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseColumn("Title", sCourseID, userHash);
		}

		//<summary>opens a bordered table; closed by ConcludeHtmlTable(responseBodyArrayList, bCentered)</summary>
		public void beginHtmlTable(ArrayList responseBodyArrayList, bool bCentered)
		{
			if (bCentered)
			{
				responseBodyArrayList.Add("<center>\r");
			}
			responseBodyArrayList.Add("<table border=\"1\" cellpadding=\"3\" cellspacing=\"0\">\r");
		}

		//<summary>opens a heading cell of the class gradebook; sClass names its style class, as its data cells do
		//(iAlign 1 left, 2 center, 3 right; iVAlign 1 top, 2 middle, 3 bottom, as for BeginHtmlTableCell)</summary>
		public void BeginHtmlTableHeader(ArrayList responseBodyArrayList, string sClass, int iAlign, int iVAlign)
		{
			string[] sAlign = { "", " align=\"left\"", " align=\"center\"", " align=\"right\"" };
			string[] sVAlign = { "", " valign=\"top\"", " valign=\"middle\"", " valign=\"bottom\"" };
			responseBodyArrayList.Add("<th class=\"" + sClass + "\"" + sAlign[iAlign] + sVAlign[iVAlign] + ">\r");
		}

		//<summary>closes a heading cell</summary>
		public void ConcludeHtmlTableHeader(ArrayList responseBodyArrayList)
		{
			responseBodyArrayList.Add("</th>\r");
		}
	}
}
