/*
 * Renders and processes the gradebook autocomplete page, and serves stored submission files.
 * displayAutoCompleteGradingForm parses a dotted command and builds a form with scope radios,
 * letter, percent and points menus, and hidden IDs, posting it to autoCompleteGrades. That handler
 * requires exactly one grade kind to be chosen and the caller to have access to the course roster.
 * It then inserts the chosen grade for each selected syllabus event that has no Records row yet,
 * for one student or the whole roster, and reports each insert and a total. getSubmittedFile
 * parses its own command, applies isThisUserPermittedAccessToGradesInCourse unless the caller is
 * the submitter or the event's gallery setting applies in the current syllabus, and hands the file
 * to WebServerRequest.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Web;
namespace Serf
{
////////////////////////////////////////////////////////////////////
//
// class Records
//
////////////////////////////////////////////////////////////////////
public partial class Records : Utility
{

////////////////////////////////////////////////////////////////////

public void
displayAutoCompleteGradingForm
(Hashtable userHash, ArrayList responseBodyArrayList)
{
//
// get the command
//
String sCommand = (String)userHash["Command"];
//
// parse the command string into tokens
//
int iIndPeriod = sCommand.IndexOf('.');
// The command carries five period-separated fields after a 19-character prefix. The first period
// anywhere in the string ends the student ID, so the prefix must hold no period. For a tail of
// "12.34.56.78.5" this yields student "12", course "34", syllabus "56", event "78" and event type
// "5". A missing period makes IndexOf return -1, and the negative length then makes Substring
// throw.
String sStudentID = sCommand.Substring(19, iIndPeriod-19);
int iIndex = iIndPeriod + 1;
iIndPeriod = sCommand.IndexOf('.', iIndex);
String sCourseID = sCommand.Substring(iIndex, iIndPeriod - iIndex);
iIndex = iIndPeriod + 1;
iIndPeriod = sCommand.IndexOf('.', iIndex);
String sSyllabusID = sCommand.Substring(iIndex, iIndPeriod - iIndex);
iIndex = iIndPeriod + 1;
iIndPeriod = sCommand.IndexOf('.', iIndex);
String sEventID = sCommand.Substring(iIndex, iIndPeriod - iIndex);
iIndex = iIndPeriod + 1;
// The event type is everything after the fourth period, so it may itself contain periods.
String sEventType = sCommand.Substring(iIndex);
// 
// configure target="_blank" property for return link
// 
bool bEnableTargetBlank = true;
// The return link opens in a new window unless this option is "yes" in any letter case. A missing
// option keeps the new-window behavior.
String sNoChildWindowsInGradebook = (String)userHash["NoChildWindowsInGradebook"];
if (sNoChildWindowsInGradebook != null && sNoChildWindowsInGradebook.ToLower().Equals("yes"))
	{
	bEnableTargetBlank = false;
	}
//
// define the target url
//
String sTargetUrl = "";
//
// create the form
//
BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?autoCompleteGrades", responseBodyArrayList);
//
// begin spacer table and row and column
//
BeginHtmlSpacerTableAndRowAndColumn(7, responseBodyArrayList);
//
// heading
//
AppendHtmlHeading("Autocomplete Grades", true, false, 2, userHash, responseBodyArrayList);
//
// start the field frame
//
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
//
// text
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "The autocomplete feature enables you to automatically complete blank grades.",
               true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "You can automatically complete the grades for the current student or the entire class.",
               true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "There is no \"undo\" option so think carefully before you do this.",
               true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
//
// choose scope
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "Do you want to complete the grades for the current student or the entire class?",
               true, responseBodyArrayList);
// Both radios share the name Scope, and autoCompleteGrades reads back "All" or "One". "One" is
// preselected, so an untouched form affects only the current student.
AppendHtmlRadioButton("Scope", "All", false, "Entire Class", responseBodyArrayList);
AppendHtmlRadioButton("Scope", "One", true, "Current Student (" + GetUserNameToDisplay(sStudentID, userHash, responseBodyArrayList) + ")", responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
//
// choose grade to assign
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "Use the Letter, Percent, or Points menu to select the grade you want assigned",
               true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "to all items in the gradebook that are currently blank.",
               true, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
//
// get display options
//
String sA_plusGradeSub = (String)userHash["A+GradeSub"];
String sA_Grade = (String)userHash["AGradeSub"];
String sA_minusGradeSub = (String)userHash["A-GradeSub"];
String sB_plusGradeSub = (String)userHash["B+GradeSub"];
String sB_Grade = (String)userHash["BGradeSub"];
String sB_minusGradeSub = (String)userHash["B-GradeSub"];
String sC_plusGradeSub = (String)userHash["C+GradeSub"];
String sC_Grade = (String)userHash["CGradeSub"];
String sC_minusGradeSub = (String)userHash["C-GradeSub"];
String sD_plusGradeSub = (String)userHash["D+GradeSub"];
String sD_Grade = (String)userHash["DGradeSub"];
String sD_minusGradeSub = (String)userHash["D-GradeSub"];
String sFGradeSub = (String)userHash["FGradeSub"];
String sIGradeSub = (String)userHash["IGradeSub"];
// Each letter starts at its standard text and is then overridden by the matching user option. Null
// or empty keeps the default, and the word "null" in any case hides that letter from the menu. Any
// other text replaces both the shown label and the posted value. For example, an A-GradeSub of
// "NULL" drops A- entirely, while "Excellent" in AGradeSub posts "Excellent" instead of "A".
String sA_plus = "A+";
if (sA_plusGradeSub != null && sA_plusGradeSub.CompareTo("") != 0)
	{
	if (sA_plusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sA_plus = null;
		}
	else
		{
		sA_plus = sA_plusGradeSub;
		}
	}
String sA = "A";
if (sA_Grade != null && sA_Grade.CompareTo("") != 0)
	{
	if (sA_Grade.ToLower().CompareTo("null") == 0)
		{
		sA = null;
		}
	else
		{
		sA = sA_Grade;
		}
	}
String sA_minus = "A-";
if (sA_minusGradeSub != null && sA_minusGradeSub.CompareTo("") != 0)
	{
	if (sA_minusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sA_minus = null;
		}
	else
		{
		sA_minus = sA_minusGradeSub;
		}
	}
String sB_plus = "B+";
if (sB_plusGradeSub != null && sB_plusGradeSub.CompareTo("") != 0)
	{
	if (sB_plusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sB_plus = null;
		}
	else
		{
		sB_plus = sB_plusGradeSub;
		}
	}
String sB = "B";
if (sB_Grade != null && sB_Grade.CompareTo("") != 0)
	{
	if (sB_Grade.ToLower().CompareTo("null") == 0)
		{
		sB = null;
		}
	else
		{
		sB = sB_Grade;
		}
	}
String sB_minus = "B-";
if (sB_minusGradeSub != null && sB_minusGradeSub.CompareTo("") != 0)
	{
	if (sB_minusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sB_minus = null;
		}
	else
		{
		sB_minus = sB_minusGradeSub;
		}
	}
String sC_plus = "C+";
if (sC_plusGradeSub != null && sC_plusGradeSub.CompareTo("") != 0)
	{
	if (sC_plusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sC_plus = null;
		}
	else
		{
		sC_plus = sC_plusGradeSub;
		}
	}
String sC = "C";
if (sC_Grade != null && sC_Grade.CompareTo("") != 0)
	{
	if (sC_Grade.ToLower().CompareTo("null") == 0)
		{
		sC = null;
		}
	else
		{
		sC = sC_Grade;
		}
	}
String sC_minus = "C-";
if (sC_minusGradeSub != null && sC_minusGradeSub.CompareTo("") != 0)
	{
	if (sC_minusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sC_minus = null;
		}
	else
		{
		sC_minus = sC_minusGradeSub;
		}
	}
String sD_plus = "D+";
if (sD_plusGradeSub != null && sD_plusGradeSub.CompareTo("") != 0)
	{
	if (sD_plusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sD_plus = null;
		}
	else
		{
		sD_plus = sD_plusGradeSub;
		}
	}
String sD = "D";
if (sD_Grade != null && sD_Grade.CompareTo("") != 0)
	{
	if (sD_Grade.ToLower().CompareTo("null") == 0)
		{
		sD = null;
		}
	else
		{
		sD = sD_Grade;
		}
	}
String sD_minus = "D-";
if (sD_minusGradeSub != null && sD_minusGradeSub.CompareTo("") != 0)
	{
	if (sD_minusGradeSub.ToLower().CompareTo("null") == 0)
		{
		sD_minus = null;
		}
	else
		{
		sD_minus = sD_minusGradeSub;
		}
	}
String sF = "F";
if (sFGradeSub != null && sFGradeSub.CompareTo("") != 0)
	{
	if (sFGradeSub.ToLower().CompareTo("null") == 0)
		{
		sF = null;
		}
	else
		{
		sF = sFGradeSub;
		}
	}
String sI = "I";
if (sIGradeSub != null && sIGradeSub.CompareTo("") != 0)
	{
	if (sIGradeSub.ToLower().CompareTo("null") == 0)
		{
		sI = null;
		}
	else
		{
		sI = sIGradeSub;
		}
	}
//
// choose letter grade
//
String sCurrentlySelectedItemValue = "";
// The selection value stays empty for the whole form, so every doesStringMatch call below is given
// an empty string as the current choice.
BeginHtmlDropdownMenu("LetterGrade", 1, responseBodyArrayList);
// The placeholder posts "0", which autoCompleteGrades counts as no letter chosen. A substituted
// letter label of "0" would be read the same way.
AppendHtmlDropdownMenu("0", "Letter Grade", false, responseBodyArrayList);
if (sA_plus != null)
	{
	AppendHtmlDropdownMenu(sA_plus, sA_plus,
		doesStringMatch(sCurrentlySelectedItemValue, sA_plus), responseBodyArrayList);
	}
if (sA != null)
	{
	AppendHtmlDropdownMenu(sA, sA,
		doesStringMatch(sCurrentlySelectedItemValue, sA), responseBodyArrayList);
	}
if (sA_minus != null)
	{
	AppendHtmlDropdownMenu(sA_minus, sA_minus,
		doesStringMatch(sCurrentlySelectedItemValue, sA_minus), responseBodyArrayList);
	}
if (sB_plus != null)
	{
	AppendHtmlDropdownMenu(sB_plus, sB_plus,
		doesStringMatch(sCurrentlySelectedItemValue, sB_plus), responseBodyArrayList);
	}
if (sB != null)
	{
	AppendHtmlDropdownMenu(sB, sB,
		doesStringMatch(sCurrentlySelectedItemValue, sB), responseBodyArrayList);
	}
if (sB_minus != null)
	{
	AppendHtmlDropdownMenu(sB_minus, sB_minus,
		doesStringMatch(sCurrentlySelectedItemValue, sB_minus), responseBodyArrayList);
	}
if (sC_plus != null)
	{
	AppendHtmlDropdownMenu(sC_plus, sC_plus,
		doesStringMatch(sCurrentlySelectedItemValue, sC_plus), responseBodyArrayList);
	}
if (sC != null)
	{
	AppendHtmlDropdownMenu(sC, sC,
		doesStringMatch(sCurrentlySelectedItemValue, sC), responseBodyArrayList);
	}
if (sC_minus != null)
	{
	AppendHtmlDropdownMenu(sC_minus, sC_minus,
		doesStringMatch(sCurrentlySelectedItemValue, sC_minus), responseBodyArrayList);
	}
if (sD_plus != null)
	{
	AppendHtmlDropdownMenu(sD_plus, sD_plus,
		doesStringMatch(sCurrentlySelectedItemValue, sD_plus), responseBodyArrayList);
	}
if (sD != null)
	{
	AppendHtmlDropdownMenu(sD, sD,
		doesStringMatch(sCurrentlySelectedItemValue, sD), responseBodyArrayList);
	}
if (sD_minus != null)
	{
	AppendHtmlDropdownMenu(sD_minus, sD_minus,
		doesStringMatch(sCurrentlySelectedItemValue, sD_minus), responseBodyArrayList);
	}
if (sF != null)
	{
	AppendHtmlDropdownMenu(sF, sF,
		doesStringMatch(sCurrentlySelectedItemValue, sF), responseBodyArrayList);
	}
if (sI != null)
	{
	AppendHtmlDropdownMenu(sI, sI,
		doesStringMatch(sCurrentlySelectedItemValue, sI), responseBodyArrayList);
	}
ConcludeHtmlDropdownMenu(responseBodyArrayList);
//
// add space between menu items
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;",
               false, responseBodyArrayList);
//
// choose percent grade
//
BeginHtmlDropdownMenu("Percent", 1, responseBodyArrayList);
// The percent and points placeholders post "-1", the sentinel autoCompleteGrades checks. Real
// percents run from 100 down to 0 and post plain numbers such as "85".
AppendHtmlDropdownMenu("-1", "Percent", false, responseBodyArrayList);
int iGrade = -1;
for (int iPercent=100; iPercent>=0; iPercent--)
	{
	iGrade = iPercent;
	AppendHtmlDropdownMenu(iGrade.ToString(), iGrade.ToString() + "%",
		doesStringMatch(sCurrentlySelectedItemValue, iGrade.ToString()), responseBodyArrayList);
	}
ConcludeHtmlDropdownMenu(responseBodyArrayList);
//
// add space between menu items
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;",
               false, responseBodyArrayList);
//
// choose points grade
//
BeginHtmlDropdownMenu("Points", 1, responseBodyArrayList);
AppendHtmlDropdownMenu("-1", "Points", false, responseBodyArrayList);
int iExtra = 100;
// Point options run from 0 up to the event weight plus 100 extra, each posted as "pt" plus the
// number. With a weight of 10 that is pt0 through pt110.
int iWeight = GetWeightOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
for (int iPoint=0; iPoint<iWeight+iExtra+1; iPoint++)
	{
	iGrade = iPoint;
	// Just before the first value above the weight, three entries valued "-1" form a "[More than N
	// points is extra credit]" note. Picking one of them posts "-1", just like the placeholder.
	// For a weight of 10 the note sits between pt10 and pt11.
	if (iGrade == iWeight+1)
		{
		AppendHtmlDropdownMenu("-1", "[More than", false, responseBodyArrayList);
		if (iWeight == 1)
			{
			AppendHtmlDropdownMenu("-1", "&nbsp;" + iWeight.ToString() + " point is", false, responseBodyArrayList);
			}
		else
			{
			AppendHtmlDropdownMenu("-1", "&nbsp;" + iWeight.ToString() + " points is", false, responseBodyArrayList);
			}
		AppendHtmlDropdownMenu("-1", "&nbsp;extra credit]", false, responseBodyArrayList);
		}
	// Only the value 1 takes the singular "point"; 0 and every other value use "points".
	if (iGrade == 1)
		{
		AppendHtmlDropdownMenu("pt" + iGrade.ToString(), iGrade.ToString() + " point",
			doesStringMatch(sCurrentlySelectedItemValue, "pt" + iGrade.ToString()),
			responseBodyArrayList);
		}
	else
		{
		AppendHtmlDropdownMenu("pt" + iGrade.ToString(), iGrade.ToString() + " points",
			doesStringMatch(sCurrentlySelectedItemValue, "pt" + iGrade.ToString()),
			responseBodyArrayList);
		}
	}
ConcludeHtmlDropdownMenu(responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
//
// important notice
//
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               "Click the autocomplete button if you are sure you really want to do this.",
               true, responseBodyArrayList);
AppendHtmlSubmitButton("AutoComplete", false, responseBodyArrayList);
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;", true, responseBodyArrayList);
//
// get display option
//
bool bShowDueDates = false;
// When grades are sorted by due date, the return link uses the ListGradesDDS command instead of
// ListGradesFor.
String sSortGradesByDueDates = (String)userHash["SortGradesByDueDates"];
if (sSortGradesByDueDates != null && sSortGradesByDueDates.ToLower().Equals("yes"))
	{
	bShowDueDates = true;
	}
//
// choose command type
//
String sCommandType = "ListGradesFor";
if (bShowDueDates)
	{
	sCommandType = "ListGradesDDS";
	}
//
// return link
//
sTargetUrl = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" +
                            sCommandType + 
							HttpUtility.HtmlEncode(sStudentID) + "." +
							HttpUtility.HtmlEncode(sCourseID) + "." +
							HttpUtility.HtmlEncode(sSyllabusID) + "\"";
// The HTML-encoded student, course and syllabus IDs follow the command name directly, joined by
// periods. The optional target attribute must be added before the tag is closed on the next line.
if (bEnableTargetBlank)
	{
	sTargetUrl = sTargetUrl + " target=\"_blank\"";
	}
sTargetUrl = sTargetUrl + ">Return to the gradebook</a>";
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
               sTargetUrl,
               true, responseBodyArrayList);
//
// hidden fields
//
AppendHtmlField(null, 3, "StudentID", sStudentID, 0, 0, false, responseBodyArrayList);
// These hidden fields carry the IDs parsed from the command into the post, because
// autoCompleteGrades reads them from the request rather than from a command string.
AppendHtmlField(null, 3, "CourseID", sCourseID, 0, 0, false, responseBodyArrayList);
AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);
AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
AppendHtmlField(null, 3, "EventType", sEventType, 0, 0, false, responseBodyArrayList);
//
// end the field frame
//
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
//
// close the form
//
ConcludeHtmlForm(true, responseBodyArrayList);
//
// conclude spacer table and row and column
//
ConcludeHtmlSpacerTableAndRowAndColumn(responseBodyArrayList);
//
// link options
//
AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
//
} // end displayAutoCompleteGradingForm

////////////////////////////////////////////////////////////////////

public void
autoCompleteGrades
(Hashtable userHash, ArrayList responseBodyArrayList)
{
//
// get the request
//
HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
//
// extract form names and values from request
//
String sStudentID = httpRequest["StudentID"];
String sCourseID = httpRequest["CourseID"];
String sSyllabusID = httpRequest["SyllabusID"];
//
// coming from the unit page, we don't need the syllabus event ID
//
// we don't need event type because we get it from the syllabus
//
String sEventID = httpRequest["EventID"];
String sEventType = httpRequest["EventType"];
//
// get the grade
//
String sLetterGrade = httpRequest["LetterGrade"];
// The letter placeholder posts "0", and the percent and points placeholders post "-1". The count
// below treats these values as not chosen.
String sPercent = httpRequest["Percent"];
String sPoints = httpRequest["Points"];
//
// get the scope
//
String sScope = httpRequest["Scope"];
//
// check number of grades chosen
//
int iGradesFound = 0;
// Counts how many of the three menus left their placeholder, and exactly one must have. Zero, or
// two or more, stop here with a message and redisplay the gradebook through classGrades. For
// example, letter "B" together with percent "85" counts 2 and is rejected.
if (sLetterGrade.CompareTo("0") != 0)
	{
	iGradesFound = iGradesFound + 1;
	}
if (sPercent.CompareTo("-1") != 0)
	{
	iGradesFound = iGradesFound + 1;
	}
if (sPoints.CompareTo("-1") != 0)
	{
	iGradesFound = iGradesFound + 1;
	}
if (iGradesFound == 0)
	{
	AppendHtmlHeading("Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				   "The grade was not recorded because no grade was chosen.",
				   true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	classGrades(sStudentID, 1, 0, -1, true, userHash, responseBodyArrayList);
	return;
	}
if (iGradesFound > 1)
	{
	AppendHtmlHeading("Grade Not Recorded", true, false, 2, userHash, responseBodyArrayList);
	BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				   "The grade was not recorded because more than one type of grade was chosen.",
				   true, responseBodyArrayList);
	AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
				   "The grade must either be a letter, a percent, or a point value.",
				   true, responseBodyArrayList);
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	classGrades(sStudentID, 1, 0, -1, true, userHash, responseBodyArrayList);
	return;
	}
//
// make sure this user has permission to edit grades in this course
//
int iType = (int)userHash["Type"];
int iID = (int)userHash["ID"];
int iCourseID = Convert.ToInt32(sCourseID);
Roster roster = new Roster();
// The course's roster ID drives both the permission query and, for the whole-class scope, the list
// of students to fill.
int iRosterID = roster.getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);
//
// build query
//
String sQuery = null;
// A caller with type below 4 must be the course's instructor, and type 4 must appear on the course
// roster. No query is built for higher types.
if (iType < 4)
	{
	sQuery = "select * from Courses where RosterID = " + iRosterID + " and InstructorID = " + iID;
	}
else if (iType == 4)
	{
	sQuery = "select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iID;
	}
//
// check if this user is authorized to edit
//
bool bNotAuthorized = true;
Object oTestScalar = SubmitSqlExecuteScalar(sQuery, userHash);
if (oTestScalar != null)
	{
	bNotAuthorized = false;
	}
// Any row returned by the query grants access. Types below 3 also pass without a row, and so does
// a team teacher of the course. A denied caller gets a feedback message and nothing is written.
if (iType < 3)
	{
	bNotAuthorized = false;
	}
else if (IsUserTeamTeacherInCourse(iCourseID, iID, userHash, responseBodyArrayList) == true)
	{
	bNotAuthorized = false;
	}
if (bNotAuthorized)
	{
	AppendHtmlTotalFeedbackMessage("Grades Not Recorded",
	                               "The grades were not recorded because you do not have access to this course's roster.",
	                               "If you think you should have access to this course's roster, consult with your Serf administrator.",
								   "",
								   "",
								   userHash,
								   responseBodyArrayList);
	return;
	}
//
// get the piece of the grade we want to use as grade
//
String sGrade = null;
// The grade text comes from whichever menu was chosen. Because exactly one passed the count, at
// most one assignment takes effect. Points values keep their "pt" prefix, for example "pt7".
if (sLetterGrade.CompareTo("0") != 0)
	{
	sGrade = sLetterGrade;
	}
else if (sPercent.CompareTo("-1") != 0)
	{
	sGrade = sPercent;
	}
if (sPoints != "-1")
	{
	sGrade = sPoints;
	}
//
// declare the ArrayList of studentIDs to autograde
//
ArrayList alStudentIDsToAutoComplete = new ArrayList();
//
// fill ArrayList
//
if (sScope == "One")
	{
	// Scope "One" uses the student from the form, and "All" reads every UserID on the roster. Any
	// other value leaves the list empty, so nothing is inserted and the summary reports zero.
	alStudentIDsToAutoComplete.Add(Convert.ToInt32(sStudentID));
	}
else if (sScope == "All")
	{
	//
	// get a list of studentIDs in the roster
	//
	sQuery = "select UserID from Rosters where RosterID = " + iRosterID;
	SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sQuery, true, userHash);
	// If the reader comes back null, the method returns without a summary or gradebook redisplay.
	if (sqlDataReader == null)
		{
		return;
		}
	while (sqlDataReader.Read())
		{
		int iStudentIDfound = (int)sqlDataReader["UserID"];
		alStudentIDsToAutoComplete.Add(iStudentIDfound);
		}
	sqlDataReader.Close();
	}
//
// feed information into ArrayLists return by select syllabus events
//
ArrayList alEventIDs = new ArrayList();
// The code reads these lists by one shared index, so entry i in each describes the same event.
// Only the event IDs, titles, item IDs and event types are used below.
ArrayList alEventTypes = new ArrayList();
ArrayList alEventTitles = new ArrayList();
ArrayList alSequenceIDs = new ArrayList();
ArrayList alEventNumbers = new ArrayList();
ArrayList alIsVisibles = new ArrayList();
ArrayList alAreAnnouncements = new ArrayList();
ArrayList alSyllabusEventHrefs = new ArrayList();
ArrayList alSyllabusEventTypes = new ArrayList();
ArrayList alWeights = new ArrayList();
ArrayList alGroupingIDs = new ArrayList();
ArrayList alQuotients = new ArrayList();
ArrayList alDueDates = new ArrayList();
ArrayList alItemIDs = new ArrayList();
int iArraySize = 0;
//
// fill list of items that are included in autocomplete
//
ArrayList alValidCredits = new ArrayList();
// alValidCredits collects the event type codes handed to fillEventArrayListsByCategory. iArraySize
// serves only as a temporary for each int added, not as a size.
iArraySize = 5;
alValidCredits.Add(iArraySize);
iArraySize = 9;
alValidCredits.Add(iArraySize);
iArraySize = c.ITEM_EMBEDDED_ASSIGNMENT;
alValidCredits.Add(iArraySize);
iArraySize = c.ITEM_AJAX_GRADED_LAUNCH;
alValidCredits.Add(iArraySize);
iArraySize = 22;
alValidCredits.Add(iArraySize);
iArraySize = 8;
alValidCredits.Add(iArraySize);
iArraySize = 13;
alValidCredits.Add(iArraySize);
iArraySize = 14;
alValidCredits.Add(iArraySize);
iArraySize = 15;
alValidCredits.Add(iArraySize);
iArraySize = 16;
alValidCredits.Add(iArraySize);
iArraySize = 17;
alValidCredits.Add(iArraySize);
iArraySize = 19;
alValidCredits.Add(iArraySize);
iArraySize = 20;
alValidCredits.Add(iArraySize);
iArraySize = 23;
alValidCredits.Add(iArraySize);
iArraySize = 28;
alValidCredits.Add(iArraySize);
iArraySize = 29;
alValidCredits.Add(iArraySize);
iArraySize = 31;
alValidCredits.Add(iArraySize);
//
// get calendar
//
int iCalendar = (int)userHash["Calendar"];
//
// fill the syllabus event lists
//
Syllabus syllabus = new Syllabus();
// The syllabus ID from the form and the calendar from userHash pick the events that are filled.
bool bFound = syllabus.fillEventArrayListsByCategory(Convert.ToInt32(sSyllabusID), iCalendar, alValidCredits,
														alEventIDs, alEventTypes, alEventTitles, alSequenceIDs,
														alEventNumbers, alIsVisibles, alAreAnnouncements,
														alSyllabusEventHrefs, alSyllabusEventTypes,
														alWeights, alItemIDs,
														alGroupingIDs, alQuotients,
														alDueDates,
														responseBodyArrayList,
														userHash);
// If the lookup reports failure, a feedback message is shown and no grades are written.
if (!bFound)
	{
	AppendHtmlTotalFeedbackMessage("Automated Grading Problem",
	                               "Could not fill event ArrayLists.",
	                               "Please report this problem to your Serf system staff.",
								   "",
								   "",
								   userHash,
								   responseBodyArrayList);
	return;
	}
//
// initialize
//
int iRecordsRecorded = 0;
// The timestamp is taken once before the loops, so every row inserted by this run carries the same
// recorded date.
JavaDate jdDateRecorded = new JavaDate();
long lDateRecorded = jdDateRecorded.getTime();
// Every inserted row uses these same fixed flag values, an empty feedback and an empty completion
// method. Only the student, event and grade vary from row to row.
String sScoreSuppressed = "1";
String sScoreDropped = "1";
String sHTMLExempted = "0";
String sFeedback = "";
String sGradeCompletionMethod = "";
// Tracks whether a heading and field frame are open for the current student. A student gets a
// heading only when their first grade is actually inserted. The open frame is closed before the
// next student starts or after the loop ends.
bool bStudentNeedsRecordEntry = false;
//
// for each student
//
for (int c1=0; c1<alStudentIDsToAutoComplete.Count; c1++)
	{
	//
	// close the field frame of the previous student
	//
	if (bStudentNeedsRecordEntry)
		{
		ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		bStudentNeedsRecordEntry = false;
		}
	//
	// get this student's UserID
	//
	int iStudentID = (int)alStudentIDsToAutoComplete[c1];
	//
	// for each item
	//
	for (int iEventInd=0; iEventInd<alEventIDs.Count; iEventInd++)
		{
		//
		// get this eventID
		//
		int iEventID = (int)alEventIDs[iEventInd];
		//
		// check if this record has already been recorded
		//
		sQuery = "select Grade from Records where UserID = " + iStudentID +
		         " and CourseID = " + iCourseID +
				 " and SyllabusID = " + Convert.ToInt32(sSyllabusID) +
				 " and EventID = " + iEventID;
		// A row is inserted only when this lookup of student, course, syllabus and event comes
		// back null. An existing row is left untouched whatever its grade.
		oTestScalar = SubmitSqlExecuteScalar(sQuery, userHash);
		//
		// if no record found, record it
		//
		if (oTestScalar == null)
			{
			//
			// insert grade into Records table
			//
			sQuery = "insert into Records values (" + iCourseID + ", "
													 + iStudentID + ", "
													 + Convert.ToInt32(sSyllabusID) + ", "
													 + iEventID + ", '"
													 + lDateRecorded + "', '"
													 + sGrade.Replace("'", "''") + "', null, "
													 + sScoreSuppressed + ", "
													 + sScoreDropped + ", "
													 + sHTMLExempted + ", '"
													 + sFeedback + "', '"
													 + ConvertCriticalCharsToHtmlHexCodes(sGradeCompletionMethod) + "')";
			// The insert lists its values by position, so their order must match the Records
			// columns. The grade has its single quotes doubled before embedding. A nonzero result
			// counts as recorded; a zero result adds no output and no count.
			int iAddRec = SubmitSQLExecuteNonQuery(sQuery, userHash);
			if (iAddRec != 0)
				{
				//
				// show the grade that was recorded
				//
				if (!bStudentNeedsRecordEntry)
					{
					AppendHtmlHeading("Automated Grading of " +
									  GetUserNameToDisplay(iStudentID.ToString(), userHash, responseBodyArrayList),
									  true,
									  false,
									  2,
									  userHash,
									  responseBodyArrayList);
					//
					// start the field frame
					//
					BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
					//
					// remember that student needs record entry
					//
					bStudentNeedsRecordEntry = true;
					}
				//
				// get item and module title
				//
				String sAnchorText = (String)alEventTitles[iEventInd];
				String sLaunchID = (String)alItemIDs[iEventInd];
				int iModuleID = (int)alEventTypes[iEventInd];
				// For types 13 to 18, 23 and 31, the title is looked up from the item ID. For
				// types 19, 20, 28 and 29, it comes from GetModuleTitle applied to the syllabus
				// title. Other types keep the syllabus title. In every case, HTML is stripped
				// before display.
				switch (iModuleID)
					{
					case 23:
					case 31:
					case 13:
					case 14:
					case 15:
					case 16:
					case 17:
					case 18:
						{
						sAnchorText = GetItemTitle(sLaunchID, userHash, responseBodyArrayList);
						break;
						}
					case 19:
					case 20:
					case 28:
					case 29:
						{
						sAnchorText = GetModuleTitle(sAnchorText, userHash, responseBodyArrayList);
						break;
						}
					}
				sAnchorText = StripHtml(sAnchorText);
				//
				// show the record that was recorded
				// 
				String sRecordEntry = "Assigned a grade of " + sGrade +
									  " to user " + iStudentID + 
									  " for event " + iEventID +
									  " " + sAnchorText + "<br>";
				// The entry text ends in its own <br>, so successive records appear on separate
				// lines inside the student's frame.
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
							   sRecordEntry,
							   false, responseBodyArrayList);
				//
				// update count
				//
				iRecordsRecorded++;
				}
			}
		}
	}
//
// close the field frame of the last student
//
if (bStudentNeedsRecordEntry)
	{
	// After the last student a frame may still be open from that student's inserts, and it must be
	// closed before the summary heading.
	ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	bStudentNeedsRecordEntry = false;
	}
//
// report summary
//
AppendHtmlHeading("Automated Grading Result Summary",
				  true,
				  false,
				  2,
				  userHash,
				  responseBodyArrayList);
BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
// The total counts only successful inserts, summed across all students and events.
AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
			   "The total number of grades recorded is " + iRecordsRecorded + ".",
			   true, responseBodyArrayList);
ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
//
// return to grading page
//
classGrades("", 1, 0, -1, false, userHash, responseBodyArrayList);
} // end autoCompleteGrades

////////////////////////////////////////////////////////////////////

public void
getSubmittedFile
(Hashtable userHash, ArrayList responseBodyArrayList)
{
//
// get the file path
//
int iID = (int)userHash["ID"];
String sCommand = (String)userHash["Command"];
// The command holds a 16-character prefix, then course, syllabus, submitter and event IDs and a
// file name, all separated by periods. For a tail of "34.56.12.78.report.pdf" this gives course
// "34", syllabus "56", submitter "12", event "78" and a remainder of "report.pdf".
int iInd1st = sCommand.IndexOf(".");
String sCourseID = "" + sCommand.Substring(16,iInd1st-16);
int iInd2nd = sCommand.IndexOf(".",iInd1st+1);
String sSyllabusID = "" + sCommand.Substring(iInd1st+1,iInd2nd-(iInd1st+1));
int iInd3rd = sCommand.IndexOf(".",iInd2nd+1);
String sSubmitterID = "" + sCommand.Substring(iInd2nd+1,iInd3rd-(iInd2nd+1));
int iInd4th = sCommand.IndexOf(".",iInd3rd+1);
String sEventID = "" + sCommand.Substring(iInd3rd+1,iInd4th-(iInd3rd+1));
// A period is prepended before the last one is located, so LastIndexOf always finds at least that
// one. So "report.pdf" yields ".pdf", "archive.tar.gz" yields ".gz", and "notes" yields ".notes".
String sDotExtension = "." + sCommand.Substring(iInd4th+1);
int indLastDot = sDotExtension.LastIndexOf(".");
if (indLastDot != -1)
	{
	sDotExtension = sDotExtension.Substring(indLastDot);
	}
//
// check if this course allows files to be shown in a viful
//
int iCourseID = Convert.ToInt32(sCourseID);
bool bShowInViful = false;
// Gallery display applies only when the event's gallery setting is positive and the event belongs
// to the syllabus currently held in userHash.
int iGallery = GetGallerySettingOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
if (iGallery > 0)
	{
	int iParentSyllabus = GetSyllabusIDofSyllabusEvent(sEventID, userHash, responseBodyArrayList);
	int iCurrentSyllabus = (int)userHash["Syllabus"];
	if (iCurrentSyllabus == iParentSyllabus)
		{
		bShowInViful = true;
		}
	}
//
// if you're not the student who submitted the file,
//    check if this user is a teacher of this course
//
if (sSubmitterID.CompareTo(iID.ToString()) != 0 && bShowInViful == false && 
	isThisUserPermittedAccessToGradesInCourse(iCourseID, userHash, responseBodyArrayList) == false)
	{
	// Access is refused only when all three tests fail. The caller is not the submitter, compared
	// as text, so a submitter field of "012" does not match user 12. The gallery does not apply.
	// The permission check also fails, and it runs only when the first two tests fail.
	AppendHtmlTotalFeedbackMessage("Access to File Denied",
								   "You are not authorized to review assignments in this course.",
								   "If you think you should be, consult your Serf system staff.",
								   "",
								   "",
								   userHash,
								   responseBodyArrayList);
	return;
	}
//
// now give the supposedly submitted file
//
int iSyllabusID = Convert.ToInt32(sSyllabusID);
int iSubmitterID = Convert.ToInt32(sSubmitterID);
int iEventID = Convert.ToInt32(sEventID);
// Converting the IDs to int makes non-numeric fields throw here. The stored path is the submit
// directory followed by text such as "Course34Syllabus56\User12\Event78", with no extension.
String sRealName = c.sSerfSubmitDirectory + "Course" + iCourseID + "Syllabus" + iSyllabusID + "\\User" + iSubmitterID + "\\Event" + iEventID;
// The download prefix joins the submitter's last name, first name and Serf name, each followed by
// an underscore.
String sUploadName = GetLastNameFromUserID(Convert.ToInt32(sSubmitterID), userHash, responseBodyArrayList) + "_" +
                      GetFirstNameFromUserID(Convert.ToInt32(sSubmitterID), userHash, responseBodyArrayList) + "_" +
					  GetSerfNameFromUserID(Convert.ToInt32(sSubmitterID), userHash, responseBodyArrayList) + "_";
//
// build the download name out of the submitter's names
//         and the name of the stored file
//
String sBaseName = sRealName;
// The download name is the prefix plus the last path segment, for example
// "Last_First_name_Event78". The extension is passed to serveLocalFile separately.
int slash = sRealName.LastIndexOf("\\");
if (slash != -1)
	{
	sBaseName = sUploadName + sRealName.Substring(slash+1);
	}
//
// now build the WebServerRequest to serve the file
//
WebServerRequest webServerRequest = new WebServerRequest();
webServerRequest.serveLocalFile(sRealName,
							    sDotExtension,
								sBaseName,
								userHash,
								responseBodyArrayList);
//
} // end getSubmittedFile

////////////////////////////////////////////////////////////////////

public bool
isThisUserPermittedAccessToGradesInCourse
(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
{
// Grants access to a team teacher of the course first, and then to the course's instructor. Anyone
// else passes only with a type of 2 or below, or with type 3 or 4 and a listing on the course
// roster. For example, a type 4 user on the roster passes, while a type 5 user is refused even
// when listed.
int iType = (int)userHash["Type"];
int iID = (int)userHash["ID"];
int iCourseInstructor = -1;
int iRosterID = -1;
//
// get the instructor
//
int iTestedCourseID = iCourseID;
if (IsUserTeamTeacherInCourse(iTestedCourseID, iID, userHash, responseBodyArrayList) == true)
	{
	return true;
	}
// If the course has no row, the instructor and roster IDs stay -1. The instructor test then fails
// for any caller ID other than -1, and the roster lookup uses RosterID -1.
String sQuery = "select InstructorID, RosterID from Courses where CourseID = " + iCourseID;
SqlDataReader sqlDataReader = SubmitSqlExecuteReader(sQuery, true, userHash);
if (sqlDataReader != null)
	{
	if (sqlDataReader.Read())
		{
		iCourseInstructor = (int)sqlDataReader["InstructorID"];
		iRosterID = (int)sqlDataReader["RosterID"];
		}
	sqlDataReader.Close();
	}
//
// check if you're the instructor of this course
//
if (iCourseInstructor != iID)
	{
	bool bFoundRoster = false;
	// Any roster row matching this user counts as membership.
	sQuery = "select * from Rosters where RosterID = " + iRosterID + " and UserID = " + iID;
    Object oTestScalar = SubmitSqlExecuteScalar(sQuery, userHash);
    if (oTestScalar != null)
		{
		bFoundRoster = true;
		}
	//
	// verify that you are not a student
	//
	if ((!bFoundRoster || iType > 4) && iType > 2)
		{
		// Reached for types above 2 that are either off the roster or above 4. Types 2 and below
		// skip this return even without a roster row.
		return false;
		}
	}
// Reached by the course instructor, by roster members of type 3 or 4, and by any caller of type 2
// or below.
return true;
} // isThisUserPermittedAccessToGradesInCourse

////////////////////////////////////////////////////////////////////
//
// end class Records
//
////////////////////////////////////////////////////////////////////

}

////////////////////////////////////////////////////////////////////
//
// end namespace Serf
//
////////////////////////////////////////////////////////////////////

}
