/*
 * Builds the e-mail, notification-settings and socialization-profile pages of a course site, each
 * public method appending HTML fragments to responseBodyArrayList through inherited Utility
 * helpers and reading the current user's ID, Course, Level and HttpRequest from userHash. Display
 * methods render forms, and matching handler methods read those forms' field names back from the
 * request. The handlers write to the Users table or to per-course profile and notification
 * settings, then usually render the form or a related grid again. Roster-style pages collect names
 * and addresses into parallel ArrayLists kept aligned by index and pass them to a shared grid
 * helper. Group mail and single-user mail are sent with System.Net.Mail, using the server and
 * sender values read from Config.
 */
using Config = Serf.c;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Drawing;

namespace Serf {
    public partial class Email : Utility {

	/// <summary>
	/// Sets nothing up. The methods below take everything they need from their parameters and from
	/// userHash, which is why handlers such as automaticNotifications and editProfile can call
	/// other display methods on the same instance.
	/// </summary>
	public Email() {
	}

        /// <summary>
        /// Renders the form in which a user records their own address. The flag chooses between two
        /// embeddings. When false, the method opens and closes its own form posting to
        /// ?registerEmail and appends the options footer. When true, it writes only the heading,
        /// frame, field and a postback-style button tagged with the user's UniqueID, and leaves the
        /// enclosing page to supply the form tags and footer.
        /// </summary>
        public void displayRegisterEmailForm(bool bThisIsRegisterEmailControl, 
                Hashtable userHash, ArrayList responseBodyArrayList) {

            // Starts empty so the field is blank when no stored address is found.
            string sEmailAddress = "";
            int intID = (int) userHash["ID"];

            // Prefills the field with the stored address. The ID is an int taken from userHash, so
            // user 42 gives the query select Email from Users where UserID = 42. When the helper
            // returns null, the field starts blank.
            string sqlQuery = "select Email from Users where UserID = " + intID;
            Object sqlEmailAddress = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlEmailAddress != null) {
                sEmailAddress = (string) sqlEmailAddress;
                // Trimmed so that any whitespace around the stored value does not show up in the
                // field.
                sEmailAddress = sEmailAddress.Trim();
            }

	    // Only the standalone mode writes its own form tag, whose action is built by appending
	    // /Default.aspx?registerEmail to Config.sMyIPAddress.
	    if ( !bThisIsRegisterEmailControl ) {
                BeginHtmlForm("post", true, 
                    Config.sMyIPAddress + "/Default.aspx?registerEmail",
                    responseBodyArrayList);
            }

            AppendHtmlHeading("Register Your E-mail Address", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);

            // The instruction, field and second instruction are appended in reading order, because
            // responseBodyArrayList is output in the order fragments are added.
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
		"Enter your e-mail address in the blank provided.",
		true, responseBodyArrayList);
            // The field is named Email, and registerEmailAddress reads httpRequest["Email"].
            // Renaming one without the other makes every submission look blank.
            AppendHtmlField("", 1, "Email", sEmailAddress, 40, 80, 
		true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
		"Then click the Register button to record your e-mail address.",
		true, responseBodyArrayList);

	    // In the embedded case the button carries the UniqueID and the command name registerEmail,
	    // because no form tag with an action was written above.
	    if ( bThisIsRegisterEmailControl ) {
                string sUserName = (string) userHash["UniqueID"];
                AppendHtmlSubmitButtonForPostback("Register", false, sUserName, 
                    "registerEmail", responseBodyArrayList);
            } else {
                AppendHtmlSubmitButton("Register", false, responseBodyArrayList);
            }

            // The frame is closed in both modes; it was opened in both modes above.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Closing the form and adding the footer only in the standalone case mirrors the
            // opening check above, so the form tags stay balanced in both modes.
            if ( !bThisIsRegisterEmailControl ) {
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, 
                    responseBodyArrayList);
            }

        }

	/* ======================================================= */

        public void registerEmailAddress(bool bThisIsRegisterEmailControl,
                Hashtable userHash, ArrayList responseBodyArrayList) {

            // Handles the post from displayRegisterEmailForm and reports one of three outcomes:
            // blank input, an update that touched no row, or success. Each outcome writes its own
            // heading and framed text and then returns. Only in the standalone mode does it add a
            // break and the options footer.
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
            string sEmailAddress = httpRequest["Email"];
            // A missing field is treated like an empty one, so the next check covers both cases
            // and ToString is never called on null.
            if ( sEmailAddress == null ) { sEmailAddress = ""; }

            // An empty string writes nothing to the database and shows only the "not registered"
            // notice. Whitespace-only input is not caught here and goes on to the update.
            if ( sEmailAddress.ToString().CompareTo("") == 0 ) {
                AppendHtmlHeading("E-mail Address Not Registered", 
                    true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                string sMessage = 
                    "The e-mail address was not registered "
                    + "because the registration form was blank.<p>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                // The break and footer are skipped in the embedded mode, matching how the form
                // itself was rendered.
                if ( !bThisIsRegisterEmailControl ) {
                    AppendHtmlBreak(responseBodyArrayList);
                    AppendHtmlOptionsForUserTypeAndLevel(true, true,
                        userHash, Config.bCenteringDueToSidebar, 
                        responseBodyArrayList);
                }
                return;
            }

            // One message variable is reused for the several lines of each outcome below.
            string sMessage2 = "";
            int intID = (int) userHash["ID"];
            // Each single quote is doubled so that an address containing one still forms a single
            // SQL string literal; for example, a'b becomes a''b between the quotes. The address is
            // otherwise stored exactly as typed, without trimming.
            string sqlQuery = "update Users set Email = '" + sEmailAddress.Replace("'", "''") 
                + "' where UserID = " + intID;
            int iRowsAffected = SubmitSQLExecuteNonQuery(sqlQuery, userHash);
            // A count of zero is the only failure signal checked here. Any other count falls
            // through to the success message.
            if ( (int) iRowsAffected == 0 ) {
                AppendHtmlHeading("E-mail Address Not Registered", 
                    true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash,
                    responseBodyArrayList);
                // The failure text is split over two framed lines, the second asking the user to
                // report the problem.
                sMessage2 = "A problem occurred making room for the e-mail address.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                    sMessage2, true, responseBodyArrayList);
                sMessage2 = "Please report this problem to your instructor.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                    sMessage2, true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                if ( !bThisIsRegisterEmailControl ) {
                    AppendHtmlBreak(responseBodyArrayList);
                    AppendHtmlOptionsForUserTypeAndLevel(true, true,
                        userHash, Config.bCenteringDueToSidebar, 
                        responseBodyArrayList);
                }
                return;
            }

            // Success path, reached only after a non-empty address updated at least one row.
            AppendHtmlHeading("E-mail Registered", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
            sMessage2 = "Your e-mail address has been registered.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                sMessage2, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Same mode-dependent footer as in the two earlier outcomes.
            if ( !bThisIsRegisterEmailControl ) {
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, 
                    responseBodyArrayList);
            }

        }

	/* ======================================================= */

        public void displayAutomaticNotificationsForm(Hashtable userHash, 
                                                    ArrayList responseBodyArrayList) {

            // Column padding arrives as a string in userHash. Null or empty leaves 0; any other
            // value goes through Convert.ToInt32, which throws FormatException on non-numeric text
            // such as 2px.
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
            if ( sColCellPadding != null 
                 && sColCellPadding.CompareTo("") != 0) {
                intColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }
            // The fill colour is passed unchanged to each sized table below, so both tables share
            // one background.
            string sFillColor1 = (string) userHash["FillColor1"];

            string sEmailAddress = "";
            int intID = (int) userHash["ID"];
            int intLevel = (int) userHash["Level"];
            int intCourse = (int) userHash["Course"];
            string sqlQuery = "select Email from Users where UserID = " + intID;
            Object sqlEmailAddress = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlEmailAddress != null) {
                sEmailAddress = (string) sqlEmailAddress;
                sEmailAddress = sEmailAddress.Trim();
            }

            // Each of the six settings is fetched separately for this user and course. Only a
            // stored value of exactly 1 turns the matching checkbox on, so 0, any other number, or
            // whatever the helper returns for a missing setting shows the box unchecked.
            bool bReceiveAnnouncements = false;
            int iReceiveAnnouncements = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_ANNOUNCEMENTS,
                    intID, intCourse, userHash);
            if ( iReceiveAnnouncements == 1 ) { bReceiveAnnouncements = true; }

            bool bReceiveGrades = false;
            int iReceiveGrades = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_GRADES,
                    intID, intCourse, userHash);
            if ( iReceiveGrades == 1 ) { bReceiveGrades = true; }

            bool bReceiveComments = false;
            int iReceiveComments = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_COMMENTS,
                    intID, intCourse, userHash);
            if ( iReceiveComments == 1 ) { bReceiveComments = true; }

            bool bReceiveSubmissions = false;
            int iReceiveSubmissions = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_SUBMISSIONS,
                    intID, intCourse, userHash);
            if ( iReceiveSubmissions == 1 ) { bReceiveSubmissions = true; }

            bool bSendAnnouncements = false;
            int iSendAnnouncements = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_SEND_ANNOUNCEMENTS,
                    intID, intCourse, userHash);
            if ( iSendAnnouncements == 1 ) { bSendAnnouncements = true; }

            bool bSendGrades = false;
            int iSendGrades = 
                GetAutomaticNotificationsSetting(Config.AUTOMATIC_NOTIFICATIONS_SEND_GRADES,
                    intID, intCourse, userHash);
            if ( iSendGrades == 1 ) { bSendGrades = true; }

            // Posts to ?automaticNotifications, which automaticNotifications handles. The checkbox
            // names below must match the six keys that method reads from the request.
            BeginHtmlForm("post", false, 
                Config.sMyIPAddress + "/Default.aspx?automaticNotifications",
                responseBodyArrayList);

            AppendHtmlHeading("Automatic Notification Settings", true, false, 2,
                userHash, responseBodyArrayList);
            // A single frame wraps both tables, the submit button and the closing text.
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);

            // The first table holds the "receive" choices, and which rows it gets depends on the
            // level.
            BeginHtmlSizedTable(true, 1, 0, intColCellPadding, 0, "", sFillColor1, 
                "", responseBodyArrayList);

            // Level 5 sees only the announcement and grade checkboxes. Every other level sees the
            // comment and submission checkboxes instead. In both cases a checkbox posts the value
            // 1 only when it is ticked.
            if ( intLevel == 5 ) {
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                    "What automatic notifications do you want to receive?", 
                    true, responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("ReceiveAnnouncements", "1", bReceiveAnnouncements,
                    "Announcements", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("ReceiveGrades", "1", bReceiveGrades,
                    "Grades", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            } else {
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                    "What automatic notifications do you want to receive from your students?", 
                    true, responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("ReceiveComments", "1", bReceiveComments,
                    "Student Comments", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("ReceiveSubmissions", "1", bReceiveSubmissions,
                    "Student Submissions", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            // The first table is closed before the level test below, so the optional second table
            // is separate from it.
            ConcludeHtmlTable(responseBodyArrayList,true);

            // The second table of "send" choices is added only below level 5. For level 5, and for
            // any level above 5, the SendAnnouncements and SendGrades fields are never rendered
            // and so never posted.
            if ( intLevel < 5 ) {
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                    "What automatic notifications would you like your students to receive?", 
                    true, responseBodyArrayList);
                BeginHtmlSizedTable(true, 1, 0, intColCellPadding, 0, "", sFillColor1, 
                    "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("SendAnnouncements", "1", bSendAnnouncements,
                    "Announcements", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlCheckbox("SendGrades", "1", bSendGrades,
                    "Grades", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList,true);
            }

            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Click the Update button to record your notification settings.",
                true, responseBodyArrayList);
            // A plain submit button, so the browser posts the form to its action with every ticked
            // checkbox.
            AppendHtmlSubmitButton("Update", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            // The form is concluded before the footer, so the footer's links are outside the
            // posted form.
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */

        public void displayEditProfileForm(Hashtable userHash, 
                ArrayList responseBodyArrayList) {

            // Renders the multipart profile form. Five stored values are read for the current user
            // and course, and each becomes the starting content of a field whose name editProfile
            // reads back: Email, Photograph, Facebook, Twitter and Message.
            string sPhotoPath = "";

            // Same padding parse as in the notification form: null or empty gives 0, and
            // non-numeric text makes Convert.ToInt32 throw.
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
            if ( sColCellPadding != null 
                 && sColCellPadding.CompareTo("") != 0) {
                intColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }
            string sFillColor1 = (string) userHash["FillColor1"];

            int intID = (int) userHash["ID"];
            int intCourse = (int) userHash["Course"];
            // These values come from the per-course socialization settings, not from Users.Email,
            // so the address shown here can differ from the one displayRegisterEmailForm shows.
            string sEmailAddress = getSocializationValueForProfileSetting(Config.SOCIALIZATION_EMAIL_ADDRESS,
                intID, intCourse, userHash, responseBodyArrayList);
            string sPhotograph = getSocializationValueForProfileSetting(Config.SOCIALIZATION_PHOTO,
                intID, intCourse, userHash, responseBodyArrayList);
            string sFacebookName = getSocializationValueForProfileSetting(Config.SOCIALIZATION_FACEBOOK,
                intID, intCourse, userHash, responseBodyArrayList);
            string sTwitterName = getSocializationValueForProfileSetting(Config.SOCIALIZATION_TWITTER,
                intID, intCourse, userHash, responseBodyArrayList);
            string sAboutMe = getSocializationValueForProfileSetting(Config.SOCIALIZATION_ABOUT_ME,
                intID, intCourse, userHash, responseBodyArrayList);

            // A multipart form is needed because of the type="file" input below. Browsers send a
            // file's content only with multipart/form-data encoding, and editProfile reads that
            // content from httpRequest.Files.
            BeginHtmlMultipartForm("post", true, 
                Config.sMyIPAddress + "/Default.aspx?editProfile", 
                userHash, responseBodyArrayList);
            AppendHtmlHeading("Edit Your Socialization Profile", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);

            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "Socialization settings enable you to socialize with your classmates.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "Participating is voluntary; if you do not want other students to see your settings,",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "just make them blank, and no one will be able to see information about you.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "If you fill out the information below, on the other hand, your fellow classmates",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "will be able to view it and interact with you via the socialization methods you provide below.",
                true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // One sized table holds every label and value row of the profile.
            BeginHtmlSizedTable(true, 1, 0, intColCellPadding, 0, "", sFillColor1, 
                "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "E-mail Address", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Named Email to match what editProfile saves as the profile address.
            AppendHtmlField("", 1, "Email", sEmailAddress, 40, 80, 
                true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            // A non-empty stored photo value switches the label to Update. It also adds a Current
            // photo line showing the stored value as is, which can be a full client path, because
            // editProfile stores the posted file name unchanged.
            if ( sPhotograph != null && sPhotograph != "" ) {
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                    "Update Your Photo", false, responseBodyArrayList);
            } else {
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                    "Upload Your Photo", false, responseBodyArrayList);
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            if ( sPhotograph != null && sPhotograph != "" ) {
                sPhotoPath = "Current photo: " + sPhotograph;
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sPhotoPath, 
                    true, responseBodyArrayList);
            }
            // Written as raw HTML. Its name, Photograph, is the key editProfile uses on
            // httpRequest.Files, so the two must stay identical.
            sPhotoPath = "<input name=\"Photograph\" size=\"60\" type=\"file\""
                + " value=\"" + sPhotograph + "\">";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sPhotoPath, 
                true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            // A new row begins for the Facebook name; its field is named Facebook for editProfile.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "Facebook Username", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            AppendHtmlField("", 1, "Facebook", sFacebookName, 40, 80, 
                true, responseBodyArrayList);
            // From here on sPhotograph is reused as a scratch string for link HTML, so after this
            // line it no longer holds the stored photo value.
            sPhotograph = "<br>[Get your Facebook username at"
                + " <a href=\"http://www.facebook.com/username\""
                + " target=\"_blank\">http://www.facebook.com/username</a>]";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sPhotograph, false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "Twitter Username", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Named Twitter, the key editProfile saves as the Twitter setting.
            AppendHtmlField("", 1, "Twitter", sTwitterName, 40, 80, 
                true, responseBodyArrayList);
            sPhotograph = "<br>[Get your Twitter username at"
                + " <a href=\"https://twitter.com/signup\""
                + " target=\"_blank\">https://twitter.com/signup</a>]";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sPhotograph, false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 1, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "About Me (Your classmates can read this to learn about you)",
                false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The About Me text area is named Message, and editProfile saves
            // httpRequest["Message"] as the about-me setting, so the label and the field name
            // differ on purpose.
            AppendHtmlTextArea("Message", 15, 60, sAboutMe, true, true,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList,true);

            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Click the Register button to record your socialization settings.",
                true, responseBodyArrayList);
            // This button submits every field and the file input together to ?editProfile.
            AppendHtmlSubmitButton("Register", false, responseBodyArrayList);

            // Links back into the socialization pages. ViewProfile is followed by the user's
            // numeric ID, for example ViewProfile42, which ViewProfile parses by skipping the
            // first 11 characters. Socialize opens the classmate grid.
            sPhotograph = "<p><a href=\"" + Config.sMyIPAddress 
                + "/Default.aspx?ViewProfile" + intID + "\">View Your Profile</a>"
                + " | <a href=\"" + Config.sMyIPAddress 
                + "/Default.aspx?Socialize\">View Someone Else's Profile</a>";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                sPhotograph, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */

        public void editProfile(Hashtable userHash, ArrayList responseBodyArrayList) {

            // Saves the posted profile. The four text settings are written first, without
            // condition, and then the optional photo is checked and stored. Because the text is
            // already saved, a photo that is too large, is not an image or fails to save still
            // leaves the new text in place, while the page shows only the error and no Profile
            // Updated message.
            int intID = (int) userHash["ID"];
            int intCourse = (int) userHash["Course"];
            string sMessage = "";
            string sErrorMessage;
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];

            // A field absent from the post gives null here, which is passed to
            // SetSocializationValueForProfileSetting as is; that helper decides what to store for
            // null.
            string sEmail = httpRequest["Email"];
            SetSocializationValueForProfileSetting(
                Config.SOCIALIZATION_EMAIL_ADDRESS, intID, intCourse,
                sEmail, userHash, responseBodyArrayList);

            // Same pattern for Twitter, Facebook and the Message text area, each written straight
            // from the request.
            string sTwitter = httpRequest["Twitter"];
            SetSocializationValueForProfileSetting(
                Config.SOCIALIZATION_TWITTER, intID, intCourse,
                sTwitter, userHash, responseBodyArrayList);

            string sFacebook = httpRequest["Facebook"];
            SetSocializationValueForProfileSetting(
                Config.SOCIALIZATION_FACEBOOK, intID, intCourse,
                sFacebook, userHash, responseBodyArrayList);

            string sMyself = httpRequest["Message"];
            SetSocializationValueForProfileSetting(
                Config.SOCIALIZATION_ABOUT_ME, intID, intCourse,
                sMyself, userHash, responseBodyArrayList);

            // When no file was chosen, the posted file name is empty, so the whole upload branch
            // is skipped and the earlier photo setting is left untouched.
            HttpPostedFile postedFile = httpRequest.Files["Photograph"];
            string sPhotoPath = postedFile.FileName;
            if ( sPhotoPath != null && sPhotoPath.CompareTo("") != 0 ) {

                // The 10,000,000-byte limit is checked against the uploaded stream length before
                // anything is written to disk. A file of 10,000,001 bytes is refused with the
                // feedback message; one of exactly 10,000,000 bytes passes.
                int iLimit = 10000000;
                if ( postedFile.InputStream.Length > iLimit ) {
                    sErrorMessage = "The maximum size permitted on this server is "
                        + iLimit + " bytes.";
                    AppendHtmlTotalFeedbackMessage("File Is Too Large",
                        "You cannot upload this file because your file is too large.",
                        sErrorMessage, "You need to reduce the size of the file, or talk with your system administrator",
                        "about what to do, since the file is too big right now.",
                        userHash, responseBodyArrayList);
                    // Returning here skips the success heading, though the text settings above are
                    // already saved.
                    return;
                }

                // The posted name can be a full client path, so it is cut after whichever of '/',
                // '\' or ':' comes last. For C:\photos\cat.jpg the backslash at index 9 is last,
                // giving cat.jpg. For C:cat.jpg only the colon at index 1 matches, also giving
                // cat.jpg. A bare cat.jpg has no separator and is used whole.
                string sClientFilename = "";
                int iLastSlashPosition  = sPhotoPath.LastIndexOf("/");
                int iLastBackslashPosition  = sPhotoPath.LastIndexOf("\\");
                int iLastColonPosition  = sPhotoPath.LastIndexOf(":");
                int iLastPosition = -1;
                if ( iLastSlashPosition != -1 ) {
                    iLastPosition = iLastSlashPosition;
                }
                if ( iLastBackslashPosition != -1 && iLastBackslashPosition > iLastPosition ) {
                    iLastPosition = iLastBackslashPosition;
                }
                if ( iLastColonPosition != -1 && iLastColonPosition > iLastPosition ) {
                    iLastPosition = iLastColonPosition;
                }
                if ( iLastPosition != -1 ) {
                    // Substring starts one past the separator, so a name ending in a separator
                    // yields an empty string, which IsImageFileName then rejects.
                    sClientFilename = sPhotoPath.Substring(iLastPosition + 1);
                } else {
                    sClientFilename = sPhotoPath;
                }
                // The decision rests on the stripped name's extension alone, as matched by
                // IsImageFileName.
                if ( !IsImageFileName(sClientFilename) ) {
                    AppendHtmlTotalFeedbackMessage("File Is Not a Photo",
                        "You cannot upload this file because it is not an image file.",
                        "The file name must end with an image extension such as .jpg, .png or .gif.",
                        "Please choose a photo file and try again.",
                        "", userHash, responseBodyArrayList);
                    // Rejected names return before any directory is created.
                    return;
                }
                string sContentType = postedFile.ContentType;
                
                try {

                    // Builds the directory root, then Course<course>/User<id>/Photo, creating each
                    // level in turn. Directory.CreateDirectory does nothing when a directory
                    // already exists, so repeat uploads reuse the same folder.
                    // Config.sSerfSocializationDirectory is joined directly to Course, so it must
                    // end in a path separator; for course 7 and user 42 the file lands in
                    // Course7/User42/Photo/cat.jpg under it.
                    string sCourseDirectory = Config.sSerfSocializationDirectory
                        + "Course" + intCourse;
                    Directory.CreateDirectory(sCourseDirectory);

                    string sUserDirectory = sCourseDirectory + "/User" + intID;
                    Directory.CreateDirectory(sUserDirectory);

                    string sPhotoDirectory = sUserDirectory + "/Photo";
                    Directory.CreateDirectory(sPhotoDirectory);

                    // The file is saved under the stripped name, so a later upload with the same
                    // name replaces the path used before.
                    string sSaveLocation = sPhotoDirectory + "/" + sClientFilename;
                    postedFile.SaveAs(sSaveLocation);

                    // The setting stores the posted name sPhotoPath, possibly a full client path,
                    // while the file on disk uses the stripped name. ViewProfile strips the stored
                    // value the same way before building the image path, so both point at the same
                    // file.
                    SetSocializationValueForProfileSetting(
                        Config.SOCIALIZATION_PHOTO, intID, intCourse,
                        sPhotoPath, userHash, responseBodyArrayList);

                } catch (Exception ex) {
                    // Any failure while creating folders, saving the file or storing the setting
                    // ends up here. The exception text goes into the page, and the method returns
                    // before the success message. The text settings saved earlier stay saved.
                    AppendHtmlTotalFeedbackMessage("Photo Not Uploaded",
                        "The photo was not uploaded because an error happened trying to save it:",
                        ex.ToString(), "<p>If this keeps happening, please report it to your server administrator.",
                        "", userHash, responseBodyArrayList);
                    return;
                }

            }

            AppendHtmlHeading("Profile Updated", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
            // Shown only when no photo was posted, or when the photo passed every check and was
            // saved.
            sMessage = "Your profile has been updated.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                sMessage, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // After saving, the classmate grid is shown below the confirmation, and that grid adds
            // its own footer.
            displayClassmateSocializeGrid(userHash, responseBodyArrayList);

        }

	/* ======================================================= */

        private static bool IsImageFileName(string sFileName) {
            // Decides whether a name looks like an image by asking GDI+ which file extensions its
            // installed decoders accept, instead of keeping a fixed list. Null, empty and
            // whitespace-only names are rejected first.
            if ( sFileName == null || sFileName.Trim().Length == 0 ) { return false; }
            string sExtension = Path.GetExtension(sFileName);
            // Path.GetExtension returns the extension with its dot, for example .jpg. Anything
            // shorter than two characters has no letters after a dot and is rejected.
            if ( sExtension == null || sExtension.Length < 2 ) { return false; }
            foreach (System.Drawing.Imaging.ImageCodecInfo codec in
                    System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders()) {
                // A decoder that reports no extension list cannot match anything, so it is
                // skipped.
                if ( codec.FilenameExtension == null ) { continue; }
                // FilenameExtension is a semicolon-separated list of wildcard patterns such as
                // *.BMP;*.DIB;*.RLE. Trimming spaces and the leading '*' leaves .BMP, which
                // matches .bmp because the comparison ignores case.
                foreach (string sPattern in codec.FilenameExtension.Split(';')) {
                    if ( string.Equals(sPattern.Trim().TrimStart('*'), sExtension,
                            StringComparison.OrdinalIgnoreCase) ) {
                        return true;
                    }
                }
            }
            // No decoder pattern matched, so the name is refused. The result therefore depends on
            // the decoders available on the server.
            return false;
        }

	/* ======================================================= */

        public void automaticNotifications(Hashtable userHash, 
                                            ArrayList responseBodyArrayList) {

            // Saves the six notification checkboxes and then shows the form again. All six updates
            // run whatever the user's level, including settings whose checkboxes
            // displayAutomaticNotificationsForm did not render for that level.
            int intID = (int) userHash["ID"];
            int intLevel = (int) userHash["Level"];
            int intCourse = (int) userHash["Course"];

            HttpRequest httpRequest = (HttpRequest)
                userHash["HttpRequest"];
            // A ticked box posts 1. An unticked or unrendered box posts nothing, so its string is
            // null here, and UpdateAutomaticNotificationsTable receives that null and decides how
            // to store it.
            string sReceiveAnnouncements = httpRequest["ReceiveAnnouncements"];
            string sReceiveGrades = httpRequest["ReceiveGrades"];
            string sReceiveComments = httpRequest["ReceiveComments"];
            string sReceiveSubmissions = httpRequest["ReceiveSubmissions"];
            string sSendAnnouncements = httpRequest["SendAnnouncements"];
            string sSendGrades = httpRequest["SendGrades"];

            // Each update is keyed by setting, user and course, the same three values the form
            // uses to read the settings back.
            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_ANNOUNCEMENTS,
                sReceiveAnnouncements, intID, intCourse, userHash);

            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_GRADES,
                sReceiveGrades, intID, intCourse, userHash);

            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_COMMENTS,
                sReceiveComments, intID, intCourse, userHash);

            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_RECEIVE_SUBMISSIONS,
                sReceiveSubmissions, intID, intCourse, userHash);

            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_SEND_ANNOUNCEMENTS,
                sSendAnnouncements, intID, intCourse, userHash);

            UpdateAutomaticNotificationsTable(
                Config.AUTOMATIC_NOTIFICATIONS_SEND_GRADES,
                sSendGrades, intID, intCourse, userHash);

            // The confirmation sits in a spacer table that is concluded before the form is
            // rendered again, so the refreshed settings appear below it.
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Notification Settings Changed", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Your notification settings have been saved.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "The revised settings appear below.",
                true, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

            // The form re-reads every setting from storage instead of echoing the post, so what
            // appears is what was actually stored.
            displayAutomaticNotificationsForm(userHash, responseBodyArrayList);

        }

	/* ======================================================= */

        public string getIfOneInstructorEmailAddress(Hashtable userHash, 
                ArrayList responseBodyArrayList) {

            // Returns the instructor's address only when the course has exactly one instructor,
            // counted across Courses.InstructorID and TeamTeaching. Otherwise, or when no address
            // can be found, it returns an empty string.
            int intCourse = (int) userHash["Course"];
            int iCount = 0;

            // Counting pass. The Courses row adds one when the helper returns a value, and each
            // TeamTeaching row for the course adds one more. One Courses instructor plus one team
            // teacher gives 2, and the method returns an empty string.
            string sqlQuery = "select InstructorID from Courses where CourseID = " +
                intCourse;
            Object sqlInstructorID = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlInstructorID != null) {
                iCount++;
            }

            sqlQuery = "select InstructorID from TeamTeaching where CourseID = " +
                intCourse;
            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            // A null reader ends the method with an empty result before any count is compared.
            if (myReader == null) {
                return "";
            }
            // Rows are only counted here, not read, so the reader is consumed just to get the
            // total.
            while (myReader.Read()) {
                iCount++;
            }
            myReader.Close();
            // More than one counted instructor means there is no single address to return.
            if ( iCount > 1 ) {
                return "";
            }

            string sInstructorEmailAddress = "";
            int intInstructorID = 0;
            // Lookup pass. The Courses instructor is preferred, and the TeamTeaching query is used
            // only when that gives 0. This covers a course whose single counted instructor comes
            // from team teaching.
            sqlQuery = "select InstructorID from Courses where CourseID = " +
                intCourse;
            sqlInstructorID = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlInstructorID != null) {
                intInstructorID = (int) sqlInstructorID;
            }

            if ( intInstructorID == 0 ) {
                sqlQuery = "select InstructorID from TeamTeaching where CourseID = " +
                    intCourse;
                sqlInstructorID = SubmitSqlExecuteScalar(sqlQuery, userHash);
                if (sqlInstructorID != null) {
                    intInstructorID = (int) sqlInstructorID;
                }
            }
            // An ID of 0 is the none-found marker, so a count of 0 also ends here with an empty
            // string.
            if ( intInstructorID == 0 ) { return ""; }

            sqlQuery = "select Email from Users where UserID = " 
                + intInstructorID;
            sqlInstructorID = SubmitSqlExecuteScalar(sqlQuery, userHash);
            // The stored address is trimmed. When the helper returns null, the empty default is
            // kept.
            if (sqlInstructorID != null) {
                sInstructorEmailAddress = (string) sqlInstructorID;
                if ( sInstructorEmailAddress != null ) {
                    sInstructorEmailAddress = sInstructorEmailAddress.Trim();
                } else {
                    sInstructorEmailAddress = "";
                }
            }

            return sInstructorEmailAddress;

        }

	/* ======================================================= */

        public string getIfOneAssistantEmailAddress(Hashtable userHash, 
                ArrayList responseBodyArrayList) {

            // Returns an address only when exactly one member of the course's roster has UserType
            // 4; no such member, or several, gives an empty string. The roster is found through
            // the course's RosterID.
            string sAssistantEmailAddress = "";

            int iCount = 0;
            int iUserID = 0;
            int intCourse = (int) userHash["Course"];
            string sqlQuery = null;
            sqlQuery = "select UserID from Rosters where RosterID IN "
                + "(select RosterID from Courses where CourseID = " + intCourse 
                + ") and UserID IN (select UserID from Users where UserType = 4)";
            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return "";
            }
            // Every row is read so the count is exact. iUserID keeps the last ID read, which is
            // the only one when the count ends at 1.
            while (myReader.Read()) {
                iUserID = (int) myReader["UserID"];
                iCount++;
            }
            myReader.Close();

            if ( iCount == 1 ) {
                sqlQuery = "select Email from Users where UserID = " 
                    + iUserID;
                // A second lookup fetches that single user's address and trims it.
                Object sqlQueryResult2 = SubmitSqlExecuteScalar(sqlQuery, userHash);
                if (sqlQueryResult2 != null) {
                    sAssistantEmailAddress = (string) sqlQueryResult2;
                    if ( sAssistantEmailAddress != null ) {
                        sAssistantEmailAddress = sAssistantEmailAddress.Trim();
                    } else {
                        sAssistantEmailAddress = "";
                    }
                }
            }

            return sAssistantEmailAddress;

        }

	/* ======================================================= */

        public void displayClassmateSocializeGrid(Hashtable userHash,
            ArrayList responseBodyArrayList) {

            // Lists roster members with UserType 5 so the viewer can open their profiles. Three
            // parallel lists are built row by row (IDs, display names and addresses), so index i
            // in each refers to the same person. DisplayHtmlSocializationNameLinkGrid relies on
            // that alignment.
            ArrayList indexArrayList = new ArrayList();
            ArrayList userArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            int intCourse;
            intCourse = (int) userHash["Course"];
            int intID;
            intID = (int) userHash["ID"];
            string sqlQuery = null;
            string sUserName = "";
            int intRoomID = 0;

            // A course with a RoomID above 0 pools members from every course sharing that room;
            // otherwise only this course's roster is used. When no RoomID is returned, the value
            // stays 0 and the single-course query is used.
            sqlQuery = "select RoomID from Courses where CourseID = "
                + intCourse;
            Object sqlCellText = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlCellText != null) {
                intRoomID = (int) sqlCellText;
            }

            if ( intRoomID > 0 ) {
                // Both queries select UserType 5 members of the matching rosters, sorted by last
                // name and then first name. The ID column is included because the profile links
                // need it.
                sqlQuery = "select UserID, FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where RoomID = " + intRoomID 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            } else {
                sqlQuery = "select UserID, FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where CourseID = " + intCourse 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            }

            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            // A null reader returns with nothing appended, not even the footer.
            if (myReader == null) {
                return;
            }
            while (myReader.Read()) {
                // The ID is added first, then the name and address, keeping all three lists the
                // same length after every row.
                int iID = (int) myReader["UserID"];
                indexArrayList.Add(iID);
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                // Names are trimmed and joined with one space, so a missing first name gives a
                // display name with a leading space.
                sUserName = sFirstName + " " + sLastName;
                userArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                emailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            string sMessage = "";
            // An empty list produces the No Classmates panel and the footer, then returns before
            // the link grid.
            if ( userArrayList.Count == 0 ) {
                BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
                AppendHtmlHeading("No Classmates", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                sMessage = 
                    "This course has no students in it yet,";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = 
                    "so you cannot yet socialize with them.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, 
                    responseBodyArrayList);
                return;
            }

            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Classmate Profiles", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            sMessage = 
                "Click your classmates' names to view their profile and communicate with them.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = 
                "You will see the socialization profile of the classmate you select.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Edit and view links for the viewer's own profile; ViewProfile followed by the ID is
            // parsed by ViewProfile.
            sMessage 
                = "<a href=\"" 
                + Config.sMyIPAddress
                + "/Default.aspx?EditProfile\">Edit Your Profile</a>"
                + " | <a href=\"" 
                + Config.sMyIPAddress
                + "/Default.aspx?ViewProfile" + intID + "\">View Your Profile</a>";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // The leading 0 is the same first argument every non-checkbox grid call in this class
            // passes.
            DisplayHtmlSocializationNameLinkGrid(0, indexArrayList, userArrayList,
                emailArrayList, userHash, responseBodyArrayList);

            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */

        public void ViewProfile(Hashtable userHash, ArrayList responseBodyArrayList) {

            // Shows one user's socialization profile. The target ID comes from the command text:
            // ViewProfile42 yields "42" and then 42 after skipping its first 11 characters, the
            // length of "ViewProfile". Substring throws when the command is shorter than 11
            // characters, and Convert.ToInt32 throws when the remainder is not numeric.
            string sCommand = (string) userHash["Command"];
            string sUserID = sCommand.Substring(11);
            int intUserID = System.Convert.ToInt32(sUserID);
            int intCourse = (int) userHash["Course"];
            int intID = (int) userHash["ID"];

            // Same padding parse as the other forms: null or empty gives 0.
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
            if ( sColCellPadding != null 
                 && sColCellPadding.CompareTo("") != 0) {
                intColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }
            string sFillColor1 = (string) userHash["FillColor1"];

            string sMessage = "";
            // All five settings are read for the target user within the viewer's course, so a
            // profile is per course.
            string sEmailAddress = getSocializationValueForProfileSetting(
                Config.SOCIALIZATION_EMAIL_ADDRESS,
                intUserID, intCourse, userHash, responseBodyArrayList);
            string sPhotoPath = getSocializationValueForProfileSetting(
                Config.SOCIALIZATION_PHOTO,
                intUserID, intCourse, userHash, responseBodyArrayList);
            string sFacebookName = getSocializationValueForProfileSetting(
                Config.SOCIALIZATION_FACEBOOK,
                intUserID, intCourse, userHash, responseBodyArrayList);
            string sTwitterName = getSocializationValueForProfileSetting(
                Config.SOCIALIZATION_TWITTER,
                intUserID, intCourse, userHash, responseBodyArrayList);
            string sAboutMe = getSocializationValueForProfileSetting(
                Config.SOCIALIZATION_ABOUT_ME,
                intUserID, intCourse, userHash, responseBodyArrayList);

            // The stored photo value is reduced to a bare file name with the same last-separator
            // rule editProfile uses. A stored C:\photos\cat.jpg therefore resolves to cat.jpg in
            // the user's Photo folder.
            string sFilename = "";
            int iLastSlashPosition  = sPhotoPath.LastIndexOf("/");
            int iLastBackslashPosition  = sPhotoPath.LastIndexOf("\\");
            int iLastColonPosition  = sPhotoPath.LastIndexOf(":");
            int iLastPosition = -1;
            if ( iLastSlashPosition != -1 ) {
                iLastPosition = iLastSlashPosition;
            }
            if ( iLastBackslashPosition != -1 && iLastBackslashPosition > iLastPosition ) {
                iLastPosition = iLastBackslashPosition;
            }
            if ( iLastColonPosition != -1 && iLastColonPosition > iLastPosition ) {
                iLastPosition = iLastColonPosition;
            }
            if ( iLastPosition != -1 ) {
                sFilename = sPhotoPath.Substring(iLastPosition + 1);
            } else {
                sFilename = sPhotoPath;
            }

            // Builds the heading's possessive. A full name ending in lowercase s gets a bare
            // apostrophe, and any other name gets 's. The test is case-sensitive, so a name ending
            // in a capital S gets 's.
            sMessage = "Viewing " 
                + GetFirstNameFromUserID(intUserID, userHash, responseBodyArrayList)
                + " " + GetLastNameFromUserID(intUserID, userHash, responseBodyArrayList);
            if ( !sMessage.EndsWith("s") ) {
                sMessage += "'s";
            } else {
                sMessage += "'";
            }
            sMessage += " Profile";
            AppendHtmlHeading(sMessage, true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);

            // The image is shown only when a file name survived the stripping above.
            if ( sFilename != null && sFilename != "" ) { 
                // The image URL and the physical path are built from two Config roots with the
                // same Course/User/Photo suffix, so both roots must refer to the same folder tree.
                sMessage = "<img src=\"" + Config.sSerfSocializationDirectoryURL 
                    + "Course" + intCourse + "/User" + intUserID + "/Photo/"
                    + sFilename + "\" alt=\"Photo\"";
                string sPhysicalFilename = Config.sSerfSocializationDirectory
                    + "Course" + intCourse + "/User" + intUserID + "/Photo/"
                    + sFilename;
                // The file is loaded only to read its width. An image wider than 550 pixels gets
                // width="550" so the browser scales it down; narrower images keep their own size.
                // Disposing at once releases the file, which Image.FromFile keeps open while the
                // image exists. A missing or unreadable file throws here.
                Image imImage = Image.FromFile(sPhysicalFilename);
                if ( imImage.Width > 550 ) { sMessage += " width=\"550\""; }
                imImage.Dispose();
                sMessage += ">";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            }

            // The display name comes from GetUserNameToDisplay, which takes the ID as a string.
            sMessage = "<p>" + GetUserNameToDisplay(intUserID.ToString(), userHash, 
                                    responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                false, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, intColCellPadding, 0, "", sFillColor1, 
                "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "E-mail", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // A mailto link is written only for a non-empty address. Empty fields get &nbsp; so
            // the value cell still has content.
            if ( sEmailAddress != null && sEmailAddress != "" ) { 
                sMessage = "<a href=\"mailto:" + sEmailAddress + "\">" + sEmailAddress + "</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            } else {
                sMessage = "&nbsp;";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "Facebook", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The Facebook and Twitter names are appended to each site's base URL and open in a
            // new window via target _blank.
            if ( sFacebookName != null && sFacebookName != "" ) { 
                sMessage = "<a href=\"http://www.facebook.com/" + sFacebookName 
                    + "\" target=\"_blank\">" + sFacebookName + "</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            } else {
                sMessage = "&nbsp;";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "Twitter", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            if ( sTwitterName != null && sTwitterName != "" ) { 
                sMessage = "<a href=\"https://twitter.com/" + sTwitterName 
                    + "\" target=\"_blank\">" + sTwitterName + "</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            } else {
                sMessage = "&nbsp;";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, "Message", false, 
                responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // The about-me text passes through ReplaceSerfSpecialCodesInText before display; the
            // other fields are written without it.
            if ( sAboutMe != null && sAboutMe != "" ) { 
                sMessage = ReplaceSerfSpecialCodesInText(sAboutMe, userHash, 
                    responseBodyArrayList);
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            } else {
                sMessage = "&nbsp;";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    false, responseBodyArrayList);
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            ConcludeHtmlTable(responseBodyArrayList,true);
            AppendHtmlBreak(responseBodyArrayList);

            // Navigation links; the last one uses the viewer's own ID, not the profile owner's.
            sMessage = "<a href=\"" + Config.sMyIPAddress 
                + "/Default.aspx?Socialize\">View Another Profile</a>"
                + " | <a href=\"" + Config.sMyIPAddress 
                + "/Default.aspx?EditProfile\">Edit Your Profile</a>"
                + " | <a href=\"" + Config.sMyIPAddress 
                + "/Default.aspx?ViewProfile" + intID + "\">View Your Profile</a>";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                sMessage, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */

        public void displayClassmateEmailGrid(Hashtable userHash, 
            ArrayList responseBodyArrayList) {

            // Before listing classmates, the exam helper fills userHash with module status. When
            // it returns true, a resume message is shown with the footer and the grid is skipped
            // entirely.
            Exam exam = new Exam();
            bool bMessageDisplayed = exam.fillHashWithModuleStatusValues(userHash);
            if ( bMessageDisplayed == true ) {
                exam.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, 
                    responseBodyArrayList);
                return;
            }

            // Two parallel lists, names and addresses, feed DisplayHtmlNameLinkGrid; no ID list is
            // kept here.
            ArrayList userArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            int intCourse;
            intCourse = (int) userHash["Course"];
            string sqlQuery = null;
            string sUserName = "";
            int intRoomID = 0;

            sqlQuery = "select RoomID from Courses where CourseID = "
                + intCourse;
            Object sqlCellText = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlCellText != null) {
                intRoomID = (int) sqlCellText;
            }

            // Same RoomID rule as the socialization grid: a room above 0 pools members of every
            // course in that room.
            if ( intRoomID > 0 ) {
                sqlQuery = "select FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where RoomID = " + intRoomID 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            } else {
                sqlQuery = "select FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where CourseID = " + intCourse 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            }

            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            // A null reader returns with nothing appended.
            if (myReader == null) {
                return;
            }
            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                // Name and address are added in the same pass, so index i of both lists is the
                // same person.
                userArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                emailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            string sMessage = "";
            // An empty list gives the No Classmates panel and the footer, then returns before the
            // grid.
            if ( userArrayList.Count == 0 ) {
                BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
                AppendHtmlHeading("No Classmates", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                sMessage = "This course has no students in it yet,";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "so you cannot send them e-mail.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, 
                    responseBodyArrayList);
                return;
            }

            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Send E-mail", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            sMessage = 
                "To send e-mail, click on an underlined name in the grid below.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = 
                "Users whose names are not underlined have not yet registered their e-mail addresses.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // Passes 0 as the first argument, the same as the other non-checkbox grids.
            DisplayHtmlNameLinkGrid(0, userArrayList, emailArrayList,
                userHash, responseBodyArrayList);

            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */


        public void displayInstructorEmailGrid(Hashtable userHash, 
            ArrayList responseBodyArrayList) {

            // Lists the course's instructors for mailing: first the Courses.InstructorID user,
            // then each TeamTeaching instructor, appended to the same two lists in query order.
            // The combined list is not sorted.
            ArrayList userArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            int intCourse;
            intCourse = (int) userHash["Course"];
            string sqlQuery = null;
            string sUserName = "";

            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select InstructorID from Courses where CourseID = " 
                + intCourse + ")";

            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return;
            }

            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                userArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                emailArrayList.Add(sEmailAddress);
            }

            // The first reader is closed before the second query opens a new one in the same
            // variable.
            myReader.Close();
            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select InstructorID from TeamTeaching where CourseID = " 
                + intCourse + ")";

            myReader = SubmitSqlExecuteReader(sqlQuery, true, userHash);
            // Returning on a null reader here leaves nothing on the page, even if the first query
            // found instructors.
            if (myReader == null) {
                return;
            }
            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                userArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                emailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            string sMessage = "";
            // Reached only when neither query returned a row.
            if ( userArrayList.Count == 0 ) {
                AppendHtmlHeading("Cannot E-mail Instructor Yet", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                sMessage = "You cannot send e-mail to your instructor because";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = 
                    "your instructor's e-mail address is not registered yet.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // A course-specific plural term for instructors, when present in userHash, replaces
            // the default wording in the heading and text. Capitalize is applied where the term
            // starts a heading or sentence. An absent key or empty string keeps the defaults.
            string sInstructorTermSubPlural = "";
            if ( userHash.ContainsKey("InstructorTermSubPlural") ) {
                sInstructorTermSubPlural = (string) userHash["InstructorTermSubPlural"];
            }
            if ( sInstructorTermSubPlural.Length > 0 ) {
                AppendHtmlHeading( Capitalize(sInstructorTermSubPlural), true, false, 2,
                    userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Course Instructors", true, false, 2,
                    userHash, responseBodyArrayList);
            }
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            if ( sInstructorTermSubPlural.Length > 0 ) {
                sMessage = sInstructorTermSubPlural;
            } else {
                sMessage = "Your course instructors";
            }
            sMessage += " are listed in the grid below.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = "To send e-mail, click on an underlined name.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            if ( sInstructorTermSubPlural.Length > 0 ) {
                sMessage = Capitalize(sInstructorTermSubPlural);
            } else {
                sMessage = "Instructors";
            }
            sMessage += " whose names are not underlined have not yet";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = "registered their e-mail addresses.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            // The grid receives both queries' rows together, main instructor first.
            DisplayHtmlNameLinkGrid(0, userArrayList, emailArrayList,
                userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);

        }


	/* ======================================================= */

        public void displayAssistantEmailGrid(Hashtable userHash, 
            ArrayList responseBodyArrayList) {

            // Lists roster members with UserType 4 for mailing, sorted by last name and then first
            // name. It follows the same parallel-list and empty-case pattern as the instructor
            // grid.
            ArrayList userArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            int intCourse;
            intCourse = (int) userHash["Course"];
            string sqlQuery = null;
            string sUserName = "";

            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select UserID from Rosters where RosterID IN "
                + "(select RosterID from Courses where CourseID = " + intCourse 
                + ") and UserID IN (select UserID from Users where UserType = 4))"
                + "order by LastName, FirstName";

            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return;
            }

            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                userArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                emailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            string sMessage = "";
            // No matching roster members gives the No Teaching Assistants panel and footer, then
            // returns.
            if ( userArrayList.Count == 0 ) {
                AppendHtmlHeading("No Teaching Assistants", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                sMessage = "This course has no teaching assistants,";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "so you cannot send them e-mail.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true,
                    userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);
                return;
            }

            // Same substitution rule as the instructor term. The third line falls back to TA's
            // when no term is set.
            string sAssistantTermSubPlural = "";
            if ( userHash.ContainsKey("AssistantTermSubPlural") ) {
                sAssistantTermSubPlural = (string) userHash["AssistantTermSubPlural"];
            }
            if ( sAssistantTermSubPlural.Length > 0 ) {
                AppendHtmlHeading( Capitalize(sAssistantTermSubPlural), true, false, 2,
                    userHash, responseBodyArrayList);
            } else {
                AppendHtmlHeading("Teaching Assistants", true, false, 2,
                    userHash, responseBodyArrayList);
            }
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            if ( sAssistantTermSubPlural.Length > 0 ) {
                sMessage = sAssistantTermSubPlural;
            } else {
                sMessage = "Your teaching assistants";
            }
            sMessage += " are listed in the grid below.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = "To send e-mail, click on an underlined name.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            if ( sAssistantTermSubPlural.Length > 0 ) {
                sMessage = Capitalize(sAssistantTermSubPlural);
            } else {
                sMessage = "TA's";
            }
            sMessage += " whose names are not underlined have not yet";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            sMessage = "registered their e-mail addresses.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            DisplayHtmlNameLinkGrid(0, userArrayList, emailArrayList,
                userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);

        }

	/* ======================================================= */

        public void displayEmailGridForInstructors(Hashtable userHash, 
            ArrayList responseBodyArrayList) {

            // Registers six empty lists in userHash under fixed keys so fillEmailArrayLists can
            // fill them. The local variables refer to the same list objects, so the counts checked
            // below reflect what was filled. Hashtable.Add throws ArgumentException when a key
            // already exists, so userHash must not already hold these keys, as it would after
            // displayEmailEveryoneForm had run on the same userHash.
            ArrayList teamTeacherNameArrayList = new ArrayList();
            ArrayList teamTeacherEmailArrayList = new ArrayList();
            ArrayList teachingAssistantNameArrayList = new ArrayList();
            ArrayList teachingAssistantEmailArrayList = new ArrayList();
            ArrayList studentNameArrayList = new ArrayList();
            ArrayList studentEmailArrayList = new ArrayList();

            userHash.Add("teamTeacherNameArrayList", teamTeacherNameArrayList);
            userHash.Add("teamTeacherEmailArrayList", teamTeacherEmailArrayList);
            userHash.Add("teachingAssistantNameArrayList", teachingAssistantNameArrayList);
            userHash.Add("teachingAssistantEmailArrayList", teachingAssistantEmailArrayList);
            userHash.Add("studentNameArrayList", studentNameArrayList);
            userHash.Add("studentEmailArrayList", studentEmailArrayList);

            // Must run after the six Add calls, because fillEmailArrayLists looks the lists up by
            // these keys.
            fillEmailArrayLists(userHash, responseBodyArrayList);

            string sMessage;
            AppendHtmlHeading("Send E-mail", true, false, 2,
                userHash, responseBodyArrayList);
            // First case: at most one teacher (the course's own instructor counts as one), no
            // assistants and no students gives only the no-students notice.
            if ( teamTeacherNameArrayList.Count < 2
                && teachingAssistantNameArrayList.Count == 0
                && studentNameArrayList.Count == 0 ) {
                BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                sMessage = "This course has no students in it yet,";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "so you cannot send them e-mail.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            } else if ( teamTeacherNameArrayList.Count < 2
                && teachingAssistantNameArrayList.Count == 0
                && studentNameArrayList.Count > 0 ) {
                // Second case: at most one teacher, no assistants and some students shows the
                // student grid alone, with the bulk-mail links.
                BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                sMessage = "This channel's users are listed in the grid below; to send e-mail, click on an underlined name.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "Users whose names are not underlined have not yet registered their e-mail addresses.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                // Bulk-mail links to EmailEveryone and EmailMoreThanOne, repeated in each case
                // that shows a grid.
                string sButtons = "<a href=\"" + 
                    Config.sMyIPAddress + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>"
                    + " | <a href=\"" + 
                    Config.sMyIPAddress + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sButtons, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                DisplayHtmlNameLinkGrid(0, studentNameArrayList, 
                    studentEmailArrayList, userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            } else if ( teamTeacherNameArrayList.Count > 1 ) {
                // Third case: two or more teachers. Teachers and, when there are any, assistants
                // get their own grids; students get a grid or the No Students panel. For example,
                // 2 teachers, 0 assistants and 12 students shows the teacher and student grids.
                BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                sMessage = "To send e-mail, click on an underlined name in one of the boxes below.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "Users whose names are not underlined have not yet registered their e-mail addresses.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                string sButtons = "<a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>"
                    + " | <a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sButtons, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("Team Teacher E-mail", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(0, teamTeacherNameArrayList, 
                    teamTeacherEmailArrayList, userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                if ( teachingAssistantNameArrayList.Count > 0 ) {
                    AppendHtmlHeading("Teaching Assistant E-mail", true, false, 2,
                        userHash, responseBodyArrayList);
                    DisplayHtmlNameLinkGrid(0, teachingAssistantNameArrayList, 
                        teachingAssistantEmailArrayList, userHash, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
                if ( studentNameArrayList.Count == 0 ) {
                    AppendHtmlHeading("No Students", true, false, 2,
                        userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                    sMessage = "This course has no students in it yet,";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                        true, responseBodyArrayList);
                    sMessage = "so you cannot send them e-mail.";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                        true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                } else {
                    AppendHtmlHeading("Student E-mail", true, false, 2,
                        userHash, responseBodyArrayList);
                    DisplayHtmlNameLinkGrid(0, studentNameArrayList, 
                        studentEmailArrayList, userHash, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
            } else if ( teachingAssistantNameArrayList.Count > 0 ) {
                // Fourth case: fewer than two teachers but at least one assistant. The assistant
                // grid comes first, then the student grid or the No Students panel.
                BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                sMessage = "To send e-mail, click on an underlined name in one of the boxes below.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "Users whose names are not underlined have not yet registered their e-mail addresses.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                string sButtons = "<a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>"
                    + " | <a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sButtons, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("Teaching Assistant E-mail", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(0, teachingAssistantNameArrayList, 
                    teachingAssistantEmailArrayList, userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                if ( studentNameArrayList.Count == 0 ) {
                    AppendHtmlHeading("No Students", true, false, 2,
                        userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                    sMessage = "This course has no students in it yet,";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                        true, responseBodyArrayList);
                    sMessage = "so you cannot send them e-mail.";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                        true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                } else {
                    AppendHtmlHeading("Student E-mail", true, false, 2,
                        userHash, responseBodyArrayList);
                    DisplayHtmlNameLinkGrid(0, studentNameArrayList, 
                        studentEmailArrayList, userHash, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
            } else if ( studentNameArrayList.Count == 0 ) {
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("No Students", true, false, 2,
                    userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
                sMessage = "This course has no students in it yet,";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "so you cannot send them e-mail.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            } else {
                BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                sMessage = "To send e-mail, click on an underlined name in one of the boxes below.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                sMessage = "Users whose names are not underlined have not yet registered their e-mail addresses.";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sMessage, 
                    true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                string sButtons = "<a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailEveryone\">E-mail Everyone</a>"
                    + " | <a href=\"" + Config.sMyIPAddress 
                    + "/Default.aspx?EmailMoreThanOne\">E-mail More Than One</a>";
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sButtons, 
                    true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("Student E-mail", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(0, studentNameArrayList, 
                    studentEmailArrayList, userHash, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // Every case ends with the same footer.
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);

        }

	/* ======================================================= */

        public void displayEmailEveryoneForm(bool bPreselectEveryone, Hashtable userHash, 
                                            ArrayList responseBodyArrayList) {

            // Uses the same list registration as displayEmailGridForInstructors, with the same
            // rule that userHash must not already hold these six keys.
            ArrayList teamTeacherNameArrayList = new ArrayList();
            ArrayList teamTeacherEmailArrayList = new ArrayList();
            ArrayList teachingAssistantNameArrayList = new ArrayList();
            ArrayList teachingAssistantEmailArrayList = new ArrayList();
            ArrayList studentNameArrayList = new ArrayList();
            ArrayList studentEmailArrayList = new ArrayList();

            userHash.Add("teamTeacherNameArrayList", teamTeacherNameArrayList);
            userHash.Add("teamTeacherEmailArrayList", teamTeacherEmailArrayList);
            userHash.Add("teachingAssistantNameArrayList", teachingAssistantNameArrayList);
            userHash.Add("teachingAssistantEmailArrayList", teachingAssistantEmailArrayList);
            userHash.Add("studentNameArrayList", studentNameArrayList);
            userHash.Add("studentEmailArrayList", studentEmailArrayList);

            fillEmailArrayLists(userHash, responseBodyArrayList);

            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            // The form posts to ?emailGroup, which reads Subject and Body and treats every posted
            // field whose name contains @ as a recipient.
            BeginHtmlForm("post", true, 
                Config.sMyIPAddress + "/Default.aspx?emailGroup",
                responseBodyArrayList);

            AppendHtmlHeading("Group E-mail", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            string sText = "This is a two-part Web form that enables you to send e-mail to a select group of users.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sText, 
                true, responseBodyArrayList);
            sText = 
                "In the top half of the form, you enter the subject and body of the message you want to send.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sText, 
                true, responseBodyArrayList);
            sText = 
                "Down below, you put a checkmark alongside the users who will receive the message.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sText, 
                true, responseBodyArrayList);
            sText = 
                "When you are ready to send the message, click the Send button at the bottom of the message.";
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sText, 
                true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            // Named Subject to match what emailGroup reads; it starts empty.
            AppendHtmlField("Subject: ", 1, "Subject", "", 60, 120, true,
                responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
                "Enter the text of the message in the box below.", true,
                responseBodyArrayList);
            // The editor's content is posted as Body and later sent as the HTML body of the
            // message.
            AppendHtmlTextAreaUsingSimpleTextEditor("610", "7", 
                "Body", "", userHash, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
            "In the list below, users whose names are checked and underlined will receive the message.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, 
            "Users who are not underlined have not registered their e-mail addresses.",
                true, responseBodyArrayList);
            AppendHtmlSubmitButton("Send", false, responseBodyArrayList);
            // The spacer table closes before the grids, but the form stays open until after them.
            // The grid inputs therefore belong to this form and are posted with the Send button.
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);

            // The status passed to each grid is 1 normally and 2 when bPreselectEveryone is set;
            // the other grids in this class pass 0.
            int iCheckStatus = 1;
            if ( bPreselectEveryone ) {
                iCheckStatus = 2;
            }

            // Each grid section appears only when its list has members.
            if ( teamTeacherNameArrayList.Count > 0 ) {
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("Authors", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(iCheckStatus, teamTeacherNameArrayList, 
                    teamTeacherEmailArrayList, userHash, responseBodyArrayList);
            }

            if ( teachingAssistantNameArrayList.Count > 0 ) {
                AppendHtmlHeading("Assistants", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(iCheckStatus, teachingAssistantNameArrayList, 
                    teachingAssistantEmailArrayList, userHash, responseBodyArrayList);
            }

            if ( studentNameArrayList.Count > 0 ) {
                AppendHtmlBreak(responseBodyArrayList);
                AppendHtmlHeading("End Users", true, false, 2,
                    userHash, responseBodyArrayList);
                DisplayHtmlNameLinkGrid(iCheckStatus, studentNameArrayList, 
                    studentEmailArrayList, userHash, responseBodyArrayList);
            }

            // The form is concluded only now, after every grid, so their fields are included in
            // the post.
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);

        }

	/* ======================================================= */

        public void emailGroup(Hashtable userHash, ArrayList responseBodyArrayList) {

            // Sends the posted message to each selected address one at a time, streaming progress
            // straight to the response. It first rejects a missing subject or body, an empty SMTP
            // server setting and a sender with no registered address, in that order, each with a
            // full feedback message and no mail sent.
            HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
            HttpResponse httpResponse = (HttpResponse)
                userHash["HttpResponse"];

            string sMessage = "";
            string sSubject = httpRequest["Subject"];
            string sBody = httpRequest["Body"];

            int intID = (int) userHash["ID"];
            string sMyName = 
               GetFirstNameFromUserID(intID, userHash, responseBodyArrayList) 
               + " " + GetLastNameFromUserID(intID, userHash, responseBodyArrayList);
            // The sender's own address is needed either as the From address or, when a server From
            // address is configured, as the Reply-To.
            string sMyEmailAddress = 
               GetEmailFromUserID(intID, userHash, responseBodyArrayList);

            // Null and empty are rejected alike for both the subject and the body.
            if ( sSubject == null || sSubject.Length == 0 ||
                 sBody == null || sBody.Length == 0 ) {
                AppendHtmlTotalFeedbackMessage("Email Element Missing",
                    "In order to send e-mail, you must supply both a subject and a message.",
                    "Click your browser's Back button to try again.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            // Only emptiness is checked; a non-empty server name is used as given.
            if ( Config.sSmtpServer.Length == 0 ) {
                AppendHtmlTotalFeedbackMessage(
                    "SMTP Mail Server Undefined",
                    "In order to send e-mail, your system administrator needs to configure",
                    "the SmtpServer parameter in the Serf configuration file.",
                    "", "Please tell your system administrator this needs to be done.",
                    userHash, responseBodyArrayList);
                return;
            }

            // A whitespace-only address counts as unregistered.
            if ( sMyEmailAddress == null || sMyEmailAddress.Trim().Length == 0 ) {
                AppendHtmlTotalFeedbackMessage(
                    "Cannot Send Unregistered Mail",
                    "In order to send e-mail, you must first register your e-mail address",
                    "via the e-mail option on the Serf control panel.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("E-mail Progress", true, false, 2,
                userHash, responseBodyArrayList);
            // The buffered heading goes to FlushAndClearResponseBodyArrayList before the loop,
            // because from here on text is written through httpResponse.Write directly and has to
            // follow the heading.
            FlushAndClearResponseBodyArrayList(userHash, responseBodyArrayList);
            int count = 0;
            bool messageHeadingSent = false;

            NameValueCollection myCollection = httpRequest.Form;

            // Loops over every posted field. The progress heading is written on the first field,
            // so it appears whenever the post has any field, even if no address follows.
            for(int i=0; i<myCollection.Count; i++) {
                if ( !messageHeadingSent ) {
                    sMessage = "<p>The message has been sent to the following e-mail addresses:<br>";
                    httpResponse.Write(sMessage);
                    httpResponse.Flush();
                    messageHeadingSent = true;
                }
                string sUserEmailAddress = myCollection.GetKey(i);

                // Only field names containing @ are treated as addresses; Subject and Body fail
                // this test and are skipped. A new SmtpClient is made for each recipient.
                if ( sUserEmailAddress.IndexOf("@") != -1 ) {
                    try {
                        System.Net.Mail.SmtpClient client = 
                            new System.Net.Mail.SmtpClient(Config.sSmtpServer);
                        // Credentials are set only when both the user name and the password are
                        // configured; otherwise the client keeps its default credential behaviour.
                        if ( Config.sSmtpUserName.Length > 0 && Config.sSmtpPassword.Length > 0 ) {
                            System.Net.NetworkCredential cred = 
                                new System.Net.NetworkCredential(
                                    Config.sSmtpUserName, 
                                    Config.sSmtpPassword);
                            client.UseDefaultCredentials = false;
                            client.Credentials = cred;
                        }
                        System.Net.Mail.MailAddress fromAddress = null;
                        // With a server From address configured, mail goes out from that address
                        // and the sender's address is placed in Reply-To, both as a raw header and
                        // through ReplyTo, so replies reach the sender. Without it, the sender's
                        // own address is the From.
                        if ( Config.sServerEmailFromAddress.Length > 0 ) {
                            fromAddress = new System.Net.Mail.MailAddress(Config.sServerEmailFromAddress);
                        } else {
                            fromAddress = new System.Net.Mail.MailAddress(sMyEmailAddress);
                        }
                        System.Net.Mail.MailAddress toAddress = new System.Net.Mail.MailAddress(sUserEmailAddress);
                        System.Net.Mail.MailMessage message = 
                            new System.Net.Mail.MailMessage(fromAddress, toAddress);
                        if ( Config.sServerEmailFromAddress.Length > 0 ) {
                            message.Headers["Reply-To"] = sMyEmailAddress;
                            System.Net.Mail.MailAddress replyToAddress = 
                                new System.Net.Mail.MailAddress(sMyEmailAddress);
                            message.ReplyTo = replyToAddress;
                        }
                        message.Subject = sSubject;
                        message.Body = sBody;
                        // Marked as HTML, so mail clients treat the body text as markup.
                        message.IsBodyHtml = true;
                        client.Send(message);
                        // count rises only after Send returns. Any exception for this address,
                        // such as a malformed address rejected by MailAddress or an SMTP failure,
                        // is swallowed by the empty catch, so that address is neither listed nor
                        // counted, and the loop goes on.
                        count++;
                        sMessage = "<br>" + sUserEmailAddress;
			            httpResponse.Write(sMessage);
                        httpResponse.Flush();
                    } catch {}
                }
            }

            // Pluralizes the total: 0 gives "0 users", 1 gives "1 user" and 3 gives "3 users".
            sMessage = "<p>All totalled, the message was e-mailed to "
                + count + " user";
            if ( count == 0 || count > 1 ) { sMessage += "s"; }
            sMessage += ".";

            httpResponse.Write(sMessage);

            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            // The footer is appended with false as its first argument, unlike every other footer
            // call in this class.
            AppendHtmlOptionsForUserTypeAndLevel(false, true,
                userHash, Config.bCenteringDueToSidebar, 
                responseBodyArrayList);

        }

	/* ======================================================= */

        public void fillEmailArrayLists(Hashtable userHash, 
                                        ArrayList responseBodyArrayList) {

            // Fills the six lists that the caller stored in userHash; it never creates them.
            // Missing keys give null lists, and the first Add then throws. Name and address lists
            // stay aligned by index because each row adds to both.
            ArrayList teamTeacherNameArrayList = (ArrayList) userHash["teamTeacherNameArrayList"];
            ArrayList teamTeacherEmailArrayList = (ArrayList) userHash["teamTeacherEmailArrayList"];
            ArrayList teachingAssistantNameArrayList = (ArrayList) userHash["teachingAssistantNameArrayList"];
            ArrayList teachingAssistantEmailArrayList = (ArrayList) userHash["teachingAssistantEmailArrayList"];
            ArrayList studentNameArrayList = (ArrayList) userHash["studentNameArrayList"];
            ArrayList studentEmailArrayList = (ArrayList) userHash["studentEmailArrayList"];

            int intCourse = (int) userHash["Course"];
            string sqlQuery = null;
            string sUserName = "";

            // Teacher list, part one: the Courses.InstructorID user for this course.
            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select InstructorID from Courses where CourseID = " 
                + intCourse + ")";

            SqlDataReader myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return;
            }

            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                teamTeacherNameArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                teamTeacherEmailArrayList.Add(sEmailAddress);
            }

            myReader.Close();
            // Teacher list, part two: TeamTeaching instructors are appended after the main
            // instructor, so index 0 is the Courses instructor when one exists.
            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select InstructorID from TeamTeaching where CourseID = " 
                + intCourse + ")";

            myReader = SubmitSqlExecuteReader(sqlQuery, true, userHash);
            // A null reader at any stage returns at once and leaves every later list empty, so
            // callers treat those groups as having no members.
            if (myReader == null) {
                return;
            }
            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                teamTeacherNameArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                teamTeacherEmailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            // Assistant list: roster members with UserType 4, sorted by last name and then first
            // name.
            sqlQuery = "select FirstName, LastName, Email "
                + " from Users where UserID in ("
                + "select UserID from Rosters where RosterID IN "
                + "(select RosterID from Courses where CourseID = " + intCourse 
                + ") and UserID IN (select UserID from Users where UserType = 4))"
                + "order by LastName, FirstName";

            myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return;
            }

            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                teachingAssistantNameArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                teachingAssistantEmailArrayList.Add(sEmailAddress);
            }
            myReader.Close();

            // The student list uses the same RoomID rule as the classmate grids: a room above 0
            // pools every course in that room.
            int intRoomID = 0;
            sqlQuery = "select RoomID from Courses where CourseID = "
                + intCourse;
            Object sqlCellText = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlCellText != null) {
                intRoomID = (int) sqlCellText;
            }

            if ( intRoomID > 0 ) {
                sqlQuery = "select FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where RoomID = " + intRoomID 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            } else {
                sqlQuery = "select FirstName, LastName, Email "
                    + " from Users where UserID in ("
                    + "select UserID from Rosters where RosterID IN "
                    + "(select RosterID from Courses where CourseID = " + intCourse 
                    + ") and UserID IN (select UserID from Users where UserType = 5))"
                    + "order by LastName, FirstName";
            }

            myReader = SubmitSqlExecuteReader(
                sqlQuery, true, userHash);
            if (myReader == null) {
                return;
            }
            while (myReader.Read()) {
                string sFirstName = (string) myReader["FirstName"];
                if ( sFirstName != null ) {
                    sFirstName = sFirstName.Trim();
                } else {
                    sFirstName = "";
                }
                string sLastName = (string) myReader["LastName"];
                if ( sLastName != null ) {
                    sLastName = sLastName.Trim();
                } else {
                    sLastName = "";
                }
                sUserName = sFirstName + " " + sLastName;
                studentNameArrayList.Add(sUserName);
                string sEmailAddress = (string) myReader["Email"];
                if ( sEmailAddress != null ) {
                    sEmailAddress = sEmailAddress.Trim();
                } else {
                    sEmailAddress = "";
                }
                studentEmailArrayList.Add(sEmailAddress);
            }
            // The last reader is closed, and the filled lists stay in userHash for the caller.
            myReader.Close();

        }

	/* ======================================================= */

        public void displayMyEmail(Hashtable userHash, 
            ArrayList responseBodyArrayList) {

            // Shows the user's stored address, wrapped in optional preface and postscript strings
            // from userHash. A missing key leaves the matching string empty.
            string sEmailAddress = "";
            int intID = (int) userHash["ID"];
            string sEmailAddressPreface = "";
            if ( userHash.ContainsKey("EmailAddressPreface") ) {
                sEmailAddressPreface = (string) userHash["EmailAddressPreface"];
            }
            string sEmailAddressPostscript = "";
            if ( userHash.ContainsKey("EmailAddressPostscript") ) {
                sEmailAddressPostscript = (string) userHash["EmailAddressPostscript"];
            }

            // Same lookup and trim as the register form.
            string sqlQuery = "select Email from Users where UserID = " + intID;
            Object sqlEmailAddress = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlEmailAddress != null) {
                sEmailAddress = (string) sqlEmailAddress;
                sEmailAddress = sEmailAddress.Trim();
            }

            AppendHtmlHeading("Your E-mail Address", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "600", 15, userHash, 
		responseBodyArrayList);
            // A space goes between the preface and the address but none before the postscript.
            // With the preface "Your address is", an address A and the postscript ".", the text
            // reads "Your address is A.". With no preface, the text starts with a space.
            string sText = sEmailAddressPreface + " " + sEmailAddress
		+ sEmailAddressPostscript;
	    // An empty stored address replaces the whole sentence, preface and postscript included.
	    if ( sEmailAddress.Length == 0 ) {
		sText = "Your e-mail address has not yet been assigned.";
	    }
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sText, 
                false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);

        }

	/* ======================================================= */

        public void displayAssignEmailForm(Hashtable userHash, ArrayList responseBodyArrayList) {

            // Renders a table of roster members with one address field each. A roster ID of 0 from
            // getRosterIDforCourse means no roster, and the method ends with a feedback page.
            int intCourse = (int) userHash["Course"];
            Roster roster = new Roster();
            int intRosterID = roster.getRosterIDforCourse(intCourse, userHash, 
                responseBodyArrayList);
            if ( intRosterID == 0 ) {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned",
                    "There is no roster assigned to this course.",
                    "Therefore, you cannot view the course roster.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            ArrayList lastNameArrayList = new ArrayList();
            ArrayList firstNameArrayList = new ArrayList();
            ArrayList userIDArrayList = new ArrayList();
            ArrayList bShow2ndGenerationsArrayList = new ArrayList();
            ArrayList beginningIndentArrayList = new ArrayList();
            ArrayList userTypeArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            // fillUserInfoArrayListsForRoster fills seven parallel lists. This method uses the
            // last name, first name, ID, user type and address at a shared index, and clears all
            // seven at the end.
            roster.fillUserInfoArrayListsForRoster(intRosterID, 
                    lastNameArrayList, firstNameArrayList, 
                    userIDArrayList, bShow2ndGenerationsArrayList, 
                    userTypeArrayList, emailArrayList,
                    beginningIndentArrayList,
                    responseBodyArrayList, userHash);

            string sColCellColor = (string) userHash["FillColor2"];
            string sTitle = "";
            // The roster title becomes a sub-heading after ConvertHtmlHexCodesToChars; it stays
            // empty when none is found.
            string sqlQuery 
                = "Select Title from RosterIndex where RosterID = "
                + intRosterID;
            Object sqlTitle = SubmitSqlExecuteScalar(sqlQuery, userHash);
            if (sqlTitle != null) {
                sTitle = (string) sqlTitle;
                sTitle = sTitle.Trim();
            }

            BeginHtmlForm("post", true, 
                Config.sMyIPAddress + "/Default.aspx?assignEmail",
                responseBodyArrayList);
            AppendHtmlHeading("Assign E-mail Addresses", true, false, 2,
                userHash, responseBodyArrayList);
            AppendHtmlHeading(
                ConvertHtmlHexCodesToChars(sTitle,false), 
                true, true, 0,
                userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, 
                responseBodyArrayList);
	    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Printed below are the names of the students enrolled in this course.",
                true, responseBodyArrayList);
	    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Enter your students' e-mail addresses in the blanks provided.",
                true, responseBodyArrayList);
	    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "Then click the Register button to record these e-mail addresses.",
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // Table cells use the FillColor2 value from userHash as their colour.
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sColCellColor, 
                "", responseBodyArrayList);
            appendAssignEmailTableHeadings(userHash, responseBodyArrayList);

            int iCount = 0;
            int intUserID = -1;
            string sText = "";

            // Only entries with a user type above 4 get a row. Others are skipped without output
            // and without a field, which is why assignEmail finds no value for them.
            for (int i = 0; i < lastNameArrayList.Count; i++) {

                // iCount counts rendered rows, and once it passes 10 the heading row is repeated,
                // but only when more than 3 entries remain (counted over all entries, rendered or
                // not). With 30 type-5 entries the headings repeat at i = 11 and i = 22, with 19
                // and 8 entries left. With 24 entries, the second reset comes at i = 22 with only
                // 2 left, so no extra headings are added.
                if ( iCount > 10 ) { 
                    iCount = 0; 
                    if ( lastNameArrayList.Count - i > 3 ) {
                        appendAssignEmailTableHeadings(userHash, responseBodyArrayList);
                    }
                }
                int iUserType = (int) userTypeArrayList[i];
                if ( iUserType > 4 ) {
                    iCount++;
                    BeginHtmlTableRow(responseBodyArrayList);
                    intUserID = (int) userIDArrayList[i];
                    // The first cell shows the numeric user ID, matching the User ID heading.
                    CreateHtmlTableCell(intUserID.ToString(), false,
                        responseBodyArrayList);
                    sText = (string) lastNameArrayList[i];
                    if ( sText == null ) { sText = ""; }
                    sText = ConvertHtmlHexCodesToChars(sText, false);
                    CreateHtmlTableCell(sText, false,
                        responseBodyArrayList);
                    sText = (string) firstNameArrayList[i];
                    if ( sText == null ) { sText = ""; }
                    sText = ConvertHtmlHexCodesToChars(sText, false);
                    CreateHtmlTableCell(sText, false,
                        responseBodyArrayList);
                    // The address field is named Email plus the user ID, for example Email42,
                    // which is how assignEmail matches each posted value to its user. The stored
                    // value is decoded with ConvertHtmlHexCodesToChars for display, and null
                    // becomes empty.
                    sText = (string) emailArrayList[i];
                    if ( sText == null ) { sText = ""; }
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", "");
                    AppendHtmlField("", 1, "Email" + intUserID, 
                        ConvertHtmlHexCodesToChars(sText,false), 40, 80, 
                        true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                }

            }

            ConcludeHtmlTable(responseBodyArrayList,true);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Register", false, responseBodyArrayList);
            // All seven lists are cleared after the table is written.
            lastNameArrayList.Clear();
            firstNameArrayList.Clear();
            userIDArrayList.Clear();
            bShow2ndGenerationsArrayList.Clear();
            beginningIndentArrayList.Clear();
            userTypeArrayList.Clear();
            emailArrayList.Clear();
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true,
                userHash, Config.bCenteringDueToSidebar, responseBodyArrayList);
        }

	/* ======================================================= */

        public void appendAssignEmailTableHeadings(Hashtable userHash, 
                ArrayList responseBodyArrayList) {
            // Writes one heading row of four reversed labels, matching the four cells each data
            // row writes: ID, last name, first name and the address field.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("User ID", true, -1,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Last Name", true, -1,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("First Name", true, -1,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Email", true, -1,
                userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
        }

	/* ======================================================= */

        public void assignEmail(Hashtable userHash, ArrayList responseBodyArrayList) {

            // Stores the addresses posted by displayAssignEmailForm. It reloads the roster instead
            // of relying on posted IDs, then looks for an Email<ID> field for each member.
            int intCourse = (int) userHash["Course"];
            Roster roster = new Roster();
            int intRosterID = roster.getRosterIDforCourse(intCourse, userHash, 
                responseBodyArrayList);
            if ( intRosterID == 0 ) {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned",
                    "There is no roster assigned to this course.",
                    "Therefore, you cannot view the course roster.",
                    "", "", userHash, responseBodyArrayList);
                return;
            }

            ArrayList lastNameArrayList = new ArrayList();
            ArrayList firstNameArrayList = new ArrayList();
            ArrayList userIDArrayList = new ArrayList();
            ArrayList bShow2ndGenerationsArrayList = new ArrayList();
            ArrayList beginningIndentArrayList = new ArrayList();
            ArrayList userTypeArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();

            roster.fillUserInfoArrayListsForRoster(intRosterID, 
                    lastNameArrayList, firstNameArrayList, 
                    userIDArrayList, bShow2ndGenerationsArrayList, 
                    userTypeArrayList, emailArrayList,
                    beginningIndentArrayList, responseBodyArrayList, userHash);

            for (int i = 0; i < userIDArrayList.Count; i++) {

                // The field name is rebuilt exactly as the form built it, so Email42 is read for
                // user 42.
                int intUserID = (int) userIDArrayList[i];
                string sEmailField = "Email" + intUserID;

                HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
                string sEmailAddress = httpRequest[sEmailField];
                if ( sEmailAddress == null ) { continue; } // the form shows no field for this user

                string sqlQuery;
                int iRowsAffected;
                // Every posted value, including an empty one, overwrites the stored address after
                // ConvertCriticalCharsToHtmlHexCodes, so clearing a field clears that user's
                // address. The display form decodes the value with ConvertHtmlHexCodesToChars.
                sqlQuery = "update users set Email = '" + 
                    ConvertCriticalCharsToHtmlHexCodes(sEmailAddress) + 
                    "' where UserID = " + intUserID;
                iRowsAffected = SubmitSQLExecuteNonQuery(sqlQuery, userHash);
                // A row count of zero reports a problem for that user, but the loop continues, so
                // one failed row does not stop the rest; the success heading below still appears
                // afterwards.
                if ( (int) iRowsAffected == 0 ) {
                    AppendHtmlHeading("E-mail Address Not Registered", 
                        true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 15, userHash,
                        responseBodyArrayList);
                    string sMessage = "A problem occurred making room for the e-mail"
                        + " address for user " + intUserID + ".";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                        sMessage, true, responseBodyArrayList);
                    sMessage = "Please report this problem to your sysadmin.";
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                        sMessage, true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }

            }

            lastNameArrayList.Clear();
            firstNameArrayList.Clear();
            userIDArrayList.Clear();
            bShow2ndGenerationsArrayList.Clear();
            beginningIndentArrayList.Clear();
            userTypeArrayList.Clear();
            emailArrayList.Clear();

            // The confirmation is shown after all updates, whatever their individual outcomes.
            AppendHtmlHeading("E-mail Addresses Assigned", true, false, 2,
                userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 15, userHash, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "The e-mail addresses were assigned as you requested.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "You may further edit the e-mail addresses on the form below.",
                true, responseBodyArrayList);
            AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                "When you are done, scroll down for other options.",
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // The form is rendered again below the confirmation. It reads the roster afresh, so it
            // shows the stored values.
            displayAssignEmailForm(userHash, responseBodyArrayList);

        }

	/* ======================================================= */

	public void SendMessageToUser (string sSubject, string sBody,
		int intReceiverID, int intSenderID,
                Hashtable userHash, ArrayList responseBodyArrayList) {

	    // Sends one message from one user to another, looking up both addresses by ID. Unlike
	    // emailGroup, it does not check the SMTP setting and does not catch exceptions, so an
	    // empty address rejected by the MailAddress constructor or a failed Send reaches the
	    // caller.
	    string sMyEmailAddress = 
	       GetEmailFromUserID(intSenderID,userHash,responseBodyArrayList);
	    string sUserEmailAddress = 
	       GetEmailFromUserID(intReceiverID,userHash,responseBodyArrayList);
        System.Net.Mail.SmtpClient client = 
            new System.Net.Mail.SmtpClient(Config.sSmtpServer);
        // Same credential rule as emailGroup: credentials are set only when both the user name and
        // the password are non-empty.
        if ( Config.sSmtpUserName.Length > 0 && Config.sSmtpPassword.Length > 0 ) {
            System.Net.NetworkCredential cred = 
                new System.Net.NetworkCredential(
                    Config.sSmtpUserName, 
                    Config.sSmtpPassword);
            client.UseDefaultCredentials = false;
            client.Credentials = cred;
        }
        System.Net.Mail.MailAddress fromAddress = null;
        // Same From and Reply-To rule as emailGroup: a configured server address sends the mail,
        // and the sender's address becomes the Reply-To.
        if ( Config.sServerEmailFromAddress.Length > 0 ) {
            fromAddress = new System.Net.Mail.MailAddress(Config.sServerEmailFromAddress);
        } else {
            fromAddress = new System.Net.Mail.MailAddress(sMyEmailAddress);
        }
        System.Net.Mail.MailAddress toAddress = new System.Net.Mail.MailAddress(sUserEmailAddress);
        System.Net.Mail.MailMessage message = 
            new System.Net.Mail.MailMessage(fromAddress, toAddress);
        if ( Config.sServerEmailFromAddress.Length > 0 ) {
            message.Headers["Reply-To"] = sMyEmailAddress;
            System.Net.Mail.MailAddress replyToAddress = 
                new System.Net.Mail.MailAddress(sMyEmailAddress);
            message.ReplyTo = replyToAddress;
        }
        message.Subject = sSubject;
        message.Body = sBody;
        // The body is marked as HTML, as in group mail.
        message.IsBodyHtml = true;
        // SmtpClient.Send is synchronous, so the method returns only after the SMTP exchange
        // completes or throws.
        client.Send(message);

	}

	/* ======================================================= */

    }

}
