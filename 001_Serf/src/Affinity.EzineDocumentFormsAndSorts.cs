/*
 * Builds the HTML for the ezine pages of the Affinity class by appending chunks to
 * responseBodyArrayList through shared Begin and Conclude helpers for tables, rows and columns.
 * Because those helpers only append markup, each Begin must be matched by a Conclude in reverse
 * order for the page to nest correctly. The two form methods show a fixed notice that updating or
 * deleting a document is not available yet, followed by the group menu. The two sort methods read
 * one ezine's issues, joined with their authors, from the database and write one small table per
 * issue, holding a link to its place in the ezine and download buttons. They then close the layout
 * and add menus. bThisIsEzineControl switches the issue links to postbacks and leaves out the
 * group menu and page options.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using Serf;

using System.Web; // for access to HttpRequest to retrieve QueryString

namespace Serf {
// Part of Affinity class.

public partial class Affinity : Utility {

	/// <summary>
	/// Builds the Update a Document page: the current group's title as a heading, a three-line
	/// notice that the feature is not released, the group's double-column menu, and then the page
	/// options with logout. The only variable content is the title, found by passing the ID from
	/// GetIDofCurrentAffinity, as text, to GetAffinityTitle.
	/// </summary>
	public void DisplayUpdateDocumentInEzineForm(
		Hashtable userHash,
		ArrayList responseBodyArrayList							// storage for response body in chunks
		) {

		// Actually this type of form is never used at the ezine level because the current authors
		// cannot perform an Update on a whole ezine.

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

		int iID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string myTitle = GetAffinityTitle(iID.ToString(), userHash, responseBodyArrayList);

		// The heading is written inside the bounding row and cell opened here, before the dialog
		// tables start below it.
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(myTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

		// Begin the bounding cell for the form.

		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

		// Begin the cell for the inner table.

		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

		string strOutputLine = "<span class=\"AffinityHeading3\">Update a Document</span>";					// show them where they are
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

		// Closes the heading's cell and row so that the notice starts a separate row of the inner
		// dialog table.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"options, such as entering a discussion.", false, responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

		// The menu gets its own inner-table row, and the constant selects the two-column layout.
		DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

		// Closing runs innermost first: inner dialog table, then dialog table, then the bounding
		// cell. Reversing this order would break the nesting of the emitted tags.
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		// A new bounding row and left cell are opened just before
		// ConcludeHtmlAffinityBoundingTableRowAndColumn, which ends the bounding layout.
		BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

		// The options block is appended only after the bounding layout has been concluded. The two
		// true arguments add to the title and include logout, as the inline comments mark.
		AppendHtmlOptionsForUserTypeAndLevel(
			true,													// bAddToTitle
			true,													// bIncludeLogout
			userHash,
			c.bCenteringDueToSidebar,
			responseBodyArrayList									// storage for response body in chunks
			);

	}

	/// <summary>
	/// Builds the Delete a Document page with exactly the same layout and calls as the update form;
	/// only the heading text differs. A change to the structure of one of these forms needs the
	/// same change in the other to keep them alike.
	/// </summary>
	public void DisplayDeleteDocumentFromEzineForm(
		Hashtable userHash,
		ArrayList responseBodyArrayList							// storage for response body in chunks
		) {

		// Actually this type of form is never used at the ezine level because the current authors
		// cannot perform a Delete on a whole ezine.

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

		int iID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string myTitle = GetAffinityTitle(iID.ToString(), userHash, responseBodyArrayList);

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(myTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

		// Begin the bounding cell for the form.

		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

		// Begin the cell for the inner table.

		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

		string strOutputLine = "<span class=\"AffinityHeading3\">Delete a Document</span>";					// show them where they are
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			"options, such as entering a discussion.", false, responseBodyArrayList);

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

		AppendHtmlOptionsForUserTypeAndLevel
			(true,													// bAddToTitle
			true,													// bIncludeLogout
			userHash,
			c.bCenteringDueToSidebar,
			responseBodyArrayList);									// storage for response body in chunks
	}

	// -------------------------------------------------------------------------------------
	//
	// SortEzineByDate
	// SortEzineByAuthor
	//
	// One of the viewing options on the whatToDO menu.

	public void SortEzineByDate(
		int iEzineID,
		bool bThisIsEzineControl,
		Hashtable userHash,
		ArrayList responseBodyArrayList							// storage for response body in chunks
		) {

		// Reused for the -1 message, the intro paragraph and each entry's HTML as it is built.
		string strOutputLine = "";

		// Begin the bounding cell for the table of contents.

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

		// Check whether we have been threatened with an invalid ID.
		// It might mess things up.

		if (iEzineID == -1) {
			// With an ID of -1 no titles are looked up and no query runs. A one-cell table holds
			// the message in place of the headings and the listing.
			AppendHtmlHeadingWithStyle("Contents Sorted by Date", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
			strOutputLine = "You cannot sort the ezine by date because the ezine no longer exists.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		} else {

			// Both titles feed a two-level heading, labelled Group and then Ezine. The ezine ID
			// and group ID are passed as text.
			string myEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);

			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string myTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(
				iAffinityID, "Group", myTitle,
				"Ezine", myEzineTitle,
				"AffinityBoundingTable",
				userHash, responseBodyArrayList);

			strOutputLine = "<p>The sorted table of contents below lists the most recent" +
				" issues first. Click an issue to jump to its place in the ezine.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

			// Closes the heading cell so that the listing can sit in a separate bounding row below
			// it.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

			// The full-width lister table and its first cell are opened here, with the plain gray
			// border, before any row is read. The first entry lands in this cell, and later
			// entries open their own cells.
			BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);

			// Selects every issue of this ezine along with its author's names. Newest first here
			// means highest IssueID first; TimeCreated is displayed but not sorted on. iEzineID is
			// an int, so only digits are concatenated into the SQL.
			string sqlQuery = "Select l.IssueID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
				" l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, l.HtmlFilename, l.PdfFilename, l.PlainTextFilename, " +
				"u.FirstName, u.LastName, u.SerfName " +
				" from EzineIssues as l inner join Users as u ON l.UserID = u.UserID " +
				" where l.EzineID = " + iEzineID + " order by l.IssueID DESC";

			// If the reader is null, no entries are written, and the first cell opened above is
			// left empty for the closing calls after the branch.
			SqlDataReader myReader = SubmitSqlExecuteReader(sqlQuery, true, userHash);

			if (myReader != null) {

				// iIssueNumber counts the entries already written, and it is used only to decide
				// whether the previous entry's cell must be closed first.
				int iIssueNumber = 0;
				// Choosing the style, traced: entry 1 uses the gray cell opened before the loop;
				// entry 2 sees true and gets the striped dashed style, setting false; entry 3 gets
				// the plain dashed style, setting true; entry 4 is striped again. Rows after the
				// first therefore alternate between the two styles.
				bool bIsNewFolder = true;	// for easier layout in a table, alternate bIsNewFolder for doing folders in grayish colors
				while (myReader.Read()) {
					// Every column is read with a direct cast, so each one must be non-NULL.
					// Casting DBNull to int or string throws InvalidCastException and ends the
					// page.
					int iIssueID = (int)myReader["IssueID"];
					int iFolderID = (int)myReader["FolderID"];
					int iParentID = (int)myReader["ParentID"];
					int iSubfolderLevel = (int)myReader["SubfolderLevel"];
					int iSortOrder = (int)myReader["SortOrder"];
					int iUserID = (int)myReader["UserID"];
					int iFormatting = (int)myReader["Formatting"];
					string strTimeCreated = (string)myReader["TimeCreated"];
					string strTitle = (string)myReader["Title"];
					string strSummary = (string)myReader["Summary"];
					string strHtmlFilename = (string)myReader["HtmlFilename"];
					string strPdfFilename = (string)myReader["PdfFilename"];
					string strPlainTextFilename = (string)myReader["PlainTextFilename"];
					string strFirstName = (string)myReader["FirstName"];
					string strLastName = (string)myReader["LastName"];
					string strSerfName = (string)myReader["SerfName"];

					// See if we need to close off the previous cell.
					// For easier layout in a table, each cell has a different left and bottom border to create a line in the bottom.

					if (iIssueNumber > 0) {
						// Closes the previous entry's cell and row before opening the next one, so
						// every entry gets its own bordered row.
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
						if (bIsNewFolder) {
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							bIsNewFolder = false;
						} else {
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							bIsNewFolder = true;
						}
					}

					// show date
					long liDate = Convert.ToInt64(strTimeCreated);
					// TimeCreated is text that holds a number. Convert.ToInt64 throws
					// FormatException if the text is not numeric, or OverflowException if it is
					// out of range. The number becomes a JavaDate, whose toLocaleString gives the
					// date shown.
					JavaDate myJavaDate = new JavaDate(liDate);
					// Each entry is a nested table with two rows: the date on top, then the linked
					// title and author with the download buttons below.
					BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);

					// Five non-breaking spaces indent the date within its row.
					strOutputLine = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" +
						myJavaDate.toLocaleString() + "<br>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

					// next line:  show title, author, nickname, and document buttons
					BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

					// A title that is empty or only whitespace is shown as Untitled.
					if (strTitle.Trim().Length == 0) {
						strTitle = "Untitled";
					}
					if (bThisIsEzineControl) {
						// When rendered inside an ezine control, the link posts back through
						// __doPostBack with the control's UniqueID taken from userHash. The
						// argument is ViewEzineFolder followed by ezine, folder and issue IDs
						// separated by dots; for example ezine 7, folder 3 and issue 42 give
						// ViewEzineFolder7.3.42#bookmark.
						string sUniqueIDFromUserHash = (string)userHash["UniqueID"];
						strOutputLine = "<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + sUniqueIDFromUserHash
							+ "','ViewEzineFolder"
							+ iEzineID + "." + iFolderID + "." + iIssueID
							+ "#bookmark')\" name=\"" + sUniqueIDFromUserHash + "\">";
					} else {
						// Otherwise it is a plain link to Default.aspx on the site address, with
						// the same ViewEzineFolder7.3.42#bookmark text as its query string.
						strOutputLine = "<a class=\"SortByDateEntry\" href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?" +
							"ViewEzineFolder" + iEzineID + "." +
							iFolderID + "." + iIssueID +
							"#bookmark\">";
					}

					// Title, first name, last name and the trimmed SerfName each pass through
					// ConvertHtmlHexCodesToChars and then HttpUtility.HtmlEncode. As a result,
					// characters such as < or & in stored text come out as entities rather than
					// markup.
					strOutputLine +=
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strTitle, false)) +
						" by " +
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strFirstName, false)) +
						" " +
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strLastName, false)) +
						" \"" +
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strSerfName.Trim(), false)) +
						"\"</a>";

					// buttons related to the document itself
					if (strHtmlFilename.Length > 0) {
						// One download button is added for each stored filename that is non-empty,
						// up to three. For example, issue 42 with only a PDF gets a single link to
						// Default.aspx?EzineDownload.Pdf.42. All three buttons share one image and
						// differ only in the format name and alt text.
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.Html." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Html\"></a>\r";
					}
					if (strPdfFilename.Length > 0) {
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.Pdf." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Pdf\"></a>\r";
					}
					if (strPlainTextFilename.Length > 0) {
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.PlainText." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Plain Text\"></a>\r";
					}

					// The entry's whole second row is written in one AppendHtmlText call.
					strOutputLine += "<br>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					// Closes this entry's nested table only. The surrounding lister cell stays
					// open until the next iteration or the closing calls after the loop.
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

					++iIssueNumber;

				}
				// Closing the reader releases it once all rows are read. A throw inside the loop
				// skips this call.
				myReader.Close();
			}

		}

		// On the normal path, these close the last entry's cell and the lister table opened before
		// the query.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

		// Closes the bounding cell that holds the listing, then opens a centered bounding cell for
		// the menus.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

		// The ezine menu is written in both modes.
		DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);

		// Outside the control, a 5-unit spacer, the group's double-column menu and the page
		// options with logout follow, and the bounding layout is concluded between the menu and
		// the options.
		if (!bThisIsEzineControl) {

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(
				true,													// bAddToTitle
				true,													// bIncludeLogout
				userHash,
				c.bCenteringDueToSidebar,
				responseBodyArrayList									// storage for response body in chunks
				);
		} else {
			// Inside the control, only the bounding layout is concluded, with no group menu or
			// page options.
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		}
	}

	/// <summary>
	/// Works like SortEzineByDate, except for the sort order, the intro text and the entries. Each
	/// entry shows the author's name on its first row instead of the date, and the link on its
	/// second row shows only the title.
	/// </summary>
	public void SortEzineByAuthor(
		int iEzineID,
		bool bThisIsEzineControl,
		Hashtable userHash,
		ArrayList responseBodyArrayList							// storage for response body in chunks
		) {

		string strOutputLine = "";

		// Begin the bounding cell for the table of contents.

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

		// Check whether we have been threatened with an invalid ID.
		// It might mess things up.

		if (iEzineID == -1) {
			// With an ID of -1 no query runs, and only the message table is written.
			AppendHtmlHeadingWithStyle("Contents Sorted by Author", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
			strOutputLine = "You cannot sort the ezine by author because the ezine no longer exists.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		} else {

			string myEzineTitle = GetEzineTitle(iEzineID.ToString(), userHash, responseBodyArrayList);

			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string myTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(
				iAffinityID, "Group", myTitle,
				"Ezine", myEzineTitle,
				"AffinityBoundingTable",
				userHash, responseBodyArrayList);

			// This is the intro paragraph above the author-sorted listing.
			strOutputLine = "<p>The sorted table of contents below lists the messages" +
				" alphabetically by author. Click a message to jump" +
				" to its place in the discussion.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

			BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);

			// Same columns and join as the date listing, but ordered by last name, first name,
			// SerfName, then FolderID and SortOrder. For example, two issues by one author in
			// folders 5 and 2 are listed folder 2 first, and issues in the same folder follow
			// SortOrder.
			string sqlQuery = "Select l.IssueID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
				" l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, l.HtmlFilename, l.PdfFilename, l.PlainTextFilename, " +
				"u.FirstName, u.LastName, u.SerfName " +
				" from EzineIssues as l inner join Users as u ON l.UserID = u.UserID " +
				" where l.EzineID = " + iEzineID + " order by u.LastName, u.FirstName, u.SerfName, l.FolderID, l.SortOrder";

			SqlDataReader myReader = SubmitSqlExecuteReader(sqlQuery, true, userHash);

			// A null reader leaves the listing empty. The closing calls after the branch still end
			// the table opened above.
			if (myReader != null) {

				int iIssueNumber = 0;
				// Styles alternate as in the date listing: the first entry uses the plain gray
				// cell, then striped and plain dashed rows take turns.
				bool bIsNewFolder = true;	// for easier layout in a table, alternate bIsNewFolder for doing folders in grayish colors
				while (myReader.Read()) {

					// Each column is cast directly, so a NULL value in any of them throws
					// InvalidCastException.
					int iIssueID = (int)myReader["IssueID"];
					int iFolderID = (int)myReader["FolderID"];
					int iParentID = (int)myReader["ParentID"];
					int iSubfolderLevel = (int)myReader["SubfolderLevel"];
					int iSortOrder = (int)myReader["SortOrder"];
					int iUserID = (int)myReader["UserID"];
					int iFormatting = (int)myReader["Formatting"];
					string strTimeCreated = (string)myReader["TimeCreated"];
					string strTitle = (string)myReader["Title"];
					string strSummary = (string)myReader["Summary"];
					string strHtmlFilename = (string)myReader["HtmlFilename"];
					string strPdfFilename = (string)myReader["PdfFilename"];
					string strPlainTextFilename = (string)myReader["PlainTextFilename"];
					string strFirstName = (string)myReader["FirstName"];
					string strLastName = (string)myReader["LastName"];
					string strSerfName = (string)myReader["SerfName"];

					// See if we need to close off the previous cell.
					// For easier layout in a table, each cell has a different left and bottom border to create a line in the bottom.

					if (iIssueNumber > 0) {
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
						if (bIsNewFolder) {
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							bIsNewFolder = false;
						} else {
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							bIsNewFolder = true;
						}
					}

					// The entry table reuses the SortByDate style names, so changing those styles
					// affects both listings.
					BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);

					// line 1
					strOutputLine = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strLastName, false)) +
						", " +
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strFirstName, false)) +
						" \"" +
						HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strSerfName.Trim(), false)) +
						"\"";
					// The first row shows the last name, a comma, the first name and the trimmed
					// SerfName in quotes, each converted and then HTML-encoded.
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

					// next line:  show title and document buttons
					BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

					// A title that is blank after trimming is replaced with Untitled before the
					// link text is built.
					if (strTitle.Trim().Length == 0) {
						strTitle = "Untitled";
					}
					// The link target is the same as in the date listing: a postback carrying the
					// control's UniqueID inside an ezine control, and a Default.aspx query string
					// otherwise.
					if (bThisIsEzineControl) {
						string sUniqueIDFromUserHash = (string)userHash["UniqueID"];
						strOutputLine = "<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + sUniqueIDFromUserHash
							+ "','ViewEzineFolder"
							+ iEzineID + "." + iFolderID + "." + iIssueID
							+ "#bookmark')\" name=\"" + sUniqueIDFromUserHash + "\">";
					} else {
						strOutputLine = " <a class=\"SortByDateEntry\" href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?" +
							"ViewEzineFolder" + iEzineID + "." +
							iFolderID + "." + iIssueID +
							"#bookmark\">";
					}

					// Only the trimmed title is linked here, because the author is already shown
					// on the row above.
					strOutputLine += HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strTitle.Trim(), false)) + "</a>";

					// buttons related to the document itself
					if (strHtmlFilename.Length > 0) {
						// Download buttons are added per non-empty filename, exactly as in the
						// date listing.
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.Html." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Html\"></a>\r";
					}
					if (strPdfFilename.Length > 0) {
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.Pdf." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Pdf\"></a>\r";
					}
					if (strPlainTextFilename.Length > 0) {
						strOutputLine += "&nbsp;<a href=\"" +
							c.sMyIPAddress +
							"/Default.aspx?EzineDownload.PlainText." + iIssueID + "\">";
						strOutputLine +=
							"<img src=\"" + c.sSerfWebDirectoryURL +
							"coolshades.gif\" border=0 width=20 height=13 alt=\"Download Plain Text\"></a>\r";
					}

					strOutputLine += "<br>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strOutputLine, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					// Closes the entry's nested table while the lister cell stays open for the
					// next entry.
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

					++iIssueNumber;

				}
				// The reader is closed after the last row.
				myReader.Close();
			}
		}

		// On the normal path, these close the last entry's cell and the lister table.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

		BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

		// The ezine menu appears in both modes. The group menu and page options follow only
		// outside the control.
		DisplayCurrentEzineGenericWhatToDoMenu(userHash, responseBodyArrayList);

		if (!bThisIsEzineControl) {

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(
				true,													// bAddToTitle
				true,													// bIncludeLogout
				userHash,
				c.bCenteringDueToSidebar,
				responseBodyArrayList									// storage for response body in chunks
				);
		} else {
			// Inside the control, only the bounding layout is concluded.
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		}
	}

	// Part of the Affinity class.

}

} // namespace Serf
