/*
 * Renders the View Submission Statistics screen as HTML appended to responseBodyArrayList, which
 * the caller owns and sends after this method returns. The form posts back to the
 * viewSubmissionStatistics address. It offers start and stop date-times built from dropdown menus,
 * three menus filled from the Courses and Users tables, six keyword fields and a Report button.
 * Default selections come from two JavaDate values, with the start year set one lower than the
 * stop year. Hour and minute option values are shifted by the user's time zone while their labels
 * are not, and users at level 3 or 4 get menus narrowed by SQL where clauses built from their ID
 * and course.
 */
using System.Web;
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Mail; 

namespace Serf
{
  public partial class Records : Utility
  {
    /***************************************************************************/
    // Complex methods (public)
    /***************************************************************************/

    // Screen: View Submission Statistics
    //
    // Monitor/Instructor Server Request:
    // BeginYear: EndYear: BeginMonth: EndMonth: BeginDate: EndDate: BeginHour: 
    // EndHour: BeginMinute: EndMinute: CourseID: InstructorID: Prefix: Suffix:
    // Section: Term: Title: Assignment: StudentID:
    public void DisplayViewSubmissionStatisticsForm (Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // Get userHash variables
      int nUserID = (int)userHash["ID"];
      // Each cast throws if its key is missing from userHash or holds something other than a boxed
      // int.
      int nUserType = (int)userHash["Type"];
      int nUserLevel = (int)userHash["Level"];
      int nUserCourse = (int)userHash["Course"];

      // sResponse is a scratch string, reused first for the time zone notice and then for every
      // hour and minute option label.
      string sResponse = "";
      
      // Every control appended between here and ConcludeHtmlForm below belongs to this post.
      BeginHtmlForm ("post", true, c.sMyIPAddress+"/Default.aspx?viewSubmissionStatistics", responseBodyArrayList);
      string sScreenTitle = "View Submission Statistics";
      AppendHtmlHeading (sScreenTitle, true, false, 2, userHash, responseBodyArrayList);
      // Everything up to ConcludeHtmlGenericFieldFrame sits inside this frame, which must close
      // before the form does, as it does at the end of the method.
      BeginHtmlGenericFieldFrame (true, "", 7, userHash, responseBodyArrayList);
      
      // Both dates are constructed the same way, so the start and stop defaults match except for
      // the start year, which is lowered by one below, giving a default window of one year.
      JavaDate currentTimeDate = new JavaDate(); 
      JavaDate weekAgoDate = new JavaDate();
      // getYear is offset by 1900 to give a full year, and getMonth is treated as zero-based,
      // matching the 0 to 11 values of the month menus.
      int nBeginYear = currentTimeDate.getYear() + 1900;
      nBeginYear--;
      int nEndYear = weekAgoDate.getYear() + 1900;
      int nBeginMonth = currentTimeDate.getMonth();
      int nEndMonth = weekAgoDate.getMonth();
      int nBeginDate = currentTimeDate.getDate();
      int nEndDate = weekAgoDate.getDate();
      int nBeginHour = currentTimeDate.getHours(); 
      int nEndHour = weekAgoDate.getHours();
      int nBeginMinute = currentTimeDate.getMinutes(); 
      int nEndMinute = weekAgoDate.getMinutes();
      bool bSelected = false; 
      int nShifterHour = 0;
      int nShifterMinute = 0; 
      int nTimeZone = (int)userHash["TimeZone"]; 
      TimeZone tzObj = new TimeZone (nTimeZone); 
      // A zone value of 0 leaves both shifters at 0 and prints no notice, so every hour and minute
      // option posts the same number it shows.
      if (nTimeZone != 0) 
      { 
        sResponse = "These times are displayed in " + tzObj.getBriefDisplayName() + "."; 
        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sResponse, true, responseBodyArrayList); 
        // The shifters are subtracted from each hour and minute option value below, turning the
        // label the user sees into the value the server receives.
        nShifterHour = tzObj.getHourValueShifter(); 
        nShifterMinute = tzObj.getMinuteValueShifter(); 
      }

      // Start DateTime
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Start:", false, responseBodyArrayList);
      // 2000 through next year are offered.
      BeginHtmlDropdownMenu ("BeginYear", 1, responseBodyArrayList);
      int nIndex = 0;
      // The range grows with the server clock, running from 2000 through the year after
      // DateTime.Now.Year. If the default year falls outside it, no option is marked selected.
      for (int i = 2000; i <= DateTime.Now.Year + 1; i++) 
      { 
        nIndex = i; 
        bSelected = false;
        if (nBeginYear == i)
          bSelected = true;
        AppendHtmlDropdownMenu (nIndex.ToString(), nIndex.ToString(), bSelected, responseBodyArrayList);
      }   
      ConcludeHtmlDropdownMenu (responseBodyArrayList);    
      // Month options post 0 for January through 11 for December, and the one equal to the
      // JavaDate month is preselected.
      BeginHtmlDropdownMenu ("BeginMonth", 1, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 0)
        bSelected = true;
      AppendHtmlDropdownMenu ("0", "January", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 1)
        bSelected = true;
      AppendHtmlDropdownMenu ("1", "February", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 2)
        bSelected = true;
      AppendHtmlDropdownMenu ("2", "March", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 3)
        bSelected = true;
      AppendHtmlDropdownMenu ("3", "April", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 4)
        bSelected = true;
      AppendHtmlDropdownMenu ("4", "May", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 5)
        bSelected = true;
      AppendHtmlDropdownMenu ("5", "June", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 6)
        bSelected = true;
      AppendHtmlDropdownMenu ("6", "July", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 7)
        bSelected = true;
      AppendHtmlDropdownMenu ("7", "August", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 8)
        bSelected = true;
      AppendHtmlDropdownMenu ("8", "September", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 9)
        bSelected = true;
      AppendHtmlDropdownMenu ("9", "October", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 10)
        bSelected = true;
      AppendHtmlDropdownMenu ("10", "November", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nBeginMonth == 11)
        bSelected = true;
      AppendHtmlDropdownMenu ("11", "December", bSelected, responseBodyArrayList);
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      BeginHtmlDropdownMenu ("BeginDate", 1, responseBodyArrayList);
      // Days 1 to 31 are offered for every month, so the form itself allows combinations such as
      // February 31.
      for (int i = 1; i <= 31; i++) 
      { 
        nIndex = i; 
        bSelected = false;
        if (nBeginDate == i)
          bSelected = true;
        AppendHtmlDropdownMenu (nIndex.ToString(), nIndex.ToString(), bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);    
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
      BeginHtmlDropdownMenu ("BeginHour", 1, responseBodyArrayList);
      // Preselection compares the raw loop hour with nBeginHour before the shift, so the default
      // stays on the JavaDate hour whatever the time zone.
      for (int i = 0; i <= 23; i++) 
      {
        bSelected = false; 
        nIndex = i;
        if (nIndex == nBeginHour)
          bSelected = true;
        sResponse = nIndex.ToString();
        // Worked case: with an hour shifter of 5, the option labelled 10 posts 5. With a shifter
        // of 0, label and value match.
        nIndex = nIndex - nShifterHour; 
        AppendHtmlDropdownMenu (nIndex.ToString(), sResponse, bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
      BeginHtmlDropdownMenu ("BeginMinute", 1, responseBodyArrayList);
      for (int i = 0; i <= 59; i++) 
      {
        bSelected = false; nIndex = i;
        if (nIndex == nBeginMinute)
          bSelected = true;
        sResponse = nIndex.ToString();
        // Minutes shift the same way, so a minute shifter of 30 makes the option labelled 45 post
        // 15.
        nIndex = nIndex - nShifterMinute; 
        AppendHtmlDropdownMenu (nIndex.ToString(), sResponse, bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      AppendHtmlTransparentSpacer (2, userHash, responseBodyArrayList); 
      
      // Stop DateTime
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "<br />Stop:", false, responseBodyArrayList);
      // The stop menus repeat the start menus one for one, differing only in their End-prefixed
      // names and in taking their defaults from the second JavaDate.
      BeginHtmlDropdownMenu ("EndYear", 1, responseBodyArrayList);
      nIndex = 0;
      for (int i = 2000; i <= DateTime.Now.Year + 1; i++) 
      { 
        nIndex = i; 
        bSelected = false;
        if (nEndYear == i)
          bSelected = true;
        AppendHtmlDropdownMenu (nIndex.ToString(), nIndex.ToString(), bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);   
      BeginHtmlDropdownMenu ("EndMonth", 1, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 0)
        bSelected = true;
      AppendHtmlDropdownMenu ("0", "January", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 1)
        bSelected = true;
      AppendHtmlDropdownMenu ("1", "February", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 2)
        bSelected = true;
      AppendHtmlDropdownMenu ("2", "March", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 3)
        bSelected = true;
      AppendHtmlDropdownMenu ("3", "April", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 4)
        bSelected = true;
      AppendHtmlDropdownMenu ("4", "May", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 5)
        bSelected = true;
      AppendHtmlDropdownMenu ("5", "June", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 6)
        bSelected = true;
      AppendHtmlDropdownMenu ("6", "July", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 7)
        bSelected = true;
      AppendHtmlDropdownMenu ("7", "August", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 8)
        bSelected = true;
      AppendHtmlDropdownMenu ("8", "September", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 9)
        bSelected = true;
      AppendHtmlDropdownMenu ("9", "October", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 10)
        bSelected = true;
      AppendHtmlDropdownMenu ("10", "November", bSelected, responseBodyArrayList);
      bSelected = false;
      if (nEndMonth == 11)
        bSelected = true;
      AppendHtmlDropdownMenu ("11", "December", bSelected, responseBodyArrayList);
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      BeginHtmlDropdownMenu ("EndDate", 1, responseBodyArrayList);
      for (int i = 1; i <= 31; i++) 
      { 
        nIndex = i;
        bSelected = false;
        if (nEndDate == i)
          bSelected = true;
        AppendHtmlDropdownMenu (nIndex.ToString(), nIndex.ToString(), bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);       
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;&nbsp;", false, responseBodyArrayList);
      BeginHtmlDropdownMenu ("EndHour", 1, responseBodyArrayList);
      for (int i = 0; i <= 23; i++) 
      {
        bSelected = false; nIndex = i;
        if (nIndex == nEndHour)
          bSelected = true;
        sResponse = nIndex.ToString();
        nIndex = nIndex - nShifterHour; 
        AppendHtmlDropdownMenu (nIndex.ToString(), sResponse, bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, ":", false, responseBodyArrayList);
      BeginHtmlDropdownMenu ("EndMinute", 1, responseBodyArrayList);
      for (int i = 0; i <= 59; i++) 
      {
        bSelected = false; nIndex = i;
        if (nIndex == nEndMinute)
          bSelected = true; 
        sResponse = nIndex.ToString();
        nIndex = nIndex - nShifterMinute;
        AppendHtmlDropdownMenu (nIndex.ToString(), sResponse, bSelected, responseBodyArrayList);
      }  
      ConcludeHtmlDropdownMenu (responseBodyArrayList);
      AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);     
      
      // CourseID Menu
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use the menu to see statistics for a specific course:", true, responseBodyArrayList);
      // An empty clause is passed for every level other than 3 or 4.
      string sWhereClause = ""; 
      // For levels 3 and 4 the course list keeps rows whose InstructorID is the user, a team
      // teacher of the user's course, or the instructor listed for that course. The user's ID and
      // course number are concatenated into the SQL text.
      if (nUserLevel == 3 || nUserLevel == 3 || nUserLevel == 4 || 
          nUserLevel == 4)
        sWhereClause = 
          "(InstructorID = "+nUserID+") or InstructorID in (Select InstructorID from TeamTeaching where CourseID = "+
          nUserCourse+") or InstructorID in (Select InstructorID from Courses where CourseID = "+nUserCourse+")";      
      // The All Courses entry carries value 0. Prefix, Suffix, Sect and Term are passed with '-'
      // and ': ' separators ahead of Title.
      AppendHtmlDropdownMenuFedFromTable ("CourseID", 1, "Courses", "All Courses", "0", 
        "CourseID", sWhereClause, "", "Prefix", "-", "Suffix", "-", "Sect", "-", "Term", ": ", "Title", 60, 
        userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList); 

      // InstructorID Menu
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use the menu to see statistics for specific instructor:", true, responseBodyArrayList);
      // Outside levels 3 and 4 this menu takes users whose UserType is below 5, while the student
      // menu takes UserType 5, so the two menus split the Users table at that value.
      sWhereClause = "UserType < 5";
      // Levels 3 and 4 instead see themselves and the instructors tied to their course through
      // TeamTeaching or Courses, the same three sources the course menu uses.
      if (nUserLevel == 3 || nUserLevel == 3 || nUserLevel == 4 || 
          nUserLevel == 4)
        sWhereClause = 
          "(UserID = "+nUserID+") or UserID in (Select InstructorID from TeamTeaching where CourseID = "+
          nUserCourse+") or UserID in (Select InstructorID from Courses where CourseID = "+nUserCourse+")";      
      // The instructor and student menus pass the same LastName, FirstName and SerfName columns
      // with the same separators, and each posts 0 for its All entry.
      AppendHtmlDropdownMenuFedFromTable ("InstructorID", 1, "Users", "All Instructors", "0", 
        "UserID", sWhereClause, "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60,
        userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);

      // StudentID Menu
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use the menu to see statistics for specific student:", true, responseBodyArrayList);
      sWhereClause = "UserType = 5";
      // Levels 3 and 4 see only users on the rosters of courses whose InstructorID is theirs. The
      // inner UserType = 5 test leaves out non-students on those rosters.
      if (nUserLevel == 3 || nUserLevel == 3 || nUserLevel == 4 || 
          nUserLevel == 4)
        sWhereClause = 
          "UserID in "+
          "(select UserID from Rosters where RosterID IN "+
          "(select RosterID from Courses where InstructorID = "+nUserID+") "+
          "and UserID IN (select UserID from Users where UserType = 5))"; 
      AppendHtmlDropdownMenuFedFromTable ("StudentID", 1, "Users", "All Students", "0", 
        "UserID", sWhereClause, "", "LastName", ", ", "FirstName", " -- ", "SerfName", "", "", "", "", 60,
        userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer (5, userHash, responseBodyArrayList);
      
      // Text fields      
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Use the fields to filter statistics by keywords:", true, responseBodyArrayList);
      AppendHtmlTransparentSpacer (2, userHash, responseBodyArrayList);
      // The keyword fields start with a null default and post as Prefix, Suffix, Section, Term,
      // Title and Assignment, the names in the request list above the method. Title and Assignment
      // take 20 where the others take 10.
      AppendHtmlField ("Prefix ", 1, "Prefix", null, 10, 0, true, responseBodyArrayList);
      AppendHtmlField ("Suffix ", 1, "Suffix", null, 10, 0, true, responseBodyArrayList);
      AppendHtmlField ("Section ", 1, "Section", null, 10, 0, true, responseBodyArrayList);
      AppendHtmlField ("Term ", 1, "Term", null, 10, 0, true, responseBodyArrayList);
      AppendHtmlTransparentSpacer (2, userHash, responseBodyArrayList); 
      AppendHtmlField ("Course Title ", 1, "Title", null, 20, 0, true, responseBodyArrayList);
      AppendHtmlField ("Assignment ", 1, "Assignment", null, 20, 0, true, responseBodyArrayList);  
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Click the Report button to view the submission statistics,", true, responseBodyArrayList);
      AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList); 

      // Button
      AppendHtmlSubmitButton ("Report", false, responseBodyArrayList); 
      
      // The frame is closed before the form, the reverse of the order in which they were opened,
      // so the nesting stays balanced.
      ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);   
      ConcludeHtmlForm (true, responseBodyArrayList);
      // The options block is appended after ConcludeHtmlForm, so it follows the Report button in
      // the response.
      AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);  
    }
  }
}
