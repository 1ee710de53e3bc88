/*
 * Handles item editing, answer judging and the loading of module and pool rows. All of it is
 * driven by form fields in the HttpRequest stored in userHash under "HttpRequest" and by cookie
 * values in the same hash, and every page fragment is appended to responseBodyArrayList.
 * editElement validates a submitted element, moves long texts into the long strings table,
 * replaces the element row by deleting and reinserting it, and then reopens the item editor. judge
 * and changeSurveyAnswer read an answer, expand a "~~file~~" reference into file text and pass it
 * on to judging. judgeAnswer checks that a module item is the one expected, then records a blank
 * result, moves to the next item, or renders feedback with a return link chosen by purpose. The
 * two collect methods fill caller-supplied parallel lists with one entry per row and return the
 * row count.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.IO;

namespace Serf
{
    public partial class Item : Utility
    {
        //*********************************************************************************************************************
        //*********************************************************************************************************************
        //*********************************************************************************************************************
        //
        //	Instance methods 
        //
        //*********************************************************************************************************************
        //*********************************************************************************************************************
        //*********************************************************************************************************************
        //
        public void editElement(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //*****************************************************************************************************************
            //
            //	Edit the element.
            //
            //*****************************************************************************************************************
            //
            //---------------------------------------------------------
            //	Get data from http form. Filter invalid string sizes
            //---------------------------------------------------------
            //
            //	
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash[ "HttpRequest"];
            //
            string sText = request["Text"];
            // Every form field is read as a raw string, which is null when the field is absent,
            // before any check runs. Only Text, ItemID and Position are required; the other values
            // may be null and are carried on unchanged.
            string sShuffle = request["Shuffle"];
            string sFeedback = request["Feedback"];
            // Wrongback holds the first wrong-answer text, and the loop below appends any further
            // ones to it.
            string sWrongback = request["Wrongback"];
            // Wrongback2 through Wrongback6 are joined onto Wrongback with the "~~|~~" separator,
            // and absent fields are skipped. For example, Wrongback "a", Wrongback2 "b" and
            // Wrongback4 "c" give "a~~|~~b~~|~~c". If Wrongback itself is null, C# string
            // concatenation treats it as empty, so the result starts with the separator: "~~|~~b".
            for(int i = 2; i <= 6; i++)
            {
                string lookupWrongback = "Wrongback" +i.ToString();
                string sWrong = request[lookupWrongback];
                if(sWrong != null) sWrongback += "~~|~~" +sWrong;
            }
            string sParameter = request["Parameter"];
            string sItemID = request["ItemID"];
            string sPosition = request["Position"];
            // EventID, SyllabusID, PoolID, PoolPosition, ModuleID and ReturnPosition are not
            // validated here. They are only handed to editItem after the row has been replaced, so
            // that the editor can be redrawn with the same context.
            string sEventID = request[ "EventID"];
            string jixSyllabusID = request[ "SyllabusID"];
            string sPoolID = request[ "PoolID"];
            string sPoolPosition = request[ "PoolPosition"];
            string sModuleID = request["ModuleID"];
            string sReturnPosition = request["ReturnPosition"];
            //
            //	Verify params.
            //
			if (sText == null || sText.ToString().CompareTo("") == 0
				|| sItemID == null || sItemID.ToString().CompareTo("") == 0
				|| sPosition == null || sPosition.ToString().CompareTo("") == 0)
            {
                // A null or empty Text, ItemID or Position stops the edit before any database
                // access, so nothing is changed and only the feedback message is appended.
                AppendHtmlTotalFeedbackMessage("Specific Element Not Edited", "The element was not modified because required entries were invalid.",
                    "",
                    "", "", userHash, responseBodyArrayList);
                return;
            }
            //
            int iItemID = 0;
            int iPosition = 0;
            // Both key values must parse as integers because they go into the SQL text as numbers
            // below. For example, ItemID "12a" fails TryParse, and the edit ends with the same
            // message as an empty field.
            if(!int.TryParse(sItemID, out iItemID) || !int.TryParse(sPosition, out iPosition))
            {
                AppendHtmlTotalFeedbackMessage("Specific Element Not Edited", "The element was not modified because required entries were invalid.",
                    "",
                    "", "", userHash, responseBodyArrayList);
                return;
            }
            //
            //	Make sure the user is authorized to edit the current syllabus.
            //
            Syllabus syllabus = new Syllabus();
            //
            if(!syllabus.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            {
                // When the rights check fails, this method returns without adding a message of its
                // own. Any explanation to the user has to come from the check, which also receives
                // responseBodyArrayList.
                return;
            }
            //
            //---------------------------------------------------------
            //	Read the existing element
            //---------------------------------------------------------
            //
            //	Get the existing element so we can check which parameters changed
            //	The ItemID and Position parameters won't change.
            //
            string select = "";
            int iRowsAffected = 0;
            // iOldParameter keeps the stored Parameter value. The reinserted row uses it, so the
            // element keeps the value it already had, and it also decides below whether Shuffle is
            // read as hexadecimal.
            int iOldParameter = 0;
            string sOldText = "";
            string sOldShuffle = "";
            string sOldFeedback = "";
            string sOldWrongback = "";
            //
            select = "Select * from " + c.TABLENAME_ITEMS + " where "
                + c.FIELDNAME_ITEMID + " = " + iItemID + " and "
                + c.FIELDNAME_POSITION + " = " + iPosition;
            // ItemID and Position together form the key, so one element is one (item, position)
            // pair. The same pair selects the long string slots and the rows touched by the delete
            // and insert below.
            SqlDataReader reader = SubmitSqlExecuteReader(select, true, userHash);
            // Only the first returned row is read. When no row matches, the element is reported as
            // missing and the reader is closed before returning.
            if(reader.Read())
            {
                iOldParameter = (int)reader[ "Parameter"];
                sOldText = (string)reader[ "Text"];
                if(sOldText != null) sOldText = sOldText.Trim();
                // The stored Shuffle integer is kept as decimal text, so a stored 3 becomes "3".
                sOldShuffle = "" + (int)reader[ "Shuffle"];
                sOldFeedback = (string)reader[ "Feedback"];
                if(sOldFeedback != null) sOldFeedback = sOldFeedback.Trim();
                sOldWrongback = (string)reader[ "Wrongback"];
                if(sOldWrongback != null) sOldWrongback = sOldWrongback.Trim();
            }
            else
            {
                //        
                AppendHtmlTotalFeedbackMessage("Element Not Found", "The element was not found in the database.",
                    "Please report this problem to your Serf administrator", 
                    "",
                    "", userHash, responseBodyArrayList);
                // The reader is closed on the not-found path too, before the early return.
                if(reader != null) reader.Close();
                return;
            }
            // The reader is released here, before the long string and element SQL calls further
            // down run.
            reader.Close();
            //
            string sTextDirectory = c.sSerfTextDirectory;
            //
            string errMsg = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
            // VerifyHtmlInString returns null when the text passes and an error message otherwise.
            // The message is shown with a prompt to go back, and no table has been written at this
            // point.
            if(errMsg != null)
            {
                AppendHtmlTotalFeedbackMessage("Element Not Inserted", "The element was not inserted because the text contains a syntax error.",
                    "The error message reads as follows:",  errMsg,
                    "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }
            //
            //	Strings > 252 chars are stored in the long strings table and replaced
            //	by a "~~file~~" reference string in the database.
            //  Any old long string for this element is deleted first.
            //
            if(sText.Length > 252)
            {
                // Slot number 1 marks Text for this (ItemID, Position) pair, while Feedback and
                // Wrongback use 2 and 3 below; the other key arguments are filled with -1 and
                // empty strings. The content is stored after ConvertCriticalCharsToHtmlHexCodes.
                // sText is then replaced by a reference name, for example ItemID "57" and Position
                // "3" give "~~file~~TestItem57Position3Type1.txt", and only that reference is
                // written to the element row.
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    1,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                //
                if(!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText),  c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    1,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                {
                    // If the write to the long strings table fails, the edit stops before the
                    // element row is deleted or reinserted.
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    return;
                }
                //
                sText = "~~file~~" + "TestItem" + sItemID
                    + "Position" +sPosition + "Type" + "1.txt";
            }
            //
            //	Filter the Feedback.
            //
            errMsg = VerifyHtmlInString(sFeedback, userHash, responseBodyArrayList);
            // By this point a Text longer than 252 characters has already been written to slot 1,
            // while the element row itself is still untouched.
            if(errMsg != null)
            {
                AppendHtmlTotalFeedbackMessage("Element Not Inserted", "The element was not inserted because the text contains a syntax error.",
                    "The error message reads as follows:",  errMsg,
                    "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }
            //
            //	Insert a long string if string > 252 chars and ensure a reference string:
            //
            if(sFeedback.Length > 252)
            {
                // Feedback uses the same scheme with slot number 2. A Feedback longer than 252
                // characters is stored there, and the row then holds a reference ending in
                // "Type2.txt", for example "~~file~~TestItem57Position3Type2.txt".
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    2,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                //
                if(!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sFeedback),  c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    2,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                {
                    // As with Text, a failed write ends the edit before the element row is
                    // deleted.
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    return;
                }
                //
                sFeedback = "~~file~~" + "TestItem" + 
                    sItemID + "Position" + sPosition + "Type" + "2.txt";
            }
            //
            //	Filter the final Wrongback.
            //
            errMsg = VerifyHtmlInString(sWrongback, userHash, responseBodyArrayList);
            // The joined Wrongback is checked as one string, with every "~~|~~" separator
            // included.
            if(errMsg != null)
            {
                AppendHtmlTotalFeedbackMessage("Element Not Inserted", "The element was not inserted because the text contains a syntax error.",
                    "The error message reads as follows:",  errMsg,
                    "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }
            //
            //	Insert a long string if string > 252 chars and ensure a reference string:
            //
            if(sWrongback.Length > 252)
            {
                // Length is measured on the joined string, so several short wrong answers plus
                // their separators can push Wrongback over the limit together. For example, three
                // 85-character answers and two 5-character separators make 265 characters, so the
                // whole joined string goes into slot 3 and the row gets the "Type3.txt" reference.
                DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    3,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                //
                if(!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sWrongback),  c.ITEMSTRINGS,
                    System.Convert.ToInt32(sItemID), System.Convert.ToInt32(sPosition), 
                    3,  //  1, 2, or 3
                    -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                {
                    // A failed write leaves the element row as it was, the same as for the other
                    // two slots.
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.",
                        "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    return;
                }
                //
                sWrongback = "~~file~~" + "TestItem" + 
                    sItemID + "Position" + sPosition + "Type" + "3.txt";
            }
            //
            //	Repair hex shuffle numbers:
            //
            if(iOldParameter == 38 && !"-1".Equals(sShuffle))
            {
                // Only for elements whose stored Parameter is 38, Shuffle is parsed as hexadecimal
                // and rewritten in decimal: "1A" becomes "26" and "ff" becomes "255". A value that
                // does not parse becomes "", which the integer check just below rejects. "-1" is
                // excluded because the hex number style does not accept a sign.
                Int32 intHexShuffle;
                sShuffle = Int32.TryParse(sShuffle, System.Globalization.NumberStyles.HexNumber, null, out intHexShuffle) ? "" + intHexShuffle : "";
            }
            //
            int iShuffle = 0;
            // Shuffle must end up as a decimal integer. A missing or non-numeric value stops the
            // edit before the delete, so the element row stays as it was.
            if(!int.TryParse(sShuffle, out iShuffle))
            {
                AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.",
                    "Please report this problem to your Serf system staff." , "", "", userHash, responseBodyArrayList);
                return;
            }
            //
            //	Delete the existing element, now that the new one has passed every check:
            //
            select = "delete from " + c.TABLENAME_ITEMS + " where "
                + c.FIELDNAME_ITEMID + " = " + iItemID + " and "
                + c.FIELDNAME_POSITION + " = " + iPosition;
            // The element is replaced rather than updated: this delete removes the (ItemID,
            // Position) row, and the insert below writes it again with the same key.
            iRowsAffected = SubmitSQLExecuteNonQuery(select, userHash);
            //
            //	Write the insert statement and insert new element:
            //
            select = "insert into " + c.TABLENAME_ITEMS + " values (" + iItemID
                + ", " + iOldParameter + ", '" + 
                ConvertCriticalCharsToHtmlHexCodes(sText) + "', " 
                + iPosition + ", " + iShuffle + ", '" 
                + ConvertCriticalCharsToHtmlHexCodes(sFeedback) + "', '"
                + ConvertCriticalCharsToHtmlHexCodes(sWrongback) + "')";
            // The values list is positional, in the order ItemID, Parameter, Text, Position,
            // Shuffle, Feedback, Wrongback, so it follows the items table's column order. The
            // three text fields go through ConvertCriticalCharsToHtmlHexCodes; a text that became
            // a "~~file~~" reference goes through it as that reference.
            iRowsAffected = SubmitSQLExecuteNonQuery(select, userHash);
            // A row count of zero means the insert did not take effect, and the user is told so.
            // On success, editItem redraws the editor with the event, syllabus, pool, module and
            // return-position values read at the start.
            if(iRowsAffected == 0)
            {
                AppendHtmlTotalFeedbackMessage("Item Not Inserted", "The sql command to insert the item failed.",
                    "Please report this problem to your Serf system staff." , "", "", userHash, responseBodyArrayList);
                return;
            }
            //
            editItem(sEventID,  sItemID, sPosition, jixSyllabusID,  sPoolID, sPoolPosition, sModuleID, sReturnPosition, 
                userHash, responseBodyArrayList);
            //
            return;
        }
        public int collectExamEntriesIntoArrayLists(string sModuleID,
            ArrayList sectionArrayList,
            ArrayList weightArrayList,
            ArrayList ownerArrayList,
            ArrayList titleArrayList,
            ArrayList forewardArrayList,
            ArrayList afterwardArrayList,
            ArrayList poolArrayList,
            ArrayList generationArrayList,
            ArrayList lengthArrayList,
            ArrayList competencyArrayList,
            ArrayList criterionArrayList,
            ArrayList originArrayList,
            ArrayList scoringArrayList,
            ArrayList feedbackModeArrayList,
            ArrayList retriesArrayList,
            ArrayList formatArrayList,
            ArrayList triggeringArrayList,
            ArrayList modeArrayList,
            ArrayList delayDaysArrayList,
            ArrayList aheadDaysArrayList,
            ArrayList timeLimitArrayList,
            ArrayList failedLinkArrayList,
            ArrayList passedLinkArrayList,
            ArrayList reviewingArrayList,
            ArrayList skippingArrayList,
            ArrayList changingArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            //*****************************************************************************************************************
            //
            //	Collect test's modules entries into arraylists.
            //
            //*****************************************************************************************************************
            //
            //----------------------------
            //	Local Variable Definitions.
            //----------------------------
            //
            int i = 0;
            // Each module row adds one entry to every list in the same order, so index k in any
            // list refers to the k-th row by ascending section. i counts those rows and is
            // returned. The lists are appended to and never cleared, so callers pass empty lists
            // if the indexes are to match the count.
            int iInt = 0;
            // sString is reused for every text column, and iInt for every numeric column.
            string sString = "";
            //
            //-------------------------------------------------------------
            //	Read in data from Module table for this module.
            //-------------------------------------------------------------
            //
            int iModuleID = 0;
            // A non-numeric module ID returns 0. That is the same value a module with no rows
            // gives, so the count alone does not tell the two apart.
            if(!int.TryParse(sModuleID, out iModuleID)) return 0;
            // Ordering by section fixes the list order. For example, sections 3, 1 and 2 fill
            // every list in the order 1, 2, 3.
            string sql = "Select * from " + c.TABLENAME_MODULES + " where "
                    + c.FIELDNAME_MODULEID + " = " + iModuleID + " order by " + c.FIELDNAME_SECTION;
            //
            SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);
            // A null reader also returns 0 and leaves every list untouched.
            if(reader == null) return 0;
            while(reader.Read())
            {
                i++;
                //
                iInt = (int)reader[c.FIELDNAME_SECTION];
                // The numeric columns are unboxed as int, so each must hold a 32-bit integer;
                // unboxing to a different type throws.
                sectionArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_WEIGHT];
                weightArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_OWNERID];
                ownerArrayList.Add(iInt);
                //
                sString = (string)reader[c.FIELDNAME_TITLE];
                // Text columns are trimmed, and a null becomes "", so the title, foreward,
                // afterward and link lists receive "" rather than null.
                if(sString != null) sString = sString.Trim(); else sString = "";
                titleArrayList.Add(sString);
                //
                sString = (string)reader[c.FIELDNAME_FOREWARD];
                if(sString != null) sString = sString.Trim(); else sString = "";
                forewardArrayList.Add(sString);
                //
                sString = (string)reader[c.FIELDNAME_AFTERWARD];
                if(sString != null) sString = sString.Trim(); else sString = "";
                afterwardArrayList.Add(sString);
                //
                iInt = (int)reader[c.FIELDNAME_POOLID];
                poolArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_GENERATION];
                generationArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_LENGTH];
                lengthArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_COMPETENCY];
                competencyArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_CRITERION];
                criterionArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_ORIGIN];
                originArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_SCORING];
                scoringArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_FEEDBACKMODE];
                feedbackModeArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_RETRIES];
                retriesArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_FORMAT];
                formatArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_TRIGGERING];
                triggeringArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_MODE];
                modeArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_DELAYDAYS];
                delayDaysArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_AHEADDAYS];
                aheadDaysArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_TIMELIMIT];
                timeLimitArrayList.Add(iInt);
                //
                sString = (string)reader[c.FIELDNAME_FAILEDLINK];
                if(sString != null) sString = sString.Trim(); else sString = "";
                failedLinkArrayList.Add(sString);
                //
                sString = (string)reader[c.FIELDNAME_PASSEDLINK];
                if(sString != null) sString = sString.Trim(); else sString = "";
                passedLinkArrayList.Add(sString);
                //
                iInt = (short)reader[c.FIELDNAME_REVIEWING];
                reviewingArrayList.Add(iInt);
                //
                iInt = (short)reader[c.FIELDNAME_SKIPPING];
                skippingArrayList.Add(iInt);
                //
                iInt = (short)reader[c.FIELDNAME_CHANGING];
                changingArrayList.Add(iInt);
            }
            // The reader is closed once all rows have been consumed, and the row count is
            // returned.
            reader.Close();
            //
            return i;
        }
        public int collectPoolEntriesIntoArrayLists(string sPoolID,
            ArrayList itemIDArrayList,
            ArrayList weightArrayList,
            ArrayList timeLimitArrayList,
            ArrayList commentArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList)
        {
            //*****************************************************************************************************************
            //
            //	Collect test's pool entries into arraylists.
            //
            //*****************************************************************************************************************
            //
            //----------------------------
            //	Local Variable Definitions.
            //----------------------------
            //
            int i = 0;
            // The pool follows the same pattern as the module collector: one entry per pool row in
            // each of the four lists, with the row count returned.
            int iInt = 0;
            //
            //-------------------------------------------------------------
            //	Read in data from Pool table for this module.
            //-------------------------------------------------------------
            //
            int iPoolID = 0;
            // A non-numeric pool ID returns 0 and adds nothing to the lists.
            if(!int.TryParse(sPoolID, out iPoolID)) return 0;
            // Ordering by position means index k in each list is the k-th item of the pool, which
            // keeps item IDs aligned with their weight, time limit and comment setting.
            string sql = "Select * from " + c.TABLENAME_POOLS + " where "
                    + c.FIELDNAME_POOLID + " = " + iPoolID + " order by " + c.FIELDNAME_POSITION;
            //
            SqlDataReader reader = SubmitSqlExecuteReader(sql, true, userHash);
            // A null reader returns 0 in the same way as an unparsable ID.
            if(reader == null) return 0;
            while(reader.Read())
            {
                i++;
                //
                iInt = (int)reader[c.FIELDNAME_ITEMID];
                itemIDArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_WEIGHT];
                weightArrayList.Add(iInt);
                //
                iInt = (int)reader[c.FIELDNAME_TIMELIMIT];
                timeLimitArrayList.Add(iInt);
                //
                iInt = (short)reader[c.FIELDNAME_COMMENTBOX];
                commentArrayList.Add(iInt);
            }
            // The reader is closed after the loop, and the count is returned.
            reader.Close();
            //
            return i;
        }
        //*********************************************************************************************************************
        public void changeSurveyAnswer(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//*****************************************************************************************************************
			//	Functionality: Judge a changed survey answer and redisplay the survey review.
            //
            //*****************************************************************************************************************
            //
            //------------
            //	Parameters.
            //------------
            //
 
            int syllabusID = (int)userHash[c.COOKIE_SYLLABUS];
            // syllabusID and userID are cookie values already placed in userHash. userID goes to
            // the judge, and syllabusID only becomes the last part of the review module name built
            // at the end.
            int userID = (int)userHash[c.COOKIE_ID];
            string sCommand = (string)userHash["Command"];
            //
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash["HttpRequest"];
            //
            string sAnswer  = request[c.QUERY_ANSWER];
            string sItemID  = request[c.QUERY_ITEMID];
            string sPurpose = request[c.QUERY_PURPOSE];
            string sVar1    = request[c.QUERY_VAR1];	//	labelModuleID
            string sVar2    = request[c.QUERY_VAR2];	//	iEventID
            string sVar3    = request[c.QUERY_VAR3];	//	sAggregate
            string sVar4    = request[c.QUERY_VAR4];	//	sModuleItem
            string sVar5    = request[c.QUERY_VAR5];	//	sRound
            string sVar6    = request[c.QUERY_VAR6];	//	iPool
            // QUERY_VAR7 has no counterpart in judge. Here it is passed to the judge and also
            // becomes the third part of the survey review name.
            string sVar7    = request[c.QUERY_VAR7];
            //
            if(sAnswer == null) sAnswer = "";
            // An answer of the form "~~file~~name" is replaced by the contents of that file.
            // "~~file~~" is 8 characters, so "~~file~~ans.txt" loads "ans.txt". A name that fails
            // IsPlainTextFileName leaves the answer as the literal string and it is judged that
            // way.
            if(sAnswer.StartsWith("~~file~~") && IsPlainTextFileName(sAnswer.Substring(8)))
            {
                sAnswer = GetSerfTextFileIntoString(sAnswer.Substring(8));
            }
            //
            //-------------------------------
            //	Look up params of current item and collect from hash for passing to judge 
            //-------------------------------
            //
            Hashtable hashTestItemParameters = new Hashtable();
            // A fresh hash receives the item's parameters so the judge can read them without
            // touching userHash.
            getTestItemParametersIntoHash(sItemID, hashTestItemParameters, userHash, responseBodyArrayList);
            //
            //-------------------------------
            //	Look up arrangement of current item and collect into arraylists for passing to judge 
            //-------------------------------
            //
            //	We use standard arraylists and reorder arrays as necessary for handling the 
            //	display and taking of the item.
            ArrayList itemChoiceArrayList = new ArrayList();
            ArrayList itemShuffleArrayList = new ArrayList();
            ArrayList itemFeedbackArrayList = new ArrayList();
            ArrayList itemWrongAnswerArrayList = new ArrayList();
            ArrayList itemSizeArrayList = new ArrayList();
            ArrayList itemColorArrayList = new ArrayList();

            // The six lists and the count returned here are passed together to the presentation
            // scan and then to the judge, so collection must come first.
            int itemNum = collectItemEntriesIntoArrayLists(sItemID,
                itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
                itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList, 
                userHash, responseBodyArrayList);
            //
			//	Determine if this item has special font and timing settings.
            scanItemForPresentationSettingsAndSetThem(sItemID, itemNum,
                itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
                itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList, 
                userHash, responseBodyArrayList);
            //
            //	Judge the answer.
            judgeAnswerReturnResultInArrayList(userID, sAnswer, sItemID, sPurpose, sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, sVar7,
                true,
                hashTestItemParameters,
                itemNum, itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
                itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList,
                userHash, responseBodyArrayList);
            //
            Exam exam = new Exam();
            string modulelID = "reviewSurvey0" + "." + sVar1 + "." + sVar7 + "." + syllabusID;
            // The review runs as a survey module with the print option and appends its page to the
            // same response list.
            exam.reviewModule(c.MODULE_TYPE_SURVEY, c.MODULE_GIVE_PRINT_OPTION, modulelID, userHash, responseBodyArrayList);
            return; //---
        }
        //*********************************************************************************************************************
        public void judge(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //*****************************************************************************************************************
            //	Functionality: Get answer parameters from web form, and call judgeAnswer.
            //*****************************************************************************************************************
            //
            //------------
            //	Parameters.
            //------------
            //
            int moduleID = (int)userHash[c.COOKIE_MODULEID];
            // moduleRound is the stored section value, and the parameters loaded below are for
            // section moduleRound + 1; a stored 2, for example, loads section 3.
            int moduleRound = (int)userHash[c.COOKIE_MODULESECTION];
            //
            System.Web.HttpRequest request = (System.Web.HttpRequest)userHash["HttpRequest"];
            //
            string sAnswer     = request[c.QUERY_ANSWER];
            string sItemID     = request[c.QUERY_ITEMID];
            string sPurpose    = request[c.QUERY_PURPOSE];
            string sVar1       = request[c.QUERY_VAR1];
            string sVar2       = request[c.QUERY_VAR2];       //  Used for labelModuleStatus for Exams.
            string sVar3       = request[c.QUERY_VAR3];		//	sAggregate
            string sVar4       = request[c.QUERY_VAR4];
            string sVar5       = request[c.QUERY_VAR5];
            // Only six query values are read here, and judgeAnswer passes an empty seventh value
            // to the judge.
            string sVar6       = request[c.QUERY_VAR6];

            //
            //	Get rest of current module's parameters quickly.
            Exam exam = new Exam();
            // This runs before judgeAnswer, which reads per-section values such as
            // "SectionFeedbackMode" from userHash when deciding whether to show feedback.
            exam.fillHashWithModuleSectionParameters(moduleID, moduleRound + 1, userHash, responseBodyArrayList);
            //
            if(sAnswer == null) sAnswer = "";
            // This is the same "~~file~~" expansion as in changeSurveyAnswer, done before the
            // answer reaches judgeAnswer.
            if(sAnswer.StartsWith("~~file~~") && IsPlainTextFileName(sAnswer.Substring(8)))
            {
                sAnswer = GetSerfTextFileIntoString(sAnswer.Substring(8));
            }
            //
            judgeAnswer(sAnswer, sItemID, sPurpose, sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, userHash, responseBodyArrayList);
            return;
        }
        //*********************************************************************************************************************
        private static bool IsPlainTextFileName(string sName)
        {
            //	A text file reference names a file directly inside the text directory.
            return sName.Length > 0
                && sName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && sName != "." && sName != "..";
        }
        //*********************************************************************************************************************
        public void judgeAnswer( string sAnswer, string sItemID, string sPurpose, 
            string sVar1, string sVar2, string sVar3, string sVar4, string sVar5, string sVar6, 
            Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //*****************************************************************************************************************
            //	Functionality: Judge an answer and display feedback according to the purpose.
            //*****************************************************************************************************************
            //
            //	The values passed in change their meanings depending on
            //	purpose.
            //
            //  sVar4 = '" + (sModuleItem + iStep) + "'				//	This is functionally like a module-item-position variable.
            //***************
            //
            JavaDate jd = new JavaDate();
            // startTime is taken on entry and is later handed only to recordItemResults, when a
            // blank result is stored.
            long startTime = jd.getTime();
            // sOutput is reused for each HTML chunk appended to the response.
            string sOutput = "";
            //
            //------------
            //	Parameters.
            //------------
            //
            int iSyllabus = (int)userHash[c.COOKIE_SYLLABUS];
            int jixCourse = (int)userHash[c.COOKIE_COURSE];
            int userID = (int)userHash[c.COOKIE_ID];
			// iModuleEvent stays 0 when no module event cookie exists. It only feeds the global
			// feedback-mode lookup further down.
			int iModuleEvent = 0;
			if(userHash.Contains(c.COOKIE_MODULEEVENTID))
				iModuleEvent = (int)userHash[c.COOKIE_MODULEEVENTID];
			//
			if (iSyllabus == 0)
			{
				// A user with no connected syllabus gets an error page, and judging ends before
				// any item is read.
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
            //
            //-------------------------------
            //	Resolve the eventID from the purpose.
            //-------------------------------
            //
            int iPurpose = System.Convert.ToInt32(sPurpose);
            // Convert.ToInt32 gives 0 for a null string and throws on non-numeric text. So a null
            // or empty sVar2 leaves iEventID at 0, while "15" gives 15.
            string sEvent = sVar2;
            int iEventID = 0;
            if(sEvent != "")
            {
                iEventID = System.Convert.ToInt32(sEvent);
            }
            // Hashtable.Add throws when the key already exists, so any old EventID is removed
            // first. The same replacement is repeated for the module purposes below.
            if(userHash.ContainsKey("EventID")) userHash.Remove("EventID");
            userHash.Add("EventID", iEventID);
            //
			//-------------------------------
			//	Look up params of current item, and collect from hash for passing to judge,
			//  layer.
			//-------------------------------
			//
			Hashtable hashTestItemParameters = new Hashtable();
			// The item parameters are loaded before the module checks, because the title shown
			// later in the feedback comes from this hash.
			getTestItemParametersIntoHash(sItemID, hashTestItemParameters, userHash, responseBodyArrayList);
			//
			bool bResumeReviewer = false;
			// -1 marks module values that have not been loaded. For purposes outside the module
			// block they stay -1, and that is how they appear in the null-ItemID log message.
			int iModuleID = -1;
			int iModuleSection = -1;
			int iModulePoolID = -1;
			int iModuleItem = -1;
			int iModuleTry = -1;
			int iModuleRound = -1;
			int iResumeModuleEventID = -1;
			int iModulePhase = -1;
			Exam exam = new Exam();
			// Only these five module-driven purposes check that the request matches the stored
			// module state; every other purpose goes straight to collecting and judging the item.
			if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND
					|| iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC
					|| iPurpose == c.DISPLAYforCHANGE)
			{
				//
				//	We have to test the integrity of a module's important parameters their by querying
				//	the database with an item's ID and position. Let's get these parameters.
				//
				iModuleID = (int)userHash[c.COOKIE_MODULEID];
				// These four cookie values are unboxed directly, so they must be present in
				// userHash for any module purpose.
				iModuleSection = (int)userHash[c.COOKIE_MODULESECTION];
				iModulePoolID = (int)userHash[c.COOKIE_MODULEPOOLID];
				// sVar4 overrides this just below when it is non-blank and not "-1". For example,
				// "7" makes 7 the pool position whose item is expected.
				iModuleItem = (int)userHash[c.COOKIE_MODULEITEM];
				//
				//	We need to update the module item if there's an honest to goodness
				//	sVar4 value to work with.
				//
				if(sVar4.Trim().Length > 0 && !sVar4.Equals("-1"))
					iModuleItem = Convert.ToInt32(sVar4);
				//
				iModuleTry = -1;
				// Try, round, event and phase are optional and default to -1 when their cookies
				// are absent.
				if(userHash.ContainsKey(c.COOKIE_MODULETRY))
					iModuleTry = (int)userHash[c.COOKIE_MODULETRY];
				//
				iModuleRound = -1;
				if(userHash.ContainsKey(c.COOKIE_MODULEROUND))
					iModuleRound = (int)userHash[c.COOKIE_MODULEROUND];
				//
				iResumeModuleEventID = -1;
				if(userHash.ContainsKey(c.COOKIE_MODULEEVENTID))
					iResumeModuleEventID = (int)userHash[c.COOKIE_MODULEEVENTID];
				//
				iModulePhase = -1;
				if(userHash.ContainsKey(c.COOKIE_MODULEPHASE))
					iModulePhase = (int)userHash[c.COOKIE_MODULEPHASE];
				//
				sEvent = "" + iResumeModuleEventID;
				// For module purposes, the event ID taken from sVar2 is discarded and replaced by
				// the resume module event cookie, or by -1 when there is none.
				iEventID = System.Convert.ToInt32(sEvent);
				//
				//	Refill global EventID
				//
				if(userHash.ContainsKey("EventID")) userHash.Remove("EventID");
				userHash.Add("EventID", iEventID);
				//
				if(iModulePhase == -1)
				{
					// A phase of -1, whether it is missing or stored that way, shows the resume
					// message instead of judging.
					exam.displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					return; //----------->
				}
				// Only two phases allow judging. The review-section phase sets the flag later
				// passed to the judge, the display-item phase passes as it is, and every other
				// phase gets the resume message.
				if(iModulePhase == c.MODULE_PHASE_REVIEW_SECTION)
				{
					//
					//	This item came from an exam review where they wanted to repeat the item.
					//
					bResumeReviewer = true;
				}
				else if(iModulePhase == c.MODULE_PHASE_DISPLAY_ITEM)
				{
					//
					//	Connectivity test seems koscher.
					//
				}
				else
				{
					//
					//	We came from... well... who knows where!
					//
					exam.displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					return; //----------->
				}
				// The item at the current pool position is looked up and compared with the
				// submitted ItemID. A mismatch stops judging only for exam and change purposes
				// outside the review phase; strand, survey and diagnostic answers, and items
				// repeated from a review, are judged even when the IDs differ.
				int iItemIDshouldBe = exam.getItemIDforItemInPool(iModuleItem, iModulePoolID, userHash, responseBodyArrayList);
				int iItemID = Convert.ToInt32(sItemID);
				if(iItemIDshouldBe != iItemID && iModulePhase != c.MODULE_PHASE_REVIEW_SECTION &&
						iPurpose != c.DISPLAYforSTRAND && iPurpose != c.DISPLAYforSURVEY &&
						iPurpose != c.DISPLAYforDIAGNOSTIC)
				{
					exam.displayResumeModuleMessage(1, userHash, responseBodyArrayList);
					return; //----------->
				}
			}
            //
            //-------------------------------
            //	Look up arrangement of current item and collect into arraylists for passing to judge 
            //-------------------------------
            //
        	//	We use standard arraylists and reorder arrays as necessary for handling the 
			//	display and taking of the item.
			ArrayList itemChoiceArrayList = new ArrayList();
			ArrayList itemShuffleArrayList = new ArrayList();
			ArrayList itemFeedbackArrayList = new ArrayList();
			ArrayList itemWrongAnswerArrayList = new ArrayList();
			ArrayList itemSizeArrayList = new ArrayList();
			ArrayList itemColorArrayList = new ArrayList();
            //
            if(sItemID == null || sItemID.Trim().Length == 0)
            {
				// A blank ItemID is written to the event log together with the syllabus, course,
				// user and module context. Judging still continues afterwards with the blank ID.
				string sString = "ItemID is null in judgeAnswer() where syllabusID=" 
					+ iSyllabus
					+ ", courseID = "
					+ jixCourse
					+ ", userID = "
					+ userID
					+ ", moduleID = "
					+ iModuleID
					+ ", section = "
					+ iModuleSection
					+ ", poolID = "
					+ iModulePoolID
					+ ", position = "
					+ iModuleItem
					;
				WriteMessageToEventLog("Serf", "Application", sString, System.Diagnostics.EventLogEntryType.Error, c.EVENT_LOG_null_itemID);
			}
	        //
			int itemNum = collectItemEntriesIntoArrayLists(sItemID,
				itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
				itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList, 
                userHash, responseBodyArrayList);
            //
			//	Determine if this item has special font and timing settings.
			scanItemForPresentationSettingsAndSetThem(sItemID, itemNum,
				itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
				itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList, 
                userHash, responseBodyArrayList);
            //
            //	Judge the answer.
            //
            ArrayList judgmentElementsArrayList = judgeAnswerReturnResultInArrayList(userID, sAnswer,
                sItemID, sPurpose, sVar1, sVar2, sVar3, sVar4, sVar5, sVar6, "", 
                bResumeReviewer, hashTestItemParameters,
                itemNum, itemChoiceArrayList, itemShuffleArrayList, itemFeedbackArrayList,
                itemWrongAnswerArrayList, itemSizeArrayList, itemColorArrayList,
                userHash, responseBodyArrayList);
            //
            //	This could be null if judging whilst in a resumption play.
            //
            if(judgmentElementsArrayList == null)
            {
                // A null judgment ends the request in every case. Change purposes go back to the
                // review of section answers without recording anything.
                if(iPurpose == c.DISPLAYforCHANGE)
                {
					exam.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
                    return;  //--------------------->
                }
                if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSURVEY 
                    || iPurpose == c.DISPLAYforDIAGNOSTIC || iPurpose == c.DISPLAYforSTRAND)
                {
                    // The other module purposes store a new result row with result code 29, 0
                    // earned points, no chosen result and the starting time. They then mark the
                    // phase as no-answer feedback and ask the next item.
                    int iResult = 29;
                    int iEarned = 0;
                    string sResultChosen = "";
                    recordItemResults(c.NEW_RECORD, iPurpose,
                        userID, sItemID, iResult,  iModuleID,  iModuleSection,  iModulePoolID,  
                        iModuleItem, jixCourse,  iSyllabus,  sEvent,  iModuleTry, iModuleRound, 
                        sAnswer,  iEarned, sResultChosen, startTime, userHash, responseBodyArrayList);
                    //
                    exam.updateModuleStatusPhase(c.MODULE_PHASE_NO_ANSWER_FEEDBACK, userID, userHash, responseBodyArrayList);
                    //
                    exam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                    return;  //--------------------->
                }
                // Non-module purposes append nothing more after a null judgment.
                return; //----------->
            }
            //
            //-----------------------------
            //	See if feedbackmode is hidden.
            //-----------------------------
            //
            int iFeedbackMode = -1;
            // -1 means no section setting. For module purposes, any value other than 1 is treated
            // as hidden below.
            if(userHash.Contains("SectionFeedbackMode"))
                iFeedbackMode = (int)userHash["SectionFeedbackMode"];
            //
            //-------------------
            //  If there is a must display feedback sentinel, strip it off and force display.
            //-------------------
            //
            if(judgmentElementsArrayList.Count > 0 && ((string)judgmentElementsArrayList[0]) == c.MUST_DISPLAY_FEEDBACK_SENTINEL)
            {
                // The sentinel is removed so it never reaches the page, and it forces visible
                // feedback. A global setting other than -1 is still applied afterwards and can
                // override it: section mode 0 plus the sentinel gives 1, but a global mode of 0
                // turns it back to 0.
                judgmentElementsArrayList.RemoveAt(0);
                iFeedbackMode = 1;
            }
            //
            //	Load global feedback options if they exist.
            //
            int iGlobalFeedbackMode = getFeedbackSettingBasedOnModulePropertiesForAnsweringThisEvent(
                iModuleEvent, userID, jixCourse, iSyllabus, userHash, responseBodyArrayList);
            //
            if(iGlobalFeedbackMode != -1)
                iFeedbackMode = iGlobalFeedbackMode;
            //
            //	Continue with giving feedback or else not.
            //
            if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND
                    || iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC
                    || iPurpose == c.DISPLAYforCHANGE)
            {
                //
                //	Whenever the feedbackmode equals visible, keep going. Otherwise, ask next item and get out.
                //
                if(iFeedbackMode != 1)
                {
					// With feedback hidden, change purposes return to the change-answers review.
					// The other module purposes set the judged-hidden phase and ask the next item,
					// so no feedback page is built in either case.
					if(iPurpose == c.DISPLAYforCHANGE)
					{
						exam.reviewChangeSectionAnswers(userHash, responseBodyArrayList);
						return;  //--------------------->
					}
					if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND
							|| iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)
					{
						exam.updateModuleStatusPhase(c.MODULE_PHASE_JUDGED_HIDE_FEEDBACK, userID, userHash, responseBodyArrayList);
						//
						exam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
					}
					return;  //--------------------->
                }
            }
            // Survey and diagnostic answers never get a feedback page, even when feedback is
            // visible. They are marked as no-answer feedback and the next item is asked.
            if(iPurpose == c.DISPLAYforSURVEY || iPurpose == c.DISPLAYforDIAGNOSTIC)
            {
                exam.updateModuleStatusPhase(c.MODULE_PHASE_NO_ANSWER_FEEDBACK, userID, userHash, responseBodyArrayList);
                exam.askNextItem(c.ASK_NORMAL_QUESTION, userHash, responseBodyArrayList);
                return;  //--------------------->
            }
            // Exam and strand feedback is wrapped in a form that posts to AskNextItem, and change
            // feedback in one that posts to ChangeAnswers. Other purposes get no form, which
            // matches the choice made when the page is closed at the end.
            if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND)
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?AskNextItem",
                    responseBodyArrayList);
            }
            else if(iPurpose == c.DISPLAYforCHANGE)
            {
                BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?ChangeAnswers",
                    responseBodyArrayList);
            }
            //
            //	Get title and disclaimer. Display.
            //
            string sTitle = GetTranslatedOrDefaultText(c.TRANS_ItemFeedback, userHash, responseBodyArrayList);
            // Titles are shown by default. Only exam, feedbacks, syllabus, change and grade
            // purposes can hide them, through a cookie equal to "yes" in any letter case.
            bool bForgoTitles = false;
            //
            //	There have to be options for hiding question titles.
            //
            if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforFEEDBACKS || iPurpose == c.DISPLAYforSYLLABUS || iPurpose == c.DISPLAYforCHANGE
					|| iPurpose == c.DISPLAYforGRADE)
			{
			    string sNoTitlesForQuestions = (string)userHash[c.COOKIE_NoTitlesInExamQuestions];
				if(sNoTitlesForQuestions != null && sNoTitlesForQuestions.ToLower().Equals("yes"))
						bForgoTitles = true;
			}
			if(!bForgoTitles)
			{
				AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
                // The item's "Title" parameter is shown under the heading as a disclaimer, with
                // HTML tags stripped and stored hex codes turned back into characters. A missing
                // title adds nothing.
                string sDisclaimer = (string)hashTestItemParameters["Title"];
                if(sDisclaimer != null)
                {
                    sDisclaimer = StripHtml(sDisclaimer);
                    AppendHtmlHeading(ConvertHtmlHexCodesToChars(sDisclaimer, false), true, true, 0, userHash, responseBodyArrayList);
                }
			}
            //
            AppendHtmlTransparentSpacer(5, userHash, responseBodyArrayList);
            //
            //	Feedback:
            //
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            //
            for (int i1 = 0; i1 < judgmentElementsArrayList.Count; i1++)
			{
				// Judgment elements are appended unchanged, so each must already be a finished
				// HTML fragment; the sentinel, if there was one, has already been removed.
				sOutput = (string)judgmentElementsArrayList[i1];
				responseBodyArrayList.Add(sOutput);
			}
            // The parameter hash is cleared once its title has been used, and nothing below reads
            // it.
            hashTestItemParameters.Clear();
            hashTestItemParameters = null;
            //
            //--------------------------
            //	Submit button.
            //--------------------------
            //
            if(iPurpose == c.DISPLAYforSYLLABUS)
            {
                // Syllabus purposes get a link back to the syllabus built from three translated
                // pieces, with sVar1 HTML-encoded after "?Event". For example, sVar1 "42" gives
                // "/Default.aspx?Event42".
                sOutput = GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusBegin, userHash, responseBodyArrayList)
						+ "<a href=\"" + c.sMyIPAddress + "/Default.aspx"
						+ "?Event" + System.Web.HttpUtility.HtmlEncode(sVar1) + "\">"
						+ GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusHyper, userHash, responseBodyArrayList)
						+ "</a>" 
						+ GetTranslatedOrDefaultText(c.TRANS_SystemReturnToSyllabusEnd, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sOutput, true, responseBodyArrayList);
            }
            else if(iPurpose == c.DISPLAYforITEM_EDIT)
            {
                // Item-edit purposes get a link back to the item editor, with sVar1, sVar2 and
                // sVar3 joined by dots and HTML-encoded together.
                sOutput = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditItem>" + System.Web.HttpUtility.HtmlEncode(sVar1 + "." + sVar2 + "." + sVar3) + "\">return to the editor</a>, or scroll down for other options.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sOutput, true, responseBodyArrayList);
            }
            else if(iPurpose == c.DISPLAYforSYLLABUS_EDIT)
            {
                // Syllabus-edit purposes get a link back to the syllabus editor, with sVar4
                // HTML-encoded after "EditSyllabus:".
                sOutput = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditSyllabus:" + System.Web.HttpUtility.HtmlEncode(sVar4) + "\">return to the syllabus editor</a>, or scroll down for other options.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sOutput, true, responseBodyArrayList);
            }
            else if(iPurpose == c.DISPLAYforPOOL_EDIT)
            {
                // sVar2 is the pool offset, and the link uses one less when it is positive: "5"
                // becomes "4", while "0" stays "0". A non-numeric sVar2 makes Convert.ToInt32
                // throw.
                int iOffset = System.Convert.ToInt32(sVar2);
                int iPos = iOffset;
                if(iPos > 0) iPos--;
                sVar2 = "" + iPos;
                // The decremented position goes into the link as plain digits, and the other five
                // values are joined by dots and HTML-encoded together.
                sOutput = "You may <a href=\"" + c.sMyIPAddress + "/Default.aspx?EditPoolAtItem"
                    + sVar2 + "." + System.Web.HttpUtility.HtmlEncode(sVar1 + "." + sVar3  + "." + sVar4  + "." + sVar5 + "." + sVar6) + "\">return to the pool editor</a>, or scroll down for other options.";
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,  sOutput, true, responseBodyArrayList);
            }
            else if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY
				|| iPurpose == c.DISPLAYforDIAGNOSTIC || iPurpose == c.DISPLAYforCHANGE)
            {
                // Module purposes get a translated continue button after a small spacer, which
                // submits the form opened earlier.
                sOutput = GetTranslatedOrDefaultText(c.TRANS_ItemContinue, userHash, responseBodyArrayList);
                AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);
                AppendHtmlSubmitButton(sOutput, true, responseBodyArrayList);
            }
            //
            //	Close out.
            //
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The form is closed only for the purposes that could have opened one; all others end
            // with a line break instead, before the user options are added.
            if(iPurpose == c.DISPLAYforEXAM || iPurpose == c.DISPLAYforSTRAND || iPurpose == c.DISPLAYforSURVEY
				|| iPurpose == c.DISPLAYforDIAGNOSTIC || iPurpose == c.DISPLAYforCHANGE)
            {
                ConcludeHtmlForm(true, responseBodyArrayList);
            }
            else
            {
                AppendHtmlBreak(responseBodyArrayList);
            }
            //
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            //
            return; //---
        }
    }
}
