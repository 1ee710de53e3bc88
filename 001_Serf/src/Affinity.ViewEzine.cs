/*
 * Builds the HTML for an ezine's pages and sends its issue files to the browser. Every helper call
 * appends a markup fragment, in order, to responseBodyArrayList, so each Begin call must be
 * matched by its Conclude call on every path. ViewEzineFolder checks that the ezine belongs to the
 * user's affinity, reads one folder's issues in sort order and renders them as nested tables with
 * hierarchical numbers and links. ViewEzineTableOfContents shows either a welcome text for an
 * empty ezine or the directory of issues. DownloadSpecificDocumentFromEzine parses a download
 * command, repeats the access check and writes the stored file into the HttpResponse taken from
 * userHash.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing.Imaging;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Renders every issue row of one folder of an ezine, with the numbering, subfolder
        /// nesting, summaries and per-issue menus; iIssueIDtoBookmark marks one item with an
        /// anchor, and bThisIsEzineControl decides whether the affinity menu and user options are
        /// added at the end.
        /// </summary>
        public void ViewEzineFolder(int iEzineID, int iFolderID, int iIssueIDtoBookmark, Boolean bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Access check: the ezine's index entry must have the affinity parent code and must
            // record the same affinity that GetIDofAffinityThisEzineIsIn returns; otherwise a
            // message is shown and the method returns before any bounding table is opened, so no
            // markup is left unbalanced.
            int iAffinityID = GetIDofAffinityThisEzineIsIn(iEzineID, userHash, responseBodyArrayList);
            ArrayList indexValues = getEzineIndexValues(iEzineID.ToString(), userHash, responseBodyArrayList);
            // The three entries are cast directly, so getEzineIndexValues must return at least
            // three items in the order parent code, containing affinity ID, title HTML.
            int iParentCode = (int)indexValues[0];
            int iContainingAffinityID = (int)indexValues[1];
            string sEzineTitleHTML = (string)indexValues[2];
            if (iParentCode != c.EZINEINDEX_PARENT_CODE_AFFINITYID || iContainingAffinityID != iAffinityID)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied",
                  "You may not enter this ezine because it does ",
                  "not belong to a group to which you have access. ",
                  "If you think you should have access, please contact ",
                  "your group administrator.", userHash, responseBodyArrayList);
                return;
            }

            //Figure out if this ezine is inside a group message, because if it is, we need
            //to show the root of the complex folder, not just this ezine's relative position
            //in the collection of ezine issues.
            int iRootFolderNumberOfEzineIssue = GetRootFolderNumberOfEzineIssue(iFolderID, iEzineID, userHash, responseBodyArrayList);

            string sHTML = "";
            // The bounding row and first column opened here are closed at the end of the method,
            // after the issue loop has closed its own tables.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int iCurrentAffinity = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinity.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinity, "Group", sCurrentAffinityTitle, "Ezine", sEzineTitleHTML,
              "AffinityBoundingTable", userHash, responseBodyArrayList);

            //Begin the box in which all the discussion items appear.
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // Counts the nested subfolder tables currently left open; each opened table adds one,
            // each level climbed back removes one, and whatever remains is closed after the loop.
            int iTotalAdditionalColumns = 0;
            // The numbering and nesting below compare each row's SubfolderLevel with the previous
            // row's, so they rely on the rows arriving in SortOrder as a depth-first listing.
            string sQuery = "select * from EzineIssues where EzineID = " + iEzineID + " and FolderID = " +
               iFolderID + " order by SortOrder";
            SqlDataReader dr = SubmitSqlExecuteReader(sQuery, true, userHash);
            // When no reader is returned, no issues are rendered, but the outer column, row and
            // menus below are still written so the page stays balanced.
            if (dr != null)
            {
                // Starting at 1 makes the first row, which is normally level 1, count as following
                // a level-1 row, which opens its folder heading table.
                int iPreviousLevel = 1;
                int iCounter = 0;
                // Index k holds the running counter for level k+1; index 0 is seeded with the root
                // folder number and is never incremented, so every displayed number starts with
                // it.
                ArrayList containerFolderNumberArrayList = new ArrayList();
                containerFolderNumberArrayList.Add(iRootFolderNumberOfEzineIssue);
                // Holds the IssueID of the latest row seen at each depth, read later to pass a
                // row's parent issue to its menu.
                ArrayList folderNumberArrayList = new ArrayList();
                while (dr.Read())
                {
                    int iIssueID = (int)dr["IssueID"];
                    int iParentID = (int)dr["ParentID"];
                    int iSubfolderLevel = (int)dr["SubfolderLevel"];
                    int iSortOrder = (int)dr["SortOrder"];
                    int iUserID = (int)dr["UserID"];
                    int iFormatting = (int)dr["Formatting"];
                    String sTimeCreated = (String)dr["TimeCreated"];
                    String sFolderName = (String)dr["FolderName"];
                    String sTitle = (String)dr["Title"];
                    String sSummary = (String)dr["Summary"];
                    String sHtmlFilename = (String)dr["HtmlFilename"];
                    String sPdfFilename = (String)dr["PdfFilename"];
                    String sPlainTextFilename = (String)dr["PlainTextFilename"];

                    //Handle the numbering of the subfolders.
                    if (iSubfolderLevel == 1)
                    {
                        folderNumberArrayList.Add(iIssueID);
                    }
                    if (iSubfolderLevel > 1)
                    {
                        // Going deeper: if this depth has a slot from an earlier branch, its
                        // counter is reset to 1 and its IssueID replaced; otherwise a new slot
                        // starting at 1 is appended. Example with root 3 and levels 1,2,2,3:
                        // counters become [3], [3,1], [3,2], [3,2,1], shown as #3.0, #3.1, #3.2,
                        // #3.2.1.
                        if (iSubfolderLevel > iPreviousLevel)
                        {
                            if (containerFolderNumberArrayList.Count >= iSubfolderLevel)
                            {
                                int iValue = (int)(containerFolderNumberArrayList[iSubfolderLevel - 1]);
                                iValue = 1;
                                containerFolderNumberArrayList[iSubfolderLevel - 1] = iValue;

                                folderNumberArrayList[iSubfolderLevel - 1] = iIssueID;
                            }
                            else
                            {
                                containerFolderNumberArrayList.Add(1);
                                folderNumberArrayList.Add(iIssueID);
                            }
                        }
                        else if (iSubfolderLevel <= iPreviousLevel)
                        {
                            int iValue = (int)(containerFolderNumberArrayList[iSubfolderLevel - 1]);
                            iValue = iValue + 1;
                            containerFolderNumberArrayList[iSubfolderLevel - 1] = iValue;

                            folderNumberArrayList[iSubfolderLevel - 1] = iIssueID;
                        }
                    }



                    //Close the previous table if needed.
                    if (iSubfolderLevel > iPreviousLevel || (iSubfolderLevel == 1 && iPreviousLevel == 1))
                    {
                        if (iSubfolderLevel != 2 || iPreviousLevel != 1)
                        {
                            // Before every heading except the first a spacer separates it from the
                            // previous group; for the first row the spacer is added after the
                            // table opens instead.
                            if (iCounter > 0)
                            {
                                AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            }
                            sHTML = ConvertHtmlHexCodesToChars(sFolderName, false);
                            // The blank test runs on the raw stored name, so a name of only spaces
                            // is shown as "Untitled".
                            if (sFolderName.Trim().Length == 0)
                            {
                                sHTML = "Untitled";
                            }
                            sHTML = "<span class=\"AffinityReverseColor\">" + sHTML + "</span>";
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);


                            //Make a table to group this subfolder together compactly.
                            sHTML = "<table bgcolor=\"#F6F4F4\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\"><tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan=2 width=2></td></tr><tr><td>";
                            responseBodyArrayList.Add(sHTML);
                            AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1", userHash, responseBodyArrayList);
                            sHTML = "</td><td>\r";
                            responseBodyArrayList.Add(sHTML);
                            iTotalAdditionalColumns = iTotalAdditionalColumns + 1;
                            if (iCounter == 0)
                            {
                                AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            }
                        }
                    }
                    else if (iSubfolderLevel < iPreviousLevel)
                    {
                        // Climbing back closes one table per level: moving from level 4 to level 2
                        // writes two closing tags and lowers the open count by two.
                        for (int i = iSubfolderLevel; i < iPreviousLevel; i++)
                        {
                            responseBodyArrayList.Add("</td></tr></table>\r");
                            iTotalAdditionalColumns = iTotalAdditionalColumns - 1;
                        }
                    }


                    // Spacer between consecutive items; the first item gets none here.
                    if (iCounter > 0)
                    {
                        AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                    }


                    // Each item is one bounding table holding a title table (title link and
                    // number), a header table (author and creation time), a summary row and a menu
                    // row; the three Conclude calls at the end of the loop close it.
                    BeginHtmlTableWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlTableWithStyle("ThreadedMessageTitleTable", userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("ThreadedMessageTitleTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol1", userHash, responseBodyArrayList);
                    //Create the bookmark position if this is the column we want the user to go to.
                    if (iIssueID == iIssueIDtoBookmark)
                    {
                        AppendHtmlText("", c.NOCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
                    }

                    if (sTitle.Trim().Length == 0)
                    {
                        sTitle = "Untitled";
                    }

                    // The link type is the first stored filename that is not empty, in the order
                    // Html, Pdf, PlainText; if all three are empty, the type stays empty and the
                    // link carries an empty segment between its two dots.
                    String sFileType = "";
                    if (sHtmlFilename.Length > 0)
                    {
                        sFileType = "Html";
                    }
                    else if (sPdfFilename.Length > 0)
                    {
                        sFileType = "Pdf";
                    }
                    else if (sPlainTextFilename.Length > 0)
                    {
                        sFileType = "PlainText";
                    }

                    // The link has the form Default.aspx?EzineDownload.<type>.<IssueID>, which
                    // DownloadSpecificDocumentFromEzine splits on its first two dots.
                    sHTML = "<a class=\"EzineIssueTitle\" href=\"" + c.sMyIPAddress + "/Default.aspx?EzineDownload." +
                       sFileType + "." + iIssueID + "\">" + ConvertHtmlHexCodesToChars(sTitle, false) + "</a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol2", userHash, responseBodyArrayList);

                    // Joins the counters for depths 0 to level-1 with dots; a level-1 row gets
                    // ".0" appended, so with root 3 it reads #3.0 while its first child reads
                    // #3.1.
                    String sFolderNumber = "#";
                    for (int i = 0; i < iSubfolderLevel; i++)
                    {
                        int iValue = (int)(containerFolderNumberArrayList[i]);
                        if (i > 0)
                        {
                            sFolderNumber = sFolderNumber + ".";
                        }
                        sFolderNumber = sFolderNumber + iValue;
                    }
                    sHTML = sFolderNumber;
                    if (iSubfolderLevel == 1)
                    {
                        sHTML = sHTML + ".0";
                    }
                    sHTML = "<a class=\"EzineIssueTitle\" href=\"" + c.sMyIPAddress + "/Default.aspx?EzineDownload." +
                       sFileType + "." + iIssueID + "\">" + sHTML + "</a>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlTableWithStyle("ThreadedMessageHeaderTable", userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("ThreadedMessageHeaderTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol1", userHash, responseBodyArrayList);
                    sHTML = GetUserNameToDisplay(iUserID.ToString(), userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol2", userHash, responseBodyArrayList);
                    // TimeCreated is stored as a numeric string; Convert.ToInt64 throws a
                    // FormatException if it does not hold a whole number.
                    long lTimeCreated = Convert.ToInt64(sTimeCreated);
                    JavaDate jDateCreated = new JavaDate(lTimeCreated);
                    sHTML = jDateCreated.toLocaleString();
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                    sHTML = ConvertHtmlHexCodesToChars(sSummary, false);
                    //If the message is in Plain Text, make it wrap nicely.
                    if (iFormatting == 1)
                    {
                        sHTML = FormatAsciiForHtmlAppearance(sHTML, true, true);
                    }
                    else if (iFormatting == 2)
                    {
                        sHTML = ReformatStringSoLongestLineIsLimitedInLength(80, sHTML, false, userHash, responseBodyArrayList);
                        sHTML = "<pre>" + sHTML + "</pre>";
                    }

                    BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageBoundingTablePadded", userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("ThreadedMessageBoundingTableCenter", userHash, responseBodyArrayList);

                    // For a subfolder row, the entry one depth up in folderNumberArrayList is
                    // passed to the menu as its parent; top-level rows pass 0.
                    int iPreviousTopLevelFolderNumber = 0;
                    if (iSubfolderLevel > 1)
                    {
                        iPreviousTopLevelFolderNumber = (int)folderNumberArrayList[iSubfolderLevel - 2];
                    }
                    DisplayCurrentEzineIssueGenericWhatToDoMenu(iIssueID, iPreviousTopLevelFolderNumber, iFolderID,
                       iUserID, iEzineID, sHtmlFilename, sPdfFilename, sPlainTextFilename,  bThisIsEzineControl,
                       userHash, responseBodyArrayList);


                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

                    // Saved so the next row's level can be compared with this one for numbering
                    // and for opening or closing tables.
                    iPreviousLevel = iSubfolderLevel;
                    iCounter = iCounter + 1;
                }

                // The reader is closed before the leftover nested tables are closed.
                dr.Close();

                // Closes every subfolder table still open, so the outer column closed next is
                // balanced.
                for (int i = 0; i < iTotalAdditionalColumns; i++)
                {
                    responseBodyArrayList.Add("</td></tr></table>\r");
                }

            }

            // Closes the column and row opened at the start of the method, then adds a centered
            // row for the ezine menu.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            sHTML = "&nbsp;<br>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
            // On a full page the affinity menu and user options follow the bounding table; as an
            // ezine control only the bounding table is closed.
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
        /// Renders the current ezine's table of contents: a welcome text and upload link when the
        /// ezine has no issues, otherwise the directory of issues; bSkipDefaultWelcome leaves out
        /// the heading block and the introductory text.
        /// </summary>
        public void ViewEzineTableOfContents(Boolean bSkipDefaultWelcome, Boolean bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
            string sEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);
            Boolean bEzineIsEmpty = true;
            // Any issue row for the ezine gives a non-null result and marks the ezine as not
            // empty; only whether a row exists matters, not which IssueID comes back.
            string sQueryCheckForIssues = "select IssueID from EzineIssues where EzineID = " + iEzineID;
            object objectIssueID = SubmitSqlExecuteScalar(sQueryCheckForIssues, userHash);
            if (objectIssueID != null)
            {
                bEzineIsEmpty = false;
            }

            //If no content yet, then instead show the "welcome to this empty ezine" content
            string sHTML = "";
            if (!bSkipDefaultWelcome)
            {
                // The opening calls in this block are matched by Conclude calls in the later
                // branches; when changing one, change the calls that close it so the table nesting
                // stays the same.
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                int iCurrentAffinity = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
                string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinity.ToString(), userHash, responseBodyArrayList);
                AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinity, "Group", sCurrentAffinityTitle, "Ezine", sEzineTitle,
                  "AffinityBoundingTable", userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                sHTML = "<span class=\"AffinityHeading3\">Table of Contents</span>&nbsp;<br>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
            }

            // These closing calls run even when the welcome block is skipped, so in that case the
            // caller must already have an open cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);


            if (bEzineIsEmpty)
            {
                sHTML = "Ezines organize issues into a directory of folders and subfolders that work " +
                    "like a virtual disk drive.<p>At the moment, this particular ezine is empty, so its " +
                    "directory is blank. To put some content into this new ezine, click the option to ";

                // As an ezine control the link posts back through __doPostBack with the control's
                // UniqueID from userHash and the argument UploadToEzine; on a full page it is a
                // plain link to Default.aspx?UploadToEzine.
                if (bThisIsEzineControl)
                {
                    string sHiddenFieldUniqueID = (string)userHash["UniqueID"];
                    sHTML = sHTML + "<a class=\"DiscussionMessageUserOptions\" href=\"javascript:__doPostBack('" +
                        sHiddenFieldUniqueID + "','UploadToEzine')\" name=\"" + sHiddenFieldUniqueID + "\">";
                }
                else
                {
                    sHTML = sHTML + "<a class=\"DiscussionMessageUserOptions\" href=\"" + c.sMyIPAddress +
                          "/Default.aspx?UploadToEzine\">";
                }

                sHTML = sHTML + "upload a new issue</a>, or choose one of the other options listed below.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);

                // The two calls close the dialog and inner dialog tables opened in the heading
                // block.
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            }
            else
            {
                if (!bSkipDefaultWelcome)
                {
                    sHTML = "Ezines organize issues into a directory of folders and subfolders that work " +
                        "like a virtual disk drive.<p>Printed below is the directory of the ezine's issues " +
                        "to date. Click the spot at which you want to view the ezine's contents, or " +
                        "scroll down for other options.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
                }

                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);


                // Ends the normal bounding table and reopens a NOLIMIT bounding table so the
                // directory is rendered inside it.
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn(userHash, responseBodyArrayList);



                DisplayDirectoryOfEzineIssuesToDate(iEzineID, bThisIsEzineControl, userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            }

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The ezine menu is shown in both the empty and the filled case.
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
            if (!bThisIsEzineControl)
            {
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Sends one stored issue file as an attachment; sCommand has the form
        /// &lt;prefix&gt;.&lt;type&gt;.&lt;IssueID&gt;, so "EzineDownload.Pdf.42" gives the type
        /// "Pdf" and the issue "42".
        /// </summary>
        public void DownloadSpecificDocumentFromEzine(string sCommand, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpResponse httpResponse = (HttpResponse)userHash["HttpResponse"];
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

            string sFileType = "";
            string sIssueIDtoDownload = "";
            // With fewer than two dots both the type and the issue ID stay empty.
            int iPosition = sCommand.IndexOf(".");
            if (iPosition != -1)
            {
                int iPosition2 = sCommand.IndexOf(".", iPosition + 1);
                if (iPosition2 != -1)
                {
                    sFileType = sCommand.Substring(iPosition + 1, iPosition2 - (iPosition + 1));
                    sIssueIDtoDownload = sCommand.Substring(iPosition2 + 1);
                }
            }

            //First figure out the file path/name of the file they're requesting to download.
            int iThisIssueEzineID = -1;
            string sHtmlMimeType = "";
            string sHtmlFilename = "";
            string sPdfMimeType = "";
            string sPdfFilename = "";
            string sPlainTextMimeType = "";
            string sPlainTextFilename = "";
            int iIssueIDtoDownload;
            // If parsing fails, iIssueIDtoDownload is left at 0 and the query looks up IssueID 0.
            int.TryParse(sIssueIDtoDownload, out iIssueIDtoDownload);
            string sQuery = "select EzineID, HtmlFilename, HtmlMimeType, PdfFilename, PdfMimeType, " +
                "PlainTextFilename, PlainTextMimeType from EzineIssues where IssueID = " + iIssueIDtoDownload;
            SqlDataReader dr = SubmitSqlExecuteReader(sQuery, true, userHash);
            if (dr != null)
            {
                // Only the first row is read; with no row the ezine ID stays -1 and all filenames
                // and MIME types stay empty.
                if (dr.Read())
                {
                    iThisIssueEzineID = (int)dr["EzineID"];
                    sHtmlMimeType = (string)dr["HtmlMimeType"];
                    sHtmlFilename = (string)dr["HtmlFilename"];
                    sPdfMimeType = (string)dr["PdfMimeType"];
                    sPdfFilename = (string)dr["PdfFilename"];
                    sPlainTextMimeType = (string)dr["PlainTextMimeType"];
                    sPlainTextFilename = (string)dr["PlainTextFilename"];
                }
                dr.Close();
            }

            // The access check finds the ezine from the raw issue ID string through
            // GetIDofEzineThisIssueIsIn, separately from the EzineID read by the query above, and
            // applies the same rule as ViewEzineFolder.
            int iCurrentAffinityID = GetIDofEzineThisIssueIsIn(sIssueIDtoDownload, userHash, responseBodyArrayList);
            int iAffinityID = GetIDofAffinityThisEzineIsIn(iCurrentAffinityID, userHash, responseBodyArrayList);
            ArrayList indexValues = getEzineIndexValues(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
            int iParentCode = (int)indexValues[0];
            int iContainingAffinityID = (int)indexValues[1];
            string sEzineTitleHTML = (string)indexValues[2];
            if (iParentCode != c.EZINEINDEX_PARENT_CODE_AFFINITYID || iContainingAffinityID != iAffinityID)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied",
                  "You may not this document because it does ",
                  "not belong to a ezine in a group to which you have access. ",
                  "If you think you should have access, please contact ",
                  "your group administrator.", userHash, responseBodyArrayList);
                return;
            }


            string filename = "";
            string mimetype = "";
            string resourcepath = "";
            // The type comparison is case-sensitive; any other type leaves filename, MIME type and
            // resource path empty.
            if (sFileType.Equals("Html"))
            {
                filename = sHtmlFilename;
                mimetype = sHtmlMimeType;
                resourcepath = "/Html";
            }
            else if (sFileType.Equals("Pdf"))
            {
                filename = sPdfFilename;
                mimetype = sPdfMimeType;
                resourcepath = "/Pdf";
            }
            else if (sFileType.Equals("PlainText"))
            {
                filename = sPlainTextFilename;
                mimetype = sPlainTextMimeType;
                resourcepath = "/PlainText";
            }

            // The extension keeps its dot and comes from the last dot, so "report.final.pdf" gives
            // ".pdf"; it is used only in the attachment name.
            string sExt = "";
            int iDot = filename.LastIndexOf(".");
            if (iDot != -1)
            {
                sExt = filename.Substring(iDot);
            }

            // Files on disk are named by issue number without an extension, for example
            // Ezine7/Pdf/Issue42 under the ezine directory, using the EzineID read by the query.
            string sFilenameToServe = c.sSerfEzineDirectory + "Ezine" + iThisIssueEzineID + resourcepath + "/Issue" + iIssueIDtoDownload;

            if (System.IO.File.Exists(sFilenameToServe))
            {
                //Deliver this file to the browser.

                httpResponse.ClearContent();
                // Content and headers already buffered are cleared so that only the file and its
                // headers reach the browser.
                httpResponse.ClearHeaders();
                httpResponse.ContentType = mimetype;
                httpResponse.AddHeader("content-disposition", "attachment; filename=Issue" + iIssueIDtoDownload + sExt);
                httpResponse.WriteFile(sFilenameToServe);

                System.IO.FileInfo fInfo = new System.IO.FileInfo(sFilenameToServe);
                long li = fInfo.Length;
                // The length header is taken from the file's size on disk.
                httpResponse.AddHeader("content-length", li.ToString());

                // Hashtable.Add throws if the key already exists, so the flag is removed first;
                // the flag is stored in userHash, where later code can see that a local file was
                // served.
                userHash.Remove("ServedLocalFile");
                userHash.Add("ServedLocalFile", true);


                // Emptying the body list keeps any HTML gathered earlier from being written after
                // the file.
                responseBodyArrayList.Clear();
            }
            else
            {
                AppendHtmlTotalAffinityFeedbackMessage("File Not Found",
                  "You may not download this document because it could not be found.",
                  "", "", "", userHash, responseBodyArrayList);
                // Only this branch finishes the page with ConcludeHtmlFileAndCreateHeaders; the
                // access-denied return earlier does not call it.
                ConcludeHtmlFileAndCreateHeaders(true, userHash, responseBodyArrayList);
                return;
            }
        }


    }
}
