/*
 * Builds a per-student activity report for one course over a date range and streams it to the
 * browser as a CSV download. It also renders one HTML summary row of an instructor's course
 * statistics. The export method parses a column choice and a millisecond range from the command
 * string and reads each roster student's History rows in time order. From those rows it derives
 * hits, distinct days, time in class and the latest visit, and it sums grand totals. It then sorts
 * the rows by name and writes them straight to the HttpResponse, clearing responseBodyArrayList so
 * the normal page body is dropped. The summary method appends its row and optionally the table
 * close to responseBodyArrayList, so callers emit rows in order and end the table once.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Net.Mail;
using System.Diagnostics;
namespace Serf
{
	public partial class Records : Utility
	{
		/// <summary>
		/// userHash must hold HttpResponse, Course and Command as shown casts. After index 37,
		/// Command carries a column choice, a dot, the from time, a dot and the to time, e.g.
		/// "3.1000.2000" gives Value1 "3", fromDate 1000, toDate 2000. Without two dots there,
		/// Substring or the conversions throw.
		/// </summary>
		public void exportWholeClassActivityReportToExcel(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpResponse Response = (System.Web.HttpResponse)userHash["HttpResponse"];

			int ID = (int)userHash["ID"];
			int Type = (int)userHash["Type"];
			int Level = (int)userHash["Level"];
			int Course = (int)userHash["Course"];
			string myvarstring = "";
			string myvarstring2 = "";
			SqlDataReader myvarsqldatareader = null;
			string Command = (string)userHash["Command"];
			int SpecifyDaysOrDuration = Command.IndexOf(".");
			string Value1 = "" + Command.Substring(37,SpecifyDaysOrDuration-37);
			int DotIndex = Command.IndexOf(".",SpecifyDaysOrDuration+1);
			string Value2 = "" + Command.Substring(SpecifyDaysOrDuration+1,DotIndex-(SpecifyDaysOrDuration+1));
			string Value3 = "" + Command.Substring(DotIndex+1);

			// Both bounds are inclusive and compared against time-zone-adjusted History timestamps
			// in milliseconds.
			long fromDate = System.Convert.ToInt64(Value2);
			long toDate = System.Convert.ToInt64(Value3);

			GetCourseTitle(Course.ToString(),userHash,responseBodyArrayList);
			int iInstructorID = GetInstructorIDofCourse(Course,userHash,responseBodyArrayList);
			GetUserNameToDisplay(iInstructorID.ToString(),userHash,responseBodyArrayList);

			DataRow StudentClassActivityRow;
			DataTable StudentClassActivityTable = new DataTable("ActivityTable");

			DataColumn Column1 = new DataColumn();
			Column1.DataType = System.Type.GetType("System.String");
			Column1.ColumnName = "Student";
			Column1.DefaultValue="";
			StudentClassActivityTable.Columns.Add ( Column1 );

			DataColumn Column2 = new DataColumn();
			Column2.DataType = System.Type.GetType("System.String");
			Column2.ColumnName = "Days";
			Column2.DefaultValue="";
			// Value1 "1" adds only Duration, "2" only Days, "3" both, anything else neither. The
			// same tests recur when filling rows, totals and CSV lines, and they must stay
			// identical or column indexes drift.
			if (Value1 == "2" || Value1 == "3")
				StudentClassActivityTable.Columns.Add ( Column2 );

			DataColumn Column3 = new DataColumn();
			Column3.DataType = System.Type.GetType("System.String");
			Column3.ColumnName = "Duration";
			Column3.DefaultValue="";
			if (Value1 == "1" || Value1 == "3")
				StudentClassActivityTable.Columns.Add ( Column3 );

			DataColumn Column4 = new DataColumn();
			Column4.DataType = System.Type.GetType("System.String");
			Column4.ColumnName = "Hits";
			Column4.DefaultValue="";
			StudentClassActivityTable.Columns.Add ( Column4 );

			DataColumn Column5 = new DataColumn();
			Column5.DataType = System.Type.GetType("System.String");
			Column5.ColumnName = "Latest Date";
			Column5.DefaultValue="";
			StudentClassActivityTable.Columns.Add ( Column5 );

			DataColumn Column6 = new DataColumn();
			Column6.DataType = System.Type.GetType("System.String");
			Column6.ColumnName = "Latest Time";
			Column6.DefaultValue="";
			StudentClassActivityTable.Columns.Add ( Column6 );

			// The copy is taken before any row is added, so the sorted table gets the same chosen
			// columns but starts empty.
			DataTable StudentClassActivityTableInAlphaOrder = StudentClassActivityTable.Copy();


			long iTimeAllUsers = 0;
			long iDaysAllUsers = 0;
			long iHitsAllUsers = 0;
			long iCourseLogOnsAllUsers = 0;
			// Holds the largest in-range adjusted timestamp across all students, and stays 0 if
			// none fall in range.
			long iLatestDateInTable = 0;

			// Get the RosterID of this Course
			int iRosterID = GetRosterIDofCourse(Course,userHash,responseBodyArrayList);

			// Get all the Students on the Roster
			ArrayList varCourseDescriptorArrayList = new ArrayList();
			ArrayList varFirstNameArrayList = new ArrayList();
			ArrayList varLastNameArrayList = new ArrayList();
			ArrayList varUserIDArrayList = new ArrayList();
			ArrayList varInvitedByArrayList = new ArrayList();
			ArrayList varInvitedByGroupIDArrayList = new ArrayList();
			ArrayList varAcceptedArrayList = new ArrayList();
			Roster varRosterCommand = new Roster();
			// The lists are filled in parallel, so index i in each refers to the same roster
			// member.
			varRosterCommand.fillUserInfoArrayListsForRoster
					(iRosterID,
						varLastNameArrayList,
						varFirstNameArrayList,
						varUserIDArrayList,
						varCourseDescriptorArrayList,
						varInvitedByArrayList,
						varInvitedByGroupIDArrayList,
						varAcceptedArrayList,
						responseBodyArrayList,
						userHash);

			// Start a new class activity table
			for (int i=0; i < varUserIDArrayList.Count; i++)
			{
				long iTimeThisUser = 0;
				// Holds the timestamp of the hit that opened the current counted day.
				long iLogOnCurrentlyActiveUsers = 0;
				string iLatestDate = "";
				int iDaysThisUser = 0;
				int iHitsThisUser = 0;
				int iCourseLogOnsThisUser = 0;
				long iLatestDateThisUser = 0;
				long iCourseLogOnLastClass = 0;
				//Start a new History query
				myvarstring = "Select * from History where  UserID = " + (int)varUserIDArrayList[i];
				myvarstring = myvarstring + " and CourseID = " + Course;
				// Sort the history class entries by date and time ascending
				myvarstring = myvarstring + " order by datalength(DateTime), DateTime";

				myvarsqldatareader = SubmitSqlExecuteReader(myvarstring,true,userHash);
				if (myvarsqldatareader != null)
				{
					while(myvarsqldatareader.Read())
					{
						// check date against fromDate, toDate here
						string myvarstring3 = (string) myvarsqldatareader["DateTime"];
						long lvarstring3 = System.Convert.ToInt64(myvarstring3);
						// Adjustment happens before the range check, so the range applies to local
						// time.
						lvarstring3 = AdjustDateTimeAccordingToTimeZone(lvarstring3,userHash,responseBodyArrayList);
						if (lvarstring3 >= fromDate && lvarstring3 <= toDate)
						{
							iHitsThisUser++;
							// Time in class adds each gap between consecutive in-range hits only
							// when it is under one hour. Hits at 0:00, 0:10 and 2:00 add 10
							// minutes, and the 1h50m gap is dropped. For the first hit the
							// previous value is 0, so the gap is the whole timestamp and is
							// normally skipped.
							if ((lvarstring3 - iLatestDateThisUser) < 3600000)
								iTimeThisUser = iTimeThisUser + (lvarstring3 - iLatestDateThisUser);
							iLatestDateThisUser = lvarstring3;

							// Count the number of different days this user has logged on
							if (iLogOnCurrentlyActiveUsers == 0)
							{
								iDaysThisUser++;
								iLatestDate = myvarstring3;
								iLogOnCurrentlyActiveUsers = System.Convert.ToInt64(iLatestDate);
							}
							else
							{
								if ((lvarstring3 - iLogOnCurrentlyActiveUsers) > 86400000)
								{
	      							iDaysThisUser++;
									iLatestDate = myvarstring3;
									iLogOnCurrentlyActiveUsers =lvarstring3;
								}
							}

							// Count the number of times this user has logged on to this course
							string myvarCommandName = (string) myvarsqldatareader["Command"];
							// Each "homepage" hit (case-insensitive) counts as a log-on. Any other
							// hit counts only when no log-on has been counted yet for this
							// student.
							if (myvarCommandName.ToLower() == "homepage")
							{
			      				iCourseLogOnsThisUser++;
			      				iCourseLogOnLastClass = lvarstring3;
							}
							else
							{
								if (iCourseLogOnLastClass == 0)
								{
      								iCourseLogOnsThisUser++;
      								iCourseLogOnLastClass = lvarstring3;
								}
							}

							// Rows arrive in ascending order, so iLatestDateThisUser is this
							// student's last in-range hit.
							if (iLatestDateInTable < iLatestDateThisUser)
								iLatestDateInTable = iLatestDateThisUser;	// iLatestDateThisUser in milliseconds
						}
					}
				}
				// Close is called only when the query returned a reader.
				if (myvarsqldatareader != null)
					myvarsqldatareader.Close();

				// Calculate this user's Length Of Time in Class
				long iTimeThisUserSecs = iTimeThisUser / 1000;
				// Hours are not wrapped at 24: 3725000 ms is 3725 s, giving "01:02:05".
				string iTimeThisUsercHARACTER =
				string.Format("{0:00}:{1:00}:{2:00}", iTimeThisUserSecs / 3600, (iTimeThisUserSecs / 60) % 60,
					iTimeThisUserSecs % 60);

				//build a row for the Report
				StudentClassActivityRow = StudentClassActivityTable.NewRow();
				// The comma in "Last, First" is removed when the CSV line is written.
				StudentClassActivityRow["Student"] = (string) varLastNameArrayList[i] + ", " + (string) varFirstNameArrayList[i];
				if (Value1 == "2" || Value1 == "3")
					StudentClassActivityRow["Days"] = iDaysThisUser.ToString();
				if (Value1 == "1" || Value1 == "3")
					StudentClassActivityRow["Duration"] = iTimeThisUsercHARACTER;
				StudentClassActivityRow["Hits"] = iHitsThisUser.ToString();
				JavaDate varLatestDate = new JavaDate(iLatestDateThisUser);
				// The code adds 1900 to getYear and 1 to getMonth, treating them as years since
				// 1900 and a zero-based month.
				string iYearChar = "" + (1900+varLatestDate.getYear()) + "-";
				int iMonthInt = 1 + varLatestDate.getMonth();
				if (iMonthInt < 10)
					iYearChar = iYearChar + "0" + iMonthInt + "-";
				else
					iYearChar = iYearChar + iMonthInt + "-";
				int iDateInt = varLatestDate.getDate();
				if (iDateInt < 10)
					iYearChar = iYearChar + "0" + iDateInt;
				else
					iYearChar = iYearChar + iDateInt;
				// A student with no in-range hits still has a timestamp of 0, so the date and time
				// cells are left blank instead of showing that value.
				if (iHitsThisUser == 0)
					StudentClassActivityRow["Latest Date"] = "";
				else
					StudentClassActivityRow["Latest Date"] = iYearChar;

				string iLatestTimeChar = "";
				int iHoursInt = varLatestDate.getHours();
				if (iHoursInt < 10)
					iLatestTimeChar = iLatestTimeChar + "0";
				iLatestTimeChar = iLatestTimeChar + iHoursInt + ":";
				int iMinutesInt = varLatestDate.getMinutes();
				if (iMinutesInt < 10)
					iLatestTimeChar = iLatestTimeChar + "0";
				iLatestTimeChar = iLatestTimeChar + iMinutesInt + ":";
				int iSecondsInt = varLatestDate.getSeconds();
				if (iSecondsInt < 10)
					iLatestTimeChar = iLatestTimeChar + "0";
				iLatestTimeChar = iLatestTimeChar + iSecondsInt;
				if (iHitsThisUser == 0)
					StudentClassActivityRow["Latest Time"] = "";
				else
					StudentClassActivityRow["Latest Time"] = iLatestTimeChar;

				// Passing true accepts the row at once. With no primary key, each call appends a
				// new row.
				StudentClassActivityTable.LoadDataRow(StudentClassActivityRow.ItemArray,true);

				//Accumulate Total Values - Time, Days, Logons
				iTimeAllUsers = iTimeAllUsers + iTimeThisUser;
				iDaysAllUsers = iDaysAllUsers + iDaysThisUser;
				iHitsAllUsers = iHitsAllUsers + iHitsThisUser;
				iCourseLogOnsAllUsers = iCourseLogOnsAllUsers + iCourseLogOnsThisUser;
			}	// End of start a new class activity table

			// Sort Student Class Activity Table by last and first names
			DataRow [] varSortedStudentClassActivityTableRowArray = StudentClassActivityTable.Select(null,"Student");

			// Rows are copied in the sorted order, which is the order the CSV lists students.
			for (int i=0; i < varSortedStudentClassActivityTableRowArray.Length; i++)
			{
				StudentClassActivityTableInAlphaOrder.LoadDataRow(varSortedStudentClassActivityTableRowArray[i].ItemArray,true);
			}

			// Build Grand Totals Row for Excel Spreadsheet
			StudentClassActivityRow = StudentClassActivityTableInAlphaOrder.NewRow();
			StudentClassActivityRow["Student"] = "Grand Totals";
			if (Value1 == "2" || Value1 == "3")
				StudentClassActivityRow["Days"] = iDaysAllUsers.ToString();
			// Total time uses the same formatting as each student, e.g. 7200000 ms gives
			// "02:00:00".
			long iTimeAllUsersSecs = iTimeAllUsers / 1000;
			string iTimeAllUsersTimeCHARACTER =
			string.Format("{0:00}:{1:00}:{2:00}", iTimeAllUsersSecs / 3600, (iTimeAllUsersSecs / 60) % 60,
				iTimeAllUsersSecs % 60);
			if (Value1 == "1" || Value1 == "3")
				StudentClassActivityRow["Duration"] = iTimeAllUsersTimeCHARACTER;
			StudentClassActivityRow["Hits"] = iHitsAllUsers.ToString();
			// Uses the latest timestamp across all students. This row has no zero-hit check.
			JavaDate varLatestDateInTable = new JavaDate(iLatestDateInTable);
			string iYearChar2 = "" + (1900+varLatestDateInTable.getYear()) + "-";
			int iMonthInt2 = 1 + varLatestDateInTable.getMonth();
			if (iMonthInt2 < 10)
				iYearChar2 = iYearChar2 + "0" + iMonthInt2 + "-";
			else
				iYearChar2 = iYearChar2 + iMonthInt2 + "-";
			int iDateInt2 = varLatestDateInTable.getDate();
			if (iDateInt2 < 10)
				iYearChar2 = iYearChar2 + "0" + iDateInt2;
			else
				iYearChar2 = iYearChar2 + iDateInt2;
			StudentClassActivityRow["Latest Date"] = iYearChar2;

			string iLatestTimeChar2 = "";
			int iHoursInt2 = varLatestDateInTable.getHours();
			if (iHoursInt2 < 10)
				iLatestTimeChar2 = iLatestTimeChar2 + "0";
			iLatestTimeChar2 = iLatestTimeChar2 + iHoursInt2 + ":";
			int iMinutesInt2 = varLatestDateInTable.getMinutes();
			if (iMinutesInt2 < 10)
				iLatestTimeChar2 = iLatestTimeChar2 + "0";
			iLatestTimeChar2 = iLatestTimeChar2 + iMinutesInt2 + ":";
			int iSecondsInt2 = varLatestDateInTable.getSeconds();
			if (iSecondsInt2 < 10)
				iLatestTimeChar2 = iLatestTimeChar2 + "0";
			iLatestTimeChar2 = iLatestTimeChar2 + iSecondsInt2;
			StudentClassActivityRow["Latest Time"] = iLatestTimeChar2;

			StudentClassActivityTableInAlphaOrder.LoadDataRow(StudentClassActivityRow.ItemArray,true);

			// Build the Excel Spreadsheet
			string myvarXLfilePath = "Class Activity In " + GetCoursePrefix(Course.ToString(),userHash,responseBodyArrayList) + "-";
			myvarXLfilePath = myvarXLfilePath + GetCourseSuffix(Course.ToString(),userHash,responseBodyArrayList) + "-";
			myvarXLfilePath = myvarXLfilePath + GetCourseSection(Course.ToString(),userHash,responseBodyArrayList) + "-";
			myvarXLfilePath = myvarXLfilePath + GetCourseTerm(Course.ToString(),userHash,responseBodyArrayList);
			myvarXLfilePath = myvarXLfilePath + " from " + SerfDateString(true,userHash,fromDate,false,false,
										false,false,false);
			myvarXLfilePath = myvarXLfilePath + " to " + SerfDateString(true,userHash,toDate,false,false,
										false,false,false);
			myvarXLfilePath = myvarXLfilePath + ".csv";
			myvarXLfilePath = ReplaceSubstringInString(myvarXLfilePath," ","-",userHash,responseBodyArrayList);

			// Clearing the collected page body keeps it out of this response, since the CSV is
			// written directly.
			responseBodyArrayList.Clear();

			Response.ClearContent();
			Response.ClearHeaders();
			long iByteCount = 0;
			Response.ContentType = "text/csv";
			// The attachment disposition makes the browser download the CSV rather than show it.
			Response.AddHeader("content-disposition","attachment; filename=" + myvarXLfilePath);
			// Header names follow the same conditional column order as the table.
			string iSingleLine = "Student, ";
			if (Value1 == "2" || Value1 == "3")
				iSingleLine = iSingleLine + "Days, ";
			if (Value1 == "1" || Value1 == "3")
				iSingleLine = iSingleLine + "Duration, ";
			iSingleLine = iSingleLine + "Hits, Latest Date, Latest Time";
			Response.Write(iSingleLine + "\r\n");
			// Line lengths are counted in bytes of the response encoding, so the total matches
			// the body.
			iByteCount = iByteCount + Response.ContentEncoding.GetByteCount(iSingleLine + "\r\n");	// includes CR & LF

			// k walks each row's ItemArray. Days and Duration exist only when chosen, so k
			// advances under the same tests and each index matches its column.
			for (int j=0; j < StudentClassActivityTableInAlphaOrder.Rows.Count; j++)
			{
				iSingleLine = "";
				int k = 0;
				myvarstring = (string) StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
				// HTML hex codes are turned back into characters and commas are removed, so
				// "Smith, Ann" becomes "Smith Ann" and stays one CSV field.
				myvarstring = ConvertHtmlHexCodesToChars(myvarstring,false);
				iSingleLine = iSingleLine + ReplaceSubstringInString(myvarstring,",","",userHash,responseBodyArrayList) + ",";
				if (Value1 == "2" || Value1 == "3")
				{
					k++;	// days
					myvarstring = (string) StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
					iSingleLine = iSingleLine + myvarstring + ",";
				}
				if (Value1 == "1" || Value1 == "3")
				{
					k++;	// duration
					myvarstring = (string)StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
					iSingleLine = iSingleLine + myvarstring + ",";
				}
				k++;	// hits
				myvarstring = (string)StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
				iSingleLine = iSingleLine + myvarstring + ",";
				k++;	// latest date
				myvarstring = (string)StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
				iSingleLine = iSingleLine + myvarstring + ",";
				k++;	// latest time
				myvarstring = (string)StudentClassActivityTableInAlphaOrder.Rows[j].ItemArray[k].ToString();
				iSingleLine = iSingleLine + myvarstring;
				Response.Write(iSingleLine + "\r\n");
				iByteCount = iByteCount + Response.ContentEncoding.GetByteCount(iSingleLine + "\r\n");	// includes CR & LF
			}
			// The length is the sum of every written line's byte count, taken after all rows are
			// written.
			Response.AddHeader ("content-length", iByteCount.ToString());
			Response.Flush();
			// After Close, nothing else reaches the client from this request.
			Response.Close();

			// flag that a local file has been served
			userHash.Remove("ServedLocalFile");
			userHash.Add("ServedLocalFile",true);

		}
		/// <summary>
		/// Writes one table row per instructor, with cells for name, courses, assignments,
		/// students, completions and completion rate. bEvenRow picks the _even or _odd style class
		/// for each cell. It closes the table when bEndTheTable is set.
		/// </summary>
		public void PrintSummaryRowOfStudentActivityReportAndEndTheTable(
				bool			bEndTheTable,
				bool			bEvenRow,
				int			iInstructorOfCurrentCourseCounter,
				int			iNumberOfCoursesTaughtByThisInstructor,
				int			iNumberOfAssignmentsAssignedByThisInstructor,
				int			iNumberOfStudentsInCoursesTaughtByThisInstructor,
				int			iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor,
				Hashtable	userHash,
				ArrayList	responseBodyArrayList)
		{
			string user_input="";
			// An instructor with no courses gets no row, but the table can still be ended below.
			if (iNumberOfCoursesTaughtByThisInstructor > 0)
			{
				BeginHtmlTableRow(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_1_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_1_odd", responseBodyArrayList,0,0,"","");
				// The instructor ID is resolved to a display name for the first cell.
				user_input = GetUserNameToDisplay(iInstructorOfCurrentCourseCounter.ToString(),userHash,responseBodyArrayList);
				AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
								user_input, false,
								responseBodyArrayList);	// Instructor
				ConcludeHtmlTableCell(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_2_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_2_odd", responseBodyArrayList,0,0,"","");
				AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
						"" + iNumberOfCoursesTaughtByThisInstructor + "", false,
						responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_3_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_3_odd", responseBodyArrayList,0,0,"","");
				AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
						"" + iNumberOfAssignmentsAssignedByThisInstructor + "", false,
						responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_4_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_4_odd", responseBodyArrayList,0,0,"","");
				AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
						"" + iNumberOfStudentsInCoursesTaughtByThisInstructor + "", false,
						responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_5_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_5_odd", responseBodyArrayList,0,0,"","");
				AppendHtmlText("", c.COL2TEXTCOLOR, userHash,
						"" + iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor + "", false,
						responseBodyArrayList);
				ConcludeHtmlTableCell(responseBodyArrayList);
				if (bEvenRow)
					BeginHtmlTableCellWithStyleClass("Statistics_column_6_even", responseBodyArrayList,0,0,"","");
				else
					BeginHtmlTableCellWithStyleClass("Statistics_column_6_odd", responseBodyArrayList,0,0,"","");
				float fRate;
				// The rate cell is left blank (&nbsp;) when there are no students or no
				// assignments, which avoids dividing by zero.
				if (iNumberOfStudentsInCoursesTaughtByThisInstructor == 0 ||
					iNumberOfAssignmentsAssignedByThisInstructor == 0)
				{
					AppendHtmlText("", c.COL2TEXTCOLOR,
							userHash,
							"&nbsp;", false,
							responseBodyArrayList);
				}
				else
				{
					// The rate compares completions with expected completions per course, students
					// × assignments ÷ courses. For 2 courses, 40 students, 10 assignments and 150
					// completed, it is 150 ÷ 200 = 0.75, shown as "75%" after rounding.
					fRate = (float) iNumberOfAssignmentsCompletedInCoursesTaughtByThisInstructor / (float)
					((float) iNumberOfStudentsInCoursesTaughtByThisInstructor *
						(float) iNumberOfAssignmentsAssignedByThisInstructor /
						(float) iNumberOfCoursesTaughtByThisInstructor);
					fRate = fRate * 100;
					string sValue = RoundFloatToNearestDecimal(fRate);
					user_input = "" + sValue + "%";
					AppendHtmlText("", c.COL2TEXTCOLOR,
						userHash,
						user_input, false,
						responseBodyArrayList);
				}

				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
			}
			// Ending the table is separate from the row test, so the last call can close it even
			// when it writes no row.
			if (bEndTheTable)
			{
				ConcludeHtmlTable(responseBodyArrayList,false);
			}
		}
	}
}
