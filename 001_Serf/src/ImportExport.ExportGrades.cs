/*
 * Exports a course's gradebook in two forms. exportGradesToExcel streams a comma-separated file
 * straight to the HttpResponse, and exportGrades builds a fixed-layout text block wrapped in <pre>
 * tags inside responseBodyArrayList. Both read the request context from userHash, check grade
 * access through Records, collect the syllabus assignments and their weights, and load the course
 * roster. For each roster entry whose status is above 4, they fetch that student's most recent
 * records and match each assignment to a record by a linear search on event ID. Matched answers
 * are scored into weighted running totals and turned into letter grades; a missing record, an
 * empty answer or the IGradeSub marker forces a final grade of I. A failure appends a feedback
 * message to responseBodyArrayList and returns at once.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
    /*
     * The ImportExport class provides methods to import and export gradebook grades, roster or training information.
     */

    public partial class ImportExport : Utility
    {
        /// <summary>
        /// Streams the gradebook of the course in userHash["Course"] as a CSV attachment. The
        /// header row holds LastName, FirstName and SerfName, then one column per syllabus
        /// assignment titled with its weight in brackets, then Average, Percent and Final Grade.
        /// Each data row carries one roster student's answers and computed grades. On success it
        /// flushes and closes the response and leaves userHash["ServedLocalFile"] set to true. When
        /// a step fails it appends a feedback message to responseBodyArrayList and returns.
        /// </summary>
        public void exportGradesToExcel(Hashtable userHash,
                                               ArrayList responseBodyArrayList)
        {
            // Both values are unboxed straight from userHash, so the keys must hold boxed ints.
            // SyllabusID chooses the assignments that become columns and also filters each
            // student's record lookup.
            int CourseID = (int)userHash["Course"];
            int SyllabusID = (int)userHash["Syllabus"];

            // One Records instance handles the permission check, the assignment collection, every
            // student's record fill, point scoring and letter grades for the whole method.
            Records recordsObj = new Records();
            // Scratch string reused for each column title in the header loop and later for the
            // percent arithmetic.
            string tempString = "";

            // Do not export grades if this user is not a course instructor.

            if (recordsObj.isThisUserPermittedAccessToGradesInCourse(CourseID,
                                       userHash,
                                       responseBodyArrayList) == false)
                {
                    // The permission check runs before any download header is set, so a refused
                    // user gets this message and no attachment.
                    AppendHtmlTotalFeedbackMessage(
                        "Access to Grades Denied",
                        "You are not authorized to export grades in this course.",
                        "If you think you should be, consult your Serf system staff.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // Answers equal to this marker count as not yet graded: they are left out of the
            // totals and make the final grade I. The marker is "I" unless userHash["IGradeSub"]
            // holds a non-empty string. For example, with an IGradeSub of "Inc" the marker becomes
            // "Inc", and an answer of "I" is then passed to computePointsForGrade like any other
            // grade.
            string IGradeSubForExport = "I";
            string IGradeSub = (string)userHash["IGradeSub"];
            if ((IGradeSub != null) && (IGradeSub != ""))
                {
                    IGradeSubForExport = IGradeSub;
                }

            // Declared here so the per-assignment Records query inside the student loop can reuse
            // it.
            SqlDataReader dataReaderObj = null;
            // The page body built so far is discarded because the CSV goes directly to the
            // HttpResponse. Any later feedback message lands in this emptied list.
            responseBodyArrayList.Clear();

            // Prepare for sending a file

            HttpResponse Response = (HttpResponse)userHash["HttpResponse"];

            // Content and headers already queued on the response are dropped. The download then
            // carries only the text/csv type and the attachment disposition set here, followed by
            // the rows written below.
            Response.ClearContent();
            Response.ClearHeaders();
            Response.ContentType = "text/csv";
            // With a CourseID of 42, the browser is offered the file name Course42Gradebook.csv.
            Response.AddHeader("content-disposition", "attachment; filename=Course" +
                                   CourseID + "Gradebook.csv");

            // Fill ArrayLists with assignment information

            ArrayList assignList = new ArrayList();
            // The five lists are parallel. After collectAssignmentsIntoArrayLists fills them,
            // index i describes one syllabus assignment: its event ID, assignment type, title or
            // module text, the entry used for item titles, and its weight in eventList. Every
            // later loop walks them together by that index.
            ArrayList assignTypeList = new ArrayList();
            ArrayList titleModuleList = new ArrayList();
            ArrayList assignMaxList = new ArrayList();
            ArrayList eventList = new ArrayList();

            // A false result ends the export at once, without adding a message here.
            if (recordsObj.collectAssignmentsIntoArrayLists(SyllabusID,
                       assignList,
                       assignTypeList,
                       titleModuleList,
                       assignMaxList,
                       eventList,
                       userHash,
                       responseBodyArrayList) == false)
                {
                    return;
                }

            // Get exact length of the file.

            long contentLength = 0;   // bytes

            // Prepare column headers

            string outLine = "LastName, FirstName, SerfName";

            // Builds one header column per assignment in syllabus order. Counting from 0, column
            // i+3 of every data row then lines up with assignment i, after the three name columns.
            for (int i = 0; i < assignList.Count; i++)
                {
                    int EventID = (int)assignList[i];
                    int assignType = (int)assignTypeList[i];
                    int weight = (int)eventList[i];
                    tempString = (string)titleModuleList[i];
                    // A null title becomes empty so the title helpers and string replacements
                    // below never receive null.
                    if (tempString == null)
                        {
                            tempString = "";
                        }

                    // The title source depends on the assignment type. Types 23, 31 and 13 through
                    // 18 take the assignMaxList entry and resolve it through GetItemTitle. Types
                    // 19, 20, 28 and 29 resolve the titleModuleList text through GetModuleTitle.
                    // Every other type uses the titleModuleList text as stored.
                    if ((assignType == 23) ||
                       (assignType == 31) ||
                       ((assignType >= 13) &&
                       (assignType <= 18)))
                        {
                            tempString = (string)assignMaxList[i];
                            tempString = GetItemTitle(tempString, userHash, responseBodyArrayList);
                        }
                    else if ((assignType == 19) ||
                             (assignType == 20) ||
                             (assignType == 28) ||
                             (assignType == 29))
                        {
                            tempString = GetModuleTitle(tempString, userHash, responseBodyArrayList);
                        }

                    // Cleaning runs in this order: markup is stripped, HTML hex character codes
                    // become characters, and only then are commas replaced by spaces. Because the
                    // replacement comes last, a comma produced by decoding cannot split the
                    // column.
                    tempString = StripHtml(tempString);
                    tempString = ConvertHtmlHexCodesToChars(tempString, false);
                    tempString = ReplaceSubstringInString(tempString, ",", " ", userHash, responseBodyArrayList);
                    // For a title "Lab 1, part A" with weight 20, the header gains ", Lab 1  part
                    // A [20]", the comma having become a second space.
                    outLine += ", " + tempString + " [" + weight + "]";
                }

            outLine += ", Average";
            outLine += ", Percent";
            outLine += ", Final Grade";

            // Rows go to the response as soon as each is built, so the header row is sent before
            // any roster or record query runs.
            Response.Write(outLine + "\r\n");
            // Lengths are counted in bytes of the response encoding, including the "\r\n", so
            // non-ASCII names or titles are measured as they are sent.
            contentLength += Response.ContentEncoding.GetByteCount(outLine + "\r\n");

            // Get the Roster corresponding to this course.

            int rosterID = -1;
            // Looks up the course's roster. rosterID keeps -1 when SubmitSqlExecuteScalar returns
            // null.
            string sqlString = "select RosterID from Courses where CourseID = " +
                               CourseID;
            object scalarObj = SubmitSqlExecuteScalar(sqlString, userHash);
            if (scalarObj != null)
                {
                    rosterID = (int)scalarObj;
                }

            // A RosterID of 0 stored on the course means no roster is assigned, and the export
            // stops with this message.
            if (rosterID == 0)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "No Roster Assigned",
                        "There is no roster assigned to this course.",
                        "Therefore, you cannot export the grade report.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            ArrayList lNames = new ArrayList();
            ArrayList fNames = new ArrayList();
            ArrayList userIDs = new ArrayList();
            ArrayList serfNames = new ArrayList();
            ArrayList statuses = new ArrayList();
            ArrayList passwords = new ArrayList();
            ArrayList barcodes = new ArrayList();

            Roster rosterObj = new Roster();
            // Fills seven parallel lists with one entry per roster member at the same index. This
            // export reads the last, first and Serf names, the user IDs and the statuses from
            // them.
            rosterObj.fillUserInfoArrayListsForRoster(rosterID,
                              lNames,
                              fNames,
                              userIDs,
                              serfNames,
                              statuses,
                              passwords,
                              barcodes,
                              responseBodyArrayList, userHash);

            // With an empty roster no data rows are written, and control falls through to send the
            // header row alone.
            if (userIDs.Count != 0)
                {
                    // Fill ArrayLists for available events.

                    ArrayList eventIDList = new ArrayList();
                    ArrayList assignTypeList2 = new ArrayList();
                    ArrayList dueList = new ArrayList();
                    ArrayList availList = new ArrayList();
                    ArrayList pointsPossibleList = new ArrayList();
                    ArrayList extraCreditList = new ArrayList();
                    ArrayList titleOrFileList = new ArrayList();
                    ArrayList downloadFileList = new ArrayList();
                    ArrayList uploadFileList = new ArrayList();
                    ArrayList submissionsAllowedList = new ArrayList();
                    ArrayList doubleCheckList = new ArrayList();
                    ArrayList contentList = new ArrayList();
                    ArrayList commentsList = new ArrayList();
                    ArrayList formList = new ArrayList();
                    ArrayList designatorList = new ArrayList();

                    // Fill ArrayLists for assigned events.
                    ArrayList eventFilterList = new ArrayList();
                    // Categories passed as the filter for fillEventArrayListsByCategory, added as
                    // boxed ints. Two of them come from the constants c.ITEM_EMBEDDED_ASSIGNMENT
                    // and c.ITEM_AJAX_GRADED_LAUNCH rather than literal numbers.
                    eventFilterList.Add(5);
                    eventFilterList.Add(9);
                    eventFilterList.Add(22);
                    eventFilterList.Add(8);
                    eventFilterList.Add(13);
                    eventFilterList.Add(14);
                    eventFilterList.Add(15);
                    eventFilterList.Add(16);
                    eventFilterList.Add(17);
                    eventFilterList.Add(19);
                    eventFilterList.Add(20);
                    eventFilterList.Add(23);
                    eventFilterList.Add(28);
                    eventFilterList.Add(29);
                    eventFilterList.Add(31);
                    eventFilterList.Add(c.ITEM_EMBEDDED_ASSIGNMENT);
                    eventFilterList.Add(c.ITEM_AJAX_GRADED_LAUNCH);
                    Syllabus syllabusObj = new Syllabus();
                    // Syllabus and Calendar are read from userHash again here. Both must hold
                    // boxed ints or the unboxing casts throw.
                    int SyllabusID2 = (int)userHash["Syllabus"];
                    int CalendarID = (int)userHash["Calendar"];
                    // The per-event lists are handed over to be filled in parallel. A false result
                    // stops the export with the feedback below, so this fill must succeed before
                    // any student row is written.
                    if (syllabusObj.fillEventArrayListsByCategory(SyllabusID2, CalendarID, eventFilterList,
                              eventIDList,
                              assignTypeList2,
                              dueList,
                              availList,
                              pointsPossibleList,
                              extraCreditList,
                              titleOrFileList,
                              downloadFileList,
                              uploadFileList,
                              submissionsAllowedList,
                              doubleCheckList,
                              contentList,
                              commentsList,
                              formList,
                              responseBodyArrayList,
                              userHash) == false)
                        {
                            AppendHtmlTotalFeedbackMessage(
                                "Export Grades Problem",
                                "Could not fill event ArrayLists.",
                                "Please report this problem to your Serf system staff.",
                                "",
                                "",
                                userHash,
                                responseBodyArrayList);
                            return;
                        }

                    /*
                     * Output each of the grades
                     */

                    for (int j = 0; j < lNames.Count; j++)
                        {
                            int status = (int)statuses[j];
                            // Only roster entries whose status value is above 4 get a row; all
                            // others are skipped without output.
                            if (status > 4)
                                {
                                    int userID = (int)userIDs[j];

                                    // Fill ArrayLists with most recent record for this studentID

                                    ArrayList studentEventIDList = new ArrayList();
                                    // Parallel per-record lists for one student, filled by
                                    // fillRecordsArrayListsForStudentWithMostRecentRecord. The
                                    // grade logic below reads only the event ID and answer lists,
                                    // matching them by index.
                                    ArrayList studentRecordIDList = new ArrayList();
                                    ArrayList studentDateTimeList = new ArrayList();
                                    ArrayList studentAnswerList = new ArrayList();
                                    ArrayList studentAssignTypeList = new ArrayList();
                                    ArrayList studentTableFlagList = new ArrayList();
                                    ArrayList studentQuestionList = new ArrayList();

                                    ArrayList studentMaterialKeyUsedList = new ArrayList();
                                    ArrayList studentSyllabusRecordsList = new ArrayList();

                                    if (recordsObj.fillRecordsArrayListsForStudentWithMostRecentRecord(userID, CourseID,
                                                    SyllabusID,
                                                    studentEventIDList,
                                                    studentRecordIDList,
                                                    studentAnswerList,
                                                    studentDateTimeList,
                                                    studentAssignTypeList,
                                                    studentTableFlagList,
                                                    studentQuestionList,
                                                    studentMaterialKeyUsedList,
                                                    studentSyllabusRecordsList,
                                                    responseBodyArrayList,
                                                    userHash) == false)
                                        {
                                            // A failed fill for any one student abandons the
                                            // export. The message names that student by decoded
                                            // last name.
                                            AppendHtmlTotalFeedbackMessage(
                                                "Export Grades Problem",
                                                "Could not fill records ArrayLists for the student named",
                                                ConvertHtmlHexCodesToChars((string)lNames[j], false),
                                                "&nbsp;",
                                                "Please report this problem to your Serf system staff.",
                                                userHash,
                                                responseBodyArrayList);
                                            return;
                                        }

                                    // Next analyze the record and ouput the line.

                                    outLine = "";

                                    // Each name is decoded from HTML hex codes and has its commas
                                    // replaced by spaces, so it stays in one column. A last name
                                    // stored as "Lee, Jr." is written as "Lee  Jr.".
                                    outLine += ReplaceSubstringInString(ConvertHtmlHexCodesToChars((string)lNames[j], false), ",", " ", userHash, responseBodyArrayList);
                                    outLine += ", " + ReplaceSubstringInString(ConvertHtmlHexCodesToChars((string)fNames[j], false), ",", " ", userHash, responseBodyArrayList);
                                    outLine += ", " + ReplaceSubstringInString(ConvertHtmlHexCodesToChars((string)serfNames[j], false), ",", " ", userHash, responseBodyArrayList);

                                    // Running totals for this row. totalPointsPossible sums the
                                    // weights of scored assignments. totalPoints sums weighted
                                    // scores, so totalPoints divided by totalPointsPossible is the
                                    // weighted average score. definiteEventID holds the index of
                                    // the matched record.
                                    int definiteEventID = 0;
                                    int totalPointsPossible = 0;
                                    int totalPoints = 0;

                                    // Set when any assignment has no record, an empty answer or
                                    // the IGradeSub marker. Once set, the Final Grade cell for
                                    // this student is I.
                                    bool missingComputationFlag = false;

                                    // Go through syllabus events list, look for request
                                    // in studentEventIDList, and output answer
                                    for (int i = 0; i < assignList.Count; i++)
                                        {
                                            int EventID = (int)assignList[i];

                                            int recordsEventID = -1;
                                            int pointsPossible = 0;
                                            int scorePoints = 0;
                                            string answer = "";

                                            bool temp = false;
                                            // Linear search for the first record in
                                            // studentEventIDList whose event ID equals this
                                            // assignment's. On a hit, definiteEventID is its
                                            // index; when the list runs out, both recordsEventID
                                            // and definiteEventID become -1. With record events
                                            // [7, 12, 12] and EventID 12, the search stops at
                                            // index 1.
                                            int j2 = -1;
                                            while (temp == false)
                                                {
                                                    j2++;
                                                    if (j2 >= studentEventIDList.Count)
                                                        {
                                                            recordsEventID = -1;
                                                            definiteEventID = -1;
                                                            temp = true;
                                                        }
                                                    else
                                                        {
                                                            int tempInt = (int)studentEventIDList[j2];
                                                            if (tempInt == EventID)
                                                                {
                                                                    recordsEventID = tempInt;
                                                                    definiteEventID = j2;
                                                                    temp = true;
                                                                }
                                                        }
                                                }
                                            // A found record supplies the answer. The weight comes
                                            // from eventList at syllabus index i, not from the
                                            // record.
                                            if (recordsEventID == EventID)
                                                {
                                                    // A stored null answer is treated as empty, which
                                                    // below marks the row incomplete and triggers the
                                                    // extra Records query.
                                                    answer = (string)studentAnswerList[definiteEventID];
                                                    if (answer == null)
                                                        {
                                                            answer = "";
                                                        }

                                                    pointsPossible = (int)eventList[i];
                                                    // Only a non-empty answer other than the marker
                                                    // counts toward the totals. Ungraded work therefore
                                                    // adds neither possible nor earned points, and the
                                                    // Average reflects scored work only.
                                                    if ((answer.CompareTo("") != 0) &&
                                                       (answer.CompareTo(IGradeSubForExport) != 0))
                                                        {
                                                            totalPointsPossible += pointsPossible;
                                                            // An answer of the form ptN is a raw point score:
                                                            // its weight joins the possible total and N times
                                                            // 100 joins totalPoints. With weight 20 and answer
                                                            // "pt15", this adds 20 and 1500, a 75 percent
                                                            // contribution. Text after pt that is not an integer
                                                            // makes Convert.ToInt32 throw FormatException.
                                                            if (answer.StartsWith("pt"))
                                                                {
                                                                    scorePoints = System.Convert.ToInt32(answer.Substring(2));
                                                                    totalPoints += scorePoints * 100;
                                                                }
                                                            else
                                                                {
                                                                    // Any other answer is mapped to points by
                                                                    // computePointsForGrade and multiplied by the
                                                                    // assignment's weight. If it returned 90 for an
                                                                    // answer on an event of weight 20, totalPoints would
                                                                    // grow by 1800. A result of -1 means the grade was
                                                                    // not recognized, and the export stops with that
                                                                    // answer shown.
                                                                    scorePoints = recordsObj.computePointsForGrade
                                                                                  (answer, userHash);
                                                                    if (scorePoints != -1)
                                                                        {
                                                                            totalPoints += scorePoints * pointsPossible;
                                                                        }
                                                                    else
                                                                        {
                                                                            AppendHtmlTotalFeedbackMessage(
                                                                                "Export Grades Error",
                                                                                "Grading routine could not handle" +
                                                                                " the grade:",
                                                                                answer,
                                                                                "&nbsp;",
                                                                                "Please report this problem to your" +
                                                                                " Serf system staff.",
                                                                                userHash,
                                                                                responseBodyArrayList);
                                                                            return;
                                                                        }
                                                                }
                                                        }

                                                    // This test is separate from the scoring test above,
                                                    // so the flag is set for a marked answer even though
                                                    // that answer added nothing to the totals.
                                                    if (answer.CompareTo(IGradeSubForExport) == 0)
                                                        {
                                                            missingComputationFlag = true;
                                                        }

                                                    // An empty answer adds nothing to the totals and
                                                    // always marks the row incomplete. The query below
                                                    // then reads that student's stored Answer values for
                                                    // the event.
                                                    if (answer.CompareTo("") == 0)
                                                        {
                                                            // Handle the case with an embedded answer
                                                            // whose record didn't explicitly store
                                                            // the answer.

                                                            missingComputationFlag = true;

                                                            // Selects every Records row for this user, course,
                                                            // syllabus and event, ordered by
                                                            // datalength(DateTime) and then DateTime. The
                                                            // integer IDs are concatenated into the SQL text.
                                                            sqlString = "Select Answer from Records where" +
                                                                        " UserID = " + userID +
                                                                        " and CourseID = " + CourseID +
                                                                        " and SyllabusID = " + SyllabusID +
                                                                        " and EventID = " + recordsEventID +
                                                                        " order by datalength(DateTime), DateTime";

                                                            dataReaderObj = SubmitSqlExecuteReader(sqlString,
                                                                                    true, userHash);
                                                            string tempString2 = "";
                                                            if (dataReaderObj != null)
                                                                {
                                                                    // Each row overwrites tempString2 with its trimmed
                                                                    // Answer, so after the loop it holds the value from
                                                                    // the last row in the query's order.
                                                                    while (dataReaderObj.Read())
                                                                        {
                                                                            // A DBNull Answer reads as null, so the null test
                                                                            // below also covers database NULL values.
                                                                            tempString2 = dataReaderObj["Answer"] as string;
                                                                            if (tempString2 != null)
                                                                                {
                                                                                    tempString2 = tempString2.Trim();
                                                                                }
                                                                            else
                                                                                {
                                                                                    tempString2 = "";
                                                                                }
                                                                        }
                                                                    // The reader is closed only when one was returned;
                                                                    // with a null reader, tempString2 stays empty.
                                                                    dataReaderObj.Close();
                                                                }
                                                        }
                                                }
                                            else
                                                {
                                                    // The student has no record on this event. That means
                                                    // this evaluation is incomplete because we can't
                                                    // analyze it.
                                                    missingComputationFlag = true;
                                                }

                                            // Display form of the answer cell. A ptN answer is
                                            // shown as the bare number N, and an answer that
                                            // IsStringAllNumeric accepts gets a percent sign. So
                                            // "pt15" prints as 15 and "92" prints as 92%. Other
                                            // answers print as they are stored.
                                            if (answer.StartsWith("pt"))
                                                {
                                                    answer = answer.Substring(2);
                                                }
                                            else
                                                {
                                                    if (IsStringAllNumeric(answer, userHash,
                                                                          responseBodyArrayList) == true)
                                                        {
                                                            answer += "%";
                                                        }
                                                }

                                            outLine += ", " + answer;
                                        }

                                    // Compute letter grade & percent & use the values
                                    string letterGrade = "";
                                    // The Average column is computeLetterGrade over whatever was
                                    // scored, even when some assignments were incomplete. With
                                    // nothing scored (totalPointsPossible 0), the cell stays
                                    // empty.
                                    if (totalPointsPossible > 0)
                                        {
                                            letterGrade =
                                                recordsObj.
                                                computeLetterGrade(totalPointsPossible,
                                                                   totalPoints,
                                                                   userHash);
                                        }
                                    outLine += ", " + letterGrade;

                                    string pct = "";
                                    // Both totals must be positive, so a student whose scored work
                                    // earned 0 gets an empty Percent cell rather than 0%.
                                    if ((totalPointsPossible > 0) && (totalPoints > 0))
                                        {
                                            tempString = "" + totalPointsPossible;
                                            // The integer totals are converted to float through
                                            // their string forms before dividing. With weights 10
                                            // and 20 and answers pt8 and pt15, totalPoints is 2300
                                            // and totalPointsPossible is 30. The quotient of about
                                            // 76.67 is formatted by RoundFloatToNearestDecimal
                                            // before the % is added.
                                            float divisor = (float)System.Convert.ToInt32(tempString);
                                            tempString = "" + totalPoints;
                                            float dividend = (float)System.Convert.ToInt32(tempString);
                                            float quotient = (float)(dividend / divisor);
                                            pct = RoundFloatToNearestDecimal(quotient) + "%";
                                        }
                                    outLine += ", " + pct;

                                    string finalGrade = "";
                                    if (missingComputationFlag == true)
                                        {
                                            finalGrade = "I";
                                        }
                                    else
                                        {
                                            finalGrade = recordsObj.
                                                         computeLetterGrade(totalPointsPossible,
                                                                 totalPoints,
                                                                 userHash);
                                        }

                                    outLine += ", " + finalGrade;

                                    // Each row's byte count is added as it is written, so
                                    // contentLength covers the header and every student row by the
                                    // time the header is set.
                                    Response.Write(outLine + "\r\n");
                                    contentLength += Response.ContentEncoding.GetByteCount(outLine + "\r\n");

                                    studentEventIDList.Clear();
                                    studentRecordIDList.Clear();
                                    studentAnswerList.Clear();
                                    studentDateTimeList.Clear();
                                    studentAssignTypeList.Clear();
                                    studentTableFlagList.Clear();
                                    studentQuestionList.Clear();

                                    studentMaterialKeyUsedList.Clear();
                                    studentSyllabusRecordsList.Clear();
                                }
                        }
                }

            // Close file and send it

            Response.AddHeader("content-length", contentLength.ToString());
            // Flush sends the buffered CSV and Close ends the connection, so nothing else reaches
            // this response afterwards.
            Response.Flush();
            Response.Close();
            // The key is removed before Add because Hashtable.Add throws when the key already
            // exists. After a served file, ServedLocalFile is left set to true.
            userHash.Remove("ServedLocalFile");
            userHash.Add("ServedLocalFile", true);
        }

        /// <summary>
        /// Builds a fixed-layout text export of final grades for the CourseID given in the request:
        /// one line per roster student with status above 4, wrapped in &lt;pre&gt; tags in
        /// responseBodyArrayList. Eight fields (first name, last name, ticket, grade, prefix,
        /// suffix, section and term) are placed by their ExportOrder values 1 through 8. Each
        /// field's own column, leader, terminator, feed and justify settings go to
        /// addElementToExportString. The grade field is the final grade only.
        /// </summary>
        public void exportGrades(Hashtable userHash,
                                        ArrayList responseBodyArrayList)
        {
            string sqlString = null;

            // Values are read through the HttpRequest indexer, which looks in the query string,
            // form fields, cookies and server variables in turn. A value that was not sent reads
            // as null.
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];

            //CourseID, ExportColumnOrder, etc.

            string courseID = Request["CourseID"];
            // Each of the eight fields has seven settings named <Field>ExportOrder, StartColumn,
            // EndColumn, Leader, Terminator, LinesToFeed and Justify. Only the course ID and the
            // ExportOrder values are required.
            string firstNameExportOrder = Request["FirstNameExportOrder"];
            string firstNameStartColumn = Request["FirstNameStartColumn"]; ;
            string firstNameEndColumn = Request["FirstNameEndColumn"];
            string firstNameLeader = Request["FirstNameLeader"];
            string firstNameTerminator = Request["FirstNameTerminator"];
            string firstNameLinesToFeed = Request["FirstNameLinesToFeed"];
            string firstNameJustify = Request["FirstNameJustify"];
            string lastNameExportOrder = Request["LastNameExportOrder"];
            string lastNameStartColumn = Request["LastNameStartColumn"];
            string lastNameEndColumn = Request["LastNameEndColumn"];
            string lastNameLeader = Request["LastNameLeader"];
            string lastNameTerminator = Request["LastNameTerminator"];
            string lastNameLinesToFeed = Request["LastNameLinesToFeed"];
            string lastNameJustify = Request["LastNameJustify"];
            string ticketExportOrder = Request["TicketExportOrder"];
            string ticketStartColumn = Request["TicketStartColumn"];
            string ticketEndColumn = Request["TicketEndColumn"];
            string ticketLeader = Request["TicketLeader"];
            string ticketTerminator = Request["TicketTerminator"];
            string ticketLinesToFeed = Request["TicketLinesToFeed"];
            string ticketJustify = Request["TicketJustify"];
            string gradeExportOrder = Request["GradeExportOrder"];
            string gradeStartColumn = Request["GradeStartColumn"];
            string gradeEndColumn = Request["GradeEndColumn"];
            string gradeLeader = Request["GradeLeader"];
            string gradeTerminator = Request["GradeTerminator"];
            string gradeLinesToFeed = Request["GradeLinesToFeed"];
            string gradeJustify = Request["GradeJustify"];
            string prefixExportOrder = Request["PrefixExportOrder"];
            string prefixStartColumn = Request["PrefixStartColumn"];
            string prefixEndColumn = Request["PrefixEndColumn"];
            string prefixLeader = Request["PrefixLeader"];
            string prefixTerminator = Request["PrefixTerminator"];
            string prefixLinesToFeed = Request["PrefixLinesToFeed"];
            string prefixJustify = Request["PrefixJustify"];
            string suffixExportOrder = Request["SuffixExportOrder"];
            string suffixStartColumn = Request["SuffixStartColumn"];
            string suffixEndColumn = Request["SuffixEndColumn"];
            string suffixLeader = Request["SuffixLeader"];
            string suffixTerminator = Request["SuffixTerminator"];
            string suffixLinesToFeed = Request["SuffixLinesToFeed"];
            string suffixJustify = Request["SuffixJustify"];
            string sectionExportOrder = Request["SectionExportOrder"];
            string sectionStartColumn = Request["SectionStartColumn"];
            string sectionEndColumn = Request["SectionEndColumn"];
            string sectionLeader = Request["SectionLeader"];
            string sectionTerminator = Request["SectionTerminator"];
            string sectionLinesToFeed = Request["SectionLinesToFeed"];
            string sectionJustify = Request["SectionJustify"];
            string termExportOrder = Request["TermExportOrder"];
            string termStartColumn = Request["TermStartColumn"];
            string termEndColumn = Request["TermEndColumn"];
            string termLeader = Request["TermLeader"];
            string termTerminator = Request["TermTerminator"];
            string termLinesToFeed = Request["TermLinesToFeed"];
            string termJustify = Request["TermJustify"];

            // Check for some common mistakes. They are:
            // 1. Leaving a primary field blank, such as export order.
            // 2. Not setting any export orders.
            // 3. Setting same export order for more than one field.
            // 4. Setting export order above number of fields or below 1.

            if ((courseID == null) || (courseID.CompareTo("") == 0) ||
                (firstNameExportOrder == null) || (firstNameExportOrder.CompareTo("") == 0) ||
                (lastNameExportOrder == null) || (lastNameExportOrder.CompareTo("") == 0) ||
                (ticketExportOrder == null) || (ticketExportOrder.CompareTo("") == 0) ||
                (gradeExportOrder == null) || (gradeExportOrder.CompareTo("") == 0) ||
                (prefixExportOrder == null) || (prefixExportOrder.CompareTo("") == 0) ||
                (suffixExportOrder == null) || (suffixExportOrder.CompareTo("") == 0) ||
                (sectionExportOrder == null) || (sectionExportOrder.CompareTo("") == 0) ||
                (termExportOrder == null) || (termExportOrder.CompareTo("") == 0))
                {
                    // Reached when the course ID or any of the eight ExportOrder values is null or
                    // empty. The other per-field settings are optional and get defaults below.
                    AppendHtmlTotalFeedbackMessage(
                        "Export Grades",
                        "A field was left blank on the Export Grades form.",
                        "The grades cannot be exported.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // Optional settings get defaults when absent: start and end columns become "-1",
            // leaders and terminators the empty string, justification "left" and lines to feed
            // "0". The values stay strings for addElementToExportString, and none of them is null
            // after this block.
            if ((firstNameStartColumn == null) || (firstNameStartColumn.CompareTo("") == 0))
                {
                    firstNameStartColumn = "-1";
                }

            if ((firstNameEndColumn == null) || (firstNameEndColumn.CompareTo("") == 0))
                {
                    firstNameEndColumn = "-1";
                }

            if ((firstNameLeader == null) || (firstNameLeader.CompareTo("") == 0))
                {
                    firstNameLeader = "";
                }

            if ((firstNameTerminator == null) || (firstNameTerminator.CompareTo("") == 0))
                {
                    firstNameTerminator = "";
                }

            if ((firstNameJustify == null) || (firstNameJustify.CompareTo("") == 0))
                {
                    firstNameJustify = "left";
                }

            if ((firstNameLinesToFeed == null) || (firstNameLinesToFeed.CompareTo("") == 0))
                {
                    firstNameLinesToFeed = "0";
                }

            if ((lastNameStartColumn == null) || (lastNameStartColumn.CompareTo("") == 0))
                {
                    lastNameStartColumn = "-1";
                }

            if ((lastNameEndColumn == null) || (lastNameEndColumn.CompareTo("") == 0))
                {
                    lastNameEndColumn = "-1";
                }

            if ((lastNameLeader == null) || (lastNameLeader.CompareTo("") == 0))
                {
                    lastNameLeader = "";
                }

            if ((lastNameTerminator == null) || (lastNameTerminator.CompareTo("") == 0))
                {
                    lastNameTerminator = "";
                }

            if ((lastNameJustify == null) || (lastNameJustify.CompareTo("") == 0))
                {
                    lastNameJustify = "left";
                }

            if ((lastNameLinesToFeed == null) || (lastNameLinesToFeed.CompareTo("") == 0))
                {
                    lastNameLinesToFeed = "0";
                }

            if ((ticketStartColumn == null) || (ticketStartColumn.CompareTo("") == 0))
                {
                    ticketStartColumn = "-1";
                }

            if ((ticketEndColumn == null) || (ticketEndColumn.CompareTo("") == 0))
                {
                    ticketEndColumn = "-1";
                }

            if ((ticketLeader == null) || (ticketLeader.CompareTo("") == 0))
                {
                    ticketLeader = "";
                }

            if ((ticketTerminator == null) || (ticketTerminator.CompareTo("") == 0))
                {
                    ticketTerminator = "";
                }

            if ((ticketJustify == null) || (ticketJustify.CompareTo("") == 0))
                {
                    ticketJustify = "left";
                }

            if ((ticketLinesToFeed == null) || (ticketLinesToFeed.CompareTo("") == 0))
                {
                    ticketLinesToFeed = "0";
                }

            if ((gradeStartColumn == null) || (gradeStartColumn.CompareTo("") == 0))
                {
                    gradeStartColumn = "-1";
                }

            if ((gradeEndColumn == null) || (gradeEndColumn.CompareTo("") == 0))
                {
                    gradeEndColumn = "-1";
                }

            if ((gradeLeader == null) || (gradeLeader.CompareTo("") == 0))
                {
                    gradeLeader = "";
                }

            if ((gradeTerminator == null) || (gradeTerminator.CompareTo("") == 0))
                {
                    gradeTerminator = "";
                }

            if ((gradeJustify == null) || (gradeJustify.CompareTo("") == 0))
                {
                    gradeJustify = "left";
                }

            if ((gradeLinesToFeed == null) || (gradeLinesToFeed.CompareTo("") == 0))
                {
                    gradeLinesToFeed = "0";
                }

            if ((prefixStartColumn == null) || (prefixStartColumn.CompareTo("") == 0))
                {
                    prefixStartColumn = "-1";
                }

            if ((prefixEndColumn == null) || (prefixEndColumn.CompareTo("") == 0))
                {
                    prefixEndColumn = "-1";
                }

            if ((prefixLeader == null) || (prefixLeader.CompareTo("") == 0))
                {
                    prefixLeader = "";
                }

            if ((prefixTerminator == null) || (prefixTerminator.CompareTo("") == 0))
                {
                    prefixTerminator = "";
                }

            if ((prefixJustify == null) || (prefixJustify.CompareTo("") == 0))
                {
                    prefixJustify = "left";
                }

            if ((prefixLinesToFeed == null) || (prefixLinesToFeed.CompareTo("") == 0))
                {
                    prefixLinesToFeed = "0";
                }

            if ((suffixStartColumn == null) || (suffixStartColumn.CompareTo("") == 0))
                {
                    suffixStartColumn = "-1";
                }

            if ((suffixEndColumn == null) || (suffixEndColumn.CompareTo("") == 0))
                {
                    suffixEndColumn = "-1";
                }

            if ((suffixLeader == null) || (suffixLeader.CompareTo("") == 0))
                {
                    suffixLeader = "";
                }

            if ((suffixTerminator == null) || (suffixTerminator.CompareTo("") == 0))
                {
                    suffixTerminator = "";
                }

            if ((suffixJustify == null) || (suffixJustify.CompareTo("") == 0))
                {
                    suffixJustify = "left";
                }

            if ((suffixLinesToFeed == null) || (suffixLinesToFeed.CompareTo("") == 0))
                {
                    suffixLinesToFeed = "0";
                }

            if ((sectionStartColumn == null) || (sectionStartColumn.CompareTo("") == 0))
                {
                    sectionStartColumn = "-1";
                }

            if ((sectionEndColumn == null) || (sectionEndColumn.CompareTo("") == 0))
                {
                    sectionEndColumn = "-1";
                }

            if ((sectionLeader == null) || (sectionLeader.CompareTo("") == 0))
                {
                    sectionLeader = "";
                }

            if ((sectionTerminator == null) || (sectionTerminator.CompareTo("") == 0))
                {
                    sectionTerminator = "";
                }

            if ((sectionJustify == null) || (sectionJustify.CompareTo("") == 0))
                {
                    sectionJustify = "left";
                }

            if ((sectionLinesToFeed == null) || (sectionLinesToFeed.CompareTo("") == 0))
                {
                    sectionLinesToFeed = "0";
                }

            if ((termStartColumn == null) || (termStartColumn.CompareTo("") == 0))
                {
                    termStartColumn = "-1";
                }

            if ((termEndColumn == null) || (termEndColumn.CompareTo("") == 0))
                {
                    termEndColumn = "-1";
                }

            if ((termLeader == null) || (termLeader.CompareTo("") == 0))
                {
                    termLeader = "";
                }

            if ((termTerminator == null) || (termTerminator.CompareTo("") == 0))
                {
                    termTerminator = "";
                }

            if ((termJustify == null) || (termJustify.CompareTo("") == 0))
                {
                    termJustify = "left";
                }

            if ((termLinesToFeed == null) || (termLinesToFeed.CompareTo("") == 0))
                {
                    termLinesToFeed = "0";
                }

            // Check for redundant export order definitions.

            if ((firstNameExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (firstNameExportOrder.CompareTo(termExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (lastNameExportOrder.CompareTo(termExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (ticketExportOrder.CompareTo(termExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (gradeExportOrder.CompareTo(termExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (prefixExportOrder.CompareTo(termExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(sectionExportOrder) == 0) ||
                (suffixExportOrder.CompareTo(termExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (sectionExportOrder.CompareTo(termExportOrder) == 0) ||
                (termExportOrder.CompareTo(lastNameExportOrder) == 0) ||
                (termExportOrder.CompareTo(ticketExportOrder) == 0) ||
                (termExportOrder.CompareTo(gradeExportOrder) == 0) ||
                (termExportOrder.CompareTo(prefixExportOrder) == 0) ||
                (termExportOrder.CompareTo(suffixExportOrder) == 0) ||
                (termExportOrder.CompareTo(sectionExportOrder) == 0))
                {
                    // Reached when any two of the eight ExportOrder values are the same text;
                    // every pair of fields is compared. With eight distinct values written as the
                    // digits 1 to 8, each position from 1 to 8 is used once.
                    AppendHtmlTotalFeedbackMessage(
                        "Export Grades",
                        "Each element to be imported must have",
                        "a unique arrival order.",
                        "The roster cannot be imported because your",
                        "Export Grades form had redundant arrival orders.",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // maxColumnValue is both the upper bound for the order values and the number of
            // positions the layout loop visits, one per exportable field.
            int maxColumnValue = 8;
            // numericValueOfStringExceedsBounds is asked, for each order value, whether it lies
            // outside 1 to maxColumnValue. Any true result stops the export.
            if ((numericValueOfStringExceedsBounds(firstNameExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(lastNameExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(ticketExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(gradeExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(prefixExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(suffixExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(sectionExportOrder, 1, maxColumnValue) == true) ||
                (numericValueOfStringExceedsBounds(termExportOrder, 1, maxColumnValue) == true))
                {
                    AppendHtmlTotalFeedbackMessage(
                        "Export grades",
                        "The export order values must equal 1 through 8.",
                        "The grades cannot be exported because your",
                        "Export Grades form had other arrival values.",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // Do not export grades if this user is not a course instructor.

            int CourseID = System.Convert.ToInt32(courseID);

            // The course ID has been converted from the request text just above. The same Records
            // instance then serves the permission check, assignment collection, record fills,
            // scoring and letter grades for the rest of the method.
            Records recordsObj = new Records();
            if (recordsObj.isThisUserPermittedAccessToGradesInCourse(CourseID,
                                       userHash,
                                       responseBodyArrayList) == false)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "Access to Grades Denied",
                        "You are not authorized to access grades in this course.",
                        "If you think you should be, consult your Serf system staff.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            Roster rosterObj = new Roster();

            // SyllabusID and RosterID stay 0 if no Courses row is read, which the checks below
            // report as no syllabus assigned.
            int SyllabusID = 0;
            int RosterID = 0;
            string prefix = ""; string suffix = ""; string sect = ""; string term = "";
            // Reads the course's syllabus and roster plus the four text values exported as prefix,
            // suffix, section and term. These are course-level, so they are identical on every
            // student's line.
            sqlString = "Select SyllabusID, RosterID, Prefix, Suffix, Sect, Term from Courses where CourseID = " + CourseID;
            SqlDataReader reader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (reader != null)
                {
                    // Only the first returned row is used.
                    if (reader.Read())
                        {
                            SyllabusID = (int)reader["SyllabusID"];
                            RosterID = (int)reader["RosterID"];
                            // A DBNull column reads as null, so the null branches also cover
                            // database NULL values.
                            prefix = reader["Prefix"] as string;
                            if (prefix != null) prefix = prefix.Trim(); else prefix = "";
                            suffix = reader["Suffix"] as string;
                            if (suffix != null) suffix = suffix.Trim(); else suffix = "";
                            sect = reader["Sect"] as string;
                            if (sect != null) sect = sect.Trim(); else sect = "";
                            term = reader["Term"] as string;
                            if (term != null) term = term.Trim(); else term = "";
                        }
                    reader.Close();
                }

            // SyllabusID is checked before RosterID, so a course lacking both reports the missing
            // syllabus.
            if (SyllabusID == 0)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "No Syllabus Assigned",
                        "There is no syllabus assigned to this course.",
                        "Therefore, you cannot export grades at this time.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            if (RosterID == 0)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "No Roster Assigned",
                        "There is no roster assigned to this course.",
                        "Therefore, you cannot export grades at this time.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // Fill ArrayLists with syllabus events to output

            ArrayList syllabusEventIDList = new ArrayList();
            // Parallel syllabus lists, as in the CSV export. syllabusEventWeightList supplies each
            // event's weight at the same index as its ID.
            ArrayList syllabusAssignTypeList = new ArrayList();
            ArrayList titleModuleList = new ArrayList();
            ArrayList assignMaxList = new ArrayList();
            ArrayList syllabusEventWeightList = new ArrayList();

            if (recordsObj.collectAssignmentsIntoArrayLists(SyllabusID,
                            syllabusEventIDList,
                            syllabusAssignTypeList,
                            titleModuleList,
                            assignMaxList,
                            syllabusEventWeightList,
                            userHash,
                            responseBodyArrayList) == false)
                {
                    return;
                }

            // Fill ArrayLists with roster information

            ArrayList lastNameList = new ArrayList();
            ArrayList firstNameList = new ArrayList();
            ArrayList userIDList = new ArrayList();
            ArrayList serfNameList = new ArrayList();
            ArrayList statusList = new ArrayList();
            ArrayList passwordList = new ArrayList();
            ArrayList ticketList = new ArrayList();

            // The roster lists are filled in parallel by index, and the seventh list, named
            // ticketList here, supplies the ticket field. An empty roster yields no lines and
            // leads to the no-grades message below.
            rosterObj.fillUserInfoArrayListsForRoster(RosterID,
                              lastNameList,
                              firstNameList,
                              userIDList,
                              serfNameList,
                              statusList,
                              passwordList,
                              ticketList,
                              responseBodyArrayList,
                              userHash);

            // Fill ArrayLists with most recent record for each student

            ArrayList studentEventIDList = new ArrayList();
            // Unlike in the CSV export, these per-student record lists are created once and reused
            // for every student, so they are cleared after each line is built.
            ArrayList studentRecordIDList = new ArrayList();
            ArrayList studentDateTimeList = new ArrayList();
            ArrayList studentAnswerList = new ArrayList();
            ArrayList studentAssignTypeList = new ArrayList();
            ArrayList studentTableFlagList = new ArrayList();
            ArrayList studentQuestionList = new ArrayList();

            ArrayList studentMaterialKeyUsedList = new ArrayList();
            ArrayList studentSyllabusRecordsList = new ArrayList();

            // Same marker rule as the CSV export: answers equal to IGradeSubForExport count as
            // ungraded and force a final grade of I.
            string IGradeSubForExport = "I";
            string IGradeSub = (string)userHash["IGradeSub"];
            if ((IGradeSub != null) && (IGradeSub != ""))
                {
                    IGradeSubForExport = IGradeSub;
                }

            // Working variables are declared once for the whole roster loop. The totals,
            // definiteEventID and the incomplete flag are reset for each student.
            int userID = -1, scorePoints = 0, pointsPossible = -1, tempInt, definiteEventID, k, k2;
            int syllabusEventID = -1, recordsEventID = -1, totalPointsPossible = 0, totalPoints = 0;
            // Counts the lines written. A count of zero after the loop replaces the text block
            // with a feedback page.
            int exportedCount = 0;
            string answer = null, finalGrade = null;
            bool missingComputationFlag, temp;

            // Output one line per student

            responseBodyArrayList.Clear();
            // Inside <pre> the browser keeps spaces and line breaks, so padded fields display at
            // the columns they were laid out in.
            responseBodyArrayList.Add("<pre>");

            for (int j = 0; j < lastNameList.Count; j++)
                {
                    int status = (int)statusList[j];
                    // Same status filter as the CSV export: only entries above 4 are exported.
                    if (status > 4)
                        {
                            missingComputationFlag = false;

                            // Grab records for present user

                            String firstName = (string)firstNameList[j];
                            // Names are used as stored when building the line; only the failure
                            // message below decodes HTML hex codes.
                            String lastName = (string)lastNameList[j];
                            userID = (int)userIDList[j];

                            if (recordsObj.fillRecordsArrayListsForStudentWithMostRecentRecord(userID, CourseID,
                                            SyllabusID,
                                            studentEventIDList,
                                            studentRecordIDList,
                                            studentAnswerList,
                                            studentDateTimeList,
                                            studentAssignTypeList,
                                            studentTableFlagList,
                                            studentQuestionList,
                                            studentMaterialKeyUsedList,
                                            studentSyllabusRecordsList,
                                            responseBodyArrayList,
                                            userHash) == false)
                                {
                                    // A failed fill discards the partial <pre> text and builds a
                                    // full HTML page, with menu bar and banner, around the
                                    // feedback. The page names the student as "Last, First".
                                    responseBodyArrayList.Clear();
                                    BeginHtmlFile(responseBodyArrayList, true, userHash);
                                    AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
                                    AppendHtmlBanner(userHash, 1, responseBodyArrayList);
                                    string tempString5 = lastName + ", " + firstName;
                                    AppendHtmlTotalFeedbackMessage(
                                        "Export Grades Problem",
                                        "Could not fill records ArrayLists for the student named",
                                        ConvertHtmlHexCodesToChars(tempString5, false),
                                        "&nbsp;",
                                        "Please report this problem to your Serf system staff.",
                                        userHash,
                                        responseBodyArrayList);
                                    return;
                                }

                            // Find appropriate record in for specific
                            // assignment listed in syllabus-event

                            definiteEventID = 0; totalPointsPossible = 0; totalPoints = 0;

                            // Go through syllabus events list, look for request
                            // in studentEventIDList, and total the grades

                            for (k = 0; k < syllabusEventIDList.Count; k++)
                                {
                                    syllabusEventID = (int)syllabusEventIDList[k];

                                    temp = false;
                                    k2 = -1;

                                    // Same first-match linear search as the CSV export. A miss
                                    // leaves definiteEventID at -1, which the next test turns into
                                    // an incomplete grade.
                                    while (temp == false)
                                        {
                                            k2++;
                                            if (k2 >= studentEventIDList.Count)
                                                {
                                                    recordsEventID = -1;
                                                    definiteEventID = -1;
                                                    temp = true;
                                                }
                                            else
                                                {
                                                    tempInt = (int)studentEventIDList[k2];
                                                    if (tempInt == syllabusEventID)
                                                        {
                                                            recordsEventID = tempInt;
                                                            definiteEventID = k2;
                                                            temp = true;
                                                        }
                                                }
                                        }

                                    // definiteEventID is -1 only after a miss, because the search
                                    // sets it afresh for every assignment.
                                    if (definiteEventID == -1)
                                        {
                                            // The student has no record on this event. That means
                                            // this evaluation is incomplete because we can't
                                            // analyze it.
                                            missingComputationFlag = true;
                                        }
                                    else if (recordsEventID == syllabusEventID)
                                        {
                                            // As in the CSV export, a null stored answer is
                                            // treated as empty.
                                            answer = (string)studentAnswerList[definiteEventID];
                                            if (answer == null)
                                                {
                                                    answer = "";
                                                }

                                            // The weight comes from the syllabus list at index k,
                                            // matching the event being scored.
                                            pointsPossible = (int)syllabusEventWeightList[k];
                                            // Scoring follows the CSV export's rules. ptN adds N
                                            // times 100, any other answer adds
                                            // computePointsForGrade's value times the weight, and
                                            // the weight joins the possible total only for
                                            // non-empty, non-marker answers.
                                            if ((answer.CompareTo("") != 0) && (answer.CompareTo(IGradeSubForExport) != 0))
                                                {
                                                    totalPointsPossible += pointsPossible;
                                                    if (answer.StartsWith("pt"))
                                                        {
                                                            scorePoints = System.Convert.ToInt32(answer.Substring(2));
                                                            totalPoints += scorePoints * 100;
                                                        }
                                                    else
                                                        {
                                                            scorePoints = recordsObj.computePointsForGrade(answer, userHash);
                                                            if (scorePoints != -1)
                                                                {
                                                                    totalPoints += scorePoints * pointsPossible;
                                                                }
                                                            else
                                                                {
                                                                    // An unrecognized grade discards every line built so
                                                                    // far and replaces them with a full error page
                                                                    // showing the answer.
                                                                    responseBodyArrayList.Clear();
                                                                    BeginHtmlFile(responseBodyArrayList, true, userHash);
                                                                    AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
                                                                    AppendHtmlBanner(userHash, 1, responseBodyArrayList);
                                                                    AppendHtmlTotalFeedbackMessage(
                                                                          "Export Grades Grading Error",
                                                                          "Grading routine could not handle the grade:",
                                                                          answer,
                                                                          "&nbsp;",
                                                                          "Please report this problem to your Serf system staff.",
                                                                          userHash,
                                                                          responseBodyArrayList);
                                                                    return;
                                                                }
                                                        }
                                                }

                                            // Empty and marker answers both make the final grade
                                            // I. Unlike the CSV export, no Records query is made
                                            // for an empty answer.
                                            if ((answer.CompareTo("") == 0) || (answer.CompareTo(IGradeSubForExport) == 0))
                                                {
                                                    missingComputationFlag = true;
                                                }
                                        }
                                    else
                                        {
                                            missingComputationFlag = true;
                                        }
                                }

                            // Only the final grade is exported here; no average or percent is
                            // placed in the text layout.
                            if (missingComputationFlag == true)
                                {
                                    finalGrade = "I";
                                }
                            else
                                {
                                    finalGrade = recordsObj.computeLetterGrade(totalPointsPossible,
                                                         totalPoints,
                                                         userHash);
                                }

                            string outItem = "";

                            // Visits positions 1 through maxColumnValue and appends whichever
                            // field holds each position, so fields appear in ExportOrder sequence
                            // whatever the order of the tests. Matching compares text, so an order
                            // must be written exactly as one of "1" to "8" to be placed. With the
                            // grade at 1 and the last name at 2, the grade is added first.
                            int order = 0;
                            while (order < maxColumnValue)
                                {
                                    order++;

                                    string orderString = "" + order;

                                    if (firstNameExportOrder.CompareTo(orderString) == 0)
                                        {
                                            // addElementToExportString receives the line built so
                                            // far in outItem together with the field's settings.
                                            // Its return value replaces outItem, so each placed
                                            // field builds on the previous ones.
                                            outItem = addElementToExportString(firstName, outItem, firstNameStartColumn, firstNameEndColumn, firstNameLeader, firstNameTerminator, firstNameLinesToFeed, firstNameJustify, userHash);
                                        }
                                    else if (lastNameExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(lastName, outItem, lastNameStartColumn, lastNameEndColumn, lastNameLeader, lastNameTerminator, lastNameLinesToFeed, lastNameJustify, userHash);
                                        }
                                    else if (ticketExportOrder.CompareTo(orderString) == 0)
                                        {
                                            // The ticket is unboxed from the roster's seventh list
                                            // at index j, the same position the CSV export calls
                                            // barcodes.
                                            string ticket = (string)ticketList[j];
                                            outItem = addElementToExportString(ticket, outItem, ticketStartColumn, ticketEndColumn, ticketLeader, ticketTerminator, ticketLinesToFeed, ticketJustify, userHash);
                                        }
                                    else if (gradeExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(finalGrade, outItem, gradeStartColumn, gradeEndColumn, gradeLeader, gradeTerminator, gradeLinesToFeed, gradeJustify, userHash);
                                        }
                                    else if (prefixExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(prefix, outItem, prefixStartColumn, prefixEndColumn, prefixLeader, prefixTerminator, prefixLinesToFeed, prefixJustify, userHash);
                                        }
                                    else if (suffixExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(suffix, outItem, suffixStartColumn, suffixEndColumn, suffixLeader, suffixTerminator, suffixLinesToFeed, suffixJustify, userHash);
                                        }
                                    else if (sectionExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(sect, outItem, sectionStartColumn, sectionEndColumn, sectionLeader, sectionTerminator, sectionLinesToFeed, sectionJustify, userHash);
                                        }
                                    else if (termExportOrder.CompareTo(orderString) == 0)
                                        {
                                            outItem = addElementToExportString(term, outItem, termStartColumn, termEndColumn, termLeader, termTerminator, termLinesToFeed, termJustify, userHash);
                                        }
                                }

                            // Every line ends in a single carriage return before it is appended. A
                            // trailing "\r\n" is cut to "\r" by dropping its last character;
                            // otherwise "\r" is added. So "Lee   B\r\n" and "Lee   B" both become
                            // "Lee   B\r".
                            if (outItem.EndsWith("\r\n"))
                                {
                                    outItem = outItem.Substring(0, outItem.Length - 1);
                                }
                            else
                                {
                                    outItem += "\r";
                                }
                            // Adds the finished line to responseBodyArrayList inside the open
                            // <pre> block, using the screen text color from c.SCREENTEXTCOLOR.
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, outItem, false, responseBodyArrayList);
                            exportedCount++;

                            // The lists are emptied so this student's entries are not left in them
                            // when the next student's fill runs.
                            studentEventIDList.Clear();
                            studentRecordIDList.Clear();
                            studentDateTimeList.Clear();
                            studentAnswerList.Clear();
                            studentAssignTypeList.Clear();
                            studentTableFlagList.Clear();
                            studentQuestionList.Clear();
                            studentMaterialKeyUsedList.Clear();
                            studentSyllabusRecordsList.Clear();
                        }
                }

            // Handle case where there was nothing to send. Display some HTML!

            if (exportedCount == 0)
                {
                    // With no exported line, the body holds only the opening <pre>. It is replaced
                    // by a full feedback page, and the return skips the closing </pre>.
                    responseBodyArrayList.Clear();
                    BeginHtmlFile(responseBodyArrayList, true, userHash);
                    AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
                    AppendHtmlBanner(userHash, 1, responseBodyArrayList);
                    AppendHtmlTotalFeedbackMessage(
                        "Export Grades Problem",
                        "Could not export any grades because",
                        "this course roster has no grades to report.",
                        "",
                        "",
                        userHash,
                        responseBodyArrayList);
                    return;
                }

            // Complete text block

            responseBodyArrayList.Add("</pre>");
        }
    }
}
