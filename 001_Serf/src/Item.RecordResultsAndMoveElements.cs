using System;
using System.Collections;

namespace Serf
{
// --------------------------------------------------------------------------------
// Item Class
//
// Here are public methods in the Item class (which is not static):
//
// -----------------------------------------------
// public bool recordItemResults(int iRecordMode, int iPurpose, int intUserID,
//        string sItemID, int iParameter, int iModuleID, int iSection, int iPoolID,
//        int iPosition, int intCourseID, int intSyllabusID, string sEventID,
//        int iRetry, int iRound, string sResponse, int iItemResult,
//        string sUserComment, long longCurrentDateTime,
//        Hashtable userHash, ArrayList responseBodyArrayList)
// -----------------------------------------------
// public void deleteElement(Hashtable userHash, ArrayList responseBodyArrayList)
// -----------------------------------------------
// public void deleteElementFromTestItem(string sItemID, string sPosition,
//        string sEventID, string sReturnToSyllabusID, string sPoolID,
//        string sPoolPosition, string sModuleID, string sSyllabusPosition,
//        Hashtable userHash, ArrayList responseBodyArrayList)
// -----------------------------------------------
// public void movePoolItem(Hashtable userHash, ArrayList responseBodyArrayList)
// -----------------------------------------------
// public void moveElement(Hashtable userHash, ArrayList responseBodyArrayList)
// -----------------------------------------------
// public void displayMoveElementForm(Hashtable userHash,
//        ArrayList responseBodyArrayList)
// -----------------------------------------------
//-----------------------------------------------------------------------------

// --------------------------------------------------------------------------------
// Item
// --------------------------------------------------------------------------------
public partial class Item : Utility
{
// --------------------------------------------------------------------------------
// recordItemResults (public)
// --------------------------------------------------------------------------------
public bool recordItemResults(int iRecordMode, int iPurpose, int intUserID,
    string sItemID, int iParameter, int iModuleID, int iSection, int iPoolID,
    int iPosition, int intCourseID, int intSyllabusID, string sEventID,
    int iRetry, int iRound, string sResponse, int iItemResult,
    string sUserComment, long longCurrentDateTime,
    Hashtable userHash, ArrayList responseBodyArrayList)
{
    // If an exam, strand, survey or diagnostic item has already been answered
    // (outside the review phase of the module), the answer is not recorded again.
    // Unless the item has category 18, a notice that it was answered already
    // is displayed.
    //
    // If the parameter iRecordMode is set to c.UPDATE_RECORD, the DateTime
    // from the earlier record is used for the new record.
    // Otherwise the date and time are updated.

    int iExistingModulePhase = (int) userHash["ModulePhase"];

    // Returns true when the answer is recorded or was already on record. Returns false after
    // appending an error message to responseBodyArrayList.
    string sItemText = "";
    string sSql = "";
    int iRowCount = 0;

    JavaDate dt = new JavaDate();
    long longJavaDateTime = dt.getTime();

    // A blank EventID becomes 0, so the conversion below has a number to parse and the SQL gets a
    // numeric literal.
    if(sEventID.Trim().CompareTo("") == 0) sEventID = "0";

    // Round-tripping through int means a non-numeric ID throws here, before any SQL is built. It
    // also means a value such as " 07" is sent to SQL as "7".
    int iItemID = System.Convert.ToInt32(sItemID);
    int iSomeEventID = System.Convert.ToInt32(sEventID);
    sItemID = iItemID.ToString();
    sEventID = iSomeEventID.ToString();

    string sItemResultsDateTime = "";

    sSql = "Select DateTime" +
           " from ItemResults where UserID = " + intUserID + " and ModuleID = "
           + iModuleID + " and EventID = " + sEventID +
           " and ItemID = " + sItemID + " and Section = " + iSection
           + " and PoolID = " + iPoolID +
           " and Position = " + iPosition +
           " and SyllabusID = " + intSyllabusID +
           " and CourseID = " + intCourseID +
           " and Retry = " + iRetry +
           " and Round = " + iRound +
           " and ParameterID = " + iParameter;
    System.Data.SqlClient.SqlDataReader dr =
        SubmitSqlExecuteReader(sSql, true, userHash);
    if (dr != null)
    {
        // If several rows match, the last one read supplies the DateTime. An empty value
        // afterwards means no earlier answer exists.
        while(dr.Read())
        {
            sItemResultsDateTime = (string) dr["DateTime"];
            if(sItemResultsDateTime != null) sItemResultsDateTime = sItemResultsDateTime.Trim();
            else  sItemResultsDateTime = "";
        }
        dr.Close();
    }

    // For these purposes an answer already on record ends the call with true, so the caller
    // continues without an error and nothing below runs. In the review phase the earlier answer is
    // replaced instead.
    if (iPurpose == c.DISPLAYforEXAM ||
        iPurpose == c.DISPLAYforSTRAND ||
        iPurpose == c.DISPLAYforSURVEY ||
        iPurpose == c.DISPLAYforDIAGNOSTIC)
    {
        if(iExistingModulePhase != c.MODULE_PHASE_REVIEW_SECTION &&
           sItemResultsDateTime.Length > 0)
        {
            int iItemCategory = GetItemCategory(sItemID, userHash);
            // Category 18 items return without any notice.
            if(iItemCategory != 18)
            {
                AppendHtmlBreak(responseBodyArrayList);
                if(iPurpose == c.DISPLAYforSTRAND)
                {
                    sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemAnsweredAlreadyStrand, userHash, responseBodyArrayList);
                }
                else if(iPurpose == c.DISPLAYforSURVEY)
                {
                    sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemAnsweredAlreadySurvey, userHash, responseBodyArrayList);
                }
                else if(iPurpose == c.DISPLAYforDIAGNOSTIC)
                {
                    sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemAnsweredAlreadyDiagnostic, userHash, responseBodyArrayList);
                }
                else
                {
                    sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemAnsweredAlreadyExam, userHash, responseBodyArrayList);
                }

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sItemText, true,
                    responseBodyArrayList);
            }
            return true;
        }
    }

    bool bTryToDeleteCommentStateRecord = false;

    sSql = "delete from ItemResults where UserID = " + intUserID +
           " and ModuleID = " + iModuleID + " and EventID = " + sEventID +
           " and ItemID = " + sItemID + " and Section = " + iSection +
           " and PoolID = " + iPoolID + " and Position = " + iPosition +
           " and SyllabusID = " + intSyllabusID +
           " and CourseID = " + intCourseID +
           " and Round = " + iRound +
           " and ParameterID = 25 and Retry = " + iRetry;
    iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);

    // This delete has no ParameterID condition, so it removes the rows of every parameter at this
    // position, retry and round. Its row count alone sets bTryToDeleteCommentStateRecord.
    sSql = "delete from ItemResults where UserID = " + intUserID +
           " and ModuleID = " + iModuleID + " and EventID = " + sEventID +
           " and ItemID = " + sItemID + " and Section = " + iSection +
           " and PoolID = " + iPoolID + " and Position = " + iPosition +
           " and SyllabusID = " + intSyllabusID +
           " and CourseID = " + intCourseID +
           " and Round = " + iRound +
           " and Retry = " + iRetry;
    iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);

    if(iRowCount > 0) bTryToDeleteCommentStateRecord = true;

    string sDateTimeRecorded = sItemResultsDateTime;

    // In UPDATE_RECORD mode the earlier DateTime is kept. With no earlier row that value is the
    // empty string, and it is written as such.
    if(iRecordMode != c.UPDATE_RECORD) sDateTimeRecorded = longJavaDateTime.ToString();

    int iSomeParameter = iParameter;
    int iSomeModuleID = iModuleID;
    int iSomeSection = iSection;
    int iSomePoolID = iPoolID;
    int iSomePosition = iPosition;
    int iSomeRetry = iRetry;
    int iSomeRound = iRound;

    // From here on, any earlier row and its long string are gone. A later return of false
    // therefore leaves no result recorded for this position.
    DeleteLongStringFromLongStringsTable(c.ITEMRESULTSTRINGS, iItemID,
        iSomeParameter, intUserID, iSomeModuleID,
        iSomeSection, iSomePoolID, iSomePosition,  iSomeRetry,
        iSomeRound, intCourseID, intSyllabusID, iSomeEventID,
        1, "", "", userHash, responseBodyArrayList);

    // Characters are converted before the check, so the text that is verified is the text that is
    // stored.
    sResponse = ConvertCriticalCharsToHtmlHexCodes(sResponse);

    string sVerifyHtmlProblem = VerifyHtmlInString(sResponse, userHash, responseBodyArrayList);
    if(sVerifyHtmlProblem != null)
    {
        sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemNotRecordedHeading, userHash, responseBodyArrayList);
        AppendHtmlHeading(sItemText, true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

        sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemNotRecordedPrelude, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sItemText, true, responseBodyArrayList);

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sVerifyHtmlProblem, true, responseBodyArrayList);

        sItemText = GetTranslatedOrDefaultText(c.TRANS_ItemNotRecordedPostlude, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sItemText, true, responseBodyArrayList);

        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        return false;
    }

    // Responses longer than 252 characters go to the long strings table, and the row stores a
    // reference name built from the full key instead.
    if (sResponse.Length > 252)
    {
        bool bWorkedChoice = PutStringIntoLongStringsTable(
            sResponse, c.ITEMRESULTSTRINGS, iItemID, iSomeParameter,
            intUserID, iSomeModuleID, iSomeSection, iSomePoolID,
            iSomePosition, iSomeRetry, iSomeRound, intCourseID,
            intSyllabusID, iSomeEventID, 1, "", "",
            userHash, responseBodyArrayList);

        if(!bWorkedChoice)
        {
            AppendHtmlTotalFeedbackMessage("Record an Answer",
                "A problem occurred recording the answer.",
                "The former long string could not be written to the long string table.",
                "Please tell your Serf administrator about this.", "",
                userHash, responseBodyArrayList);
            return false;
        }

        // Example: item 5, parameter 0, user 7, module 2, section 1, pool 3, position 4, retry 0,
        // round 1, course 9, syllabus 11 and event 0 give
        // "~~file~~ItemResult5.0.7.2.1.3.4.0.1.9.11.0Type1.txt". There is no dot between the event
        // and "Type1".
        sResponse = "~~file~~ItemResult" +
            iItemID + "." +
            iSomeParameter + "." +
            intUserID + "." +
            iSomeModuleID + "." +
            iSomeSection + "." +
            iSomePoolID + "." +
            iSomePosition + "." +
            iSomeRetry + "." +
            iSomeRound + "." +
            intCourseID + "." +
            intSyllabusID + "." +
            iSomeEventID + "Type1.txt";
    }

    // Single quotes are doubled because these values go inside quoted SQL literals. A null comment
    // is stored as empty.
    string sSqlResponse = sResponse.Replace("'", "''");
    string sSqlUserComment = (sUserComment ?? "").Replace("'", "''");

    // No column list is given, so this value order must match the column order of ItemResults.
    sSql = "insert into ItemResults values (" + intUserID + ", " + sItemID +
        ", " + iParameter + ", " + iModuleID + ", " + iSection + ", " + iPoolID +
        ", " + iPosition + ", " + intCourseID + ", " + intSyllabusID + ", " + sEventID +
        ", " + iRetry + ", " + iRound + ", '" + sSqlResponse + "', " + iItemResult +
        ", " + iPurpose + ", '" + sDateTimeRecorded + "', '" + sSqlUserComment + "')";
    iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);

    if(iRowCount == 0)
    {
        AppendHtmlHeading("Results Not Recorded", true, false, 2, userHash, responseBodyArrayList);
        BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "The sql command to record the results in the ItemResults table failed.",
            true, responseBodyArrayList);
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "Please inform your Serf system staff of this problem.",
            true, responseBodyArrayList);
        ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

        return false;
    }

    if (iPurpose == c.DISPLAYforSYLLABUS)
    {
        string sScore = "" + iItemResult;

        // For a syllabus, each event keeps a single Records row. The old row is deleted, ignoring
        // its count, and a new one is written with the current time, the item result as score, and
        // the response text or its long-string reference.
        sSql = "delete from Records where UserID = " + intUserID + " and CourseID = " + intCourseID +
               " and SyllabusID = " + intSyllabusID + " and EventID = " + sEventID;
        iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);

        sSql = "insert into Records values (" + intCourseID + ", " + intUserID + ", " +
            intSyllabusID + ", " + sEventID.ToString() + ", '" + longJavaDateTime.ToString() +
            "', '" + sScore + "', null, 1, 3, 0, '" + sSqlResponse + "', '')";
        iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);
        if(iRowCount == 0)
        {
            AppendHtmlHeading("Results Not Recorded", true, false, 2, userHash,
                responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "The sql command to record the results in the Records table failed.",
                true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Please inform your Serf system staff of this problem.",
                true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            return false;
        }
    }

    // Only exam and change purposes keep running totals. These are held in userHash and mirrored
    // to modulestatus.
    if (iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforCHANGE)
    {
        Exam eEx = new Exam();

        int iModuleCombinedWeights = 0;
        int iModuleCombinedPoints = 0;

        if(userHash.Contains("ModuleCombinedWeights"))
        {
            iModuleCombinedWeights = (int) userHash["ModuleCombinedWeights"];
        }
        if(userHash.Contains("ModuleCombinedPoints"))
        {
            iModuleCombinedPoints = (int) userHash["ModuleCombinedPoints"];
        }

        // When an earlier result was deleted, both totals become -999. The check below skips the
        // addition whenever either total is -999, and the value is written back afterwards. So
        // once set, the sentinel persists in userHash and modulestatus for later calls.
        if(bTryToDeleteCommentStateRecord)
        {
            iModuleCombinedPoints = -999;
            iModuleCombinedWeights = -999;
        }

        if(iModuleCombinedPoints != -999 && iModuleCombinedWeights != -999)
        {
            // Points are never negative, parameter 26 earns none, and parameter 29 carries no
            // weight. Example: a result of 3 with weight 2 adds 6 points and 2 weights.
            int iItemPoints = iItemResult;
            if(iItemPoints < 0) iItemPoints = 0;
            if(iParameter == 26) iItemPoints = 0;
            int iItemWeight = 0;
            sSql = "Select Weight from Pools where" +
              " PoolID = " + iPoolID + " and Position = " + iPosition
              + " and ItemID = " + iItemID;
            dr = SubmitSqlExecuteReader(sSql, true, userHash);
            if (dr != null)
            {
                // Without a Pools row the weight stays 0, and the totals are unchanged.
                if (dr.Read()) iItemWeight = (int) dr["Weight"];
                dr.Close();
            }

            if(iParameter == 29) iItemWeight = 0;   // This test item element is a phantom,
                                                    // so it goes with Weight 0.

            iModuleCombinedPoints += iItemPoints * iItemWeight;
            iModuleCombinedWeights += iItemWeight;
        }

        // Hashtable.Add throws on an existing key, so the old entry is removed first. Remove on a
        // missing key does nothing.
        userHash.Remove("ModuleCombinedPoints");
        userHash.Add("ModuleCombinedPoints", iModuleCombinedPoints);
        userHash.Remove("ModuleCombinedWeights");
        userHash.Add("ModuleCombinedWeights", iModuleCombinedWeights);

        // Every modulestatus row of this user and course gets the totals. If no such row exists,
        // the count is 0 and the call fails.
        sSql = "update modulestatus set CombinedPoints = " + iModuleCombinedPoints +
          ", CombinedWeights = " + iModuleCombinedWeights + " where UserID = " + intUserID +
          " and CourseID = " + intCourseID;
        iRowCount = SubmitSQLExecuteNonQuery(sSql, userHash);
        if(iRowCount == 0)
        {
            AppendHtmlTotalFeedbackMessage("Combined Points Failed To Record",
                "The section cannot continue because of an sql problem updating the module status.",
                "Please tell your Serf administrator about this problem.", "", "",
                userHash, responseBodyArrayList);
            return false;
        }
    }
    return true;
}

// --------------------------------------------------------------------------------
// deleteElement (public)
//
// This asks the syllabus to delete a module element from one of the test items.
// --------------------------------------------------------------------------------
public void deleteElement(Hashtable userHash, ArrayList responseBodyArrayList)
{
    string sCommand = (string) userHash["Command"];

    int iNext = sCommand.IndexOf(".");
    // Command holds a 13-character prefix, then ItemID, Position, EventID, SyllabusID, PoolID,
    // PoolPosition, ModuleID and SyllabusPosition, each ended by a dot. Example tail:
    // "12.3.0.5.7.2.4.1.". A missing dot makes IndexOf return -1, and Substring then throws.
    string sItemID = "" + sCommand.Substring(13, iNext - 13);
    int iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPosition = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sEventID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sReturnToSyllabusID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPoolID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPoolPosition = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sModuleID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sSyllabusPosition = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));

    // Count this script run as a unique url creator.

    c.iUniqueUrlCreatorDeleteElement++;

    Syllabus s = new Syllabus();
    // Parsing comes first, but nothing is changed before the edit right is confirmed.
    if(s.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false) return;

    // Delete the item element.
    deleteElementFromTestItem(sItemID, sPosition, sEventID, sReturnToSyllabusID,
                              sPoolID, sPoolPosition, sModuleID,
                              sSyllabusPosition, userHash, responseBodyArrayList);

    // Call editItem again to display the modified test item.

    editItem(sEventID, sItemID, sPosition, sReturnToSyllabusID, sPoolID,
             sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
}

// --------------------------------------------------------------------------------
// deleteElementFromTestItem (public)
//
// This receives the following arguments:
//
//       string sItemID
//             This tells which test item we want to delete an element from.
//       string sPosition
//             This tells which element we want to delete, with regard to its sequential
//             position in the module.
//       string sEventID
//             This just gets passed along.
//       string sReturnToSyllabusID
//             This just gets passed along.
//       string sPoolID
//             This just gets passed along.
//       string sPoolPosition
//             This just gets passed along.
//       string sModuleID
//             This just gets passed along.
//       string sSyllabusPosition
//             This just gets passed along.
//       Hashtable userHash
//             This is the usual Hashtable for receiving standard information
//             from the presentation layer.
//       ArrayList responseBodyArrayList
//             This is the usual ArrayList that sends things back to the
//             presentation layer.
//
// Delete the element at sPosition of the test item from the table Items.

// If it is a "~~file~~" element, delete the LongStrings entries for the
// corresponding text elements.

// Then renumber the positions of the remaining elements, because we remain
// in sequence.
// --------------------------------------------------------------------------------
public void deleteElementFromTestItem(string sItemID, string sPosition,
    string sEventID, string sReturnToSyllabusID, string sPoolID,
    string sPoolPosition, string sModuleID, string sSyllabusPosition,
    Hashtable userHash, ArrayList responseBodyArrayList)
{
    // Delete the element at sPosition of the test item from the table Items.

    // If it is a "~~file~~" element, delete the LongStrings entries for the
    // corresponding text elements.

    // Then renumber the positions of the remaining elements.

    bool bFoundIt = false;

    int iCheckItemID = 0;
    int iCheckPosition = 0;
    // Both keys are placed straight into the SQL text, so the read runs only when both are
    // integers. Otherwise bFoundIt stays false and no row or long string is deleted.
    bool bNumericKeys = int.TryParse(sItemID, out iCheckItemID) &&
        int.TryParse(sPosition, out iCheckPosition);

    string sDisplayTime = "";
    string sFeedback = "";
    string sWrongback = "";
    string sSql = "Select Text, Feedback, Wrongback from Items where ItemID = "
        + sItemID + " and Position = " + sPosition;
    System.Data.SqlClient.SqlDataReader dr = null;
    if (bNumericKeys) dr = SubmitSqlExecuteReader(sSql, true, userHash);
    if (dr != null)
    {
        if (dr.Read())
        {
            bFoundIt = true;
            sDisplayTime = (string)dr["Text"];
            if (sDisplayTime != null) sDisplayTime = sDisplayTime.Trim();
            else sDisplayTime = "";
            sFeedback = (string)dr["Feedback"];
            if (sFeedback != null) sFeedback = sFeedback.Trim();
            else sFeedback = "";
            sWrongback = (string)dr["Wrongback"];
            if (sWrongback != null) sWrongback = sWrongback.Trim();
            else sWrongback = "";
        }
        dr.Close();
    }

    if (bFoundIt)
    {
        sSql = "delete from Items where ItemID = " + sItemID + " and Position = " + sPosition;
        SubmitSQLExecuteNonQuery(sSql, userHash);

        int iPosition = System.Convert.ToInt32(sPosition);
        int iItemID = System.Convert.ToInt32(sItemID);
        // The long-string parts are numbered 1 for Text, 2 for Feedback and 3 for Wrongback. The
        // -1 values fill the remaining key fields.
        if(sDisplayTime.StartsWith("~~file~~"))
        {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition,
                1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash,
                responseBodyArrayList);
        }
        if(sFeedback.StartsWith("~~file~~"))
        {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition,
                2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash,
                responseBodyArrayList);
        }
        if(sWrongback.StartsWith("~~file~~"))
        {
            DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, iItemID, iPosition,
                3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash,
                responseBodyArrayList);
        }
    }

    // Renumbering runs even when no row was found, so positions are closed up after every call.
    // The move methods rely on this when they delete the same position repeatedly.
    renumberPositionsForTestItem(sItemID, userHash, responseBodyArrayList);
    renumberPositionValuesOfDiagnosticElements (sItemID, sPosition, -1,
        userHash, responseBodyArrayList);
}

// --------------------------------------------------------------------------------
// movePoolItem (public)
//
// This is the starting step of the sequence we go through when we choose the
// command to move a test item.
//
// This asks the syllabus to move a test item to a new position in the
// order of items for the pool.
// --------------------------------------------------------------------------------
public void movePoolItem(Hashtable userHash, ArrayList responseBodyArrayList)
{
    // This script sees what the slot and block assignments were when the form
    // was displayed and compares them with what is in the form now.

    // In any case, if there are no changes, it backs out without moving anything.

    // If there are changes in the slot assignment, it implements them
    // by taking out the item and reinserting it (with deleteItemFromPool and
    // insertItemIntoPool. (The middle items shift to keep things sequential.)

    // At the end, it calls editPool, which displays the modified pool.

    System.Web.HttpRequest req = (System.Web.HttpRequest) userHash["HttpRequest"];
    string sSlot = req["Slot"];
    string sBlock = req["Block"];
    string sItemID = req["ItemID"];
    string sPosition = req["Position"];
    string sEventID = req["EventID"];
    string sReturnToSyllabusID = req["SyllabusID"];
    string sPoolID = req["PoolID"];
    string sPoolPosition = req["PoolPosition"];
    string sModuleID = req["ModuleID"];
    string sSyllabusPosition = req["SyllabusPosition"];

    if(sItemID == null || sItemID.ToString().CompareTo("") == 0
        || sPosition == null || sPosition.ToString().CompareTo("") == 0
        || sSlot == null || sSlot.ToString().CompareTo("") == 0
        || sBlock == null || sBlock.ToString().CompareTo("") == 0)
    {
        AppendHtmlTotalFeedbackMessage("Element Not Moved",
            "The element was not moved because needed info was missing.",
            "", "", "", userHash, responseBodyArrayList);
        return;
    }

    Syllabus s = new Syllabus();
    if(s.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false) return;

    // Slot equal to Position means moving in front of itself, so nothing changes. The comparison
    // is on the strings as sent by the form.
    if (sSlot.CompareTo(sPosition) == 0)
    {
        // No change was made to the slot number. Redisplay the chart and return.

        editPool(sPoolID, sPoolPosition, sModuleID, sSyllabusPosition,
            sEventID, sReturnToSyllabusID, userHash, responseBodyArrayList);
        return;
    }

    // Convert strings to integers to prepare for calculations and such.

    int iPosition = System.Convert.ToInt32(sPosition);
    int iBlock = System.Convert.ToInt32(sBlock);
    int iSlot = System.Convert.ToInt32(sSlot);

    // Gather the info we need about the pool order into parallel ArrayLists.

    ArrayList sItemIDArrayList = new ArrayList();
    ArrayList sTargetSlotArrayList = new ArrayList();
    ArrayList sSubModuleArrayList = new ArrayList();
    ArrayList sWeightArrayList = new ArrayList();

    collectPoolEntriesIntoArrayLists(sPoolID, sItemIDArrayList,
        sTargetSlotArrayList, sSubModuleArrayList, sWeightArrayList,
        userHash, responseBodyArrayList);

    int iItemID = -1;
    int iTargetSlot = -1;
    int iNumber = -1;
    int iWeight = -1;

    int i = 0;
    int j = 0;

    // We insert the block of items that starts at iPosition in front of iSlot,
    // and then take out the original entries.

    for(j = 0; j <= iBlock - iPosition; ++j)
    {
        // Positions are 1-based and the lists are 0-based, hence the minus one.
        i = iPosition - 1 + j;
        iItemID = (int) sItemIDArrayList[i];
        iTargetSlot = (int) sTargetSlotArrayList[i];
        iNumber = (int) sSubModuleArrayList[i];
        iWeight = (int) sWeightArrayList[i];

        string sTargetSlot = "" + iTargetSlot;
        string sWeight = "" + iWeight;
        sPosition = "" + (iSlot + j - 1);

        int iModuleNum = 0;
        int iNumRemainder = 0;
        int iCarryMod = iNumber;
        // This splits iNumber into whole sixties and a remainder. Example: 125 gives module 2 and
        // remainder 5; any value under 60 gives module 0.
        while(iCarryMod >= 60)
        {
            iModuleNum += 1;
            iCarryMod -= 60;
        }
        iNumRemainder = iCarryMod;
        string sModule = "" + iModuleNum;
        string sNumRemainder = "" + iNumRemainder;

        sItemID = "" + iItemID;
        insertItemIntoPool(sItemID, sTargetSlot, sModule,
            sNumRemainder, sWeight, sPosition, sPoolID, sModuleID,
            sSyllabusPosition, sEventID, sReturnToSyllabusID,
            userHash, responseBodyArrayList);
    }

    // The originals are deleted only after every copy is inserted. When moving down (iPosition <
    // iSlot), the originals still start at iPosition, and each delete brings the next one there.
    // Otherwise the copies pushed them down by the block size, which is what j holds after the
    // first loop.
    for(int k = 0; k <= iBlock - iPosition; ++k)
    {
        if(iPosition < iSlot) sPosition = "" + iPosition;
        else sPosition = "" + (iPosition + j);
        deleteItemFromPool(sPoolID, sPosition, sModuleID, sSyllabusPosition,
                           sEventID, sReturnToSyllabusID, userHash, responseBodyArrayList);
    }

    // Edit and display the modified pool.

    sPosition = "" + (iSlot - 1);
    // The pool is redisplayed at iSlot - 1, not at the PoolPosition that was passed in.
    editPool(sPoolID, sPosition, sModuleID, sSyllabusPosition, sEventID,
             sReturnToSyllabusID, userHash, responseBodyArrayList);
}

// --------------------------------------------------------------------------------
// moveElement (public)
//
// This asks the syllabus to move a module element from one position to another
// in one of the test items.
// --------------------------------------------------------------------------------
public void moveElement(Hashtable userHash, ArrayList responseBodyArrayList)
{
    // This script sees what the slot and block assignments were when the form
    // was displayed and compares them with what is in the form now.

    // In any case, if there are no changes, it backs out without moving anything.

    // If there are changes in the slot assignment, it implements them
    // by taking out the element and reinserting it (with deleteElementFromTestItem
    // and the core of insertElement.) (The middle elements shift to keep the
    // order in sequence.)

    // At the end, it calls editItem, which displays the modified test item.

    System.Web.HttpRequest req = (System.Web.HttpRequest) userHash["HttpRequest"];
    string sSlot = req["Slot"];
    string sBlock = req["Block"];
    string sItemID = req["ItemID"];
    string sPosition = req["Position"];
    string sEventID = req["EventID"];
    string sReturnToSyllabusID = req["SyllabusID"];
    string sPoolID = req["PoolID"];
    string sPoolPosition = req["PoolPosition"];
    string sModuleID = req["ModuleID"];
    string sSyllabusPosition = req["SyllabusPosition"];

    if(sItemID == null || sItemID.ToString().CompareTo("") == 0
        || sPosition == null || sPosition.ToString().CompareTo("") == 0
        || sSlot == null || sSlot.ToString().CompareTo("") == 0
        || sBlock == null || sBlock.ToString().CompareTo("") == 0)
    {
        AppendHtmlTotalFeedbackMessage("Element Not Moved",
            "The element was not moved because needed info was missing.",
            "", "", "", userHash, responseBodyArrayList);
        return;
    }

    Syllabus s = new Syllabus();
    if(s.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList) == false) return;

    if (sSlot.CompareTo(sPosition) == 0)
    {
        // No change was made to the slot number. Redisplay the test item and return.

        editItem(sEventID, sItemID, sPosition, sReturnToSyllabusID, sPoolID,
                 sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
        return;
    }

    string sModuleFileName = "";
    string sResourceType = "";
    string sLongReason = "";

    // Convert strings to integers to prepare for calculations and such.

    int iPosition = System.Convert.ToInt32(sPosition);
    int iBlock = System.Convert.ToInt32(sBlock);
    int iSlot = System.Convert.ToInt32(sSlot);

    int iItemID = System.Convert.ToInt32(sItemID);

    // Gather the info we need about the test item into parallel ArrayLists.

    ArrayList sItemCategoryArrayList = new ArrayList();
    ArrayList sModuleFileNameArrayList = new ArrayList();
    ArrayList sPositionArrayList = new ArrayList();
    ArrayList sSectionArrayList = new ArrayList();
    ArrayList sResourceTypeArrayList = new ArrayList();
    ArrayList sLongReasonArrayList = new ArrayList();

    // The lists are filled once, before any insert. The loop indexes them by original position
    // minus one, which relies on the positions being 1, 2, 3 and so on.
    collectItemEntriesIntoArrayLists(sItemID, sItemCategoryArrayList,
        sModuleFileNameArrayList, sPositionArrayList,
        sSectionArrayList, sResourceTypeArrayList,
        sLongReasonArrayList, userHash, responseBodyArrayList);

    int iItemCategory = -1;
    int iElementPosition = -1;
    int iSection = -1;

    // Insert the block of elements that starts at iPosition at iSlot,
    // and then take out the original elements.

    int i = 0;
    int j = 0;
    // The block runs from iPosition to iBlock inclusive, which is iBlock - iPosition + 1 elements.
    // If iBlock is less than iPosition, neither loop runs and only the redisplay happens.
    for(j = 0; j <= iBlock - iPosition; ++j)
    {
        i = iPosition - 1 + j;
        iItemCategory = (int) sItemCategoryArrayList[i];
        string sItemCategory2 = "" + iItemCategory;
        sModuleFileName = (string) sModuleFileNameArrayList[i];
        iElementPosition = (int) sPositionArrayList[i];
        sPosition = "" + iElementPosition;
        iSection = (int) sSectionArrayList[i];
        string sSection = "" + iSection;
        sResourceType = (string) sResourceTypeArrayList[i];
        sLongReason = (string) sLongReasonArrayList[i];

        // The delete pass below removes the long strings of the original elements. Any "~~file~~"
        // reference is therefore read back into full text now and inserted as text. Substring(8)
        // drops the eight-character marker.
        if(sModuleFileName.StartsWith("~~file~~"))
        {
            sModuleFileName = GetSegmentsFromLongStringIntoString(
                sModuleFileName.Substring(8), false, userHash,
                responseBodyArrayList);
        }

        if(sResourceType.StartsWith("~~file~~"))
        {
            sResourceType = GetSegmentsFromLongStringIntoString(
                sResourceType.Substring(8), false, userHash,
                responseBodyArrayList);
        }

        if(sLongReason.StartsWith("~~file~~"))
        {
            sLongReason = GetSegmentsFromLongStringIntoString(
                sLongReason.Substring(8), false, userHash,
                responseBodyArrayList);
        }

        sPosition = "" + (iSlot + j);
        doHeartOfInsertSpecificElement(sModuleFileName, sSection, sResourceType,
            sLongReason, sItemCategory2, false,
            sItemID, sPosition, sEventID, sReturnToSyllabusID, sPoolID, sPoolPosition,
            sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
    }

    // Example: moving elements 5 to 6 in front of element 2 inserts copies at 2 and 3. This pushes
    // the originals to 7 and 8, and j is 2, so position 7 is deleted twice. Moving elements 2 to 3
    // in front of 6 inserts at 6 and 7, then deletes position 2 twice. That leaves the block at 4
    // and 5, in front of what was element 6.
    for(int k = 0; k <= iBlock - iPosition; ++k)
    {
        if(iPosition < iSlot) sPosition = "" + iPosition;
        else sPosition = "" + (iPosition + j);
        deleteElementFromTestItem(sItemID, sPosition, sEventID,
            sReturnToSyllabusID, sPoolID, sPoolPosition, sModuleID,
            sSyllabusPosition, userHash, responseBodyArrayList);
    }

    // Edit and display the modified test item.

    editItem(sEventID, sItemID, sPosition, sReturnToSyllabusID, sPoolID,
        sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
}

// --------------------------------------------------------------------------------
// displayMoveElementForm (public)
//
// This presents a form for the syllabus author to
// choose the slot to insert the test item element at, and the block size.
// --------------------------------------------------------------------------------
public void displayMoveElementForm(Hashtable userHash, ArrayList responseBodyArrayList)
{
    string sCommand = (string) userHash["Command"];

    int iNext = sCommand.IndexOf(".");
    // Here the prefix is 11 characters, and SyllabusPosition runs to the end of the string, so no
    // trailing dot is needed.
    string sItemID = "" + sCommand.Substring(11, iNext - 11);
    int iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPosition = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));

    iPrevious = iNext;
    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sEventID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));

    iPrevious = iNext;
    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sReturnToSyllabusID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPoolID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sPoolPosition = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    iNext = sCommand.IndexOf(".", iPrevious + 1);
    string sModuleID = "" + sCommand.Substring(iPrevious + 1, iNext - (iPrevious + 1));
    iPrevious = iNext;

    string sSyllabusPosition = "" + sCommand.Substring(iNext + 1);

    string sText = "";

    // Gather the info we need about the test item into parallel ArrayLists.

    ArrayList sItemCategoryArrayList = new ArrayList();
    ArrayList sModuleFileNameArrayList = new ArrayList();
    ArrayList sPositionArrayList = new ArrayList();
    ArrayList sSectionArrayList = new ArrayList();
    ArrayList sResourceTypeArrayList = new ArrayList();
    ArrayList sLongReasonArrayList = new ArrayList();

    collectItemEntriesIntoArrayLists(sItemID, sItemCategoryArrayList,
        sModuleFileNameArrayList, sPositionArrayList,
        sSectionArrayList, sResourceTypeArrayList,
        sLongReasonArrayList, userHash, responseBodyArrayList);

    int iPosition = System.Convert.ToInt32(sPosition);
    // A position past the end of the list cannot be an existing element, so editing resumes
    // without showing the form.
    if(iPosition > sItemCategoryArrayList.Count)
    {
        // This couldn't be the test item element they want to move, so forget it.
        editItem(sEventID, sItemID, "", sReturnToSyllabusID, sPoolID,
            sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
        return;
    }

    int iItemCategory = -1;
    int iSection = -1;
    string sModuleFileName = "";
    string sResourceType = "";

    // The form posts to moveElement, which reads the fields added below by the same names.
    BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?moveElement" + "#bookmark",
        responseBodyArrayList);
    AppendHtmlHeading("Move Test Item Element", true, false, 2, userHash, responseBodyArrayList);
    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

    sText = "You have asked to move element " + sPosition + ",";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true,
        responseBodyArrayList);

    iItemCategory = (int) sItemCategoryArrayList[iPosition - 1];
    sText = "which is the " + getNameOfTestItemParameter(
        iItemCategory, userHash, responseBodyArrayList).ToLower() + ".";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true,
        responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "Pull down the menu and choose the element that you want to move this one"
        + " in front of.", true, responseBodyArrayList);

    // Each option's value is an element position. The chosen position is the element the moved
    // block goes in front of.
    BeginHtmlDropdownMenu("Slot", 1, responseBodyArrayList);

    string sValue = null;
    string sItemText = null;

    int i = 0;
    for(i = 0; i < sItemCategoryArrayList.Count; ++i)
    {
        sValue = "" + (int) sPositionArrayList[i];
        sItemText = "" + (int) sPositionArrayList[i];
        iItemCategory = (int) sItemCategoryArrayList[i];
        iSection = (int) sSectionArrayList[i];
        sItemText = sItemText + ": " +
                    getNameOfTestItemParameter(iItemCategory, userHash, responseBodyArrayList);
        sModuleFileName = (string) sModuleFileNameArrayList[i];
        sResourceType = (string) sResourceTypeArrayList[i];
        sItemText += getStubOfTestItemParameter(iItemCategory, sModuleFileName,
              iSection, sResourceType, userHash, responseBodyArrayList);


        AppendHtmlDropdownMenu(sValue, sItemText, false, responseBodyArrayList);
    }

    ConcludeHtmlDropdownMenu(responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "If you want to move a block of consecutive elements along with this one,",
        true, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "use the following menu to tell Serf how many elements to move.",
        true, responseBodyArrayList);

    int iPositionInteger = System.Convert.ToInt32(sPosition);

    BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
    // The Block menu starts at the selected element, and each value is the last position of the
    // block. Example: selecting element 4, the entry at index 5 reads "Move 3 including item 6".
    for (i = iPositionInteger - 1; i < sItemCategoryArrayList.Count; ++i)
    {
        sValue = "" + (int) sPositionArrayList[i];
        sItemText = "Move " + (i - iPositionInteger + 2) + " including item "
            + (int) sPositionArrayList[i];
        iItemCategory = (int) sItemCategoryArrayList[i];
        iSection = (int) sSectionArrayList[i];
        sItemText = sItemText + ": " +
                    getNameOfTestItemParameter(iItemCategory, userHash, responseBodyArrayList);
        sModuleFileName = (string) sModuleFileNameArrayList[i];
        sResourceType = (string) sResourceTypeArrayList[i];
        sItemText += getStubOfTestItemParameter(iItemCategory, sModuleFileName,
              iSection, sResourceType, userHash, responseBodyArrayList);

        AppendHtmlDropdownMenu(sValue, sItemText, false, responseBodyArrayList);
    }
    ConcludeHtmlDropdownMenu(responseBodyArrayList);

    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "Press the Move button when you're ready to make the move.",
        true, responseBodyArrayList);
    AppendHtmlSubmitButton("Move", false, responseBodyArrayList);

    // Position carries the original position. moveElement compares it with Slot to detect that no
    // move was asked for.
    AppendHtmlField(null, 3, "ItemID", sItemID, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "Position", sPosition, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false,
        responseBodyArrayList);
    AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "PoolPosition", sPoolPosition, 0, 0, false,
        responseBodyArrayList);
    AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
    AppendHtmlField(null, 3, "SyllabusPosition", sSyllabusPosition, 0, 0, false,
        responseBodyArrayList);
    ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
    ConcludeHtmlForm(true, responseBodyArrayList);
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar,
        responseBodyArrayList);
}
// --------------------------------------------------------------------------------
} // End of Item Class
} // End of Serf
