/*
 * Builds the pages for renaming and searching the ezines of the current affinity group, plus the
 * handler that applies a rename. Each method appends HTML pieces, in order, to
 * responseBodyArrayList through the Begin/Conclude and Append helpers. The order of those calls is
 * what nests the bounding, dialog and lister tables. The rename flow runs in three steps: a list
 * page whose links carry an ezine ID, a form that posts that ID with a new title, and
 * RenameAffinityEzine, which checks that the ezine belongs to the current group before updating
 * EzineIndex and confirming. The search form writes keyword, AND and NOT inputs plus the EzineID,
 * either as its own posted form or as part of an outer control's postback. All four methods take
 * userHash, from which the current affinity, ezine and request are read.
 */
using System;
using System.Net.Mail;
using System.Web;
using System.Web.Mail;
using System.Drawing.Imaging;
using System.Collections;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Xml.XPath;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Lists the ezines whose EzineIndex row has the affinity parent type and the current
        /// affinity as parent. Entries are numbered from 1, and each name links to
        /// RenameAffinityEzine.&lt;EzineID&gt; so the form page receives the ID. The group
        /// management menu and the current group menu follow the list.
        /// </summary>
        public void DisplayRenameAffinityEzineMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The current affinity ID is used twice: to fetch the page heading and to filter the
            // query below.
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

            // Holds the ID of the row being read, and is reused in the output loop for the ID of
            // the entry being written.
            int iEzineID = -1;
            String sTitle = "";
            String hbLine = "";

            // The two lists run in parallel: index i of the name list and index i of the ID list
            // describe the same ezine. Both are added to in the same loop pass so the indexes stay
            // aligned.
            ArrayList sEzineNameArrayList = new ArrayList();
            ArrayList iEzineIDArrayList = new ArrayList();

            // Selects only ezines whose parent type is the affinity code and whose parent is the
            // current affinity. The ID is an int, so only digits are concatenated into the query.
            String sSql = "Select EzineID, Title from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID
                + " and ParentID = " + iAffinityID;
            // When no reader is returned, both lists stay empty and the page still renders its
            // headings with an empty lister table.
            SqlDataReader rdr1 = SubmitSqlExecuteReader(sSql, true, userHash);
            if (rdr1 != null)
            {
                while (rdr1.Read())
                {
                    iEzineID = (int)rdr1["EzineID"];
                    iEzineIDArrayList.Add(iEzineID);
                    sTitle = (string)rdr1["Title"];
                    // A null title is stored as an empty string so the name list still gets one
                    // entry for each ID.
                    if (sTitle != null)
                    {
                        sTitle = sTitle.Trim();
                    }
                    else
                    {
                        sTitle = "";
                    }
                    sEzineNameArrayList.Add(sTitle);
                }
                // The reader is closed once every row has been copied into the lists; the
                // rendering below works from the lists alone.
                rdr1.Close();
            }


            // The bounding table row and column opened here wrap the whole page and are concluded
            // by ConcludeHtmlAffinityBoundingTableRowAndColumn near the end.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // The inner dialog table's first row holds only the section heading; its column and
            // row are closed right after.
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            hbLine = "<span class=\"AffinityHeading3\">Rename an Ezine in This Group</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the libraries in this group. ", false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of an ezine to rename it, or scroll down for other options.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The lister table holds one row per ezine, with a right-aligned number column and a
            // left-aligned name column.
            BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

            // Worked example: for the second ezine, with ID 17, the loop writes "2.&nbsp;" in the
            // right column and a link to /Default.aspx?RenameAffinityEzine.17 in the left column.
            for (int i=0; i<sEzineNameArrayList.Count; i++)
            {
                iEzineID = (int)iEzineIDArrayList[i];

                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                hbLine = "" + (i + 1) + ".&nbsp;";
                BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                // The stored title goes through ConvertHtmlHexCodesToChars and then HtmlEncode, so
                // markup characters in the name show as text inside the link instead of being
                // parsed as HTML.
                hbLine = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?RenameAffinityEzine."
                    + iEzineID + "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)sEzineNameArrayList[i], false)) + "</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            }
            // Closes the lister table; the next two calls close the center column and row opened
            // just before the table.
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // The group management menu comes first, then the current group's menu laid out in two
            // columns.
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Appends the user-type and level options last, centered according to the sidebar
            // setting in c.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Shows a form that posts to /Default.aspx?renameAffinityEzine. It carries a Title input
        /// prefilled with the current name and an EzineID field holding sEzineID.
        /// RenameAffinityEzine reads both names back from the request, so they must match there.
        /// </summary>
        public void DisplayRenameAffinityEzineForm(String sEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // "-1" is the title shown when sEzineID is not an integer or when the lookup returns
            // nothing. It appears both in the message and in the prefilled field.
            String sTitle = "-1";
            int iEzineID;
            // Only the parsed integer is placed in the query. For example, "17" looks up EzineID =
            // 17, while "abc" skips the lookup and keeps "-1".
            if (int.TryParse(sEzineID, out iEzineID))
            {
                String sSql = "select Title from EzineIndex where EzineID = " + iEzineID;
                Object o = SubmitSqlExecuteScalar(sSql, userHash);
                // A null result leaves the default title in place.
                if(o != null)
                {
                    sTitle = (string)o;
                }
            }
            // Encoded once here, so the sentence at the top of the form and the Title field's
            // value show the same text.
            sTitle = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTitle, false));


            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // Opens the form inside the inner dialog table, so the heading, field, button and
            // EzineID field below all belong to it.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?renameAffinityEzine", responseBodyArrayList);
            String hbLine = "<span class=\"AffinityHeading3\">Rename an Ezine</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            hbLine = "You have asked to rename the ezine entitled " + sTitle + ".<p>Please type the new name into the blank below, and then click the Rename button.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // Prefills the Title input with the current name so the user edits it rather than
            // retyping it.
            AppendHtmlField("", 1, "Title", sTitle, 60, 80, true, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Rename", false, responseBodyArrayList);
            // The EzineID field gets the raw sEzineID string as received, not the parsed value;
            // the handler parses it again.
            AppendHtmlField(null, 3, "EzineID", sEzineID, 0 , 0, true, responseBodyArrayList);
            // Ends the form after the Rename button and the EzineID field, so both are submitted
            // together.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // The ezine menu and the group menu are separated by a 5-unit spacer.
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Handles the posted rename in five steps: read the fields, reject blanks, confirm the
        /// ezine belongs to the current affinity, update the title, then render a confirmation.
        /// Each failure appends one feedback message and returns before any page layout is begun.
        /// </summary>
        public void RenameAffinityEzine(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The request is taken from userHash. The HttpRequest indexer looks up a name across
            // the query string, form, cookies and server variables, so the values may come from
            // any of these.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            String sEzineID = httpRequest["EzineID"];
            String sTitle = httpRequest["Title"];

            // The old title is fetched before the update so the confirmation can show both names.
            // It is fetched even when the checks below reject the request.
            String ezineOriginalTitle = GetEzineTitle(sEzineID, userHash, responseBodyArrayList);


            // Only null or empty strings are rejected; a title of spaces passes this check.
            if (sEzineID == null || sEzineID.CompareTo("") == 0 || sTitle == null || sTitle.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Rename an Ezine", "A field was left blank on the confirmation form.", 
                    "The ezine cannot be renamed.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String sSql;
            Object o = null;
            int iEzineID;
            // A non-integer sEzineID leaves o null, so it is rejected with the same message as an
            // ezine from another group.
            if (int.TryParse(sEzineID, out iEzineID))
            {
                // Returns a row only when the ezine's parent is the current affinity. A non-null
                // scalar is taken as proof of membership before any update runs.
                sSql = "Select * from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID
                    + " and ParentID = " + iAffinityID + " and EzineID = " + iEzineID;
                o = SubmitSqlExecuteScalar(sSql, userHash);
            }
            if(o == null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Denied", "You may not renamne this ezine because", 
                    "you are not in the group to which the ezine belongs.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The new title is converted with ConvertCriticalCharsToHtmlHexCodes, and any single
            // quote left afterwards is doubled so it stays inside the SQL string literal; a
            // remaining ' becomes ''.
            sSql = "update EzineIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle).Replace("'", "''") + "' where EzineID = " + iEzineID;
            int iResult = SubmitSQLExecuteNonQuery(sSql, userHash);
            // A count of zero affected rows is reported to the user as an SQL error and ends the
            // request.
            if (iResult == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Failed", "The renaming failed due to an SQL error.", 
                    "Please report this error to your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // From here on the rename has been stored and the confirmation page is built.
            String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
        
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            String hbLine = "<span class=\"AffinityHeading3\">Ezine Renamed</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // The new title is HTML-encoded from the raw request value, not from the converted
            // stored form. The old title is inserted exactly as GetEzineTitle returned it.
            hbLine = "The ezine entitled \"" + ezineOriginalTitle + "\" was renamed \"" + HttpUtility.HtmlEncode(sTitle) + "\" as you requested.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);

            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // The group management menu gets its own centered row; the current group's menu
            // follows in a left-aligned row.
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // The user options are appended after the bounding table is closed, as on the other
            // pages here.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Writes the search form for the current ezine. When bThisIsEzineControl is false, the
        /// method opens and closes its own form posting to /Default.aspx?searchEzine, uses a plain
        /// submit button, and appends the group menu and user options. When it is true, no form
        /// tags are written, the Find button posts back with the UniqueID from userHash and
        /// "searchEzine", and only the ezine menu is added.
        /// </summary>
        public void DisplaySearchAffinityEzineForm(bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // An ID of -1 means there is no current ezine and selects the message branch below.
            int iEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
            String sEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);
            String hbLine = "";
            
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            if (!bThisIsEzineControl)
            {
                // The form tag is written only in standalone mode; in control mode this method
                // writes no form tags.
                BeginHtmlForm("post", false, c.sMyIPAddress + "/Default.aspx?searchEzine", responseBodyArrayList);
            }

            // With no current ezine, only a short message in a lister table is shown in place of
            // the search fields.
            if (iEzineID == -1)
            {
                AppendHtmlHeadingWithStyle("Search the Ezine", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                hbLine = "You cannot search the ezine because it no longer exists.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }
            else
            {
                int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
                String sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
                // Shows both the group title and the ezine title as headings over the search
                // dialog.
                AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Ezine", sEzineTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                hbLine = "<span class=\"AffinityHeading3\">Search the Ezine</span>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
                hbLine = "To search this ezine, type the word or phrase for which you want to search. Before"
                    + " you click the Find button, you can further define the search by specifying other words"
                    + " either to include (via AND) or exclude (via NOT) from the search.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                hbLine = "Enter the word or phrase you seek:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                // The main search phrase is posted under the name Keyword.
                AppendHtmlTextArea("Keyword", 2, 50, "", true, true, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                hbLine = "You may enter other words to limit the search further:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", false, responseBodyArrayList);
                // The AND inputs are posted as And1 and And2, each 14 wide, next to their labels.
                AppendHtmlField(null, 1, "And1", null, 14, 0, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", false, responseBodyArrayList);
                AppendHtmlField(null, 1, "And2", null, 14, 0, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                hbLine = "Use the Not fields if you want to exclude items from the search:";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", false, responseBodyArrayList);
                // The NOT inputs are posted as Not1 and Not2, laid out like the AND row.
                AppendHtmlField(null, 1, "Not1", null, 14, 0, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", false, responseBodyArrayList);
                AppendHtmlField(null, 1, "Not2", null, 14, 0, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                hbLine = "Click the Find button when you are ready to perform the search.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, hbLine, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
                // The button depends on the mode: a postback button tied to the UniqueID in
                // userHash and the "searchEzine" action in control mode, a plain submit button
                // otherwise.
                if (bThisIsEzineControl)
                {
                    String sPostvariableUniqueID = (String)userHash["UniqueID"];
                    AppendHtmlSubmitButtonForPostback("Find", false, sPostvariableUniqueID, "searchEzine", responseBodyArrayList);
                }
                else
                {
                    AppendHtmlSubmitButton("Find", false, responseBodyArrayList);
                }
                // EzineID is written in both modes and holds the current ezine ID that was looked
                // up at the start, not a value from the request.
                AppendHtmlField(null, 3, "EzineID", iEzineID.ToString(), 0, 0, true, responseBodyArrayList);
                if (!bThisIsEzineControl)
                {
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }
                
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            }

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // The ezine menu is added in both modes; the spacer, group menu and user options
            // follow only in standalone mode.
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);

            if (!bThisIsEzineControl)
            {
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                // In control mode the bounding table is closed without appending the group menu or
                // the user options.
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
        }
    }
}
