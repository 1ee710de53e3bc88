/*
 * Finds scheduling data for a syllabus in per-syllabus and per-calendar ArrayLists kept in the
 * ASP.NET Cache. When those lists are absent, they are loaded through loadSyllabusIntoCache and
 * loadCalendarIntoCache. Cache keys join the syllabus or calendar ID with a list name, and lists
 * under one ID are indexed in parallel. getDateEventIsScheduled pairs events with calendar slots
 * in order, and RecordFirstEventInUserHash stores the first displayed event in the per-user hash.
 */
using System.Collections;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Web;

namespace Serf
{
	/// <summary>
	/// Summary description for Syllabus
	/// </summary>
	public partial class Syllabus : Utility
	{
		/// <summary>
		/// Returns the calendar time for event iEventID, or -1. Events are walked in list order,
		/// and each event of type 2 claims the next calendar slot whose type is 1. When the sought
		/// event is reached, the time of the last slot claimed so far is returned. Example: with
		/// EventType [1, 2, 2] and CalendarType [0, 1, 1], offset 1 claims slot 1 and offset 2
		/// claims slot 2, so the event at offset 2 gets CalendarTimeAL[2] and the event at offset 0
		/// gets -1.
		/// </summary>
		public long getDateEventIsScheduled (int iEventID,
											 int intSyllabusID,
											 int intCalendarID,
											 Hashtable userHash,
											 ArrayList responseBodyArrayList)
		{
			HttpContext context = (HttpContext) userHash[ "HttpContext" ];
			long date = -1;

			ArrayList EventEventIDAL = null;
			// Only the event ID list is checked; the other syllabus lists read below are expected
			// to come from the same load.
			if (context.Cache[ "Syllabus" + intSyllabusID + "EventEventIDArrayList" ] != null) {
				EventEventIDAL = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "EventEventIDArrayList" ];
			} else {
				loadSyllabusIntoCache (true,
									   intSyllabusID,
									   userHash,
									   responseBodyArrayList);
				EventEventIDAL = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "EventEventIDArrayList" ];
			}

			ArrayList EventTypeAL    = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "EventTypeArrayList" ];
			ArrayList EventHeadingAL = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "EventHeadingArrayList" ];
			ArrayList TrackingAL     = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "TrackingArrayList" ];
			ArrayList WeightAL       = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "WeightArrayList" ];
			ArrayList DeadlineAL     = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "DeadlineArrayList" ];
			ArrayList TextAL         = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "TextArrayList" ];
			ArrayList ColumnsAL      = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "ColumnsArrayList" ];
			ArrayList FormattingAL   = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "FormattingArrayList" ];
			ArrayList GalleryAL      = ( ArrayList ) context.Cache[ "Syllabus" + intSyllabusID + "GalleryArrayList" ];

			ArrayList CalendarTimeAL    = null;
			ArrayList CalendarDateIDAL  = null;
			ArrayList CalendarTypeAL    = null;
			ArrayList CalendarTitleAL   = null;
			ArrayList CalendarColumnsAL = null;
			ArrayList CalendarFormattingAL = null;
			ArrayList CalendarTextAL    = null;
			int iCalendarSizeCount = 0;
			// The calendar is reloaded if any one of its seven lists is missing, so the lists read
			// next come from a complete load.
			if ( context.Cache[ "Calendar" + intCalendarID + "CalendarTimeArrayList" ] == null              ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarDateIDArrayList" ] == null            ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarTypeArrayList" ] == null              ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarTitleArrayList" ] == null             ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarColumnsArrayList" ] == null           ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarFormattingArrayList" ] == null        ||
				 context.Cache[ "Calendar" + intCalendarID + "CalendarTextArrayList" ] == null              ) {
				loadCalendarIntoCache (true, intCalendarID, userHash, responseBodyArrayList);
			}
			CalendarTimeAL    = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarTimeArrayList" ];
			CalendarDateIDAL  = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarDateIDArrayList" ];
			CalendarTypeAL    = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarTypeArrayList" ];
			CalendarTitleAL   = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarTitleArrayList" ];
			CalendarColumnsAL = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarColumnsArrayList" ];
			CalendarFormattingAL = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarFormattingArrayList" ];
			CalendarTextAL    = ( ArrayList ) context.Cache[ "Calendar" + intCalendarID + "CalendarTextArrayList" ];
			iCalendarSizeCount = CalendarTimeAL.Count;

			int iEventOuterLoopCount = EventEventIDAL.Count;
			bool bEventEventIDFoundInLoop = false;
			int iEventOuterOffset = -1;
			int iCalendarInnerOffset = -1;
			while (!bEventEventIDFoundInLoop) {
				iEventOuterOffset++;
				// Running past the last event means iEventID is not in this syllabus.
				if (iEventOuterOffset >= iEventOuterLoopCount) {
					return -1;
				}
				int eventType = ( int ) EventTypeAL[ iEventOuterOffset ];

				if (eventType == 2) {
					bool bItemFoundInCalendar = false;
					while (!bItemFoundInCalendar) {
						iCalendarInnerOffset++;
						// If the type-1 slots run out before the sought event is reached, -1 is
						// returned even though the event exists.
						if (iCalendarInnerOffset >= iCalendarSizeCount) {
							return -1;
						}
						int calendarType = ( int ) CalendarTypeAL[ iCalendarInnerOffset ];
						if (calendarType != 1) {
							// Go on
						} else {
							// Found a 1 in CalendarType; its time is in
							// the same slot of CalendarTimeAL.
							bItemFoundInCalendar = true;
						}
					}
				}

				int EventEventID = ( int ) EventEventIDAL[ iEventOuterOffset ];
				// The first event with a matching ID ends the search; a matching type-2 event has
				// already claimed its own slot above.
				if (EventEventID == iEventID) {
					// Found the right EventEventID.

					// Take the time from the calendar slot reached so far.
					if (iCalendarInnerOffset == -1) {
						date = -1;
					} else {
						date = ( long ) CalendarTimeAL[ iCalendarInnerOffset ];
					}

					// End the loop.
					bEventEventIDFoundInLoop = true;
				}
			}

			return date;
		}

		/// <summary>
		/// Record the item's ID number in the hash as the first event displayed.
		/// </summary>
		public int RecordFirstEventInUserHash (int iFirstEventActuallyDisplayed, Hashtable userHash)
		{
			// Any existing entry is removed first, because Hashtable.Add throws on a duplicate
			// key. The ID is returned unchanged so the call can be used inline.
			if (userHash.ContainsKey ("FirstEventDisplayed")) { userHash.Remove ("FirstEventDisplayed"); }
			userHash.Add ("FirstEventDisplayed", iFirstEventActuallyDisplayed);
			return iFirstEventActuallyDisplayed;
		}
	} // Syllabus class
} // Serf namespace
