/*
 * Handles three request actions whose inputs come from the HttpRequest stored in userHash:
 * importing a translation file, exporting one translation as a text file, and importing a roster
 * file. Each public method validates its form fields first and returns early after appending a
 * feedback message when a check fails. Both imports reject a title already in use and read the
 * posted file into an ArrayList of lines. They then insert an index row (TransIndex or
 * RosterIndex) using an ID from GetIdentityForColumnInTable and read that row's ID back by title
 * before writing detail rows keyed by it. Export runs through exportTranslation, which checks
 * access, then exportSpecificTranslation, which builds the file lines and hands them to
 * concludeExportByWritingOutFileAndConcludingMessage. Titles and tickets pass through
 * ConvertCriticalCharsToHtmlHexCodes before each SQL use, so lookups compare against the same
 * encoded form that inserts store.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Net.Mime;


using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Serf
{
    public partial class ImportExport : Utility
    {
        /// <summary>
        /// Imports a translation from the posted file "ImportFrom" under a new title owned by
        /// OwnerID. The steps must run in this order: validate the form, reject a duplicate title,
        /// read the file, insert the TransIndex row, fetch its TransID by title, and only then load
        /// rows into Translations, because those rows are keyed by that TransID. The final success
        /// and load-failure messages are written straight to the HttpResponse and flushed rather
        /// than appended to responseBodyArrayList.
        /// </summary>
        public void
        importTranslation(Hashtable userHash,ArrayList responseBodyArrayList)
        {
            HttpResponse response = (HttpResponse)userHash["HttpResponse"];
            String sql=null;
            String strMessage=null;
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            String sOwnerID = request["OwnerID"];
            String sImportedTitle = request["Title"];
            HttpPostedFile hpfImportFile = request.Files["ImportFrom"];
            // The tests short-circuit left to right, so sOwnerID is parsed only when it is
            // non-null and non-empty; a successful TryParse also fills ownerID for the insert
            // below. A non-numeric OwnerID such as "abc" is reported the same way as a blank
            // field.
            if (
               (sOwnerID == null)||
                (sOwnerID.CompareTo("")==0)||
                (!Int32.TryParse(sOwnerID, out int ownerID))||
                (sImportedTitle==null)||
                (sImportedTitle.CompareTo("")==0)||
                (hpfImportFile==null)
            )
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Translation",
                    "A field was left blank on the Translation Import form.",
                    "The translation cannot be imported.","","",
                    userHash,responseBodyArrayList);
                return;
            }
            Boolean remainingEntryCode = false;
            strMessage="";
            // Verify the translation's title is not already in use
            sql = "select * from TransIndex where Title = '"+
                        ConvertCriticalCharsToHtmlHexCodes(sImportedTitle)
                        +"'";
            // A null scalar is taken to mean no TransIndex row has this encoded title; any
            // non-null result counts as a clash.
            Object oRemainingEntryCode = SubmitSqlExecuteScalar(sql,userHash);
            if (oRemainingEntryCode != null)
            {
                remainingEntryCode = true;
            }
            if (remainingEntryCode == true)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Translation",
                    "The translation title you specified for the",
                    "imported translation is already in use.",
                    "The translation cannot be imported because",
                    "each translation must have a unique name.",
                    userHash,responseBodyArrayList);
                return;
            }
            ArrayList arrayListOfFileContents = new ArrayList();
            // A false result ends the import before any database row is written, so nothing has to
            // be undone on this path.
            Boolean success = getPostedFileIntoArrayList(hpfImportFile,arrayListOfFileContents);
            if (!success)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Translation",
                    "An error occurred uploading the file",
                    "so the translation was not imported.","",
                    "If this error keeps happening, notify your Serf administrator.",
                    userHash,responseBodyArrayList);
                return;
            }
            // Insert an entry in the TransIndex
            int identity = GetIdentityForColumnInTable(
                "TransIndex","TransID",userHash,responseBodyArrayList);
            // A 0 identity is treated as failure, and the method returns without adding a message
            // of its own.
            if (identity==0) return;
            // The values are positional (TransID, owner, title), so this statement depends on
            // TransIndex having exactly these three columns in this order.
            sql =
                "insert into TransIndex values ("+
                identity+", "+
                ownerID+", '"+
                ConvertCriticalCharsToHtmlHexCodes(sImportedTitle.ToString())+"'"+
                ")";
            int iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
            // An affected-row count of zero is read as a failed insert.
            if (iDBRetVal == 0)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Translation Not Created",
                    "An error has occurred creating a slot for the imported translation.",
                    "The translation was not created","","",
                    userHash,responseBodyArrayList);
                return;
            }
            // Obtain this new translation's TransID
            int currentTransID = -1;
            // The new TransID is read back by the same encoded title instead of using identity;
            // the uniqueness check above is what lets a title pick out a single row.
            sql = "select TransID from TransIndex where Title = '"+
                ConvertCriticalCharsToHtmlHexCodes(sImportedTitle)+"'";
            oRemainingEntryCode = SubmitSqlExecuteScalar(sql,userHash);
            if (oRemainingEntryCode != null)
            {
                // The cast requires the scalar to be a boxed int; -1 is kept as the "not found"
                // marker for the check below.
                currentTransID = (int)oRemainingEntryCode;
            }
            if (currentTransID == -1)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Translation Not Imported",
                    "An error occurred obtaining the ID from the newly created translation.",
                    "The imported translation was not created.","","",
                    userHash,responseBodyArrayList);
                return;
            }
            // Read the arrayListOfFileContents into a Translations table
            Boolean  translationImporterSuccess =
                    importFromArrayListIntoTable(
                            currentTransID,
                            false, // append column names?
                            true,  // is naked values?
                            false, // has expanded lines?
                            arrayListOfFileContents,
                            "Translations",
                            "Translation",
                            null, null, null,
                            null,  null, null,
                            null,  null,  null,
                            userHash,responseBodyArrayList);
            // When loading into Translations fails, both the TransIndex row and any Translations
            // rows already written under currentTransID are deleted, so the title becomes free
            // again for another import attempt.
            if (!translationImporterSuccess)
            {
                response.Write("<p>Translation Not Imported");
                response.Write("<br>An error occurred reading values into the Translations table.");
                response.Write("<br>The imported translation was not created.");
                response.Write("<br>The input file probably has been corrupted.");
                response.Flush();
                sql = "delete from TransIndex where TransID = "+currentTransID;
                iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
                sql = "delete from Translations where TransID = "+currentTransID;
                iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
                return;
            }
            // Inform the user of the results of Importing
            strMessage = "The translation named \""+
                    HttpUtility.HtmlEncode(sImportedTitle)+"\"";
            String strString;
            strString = "has been imported into TransID "+currentTransID+".";
            response.Write("<p>"+strMessage);
            response.Write("<br>"+strString);
            response.Flush();
        }

        /// <summary>
        /// Checks that TransID was posted and that the caller's Level is below 3, then passes the
        /// raw TransID string on to exportSpecificTranslation, which does the numeric parsing. For
        /// example, a Level of 2 proceeds, while 3 or higher gets the refusal message.
        /// </summary>
        public void
        exportTranslation(Hashtable userHash,ArrayList responseBodyArrayList)
        {
            // userHash must hold "Level" as a boxed int, or this cast throws before any check
            // runs.
            int level = (int)userHash["Level"];
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];
            // Important IDs
            String sTransID = request["TransID"];

            // check for blanks in required info
            Boolean blank = false;
            if ((sTransID == null)|| (sTransID.Length==0))
            {
                blank=true;
            }
            if (blank)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Export a Translation",
                    "You left a field blank on the Export Translation page.",
                    "The translation cannot be exported.", "", "",
                    userHash,responseBodyArrayList);
                return;
            }
            // The blank check runs before the access check, so a caller at Level 3 with no TransID
            // sees the blank-field message.
            if (level >= 3)
            {
                this.AppendHtmlTotalFeedbackMessage(
                     "Export a Translation",
                     "You cannot export this translation at your current level of access.",
                     "Contact your Serf system staff if you want to become",
                     "authorized to export this translation.","",
                     userHash,responseBodyArrayList);
                return;
            }
            exportSpecificTranslation(sTransID.ToString(),userHash,responseBodyArrayList);
        }

        /// <summary>
        /// Builds the export file for one translation as a list of lines, each ending in a carriage
        /// return. The file has a header line, a blank line, the title, a column count of 3 and
        /// another blank line. After that comes one block per Translations row, holding TransID,
        /// Parameter and Value lines and a closing blank line. The finished list goes to
        /// concludeExportByWritingOutFileAndConcludingMessage together with the caller's Course and
        /// ID.
        /// </summary>
        public void
        exportSpecificTranslation(String sTransID,Hashtable userHash,ArrayList responseBodyArrayList)
        {
            _ = (int)userHash["Level"];
            // userHash must hold "ID" and "Course" as boxed ints; they identify who exported and
            // for which course when the file is concluded.
            int currentUserID = (int)userHash["ID"];
            int iCourse = (int)userHash["Course"];
            String sql = null;
            String strString = null;
            String title = "";
            int i;

            int iTransID;
            // A TransID that is not an integer stops the export before any SQL runs, so the number
            // concatenated into the queries below is always a parsed int.
            if (!Int32.TryParse(sTransID, out iTransID))
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Export a Translation Problem",
                    "The translation ID is not valid.",
                    "Please inform your Serf system staff of this problem.","","",
                    userHash,responseBodyArrayList);
                return;
            }

            // Grab the title for the first line
            strString = "";
            sql = "select Title from TransIndex where TransID = "+
                    iTransID;
            Object oString = SubmitSqlExecuteScalar(sql,userHash);
            // When no TransIndex row matches, title stays empty and the export still goes ahead
            // with an empty title line.
            if (oString != null)
            {
                title = (String)oString;
                title = title.Trim();
            }
            ArrayList parameterArrayList = new ArrayList();
            ArrayList valueArrayList = new ArrayList();

            // The rows are read in Parameter order, so the exported blocks follow that order.
            sql = "Select * from Translations where TransID = "+iTransID+" order by Parameter";
            SqlDataReader readerPages =
                            SubmitSqlExecuteReader(sql,true,userHash);
            // A null reader is treated as an SQL failure and ends the export with a message.
            if (readerPages==null)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Export a Translation Problem",
                    "An SQL Error occurred while retrieving this translation.",
                    "Please inform your Serf system staff of this problem.","","",
                    userHash,responseBodyArrayList);
                return;
            }
            // The two lists are filled together, one entry each per row, so index i in
            // parameterArrayList and valueArrayList always comes from the same row. A null becomes
            // an empty string and every other value is trimmed, so the StartsWith call below never
            // sees null.
            while (readerPages.Read())
            {
                strString = (String)readerPages["Parameter"];
                if (strString!=null)
                    strString = strString.Trim();
                else
                    strString = "";
                parameterArrayList.Add(strString);
                strString = (String)readerPages["Value"];
                if (strString!=null)
                    strString = strString.Trim();
                else
                    strString = "";
                valueArrayList.Add(strString);
            }
            // The reader is closed before the file is built; everything needed afterwards is
            // already in the two lists.
            readerPages.Close();
            ArrayList expFileArrayList = new ArrayList();
            strString = "Serf Exported Translation\r";
            expFileArrayList.Add(strString);
            expFileArrayList.Add("\r");
            String strTag = "     Title: ";
            // The stored title carries the hex codes added on import, so they are turned back into
            // characters for the file.
            strString = ConvertHtmlHexCodesToChars(title,false);
            AppendHtmlStringForExport(strString,strTag,expFileArrayList,userHash);
            // The count of 3 matches the three tagged lines (TransID, Parameter, Value) written
            // for each row below.
            strString = "  Columns: "+3+"\r";
            expFileArrayList.Add(strString);
            expFileArrayList.Add("\r");
            for (i = 0; i < parameterArrayList.Count; i++)
            {
                        strString =
                            "  TransID: "+sTransID;
                // The TransID line uses the string exactly as passed in, not the parsed iTransID.
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,strString,false,expFileArrayList);
                String currentParameter = (String)parameterArrayList[i];
                strString =
                    "Parameter: "+
                    currentParameter;
                AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,strString,false,expFileArrayList);
                String currentValue = (String)valueArrayList[i];
                strTag = "    Value: ";
                // A value starting with the 8-character marker "~~file~~" has the marker cut off
                // and goes through AppendHtmlLongStringForExport; for example "~~file~~notes"
                // passes "notes". All other values use AppendHtmlStringForExport with the same
                // Value tag.
                if (currentValue.StartsWith("~~file~~"))
                {
                    AppendHtmlLongStringForExport
                            (currentValue.Substring(8),strTag,userHash,expFileArrayList);
                }
                else
                {
                    AppendHtmlStringForExport(currentValue,strTag,expFileArrayList,userHash);
                }
                // The blank line closes each row's block, so the file has one blank line after
                // every row.
                expFileArrayList.Add("\r");
            }
            // Convert.ToInt32 cannot fail here, because TryParse already accepted the same string
            // above.
            concludeExportByWritingOutFileAndConcludingMessage(
                    expFileArrayList,iCourse,currentUserID,
                "ExportedTranslationID",Convert.ToInt32(sTransID),
                userHash,responseBodyArrayList);
        }

        /// <summary>
        /// Imports students from the posted file, three fields per student (first name, last name,
        /// ticket), using per-field extraction settings from the form that are passed to
        /// parseFieldForImport. In normal mode it creates a new RosterIndex entry under the posted
        /// title and owner, creates Users rows for unknown tickets and adds each student to
        /// Rosters. In dropAdd mode it works on the posted RosterID instead. There each parsed
        /// student goes through createAddStudentToRoster, and afterwards the roster's UserType 5
        /// students whose UserID was not looked up from the file are dropped.
        /// </summary>
        public void
        importRoster(Hashtable userHash,ArrayList responseBodyArrayList,Boolean dropAdd=false)
        { // dropAdd: the Drop/Add wizard, which updates the posted RosterID instead of creating a roster
            int iDBRetVal = -1;
            String sql=null;
            String strMessage=null;
            Boolean gotAtLeastOneRosterUser=false;
            int currentRosterID=-1;
            int rosterOwnerID=0;
            // In dropAdd mode this collects the UserID found by ticket for every student read from
            // the file; the drop step at the end compares against it.
            ArrayList listedUserIDs = new ArrayList();
            HttpRequest ocw = (HttpRequest)userHash["HttpRequest"];
            // Each field has the same seven settings: ArrivalOrder, StartColumn, EndColumn,
            // FieldNumber, Breaker, Terminator and LinesToFeed. LineFeedBegin and RemoveHyphens
            // apply to the whole file.
            String sRosterOwnerID = ocw["OwnerID"];
            String sImportedRosterTitle =
                ocw["Title"];
            HttpPostedFile hpfImportFile =
                ocw.Files["ImportFrom"];
            String sLineFeedBegin = ocw["LineFeedBegin"];
            String sFirstNameArrivalOrder = ocw["FirstNameArrivalOrder"];
            String sFirstNameStartColumn = ocw["FirstNameStartColumn"];
            String sFirstNameEndColumn =
                    ocw["FirstNameEndColumn"];
            String sFirstNameFieldNumber =
                        ocw["FirstNameFieldNumber"];
            String sFirstNameBreaker =
                    ocw["FirstNameBreaker"];
            String sFirstNameTerminator =
                    ocw["FirstNameTerminator"];
            String sFirstNameLinesToFeed = ocw["FirstNameLinesToFeed"];

            String sLastNameArrivalOrder = ocw["LastNameArrivalOrder"];
            String sLastNameStartColumn = ocw["LastNameStartColumn"];
            String sLastNameEndColumn = ocw["LastNameEndColumn"];
            String sLastNameFieldNumber = ocw["LastNameFieldNumber"];
            String sLastNameBreaker = ocw["LastNameBreaker"];
            String sLastNameTerminator = ocw["LastNameTerminator"];
            String sLastNameLinesToFeed = ocw["LastNameLinesToFeed"];

            String sTicketArrivalOrder = ocw["TicketArrivalOrder"];
            String sTicketStartColumn = ocw["TicketStartColumn"];
            String sTicketEndColumn = ocw["TicketEndColumn"];
            String sTicketFieldNumber = ocw["TicketFieldNumber"];
            String sTicketBreaker = ocw["TicketBreaker"];
            String sTicketTerminator = ocw["TicketTerminator"];
            String sTicketLinesToFeed = ocw["TicketLinesToFeed"];
            String sRemoveHyphens = ocw["RemoveHyphens"];

            // Owner and title are required only when dropAdd is false, and RosterID must parse
            // only when it is true. The file and all three arrival orders are required in both
            // modes. In dropAdd mode rosterOwnerID stays 0, and currentRosterID receives the
            // parsed RosterID here.
            if (
               !dropAdd && ((sRosterOwnerID == null)||
                (sRosterOwnerID.CompareTo("")==0)||
                (!Int32.TryParse(sRosterOwnerID, out rosterOwnerID))||
                (sImportedRosterTitle==null)||
                (sImportedRosterTitle.CompareTo("")==0))||
                (dropAdd && !Int32.TryParse(ocw["RosterID"], out currentRosterID))||
                (hpfImportFile==null)||
                (sFirstNameArrivalOrder==null)||
                (sFirstNameArrivalOrder.CompareTo("")==0)||
                (sLastNameArrivalOrder==null)||
                (sLastNameArrivalOrder.CompareTo("")==0)||
                (sTicketArrivalOrder==null)||
                (sTicketArrivalOrder.CompareTo("")==0)
            )
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Roster",
                    "A field was left blank on the Roster Import form.",
                    "The roster cannot be imported.","","",
                    userHash,responseBodyArrayList);
                return;
            }
            // Here's the Roster creator doing this job
            // first a check of the user's data for sensibility
            if ((sLineFeedBegin==null)||(sLineFeedBegin.CompareTo("")==0))
            {
                // The optional settings get defaults when blank. Start and end columns become -1,
                // field numbers and line counts "0", breakers and terminators empty, and
                // RemoveHyphens "No". These are the values parseFieldForImport receives for
                // settings left blank.
                sLineFeedBegin = "0";
            }
            if ((sFirstNameStartColumn==null)||
                (sFirstNameStartColumn.CompareTo("")==0))
            {
                sFirstNameStartColumn = "-1";
            }
            if ((sFirstNameEndColumn==null)||
                (sFirstNameEndColumn.CompareTo("")==0))
            {
                sFirstNameEndColumn = "-1";
            }
            if ((sFirstNameFieldNumber==null)||
                (sFirstNameFieldNumber.CompareTo("")==0))
            {
                sFirstNameFieldNumber = "0";
            }
            if ((sFirstNameBreaker==null)||(sFirstNameBreaker.CompareTo("")==0))
            {
                sFirstNameBreaker = "";
            }
            if ((sFirstNameTerminator==null)||
                (sFirstNameTerminator.CompareTo("")==0))
            {
                sFirstNameTerminator = "";
            }
            if ((sFirstNameLinesToFeed==null)||
                (sFirstNameLinesToFeed.CompareTo("")==0))
            {
                sFirstNameLinesToFeed = "0";
            }
            if ((sLastNameStartColumn==null)||
                (sLastNameStartColumn.CompareTo("")==0))
            {
                sLastNameStartColumn = "-1";
            }
            if ((sLastNameEndColumn==null)||
                (sLastNameEndColumn.CompareTo("")==0))
            {
                sLastNameEndColumn = "-1";
            }
            if ((sLastNameFieldNumber==null)||
                (sLastNameFieldNumber.CompareTo("")==0))
            {
                sLastNameFieldNumber = "0";
            }
            if ((sLastNameBreaker==null)||
                (sLastNameBreaker.CompareTo("")==0))
            {
                sLastNameBreaker = "";
            }
            if ((sLastNameTerminator==null)||
                (sLastNameTerminator.CompareTo("")==0))
            {
                sLastNameTerminator = "";
            }
            if ((sLastNameLinesToFeed==null)||
                (sLastNameLinesToFeed.CompareTo("")==0))
            {
                sLastNameLinesToFeed = "0";
            }
            if ((sTicketStartColumn==null)||
                (sTicketStartColumn.CompareTo("")==0))
            {
                sTicketStartColumn = "-1";
            }
            if ((sTicketEndColumn==null)||
                (sTicketEndColumn.CompareTo("")==0))
            {
                sTicketEndColumn = "-1";
            }
            if ((sTicketFieldNumber==null)||
                (sTicketFieldNumber.CompareTo("")==0))
            {
                sTicketFieldNumber = "0";
            }
            if ((sTicketBreaker==null)||(sTicketBreaker.CompareTo("")==0))
            {
                sTicketBreaker = "";
            }
            if ((sTicketTerminator==null)||
                (sTicketTerminator.CompareTo("")==0))
            {
                sTicketTerminator = "";
            }
            if ((sTicketLinesToFeed==null)||
                (sTicketLinesToFeed.CompareTo("")==0))
            {
                sTicketLinesToFeed = "0";
            }
            if ((sRemoveHyphens==null)||
                (sRemoveHyphens.CompareTo("")==0))
            {
                sRemoveHyphens = "No";
            }
            // check arrival orders
            if ((sFirstNameArrivalOrder.CompareTo(sLastNameArrivalOrder)==0)||
                (sLastNameArrivalOrder.CompareTo(sTicketArrivalOrder)==0)||
                (sFirstNameArrivalOrder.CompareTo(sTicketArrivalOrder)==0))
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Roster",
                    "Each element to be imported must have",
                    "a unique arrival order.",
                     "The roster cannot be imported because your",
                     "Import a Roster form had redundant arrival orders.",
                    userHash,responseBodyArrayList);
                return;
            }
            // && binds tighter than ||, so each group of three tests one field; the form is
            // rejected when any single field's order is not "1", "2" or "3", e.g. "4" or "01".
            if ((sFirstNameArrivalOrder.CompareTo("1")!=0)&&
                (sFirstNameArrivalOrder.CompareTo("2")!=0)&&
                (sFirstNameArrivalOrder.CompareTo("3")!=0)||
                (sLastNameArrivalOrder.CompareTo("1")!=0)&&
                (sLastNameArrivalOrder.CompareTo("2")!=0)&&
                (sLastNameArrivalOrder.CompareTo("3")!=0)||
                (sTicketArrivalOrder.CompareTo("1")!=0)&&
                (sTicketArrivalOrder.CompareTo("2")!=0)&&
                (sTicketArrivalOrder.CompareTo("3")!=0))
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Roster",
                    "The arrival order values must equal 1, 2, or 3.",
                    "The roster cannot be imported because your",
                     "Import a Roster form had other arrival values.","",
                    userHash,responseBodyArrayList);
                return;
            }
            Boolean remainingEntryCode = false;
            strMessage="";
            // Verify the roster's title is not already in use
            sql = "select * from RosterIndex where Title = '"+
                        ConvertCriticalCharsToHtmlHexCodes(sImportedRosterTitle)
                        +"'";
            // A null scalar means the encoded title is free. This check runs in dropAdd mode as
            // well, against whatever Title was posted.
            Object oRemainingEntryCode = SubmitSqlExecuteScalar(sql,userHash);
            if (oRemainingEntryCode != null)
            {
                remainingEntryCode = true;
            }
            if (remainingEntryCode == true)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Roster",
                    "The roster title you specified for the",
                    "imported roster is already in use.",
                    "The roster cannot be imported because",
                     "each roster must have a unique name.",
                    userHash,responseBodyArrayList);
                return;
            }
            ArrayList arrayListOfFileContents = new ArrayList();
            // A failed read ends the import before any heading is written or any row inserted.
            Boolean success = getPostedFileIntoArrayList(hpfImportFile,arrayListOfFileContents);
            if (!success)
            {
                this.AppendHtmlTotalFeedbackMessage(
                    "Import a Roster",
                    "An error occurred uploading the file",
                    "so the roster was not imported.","",
                    "If this error keeps happening, notify your Serf administrator.",
                    userHash,responseBodyArrayList);
                return;
            }
            AppendHtmlHeading(
                    "Roster Import Results",true,false,2,userHash,responseBodyArrayList);
            // The results are written inside a field frame that the normal and dropAdd endings
            // close with ConcludeHtmlGenericFieldFrame.
            BeginHtmlGenericFieldFrame(true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                    "Printed below are the results of importing the roster.",
                    true,responseBodyArrayList);
            // Convert values for later use
            int kickoff = Convert.ToInt32(sLineFeedBegin);
            // Skip lines, if that is selected
            int linesToSkip = kickoff;
            // Skipping as many lines as the file holds, or more, leaves nothing to read. For
            // example, a 5-line file with LineFeedBegin 5 is rejected, while 4 starts on the last
            // line. An empty file always lands here and gets its own message.
            if (linesToSkip >= arrayListOfFileContents.Count)
            {
                if (arrayListOfFileContents.Count == 0)
                {
                    this.AppendHtmlTotalFeedbackMessage(
                    "Roster Not Imported",
                    "The source file was empty.","","","",
                    userHash,responseBodyArrayList);
                    return;
                }
                this.AppendHtmlTotalFeedbackMessage(
                    "Roster Not Imported",
                    "You told Serf to skip more lines at the beginning",
                    "of the data than the data stream contains.","","",
                    userHash,responseBodyArrayList);
                return;
            }
            String firstName = "";
            String lastName = "";
            String ticket = "";
            // Get row extraction instructions per type of field in the row
            int countdown = Convert.ToInt32(sFirstNameArrivalOrder);
            int firstNameStartColumn = Convert.ToInt32(sFirstNameStartColumn);
            int firstNameEndColumn = Convert.ToInt32(sFirstNameEndColumn);
            int firstNameFieldNumber = Convert.ToInt32(sFirstNameFieldNumber);
            int firstNameLinesToFeed = Convert.ToInt32(sFirstNameLinesToFeed);
            int lastNameArrivalOrder = Convert.ToInt32(sLastNameArrivalOrder);
            int lastNameStartColumn = Convert.ToInt32(sLastNameStartColumn);
            int lastNameEndColumn = Convert.ToInt32(sLastNameEndColumn);
            int lastNameFieldNumber = Convert.ToInt32(sLastNameFieldNumber);
            int lastNameLinesToFeed = Convert.ToInt32(sLastNameLinesToFeed);
            int ticketArrivalOrder = Convert.ToInt32(sTicketArrivalOrder);
            int ticketStartColumn = Convert.ToInt32(sTicketStartColumn);
            int ticketEndColumn = Convert.ToInt32(sTicketEndColumn);
            int ticketFieldNumber = Convert.ToInt32(sTicketFieldNumber);
            int ticketLinesToFeed = Convert.ToInt32(sTicketLinesToFeed);
            Boolean removeHyphens = false;
            // Only the exact string "Yes" turns this on, and it is passed only to the ticket
            // extraction.
            if ((sRemoveHyphens!=null)&&
                (sRemoveHyphens.CompareTo("Yes")==0))
            {
                removeHyphens = true;
            }
            // The outer loop to keep going through the rosterData data
            Boolean sequenceComplete = false;
            // currentDataLine is always the line at index kickoff. locationInReadingRosterData
            // counts 1 to 3 through one student's fields, and lastLineReadFromRosterData holds
            // kickoff as it was when the current student began, so the end of a student can tell
            // whether any LinesToFeed moved it.
            String currentDataLine = (String)arrayListOfFileContents[kickoff];
            int locationInReadingRosterData = 1;
            int lastLineReadFromRosterData = kickoff;
            // Each pass extracts one field; the loop stops when kickoff moves past the last line,
            // checked at the bottom of every pass.
            while (!sequenceComplete)
            {
                // Because the arrival orders are a permutation of 1 to 3, exactly one of these
                // three branches runs for each reading position.
                if (countdown == locationInReadingRosterData)
                { // Extract a first name
                    firstName = parseFieldForImport(
                        currentDataLine,
                        firstNameStartColumn,
                        firstNameEndColumn,
                        firstNameFieldNumber,
                        sFirstNameBreaker,
                        sFirstNameTerminator,
                        false,
                        userHash,responseBodyArrayList);
                    // mandatory extraction, so fatal if failure off
                    if (firstName == null)
                    {
                        // Students completed before this failure stay in the database and on the
                        // page; only the rest of the file is abandoned.
                        ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                        return;
                    }
                    // LinesToFeed moves the next field onto a later line. For example, with names
                    // on one line and the ticket on the next, the field read second would feed 1
                    // line, so the third field is read from the following line.
                    if (firstNameLinesToFeed > 0)
                    {
                        kickoff = kickoff + firstNameLinesToFeed;
                    }
                }
                else if (lastNameArrivalOrder == locationInReadingRosterData)
                { // Extract a last name
                    lastName = parseFieldForImport(
                        currentDataLine,
                        lastNameStartColumn,
                        lastNameEndColumn,
                        lastNameFieldNumber,
                        sLastNameBreaker,
                        sLastNameTerminator,
                        false,
                        userHash,responseBodyArrayList);
                    // mandatory extraction, so fatal if failure off
                    if (lastName == null)
                    {
                        ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                        return;
                    }
                    if (lastNameLinesToFeed > 0)
                    {
                        kickoff = kickoff + lastNameLinesToFeed;
                    }
                }
                else if (ticketArrivalOrder == locationInReadingRosterData)
                { // Extract a ticket
                    ticket = parseFieldForImport(
                        currentDataLine,
                        ticketStartColumn,
                        ticketEndColumn,
                        ticketFieldNumber,
                        sTicketBreaker,
                        sTicketTerminator,
                        removeHyphens,
                        userHash,responseBodyArrayList);
                    // mandatory extraction, so fatal if failure off
                    if (ticket == null)
                    {
                        ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                        return;
                    }
                    if (ticketLinesToFeed > 0)
                    {
                        kickoff = kickoff + ticketLinesToFeed;
                    }
                }
                // Positions 1 and 2 just advance the position; reaching 3 means all three fields
                // have been read, and the student is stored by one of the branches below.
                if (locationInReadingRosterData<3)
                { // we are still in the middle of extracting this student
                    locationInReadingRosterData++;
                }
                else if (dropAdd)
                { // the wizard adds the student by ticket, then reads on
                    // The wizard hands the student to createAddStudentToRoster with the posted
                    // RosterID and does no Users or Rosters inserts of its own here.
                    new SystemRequest().createAddStudentToRoster(userHash,responseBodyArrayList,firstName,lastName,ticket,currentRosterID);
                    // The UserID is looked up by encoded ticket with a parameter and recorded so
                    // the drop step knows this student was listed.
                    listedUserIDs.Add(SubmitSqlExecuteScalarWithParameters("select UserID from Users where Ticket = @p0",ConvertCriticalCharsToHtmlHexCodes(ticket)));
                    locationInReadingRosterData = 1;
                    if (kickoff == lastLineReadFromRosterData) kickoff++;
                    lastLineReadFromRosterData = kickoff;
                }
                else
                { // We're done teasing a student out of the roster data
                    this.AppendHtmlBreak(responseBodyArrayList);
                    strMessage = "Serf rostered the student named "+
                        HttpUtility.HtmlEncode(firstName)+" "+
                        HttpUtility.HtmlEncode(lastName)+
                        " with the ticket "+
                        ConvertCriticalCharsToHtmlHexCodes(ticket)+
                        ".";
                    this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                        strMessage,true,responseBodyArrayList);
                    // do this roster user's UserTable entry
                    int currentUserID = -1;
                    // The ticket acts as the user key: an existing Users row with this encoded
                    // ticket is reused rather than creating a new user.
                    sql =
                        "select UserID, FirstName, LastName, SerfName "+
                        "from Users where Ticket = '"+
                            ConvertCriticalCharsToHtmlHexCodes(ticket)+"'";
                    SqlDataReader userReader =
                            SubmitSqlExecuteReader(sql,true,userHash);
                    String currentFirstName=null;
                    String currentLastName=null;
                    if (userReader!=null)
                    {
                        if (userReader.Read())
                        {
                            currentUserID = (int)userReader["UserID"];
                            currentFirstName = (String)userReader["FirstName"];
                            currentLastName = (String)userReader["LastName"];
                            _ = (String)userReader["SerfName"];
                        }
                        userReader.Close();
                    }
                    // For an existing user the page reports the stored name, decoded from its hex
                    // codes, and no Users row is written.
                    if (currentUserID != -1)
                    {
                         strMessage =
                            "A user with the Ticket "+
                             HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(ticket,false)) +
                            " already existed, so that user was placed on the roster.";
                        this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                strMessage,true,responseBodyArrayList);
                        strMessage =
                            "The user's name is "+
                            HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(currentFirstName,false))+
                            " "+HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(currentLastName,false))+".";
                        this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                strMessage,true,responseBodyArrayList);
                    }
                    else
                    {
                        // Create a Users table entry for the student
                        // Get the identity to place the student on
                        int identityUserTable =
                            GetIdentityForColumnInTable("Users","UserID",userHash,responseBodyArrayList);
                        // A 0 identity ends the whole import at this student; earlier students
                        // stay as written.
                        if (identityUserTable == 0)
                        {
                            return;
                        }
                         // A positional insert of twelve values, so it depends on the Users column
                         // order. New students get 5 in the sixth position, the encoded names and
                         // ticket, and empty strings or zeros elsewhere.
                         sql =
                                "insert into Users values ("+
                                identityUserTable+", "+
                                "'', '', '"+
                                ConvertCriticalCharsToHtmlHexCodes(firstName)+
                                "', '"+
                                ConvertCriticalCharsToHtmlHexCodes(lastName)+
                                "', 5, '', '', '"+
                                ConvertCriticalCharsToHtmlHexCodes(ticket)+
                                "', 0, 0, '')";
                        iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
                        // A failed user insert is reported and ends the import, so later lines of
                        // the file are not processed.
                        if (iDBRetVal == 0)
                        {
                            strMessage =
                                "The student with ticket "+HttpUtility.HtmlEncode(ticket)+
                                " was not created due to an SQL problem.";
                             this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                strMessage,true,responseBodyArrayList);
                            return;
                        }
                        strMessage =
                            "Serf created a new student named "+
                            HttpUtility.HtmlEncode(firstName)+" "+HttpUtility.HtmlEncode(lastName)+
                            " with the ticket "+HttpUtility.HtmlEncode(ticket)+".";
                        this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                            strMessage,true,responseBodyArrayList);
                    }
                    // Create a RosterIndex entry for this roster if not yet done
                    if (!gotAtLeastOneRosterUser)
                    {
                        gotAtLeastOneRosterUser = true;
                        int identityRosterIndex =
                            GetIdentityForColumnInTable("RosterIndex","RosterID",userHash,responseBodyArrayList);
                        if (identityRosterIndex == 0)
                        {
                            return;
                        }
                        // Positional insert of RosterID, owner and encoded title, so it depends on
                        // the RosterIndex column order.
                        sql =
                                "insert into RosterIndex values ("+
                                identityRosterIndex+", "+
                                rosterOwnerID+", '"+
                                ConvertCriticalCharsToHtmlHexCodes(sImportedRosterTitle.ToString())+"'"+
                                ")";
                        iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
                        if (iDBRetVal == 0)
                        {
                            this.AppendHtmlTotalFeedbackMessage(
                                "Roster Not Created",
                                "An error has occurred creating a slot for the imported roster.",
                                "The roster was not created","","",
                                userHash,responseBodyArrayList);
                            return;
                        }
                        // Get the RosterID for any Rosters table rows
                        currentRosterID = -1;
                        strMessage="";
                        // Find the new roster's RosterID
                        sql = "select RosterID from RosterIndex where Title = '"+
                                ConvertCriticalCharsToHtmlHexCodes(sImportedRosterTitle)+"'";
                        Object oCurrentRosterID = SubmitSqlExecuteScalar(sql,userHash);
                        if (oCurrentRosterID != null)
                        {
                            currentRosterID = (int)oCurrentRosterID;
                        }
                        if (currentRosterID == -1)
                        {
                            this.AppendHtmlTotalFeedbackMessage(
                                "Roster Not Imported",
                                "An error occurred obtaining the ID from the newly created Roster.",
                                "The imported Roster was not created.","","",
                                userHash,responseBodyArrayList);
                            return;
                        }
                    }
                    // If we didn't have a preexisting User table entry, get its ID now
                    if (currentUserID==-1)
                    {
                        // A newly inserted user's ID is read back by the same encoded ticket used
                        // in the insert.
                        sql =
                            "select UserID from Users where Ticket = '"+
                            ConvertCriticalCharsToHtmlHexCodes(ticket)+"'";
                        Object oCurrentUserID = SubmitSqlExecuteScalar(sql,userHash);
                        if (oCurrentUserID != null)
                        {
                            currentUserID = (int)oCurrentUserID;
                        }
                    }
                    // Create a roster entry for this student in this Roster
                        sql = "insert into Rosters values ("+
                                currentRosterID+", "+
                                currentUserID+")";
                        iDBRetVal = SubmitSQLExecuteNonQuery(sql, userHash);
                        // A failed Rosters insert is reported, but unlike the failures above it
                        // does not stop the import; the loop goes on to the next student.
                        if (iDBRetVal == 0)
                        {
                            strMessage =
                                "Serf was <b>unable</b> to add the student named "+
                                HttpUtility.HtmlEncode(firstName)+" "+HttpUtility.HtmlEncode(lastName)+" to  roster "+
                                currentRosterID+".";
                            this.AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                                strMessage,true,responseBodyArrayList);
                        }
                    // Resetting the position starts the next student with the field whose arrival
                    // order is 1.
                    locationInReadingRosterData = 1;
                    // feed-forward for a no-data procedure field descriptor
                    if (kickoff == lastLineReadFromRosterData)
                    {
                        kickoff++;
                    }
                    lastLineReadFromRosterData = kickoff;
                }
                // The next line is loaded only while kickoff is still inside the file; the first
                // time it runs past the end, the loop finishes after the current pass.
                if (kickoff < arrayListOfFileContents.Count)
                {
                    currentDataLine = (String)arrayListOfFileContents[kickoff];
                }
                else
                {
                    sequenceComplete = true;
                }
            }
            // The wizard skips the roster summary and only closes the frame after the drop step.
            if (dropAdd)
            { // and drops the roster's students that the file does not list
                // Only students on this roster whose Users row has UserType 5 are considered. Each
                // such UserID missing from listedUserIDs is passed as a string to
                // dropStudentFromRoster. Contains compares boxed values with Equals, so an int
                // UserID from the scalar lookup matches the same int read from the row.
                foreach (System.Data.DataRow row in SelectRowsWithParameters("select UserID from Rosters where RosterID = @RosterID and UserID in (select UserID from Users where UserType = 5)",new SqlParameter("@RosterID",currentRosterID)).Rows)
                    if (!listedUserIDs.Contains(row["UserID"])) new Roster().dropStudentFromRoster(userHash,responseBodyArrayList,"" + row["UserID"]);
                ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
                return;
            }
            // Inform the user of the results of Importing
            AppendHtmlBreak(responseBodyArrayList);
            // The title is decoded from its hex codes and then HTML-encoded for display.
            strMessage =
                 "All done; the roster named \""+
                 HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sImportedRosterTitle,false))+
                "\"";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                 strMessage,true,responseBodyArrayList);
            strMessage = "has the Serf RosterID "+currentRosterID+".";
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,
                 strMessage,true,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            // After the frame is closed, the option links for the caller's user type and level are
            // appended below the results.
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList);
        }
    }
}
