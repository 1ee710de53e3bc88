/*
 * Builds HTML for a library posting's action menu and for two sorted listings of a library's
 * postings, one newest-first by PostID and one by author name, by appending fragments to
 * responseBodyArrayList through paired Begin/Conclude helpers. The menu gathers target/label pairs
 * that RefuseAccessBasedOnRole does not refuse, then renders them as one centred row of links.
 * Both sort methods query LibraryPostings joined to Users, alternate row styles, link each entry
 * to its folder view with a "#bookmark" anchor plus a download icon, and finish with the library
 * menu. When userHash carries "SerfControl", or a sort is called with bThisIsLibraryControl true,
 * links become __doPostBack calls; otherwise they are Default.aspx query strings.
 */
namespace Serf
{
	using System;
	using System.Collections;

	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Security.Cryptography;
	using System.Xml;	
	using System.Xml.XPath;
	using System.Data.SqlClient;
	
	public partial class Affinity: Utility
	{
	
    /// <summary>
    /// Emits the options row for one library posting: each privilege check adds one target and one
    /// label, then the pairs are drawn in the order they were added, separated by " | ". Nothing is
    /// written when every check refuses and no neighbouring folder exists.
    /// </summary>
    public void DisplayCurrentLibraryPostingGenericWhatToDoMenu(int iPostID, int iPreviousLevelPostID, int iFolderID, int iWriterID, int iLibraryID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
        string line = "";
        // userHash must hold boxed ints under "ID" and "Type"; a missing key makes the unboxing
        // cast throw NullReferenceException.
        int iHashUserID = (int)userHash["ID"];
        int iHashUserType = (int)userHash["Type"];
        bool bControlActive = false;
        // Only the presence of the key matters here; its value is never read.
        if (userHash.ContainsKey("SerfControl"))
        {
            bControlActive = true;
        }
        int i;
        // The two lists stay parallel: every Add to one is paired with an Add to the other, so
        // index i in urlArrayList always matches the label at index i in optionArrayList.
        ArrayList urlArrayList = new ArrayList();
        ArrayList optionArrayList = new ArrayList();
        // download
        if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DOWNLOAD_DOCUMENT_FROM_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
        {
            // No separator sits between prefix and ID here, so post 42 gives "LibraryDownload42",
            // unlike the dotted targets below.
            urlArrayList.Add("LibraryDownload" + iPostID);
            optionArrayList.Add("Download");
        }
        // upload to this library or folder
        if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
        {
            // Uploads go to the posting itself when it is the library's top-level folder;
            // otherwise they go to the level above it. For example, post 12 in folder 12 gives
            // "UploadToLibrary.12", while post 15 in folder 12 with previous-level post 14 gives
            // "UploadToLibrary.14".
            if (iPostID == iFolderID) // this is the top level folder in this library
            {
                urlArrayList.Add("UploadToLibrary." + iPostID);
                optionArrayList.Add("Upload Here");
            }
            else
            {  
                urlArrayList.Add("UploadToLibrary." + iPreviousLevelPostID);
                optionArrayList.Add("Upload Here");
            }
        }
        // create new subfolder here contained within the folder, if any, represented by this posting
        if (!RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_SUBFOLDERS_IN_LIBRARIES, iHashUserType, false, userHash, responseBodyArrayList))
        {
            // The new subfolder is keyed by this posting's ID, whereas the parent-folder option
            // below takes no ID at all.
            urlArrayList.Add("UploadToNewLibrarySubfolder." + iPostID);
            optionArrayList.Add("To New Subfolder");
        }
        // create new top level folder
        if (!RefuseAccessBasedOnRole(c.PRIVILEGE_CREATE_FOLDERS_IN_LIBRARIES, iHashUserType, false, userHash, responseBodyArrayList))
        {
            urlArrayList.Add("UploadToNewLibraryFolder");
            optionArrayList.Add("To New Parent Folder");
        }
        // edit or replace
        if (iWriterID == iHashUserID)
        {
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_MY_DOCUMENT_IN_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
            {
                urlArrayList.Add("EditLibraryPosting." + iPostID);
                optionArrayList.Add("Edit");
            }
        }
        else
        {
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPDATE_ANY_DOCUMENT_IN_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
            {
                urlArrayList.Add("ReplaceLibraryPosting." + iPostID);
                optionArrayList.Add("Censor");
            }
        }
        // delete documents
        if (iWriterID == iHashUserID)
        {
            // Both branches produce the same "DeleteLibraryPosting." target and label; only the
            // privilege checked differs between the writer and everyone else.
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_MY_DOCUMENT_FROM_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
            {
                urlArrayList.Add("DeleteLibraryPosting." + iPostID);
                optionArrayList.Add("Delete");
            }
        }
        else
        {
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_ANY_DOCUMENT_FROM_LIBRARY, iHashUserType, false, userHash, responseBodyArrayList))
            {
                urlArrayList.Add("DeleteLibraryPosting." + iPostID);
                optionArrayList.Add("Delete");
            }
        }
        // delete folder
        if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_FOLDERS_IN_LIBRARIES, iHashUserType, false, userHash, responseBodyArrayList))
        {
            // Folder deletion is keyed by iFolderID, not by the posting ID, so it targets the
            // whole containing folder.
            urlArrayList.Add("DeleteLibraryFolder." + iFolderID);
            optionArrayList.Add("Delete Folder");
        }
        // previous folder in library
        int iPreviousFolderID = GetFolderIDofPreviousFolderInLibrary(iFolderID, iLibraryID, userHash, responseBodyArrayList);
        if (iPreviousFolderID != -1)
        {
            urlArrayList.Add("ViewLibraryFolder" + iLibraryID + "." + iPreviousFolderID + "." + iPreviousFolderID);
            optionArrayList.Add("Previous Folder");
        }
        // next folder in library
        int iNextFolderID = GetFolderIDofNextFolderInLibrary(iFolderID, iLibraryID, userHash, responseBodyArrayList);
        if (iNextFolderID != -1)
        {
            urlArrayList.Add("ViewLibraryFolder" + iLibraryID + "." + iNextFolderID + "." + iNextFolderID);
            optionArrayList.Add("Next Folder");
        }
        // display the what-to-do menu, if the associated ArrayLists contain any entries
        if (urlArrayList.Count > 0)
        {    
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
            BeginHtmlTableWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("DiscussionMessageUserOptionsCenter", userHash, responseBodyArrayList);
            for (i = 0; i < urlArrayList.Count; i++)
            {
                // line is reset on each pass: the first link starts empty and every later one
                // starts with " | ", so three entries render as "A | B | C".
                if (i > 0)
                {
                    line = " | ";
                }
                else
                {
                    line = "";
                }
                // if a control node is being drawn through a serf control device, do the drawing this way
                if (bControlActive && !((string)urlArrayList[i]).StartsWith("LibraryDownload"))
                {
                    string sUniqueID = (string)userHash["UniqueID"];
                    line = 
                        line + 
                        "<a class=\"DiscussionMessageUserOptions\" " + 
                        "href=\"javascript:__doPostBack('" + sUniqueID + "','" + (string)urlArrayList[i] + "')\" name=\"" + sUniqueID + "\">" + 
                        (string)optionArrayList[i] + 
                        "</a>";
                }
                else // otherwise, use the default url-modification method
                {
                    line = 
                        line + 
                        "<a class=\"DiscussionMessageUserOptions\" ";
                    string sURL = (string)urlArrayList[i];
                    // Only targets starting with "DownloadFromLibrary" get target="_blank" and
                    // open in a new window.
                    if (sURL.StartsWith("DownloadFromLibrary"))
                    {
                        line = line + "target=\"_blank\"";
                    }
                    // The target becomes the query string, so "Delete" for post 42 links to the
                    // c.sMyIPAddress value followed by "/Default.aspx?DeleteLibraryPosting.42".
                    line = 
                        line + 
                        "href=\"" + 
                        c.sMyIPAddress + 
                        "/Default.aspx?" + 
                        sURL + 
                        "\">" + 
                        (string)optionArrayList[i] + 
                        "</a>";
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
            }
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
        }
    }
	/// <summary>
	/// Lists every posting in a library newest-first, each entry a date line above a title link,
	/// inside the bounding table opened below; the closing steps after the if/else run for both
	/// outcomes.
	/// </summary>
	public void SortLibraryByDate(int iLibraryID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string line = "";
		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        // -1 marks a missing library: only a short notice is written, and no query runs.
        if (iLibraryID == -1)
        {
    		AppendHtmlHeadingWithStyle("Contents Sorted by Date", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityListerTableLeft",userHash,responseBodyArrayList);
            line = @"You cannot sort the library by date because the library no longer exists.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        }
        else
        {
            // The heading names both the current group (affinity) and the library, each title
            // fetched by ID.
            string sLibraryTitle = GetLibraryTitle(iLibraryID.ToString(), userHash, responseBodyArrayList);
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(
                iCurrentAffinityID, "Group", sCurrentAffinityTitle, "Library", sLibraryTitle,
                "AffinityBoundingTable", userHash, responseBodyArrayList);
		    // The introductory text is written into the first column of the bounding table, which
		    // is closed before the listing row begins.
		    line = "<p>The sorted table of contents below lists the most recent postings first. " +
		    "Click a holding to jump to its place in the library.";
		    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
		    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		    BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft",userHash,responseBodyArrayList);
		    BeginHtmlTableWithStyle("AffinityListerTableFull",userHash,responseBodyArrayList);
		    BeginHtmlRowWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
		    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray",userHash,responseBodyArrayList);
		    // Rows are ordered by PostID descending, not by TimeCreated, so "most recent first"
		    // holds only insofar as PostIDs rise over time. iLibraryID is an int, so its ToString
		    // is what enters the query text.
		    string sqlString = 
			    "Select l.PostID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
			    " l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, u.FirstName, u.LastName, u.SerfName " +
			    " from LibraryPostings as l inner join Users as u " +
			    "ON l.UserID = u.UserID " +
			    " where l.LibraryID = " + iLibraryID + " order by l.PostID DESC";
		    // A null reader leaves the listing empty, and the closing tail still runs.
		    SqlDataReader sqlreader = SubmitSqlExecuteReader(sqlString, true, userHash);
		    if (sqlreader != null)
		    {
			    // Striping: the first entry shares the column opened before the loop. Each later
			    // entry closes the previous row and opens a new one, alternating styles, so
			    // entries 2, 3, 4 get Striped, plain, Striped, because bEntryCount starts true and
			    // flips every time.
			    int iEntryCount = 0;
			    bool bEntryCount = true;
			    while (sqlreader.Read())
			    {
				    int iPostID = (int)sqlreader["PostID"];
				    int iFolderID = (int)sqlreader["FolderID"];
				    int iParentID = (int)sqlreader["ParentID"];
				    int iSubfolderLevel = (int)sqlreader["SubfolderLevel"];
				    int iSortOrder = (int)sqlreader["SortOrder"];
				    int iUserID = (int)sqlreader["UserID"];
				    int iFormatting = (int)sqlreader["Formatting"];
				    // TimeCreated is read as a string and must hold digits, since Convert.ToInt64
				    // below throws FormatException otherwise.
				    string sTimeCreated = (string)sqlreader["TimeCreated"];
				    string sPostingTitle = (string)sqlreader["Title"];
				    string sPostingSummary = (string)sqlreader["Summary"];
				    string sUserFirstName = (string)sqlreader["FirstName"];
				    string sUserLastName = (string)sqlreader["LastName"];
				    string sUserSerfName = (string)sqlreader["SerfName"];
				    // don't write a divider before the first entry
				    if (iEntryCount > 0)
				    {
					    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					    if (bEntryCount)
					    {
						    BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped",userHash,responseBodyArrayList);
						    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped",userHash,responseBodyArrayList);
						    bEntryCount = false;
					    }
					    else
					    {
						    BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed",userHash,responseBodyArrayList);
						    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed",userHash,responseBodyArrayList);
						    bEntryCount = true;
					    }
				    }
				    // now handle the new date line for this entry
				    long lTimeCreated = Convert.ToInt64(sTimeCreated);
				    // The parsed number is handed to JavaDate, and its toLocaleString output,
				    // indented by five non-breaking spaces, is the entry's first line.
				    JavaDate jTime = new JavaDate( lTimeCreated );
				    BeginHtmlTableWithStyle("SortByDateEntry",userHash,responseBodyArrayList);
				    BeginHtmlRowWithStyle("SortByDateEntry",userHash,responseBodyArrayList);
				    BeginHtmlColumnWithStyle("SortByDateLine1",userHash,responseBodyArrayList);
				    line = @"&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + jTime.toLocaleString() + @"<br>";
				    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
				    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				    BeginHtmlRowWithStyle("SortByDateLine2",userHash,responseBodyArrayList);
				    BeginHtmlColumnWithStyle("SortByDateLine2",userHash,responseBodyArrayList);
                    // If there's no posting title then invent one here, so the link display will have something to show. 
                    if (sPostingTitle.Trim().Length == 0)
                    {
                        sPostingTitle = "Untitled";
                    }
                    // Both link forms carry the same target. Library 3, folder 7, post 42 gives
                    // "ViewLibraryFolder3.7.42#bookmark", so the folder view can scroll to the
                    // posting's anchor.
                    if (bThisIsLibraryControl)
                    {
                        string sUniqueID = (string)userHash["UniqueID"];
                        line = 
                            "<a class=\"SortByDateEntry\" " + 
                            "href=\"javascript:__doPostBack('" + 
                            sUniqueID + 
                            "','" + 
                            "ViewLibraryFolder" + 
                            iLibraryID + 
                            "." + iFolderID + 
                            "." + iPostID + 
                            "#bookmark')\" name=\"" + sUniqueID + "\">";
                    }
                    else
                    {
                        line = 
                            "<a class=\"SortByDateEntry\" " + 
                            "href=\"" + 
                            c.sMyIPAddress + 
                            "/Default.aspx?" + 
                            "ViewLibraryFolder" + 
                            iLibraryID + 
                            "." + iFolderID + 
                            "." + iPostID + 
                            "#bookmark" + 
                            "\">";
                    }
                    // Each name part goes through ConvertHtmlHexCodesToChars and then HtmlEncode
                    // before insertion. The link text reads "Title by First Last "SerfName"",
                    // followed by a download icon whose plain URL link is used in control mode
                    // too.
                    line = 
                        line + 
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sPostingTitle, false)) + 
                        " by " +
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserFirstName, false)) + 
                        " " +
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserLastName, false)) + 
                        " " + 
                        @"""" + 
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserSerfName.Trim(), false)) + 
                        @"""" + 
                        "</a>" +
                        "&nbsp;<a href=\"" + c.sMyIPAddress + 
                            "/Default.aspx?" + "LibraryDownload" + iPostID + "\">" + 
                            "<img src=\"" + 
                            c.sSerfWebDirectoryURL + 
                            "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Now\">" + 
                            "</a>" +
                        @"<br>";
				    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
				    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				    iEntryCount++;
			    }
			    sqlreader.Close();
		    }
        }
		// These five Conclude calls close the listing column, row and table, then the
		// bounding-table column and row. A fresh bounding row then holds the menus.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",userHash,responseBodyArrayList);
		// The library menu always appears. Outside a library control, a spacer, the group menu in
		// double-column form and the user-type options follow, and the bounding table is concluded
		// before those options rather than after them.
		DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
        if (!bThisIsLibraryControl)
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
	/// Same layout and closing sequence as SortLibraryByDate, but grouped by author: each entry
	/// shows the author's name line and then a title link with no date.
	/// </summary>
	public void SortLibraryByAuthor(int iLibraryID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
	{
		string line = "";

		BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        if (iLibraryID == -1)
        {
    		// As in the date sort, -1 yields only a notice, and the shared closing tail still
    		// follows.
    		AppendHtmlHeadingWithStyle("Contents Sorted by Author", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityListerTableLeft",userHash,responseBodyArrayList);
            line = @"You cannot sort the library by author because the library no longer exists.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        }
        else
        {
            string sLibraryTitle = GetLibraryTitle(iLibraryID.ToString(), userHash, responseBodyArrayList);
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);

            AppendHtmlAffinityHeadingsWithStyle(
                iCurrentAffinityID, "Group", sCurrentAffinityTitle, "Library", sLibraryTitle,
                "AffinityBoundingTable", userHash, responseBodyArrayList);
		    line = "<p>The sorted table of contents below lists the messages alphabetically by author. " +
		    "Click a message to jump to its place in the discussion.";
		    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
		    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		    BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft",userHash,responseBodyArrayList);
		    BeginHtmlTableWithStyle("AffinityListerTableFull",userHash,responseBodyArrayList);
		    BeginHtmlRowWithStyle("AffinityListerTable",userHash,responseBodyArrayList);
		    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray",userHash,responseBodyArrayList);
		    // Ordering is last name, first name, SerfName, then FolderID and SortOrder. Postings
		    // by one author therefore appear together, in folder order and then in their order
		    // within each folder.
		    string sqlString = 
			    "Select l.PostID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
			    " l.UserID, l.Formatting, l.TimeCreated, l.Title, l.Summary, u.FirstName, u.LastName, u.SerfName " +
			    " from LibraryPostings as l inner join Users as u " +
			    "ON l.UserID = u.UserID " +
			    " where l.LibraryID = " + iLibraryID + 
                " order by u.LastName, u.FirstName, u.SerfName, l.FolderID, l.SortOrder";
		    SqlDataReader sqlreader = SubmitSqlExecuteReader(sqlString, true, userHash);
		    if (sqlreader != null)
		    {
			    // Row striping works exactly as in the date sort: no divider before the first
			    // entry, then Striped and plain alternate.
			    int iEntryCount = 0;
			    bool bEntryCount = true;
			    while (sqlreader.Read())
			    {
				    int iPostID = (int)sqlreader["PostID"];
				    int iFolderID = (int)sqlreader["FolderID"];
				    int iParentID = (int)sqlreader["ParentID"];
				    int iSubfolderLevel = (int)sqlreader["SubfolderLevel"];
				    int iSortOrder = (int)sqlreader["SortOrder"];
				    int iUserID = (int)sqlreader["UserID"];
				    int iFormatting = (int)sqlreader["Formatting"];
				    string sTimeCreated = (string)sqlreader["TimeCreated"];
				    string sPostingTitle = (string)sqlreader["Title"];
				    string sPostingSummary = (string)sqlreader["Summary"];
				    string sUserFirstName = (string)sqlreader["FirstName"];
				    string sUserLastName = (string)sqlreader["LastName"];
				    string sUserSerfName = (string)sqlreader["SerfName"];
				    // don't write a divider before the first entry
				    if (iEntryCount > 0)
				    {
					    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					    if (bEntryCount)
					    {
						    BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped",userHash,responseBodyArrayList);
						    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped",userHash,responseBodyArrayList);
						    bEntryCount = false;
					    }
					    else
					    {
						    BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed",userHash,responseBodyArrayList);
						    BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed",userHash,responseBodyArrayList);
						    bEntryCount = true;
					    }
				    }
				    // now handle the author line for this entry
				    BeginHtmlTableWithStyle("SortByDateEntry",userHash,responseBodyArrayList);
				    BeginHtmlRowWithStyle("SortByDateEntry",userHash,responseBodyArrayList);
				    BeginHtmlColumnWithStyle("SortByDateLine1",userHash,responseBodyArrayList);
                    // Rendered as "Last, First "SerfName"", with each part converted and
                    // HTML-encoded like the link text; SerfName is trimmed and the other parts are
                    // not.
                    line = 
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserLastName, false)) + 
                        @", " +
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserFirstName, false)) + 
                        @" """ +
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sUserSerfName.Trim(), false)) + 
                        @"""";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
				    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				    BeginHtmlRowWithStyle("SortByDateLine2",userHash,responseBodyArrayList);
				    BeginHtmlColumnWithStyle("SortByDateLine2",userHash,responseBodyArrayList);
                    // If there's no posting title then invent one here, so the link display will have something to show. 
                    if (sPostingTitle.Trim().Length == 0)
                    {
                        sPostingTitle = "Untitled";
                    }
                    // The link targets match the date sort, so library 3, folder 7, post 42 again
                    // gives "ViewLibraryFolder3.7.42#bookmark".
                    if (bThisIsLibraryControl)
                    {
                        string sUniqueID = (string)userHash["UniqueID"];
                        line = 
                            "<a class=\"SortByDateEntry\" " + 
                            "href=\"javascript:__doPostBack('" + 
                            sUniqueID + 
                            "','" + 
                            "ViewLibraryFolder" + 
                            iLibraryID + 
                            "." + iFolderID + 
                            "." + iPostID + 
                            "#bookmark')\" name=\"" + sUniqueID + "\">";
                    }
                    else
                    {
                        line = 
                            " <a class=\"SortByDateEntry\" " + 
                            "href=\"" + 
                            c.sMyIPAddress + 
                            "/Default.aspx?" + 
                            "ViewLibraryFolder" + 
                            iLibraryID + 
                            "." + iFolderID + 
                            "." + iPostID + 
                            "#bookmark" + 
                            "\">";
                    }
                    // Only the trimmed title forms the link text, since the author already appears
                    // on the line above. The download icon follows as in the date sort.
                    line = 
                        line + 
                        HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sPostingTitle.Trim(), false)) + 
                        "</a>" +
                        "&nbsp;<a href=\"" + c.sMyIPAddress + 
                            "/Default.aspx?" + "LibraryDownload" + iPostID + "\">" + 
                            "<img src=\"" + 
                            c.sSerfWebDirectoryURL + 
                            "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Now\">" + 
                            "</a>" +
                        @"<br>";
				    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, line, false, responseBodyArrayList);
				    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				    ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
				    iEntryCount++;
			    }
			    sqlreader.Close();
		    }
        }
		// The closing tail, menu block and control-dependent ending match SortLibraryByDate step
		// for step.
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
		ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
		BeginHtmlRowWithStyle("AffinityBoundingTable",userHash,responseBodyArrayList);
		BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",userHash,responseBodyArrayList);
		DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);
        if (!bThisIsLibraryControl)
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
