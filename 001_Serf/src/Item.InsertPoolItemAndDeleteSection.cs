/*
 * Builds the pages and database changes for putting items into question pools, deleting pool items
 * and deleting module sections, all driven by a dot-separated "Command" string in the session
 * hash. Each public entry point cuts its fields out of that string after a fixed-length prefix,
 * checks edit rights through Syllabus where it changes or renders editing data, and appends HTML
 * to the response list. Deleting a section removes its Modules row and any long-string rows, then
 * renumberSectionsForModule reads the whole module into parallel lists, wipes it and rewrites it
 * with section numbers 1 to n. The page shown afterwards is rendered by editModule, editPool or
 * editItem.
 */
using System;
using System.Data.SqlClient;
using System.Collections;


namespace Serf
{
  public partial class Item : Utility
  {
    /// <summary>
    /// Renders the insert form for a pool. The command must hold five dots after its first 14
    /// characters. Cutting starts at index 14, and the six fields are pool ID, syllabus position,
    /// module ID, event ID, syllabus ID and return-to syllabus ID.
    /// </summary>
    public void displayInsertPoolItemForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      // "ID" and "Course" must be boxed ints in the hash, or these casts throw.
      string sCommand = (string)userHash["Command"];
      int iUserID = (int)userHash["ID"];
      int iCourseID = (int)userHash["Course"];

      // Example: if the text after the 14-character prefix is "5.3.7.9.11.12", pool is "5",
      // position "3", module "7", event "9", syllabus "11" and the return ID "12". With fewer than
      // five dots, IndexOf gives -1 and Substring throws.
      int index1 = sCommand.IndexOf(".");
      string sPoolID = "" + sCommand.Substring(14, index1-14);
      int index2 = sCommand.IndexOf(".", index1+1);
      string sSyllabusPosition = "" + sCommand.Substring(index1+1, index2-(index1+1));
      int index3 = sCommand.IndexOf(".", index2+1);
      string sModuleID = "" + sCommand.Substring(index2+1, index3-(index2+1));
      int index4 = sCommand.IndexOf(".", index3+1);
      string sEventID = "" + sCommand.Substring(index3+1, index4-(index3+1));
      int index5 = sCommand.IndexOf(".", index4+1);
      string sSyllabusID = "" + sCommand.Substring(index4+1, index5-(index4+1));
      // The last field takes everything after the fifth dot, so it may itself contain dots.
      string sReturnToSyllabusID = "" + sCommand.Substring(index5+1);

      string sSqlCommand = null;

      Syllabus dbSyllabus = new Syllabus();
      // The rights check runs before any HTML is appended by this method. On failure, any message
      // comes from doesUserHaveRightToEditCurrentSyllabus.
      if(!dbSyllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
        return;

      string sColBorder = (string)userHash["ColBorder"];
      if(sColBorder != null && sColBorder.CompareTo("") != 0)
        Convert.ToInt32(sColBorder);
      string sColCellSpacing = (string)userHash["ColCellSpacing"];
      if(sColCellSpacing != null && sColCellSpacing.CompareTo("") != 0)
        Convert.ToInt32(sColCellSpacing);
      string sColCellPadding = (string)userHash["ColCellPadding"];
      if(sColCellPadding != null && sColCellPadding.CompareTo("") != 0)
        Convert.ToInt32(sColCellPadding);
      string sCol1BG = (string)userHash["Col1BG"];
      string sCol2BG = (string)userHash["Col2BG"];
      string sCol1TextColor = (string)userHash["Col1TextColor"];
      string sCol2TextColor = (string)userHash["Col2TextColor"];
      string sWeightIcon = (string)userHash["WeightIcon"];
      string sDeadlineIcon = (string)userHash["DeadlineIcon"];
      string sExamIcon = (string)userHash["ExamIcon"];
      string sDiagnosticIcon = (string)userHash["DiagnosticIcon"];
      string sExpositoryIcon = (string)userHash["ExpositoryIcon"];

      Int32 iter;
      int weight;

      // The title is fetched first, then stripped of tags and has its hex codes turned back into
      // characters for the subheading.
      string sPoolTitle = GetPoolTitle(sPoolID, userHash, responseBodyArrayList);

      AppendHtmlHeading("Insert Item into Pool", true, false, 2, userHash, responseBodyArrayList);
      sPoolTitle = StripHtml(sPoolTitle);
      AppendHtmlHeading(ConvertHtmlHexCodesToChars(sPoolTitle, false), true, true, 0, userHash, responseBodyArrayList);
      AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

      // Everything up to ConcludeHtmlForm is inside this form. The dropdowns, radio buttons and
      // hidden fields below are what the insertPoolItem request receives.
      BeginHtmlForm("post", true, c.sMyIPAddress+"/Default.aspx?insertPoolItem", responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the following menu to select the item you want to insert into the pool.", true, responseBodyArrayList);
      // The CreateItem link puts the position before the pool ID, unlike the order parsed above.
      // Each part is HTML-encoded before it goes into the href.
      string sCreateItemLink = "If you do not find the item you want, you can <a href=\""+c.sMyIPAddress+"/Default.aspx?CreateItem" + System.Web.HttpUtility.HtmlEncode(sSyllabusPosition) + "." + System.Web.HttpUtility.HtmlEncode(sPoolID) + "." + System.Web.HttpUtility.HtmlEncode(sModuleID) + "." + System.Web.HttpUtility.HtmlEncode(sEventID) + "." + System.Web.HttpUtility.HtmlEncode(sSyllabusID) + "." + System.Web.HttpUtility.HtmlEncode(sReturnToSyllabusID) + "\">create a new item</a>.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sCreateItemLink, true, responseBodyArrayList);
      string sParentKey = "OwnerID";
      string sParentValue = "" + iUserID;
      // The menu offers items owned by the user, by any TeamTeaching instructor of this course, or
      // by the course's own instructor. The course ID comes from the session as an int, so it is
      // concatenated directly.
      sSqlCommand = "(OwnerID = "+iUserID+") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = "+iCourseID+") or OwnerID in (Select InstructorID from Courses where CourseID = "+iCourseID+")";
      // The menu posts under the name "ItemID". The OwnerID/user ID pair is passed as the parent
      // key and value alongside the where clause.
      AppendHtmlDropdownMenuFedFromTable ("ItemID", 1, "ItemIndex", "Menu of Items", "0", "ItemID", sSqlCommand, "Item ", "ItemID", ": ", "Title", "", "", "", "", sParentKey, sParentValue, 60, userHash, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "By default, items in a question pool have an equal weight of 1.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the Weight menu if you want this item counted differently:", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight", false, responseBodyArrayList);
      // The weight options run from 1 to 100 with only 1 preselected, matching the default weight
      // of 1 stated above.
      BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);
        weight = 1;
        for(iter = 1; iter <= 100; iter++)
        {
          weight = iter;
          bool isSelected = false;
          if (iter == 1)
            isSelected = true;
          AppendHtmlDropdownMenu(""+weight, ""+weight, isSelected, responseBodyArrayList);
        }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Items in a question pool do not normally have individual time limits.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a time limit if you want this item to have its own specific time limit:", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList);
      // The minute options run from 0 to 59 with none marked selected, so a browser shows the
      // first option, 0.
      BeginHtmlDropdownMenu("Minutes", 1, responseBodyArrayList);
        weight = 0;
        for(iter = 0; iter <= 59; iter++)
        {
          weight = iter;
          AppendHtmlDropdownMenu(""+weight, ""+weight, false, responseBodyArrayList);
        }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList);
      // The seconds menu is built the same way as minutes: 0 to 59, nothing preselected, so 0 is
      // shown.
      BeginHtmlDropdownMenu("Seconds", 1, responseBodyArrayList);
        weight = 0;
        for(iter = 0; iter <= 59; iter++)
        {
          weight = iter;
          bool isSelected = false;
          AppendHtmlDropdownMenu(""+weight, ""+weight, isSelected, responseBodyArrayList);
        }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the user to be able to record comments about this item", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when it appears on an examination?", true, responseBodyArrayList);
      // "CommentBox" posts "1" for Yes or "0" for No, and No is checked by default.
      AppendHtmlRadioButton("CommentBox", "1", false, "Yes", responseBodyArrayList);
      AppendHtmlRadioButton("CommentBox", "0", true, "No", responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Insert button to insert the item,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Insert", false, responseBodyArrayList);


      // The position is lowered by one unless it is already 0 or below. Example: "3" becomes "2",
      // and "0" stays "0". The lowered value is used both in the links and in the hidden PoolPos
      // field.
      int poolPosMinusOne = Convert.ToInt32(sSyllabusPosition);
      int tmp = poolPosMinusOne;
      if(tmp > 0)
        tmp--;
      sSyllabusPosition = ""+tmp;

      string sReturnLink = "";
      // The pool-editor link appears only when the pool ID is non-blank and not "0".
      if(!sPoolID.Trim().Equals("") && !sPoolID.Equals("0"))
      {
        sReturnLink = sReturnLink + "<a href=\""+c.sMyIPAddress+"/Default.aspx?EditPoolAtItem" + sSyllabusPosition + "." + System.Web.HttpUtility.HtmlEncode(sPoolID) + "." + System.Web.HttpUtility.HtmlEncode(sModuleID) + "." + System.Web.HttpUtility.HtmlEncode(sEventID) + "." + System.Web.HttpUtility.HtmlEncode(sSyllabusID) + "." + System.Web.HttpUtility.HtmlEncode(sReturnToSyllabusID) + "\">Return to the Pool Editor</a> | ";
      }
      sReturnLink = sReturnLink + "<a href=\""+c.sMyIPAddress+"/Default.aspx?DeleteItem>" + sSyllabusPosition + "." + System.Web.HttpUtility.HtmlEncode(sPoolID) + "." + System.Web.HttpUtility.HtmlEncode(sModuleID) + "." + System.Web.HttpUtility.HtmlEncode(sEventID) + "." + System.Web.HttpUtility.HtmlEncode(sSyllabusID) + "." + System.Web.HttpUtility.HtmlEncode(sReturnToSyllabusID) + "\">Delete an Item</a>";
      // The syllabus link is built from the fourth parsed field (sEventID).
      sReturnLink = sReturnLink + " | <a href=\""+c.sMyIPAddress+"/Default.aspx?EditSyllabus:" + System.Web.HttpUtility.HtmlEncode(sEventID) + "\">Return to the Syllabus</a>";
      sReturnLink = sReturnLink + "<br><a href=\""+c.sMyIPAddress+"/Default.aspx?BriefEditIndex\">Brief Index</a>";
      sReturnLink = sReturnLink + " | <a href=\""+c.sMyIPAddress+"/Default.aspx?DetailedEditIndex\">Detailed Index</a>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sReturnLink, true, responseBodyArrayList);
      // The hidden fields carry the context to the insert handler. PoolPos holds the lowered
      // position. "Position" holds the fourth parsed field, "EventID" the fifth and "SyllabusID"
      // the sixth.
      AppendHtmlField(null, 3, "PoolPos", sSyllabusPosition, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "Position", sEventID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "EventID", sSyllabusID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "SyllabusID", sReturnToSyllabusID, 0, 0, false, responseBodyArrayList);
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);
      AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
      // The user-type options footer is appended after the form is closed, outside it.
      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    }

    /// <summary>
    /// Handles a section-delete command. After a 13-character prefix, the command must hold three
    /// dots separating module ID, section position, event ID and return-to syllabus ID.
    /// </summary>
    public void deleteSection(Hashtable userHash, ArrayList responseBodyArrayList)
    {
        string sCommand = (string)userHash["Command"];
        int index1 = sCommand.IndexOf(".");
        string sModuleID = "" + sCommand.Substring(13, index1 - 13);
        int index2 = sCommand.IndexOf(".", index1 + 1);
        string sPosition = "" + sCommand.Substring(index1 + 1, index2 - (index1 + 1));

        int index3 = sCommand.IndexOf(".", index2 + 1);
        string sEventID = "" + sCommand.Substring(index2 + 1, index3 - (index2 + 1));
        string sReturnToSyllabusID = "" + sCommand.Substring(index3 + 1);

        Syllabus dbSyllabus = new Syllabus();
        // Nothing is deleted unless the user may edit the current syllabus.
        if (!dbSyllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            return;

        // deleteSectionFromModule returns true on every path, so the module editor is redrawn
        // whenever the rights check passes.
        if (deleteSectionFromModule(sModuleID, sPosition, sEventID, sReturnToSyllabusID, userHash, responseBodyArrayList))
            editModule(sEventID, sModuleID, sReturnToSyllabusID, userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Deletes one section row and its stored long strings, then renumbers the module's remaining
    /// sections. The module ID and position pass through sqlIntegerValue, so non-numeric input
    /// becomes NULL and matches no row.
    /// </summary>
    public bool deleteSectionFromModule(string sModuleID, string sPosition, string sEventID, string sReturnToSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      bool successFlag = false;
      string sSqlCommand = "";
      string sForeward = "";
      string sAfterward = "";
      string sFailedLink = "";
      string sPassedLink = "";

      //We need to find the values now from each long string field.
      sSqlCommand = "Select Foreward, Afterward, FailedLink, PassedLink from Modules where ModuleID = "+sqlIntegerValue(sModuleID)+" and Section = "+sqlIntegerValue(sPosition);
      // Reads the four text fields first, because each may hold a "~~file~~" marker pointing at
      // ModuleStrings rows that must be removed along with the section.
      SqlDataReader rSqlModuleDataReader;
      rSqlModuleDataReader = SubmitSqlExecuteReader(sSqlCommand, true, userHash);
      // A null reader leaves successFlag false, so no delete runs. The renumbering below still
      // does.
      if (rSqlModuleDataReader != null)
      {
        // Only the first matching row is used; ModuleID plus Section is treated as identifying one
        // section.
        if (rSqlModuleDataReader.Read())
        {
          successFlag = true;
          sForeward = (string)rSqlModuleDataReader["Foreward"];
          // Trimming and replacing null with "" lets the StartsWith checks below run on every
          // field.
          if (sForeward != null) { sForeward = sForeward.Trim(); }
          else { sForeward = ""; }
          sAfterward = (string)rSqlModuleDataReader["Afterward"];
          if (sAfterward != null) { sAfterward = sAfterward.Trim(); }
          else { sAfterward = ""; }
          sFailedLink = (string)rSqlModuleDataReader["FailedLink"];
          if (sFailedLink != null) { sFailedLink = sFailedLink.Trim(); }
          else { sFailedLink = ""; }
          sPassedLink = (string)rSqlModuleDataReader["PassedLink"];
          if (sPassedLink != null) { sPassedLink = sPassedLink.Trim(); }
          else { sPassedLink = ""; }
        }
        // The reader is closed before the delete commands are submitted.
        rSqlModuleDataReader.Close();
      }
      // The row and its long strings are removed only when the select found the section.
      if (successFlag)
      { 
        sSqlCommand = "delete from Modules where ModuleID = " + sqlIntegerValue(sModuleID) + " and Section = " + sqlIntegerValue(sPosition);

        // The Modules row is deleted before its long strings.
        SubmitSQLExecuteNonQuery(sSqlCommand, userHash);

        // These conversions succeed here because the select above found a row using the same
        // values.
        int iSection = Convert.ToInt32(sPosition);
        int iModuleID = Convert.ToInt32(sModuleID);
        // The type numbers 1 to 4 stand for Foreward, Afterward, FailedLink and PassedLink. They
        // match the type numbers renumberSectionsForModule uses when it writes these strings.
        if (sForeward.StartsWith("~~file~~")) DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, iModuleID, iSection, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
        if (sAfterward.StartsWith("~~file~~")) DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, iModuleID, iSection, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
        if (sFailedLink.StartsWith("~~file~~")) DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, iModuleID, iSection, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
        if (sPassedLink.StartsWith("~~file~~")) DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, iModuleID, iSection, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
      }
      // Renumbering runs even when no row was found or deleted, so it also closes any existing
      // gaps.
      renumberSectionsForModule(sModuleID, userHash, responseBodyArrayList);

      // Callers cannot detect a failed select or delete from this value.
      return true;
    }

    /// <summary>
    /// Rewrites every section of a module so section numbers become 1 to n. It loads all rows into
    /// memory with long strings expanded, deletes the module's Modules and ModuleStrings rows, and
    /// inserts each section again. Any text longer than 96 characters is stored again as a long
    /// string. sModuleID must be numeric, or Convert.ToInt32 throws before anything is deleted.
    /// </summary>
    public void renumberSectionsForModule(string sModuleID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      string tempString = "";
      int sourceInt = Convert.ToInt32(sModuleID);
      // These are parallel lists: index i in each one describes the same section, and every list
      // must have the same count for the loops below.
      ArrayList sections             = new ArrayList();
      ArrayList resolveTypes         = new ArrayList();
      ArrayList examTypes            = new ArrayList();
      ArrayList title                = new ArrayList();
      ArrayList fore                 = new ArrayList();
      ArrayList afterw               = new ArrayList();
      ArrayList reserve1             = new ArrayList();
      ArrayList critPG              = new ArrayList();
      ArrayList reserve2             = new ArrayList();
      ArrayList reserve3             = new ArrayList();
      ArrayList reserve4             = new ArrayList();
      ArrayList tableBorder          = new ArrayList();
      ArrayList tableCellSpacing     = new ArrayList();
      ArrayList tableCellPadding     = new ArrayList();
      ArrayList bannerBorder         = new ArrayList();
      ArrayList type1Banner1         = new ArrayList();
      ArrayList type1Banner2         = new ArrayList();
      ArrayList type2Banner1         = new ArrayList();
      ArrayList type2Banner2         = new ArrayList();
      ArrayList type3Banner1         = new ArrayList();
      ArrayList type3Banner2         = new ArrayList();
      ArrayList failLink             = new ArrayList();
      ArrayList passLink             = new ArrayList();
      ArrayList mergeBefore          = new ArrayList();
      ArrayList mergeAfter           = new ArrayList();
      ArrayList mergeCombine         = new ArrayList();

      // collectExamEntriesIntoArrayLists fills all the lists for the module. The count of sections
      // decides how many rows are written back.
      collectExamEntriesIntoArrayLists(sModuleID, sections, resolveTypes, examTypes, title, fore, afterw, reserve1,
                                       critPG, reserve2, reserve3, reserve4, tableBorder, tableCellSpacing,
                                       tableCellPadding, bannerBorder, type1Banner1, type1Banner2,
                                       type2Banner1, type2Banner2, type3Banner1, type3Banner2,
                                       failLink, passLink,
                                       mergeBefore, mergeAfter, mergeCombine,
                                       userHash, responseBodyArrayList);
      // Each "~~file~~" marker is swapped for its full text while the ModuleStrings rows still
      // exist. Substring(8) drops the 8-character marker before the lookup.
      for(int iter = 0; iter < fore.Count; iter++)
      {
        tempString = (string)fore[iter];
        if(tempString != null && tempString.StartsWith("~~file~~"))
        {
          tempString = GetSegmentsFromLongStringIntoString(tempString.Substring(8), false, userHash, responseBodyArrayList);
          fore[iter] = tempString;
        }

        tempString = (string)afterw[iter];
        if(tempString != null && tempString.StartsWith("~~file~~"))
        {
          tempString = GetSegmentsFromLongStringIntoString(tempString.Substring(8), false, userHash, responseBodyArrayList);
          afterw[iter] = tempString;
        }

        tempString = (string)failLink[iter];
        if(tempString != null && tempString.StartsWith("~~file~~"))
        {
          tempString = GetSegmentsFromLongStringIntoString(tempString.Substring(8), false, userHash, responseBodyArrayList);
          failLink[iter] = tempString;
        }

        tempString = (string)passLink[iter];
        if(tempString != null && tempString.StartsWith("~~file~~"))
        {
          tempString = GetSegmentsFromLongStringIntoString(tempString.Substring(8), false, userHash, responseBodyArrayList);
          passLink[iter] = tempString;
        }
      }

    string sSqlCommand;
    int rows;
    //delete all the sections (forewards and afterwards) for this module (because we will now rewrite them as we renumber them
    sSqlCommand = "delete from ModuleStrings where ModuleID = "+sModuleID;
    // All long strings are deleted before the rows, and both deletes must precede the inserts,
    // which reuse the same module and section keys. The text was already loaded above, so nothing
    // is lost from memory.
    rows = SubmitSQLExecuteNonQuery(sSqlCommand, userHash);
    sSqlCommand = "delete from Modules where ModuleID = "+sModuleID;
    rows = SubmitSQLExecuteNonQuery(sSqlCommand, userHash);

    string sSerfTextDirectory = c.sSerfTextDirectory;

    // These defaults are overwritten from the lists on every pass; the values inserted always come
    // from the lists.
    int intIndex = -1;
    int intPage = -1;
    int intExamType = -1;
    string strTitle = "";
    string strForeward = "";
    string strAfterward = "";

    int intReserve1 = -1;
    int intCritPG = -1;
    int intReserve2 = -1;
    int intReserve3 = -1;
    int intReserve4 = -1;
    int intTableBorder = -1;
    int intTableCellSpacing = -1;
    int intTableCellPadding = -1;
    int intBannerBorder = -1;
    int intType1Banner1 = -1;
    int intType1Banner2 = -1;
    int intType2Banner1 = -1;
    int intType2Banner2 = -1;
    int intType3Banner1 = -1;
    int intType3Banner2 = -1;

    string failTo = null;
    string passTo = null;

    int intMergeBefore = -1;
    int intMergeAfter = -1;
    int intMergeCombine = -1;
    

    // The list index, not the old section number, sets the new number: the entry at index i is
    // written as section i+1. Example: three entries become sections 1, 2 and 3, whatever their
    // old numbers were.
    for (int iter = sections.Count -1; iter >= 0; iter--)
    {
        intIndex = (int)sections[iter];
        intPage = (int)resolveTypes[iter];
        intExamType = (int)examTypes[iter];
        strTitle = (string)title[iter];
        strForeward = (string)fore[iter];
        strAfterward = (string)afterw[iter];

        intReserve1 = (int)reserve1[iter];
        intCritPG = (int)critPG[iter];
        intReserve2 = (int)reserve2[iter];
        intReserve3 = (int)reserve3[iter];
        intReserve4 = (int)reserve4[iter];
        intTableBorder = (int)tableBorder[iter];
        intTableCellSpacing = (int)tableCellSpacing[iter];
        intTableCellPadding = (int)tableCellPadding[iter];
        intBannerBorder = (int)bannerBorder[iter];
        intType1Banner1 = (int)type1Banner1[iter];
        intType1Banner2 = (int)type1Banner2[iter];
        intType2Banner1 = (int)type2Banner1[iter];
        intType2Banner2 = (int)type2Banner2[iter];
        intType3Banner1 = (int)type3Banner1[iter];
        intType3Banner2 = (int)type3Banner2[iter];

        failTo = (string)failLink[iter];
        passTo = (string)passLink[iter];

        intMergeBefore = (int)mergeBefore[iter];
        intMergeAfter = (int)mergeAfter[iter];
        intMergeCombine = (int)mergeCombine[iter];

        // The 96-character limit is tested after conversion, so text that grows past 96 when
        // critical characters become hex codes also goes to the long-string table.
        strForeward = ConvertCriticalCharsToHtmlHexCodes(strForeward);
        //check for a long forward and store it in the long string table
        if(strForeward.Length > 96)
        {
          // Stored under module, new section iter+1 and type 1. On success the field is replaced
          // by a marker naming that module, section and type.
          if(!PutStringIntoLongStringsTable(strForeward, c.MODULESTRINGS, sourceInt, (iter + 1), 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
          {
            AppendHtmlTotalFeedbackMessage("Insert an Element", "A problem occurred inserting the element.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
            // On a write failure the method stops with a message, and the remaining sections in
            // this loop are not inserted.
            return;
          }
          //since it was completed correctly, we can just replace it with the link to the file
          strForeward = "~~file~~Exam"+sModuleID+"Section"+(iter+1)+"Type1.txt";
        }

        // Same treatment as the foreword, under type 2.
        strAfterward = ConvertCriticalCharsToHtmlHexCodes(strAfterward);
        if(strAfterward.Length > 96)
        {
          if(!PutStringIntoLongStringsTable(strAfterward, c.MODULESTRINGS, sourceInt, (iter+1), 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
          {
            AppendHtmlTotalFeedbackMessage("Insert an Element", "A problem occurred inserting the element.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
            return;
          }
          //since it was completed correctly, we can just replace it with the link to the file
          strAfterward = "~~file~~Exam"+sModuleID+"Section"+(iter+1)+"Type2.txt";
        }

        // Same treatment for the fail link, under type 3.
        failTo = ConvertCriticalCharsToHtmlHexCodes(failTo);
        if(failTo.Length > 96)
        {
          if(!PutStringIntoLongStringsTable(failTo, c.MODULESTRINGS, sourceInt, (iter+1), 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
          {
            AppendHtmlTotalFeedbackMessage("Insert an Element", "A problem occurred inserting the element.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
            return;
          }
          //since it was completed correctly, we can just replace it with the link to the file
          failTo = "~~file~~Exam"+sModuleID+"Section"+(iter+1)+"Type3.txt";
        }

        // Same treatment for the pass link, under type 4.
        passTo = ConvertCriticalCharsToHtmlHexCodes(passTo);
        if(passTo.Length > 96)
        {
          if(!PutStringIntoLongStringsTable(passTo, c.MODULESTRINGS, sourceInt, (iter+1), 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
          {
            AppendHtmlTotalFeedbackMessage("Insert an Element", "A problem occurred inserting the element.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
            return;
          }
          //since it was completed correctly, we can just replace it with the link to the file
          passTo = "~~file~~Exam"+sModuleID+"Section"+(iter+1)+"Type4.txt";
        }
    
    // The insert has no column list, so the value order here must match the column order of the
    // Modules table. Text values are wrapped in single quotes after another pass through
    // ConvertCriticalCharsToHtmlHexCodes.
    sSqlCommand = "insert into Modules values ("+sModuleID+", "+(iter+1)+", "+intPage+", "+intExamType+", '"+ConvertCriticalCharsToHtmlHexCodes(strTitle)+"', '"+ConvertCriticalCharsToHtmlHexCodes(strForeward)+"', '"+ConvertCriticalCharsToHtmlHexCodes(strAfterward)+"', "+intReserve1+", "+intCritPG+", "+intReserve2+", "+intReserve3+", "+intReserve4+", "+intTableBorder+", "+intTableCellSpacing+", "+intTableCellPadding+", "+intBannerBorder+", "+intType1Banner1+", "+intType1Banner2+", "+intType2Banner1+", "+intType2Banner2+", "+intType3Banner1+", "+intType3Banner2+", '"+ConvertCriticalCharsToHtmlHexCodes(failTo)+"', '"+ConvertCriticalCharsToHtmlHexCodes(passTo)+"', "+intMergeBefore+", "+intMergeAfter+", "+intMergeCombine+")";
    rows = SubmitSQLExecuteNonQuery(sSqlCommand, userHash);
    // Zero affected rows stops the loop with a message; sections at lower indexes are then not
    // written.
    if (rows == 0)
    {
      AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
      return;
    }
  }

}


    /// <summary>
    /// Handles a pool-item delete command. After a 14-character prefix it parses pool ID, position,
    /// module ID, section ID, event ID and syllabus ID, deletes the item, and reopens the pool
    /// editor near where the item was.
    /// </summary>
    public void deletePoolItem(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      string sCommand = (string)userHash["Command"];
      int iUserID = (int)userHash["ID"];
      int index1 = sCommand.IndexOf(".");
      string sPoolID = "" + sCommand.Substring(14, index1-14);
      int index2 = sCommand.IndexOf(".", index1+1);
      string sSyllabusPosition = "" + sCommand.Substring(index1+1, index2-(index1+1));
      int index3 = sCommand.IndexOf(".", index2+1);
      string sModuleID = "" + sCommand.Substring(index2+1, index3-(index2+1));
      int index4 = sCommand.IndexOf(".", index3+1);
      string sSectionID = "" + sCommand.Substring(index3+1, index4-(index3+1));
      int index5 = sCommand.IndexOf(".", index4+1);
      string sEventID = "" + sCommand.Substring(index4+1, index5-(index4+1));
      string sSyllabusID = "" + sCommand.Substring(index5+1);

      // The second field is passed as the pool Position of the row to delete. Rights are checked
      // inside deleteItemFromPool.
      deleteItemFromPool(sPoolID, sSyllabusPosition, sModuleID, sSectionID, sEventID, sSyllabusID, userHash, responseBodyArrayList);
      // The editor reopens a little above the deleted spot. Example: position 5 becomes 3,
      // position 2 becomes 1, and 1 or 0 stay as they are.
      int syllabusPosMinusOne = Convert.ToInt32(sSyllabusPosition);
      if (syllabusPosMinusOne > 2)
        sSyllabusPosition = "" + (syllabusPosMinusOne - 2);
      else if (syllabusPosMinusOne > 1)
        sSyllabusPosition = "" + (syllabusPosMinusOne - 1);
      // editPool runs whether or not the delete removed a row.
      editPool(sPoolID, sSyllabusPosition, sModuleID, sSectionID, sEventID, sSyllabusID, userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Removes the item at one pool position and then calls renumberItemPositionsForPool for the
    /// pool. It does nothing if the user lacks edit rights.
    /// </summary>
    public void deleteItemFromPool(string sPoolID, string sPoolPosition, string sModuleID, string sSyllabusPosition, string sEventID, string sReturnToSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList)
    {
      Syllabus dbSyllabus = new Syllabus();
      if(!dbSyllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
        return;

      // Both values go through sqlIntegerValue, so non-numeric input becomes NULL and deletes no
      // row.
      string sSqlCommand = "delete from Pools where PoolID = " + sqlIntegerValue(sPoolID) + " and Position = " + sqlIntegerValue(sPoolPosition);

      SubmitSQLExecuteNonQuery(sSqlCommand, userHash);

      renumberItemPositionsForPool(sPoolID, userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Handles a pool-item edit command. After a 12-character prefix it parses the same six fields
    /// as deletePoolItem, finds which item sits at that pool position, and opens the item editor
    /// with the pool context.
    /// </summary>
    public void editPoolItem(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      int iUserID = (int)userHash["ID"];
      string sCommand = (string)userHash["Command"];

      int index1 = sCommand.IndexOf(".");
      string sPoolID = "" + sCommand.Substring(12, index1-12);
      int index2 = sCommand.IndexOf(".", index1+1);
      string sSyllabusPosition = "" + sCommand.Substring(index1+1, index2-(index1+1));
      int index3 = sCommand.IndexOf(".", index2+1);
      string sModuleID = "" + sCommand.Substring(index2+1, index3-(index2+1));
      int index4 = sCommand.IndexOf(".", index3+1);
      string sSectionID = "" + sCommand.Substring(index3+1, index4-(index3+1));
      int index5 = sCommand.IndexOf(".", index4+1);
      string sEventID = "" + sCommand.Substring(index4+1, index5-(index4+1));
      string sSyllabusID = "" + sCommand.Substring(index5+1);

      int itemID = -1;
      // Pool ID plus Position picks the item. ExecuteScalar returns the first column of the first
      // row, if any.
      string sSqlCommand = "Select ItemID from Pools where PoolID = "+sqlIntegerValue(sPoolID)+" and Position = "+sqlIntegerValue(sSyllabusPosition);
      Object objItemID = SubmitSqlExecuteScalar(sSqlCommand, userHash);
      // A null result means no row matched, so itemID stays -1.
      if (objItemID != null)
      {
        itemID = (int)objItemID;
      }
      // When no item is found, a message is shown instead of the editor.
      if(itemID == -1)
      {
        AppendHtmlTotalFeedbackMessage("Item Not Found", "This item cannot be found in the database.", "", "", "", userHash, responseBodyArrayList);
        return;
      }

      string sItemID = ""+itemID; 
      // The pool, position, module and section are passed on to editItem, which receives the pool
      // context for this item; the third argument is an empty string.
      editItem(sEventID, sItemID, "", sSyllabusID, sPoolID, sSyllabusPosition, sModuleID, sSectionID, userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Turns user-supplied text into a SQL integer literal. Example: " 42 " gives "42", while null,
    /// "" or "abc" give "NULL". Under standard SQL null rules, "= NULL" matches no row.
    /// </summary>
    private static string sqlIntegerValue(string sValue)
    {
      int iValue;
      if (sValue != null && int.TryParse(sValue.Trim(), out iValue))
        return "" + iValue;
      return "NULL";
    }

  }
}
