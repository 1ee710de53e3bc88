/*
 * Handles browser requests that edit a module's sections, and writes HTML pieces for the editing
 * screens. editModuleNotFromSyllabus picks one module ID from the exam, strand, survey and
 * diagnostic selections and passes it to editModule. changeModuleSection checks editing rights and
 * reads the section type from the command. It then gathers the matching form fields and validates
 * the title, pool, HTML texts and times. After that it replaces the section's Modules row by
 * delete-then-insert, moving long texts into the long strings table with a "~~file~~" reference
 * left in their place, drops the module's cached copy and returns to editModule. The two display
 * helpers write one heading/text table row and the row of Insert, Edit, Move, Delete, Copy, Paste
 * and Preview links; all public methods take the HttpRequest, command and session values from
 * userHash and append their HTML to responseBodyArrayList.
 */
using System;
using System.Xml;  
using System.Collections;
using System.Web;
using System.Text.RegularExpressions;

namespace Serf
{
    /// <summary>
    /// This class encapsulates methods for managing items.
    /// </summary>
    public partial class Item : Utility
    {
        //****************************************************************************************************
        // This method Edits a module after a request from a browser naming the exam, strand, 
        // survey, diagnostic and syllabus IDs.
        public void editModuleNotFromSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // userHash supplies both the syllabus number, unboxed directly as an int, and the
            // HttpRequest that holds the four selection fields; each of those fields is expected
            // in the form, because the comparisons below call Equals on them directly.
            int iSyllabusID = (int)userHash["Syllabus"];
            HttpRequest hrInput = (HttpRequest)userHash["HttpRequest"];
            string sExamID = hrInput["ExamID"];
            string sStrandID = hrInput["StrandID"];
            string sSurveyID = hrInput["SurveyID"];
            string sDiagnosticID = hrInput["DiagnosticID"];
            string sModuleID = "";
            // The first ID that is not "0" wins, in the order exam, strand, survey, diagnostic;
            // for example ExamID "0", StrandID "42", SurveyID "7" gives module "42". The
            // diagnostic ID is taken without a check, so it is still "0" when nothing at all was
            // chosen.
            if (!sExamID.Equals("0"))
            {
                sModuleID = sExamID;
            }
            else if (!sStrandID.Equals("0"))
            {
                sModuleID = sStrandID;
            }
            else if (!sSurveyID.Equals("0"))
            {
                sModuleID = sSurveyID;
            }
            else
            {
                sModuleID = sDiagnosticID;
            }
            // The module ID can only be "0" here when all four selections were "0"; the user gets
            // a message and no editing screen is drawn.
            if (sModuleID.Equals("0"))
            {
                AppendHtmlTotalFeedbackMessage("No Module Selected",
                    "You did not select a module to edit.",
                    "Click your browser's Back button and select a module,",
                    "or scroll down for other options.",
                    "",userHash,responseBodyArrayList);
                return;
            }
            // "-1" goes to editModule in the position where changeModuleSection passes its event
            // ID, and "-1" is the value that changeModuleSection treats as no event when it skips
            // the Events update.
            string sExamID2 = "-1";
            // The syllabus number from the session is passed on as a string, which is the form
            // editModule receives from changeModuleSection as well.
            editModule(sExamID2,sModuleID,iSyllabusID.ToString(),userHash,responseBodyArrayList);
            return;
        }
        //****************************************************************************************************
        // This method Edits the Section's parameters sent in a request created from the command  
        // Edit Module Section from a browser.
        // The command specifies whether the section is of type "E" for event (1) or "I" for 
        // item (2).  The values for the event or item are passed in a form as name value 
        // pairs like this: Title="Capital Cities Regions #1"&ItemText="blah blah blah"&Weight="3"&Columns="2"&Formatting="1" or... 
        // Title="Capital Cities Regions #1"&Weight="3"&PoolID="2"&Transfer="1"&Competency="90"&Length="10"&Matching="1"&Criterion="85"&Origin="1". 
        public void changeModuleSection(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The item ID taken from the session goes into the fourth value of every Modules row
            // inserted below, for event and item sections alike.
            int iItemID = (int)userHash["ID"];

            // Make sure this user is an editor of the syllabus he/or she is trying to edit!
            Syllabus objSyl = new Syllabus();
            // The rights check writes its own response when it refuses, so a false result only
            // needs an immediate return; no table has been touched at that point.
            Boolean bEditor = objSyl.doesUserHaveRightToEditCurrentSyllabus(userHash,
                responseBodyArrayList);
            if (!bEditor)
            {
                return;
            }

            string sTextDir = c.sSerfTextDirectory;
            int iModuleID = -1;

            //***************************************************************
            // Pick off the item type (whether Event or Item) from the 
            // Command which should look like this: 
            // ChangeModulePart?114356474.1.0.2.4.html or
            // ChangeModulePart?114356474.2.0.2.4.html
            string sCommand = (string)userHash["Command"];
            // Substring(19) keeps the whole remainder of the command from index 19 onward, not a
            // single character. That remainder must be exactly "1" to take the event path; any
            // other remainder is later parsed with Convert.ToInt32 as the item's section number,
            // so a remainder of "3" edits item section 3.
            string sValueAt19 = "" + sCommand.Substring(19);
            //***************************************************************
            // For type E, retrieve the parameters from the HttpRequest.
            // For type I, retrieve the parameters from the HttpRequest.
            int iNumRows = 0;
            // Every field starts empty, except Columns, which starts at "0"; the branch below
            // fills only the fields of its own section type, so the other type's fields keep these
            // defaults.
            string sEventTitle = "";
            string sEventText = "";
            string sFormatting = "";
            string sColumns = "0";
            string sActionsMode = "";
            string sWeight = "";
            string sCriterion = "";
            string sRetries = "";
            string sReviewing = "";
            string sFormat = "";
            string sTriggering = "";
            string sDeadline = "";
            string sWarning = "";
            string sStartHour = "";
            string sStartMinute = "";
            string sStopHour = "";
            string sStopMinute = "";
            string sItemUnique = "";
            string sItemGeneration = "";
            string sItemLength = "";
            string sItemCompetency = "";
            string sItemCriterion = "";
            string sItemOrigin = "";
            string sItemScoring = "";
            string sItemFeedbackMode = "";
            string sItemHours = "";
            string sItemMinutes = "";
            string sItemSeconds = "";
            string sItemSkippingAllowed = "";
            string sItemChangingAllowed = "";
            string sItemForeward = "";
            string sItemAfterward = "";
            string sItemFailedLink = "";
            string sItemPassedLink = "";
            string sInsertModuleID = "";
            string sEventID = "";
            string sSyllabusID = "";
            string sIndexing = "";
            string sIndexLabel = "";
            // Fields are read straight from the request, so a field absent from the submitted form
            // comes back null.
            HttpRequest hrInput = (HttpRequest)userHash["HttpRequest"];
            if (sValueAt19.CompareTo("1") == 0)
            {
                // Event fields: "DelayDays" becomes the deadline, "AheadDays" the warning and
                // "Mode" the actions mode, while ModuleID, EventID and SyllabusID pick the
                // Modules, Events and ModuleIndex rows that are rewritten below.
                sEventTitle = hrInput["Title"];
                sEventText = hrInput["EventText"];
                sFormatting = hrInput["EventFormat"];
                sColumns = hrInput["Columns"];
                sActionsMode = hrInput["Mode"];
                sWeight = hrInput["Weight"];
                sCriterion = hrInput["Criterion"];
                sRetries = hrInput["Retries"];
                sReviewing = hrInput["Reviewing"];
                sFormat = hrInput["Format"];
                sTriggering = hrInput["Triggering"];
                sDeadline = hrInput["DelayDays"];
                sWarning = hrInput["AheadDays"];
                sStartHour = hrInput["StartHour"];
                sStartMinute = hrInput["StartMinute"];
                sStopHour = hrInput["StopHour"];
                sStopMinute = hrInput["StopMinute"];
                sInsertModuleID = hrInput["ModuleID"];
                sEventID = hrInput["EventID"];
                sSyllabusID = hrInput["SyllabusID"];
                sIndexing = hrInput["Indexing"];
                sIndexLabel = hrInput["IndexLabel"];
            }
            else
            {
                // Item fields: PoolID is kept as sItemUnique and fills the unique column, and
                // Hours, Minutes and Seconds are later combined into one time limit.
                sEventTitle = hrInput["Title"];
                sWeight = hrInput["Weight"];
                sItemUnique = hrInput["PoolID"];
                sItemGeneration = hrInput["Generation"];
                sItemCompetency = hrInput["Competency"];
                sItemLength = hrInput["Length"];
                sItemCriterion = hrInput["Criterion"];
                sItemOrigin = hrInput["Origin"];
                sItemScoring = hrInput["Scoring"];
                sItemFeedbackMode = hrInput["FeedbackMode"];
                sItemHours = hrInput["Hours"];
                sItemMinutes = hrInput["Minutes"];
                sItemSeconds = hrInput["Seconds"];
                sItemSkippingAllowed = hrInput["Skipping"];
                sItemChangingAllowed = hrInput["Changing"];
                sItemForeward = hrInput["Foreward"];
                sItemAfterward = hrInput["Afterward"];
                sItemFailedLink = hrInput["FailedLink"];
                sItemPassedLink = hrInput["PassedLink"];
                sInsertModuleID = hrInput["ModuleID"];
                sEventID = hrInput["EventID"];
                sSyllabusID = hrInput["SyllabusID"];
            }

            //***************************************************************
            // Title is required!
            if (sEventTitle == null)
            {
                // A missing title is turned into an empty one, so the check below covers null and
                // empty titles the same way.
                sEventTitle = "";
            }
            // A blank title stops the change for both section types, before any HTML check or
            // database write.
            if (sEventTitle.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                    "The exam was not changed because no title was provided.",
                    "", "", "",userHash,responseBodyArrayList);
                return;
            }
            //***************************************************************
            // Check the pool requirement for Items only! 
            if (sValueAt19.CompareTo("1") != 0)
            {
                // The pool check applies to items only: a null, empty or "0" pool ID stops the
                // change, while events need no pool.
                if ((sItemUnique == null) ||
                (sItemUnique.ToString().CompareTo("") == 0) ||
                (sItemUnique.ToString().CompareTo("0") == 0))
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                        "The section was not inserted because no pool was provided.",
                        "Click your browser's Back button to correct this problem.",
                        "", "",userHash,responseBodyArrayList);
                    return;
                }
            }

            //***************************************************************
            // This next group of lines gets executed if the section is
            // of type 1 -- the Event variety...
            if (sValueAt19.CompareTo("1") == 0)
            {
                //***************************************************************
                // Verify the event text, reading it from its file first if the
                // text refers to a file.
                string sWorkEventText = "";
                // A text starting with the 8-character "~~file~~" marker names a stored file; the
                // marker is stripped and the file's contents are checked instead of the reference.
                // Only the check result is used here, and sEventText itself stays as submitted.
                if (sEventText.StartsWith("~~file~~"))
                {
                    string sInputData = GetSerfTextFileIntoString(sEventText.Substring(8));
                    sWorkEventText = VerifyHtmlInString(sInputData, userHash, responseBodyArrayList);
                    sInputData = null;
                }
                else
                {
                    sWorkEventText = VerifyHtmlInString(sEventText,userHash,responseBodyArrayList);
                }
                // VerifyHtmlInString returns null when the HTML is accepted and an error message
                // otherwise, so a non-null result is shown to the user and the change stops before
                // any table is written.
                if (sWorkEventText != null) // Some error happened!
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Modified",
                        "The exam was not modified because the text contains a syntax error.",
                        "The error message reads as follows:", sWorkEventText,
                        "Please press your browser's Back button and correct this error.",
                        userHash, responseBodyArrayList);
                    return;
                }
                //***************************************************************
                // Now, convert potential problem string and numeric cast 
                // fields to appropriate defaults before connecting to our 
                // MySql database.
                if (sWeight.Trim().CompareTo("") == 0)
                {
                    // For events a blank weight is stored as 0, and an empty deadline also becomes
                    // 0 just below.
                    sWeight = "0";
                }
                if (sDeadline.CompareTo("") == 0)
                {
                    sDeadline = "0";
                }
                //***************************************************************
                // Now, connect to our MySql database and insert the module 
                // section record into our database.
                int iReviewing = 0;
                if (sReviewing == null)
                {
                    sReviewing = "";
                }
                // "Yes" maps to 1, "No" to 2, and anything else, including a missing field, stays
                // 0.
                if (sReviewing.Equals("Yes"))
                {
                    iReviewing = 1;
                }
                else if (sReviewing.Equals("No"))
                {
                    iReviewing = 2;
                }
                // Hours and minutes use -1 for "not set". Convert.ToInt32 turns a null field into
                // 0 and throws on non-numeric text.
                int iStartHour = Convert.ToInt32(sStartHour);
                int iStartMinute = Convert.ToInt32(sStartMinute);
                int iStopHour = Convert.ToInt32(sStopHour);
                int iStopMinute = Convert.ToInt32(sStopMinute);
                int iStartInSeconds = -1;
                // A set start hour with an unset minute counts from minute 0; hour 9 with minute
                // 30 gives 9*3600+30*60 = 34200 seconds, and hour 9 with minute -1 gives 32400. An
                // unset hour leaves -1 whatever the minute is.
                if (iStartHour != -1)
                {
                    if (iStartMinute == -1)
                    {
                        iStartMinute = 0;
                    }
                    iStartInSeconds = iStartHour * 3600 + iStartMinute * 60;
                }
                int iStopInSeconds = -1;
                if (iStopHour != -1)
                {
                    if (iStopMinute == -1)
                    {
                        iStopMinute = 0;
                    }
                    iStopInSeconds = iStopHour * 3600 + iStopMinute * 60;
                }
                // The order is only checked when a stop time is set, and an unset start (-1) never
                // exceeds a set stop. A start of 34200 with a stop of 8:00 (28800) is rejected,
                // while an unset start with stop 28800 passes.
                if (iStopInSeconds != -1 && iStartInSeconds > iStopInSeconds)
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                        "The exam was not changed because the",
                        "stop time was less than the start time.",
                        "Press your browser's Back button",
                        "to fix this problem.",userHash,responseBodyArrayList);
                    return;
                }
                //***************************************************************
                // Now, connect to our MySql database and delete the current exam.
                string sCmd = "delete from Modules where ModuleID = " + ToSqlNumber(sInsertModuleID) +
                    " and Section = 1";
                // The event row is always section 1 of its module; it is removed first, and its
                // row count is not checked, so a module without such a row simply gets a new one
                // from the insert below.
                iNumRows = SubmitSQLExecuteNonQuery(sCmd,userHash);

                // The 27 values follow the same order as the lists that
                // collectExamEntriesIntoArrayLists fills: module, section, weight, item and title
                // come first, then two text slots that hold the start and stop seconds here as
                // quoted values, and so on up to reviewing in the 25th position. Numeric form
                // values pass through ToSqlNumber.
                sCmd = "insert into Modules values (" + ToSqlNumber(sInsertModuleID) + ", 1, " + ToSqlNumber(sWeight) + ", " + iItemID + ", '" +
                    ConvertCriticalCharsToHtmlHexCodes(sEventTitle) + "', '" + iStartInSeconds 
                    + "', '" + iStopInSeconds + "', 0, 0, 0, 0, " + ToSqlNumber(sCriterion) + ", 0, 0, 0, " +
                    ToSqlNumber(sRetries) + ", " + ToSqlNumber(sFormat) + ", " + ToSqlNumber(sTriggering) + ", " + ToSqlNumber(sActionsMode) + ", " +
                    ToSqlNumber(sDeadline) + ", " + ToSqlNumber(sWarning) + ", 0, '', '', " + iReviewing + ", 0, 0)";
                // Only the insert's row count is tested; zero rows means the section was not
                // written.
                iNumRows = SubmitSQLExecuteNonQuery(sCmd, userHash);
                // On failure the user sees the message, and the ModuleIndex, long string, Events
                // and cache steps are all skipped.
                if (iNumRows == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                        "The exam was not changed because of an sql problem writing the exam parms.",
                        "", "", "",userHash,responseBodyArrayList);
                    return;
                }
                //***************************************************************
                // Now, update the ModuleIndex table for the changed title.
                sCmd = "update ModuleIndex set Title = '" + 
                    ConvertCriticalCharsToHtmlHexCodes(sEventTitle) + "' where ModuleID = "
                    + ToSqlNumber(sInsertModuleID);
                // The module's index entry gets the same converted title as the Modules row, so a
                // renamed event shows its new name there; zero rows updated is reported as a
                // failure.
                iNumRows = SubmitSQLExecuteNonQuery(sCmd,userHash);
                if (iNumRows == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                        "The exam was not changed because of an sql problem changing the title in the exam index.",
                        "", "", "",userHash,responseBodyArrayList);
                    return;
                }
                //***************************************************************
                // Now, connect to our MySql database and insert the EventText long 
                // string into our LongStrings table.
                sEventText = ConvertCriticalCharsToHtmlHexCodes(sEventText);
                // Converted event text longer than 252 characters is moved to the long strings
                // table under the syllabus and event IDs, after any earlier long string under that
                // key is deleted. The column then gets a reference instead: syllabus 7, event 12
                // stores "~~file~~Syllabus7Event12.txt". Shorter text is stored inline.
                if (sEventText.Length > 252)
                {
                    DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS,
                        Convert.ToInt32(sSyllabusID), Convert.ToInt32(sEventID),
                        -1, -1, -1, -1,-1,-1,-1,-1,-1,-1,-1,"","",
                        userHash,responseBodyArrayList);
                    if (!PutStringIntoLongStringsTable(sEventText,
                        c.EVENTSTRINGS, Convert.ToInt32(sSyllabusID), Convert.ToInt32(sEventID),
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList))
                    {
                        // If the long string cannot be written, the change stops here, before the
                        // Events row is updated or the module cache is cleared.
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                            "A problem occurred recording the event.",
                            "The former long string could not be written to the long string table.",
                            "Please tell your Serf administrator about this.", "",
                            userHash, responseBodyArrayList);
                        return;
                    }
                    sEventText = "~~file~~Syllabus" + sSyllabusID + "Event" + sEventID + ".txt";
                }
                //***************************************************************
                // Now, connect to our MySql database and update the event record 
                // in our database.
                if (!sEventID.Equals("-1"))
                {
                    // An event ID of "-1" skips both the Events update and the syllabus reload.
                    // Otherwise the event row for this syllabus and event gets the columns, text,
                    // weight, formatting, deadline and index settings, with the text stored as
                    // prepared above, either inline or as a file reference.
                    sCmd = "update Events set Columns = " + ToSqlNumber(sColumns) + ", Text = '" + 
                        sEventText + "', Weight = " + ToSqlNumber(sWeight) + ", Formatting = " + ToSqlNumber(sFormatting) +
                        ", Deadline = " + ToSqlNumber(sDeadline) + ", Indexing = " + ToSqlNumber(sIndexing) + ", IndexLabel = '" + 
                        ConvertCriticalCharsToHtmlHexCodes(sIndexLabel) + 
                        "' where SyllabusID = " + ToSqlNumber(sSyllabusID) + " and EventID = " + ToSqlNumber(sEventID);
                    iNumRows = SubmitSQLExecuteNonQuery(sCmd,userHash);
                    if (iNumRows == 0)
                    {
                        AppendHtmlTotalFeedbackMessage("Exam Not Changed",
                            "The exam was not changed because of an sql problem updating the Columns setting.",
                            "", "", "",userHash,responseBodyArrayList);
                        return;
                    }
                    //***************************************************************
                    // Reload syllabus or module text into cache after the change.  The term 
                    // "true" means we are loading the syllabus and all its modules for a syllabus 
                    // type of studying, but the term "false" means we are loading the module only 
                    // for an exam or review type of studying.
                    int iInsertSyllabusID = Convert.ToInt32(sSyllabusID);
                    // The syllabus is reloaded into the cache right after its Events row changes,
                    // so the new text is what gets served; true asks for the whole syllabus with
                    // all its modules.
                    objSyl.loadSyllabusIntoCache(true, iInsertSyllabusID, userHash,responseBodyArrayList);
                }
            }
            else
            {
                //**************************************************************
                // If the section is of type 2, meaning an item, then the first
                // thing to do is get all the entries of the exam, so the former 
                // long strings of the item can be found before the item is 
                // deleted below.
                ArrayList alSection = new ArrayList();
                // These lists receive every entry of the module, one element per section, before
                // anything is deleted. Only the foreward, afterward, failed link and passed link
                // lists are read afterward, to find the item's former long strings.
                ArrayList alWeight = new ArrayList();
                ArrayList alItemID = new ArrayList();
                ArrayList alTitle = new ArrayList();
                ArrayList alForeward = new ArrayList();
                ArrayList alAfterward = new ArrayList();
                ArrayList alUnique = new ArrayList();
                ArrayList alGeneration = new ArrayList();
                ArrayList alLength = new ArrayList();
                ArrayList alCompetency = new ArrayList();
                ArrayList alCriterion = new ArrayList();
                ArrayList alOrigin = new ArrayList();
                ArrayList alScoring = new ArrayList();
                ArrayList alFeedback = new ArrayList();
                ArrayList alRetries = new ArrayList();
                ArrayList alFormat = new ArrayList();
                ArrayList alTriggering = new ArrayList();
                ArrayList alMode = new ArrayList();
                ArrayList alDeadline = new ArrayList();
                ArrayList alWarning = new ArrayList();
                ArrayList alTimeMax = new ArrayList();
                ArrayList alFailedLink = new ArrayList();
                ArrayList alPassedLink = new ArrayList();
                ArrayList alReviewing = new ArrayList();
                ArrayList alSkipping = new ArrayList();
                ArrayList alChanging = new ArrayList();
                collectExamEntriesIntoArrayLists(sInsertModuleID, 
                alSection, alWeight, alItemID, alTitle, alForeward, alAfterward, alUnique, 
                alGeneration, alLength, alCompetency, alCriterion, alOrigin, alScoring, alFeedback, 
                alRetries, alFormat, alTriggering, alMode, alDeadline, alWarning, alTimeMax, 
                alFailedLink, alPassedLink, alReviewing, alSkipping, alChanging,
                    userHash, responseBodyArrayList);
                //***************************************************************
                // Pick up the section ID to be edited for later data entry preload.
                int iSectionIDToGet = Convert.ToInt32(sValueAt19);
                // The module ID from the form must be numeric, as must the section number taken
                // from the command remainder; otherwise Convert.ToInt32 throws.
                iModuleID = Convert.ToInt32(sInsertModuleID);
                //***************************************************************
                // Verify the new texts before anything of the item is deleted.
                string sWorkForeward = "";
                if (sItemForeward == null)
                {
                    sItemForeward = "";
                }
                // All four texts are checked before any former long string is deleted, so an HTML
                // error stops the change with the stored item untouched. Each null field is first
                // turned into an empty string.
                sWorkForeward = VerifyHtmlInString(sItemForeward,userHash,responseBodyArrayList);
                if (sWorkForeward != null) // Some error happened!
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Modified",
                        "The exam was not modified because the foreward contains a syntax error.",
                        "The error message reads as follows:", sWorkForeward,
                        "Please press your browser's Back button and correct this error.",
                        userHash,responseBodyArrayList);
                    return;
                }
                string sWorkAfterward = "";
                if (sItemAfterward == null)
                {
                    sItemAfterward = "";
                }
                sWorkAfterward = VerifyHtmlInString(sItemAfterward,userHash,responseBodyArrayList);
                if (sWorkAfterward != null) // Some error happened!
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Modified",
                        "The exam was not modified because the afterward contains a syntax error.",
                        "The error message reads as follows:", sWorkAfterward,
                        "Please press your browser's Back button and correct this error.",
                        userHash,responseBodyArrayList);
                    return;
                }
                String sWorkFailedLink = "";
                if (sItemFailedLink == null)
                {
                    sItemFailedLink = "";
                }
                sWorkFailedLink = VerifyHtmlInString(sItemFailedLink,userHash,responseBodyArrayList);
                if (sWorkFailedLink != null) // Some error happened!
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Modified",
                        "The exam was not modified because the failed link contains a syntax error.",
                        "The error message reads as follows:", sWorkFailedLink,
                        "Please press your browser's Back button and correct this error.",
                        userHash, responseBodyArrayList);
                    return;
                }
                String sWorkPassedLink = "";
                if (sItemPassedLink == null)
                {
                    sItemPassedLink = "";
                }
                sWorkPassedLink = VerifyHtmlInString(sItemPassedLink,userHash,responseBodyArrayList);
                if (sWorkPassedLink != null) // Some error happened!
                {
                    AppendHtmlTotalFeedbackMessage("Exam Not Modified",
                        "The exam was not modified because the passed link contains a syntax error.",
                        "The error message reads as follows:", sWorkPassedLink,
                        "Please press your browser's Back button and correct this error.",
                        userHash,responseBodyArrayList);
                    return;
                }
                //***************************************************************
                // Delete any long strings for the item being deleted.
                String sWorkItemForeward = (String)alForeward[iSectionIDToGet - 1];
                if (sWorkItemForeward == null)
                {
                    sWorkItemForeward = "";
                }
                // Only a former text stored as a "~~file~~" reference has a long string to delete.
                // The third number in the key selects the text: 1 foreward, 2 afterward, 3 failed
                // link and 4 passed link, matching the Type1 to Type4 names written below.
                if (sWorkItemForeward.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, iSectionIDToGet, 1, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1,-1,"","",
                        userHash,responseBodyArrayList);
                }
                String sWorkItemAfterward = (String)alAfterward[iSectionIDToGet - 1];
                if (sWorkItemAfterward == null)
                {
                    sWorkItemAfterward = "";
                }
                if (sWorkItemAfterward.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, iSectionIDToGet, 2, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList);
                }
                String sWorkItemFailedLink = (String)alFailedLink[iSectionIDToGet - 1];
                if (sWorkItemFailedLink == null)
                {
                    sWorkItemFailedLink = "";
                }
                if (sWorkItemFailedLink.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, iSectionIDToGet, 3, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList);
                }
                String sWorkItemPassedLink = (String)alPassedLink[iSectionIDToGet - 1];
                if (sWorkItemPassedLink == null)
                {
                    sWorkItemPassedLink = "";
                }
                if (sWorkItemPassedLink.StartsWith("~~file~~"))
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, iSectionIDToGet, 4, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList);
                }
                //***************************************************************
                // Store the foreward text into this item's ModuleText SQL table.
                sItemForeward = ConvertCriticalCharsToHtmlHexCodes(sItemForeward);
                // Converted texts over 96 characters go to the long strings table under module,
                // section and text type, and the stored value becomes a reference: module 500,
                // section 3 gives "~~file~~Exam500Section3Type1.txt". A text at or under the limit
                // stays inline, and any old long string for it was already removed above.
                if (sItemForeward.Length > 96)
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 1, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList);
                    // A failed long string write stops the change before the Modules row is
                    // deleted and reinserted.
                    if (!PutStringIntoLongStringsTable(sItemForeward, c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash, responseBodyArrayList))
                    {
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                            "A problem occurred recording the event.",
                            "The former long string could not be written to the long string table.",
                            "Please tell your Serf administrator about this.", "",
                            userHash,responseBodyArrayList);
                        return;
                    }
                    sItemForeward = "~~file~~Exam" + sInsertModuleID + "Section" + iSectionIDToGet + "Type1.txt";
                }
                //***************************************************************
                // Store the afterward text into this item's back section of the 
                // module text SQL table.
                sItemAfterward = ConvertCriticalCharsToHtmlHexCodes(sItemAfterward);
                // The afterward follows the same rule with text type 2, and the failed and passed
                // links below use types 3 and 4 with their Type3 and Type4 references.
                if (sItemAfterward.Length > 96)
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 2, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1,-1, "", "",
                        userHash, responseBodyArrayList);
                    if (!PutStringIntoLongStringsTable(sItemAfterward, c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 2,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash,responseBodyArrayList))
                    {
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                            "A problem occurred recording the event.",
                            "The former long string could not be written to the long string table.",
                            "Please tell your Serf administrator about this.", "",
                            userHash,responseBodyArrayList);
                        return;
                    }
                    sItemAfterward = "~~file~~Exam" + sInsertModuleID + "Section" + iSectionIDToGet + "Type2.txt";
                }
                //***************************************************************
                // Store the failed link into this item's back section of the 
                // module text SQL table.
                sItemFailedLink = ConvertCriticalCharsToHtmlHexCodes(sItemFailedLink);
                // Failed link: the same 96-character limit and long string handling as the
                // foreward, under text type 3.
                if (sItemFailedLink.Length > 96)
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 3, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash,responseBodyArrayList);
                    if (!PutStringIntoLongStringsTable(sItemFailedLink, c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 3,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash,responseBodyArrayList))
                    {
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                            "A problem occurred recording the event.",
                            "The former long string could not be written to the long string table.",
                            "Please tell your Serf administrator about this.", "",
                            userHash,responseBodyArrayList);
                        return;
                    }
                    sItemFailedLink = "~~file~~Exam" + sInsertModuleID + "Section" + iSectionIDToGet + "Type3.txt";
                }
                //***************************************************************
                // Store the passed link into this item's back section of the 
                // module text SQL table.
                sItemPassedLink = ConvertCriticalCharsToHtmlHexCodes(sItemPassedLink);
                // Passed link: the same handling under text type 4; this is the last text settled
                // before the row is rewritten.
                if (sItemPassedLink.Length > 96)
                {
                    DeleteLongStringFromLongStringsTable(c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 4, -1,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash,responseBodyArrayList);
                    if (!PutStringIntoLongStringsTable(sItemPassedLink, c.MODULESTRINGS,
                        iModuleID, Convert.ToInt32(sValueAt19), 4,
                        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "",
                        userHash,responseBodyArrayList))
                    {
                        AppendHtmlTotalFeedbackMessage("Store a Long String",
                            "A problem occurred recording the event.",
                            "The former long string could not be written to the long string table.",
                            "Please tell your Serf administrator about this.", "",
                            userHash,responseBodyArrayList);
                        return;
                    }
                    sItemPassedLink = "~~file~~Exam" + sInsertModuleID + "Section" + iSectionIDToGet + "Type4.txt";
                }
                //***************************************************************
                // Now, convert potential problem string and numeric cast 
                // fields to appropriate defaults before connecting to our 
                // MySql database.
                if ((sWeight.Trim().CompareTo("") == 0) || (sWeight.CompareTo("0") == 0))
                {
                    // Items default to weight 1 when the weight is blank or "0", unlike events,
                    // which store a blank weight as 0.
                    sWeight = "1";
                }
                int iTimeMax = 0;
                // The three parts become one limit in seconds: 1 hour, 30 minutes and 15 seconds
                // give 3600+1800+15 = 5415, and a missing field counts as 0 through
                // Convert.ToInt32.
                int iHours = Convert.ToInt32(sItemHours);
                int iMinutes = Convert.ToInt32(sItemMinutes);
                int iSeconds = Convert.ToInt32(sItemSeconds);
                iTimeMax = iHours * 3600 + iMinutes * 60 + iSeconds;
                //***************************************************************
                // Now, connect to our MySql database and insert the record back 
                // into our database.
                string sTempTitle = ConvertCriticalCharsToHtmlHexCodes(sEventTitle);
                // Titles longer than 252 converted characters are cut to 252, so a 300-character
                // title becomes 252 and shorter ones stay as they are.
                if (sTempTitle.Length > 251)
                {
                    sTempTitle = sTempTitle.Substring(0, 252);
                }
                if ((sWeight.Trim().CompareTo("") == 0) || (sWeight.CompareTo("0") == 0))
                {
                    sWeight = "1";
                }
                //***************************************************************
                // Now, connect to our MySql database and delete the item record 
                // that is being changed.
                String sCmd = "delete from Modules where ModuleID = " + ToSqlNumber(sInsertModuleID) +
                    " and Section = " + ToSqlNumber(sValueAt19);
                // The item row for this section is deleted and reinserted under the same module
                // and section numbers, so the item keeps its place in the module.
                iNumRows = SubmitSQLExecuteNonQuery(sCmd, userHash);
                // Uses the same 27-position order as the event insert, with the item texts in the
                // foreward, afterward, failed link and passed link slots and the pool ID in the
                // unique slot. Six zeros come before the time limit, and reviewing is 0.
                sCmd = "insert into Modules values (" + ToSqlNumber(sInsertModuleID) + ", " + ToSqlNumber(sValueAt19) + ", " +
                    ToSqlNumber(sWeight) + ", " + iItemID + ", '" + ConvertCriticalCharsToHtmlHexCodes(sTempTitle) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sItemForeward) + "', '" +
                    ConvertCriticalCharsToHtmlHexCodes(sItemAfterward) + "', " + ToSqlNumber(sItemUnique) + ", " +
                    ToSqlNumber(sItemGeneration) + ", " + ToSqlNumber(sItemLength) + ", " + ToSqlNumber(sItemCompetency) + ", " +
                    ToSqlNumber(sItemCriterion) + ", " + ToSqlNumber(sItemOrigin) + ", " + ToSqlNumber(sItemScoring) + ", " +
                    ToSqlNumber(sItemFeedbackMode) + ", 0, 0, 0, 0, 0, 0, " + iTimeMax + ", '" +
                    ConvertCriticalCharsToHtmlHexCodes(sItemFailedLink) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sItemPassedLink) + "', 0, " +
                    ToSqlNumber(sItemSkippingAllowed) + ", " + ToSqlNumber(sItemChangingAllowed) + ")";
                iNumRows = SubmitSQLExecuteNonQuery(sCmd, userHash);
                // A zero row count means the insert did not take; the user is told and the cache
                // invalidation and return to the editor are skipped.
                if (iNumRows == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Item Not Inserted",
                        "The sql command to insert the section failed.",
                        "Please report this problem to your Serf system staff.", "", "",
                        userHash,responseBodyArrayList);
                    return;
                }
            }            
            //***************************************************************
            // Before returning back to the module editing screen, invalidate 
            // this module, so it will be recached from the database the next 
            // time it is needed.
            Exam objExam = new Exam();
            // Both section types end here; the module ID is parsed again so the event path, which
            // never set it, gets it as well.
            iModuleID = Convert.ToInt32(sInsertModuleID);
            // The cached copy of the module is dropped so the next read loads the rewritten rows,
            // and editModule then redraws the editing screen with the same event, module and
            // syllabus IDs.
            objExam.invalidateCachedModuleHash(iModuleID, userHash,responseBodyArrayList);
            //***************************************************************
            // Finally, call the method to go back to the module editing screen.
            editModule(sEventID, sInsertModuleID, sSyllabusID, 
                userHash,responseBodyArrayList);
        }
        //****************************************************************************************************
        // This method returns a request value for use as a number in an sql command, or an empty
        // string when the value is not a number.
        private static string ToSqlNumber(string sValue)
        {
            // A missing request value gives an empty string rather than a null inside the SQL
            // text.
            if (sValue == null)
            {
                return "";
            }
            // The value comes back unchanged when it is an optional minus sign, digits and an
            // optional decimal part, with optional surrounding whitespace; anything else gives "".
            // So " 12 " and "-3.5" pass, while "1e3", "12;" and "" give "".
            return Regex.IsMatch(sValue, @"^\s*-?\d+(\.\d+)?\s*$") ? sValue : "";
        }
        //****************************************************************************************************
        // This method displays the two-positions for a single HTML table row.
        public void displayHtmlLeftRightElementInfo(string sHeading, string sText,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColor2 = (string)userHash["FillColor2"];
            string sColor1 = (string)userHash["FillColor1"];
            // The row has two cells: the heading in the element_info_column_1 style and the text
            // in the element_info_column_2 style.
            BeginHtmlTableRow(responseBodyArrayList);
            //***************************************************************************
            BeginHtmlColumnWithStyle("element_info_column_1",
                userHash, responseBodyArrayList);
            AppendHtmlText("", c.COL1TEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            //***************************************************************************
            BeginHtmlColumnWithStyle("element_info_column_2", 
                userHash,responseBodyArrayList);
            // A "~~file~~" text has its 8-character marker stripped and the formatted remainder
            // passed to AppendHtmlLongString. Inline text is formatted and has Serf special codes
            // replaced, and an empty inline text leaves the second cell empty.
            if (sText.StartsWith("~~file~~"))
            {
                AppendHtmlLongString(FormatAsciiForHtmlAppearance(sText.Substring(8), 
                    true, true), true, c.SCREENTEXTCOLOR,
                    userHash,responseBodyArrayList);
            }
            else
            {
                if (!sText.Equals(""))
                {
                    sText = FormatAsciiForHtmlAppearance(sText, true, true);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                        ReplaceSerfSpecialCodesInText(sText, userHash,responseBodyArrayList),
                        false, responseBodyArrayList);
                }
            }
            ConcludeHtmlTableCell(responseBodyArrayList);
            //***************************************************************************
            ConcludeHtmlTableRow(responseBodyArrayList);
        }
        //****************************************************************************************************
        // This method displays the HTML Insert, Edit... controls to a browser.
        public void appendHtmlEditItemControls(int iItemID, int iPosition, string sEventID, 
            string sReturnToSyllabusID, string sReturnToPoolID, string sReturnToPoolPosition, 
            string sReturnToModuleID, string sReturnToPosition,string sIPAddress,string sCommand,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Blank return fields become "0" so every link below keeps all eight dot-separated
            // fields; item 55, position 2, event 9, syllabus 7 and the rest blank gives
            // "InsertElement55.2.9.7.0.0.0.0". The syllabus field is not defaulted this way.
            if (sReturnToPoolID.Trim().CompareTo("") == 0)
            {
                sReturnToPoolID = "0";
            }
            if (sReturnToPoolPosition.Trim().CompareTo("") == 0)
            {
                sReturnToPoolPosition = "0";
            }
            if (sReturnToModuleID.Trim().CompareTo("") == 0)
            {
                sReturnToModuleID = "0";
            }
            if (sReturnToPosition.Trim().CompareTo("") == 0)
            {
                sReturnToPosition = "0";
            }
            // Each action link is the given address, "/Default.aspx?", the action name and the
            // same dot-joined field list, and the links are separated by "|" text.
            string sCommandFull = sIPAddress + "/Default.aspx?InsertElement" + iItemID +
                "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                sReturnToPosition;
            AppendHtmlHypertextAnchor("Insert", sCommandFull,false,userHash,responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false,responseBodyArrayList);
            sCommandFull = sIPAddress + "/Default.aspx?EditElement" + iItemID +
                "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                sReturnToPosition;
            AppendHtmlHypertextAnchor("Edit", sCommandFull,false,userHash,responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false,responseBodyArrayList);
            sCommandFull = sIPAddress + "/Default.aspx?MoveElement" + iItemID +
                "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                sReturnToPosition;
            AppendHtmlHypertextAnchor("Move", sCommandFull,false,userHash,responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
            // Delete adds one more field, a value from c, and ends with "#bookmark"; Paste below
            // is built the same way with its own c value.
            sCommandFull = sIPAddress + "/Default.aspx?DeleteElement" + iItemID +
                "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                sReturnToPosition + "." + c.iUniqueUrlCreatorDeleteElement + "#bookmark";
            AppendHtmlHypertextAnchor("Delete", sCommandFull,false,userHash,responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false,responseBodyArrayList);
            sCommandFull = sIPAddress + "/Default.aspx?CopyElement" + iItemID +
                "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                sReturnToPosition;
            AppendHtmlHypertextAnchor("Copy", sCommandFull,false,userHash,responseBodyArrayList);
            // ItemCopyItemID must be in userHash as an int, since it is unboxed directly; the
            // Paste link and its separator appear only when it is above 0.
            int iItemCopyItemID = (int)userHash["ItemCopyItemID"];
            if (iItemCopyItemID > 0)
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false, responseBodyArrayList);
                sCommandFull = sIPAddress + "/Default.aspx?PasteElement" + iItemID +
                    "." + iPosition + "." + sEventID + "." + sReturnToSyllabusID + "." +
                    sReturnToPoolID + "." + sReturnToPoolPosition + "." + sReturnToModuleID + "." +
                    sReturnToPosition + "." + c.iUniqueUrlCreatorPasteElement + "#bookmark";
                AppendHtmlHypertextAnchor("Paste", sCommandFull, false,userHash,responseBodyArrayList);
            }
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "|", false,responseBodyArrayList);
            // Preview uses c.sMyIPAddress instead of the passed address, repeats the given command
            // and appends "#preview".
            sCommandFull = c.sMyIPAddress + "/Default.aspx?" + sCommand + "#preview";
            AppendHtmlHypertextAnchor("Preview", sCommandFull, false,userHash,responseBodyArrayList);
        }
    }
}
