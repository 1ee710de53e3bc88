/*
 * Renders the e-mail services landing page for the current affinity. It first runs the same access
 * check as the other e-mail pages; on a denial it returns with only a feedback message. Otherwise
 * it opens a bounding table with the affinity title, writes a short explanation, and places the
 * e-mail services menu in a centered dialog table. The double-column affinity menu and the
 * user-type options follow below the dialog. Helpers append to responseBodyArrayList in call
 * order, so moving a Begin or Conclude call changes the nesting of the emitted tables.
 */
using System.Collections;
using Serf;

namespace Serf
{

public partial class Affinity : Serf.Utility
{

  public void DisplayAffinityEmailMenu(Hashtable userHash, ArrayList responseBodyArrayList) 
  {

    // The affinity id is passed as a string to both the access lookup and the title lookup below.
    int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);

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

    // The title is fetched only after access is granted, so a denied request makes no title
    // lookup.
    string sAffinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

    // The beginning will be a bounding table, with one row and one column.  
    // The subsequent content will all go into that column until we "conclude"
    // the table with an "END" call (because the table was "True")

    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

    AppendHtmlHeadingWithStyle(sAffinityTitle,
      1,
      "AffinityBoundingTable",
      userHash, 
      responseBodyArrayList);

    // The next will be a dialog-bounding table, with one row and one column. The
    // subsequent content will all go into that one column.

    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    string sContent = "<span class=\"AffinityHeading3\">E-mail Services</span>";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
      userHash,
      responseBodyArrayList);

    // These three fragments are appended separately but read as one sentence; the <p> in the next
    // fragment starts a new paragraph.
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "E-mail services enable you to send messages to members of this ", false, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "group and set options that enable you to be notified via e-mail of ", false, responseBodyArrayList);
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "things that are happening in this group.", false, responseBodyArrayList);

    sContent = "<p>What would you like to do? Click one of the following e-mail services, ";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

    sContent = "or choose one of the other options below.<br>&nbsp;";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    // The e-mail services menu is this page's main content and sits in the centered inner column.
    DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, 
    responseBodyArrayList);

    // conclude dialog
    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

    // conclude dialog
    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityBoundingTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft",
      userHash,
      responseBodyArrayList);


    // Affinity generic what-to-do menu must appear on same page as affinity name/emblem
    DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
    userHash, 
    responseBodyArrayList);


    // Only one bounding level is concluded here. The grid and several-recipients pages conclude
    // two, because they also open a centered bounding table.
    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


    // User-type options are appended after the bounding table is closed.
    AppendHtmlOptionsForUserTypeAndLevel(true, true, 
      userHash, 
      c.bCenteringDueToSidebar, 
      responseBodyArrayList);

  }

}

}
