/*
 * Builds the HTML for the email and socialization pages and keeps each user's per-course profile
 * and notification settings. The name grid lays its entries out three to a row in one table, and
 * the socialization grid reuses it by passing ready-made profile links with an empty address list.
 * Both setters keep one row per user, course and setting by deleting the old rows before inserting
 * the new one. The flush method writes whatever the page has collected so far to the HttpResponse
 * kept in userHash, then empties the list so that later output starts after it.
 */
using Config = Serf.c;
using System.Collections;
using System;
using System.Web;

namespace Serf {
    public partial class Email : Utility {

	/* ======================================================= */

        //<summary>A grid of names: iMode 0 links each name to mail (a name without an address is not underlined); 1 and 2 put a check box named by the address before it, unchecked or checked, for emailGroup.
        public void DisplayHtmlNameLinkGrid(int iMode, ArrayList userArrayList,
            ArrayList emailArrayList, Hashtable userHash, ArrayList responseBodyArrayList) {

            // Each row holds three cells: a row opens when i is a multiple of 3 and closes after
            // the third name or after the last name, so 7 names give rows of 3, 3 and 1.
            int iColumns = 3;
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
            // A missing or empty ColCellPadding setting leaves the padding at 0.
            if ( sColCellPadding != null && sColCellPadding.CompareTo("") != 0 ) {
                intColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }
            string sFillColor1 = (string) userHash["FillColor1"];

            BeginHtmlSizedTable(true, 1, 0, intColCellPadding, 0, "", sFillColor1,
                "", responseBodyArrayList);
            for (int i = 0; i < userArrayList.Count; i++) {
                if ( i % iColumns == 0 ) {
                    BeginHtmlTableRow(responseBodyArrayList);
                }
                string sUserName = (string) userArrayList[i];
                string sEmailAddress = "";
                // The address list may be shorter than the name list or hold nulls; such names get
                // an empty address and fall into the plain-text branch below.
                if ( i < emailArrayList.Count && emailArrayList[i] != null ) {
                    sEmailAddress = ((string) emailArrayList[i]).Trim();
                }
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                // A name with no address is written as plain text in every mode, so modes 1 and 2
                // give it no check box.
                if ( sEmailAddress.Length == 0 ) {
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sUserName,
                        false, responseBodyArrayList);
                } else if ( iMode == 0 ) {
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                        "<a href=\"mailto:" + sEmailAddress + "\">" + sUserName + "</a>",
                        false, responseBodyArrayList);
                } else {
                    // The check box is named by the address itself with the value "1", and it
                    // starts checked only in mode 2.
                    AppendHtmlCheckbox(sEmailAddress, "1", iMode == 2,
                        "<u>" + sUserName + "</u>", false, responseBodyArrayList);
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                // The row also closes on the last name, so a short final row is still ended. With
                // 4 names, i = 2 closes the first row and i = 3 both opens and closes the second.
                if ( i % iColumns == iColumns - 1 || i == userArrayList.Count - 1 ) {
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }
            ConcludeHtmlTable(responseBodyArrayList, true);

        }

	/* ======================================================= */

        //<summary>A grid of classmates' names, each linked to that classmate's socialization profile (ViewProfile<UserID>): the names grid of mode 0 with no addresses.
        public void DisplayHtmlSocializationNameLinkGrid(int iMode, ArrayList indexArrayList,
            ArrayList userArrayList, ArrayList emailArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList) {

            ArrayList linkArrayList = new ArrayList();
            // indexArrayList and userArrayList run in parallel, so the UserID at position i is put
            // after ViewProfile in the link for the name at position i.
            for (int i = 0; i < userArrayList.Count; i++) {
                linkArrayList.Add("<a href=\"" + Config.sMyIPAddress + "/Default.aspx?ViewProfile"
                    + (int) indexArrayList[i] + "\">" + (string) userArrayList[i] + "</a>");
            }
            // With an empty address list every entry takes the plain-text branch of the grid, so
            // each prebuilt anchor is written as it stands; the caller's iMode is not passed on.
            DisplayHtmlNameLinkGrid(0, linkArrayList, new ArrayList(), userHash, responseBodyArrayList);

        }

	/* ======================================================= */

        //<summary>A user's socialization profile setting (Profiles) in a course; "" if it was never set.
        public string getSocializationValueForProfileSetting(int iSettingCode, int intUserID,
            int intCourse, Hashtable userHash, ArrayList responseBodyArrayList) {

            // The descending order puts the row with the highest ProfileSettingID first, in case
            // more than one row exists for the same user, course and setting.
            return GetItemsSqlString("select SettingValue from Profiles"
                + " where UserID = @p0 and CourseID = @p1 and SettingCode = @p2"
                + " order by ProfileSettingID desc", intUserID, intCourse, iSettingCode);

        }

	/* ======================================================= */

        //<summary>Records a user's socialization profile setting in a course, replacing the one before it.
        public void SetSocializationValueForProfileSetting(int iSettingCode, int intUserID,
            int intCourse, string sValue, Hashtable userHash, ArrayList responseBodyArrayList) {

            // A null value is stored as an empty string.
            if ( sValue == null ) { sValue = ""; }
            // The new row's ID is taken before the old rows are removed.
            int iProfileSettingID = GetIdentityForColumnInTable("Profiles", "ProfileSettingID",
                userHash, responseBodyArrayList);
            // Removing every earlier row for this user, course and setting keeps a single row per
            // triple, which is the row the getter above then reads.
            SubmitSQLExecuteNonQuery("delete from Profiles"
                + " where UserID = @p0 and CourseID = @p1 and SettingCode = @p2", userHash, intUserID, intCourse, iSettingCode);
            // CreatedDate is stored as the text of GetCurrentJavaTime().
            SubmitSQLExecuteNonQuery("insert into Profiles (ProfileSettingID, UserID, CourseID, CreatedDate, SettingCode, SettingValue)"
                + " values (@p0, @p1, @p2, @p3, @p4, @p5)", userHash, iProfileSettingID, intUserID, intCourse,
                GetCurrentJavaTime().ToString(), iSettingCode, sValue);

        }

	/* ======================================================= */

        //<summary>Records one automatic notification setting of a user in a course: 1 when its check box came back checked ("1"), else 0.
        public void UpdateAutomaticNotificationsTable(int iSettingID, string sSettingValue,
            int intUserID, int intCourse, Hashtable userHash) {

            // Only the exact string "1" records 1. Null, which is what an unchecked box that was
            // never posted gives, and any other text record 0.
            int iSettingValue = 0;
            if ( sSettingValue != null && sSettingValue.CompareTo("1") == 0 ) {
                iSettingValue = 1;
            }
            // As with the profile setter, the delete followed by the insert leaves one row per
            // user, course and setting.
            SubmitSQLExecuteNonQuery("delete from AutomaticNotifications"
                + " where UserID = @p0 and CourseID = @p1 and SettingID = @p2", userHash, intUserID, intCourse, iSettingID);
            SubmitSQLExecuteNonQuery("insert into AutomaticNotifications (UserID, CourseID, SettingID, SettingValue)"
                + " values (@p0, @p1, @p2, @p3)", userHash, intUserID, intCourse, iSettingID, iSettingValue);

        }

	/* ======================================================= */

        //<summary>Sends the page built so far to the browser at once (emailGroup then writes its progress straight to the response) and empties the list.
        public void FlushAndClearResponseBodyArrayList(Hashtable userHash,
            ArrayList responseBodyArrayList) {

            HttpResponse httpResponse = (HttpResponse) userHash["HttpResponse"];
            // PutSessionIDintoSerfDefaultURL is applied to the collected page only under URL
            // session authentication, and before anything is written.
            if ( Config.iAuthentication == Config.AUTHENTICATEbySESSIONIDinURL ) {
                PutSessionIDintoSerfDefaultURL(userHash, responseBodyArrayList);
            }
            // Each element is written in order as it was collected; the list is assumed to hold
            // only strings.
            for (int i = 0; i < responseBodyArrayList.Count; i++) {
                httpResponse.Write((string) responseBodyArrayList[i]);
            }
            // Flush sends the written lines to the browser now, rather than when the response
            // ends.
            httpResponse.Flush();
            // Clearing the list lets the caller keep appending to it. Without this, the lines
            // already sent would be written a second time if the list were written out later.
            responseBodyArrayList.Clear();

        }

	/* ======================================================= */

    }

}
