/*
 * Finds a search string in the text stored for the current syllabus, counts each field that
 * contains it, and can replace it in place. The work has up to four passes: event headings, event
 * body text, the items an event points to, and the modules an event points to together with the
 * items of every pool those modules use. Each pass re-reads the syllabus events in Position order.
 * Each field is read the same way: a "~~file~~" reference is loaded from the long strings table,
 * and other non-empty text goes through ReplaceSerfSpecialCodesInText. Each match writes a
 * BEFORE/AFTER block to the HTTP response, and outside preview mode the new value is written back,
 * moving long results into the long strings table and storing a reference in the row.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using System.Collections;

namespace Serf
{
    public partial class SystemRequest : Utility
    {
        /// <summary>
        /// Returns the number of matching fields, not the number of matches: a field containing
        /// sSearchFor three times adds 1. Each of sSearchTitles, sSearchTextContent, sSearchItems
        /// and sSearchModules enables its pass only when it compares equal to "Yes". bPreviewOnly
        /// true only reports BEFORE/AFTER pairs. False also writes the changes. userHash must hold
        /// the "HttpResponse" and "Syllabus" entries, and feedback messages are added to
        /// responseBodyArrayList. An early return gives the count so far, and writes made before it
        /// stay in place.
        /// </summary>
        public int performGutsOfSearchAndReplace(bool bPreviewOnly, string sSearchFor, string sReplacementWith, string sSearchTitles, string sSearchTextContent, string sSearchItems, string sSearchModules, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Progress messages and BEFORE/AFTER blocks go straight to this response and are
            // flushed one by one, so the browser sees them while the passes are still running.
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            string output = "";
            int nEventID = -1;
            // Every pass reads only events whose SyllabusID equals this value, and the event-level
            // long strings are keyed by it.
            int selectedSyllabus = (int)userHash["Syllabus"];
            int eventType = -1;
            string heading = "";
            string text = "";
            string headingField = "";
            string textField = "";
            string serfField = "";
            string sql = "";

            string decryptedItemText;
            string decryptedItemFeedback;
            string decryptedItemWrongback;
            string strDecryptedText;
            // One Item instance is shared by the item, module and pool lookups below, and it is
            // used only for its collect methods.
            Item itemObj = new Item();
            // Pool numbers taken from module sections, kept without duplicates. Only the modules
            // pass fills it, and the pool walk at the end of that pass reads it.
            ArrayList poolInExamList = new ArrayList();
            // Running total across all passes. It goes up by one for each field whose processed
            // text contains sSearchFor.
            int nNumberOfTotalMatches = 0;

            Syllabus syllabusObj = new Syllabus();
            // Users without edit rights on the current syllabus get 0 back before anything is
            // read, reported or changed.
            if (!syllabusObj.doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
            {
                return nNumberOfTotalMatches;
            }

            // Search Titles
            if (sSearchTitles.CompareTo("Yes") == 0)
            {
                // The wording shows whether this run only reports or also changes data; the same
                // pattern opens each pass.
                if (bPreviewOnly)
                {
                    output = "<p>Serf is searching titles on the syllabus . . . ";
                }
                else
                {
                    output = "<p>Serf is searching and replacing titles on the syllabus . . . ";
                }
                response.Write(output);
                response.Flush();
                // Ordering by Position makes the BEFORE/AFTER blocks appear in the syllabus's own
                // order. The other three passes use the same query.
                sql = "Select * from Events where SyllabusID = " + selectedSyllabus + " order by Position";
                SqlDataReader eventsRdr = SubmitSqlExecuteReader(sql, true, userHash);
                // A null reader ends the whole method at this point with a feedback message, so
                // later passes do not run either.
                if (eventsRdr == null)
                {
                    AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sql, "", userHash, responseBodyArrayList);
                    return nNumberOfTotalMatches;
                }
                while (eventsRdr.Read())
                {
                    // Each row supplies its ID, type, heading and text. Heading and Text are
                    // trimmed and then decoded with ConvertHtmlHexCodesToChars, so the search sees
                    // decoded characters rather than their stored hex-code form.
                    nEventID = (int)(eventsRdr["EventID"]);
                    int nEventPosition = (int)(eventsRdr["Position"]);
                    eventType = (short)(eventsRdr["Type"]);
                    heading = (string)(eventsRdr["Heading"]);
                    if (heading != null)
                        heading = heading.Trim();
                    else
                        heading = "";
                    headingField = ConvertHtmlHexCodesToChars(heading, false);
                    text = (string)(eventsRdr["Text"]);
                    if (text != null)
                        text = text.Trim();
                    else
                        text = "";
                    textField = ConvertHtmlHexCodesToChars(text, false);

                    // Only headings of event types 2, 4 and 7 are searched in this pass, and other
                    // types are left to the passes below.
                    if (eventType == 2
                        || eventType == 4
                        || eventType == 7)
                    {
                        decryptedItemText = "";
                        // A heading that starts with the 8-character "~~file~~" marker names a
                        // long string, and the part after the marker is passed to
                        // GetSegmentsFromLongStringIntoString to rebuild the full text. Example:
                        // "~~file~~Syllabus5Event42.txt" is looked up as "Syllabus5Event42.txt".
                        if (headingField.StartsWith("~~file~~"))
                        {
                            decryptedItemText = GetSegmentsFromLongStringIntoString(headingField.Substring(8), true, userHash, responseBodyArrayList);
                        }
                        else if (headingField.CompareTo("") != 0)
                        {
                            // An ordinary non-empty heading is searched after
                            // ReplaceSerfSpecialCodesInText. The value written back later comes
                            // from this processed form, not from the raw column. An empty heading
                            // stays "" and can match only an empty sSearchFor.
                            decryptedItemText = ReplaceSerfSpecialCodesInText(headingField, userHash, responseBodyArrayList);
                        }
                        // An empty sSearchFor gives IndexOf 0, so every field counts as a match,
                        // including empty ones. A null sSearchFor makes IndexOf throw.
                        if (decryptedItemText.IndexOf(sSearchFor) != -1)
                        {
                            nNumberOfTotalMatches += 1;
                            // ReplaceSubstringInString builds the replaced text. It is shown to
                            // the user and, outside preview, is also what gets stored.
                            strDecryptedText = ReplaceSubstringInString(decryptedItemText, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                            // Both versions are written into the HTML unescaped, so any markup
                            // they hold is rendered by the browser rather than shown as text.
                            output = "<p><strong>BEFORE:</strong> " + decryptedItemText
                                    + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                            response.Write(output);
                            response.Flush();
                            if (!bPreviewOnly)
                            {
                                // A replaced heading over 252 characters is stored in the long
                                // strings table. At 252 or fewer it goes straight into the Heading
                                // column. Example: a 300-character result is stored as a long
                                // string, while a 252-character one is not.
                                if (strDecryptedText.Length > 252)
                                {
                                    // The old long string for this syllabus and event is removed
                                    // first, so Put below does not sit next to a stale copy. The
                                    // -1 and "" arguments fill key slots that event strings do not
                                    // use. Converting nEventID to text and back gives the same
                                    // integer.
                                    DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, selectedSyllabus, Convert.ToInt32(nEventID.ToString()), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                    // The long string is stored encoded with
                                    // ConvertCriticalCharsToHtmlHexCodes, the same encoding used
                                    // for the column value. If Put fails, the method stops and
                                    // returns the count so far, and the old long string has
                                    // already been deleted.
                                    if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.EVENTSTRINGS, selectedSyllabus, Convert.ToInt32(nEventID.ToString()), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                    {
                                        AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                        return nNumberOfTotalMatches;
                                    }
                                    // The column gets a reference instead of the text, built from
                                    // the same syllabus and event keys used for Put. Example:
                                    // syllabus 5, event 42 gives "~~file~~Syllabus5Event42.txt",
                                    // which the read path above resolves on the next search.
                                    strDecryptedText = "~~file~~Syllabus" + selectedSyllabus + "Event" + nEventID + ".txt";
                                }
                                // Only this event's Heading is changed, and its matching row is
                                // identified by EventID alone. The text is encoded before it is
                                // put into the SQL.
                                sql = "update Events set Heading = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where EventID = " + nEventID;
                                SubmitSQLExecuteNonQuery(sql, userHash);
                            }
                        }
                    }
                }
                // The reader is closed before the next pass opens a new one on the same query.
                eventsRdr.Close();
            }

            // Search TextContent
            if (sSearchTextContent.CompareTo("Yes") == 0)
            {
                // The body-text pass repeats the title pass step for step but reads and writes the
                // Text column.
                if (bPreviewOnly)
                {
                    output = "<p>Serf is searching textual content on the syllabus . . . ";
                }
                else
                {
                    output = "<p>Serf is searching and replacing textual content on the syllabus . . . ";
                }
                response.Write(output);
                response.Flush();
                sql = "Select * from Events where SyllabusID = " + selectedSyllabus + " order by Position";
                SqlDataReader eventsRdr = SubmitSqlExecuteReader(sql, true, userHash);
                if (eventsRdr == null)
                {
                    AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sql, "", userHash, responseBodyArrayList);
                    return nNumberOfTotalMatches;
                }
                while (eventsRdr.Read())
                {
                    nEventID = (int)(eventsRdr["EventID"]);
                    int nEventPosition = (int)(eventsRdr["Position"]);
                    eventType = (short)(eventsRdr["Type"]);
                    heading = (string)(eventsRdr["Heading"]);
                    if (heading != null)
                        heading = heading.Trim();
                    else
                        heading = "";
                    headingField = ConvertHtmlHexCodesToChars(heading, false);
                    text = (string)(eventsRdr["Text"]);
                    if (text != null)
                        text = text.Trim();
                    else
                        text = "";
                    textField = ConvertHtmlHexCodesToChars(text, false);

                    // Body text is searched only for event types 1, 3, 5, 6, 8, 9, 10, 11, 12, 21
                    // and 22, none of which appear in the title pass list.
                    if (eventType == 1
                        || eventType == 3
                        || eventType == 6
                        || eventType == 10
                        || eventType == 11
                        || eventType == 12
                        || eventType == 21
                        || eventType == 8
                        || eventType == 5
                        || eventType == 9
                        || eventType == 22)
                    {
                        decryptedItemText = "";
                        // Here the "~~file~~" check is on the decoded Text column. The result is
                        // resolved the same way as headings.
                        if (textField.StartsWith("~~file~~"))
                        {
                            decryptedItemText = GetSegmentsFromLongStringIntoString(textField.Substring(8), true, userHash, responseBodyArrayList);
                        }
                        else if (textField.CompareTo("") != 0)
                        {
                            decryptedItemText = ReplaceSerfSpecialCodesInText(textField, userHash, responseBodyArrayList);
                        }
                        if (decryptedItemText.IndexOf(sSearchFor) != -1)
                        {
                            nNumberOfTotalMatches += 1;
                            strDecryptedText = ReplaceSubstringInString(decryptedItemText, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                            output = "<p><strong>BEFORE:</strong> " + decryptedItemText
                                    + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                            response.Write(output);
                            response.Flush();
                            if (!bPreviewOnly)
                            {
                                // Body text uses the same 252-character limit as headings and the
                                // same event-keyed long string name, so a heading and text on one
                                // event would build identical reference names.
                                if (strDecryptedText.Length > 252)
                                {
                                    DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, selectedSyllabus, Convert.ToInt32(nEventID.ToString()), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                    if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.EVENTSTRINGS, selectedSyllabus, Convert.ToInt32(nEventID.ToString()), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                    {
                                        AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                        return nNumberOfTotalMatches;
                                    }
                                    strDecryptedText = "~~file~~Syllabus" + selectedSyllabus + "Event" + nEventID + ".txt";
                                }
                                // The replaced text, or its "~~file~~" reference, goes into Text
                                // for this EventID only, and Heading is not touched.
                                sql = "update Events set Text = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where EventID = " + nEventID;
                                SubmitSQLExecuteNonQuery(sql, userHash);
                            }
                        }
                    }
                }
                // After this close, the items pass opens its own reader on the same query.
                eventsRdr.Close();
            }

            // Search Items
            if (sSearchItems.CompareTo("Yes") == 0)
            {
                // Item events do not hold the text themselves. Their Text column holds the ID of
                // an item, and each position of that item has three text fields that are searched
                // in turn.
                if (bPreviewOnly)
                {
                    output = "<p>Serf is searching object-oriented interactive items on the syllabus . . . ";
                }
                else
                {
                    output = "<p>Serf is searching and replacing object-oriented interactive items on the syllabus . . . ";
                }
                response.Write(output);
                response.Flush();
                sql = "Select * from Events where SyllabusID = " + selectedSyllabus + " order by Position";
                SqlDataReader eventsRdr = SubmitSqlExecuteReader(sql, true, userHash);
                if (eventsRdr == null)
                {
                    AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sql, "", userHash, responseBodyArrayList);
                    return nNumberOfTotalMatches;
                }
                while (eventsRdr.Read())
                {
                    nEventID = (int)(eventsRdr["EventID"]);
                    int nEventPosition = (int)(eventsRdr["Position"]);
                    eventType = (short)(eventsRdr["Type"]);
                    heading = (string)(eventsRdr["Heading"]);
                    if (heading != null)
                        heading = heading.Trim();
                    else
                        heading = "";
                    headingField = ConvertHtmlHexCodesToChars(heading, false);
                    text = (string)(eventsRdr["Text"]);
                    if (text != null)
                        text = text.Trim();
                    else
                        text = "";
                    textField = ConvertHtmlHexCodesToChars(text, false);

                    // The item event types are the listed numbers plus the named item constants.
                    // An event of any other type is skipped in this pass.
                    if (eventType == 13
                        || eventType == 14
                        || eventType == 15
                        || eventType == 23
                        || eventType == 16
                        || eventType == 17
                        || eventType == 31
                        || eventType == 32
                        || eventType == 30
                        || eventType == 24
                        || eventType == 25
                        || eventType == 26
                        || eventType == 27
                        || eventType == c.ITEM_LEFT_SIDEBAR
                        || eventType == c.ITEM_RIGHT_SIDEBAR
                        || eventType == 33
                        || eventType == c.ITEM_DATABASE_VIEWER
                        || eventType == c.ITEM_SEARCH_FORM
                        || eventType == c.ITEM_LOGON_FORM
                        || eventType == c.ITEM_LOGOUT_FORM)
                    {
                        // Six parallel lists are filled by index for one item. Entry K of each
                        // list describes the same position of the item.
                        ArrayList itemListOfStringValue1 = new ArrayList();
                        ArrayList itemListOfText = new ArrayList();
                        ArrayList itemListOfPosition = new ArrayList();
                        ArrayList itemListOfRandomize = new ArrayList();
                        ArrayList itemListOfPromptIndex = new ArrayList();
                        ArrayList itemListOfJumpTo = new ArrayList();
                        // The event's decoded Text is used as the item ID. It is passed to
                        // collectItemEntriesIntoArrayLists as a string and turned into an int with
                        // Convert.ToInt32 only when a change is written back, so text that is not
                        // an integer fails only at that point.
                        string nItemID = textField;
                        // Fresh lists are created for each event, so entries from one item never
                        // mix with another's.
                        itemObj.collectItemEntriesIntoArrayLists(nItemID, itemListOfStringValue1, itemListOfText, itemListOfPosition, itemListOfRandomize, itemListOfPromptIndex, itemListOfJumpTo, userHash, responseBodyArrayList);
                        int K = 0;
                        decryptedItemText = "";
                        decryptedItemFeedback = "";
                        decryptedItemWrongback = "";
                        // The loop runs over the count of the first list, and index K is also used
                        // to read the text, position, prompt-index and jump-to lists, which are
                        // expected to have at least as many entries.
                        for (K = 0; K < itemListOfStringValue1.Count; K++)
                        {
                            decryptedItemText = (string)itemListOfText[K];
                            int positionOfItem = (int)itemListOfPosition[K];
                            serfField = "";
                            // Entry K of the text list is field 1 of this item position. It is
                            // resolved like an event field before it is searched.
                            if (decryptedItemText.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemText.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemText.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemText, userHash, responseBodyArrayList);
                            }
                            // Each of the three fields is tested on its own, so one item position
                            // can add up to 3 to the total.
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    // Item fields share the 252-character limit used for events.
                                    if (strDecryptedText.Length > 252)
                                    {
                                        // Item long strings are keyed by item ID, position and
                                        // field number: 1 for Text, 2 for Feedback and 3 for
                                        // Wrongback. This is the only place the field number
                                        // enters the key.
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        // Example: item 17, position 2, field 1 gives
                                        // "~~file~~TestItem17Position2Type1.txt", the same three
                                        // keys given to Put.
                                        strDecryptedText = "~~file~~TestItem" + nItemID + "Position" + positionOfItem + "Type1.txt";
                                    }
                                    // Only the item row at this ItemID and Position has its Text
                                    // changed.
                                    sql = "update Items set Text = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + Convert.ToInt32(nItemID) + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            // Field 2 comes from the prompt-index list and, when it matches, is
                            // written to the Feedback column with field number 2.
                            decryptedItemFeedback = (string)itemListOfPromptIndex[K];
                            serfField = "";
                            if (decryptedItemFeedback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemFeedback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemFeedback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemFeedback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 252)
                                    {
                                        // Same delete-then-put order as field 1, with field number
                                        // 2 in the key, so each field of a position has its own
                                        // long string.
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~TestItem" + nItemID + "Position" + positionOfItem + "Type2.txt";
                                    }
                                    // Feedback is updated only on the matching ItemID and
                                    // Position. Text and Wrongback on the same row are changed
                                    // only by their own steps.
                                    sql = "update Items set Feedback = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + Convert.ToInt32(nItemID) + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            // Field 3 comes from the jump-to list and, when it matches, is written
                            // to the Wrongback column with field number 3.
                            decryptedItemWrongback = (string)itemListOfJumpTo[K];
                            serfField = "";
                            if (decryptedItemWrongback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemWrongback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemWrongback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemWrongback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 252)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, Convert.ToInt32(nItemID), positionOfItem, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~TestItem" + nItemID + "Position" + positionOfItem + "Type3.txt";
                                    }
                                    // Wrongback is the last field for this position. The loop then
                                    // goes on to the next position of the item.
                                    sql = "update Items set Wrongback = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + Convert.ToInt32(nItemID) + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                        }
                    }
                }
                eventsRdr.Close();
            }

            // Search Modules
            if (sSearchModules.CompareTo("Yes") == 0)
            {
                if (bPreviewOnly)
                {
                    output = "<p>Serf is searching modules on the syllabus . . . ";
                }
                else
                {
                    output = "<p>Serf is searching and replacing modules on the syllabus . . . ";
                }
                response.Write(output);
                response.Flush();
                sql = "Select * from Events where SyllabusID = " + selectedSyllabus + " order by Position";
                SqlDataReader eventsRdr = SubmitSqlExecuteReader(sql, true, userHash);
                if (eventsRdr == null)
                {
                    AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sql, "", userHash, responseBodyArrayList);
                    return nNumberOfTotalMatches;
                }
                while (eventsRdr.Read())
                {
                    nEventID = (int)(eventsRdr["EventID"]);
                    int nEventPosition = (int)(eventsRdr["Position"]);
                    eventType = (short)(eventsRdr["Type"]);
                    heading = (string)(eventsRdr["Heading"]);
                    if (heading != null)
                        heading = heading.Trim();
                    else
                        heading = "";
                    headingField = ConvertHtmlHexCodesToChars(heading, false);
                    text = (string)(eventsRdr["Text"]);
                    if (text != null)
                        text = text.Trim();
                    else
                        text = "";
                    textField = ConvertHtmlHexCodesToChars(text, false);

                    // Module events of types 19, 20, 28 and 29 carry the module ID in their
                    // heading, not in their text as item events do.
                    if (eventType == 19
                        || eventType == 20
                        || eventType == 28
                        || eventType == 29)
                    {
                        // The decoded heading is used as the module ID and is turned into an int
                        // only when a change is written back.
                        string moduleID = headingField;
                        ArrayList moduleListOfForeward = new ArrayList();
                        ArrayList moduleListOfAfterward = new ArrayList();
                        ArrayList moduleListOfFailedLink = new ArrayList();
                        ArrayList moduleListOfPassedLink = new ArrayList();
                        ArrayList moduleListOfSection = new ArrayList();
                        ArrayList moduleListOfForewardIntroduction = new ArrayList();
                        ArrayList moduleListOfAfterwardSummary = new ArrayList();
                        ArrayList moduleListOfFailedLinkLabel = new ArrayList();
                        ArrayList moduleListOfPassedLinkLabel = new ArrayList();
                        ArrayList moduleListOfPool = new ArrayList();
                        ArrayList moduleListOfIndependencyStatus = new ArrayList();
                        ArrayList moduleListOfBornstart = new ArrayList();
                        ArrayList moduleListOfBornend = new ArrayList();
                        ArrayList moduleListOfNeedRuleStatus1 = new ArrayList();
                        ArrayList moduleListOfNeedMinimum1 = new ArrayList();
                        ArrayList moduleListOfNeedRuleStatus2 = new ArrayList();
                        ArrayList moduleListOfNeedMinimum2 = new ArrayList();
                        ArrayList moduleListOfJumpForPoints = new ArrayList();
                        ArrayList moduleListOfMinimumPoints = new ArrayList();
                        ArrayList moduleListOfNeedRuleStatus3 = new ArrayList();
                        ArrayList moduleListOfNeedCondition3 = new ArrayList();
                        ArrayList moduleListOfShowStatus = new ArrayList();
                        ArrayList moduleListOfShowCondition = new ArrayList();
                        ArrayList moduleListOfHideStatus = new ArrayList();
                        ArrayList moduleListOfHideCondition = new ArrayList();
                        ArrayList moduleListOfBorncondStatus = new ArrayList();
                        // Fills one list per module column, index by index, for this module. Only
                        // the section, pool, foreward, afterward, failed link and passed link
                        // lists are read below.
                        itemObj.collectExamEntriesIntoArrayLists(moduleID, moduleListOfSection, moduleListOfForewardIntroduction, moduleListOfAfterwardSummary, moduleListOfFailedLinkLabel, moduleListOfForeward, moduleListOfAfterward, moduleListOfPool, moduleListOfPassedLinkLabel, moduleListOfIndependencyStatus, moduleListOfBornstart, moduleListOfBornend, moduleListOfNeedRuleStatus1, moduleListOfNeedMinimum1, moduleListOfNeedRuleStatus2, moduleListOfNeedMinimum2, moduleListOfJumpForPoints, moduleListOfMinimumPoints, moduleListOfNeedRuleStatus3, moduleListOfNeedCondition3, moduleListOfShowStatus, moduleListOfShowCondition, moduleListOfFailedLink, moduleListOfPassedLink, moduleListOfHideStatus, moduleListOfHideCondition, moduleListOfBorncondStatus, userHash, responseBodyArrayList);
                        // Each index K is one section of the module, and its four text fields are
                        // searched in turn.
                        for (int K = 0; K < moduleListOfSection.Count; K++)
                        {
                            // Section index 0 is left out of pool collection. From index 1 on, the
                            // pool number is added to poolInExamList if it is not already there.
                            if (K > 0)
                            {
                                int nPoolInExam = (int)moduleListOfPool[K];
                                bool bPoolIsAlreadyInList = false;
                                // A linear scan checks for the pool. Example: if the list holds
                                // [4, 9] and the section's pool is 9, nothing is added, while pool
                                // 12 would be appended.
                                if (poolInExamList.Count > 0)
                                {
                                    for (int n = 0; n < poolInExamList.Count; n++)
                                    {
                                        int nPoolFromList = (int)poolInExamList[n];
                                        if (nPoolFromList == nPoolInExam)
                                            bPoolIsAlreadyInList = true;
                                    }
                                }
                                // Pools are collected across every module event in this pass, so a
                                // pool used by several modules is searched once in the pool walk
                                // after the reader closes.
                                if (!bPoolIsAlreadyInList)
                                    poolInExamList.Add(nPoolInExam);
                            }
                            // The section number, not the list index K, keys both the module long
                            // strings and the UPDATE, so it must match the Section column.
                            int moduleSectionNumber = (int)moduleListOfSection[K];
                            decryptedItemText = (string)moduleListOfForeward[K];
                            serfField = "";
                            if (decryptedItemText.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemText.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemText.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemText, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    // Module fields are moved to the long strings table above 96
                                    // characters, a lower limit than the 252 used for events and
                                    // items. Example: a 100-character Foreward is stored as a long
                                    // string.
                                    if (strDecryptedText.Length > 96)
                                    {
                                        // Module long strings are keyed by module ID, section
                                        // number and field number: 1 for Foreward, 2 for
                                        // Afterward, 3 for FailedLink and 4 for PassedLink.
                                        DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        // Example: module 8, section 3, field 1 gives
                                        // "~~file~~Exam8Section3Type1.txt", matching the keys
                                        // given to Put.
                                        strDecryptedText = "~~file~~Exam" + moduleID + "Section" + moduleSectionNumber + "Type1.txt";
                                    }
                                    // Only the Modules row at this ModuleID and Section has
                                    // Foreward changed.
                                    sql = "update Modules set Foreward = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ModuleID = " + Convert.ToInt32(moduleID) + " and Section = " + moduleSectionNumber;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            // Field 2 of the section is Afterward. It is resolved, searched and
                            // stored with field number 2 in the same way.
                            decryptedItemFeedback = (string)moduleListOfAfterward[K];
                            serfField = "";
                            if (decryptedItemFeedback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemFeedback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemFeedback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemFeedback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 96)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~Exam" + moduleID + "Section" + moduleSectionNumber + "Type2.txt";
                                    }
                                    sql = "update Modules set Afterward = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ModuleID = " + Convert.ToInt32(moduleID) + " and Section = " + moduleSectionNumber;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            // Field 3 is FailedLink and uses field number 3 for its long string
                            // and reference name.
                            decryptedItemWrongback = (string)moduleListOfFailedLink[K];
                            serfField = "";
                            if (decryptedItemWrongback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemWrongback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemWrongback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemWrongback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 96)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~Exam" + moduleID + "Section" + moduleSectionNumber + "Type3.txt";
                                    }
                                    sql = "update Modules set FailedLink = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ModuleID = " + Convert.ToInt32(moduleID) + " and Section = " + moduleSectionNumber;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            // Field 4 is PassedLink. The variable reused here only holds text, so
                            // sharing it with field 3 carries nothing over.
                            decryptedItemWrongback = (string)moduleListOfPassedLink[K];
                            serfField = "";
                            if (decryptedItemWrongback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemWrongback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemWrongback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemWrongback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 96)
                                    {
                                        // PassedLink's long string uses field number 4, so all
                                        // four fields of one section keep separate long strings.
                                        DeleteLongStringFromLongStringsTable(c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.MODULESTRINGS, Convert.ToInt32(moduleID), moduleSectionNumber, 4, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~Exam" + moduleID + "Section" + moduleSectionNumber + "Type4.txt";
                                    }
                                    sql = "update Modules set PassedLink = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ModuleID = " + Convert.ToInt32(moduleID) + " and Section = " + moduleSectionNumber;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                        }
                    }
                }
                // The reader is closed before the pool walk, which reads through its own collect
                // calls.
                eventsRdr.Close();

                // Runs only inside the modules pass, because poolInExamList is filled nowhere
                // else. Each distinct pool from sections after index 0 is expanded to its items.
                for (int n = 0; n < poolInExamList.Count; n++)
                {
                    int nPoolFromList = (int)poolInExamList[n];
                    ArrayList poolListOfStringValue1 = new ArrayList();
                    ArrayList poolListOfText = new ArrayList();
                    ArrayList poolListOfPosition = new ArrayList();
                    ArrayList poolListOfRandomize = new ArrayList();
                    // The first list is used as the set of item IDs in the pool, and its count
                    // bounds the loop below.
                    itemObj.collectPoolEntriesIntoArrayLists(nPoolFromList.ToString(), poolListOfStringValue1, poolListOfText, poolListOfPosition, poolListOfRandomize, userHash, responseBodyArrayList);
                    int K = 0;
                    // Each item in the pool is searched exactly like an item event. One item in
                    // two pools would be searched once per pool.
                    for (K = 0; K < poolListOfStringValue1.Count; K++)
                    {
                        ArrayList itemListOfStringValue1 = new ArrayList();
                        ArrayList itemListOfText = new ArrayList();
                        ArrayList itemListOfPosition = new ArrayList();
                        ArrayList itemListOfRandomize = new ArrayList();
                        ArrayList itemListOfPromptIndex = new ArrayList();
                        ArrayList itemListOfJumpTo = new ArrayList();
                        int nItemListItem = (int)poolListOfStringValue1[K];
                        // The item ID taken from the pool is already an int, so the writes below
                        // use it directly without Convert.ToInt32.
                        itemObj.collectItemEntriesIntoArrayLists(nItemListItem.ToString(), itemListOfStringValue1, itemListOfText, itemListOfPosition, itemListOfRandomize, itemListOfPromptIndex, itemListOfJumpTo, userHash, responseBodyArrayList);
                        int L = 0;
                        decryptedItemText = "";
                        decryptedItemFeedback = "";
                        decryptedItemWrongback = "";
                        // L indexes the item's positions. Its three fields go through the same
                        // resolve, search, report and write steps as the items pass, with the same
                        // 252-character limit and field numbers 1, 2 and 3.
                        for (L = 0; L < itemListOfStringValue1.Count; L++)
                        {
                            decryptedItemText = (string)itemListOfText[L];
                            int positionOfItem = (int)itemListOfPosition[L];
                            serfField = "";
                            if (decryptedItemText.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemText.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemText.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemText, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    // The long string key and reference name follow the items
                                    // pass. Example: pool item 17, position 2, field 1 gives
                                    // "~~file~~TestItem17Position2Type1.txt".
                                    if (strDecryptedText.Length > 252)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, nItemListItem, positionOfItem, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, nItemListItem, positionOfItem, 1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~TestItem" + nItemListItem + "Position" + positionOfItem + "Type1.txt";
                                    }
                                    // The Text update targets the pool item's ItemID and Position.
                                    sql = "update Items set Text = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + nItemListItem + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            decryptedItemFeedback = (string)itemListOfPromptIndex[L];
                            serfField = "";
                            if (decryptedItemFeedback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemFeedback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemFeedback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemFeedback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 252)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, nItemListItem, positionOfItem, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, nItemListItem, positionOfItem, 2, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~TestItem" + nItemListItem + "Position" + positionOfItem + "Type2.txt";
                                    }
                                    // Feedback field 2 of the pool item is updated on its ItemID
                                    // and Position only.
                                    sql = "update Items set Feedback = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + nItemListItem + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                            decryptedItemWrongback = (string)itemListOfJumpTo[L];
                            serfField = "";
                            if (decryptedItemWrongback.StartsWith("~~file~~"))
                            {
                                serfField = GetSegmentsFromLongStringIntoString(decryptedItemWrongback.Substring(8), true, userHash, responseBodyArrayList);
                            }
                            else if (decryptedItemWrongback.CompareTo("") != 0)
                            {
                                serfField = ReplaceSerfSpecialCodesInText(decryptedItemWrongback, userHash, responseBodyArrayList);
                            }
                            if (serfField.IndexOf(sSearchFor) != -1)
                            {
                                nNumberOfTotalMatches += 1;
                                strDecryptedText = ReplaceSubstringInString(serfField, sSearchFor, sReplacementWith, userHash, responseBodyArrayList);
                                output = "<p><strong>BEFORE:</strong> " + serfField
                                        + "<p><strong>AFTER:</strong> " + strDecryptedText + "<hr />";
                                response.Write(output);
                                response.Flush();
                                if (!bPreviewOnly)
                                {
                                    if (strDecryptedText.Length > 252)
                                    {
                                        DeleteLongStringFromLongStringsTable(c.ITEMSTRINGS, nItemListItem, positionOfItem, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);
                                        if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(strDecryptedText), c.ITEMSTRINGS, nItemListItem, positionOfItem, 3, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                                        {
                                            AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                            return nNumberOfTotalMatches;
                                        }
                                        strDecryptedText = "~~file~~TestItem" + nItemListItem + "Position" + positionOfItem + "Type3.txt";
                                    }
                                    // Wrongback field 3 of the pool item is updated last, and the
                                    // loop then moves to the next position, item, then pool.
                                    sql = "update Items set Wrongback = '" + ConvertCriticalCharsToHtmlHexCodes(strDecryptedText) + "' where ItemID = " + nItemListItem + " and Position = " + positionOfItem;
                                    SubmitSQLExecuteNonQuery(sql, userHash);
                                }
                            }
                        }
                    }
                }
            }
            // This is the count from all passes that ran. In preview mode it is the number of
            // fields that would change.
            return nNumberOfTotalMatches;
        }
    }
}
