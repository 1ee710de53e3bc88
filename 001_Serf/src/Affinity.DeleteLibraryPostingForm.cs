/*
 * Draws the confirmation page for deleting one library holding. It reads the holding's row to show
 * its decoded title, then emits a heading, a prompt, a Delete button and hidden LibraryID and
 * PostID fields, which DeleteLibraryPosting reads on submit. The flag bThisIsLibraryControl picks
 * the layout. The standalone page wraps everything in a form posting to deleteLibraryPosting and
 * adds the affinity menu and user options. The embedded page uses a postback button and opens no
 * form.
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
	/// 	<para>The user wants to delete a holding from a library; ask whether he is sure.</para>
	/// </summary>
    public void DisplayDeleteLibraryPostingAreYouSureForm
		( String sPostID,
		  // this will be ID in LibraryPostings */
		  bool bThisIsLibraryControl /* so here is postback version! */,
		  Hashtable userHash,
		  ArrayList responseBodyArrayList
		)
    {
		// The library title is used only in the heading; the library ID also goes into the hidden
		// LibraryID field.
		int iLibraryID = GetIDofCurrentLibrary(userHash,responseBodyArrayList);
		String sLibraryTitle = GetLibraryTitle ( iLibraryID.ToString(), userHash, responseBodyArrayList);

		// -------------------------------- Get the current record
		String sHTML = "";
		String sTitle = "";
		String sQuery;
		String sSummary = "";

		// These stay -1 or empty when no row is found; of the values read, only sTitle is shown on
		// the page.
		int iFolderID = -1;
		int iParentID = -1;
		int iSubfolderLevel = -1;
		int iSortOrder = -1;
		int iUserID = -1;
		int iFormatting = -1;
		String sTimeCreated = "";
		// rs = RecordSet
		sQuery = "select * from LibraryPostings where PostID = " + sPostID;
		int iPostID;
		SqlDataReader myReader = null;
		// The query runs only when sPostID parses as an integer; otherwise the reader stays null
		// and the page is drawn with an empty title.
		if ( Int32.TryParse(sPostID, out iPostID) )
		{
			myReader = SubmitSqlExecuteReader(sQuery,true,userHash);
		}
		if ( myReader != null )
		{
			if ( myReader.Read() )
			{

			iFolderID = (int)myReader["FolderID"];
			iParentID = (int)myReader["ParentID"];
			iSubfolderLevel = (int)myReader["SubfolderLevel"];
			iSortOrder = (int)myReader["SortOrder"];
			iUserID = (int)myReader["UserID"];
			iFormatting = (int)myReader["Formatting"];
			sTimeCreated = (String)myReader["TimeCreated"];
			sTitle = (String)myReader["Title"];
			// Titles are stored with hex-coded characters, so they are converted back before being
			// shown.
			sTitle = ConvertHtmlHexCodesToChars(sTitle,false);

			sSummary = (String)myReader["Summary"];
			sSummary = ConvertHtmlHexCodesToChars(sSummary,false);
			}

			myReader.Close();
		}

		// -------------------------------- Begin the interaction table

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash,responseBodyArrayList);

		// A standalone page wraps the dialog in a form posting to deleteLibraryPosting; inside the
		// library control the postback button supplies the target, so no form tag is opened.
		if ( ! bThisIsLibraryControl ) // no form if it is a postback
		{
			BeginHtmlForm("post",true,
							c.sMyIPAddress + "/Default.aspx?deleteLibraryPosting#Bookmark",
							// -- no </form>
							responseBodyArrayList);
		}

		// -------------------------------- Show the Affinity heading
		int iAffinityID = GetIDofCurrentAffinity(userHash,responseBodyArrayList);
		String sAffinityTitle = GetAffinityTitle ( iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlAffinityHeadingsWithStyle
			( iAffinityID
			  , "Group"
			  , sAffinityTitle
			  , // Note: not "Document", since it is title of lib
			  "Library"
			  , sLibraryTitle
			  , // css_class
			  "AffinityBoundingTable"
			  , userHash
			  , responseBodyArrayList
			  );

		AppendHtmlTransparentSpacer(5,userHash,responseBodyArrayList);

		// -------------------------------- Begin the dialog table LOG27

		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered
			( userHash, responseBodyArrayList );
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered
			( userHash, responseBodyArrayList );

		sHTML = "<span class=\"AffinityHeading3\">" +
			"Delete a Library Holding" +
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

		sHTML = "You have chosen to delete the library holding entitled:<br>&nbsp;"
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
		// The decoded title fills its own centered row, so the user sees which holding will be
		// removed.
		sHTML = sTitle;
		AppendHtmlText("",
					c.SCREENTEXTCOLOR,
					userHash,
					sHTML,
					/* end a para */ false,
					responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",userHash,responseBodyArrayList);
		sHTML = "&nbsp;<br>Click the Delete button if you are sure" +
			" you really want to delete this library holding."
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
		// The button type must match the layout chosen above: a postback button only when
		// embedded, a plain submit button for the standalone form.
		if ( bThisIsLibraryControl )
		{
			// -------------------------------- Posted from inside library control
			String sUserUniqueID = (String)userHash["UniqueID"];
			AppendHtmlSubmitButtonForPostback
				( "Delete",
				  false,
				  sUserUniqueID,
				  "deleteLibraryPosting#Bookmark", //change: must match login
				  responseBodyArrayList
				  );
		}
		else
		{
			// -------------------------------- Not posted from library control
			AppendHtmlSubmitButton("Delete",false,responseBodyArrayList);
		}

		// after a normal submit, make sure those come thru as hidden vbls
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "LibraryID",
			  iLibraryID.ToString(),
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );
		// PostID is echoed exactly as received, and DeleteLibraryPosting parses and checks it
		// again; LibraryID lets that method refuse a delete aimed at another library.
		AppendHtmlField
			( null,
			  3, // hiddenfield
			  "PostID",
			  sPostID,
			  0,0, // sizes
			  true, // end a para
			  responseBodyArrayList
			  );

		// -------------------------------- Close the dialog table
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash,responseBodyArrayList);
		// The inner dialog table closes before the outer dialog table, then the bounding table's
		// column and row, in the reverse of the order they were opened.
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash,responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash,responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash,responseBodyArrayList);

		// -------------------------------- Show the generic lower left menu
		BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",userHash,responseBodyArrayList);

		DisplayCurrentLibraryGenericWhatToDoMenu(userHash,responseBodyArrayList);

		// Only the standalone page adds the affinity menu, closes the bounding table and then the
		// form it opened, and appends the user options.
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
