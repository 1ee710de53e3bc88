/*
 * Loads one syllabus's events, or one calendar's dates, from SQL Server into the ASP.NET cache as
 * sets of parallel ArrayLists, and renders the HTML pages for listing, creating, deleting and
 * searching syllabi. The loaders and the cache-clearing method share one key scheme: a "Syllabus"
 * or "Calendar" prefix, the numeric id, then a list suffix. Because of that scheme, a single
 * prefix sweep drops every loaded list at once. Page methods append markup to
 * responseBodyArrayList through Append, Begin and Conclude helpers called on this object, and they
 * take the request, the HttpContext and per-user settings out of userHash. The create and delete
 * forms post to Default.aspx with a command in the query string, and createSyllabus and
 * deleteSyllabus read the field names those forms emit and then refresh the cached copy of the
 * affected syllabus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Caching;

namespace Serf
{
	/// <summary>
	/// Summary description for Syllabus.
	/// </summary>
	public partial class Syllabus : Serf.Utility
	{
		/// <summary>
		/// Holds no state, so a fresh instance behaves the same as this one; createSyllabus builds
		/// one only to call loadSyllabusIntoCache.
		/// </summary>
		public Syllabus()
		{
		}

        /***********************************************************************************************************/
        public void removeAllCalendarsAndSyllabiAndStylesFromCache(bool bReportErrors, 
            System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
            // The HttpContext is carried in userHash under "HttpContext". If the key is absent, c
            // is null and the next line throws NullReferenceException.
            HttpContext c = (HttpContext) userHash["HttpContext"];

	        // For Context.Cache.
	        IDictionaryEnumerator cachedItemsEnumerator = c.Cache.GetEnumerator();
	        string nextKey;
            // The sweep walks the whole application cache, not just entries tied to this user, so
            // it clears the lists of every syllabus and calendar at once.
            while (cachedItemsEnumerator.MoveNext())
            {
		        nextKey = cachedItemsEnumerator.Key.ToString();
		        // StartsWith with a string argument is case-sensitive. For example,
		        // "Syllabus12TextArrayList" and "Calendar3CalendarTimeArrayList" match, but
		        // "syllabus12" would not. Any other key that begins with "Style" is removed as
		        // well.
		        if (nextKey.StartsWith("Syllabus") 
                    || nextKey.StartsWith("Calendar") 
                    || nextKey.StartsWith("Style")
                    )
                {
			        // This only evicts the entry; nothing in this method rebuilds the lists.
			        c.Cache.Remove(nextKey);
                }
            }
        }

        /***********************************************************************************************************/
        public bool loadSyllabusIntoCache(bool bReportErrors, 
            int iSyllabusID, 
            System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
            // Reads every Events row of one syllabus in Position order and caches thirteen
            // parallel ArrayLists, one per column, where index i of each list belongs to the same
            // event. It returns false, after writing an SQL error block, only when the reader
            // comes back null. A query that matches no rows still returns true and caches thirteen
            // empty lists.
            string sqlcmd = null;

            // These scratch values are reused for every row; each is overwritten before it is
            // added to a list.
            int iEventID = -1;
	        int iSyllabusIDfromDB = -1;
	        int iPosition = -1;
	        int iType = -1;
	        string sHeadingFromDB = null;
	        string sHeading = null;
	        int iTracking = -1;
	        int iWeight = -1;
	        int iDeadline = -1;
	        int iColumns = -1;
	        int iFormatting = -1;
	        int iGallery = -1;
	        string sTextFromDB = null;
	        string sText = null;
	        int iIndexing = 0;
	        string sIndexLabelFromDB = null;
	        string sIndexLabel = null;
	        string sIndexIconFromDB = null;
	        string sIndexIcon = null;

            HttpContext c = (HttpContext) userHash["HttpContext"];

            // The reader loop adds exactly one item to each of these lists per row, so all
            // thirteen always have equal length and stay aligned by index.
            ArrayList headings = new ArrayList();
            ArrayList eventIDs = new ArrayList();
            ArrayList types = new ArrayList();
            ArrayList trackings = new ArrayList();
            ArrayList weights = new ArrayList();
            ArrayList deadlines = new ArrayList();
            ArrayList texts = new ArrayList();
            ArrayList columns = new ArrayList();
            ArrayList formattings = new ArrayList();
            ArrayList galleries = new ArrayList();
	        ArrayList indexings = new ArrayList();
	        ArrayList indexlabels = new ArrayList();
	        ArrayList indexicons = new ArrayList();

            string myKey;

            // For id 12 this key is "Syllabus12EventHeadingArrayList". Every old list for the id
            // is evicted before the query runs, so if the load fails, callers find no entry rather
            // than the previous data.
            myKey = "Syllabus" + iSyllabusID + "EventHeadingArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "EventEventIDArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "EventTypeArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "TrackingArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "WeightArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "DeadlineArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "TextArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "ColumnsArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "FormattingArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "GalleryArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "IndexingArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "IndexLabelArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Syllabus" + iSyllabusID + "IndexIconArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }

            // Ordering by Position fixes the index order shared by all the cached lists. Since the
            // id is an int, the text reads, for example, "SyllabusID = 12 order by Position".
            sqlcmd = "Select * from Events where SyllabusID = "+iSyllabusID+" order by Position";

            SqlDataReader rdr = SubmitSqlExecuteReader(sqlcmd, true, userHash);
	        // A null reader is the only failure tested here. The error block shown to the user
	        // includes the SQL text.
	        if(rdr == null)
            {
		        AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlcmd, "", userHash, responseBodyArrayList);
                return false;
            }

	        while(rdr.Read() == true)
            {
                iEventID = (int)rdr["EventID"];
		        eventIDs.Add(iEventID);
	  	        iSyllabusIDfromDB = (int)rdr["SyllabusID"];
		        iPosition = (int)rdr["Position"];
		        // Type, Tracking, Columns, Formatting, Gallery and Indexing are unboxed as short
		        // and widened to int, so these lists hold boxed ints. A column of any other type
		        // throws InvalidCastException at the unboxing cast.
		        iType = (short)rdr["Type"];
		        types.Add(iType);
                // Casting DBNull with (string) throws InvalidCastException, so Heading must not be
                // NULL. The null test covers only a null reference.
                sHeadingFromDB = (string)rdr["Heading"];
	  	        if(sHeadingFromDB != null)
                {
		  	        sHeadingFromDB = sHeadingFromDB.Trim();
                }
		        else
		        {
		  	        sHeadingFromDB = "";
		        }
	  	        // The cached heading is the trimmed value passed through
	  	        // ConvertHtmlHexCodesToChars, not the raw column text.
	  	        sHeading = ConvertHtmlHexCodesToChars(sHeadingFromDB, false);
		        headings.Add(sHeading);
		        // A NULL Tracking is detected by its runtime type name and stored as -1, so
		        // consumers of the tracking list see -1 for no value. Indexing below uses
		        // Convert.IsDBNull instead and maps NULL to 0.
		        if(rdr["Tracking"].GetType().ToString().Equals("System.DBNull")) {
			        iTracking = -1;
		        }
		        else {
			        iTracking = (short)rdr["Tracking"];
		        }
		        trackings.Add(iTracking);
		        // Weight and Deadline are unboxed with (int) and have no NULL branch, so a NULL in
		        // either throws InvalidCastException.
		        iWeight = (int)rdr["Weight"];
		        weights.Add(iWeight);
		        iDeadline = (int)rdr["Deadline"];
		        deadlines.Add(iDeadline);
                iColumns = (short)rdr["Columns"];
                columns.Add(iColumns);
                iFormatting = (short)rdr["Formatting"];
                formattings.Add(iFormatting);
		        iGallery = (short)rdr["Gallery"];
		        galleries.Add(iGallery);
                // Text follows the same rule as Heading: it must be non-NULL, and it is trimmed
                // and then decoded before being added.
                sTextFromDB = (string)rdr["Text"];
  	            if(sTextFromDB != null)
                {
		  	        sTextFromDB = sTextFromDB.Trim();
                }
		        else
		        {
		  	        sTextFromDB = "";
		        }
		        sText = ConvertHtmlHexCodesToChars(sTextFromDB, false);
		        texts.Add(sText);
		        // Resetting per row keeps a NULL Indexing from inheriting the previous row's
		        // value; NULL becomes 0 here, not -1 as for Tracking.
		        iIndexing = 0;
		        if(Convert.IsDBNull(rdr["Indexing"]) == false) {
			        iIndexing = (short)rdr["Indexing"];
		        }
		        indexings.Add(iIndexing);
		        // A NULL IndexLabel or IndexIcon becomes "", and that empty string still passes
		        // through ConvertHtmlHexCodesToChars. Every row therefore adds an entry to both
		        // lists.
		        sIndexLabelFromDB = "";
		        if(Convert.IsDBNull(rdr["IndexLabel"]) == false) {
			        sIndexLabelFromDB = (string)rdr["IndexLabel"];
                    if(sIndexLabelFromDB != null)
                    {
		  	            sIndexLabelFromDB = sIndexLabelFromDB.Trim();
                    }
		            else
		            {
		  	            sIndexLabelFromDB = "";
		            }
		        }
		        sIndexLabel = ConvertHtmlHexCodesToChars(sIndexLabelFromDB, false);
		        indexlabels.Add(sIndexLabel);
		        sIndexIconFromDB = "";
		        if(Convert.IsDBNull(rdr["IndexIcon"]) == false) {
			        sIndexIconFromDB = (string)rdr["IndexIcon"];
                    if(sIndexIconFromDB != null)
                    {
		  	            sIndexIconFromDB = sIndexIconFromDB.Trim();
                    }
		            else
		            {
		  	            sIndexIconFromDB = "";
		            }
		        }
		        sIndexIcon = ConvertHtmlHexCodesToChars(sIndexIconFromDB, false);
		        indexicons.Add(sIndexIcon);
	        }
	        // The inserts come after the loop, so a row that throws ends the method with no list
	        // cached for this id, since all of them were removed above.
	        rdr.Close();

            // Each list is cached with no dependency, an absolute expiry of DateTime.MaxValue and
            // a 90-minute sliding expiry, so an entry drops out after 90 minutes without access.
            // Each entry slides on its own reads, so one list can expire while another with the
            // same id remains.
            c.Cache.Insert("Syllabus" + iSyllabusID + "EventHeadingArrayList", headings, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "EventEventIDArrayList", eventIDs, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "EventTypeArrayList", types, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "TrackingArrayList", trackings, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "WeightArrayList", weights, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "DeadlineArrayList", deadlines, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "TextArrayList", texts, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "ColumnsArrayList", columns, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "FormattingArrayList", formattings, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "GalleryArrayList", galleries, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "IndexingArrayList", indexings, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "IndexLabelArrayList", indexlabels, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Syllabus" + iSyllabusID + "IndexIconArrayList", indexicons, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));

            return true;
        }

        /***********************************************************************************************************/
        public bool loadCalendarIntoCache(bool bReportErrors, 
            int iCalendarID, 
            System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
            // This is the calendar counterpart of loadSyllabusIntoCache. It reads all Calendars
            // rows for one CalendarID and caches seven parallel lists keyed like
            // "Calendar3CalendarTimeArrayList". It follows the same return rule: false only for a
            // null reader, and true with empty lists when no rows match.
            string sqlcmd = null;

	        int iDateIDfromDB = -1;
	        int iCalendarIDfromDB = -1;
	        string sDateFromDB = null;
	        long lDateTime = -1;
	        int iType = -1;
	        string sTitleFromDB = null;
	        string sTitle = null;
	        int iColumns = -1;
	        int iFormatting = -1;
	        string sTextFromDB = null;
	        string sText = null;

            HttpContext c = (HttpContext) userHash["HttpContext"];

            ArrayList dateids = new ArrayList();
            ArrayList datetimes = new ArrayList();
            ArrayList types = new ArrayList();
            ArrayList titles = new ArrayList();
            ArrayList columns = new ArrayList();
            ArrayList formattings = new ArrayList();
            ArrayList texts = new ArrayList();

            string myKey;

            // Old lists for this calendar are evicted first, so a failed load leaves no entries
            // rather than the previous data.
            myKey = "Calendar" + iCalendarID + "CalendarDateIDArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarTimeArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarTypeArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarTitleArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarColumnsArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarFormattingArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }
            myKey = "Calendar" + iCalendarID + "CalendarTextArrayList";
            if(c.Cache[myKey] != null) {
	            c.Cache.Remove(myKey);
            }

            // The DateTime column holds text, so the query sorts by byte length and then by value.
            // Digit strings without leading zeros or padding then come out in numeric order: "999"
            // (3 characters) sorts before "1000" (4), whereas ordering by the text alone would put
            // "1000" first.
            string sDateTime = "DateTime";
            sqlcmd = "Select * from Calendars where CalendarID = " + iCalendarID + " order by datalength("+sDateTime+"), "+sDateTime;

            SqlDataReader rdr = SubmitSqlExecuteReader(sqlcmd, true, userHash);
	        if(rdr == null)
            {
		        AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlcmd, "", userHash, responseBodyArrayList);
                return false;
            }

	        while(rdr.Read() == true)
            {
                iDateIDfromDB = (int)rdr["DateID"];
		        dateids.Add(iDateIDfromDB);
	  	        iCalendarIDfromDB = (int)rdr["CalendarID"];
                // The DateTime text is trimmed and converted with Convert.ToInt64, so the time
                // list holds longs, not DateTime objects. An empty or non-numeric value throws
                // FormatException, and a value beyond the long range throws OverflowException;
                // either ends the load before anything is cached.
                sDateFromDB = (string)rdr["DateTime"];
	  	        if(sDateFromDB != null)
                {
		  	        sDateFromDB = sDateFromDB.Trim();
                }
		        else
		        {
		  	        sDateFromDB = "";
		        }
		        lDateTime = Convert.ToInt64(sDateFromDB);
                datetimes.Add(lDateTime);
		        // Type, Columns and Formatting must be smallint columns to survive the (short)
		        // unboxing.
		        iType = (short)rdr["Type"];
		        types.Add(iType);
                sTitleFromDB = (string)rdr["Title"];
	  	        if(sTitleFromDB != null)
                {
		  	        sTitleFromDB = sTitleFromDB.Trim();
                }
		        else
		        {
		  	        sTitleFromDB = "";
		        }
	  	        // Title and Text are decoded as in the syllabus loader, and both must be non-NULL
	  	        // for the string casts.
	  	        sTitle = ConvertHtmlHexCodesToChars(sTitleFromDB, false);
		        titles.Add(sTitle);
                iColumns = (short)rdr["Columns"];
                columns.Add(iColumns);
                iFormatting = (short)rdr["Formatting"];
                formattings.Add(iFormatting);
                sTextFromDB = (string)rdr["Text"];
  	            if(sTextFromDB != null)
                {
		  	        sTextFromDB = sTextFromDB.Trim();
                }
		        else
		        {
		  	        sTextFromDB = "";
		        }
		        sText = ConvertHtmlHexCodesToChars(sTextFromDB, false);
		        texts.Add(sText);
	        }
	        rdr.Close();

            // These use the same caching policy as the syllabus lists: no absolute expiry and a
            // separate 90-minute sliding window per list.
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarDateIDArrayList", dateids, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarTimeArrayList", datetimes, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarTypeArrayList", types, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarTitleArrayList", titles, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarColumnsArrayList", columns, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarFormattingArrayList", formattings, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));
            c.Cache.Insert("Calendar" + iCalendarID + "CalendarTextArrayList", texts, null, DateTime.MaxValue, TimeSpan.FromMinutes(90));

            return true;
        }

        /***********************************************************************************************************/
        public void reloadSyllabi(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
            // Only eviction happens here; the lists are rebuilt when loadSyllabusIntoCache or
            // loadCalendarIntoCache is called again.
            removeAllCalendarsAndSyllabiAndStylesFromCache(true, userHash, responseBodyArrayList);

	        AppendHtmlHeading("Reload Syllabi, Calendars, and Styles", true, false, 2, userHash, responseBodyArrayList);
	        // The two text lines appended between BeginHtmlGenericFieldFrame and
	        // ConcludeHtmlGenericFieldFrame land inside the frame, so the Begin and Conclude calls
	        // must stay paired.
	        this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "The calendars, syllabi, and styles have been cleared from the cache.", true, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Each one will be reloaded the next time it is accessed.", true, responseBodyArrayList);
            this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
            AppendHtmlNewParagraph(responseBodyArrayList);
	        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void listSyllabi(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // The menu bar and banner are appended before the query, so they appear even when it
	        // fails, followed only by the SQL error block.
	        AppendHtmlMenuBar(userHash, 1, responseBodyArrayList);
	        AppendHtmlBanner(userHash, 1, responseBodyArrayList);
            // AppendHtmlDataReader renders every Syllabi row and column as returned. With no order
            // by, the row order is whatever the server returns.
            string sqlcmd = "Select * from Syllabi";
            SqlDataReader rdr = SubmitSqlExecuteReader(sqlcmd, true, userHash);
	        if(rdr == null)
            {
		        AppendHtmlTotalFeedbackMessage("SQL Error Message", "The SQL query printed below returned no results.  Please inform your system administrator.", "&nbsp;", sqlcmd, "", userHash, responseBodyArrayList);
                return;
            }

	        AppendHtmlHeading("Serf Syllabi", true, false, 2, userHash, responseBodyArrayList);
	        AppendHtmlDataReader(rdr, "Serf Syllabi", true, 16, 4, false, userHash, responseBodyArrayList);
            // The reader stays open until AppendHtmlDataReader has consumed it, and it is closed
            // only on this success path.
            rdr.Close();
            AppendHtmlNewParagraph(responseBodyArrayList);
	        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void displayCreateSyllabusForm(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // The form posts to Default.aspx?createSyllabus. The fields OwnerID and Title emitted
	        // below are the keys createSyllabus reads from the request, so renaming one side
	        // requires renaming the other.
	        this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?createSyllabus", responseBodyArrayList);
	        AppendHtmlHeading("Create a New Syllabus", true, false, 2, userHash, responseBodyArrayList);
	        this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Pull down the menu to choose the name of the user who will own", true, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the new syllabus, then enter a title for the syllabus.", true, responseBodyArrayList);
	        // The menu named OwnerID is fed from the Users table with the filter "UserType < 4",
	        // so only users matching that filter can be chosen as the owner.
	        AppendHtmlDropdownMenuFedFromTable("OwnerID", 1, "Users", " ", "0", "UserID", "UserType < 4", "", "LastName", ", ", "FirstName", "--", "SerfName", "", "", "", "", 60, userHash, responseBodyArrayList);
	        AppendHtmlNewParagraph(responseBodyArrayList);
	        // An empty Title submitted from this field is rejected by createSyllabus with a
	        // blank-field message.
	        AppendHtmlField("Title", 1, "Title", null, 40, 80, true, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "<br>Click the Create button to create the new syllabus.", true, responseBodyArrayList);
	        AppendHtmlSubmitButton("Create", false, responseBodyArrayList);
	        this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	        this.ConcludeHtmlForm(true, responseBodyArrayList);
	        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void displayDeleteSyllabusForm(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // The body comes from displayDeleteSyllabusFormGuts, which takes the heading as a
	        // parameter and appends no options menu; the menu is appended here afterwards.
	        displayDeleteSyllabusFormGuts("Delete a Syllabus", userHash, responseBodyArrayList);
	        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void displayDeleteSyllabusFormGuts(string sTitle, 
            System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        string sbuf;

	        // Set up dropdown menu.
	        string sqlcmd = null;

	        // When ColCellPadding is present and non-empty but not numeric, Convert.ToInt32 throws
	        // FormatException before any markup is written.
	        sbuf = (string) userHash["ColCellPadding"];
	        if(sbuf != null && sbuf.CompareTo("") != 0) {
		        Convert.ToInt32(sbuf);
	        }

	        //Display HTML form
	        this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?deleteSyllabus", responseBodyArrayList);
	        AppendHtmlHeading(sTitle, true, false, 2, userHash, responseBodyArrayList);
	        this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
	        // Here sqlcmd holds the first line of prompt text, not SQL.
	        sqlcmd = "Pull down the menu to select the Syllabus you want to";
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sqlcmd, true, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "delete, and click the Delete button.", true, responseBodyArrayList);
	        // The menu named SyllabusID lists Syllabi rows by Title. Its submitted value is the
	        // field deleteSyllabus parses.
	        AppendHtmlDropdownMenuFedFromTable("SyllabusID", 1, "Syllabi", "", "", "SyllabusID", "", "", "Title", "", "", "", "", "", "", "", "", 60, userHash, responseBodyArrayList);
	        AppendHtmlSubmitButton("Delete", false, responseBodyArrayList);
	        this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	        this.ConcludeHtmlForm(true, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void deleteSyllabus(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // As deleteCalendar does for a calendar: the syllabus's row, then its events; its cached copy is reloaded, empty.
	        int iSyllabusID;
	        // If the field is missing or not a number, TryParse leaves iSyllabusID at 0. The
	        // delete then runs with id 0, and it affects a row only if a syllabus with that id
	        // exists; otherwise the not-deleted message is shown.
	        int.TryParse(((HttpRequest) userHash["HttpRequest"])["SyllabusID"], out iSyllabusID);
	        // The id is passed as the parameter @p0 instead of being placed in the text. Events
	        // are deleted only after the Syllabi delete reports a nonzero result, so a syllabus
	        // that is not found leaves its events untouched.
	        if(SubmitSQLExecuteNonQuery("delete from Syllabi where SyllabusID = @p0", userHash, iSyllabusID) != 0) {
		        SubmitSQLExecuteNonQuery("delete from Events where SyllabusID = @p0", userHash, iSyllabusID);
		        loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
		        AppendHtmlTotalFeedbackMessage("Syllabus Deleted", "The syllabus has been deleted.", "", "", "", userHash, responseBodyArrayList);
	        }
	        else
		        AppendHtmlTotalFeedbackMessage("Syllabus Not Deleted", "An error has occurred.", "The syllabus was not deleted.", "", "", userHash, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void displaySearchSyllabusForm(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // The (int) unboxing throws NullReferenceException if userHash has no "Syllabus"
	        // entry. An id of 0 writes DisplaySyllabusNotConnectedError's output and no form.
	        int iSyllabusID;
	        iSyllabusID = (int)userHash["Syllabus"];
	        if(iSyllabusID == 0)
	        {
                this.DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
		        return;
	        }

	        string sLight1 = (string)userHash["FillColor1"];
	        // This padding is applied to all three tables below; a missing or empty setting gives
	        // 0.
	        string sbuf = (string)userHash["ColCellPadding"];
	        int iColCellPadding = 0;
	        if(sbuf != null && sbuf.CompareTo("") != 0)
            {
		        iColCellPadding = Convert.ToInt32(sbuf);
            }
	        // The width value carries its own double-quote characters.
	        string sTableWidth = "\"520\"";

	        this.BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?searchSyllabus", responseBodyArrayList);
            // Each visible label is fetched with GetTranslatedOrDefaultText and a TRANS_ key
            // rather than written inline.
            string sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchHeading, userHash, responseBodyArrayList);
	        AppendHtmlHeading(sHeading, true, false, 2, userHash, responseBodyArrayList);
	        this.BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchText, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);

	        this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, sTableWidth, sLight1, "", responseBodyArrayList);
	        this.BeginHtmlTableRow(responseBodyArrayList);
	        this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchWord, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, false, responseBodyArrayList);
	        // The Category option values are the codes the form submits, and they are listed out
	        // of numeric order (0, 2, 1, 4, 3, 6, 10, ...). The on-screen order follows the order
	        // of the calls, so moving a call reorders the menu without changing any code. The last
	        // code comes from TYPE_MULTIMEDIA_WEBSITE rather than a literal.
	        this.BeginHtmlDropdownMenu("Category", 1, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchEverything, userHash, responseBodyArrayList);
	        this.AppendHtmlDropdownMenu("0", sHeading, false, responseBodyArrayList);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchClassTitles, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("2", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchClassEvents, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("1", sHeading, false, responseBodyArrayList);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchLogisticTitles, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("4", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchLogisticEvents, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("3", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchPreamble, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("6", sHeading, false, responseBodyArrayList);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchMultimediaGraphics, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("10", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchMultimediaMovies, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("11", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchMultimediaSounds, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("12", sHeading, false, responseBodyArrayList);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchObservationalAssignments, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("8", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchSubmitFileAssignments, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("22", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchWebPortfolioAssignments, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("5", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchWebQueryAssignments, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu("9", sHeading, false, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchWebSites, userHash, responseBodyArrayList);
            this.AppendHtmlDropdownMenu(c.TYPE_MULTIMEDIA_WEBSITE.ToString(), sHeading, false, responseBodyArrayList);
	        this.ConcludeHtmlDropdownMenu(responseBodyArrayList);
	        // The keyword label starts with a line break, so it sits below the menu within the
	        // same table cell.
	        sHeading = "<br>";
            sHeading += GetTranslatedOrDefaultText(c.TRANS_SearchForKeywordOrPhrase, userHash, responseBodyArrayList);
	        // The field names Keyword, And1 to And3 and Not1 to Not3 are the request keys this
	        // form submits to searchSyllabus.
	        this.AppendHtmlField(sHeading, 1, "Keyword", null, 22, 0, true, responseBodyArrayList);
	        this.ConcludeHtmlTableCell(responseBodyArrayList);
	        this.ConcludeHtmlTableRow(responseBodyArrayList);
	        this.ConcludeHtmlTable(responseBodyArrayList, true);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchOtherKeywords, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
	        this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, sTableWidth, sLight1, "", responseBodyArrayList);
	        this.BeginHtmlTableRow(responseBodyArrayList);
	        this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchAnd, userHash, responseBodyArrayList);
	        this.AppendHtmlField(sHeading, 1, "And1", null, 14, 0, true, responseBodyArrayList);
            // Only the second and third fields get a leading non-breaking space before the label;
            // the first uses the translated text unchanged. The Not fields below follow the same
            // pattern.
            sHeading = "&nbsp;" + sHeading;
	        this.AppendHtmlField(sHeading, 1, "And2", null, 14, 0, true, responseBodyArrayList);
	        this.AppendHtmlField(sHeading, 1, "And3", null, 14, 0, true, responseBodyArrayList);
	        this.ConcludeHtmlTableCell(responseBodyArrayList);
	        this.ConcludeHtmlTableRow(responseBodyArrayList);
	        this.ConcludeHtmlTable(responseBodyArrayList, true);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchNotText, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
	        this.BeginHtmlSizedTable(true, 1, 0, iColCellPadding, 0, sTableWidth, sLight1, "", responseBodyArrayList);
	        this.BeginHtmlTableRow(responseBodyArrayList);
	        this.BeginHtmlTableCell(responseBodyArrayList, 2, 2, "", null);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchNot, userHash, responseBodyArrayList);
	        this.AppendHtmlField(sHeading, 1, "Not1", null, 14, 0, true, responseBodyArrayList);
            sHeading = "&nbsp;" + sHeading;
            this.AppendHtmlField(sHeading, 1, "Not2", null, 14, 0, true, responseBodyArrayList);
	        this.AppendHtmlField(sHeading, 1, "Not3", null, 14, 0, true, responseBodyArrayList);
	        this.ConcludeHtmlTableCell(responseBodyArrayList);
	        this.ConcludeHtmlTableRow(responseBodyArrayList);
	        this.ConcludeHtmlTable(responseBodyArrayList, true);

            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchClickText, userHash, responseBodyArrayList);
	        this.AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sHeading, true, responseBodyArrayList);
            sHeading = GetTranslatedOrDefaultText(c.TRANS_SearchButtonLabel, userHash, responseBodyArrayList);
	        AppendHtmlSubmitButton(sHeading, false, responseBodyArrayList);
	        this.ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
	        this.ConcludeHtmlForm(true, responseBodyArrayList);
	        AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        }

        /************************************************************************/
        public void viewEvent(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
	        int iEventID;
	        int iPosition;
	        int iSyllabusID;

	        iSyllabusID = (int)userHash["Syllabus"];

            // Command must be present, because a null value throws NullReferenceException at
            // StartsWith.
            string sCommand = (string) userHash["Command"];
	        // If EventID is used.
	        if(sCommand.StartsWith("EventID")) {
                string sbuf = sCommand.Substring(7);
		        iEventID = Convert.ToInt32(sbuf);
		        // A command such as "EventID42" yields 42 after skipping its seven characters, and
		        // that event's position is looked up in the current syllabus. A returned position
		        // above 0 is reduced by one, so 3 becomes 2; 0 or a negative value is passed on
		        // unchanged.
		        int iReturnedPosition = WhatSyllabusPositionIsThisEventID(iSyllabusID, iEventID, userHash, responseBodyArrayList);
		        if(iReturnedPosition > 0) {
			        iReturnedPosition--;
		        }
		        iPosition = iReturnedPosition;
	        }
	        // If Position is used.
	        else {
                // Any other command is read after skipping its first five characters, so it must
                // be five characters followed by digits. Anything else makes Convert.ToInt32 throw
                // FormatException, and a command shorter than five characters throws
                // ArgumentOutOfRangeException.
                string sbuf = sCommand.Substring(5);
		        iPosition = Convert.ToInt32(sbuf);
	        }

	        viewSyllabus(5, iPosition, null,
		        false, false, false, false,
		        userHash, responseBodyArrayList);
        }

        /************************************************************************/
        public void viewPreamble(System.Collections.Hashtable userHash, 
            System.Collections.ArrayList responseBodyArrayList)
        {
	        // viewEvent and viewPreamble both route through viewSyllabus with the same null and
	        // four false arguments. They differ only in the first argument (5 there, 6 here) and
	        // in the position, which is always 0 here.
	        viewSyllabus(6, 0, null,
		        false, false, false, false,
		        userHash, responseBodyArrayList);
        }

        /***********************************************************************************************************/
        public void createSyllabus(System.Collections.Hashtable userHash,
            System.Collections.ArrayList responseBodyArrayList)
        {
            HttpRequest req = (HttpRequest) userHash["HttpRequest"];
	        string sOwnerID = req["OwnerID"];
	        string sTitle = req["Title"];

	        bool bMissingInformation = false;
	        // Both fields must be non-empty and OwnerID must parse as an int. A whitespace-only
	        // title passes, because only Length is tested.
	        if(sOwnerID == null || sOwnerID.Length == 0 || sTitle == null || sTitle.Length == 0)
		        bMissingInformation = true;

	        int iOwnerID = 0;
	        if(bMissingInformation == false && int.TryParse(sOwnerID, out iOwnerID) == false)
		        bMissingInformation = true;

	        if(bMissingInformation)
	        {
		        AppendHtmlTotalFeedbackMessage("Create a Syllabus", "You left a field blank on the Syllabus Creation page.", "The syllabus was not created.", "", "", userHash, responseBodyArrayList);
		        return;
	        }

	        // We don't allow duplicate syllabus names.
	        bool bSyllabusExists = false;
	        // The title goes through ConvertCriticalCharsToHtmlHexCodes and quote doubling, the
	        // same steps the insert below uses, so the comparison is against the stored form.
	        // Uniqueness is per owner: the same title under two different owners is allowed.
	        string sqlcmd = "select * from Syllabi where " + "OwnerID = " + iOwnerID + " and Title = '" + QuoteSqlStringLiteral(ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString())) + "'";
	        // Any non-null result is treated as an existing syllabus with this owner and title.
	        object result = SubmitSqlExecuteScalar(sqlcmd, userHash);
	        if(result != null)
		        bSyllabusExists = true;
	        if(bSyllabusExists == true)
	        {
		        string ErrorMessage = "The syllabus was not created because it already exists.";
		        AppendHtmlTotalFeedbackMessage("Create a Syllabus", ErrorMessage, "The syllabus title and owner must be unique.", "", "", userHash, responseBodyArrayList);
		        return;
	        }

	        // The new id comes from GetIdentityForColumnInTable. A value of 0 ends the method with
	        // no message appended here.
	        int iSyllabusID = GetIdentityForColumnInTable("Syllabi", "SyllabusID", userHash, responseBodyArrayList);
	        if(iSyllabusID == 0) {
		        return;
	        }

	        // The insert lists its values without column names, so it relies on Syllabi having
	        // exactly three columns in the order id, owner, title.
	        sqlcmd = "insert into Syllabi values (" + iSyllabusID + ", " + iOwnerID + ", '" + QuoteSqlStringLiteral(ConvertCriticalCharsToHtmlHexCodes(sTitle.ToString())) + "')";
	        int iResult = SubmitSQLExecuteNonQuery(sqlcmd, userHash);
	        if(iResult != 0)
	        {
                // A nonzero insert result counts as success, and the cache for the new id is then
                // primed by querying Events for that id.
                Syllabus S = new Syllabus();
                S.loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);

		        AppendHtmlTotalFeedbackMessage("New Syllabus Created", "The syllabus has been created.", "", "", "", userHash, responseBodyArrayList);
		        return;
	        }
	        else {
		        AppendHtmlTotalFeedbackMessage("Syllabus Not Created", "An error has occurred.", "The syllabus was not created", "", "", userHash, responseBodyArrayList);
		        return;
	        }
        }

        /***********************************************************************************************************/
        private static string QuoteSqlStringLiteral(string sValue)
        {
            // A null value yields "", and each single quote is doubled, so "it's" becomes "it''s".
            // The caller adds the surrounding quotes.
            if(sValue == null)
                return "";
            return sValue.Replace("'", "''");
        }

    }
}
