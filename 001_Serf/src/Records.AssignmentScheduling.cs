/*
 * Builds the instructor's page for setting when one student, or the whole class, may answer a
 * scheduled course event, appending HTML pieces to responseBodyArrayList through inherited Begin,
 * Append and Conclude helpers. After a grade-access check, it parses IDs out of the dot-separated
 * command and reads the event row, the cached syllabus deadline lists and the module due-date
 * window. From these it derives default start and stop times in milliseconds. Stored
 * ModuleProperties schedules, per-student first and then class-wide, replace those defaults. The
 * chosen times are shifted into the user's time zone to preselect the date and time dropdowns, and
 * the form posts back to the scheduleAssignment command with the parsed IDs as fields.
 */
namespace Serf
{
  using System;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using System.Data.SqlClient;
  using System.Collections;

  public partial class Records : Utility
  {
    //-------------------------------------
    //  displayAssignmentSchedulingForm()
    //-------------------------------------
    public void displayAssignmentSchedulingForm( Hashtable userHash, ArrayList responseBodyArrayList )
    {
      // The HttpContext is needed later only for its Cache, which holds the per-syllabus deadline
      // and event ID lists.
      HttpContext context = (HttpContext)userHash["HttpContext"];

      // One day is 24 * 60 * 60 * 1000 = 86,400,000 ms. Being a long, it also makes every
      // day-count product below long arithmetic.
      long millisecondsPerDay = 24 * 60 * 60 * 1000;
      // CourseID from userHash is only used for the permission check. It is replaced later by the
      // value parsed from the command.
      int   CourseID = (int)userHash["Course"];
      int   CalendarID = (int)userHash["Calendar"];

      // Parse the command to find out what the instructor has been doing.
      string command = (string)userHash["Command"];

      // A separate Records instance runs the permission check, while the page itself is written
      // through this instance.
      Records myRecords = new Records();

      // On refusal the feedback message is the whole response, and the method returns before any
      // form markup is begun.
      if ( myRecords.isThisUserPermittedAccessToGradesInCourse( CourseID, userHash, responseBodyArrayList ) == false )
      {
        AppendHtmlTotalFeedbackMessage( "Access to Scheduling Denied", "You are not authorized to schedule assignments in this course.", "If you think you should be, consult your Serf system staff.", "", "", userHash, responseBodyArrayList );
        return;
      }

      int displayedTimeShiftHourValue = 0;
      int displayedTimeShiftMinuteValue = 0;
      // Time zone number 0 turns off every display shift below. Any other number lets dtz supply
      // hour and minute offsets and a display name.
      int userHashTimeZoneNumber = (int)userHash["TimeZone"];
      TimeZone dtz = new TimeZone( userHashTimeZoneNumber );
      string starttime = "";
      string stoptime = "";
      bool launchedFromEvents = false;
      bool launchedFromAssignmentWizard = false;
      // The first dot ends the launch code. Everything after it is a dot-separated list of IDs
      // whose layout depends on that code.
      int textCharPositionNow = command.IndexOf( "." );
      int secondDot = 0;
      int thirdDot = 0;
      int fourthDot = 0;
      int fifthDot = 0;
      string EventIDString = "";
      string EventTypeString = "";
      string StudentIDString = "";
      string CourseIDString = "";
      string SyllabusIDString = "";
      string ThisHTML = "";
      string EndHTML = "";
      // The launch code is the text from index 10 up to the first dot. For example, with the first
      // dot at index 11 it is the single character at index 10. Code "1" means the page was opened
      // from events and "2" from the assignment wizard.
      string launchedFromCode = command.Substring( 10, textCharPositionNow - 10 );
      if ( launchedFromCode.Equals( "1" ) )
        launchedFromEvents = true;
      else if ( launchedFromCode.Equals( "2" ) )
        launchedFromAssignmentWizard = true;

      // Layout after the code for "1": EventID.EventType.StudentID.CourseID.SyllabusID. Each field
      // is the text between two successive dots, and the last runs to the end of the string.
      if ( launchedFromEvents == true )
      {
        // Parse the data that's embedded in the Command object we got from the user's form or hyperlink.
        secondDot = command.IndexOf( ".", textCharPositionNow + 1 );
        EventIDString = "" + command.Substring( textCharPositionNow + 1, secondDot - ( textCharPositionNow + 1 ) );
        thirdDot = command.IndexOf( ".", secondDot + 1 );
        EventTypeString = "" + command.Substring( secondDot + 1, thirdDot - ( secondDot + 1 ) );
        fourthDot = command.IndexOf( ".", thirdDot + 1 );
        StudentIDString = "" + command.Substring( thirdDot + 1, fourthDot - ( thirdDot + 1 ) );
        fifthDot = command.IndexOf( ".", fourthDot + 1 );
        CourseIDString = "" + command.Substring( fourthDot + 1, fifthDot - ( fourthDot + 1 ) );
        SyllabusIDString = "" + command.Substring( fifthDot + 1 );

        // The SortGradesByDueDates setting counts only when it is "yes", in any letter case. A
        // missing value leaves the default list command.
        bool sortGradesByDueDates = false;
        string sortGradesByDueDatesString = (string)userHash["SortGradesByDueDates"];
        if ( (sortGradesByDueDatesString != null) && (sortGradesByDueDatesString.ToLower().Equals( "yes" )) )
        {
          sortGradesByDueDates = true;
        }

        string ListGrades = "ListGradesFor";
        if ( sortGradesByDueDates == true )
        {
          ListGrades = "ListGradesDDS";
        }

        // Footer links back to the grade form, this student's grade list (ListGradesDDS when
        // sorting by due dates, else ListGradesFor), class grades and the wizard. The student,
        // course and syllabus IDs are reused from the command.
        EndHTML = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?GradeEvent" + StudentIDString + "." + CourseIDString + "." + SyllabusIDString + "." + EventIDString + "." + HttpUtility.HtmlEncode( EventTypeString ) + "~2\">Grade form</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?" + ListGrades + StudentIDString + "." + CourseIDString + "." + SyllabusIDString + "\">Individual grades</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Class Grades</a> | <a href=\"" + c.sMyIPAddress + "/Default.aspx?ExamsAndAssignmentsWizard\">Exams & Assignments Wizard</a>";
      }
      else if ( launchedFromAssignmentWizard == true )
      {
        // Parse the data that's embedded in the Command object we got from the user's form or hyperlink.
        secondDot = command.IndexOf( ".", textCharPositionNow + 1 );
        // Layout after the code for "2": EventID.EventType.CourseID.SyllabusID. It has no student
        // field, so StudentIDString keeps its empty starting value on this path.
        EventIDString = "" + command.Substring( textCharPositionNow + 1, secondDot - ( textCharPositionNow + 1 ) );
        thirdDot = command.IndexOf( ".", secondDot + 1 );
        EventTypeString = "" + command.Substring( secondDot + 1, thirdDot - ( secondDot + 1 ) );
        fourthDot = command.IndexOf( ".", thirdDot + 1 );
        CourseIDString = "" + command.Substring( thirdDot + 1, fourthDot - ( thirdDot + 1 ) );
        SyllabusIDString = "" + command.Substring( fourthDot + 1 );

        // The wizard path gets a single link back to the gradebook as its footer.
        EndHTML = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?ClassGrades>\">Return to the Gradebook</a>";
      }

      // These conversions need the ID strings filled by one of the two branches above. Non-numeric
      // text makes Convert.ToInt32 throw.
      int SyllabusID = System.Convert.ToInt32( SyllabusIDString );
      int EventID = System.Convert.ToInt32( EventIDString );
      CourseID = System.Convert.ToInt32( CourseIDString );
      // The no-argument JavaDate values are the fallback dropdown selections, kept only when no
      // schedule is found below.
      JavaDate viewerDateStart = new JavaDate();
      JavaDate viewerDateStop = new JavaDate();
      // getYear is offset by 1900 here to match the year dropdown's four-digit values. getMonth is
      // zero-based, matching the month option values 0 to 11.
      int startYear = viewerDateStart.getYear() + 1900;
      int stopYear = viewerDateStop.getYear() + 1900;
      int startMonth = viewerDateStart.getMonth();
      int stopMonth = viewerDateStop.getMonth();
      int startDate = viewerDateStart.getDate();
      int stopDate = viewerDateStop.getDate();
      int startHour = viewerDateStart.getHours();
      int stopHour = viewerDateStop.getHours();
      int startMinute = viewerDateStart.getMinutes();
      int stopMinute = viewerDateStop.getMinutes();
      // singleDateExam picks the "Individual" radio button. It becomes false only when a
      // class-wide schedule row is found.
      bool singleDateExam = true;

      // The form posts to the scheduleAssignment command, which receives the dropdowns, the radio
      // choice and the ID fields appended at the end.
      this.BeginHtmlForm( "post", true, c.sMyIPAddress + "/Default.aspx?scheduleAssignment", responseBodyArrayList );
      this.AppendHtmlHeading( "Schedule an Assignment", true, false, 2, userHash, responseBodyArrayList );
      this.BeginHtmlGenericFieldFrame( true, "", 7, userHash, responseBodyArrayList );

      // These three text pieces form one sentence around the student's display name and the
      // assignment title.
      ThisHTML = "Use the date fields below to change the dates during which student";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      ThisHTML = this.GetUserNameToDisplay( StudentIDString, userHash, responseBodyArrayList );
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      ThisHTML = "can submit answers to the assignment named";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      ThisHTML = "";
      // The event row supplies the Heading, text and Type columns, which are used to choose the
      // title shown to the instructor.
      string statement = "select * from events where eventid = " + EventIDString;
      string supplementalItemToUse = "";
      SqlDataReader MyDataReader = this.SubmitSqlExecuteReader( statement, true, userHash );
      if ( MyDataReader != null )
      {
        if ( MyDataReader.Read() == true )
        {
          // Heading is kept outside the title logic too. For type 19 events it is later read as a
          // module code that must parse as an integer.
          supplementalItemToUse = (string)MyDataReader["Heading"];
          string text = (string)MyDataReader["text"];
          short type = (short)MyDataReader["Type"];
          // Type 23, type 31 and types 13 through 18 take their title from GetItemTitle applied to
          // the text column.
          if (  ( type == 23 ) ||
                ( type == 31 ) ||
                ( ( type >= 13 ) && ( type <= 18 ) )  )
          {
            ThisHTML = this.GetItemTitle( text, userHash, responseBodyArrayList );
          }
          else if ( ( type == 19 ) || ( type == 20 ) ||
                     ( type == 28 ) || ( type == 29 ) )
          {
            ThisHTML = this.GetModuleTitle( supplementalItemToUse, userHash, responseBodyArrayList );
          }
          else
          {
            ThisHTML = supplementalItemToUse;
          }

          // Markup is stripped from the title so it reads as plain text inside the sentence.
          ThisHTML = this.StripHtml( ThisHTML );
        }

        MyDataReader.Close();
      }

      // The period and spacing are added even when no event row was read, in which case the title
      // part is empty.
      ThisHTML = ThisHTML + ".<br />&nbsp;<br />";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      // The two cached lists run in parallel: the position of an event ID in the ID list is also
      // the position of its days-to-complete value in the deadline list. Both entries must already
      // be cached for this syllabus.
      ArrayList aList = (ArrayList)context.Cache["Syllabus" + SyllabusID + "DeadlineArrayList"];
      ArrayList eventIDList = (ArrayList)context.Cache["Syllabus" + SyllabusID + "EventEventIDArrayList"];
      int indexOfEvent = -1;
      bool found = false;
      // A linear search for EventID. The loop stops only when a match is found, so the event must
      // be in the cached ID list.
      while ( found == false )
      {
        indexOfEvent++;
        if ( (int)eventIDList[indexOfEvent] == EventID )
        {
          found = true;
        }
      }

      bool isThisASupplementalEvent = false;
      // An event counts as supplemental only when its type from the command is "19" and the event
      // row gave a non-empty Heading. Without a row, Heading stays empty and the special module
      // rules below are skipped.
      if ( ( EventTypeString.Equals( "19" ) ) && ( supplementalItemToUse.Length > 0 ) )
      {
        isThisASupplementalEvent = true;
      }

      Syllabus mySyllabus = new Syllabus();
      // A scheduledDate of -1 means the event has no date on this calendar. The deadline text and
      // the special module rules both test for that value.
      long scheduledDate = mySyllabus.getDateEventIsScheduled( EventID, SyllabusID, CalendarID, userHash, responseBodyArrayList );
      int daysToComplete = (int)aList[indexOfEvent];
      long viewerDeadline = 0;
      // Element 1 of the returned list is the module's cutoff date in milliseconds. The value -1
      // means no cutoff applies.
      ArrayList cutoffDateArrayList = this.getDueDateWindowBasedOnModulePropertiesForAnsweringThisEvent( EventID, System.Convert.ToInt32( StudentIDString ), CourseID, SyllabusID, userHash, responseBodyArrayList );
      long cutoffDate = (long)( cutoffDateArrayList[1] );
      // The deadline text is built only when the syllabus gives days to complete or a cutoff
      // exists. With zero days and no cutoff the whole block is skipped.
      if ( ( daysToComplete > 0 ) || ( cutoffDate != -1 ) )
      {
        ThisHTML = "<br />&nbsp;<br />" + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDeadlineBegin, userHash, responseBodyArrayList ) + daysToComplete;
        // Choosing the word: 1 (and 0, which reaches here only with a cutoff) takes the singular
        // day word, and 2 or more take the plural.
        if ( daysToComplete > 1 )
        {
          ThisHTML = ThisHTML + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDeadlineDayPlural, userHash, responseBodyArrayList );
        }
        else
        {
          ThisHTML = ThisHTML + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDeadlineDayWord, userHash, responseBodyArrayList );
        }

        ThisHTML = ThisHTML + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDeadlineEnd, userHash, responseBodyArrayList );

        // A cutoff wins over the day count. The sentence built above is replaced by one naming the
        // cutoff date, and starttime and stoptime are left untouched.
        if ( cutoffDate != -1 )
        {
          viewerDeadline = cutoffDate;
          ThisHTML = "<br>" + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDeadlineBegin, userHash, responseBodyArrayList ) + this.SerfDateString( true, userHash, viewerDeadline, false, true, true, false, false ) + ".";
        }
        else
        {
          if ( scheduledDate != -1 )
          {
            // The deadline is the last minute of the final allowed day. For example, with a
            // scheduledDate at the start of day D and 2 days to complete: D + 3 * 86,400,000 -
            // 60,000 gives 23:59 on day D + 2.
            long scheduledDeadline = scheduledDate + ( ( daysToComplete + 1 ) * millisecondsPerDay ) - (60*1000); // 60,000 ms is one minute
            // The shift values are read from the user's zone only when one is set. Otherwise they
            // stay 0 and the dates below are shown unshifted.
            if ( userHashTimeZoneNumber != 0 )
            {
              displayedTimeShiftHourValue = dtz.getHourValueShifter();
              displayedTimeShiftMinuteValue = dtz.getMinuteValueShifter();
            }
            
            // Only the viewer copy is shifted, by hours * 3,600,000 and minutes * 60,000 ms. The
            // unshifted scheduledDate is what goes into starttime.
            long viewerScheduledDate = scheduledDate;
            if ( displayedTimeShiftHourValue != 0 )
            {
              viewerScheduledDate = viewerScheduledDate + ( displayedTimeShiftHourValue * 3600000);
            }

            if ( displayedTimeShiftMinuteValue != 0 )
            {
              viewerScheduledDate = viewerScheduledDate + ( displayedTimeShiftMinuteValue * 60000);
            }

            JavaDate viewerDisplayedStartDate = new JavaDate( viewerScheduledDate );
            int sdYear = viewerDisplayedStartDate.getYear();
            int sdMonth = viewerDisplayedStartDate.getMonth();
            int sdDate = viewerDisplayedStartDate.getDate();

            // The displayed deadline repeats the scheduledDeadline arithmetic on the shifted
            // start. The round trip through JavaDate gives the value passed to SerfDateString.
            viewerDeadline = viewerScheduledDate + ( daysToComplete + 1 ) * millisecondsPerDay - (60*1000/* ms*/);
            JavaDate viewerDateUl = new JavaDate( viewerDeadline );
            viewerDeadline = viewerDateUl.getTime();

            ThisHTML = ThisHTML + "<br>" + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDueDateThereforeBegin, userHash, responseBodyArrayList ) + this.SerfDateString( false, userHash, viewerDeadline, false, false, false, false, false ) + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusDueDateThereforeEnd, userHash, responseBodyArrayList );

            // The shifted start and deadline replace the fallback dates, so the dropdowns default
            // to this syllabus window when no stored schedule overrides it.
            viewerDateStart = viewerDisplayedStartDate;
            viewerDateStop = viewerDateUl;

            startYear = viewerDateStart.getYear() + 1900;
            stopYear = viewerDateStop.getYear() + 1900;
            startMonth = viewerDateStart.getMonth();
            stopMonth = viewerDateStop.getMonth();
            startDate = viewerDateStart.getDate();
            stopDate = viewerDateStop.getDate();
            startHour = viewerDateStart.getHours();
            stopHour = viewerDateStop.getHours();
            startMinute = viewerDateStart.getMinutes();
            stopMinute = viewerDateStop.getMinutes();
            singleDateExam = true;

            // starttime and stoptime hold the unshifted millisecond values as strings. The display
            // block later parses them and applies the zone shift a single time.
            starttime = scheduledDate.ToString();
            stoptime = scheduledDeadline.ToString();
          }
          else
          {
            // With days to complete but no calendar date, the text says there is no due date, and
            // starttime stays empty.
            ThisHTML = ThisHTML + " " + this.GetTranslatedOrDefaultText( c.TRANS_SyllabusNoDueDate, userHash, responseBodyArrayList );
          }
        }

        ThisHTML = ThisHTML + "<br />&nbsp;<br />";
        // A supplemental event with no cutoff skips this text, because the module rules below
        // print their own sentences for it.
        if ( ( !isThisASupplementalEvent ) || ( cutoffDate == -1 ) )
        {
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );
        }
      }

      // Special case code.
      // (8/24/2010) The syllabus settings might be overruled by special settings that the
      //   instructor makes for a module with separate days to complete the downloading, answering questions,
      //   and uploading parts. So process the rules first, then check the specialized new settings for differences. 
      if ( isThisASupplementalEvent && ( cutoffDate == -1 ) )
      {
        // The event Heading is read as the module code whose download, answer and upload rules are
        // looked up next.
        int moduleCode = System.Convert.ToInt32( supplementalItemToUse );

        // Ahead and delay days both follow the same code: -1 means the same day as scheduled, a
        // positive number means that many days, and 0 means any time.
        int delayProductionDays = GetDelayDaysOfModule( moduleCode, userHash, responseBodyArrayList ); // In days of 24 hours each.
        int aheadProductionDays = GetAheadDaysOfModule( moduleCode, userHash, responseBodyArrayList ); // In days of 24 hours each.
        long productionStartTime = GetStartTimeOfModule( moduleCode, userHash, responseBodyArrayList );
        long productionStopTime = GetStopTimeOfModule( moduleCode, userHash, responseBodyArrayList );

        // Both window ends start at scheduledDate. When scheduledDate is -1, none of the branches
        // below change them.
        long dayOratorBegin = scheduledDate;
        long dayOratorEnd = scheduledDate;

        if ( ( scheduledDate != -1 ) && ( aheadProductionDays == -1 ) )
        {
          ThisHTML = "The syllabus indicates that the student must begin this exam<br>the same day it is scheduled on the course calendar.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          dayOratorBegin = scheduledDate;
        }
        else if ( ( scheduledDate != -1 ) && ( aheadProductionDays > 0 ) )
        {
          ThisHTML = "The syllabus indicates that the student may begin this exam as many as " + aheadProductionDays + " day";
          if ( aheadProductionDays > 1 )
            ThisHTML = ThisHTML + "s";

          ThisHTML = ThisHTML + "<br>ahead of when it is scheduled on the course calendar.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // The earliest start moves back by one more day than the stated count. For example, 2
          // ahead days from day D gives D - 3 * 86,400,000.
          dayOratorBegin = scheduledDate - ( millisecondsPerDay * ( aheadProductionDays + 1 ) );
        }
        else if ( ( scheduledDate != -1 ) && ( aheadProductionDays == 0 ) ) // Any Time
        {
          ThisHTML = "The syllabus indicates that the student may begin this exam any time.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // 0 stands for an open start. It is also checked below to skip time zone shifting and
          // the end-of-day adjustment.
          dayOratorBegin = 0;
        }

        if ( ( scheduledDate != -1 ) && ( delayProductionDays == -1 ) )
        {
          ThisHTML = "The syllabus indicates that the student must complete this exam<br>the same day it is scheduled on the course calendar.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // Same-day completion ends at 23:59 of the scheduled day: scheduledDate + 86,400,000 -
          // 60,000.
          dayOratorEnd = scheduledDate + millisecondsPerDay - (60*1000/* ms*/);
        }
        else if ( ( scheduledDate != -1 ) && ( delayProductionDays > 0 ) )
        {
          ThisHTML = "The syllabus indicates that the student must complete this exam<br>within " + delayProductionDays + " day";
          if ( delayProductionDays > 1 )
            ThisHTML = ThisHTML + "s";

          ThisHTML = ThisHTML + " of when it is scheduled on the course calendar.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // For example, with 3 delay days the end is scheduledDate + 4 * 86,400,000 - 60,000,
          // which is 23:59 three days after the scheduled day when scheduledDate starts its day.
          dayOratorEnd = scheduledDate + ( millisecondsPerDay * ( delayProductionDays + 1 ) ) - (60*1000/* ms*/);
        }
        else if ( ( scheduledDate != -1 ) && ( delayProductionDays == 0 ) ) // Any Time
        {
          ThisHTML = "The syllabus indicates that the student may complete this exam any time.<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // 0 stands for an open end, matching the open start above.
          dayOratorEnd = 0;
        }

        // The module window replaces starttime and stoptime only when at least one side is
        // limited. When both sides are "any time", any earlier syllabus values stay in place.
        if ( ( scheduledDate != -1 ) && ( ( delayProductionDays == -1 ) || ( aheadProductionDays == -1 ) || ( delayProductionDays > 0 ) || ( aheadProductionDays > 0 ) ) )
        {
          starttime = dayOratorBegin.ToString();
          stoptime = dayOratorEnd.ToString();
        }

        // Daily production hours apply only when both the start and the stop time are set. They
        // then override the day window computed above.
        if ( ( productionStartTime != -1 ) && ( productionStopTime != -1 ) )
        {
          ThisHTML = "The syllabus indicates that this exam will be available<br>only from " + DisplayHourMinute( userHash, productionStartTime ) + " to " + DisplayHourMinute( userHash, productionStopTime ) + ".<br />&nbsp;<br />";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

          // Adjust for the limits of this day's production time.
          // Example: This exam can be completed any time within the next week, but it must be uploaded before 11am tomorrow morning.
          //          You think it's 10:15pm tonight, so 10 hours and 15 minutes are left include in tomorrow's production time.
          long productionOratorBegin = ( dayOratorBegin ) + productionStartTime * 1000;
          // Start and stop times are counted in seconds, hence the * 1000. For an end of 23:59 on
          // the last day, subtracting 86,400,000 - 60,000 pulls it back to that day's start before
          // the stop time is added. For example, a same-day end becomes scheduledDate +
          // productionStopTime * 1000.
          long productionOratorEnd = ( dayOratorEnd ) + productionStopTime * 1000;
          // An open end of 0 skips the pull-back, so it becomes just the stop time in
          // milliseconds.
          if ( dayOratorEnd != 0 )
            productionOratorEnd -= (millisecondsPerDay - (60*1000/* ms*/) );

          if ( userHashTimeZoneNumber != 0 )
          {
            displayedTimeShiftHourValue = dtz.getHourValueShifter();
            displayedTimeShiftMinuteValue = dtz.getMinuteValueShifter();
          }
          
          // Open ends (0) are left unshifted. Only real dates get the hour and minute offsets.
          if ( displayedTimeShiftHourValue != 0 )
          {
            if ( dayOratorBegin != 0 )
              productionOratorBegin = productionOratorBegin + ( displayedTimeShiftHourValue * 3600000);

            if ( dayOratorEnd != 0 )
              productionOratorEnd = productionOratorEnd + ( displayedTimeShiftHourValue * 3600000);
          }

          if ( displayedTimeShiftMinuteValue != 0 )
          {
            if ( dayOratorBegin != 0 )
              productionOratorBegin = productionOratorBegin + ( displayedTimeShiftMinuteValue * 60000);

            if ( dayOratorEnd != 0 )
              productionOratorEnd = productionOratorEnd + ( displayedTimeShiftMinuteValue * 60000);
          }

          starttime = productionOratorBegin.ToString();
          stoptime = productionOratorEnd.ToString();
        }
      }
      // End of special code.

      // If the instructor previously had scheduled a specific time, that schedule should appear as "default value" in the viewerDate controls.
      bool allStudents = false;
      // A schedule stored for this one student takes priority over everything computed above.
      statement = "select Setting1, Setting2 from ModuleProperties where PropertyCode = " + c.MODULE_PROPERTY_SCHEDULE_FOR_ONE_STUDENT + " and CourseID = " + CourseIDString + " and SyllabusID = " + SyllabusIDString + " and EventID = " + EventIDString + " and UserID = " + StudentIDString;
      MyDataReader = this.SubmitSqlExecuteReader( statement, true, userHash );
      if ( MyDataReader != null )
      {
        if ( MyDataReader.Read() == true )
        {
          starttime = (string)MyDataReader["Setting1"];
          stoptime = (string)MyDataReader["Setting2"];
          // Despite its name, allStudents becomes true when the per-student row is found, and that
          // skips the class-wide lookup below.
          allStudents = true;
        }

        MyDataReader.Close();
      }

      if ( allStudents == false )
      {
        // The class-wide row has no UserID condition. When found, it clears singleDateExam so that
        // "Whole Class" is preselected.
        statement = "select Setting1, Setting2 from ModuleProperties where PropertyCode = " + c.MODULE_PROPERTY_SCHEDULE_FOR_ALL_STUDENTS + " and CourseID = " + CourseIDString + " and SyllabusID = " + SyllabusIDString + " and EventID = " + EventIDString;
        MyDataReader = this.SubmitSqlExecuteReader( statement, true, userHash );
        if ( MyDataReader != null )
        {
          if ( MyDataReader.Read() == true )
          {
            starttime = (string)MyDataReader["Setting1"];
            stoptime = (string)MyDataReader["Setting2"];
            singleDateExam = false;
          }

          MyDataReader.Close();
        }
      }

      // The shifts are cleared so that a user with zone number 0 sees the stored times unshifted,
      // whatever the blocks above did.
      displayedTimeShiftHourValue = 0;
      displayedTimeShiftMinuteValue = 0;

      // An empty starttime means no rule or stored row gave a window. The fallback dates then stay
      // in the dropdowns, and the page says there is no limit.
      if ( starttime.Equals( "" ) == false )
      {
        // Stored settings are millisecond counts kept as strings. stoptime is assumed to be set
        // whenever starttime is.
        long millisecondsTimeStart = System.Convert.ToInt64( starttime );
        long millisecondsTimeStop = System.Convert.ToInt64( stoptime );
        viewerDateStart = new JavaDate( millisecondsTimeStart );
        viewerDateStop = new JavaDate( millisecondsTimeStop );

        // A value of 0 marks an open side, so no "currently scheduled" sentence is written for it.
        if ( millisecondsTimeStart != 0 )
        {
          ThisHTML = "<br />&nbsp;<br />The currently scheduled start time is " + SerfDateString( true, userHash, viewerDateStart.getTime(), false, true, true, false, false ) + ".";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, false, responseBodyArrayList );
        }

        if ( millisecondsTimeStop != 0 )
        {
          ThisHTML = "<br />&nbsp;<br />The currently scheduled stop time is " + SerfDateString( true, userHash, viewerDateStop.getTime(), false, true, true, false, false ) + ".";
          this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, false, responseBodyArrayList );
        }

        // Adjust for display time zone differences.
        long viewerDisplayedStartDate = millisecondsTimeStart;
        long viewerDisplayedStopDate = millisecondsTimeStop;
        if ( userHashTimeZoneNumber != 0 )
        {
          displayedTimeShiftHourValue = dtz.getHourValueShifter();
          displayedTimeShiftMinuteValue = dtz.getMinuteValueShifter();
        }
        
        if ( displayedTimeShiftHourValue != 0 )
        {
          viewerDisplayedStartDate = viewerDisplayedStartDate + ( displayedTimeShiftHourValue * 3600000);
          viewerDisplayedStopDate = viewerDisplayedStopDate + ( displayedTimeShiftHourValue * 3600000);
        }

        if ( displayedTimeShiftMinuteValue != 0 )
        {
          viewerDisplayedStartDate = viewerDisplayedStartDate + ( displayedTimeShiftMinuteValue * 60000);
          viewerDisplayedStopDate = viewerDisplayedStopDate + ( displayedTimeShiftMinuteValue * 60000);
        }

        viewerDateStart = new JavaDate( viewerDisplayedStartDate );
        startYear = viewerDateStart.getYear() + 1900;
        startMonth = viewerDateStart.getMonth();
        startDate = viewerDateStart.getDate();
        startHour = viewerDateStart.getHours();
        startMinute = viewerDateStart.getMinutes();

        viewerDateStop = new JavaDate( viewerDisplayedStopDate );
        stopYear = viewerDateStop.getYear() + 1900;
        stopMonth = viewerDateStop.getMonth();
        stopDate = viewerDateStop.getDate();
        stopHour = viewerDateStop.getHours();
        stopMinute = viewerDateStop.getMinutes();

        ThisHTML = "<br />&nbsp;<br />If you want to change the deadlines, use these controls to adjust the dates.";
        this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );
      }
      else
      {
        ThisHTML = "<br />&nbsp;<br />At the moment, the student can do this any time";
        this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

        ThisHTML = "because there is no schedule or time limit.";
        this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );
      }

      // The zone's shift values are loaded again here because the hour and minute dropdowns below
      // need them to convert their posted values.
      if ( userHashTimeZoneNumber != 0 )
      {
        ThisHTML = "These times are displayed in " + dtz.getBriefDisplayName() + ".";
        this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );
        displayedTimeShiftHourValue = dtz.getHourValueShifter();
        displayedTimeShiftMinuteValue = dtz.getMinuteValueShifter();
      }

      bool isSelected = false;

      ThisHTML = "<center><table><tr><td align=right>Start:</td><td>";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, false, responseBodyArrayList );
      this.BeginHtmlDropdownMenu( "BeginYear", 1, responseBodyArrayList );
      // Years run from 2010 through next year. A start year outside that range leaves no option
      // preselected.
      for ( int counter = 2010, counter2 = 0; counter <= DateTime.Now.Year + 1; counter++ )
      {
        counter2 = counter;
        isSelected = false;
        if ( startYear == counter )
          isSelected = true;
        this.AppendHtmlDropdownMenu( counter2.ToString(), counter2.ToString(), isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      // Option values are zero-based month numbers, matching getMonth, while the labels show month
      // names.
      this.BeginHtmlDropdownMenu( "BeginMonth", 1, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 0 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "0", "January", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 1 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "1", "February", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 2 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "2", "March", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 3 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "3", "April", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 4 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "4", "May", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 5 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "5", "June", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 6 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "6", "July", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 7 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "7", "August", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 8 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "8", "September", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 9 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "9", "October", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 10 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "10", "November", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( startMonth == 11 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "11", "December", isSelected, responseBodyArrayList );
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.BeginHtmlDropdownMenu( "BeginDate", 1, responseBodyArrayList );
      // Days 1 to 31 are offered for every month. The chosen day is not checked against the
      // month's length here.
      for ( int counter = 1, counter2 = 0; counter <= 31; counter++ )
      {
        counter2 = counter;
        isSelected = false;
        if ( startDate == counter )
          isSelected = true;
        this.AppendHtmlDropdownMenu( counter2.ToString(), counter2.ToString(), isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList );
      this.BeginHtmlDropdownMenu( "BeginHour", 1, responseBodyArrayList );
      // Each hour label shows the viewer's local hour, while the posted value subtracts the zone's
      // hour shift. For example, with a shift of 2, the label 10 posts 8, and the label 0 posts
      // -2.
      for ( int counter = 0, temp; counter <= 23; counter++ )
      {
        isSelected = false;
        temp = counter;
        if ( temp == startHour )
          isSelected = true;
        ThisHTML = temp.ToString();
        temp -= displayedTimeShiftHourValue;
        this.AppendHtmlDropdownMenu( temp.ToString(), ThisHTML, isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList );
      this.BeginHtmlDropdownMenu( "BeginMinute", 1, responseBodyArrayList );
      // Minutes work like hours. The label shows the local minute, and the value posted is minus
      // the zone's minute shift.
      for ( int counter = 0, temp; counter <= 59; counter++ )
      {
        isSelected = false;
        temp = counter;
        if ( temp == startMinute )
          isSelected = true;
        ThisHTML = temp.ToString();
        temp -= displayedTimeShiftMinuteValue;
        this.AppendHtmlDropdownMenu( temp.ToString(), ThisHTML, isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      ThisHTML = "</td></tr><tr><td align=right>Stop:</td><td>";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, false, responseBodyArrayList );
      // The stop controls mirror the start controls, using the stop date's parts.
      this.BeginHtmlDropdownMenu( "EndYear", 1, responseBodyArrayList );
      for ( int counter = 2010, counter2 = 0; counter <= DateTime.Now.Year + 1; counter++ )
      {
        counter2 = counter;
        isSelected = false;
        if ( stopYear == counter )
          isSelected = true;
        this.AppendHtmlDropdownMenu( counter2.ToString(), counter2.ToString(), isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.BeginHtmlDropdownMenu( "EndMonth", 1, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 0 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "0", "January", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 1 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "1", "February", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 2 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "2", "March", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 3 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "3", "April", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 4 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "4", "May", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 5 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "5", "June", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 6 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "6", "July", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 7 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "7", "August", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 8 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "8", "September", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 9 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "9", "October", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 10 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "10", "November", isSelected, responseBodyArrayList );
      isSelected = false;
      if ( stopMonth == 11 )
        isSelected = true;
      this.AppendHtmlDropdownMenu( "11", "December", isSelected, responseBodyArrayList );
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.BeginHtmlDropdownMenu( "EndDate", 1, responseBodyArrayList );
      for ( int counter = 1, counter2 = 0; counter <= 31; counter++ )
      {
        counter2 = counter;
        isSelected = false;
        if ( stopDate == counter )
          isSelected = true;
        this.AppendHtmlDropdownMenu( counter2.ToString(), counter2.ToString(), isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList );
      this.BeginHtmlDropdownMenu( "EndHour", 1, responseBodyArrayList );
      // As with the start hour, the label is local and the value has the hour shift removed.
      for ( int counter = 0, temp; counter <= 23; counter++ )
      {
        isSelected = false;
        temp = counter;
        if ( temp == stopHour )
          isSelected = true;
        ThisHTML = temp.ToString();
        temp -= displayedTimeShiftHourValue;
        this.AppendHtmlDropdownMenu( temp.ToString(), ThisHTML, isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList );
      this.BeginHtmlDropdownMenu( "EndMinute", 1, responseBodyArrayList );
      // As with the start minute, the label is local and the value has the minute shift removed.
      for ( int counter = 0, temp; counter <= 59; counter++ )
      {
        isSelected = false;
        temp = counter;
        if ( temp == stopMinute )
          isSelected = true;
        ThisHTML = temp.ToString();
        temp -= displayedTimeShiftMinuteValue;
        this.AppendHtmlDropdownMenu( temp.ToString(), ThisHTML, isSelected, responseBodyArrayList );
      }
      this.ConcludeHtmlDropdownMenu( responseBodyArrayList );

      ThisHTML = "</td></tr></table></center>";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, false, responseBodyArrayList );

      ThisHTML = "Do you want this schedule to apply to this one student individually,";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      ThisHTML = "or do you want these dates to apply to the class as a whole?";
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, ThisHTML, true, responseBodyArrayList );

      // Both radio buttons share the name "Individual". Value 1 means this student only and value
      // 2 means the whole class, and exactly one is preselected from singleDateExam.
      isSelected = false;
      if ( singleDateExam == true )
        isSelected = true;
      this.AppendHtmlRadioButton( "Individual", "1", isSelected, "Individual", responseBodyArrayList );
      isSelected = false;
      if ( singleDateExam == false )
        isSelected = true;
      this.AppendHtmlRadioButton( "Individual", "2", isSelected, "Whole Class", responseBodyArrayList );

      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "Click the Schedule button to make this take effect", true, responseBodyArrayList );
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, "and show you all of the schedules for this assignment.", true, responseBodyArrayList );

      // These fields carry the parsed IDs and the launch code to the scheduleAssignment post.
      // CourseID is the number parsed from the command.
      this.AppendHtmlField( null, 3, "CourseID", CourseID.ToString(), 0, 0, false, responseBodyArrayList );
      this.AppendHtmlField( null, 3, "EventID", EventIDString, 0, 0, false, responseBodyArrayList );
      this.AppendHtmlField( null, 3, "EventType", EventTypeString, 0, 0, false, responseBodyArrayList );
      this.AppendHtmlField( null, 3, "StudentID", StudentIDString, 0, 0, false, responseBodyArrayList );
      this.AppendHtmlField( null, 3, "SyllabusID", SyllabusIDString, 0, 0, false, responseBodyArrayList );
      this.AppendHtmlField( null, 3, "LaunchedFromCode", launchedFromCode, 0, 0, false, responseBodyArrayList );

      this.AppendHtmlTransparentSpacer( 4, userHash, responseBodyArrayList );
      this.AppendHtmlSubmitButton( "Schedule", false, responseBodyArrayList );
      this.AppendHtmlTransparentSpacer( 4, userHash, responseBodyArrayList );

      // The footer links chosen by launch path close the frame. A launch code other than 1 or 2
      // leaves EndHTML empty.
      this.AppendHtmlText( "", c.SCREENTEXTCOLOR, userHash, EndHTML, true, responseBodyArrayList );

      this.ConcludeHtmlGenericFieldFrame( true, responseBodyArrayList );
      this.ConcludeHtmlForm( true, responseBodyArrayList );
      this.AppendHtmlTransparentSpacer( 7, userHash, responseBodyArrayList );
      // The user's options menu is appended after the form, outside the field frame.
      this.AppendHtmlOptionsForUserTypeAndLevel( true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList );
    } // displayAssignmentSchedulingForm()
  }
}
