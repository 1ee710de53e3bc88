/*
 * Builds and handles the form for adding an item to a question pool, and provides two ways into
 * pool editing. displayCreateItemForm reads pool, module, syllabus and event identifiers from a
 * dot-separated command and checks the user's right to edit the syllabus. It then appends HTML for
 * a form whose visible inputs and hidden fields use the same names that createItemForPool reads
 * back from the posted request. createItemForPool checks title and category, creates the item,
 * inserts it into the pool and then opens the item editor. editPoolViaForm and
 * editPoolStartingAtAnItem gather pool coordinates, from posted fields or from a command string,
 * and pass them to editPool. All output is appended to the shared responseBodyArrayList, and
 * userHash supplies the request, the command and the display settings.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

namespace Serf
{
  public partial class Item : Utility
  {
    /// <summary>
    /// Parses the command, checks editing rights and only then writes the form, so a user without
    /// rights gets no form markup from this method. The form posts back to createItemForPool,
    /// carrying the parsed identifiers in hidden fields.
    /// </summary>
    public void displayCreateItemForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      int userID = (int)userHash["ID"];
      String s0 = (String)userHash["Command"];
      // After skipping the first 10 characters of Command, the rest is split on dots into six
      // fields, in this order: pool position, pool ID, module ID, syllabus position, event ID and
      // syllabus ID. For example, ten leading characters followed by 3.12.5.2.7.9 give pos 3,
      // poolID 12, moduleID 5, syllabusPosition 2, eventID 7 and syllabusID 9. If there are fewer
      // than five dots, IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
      int dotIndex = s0.IndexOf(".");
      String pos = "" + s0.Substring(10, dotIndex - 10);
      int dotIndex1 = s0.IndexOf(".", dotIndex + 1);
      String poolID = "" + s0.Substring(dotIndex + 1, dotIndex1 - dotIndex - 1);
      int dotIndex2 = s0.IndexOf(".", dotIndex1 + 1);
      String moduleID = "" + s0.Substring(dotIndex1 + 1, dotIndex2 - dotIndex1 - 1);
      int dotIndex3 = s0.IndexOf(".", dotIndex2 + 1);
      String syllabusPosition = "" + s0.Substring(dotIndex2 + 1, dotIndex3 - dotIndex2 - 1);
      int dotIndex4 = s0.IndexOf(".", dotIndex3 + 1);
      String eventID = "" + s0.Substring(dotIndex3 + 1, dotIndex4 - dotIndex3 - 1);
      // The last field takes everything after the fifth dot, so any further dots stay inside
      // syllabusID.
      String syllabusID = "" + s0.Substring(dotIndex4 + 1);

      String s = null;

      Syllabus syllabus = new Syllabus();

      // On a false result the method returns before BeginHtmlForm, and it appends nothing more
      // itself.
      if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash,
        responseBodyArrayList) == false)
      {
        return;
      }

      // retrieve
      String colBorder = (String)userHash["ColBorder"];
      // A missing or empty setting leaves the size at 0. A non-numeric string makes
      // Convert.ToInt32 throw FormatException, and the same pattern applies to cell spacing and
      // cell padding below.
      int colBorderSize = 0;
      if (colBorder != null && colBorder.CompareTo("") != 0)
      {
        colBorderSize = Convert.ToInt32(colBorder);
      }

      String colCellSpacing = (String)userHash["ColCellSpacing"];
      int colCellSpacingSize = 0;
      if (colCellSpacing != null && colCellSpacing.CompareTo("") != 0)
      {
        colCellSpacingSize = Convert.ToInt32(colCellSpacing);
      }

      String colCellPadding = (String)userHash["ColCellPadding"];
      int colCellPaddingSize = 0;
      if (colCellPadding != null && colCellPadding.CompareTo("") != 0)
      {
        colCellPaddingSize = Convert.ToInt32(colCellPadding);
      }

      String col1BG = (String)userHash["Col1BG"];
      String col2BG = (String)userHash["Col2BG"];
      String col1TextColor = (String)userHash["Col1TextColor"];
      String col2TextColor = (String)userHash["Col2TextColor"];

      String weightIcon = (String)userHash["WeightIcon"];
      String deadlineIcon = (String)userHash["DeadlineIcon"];
      String examIcon = (String)userHash["ExamIcon"];
      String diagnosticIcon = (String)userHash["DiagnosticIcon"];
      String expositoryIcon = (String)userHash["ExpositoryIcon"];

      // create item page
      BeginHtmlForm("post", true, c.sMyIPAddress +
        "/Default.aspx?createItemForPool", responseBodyArrayList);
      // Every input name written after this point, such as Title, Category, Weight, Minutes,
      // Seconds and CommentBox, must match the name createItemForPool reads from the request.
      // Renaming one side alone makes the posted value arrive as null.
      AppendHtmlHeading("Create an Item", true, false, 2, userHash,
        responseBodyArrayList);

      BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
      // item title name

      s = "Type into the field below the title you want this item to have:";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, s, true, responseBodyArrayList);
      AppendHtmlField("", 1, "Title", null, 40, 80, true, responseBodyArrayList);

      // category
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
        "Use the following menu to choose the kind of item you want to create:",
        true, responseBodyArrayList);

      // Each radio button's value is the category code that is posted. Most codes are literals,
      // and the sidebar, logon and logout codes come from constants on c. No button is checked, so
      // a submit without a choice posts no Category, and createItemForPool rejects the request.
      BeginHtmlSizedTable(true, 1, 0, 1, 0, "", col2BG, "", responseBodyArrayList);
      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "13", false, "True/false question", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "14", false, "Multiple choice question", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "15", false, "Fill-in-the-blank question", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "23", false, "Image Map", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "16", false, "Short answer question", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "17", false, "Slider question (Likert scale)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "18", false, "Expository frame (doesn't ask a question)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "31", false, "Externally scored object (launches an externally graded process)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "32", false, "Ungraded external process (does not return a score)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "24", false, "Control panel (creates a custom control panel)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "25", false, "Menu bar (creates a custom menu bar)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "26", false, "Banner (creates a custom banner)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "27", false, "Trailer (creates a custom trailer)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", c.ITEM_LEFT_SIDEBAR.ToString(), false, "Left Sidebar (creates a custom left sidebar)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", c.ITEM_RIGHT_SIDEBAR.ToString(), false, "Right Sidebar (creates a custom right sidebar)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", "30", false, "Table (creates a custom table)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", c.ITEM_LOGON_FORM.ToString(), 
        false, "Logon (creates a logon form)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      BeginHtmlTableRow(responseBodyArrayList);
      BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
      AppendHtmlRadioButton("Category", c.ITEM_LOGOUT_FORM.ToString(),
        false, "Logout (creates a logout form)", responseBodyArrayList);
      ConcludeHtmlTableCell(responseBodyArrayList);
      ConcludeHtmlTableRow(responseBodyArrayList);

      ConcludeHtmlTable(responseBodyArrayList, true);

      // weight
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "By default, items in a question pool have an equal weight of 1.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use the Weight menu if you want this item counted differently:", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight", false, responseBodyArrayList);
      BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);
      // The Weight menu offers 1 through 100 with only 1 preselected, which matches the default
      // weight described in the text above.
      int i = 0;
      int iOption = -1;
      bool bSelected = false;
      for (i = 1; i <= 100; i++)
      {
        iOption = i;
        bSelected = false;
        if (i == 1) bSelected = true;
        AppendHtmlDropdownMenu(iOption.ToString(), iOption.ToString(), bSelected, responseBodyArrayList);
      }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);

      // time limit
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Items in a question pool do not normally have individual time limits.", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter a time limit if you want this item to have its own specific time limit:", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Minutes", false, responseBodyArrayList);
      BeginHtmlDropdownMenu("Minutes", 1, responseBodyArrayList);
      // bSelected is still false from the last weight iteration (i = 100), so no minute or second
      // option is marked as selected here.
      for (i = 0; i <= 59; i++)
      {
        iOption = i;
        AppendHtmlDropdownMenu(iOption.ToString(), iOption.ToString(), bSelected, responseBodyArrayList);
      }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Seconds", false, responseBodyArrayList);
      BeginHtmlDropdownMenu("Seconds", 1, responseBodyArrayList);
      for (i = 0; i <= 59; i++)
      {
        iOption = i;
        AppendHtmlDropdownMenu(iOption.ToString(), iOption.ToString(), bSelected, responseBodyArrayList);
      }
      ConcludeHtmlDropdownMenu(responseBodyArrayList);

      // comment box
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the user to be able to record comments about this item", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "when it appears on an examination?", true, responseBodyArrayList);
      // CommentBox posts 1 for Yes and 0 for No, and No is checked by default.
      AppendHtmlRadioButton("CommentBox", "1", false, "Yes", responseBodyArrayList);
      AppendHtmlRadioButton("CommentBox", "0", true, "No", responseBodyArrayList);

      // submit
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Create button to create the item,", true, responseBodyArrayList);
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or scroll down for other options.", true, responseBodyArrayList);
      AppendHtmlSubmitButton("Create", false, responseBodyArrayList);

      // hidden stuff. These fields are send forward, since this form processes 
      // its own results, there is no way to carry them forward in the cgi. Therefore, they are
      // encoded.
      AppendHtmlField(null, 3, "EventID", eventID, 0, 0, false, responseBodyArrayList);
      // Each of these hidden fields carries one of the values parsed from Command, so the post
      // handler receives the pool, module, syllabus and event context without reparsing.
      // PoolPosition is sent under that name but holds pos.
      AppendHtmlField(null, 3, "PoolPosition", pos, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "PoolID", poolID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "ModuleID", moduleID, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "SyllabusPosition", syllabusPosition, 0, 0, false, responseBodyArrayList);
      AppendHtmlField(null, 3, "SyllabusID", syllabusID, 0, 0, false, responseBodyArrayList);

      // Both containers are closed before the options panel is appended, so the panel sits outside
      // the form.
      ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
      ConcludeHtmlForm(true, responseBodyArrayList);

      // display options for user type and level
      AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash,
        c.bCenteringDueToSidebar, responseBodyArrayList);
    }

    /// <summary>
    /// Reads the posted form that displayCreateItemForm built and runs the steps in order:
    /// required-field check, item creation, pool insertion and then the editor. Each step returns
    /// early on failure, so a later step runs only after every earlier step has succeeded.
    /// </summary>
    public void createItemForPool(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      HttpRequest currentRequest=(HttpRequest)userHash["HttpRequest"];
      String title = currentRequest["Title"];
      String category = currentRequest["Category"];
      String weight = currentRequest["Weight"];
      String minutes = currentRequest["Minutes"];
      String seconds = currentRequest["Seconds"];
      String commentBox = currentRequest["CommentBox"];
     
      String eventID = currentRequest["EventID"];
      String poolPosition = currentRequest["PoolPosition"];
      String poolID = currentRequest["PoolID"];
      String moduleID = currentRequest["ModuleID"];
      String syllabusPosition = currentRequest["SyllabusPosition"];
      String syllabusID = currentRequest["SyllabusID"];      

      // Only title and category are required here. Weight, time, comment and context fields are
      // passed on as they arrive, including when they are null.
      if (title == null || title.ToString().CompareTo("") == 0 ||
        category == null || category.ToString().CompareTo("") == 0 )
      {
        AppendHtmlTotalFeedbackMessage("Item Not Inserted", 
          "The item cannot be inserted because required entries were missing.", 
          "", "", "", userHash, responseBodyArrayList);
        return;
      }

      // create the item in the ITEM_INDEX_TABLE
      int itemID = createItemInItemIndex(title, category, userHash, responseBodyArrayList);

      // createItemInItemIndex signals failure with -1. The method then stops without adding its
      // own message and does not touch the pool.
      if (itemID == -1)
      {
        return;
      }
      // sItemID is the text form of the new ID, shared by the pool insertion and editItem. For
      // example, with PoolPosition 4 the insertion receives 3, while editItem still receives the
      // original 4.
      String sItemID = "" + itemID;

      // insert into the pool (the form's PoolPosition is the slot the new item takes; insertItemIntoPool puts it after the one before)
      if (insertItemIntoPool(sItemID, weight, minutes, seconds, commentBox,
        "" + (Convert.ToInt32(poolPosition) - 1), poolID, moduleID, syllabusPosition,
        eventID, syllabusID, userHash, responseBodyArrayList) == false)
      {
        // A false result from insertItemIntoPool ends the request here. Only when both steps
        // succeed does control reach editItem, which gets an empty third argument and the
        // unchanged PoolPosition.
        return;
      }
      // if no errors, continue to edit page
      editItem(eventID, sItemID, "", syllabusID, poolID,
        poolPosition, moduleID, syllabusPosition,
        userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Reads the pool context from posted fields rather than from Command. Only PoolID is
    /// validated, and the other values go to editPool exactly as posted.
    /// </summary>
    public void editPoolViaForm(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      HttpRequest currentRequest=(HttpRequest)userHash["HttpRequest"];
      String poolID = currentRequest["PoolID"];
      String moduleID = currentRequest["ModuleID"];
      String position = currentRequest["Position"];
      String eventID = currentRequest["EventID"];
      String syllabusID = currentRequest["SyllabusID"];

      // A missing or empty PoolID produces a feedback message, and editPool is not called.
      if (poolID == null || poolID.ToString().CompareTo("") == 0)
      {
        AppendHtmlTotalFeedbackMessage("Pool Not Edited", 
          "The pool cannot be edited because required entries were invalid.", 
          "", "", "", userHash, responseBodyArrayList);
        return;
      }

      // The literal "0" sits in the argument slot where editPoolStartingAtAnItem passes an item
      // position. Position fills the fourth slot and eventID the fifth.
      editPool(poolID, "0", moduleID, position, eventID, syllabusID,
        userHash, responseBodyArrayList);
    }

    /// <summary>
    /// Parses Command in the same way as displayCreateItemForm but skips the first 14 characters,
    /// then hands the result to editPool.
    /// </summary>
    public void editPoolStartingAtAnItem(Hashtable userHash, ArrayList responseBodyArrayList)
    {
      String s0 = (String)userHash["Command"];
      // The six dot-separated fields are item position, pool ID, module ID, pool position,
      // syllabus position and syllabus ID. For example, fourteen leading characters followed by
      // 2.12.5.3.4.9 give itemPosition 2, poolID 12, moduleID 5, poolPosition 3, syllabusPosition
      // 4 and syllabusID 9. Fewer than five dots makes Substring throw
      // ArgumentOutOfRangeException.
      int dotIndex = s0.IndexOf(".");
      String itemPosition = "" + s0.Substring(14, dotIndex - 14);
      int dotIndex1 = s0.IndexOf(".", dotIndex + 1);
      String poolID = "" + s0.Substring(dotIndex + 1, dotIndex1 - dotIndex - 1);
      int dotIndex2 = s0.IndexOf(".", dotIndex1 + 1);
      String moduleID = "" + s0.Substring(dotIndex1 + 1, dotIndex2 - dotIndex1 - 1);
      int dotIndex3 = s0.IndexOf(".", dotIndex2 + 1);
      String poolPosition = "" + s0.Substring(dotIndex2 + 1, dotIndex3 - dotIndex2 - 1);
      int dotIndex4 = s0.IndexOf(".", dotIndex3 + 1);
      String syllabusPosition = "" + s0.Substring(dotIndex3 + 1, dotIndex4 - dotIndex3 - 1);
      // As in displayCreateItemForm, the final field keeps everything after the fifth dot.
      String syllabusID = "" + s0.Substring(dotIndex4 + 1);

      // This command carries no event ID. The arguments reach editPool in the order pool ID, item
      // position, module ID, pool position, syllabus position and syllabus ID.
      editPool(poolID, itemPosition, moduleID, poolPosition, syllabusPosition, syllabusID,
        userHash, responseBodyArrayList);
    }
  }
}
