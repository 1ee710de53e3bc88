/*
 * Builds the Export Grades page by appending HTML to responseBodyArrayList, using export-format
 * settings for eight data elements: first name, last name, ticket, grade, prefix, suffix, section
 * and academic term. Each element has seven settings read from the configuration table; a missing
 * setting falls back to "0", or to "left" for justification. The settings are written into an
 * editable form that posts to the exportGrades query on Default.aspx. The course is fixed when a
 * positive course ID is passed, and is otherwise chosen from a dropdown of the user's courses. A
 * user with no courses gets an explanatory message instead of the parameter fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Net.Mail;
namespace Serf {
public partial class ImportExport : Utility {

	/// <summary>
	/// Passing a positive iExportGradesForSpecificCourseID fixes the course; zero or a negative
	/// value shows a course dropdown instead. Either way the form submits a field named CourseID.
	/// userHash supplies the per-user colour and padding and is passed on to the text and heading
	/// helpers. Nothing is returned, because all output goes into responseBodyArrayList.
	/// </summary>
	public void displayExportGradesForm(int iExportGradesForSpecificCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
		{
		// A fresh table per call, so settings from one request never leak into another; the 56
		// lookups below all read from it.
		Hashtable localHash = new Hashtable();
		this.readConfigFileIntoHash(localHash, userHash, responseBodyArrayList);

		// Each setting is looked up under a key made of "Grades", the element name and the setting
		// name, and is defaulted when absent. The later form field takes the same name without the
		// "Grades" prefix, so the config key GradesFirstNameExportOrder pre-fills the field posted
		// as FirstNameExportOrder.
		string sFirstNameExportOrder = (string)localHash["GradesFirstNameExportOrder"];
			if(sFirstNameExportOrder == null)
				{
				sFirstNameExportOrder = "0";
				}

		string sFirstNameStartColumn = (string)localHash["GradesFirstNameStartColumn"];
			if(sFirstNameStartColumn == null)
				{
				sFirstNameStartColumn = "0";
				}

		string sFirstNameEndColumn = (string)localHash["GradesFirstNameEndColumn"];
			if(sFirstNameEndColumn == null)
				{
				sFirstNameEndColumn = "0";
				}

		string sFirstNameLeader = (string)localHash["GradesFirstNameLeader"];
			if(sFirstNameLeader == null)
				{
				sFirstNameLeader = "0";
				}

		string sFirstNameTerminator = (string)localHash["GradesFirstNameTerminator"];
			if(sFirstNameTerminator == null)
				{
				sFirstNameTerminator = "0";
				}

		// Justification defaults to "left" rather than "0". That matters only for the radio
		// buttons below, where any value other than "right" selects Left Justify.
		string sFirstNameJustify = (string)localHash["GradesFirstNameJustify" ];
			if(sFirstNameJustify == null)
				{
				sFirstNameJustify = "left";
				}

		string sFirstNameLinesToFeed = (string)localHash["GradesFirstNameLinesToFeed"];
			if(sFirstNameLinesToFeed == null)
				{
				sFirstNameLinesToFeed = "0";
				}

		// The last-name settings follow the same seven-key pattern and defaults as the first-name
		// block above.
		string sLastNameExportOrder = (string)localHash["GradesLastNameExportOrder"];
			if(sLastNameExportOrder == null)
				{
				sLastNameExportOrder = "0";
				}

		string sLastNameStartColumn = (string)localHash["GradesLastNameStartColumn"];
			if(sLastNameStartColumn == null)
				{
				sLastNameStartColumn = "0";
				}

		string sLastNameEndColumn = (string)localHash["GradesLastNameEndColumn"];
			if(sLastNameEndColumn == null)
				{
				sLastNameEndColumn = "0";
				}

		string sLastNameLeader = (string)localHash["GradesLastNameLeader"];
			if(sLastNameLeader == null)
				{
				sLastNameLeader = "0";
				}

		string sLastNameTerminator = (string)localHash["GradesLastNameTerminator"];
			if(sLastNameTerminator == null)
				{
				sLastNameTerminator = "0";
				}

		string sLastNameJustify = (string)localHash["GradesLastNameJustify" ];
			if(sLastNameJustify == null)
				{
				sLastNameJustify = "left";
				}

		string sLastNameLinesToFeed = (string)localHash["GradesLastNameLinesToFeed"];
			if(sLastNameLinesToFeed == null)
				{
				sLastNameLinesToFeed = "0";
				}

		// Ticket settings, same pattern; the values stay strings and are not parsed here, so a
		// non-numeric column in the config file is shown in the form as it stands.
		string sTicketExportOrder = (string)localHash["GradesTicketExportOrder"];
			if(sTicketExportOrder == null)
				{
				sTicketExportOrder = "0";
				}

		string sTicketStartColumn = (string)localHash["GradesTicketStartColumn"];
			if(sTicketStartColumn == null)
				{
				sTicketStartColumn = "0";
				}

		string sTicketEndColumn = (string)localHash["GradesTicketEndColumn"];
			if(sTicketEndColumn == null)
				{
				sTicketEndColumn = "0";
				}

		string sTicketLeader = (string)localHash["GradesTicketLeader"];
			if(sTicketLeader == null)
				{
				sTicketLeader = "0";
				}

		string sTicketTerminator = (string)localHash["GradesTicketTerminator"];
			if(sTicketTerminator == null)
				{
				sTicketTerminator = "0";
				}

		string sTicketJustify = (string)localHash["GradesTicketJustify" ];
			if(sTicketJustify == null)
				{
				sTicketJustify = "left";
				}
                
		string sTicketLinesToFeed = (string)localHash["GradesTicketLinesToFeed"];
			if(sTicketLinesToFeed == null)
				{
				sTicketLinesToFeed = "0";
				}

		// Grade settings, same seven keys and defaults.
		string sGradeExportOrder = (string)localHash["GradesGradeExportOrder"];
			if(sGradeExportOrder == null)
				{
				sGradeExportOrder = "0";
				}

		string sGradeStartColumn = (string)localHash["GradesGradeStartColumn"];
			if(sGradeStartColumn == null)
				{
				sGradeStartColumn = "0";
				}

		string sGradeEndColumn = (string)localHash["GradesGradeEndColumn"];
			if(sGradeEndColumn == null)
				{
				sGradeEndColumn = "0";
				}

		string sGradeLeader = (string)localHash["GradesGradeLeader"];
			if(sGradeLeader == null)
				{
				sGradeLeader = "0";
				}

		string sGradeTerminator = (string)localHash["GradesGradeTerminator"];
			if(sGradeTerminator == null)
				{
				sGradeTerminator = "0";
				}

		string sGradeJustify = (string)localHash["GradesGradeJustify" ];
			if(sGradeJustify == null)
				{
				sGradeJustify = "left";
				}

		string sGradeLinesToFeed = (string)localHash["GradesGradeLinesToFeed"];
			if(sGradeLinesToFeed == null)
				{
				sGradeLinesToFeed = "0";
				}

		// Prefix settings, same seven keys and defaults.
		string sPrefixExportOrder = (string)localHash["GradesPrefixExportOrder"];
			if(sPrefixExportOrder == null)
				{
				sPrefixExportOrder = "0";
				}

		string sPrefixStartColumn = (string)localHash["GradesPrefixStartColumn"];
			if(sPrefixStartColumn == null)
				{
				sPrefixStartColumn = "0";
				}

		string sPrefixEndColumn = (string)localHash["GradesPrefixEndColumn"];
			if(sPrefixEndColumn == null)
				{
				sPrefixEndColumn = "0";
				}

		string sPrefixLeader = (string)localHash["GradesPrefixLeader"];
			if(sPrefixLeader == null)
				{
				sPrefixLeader = "0";
				}

		string sPrefixTerminator = (string)localHash["GradesPrefixTerminator"];
			if(sPrefixTerminator == null)
				{
				sPrefixTerminator = "0";
				}

		string sPrefixJustify = (string)localHash["GradesPrefixJustify" ];
			if(sPrefixJustify == null)
				{
				sPrefixJustify = "left";
				}

		string sPrefixLinesToFeed = (string)localHash["GradesPrefixLinesToFeed"];
			if(sPrefixLinesToFeed == null)
				{
				sPrefixLinesToFeed = "0";
				}

		// Suffix settings, same seven keys and defaults.
		string sSuffixExportOrder = (string)localHash["GradesSuffixExportOrder"];
			if(sSuffixExportOrder == null)
				{
				sSuffixExportOrder = "0";
				}

		string sSuffixStartColumn = (string)localHash["GradesSuffixStartColumn"];
			if(sSuffixStartColumn == null)
				{
				sSuffixStartColumn = "0";
				}

		string sSuffixEndColumn = (string)localHash["GradesSuffixEndColumn"];
			if(sSuffixEndColumn == null)
				{
				sSuffixEndColumn = "0";
				}

		string sSuffixLeader = (string)localHash["GradesSuffixLeader"];
			if(sSuffixLeader == null)
				{
				sSuffixLeader = "0";
				}

		string sSuffixTerminator = (string)localHash["GradesSuffixTerminator"];
			if(sSuffixTerminator == null)
				{
				sSuffixTerminator = "0";
				}

		string sSuffixJustify = (string)localHash["GradesSuffixJustify" ];
			if(sSuffixJustify == null)
				{
				sSuffixJustify = "left";
				}
                
		string sSuffixLinesToFeed = (string)localHash["GradesSuffixLinesToFeed"];
			if(sSuffixLinesToFeed == null)
				{
				sSuffixLinesToFeed = "0";
				}

		// Section settings, same seven keys and defaults.
		string sSectionExportOrder = (string)localHash["GradesSectionExportOrder"];
			if(sSectionExportOrder == null)
				{
				sSectionExportOrder = "0";
				}

		string sSectionStartColumn = (string)localHash["GradesSectionStartColumn"];
			if(sSectionStartColumn == null)
				{
				sSectionStartColumn = "0";
				}

		string sSectionEndColumn = (string)localHash["GradesSectionEndColumn"];
			if(sSectionEndColumn == null)
				{
				sSectionEndColumn = "0";
				}

		string sSectionLeader = (string)localHash["GradesSectionLeader"];
			if(sSectionLeader == null)
				{
				sSectionLeader = "0";
				}

		string sSectionTerminator = (string)localHash["GradesSectionTerminator"];
			if(sSectionTerminator == null)
				{
				sSectionTerminator = "0";
				}

		string sSectionJustify = (string)localHash["GradesSectionJustify" ];
			if(sSectionJustify == null)
				{
				sSectionJustify = "left";
				}

		string sSectionLinesToFeed = (string)localHash["GradesSectionLinesToFeed"];
			if(sSectionLinesToFeed == null)
				{
				sSectionLinesToFeed = "0";
				}

		// Academic term settings, the last of the eight elements, with the same seven keys and
		// defaults.
		string sTermExportOrder = (string)localHash["GradesTermExportOrder"];
			if(sTermExportOrder == null)
				{
				sTermExportOrder = "0";
				}

		string sTermStartColumn = (string)localHash["GradesTermStartColumn"];
			if(sTermStartColumn == null)
				{
				sTermStartColumn = "0";
				}

		string sTermEndColumn = (string)localHash["GradesTermEndColumn"];
			if(sTermEndColumn == null)
				{
				sTermEndColumn = "0";
				}

		string sTermLeader = (string)localHash["GradesTermLeader"];
			if(sTermLeader == null)
				{
				sTermLeader = "0";
				}

		string sTermTerminator = (string)localHash["GradesTermTerminator"];
			if(sTermTerminator == null)
				{
				sTermTerminator = "0";
				}

		string sTermJustify = (string)localHash["GradesTermJustify"];
			if(sTermJustify == null)
				{
				sTermJustify = "left";
				}

		string sTermLinesToFeed = (string)localHash["GradesTermLinesToFeed"];
			if(sTermLinesToFeed == null)
				{
				sTermLinesToFeed = "0";
				}

		// These two values come from userHash, not from the configuration table. sFillColor1
		// colours both the course table and every element frame below.
		string sFillColor1 = (string)userHash["FillColor1"];
		string sColCellPadding = (string)userHash["ColCellPadding"];
		int iColCellPadding = 0;
			// Padding stays 0 when the value is missing or empty. Otherwise a value such as "4"
			// gives padding 4, while a non-numeric value makes Convert.ToInt32 throw a
			// FormatException that is not caught here.
			if((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
				{
				iColCellPadding = Convert.ToInt32(sColCellPadding);
				}

		// The form posts back with the exportGrades query, and every field and radio button
		// appended from here to ConcludeHtmlForm is submitted with it.
		this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?exportGrades", responseBodyArrayList);
		this.AppendHtmlHeading("Export Grades", true, false, 2, userHash, responseBodyArrayList);
		this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

		// The helper fills localCourseArrayList with one string per course, in the
		// "title^^^%%%^^^id" form that the dropdown loop splits. Its return value selects the
		// branch: -1 stops, 0 means no courses, and anything else continues.
		ArrayList localCourseArrayList = new ArrayList();
		Course localCourse = new Course();
		int iCourseListed = localCourse.createSortedArrayListOfCoursesInvolvedWithThisUser(localCourseArrayList, userHash, responseBodyArrayList);
			// A return of -1 ends the method before the course table is begun, so nothing further
			// is appended by this method.
			if(iCourseListed == -1)
				{
				return;
				}

		// The course table uses the user's fill colour and cell padding; it holds either the
		// no-course message, the fixed-course text or the dropdown.
		this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

		// With no courses the page gets only a message. The frame and form are closed here and the
		// method returns, so no parameter fields or Export button are rendered.
		if(iCourseListed == 0)
			{
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You are not connected to any courses right now.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you think you should be, contact your Serf system administrator.", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Because you are not connected to any courses, you cannot export grades.", true, responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);

			this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			this.ConcludeHtmlForm(true, responseBodyArrayList);

			// The user-type options are appended after the form is closed, so they sit outside it
			// and are not posted with the export parameters.
			this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

			// The configuration table is emptied on this early exit as on the normal exit at the
			// end.
			localHash.Clear();
			return;
			}

		// A positive ID skips the dropdown: the course is named in text and its ID is posted
		// directly as CourseID.
		if(iExportGradesForSpecificCourseID > 0)
			{
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have asked Serf to export the grades for the current course,", true, responseBodyArrayList);
			string sText = "which is ";
			int iCourseID = iExportGradesForSpecificCourseID;
			// The displayed name comes from GetFullNameOfCourse for the passed ID; for example ID
			// 42 would give "which is " followed by that course's name and a full stop.
			sText += this.GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList) + ".";
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);
			// This field carries the same name, CourseID, as the dropdown in the other branch, so
			// the submitted form has the same shape whichever branch ran.
			this.AppendHtmlField(null, 3, "CourseID", iCourseID.ToString(), 0, 0, true, responseBodyArrayList);
			}

		else
			{
			this.BeginHtmlTableRow(responseBodyArrayList);
			this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and choose the course", true, responseBodyArrayList);
			this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "for which you want to export the grades.", true, responseBodyArrayList);

			// The dropdown is named CourseID, so its selected option value, the course ID, is what
			// gets posted.
			this.BeginHtmlDropdownMenu("CourseID", 1, responseBodyArrayList);
			for(int i = 0; i < localCourseArrayList.Count; i++)
				{
				// Each entry is split at the nine-character separator "^^^%%%^^^". For
				// "Biology^^^%%%^^^42", IndexOf gives 7, the title is "Biology" and the ID starts
				// at index 7 + 9 = 16, giving "42". An entry without the separator makes IndexOf
				// return -1, and Substring(0, -1) then throws ArgumentOutOfRangeException.
				string sText = (string)localCourseArrayList[i];
				int iDollars = sText.IndexOf("^^^%%%^^^");
				string sTitle = sText.Substring(0, iDollars);
				string sID = sText.Substring(iDollars + 9);
				// Only the title goes through ConvertHtmlHexCodesToChars before display; the ID is
				// used as the option value unchanged.
				sTitle = this.ConvertHtmlHexCodesToChars(sTitle, false);
				this.AppendHtmlDropdownMenu(sID, sTitle, false, responseBodyArrayList);
				}
			this.ConcludeHtmlDropdownMenu(responseBodyArrayList);

			this.ConcludeHtmlTableCell(responseBodyArrayList);
			this.ConcludeHtmlTableRow(responseBodyArrayList);
			}

		// The course table is closed before the instructions and parameter frames, which are
		// appended straight into the generic field frame.
		this.ConcludeHtmlTable(responseBodyArrayList, true);

		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Export button to make Serf export the grade file.", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your Web browser will prompt you to save the file on your computer.", true, responseBodyArrayList);
		// This is the first of two Export buttons, one above and one below the parameters. Both
		// submit the same form, so either posts every field, including the ones not yet scrolled
		// to.
		this.AppendHtmlSubmitButton("Export", false, responseBodyArrayList);

		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will export the grades according to the export format specified in the Serf", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "configuration file.  Your Serf system staff can preset the data export parameters", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "in your institution's Serf.config file. The preset parameters appear in the form", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "below.  Before you click the Export button to export the grades, you can scroll", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "down and modify the parameters if you want to change the export format.", true, responseBodyArrayList);
		// These two flags hold the checked state of the Left and Right Justify radio buttons. They
		// are reused for all eight elements and set afresh before each pair is written.
		bool bProctorSerfSelected = false;
		bool bTestMakerSelected = false;

		this.AppendHtmlBreak(responseBodyArrayList);
		// Each of the eight element blocks that follow has the same layout. A caption comes first,
		// then a coloured frame in three rows: export order with start and end columns, then
		// leader, terminator and lines to feed, then the justify radio pair.
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "First Name Data Element", true, responseBodyArrayList);

		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		// Argument 1 and size 3 make these short editable fields, in contrast with the CourseID
		// field written with 3 in the fixed-course branch. Each is pre-filled with the configured
		// or default value, so the user edits the config values rather than typing from scratch.
		this.AppendHtmlField("Export Order", 1, "FirstNameExportOrder", sFirstNameExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "FirstNameStartColumn", sFirstNameStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "FirstNameEndColumn", sFirstNameEndColumn, 3, 0, true, responseBodyArrayList);
		// These calls close the first row of the frame. No BeginHtmlTableRow precedes it here, so
		// the frame begun just above supplies that first row.
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "FirstNameLeader", sFirstNameLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "FirstNameTerminator", sFirstNameTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "FirstNameLinesToFeed", sFirstNameLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The check compares the lowercased value with "right". "right" or "Right" selects
			// Right Justify, while "left", the default, an empty string or a value like " right"
			// with a space all select Left Justify. That way exactly one button of the pair is
			// always checked.
			if(sFirstNameJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		// Both buttons share the name FirstNameJustify, so only the checked one's value, "left" or
		// "right", is posted.
		this.AppendHtmlRadioButton("FirstNameJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("FirstNameJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		// Closing the coloured frame also ends the third row and cell begun above, since no
		// explicit ConcludeHtmlTableRow follows the radio pair.
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Last Name Data Element", true, responseBodyArrayList);

		// The last-name frame repeats the first-name layout, with fields posted under the LastName
		// prefix.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "LastNameExportOrder", sLastNameExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "LastNameStartColumn", sLastNameStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "LastNameEndColumn", sLastNameEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "LastNameLeader", sLastNameLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "LastNameTerminator", sLastNameTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "LastNameLinesToFeed", sLastNameLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// The same rule applies here: only a lowercased "right" selects Right Justify.
			if(sLastNameJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("LastNameJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("LastNameJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Ticket Data Element", true, responseBodyArrayList);

		// The ticket frame uses the Ticket field prefix and the same three-row layout.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "TicketExportOrder", sTicketExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "TicketStartColumn", sTicketStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "TicketEndColumn", sTicketEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "TicketLeader", sTicketLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "TicketTerminator", sTicketTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "TicketLinesToFeed", sTicketLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Ticket justification, chosen by the same "right"-only rule.
			if(sTicketJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("TicketJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("TicketJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Grade Data Element", true, responseBodyArrayList);

		// The grade frame uses the Grade field prefix.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "GradeExportOrder", sGradeExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "GradeStartColumn", sGradeStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "GradeEndColumn", sGradeEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "GradeLeader", sGradeLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "GradeTerminator", sGradeTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "GradeLinesToFeed", sGradeLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Grade justification, chosen by the same "right"-only rule.
			if(sGradeJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("GradeJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("GradeJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Prefix Data Element", true, responseBodyArrayList);

		// The prefix element's frame uses the field prefix Prefix, so its fields post as
		// PrefixExportOrder, PrefixStartColumn and so on.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "PrefixExportOrder", sPrefixExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "PrefixStartColumn", sPrefixStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "PrefixEndColumn", sPrefixEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "PrefixLeader", sPrefixLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "PrefixTerminator", sPrefixTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "PrefixLinesToFeed", sPrefixLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Prefix justification, chosen by the same "right"-only rule.
			if(sPrefixJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("PrefixJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("PrefixJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Suffix Data Element", true, responseBodyArrayList);

		// The suffix frame uses the Suffix field prefix.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "SuffixExportOrder", sSuffixExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "SuffixStartColumn", sSuffixStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "SuffixEndColumn", sSuffixEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "SuffixLeader", sSuffixLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "SuffixTerminator", sSuffixTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "SuffixLinesToFeed", sSuffixLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Suffix justification, chosen by the same "right"-only rule.
			if(sSuffixJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("SuffixJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("SuffixJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Section Data Element", true, responseBodyArrayList);

		// The section frame uses the Section field prefix.
		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "SectionExportOrder", sSectionExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "SectionStartColumn", sSectionStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "SectionEndColumn", sSectionEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "SectionLeader", sSectionLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "SectionTerminator", sSectionTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "SectionLinesToFeed", sSectionLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Section justification, chosen by the same "right"-only rule.
			if(sSectionJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("SectionJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("SectionJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		this.AppendHtmlBreak(responseBodyArrayList);
		// The academic term frame posts its fields under the Term prefix, matching the GradesTerm
		// config keys read above.
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Academic Term Data Element", true, responseBodyArrayList);

		this.BeginHtmlColoredFieldFrame(true, "", 7, sFillColor1, userHash, responseBodyArrayList);
		this.AppendHtmlField("Export Order", 1, "TermExportOrder", sTermExportOrder, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Starting Column", 1, "TermStartColumn", sTermStartColumn, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Ending Column", 1, "TermEndColumn", sTermEndColumn, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
		this.AppendHtmlField("Leader", 1, "TermLeader", sTermLeader, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Terminator", 1, "TermTerminator", sTermTerminator, 3, 0, true, responseBodyArrayList);
		this.AppendHtmlField("Lines to Feed", 1, "TermLinesToFeed", sTermLinesToFeed, 3, 0, true, responseBodyArrayList);
		this.ConcludeHtmlTableCell(responseBodyArrayList);
		this.ConcludeHtmlTableRow(responseBodyArrayList);

		this.BeginHtmlTableRow(responseBodyArrayList);
		this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
			// Term justification, chosen by the same "right"-only rule.
			if(sTermJustify.ToLower().CompareTo("right") != 0)
				{
				bProctorSerfSelected = true;
				bTestMakerSelected = false;
				}
			else
				{
				bProctorSerfSelected = false;
				bTestMakerSelected = true;
				}
		this.AppendHtmlRadioButton("TermJustify", "left", bProctorSerfSelected, "Left Justify", responseBodyArrayList);
		this.AppendHtmlRadioButton("TermJustify", "right", bTestMakerSelected, "Right Justify", responseBodyArrayList);
		this.ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

		// The instructions and Export button are repeated after the last frame, so the user can
		// submit without scrolling back up.
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Export button to make Serf export the grade file.", true, responseBodyArrayList);
		this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your Web browser will prompt you to save the file on your computer.", true, responseBodyArrayList);
		this.AppendHtmlSubmitButton("Export", false, responseBodyArrayList);

		// The generic frame and the form are closed in the reverse of the order they were opened,
		// after every field has been appended inside them.
		this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
		this.ConcludeHtmlForm(true, responseBodyArrayList);

		// As in the no-course branch, the options follow the closed form and are not part of the
		// export post.
		this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

		// The configuration table is emptied before the normal return, matching the early exit for
		// users with no courses.
		localHash.Clear();
		return;
		}
	}
}
