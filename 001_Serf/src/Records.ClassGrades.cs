/*
 * Builds the instructor's class-grades page as HTML fragments added to responseBodyArrayList, in
 * one of two modes. Mode 1 is the full gradebook: a row for each listed roster user with pending,
 * graded-so-far, points, average, percent, final and comment columns, followed by menus for quick
 * grading, tracking, surveys, diagnostics and item comments. Mode 2 is a paged quick-grade form
 * for one assignment, with letter, percent and points dropdowns for each user. The method reads
 * display settings from userHash and checks access. It then works through the active course, or
 * every course sharing its room, loading gradable assignments, the roster and each user's most
 * recent records to sum weights and points into averages and letter grades. When gradebooks in a
 * room are merged (mode 1 only), rows are buffered in parallel lists, insertion-sorted by name and
 * drawn as one table at the end.
 */
using System;
using System.Web;
using System.Collections;
using System.Data.SqlClient;
using System.Web.SessionState;

/// <summary>
/// Records contains methods to handle server inquiries about student records.
/// </summary>
/// 
namespace Serf
{
    public partial class Records : Utility
    {
        /// <summary>
        /// Parameters: iGradingMode is 1 for the gradebook and 2 for quick grades.
        /// iStartPageForQuickGrades is a zero-based page index used only in mode 2.
        /// iEventIDforQuickGradesPager is -1 when the assignment must be read from the request's
        /// Assignment field; otherwise it is the event ID carried by a pager link. bIgnoreRequest
        /// forces the quick-grade event ID to -1. An empty sMostRecentlyGradedUserID falls back to
        /// the text after "~" in the command.
        /// </summary>
        public void classGrades(string sMostRecentlyGradedUserID, int iGradingMode, int iStartPageForQuickGrades, int iEventIDforQuickGradesPager, bool bIgnoreRequest, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // iSyllabusID, iCourseID and iRosterID start at -1 and are overwritten for each course
            // row. The ...OfActiveCourse values come from the session and stay fixed for the whole
            // method.
            int iSyllabusID = -1;
            // The casts assume userHash holds boxed ints under Syllabus, Course, Type and ID.
            // Unboxing a missing key (null) to int throws, so callers must populate these entries
            // first.
            int iSyllabusIDofActiveCourse = (int)userHash["Syllabus"];
            int iCourseID = -1;
            int iCourseIDofActiveCourse = (int)userHash["Course"];
            int iUserType = (int)userHash["Type"];
            int iMyUserID = (int)userHash["ID"];
            // The command string is used twice: to recover a recently graded user ID after a "~",
            // and, HTML-attribute-encoded, to build the "move down to the student" link that
            // reloads this page at #bookmark.
            string sCommand = (string) userHash["Command"];
            // -1 means no quick-grade assignment is selected. With -1, no event matches in the
            // heading lookup, and no grade is preselected in the quick-grade dropdowns.
            int iQuickGradesAssignmentEventID = -1;
            // Filled only when the mode-2 heading lookup finds the selected event. It is then
            // placed in the Item analysis link and in each dropdown name, and stays -1 when
            // nothing matched.
            int iEventType = -1;
            // The course naming parts hold the values of the last course row read and are combined
            // into a display path for each course.
            string sPrefix = "";
            string sSuffix = "";
            string sSect = "";
            string sTerm = "";
            string sTitle = "";
            string sHtmlCoursePath = "";
            string sSql;

            // The preference is read from SortGradesByDueDates, compared case-insensitively with
            // "yes". Its only effect is to choose which list-grades command the student name and
            // Grade Me links use.
            bool bSortByPoints = false;
            string sSortByPoints = (string)userHash["SortGradesByDueDates"];
            if ((sSortByPoints != null) && (sSortByPoints.ToLower().Equals("yes")))
            {
                bSortByPoints = true;
            }   

            // The chosen prefix is followed directly by userID.courseID.syllabusID in each link.
            // For example, user 42 in course 7 with syllabus 3 gives ListGradesFor42.7.3, or
            // ListGradesDDS42.7.3 when sorting is on.
            string sGetListGrades = "ListGradesFor";
            if (bSortByPoints == true)
            {
                sGetListGrades = "ListGradesDDS";
            }   

            // Child windows are on unless NoChildWindowsInGradebook is "yes" in any letter case.
            // When on, the name and Grade Me links get target="_blank".
            bool bUseChildWindows = true;
            string sAdjustGradeBooks = (string)userHash["NoChildWindowsInGradebook"];
            if ((sAdjustGradeBooks != null) && (sAdjustGradeBooks.ToLower().Equals("yes")))
            {
                bUseChildWindows = false;
            }   

            // These buffers are parallel: index i in each list belongs to the same user.
            // a_iUserIDarrayList receives every visible user in every mode, while the other lists
            // are filled only in merge mode. The merge step reads all of them at the same index,
            // so each buffered user must add exactly one entry to every list.
            ArrayList a_iUserIDarrayList = new ArrayList();
            ArrayList a_sNamesArrayList = new ArrayList();
            ArrayList a_sMergeByNamesArrayList = new ArrayList();
            ArrayList a_sUserNamesArrayList = new ArrayList();
            ArrayList a_sPendingColArrayList = new ArrayList();
            ArrayList a_sGradedSoFarColArrayList = new ArrayList();
            ArrayList a_sPointsColArrayList = new ArrayList();
            ArrayList a_sAverageColArrayList = new ArrayList();
            ArrayList a_sPercentColArrayList = new ArrayList();
            ArrayList a_sFinalColArrayList = new ArrayList();

            // Merging applies only in mode 1. Every later test pairs it with iGradingMode == 1, so
            // mode 2 always draws rows directly.
            bool bMergeGradebooksInRooms = false;
            string sMergeGradebooksInRooms = (string)userHash["MergeGradebooksInRooms"];
            if ((sMergeGradebooksInRooms != null) && (sMergeGradebooksInRooms.ToLower().Equals("yes")))
            {
                bMergeGradebooksInRooms = true;
            }  

            // Prepended to icon and button image paths that do not start with "http", which turns
            // relative paths into site paths.
            string sSerfPath = c.sSerfWebDirectoryURL;

            // Per-user replacement labels for the fourteen letter grades. Each may be null, empty,
            // the word null in any case, or a replacement label, and is resolved into the
            // s-prefixed variables below.
            string sAPlusGrade = (string)userHash["A+GradeSub"];
            string sAGrade = (string)userHash["AGradeSub"];
            string sAMinusGrade = (string)userHash["A-GradeSub"];
            string sBPlusGrade = (string)userHash["B+GradeSub"];
            string sBGrade = (string)userHash["BGradeSub"];
            string sBMinusGrade = (string)userHash["B-GradeSub"];
            string sCPlusGrade = (string)userHash["C+GradeSub"];
            string sCGrade = (string)userHash["CGradeSub"];
            string sCMinusGrade = (string)userHash["C-GradeSub"];
            string sDPlusGrade = (string)userHash["D+GradeSub"];
            string sDGrade = (string)userHash["DGradeSub"];
            string sDMinusGrade = (string)userHash["D-GradeSub"];
            string sFGrade = (string)userHash["FGradeSub"];
            string sIGrade = (string)userHash["IGradeSub"];

            // The table background colour from the session. When null, it falls back to ffeedd
            // only once the mode-1 or mode-2 header section is drawn.
            string sTableColor = (string)userHash["FillColor2"];

            // The page size for quick grades. iStudentTotalOnPage counts every listed roster user
            // seen so far, across courses. iStudentTotalShownOnPage counts only those actually
            // drawn on the current mode-2 page.
            int iQuickGradesPerScreen = c.iQuickGradesPerScreen;
            int iStudentTotalShownOnPage = 0;
            int iStudentTotalOnPage = 0;

            // GradeByPoints set to "yes" adds the Points column to the gradebook, including the
            // merged table.
            bool bGradeByPoints = false;
            string sGradeByPoints = (string)userHash["GradeByPoints"];
            if ((sGradeByPoints != null) && (sGradeByPoints.ToLower().Equals("yes")))
            {
                bGradeByPoints = true;
            }  

            // Resolution rule repeated for each grade: a null or empty setting keeps the default
            // label, the text null (any case) sets the label to null, and any other text replaces
            // it. A null label is left out of the quick-grade letter dropdown. For example,
            // A+GradeSub = "NULL" removes the A+ choice, and "A plus" shows and submits "A plus".
            string sAPlus = "A+";
            if ((sAPlusGrade != null) && (sAPlusGrade.CompareTo("") != 0))
            {
                if (sAPlusGrade.ToLower().CompareTo("null") == 0)
                {
                    sAPlus = null;
                }
                else
                {
                    sAPlus = sAPlusGrade;
                }
            }
            // Same rule as for A+. Each label is used as both the option value and its visible
            // text in the quick-grade menu.
            string sA = "A";
            if ((sAGrade != null) && (sAGrade.CompareTo("") != 0))
            {
                if (sAGrade.ToLower().CompareTo("null") == 0)
                {
                    sA = null;
                }
                else
                {
                    sA = sAGrade;
                }
            }
            string sAMinus = "A-";
            if ((sAMinusGrade != null) && (sAMinusGrade.CompareTo("") != 0))
            {
                if (sAMinusGrade.ToLower().CompareTo("null") == 0)
                {
                    sAMinus = null;
                }
                else
                {
                    sAMinus = sAMinusGrade;
                }
            }
            string sBPlus = "B+";
            if ((sBPlusGrade != null) && (sBPlusGrade.CompareTo("") != 0))
            {
                if (sBPlusGrade.ToLower().CompareTo("null") == 0)
                {
                    sBPlus = null;
                }
                else
                {
                    sBPlus = sBPlusGrade;
                }
            }
            string sB = "B";
            if ((sBGrade != null) && (sBGrade.CompareTo("") != 0))
            {
                if (sBGrade.ToLower().CompareTo("null") == 0)
                {
                    sB = null;
                }
                else
                {
                    sB = sBGrade;
                }
            }
            // The same rule again. The results only affect which options appear in mode 2; the
            // gradebook arithmetic below does not read them.
            string sBMinus = "B-";
            if ((sBMinusGrade != null) && (sBMinusGrade.CompareTo("") != 0))
            {
                if (sBMinusGrade.ToLower().CompareTo("null") == 0)
                {
                    sBMinus = null;
                }
                else
                {
                    sBMinus = sBMinusGrade;
                }
            }
            string sCPlus = "C+";
            if ((sCPlusGrade != null) && (sCPlusGrade.CompareTo("") != 0))
            {
                if (sCPlusGrade.ToLower().CompareTo("null") == 0)
                {
                    sCPlus = null;
                }
                else
                {
                    sCPlus = sCPlusGrade;
                }
            }
            string sC = "C";
            if ((sCGrade != null) && (sCGrade.CompareTo("") != 0))
            {
                if (sCGrade.ToLower().CompareTo("null") == 0)
                {
                    sC = null;
                }
                else
                {
                    sC = sCGrade;
                }
            }
            string sCMinus = "C-";
            if ((sCMinusGrade != null) && (sCMinusGrade.CompareTo("") != 0))
            {
                if (sCMinusGrade.ToLower().CompareTo("null") == 0)
                {
                    sCMinus = null;
                }
                else
                {
                    sCMinus = sCMinusGrade;
                }
            }
            string sDPlus = "D+";
            if ((sDPlusGrade != null) && (sDPlusGrade.CompareTo("") != 0))
            {
                if (sDPlusGrade.ToLower().CompareTo("null") == 0)
                {
                    sDPlus = null;
                }
                else
                {
                    sDPlus = sDPlusGrade;
                }
            }
            string sD = "D";
            if ((sDGrade != null) && (sDGrade.CompareTo("") != 0))
            {
                if (sDGrade.ToLower().CompareTo("null") == 0)
                {
                    sD = null;
                }
                else
                {
                    sD = sDGrade;
                }
            }
            string sDMinus = "D-";
            if ((sDMinusGrade != null) && (sDMinusGrade.CompareTo("") != 0))
            {
                if (sDMinusGrade.ToLower().CompareTo("null") == 0)
                {
                    sDMinus = null;
                }
                else
                {
                    sDMinus = sDMinusGrade;
                }
            }
            string sF = "F";
            if ((sFGrade != null) && (sFGrade.CompareTo("") != 0))
            {
                if (sFGrade.ToLower().CompareTo("null") == 0)
                {
                    sF = null;
                }
                else
                {
                    sF = sFGrade;
                }
            }
            // The incomplete label has a second role. A stored grade equal to it counts as not
            // graded in the per-user totals, so renaming it changes which records count toward the
            // average.
            string sIncomplete = "I";
            if ((sIGrade != null) && (sIGrade.CompareTo("") != 0))
            {
                if (sIGrade.ToLower().CompareTo("null") == 0)
                {
                    sIncomplete = null;
                }
                else
                {
                    sIncomplete = sIGrade;
                }
            }

            // Mode 2 decides which assignment is being quick-graded. It is taken from the request
            // on a fresh submit, or from the pager argument when the user pages between screens.
            if (iGradingMode == 2)
            {
                if (iEventIDforQuickGradesPager == -1)
                {
                    // The live HttpRequest is kept in userHash. Its Assignment value is the event
                    // ID chosen in the mode-1 QuickGrade dropdown.
                    HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
                    string sQuickGradesAssignmentEventID = httpRequest["Assignment"];

                    // Convert.ToInt32 turns a missing field (null) into 0, which then matches no
                    // event.
                    iQuickGradesAssignmentEventID = Convert.ToInt32(sQuickGradesAssignmentEventID);
                    // Setting -1 after conversion makes the page behave as though no assignment
                    // was chosen, whatever the request contained.
                    if (bIgnoreRequest == true)
                    {
                        iQuickGradesAssignmentEventID = -1;
                    }
                }
                else
                {
                    // Pager links have the form QuickGrades.page.event, so paging keeps the same
                    // assignment without reading the request again.
                    iQuickGradesAssignmentEventID = iEventIDforQuickGradesPager;
                }
            }

            // The access check runs before any course data is read. A denied user gets only the
            // feedback message, not even the trailing options block.
            if (isThisUserPermittedAccessToGradesInCourse(iCourseIDofActiveCourse, userHash, responseBodyArrayList) == false)
            {
                AppendHtmlTotalFeedbackMessage("Access to Grades Denied", "You are not authorized to submit grades in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return;
            }

            int iRosterID = -1;
            // The roster found here is replaced by each course row's RosterID in the loop below. A
            // null scalar leaves -1.
            sSql = "select RosterID from Courses where CourseID = " + iCourseIDofActiveCourse;
            object scalarRosterID = SubmitSqlExecuteScalar(sSql, userHash);
            if (scalarRosterID != null)
            {
                iRosterID = (int) scalarRosterID;
            }

            // 0 means no bookmark anchor is written. It is set only in mode 1, when a recently
            // graded user ID is known.
            int iFirstUserID = 0;

            // Fallback for the bookmark target: with an empty ID, everything after the first "~"
            // in the command is taken. For example, a command ending in "~57" yields "57".
            if (sMostRecentlyGradedUserID.CompareTo("") == 0)
            {
                if (sCommand.Length > 0)
                {
                    int iPos = sCommand.IndexOf("~");
                    if (iPos != -1)
                    {
                        sMostRecentlyGradedUserID = sCommand.Substring(iPos + 1);
                    }
                }
            }

            // Four parallel lists, one entry per course row, so that index k gives a course's ID,
            // syllabus, roster and display path together.
            ArrayList Courses_CourseIDarrayListForCurrentCourse = new ArrayList();
            ArrayList Courses_SyllabusIDarrayListForCurrentCourse = new ArrayList();
            ArrayList Courses_RosterIDarrayListForCurrentCourse = new ArrayList();
            ArrayList Courses_CoursePathFromHtmlDocuments_ArrayListForCurrentCourse = new ArrayList();
            int iCourseIDarrayListCountForCurrentCourse = 0;
            Room roomObject = new Room();
            // Room ID 0 means the course is in no room, so only the active course is loaded. Any
            // other value loads every course in that room, and their gradebooks are all drawn on
            // this page.
            int iRoomID = roomObject.getRoomIDforCourse(iCourseIDofActiveCourse, userHash, responseBodyArrayList);
            sSql = "Select Prefix, Suffix, Sect, Term, Title, CourseID, SyllabusID, RosterID from Courses where ";
            if (iRoomID == 0)
            {
                sSql += "CourseID = " + iCourseIDofActiveCourse;
            }
            else
            {
                sSql += "RoomID = " + iRoomID;
            }
            // A null reader leaves the course lists empty. The course loop then does nothing and
            // only the mode-specific trailing sections are drawn.
            SqlDataReader sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
            if (sqlReader != null)
            {
                while (sqlReader.Read())
                {
                    sPrefix = (string)sqlReader["Prefix"];
                    sSuffix = (string)sqlReader["Suffix"];
                    sSect = (string)sqlReader["Sect"];
                    sTerm = (string)sqlReader["Term"];
                    sTitle = (string)sqlReader["Title"];
                    iCourseID = (int)sqlReader["CourseID"];
                    Courses_CourseIDarrayListForCurrentCourse.Add(iCourseID);
                    iSyllabusID = (int)sqlReader["SyllabusID"];
                    Courses_SyllabusIDarrayListForCurrentCourse.Add(iSyllabusID);
                    iRosterID = (int)sqlReader["RosterID"];
                    Courses_RosterIDarrayListForCurrentCourse.Add(iRosterID);
                    // The display path joins the naming fields. For example, Prefix CS, Suffix
                    // 101, Sect 02, Term F and Title Intro give "CS-101-02-F: Intro".
                    sHtmlCoursePath = sPrefix + "-" + sSuffix + "-" + sSect + "-" + sTerm + ": " + sTitle;
                    Courses_CoursePathFromHtmlDocuments_ArrayListForCurrentCourse.Add(sHtmlCoursePath);
                    iCourseIDarrayListCountForCurrentCourse += 1;
                }
                sqlReader.Close();
            }

            // Becomes true at the first course that has a non-empty roster. The header section
            // (instructions, menus or the quick-grade form opening) is then drawn only once, for
            // that course.
            bool bFoundGradableAssignment = false;

            ArrayList egEvent_PositionArrayList;
            ArrayList egEvent_TypeArrayList;
            ArrayList egEvent_EventIDArrayList;
            ArrayList egHeadingArrayList;
            ArrayList egEvent_HTArrayList;
            // Courses are visited from the last row read back to the first, so their tables appear
            // in reverse query order.
            for (int k = (iCourseIDarrayListCountForCurrentCourse - 1); k >= 0; k--)
            {
                iCourseID = (int)Courses_CourseIDarrayListForCurrentCourse[k];
                iSyllabusID = (int)Courses_SyllabusIDarrayListForCurrentCourse[k];
                iRosterID = (int)Courses_RosterIDarrayListForCurrentCourse[k];

                bool bAllow = true;
                // In quick-grade mode, only courses that share the active course's syllabus are
                // included, because the selected assignment belongs to that syllabus.
                if (iGradingMode == 2)
                {
                    if (iSyllabusIDofActiveCourse != iSyllabusID)
                    {
                        bAllow = false;
                    }
                }

                if (bAllow == true)
                {
                    egEvent_PositionArrayList = new ArrayList();
                    egEvent_TypeArrayList = new ArrayList();
                    egEvent_EventIDArrayList = new ArrayList();
                    egHeadingArrayList = new ArrayList();
                    egEvent_HTArrayList = new ArrayList();

                    // The course's gradable assignments fill five parallel lists. Below, values in
                    // egEvent_PositionArrayList are matched against record EventIDs, and
                    // egEvent_HTArrayList supplies the weight at the same index. A false return
                    // ends the whole page.
                    if (collectAssignmentsIntoArrayLists(iSyllabusID, egEvent_PositionArrayList, egEvent_TypeArrayList, egEvent_EventIDArrayList, egHeadingArrayList, egEvent_HTArrayList, userHash, responseBodyArrayList) == false)
                    {
                        return;
                    }

                    // A roster ID of 0 stops the page at this course with a message naming the
                    // course, even if other courses in the room have rosters.
                    if (iRosterID == 0)
                    {
                        sHtmlCoursePath = (string)Courses_CoursePathFromHtmlDocuments_ArrayListForCurrentCourse[k];
                        if (sHtmlCoursePath == null)
                        {
                            sHtmlCoursePath = "";
                        }
                        AppendHtmlTotalFeedbackMessage("No Roster Assigned", ConvertHtmlHexCodesToChars(sHtmlCoursePath, false), "&nbsp;", "There is no roster assigned to this course.", "Therefore, you cannot view the grade report.", userHash, responseBodyArrayList);
                        return;
                    }

                    // Filled by the Roster object as parallel lists indexed by roster position.
                    // Name, ID, user name and type for one person share the same index.
                    ArrayList Roster_FirstNamesArrayList = new ArrayList();
                    ArrayList Roster_LastNamesArrayList = new ArrayList();
                    ArrayList Roster_UserValuesArrayList = new ArrayList();
                    ArrayList Roster_UserNameArrayList = new ArrayList();
                    ArrayList Roster_UserTypeArrayList = new ArrayList();
                    ArrayList Roster_MISidArrayList = new ArrayList();
                    ArrayList Roster_DescriptionArrayList = new ArrayList();

                    Roster rosterObject = new Roster();
                    rosterObject.fillUserInfoArrayListsForRoster(iRosterID, Roster_FirstNamesArrayList, Roster_LastNamesArrayList, Roster_UserValuesArrayList, Roster_UserNameArrayList, Roster_UserTypeArrayList, Roster_MISidArrayList, Roster_DescriptionArrayList, responseBodyArrayList, userHash);


                    // A course with an empty roster is skipped silently and does not claim the
                    // header section.
                    if (Roster_UserValuesArrayList.Count != 0)
                    {
                        // Reused for every user of this course. They are cleared after each user,
                        // so each records lookup starts from empty lists.
                        ArrayList Records_EventIDarrayList = new ArrayList();
                        ArrayList Records_IDarrayList = new ArrayList();
                        ArrayList Records_UserIDarrayList = new ArrayList();
                        ArrayList Records_GradeArrayList = new ArrayList();
                        ArrayList Records_SectionArrayList = new ArrayList();
                        ArrayList Records_DateTimeArrayList = new ArrayList();
                        ArrayList Records_AnswerArrayList = new ArrayList();
                        ArrayList Records_AttemptsArrayList = new ArrayList();
                        ArrayList Records_SubmissionArrayList = new ArrayList();

                        // The header is drawn only for the first course with a roster. The test
                        // also ties the no-assignments notice to that course's assignment list.
                        if (bFoundGradableAssignment == false)
                        {
                            bFoundGradableAssignment = true;

                            ArrayList Events_EventIDarrayList;
                            ArrayList Events_TypeArrayList;
                            ArrayList Events_HeadingArrayList;
                            ArrayList Events_WeightArrayList;
                            ArrayList Events_SizeArrayList;
                            ArrayList Events_DateTimeArrayList;
                            ArrayList Events_ReleaseTimeArrayList;
                            ArrayList Events_TrackingArrayList;
                            ArrayList Events_PositionArrayList;
                            ArrayList Events_SourceArrayList;
                            ArrayList Events_SolutionArrayList;
                            ArrayList Events_AuxiliaryArrayList;
                            ArrayList Events_SilenceArrayList;
                            ArrayList Events_OptionsArrayList;

                            // Event type codes passed to the syllabus query. The lists it fills
                            // are read only in mode 2, to find the selected assignment's heading
                            // and type.
                            ArrayList CandidateEventTypes = new ArrayList();
                            CandidateEventTypes.Add(5);
                            CandidateEventTypes.Add(9);
                            CandidateEventTypes.Add(22);
                            CandidateEventTypes.Add(8);
                            CandidateEventTypes.Add(13);
                            CandidateEventTypes.Add(14);
                            CandidateEventTypes.Add(15);
                            CandidateEventTypes.Add(16);
                            CandidateEventTypes.Add(17);
                            CandidateEventTypes.Add(19);  // module
                            CandidateEventTypes.Add(20);  // module
                            CandidateEventTypes.Add(23);
                            CandidateEventTypes.Add(28);  // module
                            CandidateEventTypes.Add(29);  // module
                            CandidateEventTypes.Add(31);
                            CandidateEventTypes.Add(c.ITEM_EMBEDDED_ASSIGNMENT);
                            CandidateEventTypes.Add(c.ITEM_AJAX_GRADED_LAUNCH);

                            Syllabus syllabusObject = new Syllabus();
                            // This query uses the session's Syllabus and Calendar entries rather
                            // than the loop's course, so the event lists always describe the
                            // active course.
                            int iSyllabusIDforCurrentQuery = (int)userHash["Syllabus"];
                            int iSyllabusIDforCurrentEvents = (int)userHash["Calendar"];
                            bool bSuccess = syllabusObject.fillEventArrayListsByCategory(iSyllabusIDforCurrentQuery, iSyllabusIDforCurrentEvents, CandidateEventTypes, Events_EventIDarrayList = new ArrayList(), Events_TypeArrayList = new ArrayList(), Events_HeadingArrayList = new ArrayList(), Events_WeightArrayList = new ArrayList(), Events_SizeArrayList = new ArrayList(), Events_DateTimeArrayList = new ArrayList(), Events_ReleaseTimeArrayList = new ArrayList(), Events_TrackingArrayList = new ArrayList(), Events_PositionArrayList = new ArrayList(), Events_SourceArrayList = new ArrayList(), Events_SolutionArrayList = new ArrayList(), Events_AuxiliaryArrayList = new ArrayList(), Events_SilenceArrayList = new ArrayList(), Events_OptionsArrayList = new ArrayList(), responseBodyArrayList, userHash);
                            // A failed fill ends the page with a report message, before any
                            // heading is drawn.
                            if (bSuccess == false)
                            {
                                AppendHtmlTotalFeedbackMessage("Grade Assignment Records Problem", "Could not fill event ArrayLists.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
                                return;
                            }

                            // With no gradable assignments, the page shows a notice instead of a
                            // header, and the student table below is skipped for this course
                            // because its list is empty.
                            if (egEvent_PositionArrayList.Count == 0)
                            {
                                AppendHtmlHeading("Class Grades", true, false, 2, userHash, responseBodyArrayList);
                                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                                string sWarning = "So far, this course contains no assignments that get graded,";
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sWarning, true, responseBodyArrayList);
                                sWarning = "so there's nothing waiting for you to grade right now.";
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sWarning, true, responseBodyArrayList);
                                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                            }
                            else if (iGradingMode == 1)
                            {
                                // The mode-1 form wraps only the instructions and the QuickGrade
                                // menu and closes before the student table. Its Assignment field
                                // is what mode 2 reads on submit.
                                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?GradeAssignmentForAll", responseBodyArrayList);
                                AppendHtmlHeading("Class Grades", true, false, 2, userHash, responseBodyArrayList);
                                string sTitle1 = "Printed below is the grade report for this class. Students who have submitted Web assignments waiting for you to grade have a <i>Grade Me</i> trigger you can click to bring up a student's grading form.  Click any student's name to review the student's work or leave the student a comment about the assignment. ";
                                // With a known recently graded user, the ID is parsed for the
                                // bookmark comparison, and a link to the same command plus
                                // #bookmark lets the instructor jump to that row.
                                if (sMostRecentlyGradedUserID.CompareTo("") != 0)
                                {
                                    iFirstUserID = Convert.ToInt32(sMostRecentlyGradedUserID);
                                    sTitle1 += "You can <a href=\"" + c.sMyIPAddress + "/Default.aspx?" + HttpUtility.HtmlAttributeEncode(sCommand) + "#bookmark\">move down to the student</a> you most recently graded.";
                                }
                                sTitle1 += "You can also <a href=\"" + c.sMyIPAddress + "/Default.aspx?exportGradesToExcel\">export your grades to Excel</a>.";
                                sTitle1 += "<br>";
                                if (sTableColor == null)
                                {
                                    sTableColor = "ffeedd";
                                }
                                // A single-cell table of fixed width 610 holds the instructions,
                                // the menu and the button.
                                BeginHtmlSizedTable(true, 1, 0, 7, 0, "610", sTableColor, "", responseBodyArrayList);
                                BeginHtmlTableRow(responseBodyArrayList);
                                BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle1, false, responseBodyArrayList);

                                sTitle1 = "<p>For a quick way to grade a specific assignment for all students in the current course, use the following menu to select the assignment, then click the QuickGrade button. You can also <a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewStudentActivityReport\">view statistics</a> about student activity in this course.<br><center>";
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle1, false, responseBodyArrayList);

                                // The QuickGrade menu is built from the active course's syllabus,
                                // not the loop course, so it is the same whichever course in a
                                // room drew the header.
                                ArrayList QG_Event_PositionArrayList = new ArrayList();
                                ArrayList QG_Event_TypeArrayList = new ArrayList();
                                ArrayList QG_Event_EventIDarrayList = new ArrayList();
                                ArrayList QG_HeadingArrayList = new ArrayList();
                                ArrayList QG_Event_HTArrayList = new ArrayList();
                                if (collectAssignmentsIntoArrayLists(iSyllabusIDofActiveCourse, QG_Event_PositionArrayList, QG_Event_TypeArrayList, QG_Event_EventIDarrayList, QG_HeadingArrayList, QG_Event_HTArrayList, userHash, responseBodyArrayList) == false)
                                {
                                    return;
                                }

                                BeginHtmlDropdownMenu("Assignment", 1, responseBodyArrayList);
                                for (int m = 0; m < QG_Event_PositionArrayList.Count; m++)
                                {
                                    // Each option's value comes from QG_Event_PositionArrayList.
                                    // Its text starts from QG_Event_EventIDarrayList and is
                                    // replaced for item-type and module-type entries, as the
                                    // branches below show.
                                    int iQG_EventID = (int)QG_Event_PositionArrayList[m];
                                    int iQG_Event_Type = (int)QG_Event_TypeArrayList[m];
                                    string sQG_Heading = (string)QG_Event_EventIDarrayList[m];
                                    if (sQG_Heading == null)
                                    {
                                        sQG_Heading = "";
                                    }

                                    // For types 23, 31 and 13 to 18, the visible text is the title
                                    // GetItemTitle returns for the heading entry. For the module
                                    // types (19, 20, 28, 29), GetModuleTitle is applied to the
                                    // text already chosen.
                                    if ((iQG_Event_Type == 23) || (iQG_Event_Type == 31) || ((iQG_Event_Type >= 13) && (iQG_Event_Type <= 18)))
                                    {
                                        sQG_Heading = (string)QG_HeadingArrayList[m];
                                        sQG_Heading = GetItemTitle(sQG_Heading, userHash, responseBodyArrayList);
                                    }
                                    else if ((iQG_Event_Type == 19) || (iQG_Event_Type == 20) || (iQG_Event_Type == 28) || (iQG_Event_Type == 29))
                                    {
                                        sQG_Heading = GetModuleTitle(sQG_Heading, userHash, responseBodyArrayList);
                                    }

                                    // Markup is stripped and HTML hex codes are turned back into
                                    // characters, so the dropdown shows plain text.
                                    sQG_Heading = StripHtml(sQG_Heading);
                                    sQG_Heading = ConvertHtmlHexCodesToChars(sQG_Heading, false);
                                    AppendHtmlDropdownMenu(iQG_EventID.ToString(), sQG_Heading, false, responseBodyArrayList);
                                }
                                ConcludeHtmlDropdownMenu(responseBodyArrayList);

                                AppendHtmlSubmitButton("QuickGrade", false, responseBodyArrayList);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
                                ConcludeHtmlTableCell(responseBodyArrayList);
                                ConcludeHtmlTableRow(responseBodyArrayList);
                                ConcludeHtmlTable(responseBodyArrayList, true);
                                ConcludeHtmlForm(true, responseBodyArrayList);

                                AppendHtmlBreak(responseBodyArrayList);
                            }
                            else if (iGradingMode == 2)
                            {
                                // Finds the selected event in the active course's event lists.
                                // This gives the heading shown in the instructions and the type
                                // used in links and dropdown names. If no event matches, the
                                // heading stays empty and the type stays -1.
                                string sEventHeadingForQuickGrades = "";

                                for (int m = 0; m < Events_TypeArrayList.Count; m++)
                                {
                                    int iEventID = (int)Events_EventIDarrayList[m];
                                    if (iEventID == iQuickGradesAssignmentEventID)
                                    {
                                        sEventHeadingForQuickGrades = (string)Events_HeadingArrayList[m];

                                        iEventType = (int)Events_TypeArrayList[m];
                                        if (iEventID == iQuickGradesAssignmentEventID)
                                        {
                                            sEventHeadingForQuickGrades = (string)Events_HeadingArrayList[m];

                                            // Item-type events take their title from the Solution
                                            // column through GetItemTitle. Module types pass the
                                            // heading through GetModuleTitle. Other types show the
                                            // raw heading.
                                            if ((iEventType == 23) || (iEventType == 31) || ((iEventType >= 13) && (iEventType <= 18)))
                                            {
                                                sEventHeadingForQuickGrades = (string)Events_SolutionArrayList[m];
                                                sEventHeadingForQuickGrades = GetItemTitle(sEventHeadingForQuickGrades, userHash, responseBodyArrayList);
                                            }
                                            else if ((iEventType == 19) || (iEventType == 20) || (iEventType == 28) || (iEventType == 29))
                                            {
                                                sEventHeadingForQuickGrades = GetModuleTitle(sEventHeadingForQuickGrades, userHash, responseBodyArrayList);
                                            }
                                        }
                                    }
                                }

                                // Unlike mode 1, the form opened here stays open through the whole
                                // student table and is closed only after all courses. That way
                                // every grade dropdown is submitted together to SubmitQuickGrades.
                                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?SubmitQuickGrades", responseBodyArrayList);
                                AppendHtmlHeading("Quick Grade an Assignment", true, false, 2, userHash, responseBodyArrayList);
                                string sTitle1 = "Printed below is the quick grade report for this class on the assignment named <b>" + sEventHeadingForQuickGrades + "</b>. Fill in the grade blanks to enter the grades you want, then click the Submit button to submit the grades. Click any student's name to review or modify individual grades. ";
                                sTitle1 += "<br>";
                                if (sTableColor == null)
                                {
                                    sTableColor = "ffeedd";
                                }
                                BeginHtmlSizedTable(true, 1, 0, 7, 0, "610", sTableColor, "", responseBodyArrayList);
                                BeginHtmlTableRow(responseBodyArrayList);
                                BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle1, false, responseBodyArrayList);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                                AppendHtmlSubmitButton("Submit", false, responseBodyArrayList);

                                // The current page index and the JavaDate time go into fields
                                // named Screen and DateTime in the submitted form.
                                int iScreen = iStartPageForQuickGrades;
                                AppendHtmlField(null, 3, "Screen", iScreen.ToString(), 0, 0, false, responseBodyArrayList);

                                JavaDate javaDate = new JavaDate();
                                long iDateInJavaFormat = javaDate.getTime();
                                AppendHtmlField(null, 3, "DateTime", iDateInJavaFormat.ToString(), 0, 0, false, responseBodyArrayList);
                                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                                // The Item analysis link packs event, type, course and syllabus
                                // into the command, separated by dots, for example
                                // ItemAnalysis2.55.23.7.3. It uses the course of the loop at this
                                // point.
                                sTitle1 = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ItemAnalysis2." + iQuickGradesAssignmentEventID + "." + iEventType + "." + iCourseID + "." + iSyllabusID + "\">Item analysis</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?ClassGrades\">Return to the gradebook</a>";
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTitle1, true, responseBodyArrayList);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
                                ConcludeHtmlTableCell(responseBodyArrayList);
                                ConcludeHtmlTableRow(responseBodyArrayList);
                                ConcludeHtmlTable(responseBodyArrayList, true);
                                AppendHtmlBreak(responseBodyArrayList);
                            }
                        }

                        // The student table is drawn only when the course has gradable
                        // assignments. Otherwise the notice above already stands in for it.
                        if (egEvent_PositionArrayList.Count > 0)
                        { 
                            // Each course opens its own table. bStartStudentHeadings makes the
                            // first visible user print the course path and open the table, and
                            // bNeedToConcludeStudentTable makes sure it is closed after the roster
                            // loop.
                            bool bStartStudentHeadings = true;
                            bool bNeedToConcludeStudentTable = false;
                            int iUserID = -1;
                            int I_iEID = -1;
                            int I_iEventID = -1;
                            int iGradedWeight = 0;
                            int iPoints = 0;
                            int iTotalPoints = 0;
                            float fCredit = 0;
                            string sFullName = null;
                            string sGrade = null;
                            string sFinalGrade = null;
                            string sComment = null;
                            string sReplacementForGrade = "";
                            int iWeight = -1;
                            int iStudentCount = -1;
                            int iGradeSoFarCount = 0;
                            bool bIncompleteGrade;
                            bool bDidIncludeAnyGrade;
                            string sLinkedNameRow;
                            string sPercent;
                            string sCommentCol;
                            string sAnswer;

                            // Walks the roster in stored order. Every Roster_ list is indexed by
                            // the same counter.
                            for (int I_iUserIDarrayCount = 0; I_iUserIDarrayCount < Roster_FirstNamesArrayList.Count; I_iUserIDarrayCount++)
                            {
                                int iRosterUserType = (int)Roster_UserTypeArrayList[I_iUserIDarrayCount];
                                // Only roster entries with a type code above 4 are listed, counted
                                // and graded. All other entries are passed over without output.
                                if (iRosterUserType > 4)
                                {
                                    iGradeSoFarCount = 0;
                                    iStudentTotalOnPage += 1;
                                    // The visibility test: mode 1 shows everyone, and mode 2 shows
                                    // only the current page's slice. For example, with 20 per
                                    // screen and page 1, listed users 21 to 40 qualify.
                                    // iStudentTotalShownOnPage rises to 20 and stops any more.
                                    if ((iGradingMode == 1) || ((iGradingMode == 2) && (iStudentTotalOnPage > iStartPageForQuickGrades * iQuickGradesPerScreen) && (iStudentTotalShownOnPage < iQuickGradesPerScreen)))
                                    {
                                        // iStudentCount starts at -1, so the first visible user
                                        // makes it 0 and the eleventh makes it 10. The column
                                        // headings are then repeated before users 11, 21, 31 and
                                        // so on, unless three or fewer roster entries remain.
                                        // Merge mode skips this because the merged table repeats
                                        // its own headings.
                                        iStudentCount += 1;
                                        if (iStudentCount > 9)
                                        {
                                            iStudentCount = 0;
                                            if ((Roster_FirstNamesArrayList.Count - I_iUserIDarrayCount) > 3)
                                            {
                                                if ((bMergeGradebooksInRooms == false) || (iGradingMode != 1))
                                                {
                                                    appendHtmlClassGradesTableHeadings(iGradingMode, bGradeByPoints, userHash, responseBodyArrayList);
                                                }
                                            }   
                                        }
                                    }   

                                    if ((iGradingMode == 1) || ((iGradingMode == 2) && (iStudentTotalOnPage > iStartPageForQuickGrades * iQuickGradesPerScreen) && (iStudentTotalShownOnPage < iQuickGradesPerScreen)))
                                    {

                                        // The first visible user of a course prints the course
                                        // path. Outside merge mode, this user also opens the
                                        // bordered table with its headings.
                                        if (bStartStudentHeadings == true)
                                        {
                                            sHtmlCoursePath = (string)Courses_CoursePathFromHtmlDocuments_ArrayListForCurrentCourse[k];
                                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sHtmlCoursePath, false), true, responseBodyArrayList);
                                            if (((bMergeGradebooksInRooms == false) || (iGradingMode != 1)))
                                            {
                                                BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sTableColor, "", responseBodyArrayList);
                                                appendHtmlClassGradesTableHeadings(iGradingMode, bGradeByPoints, userHash, responseBodyArrayList);
                                            }
                                            bStartStudentHeadings = false;
                                            bNeedToConcludeStudentTable = true;
                                        }

                                        // Reset for each user. It becomes true when any gradable
                                        // assignment has no record or an empty grade, and then
                                        // forces the Final column to I.
                                        bIncompleteGrade = false;

                                        if ((bMergeGradebooksInRooms == false) || (iGradingMode != 1))
                                        {
                                            BeginHtmlTableRow(responseBodyArrayList);
                                        }

                                        // Every visible user's ID is recorded here. In merge mode,
                                        // the sorted table uses it to place the bookmark anchor.
                                        iUserID = (int)Roster_UserValuesArrayList[I_iUserIDarrayCount];
                                        a_iUserIDarrayList.Add(iUserID);

                                        // The display name is built as first name, comma, last
                                        // name. For example, first "Ann" and last "Lee" give "Ann,
                                        // Lee", which is also the sort key in merge mode.
                                        sFullName = (string) Roster_FirstNamesArrayList[I_iUserIDarrayCount];
                                        if (sFullName == null)
                                        {
                                            sFullName = "";
                                        }
                                        sFullName = sFullName + ", " + (string)Roster_LastNamesArrayList[I_iUserIDarrayCount];

                                        // The name link opens the user's grade list in this course
                                        // and syllabus. It uses the same command and window
                                        // setting as the Grade Me link further on.
                                        sLinkedNameRow = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sGetListGrades + iUserID + "." + iCourseID + "." + iSyllabusID + "\"";
                                        if (bUseChildWindows == true)
                                        {
                                            sLinkedNameRow += " target=\"_blank\"";
                                        }  
                                        sLinkedNameRow += ">" + ConvertHtmlHexCodesToChars(sFullName, false) + "</a>";
                                        // In merge mode, the finished link is buffered along with
                                        // the plain decoded name. The name alone is what the later
                                        // insertion sort compares.
                                        if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                        {
                                            a_sMergeByNamesArrayList.Add(sLinkedNameRow);
                                            a_sNamesArrayList.Add(ConvertHtmlHexCodesToChars(sFullName, false));
                                        }
                                        else
                                        {
                                            CreateHtmlTableCell(sLinkedNameRow, "RealName", false, responseBodyArrayList);
                                        }
                                        // The bookmark anchor goes right after the name cell of
                                        // the recently graded user. In merge mode it is written
                                        // when the sorted row is drawn instead.
                                        if (iFirstUserID == iUserID)
                                        {
                                            if ((bMergeGradebooksInRooms == false) || (iGradingMode != 1))
                                            {
                                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
                                            }
                                        }
                                        // From here on sFullName holds the user name, and that is
                                        // what the failure message below shows. An empty name is
                                        // drawn as "&nbsp;".
                                        sFullName = (string)Roster_UserNameArrayList[I_iUserIDarrayCount];
                                        if (sFullName == null)
                                        {
                                            sFullName = "";
                                        }
                                        if (sFullName.CompareTo("") == 0)
                                        {
                                            sFullName = "&nbsp;";
                                        }
                                        if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                        {
                                            a_sUserNamesArrayList.Add(sFullName);
                                        }
                                        else
                                        {
                                            CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sFullName, false), "UserName", false, responseBodyArrayList);
                                        }

                                        // get most recent grades for student
                                        bool bSuccessfulRecords = fillRecordsArrayListsForStudentWithMostRecentRecord(iUserID, iCourseID, iSyllabusID, Records_EventIDarrayList, Records_IDarrayList, Records_GradeArrayList, Records_UserIDarrayList, Records_SectionArrayList, Records_DateTimeArrayList, Records_AnswerArrayList, Records_AttemptsArrayList, Records_SubmissionArrayList, responseBodyArrayList, userHash);

                                        // A failed records lookup ends the whole page with a
                                        // message naming the user.
                                        if (bSuccessfulRecords == false)
                                        {
                                            AppendHtmlTotalFeedbackMessage("Class Grading Problem", "Could not fill records ArrayLists for the student named", ConvertHtmlHexCodesToChars(sFullName, false), "&nbsp;", "Please report this problem to your Serf system staff.", userHash, responseBodyArrayList);
                                            return;
                                        }

                                        // Per-user totals. iGradedWeight sums the weights of
                                        // graded assignments. iTotalPoints sums the points
                                        // multiplied by weight, or points multiplied by 100 for pt
                                        // grades. fCredit sums earned credit. The percent column
                                        // is iTotalPoints divided by iGradedWeight.
                                        int iRecordArrayCount = 0;
                                        iGradedWeight = 0;
                                        iTotalPoints = 0;
                                        fCredit = 0;
                                        bDidIncludeAnyGrade = false;
                                        sReplacementForGrade = "";
                                        // Assignments are visited in the course's gradable order,
                                        // and each is looked up among the user's most recent
                                        // records.
                                        for (int I_iEIDCount = 0; I_iEIDCount < egEvent_PositionArrayList.Count; I_iEIDCount++)
                                        {
                                            I_iEventID = (int)egEvent_PositionArrayList[I_iEIDCount];
                                            bool bFound = false;
                                            int iRecordIIDArrayCount = -1;
                                            // A linear search for the first record whose EventID
                                            // matches. When nothing matches, I_iEID is -1, which
                                            // sends the user to the no-record branch.
                                            while (!bFound)
                                            {
                                                iRecordIIDArrayCount += 1;
                                                if (iRecordIIDArrayCount >= Records_EventIDarrayList.Count)
                                                {
                                                    I_iEID = -1;
                                                    iRecordArrayCount = -1;
                                                    bFound = true;
                                                    break;
                                                }

                                                int I_EventID = (int)Records_EventIDarrayList[iRecordIIDArrayCount];
                                                if (I_EventID == I_iEventID)
                                                {
                                                    I_iEID = I_EventID;
                                                    iRecordArrayCount = iRecordIIDArrayCount;
                                                    bFound = true;
                                                    break;
                                                }
                                            }

                                            // A matching record exists. Its grade may still be
                                            // empty, meaning submitted or recorded but not yet
                                            // graded.
                                            if (I_iEID == I_iEventID)
                                            {
                                                sGrade = (string)Records_GradeArrayList[iRecordArrayCount];
                                                if (sGrade == null)
                                                {
                                                    sGrade = "";
                                                }
                                                // In mode 2, the stored grade for the selected
                                                // assignment is kept so that the dropdowns can
                                                // preselect it. It is reset for each user before
                                                // this loop.
                                                if (iGradingMode == 2)
                                                {
                                                    if (I_iEventID == iQuickGradesAssignmentEventID)
                                                    {
                                                        sReplacementForGrade = sGrade;
                                                    }
                                                }

                                                iWeight = (int)egEvent_HTArrayList[I_iEIDCount];
                                                // Only a non-empty grade that differs from the
                                                // incomplete label counts as graded. Such a grade
                                                // adds its weight and raises the graded-so-far
                                                // count.
                                                if ((sGrade.CompareTo("") != 0) && (sGrade.CompareTo(sIncomplete) != 0))
                                                {
                                                    iGradeSoFarCount += 1;
                                                    iGradedWeight += iWeight;
                                                    // A pt grade is a raw point count. For example,
                                                    // "pt7" on a weight-10 assignment adds 7 to credit,
                                                    // 700 to iTotalPoints and 10 to iGradedWeight, which
                                                    // by itself gives 70 percent.
                                                    if (sGrade.StartsWith("pt"))
                                                    {
                                                        iPoints = Convert.ToInt32(sGrade.Substring(2));
                                                        fCredit += iPoints;
                                                        iTotalPoints += iPoints * 100;
                                                    }
                                                    else
                                                    {
                                                        // Other grades are converted by
                                                        // computePointsForGrade. Total points add points
                                                        // multiplied by weight, and credit adds weight
                                                        // scaled by points/100. For example, 90 points at
                                                        // weight 20 adds 1800 and 18. A result of -1 ends
                                                        // the page with an error naming the grade.
                                                        iPoints = computePointsForGrade(sGrade, userHash);
                                                        if (iPoints != -1)
                                                        {
                                                            iTotalPoints += iPoints * iWeight;
                                                            float fWeight = iWeight;
                                                            float fPoints = iPoints;
                                                            float fMCount = ((float)(fWeight * (fPoints / 100d)));
                                                            fCredit += fMCount;
                                                        }
                                                        else
                                                        {
                                                            AppendHtmlTotalFeedbackMessage("Grading Error", "Grading routine could not handle the grade:", sGrade, "&nbsp;", "Please report this problem to your Serf system staff.", userHash, responseBodyArrayList);
                                                            return;
                                                        }
                                                    }
                                                }
                                                // An empty grade marks the user incomplete. The
                                                // user's answers for this event are then read to
                                                // decide whether a Grade Me link is needed.
                                                if (sGrade.CompareTo("") == 0)
                                                {
                                                    bIncompleteGrade = true;

                                                    // Ordering by datalength first and then DateTime
                                                    // sorts digit-string timestamps numerically, so
                                                    // "999" comes before "1000". The last row read is
                                                    // therefore the latest answer.
                                                    sSql = "Select Answer from Records where UserID = " + iUserID
                                                        + " and CourseID = " + iCourseID
                                                        + " and SyllabusID = " + iSyllabusID
                                                        + " and EventID = " + I_iEID + " order by datalength(DateTime), DateTime";

                                                    sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                                                    if (sqlReader != null)
                                                    {
                                                        sAnswer = "";
                                                        while (sqlReader.Read())
                                                        {
                                                            sAnswer = (string)sqlReader["Answer"];
                                                            if (sAnswer != null)
                                                            {
                                                                sAnswer = sAnswer.Trim();
                                                            }
                                                            else
                                                            {
                                                                sAnswer = "";
                                                            }
                                                        }
                                                        // Only the last, most recent answer counts. A
                                                        // non-empty trimmed answer means work is waiting,
                                                        // and the Grade Me link is shown.
                                                        if ((sAnswer != null) && (sAnswer.CompareTo("") != 0))
                                                        {
                                                            bDidIncludeAnyGrade = true;
                                                        }
                                                        sqlReader.Close();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // No record at all for a gradable assignment also
                                                // makes the final grade I, but it never produces a
                                                // Grade Me link.
                                                bIncompleteGrade = true;
                                            }
                                        }

                                        // sComment is scratch text that is reused for each summary
                                        // cell below. It defaults to a non-breaking space so that
                                        // empty cells still render.
                                        sComment = "&nbsp;";

                                        {
                                            // gear for printing student grade and statistics
                                            if (bDidIncludeAnyGrade == true)
                                            {
                                                // The Grade Me link uses the same target as the name
                                                // link, so both open the user's grade list.
                                                iUserID = (int)Roster_UserValuesArrayList[I_iUserIDarrayCount];
                                                sComment = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sGetListGrades + iUserID + "." + iCourseID + "." + iSyllabusID + "\"";
                                                if (bUseChildWindows == true)
                                                {
                                                    sComment += " target=\"_blank\"";
                                                }  
                                                sComment += ">Grade Me</a>";
                                            }

                                            // Mode 2 draws one cell per user with three dropdowns.
                                            // The letter dropdown's name packs user, course,
                                            // syllabus, event and type, for example 42.7.3.55.23.
                                            // The Percent and Points dropdowns are named with the
                                            // running count of users shown on this page.
                                            if (iGradingMode == 2)
                                            {
                                                iStudentTotalShownOnPage += 1;
                                                sAnswer = iUserID + "." + iCourseID + "." + iSyllabusID + "." + iQuickGradesAssignmentEventID + "." + iEventType;
                                                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                                                BeginHtmlDropdownMenu(sAnswer, 1, responseBodyArrayList);
                                                // Value 0 is the Letter Grade placeholder. Each
                                                // non-null label becomes an option, preselected when
                                                // doesStringMatch reports that it equals the stored
                                                // grade. U offers Ungrade.
                                                AppendHtmlDropdownMenu("0", "Letter Grade", false, responseBodyArrayList);
                                                if (sAPlus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sAPlus, sAPlus, doesStringMatch(sReplacementForGrade, sAPlus), responseBodyArrayList);
                                                }
                                                if (sA != null)
                                                {
                                                    AppendHtmlDropdownMenu(sA, sA, doesStringMatch(sReplacementForGrade, sA), responseBodyArrayList);
                                                }
                                                if (sAMinus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sAMinus, sAMinus, doesStringMatch(sReplacementForGrade, sAMinus), responseBodyArrayList);
                                                }
                                                if (sBPlus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sBPlus, sBPlus, doesStringMatch(sReplacementForGrade, sBPlus), responseBodyArrayList);
                                                }
                                                if (sB != null)
                                                {
                                                    AppendHtmlDropdownMenu(sB, sB, doesStringMatch(sReplacementForGrade, sB), responseBodyArrayList);
                                                }
                                                if (sBMinus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sBMinus, sBMinus, doesStringMatch(sReplacementForGrade, sBMinus), responseBodyArrayList);
                                                }
                                                if (sCPlus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sCPlus, sCPlus, doesStringMatch(sReplacementForGrade, sCPlus), responseBodyArrayList);
                                                }
                                                if (sC != null)
                                                {
                                                    AppendHtmlDropdownMenu(sC, sC, doesStringMatch(sReplacementForGrade, sC), responseBodyArrayList);
                                                }
                                                if (sCMinus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sCMinus, sCMinus, doesStringMatch(sReplacementForGrade, sCMinus), responseBodyArrayList);
                                                }
                                                if (sDPlus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sDPlus, sDPlus, doesStringMatch(sReplacementForGrade, sDPlus), responseBodyArrayList);
                                                }
                                                if (sD != null)
                                                {
                                                    AppendHtmlDropdownMenu(sD, sD, doesStringMatch(sReplacementForGrade, sD), responseBodyArrayList);
                                                }
                                                if (sDMinus != null)
                                                {
                                                    AppendHtmlDropdownMenu(sDMinus, sDMinus, doesStringMatch(sReplacementForGrade, sDMinus), responseBodyArrayList);
                                                }
                                                if (sF != null)
                                                {
                                                    AppendHtmlDropdownMenu(sF, sF, doesStringMatch(sReplacementForGrade, sF), responseBodyArrayList);
                                                }
                                                if (sIncomplete != null)
                                                {
                                                    AppendHtmlDropdownMenu(sIncomplete, sIncomplete, doesStringMatch(sReplacementForGrade, sIncomplete), responseBodyArrayList);
                                                }
                                                AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
                                                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
                                                // The percent options run from 100 down to 0, after
                                                // a -1 placeholder. A stored grade such as "85"
                                                // preselects 85.
                                                BeginHtmlDropdownMenu("Percent" + iStudentTotalShownOnPage, 1, responseBodyArrayList);
                                                AppendHtmlDropdownMenu("-1", "Percent", false, responseBodyArrayList);
                                                int iPercentValue = -1;
                                                for (int iPercentCount = 100; iPercentCount >= 0; iPercentCount--)
                                                {
                                                    iPercentValue = iPercentCount;
                                                    AppendHtmlDropdownMenu(iPercentValue.ToString(), iPercentValue.ToString(), doesStringMatch(sReplacementForGrade, iPercentValue.ToString()), responseBodyArrayList);
                                                }
                                                AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
                                                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
                                                BeginHtmlDropdownMenu("Points" + iStudentTotalShownOnPage, 1, responseBodyArrayList);
                                                AppendHtmlDropdownMenu("-1", "Points", false, responseBodyArrayList);
                                                int iPointsValue;
                                                // The assignment's weight sets the points range.
                                                // Options run from pt0 up to weight plus 100. For
                                                // example, weight 10 gives pt0 to pt10, then three
                                                // -1 label rows reading "[More than", "10 points
                                                // is", "extra credit]", then pt11 to pt110.
                                                int iPointValue = GetWeightOfSyllabusEvent(iQuickGradesAssignmentEventID.ToString(), userHash, responseBodyArrayList);
                                                for (int i100 = 100, i = 0; i < iPointValue + i100 + 1; i++)
                                                {
                                                    iPointsValue = i;
                                                    if (iPointsValue == (iPointValue + 1))
                                                    {
                                                        AppendHtmlDropdownMenu("-1", "[More than", false, responseBodyArrayList);
                                                        if (iPointValue == 1)
                                                        {
                                                            AppendHtmlDropdownMenu("-1", "&nbsp;" + iPointValue.ToString() + " point is", false, responseBodyArrayList);
                                                        }
                                                        else
                                                        {
                                                            AppendHtmlDropdownMenu("-1", "&nbsp;" + iPointValue.ToString() + " points is", false, responseBodyArrayList);
                                                        }
                                                        AppendHtmlDropdownMenu("-1", "&nbsp;extra credit]", false, responseBodyArrayList);
                                                    }
                                                    // Only the value 1 takes the singular "point". The
                                                    // value always has the pt prefix, so it can be
                                                    // matched against stored pt grades.
                                                    if (iPointsValue == 1)
                                                    {
                                                        AppendHtmlDropdownMenu("pt" + iPointsValue.ToString(), iPointsValue.ToString() + " point", doesStringMatch(sReplacementForGrade, "pt" + iPointsValue.ToString()), responseBodyArrayList);
                                                    }
                                                    else
                                                    {
                                                        AppendHtmlDropdownMenu("pt" + iPointsValue.ToString(), iPointsValue.ToString() + " points", doesStringMatch(sReplacementForGrade, "pt" + iPointsValue.ToString()), responseBodyArrayList);
                                                    }
                                                }
                                                AppendHtmlDropdownMenu("U", "Ungrade", false, responseBodyArrayList);
                                                ConcludeHtmlDropdownMenu(responseBodyArrayList);
                                                ConcludeHtmlTableCell(responseBodyArrayList);
                                            }
                                            else if (iGradingMode == 1)
                                            {
                                                // In the gradebook, the pending cell holds the Grade
                                                // Me link or a blank space. It is buffered in merge
                                                // mode and written directly otherwise.
                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sPendingColArrayList.Add(sComment);
                                                }
                                                else
                                                {
                                                    CreateHtmlTableCell(sComment, "Pending", false, responseBodyArrayList);
                                                }
                                            }


                                            // The summary columns are drawn only in mode 1. The
                                            // quick-grade page shows just the name, user name and
                                            // dropdown cells.
                                            if (iGradingMode == 1)
                                            {
                                                // Graded-so-far compares graded assignments with all
                                                // gradable ones, for example "3 of 5". Empty and
                                                // incomplete grades are not counted.
                                                sComment = iGradeSoFarCount + " of " + egEvent_HTArrayList.Count;
                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sGradedSoFarColArrayList.Add(sComment);
                                                }
                                                else
                                                {
                                                    CreateHtmlTableCell(sComment, "GradedSoFar", true, responseBodyArrayList);
                                                }

                                                // Points shows the rounded credit sum. It is always
                                                // buffered in merge mode, but drawn only when
                                                // GradeByPoints is on, in either the direct or the
                                                // merged table.
                                                sComment = RoundFloatToNearestDecimal(fCredit);
                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sPointsColArrayList.Add(sComment);
                                                }
                                                else if (bGradeByPoints == true)
                                                {
                                                    CreateHtmlTableCell(sComment, "Points", true, responseBodyArrayList);
                                                }

                                                sComment = "&nbsp;";
                                                // The average letter is computed only when some
                                                // weight has been graded. Otherwise the cell stays
                                                // blank, so computeLetterGrade never receives zero
                                                // weight here.
                                                if (iGradedWeight > 0)
                                                {
                                                    sComment = computeLetterGrade(iGradedWeight, iTotalPoints, userHash);
                                                }
                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sAverageColArrayList.Add(sComment);
                                                }
                                                else
                                                {
                                                    CreateHtmlTableCell(sComment, "Average", true, responseBodyArrayList);
                                                }

                                                sPercent = "&nbsp";
                                                // Percent is iTotalPoints divided by iGradedWeight.
                                                // For example, 90 points at weight 20 plus pt7 at
                                                // weight 10 give 2500 / 30, about 83.3, rounded by
                                                // RoundFloatToNearestDecimal and shown with a %
                                                // sign.
                                                if ((iGradedWeight > 0) && (iTotalPoints > 0))
                                                {
                                                    string sSections_iTotalPoints = "" + iGradedWeight;
                                                    float fSections_iTotalPoints = Convert.ToInt32(sSections_iTotalPoints);
                                                    string sDue_iTotalPoints = "" + iTotalPoints;
                                                    float fDue_iTotalPoints = Convert.ToInt32(sDue_iTotalPoints);
                                                    float fAverage = (float)(fDue_iTotalPoints / fSections_iTotalPoints);
                                                    sPercent = RoundFloatToNearestDecimal(fAverage) + "%";
                                                }

                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sPercentColArrayList.Add(sPercent);
                                                }
                                                else
                                                {
                                                    CreateHtmlTableCell(sPercent, "Percent", true, responseBodyArrayList);
                                                }

                                                // Any missing or ungraded assignment makes the final
                                                // grade the literal I, whatever the configured
                                                // incomplete label is. Otherwise the final grade
                                                // uses the same letter computation as the average.
                                                if (bIncompleteGrade == true)
                                                {
                                                    sFinalGrade = "I";
                                                }
                                                else
                                                {
                                                    sFinalGrade = computeLetterGrade(iGradedWeight, iTotalPoints, userHash);
                                                }

                                                if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
                                                {
                                                    a_sFinalColArrayList.Add(sFinalGrade);
                                                }
                                                else
                                                {
                                                    CreateHtmlTableCell(sFinalGrade, "Final", true, responseBodyArrayList);
                                                }

                                                // Counts this user's non-empty item comments in this
                                                // course, leaving out hidden student comments. Any
                                                // count above zero adds a comment icon linking to
                                                // ViewStudentComments.
                                                int iCommentCount = 0;
                                                sSql = "select DateTime from ItemResults where UserID = " + iUserID + " and SyllabusID = " + iSyllabusID + " and CourseID = " + iCourseID + " and UserComment <> ''  and ParameterID <> " + c.ELEMENT_HIDDEN_STUDENT_COMMENT + " order by datalength(DateTime), DateTime";
                                                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                                                if (sqlReader != null)
                                                {
                                                    while (sqlReader.Read())
                                                    {
                                                        iCommentCount += 1;
                                                    }
                                                    sqlReader.Close();
                                                }

                                                sCommentCol = "";
                                                if (iCommentCount > 0)
                                                {
                                                    string sCommentIconPathInfo = (string)userHash["CommentIcon"];
                                                    sCommentCol = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ViewStudentComments" + iUserID + "." + iCourseID + "." + iSyllabusID + "\">";
                                                    sCommentCol += "<img src=\"";
                                                    // A relative icon path gets the site directory
                                                    // prefix, while an http path is used as it is. The
                                                    // alt text comes from the CommentIconAltText
                                                    // setting.
                                                    if ((sCommentIconPathInfo != null) && (!sCommentIconPathInfo.StartsWith("http")))
                                                    {
                                                        sCommentCol += sSerfPath;
                                                    }
                                                    sCommentCol += sCommentIconPathInfo + "\" border=0";
                                                    sCommentCol = AppendAltTextTag(sCommentCol, "CommentIconAltText", userHash);
                                                    sCommentCol += "></a>";
                                                }
                                                // The comments column is not buffered, so the merged
                                                // table has no comment icons.
                                                if ((bMergeGradebooksInRooms == false) || (iGradingMode != 1))
                                                {
                                                    CreateHtmlTableCell(sCommentCol, "Comments", true, responseBodyArrayList);
                                                }
                                            }
                                        }
                                        // Clearing the records lists here keeps the next user's
                                        // lookup and search from seeing this user's records.
                                        Records_EventIDarrayList.Clear();
                                        Records_IDarrayList.Clear();
                                        Records_UserIDarrayList.Clear();
                                        Records_GradeArrayList.Clear();
                                        Records_SectionArrayList.Clear();
                                        Records_DateTimeArrayList.Clear();
                                        Records_AnswerArrayList.Clear();
                                        Records_AttemptsArrayList.Clear();
                                        Records_SubmissionArrayList.Clear();
                                    }
                                }
                            }

                            // Closes the per-course table once the roster is done. In merge mode
                            // no table was opened, so only the flag is reset.
                            if (bNeedToConcludeStudentTable == true)
                            {
                                if ((bMergeGradebooksInRooms == false) || (iGradingMode != 1))
                                {
                                    ConcludeHtmlTable(responseBodyArrayList, true);
                                    AppendHtmlBreak(responseBodyArrayList);
                                }
                                bNeedToConcludeStudentTable = false;
                            }
                        }
                    }
                }
            }

            // Merge mode draws all buffered rows from every course in the room as one table sorted
            // by name.
            if ((bMergeGradebooksInRooms == true) && (iGradingMode == 1))
            {
                if (a_sNamesArrayList.Count > 0)
                {
                    ArrayList Temp_a_iUserIDarrayList = new ArrayList();
                    ArrayList Temp_a_sNamesArrayList = new ArrayList();
                    ArrayList Temp_a_sMergeByNamesArrayList = new ArrayList();
                    ArrayList Temp_a_sUserNamesArrayList = new ArrayList();
                    ArrayList Temp_a_sPendingColArrayList = new ArrayList();
                    ArrayList Temp_a_sGradedSoFarColArrayList = new ArrayList();
                    ArrayList Temp_a_sPointsColArrayList = new ArrayList();
                    ArrayList Temp_a_sAverageColArrayList = new ArrayList();
                    ArrayList Temp_a_sPercentColArrayList = new ArrayList();
                    ArrayList Temp_a_sFinalColArrayList = new ArrayList();

                    // The first buffered user seeds the sorted lists. The others are inserted one
                    // by one, with the same index used in all ten lists so the rows stay aligned.
                    Temp_a_iUserIDarrayList.Add(a_iUserIDarrayList[0]);
                    Temp_a_sMergeByNamesArrayList.Add(a_sMergeByNamesArrayList[0]);
                    Temp_a_sNamesArrayList.Add(a_sNamesArrayList[0]);
                    Temp_a_sUserNamesArrayList.Add(a_sUserNamesArrayList[0]);
                    Temp_a_sPendingColArrayList.Add(a_sPendingColArrayList[0]);
                    Temp_a_sGradedSoFarColArrayList.Add(a_sGradedSoFarColArrayList[0]);
                    Temp_a_sPointsColArrayList.Add(a_sPointsColArrayList[0]);
                    Temp_a_sAverageColArrayList.Add(a_sAverageColArrayList[0]);
                    Temp_a_sPercentColArrayList.Add(a_sPercentColArrayList[0]);
                    Temp_a_sFinalColArrayList.Add(a_sFinalColArrayList[0]);
                    for (int I_iUserIDarrayCount = 1; I_iUserIDarrayCount < a_sNamesArrayList.Count; I_iUserIDarrayCount++)
                    {
                        string sMergeName = (string)a_sNamesArrayList[I_iUserIDarrayCount];
                        int iCounter = 0;
                        bool bFound = false;
                        // Finds the first existing name that sorts after the new one, using
                        // culture-sensitive String.CompareTo. An equal name goes after its match,
                        // so the original order among equal names is kept. For example, "Cy" goes
                        // between "Bo" and "Dee".
                        while (!bFound)
                        {
                            if (sMergeName.CompareTo((string)Temp_a_sNamesArrayList[iCounter]) < 0)
                            {
                                bFound = true;
                            }
                            else
                            {
                                iCounter += 1;
                            }
                            if (iCounter == Temp_a_sNamesArrayList.Count)
                            {
                                bFound = true;
                            }
                        }
                        // A position inside the list means insert. Reaching the end means the name
                        // sorts last and is appended.
                        if (iCounter < Temp_a_sNamesArrayList.Count)
                        {
                            Temp_a_iUserIDarrayList.Insert(iCounter, a_iUserIDarrayList[I_iUserIDarrayCount]);
                            Temp_a_sNamesArrayList.Insert(iCounter, a_sNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sMergeByNamesArrayList.Insert(iCounter, a_sMergeByNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sUserNamesArrayList.Insert(iCounter, a_sUserNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPendingColArrayList.Insert(iCounter, a_sPendingColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sGradedSoFarColArrayList.Insert(iCounter, a_sGradedSoFarColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPointsColArrayList.Insert(iCounter, a_sPointsColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sAverageColArrayList.Insert(iCounter, a_sAverageColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPercentColArrayList.Insert(iCounter, a_sPercentColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sFinalColArrayList.Insert(iCounter, a_sFinalColArrayList[I_iUserIDarrayCount]);
                        }
                        else
                        {
                            Temp_a_iUserIDarrayList.Add(a_iUserIDarrayList[I_iUserIDarrayCount]);
                            Temp_a_sNamesArrayList.Add(a_sNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sMergeByNamesArrayList.Add(a_sMergeByNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sUserNamesArrayList.Add(a_sUserNamesArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPendingColArrayList.Add(a_sPendingColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sGradedSoFarColArrayList.Add(a_sGradedSoFarColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPointsColArrayList.Add(a_sPointsColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sAverageColArrayList.Add(a_sAverageColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sPercentColArrayList.Add(a_sPercentColArrayList[I_iUserIDarrayCount]);
                            Temp_a_sFinalColArrayList.Add(a_sFinalColArrayList[I_iUserIDarrayCount]);
                        }
                    }

                    // The merged table gets headings at the top, and repeated headings before rows
                    // 10, 20, 30 and so on, unless three or fewer rows remain.
                    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sTableColor, "", responseBodyArrayList);
                    appendHtmlClassGradesTableHeadings(iGradingMode, bGradeByPoints, userHash, responseBodyArrayList);

                    int iTableMainCounter = 0;
                    int iTableSubCounter = 0;
                    for (int I_iUserIDarrayCount = 0; I_iUserIDarrayCount < Temp_a_sNamesArrayList.Count; I_iUserIDarrayCount++)
                    {
                        iTableMainCounter += 1;
                        if (iTableMainCounter > 9)
                        {
                            iTableMainCounter = 0;
                            if ((Temp_a_sNamesArrayList.Count - I_iUserIDarrayCount) > 3)
                            {
                                // Every fourth repeat closes the table and opens a new one before
                                // the headings. For example, the repeat at row 40 starts a fresh
                                // table, while rows 10, 20 and 30 only get heading rows.
                                iTableSubCounter += 1;
                                if (iTableSubCounter > 3)
                                {
                                    iTableSubCounter = 0;
                                    ConcludeHtmlTable(responseBodyArrayList, true);
                                    AppendHtmlBreak(responseBodyArrayList);
                                    BeginHtmlSizedTable(true, 1, 0, 2, 0, "", sTableColor, "", responseBodyArrayList);
                                }
                                appendHtmlClassGradesTableHeadings(iGradingMode, bGradeByPoints, userHash, responseBodyArrayList);
                            }
                        }
                        BeginHtmlTableRow(responseBodyArrayList);
                        string sCell = (string)Temp_a_sMergeByNamesArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, false, responseBodyArrayList);
                        int iMergeUserID = (int)Temp_a_iUserIDarrayList[I_iUserIDarrayCount];
                        // The bookmark anchor follows the sorted name cell of the recently graded
                        // user, matching the unmerged layout.
                        if (iFirstUserID == iMergeUserID)
                        {
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<a name=\"bookmark\"></a>", false, responseBodyArrayList);
                        }
                        sCell = (string)Temp_a_sUserNamesArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(ConvertHtmlHexCodesToChars(sCell, false), false, responseBodyArrayList);
                        sCell = (string)Temp_a_sPendingColArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, false, responseBodyArrayList);
                        sCell = (string)Temp_a_sGradedSoFarColArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, false, responseBodyArrayList);
                        if (bGradeByPoints == true)
                        {
                            sCell = (string)Temp_a_sPointsColArrayList[I_iUserIDarrayCount];
                            CreateHtmlTableCell(sCell, false, responseBodyArrayList);
                        }
                        sCell = (string)Temp_a_sAverageColArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, true, responseBodyArrayList);
                        sCell = (string)Temp_a_sPercentColArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, true, responseBodyArrayList);
                        sCell = (string)Temp_a_sFinalColArrayList[I_iUserIDarrayCount];
                        CreateHtmlTableCell(sCell, true, responseBodyArrayList);
                    }
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    AppendHtmlBreak(responseBodyArrayList);
                    Temp_a_iUserIDarrayList.Clear();
                    Temp_a_sMergeByNamesArrayList.Clear();
                    Temp_a_sNamesArrayList.Clear();
                    Temp_a_sUserNamesArrayList.Clear();
                    Temp_a_sPendingColArrayList.Clear();
                    Temp_a_sGradedSoFarColArrayList.Clear();
                    Temp_a_sPointsColArrayList.Clear();
                    Temp_a_sAverageColArrayList.Clear();
                    Temp_a_sPercentColArrayList.Clear();
                    Temp_a_sFinalColArrayList.Clear();
                }
            }

            // Closes the quick-grade form opened in the header section, so every dropdown from
            // every included course is submitted together.
            if (iGradingMode == 2)
            {
                ConcludeHtmlForm(true, responseBodyArrayList);
                // Pager links are drawn when there is an earlier page or when more listed users
                // exist beyond this page. For example, 45 users at 20 per screen on page 0 give
                // only a Next link to page 1.
                if ((iStartPageForQuickGrades > 0) || (iStudentTotalOnPage > ((iStartPageForQuickGrades + 1) * iQuickGradesPerScreen)))
                {
                    string sPagerLink;
                    BeginHtmlSizedTable(true, 0, 0, 7, 0, "200", "", "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    if (iStartPageForQuickGrades > 0)
                    {
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                        string BackButton = (string)userHash["BackButton"];
                        // The back link returns to the previous page index with the same event ID.
                        // The image path comes from the BackButton setting and is prefixed when it
                        // is relative.
                        sPagerLink = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?QuickGrades." + (iStartPageForQuickGrades - 1) + "." + iQuickGradesAssignmentEventID + "\">";
                        sPagerLink += "<img src=\"";
                        if ((BackButton != null) && (!BackButton.StartsWith("http")))
                        {
                            sPagerLink += sSerfPath;
                        }
                        sPagerLink += BackButton + "\" border=0";
                        sPagerLink = AppendAltTextTag(sPagerLink, "BackButtonAltText", userHash);
                        sPagerLink += "></a>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPagerLink, false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                    }
                    // The count includes every listed user in the included courses, not only those
                    // shown, so it shows whether a later page has anyone.
                    if (iStudentTotalOnPage > ((iStartPageForQuickGrades + 1) * iQuickGradesPerScreen))
                    {
                        BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                        string NextButton = (string)userHash["NextButton"];
                        sPagerLink = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?QuickGrades." + (iStartPageForQuickGrades + 1) + "." + iQuickGradesAssignmentEventID + "\">";
                        sPagerLink += "<img src=\"";
                        if ((NextButton != null) && (!NextButton.StartsWith("http")))
                        {
                            sPagerLink += sSerfPath;
                        }
                        sPagerLink += NextButton + "\" border=0";
                        sPagerLink = AppendAltTextTag(sPagerLink, "NextButtonAltText", userHash);
                        sPagerLink += "></a>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sPagerLink, false, responseBodyArrayList);
                        ConcludeHtmlTableCell(responseBodyArrayList);
                    }
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                }
                else
                {
                    AppendHtmlBreak(responseBodyArrayList);
                }
            }

            // The tracking menu lists the active syllabus's events flagged Tracking = 1, in
            // Position order, leaving out type codes 5, 9 and 22.
            if (iGradingMode == 1)
            {
                ArrayList Tracking_EventIDarrayList = new ArrayList();
                ArrayList Tracking_HeadingArrayList = new ArrayList();
                int iTrackingEventID = 0;
                int iTrackingType = 0;
                string sTrackingHeading = "";
                sSql = "select EventID, Heading, Type from Events where SyllabusID = " + iSyllabusIDofActiveCourse + " and Tracking = 1  order by Position";
                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                if (sqlReader != null)
                {
                    while (sqlReader.Read())
                    {
                        iTrackingEventID = (int)sqlReader["EventID"];
                        sTrackingHeading = (string)sqlReader["Heading"];
                        if (sTrackingHeading != null)
                        {
                            sTrackingHeading = sTrackingHeading.Trim();
                        }
                        else
                        {
                            sTrackingHeading = "";
                        }
                        // The Type column is read as a short and widened to int. The (short) cast
                        // requires the column's value to be an Int16.
                        iTrackingType = (short)sqlReader["Type"];
                        switch (iTrackingType)
                        {
                            case 5: break;
                            case 9: break;
                            case 22: break;
                            default:
                                Tracking_EventIDarrayList.Add(iTrackingEventID);
                                Tracking_HeadingArrayList.Add(sTrackingHeading);
                                break;
                        }
                    }
                    sqlReader.Close();
                }

                // The form appears only when some tracking event qualifies. It posts the chosen
                // EventID to InspectTracking.
                if (Tracking_EventIDarrayList.Count > 0)
                {
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?InspectTracking", responseBodyArrayList);

                    BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sTableColor, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

                    string sMenu = "To review the tracking report for the current course, use the menu";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    sMenu = "to select the assignment, then click the Tracking button.<br><center>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);

                    BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
                    for (int i = 0; i < Tracking_EventIDarrayList.Count; i++)
                    {
                        int iMenu = (int)Tracking_EventIDarrayList[i];
                        sMenu = StripHtml((string)Tracking_HeadingArrayList[i]);
                        sMenu = ConvertHtmlHexCodesToChars(sMenu, false);
                        AppendHtmlDropdownMenu(iMenu.ToString(), sMenu, false, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);

                    AppendHtmlSubmitButton("Tracking", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }
            }


            // Lists events of type 28 for the active syllabus and offers them in a menu that posts
            // EventID to inspectSurvey.
            if (iGradingMode == 1)
            {
                ArrayList Module_SurveyEventIDarrayList = new ArrayList();
                ArrayList Module_SurveyHeadingArrayList = new ArrayList();
                int iSurveyEventID = 0;
                string sSurveyHeading = "";
                sSql = "select EventID, Heading from Events where SyllabusID = " + iSyllabusIDofActiveCourse + " and Type = 28  order by Position";
                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                if (sqlReader != null)
                {
                    while (sqlReader.Read())
                    {
                        iSurveyEventID = (int)sqlReader["EventID"];
                        sSurveyHeading = (string)sqlReader["Heading"];
                        if (sSurveyHeading != null)
                        {
                            sSurveyHeading = sSurveyHeading.Trim();
                        }
                        else
                        {
                            sSurveyHeading = "";
                        }
                        Module_SurveyEventIDarrayList.Add(iSurveyEventID);
                        Module_SurveyHeadingArrayList.Add(sSurveyHeading);
                    }
                    sqlReader.Close();
                }

                if (Module_SurveyEventIDarrayList.Count > 0)
                {
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?inspectSurvey", responseBodyArrayList);

                    BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sTableColor, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

                    string sMenu = "To review the survey results, use the menu to select the survey";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    sMenu = "you want to review, then click the Survey button.<br><center>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);

                    BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
                    for (int i = 0; i < Module_SurveyEventIDarrayList.Count; i++)
                    {
                        string sSurveyName = (string)Module_SurveyHeadingArrayList[i];
                        // Survey menu text comes from GetModuleTitle applied to the trimmed
                        // heading.
                        sMenu = GetModuleTitle(sSurveyName, userHash, responseBodyArrayList);
                        int iMenu = (int)Module_SurveyEventIDarrayList[i];
                        AppendHtmlDropdownMenu(iMenu.ToString(), sMenu, false, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);

                    AppendHtmlSubmitButton("Survey", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }
            }

            // Lists events of type 29 in the same way and posts the chosen EventID to
            // InspectDiagnostic.
            if (iGradingMode == 1)
            {
                ArrayList Module_DiagnosticEventIDarrayList = new ArrayList();
                ArrayList Module_DiagnosticHeadingArrayList = new ArrayList();
                int iDiagnosticEventID = 0;
                string sDiagnosticHeading = "";
                sSql = "select EventID, Heading from Events where SyllabusID = " + iSyllabusIDofActiveCourse + " and Type = 29  order by Position";
                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                if (sqlReader != null)
                {
                    while (sqlReader.Read())
                    {
                        iDiagnosticEventID = (int)sqlReader["EventID"];
                        sDiagnosticHeading = (string)sqlReader["Heading"];
                        if (sDiagnosticHeading != null)
                        {
                            sDiagnosticHeading = sDiagnosticHeading.Trim();
                        }
                        else
                        {
                            sDiagnosticHeading = "";
                        }
                        Module_DiagnosticEventIDarrayList.Add(iDiagnosticEventID);
                        Module_DiagnosticHeadingArrayList.Add(sDiagnosticHeading);
                    }
                    sqlReader.Close();
                }

                if (Module_DiagnosticEventIDarrayList.Count > 0)
                {
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?InspectDiagnostic", responseBodyArrayList);

                    BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sTableColor, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

                    string sMenu = "To review the diagnostic assessments, use the menu to select the assessment";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    sMenu = "you want to review, then click the Diagnostic button.<br><center>";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);

                    BeginHtmlDropdownMenu("EventID", 1, responseBodyArrayList);
                    for (int i = 0; i < Module_DiagnosticEventIDarrayList.Count; i++)
                    {
                        string sDiagnosticName = (string)Module_DiagnosticHeadingArrayList[i];
                        sMenu = GetModuleTitle(sDiagnosticName, userHash, responseBodyArrayList);
                        int iMenu = (int)Module_DiagnosticEventIDarrayList[i];
                        AppendHtmlDropdownMenu(iMenu.ToString(), sMenu, false, responseBodyArrayList);
                    }
                    ConcludeHtmlDropdownMenu(responseBodyArrayList);

                    AppendHtmlSubmitButton("Diagnostic", false, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }
            }

            // Counts every non-empty item comment in the active course. Because rows are ordered
            // by length and then DateTime, the last row read leaves the most recent timestamp in
            // sUpdate.
            if (iGradingMode == 1)
            {
                int iCommentCount = 0;
                string sUpdate = "";
                sSql = "select DateTime from ItemResults where SyllabusID = " + iSyllabusIDofActiveCourse + " and CourseID = " + iCourseIDofActiveCourse + " and UserComment <> ''  order by datalength(DateTime), DateTime";
                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                if (sqlReader != null)
                {
                    while (sqlReader.Read())
                    {
                        iCommentCount += 1;
                        sUpdate = (string)sqlReader["DateTime"];
                        if (sUpdate != null)
                        {
                            sUpdate = sUpdate.Trim();
                        }
                        else
                        {
                            sUpdate = "";
                        }
                    }
                    sqlReader.Close();
                }

                // Counts only the hidden student comments. The message reports total minus hidden
                // as active, for example 12 total with 3 hidden gives 9 active and 3 hidden.
                int iHiddenCount = 0;
                sSql = "select DateTime from ItemResults where SyllabusID = " + iSyllabusIDofActiveCourse + " and CourseID = " + iCourseIDofActiveCourse + " and UserComment <> ''  and ParameterID = " + c.ELEMENT_HIDDEN_STUDENT_COMMENT + " order by datalength(DateTime), DateTime";
                sqlReader = SubmitSqlExecuteReader(sSql, true, userHash);
                if (sqlReader != null)
                {
                    while (sqlReader.Read())
                    {
                        iHiddenCount += 1;
                    }
                    sqlReader.Close();
                }

                if (iCommentCount > 0)
                {
                    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ViewComments", responseBodyArrayList);

                    BeginHtmlSizedTable(true, 1, 0, 7, 0, "", sTableColor, "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", null);

                    string sMenu = "There are " + (iCommentCount-iHiddenCount) + " active and " + iHiddenCount + " hidden comments on items";
                    sMenu += " in this course.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    // The latest timestamp is parsed as a 64-bit number and formatted by
                    // SerfDateString. This runs only when at least one comment was read.
                    sMenu = "The most recent comment was made " + SerfDateString(true, userHash, Convert.ToInt64(sUpdate), false, true, true, false, false) + ".";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    sMenu = "Click the Comments button to review these comments.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMenu, true, responseBodyArrayList);
                    AppendHtmlSubmitButton("Comments", true, responseBodyArrayList);

                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    ConcludeHtmlForm(true, responseBodyArrayList);
                }
            }

            // The merge buffers are emptied once the page has been drawn. No later step reads
            // them.
            a_sNamesArrayList.Clear();
            a_sMergeByNamesArrayList.Clear();
            a_sUserNamesArrayList.Clear();
            a_sPendingColArrayList.Clear();
            a_sGradedSoFarColArrayList.Clear();
            a_sPointsColArrayList.Clear();
            a_sAverageColArrayList.Clear();
            a_sPercentColArrayList.Clear();
            a_sFinalColArrayList.Clear();

            // The user-type options block closes every path that reaches the end. Early returns
            // above leave it out.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

            return;
        }   
    }   
}   
