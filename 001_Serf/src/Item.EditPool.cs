/*
 * Renders the HTML for editing an item pool, plus a read-only view of a single item, by appending
 * markup to responseBodyArrayList through helper methods. editPool checks editing rights and emits
 * a title-change form and navigation links. It then shows a window of pool entries starting at the
 * requested position, each with edit controls, an icon chosen by the entry's category, and the
 * item's own rendering. Jump links backward and forward are built by buildEditPoolAtItemURL.
 * userHash carries the per-user layout settings and, for inspectItem, the raw command string whose
 * dot-separated fields name the event, item and syllabus. Begin and Conclude calls are paired in
 * nested order throughout, so any change must close each opened table, row, cell, form or frame at
 * the matching level.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Cryptography;
using System.Web;

namespace Serf {
    public partial class Item : Utility {

        /// <summary>
        /// sPoolID and sPoolPositionToDisplay must parse as Int32, or Convert throws before any
        /// output; a null string converts to 0. The position is a zero-based index into the pool's
        /// entries and selects the first entry shown. The module, position, event and syllabus
        /// strings are only threaded into links and hidden fields.
        /// </summary>
        public void editPool(string sPoolID, string sPoolPositionToDisplay, string sModuleID, string sPosition, string sEventID, string sReturnToSyllabusID, Hashtable userHash, ArrayList responseBodyArrayList) {
            string sText = null;
            string sIcon = null;
            string sAltTextKey = "";
            string sWebDirectoryURL = c.sSerfWebDirectoryURL;
            int iPoolID = Convert.ToInt32(sPoolID);
            int iPoolPosition = Convert.ToInt32(sPoolPositionToDisplay);
            Syllabus syllabus = new Syllabus();
            // The rights check runs after both IDs are parsed, so a malformed ID throws even for a
            // user without rights. On refusal this method returns without appending anything
            // itself.
            if (!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList)) {
                return;
            }

            // Layout numbers come from the user's settings: a missing or empty value falls back to
            // 0, while a non-numeric one makes Convert.ToInt32 throw. They size the nested
            // per-item tables below.
            string sColBorder = (string)userHash["ColBorder"];
            int iColBorder = 0;
            if (sColBorder != null && sColBorder.CompareTo("") != 0) {
                iColBorder = Convert.ToInt32(sColBorder);
            }
            string sColCellSpacing = (string)userHash["ColCellSpacing"];
            int iColCellSpacing = 0;
            if (sColCellSpacing != null && sColCellSpacing.CompareTo("") != 0) {
                iColCellSpacing = Convert.ToInt32(sColCellSpacing);
            }
            string sColCellPadding = (string)userHash["ColCellPadding"];
            int iColCellPadding = 0;
            if (sColCellPadding != null && sColCellPadding.CompareTo("") != 0) {
                iColCellPadding = Convert.ToInt32(sColCellPadding);
            }
            // Per-category icon paths are read once here so the per-item loop only has to pick
            // one. Any of them may be null when the setting is absent, and the loop turns a null
            // into an empty icon.
            string sCol2BG = (string)userHash["Col2BG"];
            string sTrueFalseIcon = (string)userHash["TrueFalseIcon"];
            string sMultipleChoiceIcon = (string)userHash["MultipleChoiceIcon"];
            string sFillInIcon = (string)userHash["FillInIcon"];
            string sShortAnswerIcon = (string)userHash["ShortAnswerIcon"];
            string sSliderIcon = (string)userHash["SliderIcon"];
            string sImageMapIcon = (string)userHash["ImageMapIcon"];
            string sControlPanelIcon = (string)userHash["ControlPanelIcon"];
            string sMenuBarIcon = (string)userHash["MenuBarIcon"];
            string sBannerIcon = (string)userHash["BannerIcon"];
            string sTrailerIcon = (string)userHash["TrailerIcon"];
            string sLeftSidebarIcon = (string)userHash["LeftSidebarIcon"];
            string sRightSidebarIcon = (string)userHash["RightSidebarIcon"];
            string sExpositoryIcon = (string)userHash["ExpositoryIcon"];
            string sExamIcon = (string)userHash["ExamIcon"];
            string sStrandIcon = (string)userHash["StrandIcon"];
            string sSurveyIcon = (string)userHash["SurveyIcon"];
            string sDiagnosticIcon = (string)userHash["DiagnosticIcon"];
            string sCustomTableIcon = (string)userHash["CustomTableIcon"];
            string sExternallyScoredObjectIcon = (string)userHash["ExternallyScoredObjectIcon"];
            string sUngradedExternalProcessIcon = (string)userHash["UngradedExternalProcessIcon"];
            string sTicketOfficeIcon = (string)userHash["TicketOfficeIcon"];
            string sDatabaseViewerIcon = (string)userHash["DatabaseViewerIcon"];
            string sSearchFormIcon = (string)userHash["SearchFormIcon"];
            string sLogonFormIcon = (string)userHash["LogonFormIcon"];
            string sLogoutFormIcon = (string)userHash["LogoutFormIcon"];

            // Base width in pixels for the per-item frames. The heading table is 10 wider (610),
            // and inner tables shrink by cell spacing and padding.
            int iTableWidth = 600;
            string sTableWidth = null;
            // The title goes through StripHtml before both uses. The visible heading also converts
            // HTML hex codes back to characters, while the form field gets the stripped text
            // unchanged.
            string sPoolTitle = GetPoolTitle(sPoolID, userHash, responseBodyArrayList);
            AppendHtmlHeading("Editing Pool", true, false, 2, userHash, responseBodyArrayList);
            sPoolTitle = StripHtml(sPoolTitle);
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sPoolTitle, false), true, true, 0, userHash, responseBodyArrayList);
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            sTableWidth = "" + (iTableWidth + 10);
            BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", sCol2BG);
            // Posts to the changePoolTitle command; the hidden fields below carry the page context
            // along with the edited title.
            BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?changePoolTitle", responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may change the title of this pool by editing the title field:", true, responseBodyArrayList);
            AppendHtmlField("", 1, "Title", sPoolTitle, 40, 80, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the change, click the Change Title button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Change Title", false, responseBodyArrayList);
            // PoolID and PoolPosition are emitted as given, since both already passed
            // Convert.ToInt32 above. The remaining context values are attribute-encoded because
            // they arrive unparsed.
            AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "PoolPosition", sPoolPositionToDisplay, 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "ModuleID", HttpUtility.HtmlAttributeEncode(sModuleID), 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "Position", HttpUtility.HtmlAttributeEncode(sPosition), 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "EventID", HttpUtility.HtmlAttributeEncode(sEventID), 0, 0, false, responseBodyArrayList);
            AppendHtmlField(null, 3, "SyllabusID", HttpUtility.HtmlAttributeEncode(sReturnToSyllabusID), 0, 0, false, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            sText = "Printed below is a list of the items that have been entered so far into this item pool.";
            sText += " To add an item to the pool, click the Insert option at the spot in the pool where you want the new item to go.";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);

            // Navigation links encode their arguments into the command after Default.aspx?,
            // separated by dots; CreatePool takes module, position, event and syllabus IDs in that
            // order. The module and syllabus links are added only when those IDs are non-null, and
            // the assembled string is shown again at the bottom of the page.
            string sNavigationLinks = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreatePool" + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sReturnToSyllabusID) + "\">Create a Different Pool</a>";
            if (sModuleID != null) {
                sNavigationLinks = sNavigationLinks + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sReturnToSyllabusID) + "\">Return to the " + GetUpperCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
            }
            if (sReturnToSyllabusID != null) {
                // With a return syllabus, the event ID must also parse (null gives 0). The
                // looked-up position is stepped back by up to two without going below zero, so 5
                // becomes 3 and 1 becomes 0.
                int iSyllabusID = Convert.ToInt32(sReturnToSyllabusID);
                int iEventID = Convert.ToInt32(sEventID);
                int iSyllabusPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                if (iSyllabusPosition > 0) {
                    iSyllabusPosition--;
                }
                if (iSyllabusPosition > 0) {
                    iSyllabusPosition--;
                }
                sNavigationLinks = sNavigationLinks + " | <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + iSyllabusPosition + "\">Return to the Syllabus</a>";
            }
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNavigationLinks, true, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);

            // Paging state: entries are shown from iPoolPosition onward, and jumps come in steps
            // of iJumpStep. iLastDisplayedIndex records the last index drawn, which is where the
            // skip-ahead links start counting.
            int iItemID = 0;
            int iItemsPerPage = 20;
            int iJumpStep = 10;
            int iCounter = iPoolPosition;
            int iJumpCount = 0;
            int iLastDisplayedIndex = 0;

            // The jump-back frame appears only when the page does not start at position 0. Fixed
            // links go back 1, 2 and 5 only when more than that many entries lie before the start.
            if (iPoolPosition > 0) {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Jump back", false, responseBodyArrayList);
                if (iPoolPosition > 1) {
                    sText = " <a href=\"" + buildEditPoolAtItemURL(iPoolPosition - 1, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\"> 1</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                }
                if (iPoolPosition > 2) {
                    sText = " <a href=\"" + buildEditPoolAtItemURL(iPoolPosition - 2, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\"> 2</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                }
                if (iPoolPosition > 5) {
                    sText = " <a href=\"" + buildEditPoolAtItemURL(iPoolPosition - 5, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\"> 5</a> |";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                }
                // iCounter starts at the position and drops by 10 per pass while above 15. At
                // position 37 it goes 27, 17, 7, yielding links 10, 20 and 30; at position 12 no
                // multiple-of-10 link appears. Jumps of 110 or more are not linked, but the loop
                // keeps counting.
                while (iCounter > iJumpStep + iJumpStep / 2) {
                    iCounter -= iJumpStep;
                    iJumpCount++;
                    if (iJumpCount * iJumpStep < 110) {
                        sText = " <a href=\"" + buildEditPoolAtItemURL(iPoolPosition - iJumpCount * iJumpStep, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\"> " + (iJumpCount * iJumpStep) + "</a> |";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                    }
                }
                // The beginning link always targets position 0, even when a numbered link already
                // reaches it.
                sText = " to the <a href=\"" + buildEditPoolAtItemURL(0, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\">beginning</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            }

            ArrayList itemIDs = new ArrayList();
            ArrayList weights = new ArrayList();
            ArrayList timeLimits = new ArrayList();
            ArrayList comments = new ArrayList();
            // Fills four parallel lists indexed by pool order: item IDs, weights, time limits and
            // comment values. Each is read below with an int cast, so every list must hold boxed
            // ints at matching indices or the unboxing throws.
            collectPoolEntriesIntoArrayLists(sPoolID, itemIDs, weights, timeLimits, comments, userHash, responseBodyArrayList);

            // iIndex is declared outside the loop because its final value, the entry count, drives
            // the trailing controls, the skip-ahead links and the bottom navigation.
            int iIndex = 0;
            for (; iIndex < itemIDs.Count; iIndex++) {
                // Window test: indices from iPoolPosition through iPoolPosition + 20 inclusive are
                // rendered, so a full page shows 21 entries. For example, position 40 shows
                // indices 40 to 60, numbered 41 to 61.
                if (iIndex >= iPoolPosition && iIndex - iPoolPosition <= iItemsPerPage) {
                    iLastDisplayedIndex = iIndex;
                    iItemID = (int)itemIDs[iIndex];
                    string sItemID = "" + iItemID;
                    // GetItemCategory returns a numeric code. The chain below maps literal codes
                    // and named constants from c to an icon read from userHash, and to the key
                    // that AppendAltTextTag uses for the alt text.
                    int iCategory = GetItemCategory(sItemID, userHash);
                    if (iCategory == 13) {
                        sIcon = sTrueFalseIcon;
                        sAltTextKey = "TrueFalseIconAltText";
                    } else if (iCategory == 14) {
                        sIcon = sMultipleChoiceIcon;
                        sAltTextKey = "MultipleChoiceIconAltText";
                    } else if (iCategory == 15) {
                        sIcon = sFillInIcon;
                        sAltTextKey = "FillInIconAltText";
                    } else if (iCategory == 16) {
                        sIcon = sShortAnswerIcon;
                        sAltTextKey = "ShortAnswerIconAltText";
                    } else if (iCategory == 17) {
                        sIcon = sSliderIcon;
                        sAltTextKey = "SliderIconAltText";
                    } else if (iCategory == 18) {
                        sIcon = sExpositoryIcon;
                        sAltTextKey = "ExpositoryIconAltText";
                    } else if (iCategory == 19) {
                        sIcon = sExamIcon;
                        sAltTextKey = "ExamIconAltText";
                    } else if (iCategory == 20) {
                        sIcon = sStrandIcon;
                        sAltTextKey = "StrandIconAltText";
                    } else if (iCategory == 23) {
                        sIcon = sImageMapIcon;
                        sAltTextKey = "ImageMapIconAltText";
                    } else if (iCategory == 24) {
                        sIcon = sControlPanelIcon;
                        sAltTextKey = "ControlPanelIconAltText";
                    } else if (iCategory == 25) {
                        sIcon = sMenuBarIcon;
                        sAltTextKey = "MenuBarIconAltText";
                    } else if (iCategory == 26) {
                        sIcon = sBannerIcon;
                        sAltTextKey = "BannerIconAltText";
                    } else if (iCategory == 27) {
                        sIcon = sTrailerIcon;
                        sAltTextKey = "TrailerIconAltText";
                    } else if (iCategory == c.ITEM_LEFT_SIDEBAR) {
                        sIcon = sLeftSidebarIcon;
                        sAltTextKey = "LeftSidebarIconAltText";
                    } else if (iCategory == c.ITEM_RIGHT_SIDEBAR) {
                        sIcon = sRightSidebarIcon;
                        sAltTextKey = "RightSidebarIconAltText";
                    } else if (iCategory == c.ITEM_LOGON_FORM) {
                        sIcon = sLogonFormIcon;
                        sAltTextKey = "LogonFormIconAltText";
                    } else if (iCategory == c.ITEM_LOGOUT_FORM) {
                        sIcon = sLogoutFormIcon;
                        sAltTextKey = "LogoutFormIconAltText";
                    } else if (iCategory == 28) {
                        sIcon = sSurveyIcon;
                        sAltTextKey = "SurveyIconAltText";
                    } else if (iCategory == 29) {
                        sIcon = sDiagnosticIcon;
                        sAltTextKey = "DiagnosticIconAltText";
                    } else if (iCategory == 30) {
                        sIcon = sCustomTableIcon;
                        sAltTextKey = "CustomTableIconAltText";
                    } else if (iCategory == 31) {
                        sIcon = sExternallyScoredObjectIcon;
                        sAltTextKey = "ExternallyScoredObjectIconAltText";
                    } else if (iCategory == 32) {
                        sIcon = sUngradedExternalProcessIcon;
                        sAltTextKey = "UngradedExternalProcessIconAltText";
                    } else if (iCategory == 33) {
                        sIcon = sTicketOfficeIcon;
                        sAltTextKey = "TicketOfficeIconAltText";
                    } else if (iCategory == c.ITEM_DATABASE_VIEWER) {
                        sIcon = sDatabaseViewerIcon;
                        sAltTextKey = "DatabaseViewerIconAltText";
                    } else if (iCategory == c.ITEM_SEARCH_FORM) {
                        sIcon = sSearchFormIcon;
                        sAltTextKey = "SearchFormIconAltText";
                    }

                    // Each entry gets an outer bordered table holding a gray header table and then
                    // the item body. The header's width subtracts four paddings, so padding 3
                    // gives 600 - 12 = 588.
                    sTableWidth = "" + iTableWidth;
                    BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                    sTableWidth = "" + (iTableWidth - iColCellPadding * 4);
                    BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, sTableWidth, "dddddd", "", responseBodyArrayList);
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                    // Edit controls address the entry by its one-based pool position, iIndex + 1.
                    appendHtmlEditPoolControls(iPoolID, iIndex + 1, sModuleID, sPosition, sEventID, sReturnToSyllabusID, c.sMyIPAddress, userHash, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, null, null);
                    // A missing icon becomes empty, and an empty icon later replaces the whole img
                    // tag with a non-breaking space, so no image with an empty source is written.
                    if (sIcon == null) {
                        sIcon = "";
                    }
                    string sHtml = "<img src=\"";
                    // Icon paths not starting with http are prefixed with the site's web directory
                    // URL; absolute ones are used as they stand.
                    if (sIcon != null && !sIcon.StartsWith("http")) {
                        sHtml += sWebDirectoryURL;
                    }
                    sHtml = sHtml + sIcon + "\" width=18 height=19";
                    sHtml = AppendAltTextTag(sHtml, sAltTextKey, userHash);
                    sHtml += ">";
                    if (sIcon.CompareTo("") == 0) {
                        sHtml = "&nbsp";
                    }
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);

                    // The header line shows the one-based position, item ID, weight, time limit
                    // and comment value, for example 3 | ItemID=57 | Weight=1 | TimeLimit=0 |
                    // Comment=0.
                    int iWeight = (int)weights[iIndex];
                    int iTimeLimit = (int)timeLimits[iIndex];
                    int iComment = (int)comments[iIndex];
                    sHtml = "" + (iIndex + 1) + " | ItemID=" + iItemID;
                    sHtml = sHtml + " | Weight=" + iWeight;
                    sHtml = sHtml + " | TimeLimit=" + iTimeLimit;
                    sHtml = sHtml + " | Comment=" + iComment;
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHtml, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);

                    // The item body table subtracts two spacings and four paddings, so spacing 2
                    // and padding 3 give 600 - (4 + 12) = 584.
                    sTableWidth = "" + (iTableWidth - (iColCellSpacing * 2 + iColCellPadding * 4));
                    BeginHtmlSizedTable(true, iColBorder, iColCellSpacing, iColCellPadding, 0, sTableWidth, "", "", responseBodyArrayList);
                    AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                    string sItemIDText = "" + iItemID;
                    string sPoolPositionText = "" + (iIndex + 1);
                    // The item renders in pool-edit mode and receives the pool ID, its one-based
                    // position as text, and the same return-context strings.
                    HtmlDisplayItem(sItemIDText, c.DISPLAYforPOOL_EDIT, 0, 0, sPoolID, sPoolPositionText, sModuleID, sPosition, sEventID, sReturnToSyllabusID, "", "", userHash, responseBodyArrayList);
                    // These closes unwind the item body table, then the outer cell, row and table
                    // opened at the start of this entry.
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                    ConcludeHtmlTable(responseBodyArrayList, true);
                    AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                }
            }

            // Skip-ahead appears when count minus position exceeds 20, meaning at least 21 entries
            // exist from the start position. For example, 60 entries at position 0 qualify, while
            // 15 entries at position 0 take the else branch.
            if (iIndex - iPoolPosition > iItemsPerPage) {
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Skip ahead", false, responseBodyArrayList);
                // iCounter and iJumpCount are reused from the jump-back section and must be reset
                // here.
                iCounter = iLastDisplayedIndex;
                iJumpCount = 0;
                // iCounter starts at the last shown index and climbs by 10 while below count - 10,
                // and the first pass links nothing because its jump is 0. With position 0 and 60
                // entries the counter goes 30, 40, 50, giving links 10 and 20 to positions 10 and
                // 20.
                while (iCounter < iIndex - iJumpStep) {
                    iCounter += iJumpStep;
                    if (iJumpCount * iJumpStep > 0 && iJumpCount * iJumpStep < 110) {
                        sText = " <a href=\"" + buildEditPoolAtItemURL(iPoolPosition + iJumpCount * iJumpStep, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\"> " + (iJumpCount * iJumpStep) + "</a> |";
                        AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                    }
                    iJumpCount++;
                }
                // The end link targets count - 10, for example position 50 of 60.
                sText = " to the <a href=\"" + buildEditPoolAtItemURL(iIndex - iJumpStep, sPoolID, sModuleID, sPosition, sEventID, sReturnToSyllabusID) + "\">end</a>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            } else {
                // When the window reaches the end, one more gray control box is drawn with
                // position count + 1, one past the last entry. It uses the same width rules as the
                // per-item frames but has no item body.
                sTableWidth = "" + iTableWidth;
                BeginHtmlSizedTable(true, 1, 0, 7, 0, sTableWidth, "", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
                sTableWidth = "" + (iTableWidth - iColCellPadding * 4);
                BeginHtmlSizedTable(true, iColBorder, 0, iColCellPadding, 0, sTableWidth, "dddddd", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                appendHtmlEditPoolControls(iPoolID, iIndex + 1, sModuleID, sPosition, sEventID, sReturnToSyllabusID, c.sMyIPAddress, userHash, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }

            // The navigation links repeat at the bottom only when at least two entries lie at or
            // after the start position, for example 5 entries viewed from position 3.
            if (iIndex - iPoolPosition > 1) {
                AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
                BeginHtmlSizedTable(true, 1, 0, 7, 0, "", "", "", responseBodyArrayList);
                BeginHtmlTableRow(responseBodyArrayList);
                BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", sCol2BG);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNavigationLinks, true, responseBodyArrayList);
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
                ConcludeHtmlTable(responseBodyArrayList, true);
            }
            AppendHtmlTransparentSpacer(7, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /// <summary>
        /// Builds the EditPoolAtItem command URL. The start position is appended directly after the
        /// command name, then pool, module, position, event and syllabus IDs follow, separated by
        /// dots, so whatever parses it must split in this order. Values are HTML-attribute encoded
        /// because the result is placed inside href attributes.
        /// </summary>
        private string buildEditPoolAtItemURL(int iStartPosition, string sPoolID, string sModuleID, string sPosition, string sEventID, string sReturnToSyllabusID) {
            return c.sMyIPAddress + "/Default.aspx?EditPoolAtItem" + iStartPosition + "." + HttpUtility.HtmlAttributeEncode(sPoolID) + "." + HttpUtility.HtmlAttributeEncode(sModuleID) + "." + HttpUtility.HtmlAttributeEncode(sPosition) + "." + HttpUtility.HtmlAttributeEncode(sEventID) + "." + HttpUtility.HtmlAttributeEncode(sReturnToSyllabusID);
        }

        /// <summary>
        /// Shows one item read-only. The command in userHash must hold a 12-character prefix, then
        /// event ID, item ID and syllabus ID separated by dots. For example, that prefix followed
        /// by 42.7.3 yields event 42, item 7 and syllabus 3.
        /// </summary>
        public void inspectItem(Hashtable userHash, ArrayList responseBodyArrayList) {
            string sCommand = (string)userHash["Command"];
            // Without a first dot, IndexOf returns -1 and Substring throws
            // ArgumentOutOfRangeException. A missing second dot likewise makes the item Substring
            // throw.
            int iFirstDot = sCommand.IndexOf(".");
            string sEventID = sCommand.Substring(12, iFirstDot - 12);
            int iSecondDot = sCommand.IndexOf(".", iFirstDot + 1);
            string sItemID = sCommand.Substring(iFirstDot + 1, iSecondDot - (iFirstDot + 1));
            string sSyllabusID = sCommand.Substring(iSecondDot + 1);
            // The result is discarded; the call only makes a non-numeric item ID throw before
            // anything is rendered.
            Convert.ToInt32(sItemID);
            // Both syllabus and event IDs must parse. The resulting position, as text, and the
            // event ID are passed to HtmlDisplayItem in syllabus display mode.
            int iSyllabusPosition = WhatSyllabusPositionIsThisEventID(Convert.ToInt32(sSyllabusID), Convert.ToInt32(sEventID), userHash, responseBodyArrayList);
            HtmlDisplayItem(sItemID, c.DISPLAYforSYLLABUS, 0, 0, iSyllabusPosition.ToString(), sEventID, "", "", "", "", "", "", userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The return link uses the browser history rather than a server URL, so it goes back
            // to whatever page opened this view.
            string sText = "You can <a href=\"JavaScript:history.back()\">return to the comments</a> or";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "scroll down for other options.", true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }
    }
}
