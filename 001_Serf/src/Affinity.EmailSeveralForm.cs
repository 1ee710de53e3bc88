/*
 * Renders a post form for sending one e-mail to several members of the current affinity, preset
 * either for all members or for selected ones. It registers two empty lists in userHash, checks
 * that e-mail is allowed in the affinity, and has fillEmailArrayListsForAffinity gather the
 * members. It then builds the form: a subject field, an HTML body area, a Send button, and a name
 * grid driven by those same lists, with the affinity id carried inside the form. The form posts
 * back to Default.aspx with the affinityEmailSeveral query. Below it come the e-mail services
 * menu, the double-column affinity menu and the user-type options, with call order fixing the
 * table nesting.
 */
using System.Data.SqlClient;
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

  public void DisplayAffinityEmailSeveralForm(bool bPresetFormToSendToEveryone, 
  Hashtable userHash,ArrayList responseBodyArrayList) 
  {

    // The grid below is handed these same list objects, so anything added through the userHash
    // entries shows up in the grid; names and addresses must stay in step by index.
    ArrayList nameHtmlArrayList = new ArrayList();
    ArrayList emailArrayList = new ArrayList();

    // Hashtable.Add throws if the key is already present, so this method fails on a userHash that
    // already holds either key. The lists are added before the access check, so they stay in
    // userHash even after a denial.
    userHash.Add("affinityMemberNameArrayList", nameHtmlArrayList);
    userHash.Add("affinityMemberEmailArrayList", emailArrayList);


    string content = "";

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

    // fills the array list with each member of the affinity
    fillEmailArrayListsForAffinity(affinityID, userHash, responseBodyArrayList);

    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

    // The title is looked up only after the member lists are filled and the bounding table is
    // opened.
    string affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

    // The preset flag changes only the headings, the intro sentence and the grid's initial
    // selection; the fields and the member lists are built the same way in both cases.
    if (bPresetFormToSendToEveryone) // from admin menu
    {
      AppendHtmlAffinityHeadingsWithStyle
        (
        affinityID,
        "Group",
        affinityTitle,
        "E-mail",
        "All members",
        "AffinityBoundingTable",
        userHash, 
        responseBodyArrayList);
    }

    else // from associates menu
    {
      AppendHtmlAffinityHeadingsWithStyle
        (
        affinityID,
        "Group",
        affinityTitle,
        "E-mail",
        "Selected members",
        "AffinityBoundingTable",
        userHash, 
        responseBodyArrayList);
    }

    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

    // The next will be a dialog-bounding table, with one row and one column. The
    // subsequent content will all go into that one column.

    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    // The form opens inside the inner dialog table, so the subject, body, Send button, grid and
    // AffinityID field all fall between it and ConcludeHtmlForm.
    BeginHtmlForm("post", true, c.sMyIPAddress 
      + "/Default.aspx?affinityEmailSeveral", 
      responseBodyArrayList);

    if (bPresetFormToSendToEveryone) // from admin menu
    {
      content = "<span class=\"AffinityHeading3\">Send E-mail to All Members</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable",
        userHash,
        responseBodyArrayList);

      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
        userHash,
        responseBodyArrayList);

      content = "This Web form enables you to send an e-mail message to every member of this group.";
    }

    else // from associates menu
    {
      content = "<span class=\"AffinityHeading3\">Send E-mail to Selected Members</span>";
      AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

      ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

      ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

      BeginHtmlRowWithStyle("AffinityDialogInnerTable",
        userHash,
        responseBodyArrayList);

      BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
        userHash,
        responseBodyArrayList);

      content = "This Web form enables you to send an e-mail message to selected members of this group.";
    }

    // Appends whichever intro sentence the branch above chose, after that branch has opened the
    // left column.
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

    content = "<p>What is the topic or title that you would like to appear as the subject of " 
      + "the e-mail message when it appears in the user's inbox?";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

    // Subject is the name the posted value will carry; the empty string leaves the field blank.
    AppendHtmlField
      ("Subject: ", 
      1, 
      "Subject", 
      "",  
      80, 
      120, 
      true, 
      responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
      userHash,
      responseBodyArrayList);

    AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

    content = "Enter the message in the box below.  The message may contain HTML tags. " 
      + "To create line feeds in the message, use the HTML break or paragraph tags.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    // Body is the text area's name. The instructions above ask for HTML tags, so line breaks in
    // the message must be written as tags.
    AppendHtmlTextArea("Body", 20, 70, null, true, false, userHash, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
      userHash,
      responseBodyArrayList);

    content = "In the list below, users whose names are checked will receive the message. " 
      + "Check the names to whom you want the message to be sent. Click the Send button "
      + "only when you are sure you are ready to send the message.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, content, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    // The Send button is emitted above the name grid but still inside the form.
    AppendHtmlSubmitButton
      ("Send", 
      false,
      responseBodyArrayList);

    // Opened from the admin menu (flag true), the grid gets 2; from the associates menu it gets 1.
    // DisplayAffinityEmailGrid passes 0 to the same grid method.
    int radioButtonInitialSelection = 1;
    if (bPresetFormToSendToEveryone) radioButtonInitialSelection = 2;

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    DisplayHtmlAffinityNameLinkGrid(radioButtonInitialSelection,
      nameHtmlArrayList, emailArrayList,
      userHash, 
      responseBodyArrayList);

    // AffinityID is appended before ConcludeHtmlForm so that the post carries the group id along
    // with the subject, body and selections.
    AppendHtmlField(null, 
      3, 
      "AffinityID", 
      affinityID.ToString(),  
      0, 
      0, 
      true, 
      responseBodyArrayList);

    // The form ends here, before the dialog tables are concluded; the hide-settings page closes
    // its form after them instead.
    ConcludeHtmlForm(true, responseBodyArrayList);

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

    // A second, centered bounding table is opened for the menus. Together with the one from the
    // top, it accounts for the two bounding conclusions at the end.
    BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    // Affinity email menu

    DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, 
    responseBodyArrayList);

    // close the columns and rows of the email menu
    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    // open an spaalso bound the bash-content with a row and columns
    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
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
    // Both bounding levels are closed before the user-type options are appended.
    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

    // end email menu

    AppendHtmlOptionsForUserTypeAndLevel(true, true, 
      userHash, c.bCenteringDueToSidebar, responseBodyArrayList);     

  }

}

}
