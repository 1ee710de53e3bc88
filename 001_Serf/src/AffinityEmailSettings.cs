/*
 * Shows and saves three per-user e-mail preferences, each kept as one row in the UserProperties
 * table keyed by UserID and PropertyID. Two methods render radio-button forms that preselect the
 * stored choice, and three handlers read one posted field, reject a blank value, and then update
 * the user's existing row or insert a new one. After the write, each handler appends a
 * confirmation page followed by the same two menus and the options footer. Every method reads the
 * HttpRequest and ID entries from userHash and appends HTML fragments to responseBodyArrayList in
 * call order, so each Begin call must stay matched with its Conclude call in sequence.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Serf
{
    public partial class Affinity : Utility
    {
        /// <summary>
        /// Stores the posted AffinityEmail value under the ShowOrHideFromEmailInAllAffinities
        /// property with a select, then an update or insert, then a confirmation page. It exits
        /// early, with only a feedback message appended, when the field is blank or when the write
        /// changes no rows.
        /// </summary>
        public void affinityEmailSettings(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Having gotten here a user seeks to change e-mail settings; retrieve
            // the value of the AffinityEmail radiobutton, receipt of which signifies
            // whether or not user wants to receive e-mail from Affinity organization

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            // Indexing HttpRequest searches the query string, form, cookies and server variables
            // in turn, and it returns null when the name is absent. When no radio button is
            // selected, the browser posts nothing for the field, so this value is null.
            string sAffinityEmail = request["AffinityEmail"];
            // This cast assumes the session has stored an int under the ID key. A missing key or a
            // value of another type throws here, before any output is produced.
            int userID = (int)userHash["ID"];

            // A null value and an empty string both reach this branch. Nothing is written to the
            // database, and the only output is a feedback message.
            if (sAffinityEmail == null || sAffinityEmail.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("E-mail Settings", "A field was left blank on the e-mail settings form.",
                                                                           "The settings cannot be changed.",
                                                                           "", "", userHash, responseBodyArrayList);
                return;
            }

            // Doubling each apostrophe lets the value sit inside the single-quoted literal built
            // below. For example, a'b becomes a''b, and SQL reads that back as a'b. The value is
            // stored exactly as posted otherwise, with no check against the allowed choices.
            string sSafeAffinityEmail = sAffinityEmail.Replace("'", "''");

            // See if there's already a setting for this preference in Persistent Database; if there isn't create the row
            int iHideFromEmailSettingsInAllAffinities = -1;

            // Looks for the user's existing row for this one property. For userID 7 the statement
            // reads "select UserPropertyID from UserProperties where UserID = 7 and PropertyID = "
            // followed by the property constant.
            string sqlStatement = "select UserPropertyID from UserProperties where UserID = " + userID + " and PropertyID = " + c.USERPROPERTY_ShowOrHideFromEmailInAllAffinities;

            Object scalarObject = SubmitSqlExecuteScalar(sqlStatement, userHash);

            // A null result leaves the -1 sentinel in place, and -1 selects the insert branch
            // below. A non-null result is cast straight to int.
            if (scalarObject != null)
                iHideFromEmailSettingsInAllAffinities = (int)scalarObject;

            // With one row per user per property, a found id is updated in place. A missing row
            // gets a new id, so repeated saves do not add duplicate rows.
            if (iHideFromEmailSettingsInAllAffinities != -1)
            {
                // Only the Setting column changes. The row's UserID and PropertyID stay as they
                // were.
                sqlStatement = "update UserProperties set Setting = '" + sSafeAffinityEmail + "' where UserPropertyID = " + iHideFromEmailSettingsInAllAffinities;
            }
            else
            {
                // The returned number becomes the UserPropertyID of the new row. A result of 0
                // triggers exactly one more request, and whatever the second call returns is used
                // even if it is still 0. The insert lists no column names, so its values must stay
                // in table column order: UserPropertyID, UserID, PropertyID, Setting. For example,
                // id 15 and user 7 give "insert into UserProperties values (15, 7, <property>,
                // '<value>')".
                int userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // If the id isn't available from the database, try again
                if (userPropertyID == 0)
                    userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // Now we are ready to submit to store the e-mail setting from user in the UserProperties table
                sqlStatement = "insert into UserProperties values (" + userPropertyID + ", " + userID +
                                                                     ", " + c.USERPROPERTY_ShowOrHideFromEmailInAllAffinities + ", '" + sSafeAffinityEmail + "')";
            }

            // The same call runs whichever statement was built, update or insert. The returned
            // count is the only signal that the write took effect.
            int rowCount = SubmitSQLExecuteNonQuery(sqlStatement, userHash);

            // A count of 0 means the update matched no row or the insert added nothing. The page
            // then shows only this failure message and skips the confirmation layout.
            if (rowCount == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Email Setting Failed", "The setting failed due to an SQL error.",
                                                                   "Please report this error to your server administrator.",
                                                                   "", "", userHash, responseBodyArrayList);
                return;
            }

            // From here on, the page is built as nested tables. The bounding table holds a
            // heading, a dialog table with the thanks text, and then rows for the two menus.
            // Fragments are appended in order, so moving a Begin call or a Conclude call changes
            // the nesting of the markup.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            // The current affinity's id and title feed the heading. The id is passed to
            // GetAffinityTitle as a string.
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityName = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(currentAffinityID, "Group", affinityName, "E-mail", "Privacy settings", "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // This is the bold heading line inside the inner dialog table. Its column and row are
            // closed before the explanatory paragraph starts its own row.
            string thanksMessage = "<span class=\"AffinityHeading3\">Your E-mail Settings Have Been Changed</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // The link uses the same base address as the forms and points at the
            // AffinityHideFromEmailSettings page, so the user can return to this preference from
            // the confirmation.
            thanksMessage = "Your e-mail settings have been changed as you requested. You may <a class=\"AffinityDialogInnerTable\" href=\"" + c.sMyIPAddress + 
                                     "/Default.aspx?AffinityHideFromEmailSettings\">review your e-mail settings</a> or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            // These two calls close the inner dialog table and the dialog table. The next two
            // calls close the bounding-table cell that held them, before the menu rows are opened.
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // The e-mail services menu sits in a centered row, and the affinity menu sits below it
            // in a left-aligned row, drawn in double-column layout.
            DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            // An empty left cell is opened and then closed by
            // ConcludeHtmlAffinityBoundingTableRowAndColumn, which ends the bounding table. The
            // options footer is then appended outside that table.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the discussion e-mail form, with two radio buttons that share the name
        /// AffinityDiscussViaEmail, inside the same bounding-table and menu layout as the
        /// confirmation pages. The user's current setting decides which button is preselected.
        /// </summary>
        public void DisplayAffinityEmailDiscussionToggleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int userID = (int)userHash["ID"];

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityName = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(currentAffinityID, "Group", affinityName, "Settings", "Discussion e-mail preferences", "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The form posts to Default.aspx?affinityDiscussionSettings. That query key matches
            // the name of the handler below, which reads the AffinityDiscussViaEmail field.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?affinityDiscussionSettings", responseBodyArrayList);
            string messagesToUser = "<span class=\"AffinityHeading3\">Discussion E-mail Settings</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, messagesToUser, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            messagesToUser = "Use the buttons below to choose whether or not you want to be notified via e-mail when someone writes a new message into a discussion forum.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, messagesToUser, false, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);

            // The stored setting is fetched once and compared against both constants. If it equals
            // neither, both buttons render unchecked and the form can be submitted with no choice,
            // which the handler reports as a blank field.
            int discussViaEmailInAllAffinities = GetDiscussionViaEmailSettingInAllAffinities(userID, userHash, responseBodyArrayList);
            bool bChecked = false;
            if (discussViaEmailInAllAffinities == c.PREFER_TO_RECEIVE_DISCUSSION_EMAILS)
                bChecked = true;

            // Each button's value is its constant's ToString text, and the handler stores that
            // text as the Setting. The display lookup therefore has to map the stored text back to
            // the same constants for a button to be preselected.
            AppendHtmlRadioButton("AffinityDiscussViaEmail", c.PREFER_TO_RECEIVE_DISCUSSION_EMAILS.ToString(), bChecked, "E-mail me new discussion messages", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            // The flag is reset before the second test, so a match on the first button never
            // carries over to the second.
            bChecked = false;
            if (discussViaEmailInAllAffinities == c.PREFER_TO_NOT_RECEIVE_DISCUSSION_EMAILS)
                bChecked = true;

            // Because the two buttons share a name, the browser posts at most one of the two
            // values.
            AppendHtmlRadioButton("AffinityDiscussViaEmail", c.PREFER_TO_NOT_RECEIVE_DISCUSSION_EMAILS.ToString(), bChecked, "Do not e-mail discussion messages", responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            // ConcludeHtmlForm runs only after the submit button and both dialog tables are
            // closed. This keeps both radio buttons and the button inside the form element.
            AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            // The menus are appended after the form is closed, so links in the menus are not part
            // of the posted form.
            DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // The final arguments match those of every other method here, so the footer is
            // identical across these pages.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Saves the posted AffinityDiscussViaEmail value under the DiscussViaEmailInAllAffinities
        /// property. It follows the same blank check, select, update-or-insert and row-count check
        /// as affinityEmailSettings, then shows a discussion-specific confirmation.
        /// </summary>
        public void affinityDiscussionSettings(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            // The field name must match the radio-button name written by
            // DisplayAffinityEmailDiscussionToggleForm. If the two differ, the value arrives as
            // null and every submission is treated as blank.
            string sAffinityDiscussViaEmail = request["AffinityDiscussViaEmail"];
            int userID = (int)userHash["ID"];

            // A missing selection posts no field, so the value is null here. The empty-string test
            // catches a field that was posted with no value.
            if (sAffinityDiscussViaEmail == null || sAffinityDiscussViaEmail.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Discussion E-mail Settings", "A field was left blank on the e-mail settings form.",
                                                                           "The settings cannot be changed.",
                                                                           "", "", userHash, responseBodyArrayList);
                return;
            }

            // Doubling apostrophes keeps the value inside the quoted literal. The two button
            // values are the ToString text of constants, but any posted text passes through
            // unchanged apart from the doubled quotes.
            string sSafeAffinityDiscussViaEmail = sAffinityDiscussViaEmail.Replace("'", "''");

            // See if there's already a setting for this preference in Persistent Database; if there isn't create the row
            int iDiscussViaEmailInAllAffinities = -1;

            // Only this user's row for the discussion property is matched. Rows for other
            // properties, such as the ezine format, are left alone.
            string sqlStatement = "select UserPropertyID from UserProperties where UserID = " + userID + " and PropertyID = " + c.USERPROPERTY_DiscussViaEmailInAllAffinities;

            Object scalarObject = SubmitSqlExecuteScalar(sqlStatement, userHash);

            // No row found leaves -1, which leads to the insert. If the select returns 42, the
            // update below targets UserPropertyID 42.
            if (scalarObject != null)
                iDiscussViaEmailInAllAffinities = (int)scalarObject;

            if (iDiscussViaEmailInAllAffinities != -1)
            {
                sqlStatement = "update UserProperties set Setting = '" + sSafeAffinityDiscussViaEmail + "' where UserPropertyID = " + iDiscussViaEmailInAllAffinities;
            }
            else
            {
                // One retry follows a result of 0, and the second result is used as is. The values
                // list relies on the column order UserPropertyID, UserID, PropertyID, Setting.
                int userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // If the id isn't available from the database, try again
                if (userPropertyID == 0)
                    userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // Now we are ready to submit to store the setting in the UserProperties table
                sqlStatement = "insert into UserProperties values (" + userPropertyID + ", " + userID +
                                                                     ", " + c.USERPROPERTY_DiscussViaEmailInAllAffinities + ", '" + sSafeAffinityDiscussViaEmail + "')";
            }

            // The returned count decides between the failure message and the confirmation page. No
            // other result of the write is checked.
            int rowCount = SubmitSQLExecuteNonQuery(sqlStatement, userHash);

            // Zero affected rows ends the request with only the failure message, so none of the
            // layout below is appended.
            if (rowCount == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Discussion Email Setting Failed", "The setting failed due to an SQL error.",
                                                                   "Please report this error to your server administrator.",
                                                                   "", "", userHash, responseBodyArrayList);
                return;
            }

            // The layout repeats the structure of the e-mail confirmation, with a discussion
            // heading, thanks text and link in place of the e-mail ones.
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityName = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(currentAffinityID, "Group", affinityName, "Settings", "Discussion e-mail preferences", "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string thanksMessage = "<span class=\"AffinityHeading3\">Your Discussion E-mail Settings Have Been Changed</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // The link points at AffinityDiscussionEmailToggle, and that page is where the user
            // can review the form this handler serves.
            thanksMessage = "Your discussion e-mail preferences have been changed as you requested. You may <a class=\"AffinityDialogInnerTable\" href=\"" + c.sMyIPAddress +
                                     "/Default.aspx?AffinityDiscussionEmailToggle\">review your discussion e-mail settings</a> or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // The footer comes last, after the bounding table has been closed on the line above.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the ezine format form with four radio buttons sharing the name EzineFormat, one
        /// for each format constant, with the stored format preselected. The form posts to the
        /// ezineEmailSettings handler's address.
        /// </summary>
        public void DisplayAffinityEmailEzineSettingsForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int userID = (int)userHash["ID"];

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityName = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);
            int currentEzineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
            string ezineName = GetEzineTitle(currentEzineID.ToString(), userHash, responseBodyArrayList);
            AppendHtmlAffinityHeadingsWithStyle(currentAffinityID, "Group", affinityName, "Settings", "Ezine Preferences", "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            // The query key ezineEmailSettings matches the handler that reads the EzineFormat
            // field.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ezineEmailSettings", responseBodyArrayList);
            string messagesToUser = "<span class=\"AffinityHeading3\">E-mail Receipt of Ezine Settings</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, messagesToUser, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            messagesToUser = "Use the buttons below to choose the format in which you prefer to receive newsletters and other kinds of ezines that get distributed via e-mail.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, messagesToUser, false, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);

            // The format is read once and compared against each of the four constants in turn. A
            // stored value matching none of them leaves every button unchecked.
            int preferredtEzineFormat = GetPreferredEzineFormat(userID, userHash, responseBodyArrayList);
            bool bChecked = false;
            // Only the button whose constant equals the stored format is checked. Each test below
            // resets the flag first, so at most one button is checked whenever the constants are
            // distinct.
            if (preferredtEzineFormat == c.PREFERRED_EZINE_FORMAT_HTML)
                bChecked = true;

            // The value posted for this button is the HTML constant's ToString text, and the
            // handler stores that text unchanged as the Setting.
            AppendHtmlRadioButton("EzineFormat", c.PREFERRED_EZINE_FORMAT_HTML.ToString(), bChecked, "HTML", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            bChecked = false;
            // The plain-text button is checked only on an exact match with its constant.
            if (preferredtEzineFormat == c.PREFERRED_EZINE_FORMAT_PLAINTEXT)
                bChecked = true;

            AppendHtmlRadioButton("EzineFormat", c.PREFERRED_EZINE_FORMAT_PLAINTEXT.ToString(), bChecked, "Plain Text", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            bChecked = false;
            if (preferredtEzineFormat == c.PREFERRED_EZINE_FORMAT_PDF)
                bChecked = true;

            // The PDF button follows the same pattern, with its constant's text as the posted
            // value.
            AppendHtmlRadioButton("EzineFormat", c.PREFERRED_EZINE_FORMAT_PDF.ToString(), bChecked, "PDF", responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

            bChecked = false;
            // The do-not-e-mail choice is stored the same way as a format value, under the same
            // property row.
            if (preferredtEzineFormat == c.PREFERRED_EZINE_FORMAT_DO_NOT_EMAIL)
                bChecked = true;

            // This is the last button in the group. Its closing call ends the inner row before a
            // new row is opened for the submit button.
            AppendHtmlRadioButton("EzineFormat", c.PREFERRED_EZINE_FORMAT_DO_NOT_EMAIL.ToString(), bChecked, "Never Send Via E-mail", responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            // The form closes after the submit button and both dialog tables, so all four radio
            // buttons are posted with it.
            ConcludeHtmlForm(true, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
        /// <summary>
        /// Saves the posted EzineFormat value under the PreferredEzineFormat property, using the
        /// same blank check and select, update-or-insert sequence as the two handlers above. It
        /// then appends an ezine confirmation page with a link back to the ezine form.
        /// </summary>
        public void ezineEmailSettings(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            // The name must match the EzineFormat radio buttons on the ezine form. If no button
            // was selected, this value is null.
            string sEzineFormat = request["EzineFormat"];
            int userID = (int)userHash["ID"];

            // A blank value ends the request with an ezine-specific feedback message, and nothing
            // is written to the database.
            if (sEzineFormat == null || sEzineFormat.CompareTo("") == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Ezine Settings", "A field was left blank on the ezine settings form.",
                                                                           "The settings cannot be changed.",
                                                                           "", "", userHash, responseBodyArrayList);
                return;
            }

            // Only apostrophes are altered. For example, x'y becomes x''y, and SQL reads that back
            // as x'y.
            string sSafeEzineFormat = sEzineFormat.Replace("'", "''");

            // See if there's already a setting for this preference in Persistent Database; if there isn't create the row
            int iPreferredEzineFormat = -1;

            // The lookup uses the ezine property constant, so this row is kept separate from the
            // discussion and e-mail rows of the same user.
            string sqlStatement = "select UserPropertyID from UserProperties where UserID = " + userID + " and PropertyID = " + c.USERPROPERTY_PreferredEzineFormat;

            Object scalarObject = SubmitSqlExecuteScalar(sqlStatement, userHash);

            if (scalarObject != null)
                iPreferredEzineFormat = (int)scalarObject;

            // A found id, such as 42, updates that row's Setting. The -1 sentinel means no row
            // exists, and an insert is built instead.
            if (iPreferredEzineFormat != -1)
            {
                sqlStatement = "update UserProperties set Setting = '" + sSafeEzineFormat + "' where UserPropertyID = " + iPreferredEzineFormat;
            }
            else
            {
                // The new row's UserPropertyID comes from this call, with one retry when the
                // result is 0. The insert values follow the column order UserPropertyID, UserID,
                // PropertyID, Setting.
                int userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // If the id isn't available from the database, try again
                if (userPropertyID == 0)
                    userPropertyID = GetIdentityForColumnInTable("UserProperties", "UserPropertyID", userHash, responseBodyArrayList);

                // Now we are ready to submit to store the ezine setting from user in the UserProperties table
                sqlStatement = "insert into UserProperties values (" + userPropertyID + ", " + userID +
                                                                     ", " + c.USERPROPERTY_PreferredEzineFormat + ", '" + sSafeEzineFormat + "')";
            }

            // One statement runs, either the update or the insert, and its affected-row count is
            // returned.
            int rowCount = SubmitSQLExecuteNonQuery(sqlStatement, userHash);

            // With no row affected, the user sees the ezine failure message instead of the
            // confirmation.
            if (rowCount == 0)
            {
                AppendHtmlTotalAffinityFeedbackMessage("Ezine Setting Failed", "The setting failed due to an SQL error.",
                                                                   "Please report this error to your server administrator.",
                                                                   "", "", userHash, responseBodyArrayList);
                return;
            }

            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            int currentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string affinityName = GetAffinityTitle(currentAffinityID.ToString(), userHash, responseBodyArrayList);
            // The heading text reads Setting and Ezine preferences here, while the form uses
            // Settings and Ezine Preferences.
            AppendHtmlAffinityHeadingsWithStyle(currentAffinityID, "Group", affinityName, "Setting", "Ezine preferences", "AffinityBoundingTable", userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            string thanksMessage = "<span class=\"AffinityHeading3\">Your Ezine Settings Have Been Changed</span>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            // The link targets AffinityEzineEmailSettings under the same base address, so the user
            // can reopen the ezine form from here.
            thanksMessage = "Your ezine settings have been changed as you requested. You may <a class=\"AffinityDialogInnerTable\" href=\"" + c.sMyIPAddress +
                                     "/Default.aspx?AffinityEzineEmailSettings\">review your ezine settings</a> or scroll down for other options.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, thanksMessage, false, responseBodyArrayList);
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            // As in the other handlers, the options footer is appended after the bounding table
            // has been concluded, so it ends the page.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
