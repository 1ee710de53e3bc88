/*
 * Builds the HTML for the group pages: option menus for a library, an ezine and a single
 * discussion message, the forms to create and delete a group, and the handler that deletes one.
 * Each menu method fills two parallel lists, an option key and its visible label, and adds an
 * entry only when the user hash has a "SerfControl" key or RefuseAccessBasedOnRole returns false.
 * It then writes table markup into responseBodyArrayList. Each link is either a __doPostBack call
 * aimed at userHash["UniqueID"] or a plain Default.aspx query-string link. The discussion menu
 * uses the three SQL helpers below to find neighbouring threads and to decide whether editing is
 * allowed. The create and delete forms post back to Default.aspx, and DeleteAffinity handles the
 * posted AffinityID.
 */
namespace Serf 
{
	using System;
    using System.Collections;
	using System.Web;
	using System.Web.Mail;
    using System.Data.SqlClient;

	public partial class Affinity : Utility
	{

        /// <summary>
        /// Renders the library option menu as a one-column table with one link per permitted
        /// option. Nothing is written when no option survives the checks. The menu is laid out
        /// inside whatever table cell the caller has left open, because no parent style or list is
        /// passed in.
        /// </summary>
        public void DisplayCurrentLibraryGenericWhatToDoMenu(Hashtable userHash, 
                                                      ArrayList responseBodyArrayList) 
        {
            // Note that the parent Affinity style and list are not passed.
            int id = (Int32)userHash["ID"];
            // The user's role value is read from "Type" and passed to every
            // RefuseAccessBasedOnRole call below. The casts unbox, so "ID" and "Type" must hold
            // boxed ints or an InvalidCastException is thrown.
            int privilege = (Int32)userHash["Type"];
            string sTheString = "";
            bool bThisIsLibraryControl = false;
            // Only the presence of the key matters; its value is never read. When it is present,
            // every option in this method is offered without any role check.
            if (userHash.ContainsKey("SerfControl")) {
                bThisIsLibraryControl = true;
            }

            // This is the links to various functions in the library.
            ArrayList optionList = new ArrayList();
            // optionList and functionNameList are always added to in pairs, so index i in one
            // matches index i in the other. Adding to only one of them would shift every later
            // label onto the wrong link.
            ArrayList functionNameList = new ArrayList();

            // Check to see which options should be allowed.

            if (bThisIsLibraryControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_LIST_CONTENTS_OF_LIBRARY, privilege, false, userHash, responseBodyArrayList))) {
                // The option key is used unchanged as the postback argument in control mode and as
                // the whole query string otherwise. Whatever code reads those requests must accept
                // exactly this text.
                optionList.Add("ListLibraryContents");
                functionNameList.Add("List the Library Contents");
            }
            if (bThisIsLibraryControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("UploadToLibrary");
                functionNameList.Add("Upload a New Document");
            }
            if (bThisIsLibraryControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_LIBRARY, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SortLibraryByDate");
                functionNameList.Add("Sort the Contents by Date");
            }
            if (bThisIsLibraryControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_LIBRARY, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SortLibraryByAuthor");
                functionNameList.Add("Sort the Contents by Author");
            }
            if (bThisIsLibraryControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SEARCH_AFFINITY_LIBRARIES, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SearchLibrary");
                functionNameList.Add("Search the Library");
            }

            // With no permitted options, not even the centering tags are written, so the caller's
            // layout is left untouched.
            if (optionList.Count > 0) {

                // The flag starts false, so rows alternate between plain and striped starting with
                // plain. For three options the cells get AffinityListerTableCenter, then
                // AffinityListerTableCenterStriped, then AffinityListerTableCenter.
                bool bStripedRow = false;

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                // Every row opens a row and a cell and closes both before the next pass, so the
                // table stays balanced however many options there are.
                for (int i=0; i < optionList.Count; i++) {
                    BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                    if (bStripedRow) {
                        BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped", userHash, responseBodyArrayList);
                        bStripedRow = false;
                    } else {
                        BeginHtmlColumnWithStyle("AffinityListerTableCenter", userHash, responseBodyArrayList);
                        bStripedRow = true;
                    }

                    string sFunctionCall = (string)optionList[i];
                    string sFunctionName = (string)functionNameList[i];

                    if (bThisIsLibraryControl) {
                        // In control mode, UniqueID is used both as the __doPostBack event target
                        // and as the anchor's name. For option "SearchLibrary" and UniqueID
                        // "Lib1", the link calls __doPostBack('Lib1','SearchLibrary').
                        string sLibraryType = (string)userHash["UniqueID"];
                        sTheString = "<a class=\"AffinityListerTable\" href=\"javascript:__doPostBack('" + sLibraryType + "','" + sFunctionCall + "')\" name=\"" + sLibraryType + "\">" + sFunctionName + "</a>";
                    } else {
                        // Outside control mode the link is c.sMyIPAddress followed by
                        // "/Default.aspx?" and the bare option key, for example
                        // ".../Default.aspx?SortLibraryByDate".
                        sTheString = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?" + sFunctionCall + "\">" + sFunctionName + "</a>";
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTheString, true, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                }
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Renders the ezine option menu with the same parallel-list, alternating-stripe layout and
        /// link forms as the library menu, using ezine option keys and labels.
        /// </summary>
        public void DisplayCurrentEzineGenericWhatToDoMenu(Hashtable userHash, 
                                                     ArrayList responseBodyArrayList) 
        {
            // Note that the parent Affinity style and list are not passed.
            int id = (Int32)userHash["ID"];
            int privilege = (Int32)userHash["Type"];
            string sTheString = "";

            // This is the links to various functions in the Ezine.
            ArrayList optionList = new ArrayList();
            ArrayList functionNameList = new ArrayList();

            // As in the library menu, only the presence of "SerfControl" is tested, and it
            // bypasses the role check for every option except uploading.
            bool bThisIsEzineControl = false;
            if (userHash.ContainsKey("SerfControl")) {
                bThisIsEzineControl = true;
            }

            // Check to see which options should be allowed.

            if (bThisIsEzineControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_LIST_CONTENTS_OF_EZINE, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("ListEzineContents");
                functionNameList.Add("List the Ezine Contents");
            }
            // Uploading an issue does not look at the control flag. Even in control mode it
            // appears only when RefuseAccessBasedOnRole returns false for the upload privilege.
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_UPLOAD_DOCUMENT_TO_EZINE, privilege, false, userHash, responseBodyArrayList)) {
                optionList.Add("UploadToEzine");
                functionNameList.Add("Upload a New Issue");
            }
            if (bThisIsEzineControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SORT_CONTENTS_BY_DATE_IN_AFFINITY_EZINE, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SortEzineByDate");
                functionNameList.Add("Sort the Contents by Date");
            }
            if (bThisIsEzineControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SORT_CONTENTS_BY_AUTHOR_IN_AFFINITY_EZINE, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SortEzineByAuthor");
                functionNameList.Add("Sort the Contents by Author");
            }
            if (bThisIsEzineControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_SEARCH_AFFINITY_EZINES, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("SearchEzine");
                functionNameList.Add("Search the Ezine");
            }

            // An empty list means no markup at all, just as in the library menu.
            if (optionList.Count > 0) {

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                // Striping starts with the plain style on the first row and then alternates row by
                // row.
                bool bStripedRow = false;
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                for (int i=0; i < optionList.Count; i++) {
                    BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                    if (bStripedRow) {
                        BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped", userHash, responseBodyArrayList);
                        bStripedRow = false;
                    } else {
                        BeginHtmlColumnWithStyle("AffinityListerTableCenter", userHash, responseBodyArrayList);
                        bStripedRow = true;
                    }

                    string sFunctionCall = (string)optionList[i];
                    string sFunctionName = (string)functionNameList[i];

                    if (bThisIsEzineControl) {
                        // UniqueID serves as both the postback target and the anchor name, exactly
                        // as in the library menu.
                        string sAffinityName = (string)userHash["UniqueID"];
                        sTheString = "<a class=\"AffinityListerTable\" href=\"javascript:__doPostBack('" + sAffinityName + "','" + sFunctionCall + "')\" name=\"" + sAffinityName + "\">" + sFunctionName + "</a>";
                    } else {
                        sTheString = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?" + sFunctionCall + "\">" + sFunctionName + "</a>";
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTheString, true, responseBodyArrayList);

                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                }
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            }
        }


        /// <summary>
        /// Renders the action bar shown under one discussion message as a single centered cell of
        /// links separated by " | ". Reply and subtopic links carry post IDs after a dot, for
        /// example "RespondToForum.52". The previous and next topic links are added without any
        /// role check, whenever a neighbouring thread exists.
        /// </summary>
        public void DisplayCurrentDiscussionMessageGenericWhatToDoMenu(int iPostID, 
                                                                       int iPreviousLevelPostID,
                                                                       int iThreadID,
                                                                       int iWriterID,
                                                                       int iForumID,
                                                                       bool bThisIsDiscussionForumControl,
                                                                       bool bDiscussionsAreThreaded,
                                                                       Hashtable userHash, 
                                                                       ArrayList responseBodyArrayList) 
        {
            string sTheString = "";
            int id = (Int32)userHash["ID"];
            // Only "Type" is used for role checks. "ID" is compared with iWriterID to decide
            // whether the edit link is offered.
            int privilege = (Int32)userHash["Type"];

            // This is the links to various functions in the discussion forum.
            ArrayList optionList = new ArrayList();
            ArrayList functionNameList = new ArrayList();

            // Check to see which options should be allowed.
            if (bThisIsDiscussionForumControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_RESPOND_TO_TOPIC_IN_AFFINITY_DISCUSSION, privilege, false, userHash, responseBodyArrayList))) {

                // When the post is the thread's root (PostID equals ThreadID), the reply targets
                // the post itself. Otherwise it targets the post one level up. For post 57 in
                // thread 40 whose parent is 52, the key is "RespondToForum.52".
                if (iPostID == iThreadID) {
                    optionList.Add("RespondToForum." + iPostID);
                    functionNameList.Add("Reply");
                } else {
                    optionList.Add("RespondToForum." + iPreviousLevelPostID);
                    functionNameList.Add("Reply");
                }

                // The subtopic link is reached only after the reply check passes. It also needs
                // threading turned on and a separate begin-topic check, which the control flag
                // does not bypass.
                if (bDiscussionsAreThreaded && !RefuseAccessBasedOnRole(c.PRIVILEGE_BEGIN_TOPIC_IN_AFFINITY_DISCUSSION, privilege, false, userHash, responseBodyArrayList)) {
                    optionList.Add("CreateForumSubtopic." + iPostID);
                    functionNameList.Add("New Subtopic");
                }
            }
            // The new-topic link uses the same begin-topic privilege, but here the control flag
            // alone is enough.
            if (bThisIsDiscussionForumControl ||
                (!RefuseAccessBasedOnRole(c.PRIVILEGE_BEGIN_TOPIC_IN_AFFINITY_DISCUSSION, privilege, false, userHash, responseBodyArrayList))) {
                optionList.Add("StartDiscussionThread");
                functionNameList.Add("New Topic");
            }
            // Editing needs two things: the current user wrote the post, and the helper finds no
            // later post in the thread by anyone else. No privilege check is involved.
            if (iWriterID == id) {
                if (ThereIsNoLaterResponseInThisForumThreadByAnotherAuthor(iPostID, iThreadID, id, userHash, responseBodyArrayList)) {
                    optionList.Add("EditThreadedForumMessage." + iPostID);
                    functionNameList.Add("Edit Your Message");
                }
            }
            // The delete link carries the thread ID rather than the post ID, so the action applies
            // to the whole thread whichever message is on screen.
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_DELETE_THREAD_FROM_AFFINITY_DISCUSSION, privilege, false, userHash, responseBodyArrayList)) {
                optionList.Add("DeleteThreadedForumMessage." + iThreadID);
                functionNameList.Add("Delete Entire Thread");
            }
            // The censor link carries the post ID, so it targets only the message being displayed.
            if (!RefuseAccessBasedOnRole(c.PRIVILEGE_REPLACE_MESSAGE_IN_AFFINITY_DISCUSSION, privilege, false, userHash, responseBodyArrayList)) {
                optionList.Add("ReplaceThreadedForumMessage." + iPostID);
                functionNameList.Add("Censor This Message");
            }

            // Print the links to previous threads and next threads.

            int iThreadIDofPrevious = GetThreadIDofPreviousThreadInForum(iThreadID, iForumID, userHash, responseBodyArrayList);
            // Both helpers return -1 when the forum has no earlier or later top-level post, and in
            // that case the link is left out. The thread ID is written twice in the key, as in
            // "ViewThread.12.12".
            if (iThreadIDofPrevious != -1) {
                optionList.Add("ViewThread." + iThreadIDofPrevious + "." + iThreadIDofPrevious);
                functionNameList.Add("Previous Topic");
            }

            // Same as the previous-topic lookup, but searching forward through the forum's
            // top-level posts.
            int iThreadIDofNext = GetThreadIDofNextThreadInForum(iThreadID, iForumID, userHash, responseBodyArrayList);
            if (iThreadIDofNext != -1) {
                optionList.Add("ViewThread." + iThreadIDofNext + "." + iThreadIDofNext);
                functionNameList.Add("Next Topic");
            }

            // All links go into one row and one cell, so they appear on a single line instead of
            // one row per option.
            if (optionList.Count > 0) {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                BeginHtmlTableWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("DiscussionMessageUserOptions", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("DiscussionMessageUserOptionsCenter", userHash, responseBodyArrayList);
                // Note that for the first option, no bar separator is printed.
                for (int i=0; i < optionList.Count; i++) {
                    // The separator comes before every link except the first. Options Reply, New
                    // Topic and Next Topic give "Reply | New Topic | Next Topic".
                    if (i > 0) {
                        sTheString = " | ";
                    } else {
                        sTheString = "";
                    }
                    // The bare option string is used in both link forms, so the dotted numeric
                    // suffix reaches the handler unchanged.
                    if (bThisIsDiscussionForumControl) {
                        string sWhichThreadedForum = (string)userHash["UniqueID"];
                        sTheString += "<a class=\"DiscussionMessageUserOptions\" href=\"javascript:__doPostBack('" + sWhichThreadedForum + "','" + (string)optionList[i] + "')\" name=\"" + sWhichThreadedForum + "\">" + (string)functionNameList[i] + "</a>";
                    } else {
                        sTheString += "<a class=\"DiscussionMessageUserOptions\" href=\"" + c.sMyIPAddress + "/Default.aspx?" + (string)optionList[i] + "\">" + (string)functionNameList[i] + "</a>";
                    }
                    // Unlike the library and ezine menus, this call passes false, so the links are
                    // added with the same setting as the surrounding centering tags.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTheString, false, responseBodyArrayList);
                }
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            }
        }


        /// <summary>
        /// Returns the smallest ThreadID among top-level posts in the forum whose PostID is greater
        /// than the current thread ID, or -1 if there is none.
        /// </summary>
        public int GetThreadIDofNextThreadInForum(
                                              int iCurrentThreadID,
                                              int iCurrentForumID,
                                              Hashtable userHash, 
                                              ArrayList responseBodyArrayList) 
        {
            int iNextThreadID = -1;
            string sqlCommand;
            // The forum and thread IDs are joined into the SQL text as ints. MIN over no matching
            // rows yields a single NULL row, not an empty result.
            sqlCommand = "select Min(ThreadID) from ThreadedForumMessages where ThreadedForumID = "
               + iCurrentForumID + " and PostID > " + iCurrentThreadID + " and PostLevel = 1";
            object oNextThreadID = SubmitSqlExecuteScalar(sqlCommand, userHash);
            // That NULL comes back as DBNull.Value, which leaves the -1 default in place. The
            // unboxing cast also needs the column to arrive as a 32-bit int.
            if ( (oNextThreadID != null) && (! oNextThreadID.Equals(DBNull.Value)) ) {
                iNextThreadID = (int)oNextThreadID;
            }
            return iNextThreadID;
        }
        /// <summary>
        /// Mirror of the next-thread lookup: returns the largest ThreadID among the forum's
        /// top-level posts whose PostID is below the current thread ID, or -1 if there is none.
        /// </summary>
        public int GetThreadIDofPreviousThreadInForum(int iCurrentThreadID,
                                              int iCurrentForumID,
                                              Hashtable userHash, 
                                              ArrayList responseBodyArrayList) 
        {
            int iPreviousThreadID = -1;
            string sqlCommand;
            // For top-level PostIDs 12, 40 and 55 and current thread 40, the filter keeps only 12,
            // so MAX returns the ThreadID stored on post 12.
            sqlCommand = "select Max(ThreadID) from ThreadedForumMessages where ThreadedForumID = "
               + iCurrentForumID + " and PostID < " + iCurrentThreadID + " and PostLevel = 1";
            object oPreviousThreadID = SubmitSqlExecuteScalar(sqlCommand, userHash);
            // An empty match gives DBNull.Value, so the result stays -1 and the caller leaves out
            // the Previous Topic link.
            if ( (oPreviousThreadID != null) && (! oPreviousThreadID.Equals(DBNull.Value)) ) {
                iPreviousThreadID = (int)oPreviousThreadID;
            }
            return iPreviousThreadID;
        }
        /// <summary>
        /// Decides whether the edit link may be shown. The result depends only on whether the
        /// scalar query returns any value.
        /// </summary>
        public bool ThereIsNoLaterResponseInThisForumThreadByAnotherAuthor(int iPostID,
                                                      int iThreadID,
                                                      int iCurrentUserID,
                                                      Hashtable userHash, 
                                                      ArrayList responseBodyArrayList) 
        {
            // Return false if there are any later responses by another writer.  Otherwise
            // return true.
            bool bNoLaterResponseByAnotherAuthor = true;

            // Start by getting all of the ThreadedForumMessages in this thread
            // that have a PostID greater than the current post.
            // Since PostIDs are allocated softsequentially (very nearly sequentially),
            // PostIDs after this one
            // are very probably after it.
            string sqlCommand;
            // The query matches posts in the same thread that have a higher PostID and a UserID
            // different from the current user. Later replies by the same user do not block
            // editing.
            sqlCommand = "Select PostID from ThreadedForumMessages where ThreadID = "
                            + iThreadID + " and PostID > " + iPostID + " and UserID <> " + iCurrentUserID;
            object currentValue = SubmitSqlExecuteScalar(sqlCommand, userHash);
            // Only a null result counts as "no later post by someone else". Any returned PostID
            // turns the answer to false.
            if (currentValue != null) {
                bNoLaterResponseByAnotherAuthor = false;
            }
			return bNoLaterResponseByAnotherAuthor;
        }

		/// <summary>
		/// Hands the work to DisplayEnterAffinityMenu. The three booleans are passed by position,
		/// so their order must match that method's parameter list.
		/// </summary>
		public void ListAffinities(Hashtable userHash, 
                                        ArrayList responseBodyArrayList) 
		{
			// List the Affinities that the current user owns.
			DisplayEnterAffinityMenu(false,
			                         true,
			                         false,
			                         userHash,
			                         responseBodyArrayList);
		}

        /// <summary>
        /// Renders the create-a-group page: a heading with the current cluster's title, a form
        /// posting to "?createAffinity" with a Title field and an owner drop-down, then the manage
        /// menu and the current group menu, and last the per-user options block.
        /// </summary>
        public void DisplayCreateAffinityForm(Hashtable userHash, 
                                              ArrayList responseBodyArrayList) 
        {
            // "Course" must hold a boxed int. The roster ID taken from it and the current cluster
            // ID together limit who can be chosen as owner.
            int iCurrentCourseID = (Int32)userHash["Course"];
            Roster roster = new Roster();
            int iCurrentCourseRosterID = roster.getRosterIDforCourse(iCurrentCourseID, userHash, responseBodyArrayList);
            // The cluster ID is used twice: to fetch the heading title and to build the owner
            // drop-down's filter.
            int iCurrentAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            string sEzineTitle = 
                GetAffinityClusterTitle(iCurrentAffinityClusterID.ToString(), 
                                        userHash, 
                                        responseBodyArrayList);

          // The bounding table is opened here and closed only by the
          // ConcludeHtmlAffinityBoundingTableRowAndColumn call near the end. Everything between
          // them sits inside it.
          BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
          AppendHtmlHeadingWithStyle(sEzineTitle, 1, "AffinityBoundingTable", 
                                     userHash, responseBodyArrayList);
          BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
          BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
          // The form opens inside the inner dialog table's first cell and closes just after the
          // submit button. The Title field and the owner drop-down therefore sit inside it and are
          // posted together.
          BeginHtmlForm("post", 
                        true,
                        c.sMyIPAddress + "/Default.aspx?createAffinity", 
                        responseBodyArrayList);
          string theString = "<span class=\"AffinityHeading3\">Create a New Group</span>";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, theString, false, responseBodyArrayList);
          // This closes the first inner cell, which holds only the heading, before each
          // instruction gets its own row below.
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blank to give this group a title.", true, responseBodyArrayList);
          // The field's name "Title" is the key the posted form uses for the group's title.
          AppendHtmlField("Title: ", 1, "Title", null, 
                          70, 252, true, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
          AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
          theString = "If you know the name of the person who will own this group, " +
                      "you can pull down the menu and " +
                      "identify the owner now, or you can make this assignment later on. " +
                      "The person who owns a group has "+
                      "full control over all parts of the group.";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, theString, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Owner: ", false, responseBodyArrayList);
          // Show a drop-down menu of the users in this course and its groups, with no owner preselected.
          string TheWhereClause = "UserID IN " + 
                                  "(select UserID from Rosters where RosterID = " +  
                                   iCurrentCourseRosterID +
                                   ") OR " +
                                   "UserID IN " + 
                                   "(select UserID from AffinityMembers where AffinityID " +
                                   "IN (select AffinityID from AffinityClusterIndex where AffinityClusterID = " +
                                   iCurrentAffinityClusterID + ") )";
          // The menu posts as "OwnerID". Its entries are built from LastName, FirstName and
          // SerfName with the ", " and " -- " separators, giving entries such as "Smith, Ann --
          // asmith".
          AppendHtmlDropdownMenuFedFromTable("OwnerID", 
                                             1,
                                             "Users", 
                                             "None Right Now", "0",
                                             "UserID", TheWhereClause, "", 
                                             "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", 
                                             "", 60, 
                                             userHash, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create the group, click the Create button.", false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
          // The form closes before the inner and dialog tables close, in the reverse order of how
          // they were opened.
          ConcludeHtmlForm(true, responseBodyArrayList);
          ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
          ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
          // After the dialog tables close, this closes the bounding table's current cell and row
          // so that the following rows can hold the menus.
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          // The manage menu gets its own row, and the current group menu follows in a separate row
          // styled for the bounding table.
          DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList); 
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
          DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
                                                    userHash, responseBodyArrayList);
          ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

          // The user options block is added after the bounding table is closed, so it sits outside
          // the page frame.
          AppendHtmlOptionsForUserTypeAndLevel
                            (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Renders the delete-a-group page. It has the same frame as the create page, with the
        /// dialog itself built by displayDeleteAffinityFormGuts.
        /// </summary>
        public void DisplayDeleteAffinityForm(Hashtable userHash, 
                                              ArrayList responseBodyArrayList) 
        {
            int iCurrentAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            string sEzineTitle = 
                    GetAffinityClusterTitle(iCurrentAffinityClusterID.ToString(), 
                                            userHash, 
                                            responseBodyArrayList);

          BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
          AppendHtmlHeadingWithStyle(sEzineTitle, 
                                     1, "AffinityBoundingTable", 
                                     userHash, responseBodyArrayList);
          // The guts method opens and closes its own dialog and inner tables, so this caller then
          // only closes the bounding cell and row before adding the menus. The sTitle argument is
          // not used by the guts method, which prints a fixed heading.
          displayDeleteAffinityFormGuts("Delete a Group", userHash, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList); 
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
          DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
                                                    userHash, responseBodyArrayList);
          ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
          AppendHtmlOptionsForUserTypeAndLevel
                            (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Builds the delete dialog: a heading, an instruction and a drop-down of the current
        /// cluster's groups, all inside a form that posts to "?deleteAffinity".
        /// </summary>
        public void displayDeleteAffinityFormGuts(string sTitle,
                                              Hashtable userHash, 
                                              ArrayList responseBodyArrayList) 
       {
          string sDialogBox = null;
          BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
          BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
          // Whatever is chosen posts as "AffinityID", which is the request key DeleteAffinity
          // reads.
          BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteAffinity", responseBodyArrayList);
          sDialogBox = "<span class=\"AffinityHeading3\">Delete a Group</span>";                  
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBox, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          sDialogBox = "Pull down the menu to select the Affinity you want to delete, " +
                       "and click the Delete button.";                  
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBox, false, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);         
          BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
          // The cluster ID is looked up again here, so the drop-down lists only groups from the
          // cluster the page heading refers to.
          int iCurrentAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
          string sTheWhereClause = "AffinityClusterID = " + iCurrentAffinityClusterID;
          AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
          // The list is filled from the AffinityIndex table, shows each group's Title and uses its
          // AffinityID as the value. The label and value for the default entry are passed as empty
          // strings.
          AppendHtmlDropdownMenuFedFromTable("AffinityID", 1, "AffinityIndex",
                                         "", "",
                                         "AffinityID", sTheWhereClause, "",
                                         "Title", "", "", "", "", 
                                         "", "", "", "",
                                         60, userHash, responseBodyArrayList);
          AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);
          // The submit button sits in the same cell as the drop-down, and the form closes right
          // after it, before the two tables close.
          AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
          ConcludeHtmlForm(true, responseBodyArrayList);
          ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
          ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);        
       }
       /// <summary>
       /// Handles the delete form. It validates the posted AffinityID and then either removes the
       /// row or clears it. It shows a confirmation page only if the database reports at least one
       /// affected row, and a feedback message otherwise.
       /// </summary>
       public void DeleteAffinity(Hashtable userHash, ArrayList responseBodyArrayList) 
       {
            HttpRequest theRequest = (HttpRequest)userHash["HttpRequest"];
            // The request indexer returns null when "AffinityID" is absent. Both null and an empty
            // string lead to the "left a field blank" message.
            string sAffinityID = theRequest["AffinityID"];
            bool bSuccess = false;
            if ( (sAffinityID != null) && (sAffinityID.Length != 0) ) {
                bSuccess = true;
            }

            if (!bSuccess) {
                AppendHtmlTotalAffinityFeedbackMessage("Delete a Group", 
                                                 "You left a field blank on the Group Deletion page.", 
                                                 "The group was not deleted.", "", "", 
                                                 userHash, responseBodyArrayList);
            } else {
                string sqlCommand = "";
                // Convert.ToInt32 throws a FormatException for non-numeric text. Only a numeric
                // string gets past this line.
                int iAffinityID = System.Convert.ToInt32(sAffinityID.ToString());
                // IDs below the built-in threshold lose their whole AffinityIndex row. At or above
                // it, the row stays and only OwnerID, TimeCreated and Title are blanked, so the
                // same ID can be reused later.
                if (iAffinityID < c.identityAffinityIDinAffinityIndexTable) {
                    // This is a user-defined group and can be deleted.
                    sqlCommand = "delete from AffinityIndex where AffinityID = " + iAffinityID;
                } else {
                    // This is a built-in group and cannot be deleted.  Instead, just zero out the Owner
                    // and clear the title and date.
                    sqlCommand = "update AffinityIndex set OwnerID = 0, TimeCreated = '', Title = '' where AffinityID = " + iAffinityID;
                }
                // The affected-row count is the only success signal. An ID with no matching row
                // gives 0 and the "Affinity Not Deleted" message.
                int iRecordsAffected = SubmitSQLExecuteNonQuery(sqlCommand, userHash);
                // The success page rebuilds the same frame as the delete form: cluster title
                // heading, a dialog with the confirmation, the manage menu, the current group menu
                // and the user options.
                if (iRecordsAffected != 0) {

                    int iCurrentAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
                    string sTitle = 
                           GetAffinityClusterTitle(iCurrentAffinityClusterID.ToString(), 
                                                   userHash, 
                                                   responseBodyArrayList);
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                    AppendHtmlHeadingWithStyle(sTitle, 1, "AffinityBoundingTable", 
                                               userHash, responseBodyArrayList);
                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
                    string sDialogText = "<span class=\"AffinityHeading3\">Affinity Deleted</span>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogText, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                    sDialogText = "The group was deleted as you requested.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogText, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);        
                    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
                    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);        
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
                    // Showing the manage menu again lets the user pick another action right away
                    // without going back.
                    DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList); 
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
                    DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
                                                              userHash, responseBodyArrayList);
         
                    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                    AppendHtmlOptionsForUserTypeAndLevel
                                      (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                } else {
                    // This branch runs only when the delete or update changed no rows. The
                    // blank-field case is handled earlier with its own message.
                    AppendHtmlTotalAffinityFeedbackMessage("Affinity Not Deleted", 
                                                     "An error has occured", 
                                                     "The affinity was not deleted", "", "", 
                                                     userHash, responseBodyArrayList);
                }
            }
        }

    }
}
