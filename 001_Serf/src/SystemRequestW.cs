/*
 * Handles self-service account requests. autoRequestLogon reads the posted name, e-mail, place,
 * position, address, license and Request fields through the HttpRequest held in userHash. It
 * checks them, rejects duplicate active requests and enforces a per-request user limit kept in the
 * DemoRequests table. It then creates a Users row with a ticket no other user holds, adds that
 * user to the roster configured for the request, and records the request. Last, it shows the
 * name-and-password selection form. displayRequestJumpstartAuthorLogonForm renders an entry form
 * whose field names are the ones autoRequestLogon reads. Both methods build their page by
 * appending HTML to responseBodyArrayList.
 */
using System;
using System.Web;
using Serf;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
  {
  public partial class SystemRequest : Utility
    {
    /// <summary>
    /// Runs its checks in a fixed order: required fields, e-mail shape, duplicate request, user
    /// limit. Then it runs its writes: ticket, Users row, roster, DemoRequests row. The first
    /// failing check writes a complete error page and returns. Some later failures (identity 0,
    /// empty roster ID, failed roster or DemoRequests insert) return without this method adding
    /// anything to responseBodyArrayList.
    /// </summary>
    public void autoRequestLogon(Hashtable userHash, ArrayList responseBodyArrayList)
      {
      string        s;
      string        sql;
      int           nRetVal;
      object        result;
      string        tabularColumnCellPadding;

      tabularColumnCellPadding =  (string)userHash["ColCellPadding"];
      if (tabularColumnCellPadding != null && 
          tabularColumnCellPadding.CompareTo("") != 0)
        Convert.ToInt32(tabularColumnCellPadding);

      // HttpRequest's indexer searches the query string, form, cookies and server variables in
      // turn, so each field below can arrive by GET or POST.
      HttpRequest request = (HttpRequest)userHash["HttpRequest"];
      string        Course_FirstName;
      string        Course_LastName; 
      string        Course_Email; 
      string        Course_Place; 
      string        Course_Position; 
      string        Course_Street; 
      string        Course_City; 
      string        Course_State; 
      string        Course_Zip; 
      string        Course_License;
      string        sCourse_Request;

      Course_FirstName = (string)request["FirstName"];
      Course_LastName  = (string)request["LastName"];
      Course_Email     = (string)request["Email"];
      Course_Place     = (string)request["Place"];
      Course_Position  = (string)request["Position"];
      Course_Street    = (string)request["Street"];
      Course_City      = (string)request["City"];
      Course_State     = (string)request["State"];
      Course_Zip       = (string)request["Zip"];
      Course_License   = (string)request["License"];
      // Request is not part of the check below, yet later steps call ToLower on it, so it must be
      // present in the request.
      sCourse_Request  = (string)request["Request"];

      // License is only tested for null, so an empty license code passes while every other field
      // must be non-empty. For example, a post with License="" and all other fields filled goes on
      // to the e-mail check.
      if (Course_FirstName == null || Course_FirstName.CompareTo("") == 0 ||
        Course_LastName == null || Course_LastName.CompareTo("") == 0 ||
        Course_Email == null || Course_Email.CompareTo("") == 0 ||
        Course_Place == null || Course_Place.CompareTo("") == 0 ||
        Course_Position == null || Course_Position.CompareTo("") == 0 ||
        Course_License == null ||
        Course_Street == null || Course_Street.CompareTo("") == 0 ||
        Course_City == null || Course_City.CompareTo("") == 0 ||
        Course_State == null || Course_State.CompareTo("") == 0 ||
        Course_Zip == null || Course_Zip.CompareTo("") == 0)
        {
        // Each error page repeats this sequence: open the file, suppress menu bar, banner and
        // trailer, add a heading, add a framed translated message, then close frame, form and
        // file. The closing order mirrors the opening.
        BeginHtmlFile(responseBodyArrayList, true, userHash);

        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestMissingHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestMissingText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
        return;
        }

      // The only e-mail rule is an '@' that is neither the first nor the last character. "a@b"
      // passes, while "@b", "a@" and "ab" fail. IndexOf finds the first '@', so "a@b@c" also
      // passes.
      int atSignIndex = Course_Email.IndexOf("@");
      if (atSignIndex == -1 || atSignIndex == 0 || atSignIndex == Course_Email.Length - 1)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);

        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestInvalidEmailHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestInvalidEmailText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
        return;
        }

      // Now, check to see if such a request is already in SERF. If it is, then show 
      // that as an error, asking the user to e-mail the sysadmin.
      int intUserID, intNewUserID;
      string sFirstName, sLastName;
      SqlDataReader       sqlReader;
      intUserID = -1;
      sFirstName = "";
      sLastName = "";
      // Finds an active (Status = 1) request with the same e-mail for the same lowercased request
      // name. Values go through ConvertCriticalCharsToHtmlHexCodes here just as in the inserts
      // below, so the query matches the stored form.
      sql = "select UserID, FirstName, LastName from DemoRequests where Email = '" + ConvertCriticalCharsToHtmlHexCodes(Course_Email) +
            "' and Status = 1 and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sCourse_Request.ToLower()) + "'";
      sqlReader = SubmitSqlExecuteReader(sql, true, userHash);
      // A null reader leaves intUserID at -1, so the request is treated as new. Only the first
      // matching row is read.
      if (sqlReader != null)
        {
        if (sqlReader.Read())
          {
          intUserID = (int)sqlReader["UserID"];
          sFirstName = (string)sqlReader["FirstName"];
          if (sFirstName != null) sFirstName = sFirstName.Trim(); else sFirstName ="";
          sLastName = (string)sqlReader["LastName"];
          if (sLastName != null) sLastName = sLastName.Trim(); else sLastName = "";
          }
        sqlReader.Close();
        }      
        
      // Any value other than the -1 sentinel means an active request already exists for this
      // e-mail.
      if (intUserID != -1)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);

        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestDuplicateEmailHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestDuplicateEmailText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

        // The mailto link is added only when a sysadmin address is configured. The address is
        // converted back from hex codes before being placed in the href.
        if (c.sSysadminEmailAddress.Length > 0)
          {
          AppendHtmlBreak(responseBodyArrayList);

          s =  GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList);
          s += "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">";
          s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList);
          s += "</a>";
          s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
          }

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
        return;
        }


      // Now, check if we have reached the maximum number of demo users
      int numDemoUsers;
      int numMaxDemoUsers;

      // Counts every active request with this request name by reading the rows one by one. A null
      // reader leaves the count at 0.
      numDemoUsers = 0;
      sql = "select UserID from DemoRequests where Status = 1 and Request = '" + ConvertCriticalCharsToHtmlHexCodes(sCourse_Request.ToLower()) + "'";
      sqlReader = SubmitSqlExecuteReader(sql, true, userHash);
      if (sqlReader != null)
        {
        while (sqlReader.Read()) numDemoUsers++;
        sqlReader.Close();
        }

      // hashRequestsMaxUsers is keyed by the lowercased request name. With no entry, the limit
      // check is skipped entirely. For example, an entry of "10" with 10 active requests reaches
      // the limit. The method then tries to inactivate the oldest unexpired request and continues
      // only if that returns true.
      string sMaxDemos = (string)c.hashRequestsMaxUsers[sCourse_Request.ToLower()];
      if (sMaxDemos != null)
        {
        numMaxDemoUsers = Convert.ToInt32(sMaxDemos);
        if (numMaxDemoUsers <= numDemoUsers)
          {
          // A false return means no slot could be freed, so the maximum-users page is shown
          // instead of creating the account.
          if (inactivateOldestUnexpiredUserFromDemoRequests(sCourse_Request.ToLower(), userHash, responseBodyArrayList) == false)
            {
            BeginHtmlFile(responseBodyArrayList, true, userHash);

            SuppressDefaultMenuBar(userHash);
            SuppressDefaultBanner(userHash);
            SuppressDefaultTrailer(userHash);

            s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestMaxDemosHeading, userHash, responseBodyArrayList);
            AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestMaxDemosText, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

            if (c.sSysadminEmailAddress.Length > 0)
              {
              AppendHtmlBreak(responseBodyArrayList);

              s =  GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList);
              s += "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">";
              s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList);
              s += "</a>";
              s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
              }

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
            return;
              }
          }
        }
      
      // Let's get a sysadmin ticket unique enough across this server that there
      // is no possibility of actually creating a ticket authorized already 
      // somewhere else. 
      string          sTicket;
      int             nSanityCheck;

      sTicket = "";
      nSanityCheck = 0;
      // Tries the e-mail itself first, then "Logon2:" plus the e-mail, "Logon3:" plus the e-mail,
      // and so on, until no Users row holds that ticket. If "x@y" and "Logon2:x@y" are both taken,
      // the ticket becomes "Logon3:x@y". The loop ends only when the scalar query returns null;
      // nSanityCheck has no upper bound.
      while (sTicket.Length == 0)
        {
        string sPossibleTicket = "";
        nSanityCheck++;
        if (nSanityCheck == 1)
          sPossibleTicket = Course_Email;
        else
          sPossibleTicket = "" + "Logon" + nSanityCheck + ":" + Course_Email;
        sql = "select UserID from Users where Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sPossibleTicket) + "'";
          result = SubmitSqlExecuteScalar(sql, userHash);
          if (result == null)
              sTicket = sPossibleTicket;
        }


      // A returned identity of 0 is the failure signal. The method stops here without building a
      // page of its own.
      intNewUserID = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
      if (intNewUserID == 0)
        {
        return;
        }


      if (Course_Email == null) Course_Email = "";
      // The insert is positional, so the value list must keep the Users column order. The literal
      // 5, the zeros and the empty strings are written as they stand. The ticket chosen above goes
      // in so it is taken for any later request.
      sql = "insert into Users values (" + intNewUserID + ", '', '', '" + 
                        ConvertCriticalCharsToHtmlHexCodes(Course_FirstName) +"', '" +
                        ConvertCriticalCharsToHtmlHexCodes(Course_LastName) + "', " +
                        5 + ", '" +
                        ConvertCriticalCharsToHtmlHexCodes(Course_Email) + "', " + 
                        "'', '" + ConvertCriticalCharsToHtmlHexCodes(sTicket) + "', " + 
                        "0, 0, '')";
      nRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
      // Zero affected rows is treated as failure and gets the could-not-create page. The Users row
      // is the only write made so far.
      if (nRetVal == 0)
        {
        BeginHtmlFile(responseBodyArrayList, true, userHash);

        SuppressDefaultMenuBar(userHash);
        SuppressDefaultBanner(userHash);
        SuppressDefaultTrailer(userHash);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestCouldNotCreateHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        s = GetTranslatedOrDefaultText(c.TRANS_TicketRequestCouldNotCreateText, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);

        if (c.sSysadminEmailAddress.Length > 0)
          {
          AppendHtmlBreak(responseBodyArrayList);

          s =  GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail1, userHash, responseBodyArrayList);
          s += "<a href=\"mailto:" + ConvertHtmlHexCodesToChars(c.sSysadminEmailAddress, false) + "\">";
          s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail2, userHash, responseBodyArrayList);
          s += "</a>";
          s += GetTranslatedOrDefaultText(c.TRANS_TicketRequestSysadminEmail3, userHash, responseBodyArrayList);
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
          }

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        ConcludeHtmlForm(true, responseBodyArrayList);

        ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
        return;
        }

      // Get the roster ID from the roster title.
      string sRoster;
      string sRosterID;
      // The roster title comes from hashRequestsRoster under the lowercased request name. An empty
      // ID from GetRosterIDfromTitle ends the method. The title is reused when the logon form is
      // shown below.
      sRoster = (string)c.hashRequestsRoster[sCourse_Request.ToLower()];
      sRosterID = GetRosterIDfromTitle(sRoster, userHash, responseBodyArrayList);
      if (sRosterID.Length == 0)
        return;
      
      // Place the student in the proper roster.
      sql = "insert into Rosters values (" + sRosterID + ", " + intNewUserID + ")";
      nRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
      if (nRetVal == 0)
        return;

      // Now put the request into the DemoRequests table so we can track it.
      JavaDate testDate = new JavaDate();
      long     testTime = testDate.getTime();
      
      // Positional insert in DemoRequests column order. Status 1 marks the request active, so the
      // duplicate and limit queries above count it from now on. The request name is stored
      // lowercased to match those queries.
      sql = "insert into DemoRequests values (" + intNewUserID + ", '" +
                                    ConvertCriticalCharsToHtmlHexCodes(Course_FirstName) + "', '" +
                                    ConvertCriticalCharsToHtmlHexCodes(Course_LastName) + "', '" +
                                    testTime + "', '" +
                                    ConvertCriticalCharsToHtmlHexCodes(sCourse_Request.ToLower()) + "', 1, '" +
                                    ConvertCriticalCharsToHtmlHexCodes(sTicket) + "', '" + 
                                    ConvertCriticalCharsToHtmlHexCodes(Course_Email) + "', '" +
                                    ConvertCriticalCharsToHtmlHexCodes(Course_Place) + "', '" + 
                                    ConvertCriticalCharsToHtmlHexCodes(Course_Position) + "', '" + 
                                    ConvertCriticalCharsToHtmlHexCodes(Course_License) + "', '" +   
                                    ConvertCriticalCharsToHtmlHexCodes(Course_Street) + "', '" + 
                                    ConvertCriticalCharsToHtmlHexCodes(Course_City) + "', '" +
                                    ConvertCriticalCharsToHtmlHexCodes(Course_State) + "', '" + 
                                    ConvertCriticalCharsToHtmlHexCodes(Course_Zip) + "')";
      nRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
      if (nRetVal == 0)
        return;

      // Now, finally, show the list of courses to the student so that
      // they can begin to take a test of their choice.
      BeginHtmlFile(responseBodyArrayList, true, userHash);

      SuppressDefaultMenuBar(userHash);
      SuppressDefaultBanner(userHash);
      SuppressDefaultTrailer(userHash);

      // The form posts to the UserSelectedNameAndPassword command, where the user's chosen name
      // and password are handled.
      BeginHtmlForm("post", true, 
                  "" + c.sMyIPAddress + "/Default.aspx?UserSelectedNameAndPassword",
                 responseBodyArrayList);

      LogonRequest lr = new LogonRequest();
      // Hands the new ticket and the roster title to LogonRequest, which writes the fields of the
      // form opened above. The remaining arguments are passed as they stand.
      lr.DisplaySelectSerfNameAndPasswordGuts(2, "", sTicket, sRoster, "", userHash, responseBodyArrayList);

      ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);
      }
    
    
    
    
    /// <summary>
    /// Renders a jumpstart request form. Its field names (FirstName, LastName, Email, Place,
    /// Position, Street, City, State, Zip, License, Request) match the ones autoRequestLogon reads.
    /// sUserRequestString is carried in the Request field so the request name comes back with the
    /// post.
    /// </summary>
    public void displayRequestJumpstartAuthorLogonForm(string sUserRequestString, string sRequestInJumpstartHash, Hashtable userHash, ArrayList responseBodyArrayList)
      {
      // Command must be non-null and at least 25 characters long. Otherwise the IndexOf call in
      // the loop below throws.
      string            sServletPath = (string)userHash["Command"];
      string            s;
      string            tabularColumnCellPadding;

      tabularColumnCellPadding =  (string)userHash["ColCellPadding"];
      if (tabularColumnCellPadding != null && tabularColumnCellPadding.CompareTo("") != 0)
        Convert.ToInt32(tabularColumnCellPadding);
     
      string sComponentRefererHashKey = "";


      // Takes the text after position 24 and splits it at each '.', joining the pieces with a
      // leading space. For example, if the characters from index 25 on are "Math.Algebra", the
      // result is " Math Algebra". Each pass searches from one past the previous dot. When no dot
      // remains, the rest of the string is appended and the loop ends.
      int lastSlashIndex  = 24;
      bool bDone = false;
      while (bDone == false)
        {
        int thisLastIndex = lastSlashIndex;
        lastSlashIndex = sServletPath.IndexOf(".", thisLastIndex+1);
        if (lastSlashIndex == -1)
          {
          sComponentRefererHashKey = sComponentRefererHashKey + " " + sServletPath.Substring( thisLastIndex+1);
          bDone = true;
          }
        else
          sComponentRefererHashKey = sComponentRefererHashKey + " " + sServletPath.Substring(thisLastIndex+1, (lastSlashIndex-(thisLastIndex+1)) );
        }

      BeginHtmlFile(responseBodyArrayList, true, userHash);

      SuppressDefaultMenuBar(userHash);
      SuppressDefaultBanner(userHash);
      SuppressDefaultTrailer(userHash);

      BeginHtmlForm("post", true, "" + c.sMyIPAddress + "/Default.aspx?autoRequestInstructorJumpstart", responseBodyArrayList);

      AppendHtmlHeading("Serf Instructor Jumpstart Request Form", true, false, 2, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have requested a Serf ticket to get an instructor logon into the", true, responseBodyArrayList);
      // The assembled key is shown in italics after the opening sentence, telling the user which
      // item the request is for.
      s = "<i>" + sComponentRefererHashKey + "</i>.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To get your ticket, please answer the following questions. What is your name?", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
      // The field names here must stay in step with the keys autoRequestLogon reads from the
      // HttpRequest. Renaming one on either side makes that field read as null and triggers the
      // missing-fields page.
      AppendHtmlField("First Name:&nbsp;", 1, "FirstName", "", 12, 20, true, responseBodyArrayList);
      AppendHtmlField("Last Name:&nbsp;",  1, "LastName", "", 24, 30, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is your e-mail address?", true, responseBodyArrayList);
      AppendHtmlField("E-mail:&nbsp;",  1, "Email", "", 40, 80, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is the name of your institution, school, or place of work?", true, responseBodyArrayList);
      AppendHtmlField("Place:&nbsp;",  1, "Place", "", 60, 80, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is your position there?", true, responseBodyArrayList);
      AppendHtmlField("Position:&nbsp;",  1, "Position", "", 40, 80, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "What is your mailing address?", true, responseBodyArrayList);
      AppendHtmlField("Street Address:&nbsp;",  1, "Street", "", 50, 80, true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      AppendHtmlField("City:&nbsp;",  1, "City", "", 23, 80, true, responseBodyArrayList);
      AppendHtmlField("State:&nbsp;",  1, "State", "", 10, 80, true, responseBodyArrayList);
      AppendHtmlField("Zip Code:&nbsp;", 1, "Zip", "", 12, 80, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      // autoRequestLogon accepts an empty license code but not an absent one, and this field is
      // always posted, so leaving it blank passes.
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you were told to enter a license code, what is it?", true, responseBodyArrayList);
      AppendHtmlField("License Code:&nbsp;",  1, "License", "", 50, 80, true, responseBodyArrayList);

      AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
      // Writes sUserRequestString under the name Request. autoRequestLogon lowercases this value
      // to look up the user limit and roster and to tag the DemoRequests row.
      AppendHtmlField(null, 3, "Request", sUserRequestString, 0, 0, false, responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Submit button to get your ticket to use Serf.", true, responseBodyArrayList);
      // Submitting posts every field above to the autoRequestInstructorJumpstart command set on
      // the form.
      AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);

      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

      ConcludeHtmlForm(true, responseBodyArrayList);

      // Closes the frame, form and file in the reverse order they were opened, matching the error
      // pages in autoRequestLogon.
      ConcludeHtmlFile(true, true, 14, userHash, responseBodyArrayList);

      return;
      }

   }
}
