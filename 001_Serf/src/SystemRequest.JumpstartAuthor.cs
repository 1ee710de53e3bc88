/*
 * Builds a new course from one posted form and shows the outcome as an HTML page, and also renders
 * a form for the local content CD location. jumpstartAuthor reads fields and uploaded files from
 * the HttpRequest stored in userHash and validates them. It then writes rows for the instructor,
 * syllabus, calendar, style, roster, course, room and student through the inherited SQL helpers. A
 * failed early step ends it with an error page. Lines describing what succeeded are collected
 * locally and shown only at the end, after the user's state in userHash has been switched to the
 * new course. displayCDinfoForm appends form markup to responseBodyArrayList, prefilled from the
 * CD value kept in userHash.
 */
namespace Serf
{
    public partial class SystemRequest : Utility
    {
        /// <summary>
        /// Runs the whole jumpstart in a fixed order: course uniqueness, instructor, title
        /// uniqueness, syllabus/calendar/style/roster creation, the course row, optional room,
        /// optional student, file imports, then the state switch and results page. Every check that
        /// can stop the method with an error message comes before the insert it protects. Later
        /// failures, such as a bad student or a corrupt import file, only add a note to the
        /// results. Rows inserted before a fatal error are left in the database; nothing here rolls
        /// them back.
        /// </summary>
        public void jumpstartAuthor(System.Collections.Hashtable userHash,
                                    System.Collections.ArrayList responseBodyArrayList)
        {
            // Used only in the import section near the end, to turn each uploaded file into lines
            // and load them into the tables.
            ImportExport ie = new ImportExport();
            // The request and response objects travel in userHash under these keys; request
            // supplies every form field and posted file read below.
            System.Web.HttpResponse response = (System.Web.HttpResponse)userHash["HttpResponse"];
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash["HttpRequest"];

            // Form values are held as strings until needed. The instructor and student values are
            // later replaced by numeric IDs, still kept in string form.
            string sInstructor = null;
            string sInstructorTicket = null;
            string sInstructorFirstName = null;
            string sInstructorLastName = null;
            string sPrefix = null;
            string sSuffix = null;
            string sSection = null;
            string sTerm = null;
            string sCourseTitle = null;
            string sSyllabusTitle = null;
            string sCalendarTitle = null;
            string sRosterTitle = null;
            string sVirtualRoom = null;
            string sStyleTitle = null;
            string sTimeZone = null;
            string sStudent = null;
            string sStudentTicket = null;
            string sStudentFirstName = null;
            string sStudentLastName = null;
            string sUseExistingPools = null;
            string sExistingSyllabus = null;
            string sExistingStyle = null;

            // Each stays null when the form did not post that file input, and a null skips that
            // import.
            System.Web.HttpPostedFile postedSyllabusFile = null;
            System.Web.HttpPostedFile postedCalendarFile = null;
            System.Web.HttpPostedFile postedStyleFile = null;

            string myStatementString = "";
            string concatStr;
            int insInstructorID = 0;
            string instructorFullName = null;
            int instructorID;
            object temp;
            // Shared by the course, instructor and student lookups; each use closes it before the
            // next query.
            System.Data.SqlClient.SqlDataReader myReader = null;
            // Collects HTML-ready lines describing what was created or what went wrong after the
            // course row exists; they are written out in order on the results page.
            System.Collections.ArrayList resultAL = new System.Collections.ArrayList();

            //--------------------------------------------------------------------
            // Check that the course doesn't already exist.

            if (request["Prefix"].CompareTo("") == 0 || request["Suffix"].CompareTo("") == 0 ||
                request["Section"].CompareTo("") == 0 || request["Term"].CompareTo("") == 0 ||
                request["CourseTitle"].CompareTo("") == 0)
            {
                // Any blank course identity field or title stops the method here, before any
                // database access. The message goes through AppendHtmlTotalFeedbackMessage, which
                // receives the response list.
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The jumpstarter could not create the new course",
                   "because you did not complete the prefix, suffix, section,",
                   "term, and and title fields for the new course.",
                   "Click your browser's Back button to correct the problem.",
                   userHash, responseBodyArrayList);
                return;
            }
            // These five values identify the course and are reused for the default titles, the
            // course row and the display name.
            sPrefix = request["Prefix"];
            sSuffix = request["Suffix"];
            sSection = request["Section"];
            sTerm = request["Term"];
            sCourseTitle = request["CourseTitle"];

            // Text fields are stored in their ConvertCriticalCharsToHtmlHexCodes form, so the
            // lookup applies the same conversion for the comparison to match stored rows. The
            // title is not part of the key: the same prefix, suffix, section and term with a
            // different title still counts as a duplicate.
            myStatementString = "select CourseID from Courses where Prefix = '" + ConvertCriticalCharsToHtmlHexCodes(sPrefix) +
                                "' and Suffix = '" + ConvertCriticalCharsToHtmlHexCodes(sSuffix) +
                                "' and Sect = '" + ConvertCriticalCharsToHtmlHexCodes(sSection) +
                                "' and Term = '" + ConvertCriticalCharsToHtmlHexCodes(sTerm) + "'";
            // Any returned row sets the flag. A null reader, meaning the query could not be run,
            // leaves it false, and the method carries on as if the course were new.
            bool bCourseAlreadyExists = false;
            myReader = SubmitSqlExecuteReader(myStatementString, true, userHash);
            if (myReader != null)
            {
                while (myReader.Read())
                {
                    bCourseAlreadyExists = true;
                }
                myReader.Close();
            }
            if (bCourseAlreadyExists)
            {
                // The raw values are HTML-encoded for display, so the message shows what the user
                // typed rather than the converted stored form.
                concatStr = "";
                concatStr += "The course ";
                concatStr += System.Web.HttpUtility.HtmlEncode(sPrefix); concatStr += "-"; concatStr += System.Web.HttpUtility.HtmlEncode(sSuffix); concatStr += "-";
                concatStr += System.Web.HttpUtility.HtmlEncode(sSection); concatStr += "-"; concatStr += System.Web.HttpUtility.HtmlEncode(sTerm);
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                    concatStr, " was not created because it already exists.", "", "",
                    userHash, responseBodyArrayList);
                return;
            }


            //--------------------------------------------------------------------
            // Get or create the needed instructor.

            sInstructor = request["Instructor"];
            // The instructor value "0" means a new instructor should be made from the ticket and
            // name fields; any other value is taken as an existing user ID and is checked as a
            // number further down.
            sInstructorTicket = request["InstructorTicket"];
            sInstructorFirstName = request["InstructorFirstName"];
            sInstructorLastName = request["InstructorLastName"];
            if (sInstructor.CompareTo("0") == 0)
            {
                // All three new-instructor fields are required; one blank stops the method before
                // any user lookup or insert.
                if (sInstructorTicket.CompareTo("") == 0 || sInstructorFirstName.CompareTo("") == 0
                        || sInstructorLastName.CompareTo("") == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The jumpstarter could not create the new instructor",
                       "because you did not complete the first name, last name,",
                       "and ticket fields for the new instructor.",
                       "Click your browser's Back button to correct the problem.",
                       userHash, responseBodyArrayList);
                        return;
                }

                // Tickets must be unique across Users, so any existing user with this ticket
                // blocks creation of the instructor. The student path below reuses such a user
                // instead.
                bool bInstructorTicketAlreadyExists = false;
                myStatementString = "select UserID, SerfName, FirstName, UserType from Users where ";
                myStatementString += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sInstructorTicket) + "'";
                short existingInstructorType;
                instructorID = 0;
                instructorFullName = "";
                // Only the first matching row is read. Any match sets the flag that ends the
                // method with an error.
                myReader = SubmitSqlExecuteReader(myStatementString, true, userHash);
                if (myReader != null)
                {
                    if (myReader.Read())
                    {
                        instructorID = (int)myReader["UserID"];
                        instructorFullName = (string)myReader["SerfName"];
                        if (instructorFullName != null)
                        {
                            instructorFullName = instructorFullName.Trim();
                        }
                        else
                        {
                            instructorFullName = "";
                        }
                        ConvertHtmlHexCodesToChars(instructorFullName, false);
                        existingInstructorType = (short)myReader["UserType"];
                        bInstructorTicketAlreadyExists = true;
                    }
                    myReader.Close();
                }
                if (bInstructorTicketAlreadyExists)
                {
                    // The ticket is shown decoded from its converted form and then HTML-encoded,
                    // so special characters appear as typed and are safe in the page.
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new instructor could not be created because the token",
                        System.Web.HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sInstructorTicket, false)),
                       "has already been assigned to another user.",
                       "Every Serf token must be unique.<br><br>Click your browser's Back button to try again.",
                       userHash, responseBodyArrayList);
                    return;
                }

                // A zero ID is treated as failure and ends the method. Whatever error output there
                // is comes from the helper, which receives the response list.
                insInstructorID = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
                if (insInstructorID == 0)
                {
                    return;
                }
                // Values are positional, so their order must follow the Users table's column
                // order. The 3 in the middle is the user type given to instructors; the student
                // insert below uses 5. Unused text columns get empty strings and the two numeric
                // ones get 0.
                myStatementString =
                    "insert into Users values (" + insInstructorID + ", '', '', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sInstructorFirstName.ToString()) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sInstructorLastName.ToString()) +
                    "', 3, '', '', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sInstructorTicket.ToString()) +
                    "', 0, 0, '')";
                // A zero result from the non-query helper counts as a failed insert here and
                // everywhere below.
                if (SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new instructor could not be created because an SQL error occurred.",
                       "Please report this error to your Serf system staff.", "", "",
                       userHash, responseBodyArrayList);
                     return;
                }

                // The new UserID is read back by ticket rather than taken from insInstructorID. A
                // null scalar or a zero ID means the row cannot be found, and the method stops.
                myStatementString = "select UserID from Users where ";
                myStatementString += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sInstructorTicket) + "'";
                instructorFullName = "";
                instructorID = 0;
                temp = SubmitSqlExecuteScalar(myStatementString, userHash);
                if (temp != null)
                {
                    instructorID = (int)temp;
                }
                // On success the new ID replaces the "0" in sInstructor, so the numeric check
                // below and every later insert use it as the owner.
                if (instructorID != 0)
                {
                    sInstructor = "" + instructorID;
                }
                else
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new instructor's userID could not be retrieved",
                       "after the new instructor got created.",
                       "Please report this error to your Serf system staff.", "",
                       userHash, responseBodyArrayList);
                    return;
                }
            }

            int instructorIDValue;
            // Validates either the selected existing ID or the newly created one. The parsed value
            // is written back, so for example " 42 " becomes "42" before sInstructor is
            // concatenated into the INSERT statements as a bare number.
            if (!int.TryParse(sInstructor, out instructorIDValue))
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The jumpstarter could not use the selected instructor",
                   "because the instructor identifier is not a number.", "",
                   "Click your browser's Back button to correct the problem.",
                   userHash, responseBodyArrayList);
                return;
            }
            sInstructor = "" + instructorIDValue;

            //--------------------------------------------------------------------
            // Check that the syllabus, calendar, or roster of the same name aren't already in use.

            sSyllabusTitle = request["SyllabusTitle"];
            // Any title left blank gets a default built from courseName in the next steps.
            sCalendarTitle = request["CalendarTitle"];
            sRosterTitle = request["RosterTitle"];
            sVirtualRoom = request["VirtualRoom"];
            sStyleTitle = request["StyleTitle"];
            sTimeZone = request["TimeZone"];

            // For example prefix ENG, suffix 101, section 02 and term T1 give "ENG-101-02-T1".
            // That name yields the default titles "ENG-101-02-T1 syllabus", "... calendar", "...
            // roster" and "... style".
            string courseName = sPrefix + "-" + sSuffix + "-" + sSection + "-" + sTerm;
            // -1 is the "not found" marker for these IDs. A successful scalar lookup replaces it
            // with a real ID, and comparisons against -1 decide both the duplicate checks and the
            // post-insert checks.
            int syllabusID = -1;
            int existingSyllabusID = -1;
            if (sSyllabusTitle.CompareTo("") == 0)
            {
                sSyllabusTitle = courseName + " syllabus";
            }
            int calendarID = -1;
            int existingCalendarID = -1;
            if (sCalendarTitle.CompareTo("") == 0)
            {
                sCalendarTitle = courseName + " calendar";
            }
            int rosterID = -1;
            int existingRosterID = -1;
            if (sRosterTitle.CompareTo("") == 0)
            {
                sRosterTitle = courseName + " roster";
            }
            int styleID = -1;
            if (sStyleTitle.CompareTo("") == 0)
            {
                sStyleTitle = courseName + " style";
            }

            // All four title checks run before any of the four inserts. A clash on any title stops
            // the method before any syllabus, calendar, style or roster row is written, though an
            // instructor created above stays.
            myStatementString = "select SyllabusID from Syllabi where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                existingSyllabusID = (int)temp;
            }
            // Any syllabus already carrying this title, even one the form offered for reuse, stops
            // the jumpstart; titles must be unique across Syllabi.
            if (existingSyllabusID != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "A syllabus that has the name", System.Web.HttpUtility.HtmlEncode(sSyllabusTitle),
                   "already exists.  You must choose a unique title.",
                   "Press your browser's Back button to correct this problem.",
                   userHash, responseBodyArrayList);
                return;
            }

            // Same uniqueness rule for calendar titles, checked against CalendarIndex.
            myStatementString = "select CalendarID from CalendarIndex where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                existingCalendarID = (int)temp;
            }
            if (existingCalendarID != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "A calendar that has the name", System.Web.HttpUtility.HtmlEncode(sCalendarTitle),
                   "already exists.  You must choose a unique title.",
                   "Press your browser's Back button to correct this problem.",
                   userHash, responseBodyArrayList);
                return;
            }

            // The style title is checked even when an existing style will be reused later, so a
            // default or typed style title that already exists still ends the method.
            myStatementString = "select StyleID from StyleIndex where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sStyleTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                int existingStyleID = (int)temp;
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "A style that has the name", System.Web.HttpUtility.HtmlEncode(sStyleTitle),
                   "already exists.  You must choose a unique title.",
                   "Press your browser's Back button to correct this problem.",
                   userHash, responseBodyArrayList);
                return;
            }

            // Roster titles must also be unique, checked against RosterIndex.
            myStatementString = "select RosterID from RosterIndex where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sRosterTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                existingRosterID = (int)temp;
            }
            if (existingRosterID != -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "A roster that has the name", System.Web.HttpUtility.HtmlEncode(sRosterTitle),
                   "already exists.  You must choose a unique title.",
                   "Press your browser's Back button to correct this problem.",
                   userHash, responseBodyArrayList);
                return;
            }

            //--------------------------------------------------------------------
            // Get or create the needed syllabus, calendar, roster, and style.

            sStudent = request["Student"];
            // The student fields are read now but used only after the course exists; an unusable
            // student never prevents course creation.
            sStudentTicket = request["StudentTicket"];
            sStudentFirstName = request["StudentFirstName"];
            sStudentLastName = request["StudentLastName"];

            // Decides how imported syllabus data treats existing pools. Only the values "No" and
            // "3" change behavior; anything else leaves both import flags false.
            sUseExistingPools = request["UseExistingPools"];
            sExistingSyllabus = request["ExistingSyllabus"];
            sExistingStyle = request["ExistingStyle"];

            // Files absent from the post come back null here, which turns off the matching import
            // section.
            postedSyllabusFile = request.Files["SyllabusFile"];
            postedCalendarFile = request.Files["CalendarFile"];
            postedStyleFile = request.Files["StyleFile"];

            // "-1" and "0" both mean "create a new syllabus". Any other value is taken as the ID
            // of an existing syllabus, which the new course then shares, and no Syllabi row is
            // written.
            if (sExistingSyllabus != "-1" && sExistingSyllabus != "0")
            {
                syllabusID = System.Convert.ToInt32(sExistingSyllabus);
            }
            else
            {
                // A new syllabus row holds its ID, the instructor ID as owner, and the converted
                // title.
                int insSyllabusID = GetIdentityForColumnInTable("Syllabi", "SyllabusID", userHash, responseBodyArrayList);
                if (insSyllabusID == 0)
                {
                    return;
                }
                myStatementString =
                    "insert into Syllabi values (" + insSyllabusID + ", " + sInstructor + ", '" +
                    ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle.ToString()) + "')";
                if (SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new syllabus could not be created.",
                       "Please report this error to your Serf system staff.", "", "",
                       userHash, responseBodyArrayList);
                    return;
                }
                // The ID is read back by title, which the uniqueness check above guarantees
                // matched no other row before the insert.
                myStatementString = "select SyllabusID from Syllabi where ";
                myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sSyllabusTitle) + "'";
                temp = SubmitSqlExecuteScalar(myStatementString, userHash);
                if (temp != null)
                {
                    syllabusID = (int)temp;
                }
                // -1 still here means the title lookup returned nothing after a reported
                // successful insert, so the method stops instead of building a course with a
                // missing syllabus.
                if (syllabusID == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new syllabus could not be identified",
                       "after the new syllabus got created.",
                       "Please report this error to your Serf system staff.", "",
                       userHash, responseBodyArrayList);
                    return;
                }
            }

            // Unlike the syllabus and style, the calendar is always new for a jumpstarted course.
            int insCalendarID = GetIdentityForColumnInTable("CalendarIndex", "CalendarID", userHash, responseBodyArrayList);
            if (insCalendarID == 0)
            {
                return;
            }
            // Same three-column shape as the syllabus row: ID, owning instructor, converted title.
            myStatementString =
                "insert into CalendarIndex values (" + insCalendarID + ", " + sInstructor + ", '" +
                ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle.ToString()) + "')";
            if (SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The new calendar could not be created.",
                   "Please report this error to your Serf system staff.", "", "",
                   userHash, responseBodyArrayList);
                return;
            }
            // The ID is read back by the title just inserted; -1 after this lookup stops the
            // method.
            myStatementString = "select CalendarID from CalendarIndex where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sCalendarTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                calendarID = (int)temp;
            }
            if (calendarID == -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The new calendar could not be identified",
                   "after the new calendar got created.",
                   "Please report this error to your Serf system staff.", "",
                   userHash, responseBodyArrayList);
                return;
            }

            // Same convention as the syllabus: "-1" or "0" creates a new style, and any other
            // value reuses that style ID as is.
            if (sExistingStyle != "-1" && sExistingStyle != "0")
            {
                styleID = System.Convert.ToInt32(sExistingStyle);
            }
            else
            {
                // A new style row gets its ID, the owner and the title that was checked for
                // uniqueness above.
                int insStyleID = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash, responseBodyArrayList);
                if (insStyleID == 0)
                {
                    return;
                }
                myStatementString =
                    "insert into StyleIndex values (" + insStyleID + ", " + sInstructor + ", '" +
                    ConvertCriticalCharsToHtmlHexCodes(sStyleTitle.ToString()) + "')";
                if (SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new style could not be created.",
                       "Please report this error to your Serf system staff.", "", "",
                       userHash, responseBodyArrayList);
                    return;
                }
                myStatementString = "select StyleID from StyleIndex where ";
                myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sStyleTitle) + "'";
                temp = SubmitSqlExecuteScalar(myStatementString, userHash);
                if (temp != null)
                {
                    styleID = (int)temp;
                }
                if (styleID == -1)
                {
                    AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                       "The new style could not be identified",
                       "after the new style got created.",
                       "Please report this error to your Serf system staff.", "",
                       userHash, responseBodyArrayList);
                    return;
                }
            }

            // The roster is always new, so a student added below lands in a roster that belongs
            // only to this course.
            int insRosterID = GetIdentityForColumnInTable("RosterIndex", "RosterID", userHash, responseBodyArrayList);
            if (insRosterID == 0)
            {
                return;
            }
            // Roster index row: ID, owning instructor, converted title; the ID is then read back
            // by title like the others.
            myStatementString =
                "insert into RosterIndex values (" + insRosterID + ", " + sInstructor + ", '" +
                ConvertCriticalCharsToHtmlHexCodes(sRosterTitle.ToString()) + "')";
            if (SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The new roster could not be created.",
                   "Please report this error to your Serf system staff.", "", "",
                   userHash, responseBodyArrayList);
                return;
            }
            myStatementString = "select RosterID from RosterIndex where ";
            myStatementString += "Title = '" + ConvertCriticalCharsToHtmlHexCodes(sRosterTitle) + "'";
            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
            if (temp != null)
            {
                rosterID = (int)temp;
            }
            if (rosterID == -1)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The new roster could not be identified",
                   "after the new roster got created.",
                   "Please report this error to your Serf system staff.", "",
                   userHash, responseBodyArrayList);
                return;
            }

            //--------------------------------------------------------------------
            // Create the course itself.

            int insCourseID = 0;
            // The course row is written last among the required pieces, because it holds the IDs
            // of all four components.
            insCourseID = GetIdentityForColumnInTable("Courses", "CourseID", userHash, responseBodyArrayList);
            if (insCourseID == 0)
            {
                return;
            }
            int timeZone;
            // The result of TryParse is checked only in the condition below, so a non-numeric time
            // zone still builds the statement with timeZone as 0.
            bool bTimeZoneValid = int.TryParse(sTimeZone, out timeZone);
            // Positional values: ID, prefix, suffix, section, term, title, instructor, roster,
            // syllabus, calendar, style, a literal 0, time zone. For example instructor 42, roster
            // 7, syllabus 9, calendar 11, style 3 and time zone -5 give "..., 42, 7, 9, 11, 3, 0,
            // -5)".
            myStatementString =
                "insert into Courses values (" + insCourseID + ", '" +
                ConvertCriticalCharsToHtmlHexCodes(sPrefix.ToString()) + "', '" +
                ConvertCriticalCharsToHtmlHexCodes(sSuffix.ToString()) + "', '" +
                ConvertCriticalCharsToHtmlHexCodes(sSection.ToString()) + "', '" +
                ConvertCriticalCharsToHtmlHexCodes(sTerm.ToString()) + "', '" +
                ConvertCriticalCharsToHtmlHexCodes(sCourseTitle.ToString()) + "', " +
                sInstructor + ", " + rosterID + ", " + syllabusID + ", " + calendarID + ", " +
                styleID + ", 0, " + timeZone + ")";
            // Because the time zone test comes first, an invalid value skips the insert entirely
            // and reports an error. The syllabus, calendar, style and roster rows made above stay
            // in place, as the message says.
            if (!bTimeZoneValid || SubmitSQLExecuteNonQuery(myStatementString, userHash) == 0)
            {
                AppendHtmlTotalFeedbackMessage("Jumpstart Error",
                   "The new course could not be created,",
                   "although its components were created.",
                   "Please report this error to your Serf system staff.", "",
                   userHash, responseBodyArrayList);
                return;
            }

            // The room is optional. A missing or whitespace-only value leaves the course without a
            // room update.
            if (sVirtualRoom != null && sVirtualRoom.Trim().Length > 0)
            {
                // -999 marks "no room with this title yet". Any ID returned by the lookup replaces
                // it, so an existing room is shared instead of duplicated.
                int roomID = -999;
                myStatementString = "Select RoomID from Rooms where title = '" +
                    ConvertCriticalCharsToHtmlHexCodes(sVirtualRoom.ToString()) + "'";
                temp = SubmitSqlExecuteScalar(myStatementString, userHash);
                if (temp != null)
                {
                    roomID = (int)temp;
                }
                if (roomID == -999)
                {
                    // A new Rooms row is created only when no room has this title. A zero identity
                    // ends the method even though the course already exists.
                    roomID = GetIdentityForColumnInTable("Rooms", "RoomID", userHash, responseBodyArrayList);
                    if (roomID == 0)
                    {
                        return;
                    }
                    myStatementString = "insert into Rooms values (" + roomID + ", '" +
                        ConvertCriticalCharsToHtmlHexCodes(sVirtualRoom.ToString()) + "')";
                    SubmitSQLExecuteNonQuery(myStatementString, userHash);
                }
                // The course ID comes from insCourseID, known from the insert above, so no lookup
                // is needed. The result of this update and of the room insert is not checked.
                myStatementString = "update courses set RoomID = " + roomID + " where CourseID = " + insCourseID;
                SubmitSQLExecuteNonQuery(myStatementString, userHash);
            }

            string resultLine;
            // The summary wording depends on whether the syllabus was reused. The shared-syllabus
            // case also names the syllabus owner, who may differ from the new course's instructor.
            if (sExistingSyllabus != "-1" && sExistingSyllabus != "0")
            {
                resultLine = "Serf created a new course named " + System.Web.HttpUtility.HtmlEncode(courseName) + ",";
                resultAL.Add(resultLine);
                resultLine = "with a new calendar, style, and roster, all of which";
                resultAL.Add(resultLine);
                string instructorDisplayName = GetUserNameToDisplay(sInstructor.ToString(), userHash, responseBodyArrayList);
                resultLine = "belong to the instructor named " + instructorDisplayName;
                resultAL.Add(resultLine);
                // The owner is looked up from the syllabus row itself and turned into a display
                // name, so the message is right even when another instructor owns the shared
                // syllabus.
                resultLine = "<br />The new course uses the same physical syllabus identified by SyllabusID=" + sExistingSyllabus +
                    ", which is owned by " +
                    GetUserNameToDisplay(GetOwnerOfSyllabus(syllabusID, userHash, responseBodyArrayList).ToString(), userHash, responseBodyArrayList);
                resultAL.Add(resultLine);
            }
            else
            {
                resultLine = "Serf created a new course named " + System.Web.HttpUtility.HtmlEncode(courseName) + ",";
                resultAL.Add(resultLine);
                resultLine = "with a new syllabus, calendar, style, and roster, all of which";
                resultAL.Add(resultLine);
                string instructorDisplayName = GetUserNameToDisplay(sInstructor.ToString(), userHash, responseBodyArrayList);
                resultLine = "belong to the instructor named " + instructorDisplayName;
                resultAL.Add(resultLine);
            }

            //--------------------------------------------------------------------
            // Get or create the optional student and add him or her to the roster.

            if (sStudent.CompareTo("0") != 0 ||
                (sStudentTicket.CompareTo("") != 0 && sStudentFirstName.CompareTo("") != 0 && sStudentLastName.CompareTo("") != 0))
            {
                // The outer test lets in either a selected existing student, or a complete set of
                // new-student fields; a partly filled new student is silently ignored. Here "0"
                // again means "make or find a user from the ticket".
                if (sStudent.CompareTo("0") == 0)
                {
                    // From here on, student problems do not end the method. They add a note to
                    // resultAL and clear sStudent to "", which skips the roster insert.
                    int studentID = 0;
                    bool bStudentTicketAlreadyExists = false;
                    myStatementString = "select UserID, SerfName, FirstName, UserType from Users where ";
                    myStatementString += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sStudentTicket) + "'";
                    // Unlike the instructor path, an existing user with this ticket is reused as
                    // the student rather than treated as an error.
                    myReader = SubmitSqlExecuteReader(myStatementString, true, userHash);
                    if (myReader != null)
                    {
                        if (myReader.Read())
                        {
                            studentID = (int)myReader["UserID"];
                            string studentFullName = (string)myReader["SerfName"];
                            if (studentFullName != null)
                            {
                                studentFullName = studentFullName.Trim();
                            }
                            else
                            {
                                studentFullName = "";
                            }
                            ConvertHtmlHexCodesToChars(studentFullName, false);
                            short existingStudentType = (short)myReader["UserType"];
                            bStudentTicketAlreadyExists = true;
                        }
                        myReader.Close();
                    }
                    if (bStudentTicketAlreadyExists)
                    {
                        sStudent = "" + studentID;
                    }
                    else
                    {
                        // A zero identity still ends the whole method here, so the state switch
                        // and results page are skipped, although the course already exists.
                        int insStudentID = GetIdentityForColumnInTable("Users", "UserID", userHash, responseBodyArrayList);
                        if (insStudentID == 0)
                        {
                            return;
                        }
                        // Same positional Users layout as the instructor insert, with user type 5
                        // in place of 3.
                        myStatementString =
                            "insert into Users values (" + insStudentID + ", '', '', '" +
                            ConvertCriticalCharsToHtmlHexCodes(sStudentFirstName.ToString()) + "', '" +
                            ConvertCriticalCharsToHtmlHexCodes(sStudentLastName.ToString()) +
                            "', 5, '', '', '" +
                            ConvertCriticalCharsToHtmlHexCodes(sStudentTicket.ToString()) +
                            "', 0, 0, '')";
                        if (SubmitSQLExecuteNonQuery(myStatementString, userHash) != 0)
                        {
                            myStatementString = "select UserID from Users where ";
                            myStatementString += "Ticket = '" + ConvertCriticalCharsToHtmlHexCodes(sStudentTicket) + "'";
                            studentID = 0;
                            temp = SubmitSqlExecuteScalar(myStatementString, userHash);
                            if (temp != null)
                            {
                                studentID = (int)temp;
                            }
                            // As with the instructor, the new ID is read back by ticket, and 0
                            // means it could not be found.
                            if (studentID != 0)
                            {
                                sStudent = "" + studentID;
                            }
                            else
                            {
                                resultAL.Add("<br>The new student's userID could not be retrieved");
                                resultAL.Add("after the new student got created.");
                                resultAL.Add("Please report this error to your Serf system staff.");
                                sStudent = "";
                            }
                        }
                        else
                        {
                            resultAL.Add("<br>The new student could not be created because an SQL error occurred.");
                            resultAL.Add("Please report this error to your Serf system staff.");
                            sStudent = "";
                        }
                    }
                }
                // An empty sStudent marks a failure already reported above, so no roster row is
                // attempted.
                if (sStudent.CompareTo("") != 0)
                {
                    int studentIDValue;
                    bool bStudentAdded = false;
                    // A selected student value that is not a number skips the insert and falls
                    // through to the "could not be added" message.
                    if (int.TryParse(sStudent, out studentIDValue))
                    {
                        // A Rosters row links this roster's ID to the student's user ID.
                        myStatementString = "insert into Rosters values (" + rosterID + ", " + studentIDValue + ")";
                        bStudentAdded = SubmitSQLExecuteNonQuery(myStatementString, userHash) != 0;
                    }
                    if (bStudentAdded)
                    {
                        string studentDisplayName = GetUserNameToDisplay(sStudent.ToString(), userHash, responseBodyArrayList);
                        resultLine = "<br>The student named " + studentDisplayName;
                        resultAL.Add(resultLine);
                        resultAL.Add("was added to the newly created roster.");
                    }
                    else
                    {
                        resultAL.Add("<br>The new student ID could not be added to the newly created roster.");
                        resultAL.Add("Please report this error to your Serf system staff.");
                    }
                }
            }

            //--------------------------------------------------------------------
            // Import the posted syllabus, calendar, and style files.

            if (postedSyllabusFile != null)
            {
                // Only one of the two pool flags can be true. "No" sets the first, "3" sets the
                // second, and any other value leaves both false.
                System.Collections.ArrayList syllabusLines = new System.Collections.ArrayList();
                bool bUseNoExistingPools = false;
                bool bUsePoolOption3 = false;
                if (sUseExistingPools.Equals("No"))
                {
                    bUseNoExistingPools = true;
                }
                else if (sUseExistingPools.Equals("3"))
                {
                    bUsePoolOption3 = true;
                }
                bool bSyllabusFileRead = ie.getPostedFileIntoArrayList(postedSyllabusFile, syllabusLines);
                // An unreadable file or one with no lines skips the import without any message in
                // the results.
                if (bSyllabusFileRead && syllabusLines.Count > 0)
                {
                    // The importer reports success with an empty string. Null or any non-empty
                    // text counts as failure, and non-empty text is also shown to the user.
                    string importError = ie.importSyllabusFromArrayListIntoTable(syllabusID, sInstructor,
                        bUseNoExistingPools, bUsePoolOption3, syllabusLines, userHash, responseBodyArrayList);
                    if (importError == null || importError.Length > 0)
                    {
                        if (importError != null && importError.Length > 0)
                        {
                            resultAL.Add("<br>An error occurred reading the imported syllabus data into the Events table.");
                            resultAL.Add("The import file probably has been corrupted.");
                            resultAL.Add(importError);
                        }
                        else
                        {
                            resultAL.Add("<br>An error occurred reading the imported syllabus data into the Events table.");
                            resultAL.Add("The import file probably has been corrupted.");
                        }
                        // The cleanup removes Events rows only for a syllabus created in this
                        // request; a reused syllabus keeps its existing events.
                        if (sExistingSyllabus == "-1" || sExistingSyllabus == "0")
                        {
                            myStatementString = "delete from Events where SyllabusID = " + syllabusID;
                            SubmitSQLExecuteNonQuery(myStatementString, userHash);
                        }
                    }
                    else
                    {
                        resultAL.Add("<br>The syllabus URL successfully imported all of its data into the new syllabus.");
                    }
                }
            }

            if (postedCalendarFile != null)
            {
                System.Collections.ArrayList calendarLines = new System.Collections.ArrayList();
                // Same pattern as the syllabus: an unreadable or empty file is skipped silently.
                bool bCalendarImported = ie.getPostedFileIntoArrayList(postedCalendarFile, calendarLines);
                if (bCalendarImported && calendarLines.Count > 0)
                {
                    // Loads the lines into the Calendars table under the new calendar's ID. The
                    // boolean result alone decides success.
                    bCalendarImported = ie.importFromArrayListIntoTable(calendarID, true, true, false, calendarLines,
                        "Calendars", "Calendar", null, null, null, null, null, null, null, null, null,
                        userHash, responseBodyArrayList);
                    if (bCalendarImported)
                    {
                        resultAL.Add("<br>The calendar URL successfully imported all of its data into the new calendar.");
                    }
                    else
                    {
                        resultAL.Add("<br>An error occurred reading the imported calendar data into the Events table.");
                        resultAL.Add("The import file probably has been corrupted.");
                        // On failure, every Calendars row with this calendar ID is deleted,
                        // leaving the new calendar empty rather than partly filled.
                        myStatementString = "delete from Calendars where CalendarID = " + calendarID;
                        SubmitSQLExecuteNonQuery(myStatementString, userHash);
                    }
                }
            }

            if (postedStyleFile != null)
            {
                System.Collections.ArrayList styleLines = new System.Collections.ArrayList();
                bool bStyleImported = ie.getPostedFileIntoArrayList(postedStyleFile, styleLines);
                if (bStyleImported && styleLines.Count > 0)
                {
                    // Same import as the calendar but into Styles under styleID, with the first
                    // flag false instead of true.
                    bStyleImported = ie.importFromArrayListIntoTable(styleID, false, true, false, styleLines,
                        "Styles", "Style", null, null, null, null, null, null, null, null, null,
                        userHash, responseBodyArrayList);
                    if (bStyleImported)
                    {
                        resultAL.Add("<br>The style URL successfully imported all of its data into the new style.");
                    }
                    else
                    {
                        resultAL.Add("<br>An error occurred reading the imported style data into the Styles table.");
                        resultAL.Add("The import file probably has been corrupted.");
                        // Deletes the Styles rows keyed by styleID after a failed style import,
                        // whether that style was new or selected for reuse.
                        myStatementString = "delete from Styles where StyleID = " + styleID;
                        SubmitSQLExecuteNonQuery(myStatementString, userHash);
                    }
                }
            }

            //--------------------------------------------------------------------
            // Switch the user's state to the new course and show the results.

            userHash.Remove("Syllabus");
            // Each key is removed before it is added because Hashtable.Add throws on a key that
            // already exists, while Remove on a missing key does nothing. Together they switch the
            // session to the new course's syllabus, calendar, style, course and time zone.
            userHash.Add("Syllabus", syllabusID);
            userHash.Remove("Calendar");
            userHash.Add("Calendar", calendarID);
            userHash.Remove("Style");
            userHash.Add("Style", styleID);
            userHash.Remove("Course");
            userHash.Add("Course", insCourseID);
            userHash.Remove("TimeZone");
            userHash.Add("TimeZone", timeZone);
            // The current event is reset to 0, as the new course has no event selected.
            int eventID = 0;
            userHash.Remove("Event");
            userHash.Add("Event", eventID);
            // The updated userHash values are handed to updateStateInfo, and then the new style's
            // parameters are loaded into userHash so the results page is drawn in that style.
            States states = new States();
            states.updateStateInfo(userHash, responseBodyArrayList);
            FillHashWithStyleParameters(styleID, userHash, userHash, responseBodyArrayList);

            // Clearing drops anything already appended to the response list in this request, so
            // the page starts fresh with the new course's menu, banner and heading.
            responseBodyArrayList.Clear();
            BeginHtmlFile(responseBodyArrayList, true, userHash);
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            AppendHtmlHeading("Jumpstart Results", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // Lines are written in the order they were added: the course summary first, then
            // student and import notes.
            for (int index = 0; index < resultAL.Count; index++)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, (string)resultAL[index], false, responseBodyArrayList);
            }
            // Each line in resultAL was already HTML-encoded where needed or built from fixed
            // text, so it is passed through as markup. The link uses the new CourseID to switch
            // the session into the course.
            resultLine = "<p>Please <a href=\"" + c.sMyIPAddress + "/Default.aspx?switchCourse." + insCourseID +
                         "\">switch into the newly created course</a> and have a look around.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, resultLine, false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        } // jumpstartAuthor

        //========================================================================
        // displayCDinfoForm displays a form in which the user specifies
        // the drive letter or mount point for the Local Content CD
        // on the user's local machine. If bThisIsLocalDriveControl is true,
        // the form is buttonized to postback, and no start tags for <form>
        // and no closing tags for </form> are written by this method.
        // (The caller must write those tags.)
        //
        public void displayCDinfoForm(bool bThisIsLocalDriveControl,
                                      System.Collections.Hashtable userHash,
                                      System.Collections.ArrayList responseBodyArrayList)
        {
            // The CD value may be a one-character drive letter, a longer Mac path, or empty. The
            // length tests below pick which field gets prefilled.
            string cdDriveOrMountPoint = (string)userHash["CD"];
            string tableFillColor = (string)userHash["FillColor1"];
            string colCellPadding = (string)userHash["ColCellPadding"];
            // A missing or empty padding setting leaves 0; any other value must parse as an
            // integer.
            int colCellPaddingInt = 0;
            if (colCellPadding != null && colCellPadding.CompareTo("") != 0)
            {
                colCellPaddingInt = System.Convert.ToInt32(colCellPadding);
            }
            string translatedText = "";
            // As a standalone page the method opens its own form posting to the cdInfo handler;
            // the matching close is written near the end under the same condition.
            if (!bThisIsLocalDriveControl)
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?cdInfo", responseBodyArrayList);
            }
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupHeading, userHash, responseBodyArrayList);
            AppendHtmlHeading(translatedText, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupWindows, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, translatedText, false, responseBodyArrayList);
            // The Windows table prefills its field only from a single-character value. For example
            // "D" fills CDdrive with "D" and leaves the Mac field empty.
            BeginHtmlSizedTable(true, 1, 0, colCellPaddingInt, 0, "", tableFillColor, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            string defaultCDdriveOrMountPoint = null;
            if (cdDriveOrMountPoint.Length == 1)   // If there is one character, it must be the drive letter
            {
                defaultCDdriveOrMountPoint = cdDriveOrMountPoint;
            }
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupWindowsPrompt, userHash, responseBodyArrayList);
            AppendHtmlField(translatedText, 1, "CDdrive", defaultCDdriveOrMountPoint, 1, 1, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMac, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, translatedText, false, responseBodyArrayList);
            // Null defaults leave both Mac inputs unfilled when the stored value is empty or a
            // drive letter.
            string defaultCDname = null;
            bool defaultCDSetToMacOSX = false;
            if (cdDriveOrMountPoint.Length > 1)    // If there is more than one character, including "Volumes/", it must be the Mac path
            {
                defaultCDname = cdDriveOrMountPoint;
                if (defaultCDname.StartsWith("Volumes/"))
                {
                    // Eight characters is the length of "Volumes/". For example "Volumes/MyCD"
                    // shows "MyCD" in CDname and ticks the MacOSX box, while "MyCD" with no prefix
                    // shows as typed with the box unticked.
                    defaultCDname = cdDriveOrMountPoint.Substring(8);   // Strip the "Volumes/" for display by the form.
                    defaultCDSetToMacOSX = true;
                }
            }
            BeginHtmlSizedTable(true, 1, 0, colCellPaddingInt, 0, "", tableFillColor, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMacPrompt, userHash, responseBodyArrayList);
            AppendHtmlField(translatedText, 1, "CDname", defaultCDname, 30, 79, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupMacHaveOSXPrompt, userHash, responseBodyArrayList);
            // The checkbox posts "Yes" when ticked, which records that the Mac path should carry
            // the "Volumes/" prefix stripped above.
            AppendHtmlCheckbox("MacOSX", "Yes", defaultCDSetToMacOSX, translatedText, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupButtonMessage, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, translatedText, false, responseBodyArrayList);
            translatedText = GetTranslatedOrDefaultText(c.TRANS_CDSetupButtonLabel, userHash, responseBodyArrayList);
            // Inside the local drive control the button posts back using the page's unique form ID
            // and the "cdInfo" action; otherwise a plain submit button posts the form opened
            // above.
            if (bThisIsLocalDriveControl)
            {
                string uniqueFormID = (string)userHash["UniqueID"];
                AppendHtmlSubmitButtonForPostback(translatedText, false, uniqueFormID, "cdInfo", responseBodyArrayList);
            }
            else
            {
                AppendHtmlSubmitButton(translatedText, false, responseBodyArrayList);
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Only the standalone page closes its form and then adds the user-type options; the
            // embedding page writes its own closing tags.
            if (!bThisIsLocalDriveControl)
            {
                ConcludeHtmlForm(true, responseBodyArrayList);
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
        } // displayCDinfoForm
    } // SystemRequest
} // Serf
