/*
 * Rewrites old identifiers inside imported syllabus cells to their newly assigned values, and
 * renders the HTML forms for syllabus export, syllabus import, roster import and the drop/add
 * roster wizard. The two Convert methods walk a cell whose pieces are joined by the five-character
 * separator "~~|~~". They rewrite event or module references through parallel old/new ArrayLists
 * by way of TranslateOldValueIntoNewValue, then rejoin the pieces in their original order. The
 * display methods keep no state of their own: each appends markup in sequence to the caller's
 * responseBodyArrayList and reads display settings from userHash, so every Begin call must be
 * closed by its matching Conclude call in reverse order. Both roster forms hand the file input and
 * the import-parameter fields to displayImportRosterFields, which prefills them from
 * configuration, and both end with displayAsciiFtpReminder.
 */
using System;
using System.Web;
using System.Web.Mail;

using System.Drawing.Imaging;
using System.Drawing.Text;

using System.Data.SqlClient;
using System.Data.SqlTypes;


using System.Collections;
using System.Security.Cryptography;



using System.Xml.XPath;


namespace Serf
{
    public partial class ImportExport : Utility
    {

        /// <summary>
        /// Replaces each EventID reference in a separator-joined cell with the ID it received on
        /// import and leaves every other piece as it was. oldIDArrayList3 and newIDArrayList3 are
        /// parallel lists: the entry at index n of the old list maps to the entry at index n of the
        /// new list. Example: "EventID12~~|~~Text" is 18 characters long; with old ["12"] and new
        /// ["97"] it becomes "EventID97~~|~~Text". After the first piece the count is 9, and after
        /// the second it is 9 + 4 + 5 = 18, which ends the loop.
        /// </summary>
        public string ConvertEventIDsToNewlyImportedEventIDs(string sCell, ArrayList oldIDArrayList3, ArrayList newIDArrayList3)
        {
            // Holds the rebuilt cell. It starts empty so that the first piece is appended without
            // a leading separator.
            string rVal       = "";

            // Set only by the end-of-input test at the bottom of the loop body; nothing else
            // leaves the loop.
            bool processedAll = false;


            // Position of the piece requested from GetValueFromDoubleTildeComboValue. It starts at
            // 1, and the separator test below relies on 1 meaning the first piece.
            int i = 1;
            // Counts how many characters of sCell the pieces read so far, plus their separators,
            // have covered. Comparing this count with sCell.Length decides when to stop, so the
            // cell is never split up front.
            int charactersProcessed = 0;


            // The body runs at least once, so even an empty cell causes one piece request, and
            // whatever that returns is the result.
            while (!processedAll)
            {

                // The loop treats the returned text as the exact content between separators; the
                // character count only adds up if nothing is trimmed or added.
                string comboValue = GetValueFromDoubleTildeComboValue(
                                                                        sCell,
                                                                        i
                                                                     );
                // Counts the original piece before any rewrite, because the count measures
                // progress through sCell, not through rVal. A translated ID of a different length
                // must not shift it.
                charactersProcessed += comboValue.Length;

                // Lower-casing makes the prefix test case-insensitive, so "eventid", "EventID" and
                // "EVENTID" all match. The rebuilt piece always uses the "EventID" spelling.
                if (comboValue.ToLower().StartsWith("eventid"))
                {
                    // The "#bookmark" search is case-sensitive. When the marker is present, only
                    // the text between the prefix and the marker is treated as the ID.
                    int iBookmarkIndex = comboValue.IndexOf("#bookmark");
                    if (iBookmarkIndex != -1)
                    {
                        // 7 is the length of "EventID". For "EventID42#bookmark" the marker is at
                        // index 9, so Substring(7, 2) yields "42".
                        comboValue = "" + comboValue.Substring(7, iBookmarkIndex - 7);
                    }
                    else
                    {
                        // Without a marker, everything after the prefix is the ID: "EventID42"
                        // yields "42".
                        comboValue = "" + comboValue.Substring(7);
                    }


                    
                    // An ID with no entry in the old list comes back unchanged, as does any ID
                    // when either list is null or empty, so an unmapped reference keeps its old
                    // number.
                    comboValue = TranslateOldValueIntoNewValue(
                                                               comboValue,
                                                               oldIDArrayList3,
                                                               newIDArrayList3
                                                              );
                    // The prefix is rebuilt here rather than kept from the input, which is why the
                    // output casing is normalised.
                    comboValue = "EventID" + comboValue;

                    // Restores the marker stripped before translation, so "EventID42#bookmark"
                    // becomes "EventID97#bookmark" when 42 maps to 97.
                    if (iBookmarkIndex != -1)
                    {
                        comboValue += "#bookmark";
                    }
                }

                // A separator goes before every piece except the first, which restores the
                // original joins. The 5 added to the count is the length of "~~|~~" and covers the
                // separator that preceded this piece in sCell.
                if (i != 1)
                {
                    rVal += "~~|~~";
                    charactersProcessed += 5;
                }
                rVal += comboValue;

                // Uses <= rather than ==, so the loop also ends if the running count passes the
                // cell length.
                if (sCell.Length <= charactersProcessed)
                {
                    processedAll = true;
                }

                // Moves to the next piece position for the following pass.
                i++;
            } //end of while (!processedAll)

            // The result has the same number of pieces as the input, in the same order; only
            // EventID pieces can differ.
            return rVal;
        } //end of ConvertEventIDsToNewlyImportedEventIDs
        
        /// <summary>
        /// Rewrites module references of the form Module&lt;id&gt;.&lt;level&gt;.&lt;item&gt; in a
        /// separator-joined cell, using the same piece-walking and character-counting loop as
        /// ConvertEventIDsToNewlyImportedEventIDs. The module ID is translated through the second
        /// list pair; the level and item parts are both translated through the third pair, so they
        /// share one old-to-new mapping. Example: "Module5.12.30" with old2 ["5"] mapped to new2
        /// ["8"] and old3 ["12","30"] mapped to new3 ["40","41"] becomes "Module8.40.41".
        /// </summary>
        public string ConvertModuleIDsToNewlyImportedModuleIDs(     string sCell,
                                                                    ArrayList oldIDArrayList2, 
                                                                    ArrayList newIDArrayList2,
                                                                    ArrayList oldIDArrayList3,
                                                                    ArrayList newIDArrayList3
                                                              )
        {
            // Holds the rebuilt cell. It starts empty so the first piece goes in without a
            // separator.
            string rVal       = "";

            bool processedAll = false;


            // The piece position starts at 1; the separator test below depends on that.
            int i = 1;
            // Characters of sCell covered so far, counting pieces and separators. Reaching
            // sCell.Length ends the loop.
            int charactersProcessed = 0;


            // Runs at least once, so an empty cell still produces one piece request.
            while (!processedAll)
            {

                string comboValue = GetValueFromDoubleTildeComboValue(
                                                                        sCell,
                                                                        i
                                                                     );
                // Adds the original piece length, not the rewritten one, so translated IDs of a
                // different length do not disturb the stop test.
                charactersProcessed += comboValue.Length;

                // Case-insensitive test for the six-letter prefix "module". Any piece starting
                // with those letters is parsed as a module reference and rebuilt with the "Module"
                // spelling.
                if (comboValue.ToLower().StartsWith("module"))
                {
                    // Precondition: a matching piece must contain at least two periods after the
                    // prefix. With fewer, IndexOf returns -1, one of the Substring calls below
                    // gets a negative length, and ArgumentOutOfRangeException is thrown.
                    int periodIndex                     = comboValue.IndexOf(".");
                    // 6 is the length of "Module". For "Module5.12.30" the first period is at
                    // index 7, so Substring(6, 1) yields "5".
                    string moduleID                     = "" + comboValue.Substring(6, periodIndex - 6);
                    // The search starts one past the first period so that it finds the second one;
                    // for "Module5.12.30" that is index 10.
                    int otherPeriodIndex                = comboValue.IndexOf(".", periodIndex + 1);
                    // The level is the text between the two periods: Substring(8, 10 - 8) yields
                    // "12".
                    string level                        = "" + comboValue.Substring(periodIndex + 1, otherPeriodIndex - (periodIndex + 1) );
                    // Everything after the second period is the item ID, including any further
                    // periods, so "30.7" would be kept and translated as one value.
                    string canonicalItemID              = "" + comboValue.Substring(otherPeriodIndex + 1);


                    // Module IDs use their own list pair, separate from the one used for levels
                    // and items.
                    moduleID = TranslateOldValueIntoNewValue(
                                                               moduleID,
                                                               oldIDArrayList2,
                                                               newIDArrayList2
                                                            );


                    // The level goes through the same third pair that
                    // ConvertEventIDsToNewlyImportedEventIDs uses for event IDs.
                    level = TranslateOldValueIntoNewValue(
                                                               level,
                                                               oldIDArrayList3,
                                                               newIDArrayList3
                                                            );

                    
                    // The item ID also uses the third pair. A value that appears as both a level
                    // and an item therefore maps the same way in both places.
                    canonicalItemID = TranslateOldValueIntoNewValue(
                                                               canonicalItemID,
                                                               oldIDArrayList3,
                                                               newIDArrayList3
                                                            );
                

                    // Reassembles the three parts with periods. The prefix casing is normalised to
                    // "Module" whatever the input used.
                    comboValue = "Module" + moduleID + "." + level + "." + canonicalItemID;
                }

                // Adds a separator before every piece but the first; the 5 is the length of
                // "~~|~~".
                if (i != 1)
                {
                    rVal += "~~|~~";
                    charactersProcessed += 5;
                }
                rVal += comboValue;

                // Uses <= so that a running count past the cell length also ends the loop.
                if (sCell.Length <= charactersProcessed)
                {
                    processedAll = true;
                }

                // Advances to the next piece position.
                i++;
            } //end of while (!processedAll)

            // Same number and order of pieces as the input; only Module pieces can differ.
            return rVal;
        } //end of ConvertModuleIDsToNewlyImportedModuleIDs
        
        

        /// <summary>
        /// Appends sStringToAdd only when no element already compares equal to it. Returns true
        /// when the string was added and false when it was a duplicate. Equality uses
        /// String.CompareTo, a culture-sensitive comparison, unlike the ordinal Equals in
        /// TranslateOldValueIntoNewValue. Every element is cast to string, so the list must hold
        /// only strings; a null element throws NullReferenceException when its CompareTo is called.
        /// </summary>
        public bool AddStringToArrayListIfItIsNotInThereAlready(string sStringToAdd, ArrayList stringArrayList)
        {
            // Stays false for an empty list, so the first string offered to an empty list is
            // always added.
            bool sawItAlready = false;

            // The scan does not stop at the first match; it checks every element on every call.
            // Building a list of n distinct strings this way costs about n*n/2 comparisons in
            // total.
            for (int i = 0; i < stringArrayList.Count; i++)
            {
                string tempString = (string)stringArrayList[i];
                // A CompareTo result of 0 means equal under the current culture.
                if (tempString.CompareTo(sStringToAdd) == 0)
                {
                    sawItAlready = true;
                }
            }

            // The string is added at the end only when no duplicate was seen, so the list keeps
            // its insertion order.
            if (!sawItAlready)
            {
                stringArrayList.Add(sStringToAdd);
                return true;
            }

            return false;

        } //end of AddStringToArrayListIfItIsNotInThereAlready

        /// <summary>
        /// Treats the two lists as parallel: it finds sKeyString in oldStringArrayList and returns
        /// the element at the same index of newStringArrayList. Returns the empty string when the
        /// key is absent, unlike TranslateOldValueIntoNewValue, which returns its input; a caller
        /// cannot tell a missing key from a key mapped to "". Only the first match counts, so a
        /// repeated key later in the old list is never reached.
        /// </summary>
        public string RetrieveCorrespondingValueFromArrayListPair(string sKeyString, ArrayList oldStringArrayList, ArrayList newStringArrayList)
        {

            // Empty default, returned when nothing matches or when the old list is empty.
            string rVal = "";
            
            string tempString = "";    
            // newStringArrayList must be at least as long as the matched index plus one, or the
            // lookup below throws ArgumentOutOfRangeException.
            for (int i = 0; i < oldStringArrayList.Count; i++)
            {
                tempString = (string)oldStringArrayList[i];
                // Culture-sensitive equality by way of CompareTo; a null element in the old list
                // throws NullReferenceException here.
                if (tempString.CompareTo(sKeyString) == 0)
                {
                    // The value is cast to string, so the new list must hold strings at matched
                    // positions.
                    rVal = (string)newStringArrayList[i];
                    return rVal;
                }
            } //end of for (int i = 0; i < oldStringArrayList.Count; i++)
            
            return rVal;
        } //end of RetrieveCorrespondingValueFromArrayListPair



        /// <summary>
        /// Maps sOldValue through the parallel old/new lists and returns the mapped value, or
        /// sOldValue itself when no mapping applies. Both Convert methods call it for every ID
        /// part. Example with old ["12","30"] and new ["97","41"]: "30" returns "41", and "5"
        /// returns "5" unchanged.
        /// </summary>
        public string TranslateOldValueIntoNewValue(string sOldValue, ArrayList oldArrayList, ArrayList newArrayList)
        {
            // Starts as the input, so every early exit returns the value untranslated.
            string rVal = sOldValue;

            // A null or empty old list means there is no mapping, and the value passes through
            // without an exception. Callers can therefore turn translation off for a pair by
            // passing null or an empty list.
            if (oldArrayList == null || oldArrayList.Count == 0)
            {
                return rVal;
            }

            // The same rule applies to the new list: with nothing to map to, the value is returned
            // as is.
            if (newArrayList == null || newArrayList.Count == 0)
            {
                return rVal;
            }

            bool translationIsDone = false;
            // Walks the old list in order; the return inside the loop ends the search at the first
            // match, so earlier duplicates win.
            for (int i = 0; !translationIsDone && i < oldArrayList.Count; i++)
            {
                string oldString = (String)oldArrayList[i];
                // Equals is ordinal and case-sensitive: "12" does not match "012" or " 12". A null
                // entry in the old list throws NullReferenceException here.
                if (oldString.Equals(rVal))
                {
                    // Reads the same index from the new list, which must be at least that long or
                    // ArgumentOutOfRangeException is thrown.
                    rVal = (String)newArrayList[i];

                    return rVal;
                }
            } //end of for an ID lookup

            // Reached only when no old entry matched, so the original value is returned.
            return rVal;
        } //end of TranslateOldValueIntoNewValue


        /// <summary>
        /// Appends the syllabus export form to responseBodyArrayList: a heading, a syllabus
        /// drop-down, five lines of explanatory text and an Export button. The form posts to
        /// Default.aspx?exportSyllabus under c.sMyIPAddress. Output order matters, because each
        /// helper appends directly after the previous one and the Conclude calls close the frame
        /// and form in reverse order.
        /// </summary>
        public void displayExportSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            string sCellPadding = (string)userHash["ColCellPadding"];
            if ( (sCellPadding != null) && (sCellPadding.CompareTo("") != 0) )
            {              
                int iCellPadding = Convert.ToInt32(sCellPadding);            
            }

            // Reassigned before its only use below; null is just the starting value.
            string screenMessage = null;
    
            // A plain form is enough because this form has no file input; the import forms below
            // use BeginHtmlMultipartForm instead.
            BeginHtmlForm(
                          "post",
                          true,
                          c.sMyIPAddress + "/Default.aspx?exportSyllabus",
                          responseBodyArrayList
                         );               
            // The heading goes inside the form but before the field frame, so it sits above the
            // framed content.
            AppendHtmlHeading("Export a Syllabus", true, false, 2, userHash, responseBodyArrayList);
            // Opens the frame that wraps everything up to ConcludeHtmlGenericFieldFrame near the
            // end of this method.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The text passes through AppendHtmlText unchanged here; editing it changes only what
            // the user reads.
            screenMessage        = "Pull down the menu to select the Syllabus you want to export.";
            AppendHtmlText(
                           "",
                           c.SCREENTEXTCOLOR,
                           userHash,
                           screenMessage,
                           true,
                           responseBodyArrayList
                          );
    

            // The arguments name the Syllabi table with its SyllabusID and Title columns, and
            // SyllabusID as the field name, so the selected syllabus is posted under SyllabusID.
            AppendHtmlDropdownMenuFedFromTable(
                                                    "SyllabusID",
                                                    1,
                                                    "Syllabi",
                                                    "",
                                                    "",
                                                    "SyllabusID",
                                                    "",
                                                    "",
                                                    "Title",
                                                    "",
                                                    "",
                                                    "",
                                                    "",
                                                    "",
                                                    "",
                                                    "",
                                                    "",
                                                    60,
                                                    userHash,
                                                    responseBodyArrayList
                                              );

    
            // The instructions are split across five consecutive AppendHtmlText calls, one line
            // per call; rewording one line means editing that call alone.
            AppendHtmlText(
                            "",
                            c.SCREENTEXTCOLOR,
                            userHash, 
                            "When you click the Export button, Serf will send the syllabus",
                            true,
                            responseBodyArrayList
                          );
            // Continues the sentence begun by the previous call.
            AppendHtmlText(
                            "",
                            c.SCREENTEXTCOLOR,
                            userHash, 
                            "to you in a Serf Syllabus Format (SSF) file.  Your browser will",
                            true,
                            responseBodyArrayList
                          );
            // Third of the five instruction lines.
            AppendHtmlText(
                            "",
                            c.SCREENTEXTCOLOR,
                            userHash, 
                            "give you options for saving this file, which is downloaded as plain text.",
                            true,
                            responseBodyArrayList
                          );
            // Fourth line, which begins the note about editing the exported file.
            AppendHtmlText(
                            "",
                            c.SCREENTEXTCOLOR,
                            userHash, 
                            "If you modify the file, make sure you follow the Serf Syllabus",
                            true,
                            responseBodyArrayList
                          );
            // Final instruction line, completing the sentence from the previous call.
            AppendHtmlText(
                            "",
                            c.SCREENTEXTCOLOR,
                            userHash, 
                            "Format (SSF) standard, which is described in the Serf manual.",
                            true,
                            responseBodyArrayList
                          );
            // The submit button is appended inside both the frame and the form, so clicking it
            // posts the selected SyllabusID.
            AppendHtmlSubmitButton(
                                "Export",
                                false,
                                responseBodyArrayList
                              );

            
            // The frame is closed before the form, the reverse of the order in which they were
            // opened.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Closes the form opened by BeginHtmlForm above.
            ConcludeHtmlForm(true, responseBodyArrayList);

            // Appended after the form is closed, so the options rendered here lie outside the
            // posted form and are not submitted with it.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


        } //end of displayExportSyllabusForm   

        /// <summary>
        /// Appends the syllabus import form: an owner drop-down, a Title field, a file input named
        /// ImportFrom, a three-way UseExistingPools choice and an Import button. The form posts to
        /// Default.aspx?importSyllabus. Unlike the export form it is multipart, because it uploads
        /// a file.
        /// </summary>
        public void displayImportSyllabusForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {          
            // Reused for each line of explanatory text below.
            string screenMessage = "";

            // Background colour for the coloured frames and the option table. It is read once and
            // passed through as it stands, including null when the key is missing.
            string fillColor1    = (string)userHash["FillColor1"];        

            // Optional padding setting for the option table.
            string sCellPadding = (string)userHash["ColCellPadding"];
            // Defaults to 0 when the setting is absent or empty.
            int iCellPadding = 0;
            if ( (sCellPadding != null) && (sCellPadding.CompareTo("") != 0) )
            {              
                // Convert.ToInt32 throws FormatException for non-numeric text, so a malformed
                // ColCellPadding stops the form from rendering.
                iCellPadding = Convert.ToInt32(sCellPadding);            
            }

            // Multipart encoding is required because browsers send a file input's contents only
            // when the form encoding is multipart/form-data.
            BeginHtmlMultipartForm(
                                    "post",
                                    true,
                                    c.sMyIPAddress + "/Default.aspx?importSyllabus",
                                    userHash,
                                    responseBodyArrayList
                                  );

            // The heading sits inside the form, ahead of the frame opened on the next line.
            AppendHtmlHeading("Import a Syllabus", true, false, 2, userHash, responseBodyArrayList);
            // This frame stays open until ConcludeHtmlGenericFieldFrame near the end of the
            // method.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The prompt for the owner drop-down is split over two AppendHtmlText calls.
            screenMessage        = "Pull down the menu to choose the user name that will own";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of the owner prompt.
            screenMessage        = "the syllabus you are about to import.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // The arguments name the Users table filtered by "UserType < 4" and build each label
            // from LastName, FirstName and SerfName with ", " and "--" between them. The chosen
            // user is posted under OwnerID.
            AppendHtmlDropdownMenuFedFromTable(
                                    "OwnerID",
                                    1,
                                    "Users",
                                    " ",
                                    "0",
                                    "UserID",
                                    "UserType < 4",
                                    "",
                                    "LastName",
                                    ", ",
                                    "FirstName",
                                    "--",
                                    "SerfName",
                                    "",
                                    "",
                                    "",
                                    "",
                                    60,
                                    userHash,
                                    responseBodyArrayList
                              );
      
            // The title prompt is also split over two text calls.
            screenMessage        = "Enter the title that you want the newly imported";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of the title prompt.
            screenMessage        = "syllabus to have after you import it";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // A coloured frame sets the Title input apart from the surrounding text; it is closed
            // right after the field.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as Title. Passing null as its value leaves the field empty rather than
            // prefilled.
            AppendHtmlField(
                              "Title",
                              1,
                              "Title",
                              null,
                              40,
                              80,
                              true,
                              responseBodyArrayList
                           );
            // Closes the coloured frame around the Title field.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Three text lines explain the file input that follows.
            screenMessage        = "Serf will import the syllabus from a file residing on your computer.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the file-input instructions.
            screenMessage        = "Please type the file's complete drive/path/filename into the box below,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the file-input instructions.
            screenMessage        = "or click the Browse button to get your computer to help you find the file.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // Second coloured frame, this one wrapping the file input.
            BeginHtmlColoredFieldFrame(true,"", 7, fillColor1, userHash, responseBodyArrayList);
            // Raw markup for a file input named ImportFrom. Browsers do not let a page preset a
            // file input's value, so it starts empty and the user must pick the file.
            string htmlLine = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
            // The markup goes through AppendHtmlText, which passes it into the page as it stands.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   htmlLine,
                                   true,
                                   responseBodyArrayList
                                  );
            // Closes the coloured frame around the file input.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Four lines describe the choice offered by the radio buttons below.
            screenMessage        = "You can make the new course use the same physical exams, modules,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the radio-group explanation.
            screenMessage        = "and pools as the syllabus you are importing, or you can make Serf";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Third line of the radio-group explanation.
            screenMessage        = "create new instances of any imported exams, modules, and pools,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the radio-group explanation.
            screenMessage        = "if you want the instructor to own them and be able to edit them.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );



            // Table that holds the UseExistingPools radio buttons, padded by iCellPadding and
            // coloured with fillColor1.
            BeginHtmlSizedTable(
                                true,
                                1,
                                0,
                                iCellPadding,
                                0,
                                "",
                                fillColor1,
                                "",
                                responseBodyArrayList
                               );

            // Each option gets its own row, so the three buttons stack vertically.
            BeginHtmlTableRow(responseBodyArrayList);
            // The two numeric arguments are the same for each of the three option cells, so all
            // three render alike.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                2,       
                                1,
                                "",
                                null
                              );
            // All three buttons share the name UseExistingPools, so exactly one value is posted:
            // "Yes", "No" or "3". "Yes" is preselected, so the field is posted even if the user
            // changes nothing.
            AppendHtmlRadioButton(
                                    "UseExistingPools",
                                    "Yes",       
                                    true,
                                    "Use the Same Physical Exams, Modules, and Pools",
                                    responseBodyArrayList
                                  );
            // Closes the first option's cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);


            // Second option row.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(
                                responseBodyArrayList,    
                                2,
                                1,
                                "",
                                null
                              );
            // Posts "No" when chosen.
            AppendHtmlRadioButton(
                                    "UseExistingPools",
                                    "No",       
                                    false,
                                    "Create New Instances of Exams, Modules, and Pools",
                                    responseBodyArrayList
                                  );
            // Closes the second option's cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Third option row.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(
                                responseBodyArrayList,    
                                2,
                                1,
                                "",
                                null
                              );
            // Posts the value "3", not a yes/no word, so whatever handles the posted form must
            // compare against "3".
            AppendHtmlRadioButton(
                                    "UseExistingPools",
                                    "3",       
                                    false,
                                    "Create New Exams Using the Same Physical Pools",
                                    responseBodyArrayList
                                 );
            // Closes the third option's cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Closes the radio table before the break and the closing text.
            ConcludeHtmlTable(responseBodyArrayList, true);


            // Adds space between the radio table and the warning text.
            AppendHtmlBreak(responseBodyArrayList);

            // Two lines explain that an import always creates a new syllabus.
            screenMessage        = "Please understand that importing a syllabus creates";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of that warning.
            screenMessage        = "a new syllabus; it does not replace any existing syllabus.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Final prompt before the Import button.
            screenMessage        = "Click the Import button to import the new syllabus.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );


 
            // The Import button submits the whole multipart form, uploaded file included.
            AppendHtmlSubmitButton(
                                    "Import",
                                    false,
                                    responseBodyArrayList
                                  );

            
            // Closes the frame, then the form, the reverse of the order in which they were opened.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Closes the multipart form opened at the start of the method.
            ConcludeHtmlForm(true, responseBodyArrayList);

            // Appended after the form closes, so these options are not part of the upload.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        } //end of displayImportSyllabusForm   

        /// <summary>
        /// Appends a two-line note about transferring files in ASCII mode. It is called by both
        /// roster forms after their Import button, so the note appears inside their frames. The
        /// note contains &lt;i&gt; markup, which AppendHtmlText passes into the page as it stands.
        /// </summary>
        public void displayAsciiFtpReminder(Hashtable userHash, ArrayList responseBodyArrayList)
        {          
            // Reused for each of the two lines.
            string screenMessage = "";
            
            // First half of the note; the italic tag is part of the text.
            screenMessage        = "<i>Note</i>: If you're importing from a local file that you FTP'd from another server,";
            // Appended at whatever point in the response the caller has reached; the method opens
            // and closes no frame of its own.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of the note.
            screenMessage        = "make sure you used the ASCII instead of Binary mode when you transferred the file.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

        } //end of displayAsciiFtpReminder   


        /// <summary>
        /// Appends the roster import form: an owner drop-down, a Title field, the shared file input
        /// and parsing fields from displayImportRosterFields, a link to the drop/add wizard, an
        /// Import button and the ASCII reminder. The form posts to Default.aspx?importRoster and is
        /// multipart for the file upload.
        /// </summary>
        public void displayImportRosterForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {        
            // Background colour for the Title frame, passed as it stands even when null.
            string fillColor1    = (string)userHash["FillColor1"];        

            // Multipart encoding is needed because displayImportRosterFields adds a file input
            // inside this form.
            BeginHtmlMultipartForm(
                                    "post",
                                    true,
                                    c.sMyIPAddress + "/Default.aspx?importRoster",
                                    userHash,
                                    responseBodyArrayList
                                  );

            // The heading sits inside the form, above the frame opened next.
            AppendHtmlHeading("Import a Roster", true, false, 2, userHash, responseBodyArrayList);
            // This frame wraps all the content until ConcludeHtmlGenericFieldFrame near the end.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // Six lines explain where the import parameters come from and ask for an owner.
            string screenMessage        = "To create a roster, Serf needs to know the format of the data to be";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the introductory text.
            screenMessage        = "imported.  Your Serf system staff can preset the data import parameters";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Third line, which names the configuration file that presets the parameters.
            screenMessage        = "in your institution's Serf.config file. Any preset parameters";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Fourth line, which leads into the owner prompt.
            screenMessage        = "will appear in the form below.  Please begin by pulling";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Fifth line, continuing the owner prompt.
            screenMessage        = "down the menu to choose the user name that will own";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the owner prompt.
            screenMessage        = "the roster you are about to import.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // Same owner drop-down as the syllabus import form: Users filtered by "UserType < 4",
            // posted as OwnerID.
            AppendHtmlDropdownMenuFedFromTable(
                                    "OwnerID",
                                    1,
                                    "Users",
                                    " ",
                                    "0",
                                    "UserID",
                                    "UserType < 4",
                                    "",
                                    "LastName",
                                    ", ",
                                    "FirstName",
                                    "--",
                                    "SerfName",
                                    "",
                                    "",
                                    "",
                                    "",
                                    60,
                                    userHash,
                                    responseBodyArrayList
                              );
      
            // One-line prompt for the roster title.
            screenMessage        = "Enter the title that you want the imported roster to have.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // A coloured frame wraps the Title input alone.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as Title and starts empty because its value is null.
            AppendHtmlField(
                              "Title",
                              1,
                              "Title",
                              null,
                              40,
                              80,
                              true,
                              responseBodyArrayList
                           );
            // Closes the frame around the Title field.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // The file instructions come before displayImportRosterFields because that method
            // emits the file input first.
            screenMessage        = "Serf will import the roster from a file residing on your computer.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the file instructions.
            screenMessage        = "Please type the file's complete drive/path/filename into the box below,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the file instructions.
            screenMessage        = "or click the Browse button to get your computer to help you find the file.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );


            // This call emits the ImportFrom file input and all the parsing fields, which is why
            // this form, unlike the syllabus import form, writes no file input itself.
            displayImportRosterFields(userHash, responseBodyArrayList);

            // Two lines point users who want to update an existing roster to the wizard.
            screenMessage        = "Please understand that importing a roster creates a new roster;";
            // First half of the pointer text.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // The link is built from c.sMyIPAddress so that it points to the same server as the
            // form's own action.
            screenMessage        = "if you want to update an existing roster, use the <a href=\"" 
                                 + c.sMyIPAddress 
                                 + "/Default.aspx?DropAddWizard\">Drop/Add wizard</a>.";
            // The anchor tag passes through AppendHtmlText as part of the text.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Final prompt before the Import button.
            screenMessage        = "Click the Import button to import the new roster.";
            // Appended just before the button.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // Submits the owner, title, uploaded file and every parsing field together.
            AppendHtmlSubmitButton(
                                    "Import",
                                    false,
                                    responseBodyArrayList
                                  );

            // The reminder is appended after the button but still inside the frame and form.
            displayAsciiFtpReminder(userHash, responseBodyArrayList);

            
            // Closes the frame, then the form, in reverse of the order they were opened.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Closes the multipart form.
            ConcludeHtmlForm(true, responseBodyArrayList);

            // Appended after the form, so these options are not posted with the roster.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);

        } //end of displayImportRosterForm


        /// <summary>
        /// Appends the drop/add wizard form: a roster picker, the shared file input and parsing
        /// fields, an Import button and the ASCII reminder. The form posts to
        /// Default.aspx?dropAddWizard. It asks for no owner or title, because it updates the chosen
        /// roster instead of creating one.
        /// </summary>
        public void displayDropAddWizardForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Optional padding for the roster picker table.
            string sCellPadding = (string)userHash["ColCellPadding"];
            // Defaults to 0 when the setting is missing or empty.
            int iCellPadding = 0;
            if ( (sCellPadding != null) && (sCellPadding.CompareTo("") != 0) )
            {              
                // Non-numeric text makes Convert.ToInt32 throw FormatException, and the form does
                // not render.
                iCellPadding = Convert.ToInt32(sCellPadding);            
            }

            // Background colour for the roster picker table.
            string fillColor1    = (string)userHash["FillColor1"];        

            // Multipart because displayImportRosterFields adds a file input to this form.
            BeginHtmlMultipartForm(
                                    "post",
                                    true,
                                    c.sMyIPAddress + "/Default.aspx?dropAddWizard",
                                    userHash,
                                    responseBodyArrayList
                                  );

            // The heading goes inside the form, before the frame.
            AppendHtmlHeading("Drop/Add Wizard", true, false, 2, userHash, responseBodyArrayList);
            // This frame stays open until ConcludeHtmlGenericFieldFrame near the end.
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // Six lines describe what the wizard does and where its parameters come from.
            string screenMessage        = "The drop/add wizard updates a roster by comparing an imported roster";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the wizard description.
            screenMessage        = "to the current roster.  The wizard adds unenrolled students and";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Third line, which explains the drop step.
            screenMessage        = "drops students not listed on the imported roster.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Fourth line, which introduces the preset parameters.
            screenMessage        = "The wizard will import the roster according to your Serf system's";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Fifth line of the description.
            screenMessage        = "preset roster import parameters, which will appear in the form below.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // The leading <br> in the text adds a line break before the picker prompt.
            screenMessage        = "<br>Use the menu to select the roster you want to update.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );



            // A one-row table frames the roster picker, using iCellPadding and fillColor1.
            BeginHtmlSizedTable(
                                true,
                                1,
                                0,
                                iCellPadding,
                                0,
                                "",
                                fillColor1,
                                "",
                                responseBodyArrayList
                               );
            
            // Single row holding the label and the drop-down together.
            BeginHtmlTableRow(responseBodyArrayList);
            // The label and the picker share this one cell.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                2,
                                2,
                                "",
                                null
                              );

            // Passes false instead of true as the fifth argument, unlike the other text calls, so
            // the label is appended next to the drop-down that follows.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   "Roster",
                                   false,
                                   responseBodyArrayList
                                  );

            // The arguments name the RosterIndex table with its RosterID and Title columns; the
            // selected roster is posted as RosterID.
            AppendHtmlDropdownMenuFedFromTable(
                                    "RosterID",
                                    1,
                                    "RosterIndex",
                                    "",
                                    "",
                                    "RosterID",
                                    "",
                                    "",
                                    "Title",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    "",
                                    60,
                                    userHash,
                                    responseBodyArrayList
                              );
      
            // Closes the cell, row and table in reverse order of opening.
            ConcludeHtmlTableCell(responseBodyArrayList);
            // Closes the only row of the picker table.
            ConcludeHtmlTableRow(responseBodyArrayList);
            // Closes the picker table before the file instructions.
            ConcludeHtmlTable(responseBodyArrayList, true);

            // Three lines describe the file input that displayImportRosterFields adds next.
            screenMessage        = "Serf will import the updated roster from a file residing on your computer.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the file instructions.
            screenMessage        = "Please type the file's complete drive/path/filename into the box below,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the file instructions.
            screenMessage        = "or click the Browse button to get your computer to help you find the file.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // Adds the ImportFrom file input and the same parsing fields used by the roster import
            // form, so both forms post identically named parameters.
            displayImportRosterFields(userHash, responseBodyArrayList);

            // Final prompt before the button.
            screenMessage        = "Click the Import button to import the new roster.";
            // Appended just before the Import button.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );


 
            // Submits RosterID, the uploaded file and the parsing fields.
            AppendHtmlSubmitButton(
                                    "Import",
                                    false,
                                    responseBodyArrayList
                                  );

            // The reminder appears after the button, inside the frame and form.
            displayAsciiFtpReminder(userHash, responseBodyArrayList);

            
            // Closes the frame, then the form.
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // Closes the multipart form.
            ConcludeHtmlForm(true, responseBodyArrayList);

            // Appended after the form, so these options are not posted.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);


        } //end of displayDropAddWizardForm

        /// <summary>
        /// Appends the file input and the editable roster-parsing parameters shared by the roster
        /// import and drop/add forms, prefilled from configuration. It emits no form tags, so it
        /// must be called inside an open multipart form for the upload to work. After LineFeedBegin
        /// it renders three element blocks (first name, last name, ticket) of seven fields each, 21
        /// in all, then a RemoveHyphens radio pair. Each field is named after its configuration key
        /// minus the "Roster" prefix: for example, RosterFirstNameArrivalOrder prefills
        /// FirstNameArrivalOrder.
        /// </summary>
        public void displayImportRosterFields(Hashtable userHash, ArrayList responseBodyArrayList)
        {

            // A fresh hash on every call, so values cannot carry over between renders.
            Hashtable rosterParametersHash            = new Hashtable();        
            // Fills the hash from configuration before any field is built; every lookup below
            // depends on this call.
            readConfigFileIntoHash(
                                   rosterParametersHash,
                                   userHash,
                                   responseBodyArrayList
                                  );

            // Each setting missing from configuration defaults to the string "0", so every field,
            // Breaker and Terminator included, is prefilled with 0 rather than left blank.
            string rosterBeginLinesToFeed             = (string)rosterParametersHash["RosterBeginLinesToFeed"];
            if (rosterBeginLinesToFeed == null) rosterBeginLinesToFeed             = "0";
            // The first-name settings follow, each with the same null-to-"0" default.
            string rosterFirstNameArrivalOrder        = (string)rosterParametersHash["RosterFirstNameArrivalOrder"];
            if (rosterFirstNameArrivalOrder == null) rosterFirstNameArrivalOrder   = "0"; 
            string rosterFirstNameStartColumn         = (string)rosterParametersHash["RosterFirstNameStartColumn"];
            if (rosterFirstNameStartColumn == null) rosterFirstNameStartColumn     = "0";
            string rosterFirstNameEndColumn           = (string)rosterParametersHash["RosterFirstNameEndColumn"];
            if (rosterFirstNameEndColumn == null) rosterFirstNameEndColumn         = "0";      
            string rosterFirstNameFieldNumber         = (string)rosterParametersHash["RosterFirstNameFieldNumber"];
            if (rosterFirstNameFieldNumber == null) rosterFirstNameFieldNumber     = "0";
            string rosterFirstNameBreaker             = (string)rosterParametersHash["RosterFirstNameBreaker"];
            if (rosterFirstNameBreaker == null) rosterFirstNameBreaker             = "0";
            string rosterFirstNameTerminator          = (string)rosterParametersHash["RosterFirstNameTerminator"];
            if (rosterFirstNameTerminator == null) rosterFirstNameTerminator       = "0";
            string rosterFirstNameLinesToFeed         = (string)rosterParametersHash["RosterFirstNameLinesToFeed"];
            if (rosterFirstNameLinesToFeed == null) rosterFirstNameLinesToFeed     = "0";              
            // The last-name settings use the same seven keys with LastName in place of FirstName.
            string rosterLastNameArrivalOrder         = (string)rosterParametersHash["RosterLastNameArrivalOrder"];
            if (rosterLastNameArrivalOrder == null) rosterLastNameArrivalOrder     = "0";
            string rosterLastNameStartColumn          = (string)rosterParametersHash["RosterLastNameStartColumn"];
            if (rosterLastNameStartColumn == null) rosterLastNameStartColumn       = "0";
            string rosterLastNameEndColumn            = (string)rosterParametersHash["RosterLastNameEndColumn"];
            if (rosterLastNameEndColumn == null) rosterLastNameEndColumn           = "0";
            string rosterLastNameFieldNumber          = (string)rosterParametersHash["RosterLastNameFieldNumber"];
            if (rosterLastNameFieldNumber == null) rosterLastNameFieldNumber       = "0";
            string rosterLastNameBreaker              = (string)rosterParametersHash["RosterLastNameBreaker"];
            if (rosterLastNameBreaker == null) rosterLastNameBreaker               = "0";
            string rosterLastNameTerminator           = (string)rosterParametersHash["RosterLastNameTerminator"];
            if (rosterLastNameTerminator == null) rosterLastNameTerminator         = "0";
            string rosterLastNameLinesToFeed          = (string)rosterParametersHash["RosterLastNameLinesToFeed"];
            if (rosterLastNameLinesToFeed == null) rosterLastNameLinesToFeed       = "0";                    
            // The ticket settings use the same seven keys with Ticket in place of FirstName.
            string rosterTicketArrivalOrder           = (string)rosterParametersHash["RosterTicketArrivalOrder"];
            if (rosterTicketArrivalOrder == null) rosterTicketArrivalOrder         = "0";
            string rosterTicketStartColumn            = (string)rosterParametersHash["RosterTicketStartColumn"];
            if (rosterTicketStartColumn == null) rosterTicketStartColumn           = "0";
            string rosterTicketEndColumn              = (string)rosterParametersHash["RosterTicketEndColumn"];
            if (rosterTicketEndColumn == null) rosterTicketEndColumn               = "0";
            string rosterTicketFieldNumber            = (string)rosterParametersHash["RosterTicketFieldNumber"];
            if (rosterTicketFieldNumber == null) rosterTicketFieldNumber           = "0";
            string rosterTicketBreaker                = (string)rosterParametersHash["RosterTicketBreaker"];
            if (rosterTicketBreaker == null) rosterTicketBreaker                   = "0";
            string rosterTicketTerminator             = (string)rosterParametersHash["RosterTicketTerminator"];
            if (rosterTicketTerminator == null) rosterTicketTerminator             = "0";
            string rosterTicketLinesToFeed            = (string)rosterParametersHash["RosterTicketLinesToFeed"];
            if (rosterTicketLinesToFeed == null) rosterTicketLinesToFeed           = "0";
            string rosterTicketHyphenRemover          = (string)rosterParametersHash["RosterTicketHyphenRemover"];


            // Background colour shared by every coloured frame and the hyphen table in this
            // method.
            string fillColor1                         = (string)userHash["FillColor1"];

            // The file input comes first in its own coloured frame.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Named ImportFrom, the same name the syllabus import form uses, and left empty
            // because browsers do not accept a preset file value.
            string htmlLine = "<input name=\"ImportFrom\" type=\"file\" value=\"\">";
            // The raw input markup passes into the page through AppendHtmlText.
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   htmlLine,
                                   true,
                                   responseBodyArrayList
                                  );
            // Closes the frame around the file input.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Two lines explain the leading-line skip count.
            string screenMessage        = "At the beginning of the data, if there are any lines to be";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of the skip-count explanation.
            screenMessage        = "skipped, enter the number of lines that should be skipped.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // A coloured frame wraps the single LineFeedBegin field.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as LineFeedBegin and prefilled from RosterBeginLinesToFeed, or 0 when that
            // key is absent.
            AppendHtmlField(
                              "Lines to Feed at the Beginning",
                              1,
                              "LineFeedBegin",
                              rosterBeginLinesToFeed,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Closes the frame around LineFeedBegin.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);


            // Four lines describe the seven per-element settings used by all three blocks below.
            screenMessage        = "For the three required data elements (first name, last name, and";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second line of the settings description.
            screenMessage        = "ticket), Serf needs to know the arrival order, column position,";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Third line of the settings description.
            screenMessage        = "field number within the column, field delimiters, and the number";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Last line of the settings description.
            screenMessage        = "of lines to feed (if any) after processing the field.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // Separates the description from the first element block.
            AppendHtmlBreak(responseBodyArrayList);

            // Caption above the first-name block.
            screenMessage        = "First Name Data Element";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Opens the first-name frame, which encloses both rows of that block.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as FirstNameArrivalOrder, prefilled from RosterFirstNameArrivalOrder.
            AppendHtmlField(
                              "Arrival Order",
                              1,
                              "FirstNameArrivalOrder",
                              rosterFirstNameArrivalOrder,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as FirstNameStartColumn.
            AppendHtmlField(
                              "Starting Column",
                              1,
                              "FirstNameStartColumn",
                              rosterFirstNameStartColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as FirstNameEndColumn; it is the last of the three position fields on the
            // first row.
            AppendHtmlField(
                              "Ending Column",
                              1,
                              "FirstNameEndColumn",
                              rosterFirstNameEndColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Ends the current cell and row and starts another, so the remaining four fields of
            // the block sit on a second row inside the same frame.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Second row of the first-name block.
            BeginHtmlTableRow(responseBodyArrayList);
            // Uses the same cell arguments as the other second-row cells, so the three blocks line
            // up.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                2,       
                                2,
                                "",
                                null
                              );
            // Posted as FirstNameFieldNumber.
            AppendHtmlField(
                              "Field Number",
                              1,
                              "FirstNameFieldNumber",
                              rosterFirstNameFieldNumber,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as FirstNameBreaker.
            AppendHtmlField(
                              "Breaker",
                              1,
                              "FirstNameBreaker",
                              rosterFirstNameBreaker,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as FirstNameTerminator.
            AppendHtmlField(
                              "Terminator",
                              1,
                              "FirstNameTerminator",
                              rosterFirstNameTerminator,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as FirstNameLinesToFeed, the last field of the block.
            AppendHtmlField(
                              "Lines to Feed",
                              1,
                              "FirstNameLinesToFeed",
                              rosterFirstNameLinesToFeed,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Closes the first-name frame, including its second row.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Separates the first-name block from the last-name block.
            AppendHtmlBreak(responseBodyArrayList);

            // Caption above the last-name block.
            screenMessage        = "Last Name Data Element";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // The last-name block repeats the first-name layout exactly, with LastName field
            // names.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as LastNameArrivalOrder, prefilled from RosterLastNameArrivalOrder.
            AppendHtmlField(
                              "Arrival Order",
                              1,
                              "LastNameArrivalOrder",
                              rosterLastNameArrivalOrder,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as LastNameStartColumn.
            AppendHtmlField(
                              "Starting Column",
                              1,
                              "LastNameStartColumn",
                              rosterLastNameStartColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as LastNameEndColumn.
            AppendHtmlField(
                              "Ending Column",
                              1,
                              "LastNameEndColumn",
                              rosterLastNameEndColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Splits the block into two rows, as in the first-name block.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Second row of the last-name block.
            BeginHtmlTableRow(responseBodyArrayList);
            // Same cell arguments as the matching first-name cell.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                2,       
                                2,
                                "",
                                null
                              );
            // Posted as LastNameFieldNumber.
            AppendHtmlField(
                              "Field Number",
                              1,
                              "LastNameFieldNumber",
                              rosterLastNameFieldNumber,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as LastNameBreaker.
            AppendHtmlField(
                              "Breaker",
                              1,
                              "LastNameBreaker",
                              rosterLastNameBreaker,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as LastNameTerminator.
            AppendHtmlField(
                              "Terminator",
                              1,
                              "LastNameTerminator",
                              rosterLastNameTerminator,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as LastNameLinesToFeed.
            AppendHtmlField(
                              "Lines to Feed",
                              1,
                              "LastNameLinesToFeed",
                              rosterLastNameLinesToFeed,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Closes the last-name frame.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Separates the last-name block from the ticket block.
            AppendHtmlBreak(responseBodyArrayList);

            // Caption above the ticket block.
            screenMessage        = "Ticket Data Element";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // The ticket block follows the same two-row layout with Ticket field names.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);
            // Posted as TicketArrivalOrder, prefilled from RosterTicketArrivalOrder.
            AppendHtmlField(
                              "Arrival Order",
                              1,
                              "TicketArrivalOrder",
                              rosterTicketArrivalOrder,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as TicketStartColumn.
            AppendHtmlField(
                              "Starting Column",
                              1,
                              "TicketStartColumn",
                              rosterTicketStartColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as TicketEndColumn.
            AppendHtmlField(
                              "Ending Column",
                              1,
                              "TicketEndColumn",
                              rosterTicketEndColumn,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Splits the block into two rows, as in the other blocks.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Second row of the ticket block.
            BeginHtmlTableRow(responseBodyArrayList);
            // Same cell arguments as the other second rows.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                2,       
                                2,
                                "",
                                null
                              );
            // Posted as TicketFieldNumber.
            AppendHtmlField(
                              "Field Number",
                              1,
                              "TicketFieldNumber",
                              rosterTicketFieldNumber,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as TicketBreaker.
            AppendHtmlField(
                              "Breaker",
                              1,
                              "TicketBreaker",
                              rosterTicketBreaker,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as TicketTerminator.
            AppendHtmlField(
                              "Terminator",
                              1,
                              "TicketTerminator",
                              rosterTicketTerminator,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Posted as TicketLinesToFeed, the last of the 21 element fields.
            AppendHtmlField(
                              "Lines to Feed",
                              1,
                              "TicketLinesToFeed",
                              rosterTicketLinesToFeed,
                              3,
                              0,
                              true,
                              responseBodyArrayList
                           );
            // Closes the ticket frame.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // Two lines explain the hyphen option that follows.
            screenMessage        = "If you are using social security numbers as your tickets, and the";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );
            // Second half of the hyphen explanation.
            screenMessage        = "incoming tickets contain hyphens, you can have Serf remove the hyphens.";
            AppendHtmlText(
                                   "",
                                   c.SCREENTEXTCOLOR,
                                   userHash,
                                   screenMessage,
                                   true,
                                   responseBodyArrayList
                                  );

            // A coloured frame wraps the hyphen table; the table must be closed before this frame
            // is.
            BeginHtmlColoredFieldFrame(true, "", 7, fillColor1, userHash, responseBodyArrayList);


            // Uses a fixed padding of 4 rather than the user's ColCellPadding, so this table does
            // not vary with that setting.
            BeginHtmlSizedTable(
                                true,
                                0,
                                0,
                                4,
                                0,
                                "",
                                fillColor1,
                                "",
                                responseBodyArrayList
                               );

            // Each hyphen option gets its own row.
            BeginHtmlTableRow(responseBodyArrayList);
            // Cell arguments of 0, unlike the 2 used for the element rows.
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                0,        
                                0,
                                "",
                                null
                              );
            // Both buttons share the name RemoveHyphens, so "Yes" or "No" is posted. "Yes" is
            // preselected on every render, whatever the configuration holds.
            AppendHtmlRadioButton(
                                    "RemoveHyphens",
                                    "Yes",       
                                    true,
                                    "Remove hyphens from Ticket fields",
                                    responseBodyArrayList
                                  );
            // Closes the first hyphen option's cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // Row for the second hyphen option.
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(
                                responseBodyArrayList,
                                0,        
                                0,
                                "",
                                null
                              );
            // Posts "No" when chosen.
            AppendHtmlRadioButton(
                                    "RemoveHyphens",
                                    "No",       
                                    false,
                                    "Do not remove hyphens from Ticket fields",
                                    responseBodyArrayList
                                  );
            // Closes the second hyphen option's cell and row.
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);

            // The table closes before the frame that wraps it, keeping the nesting balanced.
            ConcludeHtmlTable(responseBodyArrayList, true);


            // Closes the last coloured frame; the caller's generic frame and form remain open.
            ConcludeHtmlColoredFieldFrame(true, responseBodyArrayList);

            // The hash is local, so clearing it only empties it before it goes out of scope; the
            // fields have already been rendered from its values.
            rosterParametersHash.Clear();
        } //end of displayImportRosterFields   

    } //end of ImportExport
}
