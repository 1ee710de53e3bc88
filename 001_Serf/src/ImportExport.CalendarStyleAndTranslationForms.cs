/*
 * Builds the HTML pages for exporting, importing and archiving calendars, styles, translations and
 * course objects, and routes the posted choices to the routines that do the work. Each display
 * method appends markup pieces to responseBodyArrayList in page order, reading per-user settings
 * such as ColCellPadding, FillColor1 and Course from userHash. Every display method ends by
 * appending the user's options menu after the form is closed. The forms post back to Default.aspx
 * with a query word naming the next step. exportObject, archiveObject and importObject then read
 * the posted radio value from the HttpRequest stored in userHash and hand it to the matching
 * export, archive or form routine. Every Begin call is paired with a Conclude call in reverse
 * order so that the emitted tags nest correctly.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;


namespace Serf {
	public partial class ImportExport : Utility {
	
		//  ---------------------------------------------------------------------------

		public void displayExportCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// The padding setting is stored as text. A null or empty value leaves cellPadding at
			// 0; anything else goes through Convert.ToInt32, so "4" gives 4, while non-numeric
			// text such as "4px" throws FormatException before any markup is appended.
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			String temp = "";
			
			// The query word after Default.aspx? names the step that handles the post, here
			// exportCalendar. The form and the field frame opened here are concluded in reverse
			// order below, so the emitted tags nest.
			BeginHtmlForm("post",true,c.sMyIPAddress+"/Default.aspx?exportCalendar", responseBodyArrayList);
				AppendHtmlHeading("Export a Calendar",true,false,2, userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				temp = "Pull down the menu to select the Calendar you want to export.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
				// The chosen calendar is posted under the name CalendarID. The arguments name the
				// CalendarIndex table and its CalendarID and Title columns.
				AppendHtmlDropdownMenuFedFromTable("CalendarID", 1, "CalendarIndex", "", "", "CalendarID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When you click the Export button, Serf will send the calendar", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to you in a Serf Calendar Format (SCF) file.  Your browser will", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "give you options for saving this file, which is downloaded as plain text.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you modify the file, make sure you follow the Serf Calendar", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Format (SCF) standard, which is described in the Serf manual.", true, responseBodyArrayList);
				// The submit button sits inside both the frame and the form, so the CalendarID
				// choice is posted with it.
				AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			// This is appended after ConcludeHtmlForm, so the options menu is emitted outside the
			// form; c.bCenteringDueToSidebar passes the current layout setting through.
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


					
		// ---------------------------------------------------------------------------

		public void displayImportCalendarForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// FillColor1 is read once and reused for both coloured frames below. If the key is
			// missing, the cast yields null and that null is passed on as the colour.
			String fillColor = (String)userHash["FillColor1"];
			
			String temp = "";
			
			// A multipart form is used because the page carries a file input, and browsers send
			// the contents of a type=file field only with multipart/form-data encoding. Unlike the
			// plain BeginHtmlForm calls, this helper also takes userHash.
			BeginHtmlMultipartForm("post",true,c.sMyIPAddress+"/Default.aspx?importCalendar", userHash, responseBodyArrayList);
			AppendHtmlHeading("Import a Calendar",true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the user name that will own", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the calendar you are about to import.", true, responseBodyArrayList);
			// The owner choice is posted as OwnerID. The arguments name the Users table, its
			// UserID column, the condition UserType < 4, and the LastName, FirstName and SerfName
			// columns with the ", " and "--" separators; " " and "0" are passed through as they
			// stand.
			AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the title that you want the newly imported",true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "calendar to have after you import it", true, responseBodyArrayList);
			// indented input box for the new calendar title
			BeginHtmlColoredFieldFrame(true, "", 7, fillColor, userHash, responseBodyArrayList);
				// The title text is posted under the name Title, in the same form post as OwnerID
				// and the uploaded file.
				AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will import the calendar from a file residing on your computer.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the box below,", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or click the Browse button to get your computer to help you find the file.", true, responseBodyArrayList);
			
			// indented file upload input window
			BeginHtmlColoredFieldFrame(true, "", 7, fillColor, userHash, responseBodyArrayList);
				// The file input is written as raw HTML through AppendHtmlText under the name
				// ImportFrom. Its empty value attribute has no effect, since browsers do not let a
				// page preset the file chosen in a type=file input.
				temp = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
			ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please understand that importing a calendar creates", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a new calendar; it does not replace any existing calendar.", true, responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to import the new calendar.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			// The reminder comes after the Import button but still inside the field frame, so it
			// is appended before the frame and the form are concluded.
			displayAsciiFtpReminder(userHash, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);

			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
					
		
		// ---------------------------------------------------------------------------
		// import/export a style
		//
		
		public void displayExportStyleForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// This uses the same parse as the calendar export: null or "" gives 0, "2" gives 2,
			// and non-numeric text throws FormatException.
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			String temp = "";
			
			// The form posts to exportStyle, with the selected style carried under the name
			// StyleID.
			BeginHtmlForm("post",true,c.sMyIPAddress+"/Default.aspx?exportStyle", responseBodyArrayList);
				AppendHtmlHeading("Export a Style",true,false,2, userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				temp = "Pull down the menu to select the Style you want to export.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
				// The menu follows the same pattern as the calendar export menu, naming the
				// StyleIndex table and its StyleID and Title columns.
				AppendHtmlDropdownMenuFedFromTable("StyleID", 1, "StyleIndex", "", "", "StyleID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When you click the Export button, Serf will send the style", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to you in a Serf Style Format (STF) file.  Your browser will", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "give you options for saving this file, which is downloaded as plain text.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you modify the file, make sure you follow the Serf Style", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Format (STF) standard, which is described in the Serf manual.", true, responseBodyArrayList);
				AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
		
					
		
		// the Import a Style and Import a Translation forms (sObject "Style" or "Translation"): the owner,
		// the title and the file, posted to importStyle or importTranslation
		public void displayImportStyleOrTranslationForm(String sObject, Hashtable userHash, ArrayList responseBodyArrayList) {
			// Multipart encoding is required because the form carries a file input. sObject is
			// concatenated as given, so "Style" produces the heading "Import a Style".
			BeginHtmlMultipartForm("post",true,c.sMyIPAddress+"/Default.aspx?import"+sObject, userHash, responseBodyArrayList);
			AppendHtmlHeading("Import a "+sObject,true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Owner", true, responseBodyArrayList);
			// This is the same owner menu as on the calendar import page, posting OwnerID with the
			// same table, condition and columns.
			AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
			AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
			// The file input is emitted as raw HTML under the name ImportFrom, the same field name
			// the calendar import page uses.
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<input name=\"ImportFrom\" type=\"file\" value=\"\">", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		// ---------------------------------------------------------------------------
		// import/export a translation
		//
		
		public void displayExportTranslationForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// A null or empty padding value gives 0; otherwise Convert.ToInt32 must succeed, or
			// the method throws before any markup is written.
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			String temp = "";
			
			// The form posts to exportTranslation, with the selected translation carried under the
			// name TransID.
			BeginHtmlForm("post",true,c.sMyIPAddress+"/Default.aspx?exportTranslation", responseBodyArrayList);
				AppendHtmlHeading("Export a Translation",true,false,2, userHash,responseBodyArrayList);
				BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				temp = "Pull down the menu to select the translation you want to export.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
				// The menu names the TransIndex table and its TransID and Title columns, following
				// the pattern of the calendar and style export menus.
				AppendHtmlDropdownMenuFedFromTable("TransID", 1, "TransIndex", "", "", "TransID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When you click the Export button, Serf will send the translation", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to you in a Serf Translation Format (STF) file.  Your browser will", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "give you options for saving this file, which is downloaded as plain text.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you modify the file, make sure you follow the Serf Translation", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Format (STF) standard, which is described in the Serf manual.", true, responseBodyArrayList);
				AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true,responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}

		// ---------------------------------------------------------------------------
		
		public void displayInstructorExportForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			String temp = "";
			// Course is unboxed directly. A missing key throws NullReferenceException, and a value
			// that is not a boxed int throws InvalidCastException; the other methods here that
			// read Course behave the same way.
			int course = (int)userHash["Course"];

			String fillColor = (String)userHash["FillColor1"];
			// The padding text is parsed with the same rule as elsewhere, and the result is used
			// below as the padding of the radio-button table.
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			// The form posts to exportObject, which reads the radio group named ExportObject
			// defined below.
			BeginHtmlForm("post",true, c.sMyIPAddress+"/Default.aspx?exportObject", responseBodyArrayList);
			AppendHtmlHeading("Instructor Export Options",true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the button alongside the object you would",true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "like to export from the current course, which is",true, responseBodyArrayList);
				// GetFullNameOfCourse receives responseBodyArrayList as well as the course number.
				// A period is appended to finish the sentence begun on the two lines above.
				temp = GetFullNameOfCourse(course, userHash, responseBodyArrayList)+".";										
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
				// The link targets Default.aspx?InstructorArchive with the same c.sMyIPAddress
				// prefix as the form action. It is appended as text inside the frame, not as a
				// form field.
				temp = "You may also <a href=\""+c.sMyIPAddress+"/Default.aspx?InstructorArchive\">archive the course gradebook</a> at the end of the term.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	            // set up a nested table to get the cell padding right
				// create a sub-grouped frame for the radio buttons
				BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", fillColor, "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// Each radio value must match a string tested in exportObject:
							// Calendar, Grades, Style and Syllabus here, plus Examination,
							// ItemPool and TestItem below. None is pre-checked, so submitting
							// without a choice posts no ExportObject value and exportObject
							// returns false.
							AppendHtmlRadioButton("ExportObject", "Calendar", false, "Course Calendar", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// exportObject does not send a file for Grades. It answers by
							// appending a further grades form for the current course.
							AppendHtmlRadioButton("ExportObject", "Grades", false, "Final Grades", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "Style", false, "Course Style", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// Syllabus, like Calendar and Style, is exported at once by
							// exportObject, using the id held in userHash with no further form.
							AppendHtmlRadioButton("ExportObject", "Syllabus", false, "Course Syllabus", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "Examination", false, "Examination", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "ItemPool", false, "Item Pool", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "TestItem", false, "Test Item", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will return the exported object in a file, which your", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Web browser will prompt you to save on your hard drive.", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Export button to commence exporting.", true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				// The Export button submits the whole form, including whichever ExportObject radio
				// button is checked.
				AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To export an object from a different course,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				ConcludeHtmlForm(true,responseBodyArrayList);
		
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


			
		// ---------------------------------------------------------------------------
		// produces the prompts and options for an instructor gradebook archive
		//  
		
		public void displayInstructorArchiveForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			String temp = "";
			// Course is unboxed as in the export form, so a missing entry throws before any markup
			// is appended.
			int course = (int)userHash["Course"];
			String fillColor = (String)userHash["FillColor1"];
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			// The form posts to archiveObject, which passes the checked Object value on to
			// sendArchiveForCourse.
			BeginHtmlForm("post",true, c.sMyIPAddress+"/Default.aspx?archiveObject", responseBodyArrayList);
			AppendHtmlHeading("Gradebook Archive Options",true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				temp = "An archive is a data file containing records you want to retain";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp ,true, responseBodyArrayList);
				temp = "on your local computer so you can continue inspecting student";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				temp = "grades and assignments years after a course ends.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp, true, responseBodyArrayList);
				AppendHtmlBreak(responseBodyArrayList);

				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the button alongside the kind of data you would",true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "like to archive from the current course, which is",true, responseBodyArrayList);
				// The full course name is fetched the same way as on the export page, ending with
				// a period.
				temp = GetFullNameOfCourse(course, userHash, responseBodyArrayList)+".";										
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, temp,true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
	            // set up a nested table to get the cell padding right
				// create a sub-grouped frame for the radio buttons
				BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", fillColor, "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// GradesOnly is the only button checked in advance, so a normal submit
							// from this page always carries an Object value. The values
							// GradesOnly, VerboseGrades and TabDelimited reach
							// sendArchiveForCourse unchanged as its archive type.
							AppendHtmlRadioButton("Object", "GradesOnly", true, "Grades only", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("Object", "VerboseGrades", false, "Grades with assignment questions and answers", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("Object", "TabDelimited", false, "Tab-delimited plain-text data file", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Archive button to commence archiving.", true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				// The Archive button submits the Object choice together with the rest of the form.
				AppendHtmlSubmitButton("Archive",false,responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To archive records from a different course,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "scroll down and choose the option to switch courses.", true, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				ConcludeHtmlForm(true,responseBodyArrayList);
		
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}


		/// <summary>
		/// Offers module-level object types for export and posts the choice to exportObject under
		/// the same ExportObject name the instructor form uses. Calendar, Grades, Style and
		/// Syllabus are not offered here.
		/// </summary>
		public void displayExportModuleMenuForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// Course is unboxed here, so a missing Course entry throws NullReferenceException
			// before any markup is appended.
			int course = (int)userHash["Course"];
			String fillColor = (String)userHash["FillColor1"];
			// The padding parse gives 0 for null or "" and, for example, 3 for "3", which is then
			// handed to the radio-button table.
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			BeginHtmlForm("post",true, c.sMyIPAddress+"/Default.aspx?exportObject", responseBodyArrayList);
			AppendHtmlHeading("Module Export Options",true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the kind of item you want to export.",true, responseBodyArrayList);
	            // set up a nested table to get the cell padding right
				// create a sub-grouped frame for the radio buttons
				BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", fillColor, "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// Examination, Strand, Survey, Diagnostic, ItemPool and TestItem each
							// lead exportObject to append a further form rather than start a
							// download. None is pre-checked, so an empty submit makes exportObject
							// return false.
							AppendHtmlRadioButton("ExportObject", "Examination", false, "Examination", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "Strand", false, "Strand", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "Survey", false, "Survey", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "Diagnostic", false, "Diagnostic", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "ItemPool", false, "Item Pool", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ExportObject", "TestItem", false, "Test Item", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Export button to continue, or scroll down for other options.", true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				// The Export button submits the chosen ExportObject value to exportObject.
				AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				ConcludeHtmlForm(true,responseBodyArrayList);
		
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}





		// ---------------------------------------------------------------------------
		// produces the prompts and options for a Module import
		//  
		
		public void displayImportModuleMenuForm(Hashtable userHash, ArrayList responseBodyArrayList) {

			// Course is unboxed here with the same throwing behaviour as the other menus.
			int course = (int)userHash["Course"];
			String fillColor = (String)userHash["FillColor1"];
			String fieldContents = (String)userHash["ColCellPadding"];
			int cellPadding = 0;
			if(fieldContents != null && !fieldContents.Equals("")) {
				cellPadding = System.Convert.ToInt32(fieldContents);
			}

			// A plain form is enough here because this page has no file input. It posts only the
			// chosen type to importObject.
			BeginHtmlForm("post",true, c.sMyIPAddress+"/Default.aspx?importObject", responseBodyArrayList);
			AppendHtmlHeading("Module Import Options",true,false,2, userHash,responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash,responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the kind of item you want to import.",true, responseBodyArrayList);
	            // set up a nested table to get the cell padding right
				// create a sub-grouped frame for the radio buttons
				BeginHtmlSizedTable(true, 1, 0, cellPadding, 0, "", fillColor, "", responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							// The radio values must match the strings importObject compares. None
							// is pre-checked, so submitting without a choice makes importObject
							// return without appending anything.
							AppendHtmlRadioButton("ImportObject", "Examination", false, "Examination", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ImportObject", "Strand", false, "Strand", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ImportObject", "Survey", false, "Survey", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ImportObject", "Diagnostic", false, "Diagnostic", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ImportObject", "ItemPool", false, "Item Pool", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
					BeginHtmlTableRow(responseBodyArrayList);
						BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
							AppendHtmlRadioButton("ImportObject", "TestItem", false, "Test Item", responseBodyArrayList);
						ConcludeHtmlTableCell(responseBodyArrayList);
					ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Import button to continue, or scroll down for other options.", true, responseBodyArrayList);
	            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
				// The Import button submits the ImportObject choice to importObject.
				AppendHtmlSubmitButton("Import",false,responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
				ConcludeHtmlForm(true,responseBodyArrayList);
		
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}



		// ---------------------------------------------------------------------------
		// sets up the export var (type) and calls the class, 
		// each of which send a file directly for downloading
		//  
		
		public bool exportObject(Hashtable userHash, ArrayList responseBodyArrayList) {

			// The current HttpRequest is kept in userHash under the key HttpRequest. Its indexer
			// searches the query string, form fields, cookies and server variables, so the posted
			// ExportObject radio value is found.
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			String exportObject = (String)request["ExportObject"];
			// When no radio button was checked, nothing is appended and false is returned.
			if(exportObject == null) {
				return false;
			}

			// The Syllabus, Calendar and Style branches turn the current id held in userHash into
			// a string (for example Syllabus 12 becomes "12") and return true. Every other branch
			// returns false.
			if(exportObject.CompareTo("Syllabus")==0) {
				// The unbox throws if userHash has no Syllabus entry, so the current syllabus must
				// be set before this export is chosen.
				int syllabus = (int)userHash["Syllabus"];
				String sSyllabus = ""+syllabus;
				exportSpecificSyllabus(sSyllabus, userHash, responseBodyArrayList);
				// true is returned only from this branch and the Calendar and Style branches,
				// where the export routine itself produces the download.
				return true;
			} else if(exportObject.CompareTo("Calendar")==0) {
				int calendar = (int)userHash["Calendar"];
				String sCalendar = ""+calendar;
				exportSpecificCalendar(sCalendar, userHash, responseBodyArrayList);
				return true;
			} else if(exportObject.CompareTo("Style")==0) {
				int style = (int)userHash["Style"];
				String sStyle = ""+style;
				exportSpecificStyle(sStyle, userHash, responseBodyArrayList);
				return true;
			} else if(exportObject.CompareTo("Grades")==0) {
				// The grades form needs the course number as an int. false follows because only a
				// form was appended.
				int course = (int)userHash["Course"];
				displayExportGradesForm(course, userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("Examination")==0) {
				// The module object types all follow this shape: append the type-specific export
				// form and return false.
				displayExportExaminationForm(userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("Strand")==0) {
				displayExportStrandForm(userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("Survey")==0) {
				displayExportSurveyForm(userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("Diagnostic")==0) {
				displayExportDiagnosticForm(userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("ItemPool")==0) {
				displayExportItemPoolForm(userHash, responseBodyArrayList);
				return false;
			} else if(exportObject.CompareTo("TestItem")==0) {
				displayExportTestItemForm(userHash, responseBodyArrayList);
				return false;
			} else {
				// Any other value appends nothing and returns false.
				return false;
			}
		}


		// ---------------------------------------------------------------------------
		// sets up the archive var (type) and calls the class, 
		// each of which send an archive file directly for downloading
		//  
		
		public bool archiveObject(Hashtable userHash, ArrayList responseBodyArrayList) {

			// course, syllabus and calendar are all unboxed from userHash before the request is
			// read, so a missing entry throws even when the archive type is valid.
			int course = (int)userHash["Course"];
			int syllabus = (int)userHash["Syllabus"];
			int calendar = (int)userHash["Calendar"];
			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// Object is the radio group from the archive page. It is null if the post lacks it,
			// and is passed to sendArchiveForCourse as it stands.
			String archiveType = (String)request["Object"];
			// The result of sendArchiveForCourse is returned to the caller unchanged.
			return sendArchiveForCourse(course, syllabus, calendar, archiveType, userHash, responseBodyArrayList);
		}


		// ---------------------------------------------------------------------------
		// sets up the import var (type) and calls a form
		//  
		
		public void importObject(Hashtable userHash, ArrayList responseBodyArrayList) {

			HttpRequest request = (HttpRequest)userHash["HttpRequest"];
			// This reads the ImportObject radio value posted by the module import menu.
			String importObject = (String)request["ImportObject"];
			// With no choice checked, the method returns without appending any markup.
			if(importObject == null) {
				return;
			}

			// Each match appends the import form for that object type. The compared strings are
			// the same six values offered by displayImportModuleMenuForm.
			if(importObject.CompareTo("Examination")==0) {
				displayImportExaminationForm(userHash, responseBodyArrayList);
			} else if(importObject.CompareTo("Strand")==0) {
				displayImportStrandForm(userHash, responseBodyArrayList);
			} else if(importObject.CompareTo("Survey")==0) {
				displayImportSurveyForm(userHash, responseBodyArrayList);
			} else if(importObject.CompareTo("Diagnostic")==0) {
				displayImportDiagnosticForm(userHash, responseBodyArrayList);
			} else if(importObject.CompareTo("ItemPool")==0) {
				displayImportItemPoolForm(userHash, responseBodyArrayList);
			} else if(importObject.CompareTo("TestItem")==0) {
				displayImportTestItemForm(userHash, responseBodyArrayList);
			} else {
				// An unrecognised value leaves responseBodyArrayList untouched.
				return;
			}
		}

	}
}
