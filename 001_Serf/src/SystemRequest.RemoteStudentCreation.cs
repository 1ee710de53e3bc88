/*
 * Handles remote account creation and builds a demo-course logon request form.
 * RemoteStudentCreation reads user fields from a posted request. It rejects the request unless
 * every required field is present, the key matches the one validateKeyForRemoteUserCreation
 * derives from the ticket, and neither the SerfName nor the ticket is already in use. It then
 * inserts a Users row with a salted password hash, optionally places the new user on a roster, and
 * copies an OK or bad response file line by line into responseBodyArrayList.
 * displayRequestLogonIntoDemoCourseForm writes an HTML form asking for a visitor's details, or an
 * error message when the requested roster title has no RosterID, also by appending to
 * responseBodyArrayList.
 */
using System;
using System.Collections;
using System.IO;
using System.Web;

namespace Serf {

public partial class SystemRequest : Utility {

   // this function receives a POST and tries to create a new user.
   // This POST can ONLY COME FROM ANOTHER SERF SERVER with a valid Key on this
   // server telling us to accept it.
   // the key is generated from the ticket by shifting each character with the
   // configured key shifter and wrapping the result into the digits 0 to 9.
   // we take the incoming key and the incoming ticket and generate a user.
   //
   public void RemoteStudentCreation ( Hashtable userHash, string sUrlSourceOfRequest, ArrayList responseBodyArrayList ) {
      // cu supplies only the SerfName and ticket duplicate checks below; the Users insert itself
      // is built in this method.
      CreateUser cu = new CreateUser();
      string sFirstName = "";
      string sLastName = "";
      string sSerfName = "";
      string sPassword = "";
      string sKey = "";
      string sTicket = "";
      string sEmail = "";
      string sRosterID = "";
      string sRequestor = "";
      string sResponseUrl = "";
      string sTempString   = "";
      string sResponseLine = "";
      string sPassphrase = "";
      int iReadResult = 0;
      string sHtmlFilename = "";
      string sPasswordSalt = "";
      string sPasswordHash = "";
      string sqlString = "";

      JavaDate jdTimeOfTransaction;
      string sTime;

      // Tracing happens only when both the global trace switch and the RemoteStudentCreation
      // switch are on; every trace block in this method tests the same pair.
      if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
         jdTimeOfTransaction = new JavaDate();
         sTime = jdTimeOfTransaction.toLocaleString();
         sTempString = "Pocessing RemoteStudentCreation request from " + sUrlSourceOfRequest + " at " + sTime;
         WriteTraceMessage ( sTempString, userHash ); }

      // bResponse starts true and is cleared by any failed check, a failed Users insert or a
      // failed Rosters insert; it later decides whether the OK or the bad response file is sent
      // back.
      bool bResponse = true;

      // The HttpRequest indexer searches query string, form, cookies and server variables by name
      // and gives null when the name is absent, which the checks below rely on.
      HttpRequest hRequest = ( HttpRequest ) userHash["HttpRequest"];
      sEmail    = ( string ) hRequest["Email"];
      sFirstName = ( string ) hRequest["FirstName"];
      sLastName = ( string ) hRequest["LastName"];
      sSerfName = ( string ) hRequest["SerfName"];
      sPassword = ( string ) hRequest["Password"];
      sTicket   = ( string ) hRequest["Ticket"];
      sRosterID = ( string ) hRequest["RosterID"];
      sRequestor = ( string ) hRequest["Requestor"];
      sKey = ( string ) hRequest["Key"];

      if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
         // The password is masked in the trace while every other field, including the key, is
         // written as received.
         sTempString = "FirstName=" + sFirstName + " LastName=" + sLastName + " SerfName=" + sSerfName + " Password=********" + " Ticket=" + sTicket + " Email=" + sEmail + " RosterID=" + sRosterID + " Requestor=" + sRequestor + " Key=" + sKey;
         WriteTraceMessage ( sTempString, userHash ); }

      // The checks form an else-if chain, so only the first failing reason is traced and later
      // checks never run. Password and Requestor are only tested for null, so empty values pass;
      // every other field must be non-empty.
      if  ( sFirstName == null  ||  sFirstName.ToString().CompareTo ( "" ) == 0 
         ||  sLastName == null  ||  sLastName.ToString().CompareTo ( "" ) == 0 
         ||  sEmail == null  ||  sEmail.ToString().CompareTo ( "" ) == 0 
         ||  sSerfName == null  ||  sSerfName.ToString().CompareTo ( "" ) == 0 
         ||  sTicket == null  ||  sTicket.ToString().CompareTo ( "" ) == 0 
         ||  sKey == null  ||  sKey.ToString().CompareTo ( "" ) == 0 
         ||  sPassword == null
         ||  sRequestor == null
         ||  sRosterID == null  ||  sRosterID.ToString().CompareTo ( "" ) == 0 ) {
            bResponse = false;
         if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
            sTempString = "failed to process RemoteStudentCreation request because one or more of the required variables was missing.";
            WriteTraceMessage ( sTempString, userHash );
            sTempString = "Serf requires FirstName, LastName, SerfName, Password, Ticket, Email, RosterID, Requestor, and Key";
            WriteTraceMessage ( sTempString, userHash ); } }
      else if ( ! validateKeyForRemoteUserCreation ( sKey, sTicket ) ) {
         bResponse = false;
         if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
            sTempString = "Failed to process RemoteStudentCreation request because the key was not validated.";
            WriteTraceMessage ( sTempString, userHash ); } }
      else if ( cu.doesUserAlreadyExist ( sSerfName, userHash, responseBodyArrayList ) ) {
         bResponse = false;
         if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
            sTempString = "Failed to process RemoteStudentCreation request because the user already existed.";
            WriteTraceMessage ( sTempString, userHash ); } }
      else if ( cu.doesTicketAlreadyExist ( sTicket, userHash, responseBodyArrayList ) ) {
         bResponse = false;
         if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
            sTempString = "Failed to process RemoteStudentCreation request because the ticket already existed.";
            WriteTraceMessage ( sTempString, userHash ); } }
      else {
         // The salt length is 10; salt and hash are stored as separate columns, so both must be
         // kept to verify this password later.
         sPasswordSalt = Utility.CreateSalt ( 10 );
         sPasswordHash = Utility.CreatePasswordHash ( sPassword, sPasswordSalt );

         // An identity of 0 ends the method at once, before a response file is chosen and before
         // the exit trace, so nothing further is appended for the requestor.
         int iNewUserIdNumber = GetIdentityForColumnInTable ( "Users", "UserID", userHash, responseBodyArrayList );
         if ( iNewUserIdNumber == 0 )
            return;
         // Values are positional and must match the Users column order: id, SerfName, salt,
         // FirstName, LastName, 5, Email, empty string, Ticket, 0, 0, hash. Request strings pass
         // through ConvertCriticalCharsToHtmlHexCodes before being quoted; salt and hash are
         // generated here and inserted unchanged.
         sqlString = "insert into Users values (" 
            + iNewUserIdNumber 
            + ", '" + ConvertCriticalCharsToHtmlHexCodes ( sSerfName.ToString() )
            + "', '" + sPasswordSalt
            + "', '" + ConvertCriticalCharsToHtmlHexCodes ( sFirstName.ToString() )
            + "', '" + ConvertCriticalCharsToHtmlHexCodes ( sLastName.ToString() )
            + "', 5, '" + ConvertCriticalCharsToHtmlHexCodes ( sEmail.ToString() )
            + "', '', '" + ConvertCriticalCharsToHtmlHexCodes ( sTicket.ToString() )
            + "', 0, 0, '" + sPasswordHash
            + "')";

            // A result of 0 is treated as a failed insert; any other value moves on to roster
            // placement.
            iReadResult = SubmitSQLExecuteNonQuery ( sqlString, userHash );
            if  ( iReadResult != 0 ) {
               if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                  sTempString = "Created a new UserID of " + iNewUserIdNumber 
                     + " for FirstName=" + sFirstName 
                     + ", LastName=" + sLastName 
                     + ", SerfName=" + sSerfName 
                     + ", Ticket=" + sTicket 
                     + ", Email=" + sEmail; 
                  WriteTraceMessage ( sTempString, userHash ); }

            //////////////////////////////////////////////////////////////
            // we have created the new user.
            // now, we have to drop him on the roster.

            if  ( ! sRosterID.Equals ( "-1" ) ) {

               // A RosterID of exactly "-1" skips this whole block, leaving the user created but
               // on no roster. RosterID is placed into SQL text only after IsStringAllNumeric
               // accepts it.
               if ( IsStringAllNumeric ( sRosterID.ToString(), userHash, responseBodyArrayList ) ) {
                  sTempString = "";
                  // The roster counts as existing only if its Title is non-blank: a null scalar
                  // and an all-space Title both leave sTempString empty.
                  sqlString = "select Title from RosterIndex where RosterID = " + sRosterID.ToString();
                  Object oReadResult = SubmitSqlExecuteScalar ( sqlString, userHash );
                  if ( oReadResult != null ) {
                     sTempString = ( string ) oReadResult;
                     sTempString = sTempString.Trim(); }
                  // A missing roster here, like a non-numeric RosterID further down, is only
                  // traced; bResponse stays true, so the requestor still gets the OK response
                  // although the user is on no roster.
                  if ( sTempString.Equals ( "" ) ) {
                     if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                        sTempString = "Failed to add UserID" + iNewUserIdNumber + " to RosterID " + sRosterID.ToString() + " because the roster does not exist.";
                        WriteTraceMessage ( sTempString, userHash ); } }
                  else {
                     bool bAlreadyOnRoster = false;
                     // Any non-null scalar counts as existing membership, which skips the Rosters
                     // insert.
                     sqlString = "select UserID from Rosters where RosterID = " +  sRosterID.ToString() + " and UserID = " + iNewUserIdNumber;
                     oReadResult = SubmitSqlExecuteScalar ( sqlString, userHash );
                     if ( oReadResult != null )
                        bAlreadyOnRoster = true;
                     if ( bAlreadyOnRoster ) {
                        if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                           sTempString = "Failed to add UserID" + iNewUserIdNumber + " to RosterID " + sRosterID.ToString() + " because this user is already on the roster.";
                           WriteTraceMessage ( sTempString, userHash ); } }
                     else {
                        // The Rosters values are positional, RosterID then UserID. If this insert
                        // returns 0, bResponse becomes false although the Users row already
                        // exists, so a bad response can follow a created account.
                        sqlString = "insert into Rosters values (" + sRosterID.ToString() + ", " + iNewUserIdNumber + ")";
                        iReadResult = SubmitSQLExecuteNonQuery ( sqlString, userHash );
                        if  ( iReadResult == 0 ) {
                           bResponse = false;
                           if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                              sTempString = "Failed to add UserID" + iNewUserIdNumber + " to RosterID " + sRosterID.ToString() + " because the sql command failed.";
                              WriteTraceMessage ( sTempString, userHash ); } } 
                        else {
                           if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                              sTempString = "Added UserID" + iNewUserIdNumber + " to RosterID " + sRosterID.ToString();
                              WriteTraceMessage ( sTempString, userHash ); } } } } } 
               else {
                  if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                     sTempString = "Failed to add UserID" + iNewUserIdNumber + " to RosterID " + sRosterID.ToString() + " because the RosterID is not numeric.";
                     WriteTraceMessage ( sTempString, userHash ); } } } }
            else {
               // Reached when the Users insert returned 0; no roster work is attempted.
               bResponse = false;
               if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
                  sTempString = "Failed to create a new UserID of " + iNewUserIdNumber 
                     + " for FirstName=" + sFirstName 
                     + ", LastName=" + sLastName 
                     + ", SerfName=" + sSerfName 
                     + ", Ticket=" + sTicket 
                     + ", Email=" + sEmail
                     + " because the sql command failed.";
                  WriteTraceMessage ( sTempString, userHash ); } } }
         


      // return the response file to the requestor.
      sPassphrase = "";
      sResponseUrl = "";
      sHtmlFilename = "";
      // The default OK or bad filename from c is replaced when the requestor has a non-empty entry
      // in c.hashRemoteStudentCreation. For example, Requestor "SiteA" on success looks up
      // remotestudentcreationhtmlokresponse[sitea], because the requestor is lowercased into the
      // key.
      if  ( bResponse ) {
         sHtmlFilename = c.sRemoteStudentCreationHtmlOkResponse;
         if  ( sRequestor != null  &&  sRequestor.Length > 0 ) {
            sPassphrase = "remotestudentcreationhtmlokresponse[" + sRequestor.ToLower() + "]";
            sResponseUrl = ( string ) c.hashRemoteStudentCreation[sPassphrase];
            if  ( sResponseUrl != null  &&  sResponseUrl.Length > 0 ) {
               sHtmlFilename = sResponseUrl; } } }
      else {
         sHtmlFilename = c.sRemoteStudentCreationHtmlBadResponse;
         if  ( sRequestor != null  &&  sRequestor.Length > 0 ) {
            sPassphrase = "remotestudentcreationhtmlbadresponse[" + sRequestor.ToLower() + "]";
            sResponseUrl = ( string ) c.hashRemoteStudentCreation[sPassphrase];
            if  ( sResponseUrl != null  &&  sResponseUrl.Length > 0 ) {
               sHtmlFilename = sResponseUrl; } } }
      if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
         sTempString = "The response filename is " + sHtmlFilename;
         WriteTraceMessage ( sTempString, userHash ); }

      // InStream stays null when the open fails, and the read loop is then skipped because
      // bErrorActual is already true.
      StreamReader InStream = null;

         bool bErrorActual = false;
         // if the file was not there



         try {
            // The chosen value is opened as a file path; a relative path resolves against the
            // process's current directory.
            InStream = new StreamReader ( sHtmlFilename ); }
         catch {
            sResponseLine = "Could not open response file " + sHtmlFilename + ".";
            AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sResponseLine, false, responseBodyArrayList );
            // bErrorActual is also the loop's stop flag: it is set by a failed open, by end of
            // file and by a read exception.
            bErrorActual = true;
            if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
               sTempString = "Could not open the new student creation response file named " + sHtmlFilename;
               WriteTraceMessage ( sTempString, userHash ); } }

         int iChar = 0;
         bool bWeSawCarriageReturn = false;
         // Reads one character at a time and emits the collected line on CR or LF;
         // bWeSawCarriageReturn makes CR LF count as one break. For "ab\r\ncd\n", "ab" is emitted
         // at the CR, the LF is skipped, and "cd" is emitted at the final LF. Characters after the
         // last line break stay in sResponseLine and are not appended.
         while  ( ! bErrorActual ) {
            try { 
               iChar = InStream.Read(); }
            catch { 
               // A read exception is handled like end of file, so whatever was read before it
               // stays on the page.
               iChar = -1; }

            if  ( iChar == -1 )
               bErrorActual = true;
            else if  ( iChar == '\x0D' ) {
               AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sResponseLine, false, responseBodyArrayList );
               sResponseLine = "";
               bWeSawCarriageReturn = true; }
            else if  ( iChar == '\x0A' ) { 
               if ( ! bWeSawCarriageReturn )
                  AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sResponseLine, false, responseBodyArrayList );
               sResponseLine = "";
               bWeSawCarriageReturn = false; }
            else { 
               // Each character is appended as a UTF-16 char, as decoded by StreamReader.
               sResponseLine = sResponseLine + ( char ) iChar;
               bWeSawCarriageReturn = false; } }
         // Close also runs after a failed open; InStream is then null, Close throws, and this
         // catch appends "IOException" after the could-not-open message.
         try { 
            InStream.Close(); }
         catch  { 
            sResponseLine = "IOException";
            AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sResponseLine, false, responseBodyArrayList );
            if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
               sTempString = "IO exception while reading the response file named " + sHtmlFilename;
               WriteTraceMessage ( sTempString, userHash ); } }

   // This exit trace is skipped when the method returned early on a zero identity.
   if  ( c.bSystemTrace  &&  c.bTraceRemoteStudentCreation ) {
      sTempString = "Exited the RemoteUserCreation process.";
      WriteTraceMessage ( sTempString, userHash ); }

   }   // end of RemoteStudentCreation



   /// <summary>
   /// Derives a digit string from the ticket and compares it to the key. Each ticket character is
   /// added to one shifter character, and the sum is folded into '0' to '9'. The key therefore
   /// always has the ticket's length.
   /// </summary>
   public bool validateKeyForRemoteUserCreation ( string sKey, string sTicket ) {
      string sComputedkey = "";
      // c.sRemoteStudentCreationKeyShifter must be non-empty, since every ticket character indexes
      // into it.
      int iLengthOfKeyShifter = c.sRemoteStudentCreationKeyShifter.Length;
      // The index starts at -1 so the first increment selects 0; shifter characters then cycle,
      // e.g. with a 3-character shifter, ticket positions 0 to 4 use shifter indexes 0, 1, 2, 0,
      // 1.
      int iWhichKeyShifter = -1;
      int ichar = 0;
      int iCharShifter = 0;
      int iNewChar = 0;
      for ( int z = 0; z < sTicket.Length; z++ ) {
         ichar = sTicket[z];
         iWhichKeyShifter++;
         if  ( iWhichKeyShifter == iLengthOfKeyShifter ) {
            iWhichKeyShifter = 0; }
         iCharShifter = c.sRemoteStudentCreationKeyShifter[iWhichKeyShifter];
         // Worked example with ticket "A1" and shifter "3": 'A' is 65 and '3' is 51, giving 116;
         // '1' is 49 plus 51, giving 100.
         iNewChar = ichar + iCharShifter;
         // Steps of 10 bring the sum into 48 to 57, the codes of '0' to '9', keeping its last
         // decimal digit: 116 becomes 56, '8', and 100 becomes 50, '2', so the example key is
         // "82".
         while  ( iNewChar > 57 ) {
            iNewChar = iNewChar - 10; }
         while  ( iNewChar < 48 ) {
            iNewChar = iNewChar + 10; }
         sComputedkey = sComputedkey + ( char ) iNewChar; }
      // The comparison is exact and case-sensitive, so any extra, missing or different digit
      // rejects the request.
      if  ( sComputedkey.Equals ( sKey ) ) {
         return true; }
      return false; }   // end of validateKeyForRemoteUserCreation


   public void displayRequestLogonIntoDemoCourseForm ( string sUserRequestString, string sRequestInRosterHash, Hashtable userHash, ArrayList responseBodyArrayList ) {
      string sMessage = "";

      string sWhichColCellPadding = ( string ) userHash["ColCellPadding"];
      if ( sWhichColCellPadding != null  &&  sWhichColCellPadding.CompareTo ( "" ) != 0 ) {
         Convert.ToInt32 ( sWhichColCellPadding ); }

      // The page is opened here and must be closed by the three Conclude calls at the end, in
      // reverse order of opening.
      BeginHtmlFile ( responseBodyArrayList, true, userHash );

      // The default menu bar, banner and trailer are suppressed so the page shows only this form.
      SuppressDefaultMenuBar ( userHash );
      SuppressDefaultBanner ( userHash );
      SuppressDefaultTrailer ( userHash );
      
      // The form posts to c.sMyIPAddress with the autoRequestLogon query, and each field below is
      // submitted under its given name.
      BeginHtmlForm ( "post", true, c.sMyIPAddress + "/Default.aspx?autoRequestLogon", responseBodyArrayList );

      sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestFormHeading, userHash, responseBodyArrayList );
      AppendHtmlHeading ( sMessage, true, false, 2, userHash, responseBodyArrayList );

      BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );

      sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestFormText1, userHash, responseBodyArrayList );
      AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );

      // The requested roster title is echoed in italics directly after the introductory text.
      sMessage = "<i>" + sRequestInRosterHash + "</i>.";
      AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList );

      /////////////////////////
      // H E R E proceed only if the roster entered by the user exists.
      string sNewRosterID = GetRosterIDfromTitle ( sRequestInRosterHash, userHash, responseBodyArrayList );
      // An empty RosterID means the title was not found; the visitor then gets a problem message
      // instead of input fields, and the form has no submit button.
      if  ( sNewRosterID.Length == 0 ) {
         AppendHtmlBreak ( responseBodyArrayList );
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestFormProblem1, userHash, responseBodyArrayList );
         // A mailto link is built only when a sysadmin address is configured; the stored address
         // goes through ConvertHtmlHexCodesToChars before being placed in the href.
         if  ( c.sSysadminEmailAddress.Length > 0 ) {
            sMessage = sMessage + "<a href=\"mailto:" + ConvertHtmlHexCodesToChars ( c.sSysadminEmailAddress, false ) + "\">" + GetTranslatedOrDefaultText ( c.TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList ) + "</a>"; }
         else {
            sMessage = sMessage + GetTranslatedOrDefaultText ( c.TRANS_RequestNotFoundSysadmin, userHash, responseBodyArrayList ); }
         sMessage = sMessage + GetTranslatedOrDefaultText ( c.TRANS_TicketRequestFormProblem2, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList ); }
      else {
         /////////////////////////
         // H E R E show user data entry fields
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestGetNameText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 3, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestFirstNamePrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         // Each prompt gets a trailing non-breaking space; the field kind is 1, and the two
         // numbers differ per field, here 12 and 20 for FirstName.
         AppendHtmlField ( sMessage, 1, "FirstName", "", 12, 20, true, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestLastNamePrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "LastName", "", 24, 30, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestGetEmailText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestEmailPrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "Email", "", 40, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestPlaceText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
   
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestPlacePrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "Place", "", 60, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestPositionText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
 
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestPositionPrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "Position", "", 40, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestAddressText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
   
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestStreetPrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "Street", "", 50, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestCityPrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "City", "", 23, 80, true, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestStatePrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "State", "", 10, 80, true, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestZipPrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "Zip", "", 12, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestLicenseMess, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );
   
         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestLicensePrompt, userHash, responseBodyArrayList );
         sMessage = sMessage + "&nbsp;";
         AppendHtmlField ( sMessage, 1, "License", "", 40, 80, true, responseBodyArrayList );

         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

         // A kind-3 field named Request, with a null label and zero sizes, carries
         // sUserRequestString so that value is posted back with the visitor's entries.
         AppendHtmlField ( ( string ) null, 3, "Request", sUserRequestString, 0, 0, false, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestSubmitText, userHash, responseBodyArrayList );
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList );

         sMessage = GetTranslatedOrDefaultText ( c.TRANS_TicketRequestSubmitButtonLabel, userHash, responseBodyArrayList );
         // The submit button exists only in this branch, so only a found roster lets the visitor
         // send the form.
         AppendHtmlSubmitButton ( sMessage, false, responseBodyArrayList ); }
   
      // Frame, form and file are closed in the reverse of the order they were opened, which keeps
      // the generated HTML properly nested.
      ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
      ConcludeHtmlForm ( true, responseBodyArrayList );
      ConcludeHtmlFile ( true, true, 14, userHash, responseBodyArrayList );

      }  // end of displayRequestLogonIntoDemoCourseForm
   }  // end of SystemRequest class

}
