/*
 * Renders HTML fragments into the response list for two kinds of page. The main one lists the
 * issues of one ezine whose title or summary match the search words taken from the HttpRequest
 * kept in the per-user hashtable. That search first tries a full-text CONTAINS query and falls
 * back to a CHARINDEX substring query when the first attempt throws or returns no reader. The
 * other four methods each show a fixed notice that an ezine action is not yet available. Every
 * method builds nested table markup through paired Begin and Conclude helpers, and the hashtable
 * and list are passed along to each helper, so the calls must stay in balanced order for the page
 * to render.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
    /// <summary>
    /// The Affinity (Discussion) option contains all the stuff implementing discussion
    /// groups and listers.
    /// </summary>
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Purpose:	To provide keyword and phrase searching of EzIssue titles and summaries
        ///				in a Serf Ezine.
        /// </summary>
        public void SearchAffinityEzine(bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // bThisIsEzineControl decides how result links navigate and whether the group menu and
            // user options end the page. The cast assumes userHash holds the current HttpRequest
            // under the key HttpRequest.
            System.Web.HttpRequest currentHttpRequest = (System.Web.HttpRequest)userHash["HttpRequest"];

            string formValue;
            string sqlString;

            // Keyword is the main term, And1 and And2 must also match, and Not1 and Not2 must not
            // match. Any of them is null when that field was not posted.
            string sKeyword = currentHttpRequest["Keyword"];
            string sAnd1 = currentHttpRequest["And1"];
            string sAnd2 = currentHttpRequest["And2"];
            string sNot1 = currentHttpRequest["Not1"];
            string sNot2 = currentHttpRequest["Not2"];

            // Kept as the raw request string, because it goes into the title lookup and into
            // result links; only a parsed integer copy goes into the SQL.
            string sEzineID = currentHttpRequest["EzineID"];
            string sFolderTitle = "";

            // Looked up before the empty-keyword check because both the early notice and the
            // results page show the group title in their heading.
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

            // if the user left the keyword text box empty, then show a message and don't
            // perform the search
            if (sKeyword == null || sKeyword.CompareTo("") == 0)
            {
                // if no other fields filled, display a specific large message
                if ((sAnd1 == null || sAnd1.CompareTo("") == 0)
                    && (sAnd2 == null || sAnd2.CompareTo("") == 0)
                    && (sNot1 == null || sNot1.CompareTo("") == 0)
                    && (sNot2 == null || sNot2.CompareTo("") == 0))
                {
                    // Reached only when all five fields are null or empty. If the keyword is empty
                    // but any other field has text, the search still runs with those other terms.
                    sFolderTitle = GetEzineTitle(sEzineID, userHash, responseBodyArrayList);

                    // Opens the outer bounding row and cell; the matching close comes at the end
                    // of this branch, after the dialog tables nested inside it are closed.
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                    AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Ezine", sFolderTitle, "AffinityBoundingTable",
                                                        userHash, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                    // Opens the dialog table and its inner table for the centered heading; the
                    // rows added after it use the left-aligned inner style.
                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                    formValue = "<span class=\"AffinityHeading3\">Search Not Conducted</span>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                    formValue = "The search was not conducted because no keyword was entered.";
                    formValue += "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or click one of the other options listed below.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                    DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                    // Closes the inner dialog table, the dialog table, then the bounding cell and
                    // row, in reverse order of opening.
                    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
                    // Closes the bounding table so the user options are appended outside it; the
                    // return then skips all query work.
                    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                    return;
                }
            }

            // Stays null if the full-text attempt throws, in which case the fallback query below
            // assigns it.
            SqlDataReader reader = null;

            // escape single quotes so the search words stay inside the SQL string literals
            if (sKeyword != null) sKeyword = sKeyword.Replace("'", "''");
            if (sAnd1 != null) sAnd1 = sAnd1.Replace("'", "''");
            if (sAnd2 != null) sAnd2 = sAnd2.Replace("'", "''");
            if (sNot1 != null) sNot1 = sNot1.Replace("'", "''");
            if (sNot2 != null) sNot2 = sNot2.Replace("'", "''");

            // TryParse leaves iEzineID at 0 when EzineID is missing or not a number, so such a
            // request queries ezine 0 instead of failing.
            int iEzineID;
            int.TryParse(sEzineID, out iEzineID);

            // The SQL Syntax for Full Text Search is described here
            // http://msdn.microsoft.com/library/default.asp?url=/library/en-us/createdb/cm_8_des_03_21bl.asp
            string Searchterm = "\"" + sKeyword + "\"";
            // Each term is wrapped in double quotes so a multi-word entry is matched as a phrase.
            // For Keyword cat, And1 black dog and Not1 bird, the term becomes "cat" AND "black
            // dog" AND NOT "bird".
            if ((sAnd1 != null) && (sAnd1.Length > 0))
            {
                Searchterm = Searchterm + " AND \"" + sAnd1 + "\"";
            }
            if ((sAnd2 != null) && (sAnd2.Length > 0))
            {
                Searchterm = Searchterm + " AND \"" + sAnd2 + "\"";
            }
            if ((sNot1 != null) && (sNot1.Length > 0))
            {
                Searchterm = Searchterm + " AND NOT \"" + sNot1 + "\"";
            }
            if ((sNot2 != null) && (sNot2.Length > 0))
            {
                Searchterm = Searchterm + " AND NOT \"" + sNot2 + "\"";
            }

            // First try querying the database with the CONTAINS clause
            sqlString = "select l.IssueID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
                             " l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, " +
                             "l.HtmlFilename, l.PdfFilename, l.PlainTextFilename, u.FirstName, u.LastName, u.SerfName " +
                             " from EzineIssues as l inner join Users as u ON l.UserID = u.UserID" +
                             " where l.EzineID = " + iEzineID + " AND (CONTAINS (Title, '" + Searchterm + "') OR CONTAINS (Summary, '" + Searchterm + "')) ORDER BY l.Title";
            // The full-text query matches an issue only when Title alone or Summary alone
            // satisfies the whole expression. With cat AND dog, a title holding cat and a summary
            // holding dog does not match. Rows are joined to Users for the author's names and
            // sorted by title.
            bool bContinue = true;
            // and run it. if theres an error or a null is returned, it might be because the fulltext search must be 
            // enabled first, so disable it.
            try
            {
                // Any exception from the full-text query is swallowed here and only switches the
                // method to the fallback query.
                reader = SubmitSqlExecuteReader(sqlString, true, userHash);
            }
            catch
            {
                bContinue = false;
            }

            // if FullText search isn't enabled, the construct the sql using LIKE or CHARINDEX clauses
            if ((bContinue == false) || (reader == null))
            {
                // Then query with generic code
                sqlString = "select l.IssueID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
                                 " l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, " +
                                 "l.HtmlFilename, l.PdfFilename, l.PlainTextFilename, u.FirstName, u.LastName, u.SerfName " +
                                 " from EzineIssues as l inner join Users as u ON l.UserID = u.UserID" +
                                 " where l.EzineID = " + iEzineID;

                // The fallback tests each term separately with CHARINDEX, a plain substring
                // search, so net matches Internet. An empty keyword is skipped here, so a search
                // with only And or Not terms filters on those alone.
                if ((sKeyword != null) && (sKeyword.Length > 0))
                {
                    sqlString = sqlString + " AND (charindex('" + sKeyword + "', Title) <> 0 " +
                                             " OR charindex('" + sKeyword + "', Summary) <> 0) ";
                }
                // Unlike the CONTAINS form, each term may be found in Title or Summary
                // independently of the others. So cat in the title and dog in the summary does
                // match here.
                if ((sAnd1 != null) && (sAnd1.Length > 0))
                {
                    sqlString = sqlString + " AND (charindex('" + sAnd1 + "', Title) <> 0 " +
                                             " OR charindex('" + sAnd1 + "', Summary) <> 0) ";
                }
                if ((sAnd2 != null) && (sAnd2.Length > 0))
                {
                    sqlString = sqlString + " AND (charindex('" + sAnd2 + "', Title) <> 0 " +
                                             " OR charindex('" + sAnd2 + "', Summary) <> 0) ";
                }
                if ((sNot1 != null) && (sNot1.Length > 0))
                {
                    // NOT wraps the whole OR, so an issue is dropped when the excluded text
                    // appears in either Title or Summary.
                    sqlString = sqlString + " AND NOT (charindex('" + sNot1 + "', Title) <> 0 " +
                                             " OR charindex('" + sNot1 + "', Summary) <> 0) ";
                }
                if ((sNot2 != null) && (sNot2.Length > 0))
                {
                    sqlString = sqlString + " AND NOT (charindex('" + sNot2 + "', Title) <> 0 " +
                                             " OR charindex('" + sNot2 + "', Summary) <> 0) ";
                }
                sqlString = sqlString + " order by l.Title";
                // This call is not inside a try block, so an error from this query leaves the
                // method. A null reader here leads to the no-match message below.
                reader = SubmitSqlExecuteReader(sqlString, true, userHash);
            }

            formValue = "";
            // Opens the outer bounding row and cell that hold the heading and then either the
            // results or the no-match dialog; it is closed after the branch on iEntryCount.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            sFolderTitle = GetEzineTitle(sEzineID, userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Ezine", sFolderTitle, "AffinityBoundingTable",
                                                userHash, responseBodyArrayList);

            // Counts rows read. After the loop it decides whether the lister table was opened and
            // must be closed, or whether the no-match dialog is shown instead.
            int iEntryCount = 0;

            if (reader != null)
            {
                // These two drive row striping. The first result uses the cell opened on the first
                // match; each later result closes the previous cell and opens a new row. Results
                // 2, 4 and 6 get the striped style and 3 and 5 the plain dashed one.
                int iCounter = 0;
                bool bUseFirstColor = true;

                while (reader.Read())
                {
                    // on the first match, print the intro text and open the lister table
                    if (iEntryCount == 0)
                    {
                        // The intro text goes into the heading cell still open from the bounding
                        // row begun above. That cell is then closed, and the lister table with its
                        // first row and cell is opened; these are closed after the loop.
                        formValue = "<p>Printed below are your search results. Click an item to jump to its place in the ezine.";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                        BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

                        BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
                        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                        BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);
                    }

                    iEntryCount++;
                    // Direct casts require each column to be non-NULL and of the matching type; a
                    // DBNull value throws InvalidCastException.
                    int iIssueID = (int)reader["IssueID"];
                    int iFolderID = (int)reader["FolderID"];
                    int iParentID = (int)reader["ParentID"];
                    int iSubfolderLevel = (int)reader["SubfolderLevel"];
                    int iSortOrder = (int)reader["SortOrder"];
                    int iUserID = (int)reader["UserID"];
                    int iFormatting = (int)reader["Formatting"];

                    string sTimeCreated = (string)reader["TimeCreated"];
                    string sTitle = (string)reader["Title"];
                    string sSummary = (string)reader["Summary"];

                    // The select list spells these HtmlFilename, PdfFilename and
                    // PlainTextFilename. SqlDataReader's indexer falls back to a case-insensitive
                    // name match, so the lookups still resolve.
                    string sHtmlFileName = (string)reader["HtmlFileName"];
                    string sPdfFileName = (string)reader["PdfFileName"];
                    string sPlainTextFileName = (string)reader["PlainTextFileName"];

                    string sFirstName = (string)reader["FirstName"];
                    string sLastName = (string)reader["LastName"];
                    string sSerfName = (string)reader["SerfName"];

                    if (iCounter > 0)
                    {
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                        if (bUseFirstColor)
                        {
                            BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
                            BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
                            bUseFirstColor = false;
                        }
                        else
                        {
                            BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
                            BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
                            bUseFirstColor = true;
                        }
                    }

                    // put in the date entry created
                    long lTimeCreated = Convert.ToInt64(sTimeCreated);
                    // TimeCreated is stored as text and parsed with Convert.ToInt64, which throws
                    // FormatException on a non-numeric value. The number goes to JavaDate, whose
                    // toLocaleString output is shown above the link.
                    JavaDate currentJavaDate = new JavaDate(lTimeCreated);

                    // Group the information about the posting and what performed it
                    BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
                    // Each result is its own two-row table, date then link, nested in the current
                    // lister cell and closed before the next result starts.
                    BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);

                    // begin the column for the hyperlink and date
                    BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);

                    // put in the date
                    formValue = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + currentJavaDate.toLocaleString() + "<br>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    // begin a new row for the linktext
                    BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

                    // A title that is empty or only whitespace is shown as Reply, so the link
                    // always has visible text.
                    if (sTitle.Trim().Length == 0)
                    {
                        sTitle = "Reply";
                    }

                    string sHref;
                    // Inside the ezine control, the link posts back to the control whose UniqueID
                    // is stored in userHash; otherwise it is a plain link to Default.aspx. Both
                    // carry ViewEzineFolder followed by the ezine, folder and issue IDs. EzineID
                    // 3, FolderID 7 and IssueID 42 give ViewEzineFolder3.7.42#bookmark.
                    if (bThisIsEzineControl)
                    {
                         string sUniqueID = (string)userHash["UniqueID"];
                         sHref = "<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + 
                                 sUniqueID + "','ViewEzineFolder" + sEzineID + "." + iFolderID + "." + iIssueID + 
                                 "#bookmark')\" name=\"" + sUniqueID + "\">";
                    }
                    else
                    {
                        sHref = "<a class=\"SortByDateEntry\" href=\"" + c.sMyIPAddress + 
                                "/Default.aspx?ViewEzineFolder" + sEzineID + "." + iFolderID + "." + iIssueID + "#bookmark\">";
                    }

                    // Title and name fields pass through ConvertHtmlHexCodesToChars before
                    // display. SerfName is trimmed and put in double quotes after the first and
                    // last name, all inside the one link.
                    formValue = sHref + ConvertHtmlHexCodesToChars(sTitle, false) + " by "
                                      + ConvertHtmlHexCodesToChars(sFirstName, false) + " "
                                      + ConvertHtmlHexCodesToChars(sLastName, false) + " \""
                                      + ConvertHtmlHexCodesToChars(sSerfName.Trim(), false) + "\"" + "</a>";

                    // if there are files associated with this issue, provide links for them
                    if (sHtmlFileName.Length > 0)
                    {
                        // Each non-empty file name adds an icon link of the form
                        // Default.aspx?EzineDownload.Html.42, with Pdf or PlainText in place of
                        // Html. All three links share one image and differ only in type and alt
                        // text.
                        formValue = formValue + "&nbsp;<a href=\"" + c.sMyIPAddress + "/Default.aspx?EzineDownload.Html." + iIssueID + "\">";
                        formValue = formValue + "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Html\"></a>\r";
                    }

                    if (sPdfFileName.Length > 0)
                    {
                        formValue = formValue + "&nbsp;<a href=\"" + c.sMyIPAddress + "/Default.aspx?EzineDownload.Pdf." + iIssueID + "\">";
                        formValue = formValue + "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Pdf\"></a>\r";
                    }

                    if (sPlainTextFileName.Length > 0)
                    {
                        formValue = formValue + "&nbsp;<a href=\"" + c.sMyIPAddress + "/Default.aspx?EzineDownload.PlainText." + iIssueID + "\">";
                        formValue = formValue + "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Plain Text\"></a>\r";
                    }

                    formValue = formValue + "<br>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

                    // Incremented after the row is written, so the striping branch is skipped only
                    // for the first result.
                    iCounter++;
                }

                // Closed only when a reader was obtained; by this point the whole result set has
                // been read.
                reader.Close();
            }

            // if the sql retrieval didn't make it this far, then no matching ezine issues were found, so say so.
            if (iEntryCount == 0)
            {
                // With no reader or no rows the lister table was never opened. The dialog tables
                // go into the bounding cell begun before the loop and are closed again here.
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);

                formValue = "No ezine issues matched your search criteria.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);

                formValue = "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or scroll down for other options.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            }
            else
            {
                // Closes the last result's cell and row and the lister table opened on the first
                // match, so the bounding cell can be closed next.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }

            // Closes the outer bounding cell and row. A new bounding row with centered style then
            // holds the ezine menu.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
            // Outside the ezine control, the group menu and the user options follow the ezine
            // menu. Inside it, only the bounding table is closed, so those extra menus are left
            // out.
            if (!bThisIsEzineControl)
            {
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
        }

    	/// <summary>
    	/// Renders a fixed notice that uploading is not available, under the group title and
    	/// followed by the group menu and user options. It reads nothing from the request beyond
    	/// what the affinity lookups use.
    	/// </summary>
    	public void DisplayUploadDocumentToEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			// The bounding row-and-cell helper is called a second time here, after the title
			// lookup and before the heading; the three following methods repeat the same sequence.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			// Only this heading text differs between this method and the three that follow; the
			// notice, menu and closing sequence are the same.
			string formValue = "<span class=\"AffinityHeading3\">Upload an Issue to the Ezine</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			// The notice is appended as three separate text fragments into one left-aligned inner
			// cell.
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			// The group menu sits in its own inner row, after which the inner dialog table, the
			// dialog table and the bounding cell and row are closed in that order.
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			// A fresh bounding row and cell are opened and then closed by the bounding conclude
			// helper, after which the user options are appended outside the table.
			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

    	/// <summary>
    	/// Same layout and call order as the upload notice, with a download heading.
    	/// </summary>
    	public void DisplayDownloadDocumentFromEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			string formValue = "<span class=\"AffinityHeading3\">Download an Issue from the Ezine</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

    	/// <summary>
    	/// Same layout and call order as the upload notice, with a heading about deleting one's own
    	/// issue.
    	/// </summary>
    	public void DisplayDeleteMyDocumentFromEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			string formValue = "<span class=\"AffinityHeading3\">Delete My Issue in the Ezine</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

    	/// <summary>
    	/// Same layout and call order as the upload notice, with a heading about updating one's own
    	/// issue.
    	/// </summary>
    	public void DisplayUpdateMyDocumentInEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			string formValue = "<span class=\"AffinityHeading3\">Update My Issue in the Ezine</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, formValue, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
    }
}
