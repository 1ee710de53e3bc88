/*
 * Collects selected entries from a cached syllabus into caller-supplied parallel lists, and writes
 * icon-and-text rows as HTML fragments into a response buffer. fillEventArrayListsByCategory reads
 * a syllabus's per-item lists and a calendar's time and type lists from the ASP.NET cache. It
 * calls loadSyllabusIntoCache or loadCalendarIntoCache first when a key it tests is absent. It
 * then walks the syllabus once, splitting it into runs of consecutive items, and appends the items
 * whose type code the caller asked for to fourteen return lists. The two append methods build the
 * same optional-link-around-img markup and push it into responseBodyArrayList through Begin and
 * Conclude helpers, closing each opened element in reverse order.
 */
using System;
using System.Data.SqlClient;
using System.Collections;
using System.Web;
using System.Web.UI;

namespace Serf
{
	public partial class Syllabus : Utility
	{
        /// <summary>
        /// Walks the cached syllabus for iSyllabusID in one forward pass with the shared index iI.
        /// Items that pass the type tests against typeOfEventsToSeekArrayList are appended to the
        /// return lists. The caller creates and owns every return list, and nothing here clears
        /// them, so new entries follow whatever they already hold. Each recorded item adds exactly
        /// one value to each of the fourteen return lists, so equal positions across them describe
        /// the same item. userHash must hold the request's HttpContext under the key "HttpContext".
        /// The single return statement yields true.
        /// </summary>
        public bool fillEventArrayListsByCategory(int iSyllabusID, int iCalendarID, ArrayList typeOfEventsToSeekArrayList, ArrayList returnEventIDArrayList, ArrayList returnTypeArrayList, ArrayList returnHeadingArrayList, ArrayList returnTimeArrayList, ArrayList returnTrackingArrayList, ArrayList returnWeightArrayList, ArrayList returnDeadlineArrayList, ArrayList returnColumnsArrayList, ArrayList returnFormattingArrayList, ArrayList returnGalleryArrayList, ArrayList returnTextArrayList, ArrayList returnIndexingArrayList, ArrayList returnIndexLabelArrayList, ArrayList returnIndexIconArrayList, ArrayList responseBodyArrayList, Hashtable userHash)
        {

            // This subroutine fills the array lists that are passed into it with data for a legal instance of a given syllabus.

            int iSyllabusItemType = -1;
            // Type code of the item at iI while an inner loop is deciding whether that item still
            // belongs to the current run.
            int iItemType = -1;
            // Index into the calendar lists of the entry whose time is used for a run, or -1 when
            // the scan found none.
            int iFirstSyllabusItemIndexInCategory;
            int iCalendarItemType = -1;
            // Position in the calendar lists, declared outside every loop so it is never reset.
            // Each run handled by the third branch resumes the calendar scan where the previous
            // run's scan stopped.
            int iCounter = 0;
            // Time value attached to every item recorded in a third-branch run; it is taken from
            // the calendar time list, or is 0 when no calendar entry is found.
            long lTime;
            string sSyllabusItemHeading = null;
            string sCalendarItemType = null;
            string sSyllabusItemTitle = null;
            int iNumberOfSyllabusItems;
            int iNumberOfCalendarItems = 0;
            // Shared read position in all syllabus lists. Only the inner loops and the empty-text
            // steps move it, so the item that ends one run is still at iI when the outer loop
            // picks the next branch.
            int iI = 0;
            HttpContext httpContext;

            // Becomes true when iI reaches the syllabus length; it ends the outer loop.
            bool bReachedEndOfArrayList = false;
            bool bReachedEndOfCalendarArrayList = false;
            // True only on the first step of a category or subcategory run. It lets the opening 4
            // or 7 item be taken in as a member, while a later 4 or 7 with the flag false ends the
            // run.
            bool bCalendarRecordWasFound = false;
            bool bRecordFound = false;
            // True only on the first step of a third-branch run, so a type 2 item is handled as
            // part of the run only while it is the run's opener.
            bool bTrueShowsWeShouldRecord = true;

            // Grouping codes. iPicaEventType starts as the standard category, so a type 1 item
            // seen before any 2, 4 or 7 opener is handled by the category branch.
            int iPicaTypePrimary = 1;
            int iPicaTypeStandardCategory = 2;
            int iPicaTypeStandardSubcategory = 3;
            int iPicaEventType = iPicaTypeStandardCategory;

            // The cast yields null when the key is missing, and the first cache access below would
            // then throw NullReferenceException.
            httpContext = (HttpContext)userHash["HttpContext"];

            // These fresh lists are replaced by the cache lookups below. All syllabus lists are
            // parallel: position iI in each describes the same syllabus item.
            ArrayList syllabus_EventEventIDArrayList = new ArrayList();
            ArrayList syllabus_EventTypeArrayList = new ArrayList();
            ArrayList syllabus_EventHeadingArrayList = new ArrayList();
            ArrayList syllabus_TrackingArrayList = new ArrayList();
            ArrayList syllabus_WeightArrayList = new ArrayList();
            ArrayList syllabus_DeadlineArrayList = new ArrayList();
            ArrayList syllabus_ColumnsArrayList = new ArrayList();
            ArrayList syllabus_FormattingArrayList = new ArrayList();
            ArrayList syllabus_GalleryArrayList = new ArrayList();
            ArrayList syllabus_TextArrayList = new ArrayList();
            ArrayList syllabus_IndexingArrayList = new ArrayList();
            ArrayList syllabus_IndexLabelArrayList = new ArrayList();
            ArrayList syllabus_IndexIconArrayList = new ArrayList();
            // The calendar time and type lists are parallel too; position n in each belongs to the
            // same calendar entry.
            ArrayList calendar_TimeArrayList = new ArrayList();
            ArrayList calendar_TypeArrayList = new ArrayList();

            // CAUTION: These lists all will be pointing into cache objects.

            if (httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "EventEventIDArrayList"] != null)
            {

                // This syllabus was in the cache, requested for use.

                syllabus_EventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "EventEventIDArrayList"];

            }
            else
            {

                // This syllabus was not in the cache, requested for use.

                loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);

                // Read again after the load, which relies on the loader storing the list under the
                // same "Syllabus" + id + suffix key. For example, id 42 gives
                // "Syllabus42EventEventIDArrayList".
                syllabus_EventEventIDArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "EventEventIDArrayList"];

            }

            // Only the EventEventID key is tested above. These reads assume the other syllabus
            // keys were stored alongside it; a missing one leaves a null list that throws when it
            // is first indexed or counted.
            syllabus_EventTypeArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "EventTypeArrayList"];
            syllabus_EventHeadingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "EventHeadingArrayList"];
            syllabus_TrackingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "TrackingArrayList"];
            syllabus_WeightArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "WeightArrayList"];
            syllabus_DeadlineArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "DeadlineArrayList"];
            syllabus_TextArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "TextArrayList"];
            syllabus_ColumnsArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "ColumnsArrayList"];
            syllabus_FormattingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "FormattingArrayList"];
            syllabus_GalleryArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "GalleryArrayList"];
            syllabus_IndexingArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "IndexingArrayList"];
            syllabus_IndexLabelArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "IndexLabelArrayList"];
            syllabus_IndexIconArrayList = (ArrayList)httpContext.Cache["Syllabus" + iSyllabusID.ToString() + "IndexIconArrayList"];

            // If any of the calendar array lists is missing from the cache,
            // then fill them from the source again.

            if (httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTimeArrayList"] == null || httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarDateIDArrayList"] == null ||
                httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTypeArrayList"] == null ||
                httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTitleArrayList"] == null ||
                httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarColumnsArrayList"] == null ||
                httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarFormattingArrayList"] == null ||
                httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTextArrayList"] == null)
            {

                // This calendar was not in the cache, requested for use.

                loadCalendarIntoCache(true, iCalendarID, userHash, responseBodyArrayList);

            }

            // Calendar keys follow "Calendar" + id + "Calendar" + suffix. For example, id 7 gives
            // "Calendar7CalendarTimeArrayList". All seven tested keys are expected to be present
            // after the load above.
            calendar_TimeArrayList = (ArrayList)httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTimeArrayList"];
            calendar_TypeArrayList = (ArrayList)httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTypeArrayList"];
            // Bounds the forward scan of the calendar lists in the third branch.
            iNumberOfCalendarItems = calendar_TypeArrayList.Count;
            _ = (ArrayList)httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTitleArrayList"];
            _ = (ArrayList)httpContext.Cache["Calendar" + iCalendarID.ToString() + "CalendarTextArrayList"];

            // The syllabus length is taken from the type list. Every other syllabus list is
            // indexed with the same iI, so each must be at least this long or the indexing throws
            // ArgumentOutOfRangeException.
            iNumberOfSyllabusItems = syllabus_EventTypeArrayList.Count;

            // With an empty syllabus the outer loop never runs, the return lists stay unchanged,
            // and true is still returned.
            if (iNumberOfSyllabusItems == 0)
            {

                // ++++++ We are done.

                bReachedEndOfArrayList = true;

            }

            // lTime is assigned again only in the third branch, before any item is recorded there.
            // The category and subcategory branches record 0 instead.
            iCalendarItemType = -1;
            lTime = -1;

            // On each pass the type at iI picks one of three branches, and that branch's inner
            // loop consumes consecutive items. The inner loop stops either at the end of the list,
            // which also ends this loop, or at an item that must open a new run. That item stays
            // at iI and is handled by the next pass.
            while (bReachedEndOfArrayList != true)
            {

                // Compute an INTEGER that represents the TYPE of an item in the syllabus.

                iSyllabusItemType = (int)syllabus_EventTypeArrayList[iI];

                // Compute the kind of grouping that the current item starts.  Includes get loaded into the
                // syllabus differently than other items, so the grouping carries over to following items.

                if (iSyllabusItemType == 2) iPicaEventType = iPicaTypePrimary;
                else if (iSyllabusItemType == 4) iPicaEventType = iPicaTypeStandardCategory;
                else if (iSyllabusItemType == 7) iPicaEventType = iPicaTypeStandardSubcategory;

                // Category branch: a 4 opens a category, a 3 is a member without a header, and a
                // type 1 counts as a member while the grouping is category.
                if ((iSyllabusItemType == 4 || iSyllabusItemType == 3) || (iPicaEventType == iPicaTypeStandardCategory && iSyllabusItemType == 1))
                {

                    // These types of item may include 'members'.

                    if (iI < iNumberOfSyllabusItems)
                    {

                        // Load the heading of this item from the syllabus.

                        sSyllabusItemHeading = (string)syllabus_EventHeadingArrayList[iI];

                        // Categories or out of sync categories may have arbitrary items attached to them.

                        if (iSyllabusItemType == 3 || (iPicaEventType == iPicaTypeStandardCategory && iSyllabusItemType == 1))
                        {
                            sCalendarItemType = "<b>OutOfSyncGenericItem</b><br>";
                        }
                        else
                        {
                            sCalendarItemType = "<b>GenericTitle:  </b>";
                            sCalendarItemType += sSyllabusItemHeading;
                            sCalendarItemType += "<br>";

                            // For an opening 4 the text decides the path. Empty text means the
                            // category entry is tested against code 4 and stepped past before the
                            // member scan. A null text would throw at CompareTo.
                            sSyllabusItemTitle = (string)syllabus_TextArrayList[iI];

                            if (sSyllabusItemTitle.CompareTo("") == 0)
                            {

                                // It is an out of sync category.  We want to build up a pointer to that category.

                                if (IsIntInIntArrayList(4, typeOfEventsToSeekArrayList))
                                {
                                    // Category entries carry no calendar time, so 0 is stored as a
                                    // long, keeping the time list uniform with the values recorded
                                    // in the third branch.
                                    returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                    returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                    returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                    returnTimeArrayList.Add((long)0);
                                    returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                    returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                    returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                    returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                    returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                    returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                    returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                    returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                    returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                    returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);

                                }

                                // iI moves past the category entry even when code 4 was not
                                // sought. Because bCalendarRecordWasFound is still set true below,
                                // the next item is taken as a member even if it is another 4.
                                iI++;

                            }

                        }

                        // Arms the first-step rule. The item now at iI is consumed as a member
                        // even when it is a 4, and every later 4 ends the run.
                        bCalendarRecordWasFound = true;
                        bRecordFound = false;

                        // Example with seek list {3} and types [4 with non-empty text, 3, 1, 4]
                        // under category grouping. Item 0 is recorded through the first-step rule,
                        // and then items 1 and 2 are recorded. Item 3 is a 4 with the flag false,
                        // so the loop stops with iI at 3 and the next outer pass opens a new
                        // category there. All three recorded times are 0.
                        while (bRecordFound != true)
                        {

                            // Reaching the end finishes both this run and the whole walk.
                            if (iI == iNumberOfSyllabusItems)
                            {
                                // ++++++ When we encounter the end of the array list...

                                bRecordFound = true;
                                bReachedEndOfArrayList = true;

                            }
                            else
                            {

                                iItemType = (int)syllabus_EventTypeArrayList[iI];

                                // Any type other than 3, 4, or a type 1 under category grouping
                                // ends the run. Such an item, for example a 7 or a 2, is left for
                                // the outer loop, which then updates iPicaEventType.
                                if (!(iItemType == 3 || iItemType == 4 || (iPicaEventType == iPicaTypeStandardCategory && iItemType == 1)))
                                {
                                    bRecordFound = true;
                                }
                                else
                                {

                                    // After the first step, a 4 starts a new category rather than
                                    // joining this one.
                                    if (iItemType == 4 && bCalendarRecordWasFound == false)
                                    {

                                        bRecordFound = true;

                                    }
                                    else
                                    {

                                        // Members, and the opener taken in on the first step, are
                                        // tested against code 3 whatever their own type is. The
                                        // type list still receives each item's real type from the
                                        // syllabus.
                                        if (IsIntInIntArrayList(3, typeOfEventsToSeekArrayList))
                                        {

                                            // ++++++ Add item to end of the event ID, type, and heading array lists.

                                            returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                            returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                            returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                            returnTimeArrayList.Add((long)0);
                                            returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                            returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                            returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                            returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                            returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                            returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                            returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                            returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                            returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                            returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);


                                        }

                                        // iI advances whether or not the item was recorded, so an
                                        // item that is not sought is skipped without ending the
                                        // run.
                                        iI++;

                                        // From here on a 4 ends the run.
                                        bCalendarRecordWasFound = false;

                                    }

                                }

                            }

                        }

                    }

                }
                else if (iSyllabusItemType == 7 || iSyllabusItemType == 6 || (iPicaEventType == iPicaTypeStandardSubcategory && iSyllabusItemType == 1))
                {

                    // Subcategory branch, mirroring the category branch one level down. A 7 opens
                    // it, a 6 is a member without a header, and a type 1 counts as a member while
                    // the grouping is subcategory. The heading read here is the opener's.
                    if (iI < iNumberOfSyllabusItems)
                    {

                        sSyllabusItemHeading = (string)syllabus_EventHeadingArrayList[iI];

                        if (iSyllabusItemType == 6)
                        {
                            sCalendarItemType = "<b>OutOfSyncPreambleItem</b><br>";
                        }
                        else
                        {
                            sCalendarItemType = "<b>GenericTitle:  </b>";
                            sCalendarItemType += sSyllabusItemHeading;
                            sCalendarItemType += "<br>";

                            sSyllabusItemTitle = (string)syllabus_TextArrayList[iI];

                            // Empty text on an opening 7 means the entry is tested against code 7
                            // and stepped past. A null text would throw at CompareTo.
                            if (sSyllabusItemTitle.CompareTo("") == 0)
                            {

                                // It is an out of sync OPTION.  We want to build up a pointer to that OPTION.

                                if (IsIntInIntArrayList(7, typeOfEventsToSeekArrayList))
                                {
                                    returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                    returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                    returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                    returnTimeArrayList.Add((long)0);
                                    returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                    returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                    returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                    returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                    returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                    returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                    returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                    returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                    returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                    returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);
                                }

                                // As in the category branch, the flag set just below lets the next
                                // item be consumed even if it is another 7.
                                iI++;

                            }

                        }

                        // Lets the current item, the opener or the item after an empty-text
                        // opener, be taken in as a member.
                        bCalendarRecordWasFound = true;
                        bRecordFound = false;

                        while (bRecordFound != true)
                        {

                            if (iI == iNumberOfSyllabusItems)
                            {

                                // ++++++ When we encounter the end of the array list...

                                bRecordFound = true;
                                bReachedEndOfArrayList = true;

                            }
                            else
                            {

                                iItemType = (int)syllabus_EventTypeArrayList[iI];

                                // Anything other than 6, 7, or a type 1 under subcategory grouping
                                // ends the run and is left at iI for the outer loop.
                                if (!(iItemType == 6 || iItemType == 7 || (iPicaEventType == iPicaTypeStandardSubcategory && iItemType == 1)))
                                {

                                    bRecordFound = true;

                                }
                                else
                                {

                                    // After the first step, another 7 opens a new subcategory.
                                    if (iItemType == 7 && bCalendarRecordWasFound == false)
                                    {

                                        bRecordFound = true;

                                    }
                                    else
                                    {

                                        // Every member is tested against code 6, whatever its own
                                        // type, and is recorded with time 0.
                                        if (IsIntInIntArrayList(6, typeOfEventsToSeekArrayList))
                                        {

                                            // ++++++ Add item to end of the event ID, type, and heading array lists.

                                            returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                            returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                            returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                            returnTimeArrayList.Add((long)0);
                                            returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                            returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                            returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                            returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                            returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                            returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                            returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                            returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                            returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                            returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);

                                        }

                                        // Unsought members are skipped without ending the run, and
                                        // the next 7 now ends it.
                                        iI++;

                                        bCalendarRecordWasFound = false;

                                    }

                                }

                            }

                        }

                    }

                }
                else if (iSyllabusItemType == 1 ||				// Arbitrary HTML: TYPE_HTML_DATA
                    iSyllabusItemType == 2 ||				// Arbitrary HTML: TYPE_HTML_START
                    iSyllabusItemType == 5 ||				// Online text: TYPE_HTML_NEWS
                    iSyllabusItemType == 10 ||				// Google Maps: TYPE_GOOGLE_MAPS
                    iSyllabusItemType == 11 ||				// Google Groups: TYPE_GOOGLE_GROUP
                    iSyllabusItemType == 12 ||			// Instructor Info: TYPE_HTML_EMAIL
                    iSyllabusItemType == c.TYPE_MULTIMEDIA_WEBSITE ||            // Multimedia website
                    iSyllabusItemType == c.ITEM_INCLUDE_FILE ||           // Include file
                    iSyllabusItemType == c.ITEM_EMBEDDED_ASSIGNMENT ||
                    iSyllabusItemType == c.ITEM_AJAX_GRADED_LAUNCH ||
                    iSyllabusItemType == 8 ||				// OUT OF SYNC: TYPE_CALENDARS_OUT_OF_SYNC
                    iSyllabusItemType == 9 ||				// OUT OF SYNC: TYPE_SIGN_UPS_OUT_OF_SYNC
                    iSyllabusItemType == 22 ||				// OUT OF SYNC: TYPE_SYLLABI_OUT_OF_SYNC
                    iSyllabusItemType == c.ITEM_LEFT_SIDEBAR ||				// OUT OF SYNC: ITEM_LEFT_SIDEBAR
                    iSyllabusItemType == c.ITEM_RIGHT_SIDEBAR ||				// OUT OF SYNC: ITEM_RIGHT_SIDEBAR
                    iSyllabusItemType == c.ITEM_DATABASE_VIEWER ||           // Arbitrary HTML: DATABASE_VIEWER
                    iSyllabusItemType == c.ITEM_LOGON_FORM ||           // Arbitrary HTML: LOGON_FORM
                    iSyllabusItemType == c.ITEM_LOGOUT_FORM ||           // Arbitrary HTML: LOGOUT_FORM
                    iSyllabusItemType == c.ITEM_SEARCH_FORM ||           // Arbitrary HTML: SEARCH_FORM
                    iSyllabusItemType == c.ITEM_ASSISTANT_CONTROL_PANEL ||			// IN SYNC: ITEM_CONTROL_PANEL
                    iSyllabusItemType == c.ITEM_INSTRUCTOR_CONTROL_PANEL ||			// IN SYNC: ITEM_CONTROL_PANEL
                    iSyllabusItemType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL ||				// IN SYNC: ITEM_CONTROL_PANEL
                    iSyllabusItemType == c.ITEM_ASSISTANT_MENU_BAR ||					// IN SYNC: ITEM_MENU_BAR
                    iSyllabusItemType == c.ITEM_INSTRUCTOR_MENU_BAR ||					// IN SYNC: ITEM_MENU_BAR
                    iSyllabusItemType == c.ITEM_ADMINISTRATOR_MENU_BAR ||					// IN SYNC: ITEM_MENU_BAR
                    (iSyllabusItemType >= 23 && iSyllabusItemType <= 34) || // Syllabi out of sync
                    (iSyllabusItemType >= 13 && iSyllabusItemType <= 20)	// General category: ItemType == TYPE_PICA_CATEGORY
                    )
                {

                    // This item exists outside the context of any category.  Therefore, its time is 0.  But it may have
                    // an associated calendar record.  We will actually grab the syllabus from the cache, and must therefore manually
                    // scan through it to locate the calendar date id.  Rather than scanning it via cache object calls, we'll
                    // materialize the relevent array lists separately.

                    if (iI < iNumberOfSyllabusItems)
                    {

                        // Reposition in the calendar record set, if we need to.  Record the appropriate time value for the
                        // record pointed to by the calendar record set.

                        iFirstSyllabusItemIndexInCategory = -1;

                        // Third branch, for items outside any category. The calendar lists are
                        // scanned forward from iCounter to the next entry of type 1. Example: with
                        // calendar types [3, 1, 2, 1], the first such run finds index 1 and leaves
                        // iCounter at 2, the second finds index 3 and leaves it at 4, and a third
                        // finds nothing, so its time is 0.
                        bReachedEndOfCalendarArrayList = false;

                        while (!bReachedEndOfCalendarArrayList)
                        {

                            // The end of the calendar lists stops the scan and leaves the index at
                            // -1.
                            if (iCounter == iNumberOfCalendarItems)
                            {
                                bReachedEndOfCalendarArrayList = true;
                            }
                            else
                            {
                                iCalendarItemType = (int)calendar_TypeArrayList[iCounter];

                                // Stop at the first type 1 calendar entry from the current
                                // position.
                                if (iCalendarItemType == 1)
                                {
                                    iFirstSyllabusItemIndexInCategory = iCounter;
                                    bReachedEndOfCalendarArrayList = true;
                                }

                                // The counter also steps past a matched entry, so the next run's
                                // scan starts after it and never reuses the same calendar time.
                                iCounter++;
                            }
                        }

                        if (iFirstSyllabusItemIndexInCategory > -1)
                        {
                            // Unboxing to long requires the cached time values to be boxed long;
                            // any other boxed type throws InvalidCastException.
                            lTime = (long)calendar_TimeArrayList[iFirstSyllabusItemIndexInCategory];
                        }
                        else
                        {
                            // No further type 1 calendar entry, so the run gets time 0.
                            lTime = 0;
                        }

                        // A type 2 opener is tested against code 2 with the run's time. iI is not
                        // advanced, so the run loop below begins on this same item.
                        if (iSyllabusItemType == 2)
                        {

                            if (IsIntInIntArrayList(2, typeOfEventsToSeekArrayList))
                            {
                                returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                returnTimeArrayList.Add((long)lTime);
                                returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);
                            }

                        }
                        else
                        {
                            sCalendarItemType = "";
                        }

                        // Record the item in the return argument lists.

                        bRecordFound = false;

                        // Marks the first step of the run. The type 2 test below depends on it.
                        bTrueShowsWeShouldRecord = true;

                        // Consumes the run, recording sought items with the run's time, until the
                        // end of the list, an item type outside the list below, or a type 2 after
                        // the first step.
                        while (!bRecordFound)
                        {

                            if (iI == iNumberOfSyllabusItems)
                            {
                                // ++++++ When we encounter the end of the array list...

                                bRecordFound = true;
                                bReachedEndOfArrayList = true;

                            }
                            else
                            {

                                iItemType = (int)syllabus_EventTypeArrayList[iI];

                                // Types 3 and 6 are part of this set, so headerless members
                                // continue a run here. 4, 7 and any code not listed end it and go
                                // back to the outer loop.
                                if (!(iItemType == 1 || iItemType == 2 || iItemType == 3 || iItemType == 5 || iItemType == 6 || iItemType == 8 || iItemType == 9 ||
                                    iItemType == c.ITEM_EMBEDDED_ASSIGNMENT || iItemType == c.ITEM_AJAX_GRADED_LAUNCH ||
                                    iItemType == 10 || iItemType == 11 || iItemType == 12 || iItemType == 13 || iItemType == 14 ||
                                    iItemType == 15 || iItemType == 16 || iItemType == 17 || iItemType == 18 || iItemType == 19 || iItemType == 20 ||
                                    iItemType == c.TYPE_MULTIMEDIA_WEBSITE || iItemType == c.ITEM_INCLUDE_FILE ||
                                    iItemType == 22 || iItemType == 23 || iItemType == 24 || iItemType == 25 || iItemType == c.ITEM_ASSISTANT_CONTROL_PANEL || iItemType == c.ITEM_INSTRUCTOR_CONTROL_PANEL || iItemType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL || iItemType == c.ITEM_ASSISTANT_MENU_BAR || iItemType == c.ITEM_INSTRUCTOR_MENU_BAR || iItemType == c.ITEM_ADMINISTRATOR_MENU_BAR ||
                                    iItemType == 26 || iItemType == 27 || iItemType == c.ITEM_LEFT_SIDEBAR || iItemType == c.ITEM_RIGHT_SIDEBAR ||
                                    iItemType == 28 || iItemType == 29 ||
                                    iItemType == c.ITEM_DATABASE_VIEWER ||
                                    iItemType == c.ITEM_LOGON_FORM ||
                                    iItemType == c.ITEM_LOGOUT_FORM ||
                                    iItemType == c.ITEM_SEARCH_FORM ||
                                    iItemType == 30 || iItemType == 31 ||
                                    iItemType == 32 || iItemType == 33 || iItemType == 34
                                ))
                                {

                                    // Stop recording items, because we have found an item that is not one of the
                                    // items that the caller wished to see, and does not include 'members'.

                                    bRecordFound = true;

                                }
                                else
                                {

                                    // Determine what type of information we ought to access to fill in the calendar
                                    // information on this event.

                                    if ((iItemType == 2) && (bTrueShowsWeShouldRecord == false))
                                    {

                                        // This item would only be recorded as a UI item.  The HTML instance
                                        // of the record has no 'children' (members), so the record
                                        // starts a new group and is not recorded here.

                                        bRecordFound = true;

                                    }
                                    else
                                    {

                                        // Types 1, 3 and 6 are tested against their own codes
                                        // here, unlike the category and subcategory branches,
                                        // which test members against 3 and 6.
                                        if ((iItemType == 1 && IsIntInIntArrayList(1, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 3 && IsIntInIntArrayList(3, typeOfEventsToSeekArrayList))
                                            || (iItemType == 6 && IsIntInIntArrayList(6, typeOfEventsToSeekArrayList)))
                                        {

                                            // ++++++ Add item to end of the event ID, type, and heading array lists.

                                            returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                            returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                            returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                            // Every item in one run carries the same lTime, found
                                            // once by the calendar scan before the loop.
                                            returnTimeArrayList.Add((long)lTime);
                                            returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                            returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                            returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                            returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                            returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                            returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                            returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                            returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                            returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                            returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);

                                        }
                                        else if (iItemType == 2 &&
                                            IsIntInIntArrayList(2, typeOfEventsToSeekArrayList) &&
                                            (bTrueShowsWeShouldRecord != false))
                                        {

                                            // ++++++ Add item to end of the event ID, type, and heading array lists.

                                            returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                            // A type 2 reaches this test only on the run's first
                                            // step, because a later type 2 ends the run before the
                                            // tests.
                                            returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                            returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                            returnTimeArrayList.Add((long)lTime);
                                            returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                            returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                            returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                            returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                            returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                            returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                            returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                            returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                            returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                            returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);

                                        }
                                        else if (((iItemType == 5 && IsIntInIntArrayList(
                                            5, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 8 && IsIntInIntArrayList(
                                            8, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 9 && IsIntInIntArrayList(
                                            9, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_EMBEDDED_ASSIGNMENT && IsIntInIntArrayList(c.ITEM_EMBEDDED_ASSIGNMENT, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_AJAX_GRADED_LAUNCH && IsIntInIntArrayList(c.ITEM_AJAX_GRADED_LAUNCH, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 22 && IsIntInIntArrayList(22, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 10 && IsIntInIntArrayList(10, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 11 && IsIntInIntArrayList(11, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 12 && IsIntInIntArrayList(12, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 13 && IsIntInIntArrayList(13, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 14 && IsIntInIntArrayList(14, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 15 && IsIntInIntArrayList(15, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 16 && IsIntInIntArrayList(16, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 17 && IsIntInIntArrayList(17, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 18 && IsIntInIntArrayList(18, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 19 && IsIntInIntArrayList(19, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 20 && IsIntInIntArrayList(20, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.TYPE_MULTIMEDIA_WEBSITE && IsIntInIntArrayList(c.TYPE_MULTIMEDIA_WEBSITE, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_INCLUDE_FILE && IsIntInIntArrayList(c.ITEM_INCLUDE_FILE, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 23 && IsIntInIntArrayList(23, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 24 && IsIntInIntArrayList(24, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_ASSISTANT_CONTROL_PANEL && IsIntInIntArrayList(c.ITEM_ASSISTANT_CONTROL_PANEL, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_INSTRUCTOR_CONTROL_PANEL && IsIntInIntArrayList(c.ITEM_INSTRUCTOR_CONTROL_PANEL, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL && IsIntInIntArrayList(c.ITEM_ADMINISTRATOR_CONTROL_PANEL, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 25 && IsIntInIntArrayList(25, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_ASSISTANT_MENU_BAR && IsIntInIntArrayList(c.ITEM_ASSISTANT_MENU_BAR, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_INSTRUCTOR_MENU_BAR && IsIntInIntArrayList(c.ITEM_INSTRUCTOR_MENU_BAR, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_ADMINISTRATOR_MENU_BAR && IsIntInIntArrayList(c.ITEM_ADMINISTRATOR_MENU_BAR, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 26 && IsIntInIntArrayList(26, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 27 && IsIntInIntArrayList(27, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_LEFT_SIDEBAR && IsIntInIntArrayList(c.ITEM_LEFT_SIDEBAR, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_RIGHT_SIDEBAR && IsIntInIntArrayList(c.ITEM_RIGHT_SIDEBAR, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_LOGON_FORM && IsIntInIntArrayList(c.ITEM_LOGON_FORM, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_LOGOUT_FORM && IsIntInIntArrayList(c.ITEM_LOGOUT_FORM, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 28 && IsIntInIntArrayList(28, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 29 && IsIntInIntArrayList(29, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 30 && IsIntInIntArrayList(30, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 31 && IsIntInIntArrayList(31, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 32 && IsIntInIntArrayList(32, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 33 && IsIntInIntArrayList(33, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == 34 && IsIntInIntArrayList(34, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_DATABASE_VIEWER && IsIntInIntArrayList(c.ITEM_DATABASE_VIEWER, typeOfEventsToSeekArrayList)) ||
                                            (iItemType == c.ITEM_SEARCH_FORM && IsIntInIntArrayList(c.ITEM_SEARCH_FORM, typeOfEventsToSeekArrayList))


                                            ))
                                        {

                                            // Every remaining type that keeps a run going is
                                            // recorded when its own code is in the seek list; no
                                            // item matches more than one of these tests.
                                            returnEventIDArrayList.Add(syllabus_EventEventIDArrayList[iI]);
                                            returnTypeArrayList.Add(syllabus_EventTypeArrayList[iI]);
                                            returnHeadingArrayList.Add(syllabus_EventHeadingArrayList[iI]);
                                            returnTimeArrayList.Add((long)lTime);
                                            returnTrackingArrayList.Add(syllabus_TrackingArrayList[iI]);
                                            returnWeightArrayList.Add(syllabus_WeightArrayList[iI]);
                                            returnDeadlineArrayList.Add(syllabus_DeadlineArrayList[iI]);
                                            returnColumnsArrayList.Add(syllabus_ColumnsArrayList[iI]);
                                            returnFormattingArrayList.Add(syllabus_FormattingArrayList[iI]);
                                            returnGalleryArrayList.Add(syllabus_GalleryArrayList[iI]);
                                            returnTextArrayList.Add(syllabus_TextArrayList[iI]);
                                            returnIndexingArrayList.Add(syllabus_IndexingArrayList[iI]);
                                            returnIndexLabelArrayList.Add(syllabus_IndexLabelArrayList[iI]);
                                            returnIndexIconArrayList.Add(syllabus_IndexIconArrayList[iI]);

                                        }

                                        // iI advances whether or not the item was recorded, so an
                                        // unsought item stays inside the run.
                                        iI++;

                                        // After the first step, a type 2 item starts a new run
                                        // instead of joining this one.
                                        bTrueShowsWeShouldRecord = false;

                                    }

                                }

                            }

                        }

                    }

                }

            }

            // The outcome is carried only by what was appended to the caller's lists.
            return true;

        }

        /// <summary>
        /// Writes one entry made of an icon, optionally wrapped in a link, followed by text. The
        /// layout is a pair of classed divs or a table row with two cells, as
        /// setLayoutViaStyleSheet decides. sBGColor is passed only in the table layout.
        /// </summary>
        public void appendSyllabusIconTextTableRow(Hashtable userHash, ArrayList responseBodyArrayList, string sSerfWebDirectory, string sIcon, string sIconLink, string sAltTextKey, string sText, string sBGColor)
        {
            // Chooses the layout for this whole entry. Each open below is matched by the close for
            // the same layout, so the choice must not change between the two.
            bool bLayoutViaStyleSheet = setLayoutViaStyleSheet(userHash, responseBodyArrayList);


            if (bLayoutViaStyleSheet)
            {
                // Outer entry div, then the icon div; both are closed in reverse order at the end.
                BeginHtmlDivAsClass("appendix_entry", responseBodyArrayList);
                BeginHtmlDivAsClass("appendix_icon", responseBodyArrayList);
            }
            else
            {
                BeginHtmlTableRow(responseBodyArrayList);
                // The width value carries its own quote characters because it is passed through as
                // the attribute text.
                BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"10%\"", sBGColor);
            }


            // Builds the icon markup as one string, so it is written with a single call below.
            string sTextToAppend = "";
            if (sIconLink != null)
            {
                // With a null sIconLink no anchor is opened, and the matching closing tag below is
                // skipped too.
                sTextToAppend = sTextToAppend + "<a href=\"" + sIconLink + "\">";
            }

            sTextToAppend += "<img src=\"";

            if (sIcon != null && !sIcon.StartsWith("http"))
            {
                sTextToAppend += sSerfWebDirectory;
            }

            // A null sIcon passes the prefix test and concatenates as an empty string, giving an
            // empty src after the directory.
            sTextToAppend = sTextToAppend + sIcon + "\" border=0";
            // The alt text is added while the img tag is still open, before the closing bracket,
            // so it can become one more attribute of the tag.
            sTextToAppend = AppendAltTextTag(sTextToAppend, sAltTextKey, userHash);
            sTextToAppend += ">";

            if (sIconLink != null)
            {
                sTextToAppend += "</a>";
            }

            // Writes the finished icon markup into the first cell or div.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTextToAppend, false, responseBodyArrayList);

            // Closes the icon container and opens the text container of the same layout.
            if (bLayoutViaStyleSheet)
            {
                ConcludeHtmlDiv("appendix_icon", responseBodyArrayList);
                BeginHtmlDivAsClass("appendix_text", responseBodyArrayList);
            }
            else
            {
                ConcludeHtmlTableCell(responseBodyArrayList);
               // The second cell has no width value and the same background colour as the first.
               BeginHtmlTableCell(responseBodyArrayList, 2, 0, "", sBGColor);
            }
          
            // The text goes in as given, after the icon markup.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);

            // Closes inner before outer, in reverse of the opening order.
            if (bLayoutViaStyleSheet)
            {
                ConcludeHtmlDiv("appendix_text", responseBodyArrayList);
                ConcludeHtmlDiv("appendix_entry", responseBodyArrayList);
            }
            else
            {
                ConcludeHtmlTableCell(responseBodyArrayList);
                ConcludeHtmlTableRow(responseBodyArrayList);
            }
        }

        /// <summary>
        /// Writes an entry with an icon, text and a second icon at the right, each in its own
        /// classed div inside one outer div. It always uses the div layout and does not call
        /// setLayoutViaStyleSheet. Both icons follow the same link, path-prefix and alt-text rules
        /// as the table-row method.
        /// </summary>
        public void appendSyllabusIconTextWithRightJustifiedButton(Hashtable userHash, ArrayList responseBodyArrayList, string sSerfWebDirectory, string sIcon, string sIconLink, string sAltTextKey, string sText, string sRightIcon, string sRightIconLink, string sRightAltTextKey, string sBGColor)
        {
            // For CSS environments

            BeginHtmlDivAsClass("appendix_entry_with_button", responseBodyArrayList);
            // The icon, text and button divs are opened and closed one after another inside the
            // outer div, so at most two divs are open at once.
            BeginHtmlDivAsClass("appendix_icon", responseBodyArrayList);

            // Left icon markup: an optional anchor, then the img with its src and alt attributes.
            string sTextToAppend = "";
            if (sIconLink != null)
            {
                sTextToAppend = sTextToAppend + "<a href=\"" + sIconLink + "\">";
            }

            sTextToAppend += "<img src=\"";

            if (sIcon != null && !sIcon.StartsWith("http"))
            {
                sTextToAppend += sSerfWebDirectory;
            }

            // A null sIcon concatenates as an empty string after the directory.
            sTextToAppend = sTextToAppend + sIcon + "\" border=0";
            sTextToAppend = AppendAltTextTag(sTextToAppend, sAltTextKey, userHash);
            sTextToAppend += ">";

            if (sIconLink != null)
            {
                sTextToAppend += "</a>";
            }

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTextToAppend, false, responseBodyArrayList);

            // The icon div is closed before the text div opens, so the two are siblings.
            ConcludeHtmlDiv("appendix_icon", responseBodyArrayList);
            BeginHtmlDivAsClass("appendix_text", responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);
            ConcludeHtmlDiv("appendix_text", responseBodyArrayList);
            // The button div holds the right-hand icon.
            BeginHtmlDivAsClass("appendix_button", responseBodyArrayList);

            // The buffer is reset so the right icon's markup does not repeat the left icon's.
            sTextToAppend = "";

            if (sRightIconLink != null)
            {
                sTextToAppend = sTextToAppend + "<a href=\"" + sRightIconLink + "\">";
            }

            sTextToAppend += "<img src=\"";

            // Same prefix rule: relative paths get sSerfWebDirectory, and values beginning with
            // "http" are left as they are.
            if (sRightIcon != null && !sRightIcon.StartsWith("http"))
            {
                sTextToAppend += sSerfWebDirectory;
            }

            // The right icon takes its alt text from its own key, sRightAltTextKey.
            sTextToAppend = sTextToAppend + sRightIcon + "\" border=0";
            sTextToAppend = AppendAltTextTag(sTextToAppend, sRightAltTextKey, userHash);
            sTextToAppend += ">";

            if (sRightIconLink != null)
            {
                sTextToAppend += "</a>";
            }

            // Writes the right icon markup and closes the button div.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sTextToAppend, false, responseBodyArrayList);
            ConcludeHtmlDiv("appendix_button", responseBodyArrayList);

            // The classed break is emitted after all three inner divs and before the outer div
            // closes.
            AppendHtmlBreakWithClass("clearFloat", responseBodyArrayList);
            ConcludeHtmlDiv("appendix_entry_with_button", responseBodyArrayList);
        }

	}
}
