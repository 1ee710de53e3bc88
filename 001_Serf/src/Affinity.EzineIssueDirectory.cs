/*
 * Renders an ezine's issues as an indented, numbered folder tree and builds the per-issue action
 * menu, all by appending HTML fragments to a caller-supplied response list. The directory method
 * reads every issue row of one ezine in folder and sort order and walks them once. It keeps a
 * stack of per-level counters to form numbers such as #1.0 or #1.2.1, and counts opened wrapper
 * tables so each one is closed when the walk moves to a shallower level or ends. The menu method
 * gathers action tokens and labels according to the user's role, using the next/previous
 * root-folder lookups for navigation. Links are either postback calls tied to the control's
 * "UniqueID" from userHash or plain Default.aspx query URLs, depending on a flag passed in by the
 * caller.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Xml;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Lists the issues of an ezine as a numbered folder tree
        /// </summary>
        /// <param name="iCurrentEzineID"></param>
        /// <param name="bThisIsEzineControl"></param>
        /// <param name="userHash"></param>
        /// <param name="responseBodyArrayList"></param>

        public
            void DisplayDirectoryOfEzineIssuesToDate(int iCurrentEzineID,
                bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // Builds the directory in a single pass over rows ordered by FolderID then SortOrder,
            // so every folder's issues arrive together and a subfolder's rows follow its parent's.
            // bLeftOpen is true while a styled lister table from BeginHtmlTableWithStyle is open.
            // Any raw "</td></tr></table>" closing tag or new wrapper is emitted only after that
            // table is concluded, so the tags nest correctly. iRecordCount counts rendered rows;
            // it drives the spacer before headings and the empty-ezine fallback at the end.
            string sHtml = "";
            bool bLeftOpen = false;
            int iRecordCount =0;
            // The inner join means an issue whose UserID has no Users row is not listed. The ORDER
            // BY is what the level-tracking logic below depends on.
            string sSqlCommand = "Select l.IssueID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, "
                + " l.UserID, l.Formatting, l.TimeCreated, l.FolderName, l.Title, l.Summary, "
                + " l.HtmlFileName, l.PdfFilename, l.PlainTextFilename, u.FirstName, u.LastName, u.SerfName "
                + " from EzineIssues as l inner join Users as u ON l.UserID = u.UserID  where l.EzineID = "
                + iCurrentEzineID + " order by l.FolderID, l.SortOrder";

            // A null reader skips the whole walk, leaving iRecordCount at 0, so the output falls
            // through to the "Root Folder" link.
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sSqlCommand, true, userHash);

            if (sqlReader != null)
            {

                // iColumnEnds counts wrapper tables that are still open. Each wrapper is opened as
                // "<table>...<tr><td>indent</td><td>" and needs exactly one "</td></tr></table>"
                // to close.
                int iColumnEnds = 0;
                // Starting at 1 makes the first row, if it is a root folder, take the "both level
                // 1" descend path and open a wrapper with its folder heading.
                int iPrevSubfolderLevel = 1;

                // Holds one running counter per folder depth; index 0 is the root-folder number,
                // and index n is the position among siblings at depth n+1.
                ArrayList sortOrderArrayList = new ArrayList();

                // Toggles on each row so rows alternate between the plain and the striped column
                // style. It is reset to false whenever a new wrapper starts, so the first row
                // under a heading is never striped.
                bool bFirstColumnDone = false;
                int iParentRootFolderNumber = 0;

                while (sqlReader.Read())
                {

                    // These casts require non-null values of the stated types; a DBNull in any of
                    // these columns would throw an InvalidCastException here.
                    int iIssueID = (Int32)sqlReader["IssueID"];
                    int iFolderID = (Int32)sqlReader["FolderID"];
                    int iParentID = (Int32)sqlReader["ParentID"];
                    int iSubfolderLevel = (Int32)sqlReader["SubfolderLevel"];
                    int iSortOrder = (Int32)sqlReader["SortOrder"];
                    int iWriterID = (Int32)sqlReader["UserID"];
                    int iFormatting = (Int32)sqlReader["Formatting"];
                    string sTimeCreated = (string)sqlReader["TimeCreated"];
                    string sFolderName = (string)sqlReader["FolderName"];
                    string sTitle = (string)sqlReader["Title"];
                    string sSummary = (string)sqlReader["Summary"];
                    string sFirstName = (string)sqlReader["FirstName"];
                    string sLastName = (string)sqlReader["LastName"];
                    string sSerfName = (string)sqlReader["SerfName"];
                    string sHtmlFileName = (string)sqlReader["HtmlFileName"];
                    string sPdfFileName = (string)sqlReader["PdfFileName"];
                    string sPlainTextFileName = (string)sqlReader["PlainTextFileName"];

                    if (iSubfolderLevel == 1)
                    { // Is Rootfolder, not subfolder

                        // A new root folder restarts the numbering stack with only its own number,
                        // so its subfolders count from 1 again.
                        sortOrderArrayList.Clear();
                        iParentRootFolderNumber++;
                        sortOrderArrayList.Add(iParentRootFolderNumber);

                        // Closed column at or above level 1
                        if (iPrevSubfolderLevel == 1)
                        {
                            // Reached when the previous row was also at level 1. All wrappers
                            // still open from the earlier root folder are closed and the count
                            // reset, so root folders never nest inside one another.
                            if (bLeftOpen)
                            { // Take care of colspan when left still open
                                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                bLeftOpen = false;
                            }
                            for (int i = 0; i < iColumnEnds; i++)
                            {
                                if (bLeftOpen)
                                { // Take care of colspan when left still open
                                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                    bLeftOpen = false;
                                }
                                responseBodyArrayList.Add("</td></tr></table>\r");
                            }
                            iColumnEnds = 0;
                        }
                    }
                    else if (iSubfolderLevel > 1)
                    { // Is a subfolder

                            // Going one level deeper starts a new sibling count of 1 at this
                            // depth. The count is overwritten if the stack already has an entry
                            // left over from an earlier, deeper branch, and appended otherwise.
                            if (iSubfolderLevel > iPrevSubfolderLevel)
                            {
                                // Going right - Descending
                                // Insert 1 level sortOrder
                                if (sortOrderArrayList.Count >= iSubfolderLevel)
                                {
                                    // The value read here is discarded and replaced by 1. Only the
                                    // store back into the list has an effect.
                                    int operateSortOrder = (Int32)sortOrderArrayList[iSubfolderLevel - 1];
                                    operateSortOrder = 1;
                                    sortOrderArrayList[iSubfolderLevel - 1] = operateSortOrder;

                                }
                                else
                                {
                                    // Example: after a root row the stack is [1]; a level-2 row
                                    // appends 1, giving [1,1] and the number #1.1.
                                    sortOrderArrayList.Add(1);
                                }

                            }
                            else if (iSubfolderLevel <= iPrevSubfolderLevel)
                            {


                                // Going Left - Ascending
                                // Increment back to sortOrderArrayList
                                int operateSortOrder = (Int32)sortOrderArrayList[iSubfolderLevel - 1];
                                // Same or shallower level means the next sibling at this depth.
                                // Example: the stack [1,2,1] followed by a level-2 row becomes
                                // [1,3,1]. Only the first two entries are printed, giving #1.3,
                                // and a later level-3 row resets the stale third entry to 1.
                                operateSortOrder++;
                                sortOrderArrayList[iSubfolderLevel-1] = operateSortOrder;
                            }

                    }
                        // Descending, or two root folders in a row, opens a new indented wrapper
                        // headed by the folder name.
                        if (iSubfolderLevel > iPrevSubfolderLevel ||
                        (iSubfolderLevel == 1 && iPrevSubfolderLevel == 1))
                        { // Descend, Go Right
                            // A level-2 row directly after a level-1 row is excluded: first-level
                            // subfolders stay as rows in the root folder's table with no wrapper
                            // of their own. Only level 3 and deeper, or a fresh root, get a
                            // heading and indent.
                            if (iSubfolderLevel != 2 || iPrevSubfolderLevel != 1)
                            {
                                if (bLeftOpen)
                                { // Take care of colspan when left still open
                                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                    bLeftOpen = false;
                                }

                                // The spacer separates a heading from earlier output, so it is
                                // left out before the very first row.
                                if (iRecordCount > 0)
                                {
                                    AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                                }

                                // Hex codes are turned back into characters before HTML-encoding,
                                // so the stored folder name is escaped once for display. A blank
                                // or whitespace-only name is shown as "Untitled".
                                sHtml = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFolderName, false));
                                if (sFolderName.Trim().Length == 0)
                                {
                                    sHtml = "Untitled";
                                }

                                sHtml = "<span class=\"AffinityReverseColor\">" + sHtml + "</span><br>";

                                AppendHtmlText("",
                                    c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);

                                // The wrapper is a two-row table: a spanning cell for the vertical
                                // rule, then a row whose first cell takes the 12-pixel indent
                                // spacer. The content cell opened at "</td><td>" stays open until
                                // a matching "</td></tr></table>" is added.
                                string tb = "<table bgcolor=\"#F6F4F4\" "
                                            + "cellspacing=\"0\" "
                                            + "cellpadding=\"0\" "
                                            + "width=\"100%\" border=\"0\">"
                                            + "<tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan="
                                            + "2 width=2"
                                            + "></td></tr><tr><td>";

                                responseBodyArrayList.Add(tb);

                                // Indent contents transparent 1x1 cell
                                AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1",
                                    userHash, responseBodyArrayList);

                                tb = "</td><td>\r";
                                responseBodyArrayList.Add(tb);

                                // Hit Descend - need closing column tags

                                iColumnEnds++;

                                // The next row is treated as the first under this heading, so it
                                // gets the unstriped style.
                                AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                                bFirstColumnDone = false;

                            }
                        }
                        else if (iSubfolderLevel < iPrevSubfolderLevel)
                        { // Ascend, Go Left

                            // Ascending closes one wrapper per level climbed. Example: going from
                            // level 4 to level 2 adds two closing tags and lowers iColumnEnds by
                            // 2. Then a new wrapper with its own heading is opened for the row at
                            // the shallower level.
                            if (bLeftOpen)
                            { // Take care of colspan when left still open
                                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                bLeftOpen = false;
                            }
                            for (int i = iSubfolderLevel; i < iPrevSubfolderLevel; i++)
                            {
                                responseBodyArrayList.Add("</td></tr></table>\r");
                                iColumnEnds--;
                            }

                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

                            sHtml = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFolderName, false));
                            if (sFolderName.Trim().Length == 0)
                            {
                                sHtml = "Untitled";
                            }

                            sHtml = "<span class=\"AffinityReverseColor\">" + sHtml + "</span><br>";

                            AppendHtmlText("",
                                c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);

                            string tb = "<table bgcolor=\"#F6F4F4\" "
                                + "cellspacing=\"0\" "
                                + "cellpadding=\"0\" "
                                + "width=\"100%\" border=\"0\">"
                                + "<tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan="
                                + "2 width=2></td></tr><tr><td>";

                            responseBodyArrayList.Add(tb);

                            // Indent contents transparent 1x1 cell
                            AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1",
                                userHash, responseBodyArrayList);

                            tb = "</td><td>\r";
                            responseBodyArrayList.Add(tb);

                            iColumnEnds++;

                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            bFirstColumnDone = false;
                        }


                        // bNotLeftTable ends up false only when the lister table is opened just
                        // now. The first row of a freshly opened table then uses the
                        // AffinityInnerListerLeft column style instead of the dotted one.
                        bool bNotLeftTable = true;
                        if (!bLeftOpen)
                        {
                            BeginHtmlTableWithStyle(
                                "AffinityListerTableFull", userHash, responseBodyArrayList);
                            bLeftOpen = true;
                            bNotLeftTable = false;
                        }

                        // bFirstColumnDone set means the previous row was plain, so this row is
                        // striped, and the flag flips back for the next row.
                        if (bFirstColumnDone)
                        { // Right
                            BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                            BeginHtmlColumnWithStyle("AffinityListerTableLeftDottedStriped", userHash, responseBodyArrayList);
                            bFirstColumnDone = false;
                        }
                        else
                        { // Left
                            BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                            if (bNotLeftTable)
                            {
                                BeginHtmlColumnWithStyle("AffinityListerTableLeftDotted", userHash, responseBodyArrayList);
                            }
                            else
                            {
                                BeginHtmlColumnWithStyle("AffinityInnerListerLeft", userHash, responseBodyArrayList);
                            }
                            bFirstColumnDone = true;
                        }

                        // Joins the first iSubfolderLevel counters with dots. Root folders get
                        // ".0" appended: the stack [2] gives "#2.0", and [2,1,3] at level 3 gives
                        // "#2.1.3". A non-breaking space separates the number from the title.
                        string sIssueNumber = "#";
                        for (int iLevel = 0; iLevel < iSubfolderLevel; iLevel++)
                        {
                            int iIssueNumber = (Int32)sortOrderArrayList[iLevel];
                        if(iLevel>0)
                            {
                            sIssueNumber+=".";
                            }
                        sIssueNumber+= iIssueNumber;
                        }
                        if (iSubfolderLevel == 1)
                        {
                            sIssueNumber += ".0";
                        }
                        sIssueNumber += "&nbsp;";

                        if (sTitle.Trim().Length == 0)
                        {
                            sTitle = "Untitled";
                        }

                        sHtml = "<span class=\"MessageNumber\">" + sIssueNumber + "</span>";

                        if (bThisIsEzineControl)
                        {
                            // In control mode the title link posts back to the control named by
                            // userHash["UniqueID"]. The argument "ViewEzineFolder" is followed by
                            // ezine, folder and issue IDs joined with dots, plus "#bookmark"; the
                            // same UniqueID is also written as the anchor name.
                            string sUniqueID = (string)userHash["UniqueID"];

                            sHtml += "<a class=\"IndentedItemTable\" href=\"javascript:__doPostBack('";

                            sHtml += sUniqueID;

                            sHtml += "','ViewEzineFolder";

                            sHtml += iCurrentEzineID;
                            sHtml += ".";
                            sHtml += iFolderID;
                            sHtml += ".";
                            sHtml += iIssueID;
                            sHtml += "#bookmark')\" name=\"";

                            sHtml += sUniqueID + "\">";
                            sHtml += HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTitle, false)) + "</a>\r";
                        }
                        else
                        {

                            // Outside the control the same ViewEzineFolder token is sent as the
                            // Default.aspx query string, so either path carries identical IDs.
                            sHtml += "<a class=\"IndentedItemTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?"
                                + "ViewEzineFolder" + iCurrentEzineID + "." + iFolderID + "." + iIssueID
                                + "#bookmark"
                                + "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTitle, false)) + "</a>\r";
                        }

                        // Each non-empty stored file name adds a download icon link. These are
                        // always plain EzineDownload.<Format>.<IssueID> URLs, never postbacks.
                        // Empty names produce no icon.
                        if (sHtmlFileName.Length > 0)
                        {
                            sHtml += "&nbsp;<a href=\""
                                + c.sMyIPAddress + "/Default.aspx?EzineDownload.Html." + iIssueID + "\">";
                            sHtml += "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Html\"></a>\r";
                        }

                        if (sPdfFileName.Length > 0)
                        {
                            sHtml += "&nbsp;<a href=\""
                                + c.sMyIPAddress + "/Default.aspx?EzineDownload.Pdf." + iIssueID + "\">";
                            sHtml += "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Pdf\"></a>\r";
                        }

                        if (sPlainTextFileName.Length > 0)
                        {
                            sHtml += "&nbsp;<a href=\""
                                + c.sMyIPAddress + "/Default.aspx?EzineDownload.PlainText." + iIssueID + "\">";
                            sHtml += "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Plain Text\"></a>\r";
                        }

                        AppendHtmlText("",
                            c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);

                        ////////////////

                        iPrevSubfolderLevel = iSubfolderLevel;

                        // Each issue row is closed here, so the only things that can stay open
                        // between rows are the lister table and the wrapper tables.
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    iRecordCount++;

                }

                // The reader is closed before the trailing tags are written. Any wrappers still
                // open at the deepest level reached are closed one by one, after first concluding
                // an open lister table.
                sqlReader.Close();
                for (int i = 0; i < iColumnEnds; i++)
                {
                    if (bLeftOpen)
                    { // Take care of colspan when left still open
                        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                        bLeftOpen = false;
                    }
                    responseBodyArrayList.Add("</td></tr></table>\r");
                }
            }

            // Also concludes a lister table that was never inside a wrapper, for example a single
            // root folder with only level-2 rows.
            if (bLeftOpen)
            { // Take care of colspan when left still open
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                bLeftOpen = false;
            }

            // An ezine with no listed issues, or a failed query, gets a single "Root Folder" link.
            // It posts back, or links to, UploadToNewEzineFolder so a first folder can be created.
            if (iRecordCount == 0)
            {
                // If Ezine has no issues
                if (bThisIsEzineControl)
                {
                    string sUniqueID = (string)userHash["UniqueID"];
                    sHtml =
                        "<a class=\"AffinityListerTable\" href=\"javascript:__doPostBack('"
                        + sUniqueID + "','UploadToNewEzineFolder"
                        + "')\" name=\"" + sUniqueID + "\">Root Folder</a>";
                }
                else
                {
                    sHtml = "<a class=\"AffinityListerTable\" href=\""
                        + c.sMyIPAddress + "/Default.aspx?"
                        + "UploadToNewEzineFolder\">Root Folder</a>";
                }

                AppendHtmlText("",
                    c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
            }
        }

        ////////////////////////////////////
        public
            int GetRootFolderNumberOfEzineIssue(int iIssueID, int iEzineID, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // Returns the 1-based position of a root folder among the ezine's root folders. The
            // count starts at 1 and adds one for each level-1 row whose FolderID is below
            // iIssueID. Example: root FolderIDs 5, 9 and 14 with iIssueID 14 give 1 + 2 = 3. With
            // a null reader the result is 1.
            int iRecordCount = 1;
            // iIssueID is compared against FolderID. For a root folder the menu method below
            // treats IssueID equal to FolderID as the mark of a root, so a root's IssueID can be
            // passed here.
            string sSqlCommand = "select FolderID" +
                " from EzineIssues where EzineID" +
                " = " + iEzineID + " and SubfolderLevel" +
                " = 1 and FolderID" +
                " < " + iIssueID + " order by FolderID";

            SqlDataReader sqlReader = SubmitSqlExecuteReader(sSqlCommand, true, userHash);
            if (sqlReader != null)
            {
                while (sqlReader.Read())
                {
                    iRecordCount++;
                }
                sqlReader.Close();
            }

            return iRecordCount;
        }

    
        /// <summary>
        /// Creates the whattodo links for an EzineIssue
        /// </summary>
        /// <param name="iIssueID"></param>
        /// <param name="iPreviousLevelIssueID"></param>
        /// <param name="iFolderID"></param>
        /// <param name="iWriterID"></param>
        /// <param name="iEzineID"></param>
        /// <param name="bThisIsEzineControl"></param>
        /// <param name="userHash"></param>
        /// <param name="responseBodyArrayList"></param>
        public
            void DisplayCurrentEzineIssueGenericWhatToDoMenu(int iIssueID, int iPreviousLevelIssueID,
            int iFolderID, int iWriterID, int iEzineID, string sHtmlFileName, string sPdfFileName,
            string sPlainTextFileName, bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // Builds two parallel lists that must stay index-aligned: assetsArrayList holds the
            // action token used as the postback argument or query string, and namesArrayList holds
            // its visible label. userHash must contain Int32 "ID" and "Type" entries, or the casts
            // throw. Nothing is written when no action is allowed.
            string line = "";
            int iPersonalUserID = (Int32)userHash["ID"];
            int iUserRole = (Int32)userHash["Type"];

            ArrayList assetsArrayList = new ArrayList();
            ArrayList namesArrayList = new ArrayList();
            // Only the first download label carries the "Download " prefix. Example: HTML and PDF
            // present render as "Download HTML | PDF".
            string watchToDoString = "Download ";

            if (sHtmlFileName.Length > 0)
            {
                assetsArrayList.Add("EzineDownload.Html." + iIssueID);
                namesArrayList.Add(watchToDoString + "HTML");
                watchToDoString = "";
            }


            if (sPdfFileName.Length > 0)
            {
                assetsArrayList.Add("EzineDownload.Pdf." + iIssueID);
                namesArrayList.Add(watchToDoString + "PDF");
                watchToDoString = "";
            }

            if (sPlainTextFileName.Length > 0)
            {
                assetsArrayList.Add("EzineDownload.PlainText." + iIssueID);
                namesArrayList.Add(watchToDoString + "Plain Text");
                watchToDoString = "";
            }


            ////////////////////////////////
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_EZINE, iUserRole,
                false, userHash, responseBodyArrayList))
            { // Is manager or superior
                // A root folder uploads into itself. A subfolder issue uploads into the issue
                // given by iPreviousLevelIssueID, which the caller supplies.
                if (iIssueID == iFolderID)
                { // Is a rootfolder
                    assetsArrayList.Add("UploadToEzine." + iIssueID);
                    namesArrayList.Add("Upload Here");
                }
                else
                { // Is a subfolder
                    assetsArrayList.Add("UploadToEzine." + iPreviousLevelIssueID);
                    namesArrayList.Add("Upload Here");
                }
            }

            ////////////////////////
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_SUBFOLDERS_IN_EZINES, iUserRole,
                false, userHash, responseBodyArrayList))
            {
                assetsArrayList.Add("UploadToNewEzineSubfolder." + iIssueID);
                namesArrayList.Add("To New Subfolder");
            }
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_FOLDERS_IN_EZINES, iUserRole,
                false, userHash, responseBodyArrayList))
            {
                assetsArrayList.Add("UploadToNewEzineFolder");
                namesArrayList.Add("To New Parent Folder");
            }

            ///////////////////////////
            /// Deletable privileges
            bool bAlreadyHasDeleteToken = false;
            // The delete action is offered to the issue's own writer who holds the own-document
            // privilege, or to anyone holding the any-document privilege. bAlreadyHasDeleteToken
            // keeps the token from being added twice when both apply.
            if (iPersonalUserID == iWriterID &&
                !this.RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_EZINE,
                iUserRole, false, userHash, responseBodyArrayList))
            {
                // Is managerOrSuperior or major admin
                assetsArrayList.Add("DeleteEzineIssue." + iIssueID);
                namesArrayList.Add("Delete");
                bAlreadyHasDeleteToken = true;
            }
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_EZINE,
                iUserRole, false, userHash, responseBodyArrayList) && !bAlreadyHasDeleteToken)
            {
                // Is managerOrSuperior or major admin
                assetsArrayList.Add("DeleteEzineIssue." + iIssueID);
                namesArrayList.Add("Delete");
            }

            //////////////
            if (iWriterID == iPersonalUserID)
            {
                // Same name: Is Writer
                assetsArrayList.Add("EditEzineIssue." + iIssueID);
                namesArrayList.Add("Edit");
            }

            //////////////////
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_AUDITION_SENDING_EZINE, iUserRole,
                false, userHash, responseBodyArrayList))
            {
                // "Audition" and "Distribute" are separate privileges with different tokens
                // (SendToSome and SendToAll), so a role may get either, both or neither.
                assetsArrayList.Add("SendToSomeEzineIssue." + iIssueID);
                namesArrayList.Add("Audition");
            }
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_EMAIL_EZINE_TO_AFFINITY, iUserRole,
                false, userHash, responseBodyArrayList))
            {
                assetsArrayList.Add("SendToAllEzineIssue." + iIssueID);
                namesArrayList.Add("Distribute");
            }

            ///////////////////
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, iUserRole,
                false, userHash, responseBodyArrayList))
            {
                // Is managerOrSuperior or major admin
                assetsArrayList.Add("DeleteEzineFolder." + iFolderID);
                // This action uses the folder ID, not the issue ID, so it targets the whole folder
                // that contains the issue.
                namesArrayList.Add("Delete Entire Folder");
            }

            /////////////////////
            /// Can a user bypass writer test for EditEzineIssue?
            if (!this.RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_EZINE,
                iUserRole, false, userHash, responseBodyArrayList))
            {
                // Holders of this privilege get the same EditEzineIssue token under the label
                // "Censor This Issue". A writer who also holds it sees both "Edit" and this entry.
                assetsArrayList.Add("EditEzineIssue." + iIssueID);
                namesArrayList.Add("Censor This Issue");
            }


            // Navigation tokens repeat the neighbour's FolderID in the issue slot, matching the
            // root-folder rule that its IssueID equals its FolderID. A result of -1 means there is
            // no neighbour, and that link is left out.
            int iPreviousFolderID = GetFolderIDofPreviousFolderInEzine(iFolderID, iEzineID, userHash, responseBodyArrayList);
            if (iPreviousFolderID != -1)
            {
                assetsArrayList.Add("ViewEzineFolder" + iEzineID + "." + iPreviousFolderID + "." + iPreviousFolderID);
                namesArrayList.Add("Previous Folder");
            }

            int iNextFolderID = GetFolderIDofNextFolderInEzine(iFolderID, iEzineID, userHash, responseBodyArrayList);
            if (iNextFolderID != -1)
            {
                assetsArrayList.Add("ViewEzineFolder" + iEzineID + "." + iNextFolderID + "." + iNextFolderID);
                namesArrayList.Add("Next Folder");
            }




            // The menu is wrapped in a centered single-cell table, and the links are appended one
            // by one inside that cell.
            if (assetsArrayList.Count > 0)
            {
                AppendHtmlText("",
                    c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                BeginHtmlTableWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("DiscussionMessageUserOptionsCenter", userHash, responseBodyArrayList);

                // Each entry after the first is prefixed with " | ", so the links read as a
                // pipe-separated row with no leading separator.
                for (int i = 0; i < assetsArrayList.Count; i++)
                {
                    if (i > 0)
                    { // Subsequent
                        line = " | ";
                    }
                    else
                    { // First
                        line = "";
                    }
                    // Download tokens are excluded from postbacks even in control mode, so
                    // downloads are always requested as a plain Default.aspx URL.
                    if (bThisIsEzineControl &&
                        !((string)assetsArrayList[i]).StartsWith("EzineDownload"))
                    {
                        string sUniqueID = (string)userHash["UniqueID"];

                        line +=
                            "<a class=\"DiscussionMessageUserOptions\" "
                            + "href=\"javascript:__doPostBack('"
                            + sUniqueID + "','"
                            + (string)assetsArrayList[i] + "')\" name=\""
                            + sUniqueID + "\">"
                            + (string)namesArrayList[i] + "</a>";
                    }
                    else
                    {

                        line +=
                            "<a class=\"DiscussionMessageUserOptions\" "
                            + "href=\"" + c.sMyIPAddress + "/Default.aspx?" + (string)assetsArrayList[i] + "\">"
                            + (string)namesArrayList[i] + "</a>";
                    }

                    AppendHtmlText("",
                        c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);

                }

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                AppendHtmlText("",
                    c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            }
        }


        ////////////////
        /// <summary>
        /// Returns the FolderID of the next root folder in the ezine, or -1 if there is none
        /// </summary>
        /// <param name="iCurrentFolderID"></param>
        /// <param name="iCurrentEzineID"></param>
        /// <param name="userHash"></param>
        /// <param name="responseBodyArrayList"></param>
        /// <returns></returns>

        public
            int GetFolderIDofNextFolderInEzine(int iCurrentFolderID, int iCurrentEzineID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Looks up the lowest root-folder FolderID whose IssueID is above the current one.
            // Example: roots 5, 9 and 14 with current 9 return 14; with current 14, MIN over no
            // rows yields DBNull and the method returns -1.
            int iReturn = -1;
            string sSqlCommand = "select Min(FolderID" +
                ") from EzineIssues" +
                " where EzineID = " + iCurrentEzineID +
                " and IssueID > " + iCurrentFolderID +
                " and SubfolderLevel = 1";

            // Both a null result and DBNull map to -1. Any other value must be an Int32, or the
            // cast throws.
            object scalarReturn = SubmitSqlExecuteScalar(sSqlCommand, userHash);
            if (scalarReturn != null && scalarReturn != System.DBNull.Value)
            {
                iReturn = (Int32)scalarReturn;
            }

            return iReturn;
        }

        /// <summary>
        /// Returns the FolderID of the previous root folder in the ezine, or -1 if there is none
        /// Counterpart GetFolderIDofNextFolderInEzine
        /// </summary>
        /// <param name="iCurrentFolderID"></param>
        /// <param name="iCurrentEzineID"></param>
        /// <param name="userHash"></param>
        /// <param name="responseBodyArrayList"></param>
        /// <returns></returns>

        public
            int GetFolderIDofPreviousFolderInEzine(int iCurrentFolderID, int iCurrentEzineID,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Mirror of the next-folder lookup using MAX and "<". Example: roots 5, 9 and 14 with
            // current 9 return 5; with current 5 there are no rows, so the result is -1.
            int iReturn = -1;
            string sSqlCommand = "select Max(FolderID" +
                ") from EzineIssues" +
                " where EzineID = " + iCurrentEzineID +
                " and IssueID < " + iCurrentFolderID +
                " and SubfolderLevel = 1";

            object scalarReturn = SubmitSqlExecuteScalar(sSqlCommand, userHash);
            if (scalarReturn != null && scalarReturn != System.DBNull.Value)
            {
                iReturn = (Int32)scalarReturn;
            }

            return iReturn;
        }
    }
}
