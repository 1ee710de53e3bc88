/*
 * Builds the HTML for the library pages of an affinity group by appending markup pieces to
 * responseBodyArrayList, with userHash passed along to every helper. Four of the methods are
 * identical except for their heading text. Each opens a bounding table, a dialog table and an
 * inner dialog table, prints a "coming attraction" notice and the affinity menu, closes the three
 * tables in reverse order, then appends the user options. The search method looks up the current
 * library and either reports that it no longer exists or emits keyword, AND and NOT inputs plus a
 * LibraryID field. Its bThisIsLibraryControl flag decides whether it opens and closes its own post
 * form and the trailing menus, or leaves those to its caller and posts back through UniqueID.
 */
using System.Collections;

namespace Serf
{
	public partial class Affinity : Utility
	{
		/// <summary>
		/// Renders the placeholder page for updating a document. The three Begin calls that open
		/// the bounding, dialog and inner dialog tables are matched by the three Conclude calls at
		/// the end, in reverse order, so any new content must go between them.
		/// </summary>
		public void		DisplayUpdateMyDocumentInLibraryForm(
					Hashtable userHash,
					ArrayList responseBodyArrayList
					)

		{
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		// The affinity ID is turned into a string because GetAffinityTitle takes its ID as text.
		// The title becomes the level 1 heading of the bounding table.
		int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		// The subheading is a span with the AffinityHeading3 class, built by concatenation and
		// passed to AppendHtmlText as ready markup.
		string sText = "<span class=\"" + "AffinityHeading3" + "\">Update My Document in the Library</span>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		// Closes the centred heading cell and row that the inner table begin call opened. The next
		// rows are then added inside the same inner table.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		// The notice goes out as three separate text pieces, one AppendHtmlText call each.
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		// The last row and column hold the menu. No matching ConcludeHtmlColumnWithStyle or
		// ConcludeHtmlRowWithStyle follows; the inner dialog table conclude call comes next.
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		// Shows the current affinity's menu in its double-column layout so the user can move to
		// another option.
		DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		// Called only after all three tables are closed, so the user options fall outside the
		// bounding table.
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Same layout and order of calls as the update page. Only the subheading text differs, so
		/// a change to one of the four placeholder pages usually needs the same change in the
		/// others.
		/// </summary>
		public void		DisplayDeleteMyDocumentFromLibraryForm(
					Hashtable userHash,
					ArrayList responseBodyArrayList
					)

		{
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		string sText = "<span class=\"" + "AffinityHeading3" + "\">Delete My Document in the Library</span>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Placeholder for downloading a document. Apart from its subheading, it matches the update
		/// page call for call.
		/// </summary>
		public void		DisplayDownloadDocumentFromLibraryForm(
					Hashtable userHash,
					ArrayList responseBodyArrayList
					)

		{
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		string sText = "<span class=\"" + "AffinityHeading3" + "\">Download a Document from the Library</span>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Placeholder for uploading a document. Apart from its subheading, it matches the update
		/// page call for call.
		/// </summary>
		public void		DisplayUploadDocumentToLibraryForm(
					Hashtable userHash,
					ArrayList responseBodyArrayList
					)

		{
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
		AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
		string sText = "<span class=\"" + "AffinityHeading3" + "\">Upload a Document to the Library</span>";
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
		AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
		DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
		ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Renders the library search form. When bThisIsLibraryControl is false, the method opens
		/// its own post form and closes it at the end, along with the affinity menu and user
		/// options. When it is true, no form is opened here, the Find button posts back through the
		/// user's UniqueID, and those trailing parts are left out.
		/// </summary>
		public void		DisplaySearchAffinityLibraryForm(
					bool bThisIsLibraryControl,
					Hashtable userHash,
					ArrayList responseBodyArrayList
					)

		{
		// A library ID of -1 is treated below as a library that no longer exists. The title is
		// looked up before that check, but it is used only in the branch where the ID is not -1.
		int iLibraryID = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
		string sLibraryTitle = GetLibraryTitle(iLibraryID.ToString(), userHash, responseBodyArrayList);
		string sText = "";
		//	Start of process form submission.
		if (!bThisIsLibraryControl)
			{
			// The form posts to c.sMyIPAddress followed by "/Default.aspx?searchLibrary". In
			// library-control mode no form is opened, so the caller has to provide the enclosing
			// form.
			BeginHtmlForm("post", false,
				((string)c.sMyIPAddress)+"/Default.aspx?searchLibrary", responseBodyArrayList);
			}
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
		// Missing library: a lister table holds a single message, with no inputs and no Find
		// button. Control then continues to the shared code after the branch, which closes the
		// first bounding cell and shows the library menu.
		if (iLibraryID == -1)
			{
			AppendHtmlHeadingWithStyle("Search the Library", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
			// This table is opened and closed entirely inside the branch, so the dialog table
			// conclude calls at the end of the else branch must not run here.
			sText = "You cannot search the library because it no longer exists.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			}
		else
			{
			// The heading pairs the affinity title under the label "Group" with the library title
			// under "Library".
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
			AppendHtmlAffinityHeadingsWithStyle(
					iAffinityID,
					"Group",
					sAffinityTitle, 
					"Library",
					sLibraryTitle,
					"AffinityBoundingTable",
					userHash,
					responseBodyArrayList
					);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			// The subheading ends with a non-breaking space and a line break after the span.
			sText = "<span class=\"" + "AffinityHeading3" + "\">Search the Library</span>&nbsp;<br>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			// Unlike the placeholder pages, this form closes its cells and rows with the plain
			// ConcludeHtmlTableCell and ConcludeHtmlTableRow calls. Each row below opens with a
			// styled begin call and closes with these plain calls.
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
			sText = "To search this library, type the word or phrase for which you want to search. Before you click the Find button, you can further define the search by specifying other words either to include (via AND) or exclude (via NOT) from the search.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			sText = "Enter the word or phrase you seek:";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			// Keyword is the main search input. Its name is the key under which the typed phrase
			// is submitted with the form.
			AppendHtmlTextArea("Keyword", 2, 50, "", true, true, userHash, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			sText = "You may enter other words to limit the search further:";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", false, responseBodyArrayList);
			// And1 and And2 sit side by side in one centred cell, each after an "AND:" label. Both
			// are passed null for their first and fourth arguments, which the LibraryID field sets
			// differently.
			AppendHtmlField((string)null, 1, "And1", (string)null, 14, 0, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", false, responseBodyArrayList);
			AppendHtmlField((string)null, 1, "And2", (string)null, 14, 0, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			sText = "Use the Not fields if you want to exclude items from the search:";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", false, responseBodyArrayList);
			// Not1 and Not2 mirror the AND row with the same arguments, so changing the width or
			// type of one pair usually means changing the other.
			AppendHtmlField((string)null, 1, "Not1", (string)null, 14, 0, true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", false, responseBodyArrayList);
			AppendHtmlField((string)null, 1, "Not2", (string)null, 14, 0, true, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			sText = "Click the Find button when you are ready to perform the search.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
			// The button depends on the mode. In library-control mode,
			// AppendHtmlSubmitButtonForPostback gets the user's UniqueID and the "searchLibrary"
			// tag; otherwise a plain submit button posts the form opened above.
			if (bThisIsLibraryControl)
				{
				// UniqueID is read straight from userHash with a cast. If the key is absent, null
				// is what gets passed on.
				string sUniqueID = (string)userHash["UniqueID"];
				AppendHtmlSubmitButtonForPostback("Find", false, sUniqueID, "searchLibrary", responseBodyArrayList);
				}
			else
				{
				AppendHtmlSubmitButton("Find", false, responseBodyArrayList);
				}
			// The current library ID goes into a field named LibraryID in the same cell as the
			// button. For example, library 12 is written as "12", so the posted search carries the
			// library it was made in.
			AppendHtmlField(
					null,
					3,
					"LibraryID",
					iLibraryID.ToString(),
					0, 0,
					true,
					responseBodyArrayList
					);
			// These two calls close the inner dialog and dialog tables opened at the start of the
			// else branch. That is why they sit inside the branch and not after it.
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			}
		// For both branches, this closes the cell and row that
		// BeginHtmlAffinityBoundingTableRowAndFirstColumn opened, then starts a centred row in the
		// bounding table for the menus.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
		// The library menu is shown in both modes and in both branches, even when the library no
		// longer exists.
		DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
		// Standalone mode adds a spacer and the affinity menu under the library menu, closes the
		// bounding table, and ends the form before appending the user options. The form therefore
		// wraps every input and both menus.
		if (!bThisIsLibraryControl)
			{
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(
							c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
							userHash,
							responseBodyArrayList
							);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			// End of process form submission.
			ConcludeHtmlForm(true, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
		else
			{
			// In library-control mode only the bounding table is closed here. Closing the form and
			// showing any further options are left to the caller.
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			}
		}
	}
}
