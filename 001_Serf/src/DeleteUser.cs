/*
 * Deletes one user row, chosen by the UserID request field, and writes the result as HTML
 * fragments into the response list. Each of the five public wrappers passes a fixed type code,
 * from 1 for system staff to 5 for students, to deleteUserFromTable. That method validates the ID,
 * looks the row up, deletes it, reports the outcome, and then appends the delete-user form for the
 * same type code.
 */
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Collections;
using System.Net.Mail;
using System.Web;


namespace Serf
{
    public class DeleteUser : Utility
    {
        public DeleteUser()
        {

        }

        //
        // Delete a user of the given type
        // from the database
        //

        public void deleteSystemStaff(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The type code only picks which delete form is redrawn afterwards; the SQL below
            // never filters on it.
            deleteUserFromTable(1, userHash, responseBodyArrayList);
        }


        public void deleteAdministrator(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            deleteUserFromTable(2, userHash, responseBodyArrayList);
        }


        public void deleteInstructor(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            deleteUserFromTable(3, userHash, responseBodyArrayList);
        }


        public void deleteAssistant(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            deleteUserFromTable(4, userHash, responseBodyArrayList); 
        }

        public void deleteStudent(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            deleteUserFromTable(5, userHash, responseBodyArrayList);

        }

        /// <summary>
        /// Validates, then selects, then deletes: the select gives the names for the success
        /// message and separates an unknown ID from a failed delete.
        /// </summary>
        public void deleteUserFromTable(int iUserType, Hashtable userHash, ArrayList responseBodyArrayList)
        {

            bool bGotUser = false;

            string cmd = "";
            string userName = "";
            string firstName = "";
            string lastName = "";


            // The caller must store the current HttpRequest under the "HttpRequest" key, or the
            // indexer call below fails.
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];


            string sUserID = Request["UserID"];
            bool bNoFieldsMissing = true;
            int iRequestedUserID = 0;

            // A null, empty or non-numeric value such as "abc" is treated as a blank field, so the
            // SQL is only built from a parsed int.
            if (sUserID == null
                || sUserID.Length == 0
                || !int.TryParse(sUserID, out iRequestedUserID))
            {
                bNoFieldsMissing = false;
            }


            if (!bNoFieldsMissing)
            {

                AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You left a field blank on the delete a user page.", true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                // The early return skips both the database work and the follow-up delete form.
                return;

            }


            // The ID is concatenated as an int, so the text is digits with an optional minus sign.
            cmd = "select * from Users where UserID = " + iRequestedUserID;

            System.Data.SqlClient.SqlDataReader Reader = SubmitSqlExecuteReader(cmd, true, userHash);

            if (Reader == null)
            {
                // A null reader ends the method with nothing more appended here, and no delete
                // form is shown.
                return;
            }

            // Only the first row is read; with no row, bGotUser stays false and the "does not
            // exist" branch runs.
            if (Reader.Read())
            {


                int iUServID = (int)Reader["UserID"];



                userName = (string)Reader["SerfName"];


                firstName = (string)Reader["FirstName"];


                lastName = (string)Reader["LastName"];


                short sUserTypeRetrieved = (short)Reader["UserType"];


                bGotUser = true;


            }

            // The reader is closed before the delete runs on the same helper layer.
            Reader.Close();

            int iRowsAffected;
            string notice;
            string notice1;
            SystemRequest sysRequest;

            if (bGotUser) 
            {

                cmd = "delete from Users where UserID = " + iRequestedUserID;

                iRowsAffected = SubmitSQLExecuteNonQuery(cmd, userHash);

                // Zero affected rows means the row vanished or the delete failed between the
                // select and the delete.
                if (iRowsAffected != 0)
                {
                    AppendHtmlHeading("User Deleted", true, false, 2, userHash, responseBodyArrayList);

                    notice = "";

                    // The names are passed through ConvertHtmlHexCodesToChars, because they are
                    // stored in an encoded form.
                    notice = "The user named "
                        + ConvertHtmlHexCodesToChars(firstName, false)
                        + " "
                        + ConvertHtmlHexCodesToChars(lastName, false)
                        + " has been deleted.";

                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, notice, true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                }
                else
                {
                    AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);

                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "An error has occured; the user has not been deleted.", true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);


                }
            }
            else
            {
                AppendHtmlHeading("User Not Deleted", true, false, 2, userHash, responseBodyArrayList);


                notice1 = "";


                // Echoes the raw request text, which TryParse accepted as an integer, for example
                // "42" gives: The user ID "42" does not exist.
                notice1 = "The user ID \""
                    + sUserID
                    + "\" does not exist.";
                

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, notice1, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);


            }


            AppendHtmlBreak(responseBodyArrayList);


            // Runs on every path that reaches the database, so the user can delete another user of
            // the same type.
            sysRequest = new SystemRequest();

            sysRequest.displayDeleteUserForm(iUserType, userHash, responseBodyArrayList);


        }
    }
}
