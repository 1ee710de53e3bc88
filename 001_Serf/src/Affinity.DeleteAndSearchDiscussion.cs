/*
 * Deletes a group's threaded discussion forum and renders the search form and search results for
 * one, writing all HTML into responseBodyArrayList through the inherited Begin/Conclude helpers,
 * which must be called in matched pairs. The delete path reads ForumID from the request and checks
 * that the forum belongs to the current group. It then removes the forum's rows and renders a
 * confirmation page. The search form posts the fields Keyword, And1, And2, Not1, Not2 and ForumID,
 * and SearchDiscussionForum reads those same keys. SearchDiscussionForum first tries a full-text
 * CONTAINS query and falls back to a charindex query. The bThisIsDiscussionForumControl flag
 * switches between a standalone page, with its own form, URL links and group menus, and an
 * embedded control that uses __doPostBack.
 */
using System;
using System.Web;
using System.Web.UI;  // Unavailable in Code folder
using System.Data.SqlClient;
using System.Collections;
using System.Xml;
using System.Drawing;  // Unavailable in Code folder

namespace Serf
  {
  public partial class Affinity : Utility
    {
    //----------------------------------------------------Affinity.DeleteThreadedDiscussionForum---------------------Affinity.DeleteThreadedDiscussionForum----------------
    public void DeleteThreadedDiscussionForum(Hashtable userHash, ArrayList responseBodyArrayList)
    {
    // Every public method here gets its request from userHash under the key "HttpRequest", so
    // callers must store it there before calling.
    HttpRequest request = (HttpRequest) userHash["HttpRequest"];
    String iThreadedForumID = request["ForumID"];  // May be "" if user failed to enter a string
    // The title is looked up from the raw request text before the text is validated, so this call
    // runs even for blank or non-numeric input. Its result is used only in the success message
    // further down.
    String sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID, userHash, responseBodyArrayList);

    // A blank or missing ID stops here, before any SQL runs. A feedback page is rendered instead
    // and nothing is deleted.
    if (iThreadedForumID == null || iThreadedForumID.CompareTo("") == 0)
      {
      AppendHtmlTotalAffinityFeedbackMessage("Delete a Discussion Forum",
        "A field was left blank on the confirmation form.",
        "The thread cannot be deleted.", "", "", userHash, responseBodyArrayList);
      return;
      }

    int iForumIDValue;
    // TryParse rejects text that is not an Int32, such as "abc" or "99999999999". Those values
    // produce the invalid-number page.
    if (!Int32.TryParse(iThreadedForumID, out iForumIDValue))
      {
      AppendHtmlTotalAffinityFeedbackMessage("Delete a Discussion Forum",
        "The forum number on the confirmation form is not valid.",
        "The thread cannot be deleted.", "", "", userHash, responseBodyArrayList);
      return;
      }
    // The ID is rewritten in canonical form, so " 042" parses to 42 and becomes "42". Every
    // statement below embeds this text. The AffinityStatus delete compares Setting as quoted text,
    // where "042" would not match "42".
    iThreadedForumID = iForumIDValue.ToString();

    // The current group's ID is what ownership is checked against below.
    int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

    String sql = "Select * from ThreadedForumIndex where TypeOfParentID = " 
    + c.THREADEDFORUMINDEX_PARENT_CODE_AFFINITYID + " and ParentID = " + iCurrentAffinityID 
    + " and ThreadedForumID = " + iThreadedForumID;
    // The forum must appear in ThreadedForumIndex with the current group as its affinity-type
    // parent. A null scalar means no such row, so the user sees a denial page and nothing is
    // removed. A forum ID that belongs to another group therefore cannot be deleted here.
    Object Obj = SubmitSqlExecuteScalar(sql, userHash);
    if (Obj == null)
      {
      AppendHtmlTotalAffinityFeedbackMessage("Deletion Denied",
      "You may not delete this discussion forum because",
      "you are not in the group to which the forum belongs.", "", "", userHash, responseBodyArrayList);
      return;
      }

    // Messages are deleted first, then properties, then the index row that ties the forum to the
    // group. Each statement is submitted separately, with no transaction in this method, so a
    // failure partway through leaves the earlier deletes in place.
    sql = "delete from ThreadedForumMessages where ThreadedForumID = " + iThreadedForumID;
    SubmitSQLExecuteNonQuery(sql, userHash);

    sql = "delete from ThreadedForumProperties where ThreadedForumID = " + iThreadedForumID;
    SubmitSQLExecuteNonQuery(sql, userHash);

    sql = "delete from ThreadedForumIndex where ThreadedForumID = " + iThreadedForumID;
    SubmitSQLExecuteNonQuery(sql, userHash);

    // Clears AffinityStatus rows with the current-forum status code whose Setting text equals this
    // forum ID, so no status row keeps naming the deleted forum.
    sql = "delete from AffinityStatus where StatusCode = "
    + c.AFFINITY_STATUS_CURRENT_FORUM_USER_IS_IN + " and Setting = '"
    + iThreadedForumID + "'";
    SubmitSQLExecuteNonQuery(sql, userHash);

    // The confirmation page starts here. The bounding table opened on the next line is finally
    // closed by ConcludeHtmlAffinityBoundingTableRowAndColumn near the end.
    String sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
    AppendHtmlHeadingWithStyle(sCurrentAffinityTitle, 1, "AffinityBoundingTable",
                               userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    String sHtmlBareFeedback = "<span class=\"AffinityHeading3\">Discussion Forum Deleted</span>";
    Boolean bAlsoShortenFeedback = false;
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);

    // These two calls close the heading cell and row opened by the inner dialog call above. A
    // left-aligned row in the same inner table then holds the body text.
    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

    // Uses the title captured before any delete statement ran.
    sHtmlBareFeedback = "The discussion forum entitled \"" + sForumTitle + "\" was deleted as you requested.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);

    // Closes the inner dialog table, then the dialog table, then the first bounding cell and row,
    // in the reverse of the order they were opened.
    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList); 

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

    // A centered bounding row holds the manage menu, and a left-aligned row below it holds the
    // group menu shown as a double column.
    DisplayManageAffinityGenericWhatToDoMenu(true, userHash, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

    DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

    // The page ends with the user-type options block, like the other standalone pages in this
    // class.
    AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
    
    } // Affinity.DeleteThreadedDiscussionForum

    //------------------------------------------------------Affinity.DisplaySearchDiscussionForm--------------------Affinity.DisplaySearchDiscussionForm--------------
    public void DisplaySearchDiscussionForm(int iThreadedForumID, bool bThisIsDiscussionForumControl, Hashtable userHash,  ArrayList responseBodyArrayList)
      {
      // The title is fetched even when the ID is -1, but only the else branch below uses it.
      String sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID.ToString(), userHash, responseBodyArrayList);

      String sHtmlBareFeedback;
      Boolean bAlsoShortenFeedback = false;

      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      if (!bThisIsDiscussionForumControl)  // We produce a form here because the page does not start the form out.
                                           //   We do NOT do this when it is the Discussion Forum Control because
                                           //   the form would have to encompass both the Search and List Threads
                                           //   forms.
        BeginHtmlForm("post", false, c.sMyIPAddress + "/Default.aspx?searchDiscussion", responseBodyArrayList);

      // An ID of -1 means the forum no longer exists. Only a notice is shown, with no input fields
      // or Find button.
      if (iThreadedForumID == -1)
        {
        AppendHtmlHeadingWithStyle("Search the Discussion Forum", 1, "AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityListerTableLeft", userHash, responseBodyArrayList);

        sHtmlBareFeedback = "You cannot search the discussion because the forum no longer exists.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        }
      else
        {
        // The heading shows both the group title and the discussion title for the current group.
        int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
        String sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);
        AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group",
                                  sCurrentAffinityTitle, "Discussion",
                                  sForumTitle, "AffinityBoundingTable",
                                  userHash, responseBodyArrayList);


        // After a small spacer, a centered dialog table is opened with an inner table whose first
        // cell holds the section heading.
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        sHtmlBareFeedback = "<span class=\"AffinityHeading3\">Search the Discussion Forum</span>&nbsp;<br>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 


        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
        sHtmlBareFeedback = "To search this discussion forum, type the word or phrase for which you want to search."
        + " Before you click the Find button, you can further define the search by specifying other words either to include (via AND) or exclude (via NOT) from the search.";

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
        sHtmlBareFeedback = "Enter the word or phrase you seek:";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

          // The keys Keyword, And1, And2, Not1, Not2 and ForumID used here are exactly the request
          // keys SearchDiscussionForum reads. Renaming any of them on one side only silently drops
          // that term from the search.
          AppendHtmlTextArea("Keyword", 2, 50, "", true, true, userHash, responseBodyArrayList);

        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
        sHtmlBareFeedback = "You may enter other words to limit the search further:";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", bAlsoShortenFeedback, responseBodyArrayList);
          // The two AND boxes add terms that every matching message must also contain.
          AppendHtmlField(null, 1, "And1", null, 14, 0, true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "AND:", bAlsoShortenFeedback, responseBodyArrayList);
          AppendHtmlField(null, 1, "And2", null, 14, 0, true, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
        sHtmlBareFeedback = "Use the Not fields if you want to exclude items from the search:";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", bAlsoShortenFeedback, responseBodyArrayList);
          // The two NOT boxes name terms that exclude a message when present.
          AppendHtmlField(null, 1, "Not1", null, 14, 0, true, responseBodyArrayList);
         AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "NOT:", bAlsoShortenFeedback, responseBodyArrayList);
          AppendHtmlField(null, 1, "Not2", null, 14, 0, true, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);
        sHtmlBareFeedback = "Click the Find button when you are ready to perform the search.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
        ConcludeHtmlTableCell(responseBodyArrayList);
        ConcludeHtmlTableRow(responseBodyArrayList); 

        BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogCenter", userHash, responseBodyArrayList);

        if (bThisIsDiscussionForumControl)
          {
          // AppendHtmlSubmitButtonForPostback is required so that the Back button works as expected.
          // The name of the button (first arg) must NOT contain space characters.
          String sUniqueID = (String) userHash[(object) "UniqueID"];
          // In control mode the Find button posts back through the control's UniqueID taken from
          // userHash, with "searchDiscussion" as the postback value.
          AppendHtmlSubmitButtonForPostback("Find", false, sUniqueID, "searchDiscussion",
                                            responseBodyArrayList);
          }
        else
          {
          // In standalone mode a plain submit button sends the form opened above, whose action is
          // Default.aspx?searchDiscussion.
          AppendHtmlSubmitButton("Find", false, responseBodyArrayList);
          }

        // Carries the forum ID with the submission, where SearchDiscussionForum reads it back as
        // request["ForumID"].
        AppendHtmlField(null, 3, "ForumID", iThreadedForumID.ToString(), 0, 0, true, responseBodyArrayList);

        if (!bThisIsDiscussionForumControl)
          {
          // The form is closed only in the mode where this method opened it. In control mode the
          // enclosing page owns the form.
          ConcludeHtmlForm(true, responseBodyArrayList);
          }

        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList); 
        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList); 
        }

      // Closes the first bounding cell and row from the top of the method, in both the -1 branch
      // and the normal branch.
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

      // Both modes show the discussion menu. Standalone pages also add the group menu and the
      // options block, while the control only closes the bounding table.
      DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);

      if (!bThisIsDiscussionForumControl)
        {
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); 

        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
      else
        {
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); 
        }
      } // Affinity.DisplaySearchDiscussionForum

    //---------------------------------------------------------Affinity.SearchDiscussionForum----------------------Affinity.SearchDiscussionForum-------------------
    public void SearchDiscussionForum(bool bThisIsDiscussionForumControl, Hashtable userHash, ArrayList responseBodyArrayList)
      {
      String sHtmlBareFeedback = "";
      Boolean bAlsoShortenFeedback = false;

      HttpRequest request = (HttpRequest) userHash["HttpRequest"];

      //---------Get Values Entered in Form
      String searchText = request["Keyword"];  // null or "" if nothing was entered
      String And1 = request["And1"];
      String And2 = request["And2"];
      String Not1 = request["Not1"];
      String Not2 = request["Not2"];
      String iThreadedForumID = request["ForumID"];  // May be "" if user failed to enter a string

      int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
      String sCurrentAffinityTitle = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);

      String sForumTitle;
      // The search is skipped only when all five boxes are empty. Any non-empty box lets it run,
      // so a submission with only Not1 = "spam" proceeds to the query.
      if ((searchText == null || searchText.CompareTo("") == 0)
      &&  (And1 == null || And1.CompareTo("") == 0)
      &&  (And2 == null || And2.CompareTo("") == 0)
      &&  (Not1 == null || Not1.CompareTo("") == 0)
      &&  (Not2 == null || Not2.CompareTo("") == 0))
        {
        BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
        // The title comes from the raw ForumID text, as in the delete path.
        sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID, userHash, responseBodyArrayList);
        AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group",
                                  sCurrentAffinityTitle, "Discussion",
                                  sForumTitle, "AffinityBoundingTable",
                                  userHash, responseBodyArrayList);

        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
        sHtmlBareFeedback = "<span class=\"AffinityHeading3\">Search Not Conducted</span>";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

        sHtmlBareFeedback = "The search was not conducted because no keyword was entered."
        + "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or click one of the other options listed below.";

        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, false, responseBodyArrayList);

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList); 

        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

        BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
        BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
        // An empty bounding row is opened and closed here before the options block. The method
        // then returns without running any query.
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        return;
        }

      //-----------Make the Entered Values Safe for the SQL Text
      int iForumIDValue;
      // The forum ID is parsed before it goes into SQL text. Non-numeric input such as "abc"
      // becomes "-1", so the WHERE clause still compares against a number.
      String sForumIDForSql = Int32.TryParse(iThreadedForumID, out iForumIDValue) ? iForumIDValue.ToString() : "-1";
      // Each term has its single quotes doubled, because all of them are placed inside
      // single-quoted SQL literals below. The raw values are still used for the emptiness checks.
      String searchTextForSql = EscapeSingleQuotesForSql(searchText);
      String And1ForSql = EscapeSingleQuotesForSql(And1);
      String And2ForSql = EscapeSingleQuotesForSql(And2);
      String Not1ForSql = EscapeSingleQuotesForSql(Not1);
      String Not2ForSql = EscapeSingleQuotesForSql(Not2);

      //-----------Assemble Query String
      String sql = "\"" + searchTextForSql + "\"";
      if (sql == null) sql = "";  // should not be needed....
      // The full-text condition is built from quoted phrases. For Keyword "red car", And1 "blue"
      // and Not1 "old", the result is "red car" AND "blue" AND NOT "old". If Keyword is empty the
      // string starts with an empty pair of double quotes.
      if (And1 != null &&
           And1.Length > 0)
        sql = sql + " AND \"" + And1ForSql + "\"";
      if (And2 != null &&
           And2.Length > 0)
        sql = sql + " AND \"" + And2ForSql + "\"";
      if (Not1 != null &&
           Not1.Length > 0)
        sql = sql + " AND NOT \"" + Not1ForSql + "\"";
      if (Not2 != null &&
           Not2.Length > 0)
        sql = sql + " AND NOT \"" + Not2ForSql + "\"";

      //-----------Run Command and Catch if Service is Disabled

      SqlDataReader myReader = null;

      // bResult becomes false when the full-text query throws. That, or a null reader, selects the
      // fallback query.
      Boolean bResult = true;

      // The same condition string is passed to one CONTAINS on Subject and one on Message. All
      // terms must therefore match within a single column: a post with "red" only in its subject
      // and "blue" only in its message does not match "red" AND "blue".
      string sqlx =

      "select  t.PostID, t.ThreadID, t.ParentID, t.PostLevel, t.SortOrder,  t.UserID, t.Formatting, t.TimeCreated, t.Subject, t.Message, u.FirstName, u.LastName, u.SerfName  from ThreadedForumMessages  as t inner join Users as u"
      + " ON t.UserID = u.UserID where t.ThreadedForumID = " + sForumIDForSql
      + " AND (CONTAINS (Subject, '" + sql + "') OR CONTAINS (Message, '" + sql + "')) ORDER BY t.Subject";

      // Any exception from the full-text attempt is caught without detail and leads to the
      // fallback.
      try
        {
        myReader = SubmitSqlExecuteReader(sqlx, true, userHash); 		// Connection disposed by receiver
        }
      catch
        {
        bResult = false;
        }

      // The fallback uses charindex on each term. Each term may match in either column
      // independently, so the post in the red/blue example above does match here.
      if (bResult == false ||
        myReader == null
         )
        {
        // Search without using the CONTAINS method ("full text service" support can take hours to build on big tables)
        sqlx = "select  t.PostID, t.ThreadID, t.ParentID, t.PostLevel, t.SortOrder,  t.UserID, t.Formatting, t.TimeCreated, t.Subject, t.Message, u.FirstName, u.LastName, u.SerfName  from ThreadedForumMessages  as t inner join Users as u"
           + " ON t.UserID = u.UserID where t.ThreadedForumID = " + sForumIDForSql;

        // Only non-empty boxes add a clause. An empty Keyword adds nothing here, unlike the
        // full-text string.
        if (searchText != null && searchText.Length > 0)
          sqlx += " AND (charindex('" + searchTextForSql + "', Subject) <> 0 "
            + " OR charindex('" + searchTextForSql + "', Message) <> 0) ";
 
        if (And1 != null && And1.Length > 0)
          sqlx += " AND (charindex('" + And1ForSql + "', Subject) <> 0 "
            + " OR charindex('" + And1ForSql + "', Message) <> 0) ";
 
        if (And2 != null && And2.Length > 0)
          sqlx += " AND (charindex('" + And2ForSql + "', Subject) <> 0 "
            + " OR charindex('" + And2ForSql + "', Message) <> 0) ";

        // A NOT clause drops a message when its term occurs in either the subject or the message.
        if (Not1 != null && Not1.Length > 0)
          sqlx += " AND NOT (charindex('" + Not1ForSql + "', Subject) <> 0 "
            + " OR charindex('" + Not1ForSql + "', Message) <> 0) ";

        if (Not2 != null && Not2.Length > 0)
          sqlx += " AND NOT (charindex('" + Not2ForSql + "', Subject) <> 0 "
            + " OR charindex('" + Not2ForSql + "', Message) <> 0) ";

        sqlx += " order by Subject"; 
        // This call is outside the try block, so any exception from the fallback query propagates
        // to the caller.
        myReader = SubmitSqlExecuteReader(sqlx, true, userHash);      // Connection disposed by receiver
        }

      // Display the Resulting Messages
      sHtmlBareFeedback = "";

      // The first bounding cell holds the heading and, when there are results, the introductory
      // sentence.
      BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

      // Display title as heading
      sForumTitle = GetThreadedDiscussionTitle(iThreadedForumID, userHash, responseBodyArrayList);
      AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group",
                                sCurrentAffinityTitle, "Discussion",
                                sForumTitle, "AffinityBoundingTable",
                                userHash, responseBodyArrayList);

      // number3 counts the rows read. It controls the first-row setup, the separators between
      // results and the no-results branch after the loop.
      int number3 = 0;
      if (myReader != null)
        {
        // Toggle some different values to make the search results look different-colored and striped
        Boolean bNoStripe = true;

        while (myReader.Read())
          {
          // On the first row only, the intro text is written, the heading cell is closed and a
          // full-width lister table is opened whose first cell holds the first result.
          if (number3 == 0)
            {
            sHtmlBareFeedback = "<p>Printed below are your search results. Click a message to jump to its place in the discussion.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);

            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
          
            BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
          
            BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGray", userHash, responseBodyArrayList);
            }

          number3 ++;

          // Grab the data and move it into corresponding variables so that contents can be displayed reliably
          int iPostID = (int) myReader["PostID"];
          // Each cast requires a non-null value of that exact type in the column. A database NULL
          // would throw an InvalidCastException and end the page.
          int iThreadID = (int) myReader["ThreadID"];
          int iParentID = (int) myReader["ParentID"];
          int iPostLevel = (int) myReader["PostLevel"];
          int iSortOrder = (int) myReader["SortOrder"];
          int iUserID = (int) myReader["UserID"];
          int iFormatting = (int) myReader["Formatting"];
          String sTimeCreated = (String) myReader["TimeCreated"];
          String sSubject = (String) myReader["Subject"];
          String sMessage = (String) myReader["Message"];
          String sFirstName = (String) myReader["FirstName"];
          String sLastName = (String) myReader["LastName"];
          String sSerfName = (String) myReader["SerfName"];

          if (number3 > 1)  // That is, before display the 2nd and greater entries found, first append a horizontal line.
            {             
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

            // Separator styles alternate starting with striped: result 2 is striped, result 3
            // plain, result 4 striped, and so on.
            if (bNoStripe == true)  // Append a line above current found message
              {
              BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
              BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashedStriped", userHash, responseBodyArrayList);
              bNoStripe = false;
              }
            else
              {
              BeginHtmlRowWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
              bNoStripe = true;

              BeginHtmlColumnWithStyle("AffinityInnerListerLeftBorderGrayDashed", userHash, responseBodyArrayList);
              }
            }

          // Format the time in a human-readable and sortable form
          long lJava = Convert.ToInt64(sTimeCreated);
          // TimeCreated is stored as text holding a whole number, which JavaDate takes directly.
          // Convert.ToInt64 throws a FormatException for any other text.
          JavaDate date = new JavaDate(lJava);

          // Each result gets its own small table with a date line and a link line. The table is
          // closed at the end of each loop pass.
          BeginHtmlTableWithStyle("SortByDateEntry", userHash, responseBodyArrayList);

          // First Row: time the message was created
          BeginHtmlRowWithStyle("SortByDateEntry", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("SortByDateLine1", userHash, responseBodyArrayList);
          sHtmlBareFeedback = "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + date.toLocaleString() + "<br>";
          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 

          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          BeginHtmlRowWithStyle("SortByDateLine2", userHash, responseBodyArrayList);
          BeginHtmlColumnWithStyle("SortByDateLine2", userHash, responseBodyArrayList);

          if (sSubject.Trim().Length == 0) sSubject = "Reply";  // Handles case where user submits a blank subject with a response

          // For thread 12 and post 345, control mode posts back "ViewThread.12.345#bookmark",
          // while standalone mode links to Default.aspx?ViewThread.12.345#bookmark. The subject
          // and names are converted with ConvertHtmlHexCodesToChars before display.
          if (bThisIsDiscussionForumControl)
            {
            String sUniqueID = (String) userHash[(object) "UniqueID"];
            sHtmlBareFeedback = "<a class=\"SortByDateEntry\" href=\"javascript:__doPostBack('" + sUniqueID + "','ViewThread." + iThreadID + "." + iPostID + "#bookmark')\" name=\"" + sUniqueID + "\">"
            + ConvertHtmlHexCodesToChars(sSubject, false) + " by " + ConvertHtmlHexCodesToChars(sFirstName, false) + " " + ConvertHtmlHexCodesToChars(sLastName, false) + " \"" + ConvertHtmlHexCodesToChars(sSerfName.Trim(), false) + "\"</a><br>";

            }
          else
            {
            sHtmlBareFeedback = "<a class=\"SortByDateEntry\" href=\"" + c.sMyIPAddress + "/Default.aspx?ViewThread." + iThreadID + "." + iPostID + "#bookmark\">"
            + ConvertHtmlHexCodesToChars(sSubject, false) + " by " + ConvertHtmlHexCodesToChars(sFirstName, false) + " " + ConvertHtmlHexCodesToChars(sLastName, false) + " \"" + ConvertHtmlHexCodesToChars(sSerfName.Trim(), false) + "\"</a><br>";
            }

          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, bAlsoShortenFeedback, responseBodyArrayList);
          ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
          ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
          ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
          } // While
        // The reader is closed after the last row. In the no-results case it is still closed here
        // when it is not null.
        myReader.Close();
        } // If not null myReader

      // Zero rows, or a null reader, shows the no-match dialog. Otherwise the last result's cell
      // and row and the lister table opened for the first result are closed.
      if (number3 == 0)
        {
        BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

        BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);
        sHtmlBareFeedback = "No messages matched your search criteria.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, false, responseBodyArrayList);

        sHtmlBareFeedback = "<p>Click your browser's <a class=\"AffinityDialogInnerTable\" href=\"JavaScript:history.back()\">back button</a> to modify your search criteria, or scroll down for other options.";
        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtmlBareFeedback, false, responseBodyArrayList);

        ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

        ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList); 
        }
      else
        {
        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
        ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
        }

      // Closes the bounding cell that holds the results: either the one opened on the first row
      // or, when nothing was found, the first one.
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList); 
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);

      DisplayCurrentDiscussionGenericWhatToDoMenu(userHash, responseBodyArrayList);

      // The footer matches DisplaySearchDiscussionForm: standalone pages add the group menu and
      // options block, while the control only closes the bounding table.
      if (!bThisIsDiscussionForumControl)
        {
        AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

        DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);

        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); 

        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
      else
        {
        ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList); 
        }
      } // Affinity.SearchDiscussionForum

    //---------------------------------------------------------Affinity.EscapeSingleQuotesForSql----------------------Affinity.EscapeSingleQuotesForSql-------------------
    private static String EscapeSingleQuotesForSql(String sText)
      {
      // A null term stays null, and the callers check the raw value before using the escaped one.
      // Otherwise each single quote is doubled, so "it's" becomes "it''s" and stays inside a
      // single-quoted SQL literal.
      if (sText == null) return null;
      return sText.Replace("'", "''");
      } // Affinity.EscapeSingleQuotesForSql

    } // ...Class Affinity : Utility
  } // ...Namespace Serf
