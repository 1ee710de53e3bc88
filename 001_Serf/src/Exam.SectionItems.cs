/*
 * Scores and renders the items one user answered in one section of a module. The two scoring
 * methods each read rows from ItemResults filtered by user, module, event, section, syllabus and
 * course. They then look up each row's Weight in Pools by pool, position and item ID, and form a
 * weighted average of the points. competencyHasBeenReached compares that average with the section
 * criterion, while getScoreSoFarForSectionOfModule returns it, or a negative code on failure. The
 * two display methods write HTML into responseBodyArrayList through the inherited table, cell and
 * form helpers, whose Begin and Conclude calls must stay nested in matching order. userHash
 * supplies every method's session context and layout settings.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Serf
{
  #region ExamClass
  public partial class Exam : Utility
  {
    #region competencyHasBeenReached
    /// <summary>
    /// Returns true only when the results recorded since the section began number at least
    /// SectionLength, and the weighted average of the last SectionLength of them reaches
    /// SectionCriterion. In ASK_TOO_LATE_QUESTION mode, having enough rows is sufficient. It
    /// returns false on a null reader, too few rows, a ParameterID of 25 inside the scored window,
    /// or a failed weight lookup; that last case also appends a feedback message to the response.
    /// </summary>
    public bool competencyHasBeenReached(int iAskingMode,  Hashtable userHash, ArrayList responseBodyArrayList)
    {
      bool bHasBeenReached = false;
      
      // Each key is unboxed straight to int or long, so every key must be present in userHash with
      // that exact boxed type; a missing key gives null and the cast throws.
      int intModuleID = (int)userHash["ModuleID"];
      int intSyllabusID = (int)userHash["Syllabus"];
      int intCourseID = (int)userHash["Course"];
      int intModuleEventID = (int)userHash["ModuleEventID"];
      int intModuleSection = (int)userHash["ModuleSection"];
      int intPoolID = (int)userHash["SectionPoolID"];
      int intUserID = (int)userHash["ID"];
      int iCompetency = (int)userHash["SectionCriterion"];
      int iSectionLength = (int)userHash["SectionLength"];
      int iNonPresentingItems = (int)userHash["SectionItemsNonPresenting"];
      // This value is quoted into the SQL as text and compared with DateTime, so only results
      // stored after the section start are counted.
      long dtModuleSectionBegan = (long)userHash["ModuleSectionBegan"];
      
      int iPoint = 0;
      
      string strSQLCommand = "";
      
      int iSectionScore = 0;
      int iWeight = 0;
      int iPositionStart = 0;
      
      int iTotalWeights = 0;
      int iTotalPoints = 0;
      
      ArrayList alItemIDs = new ArrayList();
      ArrayList alPositions = new ArrayList();
      ArrayList alWeights = new ArrayList();
      ArrayList alPoints = new ArrayList();
      ArrayList alParameters = new ArrayList();
  
      int intItemID = 0;
      int intPosition = 0;
      int intParameterID = 0;
      
      SqlDataReader myReader;
  
      // Sorting by length before value puts shorter values first; for digit strings, '999' then
      // precedes '1000', which a plain text sort would reverse.
      strSQLCommand = "Select ItemID, Position, Result, ParameterID from ItemResults where UserID = " + intUserID + " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID + " and DateTime > '" + dtModuleSectionBegan + "' order by datalength(DateTime), DateTime";
  
      myReader = SubmitSqlExecuteReader(strSQLCommand, true, userHash);
      
      // A null reader is treated as "not reached" rather than as an error, and no message is
      // shown.
      if (myReader == null)
      {
        return false;
      }
      
      // The four lists are filled in step, so index i refers to the same result row in each; the
      // later loops depend on this alignment.
      while (myReader.Read())
      {
        intItemID = (int)myReader["ItemID"];
        alItemIDs.Add(intItemID);
        
        intPosition = (int)myReader["Position"];
        alPositions.Add(intPosition);
        
        // Result is unboxed as Int16 and then widened, so the column must come back as a 16-bit
        // value or the cast throws.
        iPoint = (Int16)myReader["Result"];
        alPoints.Add(iPoint);
        
        intParameterID = (int)myReader["ParameterID"];
        alParameters.Add(intParameterID);
      }
      
      myReader.Close();
      
      // With too few answers, the weights are never queried; for example, 7 rows against a
      // SectionLength of 10 returns false at once.
      if (alItemIDs.Count < iSectionLength)
      {
        return false;
      }
      
      // In this mode the caller only needs to know whether the section has enough recorded items,
      // so no scoring is done.
      if (iAskingMode == c.ASK_TOO_LATE_QUESTION)
      {
        return true;
      }
      
      // One Pools query per row; every row gets an entry in alWeights, including 0 when no Pools
      // row matches, so alWeights stays aligned with the other lists.
      for (int i = 0; i < alItemIDs.Count; i++)
      {
        intItemID = (int)alItemIDs[i];
        intPosition = (int)alPositions[i];
        
        strSQLCommand = "Select Weight from Pools where PoolID = " + intPoolID + " and Position = " + intPosition + " and ItemID = " + intItemID;
      
        myReader = SubmitSqlExecuteReader(strSQLCommand, true, userHash);
        
        // A null reader here stops the whole computation and tells the user, unlike the silent
        // false returned for the first query.
        if (myReader == null)
        {
          AppendHtmlTotalFeedbackMessage("Problem Computing Competency", "The exam results were not recorded because no weights were found.", "Your score for this section of the exam cannot be computed.", "Please report this problem to your instructor", "", userHash, responseBodyArrayList);
          return false;
        }
        
        if (myReader.Read())
        {
          iWeight = (int)myReader["Weight"];
          alWeights.Add(iWeight);
        }
        else
        {
          alWeights.Add(0);
        }
        
        myReader.Close();
      }
      
      // Only the most recent SectionLength rows are scored: 12 rows with a length of 10 give a
      // start of 2, which covers indices 2 to 11. The earlier count check keeps this start from
      // going negative.
      iPositionStart = alItemIDs.Count - iSectionLength;
      
      for (int i = iPositionStart; i < alItemIDs.Count; i++)
      {
        intParameterID = (int)alParameters[i];
        
        // Any row in the window with ParameterID 25 makes the result false, whatever the score
        // would have been.
        if (intParameterID == 25)
        {
          return false;
        }
        
        iPoint = (int)alPoints[i];
        
        // A negative result scores as zero points, but its weight still counts in the divisor,
        // which pulls the average down.
        if (iPoint < 0)
        {
          iPoint = 0;
        }
        
        iWeight = (int)alWeights[i];
        
        iTotalPoints += (iPoint * iWeight);
        iTotalWeights += iWeight;
      }
      
      // When the weights sum to zero, the division is skipped and the raw weighted sum becomes the
      // score; if every weight is zero, that sum is also 0.
      if (iTotalWeights == 0)
      {
        iSectionScore = iTotalPoints;
      }
      else
      {
        // Integer division truncates: points 90 and 70 with weights 2 and 1 give 250 / 3 = 83, not
        // 83.33.
        iSectionScore = iTotalPoints / iTotalWeights;
      }
      
      // The criterion is inclusive: a score of 83 against a criterion of 83 counts as reached.
      if (iSectionScore >= iCompetency)
      {
        bHasBeenReached = true;
      }
        
      return bHasBeenReached;
    }
    #endregion competencyHasBeenReached
    
    #region getScoreSoFarForSectionOfModule
    /// <summary>
    /// Returns the weighted average score for one try (Retry) of the section. The result is -1 when
    /// there are no rows or the reader is null, -2 when a weight lookup reader is null, and -3 when
    /// late questioning returns an unexpected code. For a non-summed criterion, it may return early
    /// from module totals already held in userHash.
    /// </summary>
    public int getScoreSoFarForSectionOfModule(int intUserID, int iTimeoutCode,
      int intModuleID, int intModuleSection, int intPoolID,
      int intCourseID, int intSyllabusID,
      int intModuleEventID, int intModuleTry,
      Hashtable userHash, ArrayList responseBodyArrayList)
    {      
      // This reads SectionCompetency, not the SectionCriterion used by competencyHasBeenReached.
      // It is used only to test for COMPETENCY_CRITERION_SUMMED.
      int iCompetency = (int)userHash["SectionCompetency"];
      int iSectionLength = (int)userHash["SectionLength"];
      int iNonPresentingItems = (int)userHash["SectionItemsNonPresenting"];
      
      // When time ran out mid-section, each remaining item is pushed through askNextItem in
      // ASK_TOO_LATE_QUESTION mode. This records those items before the score is taken from
      // ItemResults.
      if (iTimeoutCode == c.TIME_RAN_OUT_WHILE_QUESTIONING)
      {
        int iCode = 0;
        int iCounter = 0;
        
        while (iCode != c.ASKED_ALL_QUESTIONS_ALREADY)
        {
          iCode = askNextItem(c.ASK_TOO_LATE_QUESTION, userHash, responseBodyArrayList);
          
          ++iCounter;
      
          // Any code other than "another late question recorded" or "all asked" aborts scoring
          // with -3.
          if (iCode != c.ASKED_AND_RECORDED_ANOTHER_LATE_QUESTION && iCode != c.ASKED_ALL_QUESTIONS_ALREADY)
            return -3;
          
          // This caps the loop: after more than SectionLength calls it is forced to end, so
          // askNextItem runs at most SectionLength + 1 times.
          if (iCounter > iSectionLength)
          {
            iCode = c.ASKED_ALL_QUESTIONS_ALREADY;
          }
        }
      }
      
      string strShortSQL = "";
      
      int iPoint = 0;
      
      int iDesiredScore = 0;
      int iPositionStart = 0;
      
      // For a non-summed criterion, precomputed module totals are tried first. A key absent from
      // userHash leaves 0 here, which is then compared with MODULE_COMBINED_POINTS_not_exist.
      if (iCompetency != c.COMPETENCY_CRITERION_SUMMED)
      {
        int iModuleCombinedWeights = 0;
        
        if (userHash.Contains("ModuleCombinedWeights"))
        {
          iModuleCombinedWeights = (int)userHash["ModuleCombinedWeights"];
        }
      
        int iModuleCombinedPoints = 0;
        
        if (userHash.Contains("ModuleCombinedPoints"))
        {
          iModuleCombinedPoints = (int)userHash["ModuleCombinedPoints"];
        }
        
        // Both totals must differ from the not-exist marker before either is used.
        if (iModuleCombinedPoints != c.MODULE_COMBINED_POINTS_not_exist && iModuleCombinedWeights != c.MODULE_COMBINED_POINTS_not_exist)
        {
          // With zero combined weights, the points are returned unchanged, as in the weighted-sum
          // fallback below.
          if (iModuleCombinedWeights == 0)
          {
            iDesiredScore = iModuleCombinedPoints;
          }
          else
          {
            // The ints are converted to float so the division keeps its fraction;
            // RoundFloatToNearestInteger returns a string, which is parsed back to int.
            float fModuleCombinedPoints = Convert.ToInt32(iModuleCombinedPoints);
            float fModuleCombinedWeights = Convert.ToInt32(iModuleCombinedWeights);

            float fDesiredScore = (fModuleCombinedPoints/fModuleCombinedWeights);
            String str = RoundFloatToNearestInteger(fDesiredScore);
            iDesiredScore = Convert.ToInt32(str);
          }
        
          // The early return needs the points key to be present. When it is absent, the value
          // computed above from defaults is dropped and scoring falls through to the database.
          if (userHash.Contains("ModuleCombinedPoints"))
          {
            return iDesiredScore;
          }
        }
      }
      
      int iWeight;
      
      int iTotalWeights = 0;
      int iTotalPoints = 0;

      // This reset stops a value computed above, but not returned, from leaking into the
      // database-based score.
      iDesiredScore = 0;
      
      ArrayList alItemIDs = new ArrayList();
      ArrayList alPositions = new ArrayList();
      ArrayList alPoints = new ArrayList();
      ArrayList alWeights = new ArrayList();
      ArrayList alParameters = new ArrayList();
      
      bool bNoRows = true;
      
      int intItemID = 0;
      
      int iParameterID = 0;
      int iPosition = 0;
  
      SqlDataReader myReader;
  
      // Unlike competencyHasBeenReached, this filters by Retry instead of the section start time,
      // so every row of this try is read.
      strShortSQL = "Select ItemID, ParameterID, Position, Result from ItemResults where UserID = " + intUserID + " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID + " and Retry = " + intModuleTry + " order by datalength(DateTime), DateTime";

      myReader = SubmitSqlExecuteReader(strShortSQL, true, userHash);
      
      // A null reader and an empty result both give -1, which keeps "no data" apart from a genuine
      // score of 0.
      if (myReader == null)
      {
        bNoRows = true;
        return -1;
      }
      
      while (myReader.Read())
      {
        bNoRows = false;
        
        intItemID = (int)myReader["ItemID"];
        alItemIDs.Add(intItemID);
        
        iParameterID = (int)myReader["ParameterID"];
        alParameters.Add(iParameterID);
        
        iPosition = (int)myReader["Position"];
        alPositions.Add(iPosition);
        
        iPoint = (Int16)myReader["Result"];
        alPoints.Add(iPoint);
      }
      
      myReader.Close();
      
      if (bNoRows)
      {
        return -1;
      }
      
      for (int i = 0; i < alItemIDs.Count; i++)
      {
        intItemID = (int)alItemIDs[i];
        iPosition = (int)alPositions[i];
        
        strShortSQL = "Select Weight from Pools where PoolID = " + intPoolID + " and Position = " + iPosition + " and ItemID = " + intItemID;
      
        myReader = SubmitSqlExecuteReader(strShortSQL, true, userHash);
        
        // A failed weight lookup gives -2 without any user message, unlike the matching failure in
        // competencyHasBeenReached.
        if (myReader == null)
        {
          return -2;
        }
        
        if (myReader.Read())
        {
          iWeight = (int)myReader["Weight"];
          alWeights.Add(iWeight);
        }
        else
        {
          alWeights.Add(0);
        }
        
        myReader.Close();
      }
      
      // A non-summed criterion scores every row of the try. A summed criterion scores only the
      // last SectionLength rows, clamped at 0: 7 rows with a length of 10 gives -3, which becomes
      // 0.
      iPositionStart = 0;
      
      if (iCompetency == c.COMPETENCY_CRITERION_SUMMED)
      {
        iPositionStart = alItemIDs.Count - iSectionLength;
        
        if (iPositionStart  < 0)
        {
          iPositionStart = 0;
        }
      }
      
      for (int i = iPositionStart; i < alItemIDs.Count; i++)
      {
        iPoint = (int)alPoints[i];
        
        if (iPoint < 0)
        {
          iPoint = 0;
        }

        iParameterID = (int)alParameters[i];
        // ParameterID 26 zeroes the points but keeps the weight, so the item still counts in the
        // divisor as a wrong answer.
        if (iParameterID == 26)
        {
          iPoint = 0;
        }

        iWeight = (int)alWeights[i];

        // ParameterID 29 zeroes the weight, which removes the item from both the points total and
        // the weights total.
        if (iParameterID == 29)
        {
          iWeight = 0;
        }

        iTotalPoints += (iPoint * iWeight);
        iTotalWeights += iWeight;
      }
      
      // A zero sum of weights returns the raw weighted sum, matching the early-return branch
      // above.
      if (iTotalWeights == 0)
      {
        iDesiredScore = iTotalPoints;
      }
      else
      {
        // Float division keeps the fraction before rounding: points 90 and 70 with weights 2 and 1
        // give 83.33, where competencyHasBeenReached truncates to 83.
        float fTotalPoints = Convert.ToInt32(iTotalPoints);
        float fTotalWeights = Convert.ToInt32(iTotalWeights);

        float fDesiredScore = (fTotalPoints/fTotalWeights);
        string str = RoundFloatToNearestInteger(fDesiredScore);
        iDesiredScore = Convert.ToInt32(str);
      }
      
      return iDesiredScore;
    }
    #endregion getScoreSoFarForSectionOfModule
    
    #region displaySectionQuestionsAndAnswersForChange
    /// <summary>
    /// Renders each answered item of this try for the user to review and change. Each item gets a
    /// numbered heading, the item itself in DISPLAYforCHANGE mode with its position, and a row
    /// showing the stored response. If the reader is null, the loop has no rows and nothing is
    /// written.
    /// </summary>
    public void displaySectionQuestionsAndAnswersForChange(int intUserID, int intModuleID, int intModuleSection, int intModuleTry, int intSyllabusID, int intCourseID, int intModuleEventID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // The layout values arrive as strings; null or empty means 0, and a non-numeric value makes
      // Convert.ToInt32 throw.
      string strBorder = (string)userHash["ColBorder"];
      int intBorder = 0;
      
      if (strBorder != null && strBorder.CompareTo("") != 0)
      {
        intBorder = Convert.ToInt32(strBorder);
      }
      
      string strCellSpacing = (string)userHash["ColCellSpacing"];
      int intCellSpacing = 0;
      
      if (strCellSpacing != null && strCellSpacing.CompareTo("") != 0)
      {
        intCellSpacing = Convert.ToInt32(strCellSpacing);
      }
      
      string strCellPadding = (string)userHash["ColCellPadding"];
      int intCellPadding = 0;
      
      if (strCellPadding != null && strCellPadding.CompareTo("") != 0)
      {
        intCellPadding = Convert.ToInt32(strCellPadding);
      }
      
      string strCol1BG = (string)userHash["Col1BG"];
      string strCol2BG = (string)userHash["Col2BG"];
 
      int iModulePhase = (int)userHash["ModulePhase"];
 
      Item item = new Item();
      
      string strSQLCommand = "";

      int iPoint = 0;
      
      string strMessage = "";
      
      ArrayList alPoints = new ArrayList();
      ArrayList alstrResponses = new ArrayList();
      ArrayList alItemIDs = new ArrayList();
      ArrayList alPositions = new ArrayList();

      int intItemID = 0;
      int intPosition = 0;
      string strResponse = "";
  
      SqlDataReader myReader;
      
      // This uses the same try filter and chronological ordering as
      // getScoreSoFarForSectionOfModule, so items appear in the order they were answered.
      strSQLCommand = "Select ItemID, Position, Result, Response from ItemResults where UserID = " + intUserID + " and ModuleID = " + intModuleID + " and EventID = " + intModuleEventID + " and Section = " + intModuleSection + " and SyllabusID = " + intSyllabusID + " and CourseID = " + intCourseID + " and Retry = " + intModuleTry + " order by datalength(DateTime), DateTime";

      myReader = SubmitSqlExecuteReader(strSQLCommand, true, userHash);

      if (myReader != null)
      {
        while (myReader.Read())
        {
          intItemID = (int)myReader["ItemID"];
          alItemIDs.Add(intItemID);
          
          intPosition = (int)myReader["Position"];
          alPositions.Add(intPosition);
          
          iPoint = (Int16)myReader["Result"];
          alPoints.Add(iPoint);
          
          strResponse = (string)myReader["Response"];
          
          if (strResponse != null)
          {
            // Responses are trimmed before storage, so the prefix test below sees the marker even
            // when the stored text had leading spaces.
            strResponse = strResponse.Trim();
          }
          else
          {
            strResponse = "";
          }
          
          alstrResponses.Add(strResponse);
        }
        
        myReader.Close();
      }
      
      // Each item nests three tables: an outer one-cell table, an inner table holding the item
      // display, and an answer table. The Conclude calls at the end close them innermost first and
      // must mirror the Begin calls.
      for (int i = 0; i < alItemIDs.Count; ++i)
      {
        // The item number is i + 1, its place in answer order, not its pool position.
        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeBegin, userHash, responseBodyArrayList) + intModuleSection + GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeMiddle, userHash, responseBodyArrayList) + (i+1);
        AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
        AppendHtmlHeading(strMessage, true, false, 0, userHash, responseBodyArrayList);
       
        BeginHtmlSizedTable(true, 1, 0, 0, 0, "610", "", "", responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, "ffffff");
        
        intItemID = (int)alItemIDs[i];
        
        strResponse = (string)alstrResponses[i];
        
        // The helpers below take the item ID as a string.
        string str = "" + intItemID;

        int iItemCategory = GetItemCategory(str, userHash);
        
        BeginHtmlSizedTable(true, intBorder, 0, 2, 0, "610", "", "", responseBodyArrayList);
        BeginHtmlTableRow(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, "ffffff");
      
        intPosition = (int)alPositions[i];
        item.HtmlDisplayItem(str, c.DISPLAYforCHANGE, 0, 2, "", "", "", intPosition.ToString(), "", "", "", "", userHash, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        ConcludeHtmlTable(responseBodyArrayList, true);

        BeginHtmlSizedTable(true, intBorder, intCellSpacing, intCellPadding, 0, "610", "", "", responseBodyArrayList);

        BeginHtmlTableRow(responseBodyArrayList);
        
        BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", strCol1BG);

        strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeYouAnswered, userHash, responseBodyArrayList);
        
        AppendHtmlText("", c.COL1TEXTCOLOR, userHash, strMessage, false, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, strCol2BG);

        // Hex codes are decoded first so the "~~file~~" test sees plain text. For a marked
        // response, the text after the 8-character marker goes to
        // GetSegmentsFromLongStringIntoString, and the result replaces the response.
        strResponse = ConvertHtmlHexCodesToChars(strResponse, false);

        if (strResponse.StartsWith("~~file~~"))
        {
          strResponse = GetSegmentsFromLongStringIntoString(strResponse.Substring(8), true, userHash, responseBodyArrayList);
        }
        
        string strAppendHtmlText = strResponse;
        
        if (iItemCategory == c.ITEM_CATEGORY_multchoice)
        {
          // For multiple-choice items, the raw response is replaced by a translated label plus the
          // choice number and text that the item reports for it.
          strAppendHtmlText = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeChoiceNumber, userHash, responseBodyArrayList) + item.getChoiceNumberAndStringForResponseToMultipleChoiceItem(str,strAppendHtmlText,userHash, responseBodyArrayList);
        }
        
        // The text passes through FormatAsciiForHtmlAppearance before it is appended, so all
        // answer text goes through the same formatter.
        AppendHtmlText("", c.COL2TEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(strAppendHtmlText, true, true), false, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);

        ConcludeHtmlTableRow(responseBodyArrayList);

        ConcludeHtmlTable(responseBodyArrayList, true);
        
        // These three calls close the outer cell, row and table opened at the top of the loop.
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList);
        ConcludeHtmlTable(responseBodyArrayList, true);
      }
    }
    #endregion displaySectionQuestionsAndAnswersForChange

    #region displaySectionItems
    /// <summary>
    /// Renders the asked items of one round and try for review, feedback, printing, or comment
    /// viewing and collection. Items come from collectAskedQuestionInfoIntoArrayLists as parallel
    /// lists. For each one the method decides whether to show it, then writes a heading and the
    /// item. Non-survey items also get answer and judged-feedback rows. Stored comments are shown
    /// when viewing, and a comment form with hidden context fields is built when collecting.
    /// </summary>
    public void displaySectionItems(int intUserID,
                                    int intModuleID, int iModuleType,
                                    int intModuleSection, int intModuleTry,
                                    int intModuleRound, int intSyllabusID,
                                    int intCourseID, int intModuleEventID,
                                    int iDisplayPrintControl, int iDisplayCommentControl,
                                    bool bDisplayAllItemsInAnyCase,
                                    Hashtable userHash, 
                                    ArrayList responseBodyArrayList)
    {
      string strBorder = (string)userHash["ColBorder"];
      int intBorder = 0;
      
      if (strBorder != null && strBorder.CompareTo("") != 0)
      {
        intBorder = Convert.ToInt32(strBorder);
      }
      
      string strCellSpacing = (string)userHash["ColCellSpacing"];
      int intCellSpacing = 0;
      
      if (strCellSpacing != null && strCellSpacing.CompareTo("") != 0)
      {
        intCellSpacing = Convert.ToInt32(strCellSpacing);
      }
      
      string strCellPadding = (string)userHash["ColCellPadding"];
      int intCellPadding = 0;
      
      if (strCellPadding != null && strCellPadding.CompareTo("") != 0)
      {
        intCellPadding = Convert.ToInt32(strCellPadding);
      }
      
      string strCol1BG = (string)userHash["Col1BG"];
      string strCol2BG = (string)userHash["Col2BG"];
 
      int iModulePhase = (int)userHash["ModulePhase"]; 
      
      string strResponse = "";
      
      Item item = new Item();
      
      string strMessage = "";
      ArrayList alItemIDs = new ArrayList();
      ArrayList alPools = new ArrayList();
      ArrayList alstrResponses = new ArrayList();
      ArrayList alRounds = new ArrayList();
      ArrayList alCommentBox = new ArrayList();
      ArrayList alPositions = new ArrayList();
      ArrayList alPresentTimes = new ArrayList();

      // The seven lists are filled in parallel; the loop below reads each one at index i, so they
      // must all have the same length.
      collectAskedQuestionInfoIntoArrayLists(intUserID, intModuleID, intModuleSection, 
        intModuleTry, intModuleRound, 
        intSyllabusID, intCourseID, intModuleEventID,
        alItemIDs, alPools, alstrResponses,
        alRounds, alCommentBox, alPositions, alPresentTimes,
        userHash, responseBodyArrayList);
 
      for (int i = 0; i < alItemIDs.Count; ++i)
      {
        int intPoolID = (int)alPools[i];
        int intPosition = (int)alPositions[i];
        int iRound = (int)alRounds[i];
        // Despite its name, true means the item is rendered and false skips it entirely.
        bool bIgnoreCollectingAndCommenting = true;
        int iUserMakingComments = 0;
        
        // Only comment-making mode can skip items. When the pool position allows comment
        // collection, a form is opened. Otherwise the item is shown only if isItemDisplayable
        // approves it and bDisplayAllItemsInAnyCase is set. In every other mode, all items are
        // shown.
        if (iDisplayCommentControl == c.MODULE_USER_MAKING_COMMENTS)
        {
          iUserMakingComments = getCommentBoxSettingForItemInPool(intPoolID, intPosition, userHash, responseBodyArrayList);

          if (iUserMakingComments == c.CAN_COLLECT_COMMENT_ON_EXAM_ITEM)
          {
            strMessage = c.sMyIPAddress + "/Default.aspx?CommentOnExamQuestion";
            
            // The form opens before any of the item's tables and is closed only after the hidden
            // fields further down, so it wraps the whole item block.
            BeginHtmlForm("post", true, strMessage, responseBodyArrayList);
          }
          else
          {
            if (!isItemDisplayable(intPosition, intPoolID, userHash, responseBodyArrayList))
            {
              bIgnoreCollectingAndCommenting = false;
            }
            else 
            {
              if (!bDisplayAllItemsInAnyCase)
              {
                bIgnoreCollectingAndCommenting = false;
              }
            }
          }
        }
        
        if (bIgnoreCollectingAndCommenting)
        {
          int iDisplayBannerVisible = 1;
          
          bool bNoBannerHeadersOrBordersLabel = false;

          string strNoBordersHeadersInSurveys = (string)userHash["NoBordersHeadersInSurveys"];

          bool bNoBanner = false;

          // For surveys, NoBordersHeadersInSurveys set to "yes" (any case) suppresses the heading
          // and gives the outer table a border of 0.
          if (iModuleType == c.MODULE_TYPE_SURVEY)
          {
            if ((strNoBordersHeadersInSurveys != null) && (strNoBordersHeadersInSurveys.ToLower().Equals("yes")))
            {
              bNoBanner = true;
              bNoBannerHeadersOrBordersLabel = true;
            }
          }
          
          if (bNoBanner)
          {
            iDisplayBannerVisible = 0;
          }
          
          if (!bNoBannerHeadersOrBordersLabel)
          {
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeBegin, userHash, responseBodyArrayList) + intModuleSection + GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeMiddle, userHash, responseBodyArrayList) + (i+1);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
            AppendHtmlHeading(strMessage, true, false, 0, userHash, responseBodyArrayList);
          }
        
          BeginHtmlSizedTable(true, iDisplayBannerVisible, 0, 0, 0, "610", "", "", responseBodyArrayList);
          BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, "ffffff");
          int intItemID = (int)alItemIDs[i];
          // The named anchor uses the item ID, so a link on the page can jump to this item.
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<a name=\"" + intItemID + "\"></a>", false, responseBodyArrayList);

          strResponse = (string)alstrResponses[i];
                    
          string str = "" + intItemID;

          int iItemCategory = GetItemCategory(str, userHash);
          
          BeginHtmlSizedTable(true, intBorder, 0, 2, 0, "610", "", "", responseBodyArrayList);
          BeginHtmlTableRow(responseBodyArrayList);
          BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, "ffffff");
          
          string strUserResponseForSurveyItem = "";
          
          // For survey review, the decoded and file-resolved response is passed into
          // HtmlDisplayItem along with the full item context. Other module types use feedback
          // display mode without context.
          if (iModuleType == c.MODULE_TYPE_SURVEY)
          {
            strUserResponseForSurveyItem = strResponse;
            
            strUserResponseForSurveyItem = ConvertHtmlHexCodesToChars(strUserResponseForSurveyItem, false);
        
            if (strUserResponseForSurveyItem.StartsWith("~~file~~"))
            {
              strUserResponseForSurveyItem = GetSegmentsFromLongStringIntoString(strUserResponseForSurveyItem.Substring(8), true, userHash, responseBodyArrayList);
            }
          }
          
          if (iModuleType == c.MODULE_TYPE_SURVEY)
          {
            item.HtmlDisplayItem(str, c.DISPLAYforSURVEY_REVIEW, iDisplayPrintControl, 2, "" + intModuleID, "" + intModuleSection, "" + intPoolID, "" + intPosition, "" + intModuleTry, "" + iRound, "" + intModuleEventID, strUserResponseForSurveyItem, userHash, responseBodyArrayList);
          }
          else
          {
            item.HtmlDisplayItem(str, c.DISPLAYforFEEDBACKS, 0, 2, "", "", "", "", "", "", "", "", userHash, responseBodyArrayList);
          }
          
          ConcludeHtmlTableCell(responseBodyArrayList);
          ConcludeHtmlTableRow(responseBodyArrayList);
          ConcludeHtmlTable(responseBodyArrayList, true);
          
          //Above end table
          
          if (iItemCategory != c.ITEM_CATEGORY_textitem)
          {
            // Text items get no answer row at all. Surveys show an answer row only for
            // anyvariablesize items, while other module types show it for every non-text item.
            if (iModuleType != c.MODULE_TYPE_SURVEY || iItemCategory == c.ITEM_CATEGORY_anyvariablesize)
            {
              BeginHtmlSizedTable(true, intBorder, intCellSpacing, intCellPadding, 0, "610", "", "", responseBodyArrayList);

              BeginHtmlTableRow(responseBodyArrayList);
            
              BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", strCol1BG);

              strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionItemsAnswer, userHash, responseBodyArrayList);
        
              AppendHtmlText("", c.COL1TEXTCOLOR, userHash, strMessage, false, responseBodyArrayList);

              ConcludeHtmlTableCell(responseBodyArrayList);
               
              BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, strCol2BG);
              
              // Here the file marker is tested before hex decoding, which happens only after the
              // multiple-choice lookup below.
              if (strResponse.StartsWith("~~file~~"))
              {
                strResponse = GetSegmentsFromLongStringIntoString(strResponse.Substring(8), true, userHash, responseBodyArrayList);
              }
             
              string strIntrinsicResponse = strResponse;
  
              if (iItemCategory == c.ITEM_CATEGORY_multchoice)
              {
                string sChoice = item.getChoiceNumberAndStringForResponseToMultipleChoiceItem(str,strIntrinsicResponse,userHash, responseBodyArrayList);
                
                // A choice lookup result of "-1" leaves the answer cell empty instead of showing a
                // label.
                if (sChoice == "-1") 
                {
                  strIntrinsicResponse = "";
                }
                else 
                {
                  strIntrinsicResponse = GetTranslatedOrDefaultText(c.TRANS_ModuleSection4ChangeChoiceNumber, userHash, responseBodyArrayList) + sChoice;
                }
              }

              strIntrinsicResponse = ConvertHtmlHexCodesToChars(strIntrinsicResponse, false);
                
              AppendHtmlText("", c.COL2TEXTCOLOR, userHash, FormatAsciiForHtmlAppearance(strIntrinsicResponse, true, true), false, responseBodyArrayList);
              
              ConcludeHtmlTableCell(responseBodyArrayList);
              ConcludeHtmlTableRow(responseBodyArrayList);
                
              // The judged-feedback row is added for non-survey modules only.
              if (iModuleType != c.MODULE_TYPE_SURVEY)
              {
                BeginHtmlTableRow(responseBodyArrayList);
              
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", strCol1BG);
 
                strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionDisplayFeedback, userHash, responseBodyArrayList);
        
                AppendHtmlText("", c.COL1TEXTCOLOR, userHash, strMessage, false, responseBodyArrayList);

                ConcludeHtmlTableCell(responseBodyArrayList);
      
                BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, strCol2BG);

                string strDisplayBasis = "" + c.DISPLAYforFEEDBACKS;
                
                Hashtable hBasicIDParmHash = new Hashtable();
                
                // The item's parameters and entry lists are gathered so that
                // judgeAnswerReturnResultInArrayList can re-judge the stored response in
                // DISPLAYforFEEDBACKS mode with the full item context.
                getTestItemParametersIntoHash(str,
                  hBasicIDParmHash, userHash, responseBodyArrayList);

                ArrayList alb_1 = new ArrayList();
                ArrayList als_1 = new ArrayList();
                ArrayList als_2 = new ArrayList();
                ArrayList als_3 = new ArrayList();
                ArrayList als_4 = new ArrayList();
                ArrayList als_5 = new ArrayList();
                
                // An empty item ID is written to the event log under the "Serf" source, but
                // processing still continues with it.
                if (str == null || str.Trim().Length == 0)
                {
                  string sError = "ItemID is null in displaySectionItems().";
                  WriteMessageToEventLog("Serf", "Application", sError, EventLogEntryType.Error, c.EVENT_LOG_null_itemID);
                }

                int iItemCount = item.collectItemEntriesIntoArrayLists(str, alb_1, als_1, als_2, als_3, als_4, als_5, userHash, responseBodyArrayList);
                
                ArrayList alOutcome = item.judgeAnswerReturnResultInArrayList(intUserID, strResponse, str, strDisplayBasis, "" + intModuleID, "" + intModuleSection, "" + intPoolID, "" + intPosition, "" + intModuleTry, "" + iRound, "" + intModuleEventID, false, hBasicIDParmHash, iItemCount, alb_1, als_1, als_2, als_3, als_4, als_5, userHash, responseBodyArrayList);

                if (alOutcome != null)
                {
                  // When the first element is the sentinel, it is removed and the remaining
                  // elements are not appended. Instead, the response gets notes for an unanswered
                  // item (response "-1") and for an item whose time ran out. Otherwise, every
                  // element is appended unchanged as HTML.
                  if ((string)alOutcome[0] == c.MUST_DISPLAY_FEEDBACK_SENTINEL)
                  {
                    alOutcome.RemoveAt(0);
                    
                    if (strResponse == "-1")
                    {
                      strMessage = "The student did not answer this question.";
                      responseBodyArrayList.Add(strMessage);
                    }
                    
                    if (item.userRanOutOfTimeOnItem(intUserID, str, intModuleID, intModuleSection, intPoolID, intPosition, intCourseID, intSyllabusID, "" + intModuleEventID, intModuleTry, iRound, userHash, responseBodyArrayList) == true)
                    {
                      strMessage = "Time expired before the student could answer this question.";
                      responseBodyArrayList.Add(strMessage);
                    }
                  }
                  else
                  {
                    for (int i_loop = 0; i_loop < alOutcome.Count; ++i_loop)
                    {
                      strMessage = (string)alOutcome[i_loop];
                      responseBodyArrayList.Add(strMessage);
                    }
                  }
                }

                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
              }
            }
          }
          
          // In viewing mode, a comment row is added only when the decoded, file-resolved comment
          // is non-empty. It is decoded once more and HTML-encoded before display.
          if (iDisplayCommentControl == c.MODULE_USER_VIEWING_COMMENTS)
          {
            string strUserComment = getCommentForTestItem(intUserID,
              str, intModuleID, intModuleSection, intPoolID,
              intPosition, intModuleTry, iRound, intCourseID, intSyllabusID, intModuleEventID, userHash, responseBodyArrayList);
            
            strUserComment = ConvertHtmlHexCodesToChars(strUserComment, false);
        
            if (strUserComment.StartsWith("~~file~~"))
            {
              strUserComment = GetSegmentsFromLongStringIntoString(strUserComment.Substring(8), true, userHash, responseBodyArrayList);
            }
            
            if (strUserComment.Length > 0)
            {
              BeginHtmlTableRow(responseBodyArrayList);
            
              BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"20%\"", strCol1BG);

              strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionDisplayUserComment, userHash, responseBodyArrayList);
        
              AppendHtmlText("", c.COL1TEXTCOLOR, userHash, strMessage, false, responseBodyArrayList);

              ConcludeHtmlTableCell(responseBodyArrayList);
      
              BeginHtmlTableCell(responseBodyArrayList, 0, 0, null, strCol2BG);

              AppendHtmlText("", c.COL2TEXTCOLOR, userHash, HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(strUserComment, false)), false, responseBodyArrayList);

              ConcludeHtmlTableCell(responseBodyArrayList);
              ConcludeHtmlTableRow(responseBodyArrayList);
            }
          }

          // The comment rows above are added before this close, so they end up inside the answer
          // table when one was opened.
          ConcludeHtmlTable(responseBodyArrayList, true);
          
          // Above end blank table
          
          if (iUserMakingComments == c.CAN_COLLECT_COMMENT_ON_EXAM_ITEM)
          {
            // The collection row offers a textarea named Comment, prefilled with any existing
            // comment, followed by a prompt and a submit button.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", strCol2BG);

            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeComment, userHash, responseBodyArrayList);
            
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);

            string strUserComment = getCommentForTestItem(intUserID, str, intModuleID, intModuleSection, intPoolID, intPosition, intModuleTry, iRound, intCourseID, intSyllabusID, intModuleEventID, userHash, responseBodyArrayList);

            strUserComment = ConvertHtmlHexCodesToChars(strUserComment, false);
        
            if (strUserComment.StartsWith("~~file~~"))
            {
              strUserComment = GetSegmentsFromLongStringIntoString(strUserComment.Substring(8), true, userHash, responseBodyArrayList);
            }
            
            AppendHtmlTextArea("Comment", 5, 70, strUserComment, true, false, userHash, responseBodyArrayList);

            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeCommentPrompt, userHash, responseBodyArrayList);
            
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, true, responseBodyArrayList);
            
            strMessage = GetTranslatedOrDefaultText(c.TRANS_ModuleSectionMakeCommentButton, userHash, responseBodyArrayList);
            
            AppendHtmlSubmitButton(strMessage, false, responseBodyArrayList);
            
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
          }
          // These three calls close the outer cell, row and table opened with the banner border.
          ConcludeHtmlTableCell(responseBodyArrayList);
          ConcludeHtmlTableRow(responseBodyArrayList);
          ConcludeHtmlTable(responseBodyArrayList, true);
          
          //Above end of display and feedback table. 
          
          if (iUserMakingComments == c.CAN_COLLECT_COMMENT_ON_EXAM_ITEM)
          {
            // The hidden fields carry every identifier of the item, so the CommentOnExamQuestion
            // post can find the result row the comment belongs to.
            AppendHtmlField(null, 3, "UserID", "" + intUserID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", "" + intModuleID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Section", "" + intModuleSection, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ItemID", str, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", "" + intSyllabusID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "CourseID", "" + intCourseID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", "" + intModuleEventID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Round", "" + iRound, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Try", "" + intModuleTry, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", "" + intPosition, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolID", "" + intPoolID, 0, 0, false, responseBodyArrayList);
            
            // This close uses the same condition as the form opened earlier, so each opened form
            // is closed exactly once.
            ConcludeHtmlForm(true, responseBodyArrayList);
          }

          // When printing, a divider image goes between items but not after the last one.
          if (iDisplayPrintControl == c.MODULE_DISPLAY_FOR_PRINTING)
          {
            if (i < alItemIDs.Count - 1)
            {
              strMessage = "<p><center><img border=\"0\" src=\"http://203.0.113.10/serfweb/user118/images/divider.gif\" width=\"623\" height=\"7\" alt=\"Divider\"></p></center>";
              AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, strMessage, false, responseBodyArrayList);
            }
          }
        }
      }
    }
    #endregion displaySectionItems
  }
  #endregion
}
