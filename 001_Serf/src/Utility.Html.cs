using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web;


/// <summary>
// the HTML builders: each appends one piece of markup to responseBodyArrayList
/// </summary>
namespace Serf
{
    public partial class Utility
    {
        //<summary> the style value (from userHash) that a colour slot such as c.SCREENTEXTCOLOR names
        private string GetHtmlColorForSlot(int iColor, Hashtable userHash)
        {
            string sKey = null;
            if (iColor == c.SCREENTEXTCOLOR) { sKey = "ScreenTextColor"; }
            else if (iColor == c.COL1TEXTCOLOR) { sKey = "Col1TextColor"; }
            else if (iColor == c.COL2TEXTCOLOR) { sKey = "Col2TextColor"; }
            else if (iColor == c.CONTROLSTEXTCOLOR) { sKey = "OptTextColor"; }
            if (sKey == null || userHash == null) { return ""; }
            return HtmlColorValue((string)userHash[sKey]);
        }

        //<summary> a style colour ("990000" or "#990000") as an attribute value, "" when there is none
        private string HtmlColorValue(string sColor)
        {
            if (sColor == null) { return ""; }
            sColor = sColor.Trim();
            if (sColor.Length == 0 || sColor.ToLower() == "none") { return ""; }
            if (sColor.Length == 6 && !sColor.StartsWith("#"))
            {
                try { Convert.ToInt32(sColor, 16); sColor = "#" + sColor; }
                catch (FormatException) { }
            }
            return sColor;
        }

        //<summary> a style value (from userHash) as a string, "" when it is missing
        private string GetStyleValue(string sKey, Hashtable userHash)
        {
            if (userHash == null || !userHash.ContainsKey(sKey) || userHash[sKey] == null) { return ""; }
            return userHash[sKey].ToString();
        }

        //<summary> appends text; bFontColor wraps it in the colour that the slot names; sStyle, when given, is its background or class
        public void AppendHtmlText(string sStyle, int iColor, Hashtable userHash, string sText, bool bFontColor, ArrayList responseBodyArrayList)
        {
            string htmlString = sText;
            if (bFontColor)
            {
                string sColor = GetHtmlColorForSlot(iColor, userHash);
                if (sColor.Length > 0)
                {
                    htmlString = "<font color=\"" + sColor + "\">" + htmlString + "</font>";
                }
            }
            if (sStyle != null && sStyle.Length > 0)
            {
                if (sStyle.StartsWith("#"))
                { htmlString = "<span style=\"background-color: " + sStyle + "\">" + htmlString + "</span>"; }
                else
                { htmlString = "<span class=\"" + sStyle + "\">" + htmlString + "</span>"; }
            }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> appends a form field: type 1 text, 2 password, 3 hidden; a label, when given, precedes it
        public void AppendHtmlField(string sLabel, int iFieldType, string sName, string sValue, int iSize, int iMaxLength, bool bBoldLabel, ArrayList responseBodyArrayList)
        {
            AppendHtmlField(sLabel, 0, null, iFieldType, sName, sValue, iSize, iMaxLength, bBoldLabel, responseBodyArrayList);
        }

        //<summary> appends a form field with a tab index and an access key
        public void AppendHtmlField(string sLabel, int iTabIndex, string sAccessKey, int iFieldType, string sName, string sValue, int iSize, int iMaxLength, bool bBoldLabel, ArrayList responseBodyArrayList)
        {
            string sType = "text";
            if (iFieldType == 2) { sType = "password"; }
            else if (iFieldType == 3) { sType = "hidden"; }

            string htmlString = "";
            if (iFieldType != 3 && sLabel != null && sLabel.Length > 0)
            {
                if (bBoldLabel) { htmlString = "<b>" + sLabel + "</b> "; }
                else { htmlString = sLabel + " "; }
            }
            htmlString = htmlString + "<input type=\"" + sType + "\" name=\"" + sName + "\" id=\"" + sName + "\"";
            if (sValue != null)
            {
                htmlString = htmlString + " value=\"" + sValue.Replace("\"", "&quot;") + "\"";
            }
            if (iFieldType != 3)
            {
                if (iSize > 0) { htmlString = htmlString + " size=\"" + iSize + "\""; }
                if (iMaxLength > 0) { htmlString = htmlString + " maxlength=\"" + iMaxLength + "\""; }
                if (iTabIndex > 0) { htmlString = htmlString + " tabindex=\"" + iTabIndex + "\""; }
                if (sAccessKey != null && sAccessKey.Length > 0) { htmlString = htmlString + " accesskey=\"" + sAccessKey + "\""; }
            }
            htmlString = htmlString + ">\r";
            responseBodyArrayList.Add(htmlString);
        }

        //<summary> opens a table of the style sheet class sClass
        public void BeginHtmlTableWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<table class=\"" + sClass + "\">\r");
        }

        //<summary> closes the table that BeginHtmlTableWithStyle opened
        public void ConcludeHtmlTableWithStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</table>\r");
        }

        //<summary> opens a table row of the style sheet class sClass
        public void BeginHtmlRowWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<tr class=\"" + sClass + "\">\r");
        }

        //<summary> closes the row that BeginHtmlRowWithStyle opened
        public void ConcludeHtmlRowWithStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</tr>\r");
        }

        //<summary> opens a table column (cell) of the style sheet class sClass
        public void BeginHtmlColumnWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<td class=\"" + sClass + "\">\r");
        }

        //<summary> closes the column that BeginHtmlColumnWithStyle opened
        public void ConcludeHtmlColumnWithStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</td>\r");
        }

        //<summary> a heading of level iLevel in the style sheet class sClass
        public void AppendHtmlHeadingWithStyle(string sText, int iLevel, string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (iLevel < 1) { iLevel = 1; }
            if (iLevel > 6) { iLevel = 6; }
            responseBodyArrayList.Add("<h" + iLevel + " class=\"" + sClass + "\">" + sText + "</h" + iLevel + ">\r");
        }

        //<summary> opens a dropdown menu (select) named sName showing iSize lines; bMultiple lets several be chosen
        public void BeginHtmlDropdownMenu(string sName, int iSize, ArrayList responseBodyArrayList, bool bMultiple = false)
        {
            string htmlString = "<select name=\"" + sName + "\" id=\"" + sName + "\"" + (bMultiple ? " multiple" : "");
            if (iSize > 0) { htmlString = htmlString + " size=\"" + iSize + "\""; }
            responseBodyArrayList.Add(htmlString + ">\r");
        }

        //<summary> one option of the open dropdown menu
        public void AppendHtmlDropdownMenu(string sValue, string sText, bool bSelected, ArrayList responseBodyArrayList)
        {
            string htmlString = "<option value=\"" + (sValue == null ? "" : sValue.Replace("\"", "&quot;")) + "\"";
            if (bSelected) { htmlString = htmlString + " selected"; }
            responseBodyArrayList.Add(htmlString + ">" + sText + "</option>\r");
        }

        //<summary> closes the dropdown menu
        public void ConcludeHtmlDropdownMenu(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</select>\r");
        }

        //<summary> opens a table row
        public void BeginHtmlTableRow(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<tr>\r");
        }

        //<summary> closes a table row
        public void ConcludeHtmlTableRow(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</tr>\r");
        }

        //<summary> opens a table cell: iAlign 1 left, 2 center, 3 right; iVAlign 1 top, 2 middle, 3 bottom; 0 leaves either unset
        public void BeginHtmlTableCell(ArrayList responseBodyArrayList, int iAlign, int iVAlign, string sWidth)
        {
            BeginHtmlTableCell(responseBodyArrayList, iAlign, iVAlign, sWidth, null);
        }

        //<summary> opens a table cell with a width and a background colour
        public void BeginHtmlTableCell(ArrayList responseBodyArrayList, int iAlign, int iVAlign, string sWidth, string sBgColor)
        {
            responseBodyArrayList.Add("<td" + HtmlCellAttributes(iAlign, iVAlign, sWidth, sBgColor) + ">\r");
        }

        //<summary> the align, valign, width and bgcolor attributes of a table cell
        private string HtmlCellAttributes(int iAlign, int iVAlign, string sWidth, string sBgColor)
        {
            string htmlString = "";
            if (iAlign == 1) { htmlString = htmlString + " align=\"left\""; }
            else if (iAlign == 2) { htmlString = htmlString + " align=\"center\""; }
            else if (iAlign == 3) { htmlString = htmlString + " align=\"right\""; }
            if (iVAlign == 1) { htmlString = htmlString + " valign=\"top\""; }
            else if (iVAlign == 2) { htmlString = htmlString + " valign=\"middle\""; }
            else if (iVAlign == 3) { htmlString = htmlString + " valign=\"bottom\""; }
            if (sWidth != null && sWidth.Length > 0) { htmlString = htmlString + " width=" + sWidth; }
            string sColor = HtmlColorValue(sBgColor);
            if (sColor.Length > 0) { htmlString = htmlString + " bgcolor=\"" + sColor + "\""; }
            return htmlString;
        }

        //<summary> closes a table cell
        public void ConcludeHtmlTableCell(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</td>\r");
        }

        //<summary> opens a table cell of the style sheet class sClass
        public void BeginHtmlTableCellWithStyleClass(string sClass, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<td class=\"" + sClass + "\">\r");
        }

        //<summary> opens a table cell of the style sheet class sClass, with alignment, width and background
        public void BeginHtmlTableCellWithStyleClass(string sClass, ArrayList responseBodyArrayList, int iAlign, int iVAlign, string sWidth, string sBgColor)
        {
            responseBodyArrayList.Add("<td class=\"" + sClass + "\"" + HtmlCellAttributes(iAlign, iVAlign, sWidth, sBgColor) + ">\r");
        }

        //<summary> a whole table cell holding sText; bCenter centres it
        public void CreateHtmlTableCell(string sText, bool bCenter, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<td" + (bCenter ? " align=\"center\"" : "") + ">" + sText + "</td>\r");
        }

        //<summary> a whole table cell of the style sheet class sClass holding sText
        public void CreateHtmlTableCell(string sText, string sClass, bool bCenter, ArrayList responseBodyArrayList)
        {
            string htmlString = "<td";
            if (sClass != null && sClass.Length > 0) { htmlString = htmlString + " class=\"" + sClass + "\""; }
            if (bCenter) { htmlString = htmlString + " align=\"center\""; }
            responseBodyArrayList.Add(htmlString + ">" + sText + "</td>\r");
        }

        //<summary> opens a table, centred when bCenter, with border, spacing, padding, width (as given), background colour and class
        public void BeginHtmlSizedTable(bool bCenter, int iBorder, int iCellSpacing, int iCellPadding, int iCellWidth, string sWidth, string sBgColor, string sClass, ArrayList responseBodyArrayList)
        {
            string htmlString = "";
            if (bCenter) { htmlString = "<center>"; }
            htmlString = htmlString + "<table border=\"" + iBorder + "\" cellspacing=\"" + iCellSpacing + "\" cellpadding=\"" + iCellPadding + "\"";
            if (sWidth != null && sWidth.Length > 0) { htmlString = htmlString + " width=" + sWidth; }
            string sColor = HtmlColorValue(sBgColor);
            if (sColor.Length > 0) { htmlString = htmlString + " bgcolor=\"" + sColor + "\""; }
            if (sClass != null && sClass.Length > 0) { htmlString = htmlString + " class=\"" + sClass + "\""; }
            responseBodyArrayList.Add(htmlString + ">\r");
        }

        //<summary> closes a table that BeginHtmlSizedTable opened (with the same bCenter)
        public void ConcludeHtmlTable(ArrayList responseBodyArrayList, bool bCenter)
        {
            responseBodyArrayList.Add("</table>" + (bCenter ? "</center>" : "") + "\r");
        }

        //<summary> a heading: iLevel 1..6 (0 for bold text), centred when bCenter, in the reversed heading colours when bReversed
        public void AppendHtmlHeading(string sText, bool bCenter, bool bReversed, int iLevel, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColor = HtmlColorValue(GetStyleValue(bReversed ? "ReversedHeadingColor" : "HeadingColor", userHash));
            string sBG = bReversed ? HtmlColorValue(GetStyleValue("ReversedHeadingBG", userHash)) : "";
            string sFont = GetStyleValue("HeadingFont", userHash);

            string sStyle = "";
            if (sColor.Length > 0) { sStyle = sStyle + "color: " + sColor + ";"; }
            if (sBG.Length > 0) { sStyle = sStyle + " background-color: " + sBG + ";"; }
            if (sFont.Length > 0) { sStyle = sStyle + " font-family: " + sFont + ";"; }
            if (bCenter) { sStyle = sStyle + " text-align: center;"; }
            sStyle = sStyle.Trim();

            string sTag = "b";
            if (iLevel > 0) { sTag = "h" + (iLevel > 6 ? 6 : iLevel); }
            string htmlString = "<" + sTag + (sStyle.Length > 0 ? " style=\"" + sStyle + "\"" : "") + ">" + sText + "</" + sTag + ">";
            if (iLevel <= 0)
            {
                // bold text is not a block of its own
                htmlString = (bCenter ? "<center>" : "") + htmlString + (bCenter ? "</center>" : "<br>");
            }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> a complete feedback message: heading, up to four lines in a field frame, then the options for the user
        public void AppendHtmlTotalFeedbackMessage(string sHeading, string sLine1, string sLine2, string sLine3, string sLine4, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlHeading(sHeading, true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            string[] sLines = { sLine1, sLine2, sLine3, sLine4 };
            foreach (string sLine in sLines)
            {
                if (sLine != null && sLine.Length > 0)
                {
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sLine, true, responseBodyArrayList);
                }
            }
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        //<summary> vertical space of iHeight pixels
        public void AppendHtmlTransparentSpacer(int iHeight, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<div style=\"height: " + iHeight + "px\"></div>\r");
        }

        //<summary> opens the framed (single cell) table that holds a form's fields, in the primary fill colour
        public void BeginHtmlGenericFieldFrame(bool bCenter, string sWidth, int iCellPadding, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sBorder = GetStyleValue("ColBorder", userHash);
            int iBorder = 0;
            if (sBorder.Length > 0) { try { iBorder = Convert.ToInt32(sBorder); } catch (FormatException) { } }
            BeginHtmlSizedTable(bCenter, iBorder, 0, iCellPadding, 0, sWidth, GetStyleValue("FillColor1", userHash), "", responseBodyArrayList);
            responseBodyArrayList.Add("<tr><td>\r");
        }

        //<summary> closes the field frame
        public void ConcludeHtmlGenericFieldFrame(bool bCenter, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</td></tr>\r");
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
        }

        //<summary> opens a field frame in the fill colour given
        public void BeginHtmlColoredFieldFrame(bool bCenter, string sWidth, int iCellPadding, string sFillColor, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlSizedTable(bCenter, 0, 0, iCellPadding, 0, sWidth, sFillColor, "", responseBodyArrayList);
            responseBodyArrayList.Add("<tr><td>\r");
        }

        //<summary> closes the coloured field frame
        public void ConcludeHtmlColoredFieldFrame(bool bCenter, ArrayList responseBodyArrayList)
        {
            ConcludeHtmlGenericFieldFrame(bCenter, responseBodyArrayList);
        }

        //<summary> a radio button named sName with the value sValue, followed by its label
        public void AppendHtmlRadioButton(string sName, string sValue, bool bChecked, string sLabel, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<input type=\"radio\" name=\"" + sName + "\" value=\"" + sValue + "\"" + (bChecked ? " checked" : "") + "> " + sLabel + "<br>\r");
        }

        //<summary> a check box named sName with the value sValue, followed by its label; bBreak ends the line after it
        public void AppendHtmlCheckbox(string sName, string sValue, bool bChecked, string sLabel, bool bBreak, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<input type=\"checkbox\" name=\"" + sName + "\" value=\"" + sValue + "\"" + (bChecked ? " checked" : "") + "> " + (sLabel == null ? "" : sLabel) + (bBreak ? "<br>" : "") + "\r");
        }

        //<summary> a line break
        public void AppendHtmlBreak(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<br>\r");
        }

        //<summary> a new paragraph
        public void AppendHtmlNewParagraph(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<p>\r");
        }

        //<summary> a submit button labelled sLabel; bCenter centres it
        public void AppendHtmlSubmitButton(string sLabel, bool bCenter, ArrayList responseBodyArrayList)
        {
            AppendHtmlSubmitButton(sLabel, 0, bCenter, responseBodyArrayList);
        }

        //<summary> a submit button labelled sLabel with a tab index; with it the form posts data=some, which the forms that parse every posted field read: the type indexing wizard as the end of its rows, quick grades as its first field
        public void AppendHtmlSubmitButton(string sLabel, int iTabIndex, bool bCenter, ArrayList responseBodyArrayList)
        {
            string htmlString = "<input type=\"hidden\" name=\"data\" value=\"some\"><input type=\"submit\" value=\"" + (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\"";
            if (iTabIndex > 0) { htmlString = htmlString + " tabindex=\"" + iTabIndex + "\""; }
            htmlString = htmlString + ">";
            if (bCenter) { htmlString = "<center>" + htmlString + "</center>"; }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> a submit button of a Serf control: it posts the key "UniqueID:Command", which the control reads as its command
        public void AppendHtmlSubmitButtonForPostback(string sLabel, bool bCenter, string sUniqueID, string sCommand, ArrayList responseBodyArrayList)
        {
            string htmlString = "<input type=\"submit\" name=\"" + sUniqueID + ":" + sCommand + "\" value=\"" + (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\">";
            if (bCenter) { htmlString = "<center>" + htmlString + "</center>"; }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> opens a form that sends by sMethod to sAction (the full URL); bCenter centres it
        public void BeginHtmlForm(string sMethod, bool bCenter, string sAction, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add((bCenter ? "<center>" : "") + "<form method=\"" + sMethod + "\" action=\"" + sAction + "\">\r");
        }

        //<summary> opens a form whose fields include files (multipart)
        public void BeginHtmlMultipartForm(string sMethod, bool bCenter, string sAction, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add((bCenter ? "<center>" : "") + "<form method=\"" + sMethod + "\" enctype=\"multipart/form-data\" action=\"" + sAction + "\">\r");
        }

        //<summary> closes the form (with the same bCenter it was opened with)
        public void ConcludeHtmlForm(bool bCenter, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</form>" + (bCenter ? "</center>" : "") + "\r");
        }

        //<summary> a text area named sName of iRows by iCols holding sText; bCenter centres it; bNoBreak (inside a table cell) leaves out the line break after it
        public void AppendHtmlTextArea(string sName, int iRows, int iCols, string sText, bool bCenter, bool bNoBreak, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string htmlString = "<textarea name=\"" + sName + "\" id=\"" + sName + "\" rows=\"" + iRows + "\" cols=\"" + iCols + "\">"
                + (sText == null ? "" : sText.Replace("</textarea", "&lt;/textarea")) + "</textarea>";
            if (bCenter) { htmlString = "<center>" + htmlString + "</center>"; }
            else if (!bNoBreak) { htmlString = htmlString + "<br>"; }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> opens a div of the style sheet class sClass
        public void BeginHtmlDivAsClass(string sClass, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<div class=\"" + sClass + "\">\r");
        }

        //<summary> closes the div of class sClass
        public void ConcludeHtmlDiv(string sClass, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</div> <!-- ends " + sClass + " -->\r");
        }

        //<summary> opens an unordered list
        public void BeginHtmlUnorderedList(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<ul>\r");
        }

        //<summary> one item of the open list
        public void AppendHtmlListItem(string sText, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<li>" + sText + "</li>\r");
        }

        //<summary> closes an unordered list
        public void ConcludeHtmlUnorderedList(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</ul>\r");
        }

        //<summary> starts centring
        public void AppendHtmlCenterStartTag(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<center>\r");
        }

        //<summary> stops centring
        public void AppendHtmlCenterStopTag(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</center>\r");
        }

        //<summary> a label in the reversed heading colours; bBold makes it bold; iWidth (-1 for none) sizes it in pixels
        public void AppendHtmlReversedLabel(string sText, bool bBold, int iWidth, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sColor = HtmlColorValue(GetStyleValue("ReversedHeadingColor", userHash));
            string sBG = HtmlColorValue(GetStyleValue("ReversedHeadingBG", userHash));
            string sStyle = "display: block;";
            if (sColor.Length > 0) { sStyle = sStyle + " color: " + sColor + ";"; }
            if (sBG.Length > 0) { sStyle = sStyle + " background-color: " + sBG + ";"; }
            if (iWidth > 0) { sStyle = sStyle + " width: " + iWidth + "px;"; }
            if (bBold) { sText = "<b>" + sText + "</b>"; }
            responseBodyArrayList.Add("<span style=\"" + sStyle + "\">" + sText + "</span>\r");
        }

        //<summary> a link to sURL showing sText; bBreak ends the line after it
        public void AppendHtmlHypertextAnchor(string sText, string sURL, bool bBreak, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<a href=\"" + sURL + "\">" + sText + "</a>" + (bBreak ? "<br>" : "") + "\r");
        }

        //<summary> opens a centred borderless table, one row and one column, with iCellPadding
        public void BeginHtmlSpacerTableAndRowAndColumn(int iCellPadding, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<center><table border=\"0\" cellspacing=\"0\" cellpadding=\"" + iCellPadding + "\"><tr><td>\r");
        }

        //<summary> closes the spacer table
        public void ConcludeHtmlSpacerTableAndRowAndColumn(ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</td></tr></table></center>\r");
        }

        //<summary> the control panel for the user's type and the level now chosen: system (system staff and administrators, at every level), instructor (level 3) or student (4-5), with any customized panels; bSpaceBefore puts a spacer above it
        public void AppendHtmlOptionsForUserTypeAndLevel(bool bOptions, bool bSpaceBefore, Hashtable userHash, bool bCenter, ArrayList responseBodyArrayList)
        {
            // nobody is logged on: there is no panel to show
            if (!(userHash["Type"] is int) || !(userHash["Level"] is int) || (int)userHash["Type"] < 1) { return; }
            int iUserType = (int)userHash["Type"];
            int iChosenLevel = (int)userHash["Level"];
            int iDisplayType = 2;
            if (iUserType <= 2) { iDisplayType = 1; }
            else if (iChosenLevel == 3) { iDisplayType = 3; }
            if (bSpaceBefore) { AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList); }

            bool bDefault = !userHash.ContainsKey("SuppressDefaultControlPanel");
            bool bDefaultBelow = ("" + userHash["PositionDefaultControlPanel"]) == "Below";
            if (bDefault && !bDefaultBelow) { AppendSystemInstructorOrStudentOptions(iDisplayType, iChosenLevel, iUserType, userHash, bCenter, responseBodyArrayList); }
            AppendHtmlCustomizedParts("ControlPanel", userHash, responseBodyArrayList);
            if (bDefault && bDefaultBelow) { AppendSystemInstructorOrStudentOptions(iDisplayType, iChosenLevel, iUserType, userHash, bCenter, responseBodyArrayList); }
        }

        //<summary> one dropdown menu whose options are rows of sTable: value sValueColumn, text sPrefix and up to four columns with the separators given;
        //<summary> sSelectColumn names the value column, and the option of value sSelectedValue is selected (another column, such as an owner, selects none); when sSelectColumn names no column but sSelectedValue does, they are one more separator and column
        public void AppendHtmlDropdownMenuFedFromTable(string sName, int iSize, string sTable, string sFirstText, string sFirstValue,
            string sValueColumn, string sWhere, string sPrefix, string sColumn1, string sSeparator1, string sColumn2, string sSeparator2,
            string sColumn3, string sSeparator3, string sColumn4, string sSelectColumn, string sSelectedValue, int iMaxTextLength,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlDropdownMenu(sName, iSize, responseBodyArrayList);
            if (sFirstText != null && sFirstText.Length > 0)
            {
                AppendHtmlDropdownMenu(sFirstValue, sFirstText, sFirstValue == sSelectedValue, responseBodyArrayList);
            }

            string sSql = "select * from " + sTable;
            if (sWhere != null && sWhere.Length > 0) { sSql = sSql + " where " + sWhere; }
            SqlDataReader reader = SubmitSqlExecuteReader(sSql, true, userHash);
            if (reader != null)
            {
                ArrayList columnNames = new ArrayList();
                for (int i = 0; i < reader.FieldCount; i++) { columnNames.Add(reader.GetName(i).ToLower()); }
                bool bSelectColumn = sSelectColumn != null && sSelectColumn.ToLower() == sValueColumn.ToLower();
                string sColumn5 = null;
                string sSeparator4 = null;
                if (!bSelectColumn && sSelectedValue != null && columnNames.Contains(sSelectedValue.ToLower()))
                {
                    sSeparator4 = sSelectColumn;
                    sColumn5 = sSelectedValue;
                }
                string[] sColumns = { sColumn1, sColumn2, sColumn3, sColumn4, sColumn5 };
                string[] sSeparators = { sSeparator1, sSeparator2, sSeparator3, sSeparator4 };
                while (reader.Read())
                {
                    string sValue = reader[sValueColumn].ToString();
                    string sText = sPrefix == null ? "" : sPrefix;
                    for (int i = 0; i < sColumns.Length; i++)
                    {
                        if (sColumns[i] == null || sColumns[i].Length == 0) { continue; }
                        if (i > 0 && sSeparators[i - 1] != null) { sText = sText + sSeparators[i - 1]; }
                        sText = sText + ConvertHtmlHexCodesToChars(reader[sColumns[i]].ToString(), false);
                    }
                    if (iMaxTextLength > 0 && sText.Length > iMaxTextLength) { sText = sText.Substring(0, iMaxTextLength); }
                    bool bSelected = bSelectColumn && reader[sSelectColumn].ToString() == sSelectedValue;
                    AppendHtmlDropdownMenu(sValue, sText, bSelected, responseBodyArrayList);
                }
                reader.Close();
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
        }

        //<summary> mark the request so that the default control panel, menu bar, banner, trailer or sidebar is left out (userHash "SuppressDefault<Part>", as Utility.Layout sets it)
        public void SuppressDefaultControlPanel(Hashtable userHash) { userHash["SuppressDefaultControlPanel"] = true; }
        public void SuppressDefaultMenuBar(Hashtable userHash) { userHash["SuppressDefaultMenuBar"] = true; }
        public void SuppressDefaultBanner(Hashtable userHash) { userHash["SuppressDefaultBanner"] = true; }
        public void SuppressDefaultTrailer(Hashtable userHash) { userHash["SuppressDefaultTrailer"] = true; }
        public void SuppressDefaultLeftSidebar(Hashtable userHash) { userHash["SuppressDefaultLeftSidebar"] = true; }
        public void SuppressDefaultRightSidebar(Hashtable userHash) { userHash["SuppressDefaultRightSidebar"] = true; }

        //<summary> leave the menu bar, banner or trailer out of the logon screen when the style's NoMenuBarLogon, NoBannerLogon or NoTrailerLogon says yes
        public void SuppressMenuBarIfLogonSuppressStyleParmSaysTo(Hashtable userHash) { if (GetStyleValue("NoMenuBarLogon", userHash).ToLower() == "yes") { SuppressDefaultMenuBar(userHash); } }
        public void SuppressBannerIfLogonSuppressStyleParmSaysTo(Hashtable userHash) { if (GetStyleValue("NoBannerLogon", userHash).ToLower() == "yes") { SuppressDefaultBanner(userHash); } }
        public void SuppressTrailerIfLogonSuppressStyleParmSaysTo(Hashtable userHash) { if (GetStyleValue("NoTrailerLogon", userHash).ToLower() == "yes") { SuppressDefaultTrailer(userHash); } }

        //<summary> opens an unordered list of the style sheet class sClass
        public void BeginHtmlUnorderedListWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<ul class=\"" + sClass + "\">\r");
        }

        //<summary> closes the unordered list that BeginHtmlUnorderedListWithStyle opened
        public void EndHtmlUnorderedListWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</ul>\r");
        }

        //<summary> opens an ordered list of the style sheet class sClass
        public void BeginHtmlOrderedListWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<ol class=\"" + sClass + "\">\r");
        }

        //<summary> closes the ordered list that BeginHtmlOrderedListWithStyle opened
        public void EndHtmlOrderedListWithStyle(string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("</ol>\r");
        }

        //<summary> the headings of an affinity page: the group's title, then the label and title of what is open in it (a library, a discussion...)
        public void AppendHtmlAffinityHeadingsWithStyle(int iAffinityID, string sLabel1, string sTitle1, string sLabel2, string sTitle2, string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (sTitle1 != null && sTitle1.Length > 0)
            {
                AppendHtmlHeadingWithStyle(sTitle1, 1, sClass, userHash, responseBodyArrayList);
            }
            if (sTitle2 != null && sTitle2.Length > 0)
            {
                AppendHtmlHeadingWithStyle((sLabel2 != null && sLabel2.Length > 0 ? sLabel2 + ": " : "") + sTitle2, 2, sClass, userHash, responseBodyArrayList);
            }
        }

        //<summary> an empty block sWidth by sHeight pixels, inline (no centring)
        public void AppendHtmlTransparentSpacerWidthHeightNoCenterTag(string sWidth, string sHeight, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<span style=\"display: inline-block; width: " + sWidth + "px; height: " + sHeight + "px\"></span>\r");
        }

        //<summary> a plain submit button (no styling of its own); bCenter centres it
        public void AppendPlainHtmlSubmitButton(string sLabel, bool bCenter, ArrayList responseBodyArrayList)
        {
            AppendHtmlSubmitButton(sLabel, bCenter, responseBodyArrayList);
        }

        //<summary> a submit button that first saves the text editor's content and refuses to send an empty response
        public void AppendHtmlSubmitButtonWithResponseLengthCheckForTinyMCE(string sLabel, bool bCenter, ArrayList responseBodyArrayList)
        {
            string htmlString = "<input type=\"submit\" value=\"" + (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\""
                + " onclick=\"if (typeof tinymce != 'undefined') { tinymce.triggerSave(); if (tinymce.activeEditor &amp;&amp; tinymce.activeEditor.getContent().length == 0) { return false; } } return true;\">";
            if (bCenter) { htmlString = "<center>" + htmlString + "</center>"; }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> a text area named sName, sWidth pixels wide and sRows high, edited with the simple (TinyMCE) text editor
        public void AppendHtmlTextAreaUsingSimpleTextEditor(string sWidth, string sRows, string sName, string sText, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            Announcements announcements = new Announcements();
            announcements.linkIncludesNeededForTextEditor(userHash, responseBodyArrayList);
            responseBodyArrayList.Add("<textarea name=\"" + sName + "\" id=\"" + sName + "\" rows=\"" + sRows + "\" style=\"width: " + sWidth + "px\">"
                + (sText == null ? "" : sText.Replace("</textarea", "&lt;/textarea")) + "</textarea>\r");
            announcements.instantiateSimpleTextEditor(Convert.ToInt32(sWidth), sName, userHash, responseBodyArrayList);
        }

        //<summary> a link to the target sTarget on the page of sCommand, showing sText
        public void AppendHtmlLinkToTarget(string sCommand, string sTarget, string sText, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<a href=\"" + c.sMyIPAddress + "/Default.aspx?" + sCommand + "#" + sTarget + "\">" + sText + "</a>\r");
        }

        //<summary> a target (anchor) named sTarget that links can jump to
        public void AppendHtmlTarget(string sTarget, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<a name=\"" + sTarget + "\" id=\"" + sTarget + "\"></a>\r");
        }

        //<summary> a line break of the style sheet class sClass
        public void AppendHtmlBreakWithClass(string sClass, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<br class=\"" + sClass + "\">\r");
        }

        //<summary> a horizontal divider: the style's LongDivider picture, with iSpace pixels above and below
        public void AppendHtmlDivider(int iSpace, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlTransparentSpacer(iSpace, userHash, responseBodyArrayList);
            string sDivider = GetStyleValue("LongDivider", userHash);
            if (IsStyleValueSet(sDivider))
            {
                responseBodyArrayList.Add("<center>" + HtmlStyleImageTag(sDivider, "LongDivider", userHash) + "</center>\r");
            }
            else
            {
                responseBodyArrayList.Add("<hr>\r");
            }
            AppendHtmlTransparentSpacer(iSpace, userHash, responseBodyArrayList);
        }

        //<summary> an advisory for the author of an item (an error in what was authored), shown in a frame
        public void AppendHtmlAuthorAdvisory(string sMessage, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<b>Author advisory:</b> " + sMessage, true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
        }

        //<summary> opens a field frame that stretches to the width of the page
        public void BeginHtmlElasticFieldFrame(bool bCenter, string sWidth, int iCellPadding, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlGenericFieldFrame(bCenter, (sWidth == null || sWidth.Length == 0) ? "\"100%\"" : sWidth, iCellPadding, userHash, responseBodyArrayList);
        }

        //<summary> closes the elastic field frame
        public void ConcludeHtmlElasticFieldFrame(bool bCenter, ArrayList responseBodyArrayList)
        {
            ConcludeHtmlGenericFieldFrame(bCenter, responseBodyArrayList);
        }

        //<summary> the text kept in the long strings table under sLongStringName; bFontColor colours it as the slot iColor says
        public void AppendHtmlLongString(string sLongStringName, bool bFontColor, int iColor, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sText = GetSegmentsFromLongStringIntoString(sLongStringName, false, userHash, responseBodyArrayList);
            AppendHtmlText("", iColor, userHash, ConvertHtmlHexCodesToChars(sText, false), bFontColor, responseBodyArrayList);
        }

        //<summary> a long string with the assignment strings embedded in it filled in for the user, course, syllabus and event given
        public void AppendHtmlLongStringWithReplacementOfEmbeddedAssignmentStrings(string sLongStringName, bool bFontColor, int iColor,
            string sActorID, string sActorLevel, string sCourseID, string sSyllabusID, int iRosterID, string sEventID, int iInstructorID,
            int iID, int iLevel, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sLongStringName, false, userHash, responseBodyArrayList), false);
            sText = ReplaceEmbeddedAssignmentStringsInString(sText, sActorID, sActorLevel, sCourseID, sSyllabusID, iRosterID, sEventID, iInstructorID, iID, iLevel, userHash, responseBodyArrayList);
            AppendHtmlText("", iColor, userHash, sText, bFontColor, responseBodyArrayList);
        }

        //<summary> the rows of a data reader as a table: a heading row of column names, at most iMaxColumns columns
        public void AppendHtmlDataReader(SqlDataReader reader, string sTitle, bool bCenter, int iMaxColumns, int iMaxStringsPerCell, bool bNumberRows, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (reader == null) { return; }
            int iColumns = reader.FieldCount;
            if (iMaxColumns > 0 && iColumns > iMaxColumns) { iColumns = iMaxColumns; }
            BeginHtmlSizedTable(bCenter, 1, 0, 2, 0, "", GetStyleValue("FillColor1", userHash), "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            if (bNumberRows) { CreateHtmlTableCell("<b>#</b>", true, responseBodyArrayList); }
            for (int i = 0; i < iColumns; i++)
            {
                CreateHtmlTableCell("<b>" + reader.GetName(i) + "</b>", true, responseBodyArrayList);
            }
            ConcludeHtmlTableRow(responseBodyArrayList);
            int iRow = 0;
            while (reader.Read())
            {
                BeginHtmlTableRow(responseBodyArrayList);
                if (bNumberRows) { CreateHtmlTableCell("" + (++iRow), false, responseBodyArrayList); }
                for (int i = 0; i < iColumns; i++)
                {
                    CreateHtmlTableCell(reader.IsDBNull(i) ? "&nbsp;" : reader[i].ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
        }

        //<summary> the rows of a data table as a table: at most iMaxRows rows and iMaxColumns columns, with a heading row of column names when bColumnNames
        public void AppendHtmlDataTable(DataTable dataTable, string sTitle, bool bCenter, int iMaxRows, int iMaxColumns, bool bColumnNames, string sClass, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            if (dataTable == null) { return; }
            int iColumns = dataTable.Columns.Count;
            if (iMaxColumns > 0 && iColumns > iMaxColumns) { iColumns = iMaxColumns; }
            BeginHtmlSizedTable(bCenter, 1, 0, 2, 0, "", GetStyleValue("FillColor1", userHash), sClass, responseBodyArrayList);
            if (bColumnNames)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                for (int i = 0; i < iColumns; i++)
                {
                    CreateHtmlTableCell("<b>" + dataTable.Columns[i].ColumnName + "</b>", true, responseBodyArrayList);
                }
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            for (int iRow = 0; iRow < dataTable.Rows.Count && (iMaxRows <= 0 || iRow < iMaxRows); iRow++)
            {
                BeginHtmlTableRow(responseBodyArrayList);
                for (int i = 0; i < iColumns; i++)
                {
                    object o = dataTable.Rows[iRow][i];
                    CreateHtmlTableCell((o == null || o == DBNull.Value) ? "&nbsp;" : o.ToString(), false, responseBodyArrayList);
                }
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
            ConcludeHtmlTable(responseBodyArrayList, bCenter);
        }

        //<summary> a script that makes the page's form send files (multipart), for the upload forms of Serf's controls
        public void appendHtmlWriteJavascriptMultipartFormScript(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<script type=\"text/javascript\">\r"
                + "if (document.forms.length > 0) { document.forms[0].encoding = \"multipart/form-data\"; document.forms[0].enctype = \"multipart/form-data\"; }\r"
                + "</script>\r");
        }

        //<summary> a script that jumps to the target sBookmark once the page is shown
        public void appendHtmlWriteJavascriptJumpToBookmarkScript(string sBookmark, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<script type=\"text/javascript\">\r"
                + "window.location.hash = \"" + sBookmark + "\";\r"
                + "</script>\r");
        }

        //<summary> the complete message shown when a command needs a course and the user has none chosen
        public void DisplayCourseNotConnectedError(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlTotalFeedbackMessage("No Course Chosen", "You are not connected to a course right now.",
                "Choose a course (Switch in the Courses options) and try again,", "or scroll down for other options.", "", userHash, responseBodyArrayList);
        }

        //<summary> the complete message shown when a command needs a syllabus and the user's course has none
        public void DisplaySyllabusNotConnectedError(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            AppendHtmlTotalFeedbackMessage("No Syllabus Connected", "You are not connected to a syllabus right now.",
                "Choose a course that has a syllabus and try again,", "or scroll down for other options.", "", userHash, responseBodyArrayList);
        }

    }	// end of class

}	//end of namespace
