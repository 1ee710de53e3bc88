/*
 * Small helpers for the syllabus: a test for a boxed int in an ArrayList, removal of every
 * occurrence of a substring, the category name of each event type number, the EventID at a
 * syllabus position, and the home page's collapsible index. The last two read lists that are
 * cached in the HttpContext under keys built from "Syllabus", the SyllabusID and a list name. When
 * the EventID list is missing, they call loadSyllabusIntoCache and read the lists again.
 * PortletDetailedIndex shares four open-flags through userHash with the append helpers it calls;
 * it clears them before its loop and closes whatever they mark as open afterwards.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	//<summary>
	//The syllabus's own look-ups and list helpers that its files call: the portlet index of the
	//home page, the category name of an event type, the event at a syllabus position.
	//</summary>
	public partial class Syllabus : Utility
	{
		//<summary>whether an ArrayList of ints holds the int</summary>
		public bool IsIntInIntArrayList(int iValue, ArrayList intArrayList)
		{
			// A null list holds nothing, so it gives false rather than throwing.
			if (intArrayList == null) return false;
			// Only boxed ints can match: a long 5 or a string "5" fails the is-int test and never
			// counts as equal.
			foreach (object o in intArrayList)
				if (o is int && (int)o == iValue) return true;
			return false;
		}

		//<summary>the text with every occurrence of the substring taken out (of any case when bIgnoreCase)</summary>
		public string RemoveAllSubstringsFromString(string sText, string sSubstring, bool bIgnoreCase, ArrayList responseBodyArrayList)
		{
			// An empty substring returns the text unchanged; IndexOf finds "" at 0 every time, so
			// the loop would never end.
			if (sText == null || sSubstring == null || sSubstring.Length == 0) return sText;
			StringComparison comparison = bIgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			// Searching again from the start after each removal also takes out matches that form
			// across a removal: removing "ab" from "aabb" first leaves "ab", and then "".
			int iFound = sText.IndexOf(sSubstring, comparison);
			while (iFound >= 0)
			{
				sText = sText.Remove(iFound, sSubstring.Length);
				iFound = sText.IndexOf(sSubstring, comparison);
			}
			return sText;
		}

		//<summary>the name of a syllabus event type, as the create event form names its categories</summary>
		public string getCategoryNameOfSyllabusType(int iType)
		{
			// Numbers 1 to 50 each have a name; 0, negatives and anything above 50 give "Other".
			switch (iType)
			{
				case 1: return "Textual Content";
				case 2: return "Class Titles";
				case 3: return "Generic Items";
				case 4: return "Generic Titles";
				case 5: return "Assignments";
				case 6: return "Preamble Items";
				case 7: return "Preamble Titles";
				case 8: return "Observational Assignments";
				case 9: return "Query Assignments";
				case 10: return "Multimedia Graphics";
				case 11: return "Multimedia Movies";
				case 12: return "Multimedia Sounds";
				case 13: return "True/False Questions";
				case 14: return "Multiple Choice Questions";
				case 15: return "Fill-in Questions";
				case 16: return "Short Answer Questions";
				case 17: return "Slider Questions";
				case 18: return "Expository Frames";
				case 19: return "Exams";
				case 20: return "Strands";
				case 21: return "Multimedia Web Sites";
				case 22: return "Submit Assignments";
				case 23: return "Image Maps";
				case 24: return "Student Control Panels";
				case 25: return "Menu Bars";
				case 26: return "Banners";
				case 27: return "Trailers";
				case 28: return "Surveys";
				case 29: return "Self-assessments";
				case 30: return "Custom Tables";
				case 31: return "External Processes";
				case 32: return "Ungraded External Processes";
				case 33: return "Ticket Offices";
				case 34: return "Database Viewers";
				case 35: return "Left Sidebars";
				case 36: return "Right Sidebars";
				case 37: return "Logon Forms";
				case 38: return "Logout Forms";
				case 39: return "Search Forms";
				case 40: return "Switch Channels";
				case 41: return "Email Grids";
				case 42: return "Include Files";
				case 43: return "Embedded Assignments";
				case 44: return "Assistant Control Panels";
				case 45: return "Instructor Control Panels";
				case 46: return "Administrator Control Panels";
				case 47: return "Assistant Menu Bars";
				case 48: return "Instructor Menu Bars";
				case 49: return "Administrator Menu Bars";
				case 50: return "Ajax Graded Launches";
			}
			return "Other";
		}

		//<summary>the EventID at a position of the syllabus (counted from 1, as WhatSyllabusPositionIsThisEventID counts); -1 if none is there</summary>
		public int whatEventIDIsThisPositionOnSyllabus(int iSyllabusID, int iPosition, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// userHash["HttpContext"] must hold the current context, because the cache lookup goes
			// through it.
			HttpContext context = (HttpContext)userHash["HttpContext"];
			// Only a missing EventID list triggers a reload.
			if (context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"] == null)
				loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
			ArrayList eventIDs = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
			// Positions count from 1, so position 1 is eventIDs[0]; with three events, position 3
			// gives eventIDs[2], while 0 and 4 give -1, as does a list that is still missing after
			// loading.
			if (eventIDs == null || iPosition < 1 || iPosition > eventIDs.Count) return -1;
			return (int)eventIDs[iPosition - 1];
		}

		//<summary>the home page's contents and assignments index: every indexed event of the syllabus in collapsible panels, tabbed headings starting a panel</summary>
		public void PortletDetailedIndex(int iContentsAndAssignmentsPanelMode, Hashtable userHash, ArrayList responseBodyArrayList)
		{
			HttpContext context = (HttpContext)userHash["HttpContext"];
			int iSyllabusID = (int)userHash["Syllabus"];
			int iCalendarID = (int)userHash["Calendar"];
			string sSerfWebDirectory = c.sSerfWebDirectoryURL;

			// The other five lists are read with the same index i as eventIDs, so they must have
			// the same length and order.
			if (context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"] == null)
				loadSyllabusIntoCache(true, iSyllabusID, userHash, responseBodyArrayList);
			ArrayList eventIDs = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventEventIDArrayList"];
			ArrayList types = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventTypeArrayList"];
			ArrayList headings = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "EventHeadingArrayList"];
			ArrayList indexings = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexingArrayList"];
			ArrayList indexLabels = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexLabelArrayList"];
			ArrayList indexIcons = (ArrayList)context.Cache["Syllabus" + iSyllabusID + "IndexIconArrayList"];
			// Only the EventID list is checked; when it is missing, nothing is written.
			if (eventIDs == null) return;

			// A ClassTermSub that is null or "" keeps "Class", the literal text "null" gives an
			// empty term, and any other text replaces the word.
			string sClassTerm = "Class";
			string sClassTermSub = (string)userHash["ClassTermSub"];
			if (sClassTermSub != null && sClassTermSub.CompareTo("") != 0)
				sClassTerm = (sClassTermSub.CompareTo("null") == 0) ? "" : sClassTermSub;

			// These flags are read only after the loop, so whatever the helpers inside it set
			// decides what gets closed; starting them false means nothing left in userHash from
			// earlier is closed.
			userHash["bCollapsiblePanelNestedListIsOpened"] = false;
			userHash["bCollapsiblePanelContentListIsOpened"] = false;
			userHash["bCollapsiblePanelDivIsOpened"] = false;
			userHash["bCollapsiblePanelGroupIsOpened"] = false;

			// The counter advances for every Class Title before the print test, so hidden classes
			// still use up numbers: with three classes and the second hidden, the ones shown are
			// numbered 1 and 3.
			int iClassCounter = 0;
			bool bStripeThisTab = false;
			for (int i = 0; i < eventIDs.Count; i++)
			{
				int iEventID = (int)eventIDs[i];
				int iType = (int)types[i];
				if (iType == 2) iClassCounter++;
				if (!shouldThisEventBePrintedInPortletIndex(iEventID, iSyllabusID, indexings, eventIDs, userHash, responseBodyArrayList))
					continue;
				string sHeading = (string)headings[i];
				// An event with no heading has nothing to link and is left out of the index.
				if (sHeading == null || sHeading.Length == 0) continue;
				int iIndexing = (int)indexings[i];
				string sIndexLabel = (string)indexLabels[i];
				string sIndexIcon = (string)indexIcons[i];
				// Each entry links back to Default.aspx with that EventID as the command.
				string sText = "<a href=\"" + c.sMyIPAddress + "/Default.aspx?EventID" + iEventID + "\">" + sHeading + "</a>";

				if (iType == 2)
				{
					string sDateString = "";
					// Any date of 0 or below leaves the date string empty.
					long lDate = getDateEventIsScheduled(iEventID, iSyllabusID, iCalendarID, userHash, responseBodyArrayList);
					if (lDate > 0)
						sDateString = SerfDateString(true, userHash, lDate, false, true, true, false, false);
					// A tabbed class title gets the tabbed layout, a primary one the primary
					// layout, and any other value the plain class title layout.
					if (iIndexing == c.iIndexingControlTabbed)
					{
						appendSyllabusIndexPortletClassTitleTabbed(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["ClassTitleIcon"],
							"ClassTitleIconAltText", sText, sClassTerm, iClassCounter, sDateString, sIndexLabel, sIndexIcon, bStripeThisTab);
						// The stripe flips after each tabbed entry, whether class or generic, so
						// consecutive tabs alternate; the primary layouts read the flag but never
						// flip it.
						bStripeThisTab = !bStripeThisTab;
					}
					else if (iIndexing == c.iIndexingControlPrimary)
						appendSyllabusIndexPortletClassTitlePrimary(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["ClassTitleIcon"],
							"ClassTitleIconAltText", sText, sClassTerm, iClassCounter, sDateString, sIndexLabel, sIndexIcon, bStripeThisTab);
					else
						appendSyllabusIndexPortletClassTitle(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["ClassTitleIcon"],
							"ClassTitleIconAltText", sText, sClassTerm, iClassCounter, sDateString, sIndexLabel, sIndexIcon);
				}
				else if (iIndexing == c.iIndexingControlTabbed)
				{
					appendSyllabusIndexPortletGenericTitleTabbed(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["GenericTitleIcon"],
						"GenericTitleIconAltText", sText, sIndexLabel, sIndexIcon, bStripeThisTab);
					bStripeThisTab = !bStripeThisTab;
				}
				else if (iIndexing == c.iIndexingControlPrimary)
					appendSyllabusIndexPortletGenericTitlePrimary(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["GenericTitleIcon"],
						"GenericTitleIconAltText", sText, sIndexLabel, sIndexIcon, bStripeThisTab);
				else if (iType == 4 || iType == 7)
					appendSyllabusIndexPortletGenericTitle(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["GenericTitleIcon"],
						"GenericTitleIconAltText", sText, sIndexLabel, sIndexIcon);
				else
					appendSyllabusIndentedIndexPortletItem(userHash, responseBodyArrayList, iEventID, sSerfWebDirectory, (string)userHash["GenericItemIcon"],
						"GenericItemIconAltText", sText, sIndexLabel, sIndexIcon);
			}

			//close what the index left open, innermost first
			if ((bool)userHash["bCollapsiblePanelNestedListIsOpened"])
				responseBodyArrayList.Add("                        </ul>\r                   </div>\r");
			if ((bool)userHash["bCollapsiblePanelContentListIsOpened"])
				responseBodyArrayList.Add("              </ul>\r             </div>\r");
			if ((bool)userHash["bCollapsiblePanelDivIsOpened"])
				responseBodyArrayList.Add("          </div>\r");
			if ((bool)userHash["bCollapsiblePanelGroupIsOpened"])
			{
				responseBodyArrayList.Add("        </div>  <!-- end Collapsible Panel Group div -->\r");
				// In expand-all mode the group's panels start open; every other mode starts them
				// closed.
				string sOpen = (iContentsAndAssignmentsPanelMode == c.CONTENTS_AND_ASSIGNMENTS_PANEL_MODE_EXPAND_ALL) ? "true" : "false";
				// The Spry widget is written only when a group was opened, and it is bound to the
				// element id CollapsiblePanelGroupSerf.
				responseBodyArrayList.Add("<script type=\"text/javascript\">\r"
					+ "var cpgSerf = new Spry.Widget.CollapsiblePanelGroup(\"CollapsiblePanelGroupSerf\", { contentIsOpen: " + sOpen + " });\r"
					+ "</script>\r");
			}
		}
	}
}
