/*
 * Shows and processes two library actions for the current group's library: confirming and then
 * deleting a folder, and showing and then saving the edit form for one library posting. Each
 * Display method writes HTML into responseBodyArrayList, including hidden LibraryID and FolderID
 * or PostID fields. The matching handler reads those fields back from the HttpRequest stored in
 * userHash under "HttpRequest", re-checks the library and the role privileges, and changes the
 * LibraryPostings table and the per-library files named Post<id>. When bThisIsLibraryControl is
 * true, the surrounding page supplies the form and the buttons post back through the control, so
 * no form tag is written here. On failure, each handler writes a feedback message and returns
 * early; on success it shows a library view.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Builds the "are you sure" page for deleting a folder. sFolderID is used as the PostID of
        /// the posting whose FolderName column holds the folder's name. The same string is echoed
        /// back in a hidden field for DeleteLibraryFolder.
        /// </summary>
        public void DisplayDeleteLibraryFolderAreYouSureForm(String sFolderID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int libraryid = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
            String sLibraryTitle = GetLibraryTitle(libraryid.ToString(), userHash, responseBodyArrayList);
            // This title is shown when the reader is null or no posting matches the ID.
            String foldername = "Untitled";

            int folderid;
            // If sFolderID is not numeric, TryParse leaves folderid at 0, so the lookup runs for
            // PostID 0; when nothing matches, the default name stays.
            Int32.TryParse(sFolderID, out folderid);
            String sqlString = "select FolderName from LibraryPostings where PostID = " + folderid;
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (sqlReader != null)
            {
                if (sqlReader.Read()) {
                    foldername = (String)sqlReader["FolderName"];
                    // Stored names hold HTML hex codes. They are turned back into characters here
                    // and HTML-encoded again when displayed below, so the name shows as typed.
                    foldername = ConvertHtmlHexCodesToChars(foldername, false);
                }
                sqlReader.Close();
            }

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Only the standalone page writes its own form tag, posting to the deleteLibraryFolder
            // action. Inside a library control, the enclosing page's form is used.
            if (!bThisIsLibraryControl) {
                // <form> BODY HIERARCHY DEFINED HERE.
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteLibraryFolder#Bookmark", responseBodyArrayList);
            }

            int groupid = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String sGroupTitle = GetAffinityTitle(groupid.ToString(), userHash, responseBodyArrayList);
            // Writes the Group and Library heading line, using the titles looked up from the
            // current group and library IDs.
            AppendHtmlAffinityHeadingsWithStyle(groupid, "Group", sGroupTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList); // AFFINITY HEADINGS TABLE

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            String sText = "<span class=\"AffinityHeading3\">Delete a Library Folder</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have chosen to delete the library folder entitled:<br>&nbsp;", false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // HtmlEncode stops characters in the folder name from being read as markup in the
            // confirmation text.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode(foldername), false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;<br>Click the Delete button if you are sure you really want to delete this library folder and all of its contents.", false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // In a library control, the button posts back through the control's UniqueID and names
            // the deleteLibraryFolder action. A standalone page uses a plain submit of the form
            // opened above.
            if (bThisIsLibraryControl) {
                String sUniqueID = (String)userHash["UniqueID"];
                AppendHtmlSubmitButtonForPostback("Delete", false, sUniqueID, "deleteLibraryFolder#Bookmark", responseBodyArrayList);
            }
            else {
                AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            }
            // These hidden fields are what DeleteLibraryFolder reads. It uses LibraryID to reject
            // a form aimed at a different library, and FolderID is sent as the raw string that was
            // passed in, not the parsed value.
            AppendHtmlField(null, 3, "LibraryID", libraryid.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "FolderID", sFolderID, 0, 0, true, responseBodyArrayList);
            // The Conclude calls close the inner dialog table, then the dialog table, then the row
            // and column. Each one pairs with a Begin call above, so their order must mirror the
            // opening order.
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // Only the standalone page adds the group menu, closes the form it opened, and appends
            // the user-type options. The control case only closes the bounding table.
            if (!bThisIsLibraryControl) {
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                // <form> BODY HIERARCHY DEFINED HERE.
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else {
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); // FOR NOT GENERATED HTML FORM
            }
        }

        /// <summary>
        /// Handles the confirmation form. It checks the hidden fields, makes sure the posted
        /// library is the current one and that the user's role may delete folders. It then removes
        /// the stored file of every posting in the folder, deletes those rows, and shows the table
        /// of contents again.
        /// </summary>
        public void DeleteLibraryFolder(bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The library from the user's session state is the reference the posted LibraryID must
            // match.
            int libraryid = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            String sLibraryID = httpRequest["LibraryID"];
            String sFolderID = httpRequest["FolderID"];

            int folderid;
            // Both fields must be present and FolderID must be an integer. LibraryID is only
            // checked for emptiness here and is converted to a number in the next check.
            if (sLibraryID == null || sLibraryID.CompareTo("")==0 ||
                sFolderID == null || sFolderID.CompareTo("")==0 ||
                !Int32.TryParse(sFolderID, out folderid)) {
                AppendHtmlTotalAffinityFeedbackMessage("Delete a Library Folder", "A field was left blank on the confirmation form.", 
                    "The folder cannot be deleted.", "", "", 
                    userHash, responseBodyArrayList);
                return;
            }

            // For example, a user in library 7 who submits LibraryID "9" gets this message and
            // nothing is deleted.
            if (libraryid != Convert.ToInt32(sLibraryID)) {
                AppendHtmlTotalAffinityFeedbackMessage("Delete a Library Folder", "The form is trying to delete from a library", 
                    "that you are not in. You need to enter the library", "before you can delete folders in it.", 
                    "", userHash, responseBodyArrayList);
                return;
            }

            // Access starts denied and is granted only when RefuseAccessBasedOnRole returns false
            // for the delete-folders privilege and the user's role type.
            bool bDenyAccess = true;
            int userid = (int)userHash["ID"];
            int usertype = (int)userHash["Type"];
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, usertype, false, userHash, responseBodyArrayList))
                bDenyAccess = false;
            if (bDenyAccess)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Folder Not Deleted", "The folder was not be deleted from the database because you do not have permission to delete it.",
                    "", "", "", userHash, responseBodyArrayList);
                return;
            }
            
            // The post IDs are collected into a list first, so the reader is closed before any
            // file is touched or the delete statement runs.
            ArrayList postidsToTest = new ArrayList();
            
            // Every posting whose FolderID matches is selected, so deleting a folder covers all
            // documents filed in it.
            String sqlString = "select PostID from LibraryPostings where FolderID = " + folderid;
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            int postid;
            
            if (sqlReader != null)
            {
                while (sqlReader.Read()) {
                    postid = (int)sqlReader["PostID"];
                    postidsToTest.Add(postid);
                }
                sqlReader.Close();
            }

            int i, testpostid;
            String filename;
            // Each posting's file lives at the library directory + "Library" + the posted
            // LibraryID + "/Post" + its ID. For example, LibraryID "7" and post 42 give
            // ...Library7/Post42, the same layout EditLibraryPosting saves to. Postings with no
            // file on disk are skipped by the Exists check.
            for (i=0; i<postidsToTest.Count; i++)
            {
                testpostid = (int)postidsToTest[i];
                filename = String.Concat(c.sSerfLibraryDirectory, "Library", sLibraryID, "/Post", testpostid);
                if (File.Exists(filename))
                    File.Delete(filename);
            }

            sqlString = "delete from LibraryPostings where FolderID = " + folderid;
            // A count of zero means no row had this FolderID, which is reported as a failure
            // instead of showing the table of contents.
            int affectedRows = SubmitSQLExecuteNonQuery(sqlString, userHash);
            if (affectedRows == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Folder Not Deleted", "The folder could not be deleted from the database.", 
                    "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            
            // On success, the library's table of contents is shown in place of a confirmation
            // message.
            ViewLibraryTableOfContents(false, bThisIsLibraryControl, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Loads one posting by PostID, decides whether its folder name may be edited, and checks
        /// the update privileges. It then writes a multipart form with the title, summary, format
        /// choice, file picker and hidden fields that EditLibraryPosting reads.
        /// </summary>
        public void DisplayEditLibraryPostingForm(String sPostID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int libraryid = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
            String sLibraryTitle = GetLibraryTitle(libraryid.ToString(), userHash, responseBodyArrayList);

            // These -1 and empty defaults remain when no row is found. userid -1 then never equals
            // the current user, so only the update-any-document privilege can grant access.
            int postid = -1;
            int parentid = -1;
            int folderid = -1;
            int subfolderlevel = -1;
            int sortorder = -1;
            int userid = -1;
            int formatting = -1;
            String timecreated = "";

            String foldername = "";
            String title = "";
            String summary = "";
            String filename = "";

            // A non-numeric sPostID leaves postid at 0 for the lookup.
            Int32.TryParse(sPostID, out postid);
            String sqlString = "select * from LibraryPostings where PostID = " + postid;
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (sqlReader != null)
            {
                if (sqlReader.Read()) {
                    parentid = (int)sqlReader["ParentID"];
                    folderid = (int)sqlReader["FolderID"];
                    subfolderlevel = (int)sqlReader["SubfolderLevel"];
                    sortorder = (int)sqlReader["SortOrder"];
                    userid = (int)sqlReader["UserID"];
                    formatting = (int)sqlReader["Formatting"];
                    timecreated = (String)sqlReader["TimeCreated"];

                    foldername = (String)sqlReader["FolderName"];
                    title = (String)sqlReader["Title"];
                    summary = (String)sqlReader["Summary"];
                    filename = (String)sqlReader["Filename"];
                }
                sqlReader.Close();
            }

            bool bThisIsFirstDocumentInFolder = false;
            // A posting counts as first in its folder when its SortOrder is 1. For a SortOrder
            // above 2, it also counts as first when no sibling with the same ParentID has a
            // smaller SortOrder. For example, SortOrder 5 with a sibling at SortOrder 3 is not
            // first. SortOrder 2, and the -1 left when no row was found, are never treated as
            // first.
            if (sortorder == 1)
                bThisIsFirstDocumentInFolder = true;
            else if (sortorder > 2)
            {
                sqlString = "select PostID from LibraryPostings where ParentID = " + parentid +
                                     " and SortOrder < " + sortorder;
            
                // ExecuteScalar gives the first column of the first row, or null when the query
                // returns no rows. So null here means no earlier sibling exists.
                Object rowWasFound = SubmitSqlExecuteScalar(sqlString, userHash);
                if (rowWasFound == null || rowWasFound == DBNull.Value)
                    bThisIsFirstDocumentInFolder = true;
            }

            String sText = "";

            bool bDenyAccess = true;
            int currentuserid = (int)userHash["ID"];
            int usertype = (int)userHash["Type"];
            // The owner is granted access through the update-my-document privilege. If the user is
            // not the owner, or is the owner without that privilege, the update-any-document
            // privilege is tried instead.
            if (userid == currentuserid && !RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY, usertype, false, userHash, responseBodyArrayList))
                bDenyAccess = false;
            else if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY, usertype, false, userHash, responseBodyArrayList))
                bDenyAccess = false;
            if (bDenyAccess)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You do not have the necessary permission to access this library holding.", 
                    "If you think you should, please contact your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // A multipart form is needed because the form carries a file input. The standalone
            // page posts to the editLibraryPosting action.
            if (!bThisIsLibraryControl) {
                // <form> BODY HIERARCHY DEFINED HERE.
                BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?editLibraryPosting", userHash, responseBodyArrayList);
            }

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            int groupid = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String sGroupTitle = GetAffinityTitle(groupid.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(groupid, "Group", sGroupTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList); // AFFINITY HEADINGS TABLE

            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            sText = "<span class=\"AffinityHeading3\">Update a Library Holding</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Only the first document in a folder gets an editable Folder Name field. For the
            // others, the name travels in a hidden field further down, so EditLibraryPosting
            // always receives a FolderName value, which it requires.
            if (bThisIsFirstDocumentInFolder)
            {
                sText = "Because this is the first document in a folder, you can modify the name of " +
                        "that folder.  Please keep the folder name brief.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                // The stored name holds HTML hex codes, so it is turned back into characters
                // before being placed in the field.
                AppendHtmlField("Folder Name: ", 1, "FolderName", ConvertHtmlHexCodesToChars(foldername, false), 40, 80, true, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            }

            sText = "In the field below, enter the title of the holding you want " +
                    "to upload. This is the title that will appear in the table of " +
                    "contents when users list the contents of the library. " +
                    "Try to keep the title brief.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The text area named "Title" is read back as Title by EditLibraryPosting. The stored
            // title is turned back from hex codes first.
            AppendHtmlTextArea("Title", 2, 60, ConvertHtmlHexCodesToChars(title, false), true, false, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
            sText = "Every holding in the library has a summary that describes briefly the purpose of the " +
                    "document. Enter the text of the summary in the box below. The text may contain HTML tags.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
            // The summary's text area is named "Text". The handler checks its HTML and limits its
            // length after encoding.
            AppendHtmlTextArea("Text", 8, 70, ConvertHtmlHexCodesToChars(summary, false), true, false, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            sText = "In what format do you want your summary to flow onto the screen?";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
            // All three radio buttons share the name "Format". Each is checked only when the
            // stored Formatting equals its value, so a stored value matching none of them leaves
            // none checked.
            bool bChecked = false;
            if (formatting == c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT)
                bChecked = true;
            AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bChecked, "Plain text (preserves carriage returns)", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
            bChecked = false;
            if (formatting == c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED)
                bChecked = true;
            AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bChecked, "Preformatted (preserves all formatting)", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
            bChecked = false;
            if (formatting == c.THREADEDFORUMMESSAGE_FORMATTING_HTML)
                bChecked = true;
            AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bChecked, "HTML (ignores carriage returns)", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            sText = "To upload a file from your local computer into the library, type the file's " +
                    "complete drive/path/filename into the box below, or click the Browse button " +
                    "to get your computer to help you find the file.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The stored original filename is decoded and then HTML-encoded so that it can sit
            // inside the quoted value attribute.
            sText = "<input name=\"UploadedFile\" type=\"file\" value=\"" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(filename, false)) + "\">";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                sText = "Click the Upload button to upload this document and register any other changes " +
                    "you made on this form, or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The Upload button posts back through the control's UniqueID to the
            // editLibraryPosting action, or submits the standalone form.
            if (bThisIsLibraryControl) {
                String sUniqueID = (String)userHash["UniqueID"];
                AppendHtmlSubmitButtonForPostback("Upload", false, sUniqueID, "editLibraryPosting", responseBodyArrayList);
            }
            else {
                AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
            }
            // PostID is echoed as the string passed in. FolderID comes from the loaded row and
            // stays -1 if no row was found. EditLibraryPosting uses both to show the folder again
            // after saving.
            AppendHtmlField(null, 3, "LibraryID", libraryid.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "PostID", sPostID, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "FolderID", folderid.ToString(), 0, 0, true, responseBodyArrayList);
            // For postings that are not first, the stored folder name goes back unchanged in a
            // hidden field, because no visible FolderName field was written.
            if (!bThisIsFirstDocumentInFolder)
                AppendHtmlField(null, 3, "FolderName", foldername, 0, 0, true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // Only the standalone page adds the group menu, closes its form and appends the
            // user-type options. In a control, only the bounding table is closed.
            if (!bThisIsLibraryControl) {
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                // <form> BODY HIERARCHY DEFINED HERE.
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else {
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); // FOR NOT GENERATED HTML FORM
            }
        }

        /// <summary>
        /// Handles the upload form. It validates the fields, checks the library and the update
        /// privileges against the posting's owner, and checks the summary's HTML and length. It
        /// saves any new file under the library directory, updates the posting row, and then shows
        /// its folder.
        /// </summary>
        public void EditLibraryPosting(bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String message = "";

            int libraryid = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            String sTitle = httpRequest["Title"];
            String sFolderName = httpRequest["FolderName"];
            String sFolderID = httpRequest["FolderID"];
            String sText = httpRequest["Text"];
            String sPostID = httpRequest["PostID"];
            String sFormat = httpRequest["Format"];
            String sLibraryID = httpRequest["LibraryID"];
            int postid, format;
            // Title, Text, Format, LibraryID and PostID must be non-empty, and PostID and Format
            // must parse as integers. FolderName only has to be present, because an empty name is
            // allowed.
            if (sTitle == null || sTitle.CompareTo("")==0 ||
                sText == null || sText.CompareTo("")==0 ||
                sFormat == null || sFormat.CompareTo("")==0 ||
                sLibraryID == null || sLibraryID.CompareTo("")==0 ||
                sPostID == null || sPostID.CompareTo("")==0 || 
                sFolderName == null ||
                !Int32.TryParse(sPostID, out postid) || !Int32.TryParse(sFormat, out format))
            {
                AppendHtmlTotalAffinityFeedbackMessage("Modify a Library Holding", "A field was left blank on the upload form.", 
                    "The document cannot be uploaded.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // LibraryID has already been checked as non-empty above, and is converted to an
            // integer here for the comparison with the current library.
            int requestedlibraryid = Convert.ToInt32(sLibraryID);

            int userid = (int)userHash["ID"];
            int usertype = (int)userHash["Level"];
            int coursetype = (int)userHash["Course"];

            if (requestedlibraryid != libraryid)
            {   
                AppendHtmlTotalAffinityFeedbackMessage("Access to Library Denied", "You are not authorized to enter this library.", 
                    "If you think you should be, consult with your", "instructor or Serf system administrator.", 
                    "", userHash, responseBodyArrayList);
                return;
            }

            bool bDenyAccess = true;
            int roletype = (int)userHash["Type"];
            // The owner is read from the database rather than the form. When no posting has this
            // PostID, the result is null, bDenyAccess stays true, and access is refused.
            Object postOwner = SubmitSqlExecuteScalar("select UserID from LibraryPostings where PostID = " + postid, userHash);
            if (postOwner != null && postOwner != DBNull.Value)
            {
                int postownerid = Convert.ToInt32(postOwner);
                if (postownerid == userid && !RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY, roletype, false, userHash, responseBodyArrayList))
                    bDenyAccess = false;
                else if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY, roletype, false, userHash, responseBodyArrayList))
                    bDenyAccess = false;
            }
            if (bDenyAccess)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You do not have the necessary permission to access this library holding.", 
                    "If you think you should, please contact your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // A null result means the summary's HTML passed. Any other value is the error text,
            // which is shown to the user.
            String sResult = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
            if (sResult != null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Document Not Uploaded", "The document was not uploaded because the summary contains a syntax error.", 
                    "The error message reads as follows:", sResult, "Please press your browser's Back button and correct this error.", 
                    userHash, responseBodyArrayList);
                return;
            }
            // Encoding comes before the length check, so the limit applies to the encoded text,
            // which can be longer than what was typed. A result of 7,999 characters passes and
            // 8,000 is rejected.
            sText = ConvertCriticalCharsToHtmlHexCodes(sText);
            if (sText.Length > (8000-1))
            {  // -1 IS TO AVOID MAXIMAL CRASH.
                AppendHtmlTotalAffinityFeedbackMessage("Summary Is Too Long", "The summary you wrote exceeds the limit of 8,000 characters.", 
                    "", "Click your browser's Back button to shorten the message.", "", userHash, responseBodyArrayList);
                return;
            }

            bool bFileIsEmpty = false;

            // An empty FileName means no file was chosen. The stored file and its Filename and
            // MimeType columns are then left as they are.
            HttpPostedFile uploadedFile = httpRequest.Files["UploadedFile"];
            String filename = uploadedFile.FileName;
            if (filename == null || filename.CompareTo("")==0) {
                bFileIsEmpty = true;
            }

            JavaDate javaDate = new JavaDate();

            String sqlString = "";
            int affectedRows = -1;
            if (!bFileIsEmpty)
            {	
                int maximumAttachmentSize = 10000000;
                // The limit is checked against the stream length in bytes, so a file of exactly
                // 10,000,000 bytes is still accepted.
                if (uploadedFile.InputStream.Length > maximumAttachmentSize) {
                    message = "The maximum size permitted on this server is " + maximumAttachmentSize + " bytes.";
                    AppendHtmlTotalAffinityFeedbackMessage("File Is Too Large", "You cannot upload this file because your file is too large.", 
                        message, "You need to reduce the size of the file, or talk with your system administrator", 
                        "about what to do, since the file is too big right now.", userHash, responseBodyArrayList);
                    return;
                }

                // The directory part of the client's path is cut off at the last '/', '\' or ':',
                // whichever comes latest. For example, C:\docs\report.pdf has its last backslash
                // at index 7 and its colon at 1, which leaves report.pdf. A name with none of
                // these characters is kept whole.
                int slash = filename.LastIndexOf("/");
                int backslash = filename.LastIndexOf("\\");
                int colon = filename.LastIndexOf(":");
                int lastFilenameIndex = -1;
                if (slash != -1) {
                    lastFilenameIndex = slash;
                }
                if (backslash != -1) {
                    if (backslash > lastFilenameIndex) {
                        lastFilenameIndex = backslash;
                    }
                }
                if (colon != -1) {
                    if (colon > lastFilenameIndex) {
                        lastFilenameIndex = colon;    
                    }
                }
                
                if (lastFilenameIndex != -1) { 
                    filename = filename.Substring(lastFilenameIndex + 1);
                }

                // The file is saved as Library<current library id>/Post<postid>, the same path
                // DeleteLibraryFolder removes. The client's own filename is kept only in the
                // database.
                String directoryName = String.Concat(c.sSerfLibraryDirectory, "Library", libraryid);
                String filenameToSave = directoryName + "/Post" + postid;
				// Doubling single quotes lets the content type sit inside the quoted SQL literal
				// below. A missing content type becomes an empty string.
				String contentType = (uploadedFile.ContentType ?? "").Replace("'", "''");
                
                try {
                    // CreateDirectory creates the library directory the first time a file is saved
                    // to it, and does nothing if the directory already exists.
                    Directory.CreateDirectory(directoryName);
                                
                    // Any earlier file for this posting is removed and replaced by the new upload.
                    if (File.Exists(filenameToSave))
                        File.Delete(filenameToSave);
                    uploadedFile.SaveAs(filenameToSave);
                }
                catch (Exception e) {
                    AppendHtmlTotalAffinityFeedbackMessage("Document Not Updated", "The holding was not uploaded because an error happened trying to save it:", 
                        e.ToString(), "<p>If this keeps happening, please report it to your server administrator.", "", 
                        userHash, responseBodyArrayList);
                    return;
                }
                
                // With a new file, Filename and MimeType are updated too. TimeCreated is reset
                // from javaDate.getTime(). The summary in sText was already encoded above, so only
                // the other text fields are encoded here.
                sqlString = "update LibraryPostings set Formatting = " + format + ", " +
                    "TimeCreated = '" + javaDate.getTime() + "', " +
                    "FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "', " +
                    "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', " +
                    "Summary = '" + sText + "', " +
                    "Filename = '" + ConvertCriticalCharsToHtmlHexCodes(filename) + "', " +
					"MimeType = '" + contentType + "' " +
                    "where PostID = " + postid;
            }
            else
            {
                // Without a new file, the update leaves Filename and MimeType untouched and
                // changes only the formatting, time, folder name, title and summary.
                sqlString = "update LibraryPostings set Formatting = " + format + ", " +
                    "TimeCreated = '" + javaDate.getTime() + "', " +
                    "FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "', " +
                    "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', " +
                    "Summary = '" + sText + "' " +
                    "where PostID = " + postid;
            }
            affectedRows = SubmitSQLExecuteNonQuery(sqlString, userHash);
            // Zero affected rows means no posting with this PostID was updated, which is reported
            // instead of showing the folder.
            if (affectedRows == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Document Not Updated", "The updated holding could not be registered into the database.", 
                    "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }
            
            // The folder view is built from the FolderID and PostID sent back by the form, so it
            // shows the folder that held the edited posting.
            ViewLibraryFolder(requestedlibraryid, Convert.ToInt32(sFolderID), Convert.ToInt32(sPostID), bThisIsLibraryControl, 
                userHash, responseBodyArrayList);
        }
    }
}
