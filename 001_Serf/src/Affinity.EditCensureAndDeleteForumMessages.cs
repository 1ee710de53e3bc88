/*
 * Handles moderation of the current threaded discussion forum: editing or censuring one message,
 * deleting a whole thread, and confirming deletion of an entire forum. Display methods read stored
 * rows and append an HTML dialog to responseBodyArrayList. Handler methods read the posted fields
 * from the HttpRequest kept in userHash["HttpRequest"]. The handlers reject blank fields and any
 * ForumID that differs from the forum the session is in, run one SQL statement, and use its
 * affected-row count to choose between an error message and the thread or table-of-contents view.
 * bThisIsDiscussionForumControl switches between a self-contained form page and a postback button
 * inside a hosting control.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Data.SqlClient;

namespace Serf {
   public partial class Affinity : Utility {
      /// <summary>
      /// Saves an edited message. It reads Title, Text, Format, ForumID, PostID and ThreadID from
      /// the request and runs the checks in order: blank fields, forum match, title HTML, text
      /// HTML, then character conversion and length. It then rewrites Formatting, Subject and
      /// Message of the row with that PostID. Each failed check appends a feedback message and
      /// returns before any database write. On success the thread is redrawn by ViewThread at the
      /// edited post.
      /// </summary>
      public void EditThreadedForumMessage ( 
                    bool bThisIsDiscussionForumControl, Hashtable userHash,
                    System.Collections.ArrayList responseBodyArrayList ) {

         // The forum the session is currently in; it is compared below with the ForumID posted by
         // the form.
         int iForumID = GetIDofCurrentThreadedForum ( userHash, responseBodyArrayList );

         // The indexer on HttpRequest looks the name up across query string, form, cookies and
         // server variables, and returns null when the name is absent.
         HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
         String sTitle    = httpRequest["Title"];
         String sText     = httpRequest["Text"];
         String sFormat   = httpRequest["Format"];
         String sForumID  = httpRequest["ForumID"];
         String sPostID   = httpRequest["PostID"];
         String sThreadID = httpRequest["ThreadID"];

         // The title may be absent from the post, so a null title becomes an empty string. The
         // HTML check, the conversion and the SQL below then all get a string and store an empty
         // subject.
         if ( sTitle == null ) {
            sTitle = "";
         }



         // Verify that there are no null responses.
         // This should never happen.
         
         if ( ( sText == null ) ||
              ( sText.CompareTo ("") == 0 ) ||
              ( sFormat == null ) ||
              ( sFormat.CompareTo ("") == 0 ) ) {

            // Text and Format are both required, so a null or empty value for either stops the
            // edit here with no database change.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Edit a Forum Message",
                 "A field was left blank on the message edit form.",
                 "The response cannot be recorded.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
            // Returning here leaves only the feedback message in the response body; no thread view
            // is appended.
            return;
         }



         // This prevents a user from using the browser's History
         // mechanism to try to change a response in a forum that
         // the user is not in (but has been in in the past.)

         if ( iForumID != Convert.ToInt32 ( sForumID ) ) {

            // Convert.ToInt32 returns 0 for a null ForumID and throws FormatException for
            // non-numeric text. A missing ForumID therefore only passes this check when the
            // current forum id is also 0.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Edit a Forum Message",
                 "The form is trying to write to a forum",
                 "that you are not in. You need to enter the forum",
                 "before you can edit messages in it.",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // Both casts unbox values stored in userHash; a missing entry yields null and the
         // unboxing cast throws.
         int iUserID    = (int) userHash ["ID"];
         int iUserLevel = (int) userHash ["Level"];



         // VerifyHtmlInString returns null when the string is acceptable and a non-null error text
         // otherwise, which is shown to the user verbatim.
         String sVerificationResult = "";

         // Check the title for bad HTML tags.

         sVerificationResult = VerifyHtmlInString (sTitle, userHash,
                                                   responseBodyArrayList);
         // The title is checked before the text, so when both are faulty only the title error is
         // reported.
         if ( sVerificationResult != null ) {

            // Five text arguments fill the feedback box; the verification result is passed as the
            // fourth so the user sees the exact error.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Replaced",
                 "The message was not replaced because " +
                 "the title contains a syntax error.",
                 "The error message reads as follows:",
                 sVerificationResult,
                 "Please press your browser's Back button and correct " +
                 "this error.",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // Check the response for critical bad HTML tags.

         sVerificationResult = VerifyHtmlInString (sText, userHash,
                                                   responseBodyArrayList);
         // The text is checked in its raw form; conversion to hex codes happens only after both
         // checks pass.
         if ( sVerificationResult != null ) {

            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Replaced",
                 "The message was not replaced because " +
                 "the text contains a syntax error.",
                 "The error message reads as follows:",
                 sVerificationResult,
                 "Please press your browser's Back button and correct " +
                 "this error.",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // Generate http hex codes for critical chars.

         sTitle = ConvertCriticalCharsToHtmlHexCodes ( sTitle );

         // Both strings are converted before the length check and before the SQL. The stored form
         // is therefore the converted one, and the display form reverses it with
         // ConvertHtmlHexCodesToChars.
         sText = ConvertCriticalCharsToHtmlHexCodes ( sText );



         // Make sure the message is less than 8,000 chars.

         if ( sText.Length > 7999 ) {

            // The length is measured after conversion, so any growth from the conversion counts
            // against the limit. A text of 7999 characters passes, and one of 8000 is rejected.
            // The title has no length check here.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Message Is Too Long",
                 "The message you wrote exceeds the limit of 8,000 characters.",
                 "Please write a shorter message, and if you must write more,",
                 "put the additional text into a reply to the message.",
                 "Click your browser's Back button to shorten the message.",
                 userHash,
                 responseBodyArrayList);

            // Rejecting here means the stored message keeps its previous content.
            return;
         }


         // Starting at 0 makes a failed parse below fall through to the "could not be inserted"
         // message, the same as an update that matched no row.
         int rowsAffected = 0;
         int iFormat;
         int iPostID;

         // Both values must parse as integers; for example a Format of "abc" skips the update
         // entirely. The && short-circuits, so iPostID is only read inside the block where it was
         // assigned.
         if ( Int32.TryParse ( sFormat, out iFormat ) &&
              Int32.TryParse ( sPostID, out iPostID ) ) {

            // Formatting and PostID come from parsed integers, so only digits reach the statement.
            // Subject and message have every single quote doubled so they stay inside their SQL
            // string literals; for example it's becomes 'it''s'. The ?? "" guards keep Replace
            // from being called on null.
            String sqlCommand = "" +
               "update ThreadedForumMessages set " +
               "Formatting = " + iFormat.ToString() +
               ", Subject = '" + ( sTitle ?? "" ).Replace ( "'", "''" ) +
               "', message = '" + ( sText ?? "" ).Replace ( "'", "''" ) +
               "' where PostID = " + iPostID.ToString();

            // The returned count is the number of rows the update touched; a PostID that matches
            // no row gives 0.
            rowsAffected = SubmitSQLExecuteNonQuery ( sqlCommand, userHash );
         }

         // Zero rows covers three cases: a Format or PostID that did not parse, a PostID with no
         // matching row, and a failed write.
         if ( rowsAffected == 0 ) {

            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Entered",
                 "The response could not be inserted into the database.",
                 "Please report this problem to your Serf system administrator.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
         } else {
            // ThreadID and PostID come from the posted fields. Convert.ToInt32 throws if either is
            // non-numeric, and the PostID was already parsed above for the update.
            ViewThread ( Convert.ToInt32 ( sThreadID ), Convert.ToInt32 ( sPostID ), 
                         bThisIsDiscussionForumControl, 
                         userHash, responseBodyArrayList );
         }

      // End editing threaded discussion response.
      }


      /// <summary>
      /// Builds the censure dialog for one message. It reads the row for sPostID, decodes its
      /// subject and message back to plain characters, and prefills a title field, a text area and
      /// three Format radio buttons. It also emits ForumID, PostID and ThreadID fields so
      /// CensureThreadedForumMessage can act on the same post. The layout is a nest of bounding,
      /// dialog and inner tables that must be closed in reverse order of opening.
      /// </summary>
      public void DisplayReplaceThreadedForumMessageForm ( String sPostID,
           bool bThisIsDiscussionForumControl, Hashtable userHash,
           System.Collections.ArrayList responseBodyArrayList ) {

         // The current forum id is used for the discussion title and is written back into the
         // form. The handler compares it with the forum the session is in at submit time.
         int iForumID =
            GetIDofCurrentThreadedForum ( userHash, responseBodyArrayList );

         // The discussion title appears in the headings next to the group title.
         String sTitle 
            = GetThreadedDiscussionTitle ( iForumID.ToString(), userHash,
                                           responseBodyArrayList );

         // These defaults survive when sPostID does not parse or names no row. An empty subject
         // then hides the title row, and ThreadID -1 is posted back.
         String sSubject       = "";
         String sMessage       = "";
         int    iThreadID      = -1;
         int iPostLevel   = -1;
         int iPostAncestor   = -1;
         int    iUserID        = -1;
         int    iFormatting    = -1;
         String sTimeCreated   = "";
         int    iSortOrder     = -1;


         // Retrieve message data from the table.

         String sqlCommand = "";

         // Stays null when sPostID is not an integer, which skips reading and leaves every default
         // in place.
         SqlDataReader dataReader = null; 
         int iPostID;

         // Parsing first means only the integer form of the id is placed in the query text.
         if ( Int32.TryParse ( sPostID, out iPostID ) ) {

            sqlCommand = "select * from ThreadedForumMessages" +
                         " where PostID = " + iPostID.ToString();

            // SubmitSqlExecuteReader is given true as its second argument; the reader it returns
            // is closed below once the row is read.
            dataReader = SubmitSqlExecuteReader ( sqlCommand, true,
                                                  userHash );
         }

         if ( dataReader != null ) {
            // Only the first matching row is read; with no row the defaults above are kept and the
            // reader is still closed.
            if ( dataReader.Read() ) {

            // Each cast assumes the column holds a non-null value of that type; a DBNull value
            // makes the cast throw InvalidCastException.
            iThreadID = (int) dataReader["ThreadID"];
            iPostLevel = (int) dataReader["ParentID"];
            iPostAncestor = (int) dataReader["PostLevel"];
            iSortOrder = (int) dataReader["SortOrder"];
            iUserID = (int) dataReader["UserID"];
            iFormatting = (int) dataReader["Formatting"];
            sTimeCreated = (string) dataReader["TimeCreated"];

            sSubject = (string) dataReader["Subject"];
            // Stored subjects hold hex codes for critical characters, so they are decoded here to
            // show readable text in the edit field. The handler encodes them again on save.
            sSubject = ConvertHtmlHexCodesToChars ( sSubject, false );

            sMessage = (string) dataReader["Message"];
            // The message is decoded the same way so the text area shows the characters the user
            // originally typed.
            sMessage = ConvertHtmlHexCodesToChars ( sMessage, false );
            }

            // Closed inside the null check, since there is no reader to close when the id failed
            // to parse.
            dataReader.Close();
         }




         // Opens the outer bounding table. Every branch at the end closes it with
         // ConcludeHtmlAffinityBoundingTableRowAndColumn.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn (
                 userHash, responseBodyArrayList );

         // The affinity id and title feed the headings, which show the group above the discussion.
         int iIDofCurrentAffinity 
             = GetIDofCurrentAffinity ( userHash, responseBodyArrayList);

         String sTitleOfCurrentAffinity
             = GetAffinityTitle ( iIDofCurrentAffinity.ToString(),
                          userHash, responseBodyArrayList );

         AppendHtmlAffinityHeadingsWithStyle ( iIDofCurrentAffinity, "Group", 
                      sTitleOfCurrentAffinity, "Discussion", sTitle,
                      "AffinityBoundingTable", userHash, responseBodyArrayList );


         // A 5-unit spacer separates the headings from the dialog.
         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );


         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList );

         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList);

         // Without a hosting control this method opens its own form that posts to the censure
         // handler. With a hosting control the postback button below carries the action instead.
         if ( ! bThisIsDiscussionForumControl ) {

            BeginHtmlForm ( "post", true,
                   c.sMyIPAddress + "/Default.aspx?censureThreadedForumMessage#Bookmark",
                   responseBodyArrayList );
         }

         String sMessageStart =
              "<span class=\"AffinityHeading3\">"
            + "Censure This Message"
            + "</span>";

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sMessageStart,
                          false, responseBodyArrayList );

         // The title row is emitted only when the stored subject has non-blank text. A reply with
         // an empty subject therefore posts no Title field at all.
         if ( sSubject.Trim().Length > 0 ) {

            // Each Conclude/Begin pair closes the current cell and row and opens a new row and
            // cell; this pattern repeats for every block of the dialog.
            ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
            ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );
            BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                    userHash, responseBodyArrayList );
            BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableLeft",
                                       userHash, responseBodyArrayList );

            AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                             "In the following field, enter the title of the message.",
                             false, responseBodyArrayList );

            ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
            ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

            BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                    userHash, responseBodyArrayList );

            BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );
            // The field is named Title so the handler reads it as httpRequest["Title"]. It is
            // prefilled with the decoded subject.
            AppendHtmlField ( "", 1, "Title", sSubject, 20, 80, true,
                                      responseBodyArrayList );
         }

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         // A nested sub-table holds the prompt and the text area. It is concluded before the outer
         // cell and row it sits in are closed.
         BeginHtmlTableWithStyle ( "AffinityDialogInnerSubTable",
                                   userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerSubTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerSubTableLeft",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                          "Enter the message in the box below." +
                          "  The message may contain HTML tags. ",
                          false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityDialogInnerSubTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerSubTableLeft",
                                    userHash, responseBodyArrayList );

         // The text area is named Text to match httpRequest["Text"] in the handler and starts with
         // the decoded message.
         AppendHtmlTextArea ( "Text", 8, 70, sMessage,
                              true, false, userHash, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         // Closes the sub-table opened for the message prompt and text area; the outer cell is
         // closed right after.
         ConcludeHtmlTableWithStyle ( userHash, responseBodyArrayList );


         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );


         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                         "In what format do you want this message to flow onto the screen?",
                         false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         // A second sub-table holds the three format choices, one per row.
         BeginHtmlTableWithStyle (
                        "AffinityDialogInnerSubTableFormatPrompts",
                                   userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerSubTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerSubTableLeft",
                                    userHash, responseBodyArrayList );

         // bTest is reset before each radio button so that only the button whose constant equals
         // the stored Formatting starts checked.
         bool bTest = false;
         if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT ) {
            bTest = true;
         }

         // All three buttons share the name Format, so only the selected value is posted. If none
         // is selected, Format is absent and the handler's blank-field check stops the save.
         AppendHtmlRadioButton ( "Format",
                    c.THREADEDFORUMMESSAGE_FORMATTING_PLAIN_TEXT.ToString(),
                     bTest, "Plain text (preserves carriage returns)",
                     responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerSubTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerSubTableLeft",
                                    userHash, responseBodyArrayList );

         bTest = false;
         if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED ) {
            bTest = true;
         }

         AppendHtmlRadioButton ( "Format",
                    c.THREADEDFORUMMESSAGE_FORMATTING_PREFORMATTED.ToString(),
                     bTest, "Preformatted (preserves all formatting)",
                     responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerSubTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerSubTableLeft",
                                    userHash, responseBodyArrayList );

         bTest = false;
         if ( iFormatting == c.THREADEDFORUMMESSAGE_FORMATTING_HTML ) {
            bTest = true;
         }

         AppendHtmlRadioButton ( "Format",
                    c.THREADEDFORUMMESSAGE_FORMATTING_HTML.ToString(),
                     bTest, "HTML (ignores carriage returns)",
                     responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         // Closes the format sub-table before the outer cell and row are closed.
         ConcludeHtmlTableWithStyle ( userHash, responseBodyArrayList );


         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                         "Click the Censure button to enter this modified response, or scroll down for other options.",
                          false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         // In a hosting control the button posts back with the control's UniqueID from userHash
         // and the censure action. Otherwise a plain submit button sends the form opened above.
         if ( bThisIsDiscussionForumControl ) {
            string sUniqueID = (string) userHash["UniqueID"];

            AppendHtmlSubmitButtonForPostback ( "Censure", false, sUniqueID,
                  "censureThreadedForumMessage#Bookmark", responseBodyArrayList );
         } else {
            AppendHtmlSubmitButton ( "Censure", false, responseBodyArrayList );
         }

         // ForumID, PostID and ThreadID go back with the submission. PostID is echoed as the given
         // string, while ThreadID is the value read from the row, which is -1 when no row was
         // found.
         AppendHtmlField ( null, 3, "ForumID", iForumID.ToString(), 0, 0,
                                    true,
                                 responseBodyArrayList );
         AppendHtmlField ( null, 3, "PostID", sPostID, 0, 0,
                                    true,
                                 responseBodyArrayList );
         AppendHtmlField ( null, 3, "ThreadID", iThreadID.ToString(), 0, 0,
                                    true,
                                 responseBodyArrayList );

         // The form is closed only when this method opened it, which keeps the form tags balanced.
         if ( ! bThisIsDiscussionForumControl ) {
            ConcludeHtmlForm ( true, responseBodyArrayList );
         }

         // Closing runs in reverse of opening: inner dialog table, dialog table, then the bounding
         // table's current cell and row.
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (
                 userHash, responseBodyArrayList);

         ConcludeHtmlAffinityDialogTableRowAndColumn ( 
                  userHash, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         // A fresh bounding-table row holds the discussion menu beneath the dialog.
         BeginHtmlRowWithStyle ( "AffinityBoundingTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityBoundingTableCenter",
                                    userHash, responseBodyArrayList );

         DisplayCurrentDiscussionGenericWhatToDoMenu ( userHash, 
                                           responseBodyArrayList );

         // Only the standalone page adds the affinity menu and the user options. Both branches
         // still close the bounding table.
         if ( ! bThisIsDiscussionForumControl ) {

            AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

            DisplayCurrentAffinityGenericWhatToDoMenu (
                   c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                   userHash, responseBodyArrayList );

            ConcludeHtmlAffinityBoundingTableRowAndColumn (
                    userHash, responseBodyArrayList);

            // The user options are appended after the bounding table is closed, so they sit
            // outside it.
            AppendHtmlOptionsForUserTypeAndLevel ( true, true,
                    userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

         } else {
            ConcludeHtmlAffinityBoundingTableRowAndColumn (
                     userHash, responseBodyArrayList);
         }

         return;

      }



      /// <summary>
      /// Saves a censured message, with the same checks, SQL shape and result handling as
      /// EditThreadedForumMessage. The differences are that a missing title is not replaced by an
      /// empty string, and the title is converted inline while the statement is built. This is the
      /// target of the censure dialog above.
      /// </summary>
      public void CensureThreadedForumMessage ( 
                    bool bThisIsThreadedForumControl, Hashtable userHash,
                    System.Collections.ArrayList responseBodyArrayList ) {

         // The posted ForumID must equal this value, so the censure only applies in the forum the
         // session is in now.
         int iForumID = GetIDofCurrentThreadedForum ( userHash, responseBodyArrayList );

         HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
         // These field names match the fields emitted by DisplayReplaceThreadedForumMessageForm:
         // Title, Text, Format, ForumID, PostID and ThreadID.
         String sTitle    = httpRequest["Title"];
         String sText     = httpRequest["Text"];
         String sFormat   = httpRequest["Format"];
         String sForumID  = httpRequest["ForumID"];
         String sPostID   = httpRequest["PostID"];
         String sThreadID = httpRequest["ThreadID"];



         // Verify that there are no null responses.
         // This should never happen.
         
         if ( ( sText == null ) ||
              ( sText.CompareTo ("") == 0 ) ||
              ( sFormat == null ) ||
              ( sFormat.CompareTo ("") == 0 ) ) {

            // Blank Text or a missing Format choice stops the censure here with no database
            // change.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Censure a Forum Message",
                 "A field was left blank on the message edit form.",
                 "The response cannot be recorded.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // This prevents a user from using the browser's History
         // mechanism to try to change a response in a forum that
         // the user is not in (but has been in in the past.)

         if ( iForumID != Convert.ToInt32 ( sForumID ) ) {

            // Convert.ToInt32 returns 0 for a null ForumID and throws on non-numeric text, so a
            // mismatch or missing value ends here.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Censure a Forum Message",
                 "The form is trying to write to a forum",
                 "that you are not in. You need to enter the forum",
                 "before you can edit messages in it.",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         int iUserID    = (int) userHash ["ID"];
         int iUserLevel = (int) userHash ["Level"];



         // A non-null result from VerifyHtmlInString marks a problem, and that result text is
         // shown to the user.
         String sVerificationResult = "";

         // Check the title for bad HTML tags.

         sVerificationResult = VerifyHtmlInString ( sTitle, userHash,
                                                   responseBodyArrayList );
         if ( sVerificationResult != null ) {

            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Replaced",
                 "The message was not replaced because " +
                 "the title contains a syntax error.",
                 "The error message reads as follows:",
                 sVerificationResult,
                 "Please press your browser's Back button and correct " +
                 "this error.",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // Check the response for critical bad HTML tags.

         sVerificationResult = VerifyHtmlInString ( sText, userHash,
                                                   responseBodyArrayList );
         if ( sVerificationResult != null ) {

            // The text is verified before conversion, as in the edit handler.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Replaced",
                 "The message was not replaced because " +
                 "the text contains a syntax error.",
                 "The error message reads as follows:",
                 sVerificationResult,
                 "Please press your browser's Back button and correct " +
                 "this error.",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // Generate http hex codes for critical chars.

         sText = ConvertCriticalCharsToHtmlHexCodes ( sText );



         // Make sure the message is less than 8,000 chars.

         if ( sText.Length > 7999 ) {

            // Only the converted message text is measured against the limit of at most 7999
            // characters; the title is not measured.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Message Is Too Long",
                 "The message you wrote exceeds the limit of 8,000 characters.",
                 "Please write a shorter message, and if you must write more,",
                 "put the additional text into a reply to the message.",
                 "Click your browser's Back button to shorten the message.",
                 userHash,
                 responseBodyArrayList);

            return;
         }


         // The starting value of 0 routes an unparsable Format or PostID to the error message
         // below.
         int rowsAffected = 0;
         int iFormat;
         int iPostID;

         if ( Int32.TryParse ( sFormat, out iFormat ) &&
              Int32.TryParse ( sPostID, out iPostID ) ) {

            // The title is hex-converted here rather than beforehand. The ?? "" covers a null
            // result, and single quotes are then doubled like the message's.
            String sqlCommand = "" +
               "update ThreadedForumMessages set " +
               "Formatting = " + iFormat.ToString() +
               ", Subject = '" + ( ConvertCriticalCharsToHtmlHexCodes ( sTitle ) ?? "" ).Replace ( "'", "''" ) +
               "', message = '" + ( sText ?? "" ).Replace ( "'", "''" ) +
               "' where PostID = " + iPostID.ToString();

            // The count is zero when the PostID matches no row.
            rowsAffected = SubmitSQLExecuteNonQuery ( sqlCommand, userHash );
         }

         if ( rowsAffected == 0 ) {

            AppendHtmlTotalAffinityFeedbackMessage (
                 "Response Not Entered",
                 "The response could not be inserted into the database.",
                 "Please report this problem to your Serf system administrator.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
         } else {
            // The posted ThreadID and PostID position the thread view on the censured post.
            ViewThread ( Convert.ToInt32 ( sThreadID ), Convert.ToInt32 ( sPostID ), 
                         bThisIsThreadedForumControl, 
                         userHash, responseBodyArrayList );
         }

         return;
      }
      /// <summary>
      /// Builds the confirmation dialog for deleting a thread. sThreadID is parsed and used as a
      /// PostID to fetch the post whose id equals the thread id, and that post's subject names the
      /// thread. The ThreadID read from that row is posted back to DeleteThreadedForumMessage.
      /// </summary>
      public void DisplayDeleteThreadedForumTopicAreYouSureForm (
              String sThreadID, bool bThisIsDiscussionForumControl,
              Hashtable userHash, System.Collections.ArrayList responseBodyArrayList ) {

         // The current forum id is used for the headings and echoed so the handler can check that
         // the forum has not changed.
         int iForumID =
            GetIDofCurrentThreadedForum ( userHash, responseBodyArrayList );

         String sTitle 
            = GetThreadedDiscussionTitle ( iForumID.ToString(), userHash,
                                           responseBodyArrayList );

         String sSubject       = "";
         String sMessage       = "";
         int    iThreadID      = -1;
         int iPostLevel   = -1;
         int iPostAncestor   = -1;
         int    iUserID        = -1;
         int    iFormatting    = -1;
         String sTimeCreated   = "";
         // These defaults are kept when the id does not parse or has no row; the dialog then shows
         // an empty subject and posts ThreadID -1.
         int    iSortOrder     = -1;


         // Retrieve message data from the table.

         String sqlCommand = "";

         SqlDataReader dataReader = null; 
         int iThreadPostID;

         // The thread id doubles as a PostID here, so the query fetches the thread's own post row.
         if ( Int32.TryParse ( sThreadID, out iThreadPostID ) ) {

            sqlCommand = "select * from ThreadedForumMessages" +
                         " where PostID = " + iThreadPostID.ToString();

            dataReader = SubmitSqlExecuteReader ( sqlCommand, true,
                                                  userHash );
         }

         if ( dataReader != null ) {
            // Only the first row is read; the reader is closed whether or not a row was found.
            if ( dataReader.Read() ) {

            // The casts require non-null int and string columns; a DBNull value would throw.
            iThreadID = (int) dataReader["ThreadID"];
            iPostLevel = (int) dataReader["ParentID"];
            iPostAncestor = (int) dataReader["PostLevel"];
            iSortOrder = (int) dataReader["SortOrder"];
            iUserID = (int) dataReader["UserID"];
            iFormatting = (int) dataReader["Formatting"];
            sTimeCreated = (string) dataReader["TimeCreated"];

            sSubject = (string) dataReader["Subject"];
            // The subject is decoded from hex codes so the dialog shows the thread title as typed.
            sSubject = ConvertHtmlHexCodesToChars ( sSubject, false );

            sMessage = (string) dataReader["Message"];
            sMessage = ConvertHtmlHexCodesToChars ( sMessage, false );
            }

            // Closing here frees the reader before the dialog HTML is built.
            dataReader.Close();
         }




         // Opens the bounding table, closed in both branches at the end of the method.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn (
                 userHash, responseBodyArrayList );

         int iIDofCurrentAffinity 
             = GetIDofCurrentAffinity ( userHash, responseBodyArrayList);

         String sTitleOfCurrentAffinity
             = GetAffinityTitle ( iIDofCurrentAffinity.ToString(),
                          userHash, responseBodyArrayList );

         AppendHtmlAffinityHeadingsWithStyle ( iIDofCurrentAffinity, "Group", 
                      sTitleOfCurrentAffinity, "Discussion", sTitle,
                      "AffinityBoundingTable", userHash, responseBodyArrayList );


         AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );


         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList );

         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList);


         // The standalone page wraps the dialog in its own form aimed at the delete handler. A
         // hosting control uses the postback button instead.
         if ( ! bThisIsDiscussionForumControl ) {
            BeginHtmlForm ( "post", true,
                c.sMyIPAddress + "/Default.aspx?deleteThreadedForumMessage#Bookmark",
                responseBodyArrayList );
         }

         String sDialogTitle =
              "<span class=\"AffinityHeading3\">"
            + "Delete a Thread"
            + "</span>";

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sDialogTitle,
                             false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableLeft",
                                    userHash, responseBodyArrayList );

         // The trailing <br>&nbsp; adds a blank line before the subject, which sits centred in its
         // own row.
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                  "You have chosen to delete the entire thread of discussion"
                     + " entitled:<br>&nbsp;",
                          false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sSubject,
                          false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );



         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableLeft",
                                    userHash, responseBodyArrayList );

         // The leading &nbsp;<br> adds a blank line after the subject.
         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                  "&nbsp;<br>Click the Delete button if you are sure you really"
                     + " want to delete this topic.",
                           false, responseBodyArrayList );
         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         // The hosted variant posts back through the control's UniqueID with the delete action;
         // otherwise a plain submit button sends the form.
         if ( bThisIsDiscussionForumControl ) {
            string sUniqueID = (string) userHash["UniqueID"];

            AppendHtmlSubmitButtonForPostback ( "Delete", false, sUniqueID,
                  "deleteThreadedForumMessage#Bookmark", responseBodyArrayList );
         } else {
            AppendHtmlSubmitButton ( "Delete", false, responseBodyArrayList );
         }


         // Only ForumID and ThreadID are needed by the delete handler. ThreadID is the value from
         // the fetched row, not the sThreadID argument.
         AppendHtmlField ( null, 3, "ForumID", iForumID.ToString(), 0, 0,
                                    true,
                                 responseBodyArrayList );
         AppendHtmlField ( null, 3, "ThreadID", iThreadID.ToString(), 0, 0,
                                    true,
                                 responseBodyArrayList );


         // The form is concluded only when it was begun above.
         if ( ! bThisIsDiscussionForumControl ) {
            ConcludeHtmlForm ( true, responseBodyArrayList );
         }

         // The tables are closed in reverse order of opening before the menu row is added.
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (
                 userHash, responseBodyArrayList);

         ConcludeHtmlAffinityDialogTableRowAndColumn ( 
                  userHash, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityBoundingTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityBoundingTableCenter",
                                    userHash, responseBodyArrayList );

         DisplayCurrentDiscussionGenericWhatToDoMenu ( userHash, 
                                           responseBodyArrayList );

         // The standalone page adds the affinity menu and the user options after the discussion
         // menu; the hosted variant only closes the bounding table.
         if ( ! bThisIsDiscussionForumControl ) {

            AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );

            DisplayCurrentAffinityGenericWhatToDoMenu (
                   c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                   userHash, responseBodyArrayList );

            ConcludeHtmlAffinityBoundingTableRowAndColumn (
                    userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel ( true, true,
                    userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

         } else {
            ConcludeHtmlAffinityBoundingTableRowAndColumn (
                     userHash, responseBodyArrayList);
         }

      }



      /// <summary>
      /// Deletes a whole thread after confirmation. It checks that ForumID and ThreadID were posted
      /// and that ForumID still matches the current forum, then removes every message carrying that
      /// ThreadID. It shows the forum's table of contents when at least one row was removed.
      /// </summary>
      public void DeleteThreadedForumMessage ( 
                    bool bThisIsDiscussionForumControl, Hashtable userHash,
                    System.Collections.ArrayList responseBodyArrayList ) {

         // The session's current forum, compared with the posted ForumID below.
         int iForumID = GetIDofCurrentThreadedForum ( userHash,
                                                      responseBodyArrayList );

         HttpRequest httpRequest = (HttpRequest) userHash["HttpRequest"];
         String sForumID  = httpRequest["ForumID"];
         String sThreadID = httpRequest["ThreadID"];


         // Verify that there are no null responses.
         // This should never happen.
         
         if ( ( sForumID == null ) ||
              ( sForumID.CompareTo ("") == 0 ) ||
              ( sThreadID == null ) ||
              ( sThreadID.CompareTo ("") == 0 ) ) {

            // Both ForumID and ThreadID are required; a blank value stops here before any delete.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Delete a Forum Thread",
                 "A field was left blank on the confirmation form.",
                 "The thread cannot be deleted.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }



         // This prevents a user from using the browser's History
         // mechanism to try to delete a thread in a forum that
         // the user is not in (but has been in in the past.)

         if ( iForumID != Convert.ToInt32 ( sForumID ) ) {

            // A ForumID that differs from the current forum stops the delete. Here ForumID cannot
            // be null, but non-numeric text still makes Convert.ToInt32 throw.
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Delete a Forum Thread",
                 "The form is trying to delete from a forum",
                 "that you are not in. You need to enter the forum",
                 "before you can delete threads in it.",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }


         // We delete the thread by deleting all messages in it.

         int rowsAffected = 0;
         // Parsing keeps non-numeric text out of the statement; a failed parse leaves rowsAffected
         // at 0.
         int iThreadID;

         if ( Int32.TryParse ( sThreadID, out iThreadID ) ) {

            // One statement removes the root post and all replies, since each carries the same
            // ThreadID. For example, a thread with a root post and four replies gives a count of
            // 5.
            String sqlCommand = "" +
               "delete from ThreadedForumMessages where ThreadID = " + iThreadID.ToString();

            rowsAffected = SubmitSQLExecuteNonQuery ( sqlCommand, userHash );
         }

         // Zero means the ThreadID did not parse or matched no message, for example the -1 posted
         // when the confirmation dialog found no row.
         if ( rowsAffected == 0 ) {
            AppendHtmlTotalAffinityFeedbackMessage (
                 "Thread Not Deleted",
                 "The thread could not be deleted from the database.",
                 "Please report this problem to your Serf system administrator.",
                 "",
                 "",
                 userHash,
                 responseBodyArrayList);
            return;
         }

         // After a successful delete the forum's table of contents is shown for the current forum.
         ViewThreadedForumTableOfContents ( false, false, false, true,
                     iForumID, bThisIsDiscussionForumControl,
                     userHash, responseBodyArrayList );
      }

      /// <summary>
      /// Builds the confirmation page for deleting an entire discussion forum. Unlike the thread
      /// dialogs it always opens its own form and has no hosted-control variant. It posts only
      /// ForumID to the deleteThreadedDiscussionForum action.
      /// </summary>
      public void DisplayDeleteAffinityDiscussionAreYouSureForm (
            String sForumID,
            System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList ) {

         // sForumID is passed to the title lookup as given, without parsing.
         String sTitle =
            GetThreadedDiscussionTitle ( sForumID, userHash,
                                              responseBodyArrayList );

         int iIDofCurrentAffinity =
             GetIDofCurrentAffinity ( userHash, responseBodyArrayList);

         String sTitleOfCurrentAffinity =
             GetAffinityTitle ( iIDofCurrentAffinity.ToString(),
                          userHash, responseBodyArrayList );

         // Opens the bounding table that ConcludeHtmlAffinityBoundingTableRowAndColumn closes near
         // the end.
         BeginHtmlAffinityBoundingTableRowAndFirstColumn ( userHash,
                                               responseBodyArrayList );

         AppendHtmlHeadingWithStyle ( sTitleOfCurrentAffinity, 1,
                           "AffinityBoundingTable",
                           userHash, responseBodyArrayList );


         BeginHtmlAffinityDialogTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList );

         BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered (
                 userHash, responseBodyArrayList);

         // The form is always opened here and is closed by the ConcludeHtmlForm call after the
         // fields.
         BeginHtmlForm ( "post", true,
                 c.sMyIPAddress + "/Default.aspx?deleteThreadedDiscussionForum",
                 responseBodyArrayList );

         String sDialogTitle =
              "<span class=\"AffinityHeading3\">"
            + "Delete the Entire Discussion Forum"
            + "</span>";

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sDialogTitle,
                             false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableLeft",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                  "You have chosen to delete the entire discussion forum"
                     + " entitled:",
                           false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );


         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         // The forum title sits in its own centred row between the two prompts.
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableTitleCenter",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, sTitle,
                          false, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );











         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableLeft",
                                    userHash, responseBodyArrayList );

         AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
                  "Click the Delete button if you are sure you really"
                     + " want to delete this discussion forum.",
                           false, responseBodyArrayList );
         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityDialogInnerTable",
                                 userHash, responseBodyArrayList );

         BeginHtmlColumnWithStyle ( "AffinityDialogInnerTableCenter",
                                    userHash, responseBodyArrayList );

         AppendHtmlSubmitButton ( "Delete", false, responseBodyArrayList );

         // sForumID is echoed exactly as received. This is the only field the deletion request
         // carries.
         AppendHtmlField ( null, 3, "ForumID", sForumID, 0, 0,
                                    true,
                                 responseBodyArrayList );

         ConcludeHtmlForm ( true, responseBodyArrayList );


         // The inner dialog table, the dialog table and the bounding cell and row are closed in
         // reverse of their opening.
         ConcludeHtmlAffinityDialogInnerTableRowAndColumn (
                 userHash, responseBodyArrayList);

         ConcludeHtmlAffinityDialogTableRowAndColumn ( 
                  userHash, responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityBoundingTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityBoundingTableCenter",
                                    userHash, responseBodyArrayList );

         // The manage menu fills the first new bounding-table row; the affinity menu follows in a
         // left-aligned row.
         DisplayManageAffinityGenericWhatToDoMenu ( true, userHash,
                                           responseBodyArrayList );

         ConcludeHtmlColumnWithStyle ( userHash, responseBodyArrayList );
         ConcludeHtmlRowWithStyle ( userHash, responseBodyArrayList );

         BeginHtmlRowWithStyle ( "AffinityBoundingTable",
                                 userHash, responseBodyArrayList );
         BeginHtmlColumnWithStyle ( "AffinityBoundingTableLeft",
                                    userHash, responseBodyArrayList );

         DisplayCurrentAffinityGenericWhatToDoMenu (
                   c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN,
                   userHash, responseBodyArrayList);

         // The bounding table is closed before the user options, which are appended outside it.
         ConcludeHtmlAffinityBoundingTableRowAndColumn ( userHash,
                                               responseBodyArrayList );

         AppendHtmlOptionsForUserTypeAndLevel ( true, true,
                     userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
      }
   }
}
