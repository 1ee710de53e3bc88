/*
 * Handlers for managing style records: creating, listing, editing, reconfiguring and deleting
 * them, and keeping their parameter values in the application cache. A style is a row in
 * StyleIndex (ID, owner, title) plus one row in Styles per parameter; values longer than 252
 * encoded characters are moved into a long-string table, and the Styles row keeps a "~~file~~"
 * reference instead. Each display method writes HTML fragments into responseBodyArrayList, and its
 * form posts to Default.aspx with a command such as editStyle or createStyle. The matching handler
 * then reads the same field names back from the HttpRequest stored in userHash. userHash also
 * carries the HttpContext and the caller's ID, Type, Course and active Style. editStyle leaves the
 * edited style's cache entries and userHash's parameter values current before it redraws the edit
 * form.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Collections;
using System.Security.Cryptography;
using System.Web.Security;
using System.Collections.Generic;

namespace Serf
{
   public partial class Styles : Utility
   {
        public Styles()
        {}

        //****************************************************
        public void removeAllStylesFromCache(bool bReportErrors, Hashtable userHash, ArrayList responseBodyArrayList) 
        //****************************************************
        {
            // HttpContext.Cache is one store for the whole application, not per session, so the
            // loop below drops style entries for every user at once. userHash must hold the
            // HttpContext under the key "HttpContext", or the cast or the enumeration fails.
            HttpContext context = (HttpContext)userHash["HttpContext"];
            // Walks every key currently in the cache. Keys that don't belong to styles are left
            // untouched.
            IDictionaryEnumerator CacheEnum = context.Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                string key = CacheEnum.Key.ToString();
                // Matches by prefix only, so any key beginning with "Style" goes. That includes
                // the "Style{ID}ParameterArrayList" and "Style{ID}ValueArrayList" pairs written by
                // loadStyleIntoCache, and any other key that happens to share the prefix.
                if (key.StartsWith("Style"))
                {
                    context.Cache.Remove(key);   
                }
            }
        } //end of removeAllStylesFromCache()

        //****************************************************
        public bool loadStyleIntoCache(bool bReportErrors, int iStyleID, Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {           
            string sqlString = null;
            string sPar, sVal;
            sPar = ""; sVal = "";
            // The cache lives on the HttpContext, so the ArrayLists stored below are shared by
            // every request that reads the same keys. Callers must treat them as read-only.
            HttpContext context = (HttpContext)userHash["HttpContext"];
            // Two parallel lists are built: the entry at index n in the parameter list names the
            // parameter whose value sits at index n in the value list. Readers depend on that
            // alignment, so both lists grow in the same loop iteration.
            ArrayList stylesParameterArrayList = new ArrayList();
            ArrayList stylesValueArrayList = new ArrayList();
            // For style 7 the two keys are "Style7ParameterArrayList" and "Style7ValueArrayList".
            // removeAllStylesFromCache relies on this "Style" prefix to find them.
            string cacheKeyParameter = "Style" + iStyleID + "ParameterArrayList";
            // Stale entries are removed before the query runs. If the query then fails, the style
            // has no cache entries at all rather than outdated ones, and a later reader finds
            // nothing instead of old values.
            if (context.Cache[cacheKeyParameter] != null)
            {context.Cache.Remove(cacheKeyParameter);}
            string cacheKeyValue = "Style" + iStyleID + "ValueArrayList";
            if (context.Cache[cacheKeyValue] != null)
            {context.Cache.Remove(cacheKeyValue);}
   
            // iStyleID is an int, so the concatenation yields a numeric literal such as "where
            // StyleID = 7". Sorting by Parameter puts both cached lists in parameter-name order,
            // and the ordering survives because both lists are filled from the same rows.
            sqlString = "Select * from Styles where StyleID = " + iStyleID +  " order by Parameter";
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlString, true, userHash);

            // The code treats a null reader as failure. It reports the query text through
            // AppendHtmlTotalFeedbackMessage and returns false, leaving the style's cache keys
            // absent because they were removed above.
            if (dataReader == null) // no record returned
            {
                AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlString, "", userHash, responseBodyArrayList);         
                return false;
            } // end of if there are query results

            while (dataReader.Read()) 
            {
                // Parameter is cast straight to String; the parameter name is stored as read,
                // without trimming or decoding.
                sPar = (String) dataReader["Parameter"];
                stylesParameterArrayList.Add(sPar);
                sVal = (String) dataReader["Value"];
                // A null value becomes an empty string; any other value is trimmed first. For
                // example, "  #FFFFFF " is stored as "#FFFFFF".
                if(sVal != null)
                {sVal = sVal.Trim();}
                else
                {sVal = "";}
                // Values are kept in the database with critical characters replaced by HTML hex
                // codes (editStyle encodes them before inserting). The cache therefore holds the
                // decoded text, ready for output.
                sVal = ConvertHtmlHexCodesToChars(sVal, false);
                stylesValueArrayList.Add(sVal);
            }
            // The reader is closed only after every row is consumed, before the lists are handed
            // to the cache.
            dataReader.Close();

            // Absolute expiration is DateTime.MaxValue with a 90-minute sliding window. An entry
            // stays while it is read at least once every 90 minutes, and is dropped after 90 idle
            // minutes or by an explicit Remove.
            context.Cache.Insert(cacheKeyParameter, stylesParameterArrayList, null, System.DateTime.MaxValue, TimeSpan.FromMinutes(90));
            context.Cache.Insert(cacheKeyValue, stylesValueArrayList, null, System.DateTime.MaxValue, TimeSpan.FromMinutes(90));
            // A style with no parameter rows still returns true and caches two empty lists. Only a
            // null reader yields false.
            return true;
        } //end of loadStyleIntoCache( )

        //****************************************************
        public void reloadStyles( Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // Clears every style entry from the shared cache before reporting. Entries come back
            // only when loadStyleIntoCache is called again for a given style.
            removeAllStylesFromCache(true, userHash, responseBodyArrayList);

            // The rest of the method is presentation: a heading, a framed two-line message and the
            // standard options panel for the user's type and level.
            AppendHtmlHeading("Reload Styles", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The styles have been cleared from the cache.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each one will be reloaded the next time it is accessed.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // end of method reloadStyles()
        //****************************************************
        public void listStyles(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // The menu bar and banner are emitted first, so they appear above either the error
            // text or the style table.
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            string sqlString = "";

            // Reads every column of every StyleIndex row. That includes recycled rows left by
            // deleteStyle, which keep their ID but have owner 0 and an empty title.
            sqlString = "Select * from StyleIndex";
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            // When the reader is null, the failing SQL text is echoed to the page after the
            // heading and message so it can be reported.
            if (dataReader == null) // no record returned
            {
                AppendHtmlHeading("SQL Error Message", true, false, 2, userHash, responseBodyArrayList);
                string sMessage = "";
                sMessage = "The SQL query printed below returned no results.  Please inform your system administrator.<p>";
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);          
                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sqlString, true, responseBodyArrayList);    
            }
            else
            {
                AppendHtmlHeading("Serf Styles", true, false, 2, userHash, responseBodyArrayList);
                // The whole StyleIndex result is rendered as a table by AppendHtmlDataReader. The
                // reader is closed only in this branch, after rendering.
                AppendHtmlDataReader(dataReader, "Serf Styles", true, 16, 4, false, userHash, responseBodyArrayList);   
                dataReader.Close();
            } // end of if there are query results
            AppendHtmlBreak(responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // end of method listStyles()
        //****************************************************
        public void displayCreateStyleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // The form posts to Default.aspx?createStyle. createStyle reads the fields named
            // "OwnerID" and "Title" created below, so renaming either field breaks creation.
            BeginHtmlForm("post", true, c.sMyIPAddress +"/Default.aspx?createStyle", responseBodyArrayList);
            AppendHtmlHeading("Create a New Style", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the new style, then enter a title for the style.", true, responseBodyArrayList);
                      // The owner menu is fed from the Users table and restricted by the condition
                      // "UserType < 4", with "UserID" as the option value. The blank first entry
                      // has value "0". createStyle's TryParse accepts "0", so an owner of 0 passes
                      // its checks.
                      AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users",
                         " ", "0",
                         "UserID", "UserType < 4","",
                         "LastName", ", ", "FirstName", "--", "SerfName",
                          "", "", "", "", 60, 
                          userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            // The Title field allows up to 80 characters in a 40-character box. createStyle
            // rejects an empty title and any title already used by another style.
            AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }// end of method displayCreateStyleForm()
        //****************************************************
        public void displayDeleteStyleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // Posts to Default.aspx?deleteStyle with the selected StyleIndex row's ID in the field
            // "StyleID", which deleteStyle parses as an integer.
            BeginHtmlForm("post", true, c.sMyIPAddress +"/Default.aspx?deleteStyle", responseBodyArrayList);
            AppendHtmlHeading("Delete a Style", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu and select the style you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to delete, then press the Delete button.", true, responseBodyArrayList);
                      // The menu lists StyleIndex rows by Title. Recycled rows with empty titles
                      // are fed from the same table as any other row.
                      AppendHtmlDropdownMenuFedFromTable("StyleID", 1, "StyleIndex",
                         "", "",
                         "StyleID", "", "",
                         "Title", "", "", "", "", "", "", "", "", 60, 
                          userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }// end of method displayDeleteStyleForm()
        //****************************************************
        public void displayEditStyleForm(bool bEditDefaultStyle, Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            string sPar;
            int styleID;        
            // The current command string becomes the page target for the in-page index links, so
            // each link reloads this same command and jumps to a parameter group's anchor.
            string sCommand = (string)userHash["Command"];
            string sqlString = "";
            // The unboxing casts require userHash to hold ints under "Style", "Course", "Type" and
            // "ID". A missing key unboxes null and throws NullReferenceException; a value of
            // another type throws InvalidCastException.
            styleID = (int)userHash["Style"];
            int iCourseID = (int)userHash["Course"];
            string sMenuBarItem = "";

            // When editing the default style, the course's own style ID is replaced by the ID
            // returned by GetSerfDefaultStyleID.
            if (bEditDefaultStyle)
            {styleID = GetSerfDefaultStyleID(userHash);}

            // A style ID of 0 means nothing to edit. The method reports that and returns before
            // any access check or form output.
            if (styleID == 0)
            {
                AppendHtmlTotalFeedbackMessage("No Style Assigned", "This course has no style assigned to it.", "If you think it should have a style,",
                "please consult with your Serf administrator.", "", userHash, responseBodyArrayList);  
                return;
            }

            string sUserName = "";
            // Although named sUserName, this variable receives the style's Title from StyleIndex.
            // It is trimmed here and decoded from hex codes when shown as the second heading; it
            // stays empty if no row is found.
            sqlString = "select Title from StyleIndex where StyleID = " + styleID;
            object objUserName = SubmitSqlExecuteScalar(sqlString, userHash);
            if(objUserName != null)
            {
                sUserName = (string) objUserName;
                sUserName = sUserName.Trim();
            }

            // allow editing only if the instructor owns the style or the course if the
            // instructor is a team-teacher

            int iUserType = (int)userHash["Type"];
            int iUserID = (int)userHash["ID"];
            // Access starts out denied, and each test below can only grant it; none of them
            // revokes access granted by an earlier one. The user is allowed when any one test
            // passes.
            bool bDenied = true; // blacklist behavior for this function
            // Ownership test: the scalar query returns the first column of a matching row, so any
            // non-null result means the StyleIndex row for this style names the current user as
            // OwnerID.
            sqlString = "select * from StyleIndex where StyleID = "
                                + styleID + " and OwnerID = " + iUserID;
            if(SubmitSqlExecuteScalar(sqlString, userHash) != null)
            {bDenied = false;}

            // A user type below 3 is granted access regardless of ownership.
            if (iUserType < 3)
            {bDenied = false;}
            
            // Team-teacher test. If the current user team-teaches the course, the style's owner is
            // looked up. Access is granted when that owner also team-teaches the course, or when
            // the owner is the course's instructor. For example, if user 40 team-teaches course 7
            // and style 12 is owned by the instructor of course 7, access is granted. If the owner
            // row is missing, iStyleOwnerID stays 0 and both owner tests are made against ID 0.
            if (IsUserTeamTeacherInCourse(iCourseID, iUserID, userHash, responseBodyArrayList))
            {
                int iStyleOwnerID = 0;
                sqlString = "select OwnerID from StyleIndex where StyleID = "
                                + styleID;
                object objOwnerID = SubmitSqlExecuteScalar(sqlString, userHash);
                if(objOwnerID != null)
                {iStyleOwnerID = (int)objOwnerID;}
                if(IsUserTeamTeacherInCourse(iCourseID, iStyleOwnerID, userHash, responseBodyArrayList))
                {bDenied = false;}

                // if the user is the course instructor it's okay to edit the
                // style, even if the team-teacher owns it

                int iCourseInstructorID = GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList);
                // Compares the course instructor's ID with the style owner's ID, not with the
                // current user's. This lets a team-teacher edit a style that the course instructor
                // owns.
                if(iCourseInstructorID == iStyleOwnerID)
                {bDenied = false;}
            }
 
            // A denied user gets only the feedback message; no form is emitted.
            if(bDenied)
            {
                AppendHtmlTotalFeedbackMessage("Style Access Denied", "You may not edit this style", "because you do not own it.",
                    "If you think you should own it,",
                    "consult with your Serf system staff.",  userHash, responseBodyArrayList);
                return;
            } // end of if bDenied

            // The form posts to Default.aspx?editStyle. Every input below is named by its
            // parameter key from loadParameterNameAndTitleArrays, which is how editStyle matches
            // posted values back to parameters.
            BeginHtmlForm("post", true, c.sMyIPAddress +"/Default.aspx?editStyle", responseBodyArrayList);
            AppendHtmlHeading("Edit Style", true, false, 2, userHash, responseBodyArrayList);
            // The style title is decoded from hex codes before it is used as the sub-heading.
            AppendHtmlHeading(ConvertHtmlHexCodesToChars(sUserName, false),true, true, 0,userHash, responseBodyArrayList );
            AppendHtmlTransparentSpacer(4, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Listed below is a parameter index followed by the parameter settings for the current", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "course's style.  To change a parameter's value, enter the value into its field.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To prevent a blank parameter from defaulting to the default style,", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "enter the keyword <i>none</i> into the parameter's field below.", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To make the changes take effect, click any one of the Change buttons.", true, responseBodyArrayList);     
            // The first Change button; every group below adds another. Because all of them sit
            // inside the same form, pressing any one submits every parameter field together.
            AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlBreak(responseBodyArrayList);

            // set up the parameter index table
            int iQuantityOfParms = c.NumberOfStyleCells;
            // Both arrays are sized from c.NumberOfStyleCells. That size must be at least the
            // count loadParameterNameAndTitleArrays writes, or filling them throws
            // IndexOutOfRangeException.
            string[] sParmStrings = new string [iQuantityOfParms];
            string[] sNameStrings = new string [iQuantityOfParms];
            // iParms is the number of entries actually written. Loops below stop there, so slots
            // past it (left null) are never read.
            int iParms = loadParameterNameAndTitleArrays(sParmStrings, sNameStrings, userHash, responseBodyArrayList);
 
            // ColCellPadding and FillColor1 come from userHash, so the edit page is drawn with the
            // active session style's padding and fill color, not the edited style's. An absent or
            // empty padding setting gives 0; a non-numeric one makes Convert.ToInt32 throw
            // FormatException.
            string ColCellPadding = (string)userHash["ColCellPadding"]; // retrieve preference
            int padding = 0;
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {padding = Convert.ToInt32(ColCellPadding);}
            
            string FillColor1 = (string)userHash["FillColor1"]; // retrieve preference
            string sIndexLink = "";
            string sTitleForPost = "";

            // A single-cell table that holds the index bar: one link per parameter group, leading
            // to that group's anchor further down the page.
            BeginHtmlSizedTable(true, 1, 0, padding, 0, "580", FillColor1, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 0, 2, null, null);

            // Entries with an empty title are group headers. Only those get an index link, and
            // their key (for example "Left Sidebar") is both the link text and the anchor name.
            for (int i = 0; i < iParms; ++i)
            {
                if(sNameStrings[i] == "")
                {
                    // The separator goes before every link except the first. Index 0 is always the
                    // "Style Sheet" header, so the bar reads "Style Sheet | Left Sidebar | ..."
                    // with no leading bar.
                    if(i > 0)
                    {
                        sIndexLink = "&nbsp;| \r";
                        responseBodyArrayList.Add(sIndexLink);
                    }
                    AppendHtmlLinkToTarget(sCommand, sParmStrings[i], sParmStrings[i], responseBodyArrayList);
                }
            } // end of for iParms
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlBreak(responseBodyArrayList);

            // fill a hashtable with the style's parameters
            Hashtable cacheHash = new Hashtable(128);
            States s = new States();
            // cacheHash is filled with the chosen style's stored parameter values, keyed by
            // parameter name, for pre-filling the fields below. Its capacity of 128 is only a
            // starting size; Hashtable grows as needed.
            if (bEditDefaultStyle)
            {
                FillHashWithStyleParameters(styleID, cacheHash, userHash, responseBodyArrayList); // pick up the style's current parameter values
            }
            else
            {
                FillHashWithStyleParameters(styleID, cacheHash, userHash, responseBodyArrayList); // pick up the style's current parameter values
            } // end of if bEditDefaultStyle

            // set up the table of style parameters
            BeginHtmlGenericFieldFrame(true, "580", 7, userHash, responseBodyArrayList);
            
            string sParmStringToDisplay;

            // Second pass over the same arrays. Each header closes the previous group's table,
            // adds a Change button, writes an anchor and a bold title, and opens a new table; each
            // parameter adds one row with its label and input.
            for (int i = 0; i < iParms; ++i)
            {
                if(sNameStrings[i] == "") // detect beginning of parameter groups
                {
                    // Skipped for the first header because no table is open yet. The last group's
                    // table is closed after the loop instead.
                    if(i > 0)
                    {
                        // conclude the current table (for the preceding parameter group)
                        ConcludeHtmlTable(responseBodyArrayList, true);
                        AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
                        AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
                        AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
                    } // end of if i
                    // The anchor name equals the header key, matching the targets of the index
                    // links written earlier.
                    AppendHtmlTarget(sParmStrings[i], responseBodyArrayList);

                    sParmStringToDisplay = "<b>" ;
                    sParmStringToDisplay = sParmStringToDisplay
                         + sParmStrings[i] + " Parameters</b><br>";
                    // The group title is wrapped in <b> and followed by " Parameters", so "Menu
                    // Bar" shows as "Menu Bar Parameters".
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sParmStringToDisplay, false, responseBodyArrayList);

                    // establish the new table
                    BeginHtmlSizedTable(true, 1, 0, padding, 0, "", FillColor1, "", responseBodyArrayList);
                }
                else // it's a parameter
                {
                    // A parameter row has two cells: the human-readable label from sNameStrings,
                    // then the input, which is named by the key from sParmStrings.
                    BeginHtmlTableRow(responseBodyArrayList);
                    BeginHtmlTableCell(responseBodyArrayList, 2, 3, "", null);
                    AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNameStrings[i], false, responseBodyArrayList);
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    // A missing key yields null, meaning the style has no value for this
                    // parameter, and the field is shown empty. A value that is present but empty
                    // is shown as the keyword "none" instead. This keeps the two cases apart when
                    // the form is submitted again.
                    sPar = (string)cacheHash[sParmStrings[i]];
                    if(sPar == null){sPar = "";}
                    else if(sPar.CompareTo("") == 0) // allow "none" to prevent defaulting
                    {sPar = "none";}

                    BeginHtmlTableCell(responseBodyArrayList, 2, 1, null, null);
                    // Values starting with "~~file~~" are references into the long-string table.
                    // Substring(8) drops the 8-character prefix, so
                    // "~~file~~Style12ParmHtmlHead.txt" becomes "Style12ParmHtmlHead.txt".
                    // GetSegmentsFromLongStringIntoString then returns the full text for the
                    // textarea.
                    if(sPar.StartsWith("~~file~~")) // not for standard outputs
                    {
                        // BroadcastMessage, Frameset, HtmlHead, EmailAddressPreface and
                        // EmailAddressPostscript get 8-row textareas. Any other long value gets
                        // the usual 2 rows. Every branch decodes hex codes before display.
                        if(sParmStrings[i].CompareTo("BroadcastMessage") == 0)
                        {
                            string b = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(b, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if BroadcastMessage
                        else if(sParmStrings[i].CompareTo("Frameset") == 0)
                        {
                            string f = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(f, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if Frameset
                        else if(sParmStrings[i].CompareTo("HtmlHead") == 0)
                        {
                            string h = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(h, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if HtmlHead
                        else if(sParmStrings[i].CompareTo("EmailAddressPreface") == 0)
                        {
                            string p = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(p, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if EmailAddressPreface
                        else if(sParmStrings[i].CompareTo("EmailAddressPostscript") == 0)
                        {
                            string p = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(p, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if EmailAddressPostscript
                        else
                        {
                            // sPar is overwritten with the reassembled text here. As a result, the
                            // "none"/blank test that follows applies to that text rather than to
                            // the reference.
                            sPar = GetSegmentsFromLongStringIntoString(sPar.Substring(8), false, userHash, responseBodyArrayList);
                            AppendHtmlTextArea(sParmStrings[i], 2, 50,
                            ConvertHtmlHexCodesToChars(sPar, false), true, false,
                            userHash, responseBodyArrayList);
                        } // end of if it's none of the above
                    } // end of if it's a long string
                    else if(sParmStrings[i].CompareTo("BroadcastMessage") == 0)
                    {
                            // Short values of the large-text parameters still get 8-row textareas,
                            // so their box size doesn't change with how the value happens to be
                            // stored.
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(sPar, false), true, false,
                            userHash, responseBodyArrayList);
                    } // end of if BroadcastMessage  
                    else if(sParmStrings[i].CompareTo("Frameset") == 0)
                    {
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(sPar, false), true, false,
                            userHash, responseBodyArrayList);
                    } // end of if Frameset  
                    else if(sParmStrings[i].CompareTo("HtmlHead") == 0)
                    {
                            AppendHtmlTextArea(sParmStrings[i], 8, 50,
                            ConvertHtmlHexCodesToChars(sPar, false), true, false,
                            userHash, responseBodyArrayList);
                    } // end of if HtmlHead  
                    else if(sParmStrings[i].CompareTo("Translation") == 0)
                    {
                        // Translation, Dataset, AffinityCluster and HomePageLayout are rendered by
                        // menus from other classes. Each menu receives the parameter key as its
                        // field name and the current value, so the submission comes back under the
                        // same key.
                        Translations tr = new Translations();
                        tr.displayMenuOfTranslations(sParmStrings[i], sPar, userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("Dataset") == 0)
                    {
                        Backpack bp = new Backpack();
                        bp.displayMenuOfDatasets(sParmStrings[i], sPar, userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("AffinityCluster") == 0)
                    {
                        Affinity af = new Affinity();
                        af.displayMenuOfAffinityClusters(sParmStrings[i], sPar, userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("HomePageLayout") == 0)
                    {
                        Layouts ly = new Layouts();
                        ly.displayMenuOfLayouts(sParmStrings[i], sPar, userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("TextBoxDefaultFormatting") == 0)
                    {
                        // This menu doesn't receive sPar. Its preselection comes from userHash's
                        // TextBoxDefaultFormatting entry, that is, from the active session's style
                        // rather than the value stored in the style being edited.
                        displayMenuOfTextBoxFormattingOptions(userHash, responseBodyArrayList);
                    }
                        
                    else if(sParmStrings[i].CompareTo("CustomMenuBar") == 0)
                    {
                       // The SQL filter lists items of this category that are owned by the current
                       // user, by a team-teacher of the course, or by the course's instructor. It
                       // also admits the item already selected in this style, so a current choice
                       // made by someone else stays listed. For example, with user 42, course 7
                       // and style 12, it reads "Category = 25 and ((OwnerID = 42) or OwnerID in
                       // (...CourseID = 7) or ... or ItemID in (Select Value from Styles where
                       // StyleID = 12 and Parameter = 'CustomMenuBar'))".
                       sMenuBarItem = "Category = 25"
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomMenuBar'))";
                       // Options come from ItemIndex, keyed by ItemID and labeled "Item {ItemID}:
                       // {Title}", plus a first "No Replacement" entry with value "0". sPar is
                       // passed so the stored ItemID is preselected.
                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomAssistantMenuBar") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_ASSISTANT_MENU_BAR
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomAssistantMenuBar'))";
                       // For user types below 3, the ownership clauses are dropped, and every item
                       // of the category is offered.
                       if(iUserType < 3)
                       {
                           sMenuBarItem = "Category = " + c.ITEM_ASSISTANT_MENU_BAR;
                       } // end of if user isn't allowed to edit this style
                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomInstructorMenuBar") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_INSTRUCTOR_MENU_BAR
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomInstructorMenuBar'))";
                       if(iUserType < 3)
                       {
                           sMenuBarItem = "Category = " + c.ITEM_INSTRUCTOR_MENU_BAR;
                       } // end of if user isn't allowed to edit this style

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomLeftSidebar") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_LEFT_SIDEBAR
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomLeftSidebar'))";

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomRightSidebar") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_RIGHT_SIDEBAR
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomRightSidebar'))";

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomBanner") == 0)
                    {
                       sMenuBarItem = "Category = 26"
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomBanner'))";

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomControlPanel") == 0)
                    {
                       sMenuBarItem = "Category = 24"
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomControlPanel'))";

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomAssistantControlPanel") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_ASSISTANT_CONTROL_PANEL
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomAssistantControlPanel'))";

                       if(iUserType < 3)
                       {
                           sMenuBarItem = "Category = " + c.ITEM_ASSISTANT_CONTROL_PANEL;
                       } // end of if user isn't allowed to edit this style

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomInstructorControlPanel") == 0)
                    {
                       sMenuBarItem = "Category = " + c.ITEM_INSTRUCTOR_CONTROL_PANEL
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomInstructorControlPanel'))";

                       if(iUserType < 3)
                       {
                           sMenuBarItem = "Category = " + c.ITEM_INSTRUCTOR_CONTROL_PANEL;
                       } // end of if user isn't allowed to edit this style

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else if(sParmStrings[i].CompareTo("CustomTrailer") == 0)
                    {
                       sMenuBarItem = "Category = 27"
                                 + " and ((OwnerID = " + iUserID
                                 + ") or OwnerID in (Select InstructorID from TeamTeaching where CourseID = " + iCourseID 
                                 + ") or OwnerID in (Select InstructorID from Courses where CourseID = " + iCourseID 
                                 + ") or ItemID in (Select Value from Styles where StyleID = " + styleID 
                                 + " and Parameter = 'CustomTrailer'))";

                       AppendHtmlDropdownMenuFedFromTable(sParmStrings[i], 1, "ItemIndex",
                          "No Replacement", "0",
                          "ItemID", sMenuBarItem, "Item ",
                          "ItemID", ": ", "Title", "", "",
                          "", "", "ItemID", sPar, 60 , 
                          userHash, responseBodyArrayList);
                    }
                    else
                    {
                        // Every parameter without a special rule gets a 2-row, 50-column textarea
                        // holding its decoded value.
                        AppendHtmlTextArea(sParmStrings[i], 2, 50,
                        ConvertHtmlHexCodesToChars(sPar, false), true, false,
                        userHash, responseBodyArrayList);
                    } // end of if it's none of the above
                    // The default hint is shown only when editing a style other than the default.
                    // When the value is blank or "none", userHash's value for the same key is
                    // shown as "By default: ...", provided it is non-blank.
                    if(!bEditDefaultStyle)
                    {
                        if(sPar.CompareTo("") == 0 || sPar.CompareTo("none") == 0)
                        {
                            // userHash is keyed by parameter name because
                            // FillHashWithStyleParameters is also run with userHash as its target,
                            // as editStyle does for the active style.
                            sParmStringToDisplay = (string)userHash[sParmStrings[i]];
                            if(sParmStringToDisplay != null && sParmStringToDisplay.Trim().CompareTo("") != 0)
                            {
                                AppendHtmlTransparentSpacer(1, userHash, responseBodyArrayList);
                                sParmStringToDisplay = "By default: " + ConvertHtmlHexCodesToChars(sParmStringToDisplay, false);
                                AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sParmStringToDisplay, false, responseBodyArrayList);
                            } // end of if the user has a customized default
                        } // end of if the parameter is missing
                    } // end of if editing some other style
                    ConcludeHtmlTableCell(responseBodyArrayList);
                    ConcludeHtmlTableRow(responseBodyArrayList);
                } // end of if it's a parameter
            } // end of for iParms

            // conclude the current table (for the preceding parameter group)
            ConcludeHtmlTable(responseBodyArrayList, true);
            // Closes the last group's table; the loop only closes a table when the next header
            // starts. A final Change button follows.
            AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
            AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            // The style ID goes into a form field named StyleID. editStyle reads that field to
            // decide which style to write and to repeat the access check.
            sTitleForPost = "" + styleID;
            AppendHtmlField(null, 3, "StyleID", sTitleForPost, 0, 0, true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlTransparentSpacer(14, userHash, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
            // Empties the local copy of parameter values once the page is built.
            cacheHash.Clear();
        } // end of method displayEditStyleForm ()
       //****************************************************
        public void displayMenuOfTextBoxFormattingOptions(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // The plain-text option is the default. The session's TextBoxDefaultFormatting value
            // replaces it whenever the key exists, even when that value is null or matches no
            // option.
            string TextBoxDefaultFormatting = c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString(); // default value
            if (userHash.ContainsKey("TextBoxDefaultFormatting")){TextBoxDefaultFormatting = (string)userHash["TextBoxDefaultFormatting"];}

            // The menu's field name equals the parameter key "TextBoxDefaultFormatting", which
            // editStyle looks for among the posted values.
            BeginHtmlDropdownMenu("TextBoxDefaultFormatting", 1, responseBodyArrayList);

            bool bChosen = false;
            // Each option is compared as a string with ToString() of its constant. At most one
            // option is preselected, and none is if the stored value matches none of the three.
            if (TextBoxDefaultFormatting == c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString()) {bChosen = true;}
            AppendHtmlDropdownMenu(c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString(), "Plain Text (preserves carriage returns)", bChosen, responseBodyArrayList);
            bChosen = false;
            if (TextBoxDefaultFormatting == c.TEXT_BOX_EDITING_PREFORMATTED.ToString()) {bChosen = true;}
            AppendHtmlDropdownMenu(c.TEXT_BOX_EDITING_PREFORMATTED.ToString(), "Preformatted (preserves all formatting)", bChosen, responseBodyArrayList);
            bChosen = false;
            if (TextBoxDefaultFormatting == c.TEXT_BOX_EDITING_HTML.ToString()) {bChosen = true;}
            AppendHtmlDropdownMenu(c.TEXT_BOX_EDITING_HTML.ToString(), "HTML (ignores carriage returns)", bChosen, responseBodyArrayList);
        }
        //****************************************************
        public void editStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            string sMessage = "";
            string sPar = "";
            string sParm = "";
            string sqlString;
            // The course ID feeds the team-teacher test further down, exactly as in
            // displayEditStyleForm.
            int iCourseID = (int)userHash["Course"];

            int iQuantityOfParms = c.NumberOfStyleCells;
            string[] sParmStrings = new string [iQuantityOfParms];
            string[] sNameStrings = new string [iQuantityOfParms];
            // The same parameter table drives both the form and this handler, so the expected
            // field names are exactly the keys the form emitted.
            int iParms = loadParameterNameAndTitleArrays(sParmStrings, sNameStrings, userHash, responseBodyArrayList); // iParms is quantity of style parameters
            ArrayList formParmNamesArray = new ArrayList();
            // Group headers (empty titles) are skipped. They are only layout, not inputs, so
            // formParmNamesArray holds only real parameter keys, in display order.
            for(int i = 0; i < iParms; ++i)
            {
                if(sNameStrings[i].CompareTo("") != 0)
                {
                    formParmNamesArray.Add(sParmStrings[i]);
                }
            } // end of for iParms
            ArrayList newParmValues = new ArrayList();

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            // newParmValues is filled in step with formParmNamesArray, so index i in one matches
            // index i in the other. A false result stops the handler before anything is checked or
            // written.
            bool bFormSuccess = ParseRequestIntoValuesForNames(newParmValues, formParmNamesArray, request);

            if(!bFormSuccess)
            {
                AppendHtmlTotalFeedbackMessage("Change a Style", "The style editing form was incorrectly formatted.",
                      "The style cannot be changed.",
                      "", "", userHash, responseBodyArrayList);
                return;
            }

            // bLookup chooses between showing the default style and the course style when the form
            // is redrawn. It is true when the request has no StyleID or the StyleID equals the
            // default style's ID.
            bool bLookup = (request["StyleID"] == null || request["StyleID"].CompareTo(GetSerfDefaultStyleID(userHash).ToString()) == 0);
            
            // Validation pass that runs before any write: a single bad grade percent rejects the
            // whole submission, leaving every parameter unchanged.
            for(int i = 0; i < formParmNamesArray.Count; ++i)
            {
                sPar = (string)newParmValues[i];
                if(sPar.CompareTo("") != 0)
                {
                    sParm = (string)formParmNamesArray[i];
                    if(sPar == null) {sPar = "";}
                    // A single space counts as empty, and such values skip validation.
                    if(sPar.CompareTo(" ") == 0) {sPar = "";}
                    // Only keys ending in "GradePercent" (A+GradePercent through FGradePercent)
                    // are checked. They must be integers from 0 to 100 inclusive.
                    if(sPar.CompareTo("") != 0 && sPar.CompareTo(" ") != 0 && sParm.EndsWith("GradePercent"))
                    {
                      int iPar=-1;
                      // A non-integer such as "ninety" makes Convert.ToInt32 throw. The catch
                      // reports the error, with the entry HTML-encoded, and redraws the edit form
                      // in place of the result.
                      try
                      {iPar = Convert.ToInt32(sPar);}
                      catch
                      {
                          AppendHtmlHeading("Style Not Changed", true, false, 2, userHash, responseBodyArrayList);
                          BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style was not changed because of an invalid entry.", true, responseBodyArrayList);
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The grade percent must be an integer between 0 and 100.", true, responseBodyArrayList);
                          sMessage = "Your entry of <b>" + HttpUtility.HtmlEncode(sPar) + "</b> does not meet that requirement.";
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                          ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                          displayEditStyleForm(bLookup, userHash, responseBodyArrayList);
                          return;
                      }
                      // A parsed value outside the range, such as 105 or -1, is rejected with the
                      // same message and form redraw as a non-integer.
                      if(iPar < 0 || iPar > 100)
                      {
                          AppendHtmlHeading("Style Not Changed", true, false, 2, userHash, responseBodyArrayList);
                          BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style was not changed because of an invalid entry.", true, responseBodyArrayList);
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The grade percent must be an integer between 0 and 100.", true, responseBodyArrayList);
                          sMessage = "Your entry of <b>" + HttpUtility.HtmlEncode(sPar) + "</b> does not meet that requirement.";
                          AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                          ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                          displayEditStyleForm(bLookup, userHash, responseBodyArrayList);
                          return;
                      }
                    } // end of if a bad input was detected
                } // end of if some style parameter is present in the file that was uploaded
            } // end of for iParms

            // The StyleID posted by the form must be a non-empty integer string. It is checked
            // before being concatenated into the SQL below.
            string PossibleStyleIDtoEdit = request["StyleID"];
            int iStyleIDtoEdit;
            if(PossibleStyleIDtoEdit == null || PossibleStyleIDtoEdit.CompareTo("") == 0 || !int.TryParse(PossibleStyleIDtoEdit, out iStyleIDtoEdit))
            {
                AppendHtmlTotalFeedbackMessage("Change a Style", "A field was left blank on the style editing form.",
                      "The style cannot be changed.",
                      "", "", userHash, responseBodyArrayList);
                return;
            }

            // bLookup is recomputed from the validated ID. It is true only when the posted ID
            // equals the default style's ID as text; otherwise it is false, since the ID is known
            // to be non-empty here.
            int ServerDefaultStyle = GetSerfDefaultStyleID(userHash); // pick up the zero-state's ID
            if(PossibleStyleIDtoEdit.CompareTo(ServerDefaultStyle.ToString()) == 0) // if the default is being edited
            {bLookup = true;}
            else if(PossibleStyleIDtoEdit != null && PossibleStyleIDtoEdit.ToString().CompareTo("") != 0)
            {bLookup = false;}

            // allow editing only if the instructor owns the style or the course if the
            // instructor is a team-teacher

            int iUserType = (int)userHash["Type"];
            int iUserID = (int)userHash["ID"];
            bool bDenied = true; // blacklist behavior for this function
            // Same access rules as displayEditStyleForm, repeated because the post could arrive
            // without that form. Here user types below 3 skip the ownership query entirely.
            if (iUserType < 3)
            {bDenied = false;}
            else
            {
                sqlString = "select * from StyleIndex where StyleID = "
                                    + PossibleStyleIDtoEdit + " and OwnerID = " + iUserID;
                if(SubmitSqlExecuteScalar(sqlString, userHash) != null)
                {bDenied = false;}
            }
            // Team-teacher test, identical to the one on the form page. Access is granted if the
            // style owner also team-teaches the course or is the course's instructor; a missing
            // owner row leaves the owner ID at 0.
            if (IsUserTeamTeacherInCourse(iCourseID, iUserID, userHash, responseBodyArrayList))
            {
                int iStyleOwnerID = 0;
                sqlString = "select OwnerID from StyleIndex where StyleID = "
                                + PossibleStyleIDtoEdit;
                object objOwnerID = SubmitSqlExecuteScalar(sqlString, userHash);
                if(objOwnerID != null) {iStyleOwnerID = (int)objOwnerID;}
                if(IsUserTeamTeacherInCourse(iCourseID, iStyleOwnerID, userHash, responseBodyArrayList))
                {bDenied = false;}
         
                // if the user is the course instructor it's okay to edit the
                // style, even if the team-teacher owns it

                int iCourseInstructorID = GetInstructorIDofCourse(iCourseID, userHash, responseBodyArrayList);
                if(iCourseInstructorID == iStyleOwnerID)
                {bDenied = false;}
            }
            
            if(bDenied)
            {
                AppendHtmlTotalFeedbackMessage("Style Access Denied", "You may not edit this style", "because you do not own it.",
                    "If you think you should own it,",
                    "consult with your Serf system staff.",  userHash, responseBodyArrayList);
                return;
            } // end of if bDenied
            
            // Now make a table of style parameter differences
            String sVal = "";
            // iModifiedCount decides whether the cache is reloaded. bInsertFailed decides whether
            // the success page replaces the output.
            int iModifiedCount = 0;
            bool bInsertFailed = false;

            // Write pass: each posted value is compared with the stored one, and only differing
            // parameters are deleted and rewritten.
            for(int i = 0; i < formParmNamesArray.Count; ++i)
            {
                sPar = (string)newParmValues[i];
                sParm = (string)formParmNamesArray[i];

                bool bModification = true;
                sVal = "";
                // Parameter keys come from the fixed table, not from the request, so sParm is
                // always one of the names loadParameterNameAndTitleArrays defines.
                sqlString = "select Value from Styles where StyleID = " + PossibleStyleIDtoEdit + " and Parameter = '" + sParm + "'";
                object objVal = SubmitSqlExecuteScalar(sqlString, userHash);
                // A null result means the style has no row for this parameter. In that case
                // bModification stays true even when the field was submitted empty.
                if(objVal != null)
                {
                    sVal = (string)objVal;
                    if (sVal != null)
                    {sVal = sVal.Trim();}
                    else
                    {sVal = "";}
                    
                    // The stored value is trimmed and hex-decoded before the compare, because that
                    // is how the form showed it. A long value is stored as its "~~file~~"
                    // reference, which never equals the submitted text, so such parameters are
                    // always rewritten.
                    if(sPar.CompareTo(ConvertHtmlHexCodesToChars(sVal, false)) == 0)
                    {
                        bModification = false;
                     } // end of if new parameter value is same as in the current style
                } // end of if there's a row for this parameter

                if(bModification)
                {
                    // The old value is removed from both Styles and StyleStrings before anything
                    // is inserted. This ensures each parameter has at most one current row.
                    sqlString = "delete from Styles where StyleID = " + PossibleStyleIDtoEdit + " and Parameter = '" + sParm + "'";
                    int delstat = SubmitSQLExecuteNonQuery(sqlString, userHash);
                    sqlString = "delete from StyleStrings where StyleID = " + PossibleStyleIDtoEdit + " and Parameter = '" + sParm + "'";
                    delstat = SubmitSQLExecuteNonQuery(sqlString, userHash);
                    // Counts every parameter whose stored row was deleted, including ones
                    // submitted empty. For example, one changed color plus two blank fields with
                    // no stored rows gives a count of 3.
                    ++iModifiedCount;

                    if (sPar == null){sPar = "";}
                    // An empty submission stops here, so the parameter stays deleted. The form
                    // treats an absent parameter as falling back to the default.
                    if(sPar.CompareTo("") != 0)
                    {
                        // Critical characters are encoded before the length test, so the
                        // 252-character limit applies to the encoded text, which can be longer
                        // than what was typed.
                        sPar = ConvertCriticalCharsToHtmlHexCodes(sPar);

                        // Values over 252 characters go to the long-string table, keyed by the
                        // style ID and the parameter name. Any earlier segments for the same key
                        // are removed first, so the new text is not mixed with old pieces.
                        if(sPar.Length > 252)
                        {
                            DeleteLongStringFromLongStringsTable(c.STYLESTRINGS, Convert.ToInt32(PossibleStyleIDtoEdit), 0, 0, -2, -1, -1, -1, -1, -1, -1, -1, -1, -1, "",
                                sParm, userHash, responseBodyArrayList); // get rid of remains of previous long string, if it's there
                            // If the long string can't be written, the handler stops at once.
                            // Parameters processed earlier in this loop keep their new values, and
                            // the cache is not reloaded.
                            if(!PutStringIntoLongStringsTable(sPar, c.STYLESTRINGS, Convert.ToInt32(PossibleStyleIDtoEdit), 0, 0, -2, -1, -1, -1, -1, -1, -1, -1, -1, -1, "",
                                sParm, userHash, responseBodyArrayList))
                            {
                                AppendHtmlTotalFeedbackMessage("Store a Long String", "A problem occurred recording the event.", "The former long string could not be written to the long string table.",
                                    "Please tell your Serf administrator about this.", "", userHash, responseBodyArrayList);
                                return;
                            } // end of if putting string into LongStrings table was not successful
                            // For style 12 and BroadcastMessage, the Styles row then holds
                            // "~~file~~Style12ParmBroadcastMessage.txt". displayEditStyleForm
                            // recognizes the 8-character prefix and reassembles the text.
                            sPar = "~~file~~Style" + PossibleStyleIDtoEdit + "Parm" + sParm + ".txt";
                        } // end of if string is long enough to require special handling

                        // Inserts with three positional values (StyleID, Parameter, Value). The
                        // parameter name is hex-encoded like the value.
                        sqlString = "insert into Styles values (" + PossibleStyleIDtoEdit + ", '"
                                         + ConvertCriticalCharsToHtmlHexCodes(sParm) + "', '" + sPar + "')";

                        int modstat = SubmitSQLExecuteNonQuery(sqlString, userHash);
                        // A result of 0 affected rows counts as failure. The error is shown and
                        // the loop moves on to the next parameter, so one failure doesn't stop the
                        // rest.
                        if(modstat == 0)
                        {
                            AppendHtmlHeading("Style Parameter Not Modified", true, false, 2, userHash, responseBodyArrayList);
                            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
                            sMessage = "The style parameter " + sParm + " was not modified due to an SQL problem.";
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sMessage, true, responseBodyArrayList);
                            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Please report this to your Serf system staff.<p>", true, responseBodyArrayList);
                            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
                            bInsertFailed = true;
                        } // end of if style parameter not modified
                    } // end of if the textarea wasn't empty
                } // end of if the textarea is not the same as it is in the style
            } // end of for i
            // The changed style's cache entries are rebuilt from the database, so later readers of
            // the shared cache see the new values.
            if(iModifiedCount > 0) // refresh cache that the changed style came from
            {loadStyleIntoCache(true, Convert.ToInt32(PossibleStyleIDtoEdit), userHash, responseBodyArrayList);}

            // The session's active style can differ from the edited one. It is reloaded into
            // userHash either way, so the redrawn form and its "By default" hints reflect the
            // stored state.
            int activeStyle = (int)userHash["Style"]; // temporary local variable with active style's ID
            States s = new States();
            FillHashWithStyleParameters(activeStyle, userHash, userHash, responseBodyArrayList); // repopulate the session hashtable with current active style
            // After an insert failure, the error messages already in the response are kept, and no
            // success page is built.
            if(bInsertFailed) {return;}
            // Everything appended during this request is discarded. The page is rebuilt from
            // BeginHtmlFile onward with a confirmation and a fresh edit form for the same style
            // choice.
            responseBodyArrayList.Clear();
            BeginHtmlFile(responseBodyArrayList, true, userHash);
            AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
            AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            
            AppendHtmlHeading("Style Changed", true, false, 2, userHash, responseBodyArrayList);
            BeginHtmlGenericFieldFrame(true, "", 5, userHash, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The style changed as you requested.", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            // The redraw depends on the userHash refresh above for its defaults and colors.
            displayEditStyleForm(bLookup, userHash, responseBodyArrayList); // displayEditStyleForm uses the HashTable values in userHash
        } // end of method editStyle ()
        //****************************************************
        public int loadParameterNameAndTitleArrays(string[] sParmStrings, string[] sNameStrings, Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            // Writes the parameter table into two parallel arrays. sParmStrings holds either a
            // group header key or a parameter key; sNameStrings holds the label, which is empty
            // for headers. The order written here is the order of the edit form.
            int i = 0;
            // An empty label marks a group header. Both the edit form and editStyle use this
            // marker to tell layout entries from real parameters, and the header key doubles as
            // the anchor name on the form.
            i = 0; sParmStrings[i] = "Style Sheet"; sNameStrings[i++] = "";
            sParmStrings[i] = "StyleSheet1"; sNameStrings[i++] = "Style Sheet 1";
            sParmStrings[i] = "StyleSheet2"; sNameStrings[i++] = "Style Sheet 2";
            sParmStrings[i] = "StyleSheet3"; sNameStrings[i++] = "Style Sheet 3";

            sParmStrings[i] = "Left Sidebar"; sNameStrings[i++] = "";
            sParmStrings[i] = "DisplayLeftSidebar"; sNameStrings[i++] = "Display Left Sidebar";
            sParmStrings[i] = "LeftSidebarWidth"; sNameStrings[i++] = "Left Sidebar Width";
            sParmStrings[i] = "LeftSidebarBorder"; sNameStrings[i++] = "Border Thickness";
            sParmStrings[i] = "LeftSidebarBG"; sNameStrings[i++] = "Background Color";
            sParmStrings[i] = "LeftSidebarCellSpacing"; sNameStrings[i++] = "Cell Spacing";
            sParmStrings[i] = "LeftSidebarCellPadding"; sNameStrings[i++] = "Cell Padding";
            sParmStrings[i] = "LeftSidebarTextColor"; sNameStrings[i++] = "Text Color";

            sParmStrings[i] = "Right Sidebar"; sNameStrings[i++] = "";
            sParmStrings[i] = "DisplayRightSidebar"; sNameStrings[i++] = "Display Right Sidebar";
            sParmStrings[i] = "RightSidebarWidth"; sNameStrings[i++] = "Right Sidebar Width";
            sParmStrings[i] = "RightSidebarBorder"; sNameStrings[i++] = "Border Thickness";
            sParmStrings[i] = "RightSidebarBG"; sNameStrings[i++] = "Background Color";
            sParmStrings[i] = "RightSidebarCellSpacing"; sNameStrings[i++] = "Cell Spacing";
            sParmStrings[i] = "RightSidebarCellPadding"; sNameStrings[i++] = "Cell Padding";
            sParmStrings[i] = "RightSidebarTextColor"; sNameStrings[i++] = "Text Color";

            sParmStrings[i] = "Menu Bar"; sNameStrings[i++] = "";
            sParmStrings[i] = "MenuBitmap1"; sNameStrings[i++] = "Menu Bitmap 1";
            sParmStrings[i] = "MenuBitmap1Width"; sNameStrings[i++] = "Menu Bitmap 1 Width";
            sParmStrings[i] = "MenuBitmap1Height"; sNameStrings[i++] = "Menu Bitmap 1 Height";
            sParmStrings[i] = "MenuBitmap1AltText"; sNameStrings[i++] = "Menu Bitmap 1 Alternate Text";
            sParmStrings[i] = "MenuLink1"; sNameStrings[i++] = "Menu Link 1";
            sParmStrings[i] = "MenuBitmap2"; sNameStrings[i++] = "Menu Bitmap 2";
            sParmStrings[i] = "MenuBitmap2Width"; sNameStrings[i++] = "Menu Bitmap 2 Width";
            sParmStrings[i] = "MenuBitmap2Height"; sNameStrings[i++] = "Menu Bitmap 2 Height";
            sParmStrings[i] = "MenuBitmap2AltText"; sNameStrings[i++] = "Menu Bitmap 2 Alternate Text";
            sParmStrings[i] = "MenuLink2"; sNameStrings[i++] = "Menu Link 2";
            sParmStrings[i] = "MenuBitmap3"; sNameStrings[i++] = "Menu Bitmap 3";
            sParmStrings[i] = "MenuBitmap3Width"; sNameStrings[i++] = "Menu Bitmap 3 Width";
            sParmStrings[i] = "MenuBitmap3Height"; sNameStrings[i++] = "Menu Bitmap 3 Height";
            sParmStrings[i] = "MenuBitmap3AltText"; sNameStrings[i++] = "Menu Bitmap 3 Alternate Text";
            sParmStrings[i] = "MenuLink3"; sNameStrings[i++] = "Menu Link 3";
            sParmStrings[i] = "MenuBitmap4"; sNameStrings[i++] = "Menu Bitmap 4";
            sParmStrings[i] = "MenuBitmap4Width"; sNameStrings[i++] = "Menu Bitmap 4 Width";
            sParmStrings[i] = "MenuBitmap4Height"; sNameStrings[i++] = "Menu Bitmap 4 Height";
            sParmStrings[i] = "MenuBitmap4AltText"; sNameStrings[i++] = "Menu Bitmap 4 Alternate Text";
            sParmStrings[i] = "MenuLink4"; sNameStrings[i++] = "Menu Link 4";
            sParmStrings[i] = "MenuBitmap5"; sNameStrings[i++] = "Menu Bitmap 5";
            sParmStrings[i] = "MenuBitmap5Width"; sNameStrings[i++] = "Menu Bitmap 5 Width";
            sParmStrings[i] = "MenuBitmap5Height"; sNameStrings[i++] = "Menu Bitmap 5 Height";
            sParmStrings[i] = "MenuBitmap5AltText"; sNameStrings[i++] = "Menu Bitmap 5 Alternate Text";
            sParmStrings[i] = "MenuLink5"; sNameStrings[i++] = "Menu Link 5";
            sParmStrings[i] = "MenuBitmap6"; sNameStrings[i++] = "Menu Bitmap 6";
            sParmStrings[i] = "MenuBitmap6Width"; sNameStrings[i++] = "Menu Bitmap 6 Width";
            sParmStrings[i] = "MenuBitmap6Height"; sNameStrings[i++] = "Menu Bitmap 6 Height";
            sParmStrings[i] = "MenuBitmap6AltText"; sNameStrings[i++] = "Menu Bitmap 6 Alternate Text";
            sParmStrings[i] = "MenuLink6"; sNameStrings[i++] = "Menu Link 6";
            sParmStrings[i] = "MenuBitmap7"; sNameStrings[i++] = "Menu Bitmap 7";
            sParmStrings[i] = "MenuBitmap7Width"; sNameStrings[i++] = "Menu Bitmap 7 Width";
            sParmStrings[i] = "MenuBitmap7Height"; sNameStrings[i++] = "Menu Bitmap 7 Height";
            sParmStrings[i] = "MenuBitmap7AltText"; sNameStrings[i++] = "Menu Bitmap 7 Alternate Text";
            sParmStrings[i] = "MenuLink7"; sNameStrings[i++] = "Menu Link 7";
            sParmStrings[i] = "MenuBitmap8"; sNameStrings[i++] = "Menu Bitmap 8";
            sParmStrings[i] = "MenuBitmap8Width"; sNameStrings[i++] = "Menu Bitmap 8 Width";
            sParmStrings[i] = "MenuBitmap8Height"; sNameStrings[i++] = "Menu Bitmap 8 Height";
            sParmStrings[i] = "MenuBitmap8AltText"; sNameStrings[i++] = "Menu Bitmap 8 Alternate Text";
            sParmStrings[i] = "MenuLink8"; sNameStrings[i++] = "Menu Link 8";
            sParmStrings[i] = "MenuBitmap9"; sNameStrings[i++] = "Menu Bitmap 9";
            sParmStrings[i] = "MenuBitmap9Width"; sNameStrings[i++] = "Menu Bitmap 9 Width";
            sParmStrings[i] = "MenuBitmap9Height"; sNameStrings[i++] = "Menu Bitmap 9 Height";
            sParmStrings[i] = "MenuBitmap9AltText"; sNameStrings[i++] = "Menu Bitmap 9 Alternate Text";
            sParmStrings[i] = "MenuLink9"; sNameStrings[i++] = "Menu Link 9";
            sParmStrings[i] = "MenuBitmap10"; sNameStrings[i++] = "Menu Bitmap 10";
            sParmStrings[i] = "MenuBitmap10Width"; sNameStrings[i++] = "Menu Bitmap 10 Width";
            sParmStrings[i] = "MenuBitmap10Height"; sNameStrings[i++] = "Menu Bitmap 10 Height";
            sParmStrings[i] = "MenuBitmap10AltText"; sNameStrings[i++] = "Menu Bitmap 10 Alternate Text";
            sParmStrings[i] = "MenuLink10"; sNameStrings[i++] = "Menu Link 10";

            sParmStrings[i] = "Screen"; sNameStrings[i++] = "";
            sParmStrings[i] = "Onload"; sNameStrings[i++] = "Onload";
            sParmStrings[i] = "ScreenBG"; sNameStrings[i++] = "Screen Background";
            sParmStrings[i] = "HeadingColor"; sNameStrings[i++] = "Heading Color";
            sParmStrings[i] = "HeadingBG"; sNameStrings[i++] = "Heading Background";
            sParmStrings[i] = "ReversedHeadingColor"; sNameStrings[i++] = "Reversed Heading Color";
            sParmStrings[i] = "ReversedHeadingBG"; sNameStrings[i++] = "Reversed Heading Background";
            sParmStrings[i] = "HeadingFont"; sNameStrings[i++] = "Heading Font";

            sParmStrings[i] = "ScreenTextColor"; sNameStrings[i++] = "Text Color";
            sParmStrings[i] = "LinksColor"; sNameStrings[i++] = "Links Color";
            sParmStrings[i] = "VisitedColor"; sNameStrings[i++] = "Visited Color";
            sParmStrings[i] = "ActiveColor"; sNameStrings[i++] = "Active Color";

            sParmStrings[i] = "FillColor1"; sNameStrings[i++] = "Primary Fill Color";
            sParmStrings[i] = "FillColor2"; sNameStrings[i++] = "Secondary Fill Color";

            sParmStrings[i] = "Logon Banner"; sNameStrings[i++] = "";
            sParmStrings[i] = "LogonBitmap1"; sNameStrings[i++] = "Logon Bitmap 1";
            sParmStrings[i] = "LogonBitmap1Width"; sNameStrings[i++] = "Logon Bitmap 1 Width";
            sParmStrings[i] = "LogonBitmap1Height"; sNameStrings[i++] = "Logon Bitmap 1 Height";
            sParmStrings[i] = "LogonBitmap1AltText"; sNameStrings[i++] = "Logon Bitmap 1 Alternate Text";
            sParmStrings[i] = "LogonLink1"; sNameStrings[i++] = "Logon Link 1";
            sParmStrings[i] = "LogonBitmap2"; sNameStrings[i++] = "Logon Bitmap 2";
            sParmStrings[i] = "LogonBitmap2Width"; sNameStrings[i++] = "Logon Bitmap 2 Width";
            sParmStrings[i] = "LogonBitmap2Height"; sNameStrings[i++] = "Logon Bitmap 2 Height";
            sParmStrings[i] = "LogonBitmap2AltText"; sNameStrings[i++] = "Logon Bitmap 2 Alternate Text";
            sParmStrings[i] = "LogonLink2"; sNameStrings[i++] = "Logon Link 2";
            sParmStrings[i] = "LogonBitmap3"; sNameStrings[i++] = "Logon Bitmap 3";
            sParmStrings[i] = "LogonBitmap3Width"; sNameStrings[i++] = "Logon Bitmap 3 Width";
            sParmStrings[i] = "LogonBitmap3Height"; sNameStrings[i++] = "Logon Bitmap 3 Height";
            sParmStrings[i] = "LogonBitmap3AltText"; sNameStrings[i++] = "Logon Bitmap 3 Alternate Text";
            sParmStrings[i] = "LogonLink3"; sNameStrings[i++] = "Logon Link 3";
            sParmStrings[i] = "LogonBitmap4"; sNameStrings[i++] = "Logon Bitmap 4";
            sParmStrings[i] = "LogonBitmap4Width"; sNameStrings[i++] = "Logon Bitmap 4 Width";
            sParmStrings[i] = "LogonBitmap4Height"; sNameStrings[i++] = "Logon Bitmap 4 Height";
            sParmStrings[i] = "LogonBitmap4AltText"; sNameStrings[i++] = "Logon Bitmap 4 Alternate Text";
            sParmStrings[i] = "LogonLink4"; sNameStrings[i++] = "Logon Link 4";
            sParmStrings[i] = "LogonBitmap5"; sNameStrings[i++] = "Logon Bitmap 5";
            sParmStrings[i] = "LogonBitmap5Width"; sNameStrings[i++] = "Logon Bitmap 5 Width";
            sParmStrings[i] = "LogonBitmap5Height"; sNameStrings[i++] = "Logon Bitmap 5 Height";
            sParmStrings[i] = "LogonBitmap5AltText"; sNameStrings[i++] = "Logon Bitmap 5 Alternate Text";
            sParmStrings[i] = "LogonLink5"; sNameStrings[i++] = "Logon Link 5";

            sParmStrings[i] = "Course Banner"; sNameStrings[i++] = "";
            sParmStrings[i] = "PositionBannerAboveMenubar"; sNameStrings[i++] = "Position banner above menubar?";
            sParmStrings[i] = "CourseBitmap1"; sNameStrings[i++] = "Course Bitmap 1";
            sParmStrings[i] = "CourseBitmap1Width"; sNameStrings[i++] = "Course Bitmap 1 Width";
            sParmStrings[i] = "CourseBitmap1Height"; sNameStrings[i++] = "Course Bitmap 1 Height";
            sParmStrings[i] = "CourseBitmap1AltText"; sNameStrings[i++] = "Course Bitmap 1 Alternate Text";
            sParmStrings[i] = "CourseLink1"; sNameStrings[i++] = "Course Link 1";
            sParmStrings[i] = "CourseBitmap2"; sNameStrings[i++] = "Course Bitmap 2";
            sParmStrings[i] = "CourseBitmap2Width"; sNameStrings[i++] = "Course Bitmap 2 Width";
            sParmStrings[i] = "CourseBitmap2Height"; sNameStrings[i++] = "Course Bitmap 2 Height";
            sParmStrings[i] = "CourseBitmap2AltText"; sNameStrings[i++] = "Course Bitmap 2 Alternate Text";
            sParmStrings[i] = "CourseLink2"; sNameStrings[i++] = "Course Link 2";
            sParmStrings[i] = "CourseBitmap3"; sNameStrings[i++] = "Course Bitmap 3";
            sParmStrings[i] = "CourseBitmap3Width"; sNameStrings[i++] = "Course Bitmap 3 Width";
            sParmStrings[i] = "CourseBitmap3Height"; sNameStrings[i++] = "Course Bitmap 3 Height";
            sParmStrings[i] = "CourseBitmap3AltText"; sNameStrings[i++] = "Course Bitmap 3 Alternate Text";
            sParmStrings[i] = "CourseLink3"; sNameStrings[i++] = "Course Link 3";
            sParmStrings[i] = "CourseBitmap4"; sNameStrings[i++] = "Course Bitmap 4";
            sParmStrings[i] = "CourseBitmap4Width"; sNameStrings[i++] = "Course Bitmap 4 Width";
            sParmStrings[i] = "CourseBitmap4Height"; sNameStrings[i++] = "Course Bitmap 4 Height";
            sParmStrings[i] = "CourseBitmap4AltText"; sNameStrings[i++] = "Course Bitmap 4 Alternate Text";
            sParmStrings[i] = "CourseLink4"; sNameStrings[i++] = "Course Link 4";
            sParmStrings[i] = "CourseBitmap5"; sNameStrings[i++] = "Course Bitmap 5";
            sParmStrings[i] = "CourseBitmap5Width"; sNameStrings[i++] = "Course Bitmap 5 Width";
            sParmStrings[i] = "CourseBitmap5Height"; sNameStrings[i++] = "Course Bitmap 5 Height";
            sParmStrings[i] = "CourseBitmap5AltText"; sNameStrings[i++] = "Course Bitmap 5 Alternate Text";
            sParmStrings[i] = "CourseLink5"; sNameStrings[i++] = "Course Link 5";

            // The Columns group is followed by two more headers, "Column 1" and "Column 2". On the
            // form each header starts its own table, so the border and spacing settings and each
            // column's colors appear as three separate blocks.
            sParmStrings[i] = "Columns"; sNameStrings[i++] = "";
            sParmStrings[i] = "ColBorder"; sNameStrings[i++] = "Border Thickness";
            sParmStrings[i] = "ColCellSpacing"; sNameStrings[i++] = "Cell Spacing";
            sParmStrings[i] = "ColCellPadding"; sNameStrings[i++] = "Cell Padding";
            sParmStrings[i] = "Column 1"; sNameStrings[i++] = "";
            sParmStrings[i] = "Col1BG"; sNameStrings[i++] = "Background Color";
            sParmStrings[i] = "Col1TextColor"; sNameStrings[i++] = "Text Color";
            sParmStrings[i] = "Column 2"; sNameStrings[i++] = "";
            sParmStrings[i] = "Col2BG"; sNameStrings[i++] = "Background Color";
            sParmStrings[i] = "Col2TextColor"; sNameStrings[i++] = "Text Color";

            sParmStrings[i] = "Status Tables"; sNameStrings[i++] = "";
            sParmStrings[i] = "StatusBorder"; sNameStrings[i++] = "Border Thickness";
            sParmStrings[i] = "StatusCellSpacing"; sNameStrings[i++] = "Cell Spacing";
            sParmStrings[i] = "StatusCellPadding"; sNameStrings[i++] = "Cell Padding";

            sParmStrings[i] = "Items"; sNameStrings[i++] = "";
            sParmStrings[i] = "ItemBG"; sNameStrings[i++] = "Background Color";

            sParmStrings[i] = "Broadcast"; sNameStrings[i++] = "";
            sParmStrings[i] = "BroadcastTitle"; sNameStrings[i++] = "Title";
            sParmStrings[i] = "BroadcastMessage"; sNameStrings[i++] = "Broadcast Message";

            sParmStrings[i] = "HTML Head"; sNameStrings[i++] = "";
            sParmStrings[i] = "HtmlHead"; sNameStrings[i++] = "Include in HTML Head";

            sParmStrings[i] = "E-mail"; sNameStrings[i++] = "";
            sParmStrings[i] = "DisplayMyEmail"; sNameStrings[i++] = "Display My E-mail?";
            sParmStrings[i] = "EmailAddressPreface"; sNameStrings[i++] = "E-mail Address Preface:";
            sParmStrings[i] = "EmailAddressPostscript"; sNameStrings[i++] = "E-mail Address Postscript:";

             sParmStrings[i] = "Control Panel"; sNameStrings[i++] = "";
            sParmStrings[i] = "OptBorder"; sNameStrings[i++] = "Border Thickness";
            sParmStrings[i] = "OptBG"; sNameStrings[i++] = "Background Color";
            sParmStrings[i] = "OptCellSpacing"; sNameStrings[i++] = "Cell Spacing";
            sParmStrings[i] = "OptCellPadding"; sNameStrings[i++] = "Cell Padding";
            sParmStrings[i] = "OptTextColor"; sNameStrings[i++] = "Text Color";

            sParmStrings[i] = "Logon"; sNameStrings[i++] = "";
            sParmStrings[i] = "AboveLogonPrompt"; sNameStrings[i++] = "Logon text above prompt";
            sParmStrings[i] = "BelowLogonPrompt"; sNameStrings[i++] = "Logon text below prompt";
            sParmStrings[i] = "LogonNamePrompt"; sNameStrings[i++] = "Logon prompt for Name";
            sParmStrings[i] = "LogonPasswordPrompt"; sNameStrings[i++] = "Logon prompt for Password";
            sParmStrings[i] = "LogonButtonWord"; sNameStrings[i++] = "Logon button text";

            // These suppression flags and the later logon settings carry no header of their own,
            // so they stay inside the "Logon" group's table on the form.
            sParmStrings[i] = "NoMenuBarLogon"; sNameStrings[i++] = "Suppress Menu Bar on Logon Screen?";
            sParmStrings[i] = "NoBannerLogon"; sNameStrings[i++] = "Suppress Banner on Logon Screen?";
            sParmStrings[i] = "NoTrailerLogon"; sNameStrings[i++] = "Suppress Trailer on Logon Screen?";

            sParmStrings[i] = "LogonBorder"; sNameStrings[i++] = "Prompt Border Thickness";
            sParmStrings[i] = "LogonCellSpacing"; sNameStrings[i++] = "Prompt Cell Spacing";
            sParmStrings[i] = "LogonCellPadding"; sNameStrings[i++] = "Prompt Cell Padding";
            sParmStrings[i] = "LogonBG"; sNameStrings[i++] = "Prompt Background Color";

            sParmStrings[i] = "LogonResume"; sNameStrings[i++] = "Resume the class in which the student was last working?";
            sParmStrings[i] = "ResumeSurveyOnLogin"; sNameStrings[i++] = "Resume a survey if one is in progress?";
            sParmStrings[i] = "ResumeStrandOnLogin"; sNameStrings[i++] = "Resume a strand if one is in progress?";
            sParmStrings[i] = "ExpandContentAssignmentPanel"; sNameStrings[i++] = "Expand contents and assignments panel?";

            sParmStrings[i] = "Logout"; sNameStrings[i++] = "";
            sParmStrings[i] = "LogoutOnclick"; sNameStrings[i++] = "Onclick";

            sParmStrings[i] = "Substitution"; sNameStrings[i++] = "";
            sParmStrings[i] = "AssistantTermSub"; sNameStrings[i++] = "Assistant term substitute singular";
            sParmStrings[i] = "AssistantTermSubPlural"; sNameStrings[i++] = "Assistant term substitute plural";
            sParmStrings[i] = "ClassTermSub"; sNameStrings[i++] = "Class term substitute singular";
            sParmStrings[i] = "ClassTermSubPlural"; sNameStrings[i++] = "Class term substitute plural";
            sParmStrings[i] = "CourseTermSub"; sNameStrings[i++] = "Course term substitute singular";
            sParmStrings[i] = "CourseTermSubPlural"; sNameStrings[i++] = "Course term substitute plural";
            sParmStrings[i] = "InstructorTermSub"; sNameStrings[i++] = "Instructor term substitute singular";
            sParmStrings[i] = "InstructorTermSubPlural"; sNameStrings[i++] = "Instructor term substitute plural";

            // The custom component keys must match the names displayEditStyleForm tests, because
            // those tests select the ItemIndex menus. An entry missing here never reaches that
            // menu code.
            sParmStrings[i] = "CustomBanner"; sNameStrings[i++] = "Custom Banner";
            sParmStrings[i] = "CustomControlPanel"; sNameStrings[i++] = "Custom Student Control Panel";
            sParmStrings[i] = "CustomAssistantControlPanel"; sNameStrings[i++] = "Custom Assistant Control Panel";
            sParmStrings[i] = "CustomInstructorControlPanel"; sNameStrings[i++] = "Custom Instructor Control Panel";
            sParmStrings[i] = "CustomMenuBar"; sNameStrings[i++] = "Custom Student Menu Bar";
            sParmStrings[i] = "CustomAssistantMenuBar"; sNameStrings[i++] = "Custom Assistant Menu Bar";
            sParmStrings[i] = "CustomInstructorMenuBar"; sNameStrings[i++] = "Custom Instructor Menu Bar";
            sParmStrings[i] = "CustomLeftSidebar"; sNameStrings[i++] = "Custom Left Sidebar";
            sParmStrings[i] = "CustomRightSidebar"; sNameStrings[i++] = "Custom Right Sidebar";
            sParmStrings[i] = "CustomTrailer"; sNameStrings[i++] = "Custom Trailer";

            sParmStrings[i] = "GradebookRedirection"; sNameStrings[i++] = "Gradebook Redirect";
            sParmStrings[i] = "HomePageLayout"; sNameStrings[i++] = "Home Page Layout";
            sParmStrings[i] = "HomePageTopInclude"; sNameStrings[i++] = "Home Page Top Include File";
            sParmStrings[i] = "LogoutRedirection"; sNameStrings[i++] = "Logout Redirect";
            sParmStrings[i] = "SessionTimeoutRedirection"; sNameStrings[i++] = "Session Timeout Redirect";
            sParmStrings[i] = "TextBoxDefaultFormatting"; sNameStrings[i++] = "Text Box Default Formatting";

            // Only keys ending in "GradePercent" get the 0–100 check in editStyle. A new percent
            // key must keep that suffix to be validated.
            sParmStrings[i] = "A+GradeSub"; sNameStrings[i++] = "A+ Grade substitute";
            sParmStrings[i] = "A+GradePercent"; sNameStrings[i++] = "A+ Grade Percent Upper Bound";
            sParmStrings[i] = "AGradeSub"; sNameStrings[i++] = "A Grade substitute";
            sParmStrings[i] = "AGradePercent"; sNameStrings[i++] = "A Grade Percent Upper Bound";
            sParmStrings[i] = "A-GradeSub"; sNameStrings[i++] = "A- Grade substitute";
            sParmStrings[i] = "A-GradePercent"; sNameStrings[i++] = "A- Grade Percent Upper Bound";
            sParmStrings[i] = "B+GradeSub"; sNameStrings[i++] = "B+ Grade substitute";
            sParmStrings[i] = "B+GradePercent"; sNameStrings[i++] = "B+ Grade Percent Upper Bound";
            sParmStrings[i] = "BGradeSub"; sNameStrings[i++] = "B Grade substitute";
            sParmStrings[i] = "BGradePercent"; sNameStrings[i++] = "B Grade Percent Upper Bound";
            sParmStrings[i] = "B-GradeSub"; sNameStrings[i++] = "B- Grade substitute";
            sParmStrings[i] = "B-GradePercent"; sNameStrings[i++] = "B- Grade Percent Upper Bound";
            sParmStrings[i] = "C+GradeSub"; sNameStrings[i++] = "C+ Grade substitute";
            sParmStrings[i] = "C+GradePercent"; sNameStrings[i++] = "C+ Grade Percent Upper Bound";
            sParmStrings[i] = "CGradeSub"; sNameStrings[i++] = "C Grade substitute";
            sParmStrings[i] = "CGradePercent"; sNameStrings[i++] = "C Grade Percent Upper Bound";
            sParmStrings[i] = "C-GradeSub"; sNameStrings[i++] = "C- Grade substitute";
            sParmStrings[i] = "C-GradePercent"; sNameStrings[i++] = "C- Grade Percent Upper Bound";
            sParmStrings[i] = "D+GradeSub"; sNameStrings[i++] = "D+ Grade substitute";
            sParmStrings[i] = "D+GradePercent"; sNameStrings[i++] = "D+ Grade Percent Upper Bound";
            sParmStrings[i] = "DGradeSub"; sNameStrings[i++] = "D Grade substitute";
            sParmStrings[i] = "DGradePercent"; sNameStrings[i++] = "D Grade Percent Upper Bound";
            sParmStrings[i] = "D-GradeSub"; sNameStrings[i++] = "D- Grade substitute";
            sParmStrings[i] = "D-GradePercent"; sNameStrings[i++] = "D- Grade Percent Upper Bound";
            sParmStrings[i] = "FGradeSub"; sNameStrings[i++] = "F Grade substitute";
            sParmStrings[i] = "FGradePercent"; sNameStrings[i++] = "F Grade Percent Upper Bound";
            sParmStrings[i] = "IGradeSub"; sNameStrings[i++] = "I Grade substitute";
            sParmStrings[i] = "GradeByPoints"; sNameStrings[i++] = "Report Grades by Points?";
            sParmStrings[i] = "SortGradesByDueDates"; sNameStrings[i++] = "Sort Grades by Due Dates?";

            sParmStrings[i] = "Suppression"; sNameStrings[i++] = "";
            sParmStrings[i] = "NoSyllabusHeading"; sNameStrings[i++] = "Suppress Syllabus Heading?";
            sParmStrings[i] = "NoClusterTitle"; sNameStrings[i++] = "Suppress Individual Cluster Titles?";
            sParmStrings[i] = "NoTitlesInExamQuestions"; sNameStrings[i++] = "Suppress Question Titles During Exams?";
            sParmStrings[i] = "NoGenericTitlesInBriefIndex"; sNameStrings[i++] = "Suppress Generic Titles in Brief Index?";
            sParmStrings[i] = "NoNavigationButtons"; sNameStrings[i++] = "Suppress Next and Back Buttons?";
            sParmStrings[i] = "NoBordersHeadersInStrands"; sNameStrings[i++] = "Suppress Borders and Headers in Strands?";
            sParmStrings[i] = "NoBordersHeadersInSurveys"; sNameStrings[i++] = "Suppress Borders and Headers in Surveys?";
            sParmStrings[i] = "NoBordHeadersInItemsOnSyl"; sNameStrings[i++] = "Suppress Borders and Headers in Items on Syllabus?";
            sParmStrings[i] = "NoDirectionsInSurveys"; sNameStrings[i++] = "Suppress Directions in Surveys?";
            sParmStrings[i] = "NoChildWindowsInGradebook"; sNameStrings[i++] = "Suppress Child Windows in Gradebook?";
            sParmStrings[i] = "NoZeroWeightAssignsInGradebook"; sNameStrings[i++] = "Suppress Assignments with Zero Weight in Gradebook?";
            sParmStrings[i] = "NoZeroWeightExamsInGradebook"; sNameStrings[i++] = "Suppress Exams with Zero Weight in Gradebook?";
            sParmStrings[i] = "NoDropAddForAssistants"; sNameStrings[i++] = "Suppress Drop/Add By Assistants?";
            sParmStrings[i] = "NoResubmitFileBeforeGrading"; sNameStrings[i++] = "Suppress Chance to Resubmit File Before Grading?";
            sParmStrings[i] = "NoVirtualRoomAnnouncements"; sNameStrings[i++] = "Suppress Display of Room Announcements When Courses Are In a Virtual Room?";

//*********************** Translations
            if(c.bActivateTranslations)
            {
                // The Language group is added only when translations are switched on, so the
                // returned count differs by 2 between the two settings. Every entry after it
                // shifts by two positions.
                sParmStrings[i] = "Language"; sNameStrings[i++] = "";
                sParmStrings[i] = "Translation"; sNameStrings[i++] = "Translation";
            }
//*********************** Backpacks

            sParmStrings[i] = "Backpacks"; sNameStrings[i++] = "";
            sParmStrings[i] = "Dataset"; sNameStrings[i++] = "Dataset";

//*********************** Affinities

            sParmStrings[i] = "Affinities"; sNameStrings[i++] = "";
            sParmStrings[i] = "AffinityCluster"; sNameStrings[i++] = "Affinity Cluster";

//*********************** Rooms

            sParmStrings[i] = "Rooms"; sNameStrings[i++] = "";
            sParmStrings[i] = "MergeGradebooksInRooms"; sNameStrings[i++] = "Merge Gradebooks in Rooms";


//********************************************
            sParmStrings[i] = "Icons"; sNameStrings[i++] = "";
            sParmStrings[i] = "AffinityIcon"; sNameStrings[i++] = "Affinity Icon";
            sParmStrings[i] = "AffinityIconWidth"; sNameStrings[i++] = "Affinity Icon Width";
            sParmStrings[i] = "AffinityIconHeight"; sNameStrings[i++] = "Affinity Icon Height";
            sParmStrings[i] = "AffinityIconAltText"; sNameStrings[i++] = "Affinity Icon Alternate Text";
            sParmStrings[i] = "AnnouncementIcon"; sNameStrings[i++] = "Announcement Icon";
            sParmStrings[i] = "AnnouncementIconWidth"; sNameStrings[i++] = "Announcement Icon Width";
            sParmStrings[i] = "AnnouncementIconHeight"; sNameStrings[i++] = "Announcement Icon Height";
            sParmStrings[i] = "AnnouncementIconAltText"; sNameStrings[i++] = "Announcement Icon Alternate Text";
            sParmStrings[i] = "BannerIcon"; sNameStrings[i++] = "Banner Icon";
            sParmStrings[i] = "BannerIconWidth"; sNameStrings[i++] = "Banner Icon Width";
            sParmStrings[i] = "BannerIconHeight"; sNameStrings[i++] = "Banner Icon Height";
            sParmStrings[i] = "BannerIconAltText"; sNameStrings[i++] = "Banner Icon Alternate Text";
            sParmStrings[i] = "CheckedBoxIcon"; sNameStrings[i++] = "Checked Box Icon";
            sParmStrings[i] = "CheckedBoxIconWidth"; sNameStrings[i++] = "Checked Box Icon Width";
            sParmStrings[i] = "CheckedBoxIconHeight"; sNameStrings[i++] = "Checked Box Icon Height";
            sParmStrings[i] = "CheckedBoxIconAltText"; sNameStrings[i++] = "Checked Box Icon Alternate Text";
            sParmStrings[i] = "ClassTitleIcon"; sNameStrings[i++] = "Class Title Icon";
            sParmStrings[i] = "ClassTitleIconWidth"; sNameStrings[i++] = "Class Title Icon Width";
            sParmStrings[i] = "ClassTitleIconHeight"; sNameStrings[i++] = "Class Title Icon Height";
            sParmStrings[i] = "ClassTitleIconAltText"; sNameStrings[i++] = "Class Title Icon Alternate Text";
            sParmStrings[i] = "ClassItemIcon"; sNameStrings[i++] = "Class Item Icon";
            sParmStrings[i] = "ClassItemIconWidth"; sNameStrings[i++] = "Class Item Icon Width";
            sParmStrings[i] = "ClassItemIconHeight"; sNameStrings[i++] = "Class Item Icon Height";
            sParmStrings[i] = "ClassItemIconAltText"; sNameStrings[i++] = "Class Item Icon Alternate Text";
            sParmStrings[i] = "CoachIcon"; sNameStrings[i++] = "Coach Icon";
            sParmStrings[i] = "CoachIconWidth"; sNameStrings[i++] = "Coach Icon Width";
            sParmStrings[i] = "CoachIconHeight"; sNameStrings[i++] = "Coach Icon Height";
            sParmStrings[i] = "CoachIconAltText"; sNameStrings[i++] = "Coach Icon Alternate Text";
            sParmStrings[i] = "CommentIcon"; sNameStrings[i++] = "Comment Icon";
            sParmStrings[i] = "CommentIconWidth"; sNameStrings[i++] = "Comment Icon Width";
            sParmStrings[i] = "CommentIconHeight"; sNameStrings[i++] = "Comment Icon Height";
            sParmStrings[i] = "CommentIconAltText"; sNameStrings[i++] = "Comment Icon Alternate Text";
            sParmStrings[i] = "ControlPanelIcon"; sNameStrings[i++] = "Control Panel Icon";
            sParmStrings[i] = "ControlPanelIconWidth"; sNameStrings[i++] = "Control Panel Icon Width";
            sParmStrings[i] = "ControlPanelIconHeight"; sNameStrings[i++] = "Control Panel Icon Height";
            sParmStrings[i] = "ControlPanelIconAltText"; sNameStrings[i++] = "Control Panel Icon Alternate Text";
            sParmStrings[i] = "DatabaseViewerIcon"; sNameStrings[i++] = "Database Viewer Icon";
            sParmStrings[i] = "DatabaseViewerIconWidth"; sNameStrings[i++] = "Database Viewer Icon Width";
            sParmStrings[i] = "DatabaseViewerIconHeight"; sNameStrings[i++] = "Database Viewer Icon Height";
            sParmStrings[i] = "DatabaseViewerIconAltText"; sNameStrings[i++] = "Database Viewer Icon Alternate Text";
            sParmStrings[i] = "DateIcon"; sNameStrings[i++] = "Date Icon";
            sParmStrings[i] = "DateIconWidth"; sNameStrings[i++] = "Date Icon Width";
            sParmStrings[i] = "DateIconHeight"; sNameStrings[i++] = "Date Icon Height";
            sParmStrings[i] = "DateIconAltText"; sNameStrings[i++] = "Date Icon Alternate Text";
            sParmStrings[i] = "DeadlineIcon"; sNameStrings[i++] = "Deadline Icon";
            sParmStrings[i] = "DeadlineIconWidth"; sNameStrings[i++] = "Deadline Icon Width";
            sParmStrings[i] = "DeadlineIconHeight"; sNameStrings[i++] = "Deadline Icon Height";
            sParmStrings[i] = "DeadlineIconAltText"; sNameStrings[i++] = "Deadline Icon Alternate Text";
            sParmStrings[i] = "DiagnosticIcon"; sNameStrings[i++] = "Self-assessment Icon";
            sParmStrings[i] = "DiagnosticIconWidth"; sNameStrings[i++] = "Self-assessment Icon Width";
            sParmStrings[i] = "DiagnosticIconHeight"; sNameStrings[i++] = "Self-assessment Icon Height";
            sParmStrings[i] = "DiagnosticIconAltText"; sNameStrings[i++] = "Self-assessment Icon Alternate Text";
            sParmStrings[i] = "DiscussionIcon"; sNameStrings[i++] = "Discussion Icon";
            sParmStrings[i] = "DiscussionIconWidth"; sNameStrings[i++] = "Discussion Icon Width";
            sParmStrings[i] = "DiscussionIconHeight"; sNameStrings[i++] = "Discussion Icon Height";
            sParmStrings[i] = "DiscussionIconAltText"; sNameStrings[i++] = "Discussion Icon Alternate Text";
            sParmStrings[i] = "DiscussionGroupIcon"; sNameStrings[i++] = "Discussion Group Icon";
            sParmStrings[i] = "DiscussionGroupIconWidth"; sNameStrings[i++] = "Discussion Group Icon Width";
            sParmStrings[i] = "DiscussionGroupIconHeight"; sNameStrings[i++] = "Discussion Group Icon Height";
            sParmStrings[i] = "DiscussionGroupIconAltText"; sNameStrings[i++] = "Discussion Group Icon Alternate Text";
            sParmStrings[i] = "ExamIcon"; sNameStrings[i++] = "Exam Icon";
            sParmStrings[i] = "ExamIconWidth"; sNameStrings[i++] = "Exam Icon Width";
            sParmStrings[i] = "ExamIconHeight"; sNameStrings[i++] = "Exam Icon Height";
            sParmStrings[i] = "ExamIconAltText"; sNameStrings[i++] = "Exam Icon Alternate Text";
            sParmStrings[i] = "ExpositoryIcon"; sNameStrings[i++] = "Expository Icon";
            sParmStrings[i] = "ExpositoryIconWidth"; sNameStrings[i++] = "Expository Icon Width";
            sParmStrings[i] = "ExpositoryIconHeight"; sNameStrings[i++] = "Expository Icon Height";
            sParmStrings[i] = "ExpositoryIconAltText"; sNameStrings[i++] = "Expository Icon Alternate Text";
            sParmStrings[i] = "UngradedExternalProcessIcon"; sNameStrings[i++] = "External Process Icon";
            sParmStrings[i] = "UngradedExternalProcessIconWidth"; sNameStrings[i++] = "External Process Icon Width";
            sParmStrings[i] = "UngradedExternalProcessIconHeight"; sNameStrings[i++] = "External Process Icon Height";
            sParmStrings[i] = "UngradedExternalProcessIconAltText"; sNameStrings[i++] = "External Process Icon Alternate Text";
            sParmStrings[i] = "ExternallyScoredObjectIcon"; sNameStrings[i++] = "Externally Scored Process Icon";
            sParmStrings[i] = "ExternallyScoredObjectIconWidth"; sNameStrings[i++] = "Externally Scored Icon Width";
            sParmStrings[i] = "ExternallyScoredObjectIconHeight"; sNameStrings[i++] = "Externally Scored Icon Height";
            sParmStrings[i] = "ExternallyScoredObjectIconAltText"; sNameStrings[i++] = "Externally Scored Process Icon Alternate Text";
            sParmStrings[i] = "FileIcon"; sNameStrings[i++] = "File Icon";
            sParmStrings[i] = "FileIconWidth"; sNameStrings[i++] = "File Icon Width";
            sParmStrings[i] = "FileIconHeight"; sNameStrings[i++] = "File Icon Height";
            sParmStrings[i] = "FileIconAltText"; sNameStrings[i++] = "File Icon Alternate Text";
            sParmStrings[i] = "FillInIcon"; sNameStrings[i++] = "Fill-in Icon";
            sParmStrings[i] = "FillInIconWidth"; sNameStrings[i++] = "Fill-in Icon Width";
            sParmStrings[i] = "FillInIconHeight"; sNameStrings[i++] = "Fill-in Icon Height";
            sParmStrings[i] = "FillInIconAltText"; sNameStrings[i++] = "Fill-in Icon Alternate Text";
            sParmStrings[i] = "GalleryIcon"; sNameStrings[i++] = "Gallery Icon";
            sParmStrings[i] = "GalleryIconWidth"; sNameStrings[i++] = "Gallery Icon Width";
            sParmStrings[i] = "GalleryIconHeight"; sNameStrings[i++] = "Gallery Icon Height";
            sParmStrings[i] = "GalleryIconAltText"; sNameStrings[i++] = "Gallery Icon Alternate Text";
            sParmStrings[i] = "GenericTitleIcon"; sNameStrings[i++] = "Generic Title Icon";
            sParmStrings[i] = "GenericTitleIconWidth"; sNameStrings[i++] = "Generic Title Icon Width";
            sParmStrings[i] = "GenericTitleIconHeight"; sNameStrings[i++] = "Generic Title Icon Height";
            sParmStrings[i] = "GenericTitleIconAltText"; sNameStrings[i++] = "Generic Title Icon Alternate Text";
            sParmStrings[i] = "GenericItemIcon"; sNameStrings[i++] = "Generic Item Icon";
            sParmStrings[i] = "GenericItemIconWidth"; sNameStrings[i++] = "Generic Item Icon Width";
            sParmStrings[i] = "GenericItemIconHeight"; sNameStrings[i++] = "Generic Item Icon Height";
            sParmStrings[i] = "GenericItemIconAltText"; sNameStrings[i++] = "Generic Item Icon Alternate Text";
            sParmStrings[i] = "GradeIcon"; sNameStrings[i++] = "Grade Icon";
            sParmStrings[i] = "GradeIconWidth"; sNameStrings[i++] = "Grade Icon Width";
            sParmStrings[i] = "GradeIconHeight"; sNameStrings[i++] = "Grade Icon Height";
            sParmStrings[i] = "GradeIconAltText"; sNameStrings[i++] = "Grade Icon Alternate Text";
            sParmStrings[i] = "GraphicIcon"; sNameStrings[i++] = "Multimedia Graphic Icon";
            sParmStrings[i] = "GraphicIconWidth"; sNameStrings[i++] = "Multimedia Graphic Icon Width";
            sParmStrings[i] = "GraphicIconHeight"; sNameStrings[i++] = "Multimedia Graphic Icon Height";
            sParmStrings[i] = "GraphicIconAltText"; sNameStrings[i++] = "Multimedia Graphic Icon Alternate Text";
            sParmStrings[i] = "HolidayIcon"; sNameStrings[i++] = "Holiday Icon";
            sParmStrings[i] = "HolidayIconWidth"; sNameStrings[i++] = "Holiday Icon Width";
            sParmStrings[i] = "HolidayIconHeight"; sNameStrings[i++] = "Holiday Icon Height";
            sParmStrings[i] = "HolidayIconAltText"; sNameStrings[i++] = "Holiday Icon Alternate Text";
            sParmStrings[i] = "ImageMapIcon"; sNameStrings[i++] = "Image Map Icon";
            sParmStrings[i] = "ImageMapIconWidth"; sNameStrings[i++] = "Image Map Icon Width";
            sParmStrings[i] = "ImageMapIconHeight"; sNameStrings[i++] = "Image Map Icon Height";
            sParmStrings[i] = "ImageMapIconAltText"; sNameStrings[i++] = "Image Map Icon Alternate Text";
            sParmStrings[i] = "JobIcon"; sNameStrings[i++] = "Job Icon";
            sParmStrings[i] = "JobIconWidth"; sNameStrings[i++] = "Job Icon Width";
            sParmStrings[i] = "JobIconHeight"; sNameStrings[i++] = "Job Icon Height";
            sParmStrings[i] = "JobIconAltText"; sNameStrings[i++] = "Job Icon Alternate Text";
            sParmStrings[i] = "LateIcon"; sNameStrings[i++] = "Late Icon";
            sParmStrings[i] = "LateIconWidth"; sNameStrings[i++] = "Late Icon Width";
            sParmStrings[i] = "LateIconHeight"; sNameStrings[i++] = "Late Icon Height";
            sParmStrings[i] = "LateIconAltText"; sNameStrings[i++] = "Late Icon Alternate Text";
            sParmStrings[i] = "LibraryIcon"; sNameStrings[i++] = "Library Icon";
            sParmStrings[i] = "LibraryIconWidth"; sNameStrings[i++] = "Library Icon Width";
            sParmStrings[i] = "LibraryIconHeight"; sNameStrings[i++] = "Library Icon Height";
            sParmStrings[i] = "LibraryIconAltText"; sNameStrings[i++] = "Library Icon Alternate Text";
            sParmStrings[i] = "MailIcon"; sNameStrings[i++] = "Mail Icon";
            sParmStrings[i] = "MailIconWidth"; sNameStrings[i++] = "Mail Icon Width";
            sParmStrings[i] = "MailIconHeight"; sNameStrings[i++] = "Mail Icon Height";
            sParmStrings[i] = "MailIconAltText"; sNameStrings[i++] = "Mail Icon Alternate Text";
            sParmStrings[i] = "ManageIcon"; sNameStrings[i++] = "Manage Icon";
            sParmStrings[i] = "ManageIconWidth"; sNameStrings[i++] = "Manage Icon Width";
            sParmStrings[i] = "ManageIconHeight"; sNameStrings[i++] = "Manage Icon Height";
            sParmStrings[i] = "ManageIconAltText"; sNameStrings[i++] = "Manage Icon Alternate Text";
            sParmStrings[i] = "MenuBarIcon"; sNameStrings[i++] = "Menu Bar Icon";
            sParmStrings[i] = "MenuBarIconWidth"; sNameStrings[i++] = "Menu Bar Icon Width";
            sParmStrings[i] = "MenuBarIconHeight"; sNameStrings[i++] = "Menu Bar Icon Height";
            sParmStrings[i] = "MenuBarIconAltText"; sNameStrings[i++] = "Menu Bar Icon Alternate Text";
            sParmStrings[i] = "MovieIcon"; sNameStrings[i++] = "Multimedia Movie Icon";
            sParmStrings[i] = "MovieIconWidth"; sNameStrings[i++] = "Multimedia Movie Icon Width";
            sParmStrings[i] = "MovieIconHeight"; sNameStrings[i++] = "Multimedia Movie Icon Height";
            sParmStrings[i] = "MovieIconAltText"; sNameStrings[i++] = "Multimedia Movie Icon Alternate Text";
            sParmStrings[i] = "MultipleChoiceIcon"; sNameStrings[i++] = "Multiple Choice Icon";
            sParmStrings[i] = "MultipleChoiceIconWidth"; sNameStrings[i++] = "Multiple Choice Icon Width";
            sParmStrings[i] = "MultipleChoiceIconHeight"; sNameStrings[i++] = "Multiple Choice Icon Height";
            sParmStrings[i] = "MultipleChoiceIconAltText"; sNameStrings[i++] = "Multiple Choice Icon Alternate Text";
            sParmStrings[i] = "NewsletterIcon"; sNameStrings[i++] = "Newsletter Icon";
            sParmStrings[i] = "NewsletterIconWidth"; sNameStrings[i++] = "Newsletter Icon Width";
            sParmStrings[i] = "NewsletterIconHeight"; sNameStrings[i++] = "Newsletter Icon Height";
            sParmStrings[i] = "NewsletterIconAltText"; sNameStrings[i++] = "Newsletter Icon Alternate Text";
            sParmStrings[i] = "ObservationalIcon"; sNameStrings[i++] = "Observational Icon";
            sParmStrings[i] = "ObservationalIconWidth"; sNameStrings[i++] = "Observational Icon Width";
            sParmStrings[i] = "ObservationalIconHeight"; sNameStrings[i++] = "Observational Icon Height";
            sParmStrings[i] = "ObservationalIconAltText"; sNameStrings[i++] = "Observational Icon Alternate Text";
            sParmStrings[i] = "ReminderIcon"; sNameStrings[i++] = "Reminder Icon";
            sParmStrings[i] = "ReminderIconWidth"; sNameStrings[i++] = "Reminder Icon Width";
            sParmStrings[i] = "ReminderIconHeight"; sNameStrings[i++] = "Reminder Icon Height";
            sParmStrings[i] = "ReminderIconAltText"; sNameStrings[i++] = "Reminder Icon Alternate Text";
            sParmStrings[i] = "ReplyIcon"; sNameStrings[i++] = "Reply Icon";
            sParmStrings[i] = "ReplyIconWidth"; sNameStrings[i++] = "Reply Icon Width";
            sParmStrings[i] = "ReplyIconHeight"; sNameStrings[i++] = "Reply Icon Height";
            sParmStrings[i] = "ReplyIconAltText"; sNameStrings[i++] = "Reply Icon Alternate Text";
            sParmStrings[i] = "SchoolIcon"; sNameStrings[i++] = "School Icon";
            sParmStrings[i] = "SchoolIconWidth"; sNameStrings[i++] = "School Icon Width";
            sParmStrings[i] = "SchoolIconHeight"; sNameStrings[i++] = "School Icon Height";
            sParmStrings[i] = "SchoolIconAltText"; sNameStrings[i++] = "School Icon Alternate Text";
            sParmStrings[i] = "ShortAnswerIcon"; sNameStrings[i++] = "Short Answer Icon";
            sParmStrings[i] = "ShortAnswerIconWidth"; sNameStrings[i++] = "Short Answer Icon Width";
            sParmStrings[i] = "ShortAnswerIconHeight"; sNameStrings[i++] = "Short Answer Icon Height";
            sParmStrings[i] = "ShortAnswerIconAltText"; sNameStrings[i++] = "Short Answer Icon Alternate Text";
            sParmStrings[i] = "ShuffleIcon"; sNameStrings[i++] = "Shuffle Icon";
            sParmStrings[i] = "ShuffleIconWidth"; sNameStrings[i++] = "Shuffle Icon Width";
            sParmStrings[i] = "ShuffleIconHeight"; sNameStrings[i++] = "Shuffle Icon Height";
            sParmStrings[i] = "ShuffleIconAltText"; sNameStrings[i++] = "Shuffle Icon Alternate Text";
            sParmStrings[i] = "SliderIcon"; sNameStrings[i++] = "Slider Icon";
            sParmStrings[i] = "SliderIconWidth"; sNameStrings[i++] = "Slider Icon Width";
            sParmStrings[i] = "SliderIconHeight"; sNameStrings[i++] = "Slider Icon Height";
            sParmStrings[i] = "SliderIconAltText"; sNameStrings[i++] = "Slider Icon Alternate Text";
            sParmStrings[i] = "SoundIcon"; sNameStrings[i++] = "Multimedia Sound Icon";
            sParmStrings[i] = "SoundIconWidth"; sNameStrings[i++] = "Multimedia Sound Icon Width";
            sParmStrings[i] = "SoundIconHeight"; sNameStrings[i++] = "Multimedia Sound Icon Height";
            sParmStrings[i] = "SoundIconAltText"; sNameStrings[i++] = "Multimedia Sound Icon Alternate Text";
            sParmStrings[i] = "StrandIcon"; sNameStrings[i++] = "Strand Icon";
            sParmStrings[i] = "StrandIconWidth"; sNameStrings[i++] = "Strand Icon Width";
            sParmStrings[i] = "StrandIconHeight"; sNameStrings[i++] = "Strand Icon Height";
            sParmStrings[i] = "StrandIconAltText"; sNameStrings[i++] = "Strand Icon Alternate Text";
            sParmStrings[i] = "SubtopicIcon"; sNameStrings[i++] = "Subtopic Icon";
            sParmStrings[i] = "SubtopicIconWidth"; sNameStrings[i++] = "Subtopic Icon Width";
            sParmStrings[i] = "SubtopicIconHeight"; sNameStrings[i++] = "Subtopic Icon Height";
            sParmStrings[i] = "SubtopicIconAltText"; sNameStrings[i++] = "Subtopic Icon Alternate Text";
            sParmStrings[i] = "SurveyIcon"; sNameStrings[i++] = "Survey Icon";
            sParmStrings[i] = "SurveyIconWidth"; sNameStrings[i++] = "Survey Icon Width";
            sParmStrings[i] = "SurveyIconHeight"; sNameStrings[i++] = "Survey Icon Height";
            sParmStrings[i] = "SurveyIconAltText"; sNameStrings[i++] = "Survey Icon Alternate Text";
            sParmStrings[i] = "TicketOfficeIcon"; sNameStrings[i++] = "Ticket Office Icon";
            sParmStrings[i] = "TicketOfficeIconWidth"; sNameStrings[i++] = "Ticket Office Icon Width";
            sParmStrings[i] = "TicketOfficeIconHeight"; sNameStrings[i++] = "Ticket Office Icon Height";
            sParmStrings[i] = "TicketOfficeIconAltText"; sNameStrings[i++] = "Ticket Office Icon Alternate Text";
            sParmStrings[i] = "TopicIcon"; sNameStrings[i++] = "Topic Icon";
            sParmStrings[i] = "TopicIconWidth"; sNameStrings[i++] = "Topic Icon Width";
            sParmStrings[i] = "TopicIconHeight"; sNameStrings[i++] = "Topic Icon Height";
            sParmStrings[i] = "TopicIconAltText"; sNameStrings[i++] = "Topic Icon Alternate Text";
            sParmStrings[i] = "TrackingIcon"; sNameStrings[i++] = "Tracking Icon";
            sParmStrings[i] = "TrackingIconWidth"; sNameStrings[i++] = "Tracking Icon Width";
            sParmStrings[i] = "TrackingIconHeight"; sNameStrings[i++] = "Tracking Icon Height";
            sParmStrings[i] = "TrackingIconAltText"; sNameStrings[i++] = "Tracking Icon Alternate Text";
            sParmStrings[i] = "TrailerIcon"; sNameStrings[i++] = "Trailer Icon";
            sParmStrings[i] = "TrailerIconWidth"; sNameStrings[i++] = "Trailer Icon Width";
            sParmStrings[i] = "TrailerIconHeight"; sNameStrings[i++] = "Trailer Icon Height";
            sParmStrings[i] = "TrailerIconAltText"; sNameStrings[i++] = "Trailer Icon Alternate Text";
            sParmStrings[i] = "TrueFalseIcon"; sNameStrings[i++] = "TrueFalse Icon";
            sParmStrings[i] = "TrueFalseIconWidth"; sNameStrings[i++] = "TrueFalse Icon Width";
            sParmStrings[i] = "TrueFalseIconHeight"; sNameStrings[i++] = "TrueFalse Icon Height";
            sParmStrings[i] = "TrueFalseIconAltText"; sNameStrings[i++] = "TrueFalse Icon Alternate Text";
            sParmStrings[i] = "UncheckedBoxIcon"; sNameStrings[i++] = "Unchecked Box Icon";
            sParmStrings[i] = "UncheckedBoxIconWidth"; sNameStrings[i++] = "Unchecked Box Icon Width";
            sParmStrings[i] = "UncheckedBoxIconHeight"; sNameStrings[i++] = "Unchecked Box Icon Height";
            sParmStrings[i] = "UncheckedBoxIconAltText"; sNameStrings[i++] = "Unchecked Box Icon Alternate Text";
            sParmStrings[i] = "WebfolioIcon"; sNameStrings[i++] = "Webfolio Icon";
            sParmStrings[i] = "WebfolioIconWidth"; sNameStrings[i++] = "Webfolio Icon Width";
            sParmStrings[i] = "WebfolioIconHeight"; sNameStrings[i++] = "Webfolio Icon Height";
            sParmStrings[i] = "WebfolioIconAltText"; sNameStrings[i++] = "Webfolio Icon Alternate Text";
            sParmStrings[i] = "WebqueryIcon"; sNameStrings[i++] = "Webquery Icon";
            sParmStrings[i] = "WebqueryIconWidth"; sNameStrings[i++] = "Webquery Icon Width";
            sParmStrings[i] = "WebqueryIconHeight"; sNameStrings[i++] = "Webquery Icon Height";
            sParmStrings[i] = "WebqueryIconAltText"; sNameStrings[i++] = "Webquery Icon Alternate Text";
            sParmStrings[i] = "WebSiteIcon"; sNameStrings[i++] = "Multimedia Web Site Icon";
            sParmStrings[i] = "WebSiteIconWidth"; sNameStrings[i++] = "Multimedia Web Site Icon Width";
            sParmStrings[i] = "WebSiteIconHeight"; sNameStrings[i++] = "Multimedia Web Site Icon Height";
            sParmStrings[i] = "WebSiteIconAltText"; sNameStrings[i++] = "Multimedia Web Site Icon Alternate Text";
            sParmStrings[i] = "IncludeFileIcon"; sNameStrings[i++] = "Include File Icon";
            sParmStrings[i] = "IncludeFileIconWidth"; sNameStrings[i++] = "Include File Icon Width";
            sParmStrings[i] = "IncludeFileIconHeight"; sNameStrings[i++] = "Include File Icon Height";
            sParmStrings[i] = "IncludeFileIconAltText"; sNameStrings[i++] = "Include File Icon Alternate Text";
            sParmStrings[i] = "WeightIcon"; sNameStrings[i++] = "Weight Icon";
            sParmStrings[i] = "WeightIconWidth"; sNameStrings[i++] = "Weight Icon Width";
            sParmStrings[i] = "WeightIconHeight"; sNameStrings[i++] = "Weight Icon Height";
            sParmStrings[i] = "WeightIconAltText"; sNameStrings[i++] = "Weight Icon Alternate Text";
            sParmStrings[i] = "VacationIcon"; sNameStrings[i++] = "Vacation Icon";
            sParmStrings[i] = "VacationIconWidth"; sNameStrings[i++] = "Vacation Icon Width";
            sParmStrings[i] = "VacationIconHeight"; sNameStrings[i++] = "Vacation Icon Height";
            sParmStrings[i] = "VacationIconAltText"; sNameStrings[i++] = "Vacation Icon Alternate Text";
            
            sParmStrings[i] = "Buttons"; sNameStrings[i++] = "";
            sParmStrings[i] = "NextButton"; sNameStrings[i++] = "Next Button";
            sParmStrings[i] = "NextButtonWidth"; sNameStrings[i++] = "Next Button Width";
            sParmStrings[i] = "NextButtonHeight"; sNameStrings[i++] = "Next Button Height";
            sParmStrings[i] = "NextButtonAltText"; sNameStrings[i++] = "Next Button Alternate Text";
            sParmStrings[i] = "BackButton"; sNameStrings[i++] = "Back Button";
            sParmStrings[i] = "BackButtonWidth"; sNameStrings[i++] = "Back Button Width";
            sParmStrings[i] = "BackButtonHeight"; sNameStrings[i++] = "Back Button Height";
            sParmStrings[i] = "BackButtonAltText"; sNameStrings[i++] = "Back Button Alternate Text";

            sParmStrings[i] = "Slider"; sNameStrings[i++] = "";
            sParmStrings[i] = "SliderLeft"; sNameStrings[i++] = "Left Slider Bitmap";
            sParmStrings[i] = "SliderLeftWidth"; sNameStrings[i++] = "Left Slider Width";
            sParmStrings[i] = "SliderLeftHeight"; sNameStrings[i++] = "Left Slider Height";
            sParmStrings[i] = "SliderMiddle"; sNameStrings[i++] = "Middle Slider Bitmap";
            sParmStrings[i] = "SliderMiddleWidth"; sNameStrings[i++] = "Middle Slider Width";
            sParmStrings[i] = "SliderMiddleHeight"; sNameStrings[i++] = "Middle Slider Height";
            sParmStrings[i] = "SliderCenter"; sNameStrings[i++] = "Center Slider Bitmap";
            sParmStrings[i] = "SliderCenterWidth"; sNameStrings[i++] = "Center Slider Width";
            sParmStrings[i] = "SliderCenterHeight"; sNameStrings[i++] = "Center Slider Height";
            sParmStrings[i] = "SliderRight"; sNameStrings[i++] = "Right Slider Bitmap";
            sParmStrings[i] = "SliderRightWidth"; sNameStrings[i++] = "Right Slider Width";
            sParmStrings[i] = "SliderRightHeight"; sNameStrings[i++] = "Right Slider Height";

            sParmStrings[i] = "Dividers"; sNameStrings[i++] = "";
            sParmStrings[i] = "ShortDivider"; sNameStrings[i++] = "Short Divider Bitmap";
            sParmStrings[i] = "ShortDividerWidth"; sNameStrings[i++] = "Short Divider Width";
            sParmStrings[i] = "ShortDividerHeight"; sNameStrings[i++] = "Short Divider Height";
            sParmStrings[i] = "ShortDividerAltText"; sNameStrings[i++] = "Short Divider Alternate Text";
            sParmStrings[i] = "MediumDivider"; sNameStrings[i++] = "Medium Divider Bitmap";
            sParmStrings[i] = "MediumDividerWidth"; sNameStrings[i++] = "Medium Divider Width";
            sParmStrings[i] = "MediumDividerHeight"; sNameStrings[i++] = "Medium Divider Height";
            sParmStrings[i] = "MediumDividerAltText"; sNameStrings[i++] = "Medium Divider Alternate Text";
            sParmStrings[i] = "LongDivider"; sNameStrings[i++] = "long Divider Bitmap";
            sParmStrings[i] = "LongDividerWidth"; sNameStrings[i++] = "long Divider Width";
            sParmStrings[i] = "LongDividerHeight"; sNameStrings[i++] = "long Divider Height";
            sParmStrings[i] = "LongDividerAltText"; sNameStrings[i++] = "Long Divider Alternate Text";
            sParmStrings[i] = "HugeDivider"; sNameStrings[i++] = "Huge Divider Bitmap";
            sParmStrings[i] = "HugeDividerWidth"; sNameStrings[i++] = "Huge Divider Width";
            sParmStrings[i] = "HugeDividerHeight"; sNameStrings[i++] = "Huge Divider Height";
            sParmStrings[i] = "HugeDividerAltText"; sNameStrings[i++] = "Huge Divider Alternate Text";

            // Entries such as these need no group header; they fall under the most recent header,
            // here "Dividers".
            sParmStrings[i] = "1ptrans"; sNameStrings[i++] = "Single Pixel Transparent GIF";
            sParmStrings[i] = "1ptransAltText"; sNameStrings[i++] = "Single Transparent Pixel Alternate Text";

//********************************************

            sParmStrings[i] = "Trailers"; sNameStrings[i++] = "";
            sParmStrings[i] = "TrailerText"; sNameStrings[i++] = "Trailer Text";
            sParmStrings[i] = "TrailerIcon1"; sNameStrings[i++] = "Trailer Icon 1";
            sParmStrings[i] = "TrailerIcon1Width"; sNameStrings[i++] = "Trailer Icon 1 Width";
            sParmStrings[i] = "TrailerIcon1Height"; sNameStrings[i++] = "Trailer Icon 1 Height";
            sParmStrings[i] = "TrailerIcon1AltText"; sNameStrings[i++] = "Trailer Icon 1 Alternate Text";
            sParmStrings[i] = "TrailerIcon1Link"; sNameStrings[i++] = "Trailer Icon 1 Link";
            sParmStrings[i] = "TrailerIcon2"; sNameStrings[i++] = "Trailer Icon 2";
            sParmStrings[i] = "TrailerIcon2Width"; sNameStrings[i++] = "Trailer Icon 2 Width";
            sParmStrings[i] = "TrailerIcon2Height"; sNameStrings[i++] = "Trailer Icon 2 Height";
            sParmStrings[i] = "TrailerIcon2AltText"; sNameStrings[i++] = "Trailer Icon 2 Alternate Text";
            sParmStrings[i] = "TrailerIcon2Link"; sNameStrings[i++] = "Trailer Icon 2 Link";
            sParmStrings[i] = "TrailerIcon3"; sNameStrings[i++] = "Trailer Icon 3";
            sParmStrings[i] = "TrailerIcon3Width"; sNameStrings[i++] = "Trailer Icon 3 Width";
            sParmStrings[i] = "TrailerIcon3Height"; sNameStrings[i++] = "Trailer Icon 3 Height";
            sParmStrings[i] = "TrailerIcon3AltText"; sNameStrings[i++] = "Trailer Icon 3 Alternate Text";
            sParmStrings[i] = "TrailerIcon3Link"; sNameStrings[i++] = "Trailer Icon 3 Link";
            sParmStrings[i] = "TrailerIcon4"; sNameStrings[i++] = "Trailer Icon 4";
            sParmStrings[i] = "TrailerIcon4Width"; sNameStrings[i++] = "Trailer Icon 4 Width";
            sParmStrings[i] = "TrailerIcon4Height"; sNameStrings[i++] = "Trailer Icon 4 Height";
            sParmStrings[i] = "TrailerIcon4AltText"; sNameStrings[i++] = "Trailer Icon 4 Alternate Text";
            sParmStrings[i] = "TrailerIcon4Link"; sNameStrings[i++] = "Trailer Icon 4 Link";
            // i is the number of slots filled. Callers loop to it rather than to the array length,
            // since slots past it hold null.
            return i;
        } // end of method loadParameterNameAndTitleArrays()
        //****************************************************
        public void createStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            string sqlString;

            // The field names read below ("OwnerID", "Title") are the ones displayCreateStyleForm
            // emits.
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string OwnerID = request["OwnerID"];
            string Title = request["Title"];
            int iParsedOwnerID;

            // Both fields must be non-empty, and OwnerID must parse as an integer, before it is
            // concatenated into the insert.
            if (Title == null || Title.CompareTo("") == 0 || OwnerID == null || OwnerID.CompareTo("") == 0 || !int.TryParse(OwnerID, out iParsedOwnerID))
            {
                AppendHtmlTotalFeedbackMessage("Create a Style", "A field was left blank on the style creation form.",
                      "The style cannot be created.",
                      "", "", userHash, responseBodyArrayList);
                return;
            }

            // Titles are compared in their hex-encoded stored form. The same typed title always
            // encodes the same way, so a duplicate is caught regardless of special characters.
            bool StyleTitleIsAlreadyUsed = false;
            sqlString = "select StyleID from StyleIndex where ";
            sqlString = sqlString + "Title = '" + ConvertCriticalCharsToHtmlHexCodes(Title) + "'";
            object objTitleAlreadyUsed = SubmitSqlExecuteScalar(sqlString, userHash);
            if(objTitleAlreadyUsed != null)
            {StyleTitleIsAlreadyUsed = true;}

            if(StyleTitleIsAlreadyUsed == true)
            {
                AppendHtmlTotalFeedbackMessage("Style Not Created", "The style was not created because a style already exists by that title.",
                            "&nbsp;",
                            "Every style must have a unique title.", "", userHash, responseBodyArrayList);
                return;
            }

            // The new StyleID comes from GetIdentityForColumnInTable. A result of 0 ends the
            // method without inserting or writing any message here.
            int identity = GetIdentityForColumnInTable("StyleIndex", "StyleID", userHash, responseBodyArrayList);
            if(identity == 0) {return;}

            // The StyleIndex row has three positional values: ID, owner and encoded title. No
            // Styles rows are created, so the new style starts with no parameters.
            sqlString = "insert into StyleIndex values (" + identity
                            + ", " + OwnerID + ", '" + ConvertCriticalCharsToHtmlHexCodes(Title) + "')";
            int stat = SubmitSQLExecuteNonQuery(sqlString, userHash);
            // A non-zero row count means the insert succeeded; 0 produces the error message
            // instead.
            if (stat != 0) // If success
            {
                AppendHtmlTotalFeedbackMessage("New Style Created", "The style has been created.", "",
                      "", "", userHash, responseBodyArrayList);
            } // end of if success
            else
            {
                AppendHtmlTotalFeedbackMessage("Style Not Created", "An error has occurred.", "The style was not created.",
                      "", "", userHash, responseBodyArrayList);
            }
        }// end of method createStyle()
        //****************************************************
        public void deleteStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            string sqlString;
            // Despite its name, EntryExists is set true when the submitted StyleID is missing,
            // empty or not an integer, and that triggers the rejection below.
            bool EntryExists = false;

            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string StyleID = request["StyleID"];
            int iParsedStyleID;

            if (StyleID == null || StyleID.Length == 0 || !int.TryParse(StyleID, out iParsedStyleID))
            {
                EntryExists = true;
            }

            if (EntryExists)
            {
                AppendHtmlTotalFeedbackMessage("Delete a Style", "You left a field blank on the Style Deletion page.",
                      "The style was not deleted.", "", "", userHash, responseBodyArrayList);
                return;
            }

            // Every parameter row of the style is removed first, whatever happens to its
            // StyleIndex row afterward.
            sqlString = "delete from Styles where StyleID = " + StyleID;
            int stat = SubmitSQLExecuteNonQuery(sqlString, userHash);
            int iStyleID = Convert.ToInt32(StyleID.ToString());
            // Styles with IDs below c.identityStyleIDinStyleIndexTable lose their index row
            // entirely. Higher IDs keep their row with owner 0 and an empty title. For example,
            // with a threshold of 100, style 50 disappears from StyleIndex while style 150 stays
            // as an empty, unowned row.
            if (iStyleID < c.identityStyleIDinStyleIndexTable) // if on the required list
            {
                sqlString = "delete from StyleIndex where StyleID = " + StyleID;
            } // end of if on the required list
            else // recycle it
            {
                sqlString = "update StyleIndex set OwnerID = 0, Title = '' where StyleID = " + StyleID;
            } // end of if free to recycle
            stat = SubmitSQLExecuteNonQuery(sqlString, userHash);
            // Success is judged only by the StyleIndex statement. A style that had no parameter
            // rows still counts as deleted when its index row changes.
            if (stat != 0) // If success
            {
                AppendHtmlTotalFeedbackMessage("Style Deleted", "The style has been deleted.", "",
                      "", "", userHash, responseBodyArrayList);
            } // end of if success
            else
            {
                AppendHtmlTotalFeedbackMessage("Style Not Deleted", "An error has occurred.", "The style was not deleted.",
                      "", "", userHash, responseBodyArrayList);
            }
        }// end of method deleteStyle()
        //****************************************************
        public void displayReconfigureStyleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
           
            AppendHtmlHeading("Reconfigure an Existing Style", true, false, 2, userHash, responseBodyArrayList);

            // Padding and FillColor1 come from the session's active style. A non-numeric padding
            // value makes Convert.ToInt32 throw.
            string ColCellPadding = (string)userHash["ColCellPadding"]; // retrieve preference
            int padding = 0;
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {padding = Convert.ToInt32(ColCellPadding);}

            string FillColor1 = (string)userHash["FillColor1"]; // retrieve preference

            // CAUTION:  Be sure to set <form></form> around the dropdown menu, or else
            // you won't be able to add an AppendHtmlSubmitButton() !!
            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            // The form is opened inside the generic field frame but closed after it, so the
            // closing tags are emitted in that order.
            BeginHtmlForm("post", true, c.sMyIPAddress +"/Default.aspx?reconfigureSpecificStyle", responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to select the style you want", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "to reconfigure, then click the Reconfigure button.",  true, responseBodyArrayList);
            BeginHtmlSizedTable(true, 1, 0, padding, 0, "", FillColor1, "", responseBodyArrayList);
            BeginHtmlTableRow(responseBodyArrayList);
            BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Style", false, responseBodyArrayList);
                      // The selected ID is posted as "StyleID" to reconfigureSpecificStyle, whose
                      // handler parses it as an integer.
                      AppendHtmlDropdownMenuFedFromTable("StyleID", 1, "StyleIndex",
                         "", "",
                         "StyleID", "", "",
                         "Title", "", "", "", "", "", "", "", "", 60, 
                          userHash, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
            ConcludeHtmlTableRow(responseBodyArrayList);
            ConcludeHtmlTable(responseBodyArrayList, true);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            AppendHtmlTransparentSpacer(9, userHash, responseBodyArrayList);
            // Two plain links to the LoadMissingDefaultStyles and LoadAllDefaultStyles commands.
            // They navigate away rather than submitting this form.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
            "<a href=\"" + c.sMyIPAddress + "/Default.aspx?LoadMissingDefaultStyles\">Load missing default styles</a> | " +
            "<a href=\"" + c.sMyIPAddress + "/Default.aspx?LoadAllDefaultStyles\">Load all default styles</a>", true, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }// end of method displayReconfigureStyleForm()
        //****************************************************
        public void displayReconfigureSpecificStyleForm(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string StyleID = request["StyleID"];
            bool EntryExists = false;
            int iParsedStyleID;

            // A missing, empty or non-integer StyleID is rejected before it is used in SQL;
            // EntryExists marks that rejection.
            if (StyleID == null || StyleID.Length == 0 || !int.TryParse(StyleID, out iParsedStyleID))
            {
                EntryExists = true;
            }

            if (EntryExists)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Style", "You left a field blank on the Reconfigure Style page.",
                      "The style was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string OwnerIDfromIndex = "";
            string TitleFromIndex = "";
            // Reads the current owner and title to pre-fill the form. If no row matches, both stay
            // empty, so no owner is preselected and the title box is blank.
            string sqlString = "Select OwnerID, Title from StyleIndex where StyleID = " + StyleID;
            SqlDataReader dataReader = SubmitSqlExecuteReader(sqlString, true, userHash);
            if (dataReader.Read()) // the record returned
            {
                // OwnerID is unboxed as an int and turned into a string so the owner menu can
                // compare it with UserID option values.
                OwnerIDfromIndex = "" + (int) dataReader["OwnerID"];
                TitleFromIndex = (String) dataReader["Title"];
                if(TitleFromIndex != null)
                {TitleFromIndex = TitleFromIndex.Trim();}
                else
                {TitleFromIndex = "";}
                dataReader.Close();
            } // end of if there are query results
            AppendHtmlHeading("Reconfigure a Style", true, false, 2, userHash, responseBodyArrayList);
            string ColCellPadding = (string)userHash["ColCellPadding"]; // retrieve preference
            int padding = 0;
            if (ColCellPadding != null && ColCellPadding.CompareTo("") != 0)
            {padding = Convert.ToInt32(ColCellPadding);}

            string FillColor2 = (string)userHash["FillColor2"]; // retrieve preference

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            BeginHtmlForm("post", true, c.sMyIPAddress +"/Default.aspx?reconfigureStyle", responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You chose to reconfigure the style named", true, responseBodyArrayList);
            string tempAgnostic = TitleFromIndex + ".";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, tempAgnostic, true, responseBodyArrayList);
            // The style ID travels in a form field named StyleID, so reconfigureStyle knows which
            // row to update.
            AppendHtmlField(null, 3, "StyleID", StyleID.ToString(), 0, 0, true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Use this menu if you want to change the style's owner.", true, responseBodyArrayList);
                      // The owner menu uses the same Users source and "UserType < 4" filter as the
                      // create form, with the current owner passed for preselection.
                      AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users",
                         "", "",
                         "UserID", "UserType < 4", "",
                         "LastName", ", ", "FirstName", "--", "SerfName",
                          "", "", "UserID", OwnerIDfromIndex, 60 , 
                          userHash, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You may change the style's title by editing the field below.", true, responseBodyArrayList);
            // The stored title is hex-decoded for editing; reconfigureStyle encodes it again
            // before saving.
            AppendHtmlField("", 1, "Title", ConvertHtmlHexCodesToChars(TitleFromIndex, false), 40, 80, true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "To register the changes, press the Reconfigure button.", true, responseBodyArrayList);
            AppendHtmlSubmitButton("Reconfigure", false, responseBodyArrayList);
            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            ConcludeHtmlForm(true, responseBodyArrayList);
            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }// end of method  displayReconfigureSpecificStyleForm()
        //****************************************************
        public void reconfigureStyle(Hashtable userHash, ArrayList responseBodyArrayList)
        //****************************************************
        {
            HttpRequest request = (HttpRequest)userHash["HttpRequest"];

            string StyleID = request["StyleID"];
            string OwnerID = request["OwnerID"];
            string Title = request["Title"];
            bool EntryExists = false;
            int iParsedStyleID;
            int iParsedOwnerID;

            // All three fields must be present, and both IDs must be integers, before any of them
            // is concatenated into the update.
            if (StyleID == null || StyleID.Length == 0 || OwnerID == null || OwnerID.Length == 0
                                        || Title == null || Title.Length == 0
                                        || !int.TryParse(StyleID, out iParsedStyleID) || !int.TryParse(OwnerID, out iParsedOwnerID))
            {
                EntryExists = true;
            }

            if (EntryExists)
            {
                AppendHtmlTotalFeedbackMessage("Reconfigure a Style", "You left a field blank on the Reconfigure Style page.",
                      "The style was not modified.", "", "", userHash, responseBodyArrayList);
                return;
            }

            string sqlString = null;
            // Title and owner are replaced together in one statement, with the title re-encoded
            // the same way createStyle encodes it.
            sqlString = "update StyleIndex set Title = '" + ConvertCriticalCharsToHtmlHexCodes(Title.ToString()) 
                             + "', OwnerID = " + OwnerID
                             + " where StyleID = " + StyleID;
            int stat = SubmitSQLExecuteNonQuery(sqlString, userHash);
            // A non-zero row count means the style row exists and was updated. The owner's display
            // name and the title are then read back to confirm the change.
            if (stat != 0) // If success
            {
                string sUserName = GetUserNameToDisplay(OwnerID.ToString(), userHash, responseBodyArrayList);
                string StyleTitle = GetStyleTitle(StyleID.ToString(), userHash, responseBodyArrayList);
                string firstline = "Style ";
                firstline = firstline + StyleID + " has been updated.<p>";
                string secondline = "The user named " + sUserName;
                string thirdline = "now owns the style named " + StyleTitle + ".";
                AppendHtmlTotalFeedbackMessage("Style Modified", firstline, secondline, thirdline,
                       "", userHash, responseBodyArrayList);
            } // end of if success
            else
            {
                // Zero affected rows is reported as the style not existing; the message gives the
                // posted ID.
                string secondline = "Style " + StyleID + " does not exist, so it was not updated.<p>";
                AppendHtmlTotalFeedbackMessage("Style Not Modified", secondline, "", "",
                       "", userHash, responseBodyArrayList);
            }
        }// end of method reconfigureStyle()
       
   } // end of class Styles
} // end of namespace
