/*
 * Handles commands that arrive as dot-separated strings in userHash["Command"] for sliders, areas,
 * survey sliders and strand navigation, and produces the feedback and stored results for an
 * answered item. Each handler skips a fixed-length prefix, splits the rest at successive dots,
 * then either hands the fields to judgeAnswer or first brings the module position in userHash into
 * line with the command. The module position is kept in the userHash keys ModuleItem, ModulePoolID
 * and ModuleSection. moveBackOneItem and the strand handlers rewrite these keys and persist each
 * change through the Exam update calls. respondToAnswer applies item and section time limits
 * before showing feedback, recording the result and reporting the section score.
 */
using System;
using System.Web;
using System.Web.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
    public partial class Item : Utility
    {

        #region for the Screen

        /*  ******************************************************************************  */
        public void scanItemForPresentationSettingsAndSetThem(string sItemID, int iNumberOfParameters,
                ArrayList parameterArrayList, ArrayList textArrayList, ArrayList positionArrayList,
                ArrayList shuffleArrayList, ArrayList feedbackArrayList, ArrayList wrongbackArrayList,
                Hashtable userHash, ArrayList responseBodyArrayList)
        {//scanItemForPresentationSettingsAndSetThem
            // Walks the parallel lists built by collectItemEntriesIntoArrayLists and acts only on
            // entries whose parameter is 40. For such an entry, the shuffle value picks how the
            // default control panel is placed, and the entry's text is then added as a panel.
            // Entries with any other parameter are read and then skipped.
            int iPara = -1;
            string sText = "";
            int iShuffle = -1;
            string sFeedback = "";
            string sWrongback = "";

            // The count of parameterArrayList drives the loop, so textArrayList, shuffleArrayList,
            // feedbackArrayList and wrongbackArrayList must each hold at least that many entries.
            // Otherwise indexing throws ArgumentOutOfRangeException. The casts also need boxed
            // ints in parameterArrayList and shuffleArrayList.
            for (int i = 0; i < parameterArrayList.Count; i++)
            {//for
                iPara = (int)parameterArrayList[i];
                sText = (string)textArrayList[i];
                iShuffle = (int)shuffleArrayList[i];
                sFeedback = (string)feedbackArrayList[i];
                sWrongback = (string)wrongbackArrayList[i];

                if (iPara == 40)
                {//ASIDE
                    // The removal call runs before every add, once for each matching entry, not
                    // once for the whole scan.
                    RemoveAllPanelsFromControlPanelArrayList(userHash);
                    // Only the shuffle values 1, 2 and 3 change the default panel. Any other
                    // value, such as 0 or -1, leaves it as it is, but the entry's text is still
                    // added below.
                    if (iShuffle == 1)
                    {
                        SuppressDefaultControlPanel(userHash);
                    }
                    else if (iShuffle == 2)
                    {
                        PositionDefaultControlPanelBelow(userHash);
                    }
                    else if (iShuffle == 3)
                    {
                        PositionDefaultControlPanelAbove(userHash);
                    }
                    // The text is added after the placement call, so it is added whichever shuffle
                    // branch ran, including none.
                    AddPanelToControlPanelArrayList(sText, userHash);
                }//ASIDE
            }//for

        }//scanItemForPresentationSettingsAndSetThem
        /*  ******************************************************************************  */

        /*  ******************************************************************************  */
        public void slider(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The command must contain at least eight dots after its prefix. If a dot is missing,
            // IndexOf returns -1 and the following Substring gets a negative length and throws
            // ArgumentOutOfRangeException.
            string sCommand = (string)userHash["Command"];
            int offset = sCommand.IndexOf(".");
            // The purpose field starts at index 6, so the first six characters are skipped. If the
            // first dot is at index 7, the purpose is the single character at index 6. If the
            // first dot is before index 6, the length is negative and Substring throws.
            string sPurpose = "" + sCommand.Substring(6, offset - 6);

            int offset2 = sCommand.IndexOf(".", offset + 1);
            string sItemID = "" + sCommand.Substring(offset + 1, offset2 - (offset + 1));

            int offset3 = sCommand.IndexOf(".", offset2 + 1);
            string sModuleID = "" + sCommand.Substring(offset2 + 1, offset3 - (offset2 + 1));

            int offset4 = sCommand.IndexOf(".", offset3 + 1);
            string sSection = "" + sCommand.Substring(offset3 + 1, offset4 - (offset3 + 1));

            int offset5 = sCommand.IndexOf(".", offset4 + 1);
            string sPoolID = "" + sCommand.Substring(offset4 + 1, offset5 - (offset4 + 1));

            int offset6 = sCommand.IndexOf(".", offset5 + 1);
            string sPosition = "" + sCommand.Substring(offset5 + 1, offset6 - (offset5 + 1));

            int offset7 = sCommand.IndexOf(".", offset6 + 1);
            string sCourseID = "" + sCommand.Substring(offset6 + 1, offset7 - (offset6 + 1));

            int offset8 = sCommand.IndexOf(".", offset7 + 1);
            string sSyllabusID = "" + sCommand.Substring(offset7 + 1, offset8 - (offset7 + 1));

            // Everything after the eighth dot becomes the error message, so the message may itself
            // contain dots without upsetting the split.
            string sErrorMessage = "" + sCommand.Substring(offset8 + 1);


            // All nine fields reach judgeAnswer still as strings. No numeric conversion happens
            // here.
            judgeAnswer(sPurpose, sItemID, sModuleID, sSection, sPoolID, sPosition,
                sCourseID, sSyllabusID, sErrorMessage, userHash, responseBodyArrayList);
        }//slider
        /*  ******************************************************************************  */

        /*  ******************************************************************************  */
        public void changeSurveySlider(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Parses the same fields as slider plus a round field, prepares the item's parameter
            // hash and entry lists, judges the answer, and then returns the user to the survey
            // review screen.
            string sCommand = (string)userHash["Command"];
            int offset = sCommand.IndexOf(".");
            // Here the prefix is 18 characters long, so the purpose field begins at index 18.
            string sIntPurpose = "" + sCommand.Substring(18, offset - 18);

            int offset2 = sCommand.IndexOf(".", offset + 1);
            string sItemID = "" + sCommand.Substring(offset + 1, offset2 - (offset + 1));

            int offset3 = sCommand.IndexOf(".", offset2 + 1);
            string sModuleID = "" + sCommand.Substring(offset2 + 1, offset3 - (offset2 + 1));

            int offset4 = sCommand.IndexOf(".", offset3 + 1);
            string sSection = "" + sCommand.Substring(offset3 + 1, offset4 - (offset3 + 1));

            int offset5 = sCommand.IndexOf(".", offset4 + 1);
            string sPoolID = "" + sCommand.Substring(offset4 + 1, offset5 - (offset4 + 1));

            int offset6 = sCommand.IndexOf(".", offset5 + 1);
            string sPosition = "" + sCommand.Substring(offset5 + 1, offset6 - (offset5 + 1));

            int offset7 = sCommand.IndexOf(".", offset6 + 1);
            string sCourseID = "" + sCommand.Substring(offset6 + 1, offset7 - (offset6 + 1));

            int offset8 = sCommand.IndexOf(".", offset7 + 1);
            string sSyllabusID = "" + sCommand.Substring(offset7 + 1, offset8 - (offset7 + 1));

            int offset9 = sCommand.IndexOf(".", offset8 + 1);
            // The round field sits between the eighth and ninth dots. The error message therefore
            // begins only after the ninth dot, and the command needs nine dots in all.
            string sRound = "" + sCommand.Substring(offset8 + 1, offset9 - (offset8 + 1));

            string sErrorMessage = "" + sCommand.Substring(offset9 + 1);

            // userHash["ID"] must hold a boxed int. A missing key gives a null, which fails to
            // unbox.
            int userID = (int)userHash["ID"];

            Hashtable itemParametersHash = new Hashtable();
            // The item's test parameters are loaded into a fresh hash that goes to
            // judgeAnswerReturnResultInArrayList further down.
            getTestItemParametersIntoHash(sItemID, itemParametersHash, userHash, responseBodyArrayList);


            ArrayList parameterArrayList = new ArrayList();
            ArrayList textArrayList = new ArrayList();
            ArrayList positionArrayList = new ArrayList();
            ArrayList shuffleArrayList = new ArrayList();
            ArrayList feedbackArrayList = new ArrayList();
            ArrayList wrongbackArrayList = new ArrayList();

            // The returned entry count is passed on to both the presentation scan and the judging
            // call. The lists filled here are the same instances those calls read.
            int iNumberOfEntries = collectItemEntriesIntoArrayLists(sItemID, parameterArrayList, textArrayList,
                    positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList,
                    userHash, responseBodyArrayList);

            // Presentation settings are applied before judging, so any control-panel changes in
            // userHash are already in place when the answer is judged.
            scanItemForPresentationSettingsAndSetThem(sItemID, iNumberOfEntries, parameterArrayList, textArrayList,
                    positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList,
                    userHash, responseBodyArrayList);


            // The true argument sits in the position that follows the error message. It is the one
            // flag this handler passes that the other handlers' judgeAnswer calls do not carry.
            judgeAnswerReturnResultInArrayList(userID, sIntPurpose, sItemID, sModuleID, sSection, sPoolID,
                    sPosition, sCourseID, sSyllabusID, sRound, sErrorMessage, true, itemParametersHash,
                    iNumberOfEntries, parameterArrayList, textArrayList, positionArrayList,
                    shuffleArrayList, feedbackArrayList, wrongbackArrayList,
                    userHash, responseBodyArrayList);


            // userHash["Syllabus"] must hold a boxed int, or the cast throws.
            int iSyllabus = (int)userHash["Syllabus"];
            // With section "3", error message "ok" and syllabus 12, the return event id is
            // "reviewSurvey0.3.ok.12".
            string sReturnToEventID = "reviewSurvey0." + sSection + "."
                    + sErrorMessage + "." + iSyllabus;

            // A new Exam object shows the survey module review, starting from 0, with the event id
            // built above as its return target.
            Exam ExamObject = new Exam();
            ExamObject.reviewModule(c.MODULE_TYPE_SURVEY, 0, sReturnToEventID,
                userHash, responseBodyArrayList);

        }//changeSurveySlider
        /*  ******************************************************************************  */

        #endregion for the Screen


        #region include in all SERFdbItems subclasses

        /*  ******************************************************************************  */
        public void strandNext(Hashtable userHash, ArrayList responseBodyArrayList)
        {//strandNext   (based on    moveForward and getNextItem)
            // Expects a 10-character prefix followed by purpose, item id, module id, section and
            // round, separated by four dots. The round is whatever follows the fourth dot.
            string sCommand = (string)userHash["Command"];
            int offset = sCommand.IndexOf(".");
            // The purpose starts at index 10, so a first dot before that index makes Substring
            // throw.
            string sPurpose = "" + sCommand.Substring(10, offset - 10);

            int offset2 = sCommand.IndexOf(".", offset + 1);
            string sItemID = "" + sCommand.Substring(offset + 1, offset2 - (offset + 1));

            int offset3 = sCommand.IndexOf(".", offset2 + 1);
            string sModuleID = "" + sCommand.Substring(offset2 + 1, offset3 - (offset2 + 1));

            int offset4 = sCommand.IndexOf(".", offset3 + 1);
            string sSection = "" + sCommand.Substring(offset3 + 1, offset4 - (offset3 + 1));

            string sRound = "" + sCommand.Substring(offset4 + 1);

            Exam ExamObject = new Exam();

            int userID = (int)userHash["ID"];


            // Module, section and round must be numeric text. Convert.ToInt32 throws
            // FormatException otherwise and OverflowException for values beyond the int range.
            int moduleID = System.Convert.ToInt32(sModuleID);
            int section = System.Convert.ToInt32(sSection);
            int theRound = System.Convert.ToInt32(sRound);


            //could have ModuleItem (pool just changed)
            int currentModuleItem = -1;
            // ModuleItem is used only when the key exists. A missing key and a stored -1 both
            // count as "no current item", and then the hash is left alone.
            if (userHash.ContainsKey("ModuleItem"))
            {
                currentModuleItem = (int)userHash["ModuleItem"];
            }
            // When the stored item differs from the command's section, the command wins. For
            // example, stored 4 and command section 5 means ModuleItem becomes 5 and the status
            // record is updated to 5.
            if ((currentModuleItem != -1) && (currentModuleItem != section))
            {//the module has just advanced an item by itself, and this manual press is late
                userHash.Remove("ModuleItem");
                // Hashtable.Add throws on an existing key, so the old entry is removed first.
                // Remove on a key that is absent does nothing.
                userHash.Add("ModuleItem", section);
                // Rebuilding the string from the parsed int normalizes it. A section sent as "05"
                // is passed on as "5".
                sSection = "" + section;

                ExamObject.updateModuleStatusItem(section, userID, userHash, responseBodyArrayList);
            }

            //could have ModulePoolID (pool just changed)
            int currentModulePoolID = -1;
            if (userHash.ContainsKey("ModulePoolID"))
            {
                currentModulePoolID = (int)userHash["ModulePoolID"];
            }
            // ModulePoolID is compared with the command's module field, not with a pool field,
            // because this command carries no pool field.
            if ((currentModulePoolID != -1) && (currentModulePoolID != moduleID))
            {//the module has just advanced an item by itself, and this manual press is late
                userHash.Remove("ModulePoolID");
                userHash.Add("ModulePoolID", moduleID);
                sModuleID = "" + moduleID;

                ExamObject.updateModuleStatusPoolID(moduleID, userID, userHash, responseBodyArrayList);
            }

            //could have ModuleSection (the module has just changed to next section)
            int currentModuleSection = -1;
            if (userHash.ContainsKey("ModuleSection"))
            {
                currentModuleSection = (int)userHash["ModuleSection"];
            }
            // ModuleSection is compared with the round value parsed from the end of the command.
            if ((currentModuleSection != -1) && (currentModuleSection != theRound))
            {//the module has just advanced a section by itself, and this manual press is late
                userHash.Remove("ModuleSection");
                userHash.Add("ModuleSection", theRound);

                ExamObject.updateModuleStatusSection(theRound, userID, userHash, responseBodyArrayList);
            }


            // judgeAnswer receives the purpose, item, module and section from the reconciled
            // values. The pool, position, course and syllabus slots are filled with empty strings.
            judgeAnswer
                    ("", sPurpose, sItemID, sModuleID, sSection,
                    "", "", "", "",
                    userHash, responseBodyArrayList);

        }//strandNext
        /*  ******************************************************************************  */

        /*  ******************************************************************************  */
        public void strandBack(Hashtable userHash, ArrayList responseBodyArrayList)
        {//strandBack
            // Parses the same five fields as strandNext and reconciles userHash the same way. It
            // then tries to step back twice through moveBackOneItem and chooses the next screen by
            // how far it got.
            string sCommand = (string)userHash["Command"];

            int offset = sCommand.IndexOf(".");
            string sPurpose = "" + sCommand.Substring(10, offset - 10);

            int offset2 = sCommand.IndexOf(".", offset + 1);
            string sItemID = "" + sCommand.Substring(offset + 1, offset2 - (offset + 1));

            int offset3 = sCommand.IndexOf(".", offset2 + 1);
            string sModuleID = "" + sCommand.Substring(offset2 + 1, offset3 - (offset2 + 1));

            int offset4 = sCommand.IndexOf(".", offset3 + 1);
            string sSection = "" + sCommand.Substring(offset3 + 1, offset4 - (offset3 + 1));

            string sRound = "" + sCommand.Substring(offset4 + 1);


            Exam ExamObject = new Exam();

            int userID = (int)userHash["ID"];

            // As in strandNext, non-numeric module, section or round text makes Convert.ToInt32
            // throw before userHash is touched.
            int moduleID = System.Convert.ToInt32(sModuleID);
            int section = System.Convert.ToInt32(sSection);
            int theRound = System.Convert.ToInt32(sRound);


            //could have ModuleItem (pool just changed)
            int currentModuleItem = -1;
            if (userHash.ContainsKey("ModuleItem"))
            {
                currentModuleItem = (int)userHash["ModuleItem"];
            }
            // currentModuleItem keeps the value read before this reconciliation. The failure
            // branch further down relies on that value to tell whether a module was in progress.
            if ((currentModuleItem != -1) && (currentModuleItem != section))
            {//the module has just advanced an item by itself, and this manual press is late
                userHash.Remove("ModuleItem");
                userHash.Add("ModuleItem", section);
                sSection = "" + section;

                ExamObject.updateModuleStatusItem(section, userID, userHash, responseBodyArrayList);
            }

            //could have ModulePoolID (pool just changed)
            int currentModulePoolID = -1;
            if (userHash.ContainsKey("ModulePoolID"))
            {
                currentModulePoolID = (int)userHash["ModulePoolID"];
            }
            if ((currentModulePoolID != -1) && (currentModulePoolID != moduleID))
            {//the module has just advanced an item by itself, and this manual press is late
                userHash.Remove("ModulePoolID");
                userHash.Add("ModulePoolID", moduleID);
                sModuleID = "" + moduleID;

                ExamObject.updateModuleStatusPoolID(moduleID, userID, userHash, responseBodyArrayList);
            }

            //could have ModuleSection (the module has just changed to next section)
            int currentModuleSection = -1;
            if (userHash.ContainsKey("ModuleSection"))
            {
                currentModuleSection = (int)userHash["ModuleSection"];
            }
            if ((currentModuleSection != -1) && (currentModuleSection != theRound))
            {//the module has just advanced a section by itself, and this manual press is late
                userHash.Remove("ModuleSection");
                userHash.Add("ModuleSection", theRound);

                ExamObject.updateModuleStatusSection(theRound, userID, userHash, responseBodyArrayList);
            }


            // First step back. If it fails, no earlier displayable item exists, or no module
            // position is stored.
            if (!moveBackOneItem
                   (userHash, responseBodyArrayList))
            {//not  	
                // -1 means userHash had no ModuleItem, or held -1, when the command arrived.
                if (currentModuleItem == -1)
                {//haven't been in a module - start at the beginning and present review
                    // Outside a module, the user is sent to the syllabus view with mode 2 and
                    // default options instead.
                    Syllabus theSyllabus = new Syllabus();
                    theSyllabus.viewSyllabus(2,
                    0, null, false,
                    false, false, false,
                    userHash, responseBodyArrayList);
                }
                else
                {//in a module - close up this module
                    // Inside a module with nothing earlier to go to, the module is concluded.
                    ExamObject.concludeModule
                        (userHash, responseBodyArrayList);
                }
                // The return ends the handler here, so judgeAnswer is not called after the
                // syllabus view or the module conclusion.
                return;
            }


            //successfully moved back 1 item			

            if (!moveBackOneItem
                 (userHash, responseBodyArrayList))
            {//now we are back one module but user is on first item, start this module over in review mode
                // The first step back worked but a second one failed. These five keys must all
                // hold boxed ints or the casts throw.
                int modID = (int)userHash["ModuleID"];
                int modEventID = (int)userHash["ModuleEventID"];
                int modReturnToEventID = (int)userHash["ModuleReturnToEventID"];
                int syllabusID = (int)userHash["Syllabus"];
                int intModType = (int)userHash["ModuleType"];
                int startAction = intModType;

                sCommand = "/beginStrand" 
                    + c.MODULE_LAUNCHED_FROM_SYLLABUS + "." + modID + "." + modEventID
                        + "." + syllabusID;

                // The module is started again, with the module type as the start action and the
                // stored return-to event id as text.
                ExamObject.beginModule(startAction, 
                    modReturnToEventID.ToString(), userHash, responseBodyArrayList);

                return;

            }

            //successfully moved back 1 item in same module

            int newModuleItem = (int)userHash["ModuleItem"];

            // Both steps back succeeded, so userHash now sits two displayable positions earlier.
            // The section sent on is the item number that moveBackOneItem stored.
            sSection = "" + newModuleItem;
            int newModulePoolID = (int)userHash["ModulePoolID"];

            // The module field is rebuilt from the number parsed from the command, not from any
            // pool moveBackOneItem may have stored.
            sModuleID = "" + moduleID;

            string extraInfo = "";
            string extraInfo2 = "";
            string extraInfo3 = "";
            string extraInfo4 = "";
            // Only purpose, item, module and section carry values. The four extra slots are empty
            // strings, matching strandNext.
            judgeAnswer
            ("", sPurpose, sItemID, sModuleID, sSection,
            extraInfo, extraInfo2, extraInfo3, extraInfo4,
            userHash, responseBodyArrayList);

        }//strandBack
        /*  ******************************************************************************  */

        /*  ******************************************************************************  */
        public bool moveBackOneItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {//moveBackOneItem

            // Moves the stored position to the previous displayable item. It looks first earlier
            // in the current pool, then at the last displayable item of an earlier section. On
            // success it rewrites the userHash keys, persists them and returns true. On false,
            // userHash position keys are left unchanged.
            int userID = (int)userHash["ID"];

            int itemWeAreOn = -1;
            if (userHash.ContainsKey("ModuleItem"))
            {
                itemWeAreOn = (int)userHash["ModuleItem"];
            }
            // A missing or -1 ModuleItem means there is no position to move from, so false is
            // returned at once.
            if (itemWeAreOn == -1)
            {
                return false;
            }

            int poolWeAreOn = -1;
            if (userHash.ContainsKey("ModulePoolID"))
            {
                poolWeAreOn = (int)userHash["ModulePoolID"];
            }
            // The pool is needed to test displayability within the current section, so a missing
            // pool also means failure.
            if (poolWeAreOn == -1)
            {
                return false;
            }

            int sectionWeAreOn = -1;
            if (userHash.ContainsKey("ModuleSection"))
            {
                sectionWeAreOn = (int)userHash["ModuleSection"];
            }
            // Without a section number there is no way to go to an earlier section, so the method
            // stops here too.
            if (sectionWeAreOn == -1)
            {
                return false;
            }

            // ModuleID is optional. If it is missing, -1 is passed on to
            // fillHashWithModuleSectionParameters.
            int moduleWeAreOn = -1;
            if (userHash.ContainsKey("ModuleID"))
            {
                moduleWeAreOn = (int)userHash["ModuleID"];
            }

            Exam ExamObject = new Exam();

            // Positions within a pool count from 1, so position 1 has nothing earlier in the same
            // pool.
            int computedPosition = itemWeAreOn;

            bool bMoved = false;

            // Example: on item 4, where item 3 is not displayable and item 2 is, the loop tests 3,
            // then 2, and stops with computedPosition 2.
            if (computedPosition > 1)
            {//can back up iteminside
                bool bHavePrevious = false;
                while (!bHavePrevious)
                {
                    computedPosition--;
                    // Reaching 0 ends the search with bMoved still false, so control falls through
                    // to the section search.
                    if (computedPosition <= 0)
                    {//can't go lower
                        bHavePrevious = true;
                        break;
                    }
                    else
                    {//see if this item is OK
                        // Each candidate is tested against the current pool. Positions that are
                        // not displayable are skipped.
                        if (ExamObject.isItemDisplayable(computedPosition, poolWeAreOn,
                                userHash, responseBodyArrayList))
                        {//this item is OK
                            bMoved = true;
                            bHavePrevious = true;
                            break;
                        }
                    }
                }
                //ends while (!bHavePrevious)
            }


            // Only the item changes here. Pool and section keep their values, and only the item
            // status is persisted.
            if (bMoved)
            {//move back one item in item, i.e., keep pool and section the same but position is new
                userHash.Remove("ModuleItem");
                userHash.Add("ModuleItem", computedPosition);

                ExamObject.updateModuleStatusItem
                   (computedPosition, userID, userHash,
                   responseBodyArrayList);

                return true;
            }


            //perhaps moveMentBackOneSection but at risk of losing effort on problems because we are in review mode
            //await decision from user, i.e, are they sure they want to do this
            int computedSection = sectionWeAreOn;

            // previousModuleItem starts at 0, and previousModulePool starts at -1 as a marker for
            // "no pool found yet".
            int previousModuleItem = 0;
            int previousModulePool = -1;

            // From section 1 there is no earlier section, so the method goes straight to returning
            // false.
            if (computedSection > 1)
            {//back up one section
                bool bHavePreviousSection = false;
                while (!bHavePreviousSection)
                {
                    // Each pass tries the next lower section. When the counter reaches 0 the flag
                    // ends the loop without a match.
                    computedSection--;
                    if (computedSection <= 0)
                    {//can't go lower
                        bHavePreviousSection = true;
                    }
                    else
                    {//see if this section has a displayable item
                        // The section parameters are requested for computedSection + 1. Backing
                        // from section 3 to section 2, for example, passes 3.
                        ExamObject.fillHashWithModuleSectionParameters(
                            moduleWeAreOn, computedSection + 1,
                            userHash, responseBodyArrayList);
                        // SectionPoolID and SectionLength are read from userHash after the fill
                        // call, so both keys must hold boxed ints by then.
                        previousModulePool
                            = (int)userHash["SectionPoolID"];
                        int newSectionLength
                        = (int)userHash["SectionLength"];
                        // The start value is one past the section length because the inner loop
                        // decrements before its first test.
                        previousModuleItem = newSectionLength + 1;

                        bool bHavePreviousItem = false;
                        while (!bHavePreviousItem)
                        {
                            // The counter drops before each test, so the positions tried are
                            // SectionLength down to 1. With SectionLength 5 that is 5, 4, 3, 2,
                            // 1.
                            previousModuleItem--;
                            if (previousModuleItem <= 0)
                            {//can't go lower
                                bHavePreviousItem = true;
                            }
                            else if (ExamObject.isItemDisplayable(previousModuleItem, previousModulePool,
                                    userHash, responseBodyArrayList))
                            {//this item is OK
                                bMoved = true;
                                bHavePreviousItem = true;
                                bHavePreviousSection = true;
                            }
                        }
                        //ends while (!bHavePreviousItem)
                    }
                }
                //ends while (!bHavePreviousSection)

            }

            // On a section move, all three position keys change together, and each is persisted in
            // the order item, pool, section.
            if (bMoved)
            {//move back one item in section, i.e., keep module the same but item, pool and section are new
                userHash.Remove("ModuleItem");
                userHash.Add("ModuleItem", previousModuleItem);

                userHash.Remove("ModulePoolID");
                userHash.Add("ModulePoolID", previousModulePool);

                userHash.Remove("ModuleSection");
                userHash.Add("ModuleSection", computedSection);

                ExamObject.updateModuleStatusItem
                   (previousModuleItem, userID,
                   userHash, responseBodyArrayList);

                ExamObject.updateModuleStatusPoolID
                                       (previousModulePool, userID,
                                       userHash, responseBodyArrayList);

                ExamObject.updateModuleStatusSection
                   (computedSection, userID,
                   userHash, responseBodyArrayList);

                return true;
            }



            // Reached when no earlier displayable item exists in the current pool or in any
            // earlier section.
            return false;
        }//moveBackOneItem
        /*  ******************************************************************************  */

        /*  ******************************************************************************  */
        public void area(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Uses the same nine-field layout as slider, after a 4-character prefix.
            string sCommand = (string)userHash["Command"];
            int offset = sCommand.IndexOf(".");
            // The purpose begins at index 4. The remaining fields and the trailing error message
            // are split exactly as in slider.
            string sPurpose = "" + sCommand.Substring(4, offset - 4);

            int offset2 = sCommand.IndexOf(".", offset + 1);
            string sItemID = "" + sCommand.Substring(offset + 1, offset2 - (offset + 1));

            int offset3 = sCommand.IndexOf(".", offset2 + 1);
            string sModuleID = "" + sCommand.Substring(offset2 + 1, offset3 - (offset2 + 1));

            int offset4 = sCommand.IndexOf(".", offset3 + 1);
            string sSection = "" + sCommand.Substring(offset3 + 1, offset4 - (offset3 + 1));

            int offset5 = sCommand.IndexOf(".", offset4 + 1);
            string sPoolID = "" + sCommand.Substring(offset4 + 1, offset5 - (offset4 + 1));

            int offset6 = sCommand.IndexOf(".", offset5 + 1);
            string sPosition = "" + sCommand.Substring(offset5 + 1, offset6 - (offset5 + 1));

            int offset7 = sCommand.IndexOf(".", offset6 + 1);
            string sCourseID = "" + sCommand.Substring(offset6 + 1, offset7 - (offset6 + 1));

            int offset8 = sCommand.IndexOf(".", offset7 + 1);
            string sSyllabusID = "" + sCommand.Substring(offset7 + 1, offset8 - (offset7 + 1));

            string sErrorMessage = "" + sCommand.Substring(offset8 + 1);


            // Fields go to judgeAnswer unconverted, in the same order slider uses.
            judgeAnswer
                       (sPurpose, sItemID, sModuleID, sSection, sPoolID,
                       sPosition, sCourseID, sSyllabusID, sErrorMessage,
                       userHash, responseBodyArrayList);
        }//area
        /*  ******************************************************************************  */

        #endregion include in all SERFdbItems subclasses



        #region for results processing

        /*  ******************************************************************************  */
        public void respondToAnswer(bool bAnswerIsCorrect, string sFeedback, int intPurpose,
            int intUserID, string sItemID, int iParameter, int intModuleID, int intSection, int intPoolID, int intPosition,
            int intCourseID, int intSyllabusID, string sEventID, int intRetry, int intRound,
            string sAnswer, int iScore, string sUserComment,
            string sGradeOnSyllabus, bool bUserIsChangingAnswerAtEndOfSection,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {//respondToAnswer
            // Builds and shows feedback for a judged answer. First it zeroes the score and adds a
            // notice when an item or section time limit has passed. It then records the result for
            // the module or syllabus purposes, and finally shows the running section score when
            // the section is scored.
            string strText = "";
            Exam ExamObject = new Exam();

            // A user changing an answer at the end of a section updates the existing record
            // instead of adding a new one.
            int iOperation = c.NEW_RECORD;
            if (bUserIsChangingAnswerAtEndOfSection)
            {
                iOperation = c.UPDATE_RECORD;
            }

            // One timestamp serves both the time-limit checks and every recordItemResults call, so
            // they all see the same time.
            JavaDate myDate = new JavaDate();
            long lCurrentTime = myDate.getTime();

            // The marker is eight characters long, hence Substring(8). For "~~file~~abc", the text
            // "abc" is passed on to be expanded into the feedback.
            if ((sFeedback != null) && (sFeedback.StartsWith("~~file~~")))
            {//this feedback has been flagged as a file
                sFeedback = GetSegmentsFromLongStringIntoString
                        (sFeedback.Substring(8), true, userHash, responseBodyArrayList);
            }
            else if (sFeedback != null)
            {//converts special codes
                // A null feedback skips both conversions and stays null until the default-text
                // checks below.
                sFeedback = ReplaceSerfSpecialCodesInText(
                        sFeedback, userHash, responseBodyArrayList);
            }

            //use the Time Limits system to possibly change the correctness of the answer

            bool bHavePreemptedSuccess = false;
            string sPreemptFailureMessage = "";

            long lItemBegan;
            int lTimeExamBegan;
            long lTimePassedForItem;


            //STRAND items must be responded to within the time period allocated on the page (that's the best we can do without AJAX)
            //New questions must be responded to within their pool or module time limits
            //For times up, the If the user has gotten answwer right, the marks are still given, but THEY ARE OVERRIDDEN BY THE ERROR. THE TIME LIMIT SYSTEM TAKES PRECEDENCE
            if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                 || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC))
            {//first see if user ran out of time during a STRAND item just answered or a NEW item answered
                // The item timer applies only to the exam, strand, survey and diagnostic purposes.
                // Other purposes use userRanOutOfTimeOnItem instead.
                lItemBegan = -1;
                if (userHash.ContainsKey("ModuleItemBegan"))
                {//the time can be calculated for the amount of time the user spent on this item
                    // The cast needs a boxed long. A boxed int stored under ModuleItemBegan would
                    // throw InvalidCastException.
                    lItemBegan = (long)userHash["ModuleItemBegan"];
                }
                // A zero or negative start time means the item was not timed, and the time-limit
                // lookup is skipped.
                if ((lItemBegan != -1) && (lItemBegan > 0))
                {//user has been timed
                    int iItemTimeLimit = ExamObject.getTimeLimitForItemInPool(
                            intPosition, intPoolID,
                            userHash, responseBodyArrayList);

                    if (iItemTimeLimit > 0)
                    {//this item has a time limit
                        // The limit is multiplied by 1000 before comparing, so elapsed time is in
                        // clock units of milliseconds and the limit in seconds. With a 30-second
                        // limit and 31,500 elapsed, 31,500 > 30,000 and the score drops to 0.
                        lTimePassedForItem = (lCurrentTime - lItemBegan);
                        if (lTimePassedForItem > (iItemTimeLimit * 1000))
                        {//yes, time has run out for this item, even if it was right, it counts zero
                            bHavePreemptedSuccess = true;
                            iScore = 0;
                            sPreemptFailureMessage =
                                    "<p>This item had a time limit and was answered  too late."
                                    + "<br>Therefore, no credit will be awarded for this item.";
                        }
                    }

                }

            }
            else
            {//first see if user ran out of time
                // For the remaining purposes the time check is delegated with the full item
                // identity, including event, retry and round.
                if (userRanOutOfTimeOnItem(intUserID, sItemID, intModuleID, intSection, intPoolID,
                         intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                         userHash, responseBodyArrayList))
                {
                    bHavePreemptedSuccess = true;
                    iScore = 0;
                    sPreemptFailureMessage =
                            "<p>This item had a time limit and was answered  too late."
                            + "<br>Therefore, no credit is awarded for this item.";
                }
            }

            //REVIEW, SYLLABUS, CHANGE and FEEDBACKS have no limits, all other must be responded to within their module time limit
            if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                 || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC))
            {//second see if user ran out of time during the Module, time limit reached
                lTimeExamBegan = -1;
                if (userHash.ContainsKey("SectionTimeLimit"))
                {
                    // SectionTimeLimit is read as a boxed int into a long local, so a boxed long
                    // under that key would make the cast throw.
                    lTimeExamBegan = (int)userHash["SectionTimeLimit"];
                }
                // sEventID must be numeric text here, or Convert.ToInt32 throws before any module
                // limit is checked.
                long moduleTimeLimit = getTimeLimitSettingBasedOnModulePropertiesForAnsweringThisEvent(
                    System.Convert.ToInt32(sEventID),intUserID,intCourseID,intSyllabusID, userHash, responseBodyArrayList);

                // A module-property limit above 0 takes priority. The section limit in userHash is
                // consulted only when that setting is 0 or below.
                if (moduleTimeLimit > 0)
                {//section has time limits
                    if (ExamObject.hasModulePropertiesExamTimeExpired
                        (lCurrentTime, moduleTimeLimit,
                        userHash, responseBodyArrayList))
                    {//yes, time has run out for this item, even if it was right, it counts zero
                        bHavePreemptedSuccess = true;
                        iScore = 0;
                        sPreemptFailureMessage =
                                    "<p>You have exceeded the time limit on this section of the exam."
                                    + "<br>Your score on this item, therefore, will count as zero.";
                    }
                }
                else if ((lTimeExamBegan != -1) && (lTimeExamBegan > 0))
                {//section has time limits
                    // This check runs only when no module-property limit applies and
                    // SectionTimeLimit held a positive value.
                    if (ExamObject.hasSectionTimeExpired
                        (lCurrentTime, userHash, responseBodyArrayList))
                    {//yes, time has run out for this item, even if it was right, it counts zero
                        bHavePreemptedSuccess = true;
                        iScore = 0;
                        sPreemptFailureMessage =
                                    "<p>You have exceeded the time limit on this section of the exam."
                                    + "<br>Your score on this item, therefore, will count as zero.";
                    }
                }
            }



            // When both the item and the section limits have passed, the section message replaces
            // the item message because it is assigned later.
            if (bAnswerIsCorrect)
            {//correct answer
                if ((sFeedback == null) || (sFeedback.Trim().CompareTo("") == 0))
                {
                    // Parameter 50 gets no default text when its feedback is blank. Every other
                    // parameter gets the translated "correct" text.
                    if (iParameter == 50)
                    {//no default for these kind of questions                    
                        sFeedback = "";
                    }
                    else
                    {//multiplechoice or fillBlank
                        sFeedback = GetTranslatedOrDefaultText(
                                c.TRANS_ItemFeedbackCorrect, userHash, responseBodyArrayList);
                    }

                }

                // The time-limit notice is appended after any default text, so both parts are
                // shown together.
                if (bHavePreemptedSuccess)
                {
                    sFeedback += sPreemptFailureMessage;
                    iParameter = 26;  //give feedback, but don't record it
                }

                // Feedback is shown before any recording, so the user sees it even if a later
                // recording step throws.
                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, ConvertHtmlHexCodesToChars(sFeedback, false),
                    false, responseBodyArrayList);

                // Recording happens for the four timed purposes and for answer changes. Syllabus
                // answers are handled separately below.
                if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                 || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC)
                 || (intPurpose == c.DISPLAYforCHANGE))
                {//record the results				
                    // iScore and iParameter here already carry any time-limit override, so a late
                    // answer is stored with score 0.
                    recordItemResults(iOperation, intPurpose, intUserID,
                        sItemID, iParameter,
                        intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                        sAnswer, iScore, sUserComment, lCurrentTime,
                        userHash, responseBodyArrayList);

                    if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                        || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC))
                    {
                        // The phase is set after recording. Timed purposes get the plain positive
                        // phase, and answer changes get the changed-answer variant.
                        ExamObject.updateModuleStatusPhase(
                            c.MODULE_PHASE_POSITIVE_FEEDBACK, intUserID,
                            userHash, responseBodyArrayList);
                    }
                    else if (intPurpose == c.DISPLAYforCHANGE)
                    {
                        ExamObject.updateModuleStatusPhase(
                            c.MODULE_PHASE_POSITIVE_FEEDBACK_CHANGED_ANSWER, intUserID,
                            userHash, responseBodyArrayList);
                    }
                }

                if (intPurpose == c.DISPLAYforSYLLABUS)
                {//need to change weight in syllabi of relevant cell
                    // The event's weight decides whether a syllabus grade may still change. A
                    // weight of 0 means it has not been answered yet.
                    int iWeight = GetWeightOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
                    // With no grade to place on the syllabus, the result is always recorded,
                    // whatever the weight.
                    if (sGradeOnSyllabus == null)
                    {//we don't care about changing the weight
                        recordItemResults(iOperation, intPurpose, intUserID, sItemID, iParameter,
                            intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                            sAnswer, iScore, sUserComment, lCurrentTime,
                            userHash, responseBodyArrayList);
                    }
                    else if (iWeight == 0)
                    {//it is undone, its weight can be changed
                        recordItemResults(iOperation, intPurpose, intUserID, sItemID, iParameter,
                            intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                            sAnswer, iScore, sUserComment, lCurrentTime,
                            userHash, responseBodyArrayList);
                    }

                    else
                    {//the weight has already been changed, no change allowed
                        // When the weight is already set, nothing is recorded and the "already
                        // answered" text is shown instead.
                        strText =
                        "<p>" + GetTranslatedOrDefaultText(
                                c.TRANS_ItemFeedbackAlreadyAnswered, userHash, responseBodyArrayList) + "<p>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR,
                                        userHash, strText, true, responseBodyArrayList);
                    }
                }
            }
            else if (!bAnswerIsCorrect)
            {
                // Unlike the correct branch, every parameter, including 50, gets the translated
                // "wrong" text when its feedback is blank.
                if ((sFeedback == null) || (sFeedback.Trim().CompareTo("") == 0))
                {
                    sFeedback = GetTranslatedOrDefaultText(
                            c.TRANS_ItemFeedbackWrong, userHash, responseBodyArrayList);
                }

                // A late wrong answer gets the same notice and parameter change as a late correct
                // one. Its score is already 0 from the time check.
                if (bHavePreemptedSuccess)
                {
                    sFeedback += sPreemptFailureMessage;
                    iParameter = 26;  //give feedback, but don't record it
                }

                AppendHtmlText("", c.SCREENTEXTCOLOR,
                    userHash, ConvertHtmlHexCodesToChars(sFeedback, false),
                    false, responseBodyArrayList);

                // Recording and phase updates mirror the correct branch, using the negative
                // feedback phases.
                if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                 || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC)
                 || (intPurpose == c.DISPLAYforCHANGE))
                {//record the results					
                    recordItemResults(iOperation, intPurpose, intUserID,
                        sItemID, iParameter,
                        intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                        sAnswer, iScore, sUserComment, lCurrentTime,
                        userHash, responseBodyArrayList);

                    if ((intPurpose == c.DISPLAYforEXAM) || (intPurpose == c.DISPLAYforSTRAND)
                        || (intPurpose == c.DISPLAYforSURVEY) || (intPurpose == c.DISPLAYforDIAGNOSTIC))
                    {
                        ExamObject.updateModuleStatusPhase(
                            c.MODULE_PHASE_NEGATIVE_FEEDBACK, intUserID,
                            userHash, responseBodyArrayList);
                    }
                    else if (intPurpose == c.DISPLAYforCHANGE)
                    {
                        ExamObject.updateModuleStatusPhase(
                            c.MODULE_PHASE_NEGATIVE_FEEDBACK_CHANGED_ANSWER, intUserID,
                            userHash, responseBodyArrayList);
                    }


                }

                // Syllabus handling is the same as for a correct answer: record only when no grade
                // is given or the weight is still 0.
                if (intPurpose == c.DISPLAYforSYLLABUS)
                {//need to change weight in syllabi of relevant cell
                    int iWeight = GetWeightOfSyllabusEvent(sEventID, userHash, responseBodyArrayList);
                    if (sGradeOnSyllabus == null)
                    {//we don't care about changing the weight
                        recordItemResults(iOperation, intPurpose, intUserID, sItemID, iParameter,
                            intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                            sAnswer, iScore, sUserComment, lCurrentTime,
                            userHash, responseBodyArrayList);
                    }
                    else if (iWeight == 0)
                    {//it is undone, its weight can be changed
                        recordItemResults(iOperation, intPurpose, intUserID, sItemID, iParameter,
                            intModuleID, intSection, intPoolID, intPosition, intCourseID, intSyllabusID, sEventID, intRetry, intRound,
                            sAnswer, iScore, sUserComment, lCurrentTime,
                            userHash, responseBodyArrayList);
                    }

                    else
                    {//the weight has already been changed, no change allowed
                        strText =
                        "<p>" + GetTranslatedOrDefaultText(
                                c.TRANS_ItemFeedbackAlreadyAnswered, userHash, responseBodyArrayList) + "<p>";
                        AppendHtmlText("", c.SCREENTEXTCOLOR,
                                        userHash, strText, true, responseBodyArrayList);
                    }
                }
            }




            //give are up-to-date score if the section is scored
            int iSectionScoring = -1;
            // SectionScoring must be a boxed int when present. Only the value 1 turns on the
            // running score.
            if (userHash.ContainsKey("SectionScoring"))
            {
                iSectionScoring = (int)userHash["SectionScoring"];
            }
            // Feedback reviews, survey reviews and answer changes never show the running score,
            // even in a scored section.
            if ((iSectionScoring != -1) && (iSectionScoring == 1)
                    && (intPurpose != c.DISPLAYforFEEDBACKS)
                    && (intPurpose != c.DISPLAYforSURVEY_REVIEW)
                    && (intPurpose != c.DISPLAYforCHANGE))
            {
                // The event id is converted again here and must be numeric text, as for the module
                // time-limit lookup.
                int iModuleEventId    = System.Convert.ToInt32(sEventID);
                int scoreSoFar =
                        ExamObject.getScoreSoFarForSectionOfModule(intUserID,
                                  c.TIME_DID_NOT_RUN_OUT, intModuleID, intSection, intPoolID, intCourseID,
                                  intSyllabusID, iModuleEventId, intRetry,
                                  userHash, responseBodyArrayList);

                // A negative result shows nothing. A score of 0 is still shown.
                if (scoreSoFar >= 0)
                {
                    // For a score of 7 the line is "<p>", then the translated begin text, then
                    // "7", then the translated end text.
                    strText = "<p>" + GetTranslatedOrDefaultText(
                                    c.TRANS_ItemScoreSoFarBegin, userHash, responseBodyArrayList)
                                + scoreSoFar + GetTranslatedOrDefaultText(
                                    c.TRANS_ItemScoreSoFarEnd, userHash, responseBodyArrayList);

                    AppendHtmlText("", c.SCREENTEXTCOLOR,
                        userHash, strText,
                        false, responseBodyArrayList);
                }

            }

        }//respondToAnswer
        /*  ******************************************************************************  */

        #endregion for results processing


    }
}
