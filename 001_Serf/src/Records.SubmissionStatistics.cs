/*
 * Builds a submission-statistics report for a gradebook, either as an HTML table written into the
 * page or as a downloadable CSV file. Both methods follow the same path: read the parameters, pick
 * the courses the signed-in user may see, and blank out courses that fail the filters by setting
 * their ID to 0. They then walk the surviving courses in instructor order and total each
 * instructor's figures with SQL count queries. A summary row is emitted whenever the instructor
 * changes and once more after the last course. The page writes an export link whose dotted field
 * order must match what the export method parses.
 */
using colorSet = Serf.c;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace Serf {
/// <summary>
/// This class provides functions for records, events, and outcomes.
/// </summary>
   public partial class Records:Utility{
        /// <summary>
        /// Renders the statistics page from the submitted form. The user's ID, type, level and
        /// course come from userHash, and every HTML fragment is appended to responseBodyArrayList
        /// through the shared Append, Begin and Conclude helpers. On any rejected input it appends
        /// a feedback message and returns before any heading is written.
        /// </summary>
        public void ViewSubmissionStatistics(Hashtable userHash,ArrayList responseBodyArrayList){
            HttpResponse httpResponse=(HttpResponse)userHash["HttpResponse"];
            // The casts assume userHash holds ints under ID, Type, Level and Course; a missing key
            // yields null and the unboxing cast throws.
            int authenticatedUserID=(int)userHash["ID"];
            int authenticatedUserType=(int)userHash["Type"];
            int authenticatedUserLevel=(int)userHash["Level"];
            int authenticatedUserCourse=(int)userHash["Course"];
            HttpRequest httpRequest=(HttpRequest)userHash["HttpRequest"];
            string year1=httpRequest["BeginYear"];
            string month1=httpRequest["BeginMonth"];
            string date1=httpRequest["BeginDate"];
            string hour1=httpRequest["BeginHour"];
            string minute1=httpRequest["BeginMinute"];
            string year2=httpRequest["EndYear"];
            string month2=httpRequest["EndMonth"];
            string date2=httpRequest["EndDate"];
            string hour2=httpRequest["EndHour"];
            string minute2=httpRequest["EndMinute"];
            string specifiedCourseID=httpRequest["CourseID"];
            string specifiedInstructorID=httpRequest["InstructorID"];
            string specifiedStudentID=httpRequest["StudentID"];
            string prefix=httpRequest["Prefix"];
            string suffix=httpRequest["Suffix"];
            string section=httpRequest["Section"];
            string term=httpRequest["Term"];
            string title=httpRequest["Title"];
            string assignment=httpRequest["Assignment"];
            // All ten date and time parts and the three ID fields are required, and an ID of "0"
            // is accepted here and later means no restriction on that ID. Prefix, suffix, section,
            // term, title and assignment are optional and are not checked here.
            if (year1 == null || year1.Length == 0
                || month1 == null || month1.Length == 0
                || date1 == null || date1.Length == 0
                || hour1 == null || hour1.Length == 0
                || minute1 == null || minute1.Length == 0
                || year2 == null || year2.Length == 0
                || month2 == null || month2.Length == 0
                || date2 == null || date2.Length == 0
                || hour2 == null || hour2.Length == 0
                || minute2 == null || minute2.Length == 0
                || specifiedCourseID == null || specifiedCourseID.Length == 0
                || specifiedInstructorID == null || specifiedInstructorID.Length == 0
                || specifiedStudentID == null || specifiedStudentID.Length == 0){
                AppendHtmlTotalFeedbackMessage("Statistics Not Reported",
                "The statistics are not reported because a required item",
                "on the submission form was left blank.",
                "Please press your browser's back button",
                "to correct this problem.", userHash, responseBodyArrayList);
                return;
            }
            // query is reused below both for SQL text and for HTML fragments; formClause holds the
            // course-selection SQL.
            string query="";
            string formClause="";
            SqlDataReader reader=null;
            object result=null;
            // The form year is reduced by 1900 before it is passed on, while month, day, hour and
            // minute are passed unchanged. Only emptiness was checked above, so Convert.ToInt32
            // throws a FormatException if any of these fields is not a whole number.
            JavaDate date1JavaDate=new JavaDate(Convert.ToInt32(year1)-1900, Convert.ToInt32(month1), Convert.ToInt32(date1), Convert.ToInt32(hour1), Convert.ToInt32(minute1));
            JavaDate date2JavaDate=new JavaDate(Convert.ToInt32(year2)-1900, Convert.ToInt32(month2), Convert.ToInt32(date2), Convert.ToInt32(hour2), Convert.ToInt32(minute2));
            // These getTime values are the bounds compared against the numeric DateTime column in
            // the count query below, so they must be on the same scale as that column.
            long time1=date1JavaDate.getTime();
            long time2=date2JavaDate.getTime();
            // Equal start and end times pass this check, but the count query compares strictly on
            // both sides, so such a window matches no submission.
            if (time1 > time2){
                AppendHtmlTotalFeedbackMessage("Statistics Not Reported",
                "The statistics are not reported because the end date is",
                "chronologically earlier than the start date.",
                "Please press your browser's back button",
                "to correct this problem.", userHash, responseBodyArrayList);
                return;
            }
            // Holds course IDs as boxed ints. The filters below replace rejected entries with 0
            // instead of removing them, so indexes never shift while a loop walks the list, and
            // the final loop skips every 0.
            ArrayList courseIDsArrayList=new ArrayList();
            // Course scope depends on user type and level. Type 3 sees its own courses. A type
            // below 3 with level 3 sees every course of the instructor who teaches the user's
            // course. A type below 3 with a level below 3 sees all courses, and any other
            // combination is denied.
            if (authenticatedUserType == 3){
                // Sorting by InstructorID and then CourseID keeps each instructor's courses next
                // to each other, which the grouping loop below relies on to emit one summary row
                // per instructor.
                formClause="select CourseID from Courses where InstructorID = "+authenticatedUserID+" order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                // Only a null reader ends the request here. A reader with no rows leaves the list
                // empty, so the page shows its headings and links but no table.
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Instructors", "There are no courses with instructors.", "If you think there should be, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else if (authenticatedUserType < 3 && authenticatedUserLevel == 3){
                // The instructor of the user's own course decides the scope, so every course of
                // that instructor is included, not just the user's course.
                int courseInstructorID=GetInstructorIDofCourse(authenticatedUserCourse, userHash,responseBodyArrayList);
                formClause="select CourseID from Courses where InstructorID = "+courseInstructorID+" order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Courses", "This course has no instructor.", "If you think it should have, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else if (authenticatedUserType < 3 && authenticatedUserLevel < 3){
                // InstructorID is selected here but only CourseID is read from each row; the
                // ordering still groups courses by instructor.
                formClause="select CourseID, InstructorID from Courses order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Courses", "There are no courses with instructors.", "If you think there should be, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else{
                AppendHtmlTotalFeedbackMessage("Statistics Denied", "You do not have access to statistics at this time.", "If you think you should have access, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            // IDs are compared as strings, so the form value must be the plain decimal form of the
            // course ID: "42" matches course 42 but "042" does not.
            if (specifiedCourseID != "0"){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    if (courseIDsArrayList[q].ToString() != specifiedCourseID){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            // Each entry is looked up again, including entries already set to 0; a zero entry
            // stays zero whether or not it matches.
            if (specifiedInstructorID != "0"){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    int instructorIDofCourse=GetInstructorIDofCourse(courseID, userHash,responseBodyArrayList);
                    if (instructorIDofCourse.ToString() != specifiedInstructorID){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            // Text filters are case-insensitive substring tests. For example, a prefix filter "cs"
            // keeps a course whose prefix is "CSC" and zeroes one whose prefix is "MATH". Filters
            // only ever zero entries, so several filters together keep only courses that pass all
            // of them. Blank or whitespace-only filters are skipped.
            if (prefix != null && prefix.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string prefixOfCourse=GetCoursePrefix(courseID.ToString(), userHash,responseBodyArrayList);
                    if (prefixOfCourse.ToLower().IndexOf(prefix.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (suffix != null && suffix.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string suffixOfCourse=GetCourseSuffix(courseID.ToString(), userHash,responseBodyArrayList);
                    if (suffixOfCourse.ToLower().IndexOf(suffix.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (section != null && section.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string sectionOfCourse=GetCourseSection(courseID.ToString(), userHash,responseBodyArrayList);
                    if (sectionOfCourse.ToLower().IndexOf(section.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (term != null && term.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string termOfCourse=GetCourseTerm(courseID.ToString(), userHash,responseBodyArrayList);
                    if (termOfCourse.ToLower().IndexOf(term.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            // Title works like prefix. The assignment filter is never applied to the course list;
            // it is added to the submission count query further down.
            if (title != null && title.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string titleOfCourse=GetCourseTitle(courseID.ToString(), userHash,responseBodyArrayList);
                    if (titleOfCourse.ToLower().IndexOf(title.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            // From here on the method writes output: a heading, an elastic frame that is closed
            // only at the end, and one line per active filter describing what the report covers.
            AppendHtmlHeading("Assignment Submission Metrics", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlElasticFieldFrame(true, "", 7, userHash,responseBodyArrayList);
            // toLocaleString formats the two dates for display only; the numeric time1 and time2
            // remain the values used in the queries and in the export link.
            query="Displaying submissions from "+date1JavaDate.toLocaleString()+" to "+date2JavaDate.toLocaleString();
            AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            // Course, instructor and student lines appear only for IDs other than "0". The names
            // are looked up from the IDs rather than echoing the submitted text.
            if (specifiedCourseID != null && specifiedCourseID != "0"){
                query="<br />Course: "+GetCourseNameAndTitle(specifiedCourseID, userHash, responseBodyArrayList);
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (specifiedInstructorID != null && specifiedInstructorID != "0"){
                query="<br />Instructor: "+GetUserNameToDisplay(specifiedInstructorID, userHash, responseBodyArrayList);
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (specifiedStudentID != null && specifiedStudentID != "0"){
                query="<br />Student: "+GetUserNameToDisplay(specifiedStudentID, userHash, responseBodyArrayList);
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            // User-entered filter text is HTML-encoded before it is echoed, because AppendHtmlText
            // receives it as part of markup that contains <br />.
            if (prefix != null && prefix.Length > 0){
                query="<br />Prefix contains: '"+HttpUtility.HtmlEncode(prefix)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (suffix != null && suffix.Length > 0){
                query="<br />Suffix contains: '"+HttpUtility.HtmlEncode(suffix)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (section != null && section.Length > 0){
                query="<br />Section contains: '"+HttpUtility.HtmlEncode(section)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (term != null && term.Length > 0){
                query="<br />Term contains: '"+HttpUtility.HtmlEncode(term)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (title != null && title.Length > 0){
                query="<br />Course title contains: '"+HttpUtility.HtmlEncode(title)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            if (assignment != null && assignment.Length > 0){
                query="<br />Assignment heading contains: '"+HttpUtility.HtmlEncode(assignment)+"'";
                AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, query, false, responseBodyArrayList);
            }
            // instructorID is the instructor of the group currently being totalled, with -2
            // meaning no group has started yet. currentInstructorID is the instructor of the
            // course being read.
            int instructorID=-2;
            int currentInstructorID=-2;
            // Despite its name, this counts the courses in the current instructor group that have
            // at least one matching submission, shown in the Courses column. The next three
            // counters are per-group sums of answers, assignments and roster sizes.
            int numberOfStudentsPerCourseWithASubmission=0;
            int numberOfStudentAssignmentAsnwers=0;
            int numberOfAssignmentsInTotal=0;
            int numberOfStudentsInTotal=0;
            // Holds only the count for the course being processed; it is overwritten on each pass
            // rather than summed.
            int numberOfEventsInTotal=0;
            bool isTableInitiated=false;
            // Flipped before a summary row is printed so that successive rows alternate in
            // shading.
            bool isWhite=true;
            // Works as a control-break loop. Because courses arrive grouped by instructor, a
            // change of instructor closes the previous group's totals. Zeroed entries are skipped
            // without touching any counter.
            for (int q=0; q < courseIDsArrayList.Count; q++){
                int courseID=(int)courseIDsArrayList[q];
                if (courseID != 0){
                    currentInstructorID=GetInstructorIDofCourse(courseID, userHash,responseBodyArrayList);
                    // The -2 check keeps the first counted course from emitting a summary for a
                    // group that never existed. Example: courses taught by A, A and B produce A's
                    // row when the first B course is reached, and B's row after the loop.
                    if (currentInstructorID != instructorID && instructorID != -2){
                        // Shading only advances when the closing group had a course with
                        // submissions. The end flag false keeps the table open for later rows.
                        if (numberOfStudentsPerCourseWithASubmission > 0){
                            if (isWhite){
                                isWhite=false;
                            }else{
                                isWhite=true;
                            }
                        }
                        bool end=false;
                        PrintSummaryRowOfSubmissionStatisticsAndEndTheTable(end, isWhite, instructorID, numberOfStudentsPerCourseWithASubmission, numberOfAssignmentsInTotal, numberOfStudentsInTotal, numberOfStudentAssignmentAsnwers, userHash, responseBodyArrayList);
                        numberOfStudentsPerCourseWithASubmission=0;
                        numberOfStudentsInTotal=0;
                        numberOfAssignmentsInTotal=0;
                        numberOfStudentAssignmentAsnwers=0;
                        instructorID=-2;
                    }
                    // This starts the new group with the current course's instructor, both for the
                    // first counted course and after a break.
                    instructorID=currentInstructorID;
                    // The syllabus supplies the events that count as assignments, and the roster
                    // supplies the students whose records count.
                    int syllabusID=GetSyllabusIDofCourse(courseID, userHash, responseBodyArrayList);
                    int rosterID=GetRosterIDofCourse(courseID, userHash, responseBodyArrayList);
                    bool thisStudentCounts=false;
                    // Counts records of this course whose event belongs to the course syllabus
                    // with type 5, 9 or 22, whose retry flag is 0, whose user is on the course
                    // roster, and whose DateTime lies strictly inside the window. The parenthesis
                    // opened for the events subquery is closed after the optional heading
                    // condition.
                    query="select count(eventID) from records where CourseID = "+courseID+" and EventID in (select EventID from events where SyllabusID = "+syllabusID+" and (type = 5 or type = 9 or type = 22)";
                    if (assignment != null && assignment.Length > 0){
                        // CONTAINS is a SQL Server full-text predicate on the event Heading.
                        // Doubling single quotes keeps an apostrophe from ending the string
                        // literal, so can't becomes can''t.
                        query=query+" AND CONTAINS (Heading, '"+assignment.Replace("'", "''")+"')";
                    }
                    query=query+") and retry = 0 and UserID in (select UserID from Rosters where RosterID = "+rosterID+")";
                    // DateTime is cast to a 13-digit decimal so it can be compared with the long
                    // values from getTime.
                    query=query+" and Cast(DateTime AS DECIMAL(13,0)) > "+time1+" and Cast(DateTime AS DECIMAL(13,0)) < "+time2+"";
                    // Convert.ToInt32 turns the student ID into a number before it enters the SQL
                    // text, and throws a FormatException if it is not one.
                    if (specifiedStudentID != "0"){
                        query=query+" and UserID = "+Convert.ToInt32(specifiedStudentID);
                    }
                    // The scalar result is unboxed with (int), which matches a SQL count. When the
                    // result is null, none of the answer counters change for this course.
                    result=SubmitSqlExecuteScalar(query, userHash);
                    if (result != null){
                        // thisStudentCounts becomes true when the course has zero matching
                        // submissions. Despite its name, true means the course is left out of the
                        // course, assignment and student totals.
                        if (specifiedStudentID == "0"){
                            numberOfEventsInTotal=(int)result;
                            numberOfStudentAssignmentAsnwers=numberOfStudentAssignmentAsnwers+numberOfEventsInTotal;
                            if (numberOfEventsInTotal == 0){
                                thisStudentCounts=true;
                            }
                        }else{
                            // With a single student chosen, the count is used only when that
                            // student is on this course's roster. Otherwise thisStudentCounts
                            // stays false, but the same roster test below keeps the course out of
                            // the totals.
                            if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList)){
                                numberOfEventsInTotal=(int)result;
                                numberOfStudentAssignmentAsnwers=numberOfStudentAssignmentAsnwers+numberOfEventsInTotal;
                                if (numberOfEventsInTotal == 0){
                                    thisStudentCounts=true;
                                }
                            }
                        }
                    }
                    // Example for all students: three courses with counts 4, 0 and 2 give a course
                    // count of 2 and an answer total of 6. Only the first and third courses add
                    // their assignments and roster sizes.
                    if (specifiedStudentID == "0"){
                        if (!thisStudentCounts){
                            numberOfStudentsPerCourseWithASubmission=numberOfStudentsPerCourseWithASubmission+1;
                        }
                    }else{
                        if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList) && !thisStudentCounts){
                            numberOfStudentsPerCourseWithASubmission=numberOfStudentsPerCourseWithASubmission+1;
                        }
                    }
                    int numberOfAssignmentsPerCourse=0;
                    int numberOfStudentsPerCourse=0;
                    // Counts every event of type 5, 9 or 22 in the syllabus, with no heading or
                    // time restriction, so the assignment total covers the whole syllabus.
                    query="select count(eventID) from events where SyllabusID = "+syllabusID+" and (type = 5 or type = 9 or type = 22)";
                    result=SubmitSqlExecuteScalar(query, userHash);
                    if (result != null){
                        numberOfAssignmentsPerCourse=(int)result;
                        if (specifiedStudentID == "0"){
                            if (!thisStudentCounts){
                                numberOfAssignmentsInTotal=numberOfAssignmentsInTotal+numberOfAssignmentsPerCourse;
                            }
                        }else{
                            if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList) && !thisStudentCounts){
                                numberOfAssignmentsInTotal=numberOfAssignmentsInTotal+numberOfAssignmentsPerCourse;
                            }
                        }
                    }
                    // A single chosen student sets the student total to exactly 1 instead of
                    // adding to it, so each group reports one student however many courses it
                    // spans.
                    if (specifiedStudentID != "0"){
                        numberOfStudentsPerCourse=1;
                        numberOfStudentsInTotal=1;
                    }else{
                        // Roster size is added only for courses that had submissions, the same
                        // condition used for the course and assignment totals.
                        query="select count(UserID) from Rosters where RosterID = "+rosterID;
                        result=SubmitSqlExecuteScalar(query, userHash);
                        if (result != null){
                            numberOfStudentsPerCourse=(int)result;
                            if (!thisStudentCounts){
                                numberOfStudentsInTotal=numberOfStudentsInTotal+numberOfStudentsPerCourse;
                            }
                        }
                    }
                    // The header row is written once, after the first counted course and before
                    // any summary row, so a report in which every course was filtered out has no
                    // table at all.
                    if (!isTableInitiated){
                        BeginHtmlTableWithStyle("Statistics", userHash, responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_1_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Instructor", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_2_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Courses", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_3_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Assignments", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_4_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Students", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_5_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Submissions", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        BeginHtmlTableCellWithStyleClass("Statistics_column_6_heading", responseBodyArrayList);
                        AppendHtmlText("", colorSet.COL2TEXTCOLOR, userHash, "Answered", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        isTableInitiated=true;
                    }
                    // Flushing after each counted course sends the response output written so far
                    // while the remaining, query-heavy courses are processed.
                    httpResponse.Flush();
                }
            }
            // The last group still needs its row after the loop. Unlike the in-loop break, shading
            // flips here regardless of the counts.
            if (isTableInitiated){
                if (isWhite){
                    isWhite=false;
                }else{
                    isWhite=true;
                }
                // The end flag true lets the summary method close the table. currentInstructorID
                // equals the last group's instructor at this point.
                PrintSummaryRowOfSubmissionStatisticsAndEndTheTable(true, isWhite, currentInstructorID, numberOfStudentsPerCourseWithASubmission, numberOfAssignmentsInTotal, numberOfStudentsInTotal, numberOfStudentAssignmentAsnwers, userHash, responseBodyArrayList);
            }
            // The export link packs eleven values separated by dots directly after the command
            // name, in the exact order the export method splits them: time1, time2, course,
            // instructor, student, prefix, suffix, section, term, title and assignment. The times
            // travel as numeric getTime values, so the export does not rebuild dates.
            query="<p><a href=\""+colorSet.sMyIPAddress+"/Default.aspx?exportSubmissionStatisticsToExcel"+HttpUtility.HtmlEncode(time1+"."+time2+"."+specifiedCourseID+"."+specifiedInstructorID+"."+specifiedStudentID+"."+prefix+"."+suffix+"."+section+"."+term+"."+title+"."+assignment)+"\">Export Submission Statistics to Excel</a>";
            query=query+" | <a href=\""+colorSet.sMyIPAddress+"/Default.aspx?ClassGrades\">Return to the Gradebook</a>";
            AppendHtmlText("", colorSet.SCREENTEXTCOLOR, userHash, query, true, responseBodyArrayList);
            ConcludeHtmlElasticFieldFrame(true, responseBodyArrayList);
            courseIDsArrayList.Clear();
            // The options for the user's type and level are appended after the frame is closed,
            // below the report.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,colorSet.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Produces the same per-instructor totals as ViewSubmissionStatistics, but as a CSV
        /// download. It reads its parameters from the command string written by the page's export
        /// link instead of from form fields. It writes straight to the HTTP response instead of to
        /// the page body, and finally records in userHash that a file was served.
        /// </summary>
        public void exportSubmissionStatisticsToExcel(Hashtable userHash,ArrayList responseBodyArrayList){
            HttpResponse httpResponse=(HttpResponse)userHash["HttpResponse"];
            int authenticatedUserID=(int)userHash["ID"];
            int authenticatedUserType=(int)userHash["Type"];
            int authenticatedUserLevel=(int)userHash["Level"];
            int authenticatedUserCourse=(int)userHash["Course"];
            string query="";
            string formClause="";
            SqlDataReader reader=null;
            object result=null;
            // The command must start with the 33-character name exportSubmissionStatisticsToExcel,
            // so index 33 is where the first value begins. Ten dots must follow; if one is
            // missing, IndexOf returns -1 and Substring throws on the negative length.
            string command=(string)userHash["Command"];
            int firstDotIndex=command.IndexOf(".");
            // Example: a command ending in "Excel100.200.5.0.0......" gives time1 "100", time2
            // "200", course "5", instructor and student "0", and empty prefix, suffix, section,
            // term, title and assignment.
            string time1=@"" + command.Substring(33, firstDotIndex-33);
            int secondDotIndex=command.IndexOf(".", (firstDotIndex+1));
            string time2=@"" + command.Substring(firstDotIndex+1, secondDotIndex-(firstDotIndex+1));
            int thirdDotIndex=command.IndexOf(".", (secondDotIndex+1));
            string specifiedCourseID=@"" + command.Substring(secondDotIndex+1, thirdDotIndex-(secondDotIndex+1));
            int fourthDotIndex=command.IndexOf(".", (thirdDotIndex+1));
            string specifiedInstructorID=@"" + command.Substring(thirdDotIndex+1, fourthDotIndex-(thirdDotIndex+1));
            int fifthDotIndex=command.IndexOf(".", (fourthDotIndex+1));
            string specifiedStudentID=@"" + command.Substring(fourthDotIndex+1, fifthDotIndex-(fourthDotIndex+1));
            int sixthDotIndex=command.IndexOf(".", (fifthDotIndex+1));
            string prefix=@"" + command.Substring(fifthDotIndex+1, sixthDotIndex-(fifthDotIndex+1));
            int seventhDotIndex=command.IndexOf(".", (sixthDotIndex+1));
            string suffix=@"" + command.Substring(sixthDotIndex+1, seventhDotIndex-(sixthDotIndex+1));
            int eighthDotIndex=command.IndexOf(".", (seventhDotIndex+1));
            string section=@"" + command.Substring(seventhDotIndex+1, eighthDotIndex-(seventhDotIndex+1));
            int ninthDotIndex=command.IndexOf(".", (eighthDotIndex+1));
            string term=@"" + command.Substring(eighthDotIndex+1, ninthDotIndex-(eighthDotIndex+1));
            int tenthDotIndex=command.IndexOf(".", (ninthDotIndex+1));
            string title=@"" + command.Substring(ninthDotIndex+1, tenthDotIndex-(ninthDotIndex+1));
            // assignment takes everything after the tenth dot, so it is the only field that may
            // itself contain dots. A dot inside any earlier text field shifts every later field.
            string assignment=@"" + command.Substring(tenthDotIndex+1);
            long beginTime=0L;
            long endTime=0L;
            // TryParse sets the value to 0 when the text is not a number, so a malformed time
            // becomes 0 rather than an error.
            long.TryParse(time1, out beginTime);
            long.TryParse(time2, out endTime);
            // Course selection and filtering repeat the view method step for step, so both outputs
            // cover the same courses for the same parameters; keep the two copies in step when
            // changing either.
            ArrayList courseIDsArrayList=new ArrayList();
            if (authenticatedUserType == 3){
                formClause="select CourseID from Courses where InstructorID = "+authenticatedUserID+" order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Instructors", "There are no courses with instructors.", "If you think there should be, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else if (authenticatedUserType < 3 && authenticatedUserLevel == 3){
                int courseInstructorID=GetInstructorIDofCourse(authenticatedUserCourse, userHash,responseBodyArrayList);
                formClause="select CourseID from Courses where InstructorID = "+courseInstructorID+" order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Courses", "This course has no instructor.", "If you think it should have, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else if (authenticatedUserType < 3 && authenticatedUserLevel < 3){
                formClause="select CourseID, InstructorID from Courses order by InstructorID, CourseID";
                reader=SubmitSqlExecuteReader(formClause, true, userHash);
                if (reader == null){
                    AppendHtmlTotalFeedbackMessage("No Courses", "There are no courses with instructors.", "If you think there should be, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                    return;
                }
                while (reader.Read()){
                    int courseID=(int)reader["CourseID"];
                    courseIDsArrayList.Add(courseID);
                }
                reader.Close();
            }else{
                AppendHtmlTotalFeedbackMessage("Statistics Denied", "You do not have access to statistics at this time.", "If you think you should have access, consult with your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            // These filters zero rejected entries exactly as the view method does, including the
            // case-insensitive substring matching of the text fields.
            if (specifiedCourseID != "0"){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    if (courseIDsArrayList[q].ToString() != specifiedCourseID){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (specifiedInstructorID != "0"){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    int instructorIDofCourse=GetInstructorIDofCourse(courseID, userHash,responseBodyArrayList);
                    if (instructorIDofCourse.ToString() != specifiedInstructorID){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (prefix != null && prefix.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string prefixOfCourse=GetCoursePrefix(courseID.ToString(), userHash,responseBodyArrayList);
                    if (prefixOfCourse.ToLower().IndexOf(prefix.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (suffix != null && suffix.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string suffixOfCourse=GetCourseSuffix(courseID.ToString(), userHash,responseBodyArrayList);
                    if (suffixOfCourse.ToLower().IndexOf(suffix.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (section != null && section.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string sectionOfCourse=GetCourseSection(courseID.ToString(), userHash,responseBodyArrayList);
                    if (sectionOfCourse.ToLower().IndexOf(section.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (term != null && term.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string termOfCourse=GetCourseTerm(courseID.ToString(), userHash,responseBodyArrayList);
                    if (termOfCourse.ToLower().IndexOf(term.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            if (title != null && title.Trim().Length > 0){
                for (int q=0; q < courseIDsArrayList.Count; q++){
                    int courseID=(int)courseIDsArrayList[q];
                    string titleOfCourse=GetCourseTitle(courseID.ToString(), userHash,responseBodyArrayList);
                    if (titleOfCourse.ToLower().IndexOf(title.ToLower()) == -1){
                        courseIDsArrayList[q]=0;
                    }
                }
            }
            // Discarding the collected page body and any buffered content and headers leaves the
            // response holding only the CSV that follows.
            responseBodyArrayList.Clear();
            httpResponse.ClearContent();
            httpResponse.ClearHeaders();
            long fileLength=0L;
            // The text/csv type and the attachment disposition make the browser save the output as
            // SubmissionStatistics.csv.
            httpResponse.ContentType = "text/csv";
            httpResponse.AddHeader("content-disposition", "attachment; filename=SubmissionStatistics.csv");
            // Column order matches the HTML table: instructor name, courses with submissions,
            // assignments, students, answers and the answered percentage.
            string csvLine="Instructor, Courses, Assignments, Students, Submissions, Answered";
            httpResponse.Write(csvLine+"\r\n");
            // fileLength totals the character count of every written line and is sent as the
            // content-length header at the end.
            fileLength=fileLength+csvLine.Length+2;// Added 2 for CRLF
            string csvRecord="";
            // Same grouping state as in the view method, with -2 meaning no instructor group has
            // started.
            int instructorID=-2;
            int currentInstructorID=-2;
            int numberOfStudentsPerCourseWithASubmission=0;
            int numberOfStudentAssignmentAsnwers=0;
            int numberOfAssignmentsInTotal=0;
            int numberOfStudentsInTotal=0;
            int numberOfEventsInTotal=0;
            float percentageOfStudentsWithASubmission=0;
            bool isTableInitiated=false;
            for (int q=0; q < courseIDsArrayList.Count; q++){
                int courseID=(int)courseIDsArrayList[q];
                if (courseID != 0){
                    currentInstructorID=GetInstructorIDofCourse(courseID, userHash,responseBodyArrayList);
                    // On an instructor change, the finished group becomes one CSV line. The line
                    // is written only if the group had a course with submissions, and then all
                    // counters reset.
                    if (currentInstructorID != instructorID && instructorID != -2){
                        csvRecord="";
                        // Commas are stripped from the display name so that it stays one CSV
                        // field; for example, "Last, First" becomes "Last First".
                        csvRecord=csvRecord+ReplaceSubstringInString(GetUserNameToDisplay(instructorID.ToString(), userHash,responseBodyArrayList),",","", userHash,responseBodyArrayList)+",";
                        csvRecord=csvRecord+numberOfStudentsPerCourseWithASubmission+",";
                        csvRecord=csvRecord+numberOfAssignmentsInTotal+",";
                        csvRecord=csvRecord+numberOfStudentsInTotal+",";
                        csvRecord=csvRecord+numberOfStudentAssignmentAsnwers+",";
                        // The percentage is left blank when students or assignments are zero. The
                        // assignment total only grows in the same case that raises the course
                        // count, so a nonzero assignment total also means the divisor below is
                        // nonzero.
                        if (numberOfStudentsInTotal == 0 || numberOfAssignmentsInTotal == 0){
                            csvRecord=csvRecord+" ";
                        }else{
                            // Answered percentage = answers / (students × assignments / courses) ×
                            // 100, with the inner division done in integers. Example: 2 courses,
                            // 10 assignments, 30 students and 120 answers give 30×10/2 = 150
                            // expected answers and 120/150 = 0.8, so 80 before rounding.
                            percentageOfStudentsWithASubmission=(float)numberOfStudentAssignmentAsnwers/(float)(numberOfStudentsInTotal*numberOfAssignmentsInTotal/numberOfStudentsPerCourseWithASubmission);
                            percentageOfStudentsWithASubmission=percentageOfStudentsWithASubmission*100;
                            // The rounded string gets a % sign. result, an object also used for
                            // scalar query results, is reused to hold it.
                            string roundedPercentageString=RoundFloatToNearestDecimal(percentageOfStudentsWithASubmission);
                            result=roundedPercentageString+"%";
                            csvRecord=csvRecord+result;
                        }
                        // A group whose courses all had zero submissions produces no line, though
                        // its counters are still reset below.
                        if (numberOfStudentsPerCourseWithASubmission > 0){
                            httpResponse.Write(csvRecord+"\r\n");
                            fileLength=fileLength+csvRecord.Length+2;// Added 2 for CRLF
                        }
                        numberOfStudentsPerCourseWithASubmission=0;
                        numberOfAssignmentsInTotal=0;
                        numberOfStudentsInTotal=0;
                        numberOfStudentAssignmentAsnwers=0;
                        instructorID=-2;
                    }
                    instructorID=currentInstructorID;
                    int syllabusID=GetSyllabusIDofCourse(courseID, userHash, responseBodyArrayList);
                    int rosterID=GetRosterIDofCourse(courseID, userHash, responseBodyArrayList);
                    bool thisStudentCounts=false;
                    query="select count(eventID) from records where CourseID = "+courseID+" and EventID in (select EventID from events where SyllabusID = "+syllabusID+" and (type = 5 or type = 9 or type = 22)";
                    if (assignment != null && assignment.Length > 0){
                        query=query+" AND CONTAINS (Heading, '"+assignment.Replace("'", "''")+"')";
                    }
                    query=query+") and retry = 0 and UserID in (select UserID from Rosters where RosterID = "+rosterID+")";
                    // Uses the parsed beginTime and endTime in place of the view's getTime values;
                    // otherwise the query matches the view method's.
                    query=query+" and Cast(DateTime AS DECIMAL(13,0)) > "+beginTime+" and Cast(DateTime AS DECIMAL(13,0)) < "+endTime+"";
                    if (specifiedStudentID != "0"){
                        query=query+" and UserID = "+Convert.ToInt32(specifiedStudentID);
                    }
                    result=SubmitSqlExecuteScalar(query, userHash);
                    if (result != null){
                        if (specifiedStudentID == "0"){
                            numberOfEventsInTotal=(int)result;
                            numberOfStudentAssignmentAsnwers=numberOfStudentAssignmentAsnwers+numberOfEventsInTotal;
                            if (numberOfEventsInTotal == 0){
                                thisStudentCounts=true;
                            }
                        }else{
                            if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList)){
                                numberOfEventsInTotal=(int)result;
                                numberOfStudentAssignmentAsnwers=numberOfStudentAssignmentAsnwers+numberOfEventsInTotal;
                                if (numberOfEventsInTotal == 0){
                                    thisStudentCounts=true;
                                }
                            }
                        }
                    }
                    if (specifiedStudentID == "0"){
                        if (!thisStudentCounts){
                            numberOfStudentsPerCourseWithASubmission=numberOfStudentsPerCourseWithASubmission+1;
                        }
                    }else{
                        if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList) && !thisStudentCounts){
                            numberOfStudentsPerCourseWithASubmission=numberOfStudentsPerCourseWithASubmission+1;
                        }
                    }
                    int numberOfAssignmentsPerCourse=0;
                    int numberOfStudentsPerCourse=0;
                    query="select count(eventID) from events where SyllabusID = "+syllabusID+" and (type = 5 or type = 9 or type = 22)";
                    result=SubmitSqlExecuteScalar(query, userHash);
                    if (result != null){
                        numberOfAssignmentsPerCourse=(int)result;
                        if (specifiedStudentID == "0"){
                            if (!thisStudentCounts){
                                numberOfAssignmentsInTotal=numberOfAssignmentsInTotal+numberOfAssignmentsPerCourse;
                            }
                        }else{
                            if (IsUserOnRoster(Convert.ToInt32(specifiedStudentID), GetRosterIDofCourse(courseID, userHash, responseBodyArrayList), userHash, responseBodyArrayList) && !thisStudentCounts){
                                numberOfAssignmentsInTotal=numberOfAssignmentsInTotal+numberOfAssignmentsPerCourse;
                            }
                        }
                    }
                    // As in the view, a single chosen student fixes the student total at 1 instead
                    // of adding roster sizes.
                    if (specifiedStudentID != "0"){
                        numberOfStudentsPerCourse=1;
                        numberOfStudentsInTotal=1;
                    }else{
                        query="select count(UserID) from Rosters where RosterID = "+rosterID;
                        result=SubmitSqlExecuteScalar(query, userHash);
                        if (result != null){
                            numberOfStudentsPerCourse=(int)result;
                            if (!thisStudentCounts){
                                numberOfStudentsInTotal=numberOfStudentsInTotal+numberOfStudentsPerCourse;
                            }
                        }
                    }
                    // Here the flag only records that at least one nonzero course was processed,
                    // so the closing line below is built only when there is a group to report.
                    if (!isTableInitiated){
                        isTableInitiated=true;
                    }
                }
            }
            // The last group is written the same way as the in-loop groups, using
            // currentInstructorID, which holds the last counted course's instructor.
            if (isTableInitiated){
                csvRecord="";
                csvRecord=csvRecord+ReplaceSubstringInString(GetUserNameToDisplay(currentInstructorID.ToString(), userHash,responseBodyArrayList),",","", userHash,responseBodyArrayList)+",";
                csvRecord=csvRecord+numberOfStudentsPerCourseWithASubmission+",";
                csvRecord=csvRecord+numberOfAssignmentsInTotal+",";
                csvRecord=csvRecord+numberOfStudentsInTotal+",";
                csvRecord=csvRecord+numberOfStudentAssignmentAsnwers+",";
                if (numberOfStudentsInTotal == 0 || numberOfAssignmentsInTotal == 0){
                    csvRecord=csvRecord+" ";
                }else{
                    percentageOfStudentsWithASubmission=(float)numberOfStudentAssignmentAsnwers/(float)(numberOfStudentsInTotal*numberOfAssignmentsInTotal/numberOfStudentsPerCourseWithASubmission);
                    percentageOfStudentsWithASubmission=percentageOfStudentsWithASubmission*100;
                    string roundedPercentageString=RoundFloatToNearestDecimal(percentageOfStudentsWithASubmission);
                    result=roundedPercentageString+"%";
                    csvRecord=csvRecord+result;
                }
                if (numberOfStudentsPerCourseWithASubmission > 0){
                    httpResponse.Write(csvRecord+"\r\n");
                    fileLength=fileLength+csvRecord.Length+2;// Added 2 for CRLF
                }
            }
            // The content-length header is added after the body lines were written; flushing and
            // closing then end the response.
            httpResponse.AddHeader("content-length", fileLength.ToString());
            httpResponse.Flush();
            httpResponse.Close();
            // Hashtable.Add throws on an existing key, so the key is removed first.
            // ServedLocalFile is left set to true in userHash after this method returns.
            userHash.Remove("ServedLocalFile");
            userHash.Add("ServedLocalFile",true);
        }// end exportSubmissionStatisticsToExcel()
    }// end Records class
}// end Serf namespace
