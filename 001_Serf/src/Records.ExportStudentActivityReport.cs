/*
 * Builds a per-activity summary of one student's history in one course over a time window and
 * sends it to the browser as a CSV download. exportStudentActivityReportToExcel parses the window,
 * the student and the column choice out of the request command. It reads the student's History
 * rows in time order and turns each logged command into a display name through
 * getNameOfCommandToDisplayInActivityReport, which looks up event titles in the syllabus event
 * lists cached in the HttpContext or in the Events table. Rows with the same display name are
 * merged by counting hits, separate days and session durations. They are then loaded into a
 * DataTable, sorted by name, given a Totals row and written line by line to the response.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace Serf {
	public partial class Records : Utility{
		/// <summary>
		/// Returns the readable name for one logged command: an event, module or item title when
		/// one can be resolved, otherwise the command text itself. Every normal return passes
		/// through StripHtml and ConvertHtmlHexCodesToChars. The type, heading and text lists are
		/// parallel, indexed by the same event index, and are the syllabus lists the export reads
		/// from the cache.
		/// </summary>
		public string getNameOfCommandToDisplayInActivityReport(string sCommand, int iEventIDofCommandLoggedInHistoryTable, ArrayList eventEventIDArrayList, ArrayList eventTypeArrayList, ArrayList eventHeadingArrayList, ArrayList eventTextArrayList, Hashtable userHash, ArrayList responseBodyArrayList){
			// Every parse step below can throw, and all such failures fall to the catch. Examples
			// are Substring when a period or colon is missing (IndexOf gives -1) and an event
			// index beyond the length of a list.
			try{
				int iPosFirstPeriod = 0;
				int iPosSecondPeriod = 0;
				string sNameOfCommandForDisplayingInActivityReport = sCommand;
				// Commands of the form "Event" plus digits carry an index into the cached lists:
				// for "Event12" the text after the five letters is "12", and the type at index 12
				// decides where the title comes from. A non-numeric suffix leaves the command
				// unchanged.
				if(sCommand.StartsWith("Event")){
					string sEventIndex = sCommand.Substring(5);
					if(IsStringAllNumeric(sEventIndex, userHash, responseBodyArrayList)){
						int iEventIndex = Convert.ToInt32(sEventIndex);
						int iEventType = (int)eventTypeArrayList[iEventIndex];
						// The type code picks the source: the text list through GetItemTitle, the
						// heading list through GetModuleTitle, or the bare heading. The same
						// three-way split is repeated for Events table rows and for doneevent
						// commands below, so a new type code has to be added in all three places.
						if(iEventType == 23                                                  //0002.LoggedOut
						    || iEventType == 31                                              //0000.Bookmark
						    || iEventType == 13 || iEventType == 14 || iEventType == 15      //0004.AreaLink, 0005.EmbeddedLink, 0006.FileLink
						    || iEventType == 16 || iEventType == 17 || iEventType == 18){    //0008.Display, 0009.SubmittedResponse, 0010.Result
						    sNameOfCommandForDisplayingInActivityReport = (string)eventTextArrayList[iEventIndex];
						    sNameOfCommandForDisplayingInActivityReport = GetItemTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
						}else if(iEventType == 19 || iEventType == 20 || iEventType == 28 || iEventType == 29){ //0011.SubmittedSurvey, 0012.RubricJudgment, 0020.SubmittedEmbeddedAssignment, 0021.SubmittedWebsiteAssignment
						    sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
						    sNameOfCommandForDisplayingInActivityReport = GetModuleTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
						}else{
						    sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
						}
					}
				}else{
					// Any other command first tries the EventID stored with the history row. The
					// flag is set only when that lookup finds an Events row, and the command text
					// is parsed by prefix below only while it stays false.
					bool bEventIDStringIsNumeric = false;
					if(IsStringAllNumeric(iEventIDofCommandLoggedInHistoryTable.ToString(), userHash, responseBodyArrayList)){ //JUST IN CASE
						string sHeading = "";
						string sText = "";
						int iType = -1;
						// Reads Heading, Text and Type for the single EventID; with no matching
						// row iType keeps -1 and nothing is taken from the database.
						string SqlInlineQuery = "Select Heading, Text, Type from Events where EventID = " + iEventIDofCommandLoggedInHistoryTable;
						SqlDataReader EventIDReader = SubmitSqlExecuteReader(SqlInlineQuery, true, userHash);
						if(EventIDReader != null){
							if(EventIDReader.Read()){
								sHeading = (string)EventIDReader["Heading"];
								// Trimming removes surrounding whitespace, so the title helpers
								// and the final report see the bare heading and text.
								if(sHeading != null){
									sHeading = sHeading.Trim();
								}else{
									sHeading = "";
								}
								sText = (string)EventIDReader["Text"];
								if(sText != null){
									sText = sText.Trim();
								}else{
									sText = "";
								}
								// The Type column is read as a short and widened to int, so iType
								// is compared against the same codes as the cached type list.
								iType = (short)EventIDReader["Type"];
							}
							EventIDReader.Close();
						}
						// Same type split as the Event branch, but using the trimmed database
						// heading and text instead of the cached lists.
						if(iType != -1){
							if(iType == 23                                                  //0002.LoggedOut
							    || iType == 31                                              //0000.Bookmark
							    || iType == 13 || iType == 14 || iType == 15      //0004.AreaLink, 0005.EmbeddedLink, 0006.FileLink
							    || iType == 16 || iType == 17 || iType == 18){    //0008.Display, 0009.SubmittedResponse, 0010.Result
							    sNameOfCommandForDisplayingInActivityReport = sText;
							    sNameOfCommandForDisplayingInActivityReport = GetItemTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
							}else if(iType == 19 || iType == 20 || iType == 28 || iType == 29){ //0011.SubmittedSurvey, 0012.RubricJudgment, 0020.SubmittedEmbeddedAssignment, 0021.SubmittedWebsiteAssignment
							    sNameOfCommandForDisplayingInActivityReport = sHeading;
							    sNameOfCommandForDisplayingInActivityReport = GetModuleTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
							}else{
							    sNameOfCommandForDisplayingInActivityReport = sHeading;
							}
							bEventIDStringIsNumeric = true;
						}
					}
					if(! bEventIDStringIsNumeric){
						// Exam commands hold a module reference between the first two periods:
						// "TakeExam.42.x" gives "42", which GetModuleTitle turns into a module
						// title.
						if(sCommand.ToLower().StartsWith("takeexam")){
							iPosFirstPeriod = sCommand.IndexOf(".");
							iPosSecondPeriod = sCommand.IndexOf(".", iPosFirstPeriod + 1);
							sNameOfCommandForDisplayingInActivityReport = "" +
							sCommand.Substring(iPosFirstPeriod  + 1, (iPosSecondPeriod - (iPosFirstPeriod + 1)));
							sNameOfCommandForDisplayingInActivityReport = GetModuleTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("reviewexam")){
							iPosFirstPeriod = sCommand.IndexOf(".");
							iPosSecondPeriod = sCommand.IndexOf(".", iPosFirstPeriod + 1);
							sNameOfCommandForDisplayingInActivityReport = "" +
							sCommand.Substring(iPosFirstPeriod  + 1, (iPosSecondPeriod - (iPosFirstPeriod + 1)));
							sNameOfCommandForDisplayingInActivityReport = GetModuleTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("submitembedded")){
							// The digits after the fourteen-character prefix index the cached
							// heading list directly, with no type check; a non-numeric suffix
							// leaves the raw command.
							string sEventIndex = sCommand.Substring(14);
							if(IsStringAllNumeric(sEventIndex, userHash, responseBodyArrayList)){
							    int iEventIndex = Convert.ToInt32(sEventIndex);
							    sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
							}
						}else if(sCommand.ToLower().StartsWith("submitfileassignment")){
							// Same lookup as above, with the digits taken after the
							// twenty-character prefix.
							string sEventIndex = sCommand.Substring(20);
							if(IsStringAllNumeric(sEventIndex, userHash, responseBodyArrayList)){
							    int iEventIndex = Convert.ToInt32(sEventIndex);
							    sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
							}
						}else if(sCommand.ToLower().StartsWith("submitwebquery")){
							string sEventIndex = sCommand.Substring(14);
							if(IsStringAllNumeric(sEventIndex, userHash, responseBodyArrayList)){
							    int iEventIndex = Convert.ToInt32(sEventIndex);
							    sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
							}
						}else if(sCommand.ToLower().StartsWith("area")){
							// Area commands carry an item reference between the first two periods,
							// resolved with GetItemTitle rather than GetModuleTitle.
							iPosFirstPeriod = sCommand.IndexOf(".");
							iPosSecondPeriod = sCommand.IndexOf(".", iPosFirstPeriod + 1);
							sNameOfCommandForDisplayingInActivityReport = "" +
							sCommand.Substring(iPosFirstPeriod  + 1, (iPosSecondPeriod - (iPosFirstPeriod + 1)));
							sNameOfCommandForDisplayingInActivityReport = GetItemTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("doneevent")){
							string sEventIndex = sCommand.Substring(9);
							int iColonPos = sCommand.IndexOf(":");
							// The index is the digits between the nine-character prefix and the
							// first colon, so "DoneEvent5:x" gives "5".
							sEventIndex = sCommand.Substring(9,iColonPos - 9);
							if(IsStringAllNumeric(sEventIndex, userHash, responseBodyArrayList)){
							    int iEventIndex = Convert.ToInt32(sEventIndex);
							    int iEventType = (int)eventTypeArrayList[iEventIndex];
							    // Resolved with the same type split as the Event branch.
							    if(iEventType == 23                                                  //0002.LoggedOut
							        || iEventType == 31                                              //0000.Bookmark
							        || iEventType == 13 || iEventType == 14 || iEventType == 15      //0004.AreaLink, 0005.EmbeddedLink, 0006.FileLink
							        || iEventType == 16 || iEventType == 17 || iEventType == 18){    //0008.Display, 0009.SubmittedResponse, 0010.Result
							        sNameOfCommandForDisplayingInActivityReport = (string)eventTextArrayList[iEventIndex];
							        sNameOfCommandForDisplayingInActivityReport = GetItemTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
							    }else if(iEventType == 19 || iEventType == 20 || iEventType == 28 || iEventType == 29){ //0011.SubmittedSurvey, 0012.RubricJudgment, 0020.SubmittedEmbeddedAssignment, 0021.SubmittedWebsiteAssignment
							        sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
							        sNameOfCommandForDisplayingInActivityReport = GetModuleTitle(sNameOfCommandForDisplayingInActivityReport, userHash, responseBodyArrayList);
							    }else{
							        sNameOfCommandForDisplayingInActivityReport = (string)eventHeadingArrayList[iEventIndex];
							    }
							}
						}else if(sCommand.ToLower().StartsWith("slider")){
							// Slider commands keep the raw command unless the text between the
							// first two periods is all digits, in which case it is looked up as an
							// item title.
							iPosFirstPeriod = sCommand.IndexOf(".");
							iPosSecondPeriod = sCommand.IndexOf(".", iPosFirstPeriod + 1);
							string sDestinyString = "" +
							sCommand.Substring(iPosFirstPeriod  + 1, (iPosSecondPeriod - (iPosFirstPeriod + 1)));
							if(IsStringAllNumeric(sDestinyString, userHash, responseBodyArrayList)){
							    sNameOfCommandForDisplayingInActivityReport = GetItemTitle(sDestinyString, userHash, responseBodyArrayList); //This line has to come after sDestinyString has already been confirmed to be all numeric.
							}
						}
					}
				}
				// Every resolved name, including an unchanged raw command, has HTML tags removed
				// and hex character codes decoded before it is returned.
				sNameOfCommandForDisplayingInActivityReport = StripHtml(sNameOfCommandForDisplayingInActivityReport);
				sNameOfCommandForDisplayingInActivityReport = ConvertHtmlHexCodesToChars(sNameOfCommandForDisplayingInActivityReport, false);
				return sNameOfCommandForDisplayingInActivityReport;
			}catch(Exception e){
				return "System"; //This can occur if a type of event is added to the database, but not mirrored in this stripper. Example: doneevent27 was actually type 23 event (LoggedOut), but we had no way of knowing that beacuse we didn't have the handling for type 23 in this function. This will at least get rid of the exception thrown until the change is made
			}
		}
	
		/// <summary>
		/// Reads every History row of one student in one course and keeps those whose time-zone
		/// adjusted time falls in the requested window. It merges them by display name and writes a
		/// CSV attachment straight to the HTTP response, then closes the response. userHash must
		/// hold HttpContext, HttpResponse, ID, Type, Level, Course, Syllabus and Command entries of
		/// the types they are cast to.
		/// </summary>
		public void exportStudentActivityReportToExcel(Hashtable userHash, ArrayList responseBodyArrayList){
			System.Web.HttpContext httpContext = (System.Web.HttpContext)userHash["HttpContext"];
			System.Web.HttpResponse httpResponse = (System.Web.HttpResponse)userHash["HttpResponse"];			
			int iInstructorID = (int)userHash["ID"];
			int iInstructorType = (int)userHash["Type"];
			int iLevelID = (int)userHash["Level"];
			int iCourseID= (int)userHash["Course"];
			int iSyllabusID = (int)userHash["Syllabus"];			
			string SqlInlineQuery = "";
			
			SqlDataReader InquiringSqlDataReader = null;
			
			// After a fixed 34-character offset the command carries four period-separated fields:
			// a column selector, the window start, the window end and the student's user ID. If
			// the text from offset 34 on is "3.1000.2000.57", the selector is "3", lStart is 1000,
			// lEnd is 2000 and the student is 57. A missing period makes Substring throw, and
			// there is no catch here.
			string sCommand = (string)userHash["Command"];
			int iPosFirstPeriod = sCommand.IndexOf(".");
			string sDaysDurationsOrBoth = "" + sCommand.Substring(34, iPosFirstPeriod - 34);
			int iPosSecondPeriod = sCommand.IndexOf(".", iPosFirstPeriod + 1);
			string sStarting = "" + sCommand.Substring(iPosFirstPeriod + 1, (iPosSecondPeriod - (iPosFirstPeriod + 1)));
			int iPosThirdPeriod = sCommand.IndexOf(".", iPosSecondPeriod + 1);
			string sEnding = "" + sCommand.Substring(iPosSecondPeriod + 1, (iPosThirdPeriod - (iPosSecondPeriod + 1)));
			string sStudent = "" + sCommand.Substring(iPosThirdPeriod + 1);
			long lStart = Convert.ToInt64(sStarting);
			long lEnd = Convert.ToInt64(sEnding);
			
			// Parallel lists keyed by position in arrayListOfCommands. arrayListOfHits holds the
			// day count shown as Days and arrayListOfDatesWithActivities the hit count.
			// arrayListOfDurations holds the summed milliseconds, arrayListOfDates the time that
			// last started a new day, and arrayListOfLatestTimes the latest hit. Every add and
			// update must keep them the same length.
			ArrayList arrayListOfCommands = new ArrayList();
			ArrayList arrayListOfHits = new ArrayList();
			ArrayList arrayListOfDurations = new ArrayList();
			ArrayList arrayListOfDatesWithActivities = new ArrayList();
			ArrayList arrayListOfDates = new ArrayList();
			ArrayList arrayListOfLatestTimes = new ArrayList();
			// The four syllabus event lists come from the HttpContext cache by syllabus ID and are
			// passed unchanged to getNameOfCommandToDisplayInActivityReport. A missing entry gives
			// null, and a lookup into it then throws inside that method, which yields "System".
			ArrayList arrayEvent684EventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
			ArrayList arrayEvent684TypeArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "EventTypeArrayList"];
			ArrayList arrayEvent684HeadingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"];
			ArrayList arrayEvent684TextArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID + "TextArrayList"];
			// Running values for the Totals row. icountOfLogins counts every in-range row,
			// ltotalDurationTimes sums credited gaps and iDaysOrWeeksPerCommand counts days across
			// all commands. lOldDateTime holds the previous in-range hit time and lendTime the
			// time that last started a day.
			int icountOfLogins = 0;
			long lendTime = 0L;
			long ltotalDurationTimes = 0L;
			long lOldDateTime = 0L;
			int iDailyOrWeeklyHitsKey = 0;
			int iDaysOrWeeksPerCommand = 0;
			long lOldDateHomePage = 0L;
			long lDurationTimes = 0L;
			
			SqlInlineQuery = "Select * from History where " +
			" UserID = " + Convert.ToInt32(sStudent) +
			" and CourseID = " + iCourseID;
			// Ordering by data length before value makes the digit strings sort numerically, so
			// "999" comes before "1000". The gap and day logic below depends on rows arriving in
			// ascending time order.
			SqlInlineQuery += " order by datalength(DateTime), DateTime";
		
			InquiringSqlDataReader = SubmitSqlExecuteReader(SqlInlineQuery, true, userHash);
			if(InquiringSqlDataReader != null){
				while(InquiringSqlDataReader.Read()){
					string sTime = (string)InquiringSqlDataReader["DateTime"];
					long lTime = Convert.ToInt64(sTime);
					lTime = AdjustDateTimeAccordingToTimeZone(lTime, userHash, responseBodyArrayList);
					// The window is inclusive at both ends and is checked after the time-zone
					// adjustment. Rows outside it neither count nor move lOldDateTime, so gaps are
					// measured only between in-range rows.
					if(lTime >= lStart && lTime <= lEnd){
						icountOfLogins++;
						lDurationTimes = 0L;
						// A gap under one hour (3,600,000 ms) since the previous in-range hit is
						// credited to this row's command and to the total. Longer gaps credit
						// nothing, including the first hit, which is measured against zero. With
						// hits at 1,000,000, 1,600,000 and 6,000,000 ms, the second gets ten
						// minutes and the third gets nothing.
						if(lTime - lOldDateTime < 1000 * 60 * 60){
						    ltotalDurationTimes += lTime - lOldDateTime;
						    lDurationTimes = lTime - lOldDateTime;
						}
						lOldDateTime = lTime;
						// A new day is counted when a hit lands more than 24 hours (86,400,000 ms)
						// after the hit that started the current day, not at calendar midnight.
						// Hits at 0, 20 and 30 hours count two days, the second starting at 30
						// hours.
						if(lendTime == 0L){
						    iDaysOrWeeksPerCommand++;
						    lendTime = lTime;
						}else{
						    if(lTime - lendTime > 1000 * 60 * 60 * 24){
						        iDaysOrWeeksPerCommand++;
						        lendTime = lTime;
						    }
						}
						sCommand = (string)InquiringSqlDataReader["Command"];
						int iEventID = (int)InquiringSqlDataReader["EventID"];
						if(sCommand.ToLower() == "homepage"){
						    iDailyOrWeeklyHitsKey++;
						    lOldDateHomePage = lTime;
						}else{
						    if(lOldDateHomePage == 0L){
						        iDailyOrWeeklyHitsKey++;
						        lOldDateHomePage = lTime;
						    }
						}
						// Commands with these prefixes are resolved to event, module or item
						// titles, and a few fixed prefixes map to fixed labels. Commands
						// containing enterforum or respondtoforum become "Forums", and anything
						// else is kept as logged.
						if(sCommand.StartsWith("Event")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("takeexam")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("reviewexam")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("asknextitem")){
						    // These prefixes have no parsing branch of their own in
						    // getNameOfCommandToDisplayInActivityReport. They get a title only
						    // through the row's EventID; otherwise the logged command is kept,
						    // stripped of HTML.
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("beginnextsection")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("resumemodule")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("returnfrommoduletosyllabus")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("judge")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("skipitem")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("switchcourse")){
						    sCommand = "SwitchCourse";
						}else if(sCommand.ToLower().StartsWith("submitembedded")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("submitfileassignment")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("submitwebquery")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("takesurvey")){
						    sCommand = "TakeSurvey";
						}else if(sCommand.ToLower().StartsWith("reviewsurvey")){
						    sCommand = "ReviewSurvey";
						}else if(sCommand.ToLower().StartsWith("area")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("doneevent")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("slider")){
						    sCommand = getNameOfCommandToDisplayInActivityReport(sCommand, iEventID, arrayEvent684EventIDArrayList, arrayEvent684TypeArrayList, arrayEvent684HeadingArrayList, arrayEvent684TextArrayList, userHash, responseBodyArrayList);
						}else if(sCommand.ToLower().StartsWith("home-")){
						    sCommand = "Home";
						}else if(sCommand.ToLower().Contains("enterforum") || sCommand.ToLower().Contains("respondtoforum")){
						    sCommand = "Forums";
						}
						sCommand = ConvertHtmlHexCodesToChars(sCommand, false);
						// Rows are merged by exact display name, so different events that share a
						// title also share one report line.
						if(arrayListOfCommands.Contains(sCommand)){
						    int iCurrentCommandIndex = arrayListOfCommands.IndexOf(sCommand);
						    int iCurrentDays = (int)arrayListOfHits[iCurrentCommandIndex];
						    // The day count is read from arrayListOfHits and the hit count from
						    // arrayListOfDatesWithActivities, matching how the lists are filled
						    // below.
						    int iCurrentHits = (int)arrayListOfDatesWithActivities[iCurrentCommandIndex];
						    long iCurrentDurations = (long)arrayListOfDurations[iCurrentCommandIndex];
						    arrayListOfDurations[iCurrentCommandIndex] = lDurationTimes + iCurrentDurations;
						    long iCurrentDates = (long)arrayListOfDates[iCurrentCommandIndex];
						    iCurrentHits++;
						    arrayListOfDatesWithActivities[iCurrentCommandIndex] = iCurrentHits;
						    arrayListOfLatestTimes[iCurrentCommandIndex] = lTime;
						    // A command's Days count grows only when this hit is more than 24
						    // hours after the hit that last started a day for that command. This
						    // is the same rule as the overall day count, but tracked per name.
						    if(lTime - iCurrentDates > 1000 * 60 * 60 * 24){
						        iCurrentDays++;
						        arrayListOfHits[iCurrentCommandIndex] = iCurrentDays;
						        arrayListOfDates[iCurrentCommandIndex] = lTime;
						    }
						}else{
						    // A first hit for a name starts it with one day, one hit and the gap
						    // computed above as its duration, with this hit as both its day start
						    // and its latest time.
						    arrayListOfCommands.Add(sCommand);
						    arrayListOfHits.Add((int)1);
						    arrayListOfLatestTimes.Add(lTime);
						    arrayListOfDatesWithActivities.Add((int)1);
						    arrayListOfDates.Add(lTime);
						    arrayListOfDurations.Add(lDurationTimes);
						}
					}
				}
				InquiringSqlDataReader.Close();
			}
			
			// All columns are strings. Days is added only for selector "2" or "3" and Duration
			// only for "1" or "3", so column positions shift with the selector.
			DataTable tableArrayActivity = new DataTable("ActivityTable");
			DataColumn myDataColumnCommand = new DataColumn();
			myDataColumnCommand.DataType = Type.GetType("System.String");
			myDataColumnCommand.ColumnName = "Command";
			myDataColumnCommand.DefaultValue = "";
			tableArrayActivity.Columns.Add(myDataColumnCommand);
			DataColumn myDataColumnDays = new DataColumn();
			myDataColumnDays.DataType = Type.GetType("System.String");
			myDataColumnDays.ColumnName = "Days";
			myDataColumnDays.DefaultValue = "";
			if(sDaysDurationsOrBoth == "2" || sDaysDurationsOrBoth == "3"){
				tableArrayActivity.Columns.Add(myDataColumnDays);
			}
			DataColumn myDataColumnDurations = new DataColumn();
			myDataColumnDurations.DataType = Type.GetType("System.String");
			myDataColumnDurations.ColumnName = "Duration";
			myDataColumnDurations.DefaultValue = "";
			if(sDaysDurationsOrBoth == "1" || sDaysDurationsOrBoth == "3"){
				tableArrayActivity.Columns.Add(myDataColumnDurations);
			}
			DataColumn myDataColumnHits = new DataColumn();
			myDataColumnHits.DataType = Type.GetType("System.String");
			myDataColumnHits.ColumnName = "Hits";
			myDataColumnHits.DefaultValue = "";
			tableArrayActivity.Columns.Add(myDataColumnHits);
			DataColumn myDataColumnDate = new DataColumn();
			myDataColumnDate.DataType = Type.GetType("System.String");
			myDataColumnDate.ColumnName = "Latest Date";
			myDataColumnDate.DefaultValue = "";
			tableArrayActivity.Columns.Add(myDataColumnDate);
			DataColumn myDataColumnTime = new DataColumn();
			myDataColumnTime.DataType = Type.GetType("System.String");
			myDataColumnTime.ColumnName = "Latest Time";
			myDataColumnTime.DefaultValue = "";
			tableArrayActivity.Columns.Add(myDataColumnTime);
			
			// Copying before any rows are added gives a second table with the same columns and no
			// rows, which later receives the sorted rows and the Totals row.
			DataTable tableArrayActivityFilteredBySelect = tableArrayActivity.Copy();
			
			for(int i = 0; i < arrayListOfCommands.Count; i++){
				DataRow tableArrayActivityRow = tableArrayActivity.NewRow();
				sCommand = (string)arrayListOfCommands[i];
				// Names are unique in the list, so this index equals i.
				int iCommandIndex = arrayListOfCommands.IndexOf(sCommand);
				tableArrayActivityRow["Command"] = sCommand;
				int iDailyWeeklyHitsValue = (int)arrayListOfHits[iCommandIndex];
				if(sDaysDurationsOrBoth == "2" || sDaysDurationsOrBoth == "3"){
					tableArrayActivityRow["Days"] = iDailyWeeklyHitsValue.ToString();
				}
				int iHits = (int)arrayListOfDatesWithActivities[iCommandIndex];
				long ltotalDurationTimes2 = (long)arrayListOfDurations[iCommandIndex];
				// Durations are milliseconds turned into hours:minutes:seconds, so 3,725,000 ms is
				// 3,725 s and formats as 01:02:05. Hours are not wrapped at 24.
				long lPerSeconds = ltotalDurationTimes2 / 1000;
				string sPerHMS = string.Format("{0:00}:{1:00}:{2:00}", lPerSeconds / (60 * 60), (lPerSeconds / 60) % 60, lPerSeconds % 60);
				if(sDaysDurationsOrBoth == "1" || sDaysDurationsOrBoth == "3"){
					tableArrayActivityRow["Duration"] = sPerHMS;
				}
				tableArrayActivityRow["Hits"] = iHits.ToString();
				long lTime = (long)arrayListOfLatestTimes[iCommandIndex];
				JavaDate jsdtUsersDateTime = new JavaDate(lTime);
				// The code treats getYear as years since 1900 and getMonth as zero-based, adding
				// 1900 and 1. It pads month and day to two digits to give year-month-day.
				string todayDateString = (1900 + jsdtUsersDateTime.getYear()) + "-";
				int iMonth = 1 + jsdtUsersDateTime.getMonth();
				if(iMonth < 10){
					todayDateString += "0";
				}
				todayDateString += iMonth + "-";
				int iDate = jsdtUsersDateTime.getDate();
				if(iDate < 10){
					todayDateString += "0";
				}
				todayDateString += iDate;
				tableArrayActivityRow["Latest Date"] = todayDateString;
				string todayDateString1 = "";
				// Hours, minutes and seconds are padded to two digits, so 9, 5 and 30 give
				// "09:05:30".
				int iHours = jsdtUsersDateTime.getHours();
				if(iHours < 10){
					todayDateString1 += "0";
				}
				todayDateString1 += iHours + ":";
				int iMinutes = jsdtUsersDateTime.getMinutes();
				if(iMinutes < 10){
					todayDateString1 += "0";
				}
				todayDateString1 += iMinutes + ":";
				int iSeconds = jsdtUsersDateTime.getSeconds();
				if(iSeconds < 10){
					todayDateString1 += "0";
				}
				todayDateString1 += iSeconds;
				tableArrayActivityRow["Latest Time"] = todayDateString1;
				// LoadDataRow with true adds the values as an accepted row; the row made by NewRow
				// only carries the values and is not attached itself.
				tableArrayActivity.LoadDataRow(tableArrayActivityRow.ItemArray, true);
			}
			// Select with no filter and a sort on Command returns all rows in name order, and
			// copying them into the empty table keeps that order for output.
			DataRow[] foundActivityRows = tableArrayActivity.Select(null, "Command");
			for(int i = 0; i < foundActivityRows.Length; i++){
			    tableArrayActivityFilteredBySelect.LoadDataRow(foundActivityRows[i].ItemArray, true);
			}
			// The Totals row is added after sorting so it stays last. Its Days and Duration come
			// from the overall counters rather than from sums of the rows, and Hits is the number
			// of in-range history rows.
			DataRow tableArrayActivityRow2 = tableArrayActivityFilteredBySelect.NewRow();
			tableArrayActivityRow2["Command"] = "Totals";
			if(sDaysDurationsOrBoth == "2" || sDaysDurationsOrBoth == "3"){
				tableArrayActivityRow2["Days"] = iDaysOrWeeksPerCommand.ToString();
			}
			if(sDaysDurationsOrBoth == "1" || sDaysDurationsOrBoth == "3"){
				long lPerSeconds = ltotalDurationTimes / 1000;
				string sPerHMS1 = string.Format("{0:00}:{1:00}:{2:00}", lPerSeconds / (60 * 60), (lPerSeconds / 60) % 60, lPerSeconds % 60);
				tableArrayActivityRow2["Duration"] = sPerHMS1;
			}
			
			tableArrayActivityRow2["Hits"] = icountOfLogins.ToString();
			tableArrayActivityRow2["Latest Date"] = "";
			tableArrayActivityRow2["Latest Time"] = "";
			tableArrayActivityFilteredBySelect.LoadDataRow(tableArrayActivityRow2.ItemArray, true);
			
			// The download name is built from the student's name, the course prefix, suffix,
			// section and term, and the window's start and end. Every space is then replaced by a
			// hyphen.
			string sFileName = "Student ";
			sFileName += GetFirstNameFromUserID(Convert.ToInt32(sStudent), userHash, responseBodyArrayList);
			sFileName += " " + GetLastNameFromUserID(Convert.ToInt32(sStudent), userHash, responseBodyArrayList);
			sFileName += " Activity In " + GetCoursePrefix(iCourseID.ToString(), userHash, responseBodyArrayList) + "-";
			sFileName = sFileName + GetCourseSuffix(iCourseID.ToString(), userHash, responseBodyArrayList) + "-";
			sFileName = sFileName + GetCourseSection(iCourseID.ToString(), userHash, responseBodyArrayList) + "-";
			sFileName += GetCourseTerm(iCourseID.ToString(), userHash, responseBodyArrayList);
			sFileName = sFileName + " from " + SerfDateString(true, userHash, lStart, false, false, false, false, false);
			sFileName = sFileName + " to " + SerfDateString(true, userHash, lEnd, false, false, false, false, false);
			sFileName += ".csv";
			sFileName = ReplaceSubstringInString(sFileName, " ", "-", userHash, responseBodyArrayList);
			// The accumulated response body list and any buffered content and headers are cleared
			// so the response carries only the CSV.
			responseBodyArrayList.Clear();
			httpResponse.ClearContent();
			httpResponse.ClearHeaders();
			long lcontentLength = 0L;
			httpResponse.ContentType = "text/csv";
			httpResponse.AddHeader("content-disposition", "attachment; filename=" + sFileName);
			// Header names follow the same selector as the table columns, so each CSV field lines
			// up under its heading.
			string sHeader = "Activity, ";
			if(sDaysDurationsOrBoth == "2" || sDaysDurationsOrBoth == "3"){
				sHeader += "Days, ";
			}
			if(sDaysDurationsOrBoth == "1" || sDaysDurationsOrBoth == "3"){
				sHeader += "Duration, ";
			}
			sHeader += "Hits, Latest Date, Latest Time";
			httpResponse.Write(sHeader + "\r\n");
			lcontentLength += sHeader.Length + 2;
			for(int j = 0; j < tableArrayActivityFilteredBySelect.Rows.Count; j++){
				string sLine = "";
				int colNdx = 0;
				// Commas are removed from the activity name only, since it is the one free-text
				// field and a comma would split it. The other fields are counts, durations, dates
				// and times.
				string sData = (string)tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString();
				sData = ConvertHtmlHexCodesToChars(sData, false);
				sLine += ReplaceSubstringInString(sData, ",", "", userHash, responseBodyArrayList) + ",";
				// colNdx advances only past columns that exist in the table, in the order they
				// were added: Command, Days, Duration, Hits, Latest Date, Latest Time.
				if(sDaysDurationsOrBoth == "2" || sDaysDurationsOrBoth == "3"){
					colNdx++;
					sData = (string)(tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString());
					sLine += sData + ",";
				}
				if(sDaysDurationsOrBoth == "1" || sDaysDurationsOrBoth == "3"){
					colNdx++;
					sData = (string)(tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString());
					sLine += sData + ",";
				}
				colNdx++;
				sData = (string)(tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString());
				sLine += sData + ",";
				colNdx++;
				sData = (string)(tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString());
				sLine += sData + ",";
				colNdx++;
				sData = (string)(tableArrayActivityFilteredBySelect.Rows[j].ItemArray[colNdx].ToString());
				sLine += sData;
				httpResponse.Write(sLine + "\r\n");
				// Each line is counted in bytes of the response encoding plus two for the line
				// break, and the sum is sent as content-length.
				lcontentLength += httpResponse.ContentEncoding.GetByteCount(sLine) + 2;
			}
			httpResponse.AddHeader("content-length", "" + lcontentLength);
			httpResponse.Flush();
			httpResponse.Close();
			// Hashtable.Add throws on an existing key, so any old entry is removed first.
			userHash.Remove("ServedLocalFile");
			userHash.Add("ServedLocalFile", true); //this prevents the bottomless loop coming back to the firstpage.aspx after the code serves this local file
			return;
		}
	}
}
