/*
 * Deletes an ezine that belongs to the current group, and builds the pages for uploading issues
 * into an ezine. Each method writes its page as HTML fragments appended to responseBodyArrayList,
 * through inherited helpers. userHash carries the request and per-user values such as HttpRequest,
 * UniqueID and TextBoxDefaultFormatting. Every Begin… helper must be matched by a Conclude… call
 * in reverse order, or the page's table nesting breaks. DisplayUploadToEzineMenu hands off to
 * DisplayUploadToNewEzineFolderForm when the ezine has no issues yet. The bThisIsEzineControl flag
 * picks between a standalone page with its own form and trailing menus, and an embedded control
 * that uses a postback button and leaves those menus out.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
namespace Serf 		
{
    public partial class Affinity : Utility
    /* This class is an orchestrator.  This class allows users to manage an ezine.  This page is only for members of the ezine's group or who otherwise have rights to manage the ezine.  */
      {
        /// <summary>
        /// The ezine ID comes from the posted confirmation form, not from the current-ezine state
        /// in userHash. It is deleted only if an EzineIndex row ties that ID to the group the user
        /// is currently in. On success it writes a confirmation page; on any failure it writes a
        /// single feedback message and returns before anything is deleted.
        /// </summary>
        public void DeleteAffinityEzine(Hashtable userHash, ArrayList responseBodyArrayList)
        {// Delete the ezine that is in the confirmation-form that was just filled out.  Return a screen summarizing your deletion of the ezine, with a menu of options for your next step.  There is no telling what the user will do next and we have no way to find out where he goes from here.  We have no way of returning him to the page where he was, because we don't know where that was, so he has to use one of the menu items on this page to get to where he's going.  
            // The request object is stored in userHash under "HttpRequest". Its indexer looks the
            // key up across the query string, form, cookies and server variables, so the ID may
            // arrive by any of them.
            HttpRequest tempHttpRequest = (HttpRequest) userHash["HttpRequest"];
            string sEzineID = tempHttpRequest["EzineID"];
            // The title is read before anything is deleted, because the confirmation text below
            // needs it after the EzineProperties and EzineIndex rows are gone.
            string sTitleToBeDeleted = GetEzineTitle(sEzineID, userHash, responseBodyArrayList);
            // A missing or empty ID stops here with a feedback message.
            if (sEzineID == null || sEzineID.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine", "A field was left blank on the confirmation form.", "The ezine cannot be deleted.", "", "", userHash, responseBodyArrayList);
                return;
            }
            int iParsedEzineID;
            // Input that is not a whole number, such as "12abc", is rejected here with its own
            // message.
            if (!int.TryParse(sEzineID, out iParsedEzineID))
            {
                AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine", "The confirmation form did not name a valid ezine.", "The ezine cannot be deleted.", "", "", userHash, responseBodyArrayList);
                return;
            }
            // The ID is rewritten from the parsed integer, so only the integer's own text goes
            // into the SQL strings below. For example, "007" becomes "7".
            sEzineID = iParsedEzineID.ToString();
            // The current group's ID scopes the ownership check that follows.
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            // The row must be indexed under a parent of the affinity type
            // (EZINEINDEX_PARENT_CODE_AFFINITYID), with ParentID equal to the current group and
            // EzineID equal to the requested ezine. For example, ezine 7 filed under group 3
            // passes only while the user's current group is 3.
            string sSelect = "Select * from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iAffinityID + " and EzineID = " + sEzineID;
            object oResult = SubmitSqlExecuteScalar(sSelect, userHash);
            // A null scalar means no matching index row, so the user's current group does not own
            // this ezine and nothing is deleted.
            if (oResult == null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Deletion Denied", "You may not delete this ezine because", "you are not in the group to which the ezine belongs.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The rows are removed in this order: issues, properties, index row, then the status
            // rows. Each statement runs on its own call.
            string sDelete = "delete from EzineIssues where EzineID = " + sEzineID;
            SubmitSQLExecuteNonQuery(sDelete, userHash);
            sDelete = "delete from EzineProperties where EzineID = " + sEzineID;
            SubmitSQLExecuteNonQuery(sDelete, userHash);
            sDelete = "delete from EzineIndex where EzineID = " + sEzineID;
            SubmitSQLExecuteNonQuery(sDelete, userHash);
            // Status rows that point users at this ezine store its ID as text in Setting. The
            // quoted comparison therefore matches only when the stored text equals the normalized
            // ID, for example '7'.
            sDelete = "delete from AffinityStatus where StatusCode = " + c.AFFINITY_STATUS_CURRENT_EZINE_USER_IS_IN + " and Setting = '" + sEzineID + "'";
            SubmitSQLExecuteNonQuery(sDelete, userHash);
            SystemRequest systemRequest = new SystemRequest();
            // The ezine's files live in a subdirectory named "Ezine" plus the ID under
            // c.sSerfEzineDirectory. For ID 7 that is the configured directory followed by Ezine7,
            // and deleteTree removes that whole tree.
            string sSubdirectory = (string) c.sSerfEzineDirectory + "Ezine" + sEzineID; 
            systemRequest.deleteTree(sSubdirectory, userHash, responseBodyArrayList);

            // From here on, the confirmation page is built inside the group's bounding table,
            // headed by the group title.
            string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sHeading = "<span class=\"AffinityHeading3\">Ezine Deleted</span>";
            // AppendHtmlText receives markup here (a span with a class), so sHeading is written as
            // HTML rather than as plain text.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
            // These two calls close the heading cell and row of the inner dialog table before the
            // message row opens.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);					
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // This uses the title captured before the rows were deleted.
            sHeading = "The ezine entitled \"" + sTitleToBeDeleted + "\" was deleted as you requested.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
            // The inner dialog table, the dialog table and the bounding table's first column and
            // row are closed in reverse order of opening.
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            // Each menu gets its own row of the bounding table. The group-management menu is
            // centered, and the current-group menu is left-aligned in two columns.
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // The user-type options close the page. They are written after the bounding table is
            // concluded, so they sit outside it.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList); 
        }
        /// <summary>
        /// When the ezine has at least one issue, this page shows its directory tree for the user
        /// to pick an upload spot. Otherwise it shows the new-folder form instead. The
        /// bThisIsEzineControl flag is passed through to the directory listing and the fallback
        /// form, so both render in the same mode.
        /// </summary>
        public void DisplayUploadToEzineMenu(bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {// This menu allows the user to upload an issue/ezine to the server.  The upload will go into the "root" ezine directory or a user-specified sub-directory, depending on which directory the user clicks when the upload menu is up.
            // The target ezine is the current ezine kept for the user. The caller does not pass
            // it.
            int iEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
            string sEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);
            // A null scalar means the query returned no IssueID for this ezine. In that case there
            // is no directory to click into, so the new-folder form is shown instead and this
            // method ends.
            string sSelect = "select IssueID from EzineIssues where EzineID = " + iEzineID;
            object oResult = SubmitSqlExecuteScalar(sSelect, userHash);	
            if (oResult == null)
            {
                DisplayUploadToNewEzineFolderForm(bThisIsEzineControl, userHash, responseBodyArrayList);
                return;
            }
            string sBody = "";
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
            // The headings show both the group title and the ezine title, labelled "Group" and
            // "Ezine".
            AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Ezine", sEzineTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // sBody holds raw markup, here a paragraph and a styled span, and AppendHtmlText
            // writes it out as HTML.
            sBody = "<p><span class=\"AffinityHeading3\">Upload a Document</span>&nbsp;<br>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
            // This closes the heading cell and row opened by the inner-table helper, so the
            // instructions can take a new AffinityDialog row.
            ConcludeHtmlTableCell(responseBodyArrayList);
        	ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
            sBody = "Ezines organize issues into a directory of folders and subfolders that work like a virtual disk drive. To upload a document, you click the upload button at the spot in the directory where you want the document to go.<p>Printed below is the directory of the ezine's issues to date. Click the spot at which you want your upload to be housed, or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            // A centered dialog row is opened and then closed at once by the Conclude calls below.
            // Together they close the dialog tables and the bounding table's first column and row,
            // in reverse order of opening.
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // The directory listing is written inside its own bounding table, placed between the
            // dialog above and the menus below.
            BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn(userHash, responseBodyArrayList);
            // The ezine ID and the mode flag go to the listing, which renders the folders and the
            // spots the user clicks to upload.
            DisplayDirectoryOfEzineIssuesToDate(iEzineID, bThisIsEzineControl, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // The bounding table is opened again, and its first column and row are closed at once.
            // The menus then go into fresh AffinityBoundingTable rows.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            // The ezine's own menu appears in both modes.
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);  
            // A standalone page adds the current-group menu and the user-type options. The
            // embedded control only closes the bounding table. Each branch concludes the bounding
            // table exactly once.
            if(bThisIsEzineControl == false)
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
        /// Builds the form for uploading the first issue into a new ezine folder. The user names
        /// the folder, gives a title and a summary, picks a summary format and selects up to three
        /// files. The page's closing rows and menus are shared by both the missing-ezine path and
        /// the form path.
        /// </summary>
        public void DisplayUploadToNewEzineFolderForm(bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {//  This form uploads a file from the user's computer into a brand new subdirectory on the server.
			int iEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
            string sEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);
			string sBody = "";
			// A current-ezine ID of -1 is treated as "the ezine no longer exists". In that case
			// the page shows only an explanation and the menus, with no form.
			if(iEzineID == -1)
			{
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
				AppendHtmlHeadingWithStyle("Create a New Ezine Issue", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
				sBody = "You cannot create a new issue because the ezine no longer exists.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			}
			else
			{
                // In control mode no form element is written here, and the upload is sent by the
                // postback button further down.
                if (bThisIsEzineControl == true)
                {// ezine control form
                    HttpContext curContext = (HttpContext) userHash["HttpContext"];                    
                }
                else
                {// regular form
	                // A regular page opens a post form aimed at
	                // Default.aspx?uploadToNewEzineFolder on c.sMyIPAddress. Multipart encoding is
	                // what lets browsers send the file inputs below.
	                BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?uploadToNewEzineFolder", userHash, responseBodyArrayList);
                }
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
                string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
                AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Ezine", sEzineTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				// The heading and guidance text are markup strings, written as HTML through
				// AppendHtmlText.
				sBody = "<span class=\"AffinityHeading3\">Upload a Root Ezine Issue</span>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				sBody = "Because you are uploading the first issue into a new ezine folder, you get to name the folder into which the issue will be stored.  Please keep the folder name brief.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				// The posted form carries the folder name under the key FolderName.
				AppendHtmlField("Folder Name: ", 1,  "FolderName", null, 40, 80, true, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				sBody = "In the field below, enter the title of the issue you want to upload. This is the title that will appear in the table of contents when users list the contents of the ezine. Try to keep the title brief.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				// The issue title is posted under the name Title.
				AppendHtmlTextArea("Title", 2, 60, null, true, false, userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				// The help text tells users the summary may contain HTML tags. The summary itself
				// is posted under the name Text by the text area a few lines down.
				sBody = "Every issue in the ezine has a summary that describes briefly the purpose of the document. Enter the text of the summary in the box below. The text may contain HTML tags.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				AppendHtmlTextArea("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your summary to flow onto the screen?", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				// The preselected format is the user's default from userHash when present, and
				// plain text otherwise.
				string sFormatting = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
				if(userHash.ContainsKey("TextBoxDefaultFormatting"))
				{
					sFormatting = (string) userHash["TextBoxDefaultFormatting"];
				}
				// Each button is checked only when sFormatting equals its TEXT_BOX_EDITING
				// constant, so at most one starts checked. With no default stored, only "Plain
				// text" is checked. A stored value that matches none of the three leaves all three
				// unchecked.
				bool bChecked = false;
				if(sFormatting == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString())
				{
					bChecked = true;
				}
				// All three buttons share the name Format, so the browser posts only the selected
				// one. The posted value is the matching THREADEDFORUMMESSAGE_FORMATTING constant.
				AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bChecked, "Plain text (preserves carriage returns)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				bChecked = false;
				if(sFormatting == c.TEXT_BOX_EDITING_PREFORMATTED.ToString())
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bChecked, "Preformatted (preserves all formatting)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				bChecked = false;
				if(sFormatting == c.TEXT_BOX_EDITING_HTML.ToString())
				{
					bChecked = true;
				}
				AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bChecked, "HTML (ignores carriage returns)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				// Three file inputs follow, one per version of the issue: HTML, PDF and plain
				// text. Each is its own labelled row in a sub-table.
				sBody = "To upload an issue from your local computer into the ezine, type the file's complete drive/path/filename into the box below, or click the Browse button to get your computer to help you find the file.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);							
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "HTML Version:", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				// The input tag is written as raw markup, and its name, UploadedFileHtml, is the
				// key the uploaded file is posted under.
				sBody = "<input name=\"UploadedFileHtml\" type=\"file\" value=\"\">";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "PDF Version:", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				// The PDF version is posted under UploadedFilePdf.
				sBody = "<input name=\"UploadedFilePdf\" type=\"file\" value=\"\">";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableRight", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Plain Text:", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				// The plain-text version is posted under UploadedFilePlainText.
				sBody = "<input name=\"UploadedFilePlainText\" type=\"file\" value=\"\">";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sBody, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				// This closes the file sub-table and its enclosing cell and row, in reverse order
				// of opening.
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Upload button to upload this document, or scroll down for other options.", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                // In control mode the button is a postback carrying the UniqueID from userHash and
                // the command "uploadToNewEzineFolder". That is the same word the regular form
                // puts in its query string.
                if (bThisIsEzineControl == true)
                {// ezine control form
                    string sUniqueID = (string) userHash["UniqueID"];
                    AppendHtmlSubmitButtonForPostback("Upload", false, sUniqueID, "uploadToNewEzineFolder", responseBodyArrayList);
                }
                else
                {// regular form
					// A regular page uses a plain submit button inside the form opened above.
					AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
                }
				// EzineID is written into the form with the current ezine's ID, so the submission
				// names its target ezine.
				AppendHtmlField(null,  3, "EzineID", iEzineID.ToString(), 0, 0, true, responseBodyArrayList);		
                // The form is closed only in regular mode, because only that mode opened one.
                if (bThisIsEzineControl == false)
                {// regular form                
				    ConcludeHtmlForm(true, responseBodyArrayList);
                }
			    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			}
			// From here on the code runs for both the missing-ezine path and the form path. It
			// closes the bounding table's first column and row, then writes the menus in their own
			// centered row.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);  
            // As in the upload menu, a standalone page adds the group menu and the user-type
            // options, while the control only closes the bounding table.
            if (bThisIsEzineControl == false)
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
	  }
}
