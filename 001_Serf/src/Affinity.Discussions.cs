/*
 * Renders a discussion forum's messages as nested HTML tables appended to responseBodyArrayList,
 * either listed newest first or as a table of contents grouped by thread. Both listings read
 * ThreadedForumMessages for one forum and show each message's author and local time. Each links
 * the message through ThreadedForumLink to its place in the ViewThread page. The Begin and
 * Conclude calls must balance: a full page opens a bounding table row for the headings, a second
 * row for the list, and DisplayThreadedForumMenus closes the bounding table.
 * bThisIsDiscussionForumControl turns links into postbacks and drops the affinity menu and
 * options.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf
{
	/// <summary>
	/// A discussion forum's table of contents and its listing by date, beside the listing by
	/// author (SortDiscussionByAuthor) and the thread view (ViewThread) of Affinity.ViewThread.cs.
	/// </summary>
	public partial class Affinity : Utility
	{
		//<summary> Lists the messages of a forum, newest first, each linked to its place in its thread.
		public void SortDiscussionByDate(int iThreadedForumID, bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			string sResponse = "";

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

			int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
			string sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);

			AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sAffinityTitle, "Discussion", sForumTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);

			sResponse = "<p>The sorted table of contents below lists the messages by date, the newest first. "
						+ "Click a message to jump to its place in the discussion.";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

			// Ends the heading row; the list goes in a second row of the same bounding table,
			// which stays open until DisplayThreadedForumMenus closes it.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

			// The first entry is written into this plain column; each later entry closes the
			// column before it and opens its own, so after the loop exactly one column and row are
			// left to close.
			BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);

			// TimeCreated holds JavaDate milliseconds as text of the same length, so it sorts as text.
			string sSQL = "Select PostID, ThreadID, UserID, TimeCreated, Subject from ThreadedForumMessages"
						+ " where ThreadedForumID = @p0"
						+ " order by TimeCreated desc, PostID desc";

			// A null reader skips the loop, but the lister table opened above is still closed
			// below, giving an empty list.
			SqlDataReader MyReader = SubmitSqlExecuteReader(sSQL, true, userHash, iThreadedForumID);
			if (MyReader != null)
			{
				int li = 0;
				// bStriped starts true and flips after use, so the second entry is striped, the
				// third plain, the fourth striped; the first keeps the unstriped column opened
				// above.
				bool bStriped = true;
				while (MyReader.Read())
				{
					int iPostID = (Int32)MyReader["PostID"];
					int iThreadID = (Int32)MyReader["ThreadID"];
					int iPostUserID = (Int32)MyReader["UserID"];
					string sTimeCreated = (string)MyReader["TimeCreated"];
					string sSubject = (string)MyReader["Subject"];

					if (li > 0)
					{
						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
						string sRowStyle = bStriped ? "AffinityInnerListerLeftBorderGrayDashedStriped" : "AffinityInnerListerLeftBorderGrayDashed";
						BeginHtmlRowWithStyle(sRowStyle, userHash, responseBodyArrayList);
						BeginHtmlColumnWithStyle(sRowStyle, userHash, responseBodyArrayList);
						bStriped = !bStriped;
					}

					// Each message is its own small table of two rows: date and author on the
					// first, the subject link on the second.
					BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);

					// TimeCreated is milliseconds held as text; Convert.ToInt64 throws on anything
					// that is not a whole number.
					JavaDate jTime = new JavaDate(Convert.ToInt64(sTimeCreated));
					sResponse = jTime.toLocaleString() + "&nbsp;&nbsp;" + GetUserNameToDisplay(iPostUserID.ToString(), userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
					BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

					// A blank subject would leave the link with no text to click.
					if (sSubject.Trim().Length == 0)
						sSubject = "Reply";
					// The command names thread and post, so thread 12, post 40 gives
					// ViewThread.12.40#bookmark, letting the thread view open at that message.
					sResponse = "<a class=\"SortByDateEntry\" href=\"" + ThreadedForumLink("ViewThread." + iThreadID + "." + iPostID + "#bookmark", bThisIsDiscussionForumControl, userHash) + "\">"
								+ ConvertHtmlHexCodesToChars(sSubject.Trim(), false) + "</a><br>";
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
					li++;
				}
				MyReader.Close();
			}

			// Closes, innermost first, the lister column, row and table, then the second bounding
			// row; the bounding table itself stays open for the menus.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			DisplayThreadedForumMenus(true, bThisIsDiscussionForumControl, userHash, responseBodyArrayList);
		}

		//<summary> The href of a forum command: a postback in the discussion forum control, a Default.aspx link elsewhere.
		private string ThreadedForumLink(string sCommand, bool bThisIsDiscussionForumControl, Hashtable userHash)
		{
			// Inside the control, the command becomes the postback argument of the control whose
			// ID is userHash["UniqueID"]. Elsewhere it becomes the query string, e.g.
			// Default.aspx?StartDiscussionThread.
			if (bThisIsDiscussionForumControl)
				return "javascript:__doPostBack('" + (string)userHash["UniqueID"] + "','" + sCommand + "')";
			return c.sMyIPAddress + "/Default.aspx?" + sCommand;
		}

		//<summary> Closes a forum page with the discussion menu and, outside the control, the affinity menu and the options.
		private void DisplayThreadedForumMenus(bool bDisplayMenus, bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// With menus off, nothing is added and only the bounding table is closed.
			if (bDisplayMenus)
			{
				BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
				DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);
				if (!bThisIsDiscussionForumControl)
				{
					AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
					DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				}
			}
			// Runs whether or not menus are shown, because both callers here leave the bounding
			// table open; the options are appended after it, outside the table.
			ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
			if (bDisplayMenus && !bThisIsDiscussionForumControl)
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		//<summary> A forum's table of contents: its topics (bDisplayTopics) or every message indented by level, each linked to its thread.
		//<summary> bListOnly writes the list alone, inside a page of the caller's (the forum list); bDisplayMenus closes a page of its own with the menus.
		public void ViewThreadedForumTableOfContents(bool bSkipDefaultWelcome, bool bListOnly, bool bDisplayTopics, bool bDisplayMenus,
			int iThreadedForumID, bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string sHTML = "";

			// In list-only mode the caller owns the page and its tables, so no bounding row,
			// headings or welcome are written and nothing is closed at the end.
			if (!bListOnly)
			{
				string sAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
				string sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);

				BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
				AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sAffinityTitle, "Discussion", sForumTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);

				if (!bSkipDefaultWelcome)
				{
					// A welcome set with EditThisDiscussionWelcome replaces the default text.
					sHTML = GetValueOfThreadedForumProperty(c.THREADED_FORUM_PROPERTY_WELCOME_TEXT, iThreadedForumID.ToString(), userHash, responseBodyArrayList);
					// The property getter returns "-1" when the forum has no welcome text stored,
					// and the default text is used then.
					if (sHTML.Equals("-1"))
						sHTML = "<p>Printed below is the table of contents of this discussion. Click a topic to read it, "
							+ "or scroll down to start a new topic or for other options.";
					else
						sHTML = ConvertHtmlHexCodesToChars(sHTML, false);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
				}

				// Ends the heading row and opens the row and column that hold the list, matching
				// the pair closed before the menus.
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
			}

			string sSQL = "select PostID, ThreadID, PostLevel, UserID, TimeCreated, Subject from ThreadedForumMessages"
						+ " where ThreadedForumID = @p0";
			// Topics are the posts at level 1; without this filter every reply is listed too,
			// indented below its topic.
			if (bDisplayTopics)
				sSQL += " and PostLevel = 1";
			// Sorting by ThreadID and then SortOrder keeps each thread's messages together in
			// their stored order, threads following one another by ID.
			sSQL += " order by ThreadID, SortOrder";

			int iCount = 0;
			SqlDataReader MyReader = SubmitSqlExecuteReader(sSQL, true, userHash, iThreadedForumID);
			if (MyReader != null)
			{
				while (MyReader.Read())
				{
					// The table is opened only on the first row read, so an empty forum writes a
					// message instead of an empty table.
					if (iCount == 0)
						BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
					int iPostID = (Int32)MyReader["PostID"];
					int iThreadID = (Int32)MyReader["ThreadID"];
					int iPostLevel = (Int32)MyReader["PostLevel"];
					int iPostUserID = (Int32)MyReader["UserID"];
					string sTimeCreated = (string)MyReader["TimeCreated"];
					string sSubject = (string)MyReader["Subject"];
					if (sSubject.Trim().Length == 0)
						sSubject = (iPostLevel == 1) ? "Untitled" : "Reply";

					BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
					// Only the first row lacks the dotted border, so the dots fall between rows.
					BeginHtmlColumnWithStyle(iCount > 0 ? "AffinityListerTableLeftDotted" : "AffinityListerTableLeft", userHash, responseBodyArrayList);
					sHTML = "";
					// Indents four non-breaking spaces per level above 1: level 1 gets none, level
					// 3 gets eight.
					for (int i = 1; i < iPostLevel; i++)
						sHTML += "&nbsp;&nbsp;&nbsp;&nbsp;";
					sHTML += "<a class=\"AffinityListerTable\" href=\"" + ThreadedForumLink("ViewThread." + iThreadID + "." + iPostID + "#bookmark", bThisIsDiscussionForumControl, userHash) + "\">"
						+ ConvertHtmlHexCodesToChars(sSubject.Trim(), false) + "</a>"
						+ "&nbsp;&nbsp;" + GetUserNameToDisplay(iPostUserID.ToString(), userHash, responseBodyArrayList)
						+ ", " + new JavaDate(Convert.ToInt64(sTimeCreated)).toLocaleString();
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
					iCount++;
				}
				MyReader.Close();
			}

			if (iCount > 0)
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			else
			{
				sHTML = "There are no topics in this discussion yet.";
				// The start-topic link refers to the menus "listed below", which a list-only page
				// does not write.
				if (!bListOnly)
					sHTML += " To start one, click the option to <a class=\"DiscussionMessageUserOptions\" href=\""
						+ ThreadedForumLink("StartDiscussionThread", bThisIsDiscussionForumControl, userHash) + "\">start a new topic</a> listed below.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTML, false, responseBodyArrayList);
			}

			if (bListOnly)
				return;

			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			// With bDisplayMenus false, this call still closes the bounding table that was opened
			// for the headings.
			DisplayThreadedForumMenus(bDisplayMenus, bThisIsDiscussionForumControl, userHash, responseBodyArrayList);
		}
	}
}
