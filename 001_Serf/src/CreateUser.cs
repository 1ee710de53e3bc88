/*
 * Creates a user record from posted form fields and writes an HTML result page into the response
 * list. Five public wrappers differ only in the user type code, 1 through 5, that they pass to
 * addUserToTable. addUserToTable validates the request, checks the user name and token for
 * uniqueness, reserves the next UserID, hashes any password with a new salt, inserts the row and
 * reports the outcome. Validation and uniqueness failures return early after appending a feedback
 * message. The insert path ends by redisplaying the create-user form for the same type.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Web;


namespace Serf
{
    public partial class CreateUser : Utility
    {
        public CreateUser()
        {

        }

        /// <summary>
        /// Each wrapper forwards to addUserToTable with a fixed type code. That code is stored in
        /// the new row and also selects which create-user form is shown again afterwards.
        /// </summary>
        public void createSystemStaff(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            addUserToTable(1, userHash, responseBodyArrayList);
        }
        public void createAdministrator(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            addUserToTable(2, userHash, responseBodyArrayList);
        }
        public void createInstructor(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            addUserToTable(3, userHash, responseBodyArrayList);
        }
        public void createAssistant(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            addUserToTable(4, userHash, responseBodyArrayList);
        }
        public void createStudent(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            addUserToTable(5, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Reads its fields from the HttpRequest stored under the "HttpRequest" key of userHash.
        /// The request must supply a first and last name, plus either a token or both a user name
        /// and a password. Checks run in a fixed order and the first failure ends the method, so a
        /// blank last name, for example, is reported before any database lookup is made.
        /// </summary>
        public void addUserToTable(
            int iUserType,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            bool bResult;
            string sCommand = "";
            HttpRequest httpPost = (HttpRequest)userHash["HttpRequest"];
            string sFirstName = httpPost["FirstName"];
            string sLastName = httpPost["LastName"];
            string sSerfName = httpPost["SerfName"];
            string sPassword = httpPost["Password"];
            string sTokenValue = httpPost["Token"];

            // verify date integrity:
            if (sFirstName == null || sFirstName.CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "User Not Created",                     // sTitle
                    "The user was not created because the First Name field was blank.",  // line1
                    "",  //line2
                    "Click your browser's Back button to try again.",  //line3
                    "",       //line4
                    userHash,
                    responseBodyArrayList);

                return;
            }
            if (sLastName == null || sLastName.CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage(
                    "User Not Created",                     // sTitle
                    "The user was not created because the Last Name field was blank.",  // line1
                    "",  //line2
                    "Click your browser's Back button to try again.",  //line3
                    "",       //line4
                    userHash,
                    responseBodyArrayList);

                return;
            }
            // A blank token is allowed only when both a user name and a password are present. When
            // a token is given, a missing user name or password passes this check.
            if (sTokenValue == null || sTokenValue.CompareTo("") == 0)
            {
                if (sSerfName == null
                    || sSerfName.CompareTo("") == 0
                    || sPassword == null
                    || sPassword.CompareTo("") == 0)
                {
                    AppendHtmlTotalFeedbackMessage(
                        "User Not Created",                     // sTitle
                        "The user was not created because the Token field was blank,",  // line1
                        "and you did not supply a user name and password.", //line2
                        "<br>If you leave the Token field blank,",  //line3
                        "you must supply both a user name and a password.<br><br>Click your browser's Back button to try again.",       //line4
                        userHash,
                        responseBodyArrayList);

                    return;
                }
            }
            // check to see if user already exists:
            if (sSerfName != null && sSerfName.CompareTo("") != 0)
            {
                bResult = doesUserAlreadyExist(
                    sSerfName,
                    userHash,
                    responseBodyArrayList);
            }
            else
            {
                bResult = false;
            }
            if (bResult == true)
            {
                AppendHtmlTotalFeedbackMessage(
                    "User Not Created",                     // sTitle
                    "The user was not created because the user name",  // line1
                    sSerfName,  //line2
                    "has already been taken by another user.", //line3
                    "Every Serf user name must be unique.<br><br>Click your browser's Back button to try again.",       //line4
                    userHash,
                    responseBodyArrayList);

                return;
            }
            //   then check if ticket already exists:
            if (sTokenValue != null && sTokenValue.CompareTo("") != 0)
            {
                bResult = doesTicketAlreadyExist(
                    sTokenValue,
                    userHash,
                    responseBodyArrayList);
            }
            else
            {
                bResult = false;
            }
            if (bResult == true)
            {
                AppendHtmlTotalFeedbackMessage(
                    "User Not Created",                     // sTitle
                    "The user was not created because the token",  // line1
                    ConvertHtmlHexCodesToChars(
                        sTokenValue,
                        false),  //line2
                    "has already been assigned to another user.", //line3
                    "Every Serf token must be unique.<br><br>Click your browser's Back button to try again.",       //line4
                    userHash,
                    responseBodyArrayList);

                return;
            }

            //    good to go. Get Identity for column in table:
            int iNextID = GetIdentityForColumnInTable(
                "Users",
                "UserID",
                userHash,
                responseBodyArrayList);

            // GetIdentityForColumnInTable returning 0 is treated as failure. The method stops here
            // without inserting anything and without adding a message of its own.
            if (iNextID == 0)
            {
                return;
            }

            string sSalt = "";
            string sHash = "";
            // Without a password, the salt and hash both stay empty strings and are written as
            // empty columns. With one, a salt from CreateSalt(10) is combined with the password by
            // CreatePasswordHash, and both values are stored.
            if (sPassword != null && sPassword != "")
            {
                sSalt = Utility.CreateSalt(10);

                sHash = Utility.CreatePasswordHash(
                    sPassword,
                    sSalt);
            }

            // The insert lists values by position, so their order must match the Users table
            // column order. That order is: ID, user name, salt, first name, last name, type, two
            // empty strings, token, LogInCount 0, LogInMax 0, and the hash. Text fields pass
            // through ConvertCriticalCharsToHtmlHexCodes before being quoted.
            sCommand = "insert into Users values ("
                + iNextID
                + ", '"
                + ConvertCriticalCharsToHtmlHexCodes(sSerfName)
                + "', '"
                + sSalt
                + "', '"
                + ConvertCriticalCharsToHtmlHexCodes(((string)sFirstName).ToString())
                + "', '"
                + ConvertCriticalCharsToHtmlHexCodes(((string)sLastName).ToString())
                + "', "
                + iUserType
                + ", '"
                + "', '"
                + "', '"
                + ConvertCriticalCharsToHtmlHexCodes(((string)sTokenValue).ToString())
                + "', "
                + "0" //  LogInCount
                + ", "
                + "0" //  LogInMax
                + ", '"
                + sHash
                + "'"
                + ")";

            int iRows = SubmitSQLExecuteNonQuery(
                sCommand,
                userHash);



            // A row count of zero counts as a failed insert and produces the error frame instead
            // of the confirmation.
            if (iRows != 0)
            {
                AppendHtmlHeading("New User Created", true, false, 2, userHash, responseBodyArrayList);

                // The confirmation has up to three lines: a user-name line if a name was given,
                // then a token line, then the person's name. When both name and token exist the
                // token line begins "and the"; when only a token exists it begins "The".
                string sMessage = "";
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                if (sSerfName != null
                    && sSerfName.CompareTo("") != 0)
                {
                    sMessage = "The user name \""
                        + HttpUtility.HtmlEncode(sSerfName)
                        + "\" has been created";
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        true,
                        responseBodyArrayList);

                    if (sTokenValue != null
                        && sTokenValue.CompareTo("") != 0)
                    {
                        sMessage = "and the";
                    }
                }
                if (sMessage.CompareTo("") == 0)
                {
                    sMessage = "The";
                }
                if (sTokenValue != null
                    && sTokenValue.CompareTo("") != 0)
                {
                    sMessage = sMessage
                        + " ticket \"" + ConvertHtmlHexCodesToChars(sTokenValue, false) + "\""
                        + " has been created";
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        true,
                        responseBodyArrayList);
                }
                sMessage = "for the person named "
                    + HttpUtility.HtmlEncode(sFirstName)
                    + " "
                    + HttpUtility.HtmlEncode(sLastName)
                    + ".";
                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    sMessage,
                    true,
                    responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlHeading("User Not Created", true, false, 2, userHash, responseBodyArrayList);

                AppendHtmlText(
                    "",
                    c.SCREENTEXTCOLOR,
                    userHash,
                    "An error has occured; the new user has not been created.",
                    true,
                    responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);


            }
            AppendHtmlBreak(responseBodyArrayList);

            // return user to create new user form:
            SystemRequest sysReqCat = new SystemRequest();
            // Both success and insert failure fall through to here, so the creation form for the
            // same user type is shown again below the result.
            sysReqCat.displayCreateNewUserForm(iUserType, userHash, responseBodyArrayList);

        }



    }
}
