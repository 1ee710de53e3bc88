using System;
using System.Collections;
using System.Web;


/// <summary>
// the HTML builders for the frame of a page: its start, menu bar, banner, logon form, trailer and end
/// </summary>
namespace Serf
{
    public partial class Utility
    {
        //<summary> true when a style value is set to something other than "none"
        private bool IsStyleValueSet(string sValue)
        {
            return sValue != null && sValue.Trim().Length > 0 && sValue.Trim().ToLower() != "none";
        }

        //<summary> a link target: commands (no scheme, no path) go to this Serf site's Default.aspx
        private string GetHtmlLinkForStyleLink(string sLink)
        {
            if (sLink == null) { return ""; }
            sLink = sLink.Trim();
            if (sLink.IndexOf(':') >= 0 || sLink.IndexOf('/') >= 0) { return sLink; }
            return c.sMyIPAddress + "/Default.aspx?" + sLink;
        }

        //<summary> appends alt="..." with the style's alternate text named sAltTextKey to an img tag being built
        public string AppendAltTextTag(string sHtml, string sAltTextKey, Hashtable userHash)
        {
            string sAltText = GetStyleValue(sAltTextKey, userHash);
            return sHtml + " alt=\"" + sAltText.Replace("\"", "&quot;") + "\"";
        }

        //<summary> the img tag of a style picture sSrc (a name under the Serf web directory, or a full address) with the style's sKey + Width, Height and AltText
        protected string HtmlStyleImageTag(string sSrc, string sKey, Hashtable userHash)
        {
            string sImage = "<img src=\"" + ((sSrc.IndexOf(':') < 0 && !sSrc.StartsWith("/")) ? c.sSerfWebDirectoryURL : "") + sSrc + "\" border=0";
            string sWidth = GetStyleValue(sKey + "Width", userHash);
            string sHeight = GetStyleValue(sKey + "Height", userHash);
            if (sWidth.Length > 0) { sImage = sImage + " width=\"" + sWidth + "\""; }
            if (sHeight.Length > 0) { sImage = sImage + " height=\"" + sHeight + "\""; }
            return AppendAltTextTag(sImage, sKey + "AltText", userHash) + ">";
        }

        //<summary> the bitmaps sPrefix1..iCount of the style (with their links sLinkPrefix1..), as one centred line of images
        private void AppendHtmlStyleBitmaps(string sPrefix, string sLinkPrefix, int iCount, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string htmlString = "";
            for (int i = 1; i <= iCount; i++)
            {
                string sBitmap = GetStyleValue(sPrefix + i, userHash);
                if (!IsStyleValueSet(sBitmap)) { continue; }
                string sImage = HtmlStyleImageTag(sBitmap, sPrefix + i, userHash);
                string sLink = GetStyleValue(sLinkPrefix + i, userHash);
                if (IsStyleValueSet(sLink))
                {
                    string sTarget = "";
                    if (sLink.Trim().ToLower() == "logout" || sLink.Trim().ToLower() == "logon") { sTarget = " target=\"_top\""; }
                    sImage = "<a href=\"" + GetHtmlLinkForStyleLink(sLink) + "\"" + sTarget + ">" + sImage + "</a>";
                }
                htmlString = htmlString + sImage;
            }
            if (htmlString.Length > 0)
            {
                responseBodyArrayList.Add("<center>" + htmlString + "</center>\r");
            }
        }

        //<summary> the items put in place of (or beside) a default part of the page, such as a menu bar, by a module or the style
        private void AppendHtmlCustomizedParts(string sPart, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList itemIDs = userHash[sPart + "ArrayList"] as ArrayList;
            if (itemIDs == null) { return; }
            for (int i = 0; i < itemIDs.Count; i++)
            {
                Item item = new Item();
                item.HtmlDisplayItem(itemIDs[i].ToString(), c.DISPLAYforSYLLABUS, 0, 0, "", "", "", "", "", "", "", "", userHash, responseBodyArrayList);
            }
        }

        //<summary> a part of the page with its customized items: the default part goes above them unless it is positioned below, and is left out when suppressed
        private void AppendHtmlPartOfPage(string sPart, int iWhich, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            bool bDefault = !userHash.ContainsKey("SuppressDefault" + sPart);
            bool bDefaultBelow = ("" + userHash["PositionDefault" + sPart]) == "Below";
            if (bDefault && !bDefaultBelow) { AppendHtmlDefaultPartOfPage(sPart, iWhich, userHash, responseBodyArrayList); }
            AppendHtmlCustomizedParts(sPart, userHash, responseBodyArrayList);
            if (bDefault && bDefaultBelow) { AppendHtmlDefaultPartOfPage(sPart, iWhich, userHash, responseBodyArrayList); }
        }

        //<summary> the default menu bar, banner (iWhich 0 the logon banner, 1 the course banner) or trailer of the style
        private void AppendHtmlDefaultPartOfPage(string sPart, int iWhich, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (sPart == "MenuBar")
            {
                AppendHtmlStyleBitmaps("MenuBitmap", "MenuLink", 10, userHash, responseBodyArrayList);
            }
            else if (sPart == "Banner")
            {
                if (iWhich == 0) { AppendHtmlStyleBitmaps("LogonBitmap", "LogonLink", 5, userHash, responseBodyArrayList); }
                else { AppendHtmlStyleBitmaps("CourseBitmap", "CourseLink", 5, userHash, responseBodyArrayList); }
            }
            else if (sPart == "Trailer")
            {
                string htmlString = "";
                string sIcon = GetStyleValue("TrailerIcon", userHash);
                if (IsStyleValueSet(sIcon)) { htmlString = HtmlStyleImageTag(sIcon, "TrailerIcon", userHash) + "<br>"; }
                string sText = GetStyleValue("TrailerText", userHash);
                if (IsStyleValueSet(sText)) { htmlString = htmlString + ConvertHtmlHexCodesToChars(sText, false); }
                if (htmlString.Length > 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<small>" + htmlString + "</small>", false, responseBodyArrayList);
                }
            }
        }

        //<summary> starts the body of a page: the style's own style sheets and its screen, text and link colours
        public void BeginHtmlFile(ArrayList responseBodyArrayList, bool bStyleSheets, Hashtable userHash)
        {
            if (bStyleSheets)
            {
                HtmlLinkInAnyStyleSheets(userHash, responseBodyArrayList);
            }
            string sStyle = "";
            string sScreenBG = HtmlColorValue(GetStyleValue("ScreenBG", userHash));
            string sTextColor = HtmlColorValue(GetStyleValue("ScreenTextColor", userHash));
            if (sScreenBG.Length > 0 || sTextColor.Length > 0)
            {
                sStyle = sStyle + "body {" + (sScreenBG.Length > 0 ? " background-color: " + sScreenBG + ";" : "")
                    + (sTextColor.Length > 0 ? " color: " + sTextColor + ";" : "") + " }\r";
            }
            string[] sLinkKeys = { "LinksColor", "VisitedColor", "ActiveColor" };
            string[] sLinkSelectors = { "a:link", "a:visited", "a:active" };
            for (int i = 0; i < sLinkKeys.Length; i++)
            {
                string sColor = HtmlColorValue(GetStyleValue(sLinkKeys[i], userHash));
                if (sColor.Length > 0) { sStyle = sStyle + sLinkSelectors[i] + " { color: " + sColor + "; }\r"; }
            }
            if (sStyle.Length > 0)
            {
                responseBodyArrayList.Add("<style type=\"text/css\">\r" + sStyle + "</style>\r");
            }
            AppendHtmlSidebar("Left", userHash, responseBodyArrayList);
            AppendHtmlSidebar("Right", userHash, responseBodyArrayList);
        }

        //<summary> the style's left or right sidebar (sSide), when it is displayed or holds customized items: a table at that side of the page, of the style's
        //<summary> width, border, spacing, padding, background and text colour, holding the customized items
        private void AppendHtmlSidebar(string sSide, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList itemIDs = userHash[sSide + "SidebarArrayList"] as ArrayList;
            if (GetStyleValue("Display" + sSide + "Sidebar", userHash).Trim().ToLower() != "yes" && (itemIDs == null || itemIDs.Count == 0)) { return; }
            string htmlString = "<table align=\"" + sSide.ToLower() + "\"";
            foreach (string sAttribute in new string[] { "Width", "Border", "CellSpacing", "CellPadding" })
            {
                string sValue = GetStyleValue(sSide + "Sidebar" + sAttribute, userHash);
                if (IsStyleValueSet(sValue)) { htmlString = htmlString + " " + sAttribute.ToLower() + "=\"" + sValue.Trim() + "\""; }
            }
            string sColor = HtmlColorValue(GetStyleValue(sSide + "SidebarBG", userHash));
            if (sColor.Length > 0) { htmlString = htmlString + " bgcolor=\"" + sColor + "\""; }
            sColor = HtmlColorValue(GetStyleValue(sSide + "SidebarTextColor", userHash));
            responseBodyArrayList.Add(htmlString + "><tr><td valign=\"top\"" + (sColor.Length > 0 ? " style=\"color: " + sColor + "\"" : "") + ">\r");
            AppendHtmlCustomizedParts(sSide + "Sidebar", userHash, responseBodyArrayList);
            responseBodyArrayList.Add("</td></tr></table>\r");
        }

        //<summary> the menu bar: the style's default (unless suppressed) with any customized menu bars; iWhich 0 before logon, 1 after; the banner comes first when the style positions it above the menu bar
        public void AppendHtmlMenuBar(Hashtable userHash, int iWhich, ArrayList responseBodyArrayList)
        {
            if (GetStyleValue("PositionBannerAboveMenubar", userHash).Trim().ToLower() == "yes")
            {
                AppendHtmlPartOfPage("Banner", iWhich, userHash, responseBodyArrayList);
                userHash["BannerAboveMenuBarWritten"] = true;
            }
            AppendHtmlPartOfPage("MenuBar", iWhich, userHash, responseBodyArrayList);
        }

        //<summary> the banner: iWhich 0 the logon banner, 1 the course banner (unless suppressed), with any customized banners; nothing when the menu bar already put it above itself
        public void AppendHtmlBanner(Hashtable userHash, int iWhich, ArrayList responseBodyArrayList)
        {
            if (userHash.ContainsKey("BannerAboveMenuBarWritten"))
            {
                userHash.Remove("BannerAboveMenuBarWritten");
                return;
            }
            AppendHtmlPartOfPage("Banner", iWhich, userHash, responseBodyArrayList);
        }

        //<summary> ends a page: closes any form left open, then a spacer of iSpacerHeight and the trailer (unless bTrailer is false or it is suppressed)
        public void ConcludeHtmlFile(bool bTrailer, bool bCenter, int iSpacerHeight, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // forms that the page opened with BeginHtmlForm and left open (the logon page closes its form here)
            ArrayList openForms = new ArrayList();
            for (int i = 0; i < responseBodyArrayList.Count; i++)
            {
                string sLine = responseBodyArrayList[i] as string;
                if (sLine == null) { continue; }
                if (sLine.IndexOf("<form ") >= 0) { openForms.Add(sLine.StartsWith("<center><form ")); }
                if (sLine.IndexOf("</form>") >= 0 && openForms.Count > 0) { openForms.RemoveAt(openForms.Count - 1); }
            }
            for (int i = openForms.Count - 1; i >= 0; i--)
            {
                ConcludeHtmlForm((bool)openForms[i], responseBodyArrayList);
            }

            if (!bTrailer) { return; }
            if (iSpacerHeight > 0) { AppendHtmlTransparentSpacer(iSpacerHeight, userHash, responseBodyArrayList); }
            if (bCenter) { AppendHtmlCenterStartTag(responseBodyArrayList); }
            AppendHtmlPartOfPage("Trailer", 0, userHash, responseBodyArrayList);
            if (bCenter) { AppendHtmlCenterStopTag(responseBodyArrayList); }
        }

        //<summary> ends a page and creates its head lines (title and the style's HtmlHead)
        public void ConcludeHtmlFileAndCreateHeaders(bool bCenter, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ConcludeHtmlFile(true, bCenter, 3, userHash, responseBodyArrayList);
            CreateHtmlHeader(true, false, true, userHash, responseBodyArrayList);
        }

        //<summary> the logon prompts (Name, Password and the logon button), posted to HomePage; a logon control's button posts its page's form back to the control
        public void AppendHtmlLogonForm(bool bCenter, bool bThisIsLogonControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sAbove = GetStyleValue("AboveLogonPrompt", userHash);
            if (!IsStyleValueSet(sAbove)) { sAbove = GetTranslatedOrDefaultText(c.TRANS_LogonPrelude, userHash, responseBodyArrayList); }
            string sNamePrompt = GetStyleValue("LogonNamePrompt", userHash);
            if (!IsStyleValueSet(sNamePrompt)) { sNamePrompt = GetTranslatedOrDefaultText(c.TRANS_LogonName, userHash, responseBodyArrayList); }
            string sPasswordPrompt = GetStyleValue("LogonPasswordPrompt", userHash);
            if (!IsStyleValueSet(sPasswordPrompt)) { sPasswordPrompt = GetTranslatedOrDefaultText(c.TRANS_LogonPassword, userHash, responseBodyArrayList); }
            string sButtonWord = GetStyleValue("LogonButtonWord", userHash);
            if (!IsStyleValueSet(sButtonWord)) { sButtonWord = GetTranslatedOrDefaultText(c.TRANS_LogonButtonWord, userHash, responseBodyArrayList); }
            string sBelow = GetStyleValue("BelowLogonPrompt", userHash);
            if (!IsStyleValueSet(sBelow)) { sBelow = GetTranslatedOrDefaultText(c.TRANS_LogonPostscript, userHash, responseBodyArrayList); }

            int iBorder = 0, iSpacing = 0, iPadding = 7;
            try { if (GetStyleValue("LogonBorder", userHash).Length > 0) { iBorder = Convert.ToInt32(GetStyleValue("LogonBorder", userHash)); } } catch (FormatException) { }
            try { if (GetStyleValue("LogonCellSpacing", userHash).Length > 0) { iSpacing = Convert.ToInt32(GetStyleValue("LogonCellSpacing", userHash)); } } catch (FormatException) { }
            try { if (GetStyleValue("LogonCellPadding", userHash).Length > 0) { iPadding = Convert.ToInt32(GetStyleValue("LogonCellPadding", userHash)); } } catch (FormatException) { }

            if (IsStyleValueSet(sAbove))
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sAbove, false), true, responseBodyArrayList);
            }
            BeginHtmlSizedTable(bCenter, iBorder, iSpacing, iPadding, 0, "", GetStyleValue("LogonBG", userHash), "", responseBodyArrayList);
            // a row a prompt: field type 1 Name, 2 Password
            string[] sPrompts = { sNamePrompt, sPasswordPrompt }, sFields = { "Name", "Password" };
            for (int i = 0; i < 2; i++)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 3, 2, "", null);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sPrompts[i], false), true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 1, 2, "", null);
                AppendHtmlField("", i + 1, null, i + 1, sFields[i], "", 20, 80, false, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            BeginHtmlTableRow(responseBodyArrayList);
            responseBodyArrayList.Add("<td colspan=\"2\" align=\"center\">\r");
            if (bThisIsLogonControl) { AppendHtmlSubmitButtonForPostback(ConvertHtmlHexCodesToChars(sButtonWord, false), false, (string)userHash["UniqueID"], "HomePage", responseBodyArrayList); }
            else { AppendHtmlSubmitButton(ConvertHtmlHexCodesToChars(sButtonWord, false), 3, false, responseBodyArrayList); }
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
            if (IsStyleValueSet(sBelow))
            {
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sBelow, false), true, responseBodyArrayList);
            }
        }

    }	// end of class

}	//end of namespace
