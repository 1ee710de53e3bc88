using Context = Serf.c;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

namespace Serf
{
    public partial class Calendars: Utility
    {
        /// <summary>
        /// The empty constructor leaves the instance with no fields of its own. Each method below
        /// takes everything it needs from the userHash argument and writes only to the
        /// responseBodyArrayList it is handed, so one instance can serve any number of calls.
        /// </summary>
        public Calendars() {
        }
        
        /// <summary>
        /// Renders every row of CalendarIndex as a table inside a complete page frame. The order is
        /// menu bar and banner first, then the heading and table, then the options panel, and
        /// ConcludeHtmlFile last; moving ConcludeHtmlFile earlier would put content after the page
        /// end. A null reader is treated as a failed query, and the SQL text itself is echoed in
        /// the feedback message in place of the table.
        /// </summary>
        public void listCalendars(Hashtable userHash, ArrayList responseBodyArrayList) {
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            
            string sqlQueryString = "Select * from CalendarIndex";
            // The reader is closed only on the success path, after AppendHtmlDataReader has
            // consumed its rows; the null branch has nothing to close.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
            if (dataReader == null) {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", 
                    "The SQL query printed below returned no results.  Please inform your system administrator.",
                    "&nbsp;", sqlQueryString, "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Serf Calendars", true, false, 2, userHash, responseBodyArrayList);
                // The numeric arguments here match those used in listCalendar and calendarShifter,
                // so the three calendar tables render with the same layout.
                AppendHtmlDataReader(dataReader, "Serf Calendars", true, 16, 4, false, userHash, responseBodyArrayList);
                dataReader.Close();
            }
            AppendHtmlNewParagraph(responseBodyArrayList);
            // Every page in this class ends with this options panel, and each call passes the same
            // Context.bCenteringDueToSidebar flag.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
            ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Builds the form that posts OwnerID and Title to the createCalendar command. Unlike
        /// listCalendars it emits no menu bar, banner or ConcludeHtmlFile call of its own.
        /// </summary>
        public void displayCreateCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?createCalendar", responseBodyArrayList);

            //begin gray frame
            AppendHtmlHeading("Create a New Calendar", true, false, 2, userHash, responseBodyArrayList);
            // The frame opened here is closed by ConcludeHtmlGenericFieldFrame before the form is
            // concluded, so the begin and end calls nest inside the form.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "the new calendar, then enter a title for the calendar.", true, responseBodyArrayList);
            // Feeds the OwnerID menu from the Users table with the "UserType < 4" filter passed as
            // an argument. createCalendar passes the posted OwnerID through SqlIntegerOrZero, so a
            // blank or non-numeric selection would be stored as owner 0 if it got past the
            // emptiness check.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            // The Title field is not checked here; createCalendar rejects an empty title and a
            // title that already exists.
            AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            //end gray frame

            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Creates a calendar from the posted owner and title. It rejects blank input, refuses a
        /// title already present in CalendarIndex, takes a new CalendarID from
        /// GetIdentityForColumnInTable, inserts the row and, on success, seeds the cache for the
        /// new calendar so that later editCalendar calls find its lists.
        /// </summary>
        public void createCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];
            string sOwnerID = requestForInput["OwnerID"];
            string sTitle = requestForInput["Title"];

            // Both fields are required. A missing field is null and an empty one has length 0, so
            // both tests are needed for each value.
            bool bNecessaryInputIsNull = false;
            if (sOwnerID == null || sOwnerID.Length == 0 ||
                sTitle == null || sTitle.Length == 0) {
                    bNecessaryInputIsNull = true;
            }
            if (bNecessaryInputIsNull) {
                AppendHtmlTotalFeedbackMessage("Create a Calendar", "A field was left blank on the calendar creation form.",
                    "The calendar cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The title is compared in its hex-coded form because the insert below stores it that
            // way; comparing the raw text would miss a stored title that contains characters the
            // converter rewrites.
            string sqlCommandString = "select * from CalendarIndex where ";
            sqlCommandString = sqlCommandString+"Title = '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)+"'";
            bool bCalendarAlreadyExists = false;
            // Any non-null scalar means at least one CalendarIndex row already has this title,
            // whatever column value came back.
            object oExistingCalendarID = SubmitSqlExecuteScalar(sqlCommandString, userHash);
            if (oExistingCalendarID != null) {
                bCalendarAlreadyExists = true;
            }
            // The early return after the options panel leaves the duplicate unreported in the
            // database; nothing is written on this path.
            if (bCalendarAlreadyExists) {
                AppendHtmlHeading("Calendar Not Created", true, false, 2, userHash, responseBodyArrayList);
                string sMessage = "";
                sMessage = "The calendar was not created because it already exists.";
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The calendar title must be unique.<p>", true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // The ID is produced here, not by the database, because the insert below lists all
            // three columns by position: CalendarID, OwnerID, Title. A result of 0 signals that
            // the helper already posted its own error, so the method just stops.
            int iNextCalendarID = GetIdentityForColumnInTable("CalendarIndex", "CalendarID", userHash, responseBodyArrayList);
            if (iNextCalendarID == 0) return; //error already posted

            sqlCommandString = "insert into CalendarIndex values ("
                +iNextCalendarID+", "+SqlIntegerOrZero(sOwnerID)+", '"
                +ConvertCriticalCharsToHtmlHexCodes(sTitle)+"')";
            // A nonzero result code is treated as success. The new calendar is loaded into the
            // cache right away so that the seven cached lists editCalendar checks for exist from
            // the start, even though they hold no dates yet.
            int iResultCode = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
            if (iResultCode != 0) {
                //load calendar into cache
                Syllabus syllabusService = new Syllabus();
                syllabusService.loadCalendarIntoCache(true, iNextCalendarID, userHash, responseBodyArrayList);

                AppendHtmlTotalFeedbackMessage("New Calendar Created", 
                    "The calendar has been created.", "", "", "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlTotalFeedbackMessage("Calendar Not Created", 
                    "An error has occurred.", "The calendar has not been created.", "", "", userHash, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Builds the form that posts the chosen CalendarID to deleteCalendar. The cell padding
        /// read at the top does not feed any call below.
        /// </summary>
        public void displayDeleteCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            string contentCellPadding = (string)userHash["ColCellPadding"];
            int iContentCellPadding = 0;
            if (contentCellPadding != null && contentCellPadding.CompareTo("") != 0) {
                iContentCellPadding = Convert.ToInt32(contentCellPadding);
            }

            //begin plain white frame
            AppendHtmlHeading("Delete a Calendar", true, false, 2, userHash, responseBodyArrayList);
            // The form is opened after the heading, the reverse of displayCreateCalendarForm, so
            // the heading sits outside the form element here.
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?deleteCalendar", responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the name of the calendar", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "you want to delete, and click the Delete button.", true, responseBodyArrayList);
            // Lists CalendarIndex rows by Title; the submitted field is named CalendarID, which
            // deleteCalendar reads by that name.
            AppendHtmlDropdownMenuFedFromTable("CalendarID", 1, "CalendarIndex", " ", "0", "CalendarID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
            //end plain white frame
        }
        /// <summary>
        /// Deletes a calendar in two steps: the CalendarIndex row first, then all of its dates in
        /// Calendars. The dates are removed only when the index delete reports success, and the
        /// cached lists for that calendar are not reloaded here.
        /// </summary>
        public void deleteCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];
            string sDeletingCalendarID = requestForInput["CalendarID"];

            string sqlCommandString = null;

            // A missing or non-numeric CalendarID becomes 0 through SqlIntegerOrZero, so the
            // delete then targets CalendarID 0 instead of failing on malformed SQL.
            sqlCommandString = "delete from CalendarIndex where CalendarID = "+SqlIntegerOrZero(sDeletingCalendarID);
            int iResultCode = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);

            if (iResultCode != 0) {
                // The result of this second delete is not checked; the success message reflects
                // only the CalendarIndex delete above.
                sqlCommandString = "delete from Calendars where CalendarID = "+SqlIntegerOrZero(sDeletingCalendarID);
                SubmitSQLExecuteNonQuery(sqlCommandString, userHash);

                AppendHtmlTotalFeedbackMessage("Calendar Deleted", "The calendar has been deleted.",
                    "", "", "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlTotalFeedbackMessage("Calendar Not Deleted", 
                    "An error has occurred.",
                    "The calendar was not deleted.", "", "", userHash, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Shows the raw Calendars rows of the session's own calendar inside a full page frame, in
        /// the same order as listCalendars. A session calendar of 0 means the user has none, and
        /// the page stops after the banner with a feedback message.
        /// </summary>
        public void listCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            // The unboxing cast requires userHash["Calendar"] to hold a boxed int; a missing key
            // would throw here instead of reaching the 0 check.
            int iCalendarID = (int)userHash["Calendar"];
            if (iCalendarID == 0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }
            // iCalendarID is already an int, so it is concatenated directly without
            // SqlIntegerOrZero.
            string sqlQueryString = "Select * from Calendars where CalendarID = "+iCalendarID;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
            if (dataReader == null) {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", 
                    "The SQL query printed below returned no results.  Please inform your system administrator.",
                    "&nbsp;", sqlQueryString, "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Serf Calendar", true, false, 2, userHash, responseBodyArrayList);
                this.AppendHtmlDataReader(dataReader, "Serf Calendar", true, 16, 4, false, userHash, responseBodyArrayList);
                dataReader.Close();
            }
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
            ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Renders the session calendar's entries for editing, each with Insert, Edit and Delete
        /// links, followed by links to the insert, jumpstart and wizard pages. Access is refused
        /// unless the user's type is below 3, the user owns the calendar, or the team-teaching
        /// rules below allow it. Entries come from the seven cached lists, loaded on demand. A
        /// positive lTargetTime adds a "jump down" link and places an anchor named date before the
        /// first entry at or after that time, or before the last entry.
        /// </summary>
        public void editCalendar(long lTargetTime, Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpContext inContext = (HttpContext)userHash["HttpContext"];
            string sCommand = (string)userHash["Command"];

			int sessionDateID = 0;
			int sessionCategory = 0;
            // The session's course ID is used only for the team-teaching checks below.
            int session = (int)userHash["Course"];
			string sessionTitle = null;
			string sessionText = null;
			int sessionColumns = 0;
			// These values are overwritten from the cached lists on each pass of the entry loop;
			// the 3 only stands until the first entry is read.
			int sessionFormatting = 3;
            string s = "";

			int sessionCalendarID = (int)userHash["Calendar"];
			JavaDate sessionDateTime = null;
            object oRetrievedScalar = null;
            // A calendar ID of 0 means the session has no calendar, so nothing is queried or
            // rendered beyond the feedback message.
            if (sessionCalendarID==0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }

			int userAccountType = (int)userHash["Type"];
			int userAccountID = (int)userHash["ID"];
            // Editing starts refused and each rule below can only lift the refusal, never restore
            // it, so the order of the checks does not change the outcome.
            bool bUserMayNotEdit = true;
			// Account types 0 to 2 may edit any calendar without the ownership queries below.
			if (userAccountType < 3) {
                bUserMayNotEdit = false;
            } else {
                //check if user owns the calendar
                s = "select * from CalendarIndex where CalendarID = "+sessionCalendarID+" and OwnerID = "+userAccountID;
                oRetrievedScalar = SubmitSqlExecuteScalar(s, userHash);
                // A non-null scalar means a CalendarIndex row has this calendar ID and this user
                // as OwnerID.
                if (oRetrievedScalar != null) {
                    bUserMayNotEdit = false;
                }

                // A user who team-teaches the session course may edit when the calendar's owner
                // also team-teaches that course or is its instructor. If the owner lookup finds no
                // row, the owner ID stays 0 and both tests are made against 0.
                if (IsUserTeamTeacherInCourse(session, userAccountID, userHash, responseBodyArrayList)) {
                    //get owner of calendar
                    int iCalendarOwnerID = 0;
                    s = "select OwnerID from CalendarIndex where CalendarID = "+sessionCalendarID;
                    oRetrievedScalar = SubmitSqlExecuteScalar(s, userHash);
                    if (oRetrievedScalar != null) {
                        // The cast requires OwnerID to come back as a boxed int.
                        iCalendarOwnerID = (int)oRetrievedScalar;
                    }

                    if (IsUserTeamTeacherInCourse(session, iCalendarOwnerID, userHash, responseBodyArrayList)) {
                        bUserMayNotEdit = false;
                    }
                    int iInstructorID = this.GetInstructorIDofCourse(session, userHash, responseBodyArrayList);
                    // Example: a course whose instructor ID is 17 and a calendar owned by user 17
                    // lets any team teacher of that course edit it, even though they do not own
                    // it.
                    if (iInstructorID == iCalendarOwnerID) {
                        bUserMayNotEdit = false;
                    }
                }
            }
            if (bUserMayNotEdit) {
                AppendHtmlTotalFeedbackMessage("Calendar Access Denied", 
                    "You may not edit this calendar", "because you do not own it.", 
                    "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
					return;
            }

			// The border, spacing and padding settings arrive as strings; a missing or empty value
			// leaves the matching integer at 0 instead of calling Convert.ToInt32.
			string colBorder = (string)userHash["ColBorder"];
			int iColBorder = 0;
			if (colBorder != null && colBorder.CompareTo("") != 0) {
				iColBorder = Convert.ToInt32(colBorder);
			}
			string colCellSpacing = (string)userHash["ColCellSpacing"];
			int iColCellSpacing = 0;
			if (colCellSpacing != null && colCellSpacing.CompareTo("") != 0) {
				iColCellSpacing = Convert.ToInt32(colCellSpacing);
			}
			string colCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (colCellPadding != null && colCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(colCellPadding);
			}
			// Only col1BG and col2BG feed calls below; the text colors are read but the cells use
			// Context colors instead.
			string col1BG = (string)userHash["Col1BG"];
			string col2BG = (string)userHash["Col2BG"];
			string col1TextColor = (string)userHash["Col1TextColor"];
			string col2TextColor = (string)userHash["Col2TextColor"];

			int serialClass = 0;
            int iBlinderSize = 600;
            string sBlinderSize = null;
            int idate = 0;
            string sIPAddress = "";

            // sIPAddress receives the calendar's Title column, trimmed; it is shown as the second
            // heading after hex codes are turned back into characters.
            s = "Select Title from CalendarIndex where CalendarID = "+sessionCalendarID;
            oRetrievedScalar = SubmitSqlExecuteScalar(s, userHash);
            if (oRetrievedScalar != null) {
                sIPAddress = (string)oRetrievedScalar;
                sIPAddress = sIPAddress.Trim();
            }

            ArrayList allEntriesDateIDArrayList = null;
            ArrayList allEntriesTimeArrayList = null;
            ArrayList allEntriesTypeArrayList = null;
            ArrayList allEntriesTitleArrayList = null;
            ArrayList allEntriesTextArrayList = null;
            ArrayList allEntriesColumnsArrayList = null;
            ArrayList allEntriesFormattingArrayList = null;

			// The seven lists are kept per calendar under keys built from "Calendar", the calendar
			// ID and the list name. If any one of them is missing, the whole set is reloaded, so
			// the lists read below belong to the same load.
			Syllabus syllabusService = new Syllabus();
			if (inContext.Cache["Calendar"+sessionCalendarID+"CalendarTimeArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarDateIDArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarTypeArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarTitleArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarColumnsArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarFormattingArrayList"] == null
				|| inContext.Cache["Calendar"+sessionCalendarID+"CalendarTextArrayList"] == null)
			 {
				syllabusService.loadCalendarIntoCache(true, sessionCalendarID, userHash, responseBodyArrayList);
			}
			// Index i in each of the seven lists describes the same entry, so the lists must stay
			// the same length and order; the loop below reads all of them with one counter.
			allEntriesTimeArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarTimeArrayList"];
			allEntriesDateIDArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarDateIDArrayList"];
			allEntriesTypeArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarTypeArrayList"];
			allEntriesTitleArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarTitleArrayList"];
			allEntriesColumnsArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarColumnsArrayList"];
			allEntriesFormattingArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarFormattingArrayList"];
			allEntriesTextArrayList = (ArrayList)inContext.Cache["Calendar"+sessionCalendarID+"CalendarTextArrayList"];

			// The entry count comes from the time list alone, relying on the parallel lists all
			// having that length.
			int numEntries = allEntriesTimeArrayList.Count;
            int register;

        //top toolbar, title, and spacer
            AppendHtmlHeading("Editing Calendar", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sIPAddress, false), true, true, 0, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        
        //advice about timely editing
            bool bCloseToTime = true;
			// The jump link is only offered when a target time was passed in and there is at least
			// one entry for the anchor to land on. It links back to the same command with the
			// fragment #date.
			if (lTargetTime > 0 && numEntries > 0) {
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    string sText = "You may <a href=\""+Context.sMyIPAddress+"/Default.aspx?"+sCommand+"#date\">jump down</a> to the date last edited.";
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }
            
            idate = 0;
            // Each pass renders one entry as an outer 600-wide table holding a header table and,
            // for non-class entries, a content table.
            for (register=0;register<numEntries;register++) {
        //get data from record
                sessionDateID = (int)allEntriesDateIDArrayList[register];
				long timeStampValue = (long)allEntriesTimeArrayList[register];
				sessionDateTime = new JavaDate(timeStampValue);
				sessionCategory = (int)allEntriesTypeArrayList[register];
				// Titles and texts are stored hex-coded, so both are decoded before display.
				sessionTitle = ConvertHtmlHexCodesToChars((string)allEntriesTitleArrayList[register], false);
			 	sessionText = ConvertHtmlHexCodesToChars((string)allEntriesTextArrayList[register], false);
				sessionColumns = (int)allEntriesColumnsArrayList[register];
				sessionFormatting = (int)allEntriesFormattingArrayList[register];

                // Once the anchor has been written, bCloseToTime stays false for the rest of the
                // loop, so at most one anchor named date is emitted. Example: with entries at 100,
                // 200 and 300 and a target of 150, the anchor goes before the entry at 200; with a
                // target of 400 no entry qualifies until the last, which gets it.
                if (lTargetTime > 0) {
                    if (bCloseToTime) {
                        if (timeStampValue >= lTargetTime ||
                            register == numEntries-1) {
                            //first (in case of ties) that occurs at or just after target time, 
                            //or the last in the file (closest to now)
                            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "<a name=\"date\">", false, responseBodyArrayList);
                            bCloseToTime = false;
                        }
                    }
                }

                // The outer table width is the fixed 600 in iBlinderSize, turned into a string for
                // BeginHtmlSizedTable.
                sBlinderSize = ""+iBlinderSize;
                this.BeginHtmlSizedTable(true, 1, 0, 7, 0, sBlinderSize, "", "", responseBodyArrayList);
                    this.BeginHtmlTableRow(responseBodyArrayList);
                    this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

                    string date = null;
                    // The formatted date is built before the header table because the date
                    // variable is reused below for the category label and the body text.
                    date = this.SerfDateString(true, userHash, sessionDateTime.getTime(), false, true, true, false, false);

                    this.BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, "\"100%\"", "", "", responseBodyArrayList);
                        this.BeginHtmlTableRow(responseBodyArrayList);
                        this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                        // The Insert, Edit and Delete links carry this entry's DateID.
                        appendHtmlEditCalendarControls(sessionDateID, Context.sMyIPAddress, userHash, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        this.ConcludeHtmlTableRow(responseBodyArrayList);

                        this.BeginHtmlTableRow(responseBodyArrayList);
                        this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                        // Class entries (category 1) are not titled from the database; they are
                        // numbered in list order, so the third class entry met in the loop is
                        // headed "Class 3" whatever its stored title.
                        if (sessionCategory == 1) {
                            serialClass++;
                            sessionTitle = "Class "+serialClass;
                        }
                        this.AppendHtmlHeading(sessionTitle, false, true, 1, userHash, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        this.BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                        this.AppendHtmlHeading(date, false, false, 1, userHash, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                        this.ConcludeHtmlTableRow(responseBodyArrayList);
                    this.ConcludeHtmlTable(responseBodyArrayList, true);

            //end block 1

            //block 2
                    if (sessionCategory != 1) {
                        if (sessionCategory == 2) {
                            date = "Holiday";
                        } else if (sessionCategory == 3) {
                            date = "Reminder";
                        } else if (sessionCategory == 4) {
                            date = "Vacation";
                        } else if (sessionCategory == 5) {
                            date = "Announcement";
                        }
                        this.BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, "\"100%\"", "", "", responseBodyArrayList);
                            this.BeginHtmlTableRow(responseBodyArrayList);
                            // A Columns value below 2 adds the 20% left cell showing the category
                            // label; value 2 lets the body fill the row.
                            if (sessionColumns < 2) {
                                this.BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", col1BG);
                                this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, date, false, responseBodyArrayList);
                                this.ConcludeHtmlTableCell(responseBodyArrayList);
                            }
                            this.BeginHtmlTableCell(responseBodyArrayList, 2, 0, null, col2BG);
                            // A text beginning with "~~file~~" names a long-string entry; the
                            // 8-character prefix is stripped and the stored segments are joined
                            // into the body. Plain text has the special codes replaced. When the
                            // text is empty neither branch runs, so the body cell repeats the
                            // category label.
                            if (sessionText.StartsWith("~~file~~")) {
                                date = GetSegmentsFromLongStringIntoString(sessionText.Substring(8),
                                    true, userHash, responseBodyArrayList);
                            } else if (sessionText.CompareTo("") != 0) {
                                date = sessionText;
                                date = ReplaceSerfSpecialCodesInText(date, userHash, responseBodyArrayList);
                            }
                            // Formatting 1 passes the body through FormatAsciiForHtmlAppearance, 2
                            // wraps it so the longest line is at most 68 characters and encloses
                            // it in pre tags, and any other value, such as the default 3, shows it
                            // as is.
                            if (sessionFormatting == 1) {
                                date = FormatAsciiForHtmlAppearance(date, true, true);
                            } else if (sessionFormatting == 2) {
                                date = ReformatStringSoLongestLineIsLimitedInLength(68, date, false, userHash, responseBodyArrayList);
                                date = "<pre>"+date+"</pre>";
                            }
                            this.AppendHtmlText("", Context.COL2TEXTCOLOR, userHash, date, false, responseBodyArrayList);
                            this.ConcludeHtmlTableCell(responseBodyArrayList);
                            this.ConcludeHtmlTableRow(responseBodyArrayList);
                        this.ConcludeHtmlTable(responseBodyArrayList, true);
                    }
            //end block 2

            //final block
                    this.ConcludeHtmlTableCell(responseBodyArrayList);
                    this.ConcludeHtmlTableRow(responseBodyArrayList);
                this.ConcludeHtmlTable(responseBodyArrayList, true);
            //end final block
                AppendHtmlBreak(responseBodyArrayList);
			} //end loop through all entries

            //controls at the end of calendar
            //open table for controls at the end
            this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "600", "", "", responseBodyArrayList);
            this.BeginHtmlTableRow(responseBodyArrayList);
            this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
            // The -1 after InsertDate reaches displayInsertDateForm as the DateID, which it copies
            // into the form's hidden field unchanged.
            string sLink = Context.sMyIPAddress+"/Default.aspx?InsertDate-1";
            string sMsg = "<br>Click <a href=\""+sLink+"\">insert</a> to add a single date to the calendar.";
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
            sLink = Context.sMyIPAddress + "/Default.aspx?JumpstartDate";
            sMsg = "You can insert several class dates automatically by <a href=\""+sLink+"\">jumpstarting</a> the calendar.<br>&nbsp;";
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
            sLink = Context.sMyIPAddress + "/Default.aspx?ExamsAndAssignmentsWizard";
            sMsg = "Use the <a href=\""+sLink+"\">exams & assignments wizard</a> if you want to reschedule several exams or assignments at once.<br>&nbsp;";
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sMsg, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            this.ConcludeHtmlTableRow(responseBodyArrayList);
            this.ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Emits the three per-entry links, separated by bars. Each link is the command name with
        /// the date ID appended, so displayInsertDateForm, displayEditDateForm and deleteDate
        /// recover the ID by cutting off a fixed-length prefix.
        /// </summary>
        public void appendHtmlEditCalendarControls(int iDate, string sIPAddress, 
            Hashtable userHash, ArrayList responseBodyArrayList) {

            string link = sIPAddress+"/Default.aspx?InsertDate"+iDate;
            AppendHtmlHypertextAnchor("Insert", link, false, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            link = sIPAddress+"/Default.aspx?EditDate"+iDate;
            AppendHtmlHypertextAnchor("Edit", link, false, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            link = sIPAddress+"/Default.aspx?DeleteDate"+iDate;
            AppendHtmlHypertextAnchor("Delete", link, false, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// First step of inserting a course date: asks only for the category and posts it, with the
        /// date ID taken from the command, to displayCreateDateForm, which shows the fields for
        /// that category.
        /// </summary>
        public void displayInsertDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];

            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?createDate", responseBodyArrayList);

            AppendHtmlHeading("Insert Calendar Date", true, false, 2, userHash, responseBodyArrayList);

        //begin font block
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Calendars consist of a time-ordered series of different kinds of dates.", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the following menu to choose the kind of date you want to add to the calendar.", true, responseBodyArrayList);
            // The values 1 to 5 are the course-calendar category numbers used by editCalendar and
            // displayCreateDateForm; the personal calendar numbers the same words differently.
            this.BeginHtmlDropdownMenu("Category", 1, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", "Class", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("2", "Holiday", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("3", "Reminder", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("4", "Vacation", false, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("5", "Announcement", false, responseBodyArrayList);
            this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Click the Create button to create the date,", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            // The 10 characters skipped are the length of "InsertDate", the prefix
            // appendHtmlEditCalendarControls and the editCalendar footer put before the ID, so
            // "InsertDate-1" yields "-1".
            string dateID = sCommand.Substring(10);
            this.AppendHtmlField(null, 3, "DateID", dateID, 0, 0, true, responseBodyArrayList);
            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            this.ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Second step of inserting a course date: validates the chosen category and hidden date
        /// ID, then builds the date and time menus and, for non-class categories, the title, text
        /// and column fields. The form posts to insertDateClass for category 1 and to
        /// insertDateNonClass otherwise, carrying DateID and Category on as hidden fields.
        /// </summary>
        public void displayCreateDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

            string sCategory = requestForInput["Category"];
            string sDateID = requestForInput["DateID"];
			int sessionTimeZone = (int)userHash["TimeZone"];
			string session = requestForInput[""];

            // Either field missing sends the user back to the calendar editor under an error
            // frame, with no target time, so no jump anchor.
            bool bNecessaryInputIsNull = false;
            if (sCategory == null || sCategory.Length == 0 ||
                sDateID == null || sDateID.Length == 0) {
                    bNecessaryInputIsNull = true;
            }

            if (bNecessaryInputIsNull) {
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because a required field was missing.<p>", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }

			string col2Bg = (string)userHash["Col2BG"];
			string fillColor2 = (string)userHash["FillColor2"];

            // An unknown category leaves the heading empty and the action set to the bare
            // Context.sMyIPAddress with no command.
            string sDerivedTitle = "";
			string sDerivedLink = Context.sMyIPAddress;
            if (sCategory.CompareTo("1") == 0) {
                sDerivedTitle = "Insert a Class Date";
                sDerivedLink = sDerivedLink + "/Default.aspx?insertDateClass";
            } else if (sCategory.CompareTo("2") == 0) {
                sDerivedTitle = "Insert a Holiday";
                sDerivedLink = sDerivedLink + "/Default.aspx?insertDateNonClass";
            } else if (sCategory.CompareTo("3") == 0) {
                sDerivedTitle = "Insert a Reminder";
                sDerivedLink = sDerivedLink + "/Default.aspx?insertDateNonClass";
            } else if (sCategory.CompareTo("4") == 0) {
                sDerivedTitle = "Insert a Vacation Day";
                sDerivedLink = sDerivedLink + "/Default.aspx?insertDateNonClass";
            } else if (sCategory.CompareTo("5") == 0) {
                sDerivedTitle = "Insert an Announcement";
                sDerivedLink = sDerivedLink + "/Default.aspx?insertDateNonClass";
            }

			// The hour and minute shifts come from the session time zone; zone 0 leaves both at 0
			// without calling the shifter methods.
			int offsetHour = 0;
			int offsetMinute = 0;
			int sessionTime = (int)userHash["TimeZone"];
			TimeZone timezoneService = new TimeZone(sessionTime);
			if (sessionTime != 0) {
                offsetHour = timezoneService.getHourValueShifter();
        		offsetMinute = timezoneService.getMinuteValueShifter();
			}

            BeginHtmlForm("post", true, sDerivedLink, responseBodyArrayList);

            //td titling
            AppendHtmlHeading(sDerivedTitle, true, false, 2, userHash, responseBodyArrayList);

        //begin block 2
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the following menus to set the year, month, date, hour, minute, and second, if any.", true, responseBodyArrayList);
                //year
                this.BeginHtmlDropdownMenu("Year", 1, responseBodyArrayList);
                // The year menu runs from 2010 through the year after the current one, with the
                // current year preselected; getYear counts from 1900, which is why 1900 is added
                // before comparing.
                JavaDate dateService = new JavaDate();
                int iCurrentYear = dateService.getYear() + 1900;
                int iDropdownValue = 0;
                for (int iAddingYear=2010;iAddingYear<=DateTime.Now.Year + 1;iAddingYear++) {
                    iDropdownValue = iAddingYear;
                    if (iCurrentYear == iAddingYear) {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), true, responseBodyArrayList);
                    } else {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                    }
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                // Month values are 0 to 11, matching the month numbering the JavaDate constructor
                // receives in doInsertDateIntoCalendar.
                this.BeginHtmlDropdownMenu("Month", 1, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                // Days 1 to 31 are offered for every month; no check ties the day to the chosen
                // month, so the posted values go to the JavaDate constructor as chosen.
                this.BeginHtmlDropdownMenu("Date", 1, responseBodyArrayList);
                for (int register=1;register<=31;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
                // The label shows the local hour while the submitted value is shifted back by
                // offsetHour. Example: with offsetHour 3 the option labeled 5 submits 2 and the
                // one labeled 0 submits -3, so the handlers build the date from the shifted hour.
                this.BeginHtmlDropdownMenu("Hour", 1, responseBodyArrayList);
                int iCountMinus = 0;
                for (int register=0;register<=23;register++) {
                    iCountMinus = register - offsetHour;
                    iDropdownValue = iCountMinus;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
                // Minutes are shifted the same way by offsetMinute; a label of 0 with offsetMinute
                // 30 submits -30.
                this.BeginHtmlDropdownMenu("Minute", 1, responseBodyArrayList);
                for (int register=0;register<=59;register++) {
                    iCountMinus = register - offsetMinute;
                    iDropdownValue = iCountMinus;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
                // Seconds are not shifted; value and label are the same.
                this.BeginHtmlDropdownMenu("Second", 1, responseBodyArrayList);
                for (int register=0;register<=59;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //title and text
                if (sCategory.CompareTo("1") != 0) {
                    this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Enter the title, or heading, that will identify this date:", true, responseBodyArrayList);
                    this.AppendHtmlTextArea("Title", 2, 30, null, true, false, userHash, responseBodyArrayList);
                    this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text to appear on screen", true, responseBodyArrayList);
                    this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "along with this date.  The text may contain HTML tags.", true, responseBodyArrayList);
                    this.AppendHtmlTextAreaUsingSimpleTextEditor("610", "7", "Text", "", userHash, responseBodyArrayList);
                    // Format is posted as the hidden value "3", which editCalendar shows without
                    // reformatting.
                    this.AppendHtmlField("", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

        //column options
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Do you want the title to appear in the left column alongside this item,", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "or would you like this item to fill the screen with no column on the left?", true, responseBodyArrayList);
                    // "1" keeps the title column and is preselected; "2" makes the body fill the
                    // row, matching the sessionColumns < 2 test in editCalendar.
                    this.AppendHtmlRadioButton("Columns", "1", true, "Display the Title Column", responseBodyArrayList);
                    this.AppendHtmlRadioButton("Columns", "2", false, "Fill the Screen", responseBodyArrayList);
                }
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Click the Insert button to insert this item, or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Insert", false, responseBodyArrayList);
                // DateID and Category are forwarded as hidden fields so the insert handlers
                // receive the category chosen on the first step.
                this.AppendHtmlField(null, 3, "DateID", sDateID, 0, 0, true, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "Category", sCategory, 0, 0, true, responseBodyArrayList);

                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            this.ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Builds the jumpstart form: a start date, a count of 1 to 100 class dates and one
        /// checkbox per weekday, posting to jumpstartClassDates. The session calendar ID is sent
        /// hidden so the handler can reject a form meant for another calendar.
        /// </summary>
        public void displayJumpstartDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
			int sessionCalendarID = (int)userHash["Calendar"];
            if (sessionCalendarID==0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }

			string col2Bg = (string)userHash["Col2BG"];
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?jumpstartClassDates", responseBodyArrayList);

            //td titling
            AppendHtmlHeading("Class Dates Jumpstarter", true, false, 2, userHash, responseBodyArrayList);

        //begin block 2
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The class dates jumpstarter enables you to enter a series of class dates", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "into your calendar, all in one step.  To begin, use the following menus", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "to set the year, month, and date of the first class you want to insert.", true, responseBodyArrayList);
                //year
                this.BeginHtmlDropdownMenu("Year", 1, responseBodyArrayList);
                // The year menu matches the one in displayCreateDateForm: 2010 through next year,
                // current year preselected.
                JavaDate dateService = new JavaDate();
                int iCurrentYear = dateService.getYear() + 1900;
                int iDropdownValue = 0;
                for (int iAddingYear=2010;iAddingYear<=DateTime.Now.Year + 1;iAddingYear++) {
                    iDropdownValue = iAddingYear;
                    if (iCurrentYear == iAddingYear) {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), true, responseBodyArrayList);
                    } else {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                    }
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Month", 1, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("0", "January", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("1", "February", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("2", "March", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("3", "April", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("4", "May", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("5", "June", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("6", "July", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("7", "August", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("8", "September", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("9", "October", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("10", "November", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("11", "December", false, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Date", 1, responseBodyArrayList);
                for (int register=1;register<=31;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //number of class dates
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the following menu to tell Serf how many class dates you want to insert.", true, responseBodyArrayList);
                // The count is the total number of dates, including the first one placed on or
                // after the start date.
                this.BeginHtmlDropdownMenu("Number", 1, responseBodyArrayList);
                for (int register=1;register<=100;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //check boxes for days of week to include
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the check boxes to indicate which days of the week you want included.", true, responseBodyArrayList);
				BeginHtmlSizedTable(true, 0, 0, 1, 0, "", col2Bg, "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // Each checkbox posts "Yes" when ticked; Mondays, Wednesdays and Fridays start
                // ticked. An unticked box posts nothing, which jumpstartClassDates turns into
                // "No".
                this.AppendHtmlCheckbox("Sundays", "Yes", false, "Sundays", false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Mondays", "Yes", true, "Mondays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Tuesdays", "Yes", false, "Tuesdays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Wednesdays", "Yes", true, "Wednesdays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Thursdays", "Yes", false, "Thursdays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Fridays", "Yes", true, "Fridays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                this.AppendHtmlCheckbox("Saturdays", "Yes", false, "Saturdays", false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);

                //submit options and hidden fields
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Click the Jumpstart button to insert the class dates, or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Jumpstart", false, responseBodyArrayList);
                // The hidden CalendarID is compared with the session calendar by
                // jumpstartClassDates.
                this.AppendHtmlField(null, 3, "CalendarID", sessionCalendarID.ToString(), 0, 0, true, responseBodyArrayList);

                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "After Serf jumpstarts the calendar, you will be able to use the", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "calendar editing options to do any fine-tuning you desire.", true, responseBodyArrayList);

                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            this.ConcludeHtmlForm(true, responseBodyArrayList);
        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Inserts a series of class dates into a calendar. It finds the first ticked weekday on or
        /// after the start date, steps forward to each following ticked weekday until the requested
        /// count is reached, shifts each time by the session time zone, skips times already stored
        /// for the calendar, inserts the rest as category 1 rows, reloads the cache once and
        /// redisplays the editor with counts of added and duplicate dates.
        /// </summary>
        public void jumpstartClassDates(Hashtable userHash, ArrayList responseBodyArrayList) {
			//get input
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

			string sYear = requestForInput["Year"];
			string sMonth = requestForInput["Month"];
			string sDate = requestForInput["Date"];
			string sNumber = requestForInput["Number"];
			string sSundays = requestForInput["Sundays"];
			string sMondays = requestForInput["Mondays"];
			string sTuesdays = requestForInput["Tuesdays"];
			string sWednesdays = requestForInput["Wednesdays"];
			string sThursdays = requestForInput["Thursdays"];
			string sFridays = requestForInput["Fridays"];
			string sSaturdays = requestForInput["Saturdays"];
			string sCalendarID = requestForInput["CalendarID"];

            // Unticked checkboxes are absent from the post, so they are set to "No" before the
            // comparisons below, which call CompareTo on each value.
            if (sSundays == null) {
                sSundays = "No";
            }
            if (sMondays == null) {
                sMondays = "No";
            }
            if (sTuesdays == null) {
                sTuesdays = "No";
            }
            if (sWednesdays == null) {
                sWednesdays = "No";
            }
            if (sThursdays == null) {
                sThursdays = "No";
            }
            if (sFridays == null) {
                sFridays = "No";
            }
            if (sSaturdays == null) {
                sSaturdays = "No";
            }

            bool bNecessaryInputIsNull = false;
            // Besides the required fields, the posted CalendarID must equal the session calendar
            // after normalization. Example: "007" becomes "7" through SqlIntegerOrZero and matches
            // a session calendar of 7; "abc" becomes "0" and is rejected.
            if (sYear == null || sYear.Length == 0 ||
                sMonth == null || sMonth.Length == 0 ||
                sDate == null || sDate.Length == 0 ||
                sNumber == null || sNumber.Length == 0 ||
                sCalendarID == null || sCalendarID.Length == 0 ||
                SqlIntegerOrZero(sCalendarID) != ((int)userHash["Calendar"]).ToString()) {
                    bNecessaryInputIsNull = true;
            }
            if (bNecessaryInputIsNull) {
                AppendHtmlHeading("Dates Not Jumpstarted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The dates were not inserted because the Jumpstart Class Dates form was invalid.", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }

            string sqlCommandString = null;
            string s = null;

            //determine which, if any, class dates will be affected
            int iCalendar = Convert.ToInt32(sCalendarID);
            ArrayList arrayDates = new ArrayList();
			int year = Convert.ToInt32(sYear);
			int month = Convert.ToInt32(sMonth);
			int date = Convert.ToInt32(sDate);
			// jyear is the year minus 1900, the form the JavaDate constructor takes in this class;
			// getDay is then treated as a weekday with 0 for Sunday, as the branch comments below
			// mark.
			int jyear = year - 1900;
			JavaDate dateTime = new JavaDate(jyear, month, date);
            int day = dateTime.getDay();

			// add is the number of days from the start date to the first ticked weekday, counting
			// the start day itself as 0. Example: a Tuesday start with only Mondays, Wednesdays
			// and Fridays ticked gives add = 1 for the Wednesday. With nothing ticked add stays 0.
			int add = 0;
			if (day == 0) {		//sunday
				if(sSundays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 1) {		//monday
				if(sMondays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 2) {		//tuesday
				if(sTuesdays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 3) {		//wednesday
				if(sWednesdays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 4) {		//thursday
				if(sThursdays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 5) {		//friday
				if(sFridays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sSaturdays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 6;
				}
			} else if (day == 6) {		//saturday
				if(sSaturdays.CompareTo("Yes") == 0) {
					add = 0;
				} else if(sSundays.CompareTo("Yes") == 0) {
					add = 1;
				} else if(sMondays.CompareTo("Yes") == 0) {
					add = 2;
				} else if(sTuesdays.CompareTo("Yes") == 0) {
					add = 3;
				} else if(sWednesdays.CompareTo("Yes") == 0) {
					add = 4;
				} else if(sThursdays.CompareTo("Yes") == 0) {
					add = 5;
				} else if(sFridays.CompareTo("Yes") == 0) {
					add = 6;
				}
			}
			// newDate may run past the end of the month; the checks below bring it back into
			// range.
			int newDate = add + date;

			// The empty loop subtracts 4 until the value is no longer positive, so it lands on
			// exactly 0 only for multiples of 4. Example: 2024 reaches 0 and is a leap year; 2023
			// reaches -1 and is not.
			bool leapYear = false;
			int yearTemp = year;
			for (; yearTemp > 0; yearTemp -= 4) {
			}
			if (yearTemp == 0) {
				leapYear = true;
			}

			// Month lengths for months 0 to 11, with February taking 29 days in a leap year.
			int endOfMonth = 0;
			if (month == 0) {			//january
				endOfMonth = 31;
			} else if (month == 1) {	//february
				if (leapYear) {
					endOfMonth = 29;
				} else {
					endOfMonth = 28;
				}
			} else if (month == 2) {	//march
				endOfMonth = 31;
			} else if (month == 3) {	//april
				endOfMonth = 30;
			} else if (month == 4) {	//may
				endOfMonth = 31;
			} else if (month == 5) {	//june
				endOfMonth = 30;
			} else if (month == 6) {	//july
				endOfMonth = 31;
			} else if (month == 7) {	//august
				endOfMonth = 31;
			} else if (month == 8) {	//september
				endOfMonth = 30;
			} else if (month == 9) {	//october
				endOfMonth = 31;
			} else if (month == 10) {	//november
				endOfMonth = 30;
			} else if (month == 11) {	//december
				endOfMonth = 31;
			}
			// One rollover is enough: add is at most 6, so newDate is at most 37, and subtracting
			// even the shortest month, 28, lands within the next month. Example: the 30th of a
			// 30-day month plus 1 becomes the 1st of the next month.
			if (newDate > endOfMonth) {
				newDate -= endOfMonth;
				month++;
				// Rolling past December sets month 0 and advances both year forms, so jyear stays
				// year minus 1900.
				if (month == 12) {
					month = 0;
					jyear++;
					year++;
				}
			}
			dateTime = new JavaDate(jyear, month, newDate);

			// The first class date is added before the loop, which is why the loop below starts
			// its count at 1.
			arrayDates.Add(dateTime);

			// incrementing holds the first date's day of the month and carry the running offset
			// from it, so each later date is built as incrementing plus carry in the first date's
			// month; carranctDate may exceed the month's length and is passed to the JavaDate
			// constructor unchanged.
			day = dateTime.getDay();
			int incrementing = dateTime.getDate();
			int mark = day;
			int increment = 0;
			int carry = 0;
			int carranctDate = 0;

			// increment dates and add to arrayList
			int numberOfSessions = Convert.ToInt32(sNumber);
			int session;
			// Each pass adds one more date, so Number 1 adds only the first date and skips this
			// loop and its no-day check.
			for (session=1;session<numberOfSessions;session++) {
				// increment is the number of days from the weekday in mark to the next ticked
				// weekday strictly after it, 7 when only that weekday is ticked. Example with
				// Monday, Wednesday and Friday ticked: from Monday 2, from Wednesday 2, from
				// Friday 3.
				if(mark == 0) {			//sunday
					if(sMondays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				} else if(mark == 1) {	//monday
					if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				} else if(mark == 2) {	//tuesday
					if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				} else if(mark == 3) {	//wednesday
					if(sThursdays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				}	else if(mark == 4) {	//thursday
					if(sFridays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				}	else if(mark == 5) {	//friday
					if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sSundays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				}	else if(mark == 6) {	//saturday
					if(sSundays.CompareTo("Yes") == 0) {
						increment = 1;
					} else if(sMondays.CompareTo("Yes") == 0) {
						increment = 2;
					} else if(sTuesdays.CompareTo("Yes") == 0) {
						increment = 3;
					} else if(sWednesdays.CompareTo("Yes") == 0) {
						increment = 4;
					} else if(sThursdays.CompareTo("Yes") == 0) {
						increment = 5;
					} else if(sFridays.CompareTo("Yes") == 0) {
						increment = 6;
					} else if(sSaturdays.CompareTo("Yes") == 0) {
						increment = 7;
					}
				}

				// increment keeps its starting 0 only when no weekday is ticked, since any ticked
				// box sets it in every branch. Nothing has been written to the database at this
				// point, so returning leaves the calendar unchanged.
				if(increment == 0) {
                    AppendHtmlTotalFeedbackMessage("Class Dates Jumpstarter Failed", "The class dates jumpstarter failed to add any dates to the calendar.",
                        "You probably did not check any of the days of the week on the class dates jumpstarter form.",
                        "Click your browser's Back button to correct this problem.", "", userHash, responseBodyArrayList);
                        return;
				}

				// carry accumulates the steps. Example: a first date on Monday the 5th with
				// Monday, Wednesday and Friday ticked gives carry 2, 4 and 7, so the next dates
				// are built with days 7, 9 and 12.
				carry = carry + increment;
				carranctDate = incrementing + carry;
				dateTime = new JavaDate(jyear, month, carranctDate);
				int tYear = dateTime.getYear();
				int tHours = dateTime.getHours();
				int tMonth = dateTime.getMonth();
				int tDate = dateTime.getDate();
				// A built date whose hour reads 23 is rebuilt from the following date, and one
				// reading 1 is rebuilt from its own date, both by year, month and date only, so
				// the stored series lands on the day boundaries those rebuilt dates carry. tYear
				// comes from getYear and so is already in the minus-1900 form the constructor
				// expects.
				if(tHours == 23) {
					dateTime = new JavaDate(tYear, tMonth, tDate+1);
				} else if(tHours == 1) {
					dateTime = new JavaDate(tYear, tMonth, tDate);
				}
				arrayDates.Add(dateTime);
				// mark follows the weekday of the date just added, so the next step is measured
				// from it.
				mark = dateTime.getDay();

			} // done creating arrayList

			// The same session time-zone shifts used by the date forms are applied to each
			// jumpstarted date before lookup and insert.
			int iTimeZone = (int)userHash["TimeZone"];
			int offsetHour = 0;
			int offsetMinute = 0;
			TimeZone timezoneService = new TimeZone(iTimeZone);
			if (iTimeZone != 0) {
                offsetHour = timezoneService.getHourValueShifter();
        		offsetMinute = timezoneService.getMinuteValueShifter();
			}

			// loop through the arrayList and add to the database
            int entriesCounter = 0;
            int duplicatesCounter = 0;
            bool bLookupAlreadyExists;
            object oRetrievedScalar;
            long lLookupDateTime;
            int iInsert;

            // Each date's time is moved back by the zone shift before it is compared and stored.
            // Example: offsetHour 2 and offsetMinute 30 subtract 7,200,000 plus 1,800,000
            // milliseconds.
            for (session=0;session<arrayDates.Count;session++) {
                bLookupAlreadyExists = false;
				dateTime = (JavaDate)arrayDates[session];
				lLookupDateTime = dateTime.getTime();
				lLookupDateTime -= offsetHour * 3600000;
				lLookupDateTime -= offsetMinute * 60000;
                // A date counts as a duplicate only when a row of this calendar stores exactly the
                // same millisecond string; a class date one second away is inserted.
                sqlCommandString = "select DateID from Calendars where CalendarID = "+iCalendar+" and DateTime = '"+lLookupDateTime+"'";
                oRetrievedScalar = SubmitSqlExecuteScalar(sqlCommandString, userHash);
                if (oRetrievedScalar != null) {
                    bLookupAlreadyExists = true;
                    duplicatesCounter++;
                }

                if (!bLookupAlreadyExists) {
                    iInsert = 0;
                    // A fresh DateID is drawn for each insert; a result of 0 stops the whole run
                    // after the helper has posted its error, and the dates inserted earlier in the
                    // run stay in the table.
                    int iNextDateID = GetIdentityForColumnInTable("Calendars", "DateID", userHash, responseBodyArrayList);
                    if (iNextDateID == 0) return; //error already posted

				    // Columns in order: DateID, CalendarID, DateTime as a quoted string, Type 1
				    // for class, empty Title, Columns 0, Formatting 3, empty Text, the same order
				    // insertDateIntoCalendar uses.
				    sqlCommandString = "insert into Calendars values ("
                        +iNextDateID+", "+iCalendar+", '"
						+lLookupDateTime+"', 1, '', 0, 3, '')";
				    iInsert = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
				    // The first failed insert ends the method without reloading the cache, so the
				    // rows added before it are in the table but not in the cached lists until some
				    // later reload.
				    if (iInsert != 0) {
                        entriesCounter++;
				    } else {
						AppendHtmlTotalFeedbackMessage("Date Not Inserted in Jumpstarter", "The sql command to insert the date failed.",
                            "Please inform your Serf system staff of this problem.", "", "", userHash, responseBodyArrayList);
						return;
				    }
                }
			}
            // The cache is reloaded once, after every date has been handled, instead of after each
            // insert.
            Syllabus syllabusService = new Syllabus();
            syllabusService.loadCalendarIntoCache(true, iCalendar, userHash, responseBodyArrayList);

            AppendHtmlHeading("Class Dates Jumpstart Results", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                // Either line is left out when its counter is 0, so a run with neither inserts nor
                // duplicates shows an empty frame.
                if (entriesCounter > 0) {
                    s = ""+entriesCounter + " dates were added to the course calendar.";
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
                }
                if (duplicatesCounter > 0) {
                    s = ""+duplicatesCounter + " dates already existed and were not duplicated on the course calendar.";
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
                }
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			// The editor is shown below the results with target time 0, so it carries no jump
			// link.
			editCalendar(0, userHash, responseBodyArrayList);
            return;
        }
        /// <summary>
        /// Handles the non-class insert form. It refuses to run without a session calendar,
        /// requires every posted field including the hidden ones, and hands the strings to
        /// doInsertDateIntoCalendar.
        /// </summary>
        public void insertDateNonClass(Hashtable userHash, ArrayList responseBodyArrayList) {
			int sessionCalendarID = (int)userHash["Calendar"];
            if (sessionCalendarID==0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

            string sYear = requestForInput["Year"];
            string sMonth = requestForInput["Month"];
            string sDate = requestForInput["Date"];
            string sHour = requestForInput["Hour"];
            string sMinute = requestForInput["Minute"];
            string sSecond = requestForInput["Second"];
            string sTitle = requestForInput["Title"];
            string sText = requestForInput["Text"];
            string sFormat = requestForInput["Format"];
            string sColumns = requestForInput["Columns"];
            string sDateID = requestForInput["DateID"];
            string sCategory = requestForInput["Category"];

            bool bNecessaryInputIsNull = false;
            // Text must be present but may be empty; every other field must also be non-empty, so
            // a missing Columns radio value stops the insert here.
            if (sYear == null || sYear.Length == 0 ||
                sMonth == null || sMonth.Length == 0 ||
                sDate == null || sDate.Length == 0 ||
                sHour == null || sHour.Length == 0 ||
                sMinute == null || sMinute.Length == 0 ||
                sSecond == null || sSecond.Length == 0 ||
                sTitle == null || sTitle.Length == 0 ||
                sText == null ||
                sFormat == null || sFormat.Length == 0 ||
                sColumns == null || sColumns.Length == 0 ||
                sDateID == null || sDateID.Length == 0 ||
                sCategory == null || sCategory.Length == 0) {
                    bNecessaryInputIsNull = true;
            }
            if (bNecessaryInputIsNull) {
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because the Insert Date page was invalid.", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }

            doInsertDateIntoCalendar(sDateID, sCategory, sYear, sMonth, sDate, sHour, sMinute, sSecond, 
                sTitle, sColumns, sText, sFormat, sessionCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Handles the class insert form, which posts only date and time fields. Title, text and
        /// columns are filled with empty strings and Format with "3"; the posted fields are not
        /// checked here and go straight to doInsertDateIntoCalendar.
        /// </summary>
        public void insertDateClass(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

			int sessionCalendarID = (int)userHash["Calendar"];
            if (sessionCalendarID == 0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sYear = requestForInput["Year"];
            string sMonth = requestForInput["Month"];
            string sDate = requestForInput["Date"];
            string sHour = requestForInput["Hour"];
            string sMinute = requestForInput["Minute"];
            string sSecond = requestForInput["Second"];
            string sTitle = "";
            string sText = "";
            string sColumns = "";
            string sFormat = "3";
            string sDateID = requestForInput["DateID"];
            string sCategory = requestForInput["Category"];

            doInsertDateIntoCalendar(sDateID, sCategory, sYear, sMonth, sDate, sHour, sMinute, sSecond, 
                sTitle, sColumns, sText, sFormat, sessionCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Shared back end of both insert forms: checks category, title for non-class dates and
        /// year, turns the strings into a JavaDate and passes it to insertDateIntoCalendar. Each
        /// failed check shows a frame and redisplays the editor with no target time.
        /// </summary>
        public void doInsertDateIntoCalendar(string sDateID, string sCategory, 
			string sYear, string sMonth, string sDate, string sHour, string sMinute, 
				string sSecond, string sTitle, string sColumns, string sText, 
				string sFormat, int intCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {

            if (sCategory == null || sCategory.CompareTo("") == 0) {
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because no category was specified.<p>", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }

            // A title is required only when the category is not "1"; class dates are numbered by
            // editCalendar instead.
            if (sCategory.CompareTo("1") != 0) {
                if (sTitle == null || sTitle.CompareTo("") == 0) {
                    AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because no title was entered.<p>", true, responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    editCalendar(0, userHash, responseBodyArrayList);
                    return;
                }
            }
            if (sYear == null || sYear.CompareTo("") == 0) {
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because no date was entered.<p>", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }

			// Convert.ToInt32 turns a null string into 0, so an absent month, day, hour, minute or
			// second becomes 0; the hour and minute arrive already shifted by the form's time-zone
			// offset and may be negative.
			int year = Convert.ToInt32(sYear);
			int jyear = year - 1900;
			int month = Convert.ToInt32(sMonth);
			int day = Convert.ToInt32(sDate);
			int hour = Convert.ToInt32(sHour);
			int minute = Convert.ToInt32(sMinute);
			int second = Convert.ToInt32(sSecond);

			// The year is passed minus 1900 and the month as 0 to 11, the same forms the JavaDate
			// accessors return elsewhere in this class.
			JavaDate sessionDateMilliseconds = new JavaDate(jyear, month, day, hour, minute, second);

            insertDateIntoCalendar(sCategory, sText, sFormat, sessionDateMilliseconds, sTitle, sColumns, intCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Shows the edit form for one course date, preselecting the stored date, time, title, text
        /// and column choice. The form posts to editDateClass or editDateNonClass by category, with
        /// the date ID and category carried as hidden fields.
        /// </summary>
        public void displayEditDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
			int sessionTimeZone = (int)userHash["TimeZone"];
			// The 8 characters skipped are the length of "EditDate". The ID -1, which the footer
			// link of editCalendar uses for inserts, has no row to edit, so it just returns to the
			// editor.
			string date = sCommand.Substring(8);
			if (date.CompareTo("-1") == 0) {
				editCalendar(0, userHash, responseBodyArrayList);
				return;
			}

			long milliseconds = 0;
			int category = 0;
			int iColumns = 0;
			string title = "";
			string text = "";
			string date1 = "";
        	string fillColor2 = (string)userHash["FillColor2"];

			//read the calendar date
			string s = null;

			// A non-numeric ID becomes 0 through SqlIntegerOrZero and so matches no ordinary
			// DateID.
			s = "Select * from Calendars where DateID = "+SqlIntegerOrZero(date);
            SqlDataReader dataReader = SubmitSqlExecuteReader(s, true, userHash);
			// When no row matches, milliseconds stays 0 and category 0, so none of the category
			// branches below set a title or action link.
			if (dataReader.Read()) {
                int iDateID = (int)dataReader["DateID"];
                int iCalendarID = (int)dataReader["CalendarID"];
                // DateTime is stored as a string of milliseconds and is trimmed before conversion
                // to a long.
                date1 = (string)dataReader["DateTime"];
                if (date1 != null) {
                    date1 = date1.Trim();
                } else {
                    date1 = "";
                }
                milliseconds = Convert.ToInt64(date1);
                // Type, Columns and Formatting are read as Int16, so the unboxing casts require
                // those columns to arrive as 16-bit integers; UserCalendars columns are read as
                // int elsewhere.
                category = (Int16)dataReader["Type"];
                date1 = (string)dataReader["Title"];
                if (date1 != null) {
                    date1 = date1.Trim();
                } else {
                    date1 = "";
                }
                // Title and text are stored hex-coded and are decoded before being placed in the
                // form fields.
                title = ConvertHtmlHexCodesToChars(date1, false);
                iColumns = (Int16)dataReader["Columns"];
                int iFORMATTING = (Int16)dataReader["Formatting"];
                date1 = (string)dataReader["Text"];
                if (date1 != null) {
                    date1 = date1.Trim();
                } else {
                    date1 = "";
                }
                text = ConvertHtmlHexCodesToChars(date1, false);

                dataReader.Close();
			}

			// The numeric category is turned back into the same "1" to "5" strings the insert path
			// uses, so both paths pick titles and commands the same way.
			string sCategory = ""+category;
            string sDerivedTitle = "";
			string sDerivedLink = Context.sMyIPAddress;
            if (sCategory.CompareTo("1") == 0) {
                sDerivedTitle = "Edit a Class Date";
                sDerivedLink = sDerivedLink + "/Default.aspx?editDateClass";
            } else if (sCategory.CompareTo("2") == 0) {
                sDerivedTitle = "Edit a Holiday";
                sDerivedLink = sDerivedLink + "/Default.aspx?editDateNonClass";
            } else if (sCategory.CompareTo("3") == 0) {
                sDerivedTitle = "Edit a Reminder";
                sDerivedLink = sDerivedLink + "/Default.aspx?editDateNonClass";
            } else if (sCategory.CompareTo("4") == 0) {
                sDerivedTitle = "Edit a Vacation Day";
                sDerivedLink = sDerivedLink + "/Default.aspx?editDateNonClass";
            } else if (sCategory.CompareTo("5") == 0) {
                sDerivedTitle = "Edit an Announcement";
                sDerivedLink = sDerivedLink + "/Default.aspx?editDateNonClass";
            }

			// The same session time-zone shifts used on insert decide which hour and minute
			// options carry which values.
			int offsetHour = 0;
			int offsetMinute = 0;
			int sessionTime = (int)userHash["TimeZone"];
			TimeZone timezoneService = new TimeZone(sessionTime);
			if (sessionTime != 0) {
                offsetHour = timezoneService.getHourValueShifter();
        		offsetMinute = timezoneService.getMinuteValueShifter();
			}

            BeginHtmlForm("post", true, sDerivedLink, responseBodyArrayList);

            //td titling
            AppendHtmlHeading(sDerivedTitle, true, false, 2, userHash, responseBodyArrayList);

        //begin block 2
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the following menus to set the year, month, date, hour, minute, and second, if any.", true, responseBodyArrayList);
                //year
                this.BeginHtmlDropdownMenu("Year", 1, responseBodyArrayList);
                // The stored milliseconds are split into fields to preselect the menus; getYear
                // counts from 1900, hence the added 1900.
                JavaDate dateService = new JavaDate(milliseconds);
                int iYear = dateService.getYear()+1900;
                int month = dateService.getMonth();
                int day = dateService.getDate();
                int hour = dateService.getHours();
                int minute = dateService.getMinutes();
                int second = dateService.getSeconds();
                int iDropdownValue = 0;
                // A stored year outside 2010 through next year matches no option, so none is
                // marked selected.
                for (int iAddingYear=2010;iAddingYear<=DateTime.Now.Year + 1;iAddingYear++) {
                    iDropdownValue = iAddingYear;
                    if (iAddingYear == iYear) {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), true, responseBodyArrayList);
                    } else {
                        this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), false, responseBodyArrayList);
                    }
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Month", 1, responseBodyArrayList);
                this.AppendHtmlDropdownMenu("0", "January", (month == 0 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("1", "February", (month == 1 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("2", "March", (month == 2 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("3", "April", (month == 3 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("4", "May", (month == 4 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("5", "June", (month == 5 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("6", "July", (month == 6 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("7", "August", (month == 7 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("8", "September", (month == 8 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("9", "October", (month == 9 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("10", "November", (month == 10 ? true : false), responseBodyArrayList);
                this.AppendHtmlDropdownMenu("11", "December", (month == 11 ? true : false), responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Date", 1, responseBodyArrayList);
                for (int register=1;register<=31;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), 
                        (day==iDropdownValue ? true : false), responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Hour", 1, responseBodyArrayList);
                // The stored hour is compared with the shifted option value, not the label.
                // Example: with offsetHour 3, a stored hour of 2 preselects the option labeled 5,
                // the label that would have produced 2 when inserted.
                for (int register=0;register<=23;register++) {
                    int iCountMinus = register - offsetHour;
                    iDropdownValue = iCountMinus;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), 
                        (hour==iDropdownValue ? true : false), responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Minute", 1, responseBodyArrayList);
                for (int register=0;register<=59;register++) {
                    int iCountMinus = register - offsetMinute;
                    iDropdownValue = iCountMinus;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), 
                        (minute==iDropdownValue ? true : false), responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Second", 1, responseBodyArrayList);
                for (int register=0;register<=59;register++) {
                    iDropdownValue = register;
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), 
                        (second==iDropdownValue ? true : false), responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //title and text
                if (category != 1) {
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Enter the title, or heading, that will identify this date:", true, responseBodyArrayList);
                    AppendHtmlTextArea("Title", 2, 30, title, false, true, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text to appear on screen", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "along with this date.  The text may contain HTML tags.", true, responseBodyArrayList);
                    // Text kept in the long-string table is fetched, joined and decoded so the
                    // editor shows the full text instead of the "~~file~~" reference.
                    if (text.StartsWith("~~file~~")) {
                        text = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(text.Substring(8), false, userHash, responseBodyArrayList), false);
                    }
                    AppendHtmlTextAreaUsingSimpleTextEditor("610", "7", "Text", text, userHash, responseBodyArrayList);
                    // Format is posted as "3" whatever formatting the row holds, so saving through
                    // this form resets it.
                    this.AppendHtmlField("", 3, "Format", "3", 0, 0, false, responseBodyArrayList);

        //column options
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Do you want the title to appear in the left column alongside this item,", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "or would you like this item to fill the screen with no column on the left?", true, responseBodyArrayList);
                    // Columns below 2 preselect the title-column radio and exactly 2 preselects
                    // fill-the-screen; any other stored value preselects neither.
                    bool bDefaultState = false;
                    if (iColumns < 2) {
                        bDefaultState = true;
                    }
                    this.AppendHtmlRadioButton("Columns", "1", bDefaultState, "Display the Title Column", responseBodyArrayList);
                    bDefaultState = false;
                    if (iColumns == 2) {
                        bDefaultState = true;
                    }
                    this.AppendHtmlRadioButton("Columns", "2", bDefaultState, "Fill the Screen", responseBodyArrayList);
                }
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Click the Edit button to record the changes, or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Edit", false, responseBodyArrayList);
                // DateID is the raw text cut from the command, passed back so the update can match
                // it.
                this.AppendHtmlField("", 3, "DateID", date, 0, 0, true, responseBodyArrayList);
                this.AppendHtmlField("", 3, "Category", sCategory, 0, 0, true, responseBodyArrayList);

                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            this.ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Handles the class edit form: only date and time are posted, so title and text are set
        /// empty, columns "0" and format "3" before doEditDateIntoCalendar runs.
        /// </summary>
        public void editDateClass(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

			int sessionCalendarID = (int)userHash["Calendar"];
            if (sessionCalendarID==0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sYear = requestForInput["Year"];
            string sMonth = requestForInput["Month"];
            string sDate = requestForInput["Date"];
            string sHour = requestForInput["Hour"];
            string sMinute = requestForInput["Minute"];
            string sSecond = requestForInput["Second"];
            string sTitle = "";
            string sText = "";
            string sColumns = "0";
			string sFormat = "3";
            string sDateID = requestForInput["DateID"];
            string sCategory = requestForInput["Category"];

            doEditDateIntoCalendar(sDateID, sCategory, sYear, sMonth, sDate, sHour, sMinute, sSecond, 
                sTitle, sColumns, sText, sFormat, sessionCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Handles the non-class edit form, forwarding all posted fields to doEditDateIntoCalendar
        /// without checking them here.
        /// </summary>
        public void editDateNonClass(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

			int sessionCalendarID = (int)userHash["Calendar"];
            if (sessionCalendarID==0) {
                AppendHtmlTotalFeedbackMessage("Calendar Not Connected", 
                    "Your user ID is not connected with a calendar.", 
                    "See your Serf system staff to get connected to a calendar.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sYear = requestForInput["Year"];
            string sMonth = requestForInput["Month"];
            string sDate = requestForInput["Date"];
            string sHour = requestForInput["Hour"];
            string sMinute = requestForInput["Minute"];
            string sSecond = requestForInput["Second"];
            string sTitle = requestForInput["Title"];
            string sText = requestForInput["Text"];
            string sFormat = requestForInput["Format"];
            string sColumns = requestForInput["Columns"];
            string sDateID = requestForInput["DateID"];
            string sCategory = requestForInput["Category"];

            doEditDateIntoCalendar(sDateID, sCategory, sYear, sMonth, sDate, sHour, sMinute, sSecond, 
                sTitle, sColumns, sText, sFormat, sessionCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Shared back end of both edit forms. It checks category and title, builds the new time,
        /// checks and renames any text file, checks the HTML of text and title, moves long text
        /// into the long-string table, and updates the row only when it belongs to the session
        /// calendar. On success it reloads the cache and shows the editor anchored at the edited
        /// date.
        /// </summary>
        public void doEditDateIntoCalendar(string sDateID, string sCategory, 
			string sYear, string sMonth, string sDate, string sHour, string sMinute, string sSecond, 
				string sTitle, string sColumns, string sText, 
				string sFormat, int intCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {

			string s = null;

            if (sCategory == null || sCategory.CompareTo("") == 0) {
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because no category was specified.<p>", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                editCalendar(0, userHash, responseBodyArrayList);
                return;
            }
            if (sCategory.CompareTo("1") != 0) {
                if (sTitle == null || sTitle.CompareTo("") == 0) {
                    AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not inserted because no title was entered.<p>", true, responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    editCalendar(0, userHash, responseBodyArrayList);
                    return;
                }
            }

			// No year check is made here, unlike the insert path; Convert.ToInt32 turns a null
			// string into 0 for each absent field.
			int iYear = Convert.ToInt32(sYear);
			int iMonth = Convert.ToInt32(sMonth);
			int iDate = Convert.ToInt32(sDate);
			int iHour = Convert.ToInt32(sHour);
			int iMinute = Convert.ToInt32(sMinute);
			int iSecond = Convert.ToInt32(sSecond);

			// The year is reduced by 1900 inline, matching the jyear form used on insert.
			JavaDate sessionDateMilliseconds = new JavaDate(iYear-1900, iMonth, iDate, iHour, iMinute, iSecond);

			// A "~~file~~" text must name a file that IsFileInTextDirectory places inside the text
			// directory; otherwise nothing is changed and the method stops.
			if (sText.StartsWith("~~file~~") && !IsFileInTextDirectory(sText.Substring(8))) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted", "The date was not inserted because the text file name is invalid.",
                    "", "&nbsp;", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			//verify html
            string verify = "";
			// For a file reference the HTML check runs on the file's contents, not on the
			// reference string.
			if (sText.StartsWith("~~file~~")) {
				s = GetSerfTextFileIntoString(sText.Substring(8));
				verify = VerifyHtmlInString(s, userHash, responseBodyArrayList);
			} else {
				verify = VerifyHtmlInString(sText, userHash, responseBodyArrayList); 
			}
			// A null result from VerifyHtmlInString means the text passed; any other value is the
			// error message, shown to the user before returning.
			if (verify != null) {
				AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not submitted because the text contains a syntax error.", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, verify, true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

            //replace filename to reflect final date
			string serfTextDirectory = Context.sSerfTextDirectory;
			if (sText.StartsWith("~~file~~")) {
				string tempSessionText = "Calendar"+intCalendarID+"Date"+sessionDateMilliseconds.getTime()+".txt";
				//   note: realFile deleted and replaced by the tempFile
				string realFile = serfTextDirectory+tempSessionText;
				string tempFile = serfTextDirectory+sText.Substring(8);
				FileInfo fileService = new FileInfo(tempFile);
				File.Delete(realFile);
				fileService.MoveTo(realFile);
				sText = "~~file~~"+tempSessionText;
			}

			//verify html in title
			verify = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList); 
			// The title is checked only after the file rename above, so a title error returns with
			// the file already under its new name.
			if (verify != null) {
				AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not submitted because the title contains a syntax error.", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, verify, true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// An empty or blank Columns value is stored as "0".
			if (sColumns.Trim().CompareTo("") == 0) {
				sColumns = "0";
			}

			// The 252-character limit is measured on the hex-coded title, the form that is stored,
			// so characters the converter expands count for more than one.
			if (ConvertCriticalCharsToHtmlHexCodes(sTitle).Length > 252) {
				AppendHtmlTotalFeedbackMessage("Date Not Edited", "The date was not inserted because the title is too long.",
                    "The title field may not contain more than 252 characters.", "&nbsp;", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			//test whether column length is acceptable
			if (ConvertCriticalCharsToHtmlHexCodes(sText).Length > 252) {
				//erase former long string if it exists
				DeleteLongStringFromLongStringsTable(Context.CALENDARSTRINGS, intCalendarID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (sessionDateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList);

				//place long string into table
				if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText), Context.CALENDARSTRINGS, intCalendarID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (sessionDateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList)) {
					// Any earlier long string for this calendar and time was deleted above, so a
					// failed write leaves neither the old nor the new long string, and the row is
					// not updated.
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				// The stored text becomes a reference to the long string, using the same
				// "Calendar<ID>Date<milliseconds>.txt" name as a renamed file, so the display code
				// treats both the same way.
				sText = "~~file~~Calendar"+intCalendarID+"Date"+sessionDateMilliseconds.getTime()+".txt";
			}

			//integrate into calendar
            s = "update Calendars set Type = "+SqlIntegerOrZero(sCategory)+", Title = '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)
                +"', DateTime = '"+sessionDateMilliseconds.getTime()+"' , Columns = "+SqlIntegerOrZero(sColumns)+", Formatting = "+SqlIntegerOrZero(sFormat)
                +", Text = '"+ConvertCriticalCharsToHtmlHexCodes(sText)+"' where DateID = "+SqlIntegerOrZero(sDateID)
                +" and CalendarID = "+intCalendarID;
            // The update matches both the DateID and the session calendar, so a DateID that
            // belongs to another calendar changes nothing and the failure branch runs.
            int iResultCode = SubmitSQLExecuteNonQuery(s, userHash);
            // The cache is reloaded before editCalendar runs so the editor shows the changed row,
            // anchored at its new time.
            if (iResultCode != 0) {
                Syllabus syllabusService = new Syllabus();
                syllabusService.loadCalendarIntoCache(true, intCalendarID, userHash, responseBodyArrayList);
                editCalendar(sessionDateMilliseconds.getTime(), userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Date Not Modified", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The sql command to modify the date failed.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Stores a new course date built by doInsertDateIntoCalendar. The steps match
        /// doEditDateIntoCalendar: file check, HTML check of text, file rename, HTML check of
        /// title, title length, columns default and long-text storage. It then inserts a row under
        /// a fresh DateID instead of updating one, reloads the cache and shows the editor anchored
        /// at the new date.
        /// </summary>
        public void insertDateIntoCalendar(string sCategory,
			string sText, string sFormat, JavaDate dateMilliseconds, 
			string sTitle, string sColumns, int intCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {

			// The file-name check runs before any file is touched, so an invalid name leaves the
			// text directory unchanged.
			if (sText.StartsWith("~~file~~") && !IsFileInTextDirectory(sText.Substring(8))) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted", "The date was not inserted because the text file name is invalid.",
                    "", "&nbsp;", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			//verify html
			string verify = "";
			string s = "";
			if (sText.StartsWith("~~file~~")) {
				s = GetSerfTextFileIntoString(sText.Substring(8));
				verify = VerifyHtmlInString(s, userHash, responseBodyArrayList);
			} else {
				verify = VerifyHtmlInString(sText, userHash, responseBodyArrayList); 
			}
			// The message is shown with the options panel and the method returns; no redisplay of
			// the editor follows on this path.
			if (verify != null) {
				AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not submitted because the text contains a syntax error.", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, verify, true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// The rename uses the final time of the date, so the file name matches the long-string
			// reference this time would produce.
			string serfTextDirectory = Context.sSerfTextDirectory;
			if (sText.StartsWith("~~file~~")) {
				string tempSessionText = "Calendar"+intCalendarID+"Date"+dateMilliseconds.getTime()+".txt";
				//   note: realFile deleted and replaced by the tempFile
				string realFile = serfTextDirectory+tempSessionText;
				string tempFile = serfTextDirectory+sText.Substring(8);
				FileInfo fileService = new FileInfo(tempFile);
				File.Delete(realFile);
				fileService.MoveTo(realFile);
				sText = "~~file~~"+tempSessionText;
			}

			//verify html in title
			verify = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList); 
			// As in the edit path, this check runs after the rename, so a title error leaves the
			// file under its new name.
			if (verify != null) {
				AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was not submitted because the title contains a syntax error.", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The error message reads as follows:", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, verify, true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please press your browser's Back button and correct this error.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}

			// The limit is measured on the hex-coded title, the stored form.
			if (ConvertCriticalCharsToHtmlHexCodes(sTitle).Length > 252) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted", "The date was not inserted because the title is too long.",
                    "The title field may not contain more than 252 characters.", "&nbsp;", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			// A class insert passes Columns as "", which becomes "0" here.
			if (sColumns.Trim().CompareTo("") == 0) {
				sColumns = "0";
			}

			//test whether text length is acceptable
			if (ConvertCriticalCharsToHtmlHexCodes(sText).Length > 252) {
				//erase former long string if it exists
				DeleteLongStringFromLongStringsTable(Context.CALENDARSTRINGS, intCalendarID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (dateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList);

				//place long string into table
                string s1 = ConvertCriticalCharsToHtmlHexCodes(sText);
				// Any long string stored earlier for this calendar and time was deleted just
				// above, so inserting twice at the same time replaces the earlier text in the
				// long-string table.
				if (!PutStringIntoLongStringsTable(s1, Context.CALENDARSTRINGS, intCalendarID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (dateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList)) {
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				// After this, the stored text is the short reference, well within the column
				// limit, whatever the length of the original.
				sText = "~~file~~Calendar"+intCalendarID+"Date"+dateMilliseconds.getTime()+".txt";
			}

			//integrate into calendar
                int iNextDateID = GetIdentityForColumnInTable("Calendars", "DateID", userHash, responseBodyArrayList);
                if (iNextDateID == 0) return; //error already posted

                // Columns in order: DateID, CalendarID, DateTime as a quoted string of
                // milliseconds, Type, Title, Columns, Formatting, Text, with Type, Columns and
                // Formatting passed through SqlIntegerOrZero.
                int iResultCode = 0;
			    s = "insert into Calendars values ("
                    +iNextDateID+", "+intCalendarID+", '"
				    +dateMilliseconds.getTime()+"', "
                    +SqlIntegerOrZero(sCategory)+", '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)
                    +"',  "+SqlIntegerOrZero(sColumns)+", "+SqlIntegerOrZero(sFormat)+", '"
                    +ConvertCriticalCharsToHtmlHexCodes(sText)+"')";
                //send query string to database
                iResultCode = SubmitSQLExecuteNonQuery(s, userHash);
                // A nonzero result is taken as success; the cache reload has to come before
                // editCalendar, which reads only the cached lists.
                if (iResultCode != 0) {
                    Syllabus syllabusService = new Syllabus();
                    syllabusService.loadCalendarIntoCache(true, intCalendarID, userHash, responseBodyArrayList);

			        editCalendar(dateMilliseconds.getTime(), userHash, responseBodyArrayList);
                } else {
                    AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The sql command to insert the date failed.", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
                    AppendHtmlNewParagraph(responseBodyArrayList);
                    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
                }
        }
        /// <summary>
        /// Deletes one course date, limited to the session calendar, then reloads the cache and
        /// shows the editor anchored at the deleted date's time, so the view opens near where the
        /// date was.
        /// </summary>
        public void deleteDate(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
			int sessionCalendarID = (int)userHash["Calendar"];

			// figure out what date to deal with
			string date = sCommand.Substring(10);
			long time = 0;
            // The command text after the 10-character "DeleteDate" prefix is the DateID.
            string sDateTime = "";
            // The time is read before the delete because the row is gone afterwards; if no row is
            // found, time stays 0 and the editor opens without a jump link.
            string s = "select DateTime from Calendars where DateID = "+SqlIntegerOrZero(date);
            object oRetrievedScalar = SubmitSqlExecuteScalar(s, userHash);
            if (oRetrievedScalar != null) {
                sDateTime = (string)oRetrievedScalar;
                sDateTime = sDateTime.Trim();
    			time = Convert.ToInt64(sDateTime);
            }

			//do sql deletes
			s = "delete from Calendars where DateID = "+SqlIntegerOrZero(date)+" and CalendarID = "+sessionCalendarID;
            // The CalendarID condition keeps the delete inside the session calendar; a zero result
            // shows the failure frame and skips the cache reload.
            int iResultCode = SubmitSQLExecuteNonQuery(s, userHash);
            if (iResultCode == 0) {
                AppendHtmlHeading("Date Not Deleted", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The sql command to delete the date failed.", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
				AppendHtmlNewParagraph(responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            Syllabus syllabusService = new Syllabus();
            syllabusService.loadCalendarIntoCache(true, sessionCalendarID, userHash, responseBodyArrayList);

			// The anchor lands on the first remaining entry at or after the deleted date's time,
			// or on the last entry.
			editCalendar(time, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Opens the personal date form for a new entry, seeded with today's year, month and date,
        /// hour and minute 0, no category, empty title and text, forewarn 0 and editing ID 0, which
        /// makes insertPersonalDate insert instead of update.
        /// </summary>
        public void displayAddToPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            JavaDate dateService = new JavaDate();
            int iCurrentYear = dateService.getYear() + 1900;
            int iCurrentMonth = dateService.getMonth();
            int iCurrentDate = dateService.getDate();
            displayGutsOfAddToPersonalCalendarForm(0, iCurrentYear, iCurrentMonth, iCurrentDate, 0, 0, "", "", 0, 0, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Opens the personal date form for an existing entry after checking that the session user
        /// owns it, seeding the form from the stored row and passing the date ID so the save
        /// updates that row.
        /// </summary>
        public void displayEditPersonalDateForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            int iMyUserID = (int)userHash["ID"];

			string session = "";
			// The 16 characters skipped are the length of "EditPersonalDate", the prefix
			// displayPersonalCalendar puts before the ID in its Edit links.
			string calendarReturnPaginationSessionValue = sCommand.Substring(16);
			int iDateID = Convert.ToInt32(calendarReturnPaginationSessionValue);
            int iEditingDateOwnerID = 0;
            string sqlCommandString = "select UserID from UserCalendars where ";
            sqlCommandString = sqlCommandString+"DateID = "+iDateID;
            object oRetrievedScalar = SubmitSqlExecuteScalar(sqlCommandString, userHash);
            if (oRetrievedScalar != null) {
                iEditingDateOwnerID = (int)oRetrievedScalar;
            }
            // A DateID with no row leaves the owner at 0, which differs from any nonzero session
            // ID and is refused like someone else's date.
            if (iEditingDateOwnerID != iMyUserID) {
                AppendHtmlTotalFeedbackMessage("Date Not Changed", "You do not own the date you are trying to edit,", 
                    "so you cannot change that date.", "If you think you should be able to change this date,", "consult with your instructor or Serf system staff.", 
                    userHash, responseBodyArrayList);
                return;
            }

			int seedCategory = -1;
			int seedYear = 0;
			int seedMonth = 0;
			int seedDate = 0;
			int seedHour = 0;
			int seedMinute = 0;
			string seedTitle = null;
			string seedText = null;
			int seedForewarn = -1;
            string sDateTime = null;

            sqlCommandString = "Select * from UserCalendars where DateID = "+iDateID;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlCommandString, true, userHash);
            // Category and Forewarn are read as int, so those UserCalendars columns must arrive as
            // 32-bit integers; title and message are trimmed and decoded from hex codes.
            if (dataReader.Read()) {
                sDateTime = (string)dataReader["DateTime"];
                seedCategory = (int)dataReader["Category"];
                seedForewarn = (int)dataReader["Forewarn"];
                session = (string)dataReader["Title"];
                if (session != null) {
                    session = session.Trim();
                } else {
                    session = "";
                }
                seedTitle = ConvertHtmlHexCodesToChars(session, false);
                session = (string)dataReader["Message"];
                if (session != null) {
                    session = session.Trim();
                } else {
                    session = "";
                }
                seedText = ConvertHtmlHexCodesToChars(session, false);
                dataReader.Close();
            }

            // The stored milliseconds are split into the seed fields; seconds are not seeded
            // because the personal form has no seconds menu.
            long time = Convert.ToInt64(sDateTime);
            JavaDate dateTimeInput = new JavaDate(time);
            seedYear = dateTimeInput.getYear() + 1900;
            seedMonth = dateTimeInput.getMonth();
            seedDate = dateTimeInput.getDate();
            seedHour = dateTimeInput.getHours();
            seedMinute = dateTimeInput.getMinutes();
            displayGutsOfAddToPersonalCalendarForm(seedCategory, seedYear, seedMonth, seedDate, seedHour, seedMinute, seedTitle, seedText, seedForewarn, iDateID, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Deletes one personal date after the same ownership check as the edit form, then lists
        /// the remaining dates in delete mode so another can be removed right away.
        /// </summary>
        public void deletePersonalDate(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            int iMyUserID = (int)userHash["ID"];
            string session = "";
            // The 18 characters skipped are the length of "DeletePersonalDate", the prefix of the
            // Delete links in view mode 1.
            session = sCommand.Substring(18);
            int iDateID = Convert.ToInt32(session);
            int iEditingDateOwnerID = 0;
            session = "select UserID from UserCalendars where ";
            session = session+"DateID = "+iDateID;
            object oRetrievedScalar = SubmitSqlExecuteScalar(session, userHash);
            if (oRetrievedScalar != null) {
                iEditingDateOwnerID = (int)oRetrievedScalar;
            }
            if (iEditingDateOwnerID != iMyUserID) {
                AppendHtmlTotalFeedbackMessage("Date Not Deleted", "You do not own the date you are trying to delete,", 
                    "so you cannot delete that date.", "If you think you should be able to delete this date,", "consult with your instructor or Serf system staff.", 
                    userHash, responseBodyArrayList);
                return;
            }

            // The delete is keyed by DateID alone; ownership was settled by the check above.
            session = "delete from UserCalendars where DateID = "+iDateID;
            int iResultCode = SubmitSQLExecuteNonQuery(session, userHash);
            if (iResultCode != 0) {
                AppendHtmlHeading("Personal Date Deleted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The date was deleted from your calendar as requested.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Printed below are any remaining dates on your personal calendar.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To delete another date, click the Delete button for that date,", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "or scroll down to the options panel for other features.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                // View mode 1 lists upcoming dates with a Delete link on each, starting from now.
                displayPersonalCalendar(1, 0, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
            } else {
                AppendHtmlTotalFeedbackMessage("Date Not Deleted", "The date could not be deleted due to a system problem.", 
                    "Please inform your instructor about this.", "It is not your fault.", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Builds the personal date form, preselecting every menu from the seed arguments so the
        /// same form serves new entries, edits and redisplay after a failed save. It always posts
        /// to insertPersonalDate, and the hidden DateID decides there between insert (0) and update
        /// (any other ID).
        /// </summary>
        public void displayGutsOfAddToPersonalCalendarForm(int iSeedCategory, int iSeedYear, int iSeedMonth, int iSeedDate,
            int iSeedHour, int iSeedMinute, string sSeedTitle, string sSeedText, int iSeedForewarn, int iEditingDateID, 
            Hashtable userHash, ArrayList responseBodyArrayList) {

            int iSessionTimeZone = (int)userHash["TimeZone"];

            // The hour and minute shifts come from the session time zone, as on the course date
            // forms; zone 0 leaves them at 0.
            int offsetHour = 0;
            int offsetMinute = 0;
            int iTimeZone = (int)userHash["TimeZone"];
            TimeZone timezoneService = new TimeZone(iTimeZone);
            if (iTimeZone != 0) {
                offsetHour = timezoneService.getHourValueShifter();
                offsetMinute = timezoneService.getMinuteValueShifter();
            }

            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?insertPersonalDate", responseBodyArrayList);

            // Only the heading differs between adding and changing; the fields are the same.
            if (iEditingDateID == 0) {
                AppendHtmlHeading("Add Date to Personal Calendar", true, false, 2, userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Change Date on Personal Calendar", true, false, 2, userHash, responseBodyArrayList);
            }

        //begin block 2
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "<p>Calendars consist of a time-ordered series of different kinds of dates.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Pull down the following menu and choose the kind of date you want to put on the calendar.", true, responseBodyArrayList);
                // The personal category numbers are 1 Reminder, 2 Vacation, 3 Announcement, 4
                // Holiday, 5 School, 6 Job, matching getCategoryForDateType and
                // getIconForDateType, not the course calendar's numbering. A seed of 0 or -1
                // preselects none.
                this.BeginHtmlDropdownMenu("Category", 1, responseBodyArrayList);
                bool checked_ = false;
                if (iSeedCategory == 1) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("1", "Reminder", checked_, responseBodyArrayList);
                if (iSeedCategory == 2) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("2", "Vacation", checked_, responseBodyArrayList);
                if (iSeedCategory == 3) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("3", "Announcement", checked_, responseBodyArrayList);
                if (iSeedCategory == 4) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("4", "Holiday", checked_, responseBodyArrayList);
                if (iSeedCategory == 5) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("5", "School", checked_, responseBodyArrayList);
                if (iSeedCategory == 6) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("6", "Job", checked_, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //year
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use the following menus to set the year, month, and date.", true, responseBodyArrayList);
                // The current date is shown as text so the user can pick menu values relative to
                // it.
                JavaDate today = new JavaDate();
                long lToday = today.getTime();
                string localizedStringOfToday = "Today's date is " + SerfDateString(true, userHash, lToday, false, false, false, false, false) + ".";
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, localizedStringOfToday, true, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Year", 1, responseBodyArrayList);
                int iDropdownValue = 0;
                // The year menu runs from 2010 through next year; a seed outside that range
                // preselects nothing.
                for (int iAddingYear=2010;iAddingYear<=DateTime.Now.Year + 1;iAddingYear++) {
                    iDropdownValue = iAddingYear;
                    if (iAddingYear == iSeedYear) {
                        checked_ = true;
                    } else {
                        checked_ = false;
                    }
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), checked_, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Month", 1, responseBodyArrayList);
                // Each month option is selected when its 0-based value equals the seed month.
                if (iSeedMonth == 0) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("0", "January", checked_, responseBodyArrayList);
                if (iSeedMonth == 1) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("1", "February", checked_, responseBodyArrayList);
                if (iSeedMonth == 2) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("2", "March", checked_, responseBodyArrayList);
                if (iSeedMonth == 3) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("3", "April", checked_, responseBodyArrayList);
                if (iSeedMonth == 4) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("4", "May", checked_, responseBodyArrayList);
                if (iSeedMonth == 5) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("5", "June", checked_, responseBodyArrayList);
                if (iSeedMonth == 6) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("6", "July", checked_, responseBodyArrayList);
                if (iSeedMonth == 7) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("7", "August", checked_, responseBodyArrayList);
                if (iSeedMonth == 8) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("8", "September", checked_, responseBodyArrayList);
                if (iSeedMonth == 9) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("9", "October", checked_, responseBodyArrayList);
                if (iSeedMonth == 10) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("10", "November", checked_, responseBodyArrayList);
                if (iSeedMonth == 11) {
                    checked_ = true;
                } else {
                    checked_ = false;
                }
                this.AppendHtmlDropdownMenu("11", "December", checked_, responseBodyArrayList);
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Date", 1, responseBodyArrayList);
                for (int register=1;register<=31;register++) {
                    iDropdownValue = register;
                    if (register == iSeedDate) {
                        checked_ = true;
                    } else {
                        checked_ = false;
                    }
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), checked_, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You may also set the hour and minute, or "
                    +"leave them set to zero if the time doesn't matter.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Hour", false, responseBodyArrayList);
                // Option values are shifted by the zone offset as in displayCreateDateForm, and
                // the seed is compared with the shifted value. Example: with offsetHour 3 a seed
                // hour of 2 preselects the option labeled 5.
                this.BeginHtmlDropdownMenu("Hour", 1, responseBodyArrayList);
                for (int register=0;register<=23;register++) {
		            int countMinus = register - offsetHour;
                    iDropdownValue = countMinus;
                    if (iSeedHour == iDropdownValue) {
                        checked_ = true;
                    } else {
                        checked_ = false;
                    }
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), checked_, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Minute", 1, responseBodyArrayList);
                for (int register=0;register<=59;register++) {
		            int countMinus = register - offsetMinute;
                    iDropdownValue = countMinus;
                    if (iSeedMinute == iDropdownValue) {
                        checked_ = true;
                    } else {
                        checked_ = false;
                    }
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), register.ToString(), checked_, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                //title and text
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Enter the title, or heading, that will identify this date:", true, responseBodyArrayList);
                // Title is a one-line field here, while the course calendar uses a text area.
                AppendHtmlField("", 1, "Title", sSeedTitle, 30, 80, true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text to appear", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "on screen along with this date.", true, responseBodyArrayList);
                // A seed text that refers to a long string is fetched, joined and decoded so the
                // text area shows the full text; a new entry's seed of "" skips this.
                if (sSeedText.StartsWith("~~file~~")) {
                    sSeedText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sSeedText.Substring(8), false, userHash, responseBodyArrayList), false);
                }
                AppendHtmlTextArea("Text", 6, 70, sSeedText, true, false, userHash, responseBodyArrayList);

                // Forewarn is the number of days, 0 to 90, before the date that view mode 6 starts
                // listing it.
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "How many days prior to this date do you want Serf to begin reminding you about this?", true, responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Forewarn", false, responseBodyArrayList);
                this.BeginHtmlDropdownMenu("Forewarn", 1, responseBodyArrayList);
                for (int register=0;register<=90;register++) {
                    iDropdownValue = register;
                    if (iDropdownValue == iSeedForewarn) {
                        checked_ = true;
                    } else {
                        checked_ = false;
                    }
                    this.AppendHtmlDropdownMenu(iDropdownValue.ToString(), iDropdownValue.ToString(), checked_, responseBodyArrayList);
                }
                ConcludeHtmlDropdownMenu(responseBodyArrayList);
				AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "days prior", false, responseBodyArrayList);

                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Click the Insert button to insert this item, or scroll down for other options.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Insert", false, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The editing ID is posted back as DateID; 0 means insert.
            string sEditingDateID = ""+iEditingDateID;
            AppendHtmlField(null, 3, "DateID", sEditingDateID, 0, 0, true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);
        }
        /// <summary>
        /// Saves the personal date form. It checks that category, title and year are present,
        /// redisplays the form with the posted values if not, and otherwise builds the date and
        /// passes it with the forewarn and replacing ID to insertDateIntoPersonalCalendar.
        /// </summary>
        public void insertPersonalDate(Hashtable userHash, ArrayList responseBodyArrayList) {
            //get input
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

            string sCategory = requestForInput["Category"];
            string sYear = requestForInput["Year"];
            string sMonth = requestForInput["Month"];
            string sDate = requestForInput["Date"];
            string sHour = requestForInput["Hour"];
            string sMinute = requestForInput["Minute"];
            string sTitle = requestForInput["Title"];
            string sText = requestForInput["Text"];
            string sForewarn = requestForInput["Forewarn"];
            string sReplacingDateID = requestForInput["DateID"];

            // The checks run in sequence without stopping, so when several fields are missing the
            // last message set wins: a missing year is reported over a missing title, and a
            // missing title over a missing category.
            string sNecessaryInputProblem = null;
            if (sCategory == null || sCategory.CompareTo("") == 0) {
                sNecessaryInputProblem = "The date was not inserted because no c"
                    +"ategory was specified.";
            }
            if (sTitle == null || sTitle.CompareTo("") == 0) {
                sNecessaryInputProblem = "The date was not inserted because no t"
                    +"itle was entered.";
            }
            if (sYear == null || sYear.CompareTo("") == 0) {
                sNecessaryInputProblem = "The date was not inserted because no d"
                    +"ate was entered.";
            }

            // Null fields become 0 or "" before the form is redisplayed with the submitted values
            // as seeds; the editing ID is passed as 0, so the next save is an insert.
            if (sNecessaryInputProblem != null) {
                int iSanitizedCategory = -1;
                if (sCategory == null) {
                    iSanitizedCategory = 0;
                } else {
                    iSanitizedCategory = Convert.ToInt32(sCategory);
                }
                int iSanitizedYear = -1;
                if (sYear == null) {
                    iSanitizedYear = 0;
                } else {
                    iSanitizedYear = Convert.ToInt32(sYear);
                }
                int iSanitizedMonth = -1;
                if (sMonth == null) {
                    iSanitizedMonth = 0;
                } else {
                    iSanitizedMonth = Convert.ToInt32(sMonth);
                }
                int iSanitizedDate = -1;
                if (sDate == null) {
                    iSanitizedDate = 0;
                } else {
                    iSanitizedDate = Convert.ToInt32(sDate);
                }
                int iSanitizedHour = -1;
                if (sHour == null) {
                    iSanitizedHour = 0;
                } else {
                    iSanitizedHour = Convert.ToInt32(sHour);
                }
                int iSanitizedMinute = -1;
                if (sMinute == null) {
                    iSanitizedMinute = 0;
                } else {
                    iSanitizedMinute = Convert.ToInt32(sMinute);
                }
                string sSanitizedTitle = null;
                if (sTitle == null) {
                    sSanitizedTitle = "";
                } else {
                    sSanitizedTitle = sTitle;
                }
                string sSanitizedText = null;
                if (sText == null) {
                    sSanitizedText = "";
                } else {
                    sSanitizedText = sText;
                }
                int iSanitizedForewarn = -1;
                if (sForewarn == null) {
                    iSanitizedForewarn = 0;
                } else {
                    iSanitizedForewarn = Convert.ToInt32(sForewarn);
                }
                AppendHtmlHeading("Date Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sNecessaryInputProblem, true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                displayGutsOfAddToPersonalCalendarForm(iSanitizedCategory,
                    iSanitizedYear, iSanitizedMonth, iSanitizedDate, iSanitizedHour, iSanitizedMinute, 
                    sSanitizedTitle, sSanitizedText, iSanitizedForewarn, 0, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

			// Seconds are fixed at 0 because the personal form has no seconds menu; hour and
			// minute arrive already shifted by the zone offset.
			int year = Convert.ToInt32(sYear);
			int jyear = year - 1900;
			int month = Convert.ToInt32(sMonth);
			int day = Convert.ToInt32(sDate);
			int hour = Convert.ToInt32(sHour);
			int minute = Convert.ToInt32(sMinute);
			int second = 0;

			JavaDate sessionDateMilliseconds = new JavaDate(jyear, month, day, hour, minute, second);

            // A missing or empty forewarn is stored as 0, so the date is only flagged in view mode
            // 6 on its own day.
            int iForewarn = -1;
            if (sForewarn == null || sForewarn.CompareTo("") == 0) {
                iForewarn = 0;
            } else {
                iForewarn = Convert.ToInt32(sForewarn);
            }

            // Convert.ToInt32 turns an absent DateID into 0, which selects the insert branch.
            int iReplacingDateID = Convert.ToInt32(sReplacingDateID);

            insertDateIntoPersonalCalendar(sCategory, sText, sessionDateMilliseconds, sTitle, iForewarn, iReplacingDateID, userHash, responseBodyArrayList);
        }

		/// <summary>
		/// Writes one personal date. It checks the HTML of text and title, moves text over 252
		/// characters into the long-string table keyed by the user's ID and the date's time, then
		/// updates the row named by iReplacingDateID for this user, or inserts a new row when that
		/// ID is 0.
		/// </summary>
		public void insertDateIntoPersonalCalendar(string sCategory,
			string sText, JavaDate dateMilliseconds,
			string sTitle, int iForewarn, int iReplacingDateID, Hashtable userHash, ArrayList responseBodyArrayList) {
			int iMyUserID = (int)userHash["ID"];

			string serfTextDirectory = Context.sSerfTextDirectory;

			//verify html in text
			string verify = "";
			// Each check returns early with the error message; nothing is written when either
			// check fails.
			verify = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
			if (verify != null) {
				AppendHtmlTotalFeedbackMessage("Date Not Inserted", "The date was not inserted because the"
                    +" text contains a syntax error.", "The error message reads as follows:", 
                    verify, "Please press your browser's Back button and correct this error.", 
                    userHash, responseBodyArrayList);
				return;
			}

			//verify html in title
			verify = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList);
			if (verify != null) {
                AppendHtmlTotalFeedbackMessage(
                    "Date Not Inserted", "The date was not inserted because the title contains a syntax error.",
                    "The error message reads as follows:", verify,
					"Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			//test whether text length is acceptable
			if (sText.Length > 252) {
				//erase former long string if it exists
				DeleteLongStringFromLongStringsTable(Context.USERCALENDARSTRINGS, iMyUserID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (dateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList);

				//place long string into table
                string s = sText;
				// Unlike the course calendar, the length is measured on the raw text and the raw
				// text is stored; the earlier long string for the same user and time was deleted
				// just above, so a failed write leaves neither.
				if (!PutStringIntoLongStringsTable(s, Context.USERCALENDARSTRINGS, iMyUserID, -1, -1, -1,
					-1, -1, -1, -1, -1, -1, -1, -1, -1, (dateMilliseconds.getTime()).ToString(), "", userHash, responseBodyArrayList)) {
					AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
					return;
				}
				// The stored message becomes a reference named "UserCalendar<user
				// ID>Date<milliseconds>.txt", which displayPersonalCalendar follows through
				// AppendHtmlLongString.
				sText = "~~file~~UserCalendar"+iMyUserID+"Date"+dateMilliseconds.getTime()+".txt";
			}

			//integrate into personal calendar
            int iResultCode = 0;
            string sqlCommandString = null;
            // The update matches both DateID and the session user's ID, so an ID the user does not
            // own changes nothing and the failure message is shown.
            if (iReplacingDateID != 0) {
                sqlCommandString = "update UserCalendars set DateTime = '"
                    +dateMilliseconds.getTime()+"', Category = "+SqlIntegerOrZero(sCategory)+", Forewarn = "+iForewarn+", "
                    +"Title = '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)+"', "
                    +" Message = '"+ConvertCriticalCharsToHtmlHexCodes(sText)+"' where "
                    +"DateID = "+iReplacingDateID+" and UserID = "+iMyUserID;
            } else {
                int iNextDateID = GetIdentityForColumnInTable("UserCalendars", "DateID", userHash, responseBodyArrayList);
                if (iNextDateID == 0) return; //error already posted

                // Columns in order: DateID, UserID, DateTime as a quoted string, Category, an
                // empty string, Forewarn, Title, Message.
                sqlCommandString = "insert into UserCalendars values ("
                    +iNextDateID+", "+iMyUserID+", '"
                    +dateMilliseconds.getTime()+"', "
                    +SqlIntegerOrZero(sCategory)+", '', "+iForewarn
                    +", '"+ConvertCriticalCharsToHtmlHexCodes(sTitle)
                    +"',  '"+ConvertCriticalCharsToHtmlHexCodes(sText)+"')";
            }
            // The same success message is shown for insert and update.
            iResultCode = SubmitSQLExecuteNonQuery(sqlCommandString, userHash);
            if (iResultCode != 0) {
                AppendHtmlTotalFeedbackMessage("Date Added to Calendar", 
                    "The date has been added to your personal calendar.", "", "", "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlTotalFeedbackMessage("Date Not Inserted", 
                    "The sql command to insert the date failed.", "Please inform your instructor of this problem.", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Shows the personal dates in view mode 1, each with a Delete link, under an explanatory
        /// frame.
        /// </summary>
        public void displayDeleteFromPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            AppendHtmlHeading("Delete a Personal Date", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Printed below are the dates on your personal calendar.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To delete a date, click the Delete button for that date.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            displayPersonalCalendar(1, 0, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Shows the personal dates in view mode 2, each with an Edit link, under an explanatory
        /// frame.
        /// </summary>
        public void displayEditPersonalCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            AppendHtmlHeading("Change a Personal Date", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Printed below are the dates on your personal calendar.", true, responseBodyArrayList);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To change a date, click the Edit button for that date.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            displayPersonalCalendar(2, 0, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Parses the DailyCalendar command into a target time and a view mode, then shows the
        /// personal dates from that time. The text after the 13-character "DailyCalendar" prefix up
        /// to an optional colon is the time, and the number after the colon is the mode, default 3.
        /// Example: "DailyCalendar5000:1" gives time 5000 and mode 1; "DailyCalendar" alone gives
        /// time 0, meaning now, and mode 3.
        /// </summary>
        public void displayDailyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            long lTargetTime = 0;
            int iViewMode = 3;
            string session = null;
            int iColon = 0;
            int justTime = 0;
            // A command no longer than the prefix carries no time, so the substring step below is
            // skipped.
            if (sCommand.Length > 13) {
                justTime = 13;
            }
            // Without a colon the time runs to the end of the command.
            int j = sCommand.IndexOf(":");
            if (j != -1) {
                iColon = j;
            } else {
                iColon = sCommand.Length;
            }

            if (justTime > 0) {
                session = sCommand.Substring(justTime, iColon - justTime);
                lTargetTime = Convert.ToInt64(session);
            }
            // The mode suffix lets the paging links of displayPersonalCalendar keep delete or edit
            // mode while moving through the list.
            if (j != -1) {
                string viewModeString = sCommand.Substring(j+1);
                iViewMode = Convert.ToInt32(viewModeString);
            }
            // Modes other than 1 to 3 get no heading here but are still passed through.
            if (iViewMode == 1) {
                AppendHtmlHeading("Delete a Personal Date", true, false, 2, userHash, responseBodyArrayList);
            } else if (iViewMode == 2) {
                AppendHtmlHeading("Change a Personal Date", true, false, 2, userHash, responseBodyArrayList);
            } else if (iViewMode == 3) {
                AppendHtmlHeading("Daily Calendar", true, false, 2, userHash, responseBodyArrayList);
            }
            displayPersonalCalendar(iViewMode, lTargetTime, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Shows the weekly grid (mode 4) for the week holding the time after the 14-character
        /// "WeeklyCalendar" prefix, or the current week when no time follows.
        /// </summary>
        public void displayWeeklyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            long lTargetTime = 0;
            if (sCommand.Length > 14) {
                string session = sCommand.Substring(14);
                lTargetTime = Convert.ToInt64(session);
            }
            AppendHtmlHeading("Weekly Calendar", true, false, 2, userHash, responseBodyArrayList);
            displayPersonalCalendar(4, lTargetTime, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Shows the monthly grid (mode 5) for the month holding the time after the 15-character
        /// "MonthlyCalendar" prefix, or the current month when no time follows.
        /// </summary>
        public void displayMonthlyCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            long lTargetTime = 0;
            if (sCommand.Length > 15) {
                string session = sCommand.Substring(15);
                lTargetTime = Convert.ToInt64(session);
            }
            AppendHtmlHeading("Monthly Calendar", true, false, 2, userHash, responseBodyArrayList);
            displayPersonalCalendar(5, lTargetTime, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //view modes: 1 deletable list, 2 editable list, 3 daily list, 4 weekly grid, 5 monthly grid, 6 triggered reminders
        public void displayPersonalCalendar(int iViewMode, long lViewParam, Hashtable userHash, ArrayList responseBodyArrayList) {
            // Lays out the session user's personal dates in one of six modes. Modes 1 to 3 list
            // upcoming dates from the view time, mode 4 fills a seven-day grid, mode 5 fills a
            // month grid of 28, 35 or 42 cells, and mode 6 lists dates whose forewarn period
            // covers the view day. All rows are read into parallel lists in time order, one pass
            // places them, the open grid is closed, and back and next links are added for every
            // mode except 6.
            int iMyUserID = (int)userHash["ID"];

			// Border, spacing and padding fall back to 0 when absent or empty, as in editCalendar.
			string colBorder = (string)userHash["ColBorder"];
			int iColBorder = 0;
			if (colBorder != null && colBorder.CompareTo("") != 0) {
				iColBorder = Convert.ToInt32(colBorder);
			}
			string colCellSpacing = (string)userHash["ColCellSpacing"];
			int iColCellSpacing = 0;
			if (colCellSpacing != null && colCellSpacing.CompareTo("") != 0) {
				iColCellSpacing = Convert.ToInt32(colCellSpacing);
			}
			string colCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (colCellPadding != null && colCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(colCellPadding);
			}
			string col1BG = (string)userHash["Col1BG"];
			string col2BG = (string)userHash["Col2BG"];
			string col1TextColor = (string)userHash["Col1TextColor"];
			string col2TextColor = (string)userHash["Col2TextColor"];
			string headingColor = (string)userHash["HeadingColor"];

            string serfWebDirectoryURL = Context.sSerfWebDirectoryURL;
            string s = "";
            string sDateText = "";
            long timeStampVariable = 0;
            int register = 0;
            // 86,400,000 milliseconds is one day (24 × 60 × 60 × 1000); events further ahead than
            // this are held back in the list modes once more than five have been shown.
            long deadlineDisplayCriterion = 86400000L;
            long anchorTime = 0;
            long firstEventOfExtendedFuture = 0;
            ArrayList allDates = new ArrayList();

            int dateIDSQLReadback = -1;
            string dateTimeSQLReadback = null;
            int dateCategorySQLReadback = -1;
            int dateForewarnSQLReadback = -1;
            string dateTitleSQLReadback = null;
            string dateMessageSQLReadback = null;

            JavaDate studyTime = null;
            JavaDate sunday = null;
            JavaDate saturdayEnd = null;
            JavaDate sundayStart = null;
            // A view parameter of 0 means now; any other value is the time to start from.
            if (lViewParam == 0) {
                studyTime = new JavaDate();
            } else {
                studyTime = new JavaDate(lViewParam);
            }
            // year here is the value of getYear, counted from 1900, and is passed back unchanged
            // to the JavaDate constructors below.
            int year = studyTime.getYear();
            int month = studyTime.getMonth();
            int date = studyTime.getDate();
            int day = studyTime.getDay();
            int mark = day;
            // In month mode mark is increased by 7 for each whole week in the date. Example: the
            // 17th on a Wednesday (day 3) runs the loop twice, leaving mark 17, so date minus mark
            // is 0.
            if (iViewMode == 5) {
                int pureDate = date;
                while (pureDate >= 7) {
                    pureDate -= 7;
                    mark += 7;
                }
            }

            // In week mode date minus mark is the Sunday that starts the viewed week. Example:
            // Wednesday the 17th gives day 14. sundayTime is the baseline that week and month
            // placements measure days from.
            sunday = new JavaDate(year, month, date-mark);
            long sundayTime = sunday.getTime();

            // saturdayEnd is built seven days after that Sunday and sundayStart seven days before
            // it; they become the next and back links of week mode.
            saturdayEnd = new JavaDate(year, month, date-mark+7);
            saturdayEnd.getTime();

            sundayStart = new JavaDate(year, month, date-mark-7);
            sundayStart.getTime();

            // The weekday of the 1st decides where the month grid starts.
            JavaDate myStart = new JavaDate(year, month, 1);
            int myStartDay = myStart.getDay();

            // The grid starts myStartDay days before the 1st. Example: when the 1st is a Thursday
            // (day 4) the constructor gets day 1 - 4 = -3, and the first row begins on the
            // preceding Sunday.
            JavaDate firstCalendarDate = new JavaDate(year, month, 1-myStartDay);
            long firstCalendarDateTime = firstCalendarDate.getTime();

            bool leapYear = false;
            // determine if the year is a normal year or a leap year
            int yearTemp = year;
            // The same count-down-by-four test as in jumpstartClassDates, applied to the year
            // counted from 1900; a multiple of 4 lands on 0.
            for (; yearTemp>0; yearTemp -= 4) {
            }
            if (yearTemp == 0) {
                leapYear = true;
            }

            int testDay = myStart.getDay();
            int testMonth = myStart.getMonth();
            int testDate = myStart.getDate();
            int testYear = myStart.getYear();
            int numberOfDaysInCalendar = 0;
            // Only a non-leap February that starts on a Sunday fits in four rows; every other
            // month starts from five rows of seven.
            if (!leapYear
                && testDay == 0 //sunday
                && testMonth == 1 //february
                && testDate == 1) {  //first of the month
                    numberOfDaysInCalendar = 28;
            } else {
                numberOfDaysInCalendar = 35;
            }
            // Length of the viewed month, used to decide whether a sixth row is needed.
            int numberOfDaysCurrentMonth = 0;
            if (testMonth == 0) { //january
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 1) { //february
                if (leapYear) {
                    numberOfDaysCurrentMonth = 29;
                } else {
                    numberOfDaysCurrentMonth = 28;
                }
            } else if (testMonth == 2) { //march
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 3) { //april
                numberOfDaysCurrentMonth = 30;
            } else if (testMonth == 4) { //may
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 5) { //june
                numberOfDaysCurrentMonth = 30;
            } else if (testMonth == 6) { //july
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 7) { //august
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 8) { //september
                numberOfDaysCurrentMonth = 30;
            } else if (testMonth == 9) { //october
                numberOfDaysCurrentMonth = 31;
            } else if (testMonth == 10) { //november
                numberOfDaysCurrentMonth = 30;
            } else if (testMonth == 11) { //december
                numberOfDaysCurrentMonth = 31;
            }
            // A sixth row is added when the days before the 1st plus the month's length overflow
            // the grid. Example: a 31-day month starting on Saturday needs 6 + 31 = 37 > 35 cells,
            // so the grid grows to 42.
            if (myStartDay + numberOfDaysCurrentMonth > numberOfDaysInCalendar) {
                numberOfDaysInCalendar = numberOfDaysInCalendar + 7;
            }

            // Cells before this time or at or after endOfCalendarDateTime belong to the
            // neighbouring months and get the justDate color.
            long calendarStarts = myStart.getTime();

            // The first of the next month, wrapping December to January of the next year, bounds
            // this month's cells and is the target of the next link in month mode.
            int tempMonth = month+1;
            int tempYear = year;
            if (month == 11) {
                tempMonth = 0;
                tempYear++;
            }
            JavaDate endOfCalendarDate = new JavaDate(tempYear, tempMonth, 1);
            long endOfCalendarDateTime = endOfCalendarDate.getTime();

            // The first of the previous month, wrapping January to December of the previous year,
            // is the target of the back link in month mode.
            int tempBackMonth = month-1;
            int tempBackYear = year;
            if (tempBackMonth < 0) {
                tempBackMonth = 11;
                tempBackYear--;
            }
            JavaDate beginningOfCalendarDate = new JavaDate(tempBackYear, tempBackMonth, 1);
            long beginningOfCalendarDateTime = beginningOfCalendarDate.getTime();

            // calendarEnds is the day after the last grid cell; events past it are not placed in
            // month mode.
            JavaDate requestedDate = new JavaDate(year, month, 1-myStartDay+numberOfDaysInCalendar);
            long calendarEnds = requestedDate.getTime();

            // These counters carry the grid state across events: the number of cells opened, the
            // day of the open cell, and flags that stop placement once the last cell has been
            // closed.
            int monthCellCounter = 0;
            int weekCellCounter = 0;
            int openWeekCellDay = 0;
            int prevailingEvent = 0;
            long openMonthCellTime = 0;
            int boundsSpan = 0;
            bool beginDisplayingFollowingWeek = false;
            bool beginDisplayingFollowingMonth = false;
            bool completedSpan = false;
            int dayDifference = 0;
            long actualEventTime = -1;
            string cellColor = "";
            // Cells outside the viewed month use the fixed color string in justDate instead of
            // col1BG.
            string justDate = "dddddd";
            // currentDateTime is the view date rebuilt from year, month and date only; mode 6
            // compares each event's warning window with it.
            JavaDate currentDate = new JavaDate(year, month, date);
            long currentDateTime = currentDate.getTime();
            JavaDate tomorrowDate = new JavaDate(year, month, date+1);
            tomorrowDate.getTime();
            int currentEventsPlaced = 0;
            int entryCounter = 0;
            int firstEventDisplayed = 0;
            int lastEventDisplayed = 0;
            int integerHolder = 0;
            string nextLine = "";
            string sLink = null;

            // Week mode opens the grid with a row of weekday names, then a row with the date of
            // each day from that Sunday on, then a row whose cells the event loop fills.
            if (iViewMode == 4) {
                this.BeginHtmlSizedTable(true, 1, 0, 2, 7, "600", col2BG, "", responseBodyArrayList);
                this.BeginHtmlTableRow(responseBodyArrayList);
                register = 1;
                for (; register<8; register++) {
                    this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                    if (register == 1) {
                        s = "Sunday";
                    } else if (register == 2) {
                        s = "Monday";
                    } else if (register == 3) {
                        s = "Tuesday";
                    } else if (register == 4) {
                        s = "Wednesday";
                    } else if (register == 5) {
                        s = "Thursday";
                    } else if (register == 6) {
                        s = "Friday";
                    } else if (register == 7) {
                        s = "Saturday";
                    }
                    this.AppendHtmlReversedLabel(s, true, -1, userHash, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                }
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                register = 0;
                for (; register<7; register++) {
                    this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col1BG);
                    JavaDate dateTimeHolder = new JavaDate(year, month, (date-mark+register));
                    timeStampVariable = dateTimeHolder.getTime();
	                // Four characters are cut from the front of the formatted date before it is
	                // shown in the header cell; the month grid header does the same.
	                sDateText = this.SerfDateString(true, userHash, timeStampVariable, true, false, false, false, false).Substring(4);
                    this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sDateText, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                }
                BeginHtmlTableRow(responseBodyArrayList);
            }
            // Month mode writes only the weekday row here; each week's date row is written as the
            // loop reaches that week.
            if (iViewMode == 5) {
                this.BeginHtmlSizedTable(true, 1, 0, 2, 7, "600", col2BG, "", responseBodyArrayList);
                this.BeginHtmlTableRow(responseBodyArrayList);
                register = 1;
                for (; register<8; register++) {
                    this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                    if (register == 1) {
                        s = "Sunday";
                    } else if (register == 2) {
                        s = "Monday";
                    } else if (register == 3) {
                        s = "Tuesday";
                    } else if (register == 4) {
                        s = "Wednesday";
                    } else if (register == 5) {
                        s = "Thursday";
                    } else if (register == 6) {
                        s = "Friday";
                    } else if (register == 7) {
                        s = "Saturday";
                    }
                    this.AppendHtmlReversedLabel(s, true, -1, userHash, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                }
                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            // Six parallel lists hold the rows so the reader can be closed before any HTML is
            // built; index i in each list is the same date.
            ArrayList personalDateIDArrayList = new ArrayList();
            ArrayList personalDateDateTimeArrayList = new ArrayList();
            ArrayList personalDateCategoryArrayList = new ArrayList();
            ArrayList personalDateForewarnArrayList = new ArrayList();
            ArrayList personalDateTitleArrayList = new ArrayList();
            ArrayList personalDateMessageArrayList = new ArrayList();

            bool userHasNoDates = true;
            // DateTime is a string, so ordering by its length first and then its value gives
            // numeric order for digit strings of different lengths. Example: "999" comes before
            // "1000", which a plain string sort would reverse. The placement logic depends on this
            // ascending order.
            string sqlQueryString = "select * from UserCalendars where UserID = "+iMyUserID+" order by datalength(DateTime), DateTime";
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
            if (dataReader != null) {
                // Any row read clears userHasNoDates, which later controls the empty-calendar
                // message.
                while(dataReader.Read()) {
                    userHasNoDates = false;
                    dateIDSQLReadback = (int)dataReader["DateID"];
                    personalDateIDArrayList.Add(dateIDSQLReadback);

                    dateTimeSQLReadback = (string)dataReader["DateTime"];
                    personalDateDateTimeArrayList.Add(dateTimeSQLReadback);

                    dateCategorySQLReadback = (int)dataReader["Category"];
                    personalDateCategoryArrayList.Add(dateCategorySQLReadback);

                    dateForewarnSQLReadback = (int)dataReader["Forewarn"];
                    personalDateForewarnArrayList.Add(dateForewarnSQLReadback);

                    s = (string)dataReader["Title"];
                    if (s != null) {
                        s = s.Trim();
                    } else {
                        s = "";
                    }
                    dateTitleSQLReadback = ConvertHtmlHexCodesToChars(s, false);

                    s = (string)dataReader["Message"];
                    if (s != null) {
                        s = s.Trim();
                    } else {
                        s = "";
                    }
                    dateMessageSQLReadback = ConvertHtmlHexCodesToChars(s, false);

                    personalDateTitleArrayList.Add(dateTitleSQLReadback);
                    personalDateMessageArrayList.Add(dateMessageSQLReadback);
                }
                dataReader.Close();
            }

            bool firstEventCell = true;
            string currentImage = "";
            string imageAltText = "";
            string itemCategory = "";
            long lEventTime;
            bool okToDisplay;
            // currentEventsPlaced counts list positions from 1, and firstEventDisplayed and
            // lastEventDisplayed record positions in the same numbering for the paging links.
            for (int i=0;i<personalDateIDArrayList.Count;i++) {
                currentEventsPlaced++;
                dateIDSQLReadback = (int)personalDateIDArrayList[i];
                dateTimeSQLReadback = (string)personalDateDateTimeArrayList[i];
                dateCategorySQLReadback = (int)personalDateCategoryArrayList[i];
                dateForewarnSQLReadback = (int)personalDateForewarnArrayList[i];
                dateTitleSQLReadback = (string)personalDateTitleArrayList[i];
                dateMessageSQLReadback = (string)personalDateMessageArrayList[i];

                // Icon, alt text and category label are looked up from the personal category
                // numbers 1 to 6; any other category gets empty strings.
                currentImage = getIconForDateType(dateCategorySQLReadback, userHash);
                imageAltText = getIconAltTextForDateType(dateCategorySQLReadback, userHash);
                itemCategory = getCategoryForDateType(dateCategorySQLReadback, userHash);

                // Every event time is collected in allDates in list order, whether shown or not,
                // so the paging links can jump to any position.
                lEventTime = Convert.ToInt64(dateTimeSQLReadback);
                allDates.Add(lEventTime);
                if (firstEventOfExtendedFuture == 0) {
                    firstEventOfExtendedFuture = lEventTime;
                }
                okToDisplay = false;
                // Modes 1 to 3 and 6 list each shown date as its own block; modes 4 and 5 place
                // dates into grid cells instead.
                if (iViewMode < 4 || iViewMode == 6) {
                    // In mode 6 the warning window starts forewarn days before the event's date.
                    // Example: an event on the 10th at 15:00 with forewarn 3 shows from the 7th
                    // through the event time; with forewarn 0 it shows on its own day only. The
                    // heading appears once, before the first date shown.
                    if (iViewMode == 6) {
                        JavaDate eventDate = new JavaDate(lEventTime);
                        int eventYear = eventDate.getYear();
                        int eventMonth = eventDate.getMonth();
                        int eventDay = eventDate.getDate();
                        JavaDate prepDate = new JavaDate(eventYear, eventMonth, eventDay-dateForewarnSQLReadback);
                        long prepTime = prepDate.getTime();
                        long backwardDeadline = lEventTime - prepTime;
                        if (currentDateTime >= lEventTime-backwardDeadline
                            && currentDateTime <= lEventTime) {
                                okToDisplay = true;
                            if (entryCounter == 0) {
                                AppendHtmlHeading("Personal Calendar Items and Reminders of the Day", true, false, 2, userHash, responseBodyArrayList);
                            }
                        }
                    } else if (studyTime.getTime() > lEventTime) {
                        // Dates before the view time are never listed in modes 1 to 3.
                        okToDisplay = false;
                    } else if (lEventTime - studyTime.getTime() > deadlineDisplayCriterion
                        && entryCounter > 5) {
                        // Once more than five dates are listed, later ones more than a day past
                        // the view time are held back, so the first six upcoming dates show
                        // however far off they are, then only those within a day. Example: with
                        // six shown, one due in three hours still shows but one due in two days
                        // does not.
                        okToDisplay = false;
                    } else {
                        okToDisplay = true;
                    }

                    // The first and last shown positions are kept for the back and next links
                    // below.
                    if (okToDisplay) {
                        if (firstEventDisplayed == 0) {
                            firstEventDisplayed = currentEventsPlaced;
                        }
                        lastEventDisplayed = currentEventsPlaced;
                        entryCounter++;

                        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                        this.BeginHtmlSizedTable(true, 1, 0, 0, 0, "600", "", "", responseBodyArrayList);
                            this.BeginHtmlTableRow(responseBodyArrayList);
                            this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                            if (anchorTime == 0) {
                                anchorTime = lEventTime;
                            }
                            sDateText = this.SerfDateString(true, userHash, lEventTime, false, true, true, false, false);
                            this.BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, "600", "", "", responseBodyArrayList);
                                this.BeginHtmlTableRow(responseBodyArrayList);
                                this.BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                                this.AppendHtmlHeading(dateTitleSQLReadback, false, true, 1, userHash, responseBodyArrayList);
                                ConcludeHtmlTableCell(responseBodyArrayList);
                                this.BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                                // An icon path not starting with "http" is taken as relative to
                                // the web directory and prefixed with its URL; an empty or null
                                // icon replaces the whole image markup with a non-breaking space.
                                s = "<img src=\"";
                                if (currentImage != null && !currentImage.StartsWith("http")) {
                                   s = s+serfWebDirectoryURL;
                                }
                                s = s+currentImage+"\"";
                                if (imageAltText.Length > 0) {
                                    s = s+" alt=\""+ConvertHtmlHexCodesToChars(imageAltText, false)+"\"";
                                }
                                s = s+">&nbsp;";
                                if (currentImage == null || currentImage.CompareTo("")==0) {
                                    s = "&nbsp";
                                }

                                // Mode 1 adds a link to DeletePersonalDate and mode 2 one to
                                // EditPersonalDate, each followed by this date's ID; mode 3 adds
                                // neither.
                                if (iViewMode == 1) {
                                    sLink = Context.sMyIPAddress+"/Default.aspx?DeletePersonalDate"+dateIDSQLReadback;
                                    s = s+"<a href=\""+sLink+"\">Delete</a>&nbsp;";
                                } else if (iViewMode == 2) {
                                    sLink = Context.sMyIPAddress+"/Default.aspx?EditPersonalDate"+dateIDSQLReadback;
                                    s = s+"<a href=\""+sLink+"\">Edit</a>&nbsp;";
                                }
                                s = s+itemCategory+": "+sDateText;
                                this.AppendHtmlHeading(s, false, false, 0, userHash, responseBodyArrayList);

                                ConcludeHtmlTableCell(responseBodyArrayList);
                                this.ConcludeHtmlTableRow(responseBodyArrayList);
                            this.ConcludeHtmlTable(responseBodyArrayList, true);
                            // A body table is added only when the message is not empty; its left
                            // cell repeats the category label.
                            if (dateMessageSQLReadback.CompareTo("") != 0) {
                                this.BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, "600", "", "", responseBodyArrayList);
                                    BeginHtmlTableRow(responseBodyArrayList);
                                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", col1BG);
                                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, itemCategory, false, responseBodyArrayList);
                                    ConcludeHtmlTableCell(responseBodyArrayList);
                                    BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, col2BG);
                                    // A message holding a "~~file~~" reference is shown from the
                                    // long-string table under the name after the prefix; other
                                    // messages have the special codes replaced.
                                    if (dateMessageSQLReadback.StartsWith("~~file~~")) {
                                        AppendHtmlLongString(dateMessageSQLReadback.Substring(8), true, Context.COL2TEXTCOLOR, userHash, responseBodyArrayList);
                                    } else if (dateMessageSQLReadback.CompareTo("") != 0) {
                                        AppendHtmlText("", Context.COL2TEXTCOLOR, userHash, ReplaceSerfSpecialCodesInText(dateMessageSQLReadback, userHash, responseBodyArrayList), false, responseBodyArrayList);
                                    }
                                    ConcludeHtmlTableCell(responseBodyArrayList);
                                ConcludeHtmlTableRow(responseBodyArrayList);
                                ConcludeHtmlTable(responseBodyArrayList, true);
                            }
                            ConcludeHtmlTableCell(responseBodyArrayList);
                            ConcludeHtmlTableRow(responseBodyArrayList);
                        ConcludeHtmlTable(responseBodyArrayList, true);
                    }
                } else if (iViewMode == 4) {
                    //compare event time to start of week
                    actualEventTime = Convert.ToInt64(dateTimeSQLReadback);
                    // Week mode skips events before the week's Sunday and stops placing events
                    // once all seven cells have been closed.
                    if (actualEventTime >= sundayTime && !beginDisplayingFollowingWeek) {
                        // When a cell is open and the event falls on a later day, that cell is
                        // closed, with a non-breaking space if it held nothing, and the next cell
                        // is opened unless seven have been used.
                        if (openWeekCellDay != 0) {
                            prevailingEvent = DaysSinceBaseline(sundayTime, actualEventTime);
                            dayDifference = prevailingEvent - openWeekCellDay;
                            if (dayDifference > 0) {
                                if (firstEventCell) {
                                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                }
                                firstEventCell = false;
                                ConcludeHtmlTableCell(responseBodyArrayList);
                                if (weekCellCounter == 7) {
                                    beginDisplayingFollowingWeek = true;
                                    openWeekCellDay = 0;
                                } else {
                                    BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", col2BG);
                                    firstEventCell = true;
                                    weekCellCounter++;
                                    openWeekCellDay++;
                                }
                            }
                        }
                        // When the event lies beyond the cells opened so far, new cells are opened
                        // one at a time; each cell whose day is before the event is closed empty,
                        // and the first cell on or after the event's day stays open for it.
                        if (!beginDisplayingFollowingWeek) {
                            prevailingEvent = DaysSinceBaseline(sundayTime, actualEventTime);
                            dayDifference = prevailingEvent - openWeekCellDay;
                            if (dayDifference > weekCellCounter) {
                                boundsSpan = dayDifference - weekCellCounter;
                                // boundsSpan is used only to detect a zero span, which means no
                                // cells need opening.
                                if (boundsSpan-weekCellCounter > 7) {
                                    boundsSpan = 7 - weekCellCounter;
                                }
                                completedSpan = false;
                                if (boundsSpan == 0) {
                                    completedSpan = true;
                                } else if (openWeekCellDay != 0) {
                                    if (firstEventCell) {
                                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                    }
                                    firstEventCell = false;
                                    ConcludeHtmlTableCell(responseBodyArrayList);
                                    openWeekCellDay = 0;
                                }
                                while (!completedSpan) {
                                    weekCellCounter++;
                                    BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", col2BG);
                                    firstEventCell = true;
                                    // The cell being opened stands for the day weekCellCounter - 1
                                    // after Sunday, so the first cell is Sunday and the seventh
                                    // Saturday.
                                    JavaDate cellDate = new JavaDate(year, month, date-mark+weekCellCounter-1);
                                    int cellDay = DaysSinceBaseline(sundayTime, cellDate.getTime());
                                    if (prevailingEvent > cellDay) {
                                        if (firstEventCell) {
                                            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                        }
                                        ConcludeHtmlTableCell(responseBodyArrayList);
                                        firstEventCell = false;
                                        openWeekCellDay = 0;
                                        if (weekCellCounter == 7) {
                                            beginDisplayingFollowingWeek = true;
                                        }
                                    } else {
                                        openWeekCellDay = cellDay;
                                        completedSpan = true;
                                    }
                                    if (anchorTime == 0) {
                                        anchorTime = timeStampVariable;
                                    }
                                    // Reaching the seventh cell ends the span whether or not the
                                    // event's day was reached.
                                    if (weekCellCounter == 7) {
                                        completedSpan = true;
                                    }
                                }
                            }
                        }

                        // The event is written only when the open cell is its day. If no cell has
                        // been opened yet the first one is opened here, which covers an event on
                        // the Sunday itself.
                        if (!beginDisplayingFollowingWeek && openWeekCellDay == prevailingEvent) {
                            if (weekCellCounter == 0) {
                                BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", col2BG);
                                weekCellCounter++;
                                firstEventCell = true;
                            }
                            entryCounter++;
                            nextLine = "<img src=\"";
                            if (currentImage != null && !currentImage.StartsWith("http")) {
                               nextLine = nextLine+serfWebDirectoryURL;
                            }
                            nextLine = nextLine+currentImage+"\"";
                            if (imageAltText.Length > 0) {
                                nextLine = nextLine+" alt=\""+ConvertHtmlHexCodesToChars(imageAltText, false)+"\"";
                            }
                            nextLine = nextLine+">&nbsp;";
                            if (currentImage == null || currentImage.CompareTo("")==0) {
                                nextLine = "&nbsp";
                            }

                            // Titles of dates with a message link to the daily list at that date's
                            // time, where the message is shown; dates without one show the plain
                            // title.
                            if (dateMessageSQLReadback.CompareTo("") != 0) {
                                sLink = Context.sMyIPAddress+"/Default.aspx?DailyCalendar"+actualEventTime;
                                nextLine = nextLine+"<a href=\""+sLink+"\">"+dateTitleSQLReadback+"</a>";
                            } else {
                                nextLine = nextLine+dateTitleSQLReadback;
                            }
                            nextLine = nextLine+"<br>";
                            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, nextLine, false, responseBodyArrayList);
                            firstEventCell = false;
                        }
                    }
                } else if (iViewMode == 5) {
                    // Month mode places only events from the first grid cell through calendarEnds,
                    // and stops once the last grid cell has been closed.
                    actualEventTime = Convert.ToInt64(dateTimeSQLReadback);
                    if (actualEventTime >= firstCalendarDateTime
                        && actualEventTime <= calendarEnds
                        && !beginDisplayingFollowingMonth) {
                            // When a cell is open and the event is more than a day past it, that
                            // cell is closed and, unless the grid is full, another is opened,
                            // writing a new date row first when the cell count is a multiple of 7.
                            if (openMonthCellTime != 0) {
                                prevailingEvent = DaysSinceBaseline(openMonthCellTime, actualEventTime);
                                if (prevailingEvent > 1) {
                                    if (firstEventCell) {
                                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                    }
                                    firstEventCell = false;
                                    ConcludeHtmlTableCell(responseBodyArrayList);
                                    openMonthCellTime = 0;
                                    if (monthCellCounter == numberOfDaysInCalendar) {
                                        openMonthCellTime = 0;
                                        beginDisplayingFollowingMonth = true;
                                    } else {
                                        //deal with new row for seven day spans
                                        integerHolder = monthCellCounter;
                                        // The empty loop subtracts 7 until the count is no longer
                                        // positive, reaching exactly 0 only for multiples of 7.
                                        // Example: 14 goes 7 then 0, so a new row starts; 10 goes
                                        // 3 then -4, so it does not.
                                        for (; integerHolder>0; integerHolder-=7) {
                                        }
                                        if (integerHolder == 0) {
                                            BeginHtmlTableRow(responseBodyArrayList);
                                            register=0;
                                            for (;register<7;register++) {
                                                JavaDate dateTimeHolder = new JavaDate(testYear, testMonth, testDate+register+monthCellCounter);
                                                timeStampVariable = dateTimeHolder.getTime();
                                                sDateText = this.SerfDateString(true, userHash, timeStampVariable, true, false, false, false, false).Substring(4);
                                                if (timeStampVariable < calendarStarts
                                                    || timeStampVariable >= endOfCalendarDateTime) {
                                                        cellColor = justDate;
                                                } else {
                                                    cellColor = col1BG;
                                                }
                                                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", cellColor);
                                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sDateText, false, responseBodyArrayList);
                                                ConcludeHtmlTableCell(responseBodyArrayList);
                                            }
                                            BeginHtmlTableRow(responseBodyArrayList);
                                        }
                                        //end of the new row stuff

                                        BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", col2BG);
                                        firstEventCell = true;
                                        monthCellCounter++;
                                        JavaDate dateService = new JavaDate(testYear, testMonth, testDate);
                                        openMonthCellTime = dateService.getTime();
                                    }
                                }
                            }
                            // New cells are opened until the event's day is reached, each starting
                            // a new row with its date header when the cell count is a multiple of
                            // 7.
                            if (!beginDisplayingFollowingMonth) {
                                dayDifference = DaysSinceBaseline(sundayTime, actualEventTime);
                                // An event on the baseline day with no cell opened yet is counted
                                // as 1 so that at least the first cell gets opened.
                                if (dayDifference == 0 && monthCellCounter == 0) {
                                    dayDifference = 1;
                                }
                                if (dayDifference > monthCellCounter) {
                                    boundsSpan = dayDifference - monthCellCounter;
                                    if (boundsSpan-weekCellCounter > numberOfDaysInCalendar) {
                                        boundsSpan = numberOfDaysInCalendar - monthCellCounter;
                                    }
                                    completedSpan = false;
                                    if (boundsSpan == 0) {
                                        completedSpan = true;
                                    }
                                    // Each pass closes any open cell, opens the next, and either
                                    // closes it empty when the event is later or leaves it open
                                    // when the event falls on it; the span also ends when the grid
                                    // is full.
                                    while (!completedSpan) {
                                        //determine if any line-breaks are needed
                                        integerHolder = monthCellCounter;
                                        for (; integerHolder>0; integerHolder-=7) {
                                        }
                                        if (integerHolder == 0) {
                                            if (openMonthCellTime > 0) {
                                                openMonthCellTime = 0;
                                                if (firstEventCell) {
                                                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                                }
                                                firstEventCell = false;
                                                ConcludeHtmlTableCell(responseBodyArrayList);
                                            }
                                            BeginHtmlTableRow(responseBodyArrayList);
                                            register=0;
                                            for (; register<7; register++) {
                                                JavaDate dateService = new JavaDate(testYear, testMonth, 1-myStartDay+register+monthCellCounter);
                                                timeStampVariable = dateService.getTime();
                                                sDateText = this.SerfDateString(true, userHash, timeStampVariable, true, false, false, false, false).Substring(4);
                                                if (timeStampVariable < calendarStarts
                                                    || timeStampVariable >= endOfCalendarDateTime) {
                                                        cellColor = justDate;
                                                } else {
                                                    cellColor = col1BG;
                                                }
                                                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", cellColor);
                                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sDateText, false, responseBodyArrayList);
                                                ConcludeHtmlTableCell(responseBodyArrayList);
                                            }
                                            BeginHtmlTableRow(responseBodyArrayList);
                                        }
                                        if (openMonthCellTime > 0) {
                                            openMonthCellTime = 0;
                                            if (firstEventCell) {
                                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                            }
                                            firstEventCell = false;
                                            ConcludeHtmlTableCell(responseBodyArrayList);
                                        }

                                        BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", col2BG);
                                        firstEventCell = true;
                                        monthCellCounter++;
                                        // Cell n stands for grid day n - 1, counted from the day
                                        // before the 1st given by myStartDay.
                                        JavaDate cellDate = new JavaDate(testYear, testMonth, 1-myStartDay+monthCellCounter-1);
                                        timeStampVariable = cellDate.getTime();
                                        int daysPastCell = DaysSinceBaseline(timeStampVariable, actualEventTime);
                                        if (daysPastCell > 0) {
                                            if (firstEventCell) {
                                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                                            }
                                            firstEventCell = false;
                                            ConcludeHtmlTableCell(responseBodyArrayList);
                                            openMonthCellTime = 0;
                                            if (monthCellCounter == numberOfDaysInCalendar) {
                                                beginDisplayingFollowingMonth = true;
                                            }
                                        } else {
                                            JavaDate backwardDateBoundary = new JavaDate(testYear, testMonth, 1-myStartDay+monthCellCounter-1);
                                            openMonthCellTime = backwardDateBoundary.getTime();
                                            completedSpan = true;
                                        }
                                        if (anchorTime == 0) {
                                            anchorTime = timeStampVariable;
                                        }
                                        if (monthCellCounter == numberOfDaysInCalendar) {
                                            completedSpan = true;
                                        }
                                    } //end of variance between display of dates and calendar boundaries
                                }
                            }

                            // The event belongs to the open cell when its day from the grid start
                            // plus 1 equals the cell count. Example: an event on grid day 9 is
                            // written into the 10th cell. The -3 start value can never match,
                            // since the count is never negative.
                            integerHolder = -3;
                            if (actualEventTime != -1) {
                                integerHolder = DaysSinceBaseline(firstCalendarDateTime, actualEventTime);
                            }
                            if (integerHolder+1 == monthCellCounter) {
                                entryCounter++;
                                nextLine = "<img src=\"";
                                if (currentImage != null && !currentImage.StartsWith("http")) {
                                   nextLine = nextLine+serfWebDirectoryURL;
                                }
                                nextLine = nextLine+currentImage+"\"";
                                if (imageAltText.Length > 0) {
                                    nextLine = nextLine+" alt=\""+ConvertHtmlHexCodesToChars(imageAltText, false)+"\"";
                                }
                                nextLine = nextLine+">&nbsp;";
                                if (currentImage == null || currentImage.CompareTo("")==0) {
                                    nextLine = "&nbsp";
                                }

                                if (dateMessageSQLReadback.CompareTo("") != 0) {
                                    sLink = Context.sMyIPAddress+"/Default.aspx?DailyCalendar"+actualEventTime;
                                    nextLine = nextLine+"<a href=\""+sLink+"\">"+dateTitleSQLReadback+"</a>";
                                } else {
                                    nextLine = nextLine+dateTitleSQLReadback;
                                }
                                nextLine = nextLine+"<br>";
                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, nextLine, false, responseBodyArrayList);
                                firstEventCell = false;
                            }
                        }
                }
            }

            // After the last event the open cell is closed and any remaining day cells are filled
            // with non-breaking spaces, so the event row always has seven cells.
            if (iViewMode == 4) {
                if (openWeekCellDay != 0) {
                    if (firstEventCell) {
                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                    }
                    firstEventCell = false;
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    openWeekCellDay = 0;
                }
                if (weekCellCounter < 7) {
                    for (int k=weekCellCounter;k<7;k++) {
                        weekCellCounter++;
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col2BG);
                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                    }
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            // After the last event the open cell is closed and the grid is filled with cells up to
            // its full size, with a date row written before each new week; the last event read is
            // written into a filled cell when its day matches.
            if (iViewMode == 5) {
                if (openMonthCellTime != 0) {
                    if (firstEventCell) {
                        AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                    }
                    firstEventCell = false;
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    openMonthCellTime = 0;
                }
                if (monthCellCounter < numberOfDaysInCalendar) {
                    for (int k=monthCellCounter;k<numberOfDaysInCalendar;k++) {
                        integerHolder = monthCellCounter;
                        for (; integerHolder>0; integerHolder-=7) {
                        }
                        if (integerHolder == 0) {
                            BeginHtmlTableRow(responseBodyArrayList);
                            register=0;
                            for (;register<7;register++) {
                                JavaDate dateService = new JavaDate(testYear, testMonth, 1-myStartDay+register+monthCellCounter);
                                timeStampVariable = dateService.getTime();
                                sDateText = this.SerfDateString(true, userHash, timeStampVariable, true, false, false, false, false).Substring(4);
                                if (timeStampVariable < calendarStarts
                                    || timeStampVariable >= endOfCalendarDateTime) {
                                        cellColor = justDate;
                                } else {
                                    cellColor = col1BG;
                                }
                                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", cellColor);
                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, sDateText, false, responseBodyArrayList);
                                ConcludeHtmlTableCell(responseBodyArrayList);
                            }
                            BeginHtmlTableRow(responseBodyArrayList);
                        }
                        monthCellCounter++;
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", col2BG);
                        integerHolder = -3;
                        if (actualEventTime != -1) {
                            integerHolder = DaysSinceBaseline(firstCalendarDateTime, actualEventTime);
                        }
                        if (integerHolder+1 == monthCellCounter) {
                            entryCounter++;
                            nextLine = "<img src=\"";
                            if (currentImage != null && !currentImage.StartsWith("http")) {
                               nextLine = nextLine+serfWebDirectoryURL;
                            }
                            nextLine = nextLine+currentImage+"\">";
                            if (currentImage == null || currentImage.CompareTo("")==0) {
                                nextLine = "&nbsp";
                            }

                            if (dateMessageSQLReadback.CompareTo("") != 0) {
                                sLink = Context.sMyIPAddress+"/Default.aspx?DailyCalendar"+actualEventTime;
                                nextLine = nextLine+"<a href=\""+sLink+"\">"+dateTitleSQLReadback+"</a>";
                            } else {
                                nextLine = nextLine+dateTitleSQLReadback;
                            }
                            nextLine = nextLine+"<br>";
                            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, nextLine, false, responseBodyArrayList);
                            firstEventCell = false;
                            if (currentEventsPlaced < personalDateIDArrayList.Count) {
                                currentEventsPlaced++;
                                dateIDSQLReadback = (int)personalDateIDArrayList[currentEventsPlaced];
                                dateTimeSQLReadback = (string)personalDateDateTimeArrayList[currentEventsPlaced];
                                dateCategorySQLReadback = (int)personalDateCategoryArrayList[currentEventsPlaced];
                                dateForewarnSQLReadback = (int)personalDateForewarnArrayList[currentEventsPlaced];
                                dateTitleSQLReadback = (string)personalDateTitleArrayList[currentEventsPlaced];
                                dateMessageSQLReadback = (string)personalDateMessageArrayList[currentEventsPlaced];
                                actualEventTime = Convert.ToInt64(dateTimeSQLReadback);
                                currentImage = getIconForDateType(dateCategorySQLReadback, userHash);
                                itemCategory = getCategoryForDateType(dateCategorySQLReadback, userHash);
                            } else {
                                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                            }
                        } else {
                            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
                        }
                        ConcludeHtmlTableCell(responseBodyArrayList);
                    }
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }

            // The empty-calendar message is skipped in mode 6, which writes nothing when no dates
            // are due.
            if (userHasNoDates && iViewMode != 6) {
			    AppendHtmlBreak(responseBodyArrayList);
                    this.AppendHtmlDivider(3, userHash, responseBodyArrayList);
			    AppendHtmlBreak(responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "There are no dates on your personal calendar.", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To add a date, scroll down to the Personal", true, responseBodyArrayList);
                    AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Calendar options and choose Add Event.", true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            // Mode 6 ends with a divider only when something was listed and adds no paging links;
            // with nothing listed it adds nothing at all.
            if (iViewMode == 6) {
                if (entryCounter > 0) {
                    AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                        this.AppendHtmlDivider(3, userHash, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                    return;
                }
            } else {
                // Back and next links go to the same command with an earlier or later anchor time;
                // an anchor of -1 and a null link mean no link.
                long nextAnchorTime = -1;
                long backAnchorTime = -1;
                string sNextLink = null;
                string sBackLink = null;
                if (iViewMode < 4) {
                    int counter = 0;
                    bool bNoneDisplayed = false;
                    // bNoneDisplayed marks the case where dates exist but all are past the view
                    // time, so only a back link is offered.
                    if (entryCounter == 0 && !userHasNoDates) {
                        bNoneDisplayed = true;
                    }
                    // lastEventDisplayed is a 1-based position, so as an index into allDates it
                    // picks the date right after the last one shown. Example: with positions 3 to
                    // 8 of 12 shown, the next page starts at the 9th date.
                    if (lastEventDisplayed < currentEventsPlaced && !bNoneDisplayed) {
                        counter = lastEventDisplayed;
                        nextAnchorTime = (long)allDates[counter];
                        sNextLink = "/Default.aspx?DailyCalendar"+nextAnchorTime+":"+iViewMode;
                    }
                    // The back link starts five positions before the first date shown, clamped to
                    // the first date. Example: a first shown position of 9 gives index 4, the 5th
                    // date; with none shown it points to the first date.
                    if (firstEventDisplayed > 1 || bNoneDisplayed) {
                        counter = firstEventDisplayed - 5;
                        if (counter < 0) {
                            counter = 0;
                        }
                        backAnchorTime = (long)allDates[counter];
                        sBackLink = "/Default.aspx?DailyCalendar"+backAnchorTime+":"+iViewMode;
                    }
                } else if (iViewMode == 4) {
                    // Week mode pages forward to the Sunday after this week and back to the Sunday
                    // before, the latter only when its time is positive.
                    nextAnchorTime = saturdayEnd.getTime();
                    sNextLink = "/Default.aspx?WeeklyCalendar"+nextAnchorTime;
                    long previousWeekTime = sundayStart.getTime();
                    if (previousWeekTime > 0) {
                        backAnchorTime = previousWeekTime;
                        sBackLink = "/Default.aspx?WeeklyCalendar"+backAnchorTime;
                    }
                } else if (iViewMode == 5) {
                    // Month mode pages to the first of the next month and, when its time is
                    // positive, back to the first of the previous month.
                    nextAnchorTime = endOfCalendarDateTime;
                    sNextLink = "/Default.aspx?MonthlyCalendar"+nextAnchorTime;
                    if (beginningOfCalendarDateTime > 0) {
                        backAnchorTime = beginningOfCalendarDateTime;
                        sBackLink = "/Default.aspx?MonthlyCalendar"+backAnchorTime;
                    }
                }

                // The link table is built only when at least one link exists.
                if (sNextLink != null || sBackLink != null) {
                    this.BeginHtmlSizedTable(true, 0, 0, 7, 0, "200", "", "", responseBodyArrayList);
                        this.BeginHtmlTableRow(responseBodyArrayList);
                        if (sBackLink != null) {
                            this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                            // Button images come from the BackButton and NextButton session values
                            // and are prefixed with the web directory URL unless they start with
                            // "http"; the alt text comes from the key named in AppendAltTextTag.
                            string sBackButton = (string)userHash["BackButton"];
                            s = "<a href=\""+Context.sMyIPAddress+sBackLink+"\">";
                            s = s+"<img src=\"";
                            if (sBackButton != null && !sBackButton.StartsWith("http")) {
                                s = s+serfWebDirectoryURL;
                            }
                            s = s+sBackButton+"\" border=0";
                            s = this.AppendAltTextTag(s, "BackButtonAltText", userHash);
                            s = s+"></a>";
                            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
                            ConcludeHtmlTableCell(responseBodyArrayList);
                        }
                        if (sNextLink != null) {
                            this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                            string sNextButton = (string)userHash["NextButton"];
                            s = "<a href=\""+Context.sMyIPAddress+sNextLink+"\">";
                            s = s+"<img src=\"";
                            if (sNextButton != null && !sNextButton.StartsWith("http")) {
                                s = s+serfWebDirectoryURL;
                            }
                            s = s+sNextButton+"\" border=0";
                            s = this.AppendAltTextTag(s, "NextButtonAltText", userHash);
                            s = s+"></a>";
                            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
                            ConcludeHtmlTableCell(responseBodyArrayList);
                        }
                        ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }

                AppendHtmlBreak(responseBodyArrayList);
            }
        }

        /// <summary>
        /// Maps a personal category number to the icon path stored in the session: 1 reminder, 2
        /// vacation, 3 announcement, 4 holiday, 5 school, 6 job. Any other number yields "", which
        /// the callers turn into a non-breaking space.
        /// </summary>
        public string getIconForDateType(int iDateType, Hashtable userHash) {
            string s = "";
            string holidayIcon = (string)userHash["HolidayIcon"];
            string reminderIcon = (string)userHash["ReminderIcon"];
            string vacationIcon = (string)userHash["VacationIcon"];
            string announcementIcon = (string)userHash["AnnouncementIcon"];
            string schoolIcon = (string)userHash["SchoolIcon"];
            string jobIcon = (string)userHash["JobIcon"];
            if (iDateType == 1) {
                s = reminderIcon;
            } else if (iDateType == 2) {
                s = vacationIcon;
            } else if (iDateType == 3) {
                s = announcementIcon;
            } else if (iDateType == 4) {
                s = holidayIcon;
            } else if (iDateType == 5) {
                s = schoolIcon;
            } else if (iDateType == 6) {
                s = jobIcon;
            }
            return s;
        }
        /// <summary>
        /// Returns the session's alt text for the category's icon, or "" when the category is
        /// outside 1 to 6 or its alt-text key is missing. ContainsKey is checked first, so a
        /// missing key gives "" instead of a null cast.
        /// </summary>
        public string getIconAltTextForDateType(int iDateType, Hashtable userHash) {
            string s = "";
            if (iDateType == 1 && userHash.ContainsKey("ReminderIconAltText")) {
                s = (string)userHash["ReminderIconAltText"];
            } else if (iDateType == 2 && userHash.ContainsKey("VacationIconAltText")) {
                s = (string)userHash["VacationIconAltText"];
            } else if (iDateType == 3 && userHash.ContainsKey("AnnouncementIconAltText")) {
                s = (string)userHash["AnnouncementIconAltText"];
            } else if (iDateType == 4 && userHash.ContainsKey("HolidayIconAltText")) {
                s = (string)userHash["HolidayIconAltText"];
            } else if (iDateType == 5 && userHash.ContainsKey("SchoolIconAltText")) {
                s = (string)userHash["SchoolIconAltText"];
            } else if (iDateType == 6 && userHash.ContainsKey("JobIconAltText")) {
                s = (string)userHash["JobIconAltText"];
            }
            return s;
        }
        /// <summary>
        /// Gives the label for a personal category with the same numbering as getIconForDateType;
        /// unknown numbers give "".
        /// </summary>
        public string getCategoryForDateType(int iDateType, Hashtable userHash) {
            string s = "";
            if (iDateType == 1) {
                s = "Reminder";
            } else if (iDateType == 2) {
                s = "Vacation";
            } else if (iDateType == 3) {
                s = "Announcement";
            } else if (iDateType == 4) {
                s = "Holiday";
            } else if (iDateType == 5) {
                s = "School";
            } else if (iDateType == 6) {
                s = "Job";
            }
            return s;
        }

        /// <summary>
        /// Lists the personal dates whose forewarn window covers today. Today is rebuilt from year,
        /// month and date so the comparison time is the start of the day, then view mode 6 is used.
        /// </summary>
        public void displayTriggeredPersonalCalendarDates(Hashtable userHash, ArrayList responseBodyArrayList) {
            JavaDate dateService = new JavaDate();
            int currentYear = dateService.getYear();
            int currentMonth = dateService.getMonth();
            int currentDate = dateService.getDate();

            JavaDate dateService2 = new JavaDate(currentYear, currentMonth, currentDate);
            long currentDateTime = dateService2.getTime();

            displayPersonalCalendar(6, currentDateTime, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Builds the first reconfigure step: a menu of all calendars by Title that posts
        /// CalendarID to reconfigureSpecificCalendar.
        /// </summary>
        public void displayReconfigureCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            AppendHtmlHeading("Reconfigure an Existing Calendar", true, false, 2, userHash, responseBodyArrayList);
			string colCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (colCellPadding != null && colCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(colCellPadding);
			}
			// The table background here comes from FillColor1, not Col1BG.
			string col1BG = (string)userHash["FillColor1"];
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?reconfigureSpecificCalendar", responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the calendar you want", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);
            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", col1BG, "", responseBodyArrayList);
			    BeginHtmlTableRow(responseBodyArrayList);
			    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Calendar", false, responseBodyArrayList);
                this.AppendHtmlDropdownMenuFedFromTable("CalendarID", 1, "CalendarIndex", "", 
                    "", "CalendarID", "", "", "Title", "", "", "", 
                    "", "", "", "", "", 60, userHash, responseBodyArrayList);
			    ConcludeHtmlTableCell(responseBodyArrayList);
			    ConcludeHtmlTableRow(responseBodyArrayList);
		    ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Second reconfigure step: reads the chosen calendar's owner and title and shows a form to
        /// change them, posting to reconfigureCalendar with the calendar ID hidden.
        /// </summary>
        public void displayReconfigureSpecificCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];
            string sCalendarID = requestForInput["CalendarID"];

            string sContactID = "";
            string sTitle = "";

            string s = "Select OwnerID, Title from CalendarIndex where CalendarID = "+SqlIntegerOrZero(sCalendarID);
            SqlDataReader dataReader = SubmitSqlExecuteReader(s, true, userHash);
            // When no row matches, the owner stays "" and the title "", so the form shows an empty
            // name and title.
            if (dataReader.Read()) {
                // The owner ID is read as an int and turned into a string so it can be passed to
                // the menu builder with "UserID" and compared with the users listed.
                sContactID = ""+(int)dataReader["OwnerID"];

                sTitle = (string)dataReader["Title"];
                if (sTitle != null) {
                    sTitle = sTitle.Trim();
                } else {
                    sTitle = "";
                }

                dataReader.Close();
            }

            AppendHtmlHeading("Reconfigure a Calendar", true, false, 2, userHash, responseBodyArrayList);
			string colCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (colCellPadding != null && colCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(colCellPadding);
			}
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?reconfigureCalendar", responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the calendar named", true, responseBodyArrayList);
            string temp = ConvertHtmlHexCodesToChars(sTitle, false)+".";
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "CalendarID", sCalendarID, 0, 0, true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the calendar's owner.", true, responseBodyArrayList);
            // Same user menu as the create form, but this call also passes "UserID" and the
            // current owner's ID in the slots the create form leaves empty.
            this.AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", "", "", "UserID", "UserType < 4", "", 
                "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", sContactID, 60, userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "You may change the calendar's title by editing the field below.", true, responseBodyArrayList);
            // The title field holds the decoded title; reconfigureCalendar encodes it again before
            // storing.
            AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(sTitle, false), 40, 80, true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Updates a calendar's title and owner from the reconfigure form and reports the new
        /// owner's name and the stored title. The update is keyed by CalendarID alone, so the
        /// calendar's dates and cached lists are not touched.
        /// </summary>
        public void reconfigureCalendar(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

            string sCalendarID = requestForInput["CalendarID"];
            string sContactID = requestForInput["OwnerID"];
            string sTitle = requestForInput["Title"];

            string sqlUpdateQueryString = null;
            // Title is hex-coded the same way as on create, so uniqueness checks and displays stay
            // consistent; owner and calendar IDs go through SqlIntegerOrZero.
            sqlUpdateQueryString = "update CalendarIndex set Title = '"
                +ConvertCriticalCharsToHtmlHexCodes(sTitle)
                +"', OwnerID = "+SqlIntegerOrZero(sContactID)
                +" where CalendarID = "+SqlIntegerOrZero(sCalendarID);
            int iResultCode = SubmitSQLExecuteNonQuery(sqlUpdateQueryString, userHash);
            // A zero result code is read as the calendar not existing; the success message names
            // the owner and title fetched after the update.
            if (iResultCode != 0) {
                //get contact's name
                string sContactName = GetUserNameToDisplay(sContactID, userHash, responseBodyArrayList);

                //get calendar's title
                string sCalendarTitle = GetCalendarTitle(sCalendarID, userHash, responseBodyArrayList);

                //deliver response
                string sTitleBar = "Calendar ";
                sTitleBar = sTitleBar+sCalendarID+" has been updated.<p>";
                string sLine1 = "The user named "+sContactName;
                string sLine2 = "now owns the calendar named "+sCalendarTitle+".";
                AppendHtmlTotalFeedbackMessage("Calendar Modified", 
                    sTitleBar, sLine1, sLine2, "", userHash, responseBodyArrayList);
            } else {
                // The posted calendar ID is HTML-encoded before it is put into the message, since
                // it is shown as sent.
                string sTitleBar = "Calendar "+HttpUtility.HtmlEncode(sCalendarID)+"does not exist, "
                    +"so it was not updated.<p>";
                AppendHtmlTotalFeedbackMessage("Calendar Not Modified", 
                    sTitleBar, "", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Wrapper that shows the time-shift form with the given calendar preselected.
        /// </summary>
        public void displayCalendarShifterForm(string sSelectedCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {
            displayCalendarShifterFormGuts(sSelectedCalendarID, userHash, responseBodyArrayList);
        }
        /// <summary>
        /// Builds the time-shift form: a calendar menu with "None Right Now" as a 0 entry, an hours
        /// menu from -24 to 24 and a minutes menu from -60 to 60, both preselected at 0, posting to
        /// calendarShifter.
        /// </summary>
        public void displayCalendarShifterFormGuts(string sSelectedCalendarID, Hashtable userHash, ArrayList responseBodyArrayList) {
			string colCellPadding = (string)userHash["ColCellPadding"];
			int iColCellPadding = 0;
			if (colCellPadding != null && colCellPadding.CompareTo("") != 0) {
				iColCellPadding = Convert.ToInt32(colCellPadding);
			}
			string col1BG = (string)userHash["FillColor1"];
            BeginHtmlForm("post", true, Context.sMyIPAddress+"/Default.aspx?calendarShifter", responseBodyArrayList);
            AppendHtmlHeading("Time Shift a Calendar", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            string s = "Use the menus below to time shift a calendar.";
            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
            s = "When you click the Time Shift button, all of the dates on the";
            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
            s = " selected calendar will shift by the number of hours and/or minutes chosen.";
            this.AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);

			BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", col1BG, "", responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Course Calendar", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The selected calendar ID is passed with "CalendarID" so the menu can mark it;
            // calendarShifter passes back the calendar it just shifted.
            this.AppendHtmlDropdownMenuFedFromTable("Calendar", 1, "CalendarIndex", "None Right Now", 
                "0", "CalendarID", 
                "", "", "Title", "", "", 
                "", "", "", "", "CalendarID", sSelectedCalendarID, 60, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Hours", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            BeginHtmlDropdownMenu("Hours", 1, responseBodyArrayList);
            // The hour range -24 to 24 lets a calendar move up to a full day either way in one
            // step.
            for (int j = -24; j<= 24; j++) {
                bool selected = false;
                if (j == 0) {
                    selected = true;
                }
                AppendHtmlDropdownMenu(""+j, ""+j, selected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
			AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            BeginHtmlDropdownMenu("Minutes", 1, responseBodyArrayList);
            for (int j = -60; j<= 60; j++) {
                bool selected = false;
                if (j == 0) {
                    selected = true;
                }
                AppendHtmlDropdownMenu(""+j, ""+j, selected, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
	
		ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "To time shift the calendar, press the Time Shift button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Time Shift", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Context.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Shifts every date of one calendar by the chosen hours and minutes. All rows are read
        /// into lists before any update, so the reader is closed before writing; each time is
        /// shifted and written back one update per date, the shifted rows are shown, the cache is
        /// reloaded, and the form is shown again with the same calendar selected.
        /// </summary>
        public void calendarShifter(Hashtable userHash, ArrayList responseBodyArrayList) {
            HttpRequest requestForInput = (HttpRequest)userHash["HttpRequest"];

            string sCalendarID = requestForInput["Calendar"];
            string sHours = requestForInput["Hours"];
            string sMinutes = requestForInput["Minutes"];

			int dateID = -1;
			string dateTime = "-1";
            // The two lists are parallel: index i holds one date's ID and time string, and the
            // time string is replaced in place by the shifted value.
            ArrayList dateIDArrayList = new ArrayList(32);
            ArrayList dateTimeArrayList = new ArrayList(32);

            //read the dates of the calendar
            string sqlQueryString = "Select DateID, DateTime from Calendars where CalendarID = "+SqlIntegerOrZero(sCalendarID);
            // A null reader leaves both lists empty, so the shift and update loops do nothing and
            // only the messages below appear.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
            if (dataReader == null) {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", 
                    "The SQL query printed below returned no results.  Please inform your system administrator.",
                    "&nbsp;", sqlQueryString, "", userHash, responseBodyArrayList);
            } else {
                while (dataReader.Read()) {
                    dateID = (int)dataReader["DateID"];
                    dateTime = (string)dataReader["DateTime"];
                    dateIDArrayList.Add(dateID);
                    dateTimeArrayList.Add(dateTime);
                }
                dataReader.Close();
            }

            //shift the dates
            int iHours = Convert.ToInt32(sHours);
            // The shift is hours × 3,600,000 plus minutes × 60,000 milliseconds. Example: Hours -2
            // and Minutes 30 give -7,200,000 + 1,800,000 = -5,400,000.
            int iMinutes = Convert.ToInt32(sMinutes);
            for (int i=0;i<dateIDArrayList.Count;i++) {
                dateTime = (string)dateTimeArrayList[i];
                long lDateTime = Convert.ToInt64(dateTime);
                lDateTime += iHours * 3600000;
                lDateTime += iMinutes * 60000;
                dateTimeArrayList[i] = lDateTime.ToString();
            }

            //record the shifted dates
            for (int i=0;i<dateIDArrayList.Count;i++) {
                // Each update is keyed by DateID alone; the IDs were read from the chosen
                // calendar, so only its dates change. Update results are not checked.
                dateID = (int)dateIDArrayList[i];
                dateTime = (string)dateTimeArrayList[i];
                sqlQueryString = "update calendars set DateTime = '"+dateTime+"' where DateID = "+dateID;
                SubmitSQLExecuteNonQuery(sqlQueryString, userHash);
            }

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "The calendar has been time shifted as you requested.", true, responseBodyArrayList);
            AppendHtmlText("", Context.SCREENTEXTCOLOR, userHash, "In the current course's time zone, its dates are as follows:", true, responseBodyArrayList);
            // The shifted rows are read again and shown as a table; the cache is reloaded only
            // when this read succeeds.
            sqlQueryString = "Select * from Calendars where CalendarID = "+SqlIntegerOrZero(sCalendarID);
            dataReader = SubmitSqlExecuteReader(sqlQueryString, true, userHash);
            if (dataReader == null) {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", 
                    "The SQL query printed below returned no results.  Please inform your system administrator.",
                    "&nbsp;", sqlQueryString, "", userHash, responseBodyArrayList);
            } else {
                AppendHtmlDataReader(dataReader, "Serf Calendar", true, 16, 4, false, userHash, responseBodyArrayList);
                dataReader.Close();
                int iCalendarID = Convert.ToInt32(sCalendarID);
                Syllabus syllabusService = new Syllabus();
                syllabusService.loadCalendarIntoCache(true, iCalendarID, userHash, responseBodyArrayList);
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The form is shown again with the same calendar selected, so another shift can
            // follow.
            displayCalendarShifterFormGuts(sCalendarID, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Normalizes a posted value into the text of an int for use in SQL. The value is trimmed
        /// and parsed; a successful parse is returned in canonical form, and null, empty,
        /// non-numeric or out-of-range input returns "0". Examples: " 42 " gives "42", "-3" gives
        /// "-3", "007" gives "7", "7x" gives "0".
        /// </summary>
        private static string SqlIntegerOrZero(string sValue) {
            int iValue;
            if (sValue != null && int.TryParse(sValue.Trim(), out iValue)) {
                return iValue.ToString();
            }
            return "0";
        }

        /// <summary>
        /// Tells whether a posted file name resolves to a path inside the text directory. Null,
        /// empty and rooted names are rejected; otherwise both the directory and the directory plus
        /// name are resolved to full paths, and the name passes only when its full path begins with
        /// the directory's full path plus a separator, compared without regard to case.
        /// </summary>
        private static bool IsFileInTextDirectory(string sFileName) {
            string sDirectory = Context.sSerfTextDirectory;
            // A null directory setting is treated as empty, which resolves against the current
            // directory.
            if (sDirectory == null) {
                sDirectory = "";
            }
            if (sFileName == null || sFileName.Length == 0 || Path.IsPathRooted(sFileName)) {
                return false;
            }
            try {
                string sBase = Path.GetFullPath(sDirectory.Length == 0 ? "." : sDirectory);
                // The separator is added so that a sibling sharing the directory's prefix does not
                // count as inside. Example: base "text" would otherwise admit "textother".
                if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                    sBase = sBase + Path.DirectorySeparatorChar;
                }
                // The name is appended to the directory string as is, the same way the callers
                // build realFile and tempFile, so the path checked is the one they use. Example:
                // "..\x.txt" resolves above the base and is rejected.
                string sFull = Path.GetFullPath(sDirectory + sFileName);
                return sFull.StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
            } catch (Exception) {
                return false;
            }
        }

    }
}
