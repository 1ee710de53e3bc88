using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Net.Mail;
using String = System.String;

namespace Serf
{
    public partial class Syllabus: Utility
    {    
        /// <summary>
        /// Builds the edit page for the syllabus in userHash["Syllabus"]. A nonzero
        /// iBeginDisplayEventID is used only when the command has no ":line" suffix. Nothing is
        /// returned; all output goes into responseBodyArrayList, and early exits leave only what
        /// the error or permission helpers added.
        /// </summary>
        public void editSyllabus(int iBeginDisplayEventID, Hashtable userHash,
            ArrayList responseBodyArrayList) 
        {
            // The context is used only for its Cache, where the syllabus and calendar lists are
            // stored under keys built from their ID numbers.
            HttpContext context = (HttpContext)userHash["HttpContext"];

            // These hold the fields of the current syllabus line and are overwritten on each pass
            // of the display loop; their initial values are not read for any rendered line.
            int nEvent = 0, nType = 0, nTracking = 0;
            int nWeight = 0, nDeadline = 0, 
                nUseOfTextInBox = 3;
            string sEventHeading = null, sEventText;
            int nInstructionsFormatting = 0;

            // sLine and sType are declared outside the loop, so any line whose type matches no
            // icon branch reuses the icon path and alt-text key left by the previous line.
            string s = null, sLine = null;
            string sType = "";
            string sCategory = null;

            // Unboxing a missing userHash entry to int throws a NullReferenceException, so these
            // keys must be present before the call.
            int nSyllabus = (int)userHash["Syllabus"];
            int nCourse = (int)userHash["Course"];
            int nUserID = (int)userHash["ID"];
            int nUserLevel = (int)userHash["Level"];

            Roster roster = new Roster();

            // Define the constant used to locate the directory with icons:

            string sSerfWebDirectoryURL = c.sSerfWebDirectoryURL;

            // A syllabus ID of zero means no syllabus is attached to the session; the error text
            // is emitted and nothing else is rendered.
            if (nSyllabus == 0)
            {
                // There is no connection to a syllabus file.  Stop NOW.
                DisplaySyllabusNotConnectedError(userHash,
                    responseBodyArrayList);
                return;
            }

            // The calendar ID is read only after the syllabus check, and like the IDs above it
            // must be present in userHash.
            int nCalendar = (int)userHash["Calendar"];

            // Only an authorized syllabus editor is allowed to do this:

            if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList)) {
                // Doesn't have right to edit syllabus. Return.
                return;
            }

            // Edit syllabus

            // See how the table should be formatted. 

            // Get the column parameters:

            string sCol1Border = (string)userHash["ColBorder"];
            // Border width stays 0 when the setting is null or empty; a non-numeric value makes
            // Convert.ToInt32 throw a FormatException. It is used only in the table drawn on the
            // final page.
            int borderWidth= 0;
            if (sCol1Border != null && sCol1Border.CompareTo("") != 0)
            {
                borderWidth = Convert.ToInt32(sCol1Border);
            }

            string sCol1CellSpacing = (string)userHash["ColCellSpacing"];
            if (sCol1CellSpacing != null && sCol1CellSpacing.CompareTo("") != 0)
            {
                Convert.ToInt32(sCol1CellSpacing);
            }

            // Cell padding defaults to 0 and feeds both the inner table padding and the outer
            // first-column width (padding times 4) of the final-page table.
            string sCol1CellPadding = (string)userHash["ColCellPadding"];
            int borderPadding = 0;
            if (sCol1CellPadding != null && sCol1CellPadding.CompareTo("") != 0) 
            {
                borderPadding = Convert.ToInt32(sCol1CellPadding);
            }

            // Get icon images:

            string sTrackingIcon = (string)userHash["TrackingIcon"];

            // Each icon setting is an image path; a value starting with "http" is used as is,
            // otherwise the web directory URL is prefixed when the img tag is built. An absent key
            // gives null.
            string sWebfolioIcon = (string)userHash["WebfolioIcon"];
            
            string sWebqueryIcon = (string)userHash["WebqueryIcon"];

            string sFileIcon = (string)userHash["FileIcon"];

            string sObservationalIcon = (string)userHash["ObservationalIcon"];

            string sGenericTitleIcon = (string)userHash["GenericTitleIcon"];
            
            string sClassTitleIcon = (string)userHash["ClassTitleIcon"];
            
            string sGenericItemIcon = (string)userHash["GenericItemIcon"];
            
            string sClassItemIcon = (string)userHash["ClassItemIcon"];
            
            string sGraphicIcon = (string)userHash["GraphicIcon"];

            string sMovieIcon = (string)userHash["MovieIcon"];

            string sSoundIcon = (string)userHash["SoundIcon"];

            string sWebSiteIcon = (string)userHash["WebSiteIcon"];

            string sIncludeFileIcon = (string)userHash["IncludeFileIcon"];

            string sTrueFalseIcon = (string)userHash["TrueFalseIcon"];

            string sMultipleChoiceIcon = (string)userHash["MultipleChoiceIcon"];

            string sFillInIcon = (string)userHash["FillInIcon"];
            
            string sShortAnswerIcon = (string)userHash["ShortAnswerIcon"];

            string sSliderIcon = (string)userHash["SliderIcon"];
            
            string sImageMapIcon = (string)userHash["ImageMapIcon"];

            string sControlPanelIcon = (string)userHash["ControlPanelIcon"];
            
            string sMenuBarIcon = (string)userHash["MenuBarIcon"];

            string sBannerIcon = (string)userHash["BannerIcon"];

            string sTrailerIcon = (string)userHash["TrailerIcon"];

            string sLeftSidebarIcon = (string)userHash["LeftSidebarIcon"];

            string sRightSidebarIcon = (string)userHash["RightSidebarIcon"];

            string sExpositoryIcon = (string)userHash["ExpositoryIcon"];

            string sExamIcon = (string)userHash["ExamIcon"];

            string sStrandIcon = (string)userHash["StrandIcon"];

            // ClassTermSub is not an icon: it replaces the word "Class" in class title categories,
            // and the literal text "null" suppresses the label.
            string sClassTermSub = (string)userHash["ClassTermSub"];

            string sSurveyIcon = (string)userHash["SurveyIcon"];

            string sDiagnosticIcon = (string)userHash["DiagnosticIcon"];

            string sCustomTableIcon = (string)userHash["CustomTableIcon"];

            string sExternallyScoredObjectIcon = (string)userHash["ExternallyScoredObjectIcon"];

            string sUngradedExternalProcessIcon = (string)userHash["UngradedExternalProcessIcon"];

            string sTicketOfficeIcon = (string)userHash["TicketOfficeIcon"];

            string sDatabaseViewerIcon = (string)userHash["DatabaseViewerIcon"];

            string sSearchFormIcon = (string)userHash["SearchFormIcon"];

            string sLogonFormIcon = (string)userHash["LogonFormIcon"];

            string sLogoutFormIcon = (string)userHash["LogoutFormIcon"];

            // The 600 width applies when content is centered because of a sidebar; otherwise the
            // table spans the full width. Only the final-page controls table uses this value.
            string sTableWidth = "600";
            if (!c.bCenteringDueToSidebar)
            {
                sTableWidth = "100%";
            }

            // The window size: at most 20 syllabus lines are rendered per page, so nEnd is at most
            // nLine + 20.
            const int syllabusLines = 20; // shown at a time

            // First, get the syllabus, using a cached version if there is
            // one available:

            ArrayList syllabusEventIDArrayList = null;
            // The event-type list is read from the cache without a load step, relying on the
            // event-ID lookup that follows to have filled the cache.
            ArrayList syllabusEventTypeArrayList = null;

            // A cache miss triggers loadSyllabusIntoCache and a second lookup under the same key.
            if (context.Cache["Syllabus" + nSyllabus + "EventEventIDArrayList"]
                != null) {
                    syllabusEventIDArrayList = 
                        (ArrayList)context.Cache["Syllabus" + nSyllabus
                        + "EventEventIDArrayList"];
                }
                else {
                    loadSyllabusIntoCache(true, nSyllabus, userHash,
                        responseBodyArrayList);
                    syllabusEventIDArrayList = 
                        (ArrayList)context.Cache["Syllabus" + nSyllabus
                        + "EventEventIDArrayList"];
                }

            // Syllabus is in cache, unless there is none for this syllabus ID
            // number.

            // Now, get the event types:

            syllabusEventTypeArrayList = 
                (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "EventTypeArrayList"];

            // If no list was stored under the event-ID key even after loading,
            // syllabusEventIDArrayList is null and Count throws a NullReferenceException.
            int syllabusEvents = syllabusEventIDArrayList.Count;

            // nLine is the first line index shown; nLinePadded walks from nLine up to nEnd during
            // rendering and is also printed as each line's index.
            int nLine, nLinePadded;     // indexes of lines
            nLine = 0;

            int nEnd = 0;

            // ***********************************************
            // Find out how many lines we're starting after:
            // ***********************************************

            string commandVariation = (string)userHash["Command"];
            // A command such as "EditSyllabus:40" carries an explicit start line after the colon;
            // a null command makes IndexOf throw.
            int colonSeparator = commandVariation.IndexOf(":");
            

            if (colonSeparator != -1)
            {
                // There is a specified starting line number.  Begin with
                // this exact number, unless it is out of bounds:

                s = commandVariation.Substring(colonSeparator + 1);
                // Everything after the colon must parse as an integer, or Convert.ToInt32 throws a
                // FormatException. Out-of-range values are clamped below, not rejected.
                int positionToStartFrom = Convert.ToInt32(s);
                nLine = positionToStartFrom;
            }
            else
            {
                // There is no specified starting line number.  Was there a
                // starting EVENT number specified?

                if (iBeginDisplayEventID != 0)
                {
                    // A specific EVENT number was specified.  Now find the
                    // number of the line in the SYLLABUS that begins with
                    // the specified EVENT number.

                    bool bSeek = false;
                    // Linear search over the event IDs in syllabus order. The loop reads element 0
                    // before checking the count, so an empty syllabus throws an
                    // ArgumentOutOfRangeException here.
                    int count = 0;

                    int targetEventID = -1;
                    while (!bSeek)
                    {
                        targetEventID = (int)syllabusEventIDArrayList[count];
                        if (targetEventID == iBeginDisplayEventID)
                        {
                            bSeek = true;
                            // On a match the parameter is reused to hold the matching index, and
                            // count stays at that index for the start-line calculation.
                            iBeginDisplayEventID = count;
                        }
                        else
                        {
                            count++;
                            if (count == syllabusEvents) bSeek = true;
                        }
                    }
                    // The window starts one line before the event found, giving it one line of
                    // context. For IDs [101, 205, 330] and target 330, count ends at 2 and nLine
                    // is 1, so 205 is shown first. A match at index 0 gives -1, which the clamp
                    // raises to 0. An ID that is absent leaves count at the event total, so only
                    // the last event is shown.
                    nLine = count - 1;
                }
            }
            // The start is clamped to the range 0 through syllabusEvents. A start equal to the
            // total gives an empty window and leads straight to the end-of-syllabus controls.
            if (nLine < 0) nLine = 0;
            if (nLine > syllabusEvents) nLine = syllabusEvents;

            // Find out where to end the sequence of lines:

            nEnd = nLine + syllabusLines;
            if (nEnd > syllabusEvents) nEnd = syllabusEvents; // Beyond the end

            string sSyllabus = "";

            // The syllabus ID is an int, so the query text contains only digits for it. A null
            // scalar result leaves the title empty.
            string sQuery = "Select Title from Syllabi where SyllabusID = " 
                + nSyllabus;
            object oSyllabus = SubmitSqlExecuteScalar(sQuery, userHash);
            if (oSyllabus != null)
            {
                sSyllabus = (string)oSyllabus;
            }
            // Trim runs on either the fetched title or the empty default, so it never sees null
            // here.
            sSyllabus = sSyllabus.Trim();

            string sDiv = "";

            // HEADING ========================================

            sDiv = "<div id=\"syllabus_editor\">\r";
            // Opens the syllabus_editor div that wraps the whole page; the matching closing div is
            // added after the events and navigation, near the end of the method.
            responseBodyArrayList.Add(sDiv);

            // The page heading is followed by the syllabus title, with HTML hex codes converted to
            // characters before display.
            AppendHtmlHeading("Editing Syllabus", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sSyllabus,false),
                true, true, 0, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            // ***********************************************
            // Show links to other lines:
            // ***********************************************

            // BLOCK OF NAVIGATION CONTROLS========================

            const int linesPerStep = 10;
            // skippingNumber counts 10-line jumps; countSkippingNumber starts at the current line
            // and is reduced by 10 per jump to decide how many back-links fit.
            int skippingNumber = 0;
            int countSkippingNumber = nLine;

            // The navigation frame opened here holds both the back-links and the index links, and
            // is concluded after them.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            if (nLine > 0)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "Jump back", false, responseBodyArrayList);

                if (nLine > 1)
                {
                    // Every link has the form <sMyIPAddress>/Default.aspx?EditSyllabus:<line>,
                    // which re-enters this method through the colon branch with that line as the
                    // start. Each short jump is offered only if its target line is at least 1.
                    s = " <a href=\"" + c.sMyIPAddress +
                        "/Default.aspx?EditSyllabus:" +
                        (nLine - 1) + "\"> " + 1 + "</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        s, false, responseBodyArrayList);
                }

                if (nLine > 2)
                {
                    s = " <a href=\"" + c.sMyIPAddress +
                        "/Default.aspx?EditSyllabus:" +
                        (nLine - 2) + "\"> " + 2 + "</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        s, false, responseBodyArrayList);
                }

                if (nLine > 5)
                {
                    s = " <a href=\"" + c.sMyIPAddress
                        + "/Default.aspx?EditSyllabus:"
                        + (nLine - 5) + "\"> " + 5 + "</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        s, false, responseBodyArrayList);
                }

                // Adds 10-line jumps while more than 15 lines remain behind. For nLine 37 the
                // short links reach 36, 35 and 32, then this loop emits "10" to 27, "20" to 17 and
                // "30" to 7, and stops when 7 is no longer above 15.
                while (countSkippingNumber > linesPerStep + linesPerStep / 2)
                {
                    countSkippingNumber = countSkippingNumber - linesPerStep;
                    skippingNumber++;
                    // Labels are capped at 100: for larger start lines the loop keeps counting
                    // down, but jumps of 110 or more emit no link.
                    if (skippingNumber * linesPerStep < 110)
                    {
                        s = " <a href=\"" + c.sMyIPAddress +
                            "/Default.aspx?EditSyllabus:" 
                            + (nLine - skippingNumber * linesPerStep)
                            + "\"> " + (skippingNumber * linesPerStep)
                            + "</a> |";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                            s, false, responseBodyArrayList);
                    }
                }

                s = " to the <a href=\"" + c.sMyIPAddress 
                    + "/Default.aspx?EditSyllabus:0\">beginning</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    s, false, responseBodyArrayList);
            }

            // The index and tool links are emitted on every page, whether or not back-links were
            // shown.
            s = "<a href=\""
                + c.sMyIPAddress + "/Default.aspx?BriefEditIndex".ToString() 
                + "\">Brief Index</a> | ";
            s += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex".ToString() 
                + "\">Detailed Index</a> | ";
            s += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?AuthorModuleMenu".ToString()
                + "\">Modules</a>";

            // The Translations link is included only when translations are switched on in the
            // configuration.
            if (c.bActivateTranslations) {
                s += " | <a href=\"" + c.sMyIPAddress 
                    + "/Default.aspx?AuthorTranslationMenu".ToString() 
                    + "\">Translations</a>";
            }
            s += " | <a href=\"" + c.sMyIPAddress + 
                "/Default.aspx?SearchReplace".ToString() + "\">Search-Replace</a>";
            s += " | <a href=\"" + c.sMyIPAddress +
                "/Default.aspx?Indexing".ToString() + "\">Indexing</a>";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);

            // Closes the frame opened for the back-links, then adds a break before the event list.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // Get the calendar, fetching it into cache if it isn't already there:

            ArrayList calendarTimeArrayList = null;
            ArrayList calendarTypeArrayList = null;
            // The calendar is reloaded if any one of its seven cached lists is missing, so a
            // partly evicted calendar is refreshed as a whole.
            if (context.Cache["Calendar" + nCalendar + "CalendarTimeArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarDateIDArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarTypeArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarTitleArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarColumnsArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarFormattingArrayList"] == null
                || context.Cache["Calendar" + nCalendar + "CalendarTextArrayList"] == null
                ) {
                loadCalendarIntoCache(true, nCalendar, 
                    userHash, responseBodyArrayList);
            }

            // Only the time and type lists are used here. A null type list switches off calendar
            // dating for class titles further down.
            calendarTimeArrayList = (ArrayList)context.Cache["Calendar" + nCalendar + "CalendarTimeArrayList"];
            calendarTypeArrayList = (ArrayList)context.Cache["Calendar" + nCalendar + "CalendarTypeArrayList"];

            // Get details for the BEGINNING of the syllabus, to
            // set the starting point for class WEEK display:

            int syllabusCalendarPosition = -1;
            // syllabusCalendarPosition and countClassWeek carry the calendar search forward
            // between class titles on this page, so each search resumes where the previous one
            // matched.
            int countClassWeek = 0;

            int countLine = 0;
            int classWeekNumber = 0;
            // Counts the class titles (type 2) that lie before the window, so numbering on this
            // page continues the syllabus-wide sequence. With types [2, 1, 1, 2, 1] before nLine,
            // classWeekNumber becomes 2 and the first class title on this page is labelled 3.
            while (countLine < nLine)
            {
                nType = (int)syllabusEventTypeArrayList[countLine];
                if (nType == 2) 
                { 
                    classWeekNumber = classWeekNumber + 1;
                }
                countLine = countLine + 1;
            }

            // These lists are parallel: the same index in each gives the ID, type, heading,
            // tracking flag, weight, deadline, text, column setting and formatting setting of one
            // syllabus line.
            ArrayList eventIDArrayList = null;
            ArrayList eventTypeArrayList = null;
            ArrayList eventHeadingArrayList = null;
            ArrayList trackingArrayList = null;
            ArrayList weightArrayList = null;
            ArrayList deadlineArrayList = null;
            ArrayList textArrayList = null;
            ArrayList columnsArrayList = null;
            ArrayList formattingArrayList = null;

            // Repeats the cache lookup and load step for the event-ID list, so the other lists are
            // read only after the cache has been filled for this syllabus.
            if (context.Cache["Syllabus" + nSyllabus + "EventEventIDArrayList"]
                != null)
            {
                eventIDArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                    + "EventEventIDArrayList"];
            }
            else
            {
                loadSyllabusIntoCache(true, nSyllabus, userHash,
                                   responseBodyArrayList);
                eventIDArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                                              + "EventEventIDArrayList"];
            }

            // The remaining lists are read without a load step and are assumed to have been cached
            // alongside the event-ID list.
            eventTypeArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "EventTypeArrayList"];
            
            eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "EventHeadingArrayList"];
            
            trackingArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "TrackingArrayList"];
            
            weightArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "WeightArrayList"];

            deadlineArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "DeadlineArrayList"];

            textArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "TextArrayList"];

            columnsArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "ColumnsArrayList"];

            formattingArrayList = (ArrayList)context.Cache["Syllabus" + nSyllabus
                + "FormattingArrayList"];

            // Renders lines nLine through nEnd - 1. Each event produces exactly one
            // syllabus_editor_event div, opened and closed inside its switch branch.
            nLinePadded = nLine;
            while (nLinePadded < nEnd)
            {
                nEvent = (int)eventIDArrayList[nLinePadded];
                nType = (int)eventTypeArrayList[nLinePadded];
                // Headings and text are stored with HTML hex codes and are converted before
                // display or embedding in links.
                sEventHeading = ConvertHtmlHexCodesToChars((string)eventHeadingArrayList[nLinePadded],false);
                nTracking = (int)trackingArrayList[nLinePadded];
                nWeight = (int)weightArrayList[nLinePadded];
                nDeadline = (int)deadlineArrayList[nLinePadded];
                sEventText = ConvertHtmlHexCodesToChars((string)textArrayList[nLinePadded],false);
                // The column value sets label visibility (labels show when it is below 2) and is
                // passed on to item display. The formatting value selects the text treatment: 1
                // uses FormatAsciiForHtmlAppearance, 2 gives a width-limited pre block, and other
                // values leave text unchanged.
                nInstructionsFormatting = (int)columnsArrayList[nLinePadded];
                nUseOfTextInBox = (int)formattingArrayList[nLinePadded];

                // HTML for each type of item follows:

                switch (nType)
                {
                    // Types 2, 4 and 7 are title lines rendered with a heading and a category
                    // label instead of a body. Type 2 also advances the class number and looks up
                    // a calendar date.
                    case 2:
                    case 4:
                    case 7:
                        BeginHtmlDivAsClass("syllabus_editor_event"
                            , responseBodyArrayList);
                        BeginHtmlDivAsClass("syllabus_editor_control_block"
                            , responseBodyArrayList);
                        BeginHtmlDivAsClass("syllabus_editor_controls"
                            , responseBodyArrayList);
                        // The edit controls come first in each event block and receive the line's
                        // event ID, type, text and heading.
                        appendHtmlEditSyllabusControls(nEvent, nType, sEventText, 
                            sEventHeading, nSyllabus, c.sMyIPAddress,
                            userHash, responseBodyArrayList);
                        ConcludeHtmlDiv("syllabus_editor_controls"
                            , responseBodyArrayList);


                        BeginHtmlDivAsClass("syllabus_editor_icon_and_parameters"
                            , responseBodyArrayList);

                        // Class titles use the class-title icon; types 4 and 7 share the
                        // generic-title icon and its alt text.
                        if (nType == 2)
                        {
                            sLine = sClassTitleIcon;
                            sType = "ClassTitleIconAltText";
                        }

                        if (nType == 4)
                        {
                            sLine = sGenericTitleIcon;
                            sType = "GenericTitleIconAltText";
                        }

                        if (nType == 7)
                        {
                            sLine = sGenericTitleIcon;
                            sType = "GenericTitleIconAltText";
                        }

                        // Builds an 18 by 19 image tag. A path starting with "http" is used
                        // unchanged; any other path is prefixed with the web directory URL.
                        s = "<img src=\"";
                        if (sLine != null) {
                            if (!sLine.StartsWith("http")) {
                                s += sSerfWebDirectoryURL;
                            }
                        }
                        s = s + sLine   
                            + "\" width=18 height=19";
                        s = AppendAltTextTag(s, sType, userHash);
                        s += ">";
                        // For a null or empty icon path in title lines, the whole tag is replaced
                        // by a non-breaking space, so no broken image is emitted.
                        if (sLine == null || sLine.CompareTo("") == 0) s = "&nbsp";

                        AppendHtmlText("", 0, userHash, s, false, responseBodyArrayList);

                        s = "" + nLinePadded + " | Weight=" + nWeight + " | Deadline=" + nDeadline;
                        if (nTracking != 0)
                        {
                            s += " | <img src=\"";
                            if (sTrackingIcon != null) {
                                if (!sTrackingIcon.StartsWith("http")) {
                                    s += sSerfWebDirectoryURL;
                                }
                            }
                            s = s + sTrackingIcon + "\" width=18 height=19>";
                            s = AppendAltTextTag(s, "TrackingIconAltText", userHash);
                        }
                        s += " | EventID=" + nEvent;
                        
                        AppendHtmlText("", 0, userHash, s, false, responseBodyArrayList);
                        
                        ConcludeHtmlDiv("syllabus_editor_icon_and_parameters", responseBodyArrayList);

                        ConcludeHtmlDiv("syllabus_editor_control_block", responseBodyArrayList);
                        
                        BeginHtmlDivAsClass("syllabus_editor_heading_block"
                            , responseBodyArrayList);
                        
                        BeginHtmlDivAsClass("syllabus_editor_heading"
                            , responseBodyArrayList);

                        // typeString holds the calendar date for this class title and is reset on
                        // every title line, so a date never carries over to the next title.
                        string typeString = "";
                        if (nType == 2)
                        {
                            // The running class number is incremented before the label is built,
                            // so the first class title of the syllabus is class 1.
                            classWeekNumber = classWeekNumber + 1;

                            // With ClassTermSub "Week" and class number 3 the category is "Week
                            // 3". The literal "null" yields a single space, and an unset value
                            // yields "Class 3".
                            if (sClassTermSub != null && sClassTermSub.CompareTo("") != 0)
                            {
                                if (sClassTermSub.CompareTo("null") == 0)
                                {
                                    sCategory = " ";
                                }
                                else
                                {
                                    sCategory = sClassTermSub + " " + classWeekNumber;
                                }
                            }
                            else
                            {
                                sCategory = "Class " + classWeekNumber;
                            }

                            bool bGot = false;
                            // When the calendar type list is null, the date search is skipped and
                            // the category has no date.
                            if (calendarTypeArrayList == null) bGot = true; // Non sequitor to skip code below
                            // The search resumes just after the calendar entry matched for the
                            // previous class title, beginning at index 0 for the first title on
                            // the page.
                            int si = syllabusCalendarPosition;  // Start where we were before

                            while (!bGot)
                            {
                                si++;
                                if (si >= calendarTypeArrayList.Count)
                                {
                                    bGot = true;
                                }
                                else
                                {

                                    object oType = calendarTypeArrayList[si];
                                    int nEventType = (int)oType;
                                    // Only calendar entries of type 1 count as class meetings. The
                                    // nth class title on the syllabus is dated with the nth type-1
                                    // calendar entry.
                                    if (nEventType == 1)
                                    {
                                        countClassWeek++;
                                        if (countClassWeek == classWeekNumber)
                                        {
                                            bGot = true;
                                            long calTime;
                                            object oTime = calendarTimeArrayList[si];
                                            // Calendar times must be stored as boxed long values;
                                            // any other boxed type makes this unboxing throw an
                                            // InvalidCastException.
                                            calTime = (long)oTime;
                                            typeString = SerfDateString(true, userHash, calTime, false, true, true,
                                                false, false);
                                            // Saving the matched position lets the next class
                                            // title continue from here instead of rescanning the
                                            // calendar. If the calendar runs out first, no date is
                                            // added and the saved position stays where it was.
                                            syllabusCalendarPosition = si; // Start at this point next time
                                        }
                                    }
                                }
                            }
                        }
                        else if (nType == 4)
                        {
                            sCategory = "Generic Title";
                        }
                        else if (nType == 7)
                        {
                            sCategory = "Preamble Title";
                        }

                        // A found date is appended after a colon, for example "Class 3: " followed
                        // by the date text from SerfDateString.
                        if (typeString.Length > 0)
                        {
                            sCategory = sCategory + ": " + typeString;
                        }
                        // The event heading is rendered as a level 1 heading, with the category
                        // label in its own div beneath it.
                        AppendHtmlHeading(sEventHeading, false, true, 1, userHash, responseBodyArrayList);
                        ConcludeHtmlDiv("syllabus_editor_heading"
                            , responseBodyArrayList);

                        BeginHtmlDivAsClass("syllabus_editor_category"
                            , responseBodyArrayList);
                        AppendHtmlHeading(sCategory, false, false, 1, userHash, responseBodyArrayList);
                        ConcludeHtmlDiv("syllabus_editor_category"
                            , responseBodyArrayList);

                        ConcludeHtmlDiv("syllabus_editor_heading_block"
                            , responseBodyArrayList);

                        AppendHtmlBreak(responseBodyArrayList);
                        ConcludeHtmlDiv("syllabus_editor_event"
                            , responseBodyArrayList);
                        break;

                    // Every type other than 2, 4 and 7 is handled here: edit controls and
                    // parameter summary first, then a test-item, module or cluster body chosen by
                    // type.
                    default:
                        BeginHtmlDivAsClass("syllabus_editor_event"
                            , responseBodyArrayList);
                        BeginHtmlDivAsClass("syllabus_editor_control_block"
                            , responseBodyArrayList);
                        BeginHtmlDivAsClass("syllabus_editor_controls"
                            , responseBodyArrayList);
                        appendHtmlEditSyllabusControls(nEvent, nType, sEventText, 
                            sEventHeading, nSyllabus, c.sMyIPAddress,
                            userHash, responseBodyArrayList);
                        ConcludeHtmlDiv("syllabus_editor_controls"
                            , responseBodyArrayList);

                        BeginHtmlDivAsClass("syllabus_editor_icon_and_parameters"
                            , responseBodyArrayList);

                        // Maps each item type to its icon path and alt-text key. Some branches
                        // compare against named constants and others against literal numbers, and
                        // several types share an icon, such as 3 and 6 with the generic item icon.
                        if (nType == 1) 
                        {
                            sLine = sClassItemIcon;
                            sType = "ClassItemIconAltText";
                        }
                        else if (nType == 3) 
                        {
                            sLine = sGenericItemIcon;
                            sType = "GenericItemIconAltText";
                        }
                        else if (nType == 5) 
                        {
                            sLine = sWebfolioIcon;
                            sType = "WebfolioIconAltText";
                        }
                        else if (nType == 6) 
                        {
                            sLine = sGenericItemIcon;
                            sType = "GenericItemIconAltText";
                        }
                        else if (nType == 8) 
                        {
                            sLine = sObservationalIcon;
                            sType = "ObservationalIconAltText";
                        }
                        else if (nType == 9) 
                        {
                            sLine = sWebqueryIcon;
                            sType = "WebqueryIconAltText";
                        }
                        else if (nType == 22) 
                        {
                            sLine = sFileIcon;
                            sType = "FileIconAltText";
                        }
                        else if (nType == 10) 
                        {
                            sLine = sGraphicIcon;
                            sType = "GraphicIconAltText";
                        }
                        else if (nType == 11) 
                        {
                            sLine = sMovieIcon;
                            sType = "MovieIconAltText";
                        }
                        else if (nType == 12) 
                        {
                            sLine = sSoundIcon;
                            sType = "SoundIconAltText";
                        }
                        else if (nType == c.TYPE_MULTIMEDIA_WEBSITE) 
                        {
                            sLine = sWebSiteIcon;
                            sType = "WebSiteIconAltText";
                        }
                        else if (nType == c.ITEM_INCLUDE_FILE) 
                        {
                            sLine = sIncludeFileIcon;
                            sType = "IncludeFileIconAltText";
                        }
                        else if (nType == 13) 
                        {
                            sLine = sTrueFalseIcon;
                            sType = "TrueFalseIconAltText";
                        }
                        else if (nType == 14) 
                        {
                            sLine = sMultipleChoiceIcon;
                            sType = "MultipleChoiceIconAltText";
                        }
                        else if (nType == 15) 
                        {
                            sLine = sFillInIcon;
                            sType = "FillInIconAltText";
                        }
                        else if (nType == 16) 
                        {
                            sLine = sShortAnswerIcon;
                            sType = "ShortAnswerIconAltText";
                        }
                        else if (nType == 17) 
                        {
                            sLine = sSliderIcon;
                            sType = "SliderIconAltText";
                        }
                        else if (nType == 18) 
                        {
                            sLine = sExpositoryIcon;
                            sType = "ExpositoryIconAltText";
                        }
                        else if (nType == 19) 
                        {
                            sLine = sExamIcon;
                            sType = "ExamIconAltText";
                        }
                        else if (nType == 20) 
                        {
                            sLine = sStrandIcon;
                            sType = "StrandIconAltText";
                        }
                        else if (nType == 23) 
                        {
                            sLine = sImageMapIcon;
                            sType = "ImageMapIconAltText";
                        }
                        else if (nType == 24 
                            || nType == c.ITEM_ASSISTANT_CONTROL_PANEL
                            || nType == c.ITEM_INSTRUCTOR_CONTROL_PANEL
                            || nType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL) 
                        {
                            sLine = sControlPanelIcon;
                            sType = "ControlPanelIconAltText";
                        }
                        else if (nType == 25 
                            || nType == c.ITEM_ASSISTANT_MENU_BAR
                            || nType == c.ITEM_INSTRUCTOR_MENU_BAR
                            || nType == c.ITEM_ADMINISTRATOR_MENU_BAR) 
                        {
                            sLine = sMenuBarIcon;
                            sType = "MenuBarIconAltText";
                        }
                        else if (nType == 26) 
                        {
                            sLine = sBannerIcon;
                            sType = "BannerIconAltText";
                        }
                        else if (nType == 27) 
                        {
                            sLine = sTrailerIcon;
                            sType = "TrailerIconAltText";
                        }
                        else if (nType == c.ITEM_LEFT_SIDEBAR) 
                        {
                            sLine = sLeftSidebarIcon;
                            sType = "LeftSidebarIconAltText";
                        }
                        else if (nType == c.ITEM_RIGHT_SIDEBAR) 
                        {
                            sLine = sRightSidebarIcon;
                            sType = "RightSidebarIconAltText";
                        }
                        else if (nType == c.ITEM_LOGON_FORM) 
                        {
                            sLine = sLogonFormIcon;
                            sType = "LogonFormIconAltText";
                        }
                        else if (nType == c.ITEM_LOGOUT_FORM) 
                        {
                            sLine = sLogoutFormIcon;
                            sType = "LogoutFormIconAltText";
                        }
                        else if (nType == 28) 
                        {
                            sLine = sSurveyIcon;
                            sType = "SurveyIconAltText";
                        }
                        else if (nType == 29) 
                        {
                            sLine = sDiagnosticIcon;
                            sType = "DiagnosticIconAltText";
                        }
                        else if (nType == 30)
                        {
                            sLine = sCustomTableIcon;
                            sType = "CustomTableIconAltText";
                        }
                        else if (nType == 31)
                        {
                            sLine = sExternallyScoredObjectIcon;
                            sType = "ExternallyScoredObjectIconAltText";
                        }
                        else if (nType == 32)
                        {
                            sLine = sUngradedExternalProcessIcon;
                            sType = "UngradedExternalProcessIconAltText";
                        }
                        else if (nType == 33)
                        {
                            sLine = sTicketOfficeIcon;
                            sType = "TicketOfficeIconAltText";
                        }
                        else if (nType == c.ITEM_DATABASE_VIEWER)
                        {
                            sLine = sDatabaseViewerIcon;
                            sType = "DatabaseViewerIconAltText";
                        }
                        else if (nType == c.ITEM_SEARCH_FORM)
                        {
                            sLine = sSearchFormIcon;
                            sType = "SearchFormIconAltText";
                        }

                        // The same image-tag construction as for title lines, but here a null path
                        // skips the image entirely, while an empty path still produces a tag
                        // carrying only the directory URL.
                        s = "<img src=\"";
                        if (sLine != null) {
                            if (!sLine.StartsWith("http")) {
                                s += sSerfWebDirectoryURL;
                            }
                        }
                        s = s + sLine   
                            + "\" width=18 height=19";
                        s = AppendAltTextTag(s, sType, userHash);
                        s += ">";
                        if (sLine != null)
                        {
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                s, false, responseBodyArrayList);
                        }
                            
                        // The parameter summary matches the title-line format: index, weight,
                        // deadline, an optional tracking icon, and the event ID.
                        s = "" + nLinePadded + " | Weight=" + nWeight + " | Deadline=" + nDeadline;
                        if (nTracking != 0) 
                        {
                            s += " | <img src=\"";
                            if (sTrackingIcon != null) {
                                if (!sTrackingIcon.StartsWith("http")) {
                                    s += sSerfWebDirectoryURL;
                                }
                            }
                            s = s + sTrackingIcon + "\" width=18 height=19>";
                        }
                        s += " | EventID=" + nEvent;
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                            s, false, responseBodyArrayList);
                            
                        ConcludeHtmlDiv("syllabus_editor_icon_and_parameters", responseBodyArrayList);

                        ConcludeHtmlDiv("syllabus_editor_control_block", responseBodyArrayList);

                        // Test items and embedded controls are rendered through
                        // Item.HtmlDisplayItem in a test-item block. This list must be kept in
                        // step with the label-suppression list inside it.
                        if (nType == 13
                            || nType == 14
                            || nType == 15
                            || nType == 16
                            || nType == 17
                            || nType == 18
                            || nType == 23
                            || nType == 24 
                            || nType == c.ITEM_ASSISTANT_CONTROL_PANEL
                            || nType == c.ITEM_INSTRUCTOR_CONTROL_PANEL
                            || nType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL
                            || nType == 25 
                            || nType == c.ITEM_ASSISTANT_MENU_BAR
                            || nType == c.ITEM_INSTRUCTOR_MENU_BAR
                            || nType == c.ITEM_ADMINISTRATOR_MENU_BAR
                            || nType == 26
                            || nType == 27
                            || nType == c.ITEM_LEFT_SIDEBAR
                            || nType == c.ITEM_RIGHT_SIDEBAR
                            || nType == c.ITEM_LOGON_FORM
                            || nType == c.ITEM_LOGOUT_FORM
                            || nType == 30
                            || nType == 31
                            || nType == 32
                            || nType == 33
                            || nType == c.ITEM_AJAX_GRADED_LAUNCH
                            || nType == c.ITEM_SEARCH_FORM
                            || nType == c.ITEM_DATABASE_VIEWER)
                        {
                            BeginHtmlDivAsClass("syllabus_editor_test_item_block"
                                , responseBodyArrayList);
                                
                            // Control panels, menu bars, banner (26), trailer (27), sidebars and
                            // type 30 get no separate label in the editor.
                            if (nType == 24 
                                || nType == c.ITEM_ASSISTANT_CONTROL_PANEL
                                || nType == c.ITEM_INSTRUCTOR_CONTROL_PANEL
                                || nType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL
                                || nType == 25 
                                || nType == c.ITEM_ASSISTANT_MENU_BAR
                                || nType == c.ITEM_INSTRUCTOR_MENU_BAR
                                || nType == c.ITEM_ADMINISTRATOR_MENU_BAR
                                || nType == 26
                                || nType == 27
                                || nType == c.ITEM_LEFT_SIDEBAR
                                || nType == c.ITEM_RIGHT_SIDEBAR
                                || nType == 30)
                            {
                                // Don't display any text labels, since the
                                // label is inside the control panel.
                                // There are other instances where an
                                // 'additional label' is blank.
                                ;
                            }
                            else
                            {       
                                // Other test items show a label from GetItemTitle only when the
                                // column value is below 2.
                                if (nInstructionsFormatting < 2)
                                {
                                    // Don't display an empty label
                                    BeginHtmlDivAsClass("syllabus_editor_test_item_label"
                                        , responseBodyArrayList);
                                        

                                    s = GetItemTitle(sEventText, userHash, responseBodyArrayList);

                                    AppendHtmlText("", c.COL1TEXTCOLOR, userHash, s, false, responseBodyArrayList);
                                    ConcludeHtmlDiv("syllabus_editor_test_item_label"
                                        , responseBodyArrayList);
                                }
                            }

                            // Item is given the event text as both content and a second argument,
                            // the syllabus ID as module ID, and the line index, with
                            // c.DISPLAYforSYLLABUS_EDIT selecting edit-mode display.
                            Item item = new Item();
                            string sItemEventID = "" + nEvent;
                            string sItemModuleID = "" + nSyllabus;

                            BeginHtmlDivAsClass("syllabus_editor_test_item_body"
                                , responseBodyArrayList);
                                

                            string sItemIndex = "" + nLinePadded;
                            item.HtmlDisplayItem(sEventText, 
                                c.DISPLAYforSYLLABUS_EDIT, 0, nInstructionsFormatting, 
                                sItemEventID, sEventText, sItemModuleID,
                                sItemIndex, "", "", "", "", userHash,
                                responseBodyArrayList);
                            ConcludeHtmlDiv("syllabus_editor_test_item_body"
                                , responseBodyArrayList);

                            ConcludeHtmlDiv("syllabus_editor_test_item_block"
                                , responseBodyArrayList);
                        }
                        // Next are the 'module' types of objects
                        else if (nType == 19 ||
                            nType == 20 ||
                            nType == 28 ||
                            nType == 29) 
                        {
                            // Module types are 19, 20, 28 and 29. Their title is derived from the
                            // event heading by GetModuleTitle and shown only when the column value
                            // is below 2.
                            string sModuleTitle = GetModuleTitle(sEventHeading, userHash, responseBodyArrayList); 

                            BeginHtmlDivAsClass("syllabus_editor_module_block"
                                , responseBodyArrayList);
                                

                            if (nInstructionsFormatting < 2)
                            {
                                BeginHtmlDivAsClass("syllabus_editor_module_label"
                                    , responseBodyArrayList);
                                    
                                    

                                if (nType == 19      ||
                                    nType == 20    ||
                                    nType == 28  ||
                                    nType == 29)
                                {
                                        s = ConvertHtmlHexCodesToChars(sModuleTitle, false);

                                        AppendHtmlText("", c.COL1TEXTCOLOR,
                                            userHash, s, false, responseBodyArrayList);
                                }
                                ConcludeHtmlDiv("syllabus_editor_module_label"
                                    , responseBodyArrayList);
                            }
                            BeginHtmlDivAsClass("syllabus_editor_module_text"
                                , responseBodyArrayList);
                                
                            // Exams and the other three module types share one text pipeline: text
                            // carrying the ~~file~~ marker is resolved through
                            // GetSegmentsFromLongStringIntoString, otherwise special codes are
                            // replaced, and empty text stays empty.
                            if (nType == 19) 
                            {
                                s = "";
                                // The Substring skips the 8 characters of the "~~file~~" marker
                                // and passes the rest on.
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8),
                                        true, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        s = ReplaceSerfSpecialCodesInText(sEventText,
                                            userHash, responseBodyArrayList);
                                    }
                                }
                                    
                                // Formatting value 1 passes the text through
                                // FormatAsciiForHtmlAppearance; value 2 limits the longest line to
                                // 68 characters and wraps the result in a pre element.
                                if (nUseOfTextInBox == 1)
                                {
                                    s = FormatAsciiForHtmlAppearance(s, true, true);
                                }
                                else if (nUseOfTextInBox == 2)
                                {
                                    s = ReformatStringSoLongestLineIsLimitedInLength
                                        (68, s, false, userHash, responseBodyArrayList);
                                    s = "<pre>" + s + "</pre>";
                                }
                                    
                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);

                                // The preview link encodes the launch mode, heading, event ID and
                                // syllabus ID as dot-separated parts after takeExam. The heading
                                // text is inserted unchanged, so any dots it contains become extra
                                // parts of the query.
                                s = "Since you are an instructor, you may <a href=\""
                                    + c.sMyIPAddress + "/Default.aspx?takeExam"
                                    + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "."
                                    + sEventHeading + "." + nEvent + "." + nSyllabus + "\">preview this exam</a>" 
                                    + " whenever you want.";
                                AppendHtmlText("", c.SCREENTEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);
                            }
                                
                            // Strands go through the same text handling; the preview link uses
                            // beginStrand instead of takeExam.
                            if (nType == 20) 
                            {
                                s = "";
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8), 
                                        true, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        s = ReplaceSerfSpecialCodesInText(sEventText,
                                            userHash, responseBodyArrayList);
                                    }
                                }

                                if (nUseOfTextInBox == 1)
                                {
                                    s = FormatAsciiForHtmlAppearance(s, true, true);
                                }
                                else if (nUseOfTextInBox == 2)
                                {
                                    s = ReformatStringSoLongestLineIsLimitedInLength
                                        (68, s, false, userHash, responseBodyArrayList);
                                    s = "<pre>" + s + "</pre>";
                                }
                                
                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);

                                s = "Since you are an instructor, you may <a href=\""
                                    + c.sMyIPAddress + "/Default.aspx?beginStrand"
                                    + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "."
                                    + sEventHeading + "." + nEvent + "." + nSyllabus + "\">preview this strand</a>" 
                                    + " whenever you want.";
                                AppendHtmlText("", c.SCREENTEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);
                            }

                            // Surveys repeat the module text pipeline and link to takeSurvey for
                            // the preview.
                            if (nType == 28) 
                            {
                                s = "";
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8), 
                                        true, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        s = ReplaceSerfSpecialCodesInText(sEventText,
                                            userHash, responseBodyArrayList);
                                    }
                                }

                                if (nUseOfTextInBox == 1)
                                {
                                    s = FormatAsciiForHtmlAppearance(s, true, true);
                                }
                                else if (nUseOfTextInBox == 2)
                                {
                                    s = ReformatStringSoLongestLineIsLimitedInLength
                                        (68, s, false, userHash, responseBodyArrayList);
                                    s = "<pre>" + s + "</pre>";
                                }
                                    
                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);

                                s = "Since you are an instructor, you may <a href=\""
                                    + c.sMyIPAddress + "/Default.aspx?takeSurvey"
                                    + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "."
                                    + sEventHeading + "." + nEvent + "." + nSyllabus + "\">preview this survey</a>" 
                                    + " whenever you want.";
                                AppendHtmlText("", c.SCREENTEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);
                            }

                            // Diagnostics follow the same pattern, with a beginDiagnostic preview
                            // link labelled as a self-assessment.
                            if (nType == 29) 
                            {
                                s = "";
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8),
                                        true, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        s = ReplaceSerfSpecialCodesInText(sEventText,
                                            userHash, responseBodyArrayList);
                                    }
                                }

                                if (nUseOfTextInBox == 1)
                                {
                                    s = FormatAsciiForHtmlAppearance(s, true, true);
                                }
                                else if (nUseOfTextInBox == 2)
                                {
                                    s = ReformatStringSoLongestLineIsLimitedInLength
                                        (68, s, false, userHash, responseBodyArrayList);
                                    s = "<pre>" + s + "</pre>";
                                }
                                
                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);

                                s = "Since you are an instructor, you may <a href=\""
                                    + c.sMyIPAddress + "/Default.aspx?beginDiagnostic"
                                    + c.MODULE_LAUNCHED_WHILE_EDITING_SYLLABUS + "."
                                    + sEventHeading + "." + nEvent + "." + nSyllabus + "\">preview this self-assessment</a>" 
                                    + " whenever you want.";
                                AppendHtmlText("", c.SCREENTEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);
                            }

                            ConcludeHtmlDiv("syllabus_editor_module_text"
                                , responseBodyArrayList);
                                
                            ConcludeHtmlDiv("syllabus_editor_module_block"
                                , responseBodyArrayList);
                        }
                        else
                        {
                            // All other types of events are handled here.
                        
                            BeginHtmlDivAsClass("syllabus_editor_cluster_block"
                                , responseBodyArrayList);
                                

                            // All remaining types form clusters; they show the raw event heading
                            // as a label when the column value is below 2.
                            if (nInstructionsFormatting < 2)
                            {
                                BeginHtmlDivAsClass("syllabus_editor_cluster_label"
                                    , responseBodyArrayList);
                                    
                                    
                                AppendHtmlText("", c.COL1TEXTCOLOR, userHash,
                                    sEventHeading, false, responseBodyArrayList);
                                ConcludeHtmlDiv("syllabus_editor_cluster_label"
                                    , responseBodyArrayList);
                            }
                            // Multimedia types (10, 11, 12 and websites) show their content
                            // followed by an icon image.
                            if (nType == 10  ||
                                nType == 11    ||
                                nType == 12    ||
                                nType == c.TYPE_MULTIMEDIA_WEBSITE
                               ) 
                            {
                                BeginHtmlDivAsClass("syllabus_editor_cluster_multimedia"
                                    , responseBodyArrayList);
                                    

                                BeginHtmlDivAsClass("syllabus_editor_cluster_multimedia_icon"
                                    , responseBodyArrayList);
                                    
                                    

                                // Multimedia text carrying the file marker is streamed out through
                                // AppendHtmlLongString instead of being built into a string first.
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    AppendHtmlLongString(sEventText.Substring(8),
                                        true,
                                        c.COL2TEXTCOLOR, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
                                            ReplaceSerfSpecialCodesInText(sEventText,
                                                userHash, responseBodyArrayList),
                                            false, responseBodyArrayList);
                                    }
                                }

                                // All four multimedia types pick the graphic icon and the generic
                                // "AltText" key, overriding the icon chosen for the parameter
                                // summary above.
                                if (nType == 10) 
                                {
                                    sLine = sGraphicIcon;
                                    sType = "AltText";
                                }
                                
                                if (nType == 11) 
                                {
                                    sLine = sGraphicIcon;
                                    sType = "AltText";
                                }
                            
                                if (nType == 12) 
                                {
                                    sLine = sGraphicIcon;
                                    sType = "AltText";
                                }
                            
                                if (nType == c.TYPE_MULTIMEDIA_WEBSITE) 
                                {
                                    sLine = sGraphicIcon;
                                    sType = "AltText";
                                }

                                ConcludeHtmlDiv("syllabus_editor_cluster_multimedia_icon"
                                    , responseBodyArrayList);

                                BeginHtmlDivAsClass("syllabus_editor_cluster_multimedia_text"
                                    , responseBodyArrayList);
                                
                                // Unlike the other icons, this tag is emitted without width or
                                // height attributes.
                                s = "<img src=\"";
                                if (sLine != null) {
                                    if (!sLine.StartsWith("http")) {
                                        s += sSerfWebDirectoryURL;
                                    }
                                }
                                s = s + sLine 
                                    + "\"";
                                s = AppendAltTextTag(s, sType, userHash);
                                s += ">";

                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);
                                ConcludeHtmlDiv("syllabus_editor_cluster_multimedia_text"
                                    , responseBodyArrayList);
                                ConcludeHtmlDiv("syllabus_editor_cluster_multimedia"
                                    , responseBodyArrayList);
                            }
                            else if (nType == c.ITEM_INCLUDE_FILE) 
                            {
                                BeginHtmlDivAsClass("syllabus_editor_cluster_include_file"
                                    , responseBodyArrayList);
                                    
                                    
                                s = sEventText;
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    // Include files resolve the file marker with the flag set to
                                    // false, unlike the other text bodies. Text without the marker
                                    // is passed through unchanged, with no special-code
                                    // replacement.
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8), 
                                        false, userHash, responseBodyArrayList);
                                }

                                // The user ID and level are passed twice, along with course,
                                // syllabus and event, so the include file is produced in the
                                // context of the editing user.
                                OutputIncludeFile(s, nUserID, nUserLevel, 
                                    nCourse, nSyllabus, nEvent, nUserID, nUserLevel,
                                    userHash, responseBodyArrayList);

                                ConcludeHtmlDiv("syllabus_editor_cluster_include_file"
                                    , responseBodyArrayList);
                            }
                            else
                            {
                                // Plain cluster text follows the module pipeline: file marker or
                                // special codes, then the formatting value.
                                BeginHtmlDivAsClass("syllabus_editor_cluster_text"
                                    , responseBodyArrayList);
                                    
                                    
                                s = "";
                                if (sEventText.StartsWith("~~file~~"))
                                {
                                    s = GetSegmentsFromLongStringIntoString(
                                        sEventText.Substring(8), true, userHash, responseBodyArrayList);
                                }
                                else
                                {
                                    if (sEventText.CompareTo("") != 0)
                                    {
                                        s = ReplaceSerfSpecialCodesInText(sEventText,
                                            userHash, responseBodyArrayList);
                                    }
                                }

                                // For embedded assignments, the roster ID and instructor ID are
                                // looked up for each such line before the assignment placeholders
                                // in the text are replaced.
                                if (nType == c.ITEM_EMBEDDED_ASSIGNMENT)
                                {
                                    s = ReplaceEmbeddedAssignmentStringsInString(
                                        s, nUserID.ToString(), nUserLevel.ToString(),
                                        nCourse.ToString(), nSyllabus.ToString(),
                                        roster.getRosterIDforCourse(nCourse, userHash, responseBodyArrayList),
                                        nEvent.ToString(), GetInstructorIDofCourse(nCourse, userHash, responseBodyArrayList),
                                        nUserID, nUserLevel, userHash, responseBodyArrayList);
                                }

                                if (nUseOfTextInBox == 1)
                                {
                                    s = FormatAsciiForHtmlAppearance(s, true, true);
                                }
                                else if (nUseOfTextInBox == 2)
                                {
                                    s = ReformatStringSoLongestLineIsLimitedInLength
                                        (68, s, false, userHash, responseBodyArrayList);
                                    s = "<pre>" + s + "</pre>";
                                }
                                AppendHtmlText("", c.COL2TEXTCOLOR,
                                    userHash, s, false, responseBodyArrayList);

                                ConcludeHtmlDiv("syllabus_editor_cluster_text"
                                    , responseBodyArrayList);
                            }
                            ConcludeHtmlDiv("syllabus_editor_cluster_block"
                                , responseBodyArrayList);
                        }
                    
                        ConcludeHtmlDiv("syllabus_editor_event"
                            , responseBodyArrayList);
                        break;
                }   // end switch nType

                // Sidebar lines also change the page layout as they render: weight 1 hides the
                // default sidebar, 2 moves it below, 3 moves it above, and any other weight leaves
                // it in place. The sidebar text is then added through userHash. Only sidebar lines
                // inside the current window have this effect.
                if (nType == c.ITEM_LEFT_SIDEBAR) 
                {
                    if (nWeight == 1) 
                    {
                        // Force default sidebar to disappear
                        SuppressDefaultLeftSidebar(userHash);
                    }
                    else if (nWeight == 2) 
                    {
                        // Force default sidebar to move below
                        PositionDefaultLeftSidebarBelow(userHash);
                    }
                    else if (nWeight == 3) 
                    {
                        // Force default sidebar to move above
                        PositionDefaultLeftSidebarAbove(userHash);
                    }
                    // The left sidebar text is added whatever the weight value.
                    AddLeftSidebarToLeftSidebarArrayList(sEventText,
                        userHash);
                }
                else if (nType == c.ITEM_RIGHT_SIDEBAR) 
                {
                    // The right sidebar uses the same weight codes as the left one.
                    if (nWeight == 1) 
                    {
                        // Force default sidebar to disappear
                        SuppressDefaultRightSidebar(userHash);
                    }
                    else if (nWeight == 2) 
                    {
                        // Force default sidebar to move below
                        PositionDefaultRightSidebarBelow(userHash);
                    }
                    else if (nWeight == 3) 
                    {
                        // Force default sidebar to move above
                        PositionDefaultRightSidebarAbove(userHash);
                    }
                    AddRightSidebarToRightSidebarArrayList(sEventText,
                        userHash);
                }

                nLinePadded = nLinePadded + 1;
            }

            // Forward navigation is shown only when events remain beyond the window; otherwise the
            // end-of-syllabus controls are drawn instead.
            if (nEnd < syllabusEvents)
            {
                // ***********************************************
                // Show links to other lines:
                // ***********************************************

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                    "Skip ahead", false, responseBodyArrayList);

                countSkippingNumber = nEnd;
                skippingNumber = 0;
                while (countSkippingNumber < syllabusEvents - linesPerStep)
                {
                    countSkippingNumber += linesPerStep;
                    if (skippingNumber * linesPerStep > 0 &&
                        skippingNumber * linesPerStep < 110)
                    {
                        s = " <a href=\"" + c.sMyIPAddress +
                            "/Default.aspx?EditSyllabus:"
                            + (nLine + skippingNumber * linesPerStep) + "\"> " 
                            + (skippingNumber * linesPerStep) + "</a> |";
                        AppendHtmlText("", c.SCREENTEXTCOLOR,
                            userHash, s, false, responseBodyArrayList);
                    }
                    skippingNumber++;
                }
                // The end link starts 10 lines before the last event. Reaching this branch means
                // nLine + 20 is below the total, so the total is at least 21 and the target is at
                // least 11.
                s = " to the <a href=\"" + c.sMyIPAddress 
                    + "/Default.aspx?EditSyllabus:"
                    + (syllabusEvents - linesPerStep) + "\">end</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, s, false, responseBodyArrayList);

                // The index and tool links are repeated below the events so they can be reached
                // without scrolling back up.
                s = "<a href=\"" 
                    + c.sMyIPAddress + "/Default.aspx?BriefEditIndex".ToString() 
                    + "\">Brief Index</a> | ";
                s += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?DetailedEditIndex".ToString() 
                    + "\">Detailed Index</a> | ";
                s += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?AuthorModuleMenu".ToString()
                    + "\">Modules</a>";

                if (c.bActivateTranslations) {
                    s += " | <a href=\"" + c.sMyIPAddress 
                        + "/Default.aspx?AuthorTranslationMenu".ToString() 
                        + "\">Translations</a>";
                }
                s += " | <a href=\"" + c.sMyIPAddress + 
                    "/Default.aspx?SearchReplace".ToString() + "\">Search-Replace</a>";
                s += " | <a href=\"" + c.sMyIPAddress +
                    "/Default.aspx?Indexing".ToString() + "\">Indexing</a>";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }
            else
            {
                // On the final page an outer table holds an inner bordered table whose cell
                // carries edit controls not tied to any existing event. For cell padding 3 the
                // outer first column is 12 wide.
                int col1Width = borderPadding * 4;        
                BeginHtmlSizedTable(c.bCenteringDueToSidebar, 1, 0, col1Width, 0,
                    sTableWidth, "", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

                // The inner table uses the configured border width and padding together with a
                // fixed background colour.
                BeginHtmlSizedTable(c.bCenteringDueToSidebar, borderWidth, 0, borderPadding, 
                    0, "100%", "dddddd", "", responseBodyArrayList);
         
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);

                // Type -1 and event ID -1 mark these controls as belonging to the position after
                // the last line rather than to an event.
                nType = -1;

                // The text and heading are empty because no event is attached to these controls.
                appendHtmlEditSyllabusControls(-1, nType, "", 
                    "", nSyllabus, c.sMyIPAddress,
                    userHash, responseBodyArrayList);

                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }


            // Closes the syllabus_editor div opened before the heading, after the last navigation
            // frame or end table.
            sDiv = "</div> <!-- ends syllabus_editor -->\r";
            responseBodyArrayList.Add(sDiv);
            
            // DIV finished-----  

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            // Do not make this instructor dependent, since it
            // applies to all users:

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
                responseBodyArrayList);
        }
    }
}
