/*
 * Builds the course pages of a web application and carries out the actions posted from them
 * against a SQL Server database. Each public method takes the per-user session Hashtable (current
 * HttpRequest, user ID, type, current course, style values) and appends HTML fragments to
 * responseBodyArrayList through helpers inherited from Utility. The display methods draw forms
 * that post to Default.aspx with a query command such as ?createCourse, ?editCourse or
 * ?addTeamTeacher. The action methods read the posted fields by the names those forms give them
 * and write to the Courses, TeamTeaching, Users and States tables. On success, createCourse,
 * editCourse and switchCourse each replace the course-related session entries, store them through
 * States, reload the style parameters, and clear and rebuild the response from the start of the
 * HTML file.
 */
using static Serf.c;
using System;
using System.Collections;
using System.Web;
using System.Data.SqlClient;

namespace Serf {
public partial class Course : Utility {

public Course() {
}

/// <summary>
/// Renders every Courses row as one table, sorted by Prefix, then Suffix, Sect, Term and Title. The
/// menu bar and banner are appended first, so they appear even when the query fails and the listing
/// is replaced by a feedback box.
/// </summary>
public void listCourses(Hashtable userHash,
							  ArrayList responseBodyArrayList) {
	AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
	AppendHtmlBanner(userHash, 1, responseBodyArrayList);
	//
	string sqlCommandString = "Select * from Courses order by Prefix, Suffix, Sect, Term, Title";
	// A null reader is the only failure signal this method checks; on null it shows the query text
	// in a feedback box and returns before any heading is drawn.
	SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString,
											      true, // please show error message if one occurs
											      userHash);
	if (reader == null) {
		string sMessage = "";
		sMessage        = "The SQL query printed below returned no results.  " +
						  "Please inform your system administrator." + "<p>";
		AppendHtmlTotalFeedbackMessage("SQL Error Message",
									   sMessage,
									   sqlCommandString,
									   "", "",
									   userHash, responseBodyArrayList);
		return;
	}
	//
	AppendHtmlHeading("Serf Courses",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	// The reader is handed over while still open and closed only after the table has been built
	// from it, so moving Close above this call would leave nothing to read.
	AppendHtmlDataReader(reader, "Serf Courses", true,
						 8, 4, false,
						 userHash, responseBodyArrayList);
	reader.Close();
	AppendHtmlBreak(responseBodyArrayList);
	// The page ends with the option links for the user's type and level, the same closing call
	// most pages in this class use; bCenteringDueToSidebar is passed through unchanged.
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
}

/// <summary>
/// Builds the empty course-creation form that posts to ?createCourse. Its field names (Prefix,
/// Suffix, Section, Term, Title, Instructor, Roster, Syllabus, Room, Calendar, TimeZone, Style) are
/// exactly the request keys createCourse reads, so renaming a field here breaks creation.
/// createCourse requires only the five text fields. Each dropdown is given a None Right Now choice
/// alongside "0", so a course can be created before anything is linked to it.
/// </summary>
public void displayCreateCourseForm(Hashtable userHash,
									ArrayList responseBodyArrayList) {
	// ColCellPadding is stored in the session as text. Null or empty leaves the padding at 0; any
	// other text goes through Convert.ToInt32, so "4" gives 4 but "4px" throws FormatException.
	// The same parsing recurs in the other form builders below.
	string sColCellPadding  = (string) userHash["ColCellPadding"];
	int    nColCellPadding  = 0;
	if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
		nColCellPadding = Convert.ToInt32(sColCellPadding);
	//
	string sFillColor1 = (string) userHash["FillColor1"];
	//
	BeginHtmlForm("post",
				  true,
				  sMyIPAddress + "/Default.aspx?createCourse",
				  responseBodyArrayList);
	AppendHtmlHeading("Create a New Course",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	//
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
		   "Fill in the blanks to give this course a name and title.",
		   true, responseBodyArrayList);
	// The first table holds the identifier fields. Prefix, Suffix, Section and Term share one cell
	// and Title gets its own row; together the first four form the key that createCourse checks
	// for uniqueness.
	BeginHtmlSizedTable(true,
						1,
						0, nColCellPadding, 0,
						"", sFillColor1, "",
						responseBodyArrayList);
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
	// Each field gets a label and a posted name. The posted name Section differs from the Courses
	// column Sect, and createCourse maps the one to the other.
	AppendHtmlField("Prefix",
					1,
					"Prefix",
					null,
					7, 12,
					true,
					responseBodyArrayList);
	AppendHtmlField("Suffix",
					1,
					"Suffix",
					null,
					4, 8,
					true,
					responseBodyArrayList);
	AppendHtmlField("Section",
					1,
					"Section",
					null,
					3, 8,
					true,
					responseBodyArrayList);
	AppendHtmlField("Term",
					1,
					"Term",
					null,
					4, 12,
					true,
					responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
	AppendHtmlField("Title",
					1,
					"Title",
					null,
					40, 80,
					true,
					responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	// The identifier table is closed before the optional-assignment table begins. Both tables take
	// their padding and fill colour from the session style values read at the top.
	ConcludeHtmlTable(responseBodyArrayList, true);
	//
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
		   "If you know the following information, you can pull down the",
		   true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
		   "menus and provide it now, or you can make these assignments later on.",
		   true, responseBodyArrayList);
	BeginHtmlSizedTable(true,
						1,
						0, nColCellPadding, 0,
						"", sFillColor1, "",
						responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course Instructor", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	// The Instructor menu is fed from Users, filtered by UserType < 4. That is the same threshold
	// createSortedArrayListOfCoursesInvolvedWithThisUser uses to give a user the extra course
	// queries. Entries are assembled from LastName, FirstName and SerfName with the separators
	// listed between them, and UserID is named as the key column.
	AppendHtmlDropdownMenuFedFromTable("Instructor",
									   1,
									   "Users",
									   "None Right Now",
									   "0",
									   "UserID", "UserType < 4", "",
									   "LastName", ", ",
									   "FirstName", " -- ",
									   "SerfName", "",
									   "", "",
									   "", // already selected value
									   60, // size
									   userHash,
									   responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Student Roster", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	// Roster, Syllabus, Room, Calendar and Style follow one pattern: the key column of an index
	// table is named, Title is shown, and there is no filter and no preselected value. Their
	// posted values end up in the RosterID, SyllabusID, RoomID, CalendarID and StyleID columns
	// through createCourse.
	AppendHtmlDropdownMenuFedFromTable("Roster",
									   1,
									   "RosterIndex",
									   "None Right Now",
									   "0",
									   "RosterID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "", "", // already selected value
									   60, // size
									   userHash,
									   responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Syllabus", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Syllabus",
									   1,
									   "Syllabi",
									   "None Right Now",
									   "0",
									   "SyllabusID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "", "", // already selected value
									   60, // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Virtual Room", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Room",
									   1,
									   "Rooms",
									   "None Right Now",
									   "0",
									   "RoomID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "", "", // already selected value
									   60, // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText	 ("", SCREENTEXTCOLOR, userHash, "Course Calendar", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Calendar",
									   1,
									   "CalendarIndex",
									   "None Right Now",
									   "0",
									   "CalendarID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "", "", // already selected value
									   60, // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Time Zone", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	// Time zones come from this program's TimeZone class rather than from a table. Passing "0" as
	// the selected value matches the 0 that switchCourse and displayEditCourseFormGuts fall back
	// to when a course's TimeZone cannot be read.
	TimeZone timeZone = new TimeZone();
	timeZone.AppendHtmlDropDownMenuOfTimeZones("TimeZone",
											  0,
											  "0",
											  userHash,
											  responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Presentation Style", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Style",
									   1,
									   "StyleIndex",
									   "None Right Now",
									   "0",
									   "StyleID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "", "", // already selected value
									   60, // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	ConcludeHtmlTable(responseBodyArrayList, true);
	//
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To create the course, press the Create button.", true, responseBodyArrayList);
	// The submit button sits inside both the frame and the form. The frame was opened after the
	// form, so ConcludeHtmlGenericFieldFrame must run before ConcludeHtmlForm to keep the markup
	// nested.
	AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
	//
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
	//
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
}

/// <summary>
/// Shows the course picker for editing, followed by the option links. The picker lives in
/// displayEditCourseMenuFormGuts so that editCourse can redraw it after a successful update without
/// the option links being duplicated.
/// </summary>
public void displayEditCourseMenuForm(Hashtable userHash,
									  ArrayList responseBodyArrayList) {
	displayEditCourseMenuFormGuts("Select a Course to Edit",
									userHash,
									responseBodyArrayList);
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
}

/// <summary>
/// Draws a one-menu form that posts the chosen CourseID to ?EditCourse; CourseID is the key
/// displayEditCourseForm reads. sTitle is decoded from HTML hex codes before it becomes the
/// heading, so callers may pass text in its stored, encoded form.
/// </summary>
public void displayEditCourseMenuFormGuts(string sTitle,
										  Hashtable userHash,
										  ArrayList responseBodyArrayList) {
	string sColCellPadding  = (string) userHash["ColCellPadding"];
	int    nColCellPadding  = 0;
	if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
		nColCellPadding = Convert.ToInt32(sColCellPadding);
	//
	string sMessage = null;
	BeginHtmlForm(  "post",
					true,
  				   sMyIPAddress + "/Default.aspx?EditCourse",
					responseBodyArrayList);
	AppendHtmlHeading(ConvertHtmlHexCodesToChars(sTitle, false),
					  true, false, 2,
					  userHash,
					  responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	sMessage = "Pull down the menu to select the Course you want to";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "edit, and click the Edit button.",
		   true, responseBodyArrayList);
	// Entries combine Prefix, Suffix, Sect and Term with the separators given, and CourseID is
	// named as the key column. The final string argument, Title here, fills the slot that
	// displayDeleteCourseFormGuts labels as the secondary sort column.
	AppendHtmlDropdownMenuFedFromTable("CourseID",
									   1,
									   "Courses",
									   "",
									   "",
									   "CourseID", "", "",
									   "Prefix", "-",
									   "Suffix", "-",
									   "Sect", "-",
									   "Term", ": ",
									   "Title",
									   60, // size
									   userHash,
									   responseBodyArrayList);
	AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
}

/// <summary>
/// Lists the courses the user is connected to as links of the form
/// Default.aspx?switchCourse.&lt;CourseID&gt;; switchCourse parses the text after the dot. When
/// bThisIsSwitcherControl is true, the trailing break and option links are left out, but the spacer
/// table is still closed at the end.
/// </summary>
public void displaySwitchCourseForm(bool bThisIsSwitcherControl,
									Hashtable userHash,
									ArrayList responseBodyArrayList) {
	// A module in progress takes precedence. When fillHashWithModuleStatusValues reports one, the
	// resume message replaces the course list and no switch links are offered, so the current
	// course cannot be changed from this page in the middle of a module.
	Exam exam = new Exam();
	bool bModuleExists = exam.fillHashWithModuleStatusValues(userHash);
	if (bModuleExists) {
		exam.displayResumeModuleMessage(0,
			                            userHash,
										responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true,
										        true,
										        userHash,
										        bCenteringDueToSidebar,
										        responseBodyArrayList);
		return;
	}
	//
	string sCourseTermSub = "course";
	if (userHash.ContainsKey("CourseTermSub")) {
		sCourseTermSub = (string) userHash["CourseTermSub"];
		sCourseTermSub = sCourseTermSub.ToLower();
	}
	string sCourseTermSubPlural = "courses";
	if (userHash.ContainsKey("CourseTermSubPlural")) {
		sCourseTermSubPlural = (string) userHash["CourseTermSubPlural"];
		sCourseTermSubPlural = sCourseTermSubPlural.ToLower();
	}
	string sMessage = "Switch " + Capitalize(sCourseTermSubPlural);
	//
	BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
	AppendHtmlHeading(sMessage,
					  true, false, 2,
					  userHash, responseBodyArrayList);
	//
	BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	// createSortedArrayListOfCoursesInvolvedWithThisUser fills coursesSortedArrayList in place and
	// returns the count. A return of -1 is treated as a failure and stops rendering at this point.
	ArrayList coursesSortedArrayList = new ArrayList();
	int nCoursesFound = createSortedArrayListOfCoursesInvolvedWithThisUser(coursesSortedArrayList,
																	  		 userHash,
																	  		 responseBodyArrayList);
	if (nCoursesFound == -1)
		return;
	string sFillColor1 = (string) userHash["FillColor1"];
	string sColCellPadding  = (string) userHash["ColCellPadding"];
	int    nColCellPadding  = 0;
	if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
		nColCellPadding = Convert.ToInt32(sColCellPadding);
	if (nCoursesFound == 0) {
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You are not connected to any courses right now.", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "If you think you should be, contact your Instructor.", true, responseBodyArrayList);
	}
	else {
		sMessage = "Listed below are the " + sCourseTermSubPlural + " with which you are connected.";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
		sMessage = "You can switch to any one of these " + sCourseTermSubPlural + " by clicking it.";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
		//
		BeginHtmlSizedTable(true, 1, 0, nColCellPadding, 0,
							"", sFillColor1, "",
							responseBodyArrayList);
		// Each sorted entry holds a display name and a course ID joined by a delimiter. Only the
		// name is shown as link text; the ID goes into the link.
		for (int i = 0; i < coursesSortedArrayList.Count; i++) {
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// trim off the course number delimiter chars and value before appending to the HTML
			string sCombo = (string) coursesSortedArrayList[i];
			int    nDelimiterIndex;
			string sCourseName;
			string sCourseNumber;
			// The delimiter ^^^%%%^^^ is 9 characters long, hence the +9 below. For
			// "MATH-101-01-Fall: Algebra^^^%%%^^^42", nDelimiterIndex is 25, sCourseName is
			// "MATH-101-01-Fall: Algebra" and sCourseNumber is "42".
			nDelimiterIndex = sCombo.IndexOf("^^^%%%^^^");
			sCourseName     = sCombo.Substring(0, nDelimiterIndex);
			// The name is first decoded from its stored HTML hex codes and then HTML-encoded, so
			// characters such as < or & show up literally in the link text instead of forming
			// markup.
			sCourseNumber   = sCombo.Substring(nDelimiterIndex+9);
			//
			sMessage        = "<a href=\"" + sMyIPAddress + "/Default.aspx?switchCourse." + sCourseNumber +
							  "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sCourseName, false)) + "</a>";
			AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		ConcludeHtmlTable(responseBodyArrayList, true);
	}
	// The two explanatory lines appear only when there is at least one link. With zero courses,
	// the earlier message has already told the user to contact an instructor.
	if (nCoursesFound > 0) {				
		sMessage = "The " + sCourseTermSub + " you click will";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage,
			true, responseBodyArrayList);
		sMessage = "become the " + sCourseTermSub + " you are working on."; 
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage,
			true, responseBodyArrayList);
	}
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	if (!bThisIsSwitcherControl) {
		AppendHtmlBreak(responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true,
												true,
												userHash,
												bCenteringDueToSidebar,
												responseBodyArrayList);
	}
	// Closes the spacer table opened before the heading, which wraps the whole switch form.
	ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
}

/// <summary>
/// Collects every course a user can switch to and returns the courses as sorted display strings.
/// There are three sources. The first is rosters the user is on. The second is courses the user may
/// run: all courses for types below 3, and only the user's own primary courses for type 3. The
/// third is courses where the user is a team teacher, checked only for types below 4. Each source
/// appends to the same six parallel lists. These are then merged into "name^^^%%%^^^CourseID"
/// strings with repeated IDs removed. The return value is the number of entries, or 0 when none are
/// found.
/// </summary>
public int createSortedArrayListOfCoursesInvolvedWithThisUser(ArrayList coursesSortedArrayList,
                                                              Hashtable userHash,
															  ArrayList responseBodyArrayList) {
	int    nUserID       = (int) userHash["ID"];
	int    nUserType     = (int) userHash["Type"];
	int    nCourseID     = -1;	
	string sCourseName   = null;	
	//
	ArrayList coursesArrayList = new ArrayList();
	// nUserID comes from the session as an int, so the SQL gets plain digits. The roster IDs are
	// gathered and the reader closed before the per-roster queries open readers of their own.
	string sqlCommandString  = "select RosterID from Rosters where UserID = " + nUserID;
	SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
	if (reader != null) {
		while (reader.Read()) {
			int nRosterID = (int) reader["RosterID"];
			coursesArrayList.Add(nRosterID);
		}
		reader.Close();
	}
	//
	ArrayList coursePrefixArrayList   = new ArrayList();
	ArrayList courseSuffixArrayList   = new ArrayList();
	ArrayList courseSectArrayList     = new ArrayList();
	ArrayList courseTermArrayList     = new ArrayList();
	ArrayList courseTitleArrayList    = new ArrayList();
	ArrayList courseCourseIDArrayList = new ArrayList();
	int n;
	// One query runs per roster. A roster may feed several courses, and every matching row is
	// kept.
	for (n = 0; n < coursesArrayList.Count; n++) {
		sqlCommandString = "select CourseID, Prefix, Suffix, Sect, Term, Title " +
						   "from Courses where RosterID = " + (int) coursesArrayList[n];
		reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
		if (reader != null) {
			while (reader.Read()) {
				nCourseID   = (int) reader["CourseID"];
				sCourseName = (string) reader["Prefix"];
				// Courses whose Prefix is empty or a single space are skipped. The six lists are
				// appended together only inside this test, which keeps index i aligned across all
				// of them; appending to one list outside the test would misalign every later name.
				// The casts expect the text columns to be non-null, since casting DBNull.Value to
				// string throws InvalidCastException.
				if ((sCourseName.CompareTo("") != 0) && (sCourseName.CompareTo(" ") != 0)) {
					courseCourseIDArrayList.Add(nCourseID);
					coursePrefixArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Suffix"];
					courseSuffixArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Sect"];
					courseSectArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Term"];
					courseTermArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Title"];
					courseTitleArrayList.Add(sCourseName);
				}
			}
			reader.Close();
		}
	}	
	// Type 3 users get only the courses whose InstructorID is their own. Lower types get the whole
	// Courses table because no where clause is added. Types 4 and above skip this block and the
	// team-teaching lookup entirely.
	if (nUserType < 4) {
		sqlCommandString = "select CourseID, Prefix, Suffix, Sect, Term, Title, RosterID from Courses";
		if (nUserType == 3)
			sqlCommandString   += " where InstructorID = " + nUserID;
		nCourseID = -1;
		reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
		if (reader != null) {
			while (reader.Read()) {
				nCourseID   = (int) reader["CourseID"];
				sCourseName = (string) reader["Prefix"];
				if ((sCourseName.CompareTo("") != 0) && (sCourseName.CompareTo(" ") != 0)) {
					courseCourseIDArrayList.Add(nCourseID);
					coursePrefixArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Suffix"];
					courseSuffixArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Sect"];
					courseSectArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Term"];
					courseTermArrayList.Add(sCourseName);
					sCourseName    = (string) reader["Title"];
					courseTitleArrayList.Add(sCourseName);
				}
			}
			reader.Close();
		}
		//
		ArrayList referenceCourseIDArrayList = new ArrayList();
		// TeamTeaching rows with a null CourseID are skipped. The matching IDs are collected
		// first, and each course is then fetched by CourseID, so only one reader is open at a
		// time.
		sqlCommandString = "select CourseID from TeamTeaching where InstructorID = " + nUserID;
		reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
		if (reader != null) {
			while (reader.Read()) {
				if ((Object) reader["CourseID"] != DBNull.Value) {
					nCourseID = (int) reader["CourseID"];
					referenceCourseIDArrayList.Add(nCourseID);
				}
			}
			reader.Close();
		}
		//
		for (int i = 0; i < referenceCourseIDArrayList.Count; i++) {
			sqlCommandString = "select CourseID, Prefix, Suffix, Sect, Term, Title " +
							   "from Courses where CourseID = " + (int) referenceCourseIDArrayList[i];
			reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
			if (reader != null) {
				while (reader.Read()) {
					nCourseID   = (int) reader["CourseID"];
					sCourseName = (string) reader["Prefix"];
					if ((sCourseName.CompareTo("") != 0) && (sCourseName.CompareTo(" ") != 0)) {
						courseCourseIDArrayList.Add(nCourseID);
						coursePrefixArrayList.Add(sCourseName);
						sCourseName    = (string) reader["Suffix"];
						courseSuffixArrayList.Add(sCourseName);
						sCourseName    = (string) reader["Sect"];
						courseSectArrayList.Add(sCourseName);
						sCourseName    = (string) reader["Term"];
						courseTermArrayList.Add(sCourseName);
						sCourseName    = (string) reader["Title"];
						courseTitleArrayList.Add(sCourseName);
					}
				}
				reader.Close();
			}
		}
	}
	// An empty result returns 0 before any sorting, and coursesSortedArrayList is left as it was.
	if (courseCourseIDArrayList.Count == 0)
		return 0;
	ArrayList combinedArrayList = new ArrayList();
	// Only the first occurrence of each CourseID is kept, by scanning every earlier index, so the
	// work is quadratic in the number of rows. A course found through a roster and again as the
	// user's own, e.g. IDs [7, 3, 7], yields entries for 7 and 3 only. The j loop keeps going
	// after a match, which does not change the result.
	for (int i = 0; i < courseCourseIDArrayList.Count; i++) {
		bool bAlreadyThere = false;
		for (int j = 0; j < i; j++) {
			int nI = (int) courseCourseIDArrayList[i];
			int nJ = (int) courseCourseIDArrayList[j];
			if (nI == nJ)
				bAlreadyThere = true;
		}
		if (!bAlreadyThere) {
			// The display name comes first and the ID follows the delimiter, so a sort on the
			// whole string orders the courses by name. For MATH, 101, 01, Fall, Algebra and ID 42,
			// the entry is MATH-101-01-Fall: Algebra^^^%%%^^^42.
			sCourseName    = (string) coursePrefixArrayList[i] +
							 "-" +
							 (string) courseSuffixArrayList[i] +
							 "-" +
							 (string) courseSectArrayList[i] +
							 "-" +
							 (string) courseTermArrayList[i] +
							 ": " +
							 (string) courseTitleArrayList[i] +
							 "^^^%%%^^^" +
							 (int) courseCourseIDArrayList[i];
			combinedArrayList.Add(sCourseName);
		}
	}
	SortArrayListIntoArrayList(combinedArrayList, coursesSortedArrayList);
	// The size of the sorted list is returned. displaySwitchCourseForm uses it to choose between
	// the no-courses message and the table of links.
	return coursesSortedArrayList.Count;
}

/// <summary>
/// Moves the user into the course named in the command, once access is confirmed. Type 1 is
/// admitted outright. Type 2 is admitted unless administrator assignments refuse it. Type 3 is
/// admitted as the primary instructor or a team teacher. Any account listed on the course's roster
/// is admitted. On success, the session values, States, the Users row and the style parameters are
/// updated, and the whole response is rebuilt for the new course.
/// </summary>
public void switchCourse(Hashtable userHash,
						 ArrayList responseBodyArrayList) {
	string sCommand = (string) userHash["Command"];
	// The course ID is everything after the first dot, so switchCourse.42 gives 42. If there is no
	// dot, IndexOf returns -1 and Substring(0) hands the whole command to Convert.ToInt32, which
	// throws on non-numeric text.
	int nIndex = sCommand.IndexOf(".");
	int nEndCourse = Convert.ToInt32(sCommand.Substring(nIndex+1));
	int nNewSyllabus = -1;
	int nNewStyle    = -1;	
	int nNewCalendar = -1;
	int nNewRosterID = -1;
	int nNewTimeZone = 0;
	string sCoursePrefix = "";
	string sCourseSuffix = "";
	string sCourseSect = "";
	string sCourseTerm = "";
	string sCourseTitle = "";
	string sqlCommandString = "";
	bool bAccessPermitted = false;
	//
	int nIDType = (int) userHash["Type"];
	int nID = (int) userHash["ID"];
	int nLevel = (int) userHash["Level"];
	//
	if (nIDType == 1) {
		bAccessPermitted = true;	
	}
	else if (nIDType == 2) {
		// A true return from RefuseAccessBasedOnAdministratorAssignments means refusal. A refused
		// type 2 user can still be admitted by the roster check further down.
		if (!RefuseAccessBasedOnAdministratorAssignments(nID,
														 nIDType,
														 nEndCourse,
														 false,
														 userHash,
														 responseBodyArrayList)) {
			bAccessPermitted = true;	
		}
	}
	else if (nIDType == 3) {
		// With both conditions in the where clause, any returned row proves this user is the
		// primary instructor. A null result leaves access unchanged, and the team-teacher check
		// can still grant it.
		sqlCommandString = "select InstructorID from Courses where CourseID = " + nEndCourse +
			" and InstructorID = " + nID;
		object oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);
		if (oResult != null)
			bAccessPermitted = true;
		if (IsUserTeamTeacherInCourse(nEndCourse, nID, userHash, responseBodyArrayList))
			bAccessPermitted = true;
	}
	// and if you're none of the above, you're a student, and
	// student check will be made after we see whether the student
	// is even connected to the course by retrieving the roster number
	//
	sqlCommandString = "select Prefix, Suffix, Sect, Term, Title, RosterID, " + 
					   "SyllabusID, StyleID, CalendarID, TimeZone from Courses where CourseID = " +
	                   nEndCourse;
	// One read fetches the identifiers and the linked IDs. A null reader ends the method at once.
	// If no row matches, Read returns false, the names stay empty and nNewRosterID stays -1, so
	// the roster check below is skipped.
	SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
	if (reader == null)
		return;
	if (reader.Read()) {
		sCoursePrefix = (string) reader["Prefix"];
		sCourseSuffix = (string) reader["Suffix"];
		sCourseSect   = (string) reader["Sect"];
		sCourseTerm   = (string) reader["Term"];
		sCourseTitle  = (string) reader["Title"];
		nNewRosterID  = (int)    reader["RosterID"];
		nNewSyllabus  = (int)    reader["SyllabusID"];
		nNewStyle     = (int)    reader["StyleID"];
		nNewCalendar  = (int)    reader["CalendarID"];
		// TimeZone is read inside its own try. If the value is null, the cast from DBNull throws,
		// and nNewTimeZone keeps its starting value of 0.
		try {
			nNewTimeZone  = (int)    reader["TimeZone"];		
		}
		catch {}
	}
	reader.Close();
	// Students reach a course only through this check. Any account, whatever its type, is admitted
	// when its UserID appears on the course's roster.
	if (nNewRosterID != -1) {	
		sqlCommandString = "select UserID from Rosters where RosterID = " + nNewRosterID +
						   "and UserID = " + nID;
        object oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);
		if (oResult != null)
			bAccessPermitted = true;
	}
	// The display name is built from the decoded fields and is used in both the denial message and
	// the confirmation, e.g. MATH-101-01-Fall: Algebra.
	string sNewCourseNameAndTitle = ConvertHtmlHexCodesToChars(sCoursePrefix, false) + "-" +
									ConvertHtmlHexCodesToChars(sCourseSuffix, false) + "-" +
									ConvertHtmlHexCodesToChars(sCourseSect, false) + "-" +
									ConvertHtmlHexCodesToChars(sCourseTerm, false) + ": " +
									ConvertHtmlHexCodesToChars(sCourseTitle, false);	
	if (!bAccessPermitted) {
		AppendHtmlTotalFeedbackMessage("Access to Course Denied",
									   "Your logon is not connected to the course",
				                       sNewCourseNameAndTitle,
				                       "so your request to switch to that course",
				                       "has been denied.",
				                       userHash, responseBodyArrayList);
		return;
	}
	//
	userHash.Remove("Syllabus");
	// Hashtable.Add throws ArgumentException when the key is already present, and Remove does
	// nothing for a missing key. So each session value is replaced by Remove followed by Add; the
	// same pattern runs through createCourse and editCourse.
	userHash.Add("Syllabus", nNewSyllabus);
	userHash.Remove("Calendar");
	userHash.Add("Calendar", nNewCalendar);
	userHash.Remove("Style");
	userHash.Add("Style", nNewStyle);
	userHash.Remove("Course");
	userHash.Add("Course", nEndCourse);
	userHash.Remove("TimeZone");
	userHash.Add("TimeZone", nNewTimeZone);
	// reset current event, because you're working on a new course
	int nEvent     = 0;		                        
	userHash.Remove("Event");
	userHash.Add("Event", nEvent);
	// updateStateInfo runs only after every course-related session value has been set. Whatever it
	// stores therefore reflects the new course, syllabus, calendar, style, time zone and event 0
	// together.
	States states = new States();
	states.updateStateInfo(userHash, responseBodyArrayList);
	//
	userHash.Remove("CustomMenuBar");
	userHash.Add   ("CustomMenuBar", "");
	userHash.Remove("CustomLeftSidebar");
	userHash.Add   ("CustomLeftSidebar", "");
	userHash.Remove("CustomRightSidebar");
	userHash.Add   ("CustomRightSidebar", "");
	userHash.Remove("CustomBanner");
	userHash.Add   ("CustomBanner", "");
	userHash.Remove("CustomControlPanel");
	userHash.Add   ("CustomControlPanel", "");
	userHash.Remove("CustomTrailer");
	userHash.Add   ("CustomTrailer", "");
	// The custom menu bar, sidebars, banner, control panel and trailer were blanked just above.
	// The custom-panel lists and the style parameters are therefore rebuilt from empty, and
	// nothing from the previous course's style carries over. The session table is passed as both
	// source and target of the style fill.
	InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
	FillHashWithStyleParameters(nNewStyle,
								userHash,
								userHash,
								responseBodyArrayList);
	// Users.CourseID records the chosen course on the account itself, in addition to the session
	// values set above.
	sqlCommandString = "update Users set CourseID = " + nEndCourse +
					    " where UserID = " + nID;
	SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
	// pay attention to course broadcast message : if one is present, insert after you begin the html file
	responseBodyArrayList.Clear();
	// Clearing discards whatever the request had appended so far. BeginHtmlFile restarts the page,
	// so the menu bar and banner are drawn after the new style parameters are already in the
	// session.
	BeginHtmlFile(responseBodyArrayList, true, userHash);
	AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
	AppendHtmlBanner(userHash, 1, responseBodyArrayList);
	// The trailing period is only for the confirmation line shown to users below the previewer
	// threshold.
	sNewCourseNameAndTitle += ".";
	DisplayCourseBroadcastMessage(userHash,
								  responseBodyArrayList);
	// Accounts whose type or level is 5 or more land directly on the syllabus of the new course
	// instead of the confirmation text.
	if (nIDType >= 5  /* previewer */||
		nLevel  >= 5  /* previewer */) {
		Syllabus syllabus = new Syllabus();
		syllabus.viewSyllabus(2, 0, null, false, false, false, false,
		                      userHash, responseBodyArrayList);
	}
	else {
		AppendHtmlHeading("Courses Switched",
						  true, false, 2,
						  userHash,
						  responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true, "", 7,
								   userHash, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   "You are now working on the course",
					   true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   sNewCourseNameAndTitle,
					   true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	}
}

/// <summary>
/// Opens the edit form on the session's current course rather than on one picked from a menu. A
/// Course value of 0 means no course is selected, and the not-connected message is shown instead.
/// The ID is turned into text because displayEditCourseFormGuts takes the string form that also
/// arrives from the posted menu.
/// </summary>
public void displayEditCurrentCourseForm(Hashtable userHash,
										 ArrayList responseBodyArrayList) {
	//
	int nCourseID = (int) userHash["Course"];
	if (nCourseID == 0) {
		DisplayCourseNotConnectedError(userHash,
										 responseBodyArrayList);
		return;
	}
	string sCourseTemp = "" + nCourseID;
	//
	displayEditCourseFormGuts(sCourseTemp,
								userHash,
								responseBodyArrayList);
}

/// <summary>
/// Reads the CourseID posted by the picker in displayEditCourseMenuFormGuts. Missing or empty input
/// produces the blank-field message. Otherwise the text is passed on unchanged and only reduced to
/// a number inside the SQL by sqlSafeInteger.
/// </summary>
public void displayEditCourseForm(Hashtable userHash,
								  ArrayList responseBodyArrayList) {
	//
	HttpRequest   httpRequest;
	bool          bFormFieldIsBlank;
	//
	httpRequest = (HttpRequest)  userHash["HttpRequest"];
	string sCourseID = httpRequest["CourseID"];
	//
	bFormFieldIsBlank = false;
	if ((sCourseID == null) ||
		(sCourseID.Length == 0))
		bFormFieldIsBlank = true;
	//
	if (bFormFieldIsBlank) {
		AppendHtmlTotalFeedbackMessage("Edit a Course",
									   "You left a field blank on the Course Edit page.",
									   "",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	//
	displayEditCourseFormGuts(sCourseID.ToString(),
								userHash,
								responseBodyArrayList);
}

/// <summary>
/// Loads one Courses row and draws the edit form prefilled with its values; the form posts to
/// ?editCourse. sqlSafeInteger turns a non-numeric sCourseID into empty text in the query. The text
/// columns are trimmed, and the integer links become strings so that each dropdown can preselect
/// the current choice. When no row matches, nDatabaseID stays -1, and that value is what the
/// CourseID field at the bottom carries.
/// </summary>
public void displayEditCourseFormGuts(string sCourseID,
									  Hashtable userHash,
									  ArrayList responseBodyArrayList) {
	//
	int     nDatabaseID     = -1;
	string  sCoursePrefix   = null;
	string  sCourseSuffix   = null;
	string  sCourseSect     = null;
	string  sCourseTerm     = null;
	string  sCourseTitle    = null;
	string  sCourseInstructorID = null;
	string  sCourseRosterID = null;
	string  sCourseSyllabusID = null;
	string  sCourseRoomID   = null;
	string  sCourseCalendarID = null;
	string  sCourseStyleID = null;
	string  sCourseTimeZone = null;
	//
	string sSQLCommand = "select * from Courses where CourseID = " + sqlSafeInteger(sCourseID);
	SqlDataReader reader = SubmitSqlExecuteReader(sSQLCommand,
												  true, // please show error message if one occurs
												  userHash);
	if (reader == null)
		return;
	if (reader.Read()) {
		nDatabaseID              = (int)    reader["CourseID"];
		sCoursePrefix            = (string) reader["Prefix"];
		if (sCoursePrefix != null)
			sCoursePrefix        = sCoursePrefix.Trim();
		else
			sCoursePrefix        = "";
		sCourseSuffix            = (string) reader["Suffix"];
		if (sCourseSuffix != null)
			sCourseSuffix        = sCourseSuffix.Trim();
		else
			sCourseSuffix        = "";
		sCourseSect              = (string) reader["Sect"];
		if (sCourseSect != null)
			sCourseSect          = sCourseSect.Trim();
		else
			sCourseSect          = "";
		sCourseTerm              = (string) reader["Term"];
		if (sCourseTerm != null)
			sCourseTerm          = sCourseTerm.Trim();
		else
			sCourseTerm          = "";
		sCourseTitle             = (string) reader["Title"];
		if (sCourseTitle != null)
			sCourseTitle         = sCourseTitle.Trim();
		else
			sCourseTitle         = "";
		// The six link columns are cast to int, so they must be non-null. TimeZone alone is
		// guarded: it starts as "0" and keeps that value if the cast throws.
		sCourseInstructorID      = "" + (int)    reader["InstructorID"];
		sCourseRosterID          = "" + (int)    reader["RosterID"];
		sCourseSyllabusID        = "" + (int)    reader["SyllabusID"];
		sCourseCalendarID        = "" + (int)    reader["CalendarID"];
		sCourseStyleID           = "" + (int)    reader["StyleID"];
		sCourseRoomID            = "" + (int)    reader["RoomID"];
		sCourseTimeZone			 = "0";
		try {
			sCourseTimeZone      = "" + (int)    reader["TimeZone"];		
		}
		catch {}
	}
	reader.Close();
	//
	string sColCellPadding  = (string) userHash["ColCellPadding"];
	int    nColCellPadding  = 0;
	if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
		nColCellPadding = Convert.ToInt32(sColCellPadding);
	//
	string sFillColor1 = (string) userHash["FillColor1"];
	//
	BeginHtmlForm("post",
				   true,
				   sMyIPAddress + "/Default.aspx?editCourse",
				   responseBodyArrayList);
	AppendHtmlHeading("Edit a Course",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	//
	string sMessage;
	// The explanatory sentence shows the trimmed identifiers as stored, joined with hyphens, e.g.
	// You are editing the course MATH-101-01-Fall.
	sMessage = "You are editing the course " + sCoursePrefix + "-" + sCourseSuffix + "-" +
			   sCourseSect + "-" + sCourseTerm + ".";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	sMessage = "You may change the course identifiers as long as no other course is";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	sMessage = " using them, and you may change the course title if you want.";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	//
	BeginHtmlSizedTable(true,
						1,
						0, nColCellPadding, 0,
						"", sFillColor1, "",
						responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
	// Field values are decoded from their stored HTML hex codes before being placed in the inputs,
	// so the user edits plain text. editCourse encodes them again with
	// ConvertCriticalCharsToHtmlHexCodes when saving.
	AppendHtmlField("Prefix",
					1,
					"Prefix",
					ConvertHtmlHexCodesToChars(sCoursePrefix,false),
					7, 12,
					true,
					responseBodyArrayList);
	AppendHtmlField("Suffix",
					1,
					"Suffix",
					ConvertHtmlHexCodesToChars(sCourseSuffix,false),
					4, 8,
					true,
					responseBodyArrayList);
	AppendHtmlField("Section",
					1,
					"Section",
					ConvertHtmlHexCodesToChars(sCourseSect,false),
					3, 8,
					true,
					responseBodyArrayList);
	AppendHtmlField("Term",
					1,
					"Term",
					ConvertHtmlHexCodesToChars(sCourseTerm,false),
					4, 12,
					true,
					responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
	AppendHtmlField("Title",
					1,
					"Title",
					ConvertHtmlHexCodesToChars(sCourseTitle,false),
					40, 80,
					true,
					responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	ConcludeHtmlTable(responseBodyArrayList, true);
	//
	sMessage = "Pull down the menus if you want to reassign the course.";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	BeginHtmlSizedTable(true,
						1,
						0, nColCellPadding, 0,
						"", sFillColor1, "",
						responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Course Instructor", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	// Each menu now names its key column and the course's current ID, e.g. "UserID" with "17", so
	// the present assignment appears selected. In the create form both of these arguments are
	// empty.
	AppendHtmlDropdownMenuFedFromTable("Instructor",
									   1,
									   "Users",
									   "None Right Now",
									   "0",
									   "UserID", "UserType < 4", "",
									   "LastName", ", ",
									   "FirstName", "--",
									   "SerfName", "",
									   "",
									   "UserID", sCourseInstructorID, // already selected value
									   60,       // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Student Roster", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Roster",
									   1,
									   "RosterIndex",
									   "None Right Now",
									   "0",
									   "RosterID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "RosterID", sCourseRosterID, // already selected value
									   60,         // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Syllabus", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Syllabus",
									   1,
									   "Syllabi",
									   "None Right Now",
									   "0",
									   "SyllabusID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "SyllabusID", sCourseSyllabusID, // already selected value
									   60,          // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Virtual Room", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Room",
									   1,
									   "Rooms",
									   "None Right Now",
									   "0",
									   "RoomID", "", "",
									   "Title", "","",
									   "", "",
									   "", "",
									   "RoomID", sCourseRoomID, // already selected value
									   60,       // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Course Calendar", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Calendar",
									   1,
									   "CalendarIndex",
									   "None Right Now",
									   "0",
									   "CalendarID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "CalendarID", sCourseCalendarID, // already selected value
									   60,           // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Time Zone", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	// The stored time zone, or "0" when it could not be read, is passed as the selected value.
	TimeZone timeZone = new TimeZone();
	timeZone.AppendHtmlDropDownMenuOfTimeZones("TimeZone",
											  0,
											  sCourseTimeZone,
											  userHash,
											  responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
	AppendHtmlText   ("", SCREENTEXTCOLOR, userHash, "Presentation Style", false, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
	AppendHtmlDropdownMenuFedFromTable("Style",
									   1,
									   "StyleIndex",
									   "None Right Now",
									   "0",
									   "StyleID", "", "",
									   "Title", "", "",
									   "", "",
									   "", "",
									   "StyleID", sCourseStyleID, // already selected value
									   60, // size
									   userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);
	//
	ConcludeHtmlTable(responseBodyArrayList, true);
	//
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "To register your changes, press the Edit button.", true, responseBodyArrayList);
	AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
	//
	sSQLCommand = "Select * from TeamTeaching where CourseID = " + sqlSafeInteger(sCourseID);
	// Any TeamTeaching row for this course triggers a note that the course has more instructors
	// than the one chosen in the menu. This form changes only the primary instructor; team
	// teachers are managed in displayTeamTeachingForm.
	object oValue = SubmitSqlExecuteScalar(sSQLCommand, userHash);
	if (oValue != null) {
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Note: In addition to the primary instructor assigned here,", true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, "this course also has team teachers.", true, responseBodyArrayList);
	}
	//
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	// This field has no label and zero sizes, and it sits after the frame. It posts CourseID back
	// so editCourse knows which row to update, and it carries the ID read from the database rather
	// than the text this method was given.
	AppendHtmlField(null, 3,
					"CourseID", nDatabaseID.ToString(), 0, 0,
					true, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
}

/// <summary>
/// Shows both deletion forms, followed by the option links. deleteCourse and deleteCourses call the
/// guts directly so they can redraw the forms under their own result messages.
/// </summary>
public void displayDeleteCourseForm(Hashtable userHash,
							         ArrayList responseBodyArrayList) {
	displayDeleteCourseFormGuts(userHash,
								responseBodyArrayList);
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
}


/// <summary>
/// Renders two independent forms. The first posts a single CourseID chosen from a menu to
/// ?deleteCourse. The second posts one checkbox per course to ?deleteCourses. The checkboxes are
/// named course&gt;ID, which is the key pattern deleteCourses looks for among the posted form keys.
/// </summary>
public void displayDeleteCourseFormGuts(Hashtable userHash,
										ArrayList responseBodyArrayList) {
	string sColCellPadding  = (string) userHash["ColCellPadding"];
	int    nColCellPadding  = 0;
	if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
		nColCellPadding = Convert.ToInt32(sColCellPadding);	
	//
	string sMessage = null;
	BeginHtmlForm("post",
				  true,
				  sMyIPAddress + "/Default.aspx?deleteCourse",
				  responseBodyArrayList);
	AppendHtmlHeading("Delete a Single Course",
					  true, false, 2,
					  userHash,
					  responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	sMessage = "Pull down the menu to select the Course you want to";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.",
		   true, responseBodyArrayList);
	//
	AppendHtmlDropdownMenuFedFromTable("CourseID",
									   1,
									   "Courses",
									   "",
									   "",
									   "CourseID", "", "",
									   "Prefix", "-",
									   "Suffix", "-",
									   "Sect", "-",
									   "Term", "",
									   "", // no secondary sort column
									   60, // size
									   userHash, responseBodyArrayList);
	//
	AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
	//
	BeginHtmlForm("post",
				  true,
				  sMyIPAddress + "/Default.aspx?deleteCourses",
				  responseBodyArrayList);
	AppendHtmlHeading("Delete More Than One Course",
					  true, false, 2,
					  userHash,
					  responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	sMessage = "Check the boxes alongside the courses you want to delete, and then";
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
		   "click the Delete button down at the bottom of the list.",
		   true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	AppendHtmlBreak(responseBodyArrayList);
	ArrayList courseIDArrayList = new ArrayList();
	string sFillColor2 = (string) userHash["FillColor2"];
	//
	int nCourseID = -1;
	// Courses are read in the same Prefix, Suffix, Sect, Term order that deleteCourses uses. The
	// IDs are collected and the reader closed before GetCourseNameAndTitle runs its own lookup for
	// each row.
	string sqlCommandString = "Select CourseID from Courses order by Prefix, Suffix, Sect, Term";
    SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
	if (reader != null) {
		while (reader.Read()) {
			nCourseID = (int) reader["CourseID"];
			courseIDArrayList.Add(nCourseID);
		}
		reader.Close();
	}
	//
	BeginHtmlSizedTable(true,
						1,
						0, 2, 0,
						"", sFillColor2, "",
						responseBodyArrayList);
	//
	appendDeleteCourseTableHeadings(userHash, responseBodyArrayList);
			//
	int nMessagesOnThisPageSoFar = 0;
	sMessage = "";
	// 
	for (int i = 0; i < courseIDArrayList.Count; i++) {
		//
		if (nMessagesOnThisPageSoFar > 10) {
			// The heading row repeats once more than 10 rows have been drawn since the last one,
			// but only if more than 3 courses remain, so a short tail does not get a heading of
			// its own. With 30 courses, headings precede rows 0, 11 and 22. With 14 courses, only
			// row 0 gets one, because at row 11 just 3 remain; the counter still resets.
			nMessagesOnThisPageSoFar = 0;
			if (courseIDArrayList.Count - i > 3)
				appendDeleteCourseTableHeadings(userHash, responseBodyArrayList);
		}
		//
		BeginHtmlTableRow(responseBodyArrayList);
		nCourseID = (int) courseIDArrayList[i];
		BeginHtmlTableCell(responseBodyArrayList, 2, 2 ,"", "");
		// The checkbox name embeds the course ID. Browsers submit only ticked checkboxes, so
		// deleteCourses receives a course>ID key for exactly the courses ticked. deleteCourses
		// checks only the key, never the value Yes.
		AppendHtmlCheckbox("course>" + nCourseID ,  // name
						   "Yes", // value
						   false, // bool bChecked
						   "", // array of ids of other checkboxes that need to be checked at same time
						   false,
						   responseBodyArrayList);
		ConcludeHtmlTableCell(responseBodyArrayList);
		// Each row's cells are the checkbox, the ID, then the name, matching the three headings
		// from appendDeleteCourseTableHeadings.
		CreateHtmlTableCell("" + nCourseID, true, responseBodyArrayList);
		CreateHtmlTableCell(GetCourseNameAndTitle("" + nCourseID, userHash, responseBodyArrayList), false,
							responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		//
		nMessagesOnThisPageSoFar += 1;
	}
	ConcludeHtmlTable(responseBodyArrayList, true);
	AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
	courseIDArrayList.Clear();
	AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
}

/// <summary>
/// Emits the three-column heading row used at the top of the checkbox list and at each repeat
/// inside it. Its column order must match the row cells drawn in displayDeleteCourseFormGuts.
/// </summary>
public void appendDeleteCourseTableHeadings(Hashtable userHash, ArrayList responseBodyArrayList) {
	BeginHtmlTableRow(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
	AppendHtmlReversedLabel("Delete?", true, -1, userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
	AppendHtmlReversedLabel("Course ID", true, -1, userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
	AppendHtmlReversedLabel("Course Name", true, -1, userHash, responseBodyArrayList);
	ConcludeHtmlTableCell(responseBodyArrayList);
	ConcludeHtmlTableRow(responseBodyArrayList);	
}


/// <summary>
/// Lists every instructor of the current course, sorted by display name, and draws forms to add or
/// remove one. The primary instructor comes from Courses.InstructorID, where 0 means none and is
/// left out; the rest come from TeamTeaching. Two lists are kept in step: combinedArrayList holds
/// user IDs and sortedArrayList holds the matching names, so position i in one always describes
/// position i in the other.
/// </summary>
public void displayTeamTeachingForm(Hashtable userHash,
									ArrayList responseBodyArrayList) {
	//
	int nCourseID = (int) userHash["Course"];
	if (nCourseID == 0) {
		DisplayCourseNotConnectedError(userHash,
										 responseBodyArrayList);
		return;
	}
	string sMessage = "", sqlCommandString = "";
	//
	ArrayList teamTeachingIDArrayList = new ArrayList();
	//
	sqlCommandString  = "Select InstructorID from Courses where CourseID = " + nCourseID;
	object oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);	
	if (oResult != null) {
		int nInstructorID = (int) oResult;
		if (nInstructorID != 0) {
			teamTeachingIDArrayList.Add(nInstructorID);
			sMessage = "" + nInstructorID;
		}
	}
	sqlCommandString  = "Select InstructorID from TeamTeaching where CourseID = " + nCourseID;
	// A null reader here ends the method before any heading or form is drawn.
	SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
	int    nUserID;
	if (reader != null) {
		while (reader.Read()) {
			// A row whose InstructorID cannot be cast to int, such as a null, throws and is
			// skipped. The catch reads the column again but makes no use of it.
			try {
				nUserID  = (int) reader["InstructorID"];
				teamTeachingIDArrayList.Add(nUserID);
				sMessage = "" + nUserID;
			}
			catch {
				object oDummy = reader["InstructorID"];
			}
		}
		reader.Close();
	}
	else
		return;
	//
	ArrayList combinedArrayList = new ArrayList();
	ArrayList sortedArrayList   = new ArrayList();
	// Names are placed into sorted order one at a time. The first is added directly, so the while
	// loop below always has at least one name to compare against.
	if (teamTeachingIDArrayList.Count > 0) {
		combinedArrayList.Add(teamTeachingIDArrayList[0]);
		sortedArrayList.Add(GetUserNameToDisplay((teamTeachingIDArrayList[0]).ToString(),
													userHash, responseBodyArrayList));
	}
	// Insertion sort by name: j moves past every name that sorts at or before sName and stops at
	// the first larger one or at the end. Example: Baker, Adams, Cole. Baker is placed first.
	// Adams is smaller than Baker at j 0 and is inserted there, giving [Adams, Baker]. Cole is
	// larger than both, j reaches 2, which equals Count, so it is appended. Equal names land after
	// existing ones, and each ID is inserted at the same j as its name.
	for (int i = 1; i < teamTeachingIDArrayList.Count; i++) {
		string sName = GetUserNameToDisplay((teamTeachingIDArrayList[i]).ToString(),
												userHash, responseBodyArrayList);
		int    j     = 0;
		bool   bDone = false;
		while (!bDone) {
			if (sName.CompareTo((string) sortedArrayList[j]) < 0)
				bDone = true;
			else
				j = j + 1;
			if (j == sortedArrayList.Count)
				bDone = true;
		}
		//
		if (j < sortedArrayList.Count) {
			combinedArrayList.Insert(j, teamTeachingIDArrayList[i]);
			sortedArrayList.Insert(j, sName);
		}
		else {
			combinedArrayList.Add(teamTeachingIDArrayList[i]);
			sortedArrayList.Add(sName);
		}
	}
	//
	AppendHtmlHeading("Team Teaching",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
				   "Team teaching lets you assign multiple instructors to teach a course.",
		   		   true, responseBodyArrayList);
	if (teamTeachingIDArrayList.Count == 0) {
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   "This course has no instructors assigned to it right now.",
		   		   true, responseBodyArrayList);
	}
	else
	{
		// The count covers the primary instructor and all team teachers together, with singular
		// wording for 1 and plural for more.
		sMessage = "At the moment, this course has " + teamTeachingIDArrayList.Count;
		if (teamTeachingIDArrayList.Count == 1)
			sMessage = sMessage + " instructor,";
		else
			sMessage = sMessage + " instructors,";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   sMessage,
		   		   true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   "as identified in the following box:",
		   		   true, responseBodyArrayList);
		AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
		//
		BeginHtmlSizedTable(true,
						1,
						0, 8, 0,
						"", "ffffff", "",
						responseBodyArrayList);
		// An outer one-cell table with padding 8 wraps an inner table that numbers the instructors
		// from 1. Both tables use the fill colour ffffff rather than the session colours.
		BeginHtmlTableRow(responseBodyArrayList);
		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
		BeginHtmlSizedTable(true,
							0,
							0, 0, 0,
							"", "ffffff", "",
							responseBodyArrayList);
		for (int i = 0; i < combinedArrayList.Count; i++) {
			BeginHtmlTableRow(responseBodyArrayList);
			sMessage = "" + (i+1) + ".&nbsp;";
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlText("", SCREENTEXTCOLOR, userHash,
						   sMessage,
					   	   false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			// The ID cast only checks that the entry is an int. If either step fails, the name
			// cell stays empty instead of stopping the page.
			try {
				int n = (int) combinedArrayList[i];
				sMessage = (string) sortedArrayList[i];
				AppendHtmlText("", SCREENTEXTCOLOR, userHash,
							   sMessage,
							   false, responseBodyArrayList);
			}
			catch {}
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		ConcludeHtmlTable(responseBodyArrayList, true);
		ConcludeHtmlTableCell(responseBodyArrayList);
		ConcludeHtmlTableRow(responseBodyArrayList);
		ConcludeHtmlTable(responseBodyArrayList, true);
	}
	//
	// here is the form for adding an instructor
	//
	BeginHtmlForm("post",
				  true,
				  sMyIPAddress + "/Default.aspx?addTeamTeacher",
				  responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
				   "To add an instructor to this course, use the following menu",
		   		   true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash, "to select the instructor's name, then click the Add button.",
		   		   true, responseBodyArrayList);
	// The add menu offers every user whose UserType is below 4 and posts InstructorID, the field
	// addTeamTeacher reads.
	AppendHtmlDropdownMenuFedFromTable("InstructorID",
									   1,
									   "Users",
									   "",
									   "0",
									   "UserID", "UserType < 4", "",
									   "LastName", ", ",
									   "FirstName", " -- ",
									   "SerfName", "",
									   "", "",
									   "", // already selected value
									   60, // size
									   userHash,
									   responseBodyArrayList);
	AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
	AppendHtmlSubmitButton("Add", false, responseBodyArrayList);
	ConcludeHtmlForm(true, responseBodyArrayList);
	//
	// here is the form for removing an instructor
	//
	if (combinedArrayList.Count > 0) {
		// The remove menu is built from the sorted lists rather than from a table. It offers
		// exactly the instructors listed above, the primary one included, and removeTeamTeacher
		// handles both kinds.
		BeginHtmlForm("post",
					  true,
					  sMyIPAddress + "/Default.aspx?removeTeamTeacher",
					  responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   "To remove an instructor from this course, use the following menu",
					   true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   "to select the instructor's name, then click the Remove button.",
					   true, responseBodyArrayList);
		BeginHtmlDropdownMenu("InstructorID",
							  1,
							  responseBodyArrayList);
		for (int i = 0; i < combinedArrayList.Count; i++) {
			try {
				int nInstructorID   = (int) combinedArrayList[i];
				sMessage = (string) sortedArrayList[i];
				AppendHtmlDropdownMenu(nInstructorID.ToString(),  // value
									   sMessage,
									   false, // bIsSelected
									   responseBodyArrayList);
			}
			catch {}
		}
		ConcludeHtmlDropdownMenu(responseBodyArrayList);
		AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton("Remove", false, responseBodyArrayList);
		ConcludeHtmlForm(true, responseBodyArrayList);
	}
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
	AppendHtmlOptionsForUserTypeAndLevel(true,
											true,
											userHash,
											bCenteringDueToSidebar,
											responseBodyArrayList);
	combinedArrayList.Clear();
	sortedArrayList.Clear();
}

/// <summary>
/// Adds the posted InstructorID to the current course. If the selected user is already the primary
/// instructor, nothing changes. If the course has no primary instructor (0), the user becomes
/// primary through an update of Courses. Otherwise the user is inserted into TeamTeaching unless
/// already listed there. On success, a confirmation is shown and displayTeamTeachingForm draws the
/// updated list.
/// </summary>
public void addTeamTeacher(Hashtable userHash,
						   ArrayList responseBodyArrayList) {
	int nCourseID = (int) userHash["Course"];
	if (nCourseID == 0) {
		DisplayCourseNotConnectedError(userHash,
										 responseBodyArrayList);
		return;
	}
	//
	HttpRequest   httpRequest;
	bool          bFormFieldIsBlank;
	//
	string instructorIDString;	
	string sqlCommandString = "";
	//
	httpRequest = (HttpRequest)  userHash["HttpRequest"];
	instructorIDString = httpRequest["InstructorID"];
	//
	bFormFieldIsBlank = false;
	if ((instructorIDString == null) ||
		(instructorIDString.CompareTo("") == 0))
		bFormFieldIsBlank = true;
	//
	if (bFormFieldIsBlank) {
		AppendHtmlTotalFeedbackMessage("Add a Team Teacher",
									   "A field was left blank on the team teaching form.",
									   "The response cannot be entered.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	// Convert.ToInt32 turns the posted text into the ID, e.g. "17" becomes 17; text that is not a
	// number throws FormatException.
	int nInstructorSelected = Convert.ToInt32(instructorIDString);
	int nInstructorInCourseAlready = 0;
	sqlCommandString  = "Select InstructorID from Courses where CourseID = " + nCourseID;
	object oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);	
	// If the course row does not exist, oResult is null and nInstructorInCourseAlready stays 0.
	// The update below then changes no rows and ends in the failure message.
	if (oResult != null)
		nInstructorInCourseAlready = (int) oResult;		
	if (nInstructorInCourseAlready == nInstructorSelected) {	
		// do nothing : this person is already the primary instructor
	}
	else {
		if (nInstructorInCourseAlready == 0) {
			// set the instructor field in Courses to this instructor
			sqlCommandString = null;
			sqlCommandString = "update Courses set InstructorID = " + nInstructorSelected +
							   " where CourseID = " + nCourseID;
			int nResult = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
			if (nResult == 0) {
				AppendHtmlTotalFeedbackMessage("Add a Team Teacher",
											   "The course update failed.",
											   "Please report this problem to your Serf sysadmin.",
											   "", "",
											   userHash,
											   responseBodyArrayList);
				return;
			}
		}
		else {
			// enter this instructor in the TeamTeaching table, unless they already appear here
			bool bIsThisInstructorInTeamTeachingAlready = false;
			// ExecuteScalar on select * returns the first column of the first matching row. Any
			// non-null result means the pair is already present, so this path adds no second row
			// for the same course and instructor.
			sqlCommandString = "Select * from TeamTeaching where CourseID = " + nCourseID +
								" and InstructorID = " + nInstructorSelected;
			oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);
			if (oResult != null)
				bIsThisInstructorInTeamTeachingAlready = true;
			if (!bIsThisInstructorInTeamTeachingAlready) {
				sqlCommandString = null;
				// The insert lists no columns, so it relies on TeamTeaching's columns being
				// ordered CourseID, then InstructorID.
				sqlCommandString = "insert into TeamTeaching values (" +
								   nCourseID + ", " + nInstructorSelected + ")";
				int nResult = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
				if (nResult == 0) {
					AppendHtmlTotalFeedbackMessage("Add a Team Teacher",
											   "The instructor could not be added to the TeamTeaching table.",
											   "Please report this problem to your Serf sysadmin.",
											   "", "",
											   userHash,
											   responseBodyArrayList);
				return;
				}
			}
		}
	}
	// now re-print the form, showing this new instructor with the others		
	AppendHtmlHeading("Instructor Added",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);						   
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
						"The instructor has been assigned to this course.",
		   				true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
	// displayTeamTeachingForm reads both tables again, so the list under the confirmation already
	// includes the new instructor.
	displayTeamTeachingForm(userHash,
							responseBodyArrayList);
}

/// <summary>
/// Removes the posted InstructorID from the current course, trying TeamTeaching first and then the
/// primary slot. A delete that changes no rows means the user is not a team teacher. The user must
/// then match Courses.InstructorID, which is reset to 0; a mismatch shows an error and returns.
/// After either kind of removal, the user's States row for this course is reset and the team
/// teaching page is redrawn.
/// </summary>
public void removeTeamTeacher(Hashtable userHash,
						      ArrayList responseBodyArrayList) {
	int nCourseID = (int) userHash["Course"];
	if (nCourseID == 0) {
		DisplayCourseNotConnectedError(userHash,
										 responseBodyArrayList);
		return;                   
	}
	//
	HttpRequest   httpRequest;
	bool          bFormFieldIsBlank;
	//
	string instructorIDString;	
	string sqlCommandString = "";
	//
	httpRequest = (HttpRequest)  userHash["HttpRequest"];
	instructorIDString = httpRequest["InstructorID"];
	//
	bFormFieldIsBlank = false;
	if ((instructorIDString == null) ||
		(instructorIDString.CompareTo("") == 0))
		bFormFieldIsBlank = true;
	//
	if (bFormFieldIsBlank) {
		AppendHtmlTotalFeedbackMessage("Remove a Team Teacher",
									   "A field was left blank on the team teaching form.",
									   "The response cannot be entered.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	//
	int nRowsChanged = 0;
	// Deleting first and checking the row count saves a separate lookup: a nonzero count means a
	// team teacher was removed, and 0 sends control to the primary-instructor check.
	sqlCommandString = "delete from TeamTeaching where InstructorID = " + sqlSafeInteger(instructorIDString) +
						" and CourseID = " + nCourseID;
	nRowsChanged = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
	if (nRowsChanged == 0) {
		// this means that the instructor hasn't been deleted already : it's possible this person is the
		// primary instructor of the course
		int nInstructorInCourseAlready = 0;
		sqlCommandString  = "Select InstructorID from Courses where CourseID = " + nCourseID;
		object oResult = SubmitSqlExecuteScalar(sqlCommandString, userHash);	
		if (oResult != null)
			nInstructorInCourseAlready = (int) oResult;
		// This is the same text parsed with Convert.ToInt32. If the course row does not exist, the
		// primary ID stays 0, and only a posted "0" would get past the comparison.
		int nInstructorSelected = Convert.ToInt32(instructorIDString);
		if (nInstructorInCourseAlready != nInstructorSelected) {
			AppendHtmlTotalFeedbackMessage("Remove a Team Teacher",
										   "The instructor to be deleted did not match",
										   "the instructor assigned to the course.",
										   "", "",
										   userHash,
										   responseBodyArrayList);
			return;
		}
		sqlCommandString = null;
		sqlCommandString = "update Courses set InstructorID = 0 where CourseID = " + nCourseID;
		nRowsChanged = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
		if (nRowsChanged == 0) {
			AppendHtmlTotalFeedbackMessage("Remove a Team Teacher",
										   "The course update failed.",
										   "Please report this problem to your Serf sysadmin.",
										   "", "",
										   userHash,
										   responseBodyArrayList);
			return;
		}
	}
	//
	// after removing people from courses, you need to reinitialize their states in those same courses
	// so they're not stranded in a course from which they have been removed
	//
	sqlCommandString = "Update States set Course = 0, syllabus = 0, event = 0, calendar = 0, style = 0 " +
	                   "where ID = " + sqlSafeInteger(instructorIDString) + " and course = " + nCourseID;
	// Only the States row with this user's ID and this course is touched, so the user's state in
	// other courses stays as it was. The changed-row count is not examined.
	nRowsChanged = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
	//
	// now re-print the form, showing this instructor removed from the others
	//		
	AppendHtmlHeading("Instructor Removed",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);						   
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
						"The instructor has been removed from this course.",
		   				true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
	displayTeamTeachingForm(userHash,
							responseBodyArrayList);
}

/// <summary>
/// Validates the posted creation form and rejects a Prefix-Suffix-Section-Term combination that
/// already exists in Courses. It then inserts the row under a newly obtained CourseID. On success
/// it moves the session into the new course much as switchCourse does, without the custom panel
/// reset, and rebuilds the page. Only the five text fields must be non-empty; the dropdown values
/// pass through sqlSafeInteger and Convert.ToInt32 unchecked.
/// </summary>
public void createCourse(Hashtable userHash,
						 ArrayList responseBodyArrayList) {
	//
    HttpRequest   httpRequest;
    bool          bFormFieldIsBlank;
 
    httpRequest = (HttpRequest)  userHash["HttpRequest"];
    string prefixString        = httpRequest["Prefix"];
    string suffixString        = httpRequest["Suffix"];
    string sectionString       = httpRequest["Section"];
    string termString          = httpRequest["Term"];
    string titleString         = httpRequest["Title"];
    string instructorIDString  = httpRequest["Instructor"];
    string rosterIDString      = httpRequest["Roster"];
    string syllabusIDString    = httpRequest["Syllabus"];
    string roomIDString        = httpRequest["Room"];
    string calendarIDString    = httpRequest["Calendar"];
    string styleIDString       = httpRequest["Style"];
    string timeZoneString      = httpRequest["TimeZone"];
	//
	bFormFieldIsBlank = false;
	if ((prefixString        == null) || (prefixString.CompareTo("") == 0) ||
	    (suffixString        == null) || (suffixString.CompareTo("") == 0) ||
	    (sectionString       == null) || (sectionString.CompareTo("") == 0) ||
	    (termString          == null) || (termString.CompareTo("") == 0) ||
	    (titleString         == null) || (titleString.CompareTo("") == 0))
		bFormFieldIsBlank = true;
	//
	if (bFormFieldIsBlank) {
		AppendHtmlTotalFeedbackMessage("Create a Course",
									   "The course was not created because of a blank",
									   "not completed on the Course Creation page.",
									   "", "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	// The lookup matches all four identifier columns, with quotes doubled by sqlSafeString, so
	// O'Hara becomes 'O''Hara' inside the SQL.
	string sqlCommand = "select CourseID from Courses where ";
	sqlCommand = sqlCommand + "Prefix = '" + sqlSafeString(prefixString) + "' and ";
	sqlCommand = sqlCommand + "Suffix = '" + sqlSafeString(suffixString) + "' and ";
	sqlCommand = sqlCommand + "Sect = '"   + sqlSafeString(sectionString) + "' and ";
	sqlCommand = sqlCommand + "Term = '"   + sqlSafeString(termString) + "'";
	// bFirstCourse is set when the lookup finds a course with the same four identifiers. That case
	// stops creation, with the identifiers HTML-encoded in the message.
	bool bFirstCourse = false;
	object oValue = SubmitSqlExecuteScalar(sqlCommand, userHash);
	if (oValue != null) {
		bFirstCourse = true;
	}
	if (bFirstCourse) {
		string sMessage;
		sMessage = "";
		sMessage = "The course " + HttpUtility.HtmlEncode(prefixString) + "-" + HttpUtility.HtmlEncode(suffixString) + "-" +
				   HttpUtility.HtmlEncode(sectionString) + "-" + HttpUtility.HtmlEncode(termString) + 
				   " was not created because it already exists.";
		AppendHtmlTotalFeedbackMessage("Course Not Created",
									   sMessage,
									   "The combination of Prefix-Suffix-Section-Term must be unique.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	// GetIdentityForColumnInTable supplies the CourseID for the insert. A result of 0 ends the
	// method without further output from here.
	int nIdentity = GetIdentityForColumnInTable("Courses",
												"CourseID",
												userHash,
												responseBodyArrayList);
	if (nIdentity == 0)
		return;
	// The insert names no columns, so the values must follow the table's column order: CourseID,
	// Prefix, Suffix, Sect, Term, Title, InstructorID, RosterID, SyllabusID, CalendarID, StyleID,
	// RoomID, TimeZone. Text values are converted to HTML hex codes before quoting, so they are
	// stored encoded and decoded again wherever they are displayed.
	sqlCommand = "insert into Courses values (" + nIdentity + ", '"
			   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(prefixString.ToString())) + "', '"
			   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(suffixString.ToString())) + "', '"
			   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(sectionString.ToString())) + "', '"
			   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(termString.ToString())) + "', '"
			   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(titleString.ToString()))
			   + "', " + sqlSafeInteger(instructorIDString)
			   + ", " + sqlSafeInteger(rosterIDString)
			   + ", " + sqlSafeInteger(syllabusIDString)
			   + ", " + sqlSafeInteger(calendarIDString)
			   + ", " + sqlSafeInteger(styleIDString)
			   + ", " + sqlSafeInteger(roomIDString)
			   + ", " + sqlSafeInteger(timeZoneString)
			   + ")";
	int nChangedRows = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
	if (nChangedRows != 0) {
		// After a successful insert, the session takes the new course's IDs. Convert.ToInt32
		// returns 0 for a null string and throws on non-numeric text, so a posted "5" gives 5 and
		// an absent field gives 0.
		int nSyllabusID = Convert.ToInt32(syllabusIDString);
		userHash.Remove("Syllabus");
		userHash.Add   ("Syllabus", nSyllabusID);
		int nCalendarID = Convert.ToInt32(calendarIDString);
		userHash.Remove("Calendar");
		userHash.Add   ("Calendar", nCalendarID);
		int nStyleID = Convert.ToInt32(styleIDString);
		userHash.Remove("Style");
		userHash.Add   ("Style", nStyleID);
		int nID = nIdentity;
		userHash.Remove("Course");
		userHash.Add   ("Course", nID);
		int nTimeZone = Convert.ToInt32(timeZoneString);
		userHash.Remove("TimeZone");
		userHash.Add   ("TimeZone", nTimeZone);
		int nEvent = 0;
		userHash.Remove("Event");
		userHash.Add   ("Event", nEvent);
		States states = new States();
		states.updateStateInfo(userHash, responseBodyArrayList);
		// Style is written a second time with the same parsed value before the style parameters
		// are loaded, so the entry ends up unchanged.
		int nStyleIndex = Convert.ToInt32(styleIDString);
		userHash.Remove("Style");
		userHash.Add   ("Style", nStyleIndex);
		FillHashWithStyleParameters(nStyleIndex,
									userHash,
									userHash,
									responseBodyArrayList);
		// now begin the new HTML file
		responseBodyArrayList.Clear();
		// As in switchCourse, the page restarts so the menu bar and banner are drawn with the new
		// course's style. The feedback box then confirms the switch into the new course.
		BeginHtmlFile(responseBodyArrayList, true, userHash);
		AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
		AppendHtmlBanner(userHash, 1, responseBodyArrayList);
		string sMessage = "";
		sMessage = "The course " + prefixString + "-" + suffixString + "-" +
				   sectionString + "-" + termString + 
				   " has been created,";
		AppendHtmlTotalFeedbackMessage("New Course Created",
									   sMessage,
									   "and you've been switched into it.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
	}
	else {
		string sMessage;
		sMessage = "";
		sMessage = "The course " + prefixString + "-" + suffixString + "-" +
				   sectionString + "-" + termString + " was not created." + "<p>";
		AppendHtmlTotalFeedbackMessage("Course Not Created",
									   "An error has occurred.",
									   sMessage,
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
	}
}

/// <summary>
/// Deletes the single course posted from the menu. The name and title are fetched before the delete
/// so the confirmation can still show them afterwards. On success, the delete forms are drawn again
/// below the confirmation so more courses can be removed; a change count of 0 shows an error
/// instead.
/// </summary>
public void deleteCourse(Hashtable userHash,
						 ArrayList responseBodyArrayList) {
    //
    HttpRequest   httpRequest;
    bool          bFormFieldIsBlank;
    //
    httpRequest = (HttpRequest)  userHash["HttpRequest"];
    string courseID      = httpRequest["CourseID"];
	//
	bFormFieldIsBlank = false;
	if ((courseID == null) ||
	    (courseID.Length == 0))
		bFormFieldIsBlank = true;
	//
	if (bFormFieldIsBlank) {
		AppendHtmlTotalFeedbackMessage("Delete a Course",
									   "You left a field blank on the Course Deletion page.",
									   "The course was not deleted.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	//
	string courseNameAndTitle = GetCourseNameAndTitle(courseID.ToString().Trim(), // not a user id, but works
	                                                                     userHash, responseBodyArrayList);
	string sqlCommand = null;
	string sMessage = "";
	// Trim plus sqlSafeInteger reduce the posted text to an integer, so " 42 " becomes 42.
	sqlCommand = "delete from Courses where CourseID = " + sqlSafeInteger(courseID.ToString().Trim());
    int nChangedRows = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
	if (nChangedRows != 0) {
		// at this point, the course has been deleted, but the roster, calendar, and syllabus records
		// that accompany a course have not.  This is a minor memory leak in the sense that they take up
		// space on disk, but if you try to delete them all, you may find they're being used by another
		// course, and that's no good.  So for now, I'm leaving them hanging out there.
		//
		AppendHtmlHeading("Course Deleted",
						  true, false, 2,
						  userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame(true,
								   "",
								   7, userHash, responseBodyArrayList);						   
		sMessage = "The following course has been deleted:<br>";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash,
					   courseNameAndTitle,
					   true, responseBodyArrayList);
		//
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);				    
		displayDeleteCourseFormGuts(userHash,
									responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true,
												true,
												userHash,
												bCenteringDueToSidebar,
												responseBodyArrayList);
	}
	else {
		AppendHtmlHeading("",
						  true, false, 2,
						  userHash, responseBodyArrayList);
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, ".",
			   true, responseBodyArrayList);
		//
		sMessage = "";
		sMessage = "The course was not deleted." + "<p>";
		AppendHtmlTotalFeedbackMessage("Course Not Deleted",
									   "An error has occurred.",
									   sMessage,
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
	}
}

/// <summary>
/// Deletes every course whose checkbox was ticked. It walks all Courses rows and keeps an ID when
/// the posted form has a key named course&gt;ID; since unticked boxes are not submitted, the key
/// alone marks a selection. Deletes run in Prefix, Suffix, Sect, Term order and stop at the first
/// one that changes no rows, leaving earlier deletes in place. If nothing is ticked, no delete runs
/// and the confirmation still appears, which is why it says "if any".
/// </summary>
public void deleteCourses(Hashtable userHash,
						  ArrayList responseBodyArrayList) {
	HttpRequest   httpRequest;
	httpRequest = (HttpRequest)  userHash["HttpRequest"];
	//
	ArrayList coursesToBeDeletedArrayList = new ArrayList();
	//
	int    nCourseID;
	string sqlCommandString = "Select CourseID from Courses order by Prefix, Suffix, Sect, Term";
    SqlDataReader reader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
	if (reader != null) {
		var keyColl = httpRequest.Form;
		var keys = keyColl.Keys;
		while (reader.Read()) {	
			nCourseID = (int) reader["CourseID"];
			String courseNumberTag = "course>" + nCourseID;
			bool bThisCourse = false;
			// Each course is compared with every posted key, so the work grows with courses times
			// form fields; 40 courses and 12 fields take 480 comparisons.
			for (int ik = 0; ik < keys.Count; ik++) {
				if (keys[ik].Equals(courseNumberTag))
					bThisCourse = true;
			}
		    if (bThisCourse)
				coursesToBeDeletedArrayList.Add(nCourseID);
		}
		reader.Close();
	}
	//
	for (int n = 0; n < coursesToBeDeletedArrayList.Count; n++) {
		nCourseID = (int) coursesToBeDeletedArrayList[n];
		sqlCommandString = "delete from Courses where CourseID = " + nCourseID;
		int nChangedRows = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
		if (nChangedRows == 0) {
			string sMessage = "The course was not deleted.";
			AppendHtmlTotalFeedbackMessage("Course Not Deleted",
										   "An error has occurred.",
										   sMessage,
										   "",
										   "",
										   userHash,
										   responseBodyArrayList);
			return;
		}
	}
	coursesToBeDeletedArrayList.Clear();
	//
	AppendHtmlHeading("Courses Deleted",
					  true, false, 2,
					  userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true,
							   "",
							   7, userHash, responseBodyArrayList);						   
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
				   "The courses you selected, if any, were deleted.",
				   true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
				   "Printed below is the revised list of courses,",
				   true, responseBodyArrayList);
	AppendHtmlText("", SCREENTEXTCOLOR, userHash,
				   "from which you can delete more if you want.",
				   true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	displayDeleteCourseFormGuts(userHash,
								responseBodyArrayList);
	AppendHtmlOptionsForUserTypeAndLevel(true,
										     true,
										     userHash,
										     bCenteringDueToSidebar,
										     responseBodyArrayList);
}


/// <summary>
/// Applies the posted edit form to the Courses row named by the posted CourseID. It loads the
/// stored identifiers and refuses a rename onto another course's Prefix-Suffix-Sect-Term. It then
/// rewrites every column. On success it moves the session into the edited course, drops the cached
/// member lists for it, and rebuilds the page with a confirmation above the edit menu.
/// </summary>
public void editCourse(Hashtable userHash,
					   ArrayList responseBodyArrayList) {
    HttpRequest   httpRequest;
    string        sqlCommand        = "";
    string        prefixFromDB      = null;
    string        suffixFromDB      = null;
    string        sectFromDB        = null;
    string        termFromDB        = null;
    //
	httpRequest = (HttpRequest)  userHash["HttpRequest"];
    string prefixString        = httpRequest["Prefix"];
    string suffixString        = httpRequest["Suffix"];
    string sectionString       = httpRequest["Section"];
    string termString          = httpRequest["Term"];
    string titleString         = httpRequest["Title"];
    string instructorIDString  = httpRequest["Instructor"];
    string rosterIDString      = httpRequest["Roster"];
    string syllabusIDString    = httpRequest["Syllabus"];
    string roomIDString        = httpRequest["Room"];
    string calendarIDString    = httpRequest["Calendar"];
    string styleIDString       = httpRequest["Style"];
    string courseIDString      = httpRequest["CourseID"];
    string timeZoneString      = httpRequest["TimeZone"];
	//
    sqlCommand = "select * from Courses where ";
    sqlCommand = sqlCommand + "CourseID = " + sqlSafeInteger(courseIDString);
	bool bProvidedCourseIDWasFound = false;
    SqlDataReader reader = SubmitSqlExecuteReader(sqlCommand, true, userHash);
	if (reader == null)
		return;
    // The stored identifiers are trimmed before the rename check, so they compare with the posted
    // text without surrounding spaces.
    if (reader.Read()) {
		bProvidedCourseIDWasFound = true;
		prefixFromDB = (string) reader["Prefix"];
		if (prefixFromDB != null)
			prefixFromDB = prefixFromDB.Trim();
		else
			prefixFromDB = "";
		suffixFromDB = (string) reader["Suffix"];
		if (suffixFromDB != null)
			suffixFromDB = suffixFromDB.Trim();
		else
			suffixFromDB = "";
		sectFromDB   = (string) reader["Sect"];
		if (sectFromDB != null)
			sectFromDB = sectFromDB.Trim();
		else
			sectFromDB = "";
		termFromDB   = (string) reader["Term"];
		if (termFromDB != null)
			termFromDB = termFromDB.Trim();
		else
			termFromDB = "";
    }
	reader.Close();
	//
	if (!bProvidedCourseIDWasFound) {
		string sMessage3 = "";
		// When no row was found, the four FromDB values are still null, and string concatenation
		// treats null as empty, so the message reads "The course --- does not exist."
		sMessage3 = "The course " + prefixFromDB + "-" + suffixFromDB + "-" +
			sectFromDB + "-" + termFromDB + " does not exist.";
		AppendHtmlTotalFeedbackMessage("Cannot Edit Course",
									   sMessage3,
									   "You cannot edit a course that does not exist.",
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
		return;
	}
	// did the user try to change the names of the course?
	if ((prefixString.CompareTo(prefixFromDB) != 0) ||
		(suffixString.CompareTo(suffixFromDB) != 0) ||
	    (sectionString.CompareTo(sectFromDB) != 0) ||
	    (termString.CompareTo(termFromDB) != 0)) {
		// yes, they did.  Check to see if the new course name is already in use
		bool bCourseNameAlreadyInUse = false;
		// The uniqueness lookup runs only when an identifier changed. With the name unchanged, it
		// would find the course itself and refuse the edit.
		sqlCommand = "select CourseID from Courses where "
				     + "Prefix = '" + sqlSafeString(prefixString)
				     + "' and Suffix = '" + sqlSafeString(suffixString)
				     + "' and Sect = '" + sqlSafeString(sectionString)
				     + "' and Term = '" + sqlSafeString(termString) + "'";
		object oValue = SubmitSqlExecuteScalar(sqlCommand, userHash);
		if (oValue != null)
			bCourseNameAlreadyInUse = true;
		if (bCourseNameAlreadyInUse) {
			string sMessage3 = "";
			sMessage3 = "The identifier " + prefixString + "-" + suffixString + "-" +
						sectionString + "-" + termString + " is in use by another course.";
			AppendHtmlTotalFeedbackMessage("Cannot Edit Course",
					   sMessage3,
					   "You cannot rename a course to a name that is already in use.",
					   "",
					   "",
					  userHash,
					  responseBodyArrayList);
			return;
		}
	}
	// Unlike the insert in createCourse, this update names each column, so column order does not
	// matter. The text fields are hex-encoded and quote-doubled as in createCourse, and TimeZone
	// is always written, replacing any stored value.
	sqlCommand = "update Courses set Prefix = '"                  + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(prefixString.ToString()))
	           + "', Suffix = '"                                  + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(suffixString.ToString()))
			   + "', Sect = '"                                    + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(sectionString.ToString()))
			   + "', Term = '"                                    + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(termString.ToString()))
			   + "', Title = '"                                   + sqlSafeString(ConvertCriticalCharsToHtmlHexCodes(titleString.ToString()))
			   + "', InstructorID = "                             + sqlSafeInteger(instructorIDString)
			   + ", RosterID = "                                  + sqlSafeInteger(rosterIDString)
			   + ", SyllabusID = "                                + sqlSafeInteger(syllabusIDString)
			   + ", CalendarID = "                                + sqlSafeInteger(calendarIDString)
			   + ", StyleID = "                                   + sqlSafeInteger(styleIDString)
			   + ", RoomID = "                                    + sqlSafeInteger(roomIDString)
			   + ", TimeZone = "                                  + sqlSafeInteger(timeZoneString)
			   + " where CourseID = "                             + sqlSafeInteger(courseIDString);
    int nChangedRows = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
	if (nChangedRows != 0) {
		int nSyllabusID = Convert.ToInt32(syllabusIDString);
		userHash.Remove("Syllabus");
		userHash.Add   ("Syllabus", nSyllabusID);
		int nCalendarID = Convert.ToInt32(calendarIDString);
		userHash.Remove("Calendar");
		userHash.Add   ("Calendar", nCalendarID);
		int nStyleID = Convert.ToInt32(styleIDString);
		userHash.Remove("Style");
		userHash.Add   ("Style", nStyleID);
		int nID = Convert.ToInt32(courseIDString);
		userHash.Remove("Course");
		userHash.Add   ("Course", nID);
		int nTimeZone = Convert.ToInt32(timeZoneString);
		userHash.Remove("TimeZone");
		userHash.Add   ("TimeZone", nTimeZone);
		int nEvent = 0;		
		userHash.Remove("Event");
		userHash.Add   ("Event", nEvent);
		//
		HttpContext context = (HttpContext) userHash["HttpContext"];
		String membersKey = "Course" + courseIDString + "Instructor";
		if (context.Cache[membersKey] != null) {
			context.Cache.Remove(membersKey);
		}
		membersKey = "Course" + courseIDString + "Roster";
		if (context.Cache[membersKey] != null) {
			context.Cache.Remove(membersKey);
		}



		// States and style are refreshed only after the cache entries are removed. The response is
		// then cleared and rebuilt as in switchCourse, course broadcast message included.
		States states = new States();
		states.updateStateInfo(userHash, responseBodyArrayList);
		FillHashWithStyleParameters(nStyleID,
									userHash,
									userHash,
									responseBodyArrayList);
		// now begin the new HTML file
		responseBodyArrayList.Clear();
		BeginHtmlFile(responseBodyArrayList, true, userHash);
		AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
		AppendHtmlBanner(userHash, 1, responseBodyArrayList);
		DisplayCourseBroadcastMessage(userHash,
									  responseBodyArrayList);

		BeginHtmlGenericFieldFrame(true,
									"",
									7, userHash, responseBodyArrayList);
		string sMessage3 = "";
		sMessage3 = "The course " + prefixString + "-" + suffixString + "-" +
					sectionString + "-" + termString
			  + " has been updated.";
		AppendHtmlText("", SCREENTEXTCOLOR, userHash, sMessage3, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		// The edit menu is drawn again under the confirmation so another course can be chosen at
		// once.
		displayEditCourseMenuFormGuts("Select a Course to Edit",
										userHash,
										responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true,
													true,
													userHash,
													bCenteringDueToSidebar,
													responseBodyArrayList);
	}
	else {
		string sMessage3 = "";
		sMessage3 = "The course " + prefixString + "-" + suffixString + "-" +
					sectionString + "-" + termString + " was not updated.";
		AppendHtmlTotalFeedbackMessage("Course Not Modified",
									   "An error has occured.",
									   sMessage3,
									   "",
									   "",
									   userHash,
									   responseBodyArrayList);
	}
}

/// <summary>
/// Reduces text to the canonical form of a 32-bit integer, or to empty text. int.TryParse with
/// default settings allows surrounding whitespace and a leading sign, so " 42 " gives "42" and
/// "-007" gives "-7". Null, "4x", "3.5" and values above 2147483647 all fail and give "".
/// </summary>
private static string sqlSafeInteger(string sValue) {
	int nValue;
	if (int.TryParse(sValue, out nValue))
		return nValue.ToString();
	return "";
}

/// <summary>
/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Hara becomes
/// O''Hara. Null is returned as null, which the string concatenations above render as empty text.
/// </summary>
private static string sqlSafeString(string sValue) {
	if (sValue == null)
		return null;
	return sValue.Replace("'", "''");
}

}
}
