/*
 * Renders confirmation panels for deleting an ezine folder or a single ezine issue, and carries
 * out those deletions against the EzineIssues table and the ezine upload directory. Each confirm
 * form writes the current ezine ID and the target ID into named fields. The matching Delete method
 * reads them back from the HttpRequest stored in userHash, so the form has to be shown and
 * submitted before its Delete method runs. Both Delete methods check the posted ezine against the
 * one the user is in, remove rows and per-format files, and then render the table of contents. The
 * bThisIsEzineControl flag decides whether a panel wraps itself in its own HTML form with extra
 * menus or relies on a postback button.
 */
namespace Serf
{
    using System;
	using System.Collections;
    using System.Data.SqlClient;
	using System.IO;
	using System.Web;

	public partial class Affinity : Utility
	{
		/// <summary>
		/// Builds the folder confirmation panel into responseBodyArrayList. The folder is looked up
		/// as the EzineIssues row whose IssueID equals sFolderID, and its stored FolderName is
		/// decoded from HTML hex codes for display. If the reader is null or no row matches, the
		/// panel shows "Untitled".
		/// </summary>
		public void DisplayDeleteEzineFolderAreYouSureForm(String sFolderID, bool bThisIsEzineControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			Int32 iCurrentEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);
			string sCurrentEzineTitle = GetEzineTitle(iCurrentEzine.ToString(), userHash, responseBodyArrayList);

			string sFolderName = "Untitled";
			int iFolderID;
			// An unparseable sFolderID leaves iFolderID at 0, so the query looks for IssueID 0,
			// while the raw sFolderID string is still echoed unchanged into the FolderID field
			// further down.
			Int32.TryParse(sFolderID, out iFolderID);
			String sSelectSQL = "select FolderName from EzineIssues where IssueID = " + iFolderID;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sSelectSQL, true, userHash);
			if(dataReader != null)
			{
				if(dataReader.Read())
				{
					sFolderName = (string)dataReader["FolderName"];
					sFolderName = ConvertHtmlHexCodesToChars(sFolderName, false);
				}
			
				dataReader.Close();
			}

			// Let's display the panel that will get the user's confirmation of deletion.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			// Outside the ezine control, the panel is its own form posting to Default.aspx with
			// the deleteEzineFolder query. Inside it, no form tag is written and the Delete button
			// posts back instead. The matching ConcludeHtmlForm below is guarded by the same flag,
			// so the open and close tags stay paired.
			if(!bThisIsEzineControl)
				BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteEzineFolder#Bookmark", responseBodyArrayList);
				
			Int32 iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);				
			string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash,
				responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sCurrentAffinityTitle, "Ezine", 
				sCurrentEzineTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			string sText = "<span class=\"AffinityHeading3\">Delete an Ezine Folder</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false , responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
				"You have chosen to delete the ezine folder entitled:<br>&nbsp;", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sFolderName, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
				"&nbsp;<br>Click the Delete button if you are sure you really want to delete this ezine folder and " + 
				"all of its contents.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			// Inside the ezine control, the button is given the control's UniqueID from userHash
			// and the deleteEzineFolder#Bookmark target rather than being a plain submit button.
			if(bThisIsEzineControl)
			{
				string sUniqueID = (string)userHash["UniqueID"];
				AppendHtmlSubmitButtonForPostback("Delete", false, sUniqueID,
					"deleteEzineFolder#Bookmark", responseBodyArrayList);
			}
			else
				AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
			// These two named fields are what DeleteEzineFolder reads from the request. EzineID
			// lets it reject a post aimed at a different ezine from the one the user is in at that
			// moment.
			AppendHtmlField(null, 3, "EzineID", iCurrentEzine.ToString(), 0, 0, true, responseBodyArrayList);
			AppendHtmlField(null, 3, "FolderID", sFolderID, 0, 0, true, responseBodyArrayList);
			if(!bThisIsEzineControl)
				ConcludeHtmlForm(true, responseBodyArrayList);

			// The closing calls run innermost first, mirroring the Begin calls above, so the inner
			// dialog table closes before the outer dialog table and the bounding row and column.
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
			// Only the standalone page adds the affinity menu and the user-type options, and it
			// does so after closing the bounding table row; the control path just closes the row.
			if(!bThisIsEzineControl)
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);				
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		}

		
		/// <summary>
		/// Carries out a folder deletion posted from the confirmation form. It validates the posted
		/// EzineID and FolderID, collects the IssueIDs of every row in that folder of the current
		/// ezine, deletes their format files, then deletes the rows in one statement and shows the
		/// table of contents. Each failed check appends a feedback message and returns without
		/// touching files or rows.
		/// </summary>
		public void DeleteEzineFolder(bool bThisIsEzineControl, 
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Let's double-check that they are deleting from the ezine that they are in.
			Int32 iCurrentEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);

			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			String sEzineIDMarker = request["EzineID"];
			String sFolderIDMarker = request["FolderID"];

			// Both fields must be present and non-empty; an empty string is treated the same as a
			// missing field.
			if(sEzineIDMarker == null || sEzineIDMarker.CompareTo("") == 0 || 
				sFolderIDMarker == null || sFolderIDMarker.CompareTo("") == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine Folder", "A field was left blank on the confirmation form.", 
					"The folder cannot be deleted.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Compares the posted ezine with the session's current one. For example, a form built
			// for ezine 5 but posted while the user is in ezine 8 stops here with a message.
			if(iCurrentEzine != Convert.ToInt32(sEzineIDMarker))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine Folder", 
					"The form is trying to delete from an ezine", 
					"that you are not in. You need to enter the ezine", "before you can delete folders in it.", 
					"", userHash, responseBodyArrayList);
				return;
			}

			bool bStillAllowed = true;

			int iUser = (int)userHash["ID"];
			int iUserType = (int)userHash["Type"];

			if(!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, 
				iUserType, false, userHash, responseBodyArrayList))
			{
				bStillAllowed = false;
			}

			if(bStillAllowed)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Folder Not Deleted", "The folder was not be deleted " +
					"from the database because you do not have permission to delete it.",
					"", "", "", userHash, responseBodyArrayList);
				return;
			}

			int iFolderID;
			// FolderID must parse as an integer before it is concatenated into the SQL below. A
			// parse failure stops with the administrator message.
			if(!Int32.TryParse(sFolderIDMarker, out iFolderID))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Folder Not Deleted", "The folder could not be " +
					"deleted from the database.", "Please report this problem to your Serf system administrator.",
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// The IssueIDs are gathered before the delete because the file names are built from
			// them, and the rows are gone once the delete runs. Filtering on both FolderID and
			// EzineID restricts the selection to the current ezine.
			ArrayList issuesToDelete = new ArrayList();
			String sSelectSQL = "select IssueID from EzineIssues where FolderID = " + iFolderID + 
				" and EzineID = " + iCurrentEzine;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sSelectSQL, true, userHash);
			if(dataReader != null)
			{
				while(dataReader.Read())
				{
					Int32 iIssueID = (Int32)dataReader["IssueID"];
					issuesToDelete.Add(iIssueID);
				}
			
				dataReader.Close();
			}

			// Delete the files from the file system
			for(int i=0; i<issuesToDelete.Count; i++)
			{
				// ArrayList holds boxed values, so each entry is unboxed back to Int32 here.
				Int32 iIssueID = (Int32)issuesToDelete[i];

				// Lose the actual files in the file system: one for each upload format (Affinity.UploadToNewEzineFolder.cs)
				foreach (string sFormat in new string[] { "Html", "Pdf", "PlainText" })
				{
				// The path is sSerfEzineDirectory plus Ezine<ID>/<format>/Issue<ID>. For example,
				// ezine 7, issue 42 and Pdf give Ezine7/Pdf/Issue42. Missing files are skipped by
				// the Exists check, so a format that was never uploaded does not cause an error.
				string sMyFile = c.sSerfEzineDirectory + "Ezine" + sEzineIDMarker + "/" + sFormat + "/Issue" + iIssueID;
				if(File.Exists(sMyFile))
					File.Delete(sMyFile);
				}
			}

			// Alright, let's delete the folder from the database
			sSelectSQL = "delete from EzineIssues where FolderID = " + iFolderID + 
				" and EzineID = " + iCurrentEzine;
			// Removes every row of the folder in the current ezine in one statement; the
			// affected-row count is checked next.
			int iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

			// Zero affected rows is reported as a failure, although the file deletions above have
			// already run by this point.
			if(iResult == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Folder Not Deleted", "The folder could not be " +
					"deleted from the database.", "Please report this problem to your Serf system administrator.",
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// The table of contents view is the default display, so just call it to finish off this operation.
			ViewEzineTableOfContents(false, bThisIsEzineControl, userHash, responseBodyArrayList);		
		}


		/// <summary>
		/// Builds the issue confirmation panel in the same way as the folder panel, but shows the
		/// issue's Title and posts IssueID instead of FolderID. Title and Summary are both decoded
		/// from HTML hex codes, only the title is displayed, and both stay empty if no row is
		/// found.
		/// </summary>
		public void DisplayDeleteEzineIssueAreYouSureForm(String sIssueID, bool bThisIsEzineControl, Hashtable userHash, 
			ArrayList responseBodyArrayList)
		{
			Int32 iCurrentEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);
			string sCurrentEzineTitle = GetEzineTitle(iCurrentEzine.ToString(), userHash, responseBodyArrayList);

			// Let's retrieve the selected issue in order to display its title and summary on the confirmation form.
			string sIssueTitle = "";
			string sIssueSummary = "";
			int iIssueID;
			// As with folders, an unparseable sIssueID becomes 0 for the query, while the raw
			// string is still posted back in the IssueID field.
			Int32.TryParse(sIssueID, out iIssueID);
			String sSelectSQL = "select * from EzineIssues where IssueID = " + iIssueID;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sSelectSQL, true, userHash);
			if(dataReader != null)
			{
				if(dataReader.Read())
				{
					Int32 iFolderID = (Int32)dataReader["FolderID"];
					Int32 iParentID = (Int32)dataReader["ParentID"];
					Int32 iSubfolderLevel = (Int32)dataReader["SubfolderLevel"];
					Int32 iSortOrder = (Int32)dataReader["SortOrder"];
					Int32 iUserID = (Int32)dataReader["UserID"];
					Int32 iFormatting = (Int32)dataReader["Formatting"];
					string sTimeCreated = (string)dataReader["TimeCreated"];
					sIssueTitle = (string)dataReader["Title"];
					sIssueTitle = ConvertHtmlHexCodesToChars(sIssueTitle, false);
					sIssueSummary = (string)dataReader["Summary"];
					sIssueSummary = ConvertHtmlHexCodesToChars(sIssueSummary, false);
				}
			
				dataReader.Close();
			}

			// Let's display the panel that will get the user's confirmation of deletion.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			// This is the same form-or-postback split as the folder panel, targeting the
			// deleteEzineIssue action instead.
			if(!bThisIsEzineControl)
				BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteEzineIssue#Bookmark", responseBodyArrayList);
				
			Int32 iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);				
			string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash,
				responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sCurrentAffinityTitle, "Ezine", 
				sCurrentEzineTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			string sText = "<span class=\"AffinityHeading3\">Delete an Ezine Issue</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false , responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
				"You have chosen to delete the ezine issue entitled:<br>&nbsp;", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sIssueTitle, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, 
				"&nbsp;<br>Click the Delete button if you are sure you really want to delete this ezine issue.", 
				false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			if(bThisIsEzineControl)
			{
				string sUniqueID = (string)userHash["UniqueID"];
				AppendHtmlSubmitButtonForPostback("Delete", false, sUniqueID,
					"deleteEzineIssue#Bookmark", responseBodyArrayList);
			}
			else
				AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
			AppendHtmlField(null, 3, "EzineID", iCurrentEzine.ToString(), 0, 0, true, responseBodyArrayList);
			// DeleteEzineIssue reads EzineID and IssueID back from the request by these names.
			AppendHtmlField(null, 3, "IssueID", sIssueID, 0, 0, true, responseBodyArrayList);
			if(!bThisIsEzineControl)
				ConcludeHtmlForm(true, responseBodyArrayList);

			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);
			if(!bThisIsEzineControl)
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);				
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		}


		/// <summary>
		/// Deletes one issue row and repairs the folder structure around it. After validation, it
		/// loads the row's folder, parent, sort order, owner and folder name, then deletes the row.
		/// It next closes the gap in sort order, moves the row's children up one level and promotes
		/// a new folder head when the deleted row was first in its folder. Finally it removes the
		/// format files and shows the table of contents.
		/// </summary>
		public void DeleteEzineIssue(bool bThisIsEzineControl,
			Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// Let's double-check that they are deleting from the ezine that they are in.
			Int32 iCurrentEzine = GetIDofCurrentEzine(userHash, responseBodyArrayList);

			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			String sEzineIDMarker = request["EzineID"];
			String sIssueIDMarker = request["IssueID"];

			if(sEzineIDMarker == null || sEzineIDMarker.CompareTo("") == 0 || 
				sIssueIDMarker == null || sIssueIDMarker.CompareTo("") == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine Issue", "A field was left blank on the confirmation form.", 
					"The issue cannot be deleted.", "", "", userHash, responseBodyArrayList);
				return;
			}

			if(iCurrentEzine != Convert.ToInt32(sEzineIDMarker))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Delete an Ezine Issue", 
					"The form is trying to delete from an ezine", 
					"that you are not in. You need to enter the ezine", "before you can delete issues in it.", 
					"", userHash, responseBodyArrayList);
				return;
			}

			int iIssueID;
			if(!Int32.TryParse(sIssueIDMarker, out iIssueID))
			{
				AppendHtmlTotalAffinityFeedbackMessage("Issue Not Deleted", "The issue could not be " +
					"deleted from the database.", "Please report this problem to your Serf system administrator.",
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// Let's get the info about the issue that is being deleted
			int iEzineIDToGo = -1;
			int iFolderIDToGo = -1;
			int iParentIDToGo = -1;
			int iSubfolderLevelToGo = -1;
			int iSortOrderToGo = -1;
			int iUserIDToGo = -1;
			string sFolderNameToGo = "";

			// The lookup is filtered by the current ezine as well, so an issue belonging to
			// another ezine reads as not found.
			String sSelectSQL = "select * from EzineIssues where IssueID = " + iIssueID + 
				" and EzineID = " + iCurrentEzine;
			SqlDataReader dataReader = SubmitSqlExecuteReader(sSelectSQL, true, userHash);
			if(dataReader != null)
			{
				if(dataReader.Read())
				{
					iEzineIDToGo = (int)dataReader["EzineID"];
					iFolderIDToGo = (int)dataReader["FolderID"];
					iParentIDToGo = (int)dataReader["ParentID"];
					iSubfolderLevelToGo = (int)dataReader["SubfolderLevel"];
					iSortOrderToGo = (int)dataReader["SortOrder"];
					iUserIDToGo = (int)dataReader["UserID"];
					sFolderNameToGo = (string)dataReader["FolderName"];
				}
			
				dataReader.Close();
			}

			bool bStillAllowed = true;

			int iUserID = (int)userHash["ID"];
			int iUserType = (int)userHash["Type"];

			if(!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_EZINE, 
				iUserType, false, userHash, responseBodyArrayList))
			{
				bStillAllowed = false;
			}
			if(bStillAllowed && iUserID == iUserIDToGo && !RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_EZINE, 
				iUserType, false, userHash, responseBodyArrayList))
			{
				bStillAllowed = false;		
			}

			if(bStillAllowed)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Issue Not Deleted", "The issue was not be deleted " +
					"from the database because you do not have permission to delete it.",
					"", "", "", userHash, responseBodyArrayList);
				return;
			}

			// Alright, let's delete the issue from the database
			sSelectSQL = "delete from EzineIssues where IssueID = " + iIssueID + 
				" and EzineID = " + iCurrentEzine;
			// The delete carries the same IssueID and EzineID filter as the lookup, so it removes
			// at most the row just read.
			int iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

			if(iResult == 0)
			{
				AppendHtmlTotalAffinityFeedbackMessage("Issue Not Deleted", "The issue could not be " +
					"deleted from the database.", "Please report this problem to your Serf system administrator.",
					"", "", userHash, responseBodyArrayList);
				return;
			}

			// Let's update the SortOrders of the issues in its folder
			sSelectSQL = "update EzineIssues set SortOrder = SortOrder - 1 where FolderID = " + iFolderIDToGo + 
				" and SortOrder >= " + iSortOrderToGo;
			// Closes the gap left in the folder's sort order. With the deleted row at SortOrder 3,
			// rows at 4 and 5 become 3 and 4. Because the deleted row is already gone, the >= test
			// touches only later rows.
			iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

			// Now we need to cover any subfolders that might have appeared.
			// Let's reassign all elements ParentID = the issue that we wipe out
			// to the id of the folder that contained it

			sSelectSQL = "update EzineIssues set ParentID = " + iParentIDToGo + 
				", SubfolderLevel = SubfolderLevel - 1 where FolderID = " + iFolderIDToGo + 
				" and ParentID = " + iIssueID;
			// Children whose ParentID was the deleted issue are reattached to that issue's parent
			// and moved up one level. For example, a child at SubfolderLevel 2 becomes level 1
			// under the deleted row's ParentID.
			iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

			// Now we have to deal with the weird case of deleting a folder.....
			if(iSortOrderToGo == 1)
			{
				// OK, let's find out if there is an item left into this folder
				sSelectSQL = "Select IssueID from EzineIssues where EzineID = " + iEzineIDToGo + 
					" and SortOrder = 1 and ParentID = " + iIssueID + " and FolderID = " + iIssueID;
				// SortOrder 1 marks the head row of a folder, which is the row that holds
				// FolderName. After the shift above, the row that was second now has SortOrder 1.
				// This query looks for such a row whose FolderID and ParentID both still equal the
				// deleted IssueID.
				object oResponse = SubmitSqlExecuteScalar(sSelectSQL, userHash);

				// ExecuteScalar gives null when no row matches and DBNull.Value for a null column.
				// Either result means there is nothing to promote, and the restructuring is
				// skipped.
				if(oResponse != null && oResponse != DBNull.Value)
				{
					// The found row's IssueID becomes the new identity of the folder for the
					// updates that follow.
					int iResponse = (int)oResponse;

					// BOOM!  Got one.  Entire subfolder contents (not the subfolder yet)
					// have to be changed to reflect their new neighbors.  FolderID = IssueID.
					// Right now there are FolderID and ParentID of each element = to the
					// IssueID of the deleted folder

					sSelectSQL = "Update EzineIssues set FolderID = " + iResponse + " where FolderID = " + 
						iIssueID + " and EzineID = " + iEzineIDToGo;
					// Every row in this ezine whose folder was the deleted issue moves to the new
					// head's ID. For example, deleting head 30 whose next item is 31 turns
					// FolderID 30 into FolderID 31.
					iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

					sSelectSQL = "Update EzineIssues set ParentID = " + iResponse + " where ParentID = " + 
						iIssueID + " and EzineID = " + iEzineIDToGo;
					// The same renumbering is applied to ParentID. The new head itself matches
					// both this filter and the one above, so its FolderID and ParentID both become
					// its own IssueID, for example 31 and 31.
					iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

					// Now we need to give the folder name to its new top item.
					sSelectSQL = "Update EzineIssues set FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderNameToGo) +
						"' where FolderID = " + iResponse + " and SortOrder = 1";
					// The saved folder name is passed through ConvertCriticalCharsToHtmlHexCodes
					// and written between single quotes onto the SortOrder 1 row of the new
					// folder, so the heading survives the deletion.
					iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);

					// Now I might as well increment by one all the SubfolderLevels in this new folder
					sSelectSQL = "Update EzineIssues set SubfolderLevel = SubfolderLevel + 1 where EzineID = " +
						iEzineIDToGo + " and FolderID = " + iResponse + " and ParentID = " + iResponse + " and SortOrder > 1";
					// Rows placed directly under the new head, other than the head itself at
					// SortOrder 1, are moved one SubfolderLevel deeper.
					iResult = SubmitSQLExecuteNonQuery(sSelectSQL, userHash);			
				}
			}

			// Now, let's remove the physical files for this issue, one for each upload format (Affinity.UploadToNewEzineFolder.cs)
			foreach (string sFormat in new string[] { "Html", "Pdf", "PlainText" })
			{
			// Files are removed only after the database changes. The path uses the ezine ID read
			// from the row and the raw posted IssueID string, and each of the three format paths
			// is checked with File.Exists before it is deleted.
			string sMyFile = c.sSerfEzineDirectory + "Ezine" + iEzineIDToGo + "/" + sFormat + "/Issue" + sIssueIDMarker;
			if(File.Exists(sMyFile))
				File.Delete(sMyFile);
			}

			// The table of contents view is the default display, so just call it to finish off this operation.
			ViewEzineTableOfContents(false, bThisIsEzineControl, userHash, responseBodyArrayList);		
		}
	}
}
