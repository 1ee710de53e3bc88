/*
 * Builds the HTML for a syllabus index portlet as a sequence of markup strings appended in order
 * to responseBodyArrayList, each call adding one index entry. The collapsible-panel methods nest a
 * group div, a panel div per tab, a content div holding a ul, and an optional NestedMenu div with
 * an inner ul. Four booleans in userHash record which of these are open, so that consecutive calls
 * can continue, close or reopen them. Each of those methods reads all four flags on entry, changes
 * local copies while writing markup and writes all four back on exit, so calls must run one after
 * another against the same userHash and list. Tabbed methods start a new panel, Primary and plain
 * methods add to the current one, and the indented item goes into a nested list.
 * appendSyllabusIndexTableRow instead emits a self-contained two-cell table through the base table
 * helpers and leaves the flags alone.
 */
using System;
using System.Collections;

namespace Serf
{
  public partial class Syllabus : Utility
  {
    /// <summary>
    /// Closes whatever panel structure earlier calls left open, starts a new panel whose tab shows
    /// the class label, then opens that panel's content list and puts one item in it. The tab text
    /// is sIndexLabel when it is non-empty and not "0". Otherwise it is sClassTermToUse, the
    /// counter and then either sDateString or sText. For example, term "Class", counter 3 and no
    /// date give "Class 3: " followed by sText.
    /// </summary>
    public void appendSyllabusIndexPortletClassTitleTabbed(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                         String sClassTitleIcon, String sAltTextKey, String sText, String sClassTermToUse, int iClassCounter,
                                                         String sDateString, String sIndexLabel, String sIndexIcon, bool bStripeThisTab)
    {
      // All four flags must already be in userHash as booleans. Unboxing a missing key (null)
      // throws NullReferenceException, and a non-bool value throws InvalidCastException. These
      // locals are copies, so later calls see changes only through the write-back at the end of
      // the method.
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      String sLine = "";

      // The group div is opened only when the flag is false, and none of these methods writes its
      // end tag, so once one call sets the flag every later call skips this block.
      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      // Closing runs innermost first: the nested ul and its NestedMenu div, then the content ul
      // and div, then the panel div. Reordering these three blocks would emit end tags that do not
      // match the elements that are open.
      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      if (bCollapsiblePanelContentListIsOpened)
      {
        // Close items list
        sLine = "              </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "             </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelContentListIsOpened = false;
      }

      if (bCollapsiblePanelDivIsOpened)
      {
        // Close CollapsiblePanel div
        sLine = "          </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = false;
      }

      // Open CollapsiblePanel div
      sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
      // A new panel is opened every time, after any previous one was closed above. Its id comes
      // from iEventID, so 42 gives id="panel42", and the id is only as unique as the event ids
      // passed in.
      responseBodyArrayList.Add(sLine);
      bCollapsiblePanelDivIsOpened = true;

      // Open CollapsiblePanelTab div
      sLine = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\"";
      // bStripeThisTab chooses between two inline background colours, so the caller can alternate
      // shading between successive tabs.
      if (bStripeThisTab)
        sLine += " style=\"background-color: #d9e1e3\"";
      else
        sLine += " style=\"background-color: #e5e5e5\"";
      sLine += ">";
      sLine += "<div class=\"IndexTabImageWrapper\">";

      String sIconToUse = "<img src=\"";
      // An sIndexIcon longer than one character is used, and a value not starting with "http" is
      // treated as relative and prefixed with c.sSerfWebDirectoryURL. Otherwise the class-title
      // branch runs, and its last assignment leaves the item with the icon_chapter.gif image.
      // base.AppendAltTextTag is called before the closing '>' is appended, so whatever it adds
      // lands inside the img tag.
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sClassTitleIcon != null) && !(sClassTitleIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sClassTitleIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sClassTitleIcon == null) || (sClassTitleIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      // The tab itself always shows icon_blank.gif. The icon chosen above appears only in the list
      // item written after the content list opens.
      sLine += "<img src=\"" + c.sSerfWebDirectoryURL + "icon_blank.gif\" alt=\"\">";
      sLine += "</div>\r";
      sLine += "<div class=\"IndexTabLabelWrapper\">";

      // An sIndexLabel of "0" counts the same as null or empty, that is, as no label. Here a
      // usable label goes into the tab as given, without passing through
      // ReplaceSerfSpecialCodesInText.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        sLine += sIndexLabel;
      }
      else
      {
        sLine += sClassTermToUse + " " + iClassCounter + ": ";
        // sDateString is used only when it is longer than one character. A one-character value
        // counts as absent, and sText is shown after the prefix instead.
        if ((sDateString != null) && (sDateString.Length > 1))
          sLine += sDateString;
        else
          sLine += sText;
      }

      sLine += "</div>\r";
      sLine += "</div>\r";
      // The tab div, its image wrapper and its label wrapper go into the list as a single entry.
      responseBodyArrayList.Add(sLine);

      // Open CollapsiblePanelContent div
      sLine = "              <div class=\"CollapsiblePanelContent\">\r";
      responseBodyArrayList.Add(sLine);

      sLine = "              <ul>\r";
      responseBodyArrayList.Add(sLine);
      // The content div and ul are left open and flagged. The next Primary or plain call then adds
      // its item to this same list, and the next Tabbed call closes it.
      bCollapsiblePanelContentListIsOpened = true;

      // The first item repeats sText with the chosen icon, so the tab label and this entry differ
      // whenever a label or class prefix was used in the tab.
      sLine = "<li><div class=\"IndexIcon\">" + sIconToUse + "</div><div class=\"IndexLabel\">" + sText + "</div></li>\r";
      responseBodyArrayList.Add(sLine);

      // All four flags are written back, unchanged ones included, so the next call starts from the
      // state this call's markup left behind.
      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }


    /// <summary>
    /// Adds a class entry as a list item to the current panel. It opens the group, panel, content
    /// div and ul only if they are not already open, and closes a nested list first so the item
    /// sits at the outer level. Unlike the plain variant, it opens the content div without any tab
    /// div.
    /// </summary>
    public void appendSyllabusIndexPortletClassTitlePrimary(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                            String sClassTitleIcon, String sAltTextKey, String sText, String sClassTermToUse, int iClassCounter,
                                                            String sDateString, String sIndexLabel, String sIndexIcon, bool bStripeThisTab)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      // With a usable sIndexLabel, sText is expected to begin with an opening tag such as an
      // anchor. Everything up to and including the first '>' is kept, and the label, after
      // ReplaceSerfSpecialCodesInText, becomes the link text. For example, in <a
      // href="x">Intro</a> the first '>' is at index 11, so the result is <a href="x"> plus the
      // processed label plus "</a>". If sText has no '>', IndexOf returns -1 and Substring(0, 0)
      // keeps nothing.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }
      String sLine = "";

      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel Group div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      // If no tab call has opened a panel yet, one is opened here. An index that begins with a
      // Primary entry therefore still gets a panel, but one with no tab div.
      if (!bCollapsiblePanelDivIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = true;
      }

      // A nested list left open by appendSyllabusIndentedIndexPortletItem is closed, so this entry
      // goes back to the outer ul.
      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      // The content flag is not set inside this block but after the item is written, so it ends up
      // true in both cases.
      if (!bCollapsiblePanelContentListIsOpened)
      {
        // Open CollapsiblePanelContent div
        sLine = "              <div class=\"CollapsiblePanelContent\">\r";
        responseBodyArrayList.Add(sLine);

        // Open items list
        sLine = "              <ul>\r";
        responseBodyArrayList.Add(sLine);
      }

      String sIconToUse = "<img src=\"";
      // The icon is chosen as in the tabbed variant. An sIndexIcon longer than one character is
      // used and prefixed with c.sSerfWebDirectoryURL when relative; otherwise the item ends up
      // with the chapter image.
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sClassTitleIcon != null) && !(sClassTitleIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sClassTitleIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sClassTitleIcon == null) || (sClassTitleIcon.CompareTo("") == 0))
          sIconToUse = "";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      sLine = "                   <li><div class=\"IndexIcon\">" + sIconToUse + "</div>";
      sLine += "<div class=\"IndexLabel\">";

      // A labelled entry uses sText as rebuilt at the top of the method.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        sLine += sText;
      }
      else
      {
        // An unlabelled entry splits sText at its first '>' and inserts the class prefix at the
        // start of the link text. For example, sText <a href="x">Intro</a>, term "Class", counter
        // 3 and no date give <a href="x">Class 3: Intro</a>.
        int iIndex = sText.IndexOf(">");
        String sFirstPart = sText.Substring(0, iIndex + 1);
        String sSecondPart = sText.Substring(iIndex + 1);

        sLine += sFirstPart;
        sLine += sClassTermToUse + " " + iClassCounter + ": ";

        // A date of two or more characters replaces the original link text, and a new "</a>"
        // closes the anchor. Otherwise the rest of sText, including its own end tag, follows the
        // prefix.
        if ((sDateString != null) && (sDateString.Length > 1))
          sLine += sDateString + "</a>";
        else
          sLine += sSecondPart;
      }

      sLine += "</div>";
      sLine += "</li>\r";
      responseBodyArrayList.Add(sLine);
      // The flag now records that an item sits in an open content ul, so the next entry of this
      // kind adds to it instead of opening another.
      bCollapsiblePanelContentListIsOpened = true;

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }

    /// <summary>
    /// Works like the Primary variant, with one difference when no content list is open. It first
    /// writes a tab div holding only &amp;nbsp; before the content div, so the panel still has a
    /// tab, and it sets the content flag as soon as the list opens.
    /// </summary>
    public void appendSyllabusIndexPortletClassTitle(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                     String sClassTitleIcon, String sAltTextKey, String sText, String sClassTermToUse, int iClassCounter,
                                                     String sDateString, String sIndexLabel, String sIndexIcon)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }
      String sLine = "";

      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      if (!bCollapsiblePanelDivIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = true;
      }

      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      // Tab, content div and ul are written together, and only when no content list is open. If a
      // Primary call has already opened the list in this panel, no tab is added afterwards.
      if (!bCollapsiblePanelContentListIsOpened)
      {
        // Open CollapsiblePanelTab div
        sLine = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\">&nbsp;</div>\r";
        responseBodyArrayList.Add(sLine);

        // Open CollapsiblePanelContent div
        sLine = "              <div class=\"CollapsiblePanelContent\">\r";
        responseBodyArrayList.Add(sLine);

        // Open items list
        sLine = "              <ul>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelContentListIsOpened = true;
      }

      // The icon choice follows the same rule: a usable sIndexIcon is prefixed when relative, and
      // without one the item gets the chapter image.
      String sIconToUse = "<img src=\"";
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sClassTitleIcon != null) && !(sClassTitleIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sClassTitleIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sClassTitleIcon == null) || (sClassTitleIcon.CompareTo("") == 0))
          sIconToUse = "";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      sLine = "                   <li><div class=\"IndexIcon\">" + sIconToUse + "</div>";
      sLine += "<div class=\"IndexLabel\">";

      // The link text follows the Primary variant. Labelled entries keep the rebuilt anchor, and
      // others get "term counter: " in front of the date or the original link text.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        sLine += sText;
      }
      else
      {
        int iIndex = sText.IndexOf(">");
        String sFirstPart = sText.Substring(0, iIndex + 1);
        String sSecondPart = sText.Substring(iIndex + 1);

        sLine += sFirstPart;
        sLine += sClassTermToUse + " " + iClassCounter + ": ";

        if ((sDateString != null) && (sDateString.Length > 1))
          sLine += sDateString + "</a>";
        else
          sLine += sSecondPart;
      }

      sLine += "</div>";
      sLine += "</li>\r";
      responseBodyArrayList.Add(sLine);

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }

    /// <summary>
    /// Starts a new tabbed panel for a non-class entry, after closing whatever earlier calls left
    /// open. It follows appendSyllabusIndexPortletClassTitleTabbed, except that the tab label is
    /// sIndexLabel when usable and otherwise sText, with no class term, counter or date.
    /// </summary>
    public void appendSyllabusIndexPortletGenericTitleTabbed(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                             String sIcon, String sAltTextKey, String sText, String sIndexLabel, String sIndexIcon,
                                                             bool bStripeThisTab)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      String sLine = "";

      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      // Closing again runs from the nested list outward to the panel div, so the end tags match
      // the open elements.
      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      if (bCollapsiblePanelContentListIsOpened)
      {
        // Close items list
        sLine = "              </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "             </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelContentListIsOpened = false;
      }

      if (bCollapsiblePanelDivIsOpened)
      {
        // Close CollapsiblePanel div
        sLine = "          </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = false;
      }

      // Open CollapsiblePanel div
      sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
      responseBodyArrayList.Add(sLine);
      bCollapsiblePanelDivIsOpened = true;

      // Open CollapsiblePanelTab div
      sLine = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\"";
      if (bStripeThisTab)
        sLine += " style=\"background-color: #d9e1e3\"";
      else
        sLine += " style=\"background-color: #e5e5e5\"";
      sLine += ">";
      sLine += "<div class=\"IndexTabImageWrapper\">";

      // Icon rule as elsewhere: an sIndexIcon longer than one character, prefixed with
      // c.sSerfWebDirectoryURL unless it starts with "http"; otherwise the chapter image.
      String sIconToUse = "<img src=\"";
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sIcon != null) && !(sIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIcon == null) || (sIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      sLine += "<img src=\"" + c.sSerfWebDirectoryURL + "icon_blank.gif\" alt=\"\">";
      sLine += "</div>\r";
      sLine += "<div class=\"IndexTabLabelWrapper\">";

      // The tab shows a usable sIndexLabel as given, otherwise sText. This method never rebuilds
      // sText from the label.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        sLine += sIndexLabel;
      }
      else
      {
        sLine += sText;
      }

      sLine += "</div>\r";
      sLine += "</div>\r";
      responseBodyArrayList.Add(sLine);

      // Open CollapsiblePanelContent div
      sLine = "              <div class=\"CollapsiblePanelContent\">\r";
      responseBodyArrayList.Add(sLine);

      sLine = "              <ul>\r";
      responseBodyArrayList.Add(sLine);
      bCollapsiblePanelContentListIsOpened = true;

      // Unlike the class-title variant, this first item has no IndexIcon or IndexLabel wrapper
      // divs. The icon markup and sText go straight into the li.
      sLine = "                   <li>" + sIconToUse + sText + "</li>\r";
      responseBodyArrayList.Add(sLine);

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }

    /// <summary>
    /// Adds a generic entry to the current panel without a tab. It opens the group, panel, content
    /// div and ul as needed, and closes any open nested list first. The link text becomes the
    /// processed sIndexLabel when a usable label is given; otherwise sText is used whole.
    /// </summary>
    public void appendSyllabusIndexPortletGenericTitlePrimary(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                              String sIcon, String sAltTextKey, String sText, String sIndexLabel, String sIndexIcon,
                                                              bool bStripeThisTab)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      // sText is rebuilt from the label as in the class-title methods. The part up to its first
      // '>' is kept, followed by the processed label and "</a>".
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }
      String sLine = "";

      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel Group div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      if (!bCollapsiblePanelDivIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = true;
      }

      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      // Only the content div and ul are opened here, with no tab div, matching
      // appendSyllabusIndexPortletClassTitlePrimary.
      if (!bCollapsiblePanelContentListIsOpened)
      {
        // Open CollapsiblePanelContent div
        sLine = "              <div class=\"CollapsiblePanelContent\">\r";
        responseBodyArrayList.Add(sLine);

        // Open items list
        sLine = "              <ul>\r";
        responseBodyArrayList.Add(sLine);
      }

      String sIconToUse = "<img src=\"";
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sIcon != null) && !(sIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIcon == null) || (sIcon.CompareTo("") == 0))
          sIconToUse = "";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      sLine = "                   <li><div class=\"IndexIcon\">" + sIconToUse + "</div><div class=\"IndexLabel\">" + sText + "</div></li>\r";
      responseBodyArrayList.Add(sLine);
      // The flag is set after the item is written, so it is true whether or not the list was
      // opened by this call.
      bCollapsiblePanelContentListIsOpened = true;

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }

    /// <summary>
    /// Plain generic entry. When no content list is open, it writes a placeholder tab div holding
    /// &amp;nbsp; plus the content div and ul, then adds one li with the chosen icon and sText. Any
    /// open nested list is closed first, so the entry lands in the outer ul.
    /// </summary>
    public void appendSyllabusIndexPortletGenericTitle(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                       String sGenericTitleIcon, String sAltTextKey, String sText, String sIndexLabel, String sIndexIcon)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }
      String sLine = "";

      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "\r     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      if (!bCollapsiblePanelDivIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = true;
      }

      if (bCollapsiblePanelNestedListIsOpened)
      {
        // Close nested list 
        sLine = "                        </ul>\r";
        responseBodyArrayList.Add(sLine);
        sLine = "                   </div>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = false;
      }

      // This is the same combined block as in appendSyllabusIndexPortletClassTitle. A panel whose
      // list was opened by a Primary call gets no tab from here.
      if (!bCollapsiblePanelContentListIsOpened)
      {
        // Open CollapsiblePanelTab div
        sLine = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\">&nbsp;</div>\r";
        responseBodyArrayList.Add(sLine);

        // Open CollapsiblePanelContent div
        sLine = "              <div class=\"CollapsiblePanelContent\">\r";
        responseBodyArrayList.Add(sLine);

        // Open items list
        sLine = "              <ul>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelContentListIsOpened = true;
      }

      String sIconToUse = "<img src=\"";
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sGenericTitleIcon != null) && !(sGenericTitleIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sGenericTitleIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sGenericTitleIcon == null) || (sGenericTitleIcon.CompareTo("") == 0))
          sIconToUse = "";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_chapter.gif\" alt=\"Chapter\">";
      }

      sLine = "                   <li><div class=\"IndexIcon\">" + sIconToUse + "</div><div class=\"IndexLabel\">" + sText + "</div></li>\r";
      responseBodyArrayList.Add(sLine);

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }

    /// <summary>
    /// Adds an entry one level down, inside a NestedMenu div with its own ul placed within the
    /// content ul. Any missing outer levels are opened first, from the group inward, so the nested
    /// list always sits inside a content list. Consecutive indented calls share one nested list
    /// until a title call closes it.
    /// </summary>
    public void appendSyllabusIndentedIndexPortletItem(Hashtable userHash, ArrayList responseBodyArrayList, int iEventID, String sSerfWebDirectory,
                                                       String sIcon, String sAltTextKey, String sText, String sIndexLabel, String sIndexIcon)
    {
      bool bCollapsiblePanelNestedListIsOpened = (bool)userHash["bCollapsiblePanelNestedListIsOpened"];
      bool bCollapsiblePanelContentListIsOpened = (bool)userHash["bCollapsiblePanelContentListIsOpened"];
      bool bCollapsiblePanelDivIsOpened = (bool)userHash["bCollapsiblePanelDivIsOpened"];
      bool bCollapsiblePanelGroupIsOpened = (bool)userHash["bCollapsiblePanelGroupIsOpened"];

      String sLine = "";

      // With a usable label, sText is rebuilt around its first '>' as in the title methods;
      // otherwise sText is used whole as the item text.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }

      // This group opening has no leading carriage return, unlike the other methods. Only the
      // whitespace in the output differs.
      if (!bCollapsiblePanelGroupIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "     <div id=\"CollapsiblePanelGroupSerf\" class=\"CollapsiblePanelGroup\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelGroupIsOpened = true;
      }

      if (!bCollapsiblePanelDivIsOpened)
      {
        // Open CollapsiblePanel div
        sLine = "          <div class=\"CollapsiblePanel\" id=\"panel" + iEventID + "\">\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelDivIsOpened = true;
      }

      // When no content list is open, a placeholder tab, the content div and the outer ul are
      // created first, so the nested list below always has a parent ul.
      if (!bCollapsiblePanelContentListIsOpened)
      {
        // Open CollapsiblePanelTab div
        sLine = "              <div class=\"CollapsiblePanelTab\" tabindex=\"0\">&nbsp;</div>\r";
        responseBodyArrayList.Add(sLine);

        // Open CollapsiblePanelContent div
        sLine = "              <div class=\"CollapsiblePanelContent\">\r";
        responseBodyArrayList.Add(sLine);

        // Open items list
        sLine = "              <ul>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelContentListIsOpened = true;
      }

      // The nested list is opened only once. The flag keeps later indented items in the same ul
      // until a title or tabbed call closes it.
      if (!bCollapsiblePanelNestedListIsOpened)
      {
        // Open nested list 
        sLine = "                   <div class=\"NestedMenu\">\r";
        responseBodyArrayList.Add(sLine);

        sLine = "                        <ul>\r";
        responseBodyArrayList.Add(sLine);
        bCollapsiblePanelNestedListIsOpened = true;
      }

      // An sIndexIcon longer than one character is used, prefixed with c.sSerfWebDirectoryURL when
      // relative. Without one, the item gets the fixed icon_assignment.gif image rather than the
      // chapter image that title entries use.
      String sIconToUse = "<img src=\"";
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        if ((sIcon != null) && !(sIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIcon == null) || (sIcon.CompareTo("") == 0))
          sIconToUse = "";
        sIconToUse = "<img src=\"" + c.sSerfWebDirectoryURL + "icon_assignment.gif\" alt=\"Assignment\">";
      }

      // The item goes into the nested ul opened above, which is the only ul these methods nest two
      // levels deep.
      sLine = "                   <li><div class=\"IndexIcon\">" + sIconToUse + "</div><div class=\"IndexLabel\">" + sText + "</div></li>\r";
      responseBodyArrayList.Add(sLine);
      bCollapsiblePanelContentListIsOpened = true;

      userHash["bCollapsiblePanelNestedListIsOpened"] = bCollapsiblePanelNestedListIsOpened;
      userHash["bCollapsiblePanelContentListIsOpened"] = bCollapsiblePanelContentListIsOpened;
      userHash["bCollapsiblePanelDivIsOpened"] = bCollapsiblePanelDivIsOpened;
      userHash["bCollapsiblePanelGroupIsOpened"] = bCollapsiblePanelGroupIsOpened;
    }


    /// <summary>
    /// Renders one index entry as a standalone one-row table, with an icon cell and a text cell,
    /// instead of collapsible-panel markup. It neither reads nor writes the panel flags in
    /// userHash. When sClassNumberAndDate is non-empty and sIndexLabel is null or empty, that text
    /// is written above the table followed by a &lt;br&gt;.
    /// </summary>
    public void appendSyllabusIndexTableRow(Hashtable userHash, ArrayList responseBodyArrayList, String sSerfWebDirectory,
                                            String sIcon, String sAltTextKey, String sText, String sClassNumberAndDate, String sIndexLabel,
                                            String sIndexIcon, String sBGColor, int iIndexWidth)
    {
      // sText is rebuilt from a usable label around its first '>', as in the panel methods, so the
      // label becomes the anchor text.
      if ((sIndexLabel != null) && (sIndexLabel != "0") && (sIndexLabel.Length > 0))
      {
        int iIndex = sText.IndexOf(">");
        sText = sText.Substring(0, iIndex + 1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
      }

      if (sClassNumberAndDate != null && sClassNumberAndDate.Length > 0)
      {
        if (sIndexLabel == null || sIndexLabel.Length < 1)
          base.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sClassNumberAndDate + "<br>", false, responseBodyArrayList);
      }

      /****** begin table with specified max width ******/
      String sIndexWidthTag = "\"" + iIndexWidth + "\"";
      // Widths are passed as quoted strings, so iIndexWidth 300 gives "\"300\"" as the table
      // width.
      base.BeginHtmlSizedTable(false, 0, 0, 0, 0, sIndexWidthTag, "", "", responseBodyArrayList);

      /****** begin row ******/
      base.BeginHtmlTableRow(responseBodyArrayList);

      /****** add image in first column ******/
      base.BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"30\"", sBGColor);
      String sIconToUse = "<img src=\"";
      // An sIndexIcon longer than one character is used, prefixed with c.sSerfWebDirectoryURL when
      // it does not start with "http".
      if ((sIndexIcon != null) && (sIndexIcon.Length > 1))
      {
        if ((sIndexIcon != null) && !(sIndexIcon.StartsWith("http")))
          sIconToUse += c.sSerfWebDirectoryURL;
        sIconToUse += sIndexIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIndexIcon == null) || (sIndexIcon.CompareTo("") == 0))
          sIconToUse = "&nbsp";
      }
      else
      {
        // Without a usable sIndexIcon, sIcon is used and prefixed with the sSerfWebDirectory
        // argument when relative. A null or empty sIcon leaves an empty string, so the icon cell
        // is written with no image.
        if ((sIcon != null) && !(sIcon.StartsWith("http")))
          sIconToUse += sSerfWebDirectory;
        sIconToUse += sIcon + "\" width=18 height=19";
        sIconToUse = base.AppendAltTextTag(sIconToUse, sAltTextKey, userHash);
        sIconToUse += ">";
        if ((sIcon == null) || (sIcon.CompareTo("") == 0))
          sIconToUse = "";
      }
      base.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sIconToUse, false, responseBodyArrayList);
      base.ConcludeHtmlTableCell(responseBodyArrayList);

      /****** add text in second column (remainder of max width) ******/
      String sTextPortionWidthTag = "\"" + (iIndexWidth - 40) + "\"";
      // The text cell gets the table width minus 40, so 300 gives "260". An iIndexWidth below 40
      // produces a negative width string.
      base.BeginHtmlTableCell(responseBodyArrayList, 2, 1, sTextPortionWidthTag, sBGColor);
      base.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
      base.ConcludeHtmlTableCell(responseBodyArrayList);

      /****** conclude row ******/
      base.ConcludeHtmlTableRow(responseBodyArrayList);

      /****** conclude table ******/
      base.ConcludeHtmlTable(responseBodyArrayList, true);
    }
  }
}
