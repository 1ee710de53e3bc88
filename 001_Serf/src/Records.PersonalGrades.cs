/*
 * Builds the personal grades page for the signed-in student and supplies the loaders that read
 * grade and item-result rows from the database. listPersonalGrades collects the syllabus deadlines
 * and their due dates, optionally sorts them by date, and loads the student's newest record per
 * event through fillRecordsArrayListsForStudentWithMostRecentRecord. It then writes one table row
 * per deadline and a final block with the weighted average and letter grade. All data moves in
 * parallel ArrayLists, where index i of every list in a group describes the same deadline or
 * record, so any insert, sort or overwrite must touch every list of the group in step. The two
 * other loaders read ItemResults rows for one student, or the newest Records row per user for one
 * event. All HTML is appended to responseBodyArrayList in output order.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Web;

namespace Serf
{
    /// <summary>
    /// Records contains subroutines that make all of the records for Serf.
    /// </summary>
    public partial class Records : Utility
    {
        /// <summary>
        /// Show the personal grades from units of instruction that lead to a grade
        /// </summary>
        /// <param name="userHash"> the hashtable with all of the user and page-specific variables</param>
        /// <param name="responseBodyArrayList"> the ArrayList with the HTML response body that will be sent to the visitor's browser.</params>
        public void listPersonalGrades(bool bSortGradesByDueDate, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The unboxing casts need these three userHash entries to be present as boxed ints; a
            // missing key gives null, and the cast throws.
            int syllabusID = (int)userHash["Syllabus"];
            int courseID = (int)userHash["Course"];
            int userID = (int)userHash["ID"];
            // A zero syllabus or course ID means nothing is connected. The method writes an error
            // block and returns before any database or cache access.
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }
            if (courseID == 0)
            {
                DisplayCourseNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            // Holds the event ID being handled in each loop and is reset to -1 before the display
            // loop.
            int deadlineID = -1;
            // The grade string that marks an incomplete grade defaults to "I". A non-empty
            // IGradeSub value in userHash replaces it, and grades equal to it are shown but never
            // counted in the totals.
            string iGradeSub = "I";
            string iGradeSubTemp = (string)userHash["IGradeSub"];
            if (iGradeSubTemp != null && !iGradeSubTemp.Equals(""))
            {
                iGradeSub = iGradeSubTemp;
            }

            // These five lists are filled in parallel by collectAssignmentsIntoArrayLists, one
            // entry per graded deadline of the syllabus; the date list built below is appended in
            // the same order.
            ArrayList deadlinesEventIDArrayList = new ArrayList();
            ArrayList deadlinesDescriptionArrayList = new ArrayList();
            ArrayList deadlinesTitleArrayList = new ArrayList();
            ArrayList deadlinesWeightArrayList = new ArrayList();
            ArrayList deadlinesEventTypeArrayList = new ArrayList();
            // A false result ends the page here without a table.
            if (!collectAssignmentsIntoArrayLists(syllabusID, deadlinesEventIDArrayList, deadlinesEventTypeArrayList, deadlinesDescriptionArrayList, deadlinesTitleArrayList, deadlinesWeightArrayList, userHash, responseBodyArrayList))
            {
                return;
            }

            // Gets one due date per deadline, in the same order as deadlinesEventIDArrayList, so
            // that index a still lines up across all six deadline lists.
            ArrayList deadlinesDateArrayList = new ArrayList();
            int calendarID = (int)userHash["Calendar"];
            for (int a = 0; a < deadlinesEventIDArrayList.Count; a++)
            {
                // Each pass re-reads both cached syllabus lists and scans the whole event ID list
                // to find where this deadline sits in the cached deadline list.
                deadlineID = (int)deadlinesEventIDArrayList[a];

                // Stays 0 if the event ID is not found in the cache. The scan does not stop at a
                // match, so with duplicate IDs the last matching index wins.
                int deadlineArrayPosition = 0;
                HttpContext context = (HttpContext)userHash["HttpContext"];
                // The two cache entries are keyed by syllabus ID and are read as parallel lists;
                // the position found in the event ID list is used as an index into the deadline
                // list.
                ArrayList deadlineArrayList = (ArrayList)context.Cache["Syllabus" + syllabusID + "DeadlineArrayList"];
                ArrayList deadlineIDArrayList = (ArrayList)context.Cache["Syllabus" + syllabusID + "EventEventIDArrayList"];
                for (int b = 0; b < deadlineIDArrayList.Count; b++)
                {
                    int nextDeadlineID = (int)deadlineIDArrayList[b];
                    if (nextDeadlineID == deadlineID)
                    {
                        deadlineArrayPosition = b;
                    }
                }

                int deadlineEventTypeID = (int)deadlinesEventTypeArrayList[a];
                string deadlineDescription = (string)deadlinesDescriptionArrayList[a];
                // The due date is a long, handled elsewhere in the page as a JavaDate time. A
                // value of 0 or less is treated later as "no due date": it sorts last and its date
                // cell is left empty.
                long deadlineDate = getDueDateOfAssignment(userID, courseID, syllabusID, calendarID, deadlineID, deadlineEventTypeID, deadlineDescription, deadlineArrayPosition, deadlineArrayList, userHash, responseBodyArrayList);

                // Appending here keeps deadlinesDateArrayList parallel to the five lists filled by
                // collectAssignmentsIntoArrayLists.
                deadlinesDateArrayList.Add(deadlineDate);
            }

            ArrayList rosterIDArrayList = new ArrayList();
            ArrayList rosterFirstNameArrayList = new ArrayList();
            ArrayList rosterMiddleNameArrayList = new ArrayList();
            ArrayList rosterLastNameArrayList = new ArrayList();
            ArrayList rosterUserNameArrayList = new ArrayList();
            ArrayList rosterLoginStatusArrayList = new ArrayList();
            // Roster fills the name lists for just this user. Index 0 of each list is read below
            // as the student's own name and user name.
            Roster roster = new Roster();
            // The Roster call receives the last and middle name lists in that order, which differs
            // from the order in which they are declared above.
            roster.fillUserInfoArrayListsForIndividual(userID, rosterFirstNameArrayList, rosterLastNameArrayList, rosterMiddleNameArrayList, rosterUserNameArrayList, rosterLoginStatusArrayList, rosterIDArrayList, responseBodyArrayList, userHash);

            /* ArrayLists to hold records. */
            ArrayList recordsEventIDArrayList = new ArrayList();
            ArrayList recordsDateArrayList = new ArrayList();
            ArrayList recordsGradeArrayList = new ArrayList();
            ArrayList recordsTrackingArrayList = new ArrayList();
            ArrayList recordsFormattingAnsArrayList = new ArrayList();
            ArrayList recordsFormattingFdbkArrayList = new ArrayList();
            ArrayList recordsRetryArrayList = new ArrayList();
            ArrayList recordsAnswerArrayList = new ArrayList();
            ArrayList recordsCommentArrayList = new ArrayList();

            string fillColor2 = (string)userHash["FillColor2"];

            AppendHtmlHeading("Personal Grades", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below is a report of the grades in this course", true, responseBodyArrayList);
            // The name is shown as "Last First", and ConvertHtmlHexCodesToChars turns its stored
            // hex codes back into characters before it is shown.
            string tempString2 = (string)rosterLastNameArrayList[0];
            tempString2 = tempString2 + " " + (string)rosterFirstNameArrayList[0];
            string tempString = "for the work done by " + ConvertHtmlHexCodesToChars(tempString2, false) + ",";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            tempString2 = (string)rosterUserNameArrayList[0];
            tempString = "whose user name is " + ConvertHtmlHexCodesToChars(tempString2, false) + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // Starts the grades table. The display loop may close it and open a new one every few
            // heading blocks.
            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", fillColor2, "", responseBodyArrayList);

            // Writes the column headings once before any rows. The loop writes them again every
            // nine rows when enough deadlines remain.
            appendHtmlIndividualGradesTableHeadings(userID, courseID, syllabusID, userHash, responseBodyArrayList);

            // Maximum rows per heading block: numberColumn counts rows and is reset to 0 on the
            // ninth row, so the first block has eight rows and later blocks have nine.
            int maxRecords = 8;
            int numberColumn = 0;
            int numberRow = 0;
            int recordEventID = -1;
            deadlineID = -1;
            int deadlineWeight = 0;
            // Points for the current deadline only, reset at the start of each row. It holds a
            // percent score, or raw points for "pt" grades.
            int deadlineTotal = 0;
            // Running sum of score times weight over graded deadlines, or points times 100 for
            // "pt" grades. Divided by deadlineTotalPoints, it gives the weighted average percent.
            int deadlineTotalInPoints = 0;
            // Running sum of the weights of deadlines that have a countable grade. Both running
            // sums grow only inside the same branch, so deadlineTotalInPoints is never nonzero
            // while this is zero.
            int deadlineTotalPoints = 0;

            // Points earned so far, kept as a float: weight times score / 100 for percent or
            // letter grades, or the raw number for "pt" grades. It is shown only when grading by
            // points.
            float deadlineWeightedScoreSoFar = 0;

            int recordPosition = 0;
            // Set when any deadline has no grade or has the incomplete marker. It makes the final
            // block report a current grade, not a final grade.
            bool bFinalGradeNotPossible = false;

            bool bLoaded = false;
            // Loads one entry per event, holding the newest record of this student in this course
            // and syllabus; the nine record lists are parallel.
            bLoaded = fillRecordsArrayListsForStudentWithMostRecentRecord(userID, courseID, syllabusID, recordsEventIDArrayList, recordsDateArrayList, recordsGradeArrayList, recordsTrackingArrayList, recordsFormattingAnsArrayList, recordsFormattingFdbkArrayList, recordsRetryArrayList, recordsAnswerArrayList, recordsCommentArrayList, responseBodyArrayList, userHash);
            // This only fails when the query reader is null. The open grades table is closed first
            // so the error heading is not written inside it.
            if (!bLoaded)
            {
                ConcludeHtmlTable(responseBodyArrayList, true);

                AppendHtmlHeading("Personal Grading Problem", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Could not fill records ArrayLists.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your instructor.  This is not your fault.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
                return;
            }

            // The total of all deadline weights, whether graded or not. It is the denominator for
            // each row's weight percentage and the "highest number of points" line.
            int maximumPossiblePointWeight = 0;
            for (int a = 0; a < deadlinesEventIDArrayList.Count; a++)
            {
                deadlineWeight = (int)deadlinesWeightArrayList[a];
                maximumPossiblePointWeight += deadlineWeight;
            }

            // Insertion sort on the due date that moves all six deadline lists together. Dated
            // deadlines come in ascending order; deadlines with date 0 go last in their original
            // order, and equal dates keep their original order.
            if (bSortGradesByDueDate)
            {
                /* Sort the ArrayLists by due date. */
                ArrayList tempDeadlinesEventIDArrayList = new ArrayList();
                ArrayList tempDeadlinesEventTypeArrayList = new ArrayList();
                ArrayList tempDeadlinesDescriptionArrayList = new ArrayList();
                ArrayList tempDeadlinesWeightArrayList = new ArrayList();
                ArrayList tempDeadlinesTitleArrayList = new ArrayList();
                ArrayList tempDeadlinesDateArrayList = new ArrayList();
                // The first deadline seeds the sorted temp lists. Each later one is placed by
                // walking the temp lists from index 0.
                long x = (long)deadlinesDateArrayList[0];
                tempDeadlinesDateArrayList.Add(x);
                int y = (int)deadlinesEventIDArrayList[0];
                tempDeadlinesEventIDArrayList.Add(y);
                int z = (int)deadlinesEventTypeArrayList[0];
                tempDeadlinesEventTypeArrayList.Add(z);
                string w = (string)deadlinesDescriptionArrayList[0];
                tempDeadlinesDescriptionArrayList.Add(w);
                int v = (int)deadlinesWeightArrayList[0];
                tempDeadlinesWeightArrayList.Add(v);
                string u = (string)deadlinesTitleArrayList[0];
                tempDeadlinesTitleArrayList.Add(u);
                // Trace with dates [300, 0, 100, 200]: temp [300]; 0 is appended, giving [300, 0];
                // 100 < 300 is inserted at 0, giving [100, 300, 0]; 200 passes 100 and is inserted
                // before 300, giving [100, 200, 300, 0].
                for (int a = 1; a < deadlinesDateArrayList.Count; a++)
                {
                    bool bFoundHome = false;
                    int b = 0;
                    long nextDate = (long)deadlinesDateArrayList[a];
                    int nextEventID = (int)deadlinesEventIDArrayList[a];
                    int nextEventType = (int)deadlinesEventTypeArrayList[a];
                    string nextDescription = (string)deadlinesDescriptionArrayList[a];
                    int nextWeight = (int)deadlinesWeightArrayList[a];
                    string nextTitle = (string)deadlinesTitleArrayList[a];
                    while (!bFoundHome)
                    {
                        long comparingDate = (long)tempDeadlinesDateArrayList[b];
                        // A deadline without a date always goes to the end, after any undated
                        // deadlines already placed.
                        if (nextDate == 0)
                        {
                            tempDeadlinesDateArrayList.Add(nextDate);
                            tempDeadlinesEventIDArrayList.Add(nextEventID);
                            tempDeadlinesEventTypeArrayList.Add(nextEventType);
                            tempDeadlinesDescriptionArrayList.Add(nextDescription);
                            tempDeadlinesWeightArrayList.Add(nextWeight);
                            tempDeadlinesTitleArrayList.Add(nextTitle);
                            bFoundHome = true;
                        }
                        else if (comparingDate == 0)
                        {
                            // The walk has reached the undated tail, so a dated deadline goes just
                            // before the first undated one.
                            tempDeadlinesDateArrayList.Insert(b, nextDate);
                            tempDeadlinesEventIDArrayList.Insert(b, nextEventID);
                            tempDeadlinesEventTypeArrayList.Insert(b, nextEventType);
                            tempDeadlinesDescriptionArrayList.Insert(b, nextDescription);
                            tempDeadlinesWeightArrayList.Insert(b, nextWeight);
                            tempDeadlinesTitleArrayList.Insert(b, nextTitle);
                            bFoundHome = true;
                        }
                        else if (nextDate < comparingDate)
                        {
                            // Inserting before the first strictly later date puts an equal date
                            // after the ones already there.
                            tempDeadlinesDateArrayList.Insert(b, nextDate);
                            tempDeadlinesEventIDArrayList.Insert(b, nextEventID);
                            tempDeadlinesEventTypeArrayList.Insert(b, nextEventType);
                            tempDeadlinesDescriptionArrayList.Insert(b, nextDescription);
                            tempDeadlinesWeightArrayList.Insert(b, nextWeight);
                            tempDeadlinesTitleArrayList.Insert(b, nextTitle);
                            bFoundHome = true;
                        }
                        else if (b >= (tempDeadlinesDateArrayList.Count - 1))
                        {
                            // The last slot was reached with no later date found, so the deadline
                            // goes at the end.
                            tempDeadlinesDateArrayList.Add(nextDate);
                            tempDeadlinesEventIDArrayList.Add(nextEventID);
                            tempDeadlinesEventTypeArrayList.Add(nextEventType);
                            tempDeadlinesDescriptionArrayList.Add(nextDescription);
                            tempDeadlinesWeightArrayList.Add(nextWeight);
                            tempDeadlinesTitleArrayList.Add(nextTitle);
                            bFoundHome = true;
                        }
                        else
                        {
                            // Moves on to the next sorted entry. Each branch above ends the walk,
                            // so b never passes the last index.
                            b++;
                        }
                    }
                }
                // Copies the sorted order back over the original lists by index. The lists hold
                // the same entries in a new order, so their counts do not change and every later
                // index a stays aligned.
                for (int a = 0; a < deadlinesEventIDArrayList.Count; a++)
                {
                    /* Update the original ArrayLists. */
                    int updatingEventID = (int)tempDeadlinesEventIDArrayList[a];
                    int updatingEventType = (int)tempDeadlinesEventTypeArrayList[a];
                    string updatingDescription = (string)tempDeadlinesDescriptionArrayList[a];
                    int updatingWeight = (int)tempDeadlinesWeightArrayList[a];
                    string updatingTitle = (string)tempDeadlinesTitleArrayList[a];
                    long updatingDate = (long)tempDeadlinesDateArrayList[a];
                    deadlinesEventIDArrayList[a] = updatingEventID;
                    deadlinesEventTypeArrayList[a] = updatingEventType;
                    deadlinesDescriptionArrayList[a] = updatingDescription;
                    deadlinesWeightArrayList[a] = updatingWeight;
                    deadlinesTitleArrayList[a] = updatingTitle;
                    deadlinesDateArrayList[a] = updatingDate;
                }
                // The temp lists are only cleared. The originals now hold the sorted order used by
                // the rest of the method.
                tempDeadlinesDateArrayList.Clear();
                tempDeadlinesEventIDArrayList.Clear();
                tempDeadlinesEventTypeArrayList.Clear();
                tempDeadlinesDescriptionArrayList.Clear();
                tempDeadlinesWeightArrayList.Clear();
                tempDeadlinesTitleArrayList.Clear();
            }

            // Writes one row per deadline: linked title, grade, weight, weight as a percent of all
            // weights, date recorded and due date. It also updates the running totals.
            for (int a = 0; a < deadlinesEventIDArrayList.Count; a++)
            {
                // Example with 40 deadlines: headings repeat at a = 8, 17 and 26. At a = 35,
                // numberRow passes 3, so the table is closed and a fresh table with headings
                // begins.
                numberColumn++;
                if (numberColumn > maxRecords)
                {
                    numberColumn = 0;
                    // Headings are not repeated when three or fewer deadlines remain, but
                    // numberColumn is still reset, so the last rows join the current block.
                    if ((deadlinesEventIDArrayList.Count - a) > 3)
                    {
                        numberRow++;
                        // After every fourth heading repeat, the current table is closed and a new
                        // one is begun, which splits a long report into several tables.
                        if (numberRow > 3)
                        {
                            numberRow = 0;
                            ConcludeHtmlTable(responseBodyArrayList, true);
                            AppendHtmlBreak(responseBodyArrayList);
                            BeginHtmlSizedTable(true, 1, 0, 2, 0, "", fillColor2, "", responseBodyArrayList);
                        }

                        appendHtmlIndividualGradesTableHeadings(userID, courseID, syllabusID, userHash, responseBodyArrayList);
                    }
                }

                // Must be cleared for each row so a missing or ungraded record does not carry the
                // previous deadline's points.
                deadlineTotal = 0;

                BeginHtmlTableRow(responseBodyArrayList);

                string deadlineDescription = (string)deadlinesDescriptionArrayList[a];
                string deadlineTitle = (string)deadlinesTitleArrayList[a];
                int deadlineEventType = (int)deadlinesEventTypeArrayList[a];
                deadlineID = (int)deadlinesEventIDArrayList[a];
                deadlineWeight = (int)deadlinesWeightArrayList[a];

                // Uses the non-short-circuit | operator, so all three tests are evaluated; the
                // outcome is the same as with ||. Item-type events look up their shown name from
                // the title field, and the types in the next test look it up from the description
                // field.
                if (deadlineEventType == 23 | deadlineEventType == 31 | (deadlineEventType >= 13 && deadlineEventType <= 18))
                {
                    /* The activity is an item with system-recorded grades. */
                    deadlineDescription = GetItemTitle(deadlineTitle, userHash, responseBodyArrayList);
                }
                else if (deadlineEventType == 19 || deadlineEventType == 20 || deadlineEventType == 28 || deadlineEventType == 29)
                {
                    /* The activity is a test or WebQuest. */
                    deadlineDescription = GetModuleTitle(deadlineDescription, userHash, responseBodyArrayList);
                }

                // The link target is Default.aspx?Event plus the event's syllabus position minus
                // one, prefixed with c.sMyIPAddress, with #bookmark appended.
                deadlineDescription = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Event" + (WhatSyllabusPositionIsThisEventID(syllabusID, deadlineID, userHash, responseBodyArrayList) - 1) + "#bookmark\">" + deadlineDescription + "</a>";
                BeginHtmlTableCellWithStyleClass("reversed", responseBodyArrayList, 2, 2, "140", null);
                // The whole anchor string, not only the title, passes through
                // ConvertHtmlHexCodesToChars before it is written into the reversed-style label
                // cell.
                AppendHtmlReversedLabel(ConvertHtmlHexCodesToChars(deadlineDescription, false), true, -1, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                // Searches the record lists again for each deadline, so the cost grows with
                // deadlines times records.
                bool bFound = false;
                int b = -1;
                // This is a linear search for this deadline's record. If there is none, both
                // recordEventID and recordPosition become -1, and the cells show "&nbsp;".
                while (!bFound)
                {
                    b++;
                    if (b >= recordsEventIDArrayList.Count)
                    {
                        recordEventID = -1;
                        recordPosition = -1;
                        bFound = true;
                    }
                    else
                    {
                        int nextEventID = (int)recordsEventIDArrayList[b];
                        if (nextEventID == deadlineID)
                        {
                            recordEventID = nextEventID;
                            recordPosition = b;
                            bFound = true;
                        }
                    }
                }

                // Without a record, the "recorded" cell shows a non-breaking space.
                string recordedDateString = "&nbsp;";
                if (recordPosition != -1)
                {
                    // The stored record time is wrapped in a JavaDate and its getTime value is
                    // formatted by SerfDateString.
                    long x = (long)recordsDateArrayList[recordPosition];
                    JavaDate recordedJavaDate = new JavaDate(x);
                    recordedDateString = (SerfDateString(true, userHash, recordedJavaDate.getTime(), true, false, false, false, false));
                }

                // Equal only when the search above found a record. Otherwise recordEventID is -1
                // and the grade cell is blank.
                if (recordEventID == deadlineID)
                {
                    // Grades are trimmed strings from the Records table. Three forms are handled:
                    // "pt" plus a number, a string that computePointsForGrade can score, and
                    // either empty or the incomplete marker.
                    tempString = (string)recordsGradeArrayList[recordPosition];
                    // Only a non-empty grade that is not the incomplete marker counts. Its weight
                    // is added to deadlineTotalPoints before the grade is parsed.
                    if (tempString.CompareTo("") != 0 && tempString.CompareTo(iGradeSub) != 0)
                    {
                        deadlineTotalPoints = deadlineTotalPoints + deadlineWeight;

                        // A "pt" grade holds raw points earned out of the deadline weight.
                        // Example: "pt45" with weight 50 adds 50 to the weights, 4500 to
                        // deadlineTotalInPoints and 45 to the earned points, so it counts as 90
                        // percent in the average.
                        if (tempString.StartsWith("pt"))
                        {
                            // Convert.ToInt32 throws FormatException if the text after "pt" is not
                            // an integer.
                            deadlineTotal = Convert.ToInt32(tempString.Substring(2));
                            deadlineWeightedScoreSoFar = deadlineWeightedScoreSoFar + deadlineTotal;
                            deadlineTotalInPoints = deadlineTotalInPoints + (deadlineTotal * 100);
                            // The "pt" prefix is dropped so the cell shows only the number.
                            tempString = tempString.Substring(2);
                        }
                        else
                        {
                            // computePointsForGrade gives a 0–100 style score for the grade
                            // string, or -1 when it cannot score it.
                            deadlineTotal = computePointsForGrade(tempString, userHash);
                            if (deadlineTotal != -1)
                            {
                                // Example: grade "85" with weight 20 adds 1700 here and 20 to
                                // deadlineTotalPoints. If it were the only graded deadline, the
                                // average would be 1700 / 20 = 85.
                                deadlineTotalInPoints = deadlineTotalInPoints + (deadlineTotal * deadlineWeight);
                                // Both branches add the same weighted score, weight times score /
                                // 100, which is 17.0 for the example above. Only an all-numeric
                                // grade also gets a "%" sign in its displayed text.
                                if (IsStringAllNumeric(tempString, userHash, responseBodyArrayList))
                                {
                                    tempString = tempString + "%";
                                    float floatingWeight = deadlineWeight;
                                    float floatingScore = deadlineTotal;
                                    float weightedScore = (float)(floatingWeight * (floatingScore / 100.0));
                                    deadlineWeightedScoreSoFar = deadlineWeightedScoreSoFar + weightedScore;
                                }
                                else
                                {
                                    float floatingScore = deadlineTotal;
                                    float floatingWeight = deadlineWeight;
                                    float weightedScore = (float)(floatingWeight * (floatingScore / 100.0));
                                    deadlineWeightedScoreSoFar = deadlineWeightedScoreSoFar + weightedScore;
                                }
                            }
                            else
                            {
                                // A grade that cannot be scored closes the table, reports the
                                // grade text and returns. No final grade block or options are
                                // written.
                                ConcludeHtmlTable(responseBodyArrayList, true);
                                AppendHtmlTotalFeedbackMessage("Grading Error", "Grading routine could not handle the grade:", tempString, "Please report this problem to your Serf system staff.", "", userHash, responseBodyArrayList);
                                return;
                            }
                        }
                    }
                    // An empty grade string shows as a non-breaking space, which also marks the
                    // final grade as not yet possible below.
                    if (tempString.CompareTo("") == 0)
                    {
                        tempString = "&nbsp;";
                    }
                }
                else
                {
                    tempString = "&nbsp;";
                }

                // A blank cell or the incomplete marker means at least one deadline is unfinished.
                // The flag is never cleared once set.
                if (tempString.CompareTo("&nbsp;") == 0 || tempString.CompareTo(iGradeSub) == 0)
                {
                    /* This means that the instructor has not yet defined a grade, and cannot compute a final grade yet. */
                    bFinalGradeNotPossible = true;
                }

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, deadlineWeight.ToString(), false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                // The weight as a percent of all weights, rounded by RoundFloatToNearestDecimal.
                // Example: weight 20 of a total of 400 gives 5. It stays "0" for a zero weight or
                // a zero total, which avoids dividing by zero.
                string weightPercentage = "0";
                if (deadlineWeight > 0 && maximumPossiblePointWeight > 0)
                {
                    float floatingThisWeight = deadlineWeight;
                    string tempStringMaxPoints = "" + maximumPossiblePointWeight;
                    // The total reaches float by way of its string form, and the value does not
                    // change.
                    float floatingMaxPoints = Convert.ToInt32(tempStringMaxPoints);
                    float percentOfPossibleGrade = (float)((floatingThisWeight / floatingMaxPoints) * 100.0);
                    string roundedPercent = RoundFloatToNearestDecimal(percentOfPossibleGrade);
                    weightPercentage = roundedPercent;
                }

                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "70", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, weightPercentage, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);

                // CreateHtmlTableCell writes the recorded date, then the due date. The due date is
                // left empty unless it is positive.
                CreateHtmlTableCell(recordedDateString, true, responseBodyArrayList);
                long deadlineDate = (long)deadlinesDateArrayList[a];
                // Our cache seems to have a problem with the deadlineDate being default or empty (it comes out 0 and then is difficult to get back as 0/empty.
                tempString = "";
                if (deadlineDate > 0)
                {
                    tempString = SerfDateString(true, userHash, deadlineDate, false, false, false, false, false);
                }
                CreateHtmlTableCell(tempString, true, responseBodyArrayList);

                ConcludeHtmlTableRow(responseBodyArrayList);
            }

            // Closes one more table row after the loop, then the table itself.
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);

            AppendHtmlBreak(responseBodyArrayList);
            AppendHtmlHeading("Final Grade Information", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The average is deadlineTotalInPoints / deadlineTotalPoints. Example: 90 at weight 10
            // and 70 at weight 30 give 3000 / 40 = 75 percent.
            float floatScore = deadlineTotalInPoints;
            float floatWeight = deadlineTotalPoints;
            // Float division does not throw. With nothing graded it is 0 / 0, which gives NaN, but
            // that case always takes the zero branch below, where percentString is not shown.
            float averagePercent = (floatScore / floatWeight);
            string percentString = RoundFloatToNearestDecimal(averagePercent);

            // Taken whenever deadlineTotalInPoints is zero, which covers the case where no
            // deadline has a countable grade.
            if (deadlineTotalInPoints == 0)
            {
                tempString = "Because the combined weights equal zero,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                tempString = "average scores cannot be computed in this course.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            }
            else if (bFinalGradeNotPossible)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Your final grade in this course cannot be computed", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "because some of your assignments do not have grades yet.", true, responseBodyArrayList);
                // When some grades exist but others are missing, the student gets a current
                // average and letter grade. computeLetterGrade receives the total weight and the
                // weighted score sum in that order.
                if (deadlineTotalPoints > 0)
                {
                    /* There is at least some grades recorded, so composing a report that includes grades so far is meaningful. */
                    string letterGrade = computeLetterGrade(deadlineTotalPoints, deadlineTotalInPoints, userHash);
                    tempString = "<br>Based on the grades your assignments have received so far,";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                    tempString = "your current average in the course is " + percentString + "%, and";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                    tempString = "therefore your current grade in this class is " + letterGrade + ".";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                }
            }
            else
            {
                // Every deadline had a countable grade, so the same figures are reported as the
                // final average and letter grade.
                string letterGrade = computeLetterGrade(deadlineTotalPoints, deadlineTotalInPoints, userHash);
                tempString = "All of your assignments have been graded.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                tempString = "Your average score in the course is " + percentString + "%,";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                tempString = "and your final grade in this class is " + letterGrade + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            }

            /* Include line that also provides scaling based on points. */
            bool bGradeByPoints = false;
            // Grading by points is on only when the GradeByPoints value equals "yes" in any letter
            // case. A missing value leaves it off.
            string tempString3 = (string)userHash["GradeByPoints"];
            if (tempString3 != null && tempString3.ToLower().Equals("yes"))
            {
                bGradeByPoints = true;
            }
            if (bGradeByPoints)
            {
                // The highest possible points are the sum of all weights. The points earned are
                // the weighted score so far, rounded for display.
                tempString = "<br>The highest number of points you can earn is " + maximumPossiblePointWeight + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
                tempString = "You have earned " + RoundFloatToNearestDecimal(deadlineWeightedScoreSoFar) + " so far.";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            }

            // The link target is built from c.sMyIPAddress and Default.aspx?InspectAssignments.
            tempString = "<br>Remember to choose the option to <a href=\"" + c.sMyIPAddress + "/Default.aspx?InspectAssignments\">Inspect Assignments</a> to see";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);
            tempString = "any comments your instructor may have made about your grades.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempString, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // All local lists are cleared before the closing options are written. On the
            // early-return paths they are left as they are.
            deadlinesEventIDArrayList.Clear();
            deadlinesEventTypeArrayList.Clear();
            deadlinesDescriptionArrayList.Clear();
            deadlinesTitleArrayList.Clear();
            deadlinesDateArrayList.Clear();
            deadlinesWeightArrayList.Clear();
            recordsEventIDArrayList.Clear();
            recordsDateArrayList.Clear();
            recordsGradeArrayList.Clear();
            recordsTrackingArrayList.Clear();
            recordsFormattingAnsArrayList.Clear();
            recordsFormattingFdbkArrayList.Clear();
            recordsRetryArrayList.Clear();
            recordsAnswerArrayList.Clear();
            recordsCommentArrayList.Clear();

            AppendHtmlBreak(responseBodyArrayList);
            // The user-type options block is written only on this normal path; each error return
            // above skips it.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            return;
        }

        /// <summary>
        /// Fill Hashtables with grade history from one user, with the most recent record for each deadline.
        /// </summary>
        /// <param name="iUserID"> the User ID for whom to get the records.</params>
        /// <param name="iCourseID"> the Course ID for which to get the records.</params>
        /// <param name="iSyllabusID"> the Syllabus ID for which to get the records.</params>
        /// <param name="recordsEventIDArrayList"> the ArrayList of EventIDs from the records.</params>
        /// <param name="recordsDateArrayList"> the ArrayList of Dates from the records.</params>
        /// <param name="recordsGradeArrayList"> the ArrayList of Grades from the records.</params>
        /// <param name="recordsTrackingArrayList"> the ArrayList of Tracking from the records.</params>
        /// <param name="recordsFormattingAnsArrayList"> the ArrayList of FormattingAns from the records.</params>
        /// <param name="recordsFormattingFdbkArrayList"> the ArrayList of FormattingFdbk from the records.</params>
        /// <param name="recordsRetryArrayList"> the ArrayList of Retry from the records.</params>
        /// <param name="recordsAnswerArrayList"> the ArrayList of Answers from the records.</params>
        /// <param name="recordsCommentArrayList"> the ArrayList of Feedback from the records.</params>
        /// <param name="responseBodyArrayList"> the ArrayList with the HTML response body that will be sent to the visitor's browser.</params>
        /// <param name="userHash"> the hashtable with all of the user and page-specific variables</param>
        public bool fillRecordsArrayListsForStudentWithMostRecentRecord(int iUserID, int iCourseID, int iSyllabusID, ArrayList recordsEventIDArrayList, ArrayList recordsDateArrayList, ArrayList recordsGradeArrayList, ArrayList recordsTrackingArrayList, ArrayList recordsFormattingAnsArrayList, ArrayList recordsFormattingFdbkArrayList, ArrayList recordsRetryArrayList, ArrayList recordsAnswerArrayList, ArrayList recordsCommentArrayList, ArrayList responseBodyArrayList, Hashtable userHash)
        {
            // Rows are ordered by EventID, then by the byte length of DateTime, then by DateTime.
            // Because DateTime is a digit string, sorting by length first gives numeric order:
            // "999" comes before "1000", although a plain string sort would put "1000" first. The
            // last row read for an event is therefore its newest.
            string sql = "Select * from Records where UserID = " + iUserID + " and CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " order by EventID, datalength(DateTime), DateTime";
            // A null reader is the only case that returns false. A query that returns no rows
            // returns true with empty lists.
            SqlDataReader rdr = SubmitSqlExecuteReader(sql, true, userHash);
            if (rdr == null)
            {
                return false;
            }
            else
            {
                string sReadString = null;
                int iRecEventID = -1;
                int iTracking = -1;
                int iFormatAns = -1;
                int iFormatFdbk = -1;
                int iRetry = -1;
                long lDateTime = -1;

                // Each row either adds a new entry for its event or overwrites the entry already
                // collected for that event, so each event keeps the values of its newest row.
                while (rdr.Read())
                {
                    iRecEventID = (int)rdr["EventID"];
                    // The date is stored as text. A null value becomes an empty string, which
                    // Convert.ToInt64 rejects with a FormatException.
                    sReadString = (string)rdr["DateTime"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    lDateTime = Convert.ToInt64(sReadString);

                    sReadString = (string)rdr["Grade"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    string sGrade = sReadString;

                    // Only Tracking is tested for DBNull, by type name, and stored as -1 when
                    // null. FormatAns, FormatFdbk and Retry are unboxed as short directly.
                    if (rdr["Tracking"].GetType().ToString().Equals("System.DBNull"))
                    {
                        iTracking = -1;
                    }
                    else
                    {
                        iTracking = (short)rdr["Tracking"];
                    }
                    iFormatAns = (short)rdr["FormatAns"];
                    iFormatFdbk = (short)rdr["FormatFdbk"];
                    iRetry = (short)rdr["Retry"];

                    sReadString = (string)rdr["Answer"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    string sAnswer = sReadString;

                    sReadString = (string)rdr["Feedback"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    string sRecFeedback = sReadString;

                    // A linear scan of the events already collected. Because rows come grouped by
                    // EventID, a match is always the entry added for the same event's earlier
                    // rows.
                    int recordArrayPosition = -1;
                    if (recordsEventIDArrayList.Count > 0)
                    {
                        for (int c = 0; c < recordsEventIDArrayList.Count; c++)
                        {
                            int recordRecordID = (int)recordsEventIDArrayList[c];
                            if (recordRecordID == iRecEventID)
                            {
                                recordArrayPosition = c;
                            }
                        }
                    }
                    // For a new event, one value is appended to each of the nine lists, so they
                    // stay parallel.
                    if (recordArrayPosition == -1)
                    {
                        recordsEventIDArrayList.Add(iRecEventID);
                        recordsDateArrayList.Add(lDateTime);
                        recordsGradeArrayList.Add(sGrade);
                        recordsTrackingArrayList.Add(iTracking);
                        recordsFormattingAnsArrayList.Add(iFormatAns);
                        recordsFormattingFdbkArrayList.Add(iFormatFdbk);
                        recordsRetryArrayList.Add(iRetry);
                        recordsAnswerArrayList.Add(sAnswer);
                        recordsCommentArrayList.Add(sRecFeedback);
                    }
                    else
                    {
                        // All nine fields are overwritten, so no value from an older row for this
                        // event survives.
                        recordsEventIDArrayList[recordArrayPosition] = iRecEventID;
                        recordsDateArrayList[recordArrayPosition] = lDateTime;
                        recordsGradeArrayList[recordArrayPosition] = sGrade;
                        recordsTrackingArrayList[recordArrayPosition] = iTracking;
                        recordsFormattingAnsArrayList[recordArrayPosition] = iFormatAns;
                        recordsFormattingFdbkArrayList[recordArrayPosition] = iFormatFdbk;
                        recordsRetryArrayList[recordArrayPosition] = iRetry;
                        recordsAnswerArrayList[recordArrayPosition] = sAnswer;
                        recordsCommentArrayList[recordArrayPosition] = sRecFeedback;
                    }
                }
                // The reader is closed only on this path, after all rows have been read.
                rdr.Close();
                return true;
            }
        }

        /// <summary>
        /// Fill ArrayLists with item results history from one user, with the most recent item results for each item.
        /// </summary>
        /// <param name="iUserID"> the User ID for whom to get the item results.</params>
        /// <param name="iCourseID"> the Course ID for which to get the item results.</params>
        /// <param name="iSyllabusID"> the Syllabus ID for which to get the item results.</params>
        /// <param name="itemResultsItemIDArrayList"> the ArrayList of ItemIDs from the item results.</params>
        /// <param name="itemResultsParameterIDArrayList"> the ArrayList of ParameterIDs from the item results.</params>
        /// <param name="itemResultsEventIDArrayList"> the ArrayList of EventIDs from the item results.</params>
        /// <param name="itemResultsResponseArrayList"> the ArrayList of Responses from the item results.</params>
        /// <param name="itemResultsResultArrayList"> the ArrayList of Results from the item results.</params>
        /// <param name="itemResultsPurposeArrayList"> the ArrayList of Purposes from the item results.</params>
        /// <param name="itemResultsDateTimeArrayList"> the ArrayList of DateTimes from the item results.</params>
        /// <param name="itemResultsUserCommentArrayList"> the ArrayList of UserComments from the item results.</params>
        /// <param name="responseBodyArrayList"> the ArrayList with the HTML response body that will be sent to the visitor's browser.</params>
        /// <param name="userHash"> the hashtable with all of the user and page-specific variables</param>
        public bool fillSyllabusItemResultsArrayListsForStudent(int iUserID, int iCourseID, int iSyllabusID, ArrayList itemResultsItemIDArrayList, ArrayList itemResultsParameterIDArrayList, ArrayList itemResultsEventIDArrayList, ArrayList itemResultsResponseArrayList, ArrayList itemResultsResultArrayList, ArrayList itemResultsPurposeArrayList, ArrayList itemResultsDateTimeArrayList, ArrayList itemResultsUserCommentArrayList, ArrayList responseBodyArrayList, Hashtable userHash)
        {
            // Rows are ordered by EventID only, with no date order. Unlike the Records loader,
            // every row is appended, so an item with several results appears once per row.
            string sql = "Select * from ItemResults where UserID = " + iUserID + " and SyllabusID = " + iSyllabusID + " and CourseID = " + iCourseID + " order by EventID";
            SqlDataReader rdr = SubmitSqlExecuteReader(sql, true, userHash);
            if (rdr == null)
            {
                return false;
            }
            else
            {
                string sReadString = null;
                int iItemResultsItemID = -1;
                int iItemResultsParameterID = -1;
                int iItemResultsEventID = -1;
                int iItemResultsResult = -1;
                int iItemResultsPurpose = -1;
                long lItemResultsDateTime = -1;

                // Each row adds exactly one value to each of the eight lists, keeping them
                // parallel by row.
                while (rdr.Read())
                {
                    // ItemID, ParameterID and EventID are unboxed as int, while Result and Purpose
                    // below are unboxed as short before widening to int.
                    iItemResultsItemID = (int)rdr["ItemID"];
                    itemResultsItemIDArrayList.Add(iItemResultsItemID);
                    iItemResultsParameterID = (int)rdr["ParameterID"];
                    itemResultsParameterIDArrayList.Add(iItemResultsParameterID);
                    iItemResultsEventID = (int)rdr["EventID"];
                    itemResultsEventIDArrayList.Add(iItemResultsEventID);

                    sReadString = (string)rdr["Response"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    itemResultsResponseArrayList.Add(sReadString);

                    iItemResultsResult = (short)rdr["Result"];
                    itemResultsResultArrayList.Add(iItemResultsResult);
                    iItemResultsPurpose = (short)rdr["Purpose"];
                    itemResultsPurposeArrayList.Add(iItemResultsPurpose);

                    // An empty DateTime string is stored as 0 instead of being parsed, so a blank
                    // date never reaches Convert.ToInt64 here.
                    sReadString = (string)rdr["DateTime"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    if (sReadString.Length > 0)
                    {
                        lItemResultsDateTime = Convert.ToInt64(sReadString);
                    }
                    else
                    {
                        lItemResultsDateTime = 0;
                    }
                    itemResultsDateTimeArrayList.Add(lItemResultsDateTime);

                    sReadString = (string)rdr["UserComment"];
                    if (sReadString != null)
                    {
                        sReadString = sReadString.Trim();
                    }
                    else
                    {
                        sReadString = "";
                    }
                    itemResultsUserCommentArrayList.Add(sReadString);
                }
                // Returns false only when the reader is null; no rows still returns true.
                rdr.Close();
                return true;
            }
        }

        /// <summary>
        /// Fills Hashtables with the records that a course and syllabus have for a particular event, only the newest ones for each user.
        /// </summary>
        /// <param name="iCourseID"> the Course ID for which to get the records.</params>
        /// <param name="iSyllabusID"> the Syllabus ID for which to get the records.</params>
        /// <param name="sEventID"> the EventID for which to get the records.</params>
        /// <param name="dateHash"> the Hashtable of dates, with key = UserID.</params>
        /// <param name="gradeHash"> the Hashtable of grades from the records, with key = UserID.</params>
        /// <param name="trackingHash"> the Hashtable of tracking from the records, with key = UserID.</params>
        /// <param name="formattingAnsHash"> the Hashtable of FormattingAns from the records, with key = UserID.</params>
        /// <param name="formattingFdbkHash"> the Hashtable of FormattingFdbk from the records, with key = UserID.</params>
        /// <param name="retryHash"> the Hashtable of Retry from the records, with key = UserID.</params>
        /// <param name="answerHash"> the Hashtable of Answers from the records, with key = UserID.</params>
        /// <param name="commentHash"> the Hashtable of Feedback from the records, with key = UserID.</params>
        /// <param name="userHash"> the hashtable with all of the user and page-specific variables</param>
        /// <param name="responseBodyArrayList"> the ArrayList with the HTML response body.</params>
        public void fillStudentRecordsHashTablesWithMostRecentRecord(int iCourseID, int iSyllabusID, string sEventID, Hashtable dateHash, Hashtable gradeHash, Hashtable trackingHash, Hashtable formattingAnsHash, Hashtable formattingFdbkHash, Hashtable retryHash, Hashtable answerHash, Hashtable commentHash, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // These locals are overwritten for every row; their -1 and null starting values are
            // never stored.
            long date = -1;
            int tracking = -1;
            int formattingAns = -1;
            int formattingFdbk = -1;
            int retry = -1;
            string sID = null;

            int iEventID;
            // A non-numeric event ID returns at once, leaving every hashtable untouched and
            // writing nothing to the response.
            if (!int.TryParse(sEventID, out iEventID))
            {
                return;
            }

            // The same EventID, length, DateTime order as the per-student loader, so each user's
            // rows arrive oldest first and the last one written for a user is the newest.
            string sql = "Select * from Records where CourseID = " + iCourseID + " and SyllabusID = " + iSyllabusID + " and EventID = " + iEventID + " order by EventID, datalength(DateTime), DateTime";
            SqlDataReader rdr = SubmitSqlExecuteReader(sql, true, userHash);
            // A null reader is skipped silently, and the caller cannot tell it apart from an event
            // with no records.
            if (rdr != null)
            {
                while (rdr.Read())
                {
                    // Each hashtable is keyed by the trimmed UserID string read from the row, not
                    // by an integer.
                    sID = (string)rdr["UserID"];
                    if (sID != null)
                    {
                        sID = sID.Trim();
                    }
                    else
                    {
                        sID = "";
                    }

                    string str = (string)rdr["DateTime"];
                    if (str != null)
                    {
                        str = str.Trim();
                    }
                    else
                    {
                        str = "";
                    }
                    date = Convert.ToInt64(str);
                    // Hashtable.Add throws on a duplicate key, so the old entry is removed first.
                    // Removing a missing key does nothing, so the first row for a user also works.
                    dateHash.Remove(sID);
                    dateHash.Add(sID, date);

                    str = (string)rdr["Grade"];
                    if (str != null)
                    {
                        str = str.Trim();
                    }
                    else
                    {
                        str = "";
                    }
                    // Each later row for the same user replaces that user's earlier value, the
                    // same way in all eight hashtables.
                    gradeHash.Remove(sID);
                    gradeHash.Add(sID, str);

                    // Tracking is cast to short here, as in the per-student loader. The
                    // cast must match the column type, or it throws.
                    tracking = (short)rdr["Tracking"];
                    trackingHash.Remove(sID);
                    trackingHash.Add(sID, tracking);

                    formattingAns = (short)rdr["FormatAns"];
                    formattingAnsHash.Remove(sID);
                    formattingAnsHash.Add(sID, formattingAns);

                    formattingFdbk = (short)rdr["FormatFdbk"];
                    formattingFdbkHash.Remove(sID);
                    formattingFdbkHash.Add(sID, formattingFdbk);

                    retry = (short)rdr["Retry"];
                    retryHash.Remove(sID);
                    retryHash.Add(sID, retry);

                    str = (string)rdr["Answer"];
                    if (str != null)
                    {
                        str = str.Trim();
                    }
                    else
                    {
                        str = "";
                    }
                    answerHash.Remove(sID);
                    answerHash.Add(sID, str);

                    str = (string)rdr["Feedback"];
                    if (str != null)
                    {
                        str = str.Trim();
                    }
                    else
                    {
                        str = "";
                    }
                    commentHash.Remove(sID);
                    commentHash.Add(sID, str);
                }

                // The reader is closed only when it was opened; the method returns nothing, so
                // callers read the results from the filled hashtables.
                rdr.Close();
            }
        }
    }
}
