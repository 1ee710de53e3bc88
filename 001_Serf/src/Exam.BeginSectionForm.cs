/*
 * Builds the page a learner sees before a module section starts, writing HTML fragments in order
 * into responseBodyArrayList from settings held in the session hashtable userHash. Strand, survey
 * and diagnostic modules get a short page with the section foreword and a Begin button. When the
 * foreword is blank, they skip the page and hand straight over to askNextItem. Any other module
 * type is treated as an exam: a heading, the foreword or section title, then one sentence each on
 * criterion or item count, random generation, scoring, feedback, time limit, skipping and changing
 * answers. Feedback, time limit and skipping can be overridden by per-event settings looked up
 * from the event, user, course and syllabus IDs. Each rendered page is a form that posts back to
 * the AskNextItem address.
 */
using System;
using System.Collections;

namespace Serf
{
    public partial class Exam : Utility
    {
        //
        // MODULE STATES
        //
        //
        public void displayModuleBeginCurrentSectionForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Every setting is unboxed straight from the hashtable, so each key must be present
            // and hold the right type. A missing key makes the (int) unboxing throw
            // NullReferenceException, and a value of another type throws InvalidCastException.
            int moduleID = (int)userHash["ModuleID"];
            int section = (int)userHash["ModuleSection"];

            int moduleEventID = (int)userHash["ModuleEventID"];
            int userID = (int)userHash["ID"];
            int courseID = (int)userHash["Course"];
            int syllabusID = (int)userHash["Syllabus"];
            // The foreword may start with the ~~file~~ marker, which changes how it is rendered
            // below. The strand, survey and diagnostic branches call Trim on it directly, so they
            // need a non-null string; only the exam branch also accepts null.
            string sSectionForeword = (string)userHash["SectionForeward"];

            // h2text is reused as scratch text for every heading and sentence built in the exam
            // branch, and is overwritten before each use.
            string h2text = "";
            string buttonText = "";
            int moduleType = (int)userHash["ModuleType"];
            int numSections = (int)userHash["ModuleNumberOfSections"];

            // index holds the total number of sections, not the position of this section.
            // Throughout the exam branch, index > 1 selects section wording and index == 1 selects
            // whole-exam wording.
            int index = numSections;

            if (moduleType == c.MODULE_TYPE_STRAND)
            {
                // A foreword that is empty or only whitespace produces no page at all. askNextItem
                // writes into the same response list instead, and the return stops the form below
                // from being appended after it.
                if (sSectionForeword.Trim().Length == 0)
                {
                    //
                    // skip over it
                    //
                    askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                    return;
                }

                // The form is opened before the field frame, and they are closed in the reverse
                // order further down (frame first, then form), so the frame nests inside the form.
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?AskNextItem", responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);


                // "~~file~~" is eight characters long, so Substring(8) passes only what follows
                // the marker to AppendHtmlLongString. For example, "~~file~~intro" hands over
                // "intro" rather than the foreword as literal text.
                if (sSectionForeword.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(sSectionForeword.Substring(8),
                                   true,
                                   c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
                }
                else if (sSectionForeword.CompareTo("") != 0)
                {
                    // Text without the marker has its special codes replaced through
                    // ReplaceSerfSpecialCodesInText before it is written.
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                   ReplaceSerfSpecialCodesInText(sSectionForeword, userHash, responseBodyArrayList),
                                   false, responseBodyArrayList);
                }

                AppendHtmlNewParagraph(responseBodyArrayList);

                // This instruction is a fixed English sentence, while the button label below comes
                // from the translation table with a default.
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Begin button to start this module.", true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                buttonText = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginStrandButton, userHash, responseBodyArrayList);

                AppendHtmlSubmitButton(buttonText, false, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                ConcludeHtmlForm(true, responseBodyArrayList);

                // The user options are appended after the form has been closed, so they sit
                // outside it.
                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                return;
            }

            // Survey module

            if (moduleType == c.MODULE_TYPE_SURVEY)
            {
                // Same layout as the strand branch. Only the instruction sentence and the
                // translation key for the button label differ.
                if (sSectionForeword.Trim().Length == 0)
                {
                    //
                    // skip over it
                    //
                    askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                    return;
                }

                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?AskNextItem", responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);


                if (sSectionForeword.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(sSectionForeword.Substring(8),
                                   true,
                                   c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
                }
                else if (sSectionForeword.CompareTo("") != 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                   ReplaceSerfSpecialCodesInText(sSectionForeword, userHash, responseBodyArrayList),
                                   false, responseBodyArrayList);
                }

                AppendHtmlNewParagraph(responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Begin button to start this questionnaire.", true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                buttonText = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginSurveyButton, userHash, responseBodyArrayList);

                AppendHtmlSubmitButton(buttonText, false, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                ConcludeHtmlForm(true, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                return;
            }

            // Diagnostic module

            if (moduleType == c.MODULE_TYPE_DIAGNOSTIC)
            {
                // Same layout again, with the self-assessment sentence and its own button
                // translation key.
                if (sSectionForeword.Trim().Length == 0)
                {
                    //
                    // skip over it
                    //
                    askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                    return;
                }

                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?AskNextItem", responseBodyArrayList);

                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);


                if (sSectionForeword.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(sSectionForeword.Substring(8),
                                   true,
                                   c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
                }
                else if (sSectionForeword.CompareTo("") != 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                   ReplaceSerfSpecialCodesInText(sSectionForeword, userHash, responseBodyArrayList),
                                   false, responseBodyArrayList);
                }

                AppendHtmlNewParagraph(responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Begin button to start the self-assessment.", true, responseBodyArrayList);

                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

                buttonText = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginAssessButton, userHash, responseBodyArrayList);

                AppendHtmlSubmitButton(buttonText, false, responseBodyArrayList);

                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                ConcludeHtmlForm(true, responseBodyArrayList);

                AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

                return;
            }

            //
            // Exam Module
            //

            // Prepare HTML form

            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?AskNextItem", responseBodyArrayList);

            // A single-section exam gets the plain beginning-exam heading. Otherwise the
            // translated text has the section number appended with no separator added here; for
            // section 2 it becomes the translated text followed directly by "2".
            if (index == 1)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginningExam, userHash, responseBodyArrayList);
            }
            else
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginningExamSection, userHash, responseBodyArrayList) + section;
            }

            AppendHtmlHeading(h2text, true, false, 2,userHash, responseBodyArrayList);

            String sectionTitle = (String)userHash["SectionTitle"];
            // Markup is stripped from the title before it is shown. The stripped title is also
            // reused later, in the italic sentence for multi-section exams.
            sectionTitle = StripHtml(sectionTitle);

            // HTML hex codes in the stripped title are turned back into characters before it is
            // rendered as a level-0 heading.
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sectionTitle, false), true, true, 0,userHash, responseBodyArrayList);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            // In the exam branch the frame is opened only after both headings, so the headings sit
            // outside it while all the rule sentences sit inside.
            BeginHtmlGenericFieldFrame(true, "", 7,userHash, responseBodyArrayList);

            
            // Students are told the rules for this section, or for the whole exam if there is only one section.

            if (sSectionForeword != null && sSectionForeword.Trim().CompareTo("") != 0)
            {
                // Same marker handling as in the shorter branches, but here it is reached only for
                // a non-null, non-blank foreword.
                if (sSectionForeword.StartsWith("~~file~~"))
                {
                    AppendHtmlLongString(sSectionForeword.Substring(8),
                                   true,
                                   c.SCREENTEXTCOLOR, userHash, responseBodyArrayList);
                }
                else if (sSectionForeword.CompareTo("") != 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                                   ReplaceSerfSpecialCodesInText(sSectionForeword, userHash, responseBodyArrayList),
                                   false, responseBodyArrayList);
                }

                AppendHtmlNewParagraph(responseBodyArrayList);
            }
            else if (index > 1)
            {
                // Reached only when there is no usable foreword and the exam has several sections.
                // The learner is then shown the section title in place of the foreword.
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleExamSectionTitledBegin, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

                h2text = "<i>" + ConvertHtmlHexCodesToChars(sectionTitle, false);
                String tempText = GetTranslatedOrDefaultText(c.TRANS_ModuleBeginExamCharToAppend, userHash, responseBodyArrayList);
                // The translated terminator is appended only if
                // AddTerminatorToEndOfSentenceIfAppropriate decides so. This happens before the
                // closing </i>, so any terminator ends up inside the italics.
                h2text = AddTerminatorToEndOfSentenceIfAppropriate(h2text, tempText, userHash, responseBodyArrayList);
                h2text = h2text + "</i>";

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
            }

            //
            // Note a big assumption here, that the exam designer will not give
            // crazy instructions, such as for testing all objectives but for
            // having fewer items per section than the number of objectives to
            // test.

            int competency = (int)userHash["SectionCompetency"];
            int criterion = (int)userHash["SectionCriterion"];
            int length = (int)userHash["SectionLength"];
            int sectionItemsNonPresenting = (int)userHash["SectionItemsNonPresenting"];
            // Non-presenting items are excluded from the count announced to the learner. For
            // example, SectionLength 20 with 5 non-presenting items gives overallPresenting 15.
            int overallPresenting = length - sectionItemsNonPresenting;

            // Only competency value 2 reveals the pass criterion. Every other value falls through
            // to the branch that states just the number of items.
            if (competency == 2)
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnMultSections, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnOneSection, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);

                if (index > 1)
                {
                    // The criterion and item count are spliced between three translated fragments
                    // without added spaces, so the fragments must carry their own spacing. With
                    // criterion 12 and 15 presenting items, the text becomes Begin + "12" + Middle
                    // + "15" + End.
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultBegin, userHash, responseBodyArrayList) + 
                        criterion + 
                        GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultMiddle, userHash, responseBodyArrayList) + 
                        overallPresenting + 
                        GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaMultEnd, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneBegin, userHash, responseBodyArrayList) + 
                        criterion + 
                        GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneMiddle, userHash, responseBodyArrayList) + 
                        overallPresenting + 
                        GetTranslatedOrDefaultText(c.TRANS_ModuleCompAnnCriteriaOneEnd, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else
            {
                //
                // The student is NOT told of the criteria.  But she is
                // told of the number of items.
                //
                if (index > 1)
                {
                    // A count of exactly 1 uses a separate singular text that contains no number.
                    // Any other count, including 0 or a negative result from the subtraction
                    // above, uses the plural begin/end pair around the number.
                    if (overallPresenting != 1)
                    {
                        h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultPluralBegin, userHash, responseBodyArrayList) + 
                            overallPresenting +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultPluralEnd, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentOnePlural, userHash, responseBodyArrayList);
                    }
                }
                else
                {
                    if (overallPresenting != 1)
                    {
                        h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultBegin, userHash, responseBodyArrayList) +
                            overallPresenting +
                            GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentMultEnd, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleCompPresentOne, userHash, responseBodyArrayList);
                    }
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }

            //
            // Generation
            //
            int generation = (int)userHash["SectionGeneration"];
            // Only generation value 2 adds the random-items sentence.
            if (generation == 2)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleRandom, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }

            // This break is appended whether or not the generation sentence was written, keeping
            // the spacing the same either way.
            AppendHtmlBreak(responseBodyArrayList);

            //
            // Scoring
            //
            int scoring = (int)userHash["SectionScoring"];
            // Scoring 1 announces per-item scores. Scoring 2 announces a score at the end of the
            // section or the whole exam, depending on section count. Scoring 3 always uses the
            // end-of-exam wording, even for multi-section exams. Any other value adds no sentence.
            if (scoring == 1)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreItems, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else if (scoring == 2)
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreEndOfMany, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreEndExam, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else if (scoring == 3)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleRandomSeeScoreEndExam, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else
            {
                // Don't tell them anything.
            }

            //
            // FeedbackMode
            //
            // The feedback mode comes from the module record, unless the
            // settings for answering this event override it.
            //
            
            int feedbackMode = (int)userHash["SectionFeedbackMode"];
            // The per-event lookup returns -1 when it has no setting. Any other value, including
            // 0, replaces the section's feedback mode.
            int feedbackSetting = getFeedbackSettingBasedOnModulePropertiesForAnsweringThisEvent(moduleEventID, userID, courseID, syllabusID, userHash, responseBodyArrayList);
            if (feedbackSetting != -1)
            {
                feedbackMode = feedbackSetting;
            }

            // Only modes 1 to 4 produce a sentence. Any other mode writes nothing, but the break
            // after this chain is still appended.
            if (feedbackMode == 1)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerItem, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else if (feedbackMode == 2)
            {
                h2text = "";

                if (index > 1)
                {
                    // Mode 2 mirrors the scoring wording: feedback after each section when there
                    // are several, otherwise at the end of the exam.
                    h2text =  GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text =  GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerExam, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else if (feedbackMode == 3)
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackPerExam, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else if (feedbackMode == 4)
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackNoneDuringSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleFeedbackNoneDuringExam, userHash, responseBodyArrayList);
                }

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            AppendHtmlBreak(responseBodyArrayList);

            // ModuleTimeLimit (Irrefusable)
            // The module record holds an int, the event setting a long.

            int timeLimit = (int)userHash["SectionTimeLimit"];
            // Unlike the feedback and skipping overrides, only a positive event time limit
            // replaces the section's value. Zero or negative event values leave SectionTimeLimit
            // in force.
            Int64 main_forcedTimeLimit = getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(moduleEventID, (int)userHash["ID"], courseID, syllabusID, userHash, responseBodyArrayList);
            if (main_forcedTimeLimit > 0)
            {
                // Convert.ToInt32 on an Int64 throws OverflowException for values above
                // Int32.MaxValue, so an event limit that large stops the page from being built.
                timeLimit = System.Convert.ToInt32(main_forcedTimeLimit);
            }

            // In effect only positive limits are announced. Both 0 and -1 skip the whole
            // time-limit sentence and its break.
            if ((timeLimit != -1) && (timeLimit > 0))
            {
                int hours = 0;
                int minutes = 0;
                int seconds = timeLimit;

                // Seconds are split by repeated subtraction. For example, 3725 seconds becomes 62
                // minutes and 5 seconds, and the next loop turns that into 1 hour and 2 minutes.
                while (seconds >= 60)
                {
                    minutes++;
                    seconds -= 60;
                }

                while (minutes >= 60)
                {
                    hours++;
                    minutes -= 60;
                }

                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionHasTimeLimit, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleExamHasTimeLimit, userHash, responseBodyArrayList);
                }

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinBegin, userHash, responseBodyArrayList);

                // Each unit is written as a space, the number, a space, then the singular or
                // plural translated unit name. Exactly 1 takes the singular form, and a unit equal
                // to zero is left out entirely.
                if (hours > 0)
                {
                    h2text = h2text + " " + hours + " ";
                    if (hours > 1)
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinHours, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinHour, userHash, responseBodyArrayList);
                    }
                }

                if (minutes > 0)
                {
                    if (hours > 0)
                    {
                        // The first connector is added only when hours precede the minutes, so a
                        // limit of 120 seconds reads just "2 minutes" with no leading connector.
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinConnect1, userHash, responseBodyArrayList);
                    }
                    h2text = h2text + " " + minutes + " ";
                    if (minutes > 1)
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinMinutes, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinMinute, userHash, responseBodyArrayList);
                    }
                }

                if (seconds > 0)
                {
                    if ((hours > 0) || (minutes > 0))
                    {
                        // The second connector joins seconds to whichever larger unit was written.
                        // Tracing 3725 gives: begin text, "1 hour", connector 1, "2 minutes",
                        // connector 2, "5 seconds", end punctuation.
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinConnect2, userHash, responseBodyArrayList);
                    }
                    h2text = h2text + " " + seconds + " ";
                    if (seconds > 1)
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinSeconds, userHash, responseBodyArrayList);
                    }
                    else
                    {
                        h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteWithinSecond, userHash, responseBodyArrayList);
                    }
                }
                // End punctuation is always appended after the last unit written. For example, 60
                // seconds becomes 1 minute and 0 seconds, so only "1 minute" appears before it.
                h2text += GetTranslatedOrDefaultText(c.TRANS_ModuleMustCompleteEndPunct, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

                AppendHtmlBreak(responseBodyArrayList);
            }

            //
            // ModuleSkipping Allowed? (Revocable)
            //

            int skipping = (int)userHash["SectionSkipping"];
            // As with feedback, -1 from the event lookup means no override. Any other value
            // replaces SectionSkipping.
            int forcedSkipping = getSkippingSettingBasedOnModulePropertiesForAnsweringThisEvent(moduleEventID, (int)userHash["ID"], courseID, syllabusID, userHash, responseBodyArrayList);
            if (forcedSkipping != -1)
            {
                skipping = forcedSkipping;
            }

            // Only the value 1 allows skipping. Every other value, including 0 or an unexpected
            // number, is announced as no skipping.
            if (skipping == 1)
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleOkSkipThisSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleOkSkipThisExam, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }
            else
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleNoSkipThisSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleNoSkipThisExam, userHash, responseBodyArrayList);
                }
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);
            }

            //
            // ModuleChanging
            //
            int changing = (int)userHash["SectionChanging"];

            // A section scored item by item (scoring 1) is always announced as not allowing
            // answers to be changed, whatever SectionChanging holds. Otherwise only the value 1
            // allows changes.
            if (changing != 1 || scoring == 1)
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleNoChangeSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleNoChangeExam, userHash, responseBodyArrayList);
                }
            }
            else
            {
                if (index > 1)
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleOkChangeSection, userHash, responseBodyArrayList);
                }
                else
                {
                    h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleOkChangeExam, userHash, responseBodyArrayList);
                }
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

            AppendHtmlBreak(responseBodyArrayList);

            // The section does not know what the next section will be.  Just say begin.
            if (index > 1)
            {
                // The closing instruction depends only on the section count, so a multi-section
                // exam always gets the begin-section wording.
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleClickBeginSection, userHash, responseBodyArrayList);
            }
            else
            {
                h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleClickBeginExam, userHash, responseBodyArrayList);
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, h2text, true, responseBodyArrayList);

            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            h2text = GetTranslatedOrDefaultText(c.TRANS_ModuleClickBeginButton, userHash, responseBodyArrayList);

            // The submit button posts the form opened above to the AskNextItem address. Its label
            // comes from the translation table like the other exam texts.
            AppendHtmlSubmitButton(h2text, false, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            // As in the shorter branches, the user options follow the closed form, so they always
            // come last in the response list.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
