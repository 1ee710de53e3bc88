/*
 * Builds the HTML forms an author uses to edit a syllabus: a menu for picking or creating exam,
 * strand, survey and diagnostic modules, a row of per-event edit links, and the form for inserting
 * a new event. Every method reads its session values from userHash and appends markup fragments to
 * responseBodyArrayList in the order they should appear. Each form is opened with BeginHtmlForm
 * and BeginHtmlGenericFieldFrame and closed with the matching Conclude calls, so those calls must
 * stay paired. The links and form actions carry commands such as InsertEvent42 or EditItem>42.7.5
 * back to Default.aspx. displayInsertEventForm reads the event number that follows InsertEvent out
 * of the session Command.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Collections;
using System.Net.Mail;

namespace Serf
{
    public partial class Syllabus : Utility
    {

// THESE METHODS DISPLAY SYLLABUS FORMS ================================================================================

        public void displayAuthorModuleMenu(Hashtable userHash,ArrayList responseBodyArrayList)
        {
            // Extract information from the current session
            int intUserID = (int)userHash["ID"];
            // The course number is used together with the user ID to widen each module list beyond
            // the author's own modules.
            int intCourseID = (int)userHash["Course"];
            // All four dropdowns below sit inside this one form, so a single Edit click posts
            // ExamID, StrandID, SurveyID and DiagnosticID together to editModule.
            BeginHtmlForm("post",true,c.sMyIPAddress+"/Default.aspx?editModule",responseBodyArrayList);            
            AppendHtmlHeading("Create or Edit a Module",true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Modules are sequences of one or more screens",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"that get presented as part of exams or tutorial strands.",true,responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // The create links are plain anchors rather than form fields, so following one leaves
            // this form without posting it.
            string sMessage = "";
            sMessage += "You can create a new ";
            sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateExam\">exam</a>, ";
            sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateStrand\">strand</a>, ";
            sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateSurvey\">survey</a>, or ";
            sMessage += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDiagnostic\">diagnostic assessment</a>,";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
            sMessage = "or use one of the following menus to choose an existing module to edit:";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,sMessage,true,responseBodyArrayList);
            // Exams
            string sWhereClause = "ModuleType = 1 and ((OwnerID = "+intUserID+") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "+intCourseID+") or OwnerID in (Select InstructorID from Courses where CourseID = "+intCourseID+"))";
            // The exam list lists modules of type 1 owned by the user, by any instructor listed in
            // TeamTeaching for this course, or by the instructor recorded for the course in
            // Courses. For example, user 7 in course 3 gives "ModuleType = 1 and ((OwnerID = 7) or
            // OwnerID in (Select InstructorID from TeamTeaching where CourseID = 3) or OwnerID in
            // (Select InstructorID from Courses where CourseID = 3))".
            AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
            // The same call shape is repeated for every module type. Only the field name, the
            // prompt, the where clause and the label prefix change; the default value is "0" in
            // each case.
            AppendHtmlDropdownMenuFedFromTable("ExamID",1,"ModuleIndex","Select an Exam to Edit","0","ModuleID",sWhereClause,"Exam ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            // Strands
            sWhereClause = "ModuleType = 2 and ((OwnerID = "+intUserID+") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "+intCourseID+") or OwnerID in (Select InstructorID from Courses where CourseID = "+intCourseID+"))";
            // Strands use the same ownership filter as exams, but with ModuleType 2.
            AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("StrandID",1,"ModuleIndex","Select a Strand to Edit","0","ModuleID",sWhereClause,"Strand ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            // Surveys
            sWhereClause = "ModuleType = 3 and ((OwnerID = "+intUserID+") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "+intCourseID+") or OwnerID in (Select InstructorID from Courses where CourseID = "+intCourseID+"))";
            // Surveys use ModuleType 3 with the same ownership filter.
            AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("SurveyID",1,"ModuleIndex","Select a Survey to Edit","0","ModuleID",sWhereClause,"Survey ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            // Diagnostics
            sWhereClause = "ModuleType = 4 and ((OwnerID = "+intUserID+") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "+intCourseID+") or OwnerID in (Select InstructorID from Courses where CourseID = "+intCourseID+"))";
            // Diagnostic assessments use ModuleType 4 with the same ownership filter.
            AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
            AppendHtmlDropdownMenuFedFromTable("DiagnosticID",1,"ModuleIndex","Select a Diagnostic Assessment to Edit","0","ModuleID",sWhereClause,"Assessment ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlTransparentSpacer(12,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Edit button to edit the module you selected.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Edit",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            // This runs after the form is concluded, so the user-type and level options are
            // rendered outside the posted form.
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
        }

        /// <summary>
        /// Emits one pipe-separated row of Insert, Edit, Move, Delete and Copy links for event
        /// iEvent, followed by Paste when a copied event is pending. Only the Edit link depends on
        /// iType; it also uses sTextItemID, sHeadingItemID and intSyllabusID.
        /// </summary>
        public void appendHtmlEditSyllabusControls(int iEvent,int iType,string sTextItemID,string sHeadingItemID,int intSyllabusID,string sIPAddress,Hashtable userHash,ArrayList responseBodyArrayList)
        {
            // sCommand is rebuilt for each link in turn, and each link is appended before the next
            // URL is assigned.
            string sCommand;
            // Append 'insert' link
            sCommand = sIPAddress+"/Default.aspx?InsertEvent"+iEvent;
            AppendHtmlHypertextAnchor("Insert",sCommand,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
            // Append 'edit' link
            if((iType >= 23 && iType <= 27) || (iType == c.ITEM_ASSISTANT_CONTROL_PANEL || iType == c.ITEM_INSTRUCTOR_CONTROL_PANEL || iType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL || iType == c.ITEM_ASSISTANT_MENU_BAR || iType == c.ITEM_INSTRUCTOR_MENU_BAR || iType == c.ITEM_ADMINISTRATOR_MENU_BAR || iType == c.ITEM_LEFT_SIDEBAR || iType == c.ITEM_RIGHT_SIDEBAR || iType == c.ITEM_LOGON_FORM || iType == c.ITEM_LOGOUT_FORM || iType == c.ITEM_AJAX_GRADED_LAUNCH || iType == 30 || iType == 31 || iType == 32 || iType == 33 || iType == c.ITEM_SEARCH_FORM || iType == c.ITEM_DATABASE_VIEWER || iType >= 13 && iType <= 18))
                { sCommand = sIPAddress+"/Default.aspx?EditItem>"+iEvent+"."+sTextItemID+"."+intSyllabusID; }
            else if(iType == 19 || iType == 20 || iType == 28 || iType == 29)
                { sCommand = sIPAddress+"/Default.aspx?EditModule>"+iEvent+"."+sHeadingItemID+"."+intSyllabusID; }
            else
                { sCommand = sIPAddress+"/Default.aspx?EditEvent"+iEvent; }
            // The Edit target comes from iType, and the first test that matches wins. Types 13–18,
            // 23–27 and 30–33, plus the named control-panel, menu-bar, sidebar, logon, logout,
            // launch, search and viewer constants, go to EditItem>event.textItemID.syllabusID.
            // Types 19, 20, 28 and 29 go to EditModule>event.headingItemID.syllabusID. Every other
            // type goes to EditEvent followed by the event number. For example, iEvent 42, iType
            // 14, sTextItemID "7" and syllabus 5 give Default.aspx?EditItem>42.7.5.
            AppendHtmlHypertextAnchor("Edit",sCommand,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
            // Append 'move' link
            sCommand = sIPAddress+"/Default.aspx?MoveEvent"+iEvent;
            // Move, Delete and Copy identify the event only by iEvent.
            AppendHtmlHypertextAnchor("Move",sCommand,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
            // Append 'delete' link
            sCommand = sIPAddress+"/Default.aspx?DeleteEvent"+iEvent;
            AppendHtmlHypertextAnchor("Delete",sCommand,false,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
            // Append 'copy' link
            sCommand = sIPAddress+"/Default.aspx?CopyEvent"+iEvent;
            AppendHtmlHypertextAnchor("Copy",sCommand,false,userHash,responseBodyArrayList);
            // EventCopySyllabusID must be present in userHash as a boxed int; unboxing a missing
            // (null) entry throws. A value of zero or less means no event is waiting to be pasted.
            int intSyllabusIDOfEventToCopy = (int)userHash["EventCopySyllabusID"];
            if(intSyllabusIDOfEventToCopy > 0)
            {
                // The separator sits inside the condition, so no trailing pipe follows Copy when
                // Paste is hidden.
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"|",false,responseBodyArrayList);
                // Append 'paste' link
                sCommand = sIPAddress+"/Default.aspx?PasteEvent"+iEvent;
                // The Paste link names the event where the copied one is to be placed. The source
                // syllabus is kept in the session, not in this URL.
                AppendHtmlHypertextAnchor("Paste",sCommand,false,userHash,responseBodyArrayList);
            }
        }

        /// <summary>
        /// First enforces a per-syllabus event limit for authors who have a DemoRequests entry. If
        /// that limit is reached, it shows a notice and the syllabus editor instead. Otherwise it
        /// renders the event-category form, which posts to createEvent.
        /// </summary>
        public void displayInsertEventForm(Hashtable userHash,ArrayList responseBodyArrayList)
        {
            // Extract information needed to display the form from the session data
            HttpContext httpContext = (HttpContext)userHash["HttpContext"];
            // Each of these casts requires its key to be present in userHash with the stated type.
            int intUserID = (int)userHash["ID"];
            int iAllegedLevel = (int)userHash["Level"];
            int intCourseID = (int)userHash["Course"];
            int intSyllabusID = (int)userHash["Syllabus"];
            string sCommand = (string)userHash["Command"];

            #region Prevent Practice authors from creating too many events.

            // Construct a SQL query that will retrieve the login script of any practice author
            string sSql = "";
            // sRequest stays null, and the limit check is skipped, when both request tables are
            // empty or the user has no DemoRequests row.
            string sRequest = null;
            // The database is queried only when at least one of the two request tables has
            // entries.
            if(c.hashRequestsRoster.Count > 0 || c.hashRequestsJumpstartAuthor.Count > 0)
            {
                sSql = "select Request from DemoRequests where UserID = "+intUserID;
                // A null result means no row was found; a row whose Request is null becomes ""
                // after the following check.
                object objTemp = SubmitSqlExecuteScalar(sSql,userHash);
                // If there was such a script, then trim it
                if(objTemp != null) { sRequest = (string)objTemp;  if(sRequest != null) sRequest = sRequest.Trim(); else sRequest = ""; }
            }
            // If there was such a request, then get the maximum number of events allowed, if any, for this author
            if(sRequest != null)
            {
                // The trimmed request is lowercased before the lookup. A request with no entry in
                // hashRequestsMaxEvents has no limit.
                string sMaxEvents = (string)c.hashRequestsMaxEvents[sRequest.ToLower()];
                // If there was such an upper limit, then ascertain whether this case has exceeded it
                if(sMaxEvents != null)
                {
                    // Convert.ToInt32 throws a FormatException if the configured limit is not
                    // numeric text.
                    int iMaxEvents = Convert.ToInt32(sMaxEvents);
                    ArrayList alEventIDsInThisSyllabus;
                    // The event ID list is read from the ASP.NET cache under a per-syllabus key.
                    // When the entry is absent, loadSyllabusIntoCache is called to fill it and the
                    // key is read again.
                    if(httpContext.Cache["Syllabus"+intSyllabusID+"EventEventIDArrayList"] != null)
                        alEventIDsInThisSyllabus = (ArrayList)httpContext.Cache["Syllabus"+intSyllabusID+"EventEventIDArrayList"];
                    else
                    {
                        loadSyllabusIntoCache(true,intSyllabusID,userHash,responseBodyArrayList);
                        alEventIDsInThisSyllabus = (ArrayList)httpContext.Cache["Syllabus"+intSyllabusID+"EventEventIDArrayList"];
                    }
                    // If so, prevent this author from creating any more events in this syllabus
                    if(alEventIDsInThisSyllabus.Count >= iMaxEvents)
                    {
                        // The limit is reached when the count equals or exceeds the maximum. With
                        // a limit of 20 and 20 events already present, insertion is refused.
                        AppendHtmlHeading("Maximum Number Of Practice Events Exceeded",true,false,2,userHash,responseBodyArrayList);
                        BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"You've exceeded the maximum number of events that your practice authoring account",true,responseBodyArrayList);
                        AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"permits you to create.  To make room for more, delete one or more existing events.",true,responseBodyArrayList);
                        ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                        // The syllabus editor is rendered in place of the insert form. The return
                        // below stops any of the form from being appended.
                        editSyllabus(0,userHash,responseBodyArrayList);
                        return;
                    }
                }
            }
            #endregion

            // The form posts the selected Category together with the EventID field added near the
            // end.
            BeginHtmlForm("post",true,c.sMyIPAddress+"/Default.aspx?createEvent",responseBodyArrayList);
            AppendHtmlHeading("Insert Syllabus Event",true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Syllabi consist of a time-ordered series of different kinds of events.",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the following menu to choose the kind of event you want to create.",true,responseBodyArrayList);
            // Option values are event type codes. The codes 13–17, 19, 20, 28 and 29 are the same
            // ones appendHtmlEditSyllabusControls uses to route Edit links.
            BeginHtmlDropdownMenu("Category",1,responseBodyArrayList);
            AppendHtmlDropdownMenu("1","Textual content (adds text to the current cluster)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("2","Class title (starts a new class cluster)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("4","Generic title (starts a new generic cluster)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("7","Preamble title (starts a new preamble cluster)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("10","Multimedia graphic (adds content with a graphic icon and link)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("11","Multimedia movie (adds content with a movie icon and link)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("12","Multimedia sound (adds content with a sound icon and link)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.TYPE_MULTIMEDIA_WEBSITE+"","Multimedia Web site (adds content with a Web site icon and link)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_INCLUDE_FILE+"","Include file (adds content from a file)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("8","Observational assignment",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("5","Web portfolio assignment",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("9","Web query assignment",false,responseBodyArrayList);
            // The submit-file assignment option appears only when the bAllowSubmitFileAssignments
            // setting is on.
            if(c.bAllowSubmitFileAssignments) 
                AppendHtmlDropdownMenu("22","Submit file assignment",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_EMBEDDED_ASSIGNMENT+"","Embedded assignment",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_AJAX_GRADED_LAUNCH+"","Ajax Graded Launch",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("13","True/false question",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("14","Multiple choice question",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("15","Fill-in-the-blank question",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("23","Image map question",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("16","Short answer question",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("17","Slider question (Likert scale)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("19","Examination (launches a test)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("20","Strand (launches a tutorial module)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("29","Diagnostic (launches a self-assessment)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("28","Survey (administers a questionnaire)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("31","Externally scored object (launches an externally graded process)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("32","Ungraded external process (does not return a score)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("30","Table (adds content with customizable screen layout)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("24","Student Control panel (replaces or augments the default student panel)",false,responseBodyArrayList);
            // A lower level number unlocks more options. Assistant items need a level below 4,
            // instructor items below 3, and administrator items below 2, so level 3 sees the
            // assistant panel but neither of the higher ones.
            if(iAllegedLevel < 4)
            AppendHtmlDropdownMenu(""+c.ITEM_ASSISTANT_CONTROL_PANEL+"","Assistant Control panel (replaces the default assistant panel)",false,responseBodyArrayList);
            if(iAllegedLevel < 3)
            AppendHtmlDropdownMenu(""+c.ITEM_INSTRUCTOR_CONTROL_PANEL+"","Instructor Control panel (replaces the default instructor panel)",false,responseBodyArrayList);
            if(iAllegedLevel < 2)
            AppendHtmlDropdownMenu(""+c.ITEM_ADMINISTRATOR_CONTROL_PANEL+"","Administrator Control panel (replaces the default administrator panel)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("25","Student Menu bar (replaces or augments the default student menu bar)",false,responseBodyArrayList);
            // The menu-bar options use the same level thresholds as the control panels above.
            if(iAllegedLevel < 4)
            AppendHtmlDropdownMenu(""+c.ITEM_ASSISTANT_MENU_BAR+"","Assistant Menu bar (replaces the default assistant menu bar)",false,responseBodyArrayList);
            if(iAllegedLevel < 3)
            AppendHtmlDropdownMenu(""+c.ITEM_INSTRUCTOR_MENU_BAR+"","Instructor Menu bar (replaces the default instructor menu bar)",false,responseBodyArrayList);
            if(iAllegedLevel < 2)
            AppendHtmlDropdownMenu(""+c.ITEM_ADMINISTRATOR_MENU_BAR+"","Administrator Menu bar (replaces the default administrator menu bar)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("26","Banner (replaces or augments the default banner)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("27","Trailer (replaces or augments the default trailer)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_LEFT_SIDEBAR+"","Left Sidebar (replaces or augments the default left sidebar)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_RIGHT_SIDEBAR+"","Right Sidebar (replaces or augments the default right sidebar)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu("33","Ticket office (lets visitors register for a logon)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_DATABASE_VIEWER+"","Database viewer (lets users view or edit data)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_SEARCH_FORM+"","Search form (lets users find information)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_LOGON_FORM+"","Logon form (lets portal users log on)",false,responseBodyArrayList);
            AppendHtmlDropdownMenu(""+c.ITEM_LOGOUT_FORM+"","Logout form (lets portal users log out)",false,responseBodyArrayList);
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Then click the Create button to create the event,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Create",false,responseBodyArrayList);
            // Repopulate some fields with any retained information
            string sEventID = sCommand.Substring(11);
            // The extracted event number is placed in an EventID field inside the form, so the
            // createEvent post receives it.
            AppendHtmlField(null,3,"EventID",sEventID,0,0,true,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            // As in the module menu, the user-type options are appended after the form closes.
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
        }

// THESE METHODS DISPLAY SYLLABUS FORMS ================================================================================
    }
}
