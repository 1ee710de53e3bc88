/*
 * Renders and processes the edit screen for one existing ezine issue, as two methods of the
 * Affinity partial class that write HTML fragments into responseBodyArrayList.
 * DisplayEditEzineIssueForm reads the issue row, checks the caller's update privilege, and writes
 * a form. The form's field names (Title, Text, Format, FolderName, EzineID, IssueID, FolderID and
 * three UploadedFile inputs) are exactly those EditEzineIssue later reads from the HttpRequest
 * held in userHash. EditEzineIssue repeats the ezine and privilege checks, validates the summary,
 * saves any chosen files under the ezine directory, updates the EzineIssues row and hands off to
 * ViewEzineFolder. The two methods share state only through userHash and the posted form, and each
 * writes a feedback message and returns early on any refusal.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Web;
using System.Xml;

namespace Serf
{
public partial class Affinity : Utility
{
////////////////////////////////////////////////////////////////////////////////////////////////////////
// This function provides a forms-based interface for modifying an existing issue in an ezine.
// bThisIsEzineControl tells whether the ezine is the standalone application or the ezine control on
// the page; this function uses it to decide whether or not to call BeginHtmlMultipartForm() and
// ConcludeHtmlForm(), which EditEzineIssue() relies on.

	public void
	DisplayEditEzineIssueForm (
		string						sIssueID,
		bool						bThisIsEzineControl,
		Hashtable					userHash,
		ArrayList					responseBodyArrayList)
	{
		// The ezine ID comes from the current ezine context in userHash, not from the issue row.
		// It is written into the form later so that EditEzineIssue can refuse a post aimed at a
		// different ezine.
		int nEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
		string sTitle = GetEzineTitle(nEzineID.ToString(), userHash, responseBodyArrayList);

		// These defaults survive when no row is read. A SortOrder of -1 leaves bFirstInEzine
		// false, and a Formatting of -1 matches none of the format constants, so no radio button
		// starts checked.
		int nParentID = -1;
		int nFolderID = -1;
		int nSortOrder = -1;
		int nIssueUserID = -1;
		string sFolderName = "";
		string sIssueTitle = "";
		string sText = "";
		string sFileHtml = "";
		string sFilePdf = "";
		string sFilePlainText = "";
		int nFormatting = -1;

/////////////////////////////////////////////////////
// Find a handle on the row to be updated.

		int nIssueID;
		// A non-numeric sIssueID leaves nIssueID at 0, so the query is always built from a number.
		// The raw string, not nIssueID, is what goes back into the form's IssueID field.
		Int32.TryParse(sIssueID, out nIssueID);

		String sqlString = "select * from EzineIssues where IssueID = " + nIssueID;

		// If the reader is null, or it reads no row, every value keeps its default from above.
		// Close is called only on a non-null reader.
		SqlDataReader myReader = SubmitSqlExecuteReader(
				sqlString,
				true,
				userHash);
		if ( myReader != null )
		  {
		    if (myReader.Read())
		      {
				// The direct casts require each column to hold a non-null value of the cast type.
				// A DBNull in any of them would make its cast throw.
				nParentID = (int) myReader["ParentID"];
				nFolderID = (int) myReader["FolderID"];
				nSortOrder = (int)myReader["SortOrder"];
		        nIssueUserID = (int)myReader["UserID"];
		        nFormatting = (int)myReader["Formatting"];
				sFolderName = (string) myReader["FolderName"];
				sIssueTitle = (string) myReader["Title"];
				sText = (string) myReader["Summary"];
				sFileHtml = (string) myReader["HtmlFilename"];
				sFilePdf = (string) myReader["PdfFilename"];
				sFilePlainText = (string) myReader["PlainTextFilename"];
		      }
		    myReader.Close();
		  }

/////////////////////////////////////////////////////
// Determine whether this is the first document in
// the ezine.  This is used below to determine
// whether to display the form to update the
// folder name.

		bool bFirstInEzine = false;

		// There are three cases. A SortOrder of 1 sets the flag at once, a SortOrder of 2 leaves
		// it false without a query, and a SortOrder above 2 asks the database. For example,
		// SortOrder 5 under ParentID 9 looks for any issue of parent 9 with a SortOrder below 5.
		if (nSortOrder == 1)	// Above this document is only the
							   	// parent folder that is never seen
		  {
		    bFirstInEzine = true;
		  }
		else
		  if (nSortOrder > 2)	// Above this document is the parent
		  						// folder that is never seen, and at
								// least one other issue.  Determine
								// whether that issue is something
								// that is displayed.  If not, then
								// this document is in effect the
								// same as the parent folder example
								// (the only other case it might be),
								// which is why bFirstInEzine is true.
		  {
			sqlString = "select IssueID from EzineIssues where ParentID = "
			  					+ nParentID + " and SortOrder < "
								+ nSortOrder;

			// ExecuteScalar returns the first column of the first matching row. Any single earlier
			// sibling therefore keeps the flag false, and only an empty result, seen as null or
			// DBNull, sets it.
			object scalarResult = SubmitSqlExecuteScalar(
					sqlString,
					userHash);

			if (scalarResult == null ||	scalarResult == DBNull.Value)
			  {
			    bFirstInEzine = true;
			  }
		  }

/////////////////////////////////////////////////////
// Determine whether this user can update this
// issue in this ezine.

		string sOutput = "";
		// Access starts refused and can be granted two ways. The first is the issue's owner
		// holding the update-my-document privilege. The second is any user holding
		// update-any-document, which is checked whenever the owner path does not pass.
		bool bRefuse = true;

		// userHash must carry ID and Type as boxed ints. If a key is missing, the unboxing cast
		// throws before any markup is written.
		int nLoggedInUserID = (int)userHash["ID"];
		int nLoggedInUserType = (int)userHash["Type"];

		// nIssueUserID stays -1 when no row was read. The owner path then matches only if the
		// logged-in ID is also -1, so in practice the any-document privilege decides.
		if ( nIssueUserID == nLoggedInUserID &&
		       !RefuseAccessBasedOnRole(
		          Serf.c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_EZINE ,
		          nLoggedInUserType ,
		          false ,
		          userHash ,
		          responseBodyArrayList ) )
		  {
		    bRefuse = false;
		  }

		else
		  if (!RefuseAccessBasedOnRole(
		  			Serf.c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_EZINE ,
		            nLoggedInUserType ,
		            false ,
		            userHash ,
		            responseBodyArrayList ) )
			{
			  bRefuse = false;
			}

		if ( bRefuse )
		  {
		    // The refusal returns before any form or table is opened, so no markup is left
		    // unbalanced.
		    AppendHtmlTotalAffinityFeedbackMessage(
		          "Access Denied" ,
		          "You do not have the necessary permission to access this ezine issue." ,
		          "If you think you should, please contact your server administrator." ,
		          "" ,
		          "" ,
		          userHash ,
		          responseBodyArrayList );
		    return;
		  }

/////////////////////////////////////////////////////
// These form tags are only required if the ezine
// standalone is being used.  EditEzineIssue()
// relies upon the existence of the form.  That is
// why ConcludeHtmlForm() is called, again
// conditionally if the ezine standalone is being
// used, near the end of this function.

		if ( !bThisIsEzineControl )
		  {
		    // Multipart encoding is what lets the three file inputs carry file content. The action
		    // URL carries the editEzineIssue marker that brings the post back for EditEzineIssue.
		    BeginHtmlMultipartForm(
		          "post" ,
				  true ,
		          c.sMyIPAddress + "/Default.aspx?" + "editEzineIssue" ,
		          userHash ,
		          responseBodyArrayList);
		  }

/////////////////////////////////////////////////////
// Display the top status bar.

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(
		          userHash ,
		          responseBodyArrayList);

	    // The heading pairs the group title with the ezine title, using the same ID-then-title
	    // lookup already used for the ezine.
	    int nAffinityID = GetIDofCurrentAffinity(
				          userHash ,
						  responseBodyArrayList);

		string sAffinityTitle = GetAffinityTitle(
				          nAffinityID.ToString() ,
				          userHash ,
				          responseBodyArrayList);

		AppendHtmlAffinityHeadingsWithStyle(
				  nAffinityID ,
				  "Group" ,
				  sAffinityTitle ,
				  "Ezine" ,
				  sTitle ,
				  "AffinityBoundingTable" ,
				  userHash ,
				  responseBodyArrayList);

/////////////////////////////////////////////////////
// Display the form head.

        AppendHtmlTransparentSpacer(
				  5 ,
				  userHash ,
				  responseBodyArrayList);

		// From here on the markup is a stack of nested tables, rows and columns. Every Begin call
		// needs a matching Conclude in reverse order, and each section below closes its row and
		// column before opening the next.
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(
				  userHash ,
				  responseBodyArrayList);

		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(
				  userHash ,
				  responseBodyArrayList);

		// The heading is written as raw markup with a CSS class and passed to AppendHtmlText as
		// text.
		sOutput = "<span class=\"" + "AffinityHeading3" + "\">"
							  + "Update an Ezine Issue" + "</span>";

		AppendHtmlText(
				  "" ,
				  Serf.c.SCREENTEXTCOLOR ,
				  userHash ,
				  sOutput ,
				  false ,
				  responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
				  userHash ,
				  responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
				  userHash ,
				  responseBodyArrayList);

		BeginHtmlRowWithStyle(
				  "AffinityDialogInnerTable" ,
				  userHash ,
				  responseBodyArrayList);

		// This left column is left open. Either the folder-name block or the title prompt below
		// writes into it and closes it.
		BeginHtmlColumnWithStyle(
				  "AffinityDialogInnerTableLeft" ,
				  userHash ,
				  responseBodyArrayList);

/////////////////////////////////////////////////////
// Optionally display the form portion for updating
// the folder name.

		if ( bFirstInEzine )
		  {
			// This block appears only for the first issue, where the folder name can be edited. In
			// every other case the stored name is sent back unseen near the end of the form.
			sOutput = "Because this is the first document in a folder, you can modify the name of that folder.";
			sOutput = sOutput + "  Please keep the folder name brief.";

			AppendHtmlText(
						"" ,
						Serf.c.SCREENTEXTCOLOR ,
						userHash ,
						sOutput ,
						false ,
						responseBodyArrayList);

			ConcludeHtmlColumnWithStyle(
						userHash ,
						responseBodyArrayList);

			ConcludeHtmlRowWithStyle(
						userHash ,
						responseBodyArrayList);

			BeginHtmlRowWithStyle(
						"AffinityDialogInnerTable" ,
						userHash ,
						responseBodyArrayList);

			BeginHtmlColumnWithStyle(
						"AffinityDialogInnerTableCenter" ,
						userHash ,
					    responseBodyArrayList);

			// The stored text keeps certain characters as hex codes, so it is converted back to
			// plain characters before it fills the field. EditEzineIssue converts it forward again
			// before storing it.
			AppendHtmlField(
						"Folder Name: " ,
						1 ,
						"FolderName" ,
						ConvertHtmlHexCodesToChars(
								sFolderName, false) ,
						40 ,
						80 ,
						true ,
						responseBodyArrayList);

		    ConcludeHtmlColumnWithStyle(
						userHash ,
						responseBodyArrayList);

		    ConcludeHtmlRowWithStyle(
						userHash ,
						responseBodyArrayList);

		    BeginHtmlRowWithStyle(
						"AffinityDialogInnerTable" ,
						userHash ,
						responseBodyArrayList);

		    // This reopens a left column so that the title prompt below has the same container
		    // whether or not the folder block ran.
		    BeginHtmlColumnWithStyle(
						"AffinityDialogInnerTableLeft" ,
						userHash ,
						responseBodyArrayList);
		  }

/////////////////////////////////////////////////////
// Display the form portion for updating the issue's
// title.

		sOutput = "In the field below, enter the title of the issue you want to upload."
					+ " This is the title that will appear in the table of contents when"
					+ " users list the contents of the ezine."
					+ " Try to keep the title brief.";
		// The prompt lands in whichever left column is open at this point: the one from the top of
		// the form or the one just reopened.
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableCenter" ,
					userHash ,
					responseBodyArrayList);

		// The text area is posted as Title. EditEzineIssue refuses the post if this field is
		// empty.
		AppendHtmlTextArea(
					"Title" ,
					2 ,
					60 ,
					ConvertHtmlHexCodesToChars(
							sIssueTitle, false) ,
					true ,
					false ,
					userHash ,
					responseBodyArrayList);

	    ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

	    ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableCenter" ,
					userHash ,
					responseBodyArrayList);

		// The summary sits in its own sub-table nested inside the current dialog column. It is
		// closed again after the text area.
		BeginHtmlTableWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerSubTableLeft" ,
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Display the form portion for updating the issue's
// summary.

		sOutput = "Every issue in the ezine has a summary that describes briefly"
					+ " the purpose of the document. Enter the text of the summary"
					+ " in the box below. The text may contain HTML tags.";
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerSubTableLeft" ,
					userHash ,
					responseBodyArrayList);

		// The summary is posted as Text. After submission, EditEzineIssue checks it for HTML
		// syntax errors and then for length once it is converted.
		AppendHtmlTextArea(
					"Text" ,
					8 ,
					70 ,
					ConvertHtmlHexCodesToChars(
							sText, false) ,
					true ,
					false ,
					userHash ,
					responseBodyArrayList);

	    ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

	    ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlTableWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Display radio buttons for how to display the
// issue's summary.

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					"In what format do you want your summary to flow onto the screen?",
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableCenter" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlTableWithStyle(
					"AffinityDialogInnerSubTableFormatPrompts" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerSubTableLeft" ,
					userHash ,
					responseBodyArrayList);

		// All three radio buttons share the name Format, so only one value is posted. A button
		// starts checked only when its constant equals the stored Formatting.
		bool bChecked = false;
		if ( nFormatting == Serf.c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT )
		  {
		    bChecked = true;
		  }
		// The value is the format constant turned into a string. EditEzineIssue parses it back
		// with Int32.TryParse and refuses the post if parsing fails.
		AppendHtmlRadioButton (
					"Format" ,
					Serf.c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT + "" ,
					bChecked ,
					"Plain text (preserves carriage returns)" ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerSubTableLeft" ,
					userHash ,
					responseBodyArrayList);

		bChecked = false;
		if ( nFormatting == Serf.c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED )
		  {
		    bChecked = true;
		  }
		AppendHtmlRadioButton(
					"Format" ,
					Serf.c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED + "" ,
					bChecked ,
					"Preformatted (preserves all formatting)" ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerSubTableLeft" ,
					userHash ,
					responseBodyArrayList);

		bChecked = false;
		if ( nFormatting == Serf.c.THREADEDFORUMMESSAGE_FORMATTING_HTML )
		  {
		    bChecked = true;
		  }
		AppendHtmlRadioButton(
					"Format" ,
					Serf.c.THREADEDFORUMMESSAGE_FORMATTING_HTML + "" ,
					bChecked ,
					"HTML (ignores carriage returns)" ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlTableWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Display the form portion for optionally uploading
// files.

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		sOutput = "To upload a file from your local computer into the ezine, type the file's";
		sOutput = sOutput + " complete drive/path/filename into the box below, or click the Browse";
		sOutput = sOutput + " button to get your computer to help you find the file.";

		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableCenter" ,
					userHash ,
					responseBodyArrayList);

		// The three file inputs sit in a sub-table. Each row holds a right-aligned label column
		// and a left-aligned input column.
		BeginHtmlTableWithStyle(
					"AffinityDialogInnerSubTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableRight" ,
					userHash ,
					responseBodyArrayList);

		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					"HTML Version:" ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		// The stored HTML filename is converted back from hex codes and attribute-encoded before
		// it is placed in the value attribute.
		sOutput = "<input name=\"UploadedFileHtml\" type=\"file\" value=\""
										+ HttpUtility.HtmlAttributeEncode(ConvertHtmlHexCodesToChars(
												sFileHtml, false)) + "\">";
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableRight" ,
					userHash ,
					responseBodyArrayList);

		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					"PDF Version:" ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		// The input is named UploadedFilePdf, which is the key EditEzineIssue looks up in
		// Request.Files.
		sOutput = "<input name=\"UploadedFilePdf\" type=\"file\" value=\""
										+ ConvertHtmlHexCodesToChars(
												sFilePdf, false) + "\">";
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableRight" ,
					userHash ,
					responseBodyArrayList);

		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					"Plain Text:" ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		// The input is named UploadedFilePlainText, which is the key EditEzineIssue looks up in
		// Request.Files.
		sOutput = "<input name=\"UploadedFilePlainText\" type=\"file\" value=\""
										+ ConvertHtmlHexCodesToChars(
												sFilePlainText, false) + "\">";
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlTableWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Display the form tail.

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableLeft" ,
					userHash ,
					responseBodyArrayList);

		sOutput = "Click the Upload button to upload this document and register any other changes"
						+ " you made on this form, or scroll down for other options.";
		AppendHtmlText(
					"" ,
					Serf.c.SCREENTEXTCOLOR ,
					userHash ,
					sOutput ,
					false ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

		BeginHtmlRowWithStyle(
					"AffinityDialogInnerTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityDialogInnerTableCenter" ,
					userHash ,
					responseBodyArrayList);

		// The ezine control submits through a page postback, using the UniqueID from userHash and
		// the editEzineIssue action. The standalone page uses a plain submit button inside the
		// form opened near the top.
		if ( bThisIsEzineControl )
		  {
		    string sUniqueID = (string)userHash["UniqueID"];

			AppendHtmlSubmitButtonForPostback(
					  "Upload" ,
					  false ,
					  sUniqueID ,
					  "editEzineIssue" ,
					  responseBodyArrayList );
          }
		else
		  {
			AppendHtmlSubmitButton(
						"Upload" ,
						false ,
						responseBodyArrayList);
		  }

		// These three fields send the ezine, issue and folder IDs back with the post.
		// EditEzineIssue compares EzineID with its own current ezine, and passes FolderID and
		// IssueID on to ViewEzineFolder.
		AppendHtmlField(
					null ,
					3 ,
					"EzineID" ,
					nEzineID + "" ,
					0 ,
					0 ,
					true ,
					responseBodyArrayList);

		AppendHtmlField(
					null ,
					3 ,
					"IssueID" ,
					sIssueID ,
					0 ,
					0 ,
					true ,
					responseBodyArrayList);

		AppendHtmlField(
					null ,
					3 ,
					"FolderID" ,
					nFolderID + "" ,
					0 ,
					0 ,
					true ,
					responseBodyArrayList);

		// When the visible folder field was skipped, the stored name is sent here instead.
		// EditEzineIssue refuses a post with no FolderName at all and writes FolderName in every
		// update.
		if ( !bFirstInEzine )
		  {
			AppendHtmlField(
						null ,
						3 ,
						"FolderName" ,
						sFolderName ,
						0 ,
						0 ,
						true ,
						responseBodyArrayList);
		  }

		if ( !bThisIsEzineControl )
		  {
		    // The form is closed only after the submit button and all named fields, so everything
		    // EditEzineIssue reads lies inside it. It is closed before the dialog tables end.
		    ConcludeHtmlForm( true , responseBodyArrayList );
		  }

		ConcludeHtmlAffinityDialogInnerTableRowAndColumn (
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlAffinityDialogTableRowAndColumn (
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(
					userHash ,
					responseBodyArrayList);

		ConcludeHtmlRowWithStyle(
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Display the ezine's what to do menu.

		BeginHtmlRowWithStyle(
					"AffinityBoundingTable" ,
					userHash ,
					responseBodyArrayList);

		BeginHtmlColumnWithStyle(
					"AffinityBoundingTableCenter" ,
					userHash ,
					responseBodyArrayList);

		// The ezine menu is written in both modes, inside the bounding table row opened just
		// above.
		DisplayCurrentEzineGenericWhatToDoMenu(
					userHash ,
					responseBodyArrayList);

/////////////////////////////////////////////////////
// Only display the Affinity area if this function
// is not being called from an ezine control.  The
// presumption is that that ezine control might be
// in any part of the page that it wants to be in;
// it should tell the Serf engine what else, such
// as the center screen Affinity objects, to display
// along with the ezine control.

		if ( !bThisIsEzineControl )
		  {
			// This is the standalone path, which also writes the group menu in two columns and the
			// user options below the bounding table.
			AppendHtmlTransparentSpacer(
						5 ,
						userHash ,
						responseBodyArrayList);

			DisplayCurrentAffinityGenericWhatToDoMenu(
						Serf.c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN ,
						userHash ,
						responseBodyArrayList);

			ConcludeHtmlAffinityBoundingTableRowAndColumn (
						userHash ,
						responseBodyArrayList);

			// AppendHtmlOptionsForUserTypeAndLevel runs after the bounding table is closed, so its
			// output follows the whole ezine area.
			AppendHtmlOptionsForUserTypeAndLevel (
						true ,
						true ,
						userHash ,
						c.bCenteringDueToSidebar ,
						responseBodyArrayList);
		  }
	    else
		  {
			// The control path still closes the bounding table row and column opened at the top,
			// so both branches leave the markup balanced.
			ConcludeHtmlAffinityBoundingTableRowAndColumn (
						userHash ,
						responseBodyArrayList);
		  }
	}

////////////////////////////////////////////////////////////////////////////////////////////////////////
// This function is plugged into EzineDispatcher(), to be invoked from the ezine control on the page, or
// from the Ezine page if the ezine standalone is being used.

	public void
	EditEzineIssue (
	    bool					bThisIsEzineControl ,
		Hashtable				userHash ,
		ArrayList               responseBodyArrayList )
	{
	  	string feedbackMessage = "";
		int nCount = -1;
		string sqlString = "";

	    // The current ezine is looked up again instead of being taken from the form. The posted
	    // EzineID must equal it further down.
	    int nEzineID = GetIDofCurrentEzine(
						userHash ,
						responseBodyArrayList);

	    HttpRequest request = (HttpRequest)userHash["HttpRequest"];
	    // All inputs come from the HttpRequest stored in userHash, read by the exact field names
	    // the edit form writes.
	    string sTitle = request["Title"];
		string sFolderName = request["FolderName"];
		string sFolderID = request["FolderID"];
		string sText = request["Text"];
		string sIssueID = request["IssueID"];
		string sFormat = request["Format"];
		string sEzineID = request["EzineID"];

		// Every one of these fields must be present and non-empty, except FolderName. FolderName
		// only has to be present, so an empty folder name is accepted and stored.
		if ( sTitle == null ||
						sTitle.CompareTo("") == 0 ||
					 sText == null ||
						sText.CompareTo("") == 0 ||
					 sFormat == null ||
						sFormat.CompareTo("") == 0 ||
					 sEzineID == null ||
						sEzineID.CompareTo("") == 0  ||
					 sIssueID == null ||
					  	sIssueID.CompareTo("") == 0  ||
					 sFolderName == null )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		        "Modify an Ezine Issue" ,
		        "A field was left blank on the upload form." ,
		        "The document cannot be uploaded." ,
		        "" ,
		        "" ,
		        userHash ,
		        responseBodyArrayList);
		    return;
		  }

		int nIssueID;
		int nFormat;
		// Both IDs must parse as integers before anything is written. For example, Format "2"
		// parses to 2, while "html" fails and the post is refused.
		if ( !Int32.TryParse(sIssueID, out nIssueID) ||
					 !Int32.TryParse(sFormat, out nFormat) )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		        "Modify an Ezine Issue" ,
		        "A field on the upload form is not valid." ,
		        "The document cannot be uploaded." ,
		        "" ,
		        "" ,
		        userHash ,
		        responseBodyArrayList);
		    return;
		  }

		// The ID from the form is compared with the current ezine. A post carrying another ezine's
		// ID is refused before any file or row is touched.
		int nEzineIDfromForm = System.Convert.ToInt32(sEzineID);

		int nLoggedInUserID = (int)userHash["ID"];
		int nUserLevel = (int)userHash["Level"];
		int nUserCourse = (int)userHash["Course"];

		if ( nEzineIDfromForm != nEzineID )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		        "Access to Ezine Denied" ,
		        "You are not authorized to enter this ezine." ,
		        "If you think you should be, consult with your" ,
				"instructor or Serf system administrator." ,
		        "" ,
		        userHash ,
		        responseBodyArrayList);
		    return;
		  }

		// as the edit form: one's own issue with the privilege for it, or any issue with that privilege
		object issueUserResult = SubmitSqlExecuteScalarWithParameters("select UserID from EzineIssues where IssueID = @p0", nIssueID);
		// The owner is read from the stored row, not from the form. When no row has this IssueID
		// the result is null, so only the any-document privilege can let the edit through.
		int nLoggedInUserType = (int)userHash["Type"];
		if ( !( issueUserResult != null && (int)issueUserResult == nLoggedInUserID
		       && !RefuseAccessBasedOnRole(Serf.c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_EZINE, nLoggedInUserType, false, userHash, responseBodyArrayList) )
		     && RefuseAccessBasedOnRole(Serf.c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_EZINE, nLoggedInUserType, false, userHash, responseBodyArrayList) )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You do not have the necessary permission to access this ezine issue.",
		          "If you think you should, please contact your server administrator.", "", "", userHash, responseBodyArrayList);
		    return;
		  }

		// VerifyHtmlInString returns null when the summary parses. Any other string is shown to
		// the user as the error text, and nothing is saved.
		string errMsgFromParse = VerifyHtmlInString (
				sText ,
				userHash ,
				responseBodyArrayList);
		if ( errMsgFromParse != null )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		          "Document Not Uploaded" ,
		          "The document was not uploaded because the summary contains a syntax error." ,
		          "The error message reads as follows:" ,
		          errMsgFromParse ,
		          "Please press your browser's Back button and correct this error." ,
		          userHash ,
		          responseBodyArrayList);
		    return;
		  }

        // The length is measured after conversion, so the limit applies to the text as it will be
        // stored. For example, 7,999 converted characters pass, while 8,000 are refused, which
        // keeps the stored summary under the 8,000 quoted in the message.
        sText = ConvertCriticalCharsToHtmlHexCodes(sText);
		if ( sText.Length > 7999 )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		          "Summary Is Too Long" ,
		          "The summary you wrote exceeds the limit of 8,000 characters." ,
		          "" ,
		          "Click your browser's Back button to shorten the message." ,
		          "" ,
		          userHash ,
		          responseBodyArrayList);
		    return;
		  }

/////////////////////////////////////////////////////
// Check whether no file was selected for any of the
// three possible uploads.  In that case only the
// text fields are updated.

		bool bAllFilesAreZeroBytes = false;

/////////////////////////////////////////////////////
// Files are uploaded via HTTP POST-encoded form.
// They are obtained here by the name of the form
// field where each was found.

		HttpRequest serverRequest = (HttpRequest) userHash["HttpRequest"];

		// Each entry is used without a null check. The code relies on the post coming from the
		// multipart edit form, which always sends all three inputs.
		HttpPostedFile uploadedFileHtml = serverRequest.Files["UploadedFileHtml"];
		string sFilenameHtml = uploadedFileHtml.FileName;

		HttpPostedFile uploadedFilePdf = serverRequest.Files["UploadedFilePdf"];
		string sFilenamePdf = uploadedFilePdf.FileName;

		HttpPostedFile uploadedFilePlainText = serverRequest.Files["UploadedFilePlainText"];
		string sFilenamePlainText = uploadedFilePlainText.FileName;

		// The flag is set only when all three filenames are null or empty. A single chosen file is
		// enough to take the upload branch.
		if ( sFilenameHtml == null || sFilenameHtml.CompareTo("") == 0 )
		  {
		    if ( sFilenamePdf == null || sFilenamePdf.CompareTo("") == 0 )
		      {
		        if ( sFilenamePlainText == null || sFilenamePlainText.CompareTo("") == 0 )
		          {
		            bAllFilesAreZeroBytes = true;
		          }
		      }
		  }

		// One timestamp serves both update statements, so TimeCreated is overwritten on every
		// edit, whether or not a file was uploaded.
		JavaDate javaDate = new JavaDate();

		if ( bAllFilesAreZeroBytes == false )
		  {
		    // The limit is tested on all three inputs, including empty ones of length 0, with a
		    // strict greater-than. A file of exactly 10,000,000 bytes passes, but one more byte
		    // refuses the whole post before any file is saved.
		    int nMaxFileUploadSizeBytes = 10000000;

		    if ( uploadedFileHtml.InputStream.Length > nMaxFileUploadSizeBytes ||
					uploadedFilePdf.InputStream.Length > nMaxFileUploadSizeBytes ||
					uploadedFilePlainText.InputStream.Length > nMaxFileUploadSizeBytes )
		      {
		        string str1 = "The maximum size permitted on this server is " +  nMaxFileUploadSizeBytes + " bytes.";
				AppendHtmlTotalAffinityFeedbackMessage(
		              "File Is Too Large" ,
		              "You cannot upload this file because your file is too large." ,
		              str1 ,
		              "You need to reduce the size of the file, or talk with your system administrator" ,
		              "about what to do, since the file is too big right now." ,
		              userHash ,
		              responseBodyArrayList);
		        return;
		      }

/////////////////////////////////////////////////////
// First we save the Html version.

		    if (sFilenameHtml == null)
		      {
		        sFilenameHtml = "";
		      }

		    // Each format has its own link, filename and MIME variables, which stay empty when
		    // that file was not chosen. The update built after the saves adds a format's filename
		    // and MIME columns only when that file was chosen, so an empty input keeps that
		    // format's earlier stored values.
		    string linkDirectoryHtml = "";
			string linkFilenameHtml = "";
			string linkFileMimeTypeHtml = "";

		    if ( sFilenameHtml.Length > 0 )
		      {
		        StripPathFromFilename(sFilenameHtml);

				// The saved path is built from the ezine and issue IDs, not the uploaded name, so
				// each issue has at most one file per format. For example, ezine 4 and issue 17
				// save to the ezine directory plus Ezine4/Html/Issue17.
				linkDirectoryHtml = c.sSerfEzineDirectory + "Ezine" + nEzineID + "/Html";
				linkFilenameHtml = linkDirectoryHtml + "/Issue" + nIssueID ;
				linkFileMimeTypeHtml = uploadedFileHtml.ContentType;

		        try
		          {
		            // CreateDirectory also succeeds when the directory already exists. The first
		            // upload to an ezine builds the folder, and later uploads reuse it.
		            DirectoryInfo dirInfo = Directory.CreateDirectory(linkDirectoryHtml);
		            uploadedFileHtml.SaveAs(linkFilenameHtml);
		          }
		        catch ( Exception exc )
		          {
		            // A failed save stops the whole edit before the database update, and the
		            // exception text is shown in the message.
		            AppendHtmlTotalAffinityFeedbackMessage(
		                  "HTML Document Not Uploaded" ,
		                  "The file was not uploaded because an error happened trying to save it:" ,
		                  exc.ToString() ,
		                  "<p>If this keeps happening, please report it to your server administrator." ,
		                  "" ,
		                  userHash ,
		                  responseBodyArrayList);
		            return;
		          }
		      }

/////////////////////////////////////////////////////
// Now save the Pdf version.

		    if (sFilenamePdf == null)
		      {
		        sFilenamePdf = "";
		      }

		    // The saves run in order: HTML, then PDF, then plain text. If a later save fails,
		    // files written by earlier saves stay on disk while the row is left unchanged.
		    string linkDirectoryPdf = "";
			string linkFilenamePdf = "";
			string linkFileMimeTypePdf = "";

		    if ( sFilenamePdf.Length > 0 )
		      {
		        StripPathFromFilename(sFilenamePdf);

				// The PDF goes to a separate Pdf subdirectory under the same issue-based name, for
				// example Ezine4/Pdf/Issue17.
				linkDirectoryPdf = c.sSerfEzineDirectory + "Ezine" + nEzineID + "/Pdf";
				linkFilenamePdf = linkDirectoryPdf + "/Issue" + nIssueID ;
				linkFileMimeTypePdf = uploadedFilePdf.ContentType;

		        try
		          {
		            DirectoryInfo dirInfo = Directory.CreateDirectory(linkDirectoryPdf);
		            uploadedFilePdf.SaveAs(linkFilenamePdf);
		          }
		        catch ( Exception exc )
		          {
		            AppendHtmlTotalAffinityFeedbackMessage(
		                  "PDF Document Not Uploaded" ,
		                  "The file was not uploaded because an error happened trying to save it:" ,
		                  exc.ToString() ,
		                  "<p>If this keeps happening, please report it to your server administrator." ,
		                  "" ,
		                  userHash ,
		                  responseBodyArrayList);
		            return;
		          }
		      }

/////////////////////////////////////////////////////
// Now save the PlainText version.

		    if (sFilenamePlainText == null)
		      {
		        sFilenamePlainText = "";
		      }

		    string linkDirectoryPlainText = "";
			string linkFilenamePlainText = "";
			string linkFileMimeTypePlainText = "";

		    if ( sFilenamePlainText.Length > 0 )
		      {
		        StripPathFromFilename(sFilenamePlainText);

				// The plain-text file goes to a PlainText subdirectory under the same issue-based
				// name, for example Ezine4/PlainText/Issue17.
				linkDirectoryPlainText = c.sSerfEzineDirectory + "Ezine" + nEzineID + "/PlainText";
				linkFilenamePlainText = linkDirectoryPlainText + "/Issue" + nIssueID ;
				linkFileMimeTypePlainText = uploadedFilePlainText.ContentType;

		        try
		          {
		            DirectoryInfo dirInfo = Directory.CreateDirectory(linkDirectoryPlainText);
		            uploadedFilePlainText.SaveAs(linkFilenamePlainText);
		          }
		        catch ( Exception exc )
		          {
		            AppendHtmlTotalAffinityFeedbackMessage(
		                  "PlainText Document Not Uploaded" ,
		                  "The file was not uploaded because an error happened trying to save it:" ,
		                  exc.ToString() ,
		                  "<p>If this keeps happening, please report it to your server administrator." ,
		                  "" ,
		                  userHash ,
		                  responseBodyArrayList);
		            return;
		          }
		      }

/////////////////////////////////////////////////////
// The files uploaded successfully, so it's all right to
// update the database with their location.

		    sqlString = "update EzineIssues set Formatting = "
			  					+ nFormat + ", "
			  					+ "TimeCreated = '" + javaDate.getTime() + "', "
								+ "FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "', "
			  					+ "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', "
			  					+ "Summary = '" + sText + "'"
			  					+ ( sFilenameHtml.Length > 0 ? ", HtmlFileName = '" + ConvertCriticalCharsToHtmlHexCodes(sFilenameHtml) + "', "
			  					+ "HtmlMimeType = '" + linkFileMimeTypeHtml.Replace("'", "''") + "'" : "" )
			  					+ ( sFilenamePlainText.Length > 0 ? ", PlainTextFileName = '" + ConvertCriticalCharsToHtmlHexCodes(sFilenamePlainText) + "', "
			  					+ "PlainTextMimeType = '" + linkFileMimeTypePlainText.Replace("'", "''") + "'" : "" )
			  					+ ( sFilenamePdf.Length > 0 ? ", PdfFileName = '" + ConvertCriticalCharsToHtmlHexCodes(sFilenamePdf) + "', "
			  					+ "PdfMimeType = '" + linkFileMimeTypePdf.Replace("'", "''") + "'" : "" )
			  					+ " where IssueID = " + nIssueID;
		  }

		else	// No file was selected, so update only the
		  		// text fields:
		  {
		    // The text-only update writes the same columns as the upload branch minus the filename
		    // and MIME columns. Filenames stored by earlier uploads are therefore kept.
		    sqlString = "update EzineIssues set Formatting = "
			  					+ nFormat + ", "
			  					+ "TimeCreated = '" + javaDate.getTime() + "', "
			  					+ "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', "
								+ "FolderName = '" + ConvertCriticalCharsToHtmlHexCodes(sFolderName) + "', "
			  					+ "Summary = '" + sText + "' "
			  					+ "where IssueID = " + nIssueID;
		  }

	  	// nCount is the number of rows the update changed. Zero means no row had this IssueID, and
	  	// any files saved above stay on disk in that case.
	  	nCount = SubmitSQLExecuteNonQuery(
				  	sqlString ,
				  	userHash);

		// Only a zero count is treated as failure. On success, control passes to ViewEzineFolder
		// with the form's ezine ID, FolderID and IssueID, so the page shows the folder holding the
		// edited issue.
		if ( nCount == 0 )
		  {
		    AppendHtmlTotalAffinityFeedbackMessage(
		          "Document Not Updated" ,
		          "The updated issue could not be registered into the database." ,
		          "Please report this problem to your Serf system administrator." ,
		          "" ,
		          "" ,
		          userHash ,
		          responseBodyArrayList);

		    return;
		  }

/////////////////////////////////////////////////////
// Invoke another function to display the folder, direct to the
// most recent additions.
		ViewEzineFolder(
		      nEzineIDfromForm ,
		      System.Convert.ToInt32(sFolderID) ,
		      System.Convert.ToInt32(sIssueID) ,
		      bThisIsEzineControl ,
		      userHash ,
		      responseBodyArrayList);
	}

}
}
