/*
 * Builds an HTML item-analysis report for one graded event. processItemAnalysis checks that the
 * session user may see grades in the session course, splits the Command string into event, type,
 * link, course and syllabus ids, and hands them to performItemAnalysis, which picks a routine by
 * numeric event type. The item routines count stored responses in ItemResults for one item
 * instance, keyed by event, syllabus, course, module, section, pool and position, and render a
 * frequency and percent table with an N total. performItemAnalysisModule walks a module's sections
 * and pool items and reuses those routines with real keys in place of -1.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;

namespace Serf
{
    public partial class ItemAnalysis : Utility
    {
        public ItemAnalysis()
        {
        }

        /// <summary>
        /// Entry point for an ItemAnalysis command. It reads Course and Command from userHash, so
        /// both keys must be present, and Course must hold a boxed int or the unboxing cast throws.
        /// The output is one of two things. A refused user gets the access-denied panel alone.
        /// Otherwise the output is whatever performItemAnalysis produces, followed by a framed row
        /// of navigation links that depends on which screen issued the command.
        /// </summary>
        public void processItemAnalysis(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // First see if the user is permitted to access grades in this syllabus' course.
            int CourseID = (int)userHash["Course"];
            String Command = (String)userHash["Command"];
            Records SRecords = new Records();
            // The gate runs before the command is parsed, so a refused user gets only the feedback
            // panel and none of the item queries below are run.
            if (!SRecords.isThisUserPermittedAccessToGradesInCourse(CourseID, userHash, responseBodyArrayList))
            {
                AppendHtmlTotalFeedbackMessage(
                    "Access to Grades Denied",
                    "You are not authorized to inspect grades in this course.",
                    "If you think you should be, consult your Serf system staff.",
                    "",
                    "",
                    userHash, responseBodyArrayList);
                return;
            }

            // At most one of these flags is set, by the mode digits read below. If neither is set,
            // no ids are parsed and every si_ field stays empty. The link row is then blank, and
            // performItemAnalysis receives an empty type that matches none of its branches.
            bool direct_from_gradebook = false;
            bool direct_from_history = false;

            // Set aside the event ID that follows ItemAnalysis. from the command....
            int next_dot_spot = Command.IndexOf(".");
            int dotspot1 = 0;
            int dotspot2 = 0;
            int dotspot3 = 0;
            int dotspot4 = 0;
            String si_event_id = "";
            String si_event_type = "";
            String si_link_id = "";
            String si_course_id = "";
            String si_syllabus_id = "";

            // Takes the characters from index 12, the length of the word ItemAnalysis, up to the
            // first dot. For a command such as ItemAnalysis1.500.14.7.3.12 the first dot is at
            // index 13, so the substring is 1 and the gradebook layout applies. A 2 selects the
            // history layout.
            String sWhichOriginal = Command.Substring(12, next_dot_spot - 12);
            if (sWhichOriginal.Equals("1"))
            {
                direct_from_gradebook = true;
            }
            else if (sWhichOriginal.Equals("2"))
            {
                direct_from_history = true;
            }

            String event_analysis_instructor_links_string = "";

            if (direct_from_gradebook)
            {
                // ItemAnalysis.1.241.89.502883.2>
                dotspot1 = Command.IndexOf(".", next_dot_spot + 1);
                // In the gradebook layout, the fields after the mode are event, type, link, course
                // and syllabus, separated by dots. Tracing ItemAnalysis1.500.14.7.3.12 gives event
                // 500, type 14, link 7, course 3 and syllabus 12. Each IndexOf starts one past the
                // previous dot, so the field order is fixed. All four further dots must be present
                // for every Substring length to be non-negative.
                si_event_id = "" + Command.Substring(next_dot_spot + 1, dotspot1 - (next_dot_spot + 1));
                dotspot2 = Command.IndexOf(".", dotspot1 + 1);
                si_event_type = "" + Command.Substring(dotspot1 + 1, dotspot2 - (dotspot1 + 1));
                dotspot3 = Command.IndexOf(".", dotspot2 + 1);
                si_link_id = "" + Command.Substring(dotspot2 + 1, dotspot3 - (dotspot2 + 1));
                dotspot4 = Command.IndexOf(".", dotspot3 + 1);
                si_course_id = "" + Command.Substring(dotspot3 + 1, dotspot4 - (dotspot3 + 1));
                // Syllabus is the last field and takes the rest of the string, which is why no
                // fifth dot is searched for.
                si_syllabus_id = "" + Command.Substring(dotspot4 + 1);

                bool option_sortgradesbyduedates = false;
                // Only the exact text yes, in any letter case, switches the grade list link to
                // ListGradesDDS. A missing key or any other value keeps ListGradesFor.
                String sSortGradesByDueDates = (String)userHash["SortGradesByDueDates"];
                if (sSortGradesByDueDates != null && sSortGradesByDueDates.ToLower().Equals("yes"))
                    option_sortgradesbyduedates = true;

                String link_gradelist = "ListGradesFor";
                if (option_sortgradesbyduedates)
                    link_gradelist = "ListGradesDDS";

                // The parsed fields come straight from the request command. Each is passed through
                // HttpUtility.HtmlAttributeEncode before it is placed inside an href, so quotes,
                // ampersands and less-than signs are written as entities within the attribute
                // value.
                String link_link_id = HttpUtility.HtmlAttributeEncode(si_link_id);
                String link_course_id = HttpUtility.HtmlAttributeEncode(si_course_id);
                String link_syllabus_id = HttpUtility.HtmlAttributeEncode(si_syllabus_id);
                String link_event_id = HttpUtility.HtmlAttributeEncode(si_event_id);
                String link_event_type = HttpUtility.HtmlAttributeEncode(si_event_type);

                // Builds three links separated by vertical bars. The first is the grade form,
                // built from link, course, syllabus, event and type with a ~2 suffix. The second
                // is the individual grade list, built from link, course and syllabus. The third is
                // the class grades page. With the example fields, the first query string reads
                // GradeEvent7.3.12.500.14~2.
                event_analysis_instructor_links_string = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?GradeEvent" + link_link_id + "." +
                link_course_id + "." + link_syllabus_id + "." + link_event_id + "." + link_event_type + "~2\">Grade form</a> | " +
                "<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + link_gradelist + link_link_id + "." + link_course_id + "." +
                link_syllabus_id + "\">Individual grades</a> | " +
                "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Class Grades</a>";
            }
            else if (direct_from_history)
            {
                // ItemAnalysis.2.241.89.502883.2>
                dotspot1 = Command.IndexOf(".", next_dot_spot + 1);
                // The history layout has no link field; its fields are event, type, course and
                // syllabus. ItemAnalysis2.500.14.3.12 yields event 500, type 14, course 3 and
                // syllabus 12, using three further dots.
                si_event_id = "" + Command.Substring(next_dot_spot + 1, dotspot1 - (next_dot_spot + 1));
                dotspot2 = Command.IndexOf(".", dotspot1 + 1);
                si_event_type = "" + Command.Substring(dotspot1 + 1, dotspot2 - (dotspot1 + 1));
                dotspot3 = Command.IndexOf(".", dotspot2 + 1);
                si_course_id = "" + Command.Substring(dotspot2 + 1, dotspot3 - (dotspot2 + 1));
                si_syllabus_id = "" + Command.Substring(dotspot3 + 1);

                // From history only one link is offered, back to the class grades page, and none
                // of the parsed ids are needed to build it.
                event_analysis_instructor_links_string = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Return to the Gradebook</a>";
            }

            // Results are always drawn from the course the user was checked against above.
            performItemAnalysis(si_event_id, si_event_type, si_syllabus_id, "" + CourseID, userHash, responseBodyArrayList);

            // The link row is drawn after the analysis, inside its own framed field, so it appears
            // beneath whatever tables performItemAnalysis produced. An unrecognized mode leaves
            // this frame holding an empty string.
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, event_analysis_instructor_links_string, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);
        }

        // Only whole numbers are passed on into the queries.
        private static String SqlSafeId(String sValue)
        {
            // Turns any id string into a whole-number string before it is concatenated into SQL.
            // Surrounding white space is trimmed and the value is parsed as a 64-bit integer, then
            // rewritten from the parsed number. So " 0241 " becomes 241, and +5 becomes 5.
            long parsed;
            if (sValue != null && long.TryParse(sValue.Trim(), out parsed))
                return "" + parsed;
            // Null, empty, fractional or non-numeric input, such as 24x or 2.5, falls through to
            // -1, as does a number outside the long range.
            return "-1";
        }

        /// <summary>
        /// Dispatches on the event type code, compared as exact text: 14 matches, but 014 or a
        /// padded value does not. The type must not be null, since Equals is called on it; from
        /// processItemAnalysis it is at least an empty string. Codes 13 to 17 and 23 are counted as
        /// standalone items. Codes 19, 20, 28 and 29 go to the module walker. Codes 5, 8, 9, 18 and
        /// 22 print a notice, and any other code writes nothing.
        /// </summary>
        public void performItemAnalysis(String sEventID, String sEventType, String sSyllabusID, String sCourseID,
                                        Hashtable userHash, ArrayList responseBodyArrayList)
        {
            /* Event types:
                 * 
                 *      1       Assignment
                        2       Module
                        3       Lesson
                        4       Chat
                        5       WebPortfolioAssignment
                        6       Calendar
                        7       Note
                        8       ObservationalAssignment
                        9       WebQueryAssignment
                        10      MailMessage
                        11      MailMessageHeader
                        12      URLReference
                        13      TrueFalseItem
                        14      MultipleChoiceItem
                        15      FillInItem
                        16      ShortAnswerItem
                        17      SliderItem
                        18      ExpositoryFrame
                        19      Exam
                        20      Strand
                        21      Survey
                        22      SubmitFileAssignment
                        23      ImageMapItem
                        24		BulletinBoard
                */

            sEventID = SqlSafeId(sEventID);
            // The three ids are normalized here, so every query below sees digits or -1. The type
            // string is only compared, never placed in SQL, and is left as it came.
            sSyllabusID = SqlSafeId(sSyllabusID);
            sCourseID = SqlSafeId(sCourseID);

            // Each branch is tested in turn and at most one runs, so adding a code means adding
            // one more else-if with its own routine.
            if (sEventType.Equals("8"))
            {
                performItemAnalysisObservationalAssignment(sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("5"))
            {
                performItemAnalysisWebPortfolioAssignment(sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("22"))
            {
                performItemAnalysisSubmitFileAssignment(sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("9"))
            {
                performItemAnalysisWebQueryAssignment(sEventID, sSyllabusID, sCourseID, userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("13"))
            {
                // The four -1 values are strings because they are spliced into the same query text
                // as the other keys. The item routines also compare them with Equals("-1") to tell
                // a standalone item from one inside a module pool. A standalone item's ItemResults
                // rows are found only if they carry -1 in ModuleID, Section, PoolID and Position.
                performItemAnalysisTrueFalseItem(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("14"))
            {
                performItemAnalysisMultipleChoiceItem(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("15"))
            {
                performItemAnalysisFillInItem(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("16"))
            {
                performItemAnalysisShortAnswerItem(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("17"))
            {
                performItemAnalysisSliderItem(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("18"))
            {
                performItemAnalysisExpositoryFrame(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("19"))
            {
                // Codes 19, 20, 28 and 29 all share the module walker. It reads the module id and
                // chooses its heading from the module type itself, so the event type does not
                // change its output.
                performItemAnalysisModule(sEventID, sSyllabusID, sCourseID,
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("20"))
            {
                performItemAnalysisModule(sEventID, sSyllabusID, sCourseID,
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("23"))
            {
                performItemAnalysisImageMap(
                    sEventID, sSyllabusID, sCourseID, "-1", "-1", "-1", "-1", // ModuleID=-1, Section=-1, PoolID=-1, PoolPosition=-1
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("28"))
            {
                performItemAnalysisModule(sEventID, sSyllabusID, sCourseID,
                    userHash, responseBodyArrayList);
            }
            else if (sEventType.Equals("29"))
            {
                performItemAnalysisModule(sEventID, sSyllabusID, sCourseID,
                    userHash, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Notice for observational assignments: a heading and a two-line message in a framed
        /// field, with no database access. None of the id parameters are read.
        /// </summary>
        private void performItemAnalysisObservationalAssignment(String sEventID, String sSyllabusID, String sCourseID,
                                                                Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Observational Assignment Item Analysis";
            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// Same notice layout as the observational case, labelled for web portfolio assignments;
        /// none of the parameters are read.
        /// </summary>
        private void performItemAnalysisWebPortfolioAssignment(String sEventID, String sSyllabusID, String sCourseID,
                                                               Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Web Portfolio Assignment Item Analysis";
            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// Same notice layout, labelled for submit-file assignments; none of the parameters are
        /// read.
        /// </summary>
        private void performItemAnalysisSubmitFileAssignment(String sEventID, String sSyllabusID, String sCourseID,
                                                               Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Submit File Assignment Item Analysis";
            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// Same notice layout, labelled for web query assignments; none of the parameters are read.
        /// </summary>
        private void performItemAnalysisWebQueryAssignment(String sEventID, String sSyllabusID, String sCourseID,
                                                           Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Web Query Assignment Item Analysis";
            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// Counts True and False answers for one item instance and draws them as two rows with
        /// frequency and percent. The item is looked up first. Two separate queries then count rows
        /// whose Response is exactly False and exactly True, for ParameterID 5 under the same seven
        /// keys. Each returned record counts once, and responses other than these two strings are
        /// not counted at all.
        /// </summary>
        private void performItemAnalysisTrueFalseItem(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition,
                                                      Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "True/False Item Analysis";

            float tempfloat1, tempfloat2, tempfloat3;

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            // ModuleID -1 marks a standalone item. In that case the Text column of the event's row
            // is read and kept as the value later handed to HtmlDisplayItem. Inside a module, the
            // item is instead found by pool and position.
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                // PoolID and Position pick one pool slot. The scalar is cast to int, so the ItemID
                // column must come back as an int; the number is then kept as text in Text.
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            // An empty Text means neither lookup produced a value, and the failure panel tells the
            // viewer the item no longer exists.
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            int returned_choice_count_false = 0;
            int returned_choice_count_true = 0;
            int total_choice_count = 0;

            SqlDataReader SqlResult;
            String scratch_float;

            // All seven key columns must match. Only the number of returned rows is used; the
            // selected Response and Result values are never read.
            querystring = "select Response, Result from ItemResults where ParameterID = 5 and Response = 'False' and EventID = " + sEventID +
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition;

            // Each Read adds one to both the False tally and the grand total. The reader is closed
            // before the same variable is reused for the True query. A null reader leaves both
            // counts at zero.
            SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    returned_choice_count_false = returned_choice_count_false + 1;
                    total_choice_count = total_choice_count + 1;
                }
                SqlResult.Close();
            }

            // Same filter with Response = 'True'. total_choice_count keeps growing, so after both
            // loops it equals the False count plus the True count.
            querystring = "select Response, Result from ItemResults where ParameterID = 5 and Response = 'True' and EventID = " + sEventID +
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition;

            SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    returned_choice_count_true = returned_choice_count_true + 1;
                    total_choice_count = total_choice_count + 1;
                }
                SqlResult.Close();
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                // Only standalone items get their own heading. Inside a module, the section
                // heading written by performItemAnalysisModule already gives the context.
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            // Opens an outer white table. Its single cell first shows the item through
            // HtmlDisplayItem and then holds the nested results table. The nesting is closed in
            // reverse around the N line.
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            // HtmlDisplayItem receives Text, the value looked up above, together with the grading
            // display mode and the event id; the remaining string arguments are passed empty.
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                           "", "", "", "", "", userHash, responseBodyArrayList);

            // Print out the table headers
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            // Header row of the results table, with one reversed label per column: Answer,
            // Frequency and Percent. The data rows below keep the same three-cell layout.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Answer", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // True..
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            Text = "True";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            Text = "" + returned_choice_count_true;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            // Percent is count over total, times 100, computed in float. With 3 True and 1 False
            // the total is 4, so True gives 3 / 4 = 0.75, then 75, which
            // RoundFloatToNearestDecimal formats before the percent sign is appended. False gives
            // 25.
            tempfloat1 = returned_choice_count_true; // convert to float...
            tempfloat2 = total_choice_count; // convert to float...
            tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
            tempfloat3 = tempfloat3 * 100; // the percentage value...
            scratch_float = RoundFloatToNearestDecimal(tempfloat3);
            Text = scratch_float + "%";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // False..
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            Text = "False";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            Text = "" + returned_choice_count_false;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            // Same computation for the False row; the two percentages share one denominator, so
            // together they cover all counted rows.
            tempfloat1 = returned_choice_count_false; // convert to float...
            tempfloat2 = total_choice_count; // convert to float...
            tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
            tempfloat3 = tempfloat3 * 100; // the percentage value...
            scratch_float = RoundFloatToNearestDecimal(tempfloat3);
            Text = scratch_float + "%";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            // N row.
            ConcludeHtmlTable(responseBodyArrayList, true);
            // The closing order matters. The results table ends first, and the N line is then
            // written into the still-open cell of the outer table. Only after that are that cell,
            // its row and the outer table closed. N is the number of counted responses, 4 in the
            // example above.
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            // A small transparent spacer separates consecutive item blocks. This keeps blocks
            // apart in the module walk, where many items are drawn one after another.
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Tallies numbered choices for one multiple-choice item instance. Responses are stored as
        /// choice numbers, and the highest one seen sizes a count array indexed directly by choice
        /// number. Rows 1 up to that highest value are printed. Any further choices listed for the
        /// item in Items are then added with zero counts, so unanswered trailing choices still
        /// show.
        /// </summary>
        private void performItemAnalysisMultipleChoiceItem(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition, 
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Multiple Choice Item Analysis";

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // First, figure out how many choices there are...
            int choice_count = 0;
            // Counts the item's choice rows in Items, those with Parameter 8 or 9. Only the count
            // is used, to pad the table below. Text is spliced in as the ItemID here, so it must
            // hold the numeric id.
            querystring = "Select * from Items where ItemID = " + Text + " and (Parameter = 8 or Parameter = 9)";
            SqlDataReader SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    choice_count = choice_count + 1;
                }
                SqlResult.Close();
            }

            // Then adapt the next loop...
            ArrayList returned_response_arraylist = new ArrayList();
            ArrayList returned_result_arraylist = new ArrayList();
            String returned_response;
            int returned_result = -1;
            int current_choice_number = 0;
            int highest_response_found = 0;
            // Reads every stored answer with ParameterID 8 or 9 for this instance, filtered on all
            // seven keys.
            querystring = "select Response, Result from ItemResults where (ParameterID = 8 or ParameterID = 9) and EventID = " + sEventID +
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition;
            SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    // We need this extra level of empty checking here because returned_response goes into the arraylist.
                    returned_response = (String)SqlResult["Response"];
                    // Null and surrounding white space are normalized, so the list holds only
                    // non-null text and the later Length checks are valid.
                    if (returned_response != null)
                    {
                        returned_response = returned_response.Trim();
                    }
                    else
                    {
                        returned_response = "";
                    }
                    if (returned_response.Length > 0)
                    {
                        // A non-empty response must be a decimal integer, or Convert.ToInt32
                        // throws FormatException. The running maximum becomes the array size
                        // below. highest_response_found stays 0 when every response is empty or
                        // none were returned.
                        current_choice_number = Convert.ToInt32(returned_response);
                        if (current_choice_number > highest_response_found)
                            highest_response_found = current_choice_number;
                    }
                    returned_response_arraylist.Add(returned_response);
                    // Result is unboxed as short, so the column must come back as a SQL smallint;
                    // a value boxed as any other type makes the cast throw InvalidCastException.
                    returned_result = (short)SqlResult["Result"];
                    returned_result_arraylist.Add(returned_result);
                }
                SqlResult.Close();
            }
            // Now you have the highest response found among all the responses to these instances of this item...

            // array that stores the number of times something has been picked from an array...
            int[] choice_count_array = new int[highest_response_found + 1];
            // The array has highest_response_found + 1 slots so that a choice number can index it
            // directly. C# already zero-fills a new array; this loop sets the zeros again.
            int i = 0;
            for (i = 0; i < (highest_response_found + 1); i++)
            {
                choice_count_array[i] = 0;
            }
            // Now possibly that is what fell to us..., ..that the 0th element will always
            // stay zero, and that does fine because choice responsese start with choice N..
            int total_choice_count = 0;
            // Second pass over the saved responses. Each non-empty one adds one to its choice slot
            // and one to the total; empty ones are skipped and are not part of N. Example: saved
            // responses 2, 1, 2 and one empty give highest 2, slots [0, 1, 2] and total 3. Choice
            // 1 then shows 1, about 33 percent, and choice 2 shows 2, about 67 percent.
            for (i = 0; i < returned_response_arraylist.Count; i++)
            {
                returned_response = (String)returned_response_arraylist[i];
                if (returned_response.Length > 0)
                {
                    current_choice_number = Convert.ToInt32(returned_response);
                    choice_count_array[current_choice_number] = choice_count_array[current_choice_number] + 1;
                    total_choice_count = total_choice_count + 1;
                }
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                            "", "", "", "", "", userHash, responseBodyArrayList);

            // Print out the table headers
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Choice", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            float tempfloat1, tempfloat2, tempfloat3;
            String scratch_float;

            // One row per choice from 1 to the highest number answered; slot 0 is never printed.
            // When nobody answered, the loop body does not run and i is left at 1.
            for (i = 1; i <= highest_response_found; i++)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                Text = "" + i;
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                Text = "" + choice_count_array[i];
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                tempfloat1 = choice_count_array[i]; // convert to float...
                tempfloat2 = total_choice_count; // convert to float...
                tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
                tempfloat3 = tempfloat3 * 100; // the percentage value...
                scratch_float = RoundFloatToNearestDecimal(tempfloat3);
                Text = scratch_float + "%";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            // Then, if there were additional choices in the Items Table that did not appear in any responses
            // they should show up with void statistics...
            if (i <= choice_count)
            {
                // The loop above leaves i at highest_response_found + 1, so numbering continues
                // from there up to choice_count. With highest 2 and four choice rows in Items,
                // choices 3 and 4 are added with 0 and 0%. When answers already reach or pass
                // choice_count, no rows are added.
                for (i = i; i <= choice_count; i++)
                {
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + i;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "0";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                    Text = "0%";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }

            // Same closing sequence as in the true/false table: the results table, then the N line
            // in the outer cell, then that cell, its row and the outer table.
            ConcludeHtmlTable(responseBodyArrayList, true);
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Counts distinct typed answers to one fill-in item instance. Each distinct trimmed
        /// response is kept in ResponsesArray as one string: the response, the marker ~~~c~~~ and
        /// its count. Every row read either raises the count of an equal entry or appends a new
        /// entry with count 1. Entries are then printed in the order they were first added, each
        /// with its percent of all rows read.
        /// </summary>
        private void performItemAnalysisFillInItem(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition, 
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Fill-In-The-Blank Item Analysis";

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // First structure the array that's supposed to track the answers return..
            ArrayList ResponsesArray = new ArrayList();

            int current_correct_parameter = -1;

            int total_choice_count = 0;

            // Now run the query...
            String returned_response = "";

            // Unlike the choice routines, this query also filters on ItemID, so Text must be the
            // numeric item id; ParameterID 12 or 13 selects the answer rows. Ordering by Response
            // means the first occurrence of each answer, and so the printed order, follows the
            // database's sort of the stored values.
            querystring = "Select Response, Result from ItemResults where ItemID = " + Text + " and (ParameterID = 12 or ParameterID = 13) " +
                " and EventID = " + sEventID + 
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition +
                " order by Response";
            
            SqlDataReader SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    returned_response = (String)SqlResult["Response"];
                    if (returned_response != null)
                    {
                        returned_response = returned_response.Trim();
                    }
                    else
                    {
                        returned_response = "";
                    }

                    // Linear search through the entries built so far. j starts at -1 and is raised
                    // before each test, so the first entry checked is index 0. The loop ends
                    // either past the last entry or at the first equal one.
                    bool foundamatch = false;
                    bool endofarray = false;
                    int j = -1;
                    while (!endofarray)
                    {
                        j = j + 1;
                        if (j >= ResponsesArray.Count)
                        {
                            endofarray = true;
                        }
                        else
                        {
                            String sThisEntry = (String)ResponsesArray[j];
                            int entrybreakspot = sThisEntry.IndexOf("~~~c~~~");
                            // An entry splits at the first ~~~c~~~, and the 7 skips the marker's
                            // own seven characters to reach the count. For cat~~~c~~~2 the break
                            // spot is 3, the key is cat and the count is 2.
                            int entrycount = Convert.ToInt32(sThisEntry.Substring(entrybreakspot + 7));
                            if (returned_response.Equals(sThisEntry.Substring(0, entrybreakspot)))
                            {
                                endofarray = true;
                                foundamatch = true;
                                total_choice_count = total_choice_count + 1;
                                // Add one to its previous result count...
                                int choice_count_plus_one = entrycount + 1;
                                // The entry is rebuilt with the count plus one and written back at
                                // the same index, so an entry never moves once added. The key
                                // comparison is exact and case-sensitive, so Cat and cat become
                                // separate entries.
                                String sNewShortEntry = "" + sThisEntry.Substring(0, entrybreakspot) +
                                    "~~~c~~~" + choice_count_plus_one;
                                ResponsesArray[j] = sNewShortEntry;
                            }
                        }
                    }
                    if (!foundamatch)
                    {
                        // With no equal entry, a new one starts at count 1. Either path adds one
                        // to the total, so the total equals the number of rows read, empty
                        // responses included, and the counts of all entries sum to it. Example:
                        // cat, cat, dog give cat~~~c~~~2 and dog~~~c~~~1, with total 3.
                        String sNewEntry = returned_response + "~~~c~~~" + 1;
                        ResponsesArray.Add(sNewEntry);
                        current_correct_parameter = (short)SqlResult["Result"];
                        total_choice_count = total_choice_count + 1;
                    }
                }
                SqlResult.Close();
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                           "", "", "", "", "", userHash, responseBodyArrayList);


            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Response", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            
            int i;
            // One row per entry: the key is shown as the response, the stored count as the
            // frequency, and the count over the total as the percent. With cat 2 and dog 1 out of
            // 3, that is two thirds and one third.
            if (ResponsesArray.Count > 0)
            {
                for (i = 0; i < ResponsesArray.Count; i++)
                {
                    String sThisEntry = (String)ResponsesArray[i];
                    int entrybreakspot = sThisEntry.IndexOf("~~~c~~~");
                    int entrycount = Convert.ToInt32(sThisEntry.Substring(entrybreakspot + 7));

                    float tempfloat1, tempfloat2, tempfloat3;
                    String scratch_float;

                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + sThisEntry.Substring(0, entrybreakspot);
                    // The 8 removes the eight-character ~~file~~ prefix before the remainder is
                    // passed to GetSegmentsFromLongStringIntoString. Plain answers instead go
                    // through ReplaceSerfSpecialCodesInText before display.
                    if (Text.StartsWith("~~file~~")) // the response is stored in segments
                    {
                        Text = GetSegmentsFromLongStringIntoString(Text.Substring(8), true, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        Text = ReplaceSerfSpecialCodesInText(Text, userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + entrycount;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    tempfloat1 = entrycount; // convert to float...
                    tempfloat2 = total_choice_count; // convert to float...
                    tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
                    tempfloat3 = tempfloat3 * 100; // the percentage value...
                    scratch_float = RoundFloatToNearestDecimal(tempfloat3);
                    Text = scratch_float + "%";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }
            else
            {
                // With no entries, a single row fills the three columns with a message and two
                // null placeholders, and the N line below prints 0.
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No responses have been given to this item yet.", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);

            }

            ConcludeHtmlTable(responseBodyArrayList, true);
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Same tally and table as the fill-in routine. The only differences are the label and the
        /// answer rows read, which here have ParameterID from 18 to 21 inclusive. Entries use the
        /// same response, ~~~c~~~, count format, so the two routines behave alike on equal input.
        /// </summary>
        private void performItemAnalysisShortAnswerItem(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition,
                                                        Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Short Answer Item Analysis";

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // First structure the array that's supposed to track the answers return..
            ArrayList ResponsesArray = new ArrayList();

            int current_correct_parameter = -1;

            int total_choice_count = 0;
            
            // Now run the query...
            String returned_response = "";

            // The inclusive range picks ParameterID 18, 19, 20 and 21. As in the fill-in query,
            // rows are also filtered on the ItemID held in Text and sorted by Response.
            querystring = "Select Response, Result from ItemResults where ItemID = " + Text + " and (ParameterID >= 18 and ParameterID <= 21) " +
                " and EventID = " + sEventID + 
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition +
                " order by Response";
            
            SqlDataReader SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    returned_response = (String)SqlResult["Response"];
                    if (returned_response != null)
                    {
                        returned_response = returned_response.Trim();
                    }
                    else
                    {
                        returned_response = "";
                    }

                    // Same search as in the fill-in routine: an equal key has its count raised in
                    // place, and otherwise a new entry with count 1 is appended at the end.
                    bool foundamatch = false;
                    bool endofarray = false;
                    int j = -1;
                    while (!endofarray)
                    {
                        j = j + 1;
                        if (j >= ResponsesArray.Count)
                        {
                            endofarray = true;
                        }
                        else
                        {
                            String sThisEntry = (String)ResponsesArray[j];
                            int entrybreakspot = sThisEntry.IndexOf("~~~c~~~");
                            int entrycount = Convert.ToInt32(sThisEntry.Substring(entrybreakspot + 7));
                            if (returned_response.Equals(sThisEntry.Substring(0, entrybreakspot)))
                            {
                                endofarray = true;
                                foundamatch = true;
                                total_choice_count = total_choice_count + 1;
                                // Add one to its previous result count...
                                int choice_count_plus_one = entrycount + 1;
                                String sNewShortEntry = "" + sThisEntry.Substring(0, entrybreakspot) +
                                    "~~~c~~~" + choice_count_plus_one;
                                ResponsesArray[j] = sNewShortEntry;
                            }
                        }
                    }
                    if (!foundamatch)
                    {
                        String sNewEntry = returned_response + "~~~c~~~" + 1;
                        ResponsesArray.Add(sNewEntry);
                        current_correct_parameter = (short)SqlResult["Result"];
                        total_choice_count = total_choice_count + 1;
                    }
                }
                SqlResult.Close();
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                           "", "", "", "", "", userHash, responseBodyArrayList);


            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Response", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            
            int i;
            // Entries print in insertion order, each percent taken over the same total that the N
            // line below shows.
            if (ResponsesArray.Count > 0)
            {
                for (i = 0; i < ResponsesArray.Count; i++)
                {
                    String sThisEntry = (String)ResponsesArray[i];
                    int entrybreakspot = sThisEntry.IndexOf("~~~c~~~");
                    int entrycount = Convert.ToInt32(sThisEntry.Substring(entrybreakspot + 7));

                    float tempfloat1, tempfloat2, tempfloat3;
                    String scratch_float;

                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + sThisEntry.Substring(0, entrybreakspot);
                    // Segmented answers are expanded once the eight-character prefix is removed;
                    // all other answers have their special codes replaced.
                    if (Text.StartsWith("~~file~~")) // the response is stored in segments
                    {
                        Text = GetSegmentsFromLongStringIntoString(Text.Substring(8), true, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        Text = ReplaceSerfSpecialCodesInText(Text, userHash, responseBodyArrayList);
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + entrycount;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    tempfloat1 = entrycount; // convert to float...
                    tempfloat2 = total_choice_count; // convert to float...
                    tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
                    tempfloat3 = tempfloat3 * 100; // the percentage value...
                    scratch_float = RoundFloatToNearestDecimal(tempfloat3);
                    Text = scratch_float + "%";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }
            else
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No responses have been given to this item yet.", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "null", true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);

            }

            ConcludeHtmlTable(responseBodyArrayList, true);
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Counts slider positions for one item instance with the same two-pass scheme as the
        /// multiple-choice routine. Numbered responses with ParameterID 23 index a count array, and
        /// rows run from notch 1 to the highest notch answered. Notches up to the number of
        /// Parameter 23 rows in Items are then padded with zeros.
        /// </summary>
        private void performItemAnalysisSliderItem(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition, 
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Slider Item Analysis";

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            // First, figure out how many choices there are...
            int choice_count = 0;
            // The number of Parameter 23 rows for this ItemID sets how far the padded table
            // reaches.
            querystring = "Select * from Items where ItemID = " + Text + " and Parameter = 23";
            SqlDataReader SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    choice_count = choice_count + 1;
                }
                SqlResult.Close();
            }

            // Then adapt the next loop...
            ArrayList returned_response_arraylist = new ArrayList();
            ArrayList returned_result_arraylist = new ArrayList();
            String returned_response;
            int returned_result = -1;
            int current_choice_number = 0;
            int highest_response_found = 0;

            // Answer rows with ParameterID 23 for this instance; each non-empty Response must be a
            // decimal integer for the conversion below.
            querystring = "select Response, Result from ItemResults where ParameterID = 23 and EventID = " + sEventID +
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition;
            SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    // We need this extra level of empty checking here because returned_response goes into the arraylist.
                    returned_response = (String)SqlResult["Response"];
                    if (returned_response != null)
                    {
                        returned_response = returned_response.Trim();
                    }
                    else
                    {
                        returned_response = "";
                    }
                    if (returned_response.Length > 0)
                    {
                        // Tracks the highest notch chosen. With answers 4, 2 and 4, the array gets
                        // five slots and rows 1 to 4 are printed.
                        current_choice_number = Convert.ToInt32(returned_response);
                        if (current_choice_number > highest_response_found)
                            highest_response_found = current_choice_number;
                    }
                    returned_response_arraylist.Add(returned_response);
                    returned_result = (short)SqlResult["Result"];
                    returned_result_arraylist.Add(returned_result);
                }
                SqlResult.Close();
            }
            // Now you have the highest response found among all the responses to these instances of this item...

            // array that stores the number of times something has been picked from an array...
            int[] choice_count_array = new int[highest_response_found + 1];
            int i = 0;
            for (i = 0; i < (highest_response_found + 1); i++)
            {
                choice_count_array[i] = 0;
            }
            // Now possibly that is what fell to us..., ..that the 0th element will always
            // stay zero, and that does fine because choice responsese start with choice N..
            int total_choice_count = 0;
            // Counts per notch. With 4, 2, 4, notch 2 gets 1 and notch 4 gets 2, for a total of 3,
            // while notches 1 and 3 show 0.
            for (i = 0; i < returned_response_arraylist.Count; i++)
            {
                returned_response = (String)returned_response_arraylist[i];
                if (returned_response.Length > 0)
                {
                    current_choice_number = Convert.ToInt32(returned_response);
                    choice_count_array[current_choice_number] = choice_count_array[current_choice_number] + 1;
                    total_choice_count = total_choice_count + 1;
                }
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                            "", "", "", "", "", userHash, responseBodyArrayList);

            // Print out the table headers
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Notch", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            float tempfloat1, tempfloat2, tempfloat3;
            String scratch_float;

            // Notch rows start at 1 because the count array is indexed by notch number and slot 0
            // is not shown.
            for (i = 1; i <= highest_response_found; i++)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                Text = "" + i;
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                Text = "" + choice_count_array[i];
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                tempfloat1 = choice_count_array[i]; // convert to float...
                tempfloat2 = total_choice_count; // convert to float...
                tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
                tempfloat3 = tempfloat3 * 100; // the percentage value...
                scratch_float = RoundFloatToNearestDecimal(tempfloat3);
                Text = scratch_float + "%";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            // Then, if there were additional choices in the Items Table that did not appear in any responses
            // they should show up with void statistics...
            if (i <= choice_count)
            {
                // Continues from the notch after the highest one answered up to the count from
                // Items. With highest 4 and five Items rows, notch 5 is added with 0 and 0%.
                for (i = i; i <= choice_count; i++)
                {
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "" + i;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                    Text = "0";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);

                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                    Text = "0%";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
            }

            ConcludeHtmlTable(responseBodyArrayList, true);
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Counts clicks per image-map area for one item instance. Area titles come from Items rows
        /// with Parameter 31 or 32, in the order the query returns them.
        /// GetImageMapAreaNumberForParameterPosition turns each stored response into an area
        /// number, which indexes a count array. Each area then gets one row pairing its title with
        /// its count and percent.
        /// </summary>
        private void performItemAnalysisImageMap(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition,
                                                        Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Image Map Analysis";

            String querystring = "";
            Item myItem = new Item();
            String FillColor2 = (String)userHash["FillColor2"];
            String Text = "";
            if (sModuleID.Equals("-1"))
            {
                querystring = "Select Text from Events where EventID = " + sEventID;
                Object GetTextResult = SubmitSqlExecuteScalar(querystring, userHash);
                if (GetTextResult != null)
                {
                    Text = "" + (String)GetTextResult;
                }
            }
            else
            {
                querystring = "Select ItemID from Pools where PoolID = " + sPoolID + " and Position = " + sPoolPosition;
                Object ExistsResult123 = SubmitSqlExecuteScalar(querystring, userHash);
                if (ExistsResult123 != null)
                {
                    Text = "" + (int)ExistsResult123;
                }
            }
            if (Text.Length == 0)
            {
                AppendHtmlHeading("Item Analysis Failed", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This item's ItemID could not be found.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The item no longer exists.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            ArrayList Areas = new ArrayList();

            // First, figure out how many choices there are...
            String area_title = "";
            int area_count = 0;
            // Each returned row is one area. Its trimmed Text becomes the title, with null turned
            // into an empty string, and area_count grows with it, so Areas.Count equals
            // area_count.
            querystring = "Select Text from Items where ItemID = " + Text + " and (Parameter = 31 or Parameter = 32)";
            SqlDataReader SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    area_title = (String)SqlResult["Text"];
                    if (area_title != null)
                    {
                        area_title = area_title.Trim();
                    }
                    else
                    {
                        area_title = "";
                    }
                    Areas.Add(area_title);

                    area_count = area_count + 1;
                }
                SqlResult.Close();
            }

            // Then adapt the next loop...
            ArrayList returned_response_arraylist = new ArrayList();
            ArrayList returned_result_arraylist = new ArrayList();
            String returned_response = "";
            int returned_result = -1;
            // Reads all answers with ParameterID 31 or 32 for this instance and normalizes them
            // like the titles. Results are gathered alongside, but the table below reads only the
            // responses.
            querystring = "select Response, Result from ItemResults where (ParameterID = 31 or ParameterID = 32) and EventID = " + sEventID +
                " and SyllabusID = " + sSyllabusID + " and CourseID = " + sCourseID + " and ModuleID = " + sModuleID +
                " and Section = " + sSection + " and PoolID = " + sPoolID + " and Position = " + sPoolPosition;
            SqlResult = SubmitSqlExecuteReader(querystring, true, userHash);
            if (SqlResult != null)
            {
                while (SqlResult.Read())
                {
                    returned_response = (String)SqlResult["Response"];
                    if (returned_response != null)
                    {
                        returned_response = returned_response.Trim();
                    }
                    else
                    {
                        returned_response = "";
                    }
                    returned_response_arraylist.Add(returned_response);
                    returned_result = (short)SqlResult["Result"];
                    returned_result_arraylist.Add(returned_result);
                }
                SqlResult.Close();
            }

            // Slots 1 to area_count line up with the titles, area n with Areas[n - 1]. Slot 0
            // exists so that area numbers can index the array directly.
            int[] choice_count_array = new int[area_count + 1];

            int i = 0;
            for (i = 0; i < (area_count + 1); i++)
            {
                choice_count_array[i] = 0;
            }
            // Now possibly that is what fell to us..., ..that the 0th element will always
            // stay zero, and that does fine because choice responsese start with choice N..
            int total_choice_count = 0;
            for (i = 0; i < returned_response_arraylist.Count; i++)
            {
                returned_response = (String)returned_response_arraylist[i];

                if (returned_response.Length > 0)
                {
                    // The area number is used directly as an index, so it must fall between 0 and
                    // area_count. Empty responses are skipped and never reach N. A returned 0 is
                    // counted in N but has no printed row.
                    int ma_areaid = GetImageMapAreaNumberForParameterPosition(Text, returned_response, userHash, responseBodyArrayList);
                    
                    choice_count_array[ma_areaid] = choice_count_array[ma_areaid] + 1;
                    total_choice_count = total_choice_count + 1;
                }
            }

            // print out the text and other information about the item...
            if (sPoolID.Equals("-1"))
            {
                AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            }

            String col_header_str = "";
            BeginHtmlSizedTable(true, 1, 0, 7, 0, col_header_str, "ffffff", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            myItem.HtmlDisplayItem(Text, c.DISPLAYforGRADE, 0, 0, "0", sEventID, "",
                                            "", "", "", "", "", userHash, responseBodyArrayList);

            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", FillColor2, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Area", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Frequency", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
            AppendHtmlReversedLabel("Percent", true, -1, userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            float tempfloat1, tempfloat2, tempfloat3;
            String scratch_float;

            // Rows run over every area, answered or not, so unlike the numbered routines no
            // padding step is needed. Example: areas Left and Right, with responses mapping to 1,
            // 2 and 2, show 1 and 2 out of a total of 3.
            for (i = 1; i <= area_count; i++)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                // Text is reused as the row label here; the item value it held is not needed after
                // HtmlDisplayItem above.
                Text = (String)Areas[i - 1];
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                Text = "" + choice_count_array[i];
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, null, null);
                tempfloat1 = choice_count_array[i]; // convert to float...
                tempfloat2 = total_choice_count; // convert to float...
                tempfloat3 = tempfloat1 / tempfloat2; // the decimal value...
                tempfloat3 = tempfloat3 * 100; // the percentage value...
                scratch_float = RoundFloatToNearestDecimal(tempfloat3);
                Text = scratch_float + "%";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            ConcludeHtmlTable(responseBodyArrayList, true);
            Text = "N = " + total_choice_count;
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, Text, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        }

        /// <summary>
        /// Notice for expository frames. It takes the full standalone key set like the counting
        /// routines, but none of the values are read.
        /// </summary>
        private void performItemAnalysisExpositoryFrame(String sEventID, String sSyllabusID, String sCourseID, String sModuleID, String sSection, String sPoolID, String sPoolPosition, 
                                                         Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String sLocalLabel = "Expository Frame Item Analysis";
            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This type of item analysis is not yet implemented.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "A future release of Serf will support this.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        /// <summary>
        /// Analyzes every item of a module, such as an exam, strand, survey or diagnostic. The
        /// event's Heading gives the module id, and the module type picks the heading label.
        /// collectExamEntriesIntoArrayLists supplies the section list, and each section's pool
        /// items are fetched in turn. Each item is analyzed by the routine for its category, keyed
        /// by module id, section number, the section's list value as PoolID, and 1-based position.
        /// </summary>
        public void performItemAnalysisModule(String sEventID, String sSyllabusID, String sCourseID, 
                                              Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // -------------
            // First set-up static module variables needed for module
            // variables and their children...
            //
            // -------------
            Item myItem = new Item();

            // The ids are normalized again because this method is public and can be reached
            // without going through performItemAnalysis. The transform is idempotent, so values
            // already cleaned come out unchanged.
            sEventID = SqlSafeId(sEventID);
            sSyllabusID = SqlSafeId(sSyllabusID);
            sCourseID = SqlSafeId(sCourseID);

            // Get the type of module desired....

            String tempstring1 = "", querystring = "";

            // The Heading column of the Events row for this syllabus and event is read as the
            // module id.
            querystring = "select Heading from Events where SyllabusID = " + sSyllabusID + " and EventID = " + sEventID;
            Object HeadingResult = SubmitSqlExecuteScalar(querystring, userHash);
            if (HeadingResult != null)
            {
                tempstring1 = (String)HeadingResult;
                tempstring1 = tempstring1.Trim();
            }

            // Convert.ToInt32 needs Heading to hold a decimal integer. When no row is found,
            // tempstring1 stays empty and the conversion throws FormatException.
            int HAS_MODULE_ID = Convert.ToInt32(tempstring1);

            String sLocalLabel = "Examination Item Analysis";
            // Examination is the default label; only the strand, survey and diagnostic module
            // types replace it.
            int mod_type = GetModuleType("" + HAS_MODULE_ID, userHash, responseBodyArrayList);
            if (mod_type == c.MODULE_TYPE_STRAND)
            {
                sLocalLabel = "Strand Item Analysis";
            }
            else if (mod_type == c.MODULE_TYPE_SURVEY)
            {
                sLocalLabel = "Survey Item Analysis";
            }
            else if (mod_type == c.MODULE_TYPE_DIAGNOSTIC)
            {
                sLocalLabel = "Diagnostic Item Analysis";
            }

            // Make all the arraylists that collect the exam's entries
            ArrayList HashExamIDs = new ArrayList();
            ArrayList HashExamTitles = new ArrayList();
            ArrayList HashExamInstructions = new ArrayList();
            ArrayList HashExamPointValues = new ArrayList();
            ArrayList HashExamSlopes = new ArrayList();
            ArrayList HashExamIntercepts = new ArrayList();
            ArrayList HashExamSections = new ArrayList();
            ArrayList HashExamBD1 = new ArrayList();
            ArrayList HashExamBD2 = new ArrayList();
            ArrayList HashExamMPP = new ArrayList();
            ArrayList HashExamMPS = new ArrayList();
            ArrayList HashExamMinG = new ArrayList();
            ArrayList HashExamMaxG = new ArrayList();
            ArrayList HashExamStartPositions = new ArrayList();
            ArrayList HashExamEndPositions = new ArrayList();
            ArrayList HashExamAccessStamps = new ArrayList();
            ArrayList HashExamCreatedByWhichInstructors = new ArrayList();
            ArrayList HashExamLastRevisionStamps = new ArrayList();
            ArrayList HashExamLastRevisionByWhichInstructors = new ArrayList();
            ArrayList HashExamRestrictions = new ArrayList();
            ArrayList HashExamIPRestrictions = new ArrayList();
            ArrayList HashExamEnabledStatus = new ArrayList();
            ArrayList HashExamCorrectnessStatus = new ArrayList();
            ArrayList HashExamFeedbackStatus = new ArrayList();
            ArrayList HashExamDistractorStatus = new ArrayList();
            ArrayList HashExamMaxTriesStatus = new ArrayList();

            // Fills all the parallel lists for the module in one call. This method reads only
            // HashExamSections from them.
            myItem.collectExamEntriesIntoArrayLists(
                "" + HAS_MODULE_ID,
                HashExamIDs,
                HashExamTitles,
                HashExamInstructions,
                HashExamPointValues,
                HashExamSlopes,
                HashExamIntercepts,
                HashExamSections,
                HashExamBD1,
                HashExamBD2,
                HashExamMPP,
                HashExamMPS,
                HashExamMinG,
                HashExamMaxG,
                HashExamStartPositions,
                HashExamEndPositions,
                HashExamAccessStamps,
                HashExamCreatedByWhichInstructors,
                HashExamLastRevisionStamps,
                HashExamLastRevisionByWhichInstructors,
                HashExamRestrictions,
                HashExamIPRestrictions,
                HashExamEnabledStatus,
                HashExamCorrectnessStatus,
                HashExamFeedbackStatus,
                HashExamDistractorStatus,
                HashExamMaxTriesStatus,
                userHash,
                responseBodyArrayList);

            AppendHtmlHeading(sLocalLabel, true, false, 2, userHash, responseBodyArrayList);
            // One framed field holds the whole module report, so every section heading and item
            // block below is drawn inside it until the frame is concluded at the end.
            BeginHtmlGenericFieldFrame(true, "600", 4, userHash, responseBodyArrayList);

            // see the first element is zero because the exam has no
            // modules fed into it direclty as subitems...
            if (HashExamSections.Count < 2)
            {
                // With fewer than two entries there is nothing past index 0, so only a notice is
                // written and no pools are read.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This exam does not have any sections yet, so its items cannot be analyzed.", true, responseBodyArrayList);
            }
            else
            {
                // j is both the index into the section list and the section number that is shown
                // and passed as the Section key. The list element itself is passed as the PoolID
                // key and to the pool lookup.
                for (int j = 1; j < HashExamSections.Count; j++)
                {
                    int in_this_section = (int)HashExamSections[j];

                    // then go get the pool's items...

                    ArrayList HashPoolsItemIDs = new ArrayList();
                    ArrayList HashPoolsExaminationIDs = new ArrayList();
                    ArrayList HashPoolsExaminationSections = new ArrayList();
                    ArrayList HashPoolsPositions = new ArrayList();
                    // Fills parallel pool lists for this section and returns how many items it
                    // found. Only the item ids are read below, at index i - 1.
                    int NUM_POOLS_ITEMS = myItem.collectPoolEntriesIntoArrayLists(
                        "" + in_this_section,
                        HashPoolsItemIDs,
                        HashPoolsExaminationIDs,
                        HashPoolsExaminationSections,
                        HashPoolsPositions,
                        userHash,
                        responseBodyArrayList);

                    // Label the section and display the pool for it...


                    String paintbrush = ("Section " + j + ": " + GetModuleSectionTitle("" + HAS_MODULE_ID, j, userHash, responseBodyArrayList));
                    // The section heading pairs the number j with the module's own title for
                    // section j, and is written before the section's item blocks.
                    AppendHtmlHeading(paintbrush, true, true, 1, userHash, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                    // Then get the items found in the pool table for this section
                    if (NUM_POOLS_ITEMS > 0)
                    {
                        // i is 1-based and is passed as the Position. Each item routine uses it
                        // both to find the slot in Pools and to filter ItemResults. paintbrush1
                        // and paintbrush2 carry j and i as text.
                        for (int i = 1; i <= NUM_POOLS_ITEMS; i++)
                        {
                            int item_id_display = (int)HashPoolsItemIDs[i - 1];

                            // then look up the item's category
                            int reveal_category = GetItemCategory("" + item_id_display, userHash);

                            String paintbrush1 = "" + j;
                            String paintbrush2 = "" + i;
                            // Now select the particular program to play out the instrument..
                            if (reveal_category == 13) // true/false...
                            {
                                // The category codes are the same numbers performItemAnalysis uses
                                // for standalone items. An item whose category is none of these
                                // six produces no output, although its section heading still
                                // appears.
                                performItemAnalysisTrueFalseItem(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,
                                    userHash, responseBodyArrayList);

                            }
                            else if (reveal_category == 14) // multiple choice
                            {
                                performItemAnalysisMultipleChoiceItem(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,  
                                    userHash, responseBodyArrayList);
                            }
                            else if (reveal_category == 15) // fill-in-the-blanks
                            {
                                performItemAnalysisFillInItem(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,  
                                    userHash, responseBodyArrayList);
                            }
                            else if (reveal_category == 16) // short answer
                            {
                                performItemAnalysisShortAnswerItem(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,  
                                    userHash, responseBodyArrayList);
                            }
                            else if (reveal_category == 17) // slider...
                            {
                                performItemAnalysisSliderItem(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,  
                                    userHash, responseBodyArrayList);
                            }
                            else if (reveal_category == 23) // image map...
                            {
                                performItemAnalysisImageMap(
                                    sEventID, sSyllabusID, sCourseID, "" + HAS_MODULE_ID, paintbrush1, "" + in_this_section, paintbrush2,  
                                    userHash, responseBodyArrayList);
                            }
                        }

                    }
                    else
                    {
                        // A section whose pool is empty gets this notice under its heading instead
                        // of item blocks.
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This section's pool does not have any items yet, so its items cannot be analyzed.", true, responseBodyArrayList);
                    }
                }
            }
            // Closes the framed field opened before the section check, in both the empty and the
            // populated case.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }
    }
}
