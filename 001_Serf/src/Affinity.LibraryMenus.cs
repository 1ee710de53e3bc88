/*
 * Renders the pages for listing, entering and deleting the libraries of the current affinity
 * group, and the page for uploading into the current library. Each method writes HTML into
 * responseBodyArrayList through the shared Begin/Append/Conclude helpers, reading the user's ID
 * and the HTTP request from userHash. The listing methods query LibraryIndex for rows whose parent
 * is the current affinity and keep the IDs and titles in two parallel ArrayLists. They then emit
 * numbered rows linking to Default.aspx commands that carry a library ID. Deletion takes two
 * requests: a confirmation form posts LibraryID to deleteAffinityLibrary, and
 * DeleteAffinityLibrary checks that the library belongs to the current affinity before it removes
 * database rows and the library's directory tree.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Data.SqlClient;

namespace Serf {
	public partial class Affinity : Utility {
		
		/// <summary>
		/// Lists the libraries of the current affinity, or goes straight into the only one when
		/// there is exactly one. When bSkipDefaultWelcome is true, the heading and outer tables are
		/// not opened here, but the closing calls at the end still run, so the caller must have
		/// opened them.
		/// </summary>
		public void DisplayMenuOfAffinityLibraries(bool bSkipDefaultWelcome, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList) {
			int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			// If libraries are disabled for this affinity, the whole page is one access-denied
			// message and nothing else below is written.
			if ( DoWeDisableLibrariesInThisAffinity(iCurrentAffinity.ToString(),userHash) ) { 
				AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You may not enter libraries in this affinity ", "because it does not have access to libraries.", "", "", userHash, responseBodyArrayList);
			} else {
				string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);

				// Holds the ID of the row being read or listed; -1 only until the first row is
				// read.
				int iLibraryUidInReaderLoop=-1;
				int iCurrentUserUid=(int)userHash["ID"];
				string sItemUrl="";
				string sLink="";
				// Parallel lists: index j in itemLinkArrayList holds the trimmed title, and the
				// same index in itemLibraryIdArrayList holds that library's ID, in the order the
				// reader returned them.
				ArrayList itemLinkArrayList=new ArrayList();
				ArrayList itemLibraryIdArrayList=new ArrayList();
				
				// Selects only libraries whose parent type is the affinity code and whose parent
				// is the current affinity. Libraries owned by other groups or by users are left
				// out.
				string sSql="Select LibraryID, Title from LibraryIndex where TypeOfParentID = " + c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iCurrentAffinity;
				SqlDataReader myReader = SubmitSqlExecuteReader(sSql, true, userHash);
				// A null reader adds nothing to either list, so the page falls through to the "no
				// libraries yet" branch.
				if (!(myReader == null) ) {
					while (myReader.Read()) {
						iLibraryUidInReaderLoop=(int) myReader["LibraryID"];
						itemLibraryIdArrayList.Add(iLibraryUidInReaderLoop);
						sItemUrl=(string) myReader["Title"];
						// A null title is stored as an empty string, so the link text built later
						// is never null.
						if ( sItemUrl != null ) { sItemUrl=sItemUrl.Trim(); }  else { sItemUrl="";}
						itemLinkArrayList.Add(sItemUrl);
					}
					myReader.Close();
				}

				// The count picks one of three pages: 0 gives a notice, 1 enters that library at
				// once, and 2 or more give a numbered list of links.
				if ( itemLinkArrayList.Count == 0 ) {
					// The opening tables and heading are written only when the caller has not
					// already supplied them.
					if ( !bSkipDefaultWelcome ) {
						BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
						AppendHtmlHeadingWithStyle(sCampusTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
						BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
						BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
					}
					AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "You asked to see the names of the libraries available to you now, ", false, responseBodyArrayList);
					AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "but there are no libraries in this group yet. ", false, responseBodyArrayList);
					AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "Please scroll down for other options.", false, responseBodyArrayList);
				} else if ( itemLinkArrayList.Count == 1 ) {
					// With a single library the list is skipped. The library is recorded as the
					// user's current library and its table of contents is shown instead.
					iLibraryUidInReaderLoop=(int)itemLibraryIdArrayList[0];
					RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN,iCurrentUserUid,iLibraryUidInReaderLoop.ToString(),userHash, responseBodyArrayList);
					ViewLibraryTableOfContents(bSkipDefaultWelcome, bThisIsLibraryControl, userHash, responseBodyArrayList);
					// Returns early so none of the closing markup or menus at the end are written;
					// ViewLibraryTableOfContents produces the rest of the page.
					return;
				} else {
					if ( !bSkipDefaultWelcome ) {
						BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
						AppendHtmlHeadingWithStyle(sCampusTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
						BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
						BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
						sLink = "<span class=\"AffinityHeading3\">Enter a Library</span>";
						AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
						// Closes the heading cell and row so the explanation can go in a row of
						// its own, left-aligned.
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

						BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
						BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
						sLink = "Library services enable members to share documents with one another. " +
							"The documents are kept in folders and subfolders  that organize the library holdings. " +
							"Each document is indexed by the group's full-text search engine." +
							"<p>The following list shows the names of the libraries available to you now. Click the name of a library to enter it, or scroll down for other options.";
						AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
					}
					// Closes the column and row still open at this point, which is the explanation
					// column when the welcome text was written.
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

					BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
					BeginHtmlTableWithStyle("AffinityListerTableWide", userHash, responseBodyArrayList);
					for (int j=0; j<itemLinkArrayList.Count; j++) {
						iLibraryUidInReaderLoop=(int) itemLibraryIdArrayList[j];
						BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
						// Numbers start at 1, so j = 0 gives "1.&nbsp;" and j = 2 gives
						// "3.&nbsp;".
						sLink = "" + (j+1) + ".&nbsp;";
						// Only the first row uses the plain styles; every later row uses the
						// Dotted variants. For three libraries, rows 2 and 3 are Dotted.
						if ( j > 0 ) {
							BeginHtmlColumnWithStyle("AffinityListerTableRightDotted", userHash, responseBodyArrayList);
						} else {
							BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
						}
						AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						if ( j > 0 ) {
							BeginHtmlColumnWithStyle("AffinityListerTableLeftDotted", userHash, responseBodyArrayList);
						} else {
							BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
						}
						// The link carries the numeric library ID after EnterAffinityLibrary., and
						// the stored title goes through ConvertHtmlHexCodesToChars before it is
						// shown. For ID 42 the query string is EnterAffinityLibrary.42.
						sLink="<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?EnterAffinityLibrary." + iLibraryUidInReaderLoop + "\">" + ConvertHtmlHexCodesToChars((string)itemLinkArrayList[j],false) + "</a>";
						AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					}
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				} 
				// Shared tail for the zero and many cases: it closes the dialog tables, then
				// appends the manage and group menus and the user-level options.
				ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
				DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			}
		}

		
		/// <summary>
		/// Enters the library named by sAffinityLibraryID. Outside library control, it does so only
		/// when that library belongs to the current affinity.
		/// </summary>
		public void EnterAffinityLibrary(string sAffinityLibraryID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList) {
			
			int userUID=(int) userHash["ID"];
			int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);
			
			int iAffinityLibraryId;
			// A non-numeric ID is refused with the same message used for a library from another
			// group.
			if ( !int.TryParse(sAffinityLibraryID, out iAffinityLibraryId) ) {
				AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You may not enter this library because", "it does not belong to the group you are in.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// Replaces the string with its parsed form, so for example "+042" becomes "42" before
			// it is passed on.
			sAffinityLibraryID = iAffinityLibraryId.ToString();
			
			// The returned list is read by position: the parent type code at 0, the parent's ID at
			// 1 and the title at 2.
			ArrayList myEntryList = getLibraryIndexValues(sAffinityLibraryID, userHash, responseBodyArrayList);
			int LibraryParentCode = (int) myEntryList[0];
			int LibraryParentId = (int) myEntryList[1]; // actual ID of user or grp
			string LibraryTitle = (string) myEntryList[2];

			if ( !bThisIsLibraryControl ) {
				// Entry is allowed only when the library's parent type is the affinity code and
				// its parent ID equals the current affinity; failing either check gives the denial
				// message.
				if ((LibraryParentCode != c.LIBRARYINDEX_PARENT_CODE_AFFINITYID) || (LibraryParentId != iCurrentAffinity)) {
					AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You may not enter this library because", "it does not belong to the group you are in.", "", "", userHash, responseBodyArrayList);
				} else {
					// The library is recorded as current before the table of contents is drawn.
					RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN,userUID,sAffinityLibraryID,userHash, responseBodyArrayList);
					ViewLibraryTableOfContents(false, bThisIsLibraryControl, userHash, responseBodyArrayList);
				}
			} else {
				// In library control mode, the library is registered and shown without the group
				// membership check.
				RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN,userUID,sAffinityLibraryID,userHash, responseBodyArrayList);
				ViewLibraryTableOfContents(false, bThisIsLibraryControl, userHash, responseBodyArrayList);
			}
		}

		
		/// <summary>
		/// Shows every library of the current affinity as a numbered list. Each name links to
		/// DeleteAffinityLibrary.&lt;id&gt;. Unlike the entry menu, it lists zero or one library
		/// too, and with zero the table is written empty.
		/// </summary>
		public void DisplayDeleteAffinityLibraryMenu(Hashtable userHash, ArrayList responseBodyArrayList) {
			int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);

			int iLibraryUidInReaderLoop=-1;
			
			string sItemUrl="";
			string sLink="";
			ArrayList itemLinkArrayList=new ArrayList();
			ArrayList itemLibraryIdArrayList=new ArrayList();
			
			// Same selection as the entry menu: only libraries whose parent is the current
			// affinity.
			string sSql="Select LibraryID, Title from LibraryIndex where TypeOfParentID = " + c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iCurrentAffinity;
			SqlDataReader myReader = SubmitSqlExecuteReader(sSql, true, userHash);
			// A null reader leaves both lists empty, so the table below gets no rows.
			if (!(myReader == null) ) {
				while (myReader.Read()) {
					iLibraryUidInReaderLoop=(int) myReader["LibraryID"];
					itemLibraryIdArrayList.Add(iLibraryUidInReaderLoop);
					sItemUrl=(string) myReader["Title"];
					if ( sItemUrl != null ) { sItemUrl=sItemUrl.Trim(); }  else { sItemUrl="";}
					itemLinkArrayList.Add(sItemUrl);
				}
				myReader.Close();
			}

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sCampusTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			sLink = "<span class=\"AffinityHeading3\">Delete a Library in This Group</span>";
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the libraries in this group. ", false, responseBodyArrayList);
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "Click the name of a library to delete it, or scroll down for other options.", false, responseBodyArrayList);
			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
			// Every row here uses the plain Right/Left styles; this list has no dotted variant.
			for (int j=0; j<itemLinkArrayList.Count; j++) {
				iLibraryUidInReaderLoop=(int) itemLibraryIdArrayList[j];
				BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
				sLink = "" + (j+1) + ".&nbsp;";
				BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
				AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
				// The link carries the library ID after DeleteAffinityLibrary., with the display
				// title converted through ConvertHtmlHexCodesToChars.
				sLink="<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteAffinityLibrary." + iLibraryUidInReaderLoop + "\">" + ConvertHtmlHexCodesToChars((string)itemLinkArrayList[j],false) + "</a>";
				AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			}
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			// Closes the list's column and row, then opens a bounding row in which the two dialog
			// tables are concluded.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			// The manage and group menus are written after the list, and the user-level options
			// close the page.
			DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
			
		}

		
		/// <summary>
		/// Asks the user to confirm deleting the whole library. It posts the normalized ID as field
		/// LibraryID to deleteAffinityLibrary, where DeleteAffinityLibrary reads it back from the
		/// request.
		/// </summary>
		public void DisplayDeleteAffinityLibraryAreYouSureForm(string sLibraryID, Hashtable userHash, ArrayList responseBodyArrayList) {
			int iLibraryIdToDelete;
			// A non-numeric ID ends the request with a not-found message before any lookup or
			// markup.
			if ( !int.TryParse(sLibraryID, out iLibraryIdToDelete) ) {
				AppendHtmlTotalAffinityFeedbackMessage("Delete a Library", "The library was not found.", "The library cannot be deleted.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// Normalizes the ID, for example " 7" becomes "7", so both the title lookup and the
			// posted field use the canonical number.
			sLibraryID = iLibraryIdToDelete.ToString();
			string sLibraryTitle = GetLibraryTitle(sLibraryID, userHash, responseBodyArrayList);
			int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlHeadingWithStyle(sCampusTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			// The form opens before the heading, and it stays open until ConcludeHtmlForm, after
			// the Delete button and the LibraryID field.
			BeginHtmlForm("post",true,c.sMyIPAddress + "/Default.aspx?deleteAffinityLibrary",responseBodyArrayList);
			string sLink = "<span class=\"AffinityHeading3\">Delete the Entire Library</span>";
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "You have chosen to delete the entire library entitled:", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);
			// The title appears on its own centered row, so the user can see which library the
			// Delete button applies to.
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLibraryTitle, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, "Click the Delete button if you are sure you really want to delete this library.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			AppendHtmlSubmitButton("Delete",false,responseBodyArrayList);
			// Puts the normalized library ID in the form under the name LibraryID;
			// DeleteAffinityLibrary reads the request value by that name.
			AppendHtmlField(null,3,"LibraryID",sLibraryID,0,0,true,responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			// The manage menu and the group menu each go in their own bounding row, centered and
			// left-aligned respectively.
			DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
			
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

		}

		/// <summary>
		/// Handles the posted confirmation. The library must belong to the current affinity; if it
		/// does, its postings, properties, index row, status entries and directory tree are
		/// removed, and a confirmation page is written.
		/// </summary>
		public void DeleteAffinityLibrary(Hashtable userHash, ArrayList responseBodyArrayList) {
			System.Web.HttpRequest Request=(System.Web.HttpRequest) userHash["HttpRequest"];
			// The ID comes from the posted form field LibraryID written by
			// DisplayDeleteAffinityLibraryAreYouSureForm.
			string sLibraryId = Request["LibraryID"];
			string sLibraryTitle = "";

			// A missing or empty field stops here, before the affinity is looked up or any query
			// runs.
			if ( (sLibraryId == null) || (sLibraryId.CompareTo("") == 0) ) {
				AppendHtmlTotalAffinityFeedbackMessage("Delete a Library", "A field was left blank on the confirmation form.", "The library cannot be deleted.", "", "", userHash, responseBodyArrayList);
			} else {
				int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
		
				string sql;
				object oScalar = null;
				int iLibraryId;
				// When parsing fails, oScalar stays null, so a non-numeric ID gets the same denial
				// as a library from another group.
				if ( int.TryParse(sLibraryId, out iLibraryId) ) {
					sLibraryId = iLibraryId.ToString();
					// The lookup matches the library ID and also requires the parent type to be
					// the affinity code and the parent to be the current affinity. A null result
					// is treated as "not in your group".
					sql = "Select * from LibraryIndex where TypeOfParentID = " + c.LIBRARYINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iCurrentAffinity + " and LibraryID = " + iLibraryId;
					oScalar = SubmitSqlExecuteScalar(sql, userHash);
				}
				if ( oScalar == null ) {
					AppendHtmlTotalAffinityFeedbackMessage("Deletion Denied", "You may not delete this library because", "you are not in the group to which the library belongs.", "", "", userHash, responseBodyArrayList);
				} else {
					// The title is fetched before any rows are deleted, while the library's rows
					// still exist, so the confirmation text can name it.
					sLibraryTitle = GetLibraryTitle(sLibraryId, userHash, responseBodyArrayList);
					// Rows go in this order: postings, then properties, then the index row, with
					// each keyed by LibraryID.
					sql = "delete from LibraryPostings where LibraryID = " + sLibraryId;
					SubmitSQLExecuteNonQuery(sql, userHash);
					sql = "delete from LibraryProperties where LibraryID = " + sLibraryId;
					SubmitSQLExecuteNonQuery(sql, userHash);
					sql = "delete from LibraryIndex where LibraryID = " + sLibraryId;
					SubmitSQLExecuteNonQuery(sql, userHash);
				
					// Also clears status rows that name this library as a user's current library.
					// Setting holds the ID as text, so it is compared as a quoted string.
					sql = "delete from AffinityStatus where StatusCode = " + c.AFFINITY_STATUS_CURRENT_LIBRARY_USER_IS_IN + " and Setting = '" + sLibraryId + "'";
					SubmitSQLExecuteNonQuery(sql, userHash);
				
					SystemRequest mySystemRequest = new SystemRequest();
					// The directory is c.sSerfLibraryDirectory followed by "Library" and the ID,
					// so ID 42 gives ...Library42, and that whole tree is removed.
					string strPath = c.sSerfLibraryDirectory + @"Library" + sLibraryId;
					mySystemRequest.deleteTree(strPath, userHash, responseBodyArrayList);

					string sLink;
					string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);
					BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
					AppendHtmlHeadingWithStyle(sCampusTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
					BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
					BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
					sLink = "<span class=\"AffinityHeading3\">Library Deleted</span>";
					AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

					BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
					// The confirmation quotes the title read before the deletes.
					sLink = "The library entitled \"" + sLibraryTitle + "\" was deleted as you requested.";
					AppendHtmlText("#A2BED4", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
					ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
					ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				
					BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
					// The menus are laid out the same way as on the confirmation form: the manage
					// menu centered, then the group menu in a left-aligned row.
					DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
					DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
					ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
					AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				}
			
			}
		}

		
		/// <summary>
		/// Shows the upload page for the current library. An empty library goes straight to the
		/// new-folder upload form; otherwise the page shows headings, instructions and the
		/// directory of holdings, where the user chooses where the upload goes.
		/// </summary>
		public void DisplayUploadToLibraryMenu(bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList) {
			int iCurrentLibrary=GetIDofCurrentLibrary(userHash, responseBodyArrayList);
			string sLibraryTitle=GetLibraryTitle(iCurrentLibrary.ToString(),userHash, responseBodyArrayList);

			// Only the presence of a posting matters. A null scalar means the library has no
			// postings yet, so there is no directory to choose a spot in.
			string sql = "select PostID from LibraryPostings where LibraryID = " + iCurrentLibrary;
			object oScalar = SubmitSqlExecuteScalar(sql, userHash);
			if ( oScalar == null ) {
				DisplayUploadToNewLibraryFolderForm(bThisIsLibraryControl, userHash, responseBodyArrayList);
			} else {
				string sLink;
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
				int iCurrentAffinity=GetIDofCurrentAffinity(userHash, responseBodyArrayList);
				string sCampusTitle=GetAffinityTitle(iCurrentAffinity.ToString(),userHash, responseBodyArrayList);
				// Writes both headings: the group's title and the current library's title.
				AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinity, "Group", sCampusTitle, "Library", sLibraryTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
				sLink = "<p><span class=\"AffinityHeading3\">Upload a Document</span>&nbsp;<br>";
				AppendHtmlText("#F7F7E7", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
				// Closes the cell and row of the upload heading so the instructions go in a new
				// AffinityDialog row.
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);

				BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
				sLink = "Libraries organize documents into a directory" +
					" of folders and subfolders that work" +
					" like a virtual disk drive. To upload" +
					" a document, you click the upload" +
					" button at the spot in the directory where you want" +
					" the document to go." +
					"<p>Printed below is the directory of the library's holdings to date." +
					" Click the spot at which you want your upload to be housed," +
					" or scroll down for other options.";
				AppendHtmlText("#F7F7E7", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);

				BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
				ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

				// The bounding table is closed and a NOLIMIT bounding row is opened around the
				// directory listing; the ordinary bounding table is reopened afterwards for the
				// menus.
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn(userHash, responseBodyArrayList);	
				DisplayDirectoryOfLibraryHoldingsToDate(iCurrentLibrary, bThisIsLibraryControl, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);	
			
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
				// The library menu is always written. The group menu and user-level options are
				// added only outside library control.
				DisplayCurrentLibraryGenericWhatToDoMenu( userHash, responseBodyArrayList);

				if (!bThisIsLibraryControl) {
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
					DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
					ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
					AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				} else {
					// In library control mode, only the bounding table is closed after the library
					// menu.
					ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
				}
			}
		}

	}
}
