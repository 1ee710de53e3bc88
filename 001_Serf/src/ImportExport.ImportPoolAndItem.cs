/*
 * Imports pools and test items from an uploaded export file, and builds the forms used to pick a
 * module, pool or item to export. Each import reads the posted file into lines and splits them at
 * header lines containing "serf exported". The main object gets one list, and each item or
 * diagnosis gets its own list. The import then inserts a new index row and hands each list to
 * importFromArrayListIntoTable. That call fills parallel old-ID and new-ID lists, which later
 * steps search to find each item's or diagnosis's new ID, so the main object must be imported
 * before its items, and items before diagnoses. The display methods only append form HTML to
 * responseBodyArrayList, filtering the dropdown by level, user and course from userHash.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Configuration.Assemblies;
using System.Diagnostics;


namespace Serf {
    public partial class ImportExport : Utility {

        /// <summary>
        /// Reads OwnerID, Title and the ImportFrom upload from the request in userHash, inserts a
        /// new PoolIndex row, then imports the pool body, each item and each diagnosis, in that
        /// order. Failures before the pool insert end with a feedback message. Failures while
        /// matching item IDs or updating items return with no message, leaving whatever was already
        /// written.
        /// </summary>
        public void importPool(Hashtable userHash,ArrayList responseBodyArrayList) {
            HttpResponse httpResponse = (HttpResponse)userHash["HttpResponse"];
            string sSQLCommand = null;
            int nRowsAffected = 0;
            bool bSuccess;
            string sStatement;
            string sLine = null;
            int nRow = 0;
            int j;
            int m;
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sOwnerID = httpRequest["OwnerID"];
            string sTitle = httpRequest["Title"];
            HttpPostedFile postedFile = httpRequest.Files["ImportFrom"];
            // An empty-string OwnerID or Title, or a missing upload, stops the import here; a
            // Title made only of spaces still passes this check.
            if(sOwnerID == null || sOwnerID.CompareTo("") == 0 || sTitle == null || sTitle.CompareTo("") == 0 || postedFile == null) {
                AppendHtmlTotalFeedbackMessage("Import a Pool","A field was left blank on the Pool Import form.","The pool cannot be imported.","","",userHash,responseBodyArrayList);
                return;
            }
            int nOwnerID;
            // OwnerID is written unquoted into the insert below, so it must parse as an int; a
            // value such as "12a" fails here with a feedback message.
            if(!int.TryParse(sOwnerID,out nOwnerID)) {
                AppendHtmlTotalFeedbackMessage("Import a Pool","The owner ID on the Pool Import form is not a number.","The pool cannot be imported.","","",userHash,responseBodyArrayList);
                return;
            }
            ArrayList arrayList = new ArrayList();
            // The later code casts each element of arrayList to string and treats it as one line
            // of the file.
            bool bCouldGetFileIntoArrayList = getPostedFileIntoArrayList(postedFile,arrayList);
            if(!bCouldGetFileIntoArrayList) {
                AppendHtmlTotalFeedbackMessage("Import a Pool","An error occurred uploading the file","so the pool was not imported.","","If this error keeps happening, notify your Serf administrator.",userHash,responseBodyArrayList);
                return;
            }
            // create separate arraylists for the pool index, each itemindex, and each diagnosisindex,
            // because an import file can contain multiple diagnoses and items, which will be pushed
            // into the separate arraylists at different times.
            ArrayList arrayListForPoolHeaderAndObjects = new ArrayList(); // used for pool
            ArrayList arrayListWithItemArrayLists = new ArrayList();      // used for test items found in Pool file.
            ArrayList arrayListWithDiagnosticArrayLists = new ArrayList();   // used for each diagnosis found in Pool file.
            // Points at whichever list is receiving lines at the moment; it is switched each time
            // a header line is seen.
            ArrayList arrayListWithCurArrayLists = null;
            ArrayList arrayListNewObject = null;
            ArrayList arrayListST = null;
            ArrayList arrayListDAI = null;
            // The mode numbers only choose a target list; pool mode is the starting value before
            // any header has been read.
            int nMode_ImportPoolIndex = 2;
            int nMode_ImportTestItems = 3;
            int nMode_ImportDiagnoses = 4;
            int nHowToReceiveInput = nMode_ImportPoolIndex;
            int nChar = 0;
            int i = 0;
            string sHTML;

            // find the position from which to start importing the pool.
            int startOfExportedObject = findStartOfExportedObject(arrayList);
            if (startOfExportedObject == -1 )
            {
                sHTML = "<p>First line of header invalid: " + sLine;
                httpResponse.Write(sHTML);
                httpResponse.Flush();
                return;
            }
            // import the pool index and items into arrays
            i = startOfExportedObject;
            // Every line from the start index onward lands in the current list, so each list
            // begins with its own header and keeps the lines up to the next header.
            for(; i < arrayList.Count; i++) {
                sLine = (string)arrayList[i];
                // Header detection ignores case, but the keyword checks that follow are
                // case-sensitive.
                if(sLine.ToLower().IndexOf("serf exported") != -1) {
                    // decide which arraylist to import the rows into
                    nHowToReceiveInput = -1;
                    // The checks run in the order Pool, Item, Diagnosis, and a later match
                    // overrides an earlier one; a header containing both "Item" and "Diagnosis" is
                    // treated as a diagnosis.
                    nChar = sLine.IndexOf("Pool");
                    if(nChar != -1) {
                        nHowToReceiveInput = nMode_ImportPoolIndex;
                    }
                    nChar = sLine.IndexOf("Item");
                    if(nChar != -1) {
                        nHowToReceiveInput = nMode_ImportTestItems;
                    }
                    nChar = sLine.IndexOf("Diagnosis");
                    if(nChar != -1) {
                        nHowToReceiveInput = nMode_ImportDiagnoses;
                    }
                    // A header with none of the three keywords aborts the whole import before
                    // anything is written to the database.
                    if(nHowToReceiveInput == -1) {
                        AppendHtmlTotalFeedbackMessage("Pool Not Imported","The receive mode could not be determined for the import type",sLine,"","",userHash,responseBodyArrayList);
                        return;
                    }
                    // Pool mode reuses the single pool list, so a second Pool header appends to
                    // the same list instead of starting a new one.
                    if(nHowToReceiveInput == nMode_ImportPoolIndex) {
                        arrayListWithCurArrayLists = arrayListForPoolHeaderAndObjects;
                    }
                    else {
                        // Each Item or Diagnosis header starts a fresh list, so a file holding
                        // three items yields three entries in arrayListWithItemArrayLists, in file
                        // order.
                        arrayListNewObject = new ArrayList();
                        arrayListWithCurArrayLists = arrayListNewObject;
                        if(nHowToReceiveInput == nMode_ImportTestItems) {
                            arrayListWithItemArrayLists.Add(arrayListNewObject);
                        }
                        else if(nHowToReceiveInput == nMode_ImportDiagnoses) {
                            arrayListWithDiagnosticArrayLists.Add(arrayListNewObject);
                        }
                    }
                    // The header line is stored as element 0; the parsing below reads element 0
                    // for the type and ID and element 2 for the title.
                    arrayListWithCurArrayLists.Add(sLine); // add the first line of the ST set to the arraylist
                    continue;
                }
                else {
                    arrayListWithCurArrayLists.Add(sLine); // for subsequent lines of the ST set
                }

            }
            // These are parallel lists: importFromArrayListIntoTable appends an old ID from the
            // file and the new ID it assigned at the same position, and the loops below read them
            // by matching index.
            ArrayList arrayListOldItemIDs = new ArrayList();
            ArrayList arrayListNewItemIDs = new ArrayList();
            ArrayList arrayListOldDiagnosticIndexIDs = new ArrayList();
            ArrayList arrayListNewDiagnosticIndexIDs = new ArrayList();

            // The old ID is everything after "ID=" to the end of the header line; for a header
            // ending in "ID=57", sOldPoolID is "57".
            sLine = (string)arrayListForPoolHeaderAndObjects[0];
            j = sLine.IndexOf("ID=");
            string sOldPoolID = "" + sLine.Substring(j+3);
            // The title is everything after "Title: " on the third line of the pool list.
            sLine = (string)arrayListForPoolHeaderAndObjects[2];
            m = sLine.IndexOf("Title: ");
            string sOldTitle = "" + sLine.Substring(m+7);
            // The file's title is kept only when the form title is blank after trimming; because
            // an empty Title was rejected above, this happens only for a title made of spaces.
            string sNewTitle = sOldTitle;
            if (sTitle.Trim().Length > 0)
                sNewTitle = sTitle;

            // The insert lists its values by position, so they must match the PoolIndex column
            // order: new ID, owner, import time, title.
            int nNewPoolID = GetIdentityForColumnInTable("PoolIndex","PoolID",userHash,responseBodyArrayList);
            JavaDate javaDateNow = new JavaDate();
            // The import time is written into the statement between single quotes, as a string
            // literal.
            long nTimeStampImportOccurred = javaDateNow.getTime();
            sSQLCommand = "";
            sSQLCommand = sSQLCommand + "insert into PoolIndex values (";
            sSQLCommand = sSQLCommand + nNewPoolID + ", ";
            sSQLCommand = sSQLCommand + nOwnerID + ", ";
            sSQLCommand = sSQLCommand + "'" + nTimeStampImportOccurred + "', ";
            // The title is passed through ReplaceCRLFCodeWithCRLF and then
            // ConvertCriticalCharsToHtmlHexCodes before it is placed between single quotes.
            sSQLCommand = sSQLCommand + "'" + ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(sNewTitle,userHash,responseBodyArrayList)) + "')";
            Debug.WriteLine("<br>" + sSQLCommand);
            nRowsAffected = SubmitSQLExecuteNonQuery(sSQLCommand,userHash);
            // If no row was inserted, the method ends with no message and nothing else is written.
            if(nRowsAffected == 0) {
                return;
            }
            // Imports the pool's own lines under the new PoolID. Each item ID found in them is
            // recorded, with its new ID, in arrayListOldItemIDs and arrayListNewItemIDs, which the
            // item loop depends on.
            bSuccess = importFromArrayListIntoTable(nNewPoolID,false,/* bShowErrorMessages */ true,false,arrayListForPoolHeaderAndObjects,"Pools","Pool",arrayListOldItemIDs,arrayListNewItemIDs,null,null,null,null,sNewTitle,null,null,userHash,responseBodyArrayList);
            // for each item ST set, find the item ID and update the new item index row
            i = 0;
            // Items are handled only after the pool body because their new IDs come from the
            // mapping built by that call.
            for(; i < arrayListWithItemArrayLists.Count; i++) {
                arrayListST = (ArrayList)arrayListWithItemArrayLists[i];
                sStatement = (string)arrayListST[0];
                // The category is the text between "Type=" and the next space; for a header
                // containing "Type=3 ID=88", sCategory is "3" and sOldItemID is "88".
                int p = sStatement.IndexOf("Type=");
                int s = sStatement.IndexOf(" ",p);
                string sCategory = "" + sStatement.Substring(p+5,s - (p+5));
                j = sStatement.IndexOf("ID=");
                string sOldItemID = "" + sStatement.Substring(j+3);
                sStatement = (string)arrayListST[2];
                m = sStatement.IndexOf("Title: ");
                string sItemTitle = "" + sStatement.Substring(m+7);
                bool bFound = false;
                nRow = 0;
                string sIthOldItemID = "";
                string sNewItemID = "";
                // Linear search of the recorded old item IDs. If the list is empty or no entry
                // matches, the whole method returns, leaving the pool and any earlier items
                // already written.
                while(!bFound) {
                    if(arrayListOldItemIDs.Count == 0) {
                        return;
                    }
                    // The new ID is taken from the same position nRow in the parallel new-ID list.
                    sIthOldItemID = (string)arrayListOldItemIDs[nRow];
                    if(sIthOldItemID.CompareTo(sOldItemID) == 0) {
                        bFound = true;
                        sNewItemID = (string)arrayListNewItemIDs[nRow];
                    }
                    else {
                        nRow++;
                        if(nRow >= arrayListOldItemIDs.Count) {
                            return;
                        }
                    }
                }
                int nCategory;
                // A non-numeric category also ends the method without any message.
                if(!int.TryParse(sCategory,out nCategory)) {
                    return;
                }
                javaDateNow = new JavaDate();
                nTimeStampImportOccurred = javaDateNow.getTime();
                sSQLCommand = "";
                // The row for sNewItemID is expected to exist already, so this is an update. It
                // sets the importing owner, the header's category, a fresh import time and the
                // item title.
                sSQLCommand = sSQLCommand + "update ItemIndex set OwnerID = " +  nOwnerID + ", ";
                sSQLCommand = sSQLCommand + "Category = " + nCategory + ", ";
                sSQLCommand = sSQLCommand + "TimeCreated = '" + nTimeStampImportOccurred + "', ";
                sSQLCommand = sSQLCommand + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(sItemTitle,userHash,responseBodyArrayList)) + "' ";
                sSQLCommand = sSQLCommand + "where ItemID = " + sNewItemID;
                nRowsAffected = SubmitSQLExecuteNonQuery(sSQLCommand,userHash);
                // Zero affected rows means no ItemIndex row had the new ID, and the method
                // returns.
                if(nRowsAffected == 0) {
                    return;
                }
                // The ID lists hold strings, so the mapped ID is converted back to an int before
                // use.
                int nNewItemID = System.Convert.ToInt32(sNewItemID);
                // Imports the item's lines under its new ID. Diagnosis IDs found in them are
                // recorded with their new IDs in the diagnostic lists, which accumulate across all
                // items for the diagnosis loop.
                bSuccess = importFromArrayListIntoTable(nNewItemID,false,/* bShowErrorMessages */ true,false,arrayListST,"Items","TestItem",arrayListOldDiagnosticIndexIDs,arrayListNewDiagnosticIndexIDs,null,null,
                                                        arrayListOldItemIDs,arrayListNewItemIDs,sItemTitle,null,null,userHash,responseBodyArrayList);
            }
            // finally import each diagnosis
            i = 0;
            // Diagnoses come last because their new IDs come from the mappings built while
            // importing the items.
            for(; i < arrayListWithDiagnosticArrayLists.Count; i++) {
                arrayListDAI = (ArrayList)arrayListWithDiagnosticArrayLists[i];
                sStatement = (string)arrayListDAI[0];
                // The old diagnosis ID is everything after "ID=" on the diagnosis header line.
                int d = sStatement.IndexOf("ID=");
                string sOldDiagnosisID = "" + sStatement.Substring(d+3);
                bool b = false;
                nRow = 0;
                string sIthOldDiagnosisID = "";
                string sNewDiagnosisID = "";
                bool bNoItemsFound = false;
                // Unlike the item search, a missing match here is reported, and the loop moves on
                // to the next diagnosis instead of returning.
                while((!b) && (!bNoItemsFound)) {
                    if(arrayListOldDiagnosticIndexIDs.Count == 0) {
                        bNoItemsFound = true;
                    }
                    else {
                        sIthOldDiagnosisID = (string)arrayListOldDiagnosticIndexIDs[nRow];
                        if(sIthOldDiagnosisID.CompareTo(sOldDiagnosisID) == 0) {
                            b = true;
                            sNewDiagnosisID = (string)arrayListNewDiagnosticIndexIDs[nRow];
                        }
                        else {
                            nRow++;
                            if(nRow >= arrayListOldDiagnosticIndexIDs.Count) {
                                bNoItemsFound = true;
                            }
                        }
                    }
                }
                // The message goes into the response body, but the pool and items already inserted
                // remain in the database.
                if(bNoItemsFound) {
                    sStatement = " The ID of the diagnosis is " + sOldDiagnosisID + ".";
                    AppendHtmlTotalFeedbackMessage("Pool Not Imported","A diagnosis that was included along with this syllabus was not referred to on the syllabus or one of its modules or items and therefore was not imported.","The imported pool was not created.",sStatement,"",userHash,responseBodyArrayList);
                }
                else {
                    int nNewDiagnosisID = System.Convert.ToInt32(sNewDiagnosisID);
                    javaDateNow = new JavaDate();
                    nTimeStampImportOccurred = javaDateNow.getTime();
                    // Diagnoses are imported with the form's owner ID as a string and a fresh
                    // timestamp, with an empty title and no ID mapping lists.
                    bSuccess = importFromArrayListIntoTable(nNewDiagnosisID,false,/* bShowErrorMessages */ true,false,arrayListDAI,"Diagnoses","Diagnosis",null,null,null,null,
                                                            null,null,"",sOwnerID,"" + nTimeStampImportOccurred,userHash,responseBodyArrayList);
                }
            }

            // bSuccess holds only the result of whichever import call ran last: the final mapped
            // diagnosis if there was one, otherwise the final item, otherwise the pool body.
            if (!bSuccess) {
                httpResponse.Write( "<p>Pool Not Imported");
                httpResponse.Write( "<br>An error occurred reading values into the Pools table.");
                httpResponse.Write( "<br>The imported pool was not created.");
                httpResponse.Write( "<br>The input file probably has been corrupted.");
                httpResponse.Flush();
                return;
            }
            // The confirmation shows the form's Title, HTML-encoded, rather than the stored title;
            // the two differ when the form title was only spaces. It is written straight to the
            // response, not to responseBodyArrayList.
            sStatement = "The Pool named \"" + HttpUtility.HtmlEncode(ReplaceCRLFCodeWithCRLF(sTitle,userHash,responseBodyArrayList)) + "\"";
            sHTML = "has been imported into PoolID " + nNewPoolID + ".";
            httpResponse.Write( "<p>" + sStatement);
            httpResponse.Write( "<br>" + sHTML);
            httpResponse.Flush();
          
        }


        /// <summary>
        /// Follows the same flow as importPool with one level fewer. A new ItemIndex row is
        /// inserted from the file's header, the item's lines are imported under it, and each
        /// attached diagnosis is imported under its mapped new ID.
        /// </summary>
        public void importItem(Hashtable userHash,ArrayList responseBodyArrayList) {
            HttpResponse httpResponse = (HttpResponse)userHash["HttpResponse"];
            string sSQLCommand = null;
            int nRowsAffected = 0;
            bool bSuccess;
            string sStatement;
            int nRow;
            int j;
            int m;
            HttpRequest httpRequest = (HttpRequest)userHash["HttpRequest"];
            string sOwnerID = httpRequest["OwnerID"];
            string sTitle = httpRequest["Title"];
            HttpPostedFile postedFile = httpRequest.Files["ImportFrom"];
            // The required-field rules are the same as for the pool import.
            if(sOwnerID == null || sOwnerID.CompareTo("") == 0 || sTitle == null || sTitle.CompareTo("") == 0 || postedFile == null) {
                AppendHtmlTotalFeedbackMessage("Import a Test Item","A field was left blank on the Test Item Import form.","The test item cannot be imported.","","",userHash,responseBodyArrayList);
                return;
            }
            int nOwnerID;
            // OwnerID is written unquoted into the insert, so it must parse as an int.
            if(!int.TryParse(sOwnerID,out nOwnerID)) {
                AppendHtmlTotalFeedbackMessage("Import a Test Item","The owner ID on the Test Item Import form is not a number.","The test item cannot be imported.","","",userHash,responseBodyArrayList);
                return;
            }
            ArrayList arrayList = new ArrayList();
            bool bCouldGetFileIntoArrayList = getPostedFileIntoArrayList(postedFile,arrayList);
            if(!bCouldGetFileIntoArrayList) {
                AppendHtmlTotalFeedbackMessage("Import an Item","An error occurred uploading the file","so the item was not imported.","","If this error keeps happening, notify your Serf administrator.",userHash,responseBodyArrayList);
                return;
            }
            // create separate arraylists for the item index and each diagnosisindex,
            // because an import file can contain multiple diagnoses, which will be pushed
            // into the separate arraylists at different times.
            ArrayList arrayListOldItemIDs = new ArrayList();
            ArrayList arrayListNewItemIDs = new ArrayList();
            ArrayList arrayListForItemHeaderAndObjects = new ArrayList(); // used for item
            ArrayList arrayListWithDiagnosticArrayLists = new ArrayList();
            ArrayList arrayListWithCurArrayLists = null;
            ArrayList arrayListNewObject = null;
            // Only two modes exist here, so a header with neither "Item" nor "Diagnosis", such as
            // a pool header, aborts the import.
            int nMode_ImportItemIndex = 3;
            int nMode_ImportDiagnoses = 4;
            int nHowToReceiveInput = nMode_ImportItemIndex;
            string sLine = null;
            ArrayList arrayListDAI = null;
            int t = 0;
            int i = 0;
            int d = 0;
            int n = 0;
            // find the position from which to start importing the item.
            int startOfExportedObject = findStartOfExportedObject(arrayList);
            if (startOfExportedObject == -1 )
            {
                sStatement = "<p>First line of header invalid: " + sLine;
                httpResponse.Write(sStatement);
                httpResponse.Flush();
                return;
            }
            // import the item index and diagnoses into arrays
            i = startOfExportedObject;
            // Unlike importPool, a header line is not followed by continue; it falls through to
            // the shared Add, so each list still begins with its header.
            for(; i < arrayList.Count; i++) {
                sLine = (string)arrayList[i];
                if(sLine.ToLower().IndexOf("serf exported") != -1) {
                    // decide which arraylist to import the rows into
                    nHowToReceiveInput = -1;
                    n = sLine.IndexOf("Item");
                    if(n != -1) {
                        nHowToReceiveInput = nMode_ImportItemIndex;
                    }
                    // Diagnosis is checked after Item and overrides it, as in importPool.
                    n = sLine.IndexOf("Diagnosis");
                    if(n != -1) {
                        nHowToReceiveInput = nMode_ImportDiagnoses;
                    }
                    if(nHowToReceiveInput == -1) {
                        AppendHtmlTotalFeedbackMessage("Item Not Imported","The receive mode could not be determined for the import type",sLine,"","",userHash,responseBodyArrayList);
                        return;
                    }
                    if(nHowToReceiveInput == nMode_ImportItemIndex) {
                        arrayListWithCurArrayLists = arrayListForItemHeaderAndObjects;
                    }
                    else {
                        arrayListNewObject = new ArrayList();
                        arrayListWithCurArrayLists = arrayListNewObject;
                        if(nHowToReceiveInput == nMode_ImportDiagnoses) {
                            arrayListWithDiagnosticArrayLists.Add(arrayListNewObject);
                        }
                        else {
                            AppendHtmlTotalFeedbackMessage("Test Item Not Imported","The receive mode did not match the input.","The imported test item was not created.","The input file probably has been corrupted.","",userHash,responseBodyArrayList);
                            return;
                        }
                    }
                }
                arrayListWithCurArrayLists.Add(sLine);
            }
            // The header gives the old ID after "ID=" and the category between "Type=" and the
            // next space; for "Type=2 ID=15" these are "15" and "2".
            sLine = (string)arrayListForItemHeaderAndObjects[0];
            j = sLine.IndexOf("ID=");
            string sOldItemID = "" + sLine.Substring(j+3);
            int p = sLine.IndexOf("Type=");
            int s = sLine.IndexOf(" ",p);
            string sIthOldTestCategory = "" + sLine.Substring(p+5,s - (p+5));
            sLine = (string)arrayListForItemHeaderAndObjects[2];
            m = sLine.IndexOf("Title: ");
            string sOldTitle = "" + sLine.Substring(m+7);
            string sNewTitle = sOldTitle;
            // As in importPool, the file's title is used only when the form title is all spaces.
            if (sTitle.Trim().Length > 0)
                sNewTitle = sTitle;
            // The new ItemID is fetched before the category is checked, so a bad category exits
            // after this call but before any insert.
            int nNewItemID = GetIdentityForColumnInTable("ItemIndex","ItemID",userHash,responseBodyArrayList);
            JavaDate javaDateNow = new JavaDate();
            long nTimeStampImportOccurred = javaDateNow.getTime();
            int nCategory;
            // The category must be numeric because it is written unquoted into the insert.
            if(!int.TryParse(sIthOldTestCategory,out nCategory)) {
                AppendHtmlTotalFeedbackMessage("Test Item Not Imported","The category of the test item could not be read.","The imported test item was not created.","The input file probably has been corrupted.","",userHash,responseBodyArrayList);
                return;
            }
            sSQLCommand = "";
            // Values are given by position: new ID, category, owner, import time, title; their
            // order must match the ItemIndex columns.
            sSQLCommand = sSQLCommand + "insert into ItemIndex values (";
            sSQLCommand = sSQLCommand + nNewItemID + ", ";
            sSQLCommand = sSQLCommand + nCategory + ", ";
            sSQLCommand = sSQLCommand + nOwnerID + ", ";
            sSQLCommand = sSQLCommand + "'" + nTimeStampImportOccurred + "', ";
            sSQLCommand = sSQLCommand + "'" + ConvertCriticalCharsToHtmlHexCodes(ReplaceCRLFCodeWithCRLF(sNewTitle,userHash,responseBodyArrayList)) + "')";
            Debug.WriteLine("<br>" + sSQLCommand);
            nRowsAffected = SubmitSQLExecuteNonQuery(sSQLCommand,userHash);
            // If no row was inserted, the import ends without a message.
            if(nRowsAffected == 0) {
                return;
            }
            // Imports the item's lines under the new ID and records the IDs found there into
            // arrayListOldItemIDs and arrayListNewItemIDs for the diagnosis lookup below.
            bSuccess = importFromArrayListIntoTable(nNewItemID,false,/* bShowErrorMessages */ true,false,arrayListForItemHeaderAndObjects,"Items","Item",arrayListOldItemIDs,arrayListNewItemIDs,null,null,null,null,sNewTitle,null,null,userHash,responseBodyArrayList);
            // for each diagnostic index, output a new diagnostic index
            i = 0;
            for(; i < arrayListWithDiagnosticArrayLists.Count; i++) {
                arrayListDAI = (ArrayList)arrayListWithDiagnosticArrayLists[i];
                sStatement = (string)arrayListDAI[0];
                d = sStatement.IndexOf("ID=");
                string sOldDiagnosisID = "" + sStatement.Substring(d+3);
                bool b = false;
                nRow = 0;
                string sIthOldDiagnosisID = "";
                string sNewDiagnosisID = "";
                bool bDiagnosisNotFound = false;
                // Linear search of the recorded old IDs for this diagnosis's old ID; an empty list
                // or no match sets bDiagnosisNotFound and ends the search.
                while((!b) && (!bDiagnosisNotFound)) {
                    if(arrayListOldItemIDs.Count == 0) {
                        bDiagnosisNotFound = true;
                    }
                    else {
                        sIthOldDiagnosisID = (string)arrayListOldItemIDs[nRow];
                        if(sIthOldDiagnosisID.CompareTo(sOldDiagnosisID) == 0) {
                            b = true;
                            sNewDiagnosisID = (string)arrayListNewItemIDs[nRow];
                        }
                        else {
                            nRow++;
                            if(nRow >= arrayListOldItemIDs.Count) {
                                bDiagnosisNotFound = true;
                            }
                        }
                    }
                }
                // A diagnosis with no mapping is reported and skipped, while the item already
                // inserted stays.
                if(bDiagnosisNotFound) {
                    sStatement = " The ID of the diagnosis is " + sOldDiagnosisID + ".";
                    AppendHtmlTotalFeedbackMessage("Test Item Not Imported","A diagnosis that was included along with this item was not referred to in one of the item's elements and therefore was not imported.",sStatement,"","",userHash,responseBodyArrayList);
                }
                else {
                    // The mapped ID is stored as a string and converted to an int for the
                    // diagnosis import.
                    t = System.Convert.ToInt32(sNewDiagnosisID);
                    javaDateNow = new JavaDate();
                    nTimeStampImportOccurred = javaDateNow.getTime();
                    // Each diagnosis gets the form's owner ID as a string and a timestamp taken at
                    // that moment.
                    bSuccess = importFromArrayListIntoTable(t,false,/* bShowErrorMessages */ true,false,arrayListDAI,"Diagnoses","Diagnosis",null,null,null,null,
                                                            null,null,"",sOwnerID,"" + nTimeStampImportOccurred,userHash,responseBodyArrayList);
                }
            }
            // bSuccess reflects only the last import call, which is the final mapped diagnosis or
            // else the item body. On failure the message is both added to responseBodyArrayList
            // and written straight to the response.
            if (!bSuccess) {
                AppendHtmlTotalFeedbackMessage("Test Item Not Imported","An error occurred reading values into the Items table.","The imported test item was not created.","The input file probably has been corrupted.","",userHash,responseBodyArrayList);
                httpResponse.Write( "<p>Test Item Not Imported");
                httpResponse.Write( "<br>An error occurred reading values into the Items table.");
                httpResponse.Write( "<br>The imported test item was not created.");
                httpResponse.Write( "<br>The input file probably has been corrupted.");
                httpResponse.Flush();
                return;
            }
            // Reports the form's Title, HTML-encoded, and the new ItemID directly on the response.
            sStatement = "The TestItem named \"" + HttpUtility.HtmlEncode(ReplaceCRLFCodeWithCRLF(sTitle,userHash,responseBodyArrayList)) + "\"";
            sLine = "has been imported into ItemID " + nNewItemID + ".";
            httpResponse.Write( "<p>" + sStatement);
            httpResponse.Write( "<br>" + sLine);
            httpResponse.Flush();
        }


        /// <summary>
        /// Appends a form that posts to the exportModule action, with a dropdown of ModuleIndex
        /// rows of ModuleType 1. userHash must hold int values under ID, Level and Course, because
        /// they are unboxed directly; a missing key throws.
        /// </summary>
        public void displayExportExaminationForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportModule",responseBodyArrayList);
            String sTitle = "Export an Examination";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the examination you want to export:",true,responseBodyArrayList);
            string sFilter = "ModuleType = 1";
            // Users at level 3 or above see only modules they own, or ones owned by an instructor
            // listed for their course in TeamTeaching or Courses. Lower levels see every module of
            // this type.
            if(nUserTypeLevel >= 3) {
                sFilter += " and ((OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + "))";
            }
            AppendHtmlDropdownMenuFedFromTable("ModuleID",1,"ModuleIndex","Exam Menu","0","ModuleID",sFilter,"Exam ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the examination,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }


        /// <summary>
        /// Works like the examination form but lists ModuleType 2 rows; it posts to the same
        /// exportModule action, so the chosen ModuleID alone identifies what is exported.
        /// </summary>
        public void displayExportStrandForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportModule",responseBodyArrayList);
            String sTitle = "Export a Strand";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the strand you want to export:",true,responseBodyArrayList);
            string sFilter = "ModuleType = 2";
            // Same level-based owner restriction as the examination form.
            if(nUserTypeLevel >= 3) {
                sFilter += " and ((OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + "))";
            }
            AppendHtmlDropdownMenuFedFromTable("ModuleID",1,"ModuleIndex","Strand Menu","0","ModuleID",sFilter,"Strand ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the strand,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }


        /// <summary>
        /// Same form, listing ModuleType 3 rows.
        /// </summary>
        public void displayExportSurveyForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportModule",responseBodyArrayList);
            String sTitle = "Export a Survey";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the survey you want to export:",true,responseBodyArrayList);
            string sFilter = "ModuleType = 3";
            // Levels below 3 keep only the type condition.
            if(nUserTypeLevel >= 3) {
                sFilter += " and ((OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + "))";
            }
            AppendHtmlDropdownMenuFedFromTable("ModuleID",1,"ModuleIndex","Survey Menu","0","ModuleID",sFilter,"Survey ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the survey,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }


        /// <summary>
        /// Same form, listing ModuleType 4 rows.
        /// </summary>
        public void displayExportDiagnosticForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportModule",responseBodyArrayList);
            String sTitle = "Export a Diagnostic Self-Assessment";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the assessment you want to export:",true,responseBodyArrayList);
            string sFilter = "ModuleType = 4";
            // Same owner restriction, appended after the type condition with "and".
            if(nUserTypeLevel >= 3) {
                sFilter += " and ((OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + "))";
            }
            AppendHtmlDropdownMenuFedFromTable("ModuleID",1,"ModuleIndex","Assessment Menu","0","ModuleID",sFilter,"Assessment ","ModuleID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the assessment,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }


        /// <summary>
        /// Lists PoolIndex rows and posts to exportPool; there is no type condition, so below level
        /// 3 the filter is an empty string.
        /// </summary>
        public void displayExportItemPoolForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportPool",responseBodyArrayList);
            String sTitle = "Export a Pool";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the pool you want to export:",true,responseBodyArrayList);
            string sFilter = "";
            if(nUserTypeLevel < 3) {
                sFilter = "";
            }
            else {
                // At level 3 or above the filter is only the owner condition, without the leading
                // type clause that the module forms use.
                sFilter = "(OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + ")";
            }
            AppendHtmlDropdownMenuFedFromTable("PoolID",1,"PoolIndex","Pool Menu","0","PoolID",sFilter,"Pool ","PoolID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the pool,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }


        /// <summary>
        /// Lists ItemIndex rows and posts to exportTestItem, using the same level-based owner
        /// filter as the pool form.
        /// </summary>
        public void displayExportTestItemForm(Hashtable userHash,ArrayList responseBodyArrayList) {
            int nUserID = (int)userHash["ID"];
            int nUserTypeLevel = (int)userHash["Level"];
            int nCourseID = (int)userHash["Course"];
            BeginHtmlForm("post",/* bFramed */ true,c.sMyIPAddress + "/Default.aspx?exportTestItem",responseBodyArrayList);
            String sTitle = "Export a Test Item";
            AppendHtmlHeading(sTitle,true,false,2,userHash,responseBodyArrayList);
            BeginHtmlGenericFieldFrame(/* bFramed */ true,"",7,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Use the menu to select the item you want to export:",true,responseBodyArrayList);
            string sFilter = "";
            if(nUserTypeLevel < 3) {
                sFilter = "";
            }
            else {
                // The user and course IDs placed in the filter are the ints read from userHash
                // above.
                sFilter = "(OwnerID = " + nUserID + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + nCourseID + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + nCourseID + ")";
            }
            AppendHtmlDropdownMenuFedFromTable("ItemID",1,"ItemIndex","Item Menu","0","ItemID",sFilter,"Item ","ItemID",": ","Title","","","","","","",60,userHash,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"Click the Export button to export the item,",true,responseBodyArrayList);
            AppendHtmlText("",c.SCREENTEXTCOLOR,userHash,"or scroll down for other options.",true,responseBodyArrayList);
            AppendHtmlSubmitButton("Export",false,responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true,responseBodyArrayList);
            ConcludeHtmlForm(true,responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true,true,userHash,c.bCenteringDueToSidebar,responseBodyArrayList); // close tags as appropriate
        }
    }
}
