/*
 * Renders the library and group pages of the Affinity area by appending HTML fragments, in order,
 * to responseBodyArrayList, so the order of the Begin and Conclude calls is the order of the
 * markup. ViewLibraryTableOfContents checks whether the current library holds any posting. It then
 * wraps a welcome text, the directory built by DisplayDirectoryOfLibraryHoldingsToDate, and the
 * library and group menus in nested bounding and dialog tables. The directory walks postings
 * sorted by folder and sort order, using each row's SubfolderLevel as its depth to open and close
 * indentation tables and to number entries such as #2.1. Small helpers each append one fixed
 * table, row and cell opening, or the closing "</td></tr></table>", while the other methods build
 * an ezine notice page, a role-filtered e-mail menu and a check for membership in other groups of
 * the same cluster.
 */
using static Serf.c;
namespace Serf
{
    using System;
    using System.Collections;
    using System.Data.SqlClient;
    using System.Web;
    using System.Xml;
    using System.Net.Mail;
    using System.IO;
    using System.Drawing.Imaging;

    // --- AFFINITY --- ///////////////////////////////////////////////////////////////////////////////
    /* --- page sections
       ------------------  
       ViewLibraryTableOfContents
       
       
       ------------------  
       DisplayDirectoryOfLibraryHoldingsToDate
       DisplayEnterAffinityEzinesMenu
       DisplayCurrentEmailServicesGenericWhatToDoMenu    
       
       
       ------------------  
       BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn
       BeginHtmlAffinityBoundingTableRowAndFirstColumn
       BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered
       BeginHtmlAffinityBoundingTableCenteredRowAndFirstColumnCentered
       ConcludeHtmlAffinityBoundingTableRowAndColumn       
       BeginHtmlAffinityDialogTableRowAndFirstColumnCentered
       BeginHtmlAffinityDialogTableRowAndFirstColumnRight
       ConcludeHtmlAffinityDialogTableRowAndColumn
       BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered
       BeginHtmlAffinityDialogInnerTableRowAndFirstColumnRight
       BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft
       ConcludeHtmlAffinityDialogInnerTableRowAndColumn
       UserBelongsToMoreAffinitiesThanTheCurrentAffinity
       
       
    */    
    
    // --- AFFINITY --- 
    public partial class Affinity : Utility
    {                        
        /// <summary>
        /// Builds the table of contents page for the current library. bSkipDefaultWelcome drops the
        /// outer two bounding tables, the group and library heading, and the welcome text for a
        /// non-empty library. bThisIsLibraryControl makes directory links postbacks, always offers
        /// the upload link, and replaces the group menu and user options with two closing tags.
        /// userHash must hold an int under "Type".
        /// </summary>
        public void ViewLibraryTableOfContents(bool bSkipDefaultWelcome, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The unboxing cast throws if "Type" is absent or not a boxed int; the value is used
            // only by the upload privilege check below.
            int iUserType = (int)userHash["Type"];
            int iCurrentLibraryID = GetIDofCurrentLibrary(userHash, responseBodyArrayList);
            string sCurrentLibraryDescription = GetLibraryTitle(iCurrentLibraryID.ToString(), userHash, responseBodyArrayList);
            String sTextLine = "";            
            
            // if library is empty, then it should display a welcome message, and 
            // not display a TOC - since there is none - it should display the
            // Upload File option
            bool bCurrentLibraryIsEmpty = true;
            // Only the existence of a row matters here: any non-null scalar marks the library as
            // non-empty, and the PostID value itself is not used.
            String sSqlSelectCommand = "select PostID from LibraryPostings where LibraryID = " + iCurrentLibraryID;                        
            object oPostID = SubmitSqlExecuteScalar(sSqlSelectCommand, userHash);
            if (oPostID != null)
            {                                                                    
                bCurrentLibraryIsEmpty = false;
            }
            
            

            // These two bounding tables and the heading are emitted only for the full page; the
            // heading's column and row are then closed and a fresh bounding row and left cell
            // opened so later content sits below the heading.
            if (bSkipDefaultWelcome == false)
            {
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);

            // The heading pairs the label "Group" with the current affinity's title and "Library"
            // with the current library's title, both looked up from their IDs.
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityDescription = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);                          
            AppendHtmlAffinityHeadingsWithStyle(iCurrentAffinityID, "Group", sCurrentAffinityDescription, "Library", sCurrentLibraryDescription, "AffinityBoundingTable", userHash, responseBodyArrayList);                                                
                                    
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            }
            
            
            
            // Opens a dialog table and a centered inner table whose single cell holds the heading;
            // that cell and row are then closed and a new left-aligned row opened for the body
            // text.
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);              
            sTextLine = "<span class=\"AffinityHeading3\">Table of Contents</span>&nbsp;<br>";
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTextLine, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialog", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogLeft", userHash, responseBodyArrayList);
            
            // An empty library gets an explanation instead of a directory, and the directory
            // method is not called.
            if (bCurrentLibraryIsEmpty == true)
            {
                sTextLine = "Libraries organize documents into a directory of folders and subfolders that work like a virtual disk drive.<p>At the moment, this particular library is empty, so its directory is blank. ";

                // Inside library control the upload link is always offered; otherwise it is
                // offered only when the role check does not refuse the upload privilege for the
                // user's type.
                if (bThisIsLibraryControl == true || (RefuseAccessBasedOnRole(PRIVILEGE_UPLOAD_DOCUMENT_TO_LIBRARY, iUserType, false, userHash, responseBodyArrayList) == false) )
                {
                    // The link target is sMyIPAddress followed by "/Default.aspx?UploadToLibrary".
                    sTextLine = sTextLine + "To put some content into this new library, click the option to <a class=\"DiscussionMessageUserOptions\" href=\"" + sMyIPAddress + "/Default.aspx?UploadToLibrary\">upload a new document</a>, or choose one of the other options listed below.";
                }
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTextLine, false, responseBodyArrayList);

                // Both calls append the same closing string, closing the inner dialog table and
                // then the dialog table opened above.
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);                
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);                                                    
            }
            else // library is not empty
            {
                // When the welcome is skipped, the dialog still shows the "Table of Contents"
                // heading but no explanatory text.
                if (bSkipDefaultWelcome == false)
                {
                    sTextLine = "Libraries organize documents into a directory of folders and subfolders that work like a virtual disk drive.<p>Printed below is the directory of the library's holdings to date. Click the spot at which you want to view the library's contents, or scroll down for other options.";
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTextLine, false, responseBodyArrayList);
                }
                
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);                
                ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);                                    
                

                    // Ends the current bounding cell and row and opens another, which is then
                    // closed together with its table, so the directory goes into a NOLIMIT table
                    // instead of the width-constrained bounding table.
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                    BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
                    BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
                
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);     
                BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn(userHash, responseBodyArrayList);                                
                
                // After the directory the NOLIMIT table is closed and a regular bounding table
                // reopened, so the menus that follow sit in a constrained table again.
                DisplayDirectoryOfLibraryHoldingsToDate(iCurrentLibraryID, bThisIsLibraryControl, userHash, responseBodyArrayList);                
                
                ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
                BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);                                                    
            }

            // Starts a centered bounding row for the library menu, which is shown in both modes.
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            
            
            BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            DisplayCurrentLibraryGenericWhatToDoMenu(userHash, responseBodyArrayList);


            // Outside library control the group menu is added as a double column, the tables are
            // closed and the user-type options follow.
            if (bThisIsLibraryControl == false)
            {
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);                        
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableCenter", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            
            // These two extra closings happen only when the default welcome opened the outer
            // tables at the start.
            if (bSkipDefaultWelcome == false)
            {
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);                        
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            }
            
            
            // bCenteringDueToSidebar is a class member, not a parameter, so the options' centering
            // follows whatever state it holds for this request.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);
            
            } // if entering affinity is OK
            else // user must be in Library Control - just show nav options or other affinity options
            {
            // In library control the page ends here with two closing tags, without the group menu
            // or user-type options.
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);                        
            }
        } // ViewLibraryTableOfContents()
        
        
        
        
        /// <summary>
        /// Lists every posting of a library as an indented, numbered outline. Rows arrive sorted by
        /// FolderID then SortOrder; each row's SubfolderLevel is its depth, and the change of depth
        /// from the previous row decides whether a folder header and indentation table are opened
        /// or closed. Each entry shows a section number, a title link that opens the folder view at
        /// that posting, and a download icon. When nothing is listed, a single Root Folder link is
        /// appended instead.
        /// </summary>
        public void DisplayDirectoryOfLibraryHoldingsToDate(int iCurrentLibraryID, bool bThisIsLibraryControl, Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "";
            
                                    
            // Tracks whether the lister table for the current run of entries is open; every path
            // that emits a folder header or a span closing closes it first, so a lister table
            // never crosses an indentation boundary.
            bool bTableOpen = false;
            int iItemCount = 0; // for sections with a dotted left, and a picture following                                                                            
            
            // The inner join with Users only supplies names, and a posting without a matching user
            // row is not listed. Depth changes below are computed between consecutive rows in this
            // order.
            String SqlEnterConfBoardInfo = "Select l.PostID, l.FolderID, l.ParentID, l.SubfolderLevel, l.SortOrder, " +
                 " l.UserID, l.Formatting, l.TimeCreated, l.FolderName, l.Title, l.Summary, u.FirstName, u.LastName, u.SerfName "
                         + " from LibraryPostings as l inner join Users as u ON l.UserID = u.UserID "
                         + " where l.LibraryID = " + iCurrentLibraryID 
                         + " order by l.FolderID, l.SortOrder";
                     
            SqlDataReader dataReader = SubmitSqlExecuteReader(SqlEnterConfBoardInfo, true, userHash);
            // When the reader is null nothing is listed, iItemCount stays 0 and the Root Folder
            // link below is shown.
            if (dataReader != null)
            {

            // Counts indentation spans currently open. Each span opened adds one
            // "</td></tr></table>" that must be emitted later. Top-level numbering is kept
            // separately in iTopLevelIndexCounter.
            int iCurrentDepthSpanPriorTables = 0;
            
            // running number of top-level postings, used as the first slot of the section index
            int iTopLevelIndexCounter = 0;
            
            // to enable a 'startup' operation in the loop
            int iLastDepth = 1;            
            
            
            // One counter per depth: slot 0 holds the top-level number and slot d-1 the position
            // within depth d. It is cleared at every level-1 row, so deeper counters restart under
            // each top-level entry; levels 1,1,2,2,3,1 are numbered #1.0, #2.0, #2.1, #2.2,
            // #2.2.1, #3.0.
            ArrayList alSubfolderLevelIndexCounters = new ArrayList();
            
            int iPostID;
            
            int iFolderID;
            int iParentID;
            int iSubfolderLevel;
            int iSortOrder;
            int iUserID;
            int iFormatting;
            string sTimeCreated;
            string sTitle;
            string sFolderName;
            string sSummary;
            string sFirstName;
            string sLastName;
            string sSerfName;
            
            
            int k;
            int n;
            int o;

            bool bNeedColor = false;
                    while (dataReader.Read())
                    {
                        // Each cast throws InvalidCastException if the column is NULL in the
                        // database, because DBNull cannot be cast to int or string.
                        iPostID = (int)dataReader["PostID"];
                        iFolderID = (int)dataReader["FolderID"];
                        iParentID = (int)dataReader["ParentID"];
                        iSubfolderLevel = (int)dataReader["SubfolderLevel"];
                        iSortOrder = (int)dataReader["SortOrder"];
                        iUserID = (int)dataReader["UserID"];
                        iFormatting = (int)dataReader["Formatting"];
                        sTimeCreated = (string)dataReader["TimeCreated"];
                        sTitle = (string)dataReader["Title"];
                        sFolderName = (string)dataReader["FolderName"];
                        sSummary = (string)dataReader["Summary"];
                        sFirstName = (string)dataReader["FirstName"];
                        sLastName = (string)dataReader["LastName"];
                        sSerfName = (string)dataReader["SerfName"];
                        
                        // to process alSubfoldersIndexCountersObject                        
                        if (iSubfolderLevel == 1)
                        {                        
                            alSubfolderLevelIndexCounters.Clear();
                            iTopLevelIndexCounter++;                            
                            
                            alSubfolderLevelIndexCounters.Add(iTopLevelIndexCounter);
                            
                            
                            // need to end any math table spans
                            if (iLastDepth == 1)
                            {                                
                                // ---- Conclude current table structure
                                if (bTableOpen == true)
                                {
                                   ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                   bTableOpen = false;                                
                                }

                                // if it was shifting from 2/3/4 back to 1, then must end span of tables
                                for (k = 0; k < iCurrentDepthSpanPriorTables; k++)
                                {
                                    if (bTableOpen == true)
                                    {
                                       ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                                       bTableOpen = false;                                
                                    }
                                    s = "</td></tr></table>\r";
                                    responseBodyArrayList.Add(s);  // conclude indentation span   
                                }
                                // All spans are closed at this point, and the header block below
                                // opens a fresh one for this row.
                                iCurrentDepthSpanPriorTables = 0;
                            }
                        }
                        else if (iSubfolderLevel > 1)
                        {                                                            
                            // Going deeper: the slot for this depth starts at 1. A slot left over
                            // from an earlier deeper branch under the same top-level entry is
                            // overwritten with 1, otherwise one slot is appended. Levels 1,2,3,2,3
                            // give [1], [1,1], [1,1,1], [1,2,1], and the second level 3 resets
                            // slot 2, giving #1.2.1.
                            if ( iSubfolderLevel > iLastDepth)
                            {
                                // if too few slots, need to add some                                
                                if (alSubfolderLevelIndexCounters.Count >= iSubfolderLevel)
                                {
                                    o = (int)alSubfolderLevelIndexCounters[iSubfolderLevel-1];
                                    o = 1;
                                    alSubfolderLevelIndexCounters[iSubfolderLevel-1] = o; // put back in                                    
                                }
                                else
                                {
                                    // Only one slot is appended even when the depth jumps by more
                                    // than one: level 1 then level 3 gives [k,1], and the missing
                                    // third slot prints as 0, so the entry reads #k.1.0.
                                    alSubfolderLevelIndexCounters.Add(1); // start increment for new slot
                                }      
                            }
                            else if (iSubfolderLevel <= iLastDepth)
                            {
                                // fill any blank slots between where last counter was and where this needs to be filled
                                n = iSubfolderLevel - alSubfolderLevelIndexCounters.Count;
                                
                                if (n > 0)
                                {
                                    for (o = 0; o < n; o++)
                                    {
                                        alSubfolderLevelIndexCounters.Add(1);    
                                    }
                                }
                                o = (int)alSubfolderLevelIndexCounters[iSubfolderLevel-1];
                                o++;

                                alSubfolderLevelIndexCounters[iSubfolderLevel-1] = o; // put back in
                                // increment
                                
                            }
                            // now current array values have been set to the correct values
                            
                        }

                        
                        // if there is already a table open, need to close it off and change
                        // indentation, and close off to completely close the subfolder if there is a 
                        // subfolder present
                        if ((iSubfolderLevel > iLastDepth) || (iSubfolderLevel == 1 && iLastDepth == 1))
                        {
                            // A level-2 row directly after a level-1 row gets no header or new
                            // span and continues in that row's span and lister table. Every other
                            // case here, including each level-1 row, starts a new folder section.
                            // The same test means a first row of level 2 opens no span at all.
                            if (iSubfolderLevel != 2 || iLastDepth != 1)
                            {
                            // TO CLOSE FOLDER UP BEFORE ENTERING NEW FOLDER
                            
                            // ---- Conclude current table structure
                            if (bTableOpen == true)
                            {
                               ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                               bTableOpen = false;                                
                            }                                                    
                                                        
                            // The 9-pixel spacer separates a new header from earlier entries and
                            // is left out before the very first listed entry.
                            if (iItemCount > 0)
                            {
                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);  
                            }

                            // The header shows the row's FolderName, converted from hex codes and
                            // then HTML-encoded; a name that is blank after trimming shows as
                            // "Untitled". The blank test is made on the raw FolderName.
                            s = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFolderName, false));
                            if (sFolderName.Trim().Length == 0)
                            {
                                s = "Untitled";
                            }
                            s = "<span class=\"AffinityReverseColor\">" + s + "</span><br>";
                            AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
                            
                            
                            // Indentation span: a two-row table whose narrow first cell (width 2,
                            // rowspan 2) carries the ThreadedMessageSpanningTableSpan style. The
                            // second row's cell holds a 12x1 spacer, and the "</td><td>" after it
                            // leaves a content cell open, which a later "</td></tr></table>"
                            // closes together with its row and table.
                            s = "<table bgcolor=\"#F6F4F4\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\"><tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan=2 width=2></td></tr><tr><td>";
                            responseBodyArrayList.Add(s); // begin indentation span


AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1", userHash, responseBodyArrayList);

                            s = "</td><td>\r";
                            responseBodyArrayList.Add(s);
                            // Each increment must be matched by exactly one closing string,
                            // emitted either by the level-1 reset, the going-up branch or the
                            // final loop after the reader closes.
                            iCurrentDepthSpanPriorTables++;  // stays incremented until go back to 0 - when placed += 1 each time it indented, start at 0 place, write #</td></tr></table>
                                                         
                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);

                            // After a header the stripe pattern restarts, so the first entry of
                            // each section is not striped.
                            bNeedColor = false;

                            }
                        }
                        else if (iSubfolderLevel < iLastDepth) // if going UP, then close all tables between it
                        {
                            if (bTableOpen == true)
                            {
                               ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                               bTableOpen = false;                                
                            }                            
                            for (int m = iSubfolderLevel; m < iLastDepth; m++)
                            {
                            s = "</td></tr></table>\r";
                            responseBodyArrayList.Add(s); // conclude indentation span                                                        
                            iCurrentDepthSpanPriorTables--;
                            
                            }
                                                        

                                                        
                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);  
                            

                            s = HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sFolderName, false));
                            if (sFolderName.Trim().Length == 0)
                            {
                                s = "Untitled";
                            }
                            s = "<span class=\"AffinityReverseColor\">" + s + "</span><br>";
                            AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
                            
                            
                            s = "<table bgcolor=\"#F6F4F4\" cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" border=\"0\"><tr><td class=\"ThreadedMessageSpanningTableSpan\" rowspan=2 width=2></td></tr><tr><td>";
                            responseBodyArrayList.Add(s); // begin indentation span
                            

AppendHtmlTransparentSpacerWidthHeightNoCenterTag("12", "1", userHash, responseBodyArrayList);


                            s = "</td><td>\r";
                            responseBodyArrayList.Add(s);
                            iCurrentDepthSpanPriorTables++;  
                            
                            
                            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
                            bNeedColor = false;


                        }
                        // else if ==, then don't have to do anything as the current tables are all the same depth anyway
                                                

                        bool bJustStartedNewTable= true;                        
                        // A lister table is opened when none is open, which is the case for the
                        // first entry after any header or closing. bJustStartedNewTable ends up
                        // false when the table is opened here and stays true when the row joins an
                        // already open table.
                        if (bTableOpen == false)
                        {
                           BeginHtmlTableWithStyle("AffinityListerTableFull", userHash, responseBodyArrayList);
                           bTableOpen = true;                        
                           bJustStartedNewTable = false;
                        }

                        
                        
                        // Cell styles cycle: the first row of a freshly opened lister table uses
                        // AffinityInnerListerLeft, and later rows alternate between
                        // AffinityListerTableLeftDottedStriped and AffinityListerTableLeftDotted.
                        if (bNeedColor == true)
                        {                            
                            BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                            BeginHtmlColumnWithStyle("AffinityListerTableLeftDottedStriped", userHash, responseBodyArrayList);                            
                            bNeedColor = false;
                        }
                        else
                        {
                            BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                            if (bJustStartedNewTable)
                            {
                                BeginHtmlColumnWithStyle("AffinityListerTableLeftDotted", userHash, responseBodyArrayList);
                            }
                            else // put this in place, so even numbered items get extra lead space appropriate
                            {
                                BeginHtmlColumnWithStyle("AffinityInnerListerLeft", userHash, responseBodyArrayList);
                            }
                            bNeedColor = true;                                                    
                        }


                        // The number joins the first iSubfolderLevel slots with dots, and slots
                        // past the end of the list print as 0. Level-1 rows get ".0" appended, so
                        // top-level entry 3 shows #3.0 while its first level-2 child shows #3.1. A
                        // level of 0 or below yields a bare "#".
                        String sSectionIndex = "#";
                        for (int m = 0; m < iSubfolderLevel; m++)
                        {
                            // get count from array, and append it
                            int iSectionIncrement = 0;
                            if (m >= alSubfolderLevelIndexCounters.Count)
                            {
                                iSectionIncrement = 0;
                            }
                            else
                            {
                                iSectionIncrement = (int)alSubfolderLevelIndexCounters[m];
                            }
                            
                            if (m > 0)
                            {
                                sSectionIndex = sSectionIndex +  ".";
                            }
                            sSectionIndex = sSectionIndex +  iSectionIncrement;
                        }
                        if (iSubfolderLevel == 1)
                        {
                            sSectionIndex = sSectionIndex + ".0";                            
                        }
                        sSectionIndex = sSectionIndex + "&nbsp;";

                        // Blank titles show as "Untitled"; the title is hex-converted and
                        // HTML-encoded when it is placed in the link.
                        if (sTitle.Trim().Length == 0)
                        {
                            sTitle = "Untitled";
                        }                        
                            s =  "<span class=\"MessageNumber\">" + sSectionIndex + "</span>";
                            


                        // In library control the link posts back to the control named by
                        // userHash["UniqueID"] with
                        // ViewLibraryFolder{library}.{folder}.{post}#bookmark as the argument;
                        // library 4, folder 7, post 31 gives ViewLibraryFolder4.7.31#bookmark.
                        // Otherwise the same text follows "/Default.aspx?" in a plain link, where
                        // "#bookmark" becomes the URL fragment.
                        if (bThisIsLibraryControl == true)
                        {
                            string sUniqueID = (string)userHash["UniqueID"];
                            
                            s =  s +  "<a class=\"IndentedItemTable\" href=\"javascript:__doPostBack('" + sUniqueID 
                            + "','ViewLibraryFolder" + iCurrentLibraryID + "." + iFolderID + "." + iPostID + "#bookmark')\" name=\"" + sUniqueID + "\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTitle, false)) + "</a>";
                        }
                        else
                        {
                            s = s + "<a class=\"IndentedItemTable\" href=\"" + sMyIPAddress + "/Default.aspx?ViewLibraryFolder" + iCurrentLibraryID + "." + iFolderID + "." + iPostID + "#bookmark\">" + HttpUtility.HtmlEncode(ConvertHtmlHexCodesToChars(sTitle, false)) + "</a>";
                        }                        
                        
                        // The download icon links to LibraryDownload followed directly by the post
                        // ID, e.g. LibraryDownload31, in both modes.
                        s = s +  "&nbsp;<a href=\"" + sMyIPAddress + "/Default.aspx?LibraryDownload" + iPostID + "\"><img src=\"" + sSerfWebDirectoryURL + "coolshades.gif\" border=0 width=20 height=13 alt=\"Download Now\"></a>";
                        AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);
                        // iLastDepth is updated only after the row is drawn, so the next row
                        // compares its level with this one.
                        iLastDepth = iSubfolderLevel;
                        ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
                        ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);

                        // iItemCount counts listed entries; it decides the spacer before headers
                        // and the Root Folder fallback below.
                        iItemCount++;
                    } // for each row                                            
            
            dataReader.Close();
            
                    // Closes every indentation span still open at the end, closing the lister
                    // table first because it sits inside the innermost span.
                    for (int m = 0; m < iCurrentDepthSpanPriorTables; m++)
                    {
                        // ---- Conclude current table structure
                        if (bTableOpen == true)
                        {
                           ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
                           bTableOpen = false;                                
                        }
                    s = "</td></tr></table>\r";
                    responseBodyArrayList.Add(s); // conclude indentation span                       
                    } // for each item
          } // if there were stories to return
          
          // The table is still open here only when no span is open around it, e.g. when the first
          // row is level 2 and took the no-header path.
          if (bTableOpen == true)
          {
             ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);
             bTableOpen = false;    
          } 
          
          // When no entry is listed (null reader or no postings), a Root Folder link to
          // UploadToNewLibraryFolder is appended, as a postback in library control and as a plain
          // link otherwise. Appending to s is harmless here because s is still empty when nothing
          // was listed.
          if (iItemCount == 0 )
          {
            // add root folder
            if (bThisIsLibraryControl == true)
            {
            string sUniqueID = (string)userHash["UniqueID"];
            s = s + "<a class=\"AffinityListerTable\" href=\"javascript:__doPostBack('" + sUniqueID + "','UploadToNewLibraryFolder')\" name=\"" + sUniqueID + "\">Root Folder</a>";            
            }
            else
            {
            s = "<a class=\"AffinityListerTable\" href=\"" + sMyIPAddress + "/Default.aspx?UploadToNewLibraryFolder\">Root Folder</a>";            
            } 
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, s, false, responseBodyArrayList);            
          }         
          
        } // DisplayDirectoryOfLibraryHoldingsToDate()
        

        /// <summary>
        /// Shows the group heading, a notice that electronic newsletter services are not released
        /// yet, the group's double-column menu and then the user-type options. Two bounding tables
        /// are opened at the start, and the heading is placed in the second.
        /// </summary>
        public void DisplayEnterAffinityEzinesMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {            
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList);
            
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            string sCurrentAffinityDescription = GetAffinityTitle(iCurrentAffinityID.ToString(), userHash, responseBodyArrayList);        
            
            BeginHtmlAffinityBoundingTableRowAndFirstColumn(userHash, responseBodyArrayList); 
            AppendHtmlHeadingWithStyle(sCurrentAffinityDescription, 1, "AffinityBoundingTable", userHash, responseBodyArrayList);                                    
            
            BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);
            BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(userHash, responseBodyArrayList);            
            
          // Lister Text
          string sTextLine = "<span class=\"AffinityHeading3\">Ezine Services</span>";
          AppendHtmlText("", SCREENTEXTCOLOR, userHash, sTextLine, false, responseBodyArrayList);


            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);



            // The notice is appended as three fragments that read as one sentence.
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "Electronic newsletter services are a coming attraction that has not been", false, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "released yet at this Web site. Please choose one of the other ", false, responseBodyArrayList);
            AppendHtmlText("", SCREENTEXTCOLOR, userHash, "options, such as entering a discussion.", false, responseBodyArrayList);
            
            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            
            BeginHtmlRowWithStyle("AffinityDialogInnerTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityDialogInnerTableLeft", userHash, responseBodyArrayList);


            
            // The group menu sits in its own inner dialog row below the notice; the inner dialog
            // and dialog tables are closed right after it.
            DisplayCurrentAffinityGenericWhatToDoMenu(AFFINITY_MENU_DISPLAY_AS_DOUBLE_COLUMN, userHash, responseBodyArrayList);
            
            ConcludeHtmlAffinityDialogInnerTableRowAndColumn(userHash, responseBodyArrayList);
            ConcludeHtmlAffinityDialogTableRowAndColumn(userHash, responseBodyArrayList);


            ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);
            ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
            BeginHtmlRowWithStyle("AffinityBoundingTable", userHash, responseBodyArrayList);
            BeginHtmlColumnWithStyle("AffinityBoundingTableLeft", userHash, responseBodyArrayList);
            ConcludeHtmlAffinityBoundingTableRowAndColumn(userHash, responseBodyArrayList);


            // Ends with the options for the user's type and level, as ViewLibraryTableOfContents
            // does outside library control.
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, bCenteringDueToSidebar, responseBodyArrayList);                                          
            
        } // DisplayEnterAffinityEzinesMenu                                                            
                
 
        // open 'notification' table- No Limit - for Table of Contents, while other BeginHtmlAffinityBoundingTableRowAndFirstColumn 
        // are same color, constrained viewing area for interior submenu or data - e.g. bid note, or search results
        public void BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Differs from the regular bounding opening only in the table class
            // AffinityBoundingTableNoLimit and is closed by
            // ConcludeHtmlAffinityBoundingTableRowAndColumn. None of these helpers reads userHash.
            String s = "<table class=\"AffinityBoundingTableNoLimit\"><tr class=\"AffinityBoundingTable\"><td class=\"AffinityBoundingTableLeft\">\r";                
            responseBodyArrayList.Add(s);                        
        } // BeginHtmlAffinityBoundingNOLIMITTableRowAndFirstColumn


        // open 'notification' table top level - Left
        public void BeginHtmlAffinityBoundingTableRowAndFirstColumn(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Opens table, row and left cell in one fragment;
            // ConcludeHtmlAffinityBoundingTableRowAndColumn closes all three at once.
            String s = "<table class=\"AffinityBoundingTable\"><tr class=\"AffinityBoundingTable\"><td class=\"AffinityBoundingTableLeft\">\r";                
            responseBodyArrayList.Add(s);                        
        } // BeginHtmlAffinityBoundingTableRowAndFirstColumn

        // open 'notification' table top level - Center
        public void BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "<table class=\"AffinityBoundingTable\"><tr class=\"AffinityBoundingTable\"><td class=\"AffinityBoundingTableCenter\">\r";                
            responseBodyArrayList.Add(s);                        
        } // BeginHtmlAffinityBoundingTableRowAndFirstColumnCentered
        
        
        // open 'notification' table top level - Centered Aligned - requires the addition of one row html for use elsewhere
        public void BeginHtmlAffinityBoundingTableCenteredRowAndFirstColumnCentered(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Same as the centered variant except for the table class
            // AffinityBoundingTableCentered.
            String s = "<table class=\"AffinityBoundingTableCentered\"><tr class=\"AffinityBoundingTable\"><td class=\"AffinityBoundingTableCenter\">\r";                
            responseBodyArrayList.Add(s);                        
        } // BeginHtmlAffinityBoundingTableCenteredRowAndFirstColumnCentered        
        
        // close 'notification' table column and row
        public void ConcludeHtmlAffinityBoundingTableRowAndColumn(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // This string is identical to the ones emitted by the dialog and inner dialog Conclude
            // methods and by the span closings in the directory, so each closes whatever table is
            // innermost no matter which Conclude method is called.
            String s = "</td></tr></table>\r";
            responseBodyArrayList.Add(s);                               
        } // ConcludeHtmlAffinityBoundingTableRowAndColumn


        
        
        /// dialog table section 
        // this is being used for While you were gone section, and any others that have to be in center area, closed in middle
        // best to use these tables inside the large columns.  Best only to use these inside the boundingTable outer table
        public void BeginHtmlAffinityDialogTableRowAndFirstColumnCentered(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // Opens dialog table, row and centered cell;
            // ConcludeHtmlAffinityDialogTableRowAndColumn closes them.
            String s = "<table class=\"AffinityDialog\"><tr class=\"AffinityDialog\"><td class=\"AffinityDialogCenter\">\r";                
            responseBodyArrayList.Add(s);                        
        } // BeginHtmlAffinityDialogTableRowAndFirstColumnCentered
        
        

        // open 'dialog' table row and column - Right
        public void BeginHtmlAffinityDialogTableRowAndFirstColumnRight(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "<table class=\"AffinityDialog\"><tr class=\"AffinityDialog\"><td class=\"AffinityDialogRight\">\r";                
            responseBodyArrayList.Add(s);                        
        } 

        // close 'dialog' table row and column
        public void ConcludeHtmlAffinityDialogTableRowAndColumn(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "</td></tr></table>\r";
            responseBodyArrayList.Add(s);                               
        } 
        
        
        // open 'dialog' inner table row and column - Centered
        public void BeginHtmlAffinityDialogInnerTableRowAndFirstColumnCentered(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // The centered inner variant uses the table class AffinityDialogInnerTableInTheCenter,
            // while the right and left variants use AffinityDialogInnerTable.
            String s = "<table class=\"AffinityDialogInnerTableInTheCenter\"><tr class=\"AffinityDialogInnerTable\"><td class=\"AffinityDialogInnerTableCenter\">\r";                
            responseBodyArrayList.Add(s);                        
        } 

        // open 'dialog' inner table row and column - Right
        public void BeginHtmlAffinityDialogInnerTableRowAndFirstColumnRight(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "<table class=\"AffinityDialogInnerTable\"><tr class=\"AffinityDialogInnerTable\"><td class=\"AffinityDialogInnerTableRight\">\r";                
            responseBodyArrayList.Add(s);                        
        } 

        // open 'dialog' inner table row and column - Left
        public void BeginHtmlAffinityDialogInnerTableRowAndFirstColumnLeft(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "<table class=\"AffinityDialogInnerTable\"><tr class=\"AffinityDialogInnerTable\"><td class=\"AffinityDialogInnerTableLeft\">\r";                
            responseBodyArrayList.Add(s);                        
        } 

        // close 'dialog inner' table row and column
        public void ConcludeHtmlAffinityDialogInnerTableRowAndColumn(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            String s = "</td></tr></table>\r";
            responseBodyArrayList.Add(s);                               
        } 
        
                
        
        /// <summary>
        /// Returns true when the current cluster has at least one affinity other than the current
        /// one for which the membership check does not refuse the user. Reads the AffinityIndex
        /// rows of the current cluster and stops the scan once one qualifies; returns false when
        /// the reader is null or no other affinity qualifies.
        /// </summary>
        public bool UserBelongsToMoreAffinitiesThanTheCurrentAffinity(Hashtable userHash, ArrayList responseBodyArrayList)
        {            
            int iUserType = (int)userHash["Type"];
            
            bool bInOtherAffinities = false;
            
            int iCurrentAffinityID = GetIDofCurrentAffinity(userHash, responseBodyArrayList);
            int iCurrentAffinityClusterID = GetIDofCurrentAffinityCluster(userHash, responseBodyArrayList);
                        
            String sSqlSelectCommand = "select * from AffinityIndex where AffinityClusterID = " + iCurrentAffinityClusterID;                        
            SqlDataReader dataReader = SubmitSqlExecuteReader(sSqlSelectCommand, true, userHash);
            if (dataReader != null)
            {
                    // The flag in the loop condition ends the scan at the first qualifying
                    // affinity instead of reading the whole cluster.
                    while (dataReader.Read() && bInOtherAffinities == false)
                    {
                        int iAffinityID = (int)dataReader["AffinityID"];                                                           
                        // The current affinity is skipped, so a user who belongs only to it gets
                        // false.
                        if (iAffinityID != iCurrentAffinityID) // default affinity can't be selected, so there's nothing to do
                        {                                                           
                               if (RefuseAccessBasedOnMembershipInAffinity(iAffinityID.ToString(), iUserType, false, userHash, responseBodyArrayList) == false)
                               {
                                   bInOtherAffinities = true;
                               }
                        }                        
                    } // for each row                                            
            
            dataReader.Close();
            } // if there were stories to return
            
            return bInOtherAffinities;
        } // UserBelongsToMoreAffinitiesThanTheCurrentAffinity()

        
        /// <summary>
        /// Builds a centered list of e-mail service links, one for each privilege the role check
        /// does not refuse for the user's type. links and options are parallel lists: each check
        /// adds the query-string target and its label at the same index, and the loop reads both by
        /// that index. When every check refuses, nothing at all is appended.
        /// </summary>
        public void DisplayCurrentEmailServicesGenericWhatToDoMenu(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            int iUserID = (int)userHash["ID"];
            int iUserType = (int)userHash["Type"];
            String t = "";
            

            System.Collections.ArrayList options = new System.Collections.ArrayList();
            System.Collections.ArrayList links = new System.Collections.ArrayList();
            
            // The five checks are independent, so any subset can appear; with only the first and
            // fourth granted, the list shows "E-mail One Member" and "Privacy Settings", in this
            // fixed order.
            if (RefuseAccessBasedOnRole(PRIVILEGE_VIEW_AFFINITY_EMAIL_GRID, iUserType, false, userHash, responseBodyArrayList) == false)
            {
                links.Add("AffinityEmailGrid");
                options.Add("E-mail One Member");
            }

            if (RefuseAccessBasedOnRole(PRIVILEGE_SEND_EMAIL_TO_MANY_ON_AFFINITY_EMAIL_GRID, iUserType, false, userHash, responseBodyArrayList) == false)
            {
                links.Add("AffinityEmailMany");
                options.Add("Send E-mail to Many Members");
            }

            if (RefuseAccessBasedOnRole(PRIVILEGE_SEND_EMAIL_TO_ALL_ON_AFFINITY_EMAIL_GRID, iUserType, false, userHash, responseBodyArrayList) == false)
            {
                links.Add("AffinityEmailEveryone");
                options.Add("E-mail All Members");
            }

            if (RefuseAccessBasedOnRole(PRIVILEGE_HIDE_ME_FROM_AFFINITY_EMAIL_GRID, iUserType, false, userHash, responseBodyArrayList) == false)
            {
                links.Add("AffinityHideFromEmailSettings");
                options.Add("Privacy Settings");
            }            
            
            if (RefuseAccessBasedOnRole(PRIVILEGE_TOGGLE_MY_EZINE_RECEIVE_VIA_EMAIL_FLAG, iUserType, false, userHash, responseBodyArrayList) == false)
            {
                links.Add("AffinityEzineEmailSettings");
                options.Add("Ezine Preferences");
            }            
            
            if (options.Count > 0)
            {
                // Lister Text
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "<center>", false, responseBodyArrayList);
                                    
                bool alternateColor = false;
                
                BeginHtmlTableWithStyle("AffinityListerTable", userHash, responseBodyArrayList);                
                for (int i = 0; i < options.Count; i++)
                {
                   BeginHtmlRowWithStyle("AffinityListerTable", userHash, responseBodyArrayList);
                   
                    // Stripes alternate starting unstriped: rows 1, 3 and 5 use
                    // AffinityListerTableCenter, and rows 2 and 4 use
                    // AffinityListerTableCenterStriped.
                    if (alternateColor)
                    {                                            
                        BeginHtmlColumnWithStyle("AffinityListerTableCenterStriped", userHash, responseBodyArrayList);
                        alternateColor = false;
                    }
                    else
                    {   
                        BeginHtmlColumnWithStyle("AffinityListerTableCenter", userHash, responseBodyArrayList);
                        alternateColor = true;
                    }     
                    
                    String s = (String)links[i];
                    String r = (String)options[i];
                    // Each link is sMyIPAddress plus "/Default.aspx?" plus the target, e.g.
                    // "/Default.aspx?AffinityEmailMany", with the fixed label as its text.
                    t = "<a class=\"AffinityListerTable\" href=\"" + sMyIPAddress + "/Default.aspx?" + s + "\">" + r + "</a>";                    
                        
                    AppendHtmlText("", SCREENTEXTCOLOR, userHash, t, true, responseBodyArrayList);
                    
                    ConcludeHtmlColumnWithStyle(userHash, responseBodyArrayList);    
                    ConcludeHtmlRowWithStyle(userHash, responseBodyArrayList);
                }
                                
                ConcludeHtmlTableWithStyle(userHash, responseBodyArrayList);             
                AppendHtmlText("", SCREENTEXTCOLOR, userHash, "</center>", false, responseBodyArrayList);
            } // if there's at least one option to expose to the user, show it                                           
        
        } // DisplayCurrentEmailServicesGenericWhatToDoMenu
    } // Affinity
} // end of namespace
