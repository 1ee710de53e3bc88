/*
 * Routes the syllabus editor, the syllabus views, the system's syllabi and calendars, a course's
 * calendar dates and the personal calendar to one Syllabus or Calendars object, using one if/else
 * chain of exact and prefix tests where the first match wins. The tests are case-sensitive, so a
 * capitalized link such as "InsertEvent12" and the lower-case command its form posts,
 * "insertEventTitle", never reach the same branch. The view commands all call viewSyllabus with a
 * first argument of 1 to 4; the two Edit indexes differ from their plain forms only in a true
 * fourth argument. After dispatch, the views that show the syllabus get the options appended.
 */
using System;
using System.Collections;

namespace Serf
{
	//<summary>
	//The syllabus area's commands: editing a syllabus and its events, viewing it, syllabi and
	//calendars of the system, a course's calendar dates and the personal calendar (classes
	//Syllabus and Calendars). Commands that carry an ID carry it right after their name.
	//</summary>
	public partial class Utility
	{
		/// <summary>
		/// Implements the partial method; the ref flag is the only result, true when a branch here
		/// took the command and wrote to responseBodyArrayList, false when the caller must look
		/// elsewhere.
		/// </summary>
		partial void DispatchSyllabusCommands(String sCommand, Hashtable userHash, ArrayList responseBodyArrayList, ref bool bHandled)
		{
			// Built on every call, even when the command belongs to Calendars or to nothing here,
			// so each request starts with a fresh object and shares nothing with earlier ones
			// through it.
			Syllabus syllabus = new Syllabus();
			// Built alongside the Syllabus object on every call for the same reason; which of the
			// two is used depends only on the branch that matches.
			Calendars calendars = new Calendars();
			// Set first so that each branch needs no assignment; the closing else clears it. The
			// check after the chain depends on this: the options are appended only when bHandled
			// is true, so an unmatched "FooIndex" gets none even though it ends in "Index". Among
			// the handled commands, those ending in "Index" are the four index views, and the
			// "Event" prefix repeats the viewEvent test, so the options follow exactly the
			// branches that call viewSyllabus, viewEvent, viewPreamble, doneEvent or undoEvent.
			bHandled = true;
			// the syllabus editor and its events
			if (sCommand.StartsWith("EditSyllabus")) syllabus.editSyllabus(0, userHash, responseBodyArrayList); // EditSyllabus, EditSyllabus:<line>
			else if (sCommand.StartsWith("InsertEvent")) syllabus.displayInsertEventForm(userHash, responseBodyArrayList); // InsertEvent<EventID>, posts createEvent
			else if (sCommand == "createEvent") syllabus.displayCreateEventForm(userHash, responseBodyArrayList); // posts Category, EventID
			else if (sCommand == "insertEventTitle") syllabus.insertEventTitle(userHash, responseBodyArrayList);
			else if (sCommand == "insertEventItem") syllabus.insertEventItem(userHash, responseBodyArrayList);
			else if (sCommand == "insertEventAssignment") syllabus.insertEventAssignment(userHash, responseBodyArrayList);
			else if (sCommand == "insertEventMultimedia") syllabus.insertEventMultimedia(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditEvent")) syllabus.displayEditEventForm(userHash, responseBodyArrayList); // EditEvent<EventID>, posts editEventTitle, editEventItem, editEventAssignment or editEventMultimedia
			else if (sCommand == "editEventTitle") syllabus.editEventTitle(userHash, responseBodyArrayList);
			else if (sCommand == "editEventItem") syllabus.editEventItem(userHash, responseBodyArrayList);
			else if (sCommand == "editEventAssignment") syllabus.editEventAssignment(userHash, responseBodyArrayList);
			else if (sCommand == "editEventMultimedia") syllabus.editEventMultimedia(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("MoveEvent")) syllabus.displayMoveEventForm(userHash, responseBodyArrayList); // MoveEvent<EventID>, posts moveEvent
			else if (sCommand == "moveEvent") syllabus.moveEvent(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteEvent")) syllabus.deleteEvent(userHash, responseBodyArrayList); // DeleteEvent<EventID>
			else if (sCommand.StartsWith("CopyEvent")) syllabus.displayCopyEventForm(userHash, responseBodyArrayList); // CopyEvent<EventID>, posts copyEvent
			else if (sCommand == "copyEvent") syllabus.copyEvent(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("PasteEvent")) syllabus.pasteEvent(userHash, responseBodyArrayList); // PasteEvent<EventID>
			else if (sCommand == "AuthorModuleMenu") syllabus.displayAuthorModuleMenu(userHash, responseBodyArrayList); // posts editModule
			// viewing the syllabus
			else if (sCommand == "ViewSyllabus" || sCommand == "ListSyllabus") syllabus.viewSyllabus(1, 0, null, false, false, false, false, userHash, responseBodyArrayList); // the complete syllabus
			else if (sCommand == "CurrentClass") syllabus.viewSyllabus(2, 0, null, false, false, false, false, userHash, responseBodyArrayList);
			else if (sCommand == "BriefIndex") syllabus.viewSyllabus(3, 0, null, false, false, false, false, userHash, responseBodyArrayList);
			else if (sCommand == "DetailedIndex") syllabus.viewSyllabus(4, 0, null, false, false, false, false, userHash, responseBodyArrayList);
			else if (sCommand == "BriefEditIndex") syllabus.viewSyllabus(3, 0, null, true, false, false, false, userHash, responseBodyArrayList);
			else if (sCommand == "DetailedEditIndex") syllabus.viewSyllabus(4, 0, null, true, false, false, false, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DoneEvent")) syllabus.doneEvent(userHash, responseBodyArrayList); // DoneEvent<EventID>:<line>, from the syllabus's tracking links
			else if (sCommand.StartsWith("UndoEvent")) syllabus.undoEvent(userHash, responseBodyArrayList); // UndoEvent<EventID>:<line>
			else if (sCommand.StartsWith("Event")) syllabus.viewEvent(userHash, responseBodyArrayList); // Event<position>, EventID<EventID>
			else if (sCommand == "Preamble") syllabus.viewPreamble(userHash, responseBodyArrayList);
			else if (sCommand == "SearchSyllabus") syllabus.displaySearchSyllabusForm(userHash, responseBodyArrayList); // posts searchSyllabus
			else if (sCommand == "searchSyllabus") syllabus.searchSyllabus(userHash, responseBodyArrayList);
			// the system's syllabi
			else if (sCommand == "ListSyllabi") syllabus.listSyllabi(userHash, responseBodyArrayList);
			else if (sCommand == "CreateSyllabus") syllabus.displayCreateSyllabusForm(userHash, responseBodyArrayList); // posts createSyllabus
			else if (sCommand == "createSyllabus") syllabus.createSyllabus(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteSyllabus") syllabus.displayDeleteSyllabusForm(userHash, responseBodyArrayList); // posts deleteSyllabus
			else if (sCommand == "deleteSyllabus") syllabus.deleteSyllabus(userHash, responseBodyArrayList);
			else if (sCommand == "ReloadSyllabi") syllabus.reloadSyllabi(userHash, responseBodyArrayList);
			// the system's calendars
			else if (sCommand == "ListCalendars") calendars.listCalendars(userHash, responseBodyArrayList);
			else if (sCommand == "ListCalendar") calendars.listCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "CreateCalendar") calendars.displayCreateCalendarForm(userHash, responseBodyArrayList); // posts createCalendar
			else if (sCommand == "createCalendar") calendars.createCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteCalendar") calendars.displayDeleteCalendarForm(userHash, responseBodyArrayList); // posts deleteCalendar
			else if (sCommand == "deleteCalendar") calendars.deleteCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "ReconfigureCalendar") calendars.displayReconfigureCalendarForm(userHash, responseBodyArrayList); // posts reconfigureSpecificCalendar
			else if (sCommand == "reconfigureSpecificCalendar") calendars.displayReconfigureSpecificCalendarForm(userHash, responseBodyArrayList); // posts reconfigureCalendar
			else if (sCommand == "reconfigureCalendar") calendars.reconfigureCalendar(userHash, responseBodyArrayList);
			else if (sCommand == "CalendarShifter") calendars.displayCalendarShifterForm("", userHash, responseBodyArrayList); // posts calendarShifter
			else if (sCommand == "calendarShifter") calendars.calendarShifter(userHash, responseBodyArrayList);
			// a course's calendar: class dates and dates without class
			else if (sCommand == "EditCalendar") calendars.editCalendar(0, userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("InsertDate")) calendars.displayInsertDateForm(userHash, responseBodyArrayList); // InsertDate<DateID>, posts createDate
			else if (sCommand == "createDate") calendars.displayCreateDateForm(userHash, responseBodyArrayList); // posts insertDateClass or insertDateNonClass
			else if (sCommand == "insertDateClass") calendars.insertDateClass(userHash, responseBodyArrayList);
			else if (sCommand == "insertDateNonClass") calendars.insertDateNonClass(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditDate")) calendars.displayEditDateForm(userHash, responseBodyArrayList); // EditDate<DateID>, posts editDateClass or editDateNonClass
			else if (sCommand == "editDateClass") calendars.editDateClass(userHash, responseBodyArrayList);
			else if (sCommand == "editDateNonClass") calendars.editDateNonClass(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeleteDate")) calendars.deleteDate(userHash, responseBodyArrayList); // DeleteDate<DateID>
			else if (sCommand == "JumpstartDate") calendars.displayJumpstartDateForm(userHash, responseBodyArrayList); // posts jumpstartClassDates
			else if (sCommand == "jumpstartClassDates") calendars.jumpstartClassDates(userHash, responseBodyArrayList);
			// the personal calendar
			else if (sCommand.StartsWith("DailyCalendar")) calendars.displayDailyCalendar(userHash, responseBodyArrayList); // DailyCalendar[<time>[:<view mode>]]
			else if (sCommand.StartsWith("WeeklyCalendar")) calendars.displayWeeklyCalendar(userHash, responseBodyArrayList); // WeeklyCalendar[<time>]
			else if (sCommand.StartsWith("MonthlyCalendar")) calendars.displayMonthlyCalendar(userHash, responseBodyArrayList); // MonthlyCalendar[<time>]
			else if (sCommand == "AddToPersonalCalendar") calendars.displayAddToPersonalCalendarForm(userHash, responseBodyArrayList); // posts insertPersonalDate
			else if (sCommand == "insertPersonalDate") calendars.insertPersonalDate(userHash, responseBodyArrayList);
			else if (sCommand == "DeleteFromPersonalCalendar") calendars.displayDeleteFromPersonalCalendarForm(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("DeletePersonalDate")) calendars.deletePersonalDate(userHash, responseBodyArrayList); // DeletePersonalDate<DateID>
			else if (sCommand == "EditPersonalCalendar") calendars.displayEditPersonalCalendarForm(userHash, responseBodyArrayList);
			else if (sCommand.StartsWith("EditPersonalDate")) calendars.displayEditPersonalDateForm(userHash, responseBodyArrayList); // EditPersonalDate<DateID>
			else bHandled = false;
			// the syllabus views leave the options to their callers, as the other callers of viewSyllabus add them
			if (bHandled && (sCommand == "ViewSyllabus" || sCommand == "ListSyllabus" || sCommand == "CurrentClass" || sCommand.EndsWith("Index") || sCommand.StartsWith("Event")
				|| sCommand == "Preamble" || sCommand.StartsWith("DoneEvent") || sCommand.StartsWith("UndoEvent")))
				AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
	}
}
