/*
 * Builds the HTML for a group's ezine pages by appending markup fragments, in order, to
 * responseBodyArrayList, while userHash carries the per-request state to every helper
 * (CreateAffinityEzine reads the HttpRequest from it). Each page first resolves the current
 * group's ID and looks up its title for the top heading. It then opens the bounding, dialog and
 * inner dialog tables, fills their rows, and finishes with menus and the user-type options. The
 * folder and subfolder pages show only a notice that the feature is not released yet. Creating an
 * ezine takes two requests: DisplayCreateAffinityEzineForm posts a Title field, and
 * CreateAffinityEzine validates it, reserves an ID, inserts an EzineIndex row and shows links to
 * the result; the delete menu lists the group's ezines as links that carry each ezine's ID.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace Serf
{
    public partial class Affinity : Utility
	{
        /// <summary>
        /// Renders the Create Folder page for the current group. It has no input fields or submit
        /// button: the page is the group heading, a notice that the feature is not released, and
        /// the navigation menus. Because markup is only appended, the order of the Begin and
        /// Conclude calls below sets the nesting of the output.
        /// </summary>
        public void DisplayCreateFolderInEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // The ID must be resolved before the title lookup below, because GetAffinityTitle
            // takes that ID as a string.
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            // The title becomes the level-1 heading at the top of the bounding table, so every
            // page in this group starts with the same header.
            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // The span markup is passed straight into AppendHtmlText, so the AffinityHeading3
            // class styles this subheading within the dialog table.
            string textString = "<span class=\"AffinityHeading3\">Create an Ezine Folder</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // These three AppendHtmlText calls make up one notice sentence. Except for the last
            // fragment, each ends with a space or breaks mid-phrase, so the pieces read as one
            // line once appended.
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // Puts the current group's generic menu in the last inner row so the user has
            // somewhere to go from this page; the constant asks for the double-column layout.
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            // The user-type and level options are appended after the bounding table is concluded,
            // so they fall outside the group layout. Every page in this file ends with the same
            // call and the same arguments.
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the Delete Folder page with the same layout and notice as
        /// DisplayCreateFolderInEzineForm; only the subheading text differs. Changing the shared
        /// layout means editing all four folder and subfolder methods in the same way.
        /// </summary>
        public void DisplayDeleteFolderInEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // This subheading is the only content that sets this page apart from the other three
            // folder pages.
            string textString = "<span class=\"AffinityHeading3\">Delete an Ezine Folder</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the Create Subfolder page, built the same way as the folder pages: heading,
        /// not-released notice, group menu and user options, with no form to submit.
        /// </summary>
        public void DisplayCreateSubfolderInEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Only this subheading separates the page from its sibling folder forms.
            string textString = "<span class=\"AffinityHeading3\">Create an Ezine Subfolder</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the Delete Subfolder page, the last of the four notice-only folder pages, each
        /// built row for row the same way.
        /// </summary>
        public void DisplayDeleteSubfolderInEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            // Only the subheading text differs from the other three folder pages.
            string textString = "<span class=\"AffinityHeading3\">Delete an Ezine Subfolder</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is a coming attraction that has not been", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the form for the first step of ezine creation. Its Title field is posted to the
        /// createAffinityEzine query, where CreateAffinityEzine reads it by the same field name.
        /// Below the form it appends the manage menu and the current group's menu.
        /// </summary>
        public void DisplayCreateAffinityEzineForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Unlike the folder pages, the ID and title are looked up before any markup is
            // appended.
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            // Bounding table, row 0
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Bounding table, row 1
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form opens inside the inner dialog table and closes only after the submit
            // button, so the Title field and the Create button post together in one request. The
            // action URL is built from Serf.c.sMyIPAddress.
            this.BeginHtmlForm("post", true, Serf.c.sMyIPAddress + "/Default.aspx?createAffinityEzine", responseBodyArrayList);
            string textString = "<span class=\"AffinityHeading3\">Create a New Ezine in This Group</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, true, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a title for the ezine you want to create. ", false, responseBodyArrayList);
            // Tells the user that titles must be unique among their ezines. CreateAffinityEzine
            // checks only that the title is not empty, so this line is the only place where
            // uniqueness is mentioned.
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each one of your ezines must have a unique title.", true, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The field is named "Title", and that name is the key CreateAffinityEzine uses to
            // read the posted value from the HttpRequest. Renaming one requires renaming the
            // other.
            this.AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the ezine.", false, responseBodyArrayList);
            this.AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            // The submit button sits in the same cell as its instructions, after an 8-unit
            // transparent spacer, and the form is concluded right after it.
            this.AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            this.ConcludeHtmlForm(true, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Bounding table, row 2
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The manage menu goes in its own inner row, below the closed dialog tables.
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Bounding table, row 3
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            // The current group's double-column menu goes in the final bounding row, before the
            // user-type options are appended.
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Handles the posted creation form. It reads Title, rejects a missing or empty value, gets
        /// a new ID from the EzineIndex identity, inserts the row, then renders a confirmation page
        /// with links. On every failure path it either appends one feedback message and returns, or
        /// returns without appending anything, so no partial layout is built.
        /// </summary>
        public void CreateAffinityEzine(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The group ID becomes the ParentID of the new row, and the title labels the
            // confirmation page.
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            // Get the form data
            HttpRequest hr = (HttpRequest)userHash["HttpRequest"];
            // The HttpRequest indexer looks in the query string, form, cookies and server
            // variables in turn, and returns null when no key named Title exists.
            string formString = hr["Title"];

            // A null value (no field) and an empty string are both rejected. A title made only of
            // spaces is not empty, so it passes this check.
            if ((formString == null) || (formString.CompareTo("") == 0))
            {
                this.AppendHtmlTotalAffinityFeedbackMessage("Create an Ezine", "A field was left blank on the ezine creation form.", "The forum cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // A result of 0 is treated as failure, so the lookup is tried a second time before
            // giving up.
            int intResult = GetIdentityForColumnInTable("EzineIndex", "EzineID", userHash, responseBodyArrayList);
            if (intResult == 0)
            {
                intResult = GetIdentityForColumnInTable("EzineIndex", "EzineID", userHash, responseBodyArrayList);
            }
            // If the second attempt also returns 0, the method returns without appending any
            // output, so the response body holds only what was already in it.
            if (intResult == 0)
            {
                return;
            }
            // This ID is used twice: it is written as the row's EzineID and embedded in the enter
            // link on the confirmation page, so both refer to the same ezine.
            int newEzineID = intResult;

            // The timestamp from jdNow.getTime() is stored as the last column of the new row.
            JavaDate jdNow = new JavaDate();

            // The insert has no column list, so the values must follow the table's column order:
            // EzineID, the parent-type code (the TypeOfParentID column queried below), the group
            // ID (ParentID), the title and the time. The title is converted with
            // ConvertCriticalCharsToHtmlHexCodes, and any apostrophe left afterwards is doubled so
            // it stays inside the SQL string literal; for example, O'Neil becomes O''Neil.
            string sqlString = "insert into EzineIndex values (" + newEzineID + ", " + c.EZINEINDEX_PARENT_CODE_AFFINITYID + ", " + currentAffinityID
                + ", '" + this.ConvertCriticalCharsToHtmlHexCodes(formString.ToString()).Replace("'", "''") + "', '" + jdNow.getTime() + "')";

            // A result of 0 is treated as "not created": the method shows an error message and
            // returns before any confirmation markup is appended.
            int intSQLResult = this.SubmitSQLExecuteNonQuery(sqlString, userHash);
            if (intSQLResult == 0)
            {
                this.AppendHtmlTotalAffinityFeedbackMessage("Ezine Not Created", "An error has occurred.", "The ezine was not created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Bounding table, row 0
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            // The confirmation page reuses the same bounding, dialog and inner table structure as
            // the form.
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Bounding table, row 1
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string textString = "<span class=\"AffinityHeading3\">New Ezine Created</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following ezine has been created:", false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableTitleCenter", userHash, responseBodyArrayList);
            // The stored title was hex-encoded on insert, so here it is converted back with
            // ConvertHtmlHexCodesToChars and then HTML-encoded for display. Because formString is
            // the raw posted value rather than the stored text, the conversion back to characters
            // applies only to any hex codes the user typed.
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(formString, false)), false, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // Two links: one enters the new ezine by appending its ID after a dot (ID 17 gives
            // Default.aspx?EnterAffinityEzine.17), and one returns to the creation form for
            // another ezine.
            textString = "You can <a class=\"AffinityDialogInnerTable\" href=\"" + Serf.c.sMyIPAddress + "/Default.aspx?EnterAffinityEzine." + newEzineID
                + "\">enter this ezine</a>, <a class=\"AffinityDialogInnerTable\" href=\"" + Serf.c.sMyIPAddress + "/Default.aspx?CreateAffinityEzine\">create another ezine</a>"
                + ", or scroll down for other options.";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            
            
            // Bounding table, row 2
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            // After the dialog tables are concluded, the manage menu and then the current group's
            // menu get their own bounding rows, matching the order used by the form page.
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Bounding table, row 3
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            this.ConcludeHtmlForm(true, responseBodyArrayList);
            this.AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
            this.ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        }

        /// <summary>
        /// Lists every ezine whose parent is the current group, each as a numbered link to
        /// DeleteAffinityEzine with its ID. Clicking the link starts the deletion; this method only
        /// renders the list.
        /// </summary>
        public void DisplayDeleteEzineInAffinityMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string currentAffinityTitle = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);

            // ezineCount holds each row's EzineID as it is read. It does not count rows; the
            // numbering comes from the loop index further down.
            int ezineCount = -1;
            string sTitle = "";
            string textString = "";
            // The titles and IDs are kept in two parallel lists, filled in the same order inside
            // the read loop, so the same index pairs an ID with its title.
            ArrayList titleArrayList = new ArrayList();
            ArrayList idArrayList = new ArrayList();

            // Rows are matched by both the parent-type code and the group ID, so only ezines whose
            // parent is a group, and this group in particular, are listed. The same code is
            // written as the second value by CreateAffinityEzine.
            string sqlString = "Select EzineID, Title from EzineIndex where TypeOfParentID = " + c.EZINEINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + currentAffinityID;
            SqlDataReader reader = SubmitSqlExecuteReader(sqlString, true, userHash);
            // When the reader is null, both lists stay empty. The page still renders, with the
            // heading, the instructions and an empty lister table.
            if (reader != null)
            {
                while (reader.Read())
                {
                    // Each ID is cast directly to int, which assumes the EzineID column is an int.
                    ezineCount = (int)reader["EzineID"];
                    idArrayList.Add(ezineCount);

                    // Each title is trimmed before it is stored, so leading or trailing spaces do
                    // not show in the list; a null result is stored as "".
                    sTitle = (string)reader["Title"];
                    if (sTitle != null)
                    {
                        sTitle = sTitle.Trim();
                    }
                    else
                    {
                        sTitle = "";
                    }
                    titleArrayList.Add(sTitle);
                }
                // The reader is closed as soon as all rows are read, before any markup is
                // appended.
                reader.Close();
            }

            // Bounding table, row 0
            this.BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            this.AppendHtmlHeadingWithStyle(currentAffinityTitle, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);

            // Bounding table, row 1
            this.BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            this.BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

            textString = "<span class=\"AffinityHeading3\">Delete an Ezine in This Group</span>";
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The following list shows the names of the ezines in this group. ", false, responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the name of an ezine to delete it, or scroll down for other options.", false, responseBodyArrayList);

            this.AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // A nested lister table holds one row per ezine, with two columns: the number
            // right-aligned and the linked title left-aligned.
            this.BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

            // The loop count comes from titleArrayList, and idArrayList is indexed with the same
            // count; this relies on both lists having been filled together.
            for (int count = 0; count < titleArrayList.Count; count++)
            {
                int ezineID = (int)idArrayList[count];

                this.BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

                // Numbering starts at 1, so the third row shows "3.&nbsp;", where the non-breaking
                // space keeps the number next to its title.
                textString = "" + (count + 1) + ".&nbsp;";
                this.BeginHtmlColumnWithStyle("AffinityListerTableRight", userHash, responseBodyArrayList);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);
                this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                this.BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);
                // The link target ends with a dot and the ezine ID (ID 42 gives
                // Default.aspx?DeleteAffinityEzine.42). The title is converted from stored hex
                // codes back to characters and then HTML-encoded, the same way as on the
                // confirmation page.
                textString = "<a class=\"AffinityListerTable\" href=\"" + Serf.c.sMyIPAddress + "/Default.aspx?DeleteAffinityEzine." + ezineID + "\">"
                    + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars((string)titleArrayList[count], false)) + "</a>";
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, textString, false, responseBodyArrayList);
                this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

                this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            }

            // Closes the lister table and then the inner row that holds it. The bounding row that
            // follows concludes the inner and outer dialog tables.
            this.ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Bounding table, row 2
            this.BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

            this.ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            this.ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Bounding table, row 3
            this.BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            this.BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The manage menu and the current group's menu are appended one after the other in the
            // same cell, before the bounding table is concluded and the user options are added.
            this.DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);
            this.DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            this.ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, Serf.c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
