/*
 * Builds the instructor's page for grading one student's submission to one syllabus event, and
 * appends its HTML to responseBodyArrayList. Control runs from top to bottom in stages. First it
 * reads the ID fields from the command, checks grading permission and the student's enrollment,
 * then reads the student's name and every record the student has for the event. Next it locates
 * the event in the cached syllabus and calendar to find the date the event was deployed; that
 * date, the event's deadline and any module window decide whether a late notice appears. The page
 * ends with a form that posts a comment, a letter, percent or points grade, and a retry choice
 * back to the SubmitGrade command.
 */
using static Serf.c;
using System;
using System.Collections;
using System.IO;
using System.Globalization;
using System.Net.Mail;
using System.Resources;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Serf
{
    /// <summary>
    /// This is Serf's Records class.  It implements most, but not all, functions regarding Serf records.
    /// </summary>
    public partial class Records : Utility
    {
        /// <summary>
        /// Expects userHash to carry at least HttpContext, ID, Type and Command, plus optional
        /// display preferences. Nothing is returned: every piece of output is appended to
        /// responseBodyArrayList in page order. Three cases append a feedback message and return
        /// early: a failed permission check, a non-numeric ID field, or a student missing from the
        /// course roster. A null reader from the answer query returns without any message.
        /// </summary>
        public void displayGradeSpecificEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext httpcontext = (HttpContext)(userHash["HttpContext"]);
            int currentUserID = (int)(userHash["ID"]);
            // currentUserID and userType describe the grader, not the student being graded, and
            // are passed on only to the embedded-assignment text replacement below.
            int userType = (int)(userHash["Type"]);
            int rosterID = -1;
            int instructorIDForThisCourse = -1;
            int calendarIDForThisCourse = -1;
            string sql = null;
            bool generateWindowTargetClauses = true;
            // Only the value "yes", in any letter case, turns off target="_blank" on the gradebook
            // link at the end of the page; a missing key or any other value keeps the new-window
            // link.
            string noChildWindowsInGradebook = (string)(userHash["NoChildWindowsInGradebook"]);
            if (
                    (noChildWindowsInGradebook != null)
                    &&
                    (noChildWindowsInGradebook.ToLower().Equals("yes"))
               )
            {
                generateWindowTargetClauses = false;
            }
            Exam exam = new Exam();
            /* the command holds <USERID>.<COURSEID>.<SYLLABUSID>.<EVENTID>.<EVENTTYPE>~<EVENTSTATUS> after its prefix */
            string command = (string)(userHash["Command"]);
            // After a ten-character prefix, the command holds five period-separated fields and a
            // tilde-separated status. Each field is cut out by searching for the next period from
            // the start of the previous field. For a tail of "12.34.56.78.9~1" the fields come out
            // as user "12", course "34", syllabus "56", event "78", type "9" and status "1". If a
            // period is missing, IndexOf returns -1, Substring receives a negative length and
            // throws ArgumentOutOfRangeException.
            int commandIndexOfNextPeriod = command.IndexOf('.');
            string userIDString = command.Substring(10, (commandIndexOfNextPeriod - 10));
            int commandIndexStartOfNextField = commandIndexOfNextPeriod + 1;
            commandIndexOfNextPeriod = command.IndexOf('.', commandIndexStartOfNextField);
            string courseIDString = command.Substring(commandIndexStartOfNextField, (commandIndexOfNextPeriod - commandIndexStartOfNextField));
            // The course ID is converted right away because the permission check below needs it as
            // a number before the other fields are validated; Convert.ToInt32 throws
            // FormatException on anything that is not an integer.
            int courseIDValue = Convert.ToInt32(courseIDString);
            commandIndexStartOfNextField = commandIndexOfNextPeriod + 1;
            commandIndexOfNextPeriod = command.IndexOf('.', commandIndexStartOfNextField);
            string syllabusIDString = command.Substring(commandIndexStartOfNextField, (commandIndexOfNextPeriod - commandIndexStartOfNextField));
            commandIndexStartOfNextField = commandIndexOfNextPeriod + 1;
            commandIndexOfNextPeriod = command.IndexOf('.', commandIndexStartOfNextField);
            string eventIDString = command.Substring(commandIndexStartOfNextField, (commandIndexOfNextPeriod - commandIndexStartOfNextField));
            commandIndexStartOfNextField = commandIndexOfNextPeriod + 1;
            // The event type field ends at the tilde rather than at a period, so everything after
            // the tilde becomes the status field.
            int tildeIndex = command.IndexOf('~', commandIndexStartOfNextField);
            string eventTypeString = command.Substring(commandIndexStartOfNextField, (tildeIndex - commandIndexStartOfNextField));
            string eventStatusString = command.Substring(tildeIndex + 1);    // UNUSED
            // eventCode keeps the whole tail after the prefix, status included. It is passed
            // unchanged into the inspect links and the hidden EventCode field, so those commands
            // receive the same identifiers this page was built from.
            string eventCode = command.Substring(10);
            // queryType drives every later branch: which answer is loaded, the page heading, how
            // the submission is shown and which grading options appear. Convert.ToInt32 throws
            // FormatException if the type field is not numeric.
            int queryType = Convert.ToInt32(eventTypeString);
            // These values are filled in only if the event is found in a dated block of the
            // syllabus. If it is not found, eventPilotDeploymentDate stays 0, and the late check
            // below measures from time 0 unless a module window replaces the due moment.
            long eventPilotDeploymentDate = 0;  // this event's deployment date in milliseconds
            JavaDate eventPilotDeploymentJavaDate = null;
            JavaDate eventPilotDeploymentJavaDatePlusDeadlineInDays = null;
            JavaDate eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute = null;
            int eventPilotDeploymentJavaDateYear = 0;
            int eventPilotDeploymentJavaDateMonth = 0;
            int eventPilotDeploymentJavaDateDate = 0;
            int eventPilotDeploymentJavaDateHours = 0;
            int eventPilotDeploymentJavaDateMinutes = 0;
            // deadline holds the event's Deadline column, used as a count of days added to the
            // deployment date. A value of 0, which is also what remains when no Events row is
            // found, skips the late notice entirely.
            int deadline = 0;
            int locatedEventPosition = 0;
            // Security checks
            // make sure this user is allowed to grade such forms in this course
            if (!isThisUserPermittedAccessToGradesInCourse(courseIDValue, userHash, responseBodyArrayList))
            {
                // The permission check runs before any database read in this method, so a user
                // without grading rights in the course receives only this message and no student
                // data is queried.
                AppendHtmlTotalFeedbackMessage("Access to Grades Denied", "You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }
            bool userIsEnrolledInCourse = false;
            // The course row supplies three IDs: the roster used to check enrollment, the calendar
            // that holds the course's dates, and the instructor passed to embedded assignments. If
            // no row is found, all three stay -1, so the roster lookup searches roster -1 and the
            // calendar cache keys are built with -1.
            sql = "select RosterID, CalendarID, InstructorID from Courses where CourseID = " + courseIDValue;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader != null)
            {
                if (dataReader.Read())
                {
                    rosterID = (int)(dataReader["RosterID"]);
                    instructorIDForThisCourse = (int)(dataReader["InstructorID"]);
                    calendarIDForThisCourse = (int)(dataReader["CalendarID"]);
                }
                // Each reader is closed before dataReader is reused for the next query.
                dataReader.Close();
            }
            // the identifiers taken from the command must be numbers before they go into any query
            int userIDValue;
            int syllabusIDValue;
            int eventIDValue;
            // All three fields must parse; || stops at the first failure. A bad value gets the
            // same not-registered message as a student who is absent from the roster, not a
            // separate format error.
            if (!int.TryParse(userIDString, out userIDValue) || !int.TryParse(syllabusIDString, out syllabusIDValue) || !int.TryParse(eventIDString, out eventIDValue))
            {
                AppendHtmlTotalFeedbackMessage("Access to Grade Form Denied", "The person for whom you are asking to submit", "a grade is not registered in the course", "you're working on now.", "", userHash, responseBodyArrayList);
                return;
            }
            // now make sure the userIDValue is registered for this course
            object tempObject;
            // Any non-null scalar from this roster query counts as enrollment; the returned value
            // is never inspected beyond the null test.
            sql = "select * from Rosters where RosterID = " + rosterID + " and UserID = " + userIDValue;
            tempObject = SubmitSqlExecuteScalar(sql, userHash);
            if (tempObject != null) 
            { 
                userIsEnrolledInCourse = true;
            }
            if (!userIsEnrolledInCourse)
            {
                AppendHtmlTotalFeedbackMessage("Access to Grade Form Denied", "The person for whom you are asking to submit", "a grade is not registered in the course", "you're working on now.", "", userHash, responseBodyArrayList);
                return;
            }
            // get info about the user
            string realNameString = null;
            string serfNameString = null;
            string answerString = null;
            // answerFormatString keeps "3" when no record is read, so the branches for format
            // codes "1" and "2" below are skipped for a missing answer.
            string answerFormatString = "3";  // 3 means plain text
            string eventHeading = null;
            string eventText = null;
            int tempLocalVariable = 0;
            // The real name is the trimmed first name, a space, and the trimmed last name, so a
            // user with both names empty shows as a single space. If there is no Users row,
            // realNameString and serfNameString stay null.
            sql = "select FirstName, LastName, Serfname from Users where UserID = " + userIDValue;
            dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader != null)
            {
                if (dataReader.Read())
                {                    
                    string firstName = (string)(dataReader["FirstName"]);
                    if (firstName != null) { firstName = firstName.Trim(); }
                    else { firstName = ""; }
                    string lastName = (string)(dataReader["LastName"]);
                    if (lastName != null) { lastName = lastName.Trim(); }
                    else { lastName = ""; }
                    realNameString = firstName + " " + lastName;
                    serfNameString = (string)(dataReader["SerfName"]);
                    if (serfNameString != null) { serfNameString = serfNameString.Trim(); }
                    else { serfNameString = ""; }
                }
                dataReader.Close();
            }
            // get the user's answer, formats, etc.
            // if we're grading a text-style question find the existing answer
            if (
                (queryType == QTYPE_WEBPORT) || (queryType == QTYPE_WEBGRAB) || (queryType == QTYPE_FILE) ||
                (queryType == c.ITEM_EMBEDDED_ASSIGNMENT) || (queryType == c.ITEM_AJAX_GRADED_LAUNCH) ||
                (queryType == QTYPE_IMAGEMAP) || (queryType == ITEM_MODULARACTIVITY) ||
                ((queryType >= QTYPE_TRUEFALSE) && (queryType <= 18))
               )
            {
                // The answer is loaded only for these text-style and item types; for any other
                // type answerString stays null. Ordering by datalength(DateTime) and then by
                // DateTime sorts the millisecond strings numerically as long as they have no
                // leading zeros: for example "999" sorts before "1000". The loop therefore
                // finishes on the newest record.
                sql = "Select Answer, FormatAns, FormatFdbk from Records where UserID = " + userIDValue + 
                    " and CourseID = " + courseIDValue + " and SyllabusID = " + syllabusIDValue +
                    " and EventID = " + eventIDValue + " order by datalength(DateTime), DateTime";
                dataReader = SubmitSqlExecuteReader(sql, true, userHash);
                if (dataReader != null)
                {
                    // answer
                    while (dataReader.Read())
                    {
                        // Each row overwrites the previous one, so only the last row survives the
                        // loop, and by the ordering above that is the newest.
                        answerString = (string)(dataReader["Answer"]);
                        if (answerString != null) { answerString= answerString.Trim(); }
                        else { answerString = ""; }
                        // formatAns
                        short answerFormatUncast = (short)(dataReader["FormatAns"]);
                        // The short format code becomes a string through "" + so it can later be
                        // compared with "1" and "2" using Equals.
                        answerFormatString = "" + answerFormatUncast;                          
                        short feedbackFormatUncast = (short)(dataReader["FormatFdbk"]);
                    }
                    dataReader.Close();
                }
                else
                {
                    // A null reader from the answer query ends the method with no message. At that
                    // point the permission and enrollment checks have passed but no heading has
                    // been appended yet.
                    return;
                }
            }
            // find the event's type and heading by looking in the Events table
            sql = "Select Heading, Text, Type, Deadline from Events where EventID = " + eventIDValue + " and SyllabusID = " + syllabusIDValue;
            dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader != null)
            {
                if (dataReader.Read())
                {
                    eventHeading = (string)(dataReader["Heading"]);
                    if (eventHeading != null) { eventHeading = eventHeading.Trim(); }
                    else { eventHeading = ""; }
                    eventText = (string)(dataReader["Text"]);
                    if (eventText != null) { eventText = eventText.Trim(); }
                    else { eventText = ""; }
                    // Type is read as a short and widened to int for the switch; Deadline is read
                    // directly as an int.
                    tempLocalVariable = (short)(dataReader["Type"]);
                    deadline = (int)(dataReader["Deadline"]);
                }
                dataReader.Close();
            }
            // process the heading
            switch (tempLocalVariable)
            {
                // The switch uses the type stored with the event, not the type from the command.
                // Item-style types rebuild the heading from the item text with GetItemTitle. The
                // four grouping and module types pass the stored heading through GetModuleTitle.
                // Any other type keeps the Heading column as read.
                case QTYPE_IMAGEMAP:
                case ITEM_MODULARACTIVITY:
                case 32:
                case QTYPE_TRUEFALSE:
                case QTYPE_SINGLECHOICE:
                case QTYPE_FILLINBLANK:
                case QTYPE_SHORTANSWER:
                case QTYPE_SLIDER:
                case 18:
                    {
                        eventHeading = GetItemTitle(eventText, userHash, responseBodyArrayList);
                    } break;
                case GROUPING_STRAND:
                case GROUPING_EXAM:
                case ITEM_SURVEY:
                case ITEM_SELFASSESSMENT:
                    {
                        eventHeading = GetModuleTitle(eventHeading, userHash, responseBodyArrayList);
                    } break;
            }
            // Markup is stripped after the title is chosen, so every later use of the heading,
            // each wrapped in italic tags after hex-code conversion, shows plain text.
            eventHeading = StripHtml(eventHeading);

            // Get preference information
            string col1BG = (string)(userHash["Col1BG"]);
            // Col1BG colors the cells that hold the event text, answers, feedback and commentary;
            // FillColor2 colors the late-notice row. FillColor1 is read here as well.
            string fillColor1 = (string)(userHash["FillColor1"]);
            string fillColor2 = (string)(userHash["FillColor2"]);
            
            // Gather data on the event from the student's records and format
            ArrayList gradesArrayList = new ArrayList();
            ArrayList feedbacksArrayList = new ArrayList();
            ArrayList datesArrayList = new ArrayList();
            ArrayList feedbackFormatsArrayList = new ArrayList();
            ArrayList answerFormatsArrayList = new ArrayList();
            ArrayList answerAnswerArrayList = new ArrayList();
            string currentGradeString = "";
            string currentFeedbackString = "";
            string currentDateString = "";
            string currentFeedbackFormatString = "";
            string currentRetryPermitted = "";
            string currentAnswerFormatString = "";
            string currentAnswerAnswerString = "";
            int retryInteger = 0;
            // Every record for this student and event is read in the same numeric date order as
            // above. The six lists grow together, one entry per record, so index j refers to the
            // same submission in each list. After the loop, the current* strings and retryInteger
            // hold the newest record, which the form uses to preselect the grade and prefill the
            // comment.
            sql = "Select Grade, Feedback, DateTime, FormatFdbk, Retry, FormatAns, Answer from Records where UserID = " + userIDValue + " and CourseID = " + 
                courseIDValue + " and SyllabusID = " + syllabusIDValue +
                " and EventID = " + eventIDValue + " order by datalength(DateTime), DateTime";
            dataReader = SubmitSqlExecuteReader(sql, true, userHash);
            if (dataReader != null)
            {
                while (dataReader.Read())
                {
                    // grade
                    currentGradeString = dataReader["Grade"] as string;
                    // Grade, Feedback and Answer are read with as string, which yields null for a
                    // database NULL. Null is stored as "", so every entry in these three lists is
                    // a string that later Length and StartsWith calls can use.
                    if (currentGradeString != null) { currentGradeString = currentGradeString.Trim(); }
                    else { currentGradeString = ""; }
                    gradesArrayList.Add(currentGradeString);
                    // feedback
                    currentFeedbackString = dataReader["Feedback"] as string;
                    if (currentFeedbackString != null) { currentFeedbackString = currentFeedbackString.Trim(); }
                    else { currentFeedbackString = ""; }
                    feedbacksArrayList.Add(currentFeedbackString);
                    // dateTime
                    currentDateString = (string)(dataReader["DateTime"]);
                    if (currentDateString != null) { currentDateString = currentDateString.Trim(); }
                    else { currentDateString = ""; }
                    // Dates are kept as trimmed strings of milliseconds and are parsed to long
                    // only when displayed; an empty date displays as "(no date)".
                    datesArrayList.Add(currentDateString);
                    // formatFdbk
                    short feedbackFormatShortUncast = (short)(dataReader["FormatFdbk"]);
                    currentFeedbackFormatString = "" + feedbackFormatShortUncast;
                    // Unlike the fields collected into lists, the Retry flag just below is kept in
                    // a single variable, so only the newest record's value decides whether the
                    // retry checkbox starts checked.
                    feedbackFormatsArrayList.Add(currentFeedbackFormatString);
                    // retry
                    retryInteger = (short)(dataReader["Retry"]);
                    // formatAns
                    short answerFormatShortUncast = (short)(dataReader["FormatAns"]);
                    currentAnswerFormatString = "" + answerFormatShortUncast;
                    answerFormatsArrayList.Add(currentAnswerFormatString);
                    //answer
                    currentAnswerAnswerString = dataReader["Answer"] as string;
                    if (currentAnswerAnswerString != null) { currentAnswerAnswerString = currentAnswerAnswerString.Trim(); }
                    else { currentAnswerAnswerString = ""; }
                    answerAnswerArrayList.Add(currentAnswerAnswerString);
                }
                dataReader.Close();
            }
            // figure out where the current event position is in the syllabus, syllabus type, and syllabus tracking
            Syllabus syllabus = new Syllabus();
            ArrayList syllabusEventIDArrayList = null;
            ArrayList syllabusEventTypeArrayList = null;
            ArrayList syllabusEventHeadingArrayList = null;
            ArrayList syllabusEventTrackingArrayList = null;
            // Only the event-ID list is tested. When it is present, the other syllabus lists are
            // read straight from the cache, which relies on loadSyllabusIntoCache having stored
            // them together; a list absent from the cache comes back as null.
            if (httpcontext.Cache["Syllabus" + syllabusIDValue + "EventEventIDArrayList"] != null)
            {
                syllabusEventIDArrayList = (ArrayList)httpcontext.Cache["Syllabus" + syllabusIDValue + "EventEventIDArrayList"];
            }
            else
            {
                // There is not sufficiently up-to-date information cached, so we need to cache the syllabus
                syllabus.loadSyllabusIntoCache(true, syllabusIDValue, userHash, responseBodyArrayList);
                syllabusEventIDArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "EventEventIDArrayList"]);
            }
            syllabusEventTypeArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "EventTypeArrayList"]);
            syllabusEventHeadingArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "EventHeadingArrayList"]);
            syllabusEventTrackingArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "TrackingArrayList"]);
            ArrayList syllabusEventWeightArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "WeightArrayList"]);
            ArrayList syllabusEventDeadlineArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "DeadlineArrayList"]);
            ArrayList syllabusEventTextArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "TextArrayList"]);
            ArrayList syllabusEventColumnsArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "ColumnsArrayList"]);
            ArrayList syllabusEventFormattingArrayList = (ArrayList)(httpcontext.Cache["Syllabus" + syllabusIDValue + "FormattingArrayList"]);
            // get the calendar info in case this is a simple item, when the deadline is in terms of calendar events
            ArrayList calendarTimeArrayList = null;
            ArrayList calendarDateIDArrayList = null;
            ArrayList calendarTypeArrayList = null;
            ArrayList calendarTitleArrayList = null;
            ArrayList calendarColumnsArrayList = null;
            ArrayList calendarFormattingArrayList = null;
            ArrayList calendarTextArrayList = null;
            int calendarSizeInt = 0;
            if (
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTimeArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarDateIDArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTypeArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTitleArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarColumnsArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarFormattingArrayList"] == null)
                ||
                (httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTextArrayList"] == null)
                )
            {
                // There is not sufficiently up-to-date information cached, so we need to cache the calendar
                syllabus.loadCalendarIntoCache(true, calendarIDForThisCourse, userHash, responseBodyArrayList);
            }
            // Unlike the syllabus, the calendar is reloaded when any one of its seven lists is
            // missing, so by this point all seven have been through the same load.
            calendarTimeArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTimeArrayList"]);
            calendarDateIDArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarDateIDArrayList"]);
            calendarTypeArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTypeArrayList"]);
            calendarTitleArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTitleArrayList"]);
            calendarColumnsArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarColumnsArrayList"]);
            calendarFormattingArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarFormattingArrayList"]);
            calendarTextArrayList = (ArrayList)(httpcontext.Cache["Calendar" + calendarIDForThisCourse + "CalendarTextArrayList"]);
            // calendarSizeInt bounds every calendar index used below. Because the lists are
            // parallel, the type, time and title at one index describe the same calendar entry.
            calendarSizeInt = calendarTimeArrayList.Count;

            // syllabusSizeInt comes from the event-ID list, and the type, heading and tracking
            // lists are indexed by the same positions.
            int syllabusSizeInt = syllabusEventIDArrayList.Count;
            int syllabusSizeIntMinusOhne = -1;
            int qTmpIntegerValue = -1;
            int syllabusEventType = -1;
            int syllabusEventIDInt = -1;
            // syllabusEventPosition is the event's own index, found by a separate lookup. The
            // calendar walk below uses it to stop once the search has moved past that index
            // without finding the event in a dated block.
            int syllabusEventPosition = WhatSyllabusPositionIsThisEventID(syllabusIDValue, eventIDValue, userHash, responseBodyArrayList);  // where this event is in the syllabus
            // figure out where this grading form was invoked, i.e., at what position in the syllabus
            bool breakOutside = false;
            // This first loop moves locatedEventPosition from -1 to the first
            // SYLLABUS_EVENT_TYPE_BEGIN_TIMELINE entry. For types [X, Y, BEGIN_TIMELINE, ...] it
            // stops at 2. Events before that marker belong to no dated block.
            locatedEventPosition = -1;
            while (! breakOutside)
            {
                syllabusSizeIntMinusOhne = syllabusSizeInt - 1;
                locatedEventPosition = locatedEventPosition + 1;
                syllabusEventType = (int)(syllabusEventTypeArrayList[locatedEventPosition]);
                if (syllabusEventType == SYLLABUS_EVENT_TYPE_BEGIN_TIMELINE)
                {
                    breakOutside = true;
                }
                // When no marker exists, this test ends the first loop at the last index of the
                // syllabus.
                if (locatedEventPosition >= syllabusSizeIntMinusOhne)
                {
                    breakOutside = true;
                }
            }
            // skip any leading events until we get to a date event, because they won't be in the Calendar
            bool tempBooleanVariable = false;
            // This loop moves qTmpIntegerValue from -1 to the first calendar entry whose type is
            // CALENDAR_EVENT_TIME_DATE, or to calendarSizeInt if no such entry exists. Non-date
            // entries before it have no matching block in the syllabus.
            while (! tempBooleanVariable)
            {
                qTmpIntegerValue = qTmpIntegerValue + 1;
                if (qTmpIntegerValue >= calendarSizeInt)
                {
                    tempBooleanVariable = true;
                }
                else
                {
                    int intTmpTime = (int)(calendarTypeArrayList[qTmpIntegerValue]);
                    string tempCalendarTitle = (string)(calendarTitleArrayList[qTmpIntegerValue]);
                    if (intTmpTime == CALENDAR_EVENT_TIME_DATE)
                    {
                        tempBooleanVariable = true;
                    }
                    if (qTmpIntegerValue == calendarSizeInt)
                    {
                        tempBooleanVariable = true;
                    }
                }
            }
            // we don't want the index past any leading events
            qTmpIntegerValue = qTmpIntegerValue - 1;
            // look through calendar records for the first one whose starting date is on or after this one's starting date
            bool tempBooleanVariable2 = false;
            // Each pass pairs the next dated calendar entry with the next syllabus block, where a
            // block is the run of events after one BEGIN_TIMELINE marker up to the next marker.
            // The step back by one just above lets this loop's first increment land on the first
            // date entry found earlier. The loop stops when the calendar or the syllabus runs out,
            // or when the search has passed syllabusEventPosition; otherwise it searches the block
            // for eventIDValue.
            while (! tempBooleanVariable2)
            {
                qTmpIntegerValue = qTmpIntegerValue + 1;
                if (qTmpIntegerValue >= calendarSizeInt)
                {
                    tempBooleanVariable2 = true;
                }
                else
                {
                    int intTmpTime = (int)(calendarTypeArrayList[qTmpIntegerValue]);
                    // Entries that are not dates are skipped, so only CALENDAR_EVENT_TIME_DATE
                    // entries start a block. Running past the end of the calendar marks the outer
                    // loop as finished.
                    while ((qTmpIntegerValue != calendarSizeInt) && (intTmpTime != CALENDAR_EVENT_TIME_DATE))
                    {
                        qTmpIntegerValue = qTmpIntegerValue + 1;
                        if (qTmpIntegerValue >= calendarSizeInt)
                        {
                            tempBooleanVariable2 = true;
                        }
                        else
                        {
                            intTmpTime = (int)(calendarTypeArrayList[qTmpIntegerValue]);
                        }
                    }
                }
                // we're done with calendar events
                if (qTmpIntegerValue >= calendarSizeInt)
                {
                    tempBooleanVariable2 = true;
                }
                // we're done with syllabus events
                else if ((locatedEventPosition + 1) >= (syllabusEventTypeArrayList.Count))
                {
                    tempBooleanVariable2 = true;
                }
                // we're done with syllabus events that weren't calendared requiring a search for the first eligible event
                else if (syllabusEventPosition < locatedEventPosition)
                {
                    // Stopping here means the search has already moved beyond the event's own
                    // position without a match, so later blocks cannot contain it.
                    tempBooleanVariable2 = true;
                }
                else
                {
                    // time to see if we can find an event pilot deployment
                    long tempEventDateLong = (long)(calendarTimeArrayList[qTmpIntegerValue]);
                    bool loopFinished = false;
                    while (! loopFinished)
                    {
                        locatedEventPosition = locatedEventPosition + 1;
                        syllabusEventType = (int)(syllabusEventTypeArrayList[locatedEventPosition]);
                        string eventHeadingString = (string)(syllabusEventHeadingArrayList[locatedEventPosition]);
                        if (syllabusEventType == SYLLABUS_EVENT_TYPE_BEGIN_TIMELINE)
                        {
                            loopFinished = true;
                        }
                        else
                        {
                            syllabusEventIDInt = (int)(syllabusEventIDArrayList[locatedEventPosition]);
                            // On a match, the current calendar date becomes the deployment date
                            // and both loops end with locatedEventPosition on the event itself.
                            // Trace: calendar types [other, DATE t1, DATE t2]; syllabus has BEGIN
                            // at 2, event 50 at 3, BEGIN at 4, event 78 at 5; the target is event
                            // 78. The first loop stops at 2. Pass one pairs t1 with index 3 and
                            // stops at 4. Pass two pairs t2 with index 5 and sets the deployment
                            // date to t2.
                            if (syllabusEventIDInt == eventIDValue)
                            {
                                loopFinished = true;
                                tempBooleanVariable2 = true;
                                eventPilotDeploymentDate = tempEventDateLong;
                                long synchronizedCalendarTime = eventPilotDeploymentDate;
                                JavaDate tempJavaDate = new JavaDate(synchronizedCalendarTime);
                                int syllabusEventCalendarTimeYear = tempJavaDate.getYear();
                                int syllabusEventCalendarTimeMonth = tempJavaDate.getMonth();
                                int syllabusEventCalendarTimeDay = tempJavaDate.getDate();
                                string eventHeadingTitle = (string)(syllabusEventHeadingArrayList[locatedEventPosition]);
                            }
                        }
                    }
                }
            }
            // Tracking state is read wherever the search stopped, which is the event's own index
            // after a match. Among the grading options, only the embedded-assignment retry choice
            // uses it.
            int trackingStateOfThisEvent = (int)(syllabusEventTrackingArrayList[locatedEventPosition]);
            // extract the letter grade substitutions from the userHash
            string tempGradeSubColor1String = (string)(userHash["A+GradeSub"]);
            string tempGradeSubColor2String = (string)(userHash["AGradeSub"]);
            string tempGradeSubColor3String = (string)(userHash["A-GradeSub"]);
            string tempGradeSubColor4String = (string)(userHash["B+GradeSub"]);
            string tempGradeSubColor5String = (string)(userHash["BGradeSub"]);
            string tempGradeSubColor6String = (string)(userHash["B-GradeSub"]);
            string tempGradeSubColor7String = (string)(userHash["C+GradeSub"]);
            string tempGradeSubColor8String = (string)(userHash["CGradeSub"]);
            string tempGradeSubColor9String = (string)(userHash["C-GradeSub"]);
            string tempGradeSubColor10String = (string)(userHash["D+GradeSub"]);
            string tempGradeSubColor11String = (string)(userHash["DGradeSub"]);
            string tempGradeSubColor12String = (string)(userHash["D-GradeSub"]);
            string tempGradeSubColor13String = (string)(userHash["FGradeSub"]);
            string tempGradeSubColor14String = (string)(userHash["IGradeSub"]);
            // The late icon comes from the user's LateIcon preference. It is passed together with
            // the site's web directory URL to the row that draws the late notice.
            string lateIconURLDirectory = c.sSerfWebDirectoryURL;
            string lateIconURL = (string)(userHash["LateIcon"]);
            Item item = new Item();
            
            // determine which letter grades to allow, e.g., maybe an instructor only uses ABCDFI
            string a_plus = "A+";
            if (tempGradeSubColor1String != null && tempGradeSubColor1String.CompareTo("") != 0)
            {
                if (tempGradeSubColor1String.ToLower().CompareTo("null") == 0)
                {
                    a_plus = null;
                }
                else
                {
                    a_plus = tempGradeSubColor1String;
                }
            }
            string a = "A";
            if (tempGradeSubColor2String != null && tempGradeSubColor2String.CompareTo("") != 0)
            {
                if (tempGradeSubColor2String.ToLower().CompareTo("null") == 0)
                {
                    a = null;
                }
                else
                {
                    a = tempGradeSubColor2String;
                }
            }
            string a_minus = "A-";
            if (tempGradeSubColor3String != null && tempGradeSubColor3String.CompareTo("") != 0)
            {
                if (tempGradeSubColor3String.ToLower().CompareTo("null") == 0)
                {
                    a_minus = null;
                }
                else
                {
                    a_minus = tempGradeSubColor3String;
                }
            }
            // The B letters follow the same rule, each with its own preference key, so an
            // instructor can remove B+ and B- while keeping B.
            string b_plus = "B+";
            if (tempGradeSubColor4String != null && tempGradeSubColor4String.CompareTo("") != 0)
            {
                if (tempGradeSubColor4String.ToLower().CompareTo("null") == 0)
                {
                    b_plus = null;
                }
                else
                {
                    b_plus = tempGradeSubColor4String;
                }
            }
            string b = "B";
            if (tempGradeSubColor5String != null && tempGradeSubColor5String.CompareTo("") != 0)
            {
                if (tempGradeSubColor5String.ToLower().CompareTo("null") == 0)
                {
                    b = null;
                }

                else
                {
                    b = tempGradeSubColor5String;
                }
            }
            string b_minus = "B-";
            if (tempGradeSubColor6String != null && tempGradeSubColor6String.CompareTo("") != 0)
            {
                if (tempGradeSubColor6String.ToLower().CompareTo("null") == 0)
                {
                    b_minus = null;
                }
                else
                {
                    b_minus = tempGradeSubColor6String;
                }
            }
            // The C and D letters also follow the rule, and a substituted label is stored as the
            // grade itself because it is the option's value.
            string c_plus = "C+";
            if (tempGradeSubColor7String != null && tempGradeSubColor7String.CompareTo("") != 0)
            {
                if (tempGradeSubColor7String.ToLower().CompareTo("null") == 0)
                {
                    c_plus = null;
                }
                else
                {
                    c_plus = tempGradeSubColor7String;
                }
            }
            string c_grade = "C";
            if (tempGradeSubColor8String != null && tempGradeSubColor8String.CompareTo("") != 0)
            {
                if (tempGradeSubColor8String.ToLower().CompareTo("null") == 0)
                {
                    c_grade = null;
                }
                else
                {
                    c_grade = tempGradeSubColor8String;
                }
            }
            string c_minus = "C-";
            if (tempGradeSubColor9String != null && tempGradeSubColor9String.CompareTo("") != 0)
            {
                if (tempGradeSubColor9String.ToLower().CompareTo("null") == 0)
                {
                    c_minus = null;
                }
                else
                {
                    c_minus = tempGradeSubColor9String;
                }
            }
            string d_plus = "D+";
            if (tempGradeSubColor10String != null && tempGradeSubColor10String.CompareTo("") != 0)
            {
                if (tempGradeSubColor10String.ToLower().CompareTo("null") == 0)
                {
                    d_plus = null;
                }
                else
                {
                    d_plus = tempGradeSubColor10String;
                }
            }
            string d = "D";
            if (tempGradeSubColor11String != null && tempGradeSubColor11String.CompareTo("") != 0)
            {
                if (tempGradeSubColor11String.ToLower().CompareTo("null") == 0)
                {
                    d = null;
                }
                else
                {
                    d = tempGradeSubColor11String;
                }
            }
            string d_minus = "D-";
            if (tempGradeSubColor12String != null && tempGradeSubColor12String.CompareTo("") != 0) 
            {
                if (tempGradeSubColor12String.ToLower().CompareTo("null") == 0)
                {
                    d_minus = null;
                }
                else
                {
                    d_minus = tempGradeSubColor12String;
                }
            }
            string f = "F";
            if (tempGradeSubColor13String != null && tempGradeSubColor13String.CompareTo("") != 0)
            {
                if (tempGradeSubColor13String.ToLower().CompareTo("null") == 0)
                {
                    f = null;
                }
                else
                {
                    f = tempGradeSubColor13String;
                }
            }
            string i = "I";
            if (tempGradeSubColor14String != null && tempGradeSubColor14String.CompareTo("") != 0)
            {
                if (tempGradeSubColor14String.ToLower().CompareTo("null") == 0)
                {
                    i = null;
                }
                else
                {
                    i = tempGradeSubColor14String;
                }
            }
            // userIDString has already passed int.TryParse, so this conversion yields the same
            // number as userIDValue and does not throw here.
            int intUserIDValue = Convert.ToInt32(userIDString);
            // An empty string from GetEmailAddressForUser means no address, and the mailto link is
            // then left out of the identifying sentence.
            string emailAddressString = GetEmailAddressForUser(intUserIDValue, userHash, responseBodyArrayList);
            // collect all the relevant info and present the form

            if (queryType == QTYPE_WEBPORT)
            {
                // The heading depends on the type from the command. A type that matches none of
                // these branches gets no heading, but the rest of the form is still built.
                AppendHtmlHeading("Grade a Student's Web Portfolio Submission", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_WEBGRAB)
            {
                AppendHtmlHeading("Grade a Student's Web Query Submission", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_FILE)
            {
                AppendHtmlHeading("Grade a Student's Submit File Assignment", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == c.ITEM_EMBEDDED_ASSIGNMENT)
            {
                AppendHtmlHeading("Grade a Student's Embedded Assignment", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == c.ITEM_AJAX_GRADED_LAUNCH)
            {
                AppendHtmlHeading("Grade a Student's External Ajax Assignment", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_ESSAY)
            {
                AppendHtmlHeading("Grade an Observational Assignment", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_TRUEFALSE)
            {
                AppendHtmlHeading("Grade a True/False Question", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_SINGLECHOICE)
            {
                AppendHtmlHeading("Grade a Multiple Choice Question", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_FILLINBLANK)
            {
                AppendHtmlHeading("Grade a Fill-In-the-Blank Question", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_SHORTANSWER)
            {
                AppendHtmlHeading("Grade a Short Answer Question", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_SLIDER)
            {
                AppendHtmlHeading("Grade a Slider Question", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == GROUPING_EXAM)
            {
                AppendHtmlHeading("Grade an Examination", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == GROUPING_STRAND)
            {
                AppendHtmlHeading("Grade a Strand", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == QTYPE_IMAGEMAP)
            {
                AppendHtmlHeading("Grade an Image Map Item", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == ITEM_SURVEY)
            {
                AppendHtmlHeading("Grade a Survey", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == ITEM_SELFASSESSMENT)
            {
                AppendHtmlHeading("Grade a Self-assessment", true, false, 2, userHash, responseBodyArrayList);
            }
            else if (queryType == ITEM_MODULARACTIVITY)
            {
                AppendHtmlHeading("Grade an External Process", true, false, 2, userHash, responseBodyArrayList);
            }

            // The field frame opened here wraps the whole page and is closed just before the form.
            // The form itself opens later, at the comment box.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            string displayMessage = "";
            // For the four grouping and module types, the grade is part of the sentence. Other
            // types only name the assignment, and their submission is shown further down.
            if ((queryType == GROUPING_EXAM) || (queryType == GROUPING_STRAND) || (queryType == ITEM_SURVEY) || (queryType == ITEM_SELFASSESSMENT)) 
            {
                displayMessage = "The student named " + ConvertHtmlHexCodesToChars(realNameString, false) + ",";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else
            {
                displayMessage = "This form will assign a grade to the student named " + ConvertHtmlHexCodesToChars(realNameString, false) + ",";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            displayMessage = "whose user name is " + ConvertHtmlHexCodesToChars(serfNameString, false);
            if (emailAddressString.CompareTo("") != 0)
            {
                displayMessage = displayMessage + " and e-mail address is <a href=\"mailto:" + ConvertHtmlHexCodesToChars(emailAddressString, false) + "\">" +
                    ConvertHtmlHexCodesToChars(emailAddressString, false) + "</a>";
            }
            displayMessage = displayMessage + ",";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            if (queryType == GROUPING_EXAM)
            {
                // An empty newest grade is replaced by an italic incomplete marker. Because
                // currentGradeString itself changes, this replacement is also the value later
                // passed to doesStringMatch when the menus preselect an option.
                if ((currentGradeString.Length < 1)) { currentGradeString = "<i>incomplete</i>"; }
                displayMessage = "got a grade of " + currentGradeString + " on the exam entitled:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "<i>" + ConvertHtmlHexCodesToChars(eventHeading, false) + "</i>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == GROUPING_STRAND)
            {
                if ((currentGradeString.Length < 1)) { currentGradeString = "<i>incomplete</i>"; }
                displayMessage = "got a grade of " + currentGradeString + " on the strand entitled:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "<i>" + ConvertHtmlHexCodesToChars(eventHeading, false) + "</i>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == ITEM_SURVEY)
            {
                if ((currentGradeString.Length < 1)) { currentGradeString = "<i>incomplete</i>"; }
                displayMessage = "got a grade of " + currentGradeString + " on the survey entitled:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "<i>" + ConvertHtmlHexCodesToChars(eventHeading, false) + "</i>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == ITEM_SELFASSESSMENT)
            {
                if ((currentGradeString.Length < 1)) { currentGradeString = "<i>incomplete</i>"; }
                displayMessage = "got a grade of " + currentGradeString + " on the self-assessment entitled:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "<i>" + ConvertHtmlHexCodesToChars(eventHeading, false) + "</i>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else
            {
                displayMessage = "for the <i>" + ConvertHtmlHexCodesToChars(eventHeading, false) + "</i> assignment:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            if (queryType == GROUPING_EXAM)
            {
                AppendHtmlBreak(responseBodyArrayList);
                // The inspect link places the attribute-encoded eventCode after the command name,
                // so the inspect page receives the same user, course, syllabus, event, type and
                // status fields as this form.
                displayMessage = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?InspectExam" + HttpUtility.HtmlAttributeEncode(eventCode) + "\">inspect the exam</a> the student took";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "to get this grade, complete with answers, feedbacks, and comments.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlField(null, STOREDDATAfield, "Answer", "", 0, 0, false, responseBodyArrayList);
            }
            else if (queryType == GROUPING_STRAND)
            {
                AppendHtmlBreak(responseBodyArrayList);
                displayMessage = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?InspectStrand" + HttpUtility.HtmlAttributeEncode(eventCode) + "\">inspect the strand</a> in which the";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "student received this grade, complete with answers, feedbacks, and comments.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlField(null, STOREDDATAfield, "Answer", "", 0, 0, false, responseBodyArrayList);
            }
            else if (queryType == ITEM_SURVEY)
            {
                AppendHtmlBreak(responseBodyArrayList);
                displayMessage = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?InspectSurvey" + HttpUtility.HtmlAttributeEncode(eventCode) + "\">inspect the survey</a> in which the";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "student received this grade, complete with answers, feedbacks, and comments.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlField(null, STOREDDATAfield, "Answer", "", 0, 0, false, responseBodyArrayList);
            }
            else if (queryType == ITEM_SELFASSESSMENT)
            {
                AppendHtmlBreak(responseBodyArrayList);
                displayMessage = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?InspectDiagnostic" + HttpUtility.HtmlAttributeEncode(eventCode) + "\">inspect the self-assessment</a> in which the";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                displayMessage = "student received this grade, complete with answers, feedbacks, and comments.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlField(null, STOREDDATAfield, "Answer", "", 0, 0, false, responseBodyArrayList);
            }
            else
            {
                // For types other than the four grouping and module types, the event's own text is
                // shown first, in a centered single-cell table 580 wide colored by Col1BG.
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", "", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 0, "", col1BG);
                if ((queryType == QTYPE_WEBPORT) || (queryType == QTYPE_WEBGRAB) || (queryType == QTYPE_FILE) ||
                    (queryType == c.ITEM_EMBEDDED_ASSIGNMENT) || (queryType == QTYPE_ESSAY)
                   )
                {
                    // A leading "~~file~~" marks text stored in segments. The eight-character
                    // marker is cut off and GetSegmentsFromLongStringIntoString assembles the full
                    // text; here it is called with true, while the answer and feedback displays
                    // below pass false. Text without the marker has its Serf special codes
                    // replaced instead.
                    if (eventText.StartsWith("~~file~~"))
                    {
                        displayMessage = GetSegmentsFromLongStringIntoString(eventText.Substring(8), true, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        displayMessage = ReplaceSerfSpecialCodesInText(eventText, userHash, responseBodyArrayList);
                    }
                    if (queryType == c.ITEM_EMBEDDED_ASSIGNMENT)
                    {
                        // For embedded assignments, the text is passed with the student's,
                        // course's, syllabus's, roster's, event's and instructor's IDs and the
                        // grader's ID and type, so ReplaceEmbeddedAssignmentStringsInString can
                        // fill its placeholders.
                        displayMessage = ReplaceEmbeddedAssignmentStringsInString(displayMessage, userIDString, "5", courseIDString, syllabusIDString, rosterID, eventIDString, instructorIDForThisCourse, currentUserID, userType, userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, false, responseBodyArrayList);
                }
                if ((queryType == QTYPE_IMAGEMAP) || (queryType == ITEM_MODULARACTIVITY) ||
                    (queryType == c.ITEM_AJAX_GRADED_LAUNCH) ||
                    ((queryType >= QTYPE_TRUEFALSE) && (queryType <= 18))
                   )
                {
                    // Item types are drawn by Item.HtmlDisplayItem in grading mode. The located
                    // syllabus position, as a string, is passed as the token, and the event ID is
                    // passed separately.
                    string eventIDToken = "" + locatedEventPosition;
                    item.HtmlDisplayItem(eventText, c.DISPLAYforGRADE, 0, 0, eventIDToken, eventIDString, "", "", "", "", "", "", userHash, responseBodyArrayList);
                }
                else
                {
                    // Types outside the item group get an empty hidden Answer field after the
                    // event text instead.
                    AppendHtmlField(null, STOREDDATAfield, "Answer", "", 0, 0, false, responseBodyArrayList);
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            // display previous feedbacks and grades if there are any
            if (feedbacksArrayList.Count > 1)
            {
                // Earlier attempts exist only when there is more than one record. The loop stops
                // at Count-1 because the newest record is shown separately below and its feedback
                // fills the comment box. With three records, indexes 0 and 1 are listed here.
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                displayMessage = "You graded this assignment before and gave the student a chance to try for a higher grade.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                for (int j = 0; j < feedbacksArrayList.Count - 1; j++)
                {
                    string entryDatePart = "(no date)";
                    string tempDateString1 = (string)(datesArrayList[j]);
                    long dateLong = -1;
                    // The stored date is a string of milliseconds. An empty string leaves dateLong
                    // at -1, which selects the "(no date)" text; a non-numeric string makes
                    // Convert.ToInt64 throw FormatException.
                    if (tempDateString1.Trim().Length > 0) { dateLong = Convert.ToInt64(tempDateString1.Trim()); }
                    if (dateLong != -1)
                    {
                        entryDatePart = SerfDateString(true, userHash, dateLong, false, true, true, false, false);
                    }
                    // Only web-query submissions show each earlier answer's text; other types list
                    // just the earlier grade and comment.
                    if (queryType == QTYPE_WEBGRAB)
                    {
                        displayMessage = "On " + entryDatePart + " the student submitted the answer:";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                        BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                        displayMessage = (string)(answerAnswerArrayList[j]);
                        if (displayMessage.StartsWith("~~file~~"))
                        {
                            displayMessage = GetSegmentsFromLongStringIntoString(displayMessage.Substring(8), false, userHash, responseBodyArrayList);
                        }
                        displayMessage = ConvertHtmlHexCodesToChars(displayMessage, false);
                        string formatAns = (string)(answerFormatsArrayList[j]);
                        // Format "1" passes the text through FormatAsciiForHtmlAppearance. Format
                        // "2" passes it to ReformatStringSoLongestLineIsLimitedInLength with 68
                        // and wraps the result in pre tags. Any other code, including the default
                        // "3", is shown as it stands after hex-code conversion.
                        if (formatAns.Equals("1"))
                        {
                            displayMessage = FormatAsciiForHtmlAppearance(displayMessage, true, true);
                        }
                        else if (formatAns.Equals("2"))
                        {
                            displayMessage = ReformatStringSoLongestLineIsLimitedInLength(68, displayMessage, false, userHash, responseBodyArrayList);
                            displayMessage = "<pre>" + displayMessage + "</pre>";
                        }
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                    }
                    string tempGradeString = (string)(gradesArrayList[j]);
                    if (tempGradeString == null) { tempGradeString = "(no grade)"; }
                    displayMessage = "To the answer submitted " + entryDatePart + " you gave a grade of " + tempGradeString;
                    string tempFeedbackString = (string)(feedbacksArrayList[j]);
                    // A feedback counts only when it is longer than one character. An empty or
                    // one-character comment ends the sentence with a period instead of opening a
                    // boxed comment.
                    if ((tempFeedbackString != null) && (tempFeedbackString.Length > 1))
                    {
                        displayMessage = displayMessage + " and commented:";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                        BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                        BeginHtmlTableRow(responseBodyArrayList);
                        BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                        displayMessage = tempFeedbackString;
                        if (displayMessage.StartsWith("~~file~~"))
                        {
                            displayMessage = GetSegmentsFromLongStringIntoString(displayMessage.Substring(8), false, userHash, responseBodyArrayList);
                        }
                        displayMessage = ConvertHtmlHexCodesToChars(displayMessage, false);
                        // Each earlier comment is formatted with its own record's feedback format,
                        // not the newest record's.
                        string formatFdbk = (string)(feedbackFormatsArrayList[j]);
                        if (formatFdbk.Equals("1"))
                        {
                            displayMessage = FormatAsciiForHtmlAppearance(displayMessage, true, true);
                        }
                        else if (formatFdbk.Equals("2"))
                        {
                            displayMessage = ReformatStringSoLongestLineIsLimitedInLength(68, displayMessage, false, userHash, responseBodyArrayList);
                            displayMessage = "<pre>" + displayMessage + "</pre>";
                        }
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                    }
                    else
                    {
                        displayMessage = displayMessage + ".";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                    }
                    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                }
            }
            // show the data that was submitted (if it was) by the student
            if (queryType == QTYPE_WEBPORT)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The URL submitted by the student is:", true, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 2, "", null);
                // A stored answer may carry the student's commentary after a "~~Commentary~~"
                // divider, whose fourteen characters are skipped: "abc~~Commentary~~def" gives
                // answer "abc" and commentary "def". Segmented text is joined first, so the
                // divider is searched for in the full string.
                String commentaryString = "";
                if (answerString != null)
                {
                    if (answerString.StartsWith("~~file~~"))
                    {
                        answerString = GetSegmentsFromLongStringIntoString(answerString.Substring(8), false, userHash, responseBodyArrayList);
                    }
                    int indexOfCommentaryDivider = answerString.IndexOf("~~Commentary~~");
                    if (indexOfCommentaryDivider != -1)
                    {
                        commentaryString = answerString.Substring((indexOfCommentaryDivider + 14));
                        answerString = "" + answerString.Substring(0, indexOfCommentaryDivider);
                    }
                    answerString = ConvertHtmlHexCodesToChars(answerString, false);
                }
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    displayMessage = "The student hasn't submitted anything yet.";
                }
                else
                {
                    // The answer is shown as a new-window link, HTML-attribute-encoded in href and
                    // HTML-encoded as the link text.
                    displayMessage = "<a href=\"" + HttpUtility.HtmlAttributeEncode(answerString) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(answerString) + "</a>";
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                // display commentary if there is any
                if (IsTrackingSetForEvent(eventIDString, syllabusIDValue, userHash, responseBodyArrayList))
                {
                    // Commentary appears only when IsTrackingSetForEvent reports tracking for this
                    // event. An empty commentary is replaced by a notice, and a non-empty one is
                    // formatted with the answer's format code, since there is no separate
                    // commentary format.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The student submitted the following commentary regarding this assignment:", true, responseBodyArrayList);
                    if (commentaryString.Length == 0)
                    {
                        commentaryString = "The student hasn't written a commentary.";
                    }
                    else
                    {
                        commentaryString = ConvertHtmlHexCodesToChars(commentaryString, false);
                        if (answerFormatString.Equals("1"))
                        {
                            commentaryString = FormatAsciiForHtmlAppearance(commentaryString, true, true);
                        }
                        else if (answerFormatString.Equals("2"))
                        {
                            commentaryString = ReformatStringSoLongestLineIsLimitedInLength(68, commentaryString, false, userHash, responseBodyArrayList);
                            commentaryString = "<pre>" + commentaryString + "</pre>";
                        }
                    }
                    BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "", col1BG, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, commentaryString, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }
            }
            else if (queryType == QTYPE_WEBGRAB)
            {
                displayMessage = "The ";
                // "most recent" is added when earlier records exist, which matches the history
                // listed above.
                if (feedbacksArrayList.Count > 1)
                {
                    displayMessage = displayMessage + "most recent ";
                }
                displayMessage = displayMessage + "answer submitted by the student is: ";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, false, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                // Web-query answers are not split on a commentary divider; the whole text is
                // formatted with the newest record's answer format.
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    answerString = "The student hasn't submitted anything yet.";
                }
                else
                {
                    if (answerString.StartsWith("~~file~~"))
                    {
                        answerString = GetSegmentsFromLongStringIntoString(answerString.Substring(8), false, userHash, responseBodyArrayList);
                    }
                    answerString = ConvertHtmlHexCodesToChars(answerString, false);
                    if (answerFormatString.Equals("1"))
                    {
                        answerString = FormatAsciiForHtmlAppearance(answerString, true, true);
                    }
                    else if (answerFormatString.Equals("2"))
                    {
                        answerString = ReformatStringSoLongestLineIsLimitedInLength(68, answerString, false, userHash, responseBodyArrayList);
                        answerString = "<pre>" + answerString + "</pre>";
                    }
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerString, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            else if (queryType == QTYPE_FILE)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer submitted by the student is: ", true, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                if ((answerString != null) && answerString.StartsWith("~~file~~"))
                {
                    answerString = GetSegmentsFromLongStringIntoString(answerString.Substring(8), false, userHash, responseBodyArrayList);
                }
                string commentaryString = "";
                if (answerString != null)
                {
                    int indexOfCommentaryDivider = answerString.IndexOf("~~Commentary~~");
                    if (indexOfCommentaryDivider != -1)
                    {
                        commentaryString = answerString.Substring((indexOfCommentaryDivider + 14));
                        answerString = "" + answerString.Substring(0, indexOfCommentaryDivider);
                    }
                    answerString = ConvertHtmlHexCodesToChars(answerString, false);
                }
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    displayMessage = "The student hasn't submitted anything yet.";
                }
                else
                {
                    displayMessage = "<a href=\"" + HttpUtility.HtmlAttributeEncode(answerString) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(answerString) + "</a>";
                }
                // A missing answer is replaced by a notice before the "~~~" search, so IndexOf
                // always runs on a string.
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    answerString = "The student hasn't submitted anything yet.";
                }
                // Text before a "~~~" divider becomes the link text for a GetSubmittedFile
                // request. The request is built from course, syllabus, user and event, followed by
                // the extension from GetOriginalFilenameExtensionForEvent. With course 34,
                // syllabus 56, user 12 and event 78, the request reads
                // GetSubmittedFile34.56.12.78. followed by that extension.
                int dividerIndex = answerString.IndexOf("~~~");
                if (dividerIndex != -1)
                {
                    string originalString = answerString.Substring(0, dividerIndex);
                    answerString = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?GetSubmittedFile" +
                        courseIDString + "." + syllabusIDString + "." + userIDString + "." + eventIDString + "." +
                        GetOriginalFilenameExtensionForEvent(userIDString, courseIDString, syllabusIDString, eventIDString, userHash, responseBodyArrayList) +
                        "\" target=\"_blank\">" + originalString + "</a>";
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(answerString, false), true, true), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                // display commentary if there is any
                if (IsTrackingSetForEvent(eventIDString, syllabusIDValue, userHash, responseBodyArrayList))
                {
                    // As with web portfolios, file commentary appears only when tracking is set
                    // for the event.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The student submitted the following commentary regarding this assignment:", true, responseBodyArrayList);
                    if (commentaryString.Length == 0)
                    {
                        commentaryString = "The student hasn't written a commentary.";
                    }
                    else
                    {
                        commentaryString = ConvertHtmlHexCodesToChars(commentaryString, false);
                        if (answerFormatString.Equals("1"))
                        {
                            commentaryString = FormatAsciiForHtmlAppearance(commentaryString, true, true);
                        }
                        else if (answerFormatString.Equals("2"))
                        {
                            commentaryString = ReformatStringSoLongestLineIsLimitedInLength(68, commentaryString, false, userHash, responseBodyArrayList);
                            commentaryString = "<pre>" + commentaryString + "</pre>";
                        }
                    }
                    BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "", col1BG, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, commentaryString, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }
            }
            else if (queryType == c.ITEM_EMBEDDED_ASSIGNMENT)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer submitted by the student is: ", true, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                if ((answerString != null) && answerString.StartsWith("~~file~~"))
                {
                    answerString = GetSegmentsFromLongStringIntoString(answerString.Substring(8), false, userHash, responseBodyArrayList);
                }
                string commentaryString = "";
                if (answerString != null)
                {
                    int indexOfCommentaryDivider = answerString.IndexOf("~~Commentary~~");
                    if (indexOfCommentaryDivider != -1)
                    {
                        commentaryString = answerString.Substring((indexOfCommentaryDivider + 14));
                        answerString = "" + answerString.Substring(0, indexOfCommentaryDivider);
                    }
                    answerString = ConvertHtmlHexCodesToChars(answerString, false);
                }
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    answerString = "The student hasn't submitted anything yet.";
                }
                // The embedded answer is shown after segment joining, commentary splitting and
                // hex-code conversion, without applying the answer format codes.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, answerString, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                // display commentary if there is any
                if (commentaryString.Length == 0)
                {
                    commentaryString = "The student hasn't written a commentary.";
                }
                else
                {
                    commentaryString = ConvertHtmlHexCodesToChars(commentaryString, false);
                    if (answerFormatString.Equals("1"))
                    {
                        commentaryString = FormatAsciiForHtmlAppearance(commentaryString, true, true);
                    }
                    else if (answerFormatString.Equals("2"))
                    {
                        commentaryString = ReformatStringSoLongestLineIsLimitedInLength(68, commentaryString, false, userHash, responseBodyArrayList);
                        commentaryString = "<pre>" + commentaryString + "</pre>";
                    }
                }
                // Unlike the web-portfolio and file branches, the commentary heading and box are
                // appended without a tracking check, so they appear for every embedded assignment.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The student submitted the following commentary regarding this assignment:", true, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, commentaryString, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            else if (queryType == c.ITEM_AJAX_GRADED_LAUNCH)
            {
                // No stored answer is shown for this type, but the grade menus below still let the
                // grader set or change the grade.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This external ajax returns a grade when it is done.", true, responseBodyArrayList);
            }
            else if ((queryType == QTYPE_IMAGEMAP) || ((queryType >= QTYPE_TRUEFALSE) && (queryType <= 18)))
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The answer submitted by the student is: ", true, responseBodyArrayList);
                BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 5, 0, "580", col1BG, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, TABLEcellLeftJustified, 1, "", null);
                // A missing answer becomes a notice first, so StartsWith always runs on a string.
                // Segmented answers are joined before display, and either text goes through
                // hex-code conversion and FormatAsciiForHtmlAppearance.
                if ((answerString == null) || (answerString.CompareTo("") == 0))
                {
                    answerString = "The student hasn't submitted anything yet.";
                }
                if (answerString.StartsWith("~~file~~"))
                {
                    string tempString = GetSegmentsFromLongStringIntoString(answerString.Substring(8), false, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(tempString, false), true, true), false, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(ConvertHtmlHexCodesToChars(answerString, false), true, true), false, responseBodyArrayList);
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            // show late icon and info if it's late
            if (queryType != QTYPE_ESSAY && deadline > 0 && currentDateString.CompareTo("") != 0)
            {
                // The late notice requires a non-essay type, a positive deadline and a date on the
                // newest record. Only that newest record's submission time is tested; earlier
                // attempts are not checked.
                long dateOfThisSubmissionLong = Convert.ToInt64(currentDateString);
                JavaDate dateOfThisSubmissionJavaDate = new JavaDate(dateOfThisSubmissionLong);
                int dateOfThisSubmissionYear = dateOfThisSubmissionJavaDate.getYear();
                int dateOfThisSubmissionMonth = dateOfThisSubmissionJavaDate.getMonth();
                int dateOfThisSubmissionDate = dateOfThisSubmissionJavaDate.getDate();
                int dateOfThisSubmissionHours = dateOfThisSubmissionJavaDate.getHours();
                int dateOfThisSubmissionMinutes = dateOfThisSubmissionJavaDate.getMinutes();
                eventPilotDeploymentJavaDate = new JavaDate(eventPilotDeploymentDate);
                eventPilotDeploymentJavaDateYear = eventPilotDeploymentJavaDate.getYear();
                eventPilotDeploymentJavaDateMonth = eventPilotDeploymentJavaDate.getMonth();
                eventPilotDeploymentJavaDateDate = eventPilotDeploymentJavaDate.getDate();
                eventPilotDeploymentJavaDateHours = eventPilotDeploymentJavaDate.getHours();
                eventPilotDeploymentJavaDateMinutes = eventPilotDeploymentJavaDate.getMinutes();
                // The due moment is the deployment date plus deadline+1 days at the same hour and
                // minute, minus one minute, so the whole last day counts as on time. Example:
                // deployed on day 10 at 00:00 with a deadline of 2 gives day 13 at 00:00 minus a
                // minute, which is day 12 at 23:59.
                eventPilotDeploymentJavaDatePlusDeadlineInDays = new JavaDate(
                    eventPilotDeploymentJavaDateYear, eventPilotDeploymentJavaDateMonth, (eventPilotDeploymentJavaDateDate + deadline + 1), 
                    eventPilotDeploymentJavaDateHours, eventPilotDeploymentJavaDateMinutes);
                eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute = new JavaDate(
                    eventPilotDeploymentJavaDatePlusDeadlineInDays.getTime() - MILLISECONDSPERMINUTE);
                int yearOfDatePlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getYear();
                int monthOfDatePlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getMonth();
                int dateOfDatePlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getDate();
                int hourOfDatePlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getHours();
                int minuteOfDatePlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getMinutes();
                long dateOfPilotDeploymentPlusDeadline = eventPilotDeploymentJavaDatePlusDeadlineInDaysMinusOneMinute.getTime();
                // syllabusEventIDInt is still -1 only when the calendar walk never read an ID from
                // the syllabus; in that case the command's event ID is used.
                if (syllabusEventIDInt == -1) { syllabusEventIDInt = Convert.ToInt32(eventIDString); }

                // When element [1] of the returned list is not -1, it replaces the computed due
                // moment, so the module's window close time takes priority over deployment date
                // plus deadline.
                ArrayList moduleTimingArrayList = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(syllabusEventIDInt, intUserIDValue, courseIDValue, syllabusIDValue, userHash, responseBodyArrayList);
                long moduleWindowCloseLong = (long)moduleTimingArrayList[1];
                if (moduleWindowCloseLong != -1)
                {
                    dateOfPilotDeploymentPlusDeadline = moduleWindowCloseLong;
                }
                // The question is "was it submitted late?"
                // It's OK to submit at exactly dateOfPilotDeploymentPlusDeadline, so comparing with a ">" ensures that.
                if (dateOfThisSubmissionLong > dateOfPilotDeploymentPlusDeadline)
                {
                    // Lateness is reported only in whole days from DaysSinceBaseline, so a
                    // submission after the due moment that counts as 0 days shows nothing. One day
                    // reads "1 day late"; more days use the plural.
                    int daysLate = DaysSinceBaseline(dateOfPilotDeploymentPlusDeadline, dateOfThisSubmissionLong);
                    if (daysLate > 0)
                    {
                        displayMessage = "This assignment was submitted " + daysLate + " day";
                        if (daysLate > 1) { displayMessage = displayMessage + "s"; }
                        displayMessage = displayMessage + " late.";
                        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                        // The notice is a single icon-and-text row in a white table, drawn by the
                        // Syllabus object with fillColor2.
                        BeginHtmlSizedTable(true, TABLEcentered, TABLEnoFrame, 2, 0, "", "ffffff", "", responseBodyArrayList);
                        syllabus.appendSyllabusIconTextTableRow(userHash, responseBodyArrayList, lateIconURLDirectory, lateIconURL, null, "LateIconAltText", displayMessage, fillColor2);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                    }
                }
            }
            // Everything from here is inside the form posted to SubmitGrade: the comment text, the
            // format, the three grade menus, the retry choice and EventCode.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?SubmitGrade", responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to leave a comment for the student regarding this assignment,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "you may do so in the box below.", true, responseBodyArrayList);
            // The comment box is prefilled with the newest record's feedback, joined from segments
            // if it is marked, so submitting unchanged sends the existing comment back.
            if (currentFeedbackString.StartsWith("~~file~~"))
            {
                currentFeedbackString = GetSegmentsFromLongStringIntoString(currentFeedbackString.Substring(8), false, userHash, responseBodyArrayList);
            }
            currentFeedbackString = ConvertHtmlHexCodesToChars(currentFeedbackString, false);
            displayMessage = currentFeedbackString;
            AppendHtmlTextAreaUsingSimpleTextEditor("610", "7", "Text", displayMessage, userHash, responseBodyArrayList);
            // The hidden Format field is always "3", the plain-text code noted for answers above,
            // whatever format the previous feedback had.
            AppendHtmlField("", STOREDDATAfield, "Format", "3", 0, 0, false, responseBodyArrayList);
            if (queryType == GROUPING_EXAM)
            {
                displayMessage = "You can adjust the grade the student got on this exam if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == GROUPING_STRAND)
            {
                displayMessage = "You can adjust the grade the student got in this strand if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == ITEM_SURVEY)
            {
                displayMessage = "You can adjust the grade the student got in this survey if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == ITEM_SELFASSESSMENT)
            {
                displayMessage = "You can adjust the grade the student got in this self-assessment if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == c.ITEM_EMBEDDED_ASSIGNMENT)
            {
                displayMessage = "You can adjust the grade the student got in this embedded activity if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            else if (queryType == c.ITEM_AJAX_GRADED_LAUNCH)
            {
                displayMessage = "You can adjust the grade the student got in this Ajax autograded activity if you wish.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the Letter, Percent, or Points menu to select the grade you want to assign.", true, responseBodyArrayList);
            // The letter menu starts with a "0" placeholder, lists the allowed letters, and ends
            // with "U" for Ungrade. A letter is preselected when doesStringMatch compares it with
            // the newest grade.
            BeginHtmlDropdownMenu("LetterGrade", 1, responseBodyArrayList);
            AppendHtmlDropdownMenu("0", "Letter Grade", false, responseBodyArrayList);
            if (a_plus != null) { AppendHtmlDropdownMenu(a_plus, a_plus, doesStringMatch(currentGradeString, a_plus), responseBodyArrayList); }
            if (a != null) { AppendHtmlDropdownMenu(a, a, doesStringMatch(currentGradeString, a), responseBodyArrayList); }
            if (a_minus != null) { AppendHtmlDropdownMenu(a_minus, a_minus, doesStringMatch(currentGradeString, a_minus), responseBodyArrayList); }
            if (b_plus != null) { AppendHtmlDropdownMenu(b_plus, b_plus, doesStringMatch(currentGradeString, b_plus), responseBodyArrayList); }
            if (b != null) { AppendHtmlDropdownMenu(b, b, doesStringMatch(currentGradeString, b), responseBodyArrayList); }
            if (b_minus != null) { AppendHtmlDropdownMenu(b_minus, b_minus, doesStringMatch(currentGradeString, b_minus), responseBodyArrayList); }
            if (c_plus != null) { AppendHtmlDropdownMenu(c_plus, c_plus, doesStringMatch(currentGradeString, c_plus), responseBodyArrayList); }
            if (c_grade != null) { AppendHtmlDropdownMenu(c_grade, c_grade, doesStringMatch(currentGradeString, c_grade), responseBodyArrayList); }
            if (c_minus != null) { AppendHtmlDropdownMenu(c_minus, c_minus, doesStringMatch(currentGradeString, c_minus), responseBodyArrayList); }
            if (d_plus != null) { AppendHtmlDropdownMenu(d_plus, d_plus, doesStringMatch(currentGradeString, d_plus), responseBodyArrayList); }
            if (d != null) { AppendHtmlDropdownMenu(d, d, doesStringMatch(currentGradeString, d), responseBodyArrayList); }
            if (d_minus != null) { AppendHtmlDropdownMenu(d_minus, d_minus, doesStringMatch(currentGradeString, d_minus), responseBodyArrayList); }
            if (f != null) { AppendHtmlDropdownMenu(f, f, doesStringMatch(currentGradeString, f), responseBodyArrayList); }
            if (i != null) { AppendHtmlDropdownMenu(i, i, doesStringMatch(currentGradeString, i), responseBodyArrayList); }
            AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);

            // Percent values run from 100 down to 0, 101 options after the "-1" placeholder, each
            // valued as the bare number and labeled with a percent sign; a stored grade of "85" is
            // compared against the option "85".
            BeginHtmlDropdownMenu("Percent", 1, responseBodyArrayList);
                AppendHtmlDropdownMenu("-1", "Percent", false, responseBodyArrayList);
                int q1Value = -1;
                for (int k = 100; k >= 0; k--)
                {
                    q1Value = k;
                    AppendHtmlDropdownMenu(("" + q1Value), ("" + q1Value + "%"), doesStringMatch(currentGradeString, ("" + q1Value)), responseBodyArrayList);
                }
                // Each of the three menus ends with its own "U" Ungrade option, so ungrading is
                // available from whichever menu the grader uses.
                AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);

                BeginHtmlDropdownMenu("Points", 1, responseBodyArrayList);
                AppendHtmlDropdownMenu("-1", "Points", false, responseBodyArrayList);
                // Points options run from 0 through weight+100, valued "pt0", "pt1" and so on,
                // which is weight+101 options in all. When j reaches weight+1, three "-1"-valued
                // label lines announcing extra credit are inserted before that option. With weight
                // 10 this gives pt0 to pt110, with the label lines before pt11.
                int weight = GetWeightOfSyllabusEvent(eventIDString, userHash, responseBodyArrayList);
                for (int k = 100, j = 0; j < weight + k + 1; j++)
                {
                    q1Value = j;
                    if (q1Value == weight + 1)
                    {
                        AppendHtmlDropdownMenu("-1", "[More than", false, responseBodyArrayList);
                        if (weight == 1)
                        {
                            AppendHtmlDropdownMenu("-1", "&nbsp;" + weight + " point is", false, responseBodyArrayList);
                        }
                        else
                        {
                            AppendHtmlDropdownMenu("-1", "&nbsp;" + weight + " points is", false, responseBodyArrayList);
                        }
                        AppendHtmlDropdownMenu("-1", "&nbsp;extra credit]", false, responseBodyArrayList);
                    }
                    // The singular "point" is used only for the value 1; 0 reads "0 points".
                    if (q1Value == 1)
                    {
                        AppendHtmlDropdownMenu("pt" + q1Value, q1Value + " point", doesStringMatch(currentGradeString, "pt" + q1Value), responseBodyArrayList);
                    }
                    else
                    {
                        AppendHtmlDropdownMenu("pt" + q1Value, q1Value + " points", doesStringMatch(currentGradeString, "pt" + q1Value), responseBodyArrayList);
                    }
                }
                AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

            // The retry checkbox is offered for web-portfolio, web-query and file submissions, and
            // for embedded assignments only when the located event's tracking state is 1. It
            // starts checked when the newest record's Retry is 1; every other type posts Retry as
            // a hidden "0".
            if ((queryType == QTYPE_WEBPORT) || (queryType == QTYPE_WEBGRAB) || (queryType == QTYPE_FILE) ||
                ((queryType == c.ITEM_EMBEDDED_ASSIGNMENT) && (trackingStateOfThisEvent == 1)))
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you're giving a low grade, do you want to grant the student a chance", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to revise the assignment and try for a higher grade?", true, responseBodyArrayList);
                bool retryBoolean = false;
                if (retryInteger == 1) { retryBoolean = true; }
                AppendHtmlCheckbox("Retry", "1", retryBoolean, "Give the student another try", false, responseBodyArrayList);
            }
            else
            {
                AppendHtmlField(null, STOREDDATAfield, "Retry", "0", 0, 0, false, responseBodyArrayList);
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Grade button to record the student's grade.", true, responseBodyArrayList);
            // EventCode posts the command tail back, so SubmitGrade receives the same user,
            // course, syllabus, event, type and status fields this form was built from.
            AppendHtmlField(null, STOREDDATAfield, "EventCode", eventCode, 0, 0, false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(SMALLESTSPACERSIZE, userHash, responseBodyArrayList);
            // The Grade button is the only submit control this method appends, and it sits inside
            // the form opened at the comment box.
            AppendHtmlSubmitButton("Grade", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(SMALLESTSPACERSIZE, userHash, responseBodyArrayList);
            displayMessage = "";
            // The Scheduling link orders its fields as event, type, user, course, syllabus, unlike
            // the command this page came from. The Item analysis link uses the same order and is
            // added only for item and grouping types.
            displayMessage = displayMessage + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Scheduling1." + eventIDString + "." + eventTypeString + "." + userIDString + "." + courseIDString + "." + syllabusIDString + "\">Scheduling</a> | ";
            if ((queryType >= QTYPE_TRUEFALSE && queryType <= 18) || 
                ((queryType == QTYPE_IMAGEMAP)  || (queryType == GROUPING_EXAM)    || (queryType == GROUPING_STRAND) ||
                 (queryType == ITEM_SURVEY)     || (queryType == ITEM_SELFASSESSMENT)))
            {
                displayMessage = displayMessage + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ItemAnalysis1." + eventIDString + "." + eventTypeString + "." + userIDString + "." + courseIDString + "." + syllabusIDString +
                   "\">Item analysis</a> | ";
            }

            // Automated grading uses the command's own order, user, course, syllabus, event, type,
            // without the status field.
            displayMessage = displayMessage + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?AutoCompleteGrading" + userIDString +
                "." + courseIDString + "." + syllabusIDString + "." + eventIDString + "." + eventTypeString +
                "\">Automated Grading</a> | ";
            bool checkbook = false;
            // When SortGradesByDueDates is "yes" in any case, the gradebook link goes to
            // ListGradesDDS instead of ListGradesFor; both take user, course and syllabus.
            string checkbookUsage = (string)(userHash["SortGradesByDueDates"]);
            if (checkbookUsage != null && checkbookUsage.ToLower().Equals("yes"))
            {
                checkbook = true;
            }
            string displayPageString = "ListGradesFor";
            if (checkbook)
            {
                displayPageString = "ListGradesDDS";
            }
            displayMessage = displayMessage + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + displayPageString + userIDString +
                "." + courseIDString + "." + syllabusIDString + "\"";
            // The new-window target depends on the NoChildWindowsInGradebook preference read at
            // the start.
            if (generateWindowTargetClauses) { displayMessage = displayMessage + " target=\"_blank\""; }
            displayMessage = displayMessage + ">Return to the gradebook</a>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, displayMessage, true, responseBodyArrayList);
            // The field frame opened before the identifying text closes first, then the form
            // opened at the comment box.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(BIGGERSPACER, userHash, responseBodyArrayList);
            // The standard options for the user's type and level follow the form, centered
            // according to the sidebar setting.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }  // end of     public void displayGradeSpecificEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
    }  // end of    public class Records : Utility

}  // end of   namespace Serf
