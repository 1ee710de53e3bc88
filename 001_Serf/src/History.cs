/*
 * Records one History row per site request, and builds the pages for browsing and pruning those
 * rows. logThisRequestIntoHistory writes the row. displayViewHistoryForm emits forms whose field
 * names (StartYear through StopMinute, UserID, CourseID, EventID, SourceURL, Command, Detail and
 * the Truncate fields) are the names viewHistory and truncateHistory read back from the posted
 * request. Times are stored as decimal millisecond text in the DateTime column, so each range
 * query orders them by string length first and then by text; for non-negative values with no
 * leading zeros this gives numeric order. All HTML goes into the shared responseBodyArrayList, and
 * per-request values come from userHash, including the HttpRequest stored under the key
 * "HttpRequest".
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.Caching;

namespace Serf{    
    /// <summary>
    /// Declares no fields of its own; it calls the HTML-building, SQL and date helpers inherited
    /// from Utility, together with the configuration values reached through c.
    /// </summary>
    public class History:Utility
    {

        /// <summary>
        /// Has nothing to initialize, because every method takes its per-request state from the
        /// userHash argument.
        /// </summary>
        public History()
        {
        }

        //----- Writing History -----//
        //Write to the database one record relating to a specific hit at the site.//
        public bool logThisRequestIntoHistory(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // While the systemRestoring or systemBackingUp flag is set, logging is skipped but
            // reported as success, so callers treat a skipped write the same as a completed one.
            if (c.systemRestoring || c.systemBackingUp)
                return true;
            // Any count above zero in iSerfTablesNotExisting also skips the insert and returns
            // true, so no insert is attempted against tables flagged as absent.
            if (c.iSerfTablesNotExisting > 0)
                return true;

            // The request supplies the client address and host name; the cast requires userHash to
            // hold it under "HttpRequest".
            HttpRequest r = (HttpRequest)userHash["HttpRequest"];

            // A missing ID, Course or EventID key is stored as -1. For example, a hit with no ID
            // is written with UserID -1, and the per-user report later drops every id at or below
            // zero.
            int iUser = -1;
            if (userHash.ContainsKey("ID"))
                iUser = (int)userHash["ID"];
            int iCourse = -1;
            if (userHash.ContainsKey("Course"))
                iCourse = (int)userHash["Course"];
            int iEvent = -1;
            if (userHash.ContainsKey("EventID"))
                iEvent = (int)userHash["EventID"];
            // The source is the client address and host name joined by a slash, cut to its first
            // 99 characters; a 120-character value keeps characters 0 through 98.
            string sSourceURL = r.UserHostAddress + "/" + r.UserHostName;
            if (sSourceURL.Length > 99)
                sSourceURL = sSourceURL.Substring(0, 99);

            // With no Command key, the four-letter text "null" is stored rather than SQL NULL, so
            // such hits later show up as a command named "null" in the per-command report. Long
            // commands are cut to 99 characters like the source.
            string sCommand = "null";
            if (userHash.ContainsKey("Command"))
                sCommand = (string)userHash["Command"];
            if (sCommand.Length > 99)
                sCommand = sCommand.Substring(0, 99);

            // SessionBeginTime must be present. Duration is the number of milliseconds from the
            // session's start to now; for example, a start 90,000 ms ago gives 90000.
            JavaDate sessionBeginTime = (JavaDate)userHash["SessionBeginTime"];
            JavaDate stopTime = new JavaDate();
            long lBeginTime = sessionBeginTime.getTime();
            long lStopTime = stopTime.getTime();
            long lDuration = lStopTime - lBeginTime;
           
            // A positional insert in this order: the session begin time as quoted text (the
            // DateTime value), user, course, event, duration, source and command, so the History
            // column order must match. Every hit in one session therefore carries the same
            // DateTime value. Single quotes are doubled to stay inside the SQL literals, so O'Neil
            // becomes O''Neil.
            string sSubmit = "insert into History values ('" + lBeginTime + "', " + iUser + ", " + iCourse + ", "
                                    + iEvent + ", " + lDuration + ", '" + sSourceURL.Replace("'", "''") + "', '" + sCommand.Replace("'", "''") + "')";
            int iNumberOfRecordsAffected = SubmitSQLExecuteNonQuery(sSubmit, userHash);
            // Any nonzero affected-row count counts as success; a count of zero returns false.
            if (iNumberOfRecordsAffected != 0)
                return true;
            return false; //There was an error writing the history record.
        }

        //Display a screen that allows the user to view the history.//
        public void displayViewHistoryForm (bool bRestrictHistoryToCurrentChannelOnly, Hashtable userHash, 
                                                            ArrayList responseBodyArrayList)
        {
            // The Course cast needs the key to be present even for the unrestricted view, although
            // the value is only used for the restricted view's extra CourseID field.
            int iCourseID = (int)userHash["Course"];
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iDefaultColCellPadding = 0;
            // Cell padding defaults to 0 when ColCellPadding is missing or empty; otherwise it is
            // converted and reused for all three sized tables, along with FillColor1.
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
                iDefaultColCellPadding = Convert.ToInt32(sColCellPadding);
            string sFillColor1 = (string)userHash["FillColor1"];

            // The restricted flag chooses the action URL and heading. It also hides the Course ID
            // filter and the Per Hit option, adds the current course as a CourseID field, and
            // leaves out the truncate form.
            if (bRestrictHistoryToCurrentChannelOnly)
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?viewHistoryOnThisChannel", responseBodyArrayList);
                AppendHtmlHeading("View the History on this Channel", true, false, 2, userHash, responseBodyArrayList);
            }
            else
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?viewHistory", responseBodyArrayList);
                AppendHtmlHeading("View the History", true, false, 2, userHash, responseBodyArrayList);
            }
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string sExplanation1 = "Use the menus to set the start and stop date for viewing the history.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);

            // The stop defaults and the truncate month and day all come from todayJavaDate, so the
            // Stop menus preselect the minute of now plus one second; at 10:59:59.5 the stop
            // defaults to 11:00.
            long lNow = (new JavaDate()).getTime();
            lNow += 1000; //Add one second to what the date was so it is later.//
            JavaDate todayJavaDate = new JavaDate(lNow);
            lNow = todayJavaDate.getTime();
            sExplanation1 = "Today's date is " + SerfDateString(true, userHash, lNow, false, false, false, false, false) + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);
            // The start default is one hour before that. Year, month and day are taken from the
            // shifted date, so 00:30 on the first of January defaults the start to 23:30 on the
            // last day of the previous year.
            lNow -= 3600000; //Subtract one hour for the default start time.//
            JavaDate startJavaDate = new JavaDate(lNow);
            lNow = startJavaDate.getTime();
            // getYear counts from 1900, so 1900 is added back, turning 100 into 2000. getMonth is
            // zero-based, which is why the month options carry values "0" through "11" while
            // showing month names.
            int iStartYear = startJavaDate.getYear() + 1900;
            int iStartMonth = startJavaDate.getMonth();
            int iStartDate = startJavaDate.getDate();
            int iStartHour = startJavaDate.getHours();
            int iStartMinute = startJavaDate.getMinutes();
            // The first sized table holds a Start row and a Stop row. Each row has a label cell
            // and a cell of five dropdowns, whose names must match those viewHistory reads.
            BeginHtmlSizedTable(true, 1, 0, iDefaultColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Start", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // bDefaultWasSet is recomputed before every option and passed as that option's
                // selected flag, so in each menu exactly the option equal to the default is
                // marked; the same variable is reused for every menu in the method.
                bool bDefaultWasSet = false;
                BeginHtmlDropdownMenu("StartYear", 1, responseBodyArrayList);
                int iValue = 0;
                // The year menus cover 2000 through next year.
                for (int i = 2000; i <= DateTime.Now.Year + 1; i++)
                {
                    iValue = i;
                    // When the default year lies outside 2000 through next year, no year option is
                    // marked and the browser shows the first one, 2000.
                    if (i == iStartYear)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                BeginHtmlDropdownMenu("StartMonth", 1, responseBodyArrayList);
                // The twelve month options are written out one by one; only the one whose
                // zero-based value equals iStartMonth is marked.
                if (iStartMonth == 0)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("0", "January", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 1)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("1", "February", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 2)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("2", "March", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 3)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("3", "April", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 4)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("4", "May", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 5)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("5", "June", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 6)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("6", "July", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 7)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("7", "August", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 8)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("8", "September", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 9)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("9", "October", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 10)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("10", "November", bDefaultWasSet, responseBodyArrayList);
                if (iStartMonth == 11)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("11", "December", bDefaultWasSet, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                BeginHtmlDropdownMenu("StartDate", 1, responseBodyArrayList);
                // The day menu always offers 1 through 31 whatever month is chosen, so the form
                // lets a user post a day the chosen month does not have.
                for (int i = 1; i <= 31; i++)
                {
                    iValue = i;
                    if (i == iStartDate)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
                BeginHtmlDropdownMenu("StartHour", 1, responseBodyArrayList);
                // Hours run 0 to 23, the 24-hour values getHours returns, so the default always
                // matches exactly one option.
                for (int i = 0; i <= 23; i++)
                {
                    iValue = i;
                    if (i == iStartHour)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
                BeginHtmlDropdownMenu("StartMinute", 1, responseBodyArrayList);
                for (int i = 0; i <= 59; i++)
                {
                    iValue = i;
                    if (i == iStartMinute)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Stop defaults come from todayJavaDate rather than the one-hour-earlier date.
            // viewHistory excludes rows equal to either bound.
            int iStopYear = todayJavaDate.getYear() + 1900;
            int iStopMonth = todayJavaDate.getMonth();
            int iStopDate = todayJavaDate.getDate();
            int iStopHour = todayJavaDate.getHours();
            int iStopMinute = todayJavaDate.getMinutes();
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Stop", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // The Stop row repeats the Start row's structure with Stop-prefixed names; the
                // preselections use the iStop values.
                BeginHtmlDropdownMenu("StopYear", 1, responseBodyArrayList);
                for (int i = 2000; i <= DateTime.Now.Year + 1; i++)
                {
                    iValue = i;
                    if (i == iStopYear)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                BeginHtmlDropdownMenu("StopMonth", 1, responseBodyArrayList);
                if (iStopMonth == 0)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("0", "January", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 1)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("1", "February", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 2)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("2", "March", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 3)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("3", "April", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 4)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("4", "May", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 5)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("5", "June", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 6)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("6", "July", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 7)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("7", "August", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 8)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("8", "September", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 9)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("9", "October", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 10)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("10", "November", bDefaultWasSet, responseBodyArrayList);
                if (iStopMonth == 11)
                    bDefaultWasSet = true;
                else
                    bDefaultWasSet = false;
                AppendHtmlDropdownMenu("11", "December", bDefaultWasSet, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                BeginHtmlDropdownMenu("StopDate", 1, responseBodyArrayList);
                for (int i = 1; i <= 31; i++)
                {
                    iValue = i;
                    if (i == iStopDate)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
                BeginHtmlDropdownMenu("StopHour", 1, responseBodyArrayList);
                for (int i = 0; i <= 23; i++)
                {
                    iValue = i;
                    if (i == iStopHour)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
                BeginHtmlDropdownMenu("StopMinute", 1, responseBodyArrayList);
                for (int i = 0; i <= 59; i++)
                {
                    iValue = i;
                    if (i == iStopMinute)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            
            // The date table ends here; the filter table that follows holds optional free-text
            // criteria, each applied only when not left empty.
            ConcludeHtmlTable(responseBodyArrayList, true);
            sExplanation1 = "If you want to filter the history, fill in as many of the fields below as appropriate:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);
            BeginHtmlSizedTable(true, 1, 0, iDefaultColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "User ID", false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // The UserID box uses a longer AppendHtmlField overload than the other boxes; like
                // them, it starts empty.
                AppendHtmlField ("", 1, "U", 1, "UserID", "", 15, 20, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // The Course ID box appears only in the unrestricted view. The restricted view instead
            // posts the current course under the same CourseID name, so viewHistory reads one name
            // in both cases.
            if (!bRestrictHistoryToCurrentChannelOnly)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course ID", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    AppendHtmlField ("", 1, "CourseID", "", 15, 20, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Event ID", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlField ("", 1, "EventID", "", 15, 20, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Source URL", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // The SourceURL and Command values become LIKE patterns in viewHistory, so a user
                // may type % or _ wildcards, and text without wildcards matches exactly.
                AppendHtmlField ("", 1, "SourceURL", "", 32, 80, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Command", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlField ("", 1, "Command", "", 32, 80, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            sExplanation1 = "How do you want the report to be displayed?";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);
            // The report-style table holds the Detail radio group; viewHistory branches on the
            // posted string "1", "3" or "2".
            BeginHtmlSizedTable(true, 1, 0, iDefaultColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Per User", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // "1" is the per-user summary and starts checked, so a user who changes nothing
                // gets that report.
                AppendHtmlRadioButton ("Detail", "1", true, "Collapse the history data by showing a summary of each user's activity", responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Per Command", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlRadioButton ("Detail", "3", false, "Collapse the history data by displaying each command's frequency", responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // The per-hit option "2" is offered only in the unrestricted view, so a restricted
            // user can choose only the summaries.
            if (!bRestrictHistoryToCurrentChannelOnly)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Per Hit", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    AppendHtmlRadioButton ("Detail", "2", false, "Display the complete history by showing every hit at the site", responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the History button to view the history.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("History", false, responseBodyArrayList);
            // The restricted view posts the current course id as CourseID, and viewHistory turns
            // it into a CourseID filter, limiting the report to this channel.
            if (bRestrictHistoryToCurrentChannelOnly)
                AppendHtmlField(null, 3, "CourseID", iCourseID.ToString(), 0, 0, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // The truncate form, shown only in the unrestricted view, is a separate form posting
            // to truncateHistory, so its menus are not sent with the view request.
            if (!bRestrictHistoryToCurrentChannelOnly)
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?truncateHistory", responseBodyArrayList);
                AppendHtmlHeading("Truncate the History", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sExplanation1 = "If you want to delete some of the old history records on your server,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);
                sExplanation1 = "set the date before which you want all history deleted.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);

                BeginHtmlSizedTable(true, 1, 0, iDefaultColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                    bDefaultWasSet = false;
                    // The truncate year always defaults to 2000, combined with today's month and
                    // day and 00:00 below. Submitting it unchanged therefore deletes only rows
                    // from before that month and day in the year 2000.
                    BeginHtmlDropdownMenu("TruncateYear", 1, responseBodyArrayList);
                    iValue = 0;
                    for (int i = 2000; i <= DateTime.Now.Year + 1; i++)
                    {
                        iValue = i;
                        if (i == 2000)
                            bDefaultWasSet = true;
                        else
                            bDefaultWasSet = false;
                        AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    BeginHtmlDropdownMenu("TruncateMonth", 1, responseBodyArrayList);
                    // The truncate month and day defaults reuse iStopMonth and iStopDate, so this
                    // block depends on the stop values computed for the view form.
                    if (iStopMonth == 0)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("0", "January", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 1)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("1", "February", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 2)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("2", "March", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 3)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("3", "April", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 4)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("4", "May", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 5)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("5", "June", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 6)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("6", "July", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 7)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("7", "August", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 8)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("8", "September", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 9)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("9", "October", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 10)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("10", "November", bDefaultWasSet, responseBodyArrayList);
                    if (iStopMonth == 11)
                        bDefaultWasSet = true;
                    else
                        bDefaultWasSet = false;
                    AppendHtmlDropdownMenu("11", "December", bDefaultWasSet, responseBodyArrayList);
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    BeginHtmlDropdownMenu("TruncateDate", 1, responseBodyArrayList);
                    for (int i = 1; i <= 31; i++)
                    {
                        iValue = i;
                        if (i == iStopDate)
                            bDefaultWasSet = true;
                        else
                            bDefaultWasSet = false;
                        AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
                    BeginHtmlDropdownMenu("TruncateHour", 1, responseBodyArrayList);
                    for (int i = 0; i <= 23; i++)
                    {
                        iValue = i;
                        // The hour and minute default to zero, so the default cutoff falls at
                        // midnight.
                        if (i == 0)
                            bDefaultWasSet = true;
                        else
                            bDefaultWasSet = false;
                        AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
                    BeginHtmlDropdownMenu("TruncateMinute", 1, responseBodyArrayList);
                    for (int i = 0; i <= 59; i++)
                    {
                        iValue = i;
                        if (i == 0)
                            bDefaultWasSet = true;
                        else
                            bDefaultWasSet = false;
                        AppendHtmlDropdownMenu(iValue.ToString(), iValue.ToString(), bDefaultWasSet, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                sExplanation1 = "Click the Truncate button to delete all history records prior to this date.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation1, true, responseBodyArrayList);
                AppendHtmlSubmitButton("Truncate", false, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                ConcludeHtmlForm(true, responseBodyArrayList);
            }
            // The user's option links are appended after every form, whichever view was chosen.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        public void truncateHistory (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSQL = "";

            HttpRequest r = (HttpRequest)userHash["HttpRequest"];

            // The five cutoff parts come from the truncate form's menus, in the same
            // zero-based-month convention as the view form.
            string sTruncateYear = r["TruncateYear"];
            string sTruncateMonth = r["TruncateMonth"];
            string sTruncateDate = r["TruncateDate"];
            string sTruncateHour = r["TruncateHour"];
            string sTruncateMinute = r["TruncateMinute"];

            // All five parts are required. If any is missing or empty, the method writes the
            // message below and returns without deleting anything.
            if (sTruncateYear == null || sTruncateYear.Length == 0 || sTruncateMonth == null || sTruncateMonth.Length == 0
                        || sTruncateDate == null || sTruncateDate.Length == 0 || sTruncateHour == null || sTruncateHour.Length == 0
                        || sTruncateMinute == null || sTruncateMinute.Length == 0)
            {
                AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You left a field blank on the delete a user page.", true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // The year has 1900 subtracted and the month stays zero-based, matching the JavaDate
            // convention the menus were built from.
            JavaDate truncateDate = new JavaDate(Convert.ToInt32(sTruncateYear) - 1900, Convert.ToInt32(sTruncateMonth),
                                Convert.ToInt32(sTruncateDate), Convert.ToInt32(sTruncateHour), Convert.ToInt32(sTruncateMinute));
            // The first delete removes every row whose DateTime value is shorter than the cutoff's
            // digit count, because fewer digits means a smaller number. With a 13-digit cutoff,
            // any 12-digit stored value goes whatever its text.
            sSQL = "delete from history where datalength(DateTime) < " + truncateDate.getTime().ToString().Length;
            int iNumberOfRecordsDeleted = SubmitSQLExecuteNonQuery(sSQL, userHash);
            // The second delete removes rows no longer than the cutoff that compare lower as text.
            // After the first delete only equal-length rows remain, where text order equals
            // numeric order: "1200" < "1300" is removed, while "1300" itself stays because the
            // test is strict.
            sSQL = "delete from history where (DateTime < '" + truncateDate.getTime() + "' and datalength(DateTime) <= " + 
                                    truncateDate.getTime().ToString().Length + ")";
            // The reported total is the sum of both deletes.
            iNumberOfRecordsDeleted += SubmitSQLExecuteNonQuery(sSQL, userHash);
            AppendHtmlHeading ("History Deleted", true, false, 2, userHash, responseBodyArrayList);
            string sExplanation5 = "";
            sExplanation5 = "Number of history records deleted: " + iNumberOfRecordsDeleted;
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation5, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // After the count, the unrestricted view form is shown again so the user can continue
            // from the same page.
            displayViewHistoryForm(false, userHash, responseBodyArrayList);
        }

        public void viewHistory (Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The menu bar and banner are appended first so that they come before any report
            // content.
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            HttpRequest r = (HttpRequest)userHash["HttpRequest"];

            // Each value is read from the posted form under the names displayViewHistoryForm gave
            // its fields. The UserID, CourseID, EventID, SourceURL, Command and Detail values are
            // used without a null check, so the request must come from that form.
            string sStartYear = r["StartYear"];
            string sStartMonth = r["StartMonth"];
            string sStartDate = r["StartDate"];
            string sStartHour = r["StartHour"];
            string sStartMinute = r["StartMinute"];
            string sStopYear = r["StopYear"];
            string sStopMonth = r["StopMonth"];
            string sStopDate = r["StopDate"];
            string sStopHour = r["StopHour"];
            string sStopMinute = r["StopMinute"];
            string sUserID = r["UserID"];
            string sCourseID = r["CourseID"];
            string sEventID = r["EventID"];
            string sSourceURL = r["SourceURL"];
            string sCommand = r["Command"];
            string sDetail = r["Detail"];

            // The menus post only numeric strings, which Convert.ToInt32 turns into the parts of
            // the start instant.
            int iStartYear = Convert.ToInt32(sStartYear);
            // JavaDate takes the year less 1900 and a zero-based month, so the posted values go in
            // as they are after the year shift.
            int iStartYearLessStartOf1900 = iStartYear - 1900;
            int iStartMonth = Convert.ToInt32(sStartMonth);
            int iStartDate = Convert.ToInt32(sStartDate);
            int iStartHour = Convert.ToInt32(sStartHour);
            int iStartMinute = Convert.ToInt32(sStartMinute);
            JavaDate jdStartDate = new JavaDate(iStartYearLessStartOf1900, iStartMonth, iStartDate, iStartHour, iStartMinute);
            long lStartDate = jdStartDate.getTime();

            int iStopYear = Convert.ToInt32(sStopYear);
            int iStopYearLessStartOf1900 = iStopYear - 1900;
            int iStopMonth = Convert.ToInt32(sStopMonth);
            int iStopDate = Convert.ToInt32(sStopDate);
            int iStopHour = Convert.ToInt32(sStopHour);
            int iStopMinute = Convert.ToInt32(sStopMinute);
            JavaDate jdStopDate = new JavaDate(iStopYearLessStartOf1900, iStopMonth, iStopDate, iStopHour, iStopMinute);
            long lStopDate = jdStopDate.getTime();

            string sExplanation5 = "";
            // The range heading formats both bounds through SerfDateString and is repeated under
            // every report heading.
            string sExplanation1 = "From " + SerfDateString(true, userHash, lStartDate, false, true, false, false, false) + 
                        " Through " + SerfDateString(true, userHash, lStopDate, false, true, false, false, false);
            //Compare the length first so that the stored time strings are ordered and compared numerically//
            string sSQL = "Select * from History where ((datalength(DateTime) > datalength('" + lStartDate + "'" +
                    ")or (DateTime > '" + lStartDate + "' and datalength(DateTime) = datalength('" + lStartDate + "')))" +
                    " and (datalength(DateTime) < datalength('" + lStopDate + "'" +
                    ") or (DateTime < '" + lStopDate + "' and datalength(DateTime) = datalength('" + lStopDate + "'))))";
            // Both bounds of the range test are exclusive: a row qualifies when its text is longer
            // than the start, or equally long and larger, and likewise below the stop. With a
            // start of 999, a stored "1000" is longer and included, while "998" is equal in length
            // but smaller and excluded.
            long lFilterValue = 0;
            // Numeric filters are parsed as Int64 and reprinted, so only digits reach the SQL.
            // Text that does not parse, such as "abc", becomes "= null", which under ANSI null
            // comparison matches no row and yields an empty result rather than a failure.
            if (sUserID.Length > 0)
                sSQL = sSQL + " and UserID = " + (Int64.TryParse(sUserID, out lFilterValue) ? lFilterValue.ToString() : "null");
            if (sCourseID.Length > 0)
                sSQL = sSQL + " and CourseID = " + (Int64.TryParse(sCourseID, out lFilterValue) ? lFilterValue.ToString() : "null");
            if (sEventID.Length > 0)
                sSQL = sSQL + " and EventID = " + (Int64.TryParse(sEventID, out lFilterValue) ? lFilterValue.ToString() : "null");
            // The source filter is a LIKE pattern with quotes doubled. "10.0.%" matches every
            // address with that prefix, and a value without wildcards behaves as equality.
            if (sSourceURL.Length > 0)
                sSQL = sSQL + " and SourceURL like '" + sSourceURL.Replace("'", "''") + "'";
            if (sCommand.Length > 0)
            {
                sSQL = sSQL + " and Command like '";
                sSQL = sSQL + sCommand.Replace("'", "''") + "'";
            }
            // Ordering by length and then text returns rows in ascending time order. The per-user
            // and per-command day counting below relies on this, because it compares each hit only
            // with earlier ones.
            sSQL = sSQL + " order by datalength(DateTime), DateTime";
            SqlDataReader rdr = SubmitSqlExecuteReader(sSQL, true, userHash);

            // When no reader comes back, only the no-results message is written, and no report
            // branch runs.
            if (rdr == null)
            {
                AppendHtmlHeading ("View History Results", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlHeading (sExplanation1, true, false, 1, userHash, responseBodyArrayList);
                string sHistoryDisplay = "";
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sHistoryDisplay = "The history query returned no results.<p>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHistoryDisplay, true, responseBodyArrayList);
                sHistoryDisplay = "The parameters you set excluded all existing history.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHistoryDisplay, true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else if (sDetail.Equals("1"))
            {
                AppendHtmlHeading("Summarized History Report Per User", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlHeading (sExplanation1, true, false, 1, userHash, responseBodyArrayList);
                // Five parallel lists share an index per distinct user: the id, the day count, the
                // hit count, the most recent hit time, and the time of the hit that opened the
                // current 24-hour window.
                ArrayList iUserIDArrayList = new ArrayList();
                ArrayList iDaysUsedArrayList = new ArrayList();
                ArrayList iHitsArrayList = new ArrayList();
                ArrayList sDateTimeOnePreviousInstanceArrayList = new ArrayList();
                ArrayList sDateTimeOfPreviousInstanceArrayList = new ArrayList();
                while (rdr.Read())
                {
                    // The casts require UserID to be stored as an int and DateTime as a string.
                    int iUserID = (int)rdr["UserID"];
                    //Get time of this hit//
                    string sDateTimeOfThisHit = (string)rdr["DateTime"];
                    long lDateTimeOfThisHit = Convert.ToInt64(sDateTimeOfThisHit);
                    //Test to see if this is the first instance the table has been used//
                    if (iUserIDArrayList.Contains(iUserID))
                    {
                        //The history already shows a hit for this user//
                        int iArrayIndex = iUserIDArrayList.IndexOf(iUserID);
                        int iDaysUsedValue = (int)iDaysUsedArrayList[iArrayIndex];
                        int iHitsValue = (int)iHitsArrayList[iArrayIndex];
                        //Get time of the last hit on this date//
                        string sDateTimeOnePreviousInstance = (string)sDateTimeOnePreviousInstanceArrayList[iArrayIndex];
                        long lDateTimeOnePreviousInstance = Convert.ToInt64(sDateTimeOnePreviousInstance);
                        string sDateTimeOfPreviousInstance = (string)sDateTimeOfPreviousInstanceArrayList[iArrayIndex];
                        long lDateTimeOfPreviousInstance = Convert.ToInt64(sDateTimeOfPreviousInstance);
                        //See if this was on a different day//
                        iHitsValue++;
                        // Every hit adds one to the count and becomes that user's most recent
                        // time, whether or not a new day is counted.
                        iHitsArrayList[iArrayIndex] = iHitsValue;
                        sDateTimeOnePreviousInstanceArrayList[iArrayIndex] = sDateTimeOfThisHit;
                        // A new day is counted only when a hit lands more than 86,400,000 ms after
                        // the hit that opened the current window; that hit then opens the next
                        // window. Hits at 0, 20, 30 and 50 hours give 2 days, because 30 opens a
                        // new window and 50 is only 20 hours after it. Days therefore counts
                        // 24-hour windows, not calendar dates.
                        if (lDateTimeOfThisHit - lDateTimeOfPreviousInstance > (long)1000 * (long)60 * (long)60 * (long)24)
                        {
                            iDaysUsedValue = iDaysUsedValue + 1;
                            iDaysUsedArrayList[iArrayIndex] = iDaysUsedValue;
                            sDateTimeOfPreviousInstanceArrayList[iArrayIndex] = sDateTimeOfThisHit;
                        }
                    }
                    else
                    {
                        //Create new arraylist entries that use the index of the userID//
                        iUserIDArrayList.Add(iUserID);
                        // A user's first hit starts days and hits at 1 and sets both stored times
                        // to this hit.
                        iDaysUsedArrayList.Add(1);
                        sDateTimeOfPreviousInstanceArrayList.Add(sDateTimeOfThisHit);
                        iHitsArrayList.Add(1);
                        sDateTimeOnePreviousInstanceArrayList.Add(sDateTimeOfThisHit);
                    }
                }
                // The reader is closed once every row has been consumed, before the summary table
                // is built.
                rdr.Close();
                //Create a scratch table to hold the summary info//
                DataTable scratchHistoryTable = new DataTable("HistoryTable");
                // All four columns are strings, so sorting by User is alphabetical on "Last,
                // First" text, and Last Visited shows the raw millisecond text.
                DataColumn hSCol1 = new DataColumn();
                hSCol1.DataType = System.Type.GetType("System.String");
                hSCol1.ColumnName = "User";
                hSCol1.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol1);
                DataColumn hSCol2 = new DataColumn();
                hSCol2.DataType = System.Type.GetType("System.String");
                hSCol2.ColumnName = "Days";
                hSCol2.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol2);
                DataColumn hSCol3 = new DataColumn();
                hSCol3.DataType = System.Type.GetType("System.String");
                hSCol3.ColumnName = "Hits";
                hSCol3.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol3);
                DataColumn hSCol4 = new DataColumn();
                hSCol4.DataType = System.Type.GetType("System.String");
                hSCol4.ColumnName = "Last Visited";
                hSCol4.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol4);
                //Create a second table into which we will sort (since the first table is not sortable)//
                DataTable sortHistoryTable = scratchHistoryTable.Copy();
                int iUsers = 0;
                int iHits = 0;
                for (int i = 0; i < iUserIDArrayList.Count; i++)
                {
                    int iUser = (int)iUserIDArrayList[i];
                    // Ids of zero or below, including the -1 stored for hits with no ID, are left
                    // out of the rows and the totals.
                    if (iUser > 0)
                    {
                        DataRow summaryRow = scratchHistoryTable.NewRow();
                        // When both name lookups come back empty the name is just ", ", and that
                        // user is skipped below and not counted.
                        string sUserName = GetLastNameFromUserID(iUser, userHash, responseBodyArrayList) + ", " +
                                           GetFirstNameFromUserID(iUser, userHash, responseBodyArrayList);
                        summaryRow["User"] = sUserName;
                        int iTmp = (int)iDaysUsedArrayList[i];
                        summaryRow["Days"] = iTmp.ToString();
                        int iHitsValue = (int)iHitsArrayList[i];
                        summaryRow["Hits"] = iHitsValue.ToString();
                        string sMostRecent = (string)sDateTimeOnePreviousInstanceArrayList[i];
                        summaryRow["Last Visited"] = sMostRecent;
                        if (!sUserName.Equals(", "))
                        {
                            // LoadDataRow adds the row's values to the table as a new row with
                            // changes accepted, because the table has no key to match. iUsers and
                            // iHits grow only for loaded rows, so the totals match the visible
                            // rows.
                            scratchHistoryTable.LoadDataRow(summaryRow.ItemArray, true);
                            iUsers++; 
                            iHits += iHitsValue;
                        }
                    }
                }
                // Select with no filter and the sort "User" returns every row in ascending name
                // order; copying them in that order gives the sorted table that
                // AppendHtmlDataTable renders.
                DataRow[] orderRows = scratchHistoryTable.Select(null, "User");
                for (int i = 0; i < orderRows.Length; i++)
                    sortHistoryTable.LoadDataRow(orderRows[i].ItemArray, true);
                AppendHtmlDataTable(sortHistoryTable, "History", true, c.iQueueCapacity + 2, c.iQueueCapacity + 2, true, "", 
                                            userHash, responseBodyArrayList);
                // For example, three listed users with 5, 2 and 1 hits give "In total, 3 users hit
                // the site 8 times."
                sExplanation5 = "In total, " + iUsers + " users hit the site " + iHits + " times.";
                AppendHtmlHeading(sExplanation5, true, false, 1, userHash, responseBodyArrayList);
            }
            else if (sDetail.Equals("3"))
            {
                AppendHtmlHeading("Summarized History Report Per Command", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlHeading(sExplanation1, true, false, 1, userHash, responseBodyArrayList);
                // The same five-list scheme is keyed by command text. ArrayList.Contains compares
                // strings with ordinal, case-sensitive equality, so "Chat" and "chat" become
                // separate entries.
                ArrayList commandArrayList = new ArrayList();
                ArrayList iDaysUsedArrayList = new ArrayList();
                ArrayList iHitsArrayList = new ArrayList();
                ArrayList sDateTimeOnePreviousInstanceArrayList = new ArrayList();
                ArrayList sDateTimeOfPreviousInstanceArrayList = new ArrayList();
                while (rdr.Read())
                {
                    // The lowercase "command" still resolves, because the SqlDataReader indexer
                    // falls back to a case-insensitive column name match.
                    string sCommandFromDB = (string)rdr["command"];
                    //Get time of this hit//
                    string sDateTimeOfThisHit = (string)rdr["DateTime"];
                    long lDateTimeOfThisHit = Convert.ToInt64(sDateTimeOfThisHit);
                    //Test to see if this is the first instance the table has been used//
                    if (commandArrayList.Contains(sCommandFromDB))
                    {
                        //The history already shows a hit for this command//
                        int iArrayIndex = commandArrayList.IndexOf(sCommandFromDB);
                        int iDaysUsedValue = (int)iDaysUsedArrayList[iArrayIndex];
                        int iHitsValue = (int)iHitsArrayList[iArrayIndex];
                        //Get time of the last hit//
                        string sDateTimeOnePreviousInstance = (string)sDateTimeOnePreviousInstanceArrayList[iArrayIndex];
                        long lDateTimeOnePreviousInstance = Convert.ToInt64(sDateTimeOnePreviousInstance);
                        string sDateTimeOfPreviousInstance = (string)sDateTimeOfPreviousInstanceArrayList[iArrayIndex];
                        long lDateTimeOfPreviousInstance = Convert.ToInt64(sDateTimeOfPreviousInstance);
                        //See if this was on a different day//
                        iHitsValue++;
                        iHitsArrayList[iArrayIndex] = iHitsValue;
                        sDateTimeOnePreviousInstanceArrayList[iArrayIndex] = sDateTimeOfThisHit;
                        // The same 24-hour window rule decides when a command's day count grows;
                        // with the rows in time order, each later hit is compared only with
                        // earlier ones.
                        if (lDateTimeOfThisHit - lDateTimeOfPreviousInstance > (long)1000 * (long)60 * (long)60 * (long)24)
                        {
                            iDaysUsedValue = iDaysUsedValue + 1;
                            iDaysUsedArrayList[iArrayIndex] = iDaysUsedValue;
                            sDateTimeOfPreviousInstanceArrayList[iArrayIndex] = sDateTimeOfThisHit;
                        }
                    }
                    else
                    {
                        //Create new arraylist entries that use the index of the command//
                        commandArrayList.Add(sCommandFromDB);
                        iDaysUsedArrayList.Add(1);
                        sDateTimeOfPreviousInstanceArrayList.Add(sDateTimeOfThisHit);
                        iHitsArrayList.Add(1);
                        sDateTimeOnePreviousInstanceArrayList.Add(sDateTimeOfThisHit);
                    }
                }
                rdr.Close();
                //Create a scratch table to hold the summary info//
                DataTable scratchHistoryTable = new DataTable("HistoryTable");
                DataColumn hSCol1 = new DataColumn();
                hSCol1.DataType = System.Type.GetType("System.String");
                hSCol1.ColumnName = "Command";
                hSCol1.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol1);
                DataColumn hSCol2 = new DataColumn();
                hSCol2.DataType = System.Type.GetType("System.String");
                hSCol2.ColumnName = "Days";
                hSCol2.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol2);
                DataColumn hSCol3 = new DataColumn();
                hSCol3.DataType = System.Type.GetType("System.String");
                hSCol3.ColumnName = "Hits";
                hSCol3.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol3);
                DataColumn hSCol4 = new DataColumn();
                hSCol4.DataType = System.Type.GetType("System.String");
                hSCol4.ColumnName = "Last Visited";
                hSCol4.DefaultValue = "";
                scratchHistoryTable.Columns.Add(hSCol4);
                //Create a second table into which we will sort (since the first table is not sortable)//
                DataTable sortHistoryTable = scratchHistoryTable.Copy();
                int iCommands = 0;
                int iHits = 0;
                for (int i = 0; i < commandArrayList.Count; i++)
                {
                    string sCommandFromArrayList = (string)commandArrayList[i];
                    // Empty command strings are skipped. Hits logged with no command appear under
                    // the stored text "null", since that text is not empty.
                    if (sCommandFromArrayList.Length > 0)
                    {
                        DataRow summaryRow = scratchHistoryTable.NewRow();
                        summaryRow["Command"] = sCommandFromArrayList;
                        int iDaysUsed = (int)iDaysUsedArrayList[i];
                        summaryRow["Days"] = iDaysUsed.ToString();
                        int iHitsValue = (int)iHitsArrayList[i];
                        summaryRow["Hits"] = iHitsValue.ToString();
                        // Hits are added only for loaded rows, as in the per-user report, so
                        // iCommands and iHits both describe the listed rows.
                        iHits += iHitsValue;
                        string sMostRecent = (string)sDateTimeOnePreviousInstanceArrayList[i];
                        summaryRow["Last Visited"] = sMostRecent;
                        scratchHistoryTable.LoadDataRow(summaryRow.ItemArray, true); iCommands++;
                    }
                }
                // The rows are copied in ascending Command order, sorted as text.
                DataRow[] orderRows = scratchHistoryTable.Select(null, "Command");
                for (int i = 0; i < orderRows.Length; i++)
                    sortHistoryTable.LoadDataRow(orderRows[i].ItemArray, true);
                AppendHtmlDataTable(sortHistoryTable, "History", true, c.iQueueCapacity + 2, c.iQueueCapacity + 2, true, "", 
                                            userHash, responseBodyArrayList);
                // For example, two listed commands used 4 and 6 times give "In total, 2 commands
                // were used 10 times."
                sExplanation5 = "In total, " + iCommands + " commands were used " + iHits + " times.";
                AppendHtmlHeading(sExplanation5, true, false, 1, userHash, responseBodyArrayList);
            }
            else if (sDetail.Equals("2"))
            {
                AppendHtmlHeading("Detailed History Report Per Hit", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlHeading (sExplanation1, true, false, 1, userHash, responseBodyArrayList);
                // The per-hit view hands the reader directly to AppendHtmlDataReader, so every
                // column of the History rows is shown in time order; the reader is closed
                // afterwards.
                AppendHtmlDataReader(rdr, "History Query Results", true, 16, 4, false, userHash, responseBodyArrayList);
                rdr.Close();
            }
            // The footer is appended after every branch, the no-results one included. Its link
            // returns through browser history to the settings page, which keeps the values the
            // user chose.
            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            sExplanation5 = "You can adjust the <a href=\"JavaScript:history.back()\">history settings</a>, or";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sExplanation5, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
//end of namespace Serf//
