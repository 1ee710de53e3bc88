/*
 * Renders a form where the user whose id is in userHash under ID chooses whether to appear on, or
 * hide from, the lists other members use to send e-mail. It reads the user's current setting and
 * shows two radio buttons sharing the name AffinityEmail, with the matching one checked. The
 * choice posts to Default.aspx with the affinityEmailSettings query. The hide value offered here
 * is the same constant that the affinity-mode queries in DisplayAffinityEmailGrid compare the
 * stored setting against. Headings, the e-mail services menu, the double-column affinity menu and
 * the user-type options surround the form.
 */
using System.Data.SqlClient;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Xsl;
using System.Web; 
using System.Web.Security;
using Serf;
using System.Timers;

namespace Serf
{
public partial class Affinity : Serf.Utility
{

  public void DisplayAffinityEmailHideFromEmailGridForm(Hashtable userHash,
    ArrayList responseBodyArrayList) 
  {

    // userHash must hold a boxed int under ID, or this unboxing cast throws; the setting read
    // below belongs to that user.
    int userID = (int) userHash["ID"];

    BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

    int affinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
    string affinityTitle = GetAffinityTitle(affinityID.ToString(), userHash, responseBodyArrayList);

    // Get the current e-zine title for a possible sidebar.

    int ezineID = GetIDofCurrentEzine(userHash, responseBodyArrayList);
    string ezineTitle = GetEzineTitle(ezineID.ToString(), userHash, responseBodyArrayList);


    AppendHtmlAffinityHeadingsWithStyle
      (
      affinityID,
      "Group",
      affinityTitle,
      "E-mail",
      "Privacy settings",
      "AffinityBoundingTable",
      userHash, 
      responseBodyArrayList);

    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

    // The next will be a dialog-bounding table, with one row and one column. The
    // subsequent content will all go into that one column.

    BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);

    BeginHtmlForm("post", true, c.sMyIPAddress 
      + "/Default.aspx?affinityEmailSettings", 
      responseBodyArrayList);

    string sContent = "<span class=\"AffinityHeading3\">Hide From E-mail Settings</span>";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
      userHash,
      responseBodyArrayList);

    sContent = "Use the buttons below to choose whether or not you want to hide from this group's "
      + "e-mail services. If you choose to hide, your name will not appear on the list of users to "
      +"whom other members can send e-mail.";
    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sContent, false, responseBodyArrayList);

    // Display In or Out radio button indicator

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(userHash, responseBodyArrayList);

    // The setting is per user and not per affinity. The affinity-mode queries in
    // DisplayAffinityEmailGrid filter on it with no affinity condition, so a choice made here
    // applies in every group.
    int hideAffinityEmailSetting =
      GetHideFromEmailSettingInAllAffinities(userID, userHash, responseBodyArrayList);

    bool radioButtonSetting = false;
    // Each button is checked only on an exact match, so a setting equal to neither constant leaves
    // both buttons unchecked.
    if (hideAffinityEmailSetting == c.PREFER_TO_BE_VISIBLE_TO_AFFINITY_EMAIL) 
      radioButtonSetting = true;

    // Both buttons share the name AffinityEmail, so a browser submits only the chosen one, with
    // the constant's ToString() as its value.
    AppendHtmlRadioButton("AffinityEmail",
    c.PREFER_TO_BE_VISIBLE_TO_AFFINITY_EMAIL.ToString(),
    radioButtonSetting,
    "Include Me On the E-mail List",
    responseBodyArrayList
   );

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft",
      userHash,
      responseBodyArrayList);

    radioButtonSetting = false;
    if (hideAffinityEmailSetting == c.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL) 
      radioButtonSetting = true;

    AppendHtmlRadioButton("AffinityEmail",
    c.PREFER_TO_HIDE_FROM_AFFINITY_EMAIL.ToString(),
    radioButtonSetting,
    "Hide Me From the E-mail List",
    responseBodyArrayList
   );

    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityDialogInnerTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableCenter",
      userHash,
      responseBodyArrayList);

    AppendHtmlSubmitButton
      ("Submit", 
      false,
      responseBodyArrayList);

    // conclude dialog
    ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);

    // conclude dialog
    ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);

    // Closing the form after the dialog tables keeps both radio buttons and the Submit button
    // inside it.
    ConcludeHtmlForm(true, responseBodyArrayList);

    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);

    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityBoundingTable",
      userHash,
      responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityBoundingTableCenter",
      userHash,
      responseBodyArrayList);

    DisplayCurrentEmailServicesGenericWhatToDoMenu(userHash, 
    responseBodyArrayList);

    // close the columns and rows of the email menu
    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    // open an spaalso bound the bash-content with a row and columns
    BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);

    BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);

    // Affinity generic what-to-do menu (show double column version)
    DisplayCurrentAffinityGenericWhatToDoMenu(c.AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, 
      userHash, 
      responseBodyArrayList);

    // Close the last set of spans also
    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);

    // Only one bounding level is concluded at the end, matching the single bounding table opened
    // at the top.
    ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);

    AppendHtmlOptionsForUserTypeAndLevel(true, true, 
      userHash, c.bCenteringDueToSidebar, responseBodyArrayList);     

  }

}

}
