/*
 * Renders and processes two ways of setting how syllabus events are indexed for the user's current
 * course: a per-event form and a per-type wizard. Each display entry point checks that userHash
 * holds a nonzero Course. Its Guts method then writes an HTML form into responseBodyArrayList that
 * posts back to Default.aspx as RunIndexingWizard or RunTypeIndexWizard, with a syllabus view
 * embedded for the settings. The two Run methods read the posted fields from the HttpRequest in
 * userHash and issue UPDATE statements on the events table. They stop at the first update that
 * touches no rows. On success both reload the syllabus into the HttpContext cache and show a
 * feedback message with links to the related editing pages.
 */
using sourceCode = Serf.c;
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
    public partial class Records : Utility
    {
        /// <summary>
        /// Entry point for the type wizard page. A Course of 0 in userHash means no course is
        /// connected, so only the error is shown. Otherwise the guts are written first, then the
        /// user's option links, and the spacer table opened inside the guts is closed last, which
        /// is why these three calls keep this order.
        /// </summary>
        public void displayTypeIndexWizardForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            // Cast to int, so userHash must hold a boxed int under Course; a missing entry makes
            // the unboxing throw.
            int intCourseID = (int)userHash["Course"];
            if (intCourseID == 0)
            {
                DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            else
            {
                displayGutsOfTypeIndexWizardForm(intCourseID, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, sourceCode.bCenteringDueToSidebar, responseBodyArrayList);
                ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
            }
        }

        /// <summary>
        /// Writes the type wizard form for intCourseID. The fields posted with this form are what
        /// RunTypeIndexWizard parses. If the course has no syllabus, a feedback message replaces
        /// the rest, and the method returns with the tables opened at the start still open.
        /// </summary>
        public void displayGutsOfTypeIndexWizardForm(int intCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            string strSQL = "";
            string strCmd = "";
            string strUserBrowsetaskColumnOrEmpty = "";
            string usersMenuChoicesCol1bgValue = (string)userHash["Col1BG"];
            string usersAdminstarskColor1BG = (string)userHash["FillColor1"];
            ArrayList itemDetailHashArrayList = new ArrayList();
            ArrayList itemDetailWidthArrayList = new ArrayList();
            ArrayList itemDetailAlignArrayList = new ArrayList();
            String usersColCellPadding = (String)userHash["ColCellPadding"];
            int contentPadding = 0;
            // ColCellPadding is optional: null or empty keeps the padding at 0, while a
            // non-numeric string makes Convert.ToInt32 throw a FormatException.
            if ((usersColCellPadding != null) && (usersColCellPadding.CompareTo("") != 0))
            {
                contentPadding = Convert.ToInt32(usersColCellPadding);
            }
            // Form action. sMyIPAddress prefixes every link in this file, so they all point at the
            // same site root.
            strCmd = sourceCode.sMyIPAddress + "/Default.aspx?RunTypeIndexWizard";
            // This call receives responseBodyArrayList, so any output it adds lands before the
            // form opens.
            GetFullNameOfCourse(intCourseID, userHash, responseBodyArrayList);

            BeginHtmlForm("post", false, strCmd, responseBodyArrayList);

            // Opens the spacer table that the caller closes with
            // ConcludeHtmlSpacerTableAndRowAndColumn. The sized table, row and cell opened next
            // are closed by the literal markup near the end.
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Type Indexing Wizard", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlSizedTable(true, 1, 0, contentPadding, 0, "", (string)userHash["FillColor2"], "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "Use this Wizard when you want to change the course's indexing", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "according to the type of events on its syllabus.", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "To change the indexing of individual items on the syllabus,", true, responseBodyArrayList);
            // Link to the per-event form, for changes to single syllabus items rather than whole
            // types.
            strUserBrowsetaskColumnOrEmpty = "use the <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?Indexing\">Indexing Utility</a>.";
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, strUserBrowsetaskColumnOrEmpty, true, responseBodyArrayList);

            int intSyllabusID = 0;
            // The course ID is an int, so it is concatenated straight into the query text. A null
            // reader or no matching row leaves intSyllabusID at 0.
            strSQL = "Select SyllabusID from Courses where CourseID = " + intCourseID;
            SqlDataReader rdre = SubmitSqlExecuteReader(strSQL, true, userHash);
            if (rdre != null)
            {
                if (rdre.Read())
                {
                    intSyllabusID = (int)rdre["SyllabusID"];
                }
                rdre.Close();
            }

            // 0 covers both an unassigned syllabus and a failed lookup. Either way no editing
            // controls are written and the form gets no submit button.
            if (intSyllabusID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Syllabus Assigned", "There is no syllabus assigned to this course.",
                    "Therefore, you cannot modify its index at this time.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Inner table in the Col1BG colour that frames the syllabus view; ConcludeHtmlTable
            // closes it right after the view.
            BeginHtmlSizedTable(false, 1, 0, 5, 0, "", usersMenuChoicesCol1bgValue, "", responseBodyArrayList);

            Syllabus syllabus = new Syllabus();
            // Renders the syllabus for this wizard. It differs from the per-event form's call only
            // in that the last flag before userHash is true instead of the one before it.
            syllabus.viewSyllabus(9, 0, null, false, false, false, true, userHash, responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "Click the Index button to make the settings take effect.", true, responseBodyArrayList);

            // Submitting posts every field in the form to RunTypeIndexWizard. Unlike the per-event
            // form, no CourseID or SyllabusID field is added, so the handler relies on the
            // Syllabus entry in userHash.
            AppendHtmlSubmitButton("Index", true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);

            // Closes the cell, row and sized table opened at the top of the form, before the form
            // itself is concluded.
            string closingCellAndTable = "</td></tr></table>";
            responseBodyArrayList.Add(closingCellAndTable);

            ConcludeHtmlForm(false, responseBodyArrayList);

        }

        /// <summary>
        /// Entry point for the per-event indexing page. The command IndexingAll sets bSelectAll,
        /// which is handed to the guts together with the course; a Course of 0 shows the
        /// not-connected error instead.
        /// </summary>
        public void displayIndexingForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            bool bSelectAll = false;
            string strCommand = (string)userHash["Command"];
            if (strCommand.Equals("IndexingAll"))
            {
                bSelectAll = true;
            }
            int intCourseID = (int)userHash["Course"];
            if (intCourseID == 0)
            {
                DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            else
            {
                displayGutsOfIndexingForm(intCourseID, bSelectAll, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, sourceCode.bCenteringDueToSidebar, responseBodyArrayList);
                ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
            }
        }

        /// <summary>
        /// Writes the per-event indexing form. It is laid out like the type wizard form but posts
        /// to RunIndexingWizard, carries longer instructions, and appends CourseID and SyllabusID
        /// fields after the submit button.
        /// </summary>
        public void displayGutsOfIndexingForm(int intCourseID, bool bSelectAll, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            string strSQL = "";
            string strCmd = "";
            string strUserBrowsetaskColumnOrEmpty = "";
            string usersMenuChoicesCol1bgValue = (string)userHash["Col1BG"];
            string usersAdminstarskColor1BG = (string)userHash["FillColor1"];
            ArrayList itemDetailHashArrayList = new ArrayList();
            ArrayList itemDetailWidthArrayList = new ArrayList();
            ArrayList itemDetailAlignArrayList = new ArrayList();
            String usersColCellPadding = (String)userHash["ColCellPadding"];
            int contentPadding = 0;
            if ((usersColCellPadding != null) && (usersColCellPadding.CompareTo("") != 0))
            {
                contentPadding = Convert.ToInt32(usersColCellPadding);
            }
            strCmd = sourceCode.sMyIPAddress + "/Default.aspx?RunIndexingWizard";
            GetFullNameOfCourse(intCourseID, userHash, responseBodyArrayList);

            BeginHtmlForm("post", false, strCmd, responseBodyArrayList);

            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Indexing", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlSizedTable(true, 1, 0, contentPadding, 0, "", (string)userHash["FillColor2"], "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "Listed below is the current state of the indexing in this course.", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "If you want to change the state of an event's indexing,", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "use its menu to select what you want. Then click the Index", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "button to make the changes take effect.", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose \"tabbed\" when you want to make", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "a heading appear on the home page menu's tabs. All subsequent entries", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "appear inside that tab until the next heading you mark as tabbed.", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "To make a different label appear in the index, type the alternate label", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "into the blank following the title it is replacing.", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "To make a custom icon appear in the index, type the alternate icon", true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "into the blank following the default icon it is replacing.", true, responseBodyArrayList);
            // Cross-link back to the type wizard, split over two text lines like the other
            // instructions.
            strUserBrowsetaskColumnOrEmpty = "Use the <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?TypeIndexWizard\">Type Indexing Wizard</a> when you want";
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, strUserBrowsetaskColumnOrEmpty, true, responseBodyArrayList);
            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "to change the indexing based on syllabus item types.", true, responseBodyArrayList);

            int intSyllabusID = 0;
            strSQL = "Select SyllabusID from Courses where CourseID = " + intCourseID;
            SqlDataReader rdre = SubmitSqlExecuteReader(strSQL, true, userHash);
            if (rdre != null)
            {
                if (rdre.Read())
                {
                    intSyllabusID = (int)rdre["SyllabusID"];
                }
                rdre.Close();
            }

            // Same rule as the type wizard: a missing or unreadable syllabus ID ends the form
            // early with only a feedback message.
            if (intSyllabusID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Syllabus Assigned", "There is no syllabus assigned to this course.",
                    "Therefore, you cannot modify its index at this time.", "", "", userHash, responseBodyArrayList);
                return;
            }

            BeginHtmlSizedTable(false, 1, 0, 5, 0, "", usersMenuChoicesCol1bgValue, "", responseBodyArrayList);

            Syllabus syllabus = new Syllabus();
            // Same call as in the type wizard, except that the flag before the last one is true.
            // RunIndexingWizard looks for fields named Indexing, IndexLabel and IndexIcon followed
            // by each event ID, so those are the names the posted inputs must use.
            syllabus.viewSyllabus(9, 0, null, false, false, true, false, userHash, responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "Click the Index button to make the settings take effect.", true, responseBodyArrayList);

            AppendHtmlSubmitButton("Index", true, responseBodyArrayList);
            // Posts the course and syllabus IDs with the form. RunIndexingWizard itself takes the
            // syllabus from userHash rather than from these fields.
            AppendHtmlField(null, 3, "CourseID", intCourseID.ToString(), 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", intSyllabusID.ToString(), 0, 0, false, responseBodyArrayList);

            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);

            string closingCellAndTable = "</td></tr></table>";
            responseBodyArrayList.Add(closingCellAndTable);

            ConcludeHtmlForm(false, responseBodyArrayList);

        }

        /// <summary>
        /// Applies the per-event form. It walks the cached list of event IDs for the Syllabus in
        /// userHash and, for each ID, looks for the posted fields Indexing&lt;ID&gt;,
        /// IndexLabel&lt;ID&gt; and IndexIcon&lt;ID&gt;. Events without a usable Indexing value are
        /// left untouched.
        /// </summary>
        public void RunIndexingWizard(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Syllabus SyllabusBeingEdited = new Syllabus();
            int mySyllabus = (int)userHash["Syllabus"];
            string strBriefEditMenu = "";

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            ArrayList EventEventIDsArrayList = null;
            // The event ID list lives in the HttpContext cache under a key built from the syllabus
            // ID, for example Syllabus15EventEventIDArrayList for syllabus 15. If the key is
            // absent, loadSyllabusIntoCache is called to fill it before the cast below.
            if (httpContext.Cache["Syllabus" + mySyllabus + "EventEventIDArrayList"] == null)
            {
                SyllabusBeingEdited.loadSyllabusIntoCache(true, mySyllabus, userHash, responseBodyArrayList);
            }
            EventEventIDsArrayList = (ArrayList)httpContext.Cache["Syllabus" + mySyllabus + "EventEventIDArrayList"];

            for (int i = 0; i < EventEventIDsArrayList.Count; i++)
            {
                int formItemIndex = (int)EventEventIDsArrayList[i];
                string selectorStr = "";
                selectorStr = httpRequest["Indexing" + formItemIndex];
                string selectorIndexLabel = httpRequest["IndexLabel" + formItemIndex];
                string selectorIndexIcon = httpRequest["IndexIcon" + formItemIndex];
                int indexingValue;
                // The update runs only when the Indexing field was posted, is non-empty and parses
                // as an int. Example: for event 42 with Indexing42=1, the statement sets Indexing
                // = 1 on the row with EventID = 42. It also sets IndexLabel and IndexIcon to the
                // posted IndexLabel42 and IndexIcon42 texts after
                // ConvertCriticalCharsToHtmlHexCodes.
                if ((selectorStr != null) && (selectorStr.Length > 0) && int.TryParse(selectorStr, out indexingValue))
                {
                    string sqlStr = "update events set Indexing = " + indexingValue
                        + ", IndexLabel = '" + ConvertCriticalCharsToHtmlHexCodes(selectorIndexLabel)
                        + "', IndexIcon = '" + ConvertCriticalCharsToHtmlHexCodes(selectorIndexIcon)
                        + "' where EventID = " + formItemIndex;
                    int numRecordsAffected = SubmitSQLExecuteNonQuery(sqlStr, userHash);
                    // When no row was updated, the error shows the SQL text and the method returns
                    // at once. Updates already made stay in the table, and the cache reload below
                    // is skipped.
                    if (numRecordsAffected == 0)
                    {
                        AppendHtmlTotalFeedbackMessage("Indexing Wizard Failed", "The indexing wizard encountered an error trying" +
                            " to run the SQL command:", sqlStr, "Please report this to your Serf system administrator.", "", userHash, responseBodyArrayList);
                        return;
                    }
                }
            }

            // Read this syllabus back into cache again:
            SyllabusBeingEdited.loadSyllabusIntoCache(true, mySyllabus, userHash, responseBodyArrayList);

            // Links shown under the success message; Translations appears only when
            // bActivateTranslations is on. RunTypeIndexWizard builds the identical menu.
            strBriefEditMenu = "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a> | ";
            strBriefEditMenu = strBriefEditMenu + "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a> | ";
            strBriefEditMenu = strBriefEditMenu + "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?AuthorModuleMenu\">Modules</a>";
            if (sourceCode.bActivateTranslations)
            {
                strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?AuthorTranslationMenu\">Translations</a>";
            }
            strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?SearchReplace\">Search-Replace</a>";
            strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?Indexing\">Indexing</a>";

            AppendHtmlTotalFeedbackMessage("Indexing Succeeded", "The indexing utility completed making all the changes you requested.",
                "", strBriefEditMenu, "", userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Applies the type wizard form. Rather than looking fields up by name, it flattens every
        /// posted field into one key=value&amp; string and then consumes the fields in pairs. The
        /// first field of a pair gives the type (its key after the first four characters) and the
        /// indexing value (its value); the second gives the icon (its value). Each pair becomes one
        /// UPDATE of every event in the syllabus with that type.
        /// </summary>
        public void RunTypeIndexWizard(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Syllabus SyllabusBeingEdited = new Syllabus();
            int mySyllabus = (int)userHash["Syllabus"];
            string strBriefEditMenu = "";

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];

            string theQuery = "";
            // Keys and values pass through ConvertHtmlHexCodesToChars before joining. The check at
            // the end is true on every pass, so each pair, the last included, is followed by &.
            // The parser below needs that & to find the end of each first value.
            for (int i = 0; i < httpRequest.Form.Count; i++)
            {
                string theKey = httpRequest.Form.GetKey(i);
                string convKey = ConvertHtmlHexCodesToChars(theKey, true);
                theQuery = theQuery + convKey;
                theQuery = theQuery + "=";
                string theValue = httpRequest.Form.Get(theKey);
                string convValue = ConvertHtmlHexCodesToChars(theValue, true);
                theQuery = theQuery + convValue;
                if (i < httpRequest.Form.Count)
                {
                    theQuery = theQuery + "&";
                }
            }

            // Parse state: nextRecordsampInxd is where the next pair starts, and equalInxd and
            // ampInxd are the = and & found from there. indexingCode and typeCode hold the first
            // field's key and value, and theIcon holds the second field's value.
            string indexingCode = "-1";
            string typeCode = "-1";
            string theIcon = "";
            string theQueryPost4equals = "";
            int equalInxd = -1;
            int ampInxd = -1;
            int nextRecordsampInxd = 0;
            bool outOfRecords = false;
            while (!outOfRecords)
            {
                // Example: with theQuery abcd12=3&name=pic.gif&, the first pass takes key abcd12
                // and value 3, then skips to the next =. It takes pic.gif and moves past the
                // second &, so the next IndexOf finds no = and the loop ends.
                equalInxd = theQuery.IndexOf("=", nextRecordsampInxd);
                if (equalInxd == -1)
                {
                    outOfRecords = true;
                    break;
                }
                else
                {
                    indexingCode = theQuery.Substring(nextRecordsampInxd, equalInxd - nextRecordsampInxd);
                    // Parsing also stops when the rest of the query is exactly data=some&, so that
                    // trailing field is never treated as a pair.
                    if (theQuery.Substring(nextRecordsampInxd) == "data=some&")
                    {
                        outOfRecords = true;
                        break;
                    }

                    // The type number is whatever follows the first four characters of the key;
                    // abcd12 yields 12.
                    theQueryPost4equals = indexingCode.Substring(4);
                    ampInxd = theQuery.IndexOf("&", equalInxd);
                    // A first field without a following & cannot be split. A message is written,
                    // the field frame is concluded and the option links appended before returning;
                    // earlier updates stand.
                    if (ampInxd == -1)
                    {
                        AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "The type indexing wizard failed because the parsing was" +
                            " invalid on the first syntax check", false, responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        AppendHtmlBreak(responseBodyArrayList);
                        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, sourceCode.bCenteringDueToSidebar, responseBodyArrayList);
                        return;
                    }
                    typeCode = theQuery.Substring(equalInxd + 1, ampInxd - (equalInxd + 1));
                    nextRecordsampInxd = ampInxd + 1;

                    // The second field's key is skipped: only the text after its = and up to the
                    // next & becomes theIcon.
                    equalInxd = theQuery.IndexOf(("="), nextRecordsampInxd);
                    if (equalInxd == -1)
                    {
                        AppendHtmlText("", sourceCode.SCREENTEXTCOLOR, userHash, "The type indexing wizard failed because the parsing was" +
                            " invalid on the second syntax check", false, responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                        AppendHtmlBreak(responseBodyArrayList);
                        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, sourceCode.bCenteringDueToSidebar, responseBodyArrayList);
                        return;
                    }
                    ampInxd = theQuery.IndexOf(("&"), equalInxd);
                    if (ampInxd == -1)
                    {
                        // assume it's the last query item, since we have indexing and type...
                        outOfRecords = true;
                        theIcon = theQuery.Substring(equalInxd + 1);
                    }
                    else
                    {
                        theIcon = theQuery.Substring(equalInxd + 1, ampInxd - (equalInxd + 1));
                        nextRecordsampInxd = ampInxd + 1;
                    }

                    int indexingValue;
                    int typeValue;
                    // Note the crossing: typeCode, the first field's value, is parsed into
                    // indexingValue, while theQueryPost4equals, the key suffix, becomes typeValue.
                    // In the earlier example, abcd12=3 gives Indexing 3 for Type 12.
                    if (!int.TryParse(typeCode, out indexingValue) || !int.TryParse(theQueryPost4equals, out typeValue))
                    {
                        AppendHtmlTotalFeedbackMessage("Indexing Wizard Failed", "The indexing wizard found an invalid indexing or type value.",
                            "", "Please report this to your Serf system administrator.", "", userHash, responseBodyArrayList);
                        return;
                    }

                    // One statement updates every event of that type in the syllabus from
                    // userHash. The icon goes through ConvertHtmlHexCodesToChars a second time,
                    // here with apostrophe escaping enabled.
                    string sqlStr = "update events set Indexing = " + indexingValue
                        + ", IndexIcon = '" + ConvertHtmlHexCodesToChars(theIcon, /*bool bEscapeApostrophes*/ true)
                        + "' where SyllabusID = " + mySyllabus
                        + " and Type = " + typeValue;
                    int numRecordsAffected = SubmitSQLExecuteNonQuery(sqlStr, userHash);
                    // No matching rows, for example a type with no events in this syllabus, aborts
                    // the whole run with the SQL shown. Later pairs are not applied and the cache
                    // is not reloaded.
                    if (numRecordsAffected == 0)
                    {
                        AppendHtmlTotalFeedbackMessage("Indexing Wizard Failed", "The indexing wizard encountered an error trying" +
                            " to run the SQL command:", sqlStr, "Please report this to your Serf system administrator.", "", userHash, responseBodyArrayList);
                        return;
                    }

                }
            }

            // Read this syllabus back into cache again:
            SyllabusBeingEdited.loadSyllabusIntoCache(true, mySyllabus, userHash, responseBodyArrayList);

            // Same link menu as RunIndexingWizard; the success message adds a link back to the
            // type wizard itself.
            strBriefEditMenu = "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?BriefEditIndex\">Brief Index</a> | ";
            strBriefEditMenu = strBriefEditMenu + "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?DetailedEditIndex\">Detailed Index</a> | ";
            strBriefEditMenu = strBriefEditMenu + "<a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?AuthorModuleMenu\">Modules</a>";
            if (sourceCode.bActivateTranslations)
            {
                strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?AuthorTranslationMenu\">Translations</a>";
            }
            strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?SearchReplace\">Search-Replace</a>";
            strBriefEditMenu = strBriefEditMenu + " | <a href=\"" + sourceCode.sMyIPAddress + "/Default.aspx?Indexing\">Indexing</a>";

            AppendHtmlTotalFeedbackMessage("Type Indexing Succeeded", "The <a href=\""
                + sourceCode.sMyIPAddress + "/Default.aspx?TypeIndexWizard\">type indexing wizard</a> completed making all the changes you requested.",
                "<br>", strBriefEditMenu, "", userHash, responseBodyArrayList);
        }
    }
}
