/*
 * Renders a page listing people the user can e-mail, as a grid of names paired with addresses, in
 * one of two modes chosen by the caller. In control mode it lists everyone on the roster of the
 * course held in userHash. Otherwise it works for the current affinity: it returns an
 * access-denied message when DoWeDisableEmailInThisAffinity says so, and otherwise lists either
 * roster members or affinity members, leaving out users whose hide-from-e-mail setting is set.
 * Query rows become two parallel lists that DisplayHtmlAffinityNameLinkGrid turns into the grid.
 * Markup comes from helper calls that append to responseBodyArrayList in call order, so the order
 * of Begin and Conclude calls sets the table nesting.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Xml.Xsl;
using System.Web; 
using System.Web.Security;
using Serf;
using System.Timers;

namespace Serf
{
public partial class Affinity : Serf.Utility
{

  public void DisplayAffinityEmailGrid(bool bThisIsEmailGridControl, Hashtable userHash,
    ArrayList responseBodyArrayList) 
  {

    // userHash must hold a boxed int under Course; a missing entry makes this unboxing cast throw
    // before anything else runs.
    int courseID = (int) userHash["Course"];

    Roster roster = new Roster();
    // The roster id is looked up in both modes, but only the roster queries below use it; the
    // affinity-member query ignores it.
    int rosterID = roster.getRosterIDforCourse(courseID, userHash, responseBodyArrayList);

    ArrayList nameHtmlArrayList = new ArrayList();
    ArrayList emailArrayList = new ArrayList();

    string sql = null;

    string userName = "";
    string html = "";
    int affinityID = -1;
    string affinityTitle = "";
    bool bEmblemOnRoster = false;

    if (bThisIsEmailGridControl) // we can use email control on any roster, like sponsee roster
    {
      // Control mode lists every user on the roster with no hide-setting filter, sorted by last
      // name and then first name.
      sql = "Select FirstName, LastName, Email from Users "
        + "where UserID in (select UserID from Rosters "
        + "where RosterID = " + rosterID + ") "
        + "order by LastName, FirstName";

      bEmblemOnRoster = true;

    }

    else // an affinity group is depending on this email control
    {
      // The access check runs before any bounding table is opened, so a denial returns with only
      // the feedback message and leaves no open tables from this method.
      affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

      if (DoWeDisableEmailInThisAffinity(affinityID.ToString(), userHash))
      {
        AppendHtmlTotalAffinityFeedbackMessage
          ("Access Denied", 
          "You may not use email services in this affinity ",
          "because it does not have access to email.",
          "",
          "",
          userHash,
          responseBodyArrayList);
        return;
      }

      affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

      // To get just emblem-holding members of roster, check to see how emblem is used in this
      // affinity (Emblem "Assistant Leader" confers title "AssistantLeader")
      sql = "select * from AffinityProperties where AffinityID = " + affinityID
      + " and PropertyID = " + c.AFFINITY_PROPERTY_ALL_ON_ROSTER_HAVE_THIS_ROLE;
      // A non-null result means the affinity has a row for the all-on-roster-have-this-role
      // property, which switches the listing to the course roster; no row keeps the
      // affinity-member listing.
      object propertyIDobj = SubmitSqlExecuteScalar(sql, userHash); // may be null

      if (propertyIDobj != null)
        bEmblemOnRoster = true;

      // listing either members of roster with this title, or just affinity members
      if (bEmblemOnRoster)
        sql = "Select FirstName, LastName, Email from Users "
          + "where UserID in (select UserID from Rosters "
          + "where RosterID = " + rosterID + " and UserID not in "
          + "(select UserID from UserProperties where PropertyID = "
          + c.USERPROPERTY_ShowOrHideFromEmailInAllAffinities
          + " and Setting = '" + c.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL + "')) "
          + "order by LastName, FirstName";
      else
        sql = "Select FirstName, LastName, Email from Users "
          + "where UserID in (select UserID from AffinityMembers "
          + "where AffinityID = " + affinityID + " and UserID not in "
          + "(select UserID from UserProperties where PropertyID = "
          + c.USERPROPERTY_ShowOrHideFromEmailInAllAffinities
          + " and Setting = '" + c.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL + "')) "
          + "order by LastName, FirstName";
    }

    // Both affinity queries and the control-mode query return the same three columns, which the
    // loop below reads by name.
    SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);

    // A null reader ends the method before any markup is emitted, so the caller gets no page
    // content from this call.
    if (reader == null) return;

    // Now loop through the results and make a list
    while (reader.Read())
    {
      // A database NULL here comes back as DBNull, which the "as" conversion turns into null,
      // so the null branches cover both.
      string firstName = reader["FirstName"] as string;
      if (firstName != null) firstName = firstName.Trim(); else firstName = "";

      string lastName = reader["LastName"] as string;
      if (lastName != null) lastName = lastName.Trim(); else lastName = "";

      // Names are shown as "Last, First" after trimming. For example, LastName " Smith " with a
      // null FirstName gives "Smith, ".
      userName = lastName + ", " + firstName;
      nameHtmlArrayList.Add(userName);

      string email = reader["Email"] as string;
      if (email != null) email = email.Trim(); else email = "";

      // An entry is added for every row, even when the address is empty, so index i in both lists
      // always refers to the same user.
      emailArrayList.Add(email);        
    }
    reader.Close();

    // Now return the list or a message 

    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

    // Only affinity mode shows the affinity title as a level-1 heading; control mode shows no
    // title.
    if (!bThisIsEmailGridControl)
    {
      AppendHtmlHeadingWithStyle(affinityTitle,
        1,
        "AffinityBoundingTable",
        userHash, 
        responseBodyArrayList);
    }

    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    string sContent = "";

    // Zero rows can come from an empty roster or an empty affinity. In affinity mode it can also
    // mean every member was removed by the hide filter.
    if (nameHtmlArrayList.Count == 0) // Empty roster
    {

      html = "<span class=\"AffinityHeading3\">Send E-mail</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);

      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable",
        userHash,
        responseBodyArrayList);

      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
        userHash,
        responseBodyArrayList);

      sContent = "The roster has no users in it yet, ";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

      sContent = "so you cannot send them e-mail.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);
    }

    else
    {
      html = "<span class=\"AffinityHeading3\">Send E-mail</span>";

      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, html, false, responseBodyArrayList);

      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable",
        userHash,
        responseBodyArrayList);

      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
        userHash,
        responseBodyArrayList);

      sContent = "To send e-mail, click on a name in the grid below. ";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

      sContent = "Users whose names are inactive have not yet registered their e-mail addresses.";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable",
        userHash,
        responseBodyArrayList);

      BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
        userHash,
        responseBodyArrayList);

      // Selection mode 0 is passed here. The several-recipients form passes 1 or 2 to the same
      // grid method.
      DisplayHtmlAffinityNameLinkGrid(0, nameHtmlArrayList, emailArrayList, 
        userHash, responseBodyArrayList);

    }

    // conclude dialog
    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

    // conclude dialog
    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityBoundingTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",
      userHash,
      responseBodyArrayList);


    // Affinity generic what-to-do menu must appear on same page as affinity name/emblem

    BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    // The e-mail services menu appears in both modes, inside the centered bounding table opened
    // just above.
    DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, 
    responseBodyArrayList);

    // if this is not email panel control, but is affinity on its own bash
    if (!bThisIsEmailGridControl)
    {

      // close the columns and rows of the email menu
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      // open an spaalso bound the bash-content with a row and columns
      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      // Affinity mode closes the menu's row, then opens a left-aligned row for the double-column
      // affinity menu.
      BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

      // Affinity generic what-to-do menu (show double column version)
      DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
        userHash, 
        responseBodyArrayList);

      // Close the last set of spans also
      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
      BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
      // Two bounding levels are concluded here, matching the bounding table opened at the top and
      // the centered one opened before the e-mail services menu.
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

      // User-type options are appended only in affinity mode, after both bounding levels are
      // closed.
      AppendHtmlOptionsForUserTypeAndLevel(true, true, 
        userHash, c.bCenteringDueToSidebar, responseBodyArrayList);     

    }

    else // Conclude the outer spaalso bounding columns and rows 
    {
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
      // Control mode closes the same two bounding levels but adds neither the affinity menu nor
      // the user options.
      ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

    }
  }

}

}
