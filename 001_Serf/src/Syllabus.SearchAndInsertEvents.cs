/*
 * Handles the syllabus search request and the requests that create or change syllabus events. Each
 * handler takes the HttpRequest from userHash under c.HTTPREQUEST and appends its output to
 * responseBodyArrayList. The search handler checks its fields and passes them to viewSyllabus. The
 * insert handlers read form fields for title, item, assignment and multimedia events and call
 * insertEventIntoSyllabus, which finds the event's position, checks the HTML, stores long text
 * apart and writes the Events row. The edit handlers gather the same fields for editEvent, which
 * checks them, swaps long-string entries and updates the row. After a successful write the
 * syllabus is reloaded with loadSyllabusIntoCache and editSyllabus redraws the editor.
 */
using System;
using System.Web;
using System.Security.Principal;
using System.Collections;
using System.Net.Sockets;
using System.Data.SqlClient;
using System.Xml;
using System.Drawing.Imaging;
using System.Web.UI;
using System.Web.UI.WebControls;


namespace Serf
{
    public partial class Syllabus : Utility
    {

        /// <summary>
        /// Refuses a search that has no category, or that has none of Keyword, And1, And2 and And3
        /// filled in. Otherwise it hands all eight fields to viewSyllabus and then adds a spacer
        /// and the options block for the user's type and level.
        /// </summary>
        public void searchSyllabus(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sCategory = request["Category"];

            string sKeyword = request["Keyword"];

            string sAnd1 = request["And1"];

            string sAnd2 = request["And2"];

            string sAnd3 = request["And3"];

            string sNot1 = request["Not1"];

            string sNot2 = request["Not2"];

            string sNot3 = request["Not3"];

            //========================================
            // check for empty fields

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlTotalFeedbackMessage("Search Not Conducted", "The search was not conducted because no category was specified.", "", "", "", userHash, responseBodyArrayList);
                return;
            }

            // The nested ifs reach the message only when all four of Keyword, And1, And2 and And3
            // are null or empty. For example, an empty Keyword with And2 set to "exam" passes.
            // Not1 to Not3 are not looked at, so a search that only excludes words is refused.
            if (sKeyword == null || sKeyword.CompareTo("") == 0)
                if (sAnd1 == null || sAnd1.CompareTo("") == 0)
                    if (sAnd2 == null || sAnd2.CompareTo("") == 0)
                        if (sAnd3 == null || sAnd3.CompareTo("") == 0)
                        {
                            AppendHtmlTotalFeedbackMessage("Search Not Conducted", "The search was not conducted because no keyword was entered.", "", "", "", userHash, responseBodyArrayList);
                            return;
                        }

            //========================================
            // show keywords and categories
            ArrayList arrayList = new ArrayList();

            // The list is positional: index 0 is the category, 1 the keyword, 2 to 4 the And terms
            // and 5 to 7 the Not terms. Null fields are added as they are, so every field keeps
            // its index even when it was not sent.
            arrayList.Add(sCategory);

            arrayList.Add(sKeyword);

            arrayList.Add(sAnd1);

            arrayList.Add(sAnd2);

            arrayList.Add(sAnd3);

            arrayList.Add(sNot1);

            arrayList.Add(sNot2);

            arrayList.Add(sNot3);

            // viewSyllabus reads the eight search values from arrayList in the order built above.
            // The list is cleared only after this call returns.
            viewSyllabus(7, 0, arrayList, false, false, false, false, userHash, responseBodyArrayList);

            arrayList.Clear();

            //========================================
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        
        /// <summary>
        /// Inserts a heading-only event. Text, trackbox, weight and days are empty, columns is ""
        /// and format is "3". The event ID and category come from the request, and -1 is passed as
        /// the move argument so that a new row is written.
        /// </summary>
        public void insertEventTitle(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int syllabusID = (int)userHash[c.SYLLABUS];
            
            // A syllabus ID of zero in userHash means no syllabus is selected. The error is shown
            // and nothing is read from the request.
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = "";

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            string sTrackbox = "";

            string sWeight = "";

            string sDays = "";

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            //========================================

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                
                // A missing category writes an error frame and then redraws the syllabus editor
                // with editSyllabus(0, ...), so the user is taken back to the editor.
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            // An empty or missing heading becomes a single space. This is the value the HTML check
            // and the insert statement receive.
            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";

            string sGallery = "0";//event title

            // The EventID from the request decides placement inside insertEventIntoSyllabus. "-1"
            // appends the event after the last position; any other ID places the new event at that
            // event's position and moves the later ones up.
            insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sDays, sText, sIndexing, sIndexLabel, sIndexIcon, sHeading, "", "3", sGallery, syllabusID, true, userHash, responseBodyArrayList);

            // The return value of insertEventIntoSyllabus is not checked here, so the cache reload
            // runs on both success and failure.
            loadSyllabusIntoCache(true, syllabusID, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Inserts a text item. Text, format, columns and trackbox come from the request. Weight
        /// and days stay empty, which becomes 0 in the insert, and gallery is fixed at "0".
        /// </summary>
        public void insertEventItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int syllabusID = (int)userHash[c.SYLLABUS];
            
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = request["Text"];

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            string sFormat = request["Format"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sWeight = "";

            string sDays = "";

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            //========================================

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            // The same single-space default is used by every insert handler, so a heading never
            // reaches insertEventIntoSyllabus as null or "".
            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";

            const string zGallery = "0";

            insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sDays, sText, sIndexing, sIndexLabel, sIndexIcon, sHeading, sColumns, sFormat, zGallery, syllabusID, true, userHash, responseBodyArrayList);

            loadSyllabusIntoCache(true, syllabusID, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Inserts an assignment. Unlike the other insert handlers, this one takes weight, days and
        /// gallery from the request, so all three can be stored with non-zero values.
        /// </summary>
        public void insertEventAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int syllabusID = (int)userHash[c.SYLLABUS];
            
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = request["Text"];

            string sIndexing = request["Indexing"];

            string sFormat = request["Format"];

            string sGallery = request["Gallery"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sWeight = request["Weight"];

            string sDays = request["Days"];

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            //========================================

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";

            // Weight and days reach insertEventIntoSyllabus as strings and are converted there. ""
            // becomes 0; a non-numeric value makes Convert.ToInt32 throw a FormatException.
            insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sDays, sText, sIndexing, sIndexLabel, sIndexIcon, sHeading, sColumns, sFormat, sGallery, syllabusID, true, userHash, responseBodyArrayList);

            loadSyllabusIntoCache(true, syllabusID, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Inserts a multimedia event whose text is one anchor element built from prefix, link,
        /// hypertext and suffix. Category, link and hypertext are required; prefix and suffix are
        /// used as they are.
        /// </summary>
        public void insertEventMultimedia(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int syllabusID = (int)userHash[c.SYLLABUS];
            
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sPrefix = request["Prefix"];

            string sHypertext = request["Hypertext"];

            string sSuffix = request["Suffix"];

            string sLink = request["Link"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            string sWeight = "";

            string sDays = "";

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            //========================================

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";
            

            // The checks run one at a time and each failing one returns, so only the first missing
            // field is reported. Category is checked first, then link, then hypertext.
            if (sLink == null || sLink.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because the link was empty.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHypertext == null || sHypertext.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because the hypertext was empty.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            //=============================================

            if (sPrefix.StartsWith(c.FILEPREFIX))
                sPrefix = GetSerfTextFileIntoString(sPrefix.Substring(8));
            

            if (sLink.StartsWith(c.FILEPREFIX))
                sLink = GetSerfTextFileIntoString(sLink.Substring(8));
            

            if (sHypertext.StartsWith(c.FILEPREFIX))
                sHypertext = GetSerfTextFileIntoString(sHypertext.Substring(8));
            

            if (sSuffix.StartsWith(c.FILEPREFIX))
                sSuffix = GetSerfTextFileIntoString(sSuffix.Substring(8));
            

            // Before this point, any of the four parts that starts with c.FILEPREFIX is replaced
            // by GetSerfTextFileIntoString of its characters after the first eight. Example:
            // prefix "See ", link "a.html", hypertext "notes" and suffix "." give See <a
            // href="a.html">notes</a>.
            string sText = sPrefix + "<a href=\"" + sLink + "\">" + sHypertext + "</a>" + sSuffix;

            //=============================================

            const string sFormat = "0";
            
            // Arguments are positional. The literal "3" fills the format parameter, and the
            // constant named sFormat, holding "0", fills the gallery parameter.
            insertEventIntoSyllabus(sEventID, -1, sCategory, sTrackbox, sWeight, sDays, sText, sIndexing, sIndexLabel, sIndexIcon, sHeading, sColumns, "3", sFormat, syllabusID, true, userHash, responseBodyArrayList);

            loadSyllabusIntoCache(true, syllabusID, userHash, responseBodyArrayList);
        }

        
        /// <summary>
        /// Writes one Events row and returns its new EventID, or returns 0 after showing a message
        /// when rights, ID allocation, HTML checks, long-string storage or the SQL fail. A sEventID
        /// of "-1" appends the row after the highest position. Any other ID takes that event's
        /// position and moves it and the events above it up by one. When iMovedEventIDifMoving is
        /// not -1, the existing event is moved into the freed position instead and its ID is
        /// returned. On success the cache is reloaded and, if bReturnToEditSyllabus is true, the
        /// editor is reopened.
        /// </summary>
        public int insertEventIntoSyllabus(String sEventID, int iMovedEventIDifMoving, String sCategory, String sTrackbox, String sWeight, String sDays, String sText, String sIndexing, String sIndexLabel, String sIndexIcon, String sHeading, String sColumns, String sFormat, String sGallery,  int intSyllabusID, bool bReturnToEditSyllabus, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            //===================================================
            // verify users have the right to edit this syllabus
            
            if(!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return 0;

            //==================================================
            
            string sqlCommand = "";

            object scalarObject;

            int i;

            // iResult is the position the event will take. It stays 0 only when the revised-event
            // lookup below finds no row.
            int iResult = 0;

            //==================================================
            // x is a new event
            
            if (sEventID.ToString().CompareTo("-1") == 0)
            {
                // A syllabus with no events gives DBNull from max(Position), so the first event
                // gets position 1. Otherwise the position is the maximum plus one; for example, a
                // maximum of 5 gives 6.
                iResult = 1;

                sqlCommand = "select max(Position) from Events where SyllabusID = " + intSyllabusID;

                scalarObject = SubmitSqlExecuteScalar(sqlCommand, userHash);

                if (scalarObject != System.DBNull.Value && scalarObject != null)
                {
                    iResult = (int)scalarObject;

                    i = iResult + 1;

                    iResult = i;
                }
            }
            else
            {
                //===================================================
                // x is a revised event

                sqlCommand = "select Position from Events where EventID = " + SqlNumberOrNull(sEventID) + " and SyllabusID = " + intSyllabusID;

                scalarObject = SubmitSqlExecuteScalar(sqlCommand, userHash);

                // For a revised event, the new row takes the current position of event sEventID in
                // this syllabus. If no such event exists, the position stays 0 and shifting starts
                // at 0.
                if (scalarObject != System.DBNull.Value && scalarObject != null)
                    iResult = (int)scalarObject;

                //===================================================
                // make room for the inserted event

                bool bEmptyFound = false;

                int i1, i2;

                i1 = i2 = iResult;

                // Finds the first free position at or above i1. ExecuteScalar gives null when no
                // row matches. Example: with positions 4, 5 and 6 taken and 7 free, i1 is 4 and i2
                // ends at 7.
                while (!bEmptyFound)
                {
                    sqlCommand = "select EventID from Events where SyllabusID = " + intSyllabusID + " and Position = " + i2;

                    scalarObject = SubmitSqlExecuteScalar(sqlCommand, userHash);

                    if (scalarObject != null)
                        i2++;
                    else
                        bEmptyFound = true;
                }

                //=================================================

                if (i2 != i1)
                {
                    // The shift runs from the top down so that each target slot is empty before a
                    // row moves into it. With i1 = 4 and i2 = 7, row 6 goes to 7, row 5 to 6 and
                    // row 4 to 5, leaving 4 free. Going bottom-up would put two rows at one
                    // position, and the next update would move both.
                    for (i = i2; i > i1; i--)
                    {
                        sqlCommand = "Update Events set Position = " + i + " where Position = " + (i - 1) + " and SyllabusID = " + intSyllabusID;

                        int iCount = SubmitSQLExecuteNonQuery(sqlCommand, userHash);

                        // An update that touches no row means an expected position was empty. The
                        // insert is then abandoned and 0 is returned.
                        if (iCount == 0)
                        {
                            AppendHtmlTotalFeedbackMessage("Event Not Inserted", "A problem occurred making room for the new event.", "Please report this problem to your Serf system administrator.", "", "", userHash, responseBodyArrayList);
                            return 0;
                        }
                    }
                }
            }
            
            //======================================================
            // insert event
            
            int i3 = 0;

            // In the move branch no new row is written. The existing event is given the freed
            // position, so the text and field arguments are not used. Every caller in this file
            // passes -1, so this branch is not reached from here.
            if (iMovedEventIDifMoving != -1)
            {
                sqlCommand = "update Events set Position = " + iResult + " where EventID = " + iMovedEventIDifMoving + " and SyllabusID = " + intSyllabusID;

                i3 = SubmitSQLExecuteNonQuery(sqlCommand, userHash);

                if (i3 == 0)
                {
                    AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The sql command to update the event failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
                    return 0;
                }
                else
                {
                    loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);

                    if (bReturnToEditSyllabus)
                        editSyllabus(iMovedEventIDifMoving, userHash, responseBodyArrayList);

                    return iMovedEventIDifMoving;
                }
            }


            int iTracking = 0;

            // Only "Yes" sets tracking to 1 here; any other value, including null, gives 0.
            // editEvent also accepts "1" and "2".
            if (sTrackbox != null && sTrackbox.ToString().CompareTo("Yes") == 0)
                iTracking = 1;

            int iColumns;

            // "" gives 0. A null value also gives 0, because Convert.ToInt32 of a null string
            // returns 0. A non-numeric value throws a FormatException. Weight and days below
            // follow the same rule.
            if (sColumns != null && sColumns.ToString().CompareTo("") == 0)
                iColumns = 0;
            else
                iColumns = Convert.ToInt32(sColumns);

            int iWeight;

            if (sWeight != null && sWeight.ToString().CompareTo("") == 0)
                iWeight = 0;
            else
                iWeight = Convert.ToInt32(sWeight);

            int iDays;

            if (sDays != null && sDays.ToString().CompareTo("") == 0)
                iDays = 0;
            else
                iDays = Convert.ToInt32(sDays);

            // The new ID is taken before the HTML checks. A result of 0 means no ID was obtained,
            // and the insert stops without a message from this method.
            int newEventID = GetIdentityForColumnInTable("Events", "EventID", userHash, responseBodyArrayList);

            if (newEventID == 0)
                return 0;

             //=========================================
            // check sText for syntax errors

            string sScreenText = "";

            // When the text is a file tag, the contents of the named file are what get checked,
            // while sText itself stays the tag. VerifyHtmlInString returns null for valid HTML and
            // otherwise returns the error text that is then shown.
            if (sText.StartsWith(c.FILEPREFIX))
            {
                string sFileText = GetSerfTextFileIntoString(sText.Substring(8));

                sScreenText = VerifyHtmlInString(sFileText, userHash, responseBodyArrayList);
            }
            else
            {
                sScreenText = VerifyHtmlInString(sText, userHash, responseBodyArrayList);
            }

            if (sScreenText != null)
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The event was not inserted because the text contains a syntax error.", "The error message reads as follows:", sScreenText, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return 0;
            }

            // The heading is checked after the text, so a text error is the one reported when both
            // are invalid.
            sScreenText = VerifyHtmlInString(sHeading, userHash, responseBodyArrayList);

            if (sScreenText != null)
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The event was not inserted because the heading contains a syntax error.", "The error message reads as follows:", sScreenText, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return 0;
            }
            
            //=============================================
            // if text is longer than 252 characters, the field cannot hold it - put it in long string table
            if (sText.Length > 252)
            {


                //=========================================
                // delete long string in case it is being modified
                DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, intSyllabusID, newEventID, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);


                //=========================================
                // put comment in long string table
                if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText), c.EVENTSTRINGS, intSyllabusID, newEventID, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                {
                    // Reached when PutStringIntoLongStringsTable returns false, and the Events row
                    // is then not written. The 252 test above counts sText as entered, before
                    // ConvertCriticalCharsToHtmlHexCodes. Long text is stored under the syllabus
                    // and new event IDs, and sText becomes the tag FILEPREFIX +
                    // "Syllabus12Event40.txt" for syllabus 12, event 40.
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    return 0;
                }


                //=========================================
                // set sText to the file prefix - it is a tag pointing at the long string table
                sText = c.FILEPREFIX + "Syllabus" + intSyllabusID.ToString() + "Event" + newEventID.ToString() + ".txt";


            }


            //=============================================

            sqlCommand = "insert into Events values (" + newEventID + ", " + intSyllabusID + ", " + iResult + ", " + SqlNumberOrNull(ConvertCriticalCharsToHtmlHexCodes(sCategory)) + ", '" + ConvertCriticalCharsToHtmlHexCodes(sHeading) + "',  " + iTracking + ", " + iWeight + ", " + iDays + ", " + iColumns + ", " + SqlNumberOrNull(sFormat) + ", " + SqlNumberOrNull(sGallery)  + ", '" + ConvertCriticalCharsToHtmlHexCodes(sText) + "', " + SqlNumberOrNull(sIndexing) + ", '" + ConvertCriticalCharsToHtmlHexCodes(sIndexLabel) + "', '" + ConvertCriticalCharsToHtmlHexCodes(sIndexIcon) + "')";
            
            // The statement above has no column list, so values follow the table's column order:
            // ID, syllabus, position, category, heading, tracking, weight, days, columns, format,
            // gallery, text, indexing, index label and icon. Quoted text values pass through
            // ConvertCriticalCharsToHtmlHexCodes. Numeric strings pass through SqlNumberOrNull, so
            // an empty format, gallery or indexing value becomes NULL.
            i3 = SubmitSQLExecuteNonQuery(sqlCommand, userHash);

            if (i3 != 0)
            {
                // Reads the ID back by position so that editSyllabus opens at the row just
                // written. If nothing is found, sEventID keeps the value it came in with.
                sqlCommand = "select EventID from Events where " + "SyllabusID = " + intSyllabusID + " and Position = " + iResult;

                scalarObject = SubmitSqlExecuteScalar(sqlCommand, userHash);

                if (scalarObject != null)
                    sEventID = "" + (int)scalarObject;

                loadSyllabusIntoCache(true, intSyllabusID, userHash, responseBodyArrayList);

                int iEventID = Convert.ToInt32(sEventID);

                if (bReturnToEditSyllabus)
                {
                    editSyllabus(iEventID, userHash, responseBodyArrayList);
                }
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The sql command to insert the event failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
                return 0;
            }

            // Returns the ID allocated before the insert, not the ID read back by position.
            return newEventID;
        }

        
        /// <summary>
        /// Gathers the same fixed values as insertEventTitle, apart from the event ID, which must
        /// name an existing event. The category and heading checks are left to editEvent.
        /// </summary>
        public void editEventTitle(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = "";

            string sFormat = "3";

            string sColumns = "";

            string sTrackbox = "";

            string sWeight = "";

            string sDays = "";

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            string sGallery = "0";

            editEvent(sHeading, sText, sIndexing, sIndexLabel, sIndexIcon, sFormat, sColumns, sGallery, sTrackbox, sWeight, sDays, sEventID, sCategory, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Like insertEventItem, but it has no checks of its own; editEvent does them after
        /// checking the syllabus ID and edit rights.
        /// </summary>
        public void editEventItem(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = request["Text"];

            string sFormat = request["Format"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sWeight = "";

            string sDays = "";

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            const string sGallery = "0";

            editEvent(sHeading, sText, sIndexing, sIndexLabel, sIndexIcon, sFormat, sColumns, sGallery, sTrackbox, sWeight, sDays, sEventID, sCategory, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Builds the same anchor text as insertEventMultimedia and requires category, link and
        /// hypertext in the same order. Parts starting with c.FILEPREFIX are replaced by file
        /// contents before they are joined.
        /// </summary>
        public void editEventMultimedia(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sPrefix = request["Prefix"];

            string sHypertext = request["Hypertext"];

            string sSuffix = request["Suffix"];

            string sLink = request["Link"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            string sWeight = "";

            string sDays = "";

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            //========================================

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because no category was specified.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";


            if (sLink == null || sLink.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because the link was empty.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHypertext == null || sHypertext.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Inserted", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not inserted because the hypertext was empty.", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            //=============================================

            if (sPrefix.StartsWith(c.FILEPREFIX))
                sPrefix = GetSerfTextFileIntoString(sPrefix.Substring(8));


            if (sLink.StartsWith(c.FILEPREFIX))
                sLink = GetSerfTextFileIntoString(sLink.Substring(8));


            if (sHypertext.StartsWith(c.FILEPREFIX))
                sHypertext = GetSerfTextFileIntoString(sHypertext.Substring(8));


            if (sSuffix.StartsWith(c.FILEPREFIX))
                sSuffix = GetSerfTextFileIntoString(sSuffix.Substring(8));


            string sText = sPrefix + "<a href=\"" + sLink + "\">" + sHypertext + "</a>" + sSuffix;

            //=============================================

            const string sFormat = "0";

            // editEvent takes format before columns and gallery. So "3" fills format, sColumns
            // fills columns and the constant named sFormat, holding "0", fills gallery.
            editEvent(sHeading, sText, sIndexing, sIndexLabel, sIndexIcon, "3", sColumns, sFormat, sTrackbox, sWeight, sDays, sEventID, sCategory, userHash, responseBodyArrayList);
        }

        
        /// <summary>
        /// Passes every field from the request through unchanged, including weight, days and
        /// gallery. All checking is left to editEvent.
        /// </summary>
        public void editEventAssignment(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            HttpRequest request = (HttpRequest)userHash[c.HTTPREQUEST];

            string sHeading = request["Heading"];

            string sText = request["Text"];

            string sFormat = request["Format"];

            string sColumns = request["Columns"];

            string sTrackbox = request["Trackbox"];

            string sGallery = request["Gallery"];

            string sWeight = request["Weight"];

            string sDays = request["Days"];

            string sEventID = request["EventID"];

            string sCategory = request["Category"];

            string sIndexing = request["Indexing"];

            string sIndexLabel = request["IndexLabel"];

            string sIndexIcon = request["IndexIcon"];

            editEvent(sHeading, sText, sIndexing, sIndexLabel, sIndexIcon, sFormat, sColumns, sGallery, sTrackbox, sWeight, sDays, sEventID, sCategory, userHash, responseBodyArrayList);
        }


        /// <summary>
        /// Updates an existing row in place. It checks the syllabus ID, edit rights, category,
        /// heading length and the HTML of heading and text, and stops with a message at the first
        /// failure. It then removes any long string the old text pointed to and stores the new text
        /// apart if it is longer than 252 characters. The final update matches on both EventID and
        /// SyllabusID.
        /// </summary>
        public void editEvent(String sHeading, String sText, String sIndexing, String sIndexLabel, String sIndexIcon, String sFormat, String sColumns, String sGallery, String sTrackbox, String sWeight, String sDays, String sEventID, String sCategory, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int syllabusID = (int)userHash[c.SYLLABUS];
            
            if (syllabusID == 0)
            {
                DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
                return;
            }

            if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
                return;

            string sqlCommand = null;
            
            string sFormerText = null;

            // Parsed once here for the lookups. Later steps convert sEventID again, and those
            // values are the same as this one.
            int eventID = Convert.ToInt32(sEventID);

            if (sCategory == null || sCategory.ToString().CompareTo("") == 0)
            {
                AppendHtmlHeading("Event Not Modified", true, false, 2, userHash, responseBodyArrayList);
                BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The event was not modified because no category was specified.<p>", true, responseBodyArrayList);
                ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            if (sHeading == null || sHeading.ToString().CompareTo("") == 0)
                sHeading = " ";

            // The limit applies to the heading after hex-code conversion, so characters that
            // expand during conversion count at their converted length.
            if (ConvertCriticalCharsToHtmlHexCodes(sHeading).Length > 252)
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The event was not inserted because the heading is too long.", "The heading field may not contain more than 252 characters.", "&nbsp;", "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }

            //=========================================
            // check sText for syntax errors

            string sScreenText = VerifyHtmlInString(sHeading, userHash, responseBodyArrayList);

            if (sScreenText != null)
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The event was not inserted because the heading contains a syntax error.", "The error message reads as follows:", sScreenText, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }
            
            String sFileDirectory = c.sSerfTextDirectory;

            sScreenText = VerifyHtmlInString(sText, userHash, responseBodyArrayList);

            if (sScreenText != null)
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The event was not inserted because the text contains a syntax error.", "The error message reads as follows:", sScreenText, "Please press your browser's Back button and correct this error.", userHash, responseBodyArrayList);
                return;
            }

            //=============================================
            // which if any long strings need to be deleted?

            string sSerializedText = "";
            
            // The former text tells whether a long-string entry exists for this event. It was
            // stored after ConvertCriticalCharsToHtmlHexCodes, so it is trimmed and converted back
            // before the prefix test.
            sqlCommand = "Select Text from Events where EventID = " + eventID + " and SyllabusID = " + syllabusID;

            object temp = SubmitSqlExecuteScalar(sqlCommand, userHash);

            if (temp != null)
            {
                sFormerText = (string)temp;

                sFormerText = sFormerText.Trim();

                sSerializedText = ConvertHtmlHexCodesToChars(sFormerText, false);
            }


            // Removes the old long string whenever the former text was a tag. Changing long text
            // to short text therefore leaves no entry behind, while new long text is stored again
            // just below.
            if (sSerializedText.StartsWith(c.FILEPREFIX))
            {
                int iTableCode = 0;
                DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, syllabusID, eventID, iTableCode, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);

            }


            //=============================================

            if (sText.Length > 252)
            {
                //=========================================
                // delete long string in case it is being modified
                DeleteLongStringFromLongStringsTable(c.EVENTSTRINGS, syllabusID, Convert.ToInt32(sEventID), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList);


                //=========================================
                // put comment in long string table
                if (!PutStringIntoLongStringsTable(ConvertCriticalCharsToHtmlHexCodes(sText), c.EVENTSTRINGS, syllabusID, Convert.ToInt32(sEventID), -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, "", "", userHash, responseBodyArrayList))
                {
                    AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.", "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                    return;
                }


                //=========================================
                // set sText to the file prefix - it is a tag pointing at the long string table
                sText = c.FILEPREFIX + "Syllabus" + syllabusID.ToString() + "Event" + sEventID.ToString() + ".txt"; 

            }


            //=============================================

            
            int iTracking = 0;
            
            // "Yes" and "1" both give tracking 1, and "2" gives 2. Anything else, including null,
            // leaves 0.
            if (sTrackbox != null && sTrackbox.ToString().CompareTo("Yes") == 0)
            {
                iTracking = 1;
            }
            else if (sTrackbox != null && sTrackbox.ToString().CompareTo("1") == 0)
            {
                iTracking = 1;
            }
            else if (sTrackbox != null && sTrackbox.ToString().CompareTo("2") == 0)
            {
                iTracking = 2;
            }

            int iColumns;
            
            // An empty string gives 0. Any other value is converted, and a non-numeric value
            // throws a FormatException. Weight and days below follow the same rule.
            if (sColumns != null && sColumns.ToString().CompareTo("") == 0)
                iColumns = 0;
            else
                iColumns = Convert.ToInt32(sColumns.ToString());

            int iWeight;
            
            if (sWeight != null && sWeight.ToString().CompareTo("") == 0)
                iWeight = 0;
            else
                iWeight = Convert.ToInt32(sWeight.ToString());
            
            int iDays;
            
            if (sDays != null && sDays.ToString().CompareTo("") == 0)
                iDays = 0;
            else
                iDays = Convert.ToInt32(sDays.ToString());
            
            // An empty indexing value is stored as 0 here. In insertEventIntoSyllabus the same
            // empty value becomes NULL through SqlNumberOrNull.
            if (sIndexing == null || sIndexing == "")
                sIndexing = "0";

            sqlCommand = "update Events set Type = " + SqlNumberOrNull(sCategory)  + ", Heading = '" + ConvertCriticalCharsToHtmlHexCodes(sHeading) + "', Tracking = " + iTracking + ", Weight = " + iWeight + ", Deadline = " + iDays + ", Columns = " + iColumns + ", Formatting = " + SqlNumberOrNull(sFormat) + ", Gallery = " + SqlNumberOrNull(sGallery) + ", Text = '" + ConvertCriticalCharsToHtmlHexCodes(sText) + "', Indexing = " + SqlNumberOrNull(sIndexing) + ", IndexLabel = '" + ConvertCriticalCharsToHtmlHexCodes(sIndexLabel) + "', IndexIcon = '" + ConvertCriticalCharsToHtmlHexCodes(sIndexIcon) + "' where EventID = " + eventID + " and SyllabusID = " + syllabusID;
            
            int iCount = SubmitSQLExecuteNonQuery(sqlCommand, userHash);

            // The count is 0 when no event with this ID belongs to the current syllabus. In that
            // case only the failure message is shown. On success the cache is reloaded and the
            // editor reopens at the event.
            if (iCount != 0)
            {
                loadSyllabusIntoCache(true, syllabusID, userHash, responseBodyArrayList);

                int iEventID = Convert.ToInt32(sEventID);

                editSyllabus(iEventID, userHash, responseBodyArrayList);
            }
            else
            {
                AppendHtmlTotalFeedbackMessage("Event Not Inserted", "The sql command to insert the event failed.", "Please report this problem to your Serf system staff.", "", "", userHash, responseBodyArrayList);
            }
        }


        //=============================================
        // a numeric value for a sql command, or NULL when the value is not a number

        private static string SqlNumberOrNull(string sValue)
        {
            // The value is trimmed and must parse as an int. " 42 " gives "42" and "-1" stays
            // "-1". Null, "", "abc" and "99999999999", which is too large for an int, all give the
            // unquoted word NULL.
            int iValue;

            if (sValue != null && int.TryParse(sValue.Trim(), out iValue))
                return iValue.ToString();

            return "NULL";
        }
    }
}
