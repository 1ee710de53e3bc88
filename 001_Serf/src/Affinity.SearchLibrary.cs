/*
 * Renders two pages for a group's library into the response: a keyword search over the library's
 * postings, and a form for uploading the first holding into a new library folder. Both methods
 * read request and session data from userHash and append markup to responseBodyArrayList through
 * inherited helpers that open and close nested tables. Every Begin call must be matched by a
 * Conclude call in reverse order. The search builds a full-text query from five request terms,
 * falls back to a substring query when that fails, and lists each match as a link. The
 * bThisIsLibraryControl flag chooses between links and buttons that post back to a hosting
 * control, and plain URLs and forms that target Default.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Xml;
using System.Net.Mail;

namespace Serf
{
// The Utility class contains WhatToDo function that typically operate on the
// hasmap that stores HTTP request information.
// This class is a subclass of Utility

     public partial class Affinity : Utility
	{
		/// <summary>
		/// Doubles every apostrophe so a value can sit inside a single-quoted SQL string literal;
		/// for example, O'Brien becomes O''Brien. Null is returned as null, and double quotes and
		/// all other characters are left as they are.
		/// </summary>
		private static string EscapeSqlLiteral(string value)
		{
			if (value == null) return null;
			return value.Replace("'", "''");
		}

		/// <summary>
		/// Reads Keyword, And1, And2, Not1 and Not2 from the request and lists the matching
		/// postings of the library named by LibraryID. When bThisIsLibraryControl is true, result
		/// links call __doPostBack with the UniqueID held in userHash instead of pointing at
		/// Default.aspx, and the group menu and user options at the bottom are left out.
		/// </summary>
		public void SearchAffinityLibrary (bool bThisIsLibraryControl, Hashtable userHash,
				System.Collections.ArrayList responseBodyArrayList)
		{
			// First, get the library being searched and the HTTP variables.

			HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
			string htmlString = "";
			string keyword = Request["Keyword"];
			string and1 = Request["And1"];
			string and2 = Request["And2"];
			string not1 = Request["Not1"];
			string not2 = Request["Not2"];
			// LibraryID arrives as raw request text and is used unchanged for the title lookup and
			// the result links; only its parsed integer form goes into the SQL.
			string sLibraryID = Request["LibraryID"];
			string sLibraryTitle = "";
			int iAffinityID;
			string sAffinityTitle;

			// The group id and title feed only the heading, which is drawn on every outcome.
			iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			// The search runs only if at least one of the five terms is non-empty; CompareTo("")
			// == 0 is the empty-string test. If all five are null or empty, the page shows a
			// notice and the menus and returns before any query is made.
			if ((keyword == null || keyword.CompareTo("") == 0) && (and1 == null || and1.CompareTo("") == 0) && (and2 == null || and2.CompareTo("") == 0) &&
				(not1 == null || not1.CompareTo("") == 0) && (not2 == null || not2.CompareTo("") == 0))
			{
				// Exit because there are no terms in the search.
				sLibraryTitle = GetLibraryTitle(sLibraryID, userHash, responseBodyArrayList);
				// This branch opens the bounding table's row and column and closes them itself
				// before returning, mirroring the tail of the normal path.
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

				AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				// The heading and the explanation go into two separate rows of the inner dialog
				// table, each of which is closed before the next row opens.
				htmlString = "<span class=\"AffinityHeading3\">Search Not Conducted</span>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				htmlString = "The search was not conducted because no keyword was entered.";
				htmlString += "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or click one of the other options listed below.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				// The group menu is added on this path whether or not the page is a library
				// control, unlike the normal ending below.
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

				// The user options follow only after the bounding table is fully closed, which is
				// why this call is last before the return.
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

				return;
			}

// Submit the query.

			SqlDataReader myReader = null;

			int iLibraryID;
			// Only a value that parses as an int is placed into the SQL; anything else becomes the
			// literal NULL. For example, LibraryID=12 gives 12, while LibraryID=abc gives NULL.
			// Under SQL Server's default null comparison, l.LibraryID = NULL matches no rows, so
			// that search comes back empty.
			string sLibraryIDSql = int.TryParse(sLibraryID, out iLibraryID) ? iLibraryID.ToString() : "NULL";

// First, submit the query as Boolean "or" with fulltext search
// Build the search query

			string searchString = "\"" + keyword + "\"";
			if (searchString == null) searchString = "";
			// Each non-empty term is appended as a quoted phrase joined with AND or AND NOT, in
			// full-text CONTAINS syntax. For example, keyword cat, And1 dog and Not1 fish give
			// "cat" AND "dog" AND NOT "fish".
			if ((and1 != null) && (and1.Length > 0)) searchString = searchString + " AND \"" + and1 + "\"";
			if ((and2 != null) && (and2.Length > 0)) searchString = searchString + " AND \"" + and2 + "\"";
			if ((not1 != null) && (not1.Length > 0)) searchString = searchString + " AND NOT \"" + not1 + "\"";
			if ((not2 != null) && (not2.Length > 0)) searchString = searchString + " AND NOT \"" + not2 + "\"";

			// The same expression is tested against Title and against Summary, joined by OR. It is
			// embedded once per column inside a single-quoted literal, which is why it goes
			// through EscapeSqlLiteral. Rows are limited to the parsed library and sorted by
			// title, and the join with Users supplies the author names shown for each result.
			string sSql = "select l.PostID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder,  l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, u.FirstName, u.LastName, u.SerfName  from LibraryPostings as l inner join Users as u ON l.UserID = u.UserID where l.LibraryID = " + sLibraryIDSql + " AND (CONTAINS (Title, '" + EscapeSqlLiteral(searchString) + "') OR CONTAINS (Summary, '" + EscapeSqlLiteral(searchString) + "')) ORDER BY l.Title";
			bool trySql = true;
			// Any exception from the full-text query is caught here without being rethrown, and
			// control moves to the substring fallback.
			try
			{
				myReader = SubmitSqlExecuteReader(sSql, true, userHash);
			}
			catch
			{
				trySql = false;
			}

			// The fallback runs when the full-text call either threw or returned no reader.
			if (! trySql || myReader == null)	// Fall back to legacy boolean method.
			{
				// In the fallback, each non-empty term becomes a charindex test that is true when
				// the term occurs anywhere in Title or Summary. Keyword, And1 and And2 are all
				// required and Not1 and Not2 are excluded, so this form matches substrings: the
				// keyword art also matches a title containing start.
				sSql = "select l.PostID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder,  l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, u.FirstName, u.LastName, u.SerfName  from LibraryPostings as l inner join Users as u ON l.UserID = u.UserID where l.LibraryID = " + sLibraryIDSql;
				if ((keyword != null) && (keyword.Length > 0))
				{
					sSql = sSql + " AND (charindex('" + EscapeSqlLiteral(keyword) + "', Title) <> 0  OR charindex('" + EscapeSqlLiteral(keyword) + "', Summary) <> 0) ";
				}
				if ((and1 != null) && (and1.Length > 0))
				{
					sSql = sSql + " AND (charindex('" + EscapeSqlLiteral(and1) + "', Title) <> 0  OR charindex('" + EscapeSqlLiteral(and1) + "', Summary) <> 0) ";
				}
				if ((and2 != null) && (and2.Length > 0))
				{
					sSql = sSql + " AND (charindex('" + EscapeSqlLiteral(and2) + "', Title) <> 0  OR charindex('" + EscapeSqlLiteral(and2) + "', Summary) <> 0) ";
				}
				if ((not1 != null) && (not1.Length > 0))
				{
					sSql = sSql + " AND NOT (charindex('" + EscapeSqlLiteral(not1) + "', Title) <> 0  OR charindex('" + EscapeSqlLiteral(not1) + "', Summary) <> 0) ";
				}
				if ((not2 != null) && (not2.Length > 0))
				{
					sSql = sSql + " AND NOT (charindex('" + EscapeSqlLiteral(not2) + "', Title) <> 0  OR charindex('" + EscapeSqlLiteral(not2) + "', Summary) <> 0) ";
				}
				sSql = sSql + " order by l.Title";
				// This second call has no try around it, so an exception here leaves the method. A
				// null reader is handled below by the no-match message.
				myReader = SubmitSqlExecuteReader(sSql, true, userHash);
			}

			htmlString = "";
			// The heading is written into the first column of the bounding table. When there are
			// results, the intro sentence goes into this same column before it is closed.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			sLibraryTitle = GetLibraryTitle(sLibraryID, userHash, responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);

			// nRows counts the rows read. It decides whether the lister table was opened and which
			// closing sequence is emitted after the loop.
			int nRows = 0;
			int nStripeCounter;
			bool bStripe;
			int postID, folderID, parentID, subfolderLevel, sortOrder, userID, formatting;
			string timeCreated, title, summary, firstName, lastName, serfName;
			long longTimeCreated;
			JavaDate jd;

			if (myReader != null)
			{
				nStripeCounter = 0;
				// bStripe picks the style of each row opened after the first. Because it starts
				// true, the second result gets the Striped style, the third the plain dashed
				// style, and so on.
				bStripe = true;  // The logic is backwards, but true means no stripes.
				while (myReader.Read())
				{
					// The lister table is opened only when the first row arrives, so an empty
					// result never emits an empty table. The intro sentence closes out the heading
					// column.
					if (nRows == 0)
					{
						htmlString = "<p>Printed below are your search results. Click an item to jump to its place in the library.";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
						BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
						BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
						// The full-width lister table and its first row and column stay open
						// across iterations and are closed after the loop.
						BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
						BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
						BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);
					}

					nRows++;

					// These casts need non-null values of exactly these types. A NULL column comes
					// back as DBNull, and the cast then throws InvalidCastException.
					postID = (int)myReader["PostID"];
					folderID = (int)myReader["FolderID"];

					parentID = (int)myReader["ParentID"];
					subfolderLevel = (int)myReader["SubfolderLevel"];
					sortOrder = (int)myReader["SortOrder"];
					userID = (int)myReader["UserID"];
					formatting = (int)myReader["Formatting"];

					timeCreated = (string)myReader["TimeCreated"];
					title = (string)myReader["Title"];
					summary = (string)myReader["Summary"];

					firstName = (string)myReader["FirstName"];
					lastName = (string)myReader["LastName"];
					serfName = (string)myReader["SerfName"];

					// The first result fills the column opened above with the
					// AffinityInnerListerLeftBorderGray style. Each later result closes the
					// previous row and opens a new one with alternating styles; four results
					// appear as gray, striped, dashed, striped.
					if (nStripeCounter > 0)
					{
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
						if (bStripe)
						{
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
							bStripe = false;
						}
						else
						{
							BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
							bStripe = true;
						}
					}

					// Begin the item that points to the message

					longTimeCreated = Convert.ToInt64(timeCreated);
					// TimeCreated is stored as text holding an integer. Convert.ToInt64 above
					// throws FormatException if that text is not numeric, and the number is passed
					// to JavaDate for the date line.
					jd = new JavaDate(longTimeCreated);
					// Each result gets its own small table: one row for the date and one for the
					// link.
					BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);
					// The date line is indented with five non-breaking spaces before the
					// toLocaleString text.
					htmlString = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + jd.toLocaleString() + "<br>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

					// Put in a dummy title if none came up from the database

					if (title.Trim().Length == 0) title = "Reply";

					// In library-control mode, the link runs __doPostBack with the control's
					// UniqueID and an argument naming the library, folder and post. For example,
					// library 7, folder 3 and post 42 give ViewLibraryFolder7.3.42#bookmark. The
					// anchor's name attribute is also set to the UniqueID.
					if (bThisIsLibraryControl)
					{
						string sUniqueID = (string)userHash["UniqueID"];

						htmlString =  "<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + sUniqueID + "','";
						htmlString = htmlString +  "ViewLibraryFolder" + sLibraryID + "." + folderID + "." + postID + "#bookmark')\" name=\"" + sUniqueID + "\">";

						// The title, first and last names, and the trimmed user name are each
						// passed through ConvertHtmlHexCodesToChars with false before being
						// joined. This gives link text of the form Title by First Last followed by
						// the quoted user name.
						htmlString = htmlString + ConvertHtmlHexCodesToChars(title, false) + " by " + ConvertHtmlHexCodesToChars(firstName, false) + " " + ConvertHtmlHexCodesToChars(lastName, false) + " \"" + ConvertHtmlHexCodesToChars(serfName.Trim(), false) + "\"</a>&nbsp;";
						// Both modes add the same download icon, which links to
						// Default.aspx?LibraryDownload followed by the post id, such as
						// LibraryDownload42.
						htmlString = htmlString + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?LibraryDownload" + postID + "\">" + "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Now\">" + "</a><br>";
					}
					else
					{
						// Outside a library control, the same library.folder.post argument becomes
						// the query string of a plain Default.aspx URL.
						htmlString =  "<a class=\"SortByDateEntry\" href=\"" + c.sMyIPAddress + "/Default.aspx?ViewLibraryFolder" + sLibraryID + "." + folderID + "." + postID + "#bookmark\">";
						htmlString = htmlString + ConvertHtmlHexCodesToChars(title, false) + " by " + ConvertHtmlHexCodesToChars(firstName, false) + " " + ConvertHtmlHexCodesToChars(lastName, false) + " \"" + ConvertHtmlHexCodesToChars(serfName.Trim(), false) + "\"</a>&nbsp;";
						htmlString = htmlString + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?LibraryDownload" + postID + "\">" + "<img src=\"" + c.sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Now\">" + "</a><br>";
					}

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					// Closing the per-result table here leaves the lister row open; the next
					// iteration closes it at the top of the loop, and the code after the loop
					// closes the last one.
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

					nStripeCounter++;
				}
				// The reader is closed only when the loop finishes without an exception.
				myReader.Close();
			}

			// With no rows, either because nothing matched or because no reader came back, a
			// dialog is nested inside the heading column that is still open. Otherwise, the last
			// result's column and row and the lister table are closed.
			if (nRows == 0)
			{
				// No content was found matching the search criteria.
				BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
				htmlString = "No library holdings matched your search criteria.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				htmlString = "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or scroll down for other options.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			}
			else
			{
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			}
			
			// These close the bounding column that either branch left open, before the menu row is
			// added.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			// The library menu is shown in both modes.
			DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
			// Outside library-control mode, the group menu, the closing of the bounding table and
			// the user options follow. Inside it, only the bounding table is closed.
			if (! bThisIsLibraryControl)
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
		/// Builds the upload form for the first holding of a new folder. With bThisIsLibraryControl
		/// false, the page is wrapped in a multipart POST form to
		/// Default.aspx?uploadToNewLibraryFolder that is closed at the end. With true, no form is
		/// opened, and the Upload button posts back to the control's UniqueID with the argument
		/// uploadToNewLibraryFolder.
		/// </summary>
		public void DisplayUploadToNewLibraryFolderForm(bool bThisIsLibraryControl, Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
            // Gather the library information.
			int iCurrentLibrary = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
			// The title is looked up before the -1 check, so a missing library still passes its
			// id, as the text -1, to GetLibraryTitle. The title is used only in the form branch.
			string sCurrentLibraryName = GetLibraryTitle(iCurrentLibrary.ToString(), userHash, responseBodyArrayList);
			string htmlString = "";
            
			// A result of -1 from GetIDofCurrentLibrary is treated as a library that no longer
			// exists. Only a message is shown and no fields are written, though the menu tail
			// below still runs.
			if (iCurrentLibrary == -1)
			{
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
				AppendHtmlHeadingWithStyle("Create a New Library Holding", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
				htmlString = "You cannot create a new holding because the library no longer exists.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			}
			else
			{
				// This form is closed by ConcludeHtmlForm in the matching branch at the end of the
				// method.
				if (! bThisIsLibraryControl)
				{
					BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?uploadToNewLibraryFolder", userHash, responseBodyArrayList);
				}

				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

				int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
				string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

				// The heading shows the group and the library titles, the same as the search page
				// does.
				AppendHtmlAffinityHeadingsWithStyle(iAffinityID, "Group", sAffinityTitle, "Library", sCurrentLibraryName, "AffinityBoundingTable", userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				htmlString = "<span class=\"AffinityHeading3\">Upload a Root Library Holding</span>";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				htmlString = "Because you are uploading the first document into a new library folder, you get to name the folder into which the document will be stored.  Please keep the folder name brief.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				// The fields posted are FolderName here, then Title, Text, Format, UploadedFile,
				// and LibraryID at the end.
				AppendHtmlField("Folder Name: ", 1, "FolderName", null, 40, 80, true, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				htmlString = "In the field below, enter the title of the holding you want to upload. This is the title that will appear in the table of contents when users list the contents of the library. Try to keep the title brief.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				AppendHtmlTextArea("Title", 2, 60, null, true, false, userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
				htmlString = "Every holding in the library has a summary that describes briefly the purpose of the document. Enter the text of the summary in the box below. The text may contain HTML tags.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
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
				// The radio set defaults to plain text unless userHash holds a
				// TextBoxDefaultFormatting entry, which must be a string or null for the cast.
				// Each button is preselected when that string equals its TEXT_BOX_EDITING
				// constant, but the value it submits is the matching
				// THREADEDFORUMMESSAGE_FORMATTING constant. A stored value that matches none of
				// the three leaves all buttons unselected.
				string sTextBoxFormat = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
				if (userHash.ContainsKey("TextBoxDefaultFormatting")) sTextBoxFormat = (string)userHash["TextBoxDefaultFormatting"];

				bool bRadioButtonIsSelected = false;
				if (sTextBoxFormat == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString()) bRadioButtonIsSelected = true;
				AppendHtmlRadioButton("Format",c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bRadioButtonIsSelected, "Plain text (preserves carriage returns)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

				// The flag is reset before each button, so at most one of the three is written as
				// selected.
				bRadioButtonIsSelected = false;
				if (sTextBoxFormat == c.TEXT_BOX_EDITING_PREFORMATTED.ToString()) bRadioButtonIsSelected = true;
				AppendHtmlRadioButton("Format",c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bRadioButtonIsSelected, "Preformatted (preserves all formatting)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

				bRadioButtonIsSelected = false;
				if (sTextBoxFormat == c.TEXT_BOX_EDITING_HTML.ToString()) bRadioButtonIsSelected = true;
				AppendHtmlRadioButton("Format",c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bRadioButtonIsSelected, "HTML (ignores carriage returns)", responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				htmlString = "To upload a file from your local computer into the library, type the file's complete drive/path/filename into the box below, or click the Browse button to get your computer to help you find the file.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				// The file input is written as raw markup. A browser sends the file's contents
				// only when the enclosing form uses multipart encoding.
				htmlString = "<input name=\"UploadedFile\" type=\"file\" value=\"\">";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);

				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Upload button to upload this document, or scroll down for other options.", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

				// Library-control mode needs a button that triggers a postback naming the upload
				// action; otherwise a plain submit sends the form opened at the top.
				if (bThisIsLibraryControl)
				{
					string sUniqueID = (string)userHash["UniqueID"];
					AppendHtmlSubmitButtonForPostback("Upload", false, sUniqueID, "uploadToNewLibraryFolder", responseBodyArrayList);
				}
				else
				{
					AppendHtmlSubmitButton("Upload", false, responseBodyArrayList);
				}

				// The current library id is posted with the form as the LibraryID field, the same
				// request name that the search reads.
				AppendHtmlField(null, 3, "LibraryID", iCurrentLibrary.ToString(), 0, 0, true, responseBodyArrayList);
				ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			}
			
			// Closes the bounding column that either branch left open, then adds the library menu
			// row.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
			
			// Outside library-control mode, the group menu is also added, the bounding table is
			// closed, the form opened at the top is ended, and the user options are appended. In
			// library-control mode, only the bounding table is closed.
			if (! bThisIsLibraryControl)
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlForm(true, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
			else
			{
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			}
		}

		}
}
