/*
 * Builds an HTML activity report from History rows for one course over a requested date range: one
 * row per rostered student when StudentID is "0", otherwise one row per activity for a single
 * student. Request fields are checked and turned into begin and end millisecond times. History
 * rows are then read in ascending time order, shifted by time zone, and counted only when they
 * fall inside that range. Both branches derive hits, days (24-hour windows opened by a hit) and
 * duration (the sum of gaps under one hour) from that ordering. They fill a string-only DataTable
 * whose optional columns depend on DisplayMode, copy it sorted into a second table, add a totals
 * row last, and render it with export and navigation links. All output is appended to
 * responseBodyArrayList through the inherited Html helpers, and the frame opened in either branch
 * is closed once at the end.
 */
using SerfConstants = Serf.c;
using static Serf.c;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Serf {
	public partial class Records : Utility {
        /// <summary>
        /// Entry point for the report page. It reads session values from userHash and form values
        /// from the request, and returns early with a feedback message if a field is blank or the
        /// range is reversed. Otherwise it writes either the whole-class report or the individual
        /// report into responseBodyArrayList and then closes with the shared frame and options.
        /// </summary>
        public void ViewStudentActivityReport(
		    Hashtable        userHash,
		    ArrayList responseBodyArrayList) {

            // Holds the SQL text; it is rebuilt for each student in the class loop and once in the
            // individual branch.
            string           sCommand;
            // Holds the HTML for the link paragraph under the report; it is only assigned just
            // before that paragraph is appended.
            string           sHTML;

            // Request, response and context are stored in userHash by the caller, and the casts
            // assume those keys hold those types. The request supplies the form fields and the
            // context supplies the syllabus caches.
            HttpRequest      request = (HttpRequest)userHash["HttpRequest"];
            HttpResponse     response = (HttpResponse)userHash["HttpResponse"];
            HttpContext      context = (HttpContext)userHash["HttpContext"];

            // A missing or empty ColCellPadding leaves padding at 0. Any other value goes through
            // Convert.ToInt32, which throws on text that is not an integer.
            string           cellPaddingString = (string)userHash["ColCellPadding"];
            int              iCellPadding = 0;
            if (cellPaddingString != null && cellPaddingString.CompareTo("") != 0)
                iCellPadding = Convert.ToInt32(cellPaddingString);
            // Background colour passed to both summary tables that BeginHtmlSizedTable opens.
            string           fillColor1 = (string)userHash["FillColor1"];

            // The syllabus number is only used to build the context.Cache keys for the event lists
            // in the individual branch.
            int              iSyllabus = (int)userHash["Syllabus"];

            // Determine user type and level.
            int              iUserID = (int)userHash["ID"];
            int              iUserType = (int)userHash["Type"];
            int              iUserLevel = (int)userHash["Level"];
            // The course number scopes every History query and the title, instructor and roster
            // lookups.
            int              iCourse = (int)userHash["Course"];

            // Begin and end each come from five separate form fields. The day fields are read from
            // the keys BeginDate and EndDate, not BeginDay and EndDay.
            string           sBeginYear = request["BeginYear"];
            string           sBeginMonth = request["BeginMonth"];
            string           sBeginDay = request["BeginDate"];
            string           sBeginHour = request["BeginHour"];
            string           sBeginMinute = request["BeginMinute"];

            string           sEndYear = request["EndYear"];
            string           sEndMonth = request["EndMonth"];
            string           sEndDay = request["EndDate"];
            string           sEndHour = request["EndHour"];
            string           sEndMinute = request["EndMinute"];

            // A value of "0" selects the whole-class report; any other value is treated as one
            // student's user ID.
            string           sStudentID = request["StudentID"];

            // DisplayMode decides the optional columns: "1" adds Duration, "2" adds Days, "3" adds
            // both, and any other value adds neither. Hits and the latest-hit columns are always
            // present.
            string           sDisplayMode = request["DisplayMode"];

            // Don't proceed if not all the fields were completed.
            if ((sBeginYear == null) || (sBeginYear.Length == 0) ||
                (sBeginMonth == null) || (sBeginMonth.Length == 0) ||
                (sBeginDay == null) || (sBeginDay.Length == 0) ||
                (sBeginHour == null) || (sBeginHour.Length == 0) ||
                (sBeginMinute == null) || (sBeginMinute.Length == 0) ||
                (sEndYear == null) || (sEndYear.Length == 0) ||
                (sEndMonth == null) || (sEndMonth.Length == 0) ||
                (sEndDay == null) || (sEndDay.Length == 0) ||
                (sEndHour == null) || (sEndHour.Length == 0) ||
                (sEndMinute == null) || (sEndMinute.Length == 0) ||
                (sStudentID == null) || (sStudentID.Length == 0)) {
                // Sends a feedback message and returns before any heading or table is written. A
                // null field and an empty field are treated the same way.
                AppendHtmlTotalFeedbackMessage("Statistics Not Reported",
                                               "The statistics are not reported because a required item",
                                               "on the submission form was left blank.",
                                               "Please press your browser's back button",
                                               "to correct this problem.",
                                               userHash,
                                               responseBodyArrayList);
                // Returning here leaves the response with only the feedback message, without the
                // frame and options appended at the end of the method.
                return;
            }

            // Each field goes through Convert.ToInt32, so non-numeric text throws instead of
            // producing a message. The year is passed as an offset from 1900, which matches the
            // 1900 added back to getYear wherever a date is formatted below. The month is passed
            // exactly as the form sent it.
            JavaDate javaDateBegin = new JavaDate(Convert.ToInt32(sBeginYear) - 1900,
                                                  Convert.ToInt32(sBeginMonth),
                                                  Convert.ToInt32(sBeginDay),
                                                  Convert.ToInt32(sBeginHour),
                                                  Convert.ToInt32(sBeginMinute));
            // Built the same way as the begin date, so both bounds share one convention for year
            // and month.
            JavaDate javaDateEnd = new JavaDate(Convert.ToInt32(sEndYear) - 1900,
                                                Convert.ToInt32(sEndMonth),
                                                Convert.ToInt32(sEndDay),
                                                Convert.ToInt32(sEndHour),
                                                Convert.ToInt32(sEndMinute));
            // These millisecond values are the inclusive bounds that every History time is tested
            // against. They are also embedded in the export links.
            long        lBeginTime = javaDateBegin.getTime();
            long        lEndTime = javaDateEnd.getTime();

            // Only a strictly later start is rejected, so equal begin and end times pass and
            // produce a range of a single instant.
            if (lBeginTime > lEndTime) {
                AppendHtmlTotalFeedbackMessage("Statistics Not Reported",
                                               "The statistics are not reported because the end date is",
                                               "chronologically earlier than the start date.",
                                               "Please press your browser's back button",
                                               "to correct this problem.",
                                               userHash,
                                               responseBodyArrayList);
                // As with the blank-field check, nothing of the report itself has been written
                // when this return runs.
                return;
            }

            // Get the course title.
            string           courseTitle = GetCourseTitle(iCourse.ToString(),
                                                          userHash,
						                                  responseBodyArrayList);
            int              instructorIDofCourse = GetInstructorIDofCourse(iCourse,
                                                                            userHash,
                                                                            responseBodyArrayList);
            // The instructor ID is converted back to a string because GetUserNameToDisplay takes
            // the ID as text.
            string           instructorNameInHtml = GetUserNameToDisplay(instructorIDofCourse.ToString(),
                                                                         userHash,
                                                                         responseBodyArrayList);

            // Reused in both branches as a detached holder row: values are set on it, and its
            // ItemArray is then loaded into a table.
            DataRow         dRow;
            // The null test is always false here because the earlier check already returned on a
            // null StudentID, so only "0" leads into this branch.
            if (sStudentID == null || sStudentID == "0") {

                // Report for whole class.
                AppendHtmlHeading("Whole Class Activity Report", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlElasticFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                // Header table with label/value rows for Course, Instructor and Date Range, each
                // cell opened with BeginHtmlTableCell and closed with ConcludeHtmlTableCell.
                BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", fillColor1, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseTitle, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Instructor", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, instructorNameInHtml, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                // The Date Range row starts here and is closed by the ConcludeHtmlTableRow after
                // its value cell.
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Date Range", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // Both ends of the range are formatted by SerfDateString from the same millisecond
                // values used for filtering, so the shown range matches the filter bounds.
                AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                               SerfDateString(true,
                                              userHash,
                                              javaDateBegin.getTime(),
                                              false, true, true, false, false) +
                               " to " +
                               SerfDateString(true,
                                              userHash,
                                              javaDateEnd.getTime(),
                                              false, true, true, false, false), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);
                // Closes the header table; the spacer after it separates the header from the
                // activity table.
                ConcludeHtmlTable(responseBodyArrayList, true);
                AppendHtmlTransparentSpacer(19, userHash, responseBodyArrayList);

                // Define a DataTable to use for assembling the activity report.
                DataTable activityTable = new DataTable("ActivityTable");

                // The Student column holds "Family, Personal" names and is the sort key.
                DataColumn colStudent = new DataColumn();
                colStudent.DataType = System.Type.GetType("System.String");
                colStudent.ColumnName = "Student";
                colStudent.DefaultValue = "";
                activityTable.Columns.Add(colStudent);

                // Days and Duration are only added to the table when DisplayMode asks for them.
                // Each later write to those columns uses the same test, because indexing a column
                // that was never added throws.
                DataColumn colDays = new DataColumn();
                colDays.DataType = System.Type.GetType("System.String");
                colDays.ColumnName = "Days";
                colDays.DefaultValue = "";
                if (sDisplayMode == "2" || sDisplayMode == "3")
                    activityTable.Columns.Add(colDays);
                
                DataColumn colDuration = new DataColumn();
                colDuration.DataType = System.Type.GetType("System.String");
                colDuration.ColumnName = "Duration";
                colDuration.DefaultValue = "";
                if (sDisplayMode == "1" || sDisplayMode == "3")
                    activityTable.Columns.Add(colDuration);
                
                // Hits, Latest Date and Latest Time are added in every display mode.
                DataColumn colHits = new DataColumn();
                colHits.DataType = System.Type.GetType("System.String");
                colHits.ColumnName = "Hits";
                colHits.DefaultValue = "";
                activityTable.Columns.Add(colHits);
                
                DataColumn colLastDate = new DataColumn();
                colLastDate.DataType = System.Type.GetType("System.String");
                colLastDate.ColumnName = "Latest Date";
                colLastDate.DefaultValue = "";
                activityTable.Columns.Add(colLastDate);
                
                DataColumn colLastTime = new DataColumn();
                colLastTime.DataType = System.Type.GetType("System.String");
                colLastTime.ColumnName = "Latest Time";
                colLastTime.DefaultValue = "";
                activityTable.Columns.Add(colLastTime);
                
                // Copy is taken before any rows are added, so sortedActivityTable starts empty
                // with the same columns. The sorted rows and the totals row are loaded into it.
                DataTable sortedActivityTable = activityTable.Copy();

                // Running sums over all students for the Grand Totals row. latestHitDate keeps the
                // single latest in-range hit across the class and stays 0 when no student has one.
                long    grandTotalDuration = 0;
                long    grandTotalDays = 0;
                long    grandTotalHits = 0;
                long    grandTotalHomepageHits = 0;
                long    latestHitDate = 0;

                // Parallel lists filled by the roster: the same index refers to the same person in
                // every list. The loop below uses the IDs and the family and personal names.
                ArrayList       rosterListOfUserIDsArrayList = new ArrayList();
                ArrayList       rosterListOfFamilyNamesArrayList = new ArrayList();
                ArrayList       rosterListOfPersonalNamesArrayList = new ArrayList();
                ArrayList       rosterListOfMiddleNamesArrayList = new ArrayList();
                ArrayList       rosterListOfTitlesArrayList = new ArrayList();
                ArrayList       rosterListOfRosterIDsArrayList = new ArrayList();
                ArrayList       rosterListOfUserRolesArrayList = new ArrayList();

                // The roster is found through the course, then Roster fills all seven lists at
                // once for that roster ID.
                int       userCourseRosterID = GetRosterIDofCourse(iCourse, userHash, responseBodyArrayList);
                Roster    roster = new Roster();
                roster.fillUserInfoArrayListsForRoster(userCourseRosterID,
                                            rosterListOfFamilyNamesArrayList,
                                            rosterListOfPersonalNamesArrayList,
                                            rosterListOfUserIDsArrayList,
                                            rosterListOfMiddleNamesArrayList,
                                            rosterListOfTitlesArrayList,
                                            rosterListOfRosterIDsArrayList,
                                            rosterListOfUserRolesArrayList,
                                            responseBodyArrayList, userHash);

                // Iterate gathering activity over the course of each student.
                for (int i = 0; i < rosterListOfUserIDsArrayList.Count; i++) {

                    // Per-student counters are reset for each student. lastHitDate starting at 0
                    // means the first hit's gap is measured from zero, which is far larger than
                    // one hour, so that first hit adds no duration.
                    long    duration = 0;

                    // dayBeginMS marks the start of the current 24-hour window, and 0 means no
                    // window has been opened yet for this student.
                    long    dayBeginMS = 0;
                    string  dayBeginTime = "";
                    int     numberOfDaysInCourse = 0;
                    int     numberOfHits = 0;
                    int     numberOfLogIns = 0;
                    long    lastHitDate = 0;
                    long    lastLogInDate = 0;

                    //  Search History.
                    sCommand = "Select * from History" + 
                               " where  UserID = " + (int)rosterListOfUserIDsArrayList[i] + 
                               " and CourseID = " + iCourse;
                    // DateTime is read as a digit string. Sorting by length first and then by text
                    // puts digit strings without leading zeros in numeric order, for example "999"
                    // before "1000". The gap and day logic below depends on hits arriving in
                    // ascending time.
                    sCommand += " order by datalength(DateTime), DateTime";
                    SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sCommand,
                                                                      true,
                                                                      userHash);
                    
                    // Search through the table.
                    while (sqlDataReader != null && sqlDataReader.Read()) {

                        // Get the event date time in long form.
                        string  sDateTime = (string)sqlDataReader["DateTime"];
                        // The stored string is parsed as milliseconds. The time-zone-adjusted
                        // value, not the raw one, is then used for the range test and for all
                        // counts.
                        long    lHistoryTime = Convert.ToInt64(sDateTime);
                        lHistoryTime = AdjustDateTimeAccordingToTimeZone(lHistoryTime, userHash, responseBodyArrayList);

                        // Both bounds are inclusive; hits outside the range are skipped entirely
                        // and do not affect gaps, days or the latest hit.
                        if ((lHistoryTime >= lBeginTime) && (lHistoryTime <= lEndTime)) {

                            numberOfHits++;

                            // Account for time spent in course up to 1 hour.
                            if (lHistoryTime - lastHitDate < 3600000)
                                duration += (lHistoryTime - lastHitDate);
                            // lastHitDate moves on for every in-range hit, so each gap is measured
                            // from the previous in-range hit.
                            lastHitDate = lHistoryTime;

                            //  Increment the number of days if the event
                            //  was the latest event so far or the first event
                            //  in the table or the first event more than 1
                            //  day later after the day of the last event.
                            if (dayBeginMS == 0) {
                                numberOfDaysInCourse++;
                                dayBeginTime = sDateTime;
                                dayBeginMS = Convert.ToInt64(dayBeginTime);
                            }
                            else if (lHistoryTime - dayBeginMS > (24 * 60 * 60 * 1000)) {
                                // Aha, this is a new logon after 24 hours.
                                numberOfDaysInCourse++;
                                dayBeginTime = sDateTime;
                                dayBeginMS = lHistoryTime;
                            }

                            // Verify whether this is a log in by counting home requests.
                            string  command = (string)sqlDataReader["Command"];
                            // A "homepage" command in any letter case counts as a login. The first
                            // in-range hit of any other command also counts as one, so a student
                            // with hits always has at least one login.
                            if (command.ToLower() == "homepage") {
                                numberOfLogIns++;
                                lastLogInDate = lHistoryTime;
                            }
                            else if (lastLogInDate == 0) {
                                numberOfLogIns++;
                                lastLogInDate = lHistoryTime;
                            }

                            // Keeps the latest in-range hit across all students for the Grand
                            // Totals row.
                            if (latestHitDate < lastHitDate)
                                latestHitDate = lastHitDate;
                        }
                    }
                    sqlDataReader.Close();

                    // Duration is shown as hours:minutes:seconds. For example, 3,725,000 ms is
                    // 3725 s, which formats as 01:02:05. Hours are not wrapped, so 100 or more
                    // hours prints with three digits.
                    long    seconds = duration / 1000;
                    string  durationDisplayString = String.Format("{0:00}:{1:00}:{2:00}",
                                                                  seconds / 3600,
                                                                  (seconds / 60) % 60,
                                                                  seconds % 60);

                    // NewRow creates a detached row with this table's columns; only its values are
                    // used when they are loaded below.
                    dRow = activityTable.NewRow();
                    dRow["Student"] = ((string)rosterListOfFamilyNamesArrayList[i]) +
                                      ", " +
                                      ((string)rosterListOfPersonalNamesArrayList[i]);
                    // These guards must match the ones that added the Days and Duration columns.
                    if (sDisplayMode == "2" || sDisplayMode == "3")
                        dRow["Days"] = numberOfDaysInCourse.ToString();
                    if (sDisplayMode == "1" || sDisplayMode == "3")
                        dRow["Duration"] = durationDisplayString;
                    dRow["Hits"] = numberOfHits.ToString();
                    // Formats the last hit as YYYY-MM-DD. The month has 1 added and both month and
                    // day are zero-padded, so a getMonth of 2 and a getDate of 7 give "03" and
                    // "07".
                    JavaDate   javaDateLast = new JavaDate(lastHitDate);
                    string     lastHitDateString = (1900 + javaDateLast.getYear()) + "-";
                    int        lastHitMonth = 1 + javaDateLast.getMonth();
                    if (lastHitMonth < 10)
                        lastHitDateString += "0";
                    lastHitDateString += lastHitMonth + "-";
                    int        lastHitDay = javaDateLast.getDate();
                    if (lastHitDay < 10)
                        lastHitDateString += "0";
                    lastHitDateString += lastHitDay;
                    // With no hits lastHitDate is still 0 and would format as the zero instant, so
                    // the cell is left blank instead.
                    if (numberOfHits == 0)
                        dRow["Latest Date"] = "";
                    else
                        dRow["Latest Date"] = lastHitDateString;
                    // Builds HH:MM:SS with each part zero-padded, so 9 h 5 min 30 s becomes
                    // "09:05:30".
                    string     lastHitTimeString = "";
                    if (javaDateLast.getHours() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getHours() + ":";
                    if (javaDateLast.getMinutes() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getMinutes() + ":";
                    if (javaDateLast.getSeconds() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getSeconds();
                    // Blanked for the same reason as the date when the student had no hits.
                    if (numberOfHits == 0)
                        dRow["Latest Time"] = "";
                    else
                        dRow["Latest Time"] = lastHitTimeString;
                    // The table has no primary key, so LoadDataRow always appends a new row, and
                    // passing true accepts it as unchanged.
                    activityTable.LoadDataRow(dRow.ItemArray, true);

                    // Each student's values are added to the class totals after that student's row
                    // is written.
                    grandTotalDuration += duration;
                    grandTotalDays += numberOfDaysInCourse;
                    grandTotalHits += numberOfHits;
                    grandTotalHomepageHits += numberOfLogIns;
                }

                //  Sort the table alphabetically by student name.
                DataRow[]        rows = activityTable.Select(null, "Student");
                for (int i = 0; i < rows.Length; i++) {
                    sortedActivityTable.LoadDataRow(rows[i].ItemArray, true);
                }
                
                // Compute totals.
                dRow = sortedActivityTable.NewRow();
                dRow["Student"] = "Grand Totals";
                if (sDisplayMode == "2" || sDisplayMode == "3")
                    dRow["Days"] = grandTotalDays.ToString();
                // The grand duration is formatted in the same HH:MM:SS way as the per-student
                // durations.
                long    grandTotalSeconds = grandTotalDuration / 1000;
                string  grandTotalDurationDisplayString = String.Format("{0:00}:{1:00}:{2:00}",
                                                                        grandTotalSeconds / 3600,
                                                                        (grandTotalSeconds / 60) % 60,
                                                                        grandTotalSeconds % 60);
                if (sDisplayMode == "1" || sDisplayMode == "3")
                    dRow["Duration"] = grandTotalDurationDisplayString;
                dRow["Hits"] = grandTotalHits.ToString();
                // Unlike the per-student rows, this date and time are not blanked when there are
                // no hits. When latestHitDate is still 0, the zero instant is formatted here.
                JavaDate   javaDateLatest = new JavaDate(latestHitDate);
                string  latestHitDateString = (1900 + javaDateLatest.getYear()) + "-";
                int     latestHitMonth = 1 + javaDateLatest.getMonth();
                if (latestHitMonth < 10)
                    latestHitDateString += "0";
                latestHitDateString += latestHitMonth + "-";
                int     latestHitDay = javaDateLatest.getDate();
                if (latestHitDay < 10)
                    latestHitDateString += "0";
                latestHitDateString += latestHitDay;
                dRow["Latest Date"] = latestHitDateString;
                string  latestHitTimeString = "";
                if (javaDateLatest.getHours() < 10)
                    latestHitTimeString += "0";
                latestHitTimeString += javaDateLatest.getHours() + ":";
                if (javaDateLatest.getMinutes() < 10)
                    latestHitTimeString += "0";
                latestHitTimeString += javaDateLatest.getMinutes() + ":";
                if (javaDateLatest.getSeconds() < 10)
                    latestHitTimeString += "0";
                latestHitTimeString += javaDateLatest.getSeconds();
                dRow["Latest Time"] = latestHitTimeString;
                sortedActivityTable.LoadDataRow(dRow.ItemArray, true);

                // Renders the sorted table, totals row included, titled "Activity Report", with
                // iQueueCapacity+2 passed for the two size arguments.
                AppendHtmlDataTable(sortedActivityTable,
                                    "Activity Report",
                                    true,
                                    SerfConstants.iQueueCapacity+2,
                                    SerfConstants.iQueueCapacity+2,
                                    true, "",
                                    userHash,
                                    responseBodyArrayList);

                // The export link packs the display mode and the begin and end milliseconds into
                // the query string, separated by dots. Only the mode is URL-encoded because the
                // times are numeric. The other two links go back to the report form and to the
                // gradebook.
                sHTML = "<p style=\"text-align:center\"><a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?exportWholeClassActivityReportToExcel" + HttpUtility.UrlEncode(sDisplayMode) + "." + lBeginTime + "." + lEndTime + "\">" +
                        "Export This Report to Excel" +
                        "</a>" +
                        " | " +
                        "<a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?ViewStudentActivityReport\">" +
                        "Create Another Report" +
                        "</a>" +
                        " | " +
                        "<a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?ClassGrades\">" +
                        "Return to the Gradebook" +
                        "</a>" +
                        "</p>";
                AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                               sHTML, false, responseBodyArrayList);
            }
            else {
                // Report for individual student.
                AppendHtmlHeading("Individual Student Activity Report", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlElasticFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                // Parallel lists keyed by activity display name: index k in every list belongs to
                // activityList[k]. Entries are only ever added together, which keeps them aligned.
                // daySecondMSList holds each activity's current 24-hour window start.
                ArrayList    activityList = new ArrayList();
                ArrayList    daysList = new ArrayList();
                ArrayList    durationList = new ArrayList();
                ArrayList    daySecondMSList = new ArrayList();
                ArrayList    hitsList = new ArrayList();
                ArrayList    latestHitMSList = new ArrayList();

                // The event ID, type, heading and text lists are read from context.Cache under
                // keys built from the syllabus number, and are only passed on to
                // getNameOfCommandToDisplayInActivityReport.
                ArrayList    eventEventIDArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventEventIDArrayList"];
                ArrayList    eventTypeArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventTypeArrayList"];
                ArrayList    eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "EventHeadingArrayList"];
                ArrayList    eventTextArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabus + "TextArrayList"];

                // Totals for the whole student, counted the same way as in the class branch.
                // elapsedTime holds the qualifying gap before the current hit so it can be
                // credited to that hit's activity.
                int     hits = 0;
                long    totalDuration = 0;
                long    latestHitMS = 0;
                int     days = 0;
                long    dayFirstHitMS = 0;
                int     logIns = 0;
                long    lastLogInDate = 0;
                long    elapsedTime = 0;

                int     iStudentID;
                // A StudentID that is not an integer leaves iStudentID at 0, and the query runs
                // with that ID.
                Int32.TryParse(sStudentID, out iStudentID);
                sCommand = "Select * from History where  UserID = " + iStudentID;
                sCommand += " and CourseID = " + iCourse;
                // The same length-then-text ordering as the class query keeps hits in ascending
                // time for the gap and day logic.
                sCommand += " order by datalength(DateTime), DateTime";
                SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sCommand,
                                                                     true,
                                                                     userHash);

                // Search through the table.
                while (sqlDataReader != null && sqlDataReader.Read()) {

                    // Get the event date time in long form.
                    string   sDateTime = (string)sqlDataReader["DateTime"];
                    // The adjusted time is used for the range test, the windows and the
                    // per-activity latest hit.
                    long     lHistoryTime = Convert.ToInt64(sDateTime);
                    lHistoryTime = AdjustDateTimeAccordingToTimeZone(lHistoryTime, userHash, responseBodyArrayList);

                    if ((lHistoryTime >= lBeginTime) && (lHistoryTime <= lEndTime)) {
                        hits++;

                        // elapsedTime is reset for each hit, so a gap of one hour or more credits
                        // nothing to the activity. A gap under an hour is added to both the
                        // student total and the activity.
                        elapsedTime = 0;
                        if (lHistoryTime - latestHitMS < (3600 * 1000)) {
                            totalDuration += (lHistoryTime - latestHitMS);
                            elapsedTime = (lHistoryTime - latestHitMS);
                        }
                        // latestHitMS moves on for every in-range hit. After the loop it is the
                        // latest in-range hit and is shown as Last Login Date.
                        latestHitMS = lHistoryTime;

                        //  Increment the number of days if the event
                        //  was the latest event so far or the first event
                        //  in the table or the first event more than 1
                        //  day later after the day of the last event.
                        if (dayFirstHitMS == 0) {
                            days++;
                            dayFirstHitMS = lHistoryTime;
                        }
                        else if (lHistoryTime - dayFirstHitMS > (24 * 60 * 60 * 1000)) {
                            // Aha, this is a new logon after 24 hours.
                            days++;
                            dayFirstHitMS = lHistoryTime;
                        }

                        // Verify whether this is a log in by counting home requests.
                        string  command = (string)sqlDataReader["Command"];
                        // EventID is cast to int, so the column must hold an integer; it is passed
                        // to the name lookup for event-related commands.
                        int     eventID = (int)sqlDataReader["EventID"];
                        // Logins follow the same rule as in the class branch: homepage hits in any
                        // case, plus the first in-range hit of any other command.
                        if (command.ToLower() == "homepage") {
                            logIns++;
                            lastLogInDate = lHistoryTime;
                        }
                        else if (lastLogInDate == 0) {
                            logIns++;
                            lastLogInDate = lHistoryTime;
                        }

                        // Maps the raw command to the name used as the activity key. "Event" is
                        // matched with case, while the other prefixes are matched on the
                        // lowercased command. Most known prefixes go through
                        // getNameOfCommandToDisplayInActivityReport, a few get fixed labels, and
                        // any command that matches nothing keeps its raw text.
                        if (command.StartsWith("Event")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("takeexam")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("reviewexam")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("asknextitem")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("beginnextsection")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("resumemodule")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("returnfrommoduletosyllabus")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("judge")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("skipitem")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("switchcourse")) {
                            // Every switch-course request collapses into one fixed label, whatever
                            // follows the prefix.
                            command = "SwitchCourse";
                        }
                        else if (command.ToLower().StartsWith("submitembedded")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("submitfileassignment")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("submitwebquery")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("takesurvey")) {
                            // Survey and review commands also get fixed labels, so each kind forms
                            // a single activity row.
                            command = "TakeSurvey";
                        }
                        else if (command.ToLower().StartsWith("reviewsurvey")) {
                            command = "ReviewSurvey";
                        }
                        else if (command.ToLower().StartsWith("concludereview")) {
                            command = "ReviewAnswers";
                        }
                        else if (command.ToLower().StartsWith("area")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("doneevent")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("slider")) {
                            command = getNameOfCommandToDisplayInActivityReport(command,
                                                                                eventID,
                                                                                eventEventIDArrayList,
                                                                                eventTypeArrayList,
                                                                                eventHeadingArrayList,
                                                                                eventTextArrayList,
                                                                                userHash, responseBodyArrayList);
                        }
                        else if (command.ToLower().StartsWith("home-")) {
                            // Only commands starting with "home-" become "Home". A plain
                            // "homepage" does not match, so it keeps its raw text as its own
                            // activity.
                            command = "Home";
                        }
						else if (command.ToLower().Contains("enterforum") ||
						         command.ToLower().Contains("respondtoforum") ||
						         command.ToLower().Contains("forumtopic") ||
						         command.ToLower().Contains("forummessage")) {
							command = "Forums";
						}
                        // Hex codes are turned into characters after mapping. Activities are
                        // grouped by this final text, so different raw commands that end up with
                        // the same name share one row.
                        command = ConvertHtmlHexCodesToChars(command, false);

                        // For a known activity, the hit count rises, the gap is added to its
                        // duration, and its latest hit is updated. Its day count rises only when
                        // this hit is more than 24 hours after that activity's own window start.
                        if (activityList.Contains(command)) {
                            int     index = activityList.IndexOf(command);
                            int     dayCount = (int)daysList[index];
                            int     hitCount = (int)hitsList[index];
                            long    totalDurationForActivity = (long)durationList[index];
                            durationList[index] = elapsedTime + totalDurationForActivity;
                            long    lastHitMSForActivity = (long)latestHitMSList[index];
                            long    dayFirstMS = (long)daySecondMSList[index];
                            hitCount++;
                            hitsList[index] = hitCount;
                            latestHitMSList[index] = lHistoryTime;
                            if (lHistoryTime - dayFirstMS > (24 * 60 * 60 * 1000)) {
                                // Aha, this is a new logon after 24 hours.
                                dayCount++;
                                daysList[index] = dayCount;
                                daySecondMSList[index] = lHistoryTime;
                            }
                        }
                        else {
                            // A new activity starts with one hit, one day, a window starting at
                            // this hit, and this hit's gap as its duration.
                            activityList.Add(command);
                            daysList.Add(1);
                            daySecondMSList.Add(lHistoryTime);
                            hitsList.Add(1);
                            latestHitMSList.Add(lHistoryTime);
                            durationList.Add(elapsedTime);
                        }
                    }
                }
                sqlDataReader.Close();

                // Define a DataTable to use for assembling the activity report.
                DataTable     activityTable = new DataTable("ActivityTable");

                DataColumn    colActivity = new DataColumn();
                colActivity.DataType = System.Type.GetType("System.String");
                colActivity.ColumnName = "Activity";
                colActivity.DefaultValue = "";
                activityTable.Columns.Add(colActivity);

                DataColumn    colDays = new DataColumn();
                colDays.DataType = System.Type.GetType("System.String");
                colDays.ColumnName = "Days";
                colDays.DefaultValue = "";
                if (sDisplayMode == "2" || sDisplayMode == "3")
                    activityTable.Columns.Add(colDays);

                DataColumn    colDuration = new DataColumn();
                colDuration.DataType = System.Type.GetType("System.String");
                colDuration.ColumnName = "Duration";
                colDuration.DefaultValue = "";
                if (sDisplayMode == "1" || sDisplayMode == "3")
                    activityTable.Columns.Add(colDuration);

                DataColumn    colHits = new DataColumn();
                colHits.DataType = System.Type.GetType("System.String");
                colHits.ColumnName = "Hits";
                colHits.DefaultValue = "";
                activityTable.Columns.Add(colHits);

                DataColumn    colLastDate = new DataColumn();
                colLastDate.DataType = System.Type.GetType("System.String");
                colLastDate.ColumnName = "Latest Date";
                colLastDate.DefaultValue = "";
                activityTable.Columns.Add(colLastDate);

                DataColumn    colLastTime = new DataColumn();
                colLastTime.DataType = System.Type.GetType("System.String");
                colLastTime.ColumnName = "Latest Time";
                colLastTime.DefaultValue = "";
                activityTable.Columns.Add(colLastTime);

                // An empty copy taken before any rows are added, used for the sorted rows and the
                // Totals row.
                DataTable     sortedActivityTable = activityTable.Copy();

                // Each activity holds at least one hit, so no date blanking is needed here.
                // Because names are added only once, IndexOf returns i, and the lookup reads the
                // same aligned slot.
                for (int i = 0; i < activityList.Count; i++) {
                    dRow = activityTable.NewRow();
                    string   activity = (string)activityList[i];
                    int      index = activityList.IndexOf(activity);
                    dRow["Activity"] = activity;
                    int      dayCount = (int)daysList[index];
                    if (sDisplayMode == "2" || sDisplayMode == "3")
                        dRow["Days"] = dayCount.ToString();
                    int      hitCount = (int)hitsList[index];
                    long     totalDurationForActivity = (long)durationList[index];
                    // Per-activity duration is formatted as HH:MM:SS the same way as in the class
                    // branch.
                    long     seconds = totalDurationForActivity / 1000;
                    string   durationDisplayString = String.Format("{0:00}:{1:00}:{2:00}",
                                                                   seconds / 3600,
                                                                   (seconds / 60) % 60,
                                                                   seconds % 60);
                    if (sDisplayMode == "1" || sDisplayMode == "3")
                        dRow["Duration"] = durationDisplayString;
                    dRow["Hits"] = hitCount.ToString();
                    long   latestHitMSForActivity = (long)latestHitMSList[index];
                    // The latest hit of this activity is formatted as YYYY-MM-DD and HH:MM:SS with
                    // the same padding rules as above.
                    JavaDate   javaDateLast = new JavaDate(latestHitMSForActivity);
                    string     lastHitDateString = (1900 + javaDateLast.getYear()) + "-";
                    int        lastHitMonth = 1 + javaDateLast.getMonth();
                    if (lastHitMonth < 10)
                        lastHitDateString += "0";
                    lastHitDateString += lastHitMonth + "-";
                    int        lastHitDay = javaDateLast.getDate();
                    if (lastHitDay < 10)
                        lastHitDateString += "0";
                    lastHitDateString += lastHitDay;
                    dRow["Latest Date"] = lastHitDateString;
                    string     lastHitTimeString = "";
                    if (javaDateLast.getHours() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getHours() + ":";
                    if (javaDateLast.getMinutes() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getMinutes() + ":";
                    if (javaDateLast.getSeconds() < 10)
                        lastHitTimeString += "0";
                    lastHitTimeString += javaDateLast.getSeconds();
                    dRow["Latest Time"] = lastHitTimeString;
                    activityTable.LoadDataRow(dRow.ItemArray, true);
                }
                //  Sort the table alphabetically by activity.
                DataRow[]     rows = activityTable.Select(null, "Activity");
                for (int i = 0; i < rows.Length; i++) {
                    sortedActivityTable.LoadDataRow(rows[i].ItemArray, true);
                }

                // The summary table shows student, course, range, then hours and days depending on
                // DisplayMode, then hits, logins and the latest hit.
                BeginHtmlSizedTable(true, 1, 0, iCellPadding, 0, "", fillColor1, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Student", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // The student name is looked up from the raw StudentID string, not from the parsed
                // iStudentID.
                AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                               GetUserNameToDisplay(sStudentID,
                                                    userHash,
                                                    responseBodyArrayList), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Course", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, courseTitle, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Date Range", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash,
                               SerfDateString(true,
                                              userHash,
                                              javaDateBegin.getTime(),
                                              false, true, true, false, false) +
                               " to " +
                               SerfDateString(true,
                                              userHash,
                                              javaDateEnd.getTime(),
                                              false, true, true, false, false), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                if (sDisplayMode == "1" || sDisplayMode == "3") {
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Hours In Course", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    // Total milliseconds become fractional hours: 5,400,000 ms gives 1.5, which
                    // RoundFloatToNearestDecimal turns into the displayed text.
                    float   hours = totalDuration/3600000f;
                    string  sHours = RoundFloatToNearestDecimal(hours);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, sHours, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                }
                if (sDisplayMode == "2" || sDisplayMode == "3") {
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Days In Course", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, days.ToString(), false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Number of Hits", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, hits.ToString(), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Number of Logins", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, logIns.ToString(), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Last Login Date", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // Shows the latest in-range hit of any command, and stays blank when there were
                // none.
                string  lastLogInDateString = "";
                if (latestHitMS > 0)
                    lastLogInDateString = SerfDateString(true,
                                                   userHash,
                                                   latestHitMS,
                                                   false, true, true, false, false);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, lastLogInDateString.ToString(), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                AppendHtmlTransparentSpacer(19, userHash, responseBodyArrayList);

                // The Totals row wraps its values in strong tags inside the string cells, and
                // leaves its latest-hit cells empty.
                dRow = sortedActivityTable.NewRow();
                dRow["Activity"] = "<strong>Totals</strong>";
                if (sDisplayMode == "2" || sDisplayMode == "3")
                    dRow["Days"] = "<strong>" + days.ToString() + "</strong>";
                if (sDisplayMode == "1" || sDisplayMode == "3") {
                    // The student's total duration is formatted as HH:MM:SS, the same as the
                    // per-activity durations.
                    long   totalseconds = totalDuration / 1000;
                    dRow["Duration"] = "<strong>" +
                                       String.Format("{0:00}:{1:00}:{2:00}",
                                                     totalseconds / 3600,
                                                     (totalseconds / 60) % 60,
                                                     totalseconds % 60) + "</strong>";
                }
                dRow["Hits"] = "<strong>" + hits.ToString() + "</strong>";
                dRow["Latest Date"] = "";
                dRow["Latest Time"] = "";
                sortedActivityTable.LoadDataRow(dRow.ItemArray, true);

                // Renders the sorted activity rows with Totals last, using the same arguments as
                // the class report.
                AppendHtmlDataTable(sortedActivityTable,
                                    "Activity Report",
                                    true,
                                    SerfConstants.iQueueCapacity+2, 
                                    SerfConstants.iQueueCapacity+2, 
                                    true, "",
                                    userHash,
                                    responseBodyArrayList);

                // Same link layout as the class report. This export link also carries the
                // URL-encoded StudentID as a fourth dot-separated part.
                sHTML = "<p style=\"text-align:center\"><a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?exportStudentActivityReportToExcel" + HttpUtility.UrlEncode(sDisplayMode) + "." + lBeginTime + "." + lEndTime + "." + HttpUtility.UrlEncode(sStudentID) + "\">" +
                        "Export This Report to Excel" +
                        "</a>" +
                        " | " +
                        "<a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?ViewStudentActivityReport\">" +
                        "Create Another Report" +
                        "</a>" +
                        " | " +
                        "<a href=\"" +
                        SerfConstants.sMyIPAddress + "/Default.aspx?ClassGrades\">" +
                        "Return to the Gradebook" +
                        "</a>" +
                        "</p>";
                AppendHtmlText("", SCREENTEXTCOLOR, userHash,
		        	           sHTML, false, responseBodyArrayList);
            }

            // Closes the frame opened by whichever branch ran. The early returns above skip this
            // line, because their frames were never opened.
            ConcludeHtmlElasticFieldFrame(true, responseBodyArrayList);
            // Appends the options for the user's type and level, passing the class's
            // bCenteringDueToSidebar setting.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }
	}
}
