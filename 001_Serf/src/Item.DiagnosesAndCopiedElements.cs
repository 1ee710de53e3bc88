/*
 * Deletes test-item diagnoses, records diagnostic weights, shifts stored element-position links
 * inside an item, and copies and pastes runs of item elements. Input comes from posted form fields
 * read from the HttpRequest kept in userHash["HttpRequest"], or from a dot-separated command
 * string in userHash["Command"]. Copy and paste span separate requests: displayCopyElementForm
 * renders a form that posts to copyElement, which saves the item ID and the start and stop
 * positions through RecordCopyAndPasteSettingsFromUserHash; pasteElement later reads that range
 * back from the CopyPaste table for the same user. Output and error reports are HTML appended to
 * responseBodyArrayList. Delete, copy and paste first check
 * doesUserHaveRightToEditCurrentSyllabus.
 */
namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Runtime.CompilerServices;
    using System.Web;

    public partial class Item : Utility
    {
        /// <summary>
        /// Deletes one Diagnoses row chosen by the posted DiagnosisID, then offers links to create
        /// or edit another diagnosis, return to the module or return to the syllabus. Only
        /// DiagnosisID is validated; SyllabusID and EventID go straight to Convert.ToInt32, which
        /// turns null into 0 and throws on non-numeric text.
        /// </summary>
        public void deleteDiagnosis(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string sDiagnosisID = request["DiagnosisID"];
            string sModuleID = request["ModuleID"];
            string sPosition = request["Position"];
            string sEventID = request["EventID"];
            string sSyllabusID = request["SyllabusID"];
            int diagnosisID;
            // Null and empty are tested before TryParse runs, so the else branch is reached only
            // when TryParse succeeded and diagnosisID holds a parsed integer.
            if ((sDiagnosisID == null) || (sDiagnosisID.ToString().CompareTo("") == 0) || !int.TryParse(sDiagnosisID, out diagnosisID))
            {
                AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted", "The diagnosis cannot be deleted because required entries were invalid.", "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                Syllabus syllabus = new Syllabus();
                if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                {
                    string sSql = "";
                    int iRowsAffected = 0;
                    int iSyllabusID = Convert.ToInt32(sSyllabusID);
                    int iEventID = Convert.ToInt32(sEventID);
                    // The event's syllabus position is lowered by at most two and never below
                    // zero: 5 becomes 3, 1 becomes 0, 0 stays 0. That adjusted value is what goes
                    // into every link below.
                    int position = this.WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
                    if (position > 0)
                    {
                        position--;
                    }
                    if (position > 0)
                    {
                        position--;
                    }
                    sSql = "delete from Diagnoses where DiagnosisID = " + diagnosisID;
                    iRowsAffected = this.SubmitSQLExecuteNonQuery(sSql, userHash);
                    // A zero row count is shown as a system problem, and no links are offered.
                    if (iRowsAffected == 0)
                    {
                        AppendHtmlTotalFeedbackMessage("Diagnosis Not Deleted", "The diagnosis could not be deleted due to a system problem.", "Please inform your system administrator about this.", "", "", userHash, responseBodyArrayList);
                    }
                    else
                    {
                        string sCreateAndEditLinks = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?CreateDiagnosis>" + HttpUtility.HtmlEncode(sModuleID) + "." + position + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">create a diagnosis</a>, ";
                        sCreateAndEditLinks = sCreateAndEditLinks + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditDiagnosis>" + HttpUtility.HtmlEncode(sModuleID) + "." + position + "." + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">edit a diagnosis</a>,";
                        // The module link puts the event before the module ("EditModule>12.7.4"
                        // for the same values). GetLowerCaseTypeOfModule supplies the wording of
                        // the link text.
                        string sReturnLinks = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EditModule>" + HttpUtility.HtmlEncode(sEventID) + "." + HttpUtility.HtmlEncode(sModuleID) + "." + HttpUtility.HtmlEncode(sSyllabusID) + "\">return to the " + GetLowerCaseTypeOfModule(sModuleID, userHash, responseBodyArrayList) + "</a>";
                        sReturnLinks = sReturnLinks + ", <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + position + "\">return to the syllabus</a>,";
                        AppendHtmlTotalFeedbackMessage("Diagnosis Deleted", "The diagnosis has been deleted.  Now you may", sCreateAndEditLinks, sReturnLinks, "or scroll down for other options", userHash, responseBodyArrayList);
                    }
                }
            }
        }

        /// <summary>
        /// Walks every element of one item and, for each entry of type c.ITEM_INTERP_PI, adds
        /// iAdjustmentAmount to the position stored in its Text when that position lies after
        /// sPosition. Entries pointing at or before sPosition are left alone. The amount may be
        /// negative.
        /// </summary>
        public void renumberPositionValuesOfDiagnosticElements(string sItemID, string sPosition, int iAdjustmentAmount, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            ArrayList alTypes = new ArrayList();
            ArrayList alValues = new ArrayList();
            ArrayList alPositions = new ArrayList();
            ArrayList alItemIDs = new ArrayList();
            ArrayList alEventIDs = new ArrayList();
            ArrayList alPoolIDs = new ArrayList();
            // Six parallel lists are filled, but only types and values are read here. The update
            // matches rows by Position = index + 1, so list index i must correspond to stored
            // position i + 1.
            this.collectItemEntriesIntoArrayLists(sItemID, alTypes, alValues, alPositions, alItemIDs, alEventIDs, alPoolIDs, userHash, responseBodyArrayList);
            int iPosition = Convert.ToInt32(sPosition);
            int itemID = Convert.ToInt32(sItemID);
            int index = 0;
            int iCount = alTypes.Count;
            while (index < iCount)
            {
                if (((int) alTypes[index]) == c.ITEM_INTERP_PI)
                {
                    // For these entries Text holds the linked element's position as a string. With
                    // sPosition 4 and adjustment -1, a link to 6 is rewritten as '5', and a link
                    // to 4 stays unchanged.
                    string sLinkedPosition = (string) alValues[index];
                    int iLinkedPosition = Convert.ToInt32(sLinkedPosition);
                    if (iLinkedPosition > iPosition)
                    {
                        int iNewLinkedPosition = iLinkedPosition + iAdjustmentAmount;
                        string sSql = "update Items set Text = '" + iNewLinkedPosition + "' where ItemID = " + itemID + " and Position = " + (index + 1);
                        int iRowsAffected = this.SubmitSQLExecuteNonQuery(sSql, userHash);
                        // A failed update does not stop the loop; each failure adds its own
                        // warning block and the remaining entries are still processed.
                        if (iRowsAffected == 0)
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
        /// <summary>
        /// Inserts one DiagnosticResults row. The statement has no column list, so the values must
        /// follow the table's column order exactly. The string IDs are converted with
        /// Convert.ToInt32 first. The JavaDate time is written last as a quoted string.
        /// </summary>
        public void recordWeightInDiagnosticResultsTable(int intUserID, string sDiagnosisID, int intDiagnosisWeight, string sItemID, int intParameterOfDiagnosedPosition, int intDiagnosticPosition, int intModuleID, int intSection, int intPoolID, int intPoolPosition, int intCourseID, int intSyllabusID, string sEventID, int intRetry, int intRound, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sSql;
            int iRowsAffected;
            JavaDate date = new JavaDate();
            long time = date.getTime();
            int diagnosisID = Convert.ToInt32(sDiagnosisID);
            int itemID = Convert.ToInt32(sItemID);
            int eventID = Convert.ToInt32(sEventID);
            sSql = "";
            iRowsAffected = 0;
            sSql = "insert into DiagnosticResults values (" + intUserID + ", " + diagnosisID + ", " + intDiagnosisWeight + ", " + itemID + ", " + intParameterOfDiagnosedPosition + ", " + intDiagnosticPosition + ", " + intModuleID + ", " + intSection + ", " + intPoolID + ", " + intPoolPosition + ", " + intCourseID + ", " + intSyllabusID + ", " + eventID + ", " + intRetry + ", " + intRound + ", '" + time + "')";
            iRowsAffected = this.SubmitSQLExecuteNonQuery(sSql, userHash);
            if (iRowsAffected == 0)
            {
                AppendHtmlTotalFeedbackMessage("Diagnostic Weight Not Inserted", "The sql command to insert the diagnostic weight failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Parses the copy command, collects the item's elements and renders a form that posts to
        /// copyElement. Its "Block" dropdown lets the user copy from the chosen element through any
        /// later one. If the position lies past the last element, the item editor is shown instead.
        /// </summary>
        public void displayCopyElementForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iParameter;
            // The command is an 11-character prefix followed by
            // ItemID.Position.EventID.SyllabusID.PoolID.PoolPosition.ModuleID.SyllabusPosition.
            // Each field is the text between consecutive dots, and the last field is everything
            // after the seventh dot. For prefix + "5.2.9.3.1.4.7.6", ItemID is 5, Position is 2
            // and SyllabusPosition is 6. A missing dot makes IndexOf return -1, and Substring then
            // throws.
            int iDot1 = ((string) userHash["Command"]).IndexOf(".");
            string sItemID = string.Concat("", ((string) userHash["Command"]).Substring(11, iDot1 - 11));
            int iDot2 = ((string) userHash["Command"]).IndexOf(".", iDot1 + 1);
            string sPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot1 + 1, iDot2 - (iDot1 + 1)));
            int iDot3 = ((string) userHash["Command"]).IndexOf(".", iDot2 + 1);
            string sEventID = string.Concat("", ((string) userHash["Command"]).Substring(iDot2 + 1, iDot3 - (iDot2 + 1)));
            int iDot4 = ((string) userHash["Command"]).IndexOf(".", iDot3 + 1);
            string sSyllabusID = string.Concat("", ((string) userHash["Command"]).Substring(iDot3 + 1, iDot4 - (iDot3 + 1)));
            int iDot5 = ((string) userHash["Command"]).IndexOf(".", iDot4 + 1);
            string sPoolID = string.Concat("", ((string) userHash["Command"]).Substring(iDot4 + 1, iDot5 - (iDot4 + 1)));
            int iDot6 = ((string) userHash["Command"]).IndexOf(".", iDot5 + 1);
            string sPoolPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot5 + 1, iDot6 - (iDot5 + 1)));
            int iDot7 = ((string) userHash["Command"]).IndexOf(".", iDot6 + 1);
            string sModuleID = string.Concat("", ((string) userHash["Command"]).Substring(iDot6 + 1, iDot7 - (iDot6 + 1)));
            string sSyllabusPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot7 + 1));
            string sMessage = "";
            ArrayList parameterArrayList = new ArrayList();
            ArrayList textArrayList = new ArrayList();
            ArrayList positionArrayList = new ArrayList();
            ArrayList shuffleArrayList = new ArrayList();
            ArrayList feedbackArrayList = new ArrayList();
            ArrayList wrongbackArrayList = new ArrayList();
            this.collectItemEntriesIntoArrayLists(sItemID, parameterArrayList, textArrayList, positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList, userHash, responseBodyArrayList);
            int iPosition = Convert.ToInt32(sPosition);
            // Position is 1-based, so a value above the element count names no element. Only this
            // upper bound is checked before index iPosition - 1 is read.
            if (iPosition > parameterArrayList.Count)
            {
                this.editItem(sEventID, sItemID, "", sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
            }
            else
            {
                this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?copyElement", responseBodyArrayList);
                AppendHtmlHeading("Copy Test Item Element", true, false, 2, userHash, responseBodyArrayList);
                this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                sMessage = "You have asked to copy element " + sPosition + ",";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                iParameter = (int) parameterArrayList[iPosition - 1];
                sMessage = "which is the " + this.getNameOfTestItemParameter(iParameter, userHash, responseBodyArrayList).ToLower() + ".";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "If you want to copy more than one element, use the", true, responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "following menu to tell Serf how many elements to copy.", true, responseBodyArrayList);
                int iFirstPosition = Convert.ToInt32(sPosition);
                this.BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);
                // Options start at the chosen element and run to the item's end. Each option's
                // value is the element's stored position, which copyElement receives as Block and
                // uses as the stop position. The count in the label is i - first + 2, so with a
                // first position of 3, index 2 reads "Copy 1" and index 4 reads "Copy 3".
                for (int i = iFirstPosition - 1; i < parameterArrayList.Count; i++)
                {
                    string sOptionValue = "" + ((int) positionArrayList[i]);
                    iParameter = (int) parameterArrayList[i];
                    int iShuffle = (int) shuffleArrayList[i];
                    string sOptionText = "Copy " + ((i - iFirstPosition) + 2) + " including item " + ((int) positionArrayList[i]) + ": " + this.getNameOfTestItemParameter(iParameter, userHash, responseBodyArrayList);
                    string sText = (string) textArrayList[i];
                    string sFeedback = (string) feedbackArrayList[i];
                    // The label ends with a short preview that getStubOfTestItemParameter builds
                    // from the element's text, shuffle value and feedback.
                    sOptionText = sOptionText + this.getStubOfTestItemParameter(iParameter, sText, iShuffle, sFeedback, userHash, responseBodyArrayList);
                    this.AppendHtmlDropdownMenu(sOptionValue, sOptionText, false, responseBodyArrayList);
                }
                this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Copy button when you're ready to make the copy.", true, responseBodyArrayList);
                AppendHtmlSubmitButton("Copy", false, responseBodyArrayList);
                // These fields pass the parsed command values to copyElement, which reads them
                // back from the request under the same names.
                this.AppendHtmlField(null, 3, "ItemID", sItemID, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "Position", sPosition, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "EventID", sEventID, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "SyllabusID", sSyllabusID, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "PoolID", sPoolID, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "PoolPosition", sPoolPosition, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "ModuleID", sModuleID, 0, 0, false, responseBodyArrayList);
                this.AppendHtmlField(null, 3, "SyllabusPosition", sSyllabusPosition, 0, 0, false, responseBodyArrayList);
                this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                this.ConcludeHtmlForm(true, responseBodyArrayList);
                this.AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            }
        }
        /// <summary>
        /// Records a copy range without copying anything yet. After ItemID, Position and Block are
        /// checked for presence and edit rights are confirmed, the item ID, start (Position) and
        /// stop (Block) are stored in userHash and persisted for pasteElement. The item editor is
        /// then shown again.
        /// </summary>
        public void copyElement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest) userHash["HttpRequest"];
            string sBlock = request["Block"];
            string sItemID = request["ItemID"];
            string sPosition = request["Position"];
            string sEventID = request["EventID"];
            string sSyllabusID = request["SyllabusID"];
            string sPoolID = request["PoolID"];
            string sPoolPosition = request["PoolPosition"];
            string sModuleID = request["ModuleID"];
            string sSyllabusPosition = request["SyllabusPosition"];
            if (((sItemID == null) || (sItemID.ToString().CompareTo("") == 0)) || (((sPosition == null) || (sPosition.ToString().CompareTo("") == 0)) || ((sBlock == null) || (sBlock.ToString().CompareTo("") == 0))))
            {
                AppendHtmlTotalFeedbackMessage("Element Not Copied", "The element was not moved because needed info was missing.", "", "", "", userHash, responseBodyArrayList);
            }
            else
            {
                Syllabus syllabus = new Syllabus();
                if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                {
                    int iStartPosition = Convert.ToInt32(sPosition);
                    // pasteElement treats start and stop as inclusive 1-based indexes into the
                    // source item's collected element lists.
                    int iStopPosition = Convert.ToInt32(sBlock);
                    int iItemID = Convert.ToInt32(sItemID);
                    // Hashtable.Add throws if the key already exists, so each key is removed
                    // first. Remove does nothing when the key is absent.
                    userHash.Remove("ItemCopyItemID");
                    userHash.Add("ItemCopyItemID", iItemID);
                    userHash.Remove("ItemCopyStartPosition");
                    userHash.Add("ItemCopyStartPosition", iStartPosition);
                    userHash.Remove("ItemCopyStopPosition");
                    userHash.Add("ItemCopyStopPosition", iStopPosition);
                    this.RecordCopyAndPasteSettingsFromUserHash(userHash, responseBodyArrayList);
                    AppendHtmlHeading("Copy Succeeded", true, false, 2, userHash, responseBodyArrayList);
                    this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
                    string sMessage = "The events you copied are in your Serf paste buffer.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    sMessage = "To paste them into a test item, click the Paste option";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    sMessage = "at the spot in the item below where you want them pasted.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    sMessage = "If you're working on more than one test item, you can also";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    sMessage = "choose to edit another item and paste them there.";
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                    this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                    this.editItem(sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
                }
            }
        }
        /// <summary>
        /// Parses a command made of a 12-character prefix and nine dot-separated fields, of which
        /// the ninth is discarded. It then loads this user's copy range from CopyPaste, inserts
        /// each element in that range into the target item from the command's position onward, and
        /// finally shows the target item.
        /// </summary>
        public void pasteElement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iUserID = (int) userHash["ID"];
            // The fields are taken the same way as in displayCopyElementForm, but the prefix is
            // one character longer and SyllabusPosition now ends at an eighth dot.
            int iDot1 = ((string) userHash["Command"]).IndexOf(".");
            string sItemID = string.Concat("", ((string) userHash["Command"]).Substring(12, iDot1 - 12));
            int iDot2 = ((string) userHash["Command"]).IndexOf(".", iDot1 + 1);
            string sPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot1 + 1, iDot2 - (iDot1 + 1)));
            int iDot3 = ((string) userHash["Command"]).IndexOf(".", iDot2 + 1);
            string sEventID = string.Concat("", ((string) userHash["Command"]).Substring(iDot2 + 1, iDot3 - (iDot2 + 1)));
            int iDot4 = ((string) userHash["Command"]).IndexOf(".", iDot3 + 1);
            string sSyllabusID = string.Concat("", ((string) userHash["Command"]).Substring(iDot3 + 1, iDot4 - (iDot3 + 1)));
            int iDot5 = ((string) userHash["Command"]).IndexOf(".", iDot4 + 1);
            string sPoolID = string.Concat("", ((string) userHash["Command"]).Substring(iDot4 + 1, iDot5 - (iDot4 + 1)));
            int iDot6 = ((string) userHash["Command"]).IndexOf(".", iDot5 + 1);
            string sPoolPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot5 + 1, iDot6 - (iDot5 + 1)));
            int iDot7 = ((string) userHash["Command"]).IndexOf(".", iDot6 + 1);
            string sModuleID = string.Concat("", ((string) userHash["Command"]).Substring(iDot6 + 1, iDot7 - (iDot6 + 1)));
            int iDot8 = ((string) userHash["Command"]).IndexOf(".", iDot7 + 1);
            string sSyllabusPosition = string.Concat("", ((string) userHash["Command"]).Substring(iDot7 + 1, iDot8 - (iDot7 + 1)));
            string.Concat("", ((string) userHash["Command"]).Substring(iDot8 + 1));
            c.iUniqueUrlCreatorPasteElement++;
            string sLongString = "";
            int iPastePosition = Convert.ToInt32(sPosition);
            Syllabus syllabus = new Syllabus();
            if (syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            {
                string toPullItemID = "";
                string sStartPosition = "";
                string sStopPosition = "";
                // If several rows match the user, the loop keeps the values of the last one read.
                // If no row matches, the strings stay empty and the check below reports it. A null
                // reader makes the method return without adding any output of its own.
                string requestCommand = "Select * from CopyPaste where UserID = " + iUserID;
                SqlDataReader reader = SubmitSqlExecuteReader(requestCommand, true, userHash);
                if (reader == null)
                {
                    return;
                }
                while (reader.Read())
                {
                    // Each column is cast straight to int, so a database null in any of them
                    // throws here.
                    toPullItemID = "" + ((int) reader["ItemCopyItemID"]);
                    sStartPosition = "" + ((int) reader["ItemCopyStartPosition"]);
                    sStopPosition = "" + ((int) reader["ItemCopyStopPosition"]);
                }
                reader.Close();
                if (((toPullItemID.Length == 0) || (sStartPosition.Length == 0)) || (sStopPosition.Length == 0))
                {
                    AppendHtmlTotalFeedbackMessage("Copy Problem", "The copy/paste buffer does not contain the info needed to complete your paste.", "Try clicking your browser's Back button, and click the Copy option again.", "If this problem happens again, please tell your system administrator.", "This is not your fault.", userHash, responseBodyArrayList);
                    return;
                }
                int iStartPosition = Convert.ToInt32(sStartPosition);
                int iStopPosition = Convert.ToInt32(sStopPosition);
                ArrayList parameterArrayList = new ArrayList();
                ArrayList textArrayList = new ArrayList();
                ArrayList positionArrayList = new ArrayList();
                ArrayList shuffleArrayList = new ArrayList();
                ArrayList feedbackArrayList = new ArrayList();
                ArrayList wrongbackArrayList = new ArrayList();
                this.collectItemEntriesIntoArrayLists(toPullItemID, parameterArrayList, textArrayList, positionArrayList, shuffleArrayList, feedbackArrayList, wrongbackArrayList, userHash, responseBodyArrayList);
                int iPasted = -1;
                // The range is inclusive and 1-based: start 2 and stop 4 read list indexes 1, 2
                // and 3. A stop value beyond the source item's element count throws when the lists
                // are indexed.
                for (int i = iStartPosition - 1; i < iStopPosition; i++)
                {
                    iPasted++;
                    int iParameter = (int) parameterArrayList[i];
                    string sParameter = "" + iParameter;
                    string sText = (string) textArrayList[i];
                    int iElementPosition = (int) positionArrayList[i];
                    sPosition = "" + iElementPosition;
                    int iShuffle = (int) shuffleArrayList[i];
                    string sShuffle = "" + iShuffle;
                    string sFeedback = (string) feedbackArrayList[i];
                    string sWrongback = (string) wrongbackArrayList[i];
                    // Values that begin with the 8-character "~~file~~" marker are replaced with
                    // the full string that GetSegmentsFromLongStringIntoString returns for the
                    // rest of the value. The inserted copy therefore carries that text rather than
                    // the marker.
                    if (sText.StartsWith("~~file~~"))
                    {
                        sLongString = this.GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList);
                        sText = sLongString;
                    }
                    if (sFeedback.StartsWith("~~file~~"))
                    {
                        sLongString = this.GetSegmentsFromLongStringIntoString(sFeedback.Substring(8), false, userHash, responseBodyArrayList);
                        sFeedback = sLongString;
                    }
                    if (sWrongback.StartsWith("~~file~~"))
                    {
                        sLongString = this.GetSegmentsFromLongStringIntoString(sWrongback.Substring(8), false, userHash, responseBodyArrayList);
                        sWrongback = sLongString;
                    }
                    // The k-th pasted element, counting from 0, goes to paste position + k, so
                    // three elements pasted at 5 land at 5, 6 and 7 in order. sPosition gets paste
                    // position + 2k, which is 9 after that loop, and it is then handed to
                    // editItem.
                    int iNewPosition = iPastePosition + iPasted;
                    sPosition = "" + (iNewPosition + iPasted);
                    // Every insert uses the target item and the event, syllabus, pool and module
                    // values from this command, not those of the source item.
                    this.doHeartOfInsertSpecificElement(sText, sShuffle, sFeedback, sWrongback, sParameter, false, sItemID, iNewPosition.ToString(), sEventID, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
                }
                // If start exceeds stop the loop never runs, nothing is inserted, and sPosition
                // still holds the position from the command.
                this.editItem(sEventID, sItemID, sPosition, sSyllabusID, sPoolID, sPoolPosition, sModuleID, sSyllabusPosition, userHash, responseBodyArrayList);
            }
        }
    }
}
