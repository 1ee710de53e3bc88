/*
 * Builds the HTML control panel of feature links for the system display (type 1), student display
 * (type 2) or instructor display (type 3), and appends it in order to the response list. It reads
 * settings from the user's session hash and prints the name of the current course. If the course
 * lookup returns an error marker, it resets the course-related keys in the hash instead. It then
 * fills three parallel 5-by-40 grids with a label, a level code and a command for each slot. A
 * render loop walks those grids with a cursor for each column, printing one group per column on
 * each pass, as either styled divs or nested tables. Every Begin helper call has a matching
 * Conclude call, so the list stays balanced as long as the open and close calls stay paired.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Threading;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.XPath;
using Microsoft.SqlServer.Server;
using MySql.Data;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


/// <summary>
// some miscellaneous utility methods
/// </summary>
namespace Serf
{
    public partial class Utility
    {
        /// <summary>
        /// iDisplayType picks the panel: 1, 2 or 3, and any other value renders no feature rows.
        /// iChosenLevel is the level the user is working at now, and iUserType is the highest level
        /// the logon allows. For both, 1 is system, 2 administrator, 3 instructor, 4 assistant and
        /// 5 student, so a smaller number means more permission. bCenter is passed straight to
        /// every table helper, and all output is appended to responseBodyArrayList.
        /// </summary>
        public void AppendSystemInstructorOrStudentOptions(int iDisplayType, int iChosenLevel, int iUserType,
                Hashtable userHash, Boolean bCenter, ArrayList responseBodyArrayList)
        {
            string sTableColor;
            // Used only as the background of the feature table in table layout. A missing key
            // gives null here, because the Hashtable indexer returns null for absent keys.
            sTableColor = (string)userHash["FillColor2"];
            // Size of the row dimension of all three grids. The render loop stops a column at row
            // maxnum - 1, so no entry may be placed beyond row 39.
            const int maxnum = 40;

            // displayType == 1 is the system display
            // displayType == 2 is the student display
            // displayType == 3 is the instructor display


            // the job now is to  build a two-dimensional array with columns that correspond to the
            // number of features that should appear horizontally across the screen
            // and with rows that correspond to the number of items in the vertical list

            // there are 5 columns and 40 rows

            // In the level array, 0 in the value position indicates
            // a group heading, with the visible name in the string array.
            // A -1 in the value position indicates a space should be entered.

            // Other values in the value position indicate the minimum level
            // required to show the feature, under normal circumstances.

            // A third two-dimensional array reflects the same dimensions as the first one,
            // but stores the value of the Perl function called when the feature is chosen.



            // decide whether to use table elements or not

            Boolean renderWithoutTables;

            // The result decides every layout choice below. When true, the panel is built from
            // CSS-classed divs and unordered lists; when false, it is built from sized tables and
            // <br>-separated text.
            renderWithoutTables = setLayoutViaStyleSheet(userHash, responseBodyArrayList);


            // here is the outer container for the system, student or instructor display
            String htmlString;

            // The id chosen here must match the closing comment written at the end of the method.
            // Any display type other than 2 or 3 falls back to the admin id.
            htmlString = "<div id=\"admin_control_panel\">";
            if (iDisplayType == 2) {
                htmlString = "<div id=\"student_control_panel\">";
            } else if (iDisplayType == 3) {
                htmlString = "<div id=\"instructor_control_panel\">";
            }
            // The outer div is opened before anything else, so every later piece of output,
            // including the course message, sits inside it.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);


            // here we need to look up the current course to let the users know what course
            // is active out of the possibly large number that they can configure

            int iCourse;
            // The key must be present and hold a boxed int; unboxing a missing (null) value
            // throws. Zero means no course is selected, and then no course message is printed.
            iCourse = (int)userHash["Course"];

            // Records whether the control_panel_wrapper div was opened, so that it is closed at
            // the end only when it exists. It is opened only in style-sheet layout when a valid
            // course name was found.
            Boolean wrapperOpened = false;

            if (iCourse != 0)
            {

                // we will need to look up the course that the user is currently in
                // and get its full name for presenting it in the display panel

                Course courseObject;
                courseObject = new Course();

                String courseName;

                // A name beginning with "---:" is a special error message rather than a course
                // name, and it sends the user back to the system portal.
                courseName = this.GetFullNameOfCourse(iCourse, userHash, responseBodyArrayList);


                // now test to see if this is a special error message that will knock the user back 
                // to the system portal

                if (courseName.StartsWith("---:"))
                {
                    // Each key is removed before it is added, because Hashtable.Add throws if the
                    // key already exists. Removing a key that is absent does nothing, so each pair
                    // always leaves that key holding a boxed 0.
                    userHash.Remove("Course");
                    userHash.Add("Course", (int)0);

                    userHash.Remove("Syllabus");
                    userHash.Add("Syllabus", (int)0);

                    userHash.Remove("Event");
                    userHash.Add("Event", (int)0);

                    userHash.Remove("Calendar");
                    userHash.Add("Calendar", (int)0);

                    userHash.Remove("Style");
                    userHash.Add("Style", (int)0);

                    userHash.Remove("TimeZone");
                    userHash.Add("TimeZone", (int)0);


                    States statesObject;
                    statesObject = new States();
                    // The zeroed course, syllabus, event, calendar, style and time zone values are
                    // saved through the state object once all six are reset. No course message is
                    // printed in this case.
                    statesObject.updateStateInfo(userHash, responseBodyArrayList);
                }
                else
                {

                    if (renderWithoutTables)
                    {
                        // The wrapper opened here stays open around the whole panel until the
                        // feature messages are finished, where wrapperOpened triggers its close.
                        BeginHtmlDivAsClass("control_panel_wrapper", responseBodyArrayList);
                        wrapperOpened = true;
                        BeginHtmlDivAsClass("working_on_course_message", responseBodyArrayList);
                        String courseAASMessage;
                        courseAASMessage = this.GetTranslatedOrDefaultText(c.TRANS_AnnWorkingOnCourse, userHash, responseBodyArrayList);
                        // The translated prefix is followed by the trimmed, HTML-encoded course
                        // name and a period. For example, " Biology 101 " becomes "Biology 101."
                        // after the prefix, and any markup characters in the name are escaped.
                        courseAASMessage = courseAASMessage + HttpUtility.HtmlEncode(courseName.Trim()) + ".";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, courseAASMessage, false, responseBodyArrayList);
                        ConcludeHtmlDiv("working_on_course_message", responseBodyArrayList);
                    }
                    else
                    {
                        // The table layout puts the message in its own 610-wide, borderless,
                        // single-cell table, which is closed right after the text.
                        BeginHtmlSizedTable(bCenter, 0, 0, 0, 0, "610", "", "", responseBodyArrayList);

                        String courseAASMessage;
                        courseAASMessage = "<tr><td align=\"center\" valign=\"middle\">" +
                            this.GetTranslatedOrDefaultText(c.TRANS_AnnWorkingOnCourse, userHash, responseBodyArrayList);
                        // The same encoding and trimming as in the div branch, with the cell and
                        // row closed inside the same string.
                        courseAASMessage = courseAASMessage + HttpUtility.HtmlEncode(courseName.Trim()) + ".</td></tr>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, courseAASMessage, false, responseBodyArrayList);

                        // This table is closed before the feature table opens, so the two tables
                        // never nest.
                        ConcludeHtmlTable(responseBodyArrayList, bCenter);
                    }
                }
            }


            // This is the place where we look for the various values for the instructor's
            // and assistant's emails; if there are more than one of these people or if
            // we don't have any names for who they are this is when we decide to use the
            // control panel to store the email of record for students and classmates

            // This is where we store that common information for our later use in the display

            Email emailObject;
            // The Email object supplies at most one instructor address and one assistant address.
            // They become link targets in the e-mail groups further down.
            emailObject = new Email();

            // before I take any action I have to see first of all if there's one instructor
            // or assistant email address here to use in the display

            String instructorEmail;
            // An empty or missing address is replaced by the literal command "InstructorEmail".
            // The render loop turns that into a Default.aspx link instead of a mailto link.
            instructorEmail = emailObject.getIfOneInstructorEmailAddress(userHash, responseBodyArrayList);

            if ((instructorEmail == null) || instructorEmail.CompareTo("") == 0)
            {
                instructorEmail = "InstructorEmail";
            }
            else
            {
                instructorEmail = "mailto:" + instructorEmail;
            }


            String assistantEmail;
            // This works the same way as the instructor address: a blank result becomes the
            // command "AssistantEmail", otherwise the address is prefixed with "mailto:".
            assistantEmail = emailObject.getIfOneAssistantEmailAddress(userHash, responseBodyArrayList);

            if ((assistantEmail == null) || assistantEmail.CompareTo("") == 0)
            {
                assistantEmail = "AssistantEmail";
            }
            else
            {
                assistantEmail = "mailto:" + assistantEmail;
            }


            String reroutedGradeLabel;
            // When this key is present, its value replaces the default gradebook command in every
            // Gradebook and Grades slot built below. An empty value keeps the default.
            if (userHash.ContainsKey("GradebookRedirection"))
            {
                reroutedGradeLabel = (String)userHash["GradebookRedirection"];
            }
            else
            {
                reroutedGradeLabel = "";
            }


            // A non-empty substitute term replaces the "Instructor" label in the system display's
            // e-mail group. It also hides the Profiles entry in both the system display and the
            // student display.
            String instructorTerm;
            if (userHash.ContainsKey("InstructorTermSub"))
            {
                instructorTerm = (String)userHash["InstructorTermSub"];
            }
            else
            {
                instructorTerm = "";
            }


            // A non-empty substitute term replaces the "Assistant" label in the system display's
            // e-mail group.
            String assistantTerm;
            if (userHash.ContainsKey("AssistantTermSub"))
            {
                assistantTerm = (String)userHash["AssistantTermSub"];
            }
            else
            {
                assistantTerm = "";
            }


            String noDropAdd;
            // Compared case-insensitively with "yes" in the assistant view of the student panel,
            // where it removes the roster add and drop links. A missing key becomes "" and so
            // never matches.
            if (userHash.ContainsKey("NoDropAddForAssistants"))
            {
                noDropAdd = (String)userHash["NoDropAddForAssistants"];
            }
            else
            {
                noDropAdd = "";
            }


            String displayMyEmail;
            // A case-insensitive "yes" switches the student panel's Register slot to a My Email
            // link, except for users in the assistant view.
            if (userHash.ContainsKey("DisplayMyEmail")) {
                displayMyEmail = (String)userHash["DisplayMyEmail"];
            } else {
                displayMyEmail = "";
            }


            String logoutOnclick;
            // When non-empty, this value is decoded and added as an onclick attribute on the
            // Logout link only.
            if (userHash.ContainsKey("LogoutOnclick")) {
                logoutOnclick = (String)userHash["LogoutOnclick"];
            }
            else
            {
                logoutOnclick = "";
            }


            int theLengthOfTheOptionsArray;

            // this is the max number of feature slots we're allowing for
            theLengthOfTheOptionsArray = maxnum;


            System.Array controlStringArray;
            // All three grids are indexed [column, row]: the first index is one of the five
            // columns across the screen, and the second is the slot down that column. One position
            // holds the label, level code and command of the same entry.
            controlStringArray = System.Array.CreateInstance(typeof(String), 5, theLengthOfTheOptionsArray);

            System.Array levelSettingArray;
            levelSettingArray = System.Array.CreateInstance(typeof(Int32), 5, theLengthOfTheOptionsArray);

            System.Array perlCommandArray;
            perlCommandArray = System.Array.CreateInstance(typeof(String), 5, theLengthOfTheOptionsArray);


            int lenh2;
            int pos;

            // initialize the areas of the arrays with values

            pos = 0;
            // Array.CreateInstance leaves string slots null, so this loop sets every label and
            // command to "". That lets the render loop's empty-string test find the unused slots
            // and skip them; level slots are set to 0 as well.
            while (pos < theLengthOfTheOptionsArray)
            {
                lenh2 = 0;

                while (lenh2 < 5)
                {
                    controlStringArray.SetValue("", lenh2, pos);
                    levelSettingArray.SetValue(0, lenh2, pos);
                    perlCommandArray.SetValue("", lenh2, pos);

                    lenh2 = lenh2 + 1;
                }
                pos = pos + 1;
            }




            // now store the values in the basic display areas, by column first and row second

            int width1;
            // Number of render passes, each printing one group from every column. The system
            // display has five groups per column, and the student and instructor displays have
            // one; any other display type leaves it at 0 and prints no rows.
            width1 = 0;

            // compute the length of the array to be displayed
            int lenh;
            lenh = 0;


            // The system display fills all five columns. In each column, a nonempty label whose
            // level is left at 0 marks a group heading, a " " label with level -1 is a spacer, and
            // every other entry carries its minimum level from 1 to 5.
            if (iDisplayType == 1)
            {

                // requires system or instructor permission to be seen at all

                width1 = 5;
                lenh2 = 0;
                lenh = 0;
                // Column 0 starts at row 0, while the other columns start at row 1. Rows do not
                // need to line up across columns, because each column is read by its own cursor
                // and empty slots are skipped.
                controlStringArray.SetValue("System Staff", lenh2, lenh);
                controlStringArray.SetValue(" ", lenh2, lenh + 1);
                // The label is a single space rather than empty, so the empty-slot test does not
                // skip it, and the level -1 marks it as a spacer.
                levelSettingArray.SetValue(-1, lenh2, lenh + 1);
                perlCommandArray.SetValue("", lenh2, lenh + 1);
                controlStringArray.SetValue("List", lenh2, lenh + 2);
                levelSettingArray.SetValue(2, lenh2, lenh + 2);
                perlCommandArray.SetValue("ListSystemStaff", lenh2, lenh + 2);
                controlStringArray.SetValue("Create", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("CreateSystemStaff", lenh2, lenh + 3);
                controlStringArray.SetValue("Delete", lenh2, lenh + 4);
                levelSettingArray.SetValue(1, lenh2, lenh + 4);
                perlCommandArray.SetValue("DeleteSystemStaff", lenh2, lenh + 4);

                controlStringArray.SetValue(" ", lenh2, lenh + 5);
                levelSettingArray.SetValue(-1, lenh2, lenh + 5);
                perlCommandArray.SetValue("", lenh2, lenh + 5);
                // No level is set for "Users", so it keeps the 0 written during initialisation and
                // is treated as the second group heading in this column.
                controlStringArray.SetValue("Users", lenh2, lenh + 6);
                controlStringArray.SetValue("Find", lenh2, lenh + 7);
                levelSettingArray.SetValue(2, lenh2, lenh + 7);
                perlCommandArray.SetValue("FindUser", lenh2, lenh + 7);
                controlStringArray.SetValue("List", lenh2, lenh + 8);
                levelSettingArray.SetValue(2, lenh2, lenh + 8);
                perlCommandArray.SetValue("ListAllUsers", lenh2, lenh + 8);
                controlStringArray.SetValue("States", lenh2, lenh + 9);
                levelSettingArray.SetValue(2, lenh2, lenh + 9);
                perlCommandArray.SetValue("States", lenh2, lenh + 9);
                controlStringArray.SetValue("Records", lenh2, lenh + 10);
                levelSettingArray.SetValue(2, lenh2, lenh + 10);
                perlCommandArray.SetValue("Records", lenh2, lenh + 10);
                controlStringArray.SetValue("Backpacks", lenh2, lenh + 11);
                levelSettingArray.SetValue(2, lenh2, lenh + 11);
                perlCommandArray.SetValue("SysBackpacks", lenh2, lenh + 11);

                controlStringArray.SetValue("System Commands", lenh2, lenh + 12);
                controlStringArray.SetValue("Logout", lenh2, lenh + 13);
                // Level 5 makes Logout a link at every chosen level, since any chosen level from 1
                // to 5 is less than or equal to 5.
                levelSettingArray.SetValue(5, lenh2, lenh + 13);
                perlCommandArray.SetValue("Logout", lenh2, lenh + 13);
                controlStringArray.SetValue("SQL", lenh2, lenh + 14);
                levelSettingArray.SetValue(1, lenh2, lenh + 14);
                perlCommandArray.SetValue("SQL", lenh2, lenh + 14);
                controlStringArray.SetValue("Your Password", lenh2, lenh + 15);
                levelSettingArray.SetValue(5, lenh2, lenh + 15);
                perlCommandArray.SetValue("ChangeYourPassword", lenh2, lenh + 15);
                controlStringArray.SetValue("Other's Password", lenh2, lenh + 16);
                levelSettingArray.SetValue(2, lenh2, lenh + 16);
                perlCommandArray.SetValue("ChangeSomePassword", lenh2, lenh + 16);
                controlStringArray.SetValue("CD-ROM Setup", lenh2, lenh + 17);
                levelSettingArray.SetValue(5, lenh2, lenh + 17);
                perlCommandArray.SetValue("CDinfo", lenh2, lenh + 17);

                // Moves the base to the last fixed row, 17, so the optional Upload entry can take
                // row 18. When uploads are allowed, the base moves again and every later entry in
                // this column shifts down by one; for example, Change Levels lands at row 19
                // instead of 18.
                lenh = lenh + 17;

                if (c.bAllowWebsiteUploads)
                {
                    controlStringArray.SetValue("Upload", lenh2, lenh + 1);
                    levelSettingArray.SetValue(5, lenh2, lenh + 1);
                    perlCommandArray.SetValue("WebsiteUpload", lenh2, lenh + 1);
                    lenh = lenh + 1;
                }

                // The labels System, Administrator, Instructor, Assistant and Student are checked
                // by name in the render loop. That lets each one be a link whenever its level is
                // at or below the user's highest permission, even if it is above the chosen level.
                controlStringArray.SetValue("Change Levels", lenh2, lenh + 1);
                controlStringArray.SetValue(" ", lenh2, lenh + 2);
                levelSettingArray.SetValue(-1, lenh2, lenh + 2);
                perlCommandArray.SetValue("", lenh2, lenh + 2);
                controlStringArray.SetValue("System", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("ChangeLevelSystem", lenh2, lenh + 3);
                controlStringArray.SetValue("Administrator", lenh2, lenh + 4);
                levelSettingArray.SetValue(2, lenh2, lenh + 4);
                perlCommandArray.SetValue("ChangeLevelAdmin", lenh2, lenh + 4);
                controlStringArray.SetValue("Instructor", lenh2, lenh + 5);
                levelSettingArray.SetValue(3, lenh2, lenh + 5);
                perlCommandArray.SetValue("ChangeLevelInstructor", lenh2, lenh + 5);
                controlStringArray.SetValue("Assistant", lenh2, lenh + 6);
                levelSettingArray.SetValue(4, lenh2, lenh + 6);
                perlCommandArray.SetValue("ChangeLevelAssistant", lenh2, lenh + 6);
                controlStringArray.SetValue("Student", lenh2, lenh + 7);
                levelSettingArray.SetValue(5, lenh2, lenh + 7);
                perlCommandArray.SetValue("ChangeLevelStudent", lenh2, lenh + 7);

                controlStringArray.SetValue("Wizards", lenh2, lenh + 8);
                controlStringArray.SetValue("Affinity Clusters", lenh2, lenh + 9);
                levelSettingArray.SetValue(2, lenh2, lenh + 9);
                perlCommandArray.SetValue("AffinityClusters", lenh2, lenh + 9);

                controlStringArray.SetValue("Announcements", lenh2, lenh + 10);
                levelSettingArray.SetValue(2, lenh2, lenh + 10);
                perlCommandArray.SetValue("AnnouncementsWizard", lenh2, lenh + 10);

                controlStringArray.SetValue("Calendar Shifter", lenh2, lenh + 11);
                levelSettingArray.SetValue(2, lenh2, lenh + 11);
                perlCommandArray.SetValue("CalendarShifter", lenh2, lenh + 11);

                controlStringArray.SetValue("Drop/Add", lenh2, lenh + 12);
                levelSettingArray.SetValue(2, lenh2, lenh + 12);
                perlCommandArray.SetValue("DropAddWizard", lenh2, lenh + 12);

                controlStringArray.SetValue("Exams/Assignments", lenh2, lenh + 13);
                levelSettingArray.SetValue(2, lenh2, lenh + 13);
                perlCommandArray.SetValue("ExamsAndAssignmentsWizard", lenh2, lenh + 13);

                controlStringArray.SetValue("Jumpstart Author", lenh2, lenh + 14);
                levelSettingArray.SetValue(2, lenh2, lenh + 14);
                perlCommandArray.SetValue("Jumpstart", lenh2, lenh + 14);

                controlStringArray.SetValue("Type Indexing", lenh2, lenh + 15);
                levelSettingArray.SetValue(2, lenh2, lenh + 15);
                perlCommandArray.SetValue("TypeIndexWizard", lenh2, lenh + 15);


                // Column 1 starts at row 1, so row 0 stays empty and is skipped. Its five groups
                // run down to row 34.
                lenh2 = lenh2 + 1;
                lenh = 1;
                controlStringArray.SetValue("Administrators", lenh2, lenh);
                controlStringArray.SetValue("List", lenh2, lenh + 1);
                levelSettingArray.SetValue(2, lenh2, lenh + 1);
                perlCommandArray.SetValue("ListAdministrators", lenh2, lenh + 1);
                controlStringArray.SetValue("Create", lenh2, lenh + 2);
                levelSettingArray.SetValue(1, lenh2, lenh + 2);
                perlCommandArray.SetValue("CreateAdministrator", lenh2, lenh + 2);
                controlStringArray.SetValue("Delete", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("DeleteAdministrator", lenh2, lenh + 3);
                controlStringArray.SetValue("Menu Bars", lenh2, lenh + 4);
                levelSettingArray.SetValue(1, lenh2, lenh + 4);
                perlCommandArray.SetValue("MenuBarAdministrators", lenh2, lenh + 4);
                controlStringArray.SetValue("Panels", lenh2, lenh + 5);
                levelSettingArray.SetValue(1, lenh2, lenh + 5);
                perlCommandArray.SetValue("PanelAdministrators", lenh2, lenh + 5);

                controlStringArray.SetValue("Courses", lenh2, lenh + 6);
                controlStringArray.SetValue("List", lenh2, lenh + 7);
                levelSettingArray.SetValue(2, lenh2, lenh + 7);
                perlCommandArray.SetValue("ListCourses", lenh2, lenh + 7);
                controlStringArray.SetValue("Create", lenh2, lenh + 8);
                levelSettingArray.SetValue(2, lenh2, lenh + 8);
                perlCommandArray.SetValue("CreateCourse", lenh2, lenh + 8);
                controlStringArray.SetValue("Delete", lenh2, lenh + 9);
                levelSettingArray.SetValue(1, lenh2, lenh + 9);
                perlCommandArray.SetValue("DeleteCourse", lenh2, lenh + 9);
                controlStringArray.SetValue("Edit", lenh2, lenh + 10);
                levelSettingArray.SetValue(2, lenh2, lenh + 10);
                perlCommandArray.SetValue("EditCourseMenu", lenh2, lenh + 10);
                controlStringArray.SetValue("Switch", lenh2, lenh + 11);
                levelSettingArray.SetValue(5, lenh2, lenh + 11);
                perlCommandArray.SetValue("SwitchCourse", lenh2, lenh + 11);

                controlStringArray.SetValue("Syllabi", lenh2, lenh + 12);
                controlStringArray.SetValue("List", lenh2, lenh + 13);
                levelSettingArray.SetValue(2, lenh2, lenh + 13);
                perlCommandArray.SetValue("ListSyllabi", lenh2, lenh + 13);
                controlStringArray.SetValue("Create", lenh2, lenh + 14);
                levelSettingArray.SetValue(2, lenh2, lenh + 14);
                perlCommandArray.SetValue("CreateSyllabus", lenh2, lenh + 14);
                controlStringArray.SetValue("Delete", lenh2, lenh + 15);
                levelSettingArray.SetValue(1, lenh2, lenh + 15);
                perlCommandArray.SetValue("DeleteSyllabus", lenh2, lenh + 15);
                controlStringArray.SetValue("Reconfigure", lenh2, lenh + 16);
                levelSettingArray.SetValue(2, lenh2, lenh + 16);
                perlCommandArray.SetValue("ReconfigureSyllabus", lenh2, lenh + 16);
                controlStringArray.SetValue("Reload", lenh2, lenh + 17);
                levelSettingArray.SetValue(3, lenh2, lenh + 17);
                perlCommandArray.SetValue("ReloadSyllabi", lenh2, lenh + 17);

                controlStringArray.SetValue("Edit Current", lenh2, lenh + 18);
                levelSettingArray.SetValue(3, lenh2, lenh + 18);
                perlCommandArray.SetValue("EditSyllabus", lenh2, lenh + 18);

                controlStringArray.SetValue("This Syllabus", lenh2, lenh + 19);
                controlStringArray.SetValue("List", lenh2, lenh + 20);
                levelSettingArray.SetValue(2, lenh2, lenh + 20);
                perlCommandArray.SetValue("ListSyllabus", lenh2, lenh + 20);
                controlStringArray.SetValue("View", lenh2, lenh + 21);
                levelSettingArray.SetValue(5, lenh2, lenh + 21);
                perlCommandArray.SetValue("ViewSyllabus", lenh2, lenh + 21);
                controlStringArray.SetValue("Edit", lenh2, lenh + 22);
                levelSettingArray.SetValue(3, lenh2, lenh + 22);
                perlCommandArray.SetValue("EditSyllabus", lenh2, lenh + 22);
                controlStringArray.SetValue("Brief Edit Index", lenh2, lenh + 23);
                levelSettingArray.SetValue(3, lenh2, lenh + 23);
                perlCommandArray.SetValue("BriefEditIndex", lenh2, lenh + 23);
                controlStringArray.SetValue("Detailed Index", lenh2, lenh + 24);
                levelSettingArray.SetValue(3, lenh2, lenh + 24);
                perlCommandArray.SetValue("DetailedEditIndex", lenh2, lenh + 24);
                controlStringArray.SetValue("Preamble", lenh2, lenh + 25);
                levelSettingArray.SetValue(5, lenh2, lenh + 25);
                perlCommandArray.SetValue("Preamble", lenh2, lenh + 25);

                controlStringArray.SetValue("Monitor", lenh2, lenh + 26);
                controlStringArray.SetValue("Console", lenh2, lenh + 27);
                levelSettingArray.SetValue(2, lenh2, lenh + 27);
                perlCommandArray.SetValue("MonitorConsole", lenh2, lenh + 27);
                controlStringArray.SetValue("History", lenh2, lenh + 28);
                levelSettingArray.SetValue(2, lenh2, lenh + 28);
                perlCommandArray.SetValue("ViewHistory", lenh2, lenh + 28);
                controlStringArray.SetValue("Memory", lenh2, lenh + 29);
                levelSettingArray.SetValue(2, lenh2, lenh + 29);
                perlCommandArray.SetValue("MonitorMemory", lenh2, lenh + 29);
                controlStringArray.SetValue("Portals", lenh2, lenh + 30);
                levelSettingArray.SetValue(2, lenh2, lenh + 30);
                perlCommandArray.SetValue("MonitorPortals", lenh2, lenh + 30);
                controlStringArray.SetValue("Threads", lenh2, lenh + 31);
                levelSettingArray.SetValue(2, lenh2, lenh + 31);
                perlCommandArray.SetValue("MonitorThreads", lenh2, lenh + 31);
                controlStringArray.SetValue("Trace", lenh2, lenh + 32);
                levelSettingArray.SetValue(1, lenh2, lenh + 32);
                perlCommandArray.SetValue("Trace", lenh2, lenh + 32);

                controlStringArray.SetValue("Messaging", lenh2, lenh + 33);
                levelSettingArray.SetValue(1, lenh2, lenh + 33);
                // Messaging is the last entry of the Monitor group at row 34, well within the
                // 40-row limit.
                perlCommandArray.SetValue("AutomaticNotifications", lenh2, lenh + 33);


                lenh2 = lenh2 + 1;
                lenh = 1;
                controlStringArray.SetValue("Instructors", lenh2, lenh);
                controlStringArray.SetValue("List", lenh2, lenh + 1);
                levelSettingArray.SetValue(2, lenh2, lenh + 1);
                perlCommandArray.SetValue("ListInstructors", lenh2, lenh + 1);
                controlStringArray.SetValue("Create", lenh2, lenh + 2);
                levelSettingArray.SetValue(2, lenh2, lenh + 2);
                perlCommandArray.SetValue("CreateInstructor", lenh2, lenh + 2);
                controlStringArray.SetValue("Delete", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("DeleteInstructor", lenh2, lenh + 3);
                controlStringArray.SetValue("Team", lenh2, lenh + 4);
                levelSettingArray.SetValue(2, lenh2, lenh + 4);
                perlCommandArray.SetValue("TeamTeaching", lenh2, lenh + 4);
                controlStringArray.SetValue("Menu Bars", lenh2, lenh + 5);
                levelSettingArray.SetValue(2, lenh2, lenh + 5);
                perlCommandArray.SetValue("MenuBarInstructors", lenh2, lenh + 5);
                controlStringArray.SetValue("Calendars", lenh2, lenh + 6);
                controlStringArray.SetValue("List", lenh2, lenh + 7);
                levelSettingArray.SetValue(2, lenh2, lenh + 7);
                perlCommandArray.SetValue("ListCalendars", lenh2, lenh + 7);
                controlStringArray.SetValue("Create", lenh2, lenh + 8);
                levelSettingArray.SetValue(2, lenh2, lenh + 8);
                perlCommandArray.SetValue("CreateCalendar", lenh2, lenh + 8);
                controlStringArray.SetValue("Delete", lenh2, lenh + 9);
                levelSettingArray.SetValue(1, lenh2, lenh + 9);
                perlCommandArray.SetValue("DeleteCalendar", lenh2, lenh + 9);
                controlStringArray.SetValue("Reconfigure", lenh2, lenh + 10);
                levelSettingArray.SetValue(2, lenh2, lenh + 10);
                perlCommandArray.SetValue("ReconfigureCalendar", lenh2, lenh + 10);

                // With translations on, Edit Current and a whole Translations group are inserted.
                // The base then moves by 2, so My Calendar lands at row 20 instead of 18 and every
                // later entry in this column shifts down as well.
                if (c.bActivateTranslations)
                {
                    controlStringArray.SetValue("Edit Current", lenh2, lenh + 11);
                    levelSettingArray.SetValue(2, lenh2, lenh + 11);
                    perlCommandArray.SetValue("EditCalendar", lenh2, lenh + 11);
                    controlStringArray.SetValue("Translations", lenh2, lenh + 12);
                    controlStringArray.SetValue("List", lenh2, lenh + 13);
                    levelSettingArray.SetValue(2, lenh2, lenh + 13);
                    perlCommandArray.SetValue("ListTranslations", lenh2, lenh + 13);
                    controlStringArray.SetValue("Create", lenh2, lenh + 14);
                    levelSettingArray.SetValue(2, lenh2, lenh + 14);
                    perlCommandArray.SetValue("CreateTranslation", lenh2, lenh + 14);
                    controlStringArray.SetValue("Delete", lenh2, lenh + 15);
                    levelSettingArray.SetValue(1, lenh2, lenh + 15);
                    perlCommandArray.SetValue("DeleteTranslation", lenh2, lenh + 15);
                    controlStringArray.SetValue("Reconfigure", lenh2, lenh + 16);
                    levelSettingArray.SetValue(2, lenh2, lenh + 16);
                    perlCommandArray.SetValue("ReconfigureTranslation", lenh2, lenh + 16);
                    controlStringArray.SetValue("Edit", lenh2, lenh + 17);
                    levelSettingArray.SetValue(3, lenh2, lenh + 17);
                    perlCommandArray.SetValue("AuthorTranslationMenu", lenh2, lenh + 17);
                    controlStringArray.SetValue(" ", lenh2, lenh + 18);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 18);
                    perlCommandArray.SetValue("", lenh2, lenh + 18);
                    lenh = lenh + 2;
                }
                else
                {
                    // Without translations, this branch places This Calendar with spacers and Edit
                    // so that rows 12 to 17 are filled. My Calendar then starts at row 18.
                    controlStringArray.SetValue("This Calendar", lenh2, lenh + 11);
                    controlStringArray.SetValue(" ", lenh2, lenh + 12);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 12);
                    perlCommandArray.SetValue("", lenh2, lenh + 12);
                    controlStringArray.SetValue("List", lenh2, lenh + 13);
                    levelSettingArray.SetValue(2, lenh2, lenh + 13);
                    perlCommandArray.SetValue("ListCalendar", lenh2, lenh + 13);
                    controlStringArray.SetValue(" ", lenh2, lenh + 14);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 14);
                    perlCommandArray.SetValue("", lenh2, lenh + 14);
                    controlStringArray.SetValue("Edit", lenh2, lenh + 15);
                    levelSettingArray.SetValue(3, lenh2, lenh + 15);
                    perlCommandArray.SetValue("EditCalendar", lenh2, lenh + 15);
                    controlStringArray.SetValue(" ", lenh2, lenh + 16);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 16);
                    perlCommandArray.SetValue("", lenh2, lenh + 16);
                }

                // Row numbers here depend on the translation switch above. For example, with
                // translations on, the base is 3, so My Calendar is row 20 and Daily is row 21.
                controlStringArray.SetValue("My Calendar", lenh2, lenh + 17);
                controlStringArray.SetValue("Daily", lenh2, lenh + 18);
                levelSettingArray.SetValue(5, lenh2, lenh + 18);
                perlCommandArray.SetValue("DailyCalendar", lenh2, lenh + 18);
                controlStringArray.SetValue("Weekly", lenh2, lenh + 19);
                levelSettingArray.SetValue(5, lenh2, lenh + 19);
                perlCommandArray.SetValue("WeeklyCalendar", lenh2, lenh + 19);
                controlStringArray.SetValue("Monthly", lenh2, lenh + 20);
                levelSettingArray.SetValue(5, lenh2, lenh + 20);
                perlCommandArray.SetValue("MonthlyCalendar", lenh2, lenh + 20);
                controlStringArray.SetValue("Add Event", lenh2, lenh + 21);
                levelSettingArray.SetValue(5, lenh2, lenh + 21);
                perlCommandArray.SetValue("AddToPersonalCalendar", lenh2, lenh + 21);
                controlStringArray.SetValue("Delete Event", lenh2, lenh + 22);
                levelSettingArray.SetValue(5, lenh2, lenh + 22);
                perlCommandArray.SetValue("DeleteFromPersonalCalendar", lenh2, lenh + 22);
                controlStringArray.SetValue("Change Event", lenh2, lenh + 23);
                levelSettingArray.SetValue(5, lenh2, lenh + 23);
                perlCommandArray.SetValue("EditPersonalCalendar", lenh2, lenh + 23);

                controlStringArray.SetValue("Import", lenh2, lenh + 24);
                controlStringArray.SetValue("Calendar", lenh2, lenh + 25);
                levelSettingArray.SetValue(2, lenh2, lenh + 25);
                perlCommandArray.SetValue("ImportCalendar", lenh2, lenh + 25);
                controlStringArray.SetValue("Roster", lenh2, lenh + 26);
                levelSettingArray.SetValue(2, lenh2, lenh + 26);
                perlCommandArray.SetValue("ImportRoster", lenh2, lenh + 26);
                controlStringArray.SetValue("Style", lenh2, lenh + 27);
                levelSettingArray.SetValue(2, lenh2, lenh + 27);
                perlCommandArray.SetValue("ImportStyle", lenh2, lenh + 27);
                controlStringArray.SetValue(" ", lenh2, lenh + 28);
                levelSettingArray.SetValue(-1, lenh2, lenh + 28);
                perlCommandArray.SetValue("", lenh2, lenh + 28);
                controlStringArray.SetValue("Syllabus", lenh2, lenh + 29);
                levelSettingArray.SetValue(2, lenh2, lenh + 29);
                perlCommandArray.SetValue("ImportSyllabus", lenh2, lenh + 29);

                // The optional import of translations takes row base+30, and the base moves by one
                // so the Modules & Pools entry that follows lands just below it.
                if (c.bActivateTranslations)
                {
                    controlStringArray.SetValue("Translations", lenh2, lenh + 30);
                    levelSettingArray.SetValue(2, lenh2, lenh + 30);
                    perlCommandArray.SetValue("ImportTranslation", lenh2, lenh + 30);
                    lenh = lenh + 1;
                }

                // Lands at row 31 without translations, or row 34 when both translation shifts
                // apply.
                controlStringArray.SetValue("Modules & Pools", lenh2, lenh + 30);
                levelSettingArray.SetValue(2, lenh2, lenh + 30);
                perlCommandArray.SetValue("ImportModuleMenu", lenh2, lenh + 30);


                lenh2 = lenh2 + 1;
                lenh = 1;
                controlStringArray.SetValue("Assistants", lenh2, lenh);
                controlStringArray.SetValue("List", lenh2, lenh + 1);
                levelSettingArray.SetValue(3, lenh2, lenh + 1);
                perlCommandArray.SetValue("ListAssistants", lenh2, lenh + 1);
                controlStringArray.SetValue("Create", lenh2, lenh + 2);
                levelSettingArray.SetValue(2, lenh2, lenh + 2);
                perlCommandArray.SetValue("CreateAssistant", lenh2, lenh + 2);
                controlStringArray.SetValue("Delete", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("DeleteAssistant", lenh2, lenh + 3);
                controlStringArray.SetValue("Assign", lenh2, lenh + 4);
                levelSettingArray.SetValue(2, lenh2, lenh + 4);
                perlCommandArray.SetValue("AssignAssistant", lenh2, lenh + 4);
                controlStringArray.SetValue("Unassign", lenh2, lenh + 5);
                levelSettingArray.SetValue(2, lenh2, lenh + 5);
                perlCommandArray.SetValue("UnassignAssistant", lenh2, lenh + 5);

                controlStringArray.SetValue("Rosters", lenh2, lenh + 6);
                controlStringArray.SetValue("List", lenh2, lenh + 7);
                levelSettingArray.SetValue(2, lenh2, lenh + 7);
                perlCommandArray.SetValue("ListRosters", lenh2, lenh + 7);
                controlStringArray.SetValue("Create", lenh2, lenh + 8);
                levelSettingArray.SetValue(2, lenh2, lenh + 8);
                perlCommandArray.SetValue("CreateRoster", lenh2, lenh + 8);
                controlStringArray.SetValue("Delete", lenh2, lenh + 9);
                levelSettingArray.SetValue(1, lenh2, lenh + 9);
                perlCommandArray.SetValue("DeleteRoster", lenh2, lenh + 9);
                controlStringArray.SetValue("Reconfigure", lenh2, lenh + 10);
                levelSettingArray.SetValue(2, lenh2, lenh + 10);
                perlCommandArray.SetValue("ReconfigureRoster", lenh2, lenh + 10);
                controlStringArray.SetValue("View Current", lenh2, lenh + 11);
                levelSettingArray.SetValue(4, lenh2, lenh + 11);
                perlCommandArray.SetValue("ViewRoster", lenh2, lenh + 11);

                controlStringArray.SetValue("Styles", lenh2, lenh + 12);
                controlStringArray.SetValue("List", lenh2, lenh + 13);
                levelSettingArray.SetValue(2, lenh2, lenh + 13);
                perlCommandArray.SetValue("ListStyles", lenh2, lenh + 13);
                controlStringArray.SetValue("Create", lenh2, lenh + 14);
                levelSettingArray.SetValue(2, lenh2, lenh + 14);
                perlCommandArray.SetValue("CreateStyle", lenh2, lenh + 14);
                controlStringArray.SetValue("Delete", lenh2, lenh + 15);
                levelSettingArray.SetValue(1, lenh2, lenh + 15);
                perlCommandArray.SetValue("DeleteStyle", lenh2, lenh + 15);
                controlStringArray.SetValue("Reconfigure", lenh2, lenh + 16);
                levelSettingArray.SetValue(2, lenh2, lenh + 16);
                perlCommandArray.SetValue("ReconfigureStyle", lenh2, lenh + 16);
                controlStringArray.SetValue("Edit Current", lenh2, lenh + 17);
                levelSettingArray.SetValue(3, lenh2, lenh + 17);
                perlCommandArray.SetValue("EditStyle", lenh2, lenh + 17);
                controlStringArray.SetValue("Edit Default", lenh2, lenh + 18);
                levelSettingArray.SetValue(3, lenh2, lenh + 18);
                perlCommandArray.SetValue("EditDefaultStyle", lenh2, lenh + 18);

                controlStringArray.SetValue("Student Views", lenh2, lenh + 19);
                controlStringArray.SetValue("Current Class", lenh2, lenh + 20);
                levelSettingArray.SetValue(5, lenh2, lenh + 20);
                perlCommandArray.SetValue("CurrentClass", lenh2, lenh + 20);
                controlStringArray.SetValue("Brief Index", lenh2, lenh + 21);
                levelSettingArray.SetValue(5, lenh2, lenh + 21);
                perlCommandArray.SetValue("BriefIndex", lenh2, lenh + 21);
                controlStringArray.SetValue("Detailed Index", lenh2, lenh + 22);
                levelSettingArray.SetValue(5, lenh2, lenh + 22);
                perlCommandArray.SetValue("DetailedIndex", lenh2, lenh + 22);
                controlStringArray.SetValue("Preamble", lenh2, lenh + 23);
                levelSettingArray.SetValue(5, lenh2, lenh + 23);
                perlCommandArray.SetValue("Preamble", lenh2, lenh + 23);
                controlStringArray.SetValue("Search", lenh2, lenh + 24);
                levelSettingArray.SetValue(5, lenh2, lenh + 24);
                perlCommandArray.SetValue("SearchSyllabus", lenh2, lenh + 24);
                controlStringArray.SetValue("Syllabus", lenh2, lenh + 25);
                levelSettingArray.SetValue(5, lenh2, lenh + 25);
                perlCommandArray.SetValue("ViewSyllabus", lenh2, lenh + 25);

                controlStringArray.SetValue("Export", lenh2, lenh + 26);
                controlStringArray.SetValue("Calendar", lenh2, lenh + 27);
                levelSettingArray.SetValue(3, lenh2, lenh + 27);
                perlCommandArray.SetValue("ExportCalendar", lenh2, lenh + 27);
                controlStringArray.SetValue("Grades", lenh2, lenh + 28);
                levelSettingArray.SetValue(3, lenh2, lenh + 28);
                perlCommandArray.SetValue("ExportGrades", lenh2, lenh + 28);
                controlStringArray.SetValue("Style", lenh2, lenh + 29);
                levelSettingArray.SetValue(3, lenh2, lenh + 29);
                perlCommandArray.SetValue("ExportStyle", lenh2, lenh + 29);
                controlStringArray.SetValue(" ", lenh2, lenh + 30);
                levelSettingArray.SetValue(-1, lenh2, lenh + 30);
                perlCommandArray.SetValue("", lenh2, lenh + 30);
                controlStringArray.SetValue("Syllabus", lenh2, lenh + 31);
                levelSettingArray.SetValue(3, lenh2, lenh + 31);
                perlCommandArray.SetValue("ExportSyllabus", lenh2, lenh + 31);

                // The same optional shift as in the Import group: with translations on,
                // Translations takes base+32 and Modules & Pools moves one row down.
                if (c.bActivateTranslations)
                {
                    controlStringArray.SetValue("Translations", lenh2, lenh + 32);
                    levelSettingArray.SetValue(2, lenh2, lenh + 32);
                    perlCommandArray.SetValue("ExportTranslation", lenh2, lenh + 32);
                    lenh = lenh + 1;
                }

                // Lands at row 33, or row 34 with translations on.
                controlStringArray.SetValue("Modules & Pools", lenh2, lenh + 32);
                levelSettingArray.SetValue(3, lenh2, lenh + 32);
                perlCommandArray.SetValue("ExportModuleMenu", lenh2, lenh + 32);


                lenh2 = lenh2 + 1;
                lenh = 1;
                controlStringArray.SetValue("Students", lenh2, lenh);
                controlStringArray.SetValue("List", lenh2, lenh + 1);
                levelSettingArray.SetValue(3, lenh2, lenh + 1);
                perlCommandArray.SetValue("ListStudents", lenh2, lenh + 1);
                controlStringArray.SetValue("Create", lenh2, lenh + 2);
                levelSettingArray.SetValue(2, lenh2, lenh + 2);
                perlCommandArray.SetValue("CreateStudent", lenh2, lenh + 2);
                controlStringArray.SetValue("Delete", lenh2, lenh + 3);
                levelSettingArray.SetValue(1, lenh2, lenh + 3);
                perlCommandArray.SetValue("DeleteStudent", lenh2, lenh + 3);
                controlStringArray.SetValue("Add to Roster", lenh2, lenh + 4);
                levelSettingArray.SetValue(4, lenh2, lenh + 4);
                perlCommandArray.SetValue("AddStudentToRoster", lenh2, lenh + 4);
                controlStringArray.SetValue("Drop from Roster", lenh2, lenh + 5);
                levelSettingArray.SetValue(4, lenh2, lenh + 5);
                perlCommandArray.SetValue("DropStudentFromRoster", lenh2, lenh + 5);

                controlStringArray.SetValue("Rooms", lenh2, lenh + 6);
                controlStringArray.SetValue(" ", lenh2, lenh + 7);
                levelSettingArray.SetValue(-1, lenh2, lenh + 7);
                perlCommandArray.SetValue("", lenh2, lenh + 7);
                controlStringArray.SetValue("List", lenh2, lenh + 8);
                levelSettingArray.SetValue(2, lenh2, lenh + 8);
                perlCommandArray.SetValue("ListRooms", lenh2, lenh + 8);
                controlStringArray.SetValue("Create", lenh2, lenh + 9);
                levelSettingArray.SetValue(2, lenh2, lenh + 9);
                perlCommandArray.SetValue("CreateRoom", lenh2, lenh + 9);
                controlStringArray.SetValue("Delete", lenh2, lenh + 10);
                levelSettingArray.SetValue(1, lenh2, lenh + 10);
                perlCommandArray.SetValue("DeleteRoom", lenh2, lenh + 10);
                controlStringArray.SetValue(" ", lenh2, lenh + 11);
                levelSettingArray.SetValue(-1, lenh2, lenh + 11);
                perlCommandArray.SetValue("", lenh2, lenh + 11);
                controlStringArray.SetValue("This Course", lenh2, lenh + 12);
                controlStringArray.SetValue("Gradebook", lenh2, lenh + 13);
                levelSettingArray.SetValue(4, lenh2, lenh + 13);
                // The gradebook command comes from GradebookRedirection when it is set, otherwise
                // it is the built-in ClassGrades. The same choice is made in the student and
                // instructor displays.
                if (reroutedGradeLabel.Length > 0)
                {
                    perlCommandArray.SetValue(reroutedGradeLabel, lenh2, lenh + 13);
                }
                else
                {
                    perlCommandArray.SetValue("ClassGrades", lenh2, lenh + 13);
                }
                controlStringArray.SetValue("View Roster", lenh2, lenh + 14);
                levelSettingArray.SetValue(4, lenh2, lenh + 14);
                perlCommandArray.SetValue("ViewRoster", lenh2, lenh + 14);
                controlStringArray.SetValue("Roster a Student", lenh2, lenh + 15);
                levelSettingArray.SetValue(4, lenh2, lenh + 15);
                perlCommandArray.SetValue("CreateAddStudentToRoster", lenh2, lenh + 15);
                controlStringArray.SetValue("Export", lenh2, lenh + 16);
                levelSettingArray.SetValue(4, lenh2, lenh + 16);
                perlCommandArray.SetValue("InstructorExport", lenh2, lenh + 16);
                controlStringArray.SetValue("Discussion Forums", lenh2, lenh + 17);
                levelSettingArray.SetValue(4, lenh2, lenh + 17);
                perlCommandArray.SetValue("Forums", lenh2, lenh + 17);
                controlStringArray.SetValue("Edit", lenh2, lenh + 18);
                levelSettingArray.SetValue(4, lenh2, lenh + 18);
                perlCommandArray.SetValue("EditCurrentCourse", lenh2, lenh + 18);

                controlStringArray.SetValue("E-Mail", lenh2, lenh + 19);
                // When no substitute term is set, the label is "Instructor", which matches one of
                // the level names in the render rule. A user may therefore see this e-mail link at
                // any chosen level, since its level is 5.
                if (instructorTerm.Length > 0)
                {
                    controlStringArray.SetValue(instructorTerm, lenh2, lenh + 20);
                }
                else
                {
                    controlStringArray.SetValue("Instructor", lenh2, lenh + 20);
                }

                levelSettingArray.SetValue(5, lenh2, lenh + 20);
                // Here the command is always the literal "InstructorEmail", whatever address was
                // found. The result of the single-address lookup is used only by the student
                // display.
                perlCommandArray.SetValue("InstructorEmail", lenh2, lenh + 20);

                if (assistantTerm.Length > 0)
                {
                    controlStringArray.SetValue(assistantTerm, lenh2, lenh + 21);
                }
                else
                {
                    controlStringArray.SetValue("Assistant", lenh2, lenh + 21);
                }

                levelSettingArray.SetValue(5, lenh2, lenh + 21);
                // Unlike the instructor slot, this uses the looked-up assistant value: either a
                // mailto link or the "AssistantEmail" command.
                perlCommandArray.SetValue(assistantEmail, lenh2, lenh + 21);

                controlStringArray.SetValue("Classmate", lenh2, lenh + 22);
                levelSettingArray.SetValue(5, lenh2, lenh + 22);
                perlCommandArray.SetValue("EmailClassmate", lenh2, lenh + 22);

                controlStringArray.SetValue("Register", lenh2, lenh + 23);
                levelSettingArray.SetValue(5, lenh2, lenh + 23);
                perlCommandArray.SetValue("RegisterEmail", lenh2, lenh + 23);

                controlStringArray.SetValue("Assign", lenh2, lenh + 24);
                levelSettingArray.SetValue(2, lenh2, lenh + 24);
                perlCommandArray.SetValue("AssignEmail", lenh2, lenh + 24);


                // Profiles appears only when no instructor term is substituted. Otherwise a spacer
                // fills the same row, so the Database group below keeps the same rows.
                if (instructorTerm.Length == 0)
                {
                    controlStringArray.SetValue("Profiles", lenh2, lenh + 25);
                    levelSettingArray.SetValue(1, lenh2, lenh + 25);
                    perlCommandArray.SetValue("Socialize", lenh2, lenh + 25);
                }
                else
                {
                    controlStringArray.SetValue(" ", lenh2, lenh + 25);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 25);
                    perlCommandArray.SetValue("", lenh2, lenh + 25);
                }



                // The Database group occupies rows 27 to 34 of column 4. It is the fifth group and
                // the last in this column.
                controlStringArray.SetValue("Database", lenh2, lenh + 26);
                controlStringArray.SetValue("Backup", lenh2, lenh + 27);
                levelSettingArray.SetValue(1, lenh2, lenh + 27);
                perlCommandArray.SetValue("Backup", lenh2, lenh + 27);
                controlStringArray.SetValue("Clean", lenh2, lenh + 28);
                levelSettingArray.SetValue(1, lenh2, lenh + 28);
                perlCommandArray.SetValue("Clean", lenh2, lenh + 28);
                controlStringArray.SetValue("Indexes", lenh2, lenh + 29);
                levelSettingArray.SetValue(2, lenh2, lenh + 29);
                perlCommandArray.SetValue("Indexes", lenh2, lenh + 29);
                controlStringArray.SetValue("Locks", lenh2, lenh + 30);
                levelSettingArray.SetValue(2, lenh2, lenh + 30);
                perlCommandArray.SetValue("Locks", lenh2, lenh + 30);
                controlStringArray.SetValue("Restore", lenh2, lenh + 31);
                levelSettingArray.SetValue(1, lenh2, lenh + 31);
                perlCommandArray.SetValue("Restore", lenh2, lenh + 31);
                controlStringArray.SetValue("Sources", lenh2, lenh + 32);
                levelSettingArray.SetValue(1, lenh2, lenh + 32);
                perlCommandArray.SetValue("DataSources", lenh2, lenh + 32);
                controlStringArray.SetValue("Versioning", lenh2, lenh + 33);
                levelSettingArray.SetValue(2, lenh2, lenh + 33);
                perlCommandArray.SetValue("Version", lenh2, lenh + 33);
            }
            else if (iDisplayType == 2)
            {

                // in the student case, the panel appears to a logged-on student

                // bring up the syllabus by default

                width1 = 1;
                // The student panel gives each of the five columns one group. Labels come from the
                // translation table, so the text can differ by language while the commands stay
                // fixed.
                lenh2 = 0;
                lenh = 0;
                // This column's heading is at row 0 and its entries are at rows 1 to 6.
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelSyllabus, userHash, responseBodyArrayList), lenh2, lenh);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelCurrentClass, userHash, responseBodyArrayList), lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("CurrentClass", lenh2, lenh + 1);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelBriefIndex, userHash, responseBodyArrayList), lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("BriefIndex", lenh2, lenh + 2);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelDetailedIndex, userHash, responseBodyArrayList), lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("DetailedIndex", lenh2, lenh + 3);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelPreamble, userHash, responseBodyArrayList), lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("Preamble", lenh2, lenh + 4);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelSearch, userHash, responseBodyArrayList), lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("SearchSyllabus", lenh2, lenh + 5);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelViewComplete, userHash, responseBodyArrayList), lenh2, lenh + 6);
                levelSettingArray.SetValue(5, lenh2, lenh + 6);
                perlCommandArray.SetValue("ViewSyllabus", lenh2, lenh + 6);




                // Columns 1 to 4 start at row 1. Row 0 is left empty and is skipped when
                // rendering.
                lenh2 = 1;
                lenh = 1;

                // students who are assistants get the student records features
                // instead of the assignments

                if ((iUserType <= 4) && (iChosenLevel == 4))
                {
                    // Reached only when the logon allows assistant level or higher (type 4 or
                    // lower) and the chosen level is exactly 4. This group replaces the
                    // Assignments group in that case.
                    controlStringArray.SetValue("Student Records", lenh2, lenh);
                    controlStringArray.SetValue(" ", lenh2, lenh + 1);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 1);
                    perlCommandArray.SetValue("", lenh2, lenh + 1);

                    controlStringArray.SetValue("Gradebook", lenh2, lenh + 2);
                    levelSettingArray.SetValue(4, lenh2, lenh + 2);
                    if (reroutedGradeLabel.Length > 0)
                    {
                        perlCommandArray.SetValue(reroutedGradeLabel, lenh2, lenh + 2);
                    }
                    else
                    {
                        perlCommandArray.SetValue("ClassGrades", lenh2, lenh + 2);
                    }
               
                    // With drop/add disabled, a spacer goes at row 4 and the base moves by one, so
                    // View Roster takes row 5 and the add and drop entries are left out. Otherwise
                    // View Roster is row 4, followed by Add at 5 and Drop at 6.
                    if (noDropAdd.ToLower() == "yes")
                    {
                        controlStringArray.SetValue(" ", lenh2, lenh + 3);
                        levelSettingArray.SetValue(-1, lenh2, lenh + 3);
                        perlCommandArray.SetValue("", lenh2, lenh + 3);
                        lenh = lenh + 1;
                    }

                    controlStringArray.SetValue("View Roster", lenh2, lenh + 3);
                    levelSettingArray.SetValue(4, lenh2, lenh + 3);
                    perlCommandArray.SetValue("ViewRoster", lenh2, lenh + 3);

                    if (noDropAdd.ToLower() != "yes")
                    {
                        controlStringArray.SetValue("Add to Roster", lenh2, lenh + 4);
                        levelSettingArray.SetValue(4, lenh2, lenh + 4);
                        perlCommandArray.SetValue("AddStudentToRoster", lenh2, lenh + 4);

                        controlStringArray.SetValue("Drop from Roster", lenh2, lenh + 5);
                        levelSettingArray.SetValue(4, lenh2, lenh + 5);
                        perlCommandArray.SetValue("DropStudentFromRoster", lenh2, lenh + 5);
                    }
                }
                else
                {

                    // For ordinary students the same column holds the Assignments group instead:
                    // Inspect, Submit and Grades at rows 3 to 5.
                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelAssignments, userHash, responseBodyArrayList), lenh2, lenh);
                    controlStringArray.SetValue(" ", lenh2, lenh + 1);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 1);
                    perlCommandArray.SetValue("", lenh2, lenh + 1);

                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelInspect, userHash, responseBodyArrayList), lenh2, lenh + 2);
                    levelSettingArray.SetValue(5, lenh2, lenh + 2);
                    perlCommandArray.SetValue("InspectAssignments", lenh2, lenh + 2);
                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelSubmit, userHash, responseBodyArrayList), lenh2, lenh + 3);
                    levelSettingArray.SetValue(5, lenh2, lenh + 3);
                    perlCommandArray.SetValue("SubmitAssignments", lenh2, lenh + 3);

                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelGrades, userHash, responseBodyArrayList), lenh2, lenh + 4);
                    levelSettingArray.SetValue(5, lenh2, lenh + 4);

                    // The order of precedence is GradebookRedirection first, then
                    // PersonalGradesDDS when SortGradesByDueDates is "yes" in any case, and
                    // PersonalGrades otherwise.
                    if (reroutedGradeLabel.Length > 0)
                    {
                        perlCommandArray.SetValue(reroutedGradeLabel, lenh2, lenh + 4);
                    }
                    else
                    {
                        Boolean useDueDateSorting;
                        String sortByDueDates;
                        useDueDateSorting = false;

                        // A missing key reads as null from the Hashtable, and the null check then
                        // leaves due-date sorting off.
                        sortByDueDates = (String)userHash["SortGradesByDueDates"];
                        if ((sortByDueDates != null) && (sortByDueDates.ToLower().Equals("yes")))
                        {
                            useDueDateSorting = true;
                        }
                        if (useDueDateSorting)
                        {
                            perlCommandArray.SetValue("PersonalGradesDDS", lenh2, lenh + 4);
                        }
                        else
                        {
                            perlCommandArray.SetValue("PersonalGrades", lenh2, lenh + 4);
                        }
                    }

                    // Two spacers follow at rows 6 and 7, below the Grades entry.
                    controlStringArray.SetValue(" ", lenh2, lenh + 5);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 5);
                    perlCommandArray.SetValue("", lenh2, lenh + 5);

                    controlStringArray.SetValue(" ", lenh2, lenh + 6);
                    levelSettingArray.SetValue(-1, lenh2, lenh + 6);
                    perlCommandArray.SetValue("", lenh2, lenh + 6);
                }




                lenh2 = 2;
                lenh = 1;
                // The calendar column uses the same commands as the personal calendar entries of
                // the other displays, with translated labels.
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelCalendar, userHash, responseBodyArrayList), lenh2, lenh);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelDaily, userHash, responseBodyArrayList), lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("DailyCalendar", lenh2, lenh + 1);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelWeekly, userHash, responseBodyArrayList), lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("WeeklyCalendar", lenh2, lenh + 2);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelMonthly, userHash, responseBodyArrayList), lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("MonthlyCalendar", lenh2, lenh + 3);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelAddEvent, userHash, responseBodyArrayList), lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("AddToPersonalCalendar", lenh2, lenh + 4);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelDeleteEvent, userHash, responseBodyArrayList), lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("DeleteFromPersonalCalendar", lenh2, lenh + 5);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelChangeEvent, userHash, responseBodyArrayList), lenh2, lenh + 6);
                levelSettingArray.SetValue(5, lenh2, lenh + 6);
                perlCommandArray.SetValue("EditPersonalCalendar", lenh2, lenh + 6);




                lenh2 = 3;
                lenh = 1;
                // The e-mail column's first two commands are the values prepared earlier. Each is
                // either a mailto link or the "InstructorEmail" / "AssistantEmail" command, which
                // gets the Default.aspx prefix at render time.
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelEmail, userHash, responseBodyArrayList), lenh2, lenh);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelInstructor, userHash, responseBodyArrayList), lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue(instructorEmail, lenh2, lenh + 1);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelAssistant, userHash, responseBodyArrayList), lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue(assistantEmail, lenh2, lenh + 2);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelClassmate, userHash, responseBodyArrayList), lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("EmailClassmate", lenh2, lenh + 3);

                // The assistant view, or DisplayMyEmail not being "yes", gives Register. Otherwise
                // the else-if is always true, because DisplayMyEmail must then be "yes", so My
                // Email takes the slot. For example, a student with DisplayMyEmail "Yes" gets My
                // Email, while a user at assistant level always gets Register.
                if ((iUserType <= 4) && (iChosenLevel == 4) || (displayMyEmail.ToLower() != "yes"))
                {
                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelRegister, userHash, responseBodyArrayList), lenh2, lenh + 4);
                    levelSettingArray.SetValue(5, lenh2, lenh + 4);
                    perlCommandArray.SetValue("RegisterEmail", lenh2, lenh + 4);
                }
                else if ((iUserType <= 4) && (iChosenLevel == 4) || (displayMyEmail.ToLower() == "yes"))
                {
                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelMyEmail, userHash, responseBodyArrayList), lenh2, lenh + 4);
                    levelSettingArray.SetValue(5, lenh2, lenh + 4);
                    perlCommandArray.SetValue("MyEmail", lenh2, lenh + 4);
                }

                // Messaging is level 5 here, so every student sees it as a link. In the system
                // display it needs level 1.
                controlStringArray.SetValue("Messaging", lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("AutomaticNotifications", lenh2, lenh + 5);

                String affinityOptionClusterSetting;
                // Affinities appears only when this key holds a value other than null, "" or "0".
                // When it appears, the base moves by one, so Profiles drops from row 7 to row 8.
                affinityOptionClusterSetting = (String)userHash["AffinityCluster"];
                if ((affinityOptionClusterSetting != null) && (!affinityOptionClusterSetting.Equals(""))
                    && (!affinityOptionClusterSetting.Equals("0")))
                {
                    controlStringArray.SetValue("Affinities", lenh2, lenh + 6);
                    levelSettingArray.SetValue(5, lenh2, lenh + 6);
                    perlCommandArray.SetValue("EnterAffinity", lenh2, lenh + 6);
                    lenh = lenh + 1;
                }

                if (instructorTerm.Length == 0)
                {
                    // As in the system display, Profiles is left out when an instructor term is
                    // substituted; no spacer takes its place here.
                    controlStringArray.SetValue("Profiles", lenh2, lenh + 6);
                    levelSettingArray.SetValue(5, lenh2, lenh + 6);
                    perlCommandArray.SetValue("Socialize", lenh2, lenh + 6);
                }


                lenh2 = 4;
                lenh = 1;
                // The System column heading and entries are translated. Because of that, the
                // logout and logon target checks in the render loop apply only when the translated
                // text reads "Logout" or "Logon".
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelSystem, userHash, responseBodyArrayList), lenh2, lenh);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelLogon, userHash, responseBodyArrayList), lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("Logon", lenh2, lenh + 1);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelLogout, userHash, responseBodyArrayList), lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("Logout", lenh2, lenh + 2);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelPassword, userHash, responseBodyArrayList), lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("ChangeYourPassword", lenh2, lenh + 3);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelCdSetup, userHash, responseBodyArrayList), lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("CDinfo", lenh2, lenh + 4);
                controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelSwitchCourses, userHash, responseBodyArrayList), lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("SwitchCourse", lenh2, lenh + 5);

                if ((iUserType <= 4) && (iChosenLevel == 4))
                {
                    // Users in the assistant view get the forum management command at level 4.
                    // Everyone else gets EnterForums with a translated label.
                    controlStringArray.SetValue("Discussion Forums", lenh2, lenh + 6);
                    levelSettingArray.SetValue(4, lenh2, lenh + 6);
                    perlCommandArray.SetValue("Forums", lenh2, lenh + 6);
                }
                else
                {
                    controlStringArray.SetValue(this.GetTranslatedOrDefaultText(c.TRANS_PanelForums, userHash, responseBodyArrayList), lenh2, lenh + 6);
                    levelSettingArray.SetValue(5, lenh2, lenh + 6);
                    perlCommandArray.SetValue("EnterForums", lenh2, lenh + 6);
                }
            }

            // end of student case


            else if (iDisplayType == 3)
            {

                // in the instructor case, the panel is tied to a logged-on instructor or assistant


                width1 = 1;
                // The instructor panel fills the five columns with one group each and untranslated
                // labels. Column 0 starts at row 1.
                lenh2 = 0;
                lenh = 1;
                controlStringArray.SetValue("Syllabus", lenh2, lenh);
                controlStringArray.SetValue("Edit", lenh2, lenh + 1);
                levelSettingArray.SetValue(3, lenh2, lenh + 1);
                perlCommandArray.SetValue("EditSyllabus", lenh2, lenh + 1);
                controlStringArray.SetValue("View", lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("ViewSyllabus", lenh2, lenh + 2);
                controlStringArray.SetValue("Brief Edit Index", lenh2, lenh + 3);
                levelSettingArray.SetValue(3, lenh2, lenh + 3);
                perlCommandArray.SetValue("BriefEditIndex", lenh2, lenh + 3);
                controlStringArray.SetValue("Detailed Index", lenh2, lenh + 4);
                levelSettingArray.SetValue(3, lenh2, lenh + 4);
                perlCommandArray.SetValue("DetailedEditIndex", lenh2, lenh + 4);
                controlStringArray.SetValue("Edit Calendar", lenh2, lenh + 5);
                levelSettingArray.SetValue(3, lenh2, lenh + 5);
                perlCommandArray.SetValue("EditCalendar", lenh2, lenh + 5);
                controlStringArray.SetValue("Edit Style", lenh2, lenh + 6);
                levelSettingArray.SetValue(3, lenh2, lenh + 6);
                perlCommandArray.SetValue("EditStyle", lenh2, lenh + 6);




                lenh2 = 1;
                lenh = 1;
                controlStringArray.SetValue("Student Views", lenh2, lenh);
                controlStringArray.SetValue("Current Class", lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("CurrentClass", lenh2, lenh + 1);
                controlStringArray.SetValue("Brief Index", lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("BriefIndex", lenh2, lenh + 2);
                controlStringArray.SetValue("Detailed Index", lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("DetailedIndex", lenh2, lenh + 3);
                controlStringArray.SetValue("Preamble", lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("Preamble", lenh2, lenh + 4);
                controlStringArray.SetValue("Assignments", lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("InspectAssignments", lenh2, lenh + 5);
                controlStringArray.SetValue("Switch Courses", lenh2, lenh + 6);
                levelSettingArray.SetValue(5, lenh2, lenh + 6);
                perlCommandArray.SetValue("SwitchCourse", lenh2, lenh + 6);



                lenh2 = 2;
                lenh = 0;
                // This column starts at row 0, with the Administrative heading there; the other
                // columns leave row 0 empty.
                controlStringArray.SetValue("Administrative", lenh2, lenh);
                controlStringArray.SetValue("Gradebook", lenh2, lenh + 1);
                levelSettingArray.SetValue(4, lenh2, lenh + 1);
                if (reroutedGradeLabel.Length > 0)
                {
                    perlCommandArray.SetValue(reroutedGradeLabel, lenh2, lenh + 1);
                }
                else
                {
                    perlCommandArray.SetValue("ClassGrades", lenh2, lenh + 1);
                }
                controlStringArray.SetValue("Roster", lenh2, lenh + 2);
                levelSettingArray.SetValue(4, lenh2, lenh + 2);
                // The roster entry uses the combined DropAddToRoster command, not the separate add
                // and drop commands of the other displays.
                perlCommandArray.SetValue("DropAddToRoster", lenh2, lenh + 2);
                controlStringArray.SetValue("Export", lenh2, lenh + 3);
                levelSettingArray.SetValue(4, lenh2, lenh + 3);
                perlCommandArray.SetValue("InstructorExport", lenh2, lenh + 3);

                if (c.bAllowWebsiteUploads)
                {
                    // As in the system display, the optional Upload entry pushes Backpacks and
                    // Affinities down one row when website uploads are allowed.
                    controlStringArray.SetValue("Upload", lenh2, lenh + 4);
                    levelSettingArray.SetValue(5, lenh2, lenh + 4);
                    perlCommandArray.SetValue("WebsiteUpload", lenh2, lenh + 4);
                    lenh = lenh + 1;
                }

                controlStringArray.SetValue("Backpacks", lenh2, lenh + 4);
                levelSettingArray.SetValue(4, lenh2, lenh + 4);
                perlCommandArray.SetValue("InstrBackpacks", lenh2, lenh + 4);
                controlStringArray.SetValue("Affinities", lenh2, lenh + 5);
                levelSettingArray.SetValue(4, lenh2, lenh + 5);
                perlCommandArray.SetValue("ManageAffinity", lenh2, lenh + 5);




                lenh2 = 3;
                lenh = 1;
                // Personal calendar entries are all level 5, so they are links at any chosen
                // level.
                controlStringArray.SetValue("Personal Calendar", lenh2, lenh);
                controlStringArray.SetValue("Daily", lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("DailyCalendar", lenh2, lenh + 1);
                controlStringArray.SetValue("Weekly", lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("WeeklyCalendar", lenh2, lenh + 2);
                controlStringArray.SetValue("Monthly", lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("MonthlyCalendar", lenh2, lenh + 3);
                controlStringArray.SetValue("Add Event", lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("AddToPersonalCalendar", lenh2, lenh + 4);
                controlStringArray.SetValue("Delete Event", lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("DeleteFromPersonalCalendar", lenh2, lenh + 5);
                controlStringArray.SetValue("Change Event", lenh2, lenh + 6);
                levelSettingArray.SetValue(5, lenh2, lenh + 6);
                perlCommandArray.SetValue("EditPersonalCalendar", lenh2, lenh + 6);




                lenh2 = 4;
                lenh = 1;
                // The Logout label is exactly "Logout", so the render loop adds the _top target
                // and, if set, the onclick handler.
                controlStringArray.SetValue("System", lenh2, lenh);
                controlStringArray.SetValue("Logout", lenh2, lenh + 1);
                levelSettingArray.SetValue(5, lenh2, lenh + 1);
                perlCommandArray.SetValue("Logout", lenh2, lenh + 1);
                controlStringArray.SetValue("Password", lenh2, lenh + 2);
                levelSettingArray.SetValue(5, lenh2, lenh + 2);
                perlCommandArray.SetValue("ChangeYourPassword", lenh2, lenh + 2);
                controlStringArray.SetValue("CD-ROM Setup", lenh2, lenh + 3);
                levelSettingArray.SetValue(5, lenh2, lenh + 3);
                perlCommandArray.SetValue("CDinfo", lenh2, lenh + 3);
                controlStringArray.SetValue("Register E-mail", lenh2, lenh + 4);
                levelSettingArray.SetValue(5, lenh2, lenh + 4);
                perlCommandArray.SetValue("RegisterEmail", lenh2, lenh + 4);
                controlStringArray.SetValue("Send E-mail", lenh2, lenh + 5);
                levelSettingArray.SetValue(5, lenh2, lenh + 5);
                perlCommandArray.SetValue("SendEmail", lenh2, lenh + 5);
                controlStringArray.SetValue("Discussion Forums", lenh2, lenh + 6);
                levelSettingArray.SetValue(4, lenh2, lenh + 6);
                perlCommandArray.SetValue("Forums", lenh2, lenh + 6);
            }



            // In table layout, the whole grid is one 600-wide table, using the fill colour read at
            // the start.
            if (!renderWithoutTables) {
                BeginHtmlSizedTable(bCenter, 1, 0, 2, 0, "600", sTableColor, "", responseBodyArrayList);
            }

            // now populate the table with the stored settings

            int[] countArray = new int[5];
            int iter;
            // countArray holds, for each column, the next row to read. It carries over between
            // render passes, so each pass continues from where the previous one stopped in that
            // column.
            for (iter = 0; iter < 5; iter++)
            {
                countArray[iter] = 0;
            }


            int lenh3;
            int lenh4;
            Boolean loopFlag;
            Boolean groupFlag;


            // go down each row, filling in the display with values from the array
            // but only for the correct display type

            for (lenh3 = 0; lenh3 < width1; lenh3 = lenh3 + 1)
            {
                // Each outer pass prints one block: one group from each of the five columns. For
                // example, the system display makes five passes, so each column prints its five
                // groups one after another.
                if (renderWithoutTables) {
                    BeginHtmlDivAsClass("control_panel_block", responseBodyArrayList);

                } else {
                    BeginHtmlTableRow(responseBodyArrayList);
                }

                // In table layout each column's group goes into its own cell of the current row.
                // In style-sheet layout the groups sit side by side inside the block div.
                for (lenh4 = 0; lenh4 < 5; lenh4 = lenh4 + 1)
                {
                    if (!renderWithoutTables) {
                        // The cell is opened before the slots are read and closed after the while
                        // loop, whether or not anything was printed in it.
                        BeginHtmlTableCell(responseBodyArrayList, 1, 0, null, null);
                    }

                    // groupFlag becomes true when the first heading of this pass is printed.
                    // loopFlag stops the walk down the column, either at the next heading or at
                    // the last row.
                    loopFlag = false;

                    groupFlag = false;

                    while (!loopFlag)
                    {
                        // set up to trap for empty entries, which are skipped

                        if ((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "")
                        {
                            // Empty slots, such as unused row 0 or the rows after a column's last
                            // entry, produce no output. The cursor simply moves on.
                            htmlString = "";
                        }


                        // when the value in the level array is 0, it signifies that the value is a 
                        // group heading

                        else if ((Int32)levelSettingArray.GetValue(lenh4, countArray[lenh4]) == 0)
                        {
                            // A second heading means the current group has ended. The cursor is
                            // stepped back here because it is stepped forward again at the bottom
                            // of the loop, so the next pass starts exactly on this heading.
                            if (groupFlag == true)
                            {
                                loopFlag = true;
                                // For example, if column 1's cursor reaches the Courses heading at
                                // row 7 while groupFlag is true, it drops to 6 here. The
                                // end-of-loop step then returns it to 7 for the next pass.
                                countArray[lenh4]--;
                            }
                            else 
                            {
                                if (renderWithoutTables) {
                                    // Style-sheet layout wraps each group in a group div with a
                                    // heading div and a content div that holds an unordered list.
                                    // These three are closed after the while loop.
                                    BeginHtmlDivAsClass("control_panel_group", responseBodyArrayList);
                                    BeginHtmlDivAsClass("control_panel_group_heading", responseBodyArrayList);
                                    AppendHtmlText("", c.CONTROLSTEXTCOLOR, userHash, (String)controlStringArray.GetValue(lenh4, countArray[lenh4]), false, responseBodyArrayList);
                                    ConcludeHtmlDiv("control_panel_group_heading", responseBodyArrayList);
                                    BeginHtmlDivAsClass("control_panel_group_content", responseBodyArrayList);
                                    BeginHtmlUnorderedList(responseBodyArrayList);
                                } else {
                                    // Table layout prints the heading as a reversed label instead
                                    // of opening any containers.
                                    AppendHtmlReversedLabel((String)controlStringArray.GetValue(lenh4, countArray[lenh4]), true, -1, userHash, responseBodyArrayList);
                                }

                                // Marks that this pass has printed its group heading, so the next
                                // heading found in the column ends the walk.
                                groupFlag = true;
                            }
                        }

                        // when the value in the level array is -1, it signifies that the value is a 
                        // spacer; this is only used if we haven't hit the end of the list

                        else if ((Int32)levelSettingArray.GetValue(lenh4, countArray[lenh4]) == -1)
                        {
                            if (loopFlag == false)
                            {
                                if (renderWithoutTables) {
                                    // In list form, a spacer is a non-breaking-space list item
                                    // with the spacer class. In table form it is a bare line
                                    // break.
                                    htmlString = "<li class=\"spacer\">&nbsp;</li>\r";
                                    responseBodyArrayList.Add(htmlString);
                                } else {
                                    AppendHtmlText("", c.CONTROLSTEXTCOLOR, userHash, "<br>", true, responseBodyArrayList);
                                }
                            }

                        }

                        // this is designed to produce a conditional institution of the
                        // appropriate values into the array for display if the chosen level
                        // is a high enough permission setting

                        else if (((Int32)levelSettingArray.GetValue(lenh4, countArray[lenh4]) >= iChosenLevel)
                            || (((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "System")
                            || ((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "Administrator")
                            || ((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "Instructor")
                            || ((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "Assistant")
                            || ((String)controlStringArray.GetValue(lenh4, countArray[lenh4]) == "Student")
                                 ) && ((Int32)levelSettingArray.GetValue(lenh4, countArray[lenh4]) >= iUserType)
                            )
                        {
                            // Because && binds tighter than ||, the test above reads: level >=
                            // chosen level, OR (the label is a level name AND level >= user type).
                            // For a user of type 2 working at level 3, "Create Course" (level 2)
                            // is grey, "Logout" (5) is a link, "Administrator" (2) is a link as a
                            // level name, and "System" (1) stays grey.
                            if (loopFlag == false)
                            {
                                htmlString = "<a href=\"";

                                if ((!perlCommandArray.GetValue(lenh4, countArray[lenh4]).ToString().StartsWith("mailto:"))
                                        && !perlCommandArray.GetValue(lenh4, countArray[lenh4]).ToString().StartsWith("http:"))
                                {
                                    // Commands that are not mailto or http links become query
                                    // strings on the site's page. For example, ListCourses becomes
                                    // the configured address followed by
                                    // "/Default.aspx?ListCourses".
                                    htmlString = htmlString + c.sMyIPAddress + "/Default.aspx?";
                                }

                                htmlString = htmlString + perlCommandArray.GetValue(lenh4, countArray[lenh4]) + "\"";

                                if ((((String)controlStringArray.GetValue(lenh4, countArray[lenh4])).ToLower().Equals("logout"))
                                   || (((String)controlStringArray.GetValue(lenh4, countArray[lenh4])).ToLower().Equals("logon")))
                                {
                                    // Logout and Logon labels, compared case-insensitively, get
                                    // target="_top" so the page they open replaces the whole
                                    // window rather than a frame.
                                    htmlString = htmlString + " target=\"_top\"";
                                }

                                // extra handling for back tracking on the logout
                                if ((((String)controlStringArray.GetValue(lenh4, countArray[lenh4])).ToLower().Equals("logout"))
                                    && (logoutOnclick.Length > 0))
                                {
                                    // The stored handler is decoded from its HTML hex codes before
                                    // it is placed in the attribute. It is added only to the
                                    // Logout label and only when LogoutOnclick is non-empty.
                                    htmlString = htmlString + " onclick=\""
                                                + this.ConvertHtmlHexCodesToChars(logoutOnclick, false) + "\"";
                                }


                                // The label is written between the anchor tags exactly as stored,
                                // without encoding.
                                htmlString = htmlString + ">" + controlStringArray.GetValue(lenh4, countArray[lenh4]) + "</a>";

                                if (renderWithoutTables) {
                                    // In style-sheet layout each link becomes an item of the
                                    // group's unordered list.
                                    AppendHtmlListItem(htmlString, responseBodyArrayList);
                                } else {
                                    htmlString = htmlString + "<br>";

                                    AppendHtmlText("", c.CONTROLSTEXTCOLOR, userHash, htmlString, true, responseBodyArrayList);
                                }
                            }
                        }
                        else
                        {

                            // this is  a grayed out display of features the user does not have permission
                            // to invoke


                            if (loopFlag == false)
                            {
                                // Features the user lacks permission for are printed as plain
                                // label text with no link, in the same list or line position a
                                // link would take.
                                htmlString = "" + controlStringArray.GetValue(lenh4, countArray[lenh4]);

                                if (renderWithoutTables) {
                                    AppendHtmlListItem(htmlString, responseBodyArrayList);
                                } else {
                                    htmlString = htmlString + "<br>";

                                    AppendHtmlText("", c.CONTROLSTEXTCOLOR, userHash, htmlString, true, responseBodyArrayList);
                                }
                            }

                        }

                        // The walk also ends at the last row, 39. The cursor then stays at 39, so
                        // a later pass over a column with no groups left reads that single slot
                        // again and stops.
                        if (countArray[lenh4] == maxnum - 1)
                        {
                            loopFlag = true;
                        }
                        else
                        {
                            // Advances to the next row. After a heading has ended the group, this
                            // cancels the earlier step back.
                            countArray[lenh4]++;
                        }

                    }   // end of while loops

                    if (renderWithoutTables) {
                        // The list and group containers are closed after every column in
                        // style-sheet layout, matching what the heading branch opened.
                        ConcludeHtmlUnorderedList(responseBodyArrayList);
                        ConcludeHtmlDiv("control_panel_group_content", responseBodyArrayList);
                        ConcludeHtmlDiv("control_panel_group", responseBodyArrayList);
                    } else {
                        ConcludeHtmlTableCell(responseBodyArrayList);
                    }
                }

                if (renderWithoutTables)
                {
                    // Closes the block for this pass, so each pass's groups stay together as one
                    // block.
                    ConcludeHtmlDiv("control_panel_block", responseBodyArrayList);
                } else
                {
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }

            if (!renderWithoutTables) {
                // The feature table is closed before the message area below, which is a separate
                // container.
                ConcludeHtmlTable(responseBodyArrayList, bCenter);
            }





            if (renderWithoutTables) {
                // The message area is opened for every display type. Only the system display puts
                // text into it, so for the student and instructor displays it stays empty.
                BeginHtmlDivAsClass("control_panel_feature_messages", responseBodyArrayList);
            } else {
                // In table layout the messages sit in a single white, 600-wide cell.
                BeginHtmlSizedTable(bCenter, 0, 0, 2, 0, "600", "FFFFFF", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 1, 0, null, null);
            }

            // now put some text under the choices

            if (iDisplayType == 1)
            {
                Boolean showstuff;

                // the text is shown unless the layout is done via the style sheet

                showstuff = true;

                if (renderWithoutTables) {
                    // The showstuff flag passed to AppendHtmlText is true only in table layout. In
                    // style-sheet layout each message is wrapped in its own classed div instead.
                    showstuff = false;

                    BeginHtmlDivAsClass("features_you_can_use", responseBodyArrayList);
                }

                // The level name is chosen by exact match. A chosen level outside 1 to 5 adds no
                // name, giving "...which is the  level." with two spaces.
                htmlString = "Underlined are the features you can use at your current level, which is the ";

                if (iChosenLevel == 1)
                {
                    htmlString = htmlString + "system";
                }

                if (iChosenLevel == 2)
                {
                    htmlString = htmlString + "administrator";
                }

                if (iChosenLevel == 3)
                {
                    htmlString = htmlString + "instructor";
                }

                if (iChosenLevel == 4)
                {
                    htmlString = htmlString + "assistant";
                }

                if (iChosenLevel == 5)
                {
                    htmlString = htmlString + "student";
                }

                htmlString = htmlString + " level.";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, showstuff, responseBodyArrayList);

                if (renderWithoutTables) {
                    ConcludeHtmlDiv("features_you_can_use", responseBodyArrayList);
                    BeginHtmlDivAsClass("highest_level", responseBodyArrayList);
                }

                // The same mapping from 1 to 5 is used here for the user's highest permitted
                // level.
                htmlString = "The highest level of access permitted by your logon is the ";

                if (iUserType == 1)
                {
                    htmlString = htmlString + "system";
                }

                if (iUserType == 2)
                {
                    htmlString = htmlString + "administrator";
                }

                if (iUserType == 3)
                {
                    htmlString = htmlString + "instructor";
                }

                if (iUserType == 4)
                {
                    htmlString = htmlString + "assistant";
                }

                if (iUserType == 5)
                {
                    htmlString = htmlString + "student";
                }

                htmlString = htmlString + " level.";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, showstuff, responseBodyArrayList);

                if (renderWithoutTables) {
                    ConcludeHtmlDiv("highest_level", responseBodyArrayList);
                }
                

                // Every logon except the system level (type 1) is told whom to ask for higher
                // access.
                if (iUserType > 1)
                {

                    // note that implied with the following message is that the user can figure out what
                    // is gray and not available as a feature as features that they are allowed to use

                    if (renderWithoutTables) {
                        BeginHtmlDivAsClass("higher_level", responseBodyArrayList);
                    }

                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you need a higher level of access, see your Serf system staff.", showstuff, responseBodyArrayList);

                    if (renderWithoutTables) {
                        ConcludeHtmlDiv("higher_level", responseBodyArrayList);
                    }
                }

            }


            // end of if system user


            if (renderWithoutTables) {
                // The messages div is closed first, then the wrapper opened with the course
                // message, if there was one. This follows the reverse of the order in which they
                // were opened.
                ConcludeHtmlDiv("control_panel_feature_messages", responseBodyArrayList);
                if (wrapperOpened) {
                    ConcludeHtmlDiv("control_panel_wrapper", responseBodyArrayList);
                }
            } else {
                // Closes the cell, row and table of the message area in table layout.
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, bCenter);
            }


            // The closing comment names the same id chosen when the outer div was opened, using
            // the same rule: type 2 is student, type 3 is instructor, and anything else is admin.
            htmlString = "</div> <!-- ends admin_control_panel -->";
            if (iDisplayType == 2) {
                htmlString = "</div> <!-- ends student_control_panel -->";
            } else if (iDisplayType == 3) {
                htmlString = "</div> <!-- ends instructor_control_panel -->";
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, htmlString, false, responseBodyArrayList);
        }


    }	// end of class

}	//end of namespace
