/*
 * Builds the pages for editing the welcome text of a group, a discussion or a community. Every
 * method writes its HTML into responseBodyArrayList and reads form input from the HttpRequest
 * stored in userHash under "HttpRequest". The discussion and community menu methods render a
 * dropdown of IDs limited to the current cluster and post the chosen ID. The form methods check
 * that ID, load the title and the stored welcome, and render a WelcomeText textarea plus a hidden
 * ID field. The Edit methods read those two fields back, clamp the text and store it as a
 * property. Each page opens nested bounding, dialog and inner tables, closes them in reverse
 * order, and ends with the shared menus and the user-type options.
 */
using Constants = Serf.c;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Net.Mail;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace Serf
{
    public partial class Affinity : Serf.Utility
    {
        //=======================================================================================
        public void DisplayEditAffinityWelcomeForm(Hashtable userHash, ArrayList responseBodyArrayList)
        // Show a form to edit a welcome to a Script.
        {

            // The casts require userHash to hold boxed ints under "Course" and "ID". A missing key
            // gives null, and unboxing it throws before any HTML is written.
            int userCourse = (int)userHash["Course"];
            int userID = (int)userHash["ID"];

            Roster roster = new Roster();
            roster.getRosterIDforCourse(userCourse, userHash, responseBodyArrayList);

            // HttpRequest's indexer searches the query string, form, cookies and server variables
            // in turn, so AffinityID may arrive by any of them.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string affinityID = httpRequest["AffinityID"];
            bool missingAFieldFlag = false;
            int affinityIDNumber = 0;
            // A null, empty or non-integer ID sets the flag. For example, "12a" fails TryParse,
            // while " 12" parses to 12 because TryParse allows surrounding white space. Only the
            // parsed number goes into the SQL below. The raw string is still what reaches the
            // property lookup and the hidden field.
            if (affinityID == null || affinityID.Length == 0 || !int.TryParse(affinityID, out affinityIDNumber))
            { missingAFieldFlag = true; }

            // On a bad ID the page holds only the feedback message. Returning here skips the query
            // and every table Begin call, so no markup is left open.
            if (missingAFieldFlag == true)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Edit a Group Welcome", "You left a field blank on the Edit a Group Welcome page.", "The group was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The title stays empty when the reader is null or the query returns no row, and the
            // page still renders.
            string title = "";
            string sqlString;
            sqlString = "Select OwnerID, Title from AffinityIndex where AffinityID = " + affinityIDNumber;


            // Only the first row is read. The reader is closed once that row is handled, whether
            // or not a row came back.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (dataReader != null)
            {
                if (dataReader.Read())
                {
                    string.Concat("", (int)dataReader["OwnerID"]);
                    title = (string)dataReader["Title"];
                    if (title != null)
                    { title = title.Trim(); }
                    else
                    { title = ""; }

                }
                dataReader.Close();
            }

            // A stored value of "-1" is treated as no welcome at all and is shown as an empty box.
            // That lets the same form create a welcome as well as change one.
            string welcomeText = GetValueOfAffinityProperty(Constants.AFFINITY_PROPERTY_WELCOME_TEXT, affinityID,
                 userHash, responseBodyArrayList);
            if (welcomeText.Equals("-1"))
            { welcomeText = "";  }

            // The page heading is the current cluster's title, not the group's. The group title
            // appears in the prompt text further down.
            int affinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            string affinityClusterTitle = GetAffinityClusterTitle(affinityClusterID.ToString(),
                userHash, responseBodyArrayList);

            // Three nested levels open here: the bounding table row and column, then the dialog
            // table, then the inner dialog table. The form is opened inside the innermost one.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(affinityClusterTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form posts to Default.aspx with the editThisAffinityWelcome query and carries
            // the WelcomeText and AffinityID fields back to the server.
            BeginHtmlForm("post", true, Constants.sMyIPAddress + "/Default.aspx?editThisAffinityWelcome",
                responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Create or Edit a Group Welcome</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            // Closing the current column and row and then opening a new styled row and column
            // starts the next block of the inner table. This Conclude-then-Begin pattern repeats
            // between blocks so each block sits in its own row.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "You chose to edit the welcome in the group named",
                true, responseBodyArrayList);

            string titleWithPeriod;
            // The title is run through ConvertHtmlHexCodesToChars before display. A period is
            // appended to end the sentence begun by the previous text.
            titleWithPeriod = ConvertHtmlHexCodesToChars(title, false) + ".";

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                titleWithPeriod, true, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "Please make your changes in the box below.<br>You may include HTML codes.", true, responseBodyArrayList);

            // The textarea is named WelcomeText, the field EditAffinityWelcome reads. The stored
            // welcome goes through the same conversion as the title before it is placed in the
            // box.
            AppendHtmlTextArea("WelcomeText", 15, 70, ConvertHtmlHexCodesToChars(welcomeText, false),
                true, false, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "To register the changes, press the Edit Welcome button.", true, responseBodyArrayList);

            AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);
            // The raw AffinityID string is sent along as a form field so the update step knows
            // which group to change. EditAffinityWelcome reads it back without the integer check
            // made above.
            AppendHtmlField((string)null, 3, "AffinityID", affinityID.ToString(),
                0, 0, true, responseBodyArrayList);

            // Closing runs in reverse order of opening. The form closes first, since it was opened
            // inside the inner dialog table, then the inner table, then the dialog table.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // After the dialog tables, one new row holds the manage menu. The next row, in the
            // bounding table, holds the current-cluster menu in double-column form.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            // Closing the bounding table ends the page body. The user-type and level options are
            // appended last, after every table is closed.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar,
                responseBodyArrayList);

        } // end DisplayEditAffinityWelcomeForm

        //=======================================================================================
        public void EditAffinityWelcome(Hashtable userHash, ArrayList responseBodyArrayList)
        // Update a change to the welcome for this Script.
        {

            // Both inputs are read as DisplayEditAffinityWelcomeForm posts them: the hidden
            // AffinityID field and the WelcomeText textarea.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string affinityID = httpRequest["AffinityID"];

            // The group title is fetched before the update and used as this page's heading,
            // whereas the form page shows the cluster title.
            string affinityTitle = GetAffinityTitle(affinityID, userHash, responseBodyArrayList);

            string welcomeText = httpRequest["WelcomeText"];

            // Text that is empty after trimming is stored as an empty string, while non-blank text
            // keeps its surrounding white space. Text longer than 8000 characters is cut to its
            // first 7999, so a 9000-character entry is stored as 7999 characters. An entry of
            // exactly 8000 is kept whole.
            if (welcomeText.Trim().Length > 0)
            {
                if (welcomeText.Length > 8000)
                { welcomeText = welcomeText.Substring(0, 8000 - 1); }
            }
            else
            { welcomeText = "";  }

            // The welcome is stored before any output is written. The confirmation that follows is
            // rendered once this call returns, with nothing here inspecting its outcome.
            SetValueOfAffinityProperty(Constants.AFFINITY_PROPERTY_WELCOME_TEXT, affinityID, welcomeText,
                userHash, responseBodyArrayList);          

            // No form is opened on this page, so the dialog content is plain text inside the same
            // nested tables.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(affinityTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Affinity Welcome Was Updated</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            // This row uses the AffinityDialog style classes rather than the inner-table classes
            // used on the form pages.
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "The group welcome was updated as you requested.<br>&nbsp;",
                true, responseBodyArrayList);

            // The confirmation's own row and column are closed here, before the inner and dialog
            // tables, so the open and close calls stay balanced.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // The rest mirrors the form page: a manage-menu row, then a current-cluster menu row,
            // then the bounding table is closed and the options are appended.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar, responseBodyArrayList);

        } // end EditAffinityWelcome

        //=======================================================================================

        //=======================================================================================
        public void DisplayEditDiscussionWelcomeMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        // Show a form to edit a welcome for a discussion.
        {
            // Display the banner and sidebar
            int affinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            // The cluster ID read just above supplies the heading title. It also limits which
            // discussions the dropdown lists.
            string affinityClusterTitle = GetAffinityClusterTitle(affinityClusterID.ToString(),
                userHash, responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(affinityClusterTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // This form posts to Default.aspx with the EditThisDiscussionWelcome query. Its only
            // input is the ThreadedForumID dropdown built below.
            BeginHtmlForm("post", true, Constants.sMyIPAddress + "/Default.aspx?EditThisDiscussionWelcome", responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Create or Edit a Discussion's Welcome</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // The instruction is built from two appended strings. The trailing space on the first
            // keeps the words apart where they join.
            generalTextString = "Pull down the menu to select the discussion in which you want ";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            generalTextString = "to edit the welcome, then click the Edit Welcome button.";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            // A 10-unit transparent spacer separates the instruction from the dropdown.
            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            string whereClause;
            // The filter keeps ThreadedForumIndex rows whose TypeOfParentID is 1 and whose
            // ParentID is an AffinityID in the current cluster. For cluster 5 it reads
            // "(TypeOfParentID = 1 and ParentID IN (select AffinityID from AffinityIndex where
            // AffinityClusterID = 5))".
            whereClause = "(TypeOfParentID = 1" +
                    " and ParentID IN (select AffinityID" +
                    " from AffinityIndex where AffinityClusterID = " + affinityClusterID + "))";

            // The dropdown lists the matching ThreadedForumIndex rows by Title under the field
            // name ThreadedForumID. DisplayEditDiscussionWelcomeForm reads its value under that
            // same name.
            AppendHtmlDropdownMenuFedFromTable("ThreadedForumID", 1, "ThreadedForumIndex",
                "", "", "ThreadedForumID", whereClause, "", "Title", "",
                "", "", "", "", "", "", "", 60, //60 chars in Title
                userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            // The submit button is the only control besides the dropdown, and no hidden fields are
            // added on this page.
            AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);

            // The form and the tables close in reverse order of opening. The manage and cluster
            // menus then follow in their own rows, as on the other pages.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar,
                responseBodyArrayList);

        } // end DisplayEditDiscussionWelcomeMenu

        //=======================================================================================
        public void DisplayEditDiscussionWelcomeForm(Hashtable userHash, ArrayList responseBodyArrayList)
        // Show a form to edit a welcome for a discussion.
        {

            // As on the group form, userHash must hold boxed ints under "Course" and "ID", or the
            // casts throw.
            int userCourse = (int)userHash["Course"];
            int userID = (int)userHash["ID"];

            Roster roster = new Roster();
            roster.getRosterIDforCourse(userCourse, userHash, responseBodyArrayList);

            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            // ThreadedForumID normally arrives from the dropdown on
            // DisplayEditDiscussionWelcomeMenu. A null, empty or non-integer value, such as "x7",
            // stops the page with a feedback message before any query runs.
            string threadedForumID = httpRequest["ThreadedForumID"];
            bool missingAFieldFlag = false;
            int threadedForumIDNumber = 0;
            if (threadedForumID == null || threadedForumID.Length == 0 || !int.TryParse(threadedForumID, out threadedForumIDNumber))
            { missingAFieldFlag = true; }

            if (missingAFieldFlag == true)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Edit a Discussion's Welcome", "You left a field blank on the Edit a Discussion's Welcome page.", "The discussion was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string title = "";
            string sqlString;
            // Only Title is selected, and only the parsed integer is placed in the query. For
            // input "42" the query ends "where ThreadedForumID = 42".
            sqlString = "Select Title from ThreadedForumIndex where ThreadedForumID = " + threadedForumIDNumber;


            // The title stays empty if no reader or no row comes back. The reader is closed after
            // at most one row is read.
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (dataReader != null)
            {
                if (dataReader.Read())
                {
                    title = (string)dataReader["Title"];
                    if (title != null)
                    { title = title.Trim(); }
                    else
                    { title = ""; }

                }
                dataReader.Close();
            }

            // The property lookup takes the raw ID string. A result of "-1" is again treated as no
            // stored welcome, so the box starts empty.
            string welcomeText = GetValueOfThreadedForumProperty(Constants.THREADED_FORUM_PROPERTY_WELCOME_TEXT,
                threadedForumID, userHash, responseBodyArrayList);
            if (welcomeText.Equals("-1"))
            { welcomeText = "";  }

            // As on the group form, the heading shows the cluster title, and the discussion title
            // appears only in the prompt.
            int affinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            string affinityClusterTitle = GetAffinityClusterTitle(affinityClusterID.ToString(),
                userHash, responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(affinityClusterTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form posts to Default.aspx with the editThisDiscussionWelcome query, sending
            // WelcomeText and the hidden ThreadedForumID, the two fields EditDiscussionWelcome
            // reads.
            BeginHtmlForm("post", true, Constants.sMyIPAddress + "/Default.aspx?editThisDiscussionWelcome",
                responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Create or Edit a Discussion Welcome</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "You chose to edit the welcome in the discussion named",
                true, responseBodyArrayList);

            string titleWithPeriod;
            // The discussion title goes through ConvertHtmlHexCodesToChars and gets a period to
            // finish the preceding sentence.
            titleWithPeriod = ConvertHtmlHexCodesToChars(title, false) + ".";

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                titleWithPeriod, true, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "Please make your changes in the box below.<br>You may include HTML codes.", true, responseBodyArrayList);

            // The textarea name WelcomeText must match the field that EditDiscussionWelcome reads
            // back.
            AppendHtmlTextArea("WelcomeText", 15, 70, ConvertHtmlHexCodesToChars(welcomeText, false),
                true, false, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "To register the changes, press the Edit Welcome button.", true, responseBodyArrayList);

            AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);
            // The raw ThreadedForumID string is sent along as a form field so the update step
            // knows which discussion to change.
            AppendHtmlField((string)null, 3, "ThreadedForumID", threadedForumID.ToString(),
                0, 0, true, responseBodyArrayList);

            // The form closes before the inner and dialog tables because it was opened inside
            // them.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // The user-type and level options come last, after the bounding table is closed.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar, responseBodyArrayList);

        } // end DisplayEditDiscussionWelcomeForm

        //=======================================================================================
        public void EditDiscussionWelcome(Hashtable userHash, ArrayList responseBodyArrayList)
        // Update a change to the welcome for this discussion.
        {
            // ThreadedForumID and WelcomeText are read as DisplayEditDiscussionWelcomeForm posts
            // them, and the ID string is used without further parsing.
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string threadedForumID = httpRequest["ThreadedForumID"];

            // The discussion title is fetched before the update and becomes this page's heading.
            string threadedDiscussionTitle =
                GetThreadedDiscussionTitle( threadedForumID, userHash,
                responseBodyArrayList);

            string welcomeText = httpRequest["WelcomeText"];

            // This is the same clamp as for groups. Whitespace-only text becomes empty, and an
            // 8001-character entry is cut to its first 7999 characters.
            if (welcomeText.Trim().Length > 0)
            {
                if (welcomeText.Length > 8000)
                { welcomeText = welcomeText.Substring(0, 8000 - 1); }
            }
            else
            { welcomeText = "";  }

            // The text is stored as the discussion's welcome property before any HTML is written.
            // The confirmation below is rendered once the call returns.
            SetValueOfThreadedForumProperty(Constants.THREADED_FORUM_PROPERTY_WELCOME_TEXT, threadedForumID,
                welcomeText, userHash, responseBodyArrayList);          


            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(threadedDiscussionTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Discussion Welcome Updated</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            // This confirmation row uses the AffinityDialog style classes, as EditAffinityWelcome
            // does.
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash,
                "The discussion's welcome was updated as you requested.<br>&nbsp;",
                true, responseBodyArrayList);

            // The confirmation's row and column close before the inner and dialog tables, keeping
            // the Begin and Conclude calls paired.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            // The manage menu and the current-cluster menu then fill two further bounding-table
            // rows before the page is closed.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu( Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar,
                responseBodyArrayList);

        } // end EditDiscussionWelcome

        //=======================================================================================

        //=======================================================================================
        public void DisplayEditAffinityCommunityWelcomeMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        // Show a form to edit a welcome to a community.
        {
            // Display the banner and sidebar
            int affinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
            // The current cluster ID gives the heading title and also filters the communities
            // offered in the dropdown.
            string affinityClusterTitle = GetAffinityClusterTitle(affinityClusterID.ToString(),
                userHash, responseBodyArrayList);

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            AppendHtmlHeadingWithStyle(affinityClusterTitle, 1, "AffinityBoundingTable",
                userHash, responseBodyArrayList);

            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // This form posts to Default.aspx with the EditThisAffinityCommunityWelcome query. Its
            // only input is the CommunityID dropdown.
            BeginHtmlForm("post", true, Constants.sMyIPAddress + "/Default.aspx?EditThisAffinityCommunityWelcome", responseBodyArrayList);

            string generalTextString;
            generalTextString = "<span class=\"AffinityHeading3\">Create or Edit a Community Welcome</span>";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // The two appended strings form one instruction, and the space ending the first keeps
            // the words apart.
            generalTextString = "Pull down the menu to select the community in which you want ";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            generalTextString = "to edit the welcome, then click the Edit Welcome button.";
            AppendHtmlText("", Constants.SCREENTEXTCOLOR, userHash, generalTextString, false, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            string whereClause;
            // The filter is a plain cluster match. For cluster 5 it reads "AffinityClusterID = 5",
            // so only communities in the current cluster are listed.
            whereClause = "AffinityClusterID = " + affinityClusterID;

            // The dropdown lists the matching CommunityIndex rows by Title under the field name
            // CommunityID, which is the value the form submits.
            AppendHtmlDropdownMenuFedFromTable("CommunityID", 1, "CommunityIndex",
                "", "", "CommunityID", whereClause, "", "Title", "",
                "", "", "", "", "", "", "", 60, //60 chars in Title
                userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(10, userHash, responseBodyArrayList);

            // As on the discussion menu, the submit button is the only other control, and no
            // hidden field is added.
            AppendHtmlSubmitButton("Edit Welcome", false, responseBodyArrayList);

            // The form closes first, then the inner and dialog tables, reversing the order in
            // which they were opened.
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);

            DisplayManageAffinityGenericWhatToDoMenu( true, userHash, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu(Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                userHash, responseBodyArrayList);

            // The bounding table closes after the two menus, and the user-type and level options
            // are appended last.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Constants.bCenteringDueToSidebar,
                responseBodyArrayList);

        } // end DisplayEditAffinityCommunityWelcomeMenu
    }

} // end namespace
