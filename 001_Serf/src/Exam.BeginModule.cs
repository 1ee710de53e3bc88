/*
 * Starts an exam, strand, survey or diagnostic module for the current user from a dot-separated
 * command string stored in the user hash, and walks the student into its first section.
 * launchModuleWithReturnID rebuilds that command with a type-specific command word and calls
 * beginModule, which reads the module's settings, applies scheduling and retry limits, and resets
 * this user's ModuleStatus, ModuleResults and ItemResults rows before choosing a page format.
 * beginModuleWithOnePagePerItem then either shows the exam start form, which posts to
 * BeginNextSection, or calls beginNextSection directly. beginNextSection advances ModuleStatus to
 * the next section. Each step reads and rewrites shared values in userHash ("Command", "EventID",
 * module and status fields), so the fill calls must run before the reads that follow them.
 */
using System;
namespace Serf
{
	public partial class Exam : Utility
	{
		/// <summary>
		/// Parses userHash["Command"] as prefix, then four dot-separated segments, checks that the
		/// module may be taken now, writes a fresh ModuleStatus row, and dispatches on the module's
		/// Format. Each refusal appends a feedback message to responseBodyArrayList and returns
		/// before anything is written.
		/// </summary>
		public void beginModule(int iModuleType, string sReturnToID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			int _ModuleLevel = (int)userHash["Level"];

			int iWhereModuleIDBegForCmd = 0;
			string sModuleIDForCmd = "";

			int iWhereEventIDBegsForCmd = 0;
			string sEventIDForCmd = "";

			int iWhereCourseIDBegsForCmd = 0;
			string sCourseIDForCmd = "";

			string sSectionForCmd = "";
				
			string sCommand = (string)userHash["Command"];
			// The first dot ends the segment that follows the command word, so the command must
			// contain at least three dots or the Substring calls below throw.
			iWhereModuleIDBegForCmd = sCommand.IndexOf(".");
			int iStartOfStrahdOrExam;
			// The offsets equal the lengths of the command words "takeExam", "beginStrand",
			// "takeSurvey" and "beginDiagnostic" that launchModuleWithReturnID prepends. The first
			// segment is therefore whatever follows that word. For an unknown type the offset is 0
			// and the word stays inside that segment.
			if(iModuleType == c.MODULE_TYPE_EXAM)
				iStartOfStrahdOrExam = 8;
			else if(iModuleType == c.MODULE_TYPE_STRAND)
				iStartOfStrahdOrExam = 11;
			else if(iModuleType == c.MODULE_TYPE_SURVEY)
				iStartOfStrahdOrExam = 10;
			else if(iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
				iStartOfStrahdOrExam = 15;
			else
				iStartOfStrahdOrExam = 0;
			// Worked example: for "takeExam" + X + ".42.7.3" this yields sModuleIDForCmd = X,
			// sEventIDForCmd = "42", sCourseIDForCmd = "7" and sSectionForCmd = "3". The names do
			// not match the contents: "42" becomes iModuleID, "7" becomes iEventID and "3" becomes
			// iSyllabusSection.
			sModuleIDForCmd = "" + sCommand.Substring(iStartOfStrahdOrExam, iWhereModuleIDBegForCmd-iStartOfStrahdOrExam);

			iWhereEventIDBegsForCmd = sCommand.IndexOf(".", iWhereModuleIDBegForCmd+1);
			sEventIDForCmd = "" + sCommand.Substring(iWhereModuleIDBegForCmd+1, iWhereEventIDBegsForCmd - (iWhereModuleIDBegForCmd+1));
			
			iWhereCourseIDBegsForCmd = sCommand.IndexOf(".", iWhereEventIDBegsForCmd+1);
			sCourseIDForCmd = "" + sCommand.Substring(iWhereEventIDBegsForCmd+1, iWhereCourseIDBegsForCmd - (iWhereEventIDBegsForCmd+1));

			sSectionForCmd = "" + sCommand.Substring(iWhereCourseIDBegsForCmd+1);
			// The third segment becomes the event ID, both as a local and as userHash["EventID"].
			// Convert.ToInt32 throws if it is not numeric.
			int iEventID = Convert.ToInt32(sCourseIDForCmd);
			// Hashtable.Add throws on an existing key, so any earlier EventID is removed before
			// the new one is added.
			if(userHash.ContainsKey("EventID") == true)
				userHash.Remove("EventID");
			userHash.Add("EventID", iEventID);

			
			int iModuleID = Convert.ToInt32(sEventIDForCmd);
			string sCommandToDatabase = "";
			int iResultOfSql = 0;
			string sMessage = "";
			int iUserID = (int)userHash["ID"];
			int iCourse = (int)userHash["Course"];
			int iEvent = (int)userHash["Calendar"];
			int iSyllabusSection = Convert.ToInt32(sSectionForCmd);
			int iModulePhase = (int)userHash["ModulePhase"];
			// Only exams are checked for an unfinished run: any ModulePhase other than -1 shows
			// the resume message instead of starting over.
			if(iModuleType == c.MODULE_TYPE_EXAM && iModulePhase != -1)
			{
				displayResumeModuleMessage(1, userHash, responseBodyArrayList);
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
				return;
			}
			string sModuleTitle = "";
			int iModuleRetries = 0;
			int iModuleFormat = 0;
			int iModulePoolID = 0;
			int iModuleGeneration = 0;
			int iModuleLength = 0;
			int iModuleCompetency = 0;
			int iModuleCriterion = 0;
			int iModuleOrigin = 0;
			int iModuleTriggering = 0;
			int iModuleScoring = 0;
			int iModuleFeedbackMode = 0;
			int iModuleTimeLimit = 0;
			int iModuleSkipping = 0;
			int iModuleChanging = 0;
			int iModuleMode = 0;
			int iDelayDays = 0;
			int iAheadDays = 0;
			int iModuleReviewing = 0;
			int iModuleWeight = 0;
			// Section 1 of a module row holds module-wide settings such as Title, Retries, Format,
			// Mode and the scheduling day counts. When no row matches, every setting keeps its
			// zero default, and a Format of 0 later selects the one-page-per-item path.
			sCommandToDatabase = "Select * from Modules where ModuleID = " + iModuleID + " and Section = 1";
			System.Data.SqlClient.SqlDataReader reader1 = SubmitSqlExecuteReader(sCommandToDatabase, true, userHash);
			if(reader1 == null)
			{
				AppendHtmlTotalFeedbackMessage("Module Not Found", "The exam was not found in the database.", "Please report this problem to your Serf administrator", "", "", userHash, responseBodyArrayList);
				return;

			}
			// read the data from the record returned
			if (reader1.Read()) {
				iModuleWeight = (int)reader1["Weight"];
				sModuleTitle = (string)reader1["Title"];
				if(sModuleTitle != null)
				{
					sModuleTitle = sModuleTitle.Trim();
				}
				else
					sModuleTitle = "";
				iModuleCriterion = (int)reader1["Criterion"];
				iModuleRetries = (int)reader1["Retries"];
				iModuleFormat = (int)reader1["Format"];
				iModuleTriggering = (int)reader1["Triggering"];
				iModuleMode = (int)reader1["Mode"];
				iDelayDays = (int)reader1["DelayDays"];
				iAheadDays = (int)reader1["AheadDays"];
				// Reviewing, and below Skipping and Changing, are unboxed as short. Unboxing to
				// any other type throws InvalidCastException, so these casts depend on the column
				// types.
				iModuleReviewing = (short)reader1["Reviewing"];
			}
			// close the reader
			reader1.Close();
			
			string sModuleForeward = "";
			string sModuleTitle2 = "";
			// Section 2 supplies the pool, scoring and timing settings. Criterion and Weight read
			// here overwrite the values taken from section 1.
			sCommandToDatabase = "Select * from Modules where ModuleID = " + iModuleID + " and Section = 2";
			reader1 = SubmitSqlExecuteReader(sCommandToDatabase, true, userHash);
			if(reader1 == null)
			{
				AppendHtmlTotalFeedbackMessage("Module Not Found", "The exam was not found in the database.", "Please report this problem to your Serf administrator", "", "", userHash, responseBodyArrayList);
				return;
			}
			// accumulate the data from the records returned
			while (reader1.Read()) {
				iModuleWeight = (int)reader1["Weight"];
				sModuleTitle2 = (string)reader1["Title"];
				if(sModuleTitle2 != null)
				{
					sModuleTitle2 = sModuleTitle2.Trim();
				}
				else
					sModuleTitle2 = "";
				sModuleForeward = (string)reader1["Foreward"];
				if(sModuleForeward != null)
				{
					sModuleForeward = sModuleForeward.Trim();
				}
				else
					sModuleForeward = "";
				iModulePoolID = (int)reader1["PoolID"];
				iModuleGeneration = (int)reader1["Generation"];
				iModuleLength = (int)reader1["Length"];
				iModuleCompetency = (int)reader1["Competency"];
				iModuleCriterion = (int)reader1["Criterion"];
				iModuleOrigin = (int)reader1["Origin"];
				iModuleScoring = (int)reader1["Scoring"];
				iModuleFeedbackMode = (int)reader1["FeedbackMode"];
				iModuleTimeLimit = (int)reader1["TimeLimit"];
				iModuleSkipping = (short)reader1["Skipping"];
				iModuleChanging = (short)reader1["Changing"];
			}
			// close the reader
			reader1.Close();
			Syllabus systemSyllabus = new Syllabus();
			JavaDate jdateStop = null;
			JavaDate jdateStart = null;
			JavaDate jdateEvent = null;
			long lStartTime = -1;
			long lStopTime = -1;
			int iYEvent = 0;
			int iMoEvent = 0;
			int iDyEvent = 0;
			long lWindowStart = 0;
			long lWindowEnd = 0;
			JavaDate jdateNow = new JavaDate();
			long lTimeNow = jdateNow.getTime();
			// The current time is shifted to the user's time zone so that it can be compared with
			// the window limits built from the scheduled event date.
			long lAdjustedTimeNow = AdjustDateTimeAccordingToTimeZone(lTimeNow, userHash, responseBodyArrayList);
			JavaDate jdateAdjustedTimeNow = new JavaDate(lAdjustedTimeNow);
			int iNowHr = jdateAdjustedTimeNow.getHours();
			int iNowMinute = jdateAdjustedTimeNow.getMinutes();

			int iScheduledEventID = Convert.ToInt32(sCourseIDForCmd);
			long lDateEventIsScheduled = systemSyllabus.getDateEventIsScheduled(iScheduledEventID, iSyllabusSection, iEvent, userHash, responseBodyArrayList);
			lStartTime = GetStartTimeOfModule(iModuleID, userHash, responseBodyArrayList);
			lStopTime = GetStopTimeOfModule(iModuleID, userHash, responseBodyArrayList);

			int iWhenStudentCanAnswerThisEvent = ModulePropertiesPermitAnsweringThisEventWhen(iScheduledEventID, iUserID, iCourse, iSyllabusSection, userHash, responseBodyArrayList);
			// Date and time restrictions apply only when the answering rule is not "now" and the
			// user's type is 5. Users of other types skip this whole block.
			if(iWhenStudentCanAnswerThisEvent != c.SCHEDULING_WHEN_STUDENT_CAN_ANSWER_IS_NOW && GetUserTypeOfUserID(iUserID, userHash, responseBodyArrayList) == 5)
			{
				// This event is restricted to specified dates and times.
				System.Collections.ArrayList dateTimeArray = getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent(iScheduledEventID, iUserID, iCourse, iSyllabusSection, userHash, responseBodyArrayList);
				long lStartDateTime = (long)dateTimeArray[0];
				long lStopDateTime = (long)dateTimeArray[1];
				// Whenever a close date is returned, the student is shown the open and close range
				// and the method stops; the current time is not compared against either value
				// here.
				if(lStopDateTime != -1)
				{
					//Open date is set and close date is set
					sMessage = "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailBegin, userHash, responseBodyArrayList) + "" + SerfDateString(true, userHash, lStartDateTime, false, false, false, false, true) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailMiddle, userHash, responseBodyArrayList) + "" + SerfDateString(true, userHash, lStopDateTime, false, false, false, false, true) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailEnd, userHash, responseBodyArrayList) + "";
					AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailHeading, userHash, responseBodyArrayList), sMessage, "", "", "", userHash, responseBodyArrayList);
					return;
				}
				if(lDateEventIsScheduled != -1 && iDelayDays > 0)
				{
					// Ready to take an exam is set,  the delay before exam becomes available is set, and open date is not set. 
					jdateEvent = new JavaDate(lDateEventIsScheduled);
					iYEvent = jdateEvent.getYear();
					iMoEvent = jdateEvent.getMonth();
					iDyEvent = jdateEvent.getDate();
					// The window closes one minute before midnight at the end of the delay.
					// Example: with the event on the 10th and DelayDays 2, jdateStop is the 13th
					// at 00:00, so lWindowEnd is the 12th at 23:59.
					jdateStop = new JavaDate(iYEvent, iMoEvent, iDyEvent+(iDelayDays+1));
					lWindowEnd = jdateStop.getTime() - ((long)1*60*1000);
					if(lAdjustedTimeNow > lWindowEnd)
					{
						sMessage = "" + GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayBegin, userHash, responseBodyArrayList) + "" + SerfDateString(true, userHash, lWindowEnd, false, false, false, false, false) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayEnd, userHash, responseBodyArrayList) + "";
						AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleLastExamDayHeading, userHash, responseBodyArrayList), sMessage, "", "", "", userHash, responseBodyArrayList);
						return;
					}	
				}
				if(lDateEventIsScheduled != -1 && iAheadDays > 0)
				{
					// Ready to take exam is set, the ahead of time date is set, and the 'Open when' date is not set.
					jdateEvent = new JavaDate(lDateEventIsScheduled);
					iYEvent = jdateEvent.getYear();
					iMoEvent = jdateEvent.getMonth();
					iDyEvent = jdateEvent.getDate();
					// The window opens at midnight AheadDays + 1 days before the event date.
					// Example: with the event on the 10th and AheadDays 2, lWindowStart is the 7th
					// at 00:00.
					jdateStart = new JavaDate(iYEvent, iMoEvent, iDyEvent - (iAheadDays+1));
					lWindowStart = jdateStart.getTime();
					if(lAdjustedTimeNow < lWindowStart)
					{
						sMessage = "" + GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetBegin, userHash, responseBodyArrayList) + "" + SerfDateString(true, userHash, lWindowStart, false, false, false, false, false) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetEnd, userHash, responseBodyArrayList) + "";
						AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleNotYetHeading, userHash, responseBodyArrayList), sMessage, "", "", "", userHash, responseBodyArrayList);
						return;
					}
				}
				// The daily time window is checked only when both limits are set and the stop time
				// is later than the start time.
				if((lStartTime != -1 && lStopTime != -1) && lStopTime > lStartTime)
				{
					// This value is seconds since midnight, despite its name. For example, 14:30
					// gives 14*3600 + 30*60 = 52200. The module start and stop times, after the
					// time-zone shift, are compared in the same units.
					long totalMinutesNow = (iNowHr*3600) + (iNowMinute*60);
					if(totalMinutesNow < ShiftModuleTimeByTimeZoneIfAny(userHash, lStartTime) || totalMinutesNow > ShiftModuleTimeByTimeZoneIfAny(userHash, lStopTime))
					{
						sMessage = "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailBegin, userHash, responseBodyArrayList) + "" + DisplayHourMinute(userHash, lStartTime) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailMiddle, userHash, responseBodyArrayList) + "" + DisplayHourMinute(userHash, lStopTime) + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailEnd, userHash, responseBodyArrayList) + "";
						AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleOnlyAvailHeading, userHash, responseBodyArrayList), sMessage, "", "", "", userHash, responseBodyArrayList);
						return;
					}
				}
			}
			// Continue the exam because it is permissible for the student to answer it right now
			deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);
			JavaDate jdateBeginTime = new JavaDate();
			long lBeginTime = jdateBeginTime.getTime();
			int iLevel = GetUserTypeOfUserID(iUserID, userHash, responseBodyArrayList);
			// For user types below 5, earlier results for this module and event are deleted before
			// GetTimesThisModuleTaken runs, so the count is taken after that delete.
			if(iLevel < 5)
			{
				sCommandToDatabase = "delete from ModuleResults where UserID = " + iUserID + " and ModuleID = " + iModuleID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabusSection + " and EventID = " + iEventID;
				iResultOfSql = SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
			}
			int iTimesThisModuleTaken = GetTimesThisModuleTaken(iModuleID, iCourse, iSyllabusSection, iEventID, iUserID, userHash, responseBodyArrayList);
			Records systemRecords = new Records();
			string sGradesEarned = systemRecords.getGradeForEvent(sCourseIDForCmd, iUserID, iCourse, iSyllabusSection, userHash, responseBodyArrayList);
			// A student is blocked only when a grade already exists and the attempt count exceeds
			// Retries. Example: Retries 2 with 3 earlier attempts is refused; with 2 earlier
			// attempts it proceeds.
			if(sGradesEarned != null && iTimesThisModuleTaken > iModuleRetries)
			{
				AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleMaxTimesHead, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(c.TRANS_ModuleMaxTimesMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
				return;
			}
			int iModuleIDForCmd;
			int iReturnToID;
			iResultOfSql = 0;
			// The segment after the command word and the return-to ID must both parse as integers.
			// Otherwise no insert runs, iResultOfSql stays 0, and the "Module Not Begun" message
			// is shown.
			if(int.TryParse(sModuleIDForCmd, out iModuleIDForCmd) && int.TryParse(sReturnToID, out iReturnToID))
			{
				// The row records the start time as a string and the new attempt number, times
				// taken + 1. The ModuleResults delete below matches on that same number in its
				// Retry column.
				sCommandToDatabase = "insert into ModuleStatus values (" + iUserID + ", " + iModuleIDForCmd + ", " + iModuleMode + ", " + iCourse + ", " + iReturnToID + ", " + iEventID + ", " + iModuleID + ", 0, 0, 0, 0, '" + lBeginTime + "', '0', '0', " + (iTimesThisModuleTaken+1) + ", 0, -1, -1)";
				iResultOfSql = SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
			}
			// A result of 0 means no row was written, and the module is not started.
			if(iResultOfSql == 0)
			{
				AppendHtmlTotalFeedbackMessage("Module Not Begun", "The module could not begin because of an sql problem writing the module status.", "", "", "", userHash, responseBodyArrayList);
				return;
			}

			// These deletes clear item answers and any results row already recorded for the
			// attempt number about to begin, so the new attempt starts with no stored answers.
			sCommandToDatabase = "delete from ItemResults where UserID = " + iUserID + " and ModuleID = " + iModuleID + " and EventID = " + iEventID + " and SyllabusID = " + iSyllabusSection + " and CourseID = " + iCourse;
			iResultOfSql = SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
			sCommandToDatabase = "delete from ModuleResults where UserID = " + iUserID + " and ModuleID = " + iModuleID + " and CourseID = " + iCourse + " and SyllabusID = " + iSyllabusSection + " and EventID = " + iEventID + " and Retry = " + (iTimesThisModuleTaken+1);
			iResultOfSql = SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
			// The hash is loaded with module-wide parameters and then with section-2 parameters;
			// the beginModuleWithOnePagePerItem path reads ModuleSectionCount and ModuleType from
			// the hash.
			fillHashWithModuleParameters(iModuleID, userHash);
			fillHashWithModuleSectionParameters(iModuleID, 2, userHash, responseBodyArrayList);
			// Format 1 and 2 lead to pages that only show a placeholder message. Formats 3 and 0
			// run the item-by-item flow, and any other value is reported as unrecognized.
			if(iModuleFormat == 1)
				presentSinglePageModule(iUserID, userHash, responseBodyArrayList);
			else if(iModuleFormat == 2)
				beginModuleWithOnePagePerSection(iUserID, userHash, responseBodyArrayList);
			else if(iModuleFormat == 3 || iModuleFormat == 0)
				beginModuleWithOnePagePerItem(iUserID, iModuleID, userHash, responseBodyArrayList);
			else
			{
				AppendHtmlTotalFeedbackMessage("Module Format Unrecognized", "An error has occurred.  The exam cannot be administered", "because Serf does not recognize its format code.", "Please report this problem to your Serf administrator.", "", userHash, responseBodyArrayList);
				return;
			}
		}


		/// <summary>
		/// Entry point for a module launched with a return target: parses the module ID, event ID
		/// and return-to ID from the command, then rewrites the command into the form beginModule
		/// parses.
		/// </summary>
		public void launchModuleWithReturnID(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			int iUserID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];


			int iWhereModuleIDBegForCmd = 0;
			string sModuleIDForCmd = "";

			int iWhereEventIDBegsForCmd = 0;
			string sEventIDForCmd = "";

			string sReturnToID = "";


			string sCommand = (string)userHash["Command"];
			iWhereModuleIDBegForCmd = sCommand.IndexOf(".");
			// The command word here is taken as exactly six characters. Example: a six-character
			// word followed by "12.34.56" gives module "12", event "34" and return-to ID "56";
			// fewer than two dots makes Substring throw.
			sModuleIDForCmd = "" + sCommand.Substring(6, iWhereModuleIDBegForCmd-6);

			iWhereEventIDBegsForCmd = sCommand.IndexOf(".", iWhereModuleIDBegForCmd+1);
			sEventIDForCmd = "" + sCommand.Substring(iWhereModuleIDBegForCmd+1, iWhereEventIDBegsForCmd-(iWhereModuleIDBegForCmd+1));

			sReturnToID = "" + sCommand.Substring(iWhereEventIDBegsForCmd+1);

			int iSyllabus =  (int)userHash["Syllabus"];
			int iModuleMode = GetModuleType(sModuleIDForCmd, userHash);
			// If the module type matches none of the four, sCommand still holds the incoming
			// command, and the marker and segments are appended to that string.
			if(iModuleMode == c.MODULE_TYPE_EXAM)
				sCommand = "takeExam";
			else if(iModuleMode == c.MODULE_TYPE_STRAND)
				sCommand = "beginStrand";
			else if(iModuleMode == c.MODULE_TYPE_SURVEY)
				sCommand = "takeSurvey";
			else if(iModuleMode == c.MODULE_TYPE_DIAGNOSTIC)
				sCommand = "beginDiagnostic";
			// Example: for an exam with module 12, event 34 and syllabus 3 the result is
			// "takeExam" + marker + ".12.34.3". beginModule then skips the 8-character word and
			// reads 12 as the module ID, 34 as the event ID and 3 as the syllabus section.
			sCommand = "" + sCommand + c.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sModuleIDForCmd + "." + sEventIDForCmd + "." + iSyllabus + "";
			// A survey the student has already begun is reopened for review with a print option
			// instead of being started again, after the user's status row is cleared and the
			// status values in the hash are refreshed.
			if(iModuleMode == c.MODULE_TYPE_SURVEY && didStudentBeginModule(Convert.ToInt32(sModuleIDForCmd), iUserID, iCourseID, iSyllabus, Convert.ToInt32(sEventIDForCmd), userHash, responseBodyArrayList))
			{
				deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				reviewModule(c.MODULE_TYPE_SURVEY, c.MODULE_GIVE_PRINT_OPTION, "reviewSurvey1." + sModuleIDForCmd + "." + sEventIDForCmd + "." + iSyllabus, userHash, responseBodyArrayList);
				return;
			}
			userHash["Command"] = sCommand;
			beginModule(iModuleMode, sReturnToID, userHash, responseBodyArrayList);
		}
	    /// <summary>
	    /// Removes the user's status rows for the course in the hash, and also any rows stored
	    /// under CourseID -1.
	    /// </summary>
	    public void deleteUserFromModuleStatusTable(int intUserID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			int iCourse = (int)userHash["Course"];
			string sCommandToDatabase = "";
			sCommandToDatabase = "delete from ModuleStatus where UserID = " + intUserID + " and (CourseID = " + iCourse + " or CourseID = -1)";
			SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
		}

		/// <summary>
		/// Entry for format 1 modules; it only appends a placeholder feedback message.
		/// </summary>
		public void presentSinglePageModule(int intUserID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			AppendHtmlTotalFeedbackMessage("Single Page Module", "Keep on coding, Robin....", "", "", "", userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Entry for format 2 modules; it only appends a placeholder feedback message.
		/// </summary>
		public void beginModuleWithOnePagePerSection(int intUserID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			AppendHtmlTotalFeedbackMessage("Each Section on a Single Page Module", "Keep on coding, Robin....", "", "", "", userHash, responseBodyArrayList);
		}

		/// <summary>
		/// Continues a started module one item per page, using ModuleSectionCount and ModuleType
		/// already placed in the hash by the fill calls in beginModule. Missing keys fall back to
		/// -1.
		/// </summary>
		public void beginModuleWithOnePagePerItem(int intUserID, int intModuleID, System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			// get the module properties;
			int iModuleSectionCount = -1;
			if(userHash.ContainsKey("ModuleSectionCount"))
				iModuleSectionCount = (int)userHash["ModuleSectionCount"];
			int iModuleType = -1;
			if(userHash.ContainsKey("ModuleType"))
				iModuleType = (int)userHash["ModuleType"];
			// A module with no sections cannot run, so its status row is removed and the hash
			// refreshed before the message is shown.
			if(iModuleSectionCount == -1 || iModuleSectionCount < 1)
			{
				deleteUserFromModuleStatusTable(intUserID, userHash, responseBodyArrayList);
				fillHashWithModuleStatusValues(userHash);
				AppendHtmlTotalFeedbackMessage(GetTranslatedOrDefaultText(c.TRANS_ModuleNoSectionsHeading, userHash, responseBodyArrayList), GetTranslatedOrDefaultText(c.TRANS_ModuleNoSectionsMessage, userHash, responseBodyArrayList), "", "", "", userHash, responseBodyArrayList);
				return;
			}
			// Exams stop at a start form; the student's submit later calls beginNextSection. The
			// phase is set to MODULE_PHASE_BEGIN_MODULE first, which is not among the resume
			// phases beginNextSection refuses.
			if(iModuleType == c.MODULE_TYPE_EXAM)
			{
				updateModuleStatusPhase(c.MODULE_PHASE_BEGIN_MODULE, intUserID, userHash, responseBodyArrayList);
				displayTakeAnExamForm(userHash, responseBodyArrayList);
				return;
			}
			// For other types the phase update, the status refresh and the section-2 parameter
			// load all run before beginNextSection, which reads these values from the hash.
			updateModuleStatusPhase(c.MODULE_PHASE_BEGIN_MODULE, intUserID, userHash, responseBodyArrayList);

			fillHashWithModuleStatusValues(userHash);
			fillHashWithModuleSectionParameters(intModuleID, 2, userHash, responseBodyArrayList);
			if(iModuleType == c.MODULE_TYPE_STRAND)
			{
				beginNextSection(userHash, responseBodyArrayList);
				return;
			}
			else if(iModuleType == c.MODULE_TYPE_SURVEY)
			{
				beginNextSection(userHash, responseBodyArrayList);
				return;
			}
			else if(iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
			{
				beginNextSection(userHash, responseBodyArrayList);
				return;
			}
		}	
	    /// <summary>
	    /// Renders the exam start page: the title, one-item-at-a-time notice, optional pass
	    /// criterion, practice and review notices, and a submit button. The form posts to
	    /// BeginNextSection, so submitting continues in beginNextSection.
	    /// </summary>
	    public void displayTakeAnExamForm(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			int iModulePhase = (int)userHash["ModulePhase"];
			int iModuleID = (int)userHash["ModuleID"];
			int iModuleMode = (int)userHash["ModuleMode"];
			int iModuleCriterion = (int)userHash["ModuleCriterion"];
			int iModuleReviewing = (int)userHash["ModuleReviewing"];
			int iModuleSectionCount = (int)userHash["ModuleSectionCount"];
			string sModuleTitle = (string)userHash["ModuleTitle"];

			fillHashWithModuleSectionParameters(iModuleID, 2, userHash, responseBodyArrayList);
			string sMessage = "";

			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?BeginNextSection", responseBodyArrayList);
			sMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamHeading, userHash, responseBodyArrayList);
			AppendHtmlHeading(sMessage, true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			sMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamBegin, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			sModuleTitle = StripHtml(ConvertHtmlHexCodesToChars(sModuleTitle, false));
			// Hex entities are converted back before HTML is stripped, so the title cannot add
			// markup inside the <i> wrapper.
			sMessage = "<i>" + sModuleTitle;
			// The translated terminator is added to the title text before the closing italic tag,
			// so any punctuation appears inside the italics.
			String sAnyTerminator = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamCharToAppend, userHash, responseBodyArrayList);
			sMessage = AddTerminatorToEndOfSentenceIfAppropriate(sMessage, sAnyTerminator, userHash, responseBodyArrayList);
			sMessage += "</i>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			sMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamOneItemAtOnce, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlBreak(responseBodyArrayList);

			// The pass score is shown only for a positive Criterion; 0 and -1 show nothing.
			if(iModuleCriterion != -1 && iModuleCriterion > 0)
			{
				sMessage = "" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamMustScoreBegin, userHash, responseBodyArrayList) + "" + iModuleCriterion + "" + GetTranslatedOrDefaultText(c.TRANS_ModuleExamMustScoreEnd, userHash, responseBodyArrayList) + "";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			// A ModuleMode of 1 adds the notice that this practice exam does not count.
			if(iModuleMode == 1)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_ModulePracticeExamDontCount, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			// Only Reviewing values 1 and 2 produce a message; any other value says nothing about
			// review.
			if(iModuleReviewing == 1)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCanReview, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
			else if(iModuleReviewing == 2)
			{
				sMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCannotReview, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);
			}
		
			sMessage = GetTranslatedOrDefaultText(c.TRANS_ModulePracticeBeginExam, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
			AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
			sMessage = GetTranslatedOrDefaultText(c.TRANS_ModulePracticeBeginExamButton, userHash, responseBodyArrayList);
			AppendHtmlSubmitButton(sMessage, false, responseBodyArrayList);

		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

		ConcludeHtmlForm(true, responseBodyArrayList);
		AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		/// <summary>
		/// Moves the user's running module to its next section, or concludes it when the last
		/// section is done, and then shows that section's begin form.
		/// </summary>
		public void beginNextSection(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
		{
			int iModulePhase = (int)userHash["ModulePhase"];
			int iModuleID = (int)userHash["ModuleID"];
			int iModuleScheduledEventID = (int)userHash["ModuleEventID"];
			int iModuleMode = (int)userHash["ModuleMode"];
			int iModuleSection = (int)userHash["ModuleSection"];
			int iModuleCriterion = (int)userHash["ModuleCriterion"];
			int iModuleReviewing = (int)userHash["ModuleReviewing"];
			int iModuleSectionCount = (int)userHash["ModuleSectionCount"];
			int iUserID = (int)userHash["ID"];
			int iCourseID = (int)userHash["Course"];
			string sModuleTitle = (string)userHash["ModuleTitle"];
			// The event ID is copied from ModuleEventID into the hash's EventID, replacing any
			// earlier value because Hashtable.Add rejects duplicate keys.
			int iEventID = iModuleScheduledEventID;
			if(userHash.ContainsKey("EventID") == true)
				userHash.Remove("EventID");
			userHash.Add("EventID", iEventID);

			string sCommandToDatabase = "";
			int iResultOfSql = 0;
			int iModuleType = (int)userHash["ModuleType"];
			int iModuleTypeDisplay = c.DISPLAYforEXAM;
			if(iModuleType == c.MODULE_TYPE_STRAND)
				iModuleTypeDisplay = c.DISPLAYforSTRAND;
			else if(iModuleType == c.MODULE_TYPE_SURVEY)
				iModuleTypeDisplay = c.DISPLAYforSURVEY;
			else if(iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
				iModuleTypeDisplay = c.DISPLAYforDIAGNOSTIC;
			// For exams, surveys and diagnostics, a status already in any of the listed phases (or
			// -1) shows the resume message instead of advancing. Strands skip this check entirely.
			if(iModuleTypeDisplay != c.DISPLAYforSTRAND)
			{
				if(iModulePhase == -1 || iModulePhase == c.MODULE_PHASE_BEGIN_SECTION || iModulePhase == c.MODULE_PHASE_DISPLAY_ITEM || iModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK || iModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK || iModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK || iModulePhase == c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK || iModulePhase == c.MODULE_PHASE_END_MODULE || iModulePhase == c.MODULE_PHASE_USER_COMMENT)
				{
					// Strand always resumes, regardless of the phase
					displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
					return;
				}
			}
			// ModuleSection counts completed or current sections. When it equals
			// ModuleSectionCount, the module is concluded instead of advanced.
			if(iModuleSection == iModuleSectionCount)
			{
				concludeModule(userHash, responseBodyArrayList);
				return;
			}
			int iNewModuleSection = iModuleSection + 1;

			// Module section n is stored as Modules Section n + 1, because Section 1 holds
			// module-wide settings. Example: moving from section 0 to 1 loads Section 2, the row
			// beginModule also read.
			fillHashWithModuleSectionParameters(iModuleID, iNewModuleSection+1, userHash, responseBodyArrayList);
			int iSectionPoolID = (int)userHash["SectionPoolID"];

			JavaDate jdateBeginSessionTime = new JavaDate();
			long beginSessionTime = jdateBeginSessionTime.getTime();
			
			// Starting a section resets Item, Round, CombinedPoints and CombinedWeights to 0,
			// records the section start time, and sets the phase to begin-section. The update
			// matches every status row for the user in this course.
			sCommandToDatabase = "update ModuleStatus set Section = " + iNewModuleSection + ", PoolID = " + iSectionPoolID + ", Item = 0, Phase = " + c.MODULE_PHASE_BEGIN_SECTION + ", SectionBegan = '" + beginSessionTime + "', Round = 0 , CombinedPoints = 0 , CombinedWeights = 0  where UserID = " + iUserID + " and CourseID = " + iCourseID;
			iResultOfSql = SubmitSQLExecuteNonQuery(sCommandToDatabase, userHash);
			// A result of 0 means no status row matched, so no section is started.
			if(iResultOfSql == 0)
			{
				AppendHtmlTotalFeedbackMessage("Section Cannot Begin", "The section cannot begin because of an sql problem updating the module status.","Please tell your Serf administrator about this problem.", "", "", userHash, responseBodyArrayList);
				return;
			}
			// The hash is refreshed from the updated status row before the section form is drawn,
			// so the form sees the new section and phase.
			fillHashWithModuleStatusValues(userHash);
			displayModuleBeginCurrentSectionForm(userHash, responseBodyArrayList);
		}
	}
}
