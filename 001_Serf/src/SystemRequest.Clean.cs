/*
 * Removes data that no longer belongs to any course, syllabus, calendar, user or style from the
 * Serf database and its file folders. Switches read from the HTTP request choose which cleanups
 * run. The single method clean runs each enabled block in a fixed order. It sends SQL through
 * SubmitSQLExecuteNonQuery and SubmitSqlExecuteReader and streams progress text to the response as
 * it goes. Later blocks test against tables that earlier blocks have just pruned (modules, then
 * pools, then items, then diagnoses; rosters, then users, then personal calendars), so turning on
 * several switches in one request makes the cleanup cascade. A closing section always runs: it
 * loads the IDs still in use into hashtables and then, for each switch that is on, deletes
 * orphaned text files and orphaned string-table rows.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using System.Web;

#endregion

namespace Serf
{

    public partial class SystemRequest : Utility
    {
        /// <summary>
        /// Gets the current HttpRequest and HttpResponse from userHash under the keys "HttpRequest"
        /// and "HttpResponse". responseBodyArrayList is only passed on to helper calls. Results are
        /// written straight to the response with Write and Flush rather than returned, so the page
        /// streams while long statements run. Each SQL statement is submitted on its own, so a
        /// failure part way through leaves the changes of earlier statements in place.
        /// </summary>
        public void clean(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The HttpRequest indexer looks a name up in the query string, form fields, cookies
            // and server variables in turn, and returns null when the name is absent. Every switch
            // below is read this way.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            string deleteSyllabi = request["DeleteSyllabi"];
            string deleteRecords = request["DeleteRecords"];
            string deleteSubmittedFiles = request["DeleteSubmittedFiles"];
            string deleteModules = request["DeleteModules"];
            string deletePools = request["DeletePools"];
            string deleteItems = request["DeleteItems"];
            string deleteDiagnoses = request["DeleteDiagnoses"];
            string deleteCalendars = request["DeleteCalendars"];
            string deleteRosters = request["DeleteRosters"];
            string deleteTeams = request["DeleteTeams"];
            string deleteStyles = request["DeleteStyles"];
            string deleteRooms = request["DeleteRooms"];
            string deleteForums = request["DeleteForums"];
            string deleteHistory = request["DeleteHistory"];
            string deleteInstructors = request["DeleteInstructors"];
            string deleteAssistants = request["DeleteAssistants"];
            string deleteStudents = request["DeleteStudents"];
            string deletePersonalCalendars = request["DeletePersonalCalendars"];
            string deleteTempText = request["DeleteTempText"];
            string deleteContentText = request["DeleteContentText"];
            string deleteAnswerText = request["DeleteAnswerText"];
            string deleteCommentText = request["DeleteCommentText"];
            string deleteCalendarText = request["DeleteCalendarText"];
            string deleteUserCalendarText = request["DeleteUserCalendarText"];
            string deleteStyleText = request["DeleteStyleText"];

            // Missing switches become empty strings so that the later CompareTo("Yes") calls never
            // run on null. An empty string never compares equal to "Yes", so an omitted switch
            // simply turns its block off. Only a value equal to "Yes" turns a block on; "yes" or
            // "true" leave it off.
            if (deleteSyllabi == null) { deleteSyllabi = ""; }
            if (deleteRecords == null) { deleteRecords = ""; }
            if (deleteSubmittedFiles == null) { deleteSubmittedFiles = ""; }
            if (deleteModules == null) { deleteModules = ""; }
            if (deletePools == null) { deletePools = ""; }
            if (deleteItems == null) { deleteItems = ""; }
            if (deleteDiagnoses == null) { deleteDiagnoses = ""; }
            if (deleteCalendars == null) { deleteCalendars = ""; }
            if (deleteRosters == null) { deleteRosters = ""; }
            if (deleteTeams == null) { deleteTeams = ""; }
            if (deleteStyles == null) { deleteStyles = ""; }
            if (deleteRooms == null) { deleteRooms = ""; }
            if (deleteForums == null) { deleteForums = ""; }
            if (deleteHistory == null) { deleteHistory = ""; }
            if (deleteInstructors == null) { deleteInstructors = ""; }
            if (deleteAssistants == null) { deleteAssistants = ""; }
            if (deleteStudents == null) { deleteStudents = ""; }
            if (deletePersonalCalendars == null) { deletePersonalCalendars = ""; }
            if (deleteTempText == null) { deleteTempText = ""; }
            if (deleteContentText == null) { deleteContentText = ""; }
            if (deleteAnswerText == null) { deleteAnswerText = ""; }
            if (deleteCommentText == null) { deleteCommentText = ""; }
            if (deleteCalendarText == null) { deleteCalendarText = ""; }
            if (deleteUserCalendarText == null) { deleteUserCalendarText = ""; }
            if (deleteStyleText == null) { deleteStyleText = ""; }

            string s = "";

            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            string sql = "";
            string dString = "";
            SqlDataReader d;
            // These are scratch variables shared by every block: sql holds the statement being
            // built, d holds the current reader, and count holds the value returned by the last
            // call that assigned it. The progress text reports that value as the number of rows
            // affected.
            int count = 0;

            // The heading is flushed at once so the browser shows something before the first
            // long-running statement starts.
            s = "<h1>Clean Database Results</h1>";
            response.Write(s);
            response.Flush();

            //
            // syllabi that are not part of courses are deleted
            //
            if (deleteSyllabi.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting the orphaned syllabi; please wait . . . ";
                response.Write(s);
                response.Flush();

                // An orphan here is a syllabus whose ID appears in no Courses row. The orphan
                // whose ID equals identitySyllabusIDinSyllabiTable is blanked (owner 0, empty
                // title) rather than deleted. The next statement deletes only orphans with lower
                // IDs, and rows with higher IDs are not touched. For example, with a value of 10,
                // orphan 10 is blanked, orphans 1 to 9 are deleted and orphan 11 is kept.
                sql = "update Syllabi set OwnerID = 0, Title = '' where SyllabusID = " +
                    c.identitySyllabusIDinSyllabiTable +
                    " and SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Syllabi where SyllabusID < " +
                    c.identitySyllabusIDinSyllabiTable +
                    " and SyllabusID NOT IN (select SyllabusID from Courses)";
                // count is overwritten here, so only the number of deleted syllabi is shown, not
                // the number blanked.
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " syllabi deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Events are tested by their own SyllabusID against Courses, not against Syllabi,
                // so this step gives the same result whether or not the syllabus rows above were
                // removed. The event at the identity value is cleared field by field, in the same
                // way the syllabus row was blanked.
                sql = "update Events set SyllabusID = 0, Position = 0, Type = 0, Heading = '', Tracking = 0, Weight = 0, Deadline = 0, Columns = 0, Formatting = 0, Gallery = 0, Text = '', Indexing = 0, IndexLabel = '' where SyllabusID = " +
                    c.identitySyllabusIDinSyllabiTable +
                    " and SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " events zeroed: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Events zeroed by the previous statement now carry SyllabusID 0. They therefore
                // also match this delete whenever identitySyllabusIDinSyllabiTable is above 0 and
                // no Courses row has SyllabusID 0.
                sql = "delete from Events where SyllabusID < " +
                    c.identitySyllabusIDinSyllabiTable +
                    " and SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " events deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // records that are not part of courses are deleted
            //
            if (deleteRecords.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting the orphaned records; please wait . . . ";
                response.Write(s);
                response.Flush();

                // All five results tables are matched on SyllabusID directly against Courses. The
                // five deletes therefore don't depend on one another or on the syllabi block: a
                // result row survives only while some course still points at its syllabus.
                sql = "delete from Records where SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = "records deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from DiagnosticResults where SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " diagnostic records deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from ItemResults where SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " Item results records deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from ItemResultstrings where SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " Item result strings deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from ModuleResults where SyllabusID NOT IN (select SyllabusID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " Module results records deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // student submitted files that are not part of courses are deleted
            //
            if (deleteSubmittedFiles.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting the orphaned file submissions; please wait . . . ";
                response.Write(s);
                response.Flush();

                int deletedFiles = 0;
                String serfSubmitDirectory = c.sSerfSubmitDirectory;
                String entry = "", fullEntry = "";

                // If the submit directory is missing, a message is written and the block still
                // prints a folder count of zero.
                if (! Directory.Exists(serfSubmitDirectory))
                {
                    dString = "Could not delete submitted files because " + serfSubmitDirectory + " is not a directory.";
                    response.Write(dString);
                    response.Flush();
                }
                else
                {
                    // go through the syllabi folders
                    foreach (String s3 in Directory.GetFileSystemEntries(serfSubmitDirectory))
                    {
                        // Each entry is rebuilt as the configured directory, a backslash and the
                        // bare name. The backslash is added only when the configured path lacks
                        // one at the end, so the path works with or without it. Plain files fail
                        // the Directory.Exists test and are skipped.
                        entry = Path.GetFileName(s3);
                        fullEntry = serfSubmitDirectory;
                        if (!fullEntry.EndsWith("\\")) fullEntry += "\\";
                        fullEntry += entry;
                        if (Directory.Exists(fullEntry))
                        {
                            // is it a Syllabus folder?
                            int index = fullEntry.IndexOf("Syllabus");
                            if (index != -1)
                            {
                                // The ID is the text after the first "Syllabus" found in the full
                                // path; for a folder named Syllabus42 it is "42". The folder and
                                // everything under it are removed only when GetSyllabusTitle
                                // returns an empty title for that ID. deletedFiles counts folders,
                                // not the files inside them.
                                String syllabusIDString = fullEntry.Substring(index + 8);
                                String syllabusTitle = GetSyllabusTitle(syllabusIDString, userHash, responseBodyArrayList);
                                if (syllabusTitle.Length == 0)
                                {
                                    deleteTree(fullEntry, userHash, responseBodyArrayList);
                                    deletedFiles++;
                                }
                            }

                        }
                    }
                }

                s = " file folders deleted: " + deletedFiles;
                response.Write(s);
                response.Flush();
            }

            //
            // modules that are not referenced by any module events are deleted
            //
            if (deleteModules.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned modules; please wait . . . ";
                response.Write(s);
                response.Flush();

                // A ModuleIndex row is kept only while some event whose Type is 19, 20, 28 or 29
                // has a Heading equal to its ModuleID. The query converts Heading to int for this
                // comparison.
                sql = "delete from ModuleIndex where ModuleID NOT IN (select convert (int, Heading) from Events where (Type = 19 or Type = 20 or Type = 28 or Type = 29))";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " modules deleted from the module index: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Modules is pruned against the ModuleIndex that was just pruned, so these two
                // statements must stay in this order.
                sql = "delete from Modules where ModuleID NOT IN (select ModuleID from ModuleIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " module entries deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // pools that are not referenced by any modules are deleted
            //
            if (deletePools.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned pools; please wait . . . ";
                response.Write(s);
                response.Flush();

                // A pool is kept while any Modules row names it. The modules block runs first, so
                // modules it has just removed no longer protect their pools. PoolIndex is pruned
                // before Pools, and Pools is then matched against it.
                sql = "delete from PoolIndex where PoolID NOT IN (select PoolID from Modules)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " pools deleted from the index: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from Pools where PoolID NOT IN (select PoolID from PoolIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " pool entries deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // items that are neither in pools nor on syllabi are deleted
            //
            if (deleteItems.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned items; please wait . . . ";
                response.Write(s);
                response.Flush();

                //
                // items that are on syllabi are listed in the Text field of the
                // non-module item events
                //

                String dString9 = "create table TempItemsOnSyll (ItemID int not null)";
                // The temporary table collects item IDs referenced by syllabus events so that the
                // index delete below can test them with a NOT IN subquery. It is created here and
                // dropped at the end of this block.
                Tables t1 = new Tables();
                t1.createSerfTable("TempItemsOnSyll", dString9, false, userHash, responseBodyArrayList);

                ArrayList IDList = new ArrayList();
                // Selects the Text of events in the listed Type ranges and ITEM_ constants; for
                // these events the code treats Text as an item ID.
                sql = "select text from Events where (Type >= 23 and Type <= 27) or Type = " +
                    c.ITEM_LEFT_SIDEBAR + "or Type = " +
                    c.ITEM_RIGHT_SIDEBAR + "or Type = " +
                    c.ITEM_LOGON_FORM + "or Type = " +
                    c.ITEM_LOGOUT_FORM + " or (Type >= 30 and Type <= 33) or (Type >= 13 and Type <= 18) or Type = " +
                    c.ITEM_DATABASE_VIEWER + " or Type = " +
                    c.ITEM_ADMINISTRATOR_CONTROL_PANEL + " or Type = " +
                    c.ITEM_ADMINISTRATOR_MENU_BAR + " or Type = " +
                    c.ITEM_INSTRUCTOR_CONTROL_PANEL + " or Type = " +
                    c.ITEM_INSTRUCTOR_MENU_BAR + " or Type = " +
                    c.ITEM_ASSISTANT_CONTROL_PANEL + " or Type = " +
                    c.ITEM_ASSISTANT_MENU_BAR + " or Type = " +
                    c.ITEM_EMAIL_GRID + " or Type = " +
                    c.ITEM_EMBEDDED_ASSIGNMENT + " or Type = " +
                    c.ITEM_AJAX_GRADED_LAUNCH + " or Type = " +
                    c.ITEM_SWITCH_CHANNELS + " or Type = " +
                    c.ITEM_INCLUDE_FILE + " or Type = " +
                    c.ITEM_SEARCH_FORM;
                
                // If the reader comes back null, no IDs are collected and TempItemsOnSyll stays
                // empty. The index delete then keeps only items that appear in Pools.
                d = SubmitSqlExecuteReader(sql, true, userHash);
                if (d != null)
                {
                    int itemID;
                    while (d.Read())
                    {
                        // Only Text values that IsStringAllNumeric accepts are converted and kept
                        // as IDs; any other value is skipped instead of being passed to
                        // Convert.ToInt32.
                        if (d["Text"] != null && IsStringAllNumeric(d["Text"].ToString(), userHash, responseBodyArrayList))
                        {
                            itemID = Convert.ToInt32((string)d["Text"]);
                            IDList.Add(itemID);
                        }
                    }
                    d.Close();
                }
                s = " ID lists created: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // One insert is made per collected ID. An ID referenced by several events becomes
                // several identical rows, which does not change the NOT IN test below.
                for (int i = 0; i < IDList.Count; i++)
                {
                    int ID = (int)IDList[i];
                    sql = "insert into TempItemsOnSyll values (" + ID + ")";
                    count = SubmitSQLExecuteNonQuery(sql, userHash);
                }

                s = " temporary arrays created: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // An ItemIndex row survives when its ItemID appears in Pools or in
                // TempItemsOnSyll. Items and ItemStrings are then matched against the pruned
                // ItemIndex, so these three statements depend on this order. When DeletePools is
                // also on, pools were pruned just before this, so items that belonged only to
                // removed pools go in the same request.
                sql = "delete from ItemIndex where ItemID NOT IN (select ItemID from Pools) and ItemID NOT IN (select ItemID from TempItemsOnSyll)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " test items deleted from index: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from Items where ItemID NOT IN (select ItemID from ItemIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " test items deleted: " + count;
                response.Write(s);
                response.Flush();

                sql = "delete from ItemStrings where ItemID NOT IN (select ItemID from ItemIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " test item long strings deleted: " + count;
                response.Write(s);
                response.Flush();

                // Dropping the table here lets the next run create TempItemsOnSyll again from
                // scratch.
                sql = "drop table TempItemsOnSyll";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
            }

            //
            // diagnoses that are not referenced by any items are deleted
            //
            if (deleteDiagnoses.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned diagnoses; please wait . . . ";
                response.Write(s);
                response.Flush();

                // A diagnosis is kept only while some Items row with Parameter 43 holds its ID in
                // Feedback, converted to int. The items block runs first, so items it has just
                // removed no longer protect their diagnoses. Both deletes use the same subquery,
                // but only the first count is reported.
                sql = "delete from Diagnoses where DiagnosisID NOT IN (select convert (int, Feedback) from Items where Parameter = 43)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Diagnosticstrings where DiagnosisID NOT IN (select convert (int, Feedback) from Items where Parameter = 43)";
                SubmitSQLExecuteNonQuery(sql, userHash);

                s = " diagnoses deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // calendars that are not part of courses are deleted
            //
            if (deleteCalendars.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned calendars; please wait . . . ";
                response.Write(s);
                response.Flush();

                // This uses the same pattern as the syllabi block, keyed on
                // identityCalendarIDinCalendarIndexTable: the orphaned index row at that value is
                // blanked and orphans below it are deleted.
                sql = "update CalendarIndex set OwnerID = 0, Title = '' where CalendarID = " +
                    c.identityCalendarIDinCalendarIndexTable +
                    " and CalendarID NOT IN (select CalendarID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from CalendarIndex where CalendarID < " +
                    c.identityCalendarIDinCalendarIndexTable +
                    " and CalendarID NOT IN (select CalendarID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " calendars deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // A date is orphaned only when its CalendarID is no longer in CalendarIndex. The
                // index row blanked above keeps its CalendarID, so its dates are not caught here.
                // The date row at identityDateIDinCalendarsTable is cleared, and only lower
                // DateIDs are deleted.
                sql = "update Calendars set DateID = 0, CalendarID = 0, DateTime = '', Type = 0, Title = '', Columns = 0, Formatting = 0, Text = '' where DateID = " +
                    c.identityDateIDinCalendarsTable +
                    " and CalendarID NOT IN (select CalendarID from CalendarIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Calendars where DateID < " +
                    c.identityDateIDinCalendarsTable +
                    " and CalendarID NOT IN (select CalendarID from CalendarIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " calendar dates deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // rosters that are not part of courses are deleted
            //
            if (deleteRosters.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned rosters; please wait . . . ";
                response.Write(s);
                response.Flush();

                // RosterIndex is pruned with the same pattern: blank the row at the identity value
                // and delete orphans below it.
                sql = "update RosterIndex set OwnerID = 0, Title = '' where RosterID = " +
                    c.identityRosterIDinRosterIndexTable +
                    " and RosterID NOT IN (select RosterID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from RosterIndex where RosterID < " +
                    c.identityRosterIDinRosterIndexTable +
                    " and RosterID NOT IN (select RosterID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " rosters deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Roster entries are removed when their RosterID is no longer in RosterIndex. The
                // blanked identity roster is still in the index, so it keeps its entries.
                sql = "delete from Rosters where RosterID NOT IN (select RosterID from RosterIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " roster entries deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // Team Teaching courses that are associated with non-existent courses are deleted
            //
            if (deleteTeams.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned teams; please wait . . . ";
                response.Write(s);
                response.Flush();

                // This runs before the instructors block, whose delete spares any user still
                // listed in TeamTeaching. Pruning teams first means instructors of removed teams
                // can be deleted in the same request.
                sql = "delete from TeamTeaching where CourseID NOT IN (select CourseID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " team teaching assignments deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // styles that are not part of courses are deleted
            //
            if (deleteStyles.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned styles; please wait . . . ";
                response.Write(s);
                response.Flush();

                // Every statement in this block also spares the StyleID whose title is 'Serf
                // Default Style', whether or not any course uses it.
                sql = "update StyleIndex set OwnerID = 0, Title = '' where StyleID = " +
                    c.identityStyleIDinStyleIndexTable +
                    " and StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from StyleIndex where StyleID < " +
                    c.identityStyleIDinStyleIndexTable +
                    " and StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " styles deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Styles rows are matched directly against Courses rather than against the pruned
                // StyleIndex, and no identity value limits this delete.
                sql = "delete from Styles where StyleID NOT IN (select StyleID from Courses) and StyleID NOT IN (select StyleID from StyleIndex where Title = 'Serf Default Style')";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " style entries deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // rooms that are not part of courses are deleted
            //
            if (deleteRooms.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned rooms; please wait . . . ";
                response.Write(s);
                response.Flush();

                // Rooms uses the same pattern but has no child table here: only the blanking at
                // identityRoomIDinRoomsTable and the delete of orphans below it run.
                sql = "update Rooms set Title = '' where RoomID = " +
                    c.identityRoomIDinRoomsTable +
                    " and RoomID NOT IN (select RoomID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Rooms where RoomID < " +
                    c.identityRoomIDinRoomsTable +
                    " and RoomID NOT IN (select RoomID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " rooms deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // forums that are not part of courses are deleted
            //
            if (deleteForums.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned forums; please wait . . . ";
                response.Write(s);
                response.Flush();

                // Forums are tied to courses through ForumIndex.CourseID. The blanked identity row
                // gets CourseID 0 but keeps its ForumID.
                sql = "update ForumIndex set CourseID = 0, Title = '' where ForumID = " +
                    c.identityForumIDinForumIndexTable +
                    " and CourseID NOT IN (select CourseID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from ForumIndex where ForumID < " +
                    c.identityForumIDinForumIndexTable +
                    " and CourseID NOT IN (select CourseID from Courses)"; 
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " forums deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                // Members, contents and strings are pruned against the updated ForumIndex, so they
                // must come after the index statements. The blanked identity forum is still in the
                // index, so its children are kept.
                sql = "delete from ForumMembers where ForumID NOT IN (select ForumID from ForumIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " forum members deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from ForumContents where ForumID NOT IN (select ForumID from ForumIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " forum contents deleted: " + count + " . . . ";
                response.Write(s);
                response.Flush();

                sql = "delete from Forumstrings where ForumID NOT IN (select ForumID from ForumIndex)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " forum strings deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // history that is not for a course is deleted
            //
            if (deleteHistory.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned history; please wait . . . ";
                response.Write(s);
                response.Flush();

                // History rows are matched by CourseID against Courses.
                sql = "delete from history where  CourseID NOT IN (select CourseID from Courses)";
                count += SubmitSQLExecuteNonQuery(sql, userHash);
                s = " history logs deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // instructor data that are not part of courses are set to blank
            //
            if (deleteInstructors.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned instructors; please wait . . . ";
                response.Write(s);
                response.Flush();

                // This applies to Users rows with UserType 3 whose UserID is not the InstructorID
                // of any course. The identity row has its personal fields blanked and its UserType
                // set to 0.
                sql = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0 ,Hash = '' where UserID = " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 3 and UserID NOT IN (select InstructorID from Courses)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                // Besides the Courses test, this delete spares any user still named as
                // InstructorID in TeamTeaching; the blanking update above has no such condition.
                sql = "delete from Users where UserID < " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 3 and UserID NOT IN (select InstructorID from Courses) and UserID NOT IN (Select InstructorID from TeamTeaching)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " instructors deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // assistant data that are not part of courses are set to blank
            //
            if (deleteAssistants.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned assistants; please wait . . . ";
                response.Write(s);
                response.Flush();

                // Rows with UserType 4 are kept while they appear in Rosters, not Courses. The
                // rosters block runs first, so users whose roster entries were just removed
                // qualify here. Once any user block has blanked the identity user, its UserType is
                // 0, so the UserType tests in this block and the next no longer match it.
                sql = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0, Hash = '' where UserID = " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 4 and UserID NOT IN (select UserID from Rosters)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Users where UserID < " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 4 and UserID NOT IN (select UserID from Rosters)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " assistants deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // student data that are not part of courses are set to blank
            //
            if (deleteStudents.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned students; please wait . . . ";
                response.Write(s);
                response.Flush();

                // Rows with UserType 5 follow the same Rosters test and the same identity pattern
                // as the block above.
                sql = "update Users set SerfName = '', Password = '', FirstName = '', LastName = '', UserType = 0, Email = '', CD = '', Ticket = '', Event = 0, CourseID = 0, Hash = '' where UserID = " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 5 and UserID NOT IN (select UserID from Rosters)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from Users where UserID < " +
                    c.identityUserIDinUsersTable +
                    " and UserType = 5 and UserID NOT IN (select UserID from Rosters)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " students deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // user calendars that are not associated with users are deleted
            //
            if (deletePersonalCalendars.CompareTo("Yes") == 0)
            {
                s = "<p>Serf is deleting orphaned personal calendars; please wait . . . ";
                response.Write(s);
                response.Flush();

                // This runs after the user deletes, so calendars of users removed above count as
                // orphaned. It uses the same pattern, keyed on identityDateIDinUserCalendarsTable.
                sql = "update UserCalendars set UserID = 0, DateTime = '', Category = 0, ToldDate = '', Forewarn = 0, Title = '', Message = '' where DateID = " +
                    c.identityDateIDinUserCalendarsTable +
                " and UserID NOT IN (select UserID from Users)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);

                sql = "delete from UserCalendars where DateID < " +
                    c.identityDateIDinUserCalendarsTable +
                    " and UserID NOT IN (select UserID from Users)";
                count = SubmitSQLExecuteNonQuery(sql, userHash);
                s = " personal calendars deleted: " + count;
                response.Write(s);
                response.Flush();
            }

            //
            // delete text files
            //
            {
                // This block runs on every call. The three ID sets below are always loaded, and
                // each switch only decides whether its kind of file or string row is deleted. one
                // is the marker value stored for every key that is present.
                int one = 1;
                String uIDString = "";
                int tempInt2 = 0;
                String tempString;
                Hashtable vHash;
                Hashtable vHash2;
                Hashtable vHash3;
                String vString;

                //
                // create a hashtable A containing the IDs of all syllabi associated
                // with the current courses
                //
                vString = "";
                // vHash holds, as decimal strings, the SyllabusID of every course with a non-empty
                // Title. Calling Remove before Add stops a repeated ID from making Hashtable.Add
                // throw on a duplicate key. File names are matched against these string keys, so
                // "12" matches but "012" does not.
                vHash = new Hashtable(32);

                sql = "select SyllabusID from Courses where Title <> ''";
                d = SubmitSqlExecuteReader(sql, true, userHash);
                if (d != null)
                {
                    int syllabusID;
                    while (d.Read())
                    {
                        syllabusID = (int)d["SyllabusID"];
                        vString = "" + syllabusID;
                        vHash.Remove(vString);
                        vHash.Add(vString, one);
                    }
                    d.Close();
                }

                //
                // create a hashtable B containing the IDs of all calendars associated
                // with the current courses
                //
                vString = "";
                // vHash2 is built the same way from the CalendarIDs of courses with a non-empty
                // Title.
                vHash2 = new Hashtable(32);

                sql = "select CalendarID from Courses where Title <> ''";
                d = SubmitSqlExecuteReader(sql, true, userHash);
                if (d != null)
                {
                    int calendarID;
                    while (d.Read())
                    {
                        calendarID = (int)d["CalendarID"];
                        vString = "" + calendarID;
                        vHash2.Remove(vString);
                        vHash2.Add(vString, one);
                    }
                    d.Close();
                }

                //
                // create a hashtable C containing the IDs of all users
                //
                uIDString = "";
                // vHash3 keys every user whose LastName is non-empty after trimming. Users blanked
                // by the blocks above have an empty LastName, so they do not protect their
                // personal calendar files.
                vHash3 = new Hashtable(128);

                sql = "select UserID, LastName from Users";
                d = SubmitSqlExecuteReader(sql, true, userHash);
                if (d != null)
                {
                    int userID;
                    String lastName;
                    while (d.Read())
                    {
                        userID = (int)d["UserID"];
                        uIDString = "" + userID;

                        // Trimming means a last name made only of spaces counts as empty.
                        lastName = (String)d["LastName"];
                        if (lastName != null)
                        {
                            lastName = lastName.Trim();
                        }
                        else
                        {
                            lastName = "";
                        }

                        if ((lastName != null) && (lastName.CompareTo("") != 0))
                        {
                            vHash3.Remove(uIDString);
                            vHash3.Add(uIDString, one);
                        }
                    }
                    d.Close();
                }

                //
                // next, go through the folder containing Serf textual documents
                // and delete every file that does not reference an ID in the hashtables.
                //
                int l = 0;
                tempString = "";
                int deletedTempCount = 0;
                int deletedSyllCount = 0;
                int deletedAnswerCount = 0;
                int deletedCCount = 0;
                int deletedCalCount = 0;
                int deletedPersCalCount = 0;

                // If the text directory is missing, a message is written, no files are touched,
                // and the string-table cleanup below still runs.
                String directory = c.sSerfTextDirectory;
                if (!Directory.Exists(directory))
                {
                    s = "An error occured getting the Serf text file directory";
                    response.Write(s);
                    response.Flush();
                }
                else
                {
                    // go through the folder containing Serf text documents
                    String fullFilename = null;
                    String shortFilename = null;
                    // Entries are visited in the order Directory.GetFileSystemEntries returns
                    // them. Subfolders fail File.Exists and are skipped. Names are lower-cased
                    // only for the prefix, suffix and marker tests; the ID is cut from the name as
                    // it stands, which makes no difference for digits.
                    string[] filenameArray = Directory.GetFileSystemEntries(directory);
                    tempInt2 = -1;
                    for (int i = 0; i < filenameArray.Length; i++)
                    {
                        shortFilename = Path.GetFileName(filenameArray[i]);
                        fullFilename = directory;
                        if (!fullFilename.EndsWith("\\")) fullFilename += "\\";
                        fullFilename += shortFilename;
                        if (File.Exists(fullFilename))
                        {
                            // Any temp*.txt file is deleted without an ID check when
                            // DeleteTempText is on.
                            if (shortFilename.ToLower().StartsWith("temp") && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                if (deleteTempText.CompareTo("Yes") == 0)
                                {
                                    File.Delete(fullFilename);
                                    deletedTempCount++;
                                }
                            }
                            else if (shortFilename.ToLower().StartsWith("syllabus")
                                && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                // A syllabus file's ID runs from index 8, just past "syllabus", up
                                // to the first "event". For Syllabus12Event5.txt, "event" is at
                                // index 10, so the ID is "12". The test l > 8 requires at least
                                // one ID character, and a name without "event" (l = -1) is left
                                // alone. The file is deleted when vHash has no such key, which
                                // leaves tempInt2 at -1.
                                if (deleteContentText.CompareTo("Yes") == 0)
                                {
                                    l = shortFilename.ToLower().IndexOf("event");
                                    if (l > 8)
                                    {
                                        tempString = "" + shortFilename.Substring(8, l - 8);
                                        tempInt2 = -1;
                                        if (vHash.ContainsKey(tempString))
                                        {
                                            tempInt2 = (int)vHash[tempString];
                                        }
                                        if (tempInt2 == -1)
                                        {
                                            File.Delete(fullFilename);
                                            deletedSyllCount++;
                                        }
                                    }
                                }
                            }
                            else if (shortFilename.ToLower().StartsWith("answer")
                                && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                // Answer files use the same rule, reading the ID from index 9 up
                                // to the first "event" and checking it against the course syllabus
                                // IDs. If "event" starts at index 12, characters 9 to 11 form the
                                // ID; l must be greater than 9.
                                if (deleteAnswerText.CompareTo("Yes") == 0)
                                {
                                    l = shortFilename.ToLower().IndexOf("event");
                                    if (l > 9)
                                    {
                                        tempString = "" + shortFilename.Substring(9, l - 9);
                                        tempInt2 = -1;
                                        if (vHash.ContainsKey(tempString))
                                        {
                                            tempInt2 = (int)vHash[tempString];
                                        }
                                        if (tempInt2 == -1)
                                        {
                                            File.Delete(fullFilename);
                                            deletedAnswerCount++;
                                        }
                                    }
                                }
                            }
                            else if (shortFilename.ToLower().StartsWith("comment")
                                && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                // Comment files read the ID from index 10 up to the first "event"
                                // and are also checked against vHash; l must be greater than 10.
                                if (deleteCommentText.CompareTo("Yes") == 0)
                                {
                                    l = shortFilename.ToLower().IndexOf("event");
                                    if (l > 10)
                                    {
                                        tempString = "" + shortFilename.Substring(10, l - 10);
                                        tempInt2 = -1;
                                        if (vHash.ContainsKey(tempString))
                                        {
                                            tempInt2 = (int)vHash[tempString];
                                        }
                                        if (tempInt2 == -1)
                                        {
                                            File.Delete(fullFilename);
                                            deletedCCount++;
                                        }
                                    }
                                }
                            }
                            else if (shortFilename.ToLower().StartsWith("calendar")
                                && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                // Calendar files end the ID at "date" and are checked against
                                // vHash2. For Calendar7Date3.txt, "date" is at index 9, so the ID
                                // is "7".
                                if (deleteCalendarText.CompareTo("Yes") == 0)
                                {
                                    l = shortFilename.ToLower().IndexOf("date");
                                    if (l > 8)
                                    {
                                        tempString = "" + shortFilename.Substring(8, l - 8);
                                        tempInt2 = -1;
                                        if (vHash2.ContainsKey(tempString))
                                        {
                                            tempInt2 = (int)vHash2[tempString];
                                        }
                                        if (tempInt2 == -1)
                                        {
                                            File.Delete(fullFilename);
                                            deletedCalCount++;
                                        }
                                    }
                                }
                            }
                            else if (shortFilename.ToLower().StartsWith("usercalendar")
                                && shortFilename.ToLower().EndsWith(".txt"))
                            {
                                // Names starting with "usercalendar" never reach the "calendar"
                                // branch above because they start with "user". For
                                // UserCalendar15Date2.txt, "date" is at index 14, so the ID is
                                // "15", which is then looked up in vHash3.
                                if (deleteUserCalendarText.CompareTo("Yes") == 0)
                                {
                                    l = shortFilename.ToLower().IndexOf("date");
                                    if (l > 12)
                                    {
                                        tempString = "" + shortFilename.Substring(12, l - 12);
                                        tempInt2 = -1;
                                        if (vHash3.ContainsKey(tempString))
                                        {
                                            tempInt2 = (int)vHash3[tempString];
                                        }
                                        if (tempInt2 == -1)
                                        {
                                            File.Delete(fullFilename);
                                            deletedPersCalCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //
                // delete orphaned strings
                //
                int EsCount = 0;
                // Each string table is pruned against its parent table as it stands after the
                // blocks above, under the same switch that controls the matching text files. The
                // counters only carry each statement's count into its message.
                int AsCount = 0;
                int CsCount = 0;
                int CalsCount = 0;
                int PersCalsCount = 0;
                int StylesCount = 0;

                //
                // Eventstrings that do not belong to any syllabus are deleted
                //
                if (deleteContentText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned event strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    // Event, answer and comment strings are matched against Syllabi rather than
                    // Courses. They are removed only once their syllabus row itself is gone, for
                    // example after DeleteSyllabi ran in this same request.
                    sql = "delete from Eventstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
                    EsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + EsCount;
                    response.Write(s);
                    response.Flush();
                }

                //
                // Answerstrings that do not belong to any syllabus are deleted
                //
                if (deleteAnswerText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned answer strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    sql = "delete from Answerstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
                    AsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + AsCount;
                    response.Write(s);
                    response.Flush();

                    s = "<p>Serf is deleting orphaned long answer strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    // Long answer strings are matched by CourseID against Courses instead of by
                    // syllabus.
                    sql = "delete from LongAnswerstrings where CourseID NOT IN (select CourseID from Courses)";
                    AsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + AsCount;
                    response.Write(s);
                    response.Flush();
                }

                //
                // Commentstrings that do not belong to any syllabus are deleted
                //
                if (deleteCommentText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned comment strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    sql = "delete from Commentstrings where SyllabusID NOT IN (select SyllabusID from Syllabi)";
                    CsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + CsCount;
                    response.Write(s);
                    response.Flush();
                }

                //
                // Calendarstrings that do not belong to any calendars are deleted
                //
                if (deleteCalendarText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned calendar strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    // Calendar strings are kept while their CalendarID is still in CalendarIndex,
                    // including the blanked identity row.
                    sql = "delete from Calendarstrings where CalendarID NOT IN (select CalendarID from CalendarIndex)";
                    CalsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + CalsCount;
                    response.Write(s);
                    response.Flush();
                }

                //
                // UserCalendarstrings that do not belong to any users are deleted
                //
                if (deleteUserCalendarText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned personal calendar strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    // Unlike the file check, which uses vHash3 (users with a last name), this
                    // keeps strings for any Users row that still exists, blanked or not.
                    sql = "delete from UserCalendarstrings where UserID NOT IN (select UserID from Users)";
                    PersCalsCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + PersCalsCount;
                    response.Write(s);
                    response.Flush();
                }

                //
                // Stylestrings that do not belong to any styles are deleted
                //
                if (deleteStyleText.CompareTo("Yes") == 0)
                {
                    s = "<p>Serf is deleting orphaned style strings; please wait . . . ";
                    response.Write(s);
                    response.Flush();

                    // Style strings are matched against StyleIndex. DeleteStyleText has no file
                    // branch above, so it affects only this table.
                    sql = "delete from Stylestrings where StyleID NOT IN (select StyleID from StyleIndex)";
                    StylesCount = SubmitSQLExecuteNonQuery(sql, userHash);
                    s = " strings deleted: " + StylesCount;
                    response.Write(s);
                    response.Flush();
                }

                // The hashtables are local, so clearing them only releases their entries before
                // the method returns.
                vHash.Clear();
                vHash2.Clear();
                vHash3.Clear();

                // These closing lines are written whichever switches were set, and the link sends
                // the user to the logon page of Default.aspx.
                s = "<p>Serf is all done cleaning the database.";
                response.Write(s);

                s = "<p>You may now <a href=\"Default.aspx?Logon\">log on</a> to Serf and resume normal operations.";
                response.Write(s);
                response.Flush();
            }
        }
    }
} // namespace Serf
