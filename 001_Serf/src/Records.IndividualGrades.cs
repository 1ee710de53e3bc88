/*
 * Builds the HTML page that lists one student's grades in one course, appending every fragment to
 * responseBodyArrayList through helpers inherited from Utility. listIndividualGrades works out the
 * user, course and syllabus, checks grading access and roster membership, and then gathers the
 * syllabus assignments into parallel ArrayLists in which one index describes one assignment. For
 * each assignment, getDueDateOfAssignment returns a due date in milliseconds, with 0 meaning none.
 * That value drives both the optional due-date sort and the Due Date column. Each assignment is
 * then matched to the student's most recent record, and point totals are accumulated while one
 * table row per assignment is written. The page ends with a final letter grade, an optional points
 * summary and navigation options, and any failed check writes a message and returns early.
 */
using Constants = Serf.c;
using System;
using System.Web;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web.Caching;

namespace Serf
{
    public partial class Records : Utility
    {
        /// <summary>
        /// Renders the grade table for one student. bSortGradesByDueDate reorders rows by due date,
        /// with undated rows last. A non-null sRestarter replaces the request's UserID value as the
        /// source of the user, course and syllabus IDs.
        /// </summary>
        public void listIndividualGrades(bool bSortGradesByDueDate, string sRestarter, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Each of these keys must hold a boxed int, because a missing key unboxes null and the
            // cast throws.
            int iMyUserID = (int)userHash["ID"];
            int iMyEmployee = (int)userHash["Type"];
            int iMySyllabusID = (int)userHash["Syllabus"];
            int iMyCourseID = (int)userHash["Course"];
            int iRosterID = -1;
			string sCommand = null;

            // sIGradeSub is the grade string treated as an incomplete mark. It defaults to "I" and
            // is replaced only by a non-empty userHash["IGradeSub"]. Grades equal to it are left
            // out of the totals and force the final grade to "I".
            string sIGradeSub = "I";
			String sIGradeSubCookie = (string) userHash["IGradeSub"];
			if (sIGradeSubCookie != null && sIGradeSubCookie != "")
			{
				sIGradeSub = sIGradeSubCookie;
			}

            int iAssignmentEventID = -1;
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash["HttpRequest"];
            // HttpRequest's indexer looks the key up across the query string, form, cookies and
            // server variables, so UserID may arrive by any of these.
            string sCrystalID = request["UserID"];

            if (sRestarter != null)
            {
                sCrystalID = sRestarter;
            }

            int iUserID = -1;
            int iCourseID = -1;
            int iSyllabusID = -1;

            // Without a period the whole value is the user ID. Otherwise the first seven
            // characters are skipped and the rest is read as user.course.syllabus. For example,
            // seven leading characters followed by 42.10.3 yield user 42, course 10 and syllabus
            // 3. A non-numeric part makes Convert.ToInt32 throw.
            int indexer = sCrystalID.IndexOf(".");
            if (indexer == -1)
            {
                //  The UserID value has no identifiers
                iUserID = System.Convert.ToInt32(sCrystalID);
                // With no dotted identifiers, the course and syllabus fall back to the viewer's
                // own values from userHash.
                iCourseID = iMyCourseID;
                iSyllabusID = iMySyllabusID;
            }
            else
            {
                //  The UserID has the Course and Syllabus identifiers
                iUserID = System.Convert.ToInt32(sCrystalID.Substring(7, indexer - 7));

                int iNextPeriodIndex = indexer + 1;
                indexer = sCrystalID.IndexOf(".", iNextPeriodIndex);
                iCourseID = System.Convert.ToInt32(sCrystalID.Substring(iNextPeriodIndex, indexer - iNextPeriodIndex));

                iNextPeriodIndex = indexer + 1;
                iSyllabusID = System.Convert.ToInt32(sCrystalID.Substring(iNextPeriodIndex));
            }

            // The permission check uses the parsed course, not the viewer's course. On refusal a
            // feedback message is written and nothing else is added to the page.
            if (!isThisUserPermittedAccessToGradesInCourse(iCourseID, userHash, responseBodyArrayList))
            {
                String sHeading = "Access to Grades Denied";
                String sParagraph1 = "You are not authorized to submit grades in this course.";
                String sParagraph2 = "If you think you should be, consult your Serf system staff.";
                String sParagraph3 = "";
				String sParagraph4 = "";
                AppendHtmlTotalFeedbackMessage(sHeading, sParagraph1, sParagraph2, sParagraph3, sParagraph4, userHash, responseBodyArrayList);

                return;
            }

            bool bValidCall = false;

            // If the course has no row, iRosterID stays -1, and that value goes into the roster
            // query below as is.
            sCommand = "select RosterID from Courses where CourseID = " + iCourseID;

            object oRosterID = SubmitSqlExecuteScalar(sCommand, userHash);
            if (oRosterID != null)
            {
                iRosterID = (int)oRosterID;
            }

            //  Determine that we have a valid roster ID to work with OR
            //  that the user we are looking at is one of the registered users in this roster.

            sCommand = "select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iUserID;

            // oRosterID is reused to hold whatever the roster query returns. Only a non-null
            // result, meaning a roster row exists for this user, lets the listing continue.
            oRosterID = SubmitSqlExecuteScalar(sCommand, userHash);
            if (oRosterID != null)
            {
                bValidCall = true;
            }

            if (!bValidCall)
            {
                String sHeading = "Access to Grades Denied";
                String sParagraph1 = "The grades cannot be listed because the person whose";
                String sParagraph2 = "grades you are asking to see is not registered in your course.";
                String sParagraph3 = "";
                String sParagraph4 = "";
                AppendHtmlTotalFeedbackMessage(sHeading, sParagraph1, sParagraph2, sParagraph3, sParagraph4, userHash, responseBodyArrayList);

                return;
            }

            // The address is fetched here but is used only for the E-mail row further down, which
            // appears only when the address is non-empty.
            String sEmailAddress = GetEmailFromUserID(iUserID, userHash, responseBodyArrayList);

			// The syllabus stored on the course row overrides the syllabus parsed from the request
			// or taken from userHash. If several rows come back, the last one wins. With no reader
			// or no rows, the earlier value stands.
			sCommand = "select SyllabusID from Courses where CourseID = " + iCourseID;

			SqlDataReader sqldr = SubmitSqlExecuteReader(sCommand, true, userHash);

            if (sqldr != null)
            {
                while (sqldr.Read())
                {
                    iSyllabusID = (int)sqldr["SyllabusID"];
                }

                sqldr.Close();
            }

			// These five lists are filled in parallel by collectAssignmentsIntoArrayLists. Going
			// by their use below, they hold the event ID, a heading string, a second heading
			// string, the point value and the type of each assignment. A false return ends this
			// method with nothing more added here.
			ArrayList assignmentIDsArrayList = new ArrayList();
			ArrayList assignmentEventsArrayList = new ArrayList();
			ArrayList moduleEventsArrayList = new ArrayList();
			ArrayList typesArrayList = new ArrayList();
			ArrayList itemsArrayList = new ArrayList();

			if (!collectAssignmentsIntoArrayLists(iSyllabusID,
			    assignmentIDsArrayList, typesArrayList, assignmentEventsArrayList, moduleEventsArrayList, itemsArrayList,
				userHash, responseBodyArrayList))
			{
				return;
			}

			ArrayList assignmentDueDatesArrayList = new ArrayList();

			// The calendar defaults to userHash["Calendar"] and is replaced by the course's own
			// CalendarID when the Courses query yields a row. It is used only to compute due
			// dates.
			int iCalendarID = (int)userHash["Calendar"];
			int iCourseCalendarID = iCalendarID;

			sCommand = "select CalendarID from Courses where CourseID = " + iCourseID;
			sqldr = SubmitSqlExecuteReader(sCommand, true, userHash);

			if (sqldr != null)
			{
				while (sqldr.Read())
				{
					iCourseCalendarID = (int)sqldr["CalendarID"];
				}

				sqldr.Close();
			}

			// This loop produces exactly one due date per assignment, in the same order, so
			// assignmentDueDatesArrayList stays parallel to the other assignment lists.
			for (int i = 0; i < assignmentIDsArrayList.Count; i++)
			{
				//  EventID and number of the event inside the syllabus

				iAssignmentEventID = (int)assignmentIDsArrayList[i];
				// iEventNumber is this event's position in the syllabus event list. It stays 0
				// when the event is absent, and when the event appears more than once the last
				// match wins.
				int iEventNumber = 0;

				//  Get the eventDeadlineArrayList to access indexing.

				HttpContext appHttpContext = (HttpContext)userHash["HttpContext"];
				// Both lists are read from the application cache under keys built from the
				// syllabus ID. The deadline list is indexed by the same position as the event-ID
				// list, and it is passed on to getDueDateOfAssignment.
				ArrayList eventDeadlineArrayList = (ArrayList)appHttpContext.Cache["Syllabus" + iSyllabusID + "DeadlineArrayList"];
				ArrayList syllabusEventEventIDArrayList = (ArrayList)appHttpContext.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];

				for (int j = 0; j < syllabusEventEventIDArrayList.Count; j++)
				{
					int iEventIDChecker = (int)syllabusEventEventIDArrayList[j];
					if (iEventIDChecker == iAssignmentEventID)
					{
						iEventNumber = j;
					}
				}

				int iAssignmentType = (int)typesArrayList[i];
				string sAssignmentHeading = (string)assignmentEventsArrayList[i];

				// assignmentEventsArrayList[i] is passed as the heading. For type 19,
				// getDueDateOfAssignment parses that string as an integer module ID.
				long lDueDate = getDueDateOfAssignment(iUserID, iCourseID, iSyllabusID, iCourseCalendarID, iAssignmentEventID, iAssignmentType, sAssignmentHeading, iEventNumber, eventDeadlineArrayList, userHash, responseBodyArrayList);

				assignmentDueDatesArrayList.Add(lDueDate);
			}

			//  Get the additional arrays for grades formatting:  first and last names; id ticket; email

			ArrayList userFirstNamesArrayList = new ArrayList();
			ArrayList userLastNamesArrayList = new ArrayList();
			ArrayList userLasttimesArrayList = new ArrayList();
			ArrayList userMiddleNamesArrayList = new ArrayList();
			ArrayList userCh2ArrayList = new ArrayList();
			ArrayList userOrderedArrayList = new ArrayList();

			// Roster fills these lists for the single user. Only index 0 of the name and ticket
			// lists is read below, so each needs at least one entry.
			Roster myRoster = new Roster();
			myRoster.fillUserInfoArrayListsForIndividual(iUserID, userFirstNamesArrayList, userLastNamesArrayList,
			                                             userLasttimesArrayList, userMiddleNamesArrayList,
										                 userOrderedArrayList, userCh2ArrayList, responseBodyArrayList, userHash);

			//  Get the appropriate fill color

			String sRowFillColor = (string)userHash["FillColor2"];

			// These parallel record lists are filled by
			// fillRecordsArrayListsForStudentWithMostRecentRecord. The same index in each refers
			// to the same stored record.
			ArrayList recordUserIDsArrayList = new ArrayList();
			ArrayList recordCommentsArrayList = new ArrayList();
			ArrayList recordItemIDsArrayList = new ArrayList();
			ArrayList recordTypesArrayList = new ArrayList();
			ArrayList recordGradesArrayList = new ArrayList();
			ArrayList recordSubmitTimesArrayList = new ArrayList();
			ArrayList recordSyllabusItemIDsArrayList = new ArrayList();
			ArrayList recordResultsArrayList = new ArrayList();
			ArrayList recordUrlArrayList = new ArrayList();

			// The first frame holds a small identity table with Name, optional Ticket, optional
			// E-mail and Course rows, followed by exam-status and usage notes.
			AppendHtmlHeading("Individual Grades", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			String sLastName = (String)userLastNamesArrayList[0];
			String sFirstName = (String)userFirstNamesArrayList[0];
			String sMiddleName = (String)userMiddleNamesArrayList[0];
			String sCh2 = (String)userCh2ArrayList[0];

    		BeginHtmlSizedTable(true, 1, 0, 2, 0, "", "ffffff", "", responseBodyArrayList);

    		BeginHtmlTableRow(responseBodyArrayList);
        	BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Name:", false, responseBodyArrayList);
        	ConcludeHtmlTableCell(responseBodyArrayList);

        	BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			String sLine = ConvertHtmlHexCodesToChars(sLastName, false) + " " + ConvertHtmlHexCodesToChars(sFirstName, false);

			// A non-empty middle name is appended in quotes after " -- ". For example, "Smith Ann"
			// becomes Smith Ann -- "Annie".
			if (sMiddleName.CompareTo("") != 0)
			{
				sLine = sLine + " -- \"" + sMiddleName + "\"";
			}

			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
        	ConcludeHtmlTableCell(responseBodyArrayList);
    		ConcludeHtmlTableRow(responseBodyArrayList);

			// The Ticket row is skipped when sCh2 is empty or a single space.
			if (sCh2.CompareTo("") != 0 && sCh2.CompareTo(" ") != 0)
			{
				BeginHtmlTableRow(responseBodyArrayList);
    			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Ticket:", false, responseBodyArrayList);
    			ConcludeHtmlTableCell(responseBodyArrayList);
    			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

				sLine = ConvertHtmlHexCodesToChars(sCh2, false);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
    			ConcludeHtmlTableCell(responseBodyArrayList);
    			ConcludeHtmlTableRow(responseBodyArrayList);
			}

			if (sEmailAddress.CompareTo("") != 0)
			{
				BeginHtmlTableRow(responseBodyArrayList);
    			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "E-mail:", false, responseBodyArrayList);
    			ConcludeHtmlTableCell(responseBodyArrayList);
    			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				// The same converted address serves as both the mailto target and the visible link
				// text.
				sLine = "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(sEmailAddress, false) + "\">" +
						ConvertHtmlHexCodesToChars(sEmailAddress, false) + "</a>";

				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
    			ConcludeHtmlTableCell(responseBodyArrayList);
    			ConcludeHtmlTableRow(responseBodyArrayList);
			}

			BeginHtmlTableRow(responseBodyArrayList);
    		BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Course:", false, responseBodyArrayList);
    		ConcludeHtmlTableCell(responseBodyArrayList);
    		BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			String sCourseIDToSend = "" + iCourseID;

			// The course ID is turned into a string because GetCourseNameAndTitle takes it in that
			// form.
			sLine = GetCourseNameAndTitle(ConvertHtmlHexCodesToChars(sCourseIDToSend, false), userHash, responseBodyArrayList);

			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, false, responseBodyArrayList);
    		ConcludeHtmlTableCell(responseBodyArrayList);
    		ConcludeHtmlTableRow(responseBodyArrayList);

    		ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			// Any ModuleStatus row for this user counts as an exam in progress. Only the first row
			// is read, and it adds a notice plus a reset link carrying the user, course and
			// syllabus IDs.
			sCommand = "select * from ModuleStatus where UserID = " + iUserID;

			sqldr = SubmitSqlExecuteReader(sCommand, true, userHash);

			if (sqldr.Read())
			{
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "This student is currently taking an exam. " +
				    "If there is a problem, you can", true, responseBodyArrayList);
				sLine = "<a href=\"" + Constants.sMyIPAddress + "/Default.aspx?ResetExamForStudent" + iUserID + "." + iCourseID + "." + iSyllabusID + "\">" +
				          "stop this exam and reset it</a>.";
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			}

			if (sqldr != null)
			{
	    		sqldr.Close();
			}

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "To change a grade listed below, click it, " +
			               "and the grading form will appear.", true, responseBodyArrayList);
			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Ungraded submissions have a <i>Grade Me</i> " +
					   "trigger you can click to assign a grade.", true, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			// sWidth fixes the grades table at 735, and the six header cells below set 210, 125,
			// 70, 70, 125 and 125 as their widths.
			String sWidth = "735";

			//  Show the appropriate headings.

			BeginHtmlSizedTable(true, 1, 0, 2, 0, sWidth, sRowFillColor, "", responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);

    		BeginHtmlTableCellWithStyleClass("reversed", responseBodyArrayList, 2, 2, "210", null);
			// The Assignment header and the Due Date header each link back to Default.aspx with
			// the user, course and syllabus IDs separated by periods, under different request
			// names.
			sLine = "<a href=\"" + Constants.sMyIPAddress + "/Default.aspx?ListGradesFor" + iUserID + "." + iCourseID + "." + iSyllabusID + "\">" + "Assignment</a>";
			AppendHtmlReversedLabel(sLine, true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125", null);
			AppendHtmlReversedLabel("Grade", true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
			AppendHtmlReversedLabel("Weight", true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
			AppendHtmlReversedLabel("% of Final", true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "125", null);
			AppendHtmlReversedLabel("Submitted", true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

    		BeginHtmlTableCellWithStyleClass("reversed", responseBodyArrayList, 2, 2, "125", null);
			sLine = "<a href=\"" + Constants.sMyIPAddress + "/Default.aspx?ListGradesDDS" + iUserID  + "." + iCourseID + "." + iSyllabusID + "\">" +
					"Due Date</a>";
			AppendHtmlReversedLabel(sLine, true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);

			//  Get the data for the user in this class.

			int iCurrentIndex = -1;
			// fPointsSum totals earned points as floats, iSummedPoints totals the point values of
			// graded items, and iGradeByPoints totals grade value times point value. The last two
			// are handed to computeLetterGrade.
			float fPointsSum = 0;
			bool bHaveIndividualGrades = false;
			string sFirstRecordName = null;

			String sGrade = null;
			string sResults = null;
			string sLetterGrade = null;

			// Only a false result stops the listing here. In that case the open table is concluded
			// before the problem frame is written, and the method returns after the options.
			bHaveIndividualGrades = fillRecordsArrayListsForStudentWithMostRecentRecord(iUserID, iCourseID, iSyllabusID,
				recordItemIDsArrayList, recordSubmitTimesArrayList,
				recordGradesArrayList, recordCommentsArrayList,
				recordUrlArrayList, recordTypesArrayList, recordSyllabusItemIDsArrayList,
				recordResultsArrayList, recordUserIDsArrayList, responseBodyArrayList, userHash);

			if (!bHaveIndividualGrades)
			{
	    		ConcludeHtmlTable(responseBodyArrayList, true);

				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlHeading("Individual Grading Problem", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Could not fill records ArrayLists for the student named", true, responseBodyArrayList);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sFirstRecordName, true, responseBodyArrayList);
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "<br>Please report this problem to your Serf system staff.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			int iSyllabusItemID = 0;
			int iEventID = 0;
			int iGradeByPoints = 0;
			int iTotalPointValue = 0;
			int iSummedPoints = 0;

			int iPointsAvailable;
			int iPointValueOfGrade;

			bool bIncomplete = false;
			bool bIGradeHasBeenRead = false;

			// iTotalPointValue is the sum of the point values of all assignments, graded or not.
			// For example, items worth 10, 20 and 70 give 100. It is the denominator of the % of
			// Final column.
			for (int i = 0; i < assignmentIDsArrayList.Count; i++)
			{
				iPointsAvailable = (int)itemsArrayList[i];
				iTotalPointValue += iPointsAvailable;
			}

			// This is an insertion sort into six temporary parallel lists, keyed by due date. A
			// date of 0 is always appended to the end. Any other date goes before the first 0 or
			// before the first strictly later date, so equal dates keep their original order. For
			// example, dates 5, 0, 3, 7 end up as 3, 5, 7, 0.
			if (bSortGradesByDueDate)
			{
				//  Determine all submission due dates and LONG event IDs, available in the two ArrayLists

				//  Recreate EventIDs and Webs

				ArrayList sortingEventIDsArrayList = new ArrayList();
				ArrayList sortingWebsArrayList = new ArrayList();
				ArrayList sortingEventsArrayList = new ArrayList();
				ArrayList sortingItemsArrayList = new ArrayList();
				ArrayList sortingTypesArrayList = new ArrayList();
				ArrayList sortingDueDatesArrayList = new ArrayList();

				// The first assignment seeds the sorted lists directly, so this branch needs at
				// least one assignment.
				long lDueDate = (long)assignmentDueDatesArrayList[0];

				int iNewEventID = (int)assignmentIDsArrayList[0];
				string sNewWeb = (string)assignmentEventsArrayList[0];
				string sNewEvent = (string)moduleEventsArrayList[0];
				int iNewPoints = (int)itemsArrayList[0];
				int iNewType = (int)typesArrayList[0];

				sortingDueDatesArrayList.Add(lDueDate);
				sortingEventIDsArrayList.Add(iNewEventID);
				sortingWebsArrayList.Add(sNewWeb);
				sortingEventsArrayList.Add(sNewEvent);
				sortingItemsArrayList.Add(iNewPoints);
				sortingTypesArrayList.Add(iNewType);

				bool bNotSortedYet = false;
				long lDueDateChecker;
				int iCheckerIndex;

				for (int j = 1; j < assignmentIDsArrayList.Count; j++)
				{
					bNotSortedYet = false;
					iCheckerIndex = 0;

					lDueDate = (long)assignmentDueDatesArrayList[j];
					iNewEventID = (int)assignmentIDsArrayList[j];
					sNewWeb = (string)assignmentEventsArrayList[j];
					sNewEvent = (string)moduleEventsArrayList[j];
					iNewPoints = (int)itemsArrayList[j];
					iNewType = (int)typesArrayList[j];

					// The search loop runs until bNotSortedYet becomes true, which happens once
					// the current entry has been placed. iCheckerIndex walks the sorted lists from
					// the front.
					while (!bNotSortedYet)
					{
						lDueDateChecker = (long)sortingDueDatesArrayList[iCheckerIndex];

						if (lDueDate == 0)
						{
							//  This will always be sorted to the end because it has no due date

							sortingDueDatesArrayList.Add(lDueDate);

							sortingEventIDsArrayList.Add(iNewEventID);
							sortingWebsArrayList.Add(sNewWeb);
							sortingEventsArrayList.Add(sNewEvent);
							sortingItemsArrayList.Add(iNewPoints);
							sortingTypesArrayList.Add(iNewType);
							bNotSortedYet = true;
						}
						else
						{
							// Reaching a 0 date means every dated entry before it is earlier or
							// equal, so the new dated entry is inserted ahead of the undated tail.
							if (lDueDateChecker == 0)
							{
								sortingDueDatesArrayList.Insert(iCheckerIndex, lDueDate);

								sortingEventIDsArrayList.Insert(iCheckerIndex, iNewEventID);
								sortingWebsArrayList.Insert(iCheckerIndex, sNewWeb);
								sortingEventsArrayList.Insert(iCheckerIndex, sNewEvent);
								sortingItemsArrayList.Insert(iCheckerIndex, iNewPoints);
								sortingTypesArrayList.Insert(iCheckerIndex, iNewType);
								bNotSortedYet = true;
							}
							else
							{
								if (lDueDate < lDueDateChecker)
								{
									//  We found a spot for it

									sortingDueDatesArrayList.Insert(iCheckerIndex, lDueDate);

									sortingEventIDsArrayList.Insert(iCheckerIndex, iNewEventID);
									sortingWebsArrayList.Insert(iCheckerIndex, sNewWeb);
									sortingEventsArrayList.Insert(iCheckerIndex, sNewEvent);
									sortingItemsArrayList.Insert(iCheckerIndex, iNewPoints);
									sortingTypesArrayList.Insert(iCheckerIndex, iNewType);
									bNotSortedYet = true;
								}
                                else
								{
									//  We have reached the end of the sortingDueDatesArrayList
									
									if (iCheckerIndex >= sortingDueDatesArrayList.Count - 1)
									{
										sortingDueDatesArrayList.Add(lDueDate);

										sortingEventIDsArrayList.Add(iNewEventID);
										sortingWebsArrayList.Add(sNewWeb);
										sortingEventsArrayList.Add(sNewEvent);
										sortingItemsArrayList.Add(iNewPoints);
										sortingTypesArrayList.Add(iNewType);
										bNotSortedYet = true;
									}
									else
									{
										iCheckerIndex++;
									}
								}
							}
						}
					}
				}

				//  Resurrect the sorted loop

				for (int k = 0; k < assignmentIDsArrayList.Count; k++)
				{
					// The sorted order is copied back into the original lists, index by index. The
					// rendering loop below therefore reads the sorted order without knowing a sort
					// happened, and all six lists stay aligned.
					int iSortedID = (int)sortingEventIDsArrayList[k];
					String sSortedWeb = (String)sortingWebsArrayList[k];
					String sSortedEvent = (String)sortingEventsArrayList[k];
					int iSortedPoints = (int)sortingItemsArrayList[k];
					int iSortedTypes = (int)sortingTypesArrayList[k];
					long lSortedDueDate = (long)sortingDueDatesArrayList[k];

					assignmentIDsArrayList[k] = iSortedID;
					assignmentEventsArrayList[k] = sSortedWeb;
					moduleEventsArrayList[k] = sSortedEvent;
					itemsArrayList[k] = iSortedPoints;
					typesArrayList[k] = iSortedTypes;
					assignmentDueDatesArrayList[k] = lSortedDueDate;
				}

				// The temporary lists are emptied once their contents have been copied back.
				sortingEventIDsArrayList.Clear();
				sortingWebsArrayList.Clear();
				sortingEventsArrayList.Clear();
				sortingItemsArrayList.Clear();
				sortingTypesArrayList.Clear();
				sortingDueDatesArrayList.Clear();
			}

			//  Proceed with the loops

			for (int i = 0; i < assignmentIDsArrayList.Count; i++)
			{
				// Each iteration writes one table row for one assignment, in either the syllabus
				// order or the due-date order.
				iEventID = (int)assignmentIDsArrayList[i];
				int iAssignmentType = (int)typesArrayList[i];
				iPointsAvailable = (int)itemsArrayList[i];

				//  Start each row with the assignment title

				bool bFound = false;

				int iRecordIndex = -1;

				// This is a linear search for the first record whose item ID equals this event ID.
				// When none matches, iSyllabusItemID and iCurrentIndex are reset to -1, so a match
				// from the previous assignment cannot carry over into this row.
				while (!bFound)
				{
					iRecordIndex++;
					if (iRecordIndex >= recordItemIDsArrayList.Count)
					{
						iSyllabusItemID = -1;
						iCurrentIndex = -1;

						bFound = true;
					}
					else
					{
				    	int iCheckerID = (int)recordItemIDsArrayList[iRecordIndex];
						if (iCheckerID == iEventID)
						{
							iSyllabusItemID = iCheckerID;
							iCurrentIndex = iRecordIndex;
							bFound = true;
						}
					}
				}

				sResults = "";
				String sSubmitTime = "&nbsp;";

				if (iCurrentIndex != -1)
				{
					// The submit time is shown only when a record was found. Otherwise the cell
					// keeps a non-breaking space.
					long lSubmitTime = (long)recordSubmitTimesArrayList[iCurrentIndex];
    				JavaDate jtDate = new JavaDate(lSubmitTime);
					sSubmitTime = SerfDateString(true, userHash, jtDate.getTime(), true, false, false, false, false);
				}

				if (iSyllabusItemID == iEventID)
				{
					sGrade = (string)recordGradesArrayList[iCurrentIndex];

					if (sGrade == null)
					{
						sGrade = "";
					}

					sResults = (string)recordResultsArrayList[iCurrentIndex];

					// Empty grades and grades equal to sIGradeSub add nothing to any total. Every
					// other grade adds this item's point value to iSummedPoints.
					if (sGrade.CompareTo("") != 0 && sGrade.CompareTo(sIGradeSub) != 0)
					{
						iSummedPoints += iPointsAvailable;
						// A grade starting with "pt" is a raw point score. For example, "pt18"
						// adds 18 to fPointsSum and 1800 to iGradeByPoints, which is 18 times 100.
						if (sGrade.StartsWith("pt"))
						{
							iPointValueOfGrade = System.Convert.ToInt32(sGrade.Substring(2));
							fPointsSum += iPointValueOfGrade;
							iGradeByPoints += iPointValueOfGrade * 100;
						}
						else
						{
							// Any other grade is converted to a value by computePointsForGrade.
							// The value -1 means the grade could not be handled: the table is
							// closed, an error frame is written, and the method returns without a
							// final grade.
							iPointValueOfGrade = computePointsForGrade(sGrade, userHash);

							if (iPointValueOfGrade != -1)
							{
								// For example, a grade worth 85 on a 20-point item adds 1700 to
								// iGradeByPoints and 20 × 0.85 = 17 to fPointsSum. The numeric and
								// non-numeric branches compute the same product with the operands
								// in a different order.
								iGradeByPoints += iPointValueOfGrade * iPointsAvailable;
								if (IsStringAllNumeric(sGrade, userHash, responseBodyArrayList))
								{
									float fTemp1 = iPointsAvailable;
									float fTemp1b = iPointValueOfGrade;
									float fTemp2 = (float) (fTemp1 * (fTemp1b / 100.00));
									fPointsSum += fTemp2;
								}
								else
								{
									float fTemp1 = iPointValueOfGrade;
									float fTemp1b = iPointsAvailable;
									float fTemp2 = (float) (fTemp1b * (fTemp1 / 100.00));
									fPointsSum += fTemp2;
								}
							}
							else
							{
								ConcludeHtmlTable(responseBodyArrayList, true);

								AppendHtmlHeading("Grading Error", true, false, 2, userHash, responseBodyArrayList);
								BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
								AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Grading routine could not handle the grade:", true, responseBodyArrayList);
								AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sGrade, true, responseBodyArrayList);
								AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf system staff.", true, responseBodyArrayList);
								ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

								AppendHtmlBreak(responseBodyArrayList);

								AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar, responseBodyArrayList);

								return;
							}
						}
					}

					// An empty grade becomes a non-breaking space, and that marks the item as
					// ungraded below.
					if (sGrade.CompareTo("") == 0)
					{
						sGrade = "&nbsp;";
					}
				}
				else
				{
					sGrade = "&nbsp;";
				}


				// Any ungraded item makes the whole listing incomplete. The placeholder text
				// depends on the assignment type. Types not named here keep the non-breaking
				// space, and that also keeps them from becoming a grading link.
				if (sGrade.CompareTo("&nbsp;") == 0)
				{
					bIncomplete = true;
					if (iAssignmentType == 5 || iAssignmentType == 22 ||
					    iAssignmentType == Constants.ITEM_EMBEDDED_ASSIGNMENT || iAssignmentType == 9)
					{
		    			// For these types, stored results mean something was submitted but not
		    			// graded, which shows the Grade Me trigger. No results shows "...".
		    			if (sResults != null && sResults.CompareTo("") != 0)
						{
							sGrade = "Grade Me";
						}
						else
						{
							sGrade = "...";
						}
					}
					else if (iAssignmentType == 8)
					{
						sGrade = "__";
					}
					else if (iAssignmentType == 19 || iAssignmentType == 20)
					{
						sGrade = "---";
					}
					else if (iAssignmentType == 23 || iAssignmentType == 31 ||
					         iAssignmentType == Constants.ITEM_AJAX_GRADED_LAUNCH ||
					         (iAssignmentType >= 13 && iAssignmentType <= 18))
					{
						sGrade = "--";
					}
					else if (iAssignmentType == 28 || iAssignmentType == 29)
					{
						sGrade = "---";
					}
				}

				// Seeing the incomplete mark forces the final grade to "I", and it also adds an
				// Average cell to the totals row.
				if (sGrade.CompareTo(sIGradeSub) == 0)
				{
					bIGradeHasBeenRead = true;
				}

				//  Cut off the "pt" and add a percent sign,
				//  if appropriate.

				if (sGrade.StartsWith("pt"))
				{
					sGrade = sGrade.Substring(2);
				}
				else if (IsStringAllNumeric(sGrade, userHash, responseBodyArrayList))
				{
					sGrade = sGrade + "%";
				}

				if (sGrade.CompareTo("&nbsp;") != 0)
				{
					// Every grade or placeholder except the non-breaking space becomes a
					// GradeEvent link. The link carries user, course, syllabus, event and type
					// separated by periods, followed by "~2".
					sLine = "<a href=\"" + Constants.sMyIPAddress + "/Default.aspx?GradeEvent" + iUserID +
				    		"." + iCourseID + "." + iSyllabusID + "." + iEventID + "." + iAssignmentType +
							"~2\">" + sGrade + "</a>";

					sGrade = sLine;
				}

    			BeginHtmlTableRow(responseBodyArrayList);
				// The title defaults to the assignment's heading string. The switch below replaces
				// it with an item title, looked up from the second heading, or with a module
				// title, depending on the type.
				sFirstRecordName = (string)assignmentEventsArrayList[i];

				string sAssignmentHeading = (string)moduleEventsArrayList[i];
                iAssignmentType = (int) typesArrayList[i];
                switch (iAssignmentType)
                {
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 23:
                    case 31:
                        sFirstRecordName = GetItemTitle(sAssignmentHeading, userHash, responseBodyArrayList);
                        break;
					case 19:
					case 20:
                    case 28:
                    case 29:
						sFirstRecordName = GetModuleTitle(sFirstRecordName, userHash, responseBodyArrayList);
						break;

                }

				//  This code will mark the string as HTML, so the reversing must be done before it

				sFirstRecordName = StripHtml(sFirstRecordName);
				// The event link uses the syllabus position returned for this event minus one,
				// followed by a #bookmark anchor.
				sLine = "<a href=\"" + Constants.sMyIPAddress + "/Default.aspx?Event" +
				        (WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList) - 1) + "#bookmark\">" +
						sFirstRecordName + "</a>";

				CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sLine, false), true, responseBodyArrayList);

				CreateHtmlTableCell(sGrade, true, responseBodyArrayList);
				CreateHtmlTableCell("" + iPointsAvailable, true, responseBodyArrayList);

				// The weight share is this item's points over the total. For example, 20 of 100
				// gives 20 before rounding by RoundFloatToNearestDecimal. The share stays "0" when
				// either value is zero.
				String sPercent = "0";
				if (iPointsAvailable > 0 && iTotalPointValue > 0)
				{
					float fP1 = iPointsAvailable;
					float fTPV = iTotalPointValue;
					float fResult = (fP1 / fTPV) * 100;
					String sResult = RoundFloatToNearestDecimal(fResult);

					sPercent = sResult;
				}

				CreateHtmlTableCell(sPercent, true, responseBodyArrayList);
                
				CreateHtmlTableCell(sSubmitTime, true, responseBodyArrayList);

				long lDueDate = (long)assignmentDueDatesArrayList[i];
				String sDueDate = "";

				// Only a positive due date is formatted. A 0 due date, meaning none, leaves the
				// cell empty.
				if (lDueDate > 0)
				{
					//  considered short date

					sDueDate = SerfDateString(true, userHash, lDueDate, false, false, false, false, false);
    			}
    			CreateHtmlTableCell(sDueDate, true, responseBodyArrayList);

    			ConcludeHtmlTableRow(responseBodyArrayList);
			}

			//  Compute the letter grade based on the % dident

			if (bIncomplete || bIGradeHasBeenRead)
			{
				// The "I" here is hard-coded and does not depend on sIGradeSub. computeLetterGrade
				// is used only when every item has a grade other than the incomplete mark.
				sLetterGrade = "I";
			}
			else
			{
				sLetterGrade = computeLetterGrade(iSummedPoints, iGradeByPoints, userHash);
			}

			//  Write total lines

    		BeginHtmlTableRow(responseBodyArrayList);
			// The totals row keeps the six-column layout. The final grade sits under Grade, and
			// the Average, when present, sits under Submitted.
			CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);

    		BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			sLine = "Final Grade: " + sLetterGrade;
			AppendHtmlReversedLabel(sLine, true, -1, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
			CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);

			if (bIGradeHasBeenRead)
			{
				// When the incomplete mark was read, the average is still computed from the totals
				// of the graded items, so the reader sees what the grades so far amount to.
				String sIIsAverage = computeLetterGrade(iSummedPoints, iGradeByPoints, userHash);
				sLine = "Average: " + sIIsAverage;
    			BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
				AppendHtmlReversedLabel(sLine, true, -1, userHash, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
			}
			else
			{
				CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);
			}

			CreateHtmlTableCell("&nbsp;", true, responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);

			// The record and assignment lists are emptied once every row has been written.
			recordUserIDsArrayList.Clear();
			recordItemIDsArrayList.Clear();
			recordGradesArrayList.Clear();
			recordCommentsArrayList.Clear();
			recordUrlArrayList.Clear();
			recordTypesArrayList.Clear();
			recordSyllabusItemIDsArrayList.Clear();
			recordSubmitTimesArrayList.Clear();
			recordResultsArrayList.Clear();

			assignmentIDsArrayList.Clear();
			assignmentEventsArrayList.Clear();
			moduleEventsArrayList.Clear();
			typesArrayList.Clear();
			itemsArrayList.Clear();
			assignmentDueDatesArrayList.Clear();
    		ConcludeHtmlTable(responseBodyArrayList, true);

			AppendHtmlBreak(responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			//  Suppress this information in the case of graded by grade

			bool bGradeByPoints = false;
			// The points summary appears only when userHash["GradeByPoints"] equals "yes",
			// ignoring case. Any other value, or none, hides it.
			string sGradeByPoints = (String)userHash["GradeByPoints"];
			if (sGradeByPoints != null && sGradeByPoints.ToLower().Equals("yes"))
			{
				bGradeByPoints = true;
			}

			if (bGradeByPoints)
			{
				// The maximum is the total point value of all assignments. The earned figure is
				// fPointsSum, rounded by RoundFloatToNearestDecimal.
				sLine = "The highest number of points that can be earned is " + iTotalPointValue + ".";
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
				sLine = "The number earned so far is " + RoundFloatToNearestDecimal(fPointsSum) + ".<p>";
				AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			}

			// The Class Grades link carries only the user ID, after a "~".
			sLine = "Go to the <a href=\"" + Constants.sMyIPAddress + "/Default.aspx?ClassGrades~" + iUserID + "\">Class Grades</a> report summary.";
			AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			AppendHtmlBreak(responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Returns a due date in milliseconds, or 0 when no rule yields one. An explicit final date
		/// from the module window takes precedence. Otherwise, a positive deadline in days counts
		/// forward from the scheduled date. For type 19 with no window date, the module's delay
		/// days then decide the result.
		/// </summary>
		public long getDueDateOfAssignment(int intUserID, int intCourseID, int intSyllabusID, int intCalendarID,
			int iAssignmentEventID, int iAssignmentType, string sAssignmentHeading, int iEventNumber,
            ArrayList eventDeadlineArrayList, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Syllabus syl = new Syllabus();
			int iTimeZoneHoursToShift = 0;
			int iTimeZoneMinutesToShift = 0;
			int iTimeZone = (int)userHash["TimeZone"];

			TimeZone serfTimeZone = new TimeZone(iTimeZone);

			// This is one day in milliseconds: 24 × 3,600,000 = 86,400,000.
			long i24Hours = 24 * 3600000;
			long lDueDate = 0;

			// iEventNumber must be a valid index into the cached deadline list, or the lookup
			// throws.
			int iDeadlineInDays = (int)eventDeadlineArrayList[iEventNumber];

			//  Start with a window prepopulated with default values.

			ArrayList alWindow = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(iAssignmentEventID,
			intUserID, intCourseID, intSyllabusID, userHash, responseBodyArrayList);

			// Both lDateEventIsScheduled and lFinalDate use -1 for an unknown date, and every
			// branch below checks for that value before using either one.
			long lDateEventIsScheduled = syl.getDateEventIsScheduled(iAssignmentEventID, intSyllabusID, intCalendarID, userHash, responseBodyArrayList);
			long lFinalDate = (long)alWindow[1];

			if (iDeadlineInDays > 0 || lFinalDate != -1)
			{
				if (lFinalDate != -1)
				{
					lDueDate = lFinalDate;
				}
				else if (lDateEventIsScheduled != -1)
				{
					//  We're safe; this event was based on a deadline, so the date can be returned.

					long lTemp1 = lDateEventIsScheduled;
					// The time-zone shift is applied only when the user's time-zone value is
					// nonzero, and only to the deadline-days path.
					if (iTimeZone != 0)
					{
						iTimeZoneHoursToShift = serfTimeZone.getHourValueShifter();
						iTimeZoneMinutesToShift = serfTimeZone.getMinuteValueShifter();
					}

					if (iTimeZoneHoursToShift != 0)
					{
						lTemp1 += (iTimeZoneHoursToShift * 3600000);
					}

					if (iTimeZoneMinutesToShift != 0)
					{
						lTemp1 += (iTimeZoneMinutesToShift * 60000);
					}

					JavaDate uInitialDate = new JavaDate(lTemp1);

					int iInitialYearForDueDateChecker = uInitialDate.getYear();
					int iInitialMonthForDueDateChecker = uInitialDate.getMonth();
					int iInitialDayForDueDateChecker = uInitialDate.getDate();

					// The due date is the shifted scheduled time plus deadline-plus-one days,
					// minus one minute. For example, with 2 deadline days, a scheduled time of
					// 00:00 gives 23:59 two days later. The calendar parts read into the checker
					// variables are not used afterwards.
					long lIntermediateDate = lTemp1 + ((iDeadlineInDays + 1) * 86400000L) - (1000 * 60);
					JavaDate uFinalDate = new JavaDate(lIntermediateDate);

					int iFinalYearForDueDateChecker = uFinalDate.getYear();
					int iFinalMonthForDueDateChecker = uFinalDate.getMonth();
					int iFinalDayForDueDateChecker = uFinalDate.getDate();

					lDueDate = uFinalDate.getTime();
				}
			}

			bool bIsModule = false;
			if (iAssignmentType == 19)
			{
				bIsModule = true;
			}

			// For modules without an explicit final date, any due date computed above is
			// recomputed from module timing without a time-zone shift. sAssignmentHeading must
			// hold a numeric module ID, or Convert.ToInt32 throws.
			if (bIsModule && lFinalDate == -1)
			{
				int iModuleID = System.Convert.ToInt32(sAssignmentHeading);

				int iDelayDays = GetDelayDaysOfModule(iModuleID, userHash, responseBodyArrayList);

				//  AheadDays are taken into account only in summary grade tables,
				//  not here.  They are omitted from consideration.

				int iAheadDays = GetAheadDaysOfModule(iModuleID, userHash, responseBodyArrayList);

				int iStartTime = GetStartTimeOfModule(iModuleID, userHash, responseBodyArrayList);
				int iStopTime = GetStopTimeOfModule(iModuleID, userHash, responseBodyArrayList);

				long lTemp = lDateEventIsScheduled;

				//  Consider start date and time.  Suppress this here.

				if (lDateEventIsScheduled != -1 && iAheadDays == -1)
				{
					// Each of the three start-time cases sets the due date to the scheduled date.
					// The stop-time checks below then overwrite it when the delay days are -1 or
					// greater.
					lTemp = lDateEventIsScheduled;
					lDueDate = lTemp;
				}
				else if (lDateEventIsScheduled != -1 && iAheadDays > 0)
				{
					lTemp = lDateEventIsScheduled;
					lDueDate = lTemp;
				}
				else if (lDateEventIsScheduled != -1 && iAheadDays == 0)
				{
					lTemp = lDateEventIsScheduled;
					lDueDate = lTemp;
				}

				//  Consider stop date and time.

				if (lDateEventIsScheduled != -1 && iDelayDays == -1)
				{
					// With no delay setting (-1), the due date is the scheduled time plus one day
					// minus one minute.
					lTemp = lDateEventIsScheduled + i24Hours - (60 * 1000);
					lDueDate = lTemp;
				}
				else if (lDateEventIsScheduled != -1 && iDelayDays > 0)
				{
					// For example, 2 delay days give the scheduled time plus 3 × 86,400,000 minus
					// 60,000 milliseconds.
					lTemp = lDateEventIsScheduled + (i24Hours * (iDelayDays + 1)) - (60 * 1000);
					lDueDate = lTemp;
				}
				else if (lDateEventIsScheduled != -1 && iDelayDays == 0)
				{
					// Zero delay days yield 0, which the caller treats as no due date: the item
					// sorts last and its Due Date cell is left blank.
					lTemp = 0;
					lDueDate = lTemp;
				}
			}

			// The result is lDueDate, left at 0 when no branch assigned it. When the scheduled
			// date is -1 and no final date exists, the module branches leave the earlier value in
			// place.
			return lDueDate;
		}
    }
}
