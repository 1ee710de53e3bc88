/*
 * Picks, records and shows the next exam question for a user, and combines section scores into a
 * module score when the module ends. askNextItem reads the user's session state from userHash and
 * checks the module phase and time limits. It then chooses a pool position, either by walking
 * positions in order (SectionGeneration 1) or by a random start with a wrap-around scan
 * (SectionGeneration 2), writes that position into ModuleStatus and hands off to
 * displayItemForModule. skipNonPresentingItems and isItemDisplayable share one category test that
 * decides which pool positions count as questions. concludeModule averages the stored section
 * scores by section weight, writes the module result and moves the module to its end phase.
 */
namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;

    public partial class Exam : Utility
    {
        /// <summary>
        /// Only the late-question mode (c.ASK_TOO_LATE_QUESTION) can return something other than 0:
        /// c.ASKED_ALL_QUESTIONS_ALREADY when the section is finished, or
        /// c.ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION after recording one more item. Every other
        /// outcome, success or failure, returns 0 and is reported only through
        /// responseBodyArrayList.
        /// </summary>
        public int askNextItem(int iAskingMode, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int result = 0;
            // Every key read here must be present in userHash with the cast type; a missing key
            // yields null and the unboxing cast throws.
            int modulePhase = (int)userHash["ModulePhase"];
            int moduleID = (int)userHash["ModuleID"];
            int moduleMode = (int)userHash["ModuleMode"];
            int moduleCriterion = (int)userHash["ModuleCriterion"];
            int moduleReviewing = (int)userHash["ModuleReviewing"];
            int moduleSection = (int)userHash["ModuleSection"];
            int moduleTry = (int)userHash["ModuleTry"];
            int moduleRound = (int)userHash["ModuleRound"];
            int moduleEventID = (int)userHash["ModuleEventID"];
            int sectionPoolID = (int)userHash["SectionPoolID"];
            int userID = (int)userHash["ID"];
            int sectionGeneration = (int)userHash["SectionGeneration"];
            int syllabusID = (int)userHash["Syllabus"];
            int courseID = (int)userHash["Course"];
            string moduleTitle = (string)userHash["ModuleTitle"];
            int sectionCompetency = (int)userHash["SectionCompetency"];
            int sectionSkipping = (int)userHash["SectionSkipping"];
            int sectionOrigin = (int)userHash["SectionOrigin"];
            int sectionChanging = (int)userHash["SectionChanging"];
            int sectionScoring = (int)userHash["SectionScoring"];
            int eventID = moduleEventID;
            // The existing entry is removed first because Hashtable.Add throws when the key is
            // already present.
            if (userHash.ContainsKey("EventID"))
            {
                userHash.Remove("EventID");
            }
            userHash.Add("EventID", eventID);
            int questionNumber = -1;
            int totalQuestions = -1;
            long timeLeft = -1L;
            // A module-property skip setting overrides the section's own SectionSkipping value; -1
            // from the call leaves SectionSkipping as it is.
            int skippingSettingBasedOnModulePropertiesForAnsweringThisEvent = this.getSkippingSettingBasedOnModulePropertiesForAnsweringThisEvent(moduleEventID, userID, courseID, syllabusID, userHash, responseBodyArrayList);
            if (skippingSettingBasedOnModulePropertiesForAnsweringThisEvent != -1)
            {
                sectionSkipping = skippingSettingBasedOnModulePropertiesForAnsweringThisEvent;
            }
            // Section parameters are requested for moduleSection + 1, the same one-higher section
            // number concludeModule uses when it reads weights from Modules.
            this.fillHashWithModuleSectionParameters(moduleID, moduleSection + 1, userHash, responseBodyArrayList);
            // Module type becomes the display destination passed to Item; any type other than
            // strand, survey or diagnostic is shown as an exam. The same mapping is repeated in
            // displayItemForModule and concludeModule, so a new module type has to be added in all
            // three.
            int itemDisplayDestinationForExam = (int)userHash["ModuleType"];
            int itemID = -1;
            if (itemDisplayDestinationForExam == c.MODULE_TYPE_STRAND)
            {
                itemDisplayDestinationForExam = c.DISPLAYforSTRAND;
            }
            else if (itemDisplayDestinationForExam == c.MODULE_TYPE_SURVEY)
            {
                itemDisplayDestinationForExam = c.DISPLAYforSURVEY;
            }
            else if (itemDisplayDestinationForExam == c.MODULE_TYPE_DIAGNOSTIC)
            {
                itemDisplayDestinationForExam = c.DISPLAYforDIAGNOSTIC;
            }
            else
            {
                itemDisplayDestinationForExam = c.DISPLAYforEXAM;
            }
            Item item = new Item();
            string queryString = "";
            SqlDataReader reader = null;
            int rowsAffected = 0;
            int moduleItem = (int)userHash["ModuleItem"];
            JavaDate date = new JavaDate();
            long now = date.getTime();
            // The first item of a section (ModuleItem 0) stamps SectionBegan with the current
            // JavaDate time; late-question mode leaves all ModuleStatus timestamps alone.
            if ((moduleItem == 0) && (iAskingMode != c.ASK_TOO_LATE_QUESTION))
            {
                queryString = "update ModuleStatus set SectionBegan = '" + now.ToString() + "'  where UserID = " + userID + " and CourseID = " + courseID;
                rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                if (rowsAffected == 0)
                {
                    base.AppendHtmlTotalFeedbackMessage("Section Cannot Begin", "The section cannot begin because of an sql problem updating the module status.", "Please tell your Serf administrator about this problem.", "", "", userHash, responseBodyArrayList);
                    return 0;
                }
                this.fillHashWithModuleStatusValues(userHash);
            }
            if (iAskingMode != c.ASK_TOO_LATE_QUESTION)
            {
                // Asking continues only from a phase outside this list. A user already at
                // MODULE_PHASE_DISPLAY_ITEM, which this method sets at the end, gets the resume
                // message instead of a new question, so a repeated request does not advance the
                // item.
                if ((modulePhase == -1) || (modulePhase == -1) || (modulePhase == c.MODULE_PHASE_DISPLAY_ITEM) || (modulePhase == c.MODULE_PHASE_BEGIN_MODULE) || (modulePhase == c.MODULE_PHASE_END_SECTION) || (modulePhase == c.MODULE_PHASE_END_MODULE) || (modulePhase == c.MODULE_PHASE_USER_COMMENT))
                {
                    this.displayResumeModuleMessage(1, userHash, responseBodyArrayList);
                    base.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
                    return 0;
                }
                if (moduleItem == 0)
                {
                    queryString = "update ModuleStatus set SectionBegan = '" + now.ToString() + "'  where UserID = " + userID + " and CourseID = " + courseID;
                    rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                    if (rowsAffected == 0)
                    {
                        base.AppendHtmlTotalFeedbackMessage("Section Cannot Begin", "The section cannot begin because of an sql problem updating the module status.", "Please tell your Serf administrator about this problem.", "", "", userHash, responseBodyArrayList);
                        return 0;
                    }
                    // Only section 1 also stamps ModuleBegan, marking the start of the whole
                    // module.
                    if (moduleSection == 1)
                    {
                        queryString = "update ModuleStatus set ModuleBegan = '" + now.ToString() + "'  where UserID = " + userID + " and CourseID = " + courseID;
                        rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                        if (rowsAffected == 0)
                        {
                            base.AppendHtmlTotalFeedbackMessage("Section Cannot Begin", "The section cannot begin because of an sql problem updating the module status.", "Please tell your Serf administrator about this problem.", "", "", userHash, responseBodyArrayList);
                            return 0;
                        }
                    }
                    this.fillHashWithModuleStatusValues(userHash);
                }
                else
                {
                    // Past the first item, time limits are checked before another question is
                    // chosen. A positive module-property limit takes precedence, and the section's
                    // own limit is checked only when that value is not positive. Either expiry
                    // concludes the section and nothing new is asked.
                    timeLeft = this.getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(moduleEventID, userID, courseID, syllabusID, userHash, responseBodyArrayList);
                    if (timeLeft > 0L)
                    {
                        if (this.hasModulePropertiesExamTimeExpired(now, timeLeft, userHash, responseBodyArrayList))
                        {
                            this.concludeSection(c.TIME_RAN_OUT_WHILE_QUESTIONING, now, userHash, responseBodyArrayList);
                            return 0;
                        }
                    }
                    else if (this.hasSectionTimeExpired(now, userHash, responseBodyArrayList))
                    {
                        this.concludeSection(c.TIME_RAN_OUT_WHILE_QUESTIONING, now, userHash, responseBodyArrayList);
                        return 0;
                    }
                }
            }
            // totalQuestions counts only presenting items and feeds only the status line. For
            // example, SectionLength 12 with 2 non-presenting items gives 10.
            int poolSize = (int)userHash["PoolSize"];
            int sectionLength = (int)userHash["SectionLength"];
            int sectionItemsNonPresenting = (int)userHash["SectionItemsNonPresenting"];
            int presentingLength = sectionLength - sectionItemsNonPresenting;
            totalQuestions = presentingLength;
            int questionsToAsk = poolSize;
            bool bSectionDone = false;
            bool bReviewAnswersAtEnd = false;
            // Answers are reviewed at the end only when changing is allowed and the section is not
            // competency-based (SectionCompetency 2). In that case reviewChangeSectionAnswers is
            // called in place of concludeSection.
            if ((sectionChanging == 1) && (sectionCompetency != 2))
            {
                bReviewAnswersAtEnd = true;
            }
            ArrayList alSkippedPositions = new ArrayList();
            int skippedItem = -1;
            ArrayList alSkipSettings = new ArrayList();
            if ((sectionSkipping != -1) && (sectionSkipping == 1))
            {
                // Fills alSkippedPositions with the skipped items still to be asked; any remaining skipped
                // item keeps the section open after the normal count is reached.
                bool bSkippingCollected = this.collectSkippingInformationIntoArrayLists(alSkippedPositions, alSkipSettings, userHash, responseBodyArrayList);
                if (!bSkippingCollected)
                {
                    return 0;
                }
            }
            // -1 means no position has been chosen yet; both search loops of generation 2 run only
            // while it stays -1.
            int nextQuestion = -1;
            // A positive section length replaces questionsToAsk unless it exceeds the pool size;
            // with a length of 0 the whole pool is asked.
            if (sectionLength > 0)
            {
                if (sectionLength <= poolSize)
                {
                    questionsToAsk = sectionLength;
                }
                else
                {
                    questionsToAsk = poolSize;
                }
            }
            // Generation 1 walks pool positions in order. questionNumber counts questions asked in
            // the current round only, so it restarts when the round number changes.
            if (sectionGeneration == 1)
            {
                int askedThisRound = this.getHowManySectionQuestionsHaveBeenAskedThisRound(moduleID, moduleEventID, moduleSection, syllabusID, courseID, userID, moduleTry, moduleRound, userHash, responseBodyArrayList);
                questionNumber = askedThisRound + 1;
                // The very first item starts at SectionOrigin when one is set; after that the walk
                // continues from the position after the current item.
                if ((moduleItem == 0) && ((sectionOrigin != -1) && (sectionOrigin > 0)))
                {
                    nextQuestion = sectionOrigin;
                }
                else
                {
                    nextQuestion = moduleItem + 1;
                }
                nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                // Positions already asked are stepped over, and each step also passes over
                // non-presenting items. Strands skip this check and take the next position whether
                // or not it was asked.
                bool bAsked = true;
                if (itemDisplayDestinationForExam == c.DISPLAYforSTRAND)
                {
                    bAsked = false;
                }
                while (bAsked)
                {
                    bAsked = this.hasQuestionBeenAsked(nextQuestion, userHash, responseBodyArrayList);
                    if (bAsked)
                    {
                        nextQuestion++;
                        nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                    }
                }
                // When the walk runs past the end and the section started part-way (origin above
                // 1), the positions before the origin are scanned from 1. Example: origin 4 and 6
                // questions with 4 to 6 asked gives 7, so the scan restarts at 1. If 1 and 2 are
                // asked, it stops at 3. If 1 to 3 are all asked, it reaches 4 and is set to 7,
                // past the end, which marks the section as done below.
                if ((nextQuestion > questionsToAsk) && ((sectionOrigin != -1) && (sectionOrigin > 1)))
                {
                    nextQuestion = 1;
                    nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                    bAsked = true;
                    while (bAsked && (nextQuestion < sectionOrigin))
                    {
                        bAsked = this.hasQuestionBeenAsked(nextQuestion, userHash, responseBodyArrayList);
                        if (bAsked)
                        {
                            nextQuestion++;
                            nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                        }
                    }
                    if (nextQuestion == sectionOrigin)
                    {
                        nextQuestion = questionsToAsk + 1;
                    }
                }
                // A competency section ends only when competencyHasBeenReached reports it,
                // whatever the position or count. Any other section ends once the position is past
                // questionsToAsk and no skipped items remain.
                if (sectionCompetency == 2)
                {
                    if (this.competencyHasBeenReached(iAskingMode, userHash, responseBodyArrayList))
                    {
                        bSectionDone = true;
                    }
                }
                else if ((nextQuestion > questionsToAsk) && (alSkippedPositions.Count == 0))
                {
                    bSectionDone = true;
                }
                if (bSectionDone)
                {
                    // In late-question mode a finished section is reported to the caller instead
                    // of being reviewed or concluded.
                    if (iAskingMode == c.ASK_TOO_LATE_QUESTION)
                    {
                        return c.ASKED_ALL_QUESTIONS_ALREADY;
                    }
                    if (bReviewAnswersAtEnd)
                    {
                        this.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                        return 0;
                    }
                    this.concludeSection(c.TIME_DID_NOT_RUN_OUT, now, userHash, responseBodyArrayList);
                    return 0;
                }
                // When the question about to be asked is the last regular one and nothing is
                // skipped, the chosen position's skip setting is changed to 3 before the position
                // is written to ModuleStatus.
                if ((askedThisRound == (questionsToAsk - 1)) && (alSkippedPositions.Count == 0))
                {
                    this.modifySkipSetting(nextQuestion, 3, userHash, responseBodyArrayList);
                }
                // This runs only when the position test above did not end the section. With the
                // round's count reached, the first entry of alSkippedPositions is asked next, and
                // the last one left gets skip setting 2. With no skipped items, the walk restarts
                // at the origin or at 1, and the module round is incremented.
                if (askedThisRound == questionsToAsk)
                {
                    if (alSkippedPositions.Count > 0)
                    {
                        skippedItem = (int)alSkippedPositions[0];
                        nextQuestion = skippedItem;
                        if (alSkippedPositions.Count == 1)
                        {
                            this.modifySkipSetting(nextQuestion, 2, userHash, responseBodyArrayList);
                        }
                    }
                    else
                    {
                        if ((sectionOrigin != -1) && (sectionOrigin > 0))
                        {
                            nextQuestion = sectionOrigin;
                        }
                        else
                        {
                            nextQuestion = 1;
                        }
                        nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                        int nextRound = moduleRound + 1;
                        this.updateModuleStatusRound(nextRound, userID, userHash, responseBodyArrayList);
                    }
                }
            }
            else if (sectionGeneration == 2)
            {
                // Generation 2 chooses positions at random. Unlike generation 1, the asked count
                // is requested without moduleRound.
                int askedCount = this.getHowManySectionQuestionsHaveBeenAsked(moduleID, moduleEventID, moduleSection, syllabusID, courseID, userID, moduleTry, userHash, responseBodyArrayList);
                questionNumber = askedCount + 1;
                itemID = -1;
                if (sectionCompetency == 2)
                {
                    if (this.competencyHasBeenReached(iAskingMode, userHash, responseBodyArrayList))
                    {
                        bSectionDone = true;
                    }
                }
                else if ((askedCount >= questionsToAsk) && (alSkippedPositions.Count == 0))
                {
                    bSectionDone = true;
                }
                if (bSectionDone)
                {
                    if (iAskingMode == c.ASK_TOO_LATE_QUESTION)
                    {
                        return c.ASKED_ALL_QUESTIONS_ALREADY;
                    }
                    if (bReviewAnswersAtEnd)
                    {
                        this.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                        return 0;
                    }
                    this.concludeSection(c.TIME_DID_NOT_RUN_OUT, now, userHash, responseBodyArrayList);
                    return 0;
                }
                // Once the count is reached, leftover skipped items are asked in list order, and
                // the last one gets skip setting 2. The random search below runs in every other
                // case, including a competency section past the count with nothing skipped.
                if ((askedCount >= questionsToAsk) && (alSkippedPositions.Count > 0))
                {
                    skippedItem = (int)alSkippedPositions[0];
                    nextQuestion = skippedItem;
                    if (alSkippedPositions.Count == 1)
                    {
                        this.modifySkipSetting(nextQuestion, 2, userHash, responseBodyArrayList);
                    }
                }
                else
                {
                    // Random.Next excludes its upper bound, so the start lies in 1 to poolSize -
                    // 1: with poolSize 10 it is 1 to 9. With poolSize 1 both bounds are equal and
                    // the start is 1, and a PoolSize below 1 makes Next throw.
                    int iRandomStart = new Random().Next(1, poolSize);
                    ArrayList alAskedItemIDs = new ArrayList();
                    // Items already asked this round are collected by ItemID, so the comparison
                    // below is by item, not by position. A pool holding the same ItemID at two
                    // positions treats both as asked once either one is.
                    queryString = string.Concat(new object[] { "Select ItemID from ItemResults where UserID = ", userID, " and ModuleID = ", moduleID, " and Section = ", moduleSection, " and SyllabusID = ", syllabusID, " and CourseID = ", courseID, " and Round = ", moduleRound, " order by EventID" });
                    reader = base.SubmitSqlExecuteReader(queryString, true, userHash);
                    if (reader == null)
                    {
                        return 0;
                    }
                    while (reader.Read())
                    {
                        itemID = (int)reader["ItemID"];
                        alAskedItemIDs.Add(itemID);
                    }
                    reader.Close();
                    ArrayList alPoolItemIDs = new ArrayList();
                    // Pool ItemIDs are loaded in Position order, and position p is read at index p
                    // - 1. That lines up only when positions run 1, 2, 3 and so on without gaps.
                    queryString = string.Concat(new object[] { "Select ItemID from Pools where PoolID = ", sectionPoolID, " order by Position" });
                    reader = base.SubmitSqlExecuteReader(queryString, true, userHash);
                    if (reader == null)
                    {
                        return 0;
                    }
                    while (reader.Read())
                    {
                        itemID = (int)reader["ItemID"];
                        alPoolItemIDs.Add(itemID);
                    }
                    reader.Close();
                    // The search runs from the random start to the end of the pool, then wraps
                    // from 1 up to just before the start. It takes the first presenting position
                    // whose item was not asked this round. Example: pool of 8, start 6, items at 1
                    // and 6 to 8 asked and 2 not asked; the first pass finds nothing and the
                    // second stops at 2.
                    int position = iRandomStart;
                    position = this.skipNonPresentingItems(position, sectionPoolID, userHash, responseBodyArrayList);
                    int poolItemID = -1;
                    int askedItemID = -1;
                    int index = 0;
                    bool bNotAskedYet = false;
                    while ((nextQuestion == -1) && (position <= alPoolItemIDs.Count))
                    {
                        poolItemID = (int)alPoolItemIDs[position - 1];
                        bNotAskedYet = true;
                        index = 0;
                        // Every asked ID is compared, even after a match, so the cost grows with
                        // pool length times the number of asked items.
                        while (index < alAskedItemIDs.Count)
                        {
                            askedItemID = (int)alAskedItemIDs[index];
                            if (askedItemID == poolItemID)
                            {
                                bNotAskedYet = false;
                            }
                            index++;
                        }
                        if (bNotAskedYet)
                        {
                            nextQuestion = position;
                        }
                        position++;
                        position = this.skipNonPresentingItems(position, sectionPoolID, userHash, responseBodyArrayList);
                    }
                    position = 1;
                    position = this.skipNonPresentingItems(position, sectionPoolID, userHash, responseBodyArrayList);
                    // This loop indexes alPoolItemIDs without a bound check, so it relies on the random
                    // start being no greater than the number of pool rows.
                    while ((nextQuestion == -1) && (position < iRandomStart))
                    {
                        poolItemID = (int)alPoolItemIDs[position - 1];
                        bNotAskedYet = true;
                        index = 0;
                        while (index < alAskedItemIDs.Count)
                        {
                            askedItemID = (int)alAskedItemIDs[index];
                            if (askedItemID == poolItemID)
                            {
                                bNotAskedYet = false;
                            }
                            index++;
                        }
                        if (bNotAskedYet)
                        {
                            nextQuestion = position;
                        }
                        position++;
                        position = this.skipNonPresentingItems(position, sectionPoolID, userHash, responseBodyArrayList);
                    }
                    // No unasked item anywhere means the round is complete. The question returns
                    // to the random start, and the module round is incremented, because the asked
                    // list above is filtered by Round.
                    if (nextQuestion == -1)
                    {
                        nextQuestion = iRandomStart;
                        nextQuestion = this.skipNonPresentingItems(nextQuestion, sectionPoolID, userHash, responseBodyArrayList);
                        int nextRound = moduleRound + 1;
                        this.updateModuleStatusRound(nextRound, userID, userHash, responseBodyArrayList);
                    }
                    // As in generation 1, the last regular question gets skip setting 3 when
                    // nothing is skipped.
                    if ((askedCount == (questionsToAsk - 1)) && (alSkippedPositions.Count == 0))
                    {
                        this.modifySkipSetting(nextQuestion, 3, userHash, responseBodyArrayList);
                    }
                }
            }
            else
            {
                // Any SectionGeneration other than 1 or 2 stops with an error before any item is
                // chosen.
                base.AppendHtmlTotalFeedbackMessage("Module Problem", "The mode of generation could not be matched.", "Please report this problem to your Serf administrator.", "", "", userHash, responseBodyArrayList);
                return 0;
            }
            itemID = -1;
            // Whichever route chose nextQuestion, its ItemID is looked up here. A failed query or
            // a missing row, such as a position past the end of the pool, ends the attempt.
            queryString = string.Concat(new object[] { "Select ItemID from Pools where PoolID = ", sectionPoolID, " and Position = ", nextQuestion });
            reader = base.SubmitSqlExecuteReader(queryString, true, userHash);
            if (reader == null)
            {
                // The user's ModuleStatus row is deleted and the hash is reloaded before the
                // message, the same handling as the empty-result case below.
                this.deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);
                this.fillHashWithModuleStatusValues(userHash);
                base.AppendHtmlTotalFeedbackMessage("Module Problem", "The attempt to select an item from the item pool failed.", "This can happen if an instructor edits a module in progress.", "If this keeps happening when you try to complete the module,", "please report this problem to your instructor.", userHash, responseBodyArrayList);
                return 0;
            }
            // Only the first returned row is used if a position appears more than once in the
            // pool.
            if (reader.Read())
            {
                itemID = (int)reader["ItemID"];
            }
            reader.Close();
            if (itemID == -1)
            {
                this.deleteUserFromModuleStatusTable(userID, userHash, responseBodyArrayList);
                this.fillHashWithModuleStatusValues(userHash);
                base.AppendHtmlTotalFeedbackMessage("Module Problem", "The attempt to select an item from the item pool failed.", "This can happen if an instructor edits a module in progress.", "If this keeps happening when you try to complete the module,", "please report this problem to your instructor.", userHash, responseBodyArrayList);
                return 0;
            }
            // Late-question mode records a new item result for the chosen position and returns
            // without updating ModuleStatus or displaying anything. The caller learns of it only
            // through the return code.
            if (iAskingMode == c.ASK_TOO_LATE_QUESTION)
            {
                string sItemID = string.Concat(new object[] { "", itemID });
                base.GetItemCategory(sItemID, userHash);
                // ModuleRound is read again from userHash instead of reusing the value captured at
                // entry.
                moduleRound = (int)userHash["ModuleRound"];
                item.recordItemResults(c.NEW_RECORD, itemDisplayDestinationForExam, userID, sItemID, 26, moduleID, moduleSection, sectionPoolID, nextQuestion, courseID, syllabusID, moduleEventID.ToString(), moduleTry, moduleRound, "", 0, "", now, userHash, responseBodyArrayList);
                return c.ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION;
            }
            // Stores the chosen position as the current item, moves the phase to DISPLAY_ITEM and
            // stamps ItemBegan. The phase check near the top relies on this phase to stop a second
            // ask before an answer.
            queryString = string.Concat(new object[] { "update ModuleStatus set Item = ", nextQuestion, ", Phase = ", c.MODULE_PHASE_DISPLAY_ITEM, ", ItemBegan = '", now.ToString(), "' where UserID = ", userID, " and CourseID = ", courseID });
            rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
            if (rowsAffected == 0)
            {
                base.AppendHtmlTotalFeedbackMessage("Module Not Changed", "The exam was not changed because of an sql problem changing the title in the exam index.", "", "", "", userHash, responseBodyArrayList);
                return 0;
            }
            // displayItemForModule takes the item position from userHash["ModuleItem"], not from
            // nextQuestion, so the hash has to be reloaded after the update and before the
            // display.
            this.fillHashWithModuleStatusValues(userHash);
            // The time shown is the section's remaining time, even when a module-property limit
            // was the one checked above.
            timeLeft = this.getSectionTimeRemaining(now, userHash, responseBodyArrayList);
            this.displayItemForModule(questionNumber, totalQuestions, timeLeft, userHash, responseBodyArrayList);
            return result;
        }

        /// <summary>
        /// Returns the first position at or after iNextQuestionToAsk whose item is presenting,
        /// meaning its category is none of 24 to 27, 30 or the two sidebar categories. Example: if
        /// positions 3 and 4 are excluded and 5 is presenting, 3 becomes 5. A position with no pool
        /// row is returned as it is, so a walk past the end yields a position with no item. Each
        /// step costs a scalar query plus a category lookup.
        /// </summary>
        public int skipNonPresentingItems(int iNextQuestionToAsk, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string queryString = "";
            int iItemID = -1;
            bool bPresenting = false;
            do
            {
                queryString = "Select ItemID from Pools where PoolID = " + intPoolID + " and Position = " + iNextQuestionToAsk;
                object objectValue = base.SubmitSqlExecuteScalar(queryString, userHash);
                if (objectValue == null)
                {
                    return iNextQuestionToAsk;
                }
                iItemID = (int)objectValue;
                string sItemID = "" + iItemID;
                int itemCategory = base.GetItemCategory(sItemID, userHash);
                // In a do-while, continue jumps to the while test, which now ends the loop with
                // the position unchanged.
                if (((((itemCategory != 24) && (itemCategory != 25)) && ((itemCategory != 26) && (itemCategory != 27))) && ((itemCategory != c.ITEM_LEFT_SIDEBAR) && (itemCategory != c.ITEM_RIGHT_SIDEBAR))) && (itemCategory != 30))
                {
                    bPresenting = true;
                    continue;
                }
                iNextQuestionToAsk++;
            }
            while (!bPresenting);
            return iNextQuestionToAsk;
        }

        /// <summary>
        /// Applies the same category test as skipNonPresentingItems to a single position and
        /// returns false when the position has no pool row. The two category lists need to be
        /// changed together.
        /// </summary>
        public bool isItemDisplayable(int iItemToCheck, int intPoolID, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string queryString = "";
            int iItemID = -1;
            queryString = "Select ItemID from Pools where PoolID = " + intPoolID + " and Position = " + iItemToCheck;
            object oItemID = base.SubmitSqlExecuteScalar(queryString, userHash);
            if (oItemID == null)
            {
                return false;
            }
            iItemID = (int)oItemID;
            string sItemID = "" + iItemID;
            int itemCategory = base.GetItemCategory(sItemID, userHash);
            return ((((itemCategory != 24) && (itemCategory != 25)) && ((itemCategory != 26) && (itemCategory != 27))) && ((itemCategory != c.ITEM_LEFT_SIDEBAR) && (itemCategory != c.ITEM_RIGHT_SIDEBAR)) && (itemCategory != 30));
        }

        /// <summary>
        /// Shows the item at the current ModuleItem position from userHash and, when a question
        /// number is given, a status line under it. The three ForDisplayOnly parameters only shape
        /// that line: -1 as the number omits the line, -1 as the total omits the "of" part, and -1
        /// as the time omits the time.
        /// </summary>
        public void displayItemForModule(int iForDisplayOnlyQuestionNumber, int iForDisplayOnlyTotalNumberOfQuestions, long lForDisplayOnlyTimeLeft, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sQuestionLine = "";
            int sectionPoolID = (int)userHash["SectionPoolID"];
            int moduleItem = (int)userHash["ModuleItem"];
            int moduleID = (int)userHash["ModuleID"];
            // When no item is found at the position, only the error message is appended, without
            // the item or the navigation options.
            int itemIDforItemInPool = this.getItemIDforItemInPool(moduleItem, sectionPoolID, userHash, responseBodyArrayList);
            if (itemIDforItemInPool == -1)
            {
                base.AppendHtmlTotalFeedbackMessage("Item Not Found", "The item was not found.", "Please report this problem to your instructor.", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                string sItemID = "" + itemIDforItemInPool;
                int itemDisplayDestinationForExam = (int)userHash["ModuleType"];
                if (itemDisplayDestinationForExam == c.MODULE_TYPE_STRAND)
                {
                    itemDisplayDestinationForExam = c.DISPLAYforSTRAND;
                }
                else if (itemDisplayDestinationForExam == c.MODULE_TYPE_SURVEY)
                {
                    itemDisplayDestinationForExam = c.DISPLAYforSURVEY;
                }
                else if (itemDisplayDestinationForExam == c.MODULE_TYPE_DIAGNOSTIC)
                {
                    itemDisplayDestinationForExam = c.DISPLAYforDIAGNOSTIC;
                }
                else
                {
                    itemDisplayDestinationForExam = c.DISPLAYforEXAM;
                }
                new Item().HtmlDisplayItem(sItemID, itemDisplayDestinationForExam, 0, 0, sectionPoolID.ToString(), moduleItem.ToString(), "", "", "", "", "", "", userHash, responseBodyArrayList);
                if (iForDisplayOnlyQuestionNumber != -1)
                {
                    sQuestionLine = "Question " + iForDisplayOnlyQuestionNumber;
                    if (iForDisplayOnlyTotalNumberOfQuestions != -1)
                    {
                        sQuestionLine = sQuestionLine + " of " + iForDisplayOnlyTotalNumberOfQuestions;
                    }
                    // A number above the total replaces the whole line: 11 with a total of 10
                    // prints "Skipped question" instead of "Question 11 of 10". A total of -1 is
                    // below any question number, so it also triggers this.
                    if (iForDisplayOnlyQuestionNumber > iForDisplayOnlyTotalNumberOfQuestions)
                    {
                        sQuestionLine = "Skipped question";
                    }
                    if (lForDisplayOnlyTimeLeft != -1L)
                    {
                        // The value is treated as milliseconds and split by repeated subtraction.
                        // Each loop uses a strict greater-than, so an exact boundary stays in the
                        // smaller unit and up to one second is dropped. Example: 3725000 gives 1
                        // hour, 2 minutes and 4 seconds, with 1000 left over.
                        long remaining = lForDisplayOnlyTimeLeft;
                        long hours = 0L;
                        while (remaining > 3600000L)
                        {
                            hours += 1L;
                            remaining -= 3600000L;
                        }
                        int minutes = 0;
                        while (remaining > 60000L)
                        {
                            minutes++;
                            remaining -= 60000L;
                        }
                        int seconds = 0;
                        while (remaining > 1000L)
                        {
                            seconds++;
                            remaining -= 1000L;
                        }
                        sQuestionLine = sQuestionLine + "; time left:";
                        if (hours > 0L)
                        {
                            sQuestionLine = sQuestionLine + " " + hours + " hour";
                            if (hours > 1L)
                            {
                                sQuestionLine = sQuestionLine + "s";
                            }
                        }
                        // Minutes are always printed, even "0 minutes", while zero hours or
                        // seconds are left out. Only a count of exactly 1 drops the plural s.
                        sQuestionLine = sQuestionLine + " " + minutes + " minute";
                        if (minutes != 1)
                        {
                            sQuestionLine = sQuestionLine + "s";
                        }
                        if (seconds > 0)
                        {
                            sQuestionLine = sQuestionLine + " " + seconds + " second";
                            if (seconds > 1)
                            {
                                sQuestionLine = sQuestionLine + "s";
                            }
                        }
                    }
                    base.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sQuestionLine, true, responseBodyArrayList);
                    base.AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                }
                // Navigation options follow the item whether or not a status line was added.
                base.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
        }

        /// <summary>
        /// Combines this try's section scores into one weighted module score, stores it, and moves
        /// the module to its end phase. When no scores or no weights are found, nothing is stored,
        /// but the phase change and the end screen still happen.
        /// </summary>
        public void concludeModule(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int moduleID = (int)userHash["ModuleID"];
            int moduleSection = (int)userHash["ModuleSection"];
            int moduleMode = (int)userHash["ModuleMode"];
            int moduleCriterion = (int)userHash["ModuleCriterion"];
            int moduleReviewing = (int)userHash["ModuleReviewing"];
            int moduleSectionCount = (int)userHash["ModuleSectionCount"];
            int moduleTry = (int)userHash["ModuleTry"];
            string moduleTitle = (string)userHash["ModuleTitle"];
            int moduleEventID = (int)userHash["ModuleEventID"];
            int syllabusID = (int)userHash["Syllabus"];
            int userID = (int)userHash["ID"];
            int courseID = (int)userHash["Course"];
            int sectionScoring = (int)userHash["SectionScoring"];
            int sectionFeedbackMode = (int)userHash["SectionFeedbackMode"];
            int itemDisplayDestinationForExam = (int)userHash["ModuleType"];
            if (itemDisplayDestinationForExam == c.MODULE_TYPE_STRAND)
            {
                itemDisplayDestinationForExam = c.DISPLAYforSTRAND;
            }
            else if (itemDisplayDestinationForExam == c.MODULE_TYPE_SURVEY)
            {
                itemDisplayDestinationForExam = c.DISPLAYforSURVEY;
            }
            else if (itemDisplayDestinationForExam == c.MODULE_TYPE_DIAGNOSTIC)
            {
                itemDisplayDestinationForExam = c.DISPLAYforDIAGNOSTIC;
            }
            else
            {
                itemDisplayDestinationForExam = c.DISPLAYforEXAM;
            }
            string queryString = "";
            int rowsAffected = 0;
            ArrayList scoreList = new ArrayList();
            ArrayList weightList = new ArrayList();
            ArrayList sectionList = new ArrayList();
            bool noScores = true;
            bool noWeights = true;
            int sectionScore = 0;
            int section = 0;
            // Scores come from ModuleResults for this event and try, in Section order; a failed
            // query is treated the same as no rows.
            queryString = "Select Score, Section from ModuleResults where UserID = " + userID + " and ModuleID = " + moduleID + " and Retry = " + moduleTry + " and SyllabusID = " + syllabusID + " and CourseID = " + courseID + " and EventID = " + moduleEventID + " order by Section";
            SqlDataReader reader = base.SubmitSqlExecuteReader(queryString, true, userHash);
            if (reader == null)
            {
                noScores = true;
            }
            else
            {
                while (reader.Read())
                {
                    noScores = false;
                    sectionScore = (int)reader["Score"];
                    scoreList.Add(sectionScore);
                    section = (int)reader["Section"];
                    sectionList.Add(section);
                }
                reader.Close();
            }
            if (!noScores)
            {
                // Each score's weight is read from Modules at Section + 1 and appended to one
                // list, so weightList[j] pairs with scoreList[j] only if each lookup returns
                // exactly one row. noWeights follows the most recent query: a failed query sets it
                // back to true and any returned row sets it to false.
                for (int i = 0; i < sectionList.Count; i++)
                {
                    int index = (int)sectionList[i];
                    queryString = "Select Weight from Modules where ModuleID = " + moduleID + " and Section = " + (index + 1);
                    reader = base.SubmitSqlExecuteReader(queryString, true, userHash);
                    if (reader == null)
                    {
                        noWeights = true;
                    }
                    else
                    {
                        while (reader.Read())
                        {
                            noWeights = false;
                            int weight = (int)reader["Weight"];
                            weightList.Add(weight);
                        }
                        reader.Close();
                    }
                }
            }
            int moduleScore = 0;
            int weightedSum = 0;
            int weightTotal = 0;
            if (!noScores && !noWeights)
            {
                for (int j = 0; j < scoreList.Count; j++)
                {
                    int score = (int)scoreList[j];
                    int sectionWeight = (int)weightList[j];
                    // Weights below 1 count as 1, so every section contributes. Example: scores 80
                    // and 90 with weights 1 and 3 give (80 + 270) / 4 = 87.5, which
                    // RoundFloatToNearestInteger turns into the stored score.
                    if (sectionWeight < 1)
                    {
                        sectionWeight = 1;
                    }
                    weightedSum += score * sectionWeight;
                    weightTotal += sectionWeight;
                }
                if (weightTotal == 0)
                {
                    weightTotal = 1;
                }
                // Float division keeps the fractional average; the rounding helper returns a
                // string that is parsed back to int.
                float sumValue = Convert.ToInt32(weightedSum);
                float totalValue = Convert.ToInt32(weightTotal);
                float average = sumValue / totalValue;
                string sRoundedAverage = base.RoundFloatToNearestInteger(average);
                moduleScore = Convert.ToInt32(sRoundedAverage);
                JavaDate date = new JavaDate();
                long now = date.getTime();
                // Unless ModuleMode is 1, the Records row for this user and event is replaced with
                // the rounded score by a delete followed by an insert. Mode 1 leaves Records
                // untouched.
                if (moduleMode != 1)
                {
                    queryString = string.Concat(new object[] { "delete from Records where UserID = ", userID, " and CourseID = ", courseID, " and SyllabusID = ", syllabusID, " and EventID = ", moduleEventID });
                    rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                    queryString = string.Concat(new object[] { "insert into Records values (", courseID, ", ", userID, ", ", syllabusID, ", ", moduleEventID, ", '", now.ToString(), "', '", moduleScore, "', null, 1, 3, 0, '', '')" });
                    rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                }
                // The module score is stored in ModuleResults as a row whose third value is 1,
                // after any Section 1 row for this event is deleted whatever its Retry. Only this
                // insert is checked, and its failure returns before the phase change.
                queryString = string.Concat(new object[] { "delete from ModuleResults where UserID = ", userID, " and ModuleID = ", moduleID, " and CourseID = ", courseID, " and SyllabusID = ", syllabusID, " and EventID = ", moduleEventID, " and Section = 1" });
                rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                queryString = string.Concat(new object[] { 
                    "insert into ModuleResults values (", userID, ", ", moduleID, ", 1, ", moduleTry, ", ", moduleScore, ", ", courseID, ", ", syllabusID, ", ", moduleEventID, ", ", itemDisplayDestinationForExam, ", '", now.ToString(), "')"
                 });
                rowsAffected = this.SubmitSQLExecuteNonQuery(queryString, userHash);
                if (rowsAffected == 0)
                {
                    base.AppendHtmlTotalFeedbackMessage("Module Not Changed", "The exam was not changed because of an sql problem changing the title in the exam index.", "", "", "", userHash, responseBodyArrayList);
                    return;
                }
            }
            // END_MODULE is set before the end screen is shown, and it is also reached when no
            // score could be computed.
            this.updateModuleStatusPhase(c.MODULE_PHASE_END_MODULE, userID, userHash, responseBodyArrayList);
            this.displayEndModuleScreen(userHash, responseBodyArrayList);
        }
    }
}
