/*
 * Builds the edit form for one syllabus event. It first checks that a syllabus is connected and
 * that the user may edit it, then takes the EventID from the command and reads that event's row.
 * The event type sorts it into titles, multimedia, assignments or everything else, and that choice
 * decides both which fields are shown and which action the form posts to. Each early exit returns
 * before any form markup is written. Fields passed through AppendHtmlField carry the index
 * settings, the EventID and the type along with the post.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;

namespace Serf
{
	//<summary>
	//The form behind the syllabus editor's Edit link (EditEvent<EventID>) for titles, textual content,
	//assignments and multimedia events: the event's current values, posted to editEventTitle,
	//editEventItem, editEventAssignment or editEventMultimedia. Items and modules have editors of their own.
	//</summary>
	public partial class Syllabus : Utility
	{
		/// <summary>
		/// Needs userHash["Syllabus"] as a boxed int and userHash["Command"] as a string of at
		/// least nine characters; otherwise the cast or the Substring throws before anything is
		/// checked.
		/// </summary>
		public void displayEditEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			int iSyllabusID = (int)userHash["Syllabus"];
			// A SyllabusID of 0 means no syllabus is connected, so there is no Events row to look
			// the event up in.
			if (iSyllabusID == 0)
			{
				DisplaySyllabusNotConnectedError(userHash, responseBodyArrayList);
				return;
			}
			// When the rights check fails, this method returns and writes nothing more of its own.
			if (!doesUserHaveRightToEditCurrentSyllabus(userHash, responseBodyArrayList))
				return;

			// "EditEvent" is nine characters; the EventID follows
			string sEventID = ((string)userHash["Command"]).Substring(9);
			// A command of EditEvent57 gives 57; "EditEventabc" fails TryParse and goes back to
			// the syllabus editor.
			int iEventID;
			// An EventID of -1 is treated like an unreadable one and goes back to the syllabus
			// editor.
			if (!int.TryParse(sEventID, out iEventID) || iEventID == -1)
			{
				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}

			// Each default is kept whenever the matching column is DBNull, so a sparse row still
			// fills every field; iFormatting starts at 3 rather than 0.
			int iType = 0, iTracking = 0, iWeight = 0, iDeadline = 0, iColumns = 0, iFormatting = 3, iGallery = 0, iIndexing = 0;
			string sHeading = "", sText = "", sIndexLabel = "", sIndexIcon = "";
			bool bFound = false;
			// Matching on SyllabusID as well as EventID means an event from another syllabus reads
			// no row and is reported as not found.
			SqlDataReader rdr = SubmitSqlExecuteReader("select * from Events where EventID = @p0 and SyllabusID = @p1", true, userHash, iEventID, iSyllabusID);
			if (rdr != null)
			{
				// Only the first row is read.
				if (rdr.Read())
				{
					bFound = true;
					// Type is converted without a DBNull test, so a null Type makes
					// Convert.ToInt32 throw; a null Heading, by contrast, becomes an empty string
					// through Convert.ToString.
					iType = Convert.ToInt32(rdr["Type"]);
					sHeading = ConvertHtmlHexCodesToChars(Convert.ToString(rdr["Heading"]).Trim(), false);
					if (!Convert.IsDBNull(rdr["Tracking"])) iTracking = Convert.ToInt32(rdr["Tracking"]);
					if (!Convert.IsDBNull(rdr["Weight"])) iWeight = Convert.ToInt32(rdr["Weight"]);
					if (!Convert.IsDBNull(rdr["Deadline"])) iDeadline = Convert.ToInt32(rdr["Deadline"]);
					if (!Convert.IsDBNull(rdr["Columns"])) iColumns = Convert.ToInt32(rdr["Columns"]);
					if (!Convert.IsDBNull(rdr["Formatting"])) iFormatting = Convert.ToInt32(rdr["Formatting"]);
					if (!Convert.IsDBNull(rdr["Gallery"])) iGallery = Convert.ToInt32(rdr["Gallery"]);
					if (!Convert.IsDBNull(rdr["Text"])) sText = ConvertHtmlHexCodesToChars(Convert.ToString(rdr["Text"]).Trim(), false);
					if (!Convert.IsDBNull(rdr["Indexing"])) iIndexing = Convert.ToInt32(rdr["Indexing"]);
					if (!Convert.IsDBNull(rdr["IndexLabel"])) sIndexLabel = ConvertHtmlHexCodesToChars(Convert.ToString(rdr["IndexLabel"]).Trim(), false);
					if (!Convert.IsDBNull(rdr["IndexIcon"])) sIndexIcon = ConvertHtmlHexCodesToChars(Convert.ToString(rdr["IndexIcon"]).Trim(), false);
				}
				// The reader is closed once its values are copied out, before any output is built;
				// when the reader is null, bFound stays false.
				rdr.Close();
			}
			// Reached both when the query gave no reader and when no row matched.
			if (!bFound)
			{
				AppendHtmlTotalFeedbackMessage("Event Not Found", "There is no event " + iEventID + " on this syllabus.", "", "", "", userHash, responseBodyArrayList);
				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}
			// a long text is kept in the long strings table, with its name in the event
			if (sText.StartsWith(c.FILEPREFIX))
				sText = ConvertHtmlHexCodesToChars(GetSegmentsFromLongStringIntoString(sText.Substring(8), false, userHash, responseBodyArrayList), false);

			// Types 2, 4 and 7 are Class, Generic and Preamble Titles in
			// getCategoryNameOfSyllabusType; they get only the heading field.
			bool bTitle = (iType == 2 || iType == 4 || iType == 7);
			// Types 10 to 12 are Multimedia Graphics, Movies and Sounds, joined here by the web
			// site constant.
			bool bMultimedia = (iType == 10 || iType == 11 || iType == 12 || iType == c.TYPE_MULTIMEDIA_WEBSITE);
			// Type 5 is Assignments, 8 Observational, 9 Query and 22 Submit Assignments, plus two
			// constants.
			bool bAssignment = (iType == 5 || iType == 8 || iType == 9 || iType == 22 || iType == c.ITEM_EMBEDDED_ASSIGNMENT || iType == c.ITEM_AJAX_GRADED_LAUNCH);
			// Title wins over multimedia, which wins over assignment; any other type, such as 1
			// (Textual Content), posts to editEventItem.
			string sAction = "editEventItem";
			if (bTitle) sAction = "editEventTitle";
			else if (bMultimedia) sAction = "editEventMultimedia";
			else if (bAssignment) sAction = "editEventAssignment";

			BeginHtmlForm("post", true, c.sMyIPAddress + "/Default.aspx?" + sAction, responseBodyArrayList);
			// For example, type 5 with EventID 57 gives the heading "Edit Assignments: Event 57".
			AppendHtmlHeading("Edit " + getCategoryNameOfSyllabusType(iType) + ": Event " + iEventID, true, false, 2, userHash, responseBodyArrayList);
			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In the following field, enter the heading or title that will identify this event.", true, responseBodyArrayList);
			AppendHtmlTextArea("Heading", 2, 30, sHeading, true, false, userHash, responseBodyArrayList);

			if (bMultimedia)
			{
				// the text is prefix<a href="link">hypertext</a>suffix, as editEventMultimedia puts it together
				string sPrefix = sText, sLink = "http://", sHypertext = "", sSuffix = "";
				int iAnchor = sText.IndexOf("<a href=\"");
				int iLinkEnd = (iAnchor >= 0) ? sText.IndexOf("\">", iAnchor + 9) : -1;
				int iAnchorEnd = (iLinkEnd >= 0) ? sText.IndexOf("</a>", iLinkEnd) : -1;
				if (iAnchorEnd >= 0)
				{
					// For See <a href="x.mp4">clip</a> now: iAnchor is 4, iLinkEnd 18 and
					// iAnchorEnd 24, which gives the prefix "See ", the link "x.mp4", the
					// hypertext "clip" and the suffix " now".
					sPrefix = sText.Substring(0, iAnchor);
					sLink = sText.Substring(iAnchor + 9, iLinkEnd - iAnchor - 9);
					sHypertext = sText.Substring(iLinkEnd + 2, iAnchorEnd - iLinkEnd - 2);
					sSuffix = sText.Substring(iAnchorEnd + 4);
				}
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the block of text that will introduce this event, up to but not including", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "the words that will serve as the hypertext trigger that will launch it:", true, responseBodyArrayList);
				AppendHtmlTextArea("Prefix", 5, 70, sPrefix, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the words the user will click to trigger this multimedia event:", true, responseBodyArrayList);
				AppendHtmlTextArea("Hypertext", 2, 50, sHypertext, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the rest of the text that comes after the hyperwords in this event:", true, responseBodyArrayList);
				AppendHtmlTextArea("Suffix", 5, 70, sSuffix, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the URL (Web address) of the multimedia event the hypertext will trigger:", true, responseBodyArrayList);
				AppendHtmlTextArea("Link", 2, 50, sLink, true, false, userHash, responseBodyArrayList);
			}
			else if (!bTitle)
			{
				// Reached by every type that is neither a title nor multimedia.
				AppendHtmlTransparentSpacer(8, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Enter the text that will appear on screen to provide content for this event.", true, responseBodyArrayList);
				AppendHtmlTextArea("Text", 12, 70, sText, true, false, userHash, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "In what format do you want this content to flow onto the screen?", true, responseBodyArrayList);
				// The button whose constant equals iFormatting is checked; a stored value that
				// matches none of the three leaves all of them unchecked.
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_PLAIN_TEXT.ToString(), iFormatting == c.TEXT_BOX_EDITING_PLAIN_TEXT, "Plain text (preserves carriage returns)", responseBodyArrayList);
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_PREFORMATTED.ToString(), iFormatting == c.TEXT_BOX_EDITING_PREFORMATTED, "Preformatted (preserves all formatting)", responseBodyArrayList);
				AppendHtmlRadioButton("Format", c.TEXT_BOX_EDITING_HTML.ToString(), iFormatting == c.TEXT_BOX_EDITING_HTML, "HTML (ignores carriage returns)", responseBodyArrayList);
			}

			// Every non-title type, multimedia included, gets the column choice and a Trackbox
			// field.
			if (!bTitle)
			{
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Do you want the title to appear in the left column alongside this item,", true, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "or would you like this item to fill the screen with no column on the left?", true, responseBodyArrayList);
				AppendHtmlRadioButton("Columns", "1", iColumns == 1, "Display the Title Column", responseBodyArrayList);
				// Any value other than 1, including the default 0, checks Fill the Screen, so
				// exactly one button is selected.
				AppendHtmlRadioButton("Columns", "2", iColumns != 1, "Fill the Screen", responseBodyArrayList);
				// Type 9 sends a fixed Trackbox of "No" instead of a checkbox; types 5 and 22
				// label the same checkbox as a text box option.
				if (iType == 9)
					AppendHtmlField(null, 3, "Trackbox", "No", 0, 0, false, responseBodyArrayList);
				else if (iType == 5 || iType == 22)
					AppendHtmlCheckbox("Trackbox", "Yes", iTracking != 0, "Provide a text box", false, responseBodyArrayList);
				else
					AppendHtmlCheckbox("Trackbox", "Yes", iTracking != 0, "Tracking", false, responseBodyArrayList);
			}

			if (bAssignment)
			{
				// Only Assignments, Query and Submit Assignments offer a gallery choice; the other
				// assignment types send Gallery as 0.
				if (iType == 5 || iType == 9 || iType == 22)
				{
					// Each option's value is its index, so a stored Gallery of 0 to 8 selects the
					// matching entry, and anything else leaves none selected.
					string[] galleryOptions = { "Do not put this in the gallery", "Galleried student names and submissions", "Galleried named submissions and feedbacks",
						"Galleried named submissions and grades", "Galleried named submissions, grades, and feedbacks", "Galleried anonymous submissions",
						"Galleried anonymous submissions and feedbacks", "Galleried anonymous submissions and grades", "Galleried anonymous submissions, grades and feedbacks" };
					BeginHtmlDropdownMenu("Gallery", 1, responseBodyArrayList);
					for (int j = 0; j < galleryOptions.Length; j++)
						AppendHtmlDropdownMenu("" + j, galleryOptions[j], j == iGallery, responseBodyArrayList);
					ConcludeHtmlDropdownMenu(responseBodyArrayList);
				}
				else
					AppendHtmlField(null, 3, "Gallery", "0", 0, 0, false, responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Weight:", false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Weight", 1, responseBodyArrayList);
				// Weights run from 0 to 1000, with 0 shown as None; a stored weight outside that
				// range has no option to select.
				for (int j = 0; j <= 1000; j++)
					AppendHtmlDropdownMenu("" + j, (j == 0) ? "None" : "" + j, j == iWeight, responseBodyArrayList);
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
				AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "&nbsp;&nbsp;Days Allowed:", false, responseBodyArrayList);
				BeginHtmlDropdownMenu("Days", 1, responseBodyArrayList);
				// Deadlines run from 0 to 365 days, with 0 shown as No Limit.
				for (int j = 0; j <= 365; j++)
					AppendHtmlDropdownMenu("" + j, (j == 0) ? "No Limit" : "" + j, j == iDeadline, responseBodyArrayList);
				ConcludeHtmlDropdownMenu(responseBodyArrayList);
			}

			// the index settings stay as the indexing utility left them
			AppendHtmlField(null, 3, "Indexing", iIndexing.ToString(), 0, 0, false, responseBodyArrayList);
			// The label and icon are sent back unchanged, since this form has no fields to edit
			// them.
			AppendHtmlField(null, 3, "IndexLabel", sIndexLabel, 0, 0, false, responseBodyArrayList);
			AppendHtmlField(null, 3, "IndexIcon", sIndexIcon, 0, 0, false, responseBodyArrayList);
			AppendHtmlField(null, 3, "EventID", iEventID.ToString(), 0, 0, false, responseBodyArrayList);
			// Category carries the event type, so the post names both the event and its kind.
			AppendHtmlField(null, 3, "Category", iType.ToString(), 0, 0, false, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Click the Change button to change this event, or scroll down for other options.", true, responseBodyArrayList);
			AppendHtmlSubmitButton("Change", false, responseBodyArrayList);
			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);
			ConcludeHtmlForm(true, responseBodyArrayList);
			// The options menu follows the closed form, so it is not part of what gets posted.
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		}
	}
}
