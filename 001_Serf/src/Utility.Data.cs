using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;

namespace Serf
{
	public partial class Utility
	{
		int EventIDOf(string sEventID)
		{
			int iEventID;
			return Int32.TryParse(sEventID, out iEventID) ? iEventID : -1;
		}

		// ---------------- USERS ----------------

		public string GetFirstNameFromUserID(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlString("select FirstName from Users where UserID = @p0", iUserID);
		}

		public string GetLastNameFromUserID(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlString("select LastName from Users where UserID = @p0", iUserID);
		}

		public string GetEmailFromUserID(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlString("select Email from Users where UserID = @p0", iUserID);
		}

		public string GetEmailAddressForUser(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetEmailFromUserID(iUserID, userHash, responseBodyArrayList);
		}

		public string GetSerfNameFromUserID(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlString("select SerfName from Users where UserID = @p0", iUserID);
		}

		//<summary>Users.UserType (1 system staff ... 5 student); 0 if there is no such user.</summary>
		public int GetUserTypeOfUserID(int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select UserType from Users where UserID = @p0", 0, iUserID);
		}

		//<summary>A user's first and last names, as they are shown.</summary>
		public string GetUserNameToDisplay(string sUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iUserID = EventIDOf(sUserID);
			return ConvertHtmlHexCodesToChars(GetFirstNameFromUserID(iUserID, userHash, responseBodyArrayList) + " "
				+ GetLastNameFromUserID(iUserID, userHash, responseBodyArrayList), false).Trim();
		}

		//<summary>True if some account already has this Serf name.</summary>
		public bool doesUserAlreadyExist(string sSerfName, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select count(*) from Users where SerfName = @p0", 0, sSerfName) > 0;
		}

		//<summary>The CD (local drive) setting of the user named by userHash "ID".</summary>
		public string GetCdInfo(Hashtable userHash)
		{
			if (userHash == null || !(userHash["ID"] is int)) return "";
			return GetItemsSqlString("select CD from Users where UserID = @p0", (int)userHash["ID"]);
		}

		//<summary>A user's setting for one kind of automatic notification in a course (AutomaticNotifications); 0 (off) if never set.</summary>
		public int GetAutomaticNotificationsSetting(int iSettingID, int iUserID, int iCourseID, Hashtable userHash)
		{
			return GetItemsSqlInt("select SettingValue from AutomaticNotifications where UserID = @p0 and CourseID = @p1 and SettingID = @p2", 0, iUserID, iCourseID, iSettingID);
		}

		// ---------------- COURSES AND ROSTERS ----------------

		public int GetInstructorIDofCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select InstructorID from Courses where CourseID = @p0", 0, iCourseID);
		}

		public int GetSyllabusIDofCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select SyllabusID from Courses where CourseID = @p0", 0, iCourseID);
		}

		public int GetTimeZoneForCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select TimeZone from Courses where CourseID = @p0", 0, iCourseID);
		}

		//<summary>True if the user teaches the course as a team teacher (TeamTeaching).</summary>
		public bool IsUserTeamTeacherInCourse(int iCourseID, int iUserID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select count(*) from TeamTeaching where CourseID = @p0 and InstructorID = @p1", 0, iCourseID, iUserID) > 0;
		}

		//<summary>A course as Serf names it: Prefix-Suffix-Sect-Term: Title.</summary>
		public string GetCourseNameAndTitle(string sCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sName = "";
			SqlDataReader reader = SubmitSqlExecuteReader("select Prefix, Suffix, Sect, Term, Title from Courses where CourseID = @p0", true, userHash, EventIDOf(sCourseID.Trim()));
			if (reader == null)
				return sName;
			if (reader.Read())
				sName = ConvertHtmlHexCodesToChars(((string)reader["Prefix"]).Trim() + "-" + ((string)reader["Suffix"]).Trim() + "-"
					+ ((string)reader["Sect"]).Trim() + "-" + ((string)reader["Term"]).Trim() + ": " + ((string)reader["Title"]).Trim(), false);
			reader.Close();
			return sName;
		}

		public string GetFullNameOfCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetCourseNameAndTitle(iCourseID.ToString(), userHash, responseBodyArrayList);
		}

		public string GetRosterTitle(string sRosterID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ConvertHtmlHexCodesToChars(GetItemsSqlString("select Title from RosterIndex where RosterID = @p0", EventIDOf(sRosterID)), false);
		}

		//<summary>The RosterID of the roster with this title, as text; "" if there is none.</summary>
		public string GetRosterIDfromTitle(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlString("select RosterID from RosterIndex where Title = @p0", ConvertCriticalCharsToHtmlHexCodes(sTitle));
		}

		// ---------------- SYLLABI AND EVENTS ----------------

		public string GetSyllabusTitle(string sSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ConvertHtmlHexCodesToChars(GetItemsSqlString("select Title from Syllabi where SyllabusID = @p0", EventIDOf(sSyllabusID)), false);
		}

		//<summary>The position of an event in its syllabus (Events.Position); -1 if it is not there.</summary>
		public int WhatSyllabusPositionIsThisEventID(int iSyllabusID, int iEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Position from Events where SyllabusID = @p0 and EventID = @p1", -1, iSyllabusID, iEventID);
		}

		public string GetHeadingFromEventID(int iEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return ConvertHtmlHexCodesToChars(GetItemsSqlString("select Heading from Events where EventID = @p0", iEventID), false);
		}

		public string GetHeadingOfSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetHeadingFromEventID(EventIDOf(sEventID), userHash, responseBodyArrayList);
		}

		public int GetTypeOfSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Type from Events where EventID = @p0", 0, EventIDOf(sEventID));
		}

		public int GetWeightOfSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Weight from Events where EventID = @p0", 0, EventIDOf(sEventID));
		}

		public int GetGallerySettingOfSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Gallery from Events where EventID = @p0", 0, EventIDOf(sEventID));
		}

		public int GetSyllabusIDofSyllabusEvent(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select SyllabusID from Events where EventID = @p0", 0, EventIDOf(sEventID));
		}

		//<summary>True if the syllabus tracks this event in the grade book (Events.Tracking 1, the Tracking checkbox).</summary>
		public bool IsTrackingSetForEvent(string sEventID, int iSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			return GetItemsSqlInt("select Tracking from Events where EventID = @p0 and SyllabusID = @p1", 0, EventIDOf(sEventID), iSyllabusID) == 1;
		}

		//<summary>The extension (without the dot) of the file a student last submitted for an event: the Records answer
		//of a submitted file begins with the file's own name and c.FILENAMEDELIMITER.</summary>
		public string GetOriginalFilenameExtensionForEvent(string sUserID, string sCourseID, string sSyllabusID, string sEventID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sExtension = "";
			SqlDataReader reader = SubmitSqlExecuteReader("select Answer from Records where UserID = @p0 and CourseID = @p1 and SyllabusID = @p2 and EventID = @p3 order by datalength(DateTime), DateTime",
				true, userHash, EventIDOf(sUserID), EventIDOf(sCourseID), EventIDOf(sSyllabusID), EventIDOf(sEventID));
			if (reader == null)
				return sExtension;
			while (reader.Read())
			{
				string sAnswer = (reader["Answer"] == DBNull.Value) ? "" : ConvertHtmlHexCodesToChars((string)reader["Answer"], false);
				int iNameEnd = sAnswer.IndexOf(c.FILENAMEDELIMITER);
				if (iNameEnd >= 0) sExtension = Path.GetExtension(sAnswer.Substring(0, iNameEnd)).TrimStart('.');
			}
			reader.Close();
			return sExtension;
		}

		//<summary>Fills the ~~Name~~ placeholders of an embedded assignment's text with the values of the user who sees it:
		//~~UserID~~, ~~Level~~, ~~CourseID~~, ~~SyllabusID~~, ~~RosterID~~, ~~EventID~~ and ~~InstructorID~~.</summary>
		public string ReplaceEmbeddedAssignmentStringsInString(string s, string sUserID, string sLevel, string sCourseID, string sSyllabusID,
			int iRosterID, string sEventID, int iInstructorID, int iUserID, int iLevel, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (s == null) return "";
			return s.Replace("~~UserID~~", sUserID).Replace("~~Level~~", sLevel).Replace("~~CourseID~~", sCourseID)
				.Replace("~~SyllabusID~~", sSyllabusID).Replace("~~RosterID~~", iRosterID.ToString()).Replace("~~EventID~~", sEventID)
				.Replace("~~InstructorID~~", iInstructorID.ToString());
		}
	}
}
