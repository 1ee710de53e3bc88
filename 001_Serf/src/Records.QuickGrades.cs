/*
 * Handles the QuickGrades feature: quickGrades shows the grade-entry view for one syllabus part,
 * and submitQuickGrades processes the posted form from that view. submitQuickGrades flattens the
 * posted form into one key=value& string. It reads three leading fields and then a repeating group
 * of three fields per student grade. For each grade it checks the caller's access to the course,
 * compares the new grade with the latest stored record and writes any change. It reports each
 * outcome as HTML appended to responseBodyArrayList and finally redisplays the grades through
 * classGrades. Both methods read request data from userHash, which carries the HttpRequest, the
 * caller's Type and ID, and the Command string.
 */
using System;
using System.Collections;
using System.Data.SqlClient ;
using System.Xml;
using System.Xml.Schema;
using System.Web;

namespace Serf
{
	/// <summary>Contains routines for functions related to Serf Records.</summary>
	public partial class Records : Utility 
	{
		#region Quick Grades

		/// <summary>
		/// Quick Grades submit method.
		/// </summary>
		public void submitQuickGrades (Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			// These are reset at the top of every loop pass, so a value never carries over from
			// one student's grade to the next.
			string moduleIDstr         = null;
			string gradeControlstr     = null;
			string gradeTextstr        = null;
			string gradeMenuControlstr = null;
			string userIDstr           = null;
			string courseIDstr         = null;
			string syllabusIDstr       = null;
			
			string msg    = "" ;
			string sqlStr = "" ;
			
			// The heading and frame are written before any parsing, so every error message lands
			// inside the frame. Each early error return concludes the frame and appends the
			// navigation options itself.
			AppendHtmlHeading ("Quick Grade Results", true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Printed below are the grades that changed as a result of your QuickGrades request.", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "If a student's name does not appear on this list, the student's grade was unchanged", true, responseBodyArrayList);
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "because you did not modify the student's grade on the QuickGrades form.", true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);

			string s = "";
			string partCounter = "-1" ;

			// The form is flattened into one string in form order, with each name and value passed
			// through ConvertHtmlHexCodesToChars. The parsing below relies entirely on that order.
			HttpRequest request = (HttpRequest) userHash ["HttpRequest"] ;
			for (int x = 0; x < request.Form.Count; x++)
			{			
				string key = request.Form.GetKey (x);
				s = s + ConvertHtmlHexCodesToChars (key, true);
				s = s + "=" ;
				string v = request.Form.Get (key);
				s = s + ConvertHtmlHexCodesToChars (v, true);
				// Because x is always below Count inside the loop, every pair is followed by '&',
				// the last one included.
				if ( x < request.Form.Count) s = s + "&";			
			}
			
			// Only the name of the first form field is kept; its value is skipped.
			int index = 0;
			int equalSignIndex = s.IndexOf ("=", index);
			int nextAmpersandIndex = s.IndexOf ("&", equalSignIndex);
			string Commandstr = s.Substring (0,equalSignIndex);

			// The second field's value is parsed as an integer and later passed to classGrades in
			// the position where quickGrades passes its syllabus value.
			index = nextAmpersandIndex + 1 ;
			equalSignIndex = s.IndexOf ("=", index);
			nextAmpersandIndex = s.IndexOf ("&", equalSignIndex);
            string IDstr = s.Substring(equalSignIndex + 1, nextAmpersandIndex - (equalSignIndex + 1));
			int quickGradeUserID = Convert.ToInt32(IDstr) ;
			
			// The third field's value is a timestamp for the form. Each stored record's DateTime
			// is compared with it before any grade is overwritten.
			index = nextAmpersandIndex + 1;
			equalSignIndex = s.IndexOf ("=", index);
			nextAmpersandIndex = s.IndexOf ("&", equalSignIndex);
            string Datastr = s.Substring(equalSignIndex + 1, nextAmpersandIndex - (equalSignIndex + 1));
			long quickGradeTime = Convert.ToInt64 (Datastr);
			
			index = nextAmpersandIndex + 1;
			bool flagEnd = false;
			
			// These cache the last course whose access check passed, so the database lookups run
			// only when the course changes between grades.
			bool checkCourseTest =  false;
			int checkedCourseID = -1;
			int numberUpdates = 0;
			
			// Each pass consumes three fields. The first is the grade text, whose name is the
			// dotted identifier. The next two are the grade control value and the grade menu
			// value, whose names are ignored.
			while (!flagEnd )
			{
				userIDstr     = "" ;
				courseIDstr   = "" ;
				syllabusIDstr = "";
				moduleIDstr   = "" ;
			 
				// These defaults mean "not set", and the decode step further down tests against
				// exactly these values.
				gradeTextstr        = "0";
				gradeControlstr     = "" ;
				gradeMenuControlstr = "-1" ;

				// Running out of '=' at the start of a group is the normal way the loop ends.
				equalSignIndex    = s.IndexOf ("=", index) ;
				if (equalSignIndex == -1)  
				{
					flagEnd = true ;
					break ;
				}
				moduleIDstr = s.Substring (index, equalSignIndex - index) ;
				nextAmpersandIndex = s.IndexOf ("&", equalSignIndex) ;
				
				// A grade-text value must be followed by '&'; otherwise the whole request is
				// rejected.
				if (nextAmpersandIndex == -1)
				{		
					
					msg = "The grades were not recorded because the grade command was invalid on the first syntax check" ;
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, false, responseBodyArrayList) ;
					ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
					AppendHtmlBreak (responseBodyArrayList);

					AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

					return ;
				}
				
				else
				{
                    gradeTextstr = s.Substring(equalSignIndex + 1, nextAmpersandIndex - (equalSignIndex + 1));
					index = nextAmpersandIndex + 1 ;
					
					// strip excess-in-query-string trailing space
					if (gradeTextstr.EndsWith (" "))
					{
						// For example, a posted value of "B " becomes "B+".
						gradeTextstr = gradeTextstr.Trim ();
						gradeTextstr += "+" ;
					}
					
					equalSignIndex    = s.IndexOf ("=", index);
					if (equalSignIndex == -1) 
					{
						msg = "The grades were not recorded because the grade command was invalid on the second syntax check" ;
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, false, responseBodyArrayList) ;
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
						AppendHtmlBreak (responseBodyArrayList);

						AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
						
						return ;
					}
					
					nextAmpersandIndex = s.IndexOf ("&", equalSignIndex) ;
					// With no '&' after the control value, it runs to the end of the string and
					// this group is the last.
					if (nextAmpersandIndex == -1) 
					{
						flagEnd = true ;
						gradeControlstr  = s.Substring (equalSignIndex+1);
					}
					else
					{ 
						gradeControlstr = s.Substring (equalSignIndex+1, nextAmpersandIndex - (equalSignIndex + 1));
						index = nextAmpersandIndex + 1;
					}
					
					equalSignIndex    = s.IndexOf ("=", index);
					if (equalSignIndex == -1) 
					{
						msg = "The grades were not recorded because the grade command was invalid on the third syntax check" ;
						AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, false, responseBodyArrayList) ;
						ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
						AppendHtmlBreak (responseBodyArrayList);

						AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

						return ;
					}
					
					nextAmpersandIndex = s.IndexOf ("&", equalSignIndex) ;
					if (nextAmpersandIndex == -1) 
					{
						flagEnd = true ;
						gradeMenuControlstr = s.Substring (equalSignIndex+1);
					}
					else
					{
						gradeMenuControlstr = s.Substring (equalSignIndex+1, nextAmpersandIndex - (equalSignIndex + 1));
						index = nextAmpersandIndex + 1;
					}
					
					// parse form input string (index is borrowed for it and put back after)
					int iFormStringIndex = index;
					// The dotted name has the form user.course.syllabus.part.eventType. For
					// example, "41.7.12.3.5" gives userIDstr "41", courseIDstr "7", syllabusIDstr
					// "12" and partCounter "3". The trailing event type is read again further
					// down. equalSignIndex and index are reused here for dot positions.
					equalSignIndex   = moduleIDstr.IndexOf ('.');
					userIDstr        = moduleIDstr.Substring(0, equalSignIndex) ;
					
					index        = equalSignIndex + 1; 
					equalSignIndex    = moduleIDstr.IndexOf ('.', index);
					courseIDstr   = moduleIDstr.Substring (index, equalSignIndex - index) ;
					
					index        = equalSignIndex + 1 ;
					equalSignIndex    = moduleIDstr.IndexOf ('.', index);
					syllabusIDstr = moduleIDstr.Substring (index,equalSignIndex - index) ;
					
					index        = equalSignIndex + 1 ;
					equalSignIndex    = moduleIDstr.IndexOf ('.', index);
					partCounter = moduleIDstr.Substring (index, equalSignIndex - index) ;
					// Restores the position in the flattened form string saved before the dotted
					// name was split.
					index      = iFormStringIndex ;

					int parsedValue ;
					// If any of the four parts is not an integer, the method returns at once.
					// Grades written in earlier passes of this request remain written.
					if (!int.TryParse (userIDstr, out parsedValue) || !int.TryParse (courseIDstr, out parsedValue) ||
						!int.TryParse (syllabusIDstr, out parsedValue) || !int.TryParse (partCounter, out parsedValue)) return ;
					
					// authenticate
					if (!checkCourseTest || checkedCourseID != Convert.ToInt32 (courseIDstr))
					{
						// Type is compared both with c.STUDENTTYPE and with the literal 3 below.
						int Type = (int) userHash ["Type"] ;
						int lookupUserID = (int) userHash ["ID"] ;
						int courseID = Convert.ToInt32 (courseIDstr);
						
						Roster cses = new Roster() ;
						int rosterID = cses.getRosterIDforCourse (courseID, userHash, responseBodyArrayList) ;
						
						if (Type < c.STUDENTTYPE) {
							sqlStr 	= "select * from Courses where RosterID = " + rosterID + " and InstructorID = " + lookupUserID ;
						}
						else if (Type == c.STUDENTTYPE) {
							sqlStr 	= "select * from Rosters where RosterID = " + rosterID + " and UserID = " + lookupUserID ;
						}

						// Access is denied unless one of these clears the flag: the query
						// returning a value for a non-student, Type below 3, or the caller being
						// instructor or team teacher of the course.
						bool isUserMissingFromRoster = true ;
						// data base open
						Object o = SubmitSqlExecuteScalar (sqlStr, userHash) ;
						// data base close
						if (o != null && Type != c.STUDENTTYPE) isUserMissingFromRoster = false;

						if (Type < 3) {
							isUserMissingFromRoster = false;
						}
						else {
							// handle instructor-view
							if (IsUserInstructorInCourse (courseID, lookupUserID, userHash, responseBodyArrayList)) {
								isUserMissingFromRoster = false;
							}
							// handle team-teacher-view
							else if (IsUserTeamTeacherInCourse (courseID, lookupUserID, userHash, responseBodyArrayList)) {
								isUserMissingFromRoster = false;
							}
						}
					
						if (isUserMissingFromRoster)
						{
							AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The grades were not recorded because you do not have access to the roster for the course", true, responseBodyArrayList) ;
							string a = "" + courseID;
							msg = GetCourseNameAndTitle (a, userHash, responseBodyArrayList) + ".";
							AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, true, responseBodyArrayList) ;
							AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "If you think you should have access to this course's roster, consult with your Serf administrator.", true, responseBodyArrayList) ;
							ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
							AppendHtmlBreak (responseBodyArrayList);

							AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

							return;
						}
						else
						{
							// Later grades for the same course skip the checks; a grade for a
							// different course triggers a fresh check.
							checkCourseTest =  true;
							checkedCourseID = courseID;
						}
						
					}
					
					// decode grade
					string trimGrade = null ;
					// The grade source is chosen in priority order: typed text unless it is "0",
					// then the menu unless it is "-1", then the control unless it is "-1", else
					// empty.
					if (gradeTextstr.CompareTo ("0") != 0) {
						trimGrade = gradeTextstr ;
					}
					else if (gradeMenuControlstr.CompareTo ("-1") != 0) {
						trimGrade = gradeMenuControlstr ;
					}
						
					else if (gradeControlstr.CompareTo ("-1") != 0) {
						trimGrade = gradeControlstr ;
					}
					else {
						trimGrade = "" ;
					}
			
					// reset all no handin grades and set flag
					bool flagSetToNull = false ;
					// "U" and "-1" both clear the grade. flagSetToNull forces the write even when
					// the stored grade is already empty.
					if (trimGrade.CompareTo ("U") == 0) {
						trimGrade = "" ;
						flagSetToNull = true ;
					}
					if (trimGrade.CompareTo ("-1") == 0) {
						trimGrade = "" ;
						flagSetToNull = true ;
					}
					
					// retrieve displayed grades
					sqlStr = null ;
					bool sqlFlag = false;
					int sqlReturnCode = 0 ;
					
					// If no record exists, dispTG stays "" and dispDN stays "0", so the time check
					// below always allows the write.
					string dispS 	= GetUserNameToDisplay (userIDstr, userHash, responseBodyArrayList);
					string dispTG = "" ;
					string dispDN = "0" ;

					// Ordering by length and then by text sorts the stored time strings
					// numerically, so "999" comes before "1000". The read loop keeps only the last
					// row, so dispTG and dispDN end up as the latest record.
					sqlStr =  "select Grade, DateTime from Records where UserID = " + userIDstr + " and CourseID = " + courseIDstr + " and SyllabusID = " + syllabusIDstr +
							  " and EventID = " + partCounter + " order by datalength(DateTime), DateTime" ;
					
					// data base open
					SqlDataReader dataReader = SubmitSqlExecuteReader (sqlStr, true, userHash) ;
					// data base close
					if (dataReader == null) return ;
					while (dataReader.Read ()) 
					{
						// data base open
						dispTG = dataReader ["Grade"] as string;
						if (dispTG != null) {
                            dispTG = dispTG.Trim();
                        }
                        else dispTG = "";
                            
						dispDN = dataReader ["DateTime"] as string;
						if (dispDN != null) {
                            dispDN = dispDN.Trim();
                        }
                        else dispDN = "0";
			
					}
					dataReader.Close ();
					// data base close
					
					// update not required if grade display contents match
					if (flagSetToNull || dispTG.CompareTo (trimGrade) != 0)

					{
						bool traceFlag = false ;

						// dispDN must hold an integer string; it is "0" when no record or no
						// DateTime was found.
						long dispDNlong = Convert.ToInt64( dispDN);
						
						// A stored record newer than the form's timestamp wins. The grade is left
						// alone and reported as work in progress.
						if (quickGradeTime < dispDNlong)
						{
							// quickGrades are based on old formGrades screen; 
							// if since this was posted the Grade has been updated 
							// (by working watch grades or some other way!) then
							// let the latest version stand.
							traceFlag = true ;
							sqlFlag   = true ;
						}
						else
						{
							// Event types 5, 22 and 9 only have their Grade column updated in
							// place. Every other type has its whole row rebuilt below.
							int eventTypeForUpdate = Convert.ToInt32 (moduleIDstr.Substring (moduleIDstr.LastIndexOf ('.') + 1)) ; // the field name ends with the event type
							if (eventTypeForUpdate == 5 || eventTypeForUpdate == 22 || eventTypeForUpdate == 9) {
								sqlStr =  "update Records set Grade = '" + trimGrade.Replace ("'", "''") + "' where UserID = " + userIDstr + " and CourseID = " + courseIDstr +
										  " and SyllabusID = " + syllabusIDstr + " and EventID = " + partCounter ;

								// data base open
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								// data base close
								if (sqlReturnCode != 0) {
									sqlFlag = true ;
								}
							}
							else {
								
								Students students = new Students() ;
								
								int UserID = Convert.ToInt32(userIDstr) ;
								int SyllabusID = Convert.ToInt32(syllabusIDstr) ;
								int CourseID = Convert.ToInt32(courseIDstr) ;
								
								// The previous answer, formatting, comment, feedback formatting,
								// retry and time are read first so the replacement row keeps them.
								string Answer = students.getPreviousAnswerIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								string Formatting = students.getPreviousFormattingAnsIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								string Comment = students.getPreviousCommentIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								string FormattingFdbk = students.getPreviousFormattingFdbkIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								int Retry = students.getPreviousRetryIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								long DateTime = students.getPreviousSubmissionTimeIfAny (CourseID, SyllabusID, partCounter, UserID, userHash, responseBodyArrayList) ;
								
								// Blank formatting values default to "1" and feedback formatting
								// to "3" before being written unquoted into the insert.
								if (Formatting.Trim().Length == 0) { Formatting = "1"; }
								if (FormattingFdbk.Trim().Length == 0) { FormattingFdbk = "3"; }
								
								// A value of -1 means no earlier submission time was found, so the
								// current time is used.
								if (DateTime == -1) {
									JavaDate now = new JavaDate();
									DateTime = now.getTime();
								}
								
								// Only rows whose Retry is not 1 are deleted, so a row with Retry
								// 1 survives alongside the inserted one.
								sqlStr = "delete from Records where UserID = " + userIDstr + " and CourseID = " + courseIDstr + " and SyllabusID = " + syllabusIDstr +
										" and EventID = " + partCounter + " and Retry <> 1" ;
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								
								// The insert is positional: course, user, syllabus, event, time,
								// grade, null, formatting, feedback formatting, retry, answer,
								// comment. It must match the Records column order.
								sqlStr = "insert into Records values (" + courseIDstr + ", " + userIDstr + ", " + syllabusIDstr + ", " + partCounter + ", '" + 
											DateTime + "', '" + trimGrade.Replace ("'", "''") + "', null, " + Formatting + ", " + FormattingFdbk + ", " + Retry + ", '" +
											(Answer ?? "").Replace ("'", "''") + "', '" + (Comment ?? "").Replace ("'", "''") + "')"  ;
										
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								// A nonzero return code is treated as success and leads to the
								// success message.
								if (sqlReturnCode != 0) {
									sqlFlag = true ;
								}
							}
	
							
							// if event is a Pre/Post Test
							int eventType = 0 ;
							// Clearing a grade on an event of type 19 also removes that student's
							// records, module results and item results for the event.
							sqlStr = "select Type from Events where SyllabusID = " + syllabusIDstr + " and EventID = " + partCounter ;
							Object o = SubmitSqlExecuteScalar (sqlStr, userHash) ;
							if (o != null) eventType = (Int16) o;
							
							if (trimGrade.CompareTo ("") == 0 && eventType == 19) {
								int i_userIDstr = Convert.ToInt32 (userIDstr) ;
								
								// since clearing preposttest grade, then clear all related tables
								sqlStr = "delete from Records where UserID = " + userIDstr +
										  " and CourseID = " + courseIDstr + " and SyllabusID = " + syllabusIDstr + " and EventID = " + partCounter ;
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								
								sqlStr = "delete from ModuleResults where UserID = " + userIDstr +
										  " and CourseID = " + courseIDstr + " and SyllabusID = " + syllabusIDstr + " and EventID = " + partCounter ;
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								
								sqlStr = "delete from ItemResults where UserID = " + userIDstr +
										  " and EventID = " + partCounter + " and SyllabusID = " + syllabusIDstr + " and CourseID = " + courseIDstr ;
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
								
								// This delete is broader than the others: it covers the whole
								// course and CourseID -1, with no syllabus or event filter.
								sqlStr = "delete from ModuleStatus where UserID = " + userIDstr +
										  " and (CourseID = " + courseIDstr + " or CourseID = -1)" ;
								sqlReturnCode = SubmitSQLExecuteNonQuery (sqlStr, userHash) ;
							}
						}
						
						// sqlFlag is set either when the grade was skipped for a newer record or
						// when the write succeeded.
						if (sqlFlag)
						{
							if (traceFlag == true)
							{
								msg = "The grade for " + ConvertHtmlHexCodesToChars (dispS, false) + " was not changed because of work in progress." ;
								AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, true, responseBodyArrayList);
							}
							else
							{
								string fTG = trimGrade;
                                if (fTG.StartsWith("pt"))
                                {
                                    // For example, "pt15" is reported as "15 points".
                                    fTG = fTG.Substring(2) + " points";
                                }
								
								// When both the old and the new grade are empty, nothing is
								// reported and the update is not counted.
								if (fTG.CompareTo("") == 0 && dispTG.CompareTo("") == 0)
								{
									msg = ""; 
                                }
								else if (fTG.CompareTo("") == 0)
								{
									msg = ConvertHtmlHexCodesToChars (dispS, false) + " had the previously recorded grade of " + dispTG + " removed."; 
                                }
								else 
								{
									msg = ConvertHtmlHexCodesToChars (dispS, false) + " was assigned a grade of " + fTG + ".";
                                }

								if (msg.Length > 0) 
								{
									AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, true, responseBodyArrayList);
									numberUpdates++;
								}
							}
						}
						else
						{
							// Failed writes are reported but do not add to numberUpdates.
							msg = "A problem occured; the grade was not recorded for " + dispS + "." ;
							AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, msg, true, responseBodyArrayList) ;
						}
					 }
				}
			}
			
			// Only reported grade changes count, so skipped and failed grades alone still produce
			// this note.
			if (numberUpdates == 0)
			{
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "(No grades changed.)", false, responseBodyArrayList);
			}
			
			ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
			
			// This is the part counter from the last group parsed, or -1 if no group was read.
			int schemeIDstr = Convert.ToInt32 (partCounter) ;
			
			// The arguments follow the same order quickGrades uses, so the same grade view is
			// shown again after the update.
			classGrades ("", 2, quickGradeUserID, schemeIDstr, false, userHash, responseBodyArrayList) ;
		}
		
		// from Instructor Grade View, select "Enter Grades" as popup link
		/// <summary>
		/// Quick Grades input method.
		/// </summary>        
		public void quickGrades (Hashtable userHash, ArrayList responseBodyArrayList) 
		{
			// Both values stay 0 if the Command string lacks the expected dots.
			int SyllabusID1 = 0 ;
			int Partcounter1 = 0 ;
			
			string s = (string) userHash ["Command"];
			// The Command holds two dot-separated numbers after a prefix. For example, "X.12.3"
			// gives SyllabusID1 12 and Partcounter1 3.
			int i = s.IndexOf (".");
			if (i != -1) {
				int j = s.IndexOf (".", i+1);
				if (j != -1) {
					string SyllabusID = s.Substring (i+1, j - (i + 1));
					int x = Convert.ToInt32 (SyllabusID);
					SyllabusID1 = x ;
					string partCounter = s.Substring (j+1);
					int z = Convert.ToInt32 (partCounter);
					Partcounter1 = z;
				}
			}
		
			// show student grades for this subsection
			// use same calls as for working children's work
			classGrades ("", 2, SyllabusID1, Partcounter1, false, userHash, responseBodyArrayList);
		}
		#endregion
	}
}
