/*
 * Routes each records-area command to one handler on a new Records object, choosing it by an exact
 * or a prefix test on the command text in a single if/else chain where the first match wins. Every
 * handler gets userHash, from which it reads its posted values and state, and
 * responseBodyArrayList, to which it appends its page. The tests are case-sensitive except the
 * survey one, so "ViewStudentActivityReport" shows a form while "viewStudentActivityReport" runs
 * the report. bHandled tells the caller whether any branch took the command.
 */
using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The records area's commands: the gradebook, grading, students' own grades, comments,
	//submission statistics, activity reports and the indexing wizards (class Records).
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// Implements the partial method declared for the Utility class; the result goes back only
		/// through the ref flag, so a caller that sees it false must answer the command itself.
		/// </summary>
		partial void DispatchRecordsCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// A Records object is built on each call, even one that no branch takes, so nothing
			// carries over between requests through this instance.
			Records records = new Records();
			// Set before the chain so that a matching branch needs no assignment of its own; only
			// the closing else turns it back to false.
			bHandled = true;
			// Prefix tests accept any text after the name: "HideComment5.2.7" reaches HideComment,
			// and "InspectSurvey3" lowers to "inspectsurvey3" and reaches inspectSurvey, while the
			// exact "InspectTracking2" matches nothing and leaves bHandled false. ViewComments
			// unboxes userHash["Course"] and userHash["Syllabus"], so both must hold ints, or the
			// cast throws.
			if (sCommand.StartsWith("ClassGrades")) records.classGrades("", 1, 0, -1, false, userHash, responseBodyArrayList); // ClassGrades, ClassGrades>, ClassGrades~<userID>
			else if (sCommand == "GradeAssignmentForAll") records.classGrades("", 2, 0, -1, false, userHash, responseBodyArrayList); // posts Assignment
			else if (sCommand.StartsWith("QuickGrades.")) records.quickGrades(userHash, responseBodyArrayList);
			else if (sCommand == "SubmitQuickGrades") records.submitQuickGrades(userHash, responseBodyArrayList);
			else if (sCommand == "SubmitGrade") records.submitGrade(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("GradeEvent")) records.displayGradeSpecificEventForm(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("AutoCompleteGrading")) records.displayAutoCompleteGradingForm(userHash, responseBodyArrayList);
			else if (sCommand == "autoCompleteGrades") records.autoCompleteGrades(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("GetSubmittedFile")) records.getSubmittedFile(userHash, responseBodyArrayList);
			else if (sCommand == "PersonalGrades") records.listPersonalGrades(false, userHash, responseBodyArrayList);
			else if (sCommand == "PersonalGradesDDS") records.listPersonalGrades(true, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ListGradesFor")) records.listGradesForIndividualStudent(false, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ListGradesDDS")) records.listGradesForIndividualStudent(true, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ViewStudentComments")) records.viewStudentComments(userHash, responseBodyArrayList);
			else if (sCommand == "ViewComments") records.viewComments((int)userHash["Course"], (int)userHash["Syllabus"], userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("ShowAllComments")) records.ShowAllComments(userHash, responseBodyArrayList); // ShowAllComments<course>.<syllabus>
			else if (sCommand.StartsWith("HideComment")) records.HideComment(userHash, responseBodyArrayList); // HideComment<user>.<module>.<event>...<round>.<retry>
			else if (sCommand == "InspectTracking") records.inspectTracking(userHash, responseBodyArrayList);
			else if (sCommand.ToLower().StartsWith("inspectsurvey")) records.inspectSurvey(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("InspectDiagnostic")) records.inspectDiagnostic(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("Scheduling1.")) records.displayAssignmentSchedulingForm(userHash, responseBodyArrayList);
			else if (sCommand == "TypeIndexWizard") records.displayTypeIndexWizardForm(userHash, responseBodyArrayList);
			else if (sCommand == "RunTypeIndexWizard") records.RunTypeIndexWizard(userHash, responseBodyArrayList);
			else if (sCommand == "Indexing") records.displayIndexingForm(userHash, responseBodyArrayList);
			else if (sCommand == "RunIndexingWizard") records.RunIndexingWizard(userHash, responseBodyArrayList);
			else if (sCommand == "Records") records.DisplayViewSubmissionStatisticsForm(userHash, responseBodyArrayList); // system staff's records view
			else if (sCommand == "viewSubmissionStatistics") records.ViewSubmissionStatistics(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("exportSubmissionStatisticsToExcel")) records.exportSubmissionStatisticsToExcel(userHash, responseBodyArrayList);
			else if (sCommand == "ViewStudentActivityReport") records.DisplayViewStudentActivityReportForm(userHash, responseBodyArrayList);
			else if (sCommand == "viewStudentActivityReport") records.ViewStudentActivityReport(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("exportStudentActivityReportToExcel")) records.exportStudentActivityReportToExcel(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("exportWholeClassActivityReportToExcel")) records.exportWholeClassActivityReportToExcel(userHash, responseBodyArrayList);
			else bHandled = false;
		}
	}
}
