/*
 * Builds two admin HTML pages as ordered fragments in a shared response list. The first is a
 * database-cleaning form made of checkboxes. The second is a search-and-replace form with two text
 * areas and a set of checkboxes. Each method reads cell padding and a fill color from the user's
 * settings hashtable, then opens a form that posts back to Default.aspx with a query tag naming
 * the action. Inside the form it wraps the content in a field frame and a series of sized tables.
 * Every Begin helper call is paired with a later Conclude call in reverse order, so the fragments
 * appended to responseBodyArrayList nest properly, and both methods end by appending the user
 * options block after the form is closed.
 */
using System;
using System.Collections;
namespace Serf
{
	public partial class SystemRequest : Utility
	{
		/// <summary>
		/// Appends the cleaner page to responseBodyArrayList and returns nothing. It deletes
		/// nothing itself; it only renders checkboxes whose choices are posted to the "?clean"
		/// address. Fragments go after whatever the list already holds, so the caller decides what
		/// comes before the form.
		/// </summary>
		public void displayCleanForm (
			Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// A missing or empty "ColCellPadding" leaves padding at 0. A value such as "4" becomes
			// 4 and is used for the padding of all three tables below.
			string dataString = (string)userHash [ "ColCellPadding" ];
			int padding = 0;
			if ( dataString != null 
				&& dataString.CompareTo ( "" ) != 0 )
			{
				// Convert.ToInt32 throws FormatException on text such as "4px" and
				// OverflowException beyond the Int32 range. A malformed setting therefore aborts
				// the whole page instead of falling back to zero.
				padding = Convert.ToInt32 ( dataString );
			}
			// Not checked for null. Whatever the hashtable holds, including null, is passed
			// straight to each BeginHtmlSizedTable call as the table color.
			string colorString = (string)userHash [ "FillColor1" ];
			string text = null;
			// The form opened here is concluded near the end of the method. Every element appended
			// in between, including all checkboxes and the Clean button, belongs to this one post
			// to the "?clean" address.
			BeginHtmlForm ( 
				"post",
				true,
				c.sMyIPAddress + "/Default.aspx?clean",
				responseBodyArrayList );
			AppendHtmlHeading ( 
				"Serf Database Cleaner",
				true,
				false,
				2,
				userHash,
				responseBodyArrayList );
			// This field frame is closed by ConcludeHtmlGenericFieldFrame just before the form is
			// concluded, so it stays nested inside the form.
			BeginHtmlGenericFieldFrame ( 
				true,
				"",
				7,
				userHash,
				responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"The purpose of this cleaner utility is to help system admistrators tidy",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"the Serf database by deleting objects that are no longer needed to run courses.",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Because there is no \"undo\" for this cleaning process,", true, responseBodyArrayList );
			// Built by concatenation because the link target depends on c.sMyIPAddress. The string
			// carries raw anchor markup pointing at the backup page.
			text = "please <a href=\"" + c.sMyIPAddress + "/Default.aspx?Backup\">back up your database</a>"
				+ " before you click the Clean button.";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );
			
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"The only way to retrieve cleaned information is to restore it",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"from the backup you make prior to clicking the Clean button.",
				true, responseBodyArrayList );
			AppendHtmlBreak ( responseBodyArrayList );
			
			// Same pattern as the backup link, but pointing at the course deletion page. The next
			// line explains that any course not deleted there is kept.
			text = "If you have not already done so, <a href=\"" + c.sMyIPAddress + "/Default.aspx?DeleteCourse\">"
				+ "delete the courses</a> you no longer want.";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"The cleaner assumes that you want to retain any courses that you have not deleted.",
				true, responseBodyArrayList );
			AppendHtmlBreak ( responseBodyArrayList );
			
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Before you click the Clean button to tidy the database, study carefully",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"the following checklist of options, and uncheck anything you do not",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"want deleted.  Serf has checked the recommended options.",
				true, responseBodyArrayList );
			AppendHtmlBreak ( responseBodyArrayList );
			
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Clean Objects Related to Courses",
				true, responseBodyArrayList );
			// First of three sized tables that share the same padding and color. Each is closed by
			// ConcludeHtmlTable before the next heading, so the three option groups render as
			// separate tables.
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			// Each row holds a single cell, opened with arguments 2 and 1, that wraps one
			// checkbox. The sequence Begin row, Begin cell, checkbox, Conclude cell, Conclude row
			// repeats for every option and must keep that order to nest correctly.
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// Every checkbox posts the value "Yes" under its own name, so a checked box sends, for
			// example, DeleteSyllabi=Yes. Standard HTML leaves unchecked boxes out of the post.
			// Renaming a field changes the key the form sends.
			AppendHtmlCheckbox (
				"DeleteSyllabi",
				"Yes",
				true,
				"Delete syllabi not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteRecords",
				"Yes",
				true,
				"Delete records not attached to a syllabus",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteSubmittedFiles",
				"Yes",
				true,
				"Delete submitted files not attached to a syllabus",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteModules",
				"Yes",
				true,
				"Delete modules not attached to a syllabus",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeletePools",
				"Yes",
				true,
				"Delete question pools not attached to a module",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteItems",
				"Yes",
				true,
				"Delete items not attached to a pool or syllabus",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteDiagnoses",
				"Yes",
				true,
				"Delete diagnoses not attached to an item",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteCalendars",
				"Yes",
				true,
				"Delete calendars not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteRosters",
				"Yes",
				true,
				"Delete rosters not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteTeams",
				"Yes",
				true,
				"Delete team teaching not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteStyles",
				"Yes",
				true,
				"Delete styles not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteRooms",
				"Yes",
				true,
				"Delete virtual rooms not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteForums",
				"Yes",
				true,
				"Delete discussion forums not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"DeleteHistory",
				"Yes",
				true,
				"Delete history logs not attached to a course",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
				
			// Closes the course-related table before the "Clean Users" heading. Without this call,
			// that heading would be appended inside the still-open table.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			
			AppendHtmlBreak ( responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Clean Users",
				true, responseBodyArrayList );
			// Second table, built with the same padding and colorString as the first so the groups
			// look alike.
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// The instructor, assistant and student boxes pass false in the third argument. Every
			// other cleaner box passes true, including personal calendars in this same group. This
			// lines up with the on-screen note that Serf has checked only the recommended options.
			AppendHtmlCheckbox (
				"DeleteInstructors",
				"Yes",
				false,
				"Delete instructors not attached to a course or a team",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteAssistants",
				"Yes",
				false,
				"Delete teaching assistants not assigned to a roster",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteStudents",
				"Yes",
				false,
				"Delete students not enrolled on a roster",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeletePersonalCalendars",
				"Yes",
				true,
				"Delete personal calendars not connected to a user",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
				
			// Ends the users table before the text-cleaning heading is appended.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			
			AppendHtmlBreak ( responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Clean Text Strings and Text Files",
				true, responseBodyArrayList );
			// Third and last table, holding the checkboxes for stored text.
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// Per their labels, this group covers temporary text files and text entries whose
			// syllabus, event, calendar or style no longer exists. All seven boxes pass true in
			// the third argument.
			AppendHtmlCheckbox (
				"DeleteTempText",
				"Yes",
				true,
				"Delete temporary text files",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteContentText",
				"Yes",
				true,
				"Delete content from nonexistent syllabi",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteAnswerText",
				"Yes",
				true,
				"Delete student answers to nonexistent syllabus events",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteCommentText",
				"Yes",
				true,
				"Delete instructor comments to nonexistent syllabus events",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteCalendarText",
				"Yes",
				true,
				"Delete entries from nonexistent course calendars",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteUserCalendarText",
				"Yes",
				true,
				"Delete entries from nonexistent user calendars",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"DeleteStyleText",
				"Yes",
				true,
				"Delete entries from nonexistent styles",
				false,
				responseBodyArrayList );
			
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
				
			// Closes the final table so the closing warning and button sit outside every table but
			// still inside the frame and form.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			
			AppendHtmlBreak ( responseBodyArrayList );
			// Repeats the backup link directly above the submit button, so the warning sits next
			// to the only control that posts the form.
			text = "Remember to <a href=\"" + c.sMyIPAddress + "/Default.aspx?Backup\">"
				+ "back up your database</a> before you click the Clean button.";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );
			AppendHtmlBreak ( responseBodyArrayList );
			// The form's only submit control. Its "Clean" label is the button the preceding text
			// tells the user to click.
			AppendHtmlSubmitButton ( "Clean", false, responseBodyArrayList );
			
			// Closes the frame and then the form, the reverse of the order they were opened.
			// Swapping these two calls would break the nesting.
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			ConcludeHtmlForm ( true, responseBodyArrayList );
			// Appended after the form is closed, so none of the options block's markup is inside
			// the clean form.
			AppendHtmlOptionsForUserTypeAndLevel ( 
				true,
				true,
				userHash,
				c.bCenteringDueToSidebar,
				responseBodyArrayList );
		}
		/// <summary>
		/// Appends the search-and-replace page. Like the cleaner, it only renders a form; the
		/// form's fields post to the "?searchReplace" address, and no search happens here.
		/// </summary>
		public void displaySearchReplaceForm (
			Hashtable userHash,
			ArrayList responseBodyArrayList)
		{
			// Same padding parse as the cleaner. Null or empty gives 0, numeric text such as "2"
			// gives 2, and non-numeric text throws from Convert.ToInt32.
			string dataString = (string)userHash [ "ColCellPadding" ];
			int padding = 0;
			if ( dataString != null 
				&& dataString.CompareTo ( "" ) != 0 )
			{
				padding = Convert.ToInt32 ( dataString );
			}
			string colorString = (string)userHash [ "FillColor1" ];
			string text = null;
			// This form wraps both text areas, the four checkboxes and the Search button, so all
			// of them arrive in one post.
			BeginHtmlForm ( 
				"post",
				true,
				c.sMyIPAddress + "/Default.aspx?searchReplace",
				responseBodyArrayList );
			AppendHtmlHeading ( 
				"Search and Replace Wizard",
				true,
				false,
				2,
				userHash,
				responseBodyArrayList );
			BeginHtmlGenericFieldFrame ( 
				true,
				"",
				7,
				userHash,
				responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"The purpose of the Search and Replace Wizard is to enable authors to",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"make global string replacements throughout Serf course elements.",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"Because there is no \"undo\" for this search and replace process,", true, responseBodyArrayList );
			// This method renders only the input page. The preview promised in this text is not
			// produced here.
			text = "Serf displays a preview of the string replacements and asks if you really want to do them.";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );

			// These prompt strings begin with a paragraph tag, so each question starts a new
			// paragraph ahead of its one-cell table.
			text = "<p>What string or substring do you want to replace?";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );
			// The first of three sized tables in this form, using the same padding and colorString
			// as the cleaner.
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// Posted under the key SearchFor. Each text area gets its own one-row table, so it is
			// framed the same way as the checkbox group.
			AppendHtmlTextArea ( 
				"SearchFor",
				3,
				70,
				"",
				true,
				false,
				userHash,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
				
			ConcludeHtmlTable ( responseBodyArrayList, true );

			text = "<p>With what do you want to replace it?";
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList );
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// Posted under ReplaceWith as a separate field from SearchFor. Standard HTML submits a
			// text area even when empty, so a blank replacement arrives as an empty value rather
			// than a missing key.
			AppendHtmlTextArea ( 
				"ReplaceWith",
				3,
				70,
				"",
				true,
				false,
				userHash,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
				
			// Closes the replacement table before the checklist text, which begins its own
			// paragraph.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"<p>Before you click the Search button to perform the search, study carefully",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"the following checklist of options, and uncheck anything you do not",
				true, responseBodyArrayList );
			AppendHtmlText ( "", c.SCREENTEXTCOLOR, userHash,
				"want searched.  Serf has checked the recommended options.",
				true, responseBodyArrayList );
			// One table holds all four scope checkboxes. It is closed by ConcludeHtmlTable before
			// the break and the Search button.
			BeginHtmlSizedTable ( 
				true,
				1,
				0,
				padding,
				0,
				"",
				colorString,
				"",
				responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			// All four scope boxes post "Yes" when checked. Each passes true in the third
			// argument, the same value the cleaner uses for its recommended boxes.
			AppendHtmlCheckbox (
				"SearchTitles",
				"Yes",
				true,
				"Search the titles of clusters on the syllabus",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );
				
			AppendHtmlCheckbox (
				"SearchTextContent",
				"Yes",
				true,
				"Search textual content in clusters on the syllabus",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"SearchItems",
				"Yes",
				true,
				"Search test items on the syllabus",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableRow ( responseBodyArrayList );
			BeginHtmlTableCell ( 
				responseBodyArrayList,
				2,
				1,
				"",
				null );

			AppendHtmlCheckbox (
				"SearchModules",
				"Yes",
				true,
				"Search modules on the syllabus",
				false,
				responseBodyArrayList );
				
			ConcludeHtmlTableCell ( responseBodyArrayList );
			ConcludeHtmlTableRow ( responseBodyArrayList );

			// Ends the scope table so the break and the button follow it inside the frame.
			ConcludeHtmlTable ( responseBodyArrayList, true );
			
			AppendHtmlBreak ( responseBodyArrayList );
			// The form's only submit button. It posts both text areas along with whichever scope
			// boxes are checked.
			AppendHtmlSubmitButton ( "Search", false, responseBodyArrayList );
			
			// Same closing order as the cleaner: the frame first, then the form, mirroring how
			// they were opened.
			ConcludeHtmlGenericFieldFrame ( true, responseBodyArrayList );
			ConcludeHtmlForm ( true, responseBodyArrayList );
			// Appended after the form is concluded, so the options block sits outside the search
			// form.
			AppendHtmlOptionsForUserTypeAndLevel ( 
				true,
				true,
				userHash,
				c.bCenteringDueToSidebar,
				responseBodyArrayList );
		}
	}
}
