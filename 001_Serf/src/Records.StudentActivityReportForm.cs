/*
 * Builds the HTML for the student activity report by appending markup to a shared response list.
 * One method writes a single instructor statistics row and can close the table. The other writes
 * the form that picks a student, a display mode and a start and stop time. Each row, cell, menu,
 * frame and form opened here is concluded in the same method, in reverse order of opening. The
 * table itself is not opened here, so the caller must open it and flip the even flag from row to
 * row. The form method stops early with a feedback message when the course has no roster;
 * otherwise the form posts its menu values back to the report page.
 */
using System;
using System.Collections;

namespace Serf
{
   public partial class Records : Utility
   {
        // This Method Prints The Statistics Summary Row & Ends The Table
        public void PrintSummaryRowOfSubmissionStatisticsAndEndTheTable(bool bEndTheTable, bool bEvenRow, int iInstructorOfCurrentCourseCounter, int iNumberOfCoursesTaughtByThisInstructor, int iNumberOfAssignmentsAssignedByThisInstructor, int iNumberOfStudentsInCoursesTaughtByThisInstructor, int iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Reused twice: first for the instructor's display name, later for the formatted
            // percentage text of the last cell.
            string sInstructorOfCurrentCourse = "";
            
            // With no courses the whole row is skipped. Inside this branch the course count is at
            // least 1, so the division by it in the percentage step below can never be by zero.
            if(iNumberOfCoursesTaughtByThisInstructor > 0)
            {
	            // A row always has six cells, and each one is concluded before the next begins, so
	            // the row closes cleanly at the end of this branch.
	            BeginHtmlTableRow(responseBodyArrayList);
	            
	            // Each cell picks the _even or _odd variant of its column's style class from
	            // bEvenRow. Rows shade alternately only if the caller toggles the flag for each
	            // row.
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_1_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_1_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            // The instructor counter is turned into a string ID to look up the name shown in
	            // the first column.
	            sInstructorOfCurrentCourse = GetUserNameToDisplay(iInstructorOfCurrentCourseCounter.ToString(), userHash, responseBodyArrayList);
	            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, sInstructorOfCurrentCourse, false, responseBodyArrayList);
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_2_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_2_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            // Columns 2 to 5 print the counts exactly as passed in, in this order: courses,
	            // assignments, students, completed.
	            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, (iNumberOfCoursesTaughtByThisInstructor).ToString(), false, responseBodyArrayList);
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_3_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_3_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, (iNumberOfAssignmentsAssignedByThisInstructor).ToString(), false, responseBodyArrayList);
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_4_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_4_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, (iNumberOfStudentsInCoursesTaughtByThisInstructor).ToString(), false, responseBodyArrayList);
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_5_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_5_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, (iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor).ToString(), false, responseBodyArrayList);
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            
	            if(bEvenRow == true)
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_6_even", responseBodyArrayList, 0, 0, "", "");
	            }
	            else
	            {
	                BeginHtmlTableCellWithStyleClass("Statistics_column_6_odd", responseBodyArrayList, 0, 0, "", "");
	            }
	            // If either count is zero the expected total is zero, so the cell gets a
	            // non-breaking space instead of a percentage, and the empty cell keeps its shape.
	            if(iNumberOfStudentsInCoursesTaughtByThisInstructor == 0 || iNumberOfAssignmentsAssignedByThisInstructor == 0)
	            {
		            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, "&nbsp;", false, responseBodyArrayList);
		        }
		        else
		        {
					// The expected number of completions is students times assignments divided by
					// courses, and it is computed in integer arithmetic before the cast to float.
					// For example, 10 students, 4 assignments and 2 courses give 40 / 2 = 20, and
					// 15 completed gives 15 / 20 = 0.75.
					float fPercentOfAssignmentsCompleted = (float)iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor / 
					                                       (float)(
					                                               (iNumberOfStudentsInCoursesTaughtByThisInstructor *
					                                                iNumberOfAssignmentsAssignedByThisInstructor) /
					                                                iNumberOfCoursesTaughtByThisInstructor);
					// Scales the ratio to a percentage, so 0.75 becomes 75 before rounding to
					// text.
					fPercentOfAssignmentsCompleted = fPercentOfAssignmentsCompleted * 100;
		            string sRoundedFloat = RoundFloatToNearestDecimal(fPercentOfAssignmentsCompleted);
		            // The rounded number gets a percent sign appended, for example 75%.
		            sInstructorOfCurrentCourse = sRoundedFloat + "%";
		            AppendHtmlText("", c.COL2TEXTCOLOR, userHash, sInstructorOfCurrentCourse, false, responseBodyArrayList);
		        }
	            ConcludeHtmlTableCell(responseBodyArrayList);
	            ConcludeHtmlTableRow(responseBodyArrayList);
	        }
	        
	        // Closing the table does not depend on the course check, so a call that printed no row
	        // can still end the table.
	        if(bEndTheTable == true)
	        {
				ConcludeHtmlTable(responseBodyArrayList, false);
	        }
        }
        
        // This Actionable Method displays the form on the Records screen for viewing the activity report
        public void DisplayViewStudentActivityReportForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Unboxing casts: each of these keys must hold a boxed int in userHash, or the cast
            // throws.
            int iUserID = (int)userHash["ID"];
            int iUserType = (int)userHash["Type"];
            int iUserLevel = (int)userHash["Level"];
            int iCourseID = (int)userHash["Course"];

            Roster newRosterObject = new Roster();
            // A roster ID of 0 means the course has no roster. The check runs before
            // BeginHtmlForm, so in that case only the feedback message is written and no partial
            // form appears.
            int iRosterID = newRosterObject.getRosterIDforCourse(iCourseID, userHash, responseBodyArrayList);
            if (iRosterID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Roster Assigned", "There is no roster assigned to this course.", "Therefore, you cannot view its student activity.", "", "", userHash, responseBodyArrayList);
                return;
            }
            string sHTMLDisplay = "";

            // The form posts to Default.aspx with the viewStudentActivityReport flag. The menu
            // names used below (StudentID, DisplayMode, BeginYear through EndMinute) become the
            // submitted field names.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?viewStudentActivityReport", responseBodyArrayList);
            string sHeading = "View Student Activity Report";
            AppendHtmlHeading(sHeading, true, false, 2, userHash, responseBodyArrayList);
            // This frame wraps every control below and is concluded just before the form.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Select all students or an individual student:", true, responseBodyArrayList);
            // Limits the student menu to users on this course's roster whose UserType is 5. The
            // roster ID is an int and is joined directly into the filter text.
            string sqlSearchForAllStudentsFromClassIndividualOption = "UserID in (select UserID from Rosters where RosterID = " + iRosterID + " and UserID IN (select UserID from Users where UserType = 5))";
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            // The first option, All Students with value 0, comes before the table rows. Each row
            // posts its UserID, and its label joins LastName, FirstName and SerfName with the
            // given separators.
            AppendHtmlDropdownMenuFedFromTable("StudentID", 1, "Users", "All Students", "0", "UserID", sqlSearchForAllStudentsFromClassIndividualOption, "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Display statistics in:", true, responseBodyArrayList);
            // The three radio buttons share the DisplayMode group, and value 3 (both hours and
            // days) is the preselected one.
            AppendHtmlRadioButton("DisplayMode", "1", false, "hours", responseBodyArrayList);
            AppendHtmlRadioButton("DisplayMode", "2", false, "days", responseBodyArrayList);
            AppendHtmlRadioButton("DisplayMode", "3", true, "both hours and days", responseBodyArrayList);
            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);

            JavaDate jdRightNow = new JavaDate();
            // JavaDate follows the Java Date convention: getYear counts from 1900 and getMonth is
            // 0-based, which is why the month menus use values 0 to 11.
            int iiCurrentYear = jdRightNow.getYear() + 1900;
            // By default the range starts at midnight on January 1 of the current year and ends at
            // the current hour and minute.
            int iBeginSelectedYear = iiCurrentYear;
            int iBeginSelectedMonth = 0;
            int iBeginSelectedDate = 1;
            int iBeginSelectedHour = 0;
            int iBeginSelectedMinute = 0;
            int iEndSelectedYear = iiCurrentYear;
            int iEndSelectedMonth = jdRightNow.getMonth();
            int iEndSelectedDate = jdRightNow.getDate();
            int iEndSelectedHour = jdRightNow.getHours();
            int iEndSelectedMinute = jdRightNow.getMinutes();
            bool bOption = false;
            // Both shifters stay 0 unless the user has a nonzero time zone; after that they offset
            // the values posted by the hour and minute menus.
            int iHourValueShifter = 0;
            int iMinuteValueShifter = 0;
            int iTimeZone = (int)userHash["TimeZone"];
            TimeZone newTimeZoneObject = new TimeZone(iTimeZone);
            JavaDate jdDefaultEndDateObject = new JavaDate();
            // The current time in milliseconds plus one second, rebuilt as a JavaDate and read
            // back, is the instant formatted for the Today's date line.
            long lDefaultEndDate = jdDefaultEndDateObject.getTime();
            lDefaultEndDate += 1000;
            jdDefaultEndDateObject = new JavaDate(lDefaultEndDate);
            lDefaultEndDate = jdDefaultEndDateObject.getTime();
            sHTMLDisplay = "Today's date is " + SerfDateString(true, userHash, lDefaultEndDate, false, false, false, false, false) + ".";

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTMLDisplay, true, responseBodyArrayList);
            sHTMLDisplay = "Use the menus to set the start and stop date for viewing the activity report:";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTMLDisplay, true, responseBodyArrayList);

            // Zone 0 skips the zone notice and leaves both shifters at 0, so hours and minutes are
            // posted exactly as displayed.
            if (iTimeZone != 0)
            {
                sHTMLDisplay = "These times are displayed in " + newTimeZoneObject.getBriefDisplayName() + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHTMLDisplay, true, responseBodyArrayList);
                iHourValueShifter = newTimeZoneObject.getHourValueShifter();
                iMinuteValueShifter = newTimeZoneObject.getMinuteValueShifter();
            }

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Start:", false, responseBodyArrayList);
            // The year option is preselected when it equals the current year taken from JavaDate.
            BeginHtmlDropdownMenu("BeginYear", 1, responseBodyArrayList);
            int iYearValue = 0;
            // Years run from 2000 through next year.
            for (int i = 2000; i <= DateTime.Now.Year + 1; i++)
            {
                iYearValue = i;
                bOption = false;
                if (iBeginSelectedYear == i)
                {
                    bOption = true;
                }
                AppendHtmlDropdownMenu((iYearValue).ToString(), (iYearValue).ToString(), bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            BeginHtmlDropdownMenu("BeginMonth", 1, responseBodyArrayList);
            bOption = false;
            // A month option is preselected when its 0-based value matches the chosen month; the
            // start default of 0 selects January.
            if (iBeginSelectedMonth == 0)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("0", "January", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 1)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("1", "February", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 2)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("2", "March", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 3)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("3", "April", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 4)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("4", "May", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 5)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("5", "June", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 6)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("6", "July", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 7)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("7", "August", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 8)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("8", "September", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 9)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("9", "October", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 10)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("10", "November", bOption, responseBodyArrayList);
            bOption = false;
            if (iBeginSelectedMonth == 11)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("11", "December", bOption, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            BeginHtmlDropdownMenu("BeginDate", 1, responseBodyArrayList);
            int iDateValue = 0;
            // Days 1 to 31 are listed for every month, and nothing here limits the choice to the
            // month's real length. The start default selects day 1.
            for (int i = 1; i <= 31; i++)
            {
                iDateValue = i;
                bOption = false;
                if (iBeginSelectedDate == i)
                {
                    bOption = true;
                }
                AppendHtmlDropdownMenu((iDateValue).ToString(), (iDateValue).ToString(), bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("BeginHour", 1, responseBodyArrayList);
            int iHourValue = 0;
            for (int i = 0; i <= 23; i++)
            {
                bOption = false;
                iHourValue = i;
                // Preselection compares against the label number before shifting, so the default
                // start hour shows as 0.
                if (iHourValue == iBeginSelectedHour)
                {
                    bOption = true;
                }
                sHTMLDisplay = (iHourValue).ToString();
                // The label shows the hour as displayed, while the posted value has the zone's
                // hour shifter subtracted. For example, with a shifter of 3 the option labelled 5
                // posts 2, so the values run from -3 to 20.
                iHourValue -= iHourValueShifter;
                AppendHtmlDropdownMenu((iHourValue).ToString(), sHTMLDisplay, bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("BeginMinute", 1, responseBodyArrayList);
            int iMinuteValue = 0;
            for (int i = 0; i <= 59; i++)
            {
                bOption = false;
                iMinuteValue = i;
                if (iMinuteValue == iBeginSelectedMinute)
                {
                    bOption = true;
                }
                sHTMLDisplay = (iMinuteValue).ToString();
                // Minutes are shifted the same way: with a minute shifter of 30, the label 10
                // posts -20 and the label 59 posts 29.
                iMinuteValue -= iMinuteValueShifter;
                AppendHtmlDropdownMenu((iMinuteValue).ToString(), sHTMLDisplay, bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlTransparentSpacer(2, userHash, responseBodyArrayList);

            // The line break inside the text starts the stop controls on a new line.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br />Stop:", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("EndYear", 1, responseBodyArrayList);
            // The stop year uses the same span as the start menu and preselects the current year.
            for (int i = 2000; i <= DateTime.Now.Year + 1; i++)
            {
                iYearValue = i;
                bOption = false;
                if (iEndSelectedYear == i)
                {
                    bOption = true;
                }
                AppendHtmlDropdownMenu((iYearValue).ToString(), (iYearValue).ToString(), bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            BeginHtmlDropdownMenu("EndMonth", 1, responseBodyArrayList);
            bOption = false;
            // The stop month defaults to the current 0-based month from JavaDate.
            if (iEndSelectedMonth == 0)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("0", "January", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 1)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("1", "February", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 2)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("2", "March", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 3)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("3", "April", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 4)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("4", "May", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 5)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("5", "June", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 6)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("6", "July", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 7)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("7", "August", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 8)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("8", "September", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 9)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("9", "October", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 10)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("10", "November", bOption, responseBodyArrayList);
            bOption = false;
            if (iEndSelectedMonth == 11)
            {
                bOption = true;
            }
            AppendHtmlDropdownMenu("11", "December", bOption, responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            BeginHtmlDropdownMenu("EndDate", 1, responseBodyArrayList);
            // The stop day defaults to today's day of the month from getDate.
            for (int i = 1; i <= 31; i++)
            {
                iDateValue = i;
                bOption = false;
                if (iEndSelectedDate == i)
                {
                    bOption = true;
                }
                AppendHtmlDropdownMenu((iDateValue).ToString(), (iDateValue).ToString(), bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("EndHour", 1, responseBodyArrayList);
            for (int i = 0; i <= 23; i++)
            {
                bOption = false;
                iHourValue = i;
                // The stop hour and minute preselect the current hour and minute by label. Their
                // posted values are shifted exactly as in the start menus.
                if (iHourValue == iEndSelectedHour)
                {
                    bOption = true;
                }
                sHTMLDisplay = (iHourValue).ToString();
                iHourValue -= iHourValueShifter;
                AppendHtmlDropdownMenu((iHourValue).ToString(), sHTMLDisplay, bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
            BeginHtmlDropdownMenu("EndMinute", 1, responseBodyArrayList);
            for (int i = 0; i <= 59; i++)
            {
                bOption = false;
                iMinuteValue = i;
                if (iMinuteValue == iEndSelectedMinute)
                {
                    bOption = true;
                }
                sHTMLDisplay = (iMinuteValue).ToString();
                iMinuteValue -= iMinuteValueShifter;
                AppendHtmlDropdownMenu((iMinuteValue).ToString(), sHTMLDisplay, bOption, responseBodyArrayList);
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlTransparentSpacer(12, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Report button to view the student activity statistics.", true, responseBodyArrayList);
            // Submitting sends every menu and radio value above to the post target set when the
            // form began.
            AppendHtmlSubmitButton("Report", false, responseBodyArrayList);

            // Closes the frame and then the form, in reverse order of opening.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            // This comes after the form is closed, so the options block sits outside the posted
            // form.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
