/*
 * Shows, resumes, cancels or records a break out of the Exam/Strand/Survey/Diagnostic module a
 * user is in, with progress kept in userHash and a ModuleStatus table. displayResumeModuleMessage
 * draws a form that posts to ResumeModule and, for some user levels, links to CancelModule with
 * the interrupted command appended. resumeModule then branches on the stored ModulePhase to the
 * screen that continues the module, while cancelModuleRerouteCommand clears the status and starts
 * whatever module the interrupted command asked for. examBreakout writes an ItemResults row with
 * ParameterID 28, which didStudentBreakOutOfModule later looks for, and the remaining helpers each
 * run one query and return -1, 0 or false when nothing matches. Status is cleared by calling
 * deleteUserFromModuleStatusTable and then fillHashWithModuleStatusValues, so that userHash again
 * matches the table.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
namespace Serf
{
    public partial class Exam : Utility
    {
        /// <summary>
        /// Builds the page shown when a user with an unfinished module issues another command.
        /// iResumeMode 1 requires a stored ModuleTitle and uses the need-to-resume wording; any
        /// other value uses the resuming wording and shows the title only if one exists. Each piece
        /// of text is first set to the exam wording and then replaced when the module type is
        /// strand, survey or diagnostic.
        /// </summary>
        public void displayResumeModuleMessage(int iResumeMode, Hashtable userHash,
                                            ArrayList responseBodyArrayList)
        {
            // These values are unboxed directly, so Command, ID and Level must be present in
            // userHash and hold the types cast here; a missing int key makes the cast throw.
            string sUsercommand = (string)userHash["Command"];
            int iUserID = (int)userHash["ID"];
            int iUserLevel = (int)userHash["Level"];
            string sMessageMain = "";
            string sModuleTitle = "";
            //now we need to discover whether the problem exists in a generic module,
            //a strand, a survey, or a diagnostic
            int iModuleID = (int)userHash["ModuleID"];
            // Type 1 is kept without a database lookup when ModuleID is -1. Only a real module id
            // is passed to GetModuleType, as a string.
            int iModuleType = 1;
            if (iModuleID != -1)
            {
                iModuleType = this.GetModuleType(iModuleID.ToString(), userHash);
            }
            //We present a single yes/no question to the user because we assume he or she is dawdling during the effort to take the module.
            BeginHtmlForm("post", true,
                        c.sMyIPAddress + "/Default.aspx?ResumeModule",
                        responseBodyArrayList);
            // By this point the form has already been opened. Mode 1 insists on a title and
            // reports the module as needing to be resumed; every other mode reports it as being
            // resumed.
            if (iResumeMode == 1)
            {
                //in most cases we should have the module title handy. So we should find something in the userHash
                sModuleTitle = (string)userHash["ModuleTitle"];
                // A missing title in mode 1 is treated as a status that can't be resumed. The
                // user's row is cleared, the hash is reloaded to match, and the syllabus is shown
                // in place of the resume form.
                if (sModuleTitle == null)
                {
                    //remove this user from the ModuleStatus table
                    this.deleteUserFromModuleStatusTable(iUserID, userHash,
                                                        responseBodyArrayList);
                    //fill user hash with the fresh status values
                    this.fillHashWithModuleStatusValues(userHash);
                    // The syllabus view receives the hash that was just refreshed, so it sees the
                    // user as no longer inside a module.
                    Syllabus syllabus = new Syllabus();
                    syllabus.viewSyllabus(2, 0,
                            null,
                            false, false,
                            false,
                    false, userHash, responseBodyArrayList);
                    // Returns before the prompt and button are appended, so the page holds only
                    // the syllabus output after the opened form.
                    return;
                }
                // The exam text is the default. If the type matches none of the three checks
                // below, as can happen when ModuleID was -1 and the type stayed at 1, the exam
                // wording stays.
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeExam, userHash,
                                                          responseBodyArrayList);
                if (iModuleType == c.MODULE_TYPE_STRAND)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeStrand, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeSurvey, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeAssess, userHash,
                                                           responseBodyArrayList);
                }
                // The heading comes first, then the module title under it as a second heading.
                AppendHtmlHeading(sMessageMain, true, false, 2, userHash, responseBodyArrayList);
                // HTML tags are stripped from the stored title, and hex character codes are then
                // turned into characters before display.
                sModuleTitle = StripHtml(sModuleTitle);
                AppendHtmlHeading(
                    this.ConvertHtmlHexCodesToChars(sModuleTitle, false), 
                    true, true, 0, userHash,
                      responseBodyArrayList);
                // A small spacer separates the title from the framed message body that follows.
                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                // Opens the elastic frame that holds the message, prompt, button and cancel links.
                // It is closed just before the form is closed at the end of the method.
                BeginHtmlElasticFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                // Same default-then-override choice as the heading, this time for the longer
                // explanatory message.
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeExamMsg, userHash,
                                                          responseBodyArrayList);
                if (iModuleType == c.MODULE_TYPE_STRAND)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeStrandMsg, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeSurveyMsg, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNeedToResumeAssessMsg, userHash,
                                                           responseBodyArrayList);
                }
                // The message is appended as screen-coloured text inside the frame.
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true, responseBodyArrayList);
                
            }
            else
            {
                // Outside mode 1 the heading is chosen the same way, but from the resuming texts.
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExam, userHash,
                                                          responseBodyArrayList);
                if (iModuleType == c.MODULE_TYPE_STRAND)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrand, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurvey, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssess, userHash,
                                                           responseBodyArrayList);
                }
                AppendHtmlHeading(sMessageMain, true, false, 2, userHash, responseBodyArrayList);

                // Here the title is optional. When ModuleTitle is null, both the title heading and
                // the spacer are skipped and the page still renders.
                sModuleTitle = (string)userHash["ModuleTitle"];
                if (sModuleTitle != null)
                {
                    sModuleTitle = StripHtml(sModuleTitle);
                    AppendHtmlHeading(
                        this.ConvertHtmlHexCodesToChars(sModuleTitle, false), 
                        true, true, 0, userHash,
                      responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                }
                // The frame is opened here whether or not a title was shown, so the closing call
                // at the end always has a matching open.
                BeginHtmlElasticFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExamMsg, userHash,
                                                          responseBodyArrayList);
                if (iModuleType == c.MODULE_TYPE_STRAND)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrandMsg, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_SURVEY)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurveyMsg, userHash,
                                                           responseBodyArrayList);
                }
                else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssessMsg, userHash,
                                                           responseBodyArrayList);
                }
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true, responseBodyArrayList);
            }
            // The prompt is shared by both modes and chosen with the same exam-first override.
            sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingExamPrompt, userHash,
                                                          responseBodyArrayList);
            if (iModuleType == c.MODULE_TYPE_STRAND)
            {
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingStrandPrompt, userHash,
                                                       responseBodyArrayList);
            }
            else if (iModuleType == c.MODULE_TYPE_SURVEY)
            {
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingSurveyPrompt, userHash,
                                                       responseBodyArrayList);
            }
            // This check is a separate if, not part of the chain above. It gives the same result
            // as long as the diagnostic type differs from the strand and survey types.
            if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                      sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingAssessPrompt, userHash,
                                                       responseBodyArrayList);
            }
            // Prompt text goes above the submit button. The button posts the form to the
            // ResumeModule address.
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true, responseBodyArrayList);
            sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleResumingButton,  userHash,
                                                          responseBodyArrayList);
            // The submit button's label is always the translated resume-button text, whatever the
            // module type.
            this.AppendHtmlSubmitButton(sMessageMain, false, responseBodyArrayList);
            // Levels below 5 get an untranslated English offer to cancel. Level 4 reads "a
            // teaching assistant", level 3 reads "an instructor", and every other level below 5
            // reads "an administrator".
            if (iUserLevel < 5)
            {
                sMessageMain = "Since you are logged on as ";
                if (iUserLevel == 4)
                {
                    sMessageMain = sMessageMain + "a teaching assistant";
                }
                else if (iUserLevel == 3)
                {
                    sMessageMain = sMessageMain + "an instructor";
                }
                else
                {
                    // This else catches levels 2, 1, 0 and any negative value, since all of them
                    // pass the < 5 test.
                    sMessageMain = sMessageMain + "an administrator";
                }
                // The sentence is split over two appended texts. This first half ends with "you
                // may", and the link sentence below completes it.
                sMessageMain = sMessageMain + ", however, you may";
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true,
                                    responseBodyArrayList);
                // The link path is CancelModule/ followed by the HTML-encoded original command.
                // cancelModuleRerouteCommand removes the 12 characters of "CancelModule" and then
                // the slash, which leaves the original command again.
                sMessageMain = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CancelModule/" + System.Net.WebUtility.HtmlEncode(sUsercommand) + "\">cancel this module</a> ";
                // A command starting with takeExam means the user was trying to start a new exam,
                // so the wording promises to begin it after the cancel.
                if (sUsercommand.StartsWith("takeExam"))
                {
                    sMessageMain = sMessageMain + "and begin the new one.";
                }
                else
                {
                    sMessageMain = sMessageMain + "and do something else.";
                }
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true,
                                    responseBodyArrayList);
                
            }
            // Level 5 gets a translated cancel link only for strands. Level 5 users in an exam or
            // diagnostic, and any level above 5, see no cancel link at all.
            if (iUserLevel == 5 && iModuleType == c.MODULE_TYPE_STRAND)
            {
                // Commands that begin another module (takeExam or beginStrand) get the "for
                // another" texts. Any other command gets the "for other" texts.
                if (sUsercommand.StartsWith("takeExam")
                    || sUsercommand.StartsWith("beginStrand"))
                {
                    // The message is built as translated begin text, an anchor to
                    // CancelModule/command whose label is the translated hyper text, then
                    // translated end text.
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherBegin, userHash,
                                                           responseBodyArrayList)
                                                    + "<a href=\"" + c.sMyIPAddress
                                                    + "/Default.aspx?CancelModule/" 
                                                    + System.Net.WebUtility.HtmlEncode(sUsercommand) + "\">"
                                                    + this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherHyper, 
                                                    userHash,
                                                    responseBodyArrayList)
                                                    + "</a>" +
                                                    this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherEnd, userHash,
                                                           responseBodyArrayList);
                }
                else
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherBegin, userHash,
                                                           responseBodyArrayList)
                                                    + "<a href=\"" + c.sMyIPAddress
                                                    + "/Default.aspx?CancelModule/" 
                                                    + System.Net.WebUtility.HtmlEncode(sUsercommand) + "\">"
                                                    + this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherHyper, 
                                                    userHash,
                                                    responseBodyArrayList)
                                                    + "</a>" +
                                                    this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherEnd, userHash,
                                                           responseBodyArrayList);
                }
                // Appended inside the same frame as the prompt and button.
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true,
                                   responseBodyArrayList);
                
            }
            // Same structure for surveys, except that takeSurvey replaces beginStrand as the
            // command that begins another module.
            if (iUserLevel == 5 && iModuleType == c.MODULE_TYPE_SURVEY)
            {
                if (sUsercommand.StartsWith("takeExam") || 
                    sUsercommand.StartsWith("takeSurvey"))
                {
                    
                    // Uses the same three-part begin/hyper/end construction as the strand case,
                    // with the survey-specific test above.
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherBegin, userHash,
                                                           responseBodyArrayList)
                                                    + "<a href=\"" + c.sMyIPAddress
                                                    + "/Default.aspx?CancelModule/" 
                                                    + System.Net.WebUtility.HtmlEncode(sUsercommand) + "\">"
                                                    + this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherHyper, 
                                                    userHash,
                                                    responseBodyArrayList)
                                                    + "</a>" +
                                                    this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForAnotherEnd, userHash,
                                                           responseBodyArrayList);
                }
                else
                {
                    sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherBegin, userHash,
                                                           responseBodyArrayList)
                                                    + "<a href=\"" + c.sMyIPAddress
                                                    + "/Default.aspx?CancelModule/" 
                                                    + System.Net.WebUtility.HtmlEncode(sUsercommand) + "\">"
                                                    + this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherHyper, 
                                                    userHash,
                                                    responseBodyArrayList)
                                                    + "</a>" +
                                                    this.GetTranslatedOrDefaultText(c.TRANS_ModuleCanCancelForOtherEnd, userHash,
                                                           responseBodyArrayList);
                }
                // Appended inside the same frame as the prompt and button.
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true,
                                   responseBodyArrayList);
                
            }
            // The frame is closed before the form, the reverse of the order in which they were
            // opened.
            ConcludeHtmlElasticFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
        }//end of displayResumeModuleMessage()
        //</displayResumeModuleMessage>

        public void examBreakout(Hashtable userHash,
                                            ArrayList responseBodyArrayList)
        {
            // All status values are copied out of userHash here, before
            // fillHashWithModuleStatusValues refreshes the hash further down. The ItemResults row
            // therefore records where the user was, not the cleared status.
            int iModuleSyllabusID = (int)userHash["Syllabus"];
            int iModulePhase = (int)userHash["ModulePhase"];
            int iModuleID = (int)userHash["ModuleID"];
            int iModuleMode = (int)userHash["ModuleMode"];
            int iModuleCriterion = (int)userHash["ModuleCriterion"];
            int iModuleReviewing = (int)userHash["ModuleReviewing"];
            int iModuleSection = (int)userHash["ModuleSection"];
            // The hash key is ModuleTry. The value is written to ItemResults in the position that
            // the count queries below filter as Retry.
            int iModuleRetry = (int)userHash["ModuleTry"];
            int iModuleRound = (int)userHash["ModuleRound"];
            int iModuleEventID = (int)userHash["ModuleEventID"];
            //iModuleItem is the position number of the question
            int iModuleItem = (int)userHash["ModuleItem"];
            int iModulePoolID = (int)userHash["SectionPoolID"];
            int iModuleUserID = (int)userHash["ID"];
            int iModuleGeneration = (int)userHash["SectionGeneration"];
            int iCourseID = (int)userHash["Course"];
            string sModuleName = (string)userHash["ModuleTitle"];
            // ParameterID 28 marks a row as a breakout. didStudentBreakOutOfModule tests for this
            // same value.
            int iParameterID = 28;
            string sMessageMain = "";

            // A phase of -1 means no module is active. A notice is shown and nothing is deleted or
            // written.
            if (iModulePhase == -1)
            {
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNoNeedToBreakExam, userHash,
                                                          responseBodyArrayList);
                AppendHtmlHeading(sMessageMain, true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleNoNeedToBreakExamMsg, userHash,
                                                          responseBodyArrayList);
                this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessageMain, true, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return;
            }
            // The syllabus position is looked up before the status row is deleted. It becomes the
            // Event number in the return link, so a position of 3 gives Default.aspx?Event3.
            int iModuleSyllabusPosition = WhatSyllabusPositionIsThisEventID
                (iModuleSyllabusID, iModuleEventID, userHash, responseBodyArrayList);
            // Translates the current item position in the section's pool into an ItemID. If no
            // Pools row matches, -1 is stored as the question id.
            int iPresentQuestionID = getItemIDforItemInPool(iModuleItem, iModulePoolID, userHash,
                                                             responseBodyArrayList);
            string sSQLcommand = "";
            int iSQLtransactionStatus = 0;
            // The breakout time is taken as milliseconds since the Java epoch and stored as a
            // string in the row below.
            JavaDate jDate = new JavaDate();
            long lTimeInJavaEpochMilliSeconds = jDate.getTime();
            //remove this user from the ModuleStatus table because we are breaking out her and must
            //record where she is in the events of this module
            this.deleteUserFromModuleStatusTable(iModuleUserID, userHash,
                                                    responseBodyArrayList);
            //fill user hash with the fresh status values
            this.fillHashWithModuleStatusValues(userHash);
            
            // The values are positional, so their order must match the ItemResults column order.
            // After the round come an empty string, two zeros, the quoted millisecond timestamp
            // and a final empty string.
            sSQLcommand = "insert into ItemResults values ("
                   + iModuleUserID + ", "
                   + iPresentQuestionID + ", "
                   + iParameterID + ", "
                   + iModuleID + ", "
                   + iModuleSection + ", "
                   + iModulePoolID + ", "
                   + iModuleItem + ", "
                   + iCourseID + ", "
                   + iModuleSyllabusID + ", "
                   + iModuleEventID + ", "
                   + iModuleRetry + ", "
                   + iModuleRound + ", "
                   + "'', 0, 0, '"
                   + lTimeInJavaEpochMilliSeconds.ToString() + "', '')";
            // A status of 0 is treated as failure. The user then gets an error page, while the
            // ModuleStatus row has already been deleted.
            iSQLtransactionStatus = this.SubmitSQLExecuteNonQuery(sSQLcommand, userHash);
            if (iSQLtransactionStatus == 0)
            {
                AppendHtmlHeading("Breakout Not Recorded", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The sql command to record the breakout in the ItemResults table failed.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please inform your Serf system staff of this problem.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return;
            }
            // Only after the insert succeeds is a confirmation shown, with a link back to the
            // module's event in the syllabus.
            sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneHeading, userHash,
                                                          responseBodyArrayList);
            AppendHtmlHeading(sMessageMain, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The message is translated begin text, an anchor whose label is translated hyper
            // text, then translated end text.
            sMessageMain = this.GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgBegin, userHash,
                                                          responseBodyArrayList) +
                                    "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Event" + iModuleSyllabusPosition + "\">"
                                    + this.GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgHyper, userHash,
                                                          responseBodyArrayList)
                                    + "</a>" +
                                    this.GetTranslatedOrDefaultText(c.TRANS_ModuleBreakOutDoneMsgEnd, userHash,
                                                          responseBodyArrayList);
            this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sMessageMain, true,
                                    responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);
            // The normal option menu for the user's type and level follows the confirmation,
            // centred according to the sidebar setting.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        }//end of module breakout(...)
        //</module breakout(...)>

        ///<summary>
        ///When the user sitting at this computer resumes use of an Exam/Strand/Survey/Diagnostic that
        ///was previously quit without the user having pressed the exit link, we must redirect where
        ///control of program flow resumes based on exactly where in the Syllabus for the course this
        ///Module exists.
        ///These choices are:
        ///1 start something (the phase is either MODULE_PHASE_BEGIN_MODULE or MODULE_PHASE_BEGIN_SECTION)
        ///2 resume where you left off
        ///</summary>
        ///<remarks>
        /// <li>The module must not be totally over.</li>
        ///</remarks>
        public void resumeModule(Hashtable userHash,
                                            ArrayList responseBodyArrayList)
        {
            // Of the status values, only ID, ModuleID, ModulePhase, ModuleEventID and
            // ModuleSection are read. The phase handlers called below receive the whole hash.
            int iUserID = (int)userHash["ID"];
            int iModuleID = (int)userHash["ModuleID"];
            int iModulePhase = (int)userHash["ModulePhase"];
            int iModuleEventID = (int)userHash["ModuleEventID"];
            int iModuleSection = (int)userHash["ModuleSection"];


            // The module's event id is republished under EventID for the handlers below.
            int iModuleStrand = iModuleEventID;
            if (userHash.ContainsKey("EventID"))
            {
                // Hashtable.Add throws when the key already exists, so an older EventID entry is
                // removed first.
                userHash.Remove("EventID");
            }
            userHash.Add("EventID", iModuleStrand);
            int iModuleParameterID = -1;
            // For the display-item phase these -1 values are passed through unchanged as question
            // id, parameter id and timestamp.
            int iPresentQuestionID = -1;
            long lTimeInJavaEpochMilliSeconds = -1L;

            // Any negative section, -1 included, counts as a module that ended after the user
            // left. Control passes to cancelModuleRerouteCommand, which clears the status and acts
            // on the current command.
            if (iModuleSection == -1 || iModuleSection < 0)
            {
                //this module has finished after the student quit out of the browser.
                //We simply redirect the user.
                this.cancelModuleRerouteCommand(userHash, responseBodyArrayList);
                return;
            }
            string sUsercommand = (string)userHash["Command"];
            string sModuleCommand = "";
            string sResponseString = "";
            //Here we figure out where to send the student.
            int iModuleType = 1;
            if (iModuleID != -1)
            {
                // The type is looked up here, but none of the branches below depend on it.
                iModuleType = this.GetModuleType(iModuleID.ToString(), userHash);
            }
            // Phase -1 means the module is over. The user gets a completion message with a link to
            // CurrentClass, and the status row is left as it is.
            if (iModulePhase == -1)
            {
                sModuleCommand = GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnBegin,
                     userHash, responseBodyArrayList)
                     + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CurrentClass\">"
                     + GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnMiddle,
                     userHash, responseBodyArrayList)
                     + "</a>" +
                     GetTranslatedOrDefaultText(c.TRANS_ModuleOverYouReturnEnd, userHash,
                                                          responseBodyArrayList);
                // The link sentence is the message body and the translated completed title is its
                // heading. The three empty strings fill the remaining parameters.
                AppendHtmlTotalFeedbackMessage(
                                                GetTranslatedOrDefaultText(c.TRANS_ModuleCompletedTitle, 
                                                userHash, responseBodyArrayList),
                                                sModuleCommand, "", "", "", userHash, responseBodyArrayList);
                return;
            }// end of check for an idle or finished module
            else if (iModulePhase == c.MODULE_PHASE_BEGIN_MODULE)
            {
                // A module that had not started is shown its start form again.
                displayTakeAnExamForm(userHash, responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_BEGIN_MODULE
            else if (iModulePhase == c.MODULE_PHASE_BEGIN_SECTION)
            {
                // A section that had not started is shown its begin-section form again.
                this.displayModuleBeginCurrentSectionForm(userHash, responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_BEGIN_SECTION
            else if (iModulePhase == c.MODULE_PHASE_DISPLAY_ITEM)//This is when the question is not yet displayed.
            {
                // The item had not yet been displayed, so it is requested with the -1 placeholders
                // set above.
                this.displayItemForModule(iPresentQuestionID, iModuleParameterID, lTimeInJavaEpochMilliSeconds, userHash,
                        responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_DISPLAY_ITEM
            else if (iModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK)
            {
                //last step was Positive Feedback
                this.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                // Once positive feedback has been shown, resuming moves on to the next question
                // rather than repeating the feedback.
                return;
            }//end of check for MODULE_PHASE_POSITIVE_FEEDBACK
            else if (iModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK)
            {
                //last step was NEGATIVE Feedback
                this.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                // Negative feedback is handled like positive feedback: the next normal question is
                // asked.
                return;
            }//end of check for MODULE_PHASE_NEGATIVE_FEEDBACK
            else if (iModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK)
            {
                //last step was No Answer Instructions-you were reminded to answer the question
                this.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                // A no-answer reminder likewise moves on to the next normal question.
                return;
            }//end of check for MODULE_PHASE_NO_ANSWER_FEEDBACK

            //changed answers
            else if (iModulePhase == c.MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER)
            {
                //last step was Positive Feedback CHANGED ANSWER
                this.reviewChangeSectionAnswers(userHash,
                responseBodyArrayList);
                // All three changed-answer feedback phases return to the review/change screen, not
                // to the next question.
                return;
            }//end of check for MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER
            else if (iModulePhase == c.MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER)
            {
                //last step was NEGATIVE Feedback CHANGED ANSWER
                this.reviewChangeSectionAnswers(userHash,
                responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER
            else if (iModulePhase == c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER)
            {
                //last step was No Answer Instructions CHANGED ANSWER-you were reminded to answer the question
                this.reviewChangeSectionAnswers(userHash,
                responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER

            else if (iModulePhase == c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK)
            {
                //last step was Judged Hide Feedback
                this.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                // The judged-hide-feedback phase also continues with the next normal question.
                return;
            }//end of check for MODULE_PHASE_JUDGED_HIDE_FEEDBACK
            else if (iModulePhase == c.MODULE_PHASE_END_SECTION)
            {
                // The end-of-section, end-of-module, user-comment and review phases each reopen
                // their own screen.
                this.displayModuleEndSectionScreen(userHash,
                responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_END_SECTION
            else if (iModulePhase == c.MODULE_PHASE_END_MODULE)
            {
                this.displayEndModuleScreen(userHash,
                responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_END_MODULE
            else if (iModulePhase == c.MODULE_PHASE_USER_COMMENT)
            {
                this.displayModuleUserCommentScreen(userHash,
                responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_USER_COMMENT
            else if (iModulePhase == c.MODULE_PHASE_REVIEW_SECTION)
            {
                this.reviewChangeSectionAnswers( userHash,
                                                 responseBodyArrayList);
                return;
            }//end of check for MODULE_PHASE_REVIEW_SECTION
            else
            {
                // Any other phase is treated as an unknown status. The user's row is deleted, the
                // hash is reloaded, and a status-reset message is shown in place of a module
                // screen.
                sResponseString = sUsercommand.Substring(11);
                //We do not understand the user's command... Therefore, return to the class.
                //remove this user from the ModuleStatus table
                this.deleteUserFromModuleStatusTable(iUserID, userHash,
                                                        responseBodyArrayList);
                //fill user hash with the fresh status values
                this.fillHashWithModuleStatusValues(userHash);
                //instead of reaching this point, the user should have been offramped. Therefore, display
                // the current module message screen..
                this.AppendHtmlTotalFeedbackMessage(
                                                    GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetTitle,
                                                      userHash, responseBodyArrayList),
                                                      GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetMessage,
                                                      userHash, responseBodyArrayList),
                                                    "", "", "",
                                                    userHash, responseBodyArrayList);
                return;
            }// end of failed to recognize any phase

        }//end of resumeModule(...)
        //</resumeModule(...)>

        ///<summary>
        ///Cancels the module the user was in: the user's ModuleStatus row is removed and,
        ///when the command that was interrupted begins a new Exam/Strand/Survey/Diagnostic,
        ///that new module is begun instead.
        ///</summary>
        public void cancelModuleRerouteCommand(Hashtable userHash,
                                            ArrayList responseBodyArrayList)
        {
            // The type found below is not used by the branches, which choose the type from the
            // command text instead.
            int iUserID = (int)userHash["ID"];
            int iModuleID = (int)userHash["ModuleID"];

            int iModuleType = 1;
            if (iModuleID != -1)
            {
                iModuleType = this.GetModuleType(iModuleID.ToString(), userHash);
            }

            // The hash key Command is expected to begin with CancelModule/. For example,
            // "CancelModule/beginStrand" becomes "/beginStrand" after Substring(12) and
            // "beginStrand" after TrimStart.
            string sUsercommand = (string)userHash["Command"];
            string sResponseString = sUsercommand.Substring(12).TrimStart('/');
            // Command is overwritten with the inner command, so anything in this request that
            // reads userHash["Command"] afterwards sees beginStrand or takeExam rather than the
            // cancel request.
            userHash["Command"] = sResponseString;
            //remove this user from the ModuleStatus table
            this.deleteUserFromModuleStatusTable(iUserID, userHash,
                                                    responseBodyArrayList);
            //fill user hash with the fresh status values
            this.fillHashWithModuleStatusValues(userHash);

            // The four prefixes map to exam, strand, survey and diagnostic. Apart from the module
            // type passed to beginModule, the branches are identical.
            if (sResponseString.StartsWith("takeExam"))
            {
                // iModuleID still holds the value read before the status was cleared. Phase 0 is
                // written only when that old id was a real module, not -1 or 0.
                if (iModuleID != -1 && iModuleID != 0)
                {
                    this.updateModuleStatusPhase(0, iUserID, userHash,
                        responseBodyArrayList);
                }
                // The module is begun with the id string "-1".
                this.beginModule(c.MODULE_TYPE_EXAM, "-1", userHash,
                    responseBodyArrayList);
                return;
            }
            else if (sResponseString.StartsWith("beginStrand"))
            {
                if (iModuleID != -1 && iModuleID != 0)
                {
                    this.updateModuleStatusPhase(0, iUserID, userHash,
                        responseBodyArrayList);
                }
                this.beginModule(c.MODULE_TYPE_STRAND, "-1", userHash,
                    responseBodyArrayList);
                return;
            }
            else if (sResponseString.StartsWith("takeSurvey"))
            {
                if (iModuleID != -1 && iModuleID != 0)
                {
                    this.updateModuleStatusPhase(0, iUserID, userHash,
                        responseBodyArrayList);
                }
                this.beginModule(c.MODULE_TYPE_SURVEY, "-1", userHash,
                    responseBodyArrayList);
                return;
            }
            else if (sResponseString.StartsWith("beginDiagnostic"))
            {
                if (iModuleID != -1 && iModuleID != 0)
                {
                    this.updateModuleStatusPhase(0, iUserID, userHash,
                        responseBodyArrayList);
                }
                this.beginModule(c.MODULE_TYPE_DIAGNOSTIC, "-1", userHash,
                    responseBodyArrayList);
                return;
            }

            // A command that begins no module just clears the status and shows the reset title
            // with the has-been-reset message.
            this.AppendHtmlTotalFeedbackMessage(
                                                GetTranslatedOrDefaultText(c.TRANS_ModuleStatusResetTitle,
                                                userHash, responseBodyArrayList),
                                                GetTranslatedOrDefaultText(c.TRANS_ModuleStatusHasBeenResetMsg,
                                                userHash, responseBodyArrayList),
                                                "", "", "",
                                                userHash, responseBodyArrayList);

            return;

        }//end of cancelModuleRerouteCommand(...)
        //</cancelModuleRerouteCommand(...)>

        public int getItemIDforItemInPool(int intPosition, int intPoolID, Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            // Returns the ItemID at a position in a pool. The result stays -1 when no row matches.
            int iQuestionID = -1;

            string sQuery = "";

            sQuery = "Select ItemID from Pools where PoolID = "
                        + intPoolID + " and Position = " + intPosition;

            // The scalar call yields the first column of the first matching row, and a null return
            // keeps the -1 default.
            object oTableQueryReturnValue = SubmitSqlExecuteScalar(sQuery, userHash);

            if (oTableQueryReturnValue != null)
            {
                iQuestionID = (int)oTableQueryReturnValue;
            }
            return iQuestionID;
        }//end of getItemIDforItemInPool

        /// <summary>
        /// Same lookup as getItemIDforItemInPool, but reads TimeLimit. It returns -1 when the pool
        /// has no item at that position.
        /// </summary>
        public int getTimeLimitForItemInPool(int intPosition, int intPoolID, Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            int iTimeLimit = -1;

            string sQuery = "";

            sQuery = "Select TimeLimit from Pools where PoolID = "
                        + intPoolID + " and Position = " + intPosition;

            object oTableQueryReturnValue = SubmitSqlExecuteScalar(sQuery, userHash);

            if (oTableQueryReturnValue != null)
            {
                iTimeLimit = (int)oTableQueryReturnValue;
            }
            return iTimeLimit;
        }//end of getTimeLimitForItemInPool

        /// <summary>
        /// Counts how many ItemResults rows the user has in one section of one module attempt by
        /// reading every row. The count is 0 when nothing matches or no reader is returned.
        /// </summary>
        public int getHowManySectionQuestionsHaveBeenAsked(int intModuleID,
                                                    int intModuleEventID, int intModuleSection,
                                                       int intSyllabusID, int intCourseID,
                                                       int intUserID, int intModuleTry,
                                                       Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            int iHowManyHaveBeenAsked = 0;//default
            string sQuery = "";

            // The filter covers user, module, event, section, syllabus, course and Retry, so rows
            // from other attempts are not counted.
            sQuery = "Select ItemID from ItemResults where UserID = "
                + intUserID
                + " and ModuleID = " + intModuleID
                + " and EventID = " + intModuleEventID
                + " and Section = " + intModuleSection
                + " and SyllabusID = " + intSyllabusID
                + " and CourseID = " + intCourseID
                + " and Retry = " + intModuleTry;

            // The reader is read only to count rows. The ItemID values themselves are never looked
            // at.
            SqlDataReader oTableQueryReturnValue = SubmitSqlExecuteReader(sQuery, true, userHash);

            if (oTableQueryReturnValue != null)
            {
                while (oTableQueryReturnValue.Read())
                {
                    iHowManyHaveBeenAsked = iHowManyHaveBeenAsked + 1;
                }
                // The reader is closed only when one was returned. A null reader leaves the count
                // at 0.
                oTableQueryReturnValue.Close();
            }
            return iHowManyHaveBeenAsked;
        }//end of getHowManySectionQuestionsHaveBeenAsked

        /// <summary>
        /// Same count as above, with an extra filter on Round, so only the current round's rows are
        /// counted.
        /// </summary>
        public int getHowManySectionQuestionsHaveBeenAskedThisRound(int intModuleID,
                                                    int intModuleEventID, int intModuleSection,
                                                       int intSyllabusID, int intCourseID,
                                                       int intUserID, int intModuleTry, 
                                                       int intModuleRound,
                                                       Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            int iHowManyHaveBeenAsked = 0;//default
            string sQuery = "";

            sQuery = "Select ItemID from ItemResults where UserID = "
                + intUserID
                + " and ModuleID = " + intModuleID
                + " and EventID = " + intModuleEventID
                + " and Section = " + intModuleSection
                + " and SyllabusID = " + intSyllabusID
                + " and CourseID = " + intCourseID
                + " and Round = " + intModuleRound
                + " and Retry = " + intModuleTry;

            SqlDataReader oTableQueryReturnValue = SubmitSqlExecuteReader(sQuery, true, userHash);

            if (oTableQueryReturnValue != null)
            {
                while (oTableQueryReturnValue.Read())
                {
                    iHowManyHaveBeenAsked = iHowManyHaveBeenAsked + 1;
                }
                oTableQueryReturnValue.Close();
            }
            return iHowManyHaveBeenAsked;
        }//end of getHowManySectionQuestionsHaveBeenAskedThisRound

        /// <summary>
        /// Returns the score with the highest Retry for section 1 of this module and event, or -1
        /// when the user has no ModuleResults row.
        /// </summary>
        public int getMostRecentScoreOnModule(int intModuleID, int intUserID, int intCourseID,
                                                int intSyllabusID, int intModuleEventID,
                                                Hashtable userHash,
                                                ArrayList responseBodyArrayList)
        {
            int iScoreThusFar = -1;//default

            string sQuery = "";

            // Ordering by Retry descending puts the latest attempt first, and that first row is
            // the one the scalar call returns. With attempts 1, 2 and 3 the score of attempt 3 is
            // used.
            sQuery = "Select Score from ModuleResults where UserID = "
                + intUserID + " and ModuleID = " + intModuleID
                + " and Section = 1 " + " and SyllabusID = " + intSyllabusID
                + " and CourseID = " + intCourseID + " and EventID = " + intModuleEventID
                + " order by Retry desc";

            object oTableQueryReturnValue = SubmitSqlExecuteScalar(sQuery, userHash);

            if (oTableQueryReturnValue != null)
            {
                iScoreThusFar = (int)oTableQueryReturnValue;

            }
            return iScoreThusFar;
        }//end of getMostRecentScoreOnModule

        /// <summary>
        /// Returns true only when the user's most recent ItemResults row for this module and event
        /// carries ParameterID 28. An empty result gives false.
        /// </summary>
        public bool didStudentBreakOutOfModule(int intModuleID, int intUserID, int intCourseID,
                                                int intSyllabusID, int intModuleEventID,
                                                Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            bool bBreakOutLastTime = false; //default

            int iParameterValue = -1;

            string sQuery = "";

            // DateTime holds millisecond counts as strings, so sorting by length first gives
            // numeric order. "999" comes before "1000", whereas a plain text sort would put "1000"
            // first.
            sQuery = "Select ParameterID from ItemResults where UserID = " + intUserID
                    + " and ModuleID = " + intModuleID
                    + " and EventID = " + intModuleEventID
                    + " and SyllabusID = " + intSyllabusID
                    + " and CourseID = " + intCourseID
                    + " order by datalength(DateTime), DateTime";

            SqlDataReader oTableQueryReturnValue = SubmitSqlExecuteReader(sQuery, true, userHash);

            if (oTableQueryReturnValue != null)
            {
                // The flag is overwritten on every row. After the loop it reflects only the last
                // row in time order, so an earlier breakout followed by any other row gives false.
                while (oTableQueryReturnValue.Read())
                {
                    iParameterValue = (int) oTableQueryReturnValue["ParameterID"];
                    if (iParameterValue == 28 )
                    {
                        bBreakOutLastTime = true;
                    }
                    else
                    {
                        bBreakOutLastTime = false;
                    }
                }
                oTableQueryReturnValue.Close();
            }
            return bBreakOutLastTime;
        }//end of didStudentBreakOutOfModule

        /// <summary>
        /// Reports whether any ItemResults row exists for this user, module, event, syllabus and
        /// course. The sort order has no effect on the outcome.
        /// </summary>
        public bool didStudentBeginModule(int intModuleID, int intUserID, int intCourseID,
                                                int intSyllabusID, int intModuleEventID,
                                                Hashtable userHash,
                                                            ArrayList responseBodyArrayList)
        {
            bool bBeginHasOccurred = false; //default


            string sQuery = "";

            sQuery = "Select ParameterID from ItemResults where UserID = " + intUserID
                    + " and ModuleID = " + intModuleID
                    + " and EventID = " + intModuleEventID
                    + " and SyllabusID = " + intSyllabusID
                    + " and CourseID = " + intCourseID
                    + " order by datalength(DateTime), DateTime";

            object oTableQueryReturnValue = SubmitSqlExecuteScalar(sQuery, userHash);

            // Any non-null scalar counts as a begun module, whatever the ParameterID value is.
            if (oTableQueryReturnValue != null)
            {
                bBeginHasOccurred = true;
            }
            return bBeginHasOccurred;
        }//end of didStudentBeginModule

        /// <summary>
        /// Reads the module's own Criterion from its section 1 row in Modules. When no row exists,
        /// an error block is appended to the page and -1 is returned.
        /// </summary>
        public int getCriterionScoreForModule(int intModuleID,
                                            Hashtable userHash,
                                            ArrayList responseBodyArrayList)
        {
            //Note: this getter does not get the current criterion for the user, it gets the
            // innate criterion for the exam, whether the user accomplished it or not.
            // Also it has been specified that the section should be section 1 in order
            // to find the criterion for an exam.
            int iCriterionScore = -1;
            string sQuery = "";
            // Fixing Section = 1 follows the note above. Criteria stored on other sections are
            // never read.
            sQuery = "Select Criterion from Modules where ModuleID = " + intModuleID
                + " and Section = 1";

            object oTableQueryReturnValue = SubmitSqlExecuteScalar(sQuery, userHash);

            if (oTableQueryReturnValue != null)
            {
                iCriterionScore = (int) oTableQueryReturnValue;

            }
            else
            {
                // The error is written straight into the response. Callers still get -1 and go on
                // adding their own output after it.
                AppendHtmlHeading("Exam Not Found", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The exam was not found in the database.", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf administrator.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                return -1;
            }
            return iCriterionScore;
        }//end of getCriterionScoreForModule

    }//end of Exam class
}//end of namespace
