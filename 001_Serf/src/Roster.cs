/*
 * Builds the HTML pages for managing course rosters: listing, creating, deleting and reconfiguring
 * roster records, adding and dropping students, assigning teaching assistants, viewing the current
 * roster, and showing one student's usage history. Each page method appends markup to
 * responseBodyArrayList through helpers inherited from Utility. Each reads session values such as
 * Course, Type, ID, HttpRequest and HttpContext from userHash. Display methods render forms that
 * post to Default.aspx with a command name in the query string, and the matching handler methods
 * read those posted fields back. Course-bound methods first map the course to its roster through
 * getRosterIDforCourse, where 0 means no roster.
 */
using iq = Serf.c;
using System;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Data.SqlClient;
using Serf;
using System.Collections;
using System.Web.UI;

namespace Serf
{
    /// <summary>
    /// Declares no fields of its own, so every method works only from the userHash and response
    /// list it is given. Instances can be created freely, as the permission checks do when they
    /// build a fresh Roster to look up the roster ID.
    /// </summary>
    public class Roster : Utility
    {
        public Roster()
        {
        }

        #region roster pages

        /// <summary>
        /// Renders every RosterIndex row, with all its columns, under the menu bar and banner. This
        /// method closes the reader once AppendHtmlDataReader has consumed it.
        /// </summary>
        public void listRosters(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);

            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            string sSQL = "Select * from RosterIndex";

            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            // Only a null reader produces the error message; a non-null reader over an empty
            // RosterIndex still goes on to AppendHtmlDataReader.
            if (SqlDataInput == null)
            {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sSQL, "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Serf Rosters", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlDataReader(SqlDataInput, "Serf Rosters", true, 16, 4, false, userHash, responseBodyArrayList);
            SqlDataInput.Close();

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        } // listRosters

        /// <summary>
        /// Posts to the createRoster command. The OwnerID and Title field names drawn here must
        /// match the names createRoster reads from the request, or the post is rejected as blank.
        /// </summary>
        public void displayCreateRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?createRoster", responseBodyArrayList);

            AppendHtmlHeading("Create a New Roster", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "the new roster, then enter a title for the roster.", true, responseBodyArrayList);

            // The owner menu is fed from the Users table under the filter UserType < 4, so only
            // those user types can be picked as owners. createRoster checks the posted value again
            // as an integer before using it.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "",
                60, userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);

            // createRoster rejects the whole post when this Title field comes back empty, and it
            // refuses a title that an existing roster already uses.
            AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Wraps the shared deletion form with the standard heading and adds the options block.
        /// deleteRoster reuses the same guts with a different heading after a successful delete.
        /// </summary>
        public void displayDeleteRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            displayDeleteRosterFormGuts("Delete a Roster", userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Draws the roster-deletion form without the trailing options block, so each caller
        /// decides what follows it; the heading text comes from sTitle.
        /// </summary>
        public void displayDeleteRosterFormGuts(string sTitle, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColCellPadding = (string)userHash["ColCellPadding"];
            // Null or empty ColCellPadding skips the conversion; non-numeric text makes
            // Convert.ToInt32 throw a FormatException, which stops the page build at this point.
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            string sComment = null;
            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?deleteRoster", responseBodyArrayList);

            AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            sComment = "Pull down the menu to select the Roster you want to";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
            // Lists every RosterIndex row by its Title and posts the chosen RosterID, which
            // deleteRoster validates as an integer before touching any table.
            AppendHtmlDropdownMenuFedFromTable("RosterID", 1, "RosterIndex", "", "",  "RosterID", "", "", "Title", "", "", "", "", "", "", "", "",
                60, userHash, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        /// <summary>
        /// mayThisUserAddToThisRoster returns true to deny, so a denied user sees only the feedback
        /// message and no form is drawn.
        /// </summary>
        public void displayAddStudentToRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool bDeny = mayThisUserAddToThisRoster(userHash, responseBodyArrayList);
            if (bDeny == true)
            {
                AppendHtmlTotalFeedbackMessage("Access Denied", "You are not authorized to add students to the current roster.", "If you think you should be, please contact your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                return;
            }

            AppendHtmlHeading("Add a Student to the Current Roster", true, false, 2, userHash, responseBodyArrayList);
            displayAddStudentToRosterFormGuts(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Draws the add-student form for the course stored under userHash["Course"]. Both the
        /// standalone page and addStudentToRoster's success page call it, and it returns early with
        /// a message when the course has no roster.
        /// </summary>
        public void displayAddStudentToRosterFormGuts(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSQL = "";
            string sScratch = "";

            int iRosterID = 0;
            // Course must be stored in userHash as a boxed int; unboxing throws a
            // NullReferenceException when the key is missing and an InvalidCastException when it
            // holds another type.
            int iCourseID = (int)userHash["Course"];

            iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            // getRosterIDforCourse returns 0 when no Courses row matches, so 0 is read as no
            // roster assigned and nothing else is drawn.
            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot add students to its roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?addStudentToRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Use the menu to choose the student you want to add, then click", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "the Add button to add the student to the roster for the course", true, responseBodyArrayList);

            // GetFullNameOfCourse supplies the course label, and the appended period closes the
            // two-line instruction sentence above it.
            string sFullCourseName = GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList) + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sFullCourseName, true, responseBodyArrayList);

            // The roster ID travels as a type 3 field named RosterID. addStudentToRoster compares
            // the posted value with the course's roster again, so a changed value is refused.
            string sRosterID = "" + iRosterID;
            AppendHtmlField(null, 3, "RosterID", sRosterID, 0, 0, true, responseBodyArrayList);

            BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);

            // Offers every user with UserType above 4, including users already on the roster;
            // addStudentToRoster reports a duplicate instead of inserting twice. Order is last
            // name, first name, Ticket, then SerfName.
            sSQL = "Select UserID, FirstName, LastName, SerfName, Ticket from Users where UserType > 4 order by LastName, FirstName, Ticket, SerfName";

            // A null reader leaves the menu without options, but the menu and the form are still
            // concluded below.
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput != null)
            {
                while (SqlDataInput.Read())
                {
                    // UserID is unboxed as int, so the column must come back as a 32-bit integer;
                    // its text becomes the option value posted as UserID.
                    string suserID = "" + (int)(SqlDataInput["UserID"]);

                    // Each text column is trimmed, replaced by an empty string when null, then
                    // passed through ConvertHtmlHexCodesToChars before it goes into the label.
                    // LastName, SerfName and Ticket below go through the same three steps.
                    sScratch = (string)SqlDataInput["FirstName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sFirstName = "";
                    if (sScratch != null)
                    {
                        sFirstName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["LastName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sLastName = "";
                    if (sScratch != null)
                    {
                        sLastName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["SerfName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sSerfName = "";
                    if (sScratch != null)
                    {
                        sSerfName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["Ticket"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sTicket = "";
                    if (sScratch != null)
                    {
                        sTicket = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    // Builds the option label as Last, First; "SerfName" Ticket. For LastName Doe,
                    // FirstName Jan, SerfName jd and Ticket 17 the label is Doe, Jan; "jd" 17.
                    // Without a last name the label starts at the first name, and the comma
                    // appears only when both names are present.
                    string sComment = "";
                    if ((sLastName != null) && (sLastName.CompareTo("")!=0))
                    {
                        sComment = sLastName;
                        if ((sFirstName != null) && (sFirstName.CompareTo("") != 0))
                        {
                            sComment = sComment + ", ";
                        }
                    }
                    sComment = sComment + sFirstName;
                    // The semicolon is added whenever any name text exists, even when no SerfName
                    // or Ticket follows, so a user with names only gets a label like Doe, Jan;
                    // with a trailing separator.
                    if (sComment.Length > 0)
                    {
                        sComment = sComment + "; ";
                    }
                    if (sSerfName.Length > 0)
                    {
                        sComment = sComment + '"' + sSerfName + '"' + " ";
                    }
                    if (sTicket.Length > 0)
                    {
                        sComment = sComment + sTicket;
                    }
                    // A user whose four fields are all empty produces an empty label and gets no
                    // menu entry at all.
                    if (sComment.Length > 0)
                    {
                        AppendHtmlDropdownMenu(suserID, sComment, false, responseBodyArrayList);
                    }
                }
                SqlDataInput.Close();
            }

            // The dropdown is concluded even when the query failed, so the menu markup is always
            // closed before the buttons.
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlSubmitButton("Add", false, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To add a student to the roster for a different course,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "scroll down and choose the option to switch courses.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        public void displayDropStudentFromRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);

            displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Stacks three forms on one page, in this order: the add form drawn by SystemRequest, the
        /// drop form, then the metrics form. Each is tied to the current course's roster, and the
        /// options block follows once at the end.
        /// </summary>
        public void displayDropAddStudentToRosterForms(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            SystemRequest Req = new SystemRequest();

            Req.displayGutsOfCreateAddStudentToRosterForm(userHash, responseBodyArrayList);

            AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);

            displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);

            AppendHtmlHeading("See Metrics for a Student on the Roster", true, false, 2, userHash, responseBodyArrayList);

            displaySeeMetricsForStudentOnRosterFormGuts(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Draws the drop-student form. Unlike the add form, it lists only current members of the
        /// course's roster, and it reads the course label straight from the Courses table instead
        /// of calling GetFullNameOfCourse.
        /// </summary>
        public void displayDropStudentFromRosterFormGuts(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSQL = "";
            string sScratch = "";

            int iRosterID = 0;
            int iCourseID = (int)userHash["Course"];

            iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot drop students from its roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?dropStudentFromRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Use the menu to choose the student you want to drop, then click", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "the Drop button to drop the student from the roster for the course", true, responseBodyArrayList);

            string sPrefix = "";
            string sSuffix = "";
            string sSect = "";
            string sTerm = "";
            string sCourseTitle = "";

            // If no Courses row matches, the five parts stay empty strings, and each part is
            // decoded separately before the parts are joined.
            sSQL = "select Prefix, Suffix, Sect, Term, Title from Courses where CourseID = " + iCourseID;
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput != null)
            {
                if (SqlDataInput.Read())
                {
                    sPrefix = (string)SqlDataInput["Prefix"];
                    sSuffix = (string)SqlDataInput["Suffix"];
                    sSect = (string)SqlDataInput["Sect"];
                    sTerm = (string)SqlDataInput["Term"];
                    sCourseTitle = (string)SqlDataInput["Title"];
                }
                SqlDataInput.Close();
            }
            // Joined as Prefix-Suffix-Sect-Term: Title. For example, Prefix AB, Suffix 101, Sect
            // 2, Term X and Title Intro give AB-101-2-X: Intro.
            string sFullCourseName = ConvertHtmlHexCodesToChars(sPrefix, false) + "-"
                + ConvertHtmlHexCodesToChars(sSuffix, false) + "-"
                + ConvertHtmlHexCodesToChars(sSect, false) + "-"
                + ConvertHtmlHexCodesToChars(sTerm, false) + ": "
                + ConvertHtmlHexCodesToChars(sCourseTitle, false) + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sFullCourseName, true, responseBodyArrayList);

            string sRosterID = "" + iRosterID;
            AppendHtmlField(null, 3, "RosterID", sRosterID, 0, 0, true, responseBodyArrayList);

            BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);

            // Membership comes from Rosters through the IN subquery, so a roster entry whose user
            // is missing from Users is not listed. UserType is fetched for the filter applied
            // before each menu entry.
            sSQL = "Select UserID, FirstName, LastName, SerfName, Ticket, UserType from Users ";
            sSQL =  sSQL + "where UserID IN (Select UserID from Rosters where RosterID  = " + iRosterID + ") ";
            sSQL = sSQL + "order by LastName, FirstName, Ticket, SerfName";

            SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput != null)
            {
                while (SqlDataInput.Read())
                {
                    string suserID = "" + (int)(SqlDataInput["UserID"]);

                    sScratch = "" + (int)(SqlDataInput["UserID"]);
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }

                    sScratch = (string)SqlDataInput["FirstName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sFirstName = "";
                    if (sScratch != null)
                    {
                        sFirstName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["LastName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sLastName = "";
                    if (sScratch != null)
                    {
                        sLastName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["SerfName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sSerfName = "";
                    if (sScratch != null)
                    {
                        sSerfName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["Ticket"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sTicket = "";
                    if (sScratch != null)
                    {
                        sTicket = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    // UserType is stored as a 16-bit value, so the unbox goes through Int16 before
                    // widening to int; any other column type would make this cast throw.
                    int iUserType = (System.Int16)SqlDataInput["UserType"];

                    string sComment = "";
                    if ((sLastName != null) && (sLastName.CompareTo("") != 0))
                    {
                        sComment = sLastName;
                        if ((sFirstName != null) && (sFirstName.CompareTo("") != 0))
                        {
                            sComment = sComment + ", ";
                        }
                    }
                    sComment = sComment + sFirstName;
                    if (sComment.Length > 0)
                    {
                        sComment = sComment + "; ";
                    }
                    if (sSerfName.Length > 0)
                    {
                        sComment = sComment + '"' + sSerfName + '"' + " ";
                    }
                    if (sTicket.Length > 0)
                    {
                        sComment = sComment + sTicket;
                    }
                    // Only members with UserType exactly 5 are offered. Other roster members, such
                    // as the UserType 4 assistants that assignAssistantToRoster adds, never appear
                    // in this drop menu.
                    if ((sComment.Length > 0) && (iUserType == 5))
                    {
                        AppendHtmlDropdownMenu(suserID, sComment, false, responseBodyArrayList);
                    }
                }
                SqlDataInput.Close();
            }

            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlSubmitButton("Drop", false, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To drop a student from the roster of a different course,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "scroll down and choose the option to switch courses.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        /// <summary>
        /// Same member listing as the drop form, but it posts to seeMetricsForStudentOnRoster. That
        /// report calls this method again at its bottom, so another student can be picked from the
        /// result page.
        /// </summary>
        public void displaySeeMetricsForStudentOnRosterFormGuts(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSQL = "";
            string sScratch = "";

            int iRosterID = 0;
            int iCourseID = (int)userHash["Course"];

            iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot see metrics for students on its roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?seeMetricsForStudentOnRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Use the menu to choose the student whose metrics you want to see, then click", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "the Metrics button to display that student's metrics in the course", true, responseBodyArrayList);

            string sPrefix = "";
            string sSuffix = "";
            string sSect = "";
            string sTerm = "";
            string sCourseTitle = "";

            sSQL = "select Prefix, Suffix, Sect, Term, Title from Courses where CourseID = " + iCourseID;
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput != null)
            {
                if (SqlDataInput.Read())
                {
                    sPrefix = (string)SqlDataInput["Prefix"];
                    sSuffix = (string)SqlDataInput["Suffix"];
                    sSect = (string)SqlDataInput["Sect"];
                    sTerm = (string)SqlDataInput["Term"];
                    sCourseTitle = (string)SqlDataInput["Title"];
                }
                SqlDataInput.Close();
            }
            string sFullCourseName = ConvertHtmlHexCodesToChars(sPrefix, false) + "-"
                + ConvertHtmlHexCodesToChars(sSuffix, false) + "-"
                + ConvertHtmlHexCodesToChars(sSect, false) + "-"
                + ConvertHtmlHexCodesToChars(sTerm, false) + ": "
                + ConvertHtmlHexCodesToChars(sCourseTitle, false) + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sFullCourseName, true, responseBodyArrayList);

            string sRosterID = "" + iRosterID;
            AppendHtmlField(null, 3, "RosterID", sRosterID, 0, 0, true, responseBodyArrayList);

            BeginHtmlDropdownMenu("UserID", 1, responseBodyArrayList);

            sSQL = "Select UserID, FirstName, LastName, SerfName, Ticket, UserType from Users ";
            sSQL = sSQL + "where UserID IN (Select UserID from Rosters where RosterID  = " + iRosterID + ") ";
            sSQL = sSQL + "order by LastName, FirstName, Ticket, SerfName";

            SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput != null)
            {
                while (SqlDataInput.Read())
                {
                    string suserID = "" + (int)(SqlDataInput["UserID"]);

                    sScratch = "" + (int)(SqlDataInput["UserID"]);
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }

                    sScratch = (string)SqlDataInput["FirstName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sFirstName = "";
                    if (sScratch != null)
                    {
                        sFirstName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["LastName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sLastName = "";
                    if (sScratch != null)
                    {
                        sLastName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["SerfName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sSerfName = "";
                    if (sScratch != null)
                    {
                        sSerfName = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    sScratch = (string)SqlDataInput["Ticket"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    string sTicket = "";
                    if (sScratch != null)
                    {
                        sTicket = ConvertHtmlHexCodesToChars(sScratch, false);
                    }

                    int iUserType = (System.Int16)SqlDataInput["UserType"];

                    string sComment = "";
                    if ((sLastName != null) && (sLastName.CompareTo("") != 0))
                    {
                        sComment = sLastName;
                        if ((sFirstName != null) && (sFirstName.CompareTo("") != 0))
                        {
                            sComment = sComment + ", ";
                        }
                    }
                    sComment = sComment + sFirstName;
                    if (sComment.Length > 0)
                    {
                        sComment = sComment + "; ";
                    }
                    if (sSerfName.Length > 0)
                    {
                        sComment = sComment + '"' + sSerfName + '"' + " ";
                    }
                    if (sTicket.Length > 0)
                    {
                        sComment = sComment + sTicket;
                    }
                    // As in the drop form, only UserType 5 members get an entry, so this menu
                    // requests metrics only for them.
                    if ((sComment.Length > 0) && (iUserType == 5))
                    {
                        AppendHtmlDropdownMenu(suserID, sComment, false, responseBodyArrayList);
                    }
                }
                SqlDataInput.Close();
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlSubmitButton("Metrics", false, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To see metrics for a student on the roster of a different course,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "scroll down and choose the option to switch courses.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        /// <summary>
        /// Handles the createRoster post: it validates both fields, refuses a title already in use,
        /// reserves a new RosterID, and then inserts the RosterIndex row. Nothing is written until
        /// every check has passed.
        /// </summary>
        public void createRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sOwnerID = Request["OwnerID"];
            string sTitle = Request["Title"];
            // A blank Title, a blank OwnerID, or an OwnerID such as 12a that does not parse as an
            // int stops here with the blank-field message.
            if ((sTitle == null) || (sTitle.CompareTo("") == 0) || (sOwnerID == null) || (sOwnerID.CompareTo("") == 0) || !IsRequestValueAnInteger(sOwnerID))
            {
                AppendHtmlTotalFeedbackMessage("Create a Roster", "A field was left blank on the roster creation form.", "The roster cannot be created.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sSQL = "select RosterID from RosterIndex where ";
            // The title is hex-coded with ConvertCriticalCharsToHtmlHexCodes before the comparison
            // because the insert below stores it in that coded form. Comparing raw text would miss
            // existing titles that contain coded characters.
            sSQL = sSQL + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle) + "'";
            bool bQueryReturnedRows = false;
            // Any non-null scalar means some RosterIndex row already carries this coded title,
            // which blocks the creation.
            object oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oTemp != null)
            {
                bQueryReturnedRows = true;
            }
            if (bQueryReturnedRows == true)
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Created", "The roster was not created because a roster already exists by that title.", "Every roster must have a unique title.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // GetIdentityForColumnInTable supplies the new RosterID. A result of 0 ends the method
            // without writing anything and without a message of its own here.
            int iRosterID = GetIdentityForColumnInTable("RosterIndex", "RosterID", userHash, responseBodyArrayList);
            if (iRosterID == 0)
            {
                return;
            }

            // The insert names no columns, so the values must follow the RosterIndex column order:
            // RosterID, OwnerID, then the coded Title.
            sSQL = "insert into RosterIndex values (" + iRosterID + ", " + sOwnerID + ", '" + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString()) + "')";
            // The affected-row count alone decides the message: 0 reports an error, and any other
            // count reports success.
            int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);
            if (iCount != 0)
            {
                AppendHtmlTotalFeedbackMessage("New Roster Created", "The roster has been created.", "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Created", "An error has occurred.", "The roster was not created.", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Handles the deleteRoster post. It clears every membership row for the roster, then
        /// removes or blanks the RosterIndex row depending on where the ID falls relative to
        /// iq.identityRosterIDinRosterIndexTable.
        /// </summary>
        public void deleteRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sRosterID = Request["RosterID"];

            bool bError = false;
            if ((sRosterID == null) || (sRosterID.Length == 0) || !IsRequestValueAnInteger(sRosterID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Delete a Roster", "You left a field blank on the Roster Deletion page.", "The roster was not deleted.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Membership rows in Rosters are deleted first, whatever happens to the index row.
            // Their count is overwritten below, so a roster with no members is not reported as a
            // failure.
            string sSQL = "delete from Rosters where RosterID = " + sRosterID;
            int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);
            int iIndex = System.Convert.ToInt32(sRosterID.ToString());
            // IDs below iq.identityRosterIDinRosterIndexTable lose their index row entirely; IDs
            // at or above it keep the row with OwnerID 0 and an empty Title. If that value were
            // 100, roster 40 would be deleted and roster 150 blanked.
            if (iIndex < iq.identityRosterIDinRosterIndexTable)
            {
                sSQL = "delete from RosterIndex where RosterID = " + sRosterID;
            }
            else
            {
                sSQL = "update RosterIndex set OwnerID = 0, Title = '' where RosterID = " + sRosterID;
            }
            iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);
            // Success depends only on the RosterIndex statement. On success the deletion form is
            // redrawn with the heading RosterDeleted so another roster can be picked at once.
            if (iCount != 0)
            {
                displayDeleteRosterFormGuts("RosterDeleted", userHash, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Deleted", "An error has occured", "The roster was not deleted", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Handles the addStudentToRoster post through four gates in order: integer fields,
        /// permission, a posted roster equal to the current course's roster, and no existing
        /// membership. Only after all four is a Rosters row inserted.
        /// </summary>
        public void addStudentToRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];

            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sRosterID = Request["RosterID"];
            string sUserID = Request["UserID"];

            string sSQL;
            bool bError = false;
            if ((sRosterID == null) || (sRosterID.Length == 0) || (sUserID == null) || (sUserID.Length == 0)
                || !IsRequestValueAnInteger(sRosterID) || !IsRequestValueAnInteger(sUserID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Add to a Roster", "You left a field blank on the Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iType = (int)userHash["Type"];
            int iID = (int)userHash["ID"];

            bool bDeny = mayThisUserAddToThisRoster(userHash, responseBodyArrayList);
            // A posted RosterID that differs from the current course's roster is refused even for
            // permitted users, which keeps the hidden field from steering the add to another
            // roster. The value already parsed as an int above, so Convert.ToInt32 cannot fail on
            // format here.
            if ((bDeny == false) && (System.Convert.ToInt32(sRosterID) != getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList)))
            {
                bDeny = true;
            }
            if (bDeny == true)
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not modified because", "you do not have access to this roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            bool bQueryReturnedRows = false;
            // Membership is the pair of RosterID and UserID. A non-null scalar means the pair
            // exists, so this path never inserts the same pair twice.
            sSQL = "select UserID from Rosters where RosterID = " + sRosterID + " and UserID = " + sUserID;
            object oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oTemp != null)
            {
                bQueryReturnedRows = true;
            }

            if (bQueryReturnedRows == true)
            {
                string sUser = "";
                sUser = "Student " + sUserID + " already belongs to roster " + sRosterID + ".<p>";
                AppendHtmlTotalFeedbackMessage("Student Already On Roster", sUser, "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                // Positional insert: the values follow the Rosters column order, RosterID then
                // UserID.
                sSQL = "insert into Rosters values (" + sRosterID + ", " + sUserID + ")";
                int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);

                if (iCount != 0)
                {
                    // Names are fetched only after a successful insert, for the confirmation text,
                    // and both are decoded before display.
                    string sUserName = GetUserNameToDisplay(sUserID.ToString(), userHash, responseBodyArrayList);
                    string sRosterTitle = GetRosterTitle(sRosterID.ToString(), userHash, responseBodyArrayList);

                    AppendHtmlHeading("Student Added to Roster", true, false, 2, userHash, responseBodyArrayList);

                    string sComment = "";
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    sComment = "Student " + sUserID + ", whose name is " + ConvertHtmlHexCodesToChars(sUserName, false);
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    sComment = " has been added to roster " + sRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);

                    // After the confirmation, both the add form and the drop form are redrawn for
                    // the same course, so several students can be handled without leaving the
                    // page.
                    displayAddStudentToRosterFormGuts(userHash, responseBodyArrayList);
                    AppendHtmlHeading("Drop a Student from the Roster", true, false, 2, userHash, responseBodyArrayList);
                    displayDropStudentFromRosterFormGuts(userHash, responseBodyArrayList);

                    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occurred.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                }
            }
        } // addStudentToRoster

        /// <summary>
        /// Handles the dropStudentFromRoster post. A caller may pass sGivenUserID to name the
        /// student directly, and the posted UserID is then ignored; RosterID always comes from the
        /// request.
        /// </summary>
        public void dropStudentFromRoster(Hashtable userHash, ArrayList responseBodyArrayList, string sGivenUserID = null)
        {
            int iCourseID = (int)userHash["Course"];

            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sRosterID = Request["RosterID"];
            // The request value is used only when sGivenUserID is null; a given empty string is
            // kept and then fails the check below.
            string sUserID = sGivenUserID ?? Request["UserID"];

            string sSQL = "";
            bool bError = false;
            if ((sRosterID == null) || (sRosterID.Length == 0) || (sUserID == null) || (sUserID.Length == 0)
                || !IsRequestValueAnInteger(sRosterID) || !IsRequestValueAnInteger(sUserID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Drop from a Roster", "You left a field blank on the Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Name and roster title are fetched before the access check so they are ready for both
            // the not-on-roster message and the success message.
            string sUserName = GetUserNameToDisplay(sUserID.ToString(), userHash, responseBodyArrayList);
            string sRosterTitle = GetRosterTitle(sRosterID.ToString(), userHash, responseBodyArrayList);

            // Uses the drop rules, which also admit UserType 3 when
            // iq.bInstructorMayDeleteFromRoster is set. The posted RosterID must again equal the
            // current course's roster.
            bool bDeny = mayThisUserDropFromThisRoster(userHash, responseBodyArrayList);
            if ((bDeny == false) && (System.Convert.ToInt32(sRosterID) != getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList)))
            {
                bDeny = true;
            }
            if (bDeny == true)
            {
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", "The roster was not modified because", "you do not have access to this roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            bool bQueryReturnedRows = false;
            sSQL = "select UserID from Rosters where RosterID = " + sRosterID + " and UserID = " + sUserID;
            object oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oTemp != null)
            {
                bQueryReturnedRows = true;
            }

            // When the pair is not in Rosters, the method reports that and changes nothing.
            if (bQueryReturnedRows == false)
            {
                string sUser = "";
                sUser = "Student " + sUserID + ConvertHtmlHexCodesToChars(sUserName, false);
                string sRoster = " is not a member of roster " + sRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
                AppendHtmlTotalFeedbackMessage("Student Is Not On Roster", sUser, sRoster, "", "", userHash, responseBodyArrayList);
            }
            else
            {
                // Deletes only the one membership pair; the user record and the RosterIndex row
                // are left untouched.
                sSQL = "delete from Rosters where RosterID = " + sRosterID + " and UserID = " + sUserID;
                int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);

                if (iCount != 0)
                {
                    string sComment = "";

                    AppendHtmlHeading("Student Dropped From Roster", true, false, 2, userHash, responseBodyArrayList);

                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                    sComment = "Student " + sUserID + ", whose name is " + ConvertHtmlHexCodesToChars(sUserName, false);
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    sComment = "has been dropped from roster " + sRosterID + ": " + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);

                    // The follow-up link points back at the drop page through the same
                    // Default.aspx address that the forms post to.
                    sComment = "<br>Now you can use the <a href=\"" + iq.sMyIPAddress + "/Default.aspx?DropStudentFromRoster\">Drop from Roster</a> option to drop";
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "another student, or scroll down for other options.", true, responseBodyArrayList);

                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                    AppendHtmlBreak(responseBodyArrayList);

                    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlTotalFeedbackMessage("Roster Not Modified", "An error has occurred.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                }
            }
        } // dropStudentFromRoster

        /// <summary>
        /// Returns true to deny and false to allow. Users with Type below 3 are allowed outright,
        /// and others are allowed when RosterIndex lists them as owner of the current course's
        /// roster. A team teacher of the course is also allowed when the roster's owner teaches the
        /// course with them or is the course's instructor.
        /// </summary>
        public bool mayThisUserAddToThisRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSQL = "";
            object oTemp;

            bool bDeny = true;

            int iCourseID = (int)userHash["Course"];
            Roster r = new Roster();
            int iRosterID = r.getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            int iType = (int)userHash["Type"];
            int iID = (int)userHash["ID"];
            // Worked case: a Type 2 user is allowed at once. A Type 3 user with ID 8 is allowed
            // only if this roster's RosterIndex row has OwnerID 8; otherwise the team-teacher
            // block below decides.
            if (iType < 3)
            {
                bDeny = false;
            }
            else
            {
                sSQL = "select * from RosterIndex where RosterID = " + iRosterID + " and OwnerID = " + iID;
                oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oTemp != null)
                {
                    bDeny = false;
                }
            }

            // Runs only while still denied and only for a team teacher of the course. If no
            // RosterIndex row matches, iRosterOwnerID stays 0 for both comparisons.
            if ((bDeny == true) && IsUserTeamTeacherInCourse(iCourseID, iID, userHash, responseBodyArrayList))
            {
                int iRosterOwnerID = 0;
                sSQL = "select OwnerID from RosterIndex where RosterID = " + iRosterID;
                oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oTemp != null)
                {
                    // OwnerID is unboxed as int, so the column must come back as a 32-bit integer.
                    iRosterOwnerID = (int)oTemp;
                }

                if (IsUserTeamTeacherInCourse(iCourseID, iRosterOwnerID, userHash, responseBodyArrayList))
                {
                    bDeny = false;
                }
                // Either condition alone allows the add. If the course's instructor and the
                // roster's owner are both user 3, a team teacher is allowed even when user 3 is
                // not listed as a team teacher.
                int iCourseOwnerID = GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList);
                if (iCourseOwnerID == iRosterOwnerID)
                {
                    bDeny = false;
                }
            }

            return (bDeny);
        }

        /// <summary>
        /// Applies the same true-means-deny rules as mayThisUserAddToThisRoster, in the same order,
        /// and adds one further allowance at the end that applies to drops only.
        /// </summary>
        public bool mayThisUserDropFromThisRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];
            Roster r = new Roster();
            int iRosterID = r.getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            int iType = (int)userHash["Type"];
            int iID = (int)userHash["ID"];

            string sSQL = "";
            object oTemp;

            bool bDeny = true;
            if (iType < 3)
            {
                bDeny = false;
            }
            else
            {
                sSQL = "select * from RosterIndex where RosterID = " + iRosterID + " and OwnerID = " + iID;
                oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oTemp != null)
                {
                    bDeny = false;
                }
            }

            if ((bDeny == true) && IsUserTeamTeacherInCourse(iCourseID, iID, userHash, responseBodyArrayList))
            {
                int iRosterOwnerID = 0;
                sSQL = "select OwnerID from RosterIndex where RosterID = " + iRosterID;
                oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oTemp != null)
                {
                    iRosterOwnerID = (int)oTemp;
                }

                if (IsUserTeamTeacherInCourse(iCourseID, iRosterOwnerID, userHash, responseBodyArrayList))
                {
                    bDeny = false;
                }
                int iCourseOwnerID = GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList);
                if (iCourseOwnerID == iRosterOwnerID)
                {
                    bDeny = false;
                }
            }

            // When iq.bInstructorMayDeleteFromRoster is true, any user with Type exactly 3 is
            // allowed, whatever the ownership and team-teacher checks found.
            if ((bDeny == true) && (iType == 3) && (iq.bInstructorMayDeleteFromRoster == true))
            {
                bDeny = false;
            }
            
            return (bDeny);
        }

        /// <summary>
        /// Shows the current course's roster as a table. It loads all members into parallel lists,
        /// fetches the roster title, then writes one row for each member whose UserType is above 4.
        /// </summary>
        public void viewCurrentRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];
            int iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot view the course roster.", "", "", userHash, responseBodyArrayList);
                return;
            }

            ArrayList lastNameArrayList = new ArrayList();
            ArrayList firstNameArrayList = new ArrayList();
            ArrayList userIDArrayList = new ArrayList();
            ArrayList serfNameArrayList = new ArrayList();
            ArrayList userTypeArrayList = new ArrayList();
            ArrayList emailArrayList = new ArrayList();
            ArrayList ticketArrayList = new ArrayList();

            // After this call, index i in every list describes the same user, in last-name then
            // first-name order; the loop below depends on that alignment.
            fillUserInfoArrayListsForRoster(iRosterID, lastNameArrayList, firstNameArrayList, userIDArrayList, serfNameArrayList, userTypeArrayList, emailArrayList, ticketArrayList, responseBodyArrayList, userHash);

            string sFillColor2 = (string)userHash["FillColor2"];

            string sScratch = "";
            // If no title row is found, the heading is drawn empty instead of the page failing.
            string sSQL = "Select Title from RosterIndex where RosterID = " + iRosterID;
            object oTemp = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oTemp != null)
            {
                sScratch = (string)oTemp;
                sScratch = sScratch.Trim();
            }
            string sRosterTitle = sScratch;

            AppendHtmlHeading("Student Roster", true, false, 2, userHash, responseBodyArrayList);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sRosterTitle, false), true, true, 0, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Printed below are the names of the students enrolled in this course.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sFillColor2, "", responseBodyArrayList);

            appendViewRosterTableHeadings(userHash, responseBodyArrayList);

            int iCount = 0;
            int iUserID = -1;
            string sCell = "";
            // iCount counts the student rows printed since the last heading. Once it passes 10,
            // the heading row is repeated if more than 3 list entries remain. With 30 all-student
            // entries, the 12th row gets a fresh heading; with 3 or fewer entries left, the
            // counter resets with no heading.
            for (int i = 0; i < lastNameArrayList.Count; i++)
            {
                if (iCount > 10)
                {
                    iCount = 0;
                    if ((lastNameArrayList.Count - i) > 3)
                    {
                        appendViewRosterTableHeadings(userHash, responseBodyArrayList);
                    }
                }

                // Members with UserType 4 or below, such as assistants, are skipped and do not
                // advance iCount. Only the remaining-entries test above counts them.
                int userType = (int)userTypeArrayList[i];

                if (userType > 4)
                {
                    iCount = iCount + 1;

                    BeginHtmlTableRow(responseBodyArrayList);

                    iUserID = (int)userIDArrayList[i];
                    // The UserID cell comes first, matching the first heading that
                    // appendViewRosterTableHeadings writes.
                    CreateHtmlTableCell(iUserID.ToString(), false, responseBodyArrayList);

                    sCell = (string)lastNameArrayList[i];
                    if (sCell == null)
                    {
                        sCell = "";
                    }
                    sCell = ConvertHtmlHexCodesToChars(sCell, false);
                    CreateHtmlTableCell(sCell, false, responseBodyArrayList);

                    sCell = (string)firstNameArrayList[i];
                    if (sCell == null)
                    {
                        sCell = "";
                    }
                    sCell = ConvertHtmlHexCodesToChars(sCell, false);
                    CreateHtmlTableCell(sCell, false, responseBodyArrayList);

                    // Empty SerfName and Ticket values become &nbsp; so those cells still have
                    // content. An empty last or first name cell is passed on as an empty string.
                    sCell = (string)serfNameArrayList[i];
                    if (sCell == null)
                    {
                        sCell = "";
                    }
                    if (sCell.Length == 0)
                    {
                        sCell = "&nbsp;";
                    }
                    CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sCell, false), false, responseBodyArrayList);

                    sCell = (string)ticketArrayList[i];
                    if (sCell == null)
                    {
                        sCell = "";
                    }
                    if (sCell.Length == 0)
                    {
                        sCell = "&nbsp;";
                    }
                    CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sCell, false), false, responseBodyArrayList);
                }
            }

            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);

            lastNameArrayList.Clear();
            firstNameArrayList.Clear();
            userIDArrayList.Clear();
            serfNameArrayList.Clear();
            userTypeArrayList.Clear();
            emailArrayList.Clear();
            ticketArrayList.Clear();
        } // viewCurrentRoster

        /// <summary>
        /// Appends one entry per roster member to each of the seven parallel lists. The lists must
        /// start at equal lengths, normally empty, because entries are only appended and the
        /// callers pair them by index.
        /// </summary>
        public void fillUserInfoArrayListsForRoster(int iRosterID, ArrayList lastNameArrayList, ArrayList firstNameArrayList,
            ArrayList userIDArrayList, ArrayList serfNameArrayList, ArrayList userTypeArrayList, ArrayList emailArrayList, ArrayList ticketArrayList,
            ArrayList responseBodyArrayList, Hashtable userHash)
        {
            int iUserID = -1;
            int iUserType = -1;
            string sScratch = null;

            // Users are chosen through membership in Rosters and sorted by last then first name.
            // If the reader is null, the lists are left as they were and nothing is reported.
            string sSQL = "Select * from Users where UserID IN (Select UserID from Rosters where RosterID = " + iRosterID + ") order by LastName, FirstName";
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            if (SqlDataInput == null)
            {
                return;
            }

            while (SqlDataInput.Read())
            {
                // Each list gets exactly one Add per row, even when the text is empty, so the
                // lists stay the same length.
                iUserID = (int)SqlDataInput["UserID"];
                userIDArrayList.Add(iUserID);

                sScratch = (string)SqlDataInput["SerfName"];
                if (sScratch != null)
                {
                    sScratch = sScratch.Trim();
                }
                else
                {
                    sScratch = "";
                }
                serfNameArrayList.Add(sScratch);

                sScratch = (string)SqlDataInput["FirstName"];
                if (sScratch != null)
                {
                    sScratch = sScratch.Trim();
                }
                else
                {
                    sScratch = "";
                }
                firstNameArrayList.Add(sScratch);

                sScratch = (string)SqlDataInput["LastName"];
                if (sScratch != null)
                {
                    sScratch = sScratch.Trim();
                }
                else
                {
                    sScratch = "";
                }
                lastNameArrayList.Add(sScratch);

                // UserType is unboxed from Int16 and stored as a boxed int, which is the type
                // viewCurrentRoster's (int) cast expects; storing the Int16 itself would make that
                // cast throw.
                iUserType = (System.Int16)SqlDataInput["UserType"];
                userTypeArrayList.Add(iUserType);

                sScratch = (string)SqlDataInput["Email"];
                if (sScratch != null)
                {
                    sScratch = sScratch.Trim();
                }
                else
                {
                    sScratch = "";
                }
                emailArrayList.Add(sScratch);

                sScratch = (string)SqlDataInput["Ticket"];
                if (sScratch != null)
                {
                    sScratch = sScratch.Trim();
                }
                else
                {
                    sScratch = "";
                }
                ticketArrayList.Add(sScratch);

            } // while
            SqlDataInput.Close();

            return;
        }

        /// <summary>
        /// Handles rows the same way as fillUserInfoArrayListsForRoster, but for one UserID and
        /// without an Email list. A missing user adds nothing, and the parameter iUserID is
        /// reassigned from each row read.
        /// </summary>
        public void fillUserInfoArrayListsForIndividual(int iUserID, ArrayList lastNameArrayList, ArrayList firstNameArrayList,
            ArrayList userIDArrayList, ArrayList serfNameArrayList, ArrayList userTypeArrayList, ArrayList ticketArrayList,
            ArrayList responseBodyArrayList, Hashtable userHash)
        {
            int iUserType = -1;
            string sScratch = null;

            string sSQL = "Select * from Users where UserID = " + iUserID;
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);

            if (SqlDataInput != null)
            {
                while (SqlDataInput.Read())
                {
                    iUserID = (int)SqlDataInput["UserID"];
                    userIDArrayList.Add(iUserID);

                    sScratch = (string)SqlDataInput["SerfName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    serfNameArrayList.Add(sScratch);

                    sScratch = (string)SqlDataInput["FirstName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    firstNameArrayList.Add(sScratch);

                    sScratch = (string)SqlDataInput["LastName"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    lastNameArrayList.Add(sScratch);

                    iUserType = (System.Int16)SqlDataInput["UserType"];
                    userTypeArrayList.Add(iUserType);

                    sScratch = (string)SqlDataInput["Ticket"];
                    if (sScratch != null)
                    {
                        sScratch = sScratch.Trim();
                    }
                    else
                    {
                        sScratch = "";
                    }
                    ticketArrayList.Add(sScratch);

                } // while
                SqlDataInput.Close();
            }

            return;
        }

        /// <summary>
        /// Maps a course to its RosterID from the Courses table and caches the answer in the
        /// application cache under a per-course key, so repeated page builds skip the query.
        /// </summary>
        public int getRosterIDforCourse(int iCourseID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iRosterID = 0;
            // HttpContext must be in userHash. Its Cache is shared by every request in the
            // application, so one lookup serves all users of the same course.
            HttpContext currentContext = (HttpContext)userHash["HttpContext"];

            // The key embeds the course ID; course 12 gives Course12Roster.
            string sCacheKey = "Course" + iCourseID + "Roster";
            if (currentContext.Cache[sCacheKey] != null)
            {
                iRosterID = (int)currentContext.Cache[sCacheKey];
            }
            else
            {
                string sSQL = "Select RosterID from Courses where CourseID = " + iCourseID;
                // Only found IDs are cached. A missing course returns 0 without caching, so the
                // query runs again on the next call.
                object oComment = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oComment != null)
                {
                    iRosterID = (int)oComment;
                    // DateTime.MaxValue sets no absolute expiry, and the 90-minute sliding window
                    // drops the entry only after 90 minutes without reads, unless the cache evicts
                    // it sooner. A changed Courses.RosterID is not seen while the entry stays
                    // cached.
                    currentContext.Cache.Insert(sCacheKey, iRosterID, null, System.DateTime.MaxValue, System.TimeSpan.FromMinutes(90));
                }
            }

            return (iRosterID);
        }

        /// <summary>
        /// First step of reconfiguring: the user picks a roster, and its RosterID is posted to the
        /// reconfigureSpecificRoster command, which draws the edit form.
        /// </summary>
        public void displayReconfigureRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading("Reconfigure an Existing Roster", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            // Padding is 0 when the setting is absent or empty and is used for the table that
            // holds the menu; non-numeric text makes Convert.ToInt32 throw.
            int iColCellPadding = 0;
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            string sFillColor1 = (string)userHash["FillColor1"];

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?reconfigureSpecificRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Pull down the menu to select the roster you want", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "to reconfigure, then click the Reconfigure button.", true, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, "", sFillColor1, "", responseBodyArrayList);

            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "Roster", false, responseBodyArrayList);

            AppendHtmlDropdownMenuFedFromTable("RosterID", 1,
                "RosterIndex", "", "",  "RosterID", "", "", "Title", "", "", "", "", "", "", "", "",
                60, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlNewParagraph(responseBodyArrayList);


            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Second step of reconfiguring: loads the chosen roster's OwnerID and Title and draws a
        /// form prefilled with them that posts to reconfigureRoster.
        /// </summary>
        public void displayReconfigureSpecificRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];

            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sRosterID = Request["RosterID"];
            bool bError = false;
            // A missing or non-integer RosterID stops here, before any query is run.
            if ((sRosterID == null) || (sRosterID.Length == 0) || !IsRequestValueAnInteger(sRosterID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Roster", "You left a field blank on the Reconfigure Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sOwnerID = "";
            string sTitle = "";
            string sSQL = "Select OwnerID, Title from RosterIndex where RosterID = " + sRosterID;
            SqlDataReader SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            // If no row matches, sOwnerID and sTitle stay empty, so the form is drawn with a blank
            // title and an empty owner value.
            if (SqlDataInput != null)
            {
                if (SqlDataInput.Read())
                {
                    // OwnerID is unboxed as int and turned to text so it can be handed to the
                    // dropdown helper below.
                    sOwnerID = "" + (int)SqlDataInput["OwnerID"];
                    sTitle = (string)SqlDataInput["Title"];
                    if (sTitle != null)
                    {
                        sTitle = sTitle.Trim();
                    }
                    else
                    {
                        sTitle = "";
                    }
                }
                SqlDataInput.Close();
            }

            AppendHtmlHeading("Reconfigure a Roster", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?reconfigureRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the roster named", true, responseBodyArrayList);
            string sHumanReadable = sTitle + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sHumanReadable, true, responseBodyArrayList);

            // RosterID is carried forward as a type 3 field so reconfigureRoster knows which row
            // to update.
            AppendHtmlField(null, 3, "RosterID", sRosterID.ToString(), 0, 0, true, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the roster's owner.", true, responseBodyArrayList);
            // Uses the same owner filter as the creation form, UserType < 4. Unlike that form,
            // this call also passes the UserID column name and the current owner's ID.
            AppendHtmlDropdownMenuFedFromTable("OwnerID", 1,
                "Users", "", "", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "UserID", sOwnerID,
                60, userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, "You may change the roster's title by editing the field below.", true, responseBodyArrayList);
            // Prefilled with the stored title text as read; reconfigureRoster hex-codes whatever
            // comes back before saving it.
            AppendHtmlField("", 1, "Title", sTitle, 40, 80, true, responseBodyArrayList);

            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);

            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Updates a RosterIndex row's owner and title in one statement. All three fields are
        /// required, and both IDs must parse as integers.
        /// </summary>
        public void reconfigureRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sRosterID = Request["RosterID"];
            string sOwnerID = Request["OwnerID"];
            string sTitle = Request["Title"];

            bool bError = false;
            if ((sRosterID == null) || (sRosterID.Length == 0) || (sOwnerID == null) || (sOwnerID.Length == 0) || (sTitle == null) || (sTitle.Length == 0)
                || !IsRequestValueAnInteger(sRosterID) || !IsRequestValueAnInteger(sOwnerID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Roster", "You left a field blank on the Reconfigure Roster page.", "The roster was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sSQL = null;
            // The title is hex-coded the same way as in createRoster, which keeps stored titles in
            // one form for createRoster's title comparison.
            sSQL = "update RosterIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString())
                + "', OwnerID = " + sOwnerID + " where RosterID = " + sRosterID;
            int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);
            // A count of 0 is reported as a missing roster, because the WHERE clause on RosterID
            // matched no row.
            if (iCount != 0)
            {
                string sUserName = GetUserNameToDisplay(sOwnerID.ToString(), userHash, responseBodyArrayList);
                string sRosterTitle = GetRosterTitle(sRosterID.ToString(), userHash, responseBodyArrayList);

                string sComment1 = "Roster " + sRosterID + " has been updated.<p>";
                string sComment2 = "The user named " + sUserName;
                string sComment3 = "now owns the roster named " + sRosterTitle + ".";

                AppendHtmlTotalFeedbackMessage("Roster Modified", sComment1, sComment2, sComment3, "", userHash, responseBodyArrayList);
            }
            else
            {
                string sComment = "Roster " + sRosterID + "does not exist, so it was not updated.<p>";
                AppendHtmlTotalFeedbackMessage("Roster Not Modified", sComment, "", "", "", userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Adds the options block after the assignment form. After a success,
        /// assignAssistantToRoster redraws only the guts and appends the options itself.
        /// </summary>
        public void displayAssignAssistantToRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            displayAssignTeachingAssistantFormGuts(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Draws the assignment form for the current course. No roster ID is sent because the
        /// handler derives it from the course stored in userHash.
        /// </summary>
        public void displayAssignTeachingAssistantFormGuts(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];

            AppendHtmlHeading("Assign a Teaching Assistant to a Roster", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?assignAssistantToRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Use the menu to choose the assistant you want to assign,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "then press the Assign button to assign the assistant to the course", true, responseBodyArrayList);
            string sFullCourseName = GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList) + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sFullCourseName, true, responseBodyArrayList);

            // Offers every user with UserType = 4 and posts the choice as AssistantID, the field
            // name assignAssistantToRoster reads.
            AppendHtmlDropdownMenuFedFromTable("AssistantID", 1,
                "Users", "", "", "UserID", "UserType = 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "",
                60, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Assign", false, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To assign an assistant to a different course,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "scroll down and choose the option to switch courses.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        public void displayUnassignAssistantFromRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            displayUnassignTeachingAssistantFormGuts(userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Draws the unassignment form. Like the assignment form it sends only AssistantID, and the
        /// handler finds the roster from the current course.
        /// </summary>
        public void displayUnassignTeachingAssistantFormGuts(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iCourseID = (int)userHash["Course"];

            AppendHtmlHeading("Unassign a Teaching Assistant", true, false, 2, userHash, responseBodyArrayList);

            string sColCellPadding = (string)userHash["ColCellPadding"];
            if ((sColCellPadding != null) && (sColCellPadding.CompareTo("") != 0))
            {
                int iColCellPadding = System.Convert.ToInt32(sColCellPadding);
            }

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            BeginHtmlForm("post", true, iq.sMyIPAddress + "/Default.aspx?unassignAssistantFromRoster", responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "Use the menu to choose the assistant you want to unassign, then click", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "the Unassign button to remove the assistant from the course", true, responseBodyArrayList);
            string sFullCourseName = GetFullNameOfCourse(iCourseID, userHash, responseBodyArrayList) + ".";
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sFullCourseName, true, responseBodyArrayList);

            // Offers every UserType 4 user, not only those on this roster;
            // unassignAssistantFromRoster reports when the chosen user is not a member.
            AppendHtmlDropdownMenuFedFromTable("AssistantID", 1,
                "Users", "", "", "UserID", "UserType = 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "",
                60, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Unassign", false, responseBodyArrayList);

            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "To unassign an assistant from a different course,", true, responseBodyArrayList);
            AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash,
                "scroll down and choose the option to switch courses.", true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }

        /// <summary>
        /// Handles the assignAssistantToRoster post: it resolves the roster from the current
        /// course, refuses a user already on it, requires UserType exactly 4, and then inserts the
        /// membership row.
        /// </summary>
        public void assignAssistantToRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sAssistantID = Request["AssistantID"];

            bool bError = false;
            if ((sAssistantID == null) || (sAssistantID.Length == 0) || !IsRequestValueAnInteger(sAssistantID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Assign a Teaching Assistant", "You left a field blank on the Assign a Teaching Assistant form.", "Press your browser's Back button to try again.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sAssistantName = GetUserNameToDisplay(sAssistantID.ToString(), userHash, responseBodyArrayList);

            int iCourseID = (int)userHash["Course"];
            // The roster comes from the session's course, not from the form, so the assistant
            // always goes onto the current course's roster.
            int iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot add students to its roster.", "", "", userHash, responseBodyArrayList);
                return;
            }
            string sRosterID = "" + iRosterID;
            string sRosterTitle = GetRosterTitle(sRosterID, userHash, responseBodyArrayList);

            string sComment = "";
            bool bQueryReturnedRows = false;
            // Any existing membership row for this ID counts as already assigned, whatever that
            // user's type.
            string sSQL = "select * from Rosters where RosterID = " + sRosterID + " and UserID = " + sAssistantID;
            object oInput = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oInput != null)
            {
                bQueryReturnedRows = true;
            }

            if (bQueryReturnedRows == true)
            {
                sComment = "The teaching assistant named " + sAssistantName;
                AppendHtmlTotalFeedbackMessage("Assistant Already Assigned", sComment, "has already been assigned to the roster named", sRosterTitle, "so no change was made to the roster.", userHash, responseBodyArrayList);
            }
            else
            {
                int userType = 0;
                sSQL = "select UserType from Users where UserID = " + sAssistantID;
                oInput = SubmitSqlExecuteScalar(sSQL, userHash);
                if (oInput != null)
                {
                    // UserType is unboxed as Int16. A user missing from Users leaves userType at 0
                    // and is refused like any other type besides 4.
                    userType = (System.Int16)oInput;
                }

                // Only UserType 4 passes; a type 5 user sent in AssistantID is turned away and the
                // roster is left unchanged.
                if (userType != 4)
                {
                    sComment = "The user named " + sAssistantName;
                    AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", sComment, "is not a teaching assistant or higher,", "so no change was made to the roster.", "", userHash, responseBodyArrayList);
                }
                else
                {
                    // Positional insert in the Rosters column order, RosterID then the assistant's
                    // UserID, the same shape that addStudentToRoster writes.
                    sSQL = "insert into Rosters values (" + sRosterID + ", " + sAssistantID + ")";
                    int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);

                    if (iCount != 0)
                    {
                        AppendHtmlHeading("Assistant Added to Roster", true, false, 2, userHash, responseBodyArrayList);
                        sComment = "";
                        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                        sComment = "Teaching assistant " + sAssistantID + ", whose name is " + ConvertHtmlHexCodesToChars(sAssistantName, false);
                        AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                        sComment = " has been assigned to roster " + sRosterID + ": "
                            + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
                        AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                        AppendHtmlBreak(responseBodyArrayList);

                        // The assignment form is redrawn so another assistant can be added
                        // straight away.
                        displayAssignTeachingAssistantFormGuts(userHash, responseBodyArrayList);

                        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
                    }
                    else
                    {
                        AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", "An error has occurred.", "The teaching assistant was not assigned.", "", "", userHash, responseBodyArrayList);
                    }
                }
            }
        } // assignAssistant

        /// <summary>
        /// Handles the unassignAssistantFromRoster post: it resolves the current course's roster,
        /// checks that the posted ID is a member, then deletes that one pair.
        /// </summary>
        public void unassignAssistantFromRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];
            string sAssistantID = Request["AssistantID"];

            bool bError = false;
            if ((sAssistantID == null) || (sAssistantID.Length == 0) || !IsRequestValueAnInteger(sAssistantID))
            {
                bError = true;
            }

            if (bError == true)
            {
                AppendHtmlTotalFeedbackMessage("Unassign a Teaching Assistant", "You left a field blank on the Unassign a Teaching Assistant form.", "Press your browser's Back button to try again.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sAssistantName = GetUserNameToDisplay(sAssistantID.ToString(), userHash, responseBodyArrayList);

            int iCourseID = (int)userHash["Course"];
            int iRosterID = getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);

            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot add teaching assistants to its roster.", "", "", userHash, responseBodyArrayList);
                return;
            }
            string sRosterID = "" + iRosterID;
            string sRosterTitle = GetRosterTitle(sRosterID, userHash, responseBodyArrayList);

            string sComment = "";
            bool bQueryReturnedRows = false;
            string sSQL = "select * from Rosters where RosterID = " + sRosterID + " and UserID = " + sAssistantID;
            object oInput = SubmitSqlExecuteScalar(sSQL, userHash);
            if (oInput != null)
            {
                bQueryReturnedRows = true;
            }

            // Removal checks membership only, not UserType, so the posted ID's membership row is
            // deleted whatever that user's type.
            if (bQueryReturnedRows == false)
            {
                sComment = "The teaching assistant named " + sAssistantName;
                AppendHtmlTotalFeedbackMessage("Assistant Not Assigned", sComment, "was not found on the roster named", sRosterTitle, "so no change was made to the roster.", userHash, responseBodyArrayList);
            }
            else
            {
                sSQL = "delete from Rosters where RosterID = " + sRosterID + " and UserID = " + sAssistantID;
                int iCount = SubmitSQLExecuteNonQuery(sSQL, userHash);

                if (iCount != 0)
                {
                    AppendHtmlHeading("Assistant Unassigned from Roster", true, false, 2, userHash, responseBodyArrayList);
                    sComment = "";
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    sComment = "Teaching assistant " + sAssistantID + ", whose name is " + ConvertHtmlHexCodesToChars(sAssistantName, false);
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    sComment = " has been unassigned from roster " + sRosterID + ": "
                        + ConvertHtmlHexCodesToChars(sRosterTitle, false) + ".";
                    AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);
                    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                    AppendHtmlBreak(responseBodyArrayList);

                    displayUnassignTeachingAssistantFormGuts(userHash, responseBodyArrayList);

                    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);
                }
                else
                {
                    AppendHtmlTotalFeedbackMessage("Assistant Not Unassigned", "An error has occured", "The assistant was not unassigned.", "", "", userHash, responseBodyArrayList);
                }
            }
        } // unassignAssistantFromRoster
        /// <summary>
        /// Writes five heading cells in the same order as the five cells each row gets in
        /// viewCurrentRoster. Adding or moving a column means changing both places.
        /// </summary>
        public void appendViewRosterTableHeadings(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("User ID", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Last Name", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("First Name", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("User Name", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Ticket", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            ConcludeHtmlTableRow(responseBodyArrayList);
        }

        /// <summary>
        /// Builds a usage report for one user in the current course from the History table, in
        /// three passes over the same query: an overall summary per user, a summary per command,
        /// and a list of every hit with the seconds since the previous one. The metrics form is
        /// drawn again at the end.
        /// </summary>
        public void seeMetricsForStudentOnRoster(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);

            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            // begin getting data

            HttpRequest Request = (HttpRequest)userHash["HttpRequest"];

            int iCourseID = (int)userHash["Course"];

            string sScratch = Request["RosterID"];

            string sUserID = Request["UserID"];

            // Ordering by datalength first, then by DateTime, sorts the numeric text by value when
            // there are no leading zeros. The 3-character 999 comes before the 4-character 1000,
            // although a plain text sort would put 1000 first.
            string sSQL = "Select * from History where ";
            sSQL = sSQL + " UserID = " + sUserID;
            sSQL = sSQL + " and CourseID = " + iCourseID;
            sSQL = sSQL + " order by datalength(DateTime), DateTime";

            SqlDataReader SqlDataInput = null;
            // A missing or non-integer UserID skips the query and leaves the reader null. The
            // no-activity message appears only for a null reader.
            if (IsRequestValueAnInteger(sUserID))
            {
                SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);
            }

            if (SqlDataInput == null)
            {
                AppendHtmlHeading("View Metrics", true, false, 2, userHash, responseBodyArrayList);

                string sComment = "";
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                sComment = "There is no record of activity in this course.";
                AppendHtmlText("", iq.SCREENTEXTCOLOR, userHash, sComment, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlHeading("Overall Summary", true, false, 2, userHash, responseBodyArrayList);


                // Parallel lists indexed by a user's position in UserIDListWithRows. The query
                // filters on one UserID, so they hold at most one entry here.
                ArrayList UserIDListWithRows = new ArrayList();
                ArrayList DaysArray = new ArrayList();
                ArrayList HitsArray = new ArrayList();
                ArrayList LastTimeArray = new ArrayList();
                ArrayList FirstTimeArray = new ArrayList();
                ArrayList PriorTimeArray = new ArrayList();
                ArrayList ElapsedTimeArray = new ArrayList();
                // Holds the previous row's timestamp for the elapsed-time sum; it is one variable
                // for the whole pass, not one per user.
                long LastUseTime = -1;

                while (SqlDataInput.Read())
                {
                    int iRowUserID = (int)SqlDataInput["UserID"];
                    sScratch = (string)SqlDataInput["DateTime"];
                    // DateTime is stored as text and parsed with Convert.ToInt64, which throws on
                    // text that is not a whole number. It is treated as milliseconds, since hours
                    // are computed below by dividing by 1000*60*60.
                    long lCurrentUseTimeInteger = System.Convert.ToInt64(sScratch);

                    if (UserIDListWithRows.Contains(iRowUserID))
                    {
                        int iIndex = UserIDListWithRows.IndexOf(iRowUserID);

                        int Days = (int)DaysArray[iIndex];
                        int Hits = (int)HitsArray[iIndex];
                        string LastTime = (string)LastTimeArray[iIndex];
                        long LastTimeInteger = System.Convert.ToInt64(LastTime);
                        string PriorTime = (string)PriorTimeArray[iIndex];
                        long PriorTimeInteger = System.Convert.ToInt64(PriorTime);

                        Hits = Hits + 1;
                        HitsArray[iIndex] = Hits;
                        LastTimeArray[iIndex] = sScratch;

                        // A day is counted when a hit comes more than iq.DAY_IN_MILLISECONDS after
                        // the last counted one, which then becomes the new reference. With D as
                        // that span, hits at 0, 0.5D, 1.2D and 1.5D give 2 days: only 1.2D exceeds
                        // the span, and 1.5D is measured from 1.2D.
                        if ((lCurrentUseTimeInteger - PriorTimeInteger) > (iq.DAY_IN_MILLISECONDS))
                        {
                            Days = Days + 1;
                            DaysArray[iIndex] = Days;
                            PriorTimeArray[iIndex] = sScratch;
                        }

                        long CurrentTimeInteger = System.Convert.ToInt64(sScratch);
                        // Gaps shorter than iq.HOUR_IN_MILLISECONDS are added to the elapsed
                        // total, and longer gaps add nothing. Hits at 0, 600,000 and 1,200,000 add
                        // 1,200,000 provided both gaps are under that threshold.
                        if ((CurrentTimeInteger - LastUseTime) < (iq.HOUR_IN_MILLISECONDS))
                        {
                            long ElapsedTime = ((long)ElapsedTimeArray[iIndex]);
                            ElapsedTime += CurrentTimeInteger - LastUseTime;
                            ElapsedTimeArray[iIndex] = ElapsedTime;
                        }
                        LastUseTime = System.Convert.ToInt64(sScratch);
                    }
                    else
                    {
                        // A user's first row starts Hits and Days at 1, sets all three timestamps
                        // to this row, and starts elapsed time at 0L. The L suffix boxes a long,
                        // which the (long) unbox above requires.
                        UserIDListWithRows.Add(iRowUserID);
                        HitsArray.Add(1);
                        PriorTimeArray.Add(sScratch);
                        DaysArray.Add(1);
                        FirstTimeArray.Add(sScratch);
                        LastTimeArray.Add(sScratch);
                        LastUseTime = System.Convert.ToInt64(sScratch);
                        ElapsedTimeArray.Add(0L);
                    }

                } // while ( ! EOF) go to next row
                SqlDataInput.Close();

                // Now construct a table

                DataTable SummaryTable = new DataTable("HistoryTable");
                DataColumn nameColumn = new DataColumn();
                nameColumn.DataType = System.Type.GetType("System.String");
                nameColumn.ColumnName = "User";
                nameColumn.DefaultValue = "";
                SummaryTable.Columns.Add(nameColumn);

                DataColumn dateColumn0 = new DataColumn();
                dateColumn0.DataType = System.Type.GetType("System.String");
                dateColumn0.ColumnName = "Days";
                dateColumn0.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn0);

                DataColumn dateColumn1 = new DataColumn();
                dateColumn1.DataType = System.Type.GetType("System.String");
                dateColumn1.ColumnName = "Hits";
                dateColumn1.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn1);

                DataColumn dateColumn2 = new DataColumn();
                dateColumn2.DataType = System.Type.GetType("System.String");
                dateColumn2.ColumnName = "Hours";
                dateColumn2.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn2);

                DataColumn dateColumn3 = new DataColumn();
                dateColumn3.DataType = System.Type.GetType("System.String");
                dateColumn3.ColumnName = "First Visited";
                dateColumn3.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn3);

                DataColumn dateColumn4 = new DataColumn();
                dateColumn4.DataType = System.Type.GetType("System.String");
                dateColumn4.ColumnName = "Last Visited";
                dateColumn4.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn4);

                // Copy duplicates both schema and rows, but the table has no rows yet, so
                // SummaryTable1 starts as an empty table with the same columns and later receives
                // the rows in sorted order.
                DataTable SummaryTable1 = SummaryTable.Copy();


                int rowcount = 0;
                int TotalHits = 0;

                for (int i = 0; i < UserIDListWithRows.Count; i++)
                {
                    int iRowUserID = (int)UserIDListWithRows[i];
                    // Only positive user IDs get a summary row.
                    if (iRowUserID > 0)
                    {
                        DataRow newrow = SummaryTable.NewRow();

                        string sUser = GetLastNameFromUserID(iRowUserID, userHash, responseBodyArrayList) + ", "
                            + GetFirstNameFromUserID(iRowUserID, userHash, responseBodyArrayList);
                        newrow["User"] = sUser;

                        int iDays = (int)DaysArray[i];
                        newrow["Days"] = iDays.ToString();

                        int iHits = (int)HitsArray[i];
                        newrow["Hits"] = iHits.ToString();

                        long ElapsedTime = ((long)ElapsedTimeArray[i]);
                        // Hours are milliseconds divided by 3,600,000; 5,400,000 gives 1.5 before
                        // RoundFloatToNearestDecimal formats it as text.
                        float fHours = (float)ElapsedTime / (float)(1000 * 60 * 60);
                        string sHours = this.RoundFloatToNearestDecimal(fHours);

                        newrow["Hours"] = sHours.ToString();

                        string sFirstTime = (string)FirstTimeArray[i];
                        newrow["First Visited"] = sFirstTime;

                        string sLastTime = (string)LastTimeArray[i];
                        newrow["Last Visited"] = sLastTime;

                        // When both name lookups return empty text, the label is just a comma and
                        // space, and the row is left out of the summary.
                        if (!(sUser.Equals(", ")))
                        {
                            SummaryTable.LoadDataRow(newrow.ItemArray, true);
                            rowcount++;
                            TotalHits = TotalHits + iHits;
                        }
                    }
                }

                // Select with a null filter and the sort User returns the rows ordered by name.
                // Loading them one by one into SummaryTable1 hands AppendHtmlDataTable a table
                // already in that order.
                DataRow[] rows0 = SummaryTable.Select(null, "User");
                for (int i = 0; i < rows0.Length; i++)
                {
                    SummaryTable1.LoadDataRow(rows0[i].ItemArray, true);
                }
                AppendHtmlDataTable(SummaryTable1, "Overall Summary", true,
                    iq.iQueueCapacity + 2, iq.iQueueCapacity + 2, true, "", userHash, responseBodyArrayList);

                AppendHtmlHeading("Usage Per Command", true, false, 2, userHash, responseBodyArrayList);


                // produce the UsagePerCommand table
                ArrayList commandListWithRows = new ArrayList();
                ArrayList DaysArray2 = new ArrayList();
                ArrayList HitsArray2 = new ArrayList();
                ArrayList LastTimeArray2 = new ArrayList();
                ArrayList PriorTimeArray2 = new ArrayList();

                // Runs the same query text again, this time grouping by the command column instead
                // of the user. It counts days and hits with the same rules but keeps no elapsed
                // time.
                SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);

                while (SqlDataInput.Read())
                {
                    string sRowCommand = (string)SqlDataInput["command"];
                    sScratch = (string)SqlDataInput["DateTime"];
                    long lCurrentUseTimeInteger = System.Convert.ToInt64(sScratch);

                    if (commandListWithRows.Contains(sRowCommand))
                    {
                        int iIndex = commandListWithRows.IndexOf(sRowCommand);
                        int Days = (int)DaysArray2[iIndex];
                        int Hits = (int)HitsArray2[iIndex];
                        string LastTime = (string)LastTimeArray2[iIndex];
                        long LastTimeInteger = System.Convert.ToInt64(LastTime);
                        string PriorTime = (string)PriorTimeArray2[iIndex];
                        long PriorTimeInteger = System.Convert.ToInt64(PriorTime);

                        Hits = Hits + 1;
                        HitsArray2[iIndex] = Hits;
                        LastTimeArray2[iIndex] = sScratch;    // update LastTime

                        // Uses the same day rule as the per-user pass, but each command keeps its
                        // own reference timestamp in PriorTimeArray2.
                        if ((lCurrentUseTimeInteger - PriorTimeInteger) > (iq.DAY_IN_MILLISECONDS))
                        {
                            Days = Days + 1;
                            DaysArray2[iIndex] = Days;
                            PriorTimeArray2[iIndex] = sScratch;
                        }
                    }
                    else
                    {
                        commandListWithRows.Add(sRowCommand);
                        DaysArray2.Add(1);
                        PriorTimeArray2.Add(sScratch);
                        HitsArray2.Add(1);
                        LastTimeArray2.Add(sScratch);
                    }

                } // while ( ! EOF) go to next row
                SqlDataInput.Close();

                // Now construct a table

                SummaryTable = new DataTable("HistoryTable");
                nameColumn = new DataColumn();
                nameColumn.DataType = System.Type.GetType("System.String");
                nameColumn.ColumnName = "Command";
                nameColumn.DefaultValue = "";
                SummaryTable.Columns.Add(nameColumn);

                dateColumn0 = new DataColumn();
                dateColumn0.DataType = System.Type.GetType("System.String");
                dateColumn0.ColumnName = "Days";
                dateColumn0.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn0);

                dateColumn1 = new DataColumn();
                dateColumn1.DataType = System.Type.GetType("System.String");
                dateColumn1.ColumnName = "Hits";
                dateColumn1.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn1);

                dateColumn4 = new DataColumn();
                dateColumn4.DataType = System.Type.GetType("System.String");
                dateColumn4.ColumnName = "Last Visited";
                dateColumn4.DefaultValue = "";
                SummaryTable.Columns.Add(dateColumn4);

                SummaryTable1 = SummaryTable.Copy();


                TotalHits = 0;
                int iRowCount = 0;
                for (int i = 0; i < commandListWithRows.Count; i++)
                {
                    string sRowCommand = (string)commandListWithRows[i];
                    // Commands with empty text get no row in the per-command table.
                    if (sRowCommand.Length > 0)
                    {
                        DataRow newrow = SummaryTable.NewRow();
                        newrow["Command"] = sRowCommand;

                        int iDays = (int)DaysArray2[i];
                        newrow["Days"] = iDays.ToString();

                        int iHits = (int)HitsArray2[i];
                        newrow["Hits"] = iHits.ToString();
                        TotalHits = TotalHits + iHits;

                        string sLastTime = (string)LastTimeArray2[i];
                        newrow["Last Visited"] = sLastTime;

                        SummaryTable.LoadDataRow(newrow.ItemArray, true);
                        iRowCount++;
                    }
                }

                // Sorts the per-command rows by command name, then copies them into the empty
                // clone so the rendered table keeps that order.
                rows0 = SummaryTable.Select(null, "Command");
                for (int i = 0; i < rows0.Length; i++)
                {
                    SummaryTable1.LoadDataRow(rows0[i].ItemArray, true);
                }
                AppendHtmlDataTable(SummaryTable1, "Usage Per Command", true,
                    iq.iQueueCapacity + 2, iq.iQueueCapacity + 2, true, "", userHash, responseBodyArrayList);

                DataTable OutputTable = new DataTable("HistoryPerHitTable");

                DataColumn eraColumn = new DataColumn();
                eraColumn.DataType = System.Type.GetType("System.String");
                eraColumn.ColumnName = "DateTime";
                eraColumn.DefaultValue = "";
                OutputTable.Columns.Add(eraColumn);

                DataColumn timeColumn = new DataColumn();
                timeColumn.DataType = System.Type.GetType("System.String");
                timeColumn.ColumnName = "Command";
                timeColumn.DefaultValue = "";
                OutputTable.Columns.Add(timeColumn);

                eraColumn = new DataColumn();
                eraColumn.DataType = System.Type.GetType("System.String");
                eraColumn.ColumnName = "Source URL";
                eraColumn.DefaultValue = "";
                OutputTable.Columns.Add(eraColumn);

                eraColumn = new DataColumn();
                eraColumn.DataType = System.Type.GetType("System.String");
                eraColumn.ColumnName = "Seconds Elapsed";
                eraColumn.DefaultValue = "";
                OutputTable.Columns.Add(eraColumn);

                // The third run of the same query lists every hit in timestamp order.
                SqlDataInput = SubmitSqlExecuteReader(sSQL, true, userHash);

                int iRow1 = 0;
                // Starts at 0, so the first row's gap is measured from zero; that row shows a
                // value only if its timestamp alone is under the threshold.
                long lastTenths = 0;

                if (SqlDataInput != null)
                {
                    while (SqlDataInput.Read())
                    {
                        string sRowCommand = (string)SqlDataInput["command"];
                        string sUnivTime = (string)SqlDataInput["DateTime"];
                        string sSourceURL = (string)SqlDataInput["SourceURL"];

                        long UnivTimeInteger = System.Convert.ToInt64(sUnivTime);

                        iRow1++;

                        long lTenthsTime = System.Convert.ToInt64(sUnivTime);

                        string sElapsedMicroseconds = "";

                        // Gaps under iq.HOUR_IN_MILLISECONDS are shown in seconds, so 2,500
                        // becomes 2.5. Longer gaps leave the cell empty.
                        if (lTenthsTime - lastTenths < (iq.HOUR_IN_MILLISECONDS))
                        {
                            long lElapsedMicroseconds = lTenthsTime - lastTenths;
                            float fElapsedSeconds = (float)lElapsedMicroseconds / (float)1000;
                            sElapsedMicroseconds = this.RoundFloatToNearestDecimal(fElapsedSeconds);

                        }
                        lastTenths = System.Convert.ToInt64(sUnivTime);

                        DataRow newrow = OutputTable.NewRow();
                        newrow["DateTime"] = sUnivTime;
                        newrow["Command"] = sRowCommand;
                        newrow["Source URL"] = sSourceURL;

                        string temp2 = sElapsedMicroseconds;
                        // Pads with &nbsp; so the periods line up in one column: the text gets 11
                        // minus the period's index in spaces. For 12.5 the period is at index 2,
                        // so nine spaces come first.
                        int period = sElapsedMicroseconds.IndexOf(".");
                        if (period != -1)
                        {
                            temp2 = "";
                            for (int i = 0; i < 11 - period; i++)
                            {
                                temp2 = temp2 + "&nbsp;";
                            }
                            temp2 = temp2 + sElapsedMicroseconds;
                        }
                        else
                        {
                            temp2 = "";
                            // Without a period, the padding is 11 minus the length and .0 is
                            // appended, so 12 becomes nine spaces plus 12.0. An empty value
                            // becomes eleven spaces with no .0.
                            for (int i = 0; i < 11 - sElapsedMicroseconds.Length; i++)
                            {
                                temp2 = temp2 + "&nbsp;";
                            }
                            temp2 = temp2 + sElapsedMicroseconds;
                            if (sElapsedMicroseconds.Length > 0)
                            {
                                temp2 = temp2 + ".0";
                            }
                        }

                        newrow["Seconds Elapsed"] = temp2;
                        OutputTable.LoadDataRow(newrow.ItemArray, true);
                    } // while reading metrics
                    SqlDataInput.Close();
                }

                AppendHtmlHeading("Usage Per Hit", true, false, 2, userHash, responseBodyArrayList);
                AppendHtmlDataTable(OutputTable, "Usage Per Command", true,
                    iq.iQueueCapacity + 2, iq.iQueueCapacity + 2, true, "", userHash, responseBodyArrayList);
            } // if anything to display

            // Whichever branch ran, the page ends with the metrics form for picking another
            // student, then spacing and the options block.
            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
            AppendHtmlHeading("See Metrics for Another Student on the Roster", true, false, 2, userHash, responseBodyArrayList);
            displaySeeMetricsForStudentOnRosterFormGuts(userHash, responseBodyArrayList);


            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, iq.bCenteringDueToSidebar, responseBodyArrayList);

        } // seeMetricsForStudentOnRoster

        /// <summary>
        /// int.TryParse with default integer styles accepts surrounding whitespace and a leading
        /// sign, so " 42" and "-7" pass. It rejects null, an empty string, "4.2", and any value
        /// outside the int range such as 99999999999.
        /// </summary>
        private static bool IsRequestValueAnInteger(string sValue)
        {
            int iValue;
            return int.TryParse(sValue, out iValue);
        }

        #endregion
    } // class Roster
} // namespace Serf
