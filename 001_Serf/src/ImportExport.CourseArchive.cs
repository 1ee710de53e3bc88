/*
 * Builds a grade archive for every student in one course and returns it as a single response body,
 * in one of three layouts chosen by sObjectToArchive: "GradesOnly" (an HTML summary table),
 * "VerboseGrades" (an HTML detail view per assignment) or "TabDelimited" (tab-separated data
 * lines). After a permission check, it reads the course roster from the database and keeps the
 * members whose UserType is 5. For each of them it walks the syllabus events, matches each event
 * to that student's most recent record, and totals possible and earned points. From those totals
 * it derives a final letter grade, plus a running average when any event is blank or incomplete.
 * Output is gathered in a local list and copied into responseBodyArrayList, wrapped in a pre
 * block, only after every student succeeds; any failure returns false with a message written
 * straight to responseBodyArrayList.
 */
using System;
using System.Web;
using System.Net.Mail;
using System.Web.SessionState;
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Serf
{
    /* ImportExport extends Utility */
    public partial class ImportExport : Utility
    {
        /* sendArchiveForCourse: called to create archive of a course */
        public bool sendArchiveForCourse(int intCourseID, int intSyllabusID, int intCalendarID, string sObjectToArchive, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            /* Initialize */
            HttpContext context = (HttpContext)userHash["HttpContext"];
            // Reused as a scratch holder for each line of header text below, not only for dates.
            string sCurrentDateString = "";
            string sqlString = "";
            // Students renders the VerboseGrades detail blocks, and Records supplies the
            // permission check, the assignment and record lists, and the grade arithmetic; one
            // instance of each is shared by every student in the loop.
            Students studentsObject = new Students();
            Records recordsObject = new Records();

            /* make sure user has authorization */
            if (recordsObject.isThisUserPermittedAccessToGradesInCourse(intCourseID, userHash, responseBodyArrayList) == false)
            {
                // Denial writes its message straight into responseBodyArrayList and stops before
                // any database read or output list is built.
                AppendHtmlTotalFeedbackMessage("Permission to Archive Records Denied", "You are not authorized to access grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
                // The caller sees false with only the denial message in the response body.
                return false;
            }

            /* get course full name */
            String sFullCourseName = GetFullNameOfCourse(intCourseID, userHash, responseBodyArrayList);

            /* Get Today's Date */
            JavaDate todaysJavaDateObject = new JavaDate();
            // Today's date is formatted once and used only in the archive heading; per-record
            // dates are formatted separately inside the event loop.
            String sTodaysDateString = SerfDateString(true, userHash, todaysJavaDateObject.getTime(), true, false, false, false, false);

            /* figure out string for "I" grade */
            string sCharForICode = "I";
            // A non-empty IGradeSub value in userHash replaces "I" as the grade text that marks an
            // incomplete item; records carrying that text are kept out of the point totals and set
            // the incomplete flag.
            string sIGradeSub = (string)userHash["IGradeSub"];
            if ((sIGradeSub != null) && (sIGradeSub != ""))
	            {
                sCharForICode = sIGradeSub;
            }

            /* start responseBody ArrayList: html start */
            ArrayList bodyText = new ArrayList();
            // The heading, date and save-instructions frame are produced only for the two HTML
            // layouts, so a TabDelimited archive begins directly with data lines.
            if ((sObjectToArchive.Equals("GradesOnly")) || (sObjectToArchive.Equals("VerboseGrades")))
            	{
                /* show header info */
                AppendHtmlHeading("Course Archive", true, false, 2, userHash, bodyText);
                // The course name is passed through ConvertHtmlHexCodesToChars before it is used
                // as a heading.
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(sFullCourseName, false), true, true, 0, userHash, bodyText);
                /* append 5 pixel spacer */
                AppendHtmlTransparentSpacer(5, userHash, bodyText);

                /* append today's date */
                sCurrentDateString = "Created " + sTodaysDateString;
                // "Created" plus today's date becomes a level-1 heading under the course name.
                AppendHtmlHeading(sCurrentDateString, true, false, 1, userHash, bodyText);

                /* begin generic field frame */
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, bodyText);
                /* append saving message */
                sCurrentDateString = "This is an archived file that you should save locally on your computer";
                // Each AppendHtmlText call adds one line of the notice to bodyText, so each
                // sentence is split across two calls.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCurrentDateString, true, bodyText);
                sCurrentDateString = "so you can refer to it as needed in future years.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCurrentDateString, true, bodyText);
                /* append break */
                AppendHtmlBreak(bodyText);
                /* append saving instructions */
                sCurrentDateString = "To save this as a local file, pull down your Browser's File menu";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCurrentDateString, true, bodyText);
                sCurrentDateString = "and choose the Save As option.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCurrentDateString, true, bodyText);
                /* conclude generic field frame */
                ConcludeHtmlGenericFieldFrame(true, bodyText);
                /* append 7 pixel spacer */
                AppendHtmlTransparentSpacer(7, userHash, bodyText);
            }

            /* Get RosterID for Course */
            int intRosterID = -1;
            // If no course row is found, the scalar is null and intRosterID stays -1, and the
            // roster query below then looks up roster -1.
            sqlString = "select RosterID from Courses where CourseID = " + intCourseID;
            // SubmitSqlExecuteScalar yields a single value as an object; the cast below expects
            // RosterID to come back as an int.
            Object sqlResult = SubmitSqlExecuteScalar(sqlString, userHash);
            if (sqlResult != null)
            {
                intRosterID = (int)sqlResult;
            }
            /* get student userID's from roster sorted by LastName */
            ArrayList studentIDArrayList = new ArrayList();
            int intUserIDToAdd = 0;
            // Ordering by LastName and then FirstName fixes the order in which students appear in
            // the archive, and the per-user filter below keeps that order.
            sqlString = "select UserID from Users where UserID IN (select UserID from Rosters where RosterID = " + intRosterID + ") order by LastName, FirstName";
            // A null reader is treated like an empty result and leaves studentIDArrayList empty.
            SqlDataReader myReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (myReader != null)
            {
                while (myReader.Read())
                {
                    /* put UserID into list of student UserIDS */
                    intUserIDToAdd = (int)myReader["UserID"];
                    // UserIDs are boxed ints in the ArrayList and are unboxed with an int cast
                    // wherever they are read.
                    studentIDArrayList.Add(intUserIDToAdd);
                }
                // Each reader is closed before the next query is issued.
                myReader.Close();
            }

            /* get all user ID's to pass to routine */
            ArrayList archiveArrayList = new ArrayList();
            // archiveArrayList ends up holding the roster UserIDs that pass the UserType 5 test,
            // in roster order.
            int intUserIDInList = 0;
            int intLoop = 0;
            intLoop = 0;
            for (intLoop = 0; intLoop < studentIDArrayList.Count; intLoop++)
            {
                /* get UserID from list of student UserIDs */
                intUserIDToAdd = (int)studentIDArrayList[intLoop];

                /* keep only users of the student type */
                sqlString = "select UserID from Users where UserID = " + intUserIDToAdd + " and UserType = 5";
                // One query is run per roster member: a matching user returns a row and is added,
                // a non-matching one returns none and is dropped. A roster of 30 users issues 30
                // queries here.
                myReader = SubmitSqlExecuteReader(sqlString, true, userHash);
                if (myReader != null)
                {
                    while (myReader.Read())
                    {
                        /* put UserID into list */
                        intUserIDInList = (int)myReader["UserID"];
                        archiveArrayList.Add(intUserIDInList);
                    }
                    myReader.Close();
                }

            } /* end of for loop */


            intLoop = 0;
            // Main loop, one block of output per kept student. Any failure inside returns false at
            // once, and everything already gathered in bodyText is abandoned.
            for (intLoop = 0; intLoop < archiveArrayList.Count; intLoop++)
            {
                // In the HTML layouts, students after the first are separated by a horizontal
                // rule; TabDelimited separates students with an extra line ending added further
                // down.
                if (intLoop > 0)
                {
                    /* append HTML break */
                    if ((sObjectToArchive.Equals("GradesOnly")) || (sObjectToArchive.Equals("VerboseGrades")))
                    	{
                        AppendHtmlHorizontalRule(bodyText);
                    }
                }

                /* get UserID from list */
                intUserIDToAdd = (int)archiveArrayList[intLoop];

                /* get all asst titles */
                ArrayList eventIDArrayList = new ArrayList();
                // The syllabus event lists are rebuilt for each student. They are parallel lists
                // indexed by event position, and eventHeadingsArrayList is read later as the
                // points possible for each event.
                ArrayList assignmentTitlesArrayList = new ArrayList();
                ArrayList assignmentDescriptionsArrayList = new ArrayList();
                ArrayList eventTypesArrayList = new ArrayList();
                ArrayList eventHeadingsArrayList = new ArrayList();
                // A failure here returns false without writing any message of its own.
                if (recordsObject.collectAssignmentsIntoArrayLists(intSyllabusID, eventIDArrayList, eventTypesArrayList, assignmentTitlesArrayList, assignmentDescriptionsArrayList, eventHeadingsArrayList, userHash, responseBodyArrayList) == false)
                    return false;

                /* fill arrayLists for student list */
                ArrayList userNamesArrayList = new ArrayList();
                ArrayList userNicknamesArrayList = new ArrayList();
                ArrayList userSortConstantsArrayList = new ArrayList();
                ArrayList userIdentifierHashesArrayList = new ArrayList();
                ArrayList dominantRolesArrayList = new ArrayList();
                ArrayList emailAddressArrayList = new ArrayList();
                Roster recordsBinObject = new Roster();
                // Fills the parallel lists for this single user; only index 0 of each is read
                // below.
                recordsBinObject.fillUserInfoArrayListsForIndividual(intUserIDToAdd, userNamesArrayList, userNicknamesArrayList, userSortConstantsArrayList, userIdentifierHashesArrayList, dominantRolesArrayList, emailAddressArrayList, responseBodyArrayList, userHash);
                /* assign names, ticket to local strings */
                String sFirstName = (string)userNicknamesArrayList[0];
                // The local strings are taken from the lists exactly as shown: sFirstName from the
                // nicknames list, sLastName from the names list, sNickname from the identifier
                // list and sTicketName from the email list. Every name printed below follows these
                // pairings.
                String sLastName = (string)userNamesArrayList[0];
                String sNickname = (string)userIdentifierHashesArrayList[0];
                string sTicketName = (string)emailAddressArrayList[0];

                /* show name */
                string sOutputValue;
                // Table border, spacing and padding come from userHash as strings. A missing or
                // empty value means 0, and a non-numeric value makes Convert.ToInt32 throw. These
                // values are used only by the VerboseGrades layout.
                string sColBorder = (string)userHash["ColBorder"];
                int intColBorder = 0;
                if ((sColBorder != null) && (sColBorder.CompareTo("") != 0))
                {
                    intColBorder = Convert.ToInt32(sColBorder);
                }

                string sColCellSpacing = (string)userHash["ColCellSpacing"];
                int intColCellSpacing = 0;
                if ((sColCellSpacing != null) && (sColCellSpacing.CompareTo("") != 0))
                {
                    intColCellSpacing = Convert.ToInt32(sColCellSpacing);
                }

                string sColCellPadding = (string)userHash["ColCellPadding"];
                int intColCellPadding = 0;
                if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
                {
                    intColCellPadding = Convert.ToInt32(sColCellPadding);
                }

                // Col1BG and Col2BG are passed to the table helpers as background colours; Col2BG
                // also colours the GradesOnly grades table.
                string sCourseColorTheme = (string)userHash["Col1BG"];
                string sCourseColorThemeTopic = (string)userHash["Col2BG"];

                // Parallel lists for this student's records, all indexed by the same record
                // position. The lookup below finds a position by event ID and reads the time,
                // grade and retry values at that same position.
                ArrayList recordsArrayListForSyllabusIDEventIDArrayList = new ArrayList();
                ArrayList recordsArrayListForTimeModifiedArrayList = new ArrayList();
                ArrayList recordsArrayListForGradeArrayList = new ArrayList();
                ArrayList recordsArrayListForOtherTextArrayList = new ArrayList();
                ArrayList recordsArrayListForAccessArrayList = new ArrayList();
                ArrayList recordsArrayListForRetryArrayList = new ArrayList();
                ArrayList recordsArrayListForSubmissionArrayList = new ArrayList();
                ArrayList recordsArrayListForFeedbackSubmitNewAllowedArrayList = new ArrayList();
                ArrayList recordsArrayListForFeedback = new ArrayList();

                /* build heading from first and last name */
                sOutputValue = sFirstName + " " + sLastName + "'";
                // The possessive is built from the names, decoded and then HTML encoded. A last
                // name ending in "s" in any case gets only the apostrophe ("First Lasts' Grades");
                // any other last name gets "'s" ("First Last's Grades").
                sOutputValue = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sOutputValue, false));
                if (sLastName.ToLower().EndsWith("s"))
                {
                    sOutputValue += " ";
                }
                else
                {
                    sOutputValue += "s ";
                }
                sOutputValue += "Grades";

                // The identity frame (name, optional ticket, optional e-mail, course) is shown in
                // both HTML layouts.
                if ((sObjectToArchive.Equals("GradesOnly")) || (sObjectToArchive.Equals("VerboseGrades")))
                {
                    /* show student name, ticket and outline */
                    AppendHtmlHeading(sOutputValue, true, false, 2, userHash, bodyText);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, bodyText);
                    // A white table inside the frame; each row below is a label cell followed by a
                    // value cell.
                    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", "ffffff", "", bodyText);

                    /* show Name */
                    BeginHtmlTableRow(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 3, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Name:", false, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 1, "", null);
                    // First and last names are decoded and encoded separately. The nickname value
                    // is appended in quotes only when it is non-empty, and it is encoded but not
                    // decoded.
                    sOutputValue = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFirstName, false)) + " " + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sLastName, false));
                    if (sNickname.CompareTo("") != 0)
                    {
                        sOutputValue = sOutputValue + " -- \"" + HttpUtility.HtmlEncode(sNickname) + "\"";
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputValue, false, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    ConcludeHtmlTableRow(bodyText);

                    /* show Ticket */
                    if ((sTicketName.CompareTo("") != 0) && (sTicketName.CompareTo(" ") != 0))
	            	    {
                        // The ticket row is skipped when sTicketName is empty or a single space.
                        BeginHtmlTableRow(bodyText);
                        BeginHtmlTableCell(bodyText, 2, 3, "", null);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket:", false, bodyText);
                        ConcludeHtmlTableCell(bodyText);
                        BeginHtmlTableCell(bodyText, 2, 1, "", null);
                        sOutputValue = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTicketName, false));
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputValue, false, bodyText);
                        ConcludeHtmlTableCell(bodyText);
                        ConcludeHtmlTableRow(bodyText);
                    }

                    /* fetch email address */
                    String sUserUserEmail = GetEmailAddressForUser(intUserIDToAdd, userHash, bodyText);

                    /* show Email */
                    if (sUserUserEmail.CompareTo("") != 0)
                    {
                        // The e-mail row appears only when GetEmailAddressForUser returns a
                        // non-empty string; that lookup is given bodyText as its output list.
                        BeginHtmlTableRow(bodyText);
                        BeginHtmlTableCell(bodyText, 2, 3, "", null);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "E-mail:", false, bodyText);
                        ConcludeHtmlTableCell(bodyText);
                        BeginHtmlTableCell(bodyText, 2, 1, "", null);
                        // The address is attribute-encoded inside the mailto href and HTML-encoded
                        // as the link text, so each copy is escaped for where it appears.
                        sOutputValue = "<a href=\"mailto:" + HttpUtility.HtmlAttributeEncode(ConvertHtmlHexCodesToChars(sUserUserEmail, false)) + "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserUserEmail, false)) + "</a>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputValue, false, bodyText);
                        ConcludeHtmlTableCell(bodyText);
                        ConcludeHtmlTableRow(bodyText);
	            	}

                    /* show course */
                    BeginHtmlTableRow(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 3, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course:", false, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 1, "", null);
                    string sCourseIDString = "" + intCourseID;
                    // The course ID is turned into a string and looked up for its name and title;
                    // this row is always shown.
                    sOutputValue = GetCourseNameAndTitle(ConvertHtmlHexCodesToChars(sCourseIDString, false), userHash, bodyText);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputValue, false, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    ConcludeHtmlTableRow(bodyText);

                    // Closes the identity table and then the frame, in reverse of the order in
                    // which they were opened.
                    ConcludeHtmlTable(bodyText, true);
                    ConcludeHtmlGenericFieldFrame(true, bodyText);

                    /* append break */
                    AppendHtmlBreak(bodyText);
                }

                // GradesOnly opens a three-column table (Assignment 300, Grade 100, Date 200) that
                // stays open through the event loop and is closed after the final-grade row.
                if (sObjectToArchive.Equals("GradesOnly"))
                {
                    /* show title, grade, date */
                    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sCourseColorThemeTopic, "", bodyText);
                    BeginHtmlTableRow(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 2, "300", null);
                    AppendHtmlReversedLabel("Assignment", true, -1, userHash, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 2, "100", null);
                    AppendHtmlReversedLabel("Grade", true, -1, userHash, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    BeginHtmlTableCell(bodyText, 2, 2, "200", null);
                    AppendHtmlReversedLabel("Date", true, -1, userHash, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    ConcludeHtmlTableRow(bodyText);
                }
                /* fetch the Syllabus. */
                ArrayList alItemTypes = null;
                // These four cached lists are indexed by syllabus position, not by the event order
                // used elsewhere; intMyPosition below converts between the two.
                ArrayList alItemTracking = null;
                ArrayList alItemWeights = null;
                ArrayList alItemDeadlines = null;
                Syllabus syllabusBinObject = new Syllabus();
                // Only the EventIDArrayList key is checked. When it is absent the syllabus is
                // loaded into the cache, and the four keys below are then read from it.
                if (context.Cache["Syllabus" + intSyllabusID + "EventEventIDArrayList"] == null)
                    {
                    syllabusBinObject.loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);
                    }
                alItemTypes = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "EventTypeArrayList"];
                alItemTracking = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "TrackingArrayList"];
                alItemWeights = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "WeightArrayList"];
                alItemDeadlines = (ArrayList)context.Cache["Syllabus" + intSyllabusID + "DeadlineArrayList"];

                /* fetch the Student's records for this Syllabus. */
                int intMaxRecordForStudentEventID = -1;
                // Index and event ID of the matched record for the current event; both are reset
                // to -1 whenever no record matches.
                int intMaxRecordForStudentRecordIndex = -1;
                bool bRetfr;
                bRetfr = false;
                String sClassUserName = null;
                String sStudentGrade = null;
                String sOutputText = null;
                // Fills the record lists with this student's most recent record per event;
                // bodyText is passed as the output list for anything the call writes.
                bRetfr = recordsObject.fillRecordsArrayListsForStudentWithMostRecentRecord(intUserIDToAdd, intCourseID, intSyllabusID, recordsArrayListForSyllabusIDEventIDArrayList, recordsArrayListForTimeModifiedArrayList, recordsArrayListForGradeArrayList, recordsArrayListForOtherTextArrayList, recordsArrayListForAccessArrayList, recordsArrayListForRetryArrayList, recordsArrayListForSubmissionArrayList, recordsArrayListForFeedbackSubmitNewAllowedArrayList, recordsArrayListForFeedback, bodyText, userHash);
                if (!bRetfr)
                {
                    // On failure the error goes to responseBodyArrayList rather than bodyText, so
                    // it is what the caller receives, while bodyText and the output for earlier
                    // students are dropped.
                    if ((sObjectToArchive.Equals("GradesOnly")))
                        {
                        ConcludeHtmlTable(responseBodyArrayList, true);
                        }
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlHeading("Individual Grading Problem",true,false,2,userHash,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "Could not fill records ArrayLists for the student named",true,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sClassUserName,true,responseBodyArrayList);
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, "<br>Please report this problem to your Serf system staff.", true,responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    /* append break */
                    AppendHtmlBreak(responseBodyArrayList);
                    return false;
                }

                /* iterate through whole syllabus */
                int intFetchAssignmentType = 0;
                // Per-student totals: intPointsPossibleTotal sums the item values of counted
                // grades and intEarnedPointsTotal sums the earned products. Both start at 0 for
                // every student because they are declared inside the student loop.
                int intLoopThroughEventIDs = 0;
                int intPointsPossibleForItem = 0;
                int intPointsPossibleTotal = 0;
                int intEarnedPointsTotal = 0;
                String sItemTitle = "";
                String sTitleField = "";
                int intStudentEventIndex = 0;
                intPointsPossibleTotal = 0;
                intEarnedPointsTotal = 0;
                int intPointsInGrade = 0;
                String sActualLetterGrade = null;
                String sRunningAverage = null;
                int intRetryForItem = 0;
                // Set when any event has no grade or has the incomplete grade; this turns the
                // final grade into "I" and adds a running average.
                bool bFoundAnIGrade = false;
                bFoundAnIGrade = false;
                // Walks the events in the order collectAssignmentsIntoArrayLists returned them;
                // each index reads the same position in the ID, type, title, description and
                // heading lists.
                for (intLoopThroughEventIDs = 0; intLoopThroughEventIDs < eventIDArrayList.Count; intLoopThroughEventIDs++)
                {
                    /* get a eventID */
                    int intFetchEventID = (int)eventIDArrayList[intLoopThroughEventIDs];
                    intFetchAssignmentType = (int)eventTypesArrayList[intLoopThroughEventIDs];
                    bool bFoundTheIndex = false;
                    intStudentEventIndex = -1;
                    while (!bFoundTheIndex)
                    {
                        // Linear search of the record list for the first record with this event
                        // ID. Example: records for events [7, 3, 9] and event 3 give index 1,
                        // while event 5 runs past the end and sets both markers to -1.
                        intStudentEventIndex++;
                        int intFetchEventIDInStudentArray;
                        if (intStudentEventIndex >= recordsArrayListForSyllabusIDEventIDArrayList.Count)
                        {
                            intMaxRecordForStudentEventID = -1;
                            intMaxRecordForStudentRecordIndex = -1;
                            bFoundTheIndex = true;
                        }
                        else
                        {
                            intFetchEventIDInStudentArray = (int)recordsArrayListForSyllabusIDEventIDArrayList[intStudentEventIndex];
                            if (intFetchEventIDInStudentArray == intFetchEventID)
                            {
                                intMaxRecordForStudentEventID = intFetchEventIDInStudentArray;
                                intMaxRecordForStudentRecordIndex = intStudentEventIndex;
                                bFoundTheIndex = true;
                            }
                        }
                    }

                    // An event without a record shows a non-breaking space as its date; otherwise
                    // the record's time-modified value is formatted the same way as today's date.
                    string sDateString = "&nbsp;";
                    if (intMaxRecordForStudentRecordIndex != -1)
                    {
                        long lFetchTimeModifiedField = (long)recordsArrayListForTimeModifiedArrayList[intMaxRecordForStudentRecordIndex];
                        JavaDate tempJavaDateObject = new JavaDate(lFetchTimeModifiedField);
                        sDateString = SerfDateString(true, userHash, tempJavaDateObject.getTime(), true, false, false, false, false);
                    }

                    /* show grade for this assignment if there was one */
                    if (intMaxRecordForStudentEventID == intFetchEventID)
                    {
                        // The grade, the points possible (from eventHeadingsArrayList at the event
                        // position) and the retry count are read at the matched record index.
                        sStudentGrade = (String)recordsArrayListForGradeArrayList[intMaxRecordForStudentRecordIndex];
                        intPointsPossibleForItem = (int)eventHeadingsArrayList[intLoopThroughEventIDs];
                        intRetryForItem = (int)recordsArrayListForRetryArrayList[intMaxRecordForStudentRecordIndex];
                        // Only non-empty grades that differ from the incomplete code count toward
                        // the totals, and the item's points possible are added before its earned
                        // points are worked out.
                        if ((sStudentGrade.CompareTo("") != 0) && (sStudentGrade.CompareTo(sCharForICode) != 0))
                        {
                            intPointsPossibleTotal = intPointsPossibleTotal + intPointsPossibleForItem;
                            /* figure out point value */
                            if (sStudentGrade.StartsWith("pt"))
                            {
                                // A "pt" grade holds a raw point count after the prefix,
                                // multiplied by 100 before it is added. Example: "pt42" adds 4200
                                // to the earned total, while the possible total gains the item's
                                // value. A non-numeric tail makes Convert.ToInt32 throw.
                                intPointsInGrade = Convert.ToInt32(sStudentGrade.Substring(2));
                                intEarnedPointsTotal = intEarnedPointsTotal + intPointsInGrade * 100;
                            }
                            else
                            {
                                // Other grades are converted by computePointsForGrade. A result p
                                // adds p times the item's points possible, so p = 90 on a 10-point
                                // item adds 900; a result of -1 means the grade could not be
                                // handled.
                                intPointsInGrade = recordsObject.computePointsForGrade(sStudentGrade, userHash);
                                if (intPointsInGrade != -1)
                                {
                                    intEarnedPointsTotal = intEarnedPointsTotal + intPointsInGrade * intPointsPossibleForItem;
                                }
                                else
                                {
                                    // As with the records failure, the message goes to
                                    // responseBodyArrayList and the method returns false,
                                    // abandoning all archive output.
                                    if ((sObjectToArchive.Equals("GradesOnly")))
                                    {
                                        ConcludeHtmlTable(responseBodyArrayList, true);
                                    }
                                    AppendHtmlHeading("Grading Error", true, false, 2, userHash, responseBodyArrayList);
                                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Grading routine could not handle the grade:", true, responseBodyArrayList);
                                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sStudentGrade, true, responseBodyArrayList);
                                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf system staff.", true, responseBodyArrayList);
                                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                                    /* append break */
                                    AppendHtmlBreak(responseBodyArrayList);
                                    return false;
                                }
                            }
                        }
                        // An empty grade is shown as a non-breaking space, while the incomplete
                        // code is shown as its own text.
                        if (sStudentGrade.CompareTo("") == 0)
                        {
                            sStudentGrade = "&nbsp;";
                        }
                    }
                    else
                    {
                        // An event with no matching record also gets a non-breaking space.
                        sStudentGrade = "&nbsp;";
                    }

                    // A blank cell or the incomplete code marks the student as incomplete; a
                    // single such event is enough.
                    if ((sStudentGrade.CompareTo("&nbsp;") == 0) || (sStudentGrade.CompareTo(sCharForICode) == 0))
                    {
                        bFoundAnIGrade = true;
                    }

                    /* fetch item title */
                    sItemTitle = (string)assignmentTitlesArrayList[intLoopThroughEventIDs];
                    // sClassUserName starts as the stored assignment title and may be replaced by
                    // type below.
                    sClassUserName = sItemTitle;
                    string sItemDescription = (string)assignmentDescriptionsArrayList[intLoopThroughEventIDs];
                    // sTitleField feeds GetItemTitle below. The syllabus position computed next is
                    // reduced by one so it can index the zero-based cached weight, tracking, type
                    // and deadline lists.
                    sTitleField = sItemDescription;

                    /* compute the syllabus position */
                    int intMyPosition = WhatSyllabusPositionIsThisEventID(intSyllabusID, intFetchEventID, userHash, responseBodyArrayList) - 1;

                    /* show assignment based on assignment type */
                    intFetchAssignmentType = (int)eventTypesArrayList[intLoopThroughEventIDs];
                    // For event types 23, 31, 32 and 33, types 13 through 18, and the
                    // database-viewer and search-form constants, the shown title is derived from
                    // the description. For types 19, 20, 28 and 29 it is derived from the stored
                    // title through GetModuleTitle. Any other type keeps the stored title.
                    if ((intFetchAssignmentType == 23) || (intFetchAssignmentType == 31) || (intFetchAssignmentType == 32) || (intFetchAssignmentType == 33) || (intFetchAssignmentType == c.ITEM_DATABASE_VIEWER) || (intFetchAssignmentType == c.ITEM_SEARCH_FORM) || ((intFetchAssignmentType >= 13) && (intFetchAssignmentType <= 18)))
                    {
                        /* title comes from the item's text */
                        sClassUserName = GetItemTitle(sTitleField, userHash, bodyText);
                    }
                    else if ((intFetchAssignmentType == 19) || (intFetchAssignmentType == 20) || (intFetchAssignmentType == 28) || (intFetchAssignmentType == 29))
                    {
                        /* title comes from the module */
                        sClassUserName = GetModuleTitle(sClassUserName, userHash, bodyText);
                    }

                    // GradesOnly adds one three-cell row per event: the decoded title, the grade
                    // text and the date text.
                    if ((sObjectToArchive.Equals("GradesOnly")))
                    {
                        BeginHtmlTableRow(bodyText);
                        CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sClassUserName, false), true, bodyText);
                        CreateHtmlTableCell(sStudentGrade, true, bodyText);
                        CreateHtmlTableCell(sDateString, true, bodyText);
                        ConcludeHtmlTableRow(bodyText);
                    }
                    else if (sObjectToArchive.Equals("TabDelimited"))
                    {
                        string sLineToAdd = "";
                        // The weight comes from the cached list at the syllabus position, and a
                        // stored -1 is written as 0.
                        int intItemWeight = (int)alItemWeights[intMyPosition];
                        if (intItemWeight == -1)
                        {
                            intItemWeight = 0;
                        }

                        // Each line has seven tab-separated fields: ticket, date or "(no date)",
                        // "Last, First", grade or a single space, weight, event type number and
                        // title. Tabs inside values are converted to spaces so they do not add
                        // columns.
                        sLineToAdd = sLineToAdd + HttpUtility.HtmlEncode(ConvertTabsToSpaces(ConvertHtmlHexCodesToChars(sTicketName, false), 1, userHash, bodyText));
                        sLineToAdd = sLineToAdd + "\t";
                        if (sDateString.Equals("&nbsp;"))
                        {
                            sLineToAdd = sLineToAdd + "(no date)";
                        }
                        else
                        {
                            sLineToAdd = sLineToAdd + ConvertTabsToSpaces(sDateString, 1, userHash, bodyText);
                        }
                        sLineToAdd = sLineToAdd + "\t";
                        String sLastNameFirstName = ConvertHtmlHexCodesToChars(sLastName, false) + ", " + ConvertHtmlHexCodesToChars(sFirstName, false);
                        sLineToAdd = sLineToAdd + HttpUtility.HtmlEncode(ConvertTabsToSpaces(sLastNameFirstName, 1, userHash, bodyText));
                        sLineToAdd = sLineToAdd + "\t";
                        if (sStudentGrade.Equals("&nbsp;"))
                        {
                            sLineToAdd = sLineToAdd + " ";
                        }
                        else
                        {
                            sLineToAdd = sLineToAdd + ConvertTabsToSpaces(sStudentGrade, 1, userHash, bodyText);
                        }
                        sLineToAdd = sLineToAdd + "\t";
                        sLineToAdd = sLineToAdd + ConvertTabsToSpaces(intItemWeight.ToString(), 1, userHash, bodyText);
                        sLineToAdd = sLineToAdd + "\t";
                        sLineToAdd = sLineToAdd + ConvertTabsToSpaces(intFetchAssignmentType.ToString(), 1, userHash, bodyText);
                        sLineToAdd = sLineToAdd + "\t";
                        sLineToAdd = sLineToAdd + ConvertTabsToSpaces(ConvertHtmlHexCodesToChars(sClassUserName, false), 1, userHash, bodyText);
                        // Each line ends with a carriage return only, with no line feed.
                        sLineToAdd = sLineToAdd + "\r";
                        bodyText.Add(sLineToAdd);
                    }
                    else if (sObjectToArchive.Equals("VerboseGrades"))
                    {
                        /* show title heading */
                        studentsObject.displayInspectAssignmentTitleHeading(sItemDescription, sItemTitle, intFetchAssignmentType, intColBorder, intColCellSpacing, intColCellPadding, userHash, bodyText);

                        // In VerboseGrades each event gets its own 610-wide table built from the
                        // border, spacing and padding values in userHash.
                        BeginHtmlSizedTable(true, intColBorder, intColCellSpacing, intColCellPadding, 0, "610", "", "", bodyText);

                        /* show description of assignment */
                        studentsObject.displayInspectAssignmentDescriptionOfAssignment(sItemDescription, intFetchAssignmentType, intRetryForItem, intFetchEventID, intSyllabusID, intCourseID, intUserIDToAdd, 5, intColBorder, intColCellSpacing, intColCellPadding, sCourseColorTheme, sCourseColorThemeTopic, userHash, bodyText);

                        /* show assignments grade table box */
                        if (intMaxRecordForStudentRecordIndex != -1)
                        {
                            // The submission box is shown only when the student has a record for
                            // this event.
                            studentsObject.displayInspectAssignmentsStudentSubmission(recordsArrayListForFeedbackSubmitNewAllowedArrayList, recordsArrayListForAccessArrayList, intMaxRecordForStudentRecordIndex, intFetchAssignmentType, sItemDescription, intColBorder, intColCellSpacing, intColCellPadding, sCourseColorTheme, sCourseColorThemeTopic, userHash, bodyText);

                        }

                        /* show record stats */
                        BeginHtmlTableRow(bodyText);
                        // The last row of the event table holds a "Records" label cell at 20%
                        // width in Col1BG, then a Col2BG cell with the date, grade, retry,
                        // tracking, weight and deadline cells for the record index, which is -1
                        // when no record exists.
                        BeginHtmlTableCell(bodyText, 2, 3, "\"20%\"", (string)sCourseColorTheme);
                        AppendHtmlText("", c.COL1TEXTCOLOR, userHash, "Records", false, bodyText);
                        ConcludeHtmlTableCell(bodyText);

                        BeginHtmlTableCell(bodyText, 0, 0, null, (string)sCourseColorThemeTopic);
                        /* begin student records results */
                        studentsObject.displayDateGradeRetryTrackingWeightDeadlineCells(intUserIDToAdd, intMyPosition, intMaxRecordForStudentRecordIndex, intFetchEventID, intFetchAssignmentType, sItemTitle, intSyllabusID, intCalendarID, intCourseID, c.sMyIPAddress, recordsArrayListForTimeModifiedArrayList, recordsArrayListForGradeArrayList, recordsArrayListForSubmissionArrayList, alItemTracking, alItemWeights, alItemTypes, alItemDeadlines, null, userHash, bodyText);

                        // Closes the cell, row and event table opened above, then adds a break
                        // before the next event.
                        ConcludeHtmlTableCell(bodyText);
                        ConcludeHtmlTableRow(bodyText);
                        ConcludeHtmlTable(bodyText, true);
                        AppendHtmlBreak(bodyText);
                    }
                }

                /* compute grade after all records done */
                if (bFoundAnIGrade)
                {
                    // The final grade is the literal "I" whenever the incomplete flag is set,
                    // whatever IGradeSub holds; otherwise computeLetterGrade maps the two totals
                    // to a letter.
                    sActualLetterGrade = "I";
                }
                else
                {
                    sActualLetterGrade = recordsObject.computeLetterGrade(intPointsPossibleTotal, intEarnedPointsTotal, userHash);
                }

                // sOutputText is reused for the running-average text further down.
                sOutputText = "Final Grade: " + sActualLetterGrade;

                if ((sObjectToArchive.Equals("GradesOnly")))
                    {
                    // The GradesOnly final row starts with an empty title cell and puts the final
                    // grade in the Grade column; the row stays open for the third cell added
                    // below.
                    BeginHtmlTableRow(bodyText);
                    CreateHtmlTableCell("&nbsp;", true, bodyText);
                    BeginHtmlTableCell(bodyText, 2, 2, "", null);
                    AppendHtmlReversedLabel(sOutputText, true, -1, userHash, bodyText);
                    ConcludeHtmlTableCell(bodyText);
                    }
                else if (sObjectToArchive.Equals("VerboseGrades"))
                    	{
                    // VerboseGrades repeats the possessive rule from the heading, giving text such
                    // as "First Last's final grade: B" inside its own frame.
                    sOutputValue = sFirstName + " " + sLastName + "'";
                    sOutputValue = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sOutputValue, false));
                    if (sLastName.ToLower().EndsWith("s"))
                    {
                        sOutputValue += " ";
                    }
                    else
                    {
                        sOutputValue += "s ";
                    }

                    /* show final grade */
                    sOutputValue = sOutputValue + "final grade: " + sActualLetterGrade;
	        		BeginHtmlGenericFieldFrame(true,"",7,userHash,bodyText);
                    AppendHtmlText("",c.SCREENTEXTCOLOR, userHash, sOutputValue, true, bodyText);
                   	ConcludeHtmlGenericFieldFrame(true,bodyText);	
                    	}
                	
                // In TabDelimited, an extra carriage return after each student leaves a blank line
                // between students.
                if (sObjectToArchive.Equals("TabDelimited"))
                    {
                    bodyText.Add("\r");
                    }

                /* show running average if any assignment left blank or with "I" grade */
                if (bFoundAnIGrade)
                {
                    // The running average uses the same totals, which leave out blank and
                    // incomplete events, so it reflects only graded work. It is shown only in
                    // GradesOnly, in the third column of the final row.
                    sRunningAverage = recordsObject.computeLetterGrade(intPointsPossibleTotal, intEarnedPointsTotal, userHash);
                    sOutputText = "Running Average: " + sRunningAverage;
                    if ((sObjectToArchive.Equals("GradesOnly")))
                        {
                        BeginHtmlTableCell(bodyText, 2, 2, "", null);
                        AppendHtmlReversedLabel(sOutputText, true, -1, userHash, bodyText);
                        ConcludeHtmlTableCell(bodyText);
                        }
                }
                    else if ((sObjectToArchive.Equals("GradesOnly")))
                    {
                        // Without the incomplete flag, the third cell is filled with a blank so
                        // the final row still has three cells.
                        CreateHtmlTableCell("&nbsp;", true, bodyText);
                    }

                /* finish this user's table */
                if ((sObjectToArchive.Equals("GradesOnly")))
                    {
                    // Closes the final-grade row and then the grades table opened before the event
                    // loop.
                    ConcludeHtmlTableRow(bodyText);
                    /* finish the grades table */
                    ConcludeHtmlTable(bodyText, true);
                    }
                
                /* append break */
                if ((sObjectToArchive.Equals("GradesOnly")) || (sObjectToArchive.Equals("VerboseGrades")))
                {
                    // Both HTML layouts end each student's block with a break.
                    AppendHtmlBreak(bodyText);
                    }
                
            }

            /* put HTML into the RBA */
            responseBodyArrayList.Clear();

            /* wrap the archive in a pre block */
            responseBodyArrayList.Add("<pre>");

            // Reached only when every student succeeded. responseBodyArrayList has just been
            // cleared, so anything written into it earlier is replaced by "<pre>" followed by each
            // bodyText entry in order.
            for (int x = 0; x < bodyText.Count; x++)
            {
                String s = (string)bodyText[x];
                responseBodyArrayList.Add(s);
            }
            /* clean up memory */
            bodyText.Clear();
            // The local list is emptied and released once its entries have been copied.
            bodyText = null;

            responseBodyArrayList.Add("</pre>");

            // TabDelimited output ends at the closing pre tag, so the body holds only data lines
            // and the wrapper.
            if (sObjectToArchive.Equals("TabDelimited"))
            {
                return true;
            }

            /* show action text */
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The HTML layouts end with a framed reminder to use the browser's Back button.
            string sBackButtonText = "Click your browser's Back button and scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBackButtonText, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            return true;
        }
    }
}
