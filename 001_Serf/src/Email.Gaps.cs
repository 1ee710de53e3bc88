using Config = Serf.c;
using System.Collections;
using System;
using System.Data.SqlClient;
using System.Web;

namespace Serf {
    public partial class Email : Utility {

	/* ======================================================= */

        //<summary>A grid of names: iMode 0 links each name to mail (a name without an address is not underlined); 1 and 2 put a check box named by the address before it, unchecked or checked, for emailGroup.
        public void DisplayHtmlNameLinkGrid(int iMode, ArrayList userArrayList,
            ArrayList emailArrayList, Hashtable userHash, ArrayList responseBodyArrayList) {

            int iColumns = 3;
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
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
                if ( i < emailArrayList.Count && emailArrayList[i] != null ) {
                    sEmailAddress = ((string) emailArrayList[i]).Trim();
                }
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                if ( sEmailAddress.Length == 0 ) {
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash, sUserName,
                        false, responseBodyArrayList);
                } else if ( iMode == 0 ) {
                    AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                        "<a href=\"mailto:" + sEmailAddress + "\">" + sUserName + "</a>",
                        false, responseBodyArrayList);
                } else {
                    AppendHtmlCheckbox(sEmailAddress, "1", iMode == 2,
                        "<u>" + sUserName + "</u>", false, responseBodyArrayList);
                }
                ConcludeHtmlTableCell(responseBodyArrayList);
                if ( i % iColumns == iColumns - 1 || i == userArrayList.Count - 1 ) {
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }
            ConcludeHtmlTable(responseBodyArrayList, true);

        }

	/* ======================================================= */

        //<summary>A grid of classmates' names, each linked to that classmate's socialization profile (ViewProfile<UserID>).
        public void DisplayHtmlSocializationNameLinkGrid(int iMode, ArrayList indexArrayList,
            ArrayList userArrayList, ArrayList emailArrayList,
            Hashtable userHash, ArrayList responseBodyArrayList) {

            int iColumns = 3;
            string sColCellPadding = (string) userHash["ColCellPadding"];
            int intColCellPadding = 0;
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
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
                AppendHtmlText("", Config.SCREENTEXTCOLOR, userHash,
                    "<a href=\"" + Config.sMyIPAddress + "/Default.aspx?ViewProfile"
                    + (int) indexArrayList[i] + "\">" + (string) userArrayList[i] + "</a>",
                    false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                if ( i % iColumns == iColumns - 1 || i == userArrayList.Count - 1 ) {
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }
            ConcludeHtmlTable(responseBodyArrayList, true);

        }

	/* ======================================================= */

        //<summary>A user's socialization profile setting (Profiles) in a course; "" if it was never set.
        public string getSocializationValueForProfileSetting(int iSettingCode, int intUserID,
            int intCourse, Hashtable userHash, ArrayList responseBodyArrayList) {

            string sValue = "";
            using (SqlConnection connection = new SqlConnection(Config.sSqlConnectionString)) {
                try {
                    connection.Open();
                    SqlCommand command = new SqlCommand("select SettingValue from Profiles"
                        + " where UserID = @UserID and CourseID = @CourseID and SettingCode = @SettingCode"
                        + " order by ProfileSettingID desc", connection);
                    command.Parameters.AddWithValue("@UserID", intUserID);
                    command.Parameters.AddWithValue("@CourseID", intCourse);
                    command.Parameters.AddWithValue("@SettingCode", iSettingCode);
                    Object oValue = command.ExecuteScalar();
                    if ( oValue != null && oValue != DBNull.Value ) {
                        sValue = ((string) oValue).Trim();
                    }
                } catch (Exception e) {
                    AppendToSerfMonitorTable(e.Message + " (profile setting " + iSettingCode
                        + " of user " + intUserID + ")");
                }
            }
            return sValue;

        }

	/* ======================================================= */

        //<summary>Records a user's socialization profile setting in a course, replacing the one before it.
        public void SetSocializationValueForProfileSetting(int iSettingCode, int intUserID,
            int intCourse, string sValue, Hashtable userHash, ArrayList responseBodyArrayList) {

            if ( sValue == null ) { sValue = ""; }
            int iProfileSettingID = GetIdentityForColumnInTable("Profiles", "ProfileSettingID",
                userHash, responseBodyArrayList);
            using (SqlConnection connection = new SqlConnection(Config.sSqlConnectionString)) {
                try {
                    connection.Open();
                    SqlCommand command = new SqlCommand("delete from Profiles"
                        + " where UserID = @UserID and CourseID = @CourseID and SettingCode = @SettingCode", connection);
                    command.Parameters.AddWithValue("@UserID", intUserID);
                    command.Parameters.AddWithValue("@CourseID", intCourse);
                    command.Parameters.AddWithValue("@SettingCode", iSettingCode);
                    command.ExecuteNonQuery();
                    command.CommandText = "insert into Profiles (ProfileSettingID, UserID, CourseID, CreatedDate, SettingCode, SettingValue)"
                        + " values (@ProfileSettingID, @UserID, @CourseID, @CreatedDate, @SettingCode, @SettingValue)";
                    command.Parameters.AddWithValue("@ProfileSettingID", iProfileSettingID);
                    command.Parameters.AddWithValue("@CreatedDate", GetCurrentJavaTime().ToString());
                    command.Parameters.AddWithValue("@SettingValue", sValue);
                    command.ExecuteNonQuery();
                } catch (Exception e) {
                    AppendToSerfMonitorTable(e.Message + " (profile setting " + iSettingCode
                        + " of user " + intUserID + ")");
                }
            }

        }

	/* ======================================================= */

        //<summary>Records one automatic notification setting of a user in a course: 1 when its check box came back checked ("1"), else 0.
        public void UpdateAutomaticNotificationsTable(int iSettingID, string sSettingValue,
            int intUserID, int intCourse, Hashtable userHash) {

            int iSettingValue = 0;
            if ( sSettingValue != null && sSettingValue.CompareTo("1") == 0 ) {
                iSettingValue = 1;
            }
            using (SqlConnection connection = new SqlConnection(Config.sSqlConnectionString)) {
                try {
                    connection.Open();
                    SqlCommand command = new SqlCommand("delete from AutomaticNotifications"
                        + " where UserID = @UserID and CourseID = @CourseID and SettingID = @SettingID", connection);
                    command.Parameters.AddWithValue("@UserID", intUserID);
                    command.Parameters.AddWithValue("@CourseID", intCourse);
                    command.Parameters.AddWithValue("@SettingID", iSettingID);
                    command.ExecuteNonQuery();
                    command.CommandText = "insert into AutomaticNotifications (UserID, CourseID, SettingID, SettingValue)"
                        + " values (@UserID, @CourseID, @SettingID, @SettingValue)";
                    command.Parameters.AddWithValue("@SettingValue", iSettingValue);
                    command.ExecuteNonQuery();
                } catch (Exception e) {
                    AppendToSerfMonitorTable(e.Message + " (automatic notification " + iSettingID
                        + " of user " + intUserID + ")");
                }
            }

        }

	/* ======================================================= */

        //<summary>Sends the page built so far to the browser at once (emailGroup then writes its progress straight to the response) and empties the list.
        public void FlushAndClearResponseBodyArrayList(Hashtable userHash,
            ArrayList responseBodyArrayList) {

            HttpResponse httpResponse = (HttpResponse) userHash["HttpResponse"];
            if ( Config.iAuthentication == Config.AUTHENTICATEbySESSIONIDinURL ) {
                PutSessionIDintoSerfDefaultURL(userHash, responseBodyArrayList);
            }
            for (int i = 0; i < responseBodyArrayList.Count; i++) {
                httpResponse.Write((string) responseBodyArrayList[i]);
            }
            httpResponse.Flush();
            responseBodyArrayList.Clear();

        }

	/* ======================================================= */

    }

}
