/*
 * Draws the edit form for one library holding, filled in from its LibraryPostings row. The form
 * has title and summary text areas, three Format radio buttons with the stored one checked, a file
 * input, an Upload button and hidden LibraryID, PostID, FolderID and FolderName fields. These
 * names are the ones CensureLibraryPosting reads, and a blank file input makes it keep the stored
 * file. The standalone page uses a multipart form posting to censureLibraryPosting. Inside the
 * library control, a postback button targets uploadToLibraryFolder and no form is opened.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using Serf;

namespace Serf
{
  public partial class Affinity : Utility
  {

	/// <summary>
	/// 	<para>The user wants to update one of the holdings in a library.</para>
	///
	///		<para>The main use case is when the admin user submitted a minimal
	///		"to replace" entry to the library, and wants to now edit the
	///		remaining fields.  Therefore, it will work to allow one to
	///		rewrite any of the fields.</para>
	///	</summary>
    public void DisplayReplaceLibraryPostingForm
		( String sPostID
		// this "post" is a LibraryPostings.PostID
		, bool bThisIsLibraryControl
		  // this routine can be given directly to a postback, in which case
		  // we need some hidden stuff at the bottom.
		, Hashtable userHash
		, ArrayList responseBodyArrayList
		)
    {
		// -------------------------------- Get the current library
		int iLibraryID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);
		// The library title appears in the heading; the library ID goes into a hidden field that
		// the handler compares with the current library.
		String sLibraryTitle = GetLibraryTitle ( iLibraryID.ToString(), userHash, responseBodyArrayList);

		// -------------------------------- Fetch the data on this posting
		String sHTML = "";
		String sTitle = "";
		String sSummary = "";
		String sFolderName = "";
		int iFolderID = -1;
		int iFormatting = -1;
		// The query text is built from the raw sPostID but runs only after sPostID parses as an
		// integer.
		String sQuery = "select * from LibraryPostings where PostID = " + sPostID;
		// rds = ResultDataSet
		int iPostID;
		SqlDataReader myReader = null;
		if ( Int32.TryParse(sPostID, out iPostID) )
		{
			myReader = SubmitSqlExecuteReader(sQuery,true,userHash);
		}
		if ( myReader != null )
		{
			if ( myReader.Read() )
			{
			// If no row is found, iFormatting and iFolderID stay -1 and the text fields stay
			// empty, so the form is shown blank.
			iFormatting = (int)myReader["Formatting"];
			iFolderID = (int)myReader["FolderID"];

			sTitle = (String)myReader["Title"];
			// Stored text uses hex codes for special characters. Decoding here lets the user edit
			// readable text, and the handler encodes it again on submit.
			sTitle = ConvertHtmlHexCodesToChars(sTitle, false);
			// 20071023e

			sSummary = (String)myReader["Summary"];
			sSummary = ConvertHtmlHexCodesToChars(sSummary, false);
			// 20071023e

			sFolderName = (String)myReader["FolderName"];
			// FolderName is decoded for its hidden field; the handler encodes it again but writes
			// it back only when a new file is uploaded.
			sFolderName = ConvertHtmlHexCodesToChars(sFolderName, false);
			}

			myReader.Close();
		}

		// The form must be multipart because it carries a file input; without that encoding the
		// handler would get no uploaded file content.
		if ( ! bThisIsLibraryControl ) // no form if it is a postback
		{
			BeginHtmlMultipartForm
				( "post"
				, true // need the edit targe
				, c.sMyIPAddress
				  + "/Default.aspx?censureLibraryPosting"
				  // -- no </form>
				, userHash
				, responseBodyArrayList
				);
		}

		// Here the form opens before the bounding table, and ConcludeHtmlForm runs only after the
		// bounding table is closed.
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,responseBodyArrayList);

		// -------------------------------- Show the Affinity heading
		int iAffinityID = GetIDofCurrentAffinity(userHash,responseBodyArrayList);
		String sAffinityTitle = GetAffinityTitle ( iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlAffinityHeadingsWithStyle
			( iAffinityID
			, "Group"
			, sAffinityTitle
			, // Note: not "Document"
			  "Library"
			, sLibraryTitle
			, // css_class
			  "AffinityBoundingTable"
			, userHash
			, responseBodyArrayList
			);

		AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

		// -------------------------------- Begin the dialog table
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered
			( userHash, responseBodyArrayList );
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered
			( userHash, responseBodyArrayList );

		sHTML = "<span class=\"AffinityHeading3\">" +
			"Replace or Censure a Library Holding" +
			"</span>";
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- Title of the posting
		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);

		sHTML = "In the field below,"
			// -------------------------------- Explain editing semantics
			+ " enter the title of the holding you want"
			+ " to upload. This is the title that will"
			+ " appear in the table of contents when"
			+ " users list the contents of the library."
			+ " Try to keep the title brief.";
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);
		// The field name Title is the key the handler reads; it must be non-empty there and pass
		// the HTML check.
		AppendHtmlTextArea("Title",2,60,sTitle,
						   /* editable */ true,
						   /* should wrap? */ false,
						   userHash,responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- Summary of the posting
		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);
		// The summary prompt and text area sit in a nested subtable, closed by the five calls
		// after the text area.
		BeginHtmlTableWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",userHash,responseBodyArrayList);

		sHTML = "Every holding in the library has a summary"
			+ " that describes briefly the purpose of the document."
			+ " Enter the text of the summary in the box below."
			+ " The text may contain HTML tags.";
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",userHash,responseBodyArrayList);
		// The name Text matches the handler, which refuses it when empty, rejects HTML errors and
		// limits its encoded length.
		AppendHtmlTextArea("Text",8,70,sSummary,
						   /* editable */ true,
						   /* should wrap? */ false,
						   userHash,responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- Format of the summary
		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					"In what format do you want your summary to flow onto the screen?",
					/* end a para */ false,
					responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);
		BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts",userHash,responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",userHash,responseBodyArrayList);

		bool bChecked;
		bChecked = false;
		// All three buttons share the name Format, so only one value is submitted. Only the button
		// whose constant equals the stored Formatting is checked, and the handler requires the
		// value to parse as an integer.
		if ( iFormatting == c.LIBRARY_SUMMARY_FORMATTING_PLAIN_TEXT ) bChecked = true;
		AppendHtmlRadioButton
			( "Format"
			  , c.LIBRARY_SUMMARY_FORMATTING_PLAIN_TEXT.ToString()
			  , bChecked
			  , "Plain text (preserves carriage returns)"
			  , responseBodyArrayList
			  );

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",userHash,responseBodyArrayList);
		bChecked = false;
		if ( iFormatting == c.LIBRARY_SUMMARY_FORMATTING_PREFORMATTED ) bChecked = true;
		AppendHtmlRadioButton
			( "Format"
			  , c.LIBRARY_SUMMARY_FORMATTING_PREFORMATTED.ToString()
			  , bChecked
			  , "Preformatted (preserves all formatting)"
			  , responseBodyArrayList
			  );

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerSubTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft",userHash,responseBodyArrayList);
		bChecked = false;
		if ( iFormatting == c.LIBRARY_SUMMARY_FORMATTING_HTML ) bChecked = true;
		AppendHtmlRadioButton
			( "Format"
			  , c.LIBRARY_SUMMARY_FORMATTING_HTML.ToString()
			  , bChecked
			  , "HTML (ignores carriage returns)"
			  , responseBodyArrayList
			  );

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- The uploaded file name

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);

		// Leaving the file blank sends the handler into its no-upload branch, which keeps the
		// stored file, file name and MIME type.
		sHTML = "To upload a file from your local computer into the library,"
			+ " type the file's complete drive/path/filename into the box below,"
			+ " or click the Browse button to get your computer to help you find"
			+ " the file."
			+ " Leave this blank if you do not want to modify the"
			+ " previously uploaded file.";
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);
		// The input is written as raw HTML; the name UploadedFile is the key the handler looks up
		// in theRequest.Files.
		sHTML = "<input name=\"UploadedFile\" "
			+ "type=\"file\" value=\"\">";
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- The submit button
		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);

		sHTML = "Click the Upload button to upload this"
			+ " document, or scroll down for other options."
			;
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",userHash,responseBodyArrayList);

		if ( bThisIsLibraryControl )
		{
			// -------------------------------- Posted from inside library control
			String sUserUniqueID = (String)userHash["UniqueID"];
			// Inside the library control the postback action is uploadToLibraryFolder, not the
			// censureLibraryPosting address used by the standalone form.
			AppendHtmlSubmitButtonForPostback
				( "Upload",
				  false,
				  sUserUniqueID,
				  "uploadToLibraryFolder", // Change: this must match to loggingin
				  responseBodyArrayList
				  );
		}
		else
		{
			// -------------------------------- Not posted from library control
			AppendHtmlSubmitButton("Upload",false,responseBodyArrayList);
		}

		// after a normal submise, make sure those come thru as hidden vbls
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "LibraryID",
			  iLibraryID.ToString(),
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );
		// PostID is echoed unchanged; the handler parses it and checks that it belongs to the
		// current library.
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "PostID",
			  sPostID,
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );
		// The handler does not check FolderID, but after a successful update it converts it and
		// reopens that folder; it is -1 when the row was not found.
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "FolderID",
			  iFolderID.ToString(),
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );
		// The handler refuses a missing FolderName, so this hidden field must be present even when
		// its value is empty.
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "FolderName",
			  sFolderName,
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );

		// -------------------------------- Close the dialog table
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		// These close the column and row that hold the button and the hidden fields.
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- Show the generic lower left menu
		BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",userHash,responseBodyArrayList);

		DisplayCurrentLibraryGenericWhatToDoMenu(userHash,responseBodyArrayList);

		// Only the standalone page adds the affinity menu, closes the bounding table, then the
		// multipart form opened earlier, and appends the user options.
		if ( ! bThisIsLibraryControl )
		{
			AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

			// -------------------------------- Display lower right generic affinities menu
			DisplayCurrentAffinityGenericWhatToDoMenu
				( c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
				  userHash,
				  responseBodyArrayList);

			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList); // capitalize Form

			AppendHtmlOptionsForUserTypeAndLevel
				( true,
				  true,
				  userHash,
				  c.bCenteringDueToSidebar,
				  responseBodyArrayList
				  );
		}
		else
		{
			// The embedded layout opened no form, so it only closes the bounding table.
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash,responseBodyArrayList);
		}
    }

  }
}
