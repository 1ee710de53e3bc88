/*
 * Records a grade and optional comment that a grader submitted for one user's attempt at one
 * syllabus event, then redraws the page the request came from. submitGrade reads session values
 * from userHash and form fields from its HttpRequest, and splits EventCode into ids. It rejects
 * the request when no grade or more than one kind of grade was chosen, or when the caller fails
 * the roster access check. Otherwise it replaces the user's latest Records row for the event,
 * keeping that submission's time, answer and formatting, moves long comments into the long strings
 * table, and may email the user. All output is appended to responseBodyArrayList through the
 * inherited Utility HTML helpers.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.VisualBasic;
using Serf;

namespace Serf
{
	public partial class Records : Utility
	{
		/// <summary>
		/// userHash must hold the caller's ID, Course, Type and HttpRequest; every outcome, success
		/// or failure, is written into responseBodyArrayList rather than returned.
		/// </summary>
		public void submitGrade( Hashtable userHash, ArrayList responseBodyArrayList ) {

			// redoID and redoCourseID are the logged-in grader and their current course; they are
			// used only for the notification settings and as the email sender.
			int redoID = (int)userHash["ID"];
			int redoCourseID = (int)userHash["Course"];
			HttpRequest hRequest = (HttpRequest)userHash["HttpRequest"];

			String text = hRequest[ "Text" ];
			String format = hRequest[ "Format" ];
			String letterGrade = hRequest[ "LetterGrade" ];
			String percent = hRequest[ "Percent" ];
			String points = hRequest[ "Points" ];
			String retry = hRequest[ "Retry" ];
			String eventCode = hRequest[ "EventCode" ];
			
			// EventCode has the form user.course.syllabus.event.attempt~return, so "12.5.3.7.2~1"
			// yields idStr 12, courseID 5, syllabusID 3, eventID 7, attempt 2 and eventCode2 1.
			int loc1 = eventCode.IndexOf( '.' );
			String idStr = eventCode.Substring( 0, loc1 );
			int loc2 = loc1 + 1;
			loc1 = eventCode.IndexOf( '.', loc2 );
			String courseID = eventCode.Substring( loc2, loc1 - loc2 );
			loc2 = loc1 + 1;
			loc1 = eventCode.IndexOf( '.', loc2 );
			String syllabusID = eventCode.Substring( loc2, loc1 - loc2 );
			loc2 = loc1 + 1;
			loc1 = eventCode.IndexOf( '.', loc2 );
			String eventID = eventCode.Substring( loc2, loc1 - loc2 );
			loc2 = loc1 + 1;
			loc1 = eventCode.IndexOf( '~', loc2 );
			String attempt = eventCode.Substring( loc2, loc1 - loc2 );
			loc2 = loc1 + 1;
			// eventCode2 picks the page redrawn after the message: 1 the assignment grading form,
			// 2 the user's individual grades, 3 the class grades; any other value redraws nothing.
			String eventCode2 = eventCode.Substring( loc2 );
			
			// Only a SortGradesByDueDates value of "yes", in any letter case, turns on due-date
			// sorting for the individual grades list.
			bool tryToSortGradesByDueDates = false;
			String sortGradesByDueDates;
			if ((sortGradesByDueDates = (String)userHash["SortGradesByDueDates"]) != null)
				if (sortGradesByDueDates.ToLower().Equals("yes"))
					tryToSortGradesByDueDates = true;

			int att = Convert.ToInt32( attempt );

			String sql = null;
			int recordsAffected = 0;
			// Form defaults mark an unused field, "0" for the letter and "-1" for percent and
			// points, so anyThingCount is how many grade kinds were filled in.
			int anyThingCount = 0;
			if (letterGrade.CompareTo("0") != 0) anyThingCount++;
			if (percent.CompareTo("-1") != 0) anyThingCount++;
			if (points.CompareTo("-1") != 0) anyThingCount++;

			if (anyThingCount == 0)
			{
				// With no grade but a comment, the grade becomes empty so the comment is still
				// recorded; that empty grade also drives the event type checks further down.
				if (text.Length > 0) letterGrade = "";
				else
				{
					AppendHtmlHeading( "Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList );
					BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
					AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade was not recorded because no grade was chosen.", true, responseBodyArrayList );
					ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
					if (eventCode2.CompareTo("1") == 0) displayGradeSpecificAssignmentForm( eventID, userHash, responseBodyArrayList );
					else if (eventCode2.CompareTo("2") == 0) listIndividualGrades( tryToSortGradesByDueDates, "UserID=" + idStr + "." + courseID + "." + syllabusID, userHash, responseBodyArrayList );
					else if (eventCode2.CompareTo("3") == 0) classGrades( idStr, 1, 0, -1, true, userHash, responseBodyArrayList );
					return;
				}
			}
			if (anyThingCount > 1)
			{
				AppendHtmlHeading( "Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList );
				BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade was not recorded because more than one type of grade was chosen.", true, responseBodyArrayList );
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "The grade must either be a letter, a percent, or a point value.", true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
				if (eventCode2.CompareTo("1") == 0) displayGradeSpecificAssignmentForm( "Assignments=" + eventID, userHash, responseBodyArrayList );
				else if (eventCode2.CompareTo("2") == 0) listIndividualGrades( tryToSortGradesByDueDates, "UserID=" + idStr + "." + courseID + "." + syllabusID, userHash, responseBodyArrayList );
				else if (eventCode2.CompareTo("3") == 0) classGrades( idStr, 1, 0, -1, true, userHash, responseBodyArrayList );
				return;
			}

			int loggedInType = (int)userHash["Type"];
			int loggedInID = (int)userHash["ID"];
			int iCourseID = Convert.ToInt32( courseID );
			Roster r = new Roster();
			int rosterID = r.getRosterIDforCourse( iCourseID, userHash, responseBodyArrayList );

			sql = null;
			// Types below 4 must teach the course that owns the roster and type 4 must be on the
			// roster; types below 3 pass regardless, and others may pass as team teachers. Once
			// noAccess is cleared, no later check sets it back.
			if (loggedInType < 4) sql = "select * from Courses where RosterID = " + rosterID + " and InstructorID = " + loggedInID;
			else if (loggedInType == 4) sql = "select * from Rosters where RosterID = " + rosterID + " and UserID = " + loggedInID;
			bool noAccess = true;
			object result = SubmitSqlExecuteScalar( sql, userHash );
			if (result != null)
				noAccess = false;
			if (loggedInType < 3)
				noAccess = false;
			else
				if (IsUserTeamTeacherInCourse( iCourseID, loggedInID, userHash, responseBodyArrayList ))
					noAccess = false;
			if (noAccess)
			{
				AppendHtmlTotalFeedbackMessage( "Grade Not Recorded", "The grade was not recorded because you do not have access to this course's roster.", "If you think you should have access to this course's roster, consult with your Serf administrator.", "", "", userHash, responseBodyArrayList );
				return;
			}

			// type stays 0 when no event row is found, which keeps it out of every special case
			// below.
			short type = 0;
			sql = "select Type from Events where SyllabusID = " + Convert.ToInt32( syllabusID ) + " and EventID = " + Convert.ToInt32( eventID );
			result = SubmitSqlExecuteScalar( sql, userHash );
			if (result != null) type = (short)result;

			Students s = new Students();
			int uID = Convert.ToInt32( idStr );
			int syllID = Convert.ToInt32( syllabusID );
			int evID = Convert.ToInt32( eventID );
			// The new row reuses the user's previous answer, formatting and submission time so
			// grading keeps what was turned in; a blank formatting value becomes 1 and a missing
			// time (-1) becomes the current time.
			String prevAnswer = s.getPreviousAnswerIfAny( iCourseID, syllID, eventID, uID, userHash, responseBodyArrayList );
			String prevFormattingAns = s.getPreviousFormattingAnsIfAny( iCourseID, syllID, eventID, uID, userHash, responseBodyArrayList );
			if (prevFormattingAns.Trim().Length == 0) prevFormattingAns = "1";
			long prevSubmissionTime = s.getPreviousSubmissionTimeIfAny( iCourseID, syllID, eventID, uID, userHash, responseBodyArrayList );
			if (prevSubmissionTime == -1) {
				JavaDate nowIsh = new JavaDate();
				prevSubmissionTime = nowIsh.getTime();
			}

			// Both deletes clear what the new insert replaces: every non-retry row, and the row
			// stamped with the previous submission time; other retry rows survive.
			sql = "delete from Records where UserID = " + uID + " and CourseID = " + iCourseID + " and SyllabusID = " + syllID + " and EventID = " + evID + " and Retry <> 1";
			recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
			sql = "delete from Records where UserID = " + uID + " and CourseID = " + iCourseID + " and SyllabusID = " + syllID + " and EventID = " + evID + " and DateTime = '" + prevSubmissionTime + "'";
			recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );

			// Counting the surviving rows gives the attempt number, so two kept retry rows make
			// curAttempt 3, which keys the long comment entry below.
			int nPastTries = 0;
			sql = "select Grade from Records where UserID = " + uID + " and CourseID = " + iCourseID + " and SyllabusID = " + syllID + " and EventID = " + evID + " order by datalength(DateTime), DateTime";
			SqlDataReader reader = SubmitSqlExecuteReader( sql, true, userHash );
			if (reader != null)
			{
				while (reader.Read()) nPastTries += 1;
				reader.Close();
			}

			// At most one kind is set here; an empty letter from a comment-only submission still
			// passes the "0" test, and "U" is stored as an empty grade.
			String grade = null;
			if (letterGrade.CompareTo("0") != 0) grade = letterGrade;
			else if (percent.CompareTo("-1") != 0) grade = percent;
			if (points != "-1") grade = points;
			if (grade.CompareTo("U") == 0) grade = "";

			String originalComment = text;
			// A comment starting with the 8-character ~~file~~ prefix names a stored text file
			// whose contents become the comment.
			if (originalComment.StartsWith( "~~file~~" ))
			{
				originalComment = GetSerfTextFileIntoString( text.Substring(8) );
			}
			// VerifyHtmlInString returns null when the comment's HTML is acceptable, otherwise an
			// error message that is shown to the grader.
			String message = VerifyHtmlInString( originalComment, userHash, responseBodyArrayList );
			if (message != null)
			{
				AppendHtmlTotalFeedbackMessage( "Grade Not Recorded", "The grade was not recorded because the comment contains a syntax error.", "The error message reads as follows:", message, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList );
				return;
			}

			int curAttempt = nPastTries + 1;
			originalComment = ConvertCriticalCharsToHtmlHexCodes( originalComment );
			// emailComment keeps the full converted text for the notification, before a long
			// comment is swapped for its file reference.
			String emailComment = originalComment;
			int evntID = Convert.ToInt32(eventID);
			int syllbsID = Convert.ToInt32(syllabusID);
			int usrID = Convert.ToInt32(idStr);
			// Any long comment saved earlier for this attempt is removed first, so a shorter new
			// comment leaves no stale entry behind.
			DeleteLongStringFromLongStringsTable( c.COMMENTSTRINGS, syllbsID, evntID, usrID, curAttempt, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList );
			// Comments over 252 characters go into the long strings table and the row stores a
			// reference instead; syllabus 3, event 7, user 12, attempt 3 gives
			// ~~file~~CommentSyl3Event7User12Attempt3.txt.
			if (originalComment.Length > 252)
			{
				if (!PutStringIntoLongStringsTable( originalComment, c.COMMENTSTRINGS, syllbsID, evntID, usrID, curAttempt, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList ))
				{
					AppendHtmlTotalFeedbackMessage( "Record an Answer", "A problem occurred recording the answer.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList );
					return;
				}
				originalComment = "~~file~~CommentSyl" + syllabusID + "Event" + eventID + "User" + idStr + "Attempt" + curAttempt + ".txt";
			}

			// Anything other than "1", including a missing field, is stored as 0.
			if (retry == null || !retry.Equals( "1" )) retry = "0";

			// notCalendar ends up true when the grade counts as recorded: either an empty grade on
			// event types 23, 31 or 13 to 19, which writes no row, or an insert that affected a
			// row.
			bool notCalendar = false;
			if (grade.CompareTo("") == 0)
			{
				if (type == 23
				||  type == 31
				||  (type >= 13 && type <= 19)
				) notCalendar = true;
			}
			if (!notCalendar)
			{
				int iFormat;
				// An unparsable Format leaves iFormat at 0.
				int.TryParse( format, out iFormat );
				// Values follow the table's column order: course, user, syllabus, event,
				// submission time, grade, null, previous formatting, new format, retry flag,
				// previous answer and comment, with single quotes doubled in grade and answer.
				sql = "insert into Records values (" + iCourseID + ", " + uID + ", " + syllID + ", " + evID + ", '" + prevSubmissionTime.ToString() + "', '" + grade.Replace( "'", "''" ) + "', null, " + prevFormattingAns + ", " + iFormat + ", " + retry + ", '" + (prevAnswer == null ? "" : prevAnswer.Replace( "'", "''" )) + "', '" + ConvertCriticalCharsToHtmlHexCodes( originalComment ) + "')";
				recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
				
				if (recordsAffected != 0)
				{
					notCalendar = true;
					// Mail is sent only when the grader's setting for sending grades and the
					// user's setting for receiving them both equal 1 for the grader's current
					// course.
					if (GetAutomaticNotificationsSetting( c.AUTOMATIC_NOTIFICATIONS_SEND_GRADES, redoID, redoCourseID, userHash ) == 1
					&&  GetAutomaticNotificationsSetting( c.AUTOMATIC_NOTIFICATIONS_RECEIVE_GRADES, uID, redoCourseID, userHash ) == 1
					)
					{
						String automaticNotificationEmailSubject = "Automatic Notification from " + GetFullNameOfCourse( iCourseID, userHash, responseBodyArrayList );
						String automaticNotificationEmailText = "You have just been assigned the grade of " + grade + " on assignment " + GetHeadingFromEventID( Convert.ToInt32( eventID ), userHash, responseBodyArrayList ) + " in the course " + GetFullNameOfCourse( iCourseID, userHash, responseBodyArrayList ) + ".";
						if (emailComment.Length > 0) automaticNotificationEmailText += "<p>Regarding this assignment, your instructor made the following comment:<p>" + emailComment;
						Email email = new Email();
						// A failed send is only logged to the monitor table, so the grade still
						// counts as recorded.
						try
						{
							email.SendMessageToUser( automaticNotificationEmailSubject, ConvertHtmlHexCodesToChars( automaticNotificationEmailText, false ), uID, redoID, userHash, responseBodyArrayList );
						}
						catch
						{
							AppendToSerfMonitorTable( "Problem sending automatic notification to user " + uID + " for grade on event " + eventID + " in course " + iCourseID + "." );
						}

					}
				}
			}

			// An empty grade on a type 19 event also wipes the user's records, module results and
			// item results for that event, plus module status for this course and for CourseID -1.
			if (grade.CompareTo("") == 0 && type == 19)
			{
				int iUserID = Convert.ToInt32( idStr );
				sql = "delete from Records where UserID = " + uID + " and CourseID = " + iCourseID + " and SyllabusID = " + syllID + " and EventID = " + evID;
				recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
				sql = "delete from ModuleResults where UserID = " + uID + " and CourseID = " + iCourseID + " and SyllabusID = " + syllID + " and EventID = " + evID;
				recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
				sql = "delete from ItemResults where UserID = " + uID + " and EventID = " + evID + " and SyllabusID = " + syllID + " and CourseID = " + iCourseID;
				recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
				sql = "delete from ModuleStatus where UserID = " + uID + " and (CourseID = " + iCourseID + " or CourseID = -1)";
				recordsAffected = SubmitSQLExecuteNonQuery( sql, userHash );
			}
			// The confirmation is followed by the page named in eventCode2; when nothing counted
			// as recorded, a system problem message is shown instead.
			if (notCalendar)
			{
				AppendHtmlHeading( "Grade Recorded", true, false, 2, userHash, responseBodyArrayList );
				BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Serf recorded the grade.  Now you may grade another assignment,", true, responseBodyArrayList );
				AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "go to the <a href=\"" + c.sMyIPAddress + "/" + "Default.aspx?ClassGrades~" + idStr + "\">Class Grades</a> report summary, or scroll down for other options.", true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
				if (eventCode2.CompareTo("1") == 0) { String qs = eventID; displayGradeSpecificAssignmentForm( qs, userHash, responseBodyArrayList ); }
				else if (eventCode2.CompareTo("2") == 0) listIndividualGrades( tryToSortGradesByDueDates, "UserID=" + idStr + "." + courseID + "." + syllabusID, userHash, responseBodyArrayList );
				else if (eventCode2.CompareTo("3") == 0) classGrades( idStr, 1, 0, -1, false, userHash, responseBodyArrayList );
			}
			else
			{
				AppendHtmlTotalFeedbackMessage( "Grade Not Recorded", "The grade was not recorded because of a system problem.", "Please tell your Serf system staff about this; it's not your fault.", "", "", userHash, responseBodyArrayList );
			}
			return;
		}
	}
}
