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

        //<summary> opens a dropdown menu (select) named sName showing iSize lines
        public void BeginHtmlDropdownMenu(string sName, int iSize, ArrayList responseBodyArrayList)
        {
            string htmlString = "<select name=\"" + sName + "\" id=\"" + sName + "\"";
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

        //<summary> a radio button named sName with the value sValue, followed by its label
        public void AppendHtmlRadioButton(string sName, string sValue, bool bChecked, string sLabel, ArrayList responseBodyArrayList)
        {
            responseBodyArrayList.Add("<input type=\"radio\" name=\"" + sName + "\" value=\"" + sValue + "\"" + (bChecked ? " checked" : "") + "> " + sLabel + "<br>\r");
        }

        //<summary> a check box named sName with the value sValue and its label; bLabelFirst puts the label before it
        public void AppendHtmlCheckbox(string sName, string sValue, bool bChecked, string sLabel, bool bLabelFirst, ArrayList responseBodyArrayList)
        {
            string sBox = "<input type=\"checkbox\" name=\"" + sName + "\" value=\"" + sValue + "\"" + (bChecked ? " checked" : "") + ">";
            if (sLabel == null) { sLabel = ""; }
            if (bLabelFirst) { responseBodyArrayList.Add(sLabel + " " + sBox + "<br>\r"); }
            else { responseBodyArrayList.Add(sBox + " " + sLabel + "<br>\r"); }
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

        //<summary> a submit button labelled sLabel with a tab index
        public void AppendHtmlSubmitButton(string sLabel, int iTabIndex, bool bCenter, ArrayList responseBodyArrayList)
        {
            string htmlString = "<input type=\"submit\" value=\"" + (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\"";
            if (iTabIndex > 0) { htmlString = htmlString + " tabindex=\"" + iTabIndex + "\""; }
            htmlString = htmlString + ">";
            if (bCenter) { htmlString = "<center>" + htmlString + "</center>"; }
            responseBodyArrayList.Add(htmlString + "\r");
        }

        //<summary> a submit button that posts back to sCommand, carrying the request's unique ID
        public void AppendHtmlSubmitButtonForPostback(string sLabel, bool bCenter, string sUniqueID, string sCommand, ArrayList responseBodyArrayList)
        {
            AppendHtmlField(null, 3, "UniqueID", sUniqueID, 0, 0, false, responseBodyArrayList);
            string htmlString = "<input type=\"submit\" name=\"" + sCommand + "\" value=\"" + (sLabel == null ? "" : sLabel.Replace("\"", "&quot;")) + "\">";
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

        //<summary> a text area named sName of iRows by iCols holding sText; bWrap wraps its lines
        public void AppendHtmlTextArea(string sName, int iRows, int iCols, string sText, bool bWrap, bool bReadOnly, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string htmlString = "<textarea name=\"" + sName + "\" id=\"" + sName + "\" rows=\"" + iRows + "\" cols=\"" + iCols + "\"";
            if (!bWrap) { htmlString = htmlString + " wrap=\"off\""; }
            if (bReadOnly) { htmlString = htmlString + " readonly"; }
            htmlString = htmlString + ">" + (sText == null ? "" : sText.Replace("</textarea", "&lt;/textarea")) + "</textarea>\r";
            responseBodyArrayList.Add(htmlString);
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

        //<summary> the control panel for the user's type and the level now chosen: system (levels 1-2), instructor (3) or student (4-5); bSpaceBefore puts a spacer above it
        public void AppendHtmlOptionsForUserTypeAndLevel(bool bOptions, bool bSpaceBefore, Hashtable userHash, bool bCenter, ArrayList responseBodyArrayList)
        {
            if (userHash.ContainsKey("SuppressDefaultControlPanel")) { return; }
            // nobody is logged on: there is no panel to show
            if (!(userHash["Type"] is int) || !(userHash["Level"] is int) || (int)userHash["Type"] < 1) { return; }
            int iUserType = (int)userHash["Type"];
            int iChosenLevel = (int)userHash["Level"];
            int iDisplayType = 2;
            if (iChosenLevel <= 2) { iDisplayType = 1; }
            else if (iChosenLevel == 3) { iDisplayType = 3; }
            if (bSpaceBefore) { AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList); }
            AppendSystemInstructorOrStudentOptions(iDisplayType, iChosenLevel, iUserType, userHash, bCenter, responseBodyArrayList);
        }

        //<summary> one dropdown menu whose options are rows of sTable: value sValueColumn, text built of up to four columns with the separators given
        public void AppendHtmlDropdownMenuFedFromTable(string sName, int iSize, string sTable, string sFirstText, string sFirstValue,
            string sValueColumn, string sWhere, string sPrefix, string sColumn1, string sSeparator1, string sColumn2, string sSeparator2,
            string sColumn3, string sSeparator3, string sColumn4, string sOrderBy, string sSelectedValue, int iMaxTextLength,
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            BeginHtmlDropdownMenu(sName, iSize, responseBodyArrayList);
            if (sFirstText != null && sFirstText.Length > 0)
            {
                AppendHtmlDropdownMenu(sFirstValue, sFirstText, sFirstValue == sSelectedValue, responseBodyArrayList);
            }

            string sSql = "select * from " + sTable;
            if (sWhere != null && sWhere.Length > 0) { sSql = sSql + " where " + sWhere; }
            if (sOrderBy != null && sOrderBy.Length > 0) { sSql = sSql + " order by " + sOrderBy; }
            SqlDataReader reader = SubmitSqlExecuteReader(sSql, true, userHash);
            if (reader != null)
            {
                string[] sColumns = { sColumn1, sColumn2, sColumn3, sColumn4 };
                string[] sSeparators = { sSeparator1, sSeparator2, sSeparator3, "" };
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
                    AppendHtmlDropdownMenu(sValue, sText, sValue == sSelectedValue, responseBodyArrayList);
                }
                reader.Close();
            }
            ConcludeHtmlDropdownMenu(responseBodyArrayList);
        }

        //<summary> marks the request so that the default control panel is left out
        public void SuppressDefaultControlPanel(Hashtable userHash)
        {
            userHash["SuppressDefaultControlPanel"] = true;
        }

        //<summary> marks the request so that the default menu bar is left out
        public void SuppressDefaultMenuBar(Hashtable userHash)
        {
            userHash["SuppressDefaultMenuBar"] = true;
        }

        //<summary> marks the request so that the default banner is left out
        public void SuppressDefaultBanner(Hashtable userHash)
        {
            userHash["SuppressDefaultBanner"] = true;
        }

        //<summary> marks the request so that the default trailer is left out
        public void SuppressDefaultTrailer(Hashtable userHash)
        {
            userHash["SuppressDefaultTrailer"] = true;
        }

        //<summary> marks the request so that the default left sidebar is left out
        public void SuppressDefaultLeftSidebar(Hashtable userHash)
        {
            userHash["SuppressDefaultLeftSidebar"] = true;
        }

        //<summary> marks the request so that the default right sidebar is left out
        public void SuppressDefaultRightSidebar(Hashtable userHash)
        {
            userHash["SuppressDefaultRightSidebar"] = true;
        }

        //<summary> leaves the menu bar out of the logon screen when the style's NoMenuBarLogon says yes
        public void SuppressMenuBarIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            if (GetStyleValue("NoMenuBarLogon", userHash).ToLower() == "yes") { SuppressDefaultMenuBar(userHash); }
        }

        //<summary> leaves the banner out of the logon screen when the style's NoBannerLogon says yes
        public void SuppressBannerIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            if (GetStyleValue("NoBannerLogon", userHash).ToLower() == "yes") { SuppressDefaultBanner(userHash); }
        }

        //<summary> leaves the trailer out of the logon screen when the style's NoTrailerLogon says yes
        public void SuppressTrailerIfLogonSuppressStyleParmSaysTo(Hashtable userHash)
        {
            if (GetStyleValue("NoTrailerLogon", userHash).ToLower() == "yes") { SuppressDefaultTrailer(userHash); }
        }

    }	// end of class

}	//end of namespace
