using System;
using System.Data.SqlClient;
using System.Collections;

namespace Serf {
    /// <summary>
    /// Summary description for Items
    /// </summary>
    /// <remarks>Test item support for Serf 3.0</remarks>

    public partial class Item : Utility {

        /// <summary>
        /// Returns one of three things: the list of HTML fragments built for the learner, an empty
        /// list when a survey answer is only recorded, or null for display-only item types and for
        /// an external grade that cannot be converted, so callers must test for null before reading
        /// it. parameterArrayList, textArrayList, feedbackArrayList, shuffleArrayList and
        /// wrongbackArrayList are read at the same index as columns of one parameter row, so each
        /// must be at least as long as parameterArrayList. userHash must hold boxed ints under the
        /// keys read below, because unboxing a missing entry throws.
        /// </summary>
        public ArrayList judgeAnswerReturnResultInArrayList (int intUserID, string sAnswer, string sItemID, string sPurpose, 
                                        string sVar1, string sVar2, string sVar3, string sVar4, string sVar5, string sVar6, string sVar7, 
                                        bool bUserIsChangingAnswerAtEndOfSection, Hashtable itemHash, int iNumberOfParameters, 
                                        ArrayList parameterArrayList, ArrayList textArrayList, ArrayList positionArrayList, ArrayList shuffleArrayList, 
                                        ArrayList feedbackArrayList, ArrayList wrongbackArrayList, Hashtable userHash, ArrayList responseBodyArrayList) {

            // Output buffer for this call. Paths that must show a notice first clear it and put
            // MUST_DISPLAY_FEEDBACK_SENTINEL at index 0 ahead of the notice text. The same list is
            // handed to respondToAnswer, to the gradebook lookup and to the diagnostic recorder,
            // whereas record and phase calls in the survey branches get responseBodyArrayList
            // instead.
            ArrayList booleanStringArrayList = new ArrayList();

            // Course and syllabus IDs are read for every purpose and passed to each record,
            // gradebook and diagnostic call below; an absent key makes the unboxing cast throw
            // before any judging starts.
            int iUserSyllabusID = (int)userHash ["Syllabus"];
            int iUserCourseID = (int)userHash ["Course"];

            //  iCurrentTime is syllabus elapsed time --- Serf SQL time (ms)
            JavaDate jDate = new JavaDate();
            // Timestamp taken once per call; only the survey branches pass it to
            // recordItemResults, while judged answers go through respondToAnswer without it.
            long iCurrentTime = jDate.getTime();

            // A missing or empty purpose cannot be converted to a number, so the method stops here
            // and returns the notice without recording anything; unlike the later notices, this
            // path does not add the sentinel.
            if (sPurpose == null || sPurpose.ToString().CompareTo("") == 0){
                                
                AppendHtmlTotalFeedbackMessage ("Item Not Judged", "The item was not judged because a required element was missing.", 
                                "Please report this problem to your Serf system administrator.", "", "", userHash, booleanStringArrayList);
                return booleanStringArrayList;
            }
    
            // The purpose arrives as text and is compared against the c.DISPLAYfor constants
            // throughout the method; non-numeric text makes Convert.ToInt32 throw FormatException.
            int purposeValue = Convert.ToInt32 (sPurpose);

            //  Some local variables
            string sCorrect = "";
            // Scratch strings shared by several branches: sCorrect holds an answer key, sOption,
            // sOption2 and sOption3 hold a row's text, feedback and wrongback, and screenString
            // holds the feedback shown with the verdict.
            string sOption = "";
            string sOption2 = "";
            string sOption3 = "";
            string screenString = "";
            // Holds the 1-based row number parsed from an INTERP_PI row's text in the diagnostic
            // loops.
            int position = -1;

            // sVar2 remains the event ID only for purposes that match neither context branch
            // below, such as syllabus display, where it is what the gradebook lookup receives.
            string sEventID = sVar2;    //  first pass, usually what we want

            //  Get current context from userHash for some actions ...
            Exam examUtility = new Exam();
            // Module context defaults to -1 and keeps that value for purposes outside both
            // branches below, so such purposes file results with -1 for module, section, pool,
            // item, try and round.
            int theModuleID = -1;
            int theModuleSection = -1;
            int theModulePoolID = -1;
            int theModuleItem = -1;
            int theModuleTry = -1;
            int theModuleRound = -1;
            int theModuleEventID = -1;
            int theModulePhase = -1;

            // Live module purposes read the whole context from the session table, so the result is
            // filed against the module, section, pool, try and round the learner is currently in.
            if (purposeValue == c.DISPLAYforEXAM || 
                    purposeValue == c.DISPLAYforSTRAND || 
                    purposeValue == c.DISPLAYforSURVEY || 
                    purposeValue == c.DISPLAYforDIAGNOSTIC ||
                    purposeValue == c.DISPLAYforCHANGE) {

                // Each of these unboxing casts throws if the module state was never stored in the
                // session table.
                theModuleID = (int)userHash ["ModuleID"];
                theModuleSection = (int)userHash ["ModuleSection"];
                theModulePoolID = (int)userHash ["ModulePoolID"];
                theModuleItem = (int)userHash ["ModuleItem"];       //  the test item that delivered this item
      
                // A non-blank sVar4 other than "-1" replaces the session's item number; for
                // example sVar4 "42" files the result under item 42 instead of the session's
                // ModuleItem.
                if (sVar4.Trim().Length > 0 && !sVar4.Equals("-1")) {
                    theModuleItem = Convert.ToInt32 (sVar4);    //  use item ID used by learner, may be a branch
                }

                theModuleTry = (int)userHash ["ModuleTry"];
                theModuleRound = (int)userHash ["ModuleRound"];
                theModuleEventID = (int)userHash ["ModuleEventID"];
                theModulePhase = (int)userHash ["ModulePhase"];
                // Replaces the default sVar2 event ID with the session's module event, turned into
                // text because the downstream calls take the event ID as a string.
                sEventID = "" + theModuleEventID;

            } else if (purposeValue == c.DISPLAYforFEEDBACKS || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                // Feedback and survey-review purposes rebuild the context from the sVar strings in
                // the order module, section, pool, item, try, round and event; non-numeric text
                // throws FormatException and a null string converts to 0.
                theModuleID = Convert.ToInt32 (sVar1);
                theModuleSection = Convert.ToInt32 (sVar2);
                theModulePoolID = Convert.ToInt32 (sVar3);
                theModuleItem = Convert.ToInt32 (sVar4);
                theModuleTry = Convert.ToInt32 (sVar5);
                theModuleRound = Convert.ToInt32 (sVar6);
                // Round-trips sVar7 through int, so the event ID text is normalised; for example
                // "07" becomes "7".
                sEventID = "" + Convert.ToInt32 (sVar7);
            }

            //  Get grade, if judging a syllabus item. Syllabus items and grade books do not track tries and rounds.
    
            string sGrade = null;
            // Only the syllabus purpose looks up a grade; every other purpose passes a null sGrade
            // to respondToAnswer. The lookup is handed the returned list before any judging
            // starts.
            if (purposeValue == c.DISPLAYforSYLLABUS) {
                Records gradeBookUtility = new Records();
                sGrade = gradeBookUtility.getGradeForEvent (sEventID, intUserID, iUserCourseID, iUserSyllabusID, userHash, booleanStringArrayList);
            }

            // The part of the answer left after the characters already consumed by composite
            // fill-in prefixers; only that branch uses it.
            string sAnswerRemainder = "";

            // Unboxing throws if the item table has no Type entry.
            int itemType = (int)itemHash ["Type"];

            // Shared scratch integers: iMin is the outer index over rows, iValue the inner
            // diagnostic index (and in some branches a parsed row number), itemParameter the
            // current row's code, interpParameter the code tested for INTERP_PI,
            // wrongbackParameter the code passed to the diagnostic recorder, and itemShuffle the
            // shuffle column, which branches read as a case flag or a correctness flag.
            int iMin = 0;
            int iValue = -1;
            int itemParameter = -1;
            int interpParameter = -1;
            int wrongbackParameter = -1;
            int itemShuffle = -1;

            // Display-only item types return null rather than an empty list; nothing is recorded
            // and no phase changes for them.
            if (itemType == c.ITEM_HTML || 
                    itemType == c.ITEM_SERF_SCRIPT || 
                    itemType == c.ITEM_EXEC_SCRIPT || 
                    itemType == c.ITEM_FLASH ||
                    itemType == c.ITEM_REDIRECT ||
                    itemType == c.ITEM_LEFT_SIDEBAR ||
                    itemType == c.ITEM_RIGHT_SIDEBAR ||
                    itemType == c.ITEM_LOGON_FORM ||
                    itemType == c.ITEM_LOGOUT_FORM ||
                    itemType == c.ITEM_COURSE_PICKER ||
                    itemType == c.ITEM_COURSE_THERMOMETER ||
                    itemType == c.ITEM_DATABASE_VIEWER ||
                    itemType == c.ITEM_SEARCH_FORM ||
                    itemType == c.ITEM_CONTENT_WRAPPER) {
                        return null;
            }

            if (itemType == c.ITEM_POSSESSIVE_TF) {

                //  ------------------
                //  POSSESSIVE TF ITEM
                //  ------------------

                sCorrect = (string)itemHash ["CorrectAnswer"];
                // Survey purposes take any answer as given: the text is stored, with a null answer
                // stored as empty text, and no answer key is consulted.
                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    // A learner revising answers at the end of a section updates the earlier row
                    // instead of adding a second one.
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type                
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 5, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    // Only a live survey moves the module to the positive-feedback phase; a survey
                    // review only rewrites the record. Both calls here write to
                    // responseBodyArrayList, so the returned list stays empty for survey answers.
                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (sCorrect == null) {
                    //  -------------
                    //  no answer to return
                    //  -------------

                    String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemCannotJudge), userHash, responseBodyArrayList);
                    // With no answer key the item is reported as unjudgeable; this path appends to
                    // whatever the list already holds and adds no sentinel.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                    // Exam, strand, survey and diagnostic purposes move the module to the
                    // no-answer phase, and a changed answer gets its own phase; feedback,
                    // survey-review and syllabus purposes leave the phase alone.
                    if (purposeValue == c.DISPLAYforEXAM || 
                                purposeValue == c.DISPLAYforSTRAND || 
                                purposeValue == c.DISPLAYforSURVEY || 
                                purposeValue == c.DISPLAYforDIAGNOSTIC) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK, 
                                        intUserID, userHash, booleanStringArrayList);
                                                
                    } else if (purposeValue == c.DISPLAYforCHANGE) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER, 
                                        intUserID, userHash, booleanStringArrayList);
                                                                        
                    }
                } else if (sAnswer == null || sAnswer.Equals("")) {
                    //  -------------
                    //  bad answer attempt
                    //  -------------

                    booleanStringArrayList.Clear();
                    // A blank answer gets a translated prompt to choose an answer; nothing is
                    // recorded and the phase is left unchanged.
                    booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                    String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseMultHeading), userHash, responseBodyArrayList);
                    AppendHtmlHeading (tString, true, true, 1, userHash, booleanStringArrayList);
                    AppendHtmlTransparentSpacer (4, userHash, booleanStringArrayList);

                    // Begin and Conclude are paired around the message text, while the heading and
                    // spacer sit outside the frame.
                    BeginHtmlElasticFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                    tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseMultMessage), userHash, responseBodyArrayList);
                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                    ConcludeHtmlElasticFieldFrame (true, booleanStringArrayList);
                } else {

                    //  student makes an unequivocal choice

                    if (sCorrect.CompareTo (sAnswer) == 0) {
                        // Feedback is picked by the answer given, not by whether it was right:
                        // answering "True" shows TrueFeedback on both the right and the wrong
                        // path, and any other text leaves screenString empty. CompareTo is
                        // case-sensitive, so "true" never matches a key of "True".
                        if (sAnswer.CompareTo("True") == 0) {
                            screenString = (string)itemHash ["TrueFeedback"];
                        } else if (sAnswer.CompareTo("False") == 0) {
                            screenString = (string)itemHash ["FalseFeedback"];
                        }
                        // A match scores 100. The literal 5 is passed as the result type in both
                        // calls of this branch, the same value the survey record above uses.
                        respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, 5, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                        iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                        bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else {
                        if (sAnswer.CompareTo("True") == 0) {
                            screenString = (string)itemHash ["TrueFeedback"];
                        } else if (sAnswer.CompareTo("False") == 0) {
                            screenString = (string)itemHash ["FalseFeedback"];
                        }
                        // A mismatch scores 0 with the same result type, and the learner's text is
                        // passed on as the recorded answer.
                        respondToAnswer (false, screenString, purposeValue, intUserID, sItemID, 5, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                        iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                        bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    }

                    // Diagnostics run after the verdict has been passed on, whether the answer was
                    // right or wrong.
                    if (purposeValue == c.DISPLAYforDIAGNOSTIC) {

                        //  Record INTERP_TRUE and INTERP_FALSE parameters for diagnostics
 
                        for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {
                            interpParameter = (int)parameterArrayList [iMin];
                            if (interpParameter == c.ITEM_INTERP_PI) {

                                //  We want to parse sOption[0] to int iValue
                                //  This gives us index to current item
                                sOption = (string)textArrayList [iMin];
                                // Each INTERP_PI row's text is a 1-based number naming another row
                                // in the same lists, so subtracting one indexes it; for example
                                // text "3" looks at parameterArrayList[2]. Non-numeric text, or a
                                // number outside the list, throws.
                                iValue = Convert.ToInt32 (sOption);
                                wrongbackParameter = (int)parameterArrayList [iValue - 1];

                                // A "True" answer records only against a referenced row whose code
                                // equals 6, and a "False" answer only against 7; any other pairing
                                // records nothing.
                                if (sAnswer.CompareTo("True") == 0 && wrongbackParameter == 6) {

                                    //  have an interp_true item
                                    itemShuffle = (int)shuffleArrayList [iMin];
                                    sOption = (string)feedbackArrayList [iMin];
                                    // Records the INTERP_PI row's feedback text and shuffle value
                                    // together with the referenced row's code and its 1-based
                                    // number.
                                    recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                    wrongbackParameter, iValue, 
                                                    theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                    iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                                } else if (sAnswer.CompareTo("False") == 0 && wrongbackParameter == 7) {

                                    //  have an interp_false item
                                    itemShuffle = (int)shuffleArrayList [iMin];
                                    sOption = (string)feedbackArrayList [iMin];
                                    recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                    wrongbackParameter, iValue, 
                                                    theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                    iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                                }
                            }
                        }
                    }
                }

            } else if (itemType == c.ITEM_MULTIPLE_CHOICE) {

                //  --------------------
                //  MULTIPLE CHOICE ITEM
                //  --------------------

                //  We have saved this answer choice in sAnswer
                //  This choice is its position in the array.
                //  default is -1, denoting unchanged value

                int iThePosition = -1;
                // Only a non-empty answer is parsed; a null, empty or otherwise unparseable answer
                // keeps -1 and falls into the no-answer path below.
                if (sAnswer != null && sAnswer.CompareTo("") != 0) {
                    // The prefix "Choice number " is 14 characters long, so the number starts at
                    // index 14; for example "Choice number 3" yields 3. Non-integer text after the
                    // prefix throws FormatException.
                    if (sAnswer.StartsWith("Choice number ") && sAnswer.Length > 14) {
                        //  It's coming misformatted
                        iThePosition = Convert.ToInt32 (sAnswer.Substring(14));
                    } else if (IsStringAllNumeric (sAnswer, userHash, responseBodyArrayList)) {
                        //  some browsers return index as string
                        iThePosition = Convert.ToInt32 (sAnswer);   
                    }
                }

                // Survey answers are recorded as text under result type 8 before the parsed
                // position is looked at, so even an unparseable answer is stored.
                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    // Picks record or update from the end-of-section flag, as in every other
                    // survey branch.
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type              
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 8, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    // A survey review only stores the answer; a live survey moves on to the
                    // positive-feedback phase.
                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (iThePosition == -1) {
                    //  -------------
                    //  no answer to return
                    //  -------------

                    int mcParameterIncidents = 0;
                    // Counts correct and wrong options, to tell an item that has options but got
                    // no usable answer from an item that has nothing to judge against.
                    for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {
                        itemParameter = (int)parameterArrayList [iMin];
                        if (itemParameter == c.ITEM_MC_CORRECT || itemParameter == c.ITEM_MC_WRONG) {
                            mcParameterIncidents++;
                        }
                    }

                    // With options present the learner is asked to choose, nothing is recorded and
                    // the phase stays; for example an item with two option rows and the answer
                    // "abc" lands here.
                    if (mcParameterIncidents > 0) {

                        booleanStringArrayList.Clear();
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                        String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseMultHeading), userHash, responseBodyArrayList);
                        AppendHtmlHeading (tString, true, true, 1, userHash, booleanStringArrayList);
                        AppendHtmlTransparentSpacer (4, userHash, booleanStringArrayList);

                        BeginHtmlElasticFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                        tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseMultMessage), userHash, responseBodyArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                        ConcludeHtmlElasticFieldFrame (true, booleanStringArrayList);
                    } else {

                        // With no option rows at all the item cannot be judged: the notice
                        // replaces any earlier output and the phase moves as in the other
                        // no-answer paths.
                        booleanStringArrayList.Clear();
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                        String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemCannotJudge), userHash, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                        if (purposeValue == c.DISPLAYforEXAM || 
                                    purposeValue == c.DISPLAYforSTRAND || 
                                    purposeValue == c.DISPLAYforSURVEY || 
                                    purposeValue == c.DISPLAYforDIAGNOSTIC) {
                            examUtility.updateModuleStatusPhase(
                                            c.MODULE_PHASE_NO_ANSWER_FEEDBACK, 
                                            intUserID, userHash, booleanStringArrayList);
                                                    
                        } else if (purposeValue == c.DISPLAYforCHANGE) {
                            examUtility.updateModuleStatusPhase(
                                            c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER, 
                                            intUserID, userHash, booleanStringArrayList);
                                                                            
                        }
                    }

                } else if (parameterArrayList.Count == 0) {
                    //  -------------
                    //  no parameters
                    //  -------------

                    //  possible feedback to client
                    booleanStringArrayList.Clear();
                    booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                    // These notices are fixed English strings, unlike the translated texts used
                    // elsewhere in this method.
                    AppendHtmlHeading ("Multiple Choice Answer Type Unrecognized", true, false, 2, userHash, booleanStringArrayList);
                    BeginHtmlGenericFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The parameter arraylist is empty.", true, booleanStringArrayList);
                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf administrator.", true, booleanStringArrayList);
                    ConcludeHtmlGenericFieldFrame (true, booleanStringArrayList);

                } else {

                    // The parsed position is a 0-based index into the parallel lists, so an answer
                    // of "0" reads the first row; a position at or past the end of the lists, or a
                    // parsed negative other than -1, throws ArgumentOutOfRangeException.
                    itemParameter = (int)parameterArrayList [iThePosition];
                    screenString = (string)feedbackArrayList [iThePosition];

                    // The chosen row's own code decides the verdict and is passed on as the result
                    // type; its feedback text is shown with either verdict.
                    if (itemParameter == c.ITEM_MC_CORRECT) {
                        respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                        iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                        bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else if (itemParameter == c.ITEM_MC_WRONG) {
                        respondToAnswer (false, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                        iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                        bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else {

                       //  possible feedback to client
                        booleanStringArrayList.Clear();
                        // A row code other than correct or wrong gets a fixed notice; nothing is
                        // recorded and no diagnostics run, because the block below requires one of
                        // the two codes.
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                        AppendHtmlHeading ("Multiple Choice Answer Type Unrecognized", true, false, 2, userHash, booleanStringArrayList);
                        BeginHtmlGenericFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The multiple choice answer type is undefined.", true, booleanStringArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf administrator.", true, booleanStringArrayList);
                        ConcludeHtmlGenericFieldFrame (true, booleanStringArrayList);
                    }

                    // Diagnostics here need both the diagnostic purpose and a recognised option
                    // code.
                    if (purposeValue == c.DISPLAYforDIAGNOSTIC && 
                                (itemParameter == c.ITEM_MC_CORRECT || itemParameter == c.ITEM_MC_WRONG)) {

                        for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {

                            //  loop through item's attributes ...

                            interpParameter = (int)parameterArrayList [iMin];
                            if (interpParameter == c.ITEM_INTERP_PI) {
              
                                //  Item Interpretation ... We record INTERP_PI parameters for diagnostics

                                //  We want to parse sOption[0] to int iValue
                                //  This gives us index to current item
                                sOption = (string)textArrayList [iMin];
                                iValue = Convert.ToInt32 (sOption);

                                // INTERP_PI numbers are 1-based while iThePosition is 0-based,
                                // hence the +1: choosing position 2 matches an INTERP_PI row whose
                                // text is "3".
                                if (iValue == (iThePosition + 1)) {
                                    //  This INTERP_PI goes to the answer we just clicked

                                    itemShuffle = (int)shuffleArrayList [iMin];
                                    sOption = (string)feedbackArrayList [iMin];
                                    // This call passes the 0-based position of the chosen option
                                    // and the option's own code, while the other branches pass the
                                    // 1-based number.
                                    iValue = iThePosition;
                                    wrongbackParameter = itemParameter;
                                    recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                    wrongbackParameter, iValue, 
                                                    theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                    iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                               }
                            }
                        }
                    }
                }

            } else if (itemType == c.ITEM_FILL_IN) {

                //  -------------
                //  FILL-IN ITEM
                //  -------------

                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    // Survey fill-ins store the raw text under result type 12, and no matching
                    // against the answer keys takes place.
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type              
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 12, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (sAnswer == null || sAnswer.Trim().CompareTo("") == 0) {

                    //  count fill_items to see if a wrongback is needed
                    int fiParameterIncidents = 0;
                    // An answer of spaces only counts as blank. The count of fill-in rows decides
                    // between prompting for an answer and reporting that there are no keys to
                    // judge against.
                    for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {
                        itemParameter = (int)parameterArrayList [iMin];
                        if (itemParameter == c.ITEM_FI_CORRECT || itemParameter == c.ITEM_FI_WRONG 
                                    || itemParameter == c.ITEM_FI_WRONGBACK) {
                            fiParameterIncidents++;
                        }
                    }

                    // Keys exist, so the learner gets the translated fill-in prompt under a
                    // level-2 heading in a generic frame; nothing is recorded and the phase is not
                    // changed.
                    if (fiParameterIncidents > 0) {

                        booleanStringArrayList.Clear();
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                        String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseFillHeading), userHash, responseBodyArrayList);
                        AppendHtmlHeading (tString, true, false, 2, userHash, booleanStringArrayList);

                        BeginHtmlGenericFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                        tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemNoChooseFillMessage), userHash, responseBodyArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                        ConcludeHtmlGenericFieldFrame (true, booleanStringArrayList);
                    } else {

                        // No fill-in rows at all: the item is reported unjudgeable and the phase
                        // moves as in the other no-answer paths.
                        booleanStringArrayList.Clear();
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                        String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemCannotJudge), userHash, responseBodyArrayList);
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                        if (purposeValue == c.DISPLAYforEXAM || 
                                    purposeValue == c.DISPLAYforSTRAND || 
                                    purposeValue == c.DISPLAYforSURVEY || 
                                    purposeValue == c.DISPLAYforDIAGNOSTIC) {
                            examUtility.updateModuleStatusPhase(
                                            c.MODULE_PHASE_NO_ANSWER_FEEDBACK, 
                                            intUserID, userHash, booleanStringArrayList);
                                                    
                        } else if (purposeValue == c.DISPLAYforCHANGE) {
                            examUtility.updateModuleStatusPhase(
                                            c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER, 
                                            intUserID, userHash, booleanStringArrayList);
                                                                            
                        }
                    }
                } else {

                    //  User has made an unequivocal choice
                    //  See if his choice is something we recognize.

                    bool detected_correct = false;
                    // Stays null when the item has no wrongback row, and that null is then passed
                    // to respondToAnswer as the feedback for an unrecognised answer.
                    string retainedWrongbackString = null;

                    // iMin lives outside the for statement, and the loop condition stops the scan
                    // once detected_correct is set, so the first matching key ends it and later
                    // rows, including a later wrongback, are not examined.
                    iMin = 0;
                    int retainedWrongbackStringIndex = -1;
                    for (; !detected_correct && iMin < parameterArrayList.Count; iMin++) {

                        //  loop through item's attributes ...

                        itemShuffle = (int)shuffleArrayList [iMin];
                        // Each row supplies its code, its key text, its feedback and its shuffle
                        // value, all read at index iMin.
                        itemParameter = (int)parameterArrayList [iMin];
                        sCorrect = (string)textArrayList [iMin];                //  item answer text
                        screenString = (string)feedbackArrayList [iMin];
              
                        if (itemParameter == c.ITEM_FI_WRONGBACK) {

                            //  We can't reply until we've made our way through the whole list of parameters
                            //, because wrongback might precede correct in the list.
                            //  We save off the wrongback feedback to use at the end of the list if needed.

                            retainedWrongbackString = screenString;
                            // With several wrongback rows, the last one seen before the loop ends
                            // is the one kept.
                            retainedWrongbackStringIndex = iMin;
                        } else if (itemParameter == c.ITEM_FI_CORRECT) {

                            // A shuffle value of 1 selects case-insensitive matching and any other
                            // value compares case-sensitively. Both sides are trimmed, so "  Paris
                            // " matches a key of "paris" when the flag is 1 and only a key of
                            // "Paris" otherwise.
                            if (itemShuffle == 1) {     //  case-insensitive matching
                                if (sAnswer.Trim().ToLower().CompareTo(sCorrect.Trim().ToLower()) == 0) {
                                    //  The learner's answer is unequivocably right.
                                    detected_correct = true;
                                }
                            } else if (sAnswer.Trim().CompareTo(sCorrect.Trim()) == 0) {

                                //  The learner's answer is unequivocably right.
                                detected_correct = true;
                            }

                            if (detected_correct) {
                                // A matched correct key scores 100, shows that row's feedback and
                                // passes the row's code as the result type.
                                respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                                iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                                bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                                // Only INTERP_PI rows whose number equals the matched key's
                                // 1-based position are recorded; the inner loop uses iValue so
                                // iMin keeps pointing at the matched key. For example a match at
                                // iMin 1 records INTERP_PI rows whose text is "2".
                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
              
                                    //  Record INTERP_PI parameters for diagnostics
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
                    
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                              wrongbackParameter, position, 
                                                              theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                              iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                                          }
                                        }
                                    }
                                }
                            }
                        } else if (itemParameter == c.ITEM_FI_WRONG) {

                            // detected_correct doubles as "matched a known answer", so a match on
                            // a wrong key also ends the loop, but leads to a score of 0 with that
                            // row's own feedback.
                            if (itemShuffle == 1) {     //  case-insensitive matching
                                if (sAnswer.Trim().ToLower().CompareTo(sCorrect.Trim().ToLower()) == 0) {
                                    //  The learner's answer matches a known wrong answer.
                                    detected_correct = true;
                                }
                            } else if (sAnswer.Trim().CompareTo(sCorrect.Trim()) == 0) {

                                //  The learner's answer matches a known wrong answer.
                                detected_correct = true;
                            }

                            if (detected_correct) {
                                // Passes c.ITEM_FI_WRONG as result type, the same code the
                                // unmatched path below uses, so a known wrong answer and an
                                // unrecognised one differ only in the feedback text shown.
                                respondToAnswer (false, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                                iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                                bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
              
                                    //  Record INTERP_PI parameters for diagnostics
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
                    
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                              wrongbackParameter, position, 
                                                              theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                              iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);

                                          }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // No key matched: the answer scores 0 under c.ITEM_FI_WRONG with the retained
                    // wrongback text as feedback, which is null when there was no wrongback row.
                    if (!detected_correct) {

                        //  The user's answer was not recognized, so it is judged to be wrong ...

                        respondToAnswer (false, retainedWrongbackString, purposeValue, intUserID, sItemID, c.ITEM_FI_WRONG, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                                iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                                bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                        // Diagnostics for an unrecognised answer need a wrongback row to refer to;
                        // without one the retained index is still -1 and nothing is recorded.
                        if (purposeValue == c.DISPLAYforDIAGNOSTIC && retainedWrongbackStringIndex != -1) {

                            //  Record INTERP_PI parameters for the wrongback
                            for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                interpParameter = (int)parameterArrayList [iValue];
                                if (interpParameter == c.ITEM_INTERP_PI) {

                                    sOption = (string)textArrayList [iValue];
                                    position = Convert.ToInt32 (sOption);
                                    // Matches INTERP_PI rows that point at the wrongback row's
                                    // 1-based position, for example text "4" when the wrongback
                                    // sits at index 3.
                                    if (position == retainedWrongbackStringIndex + 1) {

                                        itemShuffle = (int)shuffleArrayList [iValue];
                                        sOption = (string)feedbackArrayList [iValue];
                                        // The code is read from the wrongback row itself, because
                                        // itemParameter holds whichever row the loop examined
                                        // last.
                                        wrongbackParameter = (int)parameterArrayList [retainedWrongbackStringIndex];
                                        recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                        wrongbackParameter, position, 
                                                        theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                        iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                                    }
                                }
                            }
                        }
                    }
                }

            } else if (itemType == c.ITEM_COMPOSITE_FILL_IN) {

                //  --------------
                //  COMPOSITE FILL-IN ITEM
                //  --------------

                //  The complication here is that there may more than one attribute
                //  For an item (same item type, ITEM_COMPOSITE_FILL_IN. But the
                //  correct or wrong answer-key is not repeated.
                //  We don't have to query the table again because we need the
                //  same information. We just need to position strings correctly in the results
                //  body.

                //  count composite fill_in parameters ...

                int cfiParameterIncidents = 0;
                // Counts composite keys only; rows with other codes, such as INTERP_PI, are not
                // counted and add nothing to the feedback built later.
                for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {
                    itemParameter = (int)parameterArrayList [iMin];
                    if (itemParameter == c.ITEM_CFI_CORRECT || 
                                itemParameter == c.ITEM_CFI_WRONG_PREFIXER || 
                                itemParameter == c.ITEM_CFI_WRONG ||
                                itemParameter == c.ITEM_CFI_WRONG_AFFIXER) {

                        cfiParameterIncidents++;
                    }
                }

                // Survey answers are stored under result type 18 before the key count matters, so
                // an item without keys still records them.
                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type              
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 18, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (cfiParameterIncidents == 0) {

                    //  Log an error, because example item should not be allowed to pass editing without correct parameters
                    booleanStringArrayList.Clear();
                    // Only non-survey purposes reach this; the notice replaces any earlier output
                    // and the phase moves as for an unanswered item.
                    booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                    String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemCannotJudge), userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);

                    if (purposeValue == c.DISPLAYforEXAM || 
                                purposeValue == c.DISPLAYforSTRAND || 
                                purposeValue == c.DISPLAYforSURVEY || 
                                purposeValue == c.DISPLAYforDIAGNOSTIC) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK, 
                                        intUserID, userHash, booleanStringArrayList);
                                                
                    } else if (purposeValue == c.DISPLAYforCHANGE) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER, 
                                        intUserID, userHash, booleanStringArrayList);
                                                                        
                    }
                } else {
                    // Collects, row by row, the feedback or wrongback text of every key; the
                    // result becomes the single feedback passed to respondToAnswer once all rows
                    // are checked.
                    string sWhole = "";

                    // right_or_wrong starts true, any failing key clears it and nothing sets it
                    // back, so one failing key makes the whole answer wrong. answersSoFar counts
                    // the answer characters consumed by prefixers, and later prefixers and
                    // affixers start from it.
                    bool right_or_wrong = true;
                    int answersSoFar = 0;
                    int targetIndex = -1;
                    // Unlike the fill-in loop there is no early exit: every row is examined,
                    // because each key adds its own piece to sWhole in list order.
                    for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {

                        bool comparison = true;     //  this string pair is right until proven wrong by sAnswer

                        itemParameter = (int)parameterArrayList [iMin];
                        // Special codes are expanded in the key text, its feedback and its
                        // wrongback before matching, so matching runs against the expanded key
                        // text.
                        sOption = ReplaceSerfSpecialCodesInText((string)textArrayList [iMin], userHash, responseBodyArrayList);
                        sOption2 = ReplaceSerfSpecialCodesInText((string)feedbackArrayList [iMin], userHash, responseBodyArrayList);
                        sOption3 = ReplaceSerfSpecialCodesInText((string)wrongbackArrayList [iMin], userHash, responseBodyArrayList);
                        itemShuffle = (int)shuffleArrayList [iMin];


                        if (itemParameter == c.ITEM_CFI_CORRECT) {

                            // A correct key passes if its text appears anywhere in the whole
                            // answer, regardless of answersSoFar; for example key "ran" passes for
                            // the answer "he ran home".
                            if (itemShuffle == 1) {
                                //  case-insensitive matching
                                targetIndex = sAnswer.ToLower().IndexOf(sOption.ToLower());
                            } else {
                                targetIndex = sAnswer.IndexOf(sOption);
                            }

                            if (targetIndex == -1) {
                                //  want wrongback
                                right_or_wrong = false;
                                // A missing key appends the wrongback, and every non-blank piece
                                // is followed by a non-breaking space so pieces don't run together
                                // in the combined feedback.
                                sWhole += sOption3;
                                if (sOption3.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }
                            } else {
                                sWhole += sOption2;
                                if (sOption2.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                                //  Record INTERP_PI parameters for diagnostics
                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
                                    // The diagnostic loop overwrites sOption and itemShuffle;
                                    // later rows are unaffected because both are reloaded at the
                                    // top of each outer iteration.
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
            
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                                            wrongbackParameter, position, 
                                                                            theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                                            iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, 
                                                                            userHash, booleanStringArrayList);
                                          }
                                        }
                                    }
                                }
                            }

                        } else if (itemParameter == c.ITEM_CFI_WRONG_PREFIXER) {

                            //  string for comparison needs to be able to "slice off" characters
                            sAnswerRemainder = "" + sAnswer.Substring(answersSoFar);          //  "fight" .Substring(2) = "ght", with index starting at 0

                            // The remainder is trimmed before the search, so spaces left over from
                            // the previous prefix don't count, and the prefix passes only if it
                            // starts the trimmed remainder at index 0.
                            if (itemShuffle == 1) {
                                //  case-insensitive matching
                                targetIndex = sAnswerRemainder.Trim().ToLower().IndexOf(sOption.ToLower());
                            } else {
                                targetIndex = sAnswerRemainder.Trim().IndexOf(sOption);
                            }

                            if (targetIndex == -1) {
                                //  want wrongback
                                right_or_wrong = false;
                                comparison = false;
                                sWhole += sOption3;
                                if (sOption3.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }
                            } else {

                                // Found, but later than the start: other characters come before
                                // the prefix, so it fails like a missing prefix, yet unlike that
                                // case answersSoFar still advances below.
                                if (targetIndex > 0) {

                                        //  characters in front of the prefix: want wrongback
                                        right_or_wrong = false;
                                        comparison = false;
                                        sWhole += sOption3;
                                        if (sOption3.Trim().CompareTo("") != 0) {
                                            sWhole += "&nbsp;";
                                        }
                                }

                                // Advances past the prefix and then past the spaces that led the
                                // remainder, which the trimmed search skipped. For example answer
                                // "  pre fix" with answersSoFar 0 and prefix "pre": the loop
                                // counts i = 2, answersSoFar becomes 5, and the next remainder is
                                // " fix".
                                answersSoFar += sOption.Length;

                                bool lookForSpaces = false;
                                int i = 0;
                                while (!lookForSpaces) {
                                    // Comparing with Length - 1 ends the scan before the final
                                    // character, which is therefore never counted as a leading
                                    // space.
                                    if (i >= sAnswerRemainder.Length - 1) {
                                        lookForSpaces = true;
                                    } else {
                                        string sNextChar = "" + sAnswerRemainder.Substring(i, 1);

                                        if (sNextChar.Equals( " " )) {
                                            i++;
                                        } else {
                                            lookForSpaces = true;
                                        }
                                    }
                                }
                                answersSoFar += i;
                            }

                            // comparison is false only when the prefix was missing or preceded by
                            // other characters; otherwise the prefix's feedback is added and its
                            // diagnostics recorded.
                            if (comparison) {

                                //  Update
                                sWhole += sOption2;
                                if (sOption2.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                                //  Record INTERP_PI parameters for diagnostics
                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
            
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                                            wrongbackParameter, position, 
                                                                            theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                                            iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, 
                                                                            userHash, booleanStringArrayList);
                                          }
                                        }
                                    }
                                }
                            }

                        } else if (itemParameter == c.ITEM_CFI_WRONG) {

                            // A wrong key fails the answer if its text appears anywhere in the
                            // whole answer; for example wrong key "runned" in "he runned home"
                            // appends the wrongback and clears right_or_wrong.
                            if (itemShuffle == 1) {
                                //  case-insensitive matching
                                targetIndex = sAnswer.ToLower().IndexOf(sOption.ToLower());
                            } else {
                                targetIndex = sAnswer.IndexOf(sOption);
                            }

                            if (targetIndex != -1) {

                                //  want wrongback
                                right_or_wrong = false;
                                sWhole += sOption3;
                                if (sOption3.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                            } else {
                                //  user is right, update buffer
                                sWhole += sOption2;
                                if (sOption2.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                                //  Record INTERP_PI parameters for diagnostics
                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
            
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                                            wrongbackParameter, position, 
                                                                            theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                                            iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, 
                                                                            userHash, booleanStringArrayList);
                                          }
                                        }
                                    }
                                }
                            }

                        } else if (itemParameter == c.ITEM_CFI_WRONG_AFFIXER) {

                            // An affixer is searched untrimmed from answersSoFar onward, so it
                            // only catches text after the prefixes consumed so far; finding it
                            // fails the answer, and its absence passes without moving the offset.
                            sAnswerRemainder = sAnswer.Substring(answersSoFar);

                            if (itemShuffle == 1) {
                                //  case-insensitive matching
                                targetIndex = sAnswerRemainder.ToLower().IndexOf(sOption.ToLower());
                            } else {
                                targetIndex = sAnswerRemainder.IndexOf(sOption);
                            }

                            if (targetIndex != -1) {

                                //  want wrongback
                                right_or_wrong = false;
                                sWhole += sOption3;
                                if (sOption3.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                            } else {
                                //  affixer text absent, so the offset into the answer stays as it is

                                //  user is right, update buffer
                                sWhole += sOption2;
                                if (sOption2.Trim().CompareTo("") != 0) {
                                    sWhole += "&nbsp;";
                                }

                                //  Record INTERP_PI parameters for diagnostics
                                if (purposeValue == c.DISPLAYforDIAGNOSTIC) {
                                    for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                                        //  loop through item's attributes ...

                                        interpParameter = (int)parameterArrayList [iValue];
                                        if (interpParameter == c.ITEM_INTERP_PI) {
            
                                          //  We're looking for a parameter which refers to the item we just judged ...
                                          
                                          sOption = (string)textArrayList [iValue];
                                          position = Convert.ToInt32 (sOption);
                                          if (position == iMin + 1) {
                                              //  The current INTERP_PI fits the bill

                                              itemShuffle = (int)shuffleArrayList [iValue];
                                              sOption = (string)feedbackArrayList [iValue];
                                              //  we want the context value so we can tally results by error
                                              wrongbackParameter = itemParameter;
                                              recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                                            wrongbackParameter, position, 
                                                                            theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                                            iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, 
                                                                            userHash, booleanStringArrayList);
                                          }
                                        }
                                    }
                                }
                            }
                        }
                    }   //  end of the for () loop for parameter attributes

                    // One verdict covers the whole answer, with sWhole as the combined feedback;
                    // itemParameter at this point is the code of the last row the loop examined,
                    // and that is what is passed as result type.
                    if (right_or_wrong) {

                        respondToAnswer (true, sWhole, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else {

                        respondToAnswer (false, sWhole, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    }
                }   //  end of else clause "have correct parameters"

            } else if (itemType == 17) {

                //  ------------------
                //  NOTCHED RULER ITEM
                //  ------------------

                int notchParameterIncidents = 0;
                // Counts rows whose code is the literal 23; the walk below treats each such row as
                // one notch, in list order.
                for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {
                    itemParameter = (int)parameterArrayList [iMin];
                    if (itemParameter == 23) {
                        notchParameterIncidents++;
                    }
                }

                // Survey answers are stored under result type 23 and need no notch rows.
                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type              
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 23, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (notchParameterIncidents == 0) {

                    // An item of this type without notch rows is reported unjudgeable, and the
                    // phase moves as for an unanswered item.
                    booleanStringArrayList.Clear();
                    booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                    String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemCannotJudge), userHash, responseBodyArrayList);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);

                    if (purposeValue == c.DISPLAYforEXAM || 
                                purposeValue == c.DISPLAYforSTRAND || 
                                purposeValue == c.DISPLAYforSURVEY || 
                                purposeValue == c.DISPLAYforDIAGNOSTIC) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK, 
                                        intUserID, userHash, booleanStringArrayList);
                                                
                    } else if (purposeValue == c.DISPLAYforCHANGE) {
                        examUtility.updateModuleStatusPhase(
                                        c.MODULE_PHASE_NO_ANSWER_FEEDBACK_CHANGED_ANSWER, 
                                        intUserID, userHash, booleanStringArrayList);
                                                                        
                    }
                } else {

                    //  The answer is the number of the notch clicked; find its parameter

                    iMin = -1;
                    int notchesSoFar = 0;
                    bool bNotchFound = false;
                    // The answer is a 1-based notch number counted among notch rows only, not a
                    // list index; a null answer converts to 0 and non-numeric text throws
                    // FormatException.
                    int iNotchNumber = Convert.ToInt32 (sAnswer);
                    // Walks the rows until the Nth notch row; for rows [23, INTERP_PI, 23, 23] and
                    // answer "2" the walk stops at iMin 2. A number of 0, a negative number or one
                    // past the last notch runs off the end of the list.
                    while (!bNotchFound) {
                        iMin++;
                        // Running off the list replaces any output with a notice and returns at
                        // once, so nothing is recorded and the phase is not changed.
                        if (iMin >= parameterArrayList.Count) {
                            booleanStringArrayList.Clear();
                            booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                            AppendHtmlTotalFeedbackMessage ("Notch Not Found", "The notch you clicked could not be found.", 
                                            "Please report this problem to your instructor.", "", "", userHash, booleanStringArrayList);
                            return booleanStringArrayList;
                        }
                        itemParameter = (int)parameterArrayList [iMin];
                        if (itemParameter == 23) {
                            notchesSoFar++;
                            if (notchesSoFar == iNotchNumber) {
                                bNotchFound = true;
                            }
                        }
                    }

                    screenString = (string)feedbackArrayList [iMin];
                    // For notch rows the shuffle column is the correctness flag: 1 scores 100 and
                    // any other value 0, and the notch row's feedback is shown with either
                    // verdict.
                    int iNotchIsCorrect = (int)shuffleArrayList [iMin];

                    if (iNotchIsCorrect == 1) {
                        respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);
                    } else {
                        respondToAnswer (false, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);
                    }

                    if (purposeValue == c.DISPLAYforDIAGNOSTIC) {

                        //  Record INTERP_PI parameters for diagnostics
                        for (iValue = 0; iValue < parameterArrayList.Count; iValue++) {

                            interpParameter = (int)parameterArrayList [iValue];
                            if (interpParameter == c.ITEM_INTERP_PI) {

                                sOption = (string)textArrayList [iValue];
                                position = Convert.ToInt32 (sOption);
                                // INTERP_PI rows are matched by the clicked notch row's 1-based
                                // position in the whole list, not by its notch number; in the
                                // example above the matching text is "3".
                                if (position == iMin + 1) {

                                    itemShuffle = (int)shuffleArrayList [iValue];
                                    sOption = (string)feedbackArrayList [iValue];
                                    wrongbackParameter = itemParameter;
                                    recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                    wrongbackParameter, position, 
                                                    theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                    iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                                }
                            }
                        }
                    }
                }

            } else if (itemType == 23) {

                //  --------------
                //  IMAGE MAP ITEM
                //  --------------

                if (purposeValue == c.DISPLAYforSURVEY || purposeValue == c.DISPLAYforSURVEY_REVIEW) {

                    //  -----
                    //  Survey
                    //  -----

                    if (sAnswer == null) sAnswer = "";
                    // Image-map survey answers are stored as given under result type 31.
                    int iRecordActionType = c.NEW_RECORD;
                    if (bUserIsChangingAnswerAtEndOfSection) {
                        iRecordActionType = c.UPDATE_RECORD;
                    }

                    int sigma = 100;    //  give 100%, since answer can't be judged anyway

      // record type      userID  sItemID  result    moduleID            moduleSection           modulePooID     moduleItem
      //                                  type              
      recordItemResults(iRecordActionType, purposeValue, intUserID, sItemID, 31, theModuleID, theModuleSection, theModulePoolID, theModuleItem,
      //  userCourse        userSyllabus            
                        iUserCourseID, iUserSyllabusID,       
      //  ModuleEventID       moduleTry             moduleRound          aResult
                        sEventID, theModuleTry, theModuleRound, sAnswer, sigma, "", 
      //                      .    jTime
                        iCurrentTime, userHash, responseBodyArrayList);

                    if (purposeValue != c.DISPLAYforSURVEY_REVIEW) {
                        examUtility.updateModuleStatusPhase (c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID, userHash, responseBodyArrayList);
                    }

                } else if (sAnswer == null || sAnswer.Length == 0) {

                    // A blank answer gets the translated image-map notice; no result is recorded
                    // and the phase stays as it was.
                    booleanStringArrayList.Clear();
                    booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);

                    String tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemImageMapNullHeading), userHash, responseBodyArrayList);
                    AppendHtmlHeading (tString, true, false, 2, userHash, booleanStringArrayList);

                    BeginHtmlGenericFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                    tString = GetTranslatedOrDefaultText((int)(c.TRANS_ItemImageMapNullMessage), userHash, responseBodyArrayList);
                    AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, tString, true, booleanStringArrayList);
                    ConcludeHtmlGenericFieldFrame (true, booleanStringArrayList);

                } else {

                    // Here the answer is itself the 0-based row index, with no counting as in the
                    // notch branch, so "0" reads the first row; non-numeric text throws, and an
                    // index outside the lists throws ArgumentOutOfRangeException.
                    int indexToAnswer = Convert.ToInt32(sAnswer);
                    itemParameter = (int)parameterArrayList [indexToAnswer];
                    screenString = (string)feedbackArrayList [indexToAnswer];

                    // Row code 31 scores 100 and 32 scores 0, each passed on as the result type;
                    // any other code gets the fixed English notice and no diagnostics.
                    if (itemParameter == 31) {
                        respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 100, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else if (itemParameter == 32) {
                        respondToAnswer (false, screenString, purposeValue, intUserID, sItemID, itemParameter, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                            iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, 0, "", sGrade, 
                                            bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);

                    } else {

                       //  possible feedback to client
                        booleanStringArrayList.Clear();
                        booleanStringArrayList.Add((object)c.MUST_DISPLAY_FEEDBACK_SENTINEL);
                        AppendHtmlHeading ("Image Map Answer Type Unrecognized", true, false, 2, userHash, booleanStringArrayList);
                        BeginHtmlGenericFieldFrame (true, "", 7, userHash, booleanStringArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "The image map answer type is undefined.", true, booleanStringArrayList);
                        AppendHtmlText ("", c.SCREENTEXTCOLOR, userHash, "Please report this problem to your Serf administrator.", true, booleanStringArrayList);
                        ConcludeHtmlGenericFieldFrame (true, booleanStringArrayList);
                    }

                    if (purposeValue == c.DISPLAYforDIAGNOSTIC && 
                                (itemParameter == 31 || itemParameter == 32)) {

                        for (iMin = 0; iMin < parameterArrayList.Count; iMin++) {

                            //  loop through item's parameters ...

                            interpParameter = (int)parameterArrayList [iMin];
                            if (interpParameter == c.ITEM_INTERP_PI) {
              
                                //  Item Interpretation ... We record INTERP_PI parameters for diagnostics

                                //  We want to parse sOption[0] to int value
                                //  This gives us index to current item
                                sOption = (string)textArrayList [iMin];
                                position = Convert.ToInt32 (sOption);

                                // The clicked row's 0-based index is compared with the 1-based
                                // INTERP_PI number, so index 4 matches text "5".
                                if (position == (indexToAnswer + 1)) {
                                    //  This INTERP_PI goes to the answer we just clicked

                                    itemShuffle = (int)shuffleArrayList [iMin];

                                    //  ITEM_INTERP_PI feedback is the error message
                                    sOption = (string)feedbackArrayList [iMin];

                                    //  wrongbackParameter is the parameter referenced
                                    wrongbackParameter = itemParameter;

                                    recordWeightInDiagnosticResultsTable (intUserID, sOption, itemShuffle, sItemID,
                                                    wrongbackParameter, position, 
                                                    theModuleID, theModuleSection, theModulePoolID, theModuleItem,
                                                    iUserCourseID, iUserSyllabusID, sEventID, theModuleTry, theModuleRound, userHash, booleanStringArrayList);
                               }
                            }
                        }
                    }
                }       //  end of true section of if (sAnswer == null || sAnswer.Length == 0) {

            } else if (itemType == c.ITEM_COMPUTER_GRADER) {
                
                //  --------------
                //  COMPUTER GRADER ITEM
                //  --------------

                //  String sAnswer passed in function
                screenString = sAnswer;
                // The grade comes from sVar6, not from sAnswer; sAnswer serves only as the
                // feedback text and the recorded answer.
                string sParameter6 = sVar6;

                int iResult = 0;

                //  ------------
                //  isStringAllNumeric
                //  ------------

                if (IsStringAllNumeric (sParameter6, userHash, responseBodyArrayList)) {
                    //  Request has grade points rather than symbol
                    int iGradeValue = Convert.ToInt32 (sParameter6);
                    // Text of digits only is used unchanged as the score, so "85" records 85.
                    iResult = iGradeValue;
                } else {
                
                    //  Convert as grade symbols. "computePointsForGrade" also returns 0 or -1.
                    Records recordUtility = new Records();
                    // Other text is taken as a grade symbol and converted through the gradebook's
                    // points; only -1 is treated as failure, while 0 is recorded as a score.
                    iResult = recordUtility.computePointsForGrade (sParameter6, userHash);
                    if (iResult == -1) {

                        //  User sees something similar here, if coming from offline grading:
                        AppendHtmlTotalFeedbackMessage("Return From an Externally Graded Process", 
                                        "The grade returned by the external process could not be converted.",
                                        "Therefore, the results cannot be recorded.",
                                        "Please report this problem to your instructor.",
                                        "This problem is not your fault.",
                                        userHash, responseBodyArrayList);

                        // The notice goes to responseBodyArrayList rather than the returned list,
                        // and null is returned with nothing recorded for the unconvertible grade.
                        return null;
                    }
                }

                // This branch always passes a correct verdict, with the computed score in place of
                // 100 or 0 and c.ITEM_SCORE as result type.
                respondToAnswer (true, screenString, purposeValue, intUserID, sItemID, c.ITEM_SCORE, theModuleID, theModuleSection, theModulePoolID, theModuleItem, 
                                     iUserCourseID, iUserSyllabusID,  sEventID, theModuleTry, theModuleRound, sAnswer, iResult, "", sGrade, 
                                     bUserIsChangingAnswerAtEndOfSection, userHash, booleanStringArrayList);
            }

            // Judged paths end here with whatever notices and feedback their branch appended; an
            // item type that matches no branch returns the list with no judging output in it.
            return booleanStringArrayList;
        }
    }
}
