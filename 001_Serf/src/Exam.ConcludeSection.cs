using System;
using System.Collections;
using System.Data.SqlClient;

namespace Serf {
public partial class Exam : Utility {

	////////////////////////
	// display END MODULE SCREEN -- defaults to answering the question
	////////////////////////
	public void displayEndModuleScreen (
			Hashtable			userHash,
			ArrayList			responseBodyArrayList) {
		// this only gets called on the last section in the module
		int iModuleID =					((int) userHash["ModuleID"]);
        int iModuleEventID =            ((int) userHash["ModuleEventID"]);
		int iModuleCriterion =          ((int) userHash["ModuleCriterion"]);
		int iModuleTry =				((int) userHash["ModuleTry"]);
		int iModuleRound =				((int) userHash["ModuleRound"]);
		int iModuleSection =			((int) userHash["ModuleSection"]);
		int iModuleMode =				((int) userHash["ModuleMode"]);
		int iSyllabus =                 ((int) userHash["Syllabus"]);
		int iUserID =					((int) userHash["ID"]);
		int iCourse =					((int) userHash["Course"]);
		int iEvent =					((int) userHash["Event"]);
        int iSectionFeedbackMode =      ((int)userHash["SectionFeedbackMode"]);
        int iSectionScoring =           ((int)userHash["SectionScoring"]);
        int iModuleNumberOfSections =   ((int)userHash["ModuleNumberOfSections"]);
        ////////////////////////
        // replace regular section setting that was going to come from module properties or @divinst with setting from Options table
        int iFeedbackModeSetting = getFeedbackSettingBasedOnModulePropertiesForAnsweringThisEvent(
            iModuleEventID, iUserID, iCourse, iSyllabus,
			userHash, responseBodyArrayList);
		if (iFeedbackModeSetting != -1) {
			iSectionFeedbackMode = iFeedbackModeSetting;
		}

		///////////////
		// do not display total score or individual scores when a strand is in EMO mode
		Exam e = new Exam();
        int iModuleType = (int) userHash["ModuleType"];
        if ( (iModuleType == c.MODULE_TYPE_STRAND) && (iModuleMode == 1) ) {
			returnFromModuleToSyllabus (iModuleEventID.ToString(), userHash, responseBodyArrayList);
			return;}
        // do not display total score or individual scores when survey
        if (iModuleType == c.MODULE_TYPE_SURVEY) {
            returnFromModuleToSyllabus (iModuleEventID.ToString(), userHash, responseBodyArrayList);
            return;
        }
		///////////////
		// get total grade reported
		int iTotalScore = e.getMostRecentScoreOnModule(iModuleID, iUserID, iCourse, iSyllabus,
			iModuleEventID, userHash, responseBodyArrayList);
        if (iTotalScore == -1) {
			// this should never happen, since the server just got answers to these items 
			// from DEFAULT PROCESSES -- here to be safe
			deleteUserFromModuleStatusTable(iUserID,
				userHash, responseBodyArrayList);
			// make these parameters generally available to make a correct to starting screen}
			fillHashWithModuleStatusValues (userHash);
			AppendHtmlTotalFeedbackMessage("No Score", 
				"No score was recorded for this module.", 
				"Please report this problem to your instructor.", 
				"", "", userHash, responseBodyArrayList);
			return;
		}
        ////////////////////////
        // collect information about the questions that were just asked
        ArrayList tempDistinctPoolOrder = new ArrayList();
        ArrayList tempAskedPoolOrder = new ArrayList();
        ArrayList tempCorrectPoolOrder = new ArrayList();
        ArrayList tempOmittedPoolOrder = new ArrayList();
        ArrayList tempAttemptedPoolOrder = new ArrayList();
        ArrayList tempEvaluatedPoolOrder = new ArrayList();
        ArrayList tempRelevantPoolOrder = new ArrayList();
        collectAskedQuestionInfoIntoArrayLists (
            iUserID, iModuleID, iModuleSection, iModuleTry, iModuleRound, iSyllabus, iCourse, 
            iModuleEventID,
            // these are out parms
            tempDistinctPoolOrder, tempAskedPoolOrder, tempCorrectPoolOrder, tempOmittedPoolOrder, 
            tempAttemptedPoolOrder, tempEvaluatedPoolOrder, tempRelevantPoolOrder, 
			userHash, responseBodyArrayList);
        // get the comment setting file for all the pools associated with this exam
        bool bACommentPromptIsOn = false;
        int iTempPoolID;
        int iTempItemAsked;
        int iTempCommentBoxSetting;
        for (int i=0; i<tempEvaluatedPoolOrder.Count; i++) {
            iTempPoolID = (int) tempAskedPoolOrder[i];
            iTempItemAsked = (int) tempEvaluatedPoolOrder[i];
            iTempCommentBoxSetting = getCommentBoxSettingForItemInPool (
                iTempPoolID, iTempItemAsked,
				userHash, responseBodyArrayList);
            if (iTempCommentBoxSetting == 1) {
                bACommentPromptIsOn = true;}}

		///////////////
		// end module html form (must come here or other code on this page will not be in webpage)
		BeginHtmlForm("post", true, 
			c.sMyIPAddress + "/Default.aspx?ReturnFromModuleToSyllabus", 
			responseBodyArrayList);

		///////////////
		// result banner titled end module
		String sField = "";
        if (iModuleType == c.MODULE_TYPE_EXAM) {
			sField = GetTranslatedOrDefaultText (c.TRANS_ModuleEndOfExam, userHash, responseBodyArrayList);}
        else if (iModuleType == c.MODULE_TYPE_STRAND) {
            sField = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfStrand, userHash, responseBodyArrayList);}
        else if (iModuleType == c.MODULE_TYPE_SURVEY) {
			sField = GetTranslatedOrDefaultText (c.TRANS_ModuleEndOfSurvey, userHash, responseBodyArrayList);}
        else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
            sField = GetTranslatedOrDefaultText(c.TRANS_ModuleEndOfAssess, userHash, responseBodyArrayList);}
		// display new feedback on total score and pass/fail module status}
        AppendHtmlHeading (sField, true, false, 2, userHash, responseBodyArrayList);

		///////////////
		// module title at top
		sField = ((String) userHash["ModuleTitle"]);
		sField = this.StripHtml (sField);
		// remove html formatting strings 
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sField, false), 
			true, true, 0, userHash, responseBodyArrayList);

		AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (
			true, "", 7, userHash, responseBodyArrayList);

		////////////////////////
        // display diagnoses for a self assessment, otherwise the total score when the settings allow it
        if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
            appendHtmlDiagnosesFromSelfAssessment (iUserID, iModuleID, 
                iModuleTry, iModuleEventID, iSyllabus, iCourse, 
                userHash, responseBodyArrayList);}
        else if (iSectionFeedbackMode != 4
            || iSectionScoring == 3) {
            if (iModuleType == c.MODULE_TYPE_EXAM) {
                sField=  GetTranslatedOrDefaultText (c.TRANS_ModuleScoreOnExamIsBegin, userHash, responseBodyArrayList) + iTotalScore +
					GetTranslatedOrDefaultText (c.TRANS_ModuleScoreOnExamIsEnd, userHash, responseBodyArrayList);}
			else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				sField =  GetTranslatedOrDefaultText (c.TRANS_ModuleScoreOnSurveyIsBegin, userHash, responseBodyArrayList) + iTotalScore +
					GetTranslatedOrDefaultText (c.TRANS_ModuleScoreOnSurveyIsEnd, userHash, responseBodyArrayList);}
            else if (iModuleType == c.MODULE_TYPE_STRAND) {
                sField = GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnStrandIsBegin, userHash, responseBodyArrayList) + iTotalScore +
                    GetTranslatedOrDefaultText(c.TRANS_ModuleScoreOnStrandIsEnd, userHash, responseBodyArrayList);}

			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true, responseBodyArrayList);

			// if user failed end module, say so
			if (iModuleCriterion > 0) {
				if (iTotalScore >= iModuleCriterion) {
					if (iModuleType == c.MODULE_TYPE_EXAM) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModulePassExamCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModulePassExamCongratsEnd, userHash, responseBodyArrayList);}
					else if (iModuleType == c.MODULE_TYPE_SURVEY) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModulePassSurveyCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModulePassSurveyCongratsEnd, userHash, responseBodyArrayList);}
					else if (iModuleType == c.MODULE_TYPE_STRAND) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModulePassStrandCongratsBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModulePassStrandCongratsEnd, userHash, responseBodyArrayList);}
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash,
						sField, true, responseBodyArrayList);
				} else {
					if (iModuleType == c.MODULE_TYPE_EXAM) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModuleFailExamConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModuleFailExamConsoleEnd, userHash, responseBodyArrayList);}
					else if (iModuleType == c.MODULE_TYPE_SURVEY) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModuleFailSurveyConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModuleFailSurveyConsoleEnd, userHash, responseBodyArrayList);}
					else if (iModuleType == c.MODULE_TYPE_STRAND) {
						sField = GetTranslatedOrDefaultText (c.TRANS_ModuleFailStrandConsoleBegin, userHash, responseBodyArrayList) + iModuleCriterion +
							GetTranslatedOrDefaultText (c.TRANS_ModuleFailStrandConsoleEnd, userHash, responseBodyArrayList);}
					AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true, responseBodyArrayList);
				}
			}
			AppendHtmlBreak (responseBodyArrayList);}
		////////////////////////

		////////////////////////
		// text prompting to continue, shown below the score and below each reviewed section
		String sContinueText = GetTranslatedOrDefaultText (c.TRANS_ModuleClickContinue, userHash, responseBodyArrayList);

		////////////////////////
        // prompt to add an item comment, if any is on
		if (bACommentPromptIsOn) {
			AppendHtmlTransparentSpacer (7, userHash, responseBodyArrayList);

			sField = GetTranslatedOrDefaultText (c.TRANS_ModulePromptExamCommentBegin, userHash, responseBodyArrayList) + "<a href=\"" + 
				c.sMyIPAddress + "/Default.aspx?ModuleComment\">" +
				GetTranslatedOrDefaultText (c.TRANS_ModulePromptExamCommentHyper, userHash, responseBodyArrayList) + 
				"</a>" + GetTranslatedOrDefaultText (c.TRANS_ModulePromptExamCommentEnd, userHash, responseBodyArrayList) + "";
			if (iModuleType == c.MODULE_TYPE_STRAND) {
				sField = GetTranslatedOrDefaultText (c.TRANS_ModulePromptStrandCommentBegin, userHash, responseBodyArrayList) + "<a href=\"" + 
					c.sMyIPAddress + "/Default.aspx?ModuleComment\">" +
					GetTranslatedOrDefaultText (c.TRANS_ModulePromptStrandCommentHyper, userHash, responseBodyArrayList) + 
					"</a>" + GetTranslatedOrDefaultText (c.TRANS_ModulePromptStrandCommentEnd, userHash, responseBodyArrayList) + "";}
			else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				sField = GetTranslatedOrDefaultText (c.TRANS_ModulePromptSurveyCommentBegin, userHash, responseBodyArrayList) + "<a href=\"" + 
					c.sMyIPAddress + "/Default.aspx?ModuleComment\">" +
					GetTranslatedOrDefaultText (c.TRANS_ModulePromptSurveyCommentHyper, userHash, responseBodyArrayList) + 
					"</a>" + GetTranslatedOrDefaultText (c.TRANS_ModulePromptSurveyCommentEnd, userHash, responseBodyArrayList) + "";}
            else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
                sField = GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentBegin, userHash, responseBodyArrayList) + "<a href=\"" +
                    c.sMyIPAddress + "/Default.aspx?ModuleComment\">" +
                    GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentHyper, userHash, responseBodyArrayList) +
            "</a>" + GetTranslatedOrDefaultText(c.TRANS_ModulePromptAssessCommentEnd, userHash, responseBodyArrayList) + "";}
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true, responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
		}

		////////////////////////
		// give result to view old module, if SectionFeedbackMode set by Module Properties allows this
		bool bOKToReviewExam = false;
		if (iSectionFeedbackMode != -1
                && iModuleType != c.MODULE_TYPE_DIAGNOSTIC
                && iSectionFeedbackMode == 3) {
			bOKToReviewExam = true;
			sField = GetTranslatedOrDefaultText (c.TRANS_ModuleScrlDownReviewExam, userHash, responseBodyArrayList);
			if (iModuleType == c.MODULE_TYPE_STRAND) {
				sField = GetTranslatedOrDefaultText (c.TRANS_ModuleScrlDownReviewStrand, userHash, responseBodyArrayList);}
			else if (iModuleType == c.MODULE_TYPE_SURVEY) {
				sField = GetTranslatedOrDefaultText (c.TRANS_ModuleScrlDownReviewSurvey, userHash, responseBodyArrayList);}
			else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
				sField = GetTranslatedOrDefaultText (c.TRANS_ModuleScrlDownReviewAssess, userHash, responseBodyArrayList);}
			AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true,
				responseBodyArrayList);
			AppendHtmlBreak (responseBodyArrayList);
		}

		////////////////////////
		// form to return to syllabus template
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sContinueText, true,
			responseBodyArrayList);
		AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
		sField = GetTranslatedOrDefaultText (c.TRANS_ModuleChangeAnsContinueButton, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton (sField, false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		AppendHtmlField (null, 3, "EventID", 
			iModuleEventID.ToString(), 0, 0, 
			false, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);

		//////////////////////
        // show all the sections that have been answered, if permitted by the author settings
		int iTempTotalQuestions = iModuleNumberOfSections;
		int iNumbMegascoresToDisplay = 0;
		if (bOKToReviewExam) {
			for (int i=0; i<iTempTotalQuestions; i++) {
				////////////////////////
				// next section
				int iSection = i+1;
                // show recipt of answers for same attempt
                displaySectionItems(
                    iUserID, iModuleID,
                    iModuleType, iSection, iModuleTry,
					iModuleRound, iSyllabus, iCourse, 
					iModuleEventID, 0, iNumbMegascoresToDisplay, 
					true, // set true to not display form and submit stuff at bottom
					userHash, responseBodyArrayList);
				AppendHtmlBreak (responseBodyArrayList);
				////////////////////////
				// test links and LMS stuff last
				BeginHtmlForm("post", true, 
					c.sMyIPAddress + "/Default.aspx?ReturnFromModuleToSyllabus", 
					responseBodyArrayList);
				////////////////////////
				// go back to syllabus button
				BeginHtmlGenericFieldFrame (
					true, "", 7, userHash, responseBodyArrayList);
				AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sContinueText, true,
					responseBodyArrayList);
				AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
				sField = GetTranslatedOrDefaultText (c.TRANS_ModuleChangeAnsContinueButton, userHash, responseBodyArrayList);
				AppendHtmlSubmitButton (sField, false, responseBodyArrayList);
				ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
				AppendHtmlField (null, 3, "EventID", 
					iModuleEventID.ToString(), 0, 0, 
					false, responseBodyArrayList);
				ConcludeHtmlForm (true, responseBodyArrayList);
			}
		}

		////////////////////////
		// options and close out page
 		AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, 
			c.bCenteringDueToSidebar, responseBodyArrayList);
	}


	public void reviewChangeSectionAnswers (
			Hashtable			userHash,
			ArrayList			responseBodyArrayList) {
		int iModuleID =						((int) userHash["ModuleID"]);
		int iSection =						((int) userHash["ModuleSection"]);
		int iPoolID =						((int) userHash["SectionPoolID"]);
		int iTry =							((int) userHash["ModuleTry"]);
		int iModuleEventID =				((int) userHash["ModuleEventID"]);
		int iCompetency =					((int) userHash["SectionCompetency"]);
		int iCourse =						((int) userHash["Course"]);
		int iSyllabus =						((int) userHash["Syllabus"]);
		int iEvent =						((int) userHash["Event"]);
		String sTitle =						((String) userHash["ModuleTitle"]);
		int iUserID =						((int) userHash["ID"]);

		////////////////////////
		// if this question had a time limit, has it run out
		JavaDate tempDateValues = new JavaDate();
		long longTimeNow = tempDateValues.getTime();
		////////////////////////
		// see if time limit has ran out -- cannot use section time limit for modules started, use the
		// time limit setting in module properties in get syllabus
		long module_time_limit_setting = getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent (
				iModuleEventID, iUserID, iCourse, iSyllabus,
				userHash, responseBodyArrayList);
		if (module_time_limit_setting > 0) {
			if (hasModulePropertiesExamTimeExpired (longTimeNow, module_time_limit_setting, userHash, responseBodyArrayList)) {
				concludeSection (c.TIME_RAN_OUT_WHILE_CHANGING, longTimeNow,
					userHash, responseBodyArrayList);
				return;
			}
		}
		else {
			if (hasSectionTimeExpired (longTimeNow, userHash, responseBodyArrayList)) {
				concludeSection(c.TIME_RAN_OUT_WHILE_CHANGING, longTimeNow, userHash, responseBodyArrayList);
				return;
			}
		}

		////////////////////////
		// set the database phase
		updateModuleStatusPhase (c.MODULE_PHASE_REVIEW_SECTION, iUserID,
			userHash, responseBodyArrayList);


		////////////////////////
		// change section answers markup
		BeginHtmlForm("post", true, 
			c.sMyIPAddress + "/Default.aspx?ConcludeReviewSection", 
			responseBodyArrayList);
		String sField = GetTranslatedOrDefaultText (c.TRANS_ModuleReviewAnsSection, userHash, responseBodyArrayList) + iSection;
		AppendHtmlHeading (sField, true, false, 2, userHash, responseBodyArrayList);
		String sTitleWithNoHtml = sField = ((String) userHash["SectionTitle"]);
		sField = StripHtml(sField);
		// remove html formatting strings 
		AppendHtmlHeading (ConvertHtmlHexCodesToChars (sField, false), 
			true, true, 0, userHash, responseBodyArrayList);
		AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
		BeginHtmlGenericFieldFrame (
			true, "", 7, userHash, responseBodyArrayList);
		sField = GetTranslatedOrDefaultText (c.TRANS_ModuleReviewAnsSectionMessage, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true,
			responseBodyArrayList);
		AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
		sField = GetTranslatedOrDefaultText (c.TRANS_ModuleReviewScoreButton, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton (sField, false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		displaySectionQuestionsAndAnswersForChange (iUserID,
			iModuleID, iSection, iTry, iSyllabus, iCourse, iModuleEventID,
			userHash, responseBodyArrayList);
		////////////////////////

		////////////////////////
		// continue button to score changed answers
		AppendHtmlBreak (responseBodyArrayList);
		BeginHtmlForm("post", true, 
			c.sMyIPAddress + "/Default.aspx?ConcludeReviewSection2", 
			responseBodyArrayList);
		BeginHtmlGenericFieldFrame (
			true, "", 7, userHash, responseBodyArrayList);
		sField = GetTranslatedOrDefaultText (c.TRANS_ModuleReviewWhenReadyToScore, userHash, responseBodyArrayList);
		AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, sField, true,
			responseBodyArrayList);
		AppendHtmlTransparentSpacer (4, userHash, responseBodyArrayList);
		sField = GetTranslatedOrDefaultText (c.TRANS_ModuleReviewScoreButton, userHash, responseBodyArrayList);
		AppendHtmlSubmitButton (sField, false, responseBodyArrayList);
		ConcludeHtmlGenericFieldFrame (true, responseBodyArrayList);
		ConcludeHtmlForm (true, responseBodyArrayList);
		////////////////////////
		// options and close out page
 		AppendHtmlOptionsForUserTypeAndLevel (true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);		
	}

	////////////////
	// conclude review section -- command conclude-review-section
	// this is the second time the user chose to conclude review section 
	// because ModulePhase is now conclude-review-section
	// this does nothing but conclude the test as if time ran out
	////////////////
	public void concludeReviewSection (
			Hashtable				userHash,
			ArrayList				responseBodyArrayList) {
		int iModulePhase = (int) userHash["ModulePhase"];
		if (iModulePhase == -1) {
			AppendHtmlTotalFeedbackMessage("Module Phase Null", 
								"The review exam section page cannot be displayed",
								"because the exam phase is null.", 
								"Please report this problem to your instructor.",
								"", userHash, responseBodyArrayList);
			return;
		}
		if (iModulePhase != c.MODULE_PHASE_REVIEW_SECTION) {
			displayResumeModuleMessage (1, userHash, responseBodyArrayList);
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
				c.bCenteringDueToSidebar, responseBodyArrayList);
			return;
		}

		JavaDate tempDateValues = new JavaDate();
		long longTimeNow = tempDateValues.getTime();
		concludeSection (c.TIME_DID_NOT_RUN_OUT, longTimeNow,
			userHash, responseBodyArrayList);
	}

	////////////////////////
	// conclude section -- 
	// need to pass the timeout code explicitly to this function because it's not from the user hash
	// it gets the data from the hash
	// process the module step from user's last action in module
	//////////////////
	public void concludeSection (int iTimeoutCode, long longTimeSectionConcluded, 
			Hashtable userHash, ArrayList responseBodyArrayList) {
		////////////////////
		// get record items to process a question
		int iModuleID = (int) userHash["ModuleID"];
		int iModuleSection = (int) userHash["ModuleSection"];
		int iSectionPoolID = (int) userHash["SectionPoolID"];
		int iModuleTry = (int) userHash["ModuleTry"];
		int iModuleEventID = (int) userHash["ModuleEventID"];
		int iModuleCompetency = (int) userHash["SectionCompetency"];
		int iModuleCourse = (int) userHash["Course"];
		int iModuleSyllabus = (int) userHash["Syllabus"];
		String sModuleTitle = (String) userHash["ModuleTitle"];
		int iUserID = (int) userHash["ID"];
		int iModuleType = (int) userHash["ModuleType"];
        int iScorePage = c.DISPLAYforEXAM;
        if (iModuleType == c.MODULE_TYPE_STRAND) {
            iScorePage = c.DISPLAYforSTRAND;}
        else if (iModuleType == c.MODULE_TYPE_SURVEY) {
            iScorePage = c.DISPLAYforSURVEY;
        }
        else if (iModuleType == c.MODULE_TYPE_DIAGNOSTIC) {
            iScorePage = c.DISPLAYforDIAGNOSTIC;
        }
		String sql = "";
		String sField;
		int status = 0;
		////////////////////
		// justGotWebPage == false means user has to press NEXT to go
		// to next question. not that they have already clicked next button
		// since that doesn't change any dB fields
		// read the database for the previous question
        int iScoreSoFar = getScoreSoFarForSectionOfModule(iUserID, iTimeoutCode, 
			iModuleID, iModuleSection, iSectionPoolID,
			iModuleCourse, iModuleSyllabus, iModuleEventID, iModuleTry,
			userHash, responseBodyArrayList);
		if (iScoreSoFar == -1) {
            if (iScorePage == c.DISPLAYforSTRAND) {
                updateModuleStatusPhase(c.MODULE_PHASE_END_SECTION, iUserID,
                    userHash, responseBodyArrayList);
                beginNextSection(userHash, responseBodyArrayList);
				return;
			}
			sField = GetTranslatedOrDefaultText (c.TRANS_ModuleResultsNotRecordTitle, userHash, responseBodyArrayList);
            AppendHtmlTotalFeedbackMessage(sField, 
                GetTranslatedOrDefaultText (c.TRANS_ModuleResultsNotRecordMessage, userHash, responseBodyArrayList),
                "", "", "", userHash, responseBodyArrayList);
            deleteUserFromModuleStatusTable(iUserID,
                userHash, responseBodyArrayList);
            // make these parameters generally available to make a correct to starting screen
            fillHashWithModuleStatusValues(userHash);
            return;
        }
        else if (iScoreSoFar == -2) {
            if (iScorePage == c.DISPLAYforSTRAND) {
                updateModuleStatusPhase(c.MODULE_PHASE_END_SECTION, iUserID,
                    userHash, responseBodyArrayList);
                beginNextSection(userHash, responseBodyArrayList);
                return;
            }
			sField = GetTranslatedOrDefaultText (c.TRANS_ModuleResultsNotRecordTitle, userHash, responseBodyArrayList);
            AppendHtmlTotalFeedbackMessage(sField,
                GetTranslatedOrDefaultText(c.TRANS_ModuleResultsNotRecordNoWeights, userHash, responseBodyArrayList),
                "", "", "", userHash, responseBodyArrayList);
            deleteUserFromModuleStatusTable(iUserID,
                userHash, responseBodyArrayList);
            // make these parameters generally available to make a correct to starting screen
            fillHashWithModuleStatusValues(userHash);
            return;
        }
        else if (iScoreSoFar == -3) {
            return;
        }

        ////////////////////
        // write the database with this question
        sql =	"insert into ModuleResults values (" + iUserID + ", " +
                        iModuleID + ", " + iModuleSection + ", " + 
                        iModuleTry + ", " + iScoreSoFar + ", " +
                        iModuleCourse + ", " + iModuleSyllabus + ", " +
                        iModuleEventID + ", " + iScorePage + ", " +
                        "'" + longTimeSectionConcluded.ToString() + "')";
        status = this.SubmitSQLExecuteNonQuery (sql, userHash);
		// status == 1 means success
		if (status == 0) {
			AppendHtmlTotalFeedbackMessage("Module Not Recorded", 
				"The exam results were not changed because of an sql problem writing the exam results.", "", "", "", userHash, responseBodyArrayList);
			return;
		}

		///////////////////
		// complete module
		// update user status and display the end screen
		updateModuleStatusPhase (c.MODULE_PHASE_END_SECTION, iUserID,
			userHash, responseBodyArrayList);
        displayModuleEndSectionScreen(userHash, responseBodyArrayList);
	}

	///////////////////////
	// stop whole session? - command is stop-exam-and-reset-it.(tempUserID).(iCourse).(iSyllabus)
    ///////////////////////
    public void stopExamAndResetIt(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        String sCommand = (String)userHash["Command"];
        String sTime = sCommand.Substring(19);
        int iIndex1 = sCommand.IndexOf(".");
        // needs to be concatenated
        String iUserID = "" + sCommand.Substring(19, iIndex1 - 19);
        int iIndex2 = sCommand.IndexOf(".", iIndex1 + 1);
        String iCourse = "" + sCommand.Substring(iIndex1 + 1, iIndex2 - (iIndex1 + 1));
        // concatenated -- end of string
        String iSyllabus = "" + sCommand.Substring(iIndex2 + 1);
        // only numeric ids go into the sql
        int iUserIDNumber, iCourseNumber, iSyllabusNumber;
        Int32.TryParse(iUserID, out iUserIDNumber);
        Int32.TryParse(iCourse, out iCourseNumber);
        Int32.TryParse(iSyllabus, out iSyllabusNumber);
        bool bIsSortedByDueDates = false;
        String sSortedByDueDates = (String)userHash["SortGradesByDueDates"];
        if (sSortedByDueDates != null && sSortedByDueDates.ToLower().Equals("yes"))
        {
            bIsSortedByDueDates = true;
        }
        String sql = "";
        int iUserOrGroupID = -1;
        int iEventID = -1;

        ////////////////////////
        // get values from database to find out the module's eventid
        sql = "select * from ModuleStatus where UserID = " + iUserIDNumber;
        SqlDataReader sqlReader = this.SubmitSqlExecuteReader(sql, true, userHash);
        if (sqlReader.Read())
        {
            iUserOrGroupID = (int)sqlReader["UserID"];
            int iTempLaunchMode = (int)sqlReader["LaunchMode"];
            int iTempLaunchModule = (int)sqlReader["Mode"];
            int iReturnSyllabusID = (int)sqlReader["ReturnToID"];
            iEventID = (int)sqlReader["EventID"];
            int iThisModuleID = (int)sqlReader["ModuleID"];
            int iCurrentSection = (int)sqlReader["Section"];
            int iCurrentRound = (int)sqlReader["PoolID"];
            int iCurrentItem = (int)sqlReader["Item"];
            int iModulePhase = (int)sqlReader["Phase"];
            sTime = sqlReader["ModuleBegan"] as String;
            if (sTime != null)
            {
                sTime = sTime.Trim();
            }
            else
            {
                sTime = "";
            }
            long lngModuleBegan;
            Int64.TryParse(sTime, out lngModuleBegan);
            sTime = sqlReader["SectionBegan"] as String;
            if (sTime != null)
            {
                sTime = sTime.Trim();
            }
            else
            {
                sTime = "";
            }
            long lngSectionBegan;
            Int64.TryParse(sTime, out lngSectionBegan);
            sTime = sqlReader["ItemBegan"] as String;
            if (sTime != null)
            {
                sTime = sTime.Trim();
            }
            else
            {
                sTime = "";
            }
            long lngItemBegan;
            Int64.TryParse(sTime, out lngItemBegan);
            int iCurrentTry = (int)sqlReader["ModuleTry"];
            int iCurrentNumberSpins = (int)sqlReader["Round"];
            int iPointsCombined = (int)sqlReader["CombinedPoints"];
            int iWeightsCombined = (int)sqlReader["CombinedWeights"];
        } // end for looping on query results
        if (sqlReader != null)
        {
            sqlReader.Close();
        }
        ////////////////////////
        // delete matching Records and ModuleStatus and ModuleResults and ItemResults table entries
        if (iUserOrGroupID != -1)
        {
            sql = "delete from Records where UserID = " + iUserIDNumber + " and CourseID = " + iCourseNumber + " and SyllabusID = " + iSyllabusNumber +
                " and EventID = " + iEventID;
            SubmitSQLExecuteNonQuery(sql, userHash);
            sql = "delete from ModuleResults where UserID = " + iUserIDNumber + " and CourseID = " + iCourseNumber + " and SyllabusID = " +
                iSyllabusNumber + " and EventID = " + iEventID;
            SubmitSQLExecuteNonQuery(sql, userHash);
            sql = "delete from ItemResults where UserID = " + iUserIDNumber + " and EventID = " + iEventID + " and SyllabusID = " + iSyllabusNumber +
                " and CourseID = " + iCourseNumber;
            SubmitSQLExecuteNonQuery(sql, userHash);
            sql = "delete from ModuleStatus where UserID = " + iUserIDNumber + " and (CourseID = " + iCourseNumber + " or CourseID = -1)";
            SubmitSQLExecuteNonQuery(sql, userHash);
        } // end fi a valid user id was found on database for this module

        ////////////////////////
        // display grades page
        String sGradeCommand = "UserID=" + iUserID + "." + iCourse + "." + iSyllabus;
        Records myRecords = new Records();
        myRecords.listIndividualGrades(bIsSortedByDueDates, sGradeCommand, userHash, responseBodyArrayList);
    } // end stop exam and reset it
} // end Exam class
} // end namespace
