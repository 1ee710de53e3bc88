/*
 * Builds instructor pages about one event in a course: a checklist of which students have tracked
 * the event, an item analysis for surveys, that same analysis followed by diagnoses for each
 * student, and a list of one student's comments on items. Each method reads session values such as
 * course, syllabus, colours and the HttpRequest from userHash. It appends markup in order to
 * responseBodyArrayList, so the order of Begin and Conclude calls is the order of the page. Each
 * page checks grade access for its course before showing any event data, and returns after a
 * feedback message if the check fails. Data comes from SQL queries on Courses, Events, Records and
 * ItemResults, together with the Roster, ItemAnalysis and Exam helpers. A page that runs to its
 * end closes with a link back to the class grades and the options for the user's type and level.
 */
using System;
using System.Collections;
using System.Web;
using System.Drawing.Imaging;
using System.Data.SqlClient;

namespace Serf
{
public partial class Records : Utility {

	/// <summary>
	/// Renders a checkbox table for the event named by the EventID request field. There is one
	/// table for each course that shares this course's room and uses the session syllabus, and one
	/// row for each qualifying roster entry. A box is checked when a Records row for that user,
	/// course, syllabus and event has a Tracking value.
	/// </summary>
	public void inspectTracking (Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int SyllabusID = -1; int syllID = (int) userHash ["Syllabus"];
		int CourseID = -1;
		int CourID = (int) userHash ["Course"];
		int UserType = (int) userHash ["Type"];
		int UserID = (int) userHash ["ID"];
		string boxIcon = (string) userHash ["UncheckedBoxIcon"];
		string checkIcon = (string) userHash ["CheckedBoxIcon"];
		string serfDir = c.sSerfWebDirectoryURL;
		bool gradeByPoints = false;
		string qGradeByPoints = (string) userHash ["GradeByPoints"];
		// Any capitalisation of "yes" turns points grading on; a missing key or any other value
		// leaves it off. In this method the flag is only passed to the headings helper.
		if(qGradeByPoints!=null && qGradeByPoints.ToLower().Equals("yes"))gradeByPoints = true;

		string Prefix="";
		string Suffix="";
		string Sect="";
		string Term="";
		string Heading = "";
		string pageText = ""; 
		string cmd = "";
		string fillColor2 = "";
		bool mustOpenNewWindow = true;
		string qNoChildWindowsInGradebook = (string) userHash ["NoChildWindowsInGradebook"];
			// When this session value is yes, student name links open in the same window rather
			// than in a new one through target="_blank".
			if(qNoChildWindowsInGradebook!=null && qNoChildWindowsInGradebook.ToLower().Equals("yes"))mustOpenNewWindow=false;
		string fileHolder = "";

		fillColor2 = (string) userHash ["FillColor2"];

		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];
		string queryString = httpRequest["EventID"];
		// Convert.ToInt32 yields 0 for a missing EventID and throws FormatException on non-numeric
		// text. The result is used in the Events and Records queries below.
		int eventID = Convert.ToInt32(queryString);

		int RosterID = -1;


		// section to be sure user is permitted access - otherwise display error code and exit
				if(!isThisUserPermittedAccessToGradesInCourse (CourID, userHash, responseBodyArrayList))
				{ 
					AppendHtmlTotalFeedbackMessage("Access to Grades Denied",
						"You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.","","", userHash, responseBodyArrayList);
					return;
				} // end of if user does not have access section

		
				cmd = "select RosterID from Courses where CourseID = "+CourID;
				object testValue1 = SubmitSqlExecuteScalar(cmd, userHash);
				if(testValue1 != null)
				{
					RosterID = (int) testValue1;
				}

		// Arraylists to correspond to each Course, containing fields from Course,
		// and strings containing table entries for each course
		ArrayList listOfCourseIDs = new ArrayList();
		ArrayList listOfSyllabusIDs = new ArrayList();
		ArrayList listOfRosterIDs = new ArrayList();
		ArrayList listOfTableEntries = new ArrayList();   // format e.g. Chem-051-81B-VIII-97: Chemistry
		int findex = 0;

	int iadmin;
	Room RRooms = new Room();
	// A RoomID of 0 limits the query to this course. Any other value gathers every course in that
	// room, so sections sharing a room are reported together on one page.
	int RoomID = RRooms.getRoomIDforCourse (CourID, userHash, responseBodyArrayList);
		cmd = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID from Courses where ";
	if(RoomID == 0)
	{ cmd = cmd + "CourseID = " + CourID; }
	else
	{ cmd = cmd + "RoomID = " + RoomID; }
		// Each row adds to four parallel lists, so one index refers to the same course in all of
		// them. findex ends equal to the number of rows read, and it bounds the display loop.
		SqlDataReader sqlReader = SubmitSqlExecuteReader(cmd, true, userHash);
		if(sqlReader != null)
		{
			while(sqlReader.Read()) 
			{
				Prefix = (string) sqlReader["Prefix"];
				Suffix = (string) sqlReader["Suffix"];
				Sect = (string) sqlReader["Sect"];
				Term = (string) sqlReader["Term"];
				Heading = (string) sqlReader["Title"];
				CourseID = (int) sqlReader["CourseID"];
				listOfCourseIDs.Add(CourseID);
				SyllabusID = (int) sqlReader["SyllabusID"];
				listOfSyllabusIDs.Add(SyllabusID);
				RosterID = (int) sqlReader["RosterID"];
				listOfRosterIDs.Add(RosterID);
				pageText = Prefix + "-" + Suffix + "-" + Sect + "-" + Term + ": " + Heading;
				listOfTableEntries.Add(pageText);
				findex++;
			} // end of while section
			sqlReader.Close();
		} // end of section to fill arraylists of courses

		// Becomes true at the first matching course. This way the page heading and the instruction
		// box appear once, above the first course table, however many courses match.
		bool displayedSectionHeadings = false;

		for(iadmin=0; iadmin<findex; iadmin++)
		{
			CourseID = (int) listOfCourseIDs[iadmin];
			SyllabusID = (int) listOfSyllabusIDs[iadmin];
			RosterID = (int) listOfRosterIDs[iadmin];

			bool acceptableSyllabus = true;
				// Only courses on the session syllabus are shown. Courses in the same room with
				// another syllabus are skipped without output.
				if(syllID != SyllabusID) acceptableSyllabus=false;
			if(acceptableSyllabus)
			{
				// A matching course with no roster stops the whole page. Output already appended
				// for earlier courses stays, and the closing links at the end of the method are
				// not appended.
				if(RosterID == 0)
				{
					AppendHtmlTotalFeedbackMessage("No Roster Assigned",
						"There is no roster assigned to this course.", "Therefore, you cannot view the grade report.","","", userHash, responseBodyArrayList);
					return;				
				} // end of if not assigned to roster

				ArrayList mylistOfUserNames = new ArrayList();
				ArrayList userFirstNames = new ArrayList();
				ArrayList userIDs = new ArrayList();
				ArrayList statuses = new ArrayList();
				ArrayList listOfUserTypes = new ArrayList();
				ArrayList emails = new ArrayList();
				ArrayList userNumbers = new ArrayList();

				Roster sTrack = new Roster();
				// The helper fills the seven lists in parallel, so index itrack refers to the same
				// person in each. Below, only names, first names, IDs, types and numbers are read.
				sTrack.fillUserInfoArrayListsForRoster (RosterID, mylistOfUserNames, userFirstNames,
				userIDs, statuses, listOfUserTypes, emails, userNumbers, responseBodyArrayList, userHash);

				if(!displayedSectionHeadings)
				{
					displayedSectionHeadings = true;
					int Syll = (int) userHash ["Syllabus"];
					int Cales = (int) userHash ["Calendar"];

					string heading = "";
					// If no Events row matches the session syllabus and this event, heading stays
					// empty and an empty heading is appended.
					cmd = "select Heading from Events where SyllabusID = "+Syll+" and EventID = "+eventID;
					testValue1 = SubmitSqlExecuteScalar(cmd, userHash);
					if(testValue1 != null)
					{
						heading = (string) testValue1;
						heading = heading.Trim();
					}
				AppendHtmlHeading("Tracking Report", true, false, 2, userHash, responseBodyArrayList);

				AppendHtmlHeading(ConvertHtmlHexCodesToChars(heading, false), true, true, 0, userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				// The default colour is set before the first course table is opened, so every
				// later table in this method uses it when the session has no FillColor2.
				if(fillColor2==null)fillColor2="ffeedd";
				BeginHtmlSizedTable(true, 1, 0, 7, 0, "", fillColor2, "", responseBodyArrayList);

				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Checkmarks indicate completed assignments.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click any student's name for individual grades.", true, responseBodyArrayList);				
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);

				ConcludeHtmlTable(responseBodyArrayList, true);
				AppendHtmlBreak(responseBodyArrayList);

				}

				// show course name
				pageText = (string) listOfTableEntries[iadmin];
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
						ConvertHtmlHexCodesToChars(pageText , false), true, responseBodyArrayList);

				BeginHtmlSizedTable(true, 1, 0, 2, 0, "", fillColor2, "", responseBodyArrayList);
				// Column headings form the first row of each course table, and they are repeated
				// inside long tables below.
				appendHtmlClassGradesTableHeadings (3, gradeByPoints, userHash, responseBodyArrayList);
				

				int theUserID = -1;
				string userName="";
				int theUserType = -1;
				int tableRowGroupCounter = 0;
				int secondaryTableSegmentCounter = 0;

				for (int itrack=0; itrack < mylistOfUserNames.Count; itrack++) 
				{
					theUserType = (int ) listOfUserTypes [itrack];
					// Only roster entries with a type above 4 get a row. Other entries are skipped
					// and add nothing to the heading counters.
					if(theUserType>4) 
					{
					tableRowGroupCounter++;
						// Shown rows are counted. On the 10th shown row since the last reset, the
						// counter returns to 0. If more than 3 roster entries, skipped ones
						// included, remain from this index, the headings are repeated before this
						// row. Example: with 25 qualifying entries, headings repeat at itrack 9
						// (16 remain) and itrack 19 (6 remain).
						if(tableRowGroupCounter>9) // print headings every 10 rows
						{
							tableRowGroupCounter = 0;
							if((mylistOfUserNames.Count - itrack)>3)
							{ secondaryTableSegmentCounter++;
								// Every 4th heading repeat closes the table, adds a break and
								// opens a new table that starts with headings. Long rosters are
								// therefore split at the 40th, 80th and later shown rows.
								if(secondaryTableSegmentCounter> 3) // print long tables every 4th segment
								{
									secondaryTableSegmentCounter = 0;
									ConcludeHtmlTable(responseBodyArrayList, true);
									AppendHtmlBreak(responseBodyArrayList);
									BeginHtmlSizedTable(true, 1, 0, 2, 0, "", fillColor2, "", responseBodyArrayList);
								}
								appendHtmlClassGradesTableHeadings (3, gradeByPoints, userHash, responseBodyArrayList);
							}							
						}
						BeginHtmlTableRow(responseBodyArrayList);


						// Name
						theUserID = (int) userIDs [itrack];
							userName = (string) mylistOfUserNames [itrack];
						// The name is shown as "Last, First".
						userName = userName + ", " + (string) userFirstNames [itrack];
			
						bool sortGradesByDueDates=false;
						string qSortGradesByDueDates = (string) userHash ["SortGradesByDueDates"];
						if(qSortGradesByDueDates!=null && qSortGradesByDueDates.ToLower().Equals("yes")) sortGradesByDueDates=true;
						string listGradesFor = "ListGradesFor";
						// The SortGradesByDueDates session value picks the Default.aspx command
						// for the name link. User, course and syllabus IDs follow it, joined by
						// dots: user 12, course 34 and syllabus 56 give ListGradesFor12.34.56.
						if(sortGradesByDueDates)listGradesFor = "ListGradesDDS";

						fileHolder = "<a href=\"" +
						c.sMyIPAddress + "/Default.aspx?" + listGradesFor + 
							theUserID + "." + CourseID + "." + SyllabusID + "\"";

						if(mustOpenNewWindow)fileHolder = fileHolder + " target=\"_blank\"";
						fileHolder = fileHolder + ">" + ConvertHtmlHexCodesToChars(userName, false) + "</a>";
						CreateHtmlTableCell (fileHolder, false, responseBodyArrayList);

						// Number
						userName = (string) userNumbers [itrack];
						// An empty student number becomes a non-breaking space, so the cell still
						// has content.
						if(userName.CompareTo("")==0) userName = "&nbsp;";
						CreateHtmlTableCell (ConvertHtmlHexCodesToChars(userName, false),
							                    false, responseBodyArrayList);

						// Cell for checked or unchecked box
						// Let's see if this particular tracking entry exists in the Records table
						// for Student and Course.

					string key = theUserID + "." + CourseID + "." + SyllabusID + "." +
							eventID + "." + "-1";

					string showIcon = boxIcon;
					string altText = "UncheckedBoxIconAltText";
					// A null result and DBNull both leave the box unchecked. Any other Tracking
					// value, whatever its content, shows the checked icon.
					cmd = "select Tracking from Records where UserID = "+theUserID+
						" and CourseID = "+CourseID+" and SyllabusID = "+SyllabusID+" and EventID = "+eventID;
					testValue1 = SubmitSqlExecuteScalar(cmd, userHash);
					if(testValue1 != null && testValue1 != System.DBNull.Value)
					{
						showIcon = checkIcon;
						altText = "CheckedBoxIconAltText";
					}
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					fileHolder = "<img src=\"";
					// Icon paths that do not start with "http" are prefixed with the site
					// directory. Absolute URLs and a null icon are written without the prefix.
					if(showIcon!=null && !showIcon.StartsWith("http")) fileHolder = fileHolder + serfDir;
					fileHolder = fileHolder + showIcon + "\" width=18 height=19";
					fileHolder = AppendAltTextTag (fileHolder, altText, userHash);
					fileHolder = fileHolder + ">";
					AppendHtmlText("", c.NOCOLOR, userHash, fileHolder, false, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);

				} // end of if user is not deleted ortest user
				}
			// Closes this course's table, or its last split segment, before the next matching
			// course starts.
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlBreak(responseBodyArrayList);
			} // end of if this is a good Syllabus			
		} // end of loop to build class arraylists to display

		// This is reached after all matching courses. When none match, the page holds only this
		// link and the options.
		BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		fileHolder = "Go to the <a href=\"" +
			c.sMyIPAddress + "/Default.aspx?ClassGrades" + "\">Class Grades</a> report summary.";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, fileHolder, true, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
	} // end of inspectTracking


	/// <summary>
	/// After the access check, hands the raw EventID text, the session syllabus and the course to
	/// ItemAnalysis.performItemAnalysisModule. It then adds a gradebook return link and the options
	/// menu. EventID is not parsed here, so its handling is left to that module.
	/// </summary>
	public void inspectSurvey (Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int syllID = (int) userHash ["Syllabus"];
		int CourID = (int) userHash ["Course"];
		int UserType = (int) userHash ["Type"];
		int UserID = (int) userHash ["ID"];
		string fillColor2 = "";
		string pageText = "";

		fillColor2 = (string) userHash ["FillColor2"];

		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];
		string queryString = httpRequest["EventID"];

		// section to be sure user is permitted access - otherwise display error code and exit
				if(!isThisUserPermittedAccessToGradesInCourse (CourID, userHash, responseBodyArrayList))
				{ 
					AppendHtmlTotalFeedbackMessage("Access to Grades Denied",
						"You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.","","", userHash, responseBodyArrayList);
					return;
				} // end of if user does not have access section
		ItemAnalysis ic = new ItemAnalysis();
		ic.performItemAnalysisModule(queryString, syllID.ToString(), CourID.ToString(), userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				pageText = "<a href=\"" +
					c.sMyIPAddress + "/Default.aspx?ClassGrades" + "\">Return to the Gradebook</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, true, responseBodyArrayList);			
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlTransparentSpacer (9, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);



	} // end of inspectSurvey

	/// <summary>
	/// Shows the same item analysis as inspectSurvey. Then, for each roster entry with at least one
	/// try on the module, it adds a separate table of diagnoses taken from that user's most recent
	/// try.
	/// </summary>
	public void inspectDiagnostic (Hashtable userHash, ArrayList responseBodyArrayList)
	{
		int syllID = (int) userHash ["Syllabus"];
		int CourID = (int) userHash ["Course"];
		int UserType = (int) userHash ["Type"];
		int UserID = (int) userHash ["ID"];
		string cmd = "";
		string fillColor2 = "";
		string pageText = "";
		int iteration1;
		fillColor2 = (string) userHash ["FillColor2"];

		HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];
		string queryString = httpRequest["EventID"];
		int moduleEventID = -1;
		// TryParse overwrites moduleEventID with 0 when EventID is missing or not numeric. The raw
		// text is still what goes to the item analysis and to Exam.
		int.TryParse(queryString, out moduleEventID);

		// section to be sure user is permitted access - otherwise display error code and exit
				if(!isThisUserPermittedAccessToGradesInCourse (CourID, userHash, responseBodyArrayList))
				{ 
					AppendHtmlTotalFeedbackMessage("Access to Grades Denied",
						"You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.","","", userHash, responseBodyArrayList);
					return;
				} // end of if user does not have access section
		ItemAnalysis ic = new ItemAnalysis();
		ic.performItemAnalysisModule(queryString, syllID.ToString(), CourID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

		// diagnoses
		ArrayList mylistOfUserNames = new ArrayList();
		ArrayList userFirstNames = new ArrayList();
		ArrayList userIDs = new ArrayList();
		ArrayList statuses = new ArrayList();
		ArrayList listOfUserTypes = new ArrayList();
		ArrayList emails = new ArrayList();
		ArrayList userNumbers = new ArrayList();

		int RosterID = -1;
		// If the course has no Courses row, RosterID stays -1 and is passed to the roster helper
		// as it is.
		cmd = "select RosterID from Courses where CourseID = "+CourID;
		object testValue1 = SubmitSqlExecuteScalar(cmd, userHash);
		if(testValue1 != null)
		{
			RosterID = (int) testValue1;
		}

		Roster testRoster = new Roster();
		testRoster.fillUserInfoArrayListsForRoster (RosterID, mylistOfUserNames, userFirstNames,
		userIDs, statuses, listOfUserTypes, emails, userNumbers, responseBodyArrayList, userHash);

		pageText = "";
		cmd = "";
		string QUID = "";
		// Here the event's Heading column is read as a number. After trimming, it becomes QUseID,
		// which is handed to both Exam calls. Convert.ToInt32 throws FormatException on an empty
		// or non-numeric heading.
		cmd = "select Heading from Events where SyllabusID = "+syllID+" and EventID = "+moduleEventID;
		testValue1 = SubmitSqlExecuteScalar(cmd, userHash);
		if(testValue1 != null)
		{
			QUID = (string) testValue1;
			QUID = QUID.Trim();
		}
		int QUseID =  Convert.ToInt32(QUID);
		int userID = -1;
		Exam diagNose = new Exam();
		// Works in two passes. The first asks Exam for each user's most recent try and stores it
		// at the same index in retryNumbers. The second renders only users whose try is above 0.
		// Every roster entry is considered, with no type filter.
		if(userIDs.Count>0)
		{ 
			ArrayList retryNumbers = new ArrayList();
			for (iteration1=0; iteration1 < userIDs.Count; iteration1++) 
			{
				userID = (int) userIDs [iteration1];
				int maxTry = diagNose.getMostRecentTryOnModule(QUseID.ToString(), userID, CourID,
					syllID.ToString(), queryString, userHash, responseBodyArrayList);
				retryNumbers.Add(maxTry);
			} // end of loop to collect most recent tries

			string qCellPadding = (string) userHash ["ColCellPadding"];
			int cPaddY = 0;
			// ColCellPadding sets the cell padding of each diagnosis table. A missing or empty
			// value keeps 0, and non-numeric text throws FormatException.
			if(qCellPadding!=null && qCellPadding.CompareTo("")!=0)cPaddY=Convert.ToInt32(qCellPadding);
			for (iteration1=0; iteration1 < userIDs.Count; iteration1++) 
			{
				userID = (int) userIDs [iteration1];
				int maxTry = (int) retryNumbers [iteration1];
				if(maxTry>0)
				{
					BeginHtmlSizedTable(true, 1, 0, cPaddY, 0, "", fillColor2, "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
					pageText = "Diagnoses for "+ (string) userFirstNames [iteration1]+" "+(string)
						mylistOfUserNames[iteration1];
					AppendHtmlHeading(ConvertHtmlHexCodesToChars(pageText, false), true, true, 0, userHash, responseBodyArrayList);
					// The try from the first pass picks which attempt's diagnoses are shown.
					// EventID is converted again from the raw text, so a missing value becomes 0
					// here.
					diagNose.appendHtmlDiagnosesFromSelfAssessment (userID, QUseID, maxTry, 
						Convert.ToInt32(queryString), syllID, CourID, userHash, responseBodyArrayList);
					ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					ConcludeHtmlTable(responseBodyArrayList, true);
					AppendHtmlTransparentSpacer (9, userHash, responseBodyArrayList);
				}
			} // end of loop to display diagnoses for each user
		} // end of if there are userIDs

				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
				pageText = "<a href=\"" +
					c.sMyIPAddress + "/Default.aspx?ClassGrades" + "\">Return to the Gradebook</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, true, responseBodyArrayList);			
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlTransparentSpacer (9, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

	} // end of inspectDiagnostic

/// <summary>
/// Lists one student's non-empty comments for a course and syllabus, newest first, each in its own
/// table. A table shows time, user, e-mail, course, event, item and comment text, plus links to
/// hide the comment or to grade the event.
/// </summary>
public void viewStudentComments (Hashtable userHash, ArrayList responseBodyArrayList)
{
		int UserType = (int) userHash ["Type"];
		int UserID = (int) userHash ["ID"];
		string cmd = (string) userHash ["Command"];

		int divPosi = cmd.IndexOf(".");
		// The student ID starts at character index 19 of Command, and student, course and syllabus
		// IDs are joined by dots. For example, a prefix followed by 12.34.56 gives studentIndex
		// 12, courseIndex 34 and SyllIndex 56. TryParse turns a bad student part into 0, while
		// Convert.ToInt32 throws on the other two parts.
		string UserIDString = "" + cmd.Substring(19,(divPosi-19));
		int studentIndex = -1;
		int.TryParse(UserIDString, out studentIndex);
		int divPosi2 = cmd.IndexOf(".", (divPosi+1));
		string moduleUserIDString = "" + cmd.Substring((divPosi+1),(divPosi2-(divPosi+1)));
		int courseIndex = Convert.ToInt32(moduleUserIDString);

		string moduleEventIDString = "" + cmd.Substring(divPosi2+1);
		int SyllIndex = Convert.ToInt32(moduleEventIDString);

		int count = 0;
		string pageText = "";
		string fillColor2 = "";

		fillColor2 = (string) userHash ["FillColor2"];
			// The heading is appended before the access check, so a denied user still sees it
			// above the feedback message.
			AppendHtmlHeading("View Student Comments", true, false, 2, userHash, responseBodyArrayList);
			
		// section to be sure user is permitted access - otherwise display error code and exit
				if(!isThisUserPermittedAccessToGradesInCourse (courseIndex, userHash, responseBodyArrayList))
				{ 
					AppendHtmlTotalFeedbackMessage("Access to Grades Denied",
						"You are not authorized to review comments in this course.", "If you think you should be, consult your Serf system staff.","","", userHash, responseBodyArrayList);
					return;
				} // end of if user does not have access section

		// Only rows with ParameterID 27 and a non-empty UserComment are listed. DateTime holds a
		// numeric string, so sorting by its length and then by its text puts larger numbers first.
		// For example, "1000" comes before "999", the reverse of a plain text sort.
		string cmd1 = "select * from ItemResults where UserID = "
					+studentIndex+ " and SyllabusID = "+SyllIndex+" and CourseID = "+courseIndex
					+ " and UserComment <> ''  and ParameterID = 27  order by datalength(DateTime) DESC"
					+", DateTime DESC";
	
		SqlDataReader sqlReader = SubmitSqlExecuteReader(cmd1, true, userHash);
		if(sqlReader != null)
		{
			while(sqlReader.Read())
			{
				// count shows whether any comment was listed, which decides the notice at the end.
				count++;
				int ItemID = (int) sqlReader["ItemID"];
				int EventID = (int) sqlReader["EventID"];
				int UserIDfromitem = (int) sqlReader["UserID"];
				int ModuleID = (int) sqlReader["ModuleID"];
				int Section = (int) sqlReader["Section"];
				int PoolID = (int) sqlReader["PoolID"];
				int Position = (int) sqlReader["Position"];
				int Round = (int) sqlReader["Round"];
				int Retry = (int) sqlReader["Retry"];

			BeginHtmlSizedTable(true, 1, 0, 2, 0, "", "ffffff", "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

				string Answer = (string) sqlReader["DateTime"];
				if(Answer!=null)Answer = Answer.Trim();
				else Answer="";
				pageText = "Time:";	
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = SerfDateString(true, 
									userHash, 
									Convert.ToInt64(Answer), 
									false, true, true, false, false);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

				pageText = "User:";	
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				// Name and e-mail come from the UserID stored in each row. The query limits that
				// to studentIndex.
				pageText = GetFirstNameFromUserID(UserIDfromitem, userHash, responseBodyArrayList)+
							" "+GetLastNameFromUserID(UserIDfromitem, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				pageText = "E-mail:";	
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				string tempEmail = GetEmailFromUserID(UserIDfromitem, userHash, responseBodyArrayList);
				pageText = "<a href=\"mailto:"+ ConvertHtmlHexCodesToChars(tempEmail, false) +
							 "\">"+ConvertHtmlHexCodesToChars(tempEmail, false)+"</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				pageText = "Course:";	
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
		
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = GetCourseNameAndTitle(ConvertHtmlHexCodesToChars(courseIndex.ToString(), false), 
															userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
						ConvertHtmlHexCodesToChars (pageText, false), false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				 pageText = "Event:";	// EventID
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = GetHeadingOfSyllabusEvent(EventID.ToString(), userHash, responseBodyArrayList);
				int eventType = GetTypeOfSyllabusEvent(EventID.ToString(),userHash, responseBodyArrayList);
				// For event types 19, 20, 28 and 29, the heading is passed to GetModuleTitle and
				// its result is shown instead. Other types show the heading as it is. Either text
				// links to the syllabus editor at this event's position.
				if(eventType==19 || eventType==20 ||  eventType==28 || eventType==29)
				pageText = GetModuleTitle(pageText, userHash, responseBodyArrayList);
				pageText = "<a href=\"" +
				c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + 
				WhatSyllabusPositionIsThisEventID(SyllIndex, EventID, userHash, responseBodyArrayList) +
				"\">"+pageText+"</a>";
						

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
					ConvertHtmlHexCodesToChars(pageText, false), false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				pageText = "Item:";	
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = "<a href=\"" +
				c.sMyIPAddress + "/Default.aspx?";
				pageText = pageText + "InspectItem>";
				// The item link carries event, item and syllabus IDs joined by dots after
				// InspectItem>, for example InspectItem>7.3.56.
				pageText  =         pageText + EventID + "." + ItemID + "." + SyllIndex + 
							"\">"+GetItemTitle (ItemID.ToString(), userHash, responseBodyArrayList);
				pageText = pageText + "</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				pageText = "Comment:";	
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = (string) sqlReader["UserComment"];
				// A comment that starts with the 8-character ~~file~~ marker is replaced by the
				// result of GetSegmentsFromLongStringIntoString, applied to the text after the
				// marker.
				if(pageText.StartsWith("~~file~~")) {
					pageText = GetSegmentsFromLongStringIntoString(pageText.Substring(8), false,  userHash, responseBodyArrayList);
				}
				// Hex codes are decoded first and the result is then HTML-encoded, so a character
				// such as < in a comment appears as text rather than markup.
				pageText = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(pageText, false));
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
	
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				pageText = "Actions:";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				pageText = "<a href=\"" +
				c.sMyIPAddress + "/Default.aspx?" ;
				// The hide link carries ten dot-separated values from this row, in this order:
				// user, module, event, section, pool, position, syllabus, course, round and retry.
				pageText = pageText + "HideComment" + UserIDfromitem+ "." + ModuleID + "." + 
						EventID + "." + Section + "." + PoolID + "." + Position + "." + 
						SyllIndex + "." + courseIndex+ "." + Round + "." + Retry + "\">Hide This Comment</a> | ";
				pageText  = pageText + "<a href=\"" +
				c.sMyIPAddress + "/Default.aspx?" + "GradeEvent" + UserIDfromitem + "." + courseIndex+ "." + 
						SyllIndex + "." + EventID + "." + eventType + "~2\">Respond or Change the Grade</a>";
			

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
			AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
					
			} // end of while loop around successive rows
			sqlReader.Close();
			
		} // end of if record has been read


				BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
		// count stays 0 when no row matched or no reader was returned. In that case the
		// hidden-comments notice is shown above the links.
		if(count==0)
		{
				pageText = "All of the comments are hidden.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(15, userHash, responseBodyArrayList);
			
		}
				// Show All Comments passes course and syllabus joined by a dot, so course 34 and
				// syllabus 56 give ShowAllComments34.56.
				pageText = "<a href=\"" +
					c.sMyIPAddress + "/Default.aspx?ClassGrades" + "\">Return to the Gradebook</a>" +
					" | <a href=\"" + c.sMyIPAddress + "/Default.aspx?" + 
						"ShowAllComments" + courseIndex+ "." + SyllIndex + "\">Show All Comments</a>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, pageText, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlTransparentSpacer (9, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
	} // end of viewStudentComments
} // end of Records class
}
