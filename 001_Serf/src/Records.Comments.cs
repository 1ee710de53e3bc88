/*
 * Renders a staff page that lists student comments from ItemResults for one course and syllabus,
 * and lets staff hide one comment or unhide all of them. viewComments selects rows with
 * ParameterID 27 and a non-empty UserComment, then writes one HTML table per row into
 * responseBodyArrayList. Each table's action links carry dot-separated IDs after "HideComment" or
 * "ShowAllComments", and the handlers of those names parse the same layout back out of
 * userHash["Command"]. HideComment and ShowAllComments check access twice, first for the session
 * course and then for the course named in the command, then switch ParameterID between 27 and
 * c.ELEMENT_HIDDEN_STUDENT_COMMENT and call viewComments to redraw the list.
 * listGradesForIndividualStudent forwards a student filter to listIndividualGrades, and
 * SqlIntegerFromText turns command text into integers for the SQL.
 */
using System;
using System.Collections;
using System.Web;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Serf 
	{
	public partial class Records : Utility
	  {
  	
  	  /// <summary>
  	  /// Lists the visible comments for one course and syllabus. Every piece of output goes into
  	  /// responseBodyArrayList through the Begin, Append and Conclude helpers, so the order of the
  	  /// calls is the order of the HTML. HideComment passes (-1, -1) to keep the session pair, and
  	  /// ShowAllComments passes the pair parsed from its command.
  	  /// </summary>
  	  public void viewComments( int intPassedCourseID, 
  	                            int intPassedSyllabusID, 
  	                            System.Collections.Hashtable userHash, 
  	                            ArrayList responseBodyArrayList
                              )
		    {
        // These unboxing casts need each key to be present and to hold an int. A missing key gives
        // null, and the cast then throws.
        int intSyllabusID = (int)userHash["Syllabus"];
        int intCourseID = (int)userHash["Course"];
        int intPreviousType = (int)userHash["Type"];
        int intPreviousID = (int)userHash["ID"];
        
        // The passed pair replaces the session pair only when both values are other than -1. If
        // just one is -1, both session values are kept, so course and syllabus never come from
        // different sources.
        if (intPassedCourseID != -1 && intPassedSyllabusID != -1)
          {
          intCourseID = intPassedCourseID;
          intSyllabusID = intPassedSyllabusID;
          }
          
        // Counts the comments rendered. After the loop, zero selects the empty-list message.
        int intNumber = 0;
		  	string stringHTMLBlank = "";
		  	string strLineColor = (string)userHash["FillColor2"];
		  	
        AppendHtmlHeading ("View Comments", true, false, 2, userHash, responseBodyArrayList);

        // Access is checked against the chosen course before any query runs, so a refused user
        // gets only the feedback message.
        if (isThisUserPermittedAccessToGradesInCourse (intCourseID, userHash, responseBodyArrayList) == false)
          {
          AppendHtmlTotalFeedbackMessage
            ( 
            "Access to Grades Denied",
            "You are not authorized to review comments in this course.",
            "If you think you should be, consult your Serf system staff.",
            "",
            "",
            userHash,
            responseBodyArrayList
            );
          return;
          }


        // The IDs are ints, so only digits are concatenated into the SQL. DateTime is sorted by
        // text length first and then by text, which puts longer digit strings before shorter ones.
        // For example, "1000" sorts above "999", which a plain descending text sort would reverse.
        string sqlString = "select * from ItemResults where SyllabusID = " + intSyllabusID + 
		  	                       " and CourseID = " + intCourseID + 
		  	  										 " and UserComment <> '' " +
		  	  										 " and ParameterID = 27 " +  
                           " order by datalength(DateTime) DESC"
                                   + ", DateTime DESC" 
                           ;
		  	      
        SqlDataReader resultsReader;
        
        // A null reader is handled as if there were no rows. Nothing is listed, and intNumber
        // stays 0.
        resultsReader =  SubmitSqlExecuteReader(sqlString, true, userHash);

        if (resultsReader != null)
        	{
          while (resultsReader.Read())
            {
            // intNumber counts every row read, whether or not the rendering below succeeds.
            intNumber++;

            // These columns feed the links below. The hide link uses every one of them except
            // ItemID, and the item link uses ItemID with EventID.
            int intItemID = (int)resultsReader["ItemID"];
            int intEventID = (int)resultsReader["EventID"];
            int intDBUserID = (int)resultsReader["UserID"];
            int intModuleID = (int)resultsReader["ModuleID"];
            int intSection = (int)resultsReader["Section"];
            int intPoolID = (int)resultsReader["PoolID"];
            int intPosition = (int)resultsReader["Position"];
            int intRound = (int)resultsReader["Round"];
            int intRetry = (int)resultsReader["Retry"];
            
            
            // Each comment gets its own table, closed by ConcludeHtmlTable after the Actions row
            // and followed by a spacer of 12. Every row pairs a label cell, opened with 2, 3, with
            // a value cell, opened with 2, 1.
            BeginHtmlSizedTable (true, 1, 0, 2, 0, "", "ffffff", "", responseBodyArrayList);           

            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            // DateTime is stored as text. Surrounding whitespace is trimmed here so that the Int64
            // conversion below sees only the digits.
            string strTime = (string)resultsReader["DateTime"];
            if (strTime != null) {strTime = strTime.Trim();}
            else {strTime = "";}
            stringHTMLBlank = "Time:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
            // Convert.ToInt64 needs the trimmed text to be a whole number. An empty string throws
            // FormatException.
            stringHTMLBlank = SerfDateString
              (true, userHash, Convert.ToInt64(strTime), false, true, true, false, false);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "User:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
            // The first and last names are looked up separately for each comment, so one user who
            // has several comments is fetched once per comment.
            stringHTMLBlank = GetFirstNameFromUserID (intDBUserID, userHash, responseBodyArrayList) + 
                             " " + 
                             GetLastNameFromUserID (intDBUserID, userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "E-mail:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
            string strEmail = GetEmailFromUserID (intDBUserID, userHash, responseBodyArrayList);
            // The same decoded address is used both as the mailto target and as the visible link
            // text.
            stringHTMLBlank = "<a href=\"mailto:" + ConvertHtmlHexCodesToChars (strEmail, false) + "\">" + 
                  ConvertHtmlHexCodesToChars (strEmail, false) + "</a>";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "Course:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
            // The course ID is made into text and passed through ConvertHtmlHexCodesToChars before
            // the lookup. The returned name and title are decoded again when appended.
            stringHTMLBlank = GetCourseNameAndTitle
              (ConvertHtmlHexCodesToChars (Convert.ToString(intCourseID), false), userHash, responseBodyArrayList);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, 
              ConvertHtmlHexCodesToChars (stringHTMLBlank, false), false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "Event:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
            // The heading is fetched first. For the four event types tested below, that heading
            // text is handed to GetModuleTitle, and its result is shown instead.
            stringHTMLBlank = GetHeadingOfSyllabusEvent
              (Convert.ToString(intEventID), userHash, responseBodyArrayList);

            int intEventType = GetTypeOfSyllabusEvent
              (Convert.ToString(intEventID), userHash, responseBodyArrayList);
            if (intEventType == 19 ||
              intEventType == 20 ||
              intEventType == 28 ||
              intEventType == 29)
              {
              stringHTMLBlank = GetModuleTitle (stringHTMLBlank, userHash, responseBodyArrayList);
              }
            // The link target is the event's position within the syllabus, not its ID. The whole
            // anchor, including the title, is then passed through ConvertHtmlHexCodesToChars.
            stringHTMLBlank = "<a href=\"" + 
                                     c.sMyIPAddress + 
                                     "/Default.aspx?EditSyllabus:" +
                                     WhatSyllabusPositionIsThisEventID
                                     (intSyllabusID, intEventID, userHash, responseBodyArrayList) +
                                     "\">" + 
                                     stringHTMLBlank + 
                                     "</a>";
                                     
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, 
              ConvertHtmlHexCodesToChars (stringHTMLBlank, false), false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "Item:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);

            // The ">" after InspectItem belongs to the query text, not to the tag. The event, item
            // and syllabus IDs follow it: event 5, item 12 and syllabus 3 give
            // "InspectItem>5.12.3".
            stringHTMLBlank = "<a href=\"" + 
                                     c.sMyIPAddress + 
                                     "/Default.aspx?" +
                                     "InspectItem>";
            string stringLink = stringHTMLBlank + 
                                       intEventID + "." + 
                                       intItemID + "." + 
                                       intSyllabusID + "\">" + 
                         GetItemTitle (Convert.ToString(intItemID), userHash, responseBodyArrayList) + "</a>";
                               
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringLink, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "Comment:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);

            // A comment that starts with the 8-character "~~file~~" marker has the marker cut off.
            // The rest is passed to GetSegmentsFromLongStringIntoString, whose returned text is
            // displayed in its place; for example, "~~file~~77" passes "77".
            string strCommentString = (string)resultsReader["UserComment"];
            if (strCommentString.StartsWith("~~file~~"))
              {
              strCommentString =  GetSegmentsFromLongStringIntoString
								          (strCommentString.Substring(8), 
								   					false, userHash, responseBodyArrayList);
              }            
            stringHTMLBlank = ConvertHtmlHexCodesToChars (strCommentString, false);
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);
            
            BeginHtmlTableRow (responseBodyArrayList);
            BeginHtmlTableCell (responseBodyArrayList, 2, 3, "", null);   
            stringHTMLBlank = "Actions:";
            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, false, responseBodyArrayList);
            ConcludeHtmlTableCell (responseBodyArrayList);
            
            BeginHtmlTableCell (responseBodyArrayList, 2, 1, "", null);
                     
            // The field order here must match the parser in HideComment: user, module, event,
            // section, pool, position, syllabus, course, round, retry. That is ten fields joined
            // by nine dots, so user 4, module 1, event 9, section 0, pool 2, position 3, syllabus
            // 7, course 5, round 1 and retry 0 give "HideComment4.1.9.0.2.3.7.5.1.0".
            stringHTMLBlank =
                   "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" +
                                  "HideComment" + 
                                  intDBUserID + "." +
                                  intModuleID + "." +
                                  intEventID + "." +
                                  intSection + "." +
                                  intPoolID + "." + 
                                  intPosition + "." +
                                  intSyllabusID + "." + 
                                  intCourseID + "." + 
                                  intRound + "." +
                                  intRetry + 
                                  "\">" +
                  	"Hide This Comment</a> | "
                  	;
                  	
            // The grade link carries user, course, syllabus and event separated by dots. The event
            // type comes right after the event ID with no dot between them, followed by "~2".
            stringLink = stringHTMLBlank + 
                   "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" +
                                  "GradeEvent" + 
                                  intDBUserID + "." +
                                  intCourseID + "." +
                                  intSyllabusID + "." +
                                  intEventID + "." +
                                  intEventType + 
                                  "~2" + 
                                  "\">" +
                  	"Respond or Change the Grade</a> | "
                  	;
            // The course and syllabus pair here is the two-field layout that ShowAllComments
            // parses.
            stringLink = stringLink + 
                   "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" +
                                  "ShowAllComments" +
                                  intCourseID + "." +
                                  intSyllabusID + "\">" +
                   "Show All Comments</a>";

            AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringLink, false, responseBodyArrayList);

            ConcludeHtmlTableCell (responseBodyArrayList);
            ConcludeHtmlTableRow (responseBodyArrayList);


            ConcludeHtmlTable (responseBodyArrayList, true);
            AppendHtmlTransparentSpacer (12, userHash, responseBodyArrayList);
            }
          // The reader is closed only after every row has been rendered, and only in the branch
          // where it was opened.
          resultsReader.Close();
          }
          
        BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);          

        // A zero count gives the same message whether comments are hidden, none exist or the
        // reader was null.
        if (intNumber == 0)
          {
          stringHTMLBlank = "All of the comments are hidden.";
          AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLBlank, true, responseBodyArrayList);
          AppendHtmlTransparentSpacer (15, userHash, responseBodyArrayList);
          }
        
        // The footer links to the gradebook and to Show All Comments appear even when the list is
        // empty, so hidden comments can always be brought back.
        stringHTMLBlank = "<a href=\"" + 
                   c.sMyIPAddress + 
                                  "/Default.aspx?" + 
                                  "ClassGrades" + 
                                  "\">"  +
                               "Return to the Gradebook" + 
                               "</a>";
        string stringHTMLLink = stringHTMLBlank;

        stringHTMLBlank =  
          	" | <a href=\"" + c.sMyIPAddress + "/Default.aspx?" + 
                                    "ShowAllComments" +
                                    intCourseID + "." +
                                    intSyllabusID + "\">" +
                     "Show All Comments</a>";
        
        stringHTMLLink = stringHTMLLink + stringHTMLBlank;
        
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, stringHTMLLink, true, responseBodyArrayList);
        
        ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
        AppendHtmlTransparentSpacer (9, userHash, responseBodyArrayList);           

        // The options menu for the user's type and level is appended last, after the footer frame.
        AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, 
          			              responseBodyArrayList);

		    }

  	  /// <summary>
  	  /// Handles a command built by viewComments's hide link. It marks that one comment hidden and
  	  /// redraws the list for the session course and syllabus.
  	  /// </summary>
  	  public void HideComment( System.Collections.Hashtable userHash,  
  	                           ArrayList responseBodyArrayList
                               )
		    {
        int intSyllabusIDFromHash = (int)userHash["Syllabus"];
        int intCourseIDFromHash = (int)userHash["Course"];
        int intPreviousType = (int)userHash["Type"];
        int intPreviousID = (int)userHash["ID"];
        
        // This first check uses the session course. The command's own course is checked again once
        // it has been parsed.
        if (isThisUserPermittedAccessToGradesInCourse (intCourseIDFromHash, userHash, responseBodyArrayList) == false)
          {
          AppendHtmlTotalFeedbackMessage
            ( 
            "Access to Grades Denied",
            "You are not authorized to delete comments in this course.",
            "If you think you should be, consult your Serf system staff.",
            "",
            "",
            userHash,
            responseBodyArrayList
            );
          return;
          }
          
        string stringCommand = (string)userHash["Command"];
        // The first field starts at index 11, just after "HideComment", and every later field lies
        // between two consecutive dots. The command needs all nine dots: with fewer, IndexOf
        // returns -1, the length passed to Substring goes negative, and Substring throws
        // ArgumentOutOfRangeException.
        int intPositionOfFirstDelimiter = stringCommand.IndexOf(".");
        string strUserID = "" + 
                      stringCommand.Substring (11, 
                      intPositionOfFirstDelimiter - 11
                      );
        int intPositionOfSecondDelimiter = stringCommand.IndexOf(".", intPositionOfFirstDelimiter + 1);
        string strModuleID = "" + 
                      stringCommand.Substring (intPositionOfFirstDelimiter + 1, 
                      intPositionOfSecondDelimiter - (intPositionOfFirstDelimiter + 1)
                      );
        int intPositionOfThirdDelimiter = stringCommand.IndexOf(".", intPositionOfSecondDelimiter + 1);
        string strEventID = "" + 
                      stringCommand.Substring (intPositionOfSecondDelimiter + 1, 
                      intPositionOfThirdDelimiter - (intPositionOfSecondDelimiter + 1)
                      );
        int intPositionOfFourthDelimiter = stringCommand.IndexOf(".", intPositionOfThirdDelimiter + 1);
        string strSection = "" + 
                      stringCommand.Substring (intPositionOfThirdDelimiter + 1, 
                      intPositionOfFourthDelimiter - (intPositionOfThirdDelimiter + 1)
                      );
        int intPositionOfFifthDelimiter = stringCommand.IndexOf(".", intPositionOfFourthDelimiter + 1);
        string strPoolID = "" + 
                      stringCommand.Substring (intPositionOfFourthDelimiter + 1, 
                      intPositionOfFifthDelimiter - (intPositionOfFourthDelimiter + 1)
                      );
        int intPositionOfSixthDelimiter = stringCommand.IndexOf(".", intPositionOfFifthDelimiter + 1);
        string strPosition = "" + 
                      stringCommand.Substring (intPositionOfFifthDelimiter + 1, 
                      intPositionOfSixthDelimiter - (intPositionOfFifthDelimiter + 1)
                      );
        int intPositionOfSeventhDelimiter = stringCommand.IndexOf(".", intPositionOfSixthDelimiter + 1);
        string strSyllabusID = "" + 
                      stringCommand.Substring (intPositionOfSixthDelimiter + 1, 
                      intPositionOfSeventhDelimiter - (intPositionOfSixthDelimiter + 1)
                      );
        int intPositionOfEighthDelimiter = stringCommand.IndexOf(".", intPositionOfSeventhDelimiter + 1);
        string strCourseID = "" + 
                      stringCommand.Substring (intPositionOfSeventhDelimiter + 1, 
                      intPositionOfEighthDelimiter - (intPositionOfSeventhDelimiter + 1)
                      );
        int intPositionOfNinthDelimiter = stringCommand.IndexOf(".", intPositionOfEighthDelimiter + 1);
        string strRound = "" + 
                      stringCommand.Substring (intPositionOfEighthDelimiter + 1, 
                      intPositionOfNinthDelimiter - (intPositionOfEighthDelimiter + 1)
                      );
        // Retry is everything after the ninth dot. Any trailing text stays in it and fails to
        // parse, which SqlIntegerFromText turns into -1.
        string strRetry = "" + 
                      stringCommand.Substring (intPositionOfNinthDelimiter + 1);

        // This check uses the course named in the command, so a command for another course is
        // refused even when the session course passed.
        if (isThisUserPermittedAccessToGradesInCourse (SqlIntegerFromText (strCourseID), userHash, responseBodyArrayList) == false)
          {
          AppendHtmlTotalFeedbackMessage
            ( 
            "Access to Grades Denied",
            "You are not authorized to delete comments in this course.",
            "If you think you should be, consult your Serf system staff.",
            "",
            "",
            userHash,
            responseBodyArrayList
            );
          return;
          }

        // update the database to mark the comment as hidden
        string stringSQLString =
					   "update ItemResults" +
					 	 " set ParameterID = " + c.ELEMENT_HIDDEN_STUDENT_COMMENT +
					 	 " where UserID = " + SqlIntegerFromText (strUserID) + 
						 " and ModuleID = " + SqlIntegerFromText (strModuleID) + 
						 " and EventID = " + SqlIntegerFromText (strEventID) + 
					   " and Section = " + SqlIntegerFromText (strSection) + 
					   " and PoolID = " + SqlIntegerFromText (strPoolID) +  
					   " and Position = " + SqlIntegerFromText (strPosition) + 
						 " and SyllabusID = " + SqlIntegerFromText (strSyllabusID) + 
						 " and CourseID = " + SqlIntegerFromText (strCourseID) + 
						 " and Round = " + SqlIntegerFromText (strRound) +
						 " and Retry = " + SqlIntegerFromText (strRetry) +
						 " and ParameterID = 27";
						 
			  // Every field goes through SqlIntegerFromText, so only integers reach the SQL. The
			  // ParameterID = 27 condition limits the update to visible comments, so hiding the
			  // same comment twice changes nothing the second time.
			  SubmitSQLExecuteNonQuery (stringSQLString, userHash);
			  // Passing -1 for both values redraws the session course and syllabus, not the pair
			  // carried in the command.
			  viewComments (-1, -1, userHash, responseBodyArrayList);
			  }     	
     	


  	  /// <summary>
  	  /// Reverses HideComment for a whole course and syllabus. Every hidden comment in that pair,
  	  /// from all users and items, gets ParameterID 27 back, and then the list is shown for the
  	  /// pair.
  	  /// </summary>
  	  public void ShowAllComments( System.Collections.Hashtable userHash,  
  	                               ArrayList responseBodyArrayList
                                   )
		    {
        int intSyllabusIDFromHash = (int)userHash["Syllabus"];
        int intCourseIDFromHash = (int)userHash["Course"];
        int intPreviousType = (int)userHash["Type"];
        int intPreviousID = (int)userHash["ID"];
        
        if (isThisUserPermittedAccessToGradesInCourse (intCourseIDFromHash, userHash, responseBodyArrayList) == false)
          {
          AppendHtmlTotalFeedbackMessage
            ( 
            "Access to Grades Denied",
            "You are not authorized to delete comments in this course.",
            "If you think you should be, consult your Serf system staff.",
            "",
            "",
            userHash,
            responseBodyArrayList
            );
          return;
          }
          
        string stringCommand = (string)userHash["Command"];
        // The course ID starts at index 15, just after "ShowAllComments", and runs up to the first
        // dot; the syllabus ID is the rest. "ShowAllComments5.7" gives course "5" and syllabus
        // "7". Without a dot, Substring throws.
        int intPositionOfFirstDelimiter = stringCommand.IndexOf(".");
        string intCourseID = "" + 
                      stringCommand.Substring (15, 
                      intPositionOfFirstDelimiter - 15
                      );
        string intSyllabusID = "" + 
                      stringCommand.Substring (intPositionOfFirstDelimiter + 1);

        // The course in the command is checked as well as the session course. Text that does not
        // parse reaches the check as -1.
        if (isThisUserPermittedAccessToGradesInCourse (SqlIntegerFromText (intCourseID), userHash, responseBodyArrayList) == false)
          {
          AppendHtmlTotalFeedbackMessage
            ( 
            "Access to Grades Denied",
            "You are not authorized to delete comments in this course.",
            "If you think you should be, consult your Serf system staff.",
            "",
            "",
            userHash,
            responseBodyArrayList
            );
          return;
          }
                      
		    // Only rows that currently hold the hidden value are changed, so comments that are
		    // already visible are untouched.
		    string stringSQLString =
					"update ItemResults" +
					" set ParameterID = 27" +
					" where SyllabusID = " + SqlIntegerFromText (intSyllabusID) + " and" + 
					" CourseID = " + SqlIntegerFromText (intCourseID) + " and" + 
					" ParameterID = " + c.ELEMENT_HIDDEN_STUDENT_COMMENT;
						 
			  SubmitSQLExecuteNonQuery (stringSQLString, userHash);
			  // Convert.ToInt32 throws FormatException on text that SqlIntegerFromText would have
			  // turned into -1. Both values being set here makes viewComments list this pair
			  // instead of the session pair.
			  viewComments (Convert.ToInt32(intCourseID), Convert.ToInt32(intSyllabusID), userHash, responseBodyArrayList);
			  }     	

/// <summary>
/// Drops the first 13 characters of Command and appends the rest unchanged to "UserID=". For
/// example, a remainder of "4.5.7" gives "UserID=4.5.7". The sort flag is passed through to
/// listIndividualGrades as it stands.
/// </summary>
public void listGradesForIndividualStudent( bool bSortGradesByDueDate,
                                            System.Collections.Hashtable userHash,  
  	                                        ArrayList responseBodyArrayList
                                          )
		  {

      string stringCommand = (string)userHash["Command"];
   
      string stringUserIDPart = stringCommand.Substring
            (13);
	   
	    string stringSqlWhereStudentIDIs = "UserID=" + stringUserIDPart; // "<user>.<course>.<syllabus>": listIndividualGrades converts each part
      
      listIndividualGrades
      	( bSortGradesByDueDate, stringSqlWhereStudentIDIs, userHash, responseBodyArrayList );
      }

  	  /// <summary>
  	  /// Returns the parsed int, or -1 when int.TryParse fails: for null, empty or non-numeric
  	  /// text, or a value outside the int range. For example, "42" gives 42, while "4.2" and
  	  /// "3000000000" both give -1.
  	  /// </summary>
  	  private int SqlIntegerFromText( string strText )
		    {
        int intValue;
        if (int.TryParse (strText, out intValue)) {return intValue;}
        return -1;
        }


      }
     
}
