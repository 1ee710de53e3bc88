/*
 * Handles the return from an external item: it splits the dotted command string into item,
 * syllabus, event and pool fields, reads the values the external process posted back, stores
 * backpack values, and then shows a preview page or grades the answer.
 * collectItemEntriesIntoArrayLists fills parallel lists describing the item's return variables.
 * The first loop keeps only entries of type 50, 51 and 53, and the second loop reads the posted
 * form values they name. The display value parsed from the command and the user's Level then pick
 * the branch. The edit constants, or a level below 5 on DISPLAYforSYLLABUS, get a summary page
 * with a link back; level 5 on the syllabus and DISPLAYforEXAM go to judgeAnswer or continue the
 * syllabus.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Diagnostics;
using System.Web;

namespace Serf
{
    public partial class Item : Utility
    {
        public void returnFromExternalItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // userHash must hold ints under "ID", "Course" and "Level", plus the command string
            // and the HttpRequest. A missing entry makes these unboxing casts throw.
            int iUserID = (int)userHash["ID"];
            int iUserType = (int)userHash["Course"];
            string sCommand = (string)userHash["Command"];
            // The command is a 22-character prefix followed by eight dot-separated fields. Because
            // i1 is searched from index 0, the prefix must contain no dot. The last field,
            // sSyllabus, takes everything after the seventh dot. For example, a prefix followed by
            // "7.3.12.4.1.0.2.9" yields item "7", sSyllabusPos "3", event "12", sPoolOutcome "4",
            // sPoolPosition "1", sPreItemPos "0", sPoolOvrPos "2" and sSyllabus "9". With fewer
            // than seven dots an index is -1 and Substring throws.
            int i1 = sCommand.IndexOf(".");
            string sItemID = sCommand.Substring(22, i1 - 22);

            int i2 = sCommand.IndexOf(".", i1 + 1);
            string sSyllabusPos = sCommand.Substring(i1 + 1, i2 - (i1 + 1));

            int i3 = sCommand.IndexOf(".", i2 + 1);
            string sEventID = sCommand.Substring(i2 + 1, i3 - (i2 + 1));

            int i4 = sCommand.IndexOf(".", i3 + 1);
            string sPoolOutcome = sCommand.Substring(i3 + 1, i4 - (i3 + 1));

            int i5 = sCommand.IndexOf(".", i4 + 1);
            string sPoolPosition = sCommand.Substring(i4 + 1, i5 - (i4 + 1));

            int i6 = sCommand.IndexOf(".", i5 + 1);
            string sPreItemPos = sCommand.Substring(i5 + 1, i6 - (i5 + 1));

            int i7 = sCommand.IndexOf(".", i6 + 1);
            string sPoolOvrPos = sCommand.Substring(i6 + 1, i7 - (i6 + 1));

            string sSyllabus = sCommand.Substring(i7 + 1);


            int iItemCat;

            // The category decides the page content later: 31 shows and judges a grade and
            // feedback, while 32 shows feedback only.
            iItemCat = GetItemCategory(sItemID, userHash);

            ArrayList arrayOfReturnDataNeeds1 = new ArrayList();
            ArrayList arrayOfReturnDataNeeds2 = new ArrayList();
            ArrayList arrayOfReturnDataNeeds3 = new ArrayList();
            ArrayList arrayOfReturnDataNeeds4 = new ArrayList();
            ArrayList arrayOfReturnDataNeeds5 = new ArrayList();
            ArrayList arrayOfReturnDataNeeds6 = new ArrayList();

            // A blank ID is only reported through WriteMessageToEventLog as an error entry.
            // Processing continues with that same ID.
            if (sItemID == null || sItemID.Trim().Length == 0)
            {
                string sDebugMessage = "ItemID is null in returnFromExternalItem().";
                WriteMessageToEventLog(
                    "Serf",
                    "Application",
                    sDebugMessage,
                    System.Diagnostics.EventLogEntryType.Error,
                    c.EVENT_LOG_null_itemID);
            }

            // Fills six parallel lists describing the item's entries. This method reads list 1 as
            // the integer entry type, list 5 as the posted variable name, and list 2 as the input
            // to GetVarNameFromVariables, all at the same index.
            collectItemEntriesIntoArrayLists(
                sItemID,
                arrayOfReturnDataNeeds1,
                arrayOfReturnDataNeeds2,
                arrayOfReturnDataNeeds3,
                arrayOfReturnDataNeeds4,
                arrayOfReturnDataNeeds5,
                arrayOfReturnDataNeeds6,
                userHash,
                responseBodyArrayList);

            // These three lists stay parallel by index. The first holds the posted variable name.
            // The second, despite its name, holds the entry type. The third holds the resolved
            // backpack name for type 53, or an empty string. Every branch adds to all three lists
            // so the indices stay aligned.
            ArrayList arrayBackpackGradeVarName = new ArrayList();
            ArrayList arrayBackpackFeedbackVarName = new ArrayList();
            ArrayList arrayBackpackOtherVarName = new ArrayList();

            int i2LiPos = 0;
            int iItemType = 0;
            string sVarName = "";
            // Entries whose type is not 50, 51 or 53 are dropped here and never read from the
            // post.
            for (i2LiPos = 0; i2LiPos < arrayOfReturnDataNeeds1.Count; i2LiPos++)
            {
                iItemType = (int)arrayOfReturnDataNeeds1[i2LiPos];
                if (iItemType == 50)
                {
                    sVarName = (string)arrayOfReturnDataNeeds5[i2LiPos];
                    arrayBackpackGradeVarName.Add(sVarName);
                    arrayBackpackFeedbackVarName.Add(iItemType);
                    arrayBackpackOtherVarName.Add("");
                }
                else if (iItemType == 51)
                {
                    sVarName = (string)arrayOfReturnDataNeeds5[i2LiPos];
                    arrayBackpackGradeVarName.Add(sVarName);
                    arrayBackpackFeedbackVarName.Add(iItemType);
                    arrayBackpackOtherVarName.Add("");
                }
                else if (iItemType == 53)
                {
                    sVarName = (string)arrayOfReturnDataNeeds5[i2LiPos];
                    arrayBackpackGradeVarName.Add(sVarName);
                    arrayBackpackFeedbackVarName.Add(iItemType);
                    sVarName = (string)arrayOfReturnDataNeeds2[i2LiPos];
                    // For type 53 the backpack target name is resolved now, so the second loop can
                    // store the value without another lookup.
                    string sVarNameFromBVar = GetVarNameFromVariables(sVarName, userHash, responseBodyArrayList);
                    arrayBackpackOtherVarName.Add(sVarNameFromBVar);
                }
            }

            // write grade and feedback return vars:

            HttpRequest httpPost = (HttpRequest)userHash["HttpRequest"];

            // The syllabus-position field is parsed as the display value that is compared with the
            // c.DISPLAYfor constants in every branch below. A non-numeric field makes
            // Convert.ToInt32 throw.
            int iCourseLevel = System.Convert.ToInt32(sSyllabusPos);
            int iUserLevel = (int)userHash["Level"];
            string sMessage = "";
            string sBackpackWritten = "";
            string sFeedbackRcvdValue = "";
            string sBackpackValue = "";
            string sBackpackVariableName = "";

            string sBackpackReturned = "";
            string sGradeValue = "";

            i2LiPos = 0;
            string sGradeRcvdVarName = "";
            string sFeedbackRcvdVarName = "";
            string sBackpackRcvdVarName = "";
            // Reads each posted value by its variable name. A missing grade or feedback field
            // becomes an empty string, so display and judging still receive a value. When several
            // entries share a type, the last one read is the value used later.
            for (i2LiPos = 0; i2LiPos < arrayBackpackGradeVarName.Count; i2LiPos++)
            {
                iItemType = (int)arrayBackpackFeedbackVarName[i2LiPos];
                if (iItemType == 50)
                {
                    sGradeRcvdVarName = (string)arrayBackpackGradeVarName[i2LiPos];
                    sBackpackReturned += "<br>the grade return variable named " + sGradeRcvdVarName;
                    sGradeValue = httpPost[sGradeRcvdVarName];
                    if (sGradeValue == null)
                    {
                        sGradeValue = "";
                    }
                    sBackpackReturned += " holds the value " + sGradeValue;
                }
                else if (iItemType == 51)
                {
                    sFeedbackRcvdVarName = (string)arrayBackpackGradeVarName[i2LiPos];
                    sBackpackReturned += "<br>the feedback return variable named " + sFeedbackRcvdVarName;
                    sFeedbackRcvdValue = httpPost[sFeedbackRcvdVarName];
                    if (sFeedbackRcvdValue == null)
                    {
                        sFeedbackRcvdValue = "";
                    }
                    // A value starting with the 8-character marker "~~file~~" is replaced by the
                    // text of the file it names. For example, "~~file~~a.txt" loads "a.txt" after
                    // Substring(8) strips the marker.
                    if (sFeedbackRcvdValue.StartsWith("~~file~~"))
                    {
                        sFeedbackRcvdValue = GetSerfTextFileIntoString(sFeedbackRcvdValue.Substring(8));
                    }
                    sBackpackReturned += " holds the value " + sFeedbackRcvdValue;
                }
                else if (iItemType == 53)
                {
                    sBackpackRcvdVarName = (string)arrayBackpackGradeVarName[i2LiPos];
                    sBackpackValue = httpPost[sBackpackRcvdVarName];
                    // A missing backpack field is skipped entirely: nothing is stored and nothing
                    // is added to the report for that entry.
                    if (sBackpackValue != null)
                    {


                        sBackpackReturned += "<br>the backpack return variable named " + sBackpackRcvdVarName;
                        if (sBackpackValue.StartsWith("~~file~~"))
                        {
                            sBackpackValue = GetSerfTextFileIntoString(sBackpackValue.Substring(8));
                        }
                        sBackpackVariableName =
                            (string)arrayBackpackOtherVarName[i2LiPos];
                        sBackpackReturned += " whose backpack varname is " + sBackpackVariableName;
                        // From here on sBackpackRcvdVarName holds the resolved backpack name, not
                        // the posted field name. The summary and PutValueIntoBackpackVariable both
                        // use that resolved name.
                        sBackpackRcvdVarName = sBackpackVariableName;
                        sBackpackReturned += " holds the value " + sBackpackValue;

                        // The summary text is built only under the same condition that later
                        // selects the preview page. Successive entries are joined with <br>.
                        if ((iCourseLevel == c.DISPLAYforSYLLABUS_EDIT
                            || iCourseLevel == c.DISPLAYforITEM_EDIT
                            || iCourseLevel == c.DISPLAYforPOOL_EDIT
                            || (iUserLevel < 5
                            && iCourseLevel == c.DISPLAYforSYLLABUS)))
                        {
                            if (sBackpackWritten.Length > 0)
                            {
                                sBackpackWritten += "<br>";
                            }
                            // The stored value is converted back from hex codes and then
                            // HTML-encoded before it is placed in the summary.
                            sBackpackWritten +=
                            "The value \""
                            + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sBackpackValue, false))
                            + "\" has been written into the backpack variable \""
                            + ConvertHtmlHexCodesToChars(sBackpackRcvdVarName, false) + "\"";
                        }

                        // The value is stored in every mode, not only when the summary is shown.
                        // The string under "Dataset" is passed along with the numeric user ID.
                        string sUserID = (string)userHash["Dataset"];
                        PutValueIntoBackpackVariable(
                            sBackpackRcvdVarName,
                            sBackpackValue,
                            iUserID,
                            sUserID,
                            userHash,
                            responseBodyArrayList);
                    }
                }
            }


            string sCellPadding;
            // set cell padding:
            sCellPadding = (string)userHash["ColCellPadding"];
            if (sCellPadding != null && sCellPadding.CompareTo("") != 0)
            {
                Convert.ToInt32(sCellPadding);
            }

            // set background cell color:
            string sColor = (string)userHash["FillColor1"];
            JavaDate javaD = new JavaDate();
            long iSeconds;
            iSeconds = javaD.getTime();

            Records recordsInstance = new Records();

            int iConditionsetPos;

            int iEventPos;
            int iEventID;
            int iSyllabusID;

            // Preview branch: the edit constants, or a level below 5 viewing the syllabus, show
            // what was returned without judging it. This branch always returns at its end.
            if (iCourseLevel == c.DISPLAYforSYLLABUS_EDIT
                || iCourseLevel == c.DISPLAYforITEM_EDIT
                || iCourseLevel == c.DISPLAYforPOOL_EDIT
                || (iUserLevel < 5
                && iCourseLevel == c.DISPLAYforSYLLABUS))
            {
                // Category 31 shows Grade and Feedback rows, and 32 shows only Feedback. Empty
                // encoded feedback becomes &nbsp; so the table cell still renders.
                if (iItemCat == 31)
                {
                    AppendHtmlHeading("Return From Externally Graded Process", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    sMessage = "The externally graded process returned the following information, which";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    sMessage = "would get recorded in the student's records if you were a student.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);



                    BeginHtmlSizedTable(true, 1, (int)0, (int)2, (int)0, "", "ffffff", "", responseBodyArrayList);

                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "");
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Grade:", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "");
                    sMessage = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sGradeValue, false));
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);

                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "");
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Feedback:", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "");
                    sMessage = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFeedbackRcvdValue, false));
                    if (sMessage.Length == 0)
                    {
                        sMessage = "&nbsp;";
                    }
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        false,
                        responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);

                }
                else if (iItemCat == 32)
                {
                    AppendHtmlHeading("Return From External Ungraded Process", true, false, 2, userHash, responseBodyArrayList);
                    BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    sMessage = "The external process returned the following information.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);

                    BeginHtmlSizedTable(true, 1, (int)0, (int)2, (int)0, "", "ffffff", "", responseBodyArrayList);

                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "");
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Feedback:", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "");
                    sMessage = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFeedbackRcvdValue, false));
                    if (sMessage.Length == 0)
                    {
                        sMessage = "&nbsp;";
                    }
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        false,
                        responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }
                // The backpack row appears only if at least one value was written. It carries
                // sBackpackWritten as built, because the values inside it were already encoded.
                if (sBackpackWritten.Length > 0)
                {
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "");
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Backpack:", false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, "");
                    sMessage = sBackpackWritten;
                    if (sMessage.Length == 0)
                    {
                        sMessage = "&nbsp;";
                    }
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        false,
                        responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                }

                ConcludeHtmlTable(responseBodyArrayList, true);

                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                // Each mode gets its own link back, built from c.sMyIPAddress and the fields split
                // from the command.
                if (iCourseLevel == c.DISPLAYforSYLLABUS_EDIT)
                {
                    iEventID = System.Convert.ToInt32(sEventID);
                    iConditionsetPos = Convert.ToInt32(sPoolPosition);
                    // For syllabus editing, the event's position is looked up with sPoolPosition
                    // as the first argument and lowered by one when positive. A result of 4 links
                    // to EditSyllabus:3, while 0 stays 0.
                    iEventPos = WhatSyllabusPositionIsThisEventID(
                        iConditionsetPos,
                        iEventID,
                        userHash,
                        responseBodyArrayList);

                    if (iEventPos > 0)
                    {
                        iEventPos--;
                    }

                    sMessage = "You may now return to <a href=\""
                    + c.sMyIPAddress
                    + "/Default.aspx?EditSyllabus:"
                    + iEventPos
                    + "\">edit the syllabus</a> or scroll down for other options.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                }
                else if (iCourseLevel == c.DISPLAYforITEM_EDIT)
                {
                    // These values are parsed only to be written back into the link, so
                    // non-numeric fields throw here.
                    iEventID = System.Convert.ToInt32(sEventID);
                    iConditionsetPos = Convert.ToInt32(sPoolPosition);

                    sMessage = "You may now return to <a href=\""
                    + c.sMyIPAddress
                    + "/Default.aspx?EditItem>"
                    + iEventID
                    + "."
                    + sItemID
                    + "."
                    + iConditionsetPos
                    + "\">edit the item</a> or scroll down for other options.";
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        true,
                        responseBodyArrayList);
                }
                else if (iCourseLevel == c.DISPLAYforPOOL_EDIT)
                {
                    // Repeats sPoolOutcome through sSyllabus in the same order they were parsed
                    // from the command, separated by dots.
                    sMessage = "You may now return to <a href=\""
                    + c.sMyIPAddress
                    + "/Default.aspx?EditPoolAtItem"
                    + sPoolOutcome
                    + "."
                    + sEventID
                    + "."
                    + sPoolPosition
                    + "."
                    + sPreItemPos
                    + "."
                    + sPoolOvrPos
                    + "."
                    + sSyllabus
                    + "\">edit the pool</a> or scroll down for other options.";
                    AppendHtmlText(
                        "",
                        c.SCREENTEXTCOLOR,
                        userHash,
                        sMessage,
                        true,
                        responseBodyArrayList);
                }
                else if (iCourseLevel == c.DISPLAYforSYLLABUS)
                {
                    // return to syllabus:
                    sMessage = "You may now <a href=\""
                    + c.sMyIPAddress
                    + "/Default.aspx?Event"
                    + sEventID
                    + "\">return to the syllabus</a> or scroll down for other options.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);

                }
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                // After the frame closes, the option links for the user's type and level are
                // appended before the method returns.
                AppendHtmlOptionsForUserTypeAndLevel(
                    true,
                    true,
                    userHash,
                    c.bCenteringDueToSidebar,
                    responseBodyArrayList);
                return;
            }
            else
            {
                // Outside the preview branch, only level 5 on DISPLAYforSYLLABUS or DISPLAYforEXAM
                // is handled. Any other value gets the not-recognized message and nothing else.
                if (iCourseLevel == c.DISPLAYforSYLLABUS && iUserLevel == 5)
                {
                    if (iItemCat == 31)
                    {
                        sMessage = sFeedbackRcvdValue;
                        string sAnswerValue = sGradeValue;
                        // judgeAnswer receives the feedback as its message and the grade as the
                        // answer, together with every field parsed from the command.
                        judgeAnswer(
                            sMessage,
                            sItemID,
                            sSyllabusPos,
                            sEventID,
                            sPoolOutcome,
                            sPoolPosition,
                            sPreItemPos,
                            sPoolOvrPos,
                            sAnswerValue,
                            userHash,
                            responseBodyArrayList);
                    }
                    else if (iItemCat == 32)
                    {
                        // when we get here, there's nothing to grade.
                        //    feedback (if any) is in the sFeedbackRcvdValue variable.
                        //   put out the routing pause page

                        iEventID = Convert.ToInt32(sPoolOutcome);
                        // The event ID just parsed comes from sPoolOutcome, not sEventID. Its
                        // position is found in the syllabus stored under "Syllabus" and lowered by
                        // one when positive, so 2 becomes 1.
                        iSyllabusID = (int)userHash["Syllabus"];

                        iEventPos = WhatSyllabusPositionIsThisEventID(
                            iSyllabusID,
                            iEventID,
                            userHash,
                            responseBodyArrayList);

                        if (iEventPos > 0)
                        {
                            iEventPos--;
                        }

                        // Non-empty feedback is shown with a Continue link to that event position.
                        // Empty feedback goes straight to viewSyllabus at the same position,
                        // without a pause page.
                        if (sFeedbackRcvdValue.Length > 0)
                        {
                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, HttpUtility.HtmlEncode(sFeedbackRcvdValue), false, responseBodyArrayList);

                            //  return arrow:
                            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
                            sMessage = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Event" + (iEventPos + "") + "\">Continue</a>";
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            AppendHtmlOptionsForUserTypeAndLevel(
                                true,
                                true,
                                userHash,
                                c.bCenteringDueToSidebar,
                                responseBodyArrayList);
                        }
                        else
                        {
                            Syllabus cs = new Syllabus();

                            cs.viewSyllabus(
                                5,
                                iEventPos,
                                null,
                                false,
                                false,
                                false,
                                false,
                                userHash,
                                responseBodyArrayList);
                        }
                    }
                }
                else if (iCourseLevel == c.DISPLAYforEXAM)
                {
                    sMessage = sFeedbackRcvdValue;
                    string sAnswerValue = sGradeValue;
                    // The exam mode judges whatever the item category, passing the same values as
                    // the level-5 syllabus case.
                    judgeAnswer(
                        sMessage,
                        sItemID,
                        sSyllabusPos,
                        sEventID,
                        sPoolOutcome,
                        sPoolPosition,
                        sPreItemPos,
                        sPoolOvrPos,
                        sAnswerValue,
                        userHash,
                        responseBodyArrayList);
                }
                else
                {
                    AppendHtmlTotalFeedbackMessage("External Return Mode Not Recognized", "The results were not recorded because the return", "mode of the external process is not recognized.", "Please report this problem to your instructor.", "This problem is not your fault.", userHash, responseBodyArrayList);
                }
            }
        }
    }
}
