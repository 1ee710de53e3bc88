using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.Collections;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace Serf
{
    public partial class Affinity : Utility
    {
        //AFFINITY STUFF SECTION - BEGIN

        //ENTER AN AFFINITY DISCUSSION

        //present a menu to let students decide something to do with their affinity discussions
        public void DisplayAffinityDiscussionMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sStyle = "";

            string sGraphicResource = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EnterAffinityDiscussions\">Enter a Discussion</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?SwitchAffinities\">Switch Affinities</a>";
            AppendHtmlText(sStyle, c.SCREENTEXTCOLOR, userHash, sGraphicResource, true, responseBodyArrayList);
        }

        //RENAME AN AFFINITY DISCUSSION FORUM

        //present the menu of discussion forums that allows students to select the one they want to rename
        public void DisplayRenameAffinityDiscussionMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //determine this user's affinity ID
            int iUserAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            //determine this affinity's title
            string sAffinityTitle = GetAffinityTitle(iUserAffinityID.ToString(), userHash, responseBodyArrayList);

            string sGraphicResource = "";

            //set up string variables for the IDs and titles of the affinity's discussion forums
            int iListerForumID = -1;
            string sListerTitle = "", sOutputString = "";
            ArrayList listerTitles = new ArrayList();
            ArrayList listerForumIDs = new ArrayList();

            //submit the SQL select
            string sSql = "Select ThreadedForumID, Title from ThreadedForumIndex where TypeOfParentID = " + c.THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iUserAffinityID;
            SqlDataReader reader = SubmitSqlExecuteReader(sSql, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    //record the discussion forum ID in an array list
                    iListerForumID = (int)reader["ThreadedForumID"];
                    listerForumIDs.Add(iListerForumID);

                    //record the discussion forum's title, as stored in the database, in another array list
                    sListerTitle = (string)reader["Title"];
                    if (sListerTitle != null)
                    {
                        sListerTitle = sListerTitle.Trim();
                    }
                    else
                    {
                        sListerTitle = "";
                    }
                    listerTitles.Add(sListerTitle);
                }

                reader.Close();
            }

            //print an AffinityBoundingTable table border
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            //print an AffinityDialogTable table border
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //begin the heading/explanation inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //heading explaining the menu
            sGraphicResource = "<span class=\"AffinityHeading3\">Rename a Discussion in This Group</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //conclude the heading/explanation inner table and begin the explanation text and form inner table
            //reuse the existing inner table wrapper style for this new table
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //main first column wedge div (left)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            //explanation text
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the discussion forums in this group. ", false, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of a forum to rename it, or scroll down for other options.", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            //conclude the Left column and its row
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //NEW ROW
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList); //reuse inner table style

            //main first column wedge div
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

            //loop through the lists of forum titles and forum IDs
            for (int i = 0; i < listerTitles.Count; i++)
            {
                //access the current forum ID for formation of the hyperlinked title
                iListerForumID = (int)listerForumIDs[i];

                //NEW ROW
                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                //form the output string for the numbered list
                sOutputString = "" + (i + 1) + ".&nbsp;";

                //number (right justified)
                BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputString, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //expansion hyperlink (left justified)
                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                sOutputString = "<a class=\"AffinityListerTable\" href=\"" + c.sMyIPAddress + "/Default.aspx?RenameAffinityDiscussion." + iListerForumID + "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)listerTitles[i], false)) + "</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sOutputString, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //conclude the row
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            }

            ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);

            //main first column wedge div
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //NEW ROW
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); //reuse table style
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            //conclude the explanation inner table row and column
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            //conclude an AffinityDialogTable table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //main column wedge div (center)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            //manage another affinity menu
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            //navigate the current affinity menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            //options menu and options
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //ask the user for the new name for the discussion forum he wants to rename
        public void DisplayRenameAffinityDiscussionForumForm(string sForumID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //determine the current title for this discussion forum
            string sOldTitle = "-1";
            int iForumID;
            object oSingleton = null;
            if (int.TryParse(sForumID, out iForumID))
            {
                string sSql = "select Title from ThreadedForumIndex where ThreadedForumID = " + iForumID;
                oSingleton = SubmitSqlExecuteScalar(sSql, userHash);
            }

            if (oSingleton != null)
            {
                sOldTitle = (string)oSingleton;
            }
            sOldTitle = ConvertHtmlHexCodesToChars(sOldTitle, false);

            //determine this user's affinity ID
            int iUserAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            //determine this affinity's title
            string sAffinityTitle = GetAffinityTitle(iUserAffinityID.ToString(), userHash, responseBodyArrayList);

            //set variables for HTML output
            string sGraphicResource = "";

            //print an AffinityBoundingTable table border
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            //print an AffinityDialogTable table border
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //begin the heading/explanation inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //form element
            //print a Default.aspx?renameAffinityDiscussion form
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?renameAffinityDiscussion", responseBodyArrayList);

            //heading explaining the menu
            sGraphicResource = "<span class=\"AffinityHeading3\">Rename a Discussion</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //conclude the heading/explanation inner table and begin the explanation text and form inner table
            //reuse the existing inner table wrapper style for this new table
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //explanation double wedge div (left)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            //explanation text
            sGraphicResource = "You have asked to rename the discussion entitled " + HttpUtility.HtmlEncode(sOldTitle) + ".<p>Please type the new name into the blank below, and then click the Rename button.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);

            //conclude the explanation column
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            //NEW ROW: continue the explanation/form inner table
            //reuse the existing inner table wrapper style for this new table
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //main double wedge div (center)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlField("", 1, "Title", (string)sOldTitle, 60, 80, true, responseBodyArrayList);

            //conclude the title field column
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            //NEW ROW: continue the explanation/form inner table
            //reuse the existing inner table wrapper style for this new table
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //main double wedge div (center)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            //print a submit button
            AppendHtmlSubmitButton("Rename", false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ForumID", (string)sForumID, 0, 0, true, responseBodyArrayList);

            //close the form
            ConcludeHtmlForm(true, responseBodyArrayList);

            //conclude the explanation/form table column and row
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            //conclude an AffinityDialogTable table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //NEW ROW
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); //reuse table style
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            //current discussion thread menu
            DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            //navigate the current affinity menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            //options menu and options
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //update the database table with the new name for this discussion forum
        public void RenameAffinityDiscussionForum(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sForumID = Request["ForumID"];
            string sTitle = Request["Title"];

            //determine this discussion forum's title
            string sOldTitle = GetThreadedDiscussionTitle(sForumID, userHash, responseBodyArrayList);

            if (sForumID == null || sForumID.CompareTo("") == 0 || sTitle == null || sTitle.CompareTo("") == 0)
            {
                //print a feedback message for the errors
                AppendHtmlTotalAffinityFeedbackMessage("Rename a Discussion Forum", "A field was left blank on the confirmation form.", "The thread cannot be deleted.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            //check that the user is authorized to access that forum
            int iForumID;
            object oSingleton = null;
            if (int.TryParse(sForumID, out iForumID))
            {
                string sQuery = "Select * from ThreadedForumIndex where TypeOfParentID = " + c.THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iAffinityID + " and ThreadedForumID = " + iForumID;
                oSingleton = SubmitSqlExecuteScalar(sQuery, userHash);
            }

            if (oSingleton == null)
            {
                //print a feedback message for the errors
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Denied", "You may not renamne this discussion forum because", "you are not in the group to which the forum belongs.", "", "", userHash, responseBodyArrayList);
                return;
            }

            //SQL update statement
            string sSql = "update ThreadedForumIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "' where ThreadedForumID = " + iForumID;
            int iRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);

            if (iRowsAffected == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Renaming Failed", "The renaming failed due to an SQL error.", "Please report this error to your server administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            //determine this affinity's title
            string sAffinityTitle = GetAffinityTitle(iAffinityID.ToString(), userHash, responseBodyArrayList);

            //set variables for HTML output
            string sGraphicResource = "";

            //print an AffinityBoundingTable table border
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(sAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            //print an AffinityDialogTable table border
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //begin the heading/explanation inner table
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            //heading explaining the menu
            sGraphicResource = "<span class=\"AffinityHeading3\">Discussion Forum Renamed</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //conclude the heading/explanation inner table and begin the explanation text and form inner table
            //reuse the existing inner table wrapper style for this new table
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

            //explanation double wedge div (left)
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            //confirmation text
            sGraphicResource = "The discussion forum entitled \"" + sOldTitle + "\" was renamed \"" + HttpUtility.HtmlEncode(sTitle) + "\" as you requested.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);

            //conclude the explanation table column and row
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            //conclude an AffinityDialogTable table
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //NEW ROW
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); //reuse table style
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            //manage another affinity menu
            DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            //NEW ROW
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); //reuse table style
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

            //navigate the current affinity menu
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            //options menu and options
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        //RENAME AN AFFINITY DISCUSSION FORUM

        //CREATE A NEW DISCUSSION THREAD

        //form to ask for the new discussion thread title and first message
        public void DisplayStartDiscussionThreadForm(bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //this session variable comes from the Forum control, not from the main post's Affinity subparser module
            int iCurrentThreadedForumID = GetIDofCurrentThreadedForum(userHash, responseBodyArrayList);

            //determine the current title for this discussion forum
            string sTitle = GetThreadedDiscussionTitle(iCurrentThreadedForumID.ToString(), userHash, responseBodyArrayList);

            string sGraphicResource = "";

            if (iCurrentThreadedForumID == -1)
            {
                //present the "CannotPost" message
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
                AppendHtmlHeadingWithStyle("Start a New Topic", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

                //display an annoucement statement table
                //external table format
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                //column of miscellany (left)
                BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);

                //display the sorry no-new-posts-allowed message
                sGraphicResource = "You cannot begin a new thread because the forum no longer exists.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);

                //close an external Table
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            }
            else
            {
                //present the new topic title and first message form
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

                //determine this user's affinity ID
                int iUserAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

                //determine this affinity's title
                string sAffinityTitle = GetAffinityTitle(iUserAffinityID.ToString(), userHash, responseBodyArrayList);

                //heading using all four information sources
                AppendHtmlAffinityHeadingsWithStyle(iUserAffinityID, "Group", sAffinityTitle, "Discussion", sTitle, "AffinityBoundingTable", userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                //print an AffinityDialogTable table border
                BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                //begin the heading/explanation inner table
                BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

                //if this forum is going to be controlled by an active server page, then 
                //don't put the form tag here - put a form tag in the active server page client
                //form element
                //print a Default.aspx?createAffinityForumThread form
                if (!bThisIsDiscussionForumControl)
                {
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createAffinityForumThread", responseBodyArrayList);
                }

                //heading explaining the menu
                sGraphicResource = "<span class=\"AffinityHeading3\">Start a New Topic</span>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sGraphicResource, false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //conclude the heading/explanation inner table and begin the explanation text and form inner table
                //reuse the existing inner table wrapper style for this new table
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                //explanation text field for title
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the field below, enter the title of the topic you want to create.", false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //form text field for title
                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                //one-line textbox window - (empty content)
                AppendHtmlField("", 1, "Title", null, 30, 80, true, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                BeginHtmlTableWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);

                //explanation text for text field for text
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Since you are starting a new topic, you get to write the first message.", false, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the message in the box below.  The message may contain HTML tags.", false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);

                //form text field for text
                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                //multi-line text area - (empty content)
                AppendHtmlTextArea("Text", 8, 70, null, true, false, userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //close the inner text table
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want your message to flow onto the screen?", false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //form text field for format
                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                BeginHtmlTableWithStyle("AffinityDialogInnerSubTableFormatPrompts", userHash, responseBodyArrayList);

                //explanation text for text field for format
                //NEW ROW
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

                //check what the user wants for the text editing parameter
                string sCheckParameter = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString();
                if (userHash.ContainsKey("TextBoxDefaultFormatting"))
                {
                    sCheckParameter = (string)userHash["TextBoxDefaultFormatting"];
                }
                bool bCheck = false;
                if (sCheckParameter == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString())
                {
                    bCheck = true;
                }

                //radio button
                AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(), bCheck, "Plain text (preserves carriage returns)", responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //explanation text for text field for format
                //NEW ROW
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

                //check what the user wants for the text editing parameter
                bCheck = false;
                if (sCheckParameter == c.TEXT_BOX_EDITING_PREFORMATTED.ToString())
                {
                    bCheck = true;
                }

                //radio button
                AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(), bCheck, "Preformatted (preserves all formatting)", responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //explanation text for text field for format
                //NEW ROW
                BeginHtmlRowWithStyle("AffinityDialogInnerSubTable", userHash, responseBodyArrayList);
                BeginHtmlColumnWithStyle("AffinityDialogInnerSubTableLeft", userHash, responseBodyArrayList);

                //check what the user wants for the text editing parameter
                bCheck = false;
                if (sCheckParameter == c.TEXT_BOX_EDITING_HTML.ToString())
                {
                    bCheck = true;
                }

                //radio button
                AppendHtmlRadioButton("Format", c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(), bCheck, "HTML (ignores carriage returns)", responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                //close the inner format table
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create this topic, or scroll down for other options.", false, responseBodyArrayList);
                ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                //NEW ROW: continue the explanation/form inner table
                //reuse the existing inner table wrapper style for this new table
                ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

                //explanation double wedge div (center)
                BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

                //print a submit button
                if (bThisIsDiscussionForumControl)
                {
                    //this is a control constructed by a server evaluation of a control include statement on the main post page
                    //the button must submit the form with an event argument so that the onClick handler will regain control
                    //first, get the unique ID of the forum and the control
                    string sUniqueID = (string)userHash["UniqueID"];
                    AppendHtmlSubmitButtonForPostback("Create", false, sUniqueID, "createAffinityForumThread", responseBodyArrayList);
                }
                else
                {
                    //this is the main ACS-driven Serf web site, so no extra steps are needed to accomplish the Post to Forum button
                    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
                }

                AppendHtmlField(null, 3, "ForumID", (string)iCurrentThreadedForumID.ToString(), 0, 0, true, responseBodyArrayList);

                //close the form only if this is not a server-built form
                if (!bThisIsDiscussionForumControl)
                {
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }

                //conclude the explanation/form table column and row
                ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

                //conclude an AffinityDialogTable table
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            }

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList); //reuse table style
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            //current discussion thread menu
            DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);

            //navigate the current affinity menu
            //the Forum control itself uses this method for the same purpose of formatting the HTML, so this method
            //will get called only if this is not a forum control being called into action by a server parser
            if (!bThisIsDiscussionForumControl)
            {
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

                //options menu and options
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
        }

        //mechanism to create a new discussion thread
        public void CreateAffinityDiscussionThread(bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //this session variable comes from the Forum control, not from the main post's Affinity subparser module
            int iCurrentThreadedForumID = GetIDofCurrentThreadedForum(userHash, responseBodyArrayList);

            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sTitle = Request["Title"];
            string sText = Request["Text"];
            string sFormat = Request["Format"];
            string sForumID = Request["ForumID"];

            //check for incoming nulls
            if (sTitle == null || sTitle.CompareTo("") == 0 || sText == null || sText.CompareTo("") == 0 || sFormat == null || sFormat.CompareTo("") == 0 || sForumID == null || sForumID.CompareTo("") == 0)
            {
                //print errors
                AppendHtmlTotalAffinityFeedbackMessage("Create a Forum Topic", "A field was left blank on the new topic form.", "The forum topic cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iForumID = System.Convert.ToInt32(sForumID);

            int iID = (int)userHash["ID"];
            int iLevel = (int)userHash["Level"];
            int iCourse = (int)userHash["Course"];

            //check whether the forum ID is the same as the session variable in userHash
            if (iForumID != iCurrentThreadedForumID)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Access to Forum Denied", "You are not authorized to enter this forum.", "If you think you should be, consult with your", "instructor or Serf system administrator.", "", userHash, responseBodyArrayList);
                return;
            }

            //determine the identity of the current thread - this is a new thread, ready for its first message
            int iThreadIdentity = GetIdentityForColumnInTable("ThreadedForumMessages", "PostID", userHash, responseBodyArrayList);
            if (iThreadIdentity == 0)
            {
                iThreadIdentity = GetIdentityForColumnInTable("ThreadedForumMessages", "PostID", userHash, responseBodyArrayList);
            }

            //check for HTML syntax errors
            string sErrorMessage = VerifyHtmlInString(sTitle, userHash, responseBodyArrayList);
            if (sErrorMessage != null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Topic Not Inserted", "The topic was not inserted because the title contains a syntax error.", "The error message reads as follows:", sErrorMessage, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }
            sErrorMessage = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
            if (sErrorMessage != null)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Topic Not Inserted", "The topic was not inserted because the text contains a syntax error.", "The error message reads as follows:", sErrorMessage, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }

            //convert to HTML escape codes
            sText = ConvertCriticalCharsToHtmlHexCodes(sText);

            //check for oversized data input
            if (sText.Length > 7999)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Message Is Too Long", "The message you wrote exceeds the limit of 8,000 characters.", "Please write a shorter message, and if you must write more,", "put the additional text into a reply to the message.", "Click your browser's Back button to shorten the message.", userHash, responseBodyArrayList);
                return;
            }

            //current time
            JavaDate jdLatest = new JavaDate();

            //the format must be a number before it goes into the SQL statement
            int iFormat;
            if (!int.TryParse(sFormat, out iFormat))
            {
                AppendHtmlTotalAffinityFeedbackMessage("Topic Not Created", "The topic could not be inserted into the database.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            //insert the new thread that is in fact a top level message into the ThreadedForumMessages table, using the thread identity and forum ID as keys
            //this insertion is SQL with a single message, so you have to pretend that the thread is also the first message
            int iRowsAffected = 0;
            string sSql = "insert into ThreadedForumMessages values (" + iThreadIdentity + ", " + iForumID + ", " + iThreadIdentity + ", " + iThreadIdentity + ", 1, 1, " + iID + ", " + iFormat + ", '" + jdLatest.getTime() + "', '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "', '" + sText + "')";
            iRowsAffected = SubmitSQLExecuteNonQuery(sSql, userHash);
            if (iRowsAffected == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Topic Not Created", "The topic could not be inserted into the database.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            //now that we are done inserting this new topic message, call the thread-listing/viewing/choosing mechanism to display it
            ViewThread(iThreadIdentity, -1, bThisIsDiscussionForumControl, userHash, responseBodyArrayList);
        }
        //CREATE A NEW DISCUSSION THREAD

        public void ListDiscussionTopicsForAllDiscussionsInThisGroup(bool bSkipWelcome, int iThreadedForumID, int iCurrentAffinityID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            DisplayMenuOfAffinityDiscussions(bSkipWelcome, true, userHash, responseBodyArrayList);
        }
    }
}
