/*
 * Renders syllabus index rows and index-wizard rows as HTML, tracks nested div wrappers, records
 * or reverts an event's completion, and checks the right to edit a syllabus. Every HTML piece is
 * appended to responseBodyArrayList through the shared Begin/Append/Conclude helpers, so call
 * order decides nesting. The wrapper methods share boolean flags in userHash, one each for the
 * syllabus, cluster, class, event and event_appendix divs. Opening a level first closes the levels
 * it must not nest inside, and closing a level first closes what lies within it. doneEvent and
 * undoEvent read the user's latest Records row for an event, delete rows whose Retry is not 1, may
 * insert a fresh row, and then redraw the syllabus.
 */
using System;
using System.Collections;
using System.Data;							//for ADO.NET objects
using System.Data.SqlClient;				//for SQLServer-specific objects
using System.Text;							//for StringBuilder
using System.Web;
using System.Net.Mail;
namespace Serf
{
	public partial class Syllabus: Utility
	{
		/// <summary>
		/// Emits a one-row table of fixed width with a 50-wide icon cell and a text cell
		/// iIndexWidth-60 wide. When a real index label is given, it replaces the link text in
		/// sText. Everything up to and including the first "&gt;" is kept and the label follows, so
		/// "&lt;a href=x&gt;Week 1&lt;/a&gt;" with label "Intro" becomes "&lt;a
		/// href=x&gt;Intro&lt;/a&gt;". If sText has no "&gt;", IndexOf gives -1 and Substring(0, 0)
		/// is empty, so the result is just the label plus "&lt;/a&gt;".
		/// </summary>
		public void appendSyllabusIndentedIndexTableRow(
            Hashtable userHash,
            ArrayList responseBodyArrayList,
            string sSerfWebDirectory,
            string sIcon,
            string sAltTextKey,
            string sText,
			string sIndexLabel,
			string sIndexIcon,
			string sBGColor,
			int iIndexWidth
			)
		{
			int iFindIt;
			// A label of "0" counts as no label, the same as null or empty.
			if ((sIndexLabel != null)
				&& (sIndexLabel != "0")
				&& (sIndexLabel.Length > 0))
			{
				iFindIt = sText.IndexOf(">");
				sText = sText.Substring(0, iFindIt+1) + ReplaceSerfSpecialCodesInText(sIndexLabel, userHash, responseBodyArrayList) + "</a>";
			}

			// The width is passed with its quotes included, for example 300 becomes "\"300\"".
			var width = "\"" + iIndexWidth + "\"";
			BeginHtmlSizedTable(false, 0, 0, 0, 0, width, "", "", responseBodyArrayList);
			BeginHtmlTableRow(responseBodyArrayList);
			BeginHtmlTableCell(responseBodyArrayList, 2, 3, "\"50\"", sBGColor);
			
			//icon
			string sIcon2 = "<img src=\"";
			// A per-index icon longer than one character takes precedence over the default sIcon.
			// A relative index icon is prefixed with c.sSerfWebDirectoryURL, while a relative
			// default icon uses the sSerfWebDirectory argument.
			if ((sIndexIcon != null)
				&& (sIndexIcon.Length > 1))
			{	
				if ((sIndexIcon != null)
				 && (!sIndexIcon.StartsWith("http")))
				{
					sIcon2 += c.sSerfWebDirectoryURL;
				}
				sIcon2 = sIcon2 + HttpUtility.HtmlAttributeEncode(sIndexIcon) + "\" width=18 height=19";
				sIcon2 = AppendAltTextTag(sIcon2, sAltTextKey, userHash);
				sIcon2 += ">";
				if ((sIndexIcon == null)
					|| (sIndexIcon.CompareTo("") == 0))
				{
					sIcon2 = "&nbsp";
				}
			}
			else
			{
				// A null sIcon skips the directory prefix, and the check below then blanks the
				// cell.
				if ((sIcon != null)
				 && (!sIcon.StartsWith("http")))
				{
					sIcon2 += sSerfWebDirectory;
				}
				sIcon2 = sIcon2 + HttpUtility.HtmlAttributeEncode(sIcon) + "\" width=18 height=19";
				sIcon2 = AppendAltTextTag(sIcon2, sAltTextKey, userHash);
				sIcon2 += ">";
				// With no default icon the cell gets an empty string rather than an img tag with
				// an empty source.
				if ((sIcon == null)
					|| (sIcon.CompareTo("") == 0))
				{
					sIcon2 = "";
				}
			}
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sIcon2, false, responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);

			// For iIndexWidth 300 the text cell gets "\"240\"", which leaves 60 for the icon cell.
			var newWidth = "\"" + (iIndexWidth - 60) + "\"";
           BeginHtmlTableCell(responseBodyArrayList, 2, 1, newWidth, sBGColor);
			
			//Text
			sText = RemoveAllSubstringsFromString(sText, "<center>", true, responseBodyArrayList); //not needed left aligned
			sText = RemoveAllSubstringsFromString(sText, "</center>", true, responseBodyArrayList);
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sText, false, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);
			ConcludeHtmlTableRow(responseBodyArrayList);
			ConcludeHtmlTable(responseBodyArrayList, true);
		}
		
		/// <summary>
		/// Finds the event's position in eventEventIDArrayList and reads the entry at that position
		/// in eventIndexingArrayList, so the two lists must be parallel and in the same order. It
		/// returns false only when that indexing value is 3. ArrayList.IndexOf compares with
		/// Equals, so the ID list must hold boxed ints. An ID that is absent gives index -1, and
		/// the indexer then throws ArgumentOutOfRangeException.
		/// </summary>
		public bool shouldThisEventBePrintedInPortletIndex(
			int iEventID,
			int intSyllabusID,
			ArrayList eventIndexingArrayList,
			ArrayList eventEventIDArrayList,
            Hashtable userHash,
            ArrayList responseBodyArrayList
			)
		{
			int index = eventEventIDArrayList.IndexOf(iEventID);
			int indexing = (int) eventIndexingArrayList[index];
			if (indexing == 3)
			return false;
			return true;
		}
		/// <summary>
		/// Appends one wizard row for an event. The row holds a dropdown "Indexing"+iEventID with
		/// four levels, the event text, a text field "IndexLabel"+iEventID, the default icon image,
		/// and a text field "IndexIcon"+iEventID. Each input name carries the event ID, so every
		/// row's inputs are distinct in the form.
		/// </summary>
		public void appendRowForIndexWizard(
            int iEventID,
            string sText,
            int iIndexing,
            string sIndexLabel,
            string sDefaultIcon,
            string sDefaultIconAlternateText,
			string sIndexIcon,
            Hashtable userHash,
            ArrayList responseBodyArrayList
			)
		{
			// A link whose text is empty, such as "<a href=x></a>", ends in "></a>", and that
			// event gets no row at all.
			if ((sText != null)
				&& (sText.Length > 4)
				&& (sText.EndsWith("></a>")))
			return;

			// This concludes the table that is currently open, so the caller must have begun one
			// before the first row. The new table it opens stays open for the rows that follow.
			if (iIndexing == c.iIndexingControlPrimary)
			{
				//close and reopen the table to create a highlight user effect for top-level choices
				ConcludeHtmlTable(responseBodyArrayList, false);
                BeginHtmlSizedTable(false, 1, 0, 5, 0, "", (string)userHash["Col1BG"], "", responseBodyArrayList);
				AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
			}

			// Each option is marked selected only when it matches iIndexing. If iIndexing matches
			// none of the control values and is not 0, no option is marked.
			bool bSelectedOption = false;
			
            BeginHtmlTableRow(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
            BeginHtmlDropdownMenu("Indexing" + iEventID, 1, responseBodyArrayList);
			
			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlPrimary)
				bSelectedOption = true;
			AppendHtmlDropdownMenu(c.iIndexingControlPrimary.ToString(), "First level", bSelectedOption, responseBodyArrayList);
			
			bSelectedOption = false;
			// An indexing value of 0 is shown as the indented level, so events with no stored
			// setting default to that option.
			if ((iIndexing == 0)
				|| (iIndexing == c.iIndexingControlSecondary))
				bSelectedOption = true;
			AppendHtmlDropdownMenu(c.iIndexingControlSecondary.ToString(), "Indented level", bSelectedOption, responseBodyArrayList);

			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlHidden)
				bSelectedOption = true;
			AppendHtmlDropdownMenu(c.iIndexingControlHidden.ToString(), "Hidden", bSelectedOption, responseBodyArrayList);

			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlTabbed)
				bSelectedOption = true;
			AppendHtmlDropdownMenu(c.iIndexingControlTabbed.ToString(), "Tabbed", bSelectedOption, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
			
			//display the ID and title of the event
            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

            // Hex character codes in the event text are converted to characters before display.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, ConvertHtmlHexCodesToChars(sText, false), false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);

            BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			AppendHtmlField("", 1, "IndexLabel" + iEventID, sIndexLabel, 40, 80, true, responseBodyArrayList);
			
			ConcludeHtmlTableCell(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			//default icon
			string sIcon2 = "<img src=\"";
			// Same icon rule as in the index row. A relative path gets c.sSerfWebDirectoryURL in
			// front, and a null or empty default icon leaves a non-breaking space instead of an
			// image.
			if ((sDefaultIcon != null)
			 && (!sDefaultIcon.StartsWith("http")))
			{
				sIcon2 += c.sSerfWebDirectoryURL;
			}
			sIcon2 = sIcon2 + HttpUtility.HtmlAttributeEncode(sDefaultIcon) + "\" width=18 height=19";
			sIcon2 = AppendAltTextTag(sIcon2, sDefaultIconAlternateText, userHash);
			sIcon2 += ">";
			if ((sDefaultIcon == null)
				|| (sDefaultIcon.CompareTo("") == 0))
			{
				sIcon2 = "&nbsp";
			}
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sIcon2, false, responseBodyArrayList);

			//icon field
			AppendHtmlField("", 1, "IndexIcon" + iEventID, sIndexIcon, 80, 255, true, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		/// <summary>
		/// Appends one wizard row per event type instead of per event. alTypesOnSyllabus gathers
		/// the types already rendered, so the caller must pass the same list to every call in a
		/// pass. With that list, only the first event seen for each type produces a row. The
		/// dropdown is named "Type"+typeID, and there is no label field.
		/// </summary>
		public void appendRowForTypeIndexWizard(
            ArrayList alTypesOnSyllabus,
            int iEventID,
            string sText,
            int iIndexing,
            string sIndexLabel,
			string sDefaultIcon,
			string sDefaultIconAlternateText,
			string sIndexIcon,
            Hashtable userHash,
            ArrayList responseBodyArrayList
			)
		{
			int typeID = GetTypeOfSyllabusEvent(iEventID.ToString(), userHash, responseBodyArrayList);
			// Contains uses Equals on boxed values, so this check matches only if typeID is stored
			// as an int, as done just below.
			if (alTypesOnSyllabus.Contains(typeID))
				return;
			alTypesOnSyllabus.Add(typeID);
			string categoryName = getCategoryNameOfSyllabusType(typeID);
			
			if (iIndexing == c.iIndexingControlPrimary)
			{
				//close and reopen the table to create a highlight user effect for top-level choices
				ConcludeHtmlTable(responseBodyArrayList, false);
				BeginHtmlSizedTable(false, 1, 0, 5, 0, "", (string)userHash["Col1BG"], "", responseBodyArrayList);
				AppendHtmlTransparentSpacer(3, userHash, responseBodyArrayList);
			}

			bool bSelectedOption = false;
			
			BeginHtmlTableRow(responseBodyArrayList);

			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);
			BeginHtmlDropdownMenu("Type" + typeID, 1, responseBodyArrayList);
			
			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlPrimary)
				bSelectedOption = true;
            AppendHtmlDropdownMenu(c.iIndexingControlPrimary.ToString(), "First level", bSelectedOption, responseBodyArrayList);
			
			bSelectedOption = false;
			if ((iIndexing == 0)
			|| (iIndexing == c.iIndexingControlSecondary))
				bSelectedOption = true;
			AppendHtmlDropdownMenu(c.iIndexingControlSecondary.ToString(), "Indented level", bSelectedOption, responseBodyArrayList);

			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlHidden)
				bSelectedOption = true;
            AppendHtmlDropdownMenu(c.iIndexingControlHidden.ToString(), "Hidden", bSelectedOption, responseBodyArrayList);

			bSelectedOption = false;
			if (iIndexing == c.iIndexingControlTabbed)
				bSelectedOption = true;
            AppendHtmlDropdownMenu(c.iIndexingControlTabbed.ToString(), "Tabbed", bSelectedOption, responseBodyArrayList);

            ConcludeHtmlDropdownMenu(responseBodyArrayList);
			ConcludeHtmlTableCell(responseBodyArrayList);
			
			// display the type and its category name
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			string evenidtext = "";
            // Shows, for example, "Type 7: " followed by the category name returned for type 7.
            AppendHtmlText(evenidtext, c.SCREENTEXTCOLOR, userHash, "Type " + typeID + ": " + categoryName, false, responseBodyArrayList);
            ConcludeHtmlTableCell(responseBodyArrayList);
			
			BeginHtmlTableCell(responseBodyArrayList, 2, 1, "", null);

			//default icon
			string sIcon2 = "<img src=\"";
			if ((sDefaultIcon != null)
			 && (!sDefaultIcon.StartsWith("http")))
			{
				sIcon2 += c.sSerfWebDirectoryURL;
			}
			sIcon2 = sIcon2 + HttpUtility.HtmlAttributeEncode(sDefaultIcon) + "\" width=18 height=19";
			sIcon2 = AppendAltTextTag(sIcon2, sDefaultIconAlternateText, userHash);
			sIcon2 += ">";
			if ((sDefaultIcon == null)
				|| (sDefaultIcon.CompareTo("") == 0))
			{
				sIcon2 = "&nbsp";
			}
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sIcon2, false, responseBodyArrayList);
			
			//icon field
            AppendHtmlField("", 1, "IndexIcon" + iEventID, sIndexIcon, 80, 255, true, responseBodyArrayList);

			ConcludeHtmlTableCell(responseBodyArrayList);

			ConcludeHtmlTableRow(responseBodyArrayList);
		}
		
		/// <summary>
		/// Opens the outer "syllabus" div at most once per userHash. Hashtable.Add throws on an
		/// existing key, which is why the flag is created only when absent. Repeat calls while the
		/// div is open append nothing.
		/// </summary>
		public void layoutSyllabusOpenSyllabusWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (!userHash.Contains("bLayoutDivSyllabusWrapperIsOpened"))
			{
				userHash.Add("bLayoutDivSyllabusWrapperIsOpened", false);
			}
			if (!(bool)userHash["bLayoutDivSyllabusWrapperIsOpened"])
			{				
				BeginHtmlDivAsClass("syllabus", responseBodyArrayList);
				userHash["bLayoutDivSyllabusWrapperIsOpened"] = true;
			}
		}
		/// <summary>
		/// Closes the event, class and cluster wrappers before concluding the syllabus div, so the
		/// inner divs end first. These casts unbox the stored flags directly, so the event, class
		/// and cluster flags must already exist in userHash. A missing key yields null, and
		/// unboxing null to bool throws.
		/// </summary>
		public void layoutSyllabusCloseSyllabusWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusClassClusterIsOpened"])
			{					
				layoutSyllabusCloseClassWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusGenericClusterIsOpened"])
			{					
				layoutSyllabusCloseClusterWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusWrapperIsOpened"])
			{				
				ConcludeHtmlDiv("syllabus", responseBodyArrayList);
				userHash["bLayoutDivSyllabusWrapperIsOpened"] = false;
			}
		}

		/// <summary>
		/// Any open cluster, event or class is closed first, so clusters are emitted as siblings
		/// and never nest in each other or in a class. The event, class and cluster flags must
		/// already be present, because they are unboxed without a check.
		/// </summary>
		public void layoutSyllabusOpenClusterWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusGenericClusterIsOpened"])
			{
				layoutSyllabusCloseClusterWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusClassClusterIsOpened"])
			{					
				layoutSyllabusCloseClassWrapper(userHash, responseBodyArrayList);
			}
				
			BeginHtmlDivAsClass("cluster", responseBodyArrayList);
			userHash["bLayoutDivSyllabusGenericClusterIsOpened"] = true;
		}
		/// <summary>
		/// Missing flags are created as false through the indexer, which adds keys. Because of
		/// that, this method is safe to call before any wrapper has opened. The event div is closed
		/// first, then the class div, and only then the cluster div, which keeps the closing tags
		/// in nesting order.
		/// </summary>
		public void layoutSyllabusCloseClusterWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (!userHash.Contains("bLayoutDivSyllabusEventIsOpened"))
			{
				userHash["bLayoutDivSyllabusEventIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}
			if (!userHash.Contains("bLayoutDivSyllabusClassClusterIsOpened"))
			{
				userHash["bLayoutDivSyllabusClassClusterIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusClassClusterIsOpened"])
			{					
				layoutSyllabusCloseClassWrapper(userHash, responseBodyArrayList);
			}

			if (!userHash.Contains("bLayoutDivSyllabusGenericClusterIsOpened"))
			{
				userHash["bLayoutDivSyllabusGenericClusterIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusGenericClusterIsOpened"])
			{					
				ConcludeHtmlDiv("cluster", responseBodyArrayList);
				userHash["bLayoutDivSyllabusGenericClusterIsOpened"] = false;
			}

		}

		/// <summary>
		/// A class wrapper replaces any open appendix, event, class or cluster. That makes classes
		/// and clusters alternatives at the same level, not nested. Unlike the close methods, this
		/// one does not create missing flags, so all four must already exist.
		/// </summary>
		public void layoutSyllabusOpenClassWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
			{					
				layoutSyllabusCloseEventAppendixWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}

			if ((bool)userHash["bLayoutDivSyllabusClassClusterIsOpened"])
			{					
				layoutSyllabusCloseClassWrapper(userHash, responseBodyArrayList);
			}
			
			if ((bool)userHash["bLayoutDivSyllabusGenericClusterIsOpened"])
			{					
				layoutSyllabusCloseClusterWrapper(userHash, responseBodyArrayList);
			}
			BeginHtmlDivAsClass("class", responseBodyArrayList);
			userHash["bLayoutDivSyllabusClassClusterIsOpened"] = true;
		}
		/// <summary>
		/// Missing flags are created as false first. Any open appendix and event are then closed
		/// before the class div. The class flag is cleared even when no class div was open.
		/// </summary>
		public void layoutSyllabusCloseClassWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (!userHash.Contains("bLayoutDivSyllabusEventAppendixIsOpened"))
			{
				userHash["bLayoutDivSyllabusEventAppendixIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
			{					
				layoutSyllabusCloseEventAppendixWrapper(userHash, responseBodyArrayList);
			}
			if (!userHash.Contains("bLayoutDivSyllabusEventIsOpened"))
			{
				userHash["bLayoutDivSyllabusEventIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}
			if (!userHash.Contains("bLayoutDivSyllabusClassClusterIsOpened"))
			{
				userHash["bLayoutDivSyllabusClassClusterIsOpened"] = false;
			}
			if ((bool)userHash["bLayoutDivSyllabusClassClusterIsOpened"])
			{					
				ConcludeHtmlDiv("class", responseBodyArrayList);
			}
			userHash["bLayoutDivSyllabusClassClusterIsOpened"] = false;
		}

		/// <summary>
		/// Only a previous event, along with its appendix, is closed, so any open class or cluster
		/// stays open around the new event. The event flag must already exist in userHash.
		/// </summary>
		public void layoutSyllabusOpenEventWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				layoutSyllabusCloseEventWrapper(userHash, responseBodyArrayList);
			}

			//no need to close an possibly open cluster or group
			//we can have events that drive open other syllabus splits..

			BeginHtmlDivAsClass("event", responseBodyArrayList);
			userHash["bLayoutDivSyllabusEventIsOpened"] = true;
			
		}
		/// <summary>
		/// The appendix is closed before the event div so that its closing tag comes first. Both
		/// the appendix flag and the event flag must exist. The event flag ends up false whether or
		/// not a div was concluded.
		/// </summary>
		public void layoutSyllabusCloseEventWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
			{					
				layoutSyllabusCloseEventAppendixWrapper(userHash, responseBodyArrayList);
			}
			if ((bool)userHash["bLayoutDivSyllabusEventIsOpened"])
			{					
				ConcludeHtmlDiv("event", responseBodyArrayList);
			}
			userHash["bLayoutDivSyllabusEventIsOpened"] = false;
		}

		/// <summary>
		/// Repeat calls while the appendix is open add nothing. It does not check or open an event
		/// wrapper, so the caller decides what encloses the appendix.
		/// </summary>
		public void layoutSyllabusOpenEventAppendixWrapperIfNotAlreadyOpen(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if (!(bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
			{
				//begin <div class="event_appendix">
				BeginHtmlDivAsClass("event_appendix", responseBodyArrayList);
				userHash["bLayoutDivSyllabusEventAppendixIsOpened"] = true;
			}
		}

		/// <summary>
		/// The flag is cleared unconditionally, so a later open call will start a new appendix div.
		/// </summary>
		public void layoutSyllabusCloseEventAppendixWrapper(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			if ((bool)userHash["bLayoutDivSyllabusEventAppendixIsOpened"])
			{
				//conclude "event_appendix"
				ConcludeHtmlDiv("event_appendix", responseBodyArrayList);
			}
			userHash["bLayoutDivSyllabusEventAppendixIsOpened"] = false;
		}

		/// <summary>
		/// Marks an event as done for the current user and then redraws the syllabus. The Command
		/// string must be 9 prefix characters, then the event ID, a colon and the tab ID. For
		/// example, 9 prefix characters followed by "42:3" give event 42 and tab 3. Without a colon
		/// the length passed to Substring is negative and Substring throws. A non-numeric part
		/// makes Convert.ToInt32 throw.
		/// </summary>
		public void doneEvent(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//find out what command we were sent
			string sCommand = (string)userHash["Command"];

			string sEventID = sCommand.Substring(9);
			int iFindIt = sCommand.IndexOf(":");
			sEventID = sCommand.Substring(9, iFindIt-9);
			int iEventID = Convert.ToInt32(sEventID);
			sEventID = sCommand.Substring(iFindIt+1);
			int iTabID = Convert.ToInt32(sEventID);

			//get other session & user temps from Hash Table
			int intSyllabusID = (int)userHash["Syllabus"];
			// A syllabus ID of 0 means no syllabus is attached. An error is shown and nothing is
			// read or written.
			if (intSyllabusID == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int intCourseID = (int)userHash["Course"];
			int intUserID = (int)userHash["ID"];

			//read the Records table to see if this is the last Record
			//collect the information in that Record, if any
			string thisGrade = "";
			string thisAnswer = "";
			string thisFeedback = "";
			int thisRetry = 0;
			string thisFormatAnswer = "1";
			string thisFormatFeedback = "1";
			// DateTime is sorted by its length first and then by its value, which gives numeric
			// order for digit strings. For example, "999" sorts before "1000", although a plain
			// string sort would put "1000" first. The loop overwrites the variables on each row,
			// so the latest row's values are the ones kept.
			string thisQueryString = "select Grade, FormatAns, FormatFdbk, Retry, Answer, Feedback from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
			SqlDataReader readerRecords;
			readerRecords = SubmitSqlExecuteReader(thisQueryString, true, userHash);
			if (readerRecords != null)
			{
				while (readerRecords.Read())
				{
					thisGrade = (string)readerRecords["Grade"];
					if (thisGrade != null)
					{
						thisGrade = thisGrade.Trim();
					}
					else
					{
						thisGrade = "";
					}
					// The Int16 format codes are turned into strings because they are pasted into
					// the SQL text below.
					thisFormatAnswer = "" + (Int16)readerRecords["FormatAns"];
					thisFormatFeedback = "" + (Int16)readerRecords["FormatFdbk"];
					thisRetry = (Int16)readerRecords["Retry"];
					thisAnswer = (string)readerRecords["Answer"];
					if (thisAnswer != null)
					{
						thisAnswer = thisAnswer.Trim();
					}
					else
					{
						thisAnswer = "";
					}
					thisFeedback = (string)readerRecords["Feedback"];
					if (thisFeedback != null)
					{
						thisFeedback = thisFeedback.Trim();
					}
					else
					{
						thisFeedback = "";
					}
				}
				readerRecords.Close();
			}

			//erase all records of this event's completion by this user in this course's registered syllabus
			//but preserve the first completed item - use Retry != 1 as the criterion
			thisQueryString = "delete from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " and Retry <> 1";
			int recordsDeleted = SubmitSQLExecuteNonQuery(thisQueryString, userHash);

			//get the datetime now
			JavaDate javaDate = new JavaDate();
			// The timestamp is stored as a quoted string, which is why the select above orders by
			// length before value.
			long dateTime = javaDate.getTime();

			//insert the record for this user's completion of this event
			thisQueryString = "insert into Records values (" + intCourseID + ", " + intUserID + ", " + intSyllabusID + ", " + iEventID + ", '" + dateTime.ToString() + "', '" + thisGrade.Replace("'", "''") + "', 1, " + thisFormatAnswer + ", " + thisFormatFeedback + ", " + thisRetry + ", '" + thisAnswer.Replace("'", "''") + "', '" + thisFeedback.Replace("'", "''") + "')";
			int recordsInserted = SubmitSQLExecuteNonQuery(thisQueryString, userHash);
			// A failed insert shows the message and returns without redrawing the syllabus.
			if (recordsInserted == 0)
			{
				AppendHtmlTotalFeedbackMessage("Tracking Not Recorded", "Your completion of this item was not recorded because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
				return;
			}
			
			// The tab parsed from the command is passed on, so the redraw shows the same tab.
			viewSyllabus(5,  // cause that last command to be recreated
			             iTabID, 
						 null, 
						 false,
						 false,
						 false,
						 false,
						 userHash,
						 responseBodyArrayList);
		}

		/// <summary>
		/// Parses the command, reads the latest row and deletes the rows whose Retry is not 1, in
		/// the same way as doneEvent. The difference is that a new row is inserted only when that
		/// latest row had a grade, answer or feedback. An event with no such content keeps only its
		/// Retry-1 rows after the delete. Any graded or answered work is kept by re-inserting a
		/// copy of it.
		/// </summary>
		public void undoEvent(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			//find out what command we were sent
			string sCommand = (string)userHash["Command"];

			string sEventID = sCommand.Substring(9);
			int iFindIt = sCommand.IndexOf(":");
			sEventID = sCommand.Substring(9, iFindIt-9);
			int iEventID = Convert.ToInt32(sEventID);
			sEventID = sCommand.Substring(iFindIt+1);
			int iTabID = Convert.ToInt32(sEventID);

			//get other session & user temps from Hash Table
			int intSyllabusID = (int)userHash["Syllabus"];
			if (intSyllabusID == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			int intCourseID = (int)userHash["Course"];
			int intUserID = (int)userHash["ID"];

			//read the Records table to see if this is the last Record
			//collect the information in that Record, if any
			string thisGrade = "";
			string thisAnswer = "";
			string thisFeedback = "";
			int thisRetry = 0;
			string thisFormatAnswer = "1";
			string thisFormatFeedback = "1";
			string thisQueryString = "select Grade, FormatAns, FormatFdbk, Retry, Answer, Feedback from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " order by datalength(DateTime), DateTime";
			SqlDataReader readerRecords;
			readerRecords = SubmitSqlExecuteReader(thisQueryString, true, userHash);
			if (readerRecords != null)
			{
				while (readerRecords.Read())
				{
					thisGrade = thisGrade = (string)readerRecords["Grade"];
					if (thisGrade != null)
					{
						thisGrade = thisGrade.Trim();
					}
					else
					{
						thisGrade = "";
					}
					thisFormatAnswer = ""+(Int16)readerRecords["FormatAns"];
					thisFormatFeedback = "" + (Int16)readerRecords["FormatFdbk"];
					thisRetry = (Int16)readerRecords["Retry"];
					thisAnswer = (string)readerRecords["Answer"];
					if (thisAnswer != null)
					{
						thisAnswer = thisAnswer.Trim();
					}
					else
					{
						thisAnswer = "";
					}
					thisFeedback = (string)readerRecords["Feedback"];
					if (thisFeedback != null)
					{
						thisFeedback = thisFeedback.Trim();
					}
					else
					{
						thisFeedback = "";
					}
				}
				readerRecords.Close();
			}

			//erase all records of this event's completion by this user in this course's registered syllabus
			//but preserve the first completed item - use Retry != 1 as the criterion
			thisQueryString = "delete from Records where UserID = " + intUserID + " and CourseID = " + intCourseID + " and SyllabusID = " + intSyllabusID + " and EventID = " + iEventID + " and Retry <> 1";
			int recordsDeleted = SubmitSQLExecuteNonQuery(thisQueryString, userHash);

			// All three strings were trimmed while reading, so content that was only whitespace
			// counts as empty here.
			if ((thisGrade.Length > 0)
				|| (thisAnswer.Length > 0)
				|| (thisFeedback.Length > 0))
			{
				//get the datetime now
				JavaDate javaDate = new JavaDate();
				long dateTime = javaDate.getTime();

				//insert a record that keeps the contents of the last one read
				thisQueryString = "insert into Records values (" + intCourseID + ", " + intUserID + ", " + intSyllabusID + ", " + iEventID + ", '" + dateTime.ToString() + "', '" + thisGrade.Replace("'", "''") + "', 1, " + thisFormatAnswer + ", " + thisFormatFeedback + ", " + thisRetry + ", '" + thisAnswer.Replace("'", "''") + "', '" + thisFeedback.Replace("'", "''") + "')";
				int recordsInserted = SubmitSQLExecuteNonQuery(thisQueryString, userHash);
				if (recordsInserted == 0)
				{
					AppendHtmlTotalFeedbackMessage("Tracking Not Recorded", "Your completion of this item was not recorded because of a system problem.", "Please tell your instructor about this; it's not your fault.", "", "", userHash, responseBodyArrayList);
					return;
				}
			}

			viewSyllabus(5,  // cause that last command to be recreated
                         iTabID,
						 null, 
						 false,
						 false,
						 false,
						 false,
						 userHash,
						 responseBodyArrayList);
		}

		/// <summary>
		/// Returns true when the user may edit the syllabus attached to the session. When the user
		/// may not, it appends an access-denied message and returns false. Each check below can
		/// only grant the right, and none takes it back. User types below 3 are always allowed.
		/// Other users are allowed when they own the syllabus, or when they are a team teacher and
		/// the owner is a fellow team teacher or the course instructor.
		/// </summary>
		public bool doesUserHaveRightToEditCurrentSyllabus(
            Hashtable userHash,
            ArrayList responseBodyArrayList
			)
		{
			int intSyllabusID = (int)userHash["Syllabus"];
			int intUserType = (int)userHash["Type"];
			int intUserID = (int)userHash["ID"];
			int intCourseID = (int)userHash["Course"];

			// assume the idea is to prevent somebody's efforts to get around it..
			bool bUserDoesNotHaveRight = true;
			if (intUserType < 3)
			{
				bUserDoesNotHaveRight = false;
			}
			else
			{
				// ExecuteScalar returns the first column of the first row, or null when no row
				// matches. A non-null result therefore means the user owns the syllabus.
				string queryString = "select * from Syllabi where SyllabusID = " + intSyllabusID + " and OwnerID = " + intUserID;
				object queryResult = SubmitSqlExecuteScalar(queryString, userHash);
				if (queryResult != null)
				{
					bUserDoesNotHaveRight = false;
				}
			}
            if (IsUserTeamTeacherInCourse(intCourseID, intUserID, userHash, responseBodyArrayList) == true)
            {
				// get the owner of this syllabus..
				int intThisSyllabusOwnerOwnerID = 0;
				string queryString = "select OwnerID from Syllabi where SyllabusID = " + intSyllabusID;
				object queryResult = SubmitSqlExecuteScalar(queryString, userHash);
				if (queryResult != null)
				{
					intThisSyllabusOwnerOwnerID = (int)queryResult;
				}

				// a team teacher may edit a syllabus owned by a fellow team teacher
				if (IsUserTeamTeacherInCourse(intCourseID, intThisSyllabusOwnerOwnerID, userHash, responseBodyArrayList) == true)
				{
					bUserDoesNotHaveRight = false;
				}

				// a syllabus owned by the course instructor may also be edited
				int intCourseOwner = GetInstructorIDofCourse(intCourseID, userHash, responseBodyArrayList);
				if (intCourseOwner == intThisSyllabusOwnerOwnerID)
				{
					bUserDoesNotHaveRight = false;
				}
            }

			if (bUserDoesNotHaveRight == true)
			{
				AppendHtmlTotalFeedbackMessage("Syllabus Access Denied", "You may not edit this syllabus", "because you do not own it.", "If you think you should own it,", "consult with your Serf system staff.", userHash, responseBodyArrayList);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Returns the SyllabusID stored on the course row, or 0 when no row matches. doneEvent and
		/// undoEvent treat a syllabus ID of 0 as not connected.
		/// </summary>
		public int getSyllabusIDforCourse(
            int iCourseID,
            Hashtable userHash,
            ArrayList responseBodyArrayList
			)
		{
			int intSyllabusID = 0;
			string queryString = "Select SyllabusID from Courses where CourseID = " + iCourseID;
            object queryResult = SubmitSqlExecuteScalar(queryString, userHash);
			if (queryResult != null)
			{
				intSyllabusID = (int)queryResult;
			}
			return intSyllabusID;
		}
	}
}
