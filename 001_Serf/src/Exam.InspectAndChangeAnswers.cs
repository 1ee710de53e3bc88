/*
 * Builds the HTML for several exam-module screens and records learners' comments on exam items.
 * Every method shares two objects: userHash, which carries the request, the session values and the
 * module's state, and responseBodyArrayList, which collects the output as it is built.
 * inspectModule reads user, course, syllabus and event ids out of a dotted command string. It then
 * finds the latest try and round in ItemResults and renders each section of the module for review.
 * The comment flow runs in order: moduleComment sets the user-comment phase and draws the comment
 * screen, commentOnExamQuestion stores a comment and redraws that screen or the exam review, and
 * returnFromCommentsToEndModule restores the end-module phase. The remaining methods check time
 * limits against a start time kept in userHash, draw the create-module forms and create exam and
 * strand modules.
 */
namespace Serf
{
using System;
using System.Drawing;         // Graphics, Color
using System.Data.SqlClient;
using System.Data.OleDb; 
using System.Collections;
using System.Web;
using System.Web.Security;    // MembershipUser
    public partial class Exam : Utility
    {
 

/// <summary>
/// Expects userHash["Command"] to be a fixed-length prefix followed by
/// userID.courseID.syllabusID.moduleEventID.actionCode~questionIndex. For example, a prefix
/// followed by "5.12.7.40.3~2" gives user 5, course 12, syllabus 7, module event 40, action code 3
/// and question index 2. After parsing, the method builds a page of headings, a frame with a link
/// back to the gradebook and one review block per section, with the gradebook link repeated after
/// each block.
/// </summary>
public void inspectModule(int iModuleType,
                Hashtable userHash, 
                ArrayList responseBodyArrayList)
{

    // These casts unbox values that an earlier stage put into userHash, so each key must be
    // present and hold exactly this type, or the cast throws.
    HttpContext context = (HttpContext)userHash["HttpContext"];
    int iLevel = (int)userHash["Level"];
    int iId = (int)userHash["ID"];
    string sCommand = (string)userHash["Command"];

    // The prefix length depends on the module type: 13 for strands and surveys, 17 for
    // diagnostics, and 11 for every other type. The user id begins right after the prefix, so a
    // wrong length shifts every parsed field.
    int iCommandLength = 11;
    if (iModuleType == c.MODULE_TYPE_STRAND)
        iCommandLength = 13;
    else if (iModuleType == c.MODULE_TYPE_SURVEY)
        iCommandLength = 13;
    else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
        iCommandLength = 17;


    // The user id runs from the end of the prefix to the first dot. If there is no dot, or the
    // first dot falls inside the prefix, the length is negative and Substring throws.
    int iLoc = sCommand.IndexOf('.');
    string sUserID = sCommand.Substring(iCommandLength, iLoc - iCommandLength);

    // Each following field starts one character past the previous dot and ends at the next dot, so
    // the course, syllabus and module event ids must appear in that order, separated by single
    // dots.
    int iFrom = iLoc + 1;
    iLoc = sCommand.IndexOf('.', iFrom);
    string sCourseID = sCommand.Substring(iFrom, iLoc - iFrom);

    iFrom = iLoc + 1;
    iLoc = sCommand.IndexOf('.', iFrom);
    string sSyllabusID = sCommand.Substring(iFrom, iLoc - iFrom);

    iFrom = iLoc + 1;
    iLoc = sCommand.IndexOf('.', iFrom);
    string sModuleEventID = sCommand.Substring(iFrom, iLoc - iFrom);

    iFrom = iLoc + 1;
    // The action code ends at a '~' rather than a dot. A command with no tilde makes IndexOf
    // return -1, and the Substring call then throws.
    int iTilde = sCommand.IndexOf('~', iFrom);
    string sExamActionCode = sCommand.Substring(iFrom, iTilde - iFrom);
    
    iFrom = iTilde + 1;
    // Everything after the tilde, to the end of the command, is taken as the question index.
    string sQuestionIndex = sCommand.Substring(iFrom);
    

    // Unlike the helper methods below, which use TryParse, these conversions throw a
    // FormatException if any dotted field is not a whole number.
    int iUserID = System.Convert.ToInt32(sUserID.ToString());
    int iSyllabusID = System.Convert.ToInt32(sSyllabusID.ToString());
    int iCourseID = System.Convert.ToInt32(sCourseID.ToString());
    int iEventID = System.Convert.ToInt32(sModuleEventID.ToString());

    // The returned position is 1-based: it is used below as an index into the event heading list
    // after subtracting one.
    int position = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);

    Syllabus syl = new Syllabus();
    ArrayList eventHeadingArrayList = null;
    // Event headings are cached per syllabus under the key "Syllabus" + id +
    // "EventHeadingArrayList". On a cache miss the syllabus is loaded into the cache and the same
    // key is read again, which assumes the load always fills that entry.
    if (context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"] != null)
        eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"];
    else
    {
        syl.loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
        eventHeadingArrayList = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"];
    }

    // The heading list holds module ids as strings. This string is used as the module id for
    // section counting, the try and round lookups and the title, while iEventID stays the syllabus
    // event id. A position of 0 would give index -1 and throw.
    string sEventID = (string)eventHeadingArrayList[position - 1];
    int iEvent = System.Convert.ToInt32(sEventID);

    string sHeading = "";
    // The section count sets how many review blocks the loop below renders.
    int iNumberOfSections = getNumberOfSectionsInModule(sEventID, userHash);


    // The latest try and round are looked up separately, each as the largest value stored for this
    // user, module, event, syllabus and course. Both are passed to every section so that only the
    // newest attempt is shown.
    int iMostRecentTry = getMostRecentTryOnModule(sEventID, iUserID, 
                                                     iCourseID, 
                                                     sSyllabusID.ToString(), 
                                                     sModuleEventID.ToString(), 
                                                     userHash, responseBodyArrayList);
    int iMostRecentRound = getMostRecentRoundOnModule(sEventID, iUserID, 
                                                     iCourseID, sSyllabusID.ToString(), sModuleEventID.ToString(),
                                                     userHash, responseBodyArrayList);

    // print heading about reviewing module
    AppendHtmlHeading("Review of Items Asked On the Exam", true, false, 2, userHash, responseBodyArrayList);
    
    // HTML tags are removed from the module title before its hex-coded characters are turned back
    // into plain characters for the heading.
    string sHeadingBefore = GetModuleTitle(sEventID, userHash, responseBodyArrayList);
    sHeadingBefore = StripHtml(sHeadingBefore);
    
    AppendHtmlHeading(ConvertHtmlHexCodesToChars(sHeadingBefore, false), true, true, 0, userHash, responseBodyArrayList);
    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);


    // Names the learner whose attempt is shown, using the user id parsed from the command rather
    // than the viewer's own id.
    sHeading = "as administered to " + GetUserNameToDisplay(sUserID.ToString(), userHash, responseBodyArrayList);
    AppendHtmlHeading(sHeading, true, false, 0, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Printed below are the questions that were asked on this exam,", true, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "along with the answers given and the feedback received.", true, responseBodyArrayList);
    AppendHtmlBreak(responseBodyArrayList);

    // The link target is "Default.aspx?GradeEvent" followed by the command with its prefix
    // removed, attribute-encoded. With the example above the target ends in
    // GradeEvent5.12.7.40.3~2. The same string s is reused after every section.
    string s = "You may " + "<a href=\"" + c.sMyIPAddress + "/" + "Default.aspx?GradeEvent" + HttpUtility.HtmlAttributeEncode(sCommand.Substring(iCommandLength)) + "\">" +
               "return to the gradebook" + "</a>" + " at any time.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);


    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    

    // This value goes unchanged into every displaySectionItems call; the comment screen passes 1
    // in the same argument instead.
    int iItem = 2;

    


    // Sections are numbered from 1. With zero sections the loop does nothing, but the heading, the
    // frame and the options menu are still rendered.
    for (int i = 0; i < iNumberOfSections; i++)
    {
        int iSection = i + 1;
        // The trailing true flag differs from the comment screen, which passes false. The 0 before
        // iItem is passed the same way on both screens.
        displaySectionItems(iUserID, iEvent, iModuleType, iSection, iMostRecentTry, iMostRecentRound, iSyllabusID, iCourseID, iEventID, 0, iItem, true,
                             userHash, responseBodyArrayList);

        AppendHtmlBreak(responseBodyArrayList);

        // Repeats the gradebook link in its own frame after each section.
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    }

    AppendHtmlBreak(responseBodyArrayList);

    // Ends the page with the standard options menu, as the other screens in this file do.
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

}


/***********************************************************************************************/
/**                                                                                           **/
/**                             getMostRecentTryOnModule()                                    **/
/**                                                                                           **/
/**                                                                                           **/
/**                                                                                           **/
/**     called by inspectModule()                                                             **/
/**                                                                                           **/
/***********************************************************************************************/  

public int getMostRecentTryOnModule(string sModuleID,
                                      int intUserID,
                                      int intCourseID,
                                      string sSyllabusID,
                                      string sEventID,
                                      Hashtable userHash,
                                      ArrayList responseBodyArrayList) 
{

    // Returns 0 when any id cannot be parsed, when the reader is null or when no row matches.
    int intMostRecentTry = 0;

    int iModule, iSyllabus, iEvent;
    // Only parsed integers are put into the query text. Any non-numeric id ends the lookup before
    // a query is built.
    if (!Int32.TryParse(sModuleID, out iModule) ||
        !Int32.TryParse(sSyllabusID, out iSyllabus) ||
        !Int32.TryParse(sEventID, out iEvent))
        return (intMostRecentTry);

    string strSQLCommand = "";
   
    // Rows are sorted by Retry in ascending order, so the last row read holds the highest try.
    strSQLCommand =  "Select Retry from ItemResults where " + 
                    " UserID = " + intUserID +  
                    " and ModuleID = " + iModule + 
                    " and EventID = " + iEvent +
                    " and SyllabusID = " + iSyllabus + 
                    " and CourseID = " + intCourseID + 
                    " order by Retry";


    SqlDataReader sqldr = SubmitSqlExecuteReader(strSQLCommand, true, userHash);
    
    if (sqldr != null)
    {
        // Each row overwrites the previous value, so the result is the last row's Retry. For
        // example, rows with Retry 1, 1 and 2 return 2. The cast to int requires the column to
        // come back as a 32-bit integer.
        while (sqldr.Read())
        {
            intMostRecentTry = (int)sqldr["Retry"]; 
        }
        // The reader is closed only when it was returned, after all rows have been read.
        sqldr.Close();
    }
    return (intMostRecentTry);

} // end getMostRecentTryOnModule()


/***********************************************************************************************/
/**                                                                                           **/
/**                             getMostRecentRoundOnModule()                                  **/
/**                                                                                           **/
/**                                                                                           **/
/**                                                                                           **/
/**     called by inspectModule()                                                             **/
/**                                                                                           **/
/***********************************************************************************************/  

public int getMostRecentRoundOnModule(string sModuleID,
                                      int intUserID,
                                      int intCourseID,
                                      string sSyllabusID,
                                      string sEventID,
                                      Hashtable userHash,
                                      ArrayList responseBodyArrayList) 
{

    // Works the same way as getMostRecentTryOnModule but reads the Round column, and returns 0 on
    // parse failure, a null reader or no rows.
    int intMostRecentRound = 0;

    int iModule, iSyllabus, iEvent;
    if (!Int32.TryParse(sModuleID, out iModule) ||
        !Int32.TryParse(sSyllabusID, out iSyllabus) ||
        !Int32.TryParse(sEventID, out iEvent))
        return (intMostRecentRound);

    string strSQLCommand = "";
   

    // Sorting by Round in ascending order makes the last row read the highest round. For example,
    // rounds 1, 2 and 2 give 2.
    strSQLCommand =  "Select Round from ItemResults where " + 
                    " UserID = " + intUserID +  
                    " and ModuleID = " + iModule + 
                    " and EventID = " + iEvent +
                    " and SyllabusID = " + iSyllabus + 
                    " and CourseID = " + intCourseID + 
                    " order by Round";

    SqlDataReader sqldr = SubmitSqlExecuteReader(strSQLCommand, true, userHash);
    
    if (sqldr != null)
    {
        while (sqldr.Read())
        {
            intMostRecentRound = (int)sqldr["Round"]; 
        }
        sqldr.Close();
    }
    return (intMostRecentRound);

} // end getMostRecentRoundOnModule()


/***********************************************************************************************/
/**                                                                                           **/
/**                             changeAnswers()                                               **/
/**                                                                                           **/
/**   This method gets called if an exam directed the user to relog in                        **/
/**   If the exam was waiting for feedback for changing an answer,                            **/
/**   this method will display this feedback and allow that to continue, otherwise            **/
/**   it will display a full screen message telling the user that the exam                    **/
/**   cannot be resumed.                                                                      **/
/***********************************************************************************************/    

public void changeAnswers(Hashtable userHash, 
                          ArrayList responseBodyArrayList)
{

    // The phase is unboxed from userHash, so the key must hold an int.
    int iphase = (int)userHash["ModulePhase"];

    if (iphase != -1)
    {
        // Only the three changed-answer feedback phases go on to reviewChangeSectionAnswers. Phase
        // -1 and every other phase fall through to the resume message.
        if (iphase == c.MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER ||
            iphase == c.MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER ||
            iphase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER)
        {
            reviewChangeSectionAnswers(userHash, responseBodyArrayList);
            return;
        }
    }

    // When the exam cannot continue with changed-answer feedback, the user sees the resume message
    // followed by the options menu.
    displayResumeModuleMessage(1, userHash, responseBodyArrayList);

    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

} // end changeAnswers()


/***********************************************************************************************/
/**                                                                                           **/
/**                             hasModulePropertiesExamTimeExpired                            **/
/**                                                                                           **/
/**                                                                                           **/
/**     Checks if the limit has been passed.                                                  **/
/**                                                                                           **/ 
/***********************************************************************************************/    

public bool hasModulePropertiesExamTimeExpired(long longCurrentDateTime, 
                                               long lModulePropertiesTimeLimit,  
                                               Hashtable userHash,
                                               ArrayList responseBodyArrayList)
{

    // The module start time stored in userHash must use the same clock and units as
    // longCurrentDateTime.
    long lModuleBegan = (long)userHash["ModuleBegan"];

    long lTimeElapsedFromStartOfModule = longCurrentDateTime - lModuleBegan;
 
    // The limit is multiplied by 1000 to match the scale of the elapsed time, for example seconds
    // against milliseconds. With a start of 1,000,000, a current time of 1,600,001 and a limit of
    // 600, the elapsed 600,001 is more than 600,000, so the time has expired. An elapsed time
    // exactly equal to the limit is not expired. There is no special case for 0 or -1, so a zero
    // limit counts any positive elapsed time as expired.
    if (lTimeElapsedFromStartOfModule > lModulePropertiesTimeLimit * 1000L)
    {
        // time has expired.
        return (true);
    }
    return false;
} // end hasModulePropertiesExamTimeExpired()


/***********************************************************************************************/
/**                                                                                           **/
/**                             hasSectionTimeExpired                                         **/
/**                                                                                           **/
/**                                                                                           **/
/**     This isn't the general procedure where you set how much is allowed a section.         **/
/**     It has to do with going over the time specified on an item.                           **/
/**                                                                                           **/ 
/***********************************************************************************************/    

public bool hasSectionTimeExpired(long longCurrentDateTime, 
                                  Hashtable userHash,
                                  ArrayList responseBodyArrayList)
{

    // Reads only the limit stored in userHash. Unlike getSectionTimeRemaining, it does not apply
    // the override from module properties.
    int iTimeLimitSetting = (int)userHash["SectionTimeLimit"];

    long lModuleSectionBegan = (long)userHash["ModuleSectionBegan"];

    // A setting of -1 or 0 means the section has no limit, so it never expires.
    if ((iTimeLimitSetting == -1) ||
        (iTimeLimitSetting == 0))
    {
        return false;
    }

    long lTimeElapsedFromStartOfSection = longCurrentDateTime - lModuleSectionBegan;
 
    // With a limit of 90 and 90,500 elapsed since the section began, 90,500 is more than 90,000,
    // so the method returns true. At exactly 90,000 it returns false.
    if (lTimeElapsedFromStartOfSection > iTimeLimitSetting * 1000)
    {
        // time has expired.
        return (true);
    }
    return false;
} // end hasSectionTimeExpired()


/***********************************************************************************************/
/**                                                                                           **/
/**                             getSectionTimeRemaining                                       **/
/**                                                                                           **/
/**                                                                                           **/
/**     This isn't the general procedure where you set how much is allowed a section.         **/
/**     It has to do with going over the time specified on an item.                           **/
/**                                                                                           **/ 
/***********************************************************************************************/    

public long getSectionTimeRemaining(long longCurrentDateTime, 
                                             Hashtable userHash,
                                             ArrayList responseBodyArrayList)
{

    // The section limit and start time come from userHash, and the ids below are used to look up a
    // limit set in the module properties.
    int iTimeLimitSetting = (int)userHash["SectionTimeLimit"];
    long lModuleSectionBegan = (long)userHash["ModuleSectionBegan"];
    int iSyllabus = (int)userHash["Syllabus"];
    int iCourse = (int)userHash["Course"];
    int iEvent = (int)userHash["Event"];
    int iUserID = (int)userHash["ID"];
    int iModuleEventID = (int)userHash["ModuleEventID"];


    // check if testmanager has set a time limit in submenu

    long lModuleSectionTimeLimit = getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(iModuleEventID, iUserID, iCourse, iSyllabus, 
                                                                      userHash, responseBodyArrayList);

    // A positive limit from the module properties replaces the value in userHash. A result of zero
    // or less leaves the userHash setting in force.
    if (lModuleSectionTimeLimit > 0)
    {
        iTimeLimitSetting = System.Convert.ToInt32(lModuleSectionTimeLimit);
    }

    // With no limit (-1 or 0) the method returns -1, the same value it returns when the time has
    // run out, so callers cannot tell the two cases apart from the result.
    if ((iTimeLimitSetting == -1) ||
        (iTimeLimitSetting == 0))
    {
        return -1L;
    }

    long lTimeElapsedFromStartOfModule = longCurrentDateTime - lModuleSectionBegan;

    // With a limit of 120 and 45,000 elapsed since the section began, the remaining time is
    // 120,000 - 45,000 = 75,000. At 120,000 elapsed the result is 0, which is not positive, so -1
    // is returned.
    long lwTimeRemaining = iTimeLimitSetting * 1000 - lTimeElapsedFromStartOfModule;

    if (lwTimeRemaining > 0)
    {
        return (lwTimeRemaining);
    }
    return -1L;
} // end getSectionTimeRemaining()


/***********************************************************************************************/
/**                                                                                           **/
/**                       getCommentBoxSettingForItemInPool()                                 **/
/**                                                                                           **/
/***********************************************************************************************/


public int getCommentBoxSettingForItemInPool(int iPoolID, 
                                              int iPosition,
                                              Hashtable userHash,
                                              ArrayList responseBodyArrayList)
{

    // Stays -1 when the query returns no row, so -1 means no setting was found.
    int iComment = -1; // invalid.

    string sSQLCommand = "";
   
    sSQLCommand = "Select CommentBox from Pools" + 
                      " where PoolID = " + iPoolID +
                      " and Position = " + iPosition;

    // The pool and position pick a single item row, and the scalar is its CommentBox value.
    System.Object obj = SubmitSqlExecuteScalar(sSQLCommand, userHash);
    if (obj != null)
    {
        // The scalar is unboxed as Int16, so the column must come back as a 16-bit integer. It is
        // then widened to int.
        iComment = (System.Int16)obj;
    }

    return (iComment);

} // end getCommentBoxSettingForItemInPool()


/***********************************************************************************************/
/**                                                                                           **/
/**                                    moduleComment()                                        **/
/**                                                                                           **/
/**  This is called when the user is making a comment on an event in this module              **/
/**                                                                                           **/
/**     calls  displayModuleUserCommentScreen()                                               **/
/**                                                                                           **/
/***********************************************************************************************/    

public void moduleComment(System.Collections.Hashtable userHash, System.Collections.ArrayList responseBodyArrayList)
{
    
    // The phase and user id are unboxed from userHash; both keys must hold ints.
    int iModulePhase = (int)userHash["ModulePhase"];

    int iUserID = (int)userHash["ID"];

    // This check is to get it to work with bookmarks.
    if (iModulePhase == -1 ||
        iModulePhase == -1 ||
        iModulePhase != c.MODULE_PHASE_END_MODULE)
    {      
        displayResumeModuleMessage(1,
                                   userHash, responseBodyArrayList);

        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        return;
    } 

    // The phase is saved before the screen is drawn. Later, commentOnExamQuestion sees
    // MODULE_PHASE_USER_COMMENT and redraws this screen instead of going to the exam review.
    updateModuleStatusPhase(c.MODULE_PHASE_USER_COMMENT, iUserID, 
                            userHash, responseBodyArrayList);

    displayModuleUserCommentScreen(userHash, responseBodyArrayList);

} // end moduleComment()


/***********************************************************************************************/
/**                                                                                           **/
/**                                    displayModuleUserCommentScreen()                       **/
/**                                                                                           **/
/**   This method just prints the heading and associated text telling the                     **/
/**   user that they must type a comment.                                                     **/
/**                                                                                           **/
/**     called by moduleComment()                                                             **/
/**                                                                                           **/ 
/***********************************************************************************************/

public void displayModuleUserCommentScreen(Hashtable userHash, 
                                           ArrayList responseBodyArrayList)
{

    // The module's identity and its latest try and round are read from userHash as set by the
    // running module, not from the request. Every key must be present as an int.
    int iModuleID = (int)userHash["ModuleID"];
    int iModuleEventID = (int)userHash["ModuleEventID"];
    int iModuleCriterion = (int)userHash["ModuleCriterion"];
    int iMostRecentTry = (int)userHash["ModuleTry"];
    int iMostRecentRound = (int)userHash["ModuleRound"];
    int iModuleSectionNumber = (int)userHash["ModuleSection"];
    int iSyllabus = (int)userHash["Syllabus"];
    int iUserID = (int)userHash["ID"];
    int iCourseID = (int)userHash["Course"];
    int iSectionFeedbackMode = (int)userHash["SectionFeedbackMode"];

    System.Collections.ArrayList qTypeArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList qNumberArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList poolIDArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList positionArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList commentArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList userAnswerArrayList = new System.Collections.ArrayList();
    System.Collections.ArrayList userSubmittedAnswerArrayList = new System.Collections.ArrayList();

    // Fills the seven lists passed in with information about the questions asked in the current
    // section, for this try and round.
    collectAskedQuestionInfoIntoArrayLists(iUserID, iModuleID, iModuleSectionNumber,
                                           iMostRecentTry, iMostRecentRound,
                                           iSyllabus, iCourseID,
                                           iModuleEventID,
                                           qTypeArrayList, qNumberArrayList, poolIDArrayList,
                                           positionArrayList,
                                           commentArrayList, userAnswerArrayList, userSubmittedAnswerArrayList,
                                           userHash, responseBodyArrayList);

    // The Done button posts to ReturnFromCommentsToEndModule. The EventID field added below
    // carries the module event id with the post.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ReturnFromCommentsToEndModule", responseBodyArrayList);

    string s = "";

    s = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeComment, userHash, responseBodyArrayList);
    AppendHtmlHeading(s, true, false, 2, userHash, responseBodyArrayList);

    // The module title is also read from userHash, and is stripped of HTML and decoded the same
    // way as in inspectModule.
    string sHeading = (string)userHash["ModuleTitle"];
    sHeading = StripHtml(sHeading);
    
    AppendHtmlHeading(ConvertHtmlHexCodesToChars(sHeading, false), true, true, 0, userHash, responseBodyArrayList);
    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    s = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentMsg, userHash, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
    AppendHtmlBreak(responseBodyArrayList);
    // The done message is kept in a variable because each section's own form below repeats it.
    string strModCommDone = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentDoneMsg, userHash, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strModCommDone, true, responseBodyArrayList);

    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

    s = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentDoneButton, userHash, responseBodyArrayList);
    AppendHtmlSubmitButton(s, false, responseBodyArrayList);

    // Field type 3 named EventID carries the module event id inside the form.
    AppendHtmlField(null, 3, "EventID", iModuleEventID.ToString(), 0, 0, false, responseBodyArrayList);

    ConcludeHtmlForm(true, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    // The loop count equals the number of sections, so each pass renders one section, numbered
    // from 1, followed by its own Done form.
    int iNumberSections = (int)userHash["ModuleNumberOfSections"];
    int iTotalNumberOfItems = iNumberSections;

    int iItem = 1;


    // The module type is passed to displaySectionItems so it can render the items for the right
    // kind of module.
    int iType = (int)userHash["ModuleType"];

    for (int i = 0; i < iTotalNumberOfItems; i++)
    {
        int iIndex = i + 1;
        // Unlike inspectModule, this call passes 1 as the item argument and false as the flag.
        displaySectionItems(iUserID, iModuleID, iType,
                           iIndex, iMostRecentTry, iMostRecentRound,
                           iSyllabus, iCourseID, iModuleEventID,
                            0, iItem, false,
                            userHash, responseBodyArrayList);

        // add a submit button after all the questions

        BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ReturnFromCommentsToEndModule", responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strModCommDone, true, responseBodyArrayList);

        AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

        s = GetTranslatedOrDefaultText(c.TRANS_ModuleMakeCommentDoneButton, userHash, responseBodyArrayList);
        AppendHtmlSubmitButton(s, false, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        AppendHtmlField(null, 3, "EventID", iModuleEventID.ToString(), 0, 0, false, responseBodyArrayList);

        ConcludeHtmlForm(true, responseBodyArrayList);
    }

    // A spacer separates the last section's form from the closing options menu.
    AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

} // end displayModuleUserCommentScreen()


/***********************************************************************************************/
/**                                                                                           **/
/**                                 returnFromCommentsToEndModule()                           **/
/**                                                                                           **/
/**   Sets the module phase back to the end of the module and displays the                    **/
/**   end module screen.                                                                      **/
/**                                                                                           **/ 
/***********************************************************************************************/

public void returnFromCommentsToEndModule(Hashtable userHash, 
                                   ArrayList responseBodyArrayList)
{

    // The user id comes from userHash and is unboxed as an int.
    int iUserID = (int)userHash["ID"];

    // Reverses the phase change made by moduleComment, so that a later comment request is refused
    // until moduleComment runs again.
    updateModuleStatusPhase(c.MODULE_PHASE_END_MODULE, iUserID, 
                            userHash, responseBodyArrayList);

    displayEndModuleScreen(userHash, responseBodyArrayList);

} // end returnFromCommentsToEndModule()



/***********************************************************************************************/
/**                                                                                           **/
/**                   commentOnExamQuestion()                                                 **/
/**                                                                                           **/
/***********************************************************************************************/

public void commentOnExamQuestion(Hashtable userHash, 
                                  ArrayList responseBodyArrayList)
{
 
    // The phase decides where the user goes after the comment is saved: back to the comment
    // screen, or to the exam review.
    int iModulePhase = (int)userHash["ModulePhase"];
    string sCommand = (string)userHash["Command"];   
    HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];


    // The comment text is not part of the required-field check below, so only the item and attempt
    // fields are checked for presence.
    string sAnswer = httpRequest["Answer"];
     string sComment = httpRequest["Comment"];

    
    // The user id comes from the session value in userHash, not from the posted form, so a comment
    // is always stored under the signed-in user.
    string sUserID = ((int)userHash["ID"]).ToString();
    string sModuleID = httpRequest["ModuleID"];
    string sSection = httpRequest["Section"];
    string sItemID = httpRequest["ItemID"];
    string sSyllabusID = httpRequest["SyllabusID"];
    string sCourseID = httpRequest["CourseID"];
    string sEventID = httpRequest["EventID"];
    string sRound = httpRequest["Round"];
    string sTry = httpRequest["Try"];
    string sPosition = httpRequest["Position"];
    string sPoolID = httpRequest["PoolID"];

    // If any required field is missing or empty, the user sees a feedback message and nothing is
    // deleted or written.
    if (sUserID == null || sUserID.ToString().CompareTo("") == 0 ||
       sModuleID == null || sModuleID.ToString().CompareTo("") == 0 ||
       sSection == null || sSection.ToString().CompareTo("") == 0  ||
       sSyllabusID == null || sSyllabusID.ToString().CompareTo("") == 0 ||
       sItemID == null || sItemID.ToString().CompareTo("") == 0 ||
       sCourseID == null || sCourseID.ToString().CompareTo("") == 0 ||
       sEventID == null || sEventID.ToString().CompareTo("") == 0 ||
       sRound == null || sRound.ToString().CompareTo("") == 0 ||
       sTry == null || sTry.ToString().CompareTo("") == 0 ||
       sPosition == null || sPosition.ToString().CompareTo("") == 0 ||
       sPoolID == null || sPoolID.ToString().CompareTo("")  == 0)
    {
        AppendHtmlTotalFeedbackMessage("Comment not Recorded", 
                                     "The comment was not recorded because the form was missing a required element.", 
                                      "", "", "", userHash, responseBodyArrayList);
        return;
    }

    string sSQLCommand = "";

    int intStatus = 0;

    // These conversions throw a FormatException if a posted field is present but not numeric.
    int iUserID = System.Convert.ToInt32(sUserID);
    int iItemID = System.Convert.ToInt32(sItemID);
    // Comments are stored as ItemResults rows with item type 27. The delete below matches
    // ParameterID 27 for the same key.
    int iItemType = 27; // means comment
    int iModuleID = System.Convert.ToInt32(sModuleID);
    int iSection = System.Convert.ToInt32(sSection);
    int iPoolID = System.Convert.ToInt32(sPoolID);
    int iItemPosition = System.Convert.ToInt32(sPosition);
    int iTry = System.Convert.ToInt32(sTry);
    int iRound = System.Convert.ToInt32(sRound);
    int iEvent = System.Convert.ToInt32(sEventID);
    int iCourseID = System.Convert.ToInt32(sCourseID);
    int iSyllabusID = System.Convert.ToInt32(sSyllabusID);

    // get rid of older results
    sSQLCommand = "delete from ItemResults where " +
                              "UserID = " + iUserID +
                              " and ModuleID = " + iModuleID +
                              " and EventID = " + iEvent + 
                              " and Section = " + iSection + 
                              " and PoolID = " + iPoolID +
                              " and Position = " + iItemPosition + 
                              " and SyllabusID = " + iSyllabusID +
                              " and CourseID = " + iCourseID +
                              " and Round = " + iRound + 
                              " and Retry = " + iTry +
                              " and ParameterID = 27";


    intStatus = SubmitSQLExecuteNonQuery(sSQLCommand, userHash);
  
    // The current time is taken once and written as the timestamp of the inserted row.
    JavaDate jd = new JavaDate();
    long longCurrentDateTime = jd.getTime();

    string strErrMsg = null;

    // "~~file~~" is 8 characters long. If the posted comment is a file reference whose name
    // matches exactly the name this method builds for long comments (for example
    // ItemResult101.27.5.40.1.3.2.1.1.12.7.40Type2.txt), the stored file text is loaded and
    // validated instead. Any other text is validated as posted.
    if (sComment.StartsWith("~~file~~") == true &&
        sComment.Substring(8) == "ItemResult" + iItemID + "." + iItemType + "." + iUserID + "." +
                                 iModuleID + "." + iSection + "." + iPoolID + "." + iItemPosition + "." +
                                 iTry + "." + iRound + "." + iCourseID + "." + iSyllabusID + "." +
                                 iEvent + "Type2" + ".txt")
    {
        sComment = GetSerfTextFileIntoString(sComment.Substring(8));
        // VerifyHtmlInString returns null when the HTML is acceptable, and otherwise returns an
        // error message to show the user.
        strErrMsg = VerifyHtmlInString(sComment, userHash, responseBodyArrayList);
    }
    else
        strErrMsg = VerifyHtmlInString(sComment, userHash, responseBodyArrayList);

    // A syntax error stops the method before the long string is deleted, so the stored comment
    // stays as it was.
    if (strErrMsg != null)
    {
        AppendHtmlTotalFeedbackMessage("Comment Not Recorded", "The comment was not recorded because the comment contains a syntax error.",
                                       "The error message reads as follows:", strErrMsg,
                                       "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
        return;
    }

    // Any long string stored earlier under the same key and type 2 is removed before a new one may
    // be written, so a short replacement leaves no long string behind.
    DeleteLongStringFromLongStringsTable(c.ITEMRESULTSTRINGS, iItemID, iItemType,
                            iUserID, iModuleID,
                            iSection, iPoolID, iItemPosition, iTry, iRound,
                            iCourseID, iSyllabusID, iEvent, 2,
                            "", "", userHash, responseBodyArrayList);
        
    // Special characters are converted to HTML hex codes before the length test, so the 252 limit
    // applies to the encoded length. The mail copy is taken after encoding and is decoded again
    // when the notification is sent.
    sComment = ConvertCriticalCharsToHtmlHexCodes(sComment);
    
    string sCommentForMail = sComment;

    // Encoded comments longer than 252 characters go into the long strings table, and the row
    // stores only a "~~file~~" reference. For example, a 300-character comment is stored as a
    // reference, while a 252-character comment is stored in the row itself.
    if (sComment.Length > 252)         
    {
        if (PutStringIntoLongStringsTable(sComment, c.ITEMRESULTSTRINGS, iItemID, iItemType,
                                          iUserID, iModuleID,
                                          iSection, iPoolID, iItemPosition, iTry, iRound,
                                          iCourseID, iSyllabusID, iEvent, 2,
                                          "", "", userHash, responseBodyArrayList) == false)
        {
            // If the long string cannot be written, the method stops before the insert. The
            // earlier comment row has already been deleted at this point.
            AppendHtmlTotalFeedbackMessage("Record a Comment", "A problem occurred recording the comment.",
                                           "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
            return;
        }
        else
        {
            // The reference name uses the same fields in the same order as the name checked at the
            // start, so posting this reference later resolves to the stored file.
            sComment = "~~file~~" + "ItemResult" + iItemID + "." +
                                    iItemType + "." +
                                    iUserID + "." +
                                    iModuleID + "." +
                                    iSection + "." +
                                    iPoolID + "." +
                                    iItemPosition + "." +
                                    iTry + "." +
                                    iRound + "." +
                                    iCourseID + "." +
                                    iSyllabusID + "." +
                                    iEvent + "Type2" + ".txt";
        }
    }

    // Values are given by position: user, item, type 27, module, section, pool, position, course,
    // syllabus, event, try and round, then an empty string, two zeros, the quoted timestamp and
    // the comment. Single quotes in the comment are doubled to form a valid SQL literal.
    sSQLCommand = "insert into ItemResults values (" +
                                  iUserID + ", " +
                                  iItemID + ", " +
                                  iItemType + ", " +
                                  iModuleID + ", " +
                                  iSection + ", " +
                                  iPoolID + ", " +
                                  iItemPosition + ", " + 
                                  iCourseID + ", " +
                                  iSyllabusID + ", " +
                                  iEvent + ", " +
                                  iTry + ", " +
                                  iRound + ", " +
                                  "'', " + 
                                  "0, " + 
                                  "0, " +  
                                  "'" + longCurrentDateTime + "', " +
                                  "'" + sComment.Replace("'", "''") + "')";

    // A status of 0 is treated as a failed insert.
    intStatus = SubmitSQLExecuteNonQuery(sSQLCommand, userHash);

    if (intStatus == 0)
    {
        // On failure the user is told the comment was not recorded, and no notification is sent.
        AppendHtmlHeading("Comment Not Recorded", true, false, 2, userHash, responseBodyArrayList);

        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to record the comment in the ItemResults table failed.", true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        return;
    }



    // A notification is sent only when the course instructor's comment-notification setting equals
    // 1. The instructor id is looked up again for each use below.
    if (GetAutomaticNotificationsSetting(c.AUTOMATIC_NOTIFICATIONS_RECEIVE_COMMENTS,
                                         GetInstructorIDofCourse(System.Convert.ToInt32(sCourseID),
                                                                 userHash, responseBodyArrayList),
                                         System.Convert.ToInt32(sCourseID),
                                         userHash) == 1)
    {
        string sab;

        Email e = new Email();

        sab = "Automatic Notification from " + GetFullNameOfCourse(System.Convert.ToInt32(sCourseID),
                                                                        userHash, responseBodyArrayList);

        // The message names the student and the item id and title, then adds the full encoded
        // comment, even when the stored row holds only a file reference.
        string[] sArray = { "Your student ", GetUserNameToDisplay(sUserID, userHash, responseBodyArrayList),
                                            " has just made a comment on item ", 
                                            sItemID, 
                                            ", which is entitled ",
                                            GetItemTitle(sItemID, userHash, responseBodyArrayList), 
                                            ". The comment reads as follows:<p>",
                                            sCommentForMail };
        string sM = String.Concat(sArray);

            // Any exception from sending is caught and written to the monitor table, so a mail
            // failure does not stop the redirect below.
            try
            {
                e.SendMessageToUser(sab, ConvertHtmlHexCodesToChars(sM, false),
                       GetInstructorIDofCourse(System.Convert.ToInt32(sCourseID),
                                               userHash, responseBodyArrayList),
                       System.Convert.ToInt32(sUserID), userHash, responseBodyArrayList);
            }
            catch
            {
                AppendToSerfMonitorTable("Problem sending automatic notification to user " + GetInstructorIDofCourse(System.Convert.ToInt32(sCourseID),
                                               userHash, responseBodyArrayList) + " for comment on item " + 
                                               sItemID + " in course " + 
                                               sCourseID + ".");
            }

    }









    // In the user-comment phase set by moduleComment, the comment screen is drawn again so further
    // items can be commented on.
    if (iModulePhase == c.MODULE_PHASE_USER_COMMENT)
        displayModuleUserCommentScreen(userHash, responseBodyArrayList);
    else
    {
        // after the user has left a comment on an exam question, return to review module
        // right from there.

        // get ready and call the regular review module method to display the full module in feedback mode

        string sCommandParam = "/Default.aspx?reviewExam" + 
                                                     c.MODULE_LAUNCHED_FROM_SYLLABUS + 
                                                     "."  + iModuleID + "." +
                                                     iEvent + "." + iSyllabusID;
        reviewModule(c.MODULE_TYPE_EXAM, 0, sCommandParam, userHash, responseBodyArrayList);

        return;
    }

} // end commentOnExamQuestion()


/***********************************************************************************************/
/**                                                                                           **/
/**                                            displayCreateExamForm()                        **/
/**                                                                                           **/
/***********************************************************************************************/

public void displayCreateExamForm(Hashtable userHash, 
                                   ArrayList responseBodyArrayList) 
{
  
    // The form posts the entered title to createExam. The strand, survey and self-assessment forms
    // below have the same layout and change only the target and the wording.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createExam", responseBodyArrayList);

    AppendHtmlHeading("Create an Exam", true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    string strText = "To create a new exam, use the field below to enter"; 
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);
    strText = "the title you want the new exam to have.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);

    // Field type 1 named Title is the only input. createExam reads it from the request by that
    // name.
    AppendHtmlField("", 1, "Title", null, 40, 100, true, responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Create button to create the exam.", true, responseBodyArrayList);

    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

}// end displayCreateExamForm()


/***********************************************************************************************/
/**                                                                                           **/
/**                                            displayCreateStrandForm()                      **/
/**                                                                                           **/
/***********************************************************************************************/

public void displayCreateStrandForm(Hashtable userHash, 
                                    ArrayList responseBodyArrayList) 
{

    // Posts to createStrand, which reads the same Title field.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createStrand", responseBodyArrayList);

    AppendHtmlHeading("Create a Strand", true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    string strText = "To create a new strand, use the field below to enter"; 
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);
    strText = "the title you want the new strand to have.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);

    AppendHtmlField("", 1, "Title", null, 40, 100, true, responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Create button to create the strand.", true, responseBodyArrayList);

    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

}// end displayCreateStrandForm()



/***********************************************************************************************/
/**                                                                                           **/
/**                                            displayCreateSurveyForm()                      **/
/**                                                                                           **/
/***********************************************************************************************/

public void displayCreateSurveyForm(Hashtable userHash, 
                                    ArrayList responseBodyArrayList) 
{

    // Posts to createSurvey. No create method for surveys appears among these methods.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createSurvey", responseBodyArrayList);

    AppendHtmlHeading("Create a Survey", true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    string strText = "To create a new survey, use the field below to enter"; 
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);
    strText = "the title you want the new survey to have.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);

    AppendHtmlField("", 1, "Title", null, 40, 100, true, responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Create button to create the survey.", true, responseBodyArrayList);

    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

}// end displayCreateSurveyForm()

/***********************************************************************************************/
/**                                                                                           **/
/**                                            displayCreateDiagnosticForm()                      **/
/**                                                                                           **/
/***********************************************************************************************/

public void displayCreateDiagnosticForm(Hashtable userHash, 
                                    ArrayList responseBodyArrayList) 
{

    // Posts to createDiagnostic. The wording calls this module type a self-assessment.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createDiagnostic", responseBodyArrayList);

    AppendHtmlHeading("Create a Self-assessment", true, false, 2, userHash, responseBodyArrayList);

    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    string strText = "To create a new self-assessment, use the field below to enter"; 
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);
    strText = "the title you want the new assessment to have.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strText, true, responseBodyArrayList);

    AppendHtmlField("", 1, "Title", null, 40, 100, true, responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Then click the Create button to create the assessment.", true, responseBodyArrayList);

    AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

}// end displayCreateDiagnosticForm()

/***********************************************************************************************/
/**                                                                                           **/
/**                                            createExam()                                   **/
/**                                                                                           **/
/***********************************************************************************************/

public void createExam(Hashtable userHash, 
                         ArrayList responseBodyArrayList) 
{

    // The new module is attached to the syllabus currently stored in userHash.
    int iSyllabus = (int)userHash["Syllabus"];

    HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

    string sTitle = httpRequest["Title"];

    // Type "1" marks an exam. Domain and announce are both set to "0".
    string sType = "1"; // exam;
    string sDomain = "0";
    string sAnnounce = "0";

    Item item = new Item();
    // Returns -1 when the module could not be created or registered.
    int iItem = item.createModuleAndRegisterItInModuleIndex(sTitle, sType, sDomain, sAnnounce, userHash, responseBodyArrayList);

    // On failure this method adds no output of its own and returns; any message comes from the
    // called method.
    if (iItem == -1)
        return;

    string sItem = "" + iItem;

    // The new module id is passed to editModule with criterion "-1" and the syllabus id, both as
    // strings.
    string sCriterion = "-1";

    item.editModule(sCriterion, sItem, iSyllabus.ToString(), 
                   userHash, responseBodyArrayList);

} // end createExam()


/***********************************************************************************************/
/**                                                                                           **/
/**                                            createStrand()                                      **/
/**                                                                                           **/
/***********************************************************************************************/

public void createStrand(Hashtable userHash, 
                         ArrayList responseBodyArrayList) 
{

    int iSyllabus = (int)userHash["Syllabus"];

    HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];

    string sTitle = httpRequest["Title"];

    // Works the same way as createExam but with type "2", which marks a strand.
    string sType = "2"; // strand;
    string sDomain = "0";
    string sAnnounce = "0";

    Item item = new Item();
    int iItem = item.createModuleAndRegisterItInModuleIndex(sTitle, sType, sDomain, sAnnounce, userHash, responseBodyArrayList);

    // A -1 from the create call ends the method before editModule runs.
    if (iItem == -1)
        return;

    string sItem = "" + iItem;

    string sCriterion = "-1";

    // The new strand is passed to editModule the same way an exam is, with criterion "-1" and the
    // current syllabus.
    item.editModule(sCriterion, sItem, iSyllabus.ToString(), 
                   userHash, responseBodyArrayList);

} // end createStrand()


    } // end class Exam


} // end namespace Serf
