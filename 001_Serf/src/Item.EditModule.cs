/*
 * Renders, into responseBodyArrayList, the HTML page for editing one module, which may be an exam,
 * strand, survey or self-assessment. editModule takes its event, module and return-syllabus IDs
 * from its parameters or, when the event ID is null, by parsing the "Command" string in userHash.
 * It then checks edit rights through Syllabus and loads every entry's settings into parallel
 * ArrayLists via collectExamEntriesIntoArrayLists. When a return syllabus is given, it also reads
 * the event's column setting and text from the Events table. It emits a heading, section jump
 * links and a bar of action links, then one posted form per entry: entry 0 carries module-wide
 * parameters and later entries carry section parameters. Controls a module type does not show are
 * replaced by hidden fields holding fixed values, so survey and self-assessment forms still post
 * the names the exam form posts.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Serf
{
	public partial class Item : Utility
	{

		//
		// M E T H O D S
		//

		public void editModule ( String sEventID, String sModuleID, String sReturnToSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList )
		{

			// Load up information about the user.
			String sCommand = ( String )userHash [ "Command" ];

			// A null event ID means the IDs were not passed in and must come from the command
			// text. That text is read as eleven leading characters, then the event ID, a dot, the
			// module ID, a dot, and the return syllabus ID. For example, an eleven-character
			// prefix followed by "12.34.56" gives event "12", module "34" and syllabus "56". If
			// either dot is missing, IndexOf returns -1 and Substring throws
			// ArgumentOutOfRangeException.
			if ( sEventID == null ) {

				// Parse the request for the syllabus we're editing.
				int pos = sCommand.IndexOf ( "." );
				// The event ID is everything from index 11 up to, but not including, the first
				// dot; the length passed is pos - 11.
				sEventID = sCommand.Substring ( 11, pos - 11 );

				// Save off the row associated with the exam.
				int pos2 = sCommand.IndexOf ( ".", pos + 1 );
				// The second dot is searched for only after the first one. The module ID is
				// therefore the text strictly between the two dots, and everything after the
				// second dot becomes the return syllabus ID.
				sModuleID = sCommand.Substring ( pos + 1, pos2 - ( pos + 1 ) );

				// Save off the syllabus ID we're supposed to return to after editing the exam.
				sReturnToSyllabusID = sCommand.Substring ( pos2 + 1 );

			}
			// The numeric module ID is used in the action-link queries and in
			// appendHtmlEditModuleControls. The string form is kept for lookups and hidden fields.
			// Convert.ToInt32 returns 0 for a null string and throws FormatException for
			// non-numeric text.
			int moduleID = Convert.ToInt32 ( sModuleID );

			// These are unboxing casts, so userHash must hold boxed ints under these keys. A
			// missing key unboxes null and throws NullReferenceException.
			int ID = ( int )userHash [ "ID" ];
			// The user ID and course number are used only to limit which pools appear in each
			// section's pool menu further down.
			int course = ( int )userHash [ "Course" ];
			// Determine which time zone to use when displaying information to this user.
			int timeZone = ( int )userHash [ "TimeZone" ];
			// Reused throughout as the width string handed to BeginHtmlSizedTable, for example
			// "610" for the outer bar and "600" for each entry's table.
			String wholeHTMLstring = null;

			// If the user doesn't have the right to do this, lodge a complaint.
			Syllabus syllabus = new Syllabus ();
			// This check runs before this method has appended anything. A refusal therefore leaves
			// only whatever the check itself wrote to the response.
			if ( ! syllabus.doesUserHaveRightToEditCurrentSyllabus ( userHash, responseBodyArrayList ) )
				return;

			// Extract form variables from the request.
			String ColBorder = ( String )userHash [ "ColBorder" ];
			// A missing or blank ColBorder gives a border of 0. The value is used only for the
			// per-section heading tables, not for the entry 0 heading table, which always has
			// border 0.
			int nColBorder = 0;
			if ( ( ColBorder != null ) && ( ColBorder.CompareTo ( "" ) != 0 ) )
				nColBorder = Convert.ToInt32 ( ColBorder );

			String ColCellSpacing = ( String )userHash [ "ColCellSpacing" ];
			if ( ( ColCellSpacing != null ) && ( ColCellSpacing.CompareTo ( "" ) != 0 ) ) {
				Convert.ToInt32 ( ColCellSpacing );
			}

			String ColCellPadding = ( String )userHash [ "ColCellPadding" ];
			// The padding value is used in two ways: as cell padding of the section heading
			// tables, and to narrow every heading table by four times its value. For example, a
			// padding of 5 makes the heading tables 600 - 20 = 580 pixels wide.
			int nColCellPadding = 0;
			if ( ( ColCellPadding != null ) && ( ColCellPadding.CompareTo ( "" ) != 0 ) )
				nColCellPadding = Convert.ToInt32 ( ColCellPadding );

			// FillColor2 is the background colour of the top and bottom link bars, of each entry's
			// outer cell and of the event-format radio table.
			String FillColor1 = ( String )userHash [ "FillColor1" ];
			String FillColor2 = ( String )userHash [ "FillColor2" ];

			String Col1TextColor = ( String )userHash [ "Col1TextColor" ];
			String Col2TextColor = ( String )userHash [ "Col2TextColor" ];

			String WeightIcon = ( String )userHash [ "WeightIcon" ];
			String DeadlineIcon = ( String )userHash [ "DeadlineIcon" ];
			String ExamIcon = ( String )userHash [ "ExamIcon" ];
			String DiagnosticIcon = ( String )userHash [ "DiagnosticIcon" ];
			String ExpositoryIcon = ( String )userHash [ "ExpositoryIcon" ];

			// Calculate pixel widths to be used in creating the tables.
			int nWidthAfterBorder = 600;

			// To create this form, we need to display the title of the exam.
			String sModuleTitle = GetModuleTitle ( sModuleID, userHash, responseBodyArrayList );
			// The module type drives three things below: the wording of every label, which
			// controls are shown, and which values are instead posted as hidden fields.
			int nModuleType = GetModuleType ( sModuleID, userHash, responseBodyArrayList );

			// First, build some array lists containing all of the exam sections.
			ArrayList columnsArrayList = new ArrayList ();
			// All of these lists are filled in parallel, so index x in every list describes the
			// same entry. The loop below treats index 0 as the module-wide entry and index 1
			// onward as sections 1, 2 and so on. At index 0, the foreword2 and afterword2 lists
			// are read as start and stop times in seconds rather than as text.
			ArrayList weightArrayList = new ArrayList ();
			ArrayList textArrayList = new ArrayList ();
			ArrayList titleArrayList = new ArrayList ();
			ArrayList foreword2ArrayList = new ArrayList ();
			ArrayList afterword2ArrayList = new ArrayList ();
			ArrayList poolIDArrayList = new ArrayList ();
			ArrayList generationArrayList = new ArrayList ();
			ArrayList lengthArrayList = new ArrayList ();
			ArrayList competencyArrayList = new ArrayList ();
			ArrayList criterionArrayList = new ArrayList ();
			ArrayList originArrayList = new ArrayList ();
			ArrayList scoringArrayList = new ArrayList ();
			ArrayList feedbackModeArrayList = new ArrayList ();
			ArrayList retriesArrayList = new ArrayList ();
			ArrayList foreword1ArrayList = new ArrayList ();
			ArrayList afterword1ArrayList = new ArrayList ();
			ArrayList modeArrayList = new ArrayList ();
			ArrayList delayDaysArrayList = new ArrayList ();
			ArrayList aheadDaysArrayList = new ArrayList ();
			ArrayList timeoutArrayList = new ArrayList ();
			ArrayList failedLinkArrayList = new ArrayList ();
			ArrayList passedLinkArrayList = new ArrayList ();
			ArrayList reviewingArrayList = new ArrayList ();
			ArrayList skippingArrayList = new ArrayList ();
			ArrayList changingArrayList = new ArrayList ();
			// After this call, columnsArrayList.Count is the number of entries, including entry 0.
			// That count sizes the jump links, the joint position and the main loop.
			collectExamEntriesIntoArrayLists ( sModuleID,
				columnsArrayList,
				weightArrayList,
				textArrayList,
				titleArrayList,
				foreword2ArrayList,
				afterword2ArrayList,
				poolIDArrayList,
				generationArrayList,
				lengthArrayList,
				competencyArrayList,
				criterionArrayList,
				originArrayList,
				scoringArrayList,
				feedbackModeArrayList,
				retriesArrayList,
				foreword1ArrayList,
				afterword1ArrayList,
				modeArrayList,
				delayDaysArrayList,
				aheadDaysArrayList,
				timeoutArrayList,
				failedLinkArrayList,
				passedLinkArrayList,
				reviewingArrayList,
				skippingArrayList,
				changingArrayList,
				userHash,
				responseBodyArrayList );

			// Now that we know how many sections there are, determine what syllabus events,
			// when viewed by an examiner, will position this user precisely here.
			int syllabusPosition = 0;
			// Now, if the referring event ID is valid, look up some information about the exam.
			String text = "";
			// The event text filled in from the Events row further down. It stays empty when no
			// return syllabus is given or no row matches.
			String title = "";
			bool fChecked = false;
			// Declared outside the loop so that, once the loop ends, it equals the number of
			// entries. The zero-entry check after the loop relies on this.
			int x = 0;

			// Build an alternative command to use when resynthesizing this page.
			String classVariableCommand = sCommand;
			// Scratch string reused for every label, paragraph and link block that is appended
			// below.
			String instructions = "";
			// currentPool, poolMenuList and poolMenuIndex are reset for each section and feed the
			// pool dropdown.
			int currentPool = 0;
			String poolMenuList = "";
			String poolMenuIndex = "";
			// Holds the stored section length for the length menu currently being built.
			int maxC = -1;
			String response = "";

			String strTitle = null;

			// Exam wording is the default, so any module type other than the three tested below is
			// labelled as an exam.
			String moduleTypeHeading = "Exam";
			String whatKindOfModuleAmIEditing = "exam";

			// Determine what kind of module is being edited.
			if ( nModuleType == c.MODULE_TYPE_STRAND ) {
				moduleTypeHeading = "Strand";
				whatKindOfModuleAmIEditing = "strand";
			}
			else if ( nModuleType == c.MODULE_TYPE_SURVEY ) {
				moduleTypeHeading = "Survey";
				whatKindOfModuleAmIEditing = "survey";
			}
			else if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) {
				moduleTypeHeading = "Self-assessment";
				whatKindOfModuleAmIEditing = "self-assessment";
			}

			// HTML is removed from the title before it is shown in the page heading.
			sModuleTitle = StripHtml ( sModuleTitle );

			// Start out by emitting the name of the item to edit.

						AppendHtmlHeading ( "Editing " + moduleTypeHeading, true, false, 2, userHash, responseBodyArrayList );

						// The stripped title still has its HTML hex codes converted back to
						// characters before display.
						AppendHtmlHeading ( ConvertHtmlHexCodesToChars ( sModuleTitle, false ), true, true, 0, userHash, responseBodyArrayList );

			// Give some space down to the next row on the page.
						AppendHtmlTransparentSpacer ( 4, userHash, responseBodyArrayList );

			// Build a list of hyperlinks down to the sections, so that we can let them jump to a particular section.
			String jumpLinks = "";
			// One link is built per section, that is, for entries 1 through Count-1. Each link
			// reuses the current command as its query, so following it reloads this same page and
			// scrolls to the anchor "Section" + i written inside the loop. With Count = 4 the
			// result is "Section 1 | Section 2 | Section 3".
			for ( int i = 1; i < columnsArrayList.Count; i++ ) {
				if ( jumpLinks.Length > 0 )
					jumpLinks += " | ";
				jumpLinks += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + HttpUtility.HtmlAttributeEncode ( classVariableCommand ) + "#Section" + i + "\">Section " + i + "</a>";
			}
			// Only when there is exactly one section (Count of 2) does the lone link get the "Jump
			// to" prefix.
			if ( columnsArrayList.Count == 2 ) {
				jumpLinks = "Jump to " + jumpLinks;
			}
			// The jump bar appears only when at least one section exists besides entry 0.
			if ( columnsArrayList.Count > 1 ) {
				BeginHtmlGenericFieldFrame ( true, "", 7, userHash, responseBodyArrayList );
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, jumpLinks, true, responseBodyArrayList );
				ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
				AppendHtmlTransparentSpacer ( 4, userHash, responseBodyArrayList );
			}

			// Create a fixed-width table.
			wholeHTMLstring = "" + ( nWidthAfterBorder + 10 );
                        // The top link bar is ten pixels wider than the 600-pixel entry tables,
                        // which gives 610.
                        BeginHtmlSizedTable ( true, 1, 0, 7, 0, wholeHTMLstring, "", "", responseBodyArrayList );
                        BeginHtmlTableRow ( responseBodyArrayList );
                        BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", FillColor2 );

			// Add to the listing of hyperlinks that jump down to other sections.
			String extendedJumpLinks = "";
			// joint is the position sent with the add-section and pool links. With no sections it
			// is 2; otherwise it is Count + 1, so a module with entry 0 plus three sections (Count
			// 4) sends 5. A Count of 1 also yields 2 by either rule.
			int joint = 0;

			// Explain to the examiner what this form lets her accomplish.
			if ( columnsArrayList.Count <= 1 ) {
				// The empty-module wording is used whenever there are no sections beyond entry 0.
				instructions = "Printed below is a form that lets you set overall " + whatKindOfModuleAmIEditing + " parameters that apply to every section in this " + whatKindOfModuleAmIEditing + ". Use the menus and fields to set the parameters, then click the Change button to make them take effect.";
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				// Only the four known types get the extra paragraph about adding a first section;
				// any other type gets the general text alone.
				if ( nModuleType == c.MODULE_TYPE_EXAM ) {
					instructions = "<p>Every exam must have at least one section. This is a newly-created exam that doesn't have any sections yet. You must add a section in order to put questions on the exam. Test items get selected from a question pool. If the question pool doesn't exist yet, you should create the pool before adding a section to the exam.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				}
				else
					if ( nModuleType == c.MODULE_TYPE_STRAND ) {
					instructions = "<p>Every strand must have at least one section. This is a newly-created strand that doesn't have any sections yet. You must add a section in order to put items into the strand. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the strand.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				}
				else
					if ( nModuleType == c.MODULE_TYPE_SURVEY ) {
					instructions = "<p>Every survey must have at least one section. This is a newly-created survey that doesn't have any sections yet. You must add a section in order to put items into the survey. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the survey.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				}
				else
					if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) {
					instructions = "<p>Every self-assessment must have at least one section. This is a newly-created assessment that doesn't have any sections yet. You must add a section in order to put items into the self-assessment. Items get selected from an item pool. If the item pool doesn't exist yet, you should create the pool before adding a section to the self-assessment.";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				}
				// For an empty module, the next section position is fixed at 2.
				joint = 2;
			}
			else {
				// This wording is used when sections exist.
				instructions = "Printed below are the overall " + whatKindOfModuleAmIEditing + " parameters followed by the sections that have been entered so far into this " + whatKindOfModuleAmIEditing + ". To change any of the " + whatKindOfModuleAmIEditing + " or section settings, use the menus and text fields to change the parameters, then click their Change button.";
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				instructions = "<p>To add a section at the end of this " + whatKindOfModuleAmIEditing + ", click the option to add a section. To insert a section somewhere else, click the Insert option; to move a section, click its Move option; to delete a section, click its Delete option.";
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
				// For a module with sections, the next position is one past the current entry
				// count.
				joint = columnsArrayList.Count + 1;
			}
			// These queries follow the same dot-separated layout that the start of this method
			// parses: the command name followed by module ID, joint, event ID and return syllabus
			// ID. A null return syllabus ID is concatenated as an empty string.
			extendedJumpLinks += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?InsertSection" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Add a Section</a>";
			extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?CreatePool" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Create a Pool</a>";
			extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPool" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Edit a Pool</a>";
			extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeletePool" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Delete a Pool</a>";
			// Exactly one delete link is added, chosen by module type; unknown types get none. The
			// delete links carry the module, event and syllabus as separate query fields rather
			// than as dotted text.
			if ( nModuleType == c.MODULE_TYPE_EXAM ) {
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteExam>&amp;DeleteModuleID=" + sModuleID + "&amp;ReturnToModuleID=" + sModuleID + "&amp;EventID=" + sEventID + "&amp;SyllabusID=" + sReturnToSyllabusID + "\">Delete an Exam</a>";
			}
			else
				if ( nModuleType == c.MODULE_TYPE_STRAND ) {
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteStrand>&amp;DeleteModuleID=" + sModuleID + "&amp;ReturnToModuleID=" + sModuleID + "&amp;EventID=" + sEventID + "&amp;SyllabusID=" + sReturnToSyllabusID + "\">Delete a Strand</a>";
			}
			else
				if ( nModuleType == c.MODULE_TYPE_SURVEY ) {
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteSurvey>&amp;DeleteModuleID=" + sModuleID + "&amp;ReturnToModuleID=" + sModuleID + "&amp;EventID=" + sEventID + "&amp;SyllabusID=" + sReturnToSyllabusID + "\">Delete a Survey</a>";
			}
			else
				if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) {
				// Only self-assessments get a second row of links, for creating and editing a
				// diagnosis.
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteDiagnostic>&amp;DeleteModuleID=" + sModuleID + "&amp;ReturnToModuleID=" + sModuleID + "&amp;EventID=" + sEventID + "&amp;SyllabusID=" + sReturnToSyllabusID + "\">Delete an Assessment</a>";
				extendedJumpLinks += "<br>";
				extendedJumpLinks += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" + sModuleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Create a Diagnosis</a>";
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" + sModuleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Edit a Diagnosis</a>";
			}
			// The default of -1 stays in place when no return syllabus is given or no event row is
			// found. Because -1 is below 2, the "Display the Title Column" option is then the one
			// checked.
			int syllabusIndex = -1;
			// This block runs only when a return syllabus ID is present. The event ID is converted
			// here as well, so it must then be numeric.
			if ( sReturnToSyllabusID != null ) {
				int returnToSyllabusID = Convert.ToInt32 ( sReturnToSyllabusID );
				int eventID = Convert.ToInt32 ( sEventID );
				// The syllabus position is reduced by up to two and never goes below zero. For
				// example, 5 becomes 3, 1 becomes 0 and 0 stays 0. The result is used in the Edit
				// the Syllabus link and in each section's Edit This Section's Pool link.
				syllabusPosition = WhatSyllabusPositionIsThisEventID ( returnToSyllabusID, eventID, userHash, responseBodyArrayList );
				if ( syllabusPosition > 0 )
					syllabusPosition--;
				if ( syllabusPosition > 0 )
					syllabusPosition--;
				extendedJumpLinks += " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + syllabusPosition + "\">Edit the Syllabus</a>";
				// The statement selects the column setting and text of the one event identified by
				// both IDs.
				String sqlStatement = "select Columns, Text from Events where EventID = " + eventID + " and SyllabusID = " + returnToSyllabusID;
				SqlDataReader reader = SubmitSqlExecuteReader ( sqlStatement, true, userHash );
				if ( reader != null ) {
					if ( reader.Read () ) {
						// The Columns value is unboxed as a short and then widened. A column of
						// another type, or a NULL, makes this cast throw InvalidCastException.
						syllabusIndex = ( int )( short )reader [ "Columns" ];

						// Also, grab the explanatory text about this exam to be displayed on the syllabus.
						text = reader [ "Text" ] as String;
						// The "as" cast turns a database NULL into null, which is then replaced by
						// an empty string. Non-null text is trimmed.
						if ( text != null )
							text = text.Trim ();
						else
							text = "";
					}
					// At most one row is read before the reader is closed.
					reader.Close ();
				}
			}
			// The action-link bar is written into the cell opened before the instructions, below
			// them.
			AppendHtmlTransparentSpacer ( 5, userHash, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, extendedJumpLinks, true, responseBodyArrayList );

			// Conclude the table.
			ConcludeHtmlTableCell ( responseBodyArrayList );
			// This closes the row and table opened for the top bar before the per-entry forms
			// start.
			ConcludeHtmlTableRow ( responseBodyArrayList );
			ConcludeHtmlTable ( responseBodyArrayList, true );

			// Present the exam to the examiner in a form that lets her edit the parameters or contents of it.
			for ( x = 0; x < columnsArrayList.Count; x++ ) {

				// Start the form.
				String link = c.sMyIPAddress + "/Default.aspx?" + "changeModuleSection" + ( x + 1 );
				// Each entry gets its own form, posted to changeModuleSection followed by the
				// 1-based entry number. Entry 0 posts to changeModuleSection1, and section 1 posts
				// to changeModuleSection2.
				BeginHtmlForm ( "post", true, link, responseBodyArrayList );

				// Create a fixed-width table.
				wholeHTMLstring = "" + nWidthAfterBorder;
                                // Each entry's form sits in a 600-pixel table whose single cell
                                // spans two columns.
                                BeginHtmlSizedTable ( true, 1, 0, 7, 0, wholeHTMLstring, "", "", responseBodyArrayList );
                                BeginHtmlTableRow ( responseBodyArrayList );
                                // This cell stays open until the closing calls at the end of the
                                // loop body.
                                BeginHtmlTableCell ( responseBodyArrayList, 2, 2, null, FillColor2 );

				// Grab the column titles from the row corresponding to each section of the exam.
				title = ( String )titleArrayList [ x ];

				// If we're dealing with the title row, generate those widgets.
				strTitle = "";
				// Entry 0 gets a plain heading row with no section controls and its title as bold
				// text. Sections instead get an anchor, edit controls and a heading.
				if ( x == 0 ) {
					// Format the column names.
					wholeHTMLstring = "" + ( nWidthAfterBorder - ( nColCellPadding * 4 ) );
                                        // The entry 0 heading table uses border 0 and padding 0
                                        // and ignores the form's border and padding values. Only
                                        // its width is narrowed by four times the padding.
                                        BeginHtmlSizedTable ( true, 0, 0, 0, 0, wholeHTMLstring, "dddddd", "", responseBodyArrayList );
                                        BeginHtmlTableRow ( responseBodyArrayList );
                                        BeginHtmlTableCell ( responseBodyArrayList, 2, 1, null, null );
					// The left cell labels the block; the right cell, spanning three columns,
					// shows the module title.
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "<b>Overall " + moduleTypeHeading + " Parameters</b>", false, responseBodyArrayList );
					ConcludeHtmlTableCell ( responseBodyArrayList );
					BeginHtmlTableCell ( responseBodyArrayList, 2, 3, null, null );
					strTitle = "<b>" + title + "</b>";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars ( strTitle, false ), false, responseBodyArrayList );
					ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
					ConcludeHtmlTable ( responseBodyArrayList, true );
				}
				else {

					// Format the column names.
					instructions = "<a name=\"Section" + x + "\"></a>";
					// This anchor name matches the "#Section" + i fragments in the jump links, so
					// each section can be reached directly.
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, false, responseBodyArrayList );
					wholeHTMLstring = "" + ( nWidthAfterBorder - ( nColCellPadding * 4 ) );
                                        // Section heading tables take their border and padding
                                        // from the ColBorder and ColCellPadding values read
                                        // earlier.
                                        BeginHtmlSizedTable ( true, nColBorder, 0, nColCellPadding, 0, wholeHTMLstring, "dddddd", "", responseBodyArrayList );
                                        BeginHtmlTableRow ( responseBodyArrayList );
                                        BeginHtmlTableCell ( responseBodyArrayList, 2, 1, null, null );
					// The controls receive the same 1-based position, x + 1, that the form's post
					// address uses.
					appendHtmlEditModuleControls ( moduleID, x + 1, sEventID, sReturnToSyllabusID, c.sMyIPAddress, userHash, responseBodyArrayList );
					ConcludeHtmlTableCell ( responseBodyArrayList );
					BeginHtmlTableCell ( responseBodyArrayList, 2, 3, null, null );
					// The stripped title is written back into title. The title text area below
					// therefore shows section titles without HTML, while entry 0's title keeps any
					// markup it has.
					title = StripHtml ( title );
					strTitle = "<b>" + title + "</b>";
					AppendHtmlHeading ( ConvertHtmlHexCodesToChars ( strTitle, false ), false, true, 0, userHash, responseBodyArrayList );
					ConcludeHtmlTableCell ( responseBodyArrayList );
					ConcludeHtmlTableRow ( responseBodyArrayList );
					ConcludeHtmlTable ( responseBodyArrayList, true );
				}

				// Set the title of the section.
				instructions = "Edit the following field if you want to change the title of this ";
				// The prompt names the module type for entry 0 and says "section" for every other
				// entry.
				if ( x == 0 )
					instructions = instructions + whatKindOfModuleAmIEditing + ":";
				else
					instructions += "section:";
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
				// The title text area is posted as "Title" for both the module and its sections.
				AppendHtmlTextArea ( "Title", 2, 40, ConvertHtmlHexCodesToChars ( title, false ), true, false, userHash, responseBodyArrayList );

				// Set the event text if this is the title section.
				if ( x == 0 ) {
					// An event ID of "-1" skips the event text, format and column controls. Hidden
					// defaults are posted instead: an empty EventText, EventFormat 1 and Columns
					// 2.
					if ( sEventID.Equals ( "-1" ) ) {
						AppendHtmlField ( null, 3, "EventText", "", 0, 0, false, responseBodyArrayList );
					}
					else {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If you want to change the text that appears on the syllabus", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "regarding this " + whatKindOfModuleAmIEditing + ", you may do so in the text area below:", true, responseBodyArrayList );
						// Text beginning with the eight-character "~~file~~" marker is not used as
						// it stands. The rest of the string after the marker is passed to
						// GetSegmentsFromLongStringIntoString, and its result replaces the text.
						if ( text.StartsWith ( "~~file~~" ) ) {
							text = GetSegmentsFromLongStringIntoString ( text.Substring ( 8 ), false, userHash, responseBodyArrayList );
							text = ConvertHtmlHexCodesToChars ( text, false );
						}
						AppendHtmlTextArea ( "EventText", 5, 70, ConvertHtmlHexCodesToChars ( text, false ), true, false, userHash, responseBodyArrayList );
					}

					// A new module with no event posts format 1 as its hidden default.
					if ( sEventID.Equals ( "-1" ) ) {
						AppendHtmlField ( null, 3, "EventFormat", "1", 0, 0, false, responseBodyArrayList );
					}
					else {
						// Determine the formatting, from whether it's plaintext, preformatted text, or HTML.
						int formatting = GetFormattingOfEvent ( sEventID, Convert.ToInt32 ( sReturnToSyllabusID ), userHash, responseBodyArrayList );
						// Stored formatting values 1, 2 and 3 check the matching radio button. Any
						// other value leaves the group with nothing checked.
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "In what format do you want this content to flow onto the screen?", true, responseBodyArrayList );
						// The three format options sit in a small table of their own, one row per
						// option.
						BeginHtmlSizedTable ( true, 0, 0, 1, 0, "", FillColor2, "", responseBodyArrayList );
                                                BeginHtmlTableRow ( responseBodyArrayList );
                                                BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
						fChecked = false;
						if ( formatting == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "EventFormat", "1", fChecked, "Plain text (preserves carriage returns)", responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						ConcludeHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
						fChecked = false;
						if ( formatting == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "EventFormat", "2", fChecked, "Preformatted (preserves all formatting)", responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						ConcludeHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableRow ( responseBodyArrayList );
						BeginHtmlTableCell ( responseBodyArrayList, 2, 1, "", null );
						fChecked = false;
						if ( formatting == 3 )
							fChecked = true;
						AppendHtmlRadioButton ( "EventFormat", "3", fChecked, "HTML (ignores carriage returns)", responseBodyArrayList );
						ConcludeHtmlTableCell ( responseBodyArrayList );
						ConcludeHtmlTableRow ( responseBodyArrayList );
						ConcludeHtmlTable ( responseBodyArrayList, true );
					}

					// A new module with no event posts Columns 2 as its hidden default.
					if ( sEventID.Equals ( "-1" ) ) {
						AppendHtmlField ( null, 3, "Columns", "2", 0, 0, false, responseBodyArrayList );
					}
					else {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do you want the title printed in the left column when this " + whatKindOfModuleAmIEditing + " appears on the syllabus,", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "or would you like the instructions to fill the screen with no column on the left?", true, responseBodyArrayList );
						// Any syllabus index below 2, including the -1 default and 0, checks
						// "Display the Title Column". Exactly 2 checks "Fill the Screen", and
						// larger values leave neither option checked.
						fChecked = false;
						if ( syllabusIndex < 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Columns", "1", fChecked, "Display the Title Column", responseBodyArrayList );
						fChecked = false;
						if ( syllabusIndex == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Columns", "2", fChecked, "Fill the Screen", responseBodyArrayList );
					}

					// If we're doing the title entry, create the check boxes for exams, strands and surveys.
					int mode = ( int )modeArrayList [ x ];
					// The stored mode is read for every type, but radio buttons appear only for
					// exams and strands. In both cases, 1 means not graded and 2 means graded.
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Is this just a practice exam, or does it count for a grade?", true, responseBodyArrayList );
						fChecked = false;
						if ( mode == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Mode", "1", fChecked, "Practice exam", responseBodyArrayList );
						fChecked = false;
						if ( mode == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Mode", "2", fChecked, "This exam counts", responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_STRAND ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Do questions asked in this strand count toward the student's grade?", true, responseBodyArrayList );
						fChecked = false;
						if ( mode == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Mode", "1", fChecked, "It doesn't count", responseBodyArrayList );
						fChecked = false;
						if ( mode == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Mode", "2", fChecked, "This strand counts", responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// Surveys and self-assessments always post mode 1.
						AppendHtmlField ( null, 3, "Mode", "1", 0, 0, false, responseBodyArrayList );
					}
				}

				// Do weights for only the exams and strands.
				if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {

					// Give weight widgets that let the examiner change the section weights.
					if ( x == 0 ) {
						// Exams and strands show a weight field on every entry. Entry 0 asks for
						// the whole module's weight, and sections ask for their weight relative to
						// the other sections.
						instructions = "If this " + whatKindOfModuleAmIEditing + " counts toward the student's grade, specify the relative weight.";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					}
					else {
						instructions = "If you want this section to be weighted differently from the other sections";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "in the " + whatKindOfModuleAmIEditing + ", specify this section's relative weight:";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					}
					// A stored weight of 0 is shown as an empty field rather than as "0".
					int weight = ( int )weightArrayList [ x ];
					response = "" + weight;
					if ( weight == 0 )
						response = "";
					// The weight field is posted as "Weight".
					AppendHtmlField ( "Weight", 1, "Weight", response, 4, 16, true, responseBodyArrayList );
				}
				else
					if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
					// If there's no text area (for surveys), save the column as hidden text, using the current value.
					AppendHtmlField ( null, 3, "Weight", "0", 0, 0, false, responseBodyArrayList );
				}

				// Now do pools, if it's not the first section.
				if ( x > 0 ) {
					// From here on, entries above 0 get pool, generation and other section-only
					// controls; entry 0 never shows a pool.
					instructions = "Use the following menu to select a question pool for this section of the exam:";
					if ( nModuleType == c.MODULE_TYPE_STRAND )
						instructions = "Use the following menu to select an item pool for this section of the strand:";
					else
						if ( nModuleType == c.MODULE_TYPE_SURVEY )
						instructions = "Use the following menu to select an item pool for this section of the survey:";
					else
						if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC )
						instructions = "Use the following menu to select an item pool for this section of the self-assessment:";

					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					// A stored pool of 0 means none is chosen. In that case no "current pool" line
					// is shown and the menu's preselection strings stay empty.
					currentPool = ( int )poolIDArrayList [ x ];
					if ( currentPool != 0 ) {
						// The pool title is stripped of HTML, stripped of script and hex-decoded
						// before it is shown. The label reads, for example, "(The current pool is
						// 7: Title)".
						instructions = GetPoolTitle ( currentPool.ToString (), userHash, responseBodyArrayList );
						instructions = StripHtml ( instructions );
						instructions = RemoveScriptFromString ( instructions );
						instructions = ConvertHtmlHexCodesToChars ( instructions, false );
						instructions = "(The current pool is " + currentPool + ": " + instructions + ")";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					}

					// If the current pool is zero, then build the menu over empty strings.
					poolMenuList = "";          // This will be the menu of formatted titles of the pools.
					poolMenuIndex = "";         // This will be the menu of unformatted indices of the pools.
					// When a pool is set, the menu is given "PoolID" and the pool number as its
					// preselection. The menu built next lists pools whose OwnerID is this user,
					// any TeamTeaching instructor of this course, or the course's instructor.
					if ( currentPool != 0 ) {
						poolMenuIndex = "PoolID";
						poolMenuList = "" + currentPool;
					}

					// Create the dropdown menu of pools.
					AppendHtmlDropdownMenuFedFromTable ( "PoolID", 1, "PoolIndex", "", "", "PoolID",
						"(OwnerID = " + ID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + course + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + course + ")",
						"Pool ", "PoolID", ": ", "Title", "", "", "", "", poolMenuIndex, poolMenuList, 60, userHash, responseBodyArrayList );
					instructions = "";
					// The link to edit this section's own pool appears only when a pool is set. It
					// carries the pool ID, module ID, adjusted syllabus position, event ID and
					// return syllabus ID.
					if ( currentPool != 0 )
						instructions += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem0." + currentPool + "." + sModuleID + "." + syllabusPosition + "." + sEventID + "." + sReturnToSyllabusID + "\">Edit This Section's Pool</a> | ";
					// The edit and create pool links use the same joint position as the top bar.
					instructions += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPool" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Edit a Different Pool</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?CreatePool" + moduleID + "." + joint + "." + sEventID + "." + sReturnToSyllabusID + "\">Create a New Pool</a>";
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
				}

				// Now for exams, it's time for the generation method.
				if ( x > 0 ) {
					// Only exams let the examiner choose sequential (1) or random (2) selection;
					// the other three types post 1.
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						instructions = "Do you want the questions to be selected from the pool in order sequentially,";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "or do you want the questions to appear in random order?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						// A stored generation other than 1 or 2 leaves both radio buttons
						// unchecked.
						int generation = ( int )generationArrayList [ x ];
						fChecked = false;
						if ( generation == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Generation", "1", fChecked, "Sequential", responseBodyArrayList );
						fChecked = false;
						if ( generation == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Generation", "2", fChecked, "Random", responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
						( nModuleType == c.MODULE_TYPE_SURVEY ) ||
						( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "Generation", "1", 0, 0, false, responseBodyArrayList );
					}
				}

				// Competency-based generation.
				if ( x > 0 ) {
					// Only exams choose between fixed length (1) and competency-based (2)
					// sections; the other types post 1.
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						instructions = "Do you want this section to be a fixed length, or would you like to keep asking";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "questions until the student meets the competency criterion for this section of the " + whatKindOfModuleAmIEditing + "?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						int competency = ( int )competencyArrayList [ x ];
						fChecked = false;
						if ( competency == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Competency", "1", fChecked, "Fixed Length", responseBodyArrayList );
						fChecked = false;
						if ( competency == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Competency", "2", fChecked, "Competency-based", responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
						( nModuleType == c.MODULE_TYPE_SURVEY ) ||
						( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "Competency", "1", 0, 0, false, responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the length.
				if ( x > 0 ) {
					// Item pool length
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						// The length menu offers 0 through 500, where 0 means all items. Labels
						// add an "s" only above 1: "Ask all items", "Ask 1 item", "Ask 2 items".
						// The stored length is compared as text, so a length outside 0 to 500
						// matches no option.
						instructions = "How many items do you want asked in this section of the exam?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList );
						// maxC holds the stored section length for this menu.
						maxC = ( int )lengthArrayList [ x ];
						BeginHtmlDropdownMenu ( "Length", 1, responseBodyArrayList );
						for ( int n = 0; n <= 500; n++ ) {
							response = n.ToString ();
							fChecked = false;
							if ( response == ( "" + maxC ) )
								fChecked = true;
							if ( n == 0 )
								instructions = "Ask all items";
							else
								instructions = "Ask " + response + " item";
							if ( n > 1 )
								instructions += "s";
							AppendHtmlDropdownMenu ( response, instructions, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_STRAND ) {
						// Strands, surveys and self-assessments build the same 0 to 500 menu as
						// exams, with "Present" in place of "Ask".
						instructions = "How many items do you want presented in this section of the strand?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList );
						maxC = ( int )lengthArrayList [ x ];
						BeginHtmlDropdownMenu ( "Length", 1, responseBodyArrayList );
						for ( int n = 0; n <= 500; n++ ) {
							response = n.ToString ();
							fChecked = false;
							if ( response == ( "" + maxC ) )
								fChecked = true;
							if ( n == 0 )
								instructions = "Present all items";
							else
								instructions = "Present " + response + " item";
							if ( n > 1 )
								instructions += "s";
							AppendHtmlDropdownMenu ( response, instructions, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_SURVEY ) {
						// This is the survey variant of the same length menu.
						instructions = "How many items do you want presented in this section of the survey?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList );
						maxC = ( int )lengthArrayList [ x ];
						BeginHtmlDropdownMenu ( "Length", 1, responseBodyArrayList );
						for ( int n = 0; n <= 500; n++ ) {
							response = n.ToString ();
							fChecked = false;
							if ( response == ( "" + maxC ) )
								fChecked = true;
							if ( n == 0 )
								instructions = "Present all items";
							else
								instructions = "Present " + response + " item";
							if ( n > 1 )
								instructions += "s";
							AppendHtmlDropdownMenu ( response, instructions, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) {
						// This is the self-assessment variant of the same length menu.
						instructions = "How many items do you want presented in this section of the self-assessment?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Length", false, responseBodyArrayList );
						maxC = ( int )lengthArrayList [ x ];
						BeginHtmlDropdownMenu ( "Length", 1, responseBodyArrayList );
						for ( int n = 0; n <= 500; n++ ) {
							response = n.ToString ();
							fChecked = false;
							if ( response == ( "" + maxC ) )
								fChecked = true;
							if ( n == 0 )
								instructions = "Present all items";
							else
								instructions = "Present " + response + " item";
							if ( n > 1 )
								instructions += "s";
							AppendHtmlDropdownMenu ( response, instructions, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the criterion number.
				if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
					if ( x == 0 ) {
						// The criterion applies to entry 0 and to every section of exams and
						// strands. Other types post a hidden 0.
						instructions = "If the student must achieve a certain score to pass this " + whatKindOfModuleAmIEditing + ", specify the percentage:";
					}
					else {
						instructions = "If the student must achieve a certain score to pass this section, specify the percentage:";
					}
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Criterion Percentage", false, responseBodyArrayList );
					// The menu runs downward from 100 to 0, and 0 is labelled "None". A stored
					// criterion outside that range matches no option.
					int criterion = ( int )criterionArrayList [ x ];
					BeginHtmlDropdownMenu ( "Criterion", 1, responseBodyArrayList );
					for ( int n = 100; n >= 0; n-- ) {
						response = n.ToString ();
						fChecked = false;
						if ( response == ( "" + criterion ) )
							fChecked = true;
						instructions = response;
						if ( n == 0 )
							instructions = "None";
						AppendHtmlDropdownMenu ( response, instructions, fChecked, responseBodyArrayList );
					}
					ConcludeHtmlDropdownMenu ( responseBodyArrayList );
				}
				else
					if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
					// If there are no controls, save the column as hidden text, using the previous value.
					AppendHtmlField ( null, 3, "Criterion", "0", 0, 0, false, responseBodyArrayList );
				}

				// And for exams and strands, it's time for the origin number.
				if ( x > 0 ) {
					// Every module type gets the origin menu. Only the wording differs between
					// exams and the others.
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						instructions = "If the questions are being presented sequentially, which question";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "in the specified item pool should be asked first?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					}
					else {
						instructions = "Which item in the pool should begin this section?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
					}
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Origin", false, responseBodyArrayList );
					// Origins run from 1 to 500, so a stored origin of 0 matches no option,
					// leaving the browser's default choice of the first entry, 1.
					int origin = ( int )originArrayList [ x ];
					BeginHtmlDropdownMenu ( "Origin", 1, responseBodyArrayList );
					for ( int n = 1; n <= 500; n++ ) {
						response = n.ToString ();
						fChecked = false;
						if ( response == ( "" + origin ) )
							fChecked = true;
						AppendHtmlDropdownMenu ( response, response, fChecked, responseBodyArrayList );
					}
					ConcludeHtmlDropdownMenu ( responseBodyArrayList );
				}

				// And for exams and strands, it's time for the scoring method.
				if ( x > 0 ) {
					// Non-exam types post scoring 3 without showing a menu.
					if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
					( nModuleType == c.MODULE_TYPE_SURVEY ) ||
					( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						AppendHtmlField ( null, 3, "Scoring", "3", 0, 0, false, responseBodyArrayList );
					}
					else {
						instructions = "When will students be permitted to see their scores?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						// Stored scoring values 1 to 4 map to the four menu entries; anything else
						// matches none of them.
						int scoring = ( int )scoringArrayList [ x ];
						BeginHtmlDropdownMenu ( "Scoring", 1, responseBodyArrayList );
						fChecked = false;
						if ( scoring == 1 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "1", "After each item", fChecked, responseBodyArrayList );
						fChecked = false;
						if ( scoring == 2 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "2", "At the end of the section", fChecked, responseBodyArrayList );
						fChecked = false;
						if ( scoring == 3 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "3", "At the end of the " + whatKindOfModuleAmIEditing, fChecked, responseBodyArrayList );
						fChecked = false;
						if ( scoring == 4 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "4", "Never show scores or weights", fChecked, responseBodyArrayList );
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the feedback method.
				if ( x > 0 ) {
					// If there are no controls, save the column as hidden text, using the previous value.
					if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
					( nModuleType == c.MODULE_TYPE_SURVEY ) ||
					( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// Non-exam types post feedback mode 1 without showing a menu.
						AppendHtmlField ( null, 3, "FeedbackMode", "1", 0, 0, false, responseBodyArrayList );
					}
					else {
						instructions = "When do you want feedback given in this section of the " + whatKindOfModuleAmIEditing + "?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						// Stored feedback values 1 to 4 map to the four menu entries in order.
						int feedbackMode = ( int )feedbackModeArrayList [ x ];
						BeginHtmlDropdownMenu ( "FeedbackMode", 1, responseBodyArrayList );
						fChecked = false;
						if ( feedbackMode == 1 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "1", "After each item", fChecked, responseBodyArrayList );
						fChecked = false;
						if ( feedbackMode == 2 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "2", "At the end of the section", fChecked, responseBodyArrayList );
						fChecked = false;
						if ( feedbackMode == 3 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "3", "At the end of the " + whatKindOfModuleAmIEditing, fChecked, responseBodyArrayList );
						fChecked = false;
						if ( feedbackMode == 4 )
							fChecked = true;
						AppendHtmlDropdownMenu ( "4", "Never", fChecked, responseBodyArrayList );
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the retries number.
				if ( x == 0 ) {
					// Retries are set only on entry 0 and only for exams and strands, with choices
					// from 0 to 100. Surveys and self-assessments post 0.
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						instructions = "If this " + whatKindOfModuleAmIEditing + " counts for a grade, how many times";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "may the student repeat it to try for a higher score?";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						int retries = ( int )retriesArrayList [ x ];
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Retries", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Retries", 1, responseBodyArrayList );
						for ( int n = 0; n <= 100; n++ ) {
							fChecked = false;
							if ( ( retries == n ) )
								fChecked = true;
							AppendHtmlDropdownMenu ( n.ToString (), n.ToString (), fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "Retries", "0", 0, 0, false, responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the timeout.
				if ( x > 0 ) {
					// The time limit is stored in seconds and is shown as separate hours, minutes
					// and seconds menus for exams and strands. Other types post zeros for all
					// three.
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						instructions = "If you want this section of the " + whatKindOfModuleAmIEditing + " to have a time limit,";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "use the following menus to set the limit:";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						int timeout = ( int )timeoutArrayList [ x ];
						int hours = 0, minutes = 0, seconds = 0;
						int itr = timeout;
						// Whole hours are removed first, then whole minutes, and the remainder is
						// the seconds. For example, 3725 becomes 1 hour, 2 minutes and 5 seconds.
						// A timeout of more than 100 hours matches no option in the hours menu.
						while ( itr >= 3600 ) {
							hours++;
							itr = itr - 3600;
						}

						while ( itr >= 60 ) {
							minutes++;
							itr = itr - 60;
						}
						seconds = itr;

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Hours", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Hours", 1, responseBodyArrayList );
						{
							// The hours menu offers 0 through 100; the minutes and seconds menus
							// below offer 0 through 59.
							for ( int n = 0; n <= 100; n++ ) {
								fChecked = false;
								if ( ( hours == n ) )
									fChecked = true;
								AppendHtmlDropdownMenu ( n.ToString (), n.ToString (), fChecked, responseBodyArrayList );
							}
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Minutes", 1, responseBodyArrayList );
						{
							for ( int n = 0; n <= 59; n++ ) {
								fChecked = false;
								if ( ( minutes == n ) )
									fChecked = true;
								AppendHtmlDropdownMenu ( n.ToString (), n.ToString (), fChecked, responseBodyArrayList );
							}
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "Seconds", 1, responseBodyArrayList );
						{
							for ( int n = 0; n <= 59; n++ ) {
								fChecked = false;
								if ( ( seconds == n ) )
									fChecked = true;
								AppendHtmlDropdownMenu ( n.ToString (), n.ToString (), fChecked, responseBodyArrayList );
							}
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "Hours", "0", 0, 0, false, responseBodyArrayList );
						// All three hidden time-limit fields are 0, which posts a time limit of
						// zero.
						AppendHtmlField ( null, 3, "Minutes", "0", 0, 0, false, responseBodyArrayList );
						AppendHtmlField ( null, 3, "Seconds", "0", 0, 0, false, responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the skipping numbers.
				if ( x > 0 ) {
					// Skipping is offered to every module type. A stored 1 checks "Yes", 0 checks
					// "No", and other values check neither.
					int skipping = ( int )skippingArrayList [ x ];
					if ( nModuleType == c.MODULE_TYPE_EXAM ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip questions in this section of the exam?", true, responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_STRAND ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the strand?", true, responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_SURVEY ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the survey?", true, responseBodyArrayList );
					}
					else
						if ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Are students allowed to skip items in this section of the self-assessment?", true, responseBodyArrayList );
					}
					fChecked = false;
					if ( skipping == 1 )
						fChecked = true;
					AppendHtmlRadioButton ( "Skipping", "1", fChecked, "Yes", responseBodyArrayList );
					fChecked = false;
					if ( skipping == 0 )
						fChecked = true;
					AppendHtmlRadioButton ( "Skipping", "0", fChecked, "No", responseBodyArrayList );
				}

				// And for exams and strands, it's time for the changing numbers.
				if ( x > 0 ) {
					// Only exams ask whether answers may be changed; other types post 0.
					if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
					( nModuleType == c.MODULE_TYPE_SURVEY ) ||
					( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						AppendHtmlField ( null, 3, "Changing", "0", 0, 0, false, responseBodyArrayList );
					}
					else {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If students are not being told their scores until the end of the section or " + whatKindOfModuleAmIEditing + ",", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "may students change their answers to the test questions prior to being graded?", true, responseBodyArrayList );
						// A stored changing value of 1 checks "Yes", 0 checks "No".
						int changing = ( int )changingArrayList [ x ];
						fChecked = false;
						if ( changing == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Changing", "1", fChecked, "Yes", responseBodyArrayList );
						fChecked = false;
						if ( changing == 0 )
							fChecked = true;
						AppendHtmlRadioButton ( "Changing", "0", fChecked, "No", responseBodyArrayList );
					}
				}

				// Give widgets that let the examiner modify the foreword text for each exam section.
				if ( x > 0 ) {
					// Sections of every type get foreword and afterword text areas, posted as
					// "Foreward" and "Afterward".
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text that will appear at the <b>beginning</b>", true, responseBodyArrayList );
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "of this section of the " + whatKindOfModuleAmIEditing + ".  The text may contain HTML codes.", true, responseBodyArrayList );
					// A null foreword becomes empty text. A foreword carrying the "~~file~~"
					// marker is replaced by the text fetched for the remainder after the marker.
					String foreword = ( String )foreword2ArrayList [ x ];
					if ( foreword == null )
						foreword = "";
					if ( foreword.StartsWith ( "~~file~~" ) ) {
						foreword = GetSegmentsFromLongStringIntoString ( foreword.Substring ( 8 ), false, userHash, responseBodyArrayList );
					}
					response = ConvertHtmlHexCodesToChars ( foreword, false );
					AppendHtmlTextArea ( "Foreward", 4, 70, response, true, false, userHash, responseBodyArrayList );
				}

				// Give widgets that let the examiner modify the afterword text for each exam section.
				if ( x > 0 ) {
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "You may supply an optional block of text that will appear at the <b>end</b>", true, responseBodyArrayList );
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "of this section of the " + whatKindOfModuleAmIEditing + ".  The text may contain HTML codes.", true, responseBodyArrayList );
					// The afterword is handled the same way as the foreword above.
					String afterword = ( String )afterword2ArrayList [ x ];
					if ( afterword == null )
						afterword = "";
					if ( afterword.StartsWith ( "~~file~~" ) ) {
						afterword = GetSegmentsFromLongStringIntoString ( afterword.Substring ( 8 ), false, userHash, responseBodyArrayList );
					}
					response = ConvertHtmlHexCodesToChars ( afterword, false );
					AppendHtmlTextArea ( "Afterward", 4, 70, response, true, false, userHash, responseBodyArrayList );
				}

				// And for exams and strands, it's time for the link shown when the section is failed.
				if ( x > 0 ) {
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the student <b>fails</b> this section of the " + whatKindOfModuleAmIEditing + ", you may", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "supply a link to a Web resource that will appear at the end of the section:", true, responseBodyArrayList );
						// The stored link goes through the same null and "~~file~~" handling as
						// the foreword.
						String failedLink = ( String )failedLinkArrayList [ x ];
						if ( failedLink == null )
							failedLink = "";
						if ( failedLink.StartsWith ( "~~file~~" ) ) {
							failedLink = GetSegmentsFromLongStringIntoString ( failedLink.Substring ( 8 ), false, userHash, responseBodyArrayList );
						}
						response = ConvertHtmlHexCodesToChars ( failedLink, false );
						AppendHtmlTextArea ( "FailedLink", 2, 70, response, true, false, userHash, responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "FailedLink", "http://", 0, 0, false, responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the link shown when the section is passed.
				if ( x > 0 ) {
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "If the student <b>passes</b> this section of the " + whatKindOfModuleAmIEditing + ", you may", true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "supply a link to a Web resource that will appear at the end of the section:", true, responseBodyArrayList );
						String passedLink = ( String )passedLinkArrayList [ x ];
						if ( passedLink == null )
							passedLink = "";
						if ( passedLink.StartsWith ( "~~file~~" ) ) {
							passedLink = GetSegmentsFromLongStringIntoString ( passedLink.Substring ( 8 ), false, userHash, responseBodyArrayList );
						}
						response = ConvertHtmlHexCodesToChars ( passedLink, false );
						AppendHtmlTextArea ( "PassedLink", 2, 70, response, true, false, userHash, responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "PassedLink", "http://", 0, 0, false, responseBodyArrayList );
					}
				}

				// And for exams and strands, it's time for the reviewing flag.
				if ( x == 0 ) {
					// The review question is shown only on entry 0 and only for exams. Its posted
					// values are the strings "Yes" and "No", while the stored values are 1 for Yes
					// and 2 for No. Other types post "Yes" in a hidden field.
					if ( ( nModuleType == c.MODULE_TYPE_STRAND ) ||
					( nModuleType == c.MODULE_TYPE_SURVEY ) ||
					( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						AppendHtmlField ( null, 3, "Reviewing", "Yes", 0, 0, false, responseBodyArrayList );
					}
					else {
						int reviewing = ( int )reviewingArrayList [ x ];
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Are students permitted to review the answers they give to the questions in this " + whatKindOfModuleAmIEditing + "?", true, responseBodyArrayList );
						fChecked = false;
						if ( reviewing == 1 )
							fChecked = true;
						AppendHtmlRadioButton ( "Reviewing", "Yes", fChecked, "Yes", responseBodyArrayList );
						fChecked = false;
						if ( reviewing == 2 )
							fChecked = true;
						AppendHtmlRadioButton ( "Reviewing", "No", fChecked, "No", responseBodyArrayList );
					}
				}

				if ( x == 0 ) {
					// Entry 0 always posts Format and Triggering as 0 in hidden fields.
					AppendHtmlField ( null, 3, "Format", "0", 0, 0, true, responseBodyArrayList );
					AppendHtmlField ( null, 3, "Triggering", "0", 0, 0, true, responseBodyArrayList );
				}

				if ( x == 0 ) {
					// Deadline and days-ahead menus appear only on entry 0 and only for exams and
					// strands. Other types post 0 for both.
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						instructions = "If this " + whatKindOfModuleAmIEditing + " must be started within a certain number of days, use the Deadline menu";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "to set the number of days within which the student must begin the " + whatKindOfModuleAmIEditing + ".";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Deadline in Days", false, responseBodyArrayList );
						int delayDays = ( int )delayDaysArrayList [ x ];
						BeginHtmlDropdownMenu ( "DelayDays", 1, responseBodyArrayList );
						// The menu value and its label differ at the low end. The first option,
						// labelled "No Deadline", posts 0; "Same day" posts -1; every later n
						// posts n. So a stored 0 selects "No Deadline" and a stored -1 selects
						// "Same day".
						for ( int n = -1; n <= 100; n++ ) {
							fChecked = false;
							String value = n.ToString ();
							response = n.ToString ();
							if ( n == -1 ) {
								response = "No Deadline";
								value = "0";
							}
							else
								if ( n == 0 ) {
								response = "Same day";
								value = "-1";
							}
							// Matching is done against the posted value, not the label, so the
							// stored number is compared with the remapped value.
							if ( ( value.CompareTo ( "" + delayDays ) == 0 ) )
								fChecked = true;
							AppendHtmlDropdownMenu ( value, response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "DelayDays", "0", 0, 0, false, responseBodyArrayList );
					}

					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						instructions = "If you want to set a limit on how far ahead of schedule the student can begin the " + whatKindOfModuleAmIEditing + ",";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "set the number of days ahead of schedule that the student can begin the " + whatKindOfModuleAmIEditing + ".";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						int aheadDays = ( int )aheadDaysArrayList [ x ];
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Days Ahead of Schedule", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "AheadDays", 1, responseBodyArrayList );
						// The days-ahead menu uses the same remapping: "No Limit" posts 0, "Same
						// day" posts -1, and n posts n.
						for ( int n = -1; n <= 100; n++ ) {
							fChecked = false;
							String value = n.ToString ();
							response = n.ToString ();
							if ( n == -1 ) {
								response = "No Limit";
								value = "0";
							}
							else
								if ( n == 0 ) {
								response = "Same day";
								value = "-1";
							}
							if ( ( value.CompareTo ( "" + aheadDays ) == 0 ) )
								fChecked = true;
							AppendHtmlDropdownMenu ( value, response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "AheadDays", "0", 0, 0, false, responseBodyArrayList );
					}
				}

				// Add in a block of widgets that allow the examiner to set the start and stop time of the exam.
				if ( x == 0 ) {
					if ( ( nModuleType == c.MODULE_TYPE_EXAM ) || ( nModuleType == c.MODULE_TYPE_STRAND ) ) {
						// For entry 0 of exams and strands, the foreword and afterword lists hold
						// the daily start and stop times as seconds-of-day strings.
						String startTimeSeconds = ( String )foreword2ArrayList [ x ];
						String stopTimeSeconds = ( String )afterword2ArrayList [ x ];
						// -1 means no time is set. It stays -1 when the stored string is null,
						// blank or "-1".
						int startHour = -1, startMinute = -1;
						int stopHour = -1, stopMinute = -1;

						// Separate out the hours from the minutes and seconds.
						if ( ( startTimeSeconds != null ) &&
							( startTimeSeconds.Trim ().CompareTo ( "" ) != 0 ) &&
							( startTimeSeconds.CompareTo ( "-1" ) != 0 ) ) {
							startHour = 0;
							startMinute = 0;
							// The seconds are split into hours and minutes, and leftover seconds
							// are dropped. For example, 30600 gives hour 8 and minute 30. A
							// non-numeric string throws FormatException here.
							int workingMinutes = Convert.ToInt32 ( startTimeSeconds );
							while ( workingMinutes >= 3600 ) {
								startHour++;
								workingMinutes -= 3600;
							}
							while ( workingMinutes >= 60 ) {
								startMinute++;
								workingMinutes -= 60;
							}
						}

						// Separate out the hours from the minutes and seconds.
						if ( ( stopTimeSeconds != null ) &&
							( stopTimeSeconds.Trim ().CompareTo ( "" ) != 0 ) &&
							( stopTimeSeconds.CompareTo ( "-1" ) != 0 ) ) {
							stopHour = 0;
							stopMinute = 0;
							int workingMinutes = Convert.ToInt32 ( stopTimeSeconds );
							while ( workingMinutes >= 3600 ) {
								stopHour++;
								workingMinutes -= 3600;
							}
							while ( workingMinutes >= 60 ) {
								stopMinute++;
								workingMinutes -= 60;
							}
						}

						// Create the widgets.
						instructions = "If you want this " + whatKindOfModuleAmIEditing + " to be available only during a certain time";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
						instructions = "each day, set the begin and end times when the " + whatKindOfModuleAmIEditing + " will be available.";
						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );

						// Estimate the start and stop time offset, if any.
						int hourOffset = 0;
						int minuteOffset = 0;
						// This is the same TimeZone entry read at the start into timeZone.
						int timeZoneBeingUsed = ( int )userHash [ "TimeZone" ];
						TimeZone tzObject = new TimeZone ( timeZoneBeingUsed );
						if ( timeZoneBeingUsed != 0 ) {
							instructions = "These times are displayed in " + tzObject.getBriefDisplayName () + ".";
							AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, instructions, true, responseBodyArrayList );
							hourOffset = tzObject.getHourValueShifter ();
							minuteOffset = tzObject.getMinuteValueShifter ();
						}

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Start Time: Hour", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "StartHour", 1, responseBodyArrayList );
						// The first option, labelled "None", posts -1. For the other options the
						// label is the displayed hour n, while the posted value is n minus
						// hourOffset, wrapped into 0 to 23. The checked option is the one whose
						// posted value equals the stored hour. For example, with an hourOffset of
						// -5, the option labelled 3 posts 8 and is checked when the stored start
						// hour is 8.
						for ( int n = -1; n <= 23; n++ ) {
							fChecked = false;
							response = "None";
							int adjustedHour = n;
							if ( n != -1 ) {
								response = n.ToString ();
								adjustedHour = n - hourOffset;
								// Only one wrap is applied, so the result stays within 0 to 23
								// only while the offset lies between -24 and 24.
								if ( adjustedHour > 23 ) adjustedHour -= 24;
								if ( adjustedHour < 0 ) adjustedHour += 24;
								if ( adjustedHour == startHour )
									fChecked = true;
							}
							AppendHtmlDropdownMenu ( adjustedHour.ToString (), response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "StartMinute", 1, responseBodyArrayList );
						// Minutes are shifted by minuteOffset and wrapped within 0 to 59 on their
						// own, independently of the hour menu. "None" posts -1.
						for ( int n = -1; n <= 59; n++ ) {
							fChecked = false;
							response = "None";
							int adjustedMinute = n;
							if ( n != -1 ) {
								response = n.ToString ();
								// For example, with a minuteOffset of 30, the option labelled 10
								// posts 40.
								adjustedMinute = n - minuteOffset;
								if ( adjustedMinute > 59 ) adjustedMinute -= 60;
								if ( adjustedMinute < 0 ) adjustedMinute += 60;
								if ( adjustedMinute == startMinute )
									fChecked = true;
							}
							AppendHtmlDropdownMenu ( adjustedMinute.ToString (), response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Stop time: Hour", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "StopHour", 1, responseBodyArrayList );
						// The stop hour menu uses the same offset and wrap as the start hour menu
						// and is matched against stopHour.
						for ( int n = -1; n <= 23; n++ ) {
							fChecked = false;
							response = "None";
							int adjustedHour = n;
							if ( n != -1 ) {
								response = n.ToString ();
								adjustedHour = n - hourOffset;
								if ( adjustedHour > 23 ) adjustedHour -= 24;
								if ( adjustedHour < 0 ) adjustedHour += 24;
								if ( adjustedHour == stopHour )
									fChecked = true;
							}
							AppendHtmlDropdownMenu ( adjustedHour.ToString (), response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );

						AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "Minute", false, responseBodyArrayList );
						BeginHtmlDropdownMenu ( "StopMinute", 1, responseBodyArrayList );
						// The stop minute menu mirrors the start minute menu and is matched
						// against stopMinute.
						for ( int n = -1; n <= 59; n++ ) {
							fChecked = false;
							response = "None";
							int adjustedMinute = n;
							if ( n != -1 ) {
								response = n.ToString ();
								adjustedMinute = n - minuteOffset;
								if ( adjustedMinute > 59 ) adjustedMinute -= 60;
								if ( adjustedMinute < 0 ) adjustedMinute += 60;
								if ( adjustedMinute == stopMinute )
									fChecked = true;
							}
							AppendHtmlDropdownMenu ( adjustedMinute.ToString (), response, fChecked, responseBodyArrayList );
						}
						ConcludeHtmlDropdownMenu ( responseBodyArrayList );
					}
					else
						if ( ( nModuleType == c.MODULE_TYPE_SURVEY ) || ( nModuleType == c.MODULE_TYPE_DIAGNOSTIC ) ) {
						// If there are no controls, save the column as hidden text, using the previous value.
						AppendHtmlField ( null, 3, "StartHour", "-1", 0, 0, false, responseBodyArrayList );
						// Surveys and self-assessments post -1 for all four time fields, meaning
						// no start or stop time.
						AppendHtmlField ( null, 3, "StartMinute", "-1", 0, 0, false, responseBodyArrayList );
						AppendHtmlField ( null, 3, "StopHour", "-1", 0, 0, false, responseBodyArrayList );
						AppendHtmlField ( null, 3, "StopMinute", "-1", 0, 0, false, responseBodyArrayList );
					}

				}

				// If it's the first entry, pass forward the indexing setting of the event.
				if ( x == 0 ) {
					// A new module with no event posts indexing 0. Otherwise the event's current
					// indexing setting is looked up and posted back unchanged, since there is no
					// visible control for it.
					if ( sEventID.Equals ( "-1" ) ) {
						AppendHtmlField ( null, 3, "Indexing", "0", 0, 0, false, responseBodyArrayList );
					}
					else {
						// Lookup the setting.
						int iSetting = getIndexingControlSettingOfEvent ( sEventID, userHash, responseBodyArrayList );

						// Pass it forward in a hidden field.
						AppendHtmlField ( null, 3, "Indexing", "" + iSetting, 0, 0, false, responseBodyArrayList );
					}
				}

				// Print a Submit button at the bottom of the table.
				AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, "To register changes made in this section, click the Change button.", true, responseBodyArrayList );

				// Make a Submit button that will write the database back to the disk.
                                AppendHtmlSubmitButton ( "Change", false, responseBodyArrayList );

				// Give enough information to correctly interpret the results of the form.
				AppendHtmlField ( null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList );
				// Module, event and return syllabus IDs go with every form so that the handler can
				// tell which module and syllabus the posted entry belongs to. The syllabus ID is
				// empty when none was given.
				AppendHtmlField ( null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList );
                                AppendHtmlField ( null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList );

                                // The form is closed before the section jump links and the
                                // table-closing calls, so the jump links sit outside the form.
                                ConcludeHtmlForm ( true, responseBodyArrayList );

				// Conclude the table.
				if ( jumpLinks.Length > 0 )
					AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, jumpLinks, true, responseBodyArrayList );
				// These calls close the entry table and the cell and row opened at the start of
				// this loop pass.
				ConcludeHtmlTable ( responseBodyArrayList, true );
				ConcludeHtmlTableCell ( responseBodyArrayList );
				ConcludeHtmlTableRow ( responseBodyArrayList );
				ConcludeHtmlTable ( responseBodyArrayList, true );

				// Give space after the entry.
				AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );

			}

			// If we received no sections, we have a problem.
			if ( x == 0 ) {
				// x equals the entry count here, so a module with no entries ends with an error
				// message and returns. It skips the bottom link bar and the options, although the
				// heading and top bar have already been written.
				AppendHtmlTotalFeedbackMessage (
					moduleTypeHeading + " Entry Missing",
					"The " + whatKindOfModuleAmIEditing + " cannot be edited because it has no entries in the modules table.",
					"Please report this problem to your Serf administrator.",
					"",
					"",
					userHash,
					responseBodyArrayList );
				return;
			}

			// Give space after the point here where this user would being looking at the syllabus to do
			// exams.
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );

			// Create a table that goes across the bottom of the page.
                        BeginHtmlSizedTable ( true, 1, 0, 7, 0, "", "", "", responseBodyArrayList );
                        // The bottom bar repeats the same action links as the top bar.
                        BeginHtmlTableRow ( responseBodyArrayList );
                        BeginHtmlTableCell ( responseBodyArrayList, 2, 2, "", FillColor2 );
                        // The bar uses FillColor2, the same background as the top bar.
                        AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, extendedJumpLinks, true, responseBodyArrayList );
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			ConcludeHtmlTable ( responseBodyArrayList, true );

			// Give space after the bottom table.
			AppendHtmlTransparentSpacer ( 7, userHash, responseBodyArrayList );

			// Let the user select between various options.
			AppendHtmlOptionsForUserTypeAndLevel ( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
		}
	}
}
