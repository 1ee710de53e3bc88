/*
 * Builds the HTML for two administrator forms, the Jumpstart form and the Announcements Wizard
 * form, by appending markup fragments in order to the caller's responseBodyArrayList. Both methods
 * read the cell padding and first fill color from userHash, open a multipart POST form that
 * targets Default.aspx with a query word naming the form, and wrap their content in a generic
 * field frame. Inside, each section is a block of explanatory text followed by a sized table whose
 * rows and cells are opened and closed by paired helper calls. The order of those calls is the
 * order of the resulting HTML, so each Begin call must come before its matching Conclude call.
 * After the form is closed, both methods append the user type and level options, so those options
 * sit outside the submitted form.
 */
using System;
using System.Web;
using System.Collections;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net.Mail;
using System.Net.Configuration;

namespace Serf
{
    public partial class SystemRequest : Utility
    {
        /// <summary>
        /// Renders the Jumpstart form in sections: owning instructor, course naming and time zone,
        /// titles for the generated items, optional import files, the pool reuse choice, an
        /// existing syllabus or style, a virtual room, an optional student logon, and the Jumpstart
        /// submit button. Nothing is read back or validated here; the posted field names
        /// (Instructor, InstructorTicket, Prefix, SyllabusFile, UseExistingPools and so on) are
        /// what the code handling the jumpstart query receives.
        /// </summary>
        public void displayJumpstartForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Holds raw HTML for the three file-upload inputs. It is reassigned before each use,
            // so its starting value never reaches the output.
            string sPixelString = "";
            // Padding for every sized table on the form. A missing key or an empty string leaves
            // pad at 0. For example, "4" gives pad = 4, while a non-numeric value makes
            // Convert.ToInt32 throw a FormatException before any HTML is appended.
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int pad = 0;
            // The null test must come first, because calling CompareTo on a null string would
            // throw.
            if (sColCellPadding != null)
                if (sColCellPadding.CompareTo("") != 0)
                    pad = Convert.ToInt32(sColCellPadding);

            // Background fill color passed to each sized table, so every section of the form is
            // shaded the same way.
            string sFillColor1 = (string)userHash["FillColor1"];

            // The form must be multipart because the import section below contains file inputs,
            // and browsers send file contents only with multipart encoding. The action is built
            // from c.sMyIPAddress, with the jumpstart query word telling Default.aspx which
            // handler to run.
            BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?jumpstart", userHash, responseBodyArrayList);

            // make and append HTML of the form's heading

            AppendHtmlHeading("Serf Author Jumpstarter", true, false, 2, userHash, responseBodyArrayList);

            // Opens the frame that surrounds every section of the form. It is closed by
            // ConcludeHtmlGenericFieldFrame just before the form ends, and everything appended in
            // between renders inside it.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of this jumpstart utility is to make it easy for Serf administrators", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to get an instructor set up to begin authoring a course.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "By setting the options below, you can create in one easy step", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "a new course, syllabus, calendar, roster, and style, and assign", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "them to an existing instructor or create a new instructor to own them.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Who will own the new course?  Use the menu to select an existing instructor,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or type a ticket, first name, and last name to create a new instructor.", true, responseBodyArrayList);

            // First section: the instructor can be chosen from the menu in the first row, or a new
            // instructor can be described by the ticket and name fields in the second row.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Existing Instructor", false, responseBodyArrayList);
            // Builds the Instructor menu from the Users table, using the UserType < 4 filter and
            // option text made of LastName, FirstName and SerfName joined by the given separators.
            // The " " first item with value "0" lets the administrator leave the menu unset and
            // type a new instructor instead.
            AppendHtmlDropdownMenuFedFromTable("Instructor", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash,
                responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            // Passing null as the value leaves the ticket blank. This field, with the two name
            // fields below, is the alternative to picking an existing instructor.
            AppendHtmlField("New Instructor Ticket", 1, "InstructorTicket", null, 32, 80, true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // These fields post as InstructorFirstName and InstructorLastName, which keeps them
            // apart from the StudentFirstName and StudentLastName fields later in the same form.
            AppendHtmlField("First Name", 1, "InstructorFirstName", "", 12, 20, true, responseBodyArrayList);
            AppendHtmlField("Last Name", 1, "InstructorLastName", "", 24, 30, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Fill in the blanks to give the new course name, title, and time zone.", true, responseBodyArrayList);

            // Second section: the four course name parts share one row, followed by the title and
            // the time zone menu.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // Prefix, Suffix, Section and Term are the parts that, per the text below, join as
            // prefix-suffix-section-term to give the default titles of the generated items.
            AppendHtmlField("Prefix", 1, "Prefix", null, 7, 12, true, responseBodyArrayList);
            AppendHtmlField("Suffix", 1, "Suffix", null, 4, 8, true, responseBodyArrayList);
            AppendHtmlField("Section", 1, "Section", null, 3, 8, true, responseBodyArrayList);
            AppendHtmlField("Term", 1, "Term", null, 4, 12, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            AppendHtmlField("Title", 1, "CourseTitle", null, 42, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Time Zone", false, responseBodyArrayList);

            TimeZone timeZone = new TimeZone();

            // The menu posts under the field name TimeZone, with "0" passed as its initial value.
            timeZone.AppendHtmlDropDownMenuOfTimeZones("TimeZone", 0, "0", userHash, responseBodyArrayList);
            
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "When Serf creates the syllabus, calendar, roster, and style for this course, their titles will equal", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the course name (prefix-suffix-section-term), unless you enter a different title in the blanks below.", true, responseBodyArrayList);

            // Third section: one labelled row each for the syllabus, calendar, roster and style
            // titles. Every blank starts empty, so an untouched field posts an empty value.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Syllabus Title", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // The label sits in the preceding cell, so this field gets an empty caption.
            AppendHtmlField("", 1, "SyllabusTitle", null, 40, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Calendar Title", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            AppendHtmlField("", 1, "CalendarTitle", null, 40, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Roster Title", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            AppendHtmlField("", 1, "RosterTitle", null, 40, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Style Title", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            AppendHtmlField("", 1, "StyleTitle", null, 40, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to import a Serf syllabus, calendar, or style for this course,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Serf will import them from exported files residing on your computer.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please type the file's complete drive/path/filename into the boxes below,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or click the Browse buttons to get your computer to help you find the files.", true, responseBodyArrayList);

            // Fourth section: file inputs for importing an exported syllabus, calendar and style.
            // These are the reason the form is multipart.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Syllabus From", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            // Written as literal HTML because no field helper here produces type="file". The name
            // attribute is the key under which the uploaded file is posted.
            sPixelString = "<input name=\"SyllabusFile\" type=\"file\" value=\"\">";

            // AppendHtmlText is reused only to place the raw input markup in the cell.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPixelString, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Calendar From", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            sPixelString = "<input name=\"CalendarFile\" type=\"file\" value=\"\">";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPixelString, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Import Style From", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            sPixelString = "<input name=\"StyleFile\" type=\"file\" value=\"\">";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPixelString, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You can make the new course use the same physical exams, modules,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and pools as the syllabus you are importing, or you can make Serf", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "create new instances of any imported exams, modules, and pools,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "if you want the instructor to own them and be able to edit them.", true, responseBodyArrayList);

            // Fifth section: three radio buttons that share the name UseExistingPools, so the
            // browser posts only the value of the one selected.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // The true argument marks this option as preselected, so "Yes" is posted unless the
            // administrator picks another option.
            AppendHtmlRadioButton("UseExistingPools", "Yes", true, "Use the Same Physical Exams, Modules, and Pools", responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            AppendHtmlRadioButton("UseExistingPools", "No", false, "Create New Instances of Exams, Modules, and Pools", responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // This option posts the value "3" rather than a Yes or No word, so the handler has to
            // check for all three values.
            AppendHtmlRadioButton("UseExistingPools", "3", false, "Create New Exams Using the Same Physical Pools", responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this course to be created with an existing syllabus", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "already residing on your server, select the syllabus from the", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "list below. If you do this, the new course will use the same physical", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "syllabus, exams, modules, and pools (if any) already on that syllabus.", true, responseBodyArrayList);

            // Sixth section: an optional existing syllabus from the Syllabi table.
            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Syllabus", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // The first item, "Do not use the same physical syllabus", carries value "0", so
            // leaving the menu untouched posts ExistingSyllabus=0. The other items show each
            // syllabus Title with its SyllabusID as the value.
            AppendHtmlDropdownMenuFedFromTable("ExistingSyllabus", 1, "Syllabi", "Do not use the same physical syllabus", "0", "SyllabusID", "", "", "Title", "", "", "", "", "", "",
                "SyllabusID", "",
                60, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this course to be created with an existing style already", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "residing on your server, select the style from the list below.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you do this, the new course will use that same physical style", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "instead of creating a new style on your server.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Style", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // Same pattern as the syllabus menu, built from the StyleIndex table. Value "0" means
            // no existing style is reused.
            AppendHtmlDropdownMenuFedFromTable("ExistingStyle", 1, "StyleIndex", "Do not use the same physical style", "0", "StyleID", "", "", "Title", "", "", "", "", "", "",
                "StyleID", "",
                60, userHash, responseBodyArrayList);
                
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want this course taught in a virtual room, type the name of the room in the blank below.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If the room does not yet exist, Serf will create the room and put this course into it.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Virtual Room Title", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // Posts as VirtualRoom. Per the text above, an empty value means no room, and a name
            // that does not yet exist leads to a new room.
            AppendHtmlField("", 1, "VirtualRoom", null, 40, 80, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to add the instructor's student logon to the new roster, use the menu", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to select the instructor's student logon.  If the instructor has no student logon,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and you want to create a student logon and add it to the roster for this course,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "type a ticket, first name, and last name to create a new student.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Existing Student", false, responseBodyArrayList);

            // Unlike the instructor menu's UserType < 4 filter, this one lists only users with
            // UserType = 5. Its " " first item with value "0" likewise allows no selection.
            AppendHtmlDropdownMenuFedFromTable("Student", 1, "Users", " ", "0", "UserID", "UserType = 5", "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash,
                responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);

            // Along with the StudentFirstName and StudentLastName fields, this lets a new student
            // logon be described when none was picked from the menu.
            AppendHtmlField("New Student Ticket", 1, "StudentTicket", null, 32, 80, true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlField("First Name", 1, "StudentFirstName", "", 12, 20, true, responseBodyArrayList);
            AppendHtmlField("Last Name", 1, "StudentLastName", "", 24, 30, true, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Jumpstart button to create the new course, syllabus, calendar, roster,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "and style and make the instructor you identified become their owner.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // Submits every field above, including the uploaded files, to the jumpstart action.
            AppendHtmlSubmitButton("Jumpstart", false, responseBodyArrayList);

            // Closes the frame opened after the heading. It has to come before ConcludeHtmlForm so
            // the frame is nested inside the form element.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            // Appended after the form is closed, so these options are not posted with the
            // jumpstart fields.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Renders the Announcements Wizard form. It shows the current course's full name, renders
        /// that course's announcements layout, and offers a menu of target courses plus a Copy
        /// button that posts CourseID to the announcementsWizard action.
        /// </summary>
        public void displayAnnouncementsWizardForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Unboxes the current course ID from the session hash. A missing Course entry makes
            // the cast throw before any HTML is appended, so a course must already be selected.
            int courseID = (int)userHash["Course"];

            // Parsed the same way as in the Jumpstart form: null or empty gives 0, and non-numeric
            // text throws.
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int pad = 0;
            if (sColCellPadding != null)
                if (sColCellPadding.CompareTo("") != 0)
                    pad = Convert.ToInt32(sColCellPadding);

            string sFillColor1 = (string)userHash["FillColor1"];

            // A multipart POST to the announcementsWizard action. The only input this form adds
            // itself is the CourseID menu.
            BeginHtmlMultipartForm("post", true, c.sMyIPAddress + "/Default.aspx?announcementsWizard", userHash, responseBodyArrayList);

            // make and append HTML of the form's heading

            AppendHtmlHeading("Serf Announcements Wizard", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The purpose of this Announcements Wizard is to make it easy for Serf administrators", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to copy announcements from one course to another.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below are the announcements in the current course, which is:", true, responseBodyArrayList);

            // Looks up the display name of the current course from courseID. It receives
            // responseBodyArrayList as well, like the other helpers here.
            string curCourseName = GetFullNameOfCourse(courseID, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, curCourseName, true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to copy announcements from a different course,", true, responseBodyArrayList);
            // A plain link that leaves the wizard to change the current course. Returning here
            // then shows that course's announcements as the copy source.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "follow this link to <a href=\"Default.aspx?SwitchCourse\">switch courses</a> and enter a different course.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // Append HTML of the Announcements Layout (3 is the announcements Layout number).

            Layouts layouts = new Layouts();
            
            // Appends the layout's HTML into the same response list, so the announcements appear
            // inside the open form and frame, ahead of the target menu. The COLLAPSE_ALL mode is
            // passed to control how its panels start.
            layouts.DisplayHtmlLayout("3", c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_COLLAPSE_ALL, 0, userHash, responseBodyArrayList);

            // Adds 14 units of transparent space to separate the rendered announcements from the
            // target course question.
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Into what course do you want to copy these announcements?", true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the menu to choose the course into which these announcements will be copied.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, pad, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Course", false, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // Builds the target menu from the Courses table, with CourseID as the posted value.
            // The option text joins Prefix, Suffix, Sect and Term with "-" and then adds ": " and
            // the Title, for example "MATH-101-01-F: Algebra". No blank first item is passed here,
            // so a course is always submitted.
            AppendHtmlDropdownMenuFedFromTable("CourseID", 1, "Courses", "", "", "CourseID", "", "", "Prefix", "-", "Suffix", "-", "Sect", "-", "Term", ": ", "Title", 60, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Copy button to copy these announcements as indicated above.", true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // Posts the chosen CourseID. The announcements shown above are taken from the current
            // course.
            AppendHtmlSubmitButton("Copy", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            // Placed after the form closes, as in the Jumpstart form, so these options are
            // rendered but never posted with CourseID.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
