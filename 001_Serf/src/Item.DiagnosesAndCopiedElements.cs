namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using System.Web;

    public partial class Item : Utility
    {
        public void deleteDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string str = request["DiagnosisID"];
            string str2 = request["ModuleID"];
            string str3 = request["Position"];
            string str4 = request["EventID"];
            string str5 = request["SyllabusID"];
            int diagnosisID;
            if ((str == null) || (str.ToString().CompareTo("") == 0) || !int.TryParse(str, out diagnosisID))
            {
                AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted", "The diagnosis cannot be deleted because required entries were invalid.", "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                Syllabus syllabus = new Syllabus();
                if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                {
                    string text = "";
                    int num = 0;
                    int age = Convert.ToInt32(str5);
                    int num3 = Convert.ToInt32(str4);
                    int position = this.WhatSyllabusPositionIsThisEventID(age, num3, userHash, responseBodyArrayList);
                    if (position > 0)
                    {
                        position--;
                    }
                    if (position > 0)
                    {
                        position--;
                    }
                    text = "delete from Diagnoses where DiagnosisID = " + diagnosisID;
                    num = this.SubmitSQLExecuteNonQuery(text, userHash);
                    if (num == 0)
                    {
                        AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted", "The diagnosis could not be deleted due to a system problem.", "Please inform your system administrator about this.", "", "", userHash, responseBodyArrayList);
                    }
                    else
                    {
                        string text2 = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" + HttpUtility.HtmlEncode(str2) + "." + position + "." + HttpUtility.HtmlEncode(str4) + "." + HttpUtility.HtmlEncode(str5) + "\">create a diagnosis</a>, ";
                        text2 = text2 + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" + HttpUtility.HtmlEncode(str2) + "." + position + "." + HttpUtility.HtmlEncode(str4) + "." + HttpUtility.HtmlEncode(str5) + "\">edit a diagnosis</a>,";
                        string str8 = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(str4) + "." + HttpUtility.HtmlEncode(str2) + "." + HttpUtility.HtmlEncode(str5) + "\">return to the " + GetLowerCaseTypeOfModule(str2, userHash, responseBodyArrayList) + "</a>";
                        str8 = str8 + ", <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + position + "\">return to the syllabus</a>,";
                        AppendHtmlTotalFeedbackMessage("Diagnosis Deleted", "The diagnosis has been deleted.  Now you may", text2, str8, "or scroll down for other options", userHash, responseBodyArrayList);
                    }
                }
            }
        }

        public void renumberPositionValuesOfDiagnosticElements(string sItemID, string sPosition, int iAdjustmentAmount, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList alTypes = new ArrayList();
            ArrayList alValues = new ArrayList();
            ArrayList alPositions = new ArrayList();
            ArrayList alItemIDs = new ArrayList();
            ArrayList alEventIDs = new ArrayList();
            ArrayList alPoolIDs = new ArrayList();
            this.collectItemEntriesIntoArrayLists(sItemID, alTypes, alValues, alPositions, alItemIDs, alEventIDs, alPoolIDs, userHash, responseBodyArrayList);
            int num = Convert.ToInt32(sPosition);
            int itemID = Convert.ToInt32(sItemID);
            int index = 0;
            int num3 = alTypes.Count;
            while (index < num3)
            {
                if (((int) alTypes[index]) == 0x2b)
                {
                    string s = (string) alValues[index];
                    int num5 = Convert.ToInt32(s);
                    if (num5 > num)
                    {
                        int num6 = num5 + iAdjustmentAmount;
                        string text = "update Items set Text = '" + num6 + "' where ItemID = " + itemID + " and Position = " + (index + 1);
                        int num7 = this.SubmitSQLExecuteNonQuery(text, userHash);
                        if (num7 == 0)
                        {
                            AppendHtmlHeading("Problem Updating Diagnostic Link", true, false, 2, userHash, responseBodyArrayList);
                            this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The diagnostic link could not be updated.", true, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "This is not your fault.", true, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please tell your Serf system administrator about this problem.", true, responseBodyArrayList);
                            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                            AppendHtmlBreak(responseBodyArrayList);
                        }
                    }
                }
                index++;
            }
        }
        public void recordWeightInDiagnosticResultsTable(int intUserID, string sDiagnosisID, int intDiagnosisWeight, string sItemID, int intParameterOfDiagnosedPosition, int intDiagnosticPosition, int intModuleID, int intSection, int intPoolID, int intPoolPosition, int intCourseID, int intSyllabusID, string sEventID, int intRetry, int intRound, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string text;
            int num;
            JavaDate date = new JavaDate();
            long time = date.getTime();
            int diagnosisID = Convert.ToInt32(sDiagnosisID);
            int itemID = Convert.ToInt32(sItemID);
            int eventID = Convert.ToInt32(sEventID);
            text = "";
            num = 0;
            text = "insert into DiagnosticResults values (" + intUserID + ", " + diagnosisID + ", " + intDiagnosisWeight + ", " + itemID + ", " + intParameterOfDiagnosedPosition + ", " + intDiagnosticPosition + ", " + intModuleID + ", " + intSection + ", " + intPoolID + ", " + intPoolPosition + ", " + intCourseID + ", " + intSyllabusID + ", " + eventID + ", " + intRetry + ", " + intRound + ", '" + time + "')";
            num = this.SubmitSQLExecuteNonQuery(text, userHash);
            if (num == 0)
            {
                AppendHtmlTotalFeedbackMessage("Diagnostic Weight Not Inserted", "The sql command to insert the diagnostic weight failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
            }
        }
        public void displayCopyElementForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int text;
            int startIndex = ((string) userHash["Command"]).IndexOf(".");
            string str2 = string.Concat("", ((string) userHash["Command"]).Substring(11, startIndex - 11));
            int index = ((string) userHash["Command"]).IndexOf(".", startIndex + 1);
            string str3 = string.Concat("", ((string) userHash["Command"]).Substring(startIndex + 1, index - (startIndex + 1)));
            int num3 = ((string) userHash["Command"]).IndexOf(".", index + 1);
            string str4 = string.Concat("", ((string) userHash["Command"]).Substring(index + 1, num3 - (index + 1)));
            int num4 = ((string) userHash["Command"]).IndexOf(".", num3 + 1);
            string str5 = string.Concat("", ((string) userHash["Command"]).Substring(num3 + 1, num4 - (num3 + 1)));
            int num5 = ((string) userHash["Command"]).IndexOf(".", num4 + 1);
            string str6 = string.Concat("", ((string) userHash["Command"]).Substring(num4 + 1, num5 - (num4 + 1)));
            int num6 = ((string) userHash["Command"]).IndexOf(".", num5 + 1);
            string str7 = string.Concat("", ((string) userHash["Command"]).Substring(num5 + 1, num6 - (num5 + 1)));
            int num7 = ((string) userHash["Command"]).IndexOf(".", num6 + 1);
            string str8 = string.Concat("", ((string) userHash["Command"]).Substring(num6 + 1, num7 - (num6 + 1)));
            string str9 = string.Concat("", ((string) userHash["Command"]).Substring(num7 + 1));
            string str10 = "";
            ArrayList arrayList = new ArrayList();
            ArrayList arrayList2 = new ArrayList();
            ArrayList arrayList3 = new ArrayList();
            ArrayList arrayList4 = new ArrayList();
            ArrayList arrayList5 = new ArrayList();
            ArrayList arrayList6 = new ArrayList();
            this.collectItemEntriesIntoArrayLists(str2, arrayList, arrayList2, arrayList3, arrayList4, arrayList5, arrayList6, userHash, responseBodyArrayList);
            int num8 = Convert.ToInt32(str3);
            if (num8 > arrayList.Count)
            {
                this.editItem(str4, str2, "", str5, str6, str7, str8, str9, userHash, responseBodyArrayList);
            }
            else
            {
                this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?copyElement", responseBodyArrayList);
                AppendHtmlHeading("Copy Test Item Element", true, false, 2, userHash, responseBodyArrayList);
                this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                str10 = "You have asked to copy element " + str3 + ",";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str10, true, responseBodyArrayList);
                text = (int) arrayList[num8 - 1];
                str10 = "which is the " + this.getNameOfTestItemParameter(text, userHash, responseBodyArrayList).ToLower() + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, str10, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to copy more than one element, use the", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "following menu to tell Serf how many elements to copy.", true, responseBodyArrayList);
                int num2 = Convert.ToInt32(str3);
                this.BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
                for (int i = num2 - 1; i < arrayList.Count; i++)
                {
                    string str13 = "" + ((int) arrayList3[i]);
                    text = (int) arrayList[i];
                    int num9 = (int) arrayList4[i];
                    string str11 = "Copy " + ((i - num2) + 2) + " including item " + ((int) arrayList3[i]) + ": " + this.getNameOfTestItemParameter(text, userHash, responseBodyArrayList);
                    string str = (string) arrayList2[i];
                    string str12 = (string) arrayList5[i];
                    str11 = str11 + this.getStubOfTestItemParameter(text, str, num9, str12, userHash, responseBodyArrayList);
                    this.AppendHtmlDropdownMenu(str13, str11, false, responseBodyArrayList);
                }
                this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Copy button when you're ready to make the copy.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Copy", false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "ItemID", str2, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "Position", str3, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "EventID", str4, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "SyllabusID", str5, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "PoolID", str6, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "PoolPosition", str7, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "ModuleID", str8, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "SyllabusPosition", str9, 0, 0, false, responseBodyArrayList);
                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                this.ConcludeHtmlForm(true, responseBodyArrayList);
                this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
        }
        public void copyElement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string str = request["Block"];
            string str2 = request["ItemID"];
            string str3 = request["Position"];
            string str4 = request["EventID"];
            string str5 = request["SyllabusID"];
            string str6 = request["PoolID"];
            string str7 = request["PoolPosition"];
            string str8 = request["ModuleID"];
            string str9 = request["SyllabusPosition"];
            if (((str2 == null) || (str2.ToString().CompareTo("") == 0)) || (((str3 == null) || (str3.ToString().CompareTo("") == 0)) || ((str == null) || (str.ToString().CompareTo("") == 0))))
            {
                AppendHtmlTotalFeedbackMessage("Element Not Copied", "The element was not moved because needed info was missing.", "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                Syllabus syllabus = new Syllabus();
                if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                {
                    int num = Convert.ToInt32(str3);
                    int num2 = Convert.ToInt32(str);
                    int num3 = Convert.ToInt32(str2);
                    userHash.Remove("ItemCopyItemID");
                    userHash.Add("ItemCopyItemID", num3);
                    userHash.Remove("ItemCopyStartPosition");
                    userHash.Add("ItemCopyStartPosition", num);
                    userHash.Remove("ItemCopyStopPosition");
                    userHash.Add("ItemCopyStopPosition", num2);
                    this.RecordCopyAndPasteSettingsFromUserHash(userHash, responseBodyArrayList);
                    AppendHtmlHeading("Copy Succeeded", true, false, 2, userHash, responseBodyArrayList);
                    this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    string text = "The events you copied are in your Serf paste buffer.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList);
                    text = "To paste them into a test item, click the Paste option";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList);
                    text = "at the spot in the item below where you want them pasted.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList);
                    text = "If you're working on more than one test item, you can also";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList);
                    text = "choose to edit another item and paste them there.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, text, true, responseBodyArrayList);
                    this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    this.editItem(str4, str2, str3, str5, str6, str7, str8, str9, userHash, responseBodyArrayList);
                }
            }
        }
        public void pasteElement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int text = (int) userHash["ID"];
            int startIndex = ((string) userHash["Command"]).IndexOf(".");
            string str2 = string.Concat("", ((string) userHash["Command"]).Substring(12, startIndex - 12));
            int num2 = ((string) userHash["Command"]).IndexOf(".", startIndex + 1);
            string str3 = string.Concat("", ((string) userHash["Command"]).Substring(startIndex + 1, num2 - (startIndex + 1)));
            int num3 = ((string) userHash["Command"]).IndexOf(".", num2 + 1);
            string str4 = string.Concat("", ((string) userHash["Command"]).Substring(num2 + 1, num3 - (num2 + 1)));
            int num4 = ((string) userHash["Command"]).IndexOf(".", num3 + 1);
            string str5 = string.Concat("", ((string) userHash["Command"]).Substring(num3 + 1, num4 - (num3 + 1)));
            int num5 = ((string) userHash["Command"]).IndexOf(".", num4 + 1);
            string str6 = string.Concat("", ((string) userHash["Command"]).Substring(num4 + 1, num5 - (num4 + 1)));
            int num6 = ((string) userHash["Command"]).IndexOf(".", num5 + 1);
            string str7 = string.Concat("", ((string) userHash["Command"]).Substring(num5 + 1, num6 - (num5 + 1)));
            int num7 = ((string) userHash["Command"]).IndexOf(".", num6 + 1);
            string str8 = string.Concat("", ((string) userHash["Command"]).Substring(num6 + 1, num7 - (num6 + 1)));
            int num8 = ((string) userHash["Command"]).IndexOf(".", num7 + 1);
            string str9 = string.Concat("", ((string) userHash["Command"]).Substring(num7 + 1, num8 - (num7 + 1)));
            string.Concat("", ((string) userHash["Command"]).Substring(num8 + 1));
            c.iUniqueUrlCreatorPasteElement++;
            string text2 = "";
            int num9 = Convert.ToInt32(str3);
            Syllabus syllabus = new Syllabus();
            if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            {
                string toPullItemID = "";
                string str11 = "";
                string str12 = "";
                string requestCommand = "Select * from CopyPaste where UserID = " + text;
                SqlDataReader reader = SubmitSqlExecuteReader(requestCommand, true, userHash);
                if (reader == null)
                {
                    return;
                }
                while (reader.Read())
                {
                    toPullItemID = "" + ((int) reader["ItemCopyItemID"]);
                    str11 = "" + ((int) reader["ItemCopyStartPosition"]);
                    str12 = "" + ((int) reader["ItemCopyStopPosition"]);
                }
                reader.Close();
                if (((toPullItemID.Length == 0) || (str11.Length == 0)) || (str12.Length == 0))
                {
                    AppendHtmlTotalFeedbackMessage("Copy Problem", "The copy/paste buffer does not contain the info needed to complete your paste.", "Try clicking your browser's Back button, and click the Copy option again.", "If this problem happens again, please tell your system administrator.", "This is not your fault.", userHash, responseBodyArrayList);
                    return;
                }
                int num10 = Convert.ToInt32(str11);
                int num11 = Convert.ToInt32(str12);
                ArrayList arrayList7 = new ArrayList();
                ArrayList arrayList8 = new ArrayList();
                ArrayList arrayList9 = new ArrayList();
                ArrayList arrayList10 = new ArrayList();
                ArrayList arrayList11 = new ArrayList();
                ArrayList arrayList12 = new ArrayList();
                this.collectItemEntriesIntoArrayLists(toPullItemID, arrayList7, arrayList8, arrayList9, arrayList10, arrayList11, arrayList12, userHash, responseBodyArrayList);
                int num12 = -1;
                for (int i = num10 - 1; i < num11; i++)
                {
                    num12++;
                    int num14 = (int) arrayList7[i];
                    string str14 = "" + num14;
                    string str15 = (string) arrayList8[i];
                    int num15 = (int) arrayList9[i];
                    str3 = "" + num15;
                    int num16 = (int) arrayList10[i];
                    string str16 = "" + num16;
                    string str13 = (string) arrayList11[i];
                    string str17 = (string) arrayList12[i];
                    if (str15.StartsWith("~~file~~"))
                    {
                        text2 = this.GetSegmentsFromLongStringIntoString(str15.Substring(8), false, userHash, responseBodyArrayList);
                        str15 = text2;
                    }
                    if (str13.StartsWith("~~file~~"))
                    {
                        text2 = this.GetSegmentsFromLongStringIntoString(str13.Substring(8), false, userHash, responseBodyArrayList);
                        str13 = text2;
                    }
                    if (str17.StartsWith("~~file~~"))
                    {
                        text2 = this.GetSegmentsFromLongStringIntoString(str17.Substring(8), false, userHash, responseBodyArrayList);
                        str17 = text2;
                    }
                    int num17 = num9 + num12;
                    str3 = "" + (num17 + num12);
                    this.doHeartOfInsertSpecificElement(str15, str16, str13, str17, str14, false, str2, num17.ToString(), str4, str5, str6, str7, str8, str9, userHash, responseBodyArrayList);
                }
                this.editItem(str4, str2, str3, str5, str6, str7, str8, str9, userHash, responseBodyArrayList);
            }
        }
    }
}
