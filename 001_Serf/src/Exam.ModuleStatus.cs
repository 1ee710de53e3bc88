/*
 * Handles a learner's per-user module (exam) status: drawing the end-of-section screen, sending
 * the user back to the syllabus, clearing the shared module cache, and updating single columns of
 * the ModuleStatus table. Per-user state travels in userHash, and each method reads its values
 * through casts that assume the keys are present and of the right type. HTML is built by appending
 * to responseBodyArrayList, so the order of the Append and Begin/Conclude calls is the order of
 * the page. displayModuleEndSectionScreen either hands off at once to beginNextSection or renders
 * a form that posts back to the BeginNextSection command. The update methods write to the database
 * by UserID and CourseID, and only the Phase and Round updaters also refresh the matching userHash
 * value.
 */
namespace Serf {
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Reflection;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Xml.XPath;

    public partial class Exam:Utility {
        /// <summary>
        /// Reads the section state from userHash, fetches the stored section score, checks the time
        /// limits, then decides whether a results screen is needed. If none of the display
        /// conditions hold, control goes to beginNextSection and no HTML is added here. Otherwise a
        /// form is built with headings, time-out text, score text, optional afterward text and
        /// pass/fail link, and Next/Finish buttons, plus an optional review of the section's items.
        /// Each (int) or (long) unboxing throws if its userHash key is missing or holds another
        /// type.
        /// </summary>
        public void displayModuleEndSectionScreen(Hashtable userHash, ArrayList responseBodyArrayList) {
            // Show the Exam End of Section Screen
            int iExam = (int)userHash["ModuleID"];
            string sSectionAfterward = (string)userHash["SectionAfterward"];
            string sSectionFailedLink = (string)userHash["SectionFailedLink"];
            string sSectionPassedLink = (string)userHash["SectionPassedLink"];
            int iModuleSection = (int)userHash["ModuleSection"];
            int iExamTry = (int)userHash["ModuleTry"];
            int iExamRound = (int)userHash["ModuleRound"];
            int iExamEventID = (int)userHash["ModuleEventID"];
            int iSectionCompetency = (int)userHash["SectionCompetency"];
            int iSectionLength = (int)userHash["SectionLength"];
            int iSectionItemsNonPresenting = (int)userHash["SectionItemsNonPresenting"];
            // Items that count as presenting, used below only to choose plural or singular
            // competency text; for example a length of 10 with 2 non-presenting gives 8.
            int iSectionItemsPresenting = iSectionLength - iSectionItemsNonPresenting;
            int iSectionScoring = (int)userHash["SectionScoring"];
            int iSectionPassingScore = (int)userHash["SectionCriterion"];

            int iSectionFeedbackMode = (int)userHash["SectionFeedbackMode"];
            int iCourseID = (int)userHash["Course"];
            int iSyllabusID = (int)userHash["Syllabus"];
            int iUserID = (int)userHash["ID"];
            int iEventID = (int)userHash["Event"];
            int iSectionTimeLimit = (int)userHash["SectionTimeLimit"];
            long iSectionBegan = (long)userHash["ModuleSectionBegan"];

            // Need to use values now at time of end of section - would rather have these available than the old beginning of section values on return to module screen
            // But since they are stored and might be needed at return to the module screen, need to use new (temporary) storage variables for these values
            // and restore the old values before returning to the module screen - those storage variables are: ModuleFeedbackMode
            int iTempModuleFeedbackMode = getFeedbackSettingBasedOnModulePropertiesForAnsweringThisEvent(iExamEventID, iUserID, iCourseID, iSyllabusID, userHash, responseBodyArrayList);

            // A value of -1 from the module-properties lookup means no override, so the section's
            // own feedback mode stays. The override is local to this method and is not written
            // back into userHash.
            if (iTempModuleFeedbackMode != -1) {
                iSectionFeedbackMode = iTempModuleFeedbackMode;
            }

            string sSQL = "";
            JavaDate jDate = new JavaDate();
            // The time is taken once so that both the exam and the section expiry checks compare
            // against the same instant.
            long iCurrentTime = jDate.getTime();

            // The -1 sentinel stays in place when no ModuleResults row matches, which routes to
            // the retrieval error message below.
            int iSectionScore = -1;
            string sDateAndTime = null;
            SqlDataReader tmpReader;

            // The score row is matched on user, module, section, retry, course, syllabus and event
            // together.
            sSQL = "Select Score, DateTime " +
                    "from ModuleResults where UserID = " + iUserID +
                    " and ModuleID = " + iExam +
                    " and Section = " + iModuleSection +
                    " and Retry = " + iExamTry +
                    " and CourseID = " + iCourseID +
                    " and SyllabusID = " + iSyllabusID +
                    " and EventID = " + iExamEventID;

            tmpReader = SubmitSqlExecuteReader(sSQL, true, userHash);

            // A null reader ends the method with nothing appended for this screen.
            if (tmpReader == null) {
                return;
            }
            // If several rows match, each one overwrites the previous values, so the last row read
            // supplies the score.
            while (tmpReader.Read()) {
                iSectionScore = (int)tmpReader["Score"];
                sDateAndTime = (string)tmpReader["DateTime"];
                if (sDateAndTime != null) {
                    sDateAndTime = sDateAndTime.Trim();
                } else {
                    sDateAndTime = "";
                }
            }
            // The reader is closed before any further query is made with SubmitSqlExecuteReader.
            tmpReader.Close();

            if (iSectionScore == -1) {
                AppendHtmlTotalFeedbackMessage("Retrieval Problem", "The section score could not be found.", "Please report this problem to your instructor.", "", "", userHash, responseBodyArrayList);
                return;
            }

            bool bExamRanOutOfTime = false;
            int iSkippedQuestions = 0;

            // Check both exam's overall time limit and this section's time limit
            long iExamTimeLimit = getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(iExamEventID, iUserID, iCourseID, iSyllabusID, userHash, responseBodyArrayList);

            // The block is entered when either limit is positive. The section test reduces to
            // iSectionTimeLimit > 0, and once inside, the section expiry check runs even if only
            // the exam limit is set.
            if ((iExamTimeLimit > 0) || ((iSectionTimeLimit != -1) && (iSectionTimeLimit > 0))) {
                // Determine whether this section has expired
                // And if so to record each skipped question with a red x grade
                if (iExamTimeLimit > 0) {
                    // After the overall exam time has expired, the rows in ItemResults with
                    // ParameterID 26 for this user, module, section and retry are counted one per
                    // row read.
                    if (hasModulePropertiesExamTimeExpired(iCurrentTime, iExamTimeLimit, userHash, responseBodyArrayList)) {
                        bExamRanOutOfTime = true;

                        sSQL = "Select ItemID from ItemResults where UserID = " + iUserID +
                            " and ModuleID = " + iExam +
                            " and Section = " + iModuleSection +
                            " and Retry = " + iExamTry +
                            " and ParameterID = 26";

                        tmpReader = SubmitSqlExecuteReader(sSQL, true, userHash);

                        if (tmpReader != null) {
                            while (tmpReader.Read()) {
                                iSkippedQuestions++;
                            }
                            tmpReader.Close();
                        }
                    }

                }

                // Both checks can be true in one call. The same query then runs twice and doubles
                // the count (3 rows gives 6), but later code only tests whether the count is above
                // zero.
                if (hasSectionTimeExpired(iCurrentTime, userHash, responseBodyArrayList)) {
                    bExamRanOutOfTime = true;

                    sSQL = "Select ItemID from ItemResults where UserID = " + iUserID +
                        " and ModuleID = " + iExam +
                        " and Section = " + iModuleSection +
                        " and Retry = " + iExamTry +
                        " and ParameterID = 26";

                    tmpReader = SubmitSqlExecuteReader(sSQL, true, userHash);

                    if (tmpReader != null) {
                        while (tmpReader.Read()) {
                            iSkippedQuestions++;
                        }

                        tmpReader.Close();
                    }
                }
            }

            // Both variables hold the same declared section count and are used for the exam-type
            // rule and for choosing Next or Finish.
            int iModuleNumberOfSections = (int)userHash["ModuleNumberOfSections"];
            int iModuleNumberOfSectionsActuallyDeclared = iModuleNumberOfSections;

            int iModuleType = (int)userHash["ModuleType"];

            // Should it show the section feedback screen 
            // or should it just move on to the next section automatically?
            bool bShowEndOfSectionFeedbackScreen = false;
            // Each test below can only turn the screen on, never off. It is shown on a time-out,
            // on non-blank afterward text, on a qualifying pass or fail link, in feedback mode 2,
            // or for an exam module with more than one section.
            if (bExamRanOutOfTime == true) {
                bShowEndOfSectionFeedbackScreen = true;
            }
            if (sSectionAfterward != null
                && sSectionAfterward.Trim().CompareTo("") != 0) {
                bShowEndOfSectionFeedbackScreen = true;
            }
            if (sSectionFailedLink != null
                && sSectionFailedLink.Trim().CompareTo("") != 0 && !sSectionFailedLink.Equals("http://")
                && iSectionPassingScore != -1
                && iSectionPassingScore >= 0
                && iSectionScore < iSectionPassingScore) {
                bShowEndOfSectionFeedbackScreen = true;
            }

            if (sSectionPassedLink != null
                && sSectionPassedLink.Trim().CompareTo("") != 0 && !sSectionPassedLink.Equals("http://")
                && iSectionPassingScore != -1
                && iSectionPassingScore >= 0
                && iSectionScore >= iSectionPassingScore) {
                bShowEndOfSectionFeedbackScreen = true;
            }


            // This test is true only when the mode is 2; the -1 comparison adds nothing to it.
            if ((iSectionFeedbackMode != -1) && (iSectionFeedbackMode == 2)) {
                bShowEndOfSectionFeedbackScreen = true;
            }
            if (iModuleType == c.MODULE_TYPE_EXAM && iModuleNumberOfSectionsActuallyDeclared > 1) {
                // Counting down sections on exam results in need to display results screen until we are on the last section
                bShowEndOfSectionFeedbackScreen = true;
            }

            // With no reason to show results, the next section starts directly, so the learner
            // sees no screen between sections.
            if (bShowEndOfSectionFeedbackScreen == false) {
                beginNextSection(userHash, responseBodyArrayList);
                return;
            }


            // BEGIN DISPLAY SECTION RESULT INFORMATION 

            bool bExamTypeSurvey = false;

            // Survey treatment needs both the survey module type and a NoDirectionsInSurveys value
            // of "yes" in any letter case. It hides the headings, the score line and the first set
            // of Next/Finish instructions and buttons.
            if (iModuleType == c.MODULE_TYPE_SURVEY) {
                string sSpecialTreatmentFlag = (string)userHash["NoDirectionsInSurveys"];
                if (sSpecialTreatmentFlag != null) {
                    if (sSpecialTreatmentFlag.ToLower().Equals("yes")) {
                        bExamTypeSurvey = true;
                    }
                }
            }

            string sScreenText = "";
            // Every submit button added below sits inside this form, so pressing Next or Finish
            // posts the BeginNextSection command.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?BeginNextSection", responseBodyArrayList);

            if (bExamTypeSurvey == false) {
                sScreenText = "End of Section " + iModuleSection;
                AppendHtmlHeading(sScreenText, true, false, 2, userHash, responseBodyArrayList);

                string sSectionTitle = (string)userHash["SectionTitle"];
                // HTML tags are stripped from the title first, and its hex codes are then turned
                // into characters before it is shown as a heading.
                sSectionTitle = StripHtml(sSectionTitle);
                AppendHtmlHeading(ConvertHtmlHexCodesToChars(sSectionTitle, false), true, true, 0, userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            }
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // Output the ran out of time message
            if (bExamRanOutOfTime == true) {
                // NOTE if bExamRanOutOfTime == true ALWAYS OUTPUT THIS

                if (iSkippedQuestions > 0) {
                    // If skipped questions was greater than zero - output the message
                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamRanOutOfTime, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                } else {
                    // Otherwise only output that no question wasn't finished
                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamRanOutOfTimeAllDone, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlBreak(responseBodyArrayList);
                }
            }

            // Output overall score if supposed to
            if (iSectionScoring < 3) {
                if (iSectionCompetency == 2) {
                    if (iSectionItemsPresenting > 1) {
                        sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralBegin, userHash, responseBodyArrayList)
                            + iSectionItemsPresenting
                            + GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralMiddle, userHash, responseBodyArrayList)
                            + iSectionScore
                            + GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScorePluralEnd, userHash, responseBodyArrayList);
                    } else {
                        sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScoreBegin, userHash, responseBodyArrayList)
                            + iSectionScore
                            + GetTranslatedOrDefaultText(c.TRANS_ModuleExamCompScoreEnd, userHash, responseBodyArrayList);
                    }
                } else {
                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionScoreBegin, userHash, responseBodyArrayList)
                        + iSectionScore + GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionScoreEnd, userHash, responseBodyArrayList);
                }
            } else {
                sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionEndBegin, userHash, responseBodyArrayList) + iModuleSection + GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionEndEnd, userHash, responseBodyArrayList);
            }


            // Surveys skip the score text, but the break after it is still appended.
            if (bExamTypeSurvey == false) {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
            }
            AppendHtmlBreak(responseBodyArrayList);

            if (sSectionAfterward != null
                && sSectionAfterward.Trim().CompareTo("") != 0) {
                // A "~~file~~" prefix is 8 characters long, and the rest of the string is handed
                // to AppendHtmlLongString. Otherwise the text has its special codes replaced, and
                // the inner empty check always passes because the outer trimmed test already
                // rejected empty text.
                if (sSectionAfterward.StartsWith("~~file~~")) {
                    AppendHtmlLongString(sSectionAfterward.Substring(8), true, c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);

                } else {
                    if(sSectionAfterward.CompareTo("") != 0)
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ReplaceSerfSpecialCodesInText(sSectionAfterward, userHash, responseBodyArrayList), false, responseBodyArrayList);

                }
                AppendHtmlNewParagraph(responseBodyArrayList);
            }

            // Only output this if option to offer alternate LINK is set
            if (sSectionFailedLink != null
                && sSectionFailedLink.Trim().CompareTo("") != 0 && !sSectionFailedLink.Equals("http://")
                && iSectionPassingScore != -1
                && iSectionPassingScore >= 0
                && iSectionScore < iSectionPassingScore) {

                sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkBegin, userHash, responseBodyArrayList)
                    + "<a href=\"";

                // A "~~file~~" link is resolved through GetSegmentsFromLongStringIntoString. A
                // plain link instead has ReplaceSerfSpecialCodesInText run over the whole text
                // built so far, including the translated lead-in, but not the anchor text added
                // afterward.
                if (sSectionFailedLink.StartsWith("~~file~~")) {
                    sScreenText += GetSegmentsFromLongStringIntoString(sSectionFailedLink.Substring(8), true, userHash, responseBodyArrayList);

                } else {
                    sScreenText += sSectionFailedLink;
                    sScreenText = ReplaceSerfSpecialCodesInText(sScreenText, userHash, responseBodyArrayList);
                }

                sScreenText += "\" target=\"_blank\">"
                    + GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkHyper, userHash, responseBodyArrayList)
                    + "</a>"
                    + GetTranslatedOrDefaultText(c.TRANS_ModuleExamNoPassLinkEnd, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
            }

            // Mirrors the failed-link block with the opposite score test, so at most one of the
            // two link paragraphs appears for a given score.
            if (sSectionPassedLink != null
                && sSectionPassedLink.Trim().CompareTo("") != 0 && !sSectionPassedLink.Equals("http://")
                && iSectionPassingScore != -1
                && iSectionPassingScore >= 0
                && iSectionScore >= iSectionPassingScore) {

                sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkBegin, userHash, responseBodyArrayList)
                    + "<a href=\"";

                if (sSectionPassedLink.StartsWith("~~file~~")) {
                    sScreenText += GetSegmentsFromLongStringIntoString(sSectionPassedLink.Substring(8), true, userHash, responseBodyArrayList);

                } else {
                    sScreenText += sSectionPassedLink;
                    sScreenText = ReplaceSerfSpecialCodesInText(sScreenText, userHash, responseBodyArrayList);
                }

                sScreenText += "\" target=\"_blank\">"
                    + GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkHyper, userHash, responseBodyArrayList)
                    + "</a>"
                    + GetTranslatedOrDefaultText(c.TRANS_ModuleExamPassLinkEnd, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                AppendHtmlNewParagraph(responseBodyArrayList);
            }


            // Records that feedback mode 2 is active. This later adds the item review and a second
            // copy of the buttons after the first frame is closed.
            bool bAddedTextAtTop = false;

            // Is scroll-tool-down feedback mode on?
            if ((iSectionFeedbackMode != -1) && (iSectionFeedbackMode == 2)) {
                bAddedTextAtTop = true;

                // Add restate the instructions that user can review this exam now

                sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleScrlDownReviewExamSection, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                AppendHtmlBreak(responseBodyArrayList);
            }

            if (bExamTypeSurvey == false) {

                // Output next instructions - telling user what to do next (click button)
                if (iModuleNumberOfSectionsActuallyDeclared > iModuleSection) {

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleClickNextExamSection, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionContinueButton, userHash, responseBodyArrayList);
                    AppendHtmlSubmitButton(sScreenText, false, responseBodyArrayList);
                } else {

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleClickFinishExamSection, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionFinishButton, userHash, responseBodyArrayList);
                    AppendHtmlSubmitButton(sScreenText, false, responseBodyArrayList);
                }
            }


            // The first frame is closed before the item review so that the items are drawn outside
            // it.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // Add repeat of all items here if feedbackmode is set for such
            if (bAddedTextAtTop == true) {
                // The same zero value is passed for both of the two adjacent parameters of
                // displaySectionItems.
                int iOneSectionConstant = 0;

                // Renders this section's items for review, then repeats the instructions and
                // button in a new frame so that a submit control also follows the list. The
                // repeated button is added even for surveys that hid the first one.
                displaySectionItems(iUserID, iExam, iModuleType, iModuleSection, iExamTry, iExamRound,
                iSyllabusID,
                iCourseID,
                    iExamEventID,
                    iOneSectionConstant, iOneSectionConstant,
                    true,
                    userHash, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);

                // Add repeat of button here
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                // Output next instructions - telling user what to do next (click button)
                if (iModuleNumberOfSectionsActuallyDeclared > iModuleSection) {

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleClickNextExamSection, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionContinueButton, userHash, responseBodyArrayList);
                    AppendHtmlSubmitButton(sScreenText, false, responseBodyArrayList);
                } else {

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleClickFinishExamSection, userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sScreenText, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                    sScreenText = GetTranslatedOrDefaultText(c.TRANS_ModuleNextSectionFinishButton, userHash, responseBodyArrayList);
                    AppendHtmlSubmitButton(sScreenText, false, responseBodyArrayList);
                }

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            }

            // The form closes after both frames, so both copies of the button submit the same
            // BeginNextSection post.
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// A ModuleReturnToEventID other than -1 replaces the passed event ID. The user's
        /// ModuleStatus row is deleted and the hash refilled before any output, and the buffered
        /// response is then rebuilt from scratch around the syllabus view.
        /// </summary>
        public void returnFromModuleToSyllabus(string sEventID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // If there is a choice of where to return to, use it
            int iReturnToEventID = (int)userHash["ModuleReturnToEventID"];
            if (iReturnToEventID != -1) {
                sEventID = iReturnToEventID.ToString();
            }

            // Delete the record of this user in the ModuleStatus Table
            int iUserID = (int)userHash["ID"];
            // This delete and the hash refill happen before the EventID check below, so they have
            // already taken effect even when that check ends in an error message.
            deleteUserFromModuleStatusTable(iUserID, userHash, responseBodyArrayList);


            // Setup the hash values - so that normal display screens can be created
            fillHashWithModuleStatusValues(userHash);

            // Forget any stored text
            responseBodyArrayList.Clear();

            // Output the normal screen - Display the menu and banner
            BeginHtmlFile(responseBodyArrayList, true, userHash);
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);

            // The request's EventID field is used only when no ID was passed in and no return
            // override applied. A blank request value ends with an error message after the menu
            // and banner.
            if (sEventID == null) {
                HttpRequest request = (HttpRequest)userHash["HttpRequest"];
                sEventID = request["EventID"];
                if (sEventID == null || sEventID.CompareTo("") == 0) {
                    AppendHtmlTotalFeedbackMessage("Return to Syllabus", "A field was left blank on the return to syllabus command.", "Please tell your instructor about this happening.", "", "", userHash, responseBodyArrayList);
                    return;
                }
            }
            int iSyllabusID = (int)userHash["Syllabus"];
            // A non-numeric event ID makes Convert.ToInt32 throw a FormatException.
            int iEventID = Convert.ToInt32(sEventID);

            // Identify the syllabus position requested
            int iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);

            // Change event being viewed
            if (userHash.ContainsKey("EventID")) {
                // Removing the key first lets the Add below succeed, because Hashtable.Add throws
                // when the key already exists.
                userHash.Remove("EventID");
            }
            userHash.Add("EventID", iEventID);


            // Display the syllabus at the position before the event
            Syllabus s = new Syllabus();
            // The syllabus is opened one position before the event; an event found at position 4
            // is viewed from position 3.
            s.viewSyllabus(5, iSyllabusPosition - 1,
                null, false, false, false, false, userHash, responseBodyArrayList);

            // Add space between to allow for browser status bar
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Clears the shared cache entries for one module: "Module&lt;id&gt;" and
        /// "Module&lt;id&gt;Section&lt;n&gt;". Nothing is cleared if the main entry is missing or
        /// empty. The hashes are emptied in place rather than removed from c.moduleHashHash.
        /// </summary>
        public void invalidateCachedModuleHash(int iExam, Hashtable userHash, ArrayList responseBodyArrayList) {
            // FIRST IDENTIFY WHAT MODULE THIS IS ABOUT
            string sExamKey = "Module" + iExam;
            Hashtable moduleSectionHash = (Hashtable)c.moduleHashHash[sExamKey];
            // Sometimes deleted due to server recycle
            if (moduleSectionHash == null) {
                return;
            }

            // Sometimes hash is new or has count of zero anyway
            if (moduleSectionHash.Count == 0) {
                return;
            }

            // This method must not use the user hash but the module hash
            int iNumberOfSections = (int)moduleSectionHash["ModuleNumberOfSections"];
            // When this value is -1 the loop below runs no iterations, since 0 < 0 is false, and
            // only the main hash gets cleared.
            if (iNumberOfSections == -1) {
                // For some reason this module hash currently holds initial hash settings
                // so clear it
                moduleSectionHash.Clear();
            }

            // For this exam we need to examine each of the sections it
            // contained to determine what has been modifed since last time
            for (int i = iNumberOfSections, iSection = 0; iSection < i + 1; iSection++) {
                // Get module hash cache HashTable for this section
                sExamKey = "Module" + iExam + "Section" + (iSection + 1);
                moduleSectionHash = (Hashtable)c.moduleHashHash[sExamKey];

                if (moduleSectionHash != null) {
                    // Invalidate this section cached module hash
                    moduleSectionHash.Clear();
                }

            }
            // The main hash is looked up again because the variable was reused for section entries
            // inside the loop.
            sExamKey = "Module" + iExam;
            moduleSectionHash = (Hashtable)c.moduleHashHash[sExamKey];

            // Invalidate this main exam section cached module hash
            if (moduleSectionHash != null) {
                moduleSectionHash.Clear();
            }

        }
        /// <summary>
        /// Sets Phase on every ModuleStatus row for this user and course, with no module filter.
        /// ModulePhase in userHash is then replaced whether or not any row matched, because the
        /// affected row count is ignored.
        /// </summary>
        public void updateModuleStatusPhase(int iPhase, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // First update the database with the change
            int iCourseID = (int)userHash["Course"];
            string sSQL = "";

            sSQL = "update ModuleStatus set Phase = " + iPhase +
                " where UserID = " + intUserID +
                " and CourseID = " + iCourseID;

            SubmitSQLExecuteNonQuery(sSQL, userHash);

            // Now update the session storage variable that will be used to initialize the hash tables on the next pass
            userHash.Remove("ModulePhase");
            // Hashtable.Remove does nothing for a missing key, so this Add also works when
            // ModulePhase was never set.
            userHash.Add("ModulePhase", iPhase);
        }

        /// <summary>
        /// Sets Item for this user and course. No userHash value is changed, and the affected row
        /// count is not checked.
        /// </summary>
        public void updateModuleStatusItem(int intModuleItem, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // First update the database with the change
            int iCourseID = (int)userHash["Course"];
            string sSQL = "";

            sSQL = "update ModuleStatus set Item = " + intModuleItem +
                " where UserID = " + intUserID +
                " and CourseID = " + iCourseID;

            SubmitSQLExecuteNonQuery(sSQL, userHash);
        }

        /// <summary>
        /// Sets PoolID for this user and course. userHash is untouched, and the outcome of the
        /// update is not checked.
        /// </summary>
        public void updateModuleStatusPoolID(int intPoolID, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // First update the database with the change
            int iCourseID = (int)userHash["Course"];
            string sSQL = "";

            sSQL = "update ModuleStatus set PoolID = " + intPoolID +
                " where UserID = " + intUserID +
                " and CourseID = " + iCourseID;

            SubmitSQLExecuteNonQuery(sSQL, userHash);
        }

        /// <summary>
        /// Sets Section for this user and course. The ModuleSection value in userHash is left as it
        /// was.
        /// </summary>
        public void updateModuleStatusSection(int intSection, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // First update the database with the change
            int iCourseID = (int)userHash["Course"];
            string sSQL = "";

            sSQL = "update ModuleStatus set Section = " + intSection +
                " where UserID = " + intUserID +
                " and CourseID = " + iCourseID;

            SubmitSQLExecuteNonQuery(sSQL, userHash);
        }


        /// <summary>
        /// The only updater here that checks the affected row count. When no row is updated, for
        /// example when no ModuleStatus row exists for this user and course, it shows an error and
        /// returns, and userHash keeps the old ModuleRound.
        /// </summary>
        public void updateModuleStatusRound(int iRound, int intUserID, Hashtable userHash, ArrayList responseBodyArrayList) {
            // First update the database with the change
            int iCourseID = (int)userHash["Course"];
            string sSQL = "";

            int i;
            sSQL = "update ModuleStatus set Round = " + iRound +
                " where UserID = " + intUserID +
                " and CourseID = " + iCourseID;

            i = SubmitSQLExecuteNonQuery(sSQL, userHash);

            if (i == 0) {
                AppendHtmlTotalFeedbackMessage("Round Update Failed", "The round update failed because of an sql problem updating the module status.", "Please tell your Serf administrator about this problem.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Now update the session storage variable that will be used to initialize the hash tables on the next pass
            userHash.Remove("ModuleRound");
            userHash.Add("ModuleRound", iRound);
        }

    }
}
