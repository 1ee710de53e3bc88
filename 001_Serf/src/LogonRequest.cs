/*
 * Checks a logon and records session state, draws the post-logon home page, logs out or switches
 * course, turns a first-time ticket into a chosen user name and password, and resets a forgotten
 * password through an e-mailed key. All methods share userHash, a Hashtable of request and session
 * values that they read and rewrite, and responseBodyArrayList, which collects HTML fragments in
 * page order. Exec validates the caller, stores a state token, then calls LogonResponse. Logout
 * clears state and either redraws the logon form or re-enters LogonResponse. Ticket setup and
 * password reset each span several posts, linked by hidden fields or a stored key.
 */
using cs = Serf.c;
using System;
using System.Web;
using System.Globalization;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Net;
using System.Net.Mail;

namespace Serf
{
/// <summary>
/// Declares no fields of its own, and the page-building, SQL and style helpers it calls unqualified
/// come through Utility. Each method's behaviour therefore depends only on its arguments, the
/// shared userHash and the database. Callers create an instance and call one entry method per
/// request.
/// </summary>
public class LogonRequest : Utility
    {
public LogonRequest()
    {
    }

/// <summary>
/// Decides who the caller is from one of three sources and then records them: a user ID left in
/// userHash by registration, a posted Name and Password, or an anonymous visitor on a portal page
/// with nothing posted and no one logged in. bThisIsLogonControl skips page framing and answers
/// with a cookie and an optional redirect. bThisIsHeadWriter suppresses the home page so the caller
/// can write its own output. Every branch ends in a return; on failure the logon form is redrawn or
/// the user is sent to the Redirect value.
/// </summary>
public void Exec(Hashtable userHash,
  HttpRequest Request,
  HttpResponse Response,
  bool bDisplaySecurityCheckMessageForMisguidedPortalUser,
  bool bThisIsLogonControl,
  bool bThisIsHeadWriter,
  string sLogonControlSucceedRedirect,
  string sLogonControlFailRedirect,
  ArrayList responseBodyArrayList)
    {
    string sName = Request["Name"];
    string sPassword = Request["Password"];
    // The salted hash is computed up front from whatever was posted, even when Name or Password is
    // blank. Its result is used only by the Hash-matching query further down, which runs after the
    // blank cases have returned.
    string sHashOfSaltAndPasswordForUserLoggingOnUnderThisName = getHashOfSaltAndPasswordForUserLoggingOnUnderThisName(sName, sPassword, userHash, responseBodyArrayList);
    string sSwitch = Request["Switch"];
    // Switch and Redirect default to empty so that the Length tests made later never meet a null.
    if (sSwitch == null){ sSwitch = ""; }
    string sFromURL = Request["Redirect"];
    if (sFromURL == null){ sFromURL = ""; }

    string sTemporaryResponseBodyWriteThroughText = "";
    int iUserIDfromRegistering = -1;
    // -1 means no registration is pending. Any other value sends control down the registration
    // branch below, which skips both the blank-field check and any password comparison.
    if (userHash.ContainsKey("UserIDfromRegistering")){ iUserIDfromRegistering = (int)userHash["UserIDfromRegistering"]; }
    bool bSubmissionIsNull = false;
    int iUserIDfromCurrentLogonGestalt;
    // bSubmissionIsNull is set only when both portal keys exist, Name and Password are both blank,
    // and userHash holds no ID of zero or more. Example: a portal page with PortalID and
    // PortalCourseID, no posted fields and no ID key leaves the ID at -1, so the caller is treated
    // as a new anonymous visitor.
    if (userHash.ContainsKey("PortalID")
      && userHash.ContainsKey("PortalCourseID"))
        {
        if (sName == null
          || sName == "")
            {
            if (sPassword == null
              || sPassword == "")
                {

                //
                // In theory, no form should be posted and we display no options.
                //
                //   But, in the case where a gadgetometerIntroWrapper html file gets loaded and displayed as an actual
                //   SERF lesson, we don't want to accept parameters from the html file and then pretend there was an
                //   empty posted request.
                //
                iUserIDfromCurrentLogonGestalt = -1;
                // A missing ID key keeps the -1 default, which the next test treats the same as an
                // explicit negative ID.
                if (userHash.ContainsKey("ID")){ iUserIDfromCurrentLogonGestalt = (int)userHash["ID"]; }
                if (iUserIDfromCurrentLogonGestalt < 0)
                    {

                    //
                    // Therefore, no form is posted and a resulting blank form is submitted, and the user is not already
                    // logged in as a portal user.
                    //
                    bSubmissionIsNull = true;
                    }
                }
            }
        }

    // When neither the visitor case nor a pending registration applies, a blank Name or Password
    // cannot be checked. The logon form is then shown again and no state is recorded.
    if (!bSubmissionIsNull
      && iUserIDfromRegistering == -1)
        {
        if (sName == null
          || sName == ""
          || sPassword == null
          || sPassword == "")
            {

            //
            // Here, nothing usable was posted.
            //
            // Since the authentication paradigm is not ready to log the user on, display the entry form.
            //
            if (sFromURL.Length < 7)
                {
                // A Redirect value shorter than seven characters, including the empty default,
                // counts as having no destination, and the logon form is drawn here; a longer
                // value sends the user there instead. userHash is reset first, keeping its session
                // variables, and is then refilled with the critical style values that the page
                // helpers read.
                ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
                FillHashWithCriticalStyleValues(userHash);
                States sc = new States();

                //
                // Only build front matter for a full hand-written response; this LogonRequest might
                // also be a precursor to a LogonResponse or to an html file that will be read from
                // disk, in which case a false here for the following parameter will prevent us from
                // craping all over the output buffer before it even gets generated.
                //
                if (!bThisIsLogonControl)
                    {
                    InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
                    // Style 0 parameters are loaded before BeginHtmlFile so the page head is built
                    // with them. The three suppress calls follow, so the menu bar, banner and
                    // trailer honour the logon-suppress style settings before AppendHtmlMenuBar
                    // and AppendHtmlBanner run.
                    FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
                    BeginHtmlFile(responseBodyArrayList, true, userHash);
                    SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
                    SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
                    SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
                    // The form posts back to Default.aspx?HomePage, so the resubmitted Name and
                    // Password arrive at this method again.
                    BeginHtmlForm("post", true, cs.sMyIPAddress
                      + "/Default.aspx?HomePage",
                      responseBodyArrayList);

                    AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
                    AppendHtmlBanner(userHash, 0, responseBodyArrayList);
                    }
                // The message comes from the translation table, falling back to default text, and
                // is written ahead of the logon form in either mode.
                sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_LogonLeftFieldBlank, userHash, responseBodyArrayList);
                AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

                //
                // The logon field form is for a user who logs themselves out of the system after having logged in.
                //
                AppendHtmlLogonForm(true, false, userHash, responseBodyArrayList);

                if (!bThisIsLogonControl)
                    {
                    // The page is concluded only when this method also began it; as a logon
                    // control, the fragments go into a page owned by the caller.
                    ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
                    }
                }
            else
                {
                // Any stored state is left untouched on this path; only the browser is moved.
                RedirectUserToAnotherScreen(sFromURL, userHash, responseBodyArrayList);
                }
            return;
            }
        }

    SqlDataReader dataReader;
    string dbStatement;
    // These defaults stay in force when a lookup fails. bUserValidated false routes control to the
    // failure branch at the end, and an iUserID of 0 is never recorded as state.
    int iUserType = 0;
    int iUserID = 0;
    bool bUserValidated = false;
    string sFirstName;

    //
    // This next line is to cover a special case where a visiting user has registered for a course
    // and is therefore logged on already, but then returns here via the logout button of the resulting
    // lesson page.
    //
    //   To accomplish that and clear it from the user hash balance sheet, we need to first cut it out here.
    //
    //   But we don't need it after that, so get rid of it to keep from confusing the rest of this code...
    //
    if (iUserIDfromRegistering != -1)
        {
        // The registration path takes the ID already placed in userHash and compares no password.
        iUserID = iUserIDfromRegistering;
        // The key is removed at once, so a later request through this method, such as one from a
        // logout button, does not log the same user on again without credentials.
        userHash.Remove("UserIDfromRegistering");

        // For the rest of this branch, sName is filled from FirstName, not SerfName.
        dbStatement = "select SerfName, FirstName, UserType from Users where userID = "
          + iUserID;
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

        sName = "";
        if (dataReader.Read())
            {
            sName = (string)dataReader["FirstName"];
            if (sName != null){ sName = sName.Trim(); }
            else{ sName = ""; }
            sName = ConvertHtmlHexCodesToChars(sName, false);

            // UserType is read as a short and widened to int; it drives the many type comparisons
            // below.
            iUserType = (short)dataReader["UserType"];

            // On this path, validation depends only on the Users row existing. An ID with no row
            // leaves bUserValidated false, and the logon form is shown.
            bUserValidated = true;
            }
        dataReader.Close();
        }
    else if (!bSubmissionIsNull)
        {
        bool bValidRegistryFound = false;
        // The first query only asks whether an account with this SerfName still has no Hash, which
        // decides how the password is compared next. Names pass through
        // ConvertCriticalCharsToHtmlHexCodes because SerfName values are stored in that encoded
        // form.
        dbStatement = "select UserID, SerfName, FirstName, UserType from Users"
          + " where SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "'"
          + " and Hash is null"
          ;
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

        if (dataReader.Read())
            {
            bValidRegistryFound = true;
            }
        dataReader.Close();
        // Accounts with a null Hash are matched by comparing the Password column with the
        // submitted text. All others are matched on Hash against the value computed earlier.
        // Example: an account set up through UserSelectedNameAndPassword has a salt in Password
        // and a hash in Hash, so the second query is used.
        if (bValidRegistryFound)
            {
            dbStatement = "select UserID, SerfName, FirstName, UserType from Users"
              + " where SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "'"
              + " and Password = '" + ConvertCriticalCharsToHtmlHexCodes(sPassword.ToString()) + "'"
              ;
            }
        else
            {
            dbStatement = "select UserID, SerfName, FirstName, UserType from Users"
              + " where SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "'"
              + " and Hash = '" + sHashOfSaltAndPasswordForUserLoggingOnUnderThisName + "'"
              ;
            }
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

        sFirstName = "";
        // Only the first matching row is read; its UserID and UserType become the identity
        // recorded below.
        if (dataReader.Read())
            {
            sFirstName = (string)dataReader["FirstName"];
            if (sFirstName != null){ sFirstName = sFirstName.Trim(); }
            else{ sFirstName = ""; }
            sFirstName = ConvertHtmlHexCodesToChars(sFirstName, false);

            iUserID = (int)dataReader["UserID"];

            iUserType = (short)dataReader["UserType"];

            bUserValidated = true;
            }
        dataReader.Close();

        dbStatement = "delete from ForgottenPasswords"
          + " where SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sName.ToString()) + "'"
          ;
        // Pending forgotten-password rows for this name are removed only after a successful logon,
        // so an unused reset link stops working once the user gets in.
        if (bUserValidated){ SubmitSQLExecuteNonQuery(dbStatement, userHash); }
        }
    else
        {
        //
        // Common stuff needed for both kinds of portal users.
        //
        long lTempToken = (long)0;
        // Anonymous portal visitors are identified by negative IDs. A negative Token cookie value
        // is reused as the ID; otherwise a new Visits row is inserted and its VisitID is negated.
        // A cookie value that is not a number makes Convert.ToInt64 throw.
        HttpCookie tokenCookie = Request.Cookies["Token"];
        if(tokenCookie != null){ lTempToken = System.Convert.ToInt64(tokenCookie.Value); }
        if (lTempToken < (long)0)
            {
            // A negative cookie value comes from an earlier visit, so that visitor ID is kept and
            // no new Visits row is written.
            iUserID = System.Convert.ToInt32(lTempToken);
            }
        else
            {
            // GetIdentityForColumnInTable is asked a second time when it returns 0, and that
            // second result is used as it is.
            int iVisitID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
            if (iVisitID == 0)
                {
                iVisitID = GetIdentityForColumnInTable("Visits", "VisitID", userHash, responseBodyArrayList);
                }
            JavaDate dummyTime = new JavaDate();
            // Visits columns are filled by position: the visit ID, the current time in
            // milliseconds from JavaDate, the portal ID, the encoded URL from userHash, an empty
            // string, 0, and the portal course ID.
            dbStatement = "insert into Visits values ("
              + iVisitID
              + ", '" + dummyTime.getTime()
              + "', " + (int)userHash["PortalID"]
              + ", '" + ConvertCriticalCharsToHtmlHexCodes((string)userHash["URL"])
              + "', '', 0, " + userHash["PortalCourseID"]
              + ")";
            SubmitSQLExecuteNonQuery(dbStatement, userHash);
            // Example: VisitID 42 yields user ID -42. This keeps visitor state rows apart from
            // registered users, whose IDs are positive.
            iUserID = iVisitID * -1;
            }

        // Portal visitors are recorded as type 5, the level that LogonResponse checks for its
        // syllabus and resume handling.
        iUserType = 5;
        bUserValidated = true;
        }

    if (bUserValidated)
        {
        string sAlreadyRunningAtURL = "";
        int iCourse = 0;
        int iSyllabus = 0;
        int iEvent = 0;
        int iCalendar = 0;
        int iStyle = 0;
        int iTimeZone = 0;
        // The previous States row for this ID supplies the starting course, syllabus, event,
        // calendar and style. With no row they stay 0, and the fallbacks below choose them.
        dbStatement = "Select URL, Course, Syllabus, Event, Calendar, Style from States"
          + " where ID = " + iUserID
          ;
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
        if (dataReader.Read())
            {
            sAlreadyRunningAtURL = (string)dataReader["URL"];
            iCourse = (int)dataReader["Course"];
            iSyllabus = (int)dataReader["Syllabus"];
            iEvent = (int)dataReader["Event"];
            iCalendar = (int)dataReader["Calendar"];
            iStyle = (int)dataReader["Style"];
            }
        dataReader.Close();
        // A prior session recorded from this same client address is not reported as already
        // running, so only sessions from another address reach the warning in LogonResponse.
        if (sAlreadyRunningAtURL.StartsWith(Request.UserHostAddress)){ sAlreadyRunningAtURL = ""; }

        // Each remembered ID is checked against its table and set to zero if the row has gone.
        // Example: a States row naming course 17 after course 17 was deleted leaves iCourse 0,
        // which triggers the course fallbacks further on.
        dbStatement = "Select CourseID from Courses"
          + " where CourseID = " + iCourse
          ;
        object returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
        if (returnedValue == null){ iCourse = 0; }

        dbStatement = "Select SyllabusID from Syllabi"
          + " where SyllabusID = " + iSyllabus
          ;
        returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
        if (returnedValue == null){ iSyllabus = 0; }

        dbStatement = "Select CalendarID from CalendarIndex"
          + " where CalendarID = " + iCalendar
          ;
        returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
        if (returnedValue == null){ iCalendar = 0; }

        dbStatement = "Select StyleID from StyleIndex"
          + " where StyleID = " + iStyle
          ;
        returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
        if (returnedValue == null){ iStyle = 0; }

        if (iCourse != 0)
            {
            // The time zone is taken from the remembered course here and may be replaced whenever
            // a course row is reloaded below.
            iTimeZone = GetTimeZoneForCourse(iCourse, userHash, responseBodyArrayList);
            }

        // Registered users, who have positive IDs, fall back to the CourseID saved on their Users
        // row when no course is remembered. Logout writes that column.
        if (iUserID > 0
          && iCourse == 0)
            {
            dbStatement = "Select CourseID from Users"
              + " where UserID = " + iUserID
              ;
            returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
            if (returnedValue != null)
                {
                iCourse = (int)returnedValue;
                }

            // For types above 3, the saved course counts only if it has a roster and the user is
            // listed on it. Otherwise iCourse is cleared and the default-course search runs later.
            if (iUserType > 3 && iCourse != 0)
                {
                int iRoster = 0;
                dbStatement = "Select RosterID from Courses"
                  + " where CourseID = " + iCourse
                  ;
                returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
                if (returnedValue != null)
                    {
                    iRoster = (int)returnedValue;
                    }

                if (iRoster == 0)
                    {
                    iCourse = 0;
                    }
                else
                    {
                    bool bUserSignedUpToCourse = false;
                    dbStatement = "Select UserID from Rosters"
                      + " where UserID = " + iUserID
                      + " and RosterID = " + iRoster
                      ;
                    returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
                    if (returnedValue != null)
                        {
                        bUserSignedUpToCourse = true;
                        }
                    if (!bUserSignedUpToCourse)
                        {
                        iCourse = 0;
                        }
                    }
                }

            if (iCourse != 0)
                {
                // Once a course is settled, its own syllabus, calendar and style replace the
                // remembered ones, so all context values come from one course.
                dbStatement = "Select SyllabusID, CalendarID, StyleID, TimeZone from Courses"
                  + " where CourseID = " + iCourse
                  ;
                dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
                if (dataReader.Read())
                    {
                    iSyllabus = (int)dataReader["SyllabusID"];
                    iCalendar = (int)dataReader["CalendarID"];
                    iStyle = (int)dataReader["StyleID"];

                    iTimeZone = 0;
                    // A TimeZone value that cannot be unboxed to int, such as DBNull, is swallowed
                    // and leaves 0. The same guard recurs at every course read below.
                    try{ iTimeZone = (int)dataReader["TimeZone"]; }
                    catch{ }
                    }
                dataReader.Close();
                }
            }

        // A Switch parameter asks for a different course during logon.
        if (sSwitch.Length > 0)
            {
            int iSwitchCourse = 0;
            // TryParse leaves iSwitchCourse at 0 for non-numeric text.
            int.TryParse(sSwitch, out iSwitchCourse);
            // For types above 3, the switched course is taken only when it has a roster that lists
            // this user; otherwise iCourse becomes 0.
            if (iUserType > 3)
                {
                //
                // Verify that the user has the proper privileges to access the requested class.
                //
                int iRosterFromSwitch = 0;
                dbStatement = "Select RosterID from Courses"
                  + " where CourseID = " + iSwitchCourse
                  ;
                returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
                if (returnedValue != null)
                    {
                    iRosterFromSwitch = (int)returnedValue;
                    }

                if (iRosterFromSwitch == 0)
                    {
                    iCourse = 0;
                    }
                else
                    {
                    bool bUserSignedUpToCourse = false;
                    dbStatement = "Select UserID from Rosters"
                      + " where UserID = " + iUserID
                      + " and RosterID = " + iRosterFromSwitch
                      ;
                    returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
                    if (returnedValue != null)
                        {
                        bUserSignedUpToCourse = true;
                        // The course number is converted from the raw Switch text with ToInt16.
                        iCourse = System.Convert.ToInt16(sSwitch);
                        }
                    if (!bUserSignedUpToCourse)
                        {
                        iCourse = 0;
                        }
                    }
                }

            if (iCourse != 0)
                {
                // This is the same reload as for the saved course, so the switched course's
                // syllabus, calendar, style and time zone take effect.
                dbStatement = "Select SyllabusID, CalendarID, StyleID, TimeZone from Courses"
                  + " where CourseID = " + iCourse
                  ;
                dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
                if (dataReader.Read())
                    {
                    iSyllabus = (int)dataReader["SyllabusID"];
                    iCalendar = (int)dataReader["CalendarID"];
                    iStyle = (int)dataReader["StyleID"];

                    iTimeZone = 0;
                    try{ iTimeZone = (int)dataReader["TimeZone"]; }
                    catch{ }
                    }
                dataReader.Close();
                }
            }

        // With still no course, or a course without a syllabus, a default is picked. Positive IDs
        // choose by user type; anonymous visitors inherit the course of the portal page they came
        // from.
        if (iCourse == 0
          || iSyllabus == 0)
            {
            if (iUserID > 0)
                {
                // Types 3 and below take the first course returned where they are the instructor
                // or a team teacher. The query has no ordering, so the course chosen is whichever
                // row the database returns first.
                if (iUserType <= 3)
                    {
                    //
                    // Pick the instructor's active user display class as a default...
                    //
                    dbStatement = "Select CourseID, SyllabusID, CalendarID, StyleID, TimeZone "
                      + " from Courses where InstructorID = " + iUserID
                      + " or CourseID IN (select CourseID from TeamTeaching where InstructorID = " + iUserID + ")"
                      ;
                    dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
                    if (dataReader.Read())
                        {
                        iCourse = (int)dataReader["CourseID"];
                        iSyllabus = (int)dataReader["SyllabusID"];
                        iCalendar = (int)dataReader["CalendarID"];
                        iStyle = (int)dataReader["StyleID"];

                        iTimeZone = 0;
                        try{ iTimeZone = (int)dataReader["TimeZone"]; }
                        catch{ }
                        }
                    dataReader.Close();
                    }
                else if (iUserType > 3)
                    {
                    int iRoster = 0;

                    //
                    // Pick the students' active user display class as a default...
                    //
                    dbStatement = "Select RosterID from Rosters"
                      + " where UserID = " + iUserID
                      ;
                    // Types above 3 take the first roster row listing them, then the course that
                    // uses that roster. With no roster row, iRoster stays 0 and the values remain
                    // as they were.
                    returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
                    if (returnedValue != null)
                        {
                        iRoster = (int)returnedValue;
                        }
                    if (iRoster > 0)
                        {
                        dbStatement = "Select CourseID, SyllabusID, CalendarID, StyleID, TimeZone from Courses"
                          + " where RosterID = " + iRoster
                          ;
                        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
                        if (dataReader.Read())
                            {
                            iCourse = (int)dataReader["CourseID"];
                            iSyllabus = (int)dataReader["SyllabusID"];
                            iCalendar = (int)dataReader["CalendarID"];
                            iStyle = (int)dataReader["StyleID"];

                            iTimeZone = 0;
                            try{ iTimeZone = (int)dataReader["TimeZone"]; }
                            catch{ }
                            }
                        dataReader.Close();
                        }
                    }
                }
            else
                {
                //
                // Default this anonymous internet user to the same style, syllabus et al. as the class they viewed.
                //
                iCourse = (int)userHash["PortalCourseID"];
                // A portal course ID of 0 leaves syllabus, calendar and style at whatever the
                // earlier steps produced.
                if (iCourse != 0)
                    {
                    dbStatement = "Select SyllabusID, CalendarID, StyleID, TimeZone from Courses"
                      + " where CourseID = " + iCourse
                      ;
                    dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
                    if (dataReader.Read())
                        {
                        iSyllabus = (int)dataReader["SyllabusID"];
                        iCalendar = (int)dataReader["CalendarID"];
                        iStyle = (int)dataReader["StyleID"];

                        iTimeZone = 0;
                        try{ iTimeZone = (int)dataReader["TimeZone"]; }
                        catch{ }
                        }
                    dataReader.Close();
                    }
                }
            }

        string sLiveCourseDirectory = cs.sSerfWebDirectory;
        // Builds the per-user working directory for this course and deletes it, so each logon
        // starts with an empty tree. Example: course 12 and user 7 give cs.sSerfWebDirectory
        // followed by Course12\User7, and anonymous visitor -42 gives User-42.
        sLiveCourseDirectory = sLiveCourseDirectory + "Course" + iCourse + "\\User" + iUserID;

        SystemRequest fs = new SystemRequest();
        fs.deleteTree(sLiveCourseDirectory, userHash, responseBodyArrayList);

        States ss = new States();
        // recordStateInfo stores the chosen context with the client address and returns the token
        // for the session. The user type is passed as both the type and the level argument.
        long lToken = ss.recordStateInfo(iUserID, Request.UserHostAddress,
          iUserType, iUserType,
          iCourse, iSyllabus, iEvent, iCalendar, iStyle, userHash);

        //
        // These override what the state box recorded,
        //   forcing those to be the new values for this lesson context.
        //
        userHash.Remove("Token");
        // Each key is removed before it is added because Hashtable.Add throws ArgumentException on
        // an existing key, while Remove of a missing key does nothing.
        userHash.Add("Token", lToken);

        userHash.Remove("ID");
        userHash.Add("ID", iUserID);
        userHash.Remove("Type");
        userHash.Add("Type", iUserType);
        userHash.Remove("Level");
        userHash.Add("Level", iUserType);

        userHash.Remove("Course");
        userHash.Add("Course", iCourse);
        userHash.Remove("Syllabus");
        userHash.Add("Syllabus", iSyllabus);
        userHash.Remove("Event");
        userHash.Add("Event", iEvent);
        userHash.Remove("Calendar");
        userHash.Add("Calendar", iCalendar);
        userHash.Remove("Style");
        userHash.Add("Style", iStyle);
        userHash.Remove("TimeZone");
        userHash.Add("TimeZone", iTimeZone);

        // GetCdInfo is called only after the new course and style values are stored, and its
        // result replaces any earlier CD entry.
        string sTextCD = GetCdInfo(userHash);
        userHash.Remove("CD");
        userHash.Add("CD", sTextCD);

        //
        // Do this little bit because many modules store the session copy and paste file in the real style,
        // but there's no real style in the view of the student at this point.
        //
        if (iUserType < 4)
            {
            // Only types below 4 have their copy-and-paste settings moved into userHash.
            TransferCopyAndPasteSettingsToUserHash(userHash);
            }

        string sFrameset = GetFramesetForStyle(iStyle, userHash, responseBodyArrayList);
        // Types above 4 whose style defines a frameset get that frameset as the whole page and
        // stop here. For them, neither the cookie nor LogonResponse is reached.
        if (sFrameset != "" && iUserType > 4)
            {
            AppendHtmlText("", cs.NOCOLOR, userHash, sFrameset, false, responseBodyArrayList);
            ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
            return;
            }

        if (bThisIsLogonControl)
            {
            // The logon control hands the session token to the browser in a TOKEN cookie.
            HttpCookie heatMap = new HttpCookie("TOKEN", lToken.ToString());
            if (!cs.bRamCookies)
                {
                DateTime now = DateTime.Now;
                // TimeSpan(days, hours, minutes, seconds, milliseconds) puts cs.iCookieTime in the
                // minutes place, so a value of 30 expires the cookie 30 minutes from now. With
                // cs.bRamCookies set, no expiry is given and the cookie lasts for the browser
                // session.
                TimeSpan span = new System.TimeSpan(0, 0, cs.iCookieTime, 0, 0);
                heatMap.Expires = now.Add(span);
                }

            Response.AppendCookie(heatMap);
            // Setting ExpiresAbsolute to now marks the response itself as already expired, so
            // browsers and proxies do not serve a cached copy.
            Response.ExpiresAbsolute = System.DateTime.Now;

            if (sLogonControlSucceedRedirect.Length > 0)
                {
                // Redirect with endResponse true ends the request here. With no succeed target,
                // control falls through to the return and the caller's page continues.
                Response.Redirect(sLogonControlSucceedRedirect, true);
                }
            }

        //
        // Only build outbound response if not head-writer.
        //
        else
            {
            if (!bThisIsHeadWriter)
                {
                // A head-writer call has already recorded state and userHash, and it stops before
                // any home-page HTML is produced.
                LogonResponse(iStyle, userHash, sAlreadyRunningAtURL, responseBodyArrayList);
                }
            }

        return;
        }
    else
        {
        //
        // The user could not be validated; display the logon form at the top of the page again.
        //
        if (sFromURL.Length < 7)
            {
            // Failure branch: this draws the same logon page as for blank fields, but with the
            // not-recognized message. The logon form is told whether it sits inside a logon
            // control.
            ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
            States scLogon = new States();
            scLogon.FillHashWithCriticalStyleValues(userHash);

            //
            // Only build front matter for a full hand-written response; this LogonRequest might
            // also be a precursor to a LogonResponse or to an html file that will be read from
            // disk, in which case a false here for the following parameter will prevent us from
            // craping all over the output buffer before it even gets generated.
            //
            if (!bThisIsLogonControl)
                {
                InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
                FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
                BeginHtmlFile(responseBodyArrayList, true, userHash);
                SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
                SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
                SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
                BeginHtmlForm("post", true, cs.sMyIPAddress
                  + "/Default.aspx?HomePage",
                  responseBodyArrayList);

                AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
                AppendHtmlBanner(userHash, 0, responseBodyArrayList);
                }
            // Reached for a wrong name or password, a registration ID with no row, or no matching
            // row at all.
            sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_LogonNotRecognized, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

            //
            // The logon field form is for a user who logs themselves out of the system after having logged in.
            //
            AppendHtmlLogonForm(true, bThisIsLogonControl, userHash, responseBodyArrayList);

            if (!bThisIsLogonControl)
                {
                ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
                }

            if (bThisIsLogonControl
              && sLogonControlFailRedirect.Length > 0)
                {
                // The fail redirect is taken only in logon-control mode, after the form fragments
                // have been appended.
                Response.Redirect(sLogonControlFailRedirect, true);
                }
            }
        else
            {
            // As on the blank-field path, a Redirect of seven characters or more takes priority
            // over showing any message.
            RedirectUserToAnotherScreen(sFromURL, userHash, responseBodyArrayList);
            }
        return;
        }
    }

/// <summary>
/// Redraws the home page from values already in userHash, using the stored Style or -1 when it is
/// absent. An empty running-at URL is passed, so the already-running warning is never shown from
/// here.
/// </summary>
public void LogonFramesetResponse(Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    int iCurrentStyle = -1;
    if (userHash.ContainsKey("Style")){ iCurrentStyle = (int)userHash["Style"]; }
    string dummyUrlVar = "";
    LogonResponse(iCurrentStyle, userHash, dummyUrlVar, responseBodyArrayList);
    }

/// <summary>
/// Builds the post-logon home page from userHash values set by Exec or Logout: style and layout,
/// menu and banner, broadcast message and calendar reminders. It then shows a resumable module, a
/// layout, or the syllabus with user options. Type and ID must already be in userHash, since they
/// are unboxed without a check.
/// </summary>
public void LogonResponse(int iCurrentStyle, Hashtable userHash,
  string sAlreadyRunningAtURL,
  ArrayList responseBodyArrayList)
    {
    States stylePafulller = new States();
    // Style parameters are loaded first because setLayoutViaStyleSheet and the HomePageLayout
    // value are read from userHash after it has been filled.
    FillHashWithStyleParameters(iCurrentStyle, userHash, userHash, responseBodyArrayList);
    bool bLayoutViaStyleSheet = setLayoutViaStyleSheet(userHash, responseBodyArrayList);
    string sHomePageLayout = "";
    if (userHash.ContainsKey("HomePageLayout")){ sHomePageLayout = (string)userHash["HomePageLayout"]; }

    BeginHtmlFile(responseBodyArrayList, true, userHash);
    // The menu bar and banner are drawn with mode 1 here, against mode 0 on the logon screens.
    AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
    AppendHtmlBanner(userHash, 1, responseBodyArrayList);

    //
    // Normal, non-layout driven syllabus and course are always aligned with a spacing table.
    //
    if (sHomePageLayout == "")
        {
        // The spacing table is opened only when there is no layout. The matching close near the
        // end uses the same test, so the HTML stays balanced.
        BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
        }

    // The course broadcast message comes before any warning or content.
    DisplayCourseBroadcastMessage(userHash, responseBodyArrayList);

    // The warning needs a prior session from another address and an authentication mode other than
    // by user ID or by session ID in the URL.
    if (sAlreadyRunningAtURL.Length != 0
      && cs.iAuthentication != cs.AUTHENTICATEbyUSERID
      && cs.iAuthentication != cs.AUTHENTICATEbySESSIONIDinURL)
        {
        AppendHtmlAlreadyRunningWarning(sAlreadyRunningAtURL, true, userHash, responseBodyArrayList);
        }

    Calendars cfd = new Calendars();
    // Triggered personal calendar dates are appended next, ahead of any module or syllabus
    // content.
    cfd.displayTriggeredPersonalCalendarDates(userHash, responseBodyArrayList);

    bool bResumablePriorModuleFound = false;
    int iModuleType = -1;
    Exam ams = new Exam();
    // Resuming needs four steps to succeed in turn: a module status row, the module's parameters,
    // the parameters of the section after the recorded one, and a ModuleType key. Example:
    // ModuleSection 2 in userHash asks for section 3. Any step that fails clears the flag, and the
    // later steps are skipped.
    bResumablePriorModuleFound = ams.fillHashWithModuleStatusValues(userHash);
    if (bResumablePriorModuleFound)
        {
        int iModuleID = (int)userHash["ModuleID"];
        bResumablePriorModuleFound = ams.fillHashWithModuleParameters(iModuleID, userHash);
        if (bResumablePriorModuleFound)
            {
            int iModuleSection = (int)userHash["ModuleSection"];
            bResumablePriorModuleFound = ams.fillHashWithModuleSectionParameters(iModuleID, iModuleSection + 1, userHash, responseBodyArrayList);
            if (bResumablePriorModuleFound)
                {
                if (userHash.ContainsKey("ModuleType"))
                    {
                    iModuleType = (int)userHash["ModuleType"];
                    }
                else
                    {
                    bResumablePriorModuleFound = false;
                    }
                }
            }
        }

    int iLevel = (int)userHash["Type"];
    int iID = (int)userHash["ID"];
    // Level 5 users get the survey and strand resume rules and the syllabus. Every other level
    // goes to the else branch, which shows no syllabus.
    if (iLevel == 5)
        {
        if (bResumablePriorModuleFound
          && iModuleType == cs.MODULE_TYPE_SURVEY)
            {
            // ResumeSurveyOnLogin equal to no, in any letter case, discards the saved survey
            // position. The status row is deleted and the status values are fetched again, so
            // userHash no longer describes the old module.
            string sDontResumeSurveyRequest = (string)userHash["ResumeSurveyOnLogin"];
            if (sDontResumeSurveyRequest != null
              && sDontResumeSurveyRequest.ToLower().Equals("no"))
                {
                bResumablePriorModuleFound = false;
                ams.deleteUserFromModuleStatusTable(iID, userHash, responseBodyArrayList);
                ams.fillHashWithModuleStatusValues(userHash);
                }
            }

        if (bResumablePriorModuleFound
          && iModuleType == cs.MODULE_TYPE_STRAND)
            {
            // The same rule applies to strands, driven by ResumeStrandOnLogin.
            string sDontResumeStrandRequest = (string)userHash["ResumeStrandOnLogin"];
            if (sDontResumeStrandRequest != null
              && sDontResumeStrandRequest.ToLower().Equals("no"))
                {
                bResumablePriorModuleFound = false;
                ams.deleteUserFromModuleStatusTable(iID, userHash, responseBodyArrayList);
                ams.fillHashWithModuleStatusValues(userHash);
                }
            }

        if (bResumablePriorModuleFound)
            {
            // A strand is resumed straight away; other module types show a resume message followed
            // by the user options.
            if (iModuleType == cs.MODULE_TYPE_STRAND)
                {
                ams.resumeModule(userHash, responseBodyArrayList);
                }
            else
                {
                ams.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                  cs.bCenteringDueToSidebar, responseBodyArrayList);
                }
            }
        else
            {
            //
            // Display the syllabus to the portal user.
            //
            // If sHomePageLayout is empty or zero, the "normal" mechanism is used instead of Layouts.
            //
            if (sHomePageLayout != "" && sHomePageLayout != "0")
                {
                // A HomePageLayout other than empty or 0 draws that layout with both mode
                // arguments set to 0, followed by a spacer.
                Layouts oopsUi = new Layouts();
                oopsUi.DisplayHtmlLayout(sHomePageLayout, 0, 0, userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                }
            else
                {
                Syllabus classSyllabus = new Syllabus();
                // A LogonResume of yes or true, in any case, opens the syllabus in mode 5 one
                // position past the event stored on the Users row. Anything else, including a
                // missing key, opens it in mode 2 from position 0. Example: a stored event
                // position of 4 opens at 5.
                string bResumePortalUser = (string)userHash["LogonResume"];
                if (bResumePortalUser != null
                  && (bResumePortalUser.ToLower().Equals("yes")
                  || bResumePortalUser.ToLower().Equals("true")))
                    {
                    int iEventPosition = GetEventPositionFromUsersTable(iID, userHash, responseBodyArrayList);
                    classSyllabus.viewSyllabus(5, iEventPosition + 1, null, false, false, false, false, userHash, responseBodyArrayList);
                    }
                else
                    {
                    classSyllabus.viewSyllabus(2, 0, null, false, false, false, false, userHash, responseBodyArrayList);
                    }

                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
                  cs.bCenteringDueToSidebar, responseBodyArrayList);
                }
            }
        }
    else
        {
        // For levels other than 5, a resumable module shows only its resume message; otherwise a
        // layout is drawn if one is set. Options are appended in every case, with false instead of
        // true as the second argument.
        if (bResumablePriorModuleFound)
            {
            ams.displayResumeModuleMessage(0, userHash, responseBodyArrayList);
            }
        else if (sHomePageLayout != "" && sHomePageLayout != "0")
            {
            Layouts oopsUi = new Layouts();
            string sExpandContentAssignmentPanels = (string)userHash["ExpandContentAssignmentPanel"];
            // A missing ExpandContentAssignmentPanel, or a value of no, collapses every contents
            // and assignments panel; any other value expands them all.
            if (sExpandContentAssignmentPanels == null
              || (sExpandContentAssignmentPanels != null
              && sExpandContentAssignmentPanels.ToLower().Equals("no")))
                {
                oopsUi.DisplayHtmlLayout(sHomePageLayout, cs.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_COLLAPSE_ALL, 0, userHash, responseBodyArrayList);
                }
            else
                {
                oopsUi.DisplayHtmlLayout(sHomePageLayout, cs.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL, 0, userHash, responseBodyArrayList);
                }

            // The spacer after a layout is left out when the layout comes from a style sheet.
            if (!bLayoutViaStyleSheet)
                {
                AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);
                }
            }

        AppendHtmlOptionsForUserTypeAndLevel(true, false, userHash,
          cs.bCenteringDueToSidebar, responseBodyArrayList);
        }

    //  Normal, non-layout driven syllabus and course are always aligned with a
    //  spacing table.
    //
    if (sHomePageLayout == "")
        {
        ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        }

    // The page is concluded first, and CreateHtmlHeader is called last, after all the body
    // fragments are in the list.
    ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
    CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
    }

/// <summary>
/// Ends a session: deletes the user's state rows, expires the token cookie, saves the current
/// course on the Users row and clears the working directory. It then redirects, shows a logout
/// button for a logout control, or redraws the logon form. When Switch names a course listed in
/// Portals, it instead records a fresh session for that course and shows its home page.
/// </summary>
public void Logout(bool bThisIsLogoutControl,
  string sLogoutControlRedirect,
  Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    // Request and Response are taken from userHash, so the caller must have stored both there
    // beforehand.
    HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
    HttpResponse Response = (HttpResponse)userHash["HttpResponse"];

    string sLogoutRedirection = "";
    if (userHash.ContainsKey("LogoutRedirection")){ sLogoutRedirection = (string)userHash["LogoutRedirection"]; }

    string sSwitch = Request["Switch"];
    if (sSwitch == null){ sSwitch = ""; }
    int iSwitchValue = 0;
    // TryParse leaves 0 for a missing or non-numeric Switch.
    int.TryParse(sSwitch, out iSwitchValue);

    int iID = 0;
    // With no ID key, 0 is used, and the delete below matches only a state row with ID 0.
    if (userHash.ContainsKey("ID")){ iID = (int)userHash["ID"]; }
    string dbStatement = "delete from States"
      + " where ID = " + iID
      ;
    SubmitSQLExecuteNonQuery(dbStatement, userHash);

    // With persistent cookies and no session ID in the URL, the existing Token cookie is expired
    // by giving it an Expires of now and sending it back.
    if (!cs.bRamCookies
      && cs.iAuthentication != cs.AUTHENTICATEbySESSIONIDinURL)
        {
        HttpCookie heatMap = Request.Cookies["Token"];

        if (heatMap != null)
            {
            long TempToken = System.Convert.ToInt64(heatMap.Value);
            DateTime now = DateTime.Now;
            TimeSpan span = new System.TimeSpan(0, 0, 0, 0, 0);
            heatMap.Expires = now.Add(span);
            Response.AppendCookie(heatMap);
            }
        }

    // Under the two address-based modes, state rows recorded under the same URL are removed as
    // well.
    if (cs.iAuthentication == cs.AUTHENTICATEbyUSERIDandIPADDRESS
      || cs.iAuthentication == cs.AUTHENTICATEbyIPADDRESS)
        {
        string sLogoutURL = "";
        if (userHash.ContainsKey("URL")){ sLogoutURL = (string)userHash["URL"]; }
        dbStatement = "delete from States"
          + " where URL = '" + (sLogoutURL ?? "").Replace("'", "''") + "'"
          ;
        SubmitSQLExecuteNonQuery(dbStatement, userHash);
        }

    int iCourse = -1;
    if (userHash.ContainsKey("Course")){ iCourse = (int)userHash["Course"]; }
    // The course in use is saved to Users.CourseID, which Exec reads at the next logon when no
    // state row names a course. A value of -1 means there is no Course key, and nothing is
    // written.
    if (iCourse != -1)
        {
        dbStatement = "update Users"
          + " set CourseID = " + iCourse
          + " where UserID = " + iID
          ;
        SubmitSQLExecuteNonQuery(dbStatement, userHash);
        }

    string sLiveCourseDirectory = cs.sSerfWebDirectory;
    // This follows the same directory rule as Exec; with no Course key, the path contains
    // Course-1.
    sLiveCourseDirectory = sLiveCourseDirectory + "Course" + iCourse + "\\User" + iID;

    SystemRequest fs = new SystemRequest();
    fs.deleteTree(sLiveCourseDirectory, userHash, responseBodyArrayList);

    //
    // If a Switch parameter names a portalled style, use it.
    //
    bool bSwitchSpecified = false;
    if (sSwitch.Length > 0)
        {
        // The switch counts only when a Portals row with Parameter 2 has a Value equal to the
        // parsed number. Example: Switch=abc parses to 0 and is accepted only if such a row has
        // Value 0.
        dbStatement = "select * from Portals where Parameter = 2"
          + " and Value = " + iSwitchValue
          ;
        object returnvalue = SubmitSqlExecuteScalar(dbStatement, userHash);
        if (returnvalue != null){ bSwitchSpecified = true; }
        }

    // A logout control either redirects to its configured target or draws its own logout button,
    // and does nothing else.
    if (bThisIsLogoutControl)
        {
        if (sLogoutControlRedirect.Length > 0)
            {
            Response.Redirect(sLogoutControlRedirect, true);
            }
        else
            {
            string sUniqueID = (string)userHash["UniqueID"];
            DisplayLogoutButtonForLogoutControl(sUniqueID, userHash, responseBodyArrayList);
            }
        }

    //
    // If the user set a logout redirection point, go there; otherwise control falls through to normal logout processing.
    //
    else if (sLogoutRedirection.Length > 0)
        {
        // A LogoutRedirection in userHash sends the browser there, and endResponse true stops the
        // request.
        Response.Redirect(sLogoutRedirection, true);
        }

    //
    // No usable switch: display the logon form.
    //
    else if (sSwitch.Length == 0
      || !bSwitchSpecified)
        {
        // With no switch, or a switch not found in Portals, userHash is reset (keeping session
        // variables) and the full logon page is drawn. This page includes the logon broadcast
        // message between the menu bar and the banner.
        ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
        FillHashWithCriticalStyleValues(userHash);
        InitializeArrayListsForCustomizedPanelsMenuBarsBannersTrailers(userHash);
        States dummysc = new States();

        FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressMenuBarIfLogonSuppressStyleParmSaysTo(userHash);
        SuppressBannerIfLogonSuppressStyleParmSaysTo(userHash);
        SuppressTrailerIfLogonSuppressStyleParmSaysTo(userHash);
        BeginHtmlForm("post", cs.bCenteringDueToSidebar, cs.sMyIPAddress
          + "/Default.aspx?HomePage",
          responseBodyArrayList);

        AppendHtmlMenuBar(userHash, 0, responseBodyArrayList);
        DisplayLogonBroadcastMessage(userHash, responseBodyArrayList);
        AppendHtmlBanner(userHash, 0, responseBodyArrayList);
        AppendHtmlLogonForm(true, bThisIsLogoutControl, userHash, responseBodyArrayList);

        ConcludeHtmlFile(true, cs.bCenteringDueToSidebar, 3, userHash, responseBodyArrayList);
        }
    else
        {
        //
        // Since we are here, the switching code must be true.
        // Find the style that the student moved to and output that.
        //
        // Copied from logon() for style switching!
        //
        int syllabusSwitch = 0;
        int eventSwitch = 0;
        int calendarSwitch = 0;
        int styleSwitch = 0;
        // The switched course number comes from the raw Switch text through ToInt16, while the
        // course row below is looked up with the TryParse value.
        int courseSwitch = System.Convert.ToInt16(sSwitch);
        int eventHitsSwitch = 0;
        int timeZoneSwitch = 0;
        States ssSwitch = new States();
        // 5 is passed as both type and level, so the new session is recorded as type 5 whatever
        // the user's earlier type was.
        int HelpPathSwitch = 5;

        dbStatement = "Select SyllabusID, CalendarID, StyleID, TimeZone from Courses"
          + " where CourseID = "
          + iSwitchValue
          ;
        SqlDataReader dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
        // A missing course row leaves syllabus, calendar, style and time zone at 0.
        if (dataReader.Read())
            {
            syllabusSwitch = (int)dataReader["SyllabusID"];
            calendarSwitch = (int)dataReader["CalendarID"];
            styleSwitch = (int)dataReader["StyleID"];

            timeZoneSwitch = 0;
            try{ timeZoneSwitch = (int)dataReader["TimeZone"]; }
            catch{ }
            }
        dataReader.Close();

        // The event starts at 0 for the switched course, and the returned token replaces the old
        // one in userHash below.
        long lTokenSwitch = ssSwitch.recordStateInfo(iID, Request.UserHostAddress,
          HelpPathSwitch, HelpPathSwitch,
          courseSwitch, syllabusSwitch, eventHitsSwitch, calendarSwitch, styleSwitch,
          userHash);

        //
        // These correct for the way User Hash was collected before this switching code was ever run.
        //
        userHash.Remove("Token");
        userHash.Add("Token", lTokenSwitch);

        userHash.Remove("ID");
        userHash.Add("ID", iID);
        userHash.Remove("Type");
        userHash.Add("Type", HelpPathSwitch);
        userHash.Remove("Level");
        userHash.Add("Level", HelpPathSwitch);

        userHash.Remove("Course");
        userHash.Add("Course", courseSwitch);
        userHash.Remove("Syllabus");
        userHash.Add("Syllabus", syllabusSwitch);
        userHash.Remove("Event");
        userHash.Add("Event", eventHitsSwitch);
        userHash.Remove("Calendar");
        userHash.Add("Calendar", calendarSwitch);
        userHash.Remove("Style");
        userHash.Add("Style", styleSwitch);
        userHash.Remove("TimeZone");
        userHash.Add("TimeZone", timeZoneSwitch);

        string sTextCD = GetCdInfo(userHash);
        userHash.Remove("CD");
        userHash.Add("CD", sTextCD);

        // Left empty so that LogonResponse shows no already-running warning after a switch.
        string sAlreadyRunningAtURL = "";

        //
        // Do this little bit because many modules store the session copy and paste file in the real style,
        // but there's no real style in the view of the student at this point.
        //
        if (HelpPathSwitch < 4)
            {
            TransferCopyAndPasteSettingsToUserHash(userHash);
            }

        string sFrameset = GetFramesetForStyle(styleSwitch, userHash, responseBodyArrayList);

        //
        // Framesets are concluded a little differently than all the others...
        //
        if (sFrameset != "" && HelpPathSwitch > 4)
            {
            // Since the type is 5, any non-empty frameset for the switched style becomes the whole
            // page; otherwise LogonResponse draws the home page.
            AppendHtmlText("", cs.NOCOLOR, userHash, sFrameset, false, responseBodyArrayList);
            ConcludeHtmlFile(false, false, 14, userHash, responseBodyArrayList);
            }

        //
        // No frameset.
        //
        else
            {
            LogonResponse(styleSwitch, userHash, sAlreadyRunningAtURL, responseBodyArrayList);
            }

        }
    }

/// <summary>
/// Draws a blank ticket page with the default menu, banner and trailer suppressed. The form posts
/// to Default.aspx?TicketValidation, which TicketValidation handles.
/// </summary>
public void DisplayTicketForm(Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    //
    // This response contains a form, which will have its action
    // parameter pointed to Default.aspx.
    //
    BeginHtmlFile(responseBodyArrayList, true, userHash);
    SuppressDefaultMenuBar(userHash);
    SuppressDefaultBanner(userHash);
    SuppressDefaultTrailer(userHash);

    BeginHtmlForm("post", true, cs.sMyIPAddress + "/Default.aspx?TicketValidation", responseBodyArrayList);

    DisplayTicketFormGuts("", "", "", userHash, responseBodyArrayList);
    ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

    return;
    }

/// <summary>
/// Appends the body of the ticket form, prefilled with the seeder values, so a rejected attempt can
/// be shown again with what the user typed. The field names FirstName, LastName and Ticket are the
/// ones TicketValidation reads. The caller opens the page and form and concludes the page.
/// </summary>
public void DisplayTicketFormGuts(
  string sFirstNameSeeder,
  string sLastNameSeeder,
  string sTicketSeeder,
  Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    // FillColor1 and FillColor2 come from the style values in userHash. FillColor2 shades the
    // outer table and FillColor1 the inner field tables.
    string sColor1 = (string)userHash["FillColor1"];
    string sColor2 = (string)userHash["FillColor2"];

    string sTemporaryResponseBodyWriteThroughText = "";
    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationHeading, userHash, responseBodyArrayList);
    AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor2,
      "",
      responseBodyArrayList);

    // Raw markup opens the outer table's row and cell, which the closing markup and
    // ConcludeHtmlTable close again at the end. Each inner table is closed by its own raw string
    // that also ends a center element.
    string responseBodyArray = "<tr><td>\r";
    responseBodyArrayList.Add(responseBodyArray);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationInstructions1, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor1,
      "",
      responseBodyArrayList);

    BeginHtmlTableRow(responseBodyArrayList);
    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationFirstNamePrompt, userHash, responseBodyArrayList);
    // The first-name field is 12 wide with a limit of 20; the last-name field is 24 wide with a
    // limit of 30.
    AppendHtmlField(sTemporaryResponseBodyWriteThroughText, 1, "FirstName", sFirstNameSeeder, 12, 20, true, responseBodyArrayList);
    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationLastNamePrompt, userHash, responseBodyArrayList);
    AppendHtmlField(sTemporaryResponseBodyWriteThroughText, 1, "LastName", sLastNameSeeder, 24, 30, true, responseBodyArrayList);

    responseBodyArray = "</td></tr></table></center>";
    responseBodyArrayList.Add(responseBodyArray);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationInstructions2, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor1,
      "",
      responseBodyArrayList);

    BeginHtmlTableRow(responseBodyArrayList);
    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationTicketPrompt, userHash, responseBodyArrayList);
    // The ticket field is 32 wide and accepts up to 80 characters.
    AppendHtmlField(sTemporaryResponseBodyWriteThroughText, 2, "Ticket", sTicketSeeder, 32, 80, true, responseBodyArrayList);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketValidationSubmitButtonLabel, userHash, responseBodyArrayList);
    AppendHtmlSubmitButton(sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    responseBodyArray = "</td></tr></table></center>";
    responseBodyArrayList.Add(responseBodyArray);

    responseBodyArray = "</td></tr>\r";
    responseBodyArrayList.Add(responseBodyArray);

    ConcludeHtmlTable(responseBodyArrayList, true);
    }

/// <summary>
/// Checks a posted ticket against Users and, if it belongs to an unclaimed account whose first and
/// last names match, shows the form for choosing a user name and password. Every rejection redraws
/// the ticket form with the posted values and a heading that gives the reason.
/// </summary>
public void TicketValidation(Hashtable userHash, ArrayList responseBodyArrayList)
    {
    string sTemporaryResponseBodyWriteThroughText = "";
    HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
    string sFirstName = Request["FirstName"];
    string sLastName = Request["LastName"];
    string sTicket = Request["Ticket"];
    // All three fields must be non-empty; a missing or blank one draws the incomplete-form page.
    if (sFirstName == null || sFirstName.CompareTo("") == 0
      || sLastName == null || sLastName.CompareTo("") == 0
      || sTicket == null || sTicket.CompareTo("") == 0)
        {
        // This response contains a form, which will have its action
        // parameter pointed to Default.aspx.
        //
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNotValidatedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNotValidatedIncompleteForm, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?TicketValidation",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        // The form is redrawn with the posted values, so the user only has to correct what was
        // wrong.
        DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    //
    // The logon information was provided.
    //
    // Is there a bootleg ticket?
    //
    string sFirstNameFromUser = "";
    string sLastNameFromUser = "";
    string sSerfNameFromUser = "";

    // The ticket is matched in its encoded form, and only the first matching row is read.
    string dbStatement = "Select FirstName, LastName, SerfName from Users"
      + " where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicket)
      + "'"
      ;
    SqlDataReader dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

    bool bInvalidTicket = true;
    // A null reader is treated like no match.
    if (dataReader != null)
        {
        if (dataReader.Read())
            {
            bInvalidTicket =false;
            sFirstNameFromUser = (string)dataReader["FirstName"];
            if (sFirstNameFromUser != null){ sFirstNameFromUser = sFirstNameFromUser.Trim(); }
            else{ sFirstNameFromUser = ""; }
            sFirstNameFromUser = ConvertHtmlHexCodesToChars(sFirstNameFromUser, false);

            sLastNameFromUser = (string)dataReader["LastName"];
            if (sLastNameFromUser != null){ sLastNameFromUser = sLastNameFromUser.Trim(); }
            else{ sLastNameFromUser = ""; }
            sLastNameFromUser = ConvertHtmlHexCodesToChars(sLastNameFromUser, false);

            sSerfNameFromUser = (string)dataReader["SerfName"];
            if (sSerfNameFromUser != null){ sSerfNameFromUser = sSerfNameFromUser.Trim(); }
            else{ sSerfNameFromUser = ""; }
            sSerfNameFromUser = ConvertHtmlHexCodesToChars(sSerfNameFromUser, false);
            }
        dataReader.Close();
        }

    //
    // Copy and paste silently fixes this kind of ticket field dash
    // problem all too often, so fix it here as well.
    //
    if (bInvalidTicket)
        {
        // An 11-character ticket with dashes at positions 3 and 6, counting from 0, is retried
        // without them when no other dash remains. Example: abc-de-fghi becomes abcdefghi.
        if (11 == sTicket.Length
          && '-' == sTicket[3]
          && '-' == sTicket[6])
            {
            string sHackTicket = sTicket.Substring(0, 3)
              + sTicket.Substring(4, 2)
              + sTicket.Substring(7);
            int iTempIndex = sHackTicket.IndexOf('-');
            if (-1 == iTempIndex)
                {
                dbStatement = "Select FirstName, LastName, SerfName from Users"
                  + " where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sHackTicket)
                  + "'"
                  ;
                dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

                if (dataReader != null)
                    {
                    if (dataReader.Read())
                        {
                        bInvalidTicket =false;
                        sFirstNameFromUser = (string)dataReader["FirstName"];
                        if (sFirstNameFromUser != null){ sFirstNameFromUser = sFirstNameFromUser.Trim(); }
                        else{ sFirstNameFromUser = ""; }
                        sFirstNameFromUser = ConvertHtmlHexCodesToChars(sFirstNameFromUser, false);

                        sLastNameFromUser = (string)dataReader["LastName"];
                        if (sLastNameFromUser != null){ sLastNameFromUser = sLastNameFromUser.Trim(); }
                        else{ sLastNameFromUser = ""; }
                        sLastNameFromUser = ConvertHtmlHexCodesToChars(sLastNameFromUser, false);

                        sSerfNameFromUser = (string)dataReader["SerfName"];
                        if (sSerfNameFromUser != null){ sSerfNameFromUser = sSerfNameFromUser.Trim(); }
                        else{ sSerfNameFromUser = ""; }
                        sSerfNameFromUser = ConvertHtmlHexCodesToChars(sSerfNameFromUser, false);
                        }
                    dataReader.Close();
                    }
                }
            }
        }

    // When no row matches the ticket in either form, the invalid-ticket page is drawn.
    if (bInvalidTicket)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNotValidatedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNotValidatedInvalidTicket, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?TicketValidation",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    //
    // Ticket was accepted; is First Name correct?
    //
    if (sFirstName.ToLower().CompareTo(sFirstNameFromUser.ToLower()) != 0)
        {
        // Names are compared without regard to letter case. The first name is checked before the
        // last, so only the first mismatch is reported.
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketName1DoesNotMatchHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketDoesNotMatchText, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?TicketValidation",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    //
    // Ticket was accepted; is Last Name correct?
    //
    if (sLastName.ToLower().CompareTo(sLastNameFromUser.ToLower()) != 0)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketName2DoesNotMatchHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketDoesNotMatchText, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?TicketValidation",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    //
    // Is there a SerfName and Password already?
    //

    if (sSerfNameFromUser.CompareTo("") != 0)
        {
        // A SerfName already on the row means the ticket has been claimed, and the ticket page is
        // shown again instead of the selection form.
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketAlreadyUsedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketAlreadyUsedText, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?TicketValidation",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        DisplayTicketFormGuts(sFirstName, sLastName, sTicket, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }


    //
    // Display a form to request what the chosen SerfName and Password will be for this user.
    //
    BeginHtmlFile(responseBodyArrayList, true, userHash);
    SuppressDefaultMenuBar(userHash);
    SuppressDefaultBanner(userHash);
    SuppressDefaultTrailer(userHash);

    // The selection form posts to Default.aspx?UserSelectedNameAndPassword with purpose 1, an
    // empty name and the ticket as the user typed it, dashes included. UserSelectedNameAndPassword
    // repeats the dash retry.
    BeginHtmlForm("post", true, cs.sMyIPAddress
      + "/Default.aspx?UserSelectedNameAndPassword",
      responseBodyArrayList);

    DisplaySelectSerfNameAndPasswordGuts(1, "", sTicket, "", "", userHash, responseBodyArrayList);
    ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
    }

/// <summary>
/// Appends the name and password selection form for one of three purposes, each with its own
/// lead-in text; any other purpose shows no lead-in. Hidden fields carry Ticket, Purpose,
/// DemoRequest and DemoCourseName, so UserSelectedNameAndPassword receives them on post and can
/// redraw this form unchanged.
/// </summary>
public void DisplaySelectSerfNameAndPasswordGuts(
  int iPurpose, // 1 standard, 2 demo, 3 author.
  string sSerfNameSeeder,
  string sTicket,
  string sDemoRequest,
  string sDemoCourseName,
  Hashtable userHash, ArrayList responseBodyArrayList)
    {
    string sColor1 = (string)userHash["FillColor1"];
    string sColor2 = (string)userHash["FillColor2"];

    string sTemporaryResponseBodyWriteThroughText = "";

    int iTICKET_PASSWORD_STANDARD = 1;
    int iTICKET_PASSWORD_DEMO = 2;
    int iTICKET_PASSWORD_AUTHOR = 3;

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordHeading, userHash, responseBodyArrayList);
    AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor2,
      "",
      responseBodyArrayList);

    string responseBodyArray = "<tr><td>\r";
    responseBodyArrayList.Add(responseBodyArray);

    if (iPurpose == iTICKET_PASSWORD_STANDARD)
        {
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordStandard, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }
    else if (iPurpose == iTICKET_PASSWORD_DEMO)
        {
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordDemoPre, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

        // The demo request is HTML-encoded before it is wrapped in italics, so its text shows as
        // written rather than being read as markup. The course name is handled the same way for
        // authors.
        sTemporaryResponseBodyWriteThroughText = "<i>" + HttpUtility.HtmlEncode(sDemoRequest) + "</i>.";
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, true, responseBodyArrayList);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordDemoPost, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }
    else if (iPurpose == iTICKET_PASSWORD_AUTHOR)
        {
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordAuthorPre, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

        sTemporaryResponseBodyWriteThroughText = "<i>" + HttpUtility.HtmlEncode(sDemoCourseName) + "</i>.";
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, true, responseBodyArrayList);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSelectNameAndPasswordAuthorPost, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor1,
      "",
      responseBodyArrayList);

    BeginHtmlTableRow(responseBodyArrayList);
    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

    // The name field is labelled User Name directly rather than through the translation table, and
    // its input is named SerfName.
    AppendHtmlField("User Name", 1, "SerfName", sSerfNameSeeder, 20, 50, true, responseBodyArrayList);

    responseBodyArray = "</td></tr></table></center>";
    responseBodyArrayList.Add(responseBodyArray);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketTypeChosenPassword, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    BeginHtmlSizedTable(true, 1, 0, 7, 0,
      "",
      sColor1,
      "",
      responseBodyArrayList);

    BeginHtmlTableRow(responseBodyArrayList);
    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordPrompt, userHash, responseBodyArrayList);
    // Both password inputs share one prompt and take up to 16 characters;
    // UserSelectedNameAndPassword requires them to be equal.
    AppendHtmlField(sTemporaryResponseBodyWriteThroughText, 2, "Password1", "", 16, 16, true, responseBodyArrayList);
    AppendHtmlField(sTemporaryResponseBodyWriteThroughText, 2, "Password2", "", 16, 16, true, responseBodyArrayList);

    responseBodyArray = "</td></tr></table></center>";
    responseBodyArrayList.Add(responseBodyArray);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketRememberPassword, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    AppendHtmlCenterStartTag(responseBodyArrayList);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordButtonName, userHash, responseBodyArrayList);
    AppendHtmlSubmitButton(sTemporaryResponseBodyWriteThroughText, 3, false, responseBodyArrayList);

    // Type 3 fields carry values without a visible label, and a null DemoRequest or DemoCourseName
    // is passed on as it is.
    AppendHtmlField(null, 3, "Ticket", sTicket, 0, 0, false, responseBodyArrayList);
    string sTempPurpose = "" + iPurpose;
    AppendHtmlField(null, 3, "Purpose", sTempPurpose, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "DemoRequest", sDemoRequest, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "DemoCourseName", sDemoCourseName, 0, 0, false, responseBodyArrayList);

    AppendHtmlCenterStopTag(responseBodyArrayList);

    responseBodyArray = "</td></tr>\r";
    responseBodyArrayList.Add(responseBodyArray);

    ConcludeHtmlTable(responseBodyArrayList, true);
    }

/// <summary>
/// Claims the ticket's Users row. It checks the posted fields, requires matching passwords and an
/// unused user name, then stores the name with a new salt and hash. On success a fresh logon page
/// is drawn so the user can log on with the new credentials.
/// </summary>
public void UserSelectedNameAndPassword(Hashtable userHash, ArrayList responseBodyArrayList)
    {
    string sTemporaryResponseBodyWriteThroughText = "";
    HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
    string sSerfName = Request["SerfName"];
    string sPassword1 = Request["Password1"];
    string sPassword2 = Request["Password2"];
    string sTicket = Request["Ticket"];
    string sPurpose = Request["Purpose"];
    string sDemoRequest = Request["DemoRequest"];
    string sDemoCourseName = Request["DemoCourseName"];

    // Convert.ToInt32 returns 0 for a null Purpose and throws for non-numeric text. Since 0 fits
    // none of the purposes, blank fields then lead to the click-back message.
    int iPurpose = System.Convert.ToInt32(sPurpose);
    if (sPassword1 == null || sPassword1.CompareTo("") == 0
      || sPassword2 == null || sPassword2.CompareTo("") == 0
      || sSerfName == null || sSerfName.CompareTo("") == 0)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordNotAcceptedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordNotAcceptedIncomplete, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        // Purpose 1 redraws an empty ticket form that posts to TicketValidation; other purposes
        // only ask the user to go back.
        if (iPurpose == 1)
            {
            sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPleaseScrollTryAgain, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            BeginHtmlForm("post", true, cs.sMyIPAddress
              + "/Default.aspx?TicketValidation",
              responseBodyArrayList);

            AppendHtmlDivider(3, userHash, responseBodyArrayList);

            DisplayTicketFormGuts("", "", "", userHash, responseBodyArrayList);
            }
        else
            {
            sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPleaseClickBackTryAgain, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    // Unequal passwords redraw the selection form with the chosen name and all hidden values
    // carried over.
    if (sPassword1.CompareTo(sPassword2) != 0)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordNotAcceptedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketPasswordNotAcceptedNotMatching, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        BeginHtmlForm("post", true, cs.sMyIPAddress
          + "/Default.aspx?UserSelectedNameAndPassword",
          responseBodyArrayList);

        AppendHtmlDivider(3, userHash, responseBodyArrayList);

        DisplaySelectSerfNameAndPasswordGuts(iPurpose, sSerfName, sTicket, sDemoRequest, sDemoCourseName, userHash, responseBodyArrayList);
        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    // A user name is accepted only if no Users row already has it, compared in the stored encoded
    // form.
    string dbStatement = "Select * from Users"
      + " where Serfname = '" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'"
      ;
    SqlDataReader dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

    if (dataReader != null)
        {
        // An existing row means the name is taken, and the form is redrawn with the same values so
        // the user can pick another.
        if (dataReader.Read())
            {
            BeginHtmlFile(responseBodyArrayList, true, userHash);
            SuppressDefaultMenuBar(userHash);
            SuppressDefaultBanner(userHash);
            SuppressDefaultTrailer(userHash);

            sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSerfNameNotUniqueHeading, userHash, responseBodyArrayList);
            AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketSerfNameNotUniqueText, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            BeginHtmlForm("post", true, cs.sMyIPAddress
              + "/Default.aspx?UserSelectedNameAndPassword",
              responseBodyArrayList);

            AppendHtmlDivider(3, userHash, responseBodyArrayList);

            DisplaySelectSerfNameAndPasswordGuts(iPurpose, sSerfName, sTicket, sDemoRequest, sDemoCourseName, userHash, responseBodyArrayList);
            ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

            return;
            }
        dataReader.Close();
        }
    else
        {
        // A null reader is reported as a name problem, with no form to retry.
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNameProblemHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNameProblemText, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    // A fresh 10-character salt is made and hashed with the first password. The Password column
    // receives the salt and Hash receives the hash, which is why Exec matches such accounts on
    // Hash.
    string sSalt = CreateSalt(10);
    string sHashOfSaltAndPassword = CreatePasswordHash(sPassword1, sSalt);

    dbStatement = "update Users"
      + " set SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'"
      + ", Password = '" + sSalt + "'"
      + ", Hash = '" + sHashOfSaltAndPassword + "'"
      + " where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "'"
      + " and (SerfName is null or SerfName = '')"
      ;
    // The update touches only a row whose ticket matches and whose SerfName is still null or
    // empty, so a ticket claimed in the meantime changes 0 rows.
    int iRowsEffected = SubmitSQLExecuteNonQuery(dbStatement, userHash);
    // If zero rows changed, the update is retried with the dashless form of an 11-character
    // ticket, mirroring TicketValidation.
    if (iRowsEffected == 0)
        {
        //
        // Copy and paste silently fixes this kind of ticket field dash
        // problem all too often, so fix it here as well.
        //
        if (11 == sTicket.Length
          && '-' == sTicket[3]
          && '-' == sTicket[6])
            {
            string sHackTicket = sTicket.Substring(0, 3)
              + sTicket.Substring(4, 2)
              + sTicket.Substring(7);
            int iTempIndex = sHackTicket.IndexOf('-');
            if (-1 == iTempIndex)
                {
                dbStatement = "update Users"
                  + " set SerfName = '" + ConvertCriticalCharsToHtmlHexCodes(sSerfName) + "'"
                  + ", Password = '" + sSalt + "'"
                  + ", Hash = '" + sHashOfSaltAndPassword + "'"
                  + " where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sHackTicket) + "'"
                  + " and (SerfName is null or SerfName = '')"
                  ;
                iRowsEffected = SubmitSQLExecuteNonQuery(dbStatement, userHash);
                }
            }
        }

    // Still zero rows after the retry draws the registration-problem page, with nothing changed in
    // Users.
    if (iRowsEffected == 0)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNameProblemRegisteringHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sTemporaryResponseBodyWriteThroughText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNameProblemRegisteringText, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

        return;
        }

    // On success, userHash is reset (keeping session variables) and a logon page is drawn. An
    // accepted message sits above a logon form that posts to Default.aspx?HomePage.
    ClearUserHashPreservingSessionVariables(userHash, responseBodyArrayList);
    FillHashWithCriticalStyleValues(userHash);
    States dummysc = new States();

    FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
    BeginHtmlFile(responseBodyArrayList, true, userHash);
    SuppressDefaultMenuBar(userHash);
    SuppressDefaultBanner(userHash);
    SuppressDefaultTrailer(userHash);

    BeginHtmlForm("post", true, cs.sMyIPAddress
      + "/Default.aspx?HomePage",
      responseBodyArrayList);

    sTemporaryResponseBodyWriteThroughText = GetTranslatedOrDefaultText(cs.TRANS_TicketNamePasswordAccepted, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
    AppendHtmlLogonForm(true, false, userHash, responseBodyArrayList);
    ConcludeHtmlFile(true, true, 3, userHash, responseBodyArrayList);
    }

/// <summary>
/// Returns the trimmed Frameset value of a style, or an empty string when the style has none. A
/// value starting with ~~file~~ is replaced by what GetSegmentsFromLongStringIntoString returns for
/// the text after those eight characters. Example: ~~file~~abc passes abc.
/// </summary>
public string GetFramesetForStyle(int iCurrentStyle, Hashtable userHash, ArrayList responseBodyArrayList)
    {
    string sReturnedValue = "";
    string dbStatement = "Select Value from Styles"
      + " where StyleID = " + iCurrentStyle + " and "
      + "Parameter = 'Frameset'"
      ;
    object returnedValue = SubmitSqlExecuteScalar(dbStatement, userHash);
    if (returnedValue != null)
        {
        sReturnedValue = (string)returnedValue;
        sReturnedValue = sReturnedValue.Trim();
        }
    if (sReturnedValue.StartsWith("~~file~~"))
        {
        sReturnedValue = GetSegmentsFromLongStringIntoString(sReturnedValue.Substring(8), false, userHash, responseBodyArrayList);
        }
    return sReturnedValue;
    }

/// <summary>
/// Draws a Log Out button that posts back to the control named by sUniqueID with the argument
/// logout; the label is fixed, not translated.
/// </summary>
public void DisplayLogoutButtonForLogoutControl(string sUniqueID,
  Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    string sDisplayedMessage = "Log Out";
    AppendHtmlSubmitButtonForPostback(sDisplayedMessage, false, sUniqueID, "logout", responseBodyArrayList);
    }

/// <summary>
/// Draws the form for requesting a password reset e-mail. As a standalone page it is framed with
/// style 0, then with the portal's style when PortalID is known; as a control, only the dialog is
/// appended to the caller's page. HandleForgotPasswordForm reads the Email input through
/// Default.aspx?ResetPassword.
/// </summary>
public void DisplayForgotPasswordForm(Hashtable userHash, HttpRequest Request, HttpResponse Response, bool bThisIsForgotPasswordControl,
  ArrayList responseBodyArrayList)
    {
    if (!bThisIsForgotPasswordControl)
        {
        int iMyStyle = -1;
        int iPortalID = -1;
        if (userHash.ContainsKey("PortalID"))
            {
            iPortalID = (int)userHash["PortalID"];
            // GetStyleOfPortalID supplies the portal's own style, which is applied after the page
            // has begun, on top of the style 0 values.
            iMyStyle = GetStyleOfPortalID(iPortalID, userHash, responseBodyArrayList);
            }

        FillHashWithCriticalStyleValues(userHash);
        FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);
        if (iMyStyle != -1)
            {
            FillHashWithStyleParameters(iMyStyle, userHash, userHash, responseBodyArrayList);
            }
        HtmlLinkInAnyStyleSheets(userHash, responseBodyArrayList);

        // ID and Level are supplied only when absent, so helpers that read them do not meet a
        // missing key, while an existing session's values are kept.
        if (!userHash.ContainsKey("ID")){ userHash.Add("ID", -99999); }
        if (!userHash.ContainsKey("Level")){ userHash.Add("Level", 5); }
        }

    AppendHtmlTransparentSpacer(32, userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);

    if (!bThisIsForgotPasswordControl)
        {
        // Only the standalone page opens its own form; a control relies on the form of its host
        // page.
        BeginHtmlForm("post", false, cs.sMyIPAddress
          + "/Default.aspx?ResetPassword",
          responseBodyArrayList);
        }

    string sTemporaryResponseBodyWriteThroughText = "<span class=\"SystemHeading3\">Forgotten Password Request</span>";
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogLeft", userHash, responseBodyArrayList);

    sTemporaryResponseBodyWriteThroughText = "If you forgot your "
      + "password, please enter "
      + "the e-mail address associated "
      + "with your account into the "
      + "blank below and then press the "
      + "Reset Password button. "
      + "We'll send you an e-mail "
      + "with instructions for "
      + "resetting your password. "
      + "Be sure to check your "
      + "junk or spam folder if "
      + "you don't receive our email "
      + "soon. "
      + "You will have 15 minutes "
      + "to reset your password.";
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);

    AppendHtmlField("", 1, "Email", "", 60, 120, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);

    AppendHtmlSubmitButton("Reset Password", false, responseBodyArrayList);

    // The two closes end the inner dialog table and then the outer bounding table.
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);

    if (!bThisIsForgotPasswordControl)
        {
        ConcludeHtmlForm(false, responseBodyArrayList);
        }
    } // DisplayForgotPasswordForm()

/// <summary>
/// Looks up accounts by the typed address and e-mails one reset link per matching account. Each key
/// is recorded with a timestamp in ForgottenPasswords, and a result page is then drawn. Any
/// exception while building or sending the mail is caught, and its text is shown instead of the
/// success message.
/// </summary>
public void HandleForgotPasswordForm(Hashtable userHash, HttpRequest Request, HttpResponse Response, bool bThisIsForgotPasswordControl,
  ArrayList responseBodyArrayList)
    {
    //
    // Fit the host name in.  Sometimes it is not present; whatever they type in here will be self-referencing.
    //
    string userHostAddress = Request.UserHostAddress + "/" + Request.UserHostName;
    if (userHostAddress.Length > 99){ userHostAddress = userHostAddress.Substring(0, 99); }

    ArrayList userFirstNames = new ArrayList();
    ArrayList userLastNames = new ArrayList();
    ArrayList userSerfNames = new ArrayList();
    ArrayList userTypes = new ArrayList();
    string userFirstName = "";
    string userLastName = "";
    string userSerfName = "";
    int userType = -1;

    SqlDataReader dataReader = null;

    string dbStatement = "";
    string email = Request["Email"];
    // The typed text is matched against both Email and Ticket, and every matching row is
    // collected. One address shared by several accounts therefore produces several reset links in
    // one message.
    if (email != null && email.Trim().Length > 0)
        {
        dbStatement = "Select * from Users"
          + " where Email"
          + " = '" + ConvertCriticalCharsToHtmlHexCodes(email) + "'"
          + " or Ticket"
          + " = '" + ConvertCriticalCharsToHtmlHexCodes(email) + "'"
          ;
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

        if (dataReader != null)
            {
            while (dataReader.Read())
                {
                userFirstName = (string)dataReader["FirstName"];
                userFirstName = ConvertHtmlHexCodesToChars(userFirstName.Trim(), false);
                userFirstNames.Add(userFirstName);
                userLastName = (string)dataReader["LastName"];
                userLastName = ConvertHtmlHexCodesToChars(userLastName.Trim(), false);
                userLastNames.Add(userLastName);
                userSerfName = (string)dataReader["SerfName"];
                userSerfName = ConvertHtmlHexCodesToChars(userSerfName.Trim(), false);
                userSerfNames.Add(userSerfName);
                userType = (short)dataReader["UserType"];
                userTypes.Add(userType);
                }
            dataReader.Close();
            }
        }

    bool tooManyTries = false;
    string httpResult = "";
    if (userFirstNames.Count > 0 && !tooManyTries)
        {
        try
            {
            // The reply address is the instructor of the current course (Course, else
            // PortalCourseID). It falls back to the administrator address from settings, then to a
            // fixed literal when both are empty.
            int userFortmattingYouther = -1;
            if (userHash.ContainsKey("Course"))
                {
                userFortmattingYouther = (int)userHash["Course"];
                }
            else if (userHash.ContainsKey("PortalCourseID"))
                {
                userFortmattingYouther = (int)userHash["PortalCourseID"];
                }

            int teacherID = GetInstructorIDofCourse(userFortmattingYouther, userHash, responseBodyArrayList);
            string classFromAddress = GetEmailFromUserID(teacherID, userHash, responseBodyArrayList);
            if (classFromAddress.Length == 0)
                {
                classFromAddress = ConvertHtmlHexCodesToChars(cs.sSysadminEmailAddress, false);
                }
            if (classFromAddress.Length == 0)
                {
                classFromAddress = "Sysadmin@server.com";
                }

            SmtpClient smtpService			                 =
                new SmtpClient(cs.sSmtpServer);

            // Credentials are set only when both the SMTP user name and password are configured;
            // otherwise the client keeps its default credentials.
            if (cs.sSmtpUserName.Length > 0
              && cs.sSmtpPassword.Length > 0)
                {
                NetworkCredential proofOfCorporeality			 = 
                    new NetworkCredential(cs.sSmtpUserName, cs.sSmtpPassword);
                smtpService.UseDefaultCredentials = false;
                smtpService.Credentials = proofOfCorporeality;
                }

            MailAddress networkFromAddress = null;
            // With a server From address configured, mail comes from it and replies go to the
            // course address through Reply-To; otherwise the course address is the sender.
            if (cs.sServerEmailFromAddress.Length > 0)
                {
                networkFromAddress = new MailAddress(cs.sServerEmailFromAddress);
                }
            else
                {
                networkFromAddress = new MailAddress(classFromAddress);
                }
            // MailAddress throws FormatException for a malformed address, and the catch below
            // turns that into the message shown to the user.
            MailAddress userToAddress = new MailAddress(email);
            MailMessage helpfulMessage	    =
                new MailMessage(networkFromAddress, userToAddress);
            if (cs.sServerEmailFromAddress.Length > 0)
                {
                helpfulMessage.Headers["Reply-To"] = classFromAddress;
                }

            helpfulMessage.Subject			=
                "Reset Forgotten Password";

            // Before new keys are stored, pending rows are deleted for the SerfName left by the
            // collection loop, which is the last matched account's name.
            dbStatement = "delete from ForgottenPasswords"
              + " where SerfName = '"
              + ConvertCriticalCharsToHtmlHexCodes(userSerfName.ToString()) + "'"
              ;
            SubmitSQLExecuteNonQuery(dbStatement, userHash);

            JavaDate sudo = new JavaDate();
            // One timestamp in milliseconds is used for every key sent in this message.
            // DisplayResetPasswordForm and changeForgottenPassword compare it with the current
            // time minus 900000.
            long time = sudo.getTime();

            string fullMessage = "You asked to reset your Serf password. To do so, follow the reset link, which will be valid for 15 minutes.\r\r";

            // Each account gets its own key and link, and DisplayResetPasswordForm strips the
            // resetPassword prefix from the command to recover the key. Example: key XYZ gives
            // Default.aspx?resetPasswordXYZ.
            for (int ii = 0; ii < userFirstNames.Count; ii++)
                {
                userSerfName = (string)userSerfNames[ii];
                fullMessage = fullMessage + "User Name: "
                  + ConvertHtmlHexCodesToChars(userSerfName, false) + "\r";
                string saltyKey = CreateSalt(10);
                string resetURL = cs.sMyIPAddress + "/Default.aspx?resetPassword" + saltyKey;
                fullMessage = fullMessage + "Password: <a href=\""
                  + resetURL
                  + "\">"
                  + "reset link"
                  + "</a>"
                  + "\r\r"
                  ;

                // As in Exec, a 0 identity is requested once more and the second result is kept.
                int iForgottenPasswordID = GetIdentityForColumnInTable("ForgottenPasswords", "ForgottenPasswordID", userHash, responseBodyArrayList);
                if (iForgottenPasswordID == 0)
                    {
                    //
                    // Upon occasion, GetIdentityForColumnInTable(...)
                    //
                    // fails to positively identify that the table already has the identity column.
                    //
                    iForgottenPasswordID = GetIdentityForColumnInTable("ForgottenPasswords", "ForgottenPasswordID", userHash, responseBodyArrayList);
                    }

                // Columns are filled by position: ID, encoded e-mail, encoded client address,
                // creation time, key, and encoded SerfName.
                dbStatement = "Insert into ForgottenPasswords values("
                  + iForgottenPasswordID
                  + ", '" + ConvertCriticalCharsToHtmlHexCodes(email)
                  + "', '" + ConvertCriticalCharsToHtmlHexCodes(userHostAddress)
                  + "', '" + time
                  + "', '" + saltyKey
                  + "', '" + ConvertCriticalCharsToHtmlHexCodes(userSerfName)
                  + "')"
                  ;
                // Each row is inserted before the mail is sent, so a send failure still leaves the
                // stored keys.
                SubmitSQLExecuteNonQuery(dbStatement, userHash);
                }

            helpfulMessage.Body				=
                fullMessage;

            helpfulMessage.IsBodyHtml		=
                true;

            // The message is sent once, after all links are added, and IsBodyHtml makes the reset
            // anchors appear as links.
            smtpService.Send(helpfulMessage);
            }
        catch(Exception exc)
            {
            // The exception's full ToString text, stack trace included, becomes the result shown
            // on the page.
            httpResult = "There was a problem sending e-mail to the address you provided. "
              + "The error message is:<p>"
              + exc.ToString()
              + "<p>If you keep having"
              + " this problem, please contact your server administrator.";
            }
        }

    // The standalone case gets the same page framing as DisplayForgotPasswordForm.
    if (!bThisIsForgotPasswordControl)
        {
        int iMyStyle = -1;
        int iPortalID = -1;
        if (userHash.ContainsKey("PortalID"))
            {
            iPortalID = (int)userHash["PortalID"];
            iMyStyle = GetStyleOfPortalID(iPortalID, userHash, responseBodyArrayList);
            }

        FillHashWithCriticalStyleValues(userHash);
        FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
        BeginHtmlFile(responseBodyArrayList, true, userHash);
        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);
        if (iMyStyle != -1)
            {
            FillHashWithStyleParameters(iMyStyle, userHash, userHash, responseBodyArrayList);
            }
        HtmlLinkInAnyStyleSheets(userHash, responseBodyArrayList);

        if (!userHash.ContainsKey("ID")){ userHash.Add("ID", -99999); }
        if (!userHash.ContainsKey("Level")){ userHash.Add("Level", 5); }
        }

    AppendHtmlTransparentSpacer(32, userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);

    string sTemporaryResponseBodyWriteThroughText = "<span class=\"SystemHeading3\">Forgotten Password Results</span>";
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    if (tooManyTries)
        {
        BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("SystemDialogLeft", userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = "You have requested too often that logon information be e-mailed to you. ";
        sTemporaryResponseBodyWriteThroughText = "Please wait patiently for the messages to arrive in your inbox. ";
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }
    else if (httpResult.Length > 0)
        {
        // A caught send error takes precedence over the success text.
        BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("SystemDialogLeft", userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, httpResult, false, responseBodyArrayList);
        }
    else if (userFirstNames.Count > 0)
        {
        // Shown whenever at least one account matched and no error was caught.
        BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("SystemDialogLeft", userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = "The server has just now sent you an e-mail message "
          + "containing a password reset option. "
          + "This message should appear in your e-mail inbox shortly. "
          + "After you receive this e-mail message, you can use "
          + "the information it contains to log on."
          ;
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }
    else
        {
        // Also shown for a blank or missing Email, since nothing was looked up.
        BeginHtmlRowWithStyle("SystemDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("SystemDialogLeft", userHash, responseBodyArrayList);
        sTemporaryResponseBodyWriteThroughText = "The e-mail address you entered on the Forgot Password "
          + "screen "
          + "was invalid. "
          + "Please click your browser's Back button "
          + "to try again."
          ;
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sTemporaryResponseBodyWriteThroughText, false, responseBodyArrayList);
        }

    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    } // HandleForgotPasswordForm()

/// <summary>
/// Opened from the e-mailed link. It recovers the key from the command and looks it up in
/// ForgottenPasswords; if the key is found and no older than fifteen minutes, a form for the new
/// password is shown that posts to changeForgottenPassword. An unknown key gets an unauthorized
/// message, and an old one gets a time-expired message.
/// </summary>
public void DisplayResetPasswordForm(string sCommand, HttpRequest Request,
  HttpResponse Response, Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    FillHashWithCriticalStyleValues(userHash);
    FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
    BeginHtmlFile(responseBodyArrayList, true, userHash);
    SuppressDefaultMenuBar(userHash);
    SuppressDefaultBanner(userHash);
    SuppressDefaultTrailer(userHash);

    HtmlLinkInAnyStyleSheets(userHash, responseBodyArrayList);

    // sCommand begins with resetPassword, and the rest is the key. Example: resetPasswordXYZ gives
    // XYZ. A command shorter than the prefix makes Substring throw.
    string skeyFromURL = sCommand.Substring("resetPassword".Length);

    string sSerfNameFromForgottenPasswords = "";
    string sTimeCreatedFromForgottenPasswords = "";

    // The key is compared as stored, with single quotes doubled, and is not run through the
    // hex-code encoding used for names.
    string dbStatement = "select SerfName, TimeCreated from ForgottenPasswords"
      + " where SaltyKey = '" + skeyFromURL.Replace("'", "''") + "'"
      ;
    SqlDataReader dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);

    if (dataReader != null)
        {
        // If several rows shared a key, the last row read decides the name and time.
        while (dataReader.Read())
            {
            sSerfNameFromForgottenPasswords = (string)dataReader["SerfName"];
            if (sSerfNameFromForgottenPasswords != null)
                {
                sSerfNameFromForgottenPasswords = sSerfNameFromForgottenPasswords.Trim();
                }
            else
                {
                sSerfNameFromForgottenPasswords = "";
                }

            sTimeCreatedFromForgottenPasswords = (string)dataReader["TimeCreated"];
            if (sTimeCreatedFromForgottenPasswords != null)
                {
                sTimeCreatedFromForgottenPasswords = sTimeCreatedFromForgottenPasswords.Trim();
                }
            else
                {
                sTimeCreatedFromForgottenPasswords = "";
                }
            }
        dataReader.Close();
        }

    if (sSerfNameFromForgottenPasswords != "")
        {
        // Fifteen minutes in milliseconds is 900,000.
        JavaDate nowMillis = new JavaDate();
        long nowMillisLong = nowMillis.getTime();
        long expGraceMillis = nowMillisLong - 900000L;
        // TimeCreated is stored as text and parsed with Convert.ToInt64. Example: a link created
        // at T and viewed at T plus 901000 milliseconds has T below now minus 900000, so it has
        // expired; exactly 900000 later, it is still accepted.
        long forgottenPasswordMillis = System.Convert.ToInt64(sTimeCreatedFromForgottenPasswords);
        if (forgottenPasswordMillis < expGraceMillis)
            {
            BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

            BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Time Expired", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "More than fifteen minutes passed and the time limit expired.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            return;
            }

        ArrayList userFirstNames = new ArrayList();
        ArrayList userLastNames = new ArrayList();
        ArrayList userTypes = new ArrayList();
        string userFirstName = "";
        string userLastName = "";
        int userType = -1;

        dbStatement = "Select * from Users"
          + " where SerfName"
          + " = '" + ConvertCriticalCharsToHtmlHexCodes(sSerfNameFromForgottenPasswords) + "'"
          ;
        dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
        if (dataReader != null)
            {
            while (dataReader.Read())
                {
                userFirstName = (string)dataReader["FirstName"];
                userFirstName = ConvertHtmlHexCodesToChars(userFirstName.Trim(), false);
                userFirstNames.Add(userFirstName);
                userLastName = (string)dataReader["LastName"];
                userLastName = ConvertHtmlHexCodesToChars(userLastName.Trim(), false);
                userLastNames.Add(userLastName);
                userType = (short)dataReader["UserType"];
                userTypes.Add(userType);
                }
            dataReader.Close();
            }

        if (sSerfNameFromForgottenPasswords != "")
            {
            // The form carries SerfName and the key as hidden fields, and changeForgottenPassword
            // checks both against ForgottenPasswords again when the form is posted.
            BeginHtmlForm("post", true, cs.sMyIPAddress
              + "/Default.aspx?changeForgottenPassword",
              responseBodyArrayList);

            AppendHtmlTransparentSpacer(32, userHash, responseBodyArrayList);
            BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

            BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Change Forgotten Password", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "Type your new password into both of the blanks provided, then press the Change button.", true, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "In order for your password to be changed, what you type into these blanks must match.", true, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
            AppendHtmlField("New Password", 1, "P"
              , 2, "Password1", null, 10, 16, true, responseBodyArrayList);
            AppendHtmlField("Retype New Password", 2, "2"
              , 2, "Password2", null, 10, 16, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "SerfName", sSerfNameFromForgottenPasswords, 0, 0, true, responseBodyArrayList);
            AppendHtmlField(null, 3, "SaltyKey", skeyFromURL, 0, 0, true, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            return;
            }
        else
            {
            BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

            BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
            BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
            AppendHtmlHeading("Unauthorized Access", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "Credentialing does not permit access in this manner.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
            return;
            }
        }

    // Reached when no row matched the key: the unauthorized message is shown and no form.
    BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
    BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
    AppendHtmlHeading("Unauthorized Access", true, false, 2, userHash, responseBodyArrayList);
    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "Credentialing does not permit access in this manner.", true, responseBodyArrayList);
    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    } // DisplayResetPasswordForm()

/// <summary>
/// Sets a new password after a reset link. Both fields must be filled and equal, and the posted key
/// must still be on file, no older than 900000 milliseconds and issued for the posted SerfName. A
/// Users row must also exist for that name. A new salt and hash then replace the old ones, and the
/// key row is deleted.
/// </summary>
public void changeForgottenPassword(string sCommand, HttpRequest Request,
  HttpResponse Response, Hashtable userHash,
  ArrayList responseBodyArrayList)
    {
    string sSerfName = Request["SerfName"];
    string sPassword1 = Request["Password1"];
    string sPassword2 = Request["Password2"];

    bool bIssueWithPasswords = false;
    // Blank fields are noted now but reported after the page and dialog tables are opened, so
    // every outcome shares the same framing.
    if (sPassword1 == null || sPassword1.Length == 0
      || sPassword2 == null || sPassword2.Length == 0)
        {
        bIssueWithPasswords = true;
        }

    FillHashWithCriticalStyleValues(userHash);
    FillHashWithStyleParameters(0, userHash, userHash, responseBodyArrayList);
    BeginHtmlFile(responseBodyArrayList, true, userHash);
    SuppressDefaultMenuBar(userHash);
    SuppressDefaultBanner(userHash);
    SuppressDefaultTrailer(userHash);

    HtmlLinkInAnyStyleSheets(userHash, responseBodyArrayList);

    AppendHtmlTransparentSpacer(32, userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemBoundingTableLeft", userHash, responseBodyArrayList);

    BeginHtmlTableWithStyle("SystemDialog", userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("SystemDialogCenter", userHash, responseBodyArrayList);

    if (bIssueWithPasswords)
        {
        BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
        AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "You left a field blank on the change password page.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        return;
        }

    // Mismatched entries stop here without touching the key, so the same link works again while
    // its fifteen minutes last.
    if (sPassword1.ToString().CompareTo(sPassword2.ToString()) != 0)
        {
        BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
        AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "The passwords you entered did not match, so the password wasn’t changed. " +
                "To try again, please click the reset link in the Forgotten Password email again. " +
                "This must be done within 15 minutes of your original request.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        return;
        }

    // The spacer table opened here is closed on both remaining exits.
    BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);

    //
    // The reset key from the e-mailed link must still be on file, unexpired, and issued for this SerfName.
    //
    string sKey = Request["SaltyKey"];
    bool bResetKeyValid = false;
    if (sKey != null && sKey.Length > 0)
        {
        string sKeySerfName = null;
        string sKeyTimeCreated = null;
        string keyStatement = "select SerfName, TimeCreated from ForgottenPasswords"
          + " where SaltyKey = '" + sKey.Replace("'", "''") + "'"
          ;
        SqlDataReader keyReader = SubmitSqlExecuteReader(keyStatement, true, userHash);
        if (keyReader != null)
            {
            if (keyReader.Read())
                {
                // as string yields null for a DBNull column, so a missing name or time fails the
                // check below instead of throwing.
                sKeySerfName = keyReader["SerfName"] as string;
                sKeyTimeCreated = keyReader["TimeCreated"] as string;
                }
            keyReader.Close();
            }

        long keyMillis = 0L;
        if (sKeySerfName != null
          && sKeyTimeCreated != null
          && long.TryParse(sKeyTimeCreated.Trim(), out keyMillis))
            {
            JavaDate keyNow = new JavaDate();
            // The boundary is inclusive: a key exactly 900000 milliseconds old still passes,
            // matching DisplayResetPasswordForm, which rejects only strictly older keys. Names are
            // compared after trimming, with a missing SerfName counting as empty.
            if (keyMillis >= keyNow.getTime() - 900000L
              && sKeySerfName.Trim() == (sSerfName ?? "").Trim())
                {
                bResetKeyValid = true;
                }
            }
        }

    int iuserID = 0;
    string dbStatement = "";
    // Users are looked up only for a valid key; otherwise iuserID stays 0 and the failure message
    // below is shown.
    if (bResetKeyValid)
    {
    dbStatement = "select UserID"
    + " from Users"
    + " where SerfName = '" + (sSerfName ?? "").Replace("'", "''") + "'"
    ;
    SqlDataReader dataReader = SubmitSqlExecuteReader(dbStatement, true, userHash);
    if (dataReader.Read())
    {
        iuserID = (int)dataReader["UserID"];
    }
    dataReader.Close();
    }

    // A value of 0 covers both an invalid key and a name with no Users row.
    if (iuserID == 0)
        {
        AppendHtmlHeading("Password Change Failed", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        string sDisplayedMessage = "Credentials do not permit this action.";
        AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sDisplayedMessage, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
        return;
        }

    // A new salt is made each time, so the stored hash changes even when the same password is
    // chosen again.
    string sSalt = CreateSalt(10);
    string sHashOfSaltAndPassword = CreatePasswordHash(sPassword1, sSalt);

    dbStatement = "update Users"
    + " set Password = '" + sSalt + "'"
    + ", Hash = '" + sHashOfSaltAndPassword + "'"
    + " where UserID = " + iuserID
    ;
    SubmitSQLExecuteNonQuery(dbStatement, userHash);

    // The key row is deleted after the password is saved, so each link works for one change only.
    // sKey is non-null here because a valid key required it.
    dbStatement = "delete from ForgottenPasswords"
    + " where SaltyKey = '" + sKey.Replace("'", "''") + "'"
    ;
    SubmitSQLExecuteNonQuery(dbStatement, userHash);
    AppendHtmlHeading("Password Changed", true, false, 2, userHash, responseBodyArrayList);
    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, "Your password has been changed; be sure to remember it.", true, responseBodyArrayList);
    // The log-on link points to Default.aspx at cs.sMyIPAddress.
    string sDisplayedMessage2 = "Follow this link to <a href=\"" + cs.sMyIPAddress + "/Default.aspx\">log on</a> using your new password.";
    AppendHtmlText("", cs.SCREENTEXTCOLOR, userHash, sDisplayedMessage2, true, responseBodyArrayList);
    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    ConcludeHtmlColumRowAndTable(userHash, responseBodyArrayList);
    } // changeForgottenPassword()
    }
    }
