/*
 * Renders and handles the pages for e-mailing a group's members: a form for sending an ezine
 * issue, the handler that mails that issue, and a handler that mails one free-text message to
 * several addresses. Every method writes its HTML into responseBodyArrayList and reads per-request
 * state from userHash, including the current HttpRequest, the user's ID, the course and the two
 * member lists. DisplaySendEzineViaEmailForm stores the member name and e-mail lists in userHash,
 * and fillEmailArrayListsForAffinity fills them. Both send handlers treat each posted field whose
 * name contains "@" as a recipient address. SendEzineToAffinityGroup refills the lists and mails
 * only addresses found in them, while affinityEmailSeveral mails every such address.
 */
using Constants = Serf.c;
using System;
using System.IO;
using System.Data.SqlClient;
using System.Web; 
using System.Configuration;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using Serf;
namespace Serf
{
	public partial class Affinity : Utility
	{
      /// <summary>
      /// Builds the ezine send form. bPresetFormToSendToEveryone chooses the "distribute" wording
      /// over the "audition" wording and gives the name grid 2 instead of 1. bThisIsEzineControl
      /// leaves out this page's own form tags, posts through a postback button carrying
      /// userHash["UniqueID"], and drops the trailing affinity menu and user options. The method
      /// calls Hashtable.Add for the two list keys, so it throws ArgumentException if userHash
      /// already holds either key; call it at most once per userHash.
      /// </summary>
      public void DisplaySendEzineViaEmailForm (string sIssueID
                                              , bool bPresetFormToSendToEveryone
                                              , bool bThisIsEzineControl
                                              , Hashtable userHash
                                              , ArrayList responseBodyArrayList)
      {
         string sUniqueID;

         // Each list is registered in userHash under a fixed key because
         // fillEmailArrayListsForAffinity finds them there by key, not through a parameter.
         ArrayList affinityMemberNameArrayList = new ArrayList ();
         ArrayList affinityMemberEmailArrayList = new ArrayList ();
         userHash.Add ("affinityMemberNameArrayList", affinityMemberNameArrayList);
         userHash.Add ("affinityMemberEmailArrayList", affinityMemberEmailArrayList);

         string sH3 = "";

         // Recipients are loaded before any HTML is written, so the name grid further down has the
         // full lists to draw from.
         int iAffinityID = GetIDofCurrentAffinity (userHash, responseBodyArrayList);
         fillEmailArrayListsForAffinity(iAffinityID
                                       , userHash
                                       , responseBodyArrayList);

         // This bounding table and the one opened further down are closed by the two
         // ConcludeHtmlAffinityBoundingTableRowAndColumn calls at the end of whichever branch
         // runs.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
         
         string sAffinityTitle = GetAffinityTitle (iAffinityID.ToString (), userHash, responseBodyArrayList); 

         // The ezine ID found here is also posted back as the hidden EzineID field, which the send
         // handler uses to build the issue file paths.
         int iEzineID = GetIDofCurrentEzine (userHash, responseBodyArrayList);
         string sEzineTitle = GetEzineTitle (iEzineID.ToString (), userHash, responseBodyArrayList);
         string sEzineIssueTitle = GetEzineIssueTitle (sIssueID, userHash, responseBodyArrayList);

         AppendHtmlAffinityHeadingsWithStyle (iAffinityID
                                            , "Group"
                                            , sAffinityTitle
                                            , "Ezine"
                                            , sEzineTitle
                                            , "AffinityBoundingTable"
                                            , userHash
                                            , responseBodyArrayList);

         AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);

         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         
         // Outside the ezine control the page opens its own form, posting to Default.aspx with the
         // sendEzineToAffinityGroup query. The matching ConcludeHtmlForm further down runs under
         // the same test, so the two must stay paired.
         if (bThisIsEzineControl == false)
         {
            BeginHtmlForm ("post"
                          , true
                          , Constants.sMyIPAddress + "/Default.aspx?sendEzineToAffinityGroup"
                          , responseBodyArrayList);
         }

         // The two branches differ only in the heading and explanation text. Each ends by leaving
         // a left-aligned column open, which the subject prompt then continues and closes.
         if (bPresetFormToSendToEveryone == true)
         {
            sH3 = "<span class=\"AffinityHeading3\">Distribute the Ezine Issue Entitled</span>";
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            sH3 = "<span class=\"AffinityHeading3\">" + sEzineIssueTitle + "</span>";
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle ("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            sH3 = "This Web form enables you to e-mail an ezine issue to all members of this group.";
            
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
         }
         else
         {
            sH3 = "<span class=\"AffinityHeading3\">Audition the Sending of the Ezine Issue Entitled</span>";
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
            sH3 = "<span class=\"AffinityHeading3\">" + sEzineIssueTitle + "</span>";
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
            ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle ("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
            sH3 = "This Web form enables you to practice e-mailing an ezine issue to selected members of this group so you can audition it prior to sending the issue to all members.";
            AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
         }

         // This prompt goes into the column left open by whichever branch ran above, so it follows
         // that explanation without a new row.
         sH3 = "<p>What is the topic or title that you would like to appear as the subject of the e-mail message when it appears in the user's inbox?";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
         AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
         // The posted Subject value is required. SendEzineToAffinityGroup stops with a "you must
         // supply a subject" message when it is missing or empty.
         AppendHtmlField ("Subject: ", 1, "Subject", "", 80, 120, true, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
         AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);
         sH3 = "Users who have opted to receive the ezine as HTML ";
         sH3 += "or Plain Text will have that version appear in the ";
         sH3 += "body of the e-mail message. Users who have opted to ";
         sH3 += "receive the ezine as PDF will have the PDF version ";
         sH3 += "attached to the e-mail message. In the box below, enter ";
         sH3 += "the text you want PDF users to see in the body of the ";
         sH3 += "e-mail message. This text could, for example, explain ";
         sH3 += "that the issue is attached as a PDF file that the user ";
         sH3 += "should open to read the ezine.";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
         // The posted Body text is used only for recipients who end up with the PDF version, as
         // the plain-text body that goes with the attachment.
         AppendHtmlTextArea ("Body", 10, 70, null, true, false, userHash, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);
         sH3 = "In the list below, users whose names are checked will receive the message. Click the Send button only when you are sure you are ready to send it.";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sH3, false, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
         // Inside the ezine control there is no form action URL, so the button itself carries the
         // UniqueID and the sendEzineToAffinityGroup action name.
         if (bThisIsEzineControl == true)
         {
            sUniqueID = (string) userHash ["UniqueID"];
            AppendHtmlSubmitButtonForPostback ("Send"
                                             , false
                                             , sUniqueID
                                             , "sendEzineToAffinityGroup"
                                             , responseBodyArrayList);
         }
         else
         {
            AppendHtmlSubmitButton ("Send", false, responseBodyArrayList);
         }

         // The checked-item mode passed to the name grid: 2 when the form is preset for everyone,
         // 1 otherwise.
         int iCheckedItems = 1;
         if (bPresetFormToSendToEveryone == true)
         {
            iCheckedItems = 2;
         }
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityDialogInnerTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogInnerTableCenter", userHash, responseBodyArrayList);
         // The grid gets both lists as filled above. Index i in the name list matches index i in
         // the e-mail list, because the fill adds one entry to each for every row it reads.
         DisplayHtmlAffinityNameLinkGrid (iCheckedItems,
                                          affinityMemberNameArrayList,
                                          affinityMemberEmailArrayList,
                                          userHash,
                                          responseBodyArrayList);

         // Hidden IssueID and EzineID fields carry the issue and ezine to the send handler. That
         // handler parses both as integers and rejects the post if either fails to parse.
         AppendHtmlField (null, 3, "IssueID", sIssueID, 0, 0, true, responseBodyArrayList);
         AppendHtmlField (null, 3, "EzineID", iEzineID.ToString (), 0, 0, true, responseBodyArrayList);

         // The form is closed only when this method opened it.
         if (bThisIsEzineControl == false)
         {
            ConcludeHtmlForm (true, responseBodyArrayList); // From Statement
         }
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlAffinityDialogTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

         BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         DisplayCurrentEmailServicesGenericWhatToDoMenu (userHash, responseBodyArrayList);

         // Outside the ezine control the page adds the affinity menu and the user-level options
         // after closing the tables. Inside the control it only closes the two bounding tables.
         if (bThisIsEzineControl == false)
         {
            ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

            BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle ("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu (Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                                                       userHash,
                                                       responseBodyArrayList);
            
            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel (true
                                                , true
                                                , userHash
                                                , Constants.bCenteringDueToSidebar
                                                , responseBodyArrayList);            
         }
         else
         {
            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);

            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);
         }
      }

      /// <summary>
      /// Appends the display name and e-mail of each recipient to the two lists that must already
      /// be in userHash under affinityMemberNameArrayList and affinityMemberEmailArrayList. It
      /// appends without clearing, so callers that need fresh lists must put new ones in first.
      /// userHash["Course"] must hold a boxed int, or the unboxing cast throws.
      /// </summary>
      public void fillEmailArrayListsForAffinity ( int iAffinityID
                                                 , Hashtable userHash
                                                 , ArrayList responseBodyArrayList)
      {
         string sFirstName;
         string sLastName;
         string sFullName;
         string sEmail;
         string sSql;

         ArrayList affinityMemberNameArrayList =
            (ArrayList)userHash["affinityMemberNameArrayList"];

         ArrayList affinityMemberEmailArrayList =
            (ArrayList)userHash["affinityMemberEmailArrayList"];

         int iCourse = (int) userHash ["Course"];
         SqlDataReader sqlDR;

         // Recipient source test: a non-null result, meaning this affinity has the
         // AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE property, switches from the affinity's
         // own member list to the roster of the current course.
         sSql = "select * from AffinityProperties where AffinityID = ";
         sSql += iAffinityID;
         sSql += " and PropertyID = ";
         sSql += Constants.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE;
         if (SubmitSqlExecuteScalar (sSql, userHash) != null)
         {
            // Roster case: users on any roster linked to course iCourse, minus those whose
            // ShowOrHideFromEmailInAllAffinities setting equals
            // PREFER_TO_HIDE_FROM_AFFINITY_EMAIL. Results are ordered by last name, then first
            // name.
            sSql = "select FirstName, LastName, Email from Users ";
            sSql += "where UserID IN ";
            sSql += "(select Userid from Rosters where RosterID IN ";
            sSql += "(select RosterID from Courses where CourseID = ";
            sSql += iCourse;
            sSql += ") and UserID not in ";
            sSql += "(select UserID from UserProperties where PropertyID = ";
            sSql += Constants.USERPROPERTY_ShowOrHideFromEmailInAllAffinities;
            sSql += " and Setting = '";
            sSql += Constants.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL;
            sSql += "')) order by LastName, FirstName";
         }
         else
         {
            // Member case: users listed in AffinityMembers for this affinity, with the same
            // opt-out exclusion and the same ordering.
            sSql = "select FirstName, LastName, Email from Users ";
            sSql += "where UserID in ";
            sSql += "(select UserID from AffinityMembers where AffinityID = ";
            sSql += iAffinityID;
            sSql += " and UserID not in ";
            sSql += "(select UserID from UserProperties where PropertyID = ";
            sSql += Constants.USERPROPERTY_ShowOrHideFromEmailInAllAffinities;
            sSql += " and Setting = '";
            sSql += Constants.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL;
            sSql += "'))  order by LastName, FirstName";
         }
         // A null reader leaves both lists as they were, usually empty, and writes no message.
         // Callers then show an empty grid or mail nobody.
         sqlDR = SubmitSqlExecuteReader (sSql, true, userHash);
         if (sqlDR == null)
         {
            return;
         }
         while (sqlDR.Read ())
         {
            // "as string" turns a DBNull column into null, which becomes "". The full name always
            // keeps the joining space, so a null FirstName with LastName " Smith " gives " Smith".
            sFirstName = sqlDR ["FirstName"] as string;
            if (sFirstName != null)
            {
               sFirstName = sFirstName.Trim ();
            }
            else
            {
               sFirstName = "";
            }

            sLastName = sqlDR ["LastName"] as string;
            if (sLastName != null)
            {
               sLastName = sLastName.Trim ();
            }
            else
            {
               sLastName = "";
            }

            sFullName = sFirstName + " " + sLastName;
            affinityMemberNameArrayList.Add (sFullName);

            sEmail = sqlDR ["Email"] as string;
            if (sEmail != null)
            {
               sEmail = sEmail.Trim ();
            }
            else
            {
               sEmail = "";
            }
            // The e-mail is added even when it is empty, so the two lists stay the same length and
            // aligned by index.
            affinityMemberEmailArrayList.Add (sEmail);
         }
         sqlDR.Close ();
      }

      /// <summary>
      /// Handles the posted ezine form. In order, it checks the subject, the issue ID, the ezine
      /// ID, the SMTP server setting and the sender's address; each failure writes a feedback
      /// message and returns before anything is sent. It then loads the HTML and plain-text
      /// versions into memory, makes a ".pdf" copy of the PDF version, rebuilds the member lists,
      /// and mails each checked member in the format chosen from that member's preference and the
      /// versions available. The first send exception stops the loop and shows the error instead of
      /// a count.
      /// </summary>
      public void SendEzineToAffinityGroup (bool bThisIsEzineControl
                                          , Hashtable userHash
                                          , ArrayList responseBodyArrayList)
      {
         int iAffinityID = GetIDofCurrentAffinity (userHash, responseBodyArrayList);

         // userHash["HttpRequest"] must hold the current request. Its indexer looks a name up
         // across the query string, form, cookies and server variables, so these values need not
         // come from the form.
         HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];

         string sSubject = httpRequest ["Subject"];
         string sBody = httpRequest ["Body"];
         string sIssueID = httpRequest ["IssueID"];
         string sEzineID = httpRequest ["EzineID"];
         int iMyID = (int) userHash ["ID"];
         string sFullName = GetFirstNameFromUserID (iMyID, userHash, responseBodyArrayList)
                            + " "
                            + GetLastNameFromUserID (iMyID, userHash, responseBodyArrayList);
         string sMyEmail = GetEmailFromUserID (iMyID, userHash, responseBodyArrayList);
         string sValue = "";

         if (sSubject == null || sSubject.Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Email Element Missing"
                                                  , "In order to send e-mail, you must supply a subject. "
                                                  , "Click your browser's Back button to try again."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         if (sIssueID == null || sIssueID.Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Email Element Missing"
                                                  , "The IssueID was missing."
                                                  , "If this error keeps happening, inform your server administrator."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         int iIssueID;
         // int.TryParse returns false for null as well as non-numeric text, so a missing field and
         // a malformed one get the same message.
         if (int.TryParse (sIssueID, out iIssueID) == false)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Email Element Missing"
                                                  , "The IssueID was not valid."
                                                  , "If this error keeps happening, inform your server administrator."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         int iRequestedEzineID;
         // There is no separate empty check for EzineID. A missing value reaches TryParse as null
         // and is reported as "not valid".
         if (int.TryParse (sEzineID, out iRequestedEzineID) == false)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Email Element Missing"
                                                  , "The EzineID was not valid."
                                                  , "If this error keeps happening, inform your server administrator."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }
         // The raw posted strings are replaced by the parsed numbers' own text, so the file paths
         // below contain only the integer. For example, a posted " 42" parses to 42 and gives
         // "Issue42".
         sEzineID = iRequestedEzineID.ToString ();
         sIssueID = iIssueID.ToString ();

         // The SMTP server must be configured before any database or file work is done.
         if (Constants.sSmtpServer.Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("SMTP Mail Server Undefined"
                                                  , "In order to send e-mail, your system administrator needs to configure "
                                                  , "the SmtpServer parameter in the Serf configuration file. "
                                                  , ""
                                                  , "Please tell your system administrator this needs to be done."
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         // The sender's registered address becomes either the From address or the Reply-To
         // address, so a null or whitespace-only address stops the send.
         if (sMyEmail == null || sMyEmail.Trim ().Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Unregistered Mail"
                                                  , "In order to send e-mail, you must first register your e-mail address "
                                                  , "via the e-mail option on the Serf control panel."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         string sHtmlFileName = "";
         string sPdfFileName = "";
         string sPlainTextFileName = "";
         // The three file-name columns are used only as flags: a non-empty name means that version
         // exists. The actual paths are built from the ezine and issue IDs. If no row is found,
         // all three stay empty and no recipient can be given a format.
         string sSql = "Select * from EzineIssues where IssueID = " + iIssueID;
         SqlDataReader sqlDR = SubmitSqlExecuteReader (sSql, true, userHash);
         if (sqlDR != null)
         {
            if (sqlDR.Read () == true)
            {
               sHtmlFileName = (string) sqlDR ["HtmlFileName"];
               sPdfFileName = (string) sqlDR ["PdfFileName"];
               sPlainTextFileName = (string) sqlDR ["PlainTextFileName"];
            }
            sqlDR.Close ();
         }

         string sPath = "";
         string sDirectory = "";
         string sEndOfHtml = "";
         ArrayList sourceHtmlArrayList = new ArrayList ();
         // Path layout is sSerfEzineDirectory + "Ezine" + ezine ID + "/Html/Issue" + issue ID;
         // ezine 7, issue 42 gives "...Ezine7/Html/Issue42". No separator is inserted after the
         // directory constant, so it is expected to end with one.
         if (sHtmlFileName.Length > 0)
         {
            sDirectory = Constants.sSerfEzineDirectory + "Ezine" + sEzineID + "/Html";
            sPath = sDirectory + "/Issue" + sIssueID;

            if (System.IO.File.Exists (sPath) == false)
            {
               AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Mail"
                                                     , "The HTML version of the ezine does not physically exist. "
                                                     , "If you keep getting this error, inform your server administrator."
                                                     , ""
                                                     , ""
                                                     , userHash
                                                     , responseBodyArrayList);
               return;
            }

            // The whole HTML file is read into memory once, before the loop, and reused for every
            // HTML recipient.
            if (GetFileIntoArrayList (sPath, sourceHtmlArrayList) == false)
            {
               AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Mail"
                                                     , "The HTML version of the ezine could not be retrieved. "
                                                     , "If you keep getting this error, inform your server administrator."
                                                     , ""
                                                     , ""
                                                     , userHash
                                                     , responseBodyArrayList);
               return;
            }
         }

         string sPath2 = "";
         ArrayList sourcePlainTextArrayList = new ArrayList ();
         // Same check and load for the plain-text version, which lives under a "/PlainText" folder
         // with the same "Issue" + ID file name.
         if (sPlainTextFileName.Length > 0)
         {
            sDirectory = Constants.sSerfEzineDirectory + "Ezine" + sEzineID + "/PlainText";
            sPath2 = sDirectory + "/Issue" + sIssueID;

            if (System.IO.File.Exists (sPath2) == false)
            {
               AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Mail"
                                                     , "The PlainText version of the ezine does not physically exist. "
                                                     , "If you keep getting this error, inform your server administrator."
                                                     , ""
                                                     , ""
                                                     , userHash
                                                     , responseBodyArrayList);
               return;
            }

            if (GetFileIntoArrayList (sPath2, sourcePlainTextArrayList) == false)
            {
               AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Mail"
                                                     , "The PlainText version of the ezine could not be retrieved. "
                                                     , "If you keep getting this error, inform your server administrator."
                                                     , ""
                                                     , ""
                                                     , userHash
                                                     , responseBodyArrayList);
               return;
            }
         }

         string sPath3 = "";
         // The PDF is not read here, only checked for existence. sPath3 stays empty when there is
         // no PDF version, but then the PDF format is never chosen below.
         if (sPdfFileName.Length > 0)
         {
            sDirectory = Constants.sSerfEzineDirectory + "Ezine" + sEzineID + "/Pdf";
            sPath3 = sDirectory + "/Issue" + sIssueID;

            if (System.IO.File.Exists (sPath3) == false)
            {
               AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Mail"
                                                     , "The PDF version of the ezine does not physically exist. "
                                                     , "If you keep getting this error, inform your server administrator."
                                                     , ""
                                                     , ""
                                                     , userHash
                                                     , responseBodyArrayList);
               return;
            }

            // The stored file has no extension, so it is copied beside itself with ".pdf" added,
            // overwriting any earlier copy, and the attachment is made from that copy. The copy
            // remains on disk after sending.
            System.IO.File.Copy (sPath3, sPath3 + ".pdf", true);
         }

         // New lists are stored with the indexer rather than Add, so this works whether or not the
         // keys already exist. It also drops any entries left from earlier in the request before
         // the fill. Only the e-mail list is used below.
         userHash ["affinityMemberNameArrayList"] = new ArrayList ();
         ArrayList affinityMemberEmailArrayList = new ArrayList ();
         userHash ["affinityMemberEmailArrayList"] = affinityMemberEmailArrayList;
         fillEmailArrayListsForAffinity (iAffinityID, userHash, responseBodyArrayList);

         // iEmailSent counts only messages actually handed to SmtpMail.Send.
         int iEmailSent = 0;
         NameValueCollection collection2 = httpRequest.Form;
         // Each posted field name is tested once. Names without "@", such as Subject, Body,
         // IssueID and EzineID, are skipped.
         for (int i = 0; i < collection2.Count; i++)
         {
            string sMemberFormItem = collection2.GetKey (i);
            // ArrayList.Contains uses string equality, which is exact and case-sensitive. A
            // checked address must match the stored, trimmed e-mail character for character to be
            // mailed.
            if (sMemberFormItem.IndexOf ("@") != -1
               && affinityMemberEmailArrayList.Contains (sMemberFormItem))
            {
               try
               {
                  string sMember_Email = sMemberFormItem;

                  //create instance of MailMessage
                  System.Web.Mail.MailMessage mailObj = new System.Web.Mail.MailMessage();

                  //set From property
                  mailObj.From = sMyEmail;
                  // When a server From address is configured, the message is sent from it and the
                  // user's address goes in Reply-To. Otherwise the user's own address is the From
                  // address.
                  if (Constants.sServerEmailFromAddress.Length > 0)
                  {
                     mailObj.From = Constants.sServerEmailFromAddress;
                     mailObj.Headers ["Reply-To"] = sMyEmail;
                  }
                  else
                  {
                     mailObj.From = sMyEmail;
                  }

                  //set To property
                  mailObj.To = sMember_Email;

                  //set Subject property
                  mailObj.Subject = sSubject;

                  // Fallback order depends on the stated preference. HTML falls back to plain
                  // text, then PDF. Plain text falls back to PDF, then HTML. PDF falls back to
                  // plain text, then HTML. For example, a PDF reader of an issue with only an HTML
                  // version gets HTML. Any other preference value leaves the format at -1.
                  int iRecipientPreferredFormat = GetPreferredEzineFormat (sMemberFormItem, userHash, responseBodyArrayList);
                  int iFormatFinallyUsed = -1;
                  if (iRecipientPreferredFormat == Constants.PREFERRED_EZINE_FORMAT_HTML)
                  {
                     if (sHtmlFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_HTML;
                     }
                     else if (sPlainTextFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PLAINTEXT;
                     }
                     else if (sPdfFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PDF;
                     }
                  }
                  else if (iRecipientPreferredFormat == Constants.PREFERRED_EZINE_FORMAT_PLAINTEXT)
                  {
                     if (sPlainTextFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PLAINTEXT;
                     }
                     else if (sPdfFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PDF;
                     }
                     else if (sHtmlFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_HTML;
                     }
                  }
                  else if (iRecipientPreferredFormat == Constants.PREFERRED_EZINE_FORMAT_PDF)
                  {
                     if (sPdfFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PDF;
                     }
                     else if (sPlainTextFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_PLAINTEXT;
                     }
                     else if (sHtmlFileName.Length > 0)
                     {
                        iFormatFinallyUsed = Constants.PREFERRED_EZINE_FORMAT_HTML;
                     }
                  }
                  // a member who chose "Never Send Via E-mail" (no format left) gets no message
                  if (iFormatFinallyUsed == -1) continue;
                  
                  // Body starts out null, and concatenating null with a string yields the string.
                  // The file's lines are joined exactly as GetFileIntoArrayList returned them,
                  // with no separator added here.
                  if (iFormatFinallyUsed == Constants.PREFERRED_EZINE_FORMAT_HTML)
                  {
                     for (int j = 0; j < sourceHtmlArrayList.Count; j++)
                     {
                        sEndOfHtml = (string) sourceHtmlArrayList [j];
                        mailObj.Body = mailObj.Body + sEndOfHtml;
                     }
                     mailObj.BodyFormat = System.Web.Mail.MailFormat.Html;
                  }
                  else if (iFormatFinallyUsed == Constants.PREFERRED_EZINE_FORMAT_PLAINTEXT)
                  {
                     // The plain-text version is joined the same way and sent with the Text body
                     // format.
                     for (int j = 0; j < sourcePlainTextArrayList.Count; j++)
                     {
                        sEndOfHtml = (string) sourcePlainTextArrayList [j];
                        mailObj.Body = mailObj.Body + sEndOfHtml;
                     }
                     mailObj.BodyFormat = System.Web.Mail.MailFormat.Text;
                  }
                  else if (iFormatFinallyUsed == Constants.PREFERRED_EZINE_FORMAT_PDF)
                  {
                     // PDF recipients get the form's Body text as a plain-text body, with the
                     // ".pdf" copy made earlier attached.
                     mailObj.Body = sBody;
                     mailObj.BodyFormat = System.Web.Mail.MailFormat.Text;
                     System.Web.Mail.MailAttachment attachObj1 = new System.Web.Mail.MailAttachment (sPath3 + ".pdf");
                     mailObj.Attachments.Add (attachObj1);
                  }

                  //Your server configured as SMTP server - mandatory
                  System.Web.Mail.SmtpMail.SmtpServer = Constants.sSmtpServer;
                  //on the port that web.config's mailSettings give the program's other mail (25 when none)
                  mailObj.Fields ["http://schemas.microsoft.com/cdo/configuration/smtpserverport"] = new System.Net.Mail.SmtpClient ().Port;
            
                  //send the mail - mandatory
                  System.Web.Mail.SmtpMail.Send (mailObj);

                  // Reached only after Send returns without throwing, so the count shown later is
                  // the number of messages actually sent.
                  iEmailSent += 1;
               }
               catch (Exception ex)
               {
                  // The first exception ends the whole run. Messages already sent stay sent, and
                  // the confirmation page with the count is not shown.
                  AppendHtmlTotalAffinityFeedbackMessage ("Ezine Not Mailed"
                                                        , "The ezine was not mailed because an error happened trying to send it:"
                                                        , ex.ToString ()
                                                        , "<p>If this keeps happening, please report it to your server administrator."
                                                        , ""
                                                        , userHash
                                                        , responseBodyArrayList);
                  return;
               }
            }
         }

         // The confirmation page is built only after every checked address has been processed
         // without an exception.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
         string sAffinity = GetAffinityTitle (iAffinityID.ToString (), userHash, responseBodyArrayList);
         // The ezine title shown comes from the current ezine in userHash, not from the posted
         // EzineID.
         int iEzineID = GetIDofCurrentEzine (userHash, responseBodyArrayList);
         string sEzineTitle = GetEzineTitle (iEzineID.ToString (), userHash, responseBodyArrayList);
         AppendHtmlAffinityHeadingsWithStyle (iAffinityID
                                            , "Group"
                                            , sAffinity
                                            , "Ezine"
                                            , sEzineTitle
                                            , "AffinityBoundingTable"
                                            , userHash
                                            , responseBodyArrayList);

         AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         sValue = "<p><span class=\"AffinityHeading3\">Ezine Issue Sent</span>&nbsp;<br>";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sValue, false, responseBodyArrayList);
         ConcludeHtmlTableCell (responseBodyArrayList);

         ConcludeHtmlTableRow (responseBodyArrayList);
         BeginHtmlRowWithStyle ("AffinityDialog", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogCenter", userHash, responseBodyArrayList);

         // Pluralizes the count: 0 gives "0 users", 1 gives "1 user" and 3 gives "3 users".
         sValue = "The ezine issue was e-mailed to " + iEmailSent + " user";
         if (iEmailSent == 0 || iEmailSent > 1)
         {
            sValue += "s";
         }
         sValue += ".";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sValue, false, responseBodyArrayList);
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlAffinityDialogTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
         DisplayCurrentEzineGenericWhatToDoMenu (userHash, responseBodyArrayList);         

         // Outside the ezine control the page also gets the affinity menu and user options; inside
         // it, the bounding table is simply closed.
         if (bThisIsEzineControl == false)
         {
            AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);

            DisplayCurrentAffinityGenericWhatToDoMenu (Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                                                       userHash,
                                                       responseBodyArrayList);
            
            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel (true
                                                , true
                                                , userHash
                                                , Constants.bCenteringDueToSidebar
                                                , responseBodyArrayList);
         }
         else
         {
            ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);
         }
      }

      /// <summary>
      /// Mails the posted Subject and Body, as HTML, to every posted field name that contains "@",
      /// using System.Net.Mail. The checks for subject, SMTP server and sender address come first,
      /// as in the ezine handler. It does not compare the addresses with the member lists, so any
      /// "@" field name in the post is mailed. The first exception stops the loop and reports it.
      /// </summary>
      public void affinityEmailSeveral (Hashtable userHash, ArrayList responseBodyArrayList)
      {
         int iAffinityID = GetIDofCurrentAffinity (userHash, responseBodyArrayList);

         HttpRequest httpRequest = (HttpRequest) userHash ["HttpRequest"];

         string sSubject = httpRequest ["Subject"];
         string sBody = httpRequest ["Body"];
         string sAffinityID = httpRequest ["AffinityID"];
         int iMyID = (int) userHash ["ID"];
         string sFullName = GetFirstNameFromUserID (iMyID, userHash, responseBodyArrayList)
                            + " "
                            + GetLastNameFromUserID (iMyID, userHash, responseBodyArrayList);
         string sMyEmail = GetEmailFromUserID (iMyID, userHash, responseBodyArrayList);
         string sValue = "";

         if (sSubject == null || sSubject.Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Email Element Missing"
                                                  , "In order to send e-mail, you must supply a subject. "
                                                  , "Click your browser's Back button to try again."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         // The SMTP server setting must be non-empty before any message is built.
         if (Constants.sSmtpServer.Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("SMTP Mail Server Undefined"
                                                  , "In order to send e-mail, your system administrator needs to configure "
                                                  , "the SmtpServer parameter in the Serf configuration file. "
                                                  , ""
                                                  , "Please tell your system administrator this needs to be done."
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         // A null or whitespace-only sender address stops the run, because that address is used as
         // From or Reply-To.
         if (sMyEmail == null || sMyEmail.Trim ().Length == 0)
         {
            AppendHtmlTotalAffinityFeedbackMessage ("Cannot Send Unregistered Mail"
                                                  , "In order to send e-mail, you must first register your e-mail address "
                                                  , "via the e-mail option on the Serf control panel."
                                                  , ""
                                                  , ""
                                                  , userHash
                                                  , responseBodyArrayList);
            return;
         }

         int iEmailSent = 0;
         NameValueCollection collection2 = httpRequest.Form;
         for (int i = 0; i < collection2.Count; i++)
         {
            string sMemberFormItem = collection2.GetKey (i);
            // Only the "@" test selects recipients. Every field name containing one is treated as
            // an address, including ones that are not group members.
            if (sMemberFormItem.IndexOf ("@") != -1)
            {
               try 
               {
                  string sMember_Email = sMemberFormItem;

                  // A new SmtpClient is made for each recipient, pointed at the configured server.
                  System.Net.Mail.SmtpClient smtpClient =
                     new System.Net.Mail.SmtpClient (Constants.sSmtpServer);

                  // Credentials are set only when both a user name and a password are configured.
                  // Otherwise the client keeps its default credential settings.
                  if (Constants.sSmtpUserName.Length > 0
                    && Constants.sSmtpPassword.Length > 0)
                  {
                     System.Net.NetworkCredential basicCredential
                        = new System.Net.NetworkCredential (Constants.sSmtpUserName
                                                          , Constants.sSmtpPassword);

                     smtpClient.UseDefaultCredentials = false;
                     smtpClient.Credentials = basicCredential;
                  }

                  System.Net.Mail.MailAddress fromAddress = null;
                  // The server From address takes precedence when configured; otherwise the user's
                  // own address is used.
                  if (Constants.sServerEmailFromAddress.Length > 0)
                  {
                     fromAddress = new System.Net.Mail.MailAddress (Constants.sServerEmailFromAddress);
                  }
                  else
                  {
                     fromAddress = new System.Net.Mail.MailAddress (sMyEmail);
                  }

                  // The MailAddress constructor throws FormatException for a malformed string. A
                  // field name such as "a@" would throw, be caught below, and end the whole run.
                  System.Net.Mail.MailAddress toAddress = new System.Net.Mail.MailAddress  (sMemberFormItem);
                  System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage (fromAddress
                                                                                   , toAddress);

                  //set From property
                  if (Constants.sServerEmailFromAddress.Length > 0)
                  {

                     // Reply-To is added only when the message comes from the server address, so
                     // replies still reach the user.
                     msg.Headers ["Reply-To"] = sMyEmail;
                  }

                  //set Subject property
                  msg.Subject = sSubject;

                  //set Body property
                  msg.Body = sBody;

                  // BodyFormat
                  msg.IsBodyHtml = true;

                  //send the mail - mandatory
                  smtpClient.Send (msg);

                  // Counts only messages that smtpClient.Send accepted without throwing.
                  iEmailSent += 1;
               }
               catch (Exception ex)
               {
                  // Messages sent before the failure are not undone, and the count for them is not
                  // shown.
                  AppendHtmlTotalAffinityFeedbackMessage ("Message Not Mailed"
                                                        , "The message was not mailed because an error happened trying to send it:"
                                                        , ex.ToString ()
                                                        , "<p>If this keeps happening, please report it to your server administrator."
                                                        , ""
                                                        , userHash
                                                        , responseBodyArrayList);
                  return;
               }
            }
         }
         // The confirmation headings say "E-mail" and "Confirming outgoing mail" rather than an
         // ezine title.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn (userHash, responseBodyArrayList);
         string sTitle = GetAffinityTitle (iAffinityID.ToString (), userHash, responseBodyArrayList);
         AppendHtmlAffinityHeadingsWithStyle (iAffinityID
                                            , "Group"
                                            , sTitle
                                            , "E-mail"
                                            , "Confirming outgoing mail"
                                            , "AffinityBoundingTable"
                                            , userHash
                                            , responseBodyArrayList);

         AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (userHash, responseBodyArrayList);
         sValue = "<p><span class=\"AffinityHeading3\">Mail Message Sent</span>&nbsp;<br>";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sValue, false, responseBodyArrayList);
         ConcludeHtmlTableCell (responseBodyArrayList);

         ConcludeHtmlTableRow (responseBodyArrayList);
         BeginHtmlRowWithStyle ("AffinityDialog", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityDialogCenter", userHash, responseBodyArrayList);

         // Same plural rule as the ezine confirmation: "1 user", but "0 users" or "2 users".
         sValue = "The message was e-mailed to " + iEmailSent + " user";
         if (iEmailSent == 0 || iEmailSent > 1)
         {
            sValue += "s";
         }
         sValue += ".";
         AppendHtmlText ("", Constants.SCREENTEXTCOLOR, userHash, sValue, false, responseBodyArrayList);
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlAffinityDialogTableRowAndColumn (userHash, responseBodyArrayList);
         ConcludeHtmlColumnWithStyle (userHash, responseBodyArrayList);
         ConcludeHtmlRowWithStyle (userHash, responseBodyArrayList);

         BeginHtmlRowWithStyle ("AffinityBoundingTable", userHash, responseBodyArrayList);
         BeginHtmlColumnWithStyle ("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
         // Unlike the ezine handler, this page always adds both menus and the user options,
         // because it has no ezine-control mode.
         DisplayCurrentEmailServicesGenericWhatToDoMenu (userHash, responseBodyArrayList);
         AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
         DisplayCurrentAffinityGenericWhatToDoMenu (Constants.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                                                    userHash,
                                                    responseBodyArrayList);      
         ConcludeHtmlAffinityBoundingTableRowAndColumn (userHash, responseBodyArrayList);

         AppendHtmlOptionsForUserTypeAndLevel (true
                                             , true
                                             , userHash
                                             , Constants.bCenteringDueToSidebar
                                             , responseBodyArrayList);
      }

      /// <summary>
      /// Returns true only when sAffinityID parses as an integer and the AffinityProperties setting
      /// for AFFINITY_PROPERTY_DISCUSSIONS_ARE_THREADED equals "Yes" exactly. A non-numeric ID
      /// returns false without querying.
      /// </summary>
      bool AreDiscussionsThreadedInThisAffinity (string sAffinityID, Hashtable userHash)
      {
         bool bDiscussionsAreThreaded = false;

         int iAffinityID;
         if (int.TryParse (sAffinityID, out iAffinityID) == false)
         {
            return bDiscussionsAreThreaded;
         }

         string sql = "select setting from AffinityProperties where AffinityID = ";
         sql += iAffinityID;
         sql += " and PropertyID = ";
         sql += Constants.AFFINITY_PROPERTY_DISCUSSIONS_ARE_THREADED;
         // A null result, meaning no matching row, leaves the answer false.
         object o = SubmitSqlExecuteScalar (sql, userHash);
         if (o != null)
         {
            // Object.Equals on a string value is an exact, case-sensitive comparison, so "yes" or
            // "Yes " gives false.
            if (o.Equals ("Yes"))
            {
               bDiscussionsAreThreaded = true;
            }
         }

         return bDiscussionsAreThreaded;
      }
   }
}
