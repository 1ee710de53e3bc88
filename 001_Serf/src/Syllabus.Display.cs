/*
 * Renders the HTML forms for moving or copying events in the syllabus whose ID is in userHash,
 * appending all markup to responseBodyArrayList. Both methods take the event ID from the command
 * text and fall back to editSyllabus when it is "-1". Otherwise they read every event of the
 * syllabus in Position order into parallel lists and work out a display title for each one, using
 * GetItemTitle or GetModuleTitle according to its type. They then post a form to Default.aspx with
 * a moveEvent or copyEvent query. The move form offers a Slot menu of all events plus a Block
 * menu, the copy form only the Block menu, and both return the event ID in a hidden field.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;

namespace Serf
{
	public partial class Syllabus : Utility
	{

		// displayMoveEventForm

		public void displayMoveEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
		{
			// First, extract all event IDs and headings into arraylists.

			string sCommand = (string)userHash["Command"];

			// Everything after the first nine characters of the command is the event ID text; for
			// example, nine prefix characters followed by "42" yield "42".
			string sPossibleEventID = sCommand.Substring(9);

			// CompareTo returning 0 means an exact match with "-1", the marker for an item that
			// has no stored event.
			if (sPossibleEventID.CompareTo("-1") == 0)
			{
				// It seems that someone is trying to move an item that didn't have an Event ID
				// to begin with, so just redisplay the syllabus.

				editSyllabus(0, userHash, responseBodyArrayList);
				return;
			}

			// Convert.ToInt32 throws a FormatException if the remaining text is not a whole
			// number, so only "-1" is screened out before this point.
			int iEventID = Convert.ToInt32(sPossibleEventID);

			int iSyllabusID = (int)userHash["Syllabus"];

			int iID = 0;
			int iType = 0;
			string sHeading = null;
			string sDropdownMenuString = null;
			string sCurrentHeading = "";
			string sItemHTMLCode = "";
			string sText;
			int iCurrentType = 0;
			int iNumItems = 0;

			// These lists stay aligned by index: entry i of each one describes the i-th event in
			// Position order, and the later loops depend on that alignment.
			ArrayList DropdownMenuStringArrayList = new ArrayList();
			ArrayList EventIDArrayList = new ArrayList();
			ArrayList TypeArrayList = new ArrayList();
			ArrayList TextArrayList = new ArrayList();
			ArrayList HeadingArrayList = new ArrayList();
			ArrayList CorrespondingEventHeadingList = new ArrayList();

			// Sorting by Position gives the menu numbering and the Block slicing below the order
			// in which events appear in the syllabus.
			string sQuery = "Select EventID, Heading, Text, Type from Events where SyllabusID = " + iSyllabusID + " order by Position";
			SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);
			if (reader != null)
			{
				while (reader.Read())
				{
					iID = (int)reader["EventID"];
					EventIDArrayList.Add(iID);

					sHeading = (string)reader["Heading"];
					if (sHeading != null)
						sHeading = sHeading.Trim();
					else
						sHeading = "";

					// HTML hex codes in the heading become plain characters before the heading is
					// used as a title or a menu label.
					sHeading = ConvertHtmlHexCodesToChars(sHeading, false);

					HeadingArrayList.Add(sHeading);

					sText = (string)reader["Text"];
					if (sText != null)
						sText = sText.Trim();
					else
						sText = "";

					TextArrayList.Add(sText);

					// The Type column is unboxed as a short and widened to int, so TypeArrayList
					// holds boxed ints and the later (int) casts succeed.
					iType = (short)reader["Type"];

					TypeArrayList.Add(iType);

					// When the requested event is found, its heading, text and type are kept so
					// that its title can be worked out once the reader is closed; if no row
					// matches, the type stays 0 and the heading stays empty.
					if (iID == iEventID)
					{
						sCurrentHeading = sHeading;
						sItemHTMLCode = sText;
						iCurrentType = iType;
					}

					// Equal to EventIDArrayList.Count once the loop ends, so the menu loops can
					// use either as their bound.
					iNumItems++;
				}
				reader.Close();
			}

			// For these item types the title comes from the stored item code in Text rather than
			// from the Heading column.
			if ((iCurrentType >= c.ITEM_TEST_QUESTION_EXACT_MATCH && iCurrentType <= c.ITEM_TEST_ANSWER_TRIGGER_AND_SEARCH)
			    || (iCurrentType == c.ITEM_LEFT_SIDEBAR || iCurrentType == c.ITEM_RIGHT_SIDEBAR
				    || iCurrentType == c.ITEM_DATABASE_VIEWER || iCurrentType == c.ITEM_SEARCH_FORM
				    || iCurrentType == c.ITEM_LOGON_FORM || iCurrentType == c.ITEM_LOGOUT_FORM
				    || (iCurrentType >= c.ITEM_TEST_BILL && iCurrentType <= c.ITEM_TEST_NON_RESPONSE_CATCH_ALL)
				    || (iCurrentType >= c.ITEM_PARAMETERIZED_HYPERLINK && iCurrentType <= c.ITEM_DISPLAY_ENROLLMENT_INFO)))
			{
				sCurrentHeading = GetItemTitle(sItemHTMLCode, userHash, responseBodyArrayList);
			}
			else if ((iCurrentType == c.ITEM_SYLLABUS) || (iCurrentType == c.ITEM_BULLETIN_BOARD)
						|| (iCurrentType == c.ITEM_ANNOUNCEMENTS) || (iCurrentType == c.ITEM_TEST_QUESTION))
			{
				// Module-style types get their title from the stored heading, passed through
				// GetModuleTitle.
				sCurrentHeading = GetModuleTitle(sCurrentHeading, userHash, responseBodyArrayList);
			}
			int iItemType = -1;
			for (int i = 0; i < EventIDArrayList.Count; i++)
			{
				sHeading = (string)HeadingArrayList[i];
				sText = (string)TextArrayList[i];
				iItemType = (int)TypeArrayList[i];

				// This test covers the question, answer, bill-to-catch-all and
				// hyperlink-to-enrollment ranges only, so sidebar, viewer, search, logon and
				// logout items keep their stored heading in this menu.
				if ((iItemType >= c.ITEM_TEST_QUESTION_EXACT_MATCH && iItemType <= c.ITEM_TEST_ANSWER_TRIGGER_AND_SEARCH)
             || ((iItemType >= c.ITEM_TEST_BILL && 
                iItemType <= c.ITEM_TEST_NON_RESPONSE_CATCH_ALL) || (iItemType >= c.ITEM_PARAMETERIZED_HYPERLINK && 
                iItemType <= c.ITEM_DISPLAY_ENROLLMENT_INFO)))
				{
					sHeading = GetItemTitle(sText, userHash, responseBodyArrayList);
				}
				else if ((iItemType == c.ITEM_SYLLABUS) || (iItemType == c.ITEM_BULLETIN_BOARD)
							|| (iItemType == c.ITEM_ANNOUNCEMENTS) || (iItemType == c.ITEM_TEST_QUESTION))
				{
					sHeading = GetModuleTitle(sHeading, userHash, responseBodyArrayList);
				}
				// The menu label is numbered from one, so the third event gets the label "3: "
				// followed by its heading.
				sDropdownMenuString = "" + (i + 1) + ": " + sHeading;

				DropdownMenuStringArrayList.Add(sDropdownMenuString);
				CorrespondingEventHeadingList.Add(sHeading);
			}

			// Next, display them on the page.

			BeginHtmlForm("post", true, c.sMyIPAddress + "/" + "Default.aspx?moveEvent", responseBodyArrayList);

			AppendHtmlHeading("Move Syllabus Event", true, false, 2, userHash, responseBodyArrayList);

			BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have asked to move the event entitled", true, responseBodyArrayList);
			// The italic tag is opened before the terminator is added and closed afterwards, so
			// any added period falls inside the italics.
			String sModifiedMessage = "<i>" + StripHtml(sCurrentHeading);
			sModifiedMessage = AddTerminatorToEndOfSentenceIfAppropriate(sModifiedMessage, ".", userHash, responseBodyArrayList);
			sModifiedMessage = sModifiedMessage + "</i>";
			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sModifiedMessage, true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "Pull down the menu and choose the event that you want to move this one in front of.",
                true, responseBodyArrayList);

			// Each Slot option's value is an event ID, which lets the posted choice name the event
			// that the moved one should go in front of.
			BeginHtmlDropdownMenu("Slot", 1, responseBodyArrayList);

			for (int i = 0; i < iNumItems; i++)
			{
				// The option value is the event's numeric ID written as text, while the visible
				// label is the numbered heading.
				sDropdownMenuString = "" + ((int)EventIDArrayList[i]);
				sHeading = (string)DropdownMenuStringArrayList[i];
				sHeading = StripHtml(sHeading);
				// Labels longer than 50 characters are cut to 50 and given "...", so a
				// 60-character label is shown as 53 characters.
				if (sHeading.Length > 50)
					sHeading = sHeading.Substring(0, 50) + "...";
				AppendHtmlDropdownMenu(sDropdownMenuString, sHeading, false, responseBodyArrayList);
			}

			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "If you want to move a block of consecutive events along with this one,",
                true, responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "use the following menu to tell Serf how many items to move.", true, responseBodyArrayList);

			int iSelectedValue = -1;

			bool bDoingSearch = true;

			// First, find the currently selected event by searching the list of event IDs.

			int i2 = 0;
			// Linear search for the selected event's index; i2 ends at that index, or at Count if
			// the ID was not in the list.
			while (bDoingSearch == true)
			{
				iSelectedValue = (int)EventIDArrayList[i2];
				if (iSelectedValue == iEventID)
				{
					bDoingSearch = false;
				}
				else
				{
					i2 = i2 + 1;
					// Stops the search after the last entry; when i2 equals Count, the Block loop
					// below adds no options.
					if (i2 == EventIDArrayList.Count)
					{
						bDoingSearch = false;
					}
				}
			}

			// Next, from the currently selected event, inch through the rest of the items.

			BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);

			// Options begin at the selected event, so every block starts with the event being
			// moved and extends over the events that follow it.
			for (int i = i2; i < iNumItems; i++)
			{
				sDropdownMenuString = "" + ((int)EventIDArrayList[i]);
				// The count is the block size ending at index i; with the selected event at index
				// 3, the entry at index 5 reads "Move 3 including: ", and its value is that last
				// event's ID.
				sHeading = "Move " + (i - i2 + 1) + " including: " + (string)CorrespondingEventHeadingList[i];
				sHeading = StripHtml(sHeading);
				if (sHeading.Length > 50)
					sHeading = sHeading.Substring(0, 50) + "...";
				AppendHtmlDropdownMenu(sDropdownMenuString, sHeading, false, responseBodyArrayList);
			}

			ConcludeHtmlDropdownMenu(responseBodyArrayList);

			AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Move button when you're ready to make the move.", true, responseBodyArrayList);

			AppendHtmlSubmitButton("Move", false, responseBodyArrayList);

			// Returns the original event ID text with the form, so the handler knows which event
			// the Slot and Block choices refer to.
			AppendHtmlField("", c.FIELDTYPE_HIDDEN, "EventID", sPossibleEventID, 0, 0, true, responseBodyArrayList);

			ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

			ConcludeHtmlForm(true, responseBodyArrayList);

			// Appended after the form is closed, so these options appear below it on the page.
			AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
		} // displayMoveEventForm



        // displayCopyEventForm

        public void displayCopyEventForm(Hashtable userHash, ArrayList responseBodyArrayList)
        {
            // First, extract all event IDs and headings into arraylists.

            string sCommand = (string)userHash["Command"];

            // As in the move form, the first nine characters of the command are dropped to leave
            // the event ID text.
            string sPossibleEventID = sCommand.Substring(9);

            // A "-1" ID marks an item with no stored event, so the syllabus is shown again instead
            // of the form.
            if (sPossibleEventID.CompareTo("-1") == 0)
            {
                // It seems that someone is trying to copy an item that didn't have an Event ID
                // to begin with, so just redisplay the syllabus.

                editSyllabus(0, userHash, responseBodyArrayList);
                return;
            }

            int iEventID = Convert.ToInt32(sPossibleEventID);

            int iSyllabusID = (int)userHash["Syllabus"];

            int iID = 0;
            int iType = 0;
            string sHeading = null;
            string sDropdownMenuString = null;
            string sCurrentHeading = "";
            string sItemHTMLCode = "";
            string sText;
            int iCurrentType = 0;
            int iNumItems = 0;

            ArrayList DropdownMenuStringArrayList = new ArrayList();
            ArrayList EventIDArrayList = new ArrayList();
            ArrayList TypeArrayList = new ArrayList();
            ArrayList TextArrayList = new ArrayList();
            ArrayList HeadingArrayList = new ArrayList();
            ArrayList CorrespondingEventHeadingList = new ArrayList();

            // The events are read in Position order so that the Block menu slices them in syllabus
            // order.
            string sQuery = "Select EventID, Heading, Text, Type from Events where SyllabusID = " + iSyllabusID + "order by Position";
            SqlDataReader reader = SubmitSqlExecuteReader(sQuery, true, userHash);
            if (reader != null)
            {
                while (reader.Read())
                {
                    iID = (int)reader["EventID"];
                    EventIDArrayList.Add(iID);

                    sHeading = (string)reader["Heading"];
                    if (sHeading != null)
                        sHeading = sHeading.Trim();
                    else
                        sHeading = "";

                    sHeading = ConvertHtmlHexCodesToChars(sHeading, false);

                    HeadingArrayList.Add(sHeading);

                    sText = (string)reader["Text"];
                    if (sText != null)
                        sText = sText.Trim();
                    else
                        sText = "";

                    TextArrayList.Add(sText);

                    // The smallint Type value is widened to int before it is stored, which the
                    // (int) casts in the title loop rely on.
                    iType = (short)reader["Type"];

                    TypeArrayList.Add(iType);

                    if (iID == iEventID)
                    {
                        sCurrentHeading = sHeading;
                        sItemHTMLCode = sText;
                        iCurrentType = iType;
                    }

                    iNumItems++;
                }
                reader.Close();
            }

            // The same type ranges as in the move form decide whether the current title comes from
            // the item code or from the module heading.
            if ((iCurrentType >= c.ITEM_TEST_QUESTION_EXACT_MATCH && iCurrentType <= c.ITEM_TEST_ANSWER_TRIGGER_AND_SEARCH)
                || (iCurrentType == c.ITEM_LEFT_SIDEBAR || iCurrentType == c.ITEM_RIGHT_SIDEBAR
                    || iCurrentType == c.ITEM_DATABASE_VIEWER || iCurrentType == c.ITEM_SEARCH_FORM
                    || iCurrentType == c.ITEM_LOGON_FORM || iCurrentType == c.ITEM_LOGOUT_FORM
                    || (iCurrentType >= c.ITEM_TEST_BILL && iCurrentType <= c.ITEM_TEST_NON_RESPONSE_CATCH_ALL)
                    || (iCurrentType >= c.ITEM_PARAMETERIZED_HYPERLINK && iCurrentType <= c.ITEM_DISPLAY_ENROLLMENT_INFO)))
            {
                sCurrentHeading = GetItemTitle(sItemHTMLCode, userHash, responseBodyArrayList);
            }
            else if ((iCurrentType == c.ITEM_SYLLABUS) || (iCurrentType == c.ITEM_BULLETIN_BOARD)
                        || (iCurrentType == c.ITEM_ANNOUNCEMENTS) || (iCurrentType == c.ITEM_TEST_QUESTION))
            {
                sCurrentHeading = GetModuleTitle(sCurrentHeading, userHash, responseBodyArrayList);
            }
            int iItemType = -1;
            for (int i = 0; i < EventIDArrayList.Count; i++)
            {
                sHeading = (string)HeadingArrayList[i];
                sText = (string)TextArrayList[i];
                iItemType = (int)TypeArrayList[i];

                // Unlike the move form's loop, this test also includes the sidebar, database
                // viewer, search, logon and logout types, so their menu labels also come from
                // GetItemTitle.
                if ((iItemType >= c.ITEM_TEST_QUESTION_EXACT_MATCH && iItemType <= c.ITEM_TEST_ANSWER_TRIGGER_AND_SEARCH)
             || (iItemType == c.ITEM_LEFT_SIDEBAR || iItemType == c.ITEM_RIGHT_SIDEBAR
                || iItemType == c.ITEM_DATABASE_VIEWER || iItemType == c.ITEM_SEARCH_FORM
                || iItemType == c.ITEM_LOGON_FORM || iItemType == c.ITEM_LOGOUT_FORM || (iItemType >= c.ITEM_TEST_BILL &&
                iItemType <= c.ITEM_TEST_NON_RESPONSE_CATCH_ALL) || (iItemType >= c.ITEM_PARAMETERIZED_HYPERLINK &&
                iItemType <= c.ITEM_DISPLAY_ENROLLMENT_INFO)))
                {
                    sHeading = GetItemTitle(sText, userHash, responseBodyArrayList);
                }
                else if ((iItemType == c.ITEM_SYLLABUS) || (iItemType == c.ITEM_BULLETIN_BOARD)
                            || (iItemType == c.ITEM_ANNOUNCEMENTS) || (iItemType == c.ITEM_TEST_QUESTION))
                {
                    sHeading = GetModuleTitle(sHeading, userHash, responseBodyArrayList);
                }
                sDropdownMenuString = "" + (i + 1) + ": " + sHeading;

                DropdownMenuStringArrayList.Add(sDropdownMenuString);
                CorrespondingEventHeadingList.Add(sHeading);
            }

            // Next, display them on the page.

            BeginHtmlForm("post", true, c.sMyIPAddress + "/" + "Default.aspx?copyEvent", responseBodyArrayList);

            // This form has no Slot menu; the only choice posted apart from the hidden ID is the
            // Block size.
            AppendHtmlHeading("Copy Syllabus Events", true, false, 2, userHash, responseBodyArrayList);

            BeginHtmlGenericFieldFrame(true, "", 7, userHash, responseBodyArrayList);

            // The heading names only the first event, because the Block menu can extend the copy
            // to the events that follow it.
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "You have asked to copy one or more events beginning with the one entitled", true, responseBodyArrayList);
            String sModifiedMessage = "<i>" + StripHtml(sCurrentHeading);
            sModifiedMessage = AddTerminatorToEndOfSentenceIfAppropriate(sModifiedMessage, ".", userHash, responseBodyArrayList);
            sModifiedMessage = sModifiedMessage + "</i>";
            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, sModifiedMessage, true, responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "If you want to copy more than one event, use the",
                true, responseBodyArrayList);


            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash,
                "following menu to tell Serf how many items to copy.",
                true, responseBodyArrayList);

            int iSelectedValue = -1;

            bool bDoingSearch = true;

            // First, find the currently selected event by searching the list of event IDs.

            int i2 = 0;
            // Finds the index of the chosen event in the list; if the ID is absent, i2 ends at
            // Count and the Block menu stays empty.
            while (bDoingSearch == true)
            {
                iSelectedValue = (int)EventIDArrayList[i2];
                if (iSelectedValue == iEventID)
                {
                    bDoingSearch = false;
                }
                else
                {
                    i2 = i2 + 1;
                    if (i2 == EventIDArrayList.Count)
                    {
                        bDoingSearch = false;
                    }
                }
            }

            // Next, from the currently selected event, inch through the rest of the items.

            BeginHtmlDropdownMenu("Block", 1, responseBodyArrayList);

            // Each option's value is the ID of the last event in the block, counted from the
            // chosen event onward.
            for (int i = i2; i < iNumItems; i++)
            {
                sDropdownMenuString = "" + ((int)EventIDArrayList[i]);
                // Labels count the events copied, so the option one past the chosen event reads
                // "Copy 2 including: " before its heading, and is cut at 50 characters like the
                // others.
                sHeading = "Copy " + (i - i2 + 1) + " including: " + (string)CorrespondingEventHeadingList[i];
                sHeading = StripHtml(sHeading);
                if (sHeading.Length > 50)
                    sHeading = sHeading.Substring(0, 50) + "...";
                AppendHtmlDropdownMenu(sDropdownMenuString, sHeading, false, responseBodyArrayList);
            }

            ConcludeHtmlDropdownMenu(responseBodyArrayList);

            AppendHtmlText("", c.SCREENTEXTCOLOR, userHash, "Press the Copy button when you're ready to make the copy.", true, responseBodyArrayList);

            AppendHtmlSubmitButton("Copy", false, responseBodyArrayList);

            // Sends the event ID text back unchanged, so the copy handler knows where the block
            // begins.
            AppendHtmlField("", c.FIELDTYPE_HIDDEN, "EventID", sPossibleEventID, 0, 0, true, responseBodyArrayList);

            ConcludeHtmlGenericFieldFrame(true, responseBodyArrayList);

            ConcludeHtmlForm(true, responseBodyArrayList);

            AppendHtmlOptionsForUserTypeAndLevel(true, true, userHash, c.bCenteringDueToSidebar, responseBodyArrayList);
        } // displayCopyEventForm

	}
}
