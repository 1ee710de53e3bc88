using System;
using System.Collections;
using System.Web;

namespace Serf
{
	//<summary>
	//The syllabus as its readers see it, in the modes its callers ask for:
	//1 all of it, 2 from the current class (the last class whose date has come), 5 from a line (counted from 0), 6 its preamble, 7 the events a search finds
	//(alSearch: Category, Keyword, And1-3, Not1-3), 3 its brief index and 4 its detailed index
	//(bIndexLinksToEditor: the index leads to the syllabus editor), 9 the rows of the indexing
	//utility (bIndexingRows) or of the type indexing wizard (bTypeIndexingRows).
	//</summary>
	public partial class Syllabus : Utility
	{
		//<summary>the style's alternate text key of an event type's icon; the icon's key is the same without "AltText"</summary>
		public string getAltTextKeyOfSyllabusType(int iType)
		{
			// Each listed type returns at once; types 4 and 7 share the generic title key.
			switch (iType)
			{
				case 1: return "ClassItemIconAltText";
				case 2: return "ClassTitleIconAltText";
				case 4: case 7: return "GenericTitleIconAltText";
				case 5: return "WebfolioIconAltText";
				case 8: return "ObservationalIconAltText";
				case 9: return "WebqueryIconAltText";
				case 22: return "FileIconAltText";
				case 10: return "GraphicIconAltText";
				case 11: return "MovieIconAltText";
				case 12: return "SoundIconAltText";
				case 13: return "TrueFalseIconAltText";
				case 14: return "MultipleChoiceIconAltText";
				case 15: return "FillInIconAltText";
				case 16: return "ShortAnswerIconAltText";
				case 17: return "SliderIconAltText";
				case 18: return "ExpositoryIconAltText";
				case 19: return "ExamIconAltText";
				case 20: return "StrandIconAltText";
				case 23: return "ImageMapIconAltText";
				case 28: return "SurveyIconAltText";
				case 29: return "DiagnosticIconAltText";
				case 30: return "CustomTableIconAltText";
				case 31: return "ExternallyScoredObjectIconAltText";
				case 32: return "UngradedExternalProcessIconAltText";
				case 33: return "TicketOfficeIconAltText";
			}
			// These constant types are tested only after the switch, so a constant equal to a
			// number listed above never reaches its test here.
			if (iType == c.TYPE_MULTIMEDIA_WEBSITE) return "WebSiteIconAltText";
			if (iType == c.ITEM_INCLUDE_FILE) return "IncludeFileIconAltText";
			if (iType == c.ITEM_DATABASE_VIEWER) return "DatabaseViewerIconAltText";
			if (iType == c.ITEM_SEARCH_FORM) return "SearchFormIconAltText";
			if (iType == c.ITEM_LOGON_FORM) return "LogonFormIconAltText";
			if (iType == c.ITEM_LOGOUT_FORM) return "LogoutFormIconAltText";
			// Any other type falls back to the generic item key, so callers always get a key
			// ending in "AltText" to strip.
			return "GenericItemIconAltText";
		}

		//<summary>whether an event type changes the page around the syllabus (panels, menu bars, banners, trailers, sidebars) rather than showing in it</summary>
		private bool isPagePartSyllabusType(int iType)
		{
			// Types 24 to 27 are listed by number, the rest by constant.
			return iType == 24 || iType == 25 || iType == 26 || iType == 27
				|| iType == c.ITEM_ASSISTANT_CONTROL_PANEL || iType == c.ITEM_INSTRUCTOR_CONTROL_PANEL || iType == c.ITEM_ADMINISTRATOR_CONTROL_PANEL
				|| iType == c.ITEM_ASSISTANT_MENU_BAR || iType == c.ITEM_INSTRUCTOR_MENU_BAR || iType == c.ITEM_ADMINISTRATOR_MENU_BAR
				|| iType == c.ITEM_LEFT_SIDEBAR || iType == c.ITEM_RIGHT_SIDEBAR;
		}

		/// <summary>
		/// Reads the syllabus, calendar, course and user ids from userHash. It then takes one of
		/// three paths: mode 9 writes wizard rows, modes 3 and 4 write an index table, and every
		/// other mode writes a page of lines. All output is appended to responseBodyArrayList.
		/// </summary>
		public void viewSyllabus(int iMode, int iPosition, ArrayList alSearch, bool bIndexLinksToEditor, bool bUnused,
			bool bIndexingRows, bool bTypeIndexingRows, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpContext context = (HttpContext)userHash["HttpContext"];
			int nSyllabus = (int)userHash["Syllabus"];
			// A zero syllabus id means none is connected, so only the error is written.
			if (nSyllabus == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int nCalendar = (int)userHash["Calendar"];
			int nCourse = (int)userHash["Course"];
			int nUserID = (int)userHash["ID"];
			int nUserLevel = (int)userHash["Level"];
			string sSerfWebDirectoryURL = c.sSerfWebDirectoryURL;

			// The event list's key is the test for whether this syllabus is cached at all. When it
			// is missing, the whole syllabus is loaded before any of the lists below are read.
			if (context.Cache["Syllabus" + nSyllabus + "EventEventIDArrayList"] == null)
				loadSyllabusIntoCache(true, nSyllabus, userHash, responseBodyArrayList);
			// These lists are read as parallel lists: the same index i gives one line's id, type,
			// heading, tracking, weight, deadline, text, formatting and index settings.
			ArrayList eventIDs = (ArrayList)context.Cache["Syllabus" + nSyllabus + "EventEventIDArrayList"];
			ArrayList types = (ArrayList)context.Cache["Syllabus" + nSyllabus + "EventTypeArrayList"];
			ArrayList headings = (ArrayList)context.Cache["Syllabus" + nSyllabus + "EventHeadingArrayList"];
			ArrayList trackings = (ArrayList)context.Cache["Syllabus" + nSyllabus + "TrackingArrayList"];
			ArrayList weights = (ArrayList)context.Cache["Syllabus" + nSyllabus + "WeightArrayList"];
			ArrayList deadlines = (ArrayList)context.Cache["Syllabus" + nSyllabus + "DeadlineArrayList"];
			ArrayList texts = (ArrayList)context.Cache["Syllabus" + nSyllabus + "TextArrayList"];
			ArrayList formattings = (ArrayList)context.Cache["Syllabus" + nSyllabus + "FormattingArrayList"];
			ArrayList indexings = (ArrayList)context.Cache["Syllabus" + nSyllabus + "IndexingArrayList"];
			ArrayList indexLabels = (ArrayList)context.Cache["Syllabus" + nSyllabus + "IndexLabelArrayList"];
			ArrayList indexIcons = (ArrayList)context.Cache["Syllabus" + nSyllabus + "IndexIconArrayList"];
			// If loading left no event list in the cache, nothing more is written.
			if (eventIDs == null) return;
			int nEvents = eventIDs.Count;

			// the class dates: the calendar's class days (type 1), in order, one to each class title
			if (context.Cache["Calendar" + nCalendar + "CalendarTypeArrayList"] == null)
				loadCalendarIntoCache(true, nCalendar, userHash, responseBodyArrayList);
			ArrayList calendarTypes = (ArrayList)context.Cache["Calendar" + nCalendar + "CalendarTypeArrayList"];
			ArrayList calendarTimes = (ArrayList)context.Cache["Calendar" + nCalendar + "CalendarTimeArrayList"];
			ArrayList classDates = new ArrayList();
			// Only calendar entries of type 1 are kept, in calendar order. The n-th class title on
			// the syllabus takes classDates[n-1], so a class with no matching entry gets no date.
			if (calendarTypes != null && calendarTimes != null)
				for (int k = 0; k < calendarTypes.Count; k++)
					if ((int)calendarTypes[k] == 1) classDates.Add((long)calendarTimes[k]);
			// Both index and page read this as follows: empty or missing means "Class", the
			// literal "null" means no word, and anything else replaces "Class".
			string sClassTermSub = (string)userHash["ClassTermSub"];

			// the rows of the indexing utility and of the type indexing wizard
			if (iMode == 9)
			{
				// This is shared by every type-wizard row call in the loop, so each call can see
				// the types already handled.
				ArrayList alTypesOnSyllabus = new ArrayList();
				for (int i = 0; i < nEvents; i++)
				{
					int nType = (int)types[i];
					string sAltTextKey = getAltTextKeyOfSyllabusType(nType);
					// Removing the 7 characters of "AltText" gives the icon's key, e.g.
					// "ExamIconAltText" becomes "ExamIcon", whose value in userHash is the icon.
					string sIcon = (string)userHash[sAltTextKey.Substring(0, sAltTextKey.Length - 7)];
					string sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EventID" + eventIDs[i] + "\">" + (string)headings[i] + "</a>";
					if (bTypeIndexingRows)
						appendRowForTypeIndexWizard(alTypesOnSyllabus, (int)eventIDs[i], sText, (int)indexings[i], (string)indexLabels[i],
							sIcon, sAltTextKey, (string)indexIcons[i], userHash, responseBodyArrayList);
					else
						appendRowForIndexWizard((int)eventIDs[i], sText, (int)indexings[i], (string)indexLabels[i],
							sIcon, sAltTextKey, (string)indexIcons[i], userHash, responseBodyArrayList);
				}
				// Wizard rows need no title, heading or table, so this path ends before any of
				// them are written.
				return;
			}

			string sSyllabusTitle = GetSyllabusTitle("" + nSyllabus, userHash, responseBodyArrayList);

			// the brief and the detailed index
			if (iMode == 3 || iMode == 4)
			{
				AppendHtmlHeading((iMode == 3) ? "Brief Index" : "Detailed Index", true, false, 2, userHash, responseBodyArrayList);
				AppendHtmlHeading(sSyllabusTitle, true, true, 0, userHash, responseBodyArrayList);
				string sNoGenericTitles = (string)userHash["NoGenericTitlesInBriefIndex"];
				int iClass = 0;
				BeginHtmlSizedTable(true, 0, 0, 0, 0, "", "", "", responseBodyArrayList);
				BeginHtmlTableRow(responseBodyArrayList);
				BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
				for (int i = 0; i < nEvents; i++)
				{
					int nType = (int)types[i];
					// The class counter advances before hidden or empty lines are skipped, so
					// class numbers count every class title, shown or not.
					if (nType == 2) iClass++;
					if ((int)indexings[i] == c.iIndexingControlHidden) continue;
					string sHeading = ((string)headings[i]).Trim();
					if (sHeading.Length == 0 || isPagePartSyllabusType(nType)) continue;
					bool bTitle = (nType == 2 || nType == 4 || nType == 7);
					if (iMode == 3 && !bTitle) continue;
					// A brief index keeps only titles; when NoGenericTitlesInBriefIndex is "yes"
					// in any case, it keeps only class titles.
					if (iMode == 3 && nType != 2 && sNoGenericTitles != null && sNoGenericTitles.ToLower() == "yes") continue;
					// Editor links carry the line index i, while reader links carry the event's
					// id.
					string sLink = bIndexLinksToEditor ? "/Default.aspx?EditSyllabus:" + i : "/Default.aspx?EventID" + eventIDs[i];
					string sText = "<a href=\"" + c.sMyIPAddress + sLink + "\">" + sHeading + "</a>";
					string sAltTextKey = getAltTextKeyOfSyllabusType(nType);
					string sIcon = (string)userHash[sAltTextKey.Substring(0, sAltTextKey.Length - 7)];
					if (bTitle)
					{
						string sClassNumberAndDate = "";
						if (nType == 2)
						{
							// With ClassTermSub "Week" the third class reads "Week 3". With "null"
							// it reads " 3", and with nothing set it reads "Class 3".
							sClassNumberAndDate = ((sClassTermSub != null && sClassTermSub.Length > 0) ? ((sClassTermSub == "null") ? "" : sClassTermSub) : "Class") + " " + iClass;
							// If the calendar has only two class days, class 3 gets no date.
							if (iClass <= classDates.Count)
								sClassNumberAndDate += ": " + SerfDateString(true, userHash, (long)classDates[iClass - 1], false, true, true, false, false);
						}
						appendSyllabusIndexTableRow(userHash, responseBodyArrayList, sSerfWebDirectoryURL, sIcon, sAltTextKey, sText, sClassNumberAndDate,
							(string)indexLabels[i], (string)indexIcons[i], null, 500);
					}
					else
						appendSyllabusIndentedIndexTableRow(userHash, responseBodyArrayList, sSerfWebDirectoryURL, sIcon, sAltTextKey, sText,
							(string)indexLabels[i], (string)indexIcons[i], null, 500);
				}
				ConcludeHtmlTableCell(responseBodyArrayList);
				ConcludeHtmlTableRow(responseBodyArrayList);
				ConcludeHtmlTable(responseBodyArrayList, true);
				return;
			}

			// the syllabus itself: a page of lines from the start, from a line, the preamble, or what a search found
			const int syllabusLines = 20;
			int nStart = 0;
			if (iMode == 5) nStart = iPosition;
			if (iMode == 2)
			{
				long lNow = new JavaDate().getTime();
				int iClass = 0;
				for (int i = 0; i < nEvents; i++)
					if ((int)types[i] == 2)
					{
						iClass++;
						// Mode 2 starts at the last class title whose class day is not after now;
						// if none has come, it stays at 0.
						if (iClass <= classDates.Count && (long)classDates[iClass - 1] <= lNow) nStart = i;
					}
			}
			// The start is clamped to the range 0 to nEvents, so an out-of-range position from
			// mode 5 yields an empty or partial page rather than an index error.
			if (nStart < 0) nStart = 0;
			if (nStart > nEvents) nStart = nEvents;
			int nEnd = nStart + syllabusLines;
			if (iMode == 1 || iMode == 6 || iMode == 7 || nEnd > nEvents) nEnd = nEvents;

			BeginHtmlDivAsClass("syllabus_viewer", responseBodyArrayList);
			AppendHtmlHeading((iMode == 6) ? "Preamble" : (iMode == 7) ? "Search Results" : (iMode == 2) ? "Current Class" : "Syllabus", true, false, 2, userHash, responseBodyArrayList);
			AppendHtmlHeading(sSyllabusTitle, true, true, 0, userHash, responseBodyArrayList);
			if (iMode == 2 || iMode == 5)
			{
				string sNavigation = "";
				if (nStart > 0)
					sNavigation += "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Event" + Math.Max(0, nStart - syllabusLines) + "\">Previous</a>";
				if (nEnd < nEvents)
					sNavigation += ((sNavigation.Length > 0) ? " | " : "") + "<a href=\"" + c.sMyIPAddress + "/Default.aspx?Event" + nEnd + "\">Next</a>";
				if (sNavigation.Length > 0)
					AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sNavigation, true, responseBodyArrayList);
			}

			// All five layout flags are set to false before the wrapper is opened.
			userHash["bLayoutDivSyllabusWrapperIsOpened"] = false;
			userHash["bLayoutDivSyllabusGenericClusterIsOpened"] = false;
			userHash["bLayoutDivSyllabusClassClusterIsOpened"] = false;
			userHash["bLayoutDivSyllabusEventIsOpened"] = false;
			userHash["bLayoutDivSyllabusEventAppendixIsOpened"] = false;
			layoutSyllabusOpenSyllabusWrapper(userHash, responseBodyArrayList);

			Roster roster = new Roster();
			int iClassCounter = 0;
			for (int i = 0; i < nStart; i++)
				if ((int)types[i] == 2) iClassCounter++;
			bool bFirstShown = false;
			bool bInPreamble = false;
			int iShown = 0;
			for (int i = nStart; i < nEnd; i++)
			{
				int nType = (int)types[i];
				int nEvent = (int)eventIDs[i];
				string sHeading = ((string)headings[i]).Trim();
				string sEventText = (string)texts[i];
				if (nType == 2) iClassCounter++;
				// a preamble title starts a preamble cluster, which lasts to the next title; its textual content (type 1) is preamble
				if (nType == 2 || nType == 4 || nType == 7) bInPreamble = (nType == 7);
				// Textual content inside a preamble cluster gets category 6, which both the
				// preamble filter and the search see. Preamble state starts false at nStart and is
				// reset at every title.
				int nCategory = (bInPreamble && nType == 1) ? 6 : nType;
				// Preamble mode keeps preamble text and the preamble titles (type 7) that open it.
				if (iMode == 6 && nCategory != 6 && nType != 7) continue;
				// With no search values, nothing matches in search mode.
				if (iMode == 7 && (alSearch == null || !searchHeadingAndTextForValues(nCategory, sHeading, sEventText, alSearch, userHash, responseBodyArrayList))) continue;
				// Page-part types are dropped after the filters, so they are never recorded,
				// counted or shown.
				if (isPagePartSyllabusType(nType)) continue;
				if (!bFirstShown)
				{
					// Only the first event actually shown is recorded, once per call.
					RecordFirstEventInUserHash(nEvent, userHash);
					bFirstShown = true;
				}
				iShown++;
				string sAltTextKey = getAltTextKeyOfSyllabusType(nType);
				string sIcon = (string)userHash[sAltTextKey.Substring(0, sAltTextKey.Length - 7)];
				// The anchor lets links reach a single event by its id.
				responseBodyArrayList.Add("<a name=\"event" + nEvent + "\"></a>\r");

				if (nType == 2)
				{
					layoutSyllabusOpenClassWrapper(userHash, responseBodyArrayList);
					string sCategory = "Class " + iClassCounter;
					if (sClassTermSub != null && sClassTermSub.CompareTo("") != 0)
						sCategory = (sClassTermSub.CompareTo("null") == 0) ? " " : sClassTermSub + " " + iClassCounter;
					if (iClassCounter <= classDates.Count)
						sCategory += ": " + SerfDateString(true, userHash, (long)classDates[iClassCounter - 1], false, true, true, false, false);
					AppendHtmlHeading(sCategory, false, false, 1, userHash, responseBodyArrayList);
					AppendHtmlHeading(sHeading, false, true, 1, userHash, responseBodyArrayList);
					// Titles stop here, so they open no event wrapper, get no appendix and no
					// tracking, and skip the event close below.
					continue;
				}
				if (nType == 4 || nType == 7)
				{
					layoutSyllabusOpenClusterWrapper(userHash, responseBodyArrayList);
					AppendHtmlHeading(sHeading, false, true, 1, userHash, responseBodyArrayList);
					continue;
				}

				layoutSyllabusOpenEventWrapper(userHash, responseBodyArrayList);
				if (sHeading.Length > 0)
					AppendHtmlHeading(sHeading, false, true, 0, userHash, responseBodyArrayList);
				int nFormatting = (int)formattings[i];

				if (nType == 19 || nType == 20 || nType == 28 || nType == 29)
				{
					// a module: its text, and the link that launches it
					string s = sEventText.StartsWith("~~file~~") ? GetSegmentsFromLongStringIntoString(sEventText.Substring(8), true, userHash, responseBodyArrayList)
						: ReplaceSerfSpecialCodesInText(sEventText, userHash, responseBodyArrayList);
					// Formatting 1 turns plain text into HTML; other values leave the text as it
					// is.
					if (nFormatting == 1) s = FormatAsciiForHtmlAppearance(s, true, true);
					if (s.Length > 0) AppendHtmlText("", c.COL2TEXTCOLOR, userHash, s, false, responseBodyArrayList);
					string sLaunch = (nType == 19) ? "takeExam" : (nType == 20) ? "beginStrand" : (nType == 28) ? "takeSurvey" : "beginDiagnostic";
					string sVerb = (nType == 19) ? "Take the exam" : (nType == 20) ? "Begin the strand" : (nType == 28) ? "Take the survey" : "Begin the self-assessment";
					// The launch link carries the launch origin, heading, event id and syllabus
					// id, joined by dots.
					string sLink = c.sMyIPAddress + "/Default.aspx?" + sLaunch + c.MODULE_LAUNCHED_FROM_SYLLABUS + "." + sHeading + "." + nEvent + "." + nSyllabus;
					layoutSyllabusOpenEventAppendixWrapperIfNotAlreadyOpen(userHash, responseBodyArrayList);
					appendSyllabusIconTextTableRow(userHash, responseBodyArrayList, sSerfWebDirectoryURL, sIcon, sLink, sAltTextKey,
						"<a href=\"" + sLink + "\">" + sVerb + "</a>: " + ConvertHtmlHexCodesToChars(GetModuleTitle(sHeading, userHash, responseBodyArrayList), false), null);
				}
				else if ((nType >= 13 && nType <= 18) || nType == 23 || (nType >= 30 && nType <= 33) || nType == c.ITEM_AJAX_GRADED_LAUNCH
					|| nType == c.ITEM_SEARCH_FORM || nType == c.ITEM_DATABASE_VIEWER || nType == c.ITEM_LOGON_FORM || nType == c.ITEM_LOGOUT_FORM)
				{
					// an item: the item shows itself
					Item item = new Item();
					// The item gets its position on the syllabus and its event id, and writes its
					// own HTML.
					item.HtmlDisplayItem(sEventText, c.DISPLAYforSYLLABUS, 0, nFormatting,
						"" + WhatSyllabusPositionIsThisEventID(nSyllabus, nEvent, userHash, responseBodyArrayList), "" + nEvent,
						"", "", "", "", "", "", userHash, responseBodyArrayList);
				}
				else if (nType == c.ITEM_INCLUDE_FILE)
				{
					// Include-file text is not passed through special-code replacement, and its
					// segments are read with false rather than true.
					string s = sEventText.StartsWith("~~file~~") ? GetSegmentsFromLongStringIntoString(sEventText.Substring(8), false, userHash, responseBodyArrayList) : sEventText;
					OutputIncludeFile(s, nUserID, nUserLevel, nCourse, nSyllabus, nEvent, nUserID, nUserLevel, userHash, responseBodyArrayList);
				}
				else
				{
					// textual content, assignments and multimedia
					string s = sEventText.StartsWith("~~file~~") ? GetSegmentsFromLongStringIntoString(sEventText.Substring(8), true, userHash, responseBodyArrayList)
						: ReplaceSerfSpecialCodesInText(sEventText, userHash, responseBodyArrayList);
					// Only embedded assignments have their strings replaced, using the user,
					// course, roster, event and instructor ids.
					if (nType == c.ITEM_EMBEDDED_ASSIGNMENT)
						s = ReplaceEmbeddedAssignmentStringsInString(s, nUserID.ToString(), nUserLevel.ToString(), nCourse.ToString(), nSyllabus.ToString(),
							roster.getRosterIDforCourse(nCourse, userHash, responseBodyArrayList), nEvent.ToString(),
							GetInstructorIDofCourse(nCourse, userHash, responseBodyArrayList), nUserID, nUserLevel, userHash, responseBodyArrayList);
					// Formatting 2 wraps the text in pre after reflowing it so no line exceeds 68
					// characters.
					if (nFormatting == 1) s = FormatAsciiForHtmlAppearance(s, true, true);
					else if (nFormatting == 2) s = "<pre>" + ReformatStringSoLongestLineIsLimitedInLength(68, s, false, userHash, responseBodyArrayList) + "</pre>";
					if (s.Length > 0) AppendHtmlText("", c.COL2TEXTCOLOR, userHash, s, false, responseBodyArrayList);

					// an assignment: where to hand it in, its weight and its deadline
					string sSubmit = (nType == 5) ? "SubmitWebfolio" : (nType == 9) ? "SubmitWebquery" : (nType == 22) ? "SubmitFileAssignment"
						: (nType == c.ITEM_EMBEDDED_ASSIGNMENT) ? "SubmitEmbedded" : null;
					// Types 5, 9, 22 and embedded assignments get a submit link. Type 8 gets the
					// observed line with no link.
					if (sSubmit != null || nType == 8)
					{
						string sAbout = "";
						if ((int)weights[i] > 0) sAbout += "Weight " + weights[i];
						// Weight 10 and deadline 1 give "(Weight 10, due 1 day after it is
						// assigned)"; a zero weight or deadline is left out.
						if ((int)deadlines[i] > 0) sAbout += ((sAbout.Length > 0) ? ", " : "") + "due " + deadlines[i] + " day" + (((int)deadlines[i] == 1) ? "" : "s") + " after it is assigned";
						string sLink = (sSubmit != null) ? c.sMyIPAddress + "/Default.aspx?" + sSubmit + nEvent : null;
						string sLine = (sLink != null) ? "<a href=\"" + sLink + "\">Submit this assignment</a>" : "This assignment is observed by your instructor";
						if (sAbout.Length > 0) sLine += " (" + sAbout + ")";
						layoutSyllabusOpenEventAppendixWrapperIfNotAlreadyOpen(userHash, responseBodyArrayList);
						appendSyllabusIconTextTableRow(userHash, responseBodyArrayList, sSerfWebDirectoryURL, sIcon, sLink, sAltTextKey, sLine, null);
					}
				}

				// tracking: the reader marks the event done, or takes that back (for portfolio, query and file
				// assignments the box asks for a text box instead)
				if ((int)trackings[i] == 1 && nType != 5 && nType != 9 && nType != 22)
				{
					// The event counts as done when any record exists for this user, course,
					// syllabus and event.
					bool bDone = GetItemsSqlInt("select count(*) from Records where UserID = @p0 and CourseID = @p1 and SyllabusID = @p2 and EventID = @p3",
						0, nUserID, nCourse, nSyllabus, nEvent) > 0;
					// The link carries nStart so the same page can be shown again after marking
					// the event done or undone.
					string sLink = c.sMyIPAddress + "/Default.aspx?" + (bDone ? "UndoEvent" : "DoneEvent") + nEvent + ":" + nStart;
					layoutSyllabusOpenEventAppendixWrapperIfNotAlreadyOpen(userHash, responseBodyArrayList);
					appendSyllabusIconTextTableRow(userHash, responseBodyArrayList, sSerfWebDirectoryURL, (string)userHash["TrackingIcon"], sLink, "TrackingIconAltText",
						bDone ? "Done. <a href=\"" + sLink + "\">Undo</a>" : "<a href=\"" + sLink + "\">Mark this done</a>", null);
				}
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}
			layoutSyllabusCloseSyllabusWrapper(userHash, responseBodyArrayList);
			// The no-match message shows only in search mode, and only when no line passed every
			// filter.
			if (iMode == 7 && iShown == 0)
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "No event of the syllabus matched the search.", true, responseBodyArrayList);
			ConcludeHtmlDiv("syllabus_viewer", responseBodyArrayList);
		}
	}
}
