using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace Serf
{
    public partial class Affinity : Utility
    {
        // ****************
        //   Entering and Editing Communities Welcome
        //
        public void DisplayEditEnterCommunitiesWelcomeForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourse = (int)userHash["Course"];
            int iUserID = (int)userHash["ID"];
            Roster roster = new Roster();
            roster.getRosterIDforCourse(iCourse, userHash, responseBodyArrayList);

            // get ID of the current affinity cluster
            int affinityClusterID = this.GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // get current welcome
            string welcome = this.GetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_ENTER_COMMUNITIES_WELCOME, affinityClusterID.ToString(), userHash, responseBodyArrayList);
            if (welcome.Equals("-1"))
            {
                welcome = "";
            }

            // get title of the current affinity cluster
            string sScreenTitle = this.GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // make a form
            this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?editEnterCommunitiesWelcome", responseBodyArrayList);

            // write heading
            string sDialogHeading = "<span class=\"AffinityHeading3\">Edit the Enter the Communities Welcome</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write inner table 1
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // write explanation in left cell
            string sLeftSide = "You chose to edit the welcome that users get<br>when they enter the communities.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLeftSide, true, responseBodyArrayList);
            sLeftSide = "Please make your changes in the box below.<br>You may include HTML codes.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLeftSide, true, responseBodyArrayList);

            // write welcome text area
            this.AppendHtmlTextArea("WelcomeText", 15, 70, this.ConvertHtmlHexCodesToChars(welcome, false), true, false, userHash, responseBodyArrayList);

            // end first column
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            // end inner table 1
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write inner table 2
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write explanation in center cell
            string sCenter = "To register the changes, press the Edit Welcome button.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCenter, true, responseBodyArrayList);

            // write Edit Welcome button
            this.AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);

            // end form
            this.ConcludeHtmlForm(true, responseBodyArrayList);

            // write column and row terminations to close inner table 2
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // write out bottom of dialog table
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // write generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write generic what to do menu
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // write terminations on generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write current group options table
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        public void EditEnterCommunitiesWelcome(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sWelcome = httpRequest["WelcomeText"];
            if (sWelcome.Trim().Length > 0)
            {
                if (sWelcome.Length > 8000)
                {
                    sWelcome = sWelcome.Substring(0, 7999);
                }
            }
            else
            {
                sWelcome = "";
            }

            // get ID of current affinity cluster
            int affinityClusterID = this.GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // get title of the affinity cluster
            string sScreenTitle = this.GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // update the welcome
            this.SetValueOfAffinityClusterProperty(c.AFFINITY_CLUSTER_PROPERTY_ENTER_COMMUNITIES_WELCOME, affinityClusterID.ToString(), sWelcome, userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sDialogHeading = "<span class=\"AffinityHeading3\">The Welcome Was Updated</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

            // write out the body of the dialog
            string sDialogBody = "The enter the communities welcome was updated as you requested.<br>&nbsp;";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, true, responseBodyArrayList);

            // write out bottom of dialog table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // write generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // write generic what to do menu
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // write terminations on generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write current group options table
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }






        // ***************
        //  WELCOMES FOR COMMUNITIES
        //

        public void DisplayEditAffinityCommunityWelcomeForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourse = (int)userHash["Course"];
            int iUserID = (int)userHash["ID"];
            Roster roster = new Roster();
            roster.getRosterIDforCourse(iCourse, userHash, responseBodyArrayList);

            // get communityID parameter
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string communityID = httpRequest["CommunityID"];
            bool bProblemFound = false;
            int iCommunityID = 0;
            if ((communityID == null) || (communityID.Length == 0))
            {
                bProblemFound = true;
            }
            else if (!int.TryParse(communityID, out iCommunityID))
            {
                bProblemFound = true;
            }

            if (bProblemFound == true)
            {
                this.AppendHtmlTotalAffinityFeedbackMessage("Edit a Community Welcome", "You left a field blank on the Edit a Community Welcome page.", "The community was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // get the title from the database
            string communityTitle = "";
            string sqlTitle = "Select Title from CommunityIndex where CommunityID = " + iCommunityID;
            SqlDataReader sqlDataReaderTitle = SubmitSqlExecuteReader(sqlTitle, true, userHash);
            if (sqlDataReaderTitle != null)
            {
                if (sqlDataReaderTitle.Read())
                {
                    communityTitle = (string)sqlDataReaderTitle["Title"];
                    if (communityTitle != null)
                    {
                        communityTitle = communityTitle.Trim();
                    }
                    else
                    {
                        communityTitle = "";
                    }
                }
                sqlDataReaderTitle.Close();
            }

            // get current welcome via communityID
            string sWelcome = this.GetValueOfCommunityProperty(c.COMMUNITY_PROPERTY_WELCOME_TEXT, communityID, userHash, responseBodyArrayList);
            if (sWelcome.Equals("-1"))
            {
                sWelcome = "";
            }


            // get ID of the current affinity cluster
            int affinityClusterID = this.GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // get title of the current affinity cluster
            string sScreenTitle = this.GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // make a form
            this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?editThisAffinityCommunityWelcome", responseBodyArrayList);

            // write heading
            string sDialogHeading = "<span class=\"AffinityHeading3\">Create or Edit a Community Welcome</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write inner table 1
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // write explanation in left cell
            string sLeftSide = "You chose to edit the welcome in the community named";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLeftSide, true, responseBodyArrayList);
            sLeftSide = this.ConvertHtmlHexCodesToChars(communityTitle, false) + ".";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLeftSide, true, responseBodyArrayList);
            sLeftSide = "Please make your changes in the box below.<br>You may include HTML codes.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLeftSide, true, responseBodyArrayList);

            // write welcome text area
            this.AppendHtmlTextArea("WelcomeText", 15, 70, this.ConvertHtmlHexCodesToChars(sWelcome, false), true, false, userHash, responseBodyArrayList);

            // end first column
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

            // end inner table 1
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write inner table 2
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write explanation in center cell
            string sCenter = "To register the changes, press the Edit Welcome button.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCenter, true, responseBodyArrayList);

            // write Edit Welcome button
            this.AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);

            // put in hidden field for CommunityID
            this.AppendHtmlField(null, 3, "CommunityID", communityID.ToString(),
                0, 0, true, responseBodyArrayList);

            // end form
            this.ConcludeHtmlForm(true, responseBodyArrayList);

            // write column and row terminations to close inner table 2
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

            // write out bottom of dialog table
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // write generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write generic what to do menu
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // write terminations on generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write current group options table
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }




        public void EditAffinityCommunityWelcome(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // get communityID parameter
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string communityID = httpRequest["CommunityID"];

            // get title of the community to display on the screen
            string sScreenTitle = this.GetCommunityTitle(communityID, userHash, responseBodyArrayList);

            string sWelcome = httpRequest["WelcomeText"];
            if (sWelcome.Trim().Length > 0)
            {
                if (sWelcome.Length > 8000)
                {
                    sWelcome = sWelcome.Substring(0, 7999);
                }
            }
            else
            {
                sWelcome = "";
            }

            // update the db
            this.SetValueOfCommunityProperty(c.COMMUNITY_PROPERTY_WELCOME_TEXT, communityID, sWelcome, userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sDialogHeading = "<span class=\"AffinityHeading3\">Community Welcome Was Updated</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

            // write out the body of the dialog
            string sDialogBody = "The community welcome was updated as you requested.<br>&nbsp;";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, true, responseBodyArrayList);

            // write out bottom of dialog table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // write generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            // write generic what to do menu
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

            // write terminations on generic subform inner table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write current group options table
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }











        //  ROLES
        //
        public void DisplayAffinityRolesMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // get ID of the current affinity cluster
            int affinityClusterID = this.GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // get title of the current affinity cluster
            string sScreenTitle = this.GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sDialogHeading = "<span class=\"AffinityHeading3\">Affinity Role Options</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // write the beginning of text for inside the table
            string sDialogBody = "Roles consist of groups of privileges you can assign to certain users. ";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, false, responseBodyArrayList);

            sDialogBody = "If the role you want does not exist, you can create a new role. ";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, false, responseBodyArrayList);

            sDialogBody = "Then you give that role the privileges people serving in that role should have. ";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, false, responseBodyArrayList);

            sDialogBody = "To give someone a role's privileges, you assign the person that role.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write the menu prompt in a new inner table
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            sDialogBody = "&nbsp;<br>What would you like to do?  Click one of the options listed below.";            
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogBody, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write generic menu in a new inner table
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write the role options menu and wrap up the inner table
            this.displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);

            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // write group options for current group in a new outer table
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        public void displayAffinityRolesGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.BeginHtmlTableWithStyle("AffinityUnorderedListFrame", userHash, responseBodyArrayList);
            this.BeginHtmlRowWithStyle("AffinityUnorderedListFrame", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityUnorderedListFrame", userHash, responseBodyArrayList);

            this.BeginHtmlUnorderedListWithStyle("AffinityUnorderedList", userHash, responseBodyArrayList);

            string sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?ListAffinityRoles\">List the Roles</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?CreateAffinityRole\">Create a New Role</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteAffinityRole\">Delete a Role</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?ReconfigureAffinityRole\">Reconfigure a Role</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?GiveAffinityRolePrivileges\">Give Privileges to a Role</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            sLink = "<li><a class=\"AffinityUnorderedList\" href=\"" + c.sMyIPAddress + "/Default.aspx?EnterAffinity\">Enter a Group</a></li>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLink, false, responseBodyArrayList);

            this.EndHtmlUnorderedListWithStyle("AffinityOrdered", userHash, responseBodyArrayList);

            // write column, row and table terminations
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        }









        public void ListAffinityRoles(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // get ID of the current affinity cluster
            int affinityClusterID = this.GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);

            // get title of the current affinity cluster
            string sScreenTitle = this.GetAffinityClusterTitle(affinityClusterID.ToString(), userHash, responseBodyArrayList);

            // write out screen heading
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(sScreenTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // write out dialog table
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // write out dialog title, find the roles list and write it out
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string sDialogHeading = "<span class=\"AffinityHeading3\">Affinity Roles</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // get affinity roles and write them out
            string sqlRoles = "Select * from AffinityRolesIndex where AffinityClusterID = " + affinityClusterID + " order by AffinityRoleID";
            SqlDataReader sqlDataReaderRoles = SubmitSqlExecuteReader(sqlRoles, true, userHash);
            if (sqlDataReaderRoles == null)
            {
                string sActionPerformed = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sActionPerformed, false, responseBodyArrayList);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sqlRoles, false, responseBodyArrayList);
            }
            else
            {
                // write out the roles
                int maximumNumberOfColumns = 16;
                int maximumNumberOfStringReturnedPerCell = 4;
                this.AppendHtmlDataReader(sqlDataReaderRoles, "Affinity Roles", false, maximumNumberOfColumns, maximumNumberOfStringReturnedPerCell, false, userHash, responseBodyArrayList);
                sqlDataReaderRoles.Close();
            }

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write the menu title in a new inner table
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write the generic what to do menu title
            sDialogHeading = "<span class=\"AffinityHeading3\">Affinity Role Options</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sDialogHeading, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // write generic menu in a new inner table
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // write the role options menu and wrap up the inner table
            this.displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);

            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }






        public void DisplayCreateAffinityRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int colCellPadding = 0;
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                colCellPadding = Convert.ToInt32(sColCellPadding);
            }
            string fillColor1 = (string)userHash["FillColor1"];

            // draw the Title field for the form
            this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createAffinityRole", responseBodyArrayList);
            this.AppendHtmlHeading("Create a New Role", true, false, 2, userHash, responseBodyArrayList);

            this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blank to give this role a title.", true, responseBodyArrayList);

            // draw the fields
            this.BeginHtmlSizedTable(true,
               1,
               0,
               colCellPadding,
               0,
               "",
               fillColor1,
               "", responseBodyArrayList);

            // Title field
            this.BeginHtmlTableRow(responseBodyArrayList);
            this.BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Title", false, responseBodyArrayList);
            this.ConcludeHtmlTableCell(responseBodyArrayList);
            this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            this.AppendHtmlField("", 1, "Title", null,
                70, 252, true, responseBodyArrayList);
            this.ConcludeHtmlTableCell(responseBodyArrayList);
            this.ConcludeHtmlTableRow(responseBodyArrayList);
            this.ConcludeHtmlTable(responseBodyArrayList, true);

            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To create the role, click the Create button.", true, responseBodyArrayList);

            this.AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            this.ConcludeHtmlForm(true, responseBodyArrayList);

            // write a generic what-to-do menu for another whatToDo within this role
            this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // write heading
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);

            // write off a little (5 pixels)
            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // display tasks you can do on a role
            this.displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // write off a little (5 pixels)
            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            this.AppendHtmlBreak(responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }




        public void DisplayDeleteAffinityRoleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.displayDeleteAffinityRoleFormGuts("Delete a Group Role", userHash, responseBodyArrayList);

            // write a generic what-to-do menu for another whatToDo within this role
            this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // write heading
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Affinity Role Options", true, responseBodyArrayList);

            // write off a little (5 pixels)
            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            // display tasks you can do on a role
            this.displayAffinityRolesGenericWhatToDoMenu(userHash, responseBodyArrayList);

            // write off a little (5 pixels)
            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            this.AppendHtmlBreak(responseBodyArrayList);

            // display options for appending to mailing list, user type, user level, whether displaying private docs, etc
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }























    }
}
