using static Serf.c;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf {
	
    /// <summary>
    /// Functions to manage affinity forums and discussion forums
    /// </summary>
    public partial class Affinity : Serf.Utility
    {
        // Rename a community
        public void RenameAffinityCommunity(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Get the http request
            HttpRequest oHttpRequest = (HttpRequest)userHash["HttpRequest"];

            // Get the community id and proposed new name
            String communityID = oHttpRequest["CommunityID"];
            String newTitle = oHttpRequest["Title"];

            // See what the previous title was
            String oldTitle = GetCommunityTitle(communityID, userHash, responseBodyArrayList);

            // Check for no community IDs
            if (
                (communityID == null) ||
                (communityID.CompareTo("") == 0) ||
                (newTitle == null) ||
                (newTitle.CompareTo("") == 0)
                )
            {
                AppendHtmlTotalAffinityFeedbackMessage("Rename a Community", "A field was left blank on the confirmation form.", "The community cannot be renamed.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The community id must be a number
            int communityNumber;
            if (!Int32.TryParse(communityID, out communityNumber))
            {
                AppendHtmlTotalAffinityFeedbackMessage("Rename a Community", "The community identifier is not valid.", "The community cannot be renamed.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Get the ID of the current affinity cluster
            int affinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // Check to see if this community is actually in the active mode
            String sqlExpression = "Select * from CommunityIndex where "
                + " AffinityClusterID = " + affinityClusterID
                + " and CommunityID = " + communityNumber
                ;
            Object oResult = SubmitSqlExecuteScalar(sqlExpression, userHash);
            if (oResult == null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Denied", "You may not renamne this community because", "you are not in the affinity cluster to which the community belongs.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Rename the community
            sqlExpression = "update CommunityIndex set Title = '"
                + ConvertCriticalCharsToHtmlHexCodes(newTitle)
                + "' where CommunityID = " + communityNumber;
            int iRet = SubmitSQLExecuteNonQuery(sqlExpression, userHash);
            if (iRet == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Failed", "The renaming failed due to an SQL error.", "Please report this error to your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Get the affinity title
            String affinityTitle = GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // Start the new HTML page
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Put the heading of the page in a bounding table
            AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Enter the dialog table
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Start the dialog inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Show the result
            String html = "<span class=\"AffinityHeading3\">Community Renamed</span>";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            html = "The community entitled \"" + oldTitle + "\" was renamed \"" + HttpUtility.HtmlEncode(newTitle) + "\" as you requested.";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);

            // Close the dialog inner table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the dialog table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Begin the generic menu table
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Output the options for the user type and level
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }


        // User wants to create a discussion
        public void DisplayCreateAffinityDiscussionForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // By default, users create discussion forums in the current affinity
            int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            String affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

            // Center the next table we'll output
            BeginHtmlAffinityBoundingTableCenteredRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Start the information form
            BeginHtmlForm("post", false, sMyIPAddress + "/Default.aspx?createAffinityDiscussion", responseBodyArrayList);

            // Put the heading of the page in a bounding table
            AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Enter the dialog table
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Start the dialog inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Give feedback
            String html = "<span class=\"AffinityHeading3\">Create a New Discussion in This Group</span>";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Enter a title for the discussion forum you want to create. ", true, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Each one of your forums must have a unique title.", true, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Click the Create button to create the forum.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            // Close the dialog inner table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the dialog table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the fields form
            ConcludeHtmlForm(false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Begin the generic menu table
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Output the options for the user type and level
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }
        // Create an affinity discussion
        public void CreateAffinityDiscussion(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // By default, users create discussion forums in the current affinity
            int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

            // Get the http request
            HttpRequest oHttpRequest = (HttpRequest)userHash["HttpRequest"];

            // Get the subject line
            String subject = oHttpRequest["Title"];
            if ((subject == null) || (subject.CompareTo("") == 0))
            {
                AppendHtmlTotalAffinityFeedbackMessage("Create a Forum", "A field was left blank on the forum creation form.", "The forum cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Get a new entry for the threaded forum
            int newThreadedForumID = GetIdentityForColumnInTable("ThreadedForumIndex", "ThreadedForumID", userHash, responseBodyArrayList);
            if (newThreadedForumID == 0)
            {
                // The first time, it sometimes has the value "0" - so just try again
                newThreadedForumID = GetIdentityForColumnInTable("ThreadedForumIndex", "ThreadedForumID", userHash, responseBodyArrayList);
            }
            if (newThreadedForumID == 0)
            {
                // We can ignore the error, because it has already been output in GetIdentityForColumnInTable
                return;
            }
            JavaDate date = new JavaDate();
            String sqlExpression =
                "insert into ThreadedForumIndex values ("
                + newThreadedForumID
                + ", " + THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID
                + ", " + affinityID
                + ", '" + ConvertCriticalCharsToHtmlHexCodes(subject.ToString())
                + "', '" + date.getTime() + "')";
            int iRet = SubmitSQLExecuteNonQuery(sqlExpression, userHash);
            if (iRet == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Forum Not Created", "An error has occurred.", "The forum was not created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Start the new HTML page
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Put the heading of the page in a bounding table
            AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Enter the dialog table
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Start the dialog inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Show the result
            String html = "<span class=\"AffinityHeading3\">New Discussion Forum Created</span>";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "The following forum has been created:", false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);

            // Output the name of the discussion
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode(subject), false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // Tell them what they can do
            html = "You can <a class=\"AffinityDialogInnerTable\" href=\"" + sMyIPAddress + "/Default.aspx?EnterAffinityForum." + newThreadedForumID
                + "\">enter this forum</a>, <a class=\"AffinityDialogInnerTable\" href=\"" + sMyIPAddress + "/Default.aspx?CreateAffinityForum\">create another forum</a>, or scroll down for other options.";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);

            // Close the dialog inner table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the dialog table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Begin the generic menu table
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

            // Output the options for the user type and level
             AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }

        // Enter an affinity discussion
        public void EnterAffinityForum(string sAffinityForumID, bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Get the user's ID
            int userID = (int)userHash["ID"];

            // Get the id of the current affinity
            int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // Get the title of the affinity
            String affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

            // Look up the forum
            ArrayList arrayList = getThreadedForumIndexValues(sAffinityForumID, userHash, responseBodyArrayList);
            int discussionType = (int)arrayList[0];
            int discussionForParentID = (int)arrayList[1];
            String title = (string)arrayList[2];

            // Make sure it belongs in this affinity
            bool bIssueFeedbackMessage = true;
            if (bThisIsDiscussionForumControl)
            {
                bIssueFeedbackMessage = false;
            }
            if (
                (discussionType == THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID)
                && (discussionForParentID == affinityID)
                )
            {
                bIssueFeedbackMessage = false;
            }
            if (bIssueFeedbackMessage)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access Denied", "You may not enter this discussion forum because", "it does not belong to the group you are in.", "", "", userHash, responseBodyArrayList);
                return;
            }


            // They have access to this forum, so record the fact that the user is about to enter a new forum
            RegisterAffinityStatus(AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN, userID, sAffinityForumID, userHash, responseBodyArrayList);

            // Show the table of contents for this discussion
            ViewThreadedForumTableOfContents(false, false, false, true, Convert.ToInt32(sAffinityForumID), bThisIsDiscussionForumControl, userHash, responseBodyArrayList);
        }



        // Menu of affinity discussions
        public void DisplayMenuOfAffinityDiscussions(bool bSkipDefaultWelcome, bool bDisplayTopics, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Get the user's id
            int userID = (int)userHash["ID"];

            // Get the id of the current affinity
            int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // Get the title of the affinity
            String affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

            // Get all the names of discussions in this affinity
            int threadedForumID = -1;
            String title = "";
            String html = "";
            String discussionGroupImageInnerHtml = GetDiscussionGroupIconImageTagForAffinityGroup(affinityID.ToString(), userHash, responseBodyArrayList);
            ArrayList discussionNameNursery = new ArrayList();
            ArrayList discussionIDNursery = new ArrayList();

            string sqlExpression = "Select ThreadedForumID, Title from ThreadedForumIndex where TypeOfParentID = "
            + THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID
            + " and ParentID = "
                + affinityID
                + " order by ThreadedForumID DESC";
            SqlDataReader reader = SubmitSqlExecuteReader(sqlExpression, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    threadedForumID = (int)reader["ThreadedForumID"];
                    discussionIDNursery.Add(threadedForumID);
                    title = (String)reader["Title"];
                    if (title != null)
                    {
                        title = title.Trim();
                    }
                    else
                    {
                        title = "";
                    }
                    discussionNameNursery.Add(title);
                }
                reader.Close();
            }


            // Check for none
            if (discussionNameNursery.Count == 0)
            {
                if (!bSkipDefaultWelcome)
                {
                    // Start the new HTML page
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                    // Put the affinity heading of the page in a bounding table
                    AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

                    // Enter the dialog table
                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                    // Start the dialog inner table
                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
                }
                // Give them a message
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "You asked to see the names of the discussion forums available to you now, ", false, responseBodyArrayList);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "but there are no discussion forums in this group yet. ", false, responseBodyArrayList);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Please scroll down for other options.", false, responseBodyArrayList);
            }
            else if (discussionNameNursery.Count == 1)
            {
                // Bypass the list if there is only one topic
                threadedForumID = (int)discussionIDNursery[0];

                // Record the fact that the user is about to enter a new forum
                RegisterAffinityStatus(AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN, userID, threadedForumID.ToString(), userHash, responseBodyArrayList);

                // Go into the discussion
                ViewThreadedForumTableOfContents(bSkipDefaultWelcome, false, bDisplayTopics, true, threadedForumID, false, userHash, responseBodyArrayList);
                return;
            }
            else
            {
                if (!bSkipDefaultWelcome)
                {
                    // Start the new HTML page
                    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                    // Put the affinity heading of the page in a bounding table
                    AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

                    // Enter the dialog table
                    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                    // Start the dialog inner table
                    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);


                    // Give feedback
                    html = "<span class=\"AffinityHeading3\">Enter a Discussion Forum</span>";
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, "The following list shows the names of the discussion forums available to you now. ", false, responseBodyArrayList);
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Click the name of a forum to enter it, or scroll down for other options.", false, responseBodyArrayList);
                }

                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                // Show all discussions in this affinity
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                for (int i = 0; i < discussionNameNursery.Count; i++)
                {
                    // Start a row
                    BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                    // Output each title
                    threadedForumID = (int)discussionIDNursery[i];

                    // Give it an icon prefix
                    html = discussionGroupImageInnerHtml;

                    // Don't give it a ruled top edge if this is the first in the series
                    if (i > 0)
                    {
                        BeginHtmlColumnWithStyle("AffinityListerTableRightDotted", userHash, responseBodyArrayList);
                    }
                    else
                    {
                        BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                    // Don't give it a ruled top edge if this is the first in the series
                    if (i > 0)
                    {
                        BeginHtmlColumnWithStyle("AffinityListerTableLeftDotted", userHash, responseBodyArrayList);
                    }
                    else
                    {
                        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                    }
                    html = "<a class=\"AffinityListerTable\" href=\"" + sMyIPAddress + "/Default.aspx?EnterAffinityForum." + threadedForumID + "\">" + ConvertHtmlHexCodesToChars((string)discussionNameNursery[i], false) + "</a>";
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                    // End the row
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                    // Output the topical index if asked
                    if (bDisplayTopics)
                    {
                        // Start a row
                        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                        // Start an inner row (so the content below is not lined up with the right)
                        BeginHtmlColumnWithStyle("AffinityInnerListerTableRight", userHash, responseBodyArrayList);

                        // Output nothing, but this time it's below the numerical index item
                        html = "&nbsp;";
                        AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                        BeginHtmlColumnWithStyle("AffinityInnerListerTableLeft", userHash, responseBodyArrayList);

                        // Output the topics below it
                        ViewThreadedForumTableOfContents(true, true, bDisplayTopics, false, threadedForumID, false, userHash, responseBodyArrayList);

                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                        // End the row
                        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    }
                }
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }


            // Close the dialog inner table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the dialog table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // Output a generic menu of options
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Output the options for the user type and level
             AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }

        // Deletion of an affinity discussion
        public void DisplayDeleteAffinityDiscussionMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Get the id of the current affinity
            int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // Get the title of the affinity
            String affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

            // Get all the names of discussions in this affinity
            int threadedForumID = -1;
            String title = "";
            String html = "";
            ArrayList discussionNameNursery = new ArrayList();
            ArrayList discussionIDNursery = new ArrayList();

            string sqlExpression = "Select ThreadedForumID, Title from ThreadedForumIndex where TypeOfParentID = "
                    + THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID
                    + " and ParentID = "
                    + affinityID;
            SqlDataReader reader = SubmitSqlExecuteReader(sqlExpression, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    threadedForumID = (int)reader["ThreadedForumID"];
                    discussionIDNursery.Add(threadedForumID);
                    title = (String)reader["Title"];
                    if (title != null)
                    {
                        title = title.Trim();
                    }
                    else
                    {
                        title = "";
                    }
                    discussionNameNursery.Add(title);
                }
                reader.Close();
            }

            // Start the new HTML page
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // Put the heading of the page in a bounding table
            AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Enter the dialog table
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Start the dialog inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Give feedback
            html = "<span class=\"AffinityHeading3\">Delete a Discussion in This Group</span>";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "The following list shows the names of the discussion forums in this group. ", false, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Click the name of a forum to delete it, or scroll down for other options.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // Show all discussions in this affinity
            BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
            for (int i = 0; i < discussionNameNursery.Count; i++)
            {
                threadedForumID = (int)discussionIDNursery[i];
                // Start a row
                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                // Output each title
                html = "" + (i + 1) + ".&nbsp;";
                BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                html = "<a class=\"AffinityListerTableLeft\" href=\"" + sMyIPAddress + "/Default.aspx?DeleteAffinityForum." + threadedForumID + "\">" + ConvertHtmlHexCodesToChars((string)discussionNameNursery[i], false) + "</a>";
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                // End the row
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            }
            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Begin the generic menu table
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // Close the dialog inner table
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // Close the dialog table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Output a generic menu of options
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);


            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // Output the options for the user type and level
             AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
