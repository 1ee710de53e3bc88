/*
 * Builds the form for replying to a threaded discussion forum or starting a subtopic in it. Stores
 * a submitted reply in the ThreadedForumMessages table. Builds the form for editing a stored
 * message. All three methods write HTML into responseBodyArrayList through the inherited table,
 * form and text helpers, and read per-request state (the HttpRequest, user ID, UniqueID) from
 * userHash. DisplayRespondToForumForm emits Title, Text, Format, ForumID and PostID fields that
 * RespondToForum reads back from the request, so those names must stay in step. RespondToForum
 * keeps each thread ordered by SortOrder with depth in PostLevel, places a reply right after the
 * replied-to message's subtree, then shows the thread again through ViewThread.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Serf
{
	public partial class Affinity : Utility
	{
		/// <summary>
		/// Renders one form for either a reply (bTitleFieldForNewTopic false) or a new subtopic
		/// with its own title field (true). With bThisIsDiscussionForumControl false, the method
		/// wraps the fields in its own post form and adds the affinity menu and user options at the
		/// end. With true, it emits no form tags and builds a postback button instead, so the
		/// caller must supply the enclosing form. iPostID is the message being answered and is
		/// echoed back in the PostID field.
		/// </summary>
		public void DisplayRespondToForumForm(int iPostID, bool bThisIsDiscussionForumControl, bool bTitleFieldForNewTopic, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// The forum and affinity come from the user's current state, not from the arguments.
			// The forum ID is later written into the ForumID field, which RespondToForum compares
			// with its own current forum.
			int iThreadedForumID = GetIDofCurrentThreadedForum(userHash, responseBodyArrayList);
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

			bool bDiscussionsAreThreaded = AreDiscussionsThreadedInThisAffinity( iAffinityID.ToString(), userHash );
			// When discussions in this affinity are not threaded, only a reply to a topic is
			// allowed, and a non-topic iPostID gets an error page instead of the form. The return
			// comes before any table is begun, so no half-open markup is left in the response.
			if ( bDiscussionsAreThreaded == false )
			{
				if ( PostIsTopicNotSubtopic( iPostID, iThreadedForumID, userHash ) == false )
				{
					AppendHtmlTotalAffinityFeedbackMessage("Respond to a Forum Discussion", "You have asked to create a subtopic,", "but subtopics are not allowed in this forum.", "Click your browser's Back button and choose another option.", "If you keep getting this error, please inform your system administrator.", userHash, responseBodyArrayList);
					return;
				}
			}
			string forumTitle = GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);

			// Opens the outer bounding table. Every Begin call from here on must be closed by a
			// matching Conclude call further down, including the branch-dependent closing at the
			// very end.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			
			string affinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);
			AppendHtmlAffinityHeadingsWithStyle( iAffinityID, "Group", affinityTitle, "Discussion", forumTitle, "AffinityBoundingTable", userHash, responseBodyArrayList );

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			if ( bThisIsDiscussionForumControl == false )
			{
				// The form posts to the respondToForum page at the configured address. The
				// #Bookmark fragment matches the target the postback button uses in the other
				// mode.
				string sIPAddress = c.sMyIPAddress;
				BeginHtmlForm("post", true, sIPAddress + "/Default.aspx?respondToForum#Bookmark", responseBodyArrayList);
			}
			
			// This one string variable is reused for each prompt below, switching its wording
			// between the reply and subtopic cases.
			string sResponseToDiscussion = "<span class=\"AffinityHeading3\">Write a Reply</span>";
			if ( bTitleFieldForNewTopic == true )
			{
				sResponseToDiscussion = "<span class=\"AffinityHeading3\">Create a New Subtopic</span>";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponseToDiscussion, false, responseBodyArrayList);
			
			//Supply title field.
			if (bTitleFieldForNewTopic == true)
			{
				// Closes the cell opened by the inner dialog table, so the title prompt and the
				// title field each get a row of their own.
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the field below, enter the title of the subtopic you want to create.", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				// The field is named Title, which RespondToForum reads from the request as the
				// subject. It starts empty because the value argument is null.
				AppendHtmlField("", 1, "Title", null, 30, 80, true, responseBodyArrayList);
			}

			//Text field. 
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			// These two closings end whichever cell is open at this point: the heading cell for a
			// reply, or the title-field cell for a subtopic.
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			// The prompt and the text area sit in a nested sub-table, which
			// ConcludeHtmlTableWithStyle closes before the outer cell and row are closed.
			BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			sResponseToDiscussion = "Enter the text of the reply in the box below. The text may contain HTML tags.";
			if (bTitleFieldForNewTopic == true)
			{
				sResponseToDiscussion = "Since you are starting a new subtopic, you get to write the first message. Enter the message in the box below. The message may contain HTML tags.";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponseToDiscussion, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			// The text area is named Text, the request field that RespondToForum takes as the
			// message body and rejects when empty.
			AppendHtmlTextArea( "Text", 8, 70, null, true, false, userHash, responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			//Have the user indicate how she wishes this text to flow onto the screen at her option.
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			sResponseToDiscussion = "In what format do you want the reply to flow onto the screen?";
			if (bTitleFieldForNewTopic == true)
			{
				sResponseToDiscussion = "In what format do you want the subtopic to flow onto the screen?";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponseToDiscussion, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			// The default format comes from the user's TextBoxDefaultFormatting entry, which must
			// hold a string for the cast to succeed. Without that entry, the plain-text choice is
			// preselected.
			string sDefaultTextBoxFormatting = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
			if ( userHash.ContainsKey("TextBoxDefaultFormatting") == true )
			{
				sDefaultTextBoxFormatting = (string)userHash["TextBoxDefaultFormatting"];
			}
			// Each button is checked only when the preference equals its paired TEXT_BOX_EDITING
			// constant, so a stored value matching none of the three leaves every button
			// unchecked. The values the buttons submit are THREADEDFORUMMESSAGE_FORMATTING
			// constants, which RespondToForum parses as an integer and stores.
			bool bThisOneOnlyIsChecked = false;
			if ( sDefaultTextBoxFormatting == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString() )
			{
				bThisOneOnlyIsChecked = true;
			}
			// All three buttons share the name Format, so the browser submits only the value of
			// the selected one.
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bThisOneOnlyIsChecked, "Plain text (preserves carriage returns)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			bThisOneOnlyIsChecked = false;
			if ( sDefaultTextBoxFormatting == c.TEXT_BOX_EDITING_PREFORMATTED.ToString() )
			{
				bThisOneOnlyIsChecked = true;
			}
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bThisOneOnlyIsChecked, "Preformatted (preserves all formatting)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			bThisOneOnlyIsChecked = false;
			if ( sDefaultTextBoxFormatting == c.TEXT_BOX_EDITING_HTML.ToString() )
			{
				bThisOneOnlyIsChecked = true;
			}
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bThisOneOnlyIsChecked, "HTML (ignores carriage returns)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			//Provide Submit button.
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			sResponseToDiscussion = "Click the Reply button to enter this reply,<br>or scroll down for other options.";
			if (bTitleFieldForNewTopic == true)
			{
				sResponseToDiscussion = "Click the Create button to create this subtopic,<br>or scroll down for other options.";
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponseToDiscussion, false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			// Inside the discussion forum control, the button posts back using the UniqueID kept
			// in userHash, naming the respondToForum#Bookmark target. Otherwise it is a plain
			// submit for the form opened above.
			if ( bThisIsDiscussionForumControl == true )
			{
				string sUniqueID = (string)userHash["UniqueID"];
				if (bTitleFieldForNewTopic == true)
				{
					AppendHtmlSubmitButtonForPostback("Create", false, sUniqueID, "respondToForum#Bookmark", responseBodyArrayList);
				}
				else
				{
					AppendHtmlSubmitButtonForPostback("Reply", false, sUniqueID, "respondToForum#Bookmark", responseBodyArrayList);
				}
			}
			else
			{
				if (bTitleFieldForNewTopic == true)
				{
					AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
				}
				else
				{
					AppendHtmlSubmitButton("Reply", false, responseBodyArrayList);
				}
			}

			//Finish form by submitting original ForumID and PostID.
			AppendHtmlField(null, 3, "ForumID", iThreadedForumID.ToString(), 0, 0, false, responseBodyArrayList);

			// PostID carries iPostID back so RespondToForum knows which message the reply attaches
			// to. ForumID above lets it refuse a form drawn for a forum the user is no longer in.
			AppendHtmlField(null, 3, "PostID", iPostID.ToString(), 0, 0, false, responseBodyArrayList);

			//Force no Title field on minimal form.
			if ( bTitleFieldForNewTopic == false )
			{
				// A reply form has no visible title field. This empty Title makes RespondToForum
				// read an empty string rather than null for the subject.
				AppendHtmlField(null, 3, "Title", "", 0, 0, false, responseBodyArrayList);
			}

			// The form is closed only in the mode where this method opened it.
			if ( bThisIsDiscussionForumControl == false )
			{
				ConcludeHtmlForm(true, responseBodyArrayList);
			}
			// Closes the inner dialog table, the dialog table and the bounding-table cell and row,
			// in reverse order of opening, before a fresh bounding-table row holds the menus.
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Only the standalone page adds the affinity menu and the user-level options after
			// closing the bounding table. The control mode just closes the table.
			if ( bThisIsDiscussionForumControl == false )
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);				
				AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
			}
			else
			{
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);				
			}
		}

		/// <summary>
		/// Handles the posted reply form: it validates the fields, works out where the new message
		/// belongs in the thread, inserts it and redraws the thread. Every failed check writes a
		/// feedback page and returns before any row is written or moved.
		/// </summary>
		public void RespondToForum(bool bThisIsDiscussionForumControl, bool bTitleFieldForNewTopic, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iThreadedForumID = GetIDofCurrentThreadedForum(userHash, responseBodyArrayList);

			// The fields come from the HttpRequest stored in userHash. Its indexer looks a name up
			// across the query string, form, cookies and server variables, and yields null when
			// the name is absent.
			HttpRequest response = (HttpRequest)(userHash["HttpRequest"]);
			string sTitle = response["Title"];
			string sMessage = response["Text"];
			string sForumMessageFormatting = response["Format"];
			string sForumID = response["ForumID"];
			string sPostID = response["PostID"];
			
			//First, check for improper input, i.e. null parameters.
			if ( sMessage == null || sMessage.CompareTo("") == 0 || sForumMessageFormatting == null || sForumMessageFormatting.CompareTo("") == 0 )
			{
				// Title is not required here, because reply forms always post an empty Title.
				AppendHtmlTotalAffinityFeedbackMessage("Respond to a Forum Discussion", "A field was left blank on the forum response form.", "The response cannot be created.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// The ForumID posted by the form must equal the forum in the user's current state.
			// This keeps a form drawn in one forum from writing into another.
			if ( iThreadedForumID != Convert.ToInt32(sForumID) )
			{
				AppendHtmlTotalAffinityFeedbackMessage("Respond to a Forum Discussion", "The form is trying to respond to a forum", "that you are not in. You need to enter the forum", "before you can write messages in it.", "", userHash, responseBodyArrayList);
				return;
			}

			//Only whole numbers may go into the SQL statements below.
			int iPostIDValue, iFormattingValue;
			// A PostID or Format that does not parse as an Int32 gets the same blank-field message
			// as a missing value.
			if ( Int32.TryParse(sPostID, out iPostIDValue) == false || Int32.TryParse(sForumMessageFormatting, out iFormattingValue) == false )
			{
				AppendHtmlTotalAffinityFeedbackMessage("Respond to a Forum Discussion", "A field was left blank on the forum response form.", "The response cannot be created.", "", "", userHash, responseBodyArrayList);
				return;
			}

			// ID is written into the new row as its author, and the cast needs userHash to hold an
			// int there.
			int iUserID = (int)userHash["ID"];
			int iLevel = (int)userHash["Level"];
			// iID is written as the PostID of the new row in every insert branch below, and is
			// passed to ViewThread afterwards.
			int iID = GetIdentityForColumnInTable("ThreadedForumMessages", "PostID", userHash, responseBodyArrayList);

			//Next, verify that a response is not a potential threat.
			string sError = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList);
			// Any non-null result from VerifyHtmlInString is treated as an error, and its text is
			// shown to the user. The title is checked before the message, so a bad title is
			// reported first.
			if ( sError != null )
			{
				AppendHtmlTotalAffinityFeedbackMessage("Response Not Inserted", "The response was not inserted because the title contains a syntax error.", "The error message reads as follows:", sError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			sError = VerifyHtmlInString(sMessage, userHash, responseBodyArrayList);
			if ( sError != null )
			{
				AppendHtmlTotalAffinityFeedbackMessage("Response Not Inserted", "The response was not inserted because the text contains a syntax error.", "The error message reads as follows:", sError, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
				return;
			}

			//Next, in all clauses below, insert the response accordingly.
			JavaDate jDate = new JavaDate();
			// iResultCode takes the row count of the last SubmitSQLExecuteNonQuery. After an
			// insert, 0 is treated as failure.
			int iResultCode = 0;
			string sResponseToForum = "";

			/////Internationalizing resulting from the following change. //5-26-04 91.1.U7.0///////////////////////////////////////////////////////////
			sMessage = ConvertCriticalCharsToHtmlHexCodes(sMessage);

			//Check for blowing the capacity of the Messages field in the database.
			if (sMessage.Length > 7999)
			{
				// The length measured is that of the converted text, which is the text that gets
				// stored. 7999 characters pass and 8000 are refused.
				AppendHtmlTotalAffinityFeedbackMessage("Message Is Too Long", "The message you wrote exceeds the limit of 8,000 characters.", "Please write a shorter message, and if you must write more,", "put the additional text into a reply to the message.", "Click your browser's Back button to shorten the message.", userHash, responseBodyArrayList);
				return;
			}

			//Lastly, find the ultimate parent of the thread, because the reply must get inserted into the same thread.
			int iOriginalPostID = -1;
			// Looks for the SortOrder 1 row of a thread whose ThreadID equals the replied-to
			// PostID. If none exists, o is null and iOriginalPostID stays -1. Case 1 runs only
			// when the returned PostID equals the replied-to PostID, which means the reply targets
			// the first message of its thread.
			string sIsThisParentMessageTheOriginalPostID = "select PostID from ThreadedForumMessages where ThreadedForumID = " + iThreadedForumID + " and ThreadID = " + iPostIDValue + " and SortOrder = 1";
			Object o = (Object)SubmitSqlExecuteScalar(sIsThisParentMessageTheOriginalPostID, userHash);
			if ( o != null )
			{
				iOriginalPostID = (int)o;
			}

			int iPostLevel = -1, iThreadID = -1, iSortOrder = -1;
			// Reads the depth, thread and position of the replied-to message. Because the forum is
			// part of the condition, a PostID from another forum finds no row and the reply is
			// refused below.
			string sGetThisThreadedForumMessageRow = "select PostLevel, ThreadID, SortOrder from ThreadedForumMessages where PostID = " + iPostIDValue + " and ThreadedForumID = " + iThreadedForumID;
			SqlDataReader dataReader1 = SubmitSqlExecuteReader(sGetThisThreadedForumMessageRow, true, userHash);
			if ( dataReader1 != null )
			{
				// Closing the reader before returning or continuing frees it for the later
				// queries.
				if ( dataReader1.Read() == false )
				{
					dataReader1.Close();
					AppendHtmlTotalAffinityFeedbackMessage("Respond to a Forum Discussion", "The message you are replying to could not be found", "in the forum you are in.", "The response cannot be created.", "", userHash, responseBodyArrayList);
					return;
				}
				iPostLevel = (int)dataReader1["PostLevel"];
				iThreadID = (int)dataReader1["ThreadID"];
				iSortOrder = (int)dataReader1["SortOrder"];
				dataReader1.Close();
			}

			//Case 1: Add a reply at the end of a thread. 
			//This code begins by responding to the original post.
			if (iOriginalPostID == iPostIDValue)
			{
				// A reply to the thread's first message always goes to the very end of the thread
				// at PostLevel 2. Example: if the thread's largest SortOrder is 6, the new row
				// gets 7. If max returns nothing, -1 + 1 gives 0.
				int iMaxSortOrderINCLUDINGThisThreadOnly = -1;
				string sGetMaxSortOrderINCLUDINGThisThreadOnly = "select max(sortorder) from ThreadedForumMessages where ThreadID = ";
				sGetMaxSortOrderINCLUDINGThisThreadOnly = sGetMaxSortOrderINCLUDINGThisThreadOnly + iThreadID;
				o = (Object)SubmitSqlExecuteScalar(sGetMaxSortOrderINCLUDINGThisThreadOnly, userHash);
				if ( o != null )
				{
					iMaxSortOrderINCLUDINGThisThreadOnly = (int)o;
				}

				//Notice that ParentID is assigned iOriginalPostID, which is the same as ThreadID.
				sResponseToForum = "insert into ThreadedForumMessages values (" + iID + ", " + iThreadedForumID + ", " + iThreadID + ", " + iThreadID + ", 2, " + (iMaxSortOrderINCLUDINGThisThreadOnly+1) + ", " + iUserID + ", " + iFormattingValue + ", '" + jDate.getTime() + "', '" + EscapeSqlText(ConvertCriticalCharsToHtmlHexCodes(sTitle)) + "', '" + EscapeSqlText(sMessage) + "')";
				iResultCode = SubmitSQLExecuteNonQuery(sResponseToForum, userHash);
				// A zero row count ends with an error page and skips the redraw of the thread.
				if (iResultCode == 0)
				{
					AppendHtmlTotalAffinityFeedbackMessage("Response Not Entered", "The response could not be inserted into the database.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
					return;
				}
			}
			else
			{
				//Case 2: If a message at the same or a higher level follows this message in the thread,
				//make room in front of that message and insert the reply there.
				bool bTreeRootAhead = false;
				// A later message in the same thread at the same depth or shallower marks where
				// the replied-to message's subtree ends. The query selects whole rows, and only
				// whether a result comes back is tested.
				string sTreeRootAhead = "Select * from ThreadedForumMessages where PostLevel <= " + iPostLevel + " and SortOrder > " + iSortOrder + " and ThreadID = " + iThreadID;
				o = (Object)SubmitSqlExecuteScalar(sTreeRootAhead, userHash);
				if ( o != null )
				{
					bTreeRootAhead = true;
				}
				if (bTreeRootAhead == true)
				{
					int iSmallestSortOrderLargerThanBaseNodeFoundSofar = -1;
					// The smallest such SortOrder is the slot for the reply. Example: a thread
					// holds 1 root (level 1), 2 reply A (level 2), 3 A's child (level 3), 4 reply
					// B (level 2). Replying to A (level 2, SortOrder 2) finds only B, so the
					// minimum is 4.
					string sFindCurrentSmallest = "select Min(SortOrder) from ThreadedForumMessages where PostLevel <= " + iPostLevel + " and SortOrder > " + iSortOrder + " and ThreadID = " + iThreadID;
					o = (Object)SubmitSqlExecuteScalar(sFindCurrentSmallest, userHash);
					if ( o != null )
					{
						iSmallestSortOrderLargerThanBaseNodeFoundSofar = (int)o;
					}
					// Every row from that slot on moves down by one, so in the example B goes from
					// 4 to 5. The shift must run before the insert; otherwise the update would
					// move the new row as well.
					sResponseToForum = "update ThreadedForumMessages set SortOrder = SortOrder + 1 where ThreadID = " + iThreadID + " and SortOrder >= " + iSmallestSortOrderLargerThanBaseNodeFoundSofar;
					iResultCode = SubmitSQLExecuteNonQuery(sResponseToForum, userHash);
					
					// The new row takes the freed slot, 4 in the example, right after A's child.
					// Its ParentID is the replied-to PostID and its depth is one more than that
					// message's level, 3 here.
					sResponseToForum = "insert into ThreadedForumMessages values (" + iID + ", " + iThreadedForumID + ", " + iThreadID + ", " + iPostIDValue + ", " + (iPostLevel+1) + ", " + iSmallestSortOrderLargerThanBaseNodeFoundSofar + ", " + iUserID + ", " + iFormattingValue + ", '" + jDate.getTime() + "', '" + EscapeSqlText(ConvertCriticalCharsToHtmlHexCodes(sTitle)) + "', '" + EscapeSqlText(sMessage) + "')";
					iResultCode = SubmitSQLExecuteNonQuery(sResponseToForum, userHash);
					if (iResultCode == 0)
					{
						AppendHtmlTotalAffinityFeedbackMessage("Response Not Entered", "The response could not be inserted into the database.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
						return;
					}
				}
				else
				{
					// Nothing later at this depth or shallower means the replied-to subtree runs
					// to the end of the thread, so the reply is appended. Example: replying to B
					// at SortOrder 4 in the thread above finds nothing after it, so the new row
					// gets SortOrder 5 at level 3.
					int iMaxSortOrderINCLUDINGThisThreadOnly = -1;
					string sGetMaxSortOrderINCLUDINGThisThreadOnly = "select max(sortorder) from ThreadedForumMessages where ThreadID = ";
					sGetMaxSortOrderINCLUDINGThisThreadOnly = sGetMaxSortOrderINCLUDINGThisThreadOnly + iThreadID;
					o = (Object)SubmitSqlExecuteScalar(sGetMaxSortOrderINCLUDINGThisThreadOnly, userHash);
					if ( o != null )
					{
						iMaxSortOrderINCLUDINGThisThreadOnly = (int)o;
					}
					// Same positional layout as the other inserts, with the replied-to PostID as
					// parent and the thread's largest SortOrder plus one as position.
					sResponseToForum = "insert into ThreadedForumMessages values (" + iID + ", " + iThreadedForumID + ", " + iThreadID + ", " + iPostIDValue + ", " + (iPostLevel+1) + ", " + (iMaxSortOrderINCLUDINGThisThreadOnly+1) + ", " + iUserID + ", " + iFormattingValue + ", '" + jDate.getTime() + "', '" + EscapeSqlText(ConvertCriticalCharsToHtmlHexCodes(sTitle)) + "', '" + EscapeSqlText(sMessage) + "')";
					iResultCode = SubmitSQLExecuteNonQuery(sResponseToForum, userHash);
					if (iResultCode == 0)
					{
						AppendHtmlTotalAffinityFeedbackMessage("Response Not Entered", "The response could not be inserted into the database.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
						return;
					}
				}
			}

			//Pull the thread again.
			ViewThread(iThreadID, iID, bThisIsDiscussionForumControl, userHash, responseBodyArrayList);
		}

		//Doubles single quotes so the text stays inside a SQL string literal.
		private static string EscapeSqlText(string sText)
		{
			// Null passes through as null. For example, it's becomes it''s, which SQL reads back
			// as a single quote.
			return sText == null ? null : sText.Replace("'", "''");
		}

		/// <summary>
		/// Renders a form prefilled with a stored message for editing, posting to the
		/// editThreadedForumMessage page. If sPostID does not parse, no query runs and the form is
		/// drawn with empty text, a ThreadID of -1 and no format selected. A PostID that parses but
		/// matches no row gets an error page instead of the form.
		/// </summary>
		public void DisplayEditThreadedForumMessageForm(string sPostID, bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			string affinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

			int iForumID = GetIDofCurrentThreadedForum(userHash, responseBodyArrayList);
			string forumTitle = GetThreadedDiscussionTitle(iForumID.ToString(), userHash, responseBodyArrayList);

			string sTitle = "";
			string sMessage = "";

			int iThreadID = -1;
			int iFormatting = -1;

			SqlDataReader dataReader = null;
			int iPostIDValue;
			// TryParse limits what reaches the query text to a whole number.
			if ( Int32.TryParse(sPostID, out iPostIDValue) == true )
			{
				string sGetThreadedForumMessageAsString = "select * from ThreadedForumMessages where PostID = " + iPostIDValue;
				dataReader = SubmitSqlExecuteReader(sGetThreadedForumMessageAsString, true, userHash);
			}
			if ( dataReader != null )
			{
				// The reader is closed before the error page is written, since the method returns
				// here.
				if ( dataReader.Read() == false )
				{
					dataReader.Close();
					AppendHtmlTotalAffinityFeedbackMessage("Edit a Forum Message", "The message you asked to edit could not be found.", "", "", "", userHash, responseBodyArrayList);
					return;
				}
				
				iThreadID = (int)dataReader["ThreadID"];
				int iParentID = (int)dataReader["ParentID"];
				int iPostLevel = (int)dataReader["PostLevel"];
				int iSortOrder = (int)dataReader["SortOrder"];
				int iUserID = (int)dataReader["UserID"];
				iFormatting = (int)dataReader["Formatting"];
				string timeCreated = (string)dataReader["TimeCreated"];
				// Subject and Message were stored in HTML code form by RespondToForum. Each is
				// converted back to characters before it fills a field.
				sTitle = (string)dataReader["Subject"];
				/////Internationalizing resulting from the following change. //5-26-04 91.1.U7.0///////////////////////////////////////////////////////////
				sTitle = ConvertHtmlHexCodesToChars(sTitle, false);
				sMessage = (string)dataReader["Message"];
				/////Internationalizing resulting from the following change. //5-26-04 91.1.U7.0///////////////////////////////////////////////////////////
				sMessage = ConvertHtmlHexCodesToChars(sMessage, false);

				// The reader is closed before any HTML is written, and only the values copied into
				// locals are used after this.
				dataReader.Close();
			}

			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
			AppendHtmlAffinityHeadingsWithStyle( iAffinityID, "Group", affinityTitle, "Discussion", forumTitle, "AffinityBoundingTable", userHash, responseBodyArrayList );

			AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
			
			BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
			
			BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

			if ( bThisIsDiscussionForumControl == false )
			{
				string sIPAddress = c.sMyIPAddress;
				BeginHtmlForm("post", true, sIPAddress + "/Default.aspx?editThreadedForumMessage#Bookmark", responseBodyArrayList);
			}
			
			string sPrompt = "<span class=\"AffinityHeading3\">Edit Message in Discussion Forum<br>\"" + forumTitle + "\"</span>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPrompt, false, responseBodyArrayList);
			
			//Supply title field.
			if ( sTitle.Trim().CompareTo("") != 0 )
			{
				// The title field appears only when the stored subject is not blank. Messages
				// stored with an empty Title, as replies are, get no title field, and their edit
				// form posts no Title.
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the following field, enter the title of the message.", false, responseBodyArrayList);
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
				BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
				BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
				AppendHtmlField("", 1, "Title", sTitle, 20, 80, true, responseBodyArrayList);
			}

			//Text field. 
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			// These closings end the heading cell or, when it was shown, the title-field cell.
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the message in the box below.  The message may contain HTML tags.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			// The text area is named Text as in the reply form and starts with the converted
			// stored message.
			AppendHtmlTextArea( "Text", 8, 70, sMessage, true, false, userHash, responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			
			//Have the user indicate how she wishes this text to flow onto the screen at her option.
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your message to flow onto the screen?", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			// Here the stored Formatting code is compared directly with the
			// THREADEDFORUMMESSAGE_FORMATTING constants. With iFormatting still at -1 because no
			// row was read, none of the three is checked.
			bool bThisOneOnlyIsChecked = false;
			if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT )
			{
				bThisOneOnlyIsChecked = true;
			}
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bThisOneOnlyIsChecked, "Plain text (preserves carriage returns)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			bThisOneOnlyIsChecked = false;
			if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED )
			{
				bThisOneOnlyIsChecked = true;
			}
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bThisOneOnlyIsChecked, "Preformatted (preserves all formatting)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
			bThisOneOnlyIsChecked = false;
			if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_HTML )
			{
				bThisOneOnlyIsChecked = true;
			}
			AppendHtmlRadioButton( "Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bThisOneOnlyIsChecked, "HTML (ignores carriage returns)", responseBodyArrayList );
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			//Provide Submit button.
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Update button to enter this modified message, or scroll down for other options.", false, responseBodyArrayList);
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
			// Inside the discussion forum control, the Update button posts back with the UniqueID
			// from userHash. Otherwise it submits the form opened above.
			if ( bThisIsDiscussionForumControl == true )
			{
				string sUniqueID = (string)userHash["UniqueID"];
				AppendHtmlSubmitButtonForPostback("Update", false, sUniqueID, "editThreadedForumMessage#Bookmark", responseBodyArrayList);
			}
			else
			{
				AppendHtmlSubmitButton("Update", false, responseBodyArrayList);
			}

			//Finish form by submitting original ForumID, PostID and ThreadID.
			AppendHtmlField(null, 3, "ForumID", iForumID.ToString(), 0, 0, true, responseBodyArrayList);

			// PostID is echoed exactly as received rather than as the parsed integer. ThreadID is
			// -1 when no row was read.
			AppendHtmlField(null, 3, "PostID", sPostID, 0, 0, true, responseBodyArrayList);

			AppendHtmlField(null, 3, "ThreadID", iThreadID.ToString(), 0, 0, true, responseBodyArrayList);

			// As in the reply form, the form is closed only when this method opened it, and the
			// tables close in reverse order of opening.
			if ( bThisIsDiscussionForumControl == false )
			{
				ConcludeHtmlForm(true, responseBodyArrayList);
			}
			ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
			ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
			DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);

			// Only the standalone page adds the affinity menu and user-level options. The control
			// mode just closes the bounding table.
			if ( bThisIsDiscussionForumControl == false )
			{
				AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);				
				AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
			}
			else
			{
				ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);				
			}
		}
	}
}
