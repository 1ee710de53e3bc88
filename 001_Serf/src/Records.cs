/*
 * Builds the page where an instructor grades one assignment for a course. It takes the assignment
 * from the request or a restart ID and finds the course's roster. It then loads that roster's
 * students and fills hashtables with each student's most recent submission record. Finally it
 * writes one table row per student. All markup is appended to responseBodyArrayList through
 * helpers inherited from Utility, and userHash supplies the syllabus, the course and the current
 * HttpRequest.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Web;
using System.Web.Security;

using System.Web.UI;
using System.Web.UI.WebControls;

namespace Serf
{
    public partial class Records : Utility
    {
        public Records()
        {
        }

        public void displayGradeSpecificAssignmentForm(string sRestartEventID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // These unboxing casts require userHash to hold ints under "Syllabus" and "Course"; a
            // missing key or a value of another type throws here.
            int iSyllabus = (int)userHash["Syllabus"];
            int iCourse = (int)userHash["Course"];
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];

            string sMyHttpRequest = httpRequest["Assignments"];

            int iAssignment;

            // Convert.ToInt32 turns a missing (null) field into 0, but throws FormatException on
            // non-numeric text.
            iAssignment = Convert.ToInt32(sMyHttpRequest);

            // A restart ID takes precedence over the form value, so a restarted grading event
            // reopens the same assignment.
            if (sRestartEventID != null)
            {
                iAssignment = Convert.ToInt32(sRestartEventID);
            }

            //*************RESOLVES TO ROSTERS******************

            Roster roster = new Roster();

            int iRoster = roster.getRosterIDforCourse(iCourse, userHash, responseBodyArrayList);

            // A roster ID of 0 means the course has none, so only a feedback message is emitted
            // and no table is drawn.
            if (iRoster == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot grade assignments at this time.", "", "", userHash, responseBodyArrayList);

                return;
            }

            // These lists are filled in parallel by the roster, so index i in each refers to the
            // same student.
            ArrayList alLastNames = new ArrayList();
            ArrayList alFirstNames = new ArrayList();
            ArrayList alStudents = new ArrayList();

            ArrayList alEnrollments = new ArrayList();

            ArrayList alEmailIDs = new ArrayList();
            ArrayList alURLs = new ArrayList();
            ArrayList alAddresses = new ArrayList();

            //*************RESOLVES TO STUDENTS******************

            roster.fillUserInfoArrayListsForRoster(iRoster, alLastNames, alFirstNames, alStudents, alEnrollments, alEmailIDs, alURLs, alAddresses, responseBodyArrayList, userHash);

            //*************RESOLVES TO RECORDS******************

            Hashtable htSubmittedTimestamps = new Hashtable(64);
            // 64 is only the initial capacity; the tables grow as needed.
            Hashtable htGrades = new Hashtable(64);
            Hashtable htEmailIDs = new Hashtable(64);
            Hashtable htFirstNames = new Hashtable(64);
            Hashtable htLastNames = new Hashtable(64);
            Hashtable htComments = new Hashtable(64);
            Hashtable htURLs = new Hashtable(64);
            Hashtable htAttendances = new Hashtable(64);

            //retrieve the most recent Student_Gives_Assignment record for evenry student from
            //the Course_Has_Assignment_Grade Student_Gives_Assignment join.

            fillStudentRecordsHashTablesWithMostRecentRecord(iCourse, iSyllabus, iAssignment.ToString(), htSubmittedTimestamps, htGrades, htEmailIDs, htFirstNames, htLastNames, htComments, htURLs, htAttendances, userHash, responseBodyArrayList);

            AppendHtmlHeading("Grade Web Portfolio Assignment", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below is a list of the students in this course.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Any submission they have made on this assignment appears in the URL column.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Any grade you may have given the submission previously appears in the Grade column.<p>", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the URL to view a submission and decide how you want to grade it,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "then click the symbol in its Grade cell to assign or change a grade.<p>", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            beginHtmlTable(responseBodyArrayList, true);

            BeginHtmlTableRow(responseBodyArrayList);

            CreateHtmlTableCell("<b>Student</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>Grade</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>URL Web Address</b>", true, responseBodyArrayList);
            CreateHtmlTableCell("<b>Date Submitted</b>", true, responseBodyArrayList);

            string sLastName = null;
            string sFirstName = null;
            string sStudentName = null;
            int iStudent = -1;

            string sMyGrade;
            string sMyGradeCell;
            string sMyURL;

            string sMyAttendance = "";

            long lJavaTimestamp = -1;

            JavaDate jdJavaDate = null;

            string sMyDate = null;

            bool bGradeIsNull = false;
            bool bURLIsNull = false;

            // Rows follow the roster's order, and every enrolled student gets a row whether or not
            // they submitted.
            for (int iNumStudents = 0; iNumStudents < alStudents.Count; iNumStudents++)
            {
                sLastName = (string)alLastNames[iNumStudents];
                sFirstName = (string)alFirstNames[iNumStudents];

                sStudentName = HttpUtility.HtmlEncode(sLastName + ", " + sFirstName);

                iStudent = (int)alStudents[iNumStudents];

                // The record tables are keyed by the student ID as a string, so lookups must use
                // ToString() rather than the int.
                sMyGrade = (string)htGrades[iStudent.ToString()];

                sMyURL = (string)htURLs[iStudent.ToString()];

                sMyGradeCell = "";

                // A null grade and an empty grade are treated the same.
                if (sMyGrade == null) { bGradeIsNull = true; }
                else if (sMyGrade.CompareTo("") == 0) { bGradeIsNull = true; }
                else { bGradeIsNull = false; }

                if (sMyURL == null) { bURLIsNull = true; }
                else if (sMyURL.CompareTo("") == 0) { bURLIsNull = true; }
                else { bURLIsNull = false; }

                // Since "bURLIsNull != false" is just bURLIsNull, this branch means nothing was
                // graded and nothing was submitted, giving a blank cell. A submission without a
                // grade gets the "Grade Me" link text instead.
                if (bGradeIsNull && bURLIsNull != false)
                {
                    sMyGradeCell = "&nbsp;";
                }
                else if (bGradeIsNull)
                {
                    sMyGrade = "Grade Me";
                }

                // The grade link is built only when a URL exists. A grade with no URL therefore
                // leaves the cell as the empty string set above.
                if (!bURLIsNull)
                {
                    sMyGradeCell = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?GradeEvent" +
                                iStudent + "." + iCourse + "." + iSyllabus + "." + iAssignment + "~1\">" + sMyGrade + "</a>";
                }

                // Only URLs beginning with "http" become clickable links, and any other submitted
                // text is shown HTML-encoded.
                if (bURLIsNull) { sMyAttendance = "&nbsp;"; }
                else if (sMyURL.StartsWith("http"))
                {
                    sMyAttendance = "<a href=\"" + HttpUtility.HtmlAttributeEncode(sMyURL) + "\">" + HttpUtility.HtmlEncode(sMyURL) + "</a>";
                }
                else
                {
                    sMyAttendance = HttpUtility.HtmlEncode(sMyURL);
                }

                if (bURLIsNull) { sMyDate = "&nbsp;"; }
                else
                {
                    // The timestamp is reset for each row so a previous student's value is never
                    // reused.
                    lJavaTimestamp = -1;

                    if (htSubmittedTimestamps.ContainsKey(iStudent.ToString())) { lJavaTimestamp = (long)htSubmittedTimestamps[iStudent.ToString()]; }

                    // A submission with no stored timestamp is shown as a JavaDate built from 0.
                    if (lJavaTimestamp == -1) { lJavaTimestamp = 0; }

                    jdJavaDate = new JavaDate(lJavaTimestamp);

                    sMyDate = jdJavaDate.ToString();
                }

                BeginHtmlTableRow(responseBodyArrayList);

                CreateHtmlTableCell(sStudentName, true, responseBodyArrayList);
                CreateHtmlTableCell(sMyGradeCell, true, responseBodyArrayList);
                CreateHtmlTableCell(sMyAttendance, true, responseBodyArrayList);

                CreateHtmlTableCell(sMyDate, true, responseBodyArrayList);
            }

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            // The navigation options for the user's type and level follow the table, after the
            // table has been concluded.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

            // The hashtables are emptied once the page has been rendered.
            htSubmittedTimestamps.Clear();
            htGrades.Clear();
            htEmailIDs.Clear();
            htURLs.Clear();
            htAttendances.Clear();
        }
    }
}
