/*
 * Renders two HTML views of a threaded discussion forum into responseBodyArrayList: a flat listing
 * of one forum's messages ordered by author surname, and a nested view of one thread. Both methods
 * open a bounding row and column with BeginHtmlAffinityBoundingTableRowAndFirstColumn, append
 * markup through paired Begin and Conclude helpers, then close that structure and add a discussion
 * menu. The group menu and user options are added only when not running as the discussion-forum
 * control. ViewThread resolves the forum that owns the thread and denies access when that forum is
 * not tied to the current group. It then records the latest hit and walks the thread's rows in
 * SortOrder, keeping per-level counters to number and nest replies, with
 * GetTopicNumberOfDiscussionThread supplying the starting topic number.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web.Mail;
using System.Web.UI.HtmlControls;

namespace Serf
{
	/// <summary>
	/// For description of this class see comments at beginning of DefaultBase.cs 
	/// </summary>
	public partial class Affinity: Utility
	{
		/// <summary>
		/// Builds the author-sorted contents page for one forum. A forum ID of -1 yields only a
		/// notice; otherwise each message becomes a two-line entry (author name, then a subject
		/// link back into the threaded view), with alternating row styles.
		/// </summary>
		public void SortDiscussionByAuthor(
			int					iThreadedForumID,
			bool				bThisIsDiscussionForumControl,
			Hashtable			userHash,	
			ArrayList			responseBodyArrayList
			)
		{
			// Reused as the text buffer for every AppendHtmlText call below.
			string				sResponse	=	"";

			// Opens the outer bounding row and first column, which the concluding calls after the
			// if/else close.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList); 

			// -1 means no forum could be resolved, so the page reports that the forum no longer
			// exists instead of querying.
			if (iThreadedForumID == -1)
			{
				AppendHtmlHeadingWithStyle("Contents Sorted by Author", 1, "AffinityBoundingTable", userHash, responseBodyArrayList); 

				BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList); 
				BeginHtmlRowWithStyle("AffinityListerTable", userHash,  responseBodyArrayList); 
				BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList); 

				sResponse	=   "You cannot sort the forum by author because the forum no longer exists.";

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList); 

				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
				ConcludeHtmlRowWithStyle(userHash,  responseBodyArrayList); 
				ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList); 
	
			}
			else
			{
				// The group and forum titles feed the two-level heading shown above the listing.
				int					iCurrentAffinityID	= GetIDofCurrentAffinity(userHash, responseBodyArrayList);
				string				sAffinityTitle		= GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
				string				sForumTitle			= GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);

				AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sAffinityTitle, "Discussion", sForumTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);

				sResponse   =	"<p>"
								+ "The sorted table of contents below lists the messages alphabetically by author. " 
								+ "Click a message to jump to its place in the discussion.";

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList); 

				// Ends the heading row so the listing gets its own bounding row below it.
				ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
				ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 

				BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); 
				BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList); 

				BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList); 
				BeginHtmlRowWithStyle("AffinityListerTable", userHash,  responseBodyArrayList); 
				// The first entry is written straight into this column; each later entry closes
				// the previous row and opens a new one inside the loop.
				BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList); 

				// Joins each message to its author, so rows arrive grouped by surname, then first
				// name and SerfName, and within one author by ThreadID and SortOrder, keeping each
				// author's posts in thread order.
				string			sSQL	= "Select t.PostID, t.ThreadID, t.ParentID, t.PostLevel, t.SortOrder, " 
										+ " t.UserID, t.Formatting, t.TimeCreated, t.Subject, t.Message, "
										+ "u.FirstName, u.LastName, u.SerfName " 
										+ " from ThreadedForumMessages as t inner join Users as u ON t.UserID = u.UserID " 
										+ " where t.ThreadedForumID = " + iThreadedForumID 
										+ " order by u.LastName, u.FirstName, u.SerfName, "
										+ "t.ThreadID, t.SortOrder";


				// A null reader skips the listing, but the closing markup below still runs.
				SqlDataReader	MyReader	=	SubmitSqlExecuteReader(sSQL, true, userHash); 

				if (MyReader != null)
				{
					// li counts the entries emitted; lZeroOrOne alternates the row style and
					// starts at 1, so the second entry is striped.
					int	li				= 0; 
					int	lZeroOrOne		= 1; 
					while (MyReader.Read())
					{
						// These direct casts require non-NULL columns; a DBNull value would throw
						// InvalidCastException.
						int		iPostID			= (Int32)MyReader["PostID"]; 
						int		iThreadID		= (Int32)MyReader["ThreadID"]; 
						int		iPostLevel		= (Int32)MyReader["PostLevel"]; 
						int		iSortOrder		= (Int32)MyReader["SortOrder"]; 
						int		iUserID			= (Int32)MyReader["UserID"]; 
						int		iFormatting		= (Int32)MyReader["Formatting"]; 
						int		iParentID		= (Int32)MyReader["ParentID"]; 
						string	sTimeCreated	= (string)MyReader["TimeCreated"]; 
						string	sSubject		= (string)MyReader["Subject"]; 
						string	sMessage		= (string)MyReader["Message"]; 
						
						string	sFirstName		= (string)MyReader["FirstName"]; 
						string	sLastName		= (string)MyReader["LastName"]; 
						string	sSerfName		= (string)MyReader["SerfName"]; 

			            // Every entry after the first closes the previous entry's column and row
			            // before opening a new one, so entries never nest. Example: entries 0, 1
			            // and 2 land in the initial gray column, then a striped row, then a plain
			            // dashed row.
			            if (li > 0)
			            {
							ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
							ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
				            if (lZeroOrOne == 1)
							{
								BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList); 
								BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList); 
								lZeroOrOne = 0;
				            }
				            else
				            {
								BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash,  responseBodyArrayList); 
								BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList); 
								lZeroOrOne = 1;
							}
			            }

						BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList); 
						BeginHtmlRowWithStyle("SortByDateEntry", userHash,  responseBodyArrayList); 
						BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList); 

						// Shows Last, First "SerfName" with HTML hex codes converted back to
						// characters; only SerfName is trimmed.
						sResponse	=	ConvertHtmlHexCodesToChars(sLastName, false) + ", " + ConvertHtmlHexCodesToChars(sFirstName, false)
										+ " \"" + ConvertHtmlHexCodesToChars(sSerfName.Trim(), false) + "\"";

						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList); 

						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 

						BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList); 
						BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList); 

						// A blank or whitespace-only subject is shown as "Reply", so the link
						// always has visible text.
						if (sSubject.Trim().Length == 0)
						{
							sSubject = "Reply";
						}

						string		sDiscussionForumPopupIADUniqueID;
						// Inside the discussion-forum control, the link posts back through
						// __doPostBack with the control's UniqueID from userHash as the target.
						// Otherwise it is an absolute link to Default.aspx built on
						// c.sMyIPAddress.
						if (bThisIsDiscussionForumControl)
						{
							sDiscussionForumPopupIADUniqueID = (string)userHash["UniqueID"]; 
							// The postback argument has the form
							// ViewThread.<ThreadID>.<PostID>#bookmark; for example, thread 12 and
							// post 40 give ViewThread.12.40#bookmark. ViewThread writes an anchor
							// named bookmark before the post whose ID matches, which is where the
							// page lands.
							sResponse	=	"<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + sDiscussionForumPopupIADUniqueID 
											+ "','ViewThread." + iThreadID + "." + iPostID + "#bookmark')\"" 
											+ " name=\"" + sDiscussionForumPopupIADUniqueID + "\">" 
											+ ConvertHtmlHexCodesToChars(sSubject.Trim(), false) 
											+ "</a><br>";
						}
						else
						{
							// Here the ViewThread.<ThreadID>.<PostID> token travels as the query
							// string, and #bookmark is the fragment that targets the anchor.
							sResponse	=   " <a class=\"SortByDateEntry\" href=\"" + c.sMyIPAddress + "/Default.aspx?ViewThread." + iThreadID + "." + iPostID + "#bookmark\">" 
										+ ConvertHtmlHexCodesToChars(sSubject.Trim(), false) + "</a><br>";
						}

						AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList); 

						ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
						ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
						ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
						                      
						// li is only used for the first-entry test above.
						li++;
					} // while
					// The reader is opened and closed within this block, after all rows are
					// consumed.
					MyReader.Close();
				} // if

			} //else, threaded forum !-1

			// In the normal path, these calls close the last entry's column and row, the
			// AffinityListerTableFull table, and the bounding column and row opened for the
			// listing.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
			ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList); 
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 


			//----------------------------------------------------------------------------------------------
			// unilaterally add a menu of things to do while in this discussion
			//----------------------------------------------------------------------------------------------

			BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); 
			BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList); 

			// The discussion menu is added in both branches, including when the forum does not
			// exist.
			DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList); 

			// As a standalone page, the group menu and user-level options follow the closed
			// bounding table; the discussion-forum control gets only the discussion menu.
			if (!bThisIsDiscussionForumControl)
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

			return;
		} // sortdiscussionbyauthor






		/// <summary>
		/// Renders one thread as nested message boxes, after checking that the thread's forum
		/// belongs to the current group. The post whose ID equals iMessageIDtoBookmark receives the
		/// bookmark anchor.
		/// </summary>
		public void ViewThread(
			int					iThreadID,
			int					iMessageIDtoBookmark,
			bool				bThisIsDiscussionForumControl,
			Hashtable 			userHash,	
			ArrayList			responseBodyArrayList
			)
		{
			// userHash must hold the user's ID as an Int32 under "ID", or this cast throws.
			int			iUserID		= (Int32)userHash["ID"]; 
			int			iCurrentAffinityID		= GetIDofCurrentAffinity(userHash, responseBodyArrayList);
			// Stays -1 when the scalar lookup returns null, and that -1 is then passed on to the
			// status, index and query calls below.
			int			iThreadedForumID		= -1;

			// get the forum to which this thread ID belongs
			string			sSQL	= "Select ThreadedForumID from ThreadedForumMessages where ThreadID = " + iThreadID;
			// The scalar is taken as the forum of the thread's messages; all messages in one
			// thread are expected to share one forum.
			object myScalar = SubmitSqlExecuteScalar(sSQL, userHash);
			if (myScalar != null)
			{
				iThreadedForumID = (Int32)myScalar; 
			}

			// bail out if User does not have access to this forum
			RegisterAffinityStatus(c.AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN, iUserID, iThreadedForumID.ToString(), userHash, responseBodyArrayList); 
			// The index list supplies the forum's parent code at [0], the owning ID at [1] and a
			// string at [2]; [0] and [1] decide access below.
			ArrayList	myThreadedIndexArrayList				= getThreadedForumIndexValues(iThreadedForumID.ToString(), userHash, responseBodyArrayList);
			int			iThreadParentCode						= (Int32)myThreadedIndexArrayList[0];
			int			iThreadSubsidiaryAcclivity				= (Int32)myThreadedIndexArrayList[1];
			string		sThreadedAreAnonymous					= (string)myThreadedIndexArrayList[2];

			// Access is denied by default. It is granted inside the discussion-forum control, or
			// when the forum's parent is a group and that group is the current one. Example:
			// parent code AFFINITYID with owner 7 while the current group is 7 grants access;
			// owner 9 denies it.
			bool bUserIsFromOutside = true;
			if (bThisIsDiscussionForumControl)
			{
				bUserIsFromOutside = false;
			}
			if (iThreadParentCode == c.THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID)
			{
				if (iThreadSubsidiaryAcclivity == iCurrentAffinityID)
				{
					bUserIsFromOutside = false;
				}
			}

			if (bUserIsFromOutside)						
			{
				AppendHtmlTotalAffinityFeedbackMessage(
							"Access Denied", 
							"You may not enter this discussion forum because",
							"it does not belong to the group you are in.",
							"",
							"",
							userHash,
							responseBodyArrayList);
				// Denial returns before any bounding table is opened, so only the feedback message
				// is emitted.
				return;
			}

			//----------------------------------------------------------------------------------------------
			// for later lookups while in this discussion
			//----------------------------------------------------------------------------------------------
			bool			bAreDiscussionsThreaded			= AreDiscussionsThreadedInThisAffinity(iCurrentAffinityID.ToString(), userHash);
			// The thread's topic number seeds the numbering of the level-1 post below.
			int				iForumTopic						= GetTopicNumberOfDiscussionThread(iThreadID, iThreadedForumID, userHash, responseBodyArrayList);
			
			//----------------------------------------------------------------------------------------------
			// set this first, because we want to see where he might go next if he can do a resend from here
			//----------------------------------------------------------------------------------------------
			SetValueOfLatestHit(iUserID, c.LATESTHIT_FORUM_TOPIC, iThreadedForumID, iThreadID, -1, -1, userHash, responseBodyArrayList); 
			string				sResponse	=	"";

			// Opens the bounding row and column that the concluding calls after the message loop
			// close.
			BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList); 

			//----------------------------------------------------------------------------------------------
			// get and display a branded title for the top of the page; mark us as within affinity now
			//----------------------------------------------------------------------------------------------
			string				sAffinityTitle			= GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
			string				sForumTitle				= GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);
			
			AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sAffinityTitle, "Discussion", sForumTitle, 
				"AffinityBoundingTable", userHash, responseBodyArrayList);

			//----------------------------------------------------------------------------------------------
			// get icons for this affinity group's topic etc.
			//----------------------------------------------------------------------------------------------
			AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList); 

			// The three icon tags are fetched once and reused for every post; which one a post
			// gets depends on its level and subject.
			string				sDefaultTopicIconImageTag		= GetTopicIconImageTagForAffinityGroup(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
			string				sDefaultSubtopicIconImageTag		= GetSubtopicIconImageTagForAffinityGroup(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
			string				sDefaultReplyIconImageTag		= GetReplyIconImageTagForAffinityGroup(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);

			//----------------------------------------------------------------------------------------------
			// retrieve the thread and display it
			//----------------------------------------------------------------------------------------------
			int			iLastLevel					= 1; 
			int			iListCounter				= 0;

			// Rows arrive in SortOrder, which must place each reply after its parent so that the
			// level changes below describe a depth-first walk.
			sSQL	= "select * from ThreadedForumMessages where ThreadedForumID = " + iThreadedForumID
						+ " and ThreadID = " + iThreadID 
						+ " order by SortOrder";
		
			SqlDataReader	MyReader					=	SubmitSqlExecuteReader(sSQL, true, userHash); 
			if (MyReader != null)
			{
				// Counts the posts rendered so far; it only matters that it is zero for the first
				// post, which skips the leading spacer.
				int				iLevelsDeep					= 0;
				
				// iTopicNoArrayList holds the current number at each level (index = level - 1),
				// seeded with the thread's topic number. iPostIDArrayList holds the most recent
				// PostID at each level and is used to find each post's parent.
				ArrayList		iTopicNoArrayList	= new ArrayList();
				iTopicNoArrayList.Add(iForumTopic);
				
				ArrayList	iPostIDArrayList					= new ArrayList();

				//-------------------------------------------------------------------------------------------
				// walk the result set
				//-------------------------------------------------------------------------------------------
				while (MyReader.Read())
				{
					int				iPostID					= (Int32)MyReader["PostID"]; 
					int				iParentID				= (Int32)MyReader["ParentID"]; 
					int				iPostLevel				= (Int32)MyReader["PostLevel"]; 
					int				iSortOrder				= (Int32)MyReader["SortOrder"]; 
					int				iPostUserID				= (Int32)MyReader["UserID"]; 
					int				iFormatting				= (Int32)MyReader["Formatting"]; 
					string			sTimeCreated			= (string)MyReader["TimeCreated"]; 
					string			sSubject				= (string)MyReader["Subject"]; 
					string			sMessage				= (string)MyReader["Message"]; 

					// A level-1 post appends its ID, so index 0 holds the thread's top post.
					if (iPostLevel == 1)
					{
						iPostIDArrayList.Add(iPostID);
					}
	
					// Numbering for replies: going deeper starts the new level at 1, while staying
					// level or climbing back increments that level's counter. Example with topic 3
					// and levels 1,2,2,3,2,3: the labels are #3, #3.1, #3.2, #3.2.1, #3.3, #3.3.1.
					if (iPostLevel > 1)
					{
						if (iPostLevel > iLastLevel)
						{
							if (iTopicNoArrayList.Count >= iPostLevel)
							{
								// A level that was reached before restarts at 1 and records this
								// post as its latest.
								int iTopicNo	= (int)iTopicNoArrayList[iPostLevel - 1]; 
								iTopicNo = 1;
								iTopicNoArrayList[iPostLevel - 1]	= iTopicNo;
								iPostIDArrayList[iPostLevel - 1]	= iPostID;
							}
							else
							{
								// First visit to this depth: both lists grow by one, so their
								// indexes keep matching the levels.
								iTopicNoArrayList.Add(1);
								iPostIDArrayList.Add(iPostID);
							}
						}
						else if (iPostLevel <= iLastLevel)
						{
							// At the same or a shallower level, the count at this level
							// increments. Deeper slots keep old values, but these are reset to 1
							// before being read again, because going deeper always passes through
							// the branch above.
							int iTopicNo	= (int)iTopicNoArrayList[iPostLevel - 1]; 
							iTopicNo++;
							iTopicNoArrayList[iPostLevel - 1] = iTopicNo;
							iPostIDArrayList[iPostLevel - 1] = iPostID;
						}
					} //if (iPostLevel > 1)

					// Going deeper opens one indent wrapper: a table with a 2-pixel side cell
					// spanning two rows and a 12x1 spacer, leaving a cell open for the nested
					// posts.
					if (iPostLevel > iLastLevel)
					{
						sResponse	=   "<table bgcolor=\"#F6F4F4\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\"><tr>"
										+ "<td class=\"ThreadedMessageSpanningTableSpan\" rowspan=2 width=2></td>"
										+ "</tr><tr><td>";
						responseBodyArrayList.Add(sResponse); 
						AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1", userHash, responseBodyArrayList); 
						sResponse	= "</td><td>\r";
						responseBodyArrayList.Add(sResponse); 

						iListCounter++;
					}
					else if (iPostLevel < iLastLevel)
					{
						// Climbing back closes one wrapper per level dropped; for example, going
						// from level 3 to level 1 closes two. One wrapper opens per increase, so
						// the counts stay paired when levels rise one step at a time.
						for(int li= iPostLevel; li < iLastLevel; li++)
						{ 
							responseBodyArrayList.Add("</td></tr></table>\r"); 

							iListCounter--;
						} // for li
					} // else

					// Adds a spacer between consecutive posts but not before the first.
					if (iLevelsDeep > 0)
					{
						AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList); 
					}

					// Each post is a bounding table holding a title table (icon and subject, plus
					// a second column), a header table (author and time), the message body row and
					// the menu row.
					BeginHtmlTableWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList); 
					BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash,  responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageBoundingTable", userHash, responseBodyArrayList); 

					BeginHtmlTableWithStyle("ThreadedMessageTitleTable", userHash, responseBodyArrayList); 
					BeginHtmlRowWithStyle("ThreadedMessageTitleTable", userHash,  responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol1", userHash, responseBodyArrayList); 


					// Only the matching post gets the anchor; the #bookmark links from
					// SortDiscussionByAuthor land here.
					if (iPostID == iMessageIDtoBookmark)
					{
						AppendHtmlText("", c.NOCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList); 
					}
	
					// The icon is chosen before a blank subject is replaced by "Reply". So blank
					// replies get the reply icon, titled replies the subtopic icon, and level-1
					// posts always the topic icon.
					if (iPostLevel == 1)
					{
						AppendHtmlText("", c.NOCOLOR, userHash, sDefaultTopicIconImageTag, false, responseBodyArrayList); 
						
					}
					else if (sSubject.Trim().Length == 0)
					{
						AppendHtmlText("", c.NOCOLOR, userHash, sDefaultReplyIconImageTag, false, responseBodyArrayList); 
					}
					else
					{
						AppendHtmlText("", c.NOCOLOR, userHash, sDefaultSubtopicIconImageTag, false, responseBodyArrayList); 
					}

					if (sSubject.Trim().Length == 0)
					{
						sSubject = "Reply";
					}

					sResponse	=	ConvertHtmlHexCodesToChars(sSubject, false);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 

					BeginHtmlColumnWithStyle("ThreadedMessageTitleTableCol2", userHash, responseBodyArrayList); 

					// Builds a dotted label from the per-level counters; for example, counters
					// [3,2,1] at level 3 give "#3.2.1", and level-1 posts are prefixed with "Topic
					// ".
					string		sEditedPostID	= "#";
					for(int li = 0; li < iPostLevel; li++)
					{
						int		iTopicAtThisLevel	= (int)iTopicNoArrayList[li];

						if (li > 0)
						{
							sEditedPostID = sEditedPostID + ".";
						}

						sEditedPostID = sEditedPostID + iTopicAtThisLevel;
					} // for li

					if (iPostLevel == 1)
					{
						sResponse	=	"Topic ";
					}
					else
					{
						sResponse	=	"";
					}

					sResponse	=	sResponse  + sEditedPostID;
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList); 
					
					//-------------------------------------------------------------------------------------------
					// format a header for the text part
					//-------------------------------------------------------------------------------------------
					BeginHtmlTableWithStyle("ThreadedMessageHeaderTable", userHash, responseBodyArrayList); 
					BeginHtmlRowWithStyle("ThreadedMessageHeaderTable", userHash,  responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol1", userHash, responseBodyArrayList); 

					// The author's display name is looked up from the post's UserID.
					sResponse	=	GetUserNameToDisplay(iPostUserID.ToString(), userHash, responseBodyArrayList);
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageHeaderTableCol2", userHash, responseBodyArrayList); 

					// TimeCreated is stored as text holding a 64-bit integer; Convert.ToInt64
					// throws FormatException if it does not parse.
					long lTimeAsLong = System.Convert.ToInt64(sTimeCreated); 
					JavaDate utilDate = new JavaDate(lTimeAsLong);

					sResponse	=	utilDate.toLocaleString();
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList); 

					// Formatting 1 passes the text through FormatAsciiForHtmlAppearance.
					// Formatting 2 rewraps it so no line exceeds 80 characters and keeps the
					// layout in a pre block. Any other value leaves the converted text as it is.
					sResponse	=	ConvertHtmlHexCodesToChars(sMessage, false);

					if (iFormatting == 1)
					{
		                sResponse = FormatAsciiForHtmlAppearance(sResponse, true, true);
					}
					else if (iFormatting == 2)
					{
						sResponse = ReformatStringSoLongestLineIsLimitedInLength(80, sResponse, false, userHash, responseBodyArrayList); 
						sResponse = "<pre>" + sResponse + "</pre>";
					}
					
					BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash,  responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageBoundingTablePadded", userHash, responseBodyArrayList); 

					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList);

					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 

					BeginHtmlRowWithStyle("ThreadedMessageBoundingTable", userHash,  responseBodyArrayList); 
					BeginHtmlColumnWithStyle("ThreadedMessageBoundingTableCenter", userHash, responseBodyArrayList); 

					// The parent is the latest PostID recorded one level up, at index PostLevel -
					// 2; level-1 posts pass 0. Example: a level-3 post takes iPostIDArrayList[1],
					// the most recent level-2 post.
					int iForumParentPostId = 0;
					if (iPostLevel > 1)
					{
						iForumParentPostId = (int)iPostIDArrayList[iPostLevel - 2]; 
					}

					// The per-message menu receives the post, its parent, the thread, author,
					// forum and threading mode, so it can build the actions for this post.
					DisplayCurrentDiscussionMessageGenericWhatToDoMenu(iPostID, iForumParentPostId, iThreadID, 
						iPostUserID, iThreadedForumID, bThisIsDiscussionForumControl, bAreDiscussionsThreaded, userHash, responseBodyArrayList); 
					
					//-------------------------------------------------------------------------------------------
					// close up our spaces from the text part
					//-------------------------------------------------------------------------------------------
					ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 
					ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList); 

					// Kept for the next row's depth comparison.
					iLastLevel	= iPostLevel;  
					iLevelsDeep++;
				}
				MyReader.Close();

				// Closes the indent wrappers still open when the thread ends deeper than level 1,
				// keeping the markup balanced.
				for(int li=0;li<iListCounter;li++)
				{
					responseBodyArrayList.Add("</td></tr></table>\r"); 
				} // for li

			} // if (SqlDataReader != null)

			// Ends the bounding column and row; a centered dialog row then holds the menus.
			ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
			ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList); 

			BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList); 
			BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList); 

			sResponse	=   "&nbsp;<br>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sResponse, false, responseBodyArrayList); 

			//----------------------------------------------------------------------------------------------
			// unilaterally add a menu of things to do while in this discussion
			//----------------------------------------------------------------------------------------------
			DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList); 

			// As in the author listing, only a standalone page adds the group menu and the user
			// options after closing the bounding table.
			if (!bThisIsDiscussionForumControl)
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

			return;
		} // viewthread



		
		/// <summary>
		/// Returns 1 plus the number of level-1 posts in the forum whose PostID is below iThreadID,
		/// so iThreadID is compared against PostIDs. Example: level-1 PostIDs 3, 8 and 15 with
		/// iThreadID 15 count two rows and return 3. A null reader leaves the result at 1.
		/// </summary>
		public int GetTopicNumberOfDiscussionThread(
			int					iThreadID,
			int					iThreadedForumID,
			Hashtable 			userHash,	
			ArrayList			responseBodyArrayList
			)
		{
			int iTopicNumber = 1;

			string			sSQL	= "select PostID from ThreadedForumMessages where ThreadedForumID = " + iThreadedForumID 
										+ " and PostLevel = 1 and PostID < " + iThreadID
										+ " order by PostID";

			SqlDataReader	MyReader	= SubmitSqlExecuteReader(sSQL, true, userHash); 
			if (MyReader != null)
			{
				// Rows are only counted; their values are not read.
				while (MyReader.Read())
				{
					iTopicNumber++;
				}
				MyReader.Close();
			} // if (SqlDataReader != null)

			return iTopicNumber;
		} // GetTopicNumberOfDiscussionThread
	} // class
} //namespace
